namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>
    /// The factual part of the apply confirmation (script text, the module's risk sentences,
    /// and what the retype gates require).
    /// </summary>
    public sealed class ApplyDialogInfo
    {
        /// <summary>
        /// The script text the user confirms; the risk sentences are kept apart in Risks.
        /// </summary>
        public string Script { get; set; }

        public string Intro { get; set; }

        public string Risks { get; set; }

        /// <summary>A truncating change that the script does not check first (tick-box gate).</summary>
        public bool NeedsNotCheckedTick { get; set; }

        /// <summary>The full table name the user must retype; null when no retype is needed.</summary>
        public string RetypeName { get; set; }

        /// <summary>Text shown above the retype field.</summary>
        public string Warning { get; set; }

        /// <summary>Whether the host offers the “test, then roll back” option.</summary>
        public bool DryRunAllowed { get; set; }

        /// <summary>
        /// Read together with DryRunAllowed, which decides whether the option is offered.
        /// </summary>
        public string DryRunReason { get; set; }
    }
}
