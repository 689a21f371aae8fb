using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.PostgreSql;
using Xunit;

namespace TalnoTo.Providers.PostgreSql.Tests
{
    /// <summary>
    /// A schema of its own on the test server (RENLEFEN_TEST_PGSQL, else the local renlefen_test
    /// database), with a small set of objects, dropped afterwards.
    /// </summary>
    public sealed class SampleSchema : IDisposable
    {
        public static readonly string ConnectionString =
            Environment.GetEnvironmentVariable("RENLEFEN_TEST_PGSQL")
            ?? "Host=127.0.0.1;Port=5432;Username=renlefen;Password=renlefen;Database=renlefen_test";

        public const string Objects = @"
CREATE TYPE {0}.mood AS ENUM ('sad', 'ok', 'happy');
CREATE TYPE {0}.pair AS (a integer, b text);
CREATE DOMAIN {0}.posint AS integer DEFAULT 1 NOT NULL CONSTRAINT posint_check CHECK (VALUE > 0);
CREATE TABLE {0}.parent (
    id integer GENERATED ALWAYS AS IDENTITY (START WITH 10 INCREMENT BY 5) PRIMARY KEY,
    code varchar(20) NOT NULL UNIQUE,
    price numeric(10,2) CHECK (price >= 0),
    m {0}.mood,
    twice integer GENERATED ALWAYS AS (id * 2) STORED,
    note text COLLATE ""C"");
COMMENT ON TABLE {0}.parent IS 'the parent';
COMMENT ON COLUMN {0}.parent.code IS 'a code';
CREATE TABLE {0}.child (
    cid serial PRIMARY KEY,
    parent_id integer REFERENCES {0}.parent (id) ON DELETE CASCADE DEFERRABLE INITIALLY DEFERRED,
    flag boolean,
    ch char(4));
CREATE INDEX child_partial ON {0}.child (parent_id DESC, cid) INCLUDE (flag) WITH (fillfactor = 70) WHERE flag;
CREATE UNIQUE INDEX child_nnd ON {0}.child (ch) NULLS NOT DISTINCT;
CREATE INDEX child_expr ON {0}.child (lower(ch));
CREATE VIEW {0}.v_parent AS SELECT id, code FROM {0}.parent;
CREATE MATERIALIZED VIEW {0}.mv_parent AS SELECT id FROM {0}.parent;
CREATE SEQUENCE {0}.seq1 START 5 INCREMENT 2 CACHE 3 CYCLE;
CREATE FUNCTION {0}.add(a integer, b integer) RETURNS integer LANGUAGE sql AS 'SELECT a + b';
CREATE FUNCTION {0}.add(a numeric, b numeric) RETURNS numeric LANGUAGE sql AS 'SELECT a + b';
CREATE FUNCTION {0}.tf(p integer) RETURNS TABLE (x integer, y text) LANGUAGE sql AS 'SELECT p, ''a''';
CREATE FUNCTION {0}.va(VARIADIC xs integer[]) RETURNS integer LANGUAGE sql AS 'SELECT 1';
CREATE FUNCTION {0}.io(INOUT a integer, OUT b text) LANGUAGE sql AS 'SELECT a, ''x''';
CREATE PROCEDURE {0}.proc(a integer) LANGUAGE sql AS 'SELECT 1';
CREATE FUNCTION {0}.trg() RETURNS trigger LANGUAGE plpgsql AS 'BEGIN RETURN NEW; END';
CREATE TRIGGER parent_trg BEFORE INSERT OR UPDATE ON {0}.parent FOR EACH ROW EXECUTE FUNCTION {0}.trg();
CREATE TRIGGER v_trg INSTEAD OF INSERT ON {0}.v_parent FOR EACH ROW EXECUTE FUNCTION {0}.trg();
CREATE FUNCTION {0}.evt() RETURNS event_trigger LANGUAGE plpgsql AS 'BEGIN END';
CREATE EVENT TRIGGER {0}_evt ON ddl_command_end WHEN TAG IN ('CREATE TABLE', 'ALTER TABLE') EXECUTE FUNCTION {0}.evt();
ALTER EVENT TRIGGER {0}_evt DISABLE;
INSERT INTO {0}.parent (code, price, note) VALUES ('a', 1, 'first'), ('b', 2, NULL), ('c', 3, 'third');
INSERT INTO {0}.child (parent_id, flag, ch) VALUES (10, true, 'x'), (10, NULL, 'y');
ANALYZE {0}.parent;
ANALYZE {0}.child;";

