namespace TalnoTo.Contracts
{
    /// <summary>One statement a provider applies.</summary>
    public sealed class ProviderStatement
    {
        public string Text { get; set; }

        /// <summary>True where the statement has to run outside the transaction.</summary>
        public bool OutsideTransaction { get; set; }

        public bool IsIntegrityCheck { get; set; }

        /// <summary>
        /// A statement shows as its raw SQL text in lists and logs.
        /// </summary>
        public override string ToString() => Text;
    }
}
