using System;
using System.Collections.Generic;

namespace TalnoTo.History {

    /// <summary>
    /// A filter over the run-history store, applied both to the result set and to every
    /// summary aggregation.
    /// </summary>
    public sealed class HistoryQuery {

        public List<string> Tags { get; set; } = new List<string>();

        /// <summary>
        /// Defaults sort by start time with newest first.
        /// </summary>
        public HistorySortColumn SortBy { get; set; } = HistorySortColumn.Start;

        public bool Descending { get; set; } = true;

        public string Text { get; set; }

        /// <summary>
        /// Start-time bounds, UTC. Null leaves that side open.
        /// </summary>
        public DateTime? FromUtc { get; set; }

        public DateTime? ToUtc { get; set; }

        public string Status { get; set; }

        public string Machine { get; set; }

        public string User { get; set; }

        public string RunBy { get; set; }

        public string ExcludeRunBy { get; set; }

        /// <summary>
        /// Had saved results (true) or none (false); null or unset leaves it open.
        /// </summary>
        public bool? HasSavedResults { get; set; }

        public bool? Starred { get; set; }

        public string ConnectionId { get; set; }

        public string Environment { get; set; }

        /// <summary>
        /// The engine that ran the run.
        /// </summary>
        public string Engine { get; set; }

        /// <summary>
        /// Exact match on <see cref="HistoryRecord.SqlHash"/>.
        /// </summary>
        public string SqlHash { get; set; }

        public int Skip { get; set; }

        /// <summary>
        /// 0 means no limit.
        /// </summary>
        public int Take { get; set; }

        /// <summary>
        /// A copy of the query with paging cleared and its own copy of the tag list.
        /// </summary>
        public HistoryQuery FiltersOnly() {
            var copy = (HistoryQuery)MemberwiseClone();
            // MemberwiseClone shares the Tags list with the original, so the copy gets its own
            // list, and a null list becomes an empty one.
            copy.Tags = new List<string>(Tags ?? new List<string>());
            // With paging cleared the copy matches every record rather than one page, since Take
            // of 0 means no limit.
            copy.Skip = 0;
            copy.Take = 0;
            return copy;
        }
    }

    public enum HistorySortColumn {
        Number, Start, Name, Connection, Success, Duration, SavedResults, Starred,
        Server, Database, Engine, Environment,
        RecordsRead, RecordsAffected, GridCount, Statements,
        Machine, User, RunBy, Tab, Tags, Note
    }
}
