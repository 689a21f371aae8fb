namespace TalnoTo.Modules.TableDesigner
{
    using System.Collections.Generic;

    /// <summary>The value of the apply contract: what to show the user and how the view should refresh.</summary>
    public sealed class ApplyOutcome
    {
        /// <summary>
        /// RemainingScript starts empty, not null, and Violations has no setter, so add to that
        /// list rather than replacing it.
        /// </summary>
        public ApplyKind Kind { get; set; }

        /// <summary>Shown after the apply (success message, aborted reason, or failure text).</summary>
        public string Message { get; set; }

        /// <summary>
        /// Compare with TotalCount. For example, 3 of 5 means the apply stopped before the last two
        /// statements.
        /// </summary>
        public int AppliedCount { get; set; }

        public int TotalCount { get; set; }

        /// <summary>True if the session rolled back.</summary>
        public bool RolledBack { get; set; }

        /// <summary>
        /// The statements after the failed one; the user can run them separately.
        /// </summary>
        public string RemainingScript { get; set; } = string.Empty;

        /// <summary>
        /// The statement after which RemainingScript begins.
        /// </summary>
        public string FailedStatement { get; set; }

        /// <summary>True if the apply must trigger a reload so the view matches the database.</summary>
        public bool Reloadable { get; set; }

        /// <summary>Precheck violations (each already a user sentence).</summary>
        public List<string> Violations { get; } = new List<string>();
    }
}
