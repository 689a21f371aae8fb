// Stand-in for DevExpress (not the vendor's code): the members the query executor module (018) calls on
// the grid (cell selection, the row indicator, copy, column types and captions), the check edit (radio
// groups, the changing event) and the text options. The grid's cells are the DataGridView's cells.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Data
{
    public partial class SelectionChangedEventArgs
    {
        public SelectionChangedEventArgs() { }
    }
}

namespace DevExpress.Export
{
    /// <summary>What a copy from the grid puts on the clipboard.</summary>
    public partial class ClipboardOptions
    {
        public DefaultBoolean CopyColumnHeaders { get; set; } = DefaultBoolean.Default;
    }
}

namespace DevExpress.Utils
{
    public partial class TextOptions
    {
        private Trimming _trimming;

        public Trimming Trimming { get => _trimming; set { _trimming = value; _owner.OnChanged(); } }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>What a row indicator cell shows.</summary>
    public class IndicatorObjectInfoArgs
    {
        public string DisplayText { get; set; }
        public int ImageIndex { get; set; } = -1;
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public partial class ChangingEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemCheckEdit
    {
        private CheckStyles _checkStyle;
        private int _radioGroupIndex = -1;

        public bool AutoWidth { get; set; } = true;
        public bool AllowGrayed { get; set; }
        public CheckStyles CheckStyle { get => _checkStyle; set { _checkStyle = value; OnPropertiesChanged(); } }

        /// <summary>Check edits of one parent with the same index (0 or more) act as one radio group.</summary>
        public int RadioGroupIndex { get => _radioGroupIndex; set { _radioGroupIndex = value; OnPropertiesChanged(); } }
    }
}

namespace DevExpress.XtraEditors
{
    public partial class CheckEdit
    {
        /// <summary>Raised before a click changes the value; Cancel keeps it.</summary>
        public event ChangingEventHandler EditValueChanging;

        private bool InRadioGroup => Properties.CheckStyle == CheckStyles.Radio && Properties.RadioGroupIndex >= 0;

        protected override void OnClick(EventArgs e)
        {
            if (!AutoCheck || (InRadioGroup && Checked))
            {
                // A radio in a group stays checked when clicked again.
                if (InRadioGroup && Checked) return;
                base.OnClick(e);
                return;
            }
            var args = new ChangingEventArgs(Checked, !Checked);
            EditValueChanging?.Invoke(this, args);
            if (args.Cancel) return;
            base.OnClick(e);
            if (InRadioGroup && Checked && Parent != null)
                foreach (CheckEdit other in Parent.Controls.OfType<CheckEdit>())
                    if (other != this && other.InRadioGroup && other.Properties.RadioGroupIndex == Properties.RadioGroupIndex)
                        other.Checked = false;
        }
    }
}

namespace DevExpress.XtraGrid
{
    public partial class GridControl
    {
        /// <summary>Reads the rows of the data source again.</summary>
        public void RefreshDataSource() => (MainView as GridView)?.RefreshData();
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A cell of a grid view: its row handle and its column.</summary>
    public partial class GridCell
    {
        public GridCell(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
    }

    public partial class GridOptionsBehavior
    {
        /// <summary>No cell takes an edit (on top of Editable).</summary>
        public bool ReadOnly { get; set; }
    }

    /// <summary>The find panel above the rows.</summary>
    public class GridOptionsFind
    {
        public bool AlwaysVisible { get; set; }
    }

    public partial class RowIndicatorCustomDrawEventArgs
    {
        public RowIndicatorCustomDrawEventArgs(int rowHandle, Graphics graphics, Rectangle bounds)
        {
            RowHandle = rowHandle;
            Graphics = graphics;
            Bounds = bounds;
        }

        public int RowHandle { get; }
        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public IndicatorObjectInfoArgs Info { get; } = new IndicatorObjectInfoArgs();
        public bool Handled { get; set; }
    }

    public partial class GridView
    {
        private DevExpress.Export.ClipboardOptions _clipboard;
        private bool _cellHooks;
        private SelectionChangedEventHandler _selectionChanged;
        private RowIndicatorCustomDrawEventHandler _customDrawRowIndicator;

        public DevExpress.Export.ClipboardOptions OptionsClipboard => _clipboard ?? (_clipboard = new DevExpress.Export.ClipboardOptions());

        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();

        /// <summary>The selection changed (cells or rows).</summary>
        public event SelectionChangedEventHandler SelectionChanged { add { _selectionChanged += value; HookCells(); } remove { _selectionChanged -= value; } }

