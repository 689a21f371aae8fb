namespace TalnoTo.App.Assistant;

/// <summary>What a check of the Claude Code program found: its state, where it is, its version
/// and a line for the user.</summary>
public sealed class ClaudeStatus
{
    public ClaudeState State { get; set; }

    /// <summary>The program that was found; null when none was.</summary>
    public string Path { get; set; }

    /// <summary>The first line of <c>claude --version</c>; null when it was not read.</summary>
    public string Version { get; set; }

    public string Message { get; set; }
}
