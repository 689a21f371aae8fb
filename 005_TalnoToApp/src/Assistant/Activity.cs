using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Mcp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TalnoTo.App.Assistant
{
    /// <summary>One row for the Activity tab. Connection is "-" when the call did not name one.</summary>
    public sealed class ActivityEntry
    {
        public DateTime Time { get; set; } = DateTime.Now;
        public string Tool { get; set; } = "-";
        public string Kind { get; set; } = "-";
        public string Connection { get; set; } = "-";
        public string Outcome { get; set; } = "ok";
        public string Approval { get; set; } = "-";
        public long DurationMs { get; set; }
        public string Detail { get; set; }
    }

    /// <summary>One line read back out of an activity file, tagged with where it came from.</summary>
    public sealed class ActivityLine
    {
        public DateTime Time { get; set; }
        public string Source { get; set; }
        public string Tool { get; set; }
        public string Kind { get; set; }
        public string Connection { get; set; }
        public string Outcome { get; set; }
        public string Approval { get; set; }
        public string Duration { get; set; }
        public string Detail { get; set; }

        /// <summary>The whole line as one text.</summary>
        public string Text => Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "  " +
                              Source + " / " + Tool + " / " + Kind + " / " + Connection + " / " +
                              Outcome + " / " + Approval + " / " + Duration +
                              (string.IsNullOrEmpty(Detail) ? string.Empty : " / " + Detail);
    }

    /// <summary>Writes every tool call into a monthly activity-YYYY-MM.tsv inside the project
    /// its connection belongs to, or into the app's own folder otherwise.</summary>
    public sealed class ActivityLog
    {
        public const int MaxDetail = 2000;
        private static readonly object FileLock = new object();
        public const string FilePrefix = "activity-";

        public const string AppSource = "App";

        private readonly HostServiceHub Hub;

        public ActivityLog(HostServiceHub hub)
        {
            Hub = hub;
        }

        /// <summary>Writes one line. Never throws: an unwritable folder must not fail the call.</summary>
        public void Write(ActivityEntry entry, ConnectionRef connection)
        {
            try
            {
                var folder = FolderOf(connection);
                if (folder == null) return;
                Directory.CreateDirectory(folder);

                var path = Path.Combine(folder, FilePrefix + entry.Time.ToString("yyyy-MM", CultureInfo.InvariantCulture) + ".tsv");
                var line = Format(entry);
                lock (FileLock)
                    File.AppendAllText(path, line + Environment.NewLine, new UTF8Encoding(false));
            }
            catch (Exception ex)
            {
                AppLog.Warn("Activity", "Failed writing activity line: " + ex.Message);
            }
        }

        /// <summary>Writes the line for one recorded call, resolving its connection from the
        /// connection id in the call's notes.</summary>
        public void WriteRecord(McpCallRecord record)
        {
            try
            {
                var notes = record.Notes;
                var entry = new ActivityEntry
                {
                    Time = DateTime.Now,
                    Tool = notes.TryGetValue(McpAuditKey.Tool, out var tool) ? tool : record.Tool,
                    Kind = notes.TryGetValue(McpAuditKey.Kind, out var kind) ? kind : record.Kind.ToString().ToLowerInvariant(),
                    Connection = notes.TryGetValue(McpAuditKey.Connection, out var conn) ? conn : "-",
                    Outcome = notes.TryGetValue(McpAuditKey.Outcome, out var outcome) ? outcome : record.Outcome,
                    Approval = notes.TryGetValue(McpAuditKey.Approval, out var approval) ? approval : "-",
                    DurationMs = record.Milliseconds,
                    Detail = notes.TryGetValue(McpAuditKey.Detail, out var detail) ? detail : null,
                };

                ConnectionRef connection = null;
                if (notes.TryGetValue(McpAuditKey.ConnectionId, out var conId)
                    && Guid.TryParse(conId, out var id))
                {
                    connection = new Modules.ProjectsAdapter(Hub).Find(id);
                }

                Write(entry, connection);
            }
            catch (Exception ex)
            {
                AppLog.Warn("Activity", "Failed writing activity line: " + ex.Message);
            }
        }

        public static string Format(ActivityEntry entry) => string.Join("\t",
            entry.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            Clean(entry.Tool),
            Clean(entry.Kind),
            Clean(entry.Connection),
            Clean(entry.Outcome),
            Clean(entry.Approval),
            entry.DurationMs.ToString(CultureInfo.InvariantCulture) + "ms",
            Detail(entry.Detail));

        /// <summary>Scrubbed, and with no tab or line break - a TSV line that disagrees with its
        /// own column count is silently wrong the moment anything reads it.</summary>
        private static string Clean(string value)
        {
            var text = Regex.Replace(AppLog.Scrub(value ?? string.Empty), @"[\t\r\n]+", " ").Trim();
            return text.Length == 0 ? "-" : text;
        }

        /// <summary>Single-line, scrubbed, and cut to <see cref="MaxDetail"/>.</summary>
        public static string Detail(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;
            var oneLine = Regex.Replace(AppLog.Scrub(text), @"[\t\r\n]+", " ").Trim();
            return oneLine.Length <= MaxDetail
                ? oneLine
                : oneLine.Substring(0, MaxDetail) + "...[truncated]";
        }

        public string FolderOf(ConnectionRef connection)
        {
            if (connection != null)
            {
                var project = Hub.Projects == null
                    ? null
                    : Hub.Projects.Projects.FirstOrDefault(p => p.IsAvailable && p.Info != null && p.Info.Id == connection.ProjectId);
                if (project != null && !string.IsNullOrEmpty(project.Folder))
                    return Path.Combine(project.Folder, History.ArchiveParts.ActivityFolder);
            }

            return AppFolder();
        }

        /// <summary>The folder for every call that never resolved to a project; null when the
        /// app has no data folder.</summary>
        public string AppFolder()
        {
            return string.IsNullOrEmpty(Hub.AppDataFolder)
                ? null
                : Path.Combine(Hub.AppDataFolder, History.ArchiveParts.ActivityFolder);
        }

        /// <summary>Every folder the Activity tab should read, each paired with its name: every
        /// open project, then the shared fallback.</summary>
        public IReadOnlyList<KeyValuePair<string, string>> Sources()
        {
            var sources = new List<KeyValuePair<string, string>>();
            if (Hub.Projects != null)
            {
                foreach (var p in Hub.Projects.Projects.Where(b => b.IsAvailable && b.Info != null && !string.IsNullOrEmpty(b.Folder)))
                    sources.Add(new KeyValuePair<string, string>(p.Info.Name, Path.Combine(p.Folder, History.ArchiveParts.ActivityFolder)));
            }

            var shared = AppFolder();
            if (shared != null) sources.Add(new KeyValuePair<string, string>("(no project)", shared));
            return sources;
        }

        /// <summary>Deletes activity files whose month lies <paramref name="months"/> or more
        /// months before <paramref name="now"/>. The month is read off the file name.</summary>
        public int Cleanup(int months, DateTime now)
        {
            var deleted = 0;
            foreach (var source in Sources())
            {
                try
                {
                    if (!Directory.Exists(source.Value)) continue;
                    foreach (var file in Directory.GetFiles(source.Value, FilePrefix + "*"))
                    {
                        if (!ParseMonth(file, out var month)) continue;
                        if ((now.Year - month.Year) * 12 + now.Month - month.Month < months) continue;
                        File.Delete(file);
                        deleted++;
                    }
                }
                catch (Exception ex)
                {
                    AppLog.Warn("Activity", "Failed cleaning activity folder " + source.Key + ": " + ex.Message);
                }
            }

            return deleted;
        }

        public int RetentionMonths()
        {
            try
            {
                var months = AssistantSettings.ServiceFor(Hub).Get<int>(AssistantSettings.ActivityRetentionMonths, null);
                return months <= 0 ? 12 : months;
            }
            catch (Exception)
            {
                return 12;
            }
        }

        /// <summary>The month a monthly file is about; false for files whose name is not
        /// "activity-YYYY-MM".</summary>
        private static bool ParseMonth(string file, out DateTime month)
        {
            return DateTime.TryParseExact(Path.GetFileNameWithoutExtension(file).Substring(FilePrefix.Length),
                "yyyy-MM", CultureInfo.InvariantCulture, DateTimeStyles.None, out month);
        }

        /// <summary>Lines from every folder for this month and the last, newest first, at most
        /// <paramref name="max"/>. Unreadable files are skipped.</summary>
        public List<ActivityLine> Read(IEnumerable<KeyValuePair<string, string>> sources, DateTime now, int max = 2000)
        {
            var lines = new List<ActivityLine>();
            foreach (var source in sources)
            {
                // Only this month's file and last month's are read.
                foreach (var month in new[] { now, now.AddMonths(-1) })
                {
                    var path = Path.Combine(source.Value, FilePrefix + month.ToString("yyyy-MM", CultureInfo.InvariantCulture) + ".tsv");
                    if (!File.Exists(path)) continue;
                    try
                    {
                        string[] raw;
                        lock (FileLock)
                            raw = File.ReadAllLines(path, Encoding.UTF8);

                        foreach (var text in Enumerable.Reverse(raw))
                        {
                            var line = Parse(text, source.Key);
                            if (line != null) lines.Add(line);
                        }
                    }
                    catch (Exception ex)
                    {
                        AppLog.Warn("Activity", "Failed reading activity file: " + ex.Message);
                    }
                }
            }

            return lines.OrderByDescending(l => l.Time).Take(max).ToList();
        }

        /// <summary>null on a line that is not one - the column that matters is the first.</summary>
        public static ActivityLine Parse(string text, string source)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            var cells = text.Split('\t');
            return cells.Length < 7 || !DateTime.TryParseExact(cells[0], "yyyy-MM-dd HH:mm:ss",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var time)
                ? null
                : new ActivityLine
                {
                    Time = time,
                    Source = source,
                    Tool = cells[1],
                    Kind = cells[2],
                    Connection = cells[3],
                    Outcome = cells[4],
                    Approval = cells[5],
                    Duration = cells[6],
                    Detail = cells.Length > 7 ? cells[7] : string.Empty,
                };
        }
    }
}

