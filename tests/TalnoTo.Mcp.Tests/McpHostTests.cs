using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TalnoTo.Contracts;
using TalnoTo.Mcp;
using Xunit;

namespace TalnoTo.Mcp.Tests
{
    public sealed class McpHostTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "mcp-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<McpCallRecord> _records = new List<McpCallRecord>();
        private readonly HttpClient _http = new HttpClient();
        private readonly McpToolRegistry _registry;
        private readonly McpHost _host;
        private int _rowsInvoked;

        public McpHostTests()
        {
            var tools = new ListSource(
                new McpTool
                {
                    Name = "echo", Kind = ToolKind.Read, SchemaJson = "{\"type\":\"object\",\"properties\":{\"text\":{\"type\":\"string\"}}}",
                    Invoke = (call, cancel) =>
                    {
                        call.Notes[McpAuditKey.Detail] = "said " + call.GetString("text");
                        return Task.FromResult(ToolResult.Ok("echo: " + call.GetString("text")));
                    },
                },
                new McpTool
                {
                    Name = "rows", Kind = ToolKind.Query, ReadsRows = true,
                    Invoke = (call, cancel) => { _rowsInvoked++; return Task.FromResult(ToolResult.Ok("1 row")); },
                });
            _registry = new McpToolRegistry(new IMcpToolSource[] { tools });
            _host = new McpHost(_registry, new McpHostOptions { DiscoveryFolder = _folder, ServerName = "test" });
            _host.RowGate = (tool, call) => "no row reading on " + tool.Name;
            _host.ToolCalled += record => { lock (_records) _records.Add(record); };
            _host.Start();
        }

        public void Dispose()
        {
            _host.Dispose();
            _http.Dispose();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        [Fact]
        public async Task ListsCallsAndGatesToolsOverHttpWithItsToken()
        {
            Assert.True(_host.IsRunning);
            string discovery = File.ReadAllText(Path.Combine(_folder, McpDiscovery.FileName));
            Assert.Contains(_host.Url, discovery);
            Assert.Contains("Bearer " + _host.Token, discovery);

            JObject init = await Rpc("initialize", new JObject { ["protocolVersion"] = "2025-03-26" });
            Assert.Equal("2025-03-26", (string)init["result"]["protocolVersion"]);
            Assert.Equal("test", (string)init["result"]["serverInfo"]["name"]);

            JObject list = await Rpc("tools/list", null);
            Assert.Equal(new[] { "echo", "rows" }, list["result"]["tools"].Select(t => (string)t["name"]));
            Assert.Equal("object", (string)list["result"]["tools"][1]["inputSchema"]["type"]);

            JObject echo = await Rpc("tools/call", new JObject { ["name"] = "echo", ["arguments"] = new JObject { ["text"] = "hi" } });
            Assert.Equal("echo: hi", (string)echo["result"]["content"][0]["text"]);
            Assert.False((bool)echo["result"]["isError"]);

            JObject rows = await Rpc("tools/call", new JObject { ["name"] = "rows" });
            Assert.True((bool)rows["result"]["isError"]);
            Assert.Equal("no row reading on rows", (string)rows["result"]["content"][0]["text"]);
            Assert.Equal(0, _rowsInvoked);

            Assert.Equal(HttpStatusCode.Unauthorized, (await Post(Request("tools/list", null), null)).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Post(Request("tools/list", null), "wrong")).StatusCode);

            Assert.Equal(new[] { "echo:ok", "rows:blocked" }, _records.Select(r => r.Tool + ":" + r.Outcome));
            Assert.Equal("said hi", _records[0].Notes[McpAuditKey.Detail]);

            _host.Dispose();
            Assert.False(_host.IsRunning);
            Assert.False(File.Exists(Path.Combine(_folder, McpDiscovery.FileName)));
        }

        [Fact]
        public async Task AnswersBadRequestsWithTheirErrors()
        {
            Assert.Equal(-32601, (int)(await Rpc("resources/list", null))["error"]["code"]);
            Assert.Equal(-32602, (int)(await Rpc("tools/call", new JObject { ["name"] = "nope" }))["error"]["code"]);
            Assert.Equal(-32602, (int)(await Rpc("tools/call", new JObject { ["name"] = "echo", ["arguments"] = "text" }))["error"]["code"]);
            Assert.Equal(-32700, (int)JObject.Parse(await (await Post("{not json", _host.Token)).Content.ReadAsStringAsync())["error"]["code"]);
            Assert.Equal(-32600, (int)JObject.Parse(await (await Post("[1]", _host.Token)).Content.ReadAsStringAsync())["error"]["code"]);

            HttpResponseMessage notification = await Post("{\"jsonrpc\":\"2.0\",\"method\":\"notifications/initialized\"}", _host.Token);
            Assert.Equal(HttpStatusCode.Accepted, notification.StatusCode);

            var get = new HttpRequestMessage(HttpMethod.Get, _host.Url);
            get.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _host.Token);
            Assert.Equal(HttpStatusCode.MethodNotAllowed, (await _http.SendAsync(get)).StatusCode);

            _registry.AddSource(new ListSource(
                new McpTool { Name = "throws", Invoke = (call, cancel) => throw new InvalidOperationException("boom") },
                new McpTool { Name = "echo", Invoke = (call, cancel) => throw new InvalidOperationException("shadowed") }));
            JObject thrown = await Rpc("tools/call", new JObject { ["name"] = "throws" });
            Assert.True((bool)thrown["result"]["isError"]);
            Assert.Contains("boom", (string)thrown["result"]["content"][0]["text"]);
            Assert.Equal(McpCallRecord.Failed, _records.Single().Outcome);
            Assert.Equal("echo: ", (string)(await Rpc("tools/call", new JObject { ["name"] = "echo" }))["result"]["content"][0]["text"]);

            _host.RowGate = null;
            Assert.True((bool)(await Rpc("tools/call", new JObject { ["name"] = "rows" }))["result"]["isError"]);
            Assert.Equal(0, _rowsInvoked);
        }

        private async Task<JObject> Rpc(string method, JObject parameters)
        {
            HttpResponseMessage response = await Post(Request(method, parameters), _host.Token);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        private static string Request(string method, JObject parameters)
        {
            var request = new JObject { ["jsonrpc"] = "2.0", ["id"] = 1, ["method"] = method };
            if (parameters != null) request["params"] = parameters;
            return request.ToString();
        }

        private Task<HttpResponseMessage> Post(string body, string token)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, _host.Url) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            if (token != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return _http.SendAsync(request);
        }

        private sealed class ListSource : IMcpToolSource
        {
            private readonly McpTool[] _tools;

            public ListSource(params McpTool[] tools)
            {
                _tools = tools;
            }

            public IEnumerable<McpTool> GetTools() => _tools;
        }
    }
}
