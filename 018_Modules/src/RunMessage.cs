using System;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>One line of a run's message report.</summary>
    public sealed class RunMessage
    {
        public DateTime Time { get; set; }

        public RunMessageKind Kind { get; set; }

        public string Text { get; set; }

        /// <summary>The script line (0-based) the message points at; -1 for none.</summary>
        public int Line { get; set; } = -1;
    }
}
