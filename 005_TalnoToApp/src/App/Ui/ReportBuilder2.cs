/*
 * Gathers a snapshot of the running environment for a report. CreateContext fills a ReportContext
 * field by field and sends each risky lookup through Safe, so a failing probe leaves that field at
 * its fallback instead of stopping the whole build. Engine kinds and loaded modules are read from
 * AppHost's project and module managers. CollectSensitiveTexts lists machine, user, path and
 * project strings. ReadRecentLogLines returns the tail of today's log file on its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.App;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.App.Reporting;
using TalnoTo.Models;

namespace App.Ui
{
    /// <summary>현재 환경 컨텍스트 수집기. 수집 실패 시 해당 필드는 기본값으로 둔다.</summary>
    internal static class ReportBuilder2
    {
        /// <summary>
        /// Fields are filled in the order shown; when includeModules is false the module list is an
        /// empty list rather than null.
        /// </summary>
        public static ReportContext CreateContext(bool includeModules)
        {
            ReportContext ctx = new ReportContext
            {
                ProductCode = StringTable.Text339(),
                AppVersion = GetAppVersion()
            };
            // The build id is the module's version id, formatted with a format string from the
            // string table; it is null if that fails.
            ctx.BuildId = Safe(() => typeof(ReportBuilder2).Module.ModuleVersionId.ToString(StringTable.CachedString854()));
            ctx.InstallId = GetInstallId();
            ctx.Windows = SafeWindows();
            ctx.Framework = Safe(() => RuntimeInformation.FrameworkDescription);
            // The probe returns 100 when no window is found and Safe also falls back to 100, so no
            // open window and a failed lookup give the same value.
            ctx.Dpi = Safe(SafeDpi, 100);
            // Falls back to one monitor if listing the screens throws.
            ctx.Monitors = Safe(() => Screen.AllScreens.Length, 1);
            ctx.Locale = Safe(() => CultureInfo.CurrentUICulture.Name);
            ctx.EngineKinds = GetEngineKinds();
            ctx.Modules = includeModules ? GetModules() : new List<ReportModule>();
            ctx.SensitiveTexts = CollectSensitiveTexts();
            return ctx;
        }

        public static string GetAppVersion()
        {
            // Uses the file version of the assembly on disk; if the lookup fails or the version is
            // null, a fixed string from the table is used instead.
            return Safe(() => FileVersionInfo.GetVersionInfo(typeof(ReportBuilder2).Assembly.Location).FileVersion)
                   ?? StringTable.CachedString866();
        }

        public static string GetInstallId()
        {
            // If the profile root cannot be resolved, null is passed on to InstallId.GetOrCreate.
            return InstallId.GetOrCreate(Safe(() => TalnoTo.CommonCode.ProfilePaths.ResolveRoot()));
        }

        /// <summary>오늘 로그 파일의 마지막 라인들 반환.</summary>
        public static IList<string> ReadRecentLogLines(int maxLines)
        {
            try
            {
                string path = AppLog.TodayFile;
                // A missing path or file gives an empty list, and so does any read error through
                // the catch below.
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return new List<string>();
                List<string> lines = new List<string>();
                // ReadWrite sharing lets the file be read while the logger still has it open for
                // writing.
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read,
                           FileShare.ReadWrite))
                using (StreamReader sr = new StreamReader(fs))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        lines.Add(line);
                        // The buffer is trimmed only after it passes four times maxLines, and then
                        // back down to twice maxLines, so memory stays bounded without a removal
                        // on every line; with maxLines 10 it grows to 41 lines, then drops to 20.
                        if (lines.Count > maxLines * 4)
                            lines.RemoveRange(0, lines.Count - maxLines * 2);
                    }
                }
                // The result holds up to twice maxLines lines, the newest ones; with maxLines 0
                // the buffer is emptied after every line and nothing is returned.
                return lines.Count > maxLines * 2
                    ? lines.Skip(lines.Count - maxLines * 2).ToList()
                    : lines;
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        private static string SafeWindows()
        {
            try
            {
                Version v = Environment.OSVersion.Version;
                // Build 22000 and above picks one label and anything lower picks the other; major,
                // minor and build are appended after it.
                return (v.Build >= 22000 ? StringTable.CachedString925() : StringTable.CachedString924())
                       + StringTable.Text26() + v.Major + StringTable.Text306() + v.Minor + StringTable.Text306() + v.Build;
            }
            catch (Exception) { return null; }
        }

        private static int SafeDpi()
        {
            // Only a form whose handle has been created gives a usable DeviceDpi, so the first
            // such open form is used.
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated);
            // Treats 96 DPI as 100 percent: 144 DPI gives 150 and 120 gives 125.
            if (form != null) return (int)Math.Round(form.DeviceDpi * 100.0 / 96.0);
            return 100;
        }

        // engine 종류 집계만 — 연결 본문이나 비밀번호는 절대 수집 안 함.
        private static IList<string> GetEngineKinds()
        {
            List<string> kinds = new List<string>();
            try
            {
                // Null projects and null infos are skipped, and a null connection list counts as
                // empty; an exception keeps the kinds gathered so far.
                if (AppHost.Projects != null)
                    foreach (LoadedProject project in
                             AppHost.Projects.Projects
                                 .Where(p => p != null && p.Info != null))
                        foreach (ConnectionInfo conn in project.Info.Connections
                                     ?? new List<ConnectionInfo>())
                            kinds.Add(GetConnectionKindName(conn.Type));
            }
            catch (Exception) { }
            // Distinct keeps one entry per kind, so three Oracle connections report Oracle once.
            return kinds.Distinct().ToList();
        }

        internal static string GetConnectionKindName(ConnectionType type)
        {
            // 엔진 종류 명칭은 enum 상수 — Oracle/SQLite/PostgreSQL/MySQL/MSSQL/MariaDB
            switch (type)
            {
                case ConnectionType.Oracle: return StringTable.CachedString888();
                case ConnectionType.Sqlite: return StringTable.StringEntry490();
                case ConnectionType.Postgre: return StringTable.CachedString889();
                case ConnectionType.MySql: return StringTable.CachedString890();
                case ConnectionType.MsSql: return StringTable.CachedString891();
                case ConnectionType.MariaDb: return StringTable.StringEntry496();
                // Any type not listed maps to null.
                default: return null;
            }
        }

        // 로드된 모듈 id/version.
        private static IList<ReportModule> GetModules()
        {
            List<ReportModule> mods = new List<ReportModule>();
            try
            {
                // Only modules that are loaded and have a manifest are listed, each with its id
                // and manifest version.
                if (AppHost.ModuleManager != null)
                    foreach (ModuleInfo info in AppHost.ModuleManager.Modules.Where(m => m != null && m.IsLoaded && m.Manifest != null))
                        mods.Add(new ReportModule { Id = info.Id, Version = info.Manifest.Version });
            }
            catch (Exception) { }
            return mods;
        }

        // 민감값 코퍼스 — 머신·사용자명/프로필 경로/프로젝트 폴더·이름/연결 이름·DB명.
        internal static IList<string> CollectSensitiveTexts()
        {
            List<string> texts = new List<string>();
            // Null, empty and whitespace-only values are dropped; duplicates are kept.
            Action<string> add = s => { if (!string.IsNullOrWhiteSpace(s)) texts.Add(s); };
            add(Safe(() => Environment.MachineName));
            add(Safe(() => Environment.UserName));
            add(Safe(() => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)));
            add(Safe(() => TalnoTo.CommonCode.ProfilePaths.ResolveRoot()));
            // A failure while walking the projects keeps the entries added before it, including
            // the environment values above.
            try
            {
                if (AppHost.Projects != null)
                    foreach (LoadedProject project in AppHost.Projects.Projects.Where(p => p != null))
                    {
                        add(project.Folder);
                        if (project.Info != null)
                        {
                            add(project.Info.Name);
                            foreach (ConnectionInfo conn in project.Info.Connections
                                         ?? new List<ConnectionInfo>())
                            {
                                add(conn.Name);
                                add(conn.Database);
                            }
                        }
                    }
            }
            catch (Exception) { }
            return texts;
        }

        private static T Safe<T>(Func<T> func, T fallback = default(T))
        {
            // Any exception is swallowed; the fallback defaults to null for reference types and
            // zero for numbers.
            try { return func(); }
            catch (Exception) { return fallback; }
        }
    }
}
