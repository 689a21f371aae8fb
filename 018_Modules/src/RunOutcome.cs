using System;
using System.Collections.Generic;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>Execution data of one statement (for COMMIT/ROLLBACK).</summary>
    public sealed class RunStatement
    {
        /// <summary>1-based order of execution.</summary>
        public int Number { get; set; }

        /// <summary>Local first line (0-based) within the execution range.</summary>
        public int FirstLine { get; set; }

        /// <summary>Number of lines.</summary>
        public int LineCount { get; set; }

        public long DurationMs { get; set; }
        public long Rows { get; set; }
        public long Affected { get; set; } = -1;
        public bool Ok { get; set; } = true;
        public string Error { get; set; }
            = null;

        /// <summary>Error line (0-based, local; -1 = unknown).</summary>
        public int ErrorLine { get; set; } = -1;
    }

    /// <summary>Outcome of a script execution for the status line.</summary>
    public sealed class RunOutcome
    {
        public List<RunStatement> Statements { get; } = new List<RunStatement>();
        public RunStatus Status { get; set; }
        public TimeSpan Elapsed { get; set; }

        /// <summary>Rows per result set.</summary>
        public int[] RowsPerSet { get; set; } = new int[0];

        /// <summary>Was a result set cut at the row limit (MaxRows)?</summary>
        public bool Capped { get; set; }

        /// <summary>Row-capped per result set.</summary>
        public bool[] CappedPerSet { get; set; } = new bool[0];

        /// <summary>First failing line (0-based, local; -1 = none).</summary>
        public int ErrorLine { get; set; } = -1;

        public string ErrorMessage { get; set; }

        /// <summary>Error lines (0-based, local) of all failing statements.</summary>
        public List<int> ErrorLines { get; } = new List<int>();

        /// <summary>Fehlertexte der Anweisungen.</summary>
        public List<string> ErrorTexts { get; } = new List<string>();
    }
}