namespace App.Ui
{
    /// <summary>Writes and reads the audit notes kept for one tool call.</summary>
    internal static class ActivityNotes
    {
        /// <summary>The note keys a tool call writes; the activity log reads them back.</summary>
        public const string NoteOutcome = McpAuditKey.Outcome;
        public const string NoteScript = McpAuditKey.Detail;
        public const string NoteDecision = McpAuditKey.Approval;

        /// <summary>The outcome of a call whose tool refused to prepare its change.</summary>
        public const string DecisionPreparationRefused = "blocked";

        /// <summary>The decision of a call an earlier approval in the conversation covered.</summary>
        public const string DecisionSessionGrant = "approved earlier";

        /// <summary>The outcome of a call the user did not approve.</summary>
        public const string OutcomeDeclined = "declined";

        /// <summary>Stamps the connection's id and display name onto the notes; does nothing
        /// without notes or a connection.</summary>
        public static void WriteConnectionNotes(IDictionary<string, string> notes, ConnectionRef connection)
        {
            if (notes == null || connection == null) return;
            notes[McpAuditKey.ConnectionId] = connection.ConnectionId.ToString();
            notes[McpAuditKey.Connection] = connection.ConnectionName + " (" + connection.Environment + ")";
        }

        /// <summary>The script of a tool call: the text from the context when there is one, else
        /// what the tool's own script builder returns, else the call's arguments as JSON without
        /// "onToken". Never throws - audit note capture must not fail a call.</summary>
        public static string DescribeToolCall(HostTool hostTool, ToolCall call, string fromContext)
        {
            try
            {
                if (fromContext != null) return McpAuditKey.SqlPrefix + fromContext;
                if (hostTool.Tool.ScriptOf != null)
                {
                    var declared = hostTool.Tool.ScriptOf(call);
                    if (!string.IsNullOrWhiteSpace(declared)) return declared;
                }

                IDictionary<string, object> arguments = call.Arguments;
                if (arguments == null || arguments.Count == 0) return null;

                var copy = new Dictionary<string, object>();
                foreach (var kvp in arguments)
                {
                    if (string.Equals(kvp.Key, "onToken", StringComparison.OrdinalIgnoreCase)) continue;
                    copy[kvp.Key] = kvp.Value;
                }

                return copy.Count == 0 ? null : JsonConvert.SerializeObject(copy);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
