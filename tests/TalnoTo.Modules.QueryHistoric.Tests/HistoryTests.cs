using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;
using TalnoTo.App;
using TalnoTo.Contracts;
using TalnoTo.History;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.QueryHistoric.Tests
{
    /// <summary>
    /// A project with a SQLite connection whose runs are recorded as the query window (018) records
    /// them: HistoryStore.Open(the project's notes folder).Append(record, sets).
    /// </summary>
    public sealed class RecordedProject
    {
        public RecordedProject(string name)
        {
            string file = Path.Combine(StartedApp.NewTemp("history-db"), "sample.db");
            File.WriteAllBytes(file, new byte[0]);
            Connection = StartedApp.Connect(file, name);
            Folder = StartedApp.History.Services.Notes.GetProjectFolder(Connection.ProjectId);
        }

        public ConnectionRef Connection { get; }

        public string Folder { get; }

        public HistoryRecord Record(string sql, long ms, bool ok, DataTable set = null, string runBy = "user", string error = null)
        {
            DateTime end = DateTime.UtcNow;
            var record = new HistoryRecord
            {
                ProjectId = Connection.ProjectId.ToString(),
                ProjectName = Connection.ProjectName,
                ConnectionId = Connection.ConnectionId.ToString(),
                ConnectionName = Connection.ConnectionName,
                Engine = SqlDialectIdentifiers.Sqlite,
                Environment = Connection.Environment.ToString(),
                Database = Connection.DatabaseName,
                Tab = "Query 1",
                RunBy = runBy,
                StartUtc = end.AddMilliseconds(-ms),
                EndUtc = end,
                DurationMs = ms,
                Status = ok ? "Completed" : "Failed",
                Success = ok,
                GridCount = set == null ? 0 : 1,
                StatementCount = 1,
                Sql = sql,
                Pc = Environment.MachineName,
                User = Environment.UserName,
            };
            if (error != null)
                record.Errors.Add(new ErrorEntry { Line = 1, Message = error });
            var sets = new List<ResultSetInput>();
            if (set != null)
                sets.Add(new ResultSetInput { Name = set.TableName, Table = set });
            return HistoryStore.Open(Folder).Append(record, sets);
        }
    }

    public class HistoryTests : IClassFixture<StartedApp>
    {
        private static ShellForm OpenShell()
        {
            var shell = new ShellForm();
            shell.Show();
            UiThread.Pump(300);
            return shell;
        }

        /// <summary>Opens the history document as the shell does, on the project of <paramref name="project"/>.</summary>
        private static HistoryView Open(ShellForm shell, RecordedProject project)
        {
            var info = StartedApp.History;
            Assert.True(info.State == TalnoTo.App.Modules.ModuleState.Loaded, info.State + " " + info.Error);
            var document = (QueryHistoricDocument)shell.OpenDocument(info, new OpenRequest());
            HistoryView view = document.HistoryView;
            document.Activated();
            UiThread.Until(() => view.ProjectName != null, "a project");
            view.ChooseProject(project.Connection.ProjectName);
            UiThread.Until(() => view.State == HistoryViewState.Ready && !view.QueryBusy, () => "the list (" + view.State + ": " + view.StateText + ")");
            return view;
        }

        private static void With(Action<ShellForm> test)
        {
            UiThread.Run(() =>
            {
                ShellForm shell = OpenShell();
                try { test(shell); }
                finally
                {
                    shell.Close();
                    UiThread.Pump(200);
                }
            });
        }

        private static DataTable Customers()
        {
            var table = new DataTable("customers");
            table.Columns.Add("id", typeof(long));
            table.Columns.Add("name", typeof(string));
            table.Rows.Add(1L, "Ada");
            table.Rows.Add(2L, "Bob, \"the builder\"");
            return table;
        }

        /// <summary>The module documents the shell has open (its private list of entries).</summary>
        private static List<IModuleDocument> OpenDocuments(ShellForm shell)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
            var entries = (System.Collections.IEnumerable)typeof(ShellForm).GetField("managed", flags).GetValue(shell);
            return entries.Cast<object>().Select(e => (IModuleDocument)e.GetType().GetField("Content", flags).GetValue(e)).Where(d => d != null).ToList();
        }

        private static IEnumerable<string> AllText(System.Windows.Forms.Control control)
        {
            yield return control.Text ?? string.Empty;
            foreach (System.Windows.Forms.Control child in control.Controls)
                foreach (string text in AllText(child))
                    yield return text;
        }

        [Fact]
        public void TheDocumentListsTheRecordedRunsAndShowsTheSqlInTheEditor()
        {
            With(shell =>
            {
                var project = new RecordedProject("list");
                project.Record("SELECT * FROM customers;", 40, true, Customers());
                project.Record("-- Name: broken\nSELECT * FROM nowhere;", 5, false, error: "no such table: nowhere");

                HistoryView view = Open(shell, project);

                Assert.Equal(2, view.RowCount);
                Assert.Equal(new[] { "broken", "SELECT * FROM customers;" }, view.Items.Select(i => i.Name));
                Assert.Equal("sqlite", view.Items[0].Engine);

                view.SelectRow(view.Items.ToList().FindIndex(i => i.Name == "broken"));
                UiThread.Pump(100);
                Assert.True(view.ScriptUsesEditor);
                Assert.Equal("-- Name: broken\nSELECT * FROM nowhere;", view.ScriptText.Replace("\r\n", "\n"));
                Assert.Equal("Errors (1)", view.ErrorsHeaderText);
                Assert.Equal("no such table: nowhere", view.ErrorRows.Single().Message);
                Assert.Equal("Run again on list", view.RerunButtonText);
                Assert.False(view.SavedResultsButtonEnabled);
            });
        }

        [Fact]
        public void SearchAndTheStatusFacetNarrowTheListAndNoMatchOffersToClear()
        {
            With(shell =>
            {
                var project = new RecordedProject("filter");
                project.Record("SELECT 1;", 3, true);
                project.Record("SELECT name FROM customers;", 7, true);
                project.Record("DELETE FROM customers;", 9, false, error: "constraint failed");

                HistoryView view = Open(shell, project);
                Assert.Equal(3, view.RowCount);

                view.SetSearchText("customers");
                UiThread.Until(() => !view.QueryBusy, "the search");
                Assert.Equal(2, view.RowCount);
                Assert.Contains("3 runs", view.CountText);
                Assert.Contains("2 matching", view.CountText);

                HistoryFilterState filter = view.FilterState;
                filter.Status = "Failed";
                view.ApplyFilterState(filter);
                UiThread.Until(() => !view.QueryBusy, "the status filter");
                Assert.Equal(new[] { "DELETE FROM customers;" }, view.Items.Select(i => i.Name));

                view.SetSearchText("no run has this text");
                UiThread.Until(() => !view.QueryBusy, "the empty search");
                Assert.Equal(HistoryViewState.NoMatch, view.State);
                Assert.Equal("Clear filters", view.StateButtonText);

                view.ClearFilters();
                UiThread.Until(() => !view.QueryBusy, "the cleared filters");
                Assert.Equal(3, view.RowCount);
            });
        }

        [Fact]
        public void ARunRecordedWhileTheViewIsOpenShowsUp()
        {
            With(shell =>
            {
                var project = new RecordedProject("live");
                project.Record("SELECT 1;", 3, true);
                HistoryView view = Open(shell, project);
                Assert.Equal(1, view.RowCount);

                project.Record("SELECT 2;", 3, true);
                UiThread.Until(() => view.RowCount == 2 && !view.QueryBusy, () => "the new run (" + view.RowCount + ")");
            });
        }

        [Fact]
        public void TheSavedSessionKeepsTheFilterWithLineBreaksAndSeparators()
        {
            With(shell =>
            {
                var project = new RecordedProject("session");
                project.Record("SELECT 'a=b%0A';", 3, true);
                HistoryView view = Open(shell, project);
                view.SetSearchText("a=b%0A\nx");
                UiThread.Until(() => !view.QueryBusy, "the search");
                byte[] state = view.SaveSession();

                var info = StartedApp.History;
                var restored = (QueryHistoricDocument)shell.OpenDocument(info, new OpenRequest());
                restored.RestoreState(state);
                restored.Activated();
                UiThread.Until(() => restored.HistoryView.State == HistoryViewState.Ready || restored.HistoryView.State == HistoryViewState.NoMatch, "the restored view");
                UiThread.Until(() => !restored.HistoryView.QueryBusy, "the restored query");
                Assert.Equal("session", restored.HistoryView.ProjectName.Replace(" project", string.Empty));
                Assert.Equal("a=b%0A\nx", restored.HistoryView.FilterState.Text);
            });
        }

        [Fact]
        public void TheSummaryListsTheSlowestRunsAndTheMostRerunQueries()
        {
            With(shell =>
            {
                var project = new RecordedProject("summary");
                project.Record("SELECT * FROM big;", 900, true);
                project.Record("SELECT 1;", 2, true);
                project.Record("SELECT 1;", 4, false, error: "busy");

                HistoryView view = Open(shell, project);
                view.ShowSummary();
                UiThread.Until(() => view.SummariesShown > 0, "the summary");

                SummaryPanel summary = view.Summary;
                Assert.Equal("3 runs", summary.TotalText);
                Assert.StartsWith("1 failed (33", summary.FailedText);
                Assert.Equal("SELECT * FROM big;", summary.SlowestRows[0].Name);
                Assert.Equal(900, summary.SlowestRows[0].Ms);
                Assert.Equal(2, summary.RerunRows.Single(r => r.Name == "SELECT 1;").Runs);
                Assert.Equal(6, summary.RerunRows.Single(r => r.Name == "SELECT 1;").TotalMs);
            });
        }

        [Fact]
        public void SavedResultsExportToExcelAndCsv()
        {
            With(shell =>
            {
                var project = new RecordedProject("export");
                project.Record("SELECT * FROM customers;", 40, true, Customers());
                HistoryView view = Open(shell, project);
                view.SelectRow(0);
                UiThread.Pump(100);
                Assert.Equal("Saved results (1)", view.SavedResultsButtonText);

                string folder = StartedApp.NewTemp("history-export");
                using (SavedResultsDialog dialog = view.CreateSavedResultsDialog())
                {
                    dialog.WarningPrompt = () => true;
                    dialog.FilePrompt = (name, extension) => Path.Combine(folder, name + (name.EndsWith(extension) ? string.Empty : extension));
                    dialog.Show();
                    dialog.WaitLoaded();
                    Assert.Equal("Bob, \"the builder\"", dialog.GridCell(0, 1, 1));

                    dialog.ExportThis(SavedExportFormat.Excel);
                    dialog.WaitExport();
                    string workbook = dialog.LastExportFiles.Single();
                    using (var book = new XLWorkbook(workbook))
                    {
                        var sheet = book.Worksheets.First();
                        Assert.Equal("name", sheet.Cell(1, 2).GetString());
                        Assert.Equal("Bob, \"the builder\"", sheet.Cell(3, 2).GetString());
                    }

                    dialog.ExportThis(SavedExportFormat.Csv);
                    dialog.WaitExport();
                    string csv = dialog.LastExportFiles.Single();
                    Assert.Equal(".csv", Path.GetExtension(csv));
                    Assert.Equal(new[] { "id,name", "1,Ada", "2,\"Bob, \"\"the builder\"\"\"" }, File.ReadAllLines(csv, Encoding.UTF8));
                    dialog.Close();
                }
            });
        }

        [Fact]
        public void DeletingThroughManageHistoryEmptiesTheProjectsHistory()
        {
            With(shell =>
            {
                var project = new RecordedProject("delete");
                project.Record("SELECT 1;", 3, true);
                project.Record("SELECT 2;", 3, true);
                HistoryView view = Open(shell, project);

                using (ManageHistoryDialog dialog = view.CreateManageDialog())
                {
                    dialog.Show();
                    UiThread.Until(() => dialog.Ready, "the scan of the projects");
                    Assert.True(dialog.ChooseProject(project.Connection.ProjectName));
                    dialog.ChooseEverything();
                    UiThread.Until(() => dialog.WouldDelete == 2, () => "the count (" + dialog.WouldDelete + ")");
                    dialog.Confirm = question => true;
                    dialog.DeleteNow();
                    UiThread.Until(() => HistoryStore.Open(project.Folder).Count == 0, "the deletion");
                    dialog.Close();
                }
                UiThread.Until(() => view.RowCount == 0 && view.State == HistoryViewState.Empty, () => "the emptied list (" + view.State + ")");
            });
        }

        [Fact]
        public void RunAgainOpensTheSqlInAQueryWindowOnItsConnection()
        {
            With(shell =>
            {
                var project = new RecordedProject("rerun");
                project.Record("SELECT 42 AS answer;", 3, true);
                HistoryView view = Open(shell, project);
                view.SelectRow(0);
                UiThread.Pump(100);

                Func<IModuleDocument> opened = () => OpenDocuments(shell).FirstOrDefault(d => d.GetType().Name == "QueryDocument");
                Assert.Null(opened());
                var executor = StartedApp.ModuleManager.EnsureLoaded(HistoryView.QueryExecutorId);
                Assert.True(executor.State == TalnoTo.App.Modules.ModuleState.Loaded, executor.State + " " + executor.Error);
                view.Rerun();
                UiThread.Until(() => opened() != null, "the query window");
                UiThread.Pump(300);
                IModuleDocument query = opened();
                Assert.Equal(project.Connection.ConnectionId, query.Connection.ConnectionId);
                Assert.Contains(AllText(query.View), t => t.Contains("SELECT 42 AS answer;"));
            });
        }

        [Fact]
        public void AFailedRunOfTheQueryWindowJumpsToTheFailedStatementsLine()
        {
            With(shell =>
            {
                var project = new RecordedProject("jump");
                var request = new OpenRequest { Connection = project.Connection };
                request.Arguments["script"] = "SELECT 1;\n\nSELECT nope;";
                request.Arguments["run"] = "true";
                shell.OpenDocument(StartedApp.ModuleManager.EnsureLoaded(HistoryView.QueryExecutorId), request);
                UiThread.Until(() => HistoryStore.Open(project.Folder).Records.Count == 1, "the run's record");
                HistoryView view = Open(shell, project);
                view.SelectRow(0);
                view.ActivateError(0);
                Assert.Equal("SELECT nope;", view.ScriptSelection.TrimEnd());
            });
        }
    }
}
