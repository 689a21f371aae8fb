using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>
    /// The snippet manager: the snippets of the store on the left, the chosen one's name, shortcut, description
    /// and script per language on the right with its preview (<see cref="SnippetPreview"/>), with New, Save and
    /// Delete, the wizard that fills the script in (<see cref="SnippetWizardDialog"/>) and the file format's help
    /// (<see cref="SnippetSyntaxDialog"/>). A locked manager (a run is in progress in its query window) only shows.
    /// </summary>
    public class SnippetManagerDialog : Form
    {
        private readonly IHostServices host;
        private readonly QueryView owner;
        private readonly ConnectionRef connection;
        private readonly bool locked;
        private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly TextBox nameBox = new TextBox();
        private readonly TextBox shortcutBox = new TextBox();
        private readonly TextBox descriptionBox = new TextBox();
        private readonly ComboBox languageBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>The script, in the SQL editor with the snippet markers coloured (<see cref="SnippetMarkers"/>).</summary>
        private readonly IEditor scriptBox;
        private readonly CheckBox wizardBox = new CheckBox { Text = "Fill in with the wizard when inserted", AutoSize = true };
        private readonly TextBox previewBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) };
        private readonly Label problems = new Label { AutoSize = false, ForeColor = Color.Firebrick };
        private readonly Button saveButton = new Button { Text = "Save" };
        private readonly Button deleteButton = new Button { Text = "Delete" };
        private readonly Button newButton = new Button { Text = "New" };
        private readonly Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
        private readonly Button wizardButton = new Button { Text = "Wizard...", AutoSize = true };
        private readonly Button syntaxButton = new Button { Text = "Syntax...", AutoSize = true };

        private Snippet editing;
        private string editingFile;
        private string shownLanguage;

        public SnippetManagerDialog(IHostServices host, QueryView owner, ConnectionRef connection, bool locked, Snippet snippet)
        {
            this.host = host;
            this.owner = owner;
            this.connection = connection;
            this.locked = locked;
            Text = "Snippets";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(844, 590);
            MinimizeBox = false;
            ShowInTaskbar = false;
            CancelButton = closeButton;
            scriptBox = host.Editors.CreateEditor(SnippetLanguages.DialectOf(DialectLanguage));
            scriptBox.SetLexerMask(SnippetMarkers.MaskRanges);

            var left = new Panel { Dock = DockStyle.Left, Width = 240, Padding = new Padding(8) };
            left.Controls.Add(list);
            // Laid out at its first size, so that the anchors keep the controls in it as the dialog is resized.
            var right = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8), Size = new Size(ClientSize.Width - 240, ClientSize.Height - 40) };
            int y = 8;
            foreach (var pair in new[] { Tuple.Create("Name", (Control)nameBox), Tuple.Create("Shortcut", (Control)shortcutBox), Tuple.Create("Description", (Control)descriptionBox), Tuple.Create("Language", (Control)languageBox) })
            {
                right.Controls.Add(new Label { Text = pair.Item1, Left = 8, Top = y + 3, Width = 90 });
                pair.Item2.Left = 100;
                pair.Item2.Top = y;
                pair.Item2.Width = 480;
                pair.Item2.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                right.Controls.Add(pair.Item2);
                y += 30;
            }
            wizardBox.Location = new Point(100, y);
            right.Controls.Add(wizardBox);
            y += 26;
            scriptBox.Control.SetBounds(8, y, 572, 200);
            scriptBox.Control.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            right.Controls.Add(scriptBox.Control);
            right.Controls.Add(new Label { Text = "Preview", Left = 8, Top = y + 206, Width = 90, Anchor = AnchorStyles.Left | AnchorStyles.Bottom });
            previewBox.SetBounds(8, y + 226, 572, 110);
            previewBox.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            right.Controls.Add(previewBox);
            problems.SetBounds(8, y + 342, 572, 36);
            problems.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            right.Controls.Add(problems);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8, 6, 8, 6) };
            buttons.Controls.AddRange(new Control[] { closeButton, saveButton, deleteButton, newButton, wizardButton, syntaxButton });
            Controls.Add(right);
            Controls.Add(left);
            Controls.Add(buttons);

            languageBox.Items.AddRange(SnippetLanguages.Ids.Cast<object>().ToArray());
            list.SelectedIndexChanged += (s, e) => { if (list.SelectedItem is Snippet chosen) Show(chosen, Service.Store.FileOf(chosen)); };
            list.Format += (s, e) => { if (e.ListItem is Snippet item) e.Value = string.IsNullOrEmpty(item.Shortcut) ? item.Name : item.Shortcut + " — " + item.Name; };
            languageBox.SelectedIndexChanged += (s, e) => ShowLanguage((string)languageBox.SelectedItem);
            newButton.Click += (s, e) => Show(new Snippet { Name = "New snippet" }, null);
            saveButton.Click += (s, e) => SaveSnippet();
            deleteButton.Click += (s, e) => DeleteSnippet();
            wizardButton.Click += (s, e) => TryWizard();
            syntaxButton.Click += (s, e) => { using (var help = new SnippetSyntaxDialog()) help.ShowDialog(this); };
            // The editor reports a deletion before it is made: the preview is made after it.
            scriptBox.TextChanged += (s, e) => { if (IsHandleCreated) BeginInvoke(new Action(RefreshPreview)); else RefreshPreview(); };

            foreach (Control control in new Control[] { nameBox, shortcutBox, descriptionBox })
                if (control is TextBox box) box.ReadOnly = locked;
            scriptBox.ReadOnly = locked;
            saveButton.Enabled = deleteButton.Enabled = newButton.Enabled = wizardBox.Enabled = !locked;

            Reload();
            if (snippet != null)
            {
                Snippet stored = Service.Store.All.FirstOrDefault(s => string.Equals(s.Name, snippet.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(s.Shortcut, snippet.Shortcut, StringComparison.OrdinalIgnoreCase));
                if (stored != null) list.SelectedItem = stored;
                else Show(snippet.Clone(), null);
            }
            else if (list.Items.Count > 0)
            {
                list.SelectedIndex = 0;
            }
            else
            {
                Show(new Snippet { Name = "New snippet" }, null);
            }
        }

        private static SnippetService Service
        {
            get { return SnippetCatalog.Service(); }
        }

        private string DialectLanguage
        {
            get
            {
                if (connection == null) return SnippetLanguages.Ids[0];
                try { return SnippetLanguages.IdOf(host.Analysis.DialectIdOf(connection.Type)); }
                catch (Exception) { return SnippetLanguages.Ids[0]; }
            }
        }

        private void Reload()
        {
            list.BeginUpdate();
            list.Items.Clear();
            foreach (Snippet snippet in Service.Store.All) list.Items.Add(snippet);
            list.EndUpdate();
        }

        private void Show(Snippet snippet, string file)
        {
            KeepLanguage();
            editing = snippet;
            editingFile = file;
            nameBox.Text = snippet.Name;
            shortcutBox.Text = snippet.Shortcut;
            descriptionBox.Text = snippet.Description;
            wizardBox.Checked = snippet.UseWizard;
            problems.Text = string.Empty;
            string language = snippet.Languages.FirstOrDefault(l => string.Equals(l.Id, DialectLanguage, StringComparison.OrdinalIgnoreCase))?.Id
                ?? snippet.Languages.FirstOrDefault()?.Id ?? DialectLanguage;
            shownLanguage = null;
            int index = languageBox.Items.IndexOf(languageBox.Items.Cast<string>().FirstOrDefault(i => string.Equals(i, language, StringComparison.OrdinalIgnoreCase)) ?? SnippetLanguages.Ids[0]);
            languageBox.SelectedIndex = -1;
            languageBox.SelectedIndex = Math.Max(0, index);
            deleteButton.Enabled = !locked && file != null;
        }

        private void ShowLanguage(string language)
        {
            KeepLanguage();
            shownLanguage = language;
            scriptBox.DialectId = SnippetLanguages.DialectOf(language);
            scriptBox.Text = editing?.Languages.FirstOrDefault(l => string.Equals(l.Id, language, StringComparison.OrdinalIgnoreCase))?.Script ?? string.Empty;
        }

        /// <summary>Takes the script box into the language shown (an emptied one is dropped).</summary>
        private void KeepLanguage()
        {
            if (editing == null || shownLanguage == null) return;
            SnippetLanguage language = editing.Languages.FirstOrDefault(l => string.Equals(l.Id, shownLanguage, StringComparison.OrdinalIgnoreCase));
            string script = scriptBox.Text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            if (language == null && script.Length > 0) editing.Languages.Add(new SnippetLanguage { Id = shownLanguage, Script = script });
            else if (language != null && script.Length == 0) editing.Languages.Remove(language);
            else if (language != null) language.Script = script;
        }

        private void SaveSnippet()
        {
            if (editing == null || locked) return;
            KeepLanguage();
            editing.Name = nameBox.Text.Trim();
            editing.Shortcut = shortcutBox.Text.Trim();
            editing.Description = descriptionBox.Text.Trim();
            editing.UseWizard = wizardBox.Checked;
            SnippetProposal proposal = Service.Propose(editing, editingFile);
            if (!proposal.CanSave)
            {
                problems.Text = string.Join(Environment.NewLine, proposal.Errors);
                return;
            }
            try
            {
                editingFile = Service.Save(editing, editingFile);
            }
            catch (Exception ex)
            {
                problems.Text = ex.Message;
                return;
            }
            SnippetCatalog.Saved();
            problems.Text = string.Join(Environment.NewLine, proposal.Warnings);
            string savedFile = editingFile;
            Reload();
            Snippet saved = Service.Store.All.FirstOrDefault(s => string.Equals(Service.Store.FileOf(s), savedFile, StringComparison.OrdinalIgnoreCase));
            if (saved != null) list.SelectedItem = saved;
        }

        /// <summary>The loaded objects of the connection (none outside one): the preview's and the wizard's.</summary>
        private ISnippetObjectSource Objects
        {
            get
            {
                DatabaseSnapshot snapshot = null;
                try { snapshot = connection == null ? null : host.Metadata.GetLoaded(connection); } catch (Exception) { }
                return new SnapshotObjectSource(snapshot);
            }
        }

        private string ShownDialect
        {
            get { return SnippetLanguages.DialectOf(shownLanguage ?? DialectLanguage); }
        }

        /// <summary>Colours the script's markers and shows it expanded with sample objects for its slots (the caret
        /// mark where its cursor goes).</summary>
        private void RefreshPreview()
        {
            if (editing == null || IsDisposed) return;
            scriptBox.SetSemanticSpans(SnippetMarkers.Spans(scriptBox.Text));
            SnippetPreviewResult preview = SnippetPreview.Render(scriptBox.Text, ShownDialect, SnippetInputs.Create(editing, connection, ShownDialect, string.Empty, 0, string.Empty, null), Objects);
            previewBox.Text = preview.Text.Replace("\n", Environment.NewLine);
            problems.Text = string.Join(Environment.NewLine, preview.Warnings);
        }

        /// <summary>Fills the script shown in with the wizard; its expansion goes into the preview.</summary>
        private void TryWizard()
        {
            if (editing == null) return;
            var model = new SnippetWizardModel(SnippetTemplate.Parse(scriptBox.Text), SnippetInputs.Create(editing, connection, ShownDialect, string.Empty, 0, string.Empty, null), Objects);
            if (model.Count == 0)
            {
                problems.Text = "The script has no object or field for the wizard to ask for.";
                return;
            }
            using (var wizard = new SnippetWizardDialog(host, editing, model, ShownDialect))
            {
                if (wizard.ShowDialog(this) == DialogResult.OK && wizard.Result != null)
                    previewBox.Text = wizard.Result.Text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            }
        }

        private void DeleteSnippet()
        {
            if (editing == null || editingFile == null || locked) return;
            if (MessageBox.Show(this, "Delete the snippet '" + editing.Name + "'?", Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
            Service.Store.Delete(editingFile);
            SnippetCatalog.Saved();
            Reload();
            if (list.Items.Count > 0) list.SelectedIndex = 0;
            else Show(new Snippet { Name = "New snippet" }, null);
        }
    }
}
