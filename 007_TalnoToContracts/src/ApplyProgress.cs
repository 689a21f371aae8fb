/*
 * Data passed while a series of statements is applied. ApplyProgress reports one step by its index
 * out of a count, with that step's text. ApplyResult gathers the outcome: success, applied count,
 * where it failed and why, and whether it was rolled back, cancelled or timed out.
 */
using System.Collections.Generic;

namespace TalnoTo.Contracts
{
    public sealed class ApplyProgress
    {
        public int Index { get; set; }
        public int Count { get; set; }
        public string Text { get; set; }
    }

    public sealed class ApplyResult
    {
        public bool Success { get; set; }
        public int AppliedCount { get; set; }
        /// <summary>
        /// Starts at -1 rather than 0, since 0 would read as the first statement.
        /// </summary>
        public int FailedIndex { get; set; } = -1;
        public string FailedText { get; set; }
        public string ErrorMessage { get; set; }
        public int? ErrorNumber { get; set; }
        public int ErrorLine { get; set; }
        public bool RolledBack { get; set; }
        public bool Cancelled { get; set; }
        public bool TimedOut { get; set; }
        /// <summary>
        /// Get-only and created with the object, so callers add to these lists and never find them
        /// null.
        /// </summary>
        public List<ProviderStatement> Remaining { get; } = new List<ProviderStatement>();
        public List<IntegrityViolation> Violations { get; } = new List<IntegrityViolation>();
    }
}
