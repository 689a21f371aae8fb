using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using TalnoTo.Contracts;
using TalnoTo.History;
using TalnoTo.Models;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.QueryExecutor.Tests
{
    /// <summary>A SQLite file with a small customers table, and a project whose connection points at it.</summary>
    public sealed class SampleDatabase
    {
        public SampleDatabase(string name)
            : this(name, "CREATE TABLE customers (id INTEGER PRIMARY KEY, name TEXT NOT NULL, city TEXT, balance REAL);"
                + "INSERT INTO customers (name, city, balance) VALUES ('Ada', 'London', 12.5), ('Grace', 'New York', 40), ('Linus', 'Helsinki', NULL);")
        {
        }

        public SampleDatabase(string name, string schema)
        {
            File = Path.Combine(StartedApp.NewTemp("qe-db"), "sample.db");
            SQLitePCL.Batteries_V2.Init();
            using (var connection = new SqliteConnection("Data Source=" + File))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = schema;
                    command.ExecuteNonQuery();
                }
            }
            Connection = StartedApp.Connect(File, name);
        }

        public string File { get; }

        public ConnectionRef Connection { get; }
    }

    public partial class QueryWindowTests : IClassFixture<StartedApp>
    {
        private static IModule Module => StartedApp.Query.Module;

        private static QueryDocument Open(ConnectionRef connection, Dictionary<string, object> arguments = null)
        {
            var request = new OpenRequest { Connection = connection };
            if (arguments != null)
                foreach (var pair in arguments) request.Arguments[pair.Key] = pair.Value;
            return (QueryDocument)Module.CreateDocument(request);
        }

        /// <summary>Shows the window on a form, as the shell docks it.</summary>
        private static System.Windows.Forms.Form Show(QueryDocument document)
        {
            var form = new System.Windows.Forms.Form { Width = 900, Height = 700 };
            document.View.Dock = System.Windows.Forms.DockStyle.Fill;
            form.Controls.Add(document.View);
            form.Show();
            UiThread.Pump(200);
            return form;
        }

        /// <summary>Pumps until the window's run ended.</summary>
        private static RunOutcome WaitForRun(QueryDocument document, int seconds = 20)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                UiThread.Pump(50);
                if (!document.QueryView.IsLocked && document.QueryView.LastOutcome != null) return document.QueryView.LastOutcome;
            }
            throw new TimeoutException("The run did not end.");
        }

        [Fact]
        public void Run_ShowsTheRowsInAGridAndReportsTheStatement()
        {
            var db = new SampleDatabase("run");
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.Editor.Text = "SELECT name, city FROM customers ORDER BY id;";
                    document.QueryView.RequestRun();
                    RunOutcome outcome = WaitForRun(document);

                    Assert.Equal(RunStatus.Completed, outcome.Status);
                    Assert.Equal(new[] { 3 }, outcome.RowsPerSet);
                    ResultGrid grid = document.QueryView.ResultGrids.Single();
                    Assert.Equal(3, grid.RowCount);
                    Assert.Equal("Grace", grid.CellText(1, 0));
                    Assert.Contains(document.QueryView.MessageLines, line => line.StartsWith("Statement 1: 3 rows"));
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void Run_RecordsTheRunInTheProjectsHistory()
        {
            var db = new SampleDatabase("history");
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.Editor.Text = "SELECT COUNT(*) AS n FROM customers;";
                    document.QueryView.RequestRun();
                    WaitForRun(document);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
            string folder = StartedApp.Query.Services.Notes.GetProjectFolder(db.Connection.ProjectId);
            HistoryRecord record = HistoryStore.Open(folder).Records.Single();
            Assert.Equal("SELECT COUNT(*) AS n FROM customers;", record.Sql);
            Assert.Equal(SqlDialectIdentifiers.Sqlite, record.Engine);
            Assert.True(record.Success);
            Assert.Equal(1, record.GridCount);
            Assert.Equal(db.Connection.ConnectionName, record.ConnectionName);
        }

        [Fact]
        public void Run_AnErrorStopsTheScriptAndMarksItsLine()
        {
            var db = new SampleDatabase("error");
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.Editor.Text = "SELECT 1;\nSELECT nope FROM customers;\nSELECT 3;";
                    document.QueryView.RequestRun();
                    RunOutcome outcome = WaitForRun(document);

                    Assert.Equal(RunStatus.Failed, outcome.Status);
                    Assert.Contains("nope", outcome.ErrorMessage);
                    Assert.Equal(2, outcome.Statements.Count);
                    Assert.Equal(new[] { 1 }, document.QueryView.Editor.GetMarkerLines(EditorMarkerKind.Error));
                    Assert.Contains("nope", document.QueryView.AssistantLastError());
                    Assert.True(document.HasError);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void Stop_CancelsALongRunningStatement()
        {
            var db = new SampleDatabase("cancel");
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.Editor.Text = "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n) SELECT COUNT(*) FROM n;";
                    document.QueryView.RequestRun();
                    UiThread.Pump(500);
                    Assert.True(document.QueryView.StopEnabled);
                    document.QueryView.RequestStop();
                    RunOutcome outcome = WaitForRun(document);

                    Assert.Equal(RunStatus.Cancelled, outcome.Status);
                    Assert.False(document.QueryView.StopEnabled);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void OpenRequest_ScriptAndRunArgumentsFillTheEditorAndRunIt()
        {
            var db = new SampleDatabase("args");
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection, new Dictionary<string, object> { { "script", "SELECT name FROM customers WHERE city = 'Helsinki';" }, { "run", "true" } });
                var form = Show(document);
                try
                {
                    RunOutcome outcome = WaitForRun(document);
                    Assert.Equal(RunStatus.Completed, outcome.Status);
                    Assert.Equal("Linus", document.QueryView.ResultGrids.Single().CellText(0, 0));
                    Assert.False(document.IsDirty);
                    document.QueryView.Editor.Text = "SELECT 2;";
                    Assert.True(document.IsDirty);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void OpenRequest_OpenObjectWithTheScriptActionLoadsItsDefinition()
        {
            var db = new SampleDatabase("script");
            UiThread.Run(() =>
            {
                var target = new ObjectRef(ObjectKind.Table, null, "customers");
                QueryDocument document = Open(db.Connection, new Dictionary<string, object> { { "openObject", target }, { "openAction", "Script" }, { "line", "1" } });
                var form = Show(document);
                try
                {
                    for (int i = 0; i < 100 && !document.QueryView.Editor.Text.Contains("CREATE TABLE"); i++) UiThread.Pump(50);
                    Assert.Contains("CREATE TABLE", document.QueryView.Editor.Text);
                    Assert.Contains("customers", document.QueryView.Editor.Text);
                    Assert.False(document.IsDirty);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void ShowEstimatedPlan_ShowsTheProvidersPlan()
        {
            var db = new SampleDatabase("plan");
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.Editor.Text = "SELECT * FROM customers WHERE id = 2;";
                    document.QueryView.ShowEstimatedPlan();
                    for (int i = 0; i < 100 && document.QueryView.PlanText == null; i++) UiThread.Pump(50);
                    Assert.Contains("customers", document.QueryView.PlanText);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void Tool_EditorExecuteRunsTheScriptInAQueryWindowAndSumsItUp()
        {
            var db = new SampleDatabase("tool");
            ToolDescriptor tool = Module.GetTools().Single(t => t.Name == "editor.execute");
            var call = new ToolCall { ToolName = tool.Name, Arguments = { ["script"] = "SELECT name FROM customers ORDER BY id;", ["connectionId"] = db.Connection.ConnectionId.ToString() } };
            var context = new ToolContext { Services = StartedApp.Query.Services, MaxRows = 2, Cancellation = CancellationToken.None };
            ToolResult result = null;
            UiThread.Run(() =>
            {
                var shell = new TalnoTo.App.ShellForm();
                shell.Show();
                UiThread.Pump(300);
                try
                {
                    Task<ToolResult> pending = Task.Run(() => tool.Invoke(call, context));
                    for (int i = 0; i < 400 && !pending.IsCompleted; i++) UiThread.Pump(50);
                    result = pending.Result;
                }
                finally
                {
                    shell.Close();
                    UiThread.Pump(200);
                }
            });
            Assert.False(result.IsError, result.Text);
            Assert.Contains("\"status\":\"completed\"", result.Text);
            Assert.Contains("\"columns\":[\"name\"],\"rows\":3,\"capped\":false", result.Text);
            Assert.Contains("\"sample\":[[\"Ada\"],[\"Grace\"]]", result.Text);
            Newtonsoft.Json.Linq.JObject.Parse(result.Text);
        }

        [Fact]
        public void Autocomplete_OffersTheTablesAfterFromAndInsertsTheChosenOne()
        {
            var db = new SampleDatabase("complete");
            StartedApp.Query.Services.Metadata.EnsureLoadedAsync(db.Connection, MetadataScope.Database).Wait(20000);
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.Editor.Text = "SELECT * FROM cus";
                    document.QueryView.Editor.CaretPosition = document.QueryView.Editor.TextLength;
                    document.QueryView.TriggerAutocomplete();
                    UiThread.Pump(100);
                    Assert.Contains("customers", document.QueryView.PopupItems);
                    Assert.True(document.QueryView.ChoosePopupItem("customers"));
                    Assert.StartsWith("SELECT * FROM customers", document.QueryView.Editor.Text);

                    document.QueryView.Editor.Text = "SEL";
                    document.QueryView.Editor.CaretPosition = 3;
                    document.QueryView.TriggerAutocomplete();
                    UiThread.Pump(100);
                    Assert.Contains("SELECT", document.QueryView.PopupItems);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void Autocomplete_OpensOnItsOwnWhileTypingOnlyWhenTheOpeningSettingIsAutomatic()
        {
            var db = new SampleDatabase("typing");
            StartedApp.Query.Services.Metadata.EnsureLoadedAsync(db.Connection, MetadataScope.Database).Wait(20000);
            ISettingsService settings = StartedApp.Query.Services.Settings;
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                Action<string> type = typed =>
                {
                    foreach (char c in typed)
                    {
                        int end = document.QueryView.Editor.TextLength;
                        document.QueryView.Editor.Insert(end, c.ToString());
                        document.QueryView.Editor.CaretPosition = end + 1;
                    }
                };
                try
                {
                    document.QueryView.Editor.Text = "SELECT * FROM ";
                    document.QueryView.Editor.CaretPosition = document.QueryView.Editor.TextLength;
                    type("cus");
                    UiThread.Pump(400);
                    Assert.Empty(document.QueryView.PopupItems);

                    settings.Set("autocompleteOpening", "Automatic");
                    type("t");
                    UiThread.Until(() => document.QueryView.PopupItems.Contains("customers"), "the popup opened by typing");
                }
                finally
                {
                    settings.Set("autocompleteOpening", "Manual (Ctrl+Space)");
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void KeywordHelp_ShowsTheShippedHelpOfTheKeywordAtTheCaret()
        {
            var db = new SampleDatabase("help");
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.Editor.Text = "SELECT name FROM customers LIMIT 2;";
                    document.QueryView.Editor.CaretPosition = 2;
                    document.QueryView.ToggleHelpPanel();
                    UiThread.Pump(100);
                    Assert.Contains("Reads rows from tables or views.", document.QueryView.HelpText);

                    document.QueryView.Editor.CaretPosition = "SELECT name FROM customers LI".Length;
                    document.QueryView.ToggleHelpPanel();
                    document.QueryView.ToggleHelpPanel();
                    UiThread.Pump(100);
                    Assert.Contains("LIMIT n [OFFSET m]", document.QueryView.HelpText);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void Snippets_ANewSnippetFolderStartsWithTheStarterPack()
        {
            Environment.SetEnvironmentVariable("RENLEFEN_SNIPPET_ROOT", StartedApp.NewTemp("qe-starter"));
            Snippets.SnippetCatalog.Reset();
            var shortcuts = Snippets.SnippetCatalog.Service().List(SqlDialectIdentifiers.Sqlite, null).Select(s => s.Shortcut).ToList();
            Assert.Contains("sel", shortcuts);
            Snippets.Snippet select = Snippets.SnippetCatalog.Service().List(SqlDialectIdentifiers.MariaDb, null).Single(s => s.Shortcut == "sel");
            Assert.Equal("SELECT *\nFROM {cursor}\nLIMIT 100;", select.ScriptFor(SqlDialectIdentifiers.MariaDb).Replace("\r\n", "\n"));
        }

        [Fact]
        public void Snippets_AnOracleSnippetWrittenForSqlPlusOnlyServesOracle()
        {
            Environment.SetEnvironmentVariable("RENLEFEN_SNIPPET_ROOT", StartedApp.NewTemp("qe-sqlplus"));
            var snippet = new Snippets.Snippet { Name = "One row", Shortcut = "dual" };
            snippet.Languages.Add(new Snippets.SnippetLanguage { Id = "oracle", Script = string.Empty });
            snippet.Languages.Add(new Snippets.SnippetLanguage { Id = "sqlplus", Script = "SELECT 1 FROM dual;" });
            Snippets.SnippetCatalog.Service().Save(snippet, null);
            Snippets.SnippetCatalog.Reset();
            Snippets.Snippet saved = Snippets.SnippetCatalog.Service().List(SqlDialectIdentifiers.Oracle, null).Single(s => s.Shortcut == "dual");
            Assert.Equal("SELECT 1 FROM dual;", saved.ScriptFor(SqlDialectIdentifiers.Oracle));
        }

        [Fact]
        public void Snippets_TheChosenSnippetIsExpandedAtTheCursor()
        {
            var db = new SampleDatabase("snippets");
            Environment.SetEnvironmentVariable("RENLEFEN_SNIPPET_ROOT", StartedApp.NewTemp("qe-snippets"));
            var snippet = new Snippets.Snippet { Name = "Count rows", Shortcut = "cnt", Description = "Counts the rows of a table" };
            snippet.Languages.Add(new Snippets.SnippetLanguage { Id = "sqlite", Script = "SELECT COUNT(*) FROM {cursor};" });
            Snippets.SnippetCatalog.Service().Save(snippet, null);
            Snippets.SnippetCatalog.Reset();
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    document.QueryView.ShowSnippetList();
                    UiThread.Pump(100);
                    Assert.True(document.QueryView.ChoosePopupItem("cnt — Count rows"));
                    Assert.Equal("SELECT COUNT(*) FROM ;", document.QueryView.Editor.Text);
                    Assert.Equal("SELECT COUNT(*) FROM ".Length, document.QueryView.Editor.CaretPosition);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void Settings_TheSettingsPageListsTheQuerySettingsWithTheirHelp()
        {
            SettingsDefinition definition = Module.GetSettingsDefinition();
            SettingField rows = definition.Fields.Single(f => f.Key == "maxRowsInGrid");
            Assert.Equal(50000, rows.Default);
            Assert.Null(rows.Validate(0));
            Assert.NotNull(rows.Validate(50));
            Assert.Contains(definition.Fields, f => f.Key == "connectionLifetime" && f.Choices.Contains("Keep open while the tab is open"));
            Assert.All(definition.Fields.Where(f => f.Type != SettingFieldType.Button), f => Assert.False(string.IsNullOrWhiteSpace(f.Label), f.Key));
        }

        [Fact]
        public void OpenRequest_OpenObjectWithTheDescActionRunsTheColumnsQuery()
        {
            var db = new SampleDatabase("desc");
            UiThread.Run(() =>
            {
                var target = new ObjectRef(ObjectKind.Table, null, "customers");
                QueryDocument document = Open(db.Connection, new Dictionary<string, object> { { "openObject", target }, { "openAction", "Desc" } });
                var form = Show(document);
                try
                {
                    RunOutcome outcome = WaitForRun(document);
                    Assert.Equal(RunStatus.Completed, outcome.Status);
                    ResultGrid grid = document.QueryView.ResultGrids.Single();
                    Assert.Equal(4, grid.RowCount);
                    Assert.Equal("PRAGMA table_info(\"customers\");", document.QueryView.Editor.Text);
                    Assert.False(document.IsDirty);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void EditCommands_CommentCaseAndLineMovesChangeTheScript()
        {
            var db = new SampleDatabase("edit");
            UiThread.Run(() =>
            {
                QueryDocument document = Open(db.Connection);
                var form = Show(document);
                try
                {
                    QueryView view = document.QueryView;
                    view.Editor.Text = "select name\nfrom customers";
                    view.ChangeKeywordCase(true);
                    Assert.Equal("SELECT name\nFROM customers", view.Editor.Text);

                    view.Editor.Select(0, view.Editor.TextLength);
                    view.CommentSelection(true);
                    Assert.Equal("-- SELECT name\n-- FROM customers", view.Editor.Text);
                    view.CommentSelection(false);
                    Assert.Equal("SELECT name\nFROM customers", view.Editor.Text);

                    view.Editor.CaretPosition = view.Editor.GetLineStart(1);
                    view.MoveLine(true);
                    Assert.Equal("FROM customers\nSELECT name", view.Editor.Text);
                    view.DuplicateLine();
                    Assert.Equal(3, view.Editor.LineCount);
                }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void SessionState_ARestoredWindowHasTheTextAndCaretItWasSavedWith()
        {
            var db = new SampleDatabase("state");
            UiThread.Run(() =>
            {
                QueryDocument first = Open(db.Connection);
                QueryDocument second = Open(db.Connection);
                try
                {
                    first.QueryView.Editor.Text = "SELECT 1;\nSELECT 2;";
                    first.QueryView.Editor.CaretPosition = 12;
                    byte[] state = first.SaveState();

                    second.RestoreState(state);
                    Assert.Equal("SELECT 1;\nSELECT 2;", second.QueryView.Editor.Text);
                    Assert.Equal(12, second.QueryView.Editor.CaretPosition);
                    second.RestoreState(new byte[] { 1, 2, 3 });
                    Assert.Equal("SELECT 1;\nSELECT 2;", second.QueryView.Editor.Text);
                }
                finally
                {
                    first.Dispose();
                    second.Dispose();
                }
            });
        }
    }
}
