/*
 * Hosts a DevExpress grid that shows a query's DataTable read-only, with a filter row, multi-cell
 * selection and a custom right-click copy menu. Bind loads the table and sets up captions, date
 * formats, type icons, the row-number column width and the clipboard header flag. The grid's
 * selection, indicator and popup events feed the selection summary, the row numbers and the menu.
 * Copy commands turn the selected cells into tab-joined text. The script items only raise
 * GenerateScriptRequested, and the menu turns them off when nothing has subscribed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Completion;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Result grid: a DevExpress <see cref="DevExpress.XtraGrid.GridControl"/>
    /// (column filter row, multi-cell selection and the right-click copy modes)
    /// embedded as a UserControl.
    /// Options: friendly names, copy-with-headers and best fit.
    /// </summary>
    public class ResultGrid : UserControl
    {
        /// <summary>Display format applied to date cells.</summary>
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        // Data and per-tab state.
        private DataTable table;
        /// <summary>
        /// Starts with a default instance, so copy calls made before Bind can read CopyWithHeaders
        /// without a null check.
        /// </summary>
        private ResultGridOptions options = new ResultGridOptions();
        /// <summary>
        /// These three values are only kept for callers; nothing in this class reads them.
        /// </summary>
        private string sourceSql;
        private string lastScriptTable;
        private string lastNewTableName;

        // Column type icons, cached per label.
        private readonly Dictionary<string, Image> typeIcons = new Dictionary<string, Image>();

        /// <summary>The original query SQL (stored for the history record).</summary>
        public string SourceSql { get { return sourceSql; } set { sourceSql = value; } }

        /// <summary>The last table name used in a generated script.</summary>
        public string LastScriptTable { get { return lastScriptTable; } set { lastScriptTable = value; } }

        /// <summary>The last table name used by Save as New Table.</summary>
        public string LastNewTableName { get { return lastNewTableName; } set { lastNewTableName = value; } }

        /// <summary>The bound data table.</summary>
        public DataTable Table { get { return table; } }

        /// <summary>Row count.</summary>
        public int RowCount { get { return gridView.RowCount; } }

        /// <summary>Column count.</summary>
        public int ColumnCount { get { return gridView.Columns.Count; } }

        /// <summary>
        /// All controls and event wiring come from InitializeComponent, so the grid exists before
        /// Bind is called.
        /// </summary>
        public ResultGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised on every grid selection change, with a summary built from the selected cells
        /// only.
        /// </summary>
        public event EventHandler<SelectionSummary> SelectionSummaryChanged;
        /// <summary>
        /// Carries no data; a subscriber reads the selection back through methods such as
        /// SelectedDataRows.
        /// </summary>
        public event EventHandler<ScriptKind> GenerateScriptRequested;

        /// <summary>
        /// Binds the result table. The grid sees the raw types so the column filter UI
        /// is type-aware; friendly names are only presentation.
        /// </summary>
        public void Bind(DataTable table, ResultGridOptions options)
        {
            // The table stays unconverted, so sorting and the filter row work on the real column
            // types.
            this.table = table;
            // A null options argument falls back to the defaults instead of throwing later.
            this.options = options ?? new ResultGridOptions();
            grid.DataSource = table;
            // Columns are rebuilt from the new data source, so captions, formats and icons below
            // must run after this call.
            gridView.PopulateColumns();
            foreach (GridColumn column in gridView.Columns)
            {
                // Only the caption changes; FieldName stays the raw name, which value lookups and
                // filtering rely on.
                column.Caption = this.options.FriendlyNames ? MessageFormat.FriendlyName(column.FieldName) : column.FieldName;
                // Only plain DateTime columns get DateFormat; DateTimeOffset columns keep their
                // default display.
                if (column.ColumnType == typeof(DateTime))
                {
                    column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
                    column.DisplayFormat.FormatString = DateFormat;
                }
            }
            ApplyColumnTypeIcons();
            ((DevExpress.Export.ClipboardOptions)gridView.OptionsClipboard).CopyColumnHeaders =
                this.options.CopyWithHeaders ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
            // Size the row indicator for the largest row number.
            int indicatorDigits = Math.Max(1, gridView.RowCount.ToString().Length);
            // The width grows by 10 pixels per digit. With 1234 rows that is 4 digits, so 10*4+25
            // = 65; an empty grid still counts as 1 digit and gets 35.
            gridView.IndicatorWidth = 10 * indicatorDigits + 25;
            if (this.options.BestFit)
                BestFit();
        }

        /// <summary>
        /// Returns one bitmap per label, drawn once and then shared by every column with that
        /// label. The muted text colour is read only when a label is first drawn.
        /// </summary>
        private Image IconForType(string label)
        {
            Image cached;
            if (typeIcons.TryGetValue(label, out cached))
                return cached;

            // A fixed 24x14 canvas; text longer than that is clipped.
            var bmp = new Bitmap(24, 14);
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font("Segoe UI", 7, FontStyle.Regular))
            using (var brush = new SolidBrush(ThemeColors.GetMutedTextColor()))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.DrawString(label, font, brush, 0, 0);
            }
            typeIcons[label] = bmp;
            return bmp;
        }

        /// <summary>
        /// Picks a label for each column by its type, unwrapping Nullable first. Numbers are
        /// checked first, then dates, bools and byte arrays; any other type, strings included, gets
        /// the text label.
        /// </summary>
        private void ApplyColumnTypeIcons()
        {
            foreach (GridColumn column in gridView.Columns)
            {
                Type type = Nullable.GetUnderlyingType(column.ColumnType) ?? column.ColumnType;
                string label;

                if (IsNumeric(type))
                    label = MessageFormat.TypeIconNumber;
                else if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
                    label = MessageFormat.TypeIconDateTime;
                else if (type == typeof(bool))
                    label = MessageFormat.TypeIconBoolean;
                else if (type == typeof(byte[]))
                    label = MessageFormat.TypeIconBinary;
                else
                    label = MessageFormat.TypeIconText;

                column.ImageOptions.Image = IconForType(label);
                column.ImageOptions.Alignment = System.Drawing.StringAlignment.Near;
            }
        }

        /// <summary>
        /// Best-fit all columns to their content width (headers included). Runs on load
        /// when the best-fit option is on.
        /// </summary>
        public void BestFit()
        {
            gridView.BestFitColumns();
        }

        /// <summary>Toggles the column filter row.</summary>
        public bool FilterRowVisible
        {
            get { return gridView.OptionsView.ShowAutoFilterRow; }
            set { gridView.OptionsView.ShowAutoFilterRow = value; }
        }

        /// <summary>
        /// Data rows have handles of 0 or more and show a 1-based number, so handle 0 shows "1".
        /// Negative handles such as the filter row show the total row count, but only when no
        /// indicator image is set.
        /// </summary>
        private void OnIndicatorCustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            if (e.RowHandle >= 0)
            {
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
                return;
            }
            // Filter row is not a data row: show the row count instead of a number.
            if (e.Info.ImageIndex < 0)
                e.Info.DisplayText = gridView.RowCount.ToString();
        }

        /// <summary>
        /// Only the listed integral and floating types plus decimal count as numeric; char and bool
        /// do not. Nullable wrappers are unwrapped, and a null type is never numeric.
        /// </summary>
        private static bool IsNumeric(Type type)
        {
            if (type == null)
                return false;
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) ||
                   type == typeof(ushort) || type == typeof(int) || type == typeof(uint) ||
                   type == typeof(long) || type == typeof(ulong) || type == typeof(decimal) ||
                   type == typeof(double) || type == typeof(float);
        }

        // --- selection ---

        /// <summary>Selected cells, or the focused cell (right-click on an unselected cell).</summary>
        private List<GridCell> EffectiveCells()
        {
            // The fallback adds the focused cell only when nothing is selected, a data row is
            // focused and a column has focus; otherwise the list is empty.
            var cells = gridView.GetSelectedCells().ToList();
            if (cells.Count == 0 && gridView.FocusedRowHandle >= 0 && gridView.FocusedColumn != null)
                cells.Add(new GridCell(gridView.FocusedRowHandle, gridView.FocusedColumn));
            return cells;
        }

        /// <summary>The live selection summary (cells / sum / column name).</summary>
        public SelectionSummary GetSelectionSummary()
        {
            // Works on the selected cells only, with no focused-cell fallback, so an empty
            // selection gives Cells = 0 and no Sum.
            var summary = new SelectionSummary();
            var cells = gridView.GetSelectedCells();
            summary.Cells = cells.Length;
            if (cells.Length == 0)
                return summary;

            decimal sum = 0;
            bool anyNumeric = false;
            foreach (var cell in cells)
            {
                // Non-numeric columns are skipped, so with 1.5 and 2 in numeric cells plus a text
                // cell, Sum is 3.5.
                if (!IsNumeric(cell.Column.ColumnType))
                    continue;
                object value = gridView.GetRowCellValue(cell.RowHandle, cell.Column);
                if (value == null || value is DBNull)
                    continue;
                try
                {
                    // Overflow is caught for values outside decimal range and for a running sum
                    // that gets too large; that cell is left out and the sum keeps its earlier
                    // value.
                    sum += Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                    anyNumeric = true;
                }
                catch (OverflowException) { /* ignore unrepresentable values */ }
            }
            // Sum is set only when at least one value was added, so a selection of nulls or text
            // leaves it unset rather than zero.
            if (anyNumeric)
                summary.Sum = sum;

            // Column name only when exactly one distinct column is selected.
            summary.Column = cells.Select(c => c.Column).Distinct().Count() == 1 ? cells[0].Column.GetCaption() : null;
            return summary;
        }

        /// <summary>
        /// Handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot cause a null call.
        /// </summary>
        private void OnSelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            EventHandler<SelectionSummary> handler = SelectionSummaryChanged;
            if (handler != null)
                handler(this, GetSelectionSummary());
        }

        // --- copy ---

        /// <summary>
        /// String entry point for callers. Unknown values copy plain cells.
        /// </summary>
        public string BuildCopyText(string mode)
        {
            // Both CopyAsRows and CopyViaScript map to Rows; any other string, null included, maps
            // to Cells.
            return BuildCopyText(mode == MessageFormat.CopyAsRows ? CopyMode.Rows
                 : mode == MessageFormat.CopyViaScript ? CopyMode.Rows
                 : CopyMode.Cells);
        }

        /// <summary>Clipboard text for the current selection (the focused cell if none selected).</summary>
        public string BuildCopyText(CopyMode mode)
        {
            var cells = EffectiveCells();
            if (cells.Count == 0)
                return string.Empty;

            // CellsWithHeaders always adds headers, and Cells follows the option; Rows is then set
            // from the option on the next line.
            bool withHeaders = mode == CopyMode.CellsWithHeaders || (mode == CopyMode.Cells && options.CopyWithHeaders);
            if (mode == CopyMode.Rows)
                withHeaders = options.CopyWithHeaders;

            // Rows come out in ascending handle order, whatever order they were selected in.
            var rows = cells.Select(c => c.RowHandle)
                .Distinct().OrderBy(rh => rh).ToList();
            // Rows mode takes every visible column; the other modes take only the touched columns,
            // in on-screen order.
            var columns = mode == CopyMode.Rows
                ? gridView.VisibleColumns.Cast<GridColumn>().ToList()
                : cells.Select(c => c.Column).Distinct().OrderBy(c => c.VisibleIndex).ToList();

            // Keys look like "row|absoluteIndex" so membership tests ignore column order. In Cells
            // mode, selecting (row 0, A) and (row 1, B) gives two lines where the unselected spot
            // is an empty field.
            var cellSet = new HashSet<string>(cells.Select(c => c.RowHandle + "|" + c.Column.AbsoluteIndex));

            var sb = new StringBuilder();
            if (withHeaders)
                sb.AppendLine(string.Join(MessageFormat.Tab, columns.Select(c => c.GetCaption())));

            foreach (int rowHandle in rows)
            {
                sb.AppendLine(string.Join(MessageFormat.Tab, columns.Select(column =>
                    mode != CopyMode.Rows && !cellSet.Contains(rowHandle + "|" + column.AbsoluteIndex)
                        ? string.Empty
                        : gridView.GetRowCellDisplayText(rowHandle, column))));
            }
            // Removes the line break left by the last AppendLine, so pasting adds no blank row.
            return sb.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>Copies the current selection; falls back to the focused cell.</summary>
        public void Copy(CopyMode mode)
        {
            // An empty result, with no selection and no focused cell, leaves the clipboard as it
            // was.
            string text = BuildCopyText(mode);
            if (text.Length == 0)
                return;
            try
            {
                // A clipboard held by another process throws ExternalException; the copy is then
                // dropped quietly.
                Clipboard.SetText(text);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                /* clipboard busy — ignore */
            }
        }

        // --- selection helpers for tests and menu ---

        /// <summary>Selected data source rows (ascending); focused row if none selected.</summary>
        public List<int> SelectedDataRows()
        {
            // Maps view row handles to data-source indexes. Negative results are dropped and
            // duplicates from several cells in one row are merged.
            return EffectiveCells().Select(GetDataRow).Where(r => r >= 0).Distinct().OrderBy(r => r).ToList();
        }

        /// <summary>Programmatically selects a rectangle of visible cells (used by tests and Select All).</summary>
        public void SelectCells(int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            // Clearing first makes the rectangle replace the current selection instead of adding
            // to it.
            gridView.ClearSelection();
            // Column indexes count visible columns, unlike ColumnCaption, ColumnWidth and
            // CellText, which index all columns.
            gridView.SelectCells(firstRow, gridView.VisibleColumns[firstColumn], lastRow, gridView.VisibleColumns[lastColumn]);
        }

        /// <summary>Selects all cells.</summary>
        public void SelectAllCells()
        {
            // Returns early with no rows, so the last-row index of -1 is never passed to
            // SelectCells.
            if (gridView.RowCount == 0)
                return;
            SelectCells(0, gridView.RowCount - 1, 0, gridView.VisibleColumns.Count - 1);
        }

        private void OnPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // Any other menu type, or a click outside a data cell, keeps the grid's own menu.
            if (e.MenuType != GridMenuType.Row || e.HitInfo == null || !e.HitInfo.InRowCell)
                return;
            // Replace the stock cell pop-up with our copy menu.
            e.Allow = false;
            // The three script items are enabled only while GenerateScriptRequested has a
            // subscriber; the plain copy items are always on.
            copyAsInsert.Enabled = copyAsUpdate.Enabled = copyViaScript.Enabled = GenerateScriptRequested != null;
            // The hit point is in grid coordinates and is converted to screen coordinates for
            // ShowPopup.
            copyMenu.ShowPopup(grid.PointToScreen(e.Point));
        }

        private void OnCopyCells(object sender, ItemClickEventArgs e)
        {
            Copy(CopyMode.Cells);
        }

        private void OnCopyWithHeaders(object sender, ItemClickEventArgs e)
        {
            Copy(CopyMode.CellsWithHeaders);
        }

        private void OnCopyAsRows(object sender, ItemClickEventArgs e)
        {
            Copy(CopyMode.Rows);
        }

        private void OnInsertScript(object sender, ItemClickEventArgs e)
        {
            Generate(ScriptKind.Insert);
        }

        private void OnUpdateScript(object sender, ItemClickEventArgs e)
        {
            Generate(ScriptKind.Update);
        }

        private void OnNewTableScript(object sender, ItemClickEventArgs e)
        {
            Generate(ScriptKind.NewTable);
        }

        /// <summary>Raises GenerateScriptRequested with the given kind (used by the menu and tests).</summary>
        public void RequestGenerate(bool update)
        {
            // false asks for an INSERT script and true for an UPDATE script.
            Generate(update ? ScriptKind.Update : ScriptKind.Insert);
        }

        public void RequestGenerateNewTable()
        {
            Generate(ScriptKind.NewTable);
        }

        private void Generate(ScriptKind kind)
        {
            EventHandler<ScriptKind> handler = GenerateScriptRequested;
            if (handler != null)
                handler(this, kind);
        }

        /// <summary>Display caption of a column (for tests).</summary>
        public string ColumnCaption(int index)
        {
            // Indexes the full Columns collection, so hidden columns count here.
            return gridView.Columns[index].GetCaption();
        }

        /// <summary>Width of a column (for tests and the best-fit behaviour).</summary>
        public int ColumnWidth(int index)
        {
            // Reports the current width, so after BestFit it shows the fitted size.
            return gridView.Columns[index].Width;
        }

        /// <summary>True when copying copies column headers (for tests).</summary>
        public bool CopiesHeaders
        {
            get { return ((DevExpress.Export.ClipboardOptions)gridView.OptionsClipboard).CopyColumnHeaders == DevExpress.Utils.DefaultBoolean.True; }
        }

        /// <summary>Display text of a cell by row handle and column index (for tests).</summary>
        public string CellText(int row, int column)
        {
            // The row argument is a view row handle, not a data-source index.
            return gridView.GetRowCellDisplayText(row, gridView.Columns[column]);
        }

        private int GetDataRow(GridCell cell)
        {
            // Returns the DataTable row index behind a view handle, which can differ from the
            // handle after sorting or filtering.
            return gridView.GetDataSourceRowIndex(cell.RowHandle);
        }

        // --- designer-maintained region ---
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The bar manager and its four dock controls exist only to host copyMenu; their sizes are
        /// zero, so they take no space.
        /// </summary>
        private BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        /// <summary>
        /// Item order in this menu is the on-screen order, with a separator before the script
        /// items.
        /// </summary>
        private PopupMenu copyMenu;
        private BarButtonItem copyItem;
        private BarButtonItem copyWithHeaders;
        private BarButtonItem copyAsRows;
        private BarButtonItem copyAsInsert;
        private BarButtonItem copyAsUpdate;
        private BarButtonItem copyViaScript;
        private DevExpress.XtraGrid.GridControl grid;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;

        /// <summary>
        /// The components container owns barManager and copyMenu; the grid is a child control and
        /// is disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Makes the view read-only with cell-level multi-select and no auto column widths, so
        /// BestFit and manual widths stick. It also wires the three view events and the six menu
        /// handlers this class relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.copyMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.copyItem = new DevExpress.XtraBars.BarButtonItem();
            this.copyWithHeaders = new DevExpress.XtraBars.BarButtonItem();
            this.copyAsRows = new DevExpress.XtraBars.BarButtonItem();
            this.copyAsInsert = new DevExpress.XtraBars.BarButtonItem();
            this.copyAsUpdate = new DevExpress.XtraBars.BarButtonItem();
            this.copyViaScript = new DevExpress.XtraBars.BarButtonItem();
            this.grid = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.copyMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.copyItem,
            this.copyWithHeaders,
            this.copyAsRows,
            this.copyAsInsert,
            this.copyAsUpdate,
            this.copyViaScript});
            this.barManager.MaxItemId = 6;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(600, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 300);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(600, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 300);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(600, 0);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 300);
            // 
            // copyMenu
            // 
            this.copyMenu.ItemLinks.Add(this.copyItem);
            this.copyMenu.ItemLinks.Add(this.copyWithHeaders);
            this.copyMenu.ItemLinks.Add(this.copyAsRows);
            this.copyMenu.ItemLinks.Add(this.copyAsInsert, true);
            this.copyMenu.ItemLinks.Add(this.copyAsUpdate);
            this.copyMenu.ItemLinks.Add(this.copyViaScript);
            this.copyMenu.Manager = this.barManager;
            this.copyMenu.Name = "copyMenu";
            // 
            // copyItem
            // 
            this.copyItem.Caption = "Copy";
            this.copyItem.Name = "copyItem";
            this.copyItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCopyCells);
            // 
            // copyWithHeaders
            // 
            this.copyWithHeaders.Caption = "Copy with Headers";
            this.copyWithHeaders.Name = "copyWithHeaders";
            this.copyWithHeaders.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCopyWithHeaders);
            // 
            // copyAsRows
            // 
            this.copyAsRows.Caption = "Copy as Rows";
            this.copyAsRows.Name = "copyAsRows";
            this.copyAsRows.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnCopyAsRows);
            // 
            // copyAsInsert
            // 
            this.copyAsInsert.Caption = "Copy as INSERT Script";
            this.copyAsInsert.Name = "copyAsInsert";
            this.copyAsInsert.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnInsertScript);
            // 
            // copyAsUpdate
            // 
            this.copyAsUpdate.Caption = "Copy as UPDATE Script";
            this.copyAsUpdate.Name = "copyAsUpdate";
            this.copyAsUpdate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnUpdateScript);
            // 
            // copyViaScript
            // 
            this.copyViaScript.Caption = "Copy via Script";
            this.copyViaScript.Name = "copyViaScript";
            this.copyViaScript.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnNewTableScript);
            // 
            // grid
            // 
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.MainView = this.gridView;
            this.grid.Name = "grid";
            this.grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.GridControl = this.grid;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsBehavior.ReadOnly = true;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowAutoFilterRow = true;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = true;
            this.gridView.CustomDrawRowIndicator += new DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.OnIndicatorCustomDrawRowIndicator);
            this.gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.OnPopupMenuShowing);
            this.gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.OnSelectionChanged);
            // 
            // ResultGrid
            // 
            this.Controls.Add(this.grid);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "ResultGrid";
            this.Size = new System.Drawing.Size(600, 300);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.copyMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
