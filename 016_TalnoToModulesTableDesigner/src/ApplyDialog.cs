/*
 * Shows a modal review of a change script built from an ApplyDialogInfo and decides when the Apply
 * button may be pressed. The constructor copies the info into the controls, hides the optional
 * tick, warning and retype box, and wires their change events to SyncState. SyncState asks
 * NeedsReviewGate for the first unmet gate and sets Apply's enabled state and the status line from
 * the answer. Both the button and PressApply go through OnAcceptApply, which closes with OK only
 * while Apply is enabled. The public properties and the Press, Tick and Type methods read and
 * drive the same controls a user would.
 */
#nullable disable
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>
    /// "Apply Changes" review dialog: the script about to run, the operation's one-paragraph
    /// intro, the risk list, and the operation's warning and a "Dry Run" option.
    /// Apply only enables once every required gate is satisfied.
    /// </summary>
    public class ApplyDialog : XtraForm
    {
        /// <summary>
        /// Kept after construction so the read-only properties and NeedsReviewGate consult the same
        /// gate settings the controls were built from.
        /// </summary>
        private readonly ApplyDialogInfo info;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl introLabel;
        private DevExpress.XtraEditors.MemoEdit scriptBox;
        private DevExpress.XtraEditors.LabelControl risksLabel;
        private DevExpress.XtraEditors.CheckEdit notCheckedTick;
        private DevExpress.XtraEditors.LabelControl warningLabel;
        private DevExpress.XtraEditors.CheckEdit dryRunCheck;
        private DevExpress.XtraEditors.LabelControl dryRunNote;
        private DevExpress.XtraEditors.LabelControl retypeLabel;
        private DevExpress.XtraEditors.TextEdit retypePrompt;
        private DevExpress.XtraEditors.LabelControl statusLabel;
        private DevExpress.XtraEditors.SimpleButton applyButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;

        /// <summary>
        /// Leaves the gate fields at their defaults, so no tick or retype gate applies and Apply
        /// starts enabled.
        /// </summary>
        public ApplyDialog() : this(new ApplyDialogInfo { Script = string.Empty, Intro = string.Empty, Risks = string.Empty })
        {
        }

        public ApplyDialog(ApplyDialogInfo info)
        {
            InitializeComponent();
            this.info = info;

            introLabel.Text = info.Intro;
            scriptBox.Text = info.Script;
            risksLabel.Text = info.Risks ?? string.Empty;
            notCheckedTick.Visible = info.NeedsNotCheckedTick;
            warningLabel.Text = info.Warning ?? string.Empty;
            // Visibility follows a null or empty Warning, matching WarningText, which reports
            // empty in both cases.
            warningLabel.Visible = !string.IsNullOrEmpty(info.Warning);
            dryRunCheck.Enabled = info.DryRunAllowed;
            // When Dry Run is disallowed the note shows the reason instead, and a null reason
            // gives an empty note.
            dryRunNote.Text = info.DryRunAllowed
                ? TalnoTo.Resources.UiText.DryRunPanelsNotShown
                : (info.DryRunReason ?? string.Empty);

            // Only the warning gap is removed, by shifting the layout below it up so no blank band
            // remains.
            if (string.IsNullOrEmpty(info.Warning))
            {
                CollapseGap(warningLabel, dryRunCheck);
            }

            // Only relabels the button; whether a dry run happens is read later through DryRun.
            dryRunCheck.CheckedChanged += delegate
            {
                applyButton.Text = dryRunCheck.Checked
                    ? TalnoTo.Resources.UiText.DryRun
                    : TalnoTo.Resources.UiText.Apply;
            };

            // A null or empty RetypeName means no drop confirmation, so both retype controls stay
            // hidden and NeedsReviewGate skips that gate.
            bool retype = !string.IsNullOrEmpty(info.RetypeName);
            retypeLabel.Visible = retypePrompt.Visible = retype;
            if (retype)
            {
                retypeLabel.Text = TalnoTo.Resources.UiText.TypeToConfirmDropPrefix + info.RetypeName;
            }

            // Each gate input re-runs SyncState so Apply and the status line follow every
            // keystroke or tick.
            notCheckedTick.CheckedChanged += delegate { SyncState(); };
            retypePrompt.TextChanged += delegate { SyncState(); };
            applyButton.Click += delegate { OnAcceptApply(); };

            // On open, put the script's caret at the start; focus the retype box when
            // retype is required, else Apply.
            Shown += delegate
            {
                scriptBox.SelectionStart = 0;
                scriptBox.SelectionLength = 0;
                ActiveControl = retype ? (Control)retypePrompt : applyButton;
            };

            // Sets Apply's initial enabled state and status before the form is shown; without it
            // an unmet gate would leave Apply enabled until the first change event.
            SyncState();
        }

        /// <summary>
        /// Moves every control at or below <paramref name="anchor"/> up by the height of the block
        /// that ends there and starts at <paramref name="trim"/>. Used to collapse the empty
        /// warning gap when the operation has no warning.
        /// </summary>
        private void CollapseGap(Control trim, Control anchor)
        {
            // The gap is the distance between the two tops: with the designer layout, 366 minus
            // 326 gives 40, so dryRunCheck moves to 326, applyButton from 526 to 486, and the form
            // height drops from 568 to 528. Controls above anchor, including trim itself, keep
            // their place.
            int removeHeight = anchor.Top - trim.Top;
            foreach (Control control in Controls)
            {
                if (control.Top >= anchor.Top)
                {
                    control.Top -= removeHeight;
                }
            }
            // The form shrinks by the same amount so the margin under the buttons stays as
            // designed.
            ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height - removeHeight);
        }

        /// <summary>True while the Apply button accepts pressing — every gate satisfied.</summary>
        public bool ApplyEnabled
        {
            get { return applyButton.Enabled; }
        }

        /// <summary>True when this dialog shows the "Not Checked" acknowledgement tick.</summary>
        public bool NotCheckedTickVisible
        {
            get { return info.NeedsNotCheckedTick; }
        }

        /// <summary>True when this dialog shows the drop-confirmation retype box.</summary>
        public bool RetypeVisible
        {
            get { return !string.IsNullOrEmpty(info.RetypeName); }
        }

        /// <summary>Current status text beneath the button — why Apply is disabled, or empty.</summary>
        public string StatusText
        {
            get { return statusLabel.Text; }
        }

        /// <summary>The script currently shown in the review text box.</summary>
        public string ScriptShown
        {
            get { return scriptBox.Text; }
        }

        /// <summary>Ticks the acknowledgement for the unreviewed "Not Checked" statement.</summary>
        public void TickNotChecked()
        {
            notCheckedTick.Checked = true;
        }

        /// <summary>
        /// Sets the drop-confirmation box's exact text. If it matches the required name,
        /// the confirmation gate is satisfied.
        /// </summary>
        public void TypeConnectionName(string text)
        {
            retypePrompt.EditValue = text;
            SyncState();
        }

        /// <summary>
        /// Presses Apply through the dialog's own flow — the same path the button takes.
        /// Returns true when the dialog closed with OK.
        /// </summary>
        public bool PressApply()
        {
            OnAcceptApply();
            // Stays false when a gate blocks Apply, because OnAcceptApply then returns without
            // setting DialogResult.
            return DialogResult == DialogResult.OK;
        }

        /// <summary>Cancel button press.</summary>
        public void PressCancel()
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>Whether "Dry Run" is enabled and ticked.</summary>
        public bool DryRun
        {
            // A tick on a disabled box, which TickDryRun can set, still reads as false here.
            get { return dryRunCheck.Enabled && dryRunCheck.Checked; }
        }

        /// <summary>The operation's anti-optimist warning text (empty when it has none).</summary>
        public string WarningText
        {
            get { return info.Warning ?? string.Empty; }
        }

        /// <summary>True when the Dry Run checkbox is enabled.</summary>
        public bool DryRunEnabled
        {
            get { return dryRunCheck.Enabled; }
        }

        /// <summary>The note beneath the Dry Run checkbox.</summary>
        public string DryRunNote
        {
            get { return dryRunNote.Text; }
        }

        /// <summary>Ticks Dry Run, relabelling the Apply button as "Dry Run".</summary>
        public void TickDryRun()
        {
            dryRunCheck.Checked = true;
        }

        private void SyncState()
        {
            string status;
            // NeedsReviewGate returns true while something is unmet, hence the negation.
            applyButton.Enabled = !NeedsReviewGate(out status);
            statusLabel.Text = status ?? string.Empty;
        }

        /// <summary>
        /// Whether any confirmation gate is unsatisfied — the "Not Checked"
        /// acknowledgement tick, and the drop-confirmation retype box — and,
        /// if so, the status text to show.
        /// </summary>
        private bool NeedsReviewGate(out string status)
        {
            status = null;
            // The tick gate is tested first, so when both gates are unmet the status names the
            // tick.
            if (info.NeedsNotCheckedTick && !notCheckedTick.Checked)
            {
                status = TalnoTo.Resources.UiText.TickNotCheckedGate;
                return true;
            }

            if (!string.IsNullOrEmpty(info.RetypeName))
            {
                string typed = Convert.ToString(retypePrompt.EditValue) ?? string.Empty;
                // Surrounding whitespace is ignored but case and every other character must match
                // exactly; for a name of Orders, " Orders " passes and "orders" does not.
                if (!string.Equals(typed.Trim(), info.RetypeName, StringComparison.Ordinal))
                {
                    status = TalnoTo.Resources.UiText.RetypeToEnableApply;
                    return true;
                }
            }

            return false;
        }

        private void OnAcceptApply()
        {
            // PressApply can reach here while a gate is unmet, so the enabled flag is rechecked
            // before closing.
            if (!applyButton.Enabled)
            {
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places controls at fixed design-time positions; CollapseGap relies on warningLabel
        /// sitting directly above dryRunCheck, and the tick and retype controls start hidden until
        /// the constructor reveals them.
        /// </summary>
        private void InitializeComponent()
        {
            introLabel = new DevExpress.XtraEditors.LabelControl();
            scriptBox = new DevExpress.XtraEditors.MemoEdit();
            risksLabel = new DevExpress.XtraEditors.LabelControl();
            warningLabel = new DevExpress.XtraEditors.LabelControl();
            dryRunCheck = new DevExpress.XtraEditors.CheckEdit();
            dryRunNote = new DevExpress.XtraEditors.LabelControl();
            notCheckedTick = new DevExpress.XtraEditors.CheckEdit();
            retypeLabel = new DevExpress.XtraEditors.LabelControl();
            retypePrompt = new DevExpress.XtraEditors.TextEdit();
            statusLabel = new DevExpress.XtraEditors.LabelControl();
            applyButton = new DevExpress.XtraEditors.SimpleButton();
            cancelButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)scriptBox.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dryRunCheck.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)notCheckedTick.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)retypePrompt.Properties).BeginInit();
            SuspendLayout();
            // 
            // introLabel
            // 
            introLabel.Appearance.Options.UseTextOptions = true;
            introLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            introLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            introLabel.Location = new System.Drawing.Point(16, 14);
            introLabel.Name = "introLabel";
            introLabel.Size = new System.Drawing.Size(588, 34);
            introLabel.TabIndex = 0;
            introLabel.Text = TalnoTo.Resources.UiText.ApplyDialogIntro;
            // 
            // scriptBox
            // 
            scriptBox.Location = new System.Drawing.Point(16, 54);
            scriptBox.Name = "scriptBox";
            scriptBox.Properties.Appearance.Font = new System.Drawing.Font(TalnoTo.Resources.UiText.ScriptFontFamily, 9F);
            scriptBox.Properties.Appearance.Options.UseFont = true;
            scriptBox.Properties.ReadOnly = true;
            scriptBox.Properties.ScrollBars = ScrollBars.Both;
            scriptBox.Properties.WordWrap = false;
            scriptBox.Size = new System.Drawing.Size(588, 190);
            scriptBox.TabIndex = 1;
            // 
            // risksLabel
            // 
            risksLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(192, 57, 43);
            risksLabel.Appearance.Options.UseForeColor = true;
            risksLabel.Appearance.Options.UseTextOptions = true;
            risksLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            risksLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            risksLabel.Location = new System.Drawing.Point(16, 252);
            risksLabel.Name = "risksLabel";
            risksLabel.Size = new System.Drawing.Size(588, 70);
            risksLabel.TabIndex = 2;
            // 
            // warningLabel
            // 
            warningLabel.Appearance.Font = new System.Drawing.Font(TalnoTo.Resources.UiText.EmphasisFontFamily, 9F, System.Drawing.FontStyle.Bold);
            warningLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(192, 57, 43);
            warningLabel.Appearance.Options.UseFont = true;
            warningLabel.Appearance.Options.UseForeColor = true;
            warningLabel.Appearance.Options.UseTextOptions = true;
            warningLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            warningLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            warningLabel.Location = new System.Drawing.Point(16, 326);
            warningLabel.Name = "warningLabel";
            warningLabel.Size = new System.Drawing.Size(588, 36);
            warningLabel.TabIndex = 9;
            warningLabel.Visible = false;
            // 
            // dryRunCheck
            // 
            dryRunCheck.Location = new System.Drawing.Point(16, 366);
            dryRunCheck.Name = "dryRunCheck";
            dryRunCheck.Properties.Caption = TalnoTo.Resources.UiText.DryRunOption;
            dryRunCheck.Size = new System.Drawing.Size(588, 20);
            dryRunCheck.TabIndex = 10;
            // 
            // dryRunNote
            // 
            dryRunNote.Appearance.ForeColor = System.Drawing.Color.Gray;
            dryRunNote.Appearance.Options.UseForeColor = true;
            dryRunNote.Appearance.Options.UseTextOptions = true;
            dryRunNote.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            dryRunNote.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            dryRunNote.Location = new System.Drawing.Point(34, 388);
            dryRunNote.Name = "dryRunNote";
            dryRunNote.Size = new System.Drawing.Size(570, 32);
            dryRunNote.TabIndex = 11;
            // 
            // notCheckedTick
            // 
            notCheckedTick.Location = new System.Drawing.Point(16, 424);
            notCheckedTick.Name = "notCheckedTick";
            notCheckedTick.Properties.Caption = TalnoTo.Resources.UiText.NotCheckedAcknowledgement;
            notCheckedTick.Size = new System.Drawing.Size(588, 20);
            notCheckedTick.TabIndex = 3;
            notCheckedTick.Visible = false;
            // 
            // retypeLabel
            // 
            retypeLabel.Appearance.Font = new System.Drawing.Font(TalnoTo.Resources.UiText.EmphasisFontFamily, 9F, System.Drawing.FontStyle.Bold);
            retypeLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(192, 57, 43);
            retypeLabel.Appearance.Options.UseFont = true;
            retypeLabel.Appearance.Options.UseForeColor = true;
            retypeLabel.Appearance.Options.UseTextOptions = true;
            retypeLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            retypeLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            retypeLabel.Location = new System.Drawing.Point(16, 450);
            retypeLabel.Name = "retypeLabel";
            retypeLabel.Size = new System.Drawing.Size(588, 20);
            retypeLabel.TabIndex = 4;
            retypeLabel.Visible = false;
            // 
            // retypePrompt
            // 
            retypePrompt.Location = new System.Drawing.Point(16, 474);
            retypePrompt.Name = "retypePrompt";
            retypePrompt.Properties.NullValuePrompt = TalnoTo.Resources.UiText.RetypePrompt;
            retypePrompt.Properties.NullValuePromptShowForEmptyValue = true;
            retypePrompt.Size = new System.Drawing.Size(588, 20);
            retypePrompt.TabIndex = 5;
            retypePrompt.Visible = false;
            // 
            // statusLabel
            // 
            statusLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(192, 57, 43);
            statusLabel.Appearance.Options.UseForeColor = true;
            statusLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            statusLabel.Location = new System.Drawing.Point(16, 500);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(588, 18);
            statusLabel.TabIndex = 6;
            // 
            // applyButton
            // 
            applyButton.Location = new System.Drawing.Point(424, 526);
            applyButton.Name = "applyButton";
            applyButton.Size = new System.Drawing.Size(90, 28);
            applyButton.TabIndex = 7;
            applyButton.Text = TalnoTo.Resources.UiText.Apply;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(514, 526);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(90, 28);
            cancelButton.TabIndex = 8;
            cancelButton.Text = TalnoTo.Resources.UiText.Cancel;
            // 
            // ApplyDialog
            // 
            AcceptButton = applyButton;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(620, 568);
            Controls.Add(cancelButton);
            Controls.Add(applyButton);
            Controls.Add(statusLabel);
            Controls.Add(retypePrompt);
            Controls.Add(retypeLabel);
            Controls.Add(notCheckedTick);
            Controls.Add(dryRunNote);
            Controls.Add(dryRunCheck);
            Controls.Add(warningLabel);
            Controls.Add(risksLabel);
            Controls.Add(scriptBox);
            Controls.Add(introLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ApplyDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = TalnoTo.Resources.UiText.ApplyDialogTitle;
            ((System.ComponentModel.ISupportInitialize)scriptBox.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)dryRunCheck.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)notCheckedTick.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)retypePrompt.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
