using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// The character range a run operates on.
    /// </summary>
    public sealed class RunRange
    {
        public int Start { get; set; }
        public int End { get; set; }
        public int Length { get { return End - Start; } }
    }

    /// <summary>
    /// Maps a run mode onto the character range it executes, using the analyzed statements.
    /// A range that cannot be found returns null.
    /// </summary>
    public static class RunRanges
    {
        /// <summary>Every statement of the script, in source order — directive batches excluded.</summary>
        public static IReadOnlyList<ScriptNode> Statements(IScriptAnalysis analysis)
        {
            var list = new List<ScriptNode>();
            foreach (var batch in analysis.Batches)
            {
                if (batch.IsEmpty || batch.Kind == ScriptBatchKind.Directive) continue;
                var script = analysis.GetTree(batch.Index);
                if (script == null) continue;
                foreach (var child in script.Children)
                    if (child.IsStatement) list.Add(child);
            }
            return list;
        }

        public static RunRange Find(IScriptAnalysis analysis, RunMode mode, int caret)
        {
            var length = analysis.Text.Length;
            caret = Math.Max(0, Math.Min(caret, length));
            var tree = analysis.StatementAt(caret);

            switch (mode)
            {
                case RunMode.Current:
                {
                    if (tree == null) return null;
                    // The statement under the caret, widened backward over a directive that belongs to it.
                    return new RunRange { Start = StartingAt(analysis, tree), End = tree.End };
                }
                case RunMode.UpToCursor:
                {
                    var prefix = analysis.Text.Substring(0, caret);
                    if (IsBlankOrComment(prefix)) return null;
                    return new RunRange { Start = 0, End = caret };
                }
                default:
                {
                    var suffix = analysis.Text.Substring(caret);
                    if (IsBlankOrComment(suffix)) return null;
                    return new RunRange { Start = caret, End = length };
                }
            }
        }

        /// <summary>
        /// Widens <paramref name="tree"/>'s range backward to the start of its directive, when the
        /// result plan records one before it.
        /// </summary>
        private static int StartingAt(IScriptAnalysis analysis, ScriptNode tree)
        {
            foreach (var plan in analysis.GetResultPlan())
            {
                if (plan.BatchIndex != tree.BatchIndex) continue;
                foreach (var st in plan.Statements)
                    if (st.Node != null && st.Node.Start == tree.Start && st.Node.End == tree.End
                        && st.DirectiveStart >= 0 && st.DirectiveStart < tree.Start) return st.DirectiveStart;
            }
            return tree.Start;
        }

        /// <summary>
        /// The range a capture rewrites: the statement under the caret, extended over the directive
        /// statements that continue it in the same batch.
        /// </summary>
        public static RunRange FindForRewrite(IScriptAnalysis analysis, int caret)
        {
            var length = analysis.Text.Length;
            caret = Math.Max(0, Math.Min(caret, length));

            var node = analysis.StatementAt(caret);
            if (node == null) return null;

            var statements = Statements(analysis);
            var index = -1;
            for (var i = 0; i < statements.Count; i++)
            {
                if (statements[i].BatchIndex == node.BatchIndex && statements[i].Start == node.Start
                    && statements[i].End == node.End) { index = i; break; }
            }
            if (index < 0) return Find(analysis, RunMode.Current, caret);

            var first = index;
            var last = index;
            while (last + 1 < statements.Count && IsRewriteContinuation(analysis.Text, statements[last], statements[last + 1])) last++;
            while (first > 0 && IsRewriteContinuation(analysis.Text, statements[first - 1], statements[first])) first--;
            var end = statements[last].End;

            if (statements[last].Kind == ScriptNodeKind.DirectiveStatement)
            {
                // A directive ends at its first line break.
                var dend = Regex.Match(analysis.Text.Substring(statements[last].Start, statements[last].End - statements[last].Start), @"\r?\n");
                if (dend.Success) end = statements[last].Start + dend.Index;
            }

            if (caret > end)
            {
                return Find(analysis, RunMode.Current, caret);
            }

            return new RunRange { Start = StartingAt(analysis, statements[first]), End = end };
        }

        /// <summary>
        /// Whether <paramref name="next"/> is a directive statement of the same batch that follows
        /// <paramref name="prev"/> with no <c>;</c> from the start of <paramref name="prev"/> up to it.
        /// </summary>
        private static bool IsRewriteContinuation(string text, ScriptNode prev, ScriptNode next)
        {
            if (prev.BatchIndex != next.BatchIndex || next.Kind != ScriptNodeKind.DirectiveStatement) return false;
            if (prev.End > next.Start || next.Start > text.Length) return false;
            return text.Substring(prev.Start, next.Start - prev.Start).IndexOf(';') < 0;
        }

        /// <summary>
        /// Whether <paramref name="text"/> contains nothing but whitespace, comments and quoted literals.
        /// An unclosed <c>/*</c> counts as a comment to the end of the text.
        /// </summary>
        public static bool IsBlankOrComment(string text)
        {
            return Regex.Replace(text ?? string.Empty, @"'(?:''|[^'])*'|--[^\r\n]*|/\*[\s\S]*?\*/|/\*[\s\S]*\z", string.Empty, RegexOptions.Singleline).Trim().Length == 0;
        }

        /// <summary>The 0-based line <paramref name="position"/> falls on.</summary>
        public static int LineOf(string text, int position)
        {
            var line = 0;
            for (var i = 0; i < position && i < text.Length; i++)
                if (text[i] == '\n') line++;
            return line;
        }
    }
}
