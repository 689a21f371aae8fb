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

        public static bool IsSensitive(string typeName, string message)
        {
            if (!string.IsNullOrEmpty(typeName) && SensitiveTypeRx.IsMatch(typeName)) return true;
            return !string.IsNullOrEmpty(message) && FileLineRx.IsMatch(message);
        }

        public static string ScrubText(string d, IList<string> s, Func<string, string> es, int val)
        {
            if (string.IsNullOrEmpty(d)) return string.Empty;
            d = es == null ? d : es(d);
            d = JsonRunIdRx.Replace(d, RemovedMarker);
            d = WinUserPathRx.Replace(d, StringTable.CachedString898());
            d = AppVersionWithQualifierRx.Replace(d, StringTable.CachedString899());
            d = UserPathRx.Replace(d, StringTable.CachedString900());
            d = MethodFileLineRx.Replace(d, StringTable.CachedString901());
            d = DotnetFileLineRx.Replace(d, StringTable.CachedString901());
            d = UserBackslashPathRx.Replace(d, StringTable.CachedString902());
            d = DriveLetterRx.Replace(d, StringTable.CachedString903());
            d = UncPathRx.Replace(d, StringTable.CachedString904());
            d = EmailRx.Replace(d, StringTable.CachedString904());
            d = TokenLikeRx.Replace(d, StringTable.CachedString904());
            d = ApplyKeywords(d, s);
            d = SemverRx.Replace(d, StringTable.Text26());
            return Truncate(d, val);
        }

        /// <summary>Ausnahmemeldung: Anfang meldungstextfest, Anhang wird entfernt.</summary>
        public static string ScrubMessage(string d, string s, IList<string> es, Func<string, string> val)
        {
            if (string.IsNullOrWhiteSpace(s)) return string.Empty;
            if (!IsSensitive(d, s)) return ScrubText(s, es, val, 400);

            Match m = FileLineRx.Match(s);
            string headPrefix = m.Success ? ScrubText(m.Value, es, val, 40) : string.Empty;
            string remainder = m.Success ? s.Substring(m.Index + m.Length) : s;
            remainder = remainder.TrimStart(' ', ':', '-', '\t');
            int boundary = FindIpBoundary(remainder);
            string sig = boundary >= 0 ? remainder.Substring(0, boundary) : remainder;
            sig = InterpolatedRx.Replace(sig, StringTable.CachedString904());
            sig = AngleMarkRx.Replace(sig, StringTable.CachedString904());
            sig = ScrubText(sig, es, val, 160);

            bool metMarker = sig.IndexOf(StringTable.CachedString901(), StringComparison.Ordinal) >= 0 || sig.IndexOf(StringTable.CachedString900(), StringComparison.Ordinal) >= 0;
            if (sig.Length == 0 || metMarker)
            {
                return headPrefix.Length > 0 ? headPrefix : "Ausnahme";
            }
            return headPrefix.Length > 0 ? headPrefix + StringTable.Text9() + sig : sig;
        }

        /// <summary>Für Nicht-Ausnahme-Felder.</summary>
        public static string ScrubShortText(string d, IList<string> s, Func<string, string> es, int val)
        {
            if (string.IsNullOrWhiteSpace(d)) return string.Empty;
            d = es == null ? d : es(d);
            d = JsonRunIdRx.Replace(d, RemovedMarker);
            d = ApplyKeywords(d, s);
            d = SemverRx.Replace(d, StringTable.Text26());
            return Truncate(d.Trim(), val);
        }

        /// <summary>Absender-E-Mail: nur wenn gültig, sonst null.</summary>
        public static string ValidateIdentifier(string d)
        {
            string s = (d ?? string.Empty).Trim();
            if (s.Length > 254 || !FullEmailRx.IsMatch(s)) return null;
            return s;
        }

        private static int FindIpBoundary(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\r' || c == '\n') return i;
                if (c == '.' && (i + 1 >= s.Length || char.IsWhiteSpace(s[i + 1]))) return i;
            }
            return -1;
        }

        private static string ApplyKeywords(string de, IList<string> es)
        {
            if (es == null) return de;
            foreach (string token in es
                .Where(t => !string.IsNullOrWhiteSpace(t) && t.Trim().Length >= 3)
                .Select(t => t.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .OrderByDescending(t => t.Length))
            {
                de = Regex.Replace(de, Regex.Escape(token), StringTable.CachedString906(),
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            }
            return de;
        }

        public static string Truncate(string d, int val)
        {
            if (d == null) return string.Empty;
            if (d.Length > val) return d.Substring(0, Math.Max(0, val - 3)) + "...";
            return d;
        }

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
