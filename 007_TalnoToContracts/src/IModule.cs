using System;
using System.Collections.Generic;
using DevExpress.Utils.Svg;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// The entry point of a module plug-in: the type named by <c>entryType</c> in its
    /// <c>module.json</c>. The host creates it, checks its Id against the manifest, hands it
    /// its services, collects what it contributes and asks it for documents.
    /// <see cref="ModuleBase"/> implements it with defaults.
    /// </summary>
    public interface IModule
    {
        /// <summary>Must equal the manifest's id.</summary>
        string Id { get; }

        string Name { get; }

        string Description { get; }

        /// <summary>The module's image; null for none.</summary>
        SvgImage Icon { get; }

        string Category { get; }

        Version Version { get; }

        /// <summary>False for a module that keeps at most one document open.</summary>
        bool AllowMultipleDocuments { get; }

        /// <summary>Called once after loading, before any contribution is asked for.</summary>
        void Initialize(IHostServices services);

        /// <summary>Called once when the host closes.</summary>
        void Shutdown();

        /// <summary>Entries placed in the shell; null for none.</summary>
        IEnumerable<ShellEntryDescriptor> GetShellEntries();

        /// <summary>Commands registered with the shell; null for none.</summary>
        IEnumerable<ModuleCommand> GetCommands();

        /// <summary>Tools offered to the assistant; null for none.</summary>
        IEnumerable<ToolDescriptor> GetTools();

        /// <summary>A new document for the request; null when the module declines it.</summary>
        IModuleDocument CreateDocument(OpenRequest request);

        /// <summary>The intents the module answers; null for none.</summary>
        IEnumerable<IntentHandlerDescriptor> GetIntentHandlers();

        /// <summary>The module's settings page; null for none.</summary>
        SettingsDefinition GetSettingsDefinition();
    }
}
