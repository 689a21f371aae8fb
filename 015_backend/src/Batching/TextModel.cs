/*
 * Plans, for each batch of a script document, which statements yield result sets and which names
 * they take from directive comments, and separately collects warnings for certain statements.
 * BuildBatchResults skips empty and utility batches. For each remaining batch it pulls directive
 * comments out of the lexer tokens and ties each one to a syntax node. It then either lists every
 * result-producing statement or takes one unit name from the first plain statement. Result-set
 * counting works by node kind and, for some kinds, by scanning keyword tokens annotated with
 * bracket depth. DiagnosticChecker walks the same per-batch trees and emits a warning wherever
 * Message returns text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Analysis;
using TalnoTo.Contracts;
using TalnoTo.Editor;

namespace Batching
{
    /// <summary>
    /// Builds the per-batch <see cref="BatchResultPlan"/> list used by the result tabs: which
    /// statements return result sets, and the directive name (or unit name) used for naming.
    /// </summary>
    internal static class BatchResultPlanner
    {
        public static List<BatchResultPlan> BuildBatchResults(ScriptDocument doc)
        {
            var plans = new List<BatchResultPlan>();
            string text = doc.Text;
            // The comparison ignores case, so the dialect id matches regardless of how it is
            // cased. Sequential decides between a per-statement list and a single batch-level unit
            // name.
            bool sequential = string.Equals(doc.DialectId, Localization.DialectIds.v(), StringComparison.OrdinalIgnoreCase);
            for (int i = 0; i < doc.BatchCount; i++)
            {
                var batch = doc.GetBatchView()[i];
                if (batch.IsEmpty || batch.Kind == ScriptBatchKind.Utility) continue;
                var root = doc.GetTree(i);
                var plan = new BatchResultPlan { BatchIndex = i, Sequential = sequential };
                // A batch without a tree still gets a plan, with no statements and no unit name,
                // so plan indices keep tracking every non-empty, non-utility batch.
                if (root == null) { plans.Add(plan); continue; }
                var directives = FindResultSetDirectives(text, batch);
                var nameByNode = MapDirectivesToNodes(root, directives);
                if (sequential)
                {
                    var stmts = new List<StatementResultPlan>();
                    CollectStatements(root, text, batch, doc.DialectId, nameByNode, stmts);
                    plan.Statements = stmts;
                }
                else
                {
                    // CollectStatementNodes yields nodes depth-first, parent before children. This
                    // picks the first plain statement in that order that is neither a definition
                    // nor nested in one. Its directive, if any, names the whole batch.
                    var firstStmt = CollectStatementNodes(root).FirstOrDefault(n => n.IsStatement && !n.IsDefinition && !IsInsideDefinition(n));
                    if (firstStmt != null && nameByNode.TryGetValue(firstStmt, out var dir))
                        plan.UnitName = dir.UnitName;
                }
                plans.Add(plan);
            }
            return plans;
        }

        /// <summary>
        /// Locates every directive comment in the batch from the lexer's comment tokens.
        /// Returns start/end offsets in document coordinates plus the trimmed name.
        /// </summary>
        private static List<DirectiveMarker> FindResultSetDirectives(string text, BatchSegment batch)
        {
            var result = new List<DirectiveMarker>();
            foreach (var tok in batch.Tokens)
            {
                if (!tok.IsComment) continue;
                // Token offsets are relative to the batch, so adding batch.Start turns them into
                // document offsets. Node offsets and the text slice use document offsets.
                int docStart = batch.Start + tok.Start;
                int docEnd = batch.Start + tok.End;
                string commentText = text.Substring(docStart, docEnd - docStart);
                // Only comments that start with this marker (ordinal, case-sensitive) are
                // considered. The second marker below may appear anywhere in the comment and is
                // matched ignoring case.
                if (!commentText.StartsWith(Localization.DialectIds.W(), StringComparison.Ordinal)) continue;
                int pos = commentText.IndexOf(Localization.DialectIds.w(), StringComparison.OrdinalIgnoreCase);
                if (pos < 0) continue;
                string name = commentText.Substring(pos + 5).Trim(' ', '\t', '\r', '\n');
                // A directive with nothing but whitespace after the marker is dropped, so every
                // returned marker has a non-empty name.
                if (name.Length == 0) continue;
                result.Add(new DirectiveMarker { StartOffset = docStart, EndOffset = docEnd, UnitName = name });
            }
            return result;
        }

        /// <summary>
        /// Maps each directive to the innermost enclosing simple statement, or else to the first
        /// statement that starts after it, returning a node-to-directive dictionary. When several
        /// directives map to one node, the last one wins.
        /// </summary>
        private static Dictionary<ScriptNode, DirectiveMarker> MapDirectivesToNodes(ScriptNode root, List<DirectiveMarker> sortedDirectives)
        {
            var result = new Dictionary<ScriptNode, DirectiveMarker>();

            // Zero-width statements are excluded so they can never be chosen as enclosing or
            // following targets. The list keeps preorder, which the searches below rely on.
            var stmts = CollectStatementNodes(root).Where(n => n.IsStatement && n.End > n.Start).ToList();

            foreach (var dir in sortedDirectives)
            {
                ScriptNode enclosing = null;
                ScriptNode next = null;

                // Find the innermost enclosing statement.
                foreach (var s in stmts)
                {
                    if (dir.StartOffset >= s.Start && dir.EndOffset <= s.End)
                    {
                        // Because stmts is in preorder, a nested statement appears after its
                        // container and replaces it here when it also contains the directive. The
                        // result is the innermost match.
                        if (enclosing == null || (s.Start >= enclosing.Start && s.End <= enclosing.End))
                            enclosing = s;
                    }
                }

                // Skip if inside a definition body.
                if (enclosing != null && IsInsideDefinition(enclosing))
                    continue;

                // A directive inside a statement belongs only to that statement. Otherwise it belongs to
                // the first statement that starts after the directive.
                if (enclosing != null && !enclosing.IsCompound)
                {
                    next = enclosing;
                }
                else
                {
                    foreach (var s in stmts)
                    {
                        // When the directive sits in a compound statement, the search stays within
                        // that compound's end. Example: a directive at 10–30 in a compound at
                        // 0–200 with statements at 40–60 and 70–90 maps to the one at 40. A
                        // statement starting exactly at the directive's end qualifies.
                        if (s.Start >= dir.EndOffset && (enclosing == null || (s.End <= enclosing.End)))
                        {
                            if (!IsInsideDefinition(s))
                            {
                                next = s;
                                break;
                            }
                        }
                    }
                }

                if (next != null)
                {
                    // When two directives map to one node, the one with the larger start offset is
                    // kept, whatever order they arrive in.
                    if (!result.TryGetValue(next, out var existing) || dir.StartOffset > existing.StartOffset)
                        result[next] = dir;
                }
            }
            return result;
        }

        private static bool IsInsideDefinition(ScriptNode node)
        {
            var parent = node.Parent;
            while (parent != null)
            {
                if (parent.IsDefinition) return true;
                parent = parent.Parent;
            }
            return false;
        }

        /// <summary>
        /// Lazily yields every descendant in preorder, including non-statement nodes. Callers
        /// filter on IsStatement themselves.
        /// </summary>
        private static IEnumerable<ScriptNode> CollectStatementNodes(ScriptNode node)
        {
            foreach (var child in node.Children)
            {
                yield return child;
                foreach (var d in CollectStatementNodes(child))
                    yield return d;
            }
        }

        private static void CollectStatements(ScriptNode parent, string text, BatchSegment batch, string dialectId,
            Dictionary<ScriptNode, DirectiveMarker> nameByNode, List<StatementResultPlan> plans)
        {
            foreach (var child in parent.Children)
            {
                // Definitions are never listed or descended into, and non-statement children are
                // skipped without looking at their own children.
                if (!child.IsStatement || child.IsDefinition) continue;
                int resultSets = ResultSetCount(child, text, batch, dialectId);
                // A block that yields results is flattened into its inner statements rather than
                // listed itself. A block that yields nothing is dropped with everything inside it.
                if (child.Kind == ScriptNodeKind.BlockStatement && resultSets != 0)
                {
                    CollectStatements(child, text, batch, dialectId, nameByNode, plans);
                }
                else if (resultSets != 0)
                {
                    // Entries with a negative count are still listed and keep their directive
                    // offsets. Their Name stays null, because a name is only given when the count
                    // is positive.
                    bool hasName = nameByNode.TryGetValue(child, out var dir);
                    plans.Add(new StatementResultPlan
                    {
                        Node = child,
                        ResultSets = resultSets,
                        Name = hasName && resultSets > 0 ? dir.UnitName : null,
                        DirectiveStart = hasName ? dir.StartOffset : -1,
                        DirectiveEnd = hasName ? dir.EndOffset : -1,
                    });
                }
            }
        }

        /// <summary>
        /// Returns 1 when the node yields a result set, 0 when it yields none, and -1 for the kinds
        /// handled below as -1. CollectStatements treats any non-zero value as worth listing.
        /// </summary>
        private static int ResultSetCount(ScriptNode node, string text, BatchSegment batch, string dialectId)
        {
            switch (node.Kind)
            {
                case ScriptNodeKind.Query:
                    return QueryExecutesToResultSet(node, text, batch) ? 1 : 0;
                case ScriptNodeKind.Cte:
                case ScriptNodeKind.Values:
                case ScriptNodeKind.Show:
                case ScriptNodeKind.Describe:
                    return StatementProducesRows(node, text, batch) ? 1 : 0;
                case ScriptNodeKind.Declare:
                case ScriptNodeKind.Set:
                    return -1;
                case ScriptNodeKind.Utility:
                    // A utility node counts as -1 only when its first normalized token equals the
                    // keyword from DialectIds.X(). Otherwise it counts as 0.
                    return HasLeadingKeyword(node, text, batch, Localization.DialectIds.X()) ? -1 : 0;
                case ScriptNodeKind.UnsupportedStatement:
                    return -1;
                case ScriptNodeKind.BlockStatement:
                case ScriptNodeKind.BeginEnd:
                case ScriptNodeKind.Transaction:
                case ScriptNodeKind.ProductionTable:
                case ScriptNodeKind.NamedUnit:
                case ScriptNodeKind.Conditional:
                    bool hasResult = false;
                    foreach (var child in CollectStatementNodes(node))
                    {
                        // Only simple descendant statements outside definitions are tested. One
                        // non-zero answer is enough to stop the scan.
                        if (!child.IsStatement || child.IsDefinition || child.IsCompound) continue;
                        if (ResultSetCount(child, text, batch, dialectId) != 0)
                        {
                            hasResult = true;
                            break;
                        }
                    }
                    if (!hasResult) return 0;
                    // A BlockStatement with results reports 1, so CollectStatements expands it.
                    // Every other compound kind with results reports -1 and is listed as one
                    // entry.
                    return node.Kind != ScriptNodeKind.BlockStatement ? -1 : 1;
                default:
                    return 0;
            }
        }

        private static List<ScriptToken> BodyTokens(ScriptNode node, BatchSegment batch)
        {
            // Example: batch.Start 100 and a node spanning 120–150 give local bounds 20–50. A
            // token is kept only if it lies wholly inside them.
            int localStart = node.Start - batch.Start;
            int localEnd = node.End - batch.Start;
            return batch.Tokens.Where(t => !t.IsComment && t.Start >= localStart && t.End <= localEnd).ToList();
        }

        private static bool HasLeadingKeyword(ScriptNode node, string text, BatchSegment batch, string keyword)
        {
            return NormalizedBodyTokens(node, text, batch).Select(t => t.Text).FirstOrDefault() == keyword;
        }

        private static IEnumerable<LexToken> NormalizedBodyTokens(ScriptNode node, string text, BatchSegment batch)
        {
            int bracketDepth = 0;
            foreach (var token in BodyTokens(node, batch))
            {
                string tokenText = text.Substring(batch.Start + token.Start, token.Length);
                // The opening and closing tokens are consumed rather than yielded. Each yielded
                // token carries the nesting depth at that point, and the depth never drops below
                // zero on unbalanced input.
                if (token.Kind == LexTokenKind.Punctuation && tokenText == Localization.DialectIds.Ei()) { bracketDepth++; continue; }
                if (token.Kind == LexTokenKind.Punctuation && tokenText == Localization.DialectIds.EJ())
                {
                    bracketDepth = Math.Max(0, bracketDepth - 1);
                    continue;
                }
                yield return new LexToken
                {
                    Text = token.Kind != LexTokenKind.Keyword ? tokenText : tokenText.ToUpperInvariant(),
                    Depth = bracketDepth,
                    Kind = token.Kind,
                    RawText = tokenText,
                };
            }
        }

        private static bool QueryExecutesToResultSet(ScriptNode node, string text, BatchSegment batch)
        {
            var tokens = NormalizedBodyTokens(node, text, batch).ToList();
            // Any depth-0 occurrence of this keyword makes the query produce no result set,
            // wherever it appears in the statement.
            if (tokens.Any(t => t.Depth == 0 && t.Kind == LexTokenKind.Keyword && t.Text == Localization.DialectIds.aA()))
                return false;
            int keywordIndex = tokens.FindIndex(t => t.Depth == 0 && t.Kind == LexTokenKind.Keyword && t.Text == Localization.DialectIds.bQ());
            // Without the depth-0 keyword from DialectIds.bQ() the query is assumed to return
            // rows.
            if (keywordIndex < 0)
                return true;

            int i = keywordIndex + 1;
            // Skips a run of depth-0 modifier keywords after that keyword. After the
            // DialectIds.x() keyword, one number token is skipped as well.
            while (i < tokens.Count && tokens[i].Depth == 0 && tokens[i].Kind == LexTokenKind.Keyword
                && (tokens[i].Text == Localization.DialectIds.Y() || tokens[i].Text == Localization.DialectIds.y() || tokens[i].Text == Localization.DialectIds.x()))
            {
                bool takesNumber = tokens[i].Text == Localization.DialectIds.x();
                i++;
                if (takesNumber && i < tokens.Count && tokens[i].Kind == LexTokenKind.Number)
                    i++;
            }
            // The query is treated as producing rows unless the next two tokens are an identifier
            // followed by a string literal. That literal must start with the DialectIds.Z() prefix
            // but not with the DialectIds.z() prefix. Running out of tokens also counts as
            // producing rows.
            return i + 1 >= tokens.Count
                || tokens[i].Kind != LexTokenKind.Identifier
                || tokens[i + 1].Kind != LexTokenKind.StringLiteral
                || !tokens[i + 1].RawText.StartsWith(Localization.DialectIds.Z(), StringComparison.Ordinal)
                || tokens[i + 1].RawText.StartsWith(Localization.DialectIds.z(), StringComparison.Ordinal);
        }

        private static bool StatementProducesRows(ScriptNode node, string text, BatchSegment batch)
        {
            var tokens = NormalizedBodyTokens(node, text, batch).ToList();
            // The first depth-0 match of either keyword is the anchor. If neither appears, the
            // statement yields no rows.
            int keywordIndex = tokens.FindIndex(t => t.Depth == 0 && t.Kind == LexTokenKind.Keyword
                && (t.Text == Localization.DialectIds.bZ() || t.Text == Localization.DialectIds.cc()));
            if (keywordIndex < 0) return false;
            for (int i = keywordIndex + 1; i < tokens.Count; i++)
            {
                // Only occurrences after the anchor are checked here. This differs from
                // QueryExecutesToResultSet, which checks the whole statement.
                if (tokens[i].Depth == 0 && tokens[i].Kind == LexTokenKind.Keyword && tokens[i].Text == Localization.DialectIds.aA())
                    return false;
            }
            return true;
        }

        private sealed class DirectiveMarker
        {
            public int StartOffset;
            public int EndOffset;
            public string UnitName;
        }

        private struct LexToken
        {
            public string Text;
            public int Depth;
            public LexTokenKind Kind;
            public string RawText;
        }
    }

    /// <summary>Diagnostic-side result-control/session-option checks on lexer tokens.</summary>
    internal static class DiagnosticChecker
    {
        public static IReadOnlyList<ScriptDiagnostic> GetDiagnostics(ScriptDocument doc)
        {
            var list = new List<ScriptDiagnostic>();
            string dialect = doc.DialectId;
            // For the dialect id from DialectIds.h(), no diagnostics are produced at all.
            if (dialect == Localization.DialectIds.h())
                return list;
            for (int i = 0; i < doc.BatchCount; i++)
            {
                var batch = doc.GetBatchView()[i];
                if (batch.Kind == ScriptBatchKind.Utility || batch.IsEmpty) continue;
                var root = doc.GetTree(i);
                if (root == null) continue;
                WalkStatements(doc, root, dialect, list);
            }
            return list;
        }

        private static void WalkStatements(ScriptDocument doc, ScriptNode node, string dialect, List<ScriptDiagnostic> list)
        {
            string message = Message(doc, node, dialect);
            if (message != null)
            {
                list.Add(new ScriptDiagnostic
                {
                    Code = Localization.DialectIds.aa(),
                    Severity = ScriptSeverity.Warning,
                    Start = node.Start,
                    Length = Math.Max(1, node.End - node.Start),
                    Line = doc.LineOf(node.Start),
                    Message = Localization.DialectIds.aB() + message + Localization.DialectIds.ab(),
                });
            }
            foreach (var child in node.Children)
            {
                // Recursion follows statement children and Unit nodes only. Statements nested
                // under any other node kind are never checked.
                if (child.IsStatement || child.Kind == ScriptNodeKind.Unit)
                    WalkStatements(doc, child, dialect, list);
            }
        }

        private static string Message(ScriptDocument doc, ScriptNode node, string dialect)
        {
            if (!node.IsStatement) return null;
            // nonSql is true for any dialect other than the two ids from G() and I(). In those
            // dialects every client statement is flagged.
            bool nonSql = dialect != Localization.DialectIds.G() && dialect != Localization.DialectIds.I();
            if (node.Kind == ScriptNodeKind.ClientStatement)
            {
                if (nonSql || dialect == Localization.DialectIds.g() || dialect == Localization.DialectIds.H())
                    return Localization.DialectIds.aC();
            }
            // A client statement that was not flagged above gets no other check.
            if (node.Kind == ScriptNodeKind.ClientStatement) return null;

            if (dialect == Localization.DialectIds.G())
            {
                if (node.Kind == ScriptNodeKind.UnsupportedStatement || node.Kind == ScriptNodeKind.Set)
                {
                    string first = FirstIdentifier(doc.Text, node.Start);
                    if (first == Localization.DialectIds.ac() || first == Localization.DialectIds.aD())
                        return first;
                }
            }
            if (dialect == Localization.DialectIds.I())
            {
                if (node.Kind == ScriptNodeKind.UnsupportedStatement || node.Kind == ScriptNodeKind.Set)
                {
                    string s = doc.Text;
                    if (FirstIdentifier(s, node.Start) == Localization.DialectIds.ad())
                    {
                        int p = node.Start + 7;
                        while (p < s.Length && (s[p] == ' ' || s[p] == '\t')) p++;
                        // The identifier after the leading one, past spaces and tabs, decides the
                        // result. The warning is raised unless that identifier is the one from
                        // DialectIds.aE().
                        if (FirstIdentifier(s, p) != Localization.DialectIds.aE()) return Localization.DialectIds.ad();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads letters, digits and underscores starting at offset and upper-cases them. If the
        /// character at offset is not one of these, it returns an empty string.
        /// </summary>
        private static string FirstIdentifier(string text, int offset)
        {
            int p = offset;
            while (p < text.Length && (char.IsLetterOrDigit(text[p]) || text[p] == '_')) p++;
            return text.Substring(offset, p - offset).ToUpperInvariant();
        }
    }
}
