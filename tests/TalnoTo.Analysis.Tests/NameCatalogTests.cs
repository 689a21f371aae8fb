using System.Linq;
using TalnoTo.Analysis;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.Analysis.Tests
{
    public class NameCatalogTests
    {
        private static DatabaseSnapshot PostgresSnapshot()
        {
            var snapshot = new DatabaseSnapshot();
            var orders = new DbTable { Schema = "public", Name = "orders" };
            orders.Columns.Add(new DbColumn { Name = "id" });
            snapshot.Tables.Add(orders);
            snapshot.Tables.Add(new DbTable { Schema = "sales", Name = "orders" });
            snapshot.Views.Add(new DbView { Schema = "sales", Name = "totals" });
            snapshot.Routines.Add(new DbRoutine(ObjectKind.ScalarFunction) { Schema = "public", Name = "calc" });
            snapshot.Routines.Add(new DbRoutine(ObjectKind.TableFunction) { Schema = "public", Name = "calc" });
            snapshot.Routines.Add(new DbRoutine(ObjectKind.StoredProcedure) { Schema = "public", Name = "load" });
            return snapshot;
        }

        [Fact]
        public void FindRelations_ResolvesSchemaQualifiedAndDefaultSchemaNames()
        {
            var snapshot = PostgresSnapshot();
            snapshot.Catalogs.Add(new DbCatalog { Name = "other" });
            var catalog = new SnapshotNameCatalog(snapshot, new ProviderCapabilities(true, true, Capability.None), DialectIds.PostgreSql, "shop");

            DbObject unqualified = Assert.Single(catalog.FindRelations(new[] { "ORDERS" }));
            Assert.Equal("public", unqualified.Schema);
            Assert.Equal("sales", Assert.Single(catalog.FindRelations(new[] { "sales", "orders" })).Schema);
            Assert.IsType<DbView>(Assert.Single(catalog.FindRelations(new[] { "totals" })));
            Assert.Empty(catalog.FindRelations(new[] { "nowhere", "orders" }));
            Assert.Single(catalog.FindRelations(new[] { "shop", "sales", "orders" }));
            Assert.Empty(catalog.FindRelations(new[] { "other", "sales", "orders" }));
            Assert.Equal("id", Assert.Single(catalog.ColumnsOf(unqualified)).Name);
            Assert.True(catalog.SchemaExists("sales"));
            Assert.True(catalog.SchemaExists("pg_catalog"));
            Assert.False(catalog.SchemaExists("nowhere"));
        }

        [Fact]
        public void FindRoutines_KeepsOnlyTheAskedKinds()
        {
            var catalog = new SnapshotNameCatalog(PostgresSnapshot(), null, DialectIds.PostgreSql, "shop");

            Assert.Equal(ObjectKind.TableFunction, Assert.Single(catalog.FindRoutines(new[] { "calc" }, ObjectKinds.TableFunction)).RoutineKind);
            Assert.Equal(ObjectKind.ScalarFunction, Assert.Single(catalog.FindRoutines(new[] { "public", "calc" }, ObjectKinds.Function)).RoutineKind);
            Assert.Equal(2, catalog.FindRoutines(new[] { "calc" }, ObjectKinds.Function | ObjectKinds.TableFunction).Count);
            Assert.Single(catalog.FindRoutines(new[] { "load" }, ObjectKinds.Procedure | ObjectKinds.Function));
            Assert.Empty(catalog.FindRoutines(new[] { "load" }, ObjectKinds.Function | ObjectKinds.TableFunction));
        }

        [Fact]
        public void MySqlNames_AreQualifiedByTheDatabase()
        {
            var snapshot = new DatabaseSnapshot();
            snapshot.Tables.Add(new DbTable { Catalog = "shop", Name = "orders" });
            var catalog = new SnapshotNameCatalog(snapshot, null, DialectIds.MariaDb, "shop");

            Assert.Single(catalog.FindRelations(new[] { "shop", "orders" }));
            Assert.Empty(catalog.FindRelations(new[] { "other", "orders" }));
            Assert.True(catalog.IsExternalName(new[] { "other", "orders" }));
            Assert.False(catalog.IsExternalName(new[] { "shop", "orders" }));
            Assert.False(catalog.IsExternalName(new[] { "information_schema", "tables" }));
            Assert.True(catalog.IsSystemName(new[] { "information_schema", "tables" }));
        }

        [Fact]
        public void SqlServerSystemSchemasAndDatabases_AreSystemNames_AUserSchemaIsNot()
        {
            var catalog = new SnapshotNameCatalog(new DatabaseSnapshot(), null, DialectIds.SqlServer, "shop");

            Assert.True(catalog.IsSystemName(new[] { "INFORMATION_SCHEMA", "TABLES" }));
            Assert.True(catalog.IsSystemName(new[] { "msdb", "dbo", "sysjobs" }));
            Assert.False(catalog.IsSystemName(new[] { "model", "orders" }));
        }

        [Fact]
        public void DialectId_IsMatchedWhateverItsCase()
        {
            var catalog = new SnapshotNameCatalog(new DatabaseSnapshot(), null, "TSQL", "shop");

            Assert.True(catalog.IsSystemName(new[] { "sys", "objects" }));
            Assert.True(catalog.IsExternalName(new[] { "otherdb", "dbo", "t" }));
            Assert.False(catalog.IsExternalName(new[] { "dbo", "t" }));
            Assert.Null(catalog.DefaultSchema);
            Assert.Equal("public", new SnapshotNameCatalog(new DatabaseSnapshot(), null, "PostgreSQL", null).DefaultSchema);
        }
    }
}
