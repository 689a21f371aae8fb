using App.Strings;

namespace TalnoTo.App
{
    partial class CrashDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.LabelControl headerLabel;
        private DevExpress.XtraEditors.LabelControl whenLabel;
        private DevExpress.XtraEditors.LabelControl summaryLabel;
        private DevExpress.XtraEditors.MemoEdit summaryMemo;
        private DevExpress.XtraEditors.LabelControl reportStatusLabel;
        private DevExpress.XtraEditors.SimpleButton copyButton;
        private DevExpress.XtraEditors.SimpleButton reportViewButton;
        private DevExpress.XtraEditors.SimpleButton continueButton;
        private DevExpress.XtraEditors.SimpleButton closeButton;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            headerLabel = new DevExpress.XtraEditors.LabelControl();
            whenLabel = new DevExpress.XtraEditors.LabelControl();
            summaryLabel = new DevExpress.XtraEditors.LabelControl();
            summaryMemo = new DevExpress.XtraEditors.MemoEdit();
            reportStatusLabel = new DevExpress.XtraEditors.LabelControl();
            copyButton = new DevExpress.XtraEditors.SimpleButton();
            reportViewButton = new DevExpress.XtraEditors.SimpleButton();
            continueButton = new DevExpress.XtraEditors.SimpleButton();
            closeButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)summaryMemo.Properties).BeginInit();
            SuspendLayout();
            // 
            // headerLabel
            // 
            headerLabel.Appearance.Font = new System.Drawing.Font(StringTable.Text53(), 12F, System.Drawing.FontStyle.Bold);
            headerLabel.Appearance.Options.UseFont = true;
            headerLabel.Location = new System.Drawing.Point(16, 14);
            headerLabel.Name = StringTable.Text54();
            headerLabel.Size = new System.Drawing.Size(209, 21);
            headerLabel.TabIndex = 0;
            headerLabel.Text = StringTable.Text55();
            // 
            // whenLabel
            // 
            whenLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            whenLabel.Appearance.Options.UseTextOptions = true;
            whenLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            whenLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            whenLabel.Location = new System.Drawing.Point(16, 44);
            whenLabel.Name = StringTable.Text56();
            whenLabel.Size = new System.Drawing.Size(588, 32);
            whenLabel.TabIndex = 1;
            // 
            // summaryLabel
            // 
            summaryLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            summaryLabel.Appearance.Options.UseTextOptions = true;
            summaryLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            summaryLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            summaryLabel.Location = new System.Drawing.Point(16, 80);
            summaryLabel.Name = StringTable.Text57();
            summaryLabel.Size = new System.Drawing.Size(588, 32);
            summaryLabel.TabIndex = 2;
            // 
            // summaryMemo
            // 
            summaryMemo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            summaryMemo.Location = new System.Drawing.Point(16, 118);
            summaryMemo.Name = StringTable.Text58();
            summaryMemo.Properties.ReadOnly = true;
            summaryMemo.Properties.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            summaryMemo.Properties.WordWrap = false;
            summaryMemo.Size = new System.Drawing.Size(588, 226);
            summaryMemo.TabIndex = 3;
            summaryMemo.ToolTip = StringTable.Text59();
            // 
            // reportStatusLabel
            // 
            reportStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            reportStatusLabel.Location = new System.Drawing.Point(250, 359);
            reportStatusLabel.Name = StringTable.Text60();
            reportStatusLabel.Size = new System.Drawing.Size(0, 13);
            reportStatusLabel.TabIndex = 7;
            // 
            // copyButton
            // 
            copyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            copyButton.Location = new System.Drawing.Point(16, 354);
            copyButton.Name = StringTable.Text61();
            copyButton.Size = new System.Drawing.Size(102, 26);
            copyButton.TabIndex = 4;
            copyButton.Text = StringTable.Text62();
            copyButton.ToolTip = StringTable.Text63();
            copyButton.Click += new System.EventHandler(copyButton_Click);
            // 
            // reportViewButton
            // 
            reportViewButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            reportViewButton.Location = new System.Drawing.Point(124, 354);
            reportViewButton.Name = StringTable.Text64();
            reportViewButton.Size = new System.Drawing.Size(120, 26);
            reportViewButton.TabIndex = 5;
            reportViewButton.Text = StringTable.Text65();
            reportViewButton.ToolTip = StringTable.Text66();
            reportViewButton.Visible = false;
            reportViewButton.Click += new System.EventHandler(viewReport_Click);
            // 
            // continueButton
            // 
            continueButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            continueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            continueButton.Location = new System.Drawing.Point(436, 354);
            continueButton.Name = StringTable.Text67();
            continueButton.Size = new System.Drawing.Size(80, 26);
            continueButton.TabIndex = 6;
            continueButton.Text = StringTable.Text68();
            continueButton.ToolTip = StringTable.Text69();
            // 
            // closeButton
            // 
            closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            closeButton.Location = new System.Drawing.Point(524, 354);
            closeButton.Name = StringTable.Text70();
            closeButton.Size = new System.Drawing.Size(80, 26);
            closeButton.TabIndex = 7;
            closeButton.Text = StringTable.Text71();
            closeButton.ToolTip = StringTable.Text72();
            closeButton.Click += new System.EventHandler(ExitClick);
            // 
            // CrashDialog
            // 
            AcceptButton = continueButton;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = continueButton;
            ClientSize = new System.Drawing.Size(620, 394);
            Controls.Add(reportStatusLabel);
            Controls.Add(closeButton);
            Controls.Add(continueButton);
            Controls.Add(reportViewButton);
            Controls.Add(copyButton);
            Controls.Add(summaryMemo);
            Controls.Add(summaryLabel);
            Controls.Add(whenLabel);
            Controls.Add(headerLabel);
            Icon = Properties.Resources.CrashLadybugIcon;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(520, 330);
            Name = StringTable.Text73();
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = StringTable.Text74();
            TopMost = true;
            ((System.ComponentModel.ISupportInitialize)summaryMemo.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
