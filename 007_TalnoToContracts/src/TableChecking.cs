using System.Collections.Generic;

namespace TalnoTo.Contracts
{
    /// <summary>One check's verdict, as the connected server reports it.</summary>
    public sealed class TableCheckResult
    {
        public TableCheckState State { get; set; }

        /// <summary>What the server said.</summary>
        public string Message { get; set; }

        /// <summary>
        /// Never null and cannot be replaced. Add to it instead.
        /// </summary>
        public List<string> Notes { get; } = new List<string>();

        /// <summary>The server's vendor error number where there is one.</summary>
        public int? ErrorNumber { get; set; }

        /// <summary>The line the server attributes the result to.</summary>
        public int LineNumber { get; set; }

        /// <summary>The statement the result belongs to; -1 for none.</summary>
        public int StatementIndex { get; set; } = -1;
    }

    /// <summary>Options for applying statements.</summary>
    public sealed class ApplyOptions
    {
        public bool RollBack { get; set; }
        /// <summary>
        /// Applies when the caller does not set a timeout.
        /// </summary>
        public int CommandTimeoutSeconds { get; set; } = 30;
    }

    public sealed class IntegrityViolation
    {
        public string Table { get; set; }
        public long? RowId { get; set; }
        public string ParentTable { get; set; }
        public string Text { get; set; }
    }

}
