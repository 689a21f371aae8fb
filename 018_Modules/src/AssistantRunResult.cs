using System.Collections.Generic;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>What a run started by the assistant produced: the outcome, the statements and the result sets.</summary>
    public sealed class AssistantRunResult
    {
        public RunStatus Status { get; set; }

        /// <summary>The run did not end within the assistant's time limit.</summary>
        public bool TimedOut { get; set; }

        public long ElapsedMs { get; set; }

        public List<RunStatement> Statements { get; } = new List<RunStatement>();

        /// <summary>The result sets as they arrive; lock the result while reading.</summary>
        public List<AssistantResultSet> Sets { get; } = new List<AssistantResultSet>();

        public string Error { get; set; }
    }

    /// <summary>One result set of an assistant run: its columns, its row count and a few sample rows.</summary>
    public sealed class AssistantResultSet
    {
        public string[] Columns { get; set; } = new string[0];

        public int Rows { get; set; }

        public bool Capped { get; set; }

        public List<string[]> Sample { get; } = new List<string[]>();
    }
}
