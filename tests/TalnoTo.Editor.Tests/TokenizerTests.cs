using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalnoTo.Editor;
using Xunit;

namespace TalnoTo.Editor.Tests
{
    public class TokenizerTests
    {
        /// <summary>The class of every token of <paramref name="sql"/> that is not blank, as "text=Class".</summary>
        internal static List<string> Classes(string dialect, string sql, UserKeywordOverrides user = null)
        {
            var tokenizer = new TSqlLexicalTokenizer(dialect, user);
            TokenClassRegistry registry = (user ?? UserKeywordOverrides.None).Registry;
            return tokenizer.Tokenize(sql)
                .Where(t => t.Text.Trim().Length > 0)
                .Select(t => t.Text + "=" + t.ClassName(registry))
                .ToList();
        }

        [Fact]
        public void TSql_ClassifiesKeywordsNamesLiteralsAndComments()
        {
            var classes = Classes("tsql", "SELECT TOP 5 [Order Id], @n, #t FROM dbo.orders -- done\nWHERE name = N'x' /* c */");

            Assert.Equal(new[]
            {
                "SELECT=Keyword.Action", "TOP=Keyword.Alias", "5=Number", "[Order Id]=Identifier.Quoted", ",=Punctuation",
                "@n=Variable", ",=Punctuation", "#t=Variable.Temp", "FROM=Keyword.General", "dbo=Identifier", ".=Punctuation",
                "orders=Identifier", "-- done=Comment.Line", "WHERE=Keyword.Restrictive", "name=Identifier",
                "==Operator.Comparison", "N'x'=String", "/* c */=Comment.Block",
            }, classes);
        }

        [Fact]
        public void TSql_ReportsTokenKindsToTheBuffer()
        {
            var tokenizer = new TSqlLexicalTokenizer("tsql", null);
            byte[] text = Encoding.UTF8.GetBytes("SELECT 'a', 2 -- x");
            var buffer = new LexTokenBuffer();
            tokenizer.Scan(text, text.Length, new byte[text.Length], 0, buffer, null);

            var kinds = Enumerable.Range(0, buffer.Count).Select(i => (int)buffer.Kind(i)).ToList();
            Assert.Equal(new[] { LexTokenKind.Word, LexTokenKind.StringLiteral, LexTokenKind.Comma, LexTokenKind.Number, LexTokenKind.LineComment }.Select(k => (int)k), kinds);
            Assert.Equal(7, buffer.Start(1));
            Assert.Equal(3, buffer.Length(1));
        }

        [Fact]
        public void MySqlAndMariaDb_HashCommentsDoubleQuotedStringsAndDashDashNeedsASpace()
        {
            Assert.Equal(new[] { "# later=Comment.Line" }, Classes("mysql", "# later"));
            Assert.Equal(new[] { "SELECT=Keyword.Action", "\"it's\"=String", "'a\\'b'=String", "`col`=Identifier.Quoted" },
                Classes("mysql", "SELECT \"it's\" 'a\\'b' `col`"));
            Assert.Equal(new[] { "-- x=Comment.Line" }, Classes("mysql", "-- x"));
            Assert.Equal(new[] { "1=Number", "--=Operator", "1=Number" }, Classes("mysql", "1--1"));
            Assert.Equal(new[] { "LIMIT=Keyword.General", "RETURNING=Keyword.General", "# c=Comment.Line" },
                Classes("mariadb", "LIMIT RETURNING # c"));
        }

        [Fact]
        public void PostgreSql_DollarQuotesPositionalParametersAndNestedComments()
        {
            Assert.Equal(new[] { "$fn$ SELECT 'x' $fn$=String", ";=Punctuation" }, Classes("postgresql", "$fn$ SELECT 'x' $fn$;"));
            Assert.Equal(new[] { "WHERE=Keyword.Restrictive", "id=Identifier", "==Operator.Comparison", "$1=Variable" },
                Classes("postgresql", "WHERE id = $1"));
            Assert.Equal(new[] { "/* a /* b */ c */=Comment.Block", "ILIKE=Keyword.General" }, Classes("postgresql", "/* a /* b */ c */ ILIKE"));
            Assert.Equal(new[] { "E'a\\'b'=String", "\"Mixed\"=Identifier.Quoted" }, Classes("postgresql", "E'a\\'b' \"Mixed\""));
        }

        [Fact]
        public void Oracle_QQuotesBindAndSubstitutionVariables()
        {
            Assert.Equal(new[] { "q'[it's]'=String", ":id=Variable", "&&env=Variable", "NVL=Function.Builtin", "DBMS_OUTPUT=Keyword.Debug" },
                Classes("oracle", "q'[it's]' :id &&env NVL DBMS_OUTPUT"));
        }

        [Fact]
        public void Sqlite_HasItsOwnKeywords()
        {
            Assert.Equal(new[] { "PRAGMA=Keyword.Action", "[t]=Identifier.Quoted", "'x'=String", "sqlite_master=Object.System" },
                Classes("sqlite", "PRAGMA [t] 'x' sqlite_master"));
        }

        [Fact]
        public void StandardDialect_KeepsOnlyTheCoreWordsOfThePlSqlSet()
        {
            Assert.Equal(new[] { "SELECT=Keyword.Action", "NVL=Identifier", "DBMS_OUTPUT=Identifier", "COALESCE=Function.Builtin" },
                Classes(KeywordsFile.AnsiDialect, "SELECT NVL DBMS_OUTPUT COALESCE"));
            // An unknown dialect lexes with the standard words.
            Assert.Equal(Classes(KeywordsFile.AnsiDialect, "SELECT NVL"), Classes("db2", "SELECT NVL"));
        }

        [Fact]
        public void CommentTagsAndFlaggedWords()
        {
            Assert.Equal(new[] { "-- =Comment.Line", "name:=Directive.Name", " monthly totals=Directive.Value" },
                Classes("tsql", "-- name: monthly totals"));
            Assert.Equal(new[] { "-- please =Comment.Line", "TODO=Flag.User", " later=Comment.Line" },
                Classes("tsql", "-- please TODO later"));
        }

        [Fact]
        public void UnfinishedCommentsAndStringsCarryIntoTheNextPass()
        {
            var tokenizer = new TSqlLexicalTokenizer("tsql", null);
            byte[] first = Encoding.UTF8.GetBytes("SELECT /* open\nstill");
            byte[] styles = new byte[first.Length];
            int[] lines = new int[4];
            LexResult end = tokenizer.Scan(first, first.Length, styles, 0, null, lines);

            Assert.Equal(1, end.Lines);
            Assert.Equal(1, LexState.Depth(end.EndState));
            Assert.Equal(1, LexState.Depth(lines[0]));

            var rest = tokenizer.Tokenize("closed */ FROM 'a", end.EndState);
            var registry = TokenClassRegistry.BuiltIn;
            Assert.Equal("Comment.Block", rest[0].ClassName(registry));
            Assert.Equal("closed */", rest[0].Text);
            Assert.Equal(new[] { "FROM", "'a" }, rest.Skip(1).Where(t => t.Text.Trim().Length > 0).Select(t => t.Text));
            Assert.Equal("String", rest.Last().ClassName(registry));
        }
    }
}
