namespace TalnoTo.Contracts
{
    /// <summary>A database's plan-capture statements.</summary>
    public sealed class PlanSyntax
    {
        /// <summary>What leads the statement being run, e.g. EXPLAIN.</summary>
        public string Prefix { get; set; }

        /// <summary>An extra enabling statement, when capture needs its own switch.</summary>
        public string EnableStatement { get; set; }

        /// <summary>The matching disabling statement.</summary>
        public string DisableStatement { get; set; }
    }
}
