// Stand-in (not the vendor's code): the members the table designer (016) calls on the grid, the
// repository items, the check list, the text edit and the tab page. A grid view edits in the
// DataGridView's own cells: editing, posting and cancelling are the DataGridView's; the cell
// events (style, display text, value changed, showing the editor, a refused value) are raised from
// the DataGridView's matching events.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.Utils
{
    /// <summary>When a grid cell's editor opens.</summary>
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>A value the row refused: the message, and what the grid does about it.</summary>
    public partial class InvalidRowExceptionEventArgs
    {
        public InvalidRowExceptionEventArgs(int rowHandle, string errorText) { RowHandle = rowHandle; ErrorText = errorText; }
        public int RowHandle { get; }
        public string ErrorText { get; set; }
        public ExceptionMode ExceptionMode { get; set; } = ExceptionMode.DisplayError;
    }

    /// <summary>A cell's shown text, which a handler may replace.</summary>
    public partial class CustomColumnDisplayTextEventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, int listSourceRowIndex, object value, string displayText)
        {
            Column = column; ListSourceRowIndex = listSourceRowIndex; Value = value; DisplayText = displayText;
        }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public partial class CellValueChangedEventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    /// <summary>A cell's look, which a handler may change.</summary>
    public partial class RowCellStyleEventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column) { RowHandle = rowHandle; Column = column; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    /// <summary>The editor of one cell, which a handler may choose.</summary>
    public partial class CustomRowCellEditEventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem item) { RowHandle = rowHandle; Column = column; RepositoryItem = item; }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public partial class GridOptionsBehavior
    {
        public GridEditingMode EditingMode { get; set; }
        public EditorShowMode EditorShowMode { get; set; }
    }

    /// <summary>The look the grid paints with.</summary>
    public class GridViewPaintAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
    }

    public partial class GridView
    {
        private DataGridView _designerCellsHooked;
        private InvalidRowExceptionEventHandler _invalidRowException;
        private CancelEventHandler _showingEditor;
        private RowCellStyleEventHandler _rowCellStyle;
        private CustomColumnDisplayTextEventHandler _customColumnDisplayText;
        private CellValueChangedEventHandler _cellValueChanged;
        private CustomRowCellEditEventHandler _customRowCellEdit;

        public event InvalidRowExceptionEventHandler InvalidRowException { add { _invalidRowException += value; HookDesignerCells(); } remove { _invalidRowException -= value; } }
        public event CancelEventHandler ShowingEditor { add { _showingEditor += value; HookDesignerCells(); } remove { _showingEditor -= value; } }
        public event RowCellStyleEventHandler RowCellStyle { add { _rowCellStyle += value; HookDesignerCells(); } remove { _rowCellStyle -= value; } }
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText { add { _customColumnDisplayText += value; HookDesignerCells(); } remove { _customColumnDisplayText -= value; } }
        public event CellValueChangedEventHandler CellValueChanged { add { _cellValueChanged += value; HookDesignerCells(); } remove { _cellValueChanged -= value; } }
        public event CustomRowCellEditEventHandler CustomRowCellEdit { add { _customRowCellEdit += value; HookDesignerCells(); } remove { _customRowCellEdit -= value; } }

        public GridViewPaintAppearances PaintAppearance { get; } = new GridViewPaintAppearances();

        /// <summary>Whether a cell editor is open.</summary>
        public bool IsEditing => GridControl != null && GridControl.IsCurrentCellInEditMode;

        /// <summary>Opens the focused cell's editor.</summary>
        public void ShowEditor()
        {
            var grid = GridControl;
            if (grid == null) return;
            if (grid.CurrentCell == null)
            {
                var column = FocusedColumn ?? Columns.FirstOrDefault(c => c.Visible);
                int row = FocusedRowHandle;
                var shown = column == null ? null : grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => ReferenceEquals(c.Tag, column));
                if (shown == null || row < 0 || row >= grid.Rows.Count) return;
                grid.CurrentCell = grid.Rows[row].Cells[shown.Index];
            }
            grid.BeginEdit(true);
        }

        /// <summary>Writes the open editor's value to the row, keeping the editor open.</summary>
        public void PostEditor()
        {
            var grid = GridControl;
            if (grid != null && grid.IsCurrentCellDirty) grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>Drops what the open editor holds.</summary>
        public void CancelUpdateCurrentRow() => GridControl?.CancelEdit();

        /// <summary>Repaints the grid.</summary>
        public void Invalidate() => GridControl?.Invalidate();

        private GridColumn ColumnOf(int columnIndex)
        {
            var grid = GridControl;
            return grid == null || columnIndex < 0 || columnIndex >= grid.Columns.Count ? null : grid.Columns[columnIndex].Tag as GridColumn;
        }

        private void HookDesignerCells()
        {
            var grid = GridControl;
            if (grid == null || ReferenceEquals(grid, _designerCellsHooked)) return;
            _designerCellsHooked = grid;
            grid.CellBeginEdit += delegate(object sender, DataGridViewCellCancelEventArgs e)
            {
                if (!ReferenceEquals(GridControl, grid)) return;
                var column = ColumnOf(e.ColumnIndex);
                _customRowCellEdit?.Invoke(this, new CustomRowCellEditEventArgs(e.RowIndex, column, column?.ColumnEdit));
                if (_showingEditor == null) return;
                var args = new CancelEventArgs();
                _showingEditor(this, args);
                e.Cancel = args.Cancel;
            };
            grid.CellFormatting += delegate(object sender, DataGridViewCellFormattingEventArgs e)
            {
                if (!ReferenceEquals(GridControl, grid) || e.RowIndex < 0) return;
                var column = ColumnOf(e.ColumnIndex);
                if (column == null) return;
                if (_customColumnDisplayText != null)
                {
                    var text = new CustomColumnDisplayTextEventArgs(column, e.RowIndex, e.Value, Convert.ToString(e.Value));
                    _customColumnDisplayText(this, text);
                    if (text.DisplayText != Convert.ToString(e.Value) && e.Value is string) { e.Value = text.DisplayText; e.FormattingApplied = true; }
                }
                if (_rowCellStyle != null)
                {
                    var style = new RowCellStyleEventArgs(e.RowIndex, column);
                    _rowCellStyle(this, style);
                    if (!style.Appearance.ForeColor.IsEmpty) e.CellStyle.ForeColor = style.Appearance.ForeColor;
                    if (!style.Appearance.BackColor.IsEmpty) e.CellStyle.BackColor = style.Appearance.BackColor;
                    if (style.Appearance.FontStyleDelta != FontStyle.Regular)
                    {
                        var font = e.CellStyle.Font ?? grid.Font;
                        e.CellStyle.Font = new Font(font, font.Style | style.Appearance.FontStyleDelta);
                    }
                }
            };
            grid.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e)
            {
                if (!ReferenceEquals(GridControl, grid) || e.RowIndex < 0) return;
                _cellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, ColumnOf(e.ColumnIndex), grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value));
            };
            grid.DataError += delegate(object sender, DataGridViewDataErrorEventArgs e)
            {
                if (!ReferenceEquals(GridControl, grid)) return;
                var args = new InvalidRowExceptionEventArgs(e.RowIndex, e.Exception?.GetBaseException().Message);
                _invalidRowException?.Invoke(this, args);
                e.ThrowException = false;
                if (args.ExceptionMode == ExceptionMode.DisplayError && _invalidRowException == null)
                    MessageBox.Show(grid.FindForm(), args.ErrorText);
                if (args.ExceptionMode == ExceptionMode.NoAction || args.ExceptionMode == ExceptionMode.Ignore) e.Cancel = false;
            };
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public partial class GridColumnCollection
    {
        /// <summary>The column that shows the field, or null.</summary>
        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    public partial class OptionsColumn
    {
        public bool AllowFocus { get; set; } = true;
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemComboBox
    {
        public event EventHandler EditValueChanged;
    }

    public partial class RepositoryItemCheckEdit
    {
        public event EventHandler EditValueChanged;
    }

    public partial class MaskProperties
    {
        public DevExpress.XtraEditors.Mask.MaskType MaskType { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    public partial class CheckedListBoxControl
    {
        public int ItemCount => Items.Count;

        /// <summary>The value of the item at the index.</summary>
        public object GetItemValue(int index) => Items[index].Value;

        /// <summary>The display text of the item at the index.</summary>
        public string GetItemText(int index) => Items[index].ToString();
    }

    public partial class CheckedListBoxItemCollection
    {
        public int Add(object value, CheckState state, bool enabled) => Add(value, null, state, enabled);
    }

    public partial class TextEdit
    {
        private ErrorProvider _errorProvider;
        private string _errorText = string.Empty;

        /// <summary>The error the edit shows beside itself; empty for none.</summary>
        public string ErrorText
        {
            get => _errorText;
            set
            {
                _errorText = value ?? string.Empty;
                if (_errorProvider == null && _errorText.Length == 0) return;
                if (_errorProvider == null) _errorProvider = new ErrorProvider();
                _errorProvider.SetError(this, _errorText);
            }
        }
    }
}

namespace DevExpress.XtraTab
{
    /// <summary>The looks of a tab page: its header's.</summary>
    public class PageAppearance
    {
        public AppearanceObject Header { get; } = new AppearanceObject();
    }

    public partial class XtraTabPage
    {
        public PageAppearance Appearance { get; } = new PageAppearance();
    }
}
