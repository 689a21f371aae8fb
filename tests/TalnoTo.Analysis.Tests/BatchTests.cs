using System;
using System.Linq;
using TalnoTo.Analysis;
using TalnoTo.Contracts;
using Xunit;

namespace TalnoTo.Analysis.Tests
{
    public class BatchTests
    {
        private static IScriptAnalysis Create(string dialect, string text) =>
            new ScriptAnalysisService(null).Create(dialect, text);

        private static string[] Contents(IScriptAnalysis a) =>
            a.Batches.Where(b => !b.IsEmpty).Select(b => a.Text.Substring(b.Start, b.ContentEnd - b.Start).Trim()).ToArray();

        [Fact]
        public void SqlServer_SplitsAtGoLines_WithRepeatCount_AndMapsLines()
        {
            var a = Create(DialectIds.SqlServer, "SELECT 1\nGO 3\nSELECT 2 -- GO\n  go  \nSELECT 'GO' GO\n");

            var batches = a.Batches;
            Assert.Equal(3, batches.Count);
            Assert.Equal(new[] { 3, 1, 1 }, batches.Select(b => b.RepeatCount).ToArray());
            Assert.Equal(new[] { "SELECT 1", "SELECT 2 -- GO", "SELECT 'GO' GO" }, Contents(a));
            Assert.Equal(new[] { 0, 2, 4 }, batches.Select(b => b.FirstLine).ToArray());
            Assert.True(batches[0].HasSeparator);
            Assert.Equal(batches[0].End, batches[1].Start);
            Assert.Equal(1, a.BatchAt(batches[1].Start + 3).Index);
        }

        [Fact]
        public void SqlServer_GoWithOtherTextOnItsLine_IsNotASeparator_ButACommentIs()
        {
            var a = Create(DialectIds.SqlServer, "SELECT 1\nGO x\nSELECT 2\nGO 2 /* twice */\nSELECT 3");

            Assert.Equal(new[] { "SELECT 1\nGO x\nSELECT 2", "SELECT 3" }, Contents(a));
            Assert.Equal(2, a.Batches[0].RepeatCount);
        }

        [Fact]
        public void SqlServer_GoZero_IsASyntaxDiagnosticOnTheGoLine()
        {
            var a = Create(DialectIds.SqlServer, "SELECT 1\nGO\nSELECT 2\nGO 0\n");

            var diagnostic = Assert.Single(a.GetDiagnostics(ScriptDiagnosticKinds.Syntax));
            Assert.Equal(3, diagnostic.Line);
            Assert.Equal(a.Text.IndexOf("GO 0", StringComparison.Ordinal), diagnostic.Start);
            Assert.Equal(ScriptSeverity.Warning, diagnostic.Severity);
            Assert.Equal(0, a.Batches[1].RepeatCount);
            Assert.Empty(Create(DialectIds.SqlServer, "SELECT 1\nGO 1\n").GetDiagnostics(ScriptDiagnosticKinds.Syntax));
        }

        [Theory]
        [InlineData(DialectIds.MySql)]
        [InlineData(DialectIds.MariaDb)]
        public void MySqlFamily_SplitsAtSemicolons_AndFollowsDelimiterCommands(string dialect)
        {
            var a = Create(dialect, "SELECT 1; # not; a split\nDELIMITER $$\nCREATE PROCEDURE p() BEGIN SELECT 1; SELECT 2; END$$\nDELIMITER ;\nSELECT 3;");

            var kinds = a.Batches.Select(b => b.Kind).ToArray();
            Assert.Equal(new[] { ScriptBatchKind.Sql, ScriptBatchKind.Command, ScriptBatchKind.Sql, ScriptBatchKind.Command, ScriptBatchKind.Sql }, kinds);
            Assert.Equal("DELIMITER $$", a.Batches[1].Command);
            Assert.Equal("DELIMITER ;", a.Batches[3].Command);
            Assert.Equal(new[] { "SELECT 1", "CREATE PROCEDURE p() BEGIN SELECT 1; SELECT 2; END", "SELECT 3" }, Contents(a));
        }

        [Fact]
        public void Oracle_KeepsPlSqlBlocksWhole_UntilASlashLine()
        {
            var a = Create(DialectIds.Oracle,
                "SELECT 1 FROM dual;\nCREATE OR REPLACE PACKAGE BODY pkg AS\n  PROCEDURE p IS BEGIN NULL; END;\nEND;\n/\nBEGIN\n  pkg.p;\nEND;\n/ -- run\nSELECT 2 FROM dual\n/ x\n");

            Assert.Equal(new[]
            {
                "SELECT 1 FROM dual",
                "CREATE OR REPLACE PACKAGE BODY pkg AS\n  PROCEDURE p IS BEGIN NULL; END;\nEND;",
                "BEGIN\n  pkg.p;\nEND;",
                "SELECT 2 FROM dual\n/ x"
            }, Contents(a));
        }

        [Fact]
        public void PostgreSqlAndSqlite_KeepRoutineAndTriggerBodiesWhole()
        {
            var pg = Create(DialectIds.PostgreSql,
                "CREATE FUNCTION f() RETURNS int AS $$ SELECT 1; $$ LANGUAGE sql;\nCREATE OR REPLACE PROCEDURE p() BEGIN ATOMIC INSERT INTO t VALUES (CASE WHEN true THEN 1 END); DELETE FROM t; END;\nSELECT 2;");
            Assert.Equal(3, Contents(pg).Length);
            Assert.EndsWith("DELETE FROM t; END", Contents(pg)[1]);

            var lite = Create(DialectIds.SQLite,
                "CREATE TEMP TRIGGER tr AFTER INSERT ON x BEGIN UPDATE y SET a = 1; DELETE FROM z; END;\nSELECT 1;");
            Assert.Equal(new[] { "CREATE TEMP TRIGGER tr AFTER INSERT ON x BEGIN UPDATE y SET a = 1; DELETE FROM z; END", "SELECT 1" }, Contents(lite));
        }

