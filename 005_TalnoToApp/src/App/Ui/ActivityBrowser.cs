using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using TalnoTo.App;
using TalnoTo.App.Assistant;
using TalnoTo.CustomControls;

namespace App.Ui
{
    // The Activity tab. Read-only: it shows what tools actually did, pulled from
    // the server's activity log. The top row is an action strip (hide, copy,
    // copy all); below it sits the find box with the source selector on the
    // same row. The list (top) and the full row (bottom) are stacked in a
    // vertically draggable splitter.
    internal sealed partial class ActivityBrowser : UserControl
    {
        private List<ActivityRow> allRows = new List<ActivityRow>();
        private BindingList<ActivityRow> dataRows = new BindingList<ActivityRow>();

        // The saved top-panel height, re-applied whenever the splitter is resized.
        private int liveSplit = 150;

        // Suppresses the splitter and filter handlers while we change things ourselves.
        private bool syncing;

        // Fires when the user asks to hide the panel (hide button or Escape).
        public event Action CloseRequested;

        // Fires when the user drags the splitter, with its new position, so the
        // form can remember it and apply it to the other viewers' splitters.
        public event Action<int> SplitChanged;

        public ActivityBrowser()
        {
            InitializeComponent();
            this.txtFind.TextWaitEnded += new OnTextWaitEnded(this.WaitTextBox_TextWaitEnded);
            this.txtFind.TextSecured += new OnTextSecured(this.WaitTextBox_TextSecured);
            this.Name = AssistantLocalization.ActivityViewName;
            this.gridTable.SetColumnSpan(this.txtConnection, 3);
            this.gridTable.SetColumnSpan(this.txtProject, 3);
            this.gridTable.SetColumnSpan(this.txtTool, 3);
            this.grid.DataSource = this.dataRows;

            this.panlDetails.AutoScroll = true;

            // Keep the list pane within bounds whenever the splitter is resized.
            this.split.SizeChanged += new EventHandler(this.Split_SizeChanged);
            this.ApplyFonts();
            this.ApplyColors();
        }

        // The height kept free for the detail panel: five detail rows plus margins.
        internal int ReservedDetailsHeight {
            get {
                int rowHeight = Theme.GetLineHeight(Theme.GetSmallFont()) + Theme.Scale(8);

                return 5 * rowHeight + Theme.Scale(22);
            }
        }

        // Keeps the list pane within bounds: never smaller than a minimum, never so
        // big the detail pane is left without room. Only touches the splitter when
        // something changed.
        void ApplySplit() {
            if (!split.Visible && split.Height <= 0) {
                return;
            }

            int max = split.Height - ReservedDetailsHeight - Theme.Scale(10);
            int wanted = Math.Max(0, Math.Min(Math.Max(Theme.Scale(40), liveSplit), max));

            if (wanted != split.SplitterPosition) {
                bool previous = syncing;
                syncing = true;
                try {
                    split.SplitterPosition = wanted;
                } finally {
                    syncing = previous;
                }
            }

            panlDetails.AutoScrollMinSize = new Size(0, gridTable.Height + Theme.Scale(60));
        }

        // The top list's current height in pixels.
        public int GetSplitterPosition() {
            return split.SplitterPosition;
        }

        // Moves the splitter without raising SplitChanged: used to keep the other
        // viewers in step with this one.
        public void SetSplitterPosition(int value) {
            if (value <= 40) {
                return;
            }

            this.liveSplit = value;
            ApplySplit();
        }

        void Split_SplitterPositionChanged(object sender, EventArgs e) {
            if (syncing) {
                return;
            }

            this.liveSplit = split.SplitterPosition;

            Action<int> handler = this.SplitChanged;

            if (handler != null && this.Visible) {
                handler(split.SplitterPosition);
            }
        }

        void Split_SizeChanged(object sender, EventArgs e) {
            ApplySplit();
        }

