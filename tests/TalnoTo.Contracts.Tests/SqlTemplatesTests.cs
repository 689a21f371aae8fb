using System;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.Contracts.Tests
{
    public class SqlTemplatesTests
    {
        private static string Q(ObjectRef r) => (r.Schema == null ? "" : "[" + r.Schema + "].") + "[" + r.Name + "]";
        private static string I(string name) => "[" + name + "]";
        private static readonly string NL = Environment.NewLine;

        private static DbTable Orders()
        {
            var t = new DbTable { Schema = "dbo", Name = "Orders" };
            t.Columns.Add(new DbColumn { Name = "Id", Ordinal = 1, IsPrimaryKey = true, IsIdentity = true, NativeType = "int" });
            t.Columns.Add(new DbColumn { Name = "Total", Ordinal = 3, NativeType = "money" });
            t.Columns.Add(new DbColumn { Name = "Code", Ordinal = 2, NativeType = "nchar(4)" });
            t.Columns.Add(new DbColumn { Name = "Sum2", Ordinal = 4, IsComputed = true });
            return t;
        }

        [Fact]
        public void SelectTop_UsesEachEnginesRowLimit()
        {
            Assert.Equal("SELECT TOP (10) * FROM [t];", SqlTemplates.SelectTop(ConnectionType.MsSql, "[t]", 10));
            Assert.Equal("SELECT * FROM t FETCH FIRST 5 ROWS ONLY;", SqlTemplates.SelectTop(ConnectionType.Oracle, "t", 5));
            Assert.Equal("SELECT * FROM t LIMIT 5;", SqlTemplates.SelectTop(ConnectionType.PostgreSql, "t", 5));
            Assert.Equal("SELECT * FROM t;", SqlTemplates.SelectTop(ConnectionType.Sqlite, "t", 0));
        }

        [Fact]
        public void Drop_CommentsTheStatement_AndSpellsPostgresArgumentTypes()
        {
            Assert.Equal("-- Review before you run it: this removes the table dbo.Orders from the database." + NL + "DROP TABLE [dbo].[Orders];",
                SqlTemplates.Drop(ConnectionType.MsSql, Orders(), Q, I));

            var f = new DbRoutine(ObjectKind.ScalarFunction) { Schema = "public", Name = "f" };
            f.Parameters.Add(new DbParameter { Name = "b", Position = 2, NativeType = "text" });
            f.Parameters.Add(new DbParameter { Name = "a", Position = 1, NativeType = "int" });
            f.Parameters.Add(new DbParameter { Name = "r", Position = 3, NativeType = "int", Direction = ParameterMode.Out });
            Assert.Equal("DROP FUNCTION [public].[f](int, text)", SqlTemplates.DropStatement(ConnectionType.PostgreSql, f, Q, I));
            Assert.Equal("DROP FUNCTION [public].[f]", SqlTemplates.DropStatement(ConnectionType.MySql, f, Q, I));

            Assert.Equal("-- No DROP template for Column c.", SqlTemplates.Drop(ConnectionType.MsSql, new DbColumn { Name = "c" }, Q, I));
        }

        [Fact]
        public void InsertUpdateDelete_SkipGeneratedColumns_AndGuardMissingKeys()
        {
            Assert.Equal("INSERT INTO [dbo].[Orders]" + NL + "    ([Code], [Total])" + NL + "VALUES" + NL + "    (<Code: nchar(4)>, <Total: money>);",
                SqlTemplates.InsertTemplate(Orders(), Q, I));
            Assert.Equal("UPDATE [dbo].[Orders]" + NL + "SET [Code] = <Code: nchar(4)>," + NL + "    [Total] = <Total: money>" + NL + "WHERE [Id] = <Id: int>;",
                SqlTemplates.UpdateTemplate(Orders(), Q, I));

            var heap = new DbTable { Name = "heap" };
            heap.Columns.Add(new DbColumn { Name = "x" });
            Assert.StartsWith("-- [heap] has no primary key", SqlTemplates.DeleteTemplate(heap, Q, I));
            Assert.EndsWith("WHERE <condition>;", SqlTemplates.DeleteTemplate(heap, Q, I));

            var generated = new DbTable { Name = "g" };
            generated.Columns.Add(new DbColumn { Name = "id", IsIdentity = true });
            Assert.Contains("INSERT INTO [g] DEFAULT VALUES;", SqlTemplates.InsertTemplate(generated, Q, I));
        }

        [Fact]
        public void ExecuteAndCall_FollowTheEngine()
        {
            var p = new DbRoutine(ObjectKind.StoredProcedure) { Name = "p" };
            p.Parameters.Add(new DbParameter { Name = "@id", Position = 1, NativeType = "int" });
            p.Parameters.Add(new DbParameter { Name = "@n", Position = 2, NativeType = "int", Direction = ParameterMode.Out });
            Assert.Equal("EXEC [p]" + NL + "    @id = <id: int>," + NL + "    @n = <n: int> OUTPUT;", SqlTemplates.ExecuteProcedure(ConnectionType.MsSql, p, Q));
            Assert.Equal("CALL [p](<id: int>, <n: int>);", SqlTemplates.ExecuteProcedure(ConnectionType.MySql, p, Q));
            Assert.Equal("BEGIN" + NL + "    [p](id => <id: int>, n => <n: int>);" + NL + "END;", SqlTemplates.ExecuteProcedure(ConnectionType.Oracle, p, Q));

            var tf = new DbRoutine(ObjectKind.TableFunction) { Name = "tf" };
            Assert.Equal("SELECT * FROM TABLE([tf]());", SqlTemplates.CallFunction(ConnectionType.Oracle, tf, Q));
            Assert.Equal("SELECT [f]() AS result FROM dual;", SqlTemplates.CallFunction(ConnectionType.Oracle, new DbRoutine(ObjectKind.ScalarFunction) { Name = "f" }, Q));

            var withOut = new DbRoutine(ObjectKind.ScalarFunction) { Name = "f" };
            withOut.Parameters.Add(new DbParameter { Name = "a", Position = 1, NativeType = "int" });
            withOut.Parameters.Add(new DbParameter { Name = "r", Position = 2, NativeType = "int", Direction = ParameterMode.Out });
            Assert.Equal("SELECT [f](<a: int>) AS result;", SqlTemplates.CallFunction(ConnectionType.PostgreSql, withOut, Q));
        }

        [Fact]
        public void SetTriggerEnabled_PerEngine_AndRefusesWhereImpossible()
        {
            var trg = new DbTrigger { Schema = "s", Name = "trg", ParentName = "t" };
            Assert.Equal("DISABLE TRIGGER [s].[trg] ON [s].[t];", SqlTemplates.SetTriggerEnabled(ConnectionType.MsSql, trg, false, Q, I));
            Assert.Equal("ALTER TABLE [s].[t] ENABLE TRIGGER [trg];", SqlTemplates.SetTriggerEnabled(ConnectionType.PostgreSql, trg, true, Q, I));
            Assert.Equal("ALTER EVENT TRIGGER [ddl] DISABLE;", SqlTemplates.SetTriggerEnabled(ConnectionType.PostgreSql, new DbTrigger { Name = "ddl" }, false, Q, I));
            Assert.StartsWith("-- MySql cannot disable a trigger", SqlTemplates.SetTriggerEnabled(ConnectionType.MySql, trg, false, Q, I));
            Assert.False(SqlTemplates.CanToggleTrigger(ConnectionType.Sqlite));
        }

        [Fact]
        public void AlterFromDefinition_TurnsCreateIntoEachEnginesReplace()
        {
            Assert.Equal("-- c\nALTER VIEW v AS SELECT 1", SqlTemplates.AlterFromDefinition(ConnectionType.MsSql, "-- c\nCREATE VIEW v AS SELECT 1"));
            Assert.Equal("ALTER ALGORITHM=UNDEFINED VIEW v AS SELECT 1",
                SqlTemplates.AlterFromDefinition(ConnectionType.MariaDb, "CREATE ALGORITHM=UNDEFINED VIEW v AS SELECT 1"));
            Assert.Equal("CREATE OR REPLACE FUNCTION f()", SqlTemplates.AlterFromDefinition(ConnectionType.PostgreSql, "CREATE FUNCTION f()"));
            Assert.Equal("CREATE OR REPLACE VIEW v", SqlTemplates.AlterFromDefinition(ConnectionType.Oracle, "CREATE OR REPLACE VIEW v"));
            Assert.StartsWith("-- The definition does not start with CREATE", SqlTemplates.AlterFromDefinition(ConnectionType.MsSql, "SELECT 1"));
            Assert.True(SqlTemplates.CanAlter(ConnectionType.PostgreSql, ObjectKind.StoredProcedure));
            Assert.False(SqlTemplates.CanAlter(ConnectionType.MySql, ObjectKind.StoredProcedure));
        }

        [Fact]
        public void CreateDatabase_IsAUserOnOracle_AndAHintOnSqlite()
        {
            Assert.Equal("CREATE DATABASE [NewDatabase]" + NL + "    CHARACTER SET utf8mb4;", SqlTemplates.CreateDatabase(ConnectionType.MySql, I));
            Assert.Contains("CREATE USER [NEWSCHEMA] IDENTIFIED BY <password>", SqlTemplates.CreateDatabase(ConnectionType.Oracle, I));
            Assert.StartsWith("-- A SQLite database is a file", SqlTemplates.CreateDatabase(ConnectionType.Sqlite, I));
        }

        [Fact]
        public void DefinitionNotes_StripDefinerInTheHeadOnly_AndAnnotateTheFirstLine()
        {
            bool removed;
            Assert.Equal("CREATE VIEW v AS SELECT 1",
                DefinitionNotes.StripDefiner("CREATE DEFINER=`ro``ot`@`%` VIEW v AS SELECT 1", out removed));
            Assert.True(removed);
            var body = "CREATE PROCEDURE p() BEGIN" + new string(' ', 600) + " DEFINER=a@b END";
            Assert.Equal(body, DefinitionNotes.StripDefiner(body, out removed));
            Assert.False(removed);

            Assert.Equal("CREATE VIEW v  -- note\r\nAS SELECT 1", DefinitionNotes.Annotate("CREATE VIEW v \r\nAS SELECT 1", "note"));
            Assert.Equal("SELECT 1  /* a* /b */", DefinitionNotes.Annotate("SELECT 1", "a*/b"));
            Assert.True(DefinitionNotes.HasDefiner(ConnectionType.MariaDb));
        }
    }
}
