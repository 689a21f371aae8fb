using System.Collections.Generic;

namespace TalnoTo.History {

    /// <summary>
    /// One row of a history page: the record and its position in the filtered, sorted set.
    /// </summary>
    public sealed class HistoryRow {

        /// <summary>
        /// 1-based position in the full filtered and sorted set, not in the returned page.
        /// </summary>
        public int Number { get; set; }

        public HistoryRecord Record { get; set; }
    }

    /// <summary>
    /// How many runs a filter matches, and how many result sets they hold.
    /// </summary>
    public sealed class HistoryMatchCount {
        public int Records { get; set; }
        public int ResultSets { get; set; }
        public int Total { get; set; }
    }

    /// <summary>
    /// One visible page of the history list. <see cref="TotalCount"/> is the whole unfiltered
    /// store and <see cref="MatchedCount"/> the filtered total. <see cref="Version"/> is the
    /// store version the page was read at.
    /// </summary>
    public sealed class HistoryPage {
        /// <summary>
        /// Each row's Number counts across the whole filtered set, so with Skip 100 the first row
        /// here is numbered 101, not 1.
        /// </summary>
        public IReadOnlyList<HistoryRow> Rows { get; set; }
        public int MatchedCount { get; set; }
        public int TotalCount { get; set; }
        public long Version { get; set; }
    }
}
