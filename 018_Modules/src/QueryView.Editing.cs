using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor
{
    public partial class QueryView
    {
        private FindReplacePane findPane;
        private IList<FoldRegion> foldRegions;

        // ---- find ---------------------------------------------------------

        /// <summary>Ctrl+F: shows the find bar with the selection (or the word at the caret) as the text.</summary>
        public void ShowFind()
        {
            if (findPane == null)
            {
                findPane = new FindReplacePane { Dock = DockStyle.Top };
                findPane.FindRequested += (s, forward) => FindNext(forward);
                findPane.ReplaceRequested += (s, e) => ReplaceOne();
                findPane.ReplaceAllRequested += (s, e) => ReplaceAll();
                findPane.FindAllRequested += (s, e) => HighlightAll();
                findPane.CloseRequested += (s, e) => { findPane.Visible = false; editor.ClearSearchHighlights(); editor.Focus(); };
                editorHost.Controls.Add(findPane);
                findPane.BringToFront();
                editor.Control.BringToFront();
            }
            string seed = HasSelection && !editor.SelectedText.Contains("\n") ? editor.SelectedText : WordAtCaret();
            if (!string.IsNullOrEmpty(seed)) findPane.SetFindText(seed);
            findPane.Visible = true;
            findPane.FocusFind();
        }

        /// <summary>F3 / Shift+F3: the next or previous match of the find text.</summary>
        public void FindNext(bool forward)
        {
            FindOptions options = findPane?.Options;
            if (options == null || string.IsNullOrEmpty(options.Text))
            {
                ShowFind();
                return;
            }
            string text = editor.Text;
            EditorSelection selection = editor.Selection;
            int from = forward ? selection.End : selection.Start;
            if (!FindEngine.TryFind(text, options, from, forward, 0, text.Length, out FindMatch match, out bool wrapped, out string error))
            {
                findPane.StatusText = error ?? "No match.";
                return;
            }
            findPane.StatusText = wrapped ? "Search wrapped." : string.Empty;
            editor.Select(match.Start, match.Length);
            editor.ScrollToCaret();
        }

        /// <summary>Ctrl+F3: finds the next use of the word at the caret.</summary>
        public void FindWord()
        {
            string word = HasSelection ? editor.SelectedText : WordAtCaret();
            if (string.IsNullOrEmpty(word)) return;
            if (findPane == null) ShowFind();
            findPane.SetFindText(word);
            findPane.SetOptions(false, true, false);
            FindNext(true);
        }

        private void ReplaceOne()
        {
            FindOptions options = findPane.Options;
            string text = editor.Text;
            EditorSelection selection = editor.Selection;
            IList<FindMatch> all = FindEngine.FindAll(text, options, 0, text.Length, out string error);
            FindMatch current = all.FirstOrDefault(m => m.Start == selection.Start && m.Length == selection.End - selection.Start);
            if (all.Count > 0 && current.Length > 0)
            {
                string replacement = FindEngine.ReplacementFor(text, current, options, findPane.ReplaceText, out error);
                if (replacement == null) { findPane.StatusText = error; return; }
                editor.Replace(current.Start, current.Length, replacement);
                editor.Select(current.Start + replacement.Length, 0);
            }
            FindNext(true);
        }

        private void ReplaceAll()
        {
            FindOptions options = findPane.Options;
            string text = editor.Text;
            string replaced = FindEngine.ReplaceAll(text, options, findPane.ReplaceText, 0, text.Length, out int count, out int newEnd, out string error);
            if (error != null) { findPane.StatusText = error; return; }
            if (count > 0) editor.KeepView(() => editor.Replace(0, text.Length, replaced));
            findPane.StatusText = count + " replaced.";
        }

        private void HighlightAll()
        {
            FindOptions options = findPane.Options;
            string text = editor.Text;
            IList<FindMatch> all = FindEngine.FindAll(text, options, 0, text.Length, out string error);
            editor.SetSearchHighlights(all.Select(m => new EditorSelection(m.Start, m.End)));
            findPane.StatusText = error ?? all.Count + " found.";
        }

        private string WordAtCaret()
        {
            string text = editor.Text;
            int caret = Math.Min(editor.CaretPosition, text.Length);
            int start = caret, end = caret;
            while (start > 0 && IsWordChar(text[start - 1])) start--;
            while (end < text.Length && IsWordChar(text[end])) end++;
            return end > start ? text.Substring(start, end - start) : null;
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#' || c == '@';
        }

        /// <summary>Ctrl+G: asks for a line number and moves there.</summary>
        public void ShowGoToLine()
        {
            using (var form = new Form { Text = "Go to line", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new System.Drawing.Size(260, 80), MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                var label = new Label { Text = "Line (1 - " + editor.LineCount + "):", Left = 10, Top = 12, AutoSize = true };
                var box = new NumericUpDown { Left = 130, Top = 10, Width = 110, Minimum = 1, Maximum = Math.Max(1, editor.LineCount), Value = Math.Max(1, Math.Min(editor.CaretLine, editor.LineCount)) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 84, Top = 45, Width = 75 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 165, Top = 45, Width = 75 };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(FindForm()) == DialogResult.OK)
                    editor.GoToLine((int)box.Value - 1);
            }
            editor.Focus();
        }

        // ---- line edits ---------------------------------------------------

        private void SelectedLines(out int firstLine, out int lastLine)
        {
            EditorSelection selection = editor.Selection;
            firstLine = editor.GetLineFromPosition(selection.Start);
            lastLine = editor.GetLineFromPosition(selection.End);
            if (lastLine > firstLine && editor.GetLineStart(lastLine) == selection.End) lastLine--;
        }

        private int LineEnd(int line)
        {
            return line + 1 < editor.LineCount ? editor.GetLineStart(line + 1) : editor.TextLength;
        }

        private string LineComment
        {
            get { return "--"; }
        }

        /// <summary>Ctrl+K,C / Ctrl+K,U: comments or uncomments the selected lines.</summary>
        public void CommentSelection(bool comment)
        {
            SelectedLines(out int first, out int last);
            var edits = new List<CharChange>();
            int indent = int.MaxValue;
            for (int line = first; line <= last; line++)
            {
                string text = editor.GetLineText(line).TrimEnd('\r', '\n');
                if (text.Trim().Length == 0) continue;
                indent = Math.Min(indent, text.Length - text.TrimStart(' ', '\t').Length);
            }
            if (indent == int.MaxValue) return;
            for (int line = first; line <= last; line++)
            {
                string text = editor.GetLineText(line).TrimEnd('\r', '\n');
                if (text.Trim().Length == 0) continue;
                int start = editor.GetLineStart(line);
                if (comment)
                {
                    edits.Add(new CharChange { Position = start + indent, Length = 0, Insert = LineComment + " " });
                }
                else
                {
                    int at = text.Length - text.TrimStart(' ', '\t').Length;
                    if (string.CompareOrdinal(text, at, LineComment, 0, LineComment.Length) != 0) continue;
                    int length = LineComment.Length + (at + LineComment.Length < text.Length && text[at + LineComment.Length] == ' ' ? 1 : 0);
                    edits.Add(new CharChange { Position = start + at, Length = length, Insert = string.Empty });
                }
            }
            ApplyEdits(edits);
        }

        private void ApplyEdits(IList<CharChange> edits)
        {
            if (edits.Count == 0) return;
            editor.BeginUndoGroup();
            try { BulkEdit.Apply(editor, editor.Text, edits); }
            finally { editor.EndUndoGroup(); }
        }

        /// <summary>Upper- or lower-cases the selection.</summary>
        public void ChangeCase(bool upper)
        {
            if (!HasSelection) return;
            EditorSelection selection = editor.Selection;
            string text = editor.SelectedText;
            editor.Replace(selection.Start, text.Length, upper ? text.ToUpperInvariant() : text.ToLowerInvariant());
            editor.Select(selection.Start, text.Length);
        }

        /// <summary>Upper- or lower-cases the keywords of the selection (the whole script without one).</summary>
        public void ChangeKeywordCase(bool upper)
        {
            int start = HasSelection ? editor.Selection.Start : 0;
            int end = HasSelection ? editor.Selection.End : editor.TextLength;
            var edits = new List<CharChange>();
            for (int position = start; position < end;)
            {
                string cls = editor.GetClassAt(position);
                int runEnd = position + 1;
                while (runEnd < end && editor.GetClassAt(runEnd) == cls) runEnd++;
                if (cls != null && cls.IndexOf("keyword", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    string word = editor.GetText(position, runEnd - position);
                    string changed = upper ? word.ToUpperInvariant() : word.ToLowerInvariant();
                    if (changed != word) edits.Add(new CharChange { Position = position, Length = word.Length, Insert = changed });
                }
                position = runEnd;
            }
            ApplyEdits(edits);
        }

        /// <summary>Ctrl+D: duplicates the caret's line (or the selected lines) below.</summary>
        public void DuplicateLine()
        {
            SelectedLines(out int first, out int last);
            int start = editor.GetLineStart(first);
            int end = LineEnd(last);
            string block = editor.GetText(start, end - start);
            if (!block.EndsWith("\n", StringComparison.Ordinal)) block = Environment.NewLine + block;
            editor.Insert(end, block);
        }

        /// <summary>Ctrl+Shift+L: deletes the caret's line (or the selected lines).</summary>
        public void DeleteLine()
        {
            SelectedLines(out int first, out int last);
            int start = editor.GetLineStart(first);
            int end = LineEnd(last);
            if (end == editor.TextLength && start > 0 && last + 1 >= editor.LineCount)
            {
                // The last line goes with the line break before it.
                int previousEnd = start;
                start = editor.GetLineStart(first - 1) + editor.GetLineText(first - 1).TrimEnd('\r', '\n').Length;
                end = Math.Max(end, previousEnd);
            }
            editor.Delete(start, end - start);
        }

        /// <summary>Alt+Up / Alt+Down: moves the caret's line (or the selected lines) one line up or down.</summary>
        public void MoveLine(bool up)
        {
            SelectedLines(out int first, out int last);
            if (up ? first == 0 : last + 1 >= editor.LineCount) return;
            var lines = Enumerable.Range(0, editor.LineCount).Select(l => editor.GetLineText(l).TrimEnd('\r', '\n')).ToList();
            int from = up ? first - 1 : first;
            int to = up ? last : last + 1;
            int regionStart = editor.GetLineStart(from);
            int regionEnd = LineEnd(to);
            string original = editor.GetText(regionStart, regionEnd - regionStart);
            string newline = original.Contains("\r\n") ? "\r\n" : "\n";
            bool trailing = original.EndsWith("\n", StringComparison.Ordinal);
            var block = lines.GetRange(first, last - first + 1);
            var moved = up ? block.Concat(new[] { lines[first - 1] }) : new[] { lines[last + 1] }.Concat(block);
            string replacement = string.Join(newline, moved) + (trailing ? newline : string.Empty);
            int caretOffset = editor.CaretPosition - editor.GetLineStart(first);
            editor.BeginUndoGroup();
            try { editor.Replace(regionStart, regionEnd - regionStart, replacement); }
            finally { editor.EndUndoGroup(); }
            int newFirst = up ? first - 1 : first + 1;
            editor.CaretPosition = editor.GetLineStart(newFirst) + Math.Max(0, caretOffset);
        }

        /// <summary>Ctrl+J: joins the selected lines (or the caret's line and the next) with single spaces.</summary>
        public void JoinLines()
        {
            SelectedLines(out int first, out int last);
            if (last == first) last = Math.Min(first + 1, editor.LineCount - 1);
            if (last == first) return;
            int start = editor.GetLineStart(first);
            int end = editor.GetLineStart(last) + editor.GetLineText(last).TrimEnd('\r', '\n').Length;
            string text = editor.GetText(start, end - start);
            string joined = Regex.Replace(text, @"[ \t]*\r?\n[ \t]*", " ");
            editor.Replace(start, end - start, joined);
        }

        /// <summary>Ctrl+]: moves the caret to the bracket matching the one at (or before) it.</summary>
        public void GoToMatchingBracket()
        {
            int caret = editor.CaretPosition;
            int match = editor.FindMatchingBracket(caret);
            if (match < 0 && caret > 0) match = editor.FindMatchingBracket(caret - 1);
            if (match >= 0) editor.CaretPosition = match;
        }

        // ---- bookmarks and folds ------------------------------------------

        public void ToggleBookmark()
        {
            editor.ToggleBookmark(editor.CaretLine - 1);
        }

        public void GoToBookmark(bool next)
        {
            int line = editor.CaretLine - 1;
            int target = next ? editor.NextBookmark(line) : editor.PreviousBookmark(line);
            if (target >= 0) editor.GoToLine(target);
        }

        public void ClearBookmarks()
        {
            editor.ClearBookmarks();
        }

        /// <summary>Folds the regions down to the level (1-4); 0 unfolds everything.</summary>
        public void Fold(int level)
        {
            foldRegions = FoldRegions.Compute(services.Analysis.Create(DialectId, editor.Text), editor.Text);
            editor.SetFoldRegions(foldRegions);
            editor.ExpandAllFolds();
            if (level <= 0) return;
            foreach (FoldRegion region in foldRegions)
            {
                // A region's level is one more than the number of regions around it.
                int depth = 1 + foldRegions.Count(r => (r.StartLine < region.StartLine && r.EndLine >= region.EndLine) || (r.StartLine <= region.StartLine && r.EndLine > region.EndLine));
                if (depth >= level) editor.SetFoldCollapsed(region.StartLine, true);
            }
        }

        // ---- format -------------------------------------------------------

        /// <summary>Ctrl+K,F: reformats the selection (or the script) with the connection's format settings.</summary>
        public void FormatSql()
        {
            int start = HasSelection ? editor.Selection.Start : 0;
            int end = HasSelection ? editor.Selection.End : editor.TextLength;
            string text = editor.GetText(start, end - start);
            string newLine = text.Contains("\r\n") || !text.Contains("\n") ? "\r\n" : "\n";
            var options = Completion.FormatSettings.Load(services.Settings).ToFormatOptions(editor.Options, newLine);
            var result = TalnoTo.Modules.QueryExecutor.Formatting.SqlFormatter.Format(text, DialectId, options);
            if (!result.Safe)
            {
                services.Ui.ShowToast("The script was left as it is: formatting would have changed its meaning.");
                return;
            }
            string formatted = result.Text;
            if (formatted == null || formatted == text) return;
            editor.KeepView(() => editor.Replace(start, end - start, formatted));
        }
    }
}
