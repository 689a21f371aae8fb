namespace TalnoTo.Modules.TableDesigner
{
    // The designer's states and verdicts; the members are the ones the model and the view name.

    /// <summary>Where a designer tab stands: no table chosen yet, reading one, editing one, or unable to.</summary>
    public enum DesignerState
    {
        Picker,
        Loading,
        Ready,
        Failed,
    }

    /// <summary>What the check of the generated script against the database says.</summary>
    public enum ValidityState
    {
        NoChanges,
        Pending,
        Checking,
        Valid,
        Invalid,
        CouldNotVerify,
        Skipped,
        LocalErrors,
    }

    /// <summary>How an apply ended.</summary>
    public enum ApplyKind
    {
        Applied,
        TriedAndUndone,
        Failed,
        Cancelled,
        TimedOut,
        ChangedMeanwhile,
        NotAllowed,
    }

    /// <summary>Which reload the view offers after an apply.</summary>
    public enum ReloadOffer
    {
        None,
        Continue,
        KeepEdits,
    }
}
