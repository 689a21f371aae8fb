using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.SQLite;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Providers.SQLite.Tests
{
    /// <summary>A SQLite file made for one test, with a small schema, deleted afterwards.</summary>
    public sealed class SampleDatabase : IDisposable
    {
        public const string Schema = @"
CREATE TABLE parent (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    code TEXT NOT NULL UNIQUE,
    amount NUMERIC(10,2) CHECK (amount >= 0),
    name VARCHAR(40),
    total REAL GENERATED ALWAYS AS (amount * 2) STORED
);
CREATE TABLE child (
    id INTEGER PRIMARY KEY,
    parent_id INTEGER REFERENCES parent(id) ON DELETE CASCADE,
    note TEXT,
    CONSTRAINT note_len CHECK (length(note) < 100)
);
CREATE TABLE tags (k TEXT PRIMARY KEY, v INT) WITHOUT ROWID, STRICT;
CREATE INDEX ix_child_note ON child (note DESC) WHERE note IS NOT NULL;
CREATE VIEW v_parent AS SELECT id, code FROM parent;
CREATE TRIGGER trg_child_ins AFTER INSERT ON child BEGIN UPDATE parent SET amount = amount WHERE id = NEW.parent_id; END;
INSERT INTO parent (code, amount, name) VALUES ('a', 1, 'first'), ('b', 2, NULL), ('c', 3, 'third');
INSERT INTO child (parent_id, note) VALUES (1, 'x'), (1, NULL);
ANALYZE;";

        public SampleDatabase(string schema = Schema)
        {
            Folder = Path.Combine(Path.GetTempPath(), "sqlite-provider-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Path_ = System.IO.Path.Combine(Folder, "sample.db");
            using (var connection = Open("Data Source=" + Path_ + ";Mode=ReadWriteCreate"))
                Execute(connection, schema);
        }

        public readonly SqliteProvider Provider = new SqliteProvider();
        public string Folder { get; }
        public string Path_ { get; }
        public string ConnectionString => "Data Source=" + Path_;

        public IDbConnection Open() => Open(ConnectionString);

        public IDbConnection Open(string connectionString) =>
            Provider.OpenConnectionAsync(new ProviderConnection { ConnectionString = connectionString }, CancellationToken.None).GetAwaiter().GetResult();

        public static void Execute(IDbConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        public static object Scalar(IDbConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    public class SqliteProviderTests
    {
        private static ObjectRef Table(string name) => new ObjectRef { Kind = ObjectKind.Table, Name = name };

        [Fact]
        public async Task ReadAsync_ReadsTablesViewsIndexesKeysChecksAndTriggers()
        {
            using (var db = new SampleDatabase())
            using (var other = new SampleDatabase("CREATE TABLE remote (r INTEGER);"))
            using (var connection = db.Open())
            {
                SampleDatabase.Execute(connection, "ATTACH DATABASE '" + other.Path_ + "' AS other");
                var snapshot = await db.Provider.Schema.ReadAsync(connection, null, CancellationToken.None);

                Assert.StartsWith("SQLite 3.", snapshot.ServerVersion);
                Assert.Equal(new[] { "main", "other" }, snapshot.Catalogs.Select(c => c.Name));
                Assert.Equal(new[] { "child", "parent", "tags", "remote" }, snapshot.Tables.Select(t => t.Name));
                Assert.Equal("other", snapshot.Tables.Single(t => t.Name == "remote").Catalog);

                var parent = snapshot.Tables.Single(t => t.Name == "parent");
                Assert.Equal(new[] { "id", "code", "amount", "name", "total" }, parent.Columns.Select(c => c.Name));
                Assert.True(parent.Columns[0].IsIdentity);
                Assert.Equal("true", parent.Properties["autoincrement"]);
                Assert.False(parent.Columns[1].IsNullable);
                Assert.Equal(TypeCategory.Decimal, parent.Columns[2].TypeCategory);
                Assert.Equal(10, parent.Columns[2].Precision);
                Assert.Equal(2, parent.Columns[2].Scale);
                Assert.Equal(40, parent.Columns[3].Length);
                Assert.True(parent.Columns[4].IsComputed);
                Assert.Equal("true", parent.Columns[4].Properties["computed_stored"]);
                Assert.Equal(3, parent.RowCountEstimate);
                Assert.Equal(new[] { "id" }, parent.Constraints.Single(c => c.Type == ConstraintType.PrimaryKey).Columns);
                Assert.Equal(new[] { "code" }, parent.Constraints.Single(c => c.Type == ConstraintType.Unique).Columns);
                Assert.Equal("amount >= 0", parent.Constraints.Single(c => c.Type == ConstraintType.Check).Expression);

                var child = snapshot.Tables.Single(t => t.Name == "child");
                var key = child.Constraints.Single(c => c.Type == ConstraintType.ForeignKey);
                Assert.Equal("parent", key.ReferencedTable);
                Assert.Equal(new[] { "parent_id" }, key.Columns);
                Assert.Equal(new[] { "id" }, key.ReferencedColumns);
                Assert.Equal(ReferentialAction.Cascade, key.OnDelete);
                var check = child.Constraints.Single(c => c.Type == ConstraintType.Check);
                Assert.Equal("note_len", check.Name);
                Assert.Equal("length(note) < 100", check.Expression);
                var index = child.Indexes.Single();
                Assert.Equal("ix_child_note", index.Name);
                Assert.Equal(new[] { "note" }, index.Columns);
                Assert.Equal("note IS NOT NULL", index.Filter);
                var trigger = child.Triggers.Single();
                Assert.Equal(TriggerTiming.After, trigger.Timing);
                Assert.Equal(new[] { "INSERT" }, trigger.Events);

                var tags = snapshot.Tables.Single(t => t.Name == "tags");
                Assert.Equal("true", tags.Properties["without_rowid"]);
                Assert.Equal("true", tags.Properties["strict"]);

                var view = snapshot.Views.Single();
                Assert.Equal("v_parent", view.Name);
                Assert.Equal(new[] { "id", "code" }, view.Columns.Select(c => c.Name));
            }
        }

        [Fact]
        public async Task ReadAsync_ReportsProgressThroughItsSteps()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var steps = new List<SchemaProgress>();
                await db.Provider.Schema.ReadAsync(connection, new Progress(steps), CancellationToken.None);
                Assert.Equal(db.Provider.Schema.Steps.Select(s => s.Name), steps.Select(s => s.Step).Where(s => s != "Done").Distinct());
                Assert.Equal(100, steps.Last().Percent);
            }
        }

        private sealed class Progress : IProgress<SchemaProgress>
        {
            private readonly List<SchemaProgress> _items;
            public Progress(List<SchemaProgress> items) { _items = items; }
            public void Report(SchemaProgress value) => _items.Add(value);
        }

        [Fact]
        public async Task GetDefinitionAsync_GivesTheStoredCreateText_OrNullForOtherKinds()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var view = await db.Provider.Schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.View, Name = "V_PARENT" }, CancellationToken.None);
                Assert.Equal("CREATE VIEW v_parent AS SELECT id, code FROM parent", view);
                var trigger = await db.Provider.Schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Trigger, Catalog = "main", Name = "trg_child_ins" }, CancellationToken.None);
                Assert.StartsWith("CREATE TRIGGER trg_child_ins AFTER INSERT", trigger);
                Assert.Null(await db.Provider.Schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Index, Name = "ix_child_note" }, CancellationToken.None));
                Assert.Null(await db.Provider.Schema.GetDefinitionAsync(connection, Table("missing"), CancellationToken.None));
            }
        }

        [Fact]
        public async Task GetEstimatedPlanAsync_BuildsTheTreeFromParentIds()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var plan = await db.Provider.GetEstimatedPlanAsync(connection, "SELECT id FROM parent WHERE id = 1 UNION SELECT id FROM child", CancellationToken.None);
                Assert.Equal("SQLite", plan.Engine);
                Assert.Equal("QUERY PLAN", plan.Root.Operator);
                var compound = plan.Root.Children.Single();
                Assert.Equal("COMPOUND QUERY", compound.Operator);
                Assert.Equal(new[] { "LEFT-MOST SUBQUERY", "UNION" }, compound.Children.Select(c => c.Operator));
                Assert.Equal("USING TEMP B-TREE", compound.Children[1].Detail);
                var search = compound.Children[0].Children.Single();
                Assert.Equal("SEARCH", search.Operator);
                Assert.StartsWith("parent USING INTEGER PRIMARY KEY", search.Detail);
                Assert.Contains("|", plan.Raw);

                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    await Assert.ThrowsAnyAsync<OperationCanceledException>(() => db.Provider.GetEstimatedPlanAsync(connection, "SELECT 1", cancelled.Token));
                }
            }
        }

        [Fact]
        public async Task ReadTableAsync_GivesIncomingKeysDependentViewsAndColumnDetails()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var definition = await db.Provider.ReadTableAsync(connection, Table("parent"), CancellationToken.None);
                Assert.StartsWith("SQLite 3.", definition.ServerVersion);
                Assert.Equal(3, definition.Version.Major);
                var incoming = definition.IncomingForeignKeys.Single();
                Assert.Equal("child", incoming.ChildTable);
                Assert.Equal(new[] { "parent_id" }, incoming.ChildColumns);
                Assert.Equal(new[] { "id" }, incoming.ParentColumns);
                Assert.Equal(ReferentialAction.Cascade, incoming.OnDelete);
                Assert.Equal(new[] { "v_parent" }, definition.DependentViews);
                Assert.Single(definition.Notes);
                Assert.Equal("amount * 2", definition.Table.Columns.Single(c => c.Name == "total").Properties["computed_expression"]);
                Assert.Equal("true", definition.Table.Columns.Single(c => c.Name == "id").Properties["rowid_alias"]);

                var child = await db.Provider.ReadTableAsync(connection, Table("child"), CancellationToken.None);
                Assert.Equal("note", child.Table.Indexes.Single().Properties["descending_columns"]);
                Assert.Equal("trg_child_ins", child.Table.Triggers.Single().Name);
                Assert.Empty(child.DependentViews);

                Assert.Null(await db.Provider.ReadTableAsync(connection, Table("missing"), CancellationToken.None));
            }
        }

        private static List<ProviderStatement> Statements(params string[] texts) => texts.Select(t => new ProviderStatement { Text = t }).ToList();

        [Fact]
        public async Task CheckAsync_TriesTheScriptAndKeepsNothing()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                const string create = "CREATE TABLE IF NOT EXISTS \"__ez__chk_0a1b2c3d\" (\n    a INTEGER,\n    b TEXT CHECK (length(b) < 5)\n)";
                var clean = await db.Provider.CheckAsync(connection,
                    Statements(create, "CREATE INDEX \"__ez__chk_0a1b2c3d_ix\" ON \"__ez__chk_0a1b2c3d\" (b)"), 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Clean, clean.State);
                Assert.Equal(0L, SampleDatabase.Scalar(connection, "SELECT count(*) FROM sqlite_master WHERE name LIKE '__ez__chk%'"));

                var bad = await db.Provider.CheckAsync(connection,
                    Statements(create, "CREATE INDEX \"__ez__chk_0a1b2c3d_ix\" ON \"__ez__chk_0a1b2c3d\" (missing)"), 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Violations, bad.State);
                Assert.Equal(1, bad.StatementIndex);
                Assert.Equal(1, bad.ErrorNumber);
                Assert.Contains("missing", bad.Message);
                Assert.Equal(0L, SampleDatabase.Scalar(connection, "SELECT count(*) FROM sqlite_master WHERE name LIKE '__ez__chk%'"));

                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    var unknown = await db.Provider.CheckAsync(connection, Statements(create), 15, cancelled.Token);
                    Assert.Equal(TableCheckState.Indeterminate, unknown.State);
                }
            }
        }

        [Fact]
        public async Task ApplyAsync_DryRunRollsBack_AndARealRunKeepsTheChange()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var statements = Statements("ALTER TABLE parent ADD COLUMN extra TEXT", "UPDATE parent SET extra = code");
                var progress = new List<ApplyProgress>();
                var dry = await db.Provider.ApplyAsync(connection, statements, new ApplyOptions { RollBack = true }, new Collect<ApplyProgress>(progress), CancellationToken.None);
                Assert.True(dry.Success);
                Assert.True(dry.RolledBack);
                Assert.Equal(0, dry.AppliedCount);
                Assert.Equal(0L, SampleDatabase.Scalar(connection, "SELECT count(*) FROM pragma_table_info('parent') WHERE name = 'extra'"));

                var real = await db.Provider.ApplyAsync(connection, statements, new ApplyOptions(), null, CancellationToken.None);
                Assert.True(real.Success);
                Assert.False(real.RolledBack);
                Assert.Equal(2, real.AppliedCount);
                Assert.Equal("a", SampleDatabase.Scalar(connection, "SELECT extra FROM parent WHERE id = 1"));
            }
        }

        private sealed class Collect<T> : IProgress<T>
        {
            private readonly List<T> _items;
            public Collect(List<T> items) { _items = items; }
            public void Report(T value) => _items.Add(value);
        }

        [Fact]
        public async Task ApplyAsync_StopsOnIntegrityViolations_RollsBackAndRunsTheClosingStatements()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var statements = new List<ProviderStatement>
                {
                    new ProviderStatement { Text = "PRAGMA foreign_keys = off", OutsideTransaction = true },
                    new ProviderStatement { Text = "INSERT INTO child (parent_id, note) VALUES (999, 'orphan')" },
                    new ProviderStatement { Text = "PRAGMA foreign_key_check", IsIntegrityCheck = true },
                    new ProviderStatement { Text = "PRAGMA foreign_keys = on", OutsideTransaction = true },
                };
                var result = await db.Provider.ApplyAsync(connection, statements, new ApplyOptions(), null, CancellationToken.None);
                Assert.False(result.Success);
                Assert.True(result.RolledBack);
                Assert.Equal(2, result.FailedIndex);
                var violation = result.Violations.Single();
                Assert.Equal("child", violation.Table);
                Assert.Equal("parent", violation.ParentTable);
                Assert.Contains("child", violation.Text);
                Assert.Equal(0L, SampleDatabase.Scalar(connection, "SELECT count(*) FROM child WHERE note = 'orphan'"));
                Assert.Equal(1L, SampleDatabase.Scalar(connection, "PRAGMA foreign_keys"));
            }
        }

        [Fact]
        public async Task CountsRowsAndNulls_AndTheEstimateIsExact()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                Assert.Equal(3, (await db.Provider.CountRowsAsync(connection, Table("parent"), 10, CancellationToken.None)).Count);
                Assert.Equal(1, (await db.Provider.CountNullsAsync(connection, Table("parent"), "name", 10, CancellationToken.None)).Count);
                var estimate = await db.Provider.EstimateRowsAsync(connection, Table("child"), 10, CancellationToken.None);
                Assert.Equal(2, estimate.Count);
                Assert.True(estimate.IsExact);
                var missing = await db.Provider.CountRowsAsync(connection, Table("missing"), 10, CancellationToken.None);
                Assert.Null(missing.Count);
                Assert.Contains("no such table", missing.Message);
            }
        }

        private const string Forever = "CREATE VIEW forever AS WITH RECURSIVE c(x) AS (SELECT 1 UNION ALL SELECT x + 1 FROM c) SELECT x FROM c;";

        [Fact]
        public async Task LongStatements_AreInterrupted_ByTheTimeoutAndByCancel()
        {
            using (var db = new SampleDatabase(Forever))
            using (var connection = db.Open())
            {
                var count = await db.Provider.CountRowsAsync(connection, Table("forever"), 1, CancellationToken.None);
                Assert.True(count.TimedOut);
                Assert.Null(count.Count);

                var apply = await db.Provider.ApplyAsync(connection, Statements("CREATE TABLE t AS SELECT x FROM forever"),
                    new ApplyOptions { CommandTimeoutSeconds = 1 }, null, CancellationToken.None);
                Assert.False(apply.Success);
                Assert.True(apply.TimedOut);
                Assert.Equal(0L, SampleDatabase.Scalar(connection, "SELECT count(*) FROM sqlite_master WHERE name = 't'"));

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT count(*) FROM forever";
                    var running = Task.Run(() => command.ExecuteScalar());
                    var deadline = DateTime.UtcNow.AddSeconds(30);
                    while (!running.IsCompleted && DateTime.UtcNow < deadline)
                    {
                        await Task.Delay(200);
                        db.Provider.CancelCommand(connection, command);
                    }
                    var error = await Assert.ThrowsAsync<SqliteException>(() => running);
                    Assert.Equal(9, error.SqliteErrorCode);
                }
            }
        }

        [Fact]
        public async Task OpenConnectionAsync_RefusesAMissingFile_UnlessCreateOrMemoryIsAsked()
        {
            using (var db = new SampleDatabase())
            {
                string missing = Path.Combine(db.Folder, "missing.db");
                var error = await Assert.ThrowsAsync<FileNotFoundException>(() =>
                    db.Provider.OpenConnectionAsync(new ProviderConnection { ConnectionString = "Data Source=" + missing }, CancellationToken.None));
                Assert.Contains(missing, error.Message);
                Assert.False(File.Exists(missing));

                using (var created = db.Open("Data Source=" + missing + ";Mode=ReadWriteCreate"))
                    Assert.True(File.Exists(missing));
                using (var memory = db.Open("Data Source=:memory:"))
                    Assert.Equal(1L, SampleDatabase.Scalar(memory, "SELECT 1"));

                // Read-write by default, and each connection is its own (no pooling).
                using (var connection = db.Open())
                {
                    SampleDatabase.Execute(connection, "CREATE TABLE written (x)");
                    Assert.Contains("Pooling=False", ((SqliteConnection)connection).ConnectionString);
                }

                Assert.StartsWith("Connected to SQLite 3.", await db.Provider.TestConnectionAsync(new ProviderConnection { ConnectionString = db.ConnectionString }, CancellationToken.None));
                Assert.StartsWith("Could not open the database: ", await db.Provider.TestConnectionAsync(new ProviderConnection { ConnectionString = "Data Source=" + Path.Combine(db.Folder, "none.db") }, CancellationToken.None));
            }
        }

        [Fact]
        public void DescribeError_GivesTheEngineCode_ForSqliteErrorsOnly()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var error = Assert.Throws<SqliteException>(() => SampleDatabase.Execute(connection, "SELEC 1"));
                var described = db.Provider.DescribeError(error);
                Assert.Equal("1", described.Code);
                Assert.Contains("syntax error", described.Message);
                Assert.Null(db.Provider.DescribeError(new InvalidOperationException("not sqlite")));
            }
        }

        [Fact]
        public async Task ReadSystemObjectsAsync_ListsTheSchemaTablesAndTheSequenceTable()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var objects = await db.Provider.ReadSystemObjectsAsync(connection, CancellationToken.None);
                Assert.Equal(new[] { "sqlite_master", "sqlite_schema", "sqlite_temp_master", "sqlite_temp_schema", "sqlite_sequence" }, objects.Select(o => o.Name));
                var master = (DbTable)objects[0];
                Assert.Equal(new[] { "type", "name", "tbl_name", "rootpage", "sql" }, master.Columns.Select(c => c.Name));
                Assert.Equal("INTEGER", master.Columns[3].NativeType);
            }
        }

        [Fact]
        public void Dialect_QuotesNamesAndLiterals_AndKnowsItsStatements()
        {
            var dialect = new SqliteProvider().Dialect;
            Assert.Equal("\"a\"\"b\"", dialect.QuoteIdentifier("a\"b"));
            Assert.Equal("\"other\".\"t\"", dialect.QuoteName(new ObjectRef { Catalog = "other", Name = "t" }));
            Assert.Equal("'it''s'", dialect.StringLiteral("it's"));
            Assert.Equal("NULL", dialect.StringLiteral(null));
            Assert.Equal(147, dialect.Keywords.Count);
            Assert.True(dialect.IsKeyword("without"));
            Assert.False(dialect.IsKeyword("sqlite_master"));
            Assert.Equal(new[] { "ATTACH", "DETACH" }, dialect.ForbiddenStatements);
            Assert.Null(dialect.BatchSeparator);
            Assert.Equal("EXPLAIN QUERY PLAN ", dialect.Plan.Prefix);
            Assert.True(dialect.IsSchemaChange("-- note\n  alter table t add c"));
            Assert.True(dialect.IsSchemaChange("DROP VIEW v"));
            Assert.False(dialect.IsSchemaChange("SELECT * FROM created"));
        }

        [Fact]
        public void TypeMapper_ReadsCategoriesAndSizesFromTheDeclaredType()
        {
            Assert.Equal(TypeCategory.Other, SqliteTypeMapper.Category(null));
            Assert.Equal(TypeCategory.Binary, SqliteTypeMapper.Category("blob"));
            Assert.Equal(TypeCategory.DateTime, SqliteTypeMapper.Category("DATETIME"));
            Assert.Equal(TypeCategory.Integer, SqliteTypeMapper.Category("BIGINT"));
            Assert.Equal(TypeCategory.Float, SqliteTypeMapper.Category("REAL"));
            Assert.Equal(TypeCategory.Text, SqliteTypeMapper.Category("NVARCHAR(20)"));
            Assert.Equal(TypeCategory.Decimal, SqliteTypeMapper.Category("WHATEVER"));
            Assert.Equal(20, SqliteTypeMapper.Length("varchar( 20 )"));
            Assert.Null(SqliteTypeMapper.Length("DECIMAL(10,2)"));
            Assert.Equal(10, SqliteTypeMapper.Precision("DECIMAL(10,2)"));
            Assert.Equal(2, SqliteTypeMapper.Scale("DECIMAL(10,2)"));
            Assert.Equal(0, SqliteTypeMapper.Scale("NUMERIC(8)"));
        }

        [Fact]
        public void Editor_BuildsAndValidatesTheFileField_AndTestsIt()
        {
            using (var db = new SampleDatabase())
            using (var editor = (SqliteEditor)db.Provider.CreateConnectionEditor())
            {
                Assert.Equal(ConnectionType.SQLite, editor.EngineType);
                Assert.NotNull(editor.ValidateFields());
                editor.LoadConnectionString("Filename=" + Path.Combine(db.Folder, "nowhere", "x.db"));
                Assert.NotNull(editor.ValidateFields());
                editor.LoadConnectionString("Data Source=:memory:");
                Assert.Null(editor.ValidateFields());

                int edits = 0;
                editor.FieldsEdited += (s, e) => edits++;
                editor.LoadConnectionString(db.ConnectionString);
                Assert.True(edits > 0);
                Assert.Null(editor.ValidateFields());
                Assert.Equal("sample", editor.SuggestedName);
                Assert.Equal("sample.db", editor.DatabaseName);
                Assert.Equal(db.Path_, new SqliteConnectionStringBuilder(editor.BuildConnectionString()).DataSource);
                // The editor lives on a UI thread: its test completes through that thread's message loop.
                var test = editor.TestConnectionAsync();
                UiThread.Wait(test);
                Assert.StartsWith("Connected to SQLite 3.", test.Result);
            }
        }

        [Fact]
        public void ThePlugin_ShipsInTheAppsPluginsFolder_AsTheHostReadsIt()
        {
            string folder = ShippedProvider.Folder(typeof(SqliteProviderTests), "ezsql.provider.sqlite", out JObject manifest);
            var assembly = System.Reflection.AssemblyName.GetAssemblyName(Path.Combine(folder, (string)manifest["entry"]));
            Assert.Equal("TalnoTo.Providers.SQLite", assembly.Name);
            Assert.Equal(typeof(SqliteProvider).FullName, (string)manifest["entryType"]);
            foreach (string privateDll in new[] { "Microsoft.Data.Sqlite.dll", "SQLitePCLRaw.core.dll", "SQLitePCLRaw.batteries_v2.dll", "SQLitePCLRaw.provider.sqlite3.dll" })
                Assert.True(File.Exists(Path.Combine(folder, privateDll)), privateDll);

            var provider = new SqliteProvider();
            Assert.Equal(ConnectionType.SQLite, provider.Type);
            Assert.Equal("SQLite", provider.DisplayName);
            Assert.True(provider.Capabilities.HasCatalogs);
            Assert.True(provider.Capabilities.Has(Capability.Completion | Capability.Guard | Capability.Script));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, provider.LogoPng.Take(4));
        }
    }
}
