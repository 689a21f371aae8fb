using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.Mcp.Tools
{
    /// <summary>The JSON of a tool in a tools/list reply, and of a tools/call result.</summary>
    public static class McpToolJson
    {
        /// <summary>Name, description (with the example, when there is one) and input schema. A
        /// missing or unreadable schema is sent as an object with no properties.</summary>
        public static JObject Describe(McpTool tool)
        {
            string description = tool.Description ?? string.Empty;
            if (!string.IsNullOrWhiteSpace(tool.Example)) description += "\nExample arguments: " + tool.Example;

            return new JObject
            {
                ["name"] = tool.Name,
                ["description"] = description,
                ["inputSchema"] = Schema(tool.SchemaJson),
            };
        }

        public static JObject Result(string text, bool isError)
        {
            return new JObject
            {
                ["content"] = new JArray(new JObject { ["type"] = "text", ["text"] = text ?? string.Empty }),
                ["isError"] = isError,
            };
        }

        private static JObject Schema(string json)
        {
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    if (JToken.Parse(json) is JObject schema) return schema;
                }
                catch (JsonException)
                {
                }
            }

            return new JObject { ["type"] = "object", ["properties"] = new JObject() };
        }
    }
}
