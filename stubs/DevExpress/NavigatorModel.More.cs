// Stand-in for DevExpress.XtraGrid (not the vendor's code): the members the navigator model's
// Delete Object dialog (020) uses. A grid keeps its repository items; a column's ColumnEdit memo
// editor with WordWrap wraps that column's cells; RowAutoHeight lets each row grow to its text.
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid
{
    public partial class GridControl
    {
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridOptionsView
    {
        private bool _rowAutoHeight;

        public bool RowAutoHeight { get => _rowAutoHeight; set { _rowAutoHeight = value; _view.ApplyOptions(); } }
    }

    public partial class GridView
    {
        /// <summary>Row heights and cell wrapping of the shown columns (part of ApplyOptions).</summary>
        internal void ApplyRowLayout()
        {
            var grid = GridControl;
            if (grid == null) return;
            foreach (DataGridViewColumn shown in grid.Columns)
            {
                var memo = (shown.Tag as GridColumn)?.ColumnEdit as RepositoryItemMemoEdit;
                shown.DefaultCellStyle.WrapMode = memo != null && memo.WordWrap ? DataGridViewTriState.True : DataGridViewTriState.NotSet;
            }
            grid.AutoSizeRowsMode = OptionsView.RowAutoHeight ? DataGridViewAutoSizeRowsMode.AllCells : DataGridViewAutoSizeRowsMode.None;
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public partial class GridColumn
    {
        private RepositoryItem _columnEdit;

        /// <summary>The editor the column's cells are shown and edited with.</summary>
        public RepositoryItem ColumnEdit { get => _columnEdit; set { _columnEdit = value; Changed(); } }
    }
}
