using System;
using System.Collections.Generic;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    /// <summary>SSMS / DataGrip matching tiers, lower rank = better class.
    /// 0 equal, 1 prefix, 2 initials (camel-case), 3 contains, -1 none.</summary>
    public static class CompletionMatcher
    {
        public const int Equal = 0;
        public const int Prefix = 1;
        public const int Initials = 2;
        public const int Contains = 3;
        public const int NoMatch = -1;

        /// <summary>-1 when no match; an empty pattern matches everything at tier 1.</summary>
        public static int Tier(string text, string typed)
        {
            if (string.IsNullOrEmpty(typed)) return Prefix;
            if (string.IsNullOrEmpty(text)) return NoMatch;
            if (string.Equals(text, typed, StringComparison.OrdinalIgnoreCase)) return Equal;
            if (text.StartsWith(typed, StringComparison.OrdinalIgnoreCase)) return Prefix;
            if (typed.Length >= 2 && InitialsMatch(Segments(text), typed, 0, 0)) return Initials;
            if (text.IndexOf(typed, StringComparison.OrdinalIgnoreCase) >= 0) return Contains;
            return NoMatch;
        }

        /// <summary>Sort key, lower is better: tiers 0 to 2 give tier × 10,000,000; a contains hit where a
        /// word segment starts with the typed text ranks next, ordered by name length, and any other
        /// contains hit comes last, ordered by position and then length. No match gives int.MaxValue.</summary>
        public static int Rank(string text, string typed)
        {
            int tier = Tier(text, typed);
            if (tier == NoMatch) return int.MaxValue;
            if (tier != Contains) return tier * 10000000;
            if (Segments(text).Exists(s => s.StartsWith(typed, StringComparison.OrdinalIgnoreCase)))
                return 25000000 + Math.Min(text.Length, 9999);
            int at = text.IndexOf(typed, StringComparison.OrdinalIgnoreCase);
            return 30000000 + Math.Min(at, 999) * 10000 + Math.Min(text.Length, 9999);
        }

        /// <summary>Word segments: split at _, space and - (which are not part of a segment) and at camel-case
        /// boundaries, so "orderLines_2024" is [order, Lines, 2024] and matches "oL", "2024", "lines"...</summary>
        public static List<string> Segments(string name)
        {
            var result = new List<string>();
            var current = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '_' || c == ' ' || c == '-') { Flush(result, current); continue; }
                if (current.Length > 0 && char.IsUpper(c) &&
                    (char.IsLower(name[i - 1]) || char.IsDigit(name[i - 1]) ||
                     (i + 1 < name.Length && char.IsLower(name[i + 1]) && char.IsUpper(name[i - 1]))))
                    Flush(result, current);
                current.Append(c);
            }
            Flush(result, current);
            return result;
        }

        private static void Flush(List<string> segments, System.Text.StringBuilder current)
        {
            if (current.Length > 0) { segments.Add(current.ToString()); current.Clear(); }
        }

        /// <summary>Backtracking assignment of consecutive pattern chars to segments: each used segment must be
        /// a case-insensitive prefix of its chars, unused segments may be skipped. Greedy consumption without
        /// backtracking would miss matches.</summary>
        private static bool InitialsMatch(List<string> segs, string typed, int si, int ti)
        {
            if (ti == typed.Length) return true;
            if (si >= segs.Count) return false;
            string s = segs[si];
            if (char.ToLowerInvariant(s[0]) != char.ToLowerInvariant(typed[ti])) return InitialsMatch(segs, typed, si + 1, ti);
            int take = 1;
            while (ti + take < typed.Length && take < s.Length &&
                   char.ToLowerInvariant(s[take]) == char.ToLowerInvariant(typed[ti + take])) take++;
            for (int t = take; t >= 1; t--)
                if (InitialsMatch(segs, typed, si + 1, ti + t)) return true;
            return InitialsMatch(segs, typed, si + 1, ti);
        }
    }
}
