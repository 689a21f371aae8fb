/*
 * Defines the saved-session model and a static store that reads and writes it as a JSON file and
 * picks the monitor the main window starts on. Load returns null for a missing, unreadable, empty
 * or newer-schema file, so callers treat null as having no saved session. Save logs its failures
 * and does not rethrow them. Place combines a loaded session with the monitors from
 * CurrentMonitors, preferring the saved device name and falling back to the primary display.
 */
using System.Collections.Generic;

namespace TalnoTo.App.Shell
{
    /// <summary>One saved tab. Kind names the view.
    /// ModuleId + ConnectionId identify a module tab's database.</summary>
    public class SessionTab
    {
        public string Id { get; set; }
        public string Kind { get; set; }
        public string ModuleId { get; set; }
        public System.Guid? ConnectionId { get; set; }

        /// <summary>True for tabs that Claude asked the app to open.</summary>
        public bool OpenedByClaude { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, so a tab built in code has a map ready to fill.
        /// </summary>
        public Dictionary<string, string> Arguments { get; set; }
            = new Dictionary<string, string>();

        public string State { get; set; }
    }

    /// <summary>
    /// Session snapshot: start monitor, open tabs and layout.
    /// </summary>
    public class SessionData
    {
        /// <summary>
        /// Load ignores files whose SchemaVersion is above this value; equal or lower versions are
        /// read as they are.
        /// </summary>
        public const int CurrentSchemaVersion = 2;

        /// <summary>
        /// Defaulting to the current version stamps each snapshot built in code before it is saved.
        /// </summary>
        public int SchemaVersion { get; set; } = CurrentSchemaVersion;
        public string Monitor { get; set; }        // DeviceName of the start monitor
        public string ActiveTabId { get; set; }
        public List<SessionTab> Tabs { get; set; } = new List<SessionTab>();

        public string LayoutXml { get; set; }
    }

    /// <summary>One discovered display, WinForms-only (System.Windows.Forms.Screen).</summary>
    public sealed class MonitorInfo
    {
        public string DeviceName { get; set; }
        public System.Drawing.Rectangle WorkingArea { get; set; }
        public bool IsPrimary { get; set; }
    }

    /// <summary>
    /// A resolved window start placement: always maximize, on
    /// the saved monitor when it still exists, otherwise the primary.
    /// </summary>
    public sealed class WindowPlacement
    {
        /// <summary>
        /// Fixed value: every placement starts maximized, whatever the session held.
        /// </summary>
        public System.Windows.Forms.FormWindowState State
            => System.Windows.Forms.FormWindowState.Maximized;
        public MonitorInfo Monitor { get; set; }
    }

    public static class SessionStore
    {
        public static SessionData Load(string file)
        {
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file))
            {
                return null;
            }
            try
            {
                SessionData data = TalnoTo.CommonCode.JsonFile.Read<SessionData>(file);
                // A file written with a later schema is dropped as a whole rather than read with
                // fields this version does not know.
                if (data == null || data.SchemaVersion > SessionData.CurrentSchemaVersion)
                {
                    return null;
                }
                // Tabs can come back null from the file; replacing it with an empty list lets
                // callers loop over it without a null check.
                if (data.Tabs == null)
                {
                    data.Tabs = new List<SessionTab>();
                }
                return data;
            }
            catch (System.Exception ex)
            {
                // Read errors are logged as warnings and reported as no session, so a bad file
                // does not stop startup.
                AppLog.Warn(LogCategory.Startup, Messages.SessionLoadFailed + ex.Message);
                return null;
            }
        }

        public static void Save(string file, SessionData data)
        {
            if (string.IsNullOrEmpty(file))
            {
                return;
            }
            try
            {
                // The target folder is created first, so saving works when it does not exist yet.
                // Any failure here or in the write is logged and not rethrown, and the caller gets
                // no signal.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                TalnoTo.CommonCode.JsonFile.Write(file, data);
            }
            catch (System.Exception ex)
            {
                AppLog.Error(LogCategory.Startup, Messages.SessionSaveFailed, ex);
            }
        }

        public static List<MonitorInfo> CurrentMonitors()
        {
            // Takes a snapshot of each screen's device name, working area and primary flag at the
            // moment of the call.
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Windows.Forms.Screen.AllScreens, screen => new MonitorInfo
            {
                DeviceName = screen.DeviceName,
                WorkingArea = screen.WorkingArea,
                IsPrimary = screen.Primary
            }));
        }

        /// <summary>Monitors/RDP sessions change between runs; the saved
        /// monitor is restored only if it still exists.</summary>
        public static WindowPlacement Place(SessionData session,
                                            System.Collections.Generic.IEnumerable<MonitorInfo> monitors)
        {
            // A null monitor list is treated as empty.
            var list = System.Linq.Enumerable.ToList(monitors ?? System.Linq.Enumerable.Empty<MonitorInfo>());
            MonitorInfo monitor = null;
            if (session != null && !string.IsNullOrEmpty(session.Monitor))
            {
                // Device names are compared ignoring case.
                monitor = System.Linq.Enumerable.FirstOrDefault(list, m => string.Equals(m.DeviceName, session.Monitor, System.StringComparison.OrdinalIgnoreCase));
            }
            if (monitor == null)
            {
                // Falls back to the primary display, then to the first listed one; with no
                // monitors at all, Monitor stays null. Example: if the saved monitor is gone and
                // only one non-primary screen is listed, that screen is used.
                monitor = System.Linq.Enumerable.FirstOrDefault(list, m => m.IsPrimary)
                          ?? System.Linq.Enumerable.FirstOrDefault(list);
            }
            return new WindowPlacement
            {
                Monitor = monitor
            };
        }
    }
}
