/*
 * Builds one static help text by joining string-table lines and shows it in a read-only,
 * vertically scrolling memo with a single Close button. The constructor must call
 * InitializeComponent before assigning the text, because the memo exists only after that call.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Dialog that explains the snippet file format.
    /// </summary>
    public class SnippetSyntaxDialog : XtraForm
    {
        /// <summary>
        /// Built once when the class is first used. Lines are joined with the separator from
        /// GetString775, and the repeated GetString904 entries sit between groups of help lines, so
        /// reordering the array changes the grouping.
        /// </summary>
        public static readonly string HelpText = string.Join(StringTable.GetString775(), new[]
        {
            StringTable.HelpLine01(),
            StringTable.GetString904(),
            StringTable.HelpLine02(),
            StringTable.HelpLine03(),
            StringTable.GetString904(),
            StringTable.HelpLine04(),
            StringTable.HelpLine05(),
            StringTable.HelpLine06(),
            StringTable.HelpLine07(),
            StringTable.HelpLine08(),
            StringTable.HelpLine09(),
            StringTable.HelpLine10(),
            StringTable.GetString904(),
            StringTable.HelpLine11(),
            StringTable.HelpLine12(),
            StringTable.HelpLine13(),
            StringTable.HelpLine14(),
            StringTable.HelpLine15(),
            StringTable.HelpLine16(),
            StringTable.GetString904(),
            StringTable.HelpLine17(),
            StringTable.HelpLine18(),
            StringTable.HelpLine19(),
            StringTable.HelpLine20(),
            StringTable.HelpLine21(),
            StringTable.GetString904(),
            StringTable.HelpLine22(),
            StringTable.HelpLine23(),
            StringTable.HelpLine24(),
            StringTable.GetString904(),
            StringTable.HelpLine25(),
            StringTable.HelpLine26(),
            StringTable.HelpLine27(),
            StringTable.HelpLine28(),
            StringTable.GetString904(),
            StringTable.HelpLine29(),
            StringTable.HelpLine30()
        });

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private IContainer components;
        private MemoEdit memoHelp;
        private SimpleButton btnClose;

        public SnippetSyntaxDialog()
        {
            InitializeComponent();
            this.memoHelp.Text = HelpText;
        }

        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit dispose, not during finalization.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended and the memo is wrapped in BeginInit/EndInit so all settings apply
        /// together. Because the button is both accept and cancel, Enter and Escape both close with
        /// Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.memoHelp = new MemoEdit();
            this.btnClose = new SimpleButton();
            ((ISupportInitialize)this.memoHelp.Properties).BeginInit();
            this.SuspendLayout();

            // --- Dialog ---
            this.Text            = "Snippet File Format";
            this.Name            = StringTable.DialogName();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode   = AutoScaleMode.Dpi;
            this.MinimizeBox     = false;
            this.MaximizeBox     = false;
            this.StartPosition   = FormStartPosition.CenterParent;
            this.ShowInTaskbar   = false;
            this.ShowIcon        = false;
            this.MinimumSize     = new Size(520, 360);
            this.ClientSize      = new Size(700, 494);

            // --- memoHelp ---
            this.memoHelp.Anchor     = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.memoHelp.Location   = new Point(12, 12);
            this.memoHelp.Size       = new Size(676, 436);
            this.memoHelp.Name       = "memoHelp";
            this.memoHelp.TabIndex   = 0;
            this.memoHelp.Properties.ReadOnly    = true;
            this.memoHelp.Properties.ScrollBars  = ScrollBars.Vertical;

            // --- btnClose ---
            this.btnClose.Anchor       = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location     = new Point(608, 456);
            this.btnClose.Name         = "btnClose";
            this.btnClose.Size         = new Size(80, 26);
            this.btnClose.TabIndex     = 1;
            this.btnClose.Text         = "Close";

            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;

            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.memoHelp);

            ((ISupportInitialize)this.memoHelp.Properties).EndInit();
            this.ResumeLayout(false);
        }
    }
}
