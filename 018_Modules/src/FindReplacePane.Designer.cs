using App.Strings;
using DevExpress.XtraEditors;

namespace TalnoTo.Modules.QueryExecutor
{
    partial class FindReplacePane
    {
        private System.ComponentModel.IContainer components = null;

        private LabelControl findLabel;
        private TextEdit findEdit;
        private CheckEdit matchCaseCheck;
        private CheckEdit wholeWordCheck;
        private CheckEdit regexCheck;
        private CheckEdit inSelectionCheck;
        private SimpleButton prevButton;
        private SimpleButton nextButton;
        private SimpleButton findAllButton;
        private SimpleButton closeButton;
        private LabelControl replaceLabel;
        private TextEdit replaceEdit;
        private SimpleButton replaceButton;
        private SimpleButton replaceAllButton;
        private LabelControl statusLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            findLabel = new LabelControl();
            findEdit = new TextEdit();
            matchCaseCheck = new CheckEdit();
            wholeWordCheck = new CheckEdit();
            regexCheck = new CheckEdit();
            inSelectionCheck = new CheckEdit();
            prevButton = new SimpleButton();
            nextButton = new SimpleButton();
            findAllButton = new SimpleButton();
            closeButton = new SimpleButton();
            replaceLabel = new LabelControl();
            replaceEdit = new TextEdit();
            replaceButton = new SimpleButton();
            replaceAllButton = new SimpleButton();
            statusLabel = new LabelControl();
            ((System.ComponentModel.ISupportInitialize)findEdit.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)matchCaseCheck.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)wholeWordCheck.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)regexCheck.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)inSelectionCheck.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)replaceEdit.Properties).BeginInit();
            SuspendLayout();
            // 
            // findLabel
            // 
            findLabel.Location = new System.Drawing.Point(10, 11);
            findLabel.Name = StringTable.rd();
            findLabel.TabIndex = 0;
            findLabel.Text = StringTable.LoadString387();
            findLabel.TabStop = false;
            findLabel.Size = new System.Drawing.Size(23, 13);
            // 
            // findEdit
            // 
            findEdit.Location = new System.Drawing.Point(70, 8);
            findEdit.Name = StringTable.rE();
            findEdit.ToolTip = StringTable.re();
            findEdit.TabIndex = 1;
            findEdit.Size = new System.Drawing.Size(250, 20);
            // 
            // matchCaseCheck
            // 
            matchCaseCheck.Location = new System.Drawing.Point(330, 9);
            matchCaseCheck.Name = StringTable.rF();
            matchCaseCheck.Properties.Caption = StringTable.rf();
            matchCaseCheck.TabIndex = 3;
            matchCaseCheck.Size = new System.Drawing.Size(80, 19);
            // 
            // wholeWordCheck
            // 
            wholeWordCheck.Location = new System.Drawing.Point(414, 9);
            wholeWordCheck.Name = StringTable.rG();
            wholeWordCheck.Properties.Caption = StringTable.rg();
            wholeWordCheck.TabIndex = 4;
            wholeWordCheck.Size = new System.Drawing.Size(88, 19);
            // 
            // regexCheck
            // 
            regexCheck.Location = new System.Drawing.Point(506, 9);
            regexCheck.Name = StringTable.rH();
            regexCheck.Properties.Caption = StringTable.rh();
            regexCheck.TabIndex = 5;
            regexCheck.Size = new System.Drawing.Size(56, 19);
            // 
            // inSelectionCheck
            // 
            inSelectionCheck.Location = new System.Drawing.Point(566, 9);
            inSelectionCheck.Name = StringTable.rI();
            inSelectionCheck.Properties.Caption = StringTable.ri();
            inSelectionCheck.TabIndex = 6;
            inSelectionCheck.Size = new System.Drawing.Size(84, 19);
            // 
            // prevButton
            // 
            prevButton.Location = new System.Drawing.Point(660, 6);
            prevButton.Name = StringTable.rJ();
            prevButton.Text = StringTable.rj();
            prevButton.ToolTip = StringTable.rK();
            prevButton.TabIndex = 7;
            prevButton.Size = new System.Drawing.Size(70, 24);
            // 
            // nextButton
            // 
            nextButton.Location = new System.Drawing.Point(734, 6);
            nextButton.Name = StringTable.GetString1770();
            nextButton.Text = StringTable.GetString1760();
            nextButton.ToolTip = StringTable.rk();
            nextButton.TabIndex = 8;
            nextButton.Size = new System.Drawing.Size(60, 24);
            // 
            // findAllButton
            // 
            findAllButton.Location = new System.Drawing.Point(798, 6);
            findAllButton.Name = StringTable.rL();
            findAllButton.Text = StringTable.rl();
            findAllButton.ToolTip = StringTable.rM();
            findAllButton.TabIndex = 9;
            findAllButton.Size = new System.Drawing.Size(70, 24);
            // 
            // closeButton
            // 
            closeButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            closeButton.Location = new System.Drawing.Point(960, 6);
            closeButton.Name = StringTable.MU();
            closeButton.Text = StringTable.rm();
            closeButton.ToolTip = StringTable.rN();
            closeButton.TabIndex = 12;
            closeButton.Size = new System.Drawing.Size(30, 24);
            // 
            // replaceLabel
            // 
            replaceLabel.Location = new System.Drawing.Point(10, 41);
            replaceLabel.Name = StringTable.rn();
            replaceLabel.TabIndex = 13;
            replaceLabel.Text = StringTable.rO();
            replaceLabel.TabStop = false;
            replaceLabel.Size = new System.Drawing.Size(42, 13);
            // 
            // replaceEdit
            // 
            replaceEdit.Location = new System.Drawing.Point(70, 38);
            replaceEdit.Name = StringTable.ro();
            replaceEdit.ToolTip = StringTable.rP();
            replaceEdit.TabIndex = 2;
            replaceEdit.Size = new System.Drawing.Size(250, 20);
            // 
            // replaceButton
            // 
            replaceButton.Location = new System.Drawing.Point(330, 36);
            replaceButton.Name = StringTable.rp();
            replaceButton.Text = StringTable.rO();
            replaceButton.ToolTip = StringTable.rQ();
            replaceButton.TabIndex = 10;
            replaceButton.Size = new System.Drawing.Size(80, 24);
            // 
            // replaceAllButton
            // 
            replaceAllButton.Location = new System.Drawing.Point(414, 36);
            replaceAllButton.Name = StringTable.rq();
            replaceAllButton.Text = StringTable.rR();
            replaceAllButton.ToolTip = StringTable.rr();
            replaceAllButton.TabIndex = 11;
            replaceAllButton.Size = new System.Drawing.Size(88, 24);
            // 
            // statusLabel
            // 
            statusLabel.Location = new System.Drawing.Point(512, 41);
            statusLabel.Name = StringTable.rS();
            statusLabel.TabIndex = 14;
            statusLabel.Text = StringTable.GetString904();
            statusLabel.TabStop = false;
            statusLabel.Size = new System.Drawing.Size(0, 13);
            // 
            // FindReplacePane
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(statusLabel); Controls.Add(replaceAllButton); Controls.Add(replaceButton);
            Controls.Add(replaceEdit); Controls.Add(replaceLabel);
            Controls.Add(closeButton); Controls.Add(findAllButton); Controls.Add(nextButton);
            Controls.Add(prevButton); Controls.Add(inSelectionCheck); Controls.Add(regexCheck);
            Controls.Add(wholeWordCheck); Controls.Add(matchCaseCheck); Controls.Add(findEdit);
            Controls.Add(findLabel);
            Name = StringTable.rs();
            Size = new System.Drawing.Size(1000, 66);
            ((System.ComponentModel.ISupportInitialize)findEdit.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)matchCaseCheck.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)wholeWordCheck.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)regexCheck.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)inSelectionCheck.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)replaceEdit.Properties).EndInit();
            ResumeLayout(false); PerformLayout();
        }
    }
}
