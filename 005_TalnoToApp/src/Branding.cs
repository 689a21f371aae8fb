namespace TalnoTo.App;

/// <summary>The product's name as the app shows it to other programs (the MCP server name).</summary>
public static class Branding
{
    public const string ProductName = "RenleFen";
}