        // Loads a fresh batch of rows from the server.
        // Keeps the current find filter, so a refresh doesn't throw away what was typed,
        // and keeps the selection on the same activity row if it is still present.
        //
        // 'sources' fills the source selector: "All sources" plus whatever the server knows about.
        public void LoadActivities(IEnumerable<ActivityLine> rows, IEnumerable<string> sources) {
            string selectedIdentifier = this.CurrentRow == null ? null : this.CurrentRow.GetIdentityKey();

            syncing = true;

            try {
                this.allRows = rows.Select(r => new ActivityRow(r)).ToList();

                // Keep the chosen source across the refresh, same as the find text.
                string previous = Convert.ToString(this.cmbSource.EditValue);

                this.cmbSource.Properties.Items.Clear();
                this.cmbSource.Properties.Items.Add(AssistantLocalization.ActivityAllSources);

                foreach (string source in sources.Distinct()) {
                    this.cmbSource.Properties.Items.Add(source);
                }

                this.cmbSource.EditValue = this.cmbSource.Properties.Items.Contains(previous)
                    ? previous : AssistantLocalization.ActivityAllSources;
            } finally {
                syncing = false;
            }

            ApplyFilter(selectedIdentifier);
        }

        // Rebuilds the visible list from the source selection and the find words.
        // Keeps the previously selected row focused when it is still shown; otherwise
        // the first row is focused.
        private void ApplyFilter(string selectedIdentifier = null) {
            if (selectedIdentifier == null && this.CurrentRow != null) {
                selectedIdentifier = this.CurrentRow.GetIdentityKey();
            }

            string sourceFilter = Convert.ToString(this.cmbSource.EditValue);
            string[] wordFilters = (this.txtFind.Text ?? string.Empty).Split(new [] {' '}, StringSplitOptions.RemoveEmptyEntries);

            var list = this.allRows
                .Where(row => (string.IsNullOrEmpty(sourceFilter) || sourceFilter == AssistantLocalization.ActivityAllSources || row.Source == sourceFilter)
                              && wordFilters.All(word => row.GetSearchText().IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0))
                .ToList();

            this.grid.BeginUpdate();

            try {
                this.dataRows = new BindingList<ActivityRow>(list);
                this.grid.DataSource = this.dataRows;
            } finally {
                this.grid.EndUpdate();
            }

            int focus = 0;

            if (selectedIdentifier != null) {
                for (int i = 0; i < this.view.RowCount; i ++) {
                    ActivityRow found = this.view.GetRow(i) as ActivityRow;

                    if (found != null && found.GetIdentityKey() == selectedIdentifier) {
                        focus = i;
                        break;
                    }
                }
            }

            this.view.FocusedRowHandle = this.view.RowCount > 0 ? focus : int.MinValue;

            this.UpdateDetails(this.CurrentRow);

            this.lblCount.Text = this.allRows.Count == this.dataRows.Count ? this.allRows.Count.ToString() + (this.allRows.Count == 1 ? AssistantLocalization.ActivityTotalSingular : AssistantLocalization.ActivityTotalPlural)
                                                           : this.dataRows.Count.ToString() + AssistantLocalization.ActivityShownOf + this.allRows.Count.ToString() + AssistantLocalization.ActivityTotalPlural;
            this.emptyNote.Visible = this.allRows.Count == 0;
            this.split.Visible = this.allRows.Count > 0;
        }

        // Re-applies the filter when the source selection changes or the find box
        // reports new text. Skipped while LoadActivities is rebuilding the collections.
        private void cmbSource_SelectedIndexChanged(object sender, EventArgs e) {
            if (!syncing) {
                ApplyFilter();
            }
        }

        private void WaitTextBox_TextWaitEnded(string text, int length) {
            this.cmbSource_SelectedIndexChanged(this.txtFind, EventArgs.Empty);
        }

        private void WaitTextBox_TextSecured(string text) {
            this.cmbSource_SelectedIndexChanged(this.txtFind, EventArgs.Empty);
        }

        // Shows the clicked row's values in the detail panel.
        private void GridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
            this.UpdateDetails(this.CurrentRow);
        }

