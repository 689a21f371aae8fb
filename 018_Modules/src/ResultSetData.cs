using System;
using System.Data;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>Result set of a statement run, including metadata.</summary>
    public sealed class ResultSetData
    {
        /// <summary>0-based number of the result set in the run.</summary>
        public int Index { get; set; }

        /// <summary>The raw query result. Column types follow the DataReader schema.</summary>
        public DataTable Table { get; set; }

        /// <summary>Rows delivered (= Table.Rows.Count).</summary>
        public int Rows { get; set; }

        /// <summary>The statement text that produced this result set (metadata).</summary>
        public string Sql { get; set; }

        /// <summary>The name the batch's result plan gives the result set (PROMPT IS); null when it has none.</summary>
        public string Name { get; set; }

        /// <summary>Batch index (0-based) of this result set.</summary>
        public int BatchIndex { get; set; }

        /// <summary>The result set was cut at the run's row limit (MaxRows).</summary>
        public bool Capped { get; set; }

        public ResultSetData() { }
    }
}
