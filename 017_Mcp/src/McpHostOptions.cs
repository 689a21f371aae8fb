namespace TalnoTo.Mcp
{
    public sealed class McpHostOptions
    {
        /// <summary>Where the host writes its discovery file; null writes none.</summary>
        public string DiscoveryFolder { get; set; }

        /// <summary>The name the host gives in initialize and in its discovery file.</summary>
        public string ServerName { get; set; } = "TalnoTo";
    }
}
