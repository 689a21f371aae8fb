namespace TalnoTo.App.Modules;

/// <summary>Where a module has got to.</summary>
public enum ModuleState
{
    /// <summary>On disk, not yet offered to the host.</summary>
    Discovered,

    /// <summary>Loaded; the user's choice.</summary>
    Loaded,

    /// <summary>Will not start until the user turns it back on.</summary>
    Disabled,

    /// <summary>Would not run under this host.</summary>
    Incompatible,

    /// <summary>The manifest or the assembly could not be read; shown, skipped.</summary>
    Failed,
}
