// Stand-in (not the vendor's code): the DevExpress members the Query history module (013) uses.
// A DateEdit is a date picker whose EditValue may be null (no date: the box shows blank); a
// CheckedComboBoxEdit shows its checked items joined and drops a checked list to pick them; a grid
// view keeps its columns' order, widths, visibility and sort in a layout stream, shows a column
// chooser, and raises its column, sort and mouse events; a tooltip controller asks its handler
// what to show over a control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Utils
{
    public partial class ImageCollection
    {
        public void AddImage(Image image) => Images.Add(image);
    }

    /// <summary>What a tooltip shows: the object it is for and its text.</summary>
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object @object, string text) { Object = @object; Text = text; }
        public object Object { get; }
        public string Text { get; }
    }

    public partial class ToolTipControllerGetActiveObjectInfoEventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control selectedControl, Point controlMousePosition)
        {
            SelectedControl = selectedControl;
            ControlMousePosition = controlMousePosition;
        }

        public Control SelectedControl { get; }
        public Point ControlMousePosition { get; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>Shows, over the controls that name it, the text its handler gives for the mouse position.</summary>
    public partial class ToolTipController
    {
        private readonly ToolTip _tip = new ToolTip();
        private object _shown;

        public int AutoPopDelay { get => _tip.AutoPopDelay; set => _tip.AutoPopDelay = value; }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        internal void Attach(Control control)
        {
            control.MouseMove += delegate(object sender, MouseEventArgs e)
            {
                var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, e.Location);
                GetActiveObjectInfo?.Invoke(this, args);
                object shown = args.Info?.Object;
                if (Equals(shown, _shown)) return;
                _shown = shown;
                _tip.SetToolTip(control, args.Info?.Text ?? string.Empty);
            };
        }
    }
}

namespace DevExpress.XtraEditors
{
    public enum LineLocation { Default, Top, Bottom, Left, Right, Center }

    public partial class LabelControl
    {
        public LineLocation LineLocation { get; set; }

        public bool LineVisible { get; set; }
    }

    /// <summary>A date editor over <see cref="DateTimePicker"/>; EditValue is the date, or null for none.</summary>
    public partial class DateEdit
    {
        private object _editValue;
        private bool _setting;

        public DateEdit()
        {
            Properties = new RepositoryItemDateEdit { Owner = this };
            Format = DateTimePickerFormat.Custom;
            ShowBlank();
            ValueChanged += delegate
            {
                if (_setting) return;
                SetEditValue(Value.Date);
            };
        }

        public RepositoryItemDateEdit Properties { get; }

        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get => _editValue;
            set => SetEditValue(value is DateTime date ? (object)date : null);
        }

        public DateTime DateTime
        {
            get => _editValue is DateTime date ? date : DateTime.MinValue;
            set => EditValue = value;
        }

        private void SetEditValue(object value)
        {
            if (Equals(value, _editValue)) return;
            _editValue = value;
            _setting = true;
            try
            {
                if (value is DateTime date)
                {
                    if (date >= MinDate && date <= MaxDate) Value = date;
                    CustomFormat = string.IsNullOrEmpty(Properties.DisplayFormat.FormatString) ? "yyyy-MM-dd" : Properties.DisplayFormat.FormatString;
                }
                else ShowBlank();
            }
            finally { _setting = false; }
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ShowBlank() => CustomFormat = " ";
    }

    /// <summary>A combo whose text is its checked items, joined; its drop-down is the list to check them in.</summary>
    public partial class CheckedComboBoxEdit
    {
        private bool _refreshing;

        public CheckedComboBoxEdit()
        {
            Properties = new RepositoryItemCheckedComboBoxEdit { Owner = this };
            DropDownStyle = ComboBoxStyle.DropDownList;
            DropDownHeight = 1;
        }

        public RepositoryItemCheckedComboBoxEdit Properties { get; }

        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        public event EventHandler EditValueChanged;

        /// <summary>The checked items' values, joined by ", ".</summary>
        public object EditValue => string.Join(", ", Properties.Items.Cast<CheckedListBoxItem>().Where(i => i.CheckState == CheckState.Checked).Select(i => Convert.ToString(i.Value)));

