namespace TalnoTo.Contracts
{
    /// <summary>A span of a document's text that the assistant acts on.</summary>
    public sealed class AssistantRange
    {
        /// <summary>
        /// Start and Length mark the span within the document's text.
        /// </summary>
        public int Start { get; set; }

        public int Length { get; set; }

        public string Text { get; set; }

        public AssistantRangeOrigin Origin { get; set; }

        public int StartLine { get; set; }
    }
}
