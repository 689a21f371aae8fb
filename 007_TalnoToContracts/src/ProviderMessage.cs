/*
 * Carries what a database provider reports: a message line marked as a warning or not, and errors
 * with code, severity, line and position, each of which may carry further errors from the same
 * statement.
 */
using System.Collections.Generic;

namespace TalnoTo.Contracts
{
    public sealed class ProviderMessage
    {
        public string Text { get; set; }

        public bool IsWarning { get; set; }
    }

    public sealed class ProviderError
    {
        public string Code { get; set; }

        public string Message { get; set; }

        public string Severity { get; set; }

        public int Line { get; set; }

        public int Position { get; set; }

        /// <summary>Any further errors the engine reported for the same statement, in
        /// order.</summary>
        public IList<ProviderError> Additional { get; } = new List<ProviderError>();
    }
}
