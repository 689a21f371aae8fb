using Newtonsoft.Json;

namespace TalnoTo.Models
{
    /// <summary>
    /// Whether changes need approval: every time, only for risky changes,
    /// or never.
    /// </summary>
    public enum ApprovalPolicy
    {
        /// <summary>
        /// AskEveryTime has the value zero, so an unset policy means asking every time.
        /// </summary>
        AskEveryTime,
        AskOnlyForRiskyChanges,
        AllowDirectly
    }
}
