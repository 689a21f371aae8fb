using System;
using System.Collections.Generic;

namespace TalnoTo.History {

    /// <summary>
    /// The distinct values of the loaded history, for the filter boxes and the connection list, with
    /// the store version they were gathered at.
    /// </summary>
    public sealed class HistoryFacets {
        public List<string> Machines { get; set; } = new List<string>();
        public List<string> Users { get; set; } = new List<string>();
        public List<string> Tags { get; set; } = new List<string>();
        public List<string> Environments { get; set; } = new List<string>();
        public List<string> Engines { get; set; } = new List<string>();
        public List<string> Statuses { get; set; } = new List<string>();
        public List<string> RunBys { get; set; } = new List<string>();
        public List<ConnectionFacet> Connections { get; set; } = new List<ConnectionFacet>();
        public DateTime? FirstStartUtc { get; set; }
        public DateTime? LastStartUtc { get; set; }
        public long Version { get; set; }
    }
}
