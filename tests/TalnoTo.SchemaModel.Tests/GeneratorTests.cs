using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using MySqlConnector;
using Npgsql;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.SQLite;
using TalnoTo.SchemaModel;
using Xunit;

namespace TalnoTo.SchemaModel.Tests
{
    /// <summary>Builds the designs the tests edit: a table the way the designer leaves it.</summary>
    internal static class Design
    {
        public static ColumnDesign Column(string name, string type, int? length = null, bool nullable = true)
        {
            return new ColumnDesign { Name = name, TypeName = type, Length = length, IsNullable = nullable };
        }

        public static TableDesign Table(ConnectionType engine, string schema, string name, params ColumnDesign[] columns)
        {
            var table = new TableDesign { Engine = engine, Schema = schema, Name = name };
            table.Columns.AddRange(columns);
            return table;
        }

        public static void Key(TableDesign table, string name, params ColumnDesign[] columns)
        {
            table.PrimaryKey = new PrimaryKeyDesign { Name = name };
            table.PrimaryKey.ColumnIds.AddRange(columns.Select(c => c.Id));
        }

        public static IndexDesign Index(TableDesign table, string name, bool descending, params ColumnDesign[] columns)
        {
            var index = new IndexDesign { Name = name };
            index.Columns.AddRange(columns.Select(c => new IndexColumnDesign { ColumnId = c.Id, Descending = descending }));
            table.Indexes.Add(index);
            return index;
        }

        public static ForeignKeyDesign ForeignKey(TableDesign table, string name, ColumnDesign column, string parent, string parentColumn)
        {
            var key = new ForeignKeyDesign { Name = name, ReferencedTable = parent, OnDelete = ReferentialAction.Cascade };
            key.ColumnIds.Add(column.Id);
            key.ReferencedColumns.Add(parentColumn);
            table.ForeignKeys.Add(key);
            return key;
        }

        public static UniqueDesign Unique(TableDesign table, string name, params ColumnDesign[] columns)
        {
            var unique = new UniqueDesign { Name = name };
            unique.ColumnIds.AddRange(columns.Select(c => c.Id));
            table.Uniques.Add(unique);
            return unique;
        }

        public static ColumnDesign Col(TableDesign table, string name)
        {
            return table.Columns.Single(c => c.Name == name);
        }
    }

