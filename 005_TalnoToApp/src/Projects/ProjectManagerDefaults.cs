namespace TalnoTo.App.Projects;

/// <summary>
/// Fixed defaults for the Quick Project Switcher. These are constants rather
/// than user settings.
/// </summary>
public static class ProjectManagerDefaults
{
    /// <summary>
    /// These are const, so callers compile the values in; changes need rebuilding them.
    /// </summary>
    public const bool ClearClipboardAfterCopy = true;
    public const int ClipboardClearSeconds = 30;
    public const bool CopyWithPasswordByDefault = false;
    public const bool ConfirmBeforeDelete = true;
}
