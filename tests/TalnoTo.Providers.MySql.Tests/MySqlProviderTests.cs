using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.MySql;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Providers.MySql.Tests
{
    /// <summary>
    /// A database of its own on the test server (RENLEFEN_TEST_MYSQL, else the local MariaDB that
    /// tests/db-servers starts), with a small schema; dropped afterwards.
    /// </summary>
    public sealed class SampleDatabase : IDisposable
    {
        public static readonly string[] Schema =
        {
            @"CREATE TABLE parent (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  code VARCHAR(20) NOT NULL UNIQUE,
  amount DECIMAL(10,2) DEFAULT 0 CHECK (amount >= 0),
  flag TINYINT(1),
  total DECIMAL(12,2) AS (amount * 2) STORED,
  note TEXT COMMENT 'a note',
  CONSTRAINT amount_small CHECK (amount < 1000)
) COMMENT 'parents'",
            "CREATE TABLE child (id INT PRIMARY KEY, parent_id INT, note VARCHAR(50), FOREIGN KEY (parent_id) REFERENCES parent(id) ON DELETE CASCADE, KEY ix_child_note (note(10) DESC))",
            "CREATE TABLE child2 (id INT PRIMARY KEY, pid INT, CONSTRAINT fk_named FOREIGN KEY (pid) REFERENCES parent(id) ON UPDATE SET NULL)",
            "CREATE VIEW v_parent AS SELECT id, code FROM parent",
            "CREATE TRIGGER trg_child BEFORE INSERT ON child FOR EACH ROW SET NEW.note = UPPER(NEW.note)",
            "CREATE FUNCTION add_one(x INT) RETURNS INT DETERMINISTIC RETURN x + 1",
            "CREATE PROCEDURE get_parent(IN pid INT, OUT pcode VARCHAR(20), INOUT cnt INT) READS SQL DATA SQL SECURITY INVOKER BEGIN SELECT code INTO pcode FROM parent WHERE id = pid; SET cnt = cnt + 1; END",
            "CREATE SEQUENCE seq1 START WITH 5 INCREMENT BY 2",
            "INSERT INTO parent (code, amount, note) VALUES ('a', 1, 'x'), ('b', 2, NULL), ('c', 3, 'y')",
            "INSERT INTO child VALUES (1, 1, 'p'), (2, 1, NULL)",
            "ANALYZE TABLE parent, child"
        };

        public static string ServerConnectionString
        {
            get
            {
                string configured = Environment.GetEnvironmentVariable("RENLEFEN_TEST_MYSQL");
                return string.IsNullOrEmpty(configured)
                    ? "Server=127.0.0.1;Port=3306;User ID=renlefen;Password=renlefen;Database=renlefen_test"
                    : configured;
            }
        }

        public SampleDatabase(params string[] schema)
        {
            Name = "rf_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            using (var server = new MySqlConnection(ServerConnectionString))
            {
                server.Open();
                IsMariaDb = server.ServerVersion.IndexOf("MariaDB", StringComparison.OrdinalIgnoreCase) >= 0;
                Execute(server, "CREATE DATABASE `" + Name + "`");
            }
            ConnectionString = new MySqlConnectionStringBuilder(ServerConnectionString) { Database = Name }.ConnectionString;
            Provider = new MySqlProvider(IsMariaDb ? ConnectionType.MariaDb : ConnectionType.MySql);
            using (var connection = Open())
            {
                foreach (string statement in schema.Length == 0 ? Schema : schema)
                    Execute(connection, statement);
            }
        }

        public string Name { get; }
        public bool IsMariaDb { get; }
        public string ConnectionString { get; }
        public MySqlProvider Provider { get; }

        public ProviderConnection Connection(string connectionString = null) =>
            new ProviderConnection { ConnectionString = connectionString ?? ConnectionString, ConnectTimeoutSeconds = 10, CommandTimeoutSeconds = 30 };

        public IDbConnection Open() => Provider.OpenConnectionAsync(Connection(), CancellationToken.None).GetAwaiter().GetResult();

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
            MySqlConnection.ClearAllPools();
            using (var server = new MySqlConnection(ServerConnectionString))
            {
                server.Open();
                Execute(server, "DROP DATABASE IF EXISTS `" + Name + "`");
            }
        }
    }

    public class MySqlProviderTests
    {
        private static ObjectRef Table(string name) => new ObjectRef { Kind = ObjectKind.Table, Name = name };

        private static List<ProviderStatement> Statements(params string[] texts) => texts.Select(t => new ProviderStatement { Text = t }).ToList();

        [Fact]
        public async Task TheSet_ServesBothEngines_AndOpensAndTestsConnections()
        {
            var providers = new MySqlProviderSet().Providers.ToList();
            Assert.Equal(new List<ConnectionType> { ConnectionType.MySql, ConnectionType.MariaDb }, providers.Select(p => p.Type).ToList());
            Assert.Equal(new[] { "MySQL", "MariaDB" }, providers.Select(p => p.DisplayName));

            using (var db = new SampleDatabase(new string[] { "DO 1" }))
            {
                var connection = db.Connection();
                connection.ConnectTimeoutSeconds = 7;
                connection.CommandTimeoutSeconds = 9;
                using (var open = (MySqlConnection)await db.Provider.OpenConnectionAsync(connection, CancellationToken.None))
                using (var command = open.CreateCommand())
                {
                    Assert.Equal(ConnectionState.Open, open.State);
                    Assert.Equal(7, open.ConnectionTimeout);
                    Assert.Equal(9, command.CommandTimeout);
                    Assert.Equal(db.Name, SampleDatabase.Scalar(open, "SELECT DATABASE()"));
                    Assert.StartsWith(db.Provider.DisplayName + " " + open.ServerVersion, await db.Provider.GetServerVersionAsync(open, CancellationToken.None));
                }

                string tested = await db.Provider.TestConnectionAsync(db.Connection(), CancellationToken.None);
                Assert.StartsWith("Connected to ", tested);
                Assert.Contains(db.Provider.DisplayName, tested);
                Assert.Contains("database \"" + db.Name + "\"", tested);

                // A refused login is a line for the user, and the driver's exception is read by DescribeError.
                string refused = new MySqlConnectionStringBuilder(db.ConnectionString) { Password = "wrong" }.ConnectionString;
                Assert.StartsWith("Could not connect: Access denied", await db.Provider.TestConnectionAsync(db.Connection(refused), CancellationToken.None));
                var error = await Assert.ThrowsAsync<MySqlException>(() => db.Provider.OpenConnectionAsync(db.Connection(refused), CancellationToken.None));
                Assert.Equal("1045", db.Provider.DescribeError(error).Code);

                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    Assert.Equal("Test cancelled.", await db.Provider.TestConnectionAsync(db.Connection(), cancelled.Token));
                }
            }
        }

        [Fact]
        public async Task ReadAsync_ReadsTablesViewsColumnsKeysIndexesChecksRoutinesTriggersAndSequences()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var steps = new List<SchemaProgress>();
                var snapshot = await db.Provider.Schema.ReadAsync(connection, new Collect<SchemaProgress>(steps), CancellationToken.None);

                Assert.StartsWith(db.Provider.DisplayName + " ", snapshot.ServerVersion);
                Assert.Equal(db.Name, snapshot.Catalogs.Single().Name);
                Assert.Equal(new[] { "child", "child2", "parent" }, snapshot.Tables.Select(t => t.Name));
                Assert.All(snapshot.Tables, t => Assert.Equal(db.Name, t.Catalog));

                var parent = snapshot.Tables.Single(t => t.Name == "parent");
                Assert.Equal(new[] { "id", "code", "amount", "flag", "total", "note" }, parent.Columns.Select(c => c.Name));
                Assert.True(parent.Columns[0].IsIdentity);
                Assert.True(parent.Columns[0].IsPrimaryKey);
                Assert.False(parent.Columns[1].IsNullable);
                Assert.Equal(20, parent.Columns[1].Length);
                Assert.Equal(TypeCategory.Decimal, parent.Columns[2].TypeCategory);
                Assert.Equal(10, parent.Columns[2].Precision);
                Assert.Equal(2, parent.Columns[2].Scale);
                Assert.Equal(TypeCategory.Boolean, parent.Columns[3].TypeCategory);
                Assert.True(parent.Columns[4].IsComputed);
                Assert.Equal(TypeCategory.Text, parent.Columns[5].TypeCategory);
                Assert.Equal(3, parent.RowCountEstimate);
                Assert.Equal(new[] { "id" }, parent.Constraints.Single(c => c.Type == ConstraintType.PrimaryKey).Columns);
                Assert.Equal(new[] { "code" }, parent.Constraints.Single(c => c.Type == ConstraintType.Unique).Columns);
                Assert.Equal(new[] { "`amount` < 1000", "`amount` >= 0" },
                    parent.Constraints.Where(c => c.Type == ConstraintType.Check).Select(c => c.Expression).OrderBy(e => e));

                var child = snapshot.Tables.Single(t => t.Name == "child");
                var key = child.Constraints.Single(c => c.Type == ConstraintType.ForeignKey);
                Assert.Equal("parent", key.ReferencedTable);
                Assert.Equal(new[] { "parent_id" }, key.Columns);
                Assert.Equal(new[] { "id" }, key.ReferencedColumns);
                Assert.Equal(ReferentialAction.Cascade, key.OnDelete);
                Assert.Equal(ReferentialAction.Restrict, key.OnUpdate);
                Assert.Equal(ReferentialAction.SetNull, snapshot.Tables.Single(t => t.Name == "child2").Constraints.Single(c => c.Type == ConstraintType.ForeignKey).OnUpdate);
                // The indexes the server made for the foreign keys are not listed as indexes of their own.
                var index = child.Indexes.Single();
                Assert.Equal("ix_child_note", index.Name);
                Assert.Equal(new[] { "note" }, index.Columns);
                Assert.Equal("BTREE", index.Properties["index_method"]);
                Assert.Empty(snapshot.Tables.Single(t => t.Name == "child2").Indexes);
                var trigger = child.Triggers.Single();
                Assert.Equal("trg_child", trigger.Name);
                Assert.Equal(TriggerTiming.Before, trigger.Timing);
                Assert.Equal(new[] { "INSERT" }, trigger.Events);

                var view = snapshot.Views.Single();
                Assert.Equal("v_parent", view.Name);
                Assert.Equal(new[] { "id", "code" }, view.Columns.Select(c => c.Name));

                var function = snapshot.Routines.Single(r => r.Name == "add_one");
                Assert.Equal(ObjectKind.Function, function.Kind);
                Assert.Equal(new List<ParameterMode> { ParameterMode.ReturnValue, ParameterMode.Input }, function.Parameters.Select(p => p.Direction).ToList());
                var procedure = snapshot.Routines.Single(r => r.Name == "get_parent");
                Assert.Equal(ObjectKind.Procedure, procedure.Kind);
                Assert.Equal(new[] { "pid", "pcode", "cnt" }, procedure.Parameters.Select(p => p.Name));
                Assert.Equal(new List<ParameterMode> { ParameterMode.Input, ParameterMode.Output, ParameterMode.InputOutput }, procedure.Parameters.Select(p => p.Direction).ToList());
                Assert.Equal(20, procedure.Parameters[1].Length);

                if (db.IsMariaDb)
                {
                    var sequence = snapshot.Sequences.Single();
                    Assert.Equal("seq1", sequence.Name);
                    Assert.Equal("5", sequence.StartValue);
                    Assert.Equal("2", sequence.Increment);
                    Assert.False(sequence.IsCycle);
                }
                Assert.Empty(snapshot.Warnings);

                Assert.Equal(db.Provider.Schema.Steps.Select(s => s.Name), steps.Select(s => s.Step).Where(s => s != "Done").Distinct());
                Assert.Equal(100, steps.Last().Percent);
            }
        }

        private sealed class Collect<T> : IProgress<T>
        {
            private readonly List<T> _items;
            public Collect(List<T> items) { _items = items; }
            public void Report(T value) => _items.Add(value);
        }

        [Fact]
        public async Task GetDefinitionAsync_GivesTheServersCreateText_WhoseDefinerTheHostStrips()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var schema = db.Provider.Schema;
                string view = await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.View, Name = "v_parent" }, CancellationToken.None);
                Assert.Contains("DEFINER=", view);
                Assert.Contains("VIEW `v_parent` AS select", DefinitionNotes.StripDefiner(view, out bool removed));
                Assert.True(removed);

                Assert.StartsWith("CREATE ", await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Function, Name = "add_one" }, CancellationToken.None));
                Assert.Contains("FUNCTION `add_one`(x INT)", await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Function, Name = "add_one" }, CancellationToken.None));
                Assert.Contains("PROCEDURE `get_parent`(IN pid INT", await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Procedure, Name = "get_parent" }, CancellationToken.None));
                Assert.Contains("TRIGGER trg_child BEFORE INSERT ON child", await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Trigger, Name = "trg_child" }, CancellationToken.None));
                Assert.StartsWith("CREATE TABLE `parent`", await schema.GetDefinitionAsync(connection, Table("parent"), CancellationToken.None));
                if (db.IsMariaDb)
                    Assert.StartsWith("CREATE SEQUENCE `seq1`", await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Sequence, Name = "seq1" }, CancellationToken.None));

                // Missing objects and kinds without a stored text give null; a function is not found as a procedure.
                Assert.Null(await schema.GetDefinitionAsync(connection, Table("missing"), CancellationToken.None));
                Assert.Null(await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Procedure, Name = "add_one" }, CancellationToken.None));
                Assert.Null(await schema.GetDefinitionAsync(connection, new ObjectRef { Kind = ObjectKind.Index, Name = "ix_child_note" }, CancellationToken.None));
            }
        }

        [Fact]
        public async Task GetEstimatedPlanAsync_BuildsTheTreeFromExplainJson()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var plan = await db.Provider.GetEstimatedPlanAsync(connection,
                    "SELECT p.code FROM parent p JOIN child c ON c.parent_id = p.id WHERE p.id = 1 UNION SELECT code FROM parent WHERE code = 'b'", CancellationToken.None);
                Assert.Equal(db.Provider.DisplayName, plan.Engine);
                Assert.Equal("JSON", plan.RawFormat);
                Assert.Contains("query_block", plan.Raw);
                Assert.Equal("Query Block", plan.Root.Operator);
                var blocks = plan.Root.Children;
                Assert.Equal(new[] { "Query Block", "Query Block" }, blocks.Select(b => b.Operator));
                Assert.Equal(new[] { "select_id 1", "select_id 2" }, blocks.Select(b => b.Detail));
                var tables = blocks[0].Children;
                Assert.Equal(2, tables.Count);
                Assert.Contains(tables, t => t.Operator == "Const" && t.Detail == "p using PRIMARY");
                Assert.Contains(tables, t => t.Operator == "Ref" && t.Detail.StartsWith("c using parent_id") && t.EstimatedRows == 2);
                Assert.Equal("Const", blocks[1].Children.Single().Operator);
                Assert.Equal("parent using code", blocks[1].Children.Single().Detail);

                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    await Assert.ThrowsAnyAsync<OperationCanceledException>(() => db.Provider.GetEstimatedPlanAsync(connection, "SELECT 1", cancelled.Token));
                }
                await Assert.ThrowsAsync<MySqlException>(() => db.Provider.GetEstimatedPlanAsync(connection, "SELECT * FROM missing", CancellationToken.None));
            }
        }

        [Fact]
        public void Plan_ReadsMySqlCostsAndNestedLoops()
        {
            const string json = @"{ ""query_block"": { ""select_id"": 1, ""cost_info"": { ""query_cost"": ""4.00"" },
                ""nested_loop"": [
                  { ""table"": { ""table_name"": ""c"", ""access_type"": ""ALL"", ""rows_examined_per_scan"": 2, ""attached_condition"": ""(c.parent_id is not null)"",
                                 ""cost_info"": { ""read_cost"": ""0.50"", ""eval_cost"": ""0.50"" } } },
                  { ""table"": { ""table_name"": ""p"", ""access_type"": ""eq_ref"", ""key"": ""PRIMARY"", ""rows_examined_per_scan"": 1,
                                 ""cost_info"": { ""read_cost"": ""1.00"", ""eval_cost"": ""1.00"" } } } ] } }";
            var plan = MySqlPlan.Parse(json);
            Assert.Equal("MySQL query cost", plan.CostUnit);
            var tables = plan.Root.Children;
            Assert.Equal(new[] { "All Rows", "Unique Row" }, tables.Select(t => t.Operator));
            Assert.Equal("c where (c.parent_id is not null)", tables[0].Detail);
            Assert.Equal(25, tables[0].CostPercent);
            Assert.Equal(50, tables[1].CostPercent);
            Assert.Contains(new KeyValuePair<string, string>("Cost read_cost", "1.00"), tables[1].Properties);
            Assert.Throws<FormatException>(() => MySqlPlan.Parse("{}"));
            Assert.Equal("Ref Or Null", MySqlPlan.AccessName("REF_OR_NULL"));
            Assert.Equal("Subquery Lookup", MySqlPlan.AccessName("index_subquery"));
        }

        [Fact]
        public async Task CancelCommand_StopsTheRunningQuery()
        {
            using (var db = new SampleDatabase(new string[] { "DO 1" }))
            using (var connection = db.Open())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT SLEEP(60)";
                command.CommandTimeout = 0;
                var running = Task.Run(() => command.ExecuteScalar());
                await Task.Delay(500);
                db.Provider.CancelCommand(connection, command);
                var finished = await Task.WhenAny(running, Task.Delay(20000));
                Assert.Same(running, finished);
                var error = await Record.ExceptionAsync(() => running);
                Assert.True(error == null || (error is MySqlException stopped && stopped.ErrorCode == MySqlErrorCode.QueryInterrupted), error?.ToString());
                Assert.Equal(1L, Convert.ToInt64(SampleDatabase.Scalar(connection, "SELECT 1")));
            }
        }

        [Fact]
        public async Task ReadTableAsync_GivesColumnsKeysIndexesTriggersIncomingKeysAndDependentViews()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var definition = await db.Provider.ReadTableAsync(connection, Table("parent"), CancellationToken.None);
                Assert.StartsWith(db.Provider.DisplayName + " ", definition.ServerVersion);
                Assert.True(definition.Version.Major >= 5);
                var table = definition.Table;
                Assert.Equal(db.Name, table.Catalog);
                Assert.Equal("parents", table.Properties["description"]);
                Assert.Equal("InnoDB", table.Properties["option.engine"]);
                Assert.StartsWith(table.Properties["option.charset"] + "_", table.Properties["option.collation"]);
                Assert.Equal("4", table.Columns.Single(c => c.Name == "id").Properties["identity_seed"]);
                var total = table.Columns.Single(c => c.Name == "total");
                Assert.Equal("`amount` * 2", total.Properties["computed_expression"]);
                Assert.Equal("true", total.Properties["computed_stored"]);
                Assert.Equal("a note", table.Columns.Single(c => c.Name == "note").Properties["description"]);
                Assert.True(table.Columns.Single(c => c.Name == "code").Properties.ContainsKey("collation"));
                Assert.Equal(new[] { "amount", "amount_small" }, table.Constraints.Where(c => c.Type == ConstraintType.Check).Select(c => c.Name));
                Assert.Equal(new[] { "child", "child2" }, definition.IncomingForeignKeys.Select(k => k.ChildTable));
                Assert.Equal(new[] { "parent_id" }, definition.IncomingForeignKeys[0].ChildColumns);
                Assert.Equal(ReferentialAction.Cascade, definition.IncomingForeignKeys[0].OnDelete);
                Assert.Equal("fk_named", definition.IncomingForeignKeys[1].Name);
                Assert.Equal(new[] { "v_parent" }, definition.DependentViews);
                Assert.Single(definition.Notes);

                var child = await db.Provider.ReadTableAsync(connection, new ObjectRef { Kind = ObjectKind.Table, Catalog = db.Name, Name = "child" }, CancellationToken.None);
                var index = child.Table.Indexes.Single();
                Assert.Equal("note", index.Properties["descending_columns"]);
                Assert.Equal("note=10", index.Properties["index_prefixes"]);
                Assert.Equal("parent", child.Table.Constraints.Single(c => c.Type == ConstraintType.ForeignKey).ReferencedTable);
                Assert.StartsWith("CREATE TRIGGER `trg_child` BEFORE INSERT ON `child` FOR EACH ROW SET NEW.note", child.Table.Triggers.Single().Definition);
                Assert.Empty(child.IncomingForeignKeys);
                Assert.Empty(child.DependentViews);

                SampleDatabase.Execute(connection, "CREATE TABLE stamped (id INT, changed TIMESTAMP NULL DEFAULT NULL ON UPDATE CURRENT_TIMESTAMP)");
                var stamped = await db.Provider.ReadTableAsync(connection, Table("stamped"), CancellationToken.None);
                Assert.StartsWith("current_timestamp", stamped.Table.Columns[1].Properties["option.on_update"], StringComparison.OrdinalIgnoreCase);
                Assert.False(stamped.Table.Columns[0].Properties.ContainsKey("option.on_update"));

                Assert.Null(await db.Provider.ReadTableAsync(connection, Table("missing"), CancellationToken.None));
                Assert.Null(await db.Provider.ReadTableAsync(connection, Table("v_parent"), CancellationToken.None));
            }
        }

        [Fact]
        public async Task CheckAsync_TriesTheScriptAndKeepsNothing()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                const string create = "CREATE TEMPORARY TABLE `__ez__chk_0a1b2c3d` (\n    a INT,\n    b VARCHAR(5) CHECK (CHAR_LENGTH(b) < 5)\n)";
                var clean = await db.Provider.CheckAsync(connection, Statements(create, "INSERT INTO `__ez__chk_0a1b2c3d` VALUES (1, 'x')"), 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Clean, clean.State);
                Assert.Equal(-1, clean.StatementIndex);
                // The scratch table is gone, so the same script passes again.
                Assert.Equal(TableCheckState.Clean, (await db.Provider.CheckAsync(connection, Statements(create), 15, CancellationToken.None)).State);

                var bad = await db.Provider.CheckAsync(connection,
                    Statements("CREATE TEMPORARY TABLE `__ez__chk_0a1b2c3d` (\n    a INT,\n    b VARCHAR(5),\n    c INT DEFAULT 'x' +\n)"), 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Violations, bad.State);
                Assert.Equal(0, bad.StatementIndex);
                Assert.Equal(1064, bad.ErrorNumber);
                Assert.Equal(4, bad.LineNumber);
                Assert.Contains("syntax", bad.Message);

                // A change of rows is rolled back.
                var rows = await db.Provider.CheckAsync(connection, Statements("DELETE FROM child"), 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Clean, rows.State);
                Assert.Equal(2L, Convert.ToInt64(SampleDatabase.Scalar(connection, "SELECT COUNT(*) FROM child")));

                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    Assert.Equal(TableCheckState.Indeterminate, (await db.Provider.CheckAsync(connection, Statements(create), 15, cancelled.Token)).State);
                }
            }
        }

        [Fact]
        public async Task ApplyAsync_DryRunRollsBackRows_AndARealRunKeepsThem()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var statements = Statements("UPDATE parent SET note = 'changed'", "DELETE FROM child WHERE id = 2");
                var progress = new List<ApplyProgress>();
                var dry = await db.Provider.ApplyAsync(connection, statements, new ApplyOptions { RollBack = true }, new Collect<ApplyProgress>(progress), CancellationToken.None);
                Assert.True(dry.Success);
                Assert.True(dry.RolledBack);
                Assert.Equal(0, dry.AppliedCount);
                Assert.Equal(new[] { 0, 1 }, progress.Select(p => p.Index));
                Assert.Equal(0L, Convert.ToInt64(SampleDatabase.Scalar(connection, "SELECT COUNT(*) FROM parent WHERE note = 'changed'")));

                var real = await db.Provider.ApplyAsync(connection, statements, new ApplyOptions(), null, CancellationToken.None);
                Assert.True(real.Success);
                Assert.False(real.RolledBack);
                Assert.Equal(2, real.AppliedCount);
                Assert.Equal(3L, Convert.ToInt64(SampleDatabase.Scalar(connection, "SELECT COUNT(*) FROM parent WHERE note = 'changed'")));
                Assert.Equal(1L, Convert.ToInt64(SampleDatabase.Scalar(connection, "SELECT COUNT(*) FROM child")));
            }
        }

        [Fact]
        public async Task ApplyAsync_StopsAtAFailure_OrAtIntegrityViolations_AndRollsBack()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                var failing = await db.Provider.ApplyAsync(connection,
                    Statements("UPDATE parent SET note = 'changed'", "INSERT INTO child VALUES (9, 999, 'orphan')", "DELETE FROM child"), new ApplyOptions(), null, CancellationToken.None);
                Assert.False(failing.Success);
                Assert.True(failing.RolledBack);
                Assert.Equal(1, failing.FailedIndex);
                Assert.Equal(1452, failing.ErrorNumber);
                Assert.Equal(3, failing.Remaining.Count);
                Assert.Equal(0L, Convert.ToInt64(SampleDatabase.Scalar(connection, "SELECT COUNT(*) FROM parent WHERE note = 'changed'")));

                var statements = new List<ProviderStatement>
                {
                    new ProviderStatement { Text = "SET FOREIGN_KEY_CHECKS = 0", OutsideTransaction = true },
                    new ProviderStatement { Text = "INSERT INTO child VALUES (9, 999, 'orphan')" },
                    new ProviderStatement { Text = "SELECT CONCAT('child ', c.id, ' refers to a missing parent') FROM child c LEFT JOIN parent p ON p.id = c.parent_id WHERE c.parent_id IS NOT NULL AND p.id IS NULL", IsIntegrityCheck = true },
                    new ProviderStatement { Text = "SET FOREIGN_KEY_CHECKS = 1", OutsideTransaction = true },
                };
                var violated = await db.Provider.ApplyAsync(connection, statements, new ApplyOptions(), null, CancellationToken.None);
                Assert.False(violated.Success);
                Assert.True(violated.RolledBack);
                Assert.Equal(2, violated.FailedIndex);
                Assert.Equal("child 9 refers to a missing parent", violated.Violations.Single().Text);
                Assert.Equal(0L, Convert.ToInt64(SampleDatabase.Scalar(connection, "SELECT COUNT(*) FROM child WHERE id = 9")));
                Assert.Equal(1L, Convert.ToInt64(SampleDatabase.Scalar(connection, "SELECT @@FOREIGN_KEY_CHECKS")));

                var slow = await db.Provider.ApplyAsync(connection, Statements("SELECT BENCHMARK(100000000000, MD5('x'))"),
                    new ApplyOptions { CommandTimeoutSeconds = 1 }, null, CancellationToken.None);
                Assert.False(slow.Success);
                Assert.True(slow.TimedOut);
            }
        }

        [Fact]
        public async Task CountsRowsAndNulls_EstimatesFromTheCatalog_AndStopsAtTheTimeout()
        {
            using (var db = new SampleDatabase())
            using (var connection = db.Open())
            {
                Assert.Equal(3, (await db.Provider.CountRowsAsync(connection, Table("parent"), 10, CancellationToken.None)).Count);
                Assert.Equal(1, (await db.Provider.CountNullsAsync(connection, new ObjectRef { Kind = ObjectKind.Table, Catalog = db.Name, Name = "parent" }, "note", 10, CancellationToken.None)).Count);
                var estimate = await db.Provider.EstimateRowsAsync(connection, Table("parent"), 10, CancellationToken.None);
                Assert.Equal(3, estimate.Count);
                Assert.False(estimate.IsExact);

                var missing = await db.Provider.CountRowsAsync(connection, Table("missing"), 10, CancellationToken.None);
                Assert.Null(missing.Count);
                Assert.Contains("doesn't exist", missing.Message);
                var none = await db.Provider.EstimateRowsAsync(connection, Table("missing"), 10, CancellationToken.None);
                Assert.Null(none.Count);
                Assert.NotNull(none.Message);

                SampleDatabase.Execute(connection, "CREATE VIEW slow AS SELECT SLEEP(5) AS s");
                var timedOut = await db.Provider.CountRowsAsync(connection, Table("slow"), 1, CancellationToken.None);
                Assert.True(timedOut.TimedOut);
                Assert.Null(timedOut.Count);
            }
        }

        [Fact]
        public async Task ListenForMessages_PassesOnTheServersWarnings_UntilDisposed()
        {
            using (var db = new SampleDatabase(new string[] { "DO 1" }))
            using (var connection = db.Open())
            {
                var messages = new List<ProviderMessage>();
                // The driver reports the warnings of statements that give no rows.
                using (db.Provider.ListenForMessages(connection, messages.Add))
                    await Task.Run(() => SampleDatabase.Execute(connection, "DO 1/0"));
                var warning = messages.Single();
                Assert.True(warning.IsWarning);
                Assert.Contains("Division by 0", warning.Text);

                SampleDatabase.Execute(connection, "DO 1/0");
                Assert.Single(messages);
            }
        }

        [Fact]
        public void DescribeError_GivesTheServersNumberAndLine_ForMySqlErrorsOnly()
        {
            using (var db = new SampleDatabase(new string[] { "DO 1" }))
            using (var connection = db.Open())
            {
                var error = Assert.Throws<MySqlException>(() => SampleDatabase.Execute(connection, "SELECT 1\nFROM DUAL\nWHERE"));
                var described = db.Provider.DescribeError(error);
                Assert.Equal("1064", described.Code);
                Assert.Equal(3, described.Line);
                Assert.Contains("syntax", described.Message);
                Assert.Null(db.Provider.DescribeError(new InvalidOperationException("not mysql")));
            }
        }

        [Fact]
        public async Task ReadSystemObjectsAsync_ListsTheMySqlCatalogsTablesAndViews()
        {
            using (var db = new SampleDatabase(new string[] { "DO 1" }))
            using (var connection = db.Open())
            {
                var objects = await db.Provider.ReadSystemObjectsAsync(connection, CancellationToken.None);
                Assert.All(objects, o => Assert.Equal("mysql", o.Schema));
                var db_ = (DbTable)objects.Single(o => o.Name == "db");
                Assert.Equal(new[] { "Host", "Db", "User" }, db_.Columns.Take(3).Select(c => c.Name));
                Assert.Equal(TypeCategory.Text, db_.Columns[0].TypeCategory);
                if (db.IsMariaDb)
                    Assert.IsType<DbView>(objects.Single(o => o.Name == "user"));
            }
        }

        [Fact]
        public void Dialect_QuotesNamesAndLiterals_AndKnowsItsStatements()
        {
            var dialect = new MySqlProvider(ConnectionType.MySql).Dialect;
            Assert.Equal("`a``b`", dialect.QuoteIdentifier("a`b"));
            Assert.Equal("`t`", dialect.QuoteName(new ObjectRef { Catalog = "db", Name = "t" }));
            Assert.Equal(@"'it''s a \\ path'", dialect.StringLiteral(@"it's a \ path"));
            Assert.Equal("NULL", dialect.StringLiteral(null));
            Assert.Equal(221, dialect.Keywords.Count);
            Assert.True(dialect.IsKeyword("straight_join"));
            Assert.True(dialect.IsKeyword("Function"));
            Assert.False(dialect.IsKeyword("parent"));
            Assert.Equal(new[] { "LOAD" }, dialect.ForbiddenStatements);
            Assert.Null(dialect.BatchSeparator);
            Assert.Equal("EXPLAIN", dialect.Plan.Prefix);
            Assert.True(dialect.IsSchemaChange("-- note\n  alter table t add c int"));
            Assert.True(dialect.IsSchemaChange("RENAME TABLE a TO b"));
            Assert.False(dialect.IsSchemaChange("SELECT * FROM created"));
        }

        [Fact]
        public void TypeMapper_ReadsCategoriesAndLengths()
        {
            Assert.Equal(TypeCategory.Boolean, MySqlTypeMapper.Category("TINYINT", "tinyint(1)"));
            Assert.Equal(TypeCategory.Integer, MySqlTypeMapper.Category("tinyint", "tinyint(4)"));
            Assert.Equal(TypeCategory.Boolean, MySqlTypeMapper.Category("bit", "bit(1)"));
            Assert.Equal(TypeCategory.Binary, MySqlTypeMapper.Category("bit", "bit(8)"));
            Assert.Equal(TypeCategory.Integer, MySqlTypeMapper.Category("bigint", "bigint(20) unsigned"));
            Assert.Equal(TypeCategory.Float, MySqlTypeMapper.Category("double", "double"));
            Assert.Equal(TypeCategory.Text, MySqlTypeMapper.Category("enum", "enum('a','b')"));
            Assert.Equal(TypeCategory.Binary, MySqlTypeMapper.Category("longblob", "longblob"));
            Assert.Equal(TypeCategory.DateTime, MySqlTypeMapper.Category("timestamp", "timestamp"));
            Assert.Equal(TypeCategory.Guid, MySqlTypeMapper.Category("uuid", "uuid"));
            Assert.Equal(TypeCategory.Unknown, MySqlTypeMapper.Category(null, null));
            Assert.Equal(40, MySqlTypeMapper.Length("VARCHAR", 40));
            Assert.Equal(16, MySqlTypeMapper.Length("binary", 16));
            Assert.Null(MySqlTypeMapper.Length("text", 65535));
            Assert.Null(MySqlTypeMapper.Length("char", null));
        }

        [Fact]
        public void Editor_BuildsLoadsAndValidatesTheFields_ListsDatabases_AndTestsThem()
        {
            using (var db = new SampleDatabase(new string[] { "DO 1" }))
            using (var editor = (MySqlEditor)db.Provider.CreateConnectionEditor())
            {
                Assert.Equal(db.Provider.Type, editor.EngineType);
                Assert.True(editor.SupportsTest);
                Assert.Equal("Enter the server name or address.", editor.ValidateFields());
                editor.LoadConnectionString("Host=127.0.0.1;Uid=someone");
                Assert.Equal("Choose a database.", editor.ValidateFields());
                var loaded = new MySqlConnectionStringBuilder(editor.BuildConnectionString());
                Assert.Equal(3306u, loaded.Port);
                Assert.Equal("someone", loaded.UserID);

                int edits = 0;
                editor.FieldsEdited += (s, e) => edits++;
                editor.LoadConnectionString(db.ConnectionString);
                Assert.True(edits > 0);
                Assert.Null(editor.ValidateFields());
                Assert.Equal(db.Name, editor.DatabaseName);
                Assert.Equal(db.Name, editor.SuggestedName);
                var built = new MySqlConnectionStringBuilder(editor.BuildConnectionString());
                var original = new MySqlConnectionStringBuilder(db.ConnectionString);
                Assert.Equal(original.Server, built.Server);
                Assert.Equal(original.Port, built.Port);
                Assert.Equal(original.Password, built.Password);
                Assert.Equal(db.Name, built.Database);

                // The database list: the server's own schemas are left out.
                var databases = MySqlDiscovery.ListDatabases(editor.BuildConnectionString());
                Assert.Contains(db.Name, databases);
                Assert.DoesNotContain("mysql", databases);
                Assert.DoesNotContain("information_schema", databases);

                // The editor lives on a UI thread: its test completes through that thread's message loop.
                var test = editor.TestConnectionAsync();
                UiThread.Wait(test);
                Assert.StartsWith("Connected to ", test.Result);
            }
        }

        [Fact]
        public void ThePlugin_ShipsInTheAppsPluginsFolder_AsTheHostReadsIt()
        {
            string folder = ShippedProvider.Folder(typeof(MySqlProviderTests), "ezsql.provider.mysql", out JObject manifest);
            var assembly = System.Reflection.AssemblyName.GetAssemblyName(Path.Combine(folder, (string)manifest["entry"]));
            Assert.Equal("TalnoTo.Providers.MySql", assembly.Name);
            Assert.Equal(typeof(MySqlProviderSet).FullName, (string)manifest["entryType"]);
            Assert.True(File.Exists(Path.Combine(folder, "MySqlConnector.dll")));

            foreach (var provider in new MySqlProviderSet().Providers.Cast<MySqlProvider>())
            {
                Assert.True(provider.Capabilities.HasCatalogs);
                Assert.False(provider.Capabilities.HasSchemas);
                Assert.True(provider.Capabilities.SupportedKinds.HasFlag(ObjectKinds.StoredProcedure | ObjectKinds.ScalarFunction));
                Assert.Equal(provider.Type == ConnectionType.MariaDb, provider.Capabilities.SupportedKinds.HasFlag(ObjectKinds.Sequence));
                using (var logo = new System.Drawing.Bitmap(new MemoryStream(provider.LogoPng)))
                    Assert.True(new System.Drawing.Rectangle(System.Drawing.Point.Empty, logo.Size).Contains(provider.SymbolCrop.Value));
            }
            Assert.Throws<ArgumentException>(() => new MySqlProvider(ConnectionType.SQLite));
        }
    }
}
