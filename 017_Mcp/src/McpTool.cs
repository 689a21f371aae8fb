using System;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;

namespace TalnoTo.Mcp
{
    /// <summary>One tool the host lists and calls.</summary>
    public sealed class McpTool
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>The JSON schema of the arguments; null means an object with no properties.</summary>
        public string SchemaJson { get; set; }

        public ToolKind Kind { get; set; }

        /// <summary>True for a tool that returns rows: the host asks its row gate first.</summary>
        public bool ReadsRows { get; set; }

        /// <summary>Example arguments, shown to the client with the description.</summary>
        public string Example { get; set; }

        /// <summary>Who supplied the tool (the app, or a module's display name).</summary>
        public string Source { get; set; }

        public Func<McpCall, CancellationToken, Task<ToolResult>> Invoke { get; set; }

        /// <summary>The kind the tool counts as: kinds that only look (query, information) count as read.</summary>
        public ToolKind EffectiveKind =>
            Kind == ToolKind.Query || Kind == ToolKind.Information ? ToolKind.Read : Kind;
    }
}
