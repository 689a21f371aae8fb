/*
 * Builds a dialog that lists a table's columns as editable rows of script choices and decides
 * whether the script can be accepted. A table name, from the constructor or the name box, goes to
 * Load, which asks the supplied function for the table's rows and hint, binds one row control per
 * row and ends in Validate. Validate runs again after each row change, tick of the filter box or
 * edit of the name, and sets the OK button, the filter box's visibility and the red row hint from
 * the current rows. Row controls are kept across tables and only hidden, so later loads reuse
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// The dialog for creating an INSERT or UPDATE script: one row of choices per column of the table
    /// the user named.
    /// </summary>
    public class ScriptOptionsDialog : XtraForm
    {
        /// <summary>
        /// Row i is placed i * 28 pixels down, so the fourth row (i = 3) starts at 84.
        /// </summary>
        private const int RowHeight = 28;

        private readonly bool _update;
        private readonly ConnectionType _type;
        private readonly Func<string, ScriptTableContext> _contextFor;
        /// <summary>
        /// Replaced by each Load with a fresh copy of the context's rows; the row controls are
        /// bound to these objects, so their edits show up here for Validate.
        /// </summary>
        private List<ScriptOptionRow> _rows = new List<ScriptOptionRow>();
        /// <summary>
        /// Grows to the largest row count loaded so far; entries past the shown count are hidden,
        /// not removed.
        /// </summary>
        private readonly List<ScriptOptionRowControl> _rowControls = new List<ScriptOptionRowControl>();
        private string _loadedTable;
        /// <summary>
        /// How many leading row controls belong to the current table; RowControls and RowControl
        /// look only at these.
        /// </summary>
        private int _shownCount;

        private IContainer components = null;
        private LabelControl tableLabel;
        private TextEdit edTable;
        private LabelControl hintLabel;
        private LabelControl columnHeaderLabel;
        private LabelControl choiceHeaderLabel;
        private LabelControl valueHeaderLabel;
        private LabelControl insertHeaderLabel;
        private XtraScrollableControl contentPanel;
        private LabelControl rowHintLabel;
        private CheckEdit allColumnsBox;
        private SimpleButton okButton;
        private SimpleButton cancelButton;

        /// <summary>
        /// <paramref name="contextFor"/> reads the table's structure - its rows of choices and whether
        /// its key is known.
        /// </summary>
        public ScriptOptionsDialog(bool update, ConnectionType type, string table, Func<string, ScriptTableContext> contextFor)
        {
            InitializeComponent();
            _update = update;
            _type = type;
            _contextFor = contextFor;
            // Setting the name box below fires its change handler, which validates against the
            // still empty rows before Load fills them.
            Text = update ? "Create SQL Updates Script" : "Create SQL Inserts Script";
            insertHeaderLabel.Visible = !update;
            edTable.Text = table ?? string.Empty;
            Load(edTable.Text.Trim());
        }

        /// <summary>The table the user named, trimmed.</summary>
        public string TableName => edTable.Text.Trim();

        /// <summary>Types <paramref name="name"/> into the table box, as if the user had.</summary>
        public void TypeTable(string name)
        {
            edTable.Text = name;
            Checkpoint();
        }

        /// <summary>Puts the cursor into the table box.</summary>
        public void FocusTable()
        {
            ActiveControl = edTable;
        }

        /// <summary>Sets the table box's text without loading the table.</summary>
        public void EditTable(string name)
        {
            // Only the change handler runs, so Validate checks the new name against the rows of
            // the previously loaded table.
            edTable.Text = name;
        }

        public IList<ScriptOptionRow> Rows => _rows;
        /// <summary>
        /// Take skips hidden controls left from a larger earlier table, for example 5 controls with
        /// only 3 shown.
        /// </summary>
        public IList<ScriptOptionRowControl> RowControls => _rowControls.Take(_shownCount).ToList();

        /// <summary>Whether the box putting every column into the WHERE clause is shown and ticked.</summary>
        public bool AllColumnsInWhere => _update && !_rows.Any(r => r.Choice == ScriptChoices.AllColumns) && allColumnsBox.Checked;

        /// <summary>Sets the column's combo the way the user just picked it.</summary>
        public void Choose(string column, string choice)
        {
            RowControl(column).Choose(choice);
        }

        /// <summary>Types the column's specific value.</summary>
        public void TypeSpecific(string column, string text)
        {
            RowControl(column).TypeSpecific(text);
        }

        /// <summary>
        /// Matches the column name ignoring case, and First throws if no shown row has it.
        /// </summary>
        public ScriptOptionRowControl RowControl(string column)
        {
            return RowControls.First(r => string.Equals(r.Row.Column, column, StringComparison.OrdinalIgnoreCase));
        }

        public void TickAllColumns(bool value)
        {
            allColumnsBox.Checked = value;
        }

        public bool OkEnabled => okButton.Enabled;
        public string HintText => hintLabel.Text;
        public string RowHintText => rowHintLabel.Text;
        public bool AllColumnsBoxVisible => allColumnsBox.Visible;

        private void Load(string name)
        {
            _loadedTable = name;
            // An empty name never reaches the supplied function; a blank context gives no rows.
            ScriptTableContext context = name.Length == 0 ? new ScriptTableContext() : _contextFor(name);
            _rows = new List<ScriptOptionRow>(context.Rows ?? new ScriptOptionRow[0]);
            hintLabel.Text = ScriptChoices.Hint(_update, _type, context.KeyKnown);
            allColumnsBox.Checked = false;
            allColumnsBox.Visible = _update && !_rows.Any(r => r.Choice == ScriptChoices.AllColumns);

            contentPanel.SuspendLayout();
            SuspendLayout();
            var added = new List<ScriptOptionRowControl>();
            for (int i = 0; i < _rows.Count; i++)
            {
                ScriptOptionRowControl row;
                // Loading 5 columns creates 5 controls; a 3-column table then rebinds the first 3
                // and hides 2; a 7-column table rebinds all 5 and creates 2 more at 140 and 168
                // pixels.
                if (i < _rowControls.Count)
                {
                    row = _rowControls[i];
                }
                else
                {
                    row = new ScriptOptionRowControl
                    {
                        Location = new Point(contentPanel.AutoScrollPosition.X, i * RowHeight + contentPanel.AutoScrollPosition.Y),
                        Width = contentPanel.ClientSize.Width,
                        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
                    };
                    row.RowChanged += RowChanged;
                    _rowControls.Add(row);
                    added.Add(row);
                }
                row.Bind(_rows[i], _update, _type);
                row.Visible = true;
            }
            for (int i = _rows.Count; i < _rowControls.Count; i++)
            {
                _rowControls[i].Visible = false;
            }
            _shownCount = _rows.Count;

            // New controls are added in one batch while layout is suspended, then the panel lays
            // out once.
            contentPanel.Controls.AddRange(added.ToArray());
            contentPanel.ResumeLayout(true);
            ResumeLayout(false);
            Validate();
        }

        /// <summary>Loads the typed table unless it is the one already loaded.</summary>
        private void Checkpoint()
        {
            string name = edTable.Text.Trim();
            // The comparison is case-sensitive, so retyping the same name in another case reloads;
            // an emptied box keeps the old rows and Validate disables OK instead.
            if (name.Length > 0 && !string.Equals(name, _loadedTable, StringComparison.Ordinal))
            {
                Load(name);
            }
        }

        private void Validate()
        {
            bool haveTable = edTable.Text.Trim().Length > 0;
            if (_update)
            {
                // Re-evaluated here because a row's choice can change to or from all columns after
                // Load.
                allColumnsBox.Visible = !_rows.Any(r => r.Choice == ScriptChoices.AllColumns);
            }
            // The tick counts only while the box is visible, so a tick left from before a row
            // chose all columns is ignored.
            okButton.Enabled = haveTable
                && ScriptChoices.CanAccept(_update, _rows, allColumnsBox.Visible && allColumnsBox.Checked);

            ScriptOptionRow problem = _rows.FirstOrDefault(Problem);
            ScriptOptionRow note = problem == null ? _rows.FirstOrDefault(Notes) : null;
            // Priority: nothing without a table name, then the first row with a problem, then the
            // first row with a note, then for updates a prompt while OK is still disabled.
            rowHintLabel.Text = !haveTable ? string.Empty
                : problem != null ? problem.Column + "  " + ScriptChoices.RowProblem(_update, problem)
                : note != null ? note.Column + "  " + ScriptChoices.RowNote(_update, _type, note)
                : _update && !okButton.Enabled ? "Name a column to filter the UPDATE on."
                : string.Empty;
        }

        private bool Problem(ScriptOptionRow row) => ScriptChoices.RowProblem(_update, row) != null;
        private bool Notes(ScriptOptionRow row) => ScriptChoices.RowNote(_update, _type, row) != null;
        private void RowChanged(object sender, EventArgs e) => Validate();
        private void allColumnsBox_CheckedChanged(object sender, EventArgs e) => Validate();
        /// <summary>
        /// Validation is skipped while the supplied function is unset, which is only before the
        /// constructor assigns it.
        /// </summary>
        private void edTable_EditValueChanged(object sender, EventArgs e) { if (_contextFor != null) Validate(); }
        private void edTable_Validated(object sender, EventArgs e) => Checkpoint();

        /// <summary>
        /// Return is consumed only when it would load a different non-empty name; otherwise the key
        /// is left alone here.
        /// </summary>
        private void edTable_KeyDown(object sender, KeyEventArgs e)
        {
            string name = edTable.Text.Trim();
            if (e.KeyCode == Keys.Return && name.Length > 0 && !string.Equals(name, _loadedTable, StringComparison.Ordinal))
            {
                Checkpoint();
                e.Handled = true;
                e.SuppressKeyPress = true;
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

        /// <summary>
        /// Header labels sit above the scroll panel, which is anchored on all sides and grows with
        /// the dialog, while the row hint, filter box and buttons stay at the bottom; OK and Cancel
        /// close the dialog through their dialog results as the accept and cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            tableLabel = new LabelControl();
            edTable = new TextEdit();
            hintLabel = new LabelControl();
            columnHeaderLabel = new LabelControl();
            choiceHeaderLabel = new LabelControl();
            valueHeaderLabel = new LabelControl();
            insertHeaderLabel = new LabelControl();
            contentPanel = new XtraScrollableControl();
            rowHintLabel = new LabelControl();
            allColumnsBox = new CheckEdit();
            okButton = new SimpleButton();
            cancelButton = new SimpleButton();
            ((ISupportInitialize)edTable.Properties).BeginInit();
            ((ISupportInitialize)allColumnsBox.Properties).BeginInit();
            SuspendLayout();
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            tableLabel.Appearance.Font = new Font(StringTable.LoadString472(), 8.25F, FontStyle.Bold);
            tableLabel.Appearance.Options.UseFont = true;
            tableLabel.Location = new Point(12, 14);
            tableLabel.Name = "tableLabel";
            tableLabel.Size = new Size(30, 13);
            tableLabel.Text = StringTable.Text167();

            edTable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            edTable.Location = new Point(56, 10);
            edTable.Name = "edTable";
            edTable.TabIndex = 0;
            edTable.Properties.NullValuePrompt = "Table name";
            edTable.Properties.NullValuePromptShowForEmptyValue = true;
            edTable.Size = new Size(812, 20);
            edTable.EditValueChanged += edTable_EditValueChanged;
            edTable.KeyDown += edTable_KeyDown;
            edTable.Validated += edTable_Validated;

            hintLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            hintLabel.Appearance.Options.UseTextOptions = true;
            hintLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            hintLabel.AutoSizeMode = LabelAutoSizeMode.None;
            hintLabel.Location = new Point(12, 40);
            hintLabel.Name = StringTable.GetString1597();
            hintLabel.Size = new Size(856, 32);
            hintLabel.Text = StringTable.GetString904();

            columnHeaderLabel.Appearance.Font = new Font(StringTable.LoadString472(), 8.25F, FontStyle.Bold);
            columnHeaderLabel.Appearance.Options.UseFont = true;
            columnHeaderLabel.Location = new Point(18, 82);
            columnHeaderLabel.Name = "columnHeaderLabel";
            columnHeaderLabel.Size = new Size(40, 13);
            columnHeaderLabel.Text = StringTable.GetString881();

            choiceHeaderLabel.Appearance.Font = new Font(StringTable.LoadString472(), 8.25F, FontStyle.Bold);
            choiceHeaderLabel.Appearance.Options.UseFont = true;
            choiceHeaderLabel.Location = new Point(192, 82);
            choiceHeaderLabel.Name = "choiceHeaderLabel";
            choiceHeaderLabel.Size = new Size(24, 13);
            choiceHeaderLabel.Text = "Use";

            valueHeaderLabel.Appearance.Font = new Font(StringTable.LoadString472(), 8.25F, FontStyle.Bold);
            valueHeaderLabel.Appearance.Options.UseFont = true;
            valueHeaderLabel.Location = new Point(308, 82);
            valueHeaderLabel.Name = "valueHeaderLabel";
            valueHeaderLabel.Size = new Size(21, 13);
            valueHeaderLabel.Text = "Value";

            insertHeaderLabel.Appearance.Font = new Font(StringTable.LoadString472(), 8.25F, FontStyle.Bold);
            insertHeaderLabel.Appearance.Options.UseFont = true;
            insertHeaderLabel.Location = new Point(618, 82);
            insertHeaderLabel.Name = "insertHeaderLabel";
            insertHeaderLabel.Size = new Size(70, 13);
            insertHeaderLabel.Text = "Copy from";

            contentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            contentPanel.Location = new Point(12, 100);
            contentPanel.Name = "contentPanel";
            contentPanel.TabIndex = 1;
            contentPanel.Size = new Size(856, 380);

            rowHintLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rowHintLabel.Appearance.ForeColor = Color.Firebrick;
            rowHintLabel.Appearance.Options.UseForeColor = true;
            rowHintLabel.AutoSizeMode = LabelAutoSizeMode.None;
            rowHintLabel.Location = new Point(12, 488);
            rowHintLabel.Name = "rowHintLabel";
            rowHintLabel.Size = new Size(856, 16);
            rowHintLabel.Text = StringTable.GetString904();

            allColumnsBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            allColumnsBox.Location = new Point(12, 514);
            allColumnsBox.Name = "allColumnsBox";
            allColumnsBox.TabIndex = 2;
            allColumnsBox.Properties.Caption = "Filter on all columns";
            allColumnsBox.Size = new Size(380, 20);
            allColumnsBox.Visible = false;
            allColumnsBox.CheckedChanged += allColumnsBox_CheckedChanged;

            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(712, 512);
            okButton.Name = StringTable.Text185();
            okButton.TabIndex = 3;
            okButton.Size = new Size(75, 26);
            okButton.Text = StringTable.Text186();

            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(793, 512);
            cancelButton.Name = StringTable.Text187();
            cancelButton.TabIndex = 4;
            cancelButton.Size = new Size(75, 26);
            cancelButton.Text = StringTable.Text188();

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(880, 550);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(allColumnsBox);
            Controls.Add(rowHintLabel);
            Controls.Add(contentPanel);
            Controls.Add(insertHeaderLabel);
            Controls.Add(valueHeaderLabel);
            Controls.Add(choiceHeaderLabel);
            Controls.Add(columnHeaderLabel);
            Controls.Add(hintLabel);
            Controls.Add(edTable);
            Controls.Add(tableLabel);
            MaximizeBox = true;
            MinimizeBox = false;
            MinimumSize = new Size(760, 360);
            Name = "ScriptOptionsDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Create SQL Script";
            ((ISupportInitialize)edTable.Properties).EndInit();
            ((ISupportInitialize)allColumnsBox.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
