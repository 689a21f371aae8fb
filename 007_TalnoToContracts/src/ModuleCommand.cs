using System;
using DevExpress.Utils.Svg;

namespace TalnoTo.Contracts
{
    /// <summary>A command a module contributes to the shell.</summary>
    public sealed class ModuleCommand
    {
        public string Id { get; set; }

        public string Text { get; set; }

        public string Description { get; set; }

        public SvgImage Icon { get; set; }

        public string Shortcut { get; set; }

        public CommandScope Scope { get; set; }

        /// <summary>True where running the command changes data.</summary>
        public bool ChangesData { get; set; }

        /// <summary>
        /// Both delegates receive the shell's CommandContext, whose Document may be null.
        /// </summary>
        public Func<CommandContext, bool> IsAvailable { get; set; }

        public Action<CommandContext> Execute { get; set; }
    }
}