        /// <summary>Shows the checked items again, after they were checked in code.</summary>
        public void RefreshEditValue()
        {
            _refreshing = true;
            try
            {
                string text = (string)EditValue;
                Items.Clear();
                Items.Add(text.Length == 0 ? (Properties.NullValuePrompt ?? string.Empty) : text);
                SelectedIndex = 0;
            }
            finally { _refreshing = false; }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            RefreshEditValue();
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            BeginInvoke((Action)ShowList);
        }

        private void ShowList()
        {
            DroppedDown = false;
            var list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None, Width = Math.Max(Width, 160) };
            var items = Properties.Items.Cast<CheckedListBoxItem>().ToList();
            foreach (var item in items) list.Items.Add(item.ToString(), item.CheckState == CheckState.Checked);
            list.Height = Math.Min(200, Math.Max(1, items.Count) * list.ItemHeight + 4);
            list.ItemCheck += delegate(object sender, System.Windows.Forms.ItemCheckEventArgs e)
            {
                items[e.Index].CheckState = e.NewValue;
                BeginInvoke((Action)delegate { RefreshEditValue(); EditValueChanged?.Invoke(this, EventArgs.Empty); });
            };
            var host = new ToolStripControlHost(list) { AutoSize = false, Size = list.Size, Margin = Padding.Empty, Padding = Padding.Empty };
            var drop = new ToolStripDropDown { Padding = Padding.Empty };
            drop.Items.Add(host);
            drop.Show(this, new Point(0, Height));
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public partial class CheckedListBoxItem
    {
        public CheckedListBoxItem(object value, bool isChecked) : this(value, null, isChecked ? CheckState.Checked : CheckState.Unchecked) { }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of a <see cref="DateEdit"/>.</summary>
    public partial class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public RepositoryItemButtonEdit CalendarTimeProperties { get; } = new RepositoryItemButtonEdit();
    }

    public partial class MaskProperties
    {
        public bool UseMaskAsDisplayFormat { get; set; }
    }

    /// <summary>The settings of a <see cref="CheckedComboBoxEdit"/>: its items.</summary>
    public partial class RepositoryItemCheckedComboBoxEdit : RepositoryItemButtonEdit
    {
        public CheckedComboBoxItemCollection Items { get; } = new CheckedComboBoxItemCollection();
    }

    /// <summary>The checkable items of a <see cref="CheckedComboBoxEdit"/>.</summary>
    public class CheckedComboBoxItemCollection : IEnumerable
    {
        private readonly List<CheckedListBoxItem> _items = new List<CheckedListBoxItem>();

        public int Count => _items.Count;
        public CheckedListBoxItem this[int index] => _items[index];
        public void Add(CheckedListBoxItem item) => _items.Add(item);
        public void Add(object value) => _items.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value));
        public void Clear() => _items.Clear();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public partial class RepositoryItemImageComboBox
    {
        public HorzAlignment GlyphAlignment { get; set; }
    }
}

namespace DevExpress.XtraGrid
{
    public partial class GridControl
    {
        private ToolTipController _toolTipController;

