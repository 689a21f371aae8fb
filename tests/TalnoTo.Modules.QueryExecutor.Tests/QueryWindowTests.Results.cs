using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using TalnoTo.Contracts;
using TalnoTo.History;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.QueryExecutor.Tests
{
    /// <summary>Export of the results, snippet fields and the snippet wizard, and saved results.</summary>
    public partial class QueryWindowTests
    {
        private static ISettingsService Settings => StartedApp.Query.Services.Settings;

        /// <summary>Presses the key in the editor's text view as the keyboard does.</summary>
        private static void Press(QueryView query, Keys key)
        {
            Control view = UiThread.Descendants(query.Editor.Control).OfType<RichTextBox>().First();
            view.GetType().GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { new KeyEventArgs(key) });
        }

        /// <summary>Calls one of the wizard's own test hooks (internal to the plug-in).</summary>
        private static object Call(object target, string method, params object[] arguments)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        /// <summary>Runs the script in a shown query window and hands the window to <paramref name="check"/>.</summary>
        private static void RunIn(SampleDatabase db, string sql, Action<QueryDocument> check)
        {
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.Editor.Text = sql;
                    document.QueryView.RequestRun();
                    WaitForRun(document);
                    check?.Invoke(document);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void Export_WritesAResultAsTheSettingsSayAndEachResultToTheFolder()
        {
            var db = new SampleDatabase("export");
            string folder = StartedApp.NewTemp("qe-export");
            var shells = new List<Form>();
            try
            {
                RunIn(db, "SELECT name, city FROM customers ORDER BY id;\nSELECT COUNT(*) AS n FROM customers;", document =>
                {
                    // The shell shows the toast that reports the export.
                    var shell = new TalnoTo.App.ShellForm();
                    shell.Show();
                    shells.Add(shell);
                    ResultGrid names = document.QueryView.ResultGrids[0];
                    Settings.Set("exportFormat", "CSV");
                    Settings.Set("exportSeparator", ";");
                    Settings.Set("exportWriteHeaders", false);
                    string csv = document.QueryView.ExportResult(names, Path.Combine(folder, "names.csv"));
                    Assert.Equal(new[] { "Ada;London", "Grace;New York", "Linus;Helsinki" }, File.ReadAllLines(csv));
                    Assert.Equal(2, document.QueryView.ExportAllResults(folder).Count(path => File.ReadAllLines(path).Length > 0));

                    Settings.Set("exportFormat", "Excel");
                    Settings.Set("exportWriteHeaders", true);
                    using (var book = new XLWorkbook(document.QueryView.ExportResult(names, Path.Combine(folder, "names.xlsx"))))
                    {
                        IXLWorksheet sheet = book.Worksheets.Single();
                        Assert.Equal("name", sheet.Cell(1, 1).GetString());
                        Assert.Equal("Helsinki", sheet.Cell(4, 2).GetString());
                    }
                });
            }
            finally
            {
                UiThread.Run(() => shells.ForEach(shell => shell.Close()));
                Settings.Set("exportFormat", "Excel");
                Settings.Set("exportSeparator", string.Empty);
                Settings.Set("exportWriteHeaders", true);
            }
        }

        [Fact]
        public void Snippets_TabMovesFromTheFirstFieldOfTheExpandedSnippetToTheNext()
        {
            var db = new SampleDatabase("fields");
            Environment.SetEnvironmentVariable("RENLEFEN_SNIPPET_ROOT", StartedApp.NewTemp("qe-fields"));
            var snippet = new Snippets.Snippet { Name = "Filtered rows", Shortcut = "wh" };
            snippet.Languages.Add(new Snippets.SnippetLanguage { Id = "sqlite", Script = "SELECT {text:columns=*} FROM customers WHERE {text:condition=1 = 1};" });
            Snippets.SnippetCatalog.Service().Save(snippet, null);
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    IEditor editor = document.QueryView.Editor;
                    editor.Text = "wh";
                    editor.CaretPosition = 2;
                    Press(document.QueryView, Keys.Tab);
                    Assert.Equal("SELECT * FROM customers WHERE 1 = 1;", editor.Text);
                    Assert.Equal("*", editor.SelectedText);
                    Press(document.QueryView, Keys.Tab);
                    Assert.Equal("1 = 1", editor.SelectedText);
                    Press(document.QueryView, Keys.Tab);
                    Assert.Null(document.QueryView.SnippetSession);
                    Assert.Equal(editor.TextLength, editor.CaretPosition);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void Snippets_ASnippetThatAsksForTheWizardIsFilledInByIt()
        {
            var db = new SampleDatabase("wizard");
            StartedApp.Query.Services.Metadata.EnsureLoadedAsync(db.Connection, MetadataScope.Database).Wait(20000);
            Environment.SetEnvironmentVariable("RENLEFEN_SNIPPET_ROOT", StartedApp.NewTemp("qe-wizard"));
            var snippet = new Snippets.Snippet { Name = "Chosen columns", Shortcut = "cols", UseWizard = true };
            snippet.Languages.Add(new Snippets.SnippetLanguage { Id = "sqlite", Script = "SELECT {cycle}{table:t.name}{separator}, {end-separator}{end-cycle} FROM {table:t};" });
            Snippets.SnippetCatalog.Service().Save(snippet, null);
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                var answer = new Timer { Interval = 100 };
                answer.Tick += (s, e) =>
                {
                    SnippetWizardDialog wizard = Application.OpenForms.OfType<SnippetWizardDialog>().FirstOrDefault();
                    if (wizard == null) return;
                    answer.Stop();
                    var objects = (List<string>)Call(wizard, "GetObjectNames");
                    Call(wizard, "ChooseObjectRow", objects.FindIndex(name => name.EndsWith("customers")));
                    Call(wizard, "SetColumnChecked", "id", false);
                    Call(wizard, "SetColumnChecked", "balance", false);
                    Call(wizard, "ClickNext");
                };
                try
                {
                    document.QueryView.Editor.Text = "cols";
                    document.QueryView.Editor.CaretPosition = 4;
                    answer.Start();
                    Press(document.QueryView, Keys.Tab);
                    Assert.Matches("^SELECT name, city FROM .*customers.*;$", document.QueryView.Editor.Text);
                }
                finally
                {
                    answer.Dispose();
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void History_WithSavingResultsSwitchedOnARunKeepsItsResultSets()
        {
            SettingField field = Module.GetSettingsDefinition().Fields.Single(f => f.Key == QuerySettings.SaveResultsDefaultKey);
            Assert.Equal(QuerySettings.GroupResults, field.Group);
            var db = new SampleDatabase("saved");
            Settings.Set(field.Key, true);
            try
            {
                RunIn(db, "SELECT name FROM customers ORDER BY id;", null);
            }
            finally
            {
                Settings.Set(field.Key, false);
            }
            HistoryStore store = HistoryStore.Open(StartedApp.Query.Services.Notes.GetProjectFolder(db.Connection.ProjectId));
            Assert.Equal("Linus", store.LoadResultSet(store.Records.Single(), 0).Table.Rows[2][0]);
        }
    }
}
