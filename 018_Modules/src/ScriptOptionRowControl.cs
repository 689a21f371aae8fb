/*
 * Edits one ScriptOptionRow through a row of controls. Bind stores the row and fills the controls
 * while the binding flag is set, so the change handlers stay quiet. After that, a user edit, or a
 * call to Choose or TypeSpecific, goes through the same handlers: they write the choice caption or
 * the typed text back into the row, call RefreshEdit and raise RowChanged. Before the first Bind
 * the row is null, and the handlers and RefreshEdit do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>One row of script options: its column, its type, a group of three
    /// choices and, for an Insert script, a free-text value.</summary>
    public class ScriptOptionRowControl : XtraUserControl
    {
        /// <summary>Placeholder for the free-text slot of a value type.</summary>
        private const String sValuePrompt = "SQL text, e.g. 'No Value', 42, GETDATE(), DEFAULT";

        private ScriptOptionRow row;
        /// <summary>
        /// Picks which caption array, UpdateTexts or InsertTexts, maps indices 0, 1 and 2 to
        /// updateChoice, insertChoice and allChoice.
        /// </summary>
        private Boolean update;
        /// <summary>
        /// Used only to pass to ScriptChoices.RowNote for the value tooltip.
        /// </summary>
        private ConnectionType type;

        /// <summary>True while <see cref="Bind"/> fills the controls in — the
        /// check edits and the text box must not write back into the row or
        /// announce a change then.</summary>
        private Boolean binding;

        private IContainer components;
        private LabelControl columnLabel;
        private LabelControl typeLabel;
        private CheckEdit updateChoice;
        private CheckEdit insertChoice;
        private CheckEdit allChoice;
        private LabelControl specificLabel;
        private TextEdit specificEdit;
        private EventHandler rowChanged;

        /// <summary>A choice or the text the user typed changed.</summary>
        public event EventHandler RowChanged
        {
            add => rowChanged += value;
            remove => rowChanged -= value;
        }

        public ScriptOptionRowControl()
        {
            this.InitializeComponent();
        }

        /// <summary>The row this control edits.</summary>
        public ScriptOptionRow Row => this.row;

        /// <summary>Shows <paramref name="row"/> as it currently stands, for an
        /// Update (<paramref name="update"/> is true) or an Insert script.</summary>
        public void Bind(ScriptOptionRow row, Boolean update, ConnectionType type)
        {
            // Setting Checked and Text below fires CheckedChanged and EditValueChanged; the flag
            // keeps those handlers from writing the row back or raising RowChanged, and the
            // finally block clears it even if a step throws.
            this.binding = true;
            try
            {
                this.row = row;
                this.update = update;
                this.type = type;

                // Replaces the designer captions, so the choice strings always come from the array
                // that matches the script kind.
                String[] texts = update ? ScriptChoices.UpdateTexts : ScriptChoices.InsertTexts;
                this.updateChoice.Properties.Caption = texts[0];
                this.insertChoice.Properties.Caption = texts[1];
                this.allChoice.Properties.Caption = texts[2];

                this.columnLabel.Text = row.Column;
                this.columnLabel.ToolTip = row.Column;
                this.typeLabel.Text = row.Type;
                this.typeLabel.ToolTip = String.IsNullOrEmpty(row.Note) ? row.Type : row.Type + "\n" + row.Note + StringTable.Text244();

                Boolean forInsert = !update;
                // The value label and box appear only for an Insert script.
                this.specificLabel.Visible = this.specificEdit.Visible = forInsert;
                this.specificEdit.Text = row.Specific ?? String.Empty;

                // IndexOf gives -1 when row.Choice is not in the array, which leaves all three
                // choices unchecked. If it equals texts[2], only allChoice is checked.
                Int32 index = Array.IndexOf(texts, row.Choice);
                this.updateChoice.Checked = index == 0;
                this.insertChoice.Checked = index == 1;
                this.allChoice.Checked = index == 2;
            }
            finally
            {
                this.binding = false;
            }

            // Runs after binding is cleared, so the box's enabled state, prompt and tooltip match
            // the row as it now stands.
            this.RefreshEdit();
        }

        /// <summary>Sets the choice the row should show.</summary>
        public void Choose(String choice)
        {
            // A choice not in the array changes nothing. Checking a button fires OnChoiceChanged,
            // so the row is updated and RowChanged is raised just as for a click.
            Int32 index = Array.IndexOf(this.update ? ScriptChoices.UpdateTexts : ScriptChoices.InsertTexts, choice);
            if (index == 0) this.updateChoice.Checked = true;
            else if (index == 1) this.insertChoice.Checked = true;
            else if (index == 2) this.allChoice.Checked = true;
        }

        /// <summary>Puts the input focus on the row's radio button for
        /// <paramref name="choice"/>.</summary>
        public void FocusChoice(String choice)
        {
            Int32 index = Array.IndexOf(this.update ? ScriptChoices.UpdateTexts : ScriptChoices.InsertTexts, choice);
            // An unknown choice (-1) falls through to allChoice.
            CheckEdit button = index == 1 ? this.insertChoice : index == 0 ? this.updateChoice : this.allChoice;

            Form form = this.FindForm();
            if (form != null) form.ActiveControl = button;
            else button.Focus();
        }

        /// <summary>Writes the row's value <paramref name="text"/>.</summary>
        public void TypeSpecific(String text)
        {
            // Fires OnSpecificChanged, which stores the text in Row.Specific and raises
            // RowChanged, the same as typing it.
            this.specificEdit.Text = text;
        }

        /// <summary>True while the row takes a value.</summary>
        public Boolean SpecificEnabled => this.specificEdit.Visible && this.specificEdit.Enabled;

        /// <summary>The caption of the chosen choice, or null when none is.</summary>
        public String ChoiceShown
        {
            get
            {
                // Checked in index order; returns null when Bind found no match for the row's
                // choice.
                if (this.updateChoice.Checked) return this.updateChoice.Text;
                if (this.insertChoice.Checked) return this.insertChoice.Text;
                if (this.allChoice.Checked) return this.allChoice.Text;
                return null;
            }
        }

        /// <summary>True while the value box is shown.</summary>
        public Boolean SpecificVisible => this.specificEdit.Visible;

        /// <summary>The text shown while the value is empty.</summary>
        public String SpecificPrompt => this.specificEdit.Properties.NullValuePrompt;

        private void OnChoiceChanged(Object sender, EventArgs e)
        {
            // Ignores changes made during Bind and any change made before a row is bound.
            if (this.binding || this.row == null) return;
            CheckEdit edit = (CheckEdit)sender;
            if (!edit.Checked) return;   // speak only of the choice now made, once per change

            String[] texts = this.update ? ScriptChoices.UpdateTexts : ScriptChoices.InsertTexts;
            // The sender picks the index, and any sender other than the first two counts as the
            // third choice.
            this.row.Choice = edit == this.updateChoice ? texts[0] : edit == this.insertChoice ? texts[1] : texts[2];
            this.RefreshEdit();
            if (this.rowChanged != null) this.rowChanged(this, EventArgs.Empty);
        }

        private void OnSpecificChanged(Object sender, EventArgs e)
        {
            if (this.binding || this.row == null) return;
            // Stored as typed, without trimming; clearing the box stores an empty string, not
            // null.
            this.row.Specific = this.specificEdit.Text;
            this.RefreshEdit();
            if (this.rowChanged != null) this.rowChanged(this, EventArgs.Empty);
        }

        /// <summary>Enables the value box for an Insert row with the third choice,
        /// and updates its prompt and tooltip.</summary>
        private void RefreshEdit()
        {
            if (this.row == null) return;
            // Enabled only for an Insert row whose stored choice is exactly "Blank" (ordinal,
            // case-sensitive). Disabling the box does not clear Row.Specific.
            this.specificEdit.Enabled = !this.update && this.row.Choice == "Blank";
            // When ScriptChoices.RowProblem returns a message, the empty box shows it in place of
            // the default prompt.
            this.specificEdit.Properties.NullValuePrompt = ScriptChoices.RowProblem(this.update, this.row) ?? ScriptOptionRowControl.sValuePrompt;
            this.specificEdit.ToolTip = ScriptChoices.RowNote(this.update, this.type, this.row) ?? String.Empty;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && this.components != null) this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer-generated code

        /// <summary>
        /// The three radio-style check edits share RadioGroupIndex 1, so checking one clears the
        /// others. Their unchecked events return early in OnChoiceChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.columnLabel = new LabelControl();
            this.typeLabel = new LabelControl();
            this.updateChoice = new CheckEdit();
            this.insertChoice = new CheckEdit();
            this.allChoice = new CheckEdit();
            this.specificLabel = new LabelControl();
            this.specificEdit = new TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.updateChoice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.insertChoice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.allChoice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.specificEdit.Properties)).BeginInit();
            this.SuspendLayout();

            // columnLabel
            this.columnLabel.Appearance.Options.UseTextOptions = true;
            this.columnLabel.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.columnLabel.AutoSizeMode = LabelAutoSizeMode.None;
            this.columnLabel.Location = new Point(6, 6);
            this.columnLabel.Name = "columnLabel";
            this.columnLabel.Size = new Size(170, 16);
            this.columnLabel.Text = "Column";
            // typeLabel
            this.typeLabel.Appearance.ForeColor = SystemColors.GrayText;
            this.typeLabel.Appearance.Options.UseForeColor = true;
            this.typeLabel.Appearance.Options.UseTextOptions = true;
            this.typeLabel.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.typeLabel.AutoSizeMode = LabelAutoSizeMode.None;
            this.typeLabel.Location = new Point(180, 6);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new Size(110, 16);
            this.typeLabel.Text = "datetime2(7)";
            // updateChoice
            this.updateChoice.Location = new Point(296, 4);
            this.updateChoice.Name = "updateChoice";
            this.updateChoice.Properties.AutoWidth = false;
            this.updateChoice.Properties.Caption = "update";
            this.updateChoice.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.updateChoice.Properties.RadioGroupIndex = 1;
            this.updateChoice.Size = new Size(72, 20);
            this.updateChoice.TabStop = false;
            this.updateChoice.CheckedChanged += this.OnChoiceChanged;
            // insertChoice
            this.insertChoice.Location = new Point(370, 4);
            this.insertChoice.Name = "insertChoice";
            this.insertChoice.Properties.AutoWidth = false;
            this.insertChoice.Properties.Caption = "insert";
            this.insertChoice.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.insertChoice.Properties.RadioGroupIndex = 1;
            this.insertChoice.Size = new Size(92, 20);
            this.insertChoice.TabStop = false;
            this.insertChoice.CheckedChanged += this.OnChoiceChanged;
            // allChoice
            this.allChoice.Location = new Point(464, 4);
            this.allChoice.Name = "allChoice";
            this.allChoice.Properties.AutoWidth = false;
            this.allChoice.Properties.Caption = "Blank";
            this.allChoice.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.allChoice.Properties.RadioGroupIndex = 1;
            this.allChoice.Size = new Size(82, 20);
            this.allChoice.TabStop = false;
            this.allChoice.CheckedChanged += this.OnChoiceChanged;
            // specificLabel
            this.specificLabel.Location = new Point(556, 6);
            this.specificLabel.Name = "specificLabel";
            this.specificLabel.Size = new Size(44, 13);
            this.specificLabel.Text = "Value:";
            // specificEdit
            this.specificEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.specificEdit.Location = new Point(606, 3);
            this.specificEdit.Name = "specificEdit";
            this.specificEdit.Properties.NullValuePrompt = ScriptOptionRowControl.sValuePrompt;
            this.specificEdit.Properties.NullValuePromptShowForEmptyValue = true;
            this.specificEdit.Size = new Size(250, 20);
            this.specificEdit.EditValueChanged += this.OnSpecificChanged;
            // ScriptOptionRowControl
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.specificEdit);
            this.Controls.Add(this.specificLabel);
            this.Controls.Add(this.allChoice);
            this.Controls.Add(this.insertChoice);
            this.Controls.Add(this.updateChoice);
            this.Controls.Add(this.typeLabel);
            this.Controls.Add(this.columnLabel);
            this.Name = "ScriptOptionRowControl";
            this.Size = new Size(860, 28);
            ((System.ComponentModel.ISupportInitialize)(this.updateChoice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.insertChoice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.allChoice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.specificEdit.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
