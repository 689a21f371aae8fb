using TalnoTo.Mcp;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using App.Strings;

namespace TalnoTo.App.Assistant
{
    /// <summary>A line of the activity log: one assistant action, built from a log line
    /// (<see cref="ActivityLine"/>).</summary>
    public sealed class ActivityRow
    {
        /// <summary>Header line of the export.</summary>
        internal const string ExportHeader = "Time\tSource\tTool\tKind\tConnection\tOutcome\tApproval\tDuration (ms)\tSQL";

        /// <summary>The raw line.</summary>
        private ActivityLine m_line;

        /// <summary>Builds a row from a (valid) log line.</summary>
        /// <param name="line">The line, previously validated.</param>
        public ActivityRow(ActivityLine line)
        {
            this.m_line = line;

            this.Time = line.Time;
            this.Source = line.Source;
            this.ToolFull = line.Tool;
            this.Tool = ShortTool(line.Tool);
            this.Kind = line.Kind;
            this.Connection = line.Connection;
            this.Outcome = line.Outcome;
            this.Approval = line.Approval;

            long milliseconds;
            this.DurationMs = long.TryParse(Regex.Match(line.Duration ?? string.Empty, StringTable.rp()).Value, out milliseconds) ? milliseconds : 0;
            this.FullSql = line.Detail ?? string.Empty;
            this.Sql = this.FullSql.Length > 160 ? this.FullSql.Substring(0, 160) + StringTable.StringEntry647() : this.FullSql;
            this.Project = line.Source == StringTable.qi() ? StringTable.CachedString1047() : line.Source;

            this.m_filter = line.Text + StringTable.Text26() + this.Tool;
        }

        /// <summary>The raw line.</summary>
        internal ActivityLine GetLine() { return this.m_line; }

        /// <summary>When it happened.</summary>
        public DateTime Time { get; private set; }

        /// <summary>The source of the action.</summary>
        public string Source { get; private set; }

        /// <summary>Short tool name.</summary>
        public string Tool { get; private set; }

        /// <summary>Original tool name.</summary>
        public string ToolFull { get; private set; }

        /// <summary>Kind of tool.</summary>
        public string Kind { get; private set; }

        /// <summary>Connection alias.</summary>
        public string Connection { get; private set; }

        /// <summary>Outcome of the action.</summary>
        public string Outcome { get; private set; }

        /// <summary>Approval state of the action.</summary>
        public string Approval { get; private set; }

        /// <summary>Duration in milliseconds.</summary>
        public long DurationMs { get; private set; }

        /// <summary>SQL shortened for the grid.</summary>
        public string Sql { get; private set; }

        /// <summary>SQL in full (details panel and export).</summary>
        public string FullSql { get; private set; }

        /// <summary>Project of the action: its source, or a placeholder text for one particular source.</summary>
        public string Project { get; private set; }

        /// <summary>Pre-calculated filter text (avoids recomputing it on every filter).</summary>
        private string m_filter;

        /// <summary>Pre-calculated filter text.</summary>
        internal string GetSearchText() { return this.m_filter; }

        /// <summary>Identifier for preserving the selection between reloads: time + tool + approval + SQL.</summary>
        internal string GetIdentityKey()
        {
            return this.Time.Ticks + StringTable.Text276() + this.ToolFull + StringTable.Text276() + this.Approval + StringTable.Text276() + this.FullSql.GetHashCode();
        }

        /// <summary>Short tool name for the grid.</summary>
        /// <param name="tool">Original tool name.</param>
        public static string ShortTool(string tool)
        {
            if (string.IsNullOrEmpty(tool))
                return StringTable.CachedString1047();

            if (tool.StartsWith(StringTable.rQ(), StringComparison.Ordinal) && tool.EndsWith(StringTable.Text124(), StringComparison.Ordinal))
                return StringTable.rq() + ShortTool(tool.Substring(StringTable.rQ().Length, tool.Length - StringTable.rQ().Length - 1));

            return Regex.Replace(tool, StringTable.rR(), string.Empty, RegexOptions.IgnoreCase);
        }

        /// <summary>True when the outcome or the approval is one of the flagged values.</summary>
        internal bool NeedsAttention()
        {
            var o = (Outcome ?? string.Empty).ToLowerInvariant();
            var a = (Approval ?? string.Empty).ToLowerInvariant();
            return o == StringTable.rr() || o == StringTable.rS() || o == StringTable.rs() || o == StringTable.rT() || a == StringTable.rt() || a == StringTable.rU() || a == StringTable.ru();
        }

        /// <summary>Text of the details panel (a summary + the full SQL).</summary>
        public string DetailsText()
        {
            var s = new System.Text.StringBuilder();
            s.AppendLine(StringTable.Text37() + this.Time.ToString(StringTable.Text38()));
            s.AppendLine(StringTable.rV() + this.Source);
            s.AppendLine(StringTable.MJ() + this.Project);
            s.AppendLine(StringTable.rv() + this.ToolFull);
            s.AppendLine(StringTable.rW() + this.Kind);
            s.AppendLine(StringTable.rw() + this.Connection);
            s.AppendLine(StringTable.rX() + this.Outcome);
            s.AppendLine(StringTable.rx() + this.Approval);
            s.AppendLine(StringTable.rY() + this.DurationMs.ToString() + StringTable.qH());
            s.AppendLine(StringTable.ry());
            s.Append(this.FullSql);
            return s.ToString();
        }

        /// <summary>One line of the export.</summary>
        internal string ToExportLine()
        {
            var c = new[] { this.Time.ToString(StringTable.Text38()), this.Source, this.ToolFull, this.Kind, this.Connection, this.Outcome, this.Approval, this.DurationMs.ToString(), this.FullSql };
            return string.Join(StringTable.qg(), c.Select(ActivityRow.Clean));
        }

        /// <summary>Cleans a value for the export line.</summary>
        /// <param name="s">Original text.</param>
        private static string Clean(string s)
        {
            return Regex.Replace(s ?? string.Empty, StringTable.qh(), StringTable.Text26());
        }

    }
}
