using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Applies a batch of <see cref="CharChange"/>s. Small batches use
    /// incremental edits; large batches do one replace of the affected span
    /// and then restore the bookmarks inside it.
    /// </summary>
    public static class BulkEdit
    {
        public const int Threshold = 64;

        public static void Apply(IEditor editor, string text, IList<CharChange> edits)
        {
            if (edits.Count == 0) return;
            if (edits.Count <= Threshold)
            {
                // Going from last to first keeps earlier positions valid, because each replace
                // only shifts text after it. This assumes edits are sorted by Position and do not
                // overlap.
                for (int i = edits.Count - 1; i >= 0; i--)
                    editor.Replace(edits[i].Position, edits[i].Length, edits[i].Insert);
                return;
            }
            // The span runs from the first edit's start to the last edit's end. For example, edits
            // (10,2) and (20,3) give 10..23, and the unchanged text between them is copied into
            // the replacement.
            int start = edits[0].Position;
            var last = edits[edits.Count - 1];
            int end = last.Position + last.Length;
            var sb = new StringBuilder(end - start + 16);
            int pos = start;
            foreach (var change in edits)
            {
                sb.Append(text, pos, change.Position - pos).Append(change.Insert);
                pos = change.Position + change.Length;
            }
            sb.Append(text, pos, end - pos);
            string inserted = sb.ToString();
            int topLine = editor.GetLineFromPosition(start);
            int bottomLine = editor.GetLineFromPosition(end);
            int lines = editor.LineCount;
            // Bookmarks are captured before the replace, which may drop the ones inside the span.
            var marks = editor.Bookmarks.Where(c => c >= topLine && c <= bottomLine).ToList();
            editor.Replace(start, end - start, inserted);
            if (editor.LineCount != lines) return; // line structure moved; bookmarks are not restored
            // The Contains check keeps a bookmark that survived from being toggled off again.
            foreach (int c in marks) if (!editor.Bookmarks.Contains(c)) editor.ToggleBookmark(c);
        }
    }
}
