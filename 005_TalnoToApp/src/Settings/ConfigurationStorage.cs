/*
 * Reads and writes the host's Configuration as separate keys in the settings store file
 * app.general.xml, kept in the profile's settings folder. On Load, a store with neither the
 * migration marker nor a style key, next to an existing legacy file, is filled from that file. The
 * legacy file is then renamed, and the Configuration read from it is returned. Otherwise Load
 * rebuilds the Configuration from the store and keeps the class defaults for keys that are
 * missing. Save writes every key on each call, including style, and that is enough to stop any
 * later migration.
 */
using TalnoTo.App.Modules;
using TalnoTo.CommonCode;
using TalnoTo.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TalnoTo.App.Settings
{
    /// <summary>
    /// The host's own configuration in its own settings store. A legacy configuration file is
    /// migrated into it once and then set aside.
    /// </summary>
    public static class ConfigurationStorage
    {
        public const string StoreId = "app.general";
        public const string StyleKey = "style";
        public const string PaletteKey = "palette";
        public const string DisabledModulesKey = "disabledModules";
        public const string IntentChoicesKey = "intentChoices";
        public const string ApprovalProdKey = "approvalProd";
        public const string ApprovalQaKey = "approvalQa";
        public const string ApprovalDevKey = "approvalDev";
        /// <summary>
        /// Its value is the UTC time of the migration in round-trip "o" format; only the key's
        /// presence is checked.
        /// </summary>
        public const string MigratedKey = "migratedFromXml";

        public static string FileFor(string profileRoot) => Path.Combine(ProfilePaths.SettingsFolder(profileRoot), "app.general.xml");

        public static Configuration Load(SettingsStores stores, string profileRoot)
        {
            var store = stores.For(FileFor(profileRoot));
            var legacyPath = ProfilePaths.ConfigurationFile(profileRoot);
            // Migration runs only when all three conditions hold. Once Save has written StyleKey,
            // this check fails on every later Load, even without the marker.
            if (!store.Contains(MigratedKey) && !store.Contains(StyleKey) && File.Exists(legacyPath))
            {
                var legacy = ReadLegacy(legacyPath);
                if (legacy != null)
                {
                    // Save runs before the marker is set. If Save throws, no marker is written and
                    // the legacy file stays in place for the next attempt.
                    Save(stores, profileRoot, legacy);
                    store.Set(MigratedKey, DateTime.UtcNow.ToString("o"));
                    // The marker is already set at this point, so the next Load skips migration
                    // whether or not this rename succeeds.
                    RetireLegacy(legacyPath);
                    AppLog.Info("Settings", "Migrated the configuration to " + store.Path + ".");
                    // Returns the object read from the legacy file, without reading the store
                    // back.
                    return legacy;
                }
            }
            return FromStore(store);
        }

        private static Configuration ReadLegacy(string path)
        {
            try { return (Configuration)path.DeserializeFromXmlFile(1, null); }
            catch (Exception ex)
            {
                AppLog.Warn("Settings", "Could not read the legacy configuration (" + ex.Message + "); defaults were used.");
                // Renaming an unreadable file makes File.Exists false on the next Load, so the
                // read is not retried. Any failure of the rename is swallowed so that Load can
                // still fall through to FromStore.
                try { RetireLegacy(path, ".unreadable"); } catch (Exception) { }
                return null;
            }
        }

        private static void RetireLegacy(string path, string suffix = ".migrated")
        {
            var target = path + suffix;
            // If a file with that name already exists, a local timestamp in yyyyMMddHHmmss form
            // goes before the suffix, giving a path of the form path.yyyyMMddHHmmss.migrated.
            if (File.Exists(target)) target = path + "." + DateTime.Now.ToString("yyyyMMddHHmmss") + suffix;
            File.Move(path, target);
        }

        private static Configuration FromStore(SettingsStore store)
        {
            var config = new Configuration();
            // Each fallback is the value a new Configuration starts with, so a key that is missing
            // keeps that default.
            config.Style = store.Get(StyleKey, config.Style);
            config.Palette = store.Get(PaletteKey, config.Palette);
            // The ?? guards against a stored null, so both lists are never null after loading.
            config.DisabledModules = store.Get<List<string>>(DisabledModulesKey, new List<string>()) ?? new List<string>();
            config.IntentChoices = store.Get<List<string>>(IntentChoicesKey, new List<string>()) ?? new List<string>();
            config.ProdApprovalPolicy = ReadPolicy(store, ApprovalProdKey, config.ProdApprovalPolicy);
            config.QaApprovalPolicy = ReadPolicy(store, ApprovalQaKey, config.QaApprovalPolicy);
            config.DevApprovalPolicy = ReadPolicy(store, ApprovalDevKey, config.DevApprovalPolicy);
            return config;
        }

        private static ApprovalPolicy ReadPolicy(SettingsStore store, string key, ApprovalPolicy fallback)
        {
            // A missing key gives null, TryParse fails, and the fallback is kept. The parse is
            // case-sensitive, and like any Enum.TryParse it also accepts a numeric string.
            return Enum.TryParse(store.Get<string>(key, null), out ApprovalPolicy policy) ? policy : fallback;
        }

        public static void Save(SettingsStores stores, string profileRoot, Configuration config)
        {
            var store = stores.For(FileFor(profileRoot));
            // A null Style or Palette is written as an empty string. This write of StyleKey is
            // also what makes later Loads skip migration.
            store.Set(StyleKey, config.Style ?? string.Empty);
            store.Set(PaletteKey, config.Palette ?? string.Empty);
            // ToList stores a new list, so later changes to the Configuration's list do not reach
            // the stored value.
            store.Set(DisabledModulesKey, (config.DisabledModules ?? new List<string>()).ToList());
            store.Set(IntentChoicesKey, (config.IntentChoices ?? new List<string>()).ToList());
            store.Set(ApprovalProdKey, config.ProdApprovalPolicy.ToString());
            store.Set(ApprovalQaKey, config.QaApprovalPolicy.ToString());
            store.Set(ApprovalDevKey, config.DevApprovalPolicy.ToString());
        }
    }
}
