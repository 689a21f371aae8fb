namespace TalnoTo.App;

/// <summary>
/// What the user picked on the "something went wrong" box after an unhandled
/// exception: carry on, or shut the app down.
/// </summary>
public enum CrashChoice
{
    /// <summary>
    /// Continue is the zero member, so a defaulted choice means carry on.
    /// </summary>
    Continue,
    Exit,
}
