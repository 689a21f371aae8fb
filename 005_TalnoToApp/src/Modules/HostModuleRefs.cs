/*
 * Lazily activates plugin modules and gathers what the loaded ones contribute: commands, tools,
 * intent handlers, shell entries and launcher items. Each gathering method first asks the loader
 * to load still-discovered modules that declare the matching capability, then reads the now-loaded
 * modules from the catalog and pairs each descriptor with its owning module. Launcher items also
 * cover discovered-but-unloaded modules, which get a fallback button. HostServiceHub bundles the
 * shared host services; some are created once with the hub, others on first access, and CreateFor
 * wraps the hub for one module.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Utils.Svg;
using TalnoTo.Contracts;

namespace TalnoTo.App.Modules
{
    /// <summary>An intent handler resolved to its owning module.</summary>
    public class HostIntentHandler
    {
        public ModuleInfo Module { get; set; }
        public IntentHandlerDescriptor Descriptor { get; set; }
    }

    /// <summary>
    /// Pairs a contributed shell entry with the module that declared it, so sorting can fall back
    /// to the module's manifest order and id.
    /// </summary>
    public class ShellEntryRef
    {
        public ModuleInfo Module { get; set; }
        public ShellEntryDescriptor Entry { get; set; }
    }

    /// <summary>Unified launcher entry: a module either contributes explicit launcher shell entries
    /// or falls back to a single launcher button (<see cref="Entry"/> null).
    /// Lets the shell project module entries without knowing modules.</summary>
    public class LauncherItem
    {
        /// <summary>
        /// Always set; Entry stays null when the item is the module's fallback button rather than
        /// an explicit launcher entry.
        /// </summary>
        public ModuleInfo Module { get; set; }
        public ShellEntryDescriptor Entry { get; set; }
        public string Text { get; set; }
        public string Tooltip { get; set; }
        public SvgImage Icon { get; set; }
        /// <summary>
        /// Primary sort key: the entry's own order for explicit entries, the manifest order for
        /// fallback buttons.
        /// </summary>
        public int Order { get; set; }
    }

    /// <summary>Loaded-module view + aggregation of their contributions.</summary>
    public class ModuleManager
    {
        private readonly ModuleCatalog catalog;
        private readonly ModuleLoader loader;

        public ModuleManager(ModuleCatalog catalog, ModuleLoader loader)
        {
            this.catalog = catalog;
            this.loader = loader;
        }

        public System.Collections.Generic.IReadOnlyList<ModuleInfo> Modules { get { return catalog.Modules; } }

        public ModuleInfo Find(string moduleId)
        {
            return catalog.Find(moduleId);
        }

        /// <summary>Ensures a module is activated (lazy). Returns the entry or null.</summary>
        public ModuleInfo EnsureLoaded(string moduleId)
        {
            // Only modules still in the Discovered state are loaded; a module in any other state
            // is returned unchanged, and an unknown id yields null.
            var m = catalog.Find(moduleId);
            if (m != null && m.State == ModuleState.Discovered)
            {
                loader.Load(m);
            }
            return m;
        }

        /// <summary>Lazy-loads every discovered module declaring the given capability.</summary>
        public void EnsureLoadedWithCapability(string capability)
        {
            // ToList fixes the matching set before any Load runs, so the lazy filter is not
            // re-evaluated while loads change module states.
            foreach (var m in catalog.Modules.Where(x => x.State == ModuleState.Discovered && x.Manifest.Has(capability)).ToList())
            {
                loader.Load(m);
            }
        }

        /// <summary>Activates every discovered module.</summary>
        public void EnsureAllLoaded()
        {
            foreach (var m in catalog.Modules.Where(x => x.State == ModuleState.Discovered).ToList())
            {
                loader.Load(m);
            }
        }

        public void ShutdownAll()
        {
            // Only modules that reached Loaded and hold a module instance are shut down; a failing
            // Shutdown is logged and the loop moves on to the rest.
            foreach (var m in catalog.Modules.Where(x => x.State == ModuleState.Loaded && x.Module != null))
            {
                try { m.Module.Shutdown(); } catch (System.Exception ex) { AppLog.Error("Module", "Shutdown failed: " + m.Id, ex); }
            }
        }

        private IEnumerable<ModuleInfo> LoadedWithCapability(string capability)
        {
            EnsureLoadedWithCapability(capability);
            // The result is filtered by state only, so modules loaded earlier for other reasons
            // are included even without the capability.
            return catalog.Modules.Where(m => m.State == ModuleState.Loaded);
        }

        public IEnumerable<HostCommand> GetCommands()
        {
            // Full id joins module id and command id with a dot, e.g. module "core" and command
            // "open" give "core.open".
            return LoadedWithCapability(ModuleManifest.Commands).SelectMany(m =>
                m.Commands.Select(c => new HostCommand { FullId = m.Id + "." + c.Id, Module = m, Command = c }));
        }

        public IEnumerable<HostTool> GetTools()
        {
            return LoadedWithCapability(ModuleManifest.Tools).SelectMany(m =>
                m.Tools.Select(t => new HostTool { FullName = ToolFullName(m.Id, t.Name), Module = m, Tool = t }));
        }

        public IEnumerable<HostIntentHandler> GetIntentHandlers()
        {
            return LoadedWithCapability(ModuleManifest.Intents).SelectMany(m =>
                m.IntentHandlers.Select(h => new HostIntentHandler { Module = m, Descriptor = h }));
        }

        public static string ToolFullName(string moduleId, string toolName)
        {
            // Every character outside ASCII letters and digits becomes an underscore, e.g. module
            // "my.mod-1" with tool "run" gives "my_mod_1_run".
            return Regex.Replace(moduleId, @"[^A-Za-z0-9]", "_") + "_" + toolName;
        }

        /// <summary>Shell entries loaded modules contributed for a location, ordered by entry order, module order and id.</summary>
        public IEnumerable<ShellEntryRef> GetShellEntries(ShellLocation location, EntryAlignment? alignment = null)
        {
            // A null alignment accepts entries of any alignment; ties on entry order fall back to
            // manifest order, then a case-insensitive module id.
            return LoadedWithCapability(ModuleManifest.ShellEntries)
                .SelectMany(m => m.ShellEntries.Select(e => new ShellEntryRef { Module = m, Entry = e }))
                .Where(x => x.Entry.Location == location
                            && (!alignment.HasValue || x.Entry.Alignment == alignment.Value))
                .OrderBy(x => x.Entry.Order)
                .ThenBy(x => x.Module.Manifest.Order)
                .ThenBy(x => x.Module.Id, System.StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The ordered, projected shell surface: explicit launcher entries for loaded modules that declare them,
        /// otherwise one launcher button per module without capabilities or with the documents capability.</summary>
        public IEnumerable<LauncherItem> GetLauncherItems()
        {
            // Only modules declaring shell entries are loaded here; other discovered modules stay
            // unloaded but are still considered below.
            EnsureLoadedWithCapability(ModuleManifest.ShellEntries);
            var items = new System.Collections.Generic.List<LauncherItem>();
            foreach (var m in catalog.Modules.Where(x => x.State == ModuleState.Loaded || x.State == ModuleState.Discovered))
            {
                // Discovered modules are given an empty list, so they can only ever produce a
                // fallback button.
                var entries = m.State == ModuleState.Loaded
                    ? m.ShellEntries.Where(e => e.Location == ShellLocation.Launcher).ToList()
                    : new System.Collections.Generic.List<ShellEntryDescriptor>();
                if (entries.Count == 0)
                {
                    // A module with no launcher entries gets a button only if it declares no
                    // capabilities at all or the documents capability; otherwise it is left out of
                    // the launcher.
                    if (m.Manifest.Capabilities.Count == 0 || m.Manifest.Has(ModuleManifest.Documents))
                    {
                        items.Add(new LauncherItem { Module = m, Text = m.DisplayName, Tooltip = m.Manifest.Description, Icon = m.Icon, Order = m.Manifest.Order });
                    }
                    continue;
                }
                foreach (var e in entries)
                {
                    // An empty entry tooltip falls back to the entry text, and a missing entry
                    // icon falls back to the module icon.
                    items.Add(new LauncherItem { Module = m, Entry = e, Text = e.Text,
                        Tooltip = string.IsNullOrEmpty(e.Tooltip) ? e.Text : e.Tooltip, Icon = e.Icon ?? m.Icon, Order = e.Order });
                }
            }
            // Same three-level ordering as shell entries, applied across explicit entries and
            // fallback buttons together.
            return items.OrderBy(x => x.Order).ThenBy(x => x.Module.Manifest.Order).ThenBy(x => x.Module.Id, System.StringComparer.OrdinalIgnoreCase);
        }
    }

    /// <summary>A keyed document tab opened in the shell (id stable, title/kind for display/ordering).</summary>
    public sealed class ShellTabInfo
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Kind { get; set; }
        public string ModuleId { get; set; }
        public bool OpenedByAssistant { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>Host services aggregate handed to each module.</summary>
    public class HostServiceHub
    {
        public TalnoTo.App.Projects.ProjectService Projects { get; set; }
        public ModuleManager Manager { get; set; }
        public IShellHost Shell { get; set; }
        public TalnoTo.Models.Configuration Config { get; set; }
        public System.Action SaveConfig { get; set; }
        public string AppDataFolder { get; set; }
        /// <summary>
        /// Created once per hub, so every module's host services share this one event service, like
        /// the approval broker and grants below.
        /// </summary>
        private readonly EventService _events = new EventService();
        public EventService Events { get { return _events; } }
        public SettingsStores SettingsStores { get; set; } = new SettingsStores();
        public ApprovalService Approval { get; set; }
        private TalnoTo.App.Assistant.ActivityLog _log;
        public TalnoTo.App.Assistant.ActivityLog ActivityLog
        {
            // Built on first access and then reused; the log is given the hub itself.
            get { return _log ?? (_log = new TalnoTo.App.Assistant.ActivityLog(this)); }
        }
        private readonly TalnoTo.App.Assistant.ApprovalBroker _broker = new TalnoTo.App.Assistant.ApprovalBroker();
        public TalnoTo.App.Assistant.ApprovalBroker ApprovalBroker { get { return _broker; } }
        private readonly TalnoTo.App.Assistant.ApprovalGrants _grants = new TalnoTo.App.Assistant.ApprovalGrants(null);
        public TalnoTo.App.Assistant.ApprovalGrants ApprovalGrants { get { return _grants; } }
        public TalnoTo.App.Providers.ProviderCatalog Providers { get; set; }
        public TalnoTo.App.Providers.MetadataService Metadata { get; set; }
        public TalnoTo.App.Providers.DatabaseService Database { get; set; }
        public TalnoTo.Editor.Scintilla.ScintillaEditorService Editors { get; set; }
        public TalnoTo.Analysis.ScriptAnalysisService Analysis { get; set; }
        private TalnoTo.App.Assistant.AssistantEntry _assistant;
        public TalnoTo.App.Assistant.AssistantEntry AssistantEntry
        {
            // Built on first access from this hub and reused on every later access.
            get { return _assistant ?? (_assistant = new TalnoTo.App.Assistant.AssistantEntry(this)); }
        }
        public IHostServices CreateFor(ModuleInfo module)
        {
            // Each call returns a new wrapper combining this shared hub with the given module.
            return new ModuleHostServices(this, module);
        }
    }
}
