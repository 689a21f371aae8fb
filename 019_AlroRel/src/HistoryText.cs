/*
 * Derives a display name for a past run from its statement text in one pass over its lines. Each
 * line is trimmed and blank lines are skipped. The first line that starts with a case-insensitive
 * "--Name:" or "-- Name:" marker and has text after it wins. Otherwise the first non-blank line is
 * used, cut to 160 characters.
 */
using System;

namespace TalnoTo.History {

    public static class HistoryText {

        /// <summary>
        /// A name for a past run, trying its option-line Name first and then its statement text.
        /// </summary>
        public static string NameOf(HistoryRecord record) {
            var sql = record?.Sql;
            if (string.IsNullOrEmpty(sql))
                return string.Empty;

            var firstContent = -1;
            var firstContentEnd = -1;
            var lineStart = 0;
            var length = sql.Length;
            // A "\r\n" pair leaves an empty line between the two characters, and the blank check
            // skips it.
            while (lineStart < length) {
                var lineEnd = lineStart;
                while (lineEnd < length && sql[lineEnd] != '\r' && sql[lineEnd] != '\n')
                    lineEnd++;
                var lineBegin = lineStart;
                var lineFinish = lineEnd;
                while (lineBegin < lineFinish && char.IsWhiteSpace(sql[lineBegin]))
                    lineBegin++;
                while (lineFinish > lineBegin && char.IsWhiteSpace(sql[lineFinish - 1]))
                    lineFinish--;
                lineStart = lineEnd + 1;
                if (lineBegin == lineFinish)
                    continue;

                var prefix = 0;
                if (lineFinish - lineBegin >= 7 && string.Compare(sql, lineBegin, "--Name:", 0, 7, StringComparison.OrdinalIgnoreCase) == 0)
                    prefix = 7;
                else if (lineFinish - lineBegin >= 8 && string.Compare(sql, lineBegin, "-- Name:", 0, 8, StringComparison.OrdinalIgnoreCase) == 0)
                    prefix = 8;
                if (prefix > 0) {
                    // For example, "-- Name:  Daily load " gives "Daily load".
                    var named = sql.Substring(lineBegin + prefix, lineFinish - lineBegin - prefix).Trim();
                    if (named.Length > 0)
                        return named;
                }
                // A marker line with nothing after it still counts as content, so a bare "--Name:"
                // can become the fallback name.
                if (firstContent < 0) {
                    firstContent = lineBegin;
                    firstContentEnd = lineFinish;
                }
            }

            if (firstContent < 0)
                return string.Empty;
            return sql.Substring(firstContent, Math.Min(160, firstContentEnd - firstContent));
        }
    }
}
