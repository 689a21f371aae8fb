using System;
using System.Collections.Generic;
using DevExpress.Utils.Svg;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// Base class for modules. Only Id, Name, and CreateDocument are required.
    /// </summary>
    public abstract class ModuleBase : IModule
    {
        public abstract string Id { get; }
        public abstract string Name { get; }
        public virtual string Description => string.Empty;

        /// <summary>The module's image; null for none.</summary>
        public virtual SvgImage Icon => null;
        public virtual string Category => "General";
        /// <summary>
        /// A new Version instance on each read.
        /// </summary>
        public virtual Version Version => new Version(1, 0, 0, 0);

        /// <summary>
        /// Whether more than one document of this module may be open at once.
        /// Defaults to true; override and return false only for a singleton.
        /// </summary>
        public virtual bool AllowMultipleDocuments => true;

        /// <summary>
        /// Null until Initialize runs, and only Initialize sets it. An override of Initialize that
        /// skips the base call leaves it null.
        /// </summary>
        protected IHostServices Services { get; private set; }

        public virtual void Initialize(IHostServices services)
        {
            Services = services;
        }

        public virtual void Shutdown() { }

        /// <summary>
        /// Null means the module contributes nothing. The same goes for the other Get methods here,
        /// so callers must allow for null.
        /// </summary>
        public virtual IEnumerable<ShellEntryDescriptor> GetShellEntries() => null;

        public virtual IEnumerable<ModuleCommand> GetCommands() => null;

        public virtual IEnumerable<ToolDescriptor> GetTools() => null;

        public abstract IModuleDocument CreateDocument(OpenRequest request);

        public virtual IEnumerable<IntentHandlerDescriptor> GetIntentHandlers() => null;

        public virtual SettingsDefinition GetSettingsDefinition() => null;
    }
}
