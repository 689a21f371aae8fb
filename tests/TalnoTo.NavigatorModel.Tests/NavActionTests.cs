using System;
using System.Linq;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.NavigatorModel.Tests
{
    public class NavActionTests
    {
        private static readonly string NL = Environment.NewLine;

        private static Host Run(NavAction action, DbObject target, ConnectionType type = ConnectionType.MsSql, int line = 0)
        {
            var host = new Host(type, new BracketDialect());
            new NavActionRunner(host).Run(action, NavNode.ForObject(target), line);
            return host;
        }

        [Fact]
        public void TableScriptsOpenInTheQueryExecutorWithoutRunning()
        {
            Host host = Run(NavAction.ScriptInsert, Objects.Orders());
            Assert.Equal(NavActionRunner.QueryExecutorId, host.Fake.Opened.Single().Key);
            Assert.False(host.Fake.Opened.Single().Value.Arguments.ContainsKey("run"));
            Assert.Equal("INSERT INTO [dbo].[Orders]" + NL + "    ([Customer])" + NL + "VALUES" + NL + "    (<Customer: nvarchar(50)>);", host.Fake.Script);

            Assert.Equal("UPDATE [dbo].[Orders]" + NL + "SET [Customer] = <Customer: nvarchar(50)>" + NL + "WHERE [Id] = <Id: int>;",
                         Run(NavAction.ScriptUpdate, Objects.Orders()).Fake.Script);
            Assert.Equal("SELECT [Id]," + NL + "    [Customer]," + NL + "    [Total]" + NL + "FROM [dbo].[Orders];",
                         Run(NavAction.ScriptSelect, Objects.Orders()).Fake.Script);
            Assert.Equal("DELETE FROM [dbo].[Orders]" + NL + "WHERE [Id] = <Id: int>;",
                         Run(NavAction.ScriptDelete, Objects.Orders()).Fake.Script);
            Assert.Equal("-- Review before you run it: this removes the table dbo.Orders from the database." + NL + "DROP TABLE [dbo].[Orders];",
                         Run(NavAction.ScriptDrop, Objects.Orders()).Fake.Script);
        }

        [Fact]
        public void SelectTopRunsWithTheHostsRowCountInTheEnginesForm()
        {
            Host host = Run(NavAction.SelectTop, Objects.Orders());
            Assert.Equal("SELECT TOP (200) * FROM [dbo].[Orders];", host.Fake.Script);
            Assert.Equal("true", host.Fake.Opened.Single().Value.Arguments["run"]);
            Assert.Equal("SELECT * FROM [dbo].[Orders] LIMIT 200;", Run(NavAction.SelectTop, Objects.Orders(), ConnectionType.PostgreSql).Fake.Script);
            Assert.Equal("SELECT * FROM [dbo].[Orders] FETCH FIRST 200 ROWS ONLY;", Run(NavAction.SelectTop, Objects.Orders(), ConnectionType.Oracle).Fake.Script);
        }

        [Fact]
        public void RoutineTriggerAndDatabaseTemplatesFollowTheEngine()
        {
            Assert.Equal("EXEC [dbo].[Ship]" + NL + "    @order = <order: int>," + NL + "    @when = <when: date> OUTPUT;",
                         Run(NavAction.ExecuteTemplate, Objects.Procedure()).Fake.Script);
            Assert.Equal("CALL [dbo].[Ship](<order: int>, <when: date>);",
                         Run(NavAction.ExecuteTemplate, Objects.Procedure(), ConnectionType.MySql).Fake.Script);
            Assert.Equal("ALTER TABLE [public].[orders] DISABLE TRIGGER [audit];",
                         Run(NavAction.ScriptDisableTrigger, Objects.Trigger(), ConnectionType.PostgreSql).Fake.Script);
            Assert.Equal("CREATE DATABASE [NewDatabase]" + NL + "    CHARACTER SET utf8mb4;",
                         Run(NavAction.NewDatabase, Objects.Orders(), ConnectionType.MariaDb).Fake.Script);
        }

        [Fact]
        public void CreateAndAlterScriptsComeFromTheStoredDefinition()
        {
            var view = new DbView { Schema = "shop", Name = "big_orders" };
            var host = new Host(ConnectionType.MySql, new BracketDialect());
            host.Fake.Definition = target => Task.FromResult("CREATE ALGORITHM=UNDEFINED VIEW big_orders AS select 1");
            new NavActionRunner(host).Run(NavAction.ScriptAlter, NavNode.ForObject(view));
            host.Fake.WaitForSignal();
            Assert.Equal("-- Note: MariaDB/MySQL does not keep formatting or comments in views." + NL + "ALTER ALGORITHM=UNDEFINED VIEW big_orders AS select 1",
                         host.Fake.Script);
        }

        [Fact]
        public void AnUnreadableOrMissingDefinitionOpensItsReason()
        {
            var host = new Host(ConnectionType.PostgreSql, new BracketDialect());
            host.Fake.Definition = target => Task.FromException<string>(new InvalidOperationException("permission denied"));
            new NavActionRunner(host).Run(NavAction.ScriptCreate, NavNode.ForObject(Objects.Procedure()));
            host.Fake.WaitForSignal();
            Assert.Equal("-- The definition of dbo/Ship could not be read: permission denied", host.Fake.Script);

            host = new Host(ConnectionType.PostgreSql, new BracketDialect());
            host.Fake.Definition = target => Task.FromResult("  ");
            new NavActionRunner(host).Run(NavAction.Definition, NavNode.ForObject(Objects.Procedure()));
            host.Fake.WaitForSignal();
            Assert.Equal("-- No definition is available for dbo/Ship.", host.Fake.Script);
        }

        [Fact]
        public void OpenScriptHandsTheObjectAndLineToTheQueryExecutor()
        {
            DbTable orders = Objects.Orders();
            OpenRequest request = Run(NavAction.Open, orders, line: 12).Fake.Opened.Single().Value;
            var target = (ObjectRef)request.Arguments["openObject"];
            Assert.Equal(ObjectKind.Table, target.Kind);
            Assert.Equal("dbo.Orders", target.ToString());
            Assert.Equal("Script", request.Arguments["openAction"]);
            Assert.Equal("12", request.Arguments["line"]);
            Assert.False(Run(NavAction.Open, orders).Fake.Opened.Single().Value.Arguments.ContainsKey("line"));
        }

        [Fact]
        public void TheDesignerAndTheNavigatorAreAskedThroughIntents()
        {
            Host host = Run(NavAction.Design, Objects.Orders());
            var asked = host.Fake.Intents.Single();
            Assert.Equal(NavActionRunner.TableDesignerId, asked.Key);
            Assert.Equal(Intent.OpenObject, asked.Value.Id);
            Assert.Equal("Design", asked.Value.Action);
            Assert.Equal("Orders", asked.Value.Target.Name);
            Assert.Empty(host.Fake.Toasts);

            host = new Host(ConnectionType.MsSql, new BracketDialect());
            host.Fake.IntentAnswer = new IntentResult { Handled = false };
            new NavActionRunner(host).Run(NavAction.ShowInNavigator, NavNode.ForObject(Objects.Orders()));
            host.Fake.WaitForSignal();
            Assert.Equal(NavActionRunner.NavigatorId, host.Fake.Intents.Single().Key);
            Assert.Equal(Intent.RevealObject, host.Fake.Intents.Single().Value.Id);
            Assert.Equal("The Navigator did not show the object (is the module switched on?).", host.Fake.Toasts.Single());
        }

        [Fact]
        public void NewTableOpensAnEmptyDesignerOrSaysTheModuleIsMissing()
        {
            Host host = Run(NavAction.NewTable, Objects.Orders());
            Assert.Equal(NavActionRunner.TableDesignerId, host.Fake.Opened.Single().Key);
            Assert.Equal("true", host.Fake.Opened.Single().Value.Arguments["newTable"]);

            host = new Host(ConnectionType.MsSql, new BracketDialect());
            host.Fake.DocumentsOpen = false;
            new NavActionRunner(host).Run(NavAction.NewTable, NavNode.ForObject(Objects.Orders()));
            Assert.Equal("The Table Designer is not available (is the module switched on?).", host.Fake.Toasts.Single());
        }

        [Fact]
        public void CopyNameGivesTheQuotedNameAndColumnsTheirIdentifier()
        {
            var snapshot = new DatabaseSnapshot();
            snapshot.Tables.Add(Objects.Orders());
            NavigatorTree tree = NavigatorTree.Build(snapshot, ConnectionType.MsSql, null);
            NavNode table = tree.FindObject(snapshot.Tables[0].ToRef());
            NavNode columns = table.Children.First(c => c.Group == NavGroup.Columns);

            var host = new Host(ConnectionType.MsSql, new BracketDialect());
            var runner = new NavActionRunner(host);
            runner.Run(NavAction.CopyName, table);
            Assert.Equal("[dbo].[Orders]", host.CopiedText);
            runner.Run(NavAction.CopyNames, columns);
            Assert.Equal(string.Join(NL, "[Id]", "[Customer]", "[Total]"), host.CopiedText);
        }

        [Fact]
        public void RefreshAsksTheHostAndNothingRunsWithoutAConnection()
        {
            Host host = Run(NavAction.RefreshAll, Objects.Orders());
            Assert.Equal(1, host.Refreshed);

            host = new Host(ConnectionType.MsSql, new BracketDialect()) { Connection = null };
            new NavActionRunner(host).Run(NavAction.SelectTop, NavNode.ForObject(Objects.Orders()));
            Assert.Empty(host.Fake.Opened);
        }

        [Fact]
        public void AFailingActionBecomesAToastAndAWarning()
        {
            // an insert script needs a table: on a view it fails
            Host host = Run(NavAction.ScriptInsert, new DbView { Name = "v" });
            Assert.Empty(host.Fake.Opened);
            Assert.StartsWith("Navigator could not do that: ", host.Fake.Toasts.Single());
            Assert.StartsWith("Navigator action ScriptInsert failed: ", host.Fake.Warnings.Single());
        }
    }
}