        // Rows that need attention are drawn in the error colour; analysis rows are bold.
        private void GridView_RowStyle(object sender, RowStyleEventArgs e) {
            if (e.RowHandle < 0 || e.RowHandle == this.view.FocusedRowHandle) {
                return;
            }

            ActivityRow row = this.view.GetRow(e.RowHandle) as ActivityRow;

            if (row == null) {
                return;
            }

            if (row.NeedsAttention()) {
                e.Appearance.ForeColor = ThemeColors.MakeErrorReadable(ThemeColors.BaseBackground);
            }

            if (string.Equals(row.Kind, AssistantLocalization.ActivityAnalysisKind, StringComparison.OrdinalIgnoreCase)) {
                e.Appearance.FontStyleDelta = FontStyle.Bold;
            }
        }

        // Fills every field of the detail panel from the given row, or clears them.
        private void UpdateDetails(ActivityRow row) {
            this.txtWhen.Text      = row == null ? string.Empty : row.Time.ToString(AssistantLocalization.ActivityTimeDisplayFormat);
            this.txtSource.Text    = row == null ? string.Empty : row.Source;
            this.txtKind.Text      = row == null ? string.Empty : row.Kind;
            this.txtOutcome.Text   = row == null ? string.Empty : row.Outcome;
            this.txtApproval.Text  = row == null ? string.Empty : row.Approval;
            this.txtDuration.Text  = row == null ? string.Empty : row.DurationMs.ToString(AssistantLocalization.ActivityDurationMsFormat) + AssistantLocalization.DurationMsSuffix;
            this.txtConnection.Text = row == null ? string.Empty : row.Connection;
            this.txtProject.Text   = row == null ? string.Empty : row.Project;
            this.txtTool.Text      = row == null ? string.Empty : row.ToolFull;
            this.txtSql.Text       = row == null ? string.Empty : row.FullSql;
        }

        private ActivityRow CurrentRow {
            get {
                return this.view.FocusedRowHandle < 0 ? null : this.view.GetFocusedRow() as ActivityRow;
            }
        }

        // Every row as currently shown.
        internal IReadOnlyList<ActivityRow> GetGridRows() {
            List<ActivityRow> list = new List<ActivityRow>();

            for (int i = 0; i < this.view.RowCount; i ++) {
                ActivityRow row = this.view.GetRow(i) as ActivityRow;

                if (row != null) {
                    list.Add(row);
                }
            }

            return list;
        }

        public string GetSelectedDetails() {
            ActivityRow row = this.CurrentRow;

            return row != null ? row.DetailsText() : string.Empty;
        }

        public string GetAllDetailsText() {
            IReadOnlyList<ActivityRow> rows = this.GetGridRows();

            if (rows.Count == 0) {
                return string.Empty;
            }

            return AssistantLocalization.ActivityExportHeader + Environment.NewLine + string.Join(Environment.NewLine, rows.Select(row => row.ToExportLine()));
        }

        // The focused row, or null when nothing is selected.
        internal ActivityRow GetFocusedActivity() {
            return this.CurrentRow;
        }

        internal void FocusRow(int value) {
            this.view.FocusedRowHandle = value;
        }

        internal string GetSearchText() {
            return this.txtFind.Text;
        }

        internal void SetSearchText(string value) {
            // Sets the text, then runs the filter by hand so the list follows.
            this.txtFind.Text = value;
            this.cmbSource_SelectedIndexChanged(this.txtFind, EventArgs.Empty);
        }

        internal string GetSelectedSource() {
            return Convert.ToString(this.cmbSource.EditValue);
        }

        internal void SetSelectedSource(string value) {
            this.cmbSource.EditValue = value;
        }

        // The source selector's items.
        internal IReadOnlyList<string> GetSourceItems() {
            return this.cmbSource.Properties.Items.Cast<object>().Select(item => Convert.ToString(item)).ToList();
        }

        // The count text under the find box.
        internal string GetCountText() {
            return this.lblCount.Text;
        }

        // True while the "no activity" note is shown.
        internal bool IsEmptyLabelVisible() {
            return this.emptyNote.Visible;
        }

        internal GridControl GetGridControl() {
            return this.grid;
        }

