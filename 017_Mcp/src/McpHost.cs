using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalnoTo.Contracts;
using TalnoTo.Mcp.Server;
using TalnoTo.Mcp.Tools;

namespace TalnoTo.Mcp
{
    /// <summary>
    /// The MCP server the app hosts for the assistant: JSON-RPC over HTTP POST on 127.0.0.1, on a
    /// free port, answering only requests that carry its bearer token. While it runs, a discovery
    /// file in <see cref="McpHostOptions.DiscoveryFolder"/> holds the client configuration.
    /// </summary>
    public sealed class McpHost : IDisposable
    {
        public const string ProtocolVersion = "2025-06-18";
        private static readonly string[] ProtocolVersions = { "2024-11-05", "2025-03-26", ProtocolVersion };

        private readonly McpToolRegistry _registry;
        private readonly McpHostOptions _options;
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private HttpListener _listener;
        private string _discoveryFile;
        private bool _disposed;

        public McpHost(McpToolRegistry registry, McpHostOptions options)
        {
            _registry = registry ?? throw new ArgumentNullException(nameof(registry));
            _options = options ?? new McpHostOptions();
        }

        public bool IsRunning => !_disposed && _listener != null && _listener.IsListening;

        public int Port { get; private set; }

        public string Url => "http://127.0.0.1:" + Port + "/mcp";

        /// <summary>The bearer token every request must carry; new at each start.</summary>
        public string Token { get; private set; }

        /// <summary>Asked before a tool that reads rows runs: null lets the call through, any text
        /// refuses it with that text. With no gate, row-reading tools are refused.</summary>
        public Func<McpTool, McpCall, string> RowGate { get; set; }

        /// <summary>Raised after every tools/call of a known tool, on the request's thread.</summary>
        public event Action<McpCallRecord> ToolCalled;

        public void Start()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(McpHost));
            if (IsRunning) return;

            Token = NewToken();
            for (int attempt = 1; _listener == null; attempt++)
            {
                Port = FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                try
                {
                    listener.Start();
                    _listener = listener;
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                    // Another process took the port between probing and listening.
                    listener.Close();
                }
            }

            try
            {
                WriteDiscoveryFile();
            }
            catch
            {
                _listener.Close();
                _listener = null;
                throw;
            }

