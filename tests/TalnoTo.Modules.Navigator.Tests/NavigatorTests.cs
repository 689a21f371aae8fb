using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.Navigator.Tests
{
    /// <summary>The Navigator as the app runs it: opened by the shell on a SQLite file, its tree,
    /// filter, details and source, and the actions of its menu.</summary>
    public class NavigatorTests : IClassFixture<NavigatorApp>
    {
        private readonly NavigatorApp app;

        public NavigatorTests(NavigatorApp app) { this.app = app; }

        private static string[] Texts(TreeListNode node) => node.Nodes.OfType<TreeListNode>().Select(n => n.Text).ToArray();

        [Fact]
        public void Tree_ShowsTheTablesViewsIndexesAndTriggersOfTheFile()
        {
            UiThread.Run(() =>
            {
                NavigatorView view = app.Open().NavigatorView;
                Assert.True(view.IsReady, view.StateText);
                Assert.Contains("Shop file - shop - ", view.StatusLine);

                TreeListNode root = view.Tree.Nodes[0];
                Assert.Equal("main", root.Text);
                Assert.True(root.Expanded);
                Assert.Contains("Views (1)", Texts(root));

                Assert.True(view.ExpandKey(NavigatorApp.Node(view, "orders").Key));
                TreeListNode orders = view.Tree.FocusedNode;
                Assert.Equal("orders", orders.Text);
                Assert.Equal(new[] { "Columns (4)", "Keys (2)", "Indexes (1)", "Constraints (1)", "Triggers (1)" }, Texts(orders));
                orders.ExpandAll();
                Assert.Contains("ix_orders_customer", orders.Nodes.OfType<TreeListNode>().SelectMany(Texts));
                Assert.Contains("trg_orders_placed", orders.Nodes.OfType<TreeListNode>().SelectMany(Texts));
            });
        }

        [Fact]
        public void Filter_KeepsTheMatchingObjects_SaysWhenNoneMatches_AndGivesTheTreeBackWhenCleared()
        {
            UiThread.Run(() =>
            {
                NavigatorView view = app.Open().NavigatorView;
                string customers = NavigatorApp.Node(view, "customers").Key;
                view.ExpandKey(customers);

                view.ApplyFilter("order");
                Assert.Null(view.Model.Find(customers));
                Assert.NotNull(NavigatorApp.Node(view, "v_order_totals"));
                Assert.True(view.Tree.Visible);

                view.ApplyFilter("nothing like it");
                Assert.Equal("No object matches \u201Cnothing like it\u201D.", view.StateText);
                Assert.True(view.MessagePanelVisible);
                Assert.False(view.Tree.Visible);

                view.ApplyFilter(string.Empty);
                Assert.True(view.Tree.Visible);
                Assert.Contains(customers, view.ExpandedKeys);
            });
        }

        [Fact]
        public void Details_ShowTheTablesColumnsKeysIndexesChecksAndTriggers()
        {
            UiThread.Run(() =>
            {
                NavigatorView view = app.Open().NavigatorView;
                view.SelectNode(NavigatorApp.Node(view, "orders").Key);

                Assert.Equal("orders", view.DetailsTitle);
                Assert.Equal("Table", view.DetailsInfo);
                Assert.Equal(new[] { "Columns", "Keys", "Indexes", "Checks", "Triggers", "Source" }, view.DetailTabNames);
                Assert.Equal("Columns", view.SelectedDetailTab);
                var columns = view.DetailRows("Columns").Cast<DetailColumn>().ToList();
                Assert.Equal(new[] { "id", "customer_id", "total", "placed" }, columns.Select(c => c.Name));
                Assert.Equal("customers.id", columns[1].ForeignKey);
                Assert.Equal("NO", columns[1].Null);
                Assert.True(columns[0].PrimaryKey);
                var keys = view.DetailRows("Keys").Cast<DetailKey>().ToList();
                Assert.Contains(keys, k => k.Kind == "Foreign key" && k.References == "customers (id)" && k.OnDelete == "Cascade");
                Assert.Equal("customer_id, placed", view.DetailRows("Indexes").Cast<DetailIndex>().Single().Columns);
                Assert.Contains("total >= 0", view.DetailRows("Checks").Cast<DetailConstraint>().Single().Expression);
                Assert.Equal("After", view.DetailRows("Triggers").Cast<DetailTrigger>().Single().Timing);

                // A column shows its table's details under its own one-line summary.
                view.SelectNode(view.Model.Find(NavigatorApp.Node(view, "orders").Key).Children[0].Children[1].Key);
                Assert.Equal("orders.customer_id", view.DetailsTitle);
                Assert.Equal("Column: INTEGER, not null, references customers, index ix_orders_customer", view.DetailsInfo);

                // A trigger has only its source.
                view.SelectNode(NavigatorApp.Node(view, "trg_orders_placed").Key);
                Assert.Equal(new[] { "Source" }, view.DetailTabNames);
                Assert.Equal("Trigger - on orders", view.DetailsInfo);
            });
        }

        [Fact]
        public void RowCounts_AreCountedOnDemandAsTheSettingAsks()
        {
            UiThread.Run(() =>
            {
                ISettingsService settings = app.Hub.Manager.Find(NavigatorModule.ModuleId).Services.Settings;
                NavigatorView view = app.Open().NavigatorView;
                string orders = NavigatorApp.Node(view, "orders").Key;
                view.SelectNode(orders);
                Assert.False(view.ExactButtonVisible);   // counts are off by default

                settings.Set(NavigatorSettings.RowCountKey, NavigatorSettings.ExactOnDemand);
                try
                {
                    view.SelectNode(NavigatorApp.Node(view, "customers").Key);
                    view.SelectNode(orders);
                    Assert.True(view.ExactButtonVisible);
                    Assert.Equal("Count rows", view.ExactButtonText);

                    view.PressExactButton();
                    NavigatorApp.WaitFor(() => !view.CountRunning);
                    Assert.Equal("Table - 3 rows", view.DetailsInfo);
                    Assert.False(view.ExactButtonVisible);
                }
                finally { settings.Reset(NavigatorSettings.RowCountKey); }
            });
        }

        [Fact]
        public void SourceTab_ShowsTheDefinitionInAnEditorOfTheEditorService()
        {
            UiThread.Run(() =>
            {
                NavigatorView view = app.Open().NavigatorView;
                view.SelectNode(NavigatorApp.Node(view, "v_order_totals").Key);
                view.SelectDetailTab("Source");

                NavigatorApp.WaitFor(() => view.ScriptText.StartsWith("CREATE VIEW v_order_totals", StringComparison.Ordinal));
                Assert.True(view.ScriptUsesEditor);

                // Another object's source, read when its tab is shown.
                view.SelectNode(NavigatorApp.Node(view, "trg_orders_placed").Key);
                NavigatorApp.WaitFor(() => view.ScriptText.StartsWith("CREATE TRIGGER trg_orders_placed", StringComparison.Ordinal));
            });
        }

        [Fact]
        public void ScriptActions_OpenTheirScriptInTheQueryExecutor()
        {
            UiThread.Run(() =>
            {
                NavigatorView view = app.Open().NavigatorView;
                string orders = NavigatorApp.Node(view, "orders").Key;
                Handed.Clear();

                Assert.True(view.ClickMenuEntry(orders, NavAction.ScriptSelect));
                Assert.True(view.ClickMenuEntry(orders, NavAction.ScriptInsert));
                Assert.True(view.ClickMenuEntry(orders, NavAction.SelectTop));
                Assert.True(view.ClickMenuEntry(orders, NavAction.Open));
                Assert.False(view.ClickMenuEntry(orders, NavAction.ScriptEnableTrigger));

                Assert.Equal(4, Handed.ToQueryExecutor.Count);
                Assert.All(Handed.ToQueryExecutor, r => Assert.Equal(app.Connection.ConnectionId, r.Connection.ConnectionId));
                Assert.StartsWith("SELECT \"id\",", (string)Handed.ToQueryExecutor[0].Arguments["script"]);
                Assert.StartsWith("INSERT INTO \"main\".\"orders\"", (string)Handed.ToQueryExecutor[1].Arguments["script"]);
                Assert.Contains("LIMIT 1000", (string)Handed.ToQueryExecutor[2].Arguments["script"]);
                Assert.Equal("true", Handed.ToQueryExecutor[2].Arguments["run"]);
                Assert.Equal("orders", ((ObjectRef)Handed.ToQueryExecutor[3].Arguments["openObject"]).Name);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Design_OpensTheTableInTheTableDesigner_WhereAddColumnOpensTheNewName(bool mariaDb)
        {
            ConnectionRef connection = null;
            if (mariaDb)
            {
                UiThread.Run(() => connection = app.AddConnection("renlefen_test", "Server=127.0.0.1;Port=3306;User ID=renlefen;Password=renlefen;Database=renlefen_test", ConnectionType.MariaDb));
                Task.Run(() => app.Hub.Database.ExecuteAsync(connection, "CREATE OR REPLACE TABLE customers (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(40) NOT NULL, email VARCHAR(80), created DATETIME)")).GetAwaiter().GetResult();
            }
            UiThread.Run(() =>
            {
                NavigatorView view = app.Open(connection).NavigatorView;

                view.PressHeader(NavAction.Design);   // nothing highlighted yet: nothing to design
                view.SelectNode(NavigatorApp.Node(view, "customers").Key);
                Assert.True(view.HeaderDesignVisible);
                view.PressHeader(NavAction.Design);

                NavigatorApp.WaitFor(() => app.Shell.ListTabs().Any(t => t.ModuleId == NavigatorView.TableDesignerId));

                // Add Column opens the new row's name cell for typing, without an error toast.
                DataGridView grid = null;
                NavigatorApp.WaitFor(() => (grid = UiThread.Descendants(app.Shell).OfType<DataGridView>().FirstOrDefault(g => g.Visible && g.RowCount == 4)) != null);
                Button add = UiThread.Descendants(app.Shell).OfType<Button>().Single(b => b.Text == "Add Column" && b.Visible);
                add.PerformClick();
                UiThread.Pump(500);
                Assert.Empty(Application.OpenForms.OfType<TalnoTo.CustomControls.Toast.ClaudeToast>().Select(t => t.Description));
                Assert.True(grid.IsCurrentCellInEditMode);
                grid.EditingControl.Text = "nickname";
                Assert.True(grid.EndEdit());
                UiThread.Pump(300);
                Assert.Equal("nickname", grid.CurrentCell.FormattedValue);
            });
        }

        [Fact]
        public void Delete_DropsTheObjectFromTheFile_AndTheTreeLosesIt_UnlessCancelled()
        {
            UiThread.Run(() =>
            {
                NavigatorView view = app.Open().NavigatorView;
                string scratch = NavigatorApp.Node(view, "scratch").Key;

                view.DeleteDialogHook = dialog => DialogResult.Cancel;
                Assert.True(view.ClickMenuEntry(scratch, NavAction.Delete));
                Assert.Contains("scratch", Objects());

                view.DeleteDialogHook = dialog =>
                {
                    Task pressed = dialog.PressDeleteAsync();
                    NavigatorApp.WaitFor(() => pressed.IsCompleted);
                    return dialog.DialogResult;
                };
                Assert.True(view.ClickMenuEntry(scratch, NavAction.Delete));
                Assert.DoesNotContain("scratch", Objects());
                NavigatorApp.WaitFor(() => view.IsReady && view.Model.Find(scratch) == null);
            });
        }

        [Fact]
        public void Refresh_ReadsTheObjectsMadeSinceTheTreeWasBuilt()
        {
            UiThread.Run(() =>
            {
                NavigatorView view = app.Open().NavigatorView;
                Run("CREATE TABLE IF NOT EXISTS arrivals (id INTEGER PRIMARY KEY)");
                Assert.DoesNotContain(view.Model.Root.Children[0].Children, n => n.Name == "arrivals");

                Assert.True(view.ClickMenuEntry(view.Model.Root.Key, NavAction.RefreshAll));
                NavigatorApp.WaitFor(() => view.IsReady && view.Model.Root.Children[0].Children.Any(n => n.Name == "arrivals"));
            });
        }

        [Fact]
        public void ShowSystemObjectsCommand_TurnsTheSystemObjectsOnAndOff()
        {
            UiThread.Run(() =>
            {
                NavigatorDocument document = app.Open();
                NavigatorView view = document.NavigatorView;
                var context = new CommandContext { Document = document, Connection = document.Connection };
                var runner = new CommandRunner(app.Hub);
                const string command = NavigatorModule.ModuleId + ".navigator.toggleSystem";
                try
                {
                    Assert.True(runner.Execute(command, context));
                    Assert.True(view.SystemTick);
                    Assert.True(app.Hub.Manager.Find(NavigatorModule.ModuleId).Services.Settings.Get<bool>(NavigatorSettings.ShowSystemKey));
                    NavigatorApp.WaitFor(() => view.IsReady);

                    Assert.True(runner.Execute(command, context));
                    Assert.False(view.SystemTick);
                }
                finally { view.SystemTick = false; }
            });
        }

        [Fact]
        public void RevealIntent_OpensANavigatorOnTheObject_OrShowsItInTheOneOpen()
        {
            UiThread.Run(() =>
            {
                // A connection of its own, so that no Navigator is open on it yet.
                ConnectionRef connection = app.AddConnection("Shop again", "Data Source=" + app.DatabaseFile);
                var navigation = new NavigationService(app.Hub);
                var view = new ObjectRef(ObjectKind.View, null, "v_order_totals");

                IntentResult first = navigation.RequestAsync(new Intent(Intent.RevealObject, connection, view, null), NavigatorModule.ModuleId).Result;
                Assert.True(first.Handled, first.Message);
                var opened = Assert.IsType<NavigatorDocument>(first.Document);
                Assert.Equal(connection.ConnectionId, opened.Connection.ConnectionId);
                NavigatorApp.WaitFor(() => opened.NavigatorView.SelectedNode != null && opened.NavigatorView.SelectedNode.Name == "v_order_totals");
                int tabs = app.Shell.ListTabs().Count;

                IntentResult second = navigation.RequestAsync(new Intent(Intent.RevealObject, connection, new ObjectRef(ObjectKind.Table, null, "customers"), null), NavigatorModule.ModuleId).Result;
                Assert.True(second.Handled, second.Message);
                Assert.Same(opened, second.Document);
                Assert.Equal("customers", opened.NavigatorView.SelectedNode.Name);
                Assert.Equal(tabs, app.Shell.ListTabs().Count);
            });
        }

        [Fact]
        public void SavedState_BringsTheSelectionAndTheOpenNodesBack()
        {
            UiThread.Run(() =>
            {
                NavigatorDocument first = app.Open();
                string orders = NavigatorApp.Node(first.NavigatorView, "orders").Key;
                first.NavigatorView.ExpandKey(orders);
                byte[] state = first.SaveState();

                var second = (NavigatorDocument)app.Hub.Manager.Find(NavigatorModule.ModuleId).Module.CreateDocument(new OpenRequest { Connection = app.Connection });
                using (second)
                {
                    second.RestoreState(state);
                    second.Activated();
                    NavigatorApp.WaitFor(() => second.NavigatorView.IsReady);
                    Assert.Equal(orders, second.NavigatorView.SelectedKey);
                    Assert.Contains(orders, second.NavigatorView.ExpandedKeys);
                }
            });
        }

        [Fact]
        public void AFileThatCannotBeRead_IsSaidWithTheReasonAndARetry()
        {
            UiThread.Run(() =>
            {
                string missing = Path.Combine(app.Root, "missing.db");
                NavigatorView view = app.Open(app.AddConnection("Gone", "Data Source=" + missing)).NavigatorView;

                Assert.Equal(NavigatorState.Failed, view.State);
                Assert.StartsWith("The objects could not be read: ", view.StateText);
                Assert.Contains(missing, view.StateText);
                Assert.True(view.RetryVisible);
                Assert.False(view.CanRunOnSelection(NavAction.Refresh));
            });
        }

        private void Run(string sql) => Task.Run(() => app.Hub.Database.ExecuteAsync(app.Connection, sql)).GetAwaiter().GetResult();

        private string[] Objects()
        {
            DataTable table = Task.Run(() => app.Hub.Database.QueryAsync(app.Connection, "SELECT name FROM sqlite_master")).GetAwaiter().GetResult();
            return table.Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
        }
    }
}
