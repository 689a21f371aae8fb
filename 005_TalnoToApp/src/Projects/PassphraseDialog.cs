/*
 * Modal DevExpress dialog that collects a passphrase for exporting or importing a project. The
 * constructor chooses the mode. Export titles the form, keeps the confirm field and preloads both
 * checkboxes from ProjectManagerSettings.Current. Import hides the confirm field and both
 * checkboxes. OnOk validates only in export mode and sets DialogResult to OK only when its checks
 * pass, so callers read Passphrase and IncludeFiles after ShowDialog returns OK.
 */
namespace TalnoTo.App.Projects
{
    using System;
    using System.Drawing;
    using DevExpress.XtraEditors;
    using Settings;
    using global::App.Strings;

    /// <summary>
    /// Dialog wprowadzający hasło - używany przy eksporcie (opcjonalne hasło)
    /// i imporcie (wymagane tylko dla pakietów z szyfrowanymi hasłami).
    /// </summary>
    public class PassphraseDialog : XtraForm
    {
        /// <summary>
        /// Export passphrases shorter than this are rejected in OnOk; import input has no length
        /// check.
        /// </summary>
        private const int MinPassphraseLength = 8;

        private readonly bool   exporting;
        private          System.ComponentModel.IContainer components = null;
        private          LabelControl label1;
        private          LabelControl label2;
        private          TextEdit     txtPassphrase;
        private          LabelControl label3;
        private          TextEdit     txtConfirm;
        private          CheckEdit    chkNoConnectionStrings;
        private          CheckEdit    chkIncludeFiles;
        private          LabelControl lblMessage;
        private          SimpleButton btnOk;
        private          SimpleButton btnCancel;

        /// <summary>
        /// Inicjalizuje dialog. exporting=true := eksport (hasło opcjonalne,
        /// weryfikacja zgodności), false := import (hasło wymagane dla
        /// pakietu z szyfrowanymi hasłami).
        /// </summary>
        public PassphraseDialog(Boolean exporting, String projectName)
        {
            // InitializeComponent must run first because it creates the controls and wires
            // OnClearedChanged. Setting chkNoConnectionStrings.Checked below can then also update
            // the enabled state of the text fields.
            InitializeComponent();
            this.exporting = exporting;

            if (exporting)
            {
                Text                                = MsgProject.ExportTitle_1_2 + projectName;
                label1.Text                         = MsgProject.SetPassphrase;
                ProjectManagerSettings settings     = ProjectManagerSettings.Current;
                // The checkbox is the inverse of the setting: it is checked when exports should
                // leave out connection strings.
                chkNoConnectionStrings.Checked      = !settings.ExportIncludesConnectionStrings;
                chkIncludeFiles.Checked             = settings.ExportIncludesFiles;
            }
            else
            {
                Text            = MsgProject.ImportTitle_1_2 + projectName;
                label1.Text     = MsgProject.EnterPassphrase;
                label3.Visible  = false;
                txtConfirm.Visible = false;
                chkNoConnectionStrings.Visible = false;
                chkIncludeFiles.Visible   = false;
            }
        }

        /// <summary>
        /// Podane hasło; null gdy pusty, oczyszczone lub nieaktywne pole.
        /// </summary>
        public String Passphrase
        {
            get
            {
                // In export mode a checked chkNoConnectionStrings discards whatever was typed, so
                // the caller exports without encrypted connection strings.
                if (exporting && chkNoConnectionStrings.Checked)
                    return null;

                return txtPassphrase.Text.Length > 0 ? txtPassphrase.Text : null;
            }
        }

        /// <summary>Czy eksport ma zawierać katalogi z plikami/cache.</summary>
        public Boolean IncludeFiles => chkIncludeFiles.Checked;

        private void OnClearedChanged(Object sender, EventArgs e)
        {
            // Checked means export without connection strings, so both passphrase fields are
            // disabled then.
            Boolean master = !chkNoConnectionStrings.Checked;
            txtPassphrase.Enabled = master;
            txtConfirm.Enabled    = master;
        }

