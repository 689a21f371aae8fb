using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor.Formatting;

namespace Completion
{
    /// <summary>
    /// The formatting options window (the settings page's "Format options" button): keyword case, commas,
    /// indentation and the line-breaking choices, with a sample query formatted live as they change.
    /// OK saves them to the module's settings.
    /// </summary>
    internal static class WorkspaceManager
    {
        /// <summary>Seam for tests: receives the window instead of showing it.</summary>
        internal static Action<Form> ShowOverride;

        public static void Open(IHostServices services)
        {
            try
            {
                Form dialog = Build(services);
                if (ShowOverride != null) { ShowOverride(dialog); return; }
                using (dialog) dialog.ShowDialog(Form.ActiveForm);
            }
            catch (Exception ex)
            {
                try { services.Ui.ShowToast("The format options could not be opened: " + ex.Message); } catch (Exception) { }
            }
        }

        internal static Form Build(IHostServices services)
        {
            FormatSettings settings = FormatSettings.Load(services.Settings);
            var form = new Form { Text = "Format options", StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(820, 480), MinimizeBox = false, ShowInTaskbar = false };
            var keywordCase = Combo(SettingReader.KeywordCaseOptions, settings.KeywordCase);
            var commas = Combo(SettingReader.CommaOptions, settings.Commas);
            var indent = Combo(SettingReader.IndentOptions, settings.IndentStyle);
            var breakPerClause = new CheckBox { Text = "Each clause on its own line", Checked = settings.BreakPerClause, AutoSize = true };
            var joinOnOwnLine = new CheckBox { Text = "JOIN … ON on its own line", Checked = settings.JoinOnOwnLine, AutoSize = true };
            var keepBlank = new CheckBox { Text = "Keep blank lines", Checked = settings.KeepBlankLines, AutoSize = true };
            var compact = new CheckBox { Text = "Short lists on one line", Checked = settings.CompactLists, AutoSize = true };
            var maxItems = new NumericUpDown { Minimum = 1, Maximum = 50, Value = Math.Max(1, Math.Min(50, settings.CompactMaxItems)), Width = 70 };
            var maxChars = new NumericUpDown { Minimum = 10, Maximum = 500, Value = Math.Max(10, Math.Min(500, settings.CompactMaxChars)), Width = 70 };
            var generated = new CheckBox { Text = "Format generated scripts", Checked = settings.Generated, AutoSize = true };
            var sample = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
            sample.Items.AddRange(SampleQueries.Samples.Cast<object>().ToArray());
            var preview = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new Font(FontFamily.GenericMonospace, 9f) };

            var left = new TableLayoutPanel { Dock = DockStyle.Left, Width = 330, ColumnCount = 2, Padding = new Padding(8), AutoScroll = true };
            void Row(string label, Control control)
            {
                if (label == null) { left.Controls.Add(control); left.SetColumnSpan(control, 2); }
                else { left.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }); left.Controls.Add(control); }
            }
            Row("Keyword case", keywordCase);
            Row("Commas", commas);
            Row("Indentation", indent);
            Row(null, breakPerClause);
            Row(null, joinOnOwnLine);
            Row(null, keepBlank);
            Row(null, compact);
            Row("Items at most", maxItems);
            Row("Characters at most", maxChars);
            Row(null, generated);
            Row("Sample", sample);

            var right = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };
            preview.Dock = DockStyle.Fill;
            right.Controls.Add(preview);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8, 6, 8, 6) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.Controls.Add(right);
            form.Controls.Add(left);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;

            FormatSettings Current()
            {
                return new FormatSettings
                {
                    KeywordCase = (string)keywordCase.SelectedItem, Commas = (string)commas.SelectedItem, IndentStyle = (string)indent.SelectedItem,
                    BreakPerClause = breakPerClause.Checked, JoinOnOwnLine = joinOnOwnLine.Checked, KeepBlankLines = keepBlank.Checked,
                    CompactLists = compact.Checked, CompactMaxItems = (int)maxItems.Value, CompactMaxChars = (int)maxChars.Value, Generated = generated.Checked,
                };
            }
            void Refresh()
            {
                var query = sample.SelectedItem as SampleQueries.SampleQuery;
                if (query == null) { preview.Text = string.Empty; return; }
                SqlFormatResult result = SqlFormatter.Format(query.Sql, query.Dialect, Current().ToFormatOptions(null, "\r\n"));
                preview.Text = result.Text;
            }
            foreach (ComboBox combo in new[] { keywordCase, commas, indent, sample }) combo.SelectedIndexChanged += (s, e) => Refresh();
            foreach (CheckBox box in new[] { breakPerClause, joinOnOwnLine, keepBlank, compact, generated }) box.CheckedChanged += (s, e) => Refresh();
            maxItems.ValueChanged += (s, e) => Refresh();
            maxChars.ValueChanged += (s, e) => Refresh();
            if (sample.Items.Count > 0) sample.SelectedIndex = 0;
            form.FormClosing += (s, e) => { if (form.DialogResult == DialogResult.OK) Current().Save(services.Settings); };
            Refresh();
            return form;
        }

        private static ComboBox Combo(System.Collections.Generic.IList<string> items, string value)
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
            combo.Items.AddRange(items.Cast<object>().ToArray());
            int index = items.IndexOf(value);
            combo.SelectedIndex = index >= 0 ? index : 0;
            return combo;
        }
    }
}
