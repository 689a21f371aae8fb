namespace TalnoTo.App.History;

/// <summary>The folders the app keeps inside a project folder and inside its own data folder.</summary>
public static class ArchiveParts
{
    /// <summary>The assistant's folder: its activity files, and the folder Claude Code runs in.</summary>
    public const string ActivityFolder = "Assistant";
}
