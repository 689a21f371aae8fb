using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Analysis;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.Analysis.Tests
{
    public class ParserTests
    {
        private static IScriptAnalysis Create(string dialect, string text) =>
            new ScriptAnalysisService(null).Create(dialect, text);

        /// <summary>The text analysed for a connection whose loaded snapshot holds emp(id, name, salary, dept_id) and dept(id, title).</summary>
        private static IScriptAnalysis WithSnapshot(ConnectionType type, string text)
        {
            string schema = type == ConnectionType.SqlServer ? "dbo" : type == ConnectionType.PostgreSql ? "public" : null;
            var snapshot = new DatabaseSnapshot();
            foreach (var table in new[] { "emp:id,name,salary,dept_id", "dept:id,title" })
            {
                var dbTable = new DbTable { Schema = schema, Name = table.Split(':')[0] };
                foreach (var column in table.Split(':')[1].Split(',')) dbTable.Columns.Add(new DbColumn { Name = column });
                snapshot.Tables.Add(dbTable);
            }
            var connection = new ConnectionRef { ProjectId = Guid.NewGuid(), ConnectionId = Guid.NewGuid(), Type = type, DatabaseName = "shop" };
            return new ScriptAnalysisService(new ServiceTests.FakeMetadata { Snapshot = snapshot }).Create(connection, text);
        }

        /// <summary>The statements of each batch, compound ones with theirs in brackets; batches apart by " | ".</summary>
        private static string Shape(IScriptAnalysis a) =>
            string.Join(" | ", a.Batches.Where(b => !b.IsEmpty).Select(b => Shape(a.GetTree(b.Index).Children)));

        private static string Shape(IEnumerable<ScriptNode> nodes) =>
            string.Join(" ", nodes.Where(n => n.IsStatement).Select(n => n.Kind + (n.Children.Any(c => c.IsStatement) ? "(" + Shape(n.Children) + ")" : string.Empty)));

        [Theory]
        [InlineData(DialectIds.SqlServer, "SELECT 1\nUPDATE t SET a = 1 WHERE b = 2\nIF @x > 0 SELECT 2 ELSE BEGIN DELETE FROM t; END",
            "SelectStatement Update If(SelectStatement ElseClause(Block(Delete)))")]
        [InlineData(DialectIds.MySql, "DELIMITER $$\nCREATE PROCEDURE p() BEGIN DECLARE n INT; WHILE n < 3 DO SET n = n + 1; END WHILE; SELECT n; END$$",
            "CreateProcedure(Block(Declare While(Set) SelectStatement))")]
        [InlineData(DialectIds.Oracle, "DECLARE v NUMBER; BEGIN FOR r IN (SELECT id FROM t) LOOP v := r.id; END LOOP; END;",
            "Block(Declare Loop(Utility))")]
        [InlineData(DialectIds.SQLite, "CREATE TRIGGER tr AFTER INSERT ON t BEGIN UPDATE u SET a = NEW.a; END;\nPRAGMA x;",
            "CreateTrigger(Block(Update)) | Utility")]
        [InlineData(DialectIds.PostgreSql, "WITH RECURSIVE r AS (SELECT 1) SELECT * FROM r;\nSELECT 1 \\gset",
            "SelectStatement | SelectStatement DirectiveStatement")]
        public void Tree_HoldsEachBatchsStatementsAndTheBodiesOfCompoundOnes(string dialect, string text, string shape)
        {
            Assert.Equal(shape, Shape(Create(dialect, text)));
        }

        [Theory]
        [InlineData(DialectIds.SqlServer, "SELECT 1\nSELECT name FROM emp;\nSELECT 3")]
        [InlineData(DialectIds.SQLite, "SELECT 1;\nSELECT name FROM emp;\nSELECT 3;")]
        public void StatementAt_IsTheStatementUnderTheCaretWithItsSemicolon(string dialect, string text)
        {
            var a = Create(dialect, text);

            ScriptNode statement = a.StatementAt(text.IndexOf("name", StringComparison.Ordinal));
            Assert.Equal("SELECT name FROM emp;", text.Substring(statement.Start, statement.End - statement.Start));
        }

        [Fact]
        public void Resolve_AnAliasQualifiedColumnIsItsTablesColumn_AlsoInUnfinishedText()
        {
            var a = WithSnapshot(ConnectionType.SQLite, "SELECT e.name FROM emp e JOIN dept d ON d.id = e.dept_id");

            ScriptResolution resolution = a.ResolveAt(a.Text.IndexOf("name", StringComparison.Ordinal));
            Assert.Equal(ScriptResolutionKind.Column, resolution.Kind);
            Assert.Equal("emp", resolution.DbObject.Name);
            Assert.Equal("e", resolution.Source.Alias);

            var unfinished = WithSnapshot(ConnectionType.SQLite, "SELECT e. FROM emp e JOIN dept d ON d.id = e.dept_id");
            Assert.Equal(new[] { "id", "name", "salary", "dept_id" },
                unfinished.ColumnsVisibleAt("SELECT e.".Length).Where(c => c.SourceName == "e").Select(c => c.Name));
        }

        [Fact]
        public void Resolve_ACteIsASourceWithItsOwnColumns()
        {
            var a = WithSnapshot(ConnectionType.SqlServer, "WITH staff (who) AS (SELECT name FROM emp) SELECT s.who FROM staff s");

            Assert.Equal("staff", Assert.Single(a.CtesVisibleAt(a.Text.IndexOf("s.who", StringComparison.Ordinal))).Name);
            Assert.Equal(ScriptResolutionKind.Column, a.ResolveAt(a.Text.IndexOf("who FROM", StringComparison.Ordinal)).Kind);
            Assert.Equal(ScriptResolutionKind.Cte, a.ResolveAt(a.Text.LastIndexOf("staff", StringComparison.Ordinal)).Kind);
            Assert.Empty(a.GetDiagnostics(ScriptDiagnosticKinds.Semantic));
        }

        [Fact]
        public void Diagnostics_ATableTheSnapshotLacksIsAnUnknownRelation()
        {
            var a = WithSnapshot(ConnectionType.PostgreSql, "SELECT * FROM emp;\nSELECT * FROM nowhere;");

            ScriptDiagnostic diagnostic = Assert.Single(a.GetDiagnostics(ScriptDiagnosticKinds.Semantic));
            Assert.Equal(AnalyzerDiagnosticCodes.UnknownRelation, diagnostic.Code);
            Assert.Equal(a.Text.IndexOf("nowhere", StringComparison.Ordinal), diagnostic.Start);
            Assert.Equal(1, diagnostic.Line);
        }

        [Fact]
        public void Resolve_ATemporaryTableTheScriptCreatesIsASourceAndATargetAfterIt_AndAMisspeltOrEarlierOneStaysUnknown()
        {
            const string body = "DELIMITER //\nCREATE PROCEDURE p() BEGIN CREATE TEMPORARY TABLE tmp_x (k INT, label VARCHAR(20)); INSERT INTO tmp_x VALUES (1, 'one'); "
                + "UPDATE tmp_x SET label = 'x' WHERE k = 1; DELETE FROM tmp_x WHERE k = 1; SELECT x. FROM tmp_x x; SELECT * FROM tmp_y; END//";
            var a = WithSnapshot(ConnectionType.MySql, body);

            Assert.Equal(new[] { "k", "label" }, a.ColumnsVisibleAt(a.Text.IndexOf("x. ", StringComparison.Ordinal) + 2).Where(c => c.SourceName == "x").Select(c => c.Name));
            ScriptDiagnostic diagnostic = Assert.Single(a.GetDiagnostics(ScriptDiagnosticKinds.Semantic));
            Assert.Equal(AnalyzerDiagnosticCodes.UnknownRelation, diagnostic.Code);
            Assert.Equal(a.Text.IndexOf("tmp_y", StringComparison.Ordinal), diagnostic.Start);

            var later = WithSnapshot(ConnectionType.SQLite, "SELECT * FROM r3_t;\nCREATE TEMP TABLE r3_t (a INT, b INT);\nSELECT n. FROM r3_t n;\nSELECT * FROM r3_tt;");
            Assert.Equal(new[] { "a", "b" }, later.ColumnsVisibleAt(later.Text.IndexOf("n. ", StringComparison.Ordinal) + 2).Where(c => c.SourceName == "n").Select(c => c.Name));
            Assert.Equal(new[] { later.Text.IndexOf("r3_t", StringComparison.Ordinal), later.Text.IndexOf("r3_tt", StringComparison.Ordinal) },
                later.GetDiagnostics(ScriptDiagnosticKinds.Semantic).Select(d => d.Start));
        }

        [Fact]
        public void ResultPlan_NamesTheResultOfTheStatementBelowANameDirective()
        {
            BatchResultPlan plan = Assert.Single(Create(DialectIds.SqlServer, "-- name: Staff\nSELECT * FROM emp\nSELECT 1\n-- name: Depts\nSELECT * FROM dept").GetResultPlan());
            Assert.Equal(new[] { "Staff", null, "Depts" }, new[] { plan.NameOf(0), plan.NameOf(1), plan.NameOf(2) });

            var sqlite = Create(DialectIds.SQLite, "-- name: Staff\nSELECT * FROM emp;\nSELECT 2;");
            Assert.Equal(new[] { "Staff", null }, sqlite.GetResultPlan().Select(p => p.NameOf(0)));
        }

        [Theory]
        [InlineData("INSERT INTO t (a) SELECT a FROM u\nSELECT 2", "InsertStatement SelectStatement")]
        [InlineData("UPDATE t SET a = 1\nSET @x = 2", "Update Set")]
        [InlineData("DROP TABLE IF EXISTS t\nSELECT 1", "Utility SelectStatement")]
        [InlineData("SELECT CASE WHEN a = 1 THEN 1 ELSE 2 END FROM t\nSELECT 3", "SelectStatement SelectStatement")]
        [InlineData("WITH c AS (SELECT 1 AS a) DELETE FROM t WHERE a IN (SELECT a FROM c)\nEXEC p", "Delete Utility")]
        [InlineData("DECLARE c CURSOR FOR SELECT a FROM t\nOPEN c", "Cursor Utility")]
        [InlineData("BEGIN TRY SELECT 1 END TRY BEGIN CATCH THROW; END CATCH", "TryCatch(SelectStatement Utility)")]
        public void SqlServer_AStatementWithoutSemicolonEndsWhereTheNextOneStarts(string text, string shape)
        {
            Assert.Equal(shape, Shape(Create(DialectIds.SqlServer, text)));
        }

        [Fact]
        public void SelectItems_TakeTheirNamesFromAliasesAndColumns()
        {
            var a = Create(DialectIds.SqlServer, "SELECT a, b AS x, c y, t.*, 1 + d, n = f FROM t");

            var items = a.GetTree(0).Children[0].Children[0].Scope.SelectItems;
            Assert.Equal(new[] { "a", "x", "y", null, null, "n" }, items.Select(i => i.Name));
            Assert.Equal(new[] { false, true, true, false, false, true }, items.Select(i => i.IsAlias));
            Assert.Equal("t", items[3].StarQualifier);
        }

        [Theory]
        [InlineData(ConnectionType.SqlServer, "UPDATE e SET salary = 0 FROM emp e", "salary")]
        [InlineData(ConnectionType.SqlServer, "CREATE TRIGGER tr ON emp AFTER INSERT AS SELECT i.name FROM inserted i", "name FROM")]
        [InlineData(ConnectionType.SqlServer, "CREATE TRIGGER tr ON emp WITH EXECUTE AS OWNER AFTER INSERT AS SELECT i.name FROM inserted i", "name FROM")]
        [InlineData(ConnectionType.SQLite, "CREATE TRIGGER tr AFTER UPDATE ON emp BEGIN UPDATE dept SET title = NEW.name; END;", "name;")]
        [InlineData(ConnectionType.Oracle, "CREATE TRIGGER tr BEFORE UPDATE ON emp FOR EACH ROW BEGIN :new.salary := :old.salary + 1; END;", "salary + 1")]
        [InlineData(ConnectionType.Oracle, "DECLARE CURSOR c IS SELECT name FROM emp; BEGIN FOR r IN c LOOP dbms_output.put_line(r.name); END LOOP; END;", "name)")]
        public void Resolve_TargetAliasesTriggerRowsAndLoopRecordsAreTheirTablesColumns(ConnectionType type, string text, string at)
        {
            var a = WithSnapshot(type, text);

            ScriptResolution resolution = a.ResolveAt(a.Text.IndexOf(at, StringComparison.Ordinal));
            Assert.Equal(ScriptResolutionKind.Column, resolution.Kind);
            Assert.Empty(a.GetDiagnostics(ScriptDiagnosticKinds.Semantic));
        }

        [Fact]
        public void Declarations_HoldTheVariablesTablesCursorsViewsAndParametersTheScriptDeclares()
        {
            var a = Create(DialectIds.SqlServer, "DECLARE @n int, @t TABLE (a int, b varchar(9))\nCREATE TABLE #tmp (x int, CONSTRAINT pk PRIMARY KEY (x))\n"
                + "SELECT a AS k INTO #s FROM t\nDECLARE c CURSOR FOR SELECT a, b FROM t\nGO\nCREATE VIEW v AS SELECT a, b AS c FROM t\nGO\n"
                + "CREATE PROCEDURE p @id int, @name varchar(10) = 'x' AS SELECT @id");

            Assert.Equal(new[] { "Variable @n int", "TableVariable @t a,b", "Table #tmp x", "Table #s k", "Cursor c a,b", "View v a,c", "Function @id int", "Function @name varchar(10)" },
                a.GetDeclarations().Select(d => d.Kind + " " + d.Name + " " + (d.Columns != null ? string.Join(",", d.Columns) : d.TypeText)));
        }
    }
}
