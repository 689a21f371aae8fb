using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Data.Sqlite;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.SQLite;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.NavigatorModel.Tests
{
    /// <summary>A SQLite file with two tables and a view, deleted through the SQLite provider's dialect.</summary>
    internal sealed class SqliteFile : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "navmodel-" + Guid.NewGuid().ToString("N") + ".db");

        public SqliteFile()
        {
            SQLitePCL.Batteries_V2.Init();
            Run("CREATE TABLE customers (id INTEGER PRIMARY KEY, name TEXT); CREATE TABLE \"order lines\" (id INTEGER); CREATE VIEW v_customers AS SELECT name FROM customers;");
        }

        public IDbConnection Open()
        {
            var connection = new SqliteConnection("Data Source=" + path);
            connection.Open();
            return connection;
        }

        public void Run(string sql)
        {
            using (IDbConnection connection = Open())
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        public string[] Objects()
        {
            using (IDbConnection connection = Open())
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT name FROM sqlite_master ORDER BY name";
                using (IDataReader reader = command.ExecuteReader())
                {
                    var names = new System.Collections.Generic.List<string>();
                    while (reader.Read()) names.Add(reader.GetString(0));
                    return names.ToArray();
                }
            }
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            try { File.Delete(path); } catch (IOException) { }
        }
    }

    public class DeleteTests
    {
        private static readonly SqliteDialect Sqlite = new SqliteDialect();

        private static BindingList<DeleteRow> Rows(ConnectionType type, params DbObject[] targets) =>
            ObjectDeleter.Rows(type, targets, Sqlite.QuoteName, Sqlite.QuoteIdentifier);

        [Fact]
        public void RowsAndScriptKeepTheOrderOfTheTargets()
        {
            var rows = Rows(ConnectionType.Sqlite, new DbView { Name = "v_customers" }, new DbTable { Schema = "main", Name = "customers" },
                            new DbColumn { Name = "name" });
            Assert.Equal(new[] { "v_customers", "customers", "name" }, rows.Select(r => r.ObjectName));
            Assert.Equal(new[] { "view", "table", "column" }, rows.Select(r => r.ObjectType));
            Assert.Equal(new[] { "Ready", "Ready", "Unsupported" }, rows.Select(r => r.Status));
            Assert.Equal("main", rows[1].Owner);
            Assert.Null(rows[2].Statement);
            Assert.False(ObjectDeleter.AllRunnable(rows));
            Assert.Equal("-- renleFen object delete" + Environment.NewLine + "DROP VIEW \"v_customers\";" + Environment.NewLine + "DROP TABLE \"customers\";",
                         ObjectDeleter.Script(rows));
            Assert.False(ObjectDeleter.AllRunnable(Rows(ConnectionType.Sqlite)));
        }

        [Fact]
        public async Task ATransactionalEngineDropsEverythingInOneTransaction()
        {
            using (var file = new SqliteFile())
            {
                var host = new Host(ConnectionType.Sqlite, Sqlite);
                host.Fake.Connect = file.Open;
                var rows = Rows(ConnectionType.Sqlite, new DbView { Name = "v_customers" }, new DbTable { Name = "order lines" });

                Assert.True(await ObjectDeleter.RunAsync(host.Fake, host.Connection, ConnectionType.Sqlite, rows, CancellationToken.None));
                Assert.Equal(new[] { "Done", "Done" }, rows.Select(r => r.Status));
                Assert.Equal(new[] { "customers" }, file.Objects());
            }
        }

        [Fact]
        public async Task AFailureInTheTransactionRollsEveryRowBack()
        {
            using (var file = new SqliteFile())
            {
                var host = new Host(ConnectionType.Sqlite, Sqlite);
                host.Fake.Connect = file.Open;
                var rows = Rows(ConnectionType.Sqlite, new DbView { Name = "v_customers" }, new DbTable { Name = "missing" });

                Assert.False(await ObjectDeleter.RunAsync(host.Fake, host.Connection, ConnectionType.Sqlite, rows, CancellationToken.None));
                Assert.Equal(new[] { "Rolled back", "Error" }, rows.Select(r => r.Status));
                Assert.Contains("missing", rows[1].Message);
                Assert.Equal(new[] { "customers", "order lines", "v_customers" }, file.Objects());
            }
        }

        [Fact]
        public async Task AFailedConnectionRollsBackWithItsReason()
        {
            var host = new Host(ConnectionType.MsSql, Sqlite);
            host.Fake.Connect = () => throw new InvalidOperationException("server not found");
            var rows = Rows(ConnectionType.MsSql, new DbTable { Name = "t" });
            Assert.False(await ObjectDeleter.RunAsync(host.Fake, host.Connection, ConnectionType.MsSql, rows, CancellationToken.None));
            Assert.Equal("Rolled back", rows[0].Status);
            Assert.Equal("Not applied — the batch was rolled back: server not found", rows[0].Message);
        }

        [Fact]
        public async Task OtherEnginesRunOneByOneAndStopAtTheFirstFailure()
        {
            var host = new Host(ConnectionType.Oracle, Sqlite) { };
            host.Fake.Failing = "\"b\"";
            var rows = Rows(ConnectionType.Oracle, new DbTable { Name = "a" }, new DbTable { Name = "b" }, new DbTable { Name = "c" });

            Assert.False(await ObjectDeleter.RunAsync(host.Fake, host.Connection, ConnectionType.Oracle, rows, CancellationToken.None));
            Assert.Equal(new[] { "DROP TABLE \"a\"", "DROP TABLE \"b\"" }, host.Fake.Executed);
            Assert.Equal(new[] { "Done", "Error", "Skipped" }, rows.Select(r => r.Status));
            Assert.Equal("object is in use", rows[1].Message);
            Assert.StartsWith("Oracle DDL auto-commits", ObjectDeleter.EngineNote(ConnectionType.Oracle));
            Assert.StartsWith("Runs in one transaction", ObjectDeleter.EngineNote(ConnectionType.PostgreSql));
        }

        [Fact]
        public void DeleteObjectAsksForTheProductionNameThenDropsAndRefreshes()
        {
            using (var file = new SqliteFile())
            {
                var host = new Host(ConnectionType.Sqlite, Sqlite);
                host.Connection.Environment = EnvironmentType.Production;
                host.Fake.Connect = file.Open;
                string before = null, engine = null, title = null;
                bool closedGate = true;
                host.DeleteDialogHook = dialog =>
                {
                    title = dialog.Text;
                    engine = dialog.EngineText;
                    closedGate = dialog.RetypeVisible && !dialog.DeleteEnabled;
                    before = dialog.StatusText;
                    dialog.TypeConnectionName("local");
                    Assert.False(dialog.DeleteEnabled);
                    dialog.TypeConnectionName(" Local ");
                    Assert.True(dialog.DeleteEnabled);
                    UiThread.Wait(dialog.PressDeleteAsync());
                    return dialog.DialogResult;
                };

                UiThread.Run(() => new NavActionRunner(host).Run(NavAction.Delete, NavNode.ForObject(new DbTable { Name = "order lines" })));

                Assert.Equal("Delete table", title);
                Assert.Equal(ObjectDeleter.EngineNote(ConnectionType.Sqlite), engine);
                Assert.True(closedGate);
                Assert.Equal("Type the connection name exactly as shown.", before);
                Assert.Equal(new[] { "customers", "v_customers" }, file.Objects());
                Assert.Equal("Deleted table: order lines.", host.Fake.Toasts.Single());
                Assert.Equal(1, host.Refreshed);
            }
        }

        [Fact]
        public void AFailedDeleteKeepsTheDialogOpenAndChangesNothing()
        {
            using (var file = new SqliteFile())
            {
                var host = new Host(ConnectionType.Sqlite, Sqlite);
                host.Fake.Connect = file.Open;
                string status = null, close = null;
                host.DeleteDialogHook = dialog =>
                {
                    Assert.False(dialog.RetypeVisible);
                    UiThread.Wait(dialog.PressDeleteAsync());
                    status = dialog.StatusText;
                    close = dialog.CloseButtonText;
                    Assert.False(dialog.DeleteEnabled);
                    return DialogResult.Cancel;
                };

                UiThread.Run(() => new NavActionRunner(host).Run(NavAction.DeleteObject, NavNode.ForObject(new DbView { Name = "no_such_view" })));

                Assert.Equal("Not everything was deleted: read the Message column.", status);
                Assert.Equal("Close", close);
                Assert.Empty(host.Fake.Toasts);
                Assert.Equal(0, host.Refreshed);
                Assert.Equal(3, file.Objects().Length);
            }
        }

        [Fact]
        public void TheDialogsScriptButtonOpensTheDropStatements()
        {
            var host = new Host(ConnectionType.Sqlite, Sqlite);
            host.DeleteDialogHook = dialog =>
            {
                dialog.PressScript();
                return DialogResult.Cancel;
            };
            UiThread.Run(() => new NavActionRunner(host).Run(NavAction.DeleteObject, NavNode.ForObject(new DbTable { Name = "customers" })));
            Assert.Equal("-- renleFen object delete" + Environment.NewLine + "DROP TABLE \"customers\";", host.Fake.Script);
        }

        [Fact]
        public void NothingDeletableKeepsTheDeleteButtonOff()
        {
            UiThread.Run(() =>
            {
                using (var dialog = new DeleteObjectDialog(new DeleteObjectInfo { Rows = Rows(ConnectionType.Sqlite, new DbColumn { Name = "c" }), EngineNote = "" }))
                {
                    Assert.False(dialog.DeleteEnabled);
                    Assert.Equal("There is nothing that can be deleted.", dialog.StatusText);
                    Assert.Equal(1, dialog.RowCount);
                }
            });
        }
    }
}
