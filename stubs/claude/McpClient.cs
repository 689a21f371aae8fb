// Stand-in for Claude Code's MCP client: JSON-RPC over HTTP POST to one server of the
// --mcp-config file ("mcpServers": name -> url and headers), as the app's MCP host serves it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClaudeStandIn
{
    internal sealed class McpClient : IDisposable
    {
        private readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromMinutes(15) };
        private readonly string url;
        private int nextId;
        private bool initialized;

        public McpClient(string name, string url, IDictionary<string, string> headers)
        {
            Name = name;
            this.url = url;
            foreach (KeyValuePair<string, string> header in headers) http.DefaultRequestHeaders.TryAddWithoutValidation(header.Key, header.Value);
        }

        public string Name { get; }

        /// <summary>The servers of an --mcp-config value: a file, or the JSON itself.</summary>
        public static List<McpClient> FromConfig(string config)
        {
            var clients = new List<McpClient>();
            if (string.IsNullOrEmpty(config)) return clients;
            string json = config.TrimStart().StartsWith("{", StringComparison.Ordinal) ? config : File.ReadAllText(config);
            JObject servers = JObject.Parse(json)["mcpServers"] as JObject ?? new JObject();
            foreach (JProperty server in servers.Properties())
            {
                var headers = new Dictionary<string, string>();
                if (server.Value["headers"] is JObject named)
                {
                    foreach (JProperty header in named.Properties()) headers[header.Name] = (string)header.Value;
                }

                string address = (string)server.Value["url"];
                if (!string.IsNullOrEmpty(address)) clients.Add(new McpClient(server.Name, address, headers));
            }

            return clients;
        }

        /// <summary>The server's tools (tools/list), after the initialize handshake on first use.</summary>
        public JArray ListTools()
        {
            Initialize();
            return Call("tools/list", new JObject())["tools"] as JArray ?? new JArray();
        }

        /// <summary>Calls a tool; the text of its result and whether the server called it an error.</summary>
        public ToolAnswer CallTool(string name, JObject arguments)
        {
            Initialize();
            JToken result = Call("tools/call", new JObject { ["name"] = name, ["arguments"] = arguments ?? new JObject() });
            var text = new StringBuilder();
            if (result["content"] is JArray content)
            {
                foreach (JToken part in content)
                {
                    if ((string)part["type"] == "text") text.Append((string)part["text"]);
                }
            }

            JToken isError = result["isError"];
            return new ToolAnswer { Text = text.ToString(), IsError = isError != null && isError.Type == JTokenType.Boolean && (bool)isError };
        }

        private void Initialize()
        {
            if (initialized) return;
            Call("initialize", new JObject
            {
                ["protocolVersion"] = "2025-06-18",
                ["capabilities"] = new JObject(),
                ["clientInfo"] = new JObject { ["name"] = "claude-code", ["version"] = Program.Version },
            });
            Post(new JObject { ["jsonrpc"] = "2.0", ["method"] = "notifications/initialized" });
            initialized = true;
        }

        private JToken Call(string method, JObject parameters)
        {
            JObject reply = Post(new JObject { ["jsonrpc"] = "2.0", ["id"] = ++nextId, ["method"] = method, ["params"] = parameters });
            if (reply == null) throw new InvalidOperationException("MCP server " + Name + " sent no reply to " + method + ".");
            if (reply["error"] is JObject error) throw new InvalidOperationException("MCP server " + Name + ": " + (string)error["message"]);
            return reply["result"] ?? new JObject();
        }

        private JObject Post(JObject message)
        {
            using (var content = new StringContent(message.ToString(Formatting.None), new UTF8Encoding(false), "application/json"))
            using (HttpResponseMessage response = http.PostAsync(url, content).GetAwaiter().GetResult())
            {
                string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) throw new InvalidOperationException("MCP server " + Name + " answered HTTP " + (int)response.StatusCode + ".");
                return string.IsNullOrWhiteSpace(body) ? null : JObject.Parse(body);
            }
        }

        public void Dispose()
        {
            http.Dispose();
        }
    }

    internal sealed class ToolAnswer
    {
        public string Text;
        public bool IsError;
    }
}
