using System;
using System.Collections.Generic;

namespace TalnoTo.Mcp
{
    /// <summary>The tool sources the host serves, in the order they were added. When two sources
    /// name the same tool, the first one wins.</summary>
    public sealed class McpToolRegistry
    {
        private readonly List<IMcpToolSource> _sources = new List<IMcpToolSource>();

        public McpToolRegistry(IEnumerable<IMcpToolSource> sources)
        {
            if (sources != null)
            {
                foreach (IMcpToolSource source in sources) AddSource(source);
            }
        }

        public void AddSource(IMcpToolSource source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            lock (_sources) _sources.Add(source);
        }

        /// <summary>The tools every source offers now.</summary>
        public IReadOnlyList<McpTool> Snapshot()
        {
            IMcpToolSource[] sources;
            lock (_sources) sources = _sources.ToArray();

            var names = new HashSet<string>(StringComparer.Ordinal);
            var tools = new List<McpTool>();
            foreach (IMcpToolSource source in sources)
            {
                foreach (McpTool tool in source.GetTools() ?? new McpTool[0])
                {
                    if (tool != null && !string.IsNullOrEmpty(tool.Name) && names.Add(tool.Name)) tools.Add(tool);
                }
            }

            return tools;
        }
    }
}
