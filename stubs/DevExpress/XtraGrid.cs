// Stand-in for DevExpress.XtraGrid (not the vendor's code): GridControl is a WinForms
// DataGridView that shows the rows of its DataSource; its GridView holds the columns, the
// options, the focused row and the row events. A row handle is the index of the row as shown
// (after the view's sort), GridControl.InvalidRowHandle when there is none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public partial class GridControl : DataGridView, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        private object _dataSource;
        private BaseView _mainView;
        private int _updateCount;

        public GridControl()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            RowHeadersVisible = true;
            BackgroundColor = SystemColors.Window;
            ViewCollection = new ViewRepositoryCollection(this);
        }

        /// <summary>The rows to show: a list, a DataTable or anything a DataGridView binds to.</summary>
        public new object DataSource
        {
            get => _dataSource;
            set { _dataSource = value; if (_updateCount == 0) (_mainView as GridView)?.Bind(); }
        }

        public BaseView MainView
        {
            get => _mainView;
            set
            {
                _mainView = value;
                if (value != null && value.GridControl != this) value.GridControl = this;
                if (_updateCount == 0) (_mainView as GridView)?.Bind();
            }
        }

        public ViewRepositoryCollection ViewCollection { get; }

        public void BeginUpdate() => _updateCount++;

        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0) (_mainView as GridView)?.Bind();
        }

        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_mainView is GridView view && view.Columns.Count == 0 && _dataSource != null && _updateCount == 0) view.Bind();
        }

        /// <summary>Sets the rows the DataGridView binds to (the view's sorted copy of DataSource).</summary>
        internal void BindRows(object rows) => base.DataSource = rows;
    }

    public partial class ViewRepositoryCollection : IEnumerable<BaseView>
    {
        private readonly GridControl _grid;
        private readonly List<BaseView> _views = new List<BaseView>();

        internal ViewRepositoryCollection(GridControl grid) { _grid = grid; }

        public int Count => _views.Count;
        public BaseView this[int index] => _views[index];

        public void Add(BaseView view)
        {
            if (_views.Contains(view)) return;
            _views.Add(view);
            if (view.GridControl == null) view.GridControl = _grid;
        }

        public void AddRange(BaseView[] views) { foreach (var view in views) Add(view); }
        public IEnumerator<BaseView> GetEnumerator() => _views.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _views.GetEnumerator();
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get => _gridControl;
            set { _gridControl = value; OnGridControlChanged(); }
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected virtual void OnGridControlChanged() { }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridOptionsView
    {
        private readonly GridView _view;
        private bool _columnAutoWidth = true, _showIndicator = true;

        internal GridOptionsView(GridView view) { _view = view; }

        public bool ShowGroupPanel { get; set; } = true;
        public bool ColumnAutoWidth { get => _columnAutoWidth; set { _columnAutoWidth = value; _view.ApplyOptions(); } }
        public bool ShowIndicator { get => _showIndicator; set { _showIndicator = value; _view.ApplyOptions(); } }
    }

    public partial class GridOptionsBehavior
    {
        private readonly GridView _view;
        private bool _editable = true;

        internal GridOptionsBehavior(GridView view) { _view = view; }

        public bool Editable { get => _editable; set { _editable = value; _view.ApplyOptions(); } }
    }

    public class GridOptionsCustomization
    {
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public partial class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    /// <summary>The appearances of the grid's parts.</summary>
    public partial class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    }

    public partial class RowStyleEventArgs : EventArgs
    {
        public RowStyleEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

    /// <summary>The columns, options and focused row of a <see cref="GridControl"/>.</summary>
    public partial class GridView : BaseView
    {
        private GridControl _hooked;
        private int _focused = GridControl.InvalidRowHandle;
        private bool _binding;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            OptionsView = new GridOptionsView(this);
            OptionsBehavior = new GridOptionsBehavior(this);
            Appearance.Row.Changed += delegate { ApplyOptions(); };
            Appearance.HeaderPanel.Changed += delegate { ApplyOptions(); };
        }

        public GridView(GridControl grid) : this() { GridControl = grid; }

        public GridColumnCollection Columns { get; }
        public GridOptionsView OptionsView { get; }
        public GridOptionsBehavior OptionsBehavior { get; }
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event RowStyleEventHandler RowStyle;

        /// <summary>The number of rows shown.</summary>
        public int RowCount => GridControl == null ? 0 : GridControl.Rows.Count;

        public int FocusedRowHandle
        {
            get => _focused;
            set
            {
                var grid = GridControl;
                if (grid == null) return;
                if (value >= 0 && value < grid.Rows.Count)
                {
                    var cell = grid.Rows[value].Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                    if (cell != null) grid.CurrentCell = cell;
                    grid.Rows[value].Selected = true;
                }
                else
                {
                    grid.CurrentCell = null;
                    grid.ClearSelection();
                }
                SyncFocus();
            }
        }

        /// <summary>The data item of a row (a DataRowView for a table).</summary>
        public object GetRow(int rowHandle)
        {
            var grid = GridControl;
            return grid != null && rowHandle >= 0 && rowHandle < grid.Rows.Count ? grid.Rows[rowHandle].DataBoundItem : null;
        }

        public object GetFocusedRow() => GetRow(_focused);

        public DataRow GetFocusedDataRow() => (GetFocusedRow() as DataRowView)?.Row ?? GetFocusedRow() as DataRow;

        /// <summary>Ends the cell edit under way, so its value goes to the data.</summary>
        public void CloseEditor() => GridControl?.EndEdit();

        /// <summary>Reads the rows from the data source again, keeping the focused row.</summary>
        public void RefreshData()
        {
            int focused = _focused;
            Bind();
            if (focused >= 0 && focused < RowCount) FocusedRowHandle = focused;
        }

        protected override void OnGridControlChanged()
        {
            if (_hooked != null)
            {
                _hooked.CurrentCellChanged -= OnCurrentCellChanged;
                _hooked.CellFormatting -= OnCellFormatting;
            }
            _hooked = GridControl;
            if (_hooked == null) return;
            _hooked.CurrentCellChanged += OnCurrentCellChanged;
            _hooked.CellFormatting += OnCellFormatting;
            ApplyOptions();
        }

        internal void ApplyOptions()
        {
            var grid = GridControl;
            if (grid == null) return;
            grid.ReadOnly = !OptionsBehavior.Editable;
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            if (Appearance.Row.Font != null) grid.DefaultCellStyle.Font = Appearance.Row.Font;
            if (!Appearance.Row.ForeColor.IsEmpty) grid.DefaultCellStyle.ForeColor = Appearance.Row.ForeColor;
            if (!Appearance.Row.BackColor.IsEmpty) grid.DefaultCellStyle.BackColor = Appearance.Row.BackColor;
            if (Appearance.HeaderPanel.Font != null) grid.ColumnHeadersDefaultCellStyle.Font = Appearance.HeaderPanel.Font;
            ApplyRowLayout();
        }

        /// <summary>Binds the grid to its data source, sorted by the view's sort column, and shows the view's columns.</summary>
        internal void Bind()
        {
            var grid = GridControl;
            if (grid == null || grid.MainView != this) return;
            _binding = true;
            try
            {
                object source = grid.DataSource;
                // A view without columns shows every field, as it does once the grid is loaded (so columns added before then are kept alone).
                if (source != null && Columns.Count == 0 && grid.IsHandleCreated) Columns.Populate(source);
                grid.AutoGenerateColumns = false;
                grid.BindRows(Sorted(source));
                SyncColumns();
            }
            finally { _binding = false; }
            SyncFocus();
        }

        /// <summary>Rebuilds the DataGridView's columns from the visible columns, in VisibleIndex order.</summary>
        internal void SyncColumns()
        {
            var grid = GridControl;
            if (grid == null || grid.MainView != this) return;
            grid.Columns.Clear();
            foreach (var column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
            {
                var shown = new DataGridViewTextBoxColumn
                {
                    Name = string.IsNullOrEmpty(column.Name) ? column.FieldName : column.Name,
                    DataPropertyName = column.FieldName,
                    HeaderText = column.Caption ?? column.FieldName,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Tag = column
                };
                if (column.Width > 0) { shown.Width = column.Width; shown.FillWeight = column.Width; }
                if (column.DisplayFormat.FormatType != FormatType.None && !string.IsNullOrEmpty(column.DisplayFormat.FormatString))
                    shown.DefaultCellStyle.Format = column.DisplayFormat.FormatString;
                grid.Columns.Add(shown);
            }
            ApplyOptions();
        }

        private object Sorted(object source)
        {
            var column = Columns.FirstOrDefault(c => c.SortOrder != ColumnSortOrder.None);
            if (source == null || column == null) return source;
            var list = ListBindingHelper.GetList(source) as IList;
            if (list == null) return source;
            var property = ListBindingHelper.GetListItemProperties(list).Find(column.FieldName, true);
            if (property == null) return source;
            var direction = column.SortOrder == ColumnSortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            if (list is IBindingList bindable && bindable.SupportsSorting)
            {
                bindable.ApplySort(property, direction);
                return list;
            }
            var items = list.Cast<object>().ToList();
            var ordered = direction == ListSortDirection.Descending
                ? items.OrderByDescending(item => property.GetValue(item), Comparer<object>.Default)
                : items.OrderBy(item => property.GetValue(item), Comparer<object>.Default);
            Type itemType = ListBindingHelper.GetListItemType(list);
            Array rows = Array.CreateInstance(itemType, items.Count);
            int index = 0;
            foreach (var item in ordered) rows.SetValue(item, index++);
            return rows;
        }

        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            if (!_binding) SyncFocus();
        }

        private void SyncFocus()
        {
            var grid = GridControl;
            int focused = grid?.CurrentCell != null ? grid.CurrentCell.RowIndex : GridControl.InvalidRowHandle;
            if (focused == _focused) return;
            int previous = _focused;
            _focused = focused;
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, focused));
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (RowStyle == null || e.RowIndex < 0) return;
            var args = new RowStyleEventArgs(e.RowIndex);
            args.Appearance.Font = e.CellStyle.Font ?? GridControl.Font;   // the row's own font, as a handler reads it
            RowStyle(this, args);
            if (!args.Appearance.ForeColor.IsEmpty) e.CellStyle.ForeColor = args.Appearance.ForeColor;
            if (!args.Appearance.BackColor.IsEmpty) e.CellStyle.BackColor = args.Appearance.BackColor;
            Font font = args.Appearance.Font ?? (args.Appearance.FontStyleDelta != FontStyle.Regular ? e.CellStyle.Font ?? GridControl.Font : null);
            if (font != null) e.CellStyle.Font = args.Appearance.FontStyleDelta != FontStyle.Regular ? new Font(font, font.Style | args.Appearance.FontStyleDelta) : font;
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>A column of a grid view: the data field it shows and how.</summary>
    public partial class GridColumn
    {
        private string _caption, _fieldName, _name = string.Empty;
        private bool _visible;
        private int _visibleIndex = -1, _width;
        private ColumnSortOrder _sortOrder;

        public GridColumn() { DisplayFormat = new FormatInfo(); }

        internal GridView View { get; set; }

        public string Caption { get => _caption; set { if (_caption == value) return; _caption = value; Changed(); } }
        public string FieldName { get => _fieldName; set { _fieldName = value; Changed(); } }
        public string Name { get => _name; set => _name = value ?? string.Empty; }
        public FormatInfo DisplayFormat { get; }
        public int Width { get => _width; set { if (_width == value) return; _width = value; Changed(); } }
        public ColumnSortOrder SortOrder { get => _sortOrder; set { _sortOrder = value; View?.Bind(); } }
        public object Tag { get; set; }

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible == value) return;
                _visible = value;
                if (value && _visibleIndex < 0) _visibleIndex = View == null ? 0 : View.Columns.Count(c => c.Visible && c != this);
                if (!value) _visibleIndex = -1;
                Changed();
            }
        }

        public int VisibleIndex
        {
            get => _visibleIndex;
            set { if (_visibleIndex == value && _visible == value >= 0) return; _visibleIndex = value; _visible = value >= 0; Changed(); }
        }

        private void Changed() => View?.SyncColumns();
    }

    public partial class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly GridView _view;
        private readonly List<GridColumn> _columns = new List<GridColumn>();

        internal GridColumnCollection(GridView view) { _view = view; }

        public int Count => _columns.Count;
        public GridColumn this[int index] => _columns[index];
        public GridColumn this[string fieldName] => _columns.FirstOrDefault(c => c.FieldName == fieldName) ?? _columns.FirstOrDefault(c => c.Name == fieldName);

        public void Add(GridColumn column)
        {
            column.View = _view;
            _columns.Add(column);
            _view.SyncColumns();
        }

        public void AddRange(GridColumn[] columns) { foreach (var column in columns) Add(column); }

        /// <summary>Adds a (hidden) column for the field.</summary>
        public GridColumn AddField(string fieldName)
        {
            var column = new GridColumn { FieldName = fieldName, Caption = fieldName, Name = "col" + fieldName };
            Add(column);
            return column;
        }

        public void Clear() { _columns.Clear(); _view.SyncColumns(); }

        /// <summary>Adds a visible column for each field of the data source.</summary>
        internal void Populate(object source)
        {
            var list = ListBindingHelper.GetList(source);
            DataTable table = (list as DataView)?.Table;
            foreach (PropertyDescriptor property in ListBindingHelper.GetListItemProperties(list))
            {
                string caption = table != null && table.Columns.Contains(property.Name) ? table.Columns[property.Name].Caption : property.DisplayName;
                var column = new GridColumn { FieldName = property.Name, Caption = caption, Name = "col" + property.Name };
                column.View = _view;
                column.VisibleIndex = _columns.Count;
                _columns.Add(column);
            }
        }

        public IEnumerator<GridColumn> GetEnumerator() => _columns.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _columns.GetEnumerator();
    }
}