            HttpListener running = _listener;
            Task.Run(() => AcceptLoop(running));
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _stop.Cancel();
            if (_listener != null) _listener.Close();
            DeleteDiscoveryFile();
        }

        private async Task AcceptLoop(HttpListener listener)
        {
            // Not listener.IsListening: Mono's stays true after Close.
            while (!_stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // Closing the listener ends the wait with an exception.
                    continue;
                }

                _ = Task.Run(() => Serve(context));
            }
        }

        private async Task Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                if (!Authorized(context.Request.Headers["Authorization"]))
                {
                    response.AddHeader("WWW-Authenticate", "Bearer");
                    Reply(response, 401, null);
                    return;
                }

                if (context.Request.HttpMethod != "POST")
                {
                    response.AddHeader("Allow", "POST");
                    Reply(response, 405, null);
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = await reader.ReadToEndAsync().ConfigureAwait(false);

                JObject reply = await Handle(body).ConfigureAwait(false);
                // A notification gets no reply.
                Reply(response, reply == null ? 202 : 200, reply);
            }
            catch (Exception)
            {
                // The client went away, or the host stopped while answering.
                try { response.Abort(); } catch (Exception) { }
            }
        }

        private bool Authorized(string header)
        {
            byte[] expected = Encoding.UTF8.GetBytes("Bearer " + Token);
            byte[] actual = Encoding.UTF8.GetBytes(header ?? string.Empty);
            int difference = expected.Length ^ actual.Length;
            for (int i = 0; i < expected.Length; i++) difference |= expected[i] ^ (i < actual.Length ? actual[i] : 0);
            return difference == 0;
        }

        private static void Reply(HttpListenerResponse response, int status, JObject reply)
        {
            response.StatusCode = status;
            byte[] bytes = reply == null ? new byte[0] : new UTF8Encoding(false).GetBytes(reply.ToString(Formatting.None));
            if (reply != null) response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>The reply to one JSON-RPC message; null for a notification.</summary>
        private async Task<JObject> Handle(string body)
        {
            JObject request;
            try
            {
                request = JToken.Parse(body) as JObject;
            }
            catch (JsonException ex)
            {
                return JsonRpc.Error(null, JsonRpc.ParseError, "Parse error: " + ex.Message);
            }

            JToken id = request?["id"];
            string method = (request?["method"] as JValue)?.Value as string;
            if (method == null) return JsonRpc.Error(id, JsonRpc.InvalidRequest, "Invalid request: no method.");
            if (id == null) return null;

            JObject parameters = request["params"] as JObject ?? new JObject();
            try
            {
                switch (method)
                {
                    case "initialize":
                        return JsonRpc.Result(id, Initialize(parameters));
                    case "ping":
                        return JsonRpc.Result(id, new JObject());
                    case "tools/list":
                        return JsonRpc.Result(id, new JObject { ["tools"] = new JArray(_registry.Snapshot().Select(McpToolJson.Describe)) });
                    case "tools/call":
                        return await CallTool(id, parameters).ConfigureAwait(false);
                    default:
                        return JsonRpc.Error(id, JsonRpc.MethodNotFound, "Method not found: " + method);
                }
            }
            catch (Exception ex)
            {
                return JsonRpc.Error(id, JsonRpc.InternalError, ex.Message);
            }
        }

        private JObject Initialize(JObject parameters)
        {
            string asked = (parameters["protocolVersion"] as JValue)?.Value as string;
            return new JObject
            {
                ["protocolVersion"] = ProtocolVersions.Contains(asked) ? asked : ProtocolVersion,
                ["capabilities"] = new JObject { ["tools"] = new JObject() },
                ["serverInfo"] = new JObject
                {
                    ["name"] = _options.ServerName,
                    ["version"] = typeof(McpHost).Assembly.GetName().Version.ToString(),
                },
            };
        }

        private async Task<JObject> CallTool(JToken id, JObject parameters)
        {
            string name = (parameters["name"] as JValue)?.Value as string;
            McpTool tool = name == null ? null : _registry.Snapshot().FirstOrDefault(t => t.Name == name);
            if (tool == null) return JsonRpc.Error(id, JsonRpc.InvalidParams, "Unknown tool: " + name);

            JToken arguments = parameters["arguments"];
            if (arguments != null && arguments.Type != JTokenType.Null && !(arguments is JObject))
                return JsonRpc.Error(id, JsonRpc.InvalidParams, "The arguments of " + name + " must be an object.");

            var call = new McpCall { Name = name, Arguments = arguments as JObject ?? new JObject() };
            Stopwatch watch = Stopwatch.StartNew();
            ToolResult result;
            string outcome;
            try
            {
                string refusal = !tool.ReadsRows ? null
                    : RowGate == null ? "Reading rows is not allowed here." : RowGate(tool, call);
                if (refusal != null)
                {
                    result = ToolResult.Error(refusal);
                    outcome = McpCallRecord.Blocked;
                }
                else
                {
                    result = await tool.Invoke(call, _stop.Token).ConfigureAwait(false) ?? ToolResult.Error("The tool returned nothing.");
                    outcome = result.IsError ? McpCallRecord.Error : McpCallRecord.Ok;
                }
            }
            catch (Exception ex)
            {
                result = ToolResult.Error("The tool failed: " + ex.Message);
                outcome = McpCallRecord.Failed;
            }

            watch.Stop();
            try
            {
                ToolCalled?.Invoke(new McpCallRecord
                {
                    Tool = name,
                    Kind = tool.Kind,
                    Outcome = outcome,
                    Milliseconds = watch.ElapsedMilliseconds,
                    Notes = call.Notes,
                });
            }
            catch (Exception)
            {
                // A failing listener must not change what the client is told.
            }

            return JsonRpc.Result(id, McpToolJson.Result(result.Text, result.IsError));
        }

        private void WriteDiscoveryFile()
        {
            if (string.IsNullOrEmpty(_options.DiscoveryFolder)) return;

            Directory.CreateDirectory(_options.DiscoveryFolder);
            string path = Path.Combine(_options.DiscoveryFolder, McpDiscovery.FileName);
            File.WriteAllText(path, McpDiscovery.BuildClientConfig(Url, Token, _options.ServerName), new UTF8Encoding(false));
            _discoveryFile = path;
        }

        /// <summary>Deletes the discovery file unless another host has written its own since.</summary>
        private void DeleteDiscoveryFile()
        {
            try
            {
                if (_discoveryFile != null && File.Exists(_discoveryFile) && File.ReadAllText(_discoveryFile).Contains(Token))
                    File.Delete(_discoveryFile);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            try
            {
                return ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            finally
            {
                probe.Stop();
            }
        }

        private static string NewToken()
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create()) random.GetBytes(bytes);
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }
    }
}
