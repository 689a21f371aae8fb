// Stand-in (not the vendor's code): the DevExpress members the Search module (001) uses.
// A grid view relays its grid's double-click and key presses, offers a row context menu through
// PopupMenuShowing (a DXPopupMenu shown as a context menu strip), asks CustomUnboundColumnData for
// the values of unbound columns (an image is drawn in its cell) and keeps FixedWidth columns at
// their width. A tab page can be hidden (PageVisible) and keeps its place among the control's
// pages; the control tells SelectedPageChanged. The progress panel draws its caption and
// description.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Utils
{
    public partial class ImageCollection : ISupportInitialize
    {
        public Color TransparentColor { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>A menu command: its caption, a separator line before it, and its Click.</summary>
    public partial class DXMenuItem
    {
        public DXMenuItem() { }

        public DXMenuItem(string caption) { Caption = caption; }

        public DXMenuItem(string caption, EventHandler click) : this(caption) { if (click != null) Click += click; }

        public string Caption { get; set; }

        public bool BeginGroup { get; set; }

        public bool Enabled { get; set; } = true;

        public event EventHandler Click;

        /// <summary>Runs the command as a click on it does.</summary>
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>A menu of commands; <see cref="ToContextMenu"/> is what shows on the screen.</summary>
    public partial class DXPopupMenu
    {
        public DXPopupMenu() { Items = new DXMenuItemCollection(); }

        public DXMenuItemCollection Items { get; }

        internal ContextMenuStrip ToContextMenu()
        {
            var strip = new ContextMenuStrip();
            foreach (DXMenuItem item in Items)
            {
                if (item.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                DXMenuItem source = item;
                var shown = new ToolStripMenuItem(item.Caption) { Enabled = item.Enabled };
                shown.Click += delegate { source.PerformClick(); };
                strip.Items.Add(shown);
            }
            strip.Closed += delegate { strip.BeginInvoke(new Action(strip.Dispose)); };
            return strip;
        }
    }

    public partial class DXMenuItemCollection : IEnumerable<DXMenuItem>
    {
        private readonly List<DXMenuItem> _items = new List<DXMenuItem>();

        public int Count => _items.Count;
        public DXMenuItem this[int index] => _items[index];
        public void Add(DXMenuItem item) => _items.Add(item);
        public void Remove(DXMenuItem item) => _items.Remove(item);
        public void Clear() => _items.Clear();
        public IEnumerator<DXMenuItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}

namespace DevExpress.XtraWaitForm
{
    /// <summary>A wait indicator with a caption and a description line under it.</summary>
    public partial class ProgressPanel
    {
        private string _caption = string.Empty, _description = string.Empty;

        public ProgressPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public string Caption { get => _caption; set { _caption = value ?? string.Empty; Invalidate(); } }

        public string Description { get => _description; set { _description = value ?? string.Empty; Invalidate(); } }

        /// <summary>The gap between the indicator and the texts.</summary>
        public int AnimationToTextDistance { get; set; } = 10;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int size = Math.Min(32, Math.Max(8, Height - 8));
            var indicator = new Rectangle(4, (Height - size) / 2, size, size);
            using (var pen = new Pen(SystemColors.Highlight, 3f))
                e.Graphics.DrawArc(pen, indicator, 0, 270);
            int left = indicator.Right + AnimationToTextDistance;
            var area = new Rectangle(left, 0, Math.Max(0, Width - left), Height);
            using (var bold = new Font(Font, FontStyle.Bold))
            {
                int line = bold.Height;
                int top = (Height - line * 2) / 2;
                TextRenderer.DrawText(e.Graphics, _caption, bold, new Rectangle(area.Left, top, area.Width, line), ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                TextRenderer.DrawText(e.Graphics, _description, Font, new Rectangle(area.Left, top + line, area.Width, line), ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }
    }
}

namespace DevExpress.XtraTab
{
    public partial class TabPageChangedEventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
        {
            PrevPage = prevPage;
            Page = page;
        }

        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }

    public partial class XtraTabPage
    {
        private bool _pageVisible = true;

        internal XtraTabControl HiddenIn { get; set; }

        /// <summary>False takes the page's header out of its tab control; the page keeps its place
        /// among the control's pages and comes back there.</summary>
        public bool PageVisible
        {
            get => _pageVisible;
            set
            {
                if (_pageVisible == value) return;
                var owner = Parent as XtraTabControl ?? HiddenIn;
                _pageVisible = value;
                owner?.ShowPage(this, value);
            }
        }
    }

    public partial class XtraTabControl
    {
        // Every page in its order, hidden ones included; empty until a page is hidden.
        private readonly List<XtraTabPage> _order = new List<XtraTabPage>();
        private XtraTabPage _shownPage;
        private bool _rebuilding;

        public event TabPageChangedEventHandler SelectedPageChanged;

        /// <summary>The pages in their order, hidden ones included (a copy).</summary>
        internal List<XtraTabPage> AllPages
        {
            get
            {
                var shown = BasePages.OfType<XtraTabPage>().ToList();
                if (_order.Count == 0) return shown;
                _order.RemoveAll(p => !shown.Contains(p) && p.HiddenIn != this);
                foreach (var page in shown) if (!_order.Contains(page)) _order.Add(page);
                return _order.ToList();
            }
        }

        internal void ShowPage(XtraTabPage page, bool visible)
        {
            List<XtraTabPage> order = AllPages;
            if (_order.Count == 0) _order.AddRange(order);
            if (!_order.Contains(page)) return;
            page.HiddenIn = visible ? null : this;
            List<XtraTabPage> shown = _order.Where(p => p.HiddenIn != this).ToList();
            XtraTabPage selected = SelectedTabPage;
            if (selected == null || !shown.Contains(selected))
            {
                int at = selected == null ? -1 : _order.IndexOf(selected);
                selected = shown.FirstOrDefault(p => _order.IndexOf(p) > at) ?? shown.LastOrDefault();
            }
            // Mono's TabControl shows the wrong page once a page is inserted or removed under the
            // selection, so the shown pages are put back in order and the selection is set afresh.
            var container = GetContainerControl() as ContainerControl;
            if (container != null && container.ActiveControl != null && Contains(container.ActiveControl))
                container.ActiveControl = this;
            _rebuilding = true;
            try
            {
                BasePages.Clear();
                foreach (var shownPage in shown) BasePages.Add(shownPage);
                if (selected != null) SelectedTab = selected;
            }
            finally { _rebuilding = false; }
            SyncShownPage();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SyncShownPage();
        }

        private void SyncShownPage()
        {
            if (_rebuilding) return;
            XtraTabPage previous = _shownPage;
            _shownPage = SelectedTabPage;
            if (!ReferenceEquals(previous, _shownPage))
                SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previous, _shownPage));
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemPictureEdit
    {
        public bool AllowFocused { get; set; } = true;
        public string NullText { get; set; }
        public ContentAlignment PictureAlignment { get; set; } = ContentAlignment.MiddleCenter;
    }
}

namespace DevExpress.XtraGrid
{
    public partial class GridControl
    {
        private GridColumn UnboundColumn(int columnIndex)
        {
            var column = columnIndex >= 0 && columnIndex < Columns.Count ? Columns[columnIndex].Tag as GridColumn : null;
            return column != null && column.UnboundType != UnboundColumnType.Bound ? column : null;
        }

        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            base.OnColumnAdded(e);
            var column = e.Column.Tag as GridColumn;
            if (column == null) return;
            // An unbound column takes its values from CustomUnboundColumnData, not from the rows.
            if (column.UnboundType != UnboundColumnType.Bound) e.Column.DataPropertyName = string.Empty;
            if (column.OptionsColumn.FixedWidth)
            {
                e.Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                if (column.Width > 0) e.Column.Width = column.Width;
                e.Column.Resizable = DataGridViewTriState.False;
            }
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            var column = e.RowIndex >= 0 ? UnboundColumn(e.ColumnIndex) : null;
            if (column != null && MainView is GridView view)
            {
                object value = view.UnboundValue(column, e.RowIndex);
                e.Value = value is Image ? string.Empty : column.DisplayFormat.Format(value);
                e.FormattingApplied = true;
            }
            base.OnCellFormatting(e);
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            var column = e.Handled || e.RowIndex < 0 ? null : UnboundColumn(e.ColumnIndex);
            if (column == null || !(MainView is GridView view)) return;
            var image = view.UnboundValue(column, e.RowIndex) as Image;
            if (image == null) return;
            e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
            Rectangle cell = e.CellBounds;
            var at = new Rectangle(cell.Left + (cell.Width - image.Width) / 2, cell.Top + (cell.Height - image.Height) / 2, image.Width, image.Height);
            Region clip = e.Graphics.Clip;
            e.Graphics.SetClip(cell);
            e.Graphics.DrawImage(image, at);
            e.Graphics.Clip = clip;
            e.Handled = true;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>Asks for (IsGetData) or hands over (IsSetData) the value of an unbound cell.</summary>
    public partial class CustomColumnDataEventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Row = row;
            Value = value;
            IsGetData = isGetData;
        }

        public GridColumn Column { get; }
        /// <summary>The row's index in the data source.</summary>
        public int ListSourceRowIndex { get; }
        public object Row { get; }
        public object Value { get; set; }
        public bool IsGetData { get; }
        public bool IsSetData => !IsGetData;
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What lies under a point of the grid: a data row (its handle), a column header, or nothing.</summary>
    public partial class GridHitInfo
    {
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public bool InRow { get; internal set; }
        public bool InColumn { get; internal set; }
        public bool InRowCell => InRow && Column != null;
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridOptionsView
    {
        public bool ShowAutoFilterRow { get; set; }
    }

    public partial class RowStyleEventArgs
    {
        /// <summary>The row's appearance wins over the selection's.</summary>
        public bool HighPriority { get; set; }
    }

    public partial class PopupMenuShowingEventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, DXPopupMenu menu, GridHitInfo hitInfo, Point point)
        {
            MenuType = menuType;
            Menu = menu;
            HitInfo = hitInfo;
            Point = point;
        }

        public GridMenuType MenuType { get; }
        public DXPopupMenu Menu { get; set; }
        public GridHitInfo HitInfo { get; }
        public Point Point { get; }
        /// <summary>False: no menu shows.</summary>
        public bool Allow { get; set; } = true;
    }

    public partial class GridView
    {
        private GridControl _relayed;
        private EventHandler _doubleClick;
        private KeyEventHandler _keyDown;
        private PopupMenuShowingEventHandler _popupMenuShowing;

        public event EventHandler DoubleClick { add { _doubleClick += value; Relay(); } remove { _doubleClick -= value; } }
        public event KeyEventHandler KeyDown { add { _keyDown += value; Relay(); } remove { _keyDown -= value; } }
        public event PopupMenuShowingEventHandler PopupMenuShowing { add { _popupMenuShowing += value; Relay(); } remove { _popupMenuShowing -= value; } }
        public event CustomColumnDataEventHandler CustomUnboundColumnData;

        /// <summary>The grid's data source.</summary>
        public object DataSource => GridControl?.DataSource;

        /// <summary>The first row shown at the top.</summary>
        public int TopRowIndex
        {
            get
            {
                var grid = GridControl;
                return grid == null || grid.FirstDisplayedScrollingRowIndex < 0 ? 0 : grid.FirstDisplayedScrollingRowIndex;
            }
            set
            {
                var grid = GridControl;
                if (grid == null || value < 0 || value >= grid.Rows.Count) return;
                try { grid.FirstDisplayedScrollingRowIndex = value; }
                catch (InvalidOperationException) { }
            }
        }

        /// <summary>Holds the painting while the rows change.</summary>
        public void BeginUpdate() => GridControl?.SuspendLayout();

        public void EndUpdate()
        {
            var grid = GridControl;
            if (grid == null) return;
            grid.ResumeLayout();
            grid.Invalidate();
        }

        /// <summary>The row handle of the data source's row at <paramref name="listSourceRowIndex"/>.</summary>
        public int GetRowHandle(int listSourceRowIndex)
        {
            var grid = GridControl;
            var list = grid == null ? null : ListBindingHelper.GetList(grid.DataSource) as IList;
            if (list == null || listSourceRowIndex < 0 || listSourceRowIndex >= list.Count) return GridControl.InvalidRowHandle;
            object item = list[listSourceRowIndex];
            if (listSourceRowIndex < grid.Rows.Count && ReferenceEquals(grid.Rows[listSourceRowIndex].DataBoundItem, item)) return listSourceRowIndex;
            for (int i = 0; i < grid.Rows.Count; i++)
                if (ReferenceEquals(grid.Rows[i].DataBoundItem, item)) return i;
            return GridControl.InvalidRowHandle;
        }

        /// <summary>The data source index of the row shown at <paramref name="rowHandle"/>.</summary>
        public int GetDataSourceRowIndex(int rowHandle)
        {
            var grid = GridControl;
            var list = grid == null ? null : ListBindingHelper.GetList(grid.DataSource) as IList;
            if (list == null || rowHandle < 0 || rowHandle >= grid.Rows.Count) return -1;
            object item = grid.Rows[rowHandle].DataBoundItem;
            if (rowHandle < list.Count && ReferenceEquals(list[rowHandle], item)) return rowHandle;
            return list.IndexOf(item);
        }

        /// <summary>What lies under <paramref name="point"/> (in the grid's coordinates).</summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            var info = new GridHitInfo();
            var grid = GridControl;
            if (grid == null) return info;
            DataGridView.HitTestInfo hit = grid.HitTest(point.X, point.Y);
            info.Column = hit.ColumnIndex >= 0 && hit.ColumnIndex < grid.Columns.Count ? grid.Columns[hit.ColumnIndex].Tag as GridColumn : null;
            if (hit.Type == DataGridViewHitTestType.ColumnHeader) info.InColumn = true;
            else if ((hit.Type == DataGridViewHitTestType.Cell || hit.Type == DataGridViewHitTestType.RowHeader) && hit.RowIndex >= 0)
            {
                info.InRow = true;
                info.RowHandle = hit.RowIndex;
            }
            return info;
        }

        internal object UnboundValue(GridColumn column, int rowHandle)
        {
            var handler = CustomUnboundColumnData;
            if (handler == null) return null;
            var args = new CustomColumnDataEventArgs(column, GetDataSourceRowIndex(rowHandle), GetRow(rowHandle), null, true);
            handler(this, args);
            return args.Value;
        }

        private void Relay()
        {
            var grid = GridControl;
            if (grid == null || ReferenceEquals(grid, _relayed)) return;
            _relayed = grid;
            grid.DoubleClick += delegate(object sender, EventArgs e) { if (ReferenceEquals(GridControl, grid)) _doubleClick?.Invoke(this, e); };
            grid.KeyDown += delegate(object sender, KeyEventArgs e) { if (ReferenceEquals(GridControl, grid)) _keyDown?.Invoke(this, e); };
            grid.MouseUp += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right && ReferenceEquals(GridControl, grid)) ShowMenu(e.Location);
            };
        }

        private void ShowMenu(Point point)
        {
            var handler = _popupMenuShowing;
            if (handler == null) return;
            GridHitInfo hit = CalcHitInfo(point);
            GridMenuType type = hit.InRow ? GridMenuType.Row : hit.InColumn ? GridMenuType.Column : GridMenuType.User;
            var args = new PopupMenuShowingEventArgs(type, new DXPopupMenu(), hit, point);
            handler(this, args);
            if (!args.Allow || args.Menu == null || args.Menu.Items.Count == 0) return;
            args.Menu.ToContextMenu().Show(GridControl, point);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public partial class GridColumn
    {
        private UnboundColumnType _unboundType;

        /// <summary>Not Bound: the column's values come from the view's CustomUnboundColumnData.</summary>
        public UnboundColumnType UnboundType { get => _unboundType; set { _unboundType = value; Changed(); } }

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();

        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
    }

    public partial class OptionsColumn
    {
        public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
        /// <summary>The column keeps its Width when the grid widens its columns.</summary>
        public bool FixedWidth { get; set; }
    }

    public partial class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
    }
}
