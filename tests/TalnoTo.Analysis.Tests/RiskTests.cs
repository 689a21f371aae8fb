using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Analysis;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.Analysis.Tests
{
    public class RiskTests
    {
        [Fact]
        public void Classify_CountsChanges_AndExplainsTheFirstOne()
        {
            RiskVerdict verdict = SqlRiskClassifier.Classify("SELECT 1;\nSELECT 2;\nDELETE FROM t WHERE id = 3;", DialectIds.SqlServer);

            Assert.False(verdict.IsReadOnly);
            Assert.False(verdict.NothingToRun);
            Assert.Equal(3, verdict.Statements.Count);
            Assert.Equal(1, verdict.ChangeCount);
            Assert.Equal("3 statements, 2 of them read-only; the first change: deletes data", verdict.Reason);
        }

        [Fact]
        public void Classify_CommentsOnly_IsNothingToRun()
        {
            RiskVerdict verdict = SqlRiskClassifier.Classify("-- later\n/* maybe */", DialectIds.PostgreSql);

            Assert.True(verdict.NothingToRun);
            Assert.False(verdict.IsReadOnly);
            Assert.Equal("Nothing to run.", verdict.Reason);
        }

        [Theory]
        // Each dialect's own separators and literals.
        [InlineData(DialectIds.SqlServer, "SELECT 1\nGO\nSELECT * FROM [a;b] WHERE x = 'it''s'", true, 2)]
        [InlineData(DialectIds.Oracle, "SELECT 1 FROM dual\n/\nSELECT 2 FROM dual\n/", true, 2)]
        [InlineData(DialectIds.PostgreSql, "SELECT $x$;DROP TABLE t;$x$", true, 1)]
        [InlineData(DialectIds.MySql, "SELECT 'a\\'; DROP TABLE t; --'", true, 1)]
        [InlineData(DialectIds.MariaDb, "SELECT 1 # ; DROP TABLE t", true, 1)]
        [InlineData(DialectIds.MariaDb, "SELECT 'a\\'; DROP TABLE t; --'", true, 1)]
        // '#' is no comment in SQLite, and GO no separator in MariaDB: the statement stays one.
        [InlineData(DialectIds.SQLite, "SELECT 1 # ; DROP TABLE t", false, 2)]
        [InlineData(DialectIds.MariaDb, "SELECT 1\nGO\nDELETE FROM t", false, 1)]
        // Reads that still write or lock.
        [InlineData(DialectIds.SqlServer, "SELECT * INTO copy FROM t", false, 1)]
        [InlineData(DialectIds.PostgreSql, "SELECT * FROM t FOR UPDATE", false, 1)]
        [InlineData(DialectIds.PostgreSql, "SELECT nextval('s')", false, 1)]
        [InlineData(DialectIds.SQLite, "PRAGMA table_info(t)", true, 1)]
        [InlineData(DialectIds.SQLite, "PRAGMA journal_mode = WAL", false, 1)]
        [InlineData(DialectIds.MySql, "EXPLAIN SELECT * FROM t", true, 1)]
        [InlineData(DialectIds.PostgreSql, "EXPLAIN ANALYZE SELECT * FROM t", false, 1)]
        [InlineData(DialectIds.PostgreSql, "SELECT 1, archive_orders() AS done", false, 1)]
        [InlineData(DialectIds.PostgreSql, "EXPLAIN (FORMAT JSON, BUFFERS, ANALYZE) DELETE FROM t", false, 1)]
        [InlineData(DialectIds.SQLite, "PRAGMA user_version(5)", false, 1)]
        public void Classify_FollowsEachDialect(string dialect, string sql, bool readOnly, int statements)
        {
            RiskVerdict verdict = SqlRiskClassifier.Classify(sql, dialect);

            Assert.Equal(readOnly, verdict.IsReadOnly);
            Assert.Equal(statements, verdict.Statements.Count);
        }

        [Theory]
        [InlineData("SELECT 'unterminated")]
        [InlineData("SELECT (1")]
        [InlineData("SELECT 1 /* open")]
        public void Classify_MalformedStatements_FailSafe(string sql)
        {
            RiskVerdict verdict = SqlRiskClassifier.Classify(sql, DialectIds.SqlServer);

            Assert.False(verdict.IsReadOnly);
            Assert.StartsWith("malformed statement", verdict.Reason);
        }

        [Fact]
        public void Classify_RoutineCalls_AreReadOnlyOnlyForKnownFunctionsOfEnginesWhoseFunctionsCannotWrite()
        {
            Func<IReadOnlyList<string>, ObjectKind?> lookup = parts =>
                parts[parts.Count - 1] == "f" ? ObjectKind.ScalarFunction
                : parts[parts.Count - 1] == "tf" ? ObjectKind.TableFunction
                : parts[parts.Count - 1] == "p" ? ObjectKind.StoredProcedure
                : (ObjectKind?)null;

            Assert.True(SqlRiskClassifier.Classify("SELECT dbo.f(1)", DialectIds.SqlServer, lookup).IsReadOnly);
            Assert.True(SqlRiskClassifier.Classify("SELECT * FROM dbo.tf(1)", DialectIds.SqlServer, lookup).IsReadOnly);
            Assert.False(SqlRiskClassifier.Classify("SELECT dbo.p(1)", DialectIds.SqlServer, lookup).IsReadOnly);
            Assert.False(SqlRiskClassifier.Classify("SELECT dbo.unknown(1)", DialectIds.SqlServer, lookup).IsReadOnly);
            // MySQL, MariaDB, PostgreSQL and Oracle functions may change data.
            foreach (string dialect in new[] { DialectIds.MySql, DialectIds.MariaDb, DialectIds.PostgreSql, DialectIds.Oracle })
                Assert.False(SqlRiskClassifier.Classify("SELECT s.f(1)", dialect, lookup).IsReadOnly);
            // Built-ins need no lookup; a lookup that fails proves nothing.
            Assert.True(SqlRiskClassifier.Classify("SELECT COALESCE(a, 1) FROM t", DialectIds.PostgreSql).IsReadOnly);
            Assert.False(SqlRiskClassifier.Classify("SELECT dbo.f(1)", DialectIds.SqlServer, parts => throw new InvalidOperationException()).IsReadOnly);
        }
    }
}