        public ToolTipController ToolTipController
        {
            get => _toolTipController;
            set { _toolTipController = value; value?.Attach(this); }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public partial class GridColumn
    {
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public string ToolTip { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class ColumnEventArgs
    {
        public ColumnEventArgs(GridColumn column) { Column = column; }
        public GridColumn Column { get; }
    }

    public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridOptionsView
    {
        public bool ShowViewCaption { get; set; }
        public bool ShowColumnHeaders { get; set; } = true;
        public DefaultBoolean ShowHorizontalLines { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean ShowVerticalLines { get; set; } = DefaultBoolean.Default;
    }

    public partial class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedRow { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
    }

    public partial class GridViewAppearances
    {
        public AppearanceObject ViewCaption { get; } = new AppearanceObject();
    }

    public partial class GridView
    {
        private Form _customization;
        private EventHandler _columnPositionChanged;
        private ColumnEventHandler _columnWidthChanged;
        private MouseEventHandler _mouseDown;
        private GridControl _layoutHooked;

        public string ViewCaption { get; set; }

        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();

        public event EventHandler ColumnPositionChanged { add { _columnPositionChanged += value; HookLayout(); } remove { _columnPositionChanged -= value; } }
        public event ColumnEventHandler ColumnWidthChanged { add { _columnWidthChanged += value; HookLayout(); } remove { _columnWidthChanged -= value; } }
        public event MouseEventHandler MouseDown { add { _mouseDown += value; HookLayout(); } remove { _mouseDown -= value; } }
        public event EventHandler EndSorting;

        /// <summary>The row handle of a visible row: the row itself (the grid shows rows in view order).</summary>
        public int GetVisibleRowHandle(int rowVisibleIndex) => rowVisibleIndex >= 0 && rowVisibleIndex < RowCount ? rowVisibleIndex : GridControl.InvalidRowHandle;

        public List<GridColumn> SortedColumns => Columns.Where(c => c.SortOrder != ColumnSortOrder.None).ToList();

        public void ClearSorting()
        {
            foreach (GridColumn column in Columns) column.SortOrder = ColumnSortOrder.None;
        }

        /// <summary>The column chooser, while it is open.</summary>
        public Form CustomizationForm => _customization;

        public void ColumnsCustomization()
        {
            if (_customization != null) return;
            var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            var columns = Columns.Cast<GridColumn>().ToList();
            foreach (var column in columns) list.Items.Add(column.Caption ?? column.FieldName, column.Visible);
            list.ItemCheck += delegate(object sender, System.Windows.Forms.ItemCheckEventArgs e)
            {
                columns[e.Index].Visible = e.NewValue == CheckState.Checked;
                _columnPositionChanged?.Invoke(this, EventArgs.Empty);
            };
            _customization = new Form { Text = "Customization", FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Size = new Size(200, 300), StartPosition = FormStartPosition.Manual };
            _customization.Controls.Add(list);
            _customization.FormClosed += delegate { _customization = null; };
            var owner = GridControl?.FindForm();
            if (owner != null) _customization.Location = new Point(owner.Right - 220, owner.Top + 80);
            _customization.Show(owner);
        }

        public void DestroyCustomization()
        {
            _customization?.Close();
            _customization = null;
        }

        /// <summary>Writes the columns' order, widths, visibility and sort, one line per column.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            var text = new StringBuilder();
            foreach (GridColumn column in Columns)
                text.Append(column.Name).Append('\t').Append(column.Visible ? column.VisibleIndex : -1).Append('\t')
                    .Append(column.Width).Append('\t').Append((int)column.SortOrder).Append('\n');
            byte[] bytes = Encoding.UTF8.GetBytes(text.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Puts back what <see cref="SaveLayoutToStream"/> wrote; columns it does not name stay as they are.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            var lines = text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split('\t')).Where(p => p.Length == 4).ToList();
            foreach (var parts in lines.OrderBy(p => int.Parse(p[1])))
            {
                GridColumn column = Columns.Cast<GridColumn>().FirstOrDefault(c => c.Name == parts[0]);
                if (column == null) continue;
                int index = int.Parse(parts[1]);
                column.Visible = index >= 0;
                if (index >= 0) column.VisibleIndex = index;
                column.Width = int.Parse(parts[2]);
                column.SortOrder = (ColumnSortOrder)int.Parse(parts[3]);
            }
        }

        private void HookLayout()
        {
            var grid = GridControl;
            if (grid == null || ReferenceEquals(grid, _layoutHooked)) return;
            _layoutHooked = grid;
            grid.ColumnDisplayIndexChanged += delegate(object sender, DataGridViewColumnEventArgs e)
            {
                if (ReferenceEquals(GridControl, grid) && e.Column.Tag is GridColumn) _columnPositionChanged?.Invoke(this, EventArgs.Empty);
            };
            grid.ColumnWidthChanged += delegate(object sender, DataGridViewColumnEventArgs e)
            {
                if (ReferenceEquals(GridControl, grid) && e.Column.Tag is GridColumn column) _columnWidthChanged?.Invoke(this, new ColumnEventArgs(column));
            };
            grid.MouseDown += delegate(object sender, MouseEventArgs e) { if (ReferenceEquals(GridControl, grid)) _mouseDown?.Invoke(this, e); };
        }
    }
}
