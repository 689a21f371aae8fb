using System.Linq;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.NavigatorModel.Tests
{
    public class TreeTests
    {
        private static readonly ProviderCapabilities SqlServer =
            new ProviderCapabilities(true, true, Capability.StoredProcedures | Capability.ScalarFunctions);

        private static DatabaseSnapshot Shop()
        {
            var snapshot = new DatabaseSnapshot();
            snapshot.Catalogs.Add(new DbCatalog { Name = "shop" });
            foreach (string schema in new[] { "dbo", "hr", "empty" }) snapshot.Schemas.Add(new DbSchema { Name = schema });
            DbTable orders = Objects.Orders();
            orders.Constraints.Add(new DbConstraint { Name = "PK_Orders", Type = ConstraintType.PrimaryKey, Columns = { "Id" } });
            orders.Constraints.Add(new DbConstraint { Name = "FK_Cust", Type = ConstraintType.ForeignKey, Columns = { "Customer" }, ReferencedSchema = "hr", ReferencedTable = "People" });
            orders.Constraints.Add(new DbConstraint { Name = "CK_Total", Type = ConstraintType.Check, Expression = "Total >= 0" });
            snapshot.Tables.Add(orders);
            snapshot.Tables.Add(new DbTable { Schema = "hr", Name = "People" });
            snapshot.Views.Add(new DbView { Schema = "dbo", Name = "OpenOrders" });
            snapshot.Routines.Add(Objects.Procedure());
            snapshot.Routines.Add(new DbRoutine(ObjectKind.ScalarFunction) { Schema = "hr", Name = "Age" });
            snapshot.Sequences.Add(new DbSequence { Schema = "dbo", Name = "OrderNo" });
            snapshot.Triggers.Add(new DbTrigger { Name = "ddl_log", ParentKind = ObjectKind.None });
            return snapshot;
        }

        private static string[] Texts(NavNode node) => node.Children.Select(c => c.DisplayText).ToArray();

        private static NavNode Child(NavNode node, string text) => node.Children.Single(c => c.Text == text);

        [Fact]
        public void SchemasHoldTheEnginesGroupsAndTheServerTriggersSitBesideThem()
        {
            NavigatorTree tree = NavigatorTree.Build(Shop(), ConnectionType.MsSql, SqlServer, new NavOptions { PreferredSchema = "HR" });
            Assert.Equal("shop", tree.Root.Text);
            Assert.Equal(new[] { "hr", "dbo", "Triggers (1)" }, Texts(tree.Root));
            NavNode dbo = Child(tree.Root, "dbo");
            Assert.Equal(NavKind.Schema, dbo.Kind);
            Assert.Equal(3, dbo.Count);
            // sequences are not among SQL Server's capabilities here, so OrderNo shows nowhere
            Assert.Equal(new[] { "Tables (1)", "Views (1)", "Procedures (1)", "Functions (0)" }, Texts(dbo));
            Assert.Equal("server/schema:dbo/group:tables/table:Orders", Child(dbo, "Tables").Children.Single().Key);

            tree = NavigatorTree.Build(Shop(), ConnectionType.MsSql, SqlServer, new NavOptions { HideEmptySchemas = false, HideEmptyGroups = true });
            Assert.Equal(new[] { "dbo", "empty", "hr", "Triggers (1)" }, Texts(tree.Root));
            Assert.Equal(new[] { "Tables (1)", "Views (1)", "Procedures (1)" }, Texts(Child(tree.Root, "dbo")));
        }

        [Fact]
        public void TheEnginesCapabilitiesChooseTheGroups()
        {
            var postgres = new ProviderCapabilities(true, true, Capability.ScalarFunctions | Capability.Sequences | Capability.UserTypes);
            Assert.Equal(new[] { NavGroup.Tables, NavGroup.Views, NavGroup.Functions, NavGroup.Sequences, NavGroup.Types },
                         NavigatorShape.Groups(ConnectionType.PostgreSql, postgres));
            Assert.Equal(new[] { NavGroup.Tables, NavGroup.Views }, NavigatorShape.Groups(ConnectionType.Sqlite, null));
            Assert.Equal(new[] { NavGroup.Tables, NavGroup.Views, NavGroup.DatabaseTriggers }, NavigatorShape.Groups(ConnectionType.MySql, null));
            Assert.Equal(NavGroup.Functions, NavigatorShape.GroupOf(ObjectKind.TableFunction));
            Assert.Equal(NavGroup.None, NavigatorShape.GroupOf(ObjectKind.Column));
        }

        [Fact]
        public void MySqlShowsSchemaQualifiedNamesWithoutSchemaNodes()
        {
            var caps = new ProviderCapabilities(true, true, Capability.None);
            NavigatorTree tree = NavigatorTree.Build(Shop(), ConnectionType.MySql, caps);
            Assert.Equal(new[] { "Tables (2)", "Views (1)", "Triggers (1)" }, Texts(tree.Root));
            Assert.Equal(new[] { "dbo.Orders", "hr.People" }, Texts(Child(tree.Root, "Tables")));

            // a qualified filter matches the qualified name
            tree = NavigatorTree.Build(Shop(), ConnectionType.MySql, caps, null, "hr.p*");
            Assert.Equal(1, tree.MatchCount);
            Assert.Equal(new[] { "hr.People" }, Texts(Child(tree.Root, "Tables")));
        }

        [Fact]
        public void AFilterKeepsTheMatchesAndOpensThePathToThem()
        {
            NavigatorTree tree = NavigatorTree.Build(Shop(), ConnectionType.MsSql, SqlServer, null, "*order*");
            Assert.Equal(2, tree.MatchCount);
            Assert.Equal(new[] { "dbo" }, Texts(tree.Root));
            Assert.Equal(new[] { "Tables (1)", "Views (1)" }, Texts(Child(tree.Root, "dbo")));
            Assert.Equal(new[] { "server", "server/schema:dbo", "server/schema:dbo/group:tables", "server/schema:dbo/group:views" },
                         tree.AutoExpand.OrderBy(k => k).ToArray());

            // a column match counts only when the options say so, and opens the object's columns
            Assert.Equal(0, NavigatorTree.Build(Shop(), ConnectionType.MsSql, SqlServer, null, "custom").MatchCount);
            tree = NavigatorTree.Build(Shop(), ConnectionType.MsSql, SqlServer, new NavOptions { FilterIncludesColumns = true }, "custom");
            Assert.Equal(1, tree.MatchCount);
            Assert.Contains("server/schema:dbo/group:tables/table:Orders/group:columns", tree.AutoExpand);
            Assert.NotNull(tree.Find("server/schema:dbo/group:tables/table:Orders/group:columns"));
        }

        [Fact]
        public void ATablesChildrenShowColumnsKeysAndChecks()
        {
            NavigatorTree tree = NavigatorTree.Build(Shop(), ConnectionType.MsSql, SqlServer);
            NavNode orders = tree.FindObject(new ObjectRef(ObjectKind.Table, "dbo", "orders"));
            Assert.Equal(new[] { "Columns (3)", "Keys (2)", "Indexes (0)", "Constraints (1)", "Triggers (0)" }, Texts(orders));
            NavNode id = Child(orders, "Columns").Children.First();
            Assert.Equal(NavKind.Column, id.Kind);
            Assert.Equal("int, PK, not null, identity", id.Detail);
            NavNode fk = Child(orders, "Keys").Children.Single(k => k.Name == "FK_Cust");
            Assert.Equal("(Customer) -> hr.People", fk.Detail);
            Assert.Equal("Total >= 0", Child(orders, "Constraints").Children.Single().Detail);
            Assert.Null(tree.FindObject(new ObjectRef(ObjectKind.Table, "dbo", "nothing")));
            Assert.Null(tree.Find("server/schema:dbo/group:nothing"));
        }

        [Fact]
        public void TheNavigatorFilterBoxMatchesSubstringsOrWholeWildcardNames()
        {
            Assert.True(NavFilter.Parse("  ").Matches(null));
            NavFilter plain = NavFilter.Parse(" ORD ");
            Assert.True(plain.Matches("OpenOrders"));
            Assert.False(plain.Matches(null));
            NavFilter wild = NavFilter.Parse("o?en*");
            Assert.True(wild.Matches("OpenOrders"));
            Assert.False(wild.Matches("ReOpenOrders"));
            Assert.False(NavFilter.Parse("a.b").Matches("axb"));
        }

        [Fact]
        public void ExpansionOutlivesAFilterAndForgetsCollapsedBranches()
        {
            NavigatorTree tree = NavigatorTree.Build(Shop(), ConnectionType.MsSql, SqlServer);
            var state = new ExpansionState();
            state.Expand("server/schema:dbo");
            state.Expand("server/schema:dbo/group:tables");
            state.Expand("server/schema:hr");
            state.Collapse("server/schema:dbo");
            Assert.Equal(new[] { "server/schema:hr" }, state.Save());

            state.BeginFilter(new[] { "server/schema:dbo" });
            state.UpdateFilter(new[] { "server/schema:dbo/group:views" });
            Assert.True(state.FilterActive);
            Assert.Equal(new[] { "server/schema:dbo/group:views" }, state.Save());
            Assert.True(state.EndFilter(tree));
            Assert.Equal(new[] { "server/schema:hr" }, state.Save());
            Assert.False(state.EndFilter(tree));

            Assert.Equal(1, state.Restore(new[] { "server/schema:dbo", "server/schema:gone" }, tree));
            Assert.Equal(new[] { "server/schema:dbo" }, state.Save());
        }

        [Fact]
        public void RowCountsStatusAndDetailTabsFollowTheirModes()
        {
            Assert.Null(NavRowCount.Text(RowCountMode.None, 10, 12));
            Assert.Equal("~1,500 rows", NavRowCount.Text(RowCountMode.Estimation, 1500, 12));
            Assert.Equal("1 row", NavRowCount.Text(RowCountMode.ExactOnDemand, 1500, 1));
            Assert.Null(NavRowCount.Text(RowCountMode.Automatic, -1, null));
            Assert.True(NavRowCount.OffersExactButton(RowCountMode.ExactOnDemand, null));
            Assert.False(NavRowCount.OffersExactButton(RowCountMode.Estimation, null));
            Assert.True(NavRowCount.CountsByItself(RowCountMode.Automatic, 10, 100));
            Assert.False(NavRowCount.CountsByItself(RowCountMode.Automatic, 1000, 100));
            Assert.False(NavRowCount.CountsByItself(RowCountMode.ExactOnDemand, 10, 100));

            Assert.Equal("Local - shop - 2 tables - 1 view - 1 procedure", NavStatus.Summary("Local", "shop", Shop()));
            Assert.Equal("Never refreshed.", NavStatus.Refreshed(null));
            Assert.Equal(new[] { "Arguments", "Columns", "Source" }, NavDetailTabs.For(NavKind.TableFunction));
            Assert.Empty(NavDetailTabs.For(NavKind.Column));
        }

        [Fact]
        public void TheMenuOffersWhatTheEngineAndKindAllow()
        {
            NavNode table = NavNode.ForObject(Objects.Orders());
            var entries = NavigatorMenu.For(table, ConnectionType.MsSql, 50);
            Assert.Equal(new[] { "Open script", "Select top 50 rows", "Edit in Table Designer", "New table...", "Script as CREATE", "Script as SELECT",
                                 "Script as INSERT", "Script as UPDATE", "Script as DELETE", "Delete table", "Copy name", "Refresh" },
                         entries.Select(e => e.Text));
            Assert.Equal(new[] { "Script as CREATE", "Copy name" }, entries.Where(e => e.SeparatorBefore).Select(e => e.Text));

            NavNode view = NavNode.ForObject(new DbView { Name = "v" });
            Assert.True(NavigatorMenu.Has(view, ConnectionType.PostgreSql, NavAction.ScriptAlter));
            Assert.False(NavigatorMenu.Has(view, ConnectionType.Sqlite, NavAction.ScriptAlter));

            Assert.Equal("Script as ENABLE", NavigatorMenu.For(NavNode.ForObject(Objects.Trigger(true)), ConnectionType.Oracle, 1)[1].Text);
            Assert.False(NavigatorMenu.Has(NavNode.ForObject(Objects.Trigger()), ConnectionType.MySql, NavAction.ScriptDisableTrigger));

            var list = NavigatorMenu.ForList(NavNode.ForObject(Objects.Procedure()), ConnectionType.MsSql, 1);
            Assert.Equal(NavAction.ShowInNavigator, list.Last().Action);
            Assert.True(NavigatorMenu.OpensScript(table));
            Assert.False(NavigatorMenu.OpensScript(null));
            Assert.Empty(NavigatorMenu.For(null, ConnectionType.MsSql, 1));
        }
    }
}
