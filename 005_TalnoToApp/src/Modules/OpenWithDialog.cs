/*
 * Shows a modal dialog that lists the handlers able to open one target, so the user can pick one
 * and optionally ask for that choice to be remembered. The constructor wraps each handler for
 * display and preselects the first one. After the dialog closes, callers read Selected and
 * Remember. Double-clicking an item or pressing OK closes the dialog with OK, and Cancel closes it
 * through the cancel button's preset DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TalnoTo.CommonCode;
using App.Strings;

namespace TalnoTo.App.Modules
{
    /// <summary>
    /// Picks which module will Open a given object when more than one can.
    /// </summary>
    public class OpenWithDialog : XtraForm
    {
        /// <summary>
        /// Wraps a handler so that the list box displays it through ToString, and Selected unwraps
        /// it again.
        /// </summary>
        private sealed class HandlerItem
        {
            public HostIntentHandler Handler;
            public override string ToString()
            {
                // Uses the descriptor label, or the module's display name when that label is
                // empty, then appends the module name between two string-table pieces.
                return (string.IsNullOrEmpty(this.Handler.Descriptor.Label)
                            ? this.Handler.Module.DisplayName
                            : this.Handler.Descriptor.Label) + StringTable.GetString2629()
                       + this.Handler.Module.DisplayName + StringTable.Text124();
            }
        }

        private IContainer components;
        private DevExpress.XtraEditors.LabelControl targetLabel;
        private DevExpress.XtraEditors.ListBoxControl handlerList;
        private DevExpress.XtraEditors.CheckEdit rememberCheck;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;

        public OpenWithDialog(string targetText, IEnumerable<HostIntentHandler> handlers)
        {
            this.InitializeComponent();
            this.targetLabel.Text = StringTable.wO() + targetText + StringTable.wo();
            foreach (HostIntentHandler handler in handlers)
            {
                this.handlerList.Items.Add(new HandlerItem { Handler = handler });
            }
            // Preselecting the first item lets OK return a handler without a click; with no
            // handlers nothing is selected and Selected yields null.
            if (this.handlerList.Items.Count > 0) this.handlerList.SelectedIndex = 0;
        }

        /// <summary>The chosen module (null if cancelled).</summary>
        public HostIntentHandler Selected
        {
            get
            {
                HandlerItem picked = this.handlerList.SelectedItem as HandlerItem;
                // Reads the list selection only and does not consult DialogResult.
                return picked == null ? null : picked.Handler;
            }
        }

        /// <summary>True when the user asked to remember the choice.</summary>
        public bool Remember
        {
            get { return this.rememberCheck.Checked; }
        }

        /// <summary>Hides the remember option.</summary>
        public void HideRemember()
        {
            // Unchecking first keeps Remember false once the option is hidden.
            this.rememberCheck.Checked = false;
            this.rememberCheck.Visible = false;
        }

        private void handlerList_DoubleClick(object sender, EventArgs e)
        {
            // Closes with OK only when an item is selected.
            if (this.handlerList.SelectedIndex >= 0) this.DialogResult = DialogResult.OK;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null) this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton map Enter to OK and Esc to Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.targetLabel = new DevExpress.XtraEditors.LabelControl();
            this.handlerList = new DevExpress.XtraEditors.ListBoxControl();
            this.rememberCheck = new DevExpress.XtraEditors.CheckEdit();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.handlerList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rememberCheck.Properties)).BeginInit();
            this.SuspendLayout();
            this.targetLabel.Location = new System.Drawing.Point(16, 16);
            this.targetLabel.Name = StringTable.StringEntry516();
            this.targetLabel.Text = StringTable.wP();
            this.handlerList.Location = new System.Drawing.Point(16, 40);
            this.handlerList.Name = StringTable.wp();
            this.handlerList.Size = new System.Drawing.Size(408, 150);
            this.handlerList.TabIndex = 0;
            this.handlerList.DoubleClick += new System.EventHandler(this.handlerList_DoubleClick);
            this.rememberCheck.Location = new System.Drawing.Point(12, 200);
            this.rememberCheck.Name = StringTable.wQ();
            this.rememberCheck.Properties.Caption = StringTable.wq();
            this.rememberCheck.Size = new System.Drawing.Size(412, 20);
            this.rememberCheck.TabIndex = 1;
            this.okButton.Location = new System.Drawing.Point(254, 236);
            this.okButton.Name = StringTable.StringEntry571();
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 2;
            this.okButton.Text = StringTable.wR();
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(344, 236);
            this.cancelButton.Name = StringTable.StringEntry569();
            this.cancelButton.Size = new System.Drawing.Size(80, 28);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = StringTable.StringEntry570();
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(440, 280);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.rememberCheck);
            this.Controls.Add(this.handlerList);
            this.Controls.Add(this.targetLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.wr();
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable.StringEntry652();
            ((System.ComponentModel.ISupportInitialize)(this.handlerList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rememberCheck.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
