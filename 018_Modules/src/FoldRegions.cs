/*
 * Computes zero-based line ranges that the editor can fold. Ranges come from multi-line statements
 * in each batch's syntax tree, from multi-line block comments, and from pairs of line comments
 * that open and close a fold. Statement ranges are collected first and comment ranges are added
 * after. Dedupe then merges ranges that start on the same line and sorts them. LineIndex maps
 * character offsets to line numbers for all of these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Computes the collapsible regions of the script: one per multi-line
    /// statement (from its first keyword to its end) plus multi-line block
    /// comments and regions between paired fold markers. Single-line units
    /// gain nothing from folding and are skipped.
    /// </summary>
    public static class FoldRegions
    {
        /// <summary>
        /// For text longer than this many characters, no regions are computed.
        /// </summary>
        public const int MaxLength = 3000000;

        public static IList<FoldRegion> Compute(IScriptAnalysis analysis, string text)
        {
            var regions = new List<FoldRegion>();
            if (string.IsNullOrEmpty(text) || text.Length > MaxLength)
            {
                return regions;
            }

            var lines = new LineIndex(text);

            foreach (var batch in analysis.Batches)
            {
                if (batch.IsEmpty ||
                    batch.Kind == ScriptBatchKind.BlankOrComment)
                {
                    continue;
                }

                // A batch with no tree adds no statement regions, but its comments are still
                // scanned later.
                var tree = analysis.GetTree(batch.Index);
                if (tree == null)
                {
                    continue;
                }

                foreach (var child in tree.Children)
                {
                    Collect(child, lines, regions);
                }
            }

            CollectComments(text, lines, regions);

            return Dedupe(regions);
        }

        /// <summary>
        /// Node End is treated as exclusive, so End - 1 is the node's last character. Children are
        /// visited whether or not the node itself became a region.
        /// </summary>
        private static void Collect(
            ScriptNode node, LineIndex lines, List<FoldRegion> regions)
        {
            if (node.IsStatement && node.End > node.Start)
            {
                int startLine = lines.LineOf(node.Start);
                int endLine = lines.LineOf(node.End - 1);

                if (endLine > startLine)
                {
                    regions.Add(new FoldRegion(startLine, endLine));
                }
            }

            foreach (var child in node.Children)
            {
                Collect(child, lines, regions);
            }
        }

        /// <summary>
        /// Drops ranges that end on or before their own start line. Ranges sharing a start line are
        /// merged, keeping the furthest end line: (3,5) and (3,9) become (3,9).
        /// </summary>
        private static IList<FoldRegion> Dedupe(List<FoldRegion> regions)
        {
            return regions
                .Where(r => r.EndLine > r.StartLine)
                .GroupBy(r => r.StartLine)
                .Select(g => new FoldRegion(g.Key, g.Max(r => r.EndLine)))
                .OrderBy(r => r.StartLine)
                .ToList();
        }

        private static void CollectComments(
            string text, LineIndex lines, List<FoldRegion> regions)
        {
            // Holds the start lines of fold-begin markers that are still open. An end marker
            // closes the most recent one, so pairs can nest, and any begin left unclosed produces
            // no region.
            var openFolds = new Stack<int>();

            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];

                // Skips over single-quoted literals, where two quotes in a row stand for one
                // quote, so comment markers inside strings are ignored.
                if (c == '\'')
                {
                    i++;
                    while (i < text.Length)
                    {
                        if (text[i] == '\'')
                        {
                            if (i + 1 < text.Length && text[i + 1] == '\'')
                            {
                                i += 2;
                                continue;
                            }

                            i++;
                            break;
                        }

                        i++;
                    }

                    continue;
                }

                if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
                {
                    int end = i;
                    while (end < text.Length &&
                           text[end] != '\n' && text[end] != '\r')
                    {
                        end++;
                    }

                    // The comment body runs to the line break or the end of the text, trimmed. The
                    // end marker is tested first, so a body that starts with both markers counts
                    // as an end.
                    string body = text.Substring(i + 2, end - i - 2).Trim();

                    if (body.StartsWith(
                            StringTable.FoldEndMarker(),
                            StringComparison.OrdinalIgnoreCase))
                    {
                        // An end marker with no open begin is ignored.
                        if (openFolds.Count > 0)
                        {
                            regions.Add(new FoldRegion(
                                openFolds.Pop(), lines.LineOf(i)));
                        }
                    }
                    else if (body.StartsWith(
                            StringTable.FoldBeginMarker(),
                            StringComparison.OrdinalIgnoreCase))
                    {
                        // Word-boundary check right after the marker.
                        if (body.Length == 4
                            || !char.IsLetterOrDigit(body[4]))
                        {
                            openFolds.Push(lines.LineOf(i));
                        }
                    }

                    i = end;
                    continue;
                }

                if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    // An unterminated block comment runs to the end of the text.
                    int close = text.IndexOf(
                        StringTable.BlockCommentEnd(), i + 2, StringComparison.Ordinal);
                    int end = close < 0 ? text.Length : close + 2;
                    int startLine = lines.LineOf(i);
                    int endLine = lines.LineOf(Math.Max(i, end - 1));

                    if (endLine > startLine)
                    {
                        regions.Add(new FoldRegion(startLine, endLine));
                    }

                    i = end;
                    continue;
                }

                i++;
            }
        }

        /// <summary>
        /// Stores the start offset of each line. "\n", "\r\n" and a lone "\r" each end one line,
        /// because a '\r' followed by '\n' is skipped and the '\n' records the break.
        /// </summary>
        private sealed class LineIndex
        {
            private readonly List<int> starts = new List<int> { 0 };

            public LineIndex(string text)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    if (text[i] == '\n')
                    {
                        starts.Add(i + 1);
                    }
                    else if (text[i] == '\r')
                    {
                        if (i + 1 >= text.Length || text[i + 1] != '\n')
                        {
                            starts.Add(i + 1);
                        }
                    }
                }
            }

            public int LineOf(int offset)
            {
                int n = starts.BinarySearch(offset);
                if (n < 0)
                {
                    return ~n - 1;
                }

                return n;
            }
        }
    }
}
