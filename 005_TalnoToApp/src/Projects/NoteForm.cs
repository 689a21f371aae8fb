/*
 * A dialog for creating or editing a note: the caller passes an existing note or null, shows the
 * form, and reads NoteTitle, Type and NoteText back after OK. OK closes the dialog only when
 * NotesEditSession.Validate accepts the title and text; otherwise the returned message stays in
 * the red error label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    public class NoteForm : XtraForm
    {
        private IContainer components = null;
        private LabelControl lblTitle;
        private TextEdit txtTitle;
        private LabelControl lblType;
        private ComboBoxEdit cboType;
        private LabelControl lblText;
        private MemoEdit txtText;
        private LabelControl lblError;
        private SimpleButton btnOK;
        private SimpleButton btnCancel;

        public NoteForm()
        {
            InitializeComponent();
            // Starting on index 0 means Type yields the first item even if the user never touches
            // the combo.
            cboType.SelectedIndex = 0;
        }

        public NoteForm(Note note) : this()
        {
            // A null note means a new one: only the caption changes and the fields stay empty.
            if (note == null)
            {
                Text = StringTable.Lz();
                return;
            }

            Text = StringTable.lA();
            NoteTitle = note.Title;
            Type = note.Type;
            NoteText = note.Text;
        }

        public string NoteTitle
        {
            // Callers get the trimmed title, while ValidateInput checks the untrimmed box text.
            get { return txtTitle.Text.Trim(); }
            set { txtTitle.Text = value; }
        }

        public NoteType Type
        {
            // Math.Max turns an empty selection (-1) into 0; the index maps to NoteType by
            // position.
            get { return (NoteType)Math.Max(0, cboType.SelectedIndex); }
            set { cboType.SelectedIndex = (int)value; }
        }

        public string NoteText
        {
            get { return txtText.Text; }
            set { txtText.Text = value; }
        }

        internal string GetErrorText()
        {
            return lblError.Text;
        }

        internal bool ValidateInput()
        {
            // Validate yields null when the input is acceptable, otherwise the message to show.
            string error = NotesEditSession.Validate(txtTitle.Text, txtText.Text);
            lblError.Text = error ?? string.Empty;
            return error == null;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (ValidateInput())
            {
                // Setting DialogResult closes the modal form; on failure it stays open with the
                // error shown.
                base.DialogResult = DialogResult.OK;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new LabelControl();
            this.txtTitle = new TextEdit();
            this.lblType = new LabelControl();
            this.cboType = new ComboBoxEdit();
            this.lblText = new LabelControl();
            this.txtText = new MemoEdit();
            this.lblError = new LabelControl();
            this.btnOK = new SimpleButton();
            this.btnCancel = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.txtTitle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtText.Properties)).BeginInit();
            base.SuspendLayout();
            this.lblTitle.Location = new Point(16, 18);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = "Title:";
            this.txtTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtTitle.Location = new Point(100, 15);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Properties.MaxLength = NotesEditSession.MaxTitleLength;
            this.txtTitle.Size = new Size(404, 20);
            this.txtTitle.TabIndex = 0;
            this.lblType.Location = new Point(16, 50);
            this.lblType.Name = "lblType";
            this.lblType.Text = "Type:";
            this.cboType.Location = new Point(100, 47);
            this.cboType.Name = "cboType";
            this.cboType.Properties.Items.AddRange(new object[] { "Command", "Command Step", "SQL Script", "Other" });
            this.cboType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cboType.Size = new Size(160, 20);
            this.cboType.TabIndex = 1;
            this.lblText.Location = new Point(16, 82);
            this.lblText.Name = "lblText";
            this.lblText.Text = "Text:";
            this.txtText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtText.Location = new Point(100, 79);
            this.txtText.Name = "txtText";
            this.txtText.Size = new Size(404, 220);
            this.txtText.TabIndex = 2;
            this.lblError.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblError.Appearance.ForeColor = Color.FromArgb(204, 51, 51);
            this.lblError.Location = new Point(100, 308);
            this.lblError.Name = "lblError";
            this.lblError.Text = "";
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(348, 332);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(429, 332);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(520, 372);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.lblError);
            base.Controls.Add(this.txtText);
            base.Controls.Add(this.lblText);
            base.Controls.Add(this.cboType);
            base.Controls.Add(this.lblType);
            base.Controls.Add(this.txtTitle);
            base.Controls.Add(this.lblTitle);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "NoteForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Note";
            ((System.ComponentModel.ISupportInitialize)(this.txtTitle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtText.Properties)).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
