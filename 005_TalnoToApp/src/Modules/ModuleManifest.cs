/*
 * Describes a module's module.json manifest and the manager's runtime record for each discovered
 * module. ModuleManifest is read through Newtonsoft.Json in opt-in mode, so only members tagged
 * JsonProperty map to JSON keys, and properties missing from the file keep their initial values.
 * ModuleInfo pairs a manifest with its folder and load state and holds what the loaded module
 * contributed. It also derives an ID, a display name and a ModuleSummary from those. Capability
 * checks go through Has, which compares names without regard to case.
 */
using System;
using System.Collections.Generic;
using TalnoTo.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Modules
{
    /// <summary>
    /// The <c>module.json</c> sitting beside an assembly. Modules are distinguished by what
    /// they claim in <see cref="Capabilities"/>.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ModuleManifest
    {
        /// <summary>
        /// Capability names as written in the manifest's capabilities array; KnownCapabilities
        /// lists all seven of them.
        /// </summary>
        public const string ShellEntries = "shellEntries";
        public const string Documents = "documents";
        public const string Commands = "commands";
        public const string Tools = "tools";
        public const string Settings = "settings";
        public const string Intents = "intents";
        public const string DatabaseProvider = "databaseProvider";

        public static readonly string[] KnownCapabilities =
        {
            ShellEntries, Documents, Commands, Tools, Settings, Intents, DatabaseProvider,
        };

        /// <summary>
        /// Starts empty, so a manifest without a capabilities key still yields an empty list.
        /// </summary>
        private List<string> _capabilities = new List<string>();

        [JsonProperty(PropertyName = "id")] public string Id { get; set; }
        [JsonProperty(PropertyName = "name")] public string Name { get; set; }
        [JsonProperty(PropertyName = "description")] public string Description { get; set; }
        [JsonProperty(PropertyName = "version")] public string Version { get; set; }
        [JsonProperty(PropertyName = "author")] public string Author { get; set; }
        [JsonProperty(PropertyName = "category")] public string Category { get; set; }
        /// <summary>
        /// When the file has no order key, the order stays at int.MaxValue.
        /// </summary>
        [JsonProperty(PropertyName = "order")] public int Order { get; set; } = int.MaxValue;
        [JsonProperty(PropertyName = "icon")] public string Icon { get; set; }

        [JsonProperty(PropertyName = "entry")] public string EntryAssembly { get; set; }
        [JsonProperty(PropertyName = "entryType")] public string EntryType { get; set; }

        /// <summary>
        /// A manifest without a scope key defaults to Library.
        /// </summary>
        [JsonProperty(PropertyName = "scope")] public ModuleScope Scope { get; set; } = ModuleScope.Library;
        [JsonProperty(PropertyName = "contractVersion")] public string ContractVersion { get; set; }
        [JsonProperty(PropertyName = "capabilities")]
        public List<string> Capabilities
        {
            get => _capabilities;
            // A JSON null, or any assignment of null, becomes an empty list, so readers of
            // Capabilities never see null.
            set => _capabilities = value ?? new List<string>();
        }

        /// <summary>
        /// Both flags default to true, so a module appears in speed dial and palette unless its
        /// manifest sets them to false.
        /// </summary>
        [JsonProperty(PropertyName = "showInSpeedDial")] public bool ShowInSpeedDial { get; set; } = true;
        [JsonProperty(PropertyName = "showInPalette")] public bool ShowInPalette { get; set; } = true;

        /// <summary>
        /// The match ignores case, so a manifest listing "Tools" satisfies Has(Tools) for the
        /// constant "tools".
        /// </summary>
        public bool Has(string capability) =>
            Capabilities != null && Capabilities.Exists(c => string.Equals(c, capability, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// One row of the module manager: a discovered folder, its manifest, and (once loaded) the
    /// materialised entry point plus everything it contributed to the shell.
    /// </summary>
    public class ModuleInfo
    {
        /// <summary>
        /// Parsed from <c>module.json</c>.
        /// </summary>
        public ModuleManifest Manifest { get; set; }

        /// <summary>
        /// The folder the manifest was read from.
        /// </summary>
        public string Folder { get; set; }

        /// <summary>
        /// IsLoaded and ToSummary derive from this: only Loaded counts as loaded, and every state
        /// except Disabled counts as enabled.
        /// </summary>
        public ModuleState State { get; set; }

        public string Error { get; set; }

        /// <summary>The materialised entry point; null until loaded successfully.</summary>
        public IModule Module { get; set; }

        /// <summary>
        /// The module's primary database provider. Null for non-database modules.
        /// </summary>
        public IDatabaseProvider Provider { get; set; }

        /// <summary>
        /// Every provider the module registered.
        /// </summary>
        public List<IDatabaseProvider> Providers { get; } = new List<IDatabaseProvider>();

        public IHostServices Services { get; set; }

        public DevExpress.Utils.Svg.SvgImage Icon { get; set; }

        /// <summary>
        /// These lists are created with the record and have no setters, so contributions are added
        /// to them rather than replacing them.
        /// </summary>
        public List<ShellEntryDescriptor> ShellEntries { get; } = new List<ShellEntryDescriptor>();
        public List<ModuleCommand> Commands { get; } = new List<ModuleCommand>();
        public List<ToolDescriptor> Tools { get; } = new List<ToolDescriptor>();
        public List<IntentHandlerDescriptor> IntentHandlers { get; } = new List<IntentHandlerDescriptor>();
        public SettingsDefinition Settings { get; set; }

        /// <summary>
        /// Null when no manifest is attached.
        /// </summary>
        public string Id => Manifest?.Id;
        /// <summary>
        /// Falls back to the folder's last path segment when the manifest is missing or its name is
        /// empty; a folder ending in Charts with no manifest name displays as Charts.
        /// </summary>
        public string DisplayName => Manifest != null && !string.IsNullOrEmpty(Manifest.Name) ? Manifest.Name : System.IO.Path.GetFileName(Folder);
        public bool IsLoaded => State == ModuleState.Loaded;

        /// <summary>
        /// A snapshot for listings in which Description and Category are null when there is no
        /// manifest.
        /// </summary>
        public ModuleSummary ToSummary() => new ModuleSummary
        {
            Id = Id,
            Name = DisplayName,
            Description = Manifest?.Description,
            Category = Manifest?.Category,
            IsLoaded = IsLoaded,
            IsEnabled = State != ModuleState.Disabled,
        };
    }
}
