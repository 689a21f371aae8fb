/*
 * A read-only DevExpress grid control that shows a DataTable, formats DateTime columns with
 * DateFormat, and numbers rows in the indicator gutter. Bind sets the data source, regenerates the
 * columns, applies the date format, sizes the gutter and best-fits the columns. The accessors
 * expose the bound view's counts, captions and cell display text.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace TalnoTo.Modules.QueryHistoric
{
    // The DevExpress result renderer for a read-only History grid, with the History-specific
    // documented date format.
    public partial class SavedResultGrid : UserControl
    {
        // Documented display: local time with millisecond precision, e.g. "2026-05-15 09:00:00.000".
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        public SavedResultGrid()
        {
            InitializeComponent();
        }

        public int RowCount
        {
            get { return gridView.RowCount; }
        }

        public int ColumnCount
        {
            get { return gridView.Columns.Count; }
        }

        public bool FilterRowVisible
        {
            get { return gridView.OptionsView.ShowAutoFilterRow; }
        }

        public bool ReadOnlyGrid
        {
            get { return gridView.OptionsBehavior.ReadOnly && !gridView.OptionsBehavior.Editable; }
        }

        public string ColumnCaption(int index)
        {
            return gridView.Columns[index].GetCaption();
        }

        public string CellText(int row, int column)
        {
            return gridView.GetRowCellDisplayText(row, gridView.Columns[column]);
        }

        /// <summary>
        /// Gutter example: 1234 rows give a four-digit count, so the indicator width is 10*4+25 =
        /// 65.
        /// </summary>
        public void Bind(DataTable table)
        {
            gridControl.DataSource = table;
            // Columns are rebuilt from the new table, so each Bind replaces the previous columns,
            // and the formats must be applied after this call.
            gridView.PopulateColumns();
            foreach (GridColumn column in gridView.Columns)
            {
                if (column.ColumnType == typeof(DateTime))
                {
                    column.DisplayFormat.FormatType = FormatType.DateTime;
                    column.DisplayFormat.FormatString = DateFormat;
                }
            }
            // Number gutter: wide enough for the largest row number.
            gridView.IndicatorWidth = 10 * global::System.Math.Max(1, gridView.RowCount.ToString().Length) + 25;
            gridView.BestFitColumns();
        }

        void OnRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
        {
            if (e.RowHandle >= 0)
            {
                // Data rows have non-negative handles starting at 0, so handle 0 shows as row 1.
                e.Info.DisplayText = (e.RowHandle + 1).ToString();
            }
            else if (e.Info.ImageIndex < 0)
            {
                // Other indicator cells with a negative handle and no image show the total row
                // count instead.
                e.Info.DisplayText = gridView.RowCount.ToString();
            }
        }
    }
}
