using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.CommonCode
{
    /// <summary>Small text helpers for SQL scripts.</summary>
    public static class SqlText
    {
        /// <summary>
        /// The batches of a script. A line holding only the separator ("GO", "/"; any case, an
        /// optional repeat count after it) ends a batch. No separator: the script is one batch.
        /// Blank batches are left out.
        /// </summary>
        public static IEnumerable<string> SplitBatches(string sql, string separator)
        {
            List<string> lines = new List<string>();
            foreach (string line in (sql ?? string.Empty).Split('\n'))
            {
                if (!IsSeparatorLine(line.Trim(), separator))
                {
                    lines.Add(line);
                    continue;
                }
                string batch = string.Join("\n", lines);
                if (batch.Trim().Length > 0)
                    yield return batch;
                lines.Clear();
            }
            string last = string.Join("\n", lines);
            if (last.Trim().Length > 0)
                yield return last;
        }

        private static bool IsSeparatorLine(string line, string separator)
        {
            if (string.IsNullOrEmpty(separator) || !line.StartsWith(separator, StringComparison.OrdinalIgnoreCase))
                return false;
            string rest = line.Substring(separator.Length);
            return rest.Length == 0 || (char.IsWhiteSpace(rest[0]) && rest.Trim().All(char.IsDigit));
        }

        /// <summary>
        /// True when the statement, after leading blanks and comments, begins with one of the
        /// words (any case) followed by a non-word character or the end.
        /// </summary>
        public static bool StartsWithAny(string sql, IEnumerable<string> prefixes)
        {
            if (string.IsNullOrEmpty(sql))
                return false;
            int i = SkipBlanksAndComments(sql, 0);
            foreach (string prefix in prefixes)
            {
                if (string.IsNullOrEmpty(prefix) || string.Compare(sql, i, prefix, 0, prefix.Length, StringComparison.OrdinalIgnoreCase) != 0)
                    continue;
                int next = i + prefix.Length;
                if (next == sql.Length || !(char.IsLetterOrDigit(sql[next]) || sql[next] == '_'))
                    return true;
            }
            return false;
        }

        private static int SkipBlanksAndComments(string sql, int i)
        {
            while (i < sql.Length)
            {
                if (char.IsWhiteSpace(sql[i]))
                    i++;
                else if (string.Compare(sql, i, "--", 0, 2, StringComparison.Ordinal) == 0)
                {
                    int end = sql.IndexOf('\n', i);
                    i = end < 0 ? sql.Length : end + 1;
                }
                else if (string.Compare(sql, i, "/*", 0, 2, StringComparison.Ordinal) == 0)
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                }
                else
                    break;
            }
            return i;
        }

        /// <summary>
        /// The text between the '(' at <paramref name="open"/> and its matching ')', skipping
        /// brackets inside quotes ('', "", ``, []) and comments; null when it is not closed or
        /// <paramref name="open"/> is not a '('.
        /// </summary>
        public static string BalancedContent(string text, int open)
        {
            if (text == null || open < 0 || open >= text.Length || text[open] != '(')
                return null;
            int depth = 0;
            for (int i = open; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '(')
                    depth++;
                else if (c == ')')
                {
                    if (--depth == 0)
                        return text.Substring(open + 1, i - open - 1);
                }
                else if (c == '\'' || c == '"' || c == '`' || c == '[')
                {
                    int close = text.IndexOf(c == '[' ? ']' : c, i + 1);
                    if (close < 0)
                        return null;
                    i = close;
                }
                else if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
                {
                    int end = text.IndexOf('\n', i);
                    if (end < 0)
                        return null;
                    i = end;
                }
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if (end < 0)
                        return null;
                    i = end + 1;
                }
            }
            return null;
        }
    }
}
