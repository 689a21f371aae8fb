namespace TalnoTo.Mcp
{
    /// <summary>
    /// The keys of a call's audit notes. Tools write them (the approval prompt, the module tool
    /// invoker) and the activity log reads them back, so both sides use these strings.
    /// </summary>
    public static class McpAuditKey
    {
        /// <summary>The tool name shown in the activity log, when it is not the called one.</summary>
        public const string Tool = "tool";

        /// <summary>The kind shown in the activity log.</summary>
        public const string Kind = "kind";

        /// <summary>The connection's display name.</summary>
        public const string Connection = "connection";

        /// <summary>The connection's id (a GUID), which places the line in its project.</summary>
        public const string ConnectionId = "connectionId";

        public const string Outcome = "outcome";

        /// <summary>The approval decision.</summary>
        public const string Approval = "approval";

        /// <summary>The script or arguments of the call.</summary>
        public const string Detail = "detail";

        /// <summary>Starts a detail that names what the call was approved to touch.</summary>
        public const string SqlPrefix = "-- ";
    }
}