    public class SqliteDesignTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "schemamodel-tests-" + Guid.NewGuid().ToString("N"));
        private readonly SqliteProvider provider = new SqliteProvider();
        private readonly IDbConnection connection;

        public SqliteDesignTests()
        {
            Directory.CreateDirectory(folder);
            connection = provider.OpenConnectionAsync(new ProviderConnection { ConnectionString = "Data Source=" + Path.Combine(folder, "t.db") + ";Mode=ReadWriteCreate" }, CancellationToken.None).GetAwaiter().GetResult();
            Execute(@"
CREATE TABLE parent (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    code TEXT NOT NULL,
    label VARCHAR(40),
    amount NUMERIC,
    total REAL GENERATED ALWAYS AS (amount * 2) STORED
);
CREATE INDEX ix_parent_code ON parent (code DESC);
CREATE TABLE tags (k TEXT PRIMARY KEY, v INT) WITHOUT ROWID, STRICT;
CREATE TABLE plain (id INTEGER PRIMARY KEY, name TEXT, note TEXT);
INSERT INTO parent (code, amount) VALUES ('a', 1), ('b', 2);
INSERT INTO tags VALUES ('x', 1);
INSERT INTO plain (name, note) VALUES ('one', 'n1');");
        }

        public void Dispose()
        {
            connection.Dispose();
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        private void Execute(string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private object Scalar(string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        private TableDesign Read(string name)
        {
            var definition = provider.ReadTableAsync(connection, new ObjectRef { Kind = ObjectKind.Table, Name = name }, CancellationToken.None).GetAwaiter().GetResult();
            return DesignMapper.FromDbTable(definition.Table, ConnectionType.Sqlite);
        }

        private ApplyResult Apply(IEnumerable<Statement> statements)
        {
            var list = statements.Select(s => new ProviderStatement { Text = s.Text, OutsideTransaction = s.OutsideTransaction, IsIntegrityCheck = s.Kind == StatementKind.IntegrityCheck }).ToList();
            return provider.ApplyAsync(connection, list, new ApplyOptions(), null, CancellationToken.None).GetAwaiter().GetResult();
        }

        [Fact]
        public void ReadTable_CarriesTheProvidersTableColumnAndIndexKeysIntoTheDesign()
        {
            var parent = Read("parent");
            Assert.True(parent.Options.GetBool("autoincrement", false));
            var id = Design.Col(parent, "id");
            Assert.True(id.IsIdentity);
            Assert.Equal(parent.PrimaryKey.ColumnIds.Single(), id.Id);
            var total = Design.Col(parent, "total");
            Assert.Equal("amount * 2", total.ComputedExpression);
            Assert.True(total.Options.GetBool(DesignMapper.Property.ComputedStored, false));
            Assert.True(parent.Indexes.Single().Columns.Single().Descending);

            var tags = Read("tags");
            Assert.True(tags.Options.GetBool("without_rowid", false));
            Assert.True(tags.Options.GetBool("strict", false));
            Assert.Empty(LocalValidator.Validate(parent).Where(i => i.Severity == IssueSeverity.Error));

            // A rowid alias without AUTOINCREMENT numbers itself too, and stays without it.
            var plain = Read("plain");
            Assert.True(Design.Col(plain, "id").IsIdentity);
            Assert.False(plain.Options.GetBool("autoincrement", false));
        }

        [Fact]
        public void TypeChange_RebuildsTheTable_KeepingItsRowsAndItsSqliteOnlyClauses()
        {
            var original = Read("parent");
            var edited = original.Clone();
            Design.Col(edited, "amount").TypeName = "REAL";

            var alter = DdlGenerator.For(ConnectionType.Sqlite).Alter(original, edited, new DdlOptions { QuoteAll = false });
            Assert.True(alter.IsRebuild);
            Assert.Contains("amount", alter.RebuildReason);
            var result = Apply(alter.Statements);
            Assert.True(result.Success, result.ErrorMessage);

            var sql = (string)Scalar("SELECT sql FROM sqlite_master WHERE name = 'parent'");
            Assert.Contains("id INTEGER PRIMARY KEY AUTOINCREMENT", sql);
            Assert.Contains("amount REAL", sql);
            Assert.Contains("label VARCHAR(40),", sql);
            Assert.Contains("AS (amount * 2) STORED", sql);
            Assert.Equal(4.0, Convert.ToDouble(Scalar("SELECT total FROM parent WHERE code = 'b'")));
            Assert.Equal("CREATE INDEX ix_parent_code ON parent (code DESC)", (string)Scalar("SELECT sql FROM sqlite_master WHERE name = 'ix_parent_code'"));

            var tags = Read("tags");
            var changed = tags.Clone();
            Design.Col(changed, "v").TypeName = "INTEGER";
            Assert.True(Apply(DdlGenerator.For(ConnectionType.Sqlite).Alter(tags, changed, new DdlOptions { QuoteAll = false }).Statements).Success);
            Assert.EndsWith(") WITHOUT ROWID, STRICT", (string)Scalar("SELECT sql FROM sqlite_master WHERE name = 'tags'"));
            Assert.Equal("x", Scalar("SELECT k FROM tags"));
        }

        [Fact]
        public void AddRenameDropAndIndex_RunInPlace_AndTheTableReadsBackAsDesigned()
        {
            var original = Read("plain");
            var edited = original.Clone();
            edited.Columns.Remove(Design.Col(edited, "note"));
            TableEdit.RenameColumn(edited, Design.Col(edited, "name").Id, "title");
            var added = Design.Column("added_at", "TEXT");
            added.DefaultValue = "'now'";
            edited.Columns.Add(added);
            Design.Index(edited, "ix_plain_title", false, Design.Col(edited, "title"));

            var alter = DdlGenerator.For(ConnectionType.Sqlite).Alter(original, edited, new DdlOptions { QuoteAll = false, SqliteVersion = new Version(3, 40) });
            Assert.False(alter.IsRebuild);
            Assert.Equal(new[] { StatementKind.DropColumn, StatementKind.RenameColumn, StatementKind.AddColumn, StatementKind.CreateIndex },
                alter.Statements.Select(s => s.Kind).ToArray());
            Assert.True(Apply(alter.Statements).Success);

            var reread = Read("plain");
            Assert.Equal(new[] { "id", "title", "added_at" }, reread.Columns.Select(c => c.Name));
            Assert.Equal("now", Scalar("SELECT added_at FROM plain"));
            Assert.Equal("one", Scalar("SELECT title FROM plain"));
            Assert.Equal("ix_plain_title", reread.Indexes.Single().Name);
        }

        [Fact]
        public void AddingAColumnWithACurrentTimeDefault_RebuildsTheTable()
        {
            var original = Read("plain");
            var edited = original.Clone();
            var added = Design.Column("created", "TEXT");
            added.DefaultValue = "CURRENT_TIMESTAMP";
            edited.Columns.Add(added);

            var alter = DdlGenerator.For(ConnectionType.Sqlite).Alter(original, edited, new DdlOptions { QuoteAll = false, SqliteVersion = new Version(3, 40) });
            var result = Apply(alter.Statements);
            Assert.True(result.Success, result.ErrorMessage);
            Assert.NotNull(Scalar("SELECT created FROM plain"));
        }

        [Fact]
        public void OldSqlite_CannotDropAColumnInPlace_SoTheTableIsRebuilt()
        {
            var original = Read("plain");
            var edited = original.Clone();
            edited.Columns.Remove(Design.Col(edited, "note"));
            var alter = DdlGenerator.For(ConnectionType.Sqlite).Alter(original, edited, new DdlOptions { SqliteVersion = new Version(3, 31) });
            Assert.Equal("SQLite 3.31 can't drop a column (needs 3.35+).", alter.RebuildReason);
            Assert.Equal(StatementKind.Pragma, alter.Statements.First().Kind);
            Assert.Equal(StatementKind.IntegrityCheck, alter.Statements[alter.Statements.Count - 2].Kind);
        }
    }

    public class ServerGeneratorTests
    {
        private const string MariaDb = "Server=127.0.0.1;Port=3306;User ID=renlefen;Password=renlefen;Database=renlefen_test;SslMode=None;AllowPublicKeyRetrieval=true";
        private const string Postgres = "Host=127.0.0.1;Port=5432;Username=renlefen;Password=renlefen;Database=renlefen_test";

        private static void Run(IDbConnection connection, IEnumerable<Statement> statements)
        {
            foreach (var statement in statements)
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = statement.Text;
                    command.ExecuteNonQuery();
                }
        }

        private static List<string> Strings(IDbConnection connection, string sql)
        {
            var result = new List<string>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(Convert.ToString(reader[0]));
            }
            return result;
        }

        /// <summary>An orders table: identity key, a sized text, a default, a generated column, a check,
        /// a unique key, a foreign key to a parent and a descending index.</summary>
        private static TableDesign Orders(ConnectionType engine, string schema, string name, string parent, string intType)
        {
            var id = Design.Column("id", intType, nullable: false);
            id.IsIdentity = true;
            var code = Design.Column("code", "VARCHAR", 20, false);
            var qty = Design.Column("qty", intType);
            qty.DefaultValue = "0";
            var parentId = Design.Column("parent_id", intType);
            var total = Design.Column("total", intType);
            total.ComputedExpression = "qty * 2";
            total.Options.SetBool(DesignMapper.Property.ComputedStored, true);
            var table = Design.Table(engine, schema, name, id, code, qty, parentId, total);
            Design.Key(table, "pk_" + name, id);
            Design.Unique(table, "uq_" + name + "_code", code);
            table.Checks.Add(new CheckDesign { Name = "ck_" + name + "_qty", Expression = "qty >= 0" });
            Design.ForeignKey(table, "fk_" + name + "_parent", parentId, parent, "id");
            Design.Index(table, "ix_" + name + "_qty", true, qty);
            table.Description = "Orders";
            return table;
        }

        /// <summary>The edit both servers take in place: rename, narrow, drop (with its index), add, index.</summary>
        private static TableDesign Edit(TableDesign original, int noteAt)
        {
            var edited = original.Clone();
            TableEdit.RenameColumn(edited, Design.Col(edited, "code").Id, "reference");
            Design.Col(edited, "reference").Length = 30;
            var qty = Design.Col(edited, "qty");
            edited.Indexes.Clear();
            edited.Checks.Clear();
            edited.Columns.Remove(qty);
            Design.Col(edited, "total").ComputedExpression = "parent_id * 3";
            var note = Design.Column("note", "VARCHAR", 50);
            edited.Columns.Insert(noteAt, note);
            Design.Index(edited, "ix_note", false, note);
            return edited;
        }

        [Fact]
        public void MariaDb_CreatesTheDesignedTable_AndAltersItInPlace()
        {
            string name = "orders_" + Guid.NewGuid().ToString("N").Substring(0, 8), parent = name + "_p";
            using (var connection = new MySqlConnection(MariaDb))
            {
                connection.Open();
                try
                {
                    var generator = DdlGenerator.For(ConnectionType.MariaDb);
                    var parentTable = Design.Table(ConnectionType.MariaDb, null, parent, Design.Column("id", "INT", nullable: false));
                    Design.Key(parentTable, "pk", parentTable.Columns[0]);
                    Run(connection, generator.Create(parentTable));
                    var original = Orders(ConnectionType.MariaDb, null, name, parent, "INT");
                    Design.Col(original, "qty").Options.SetBool("unsigned", true);
                    original.Columns[0].IdentitySeed = 100;
                    Assert.Empty(LocalValidator.Validate(original));
                    Run(connection, generator.Create(original));
                    Run(connection, new[] { new Statement { Text = "INSERT INTO " + parent + " VALUES (7)" }, new Statement { Text = "INSERT INTO " + name + " (code, qty, parent_id) VALUES ('a', 3, 7)" } });
                    Assert.Equal("100", Strings(connection, "SELECT id FROM " + name).Single());
                    Assert.Equal("int(10) unsigned", Strings(connection, "SELECT column_type FROM information_schema.columns WHERE table_schema = DATABASE() AND table_name = '" + name + "' AND column_name = 'qty'").Single());
                    Assert.Equal("Orders", Strings(connection, "SELECT table_comment FROM information_schema.tables WHERE table_schema = DATABASE() AND table_name = '" + name + "'").Single());

                    var edited = Edit(original, 2);
                    var alter = generator.Alter(original, edited, new DdlOptions());
                    Assert.False(alter.IsRebuild);
                    Run(connection, alter.Statements);

                    Assert.Equal(new[] { "id", "reference", "note", "parent_id", "total" },
                        Strings(connection, "SELECT column_name FROM information_schema.columns WHERE table_schema = DATABASE() AND table_name = '" + name + "' ORDER BY ordinal_position"));
                    Assert.Equal("varchar(30)", Strings(connection, "SELECT column_type FROM information_schema.columns WHERE table_schema = DATABASE() AND table_name = '" + name + "' AND column_name = 'reference'").Single());
                    Assert.Equal("21", Strings(connection, "SELECT total FROM " + name).Single());
                    Assert.Equal(new[] { "ix_note", "PRIMARY", "uq_" + name + "_code" }.OrderBy(n => n),
                        Strings(connection, "SELECT DISTINCT index_name FROM information_schema.statistics WHERE table_schema = DATABASE() AND table_name = '" + name + "' AND index_name <> 'fk_" + name + "_parent'").OrderBy(n => n));
                }
                finally
                {
                    Run(connection, new[] { new Statement { Text = "DROP TABLE IF EXISTS " + name + ", " + parent } });
                }
            }
        }

        [Fact]
        public void PostgreSql_CreatesTheDesignedTable_AndAltersItInPlace()
        {
            string name = "orders_" + Guid.NewGuid().ToString("N").Substring(0, 8), parent = name + "_p";
            using (var connection = new NpgsqlConnection(Postgres))
            {
                connection.Open();
                try
                {
                    var generator = DdlGenerator.For(ConnectionType.PostgreSql);
                    var options = new DdlOptions { ServerVersion = connection.PostgreSqlVersion };
                    var parentTable = Design.Table(ConnectionType.PostgreSql, "public", parent, Design.Column("id", "INTEGER", nullable: false));
                    Design.Key(parentTable, "pk_" + parent, parentTable.Columns[0]);
                    Run(connection, generator.Create(parentTable, options));
                    var original = Orders(ConnectionType.PostgreSql, "public", name, parent, "INTEGER");
                    Design.Col(original, "id").Options.Set(DesignMapper.Property.IdentityMode, "ALWAYS");
                    Design.Col(original, "code").Description = "It's the code";
                    Assert.Empty(LocalValidator.Validate(original));
                    var create = generator.Create(original, options);
                    Assert.Contains("\"id\" INTEGER GENERATED ALWAYS AS IDENTITY NOT NULL", create[0].Text);
                    Assert.Contains("GENERATED ALWAYS AS (qty * 2) STORED", create[0].Text);
                    Run(connection, create);
                    Run(connection, new[] { new Statement { Text = "INSERT INTO " + parent + " VALUES (7)" }, new Statement { Text = "INSERT INTO " + name + " (code, qty, parent_id) VALUES ('a', 3, 7)" } });
                    Assert.Equal("It's the code", Strings(connection, "SELECT col_description('" + name + "'::regclass, 2)").Single());

                    var edited = Edit(original, 2);
                    Design.Col(edited, "parent_id").IsNullable = false;
                    var alter = generator.Alter(original, edited, options);
                    Run(connection, alter.Statements);

                    // PostgreSQL cannot place a column: the added one comes last, computed ones after it.
                    Assert.Equal(new[] { "id", "reference", "parent_id", "note", "total" },
                        Strings(connection, "SELECT column_name FROM information_schema.columns WHERE table_name = '" + name + "' ORDER BY ordinal_position"));
                    Assert.Equal("30", Strings(connection, "SELECT character_maximum_length FROM information_schema.columns WHERE table_name = '" + name + "' AND column_name = 'reference'").Single());
                    Assert.Equal("NO", Strings(connection, "SELECT is_nullable FROM information_schema.columns WHERE table_name = '" + name + "' AND column_name = 'parent_id'").Single());
                    Assert.Equal("21", Strings(connection, "SELECT total FROM " + name).Single());
                    Assert.Contains("ix_note", Strings(connection, "SELECT indexname FROM pg_indexes WHERE tablename = '" + name + "'"));
                    Assert.Contains(alter.Statements, s => s.Kind == StatementKind.AlterColumn && s.Text.EndsWith("SET NOT NULL"));
                }
                finally
                {
                    Run(connection, new[] { new Statement { Text = "DROP TABLE IF EXISTS " + name + ", " + parent } });
                }
            }
        }

        [Fact]
        public void SqlServer_WritesTheCreateScript_AndAnAlterThatDropsDefaultsBeforeColumns()
        {
            var original = Orders(ConnectionType.SqlServer, "dbo", "orders", "parent", "INT");
            Design.Col(original, "qty").DefaultConstraintName = "DF_orders_qty";
            original.PrimaryKey.Options.SetBool("clustered", true);
            var options = new DdlOptions { QuoteAll = false };
            var create = DdlGenerator.For(ConnectionType.SqlServer).Create(original, options);
            Assert.Equal(string.Join(Environment.NewLine,
                "CREATE TABLE dbo.orders (",
                "    id INT IDENTITY(1,1) NOT NULL,",
                "    code VARCHAR(20) NOT NULL,",
                "    qty INT NULL CONSTRAINT DF_orders_qty DEFAULT (0),",
                "    parent_id INT NULL,",
                "    total AS (qty * 2) PERSISTED,",
                "    CONSTRAINT pk_orders PRIMARY KEY CLUSTERED (id),",
                "    CONSTRAINT uq_orders_code UNIQUE (code),",
                "    CONSTRAINT ck_orders_qty CHECK (qty >= 0),",
                "    CONSTRAINT fk_orders_parent FOREIGN KEY (parent_id) REFERENCES dbo.parent (id) ON DELETE CASCADE",
                ")"), create[0].Text);
            Assert.Equal("CREATE INDEX ix_orders_qty ON dbo.orders (qty DESC)", create[1].Text);
            Assert.Equal("EXEC sys.sp_addextendedproperty @name = N'MS_Description', @value = N'Orders', @level0type = N'SCHEMA', @level0name = N'dbo', @level1type = N'TABLE', @level1name = N'orders'", create[2].Text);

            var edited = Edit(original, 4);
            var texts = DdlGenerator.For(ConnectionType.SqlServer).Alter(original, edited, options).Statements.Select(s => s.Text).ToList();
            Assert.Equal(new[]
            {
                "ALTER TABLE dbo.orders DROP CONSTRAINT ck_orders_qty",
                "ALTER TABLE dbo.orders DROP CONSTRAINT uq_orders_code",
                "DROP INDEX ix_orders_qty ON dbo.orders",
                "ALTER TABLE dbo.orders DROP CONSTRAINT DF_orders_qty",
                "ALTER TABLE dbo.orders DROP COLUMN total",
                "ALTER TABLE dbo.orders DROP COLUMN qty",
                "EXEC sp_rename N'[dbo].[orders].[code]', N'reference', N'COLUMN'",
                "ALTER TABLE dbo.orders ALTER COLUMN reference VARCHAR(30) NOT NULL",
                "ALTER TABLE dbo.orders ADD note VARCHAR(50) NULL",
                "ALTER TABLE dbo.orders ADD total AS (parent_id * 3) PERSISTED",
                "ALTER TABLE dbo.orders ADD CONSTRAINT uq_orders_code UNIQUE (reference)",
                "CREATE INDEX ix_note ON dbo.orders (note)"
            }, texts);
        }

        [Fact]
        public void SqlServer_ReordersByRebuilding_AndLooksUpAnUnrecordedDefaultName()
        {
            var original = Orders(ConnectionType.SqlServer, "dbo", "orders", "parent", "INT");
            var options = new DdlOptions { QuoteAll = false };
            options.IncomingForeignKeys.Add(new IncomingForeignKey { Name = "fk_lines_orders", ChildSchema = "dbo", ChildTable = "lines", ChildColumns = { "order_id" }, ParentColumns = { "id" } });
            var moved = original.Clone();
            moved.Columns.Reverse();
            var rebuild = DdlGenerator.For(ConnectionType.SqlServer).Alter(original, moved, options);
            Assert.True(rebuild.IsRebuild);
            var texts = rebuild.Statements.Select(s => s.Text).ToList();
            Assert.Equal("SET IDENTITY_INSERT dbo.[orders~] ON", texts[1]);
            Assert.StartsWith("INSERT INTO dbo.[orders~]", texts[2]);
            Assert.Equal("SET IDENTITY_INSERT dbo.[orders~] OFF", texts[3]);
            Assert.Equal("ALTER TABLE dbo.lines DROP CONSTRAINT fk_lines_orders", texts[4]);
            Assert.Equal("EXEC sp_rename N'[dbo].[orders~]', N'orders'", texts[6]);
            Assert.Equal("ALTER TABLE dbo.lines ADD CONSTRAINT fk_lines_orders FOREIGN KEY (order_id) REFERENCES dbo.orders (id)", texts.Last(t => t.Contains("fk_lines_orders")));

            var noQty = original.Clone();
            noQty.Indexes.Clear();
            noQty.Checks.Clear();
            noQty.Columns.Remove(Design.Col(noQty, "total"));
            noQty.Columns.Remove(Design.Col(noQty, "qty"));
            var drop = DdlGenerator.For(ConnectionType.SqlServer).Alter(original, noQty, options).Statements.Single(s => s.Kind == StatementKind.DropDefault);
            Assert.Contains("OBJECT_ID(N'[dbo].[orders]') AND c.name = N'qty'", drop.Text);
            Assert.EndsWith("EXEC(N'ALTER TABLE [dbo].[orders] DROP CONSTRAINT [' + @df + N']')", drop.Text);
        }

        [Fact]
        public void SqlServer_RenamingAUniqueWhoseColumnIsRetyped_ReAddsItUnderTheNewNameOnly()
        {
            var original = Orders(ConnectionType.SqlServer, "dbo", "orders", "parent", "INT");
            var edited = original.Clone();
            edited.Uniques.Single().Name = "uq_orders_reference";
            Design.Col(edited, "code").Length = 30;
            var texts = DdlGenerator.For(ConnectionType.SqlServer).Alter(original, edited, new DdlOptions { QuoteAll = false }).Statements.Select(s => s.Text).ToList();
            Assert.Contains("ALTER TABLE dbo.orders ADD CONSTRAINT uq_orders_reference UNIQUE (code)", texts);
            Assert.DoesNotContain(texts, t => t.Contains("sp_rename"));
        }

        [Fact]
        public void Oracle_WritesTheCreateScript_AndRefusesToMakeAnExistingColumnAnIdentity()
        {
            var id = Design.Column("ID", "NUMBER", nullable: false);
            id.Precision = 10;
            id.IsIdentity = true;
            var name = Design.Column("NAME", "VARCHAR2", 40);
            name.Options.SetBool("char_semantics", true);
            var stamp = Design.Column("CREATED", "TIMESTAMP WITH TIME ZONE");
            stamp.Scale = 3;
            var table = Design.Table(ConnectionType.Oracle, "APP", "ITEMS", id, name, stamp);
            Design.Key(table, "PK_ITEMS", id);
            var create = DdlGenerator.For(ConnectionType.Oracle).Create(table);
            Assert.Equal(string.Join(Environment.NewLine,
                "CREATE TABLE APP.ITEMS (",
                "    ID NUMBER(10) GENERATED ALWAYS AS IDENTITY NOT NULL,",
                "    NAME VARCHAR2(40 CHAR),",
                "    CREATED TIMESTAMP(3) WITH TIME ZONE,",
                "    CONSTRAINT PK_ITEMS PRIMARY KEY (ID)",
                ")"), create.Single().Text);
            // A name in lower case keeps it: Oracle folds an unquoted one to upper case.
            Assert.StartsWith("CREATE TABLE APP.\"Items\" (", DdlGenerator.For(ConnectionType.Oracle).Create(Design.Table(ConnectionType.Oracle, "APP", "Items", Design.Column("ID", "NUMBER"))).Single().Text);

            var edited = table.Clone();
            Design.Col(edited, "NAME").IsNullable = false;
            Assert.Equal("ALTER TABLE APP.ITEMS MODIFY (NAME NOT NULL)",
                DdlGenerator.For(ConnectionType.Oracle).Alter(table, edited).Statements.Single().Text);
            Design.Col(edited, "CREATED").TypeName = "NUMBER";
            Design.Col(edited, "CREATED").IsIdentity = true;
            var error = Assert.Throws<NotSupportedException>(() => DdlGenerator.For(ConnectionType.Oracle).Alter(table, edited));
            Assert.Contains("CREATED", error.Message);
        }
    }
}
