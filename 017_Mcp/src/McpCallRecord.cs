using System.Collections.Generic;
using TalnoTo.Contracts;

namespace TalnoTo.Mcp
{
    /// <summary>What one tools/call did, raised by <see cref="McpHost.ToolCalled"/>.</summary>
    public sealed class McpCallRecord
    {
        public const string Ok = "ok";
        public const string Error = "error";
        public const string Blocked = "blocked";
        public const string Failed = "failed";

        public string Tool { get; set; }

        public ToolKind Kind { get; set; }

        /// <summary><see cref="Ok"/>, <see cref="Error"/> (the tool said so), <see cref="Blocked"/>
        /// (the row gate refused) or <see cref="Failed"/> (the tool threw).</summary>
        public string Outcome { get; set; }

        public long Milliseconds { get; set; }

        /// <summary>The notes the tool wrote on its call.</summary>
        public IDictionary<string, string> Notes { get; set; }
    }
}
