namespace TalnoTo.App.Shell;

/// <summary>
/// The result of offering a key chord to the shortcut dispatcher. Distinguishing
/// <see cref="NotHandled"/> from <see cref="Cancelled"/> matters because an
/// unbound Control chord must fall through to the editor's own emacs bindings,
/// while a Cancelled chord must not.
/// </summary>
public enum KeyOutcome
{
    /// <summary>No binding matched; the key routes to the editor as it always did.</summary>
    NotHandled,

    /// <summary>The chord is a prefix of at least one chord; a wait overlay is up. Key consumed.</summary>
    Pending,

    /// <summary>A complete chord matched and its command ran. Key consumed.</summary>
    Run,

    /// <summary>Esc was pressed. The chord is abandoned; Esc does not fall through. Key consumed.</summary>
    Cancelled,

    /// <summary>The open-palette combination fired. Key consumed.</summary>
    OpenPalette,
}
