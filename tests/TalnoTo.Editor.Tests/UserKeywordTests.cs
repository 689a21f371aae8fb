using System.IO;
using TalnoTo.Editor;
using Xunit;

namespace TalnoTo.Editor.Tests
{
    public class UserKeywordTests
    {
        private const string File = @"{
  ""customClasses"": [ { ""name"": ""Custom.Money"", ""displayName"": ""Money"", ""inherits"": ""Number"" } ],
  ""entries"": [
    { ""text"": ""orders"", ""class"": ""Object.Table"" },
    { ""text"": ""TOP"", ""class"": ""Object.Table"", ""scope"": ""InCode"" },
    { ""text"": ""revenue"", ""class"": ""Custom.Money"", ""languages"": [ ""postgresql"" ] },
    { ""text"": ""owner:"", ""class"": ""Directive.Name"", ""directive"": true, ""valueClass"": ""String"" },
    { ""text"": ""REVIEW"", ""class"": ""Flag.User"", ""scope"": ""InProperties"" },
    { ""text"": ""bad"", ""class"": ""No.Such.Class"" },
    { ""text"": ""odd"", ""class"": ""Identifier"", ""scope"": ""Sideways"" }
  ]
}";

        [Fact]
        public void UserWordsWinOverKeywordsInTheirScopeAndLanguages()
        {
            UserKeywordOverrides user = UserKeywordOverrides.Parse(File);

            Assert.Equal(new[] { "SELECT=Keyword.Action", "TOP=Object.Table", "revenue=Identifier", "FROM=Keyword.General", "orders=Object.Table", "REVIEW=Identifier" },
                TokenizerTests.Classes("tsql", "SELECT TOP revenue FROM orders REVIEW", user));
            Assert.Equal(new[] { "revenue=Custom.Money" }, TokenizerTests.Classes("postgresql", "revenue", user));
            Assert.Equal(new[] { "-- =Comment.Line", "owner:=Directive.Name", " bob=String" },
                TokenizerTests.Classes("tsql", "-- owner: bob", user));
            Assert.Equal(new[] { "-- please =Comment.Line", "REVIEW=Flag.User" },
                TokenizerTests.Classes("tsql", "-- please REVIEW", user));
        }

        [Fact]
        public void CustomClassesInheritAndBadEntriesAreReported()
        {
            UserKeywordOverrides user = UserKeywordOverrides.Parse(File);

            Assert.Equal(5, user.Entries.Count);
            Assert.Equal(2, user.Problems.Count);
            Assert.Contains("No.Such.Class", user.Problems[0]);
            Assert.Contains("odd", user.Problems[1]);
            TokenClassInfo money = user.Registry.Find("Custom.Money");
            Assert.True(money.IsCustom);
            Assert.Equal("Number", money.BaseName);
            Assert.Null(TokenClassRegistry.BuiltIn.Find("Custom.Money"));
        }

        [Fact]
        public void Load_AMissingFileIsEmptyAndABrokenOneIsAProblem()
        {
            string folder = Path.Combine(Path.GetTempPath(), "editor-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Same(UserKeywordOverrides.None, UserKeywordOverrides.Load(Path.Combine(folder, UserKeywordOverrides.FileName)));

                string broken = Path.Combine(folder, UserKeywordOverrides.FileName);
                System.IO.File.WriteAllText(broken, "{ \"entries\": [ ");
                UserKeywordOverrides loaded = UserKeywordOverrides.Load(broken);
                Assert.True(loaded.IsEmpty);
                Assert.Single(loaded.Problems);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
