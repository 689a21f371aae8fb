/*
 * Keeps the result computed for one completion request and derives the visible list from it:
 * ApplyFilter matches and re-ranks Result.Items against the typed filter, caps snippets and
 * decides whether the previous selection survives. The constructor runs that filter once with the
 * result's prefix, so Items is filled before any caller reads it. MoveSelection and SelectIndex
 * move the selection and mark the list shown, and that flag is what lets a later ApplyFilter keep
 * the selected item. The static helpers turn a chosen item into the span of text to replace and
 * the caret position after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace Completion
{
    /// <summary>The filtered, ranked item list behind an open completion list.</summary>
    internal sealed class CompletionSession
    {
        private CompletionRequest m_request;
        private CompletionResult m_result;
        private int m_replaceStart;
        private string m_prefix;
        private int m_selectedIndex;
        private bool m_isShown;
        private bool m_isSuppressed;
        private readonly List<CompletionItem> m_filtered = new List<CompletionItem>();
        private string m_filter = string.Empty;

        /// <summary>Creates the session for the request and the result computed for it.</summary>
        public CompletionSession(CompletionRequest request, CompletionResult result)
        {
            Request = request;
            Result = result;
            ReplaceStart = result.ReplaceStart;
            Prefix = result.Prefix ?? string.Empty;
            // IsShown is still false here, so this first filter selects index 0 and leaves the
            // list hidden.
            ApplyFilter(Prefix);
        }

        public CompletionRequest Request
        {
            get { return m_request; }
            private set { m_request = value; }
        }

        public CompletionResult Result
        {
            get { return m_result; }
            private set { m_result = value; }
        }

        public int ReplaceStart
        {
            get { return m_replaceStart; }
            private set { m_replaceStart = value; }
        }

        public string Prefix
        {
            get { return m_prefix; }
            private set { m_prefix = value; }
        }

        public string Filter
        {
            get { return m_filter; }
            private set { m_filter = value; }
        }

        public IReadOnlyList<CompletionItem> Items
        {
            get { return m_filtered; }
        }

        public int SelectedIndex
        {
            get { return m_selectedIndex; }
            set { m_selectedIndex = value; }
        }

        public bool IsShown
        {
            get { return m_isShown; }
            set { m_isShown = value; }
        }

        public bool IsSuppressed
        {
            get { return m_isSuppressed; }
            set { m_isSuppressed = value; }
        }

        //! True when the result is incomplete for this request.
        public bool IsTruncated
        {
            get { return Result.Truncated; }
        }

        /// <summary>
        /// Max guards against a result whose TotalCount is below its item count, such as 0, so the
        /// total never reads less than what is held.
        /// </summary>
        public int TotalItemCount
        {
            get { return Math.Max(Result.TotalCount, Result.Items.Count); }
        }

        public CompletionItem SelectedItem
        {
            get
            {
                // The bounds check is needed because ApplyFilter sets index 0 even when nothing
                // matched.
                if (SelectedIndex < 0 || SelectedIndex >= m_filtered.Count)
                    return null;
                return m_filtered[SelectedIndex];
            }
        }

        public string TruncationNotice
        {
            get
            {
                if (!IsTruncated)
                    return null;
                // The counts come from Result.Items and TotalItemCount, not from the filtered
                // list, so typing more of the filter does not change the notice.
                return StringTable.YN() + Result.Items.Count.ToString() + StringTable.LoadString617() + TotalItemCount.ToString() + StringTable.LL();
            }
        }

        /// <summary>
        /// The comparison ignores case: with Prefix "sel", "SELE" still extends it, while "se" is
        /// shorter and "sal" does not start with it, so both of those diverge.
        /// </summary>
        public bool PrefixDiverged(string currentPrefix)
        {
            return currentPrefix.Length < Prefix.Length || !currentPrefix.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase);
        }

        public void ApplyFilter(string filter)
        {
            filter = filter ?? string.Empty;
            // The key is read before the list is cleared, because SelectedItem indexes into the
            // filtered list.
            string selectedKey = SelectedItem == null ? null : SelectedItem.Key;
            Filter = filter;
            m_filtered.Clear();
            foreach (CompletionItem item in Result.Items)
            {
                // Items that carry their own ReplaceStart appear only while the filter is empty.
                if (filter.Length > 0 && item.ReplaceStart != null)
                    continue;
                // With no filter, the tier and rank the item already holds are kept; otherwise
                // both are recomputed from the item text against the filter.
                int tier = filter.Length == 0 ? item.Tier : CompletionMatcher.Tier(item.Text, filter);
                if (tier == CompletionMatcher.NoMatch)
                    continue;
                //! Snippets list only behind a word already being typed, and only for close matches.
                if (item.Kind == CompletionKind.Snippet && (filter.Length == 0 || tier > CompletionMatcher.Prefix))
                    continue;
                // Tier and Rank are written onto the item objects in Result.Items, and the sort
                // below reads them from there.
                item.Tier = tier;
                item.Rank = filter.Length == 0 ? item.Rank : CompletionMatcher.Rank(item.Text, filter);
                m_filtered.Add(item);
            }
            // Items with a negative Group sort before all others regardless of rank, so an item
            // with Group -1 and Rank 5 comes before one with Group 0 and Rank 1. Recent items come
            // before others, and the remaining keys break ties.
            List<CompletionItem> ranked = m_filtered.OrderBy(item => item.Group >= 0 ? 1 : 0)
                .ThenBy(item => item.Rank)
                .ThenBy(item => item.Group)
                .ThenBy(item => !item.IsRecent ? 1 : 0)
                .ThenBy(item => item.RecentRank)
                .ThenBy(item => item.Text, StringComparer.OrdinalIgnoreCase)
                .ThenBy(item => item.Kind)
                .ThenBy(item => item.InsertText, StringComparer.OrdinalIgnoreCase)
                .ToList();
            m_filtered.Clear();
            // Snippets beyond CompletionEngine.SnippetLimit are dropped in ranked order, so the
            // best-placed ones stay; other kinds are not counted.
            int snippets = 0;
            foreach (CompletionItem item in ranked)
            {
                if (item.Kind == CompletionKind.Snippet && ++snippets > CompletionEngine.SnippetLimit)
                    continue;
                m_filtered.Add(item);
            }
            // The old selection is kept only when the list was shown and an item with the same Key
            // survived. Otherwise the selection returns to the top, and the list is hidden until
            // the user moves through it.
            int retained = selectedKey == null || !IsShown ? -1 : m_filtered.FindIndex(item => item.Key == selectedKey);
            SelectedIndex = retained >= 0 ? retained : 0;
            if (retained < 0)
                IsShown = false;
        }

        public void MoveSelection(int direction)
        {
            if (m_filtered.Count == 0)
                return;
            // The index is clamped, not wrapped: with three items, moving down from index 2 stays
            // at 2, and moving up by 5 lands on 0.
            SelectedIndex = Math.Max(0, Math.Min(m_filtered.Count - 1, SelectedIndex + direction));
            IsShown = true;
        }

        public void SelectIndex(int index)
        {
            if (m_filtered.Count == 0)
                return;
            SelectedIndex = Math.Max(0, Math.Min(m_filtered.Count - 1, index));
            IsShown = true;
        }

        /// <summary>
        /// Accepts letters, digits, '_' and '$'. From 0 in "ab_1$ x" it returns 5, and a position
        /// at or past the end comes back unchanged.
        /// </summary>
        internal static int ScanIdentifierEnd(string text, int position)
        {
            int end = position;
            while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_' || text[end] == '$'))
                end++;
            return end;
        }

        public static ParseSpan BuildReplaceRange(CompletionItem item, int requestStart, string text, int position, bool extendToWordEnd)
        {
            // An item's own ReplaceStart and ReplaceLength override the request's span. Without a
            // length, the end is the caret, or the end of the word under it when extendToWordEnd
            // is set.
            int start = item.ReplaceStart ?? requestStart;
            int end;
            if (item.ReplaceLength == null)
                end = extendToWordEnd ? ScanIdentifierEnd(text, position) : position;
            else
                end = start + item.ReplaceLength.Value;
            // A length or position that would end before the start gives an empty replacement
            // instead of a negative length.
            if (end < start)
                end = start;
            string insertText = item.InsertText ?? item.Text;
            int caretOffset = item.CaretOffset;
            //! The text already has an opening parenthesis after the word: drop the inserted pair.
            if (item.ReplaceStart == null && insertText.EndsWith(StringTable.Yn(), StringComparison.Ordinal) && end < text.Length && text[end] == '(')
            {
                insertText = insertText.Substring(0, insertText.Length - 2);
                caretOffset = -1;
            }
            ParseSpan span = default(ParseSpan);
            span.Start = start;
            span.Length = end - start;
            span.Text = insertText;
            // A negative caret offset puts the caret at the end of the inserted text: with start
            // 10 and text of length 7, offset 6 gives caret 16 and offset -1 gives 17.
            span.Caret = start + (caretOffset >= 0 ? caretOffset : insertText.Length);
            return span;
        }

        public static ParseSpan BuildReplaceRangeForChar(CompletionItem item, int requestStart, string text, int position, char commit)
        {
            // Committing by character never extends to the word end, so only the text before the
            // caret is replaced.
            ParseSpan span = BuildReplaceRange(item, requestStart, text, position, false);
            // When '(' itself commits, the item's two-character ending is removed so the typed
            // parenthesis is not doubled, and the caret goes to the end.
            if (commit == '(' && span.Text.EndsWith(StringTable.Yn(), StringComparison.Ordinal))
            {
                span.Text = span.Text.Substring(0, span.Text.Length - 2);
                span.Caret = span.Start + span.Text.Length;
            }
            else if (item.CaretOffset >= 0 && commit != '(')
                span.Caret = span.Start + span.Text.Length;
            return span;
        }
    }
}
