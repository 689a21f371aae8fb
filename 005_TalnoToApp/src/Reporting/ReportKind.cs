namespace TalnoTo.App.Reporting;

/// <summary>
/// The three report types.
/// </summary>
public enum ReportKind
{
    /// <summary>
    /// Crash is the zero member, so a defaulted ReportKind reads as Crash.
    /// </summary>
    Crash,
    Bug,
    Feedback,
}
