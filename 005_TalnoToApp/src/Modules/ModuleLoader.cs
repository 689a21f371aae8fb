/*
 * Turns discovered ModuleInfo entries into running code, starting only from the Discovered state.
 * Load handles IModule modules and LoadProvider handles database-provider modules. Each loads the
 * manifest's entry assembly from inside the module folder and creates the entry type. On any
 * problem it calls Fail, which marks the module Failed and logs instead of throwing. Load then
 * gives the module host services, initializes it and copies its shell entries, commands, tools,
 * intent handlers and settings into the ModuleInfo. Both methods register the folder with one
 * shared AssemblyResolve handler, which looks for dependencies first in provider folders and then
 * in all registered folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TalnoTo.Contracts;
using TalnoTo.CommonCode;
using TalnoTo.CustomControls;
using App.Strings;

namespace TalnoTo.App.Modules {
    /// <summary>
    /// 加载一个模块：把不信任的插件代码包在 try 里。程序集或类型缺失、类型转换错误、
    /// 初始化异常都会记录到日志，并让该模块失败——绝不阻断宿主启动。
    /// </summary>
    public class ModuleLoader {
        /// <summary>
        /// ResolveModuleAssembly hands names starting with any of these prefixes back to default
        /// binding. This list differs from IsSharedAssembly's. A name matching only this array is
        /// still tried in provider folders first, then gets null. A name with the SharedOnly
        /// prefix, which this array lacks, skips provider folders but is looked up in module
        /// folders.
        /// </summary>
        private static readonly string[] sharedAssemblyPrefixes = new[] {
            StringTable.ModuleLoaderContractAssemblyPrefix(),
            StringTable.ModuleLoaderDevExpressAssemblyPrefix(),
            StringTable.ModuleLoaderNewtonsoftJsonAssemblyPrefix(),
            StringTable.ModuleLoaderDiagnosticsAssemblyPrefix(),
            StringTable.ModuleLoaderValidationAssemblyPrefix(),
            StringTable.ModuleLoaderLoggingAssemblyPrefix(),
            StringTable.ModuleLoaderOracleAssemblyPrefix(),
            StringTable.ModuleLoaderSqlServerAssemblyPrefix(),
            StringTable.ModuleLoaderMySqlAssemblyPrefix(),
            StringTable.ModuleLoaderPostgreSqlAssemblyPrefix()
        };

        /// <summary>
        /// Pattern a tool name must match to be accepted.
        /// </summary>
        static readonly Regex safeToolNameRx = new Regex(StringTable.ModuleLoaderSafeToolNameRegex(), RegexOptions.Compiled);

        /// <summary>
        /// Called once per Load, after the Id check and before Initialize. Its result is stored on
        /// the ModuleInfo and passed to Initialize.
        /// </summary>
        private readonly Func<ModuleInfo, IHostServices> servicesFactory;
        /// <summary>
        /// Keeps the AssemblyResolve subscription to one per loader instance.
        /// </summary>
        private bool handlerRegistered;
        private readonly List<string> ownAssemblyFolders = new List<string>(); // 所有已注册解析的模块文件夹
        /// <summary>
        /// Both lists only grow: a folder stays searchable even after its module fails to load.
        /// </summary>
        private readonly List<string> providerFolders = new List<string>();    // 已加载（或正在加载）的 Provider 模块文件夹

        public ModuleLoader(Func<ModuleInfo, IHostServices> servicesFactory) {
            this.servicesFactory = servicesFactory;
        }

        public bool Load(ModuleInfo info) {
            // An already loaded module returns true without redoing any work.
            if (info.State == ModuleState.Loaded) {
                return true;
            }
            if (info.State != ModuleState.Discovered) {
                // Any state other than Discovered (for example Failed, Disabled or Incompatible)
                // returns false, so a failed module is never retried.
                return false;
            }
            try {
                // Registered before LoadFrom so dependencies requested while loading or
                // initializing the entry assembly can be resolved from this folder. The folder
                // stays registered even if this load fails.
                RegisterResolution(info.Folder);
                // EntryAssembly is relative to the module folder. A rooted path or one with ".."
                // that leaves the folder fails the prefix test below.
                var assemblyPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(info.Folder, info.Manifest.EntryAssembly));
                if (!assemblyPath.StartsWith(System.IO.Path.GetFullPath(info.Folder), System.StringComparison.OrdinalIgnoreCase)) {
                    return Fail(info, StringTable.ModuleLoaderEntryAssemblyPathNotAllowed(), null);
                }
                if (!System.IO.File.Exists(assemblyPath)) {
                    return Fail(info, StringTable.ModuleLoaderAssemblyNotFoundPrefix() + info.Manifest.EntryAssembly + StringTable.ModuleLoaderAssemblyNotFoundSuffix(), null);
                }
                // Once loaded, the assembly stays in the AppDomain even if a later step fails.
                var assembly = Assembly.LoadFrom(assemblyPath);
                // With throwOnError false, a missing type comes back as null and is handled as an
                // ordinary failure.
                var type = assembly.GetType(info.Manifest.EntryType, throwOnError: false);
                if (type == null) {
                    return Fail(info, StringTable.ModuleLoaderTypeNotFoundPrefix() + info.Manifest.EntryType + StringTable.ModuleLoaderTypeNotFoundSuffix(), null);
                }
                if (!typeof(IModule).IsAssignableFrom(type)) {
                    return Fail(info, StringTable.ModuleLoaderWrongInterface(), null);
                }
                // Requires a public parameterless constructor. An exception from the constructor
                // arrives wrapped in TargetInvocationException, which the catch unwraps through
                // InnerException.
                var module = (IModule)Activator.CreateInstance(type);
                // The runtime Id must equal the manifest Id ignoring case, so the instance cannot
                // claim an Id other than the one its folder was validated against.
                if (!string.Equals(module.Id, info.Manifest.Id, System.StringComparison.OrdinalIgnoreCase)) {
                    return Fail(info, StringTable.ModuleLoaderIdMismatchPrefix() + module.Id + StringTable.ModuleLoaderIdMismatchMiddle() + info.Manifest.Id + StringTable.CachedString1081(), null);
                }
                // Module is set before Initialize; if Initialize or collection throws, Fail clears
                // it again.
                info.Module = module;
                info.Services = servicesFactory(info);
                module.Initialize(info.Services);
                // Contributions are gathered only after Initialize returns. An exception escaping
                // from here lands in the catch and fails the whole module.
                CollectContributions(info);
                info.State = ModuleState.Loaded;
                AppLog.Info(StringTable.Text80(), StringTable.ModuleLoaderLoadedPrefix() + info.Id + StringTable.Text123() + info.DisplayName + StringTable.CachedString1086());
                return true;
            } catch (Exception x) {
                // Only one level is unwrapped. A TargetInvocationException around an
                // InvalidOperationException reports the inner message, while the outer exception
                // is the one logged.
                var root = x.InnerException ?? x;
                return Fail(info, StringTable.ModuleLoaderInitExceptionPrefix() + root.Message, x);
            }
        }

        /// <summary>
        /// 加载一个数据库 Provider 模块：入口类型实现 <see cref="IDatabaseProviderSet"/>
        /// 或 <see cref="IDatabaseProvider"/>。其文件夹同时加入 Provider 程序集的解析路径。
        /// </summary>
        public bool LoadProvider(ModuleInfo info) {
            if (info.State != ModuleState.Discovered) {
                // Same early exit as Load: true if already loaded, false for any other
                // non-Discovered state.
                return info.State == ModuleState.Loaded;
            }
            try {
                // The folder is added before loading, so while this provider's entry assembly
                // loads, its dependencies are already found in the first resolution pass. The
                // folder stays in the list even if loading fails.
                if (!providerFolders.Contains(info.Folder, System.StringComparer.OrdinalIgnoreCase)) {
                    providerFolders.Add(info.Folder);
                }
                RegisterResolution(info.Folder);
                var assemblyPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(info.Folder, info.Manifest.EntryAssembly));
                if (!assemblyPath.StartsWith(System.IO.Path.GetFullPath(info.Folder), System.StringComparison.OrdinalIgnoreCase)) {
                    return Fail(info, StringTable.ModuleLoaderProviderEntryPathNotAllowed(), null);
                }
                if (!System.IO.File.Exists(assemblyPath)) {
                    return Fail(info, StringTable.ModuleLoaderAssemblyNotFoundPrefix() + info.Manifest.EntryAssembly + StringTable.ModuleLoaderAssemblyNotFoundSuffix(), null);
                }
                var assembly = Assembly.LoadFrom(assemblyPath);
                var type = assembly.GetType(info.Manifest.EntryType, throwOnError: false);
                if (type == null) {
                    return Fail(info, StringTable.ModuleLoaderTypeNotFoundPrefix() + info.Manifest.EntryType + StringTable.ModuleLoaderTypeNotFoundSuffix(), null);
                }
                // 主推 IDatabaseProviderSet（一个模块提供多个 Provider），IDatabaseProvider 是兼容单 Provider 模块。
                if (typeof(IDatabaseProviderSet).IsAssignableFrom(type)) {
                    // A type implementing both interfaces takes this branch, because the set check
                    // runs first.
                    var set = (IDatabaseProviderSet)Activator.CreateInstance(type);
                    // Providers is filled before the count check. A null Providers sequence makes
                    // AddRange throw, and the catch reports it.
                    info.Providers.AddRange(set.Providers);
                    if (info.Providers.Count == 0) {
                        return Fail(info, StringTable.ModuleLoaderProviderSetEmpty(), null);
                    }
                    // The set's first provider becomes the primary Provider. In the
                    // single-provider branch, Provider and Providers[0] are the same object.
                    info.Provider = info.Providers[0];
                } else if (typeof(IDatabaseProvider).IsAssignableFrom(type)) {
                    info.Provider = (IDatabaseProvider)Activator.CreateInstance(type);
                    info.Providers.Add(info.Provider);
                } else {
                    return Fail(info, StringTable.ModuleLoaderProviderWrongInterface(), null);
                }
                // Unlike Load, no services are created, nothing is initialized and no
                // contributions are collected; the provider objects are only constructed.
                info.State = ModuleState.Loaded;
                AppLog.Info(StringTable.Text333(), StringTable.ModuleLoaderProviderLoadedPrefix() + info.Id + StringTable.Text123() + string.Join(StringTable.Text247(), info.Providers.Select(p => p.DisplayName)) + StringTable.CachedString1086());
                return true;
            } catch (Exception x) {
                var root = x.InnerException ?? x;
                return Fail(info, StringTable.ModuleLoaderProviderInitExceptionPrefix() + root.Message, x);
            }
        }

        /// <summary>
        /// Returns false so callers can end with "return Fail(...)". Clearing Module stops a
        /// created instance from staying on a Failed entry. For validation failures ex is null, so
        /// those are logged without an exception.
        /// </summary>
        private static bool Fail(ModuleInfo info, string reason, Exception ex) {
            info.State = ModuleState.Failed;
            info.Error = reason;
            info.Module = null;
            AppLog.Error(StringTable.Text80(), StringTable.ModuleLoaderPrefix() + info.Id + StringTable.ModuleLoaderFailedSuffix() + reason, ex);
            return false;
        }

        /// <summary>
        /// 采集模块声明的贡献（菜单入口 / 命令 / 工具 / 意图处理器）与设置定义。只校验形状，不执行；
        /// 查询抛出异常时丢弃该类贡献，单项声明非法时只丢弃那一项，并记录日志。
        /// </summary>
        private void CollectContributions(ModuleInfo info) {
            // Each kind is queried through Collect, so a throwing query empties only that kind.
            // Items are then checked for shape and duplicates, the first occurrence wins, and each
            // rejected item is logged through Skip.
            var module = info.Module;
            var shellEntries = Collect(info, StringTable.ModuleLoaderShellEntriesContextLabel(), () => module.GetShellEntries());
            foreach (var entry in shellEntries) {
                if (entry == null || string.IsNullOrWhiteSpace(entry.Id)) {
                    Skip(info, StringTable.ModuleLoaderShellEntryInvalid());
                    continue;
                }
                // The duplicate test is ordinal and case-sensitive, and it covers only this
                // module. Ids "open" and "Open" are both kept, and other modules' ids are not
                // checked here.
                if (info.ShellEntries.Any(e => e.Id == entry.Id)) {
                    Skip(info, StringTable.ModuleLoaderShellEntryDuplicatePrefix() + entry.Id + StringTable.ModuleLoaderDuplicateSuffix());
                    continue;
                }
                info.ShellEntries.Add(entry);
            }

            var commands = Collect(info, StringTable.ModuleLoaderCommandsContextLabel(), () => module.GetCommands());
            foreach (var command in commands) {
                // A command needs a non-blank Id and an Execute delegate. The delegate is stored,
                // never invoked here.
                if (command == null || string.IsNullOrWhiteSpace(command.Id) || command.Execute == null) {
                    Skip(info, StringTable.ModuleLoaderCommandInvalid());
                    continue;
                }
                if (info.Commands.Any(c => c.Id == command.Id)) {
                    Skip(info, StringTable.ModuleLoaderCommandDuplicatePrefix() + command.Id + StringTable.ModuleLoaderDuplicateSuffix());
                    continue;
                }
                info.Commands.Add(command);
            }

            var tools = Collect(info, StringTable.ModuleLoaderToolsContextLabel(), () => module.GetTools());
            foreach (var tool in tools) {
                // A name must be non-empty and match safeToolNameRx. For a null tool, the log
                // message gets a null name.
                if (tool == null || string.IsNullOrEmpty(tool.Name) || !safeToolNameRx.IsMatch(tool.Name) || tool.Invoke == null) {
                    Skip(info, StringTable.ModuleLoaderToolPrefix() + (tool != null ? tool.Name : null) + StringTable.ModuleLoaderToolInvalidSuffix());
                    continue;
                }
                // Same-module, case-sensitive duplicate check; the first tool with a given name
                // wins.
                if (info.Tools.Any(t => t.Name == tool.Name)) {
                    Skip(info, StringTable.ModuleLoaderToolPrefix() + tool.Name + StringTable.ModuleLoaderToolDuplicatedSuffix());
                    continue;
                }
                info.Tools.Add(tool);
            }

            // 收集意图处理器（GetIntentHandlers）：形状不合法的处理器被丢弃，绝不让模块加载失败。
            var intentHandlers = Collect(info, StringTable.ModuleLoaderIntentHandlersContextLabel(), () => module.GetIntentHandlers());
            // Handlers get no duplicate check, so several handlers for one IntentId are all kept
            // in the order returned.
            foreach (var handler in intentHandlers) {
                if (handler == null || string.IsNullOrWhiteSpace(handler.IntentId) || handler.ToOpenRequest == null) {
                    Skip(info, StringTable.ModuleLoaderIntentHandlerInvalid());
                    continue;
                }
                info.IntentHandlers.Add(handler);
            }

            try {
                // A failing settings query leaves info.Settings unchanged, and the module still
                // loads.
                info.Settings = module.GetSettingsDefinition();
            } catch (Exception x) {
                AppLog.Error(StringTable.Text80(), StringTable.ModuleLoaderPrefix() + info.Id + StringTable.ModuleLoaderSettingsFailedSuffix(), x);
            }
        }

        private static IEnumerable<T> Collect<T>(ModuleInfo info, string context, Func<IEnumerable<T>> query) {
            try {
                // A null result becomes an empty sequence. Only exceptions thrown while query()
                // itself runs are caught here. The items are enumerated afterwards by the loops in
                // CollectContributions, inside Load's try.
                return query() ?? System.Linq.Enumerable.Empty<T>();
            } catch (Exception x) {
                AppLog.Error(StringTable.Text80(), StringTable.ModuleLoaderPrefix() + info.Id + StringTable.Text26() + context + StringTable.StringEntry603(), x);
                return System.Linq.Enumerable.Empty<T>();
            }
        }

        private static void Skip(ModuleInfo info, string reason) {
            // Logs a warning only; the caller moves on to the next item.
            AppLog.Warn(StringTable.Text80(), StringTable.ModuleLoaderPrefix() + info.Id + StringTable.ModuleLoaderSkipPrefix() + reason + StringTable.Text306());
        }

        private static bool IsSharedAssembly(string simpleName) {
            // A case-insensitive prefix test that ResolveModuleAssembly uses to keep shared names
            // out of the provider-folder pass.
            return simpleName.StartsWith(StringTable.ModuleLoaderContractAssemblyPrefix(), System.StringComparison.OrdinalIgnoreCase)
                || simpleName.StartsWith(StringTable.ModuleLoaderDevExpressAssemblyPrefix(), System.StringComparison.OrdinalIgnoreCase)
                || simpleName.StartsWith(StringTable.ModuleLoaderNewtonsoftJsonAssemblyPrefix(), System.StringComparison.OrdinalIgnoreCase)
                || simpleName.StartsWith(StringTable.ModuleLoaderSharedOnlyAssemblyPrefix(), System.StringComparison.OrdinalIgnoreCase)
                || simpleName.StartsWith(StringTable.ModuleLoaderDiagnosticsAssemblyPrefix(), System.StringComparison.OrdinalIgnoreCase)
                || simpleName.StartsWith(StringTable.ModuleLoaderValidationAssemblyPrefix(), System.StringComparison.OrdinalIgnoreCase);
        }

        private void RegisterResolution(string folder) {
            // Folders are compared ignoring case, so repeated loads from one folder add it once.
            if (!ownAssemblyFolders.Contains(folder, System.StringComparer.OrdinalIgnoreCase)) {
                ownAssemblyFolders.Add(folder);
            }
            if (handlerRegistered) {
                return;
            }
            handlerRegistered = true;
            // Attached on the first registration and never detached by this class, so it serves
            // every later resolution request in the AppDomain.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveModuleAssembly;
        }

        /// <summary>
        /// 按名称解析模块依赖：非共享程序集先在已加载 Provider 文件夹中查找；共享前缀的程序集
        /// 交还默认绑定；其余再在各模块文件夹中查找。两轮都优先请求方所在的文件夹。
        /// </summary>
        private Assembly ResolveModuleAssembly(object sender, ResolveEventArgs e) {
            // Only the simple name is used. The requested version, culture and public key token
            // are ignored, so any file with that name can be returned.
            var name = new AssemblyName(e.Name).Name;
            if (!IsSharedAssembly(name)) {
                // 先在 Provider 文件夹中查找，请求方所在的 Provider 文件夹优先。
                var searchFolders = new List<string>();
                // RequestingAssembly can be null or have an empty Location, for example for an
                // assembly loaded from bytes; then no folder gets priority.
                if (e.RequestingAssembly != null && !string.IsNullOrEmpty(e.RequestingAssembly.Location)) {
                    var requestingFolder = System.IO.Path.GetDirectoryName(e.RequestingAssembly.Location);
                    if (providerFolders.Contains(requestingFolder, System.StringComparer.OrdinalIgnoreCase)) {
                        searchFolders.Add(requestingFolder);
                    }
                }
                // For example, providerFolders [P1, P2] with the requester in P2 gives the search
                // order P2, P1.
                searchFolders.AddRange(providerFolders.Where(folder => !searchFolders.Contains(folder, System.StringComparer.OrdinalIgnoreCase)));
                foreach (var folder in searchFolders) {
                    var candidate = System.IO.Path.Combine(folder, name + StringTable.ModuleLoaderAssemblyExtension());
                    if (System.IO.File.Exists(candidate)) {
                        // The first existing file wins, and LoadFrom loads it without checking
                        // that its identity matches the request.
                        return Assembly.LoadFrom(candidate);
                    }
                }
            }
            // 共享程序集交还默认绑定。
            if (sharedAssemblyPrefixes.Any(prefix => name.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase))) {
                // Null tells the runtime this handler supplies nothing, so default binding or
                // another handler deals with the request.
                return null;
            }
            // 再在各模块文件夹中查找，请求方所在的模块文件夹优先。
            var requestingFolders = new List<string>();
            // Same priority rule as the provider pass, applied to every registered folder.
            // ownAssemblyFolders also holds provider folders, because LoadProvider registers them
            // too, so those are checked again here.
            if (e.RequestingAssembly != null && !string.IsNullOrEmpty(e.RequestingAssembly.Location)) {
                var requestingFolder = System.IO.Path.GetDirectoryName(e.RequestingAssembly.Location);
                if (ownAssemblyFolders.Contains(requestingFolder, System.StringComparer.OrdinalIgnoreCase)) {
                    requestingFolders.Add(requestingFolder);
                }
            }
            // For example, folders [A, B] with the requester in B are searched B, then A.
            requestingFolders.AddRange(ownAssemblyFolders.Where(folder => !requestingFolders.Contains(folder, System.StringComparer.OrdinalIgnoreCase)));
            foreach (var folder in requestingFolders) {
                var candidate = System.IO.Path.Combine(folder, name + StringTable.ModuleLoaderAssemblyExtension());
                if (System.IO.File.Exists(candidate)) {
                    return Assembly.LoadFrom(candidate);
                }
            }
            // No registered folder holds the file, so null lets the load fail as usual.
            return null;
        }
    }
}
