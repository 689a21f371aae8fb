namespace TalnoTo.Analysis
{
    /// <summary>
    /// Counters for unit tests and diagnostics of the incremental analysis.
    /// </summary>
    public sealed class ScriptStats
    {
        /// <summary>Total number of characters processed by the lexer (full + window).</summary>
        public long TokenizedBytes { get; internal set; }

        /// <summary>Number of full tokenization passes (does not count window lexes).</summary>
        public int LexPasses { get; internal set; }

        /// <summary>How many batches were rebuilt (tokenize, not <c>Retype</c>).</summary>
        public long BatchesRebuilt { get; internal set; }

        /// <summary>How many batches were parsed (not reused ready-made).</summary>
        public long BatchesParsed { get; internal set; }

        /// <summary>Number of statements reused from the cache (not passed through the parser).</summary>
        public long StatementsReused { get; internal set; }

        /// <summary>Number of statements shifted without reparsing (batches were changed).</summary>
        public long StatementsShifted { get; internal set; }

        /// <summary>Number of statements actually parsed (including insertions/edits).</summary>
        public long StatementsParsed { get; internal set; }

        /// <summary>Number of batches full-reparsed (if graph prediction did not fit).</summary>
        public long FullParses { get; internal set; }

        /// <summary>How many times a statement window was scanned with a lexer.</summary>
        public long WindowLexes { get; internal set; }

        /// <summary>Resets all counters (before starting a measured action).</summary>
        public void Reset()
        {
            // Every counter must be zeroed here. A property added to this class without a matching
            // line keeps its old value across Reset and skews the next measurement. The setters
            // are internal, so outside the assembly this is the only way to clear them.
            TokenizedBytes = 0;
            LexPasses = 0;
            BatchesRebuilt = 0;
            BatchesParsed = 0;
            StatementsReused = 0;
            StatementsShifted = 0;
            StatementsParsed = 0;
            FullParses = 0;
            // TokenizedBytes also counts window lexes, so both are cleared together to keep the
            // two totals consistent.
            WindowLexes = 0;
        }
    }
}
