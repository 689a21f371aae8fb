using System;
using System.Collections.Generic;

namespace TalnoTo.History {

    public sealed class ConnectionFacet {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Environment { get; set; }
        public int Runs { get; set; }
    }

    public sealed class DayCount {
        public DateTime Day { get; set; }
        public int Runs { get; set; }
        public int Failed { get; set; }
    }

    public sealed class GroupCount {
        public string Key { get; set; }
        public string Name { get; set; }
        public int Runs { get; set; }
        public int Failed { get; set; }
    }

    /// <summary>
    /// A statement that has been run more than once, with how often and how long it has taken.
    /// </summary>
    public sealed class RerunInfo {

        public string SqlHash { get; set; }

        public string Name { get; set; }

        public int Runs { get; set; }

        /// <summary>
        /// Summed elapsed milliseconds across every run of the statement.
        /// </summary>
        public long TotalMs { get; set; }

        public DateTime LastStartUtc { get; set; }
    }

    /// <summary>
    /// Everything the stats tab shows, computed over the runs matching one filter.
    /// </summary>
    public sealed class HistorySummary {
        public int Total { get; set; }
        public int Failed { get; set; }
        /// <summary>
        /// A Total of zero gives 0 instead of dividing by zero; 3 failed out of 12 gives 25.0.
        /// </summary>
        public double FailedPercent => Total == 0 ? 0 : 100.0 * Failed / Total;
        public List<DayCount> PerDay { get; set; } = new List<DayCount>();
        public List<GroupCount> ByConnection { get; set; } = new List<GroupCount>();
        public List<GroupCount> ByEnvironment { get; set; } = new List<GroupCount>();
        public List<GroupCount> ByRunBy { get; set; } = new List<GroupCount>();
        public List<HistoryRecord> Slowest { get; set; } = new List<HistoryRecord>();
        public List<RerunInfo> MostRerun { get; set; } = new List<RerunInfo>();
        public long Version { get; set; }
    }
}