        /// <summary>A row indicator cell is drawn: the handler sets the text it shows.</summary>
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator { add { _customDrawRowIndicator += value; HookCells(); } remove { _customDrawRowIndicator -= value; } }

        /// <summary>The shown columns in their order.</summary>
        public List<GridColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();

        /// <summary>The width of the row indicator.</summary>
        public int IndicatorWidth
        {
            get => GridControl?.RowHeadersWidth ?? 0;
            set { if (GridControl != null && value > 3) GridControl.RowHeadersWidth = value; }
        }

        /// <summary>Makes a column for each field of the data source, in place of the columns there were.</summary>
        public void PopulateColumns()
        {
            var grid = GridControl;
            if (grid == null) return;
            HookCells();
            ApplySelectionOptions();
            Columns.Clear();
            if (grid.DataSource != null) Columns.Populate(grid.DataSource);
            Bind();
        }

        private void ApplySelectionOptions()
        {
            var grid = GridControl;
            if (grid == null) return;
            if (OptionsSelection.MultiSelect && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
            {
                grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
                grid.MultiSelect = true;
            }
            else if (OptionsSelection.MultiSelect)
            {
                grid.MultiSelect = true;
            }
            if (OptionsBehavior.ReadOnly) grid.ReadOnly = true;
        }

        private void HookCells()
        {
            var grid = GridControl;
            if (_cellHooks || grid == null) return;
            _cellHooks = true;
            grid.SelectionChanged += (s, e) => _selectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            grid.RowPostPaint += OnRowPostPaint;
            grid.CellBeginEdit += (s, e) =>
            {
                var column = ColumnOf(grid.Columns[e.ColumnIndex]);
                if (OptionsBehavior.ReadOnly || (column != null && !column.OptionsColumn.AllowEdit)) e.Cancel = true;
            };
        }

        private void OnRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            var handler = _customDrawRowIndicator;
            var grid = GridControl;
            if (handler == null || grid == null || !grid.RowHeadersVisible) return;
            var bounds = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, grid.RowHeadersWidth, e.RowBounds.Height);
            var args = new RowIndicatorCustomDrawEventArgs(e.RowIndex, e.Graphics, bounds);
            handler(this, args);
            if (string.IsNullOrEmpty(args.Info.DisplayText)) return;
            TextRenderer.DrawText(e.Graphics, args.Info.DisplayText, grid.RowHeadersDefaultCellStyle.Font ?? grid.Font, bounds,
                grid.RowHeadersDefaultCellStyle.ForeColor.IsEmpty ? SystemColors.ControlText : grid.RowHeadersDefaultCellStyle.ForeColor,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        }

        private static GridColumn ColumnOf(DataGridViewColumn shown) => shown?.Tag as GridColumn;

        private DataGridViewColumn Shown(GridColumn column)
        {
            var grid = GridControl;
            return grid?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => ReferenceEquals(c.Tag, column));
        }

        /// <summary>The column of the focused cell; setting it moves the focus within the focused row.</summary>
        public GridColumn FocusedColumn
        {
            get => ColumnOf(GridControl?.CurrentCell?.OwningColumn);
            set
            {
                var grid = GridControl;
                var shown = value == null ? null : Shown(value);
                if (grid == null || shown == null) return;
                int row = grid.CurrentCell != null ? grid.CurrentCell.RowIndex : (grid.Rows.Count > 0 ? 0 : -1);
                if (row >= 0) grid.CurrentCell = grid.Rows[row].Cells[shown.Index];
            }
        }

        /// <summary>The selected cells, by row and then column order.</summary>
        public GridCell[] GetSelectedCells()
        {
            var grid = GridControl;
            if (grid == null) return new GridCell[0];
            return grid.SelectedCells.Cast<DataGridViewCell>()
                .Where(c => c.RowIndex >= 0 && ColumnOf(c.OwningColumn) != null)
                .OrderBy(c => c.RowIndex).ThenBy(c => c.OwningColumn.DisplayIndex)
                .Select(c => new GridCell(c.RowIndex, ColumnOf(c.OwningColumn)))
                .ToArray();
        }

