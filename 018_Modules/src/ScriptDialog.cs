/*
 * Shows a script produced by the build delegate and keeps it in step with the table-name box: the
 * constructor and each edit of the name call Refresh, which hands build the trimmed name, or
 * ScriptOptions.DefaultTable when the box is blank. The Open button copies the shown text into
 * OpenRequestedText and closes with OK, while Close or Esc returns Cancel and leaves it null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>Shows a generated script — rewritten whenever the table name
    /// changes — with "open as new script" and "copy".</summary>
    public class ScriptDialog : XtraForm
    {
        /// <summary>
        /// Called again on every change to the table name, with a trimmed, non-blank name.
        /// </summary>
        private readonly Func<String, String> build;

        /// <summary>The text of the script the user asked to open, or null.</summary>
        private String openRequestedText;

        private IContainer components;
        private LabelControl tableLabel;
        private TextEdit tableEdit;
        private LabelControl noteLabel;
        private MemoEdit scriptEdit;
        private SimpleButton clipboardButton;
        private SimpleButton openButton;
        private SimpleButton closeButton;

        /// <param name="askForTable">Whether to ask for the table name.</param>
        /// <param name="note">Text under the table name, or null.</param>
        public ScriptDialog(String title, String table, Boolean askForTable, String note, Func<String, String> build)
        {
            this.InitializeComponent();
            this.Text = title;
            this.build = build;

            this.noteLabel.Text = note ?? String.Empty;
            this.tableEdit.Text = table;
            if (!askForTable)
            {
                this.noteLabel.Text = String.IsNullOrEmpty(note) ? String.Empty : note;
                this.tableLabel.Visible = false;
                this.tableEdit.Visible = false;
            }

            // Writes the first script directly, so one is shown even when setting the name above
            // raises no change event.
            this.Refresh();
        }

        /// <summary>The text of the script to open in a tab, or null if none was.</summary>
        public String OpenRequestedText
        {
            get => this.openRequestedText;
            private set => this.openRequestedText = value;
        }

        /// <summary>The script as currently shown.</summary>
        public String ScriptText => this.scriptEdit.Text;

        /// <summary>The table name as currently typed.</summary>
        public String TableName
        {
            get => this.tableEdit.Text;
            set => this.tableEdit.Text = value;
        }

        /// <summary>Rewrites the script for the table as currently typed.</summary>
        private new void Refresh()
        {
            // Example: "  Orders " builds the script for "Orders", and a box of only spaces builds
            // it for ScriptOptions.DefaultTable. It is declared new, so calls inside this form
            // reach this method and not Control.Refresh.
            this.scriptEdit.Text = this.build(this.tableEdit.Text.Trim().Length == 0 ? ScriptOptions.DefaultTable : this.tableEdit.Text.Trim());
        }

        private void OnTableChanged(Object sender, EventArgs e)
        {
            // The handler is wired in InitializeComponent before the constructor stores build, so
            // this check skips any change raised while build is still null.
            if (this.build != null) this.Refresh();
        }

        private void OnClipboardClick(Object sender, EventArgs e)
        {
            try
            {
                // A clipboard that can't be opened raises ExternalException, which is dropped; the
                // dialog stays open and nothing is copied.
                Clipboard.SetText(this.scriptEdit.Text);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
            }
        }

        private void OnOpenClick(Object sender, EventArgs e)
        {
            this.openRequestedText = this.scriptEdit.Text;
            // Setting DialogResult closes a modal dialog with OK, and the caller then reads
            // OpenRequestedText.
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && this.components != null) this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer-generated code

        private void InitializeComponent()
        {
            this.tableLabel = new LabelControl();
            this.tableEdit = new TextEdit();
            this.noteLabel = new LabelControl();
            this.scriptEdit = new MemoEdit();
            this.clipboardButton = new SimpleButton();
            this.openButton = new SimpleButton();
            this.closeButton = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.tableEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scriptEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLabel
            // 
            this.tableLabel.Location = new Point(12, 15);
            this.tableLabel.Name = "tableLabel";
            this.tableLabel.Size = new Size(30, 13);
            this.tableLabel.Text = "Table";
            // 
            // tableEdit
            // 
            this.tableEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableEdit.Location = new Point(60, 12);
            this.tableEdit.Name = "tableEdit";
            this.tableEdit.TabIndex = 0;
            this.tableEdit.Size = new Size(516, 20);
            this.tableEdit.EditValueChanged += this.OnTableChanged;
            // 
            // noteLabel
            // 
            this.noteLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.noteLabel.Location = new Point(12, 40);
            this.noteLabel.Name = "noteLabel";
            this.noteLabel.Size = new Size(564, 13);
            this.noteLabel.Text = "Each row of the script is one row to insert into the table.";
            // 
            // scriptEdit
            // 
            this.scriptEdit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.scriptEdit.Location = new Point(12, 60);
            this.scriptEdit.Name = "scriptEdit";
            this.scriptEdit.TabIndex = 1;
            this.scriptEdit.Properties.Appearance.Font = new Font("Consolas", 9.5f);
            this.scriptEdit.Properties.Appearance.Options.UseFont = true;
            this.scriptEdit.Properties.ReadOnly = true;
            this.scriptEdit.Properties.ScrollBars = ScrollBars.Both;
            this.scriptEdit.Properties.WordWrap = false;
            this.scriptEdit.Size = new Size(564, 280);
            // 
            // clipboardButton
            // 
            this.clipboardButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.clipboardButton.Location = new Point(300, 352);
            this.clipboardButton.Name = "clipboardButton";
            this.clipboardButton.TabIndex = 2;
            this.clipboardButton.Size = new Size(80, 26);
            this.clipboardButton.Text = "Copy";
            this.clipboardButton.Click += this.OnClipboardClick;
            // 
            // openButton
            // 
            this.openButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.openButton.Location = new Point(386, 352);
            this.openButton.Name = "openButton";
            this.openButton.TabIndex = 3;
            this.openButton.Size = new Size(120, 26);
            this.openButton.Text = "New SQL Script";
            this.openButton.Click += this.OnOpenClick;
            // 
            // closeButton
            // 
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.closeButton.Location = new Point(512, 352);
            this.closeButton.Name = "closeButton";
            this.closeButton.TabIndex = 4;
            this.closeButton.Size = new Size(64, 26);
            this.closeButton.Text = "Close";
            // 
            // ScriptDialog
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(588, 390);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.clipboardButton);
            this.Controls.Add(this.scriptEdit);
            this.Controls.Add(this.noteLabel);
            this.Controls.Add(this.tableEdit);
            this.Controls.Add(this.tableLabel);
            this.MaximizeBox = true;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(460, 300);
            this.Name = "ScriptDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Generated script";
            ((System.ComponentModel.ISupportInitialize)(this.tableEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scriptEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
