using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.Mcp
{
    /// <summary>How a client finds the running host.</summary>
    public static class McpDiscovery
    {
        /// <summary>The discovery file the host keeps in its discovery folder while it runs.</summary>
        public const string FileName = "mcp.json";

        /// <summary>A client configuration (the "mcpServers" shape) naming the host's URL and its
        /// bearer token under <paramref name="serverName"/>.</summary>
        public static string BuildClientConfig(string url, string token, string serverName)
        {
            return new JObject
            {
                ["mcpServers"] = new JObject
                {
                    [serverName] = new JObject
                    {
                        ["type"] = "http",
                        ["url"] = url,
                        ["headers"] = new JObject { ["Authorization"] = "Bearer " + token },
                    },
                },
            }.ToString(Formatting.Indented);
        }
    }
}
