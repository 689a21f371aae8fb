/*
 * Builds the host's list of modules from the subfolders of one root directory. Discover clears the
 * list and sends each subfolder that holds a manifest file through Parse. Parse runs Validate, the
 * contract check, the disabled-id check and LoadIcon, and records the outcome as a ModuleInfo
 * state and error text instead of throwing. Discover then marks case-insensitive duplicate ids as
 * failed and sorts by manifest order, with a missing order sorting last and ties broken by display
 * name. Find and Modules read whatever the last Discover produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Utils.Svg;
using TalnoTo.Contracts;
using TalnoTo.CommonCode;
using TalnoTo.CustomControls;
using App.Strings;

namespace TalnoTo.App.Modules {
    /// <summary>
    /// 扫描模块根目录发现插件。每个模块一个子文件夹,含 module.json 清单。
    /// </summary>
    public class ModuleCatalog {
        public const string ManifestFileName = "module.json";
        private readonly ICollection<string> disabled;
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public ModuleCatalog(ICollection<string> disabledModuleIds) {
            // These ids are matched ignoring case in Parse, and a matching module becomes
            // Disabled; a null argument becomes an empty list, so no module is disabled.
            this.disabled = disabledModuleIds ?? new List<string>();
        }

        /// <summary>
        /// Returns the live list itself, so a caller holding it sees the next Discover's contents.
        /// </summary>
        public IReadOnlyList<ModuleInfo> Modules { get { return modules; } }

        public ModuleInfo Find(string moduleId) {
            // Returns the first module in sorted order whose Id matches ignoring case, or null.
            // Duplicates marked Failed stay in the list and can match as well.
            return modules.FirstOrDefault(m => string.Equals(m.Id, moduleId, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>扫描 modulesRoot 下每个子文件夹,读取清单并做校验。解析失败不会阻断宿主启动。</summary>
        public void Discover(string modulesRoot) {
            // Clearing first makes every call a full rescan. A missing root leaves the list empty
            // instead of throwing.
            modules.Clear();
            if (!System.IO.Directory.Exists(modulesRoot)) {
                return;
            }
            // Only direct subfolders are scanned. A subfolder without a manifest file is skipped
            // silently and is not recorded as failed.
            foreach (var dir in System.IO.Directory.GetDirectories(modulesRoot)) {
                var manifestPath = System.IO.Path.Combine(dir, StringTable.Text328());
                if (System.IO.File.Exists(manifestPath)) {
                    var info = Parse(dir, manifestPath);
                    // A module is listed when parsing left no manifest, or when the manifest's Has
                    // check for the StringTable.Text329() entry is false. Otherwise the folder is
                    // dropped without any record.
                    if (info.Manifest == null || !info.Manifest.Has(StringTable.Text329())) {
                        modules.Add(info);
                    }
                }
            }
            // Id 不区分大小写重复：保留一个（优先未失败的），其余标为失败，避免"菜单只显示一个、加载取其中一个"的歧义。
            foreach (var dup in modules.Where(m => m.Id != null)
                                       .GroupBy(m => m.Id, System.StringComparer.OrdinalIgnoreCase)
                                       .Where(g => g.Count() > 1)) {
                // Grouping runs before the sort, so "first" means folder enumeration order. With
                // folders Foo (Failed) and foo (Discovered), foo is kept. If every copy failed,
                // the first one is kept with its own error.
                var kept = dup.FirstOrDefault(m => m.State != ModuleState.Failed) ?? dup.First();
                foreach (var loser in dup.Where(m => m != kept)) {
                    loser.State = ModuleState.Failed;
                    // Overwrites any earlier error text the losing entry had.
                    loser.Error = StringTable.ModuleCatalogDuplicatedIdPrefix() + loser.Id + StringTable.CachedString1081();
                }
            }

            // 按 module.json 中的 order 排序（数值越小越靠前，未填写时最靠后），同序按显示名；
            // 宿主不知道任何模块具体是谁，排序不依赖任何特定模块的 Id。
            modules.Sort((a, b) =>
                (a.Manifest?.Order ?? int.MaxValue).CompareTo(b.Manifest?.Order ?? int.MaxValue) == 0
                    ? string.Compare(a.DisplayName, b.DisplayName, System.StringComparison.CurrentCultureIgnoreCase)
                    : (a.Manifest?.Order ?? int.MaxValue).CompareTo(b.Manifest?.Order ?? int.MaxValue));
        }

        /// <summary>
        /// Always returns a ModuleInfo. The first failing step sets State and Error and returns
        /// early, so later steps never run on a rejected manifest. The steps run in this order:
        /// Validate, unknown-capability warnings, contract compatibility, disabled check, icon.
        /// </summary>
        private ModuleInfo Parse(string dir, string manifestPath) {
            var info = new ModuleInfo { Folder = dir, State = ModuleState.Discovered };
            try {
                // A read or JSON failure jumps to the catch below, leaving Manifest null and the
                // module Failed.
                info.Manifest = JsonFile.Read<ModuleManifest>(manifestPath);
                // Only the folder's last path segment is passed, and Validate compares it with the
                // manifest Id.
                var problem = Validate(info.Manifest, System.IO.Path.GetFileName(dir));
                if (problem != null) {
                    info.State = ModuleState.Failed;
                    info.Error = problem;
                    return info;
                }
                // Each unknown capability logs one warning, but the module is not failed.
                foreach (var cap in info.Manifest.Capabilities.Where(c => !ModuleManifest.KnownCapabilities.Contains(c, System.StringComparer.OrdinalIgnoreCase))) {
                    AppLog.Warn(StringTable.Text80(), StringTable.ModuleLoaderPrefix() + info.Manifest.Id + StringTable.ModuleLoaderUnknownCapabilityPrefix() + cap + StringTable.ModuleLoaderUnknownCapabilitySuffix());
                }
                // Validate has already confirmed that this string parses, so Parse does not throw
                // here for a manifest that passed validation.
                var contract = System.Version.Parse(info.Manifest.ContractVersion);
                if (!ContractInfo.IsCompatible(contract)) {
                    // Incompatible is a separate state from Failed; ModuleLoader only proceeds
                    // from Discovered, so neither is loaded.
                    info.State = ModuleState.Incompatible;
                    info.Error = StringTable.ModuleCatalogRequiresContractPrefix() + info.Manifest.ContractVersion + StringTable.Text331() + ContractInfo.Current + StringTable.ModuleCatalogRequiresContractSuffix();
                    return info;
                }
                if (disabled.Contains(info.Manifest.Id, System.StringComparer.OrdinalIgnoreCase)) {
                    // A disabled module still gets its icon loaded and stays listed; only its
                    // state differs from Discovered.
                    info.State = ModuleState.Disabled;
                }
                info.Icon = LoadIcon(dir, info.Manifest.Icon);
            } catch (System.Exception x) {
                info.State = ModuleState.Failed;
                info.Error = StringTable.ModuleCatalogReadManifestFailedPrefix() + x.Message;
            }
            return info;
        }

        /// <summary>
        /// 校验模块清单：必填字段、版本格式，以及文件夹名与模块 Id 一致。
        /// 通过时返回 null，否则返回错误信息。
        /// </summary>
        public static string Validate(ModuleManifest manifest, string folderName) {
            if (manifest == null) {
                return StringTable.ModuleCatalogManifestReadFailed();
            }
            // Fields are checked in this fixed order and only the first blank one is named. For
            // example, a manifest with both Id and Version blank yields only the Id message.
            var missing = new[] {
                string.IsNullOrWhiteSpace(manifest.Id) ? StringTable.CachedString875() : null,
                string.IsNullOrWhiteSpace(manifest.Name) ? StringTable.ModuleCatalog_Manifest_NameField() : null,
                string.IsNullOrWhiteSpace(manifest.Version) ? StringTable.CachedString876() : null,
                string.IsNullOrWhiteSpace(manifest.ContractVersion) ? StringTable.ModuleCatalog_Manifest_CompatibleContractVersionField() : null,
                string.IsNullOrWhiteSpace(manifest.EntryAssembly) ? StringTable.ModuleCatalog_Manifest_EntryAssemblyField() : null,
                string.IsNullOrWhiteSpace(manifest.EntryType) ? StringTable.ModuleCatalog_Manifest_EntryTypeField() : null
            }.FirstOrDefault(f => f != null);
            if (missing != null) {
                return StringTable.ModuleCatalogManifestMissingFieldPrefix() + missing + StringTable.CachedString1081();
            }
            // Version 必须能解析为 .NET Version（主.次[.构建[.修订]]）：
            // 在这里给出友好的错误信息，而不是在后续兼容校验时抛出 FormatException。
            if (!System.Version.TryParse(manifest.Version, out _)) {
                return StringTable.ModuleCatalogVersionFormatErrorPrefix() + manifest.Version + StringTable.ModuleCatalogVersionFormatErrorSuffix();
            }
            if (!System.Version.TryParse(manifest.ContractVersion, out _)) {
                return StringTable.ModuleCatalogContractFormatErrorPrefix() + manifest.ContractVersion + StringTable.ModuleCatalogContractFormatErrorSuffix();
            }
            // 文件夹名必须与模块 Id 一致（不区分大小写）。
            if (!string.Equals(manifest.Id, folderName, System.StringComparison.OrdinalIgnoreCase)) {
                return StringTable.ModuleCatalogFolderIdMismatchPrefix() + folderName + StringTable.ModuleCatalogFolderIdMismatchMiddle() + manifest.Id + StringTable.ModuleCatalogFolderIdMismatchSuffix();
            }
            // Null means every check passed.
            return null;
        }

        /// <summary>
        /// 加载模块自带的矢量图标（<c>module.json</c> 的 <c>icon</c> 字段）。
        /// 限定在模块文件夹内（best-effort 防路径穿越）；文件不存在或解析失败都返回 null——
        /// 视为“没有图标”并静默忽略，绝不阻断模块清单的其余部分。
        /// </summary>
        private static SvgImage LoadIcon(string dir, string relativePath) {
            // A null or empty icon field means no icon.
            if (string.IsNullOrEmpty(relativePath)) {
                return null;
            }
            // Path.Combine returns a rooted relativePath unchanged, and GetFullPath collapses ".."
            // segments. So "..\other\x.svg" resolves outside dir and fails the prefix test below.
            var path = System.IO.Path.GetFullPath(System.IO.Path.Combine(dir, relativePath));
            if (!path.StartsWith(System.IO.Path.GetFullPath(dir), System.StringComparison.OrdinalIgnoreCase)
                || !System.IO.File.Exists(path)) {
                return null;
            }
            // Any exception from SvgImage.FromFile is swallowed, so a bad icon never fails the
            // manifest.
            try {
                return SvgImage.FromFile(path);
            } catch (System.Exception) {
                return null;
            }
        }
    }
}
