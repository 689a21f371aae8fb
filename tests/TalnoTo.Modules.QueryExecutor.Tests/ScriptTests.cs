using System;
using System.Linq;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.QueryExecutor.Tests
{
    /// <summary>The result grid's "Copy as INSERT/UPDATE/new-table script", through its dialogs.</summary>
    public class ScriptTests : IClassFixture<StartedApp>
    {
        /// <summary>Runs <paramref name="sql"/> in a query window, selects the first two rows and asks the grid for
        /// a script; <paramref name="options"/> answers the choices dialog (null: there is none) and the shown
        /// script is returned.</summary>
        private static string Script(string sql, Action<ResultGrid> ask, Action<ScriptOptionsDialog> options, Action<ScriptDialog> shown = null)
        {
            var db = new SampleDatabase("script");
            string script = null;
            UiThread.Run(() =>
            {
                var document = (QueryDocument)StartedApp.Query.Module.CreateDocument(new OpenRequest { Connection = db.Connection });
                var form = new Form { Width = 900, Height = 700 };
                document.View.Dock = DockStyle.Fill;
                form.Controls.Add(document.View);
                form.Show();
                var timer = new Timer { Interval = 50 };
                try
                {
                    document.QueryView.Editor.Text = sql;
                    document.QueryView.RequestRun();
                    UiThread.Until(() => !document.QueryView.IsLocked && document.QueryView.LastOutcome != null, "the run");
                    ResultGrid grid = document.QueryView.ResultGrids.Single();
                    grid.SelectCells(0, 1, 0, grid.ColumnCount - 1);
                    bool optionsAnswered = options == null;
                    timer.Tick += (s, e) =>
                    {
                        Form open = Application.OpenForms.Cast<Form>().LastOrDefault();
                        if (!optionsAnswered && open is ScriptOptionsDialog choices)
                        {
                            optionsAnswered = true;
                            options(choices);
                            if (choices.Visible) choices.Close();
                        }
                        else if (open is ScriptDialog dialog)
                        {
                            timer.Stop();
                            shown?.Invoke(dialog);
                            script = dialog.ScriptText;
                            dialog.Close();
                        }
                    };
                    timer.Start();
                    ask(grid);
                }
                finally
                {
                    timer.Dispose();
                    form.Close();
                    document.Dispose();
                }
            });
            return script;
        }

        private static void Accept(ScriptOptionsDialog dialog)
        {
            Assert.True(dialog.OkEnabled, dialog.RowHintText);
            ((IButtonControl)dialog.AcceptButton).PerformClick();
        }

        [Fact]
        public void CopyAsInsert_WritesOneInsertPerSelectedRow()
        {
            string script = Script("SELECT name, city FROM customers ORDER BY id;", grid => grid.RequestGenerate(false), dialog =>
            {
                dialog.TypeTable("customers");
                Assert.Equal(new[] { "Grid value", "Grid value" }, dialog.Rows.Select(r => r.Choice));
                Accept(dialog);
            });

            string[] lines = script.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("INSERT INTO customers (", lines[0]);
            Assert.EndsWith("VALUES ('Ada', 'London');", lines[0]);
            Assert.EndsWith("VALUES ('Grace', 'New York');", lines[1]);
        }

        [Fact]
        public void CopyAsInsert_SpecificValueIsRequiredAndReplacesTheGridValue_SkipLeavesTheColumnOut()
        {
            string script = Script("SELECT id, name, city FROM customers ORDER BY id;", grid => grid.RequestGenerate(false), dialog =>
            {
                dialog.TypeTable("customers");
                dialog.Choose("id", "Skip");
                dialog.Choose("city", "Specific");
                Assert.False(dialog.OkEnabled);
                Assert.StartsWith("city", dialog.RowHintText);
                dialog.TypeSpecific("city", "'Paris'");
                Accept(dialog);
            });

            Assert.DoesNotContain("id", script.Replace("INSERT INTO", string.Empty).Split('(')[1]);
            Assert.Contains("VALUES ('Ada', 'Paris');", script);
            Assert.Contains("VALUES ('Grace', 'Paris');", script);
        }

        [Fact]
        public void CopyAsUpdate_PutsKeyColumnsInWhereAndTheOthersInSet_IgnoredOnesNowhere()
        {
            string script = Script("SELECT id, name, city FROM customers ORDER BY id;", grid => grid.RequestGenerate(true), dialog =>
            {
                dialog.TypeTable("customers");
                dialog.Choose("id", "Key");
                dialog.Choose("city", "Ignore");
                Accept(dialog);
            });

            string[] lines = script.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            Assert.Equal(2, lines.Length);
            Assert.Matches("^UPDATE customers SET \"?name\"? = 'Ada' WHERE \"?id\"? = 1;$", lines[0]);
            Assert.DoesNotContain("London", script);
        }

        [Fact]
        public void CopyAsNewTable_CreatesTheNamedTableAndInsertsTheRows()
        {
            string script = Script("SELECT name, balance FROM customers ORDER BY id;", grid => grid.RequestGenerateNewTable(), null,
                dialog => dialog.TableName = "archive");

            Assert.StartsWith("CREATE TABLE archive (", script);
            Assert.Contains("INSERT INTO archive (", script);
            Assert.Contains("VALUES ('Grace', 40", script);
        }

        [Fact]
        public void ScriptLiteral_OfTrueOnSqlServer_IsTheBitOne()
        {
            Assert.Equal("1", ScriptGenerator.Literal(true, TalnoTo.Models.ConnectionType.SqlServer, null));
        }
    }
}