        public SampleSchema()
        {
            Name = "rf_" + Guid.NewGuid().ToString("N").Substring(0, 10);
            using (var connection = Open())
                Execute(connection, "CREATE SCHEMA " + Name + ";" + string.Format(Objects, Name));
        }

        public readonly PostgreSqlProvider Provider = new PostgreSqlProvider();
        public string Name { get; }

        public ObjectRef Ref(ObjectKind kind, string name, string signature = null) =>
            new ObjectRef { Kind = kind, Schema = Name, Name = name, Signature = signature };

        public IDbConnection Open() => Open(ConnectionString);

        public IDbConnection Open(string connectionString) =>
            Provider.OpenConnectionAsync(Connection(connectionString), CancellationToken.None).GetAwaiter().GetResult();

        public static ProviderConnection Connection(string connectionString) =>
            new ProviderConnection { ConnectionString = connectionString, ConnectTimeoutSeconds = 10, CommandTimeoutSeconds = 30 };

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
            using (var connection = Open())
                Execute(connection, "DROP EVENT TRIGGER IF EXISTS " + Name + "_evt; DROP SCHEMA " + Name + " CASCADE;");
        }
    }

    public class PostgreSqlProviderTests
    {
        [Fact]
        public async Task TestConnectionAsync_NamesTheServer_AndDescribesARefusal()
        {
            var provider = new PostgreSqlProvider();
            var answer = await provider.TestConnectionAsync(SampleSchema.Connection(SampleSchema.ConnectionString), CancellationToken.None);
            Assert.StartsWith("Connected to ", answer);
            Assert.Contains(" - PostgreSQL ", answer);

            var builder = new NpgsqlConnectionStringBuilder(SampleSchema.ConnectionString) { Username = "rf_nobody_" + Guid.NewGuid().ToString("N").Substring(0, 6) };
            var refused = await provider.TestConnectionAsync(SampleSchema.Connection(builder.ConnectionString), CancellationToken.None);
            Assert.StartsWith("Connection failed: 28000: ", refused);
            Assert.Contains(builder.Username, refused);

            var error = await Assert.ThrowsAsync<PostgresException>(() => provider.OpenConnectionAsync(SampleSchema.Connection(builder.ConnectionString), CancellationToken.None));
            Assert.Equal("28000", provider.DescribeError(error).Code);
        }

        [Fact]
        public async Task ReadAsync_ReadsTheSchemaObjectsWithTheirDetails()
        {
            using (var db = new SampleSchema())
            using (var connection = db.Open())
            {
                var steps = new List<SchemaProgress>();
                var snapshot = await db.Provider.Schema.ReadAsync(connection, new Collect<SchemaProgress>(steps), CancellationToken.None);
                Assert.Equal(100, steps.Last().Percent);
                Assert.StartsWith("PostgreSQL ", snapshot.ServerVersion);
                Assert.Contains(snapshot.Schemas, s => s.Name == db.Name);
                Assert.DoesNotContain(snapshot.Schemas, s => s.Name == "pg_catalog");

                var parent = snapshot.Tables.Single(t => t.Schema == db.Name && t.Name == "parent");
                Assert.Equal(new[] { "id", "code", "price", "m", "twice", "note" }, parent.Columns.Select(c => c.Name));
                Assert.True(parent.Columns[0].IsIdentity && parent.Columns[0].IsPrimaryKey);
                Assert.Equal(TypeCategory.Decimal, parent.Columns[2].TypeCategory);
                Assert.Equal(10, parent.Columns[2].Precision);
                Assert.Equal(2, parent.Columns[2].Scale);
                Assert.Equal(20, parent.Columns[1].Length);
                Assert.Equal("character varying(20)", parent.Columns[1].NativeType);
                Assert.Equal(3, parent.RowCountEstimate);
                Assert.Equal(new[] { "code" }, parent.Constraints.Single(c => c.Type == ConstraintType.Unique).Columns);
                Assert.Equal("price >= (0)::numeric", parent.Constraints.Single(c => c.Type == ConstraintType.Check).Expression);
                Assert.Equal(ObjectKind.Table, parent.Triggers.Single().ParentKind);
                Assert.Equal(TriggerTiming.Before, parent.Triggers[0].Timing);
                Assert.Equal(new[] { "INSERT", "UPDATE" }, parent.Triggers[0].Events);

                var child = snapshot.Tables.Single(t => t.Schema == db.Name && t.Name == "child");
                Assert.True(child.Columns[0].IsIdentity);
                var key = child.Constraints.Single(c => c.Type == ConstraintType.ForeignKey);
                Assert.Equal("parent", key.ReferencedTable);
                Assert.Equal(new[] { "parent_id" }, key.Columns);
                Assert.Equal(new[] { "id" }, key.ReferencedColumns);
                Assert.Equal(ReferentialAction.Cascade, key.OnDelete);
                Assert.Equal(ReferentialAction.NoAction, key.OnUpdate);
                var partial = child.Indexes.Single(i => i.Name == "child_partial");
                Assert.Equal(new[] { "parent_id", "cid" }, partial.Columns);
                Assert.Equal(new[] { "flag" }, partial.IncludedColumns);
                Assert.Equal("flag", partial.Filter);
                Assert.Equal(new[] { "(expression)" }, child.Indexes.Single(i => i.Name == "child_expr").Columns);
                Assert.DoesNotContain(child.Indexes, i => i.Name == "child_pkey");

                var views = snapshot.Views.Where(v => v.Schema == db.Name).ToList();
                Assert.Equal(new[] { "mv_parent", "v_parent" }, views.Select(v => v.Name));
                Assert.Equal("materialized", views[0].Properties["subtype"]);
                Assert.StartsWith("CREATE MATERIALIZED VIEW \"" + db.Name + "\".\"mv_parent\" AS  -- CREATE line generated", views[0].Definition);
                Assert.Equal(new[] { "id", "code" }, views[1].Columns.Select(c => c.Name));
                Assert.Equal(ObjectKind.View, views[1].Triggers.Single().ParentKind);
                Assert.Equal(TriggerTiming.InsteadOf, views[1].Triggers[0].Timing);

                var routines = snapshot.Routines.Where(r => r.Schema == db.Name).ToList();
                Assert.Equal(new[] { "a integer, b integer", "a numeric, b numeric" }, routines.Where(r => r.Name == "add").Select(r => r.Signature));
                Assert.Equal(ObjectKind.Procedure, routines.Single(r => r.Name == "proc").Kind);
                var tf = routines.Single(r => r.Name == "tf");
                Assert.Equal(ObjectKind.TableFunction, tf.Kind);
                Assert.Equal(new[] { "x", "y" }, tf.ResultColumns.Select(c => c.Name));
                Assert.Equal(new[] { "p" }, tf.Parameters.Select(p => p.Name));
                var add = routines.First(r => r.Name == "add");
                Assert.Equal(new[] { ParameterMode.Return, ParameterMode.In, ParameterMode.In }, add.Parameters.Select(p => p.Direction).ToArray());
                Assert.Equal(ParameterMode.Variadic, routines.Single(r => r.Name == "va").Parameters.Single(p => p.Name == "xs").Direction);
                Assert.Equal(new[] { ParameterMode.InOut, ParameterMode.Out }, routines.Single(r => r.Name == "io").Parameters.Where(p => p.Name != null).Select(p => p.Direction).ToArray());
                Assert.StartsWith("CREATE OR REPLACE FUNCTION", add.Definition);

                var sequence = snapshot.Sequences.Single(s => s.Schema == db.Name && s.Name == "seq1");
                Assert.Equal("5", sequence.StartValue);
                Assert.Equal("2", sequence.Increment);
                Assert.True(sequence.IsCycle);
                Assert.False(sequence.IsOwnedByColumn);
                Assert.True(snapshot.Sequences.Single(s => s.Schema == db.Name && s.Name == "child_cid_seq").IsOwnedByColumn);

                var types = snapshot.UserTypes.Where(t => t.Schema == db.Name).ToList();
                Assert.Equal(new[] { "sad", "ok", "happy" }, types.Single(t => t.Name == "mood" && t.TypeKind == UserTypeKind.Enum).Members);
                Assert.Equal(new[] { "a integer", "b text" }, types.Single(t => t.Name == "pair" && t.TypeKind == UserTypeKind.Composite).Members);
                var domain = types.Single(t => t.Name == "posint");
                Assert.Equal(UserTypeKind.Domain, domain.TypeKind);
                Assert.Equal("integer", domain.BaseType);
                Assert.False(domain.IsNullable);

                var eventTrigger = snapshot.Triggers.Single(t => t.Name == db.Name + "_evt");
                Assert.Equal(ObjectKind.Database, eventTrigger.ParentKind);
                Assert.True(eventTrigger.IsDisabled);
                Assert.Equal(new[] { "ddl_command_end" }, eventTrigger.Events);
                Assert.Empty(snapshot.Warnings);
            }
        }

        [Fact]
        public async Task GetDefinitionAsync_GivesEachKindsCreateText()
        {
            using (var db = new SampleSchema())
            using (var connection = db.Open())
            {
                var schema = db.Provider.Schema;
                Assert.Equal("CREATE OR REPLACE VIEW " + db.Name + ".v_parent AS\n SELECT parent.id,\n    parent.code\n   FROM " + db.Name + ".parent;",
                    await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.View, "v_parent"), CancellationToken.None));
                var numeric = await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.ScalarFunction, "add", "a numeric, b numeric"), CancellationToken.None);
                Assert.StartsWith("CREATE OR REPLACE FUNCTION " + db.Name + ".add(a numeric, b numeric)", numeric);
                Assert.Equal("CREATE SEQUENCE \"" + db.Name + "\".\"seq1\" AS bigint\n    START WITH 5\n    INCREMENT BY 2\n    MINVALUE 1\n    MAXVALUE 9223372036854775807\n    CACHE 3\n    CYCLE;",
                    await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.Sequence, "seq1"), CancellationToken.None));
                Assert.Equal("CREATE TYPE \"" + db.Name + "\".\"mood\" AS ENUM ('sad', 'ok', 'happy');",
                    await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.UserType, "mood"), CancellationToken.None));
                Assert.Equal("CREATE TYPE \"" + db.Name + "\".\"pair\" AS (\n    \"a\" integer,\n    \"b\" text\n);",
                    await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.UserType, "pair"), CancellationToken.None));
                Assert.Equal("CREATE DOMAIN \"" + db.Name + "\".\"posint\" AS integer DEFAULT 1 NOT NULL\n    CONSTRAINT \"posint_check\" CHECK ((VALUE > 0));",
                    await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.UserType, "posint"), CancellationToken.None));
                Assert.StartsWith("CREATE TRIGGER parent_trg BEFORE INSERT OR UPDATE ON " + db.Name + ".parent",
                    await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.Trigger, "parent_trg"), CancellationToken.None));
                Assert.Equal("CREATE EVENT TRIGGER \"" + db.Name + "_evt\" ON ddl_command_end  -- CREATE line generated by RenleFen: the engine does not store it\n    WHEN TAG IN ('CREATE TABLE', 'ALTER TABLE')\n    EXECUTE FUNCTION " + db.Name + ".evt();",
                    await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Trigger, Name = db.Name + "_evt" }, CancellationToken.None));
                Assert.Null(await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.Table, "parent"), CancellationToken.None));
                Assert.Null(await schema.GetDefinitionAsync(connection, db.Ref(ObjectKind.View, "missing"), CancellationToken.None));
            }
        }

        [Fact]
        public async Task GetEstimatedPlanAsync_BuildsTheTreeWithOwnCosts()
        {
            using (var db = new SampleSchema())
            using (var connection = db.Open())
            {
                var plan = await db.Provider.GetEstimatedPlanAsync(connection,
                    "SELECT p.code FROM " + db.Name + ".parent p JOIN " + db.Name + ".child c ON c.parent_id = p.id", CancellationToken.None);
                Assert.Equal("PostgreSQL", plan.Engine);
                Assert.Equal("JSON", plan.RawFormat);
                Assert.EndsWith("Join", plan.Root.Operator);
                Assert.Equal(2, plan.Root.Children.Count);
                Assert.Contains(Flatten(plan.Root), n => n.Detail.StartsWith("on " + db.Name + ".child as c"));
                Assert.InRange(Flatten(plan.Root).Sum(n => n.CostPercent.Value), 99.9, 100.1);
                Assert.Contains(plan.Root.Properties, p => p.Key == "Output" && p.Value == "p.code");

                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    await Assert.ThrowsAnyAsync<OperationCanceledException>(() => db.Provider.GetEstimatedPlanAsync(connection, "SELECT 1", cancelled.Token));
                }
            }
        }

        private static IEnumerable<PlanNode> Flatten(PlanNode node) => new[] { node }.Concat(node.Children.SelectMany(Flatten));

        [Fact]
        public async Task ReadTableAsync_GivesKeysIndexesIdentityAndDependents()
        {
            using (var db = new SampleSchema())
            using (var connection = db.Open())
            {
                var definition = await db.Provider.ReadTableAsync(connection, db.Ref(ObjectKind.Table, "parent"), CancellationToken.None);
                Assert.StartsWith("PostgreSQL ", definition.ServerVersion);
                Assert.True(definition.Version.Major >= 10);
                var table = definition.Table;
                Assert.Equal("the parent", table.Properties["description"]);
                var id = table.Columns[0];
                Assert.True(id.IsIdentity && id.IsPrimaryKey);
                Assert.Equal("ALWAYS", id.Properties["identity_mode"]);
                Assert.Equal("10", id.Properties["identity_seed"]);
                Assert.Equal("5", id.Properties["identity_increment"]);
                Assert.Equal("\"" + db.Name + "\".\"parent_id_seq\"", id.Properties["identity_sequence"]);
                Assert.Equal("a code", table.Columns[1].Properties["description"]);
                Assert.Equal("numeric(10,2)", table.Columns[2].NativeType);
                Assert.Equal("id * 2", table.Columns[4].Properties["computed_expression"].Trim('(', ')'));
                Assert.True(table.Columns[4].IsComputed);
                Assert.Equal("C", table.Columns[5].Properties["collation"]);
                Assert.Equal("price >= (0)::numeric", table.Constraints.Single(c => c.Type == ConstraintType.Check).Expression.Trim('(', ')'));
                var incoming = definition.IncomingForeignKeys.Single();
                Assert.Equal("child", incoming.ChildTable);
                Assert.Equal(new[] { "parent_id" }, incoming.ChildColumns);
                Assert.Equal(new[] { "id" }, incoming.ParentColumns);
                Assert.Equal(ReferentialAction.Cascade, incoming.OnDelete);
                Assert.Equal(new[] { db.Name + ".mv_parent", db.Name + ".v_parent" }, definition.DependentViews);
                Assert.Equal("parent_trg", table.Triggers.Single().Name);

                var child = (await db.Provider.ReadTableAsync(connection, db.Ref(ObjectKind.Table, "child"), CancellationToken.None));
                Assert.Equal("serial", child.Table.Columns[0].Properties["identity_generation"]);
                Assert.Equal("deferred", child.Table.Constraints.Single(c => c.Type == ConstraintType.ForeignKey).Properties["deferrable"]);
                var partial = child.Table.Indexes.Single(i => i.Name == "child_partial");
                Assert.Equal("parent_id", partial.Properties["descending_columns"]);
                Assert.Equal("70", partial.Properties["index_fillfactor"]);
                Assert.Equal(new[] { "flag" }, partial.IncludedColumns);
                Assert.Equal("flag", partial.Filter);
                Assert.Equal("true", child.Table.Indexes.Single(i => i.Name == "child_nnd").Properties["nulls_not_distinct"]);
                Assert.DoesNotContain(child.Table.Indexes, i => i.Name == "child_expr");
                Assert.Contains(child.Notes, n => n.Contains("child_expr"));

                Assert.Null(await db.Provider.ReadTableAsync(connection, db.Ref(ObjectKind.Table, "missing"), CancellationToken.None));
            }
        }

        private static List<ProviderStatement> Statements(params string[] texts) => texts.Select(t => new ProviderStatement { Text = t }).ToList();

        [Fact]
        public async Task CheckAsync_TriesTheScriptInATransactionAndKeepsNothing()
        {
            using (var db = new SampleSchema())
            using (var connection = db.Open())
            {
                string create = "CREATE TABLE " + db.Name + ".checked (\n    a integer,\n    b text CHECK (length(b) < 5)\n)";
                var clean = await db.Provider.CheckAsync(connection, Statements(create, "CREATE INDEX ON " + db.Name + ".checked (b)"), 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Clean, clean.State);
                var bad = await db.Provider.CheckAsync(connection, Statements(create, "CREATE INDEX ON " + db.Name + ".checked (b)\n  WHERE missing > 0"), 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Violations, bad.State);
                Assert.Equal(1, bad.StatementIndex);
                Assert.Equal(2, bad.LineNumber);
                Assert.Contains("missing", bad.Message);
                Assert.Equal(0L, SampleSchema.Scalar(connection, "SELECT count(*) FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE n.nspname = '" + db.Name + "' AND c.relname LIKE 'checked%'"));

                var slow = await db.Provider.CheckAsync(connection, Statements("SELECT pg_sleep(10)"), 1, CancellationToken.None);
                Assert.Equal(TableCheckState.Incomplete, slow.State);
                Assert.Contains("1 seconds", slow.Message);
                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    Assert.Equal(TableCheckState.Incomplete, (await db.Provider.CheckAsync(connection, Statements(create), 15, cancelled.Token)).State);
                }
                Assert.Equal(1, SampleSchema.Scalar(connection, "SELECT 1"));
            }
        }

        [Fact]
        public async Task ApplyAsync_DryRunRollsBack_ARealRunKeepsIt_AndAFailureNamesItsLine()
        {
            using (var db = new SampleSchema())
            using (var connection = db.Open())
            {
                var statements = Statements("ALTER TABLE " + db.Name + ".parent ADD COLUMN extra text", "UPDATE " + db.Name + ".parent SET extra = code");
                var progress = new List<ApplyProgress>();
                var dry = await db.Provider.ApplyAsync(connection, statements, new ApplyOptions { RollBack = true }, new Collect<ApplyProgress>(progress), CancellationToken.None);
                Assert.True(dry.Success && dry.RolledBack);
                Assert.Equal(0, dry.AppliedCount);
                Assert.Equal(2, progress.Count);
                string hasExtra = "SELECT count(*) FROM information_schema.columns WHERE table_schema = '" + db.Name + "' AND table_name = 'parent' AND column_name = 'extra'";
                Assert.Equal(0L, SampleSchema.Scalar(connection, hasExtra));
                var outside = new List<ProviderStatement> { new ProviderStatement { Text = "CREATE TABLE " + db.Name + ".outside (a int)", OutsideTransaction = true } };
                outside.AddRange(statements);
                Assert.True((await db.Provider.ApplyAsync(connection, outside, new ApplyOptions { RollBack = true }, null, CancellationToken.None)).RolledBack);
                Assert.Equal(0L, SampleSchema.Scalar(connection, "SELECT count(*) FROM information_schema.tables WHERE table_schema = '" + db.Name + "' AND table_name = 'outside'"));

                var real = await db.Provider.ApplyAsync(connection, statements, new ApplyOptions(), null, CancellationToken.None);
                Assert.True(real.Success);
                Assert.False(real.RolledBack);
                Assert.Equal(2, real.AppliedCount);
                Assert.Equal(1L, SampleSchema.Scalar(connection, hasExtra));

                var failing = new List<ProviderStatement>
                {
                    new ProviderStatement { Text = "ALTER TABLE " + db.Name + ".parent ADD COLUMN other text" },
                    new ProviderStatement { Text = "UPDATE " + db.Name + ".parent\nSET nothing = 1" },
                    new ProviderStatement { Text = "CREATE INDEX CONCURRENTLY ON " + db.Name + ".parent (other)", OutsideTransaction = true },
                };
                var failed = await db.Provider.ApplyAsync(connection, failing, new ApplyOptions(), null, CancellationToken.None);
                Assert.False(failed.Success);
                Assert.True(failed.RolledBack);
                Assert.Equal(1, failed.FailedIndex);
                Assert.Equal(2, failed.ErrorLine);
                Assert.Contains("nothing", failed.ErrorMessage);
                Assert.Equal(3, failed.Remaining.Count);
                Assert.Equal(0L, SampleSchema.Scalar(connection, "SELECT count(*) FROM information_schema.columns WHERE table_schema = '" + db.Name + "' AND column_name = 'other'"));

                var closing = await db.Provider.ApplyAsync(connection, failing.Where((s, i) => i != 1).ToList(), new ApplyOptions(), null, CancellationToken.None);
                Assert.True(closing.Success);
                Assert.Equal(2, closing.AppliedCount);

                var timedOut = await db.Provider.ApplyAsync(connection, Statements("SELECT pg_sleep(10)"), new ApplyOptions { CommandTimeoutSeconds = 1 }, null, CancellationToken.None);
                Assert.False(timedOut.Success);
                Assert.True(timedOut.TimedOut);
            }
        }

        private sealed class Collect<T> : IProgress<T>
        {
            private readonly List<T> _items;
            public Collect(List<T> items) { _items = items; }
            public void Report(T value) => _items.Add(value);
        }

        [Fact]
        public async Task CountsRowsAndNulls_AndEstimatesFromStatistics()
        {
            using (var db = new SampleSchema())
            using (var connection = db.Open())
            {
                Assert.Equal(3, (await db.Provider.CountRowsAsync(connection, db.Ref(ObjectKind.Table, "parent"), 10, CancellationToken.None)).Count);
                Assert.Equal(1, (await db.Provider.CountNullsAsync(connection, db.Ref(ObjectKind.Table, "parent"), "note", 10, CancellationToken.None)).Count);
                var estimate = await db.Provider.EstimateRowsAsync(connection, db.Ref(ObjectKind.Table, "child"), 10, CancellationToken.None);
                Assert.Equal(2, estimate.Count);
                Assert.False(estimate.IsExact);

                SampleSchema.Execute(connection, "CREATE TABLE " + db.Name + ".fresh (x int)");
                var none = await db.Provider.EstimateRowsAsync(connection, db.Ref(ObjectKind.Table, "fresh"), 10, CancellationToken.None);
                Assert.Null(none.Count);
                Assert.NotNull(none.Message);

                var missing = await db.Provider.CountRowsAsync(connection, db.Ref(ObjectKind.Table, "missing"), 10, CancellationToken.None);
                Assert.Null(missing.Count);
                Assert.Contains("does not exist", missing.Message);

                SampleSchema.Execute(connection, "CREATE VIEW " + db.Name + ".slow AS SELECT 1 AS x FROM pg_sleep(10)");
                var slow = await db.Provider.CountRowsAsync(connection, db.Ref(ObjectKind.View, "slow"), 1, CancellationToken.None);
                Assert.True(slow.TimedOut);
                Assert.Null(slow.Count);
                Assert.Equal(1, SampleSchema.Scalar(connection, "SELECT 1"));
            }
        }

        [Fact]
        public async Task CancelCommand_StopsARunningStatement_AndTheErrorIsDescribed()
        {
            var provider = new PostgreSqlProvider();
            using (var connection = await provider.OpenConnectionAsync(SampleSchema.Connection(SampleSchema.ConnectionString), CancellationToken.None))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT pg_sleep(30)";
                var running = Task.Run(() => command.ExecuteScalar());
                var deadline = DateTime.UtcNow.AddSeconds(20);
                while (!running.IsCompleted && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(300);
                    provider.CancelCommand(connection, command);
                }
                var error = await Assert.ThrowsAsync<OperationCanceledException>(() => running);
                Assert.Equal("57014", provider.DescribeError(error.InnerException).Code);

                var syntax = Assert.ThrowsAny<Exception>(() => SampleSchema.Scalar(connection, "SELECT 1 FRM x"));
                var described = provider.DescribeError(syntax);
                Assert.Equal("42601", described.Code);
                Assert.Equal("ERROR", described.Severity);
                Assert.Equal(14, described.Position);
                Assert.Null(provider.DescribeError(new InvalidOperationException()));
            }
        }

        [Fact]
        public async Task ListenForMessages_PassesNoticesAndWarnings_UntilDisposed()
        {
            var provider = new PostgreSqlProvider();
            using (var connection = await provider.OpenConnectionAsync(SampleSchema.Connection(SampleSchema.ConnectionString), CancellationToken.None))
            {
                var messages = new List<ProviderMessage>();
                using (provider.ListenForMessages(connection, messages.Add))
                    SampleSchema.Execute(connection, "DO $$ BEGIN RAISE NOTICE 'hello %', 1; RAISE WARNING 'careful'; END $$");
                SampleSchema.Execute(connection, "DO $$ BEGIN RAISE NOTICE 'unheard'; END $$");
                Assert.Equal(new[] { "hello 1", "careful" }, messages.Select(m => m.Text));
                Assert.Equal(new[] { false, true }, messages.Select(m => m.IsWarning));
            }
        }

        [Fact]
        public async Task ReadSystemObjectsAsync_GivesTheCatalogTablesAndViews()
        {
            var provider = new PostgreSqlProvider();
            using (var connection = await provider.OpenConnectionAsync(SampleSchema.Connection(SampleSchema.ConnectionString), CancellationToken.None))
            {
                var objects = await provider.ReadSystemObjectsAsync(connection, CancellationToken.None);
                var pgClass = (DbTable)objects.Single(o => o.Schema == "pg_catalog" && o.Name == "pg_class");
                Assert.Equal("oid", pgClass.Columns[0].Name);
                Assert.IsType<DbView>(objects.Single(o => o.Schema == "information_schema" && o.Name == "tables"));
                Assert.DoesNotContain(objects, o => o.Schema == "public");
            }
        }

        [Fact]
        public void Dialect_QuotesNamesAndTellsSchemaChanges()
        {
            var dialect = new PostgreSqlProvider().Dialect;
            Assert.Equal("\"my\"\"schema\".\"t\"", dialect.QuoteName(new ObjectRef { Schema = "my\"schema", Name = "t" }));
            Assert.Equal("'it''s'", dialect.StringLiteral("it's"));
            Assert.True(dialect.IsKeyword("returning"));
            Assert.True(dialect.IsSchemaChange("  create table t (x int)"));
            Assert.False(dialect.IsSchemaChange("SELECT 1"));
            Assert.Empty(dialect.ForbiddenStatements);
        }

        [Fact]
        public async Task Editor_WritesAConnectionStringThatOpens_AndReadsOtherKeyNames()
        {
            var server = new NpgsqlConnectionStringBuilder(SampleSchema.ConnectionString);
            // No message loop runs here: keep the editor's awaits off a WinForms context.
            System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
            using (var editor = (PostgreSqlEditor)new PostgreSqlProvider().CreateConnectionEditor())
            {
                Assert.Equal("Enter the host name.", editor.ValidateFields());
                editor.LoadConnectionString("Server=" + server.Host + ";Port=" + server.Port + ";Initial Catalog=" + server.Database
                    + ";User Id=" + server.Username + ";Pwd=" + server.Password + ";ApplicationIntent=read-only");
                // Npgsql keeps a target other than "any" for lists of hosts.
                Assert.Null(editor.ValidateFields());
                Assert.Equal(server.Database, editor.SuggestedName);

                var written = new NpgsqlConnectionStringBuilder(editor.BuildConnectionString());
                Assert.Equal(server.Host, written.Host);
                Assert.Equal(server.Username, written.Username);
                Assert.Equal(server.Password, written.Password);
                Assert.Equal("read-only", written.TargetSessionAttributes);
                Assert.StartsWith("Connection failed: ", await editor.TestConnectionAsync());

                editor.ApplyDefaults();
                Assert.Equal("any", new NpgsqlConnectionStringBuilder(editor.BuildConnectionString()).TargetSessionAttributes);
                Assert.StartsWith("Connected to ", await editor.TestConnectionAsync());
                Assert.Contains(server.Database, PostgreSqlDiscovery.ListDatabases(editor.BuildConnectionString()));
            }
        }

        [Fact]
        public void LogoPng_IsAPng()
        {
            var png = new PostgreSqlProvider().LogoPng;
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        }
    }
}
