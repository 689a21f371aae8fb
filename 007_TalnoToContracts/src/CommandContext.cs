using TalnoTo.Contracts;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// The state a command is evaluated against. Supplied by the shell, which knows
    /// what has focus.
    /// </summary>
    public sealed class CommandContext
    {
        /// <summary>
        /// The document the command applies to; null when none qualifies.
        /// </summary>
        public IModuleDocument Document { get; set; }

        /// <summary>Connection of the Document, when it is database-bound.</summary>
        public ConnectionRef Connection { get; set; }

        /// <summary>Host services, in case the command needs to open another document.</summary>
        public IHostServices Services { get; set; }
    }
}
