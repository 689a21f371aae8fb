namespace TalnoTo.App.Assistant;

/// <summary>How the Assistant handles a SQL statement it has prepared for you.</summary>
public enum StatementPolicy
{
    /// <summary>Ask first, then offer "Always do this for a statement".</summary>
    Ask,

    /// <summary>Run a statement as soon as it is made, without asking.</summary>
    Direct,
}

/// <summary>What the user chose for a proposed change.</summary>
public enum PreviewChoice
{
    Cancel,
    Accept,
    Reject,
}

/// <summary>State of an approval request.</summary>
public enum ApprovalState
{
    Pending,
    Approved,
    Rejected,
    Denied = Rejected,
    NoAnswer,
    Cancelled,
}

/// <summary>Where the Claude support program is in its checks.</summary>
public enum ClaudeState
{
    /// <summary>The Claude support program is not installed.</summary>
    NotInstalled,

    /// <summary>The Claude support program is installed, but Claude is not signed in.</summary>
    NotSignedIn,

    /// <summary>The program is installed and Claude is signed in.</summary>
    Ready,

    /// <summary>Not checked, or the check failed.</summary>
    Unknown,
}

/// <summary>Everything the Assistant can do at any moment.</summary>
public enum AssistantState
{
    /// <summary>Turned off.</summary>
    Off,

    /// <summary>Turned on, and the status check is still running.</summary>
    Checking,

    /// <summary>The Claude support program is not installed.</summary>
    NotInstalled,

    /// <summary>The Claude support program is installed, but Claude is not signed in.</summary>
    NotSignedIn,

    /// <summary>A yes/no status check could not be completed.</summary>
    Unknown,

    /// <summary>Switched on, checked, and Claude is ready.</summary>
    Ready,

    /// <summary>Starting a conversation.</summary>
    Starting,

    /// <summary>Nothing is being asked yet.</summary>
    Idle,

    /// <summary>Working on a request now.</summary>
    Running,

    /// <summary>Stopping a request, or stopping the program.</summary>
    Stopping,

    /// <summary>The conversation ended normally.</summary>
    Ended,

    /// <summary>A request failed or the program stopped unexpectedly.</summary>
    Error,
}
