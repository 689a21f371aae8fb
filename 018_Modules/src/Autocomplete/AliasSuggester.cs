using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    /// <summary>Default alias for a table: initials of its name ("sales_order" → "so"); a remembered map entry
    /// wins. An alias already in the given taken set gets a number appended (so2, so3, ...).</summary>
    public static class AliasSuggester
    {
        // generated aliases that are not used as they are: the first two, then three letters of the
        // name's first segment are tried instead.
        private static readonly HashSet<string> ReservedAliases = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "o", "r", "u", "ou", "ro", "ru", "ora", "off", "ou1", "fe", "tie", "upd", "usr", "mod", "get", "ins",
            "asc", "desc", "all", "any", "not", "and", "or", "is", "in", "on", "by", "as", "to",
        };

        public static string Suggest(string schema, string table, AliasMap map, ICollection<string> taken)
        {
            // A remembered alias is used as stored, skipping the reserved-word and non-letter
            // checks; only the taken check below still applies.
            string alias = map == null ? null : map.Get(schema, table);
            if (string.IsNullOrEmpty(alias))
            {
                var seg = CompletionMatcher.Segments(table);
                var sb = new StringBuilder();
                foreach (var s in seg) sb.Append(char.ToLowerInvariant(s[0]));
                alias = sb.Length == 0 ? "t" : sb.ToString();
                // An alias starting with a digit or symbol, or with no segments, falls back to
                // "t".
                if (alias.Length > 0 && !char.IsLetter(alias[0])) alias = "t";
                if (ReservedAliases.Contains(alias))
                {
                    string first = seg.Count > 0 ? seg[0] : table;
                    // Example: initials "ou" with first segment "order" give "or", also reserved,
                    // then "ord". The three-letter result is not checked again.
                    alias = first.Length > 1 ? first.Substring(0, 2).ToLowerInvariant() : alias + "x";
                    if (ReservedAliases.Contains(alias))
                        alias = first.Length > 2 ? first.Substring(0, 3).ToLowerInvariant() : alias + "x";
                }
            }
            // Membership is tested case-insensitively, whatever comparer the taken collection has.
            if (taken == null || !taken.Contains(alias, StringComparer.OrdinalIgnoreCase)) return alias;
            // Only suffixes 2 to 99 are tried; if all are taken, the taken alias itself is
            // returned.
            for (int n = 2; n < 100; n++)
            {
                string cand = alias + n.ToString();
                if (!taken.Contains(cand, StringComparer.OrdinalIgnoreCase)) return cand;
            }
            return alias;
        }
    }
}
