using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using TalnoTo.App;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.Search.Tests
{
    /// <summary>A SQLite file with two tables, a view and a trigger, filled through the app's own database service.</summary>
    public sealed class SampleFile
    {
        public const string Schema = @"
CREATE TABLE parent (
    id INTEGER PRIMARY KEY,
    code TEXT NOT NULL,
    amount NUMERIC(10,2)
);
CREATE TABLE child (
    id INTEGER PRIMARY KEY,
    parent_id INTEGER REFERENCES parent(id),
    note TEXT
);
CREATE VIEW v_parent AS SELECT id, code FROM parent WHERE amount > 0;
CREATE TRIGGER trg_child_ins AFTER INSERT ON child BEGIN UPDATE parent SET amount = amount + 1 WHERE id = NEW.parent_id; END;";

        public SampleFile(bool create = true)
        {
            Path = System.IO.Path.Combine(StartedApp.NewTemp("search-db"), "sample.db");
            Connection = StartedApp.Connect(Path);
            if (!create) return;
            File.WriteAllBytes(Path, new byte[0]);   // an empty file is an empty database; the provider opens files, it does not make them
            UiThread.Wait(StartedApp.Search.Services.Database.ExecuteAsync(Connection, Schema));
        }

        public string Path { get; }

        public ConnectionRef Connection { get; }
    }

    /// <summary>
    /// The Search module as the program runs it: the shell opens its document on a SQLite
    /// connection, the host's metadata service loads the catalog, and the view searches it.
    /// </summary>
    public class SearchTests : IClassFixture<StartedApp>
    {
        public SearchTests(StartedApp app)
        {
        }

        private static void InShell(Action<ShellForm> body)
        {
            UiThread.Run(() =>
            {
                var shell = new ShellForm();
                shell.Show();
                UiThread.Pump(200);
                try
                {
                    body(shell);
                }
                finally
                {
                    shell.Close();
                    UiThread.Pump(200);
                }
            });
        }

        private static SearchDocument Open(ShellForm shell, ConnectionRef connection, bool waitReady = true)
        {
            var document = (SearchDocument)shell.OpenDocument(StartedApp.Search, new OpenRequest { Connection = connection });
            Assert.NotNull(document);
            if (waitReady)
                UiThread.Until(() => document.SearchView.IsReady, () => "the catalog (" + document.SearchView.State + ": " + document.SearchView.StateText + ")");
            return document;
        }

        /// <summary>Types into the search box and waits for the search its pause starts.</summary>
        private static void Type(SearchView view, string text)
        {
            SearchResults before = view.Results;
            view.TypeText(text);
            UiThread.Until(() => !ReferenceEquals(view.Results, before), "the search of '" + text + "'");
            UiThread.Until(() => !view.CodeRunning, "the code search");
        }

        private static T Field<T>(SearchView view, string name) =>
            (T)typeof(SearchView).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);

        /// <summary>The cells the results grid shows, row by row.</summary>
        private static List<string[]> GridCells(SearchView view)
        {
            var grid = Field<GridControl>(view, "results");
            return grid.Rows.Cast<DataGridViewRow>()
                .Select(row => row.Cells.Cast<DataGridViewCell>().Skip(1).Select(cell => Convert.ToString(cell.FormattedValue)).ToArray())
                .ToList();
        }

        private static string[] Names(SearchView view) => view.Rows.Select(r => r.Hit.Object.Name).ToArray();

        [Fact]
        public void TheShellOpensTheDocumentOnTheConnectionAndListsEveryObject()
        {
            InShell(shell =>
            {
                var file = new SampleFile();
                SearchView view = Open(shell, file.Connection).SearchView;

                Assert.Equal(new[] { "child", "parent", "v_parent", "trg_child_ins" }, Names(view));
                Assert.Equal(new[] { "Table", "Table", "View", "Trigger" }, GridCells(view).Select(c => c[1]));
                Assert.Equal("Listing 4 objects", view.SummaryText);
                Assert.Equal("sample · sample.db", view.StatusLine);
                Assert.Equal(new[] { "(all schemas)" }, view.SchemaTexts);   // SQLite objects carry no schema
                Assert.True(view.SearchScreenVisible);
            });
        }

        [Fact]
        public void TypingSearchesNamesAndColumnsAndTheDetailsShowTheMatchingColumn()
        {
            InShell(shell =>
            {
                SearchView view = Open(shell, new SampleFile().Connection).SearchView;

                Type(view, "parent");

                Assert.Equal(new[] { "child", "parent", "v_parent" }, Names(view));
                Assert.Equal(new[] { "child", "Table", "column", "parent_id" }, GridCells(view)[0]);
                Assert.Equal(new[] { "parent", "Table", "name", "parent" }, GridCells(view)[1]);
                Assert.Equal("sample · sample.db · 3 matches", view.StatusLine);

                view.SelectRow(0);
                Assert.Equal("child", view.DetailName);
                Assert.Equal(new[] { "Columns", "Script" }, view.DetailTabs);
                ColumnRow key = view.ColumnRowsShown.Single(c => c.Name == "parent_id");
                Assert.True(key.Matches);
                Assert.Equal("Yes", key.FKey);
                Assert.Equal(new[] { "Yes", "", "" }, view.ColumnRowsShown.Select(c => c.PKey));
            });
        }

        [Fact]
        public void CodeSearchFindsTextInDefinitionsAndTheScriptTabStepsThroughIt()
        {
            InShell(shell =>
            {
                SearchView view = Open(shell, new SampleFile().Connection).SearchView;
                view.SetSearchIn(false, false, false, true);

                Type(view, "amount");

                Assert.Equal(new[] { "v_parent", "trg_child_ins" }, Names(view));
                Assert.Equal(2, view.LastCodeSummary.Matched);
                Assert.Equal("line 1: CREATE VIEW v_parent AS SELECT id, code FROM parent WHERE amount > 0", view.Rows[0].MatchText);

                view.SelectRow(1);
                UiThread.Until(() => view.RawScriptText != null, "the trigger's definition");
                Assert.Equal(new[] { "Script" }, view.DetailTabs);
                Assert.StartsWith("CREATE TRIGGER trg_child_ins", view.ScriptText);
                Assert.Equal(2, view.ScriptHits.Count);
                Assert.Equal(0, view.ScriptHitIndex);
                view.StepMatch(1);
                Assert.Equal(1, view.ScriptHitIndex);
                Assert.Equal("Match 2 of 2 (F3 / Shift+F3)", view.HitsText);
                view.StepMatch(1);
                Assert.Equal(0, view.ScriptHitIndex);

                view.SelectRow(0);
                UiThread.Until(() => view.RawScriptText != null && view.DetailName == "v_parent", "the view's definition");
                view.ToggleFormat();
                Assert.True(view.ScriptFormatted);
                Assert.Equal("Original", view.FormatButtonText);
                Assert.NotEqual(view.RawScriptText, view.ScriptText);
                Assert.Equal(view.RawScriptText.Replace(" ", "").Replace("\n", ""), view.ScriptText.Replace(" ", "").Replace("\n", "").Replace("\r", ""));
                view.ToggleFormat();
                Assert.Equal(view.RawScriptText, view.ScriptText);
            });
        }

        [Fact]
        public void NavigatorActionsOnAHitCopyItsNameAndDeleteIt()
        {
            InShell(shell =>
            {
                var file = new SampleFile();
                SearchView view = Open(shell, file.Connection).SearchView;
                SearchHit child = view.Rows.Single(r => r.Hit.Object.Name == "child").Hit;
                Assert.Contains(view.MenuEntries(child), e => e.Action == NavAction.ShowInNavigator);

                Assert.True(view.ClickMenuEntry(child, NavAction.CopyName));
                Assert.Equal(StartedApp.Search.Services.Database.GetDialect(ConnectionType.Sqlite).QuoteName(child.Ref), view.LastCopied);

                view.DeleteDialogHook = dialog =>
                {
                    UiThread.Wait(dialog.PressDeleteAsync());
                    return dialog.DialogResult;
                };
                Assert.True(view.ClickMenuEntry(child, NavAction.DeleteObject));
                UiThread.Until(() => !Names(view).Contains("child"), "the list without the dropped table");

                Assert.Equal(new[] { "parent", "v_parent" }, Names(view));   // the trigger went with its table
                Assert.False(view.ClickMenuEntry(view.Rows[1].Hit, NavAction.EditInTableDesigner));   // not on a view's menu
            });
        }

        [Fact]
        public void TheSearchModeCommandsNarrowTheSearch()
        {
            InShell(shell =>
            {
                SearchDocument document = Open(shell, new SampleFile().Connection);
                var context = new CommandContext { Document = document, Services = StartedApp.Search.Services };
                string prefix = SearchModule.ModuleId + ".";

                Assert.True(StartedApp.CommandRunner.Execute(prefix + "ezsql.search.mode.table", context));
                Assert.Equal(SearchKind.Table, document.SearchView.SelectedKind);
                Assert.Equal(new[] { "child", "parent" }, Names(document.SearchView));

                Assert.True(StartedApp.CommandRunner.Execute(prefix + "ezsql.search.mode.view", context));
                Assert.Equal(new[] { "v_parent" }, Names(document.SearchView));

                Assert.True(StartedApp.CommandRunner.Execute(prefix + "ezsql.search.mode.code", context));
                Assert.Equal(SearchIn.Code, document.SearchView.SearchInFlags);
            });
        }

        [Fact]
        public void TheSearchIsSavedWithTheTabAndRestoredInANewDocument()
        {
            InShell(shell =>
            {
                var file = new SampleFile();
                SearchDocument first = Open(shell, file.Connection);
                first.SearchView.SetSearchIn(true, false, false, true);
                first.SearchView.SetMatch(true, false, false, true);
                first.SearchView.ChooseKind(SearchKind.View);
                first.SearchView.SetSearchText("a\\b\ncode = 1");
                byte[] state = first.SaveState();

                // As the shell restores a tab: the document is made, given its state, then activated.
                var second = (SearchDocument)StartedApp.Search.Module.CreateDocument(new OpenRequest { Connection = file.Connection });
                try
                {
                    second.RestoreState(state);
                    second.Activated();
                    SearchView view = second.SearchView;
                    UiThread.Until(() => view.IsReady && !view.SessionPending, "the restored search");

                    Assert.Equal("a\\b\ncode = 1", view.SearchText);
                    Assert.Equal(SearchIn.Name | SearchIn.Code, view.SearchInFlags);
                    Assert.True(view.MatchOptions.WholeWord);
                    Assert.True(view.RegexTick);
                    Assert.False(view.MatchOptions.MatchCase);
                    Assert.Equal(SearchKind.View, view.SelectedKind);
                }
                finally
                {
                    second.Dispose();
                }
            });
        }

        [Fact]
        public void AnInvalidRegularExpressionIsReportedInsteadOfResults()
        {
            InShell(shell =>
            {
                SearchView view = Open(shell, new SampleFile().Connection).SearchView;
                view.ClickRegexTick(true);

                Type(view, "par(ent");

                Assert.StartsWith("Invalid pattern: ", view.ErrorText);
                Assert.Empty(view.Rows);

                view.SetSearchIn(false, false, false, false);
                view.SearchNow();
                Assert.Equal("Tick at least one of Names, Columns, Parameters or Code.", view.SummaryText);
            });
        }

        [Fact]
        public void ACatalogThatCannotBeReadShowsWhyAndRetryLoadsItOnceItCan()
        {
            InShell(shell =>
            {
                var file = new SampleFile(create: false);
                SearchDocument document = Open(shell, file.Connection, waitReady: false);
                SearchView view = document.SearchView;
                UiThread.Until(() => view.State == SearchState.Failed, "the failed load");

                Assert.StartsWith("The catalog could not be read: ", view.StateText);
                Assert.Contains("does not exist", view.StateText);
                Assert.True(view.RetryVisible);
                Assert.False(view.SearchScreenVisible);

                File.WriteAllBytes(file.Path, new byte[0]);
                UiThread.Wait(StartedApp.Search.Services.Database.ExecuteAsync(file.Connection, SampleFile.Schema));
                Field<DevExpress.XtraEditors.SimpleButton>(view, "btnRetry").PerformClick();
                UiThread.Until(() => view.IsReady, "the catalog after retry");
                Assert.Equal(4, view.ResultCount);
            });
        }

        [Fact]
        public void WithoutAConnectionTheDocumentSaysSo()
        {
            UiThread.Run(() =>
            {
                IModuleDocument document = StartedApp.Search.Module.CreateDocument(new OpenRequest());
                try
                {
                    var view = ((SearchDocument)document).SearchView;
                    document.Activated();
                    Assert.Equal(SearchState.NoConnection, view.State);
                    Assert.Equal("No connection. Choose a connection to search its objects.", view.StateText);
                    Assert.Equal("No connection", document.StatusText);
                }
                finally
                {
                    document.Dispose();
                }
            });
        }

        [Fact]
        public void DetailRowsShowLengthsFormulasKeysAndParameterDirections()
        {
            var amount = new DbColumn { Name = "amount", NativeType = "decimal(10,2)", Precision = 10, Scale = 2, Ordinal = 2, IsNullable = true };
            var total = new DbColumn { Name = "total", NativeType = "decimal", Ordinal = 3, IsComputed = true };
            total.Properties["computed_expression"] = "amount * 2";
            var text = new DbColumn { Name = "text", NativeType = "nvarchar(max)", Length = -1, Ordinal = 1, IsPrimaryKey = true, IsNullable = false };
            var table = new DbTable { Name = "t" };
            table.Columns.AddRange(new[] { amount, total, text });
            var key = new DbConstraint { Type = ConstraintType.ForeignKey };
            key.Columns.Add("amount");
            table.Constraints.Add(key);

            List<ColumnRow> rows = DetailRows.Columns(table, new HashSet<string> { "total" });

            Assert.Equal(new[] { "text", "amount", "total" }, rows.Select(r => r.Name));
            Assert.Equal(new[] { "max", "10,2", "" }, rows.Select(r => r.Length));
            Assert.Equal(new[] { "", "", "amount * 2" }, rows.Select(r => r.Formula));
            Assert.Equal(new[] { "No", "Yes", "Yes" }, rows.Select(r => r.Nullable));
            Assert.Equal(new[] { "", "Yes", "" }, rows.Select(r => r.FKey));
            Assert.Equal(new[] { false, false, true }, rows.Select(r => r.Matches));

            var routine = new DbRoutine(ObjectKind.StoredProcedure) { Name = "r" };
            routine.Parameters.Add(new DbParameter { Name = "@b", Position = 2, Direction = ParameterMode.Out });
            routine.Parameters.Add(new DbParameter { Name = "@a", Position = 1, Direction = ParameterMode.In });
            Assert.Equal(new[] { "in", "out" }, DetailRows.Parameters(routine, null).Select(p => p.Direction));
        }

        [Fact]
        public void TheModuleSettingsReachTheView()
        {
            InShell(shell =>
            {
                SearchView view = Open(shell, new SampleFile().Connection).SearchView;
                ISettingsService settings = StartedApp.Search.Services.Settings;
                Assert.Equal(0.6f, view.WaitSeconds);
                try
                {
                    settings.Set(SearchSettings.WaitKey, 1500);
                    settings.Set(SearchSettings.SystemKey, true);
                    UiThread.Until(() => view.WaitSeconds == 1.5f && view.SystemTick, "the changed settings");
                }
                finally
                {
                    settings.Reset(SearchSettings.WaitKey);
                    settings.Reset(SearchSettings.SystemKey);
                }
            });
        }
    }
}
