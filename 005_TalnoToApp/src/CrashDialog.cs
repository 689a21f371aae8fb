using System;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;
using TalnoTo.App.ReportSending;
using TalnoTo.App.Reporting;

namespace TalnoTo.App
{
    /// <summary>
    /// Dialog shown for a caught crash: a summary line above, a read-only
    /// details memo below, and buttons to copy the details, view the
    /// exception report, continue (when allowed) and exit.
    /// </summary>
    public partial class CrashDialog : XtraForm
    {
        private readonly CrashInfo _info;

        internal IReportTransport ReportTransport;

        /// <summary>What the user picked at the dialog.</summary>
        public CrashChoice Choice { get; private set; }

        public CrashDialog()
            : this(new CrashInfo { Details = string.Empty, CanContinue = true, Summary = string.Empty })
        {
        }

        public CrashDialog(CrashInfo info)
        {
            InitializeComponent();

            // --- Summary line ---
            whenLabel.Text = string.IsNullOrEmpty(info.Summary) ? StringTable.Text47() : info.Summary;

            // --- Details (always shown, read-only memo) ---
            summaryMemo.Text = info.Details ?? string.Empty;

            // Stash for button handlers.
            _info = info;

            // --- Button row visibility ---
            continueButton.Visible = info.CanContinue;  // The continue button only shows when the app may keep running.
            reportViewButton.Visible = info.ReportOffered && info.Exception != null;  // Report button needs a real Exception instance.

            Choice = info.CanContinue ? CrashChoice.Continue : CrashChoice.Exit;
            summaryLabel.Text = info.CanContinue ? StringTable.Text49() : StringTable.Text48();

            // Without a continue path, Escape goes to the exit button.
            if (!info.CanContinue)
            {
                CancelButton = closeButton;
            }
        }

        internal string GetDetailsText()
        {
            return summaryMemo.Text;
        }

        internal bool IsContinueVisible()
        {
            return continueButton.Visible;
        }

        internal bool IsReportVisible()
        {
            return reportViewButton.Visible;
        }

        internal string GetSummaryText()
        {
            return whenLabel.Text;
        }

        internal void RequestReport()
        {
            viewReport_Click(this, EventArgs.Empty);
        }

        internal void RequestCopy()
        {
            copyButton_Click(this, EventArgs.Empty);
        }

        internal void RequestExit()
        {
            ExitClick(this, EventArgs.Empty);
        }

        #region wiring

        /// <summary>
        /// «View exception report» button handler. Opens the shared
        /// <see cref="ReportDialog"/> for the crash; a failure to open it is
        /// shown on the status line.
        /// </summary>
        private void viewReport_Click(object sender, EventArgs e)
        {
            try
            {
                using (var dlg = CreateReportDialog())
                    dlg.ShowDialog(this);
            }
            catch (Exception ex)
            {
                reportStatusLabel.Text = StringTable.Text52() + ex.Message;
            }
        }

        private void copyButton_Click(object sender, EventArgs e)
        {
            // Copy just the text shown in read-only memo, not any auto-built report
            // (readers want the same content they see on screen).
            try
            {
                Clipboard.SetText(summaryMemo.Text);
                reportStatusLabel.Text = StringTable.Text50();
            }
            catch (Exception ex)
            {
                reportStatusLabel.Text = StringTable.Text51() + ex.Message;
            }
        }

        /// <summary>
        /// «Exit» button handler: records the choice and closes the dialog
        /// with <c>DialogResult.Abort</c>.
        /// </summary>
        private void ExitClick(object sender, EventArgs e)
        {
            Choice = CrashChoice.Exit;
            DialogResult = DialogResult.Abort;
        }
        #endregion

        #region private helpers

        /// <summary>
        /// Builds the shared report dialog for the crash's Exception, using
        /// the configured report transport.
        /// </summary>
        internal ReportDialog CreateReportDialog()
        {
            return new ReportDialog(
                ReportKind.Crash,
                _info.Exception,
                ReportTransport);
        }
        #endregion
    }
}
