/*
 * Shows a proposed file write or statement run for approval and reports which of Accept, Reject or
 * Cancel the user picked. Setup must be called before the form is shown: it fills the header and
 * detail labels, turns on the production banner, and places the given editor (or a plain TextBox)
 * in the body with the proposed text. RememberSizeWith can restore a saved client size. The
 * caller's callback receives the size again after each resize and on close. The Accept and Reject
 * handlers set Choice. Cancel closes through the form's CancelButton and leaves Choice unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TalnoTo.Contracts;
using TalnoTo.Models;
using App.Strings;
using App.Ui;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// One dialog for every approval kind. The header shows kind, target and environment, with a
    /// banner for production; the body shows the text as is in a read-only pane; the footer offers
    /// Cancel, Reject and Accept.
    /// </summary>
    public class ApprovalPreviewDialog : XtraForm
    {
        /// <summary>
        /// Kept so the Disposed handler can dispose the editor after the form goes away.
        /// </summary>
        private IEditor previewEditor;
        /// <summary>
        /// Size callback from RememberSizeWith. While it is null, resizing and closing save
        /// nothing.
        /// </summary>
        private Action<Size> saveSize;
        private PreviewChoice choice;
        /// <summary>
        /// Mirrors pnlWarning.Visible as set by Setup, so IsBannerVisible gives the intended state
        /// even before the form is shown.
        /// </summary>
        private bool bannerShown;

        private System.ComponentModel.IContainer components;
        private Panel pnlEditorHost;
        private Panel pnlFooter;
        private SimpleButton btnCancel;
        private SimpleButton btnReject;
        private SimpleButton btnAccept;
        private Panel pnlHeader;
        private LabelControl lblDetail;
        private LabelControl lblTitle;
        private Panel pnlWarning;
        private LabelControl lblWarning;

        public ApprovalPreviewDialog()
        {
            InitializeComponent();
            pnlWarning.BackColor = ThemeColors.ErrorAccent;
            Shown += OnShownFocusCancel;
            Disposed += OnDisposedReleaseEditor;
        }

        /// <summary>
        /// Set only by the Accept and Reject clicks. After Cancel or Escape it keeps its previous
        /// value, so callers should also check DialogResult.
        /// </summary>
        public PreviewChoice Choice => choice;

        /// <summary>
        /// These internal getters expose labels, editor and buttons so the dialog's state can be
        /// read without showing it.
        /// </summary>
        internal string GetTitleText()
        {
            return lblTitle.Text;
        }

        internal string GetMessageText()
        {
            return lblDetail.Text;
        }

        internal bool IsBannerVisible()
        {
            return bannerShown;
        }

        internal string GetBannerText()
        {
            return lblWarning.Text;
        }

        internal string GetEditorText()
        {
            return previewEditor != null ? previewEditor.Text : null;
        }

        internal IEditor GetEditor()
        {
            return previewEditor;
        }

        internal SimpleButton GetAcceptButton()
        {
            return btnAccept;
        }

        internal SimpleButton GetRejectButton()
        {
            return btnReject;
        }

        internal SimpleButton GetCancelButton()
        {
            return btnCancel;
        }

        public void Setup(ApprovalCardModel model, IEditor editor)
        {
            bool isProduction = model.Environment == EnvironmentType.Prod;
            // File writes take the write title, then select statements the read title, and
            // anything else the execute title. The connection text is appended after the
            // separator.
            Text = (model.IsFile ? StringTable.WindowTitleWrite() : model.IsSelect ? StringTable.WindowTitleRead() : StringTable.WindowTitleExec()) + StringTable.EmDashSeparator() + model.ConnectionText;
            lblTitle.Text = Text;

            int statementCount = model.StatementCount;
            if (model.IsFile)
            {
                lblDetail.Text = StringTable.LabelWriteTo() + model.TargetPath + StringTable.BullEnvPrefix() + model.Environment.ToString() + StringTable.Text124() + (string.IsNullOrEmpty(model.Warning) ? string.Empty : StringTable.WarningBullSpaced() + model.Warning);
                btnAccept.Text = StringTable.BtnWriteFile();
            }
            else
            {
                // The count part appears only when StatementCount is above zero. For example, 3
                // gives the count followed by the many-statements suffix, and 1 uses the
                // one-statement suffix.
                lblDetail.Text = StringTable.LabelWillExecute() + (statementCount > 0 ? StringTable.Text139() + statementCount.ToString() + (statementCount == 1 ? StringTable.OneStatementSuffix() : StringTable.ManyStatementSuffix()) : string.Empty) + StringTable.PrefixOnEnv() + model.ConnectionText + StringTable.BullEnvPrefix() + model.Environment.ToString() + StringTable.Text124() + (string.IsNullOrEmpty(model.Reason) ? string.Empty : StringTable.CachedString804() + model.Reason);
            }

            lblWarning.Text = model.IsFile ? StringTable.PrefixReadAccentSpaced() : StringTable.PrefixProductionEnvironment();
            // The banner shows only for the production environment. Its text still depends on
            // IsFile.
            pnlWarning.Visible = isProduction;
            bannerShown = isProduction;

            // File writes preview Content. Otherwise Script is used, falling back to Details, then
            // to an empty string.
            string text = model.IsFile ? (model.Content ?? string.Empty) : (model.Script ?? model.Details ?? string.Empty);
            previewEditor = editor;
            if (editor != null)
            {
                // The text is set with the editor briefly writable and then locked again, so the
                // preview cannot be edited.
                editor.ReadOnly = false;
                editor.Text = text;
                editor.ReadOnly = true;
                Control c = editor.Control;
                c.Dock = DockStyle.Fill;
                c.AccessibleName = StringTable.AccessibleProposedStatement();
                pnlEditorHost.Controls.Add(c);
            }
            else
            {
                // Used when no editor is supplied. It is read-only, does not wrap, and scrolls
                // both ways.
                var tb = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Text = text, Font = new Font(StringTable.CachedString978(), 9.5f), AccessibleName = StringTable.AccessibleProposedStatement() };
                pnlEditorHost.Controls.Add(tb);
            }
        }

        public void RememberSizeWith(Action<Size> save, Size? saved)
        {
            saveSize = save;
            // A saved size is restored only if it is at least MinimumSize and at most 4000 by
            // 3000.
            if (saved.HasValue && saved.Value.Width >= MinimumSize.Width && saved.Value.Height >= MinimumSize.Height && saved.Value.Width <= 4000 && saved.Value.Height <= 3000)
                ClientSize = saved.Value;
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);
            // Maximized or minimized sizes are not saved, so only a normal window size is kept.
            if (saveSize != null && WindowState == FormWindowState.Normal) saveSize(ClientSize);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (saveSize != null && WindowState == FormWindowState.Normal) saveSize(ClientSize);
        }

        private void OnAcceptClick(object sender, EventArgs e)
        {
            choice = PreviewChoice.Accept;
            DialogResult = DialogResult.OK;
        }

        private void OnRejectClick(object sender, EventArgs e)
        {
            choice = PreviewChoice.Reject;
            DialogResult = DialogResult.No;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls are added fill first and footer last, so the footer docks at the bottom, the
        /// warning sits above the header, and the editor host fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlEditorHost = new Panel();
            this.pnlFooter = new Panel();
            this.btnCancel = new SimpleButton();
            this.btnReject = new SimpleButton();
            this.btnAccept = new SimpleButton();
            this.pnlHeader = new Panel();
            this.lblDetail = new LabelControl();
            this.lblTitle = new LabelControl();
            this.pnlWarning = new Panel();
            this.lblWarning = new LabelControl();
            this.pnlFooter.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.pnlWarning.SuspendLayout();
            this.SuspendLayout();
            //
            // pnlEditorHost
            //
            this.pnlEditorHost.Dock = DockStyle.Fill;
            this.pnlEditorHost.Location = new Point(0, 98);
            this.pnlEditorHost.Name = StringTable.EditorHostPanelName();
            this.pnlEditorHost.Padding = new Padding(14, 0, 14, 4);
            this.pnlEditorHost.Size = new Size(760, 276);
            this.pnlEditorHost.TabIndex = 0;
            //
            // pnlFooter
            //
            this.pnlFooter.Controls.Add(this.btnCancel);
            this.pnlFooter.Controls.Add(this.btnReject);
            this.pnlFooter.Controls.Add(this.btnAccept);
            this.pnlFooter.Dock = DockStyle.Bottom;
            this.pnlFooter.Location = new Point(0, 374);
            this.pnlFooter.Name = StringTable.FooterPanelName();
            this.pnlFooter.Size = new Size(760, 46);
            this.pnlFooter.TabIndex = 3;
            //
            // btnCancel
            //
            this.btnCancel.AccessibleDescription = StringTable.CancelAccessibleDescription();
            this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.AccessibleName = StringTable.StringEntry570();
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(402, 10);
            this.btnCancel.Name = StringTable.StringEntry569();
            this.btnCancel.Size = new Size(100, 26);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = StringTable.StringEntry570();
            this.btnCancel.ToolTip = StringTable.CancelTooltip();
            //
            // btnReject
            //
            this.btnReject.AccessibleDescription = StringTable.AccessReject();
            this.btnReject.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnReject.AccessibleName = StringTable.BtnReject();
            this.btnReject.Location = new Point(510, 10);
            this.btnReject.Name = StringTable.RejectButtonName();
            this.btnReject.Size = new Size(100, 26);
            this.btnReject.TabIndex = 1;
            this.btnReject.Text = StringTable.BtnReject();
            this.btnReject.ToolTip = StringTable.RejectTooltip();
            this.btnReject.Click += this.OnRejectClick;
            //
            // btnAccept
            //
            this.btnAccept.AccessibleDescription = StringTable.AccessAccept();
            this.btnAccept.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAccept.AccessibleName = StringTable.BtnAccept();
            this.btnAccept.Location = new Point(618, 10);
            this.btnAccept.Name = StringTable.AcceptButtonName();
            this.btnAccept.Size = new Size(130, 26);
            this.btnAccept.TabIndex = 2;
            this.btnAccept.Text = StringTable.BtnAccept();
            this.btnAccept.ToolTip = StringTable.AcceptTooltip();
            this.btnAccept.Click += this.OnAcceptClick;
            //
            // pnlHeader
            //
            this.pnlHeader.Controls.Add(this.lblDetail);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Location = new Point(0, 26);
            this.pnlHeader.Name = StringTable.Text187();
            this.pnlHeader.Size = new Size(760, 72);
            this.pnlHeader.TabIndex = 2;
            this.lblDetail.Appearance.Options.UseTextOptions = true;
            this.lblDetail.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.lblDetail.AutoSizeMode = LabelAutoSizeMode.None;
            this.lblDetail.Location = new Point(14, 34);
            this.lblDetail.Name = StringTable.DetailLabelName();
            this.lblDetail.Size = new Size(732, 34);
            this.lblDetail.TabIndex = 1;
            this.lblDetail.Text = StringTable.LabelEmptyDot();
            this.lblTitle.Appearance.Font = new Font(StringTable.Text136(), 10.5f, FontStyle.Bold);
            this.lblTitle.Appearance.Options.UseFont = true;
            this.lblTitle.AutoSizeMode = LabelAutoSizeMode.None;
            this.lblTitle.Location = new Point(14, 8);
            this.lblTitle.Name = StringTable.TitleLabelName();
            this.lblTitle.Size = new Size(732, 22);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = StringTable.WindowTitleExec();
            //
            // pnlWarning
            //
            this.pnlWarning.Controls.Add(this.lblWarning);
            this.pnlWarning.Dock = DockStyle.Top;
            this.pnlWarning.Location = new Point(0, 0);
            this.pnlWarning.Name = StringTable.WarningPanelName();
            this.pnlWarning.Size = new Size(760, 26);
            this.pnlWarning.TabIndex = 1;
            this.pnlWarning.Visible = false;
            this.lblWarning.Appearance.Font = new Font(StringTable.Text136(), 9f, FontStyle.Bold);
            this.lblWarning.Appearance.ForeColor = Color.White;
            this.lblWarning.Appearance.Options.UseFont = true;
            this.lblWarning.Appearance.Options.UseForeColor = true;
            this.lblWarning.AutoSizeMode = LabelAutoSizeMode.None;
            this.lblWarning.Location = new Point(14, 5);
            this.lblWarning.Name = StringTable.WarningLabelName();
            this.lblWarning.Size = new Size(732, 18);
            this.lblWarning.TabIndex = 0;
            this.lblWarning.Text = StringTable.PrefixProductionEnvironment();
            //
            // ApprovalPreviewDialog
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(760, 420);
            this.Controls.Add(this.pnlEditorHost);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.pnlWarning);
            this.Controls.Add(this.pnlFooter);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(520, 340);
            this.Name = StringTable.ApprovalPreviewDialogName();
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringTable.WindowTitleExec();
            this.pnlFooter.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlWarning.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void OnShownFocusCancel(object sender, EventArgs e)
        {
            // Cancel gets the initial focus, so pressing Enter right away does not accept.
            if (btnCancel.CanFocus) btnCancel.Focus();
        }

        private void OnDisposedReleaseEditor(object sender, EventArgs e)
        {
            if (previewEditor == null) return;
            // Exceptions from disposing the editor are swallowed so that closing the form does not
            // fail.
            try { previewEditor.Dispose(); } catch (Exception) { }
            previewEditor = null;
        }
    }
}
