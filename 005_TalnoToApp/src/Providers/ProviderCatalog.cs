/*
 * Scans a modules folder for manifests, records each examined module with a state, and fills a map
 * from connection type to provider using the modules that load. Discover clears both collections
 * first, so every call rebuilds the catalog from the folder and drops anything added earlier
 * through Register. Has, Find, Get and Providers read only the map, so they reflect the last
 * Discover plus any later Register calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Providers
{
    /// <summary>The "driver list": discovers provider modules and maps connection types to providers.</summary>
    public class ProviderCatalog
    {
        /// <summary>
        /// Entries made by Register carry only State and Provider, not the folder or manifest of
        /// the module that supplied them.
        /// </summary>
        private readonly Dictionary<ConnectionType, ModuleInfo> _byType = new Dictionary<ConnectionType, ModuleInfo>();
        /// <summary>
        /// Failed and incompatible modules are kept here too, so a caller can show why a module was
        /// not used.
        /// </summary>
        private readonly List<ModuleInfo> _all = new List<ModuleInfo>();

        /// <summary>Every discovered module, including non-loaded ones.</summary>
        public IReadOnlyList<ModuleInfo> Plugins => _all;

        /// <summary>Scans <paramref name="modulesRoot"/> for module folders with a manifest, validates
        /// each against the host's contract and loads its providers. The first provider to claim a
        /// connection type keeps it.</summary>
        public void Discover(string modulesRoot, ModuleLoader loader)
        {
            _byType.Clear();
            _all.Clear();
            if (!Directory.Exists(modulesRoot)) return;

            foreach (string folder in Directory.GetDirectories(modulesRoot))
            {
                string manifestPath = Path.Combine(folder, ModuleCatalog.ManifestFileName);
                if (!File.Exists(manifestPath)) continue;
                var info = new ModuleInfo { Folder = folder, State = ModuleState.Discovered };
                try
                {
                    info.Manifest = JsonFile.Read<ModuleManifest>(manifestPath);
                    // A manifest that is null or lacks the database-provider entry is skipped
                    // without being recorded in Plugins.
                    if (info.Manifest == null || !info.Manifest.Has(ModuleManifest.DatabaseProvider)) continue;

                    string bad = ModuleCatalog.Validate(info.Manifest, Path.GetFileName(folder));
                    if (bad != null) { info.State = ModuleState.Failed; info.Error = bad; _all.Add(info); continue; }
                    // Version.Parse throws on a malformed ContractVersion, and the catch below
                    // then records the module as Failed.
                    if (!ContractInfo.IsCompatible(Version.Parse(info.Manifest.ContractVersion)))
                    {
                        info.State = ModuleState.Incompatible;
                        info.Error = "needs contract " + info.Manifest.ContractVersion
                                     + ", host runs " + ContractInfo.Current + ".";
                        _all.Add(info);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    info.State = ModuleState.Failed;
                    info.Error = "invalid " + ModuleCatalog.ManifestFileName + ": " + ex.Message;
                    _all.Add(info);
                    continue;
                }
                // Added before loading, so a module whose providers fail to load still appears in
                // Plugins.
                _all.Add(info);
                if (loader.LoadProvider(info))
                {
                    foreach (IDatabaseProvider provider in info.Providers)
                    {
                        // The first module to claim a type wins, so the winner depends on the
                        // order in which GetDirectories returns folders.
                        if (_byType.ContainsKey(provider.Type))
                        {
                            AppLog.Warn("Providers", "Skipping provider from " + info.Id + " ('" + provider.DisplayName
                                                     + "'): connection type " + provider.Type + " is already claimed.");
                            continue;
                        }
                        Register(provider);
                    }
                }
            }
            // This counts registered connection types, not modules: one module supplying two
            // providers adds 2.
            AppLog.Info("Providers", _byType.Count + " provider module(s) loaded.");
        }

        /// <summary>Registers an in-process provider for a connection type.</summary>
        internal void Register(IDatabaseProvider provider)
        {
            // Overwrites any existing entry for the type; only Discover checks for duplicates
            // first.
            _byType[provider.Type] = new ModuleInfo
            {
                State = ModuleState.Loaded,
                Provider = provider
            };
        }

        public bool Has(ConnectionType type) => _byType.ContainsKey(type);

        public IDatabaseProvider Find(ConnectionType type) =>
            _byType.TryGetValue(type, out var info) ? info.Provider : null;

        /// <summary>
        /// Unlike Find, which returns null, this throws when no provider is registered for the
        /// type.
        /// </summary>
        public IDatabaseProvider Get(ConnectionType type)
        {
            IDatabaseProvider p = Find(type);
            if (p == null)
                throw new NotSupportedException
                    ("No provider for '" + ConnectionTypeNames.Display(type) + "' was found in the modules folder.");
            return p;
        }

        /// <summary>
        /// Ordered by the enum value of the connection type, not by discovery order.
        /// </summary>
        public IEnumerable<IDatabaseProvider> Providers =>
            _byType.OrderBy(x => x.Key).Select(x => x.Value.Provider);
    }
}
