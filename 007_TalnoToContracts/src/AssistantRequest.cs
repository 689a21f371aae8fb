using TalnoTo.Contracts;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// What the assistant acts on: the operation and its subject.
    /// </summary>
    public sealed class AssistantRequest
    {
        public AssistantAction Action { get; set; }

        /// <summary>The document to act on.</summary>
        public IModuleDocument Document { get; set; }

        /// <summary>The selection to act on.</summary>
        public AssistantRange Range { get; set; }

        /// <summary>The SQL text to act on.</summary>
        public string Sql { get; set; }

        /// <summary>The reported error.</summary>
        public string ErrorText { get; set; }

        /// <summary>
        /// Null where the reported error names no line.
        /// </summary>
        public int? ErrorLine { get; set; }
    }
}
