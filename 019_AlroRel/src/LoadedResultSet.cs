using System.Data;

namespace TalnoTo.History {

    /// <summary>
    /// One result set of a past run, read back and ready to put in a grid.
    /// </summary>
    public sealed class LoadedResultSet {

        public DataTable Table { get; set; }

        /// <summary>
        /// How many rows the set actually had.
        /// </summary>
        public int TotalRows { get; set; }

        public bool Truncated { get; set; }
    }
}
