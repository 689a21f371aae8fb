/*
 * A contract through which any implementing type supplies a sequence of tool definitions.
 */
using System.Collections.Generic;
using TalnoTo.Mcp;


namespace TalnoTo.Mcp
{
    /// <summary>Provides MCP tool definitions.</summary>
    public interface IMcpToolSource
    {
        IEnumerable<McpTool> GetTools();
    }
}