        [Fact]
        public void MultiByteText_KeepsCharacterOffsets()
        {
            var a = Create(DialectIds.PostgreSql, "SELECT 'é';\nSELECT '😀', 'ü';\nSELECT 3;");

            Assert.Equal(new[] { "SELECT 'é'", "SELECT '😀', 'ü'", "SELECT 3" }, Contents(a));
            Assert.Equal(new[] { 0, 0, 1 }, a.Batches.Select(b => b.FirstLine).ToArray());
        }

        [Fact]
        public void CommentOnlyBatches_AreEmpty()
        {
            var a = Create(DialectIds.PostgreSql, "SELECT 1;\n-- nothing here\n;\n/* nor here */");

            Assert.Equal(new[] { false, true, true }, a.Batches.Select(b => b.IsEmpty).ToArray());
        }

        [Fact]
        public void EditInsideABatch_RelexesOnlyAWindow_AndMatchesAFreshAnalysis()
        {
            var a = (ScriptAnalysis)Create(DialectIds.SqlServer, "SELECT a, b, c FROM t WHERE x = 1 AND y = 2\nGO\nSELECT d FROM u\n");
            ScriptStats stats = a.Document.Stats;
            stats.Reset();

            a.ApplyChange(7, 1, "alpha");

            Assert.Equal(1, stats.WindowLexes);
            Assert.Equal(0, stats.LexPasses);
            Assert.Equal(1, stats.BatchesRebuilt);
            Assert.Equal(Describe(Create(DialectIds.SqlServer, a.Text)), Describe(a));

            // A new GO line changes the batch boundaries: the batch is lexed and split again.
            a.ApplyChange(a.Text.IndexOf("AND", StringComparison.Ordinal), 0, "\nGO\n");
            Assert.Equal(1, stats.LexPasses);
            Assert.Equal(3, a.Batches.Count);
            Assert.Equal(Describe(Create(DialectIds.SqlServer, a.Text)), Describe(a));
        }

        [Theory]
        [InlineData(DialectIds.SqlServer, "SELECT a, b FROM t WHERE x = 'q;r'\nGO 2\nUPDATE t SET a = 1 -- c\nGO\nSELECT [x;y] FROM u\n")]
        [InlineData(DialectIds.MySql, "SELECT a FROM t;\nDELIMITER //\nCREATE PROCEDURE p() BEGIN SELECT 1; END//\nDELIMITER ;\nSELECT 'x;y' FROM u; # c\n")]
        [InlineData(DialectIds.Oracle, "SELECT a FROM t;\nBEGIN\n  UPDATE t SET a = 1;\nEND;\n/\nSELECT 'x;y' FROM u;\n")]
        [InlineData(DialectIds.PostgreSql, "SELECT a FROM t;\nSELECT $$a;b$$ FROM u;\nUPDATE t SET a = 1 /* ; */;")]
        public void RandomEdits_LeaveTheSameBatchesAsAFreshAnalysis(string dialect, string text)
        {
            var random = new Random(11);
            string[] pieces = { "x", " ", "\n", ";", "GO\n", "'", "--", "/*", "*/", "\nGO 0\n", "\n/\n", "DELIMITER $$\n", "END", "BEGIN ", "$$" };
            var a = Create(dialect, text);
            for (int step = 0; step < 300; step++)
            {
                if (a.Text.Length > 500) a.SetText(text);
                int offset = random.Next(a.Text.Length + 1);
                int removed = random.Next(3) == 0 ? Math.Min(random.Next(4), a.Text.Length - offset) : 0;
                string inserted = random.Next(4) == 0 ? string.Empty : pieces[random.Next(pieces.Length)];
                a.ApplyChange(offset, removed, inserted);
                Assert.Equal(Describe(Create(dialect, a.Text)), Describe(a));
            }
        }

        [Fact]
        public void ApplyChange_OutsideTheText_Throws_AndChangesNothing()
        {
            var a = Create(DialectIds.SqlServer, "SELECT 1");
            int version = a.Version;

            Assert.Throws<ArgumentOutOfRangeException>(() => a.ApplyChange(5, 10, "x"));
            Assert.Throws<ArgumentOutOfRangeException>(() => a.ApplyChange(-1, 0, "x"));
            Assert.Equal("SELECT 1", a.Text);
            Assert.Equal(version, a.Version);
        }

        [Fact]
        public void Fork_IsIndependentOfItsParent()
        {
            var a = Create(DialectIds.SqlServer, "SELECT 1\nGO\nSELECT 2");
            var fork = a.Fork();

            fork.ApplyChange(0, 0, "SELECT 0\nGO\n");

            Assert.Equal(2, a.Batches.Count);
            Assert.Equal(3, fork.Batches.Count);
        }

        private static string Describe(IScriptAnalysis a) =>
            string.Join(" | ", a.Batches.Select(b => b + " " + b.IsEmpty + " " + b.Command + " " + b.FirstLine + "+" + b.LineCount))
            + " || " + string.Join(", ", a.GetDiagnostics(ScriptDiagnosticKinds.Syntax).Select(d => d.Code + "@" + d.Start + ":" + d.Line));
    }
}
