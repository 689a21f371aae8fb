using System;
using System.Globalization;
using System.Text;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>The texts of the message report and of the result grid: statement lines, errors, column captions.</summary>
    public static class MessageFormat
    {
        public const string Tab = "\t";

        /// <summary>Copy modes named by string (see <see cref="ResultGrid.BuildCopyText(string)"/>).</summary>
        public const string CopyAsRows = "rows";
        public const string CopyViaScript = "script";

        /// <summary>The labels drawn as a column's type icon.</summary>
        public const string TypeIconNumber = "123";
        public const string TypeIconDateTime = "date";
        public const string TypeIconBoolean = "bit";
        public const string TypeIconBinary = "bin";
        public const string TypeIconText = "abc";

        /// <summary>"Statement 2: 3 rows (12 ms)".</summary>
        public static string FormatStatement(ScriptBatch batch, int number, int baseLine, string result, TimeSpan elapsed)
        {
            return "Statement " + number.ToString(CultureInfo.InvariantCulture) + ": " + result + " (" + QueryStatus.FormatShort(elapsed) + ")";
        }

        /// <summary>What a statement returned: its rows, or the rows it changed, or that it ran.</summary>
        public static string FormatResult(int resultSets, long rows, int recordsAffected)
        {
            if (resultSets > 0)
            {
                string text = rows.ToString(CultureInfo.InvariantCulture) + (rows == 1 ? " row" : " rows");
                if (resultSets > 1)
                    text += " in " + resultSets.ToString(CultureInfo.InvariantCulture) + " result sets";
                return text;
            }
            if (recordsAffected >= 0)
                return recordsAffected.ToString(CultureInfo.InvariantCulture) + (recordsAffected == 1 ? " row affected" : " rows affected");
            return "done";
        }

        /// <summary>The 1-based line of a 1-based character position in the statement text.</summary>
        public static int LineOfPosition(string sql, int position)
        {
            if (string.IsNullOrEmpty(sql) || position <= 0) return 0;
            int line = 1;
            for (int i = 0; i < position - 1 && i < sql.Length; i++)
                if (sql[i] == '\n') line++;
            return line;
        }

        /// <summary>The 0-based script line of a 1-based line in the statement; -1 when the line is unknown (0).</summary>
        public static int ScriptLineOf(ScriptBatch batch, int statementLine, int baseLine)
        {
            if (batch == null || statementLine <= 0) return -1;
            return batch.FirstLine + baseLine + statementLine - 1;
        }

        /// <summary>"Error 1064 (line 3): message" from the provider's description; the exception text without one.</summary>
        public static string FormatError(ProviderError error, int line, string fallback)
        {
            var sb = new StringBuilder("Error");
            if (error != null && !string.IsNullOrEmpty(error.Code))
                sb.Append(' ').Append(error.Code);
            if (line > 0)
                sb.Append(" (line ").Append(line.ToString(CultureInfo.InvariantCulture)).Append(')');
            sb.Append(": ").Append(error != null && !string.IsNullOrEmpty(error.Message) ? error.Message : fallback);
            return sb.ToString();
        }

        /// <summary>
        /// A hint for a syntax error on a line that holds a second statement with no ';' before it (or a ';' that
        /// Oracle does not take inside a statement); empty otherwise.
        /// </summary>
        public static string SemicolonHint(ConnectionType type, string message, string errorLine)
        {
            if (string.IsNullOrEmpty(message) || errorLine == null) return string.Empty;
            string m = message.ToLowerInvariant();
            if (type == ConnectionType.Oracle && (m.Contains("ora-00911") || m.Contains("ora-00933")) && errorLine.Contains(";"))
                return " (hint: end the statement with a ';' on its own and run it alone)";
            if (m.Contains("syntax") && !errorLine.TrimEnd().EndsWith(";", StringComparison.Ordinal) && errorLine.Trim().Length > 0)
                return " (hint: is a ';' missing at the end of the previous statement?)";
            return string.Empty;
        }

        /// <summary>"customer_id" → "Customer Id": words split at '_' and case changes, each capitalised.</summary>
        public static string FriendlyName(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName)) return fieldName;
            var sb = new StringBuilder();
            char previous = ' ';
            foreach (char c in fieldName)
            {
                if (c == '_' || c == ' ')
                {
                    if (sb.Length > 0 && sb[sb.Length - 1] != ' ') sb.Append(' ');
                    previous = ' ';
                    continue;
                }
                bool wordStart = previous == ' ' || (char.IsUpper(c) && char.IsLower(previous)) || (char.IsDigit(c) != char.IsDigit(previous) && char.IsLetterOrDigit(previous));
                if (wordStart && sb.Length > 0 && sb[sb.Length - 1] != ' ') sb.Append(' ');
                sb.Append(wordStart ? char.ToUpperInvariant(c) : c);
                previous = c;
            }
            return sb.ToString().Trim();
        }
    }
}