        internal GridView GetGridView() {
            return this.view;
        }

        // The SQL shown for the selected row.
        internal string GetSqlText() {
            return this.txtSql.Text;
        }

        // The tool text shown for the selected row.
        internal string GetToolText() {
            return this.txtTool.Text;
        }

        // The outcome shown for the selected row.
        internal string GetOutcomeText() {
            return this.txtOutcome.Text;
        }

        // Visible column captions in on-screen order.
        internal IReadOnlyList<string> GetVisibleColumnCaptions() {
            return this.view.Columns.Cast<GridColumn>().Where(column => column.Visible).OrderBy(column => column.VisibleIndex).Select(column => column.Caption).ToList();
        }

        // Whether the given data row is one that needs attention.
        internal bool IsRowHighlighted(int index) {
            ActivityRow row = this.view.GetRow(index) as ActivityRow;

            return row != null && row.NeedsAttention();
        }

        private void hideDetailsButton_Click(object sender, EventArgs e) {
            Action handler = this.CloseRequested;
            if (handler != null) {
                handler();
            }
        }

        // The Copy buttons copy what is shown: the selected row's details, or all
        // rows as text one to a line.
        private void CopySelectedRow_Click(object sender, EventArgs e) {
            CopyToClipboard(this.GetSelectedDetails());
        }

        private void CopyAllRowsButton_Click(object sender, EventArgs e) {
            CopyToClipboard(this.GetAllDetailsText());
        }

        private static void CopyToClipboard(string text) {
            if (string.IsNullOrEmpty(text)) {
                return;
            }

            try {
                Clipboard.SetText(text);
            } catch (Exception ex) {
                AppLog.Warn(AssistantLocalization.ActivityLogCategory, AssistantLocalization.ActivityCopyFailedPrefix + ex.Message);
            }
        }

        internal void PerformCopy() {
            this.copyButton.PerformClick();
        }

        internal void PerformCopyAll() {
            this.copyAllButton.PerformClick();
        }

        internal void PerformClose() {
            this.hideButton.PerformClick();
        }

        // Escape in the find box hides the panel.
        private void WaitTextBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                e.Handled = true;
                e.SuppressKeyPress = true;

