namespace TalnoTo.App.Assistant;

/// <summary>How a program run by <see cref="IProcessRunner"/> ended.</summary>
public sealed class ProcessOutcome
{
    /// <summary>The program could not be started at all.</summary>
    public bool CouldNotStart { get; set; }

    /// <summary>The program did not end within the time allowed and was stopped.</summary>
    public bool TimedOut { get; set; }

    public int ExitCode { get; set; }

    public string StandardOutput { get; set; }
}
