using System;
using System.Text;
using System.Text.RegularExpressions;

namespace TalnoTo.NavigatorModel
{
    /// <summary>
    /// The navigator filter box: case-insensitive, with '*' and '?' wildcards matched against the
    /// whole object name; plain text without wildcards is a substring match. Empty filter matches
    /// everything.
    /// </summary>
    public sealed class NavFilter
    {
        private readonly string source;
        private readonly Regex regex;

        private NavFilter(string source, Regex regex)
        {
            this.source = source;
            this.regex = regex;
        }

        public static NavFilter None { get { return new NavFilter(string.Empty, null); } }

        public static NavFilter Parse(string text)
        {
            // Null counts as empty, and surrounding whitespace is ignored.
            var t = (text ?? string.Empty).Trim();
            if (t.Length == 0) return None;
            if (t.IndexOf('*') < 0 && t.IndexOf('?') < 0)
                return new NavFilter(t, null); // plain substring, no regex special treatment

            // The pattern is anchored at both ends, so "ord*" matches "Orders" but not "MyOrders",
            // while "*ord*" matches both. Every other character is escaped, so '.' and '[' match
            // literally.
            var sb = new StringBuilder("^");
            foreach (var ch in t)
            {
                if (ch == '*') sb.Append(".*");
                else if (ch == '?') sb.Append('.');
                else sb.Append(Regex.Escape(ch.ToString()));
            }
            sb.Append('$');
            // Singleline lets '*' and '?' span newlines, and CultureInvariant keeps case folding
            // independent of the current culture.
            return new NavFilter(t, new Regex(sb.ToString(),
                RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant));
        }

        /// <summary>The raw filter text (as typed).</summary>
        public string Text { get { return source; } }

        public bool IsEmpty { get { return source.Length == 0; } }

        public bool Matches(string name)
        {
            // An empty filter matches even a null name. A non-empty filter never matches null.
            if (IsEmpty) return true;
            if (name == null) return false;
            return regex == null
                ? name.IndexOf(source, StringComparison.OrdinalIgnoreCase) >= 0
                : regex.IsMatch(name);
        }
    }
}
