namespace TalnoTo.App.Assistant;

/// <summary>Runs an external program and reports how it ended.</summary>
public interface IProcessRunner
{
    /// <summary>
    /// Synchronous: the caller waits here until the outcome is known.
    /// </summary>
    ProcessOutcome Run(string fileName, string arguments, int timeoutMilliseconds);
}