        private void OnOk(Object sender, EventArgs e)
        {
            if (exporting && !chkNoConnectionStrings.Checked)
            {
                // Typing 'abc', for example, stops here and leaves the dialog open, because
                // returning without setting DialogResult does not close the form.
                if (txtPassphrase.Text.Length < MinPassphraseLength)
                {
                    lblMessage.Text = MsgProject.PassphraseTooShort_1 + MinPassphraseLength.ToString() + MsgProject.PassphraseTooShort_2;
                    return;
                }

                if (txtPassphrase.Text != txtConfirm.Text)
                {
                    lblMessage.Text = MsgProject.PassphraseMismatch;
                    return;
                }
            }

            // btnOk has no DialogResult of its own, so the form closes only here; Cancel closes
            // through btnCancel.DialogResult.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Zwalnia zasoby używane przez dialog.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label1                     = new DevExpress.XtraEditors.LabelControl();
            this.label2                     = new DevExpress.XtraEditors.LabelControl();
            this.txtPassphrase              = new DevExpress.XtraEditors.TextEdit();
            this.label3                     = new DevExpress.XtraEditors.LabelControl();
            this.txtConfirm                 = new DevExpress.XtraEditors.TextEdit();
            this.chkNoConnectionStrings     = new DevExpress.XtraEditors.CheckEdit();
            this.chkIncludeFiles            = new DevExpress.XtraEditors.CheckEdit();
            this.lblMessage                 = new DevExpress.XtraEditors.LabelControl();
            this.btnOk                      = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel                  = new DevExpress.XtraEditors.SimpleButton();

            ((System.ComponentModel.ISupportInitialize)(this.txtPassphrase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtConfirm.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkNoConnectionStrings.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIncludeFiles.Properties)).BeginInit();
            this.SuspendLayout();

            this.label1.Appearance.Options.UseTextOptions   = true;
            this.label1.Appearance.TextOptions.WordWrap     = DevExpress.Utils.WordWrap.Wrap;
            this.label1.AutoSizeMode                        = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.label1.Location                            = new System.Drawing.Point(20, 16);
            this.label1.Name                                = StringTable.StringEntry516();
            this.label1.Size                                = new System.Drawing.Size(440, 52);
            this.label1.Text                                = "Passphrase text";

            this.label2.Location                            = new System.Drawing.Point(20, 85);
            this.label2.Name                                = "labelPass";
            this.label2.Text                                = MsgProject.LabelPassphrase;

            this.txtPassphrase.Location                     = new System.Drawing.Point(130, 82);
            this.txtPassphrase.Name                         = "txtPassphrase";
            this.txtPassphrase.Properties.UseSystemPasswordChar = true;
            this.txtPassphrase.Size                         = new System.Drawing.Size(330, 20);
            this.txtPassphrase.TabIndex                     = 0;

            this.label3.Location                            = new System.Drawing.Point(20, 115);
            this.label3.Name                                = "labelConfirm";
            this.label3.Text                                = MsgProject.LabelConfirm;

            this.txtConfirm.Location                        = new System.Drawing.Point(130, 112);
            this.txtConfirm.Name                            = "txtConfirm";
            this.txtConfirm.Properties.UseSystemPasswordChar = true;
            this.txtConfirm.Size                            = new System.Drawing.Size(330, 20);
            this.txtConfirm.TabIndex                        = 1;

            this.chkNoConnectionStrings.Location                    = new System.Drawing.Point(126, 146);
            this.chkNoConnectionStrings.Name                        = "chkNoConnectionStrings";
            this.chkNoConnectionStrings.Properties.Caption          = MsgProject.ExportWithoutPassword;
            this.chkNoConnectionStrings.Size                        = new System.Drawing.Size(340, 20);
            this.chkNoConnectionStrings.TabIndex                    = 2;
            this.chkNoConnectionStrings.CheckedChanged              += this.OnClearedChanged;

            this.chkIncludeFiles.Location                           = new System.Drawing.Point(126, 172);
            this.chkIncludeFiles.Name                               = "chkIncludeFiles";
            this.chkIncludeFiles.EditValue                          = true;
            this.chkIncludeFiles.Properties.Caption                 = MsgProject.ExportIncludeFiles;
            this.chkIncludeFiles.Size                               = new System.Drawing.Size(340, 20);
            this.chkIncludeFiles.TabIndex                           = 3;

            this.lblMessage.Appearance.ForeColor                    = System.Drawing.Color.Firebrick;
            this.lblMessage.Appearance.Options.UseForeColor         = true;
            this.lblMessage.Location                                = new System.Drawing.Point(20, 208);
            this.lblMessage.Name                                    = "lblMessage";
            this.lblMessage.Text                                    = "Passphrase text";

            this.btnOk.Location                                 = new System.Drawing.Point(290, 240);
            this.btnOk.Name                                     = StringTable.StringEntry571();
            this.btnOk.Size                                     = new System.Drawing.Size(80, 28);
            this.btnOk.TabIndex                                 = 4;
            this.btnOk.Text                                     = StringTable.StringEntry572();
            this.btnOk.Click                                    += this.OnOk;

            this.btnCancel.DialogResult                         = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location                             = new System.Drawing.Point(380, 240);
            this.btnCancel.Name                                 = StringTable.StringEntry569();
            this.btnCancel.Size                                 = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex                             = 5;
            this.btnCancel.Text                                 = StringTable.StringEntry570();

            this.AcceptButton                                   = this.btnOk;
            this.AutoScaleDimensions                            = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode                                  = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton                                   = this.btnCancel;
            this.ClientSize                                     = new System.Drawing.Size(484, 284);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.chkIncludeFiles);
            this.Controls.Add(this.chkNoConnectionStrings);
            this.Controls.Add(this.txtConfirm);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPassphrase);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle                                = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox                                    = false;
            this.MinimizeBox                                    = false;
            this.Name                                           = "PassphraseDialog";
            this.ShowInTaskbar                                  = false;
            this.StartPosition                                  = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text                                           = "Passphrase";

            ((System.ComponentModel.ISupportInitialize)(this.txtPassphrase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtConfirm.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkNoConnectionStrings.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIncludeFiles.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
