namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>The live summary of a grid selection for the status line.</summary>
    public sealed class SelectionSummary
    {
        public int Cells { get; set; }

        /// <summary>The sum of the numeric cells; null when none is numeric.</summary>
        public decimal? Sum { get; set; }

        /// <summary>The column caption when all cells are of one column; null otherwise.</summary>
        public string Column { get; set; }
    }

    /// <summary>How a result grid shows and copies its table (the settings of the results group).</summary>
    public sealed class ResultGridOptions
    {
        public bool FriendlyNames { get; set; }

        public bool CopyWithHeaders { get; set; }

        public bool BestFit { get; set; } = true;
    }
}
