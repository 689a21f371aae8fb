using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Ui;
using DevExpress.XtraEditors;
using TalnoTo.App.ReportSending;

namespace TalnoTo.App.Reporting
{
    /// <summary>
    /// Sends a crash report, a bug report or feedback: the user's words and, if they like, an
    /// address to answer to and the latest log lines. The exact report that goes out is shown
    /// before it is sent; the answer (a reference, or why it failed) is shown below.
    /// </summary>
    public class ReportDialog : XtraForm
    {
        private readonly ReportKind kind;
        private readonly Exception exception;
        private readonly IReportTransport transport;
        private readonly MemoEdit noteEdit;
        private readonly TextEdit emailEdit;
        private readonly CheckEdit logCheck;
        private readonly MemoEdit previewMemo;
        private readonly LabelControl statusLabel;
        private readonly SimpleButton sendButton;
        private readonly SimpleButton closeButton;
        private ReportContext context;

        /// <param name="kind">What is reported.</param>
        /// <param name="exception">The crash's exception, or null.</param>
        /// <param name="transport">How the report is delivered; null for the report server.</param>
        public ReportDialog(ReportKind kind, Exception exception, IReportTransport transport)
        {
            this.kind = kind;
            this.exception = exception;
            this.transport = transport ?? new HttpReportTransport();

            var noteLabel = new LabelControl { Text = kind == ReportKind.Feedback ? "Your feedback:" : "What were you doing when it happened?", Location = new Point(16, 14), AutoSize = true };
            noteEdit = new MemoEdit { Name = "noteEdit", Location = new Point(16, 34), Size = new Size(528, 90), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            noteEdit.TextChanged += (sender, e) => RefreshPreview();
            var emailLabel = new LabelControl { Text = "E-mail for an answer (optional):", Location = new Point(16, 137), AutoSize = true };
            emailEdit = new TextEdit { Name = "emailEdit", Location = new Point(220, 134), Size = new Size(324, 20), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            emailEdit.TextChanged += (sender, e) => RefreshPreview();
            logCheck = new CheckEdit { Name = "logCheck", Text = "Include the latest lines of the log", Location = new Point(14, 162), Size = new Size(400, 20), Checked = kind != ReportKind.Feedback };
            logCheck.CheckedChanged += (sender, e) => RefreshPreview();
            var previewLabel = new LabelControl { Text = "What will be sent:", Location = new Point(16, 190), AutoSize = true };
            previewMemo = new MemoEdit { Name = "previewMemo", Location = new Point(16, 210), Size = new Size(528, 200), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Properties = { ReadOnly = true } };
            statusLabel = new LabelControl { Name = "statusLabel", Location = new Point(16, 422), AutoSize = false, Size = new Size(360, 34), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            sendButton = new SimpleButton { Name = "sendButton", Text = "Send", Location = new Point(388, 424), Size = new Size(75, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            sendButton.Click += async (sender, e) => await SendAsync();
            closeButton = new SimpleButton { Name = "closeButton", Text = "Close", Location = new Point(469, 424), Size = new Size(75, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };

            SuspendLayout();
            Controls.AddRange(new Control[] { noteLabel, noteEdit, emailLabel, emailEdit, logCheck, previewLabel, previewMemo, statusLabel, sendButton, closeButton });
            CancelButton = closeButton;
            AutoScaleDimensions = new SizeF(96f, 96f);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(560, 466);
            MinimumSize = new Size(480, 420);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = kind == ReportKind.Crash ? "Report the error" : kind == ReportKind.Bug ? "Report a bug" : "Send feedback";
            Name = "ReportDialog";
            ResumeLayout(false);

            RefreshPreview();
        }

        /// <summary>The report as it would be sent now.</summary>
        internal ReportResult BuildReport()
        {
            if (context == null)
            {
                context = ReportBuilder2.CreateContext(true);
            }
            return ReportBuilder.Build(new ReportInput
            {
                Kind = kind,
                Exception = exception,
                Note = noteEdit.Text,
                Email = emailEdit.Text.Trim(),
                LogLines = logCheck.Checked ? ReportBuilder2.ReadRecentLogLines(ReportBuilder.MaxLogLines) : null,
                Context = context,
            });
        }

        /// <summary>Sends the report; the status line tells the reference it was given or why it failed.</summary>
        internal async Task<ReportSendResult> SendAsync()
        {
            sendButton.Enabled = false;
            statusLabel.Text = "Sending...";
            ReportSendResult result;
            try
            {
                result = await transport.SendAsync(BuildReport().Json);
            }
            catch (Exception ex)
            {
                result = new ReportSendResult { Ok = false, Error = ex.Message };
            }
            if (IsDisposed)
            {
                return result;
            }
            if (result.Ok)
            {
                statusLabel.Text = "Thank you. The report was received; its reference is " + result.ReferenceId + ".";
                closeButton.Text = "Done";
            }
            else
            {
                statusLabel.Text = "The report was not sent: " + result.Error;
                sendButton.Enabled = true;
            }
            return result;
        }

        private void RefreshPreview()
        {
            try
            {
                previewMemo.Text = BuildReport().Json;
            }
            catch (Exception ex)
            {
                previewMemo.Text = string.Empty;
                statusLabel.Text = "The report could not be put together: " + ex.Message;
            }
        }
    }
}
