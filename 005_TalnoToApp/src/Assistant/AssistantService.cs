/*
 * Runs an MCP host over a tool registry built from three built-in sources plus any sources added
 * through AddSource, and tears both down again on Stop. Sources added through AddSource are kept
 * in a list and replayed into each new registry, while sources added while running also go
 * straight into the live registry. Each tool call passes through a row gate, which is the RowGate
 * property when set and otherwise the project-based gate from RowGateFor. Every completed call is
 * logged and written to the activity log. Apply switches between Start and Stop and then raises
 * the enabled-changed notification.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Mcp;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// Owns the MCP host and grounds it in the running product. Tool sources are
    /// registered in order.
    /// </summary>
    public sealed class AssistantService : IDisposable
    {
        private readonly HostServiceHub _hub;
        private readonly string _discoveryFolder;
        /// <summary>
        /// Null whenever the host is stopped; Stop clears it and Start replaces it.
        /// </summary>
        private McpHost _host;
        private McpToolRegistry _registry;
        /// <summary>
        /// Sources added by callers, kept across Stop so that each later Start registers them
        /// again.
        /// </summary>
        private readonly List<IMcpToolSource> _sources = new List<IMcpToolSource>();

        public AssistantService(HostServiceHub hub, string discoveryFolder)
        {
            _hub = hub;
            _discoveryFolder = discoveryFolder;
        }

        public bool IsRunning => _host != null && _host.IsRunning;
        public McpHost Host => _host;
        public McpToolRegistry Registry => _registry;

        public void AddSource(IMcpToolSource source)
        {
            // The list copy survives restarts, while the live registry, when one exists, gets the
            // source at once so it joins without a restart.
            _sources.Add(source);
            if (_registry != null) _registry.AddSource(source);
        }

        /// <summary>
        /// Overrides the default row gate, which uses the project tree to resolve a connection reference.
        /// </summary>
        public Func<McpTool, McpCall, string> RowGate { get; set; }

        /// <summary>
        /// Builds the default gate: a null result lets the call through and any string is the
        /// refusal message. The connection comes from the call's connectionId argument, or from the
        /// active connection when that argument is absent. An argument that is not a GUID, such as
        /// "abc", yields no connection and so the no-connection message.
        /// </summary>
        public static Func<McpTool, McpCall, string> RowGateFor(HostServiceHub hub)
        {
            var projects = new ProjectsAdapter(hub);
            var policy = new AssistantPolicy(hub);
            return
                (tool, call) =>
                {
                    string reference = call.GetString("connectionId");
                    ConnectionRef connection = reference == null
                        ? projects.ActiveConnection
                        : (Guid.TryParse(reference, out Guid id) ? projects.Find(id) : null);
                    if (connection == null) return "No DataProject connection was named and no connection is active.";

                    // A connection that was found still fails when the policy denies row reading
                    // for its ID.
                    return !policy.RowReadingAllowed(connection.ConnectionId)
                        ? $"DataProject connection '{connection.ConnectionName}' has no CID-authenticated view right to Data access/reading."
                        : null;
                };
        }

        /// <summary>
        /// Turning it on starts the server; turning it off stops it.
        /// </summary>
        public void Apply(bool enabled)
        {
            if (enabled) Start(); else Stop();
            // Raised on both paths, even when Start or Stop returned early because nothing
            // changed.
            _hub.AssistantEntry.RaiseEnabledChanged();
        }

        public void Start()
        {
            if (IsRunning) return;

            _registry = new McpToolRegistry(new IMcpToolSource[]
            {
                new AppToolSource(_hub, null),
                new ModuleToolSource(_hub),
                new ApprovalPromptSource(_hub),
            });
            // Constructor arguments are not collection initializers, so add any sources the
            // caller registered before the server started.
            foreach (IMcpToolSource source in _sources) _registry.AddSource(source);

            _host = new McpHost(_registry, new McpHostOptions
            {
                DiscoveryFolder = _discoveryFolder,
                ServerName = Branding.ProductName,
            });
            // The fallback is built once per Start, but the lambda below reads RowGate on every
            // call, so assigning RowGate after Start still takes effect.
            Func<McpTool, McpCall, string> fallbackGate = RowGateFor(_hub);
            _host.RowGate = (tool, call) => RowGate == null ? fallbackGate(tool, call) : RowGate(tool, call);
            // Each call record goes to both the app log and the hub's activity log.
            _host.ToolCalled += record =>
            {
                AppLog.Info(StringTable.Text360(),
                    $"{record.Tool} ({record.Kind}) -> {record.Outcome}, {record.Milliseconds} ms");
                _hub.ActivityLog.WriteRecord(record);
            };

            _host.Start();
            AppLog.Info(StringTable.Text360(), $"assistant MCP host listening on port {_host.Port}");
        }

        public void Stop()
        {
            // The fields are cleared before disposing, so IsRunning reads false at once and a
            // second Stop finds null and returns.
            McpHost host = _host;
            _host = null;
            _registry = null;
            if (host == null) return;

            host.Dispose();
            AppLog.Info(StringTable.Text360(), "assistant MCP host stopped");
        }

        public void Dispose() => Stop();
    }
}
