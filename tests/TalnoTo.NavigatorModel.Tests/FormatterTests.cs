using TalnoTo.Modules.QueryExecutor.Formatting;
using Xunit;

namespace TalnoTo.NavigatorModel.Tests
{
    public class FormatterTests
    {
        private static SqlFormatOptions Spaces(FormatCase keywords = FormatCase.Keep) =>
            new SqlFormatOptions { UseTabs = false, TabWidth = 4, NewLine = "\n", Case = keywords };

        private static string Format(string sql, string dialect, SqlFormatOptions options = null)
        {
            SqlFormatResult result = SqlFormatter.Format(sql, dialect, options ?? Spaces());
            Assert.True(result.Safe);
            return result.Text;
        }

        [Fact]
        public void TSqlPutsEachClauseOnItsLineAndKeepsGoOnItsOwn()
        {
            Assert.Equal(
                "SELECT TOP 10\n    [o].[Id],\n    COUNT(*)\nFROM\n    dbo.Orders o\n    INNER JOIN dbo.Lines l\n        ON l.OrderId = o.Id\nWHERE\n    o.Total > 5\n    AND o.Kind = N'x'\nGROUP BY\n    [o].[Id]\nGO\nSELECT\n    1",
                Format("select top 10 [o].[Id], count(*) from dbo.Orders o inner join dbo.Lines l on l.OrderId = o.Id where o.Total > 5 and o.Kind = N'x' group by [o].[Id]\nGO\nselect 1",
                       "tsql", Spaces(FormatCase.Upper)));
        }

        [Fact]
        public void MySqlFollowsItsDelimiterCommandAndHashComments()
        {
            string formatted = Format("DELIMITER //\ncreate procedure p() begin select a from t; end//\nDELIMITER ;\n# done\nselect 2;", "mysql");
            Assert.Equal("DELIMITER //\ncreate procedure p\n(\n)\nbegin\n    select\n        a\n    from\n        t;\nend//\nDELIMITER ;\n# done\nselect\n    2;", formatted);
        }

        [Fact]
        public void PostgreSqlKeepsDollarQuotedBodiesWhole()
        {
            Assert.Equal("select\n    *\nfrom\n    t\nwhere\n    x = $1\n    and y = $$a; b$$\nlimit 5",
                         Format("select * from t where x = $1 and y = $$a; b$$ limit 5", "postgresql"));
        }

        [Fact]
        public void OracleKeepsTheSlashLineAndAlternativeQuotes()
        {
            Assert.Equal("begin\n    null;\nend;\n/\nselect\n    q'[it's]'\nfrom\n    dual",
                         Format("begin null; end;\n/\nselect q'[it's]' from dual", "oracle"));
        }

        [Fact]
        public void LowerCaseAndLeadingCommasFollowTheOptions()
        {
            var options = Spaces(FormatCase.Lower);
            options.LeadingCommas = true;
            Assert.Equal("select\n      A\n    , B\nfrom\n    T", Format("SELECT A, B FROM T", "sqlite", options));
        }

        [Fact]
        public void TabsIndentAndTheSourcesFinalLineEndingStays()
        {
            var options = new SqlFormatOptions { NewLine = "\r\n" };
            Assert.Equal("select\r\n\ta\r\nfrom\r\n\tt\r\n", SqlFormatter.Format("select a from t\r\n", "tsql", options).Text);
        }

        [Fact]
        public void AnUnterminatedStringIsLeftAsTyped()
        {
            SqlFormatResult result = SqlFormatter.Format("select a, 'open from t", "tsql", Spaces());
            Assert.True(result.Safe);
            Assert.True(result.PartlyLeftAlone);
            Assert.EndsWith("'open from t", result.Text);
        }

        [Fact]
        public void EmptyTextComesBackUnchanged()
        {
            Assert.Equal("  \n", SqlFormatter.Format("  \n", "tsql", null).Text);
            Assert.Null(SqlFormatter.Format(null, null, null).Text);
        }

        [Fact]
        public void TokenComparisonIgnoresTheCaseOfWordsOnly()
        {
            Assert.True(SqlFormatter.TokensEqual("select a\nfrom t", "SELECT A FROM T", "tsql"));
            Assert.False(SqlFormatter.TokensEqual("select 'a'", "select 'A'", "tsql"));
            Assert.False(SqlFormatter.TokensEqual("select a, b", "select a b", "tsql"));
        }

        [Fact]
        public void DialectsLexTheirOwnQuotes()
        {
            // brackets quote a name in T-SQL; "a" is a string in MySQL but a name elsewhere
            Assert.False(SqlFormatter.TokensEqual("select [x y]", "select [X Y]", "tsql"));
            Assert.False(SqlFormatter.TokensEqual("select \"a\"", "select 'a'", "postgresql"));
            Assert.True(SqlFormatter.TokensEqual("select 1 # note", "select 1 # note", "mysql"));
        }
    }
}
