using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace TalnoTo.CommonCode.Tests
{
    public class ParsingTests
    {
        [Fact]
        public void PlanJsonIsReadAsPlainValues()
        {
            var plan = (JsonObject)MiniJson.Parse(
                "{\"query_block\":{\"select_id\":1,\"cost_info\":{\"query_cost\":\"2.50\"},\"Sort Key\":[\"a\",\"b DESC\"],\"when\":\"2024-01-02T03:04:05\",\"ok\":true,\"none\":null}}");
            JsonObject block = plan.GetObject("query_block");

            Assert.Equal(new[] { "select_id", "cost_info", "Sort Key", "when", "ok", "none" }, block.Items.Select(i => i.Key));
            Assert.Equal("1", block.GetString("select_id"));
            Assert.Equal(2.5, block.GetObject("cost_info").GetNumber("query_cost"));
            Assert.Equal("a, b DESC", block.GetString("Sort Key"));
            Assert.Equal(2, block.GetArray("Sort Key").Count);
            Assert.Equal("2024-01-02T03:04:05", block.GetString("when"));
            Assert.Equal("true", MiniJson.AsString(block.Items[4].Value));
            Assert.True(block.Has("none"));
            Assert.Null(block.GetString("none"));
            Assert.Null(block.GetNumber("missing"));
            Assert.Null(MiniJson.AsString(block.GetObject("cost_info")));
            Assert.Null(MiniJson.Parse(null));
        }

        [Fact]
        public void MalformedJsonThrows()
        {
            Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => MiniJson.Parse("{\"a\":"));
        }

        [Fact]
        public void PasswordsAreMasked()
        {
            Assert.Equal("Server=h;User Id=u;Password=" + ConnectionStringHelper.Mask + ";Database=d",
                ConnectionStringHelper.MaskPassword("Server=h;User Id=u;Password=s3cr3t;Database=d"));
            Assert.Equal("Host=h; pwd =" + ConnectionStringHelper.Mask + ";Port=1",
                ConnectionStringHelper.MaskPassword("Host=h; pwd ='a;b''c';Port=1"));
            Assert.Equal("Data Source=x.db", ConnectionStringHelper.MaskPassword("Data Source=x.db"));
        }

        [Fact]
        public void NamesThatShareAFolderAreFound()
        {
            Assert.Equal("a_b_c_", FolderNameRule.Sanitize(" a/b\\c? "));
            Assert.Equal("_CON", FolderNameRule.Sanitize("CON"));
            Assert.True(FolderNameRule.SameFolder("Prod/EU", "prod\\eu"));
            Assert.False(FolderNameRule.SameFolder("Prod", "Prod2"));
        }

        [Fact]
        public void ResourceIsFoundByTheEndOfItsName()
        {
            var assembly = typeof(ParsingTests).Assembly;

            Assert.Equal("sample resource", System.Text.Encoding.UTF8.GetString(ResourceBytes.Read(assembly, "Assets.sample.txt")));
            Assert.Null(ResourceBytes.Read(assembly, "Assets.missing.png"));
        }
    }
}