                this.hideDetailsButton_Click(sender, e);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            if (keyData == Keys.Escape) {
                this.hideDetailsButton_Click(this, EventArgs.Empty);

                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public void ApplyFonts() {
            Font font = Theme.GetSmallFont();

            foreach (var gridView in new [] { this.view }) {
                gridView.Appearance.Row.Font = font;
                gridView.Appearance.Row.Options.UseFont = true;
                gridView.Appearance.HeaderPanel.Font = Theme.GetSmallBoldFont();
                gridView.Appearance.HeaderPanel.Options.UseFont = true;
            }

            foreach (TextEdit edit in new [] { this.txtFind.InnerEdit, this.txtWhen, this.txtSource, this.txtKind, this.txtOutcome, this.txtApproval, this.txtDuration, this.txtConnection, this.txtProject, this.txtTool }) {
                edit.Properties.Appearance.Font = font;
                edit.Properties.Appearance.Options.UseFont = true;
            }

            this.cmbSource.Properties.Appearance.Font = font;
            this.cmbSource.Properties.Appearance.Options.UseFont = true;

            this.txtSql.Properties.Appearance.Font = Theme.GetCodeFont();
            this.txtSql.Properties.Appearance.Options.UseFont = true;

            this.lblCount.Font = Theme.GetFont(-2f, FontStyle.Regular, AssistantLocalization.DefaultFixedFont);
            this.emptyNote.Font = font;

            // The spacing scales with the font's own line height.
            int rowHeight = Theme.GetLineHeight(font) + Theme.Scale(8);

            // The label cells follow the grid's font and are forced to the same
            // fixed height as their neighbours.
            foreach (Label label in new [] { this.lblWhen, this.lblSource, this.lblKind, this.lblOutcome, this.lblApproval, this.lblDuration, this.lblConnection, this.lblProjectLabel, this.lblToolLabel }) {
                label.Font = font;
                label.AutoSize = false;
                label.Height = rowHeight;
                label.Dock = DockStyle.Fill;
            }

            // The two label columns size to a caption's measured width and the
            // rows to the text they now hold.
            this.gridTable.ColumnStyles[0].Width = Theme.Scale(8) + TextRenderer.MeasureText(AssistantLocalization.ActivityConnectionLabel, font).Width;
            this.gridTable.ColumnStyles[2].Width = Theme.Scale(8) + TextRenderer.MeasureText(AssistantLocalization.ActivityApprovalLabel, font).Width;

            for (int i = 0; i < this.gridTable.RowStyles.Count; i ++) {
                this.gridTable.RowStyles[i].SizeType = SizeType.Absolute;
                this.gridTable.RowStyles[i].Height = rowHeight;
            }

            this.gridTable.Height = this.gridTable.RowStyles.Count * rowHeight + this.gridTable.Padding.Vertical;

            // The find box and the source picker beside it share one height.
            this.txtFind.Height = rowHeight;
            this.cmbSource.Height = rowHeight;

            // Lined up, not left at their designed offsets; the count sits under
            // the find row and the filter panel wraps both.
            this.cmbSource.Top = this.txtFind.Top;
            this.lblCount.Top = this.txtFind.Bottom + Theme.Scale(4);
            this.lblCount.Height = Theme.GetLineHeight(this.lblCount.Font) + Theme.Scale(4);
            this.filterPanel.Height = this.lblCount.Bottom + Theme.Scale(6);

            int buttonHeight = Theme.GetLineHeight(font) + Theme.Scale(12);

            int copyAllButtonWidth = TextRenderer.MeasureText(this.copyAllButton.Text, font).Width + Theme.Scale(26);
            int copyButtonWidth = TextRenderer.MeasureText(this.copyButton.Text, font).Width + Theme.Scale(26);
            this.copyAllButton.SetBounds(this.actionsPanel.ClientSize.Width - copyAllButtonWidth - Theme.Scale(8), Theme.Scale(5), copyAllButtonWidth, buttonHeight);
            this.copyButton.SetBounds(this.copyAllButton.Left - copyButtonWidth - Theme.Scale(6), Theme.Scale(5), copyButtonWidth, buttonHeight);
            this.hideButton.Height = buttonHeight;
            this.actionsPanel.Height = buttonHeight + Theme.Scale(10);

            int findWidth = Math.Max(Theme.Scale(120), (this.filterPanel.ClientSize.Width - Theme.Scale(24)) / 2);

            this.cmbSource.Width = Math.Min(findWidth, Theme.Scale(170));
            this.cmbSource.Left = this.filterPanel.ClientSize.Width - this.cmbSource.Width - Theme.Scale(8);
            this.txtFind.Width = Math.Max(Theme.Scale(60), (this.cmbSource.Left - this.txtFind.Left) - Theme.Scale(6));
        }

        public void ApplyColors() {
            Color background;
            Color text;
            Color accent;

            ThemeColors.LoadBaseColors(out background, out text, out accent);

            this.BackColor = background;
            this.lblCount.BackColor = background;
            this.lblCount.ForeColor = ThemeColors.FindContrastingBlend(background, text);
            this.emptyNote.BackColor = background;
            this.emptyNote.ForeColor = ThemeColors.FindContrastingBlend(background, text);

            Color labelColour = ThemeColors.FindContrastingBlend(background, text);

            foreach (Label label in new [] { this.lblWhen, this.lblSource, this.lblKind, this.lblOutcome, this.lblApproval, this.lblDuration, this.lblConnection, this.lblProjectLabel, this.lblToolLabel }) {
                label.BackColor = background;
                label.ForeColor = labelColour;
            }

            this.gridTable.BackColor = background;

            // The grid is asked for a repaint of its own so it picks up the change.
            this.view.RefreshData();
        }

        // Re-lays out the strip when the view is resized.
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);

            if (this.IsHandleCreated) {
                this.ApplyFonts();
            }
        }
    }
}
