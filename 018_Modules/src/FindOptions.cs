/*
 * Finds and replaces text in a string using options for case, whole-word and regex matching. Build
 * turns a FindOptions into a Regex with a two-second match timeout, and every other method calls
 * it first and stops early when it returns null. FindAll scans the range and returns the non-empty
 * matches. TryFind chooses a next or previous match from that list. ReplacementFor and ReplaceAll
 * produce the replacement text, expanding group references only in regex mode. A timeout or an
 * invalid pattern is reported through the error out parameter, and no result is partly applied.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using App.Strings;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Options for plain, whole-word or regex find / replace over the
    /// editor text.
    /// </summary>
    public sealed class FindOptions
    {
        public string Text { get; set; }
        public bool MatchCase { get; set; }
        public bool WholeWord { get; set; }
        public bool UseRegex { get; set; }
    }

    /// <summary>
    /// A match span as a start offset and a length in characters, so End is exclusive: Start 4 with
    /// Length 3 gives End 7.
    /// </summary>
    public struct FindMatch
    {
        public int Start;
        public int Length;

        public int End
        {
            get { return Start + Length; }
        }

        public FindMatch(int start, int length)
        {
            Start = start;
            Length = length;
        }

        /// <summary>
        /// Formats the span as start, a separator from StringTable, then length.
        /// </summary>
        public override string ToString()
        {
            return Start.ToString() + StringTable.MatchRangeSeparator() + Length.ToString();
        }
    }

    public static class FindEngine
    {
        /// <summary>
        /// Upper bound for regex matching.
        /// </summary>
        private static readonly TimeSpan MaxTime = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Returns null with error left null when options or the search text is empty, and returns
        /// null with error set to the exception message when the pattern is rejected.
        /// </summary>
        public static Regex Build(FindOptions options, out string error)
        {
            error = null;
            if (options == null || string.IsNullOrEmpty(options.Text))
            {
                return null;
            }

            // Plain text is escaped so characters such as '.' or '(' match literally.
            string pattern = options.UseRegex
                ? options.Text
                : Regex.Escape(options.Text);

            if (options.WholeWord)
            {
                pattern = StringTable.WordBoundaryPrefix() + pattern + StringTable.WordBoundarySuffix();
            }

            // ECMAScript can only be combined with IgnoreCase and Multiline, and those are the
            // only flags added here. Multiline is added only in regex mode, where it lets ^ and $
            // match at each line.
            RegexOptions rxOptions = RegexOptions.ECMAScript
                | (options.MatchCase
                    ? RegexOptions.None
                    : RegexOptions.IgnoreCase)
                | (options.UseRegex
                    ? RegexOptions.Multiline
                    : RegexOptions.None);

            try
            {
                return new Regex(pattern, rxOptions, MaxTime);
            }
            catch (ArgumentException ex)
            {
                error = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// All non-overlapping matches inside [rangeStart, rangeEnd). A
        /// selection search must not leak into or out of its range: the
        /// snapshot text is full-scope, so bounds are imposed here.
        /// </summary>
        public static IList<FindMatch> FindAll(string text, FindOptions options,
            int rangeStart, int rangeEnd, out string error)
        {
            // The result list is created before Build so every early return hands back an empty
            // list, never null.
            var matches = new List<FindMatch>();
            Regex rx = Build(options, out error);
            if (rx == null || string.IsNullOrEmpty(text))
            {
                return matches;
            }

            Clamp(text, ref rangeStart, ref rangeEnd);

            try
            {
                // Matching starts at rangeStart but still runs over the full text, so lookarounds
                // can see characters outside the range.
                for (Match m = rx.Match(text, rangeStart);
                     m.Success;
                     m = m.NextMatch())
                {
                    // Matches arrive in increasing position, so the first one that ends past
                    // rangeEnd means no later match fits.
                    if (m.Index + m.Length > rangeEnd)
                    {
                        break;
                    }

                    // Zero-length matches, for example from an optional pattern or a lone anchor,
                    // are dropped. NextMatch still moves past them.
                    if (m.Length > 0)
                    {
                        matches.Add(new FindMatch(m.Index, m.Length));
                    }
                }
            }
            catch (RegexMatchTimeoutException)
            {
                error = StringTable.SearchTimedOutMessage();
                // Partial results are discarded on timeout so callers never act on an incomplete
                // list.
                matches.Clear();
            }

            return matches;
        }

        /// <summary>
        /// Next (or previous) match relative to <paramref name="from"/>,
        /// wrapping once. Returns false when nothing matches at all.
        /// </summary>
        public static bool TryFind(string text, FindOptions options, int from,
            bool forward, int rangeStart, int rangeEnd,
            out FindMatch match, out bool wrapped, out string error)
        {
            match = default(FindMatch);
            wrapped = false;

            // The whole range is searched on every call, so from only selects a match from the
            // list. If the pattern is invalid, error is set and false is returned.
            IList<FindMatch> all = FindAll(text, options, rangeStart, rangeEnd,
                out error);
            if (all.Count == 0)
            {
                return false;
            }

            if (forward)
            {
                // Forward picks the first match starting at or after from. With matches (2,3) and
                // (10,3), from 5 gives 10, and from 12 finds nothing and wraps to the match at 2.
                foreach (FindMatch m in all)
                {
                    if (m.Start >= from)
                    {
                        match = m;
                        return true;
                    }
                }

                match = all[0];
            }
            else
            {
                // Backward picks the last match that ends at or before from. With the same matches
                // and from 12, the match at 10 ends at 13, so the match at 2 is chosen.
                for (int i = all.Count - 1; i >= 0; i--)
                {
                    if (all[i].End <= from)
                    {
                        match = all[i];
                        return true;
                    }
                }

                match = all[all.Count - 1];
            }

            // This is reached only when no match lay in the requested direction and the match at
            // the opposite end was chosen.
            wrapped = true;
            return true;
        }

        /// <summary>
        /// Replacement text for one specific match: $1 references resolved
        /// against the actual occurrence when regex is on, literal otherwise.
        /// </summary>
        public static string ReplacementFor(string text, FindMatch match,
            FindOptions options, string replacement, out string error)
        {
            error = null;
            replacement = replacement ?? string.Empty;
            if (!options.UseRegex)
            {
                return replacement;
            }

            Regex rx = Build(options, out error);
            if (rx == null)
            {
                return replacement;
            }

            try
            {
                // The regex is run again from the match's start, and $-references are expanded
                // only when it reproduces exactly the same span. Otherwise the replacement is
                // returned literally.
                Match m = rx.Match(text, match.Start);
                if (m.Success && m.Index == match.Start
                    && m.Length == match.Length)
                {
                    return m.Result(replacement);
                }
            }
            catch (RegexMatchTimeoutException)
            {
                error = StringTable.ReplaceTimedOutMessage();
            }
            catch (ArgumentException ex)
            {
                error = ex.Message;
            }

            return replacement;
        }

        /// <summary>
        /// Replacement of every match in range. Returns the new full text,
        /// the match count and the (shifted) range end.
        /// </summary>
        public static string ReplaceAll(string text, FindOptions options,
            string replacement, int rangeStart, int rangeEnd,
            out int count, out int newRangeEnd, out string error)
        {
            count = 0;
            newRangeEnd = rangeEnd;
            Regex rx = Build(options, out error);
            if (rx == null || string.IsNullOrEmpty(text))
            {
                return text;
            }

            Clamp(text, ref rangeStart, ref rangeEnd);
            replacement = replacement ?? string.Empty;

            // lastCopied starts at 0, so text before rangeStart is copied unchanged together with
            // the first gap.
            var sb = new StringBuilder();
            int lastCopied = 0;
            try
            {
                for (Match m = rx.Match(text, rangeStart);
                     m.Success;
                     m = m.NextMatch())
                {
                    if (m.Index + m.Length > rangeEnd)
                    {
                        break;
                    }

                    if (m.Length == 0)
                    {
                        // Zero-length matches are not replaceable.
                        continue;
                    }

                    // Copies the unchanged text between the previous match and this one, then
                    // appends the replacement.
                    sb.Append(text, lastCopied, m.Index - lastCopied);
                    sb.Append(options.UseRegex
                        ? m.Result(replacement)
                        : replacement);
                    lastCopied = m.Index + m.Length;
                    count++;
                }
            }
            catch (RegexMatchTimeoutException)
            {
                // On timeout or a bad substitution the original text is returned and count is
                // reset, so nothing is partly replaced.
                error = StringTable.SearchTimedOutMessage();
                count = 0;
                return text;
            }
            catch (ArgumentException ex)
            {
                error = ex.Message;
                count = 0;
                return text;
            }

            sb.Append(text, lastCopied, text.Length - lastCopied);
            string result = sb.ToString();
            // The range end moves by the change in total length. Replacing both '-' in "a-b-c"
            // (range 0–5) with "--" gives count 2, a length of 7, and newRangeEnd 7.
            newRangeEnd = rangeEnd + (result.Length - text.Length);
            return result;
        }

        /// <summary>
        /// Forces 0 &lt;= start &lt;= end &lt;= text.Length. An out-of-range end becomes the text
        /// length, so with length 10, start -3 and end 99 become 0 and 10.
        /// </summary>
        private static void Clamp(string text, ref int start, ref int end)
        {
            if (end < 0 || end > text.Length)
            {
                end = text.Length;
            }

            if (start < 0)
            {
                start = 0;
            }

            if (start > end)
            {
                start = end;
            }
        }
    }
}
