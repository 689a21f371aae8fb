/*
 * Masks paths, file-line references, e-mail addresses, token-like strings, version numbers and
 * caller-given keywords in free text, then caps its length. ScrubText runs the whole replacement
 * chain in a fixed order. ScrubMessage first cuts an exception message down to a leading file-line
 * match and its first sentence, then sends both through that chain. ScrubShortText applies only
 * the run-id, keyword and version steps. Most patterns and all replacement texts come from
 * StringTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using App.Strings;

namespace App.Ui
{
    /// <summary>Kürzt, entfernt Geheimnisse und bereinigt einen Text für Zeichenketten im Bericht.</summary>
    internal static class TextRedactor
    {
        public const string RemovedMarker = "<removed>";
        private const RegexOptions Rx = RegexOptions.Compiled | RegexOptions.CultureInvariant;

        /// <summary>
        /// True when the type name matches SensitiveTypeRx or the message contains a FileLineRx
        /// match. ScrubMessage uses this to choose between whole-message scrubbing and the
        /// shortened path.
        /// </summary>
        public static bool IsSensitive(string typeName, string message)
        {
            if (!string.IsNullOrEmpty(typeName) && SensitiveTypeRx.IsMatch(typeName)) return true;
            return !string.IsNullOrEmpty(message) && FileLineRx.IsMatch(message);
        }

        public static string ScrubText(string text, IList<string> sensitiveTexts, Func<string, string> scrub, int maxLength)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            text = scrub == null ? text : scrub(text);
            // Each step works on the previous step's output. The qualified app-version step runs
            // well before SemverRx, and keywords are masked before SemverRx, so a keyword that
            // contains a version number is still found whole.
            text = JsonRunIdRx.Replace(text, RemovedMarker);
            text = WinUserPathRx.Replace(text, StringTable.CachedString898());
            text = AppVersionWithQualifierRx.Replace(text, StringTable.CachedString899());
            text = UserPathRx.Replace(text, StringTable.CachedString900());
            text = MethodFileLineRx.Replace(text, StringTable.CachedString901());
            text = DotnetFileLineRx.Replace(text, StringTable.CachedString901());
            text = UserBackslashPathRx.Replace(text, StringTable.CachedString902());
            text = DriveLetterRx.Replace(text, StringTable.CachedString903());
            text = UncPathRx.Replace(text, StringTable.CachedString904());
            text = EmailRx.Replace(text, StringTable.CachedString904());
            text = TokenLikeRx.Replace(text, StringTable.CachedString904());
            text = ApplyKeywords(text, sensitiveTexts);
            text = SemverRx.Replace(text, StringTable.Text26());
            return Truncate(text, maxLength);
        }

        /// <summary>Ausnahmemeldung: Anfang meldungstextfest, Anhang wird entfernt.</summary>
        public static string ScrubMessage(string typeName, string message, IList<string> sensitiveTexts, Func<string, string> scrub)
        {
            if (string.IsNullOrWhiteSpace(message)) return string.Empty;
            if (!IsSensitive(typeName, message)) return ScrubText(message, sensitiveTexts, scrub, 400);

            // When IsSensitive matched only on the type name, this match can fail. The head prefix
            // is then empty and the whole message becomes the remainder.
            Match m = FileLineRx.Match(message);
            string headPrefix = m.Success ? ScrubText(m.Value, sensitiveTexts, scrub, 40) : string.Empty;
            string remainder = m.Success ? message.Substring(m.Index + m.Length) : message;
            remainder = remainder.TrimStart(' ', ':', '-', '\t');
            // Only the text up to the first line break or sentence-ending period is kept, e.g.
            // 'Access denied. Retry later' yields 'Access denied'.
            int boundary = FindSentenceEnd(remainder);
            string sig = boundary >= 0 ? remainder.Substring(0, boundary) : remainder;
            sig = InterpolatedRx.Replace(sig, StringTable.CachedString904());
            sig = AngleMarkRx.Replace(sig, StringTable.CachedString904());
            sig = ScrubText(sig, sensitiveTexts, scrub, 160);

            // If scrubbing left the file-line replacement (CachedString901) or the user-path
            // replacement (CachedString900) in the sentence, the sentence is dropped. Only the
            // prefix is returned, or 'Ausnahme' when there is none.
            bool metMarker = sig.IndexOf(StringTable.CachedString901(), StringComparison.Ordinal) >= 0 || sig.IndexOf(StringTable.CachedString900(), StringComparison.Ordinal) >= 0;
            if (sig.Length == 0 || metMarker)
            {
                return headPrefix.Length > 0 ? headPrefix : "Ausnahme";
            }
            return headPrefix.Length > 0 ? headPrefix + StringTable.Text9() + sig : sig;
        }

        /// <summary>Für Nicht-Ausnahme-Felder.</summary>
        public static string ScrubShortText(string text, IList<string> sensitiveTexts, Func<string, string> scrub, int maxLength)
        {
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;
            text = scrub == null ? text : scrub(text);
            text = JsonRunIdRx.Replace(text, RemovedMarker);
            text = ApplyKeywords(text, sensitiveTexts);
            text = SemverRx.Replace(text, StringTable.Text26());
            return Truncate(text.Trim(), maxLength);
        }

        /// <summary>Absender-E-Mail: nur wenn gültig, sonst null.</summary>
        public static string ValidateEmail(string email)
        {
            // Null becomes empty and then fails the pattern. Input longer than 254 characters, or
            // not matching FullEmailRx, gives null.
            string trimmed = (email ?? string.Empty).Trim();
            if (trimmed.Length > 254 || !FullEmailRx.IsMatch(trimmed)) return null;
            return trimmed;
        }

        /// <summary>
        /// Returns the index of the first CR or LF, or of the first period followed by whitespace
        /// or the end of the text, else -1. For 'v1.2 failed.' the period after 1 is skipped
        /// because a digit follows, so the result is 11.
        /// </summary>
        private static int FindSentenceEnd(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\r' || c == '\n') return i;
                if (c == '.' && (i + 1 >= text.Length || char.IsWhiteSpace(text[i + 1]))) return i;
            }
            return -1;
        }

        /// <summary>
        /// Each keyword of at least three characters after trimming is masked as a literal,
        /// ignoring case, and variants that differ only in case count once. Longest keywords go
        /// first: with 'abc' and 'abcdef', the text 'xabcdefx' loses the whole 'abcdef' rather than
        /// leaving 'def' behind.
        /// </summary>
        private static string ApplyKeywords(string text, IList<string> sensitiveTexts)
        {
            if (sensitiveTexts == null) return text;
            foreach (string token in sensitiveTexts
                .Where(t => !string.IsNullOrWhiteSpace(t) && t.Trim().Length >= 3)
                .Select(t => t.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderByDescending(t => t.Length))
            {
                text = Regex.Replace(text, Regex.Escape(token), StringTable.CachedString906(),
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }
            return text;
        }

        /// <summary>
        /// Null gives an empty string. Longer text keeps maxLength minus three characters plus
        /// '...', so 15 characters with maxLength 10 become 7 characters plus '...'.
        /// </summary>
        public static string Truncate(string text, int maxLength)
        {
            if (text == null) return string.Empty;
            if (text.Length > maxLength) return text.Substring(0, Math.Max(0, maxLength - 3)) + "...";
            return text;
        }

        /// <summary>
        /// Matches a quoted key, ': ' and a quoted value of eight digits, a T and six hex
        /// characters. Each quote may carry a leading backslash, as in JSON embedded inside a
        /// string.
        /// </summary>
        private static readonly Regex JsonRunIdRx = new Regex(@"\\?""(?:[A-Za-z0-9_]+)\\?"": \\?""\d{8}T[0-9a-f]{6}\\?""", RegexOptions.IgnoreCase | Rx);
        private static readonly Regex WinUserPathRx = new Regex(@"(?i)[A-Za-z]:\\Users\\([0-9A-Za-z._\-]+)\\", Rx);
        private static readonly Regex AppVersionWithQualifierRx = new Regex(StringTable.CachedString909(), Rx);
        private static readonly Regex UserPathRx = new Regex(StringTable.CachedString910(), RegexOptions.IgnoreCase | Rx);
        private static readonly Regex MethodFileLineRx = new Regex(StringTable.CachedString911(), RegexOptions.IgnoreCase | Rx);
        private static readonly Regex DotnetFileLineRx = new Regex(StringTable.CachedString912(), Rx);
        private static readonly Regex UserBackslashPathRx = new Regex(StringTable.CachedString913(), Rx);
        private static readonly Regex DriveLetterRx = new Regex(StringTable.CachedString914(), Rx);
        private static readonly Regex UncPathRx = new Regex(StringTable.CachedString915(), Rx);
        private static readonly Regex EmailRx = new Regex(StringTable.CachedString916(), Rx);
        private static readonly Regex TokenLikeRx = new Regex(StringTable.CachedString917(), Rx);
        private static readonly Regex InterpolatedRx = new Regex(StringTable.CachedString918(), Rx);
        private static readonly Regex AngleMarkRx = new Regex(StringTable.CachedString919(), Rx);
        private static readonly Regex FileLineRx = new Regex(StringTable.CachedString920(), RegexOptions.IgnoreCase | Rx);
        private static readonly Regex SensitiveTypeRx = new Regex(StringTable.CachedString921(), RegexOptions.IgnoreCase | Rx);
        private static readonly Regex SemverRx = new Regex(@"(?<![0-9A-Za-z+.\-])\d+\.\d+\.\d+(?:[+\-][0-9A-Za-z.\-]+)?(?![0-9A-Za-z+.\-])", Rx);
        private static readonly Regex FullEmailRx = new Regex(@"(?i)^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,12}$", Rx);
    }
}
