/*
 * Turns search results into grid rows and keeps the focused object in place across re-renders. It
 * fills the detail header and the Columns and Parameters tabs, and chooses which detail tab opens.
 * FocusedRowChanged and RenderResults both lead to ShowDetails or ClearDetails. ShowDetails loads
 * the script only when it picks the Script tab, and BottomTabChanged loads it when the user
 * switches there later. The splitter position is persisted only after the user moves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Resources;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Search
{
    // Results: grid model, detail panel and splitter memory.
    public partial class SearchView
    {
        /// <summary>
        /// Set only by moves the user makes. SaveSplitterPosition writes the setting only when this
        /// is set.
        /// </summary>
        private bool splitterDirty;
        /// <summary>
        /// True while RestoreSplitterPosition sets the position, so the move event that causes is
        /// not taken as a user move.
        /// </summary>
        private bool applyingSplitter;

        public IReadOnlyList<ResultRow> Rows { get { return rows; } }

        public int ResultCount { get { return rows.Count; } }

        public SearchResults Results { get { return searchResults; } }

        public bool ResultsTruncated { get { return searchResults.Truncated; } }

        public SearchHit SelectedHit
        {
            get
            {
                // Null when no row is focused or the focused row is not a ResultRow.
                ResultRow r = rvResults.GetFocusedRow() as ResultRow;
                return r == null ? null : r.Hit;
            }
        }

        /// <summary>
        /// Rebuilds the rows and rebinds the grid, then refocuses the previously selected object
        /// and restores the scroll offset. It then shows or clears the details as needed.
        /// </summary>
        private void RenderResults()
        {
            SearchHit keepSelection = SelectedHit;       // keep the selected object focused across re-renders
            int keepTop = rvResults.TopRowIndex;
            rows = searchResults.Hits.Select(h => new ResultRow(h)).ToList();
            rvResults.BeginUpdate();
            try
            {
                results.DataSource = rows;
                if (keepSelection != null)
                {
                    // Matched by the underlying Object reference, so a new hit for the same object
                    // is found again.
                    int i = rows.FindIndex(r => ReferenceEquals(r.Hit.Object, keepSelection.Object));
                    if (i >= 0)
                    {
                        rvResults.FocusedRowHandle = rvResults.GetRowHandle(i);
                        // The scroll offset is restored only when the old selection was found
                        // again.
                        rvResults.TopRowIndex = keepTop;
                    }
                }
            }
            finally
            {
                // Always paired with BeginUpdate, even if binding throws.
                rvResults.EndUpdate();
            }
            if (rows.Count == 0)
            {
                ClearDetails();
                return;
            }
            if (SelectedHit != null)
            {
                // Details are rebuilt when the focused hit is a different instance, or when its
                // code-hit count changed, for example after a merge added code hits to the object
                // already shown.
                if (!ReferenceEquals(SelectedHit, detailShown) || SelectedHit.Code.Count != detailMatchCount)
                {
                    ShowDetails(SelectedHit);
                }
            }
        }

        // Select a result row programmatically; FocusedRowChanged updates the details.
        public void SelectRow(int index)
        {
            // Out-of-range indices are ignored.
            if (index >= 0 && index < rows.Count)
            {
                rvResults.FocusedRowHandle = rvResults.GetRowHandle(index);
            }
        }

        // The icon column is unbound; the grid asks for it per cell.
        private void ResultsCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // Only read requests for existing rows get a value; set requests and out-of-range rows
            // are left alone.
            if (!e.IsGetData || e.ListSourceRowIndex < 0 || e.ListSourceRowIndex >= rows.Count)
            {
                return;
            }
            e.Value = rows[e.ListSourceRowIndex].Icon;
        }

        private void FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            SearchHit h = SelectedHit;
            if (h == null)
            {
                ClearDetails();
                return;
            }
            ShowDetails(h);
        }

        // Double-click on a row opens the object.
        private void GridDoubleClick(object sender, EventArgs e)
        {
            // The hit test at the cursor means a double-click on the header or empty space opens
            // nothing.
            if (rvResults.CalcHitInfo(results.PointToClient(Cursor.Position)).InRow)
            {
                OpenSelected();
            }
        }

        private void GridKeyDown(object sender, KeyEventArgs e)
        {
        }

        public IList<string> DetailTabs
        {
            // Captions of the visible tabs, in tab order.
            get { return bottomTabs.TabPages.Cast<DevExpress.XtraTab.XtraTabPage>().Where(t => t.PageVisible).Select(t => t.Text).ToList(); }
        }

        public string SelectedTab { get { return bottomTabs.SelectedTabPage == null ? null : bottomTabs.SelectedTabPage.Text; } }

        /// <summary>
        /// Selects the first visible page with that caption. Hidden pages are never selected, and
        /// false means no visible page matched.
        /// </summary>
        public bool SelectDetailTab(string title)
        {
            foreach (DevExpress.XtraTab.XtraTabPage page in bottomTabs.TabPages)
            {
                if (page.Text == title && page.PageVisible)
                {
                    bottomTabs.SelectedTabPage = page;
                    return true;
                }
            }
            return false;
        }

        public string DetailName { get { return lblDetailName.Text; } }

        public string DetailInfo { get { return lblDetailInfo.Text; } }

        // Column/parameter rows shown in the detail grids.
        public IReadOnlyList<ColumnRow> ColumnRowsShown
        {
            // Returns an empty list when no column rows are bound.
            get { return rvColumns.DataSource as IReadOnlyList<ColumnRow> ?? dtColumns.DataSource as List<ColumnRow> ?? new List<ColumnRow>(); }
        }

        public IReadOnlyList<ParameterRow> ParameterRowsShown
        {
            get { return dtParameters.DataSource as List<ParameterRow> ?? new List<ParameterRow>(); }
        }

        /// <summary>
        /// Leaves only the Script tab visible and selected. It bumps detailSeq so an outstanding
        /// definition fetch is discarded, then empties the script and its matches.
        /// </summary>
        private void ClearDetails()
        {
            detailShown = null;
            lblDetailName.Text = string.Empty;
            lblDetailInfo.Text = StringTable.Text221();
            dtColumns.DataSource = null;
            dtParameters.DataSource = null;
            foreach (DevExpress.XtraTab.XtraTabPage page in bottomTabs.TabPages)
            {
                page.PageVisible = page == tpScript;
            }
            bottomTabs.SelectedTabPage = tpScript;
            detailSeq++;
            detailCacheKey = null;
            ResetScriptState(null);
            ShowScript(string.Empty);
            UpdateMatchNav(false);
        }

        private void ShowDetails(SearchHit h)
        {
            detailShown = h;
            detailMatchCount = h.Code.Count;
            lblDetailName.Text = h.Display;
            string subtitle = h.KindText + (h.IsSystem ? StringTable.Text91() : string.Empty);
            string where = h.MatchedIn;
            // The "matched in" part is appended only when MatchedIn is non-empty.
            lblDetailInfo.Text = subtitle + (where.Length > 0 ? StringTable.Text273() + where : string.Empty);

            DbObject o = h.Object;
            // Tables and views have columns. Routines have parameters, and have columns only when
            // they declare result columns.
            bool hasFields = (o is DbTable || o is DbView);
            bool hasParameters = (o is DbRoutine);
            // Matched names are compared case-insensitively, so the detail rows are marked
            // regardless of case.
            HashSet<string> fieldHits = new HashSet<string>(h.Columns, StringComparer.OrdinalIgnoreCase);
            HashSet<string> paraHits = new HashSet<string>(h.Parameters, StringComparer.OrdinalIgnoreCase);
            dtColumns.DataSource = (hasFields || hasParameters && ((DbRoutine)o).ResultColumns.Count > 0) ? DetailRows.Columns(o, fieldHits) : null;
            dtParameters.DataSource = hasParameters ? DetailRows.Parameters((DbRoutine)o, paraHits) : null;
            tpColumns.PageVisible = hasFields || (hasParameters && ((DbRoutine)o).ResultColumns.Count > 0);
            tpParameters.PageVisible = hasParameters;
            tpScript.PageVisible = true;
            // Tab choice: code hits on anything but a table open Script; then Parameters when
            // shown and a parameter matched; then Columns when shown; then Parameters when shown;
            // otherwise Script. Example: a procedure with a parameter hit and no code hit opens
            // Parameters.
            DevExpress.XtraTab.XtraTabPage toSelect = h.Code.Count > 0 && !(o is DbTable) ? tpScript : tpParameters.PageVisible && h.Parameters.Count > 0 ? tpParameters : tpColumns.PageVisible ? tpColumns : tpParameters.PageVisible ? tpParameters : tpScript;
            bottomTabs.SelectedTabPage = toSelect;
            // Cleared so LoadDetailScript reloads even when the same object is shown again.
            detailCacheKey = null;
            ResetScriptState(h);
            // The script is fetched only when Script is the opening tab. Otherwise only the label
            // and matches are reset.
            if (ReferenceEquals(toSelect, tpScript))
            {
                LoadDetailScript(h);
            }
            else
            {
                UpdateMatchNav(false);
            }
        }

        // Matching rows get a bold font.
        private void ColumnsRowStyle(object sender, RowStyleEventArgs e)
        {
            // Negative row handles carry no ColumnRow and are skipped. HighPriority lets the bold
            // font win over other row appearances.
            ColumnRow row = e.RowHandle >= 0 ? rvColumns.GetRow(e.RowHandle) as ColumnRow : null;
            if (row != null && row.Matches)
            {
                e.Appearance.Font = new System.Drawing.Font(e.Appearance.Font, System.Drawing.FontStyle.Bold);
                e.HighPriority = true;
            }
        }

        private void ParametersRowStyle(object sender, RowStyleEventArgs e)
        {
            ParameterRow row = e.RowHandle >= 0 ? rvParameters.GetRow(e.RowHandle) as ParameterRow : null;
            if (row != null && row.Matches)
            {
                e.Appearance.Font = new System.Drawing.Font(e.Appearance.Font, System.Drawing.FontStyle.Bold);
                e.HighPriority = true;
            }
        }

        private void BottomTabChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // LoadDetailScript returns early when the script for this object is already loaded.
            if (ReferenceEquals(e.Page, tpScript) && detailShown != null)
            {
                LoadDetailScript(detailShown);
            }
            // Notifies listeners, because ScriptHitsActive depends on the selected tab.
            RaiseStateChanged();
        }

        // ---- splitter memory ---------------------------------------------------------------

        private void ResultsSplitMoved(object sender, EventArgs e)
        {
            // Ignored without a host, after disposal, or during a restore.
            if (hostServices == null || IsDisposed || applyingSplitter)
            {
                return;
            }
            splitterDirty = true;
        }

        private void RestoreSplitterPosition()
        {
            // Stored values of 60 or less, including the default 0 when nothing was saved, keep
            // the designer's position.
            int position = ReadSetting(StringTable.Text298(), 0);
            if (position > 60)
            {
                applyingSplitter = true;
                try
                {
                    scResults.SplitterPosition = position;
                }
                finally
                {
                    applyingSplitter = false;
                }
            }
        }

        /// <summary>
        /// Called from Dispose. Setting errors are swallowed, and the flag is cleared before the
        /// write, so a failed write is not retried.
        /// </summary>
        private void SaveSplitterPosition()
        {
            if (!splitterDirty || hostServices == null)
            {
                return;
            }
            splitterDirty = false;
            try
            {
                hostServices.Settings.Set(StringTable.Text298(), scResults.SplitterPosition, null);
            }
            catch (Exception)
            {
            }
        }
    }
}
