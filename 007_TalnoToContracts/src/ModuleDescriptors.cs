using DevExpress.Utils.Svg;

namespace TalnoTo.Contracts
{
    /// <summary>A module's identity and state, kept as data.</summary>
    public sealed class ModuleSummary
    {
        /// <summary>
        /// Carries a module's state as plain values. Changing it does not change the module.
        /// </summary>
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Category { get; set; }

        public bool IsLoaded { get; set; }

        public bool IsEnabled { get; set; }
    }

    /// <summary>Published when the active connection changes.</summary>
    public sealed class ActiveConnectionChangedEvent
    {
        public ConnectionRef Connection { get; set; }
    }

    /// <summary>The shell's skin or palette changed, so modules holding their own colors can restyle.</summary>
    public sealed class SkinChangedEvent
    {
        /// <summary>
        /// Carries both names, so a handler receives the skin and palette together.
        /// </summary>
        public string SkinName { get; set; }

        public string PaletteName { get; set; }
    }

    /// <summary>
    /// What is handed to the shell's approval dialog.
    /// </summary>
    public sealed class ApprovalRequest
    {
        /// <summary>
        /// Script describes a statement run. TargetPath and Content describe a file write instead,
        /// and TargetPath is null where no file is involved.
        /// </summary>
        public string Title { get; set; }

        public string Details { get; set; }

        public ConnectionRef Connection { get; set; }

        public RiskLevel Risk { get; set; }

        /// <summary>Which place is asking.</summary>
        public OpenedBy RequestedBy { get; set; }

        /// <summary>The whole script.</summary>
        public string Script { get; set; }

        public bool AlwaysAsk { get; set; }

        /// <summary>The path of the file about to change, or null where there is none.</summary>
        public string TargetPath { get; set; }

        /// <summary>The content about to be written, as text.</summary>
        public string Content { get; set; }

        /// <summary>A warning to show with the request.</summary>
        public string Warning { get; set; }
    }
}
