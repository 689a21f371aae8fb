using System.Linq;
using Xunit;

namespace TalnoTo.CommonCode.Tests
{
    public class SqlTextTests
    {
        [Fact]
        public void BatchesSplitOnTheSeparatorLine()
        {
            string sql = "CREATE TABLE t (a int)\r\ngo\r\nINSERT INTO t VALUES (1)\nGO 2\n\nGO\nSELECT 'GO' FROM t";

            Assert.Equal(new[] { "CREATE TABLE t (a int)", "INSERT INTO t VALUES (1)", "SELECT 'GO' FROM t" },
                SqlText.SplitBatches(sql, "GO").Select(b => b.Trim()));
            Assert.Equal(new[] { "SELECT 1\nGO\nSELECT 2" }, SqlText.SplitBatches("SELECT 1\nGO\nSELECT 2", null));
        }

        [Fact]
        public void StatementStartIsFoundAfterComments()
        {
            string[] ddl = { "CREATE", "ALTER", "DROP" };

            Assert.True(SqlText.StartsWithAny("  -- note\n/* block */ drop table t", ddl));
            Assert.False(SqlText.StartsWithAny("CREATED_AT = 1", ddl));
            Assert.False(SqlText.StartsWithAny(null, ddl));
        }

        [Fact]
        public void BalancedContentSkipsQuotesAndComments()
        {
            string definition = "CREATE TABLE t (a int CHECK (a > 0), b text DEFAULT ')' /* ( */, [c)] int)";

            Assert.Equal("a int CHECK (a > 0), b text DEFAULT ')' /* ( */, [c)] int", SqlText.BalancedContent(definition, definition.IndexOf('(')));
            Assert.Null(SqlText.BalancedContent("CHECK (a > (0)", 6));
            Assert.Null(SqlText.BalancedContent(definition, 0));
        }
    }
}