        /// <summary>Selects the cells of the rectangle between the two corners.</summary>
        public void SelectCells(int startRowHandle, GridColumn startColumn, int endRowHandle, GridColumn endColumn)
        {
            var grid = GridControl;
            if (grid == null) return;
            ApplySelectionOptions();
            var visible = VisibleColumns;
            int c1 = visible.IndexOf(startColumn), c2 = visible.IndexOf(endColumn);
            if (c1 < 0 || c2 < 0) return;
            for (int row = Math.Min(startRowHandle, endRowHandle); row <= Math.Max(startRowHandle, endRowHandle) && row < grid.Rows.Count; row++)
            {
                if (row < 0) continue;
                for (int c = Math.Min(c1, c2); c <= Math.Max(c1, c2); c++)
                {
                    var shown = Shown(visible[c]);
                    if (shown != null) grid.Rows[row].Cells[shown.Index].Selected = true;
                }
            }
        }

        public void ClearSelection() => GridControl?.ClearSelection();

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            var grid = GridControl;
            var shown = column == null ? null : Shown(column);
            if (grid == null || shown == null || rowHandle < 0 || rowHandle >= grid.Rows.Count) return null;
            return grid.Rows[rowHandle].Cells[shown.Index].Value;
        }

        public object GetRowCellValue(int rowHandle, string fieldName) => GetRowCellValue(rowHandle, Columns[fieldName]);

        /// <summary>The cell's text as the grid shows it (its display format applied).</summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            var grid = GridControl;
            var shown = column == null ? null : Shown(column);
            if (grid == null || shown == null || rowHandle < 0 || rowHandle >= grid.Rows.Count) return string.Empty;
            var cell = grid.Rows[rowHandle].Cells[shown.Index];
            object value = cell.Value;
            if (value == null || value is DBNull) return string.Empty;
            string format = column.DisplayFormat.FormatString;
            if (!string.IsNullOrEmpty(format) && value is IFormattable formattable) return formattable.ToString(format, null);
            return Convert.ToString(value);
        }

        /// <summary>The row handle of a data item (a DataRow, a DataRowView or a list item); -1 when it is not shown.</summary>
        public int FindRow(object row)
        {
            var grid = GridControl;
            if (grid == null || row == null) return GridControl.InvalidRowHandle;
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                object item = grid.Rows[i].DataBoundItem;
                if (Equals(item, row) || (item is System.Data.DataRowView view && Equals(view.Row, row))) return i;
            }
            return GridControl.InvalidRowHandle;
        }

        /// <summary>Widens every column to its content and header.</summary>
        public void BestFitColumns()
        {
            var grid = GridControl;
            if (grid == null) return;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            foreach (DataGridViewColumn shown in grid.Columns)
                if (ColumnOf(shown) is GridColumn column) column.BestFitWidth = shown.Width;
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>The image a column header shows beside its caption.</summary>
    public class GridColumnImageOptions
    {
        public Image Image { get; set; }
        public StringAlignment Alignment { get; set; }
    }

    public partial class GridColumn
    {
        public GridColumnImageOptions ImageOptions { get; } = new GridColumnImageOptions();

        /// <summary>The width best-fit gave the column.</summary>
        internal int BestFitWidth { get; set; }

        /// <summary>The column's place in the view's column collection.</summary>
        public int AbsoluteIndex => View == null ? -1 : View.Columns.ToList().IndexOf(this);

        /// <summary>The type of the data the column shows (object when unknown).</summary>
        public Type ColumnType
        {
            get
            {
                object source = View?.GridControl?.DataSource;
                if (source == null || string.IsNullOrEmpty(FieldName)) return typeof(object);
                if (source is System.Data.DataTable table && table.Columns.Contains(FieldName)) return table.Columns[FieldName].DataType;
                var property = ListBindingHelper.GetListItemProperties(source).Find(FieldName, true);
                return property?.PropertyType ?? typeof(object);
            }
        }

        /// <summary>The header text: the caption, or the field name without one.</summary>
        public string GetCaption() => string.IsNullOrEmpty(Caption) ? FieldName : Caption;
    }

    public partial class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
    }
}

namespace DevExpress.Utils.Svg
{
    /// <summary>The palette an SVG image is drawn with (plain skins draw none).</summary>
    public interface ISvgPaletteProvider { }

    /// <summary>Draws an <see cref="SvgImage"/> at a size: a plain renderer, so a blank bitmap of that size.</summary>
    public class SvgBitmap
    {
        private readonly SvgImage _image;

        private SvgBitmap(SvgImage image) { _image = image; }

        public static SvgBitmap Create(SvgImage image) => new SvgBitmap(image);

        public Image Render(Size size, ISvgPaletteProvider palette, DefaultBoolean grayscale, DefaultBoolean disabled)
            => _image != null ? _image.Render(size) : new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
    }
}
