using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;
using TalnoTo.Editor;

namespace Batching
{
    /// <summary>Queries: CTEs, query expressions and their scopes, FROM sources, select items and the
    /// references inside expressions.</summary>
    internal sealed partial class ScriptParser
    {
        private void Ctes(ScriptNode owner, ScriptScope scope, int lim)
        {
            p++;
            bool recursive = W(p, "RECURSIVE");
            if (recursive) p++;
            while (p < lim && Nameish(p))
            {
                int nameToken = p++;
                var node = Node(ScriptNodeKind.CommonTableExpression, owner, nameToken);
                node.Name = Unquote(nameToken);
                var cte = new ScriptCte
                {
                    Name = node.Name,
                    NameStart = t[nameToken].S,
                    NameEnd = t[nameToken].E,
                    Start = t[nameToken].S,
                    IsRecursive = recursive,
                    Query = node
                };
                ((List<ScriptCte>)scope.Ctes).Add(cte);
                if (Is(p, "(")) cte.Columns = NameList(lim);
                if (W(p, "AS")) p++;
                if (W(p, "NOT")) p++;
                if (W(p, "MATERIALIZED")) p++;
                if (Is(p, "("))
                {
                    int close = CloseParen(p, lim);
                    for (int i = p; i < close && !cte.IsRecursive; i++)
                        cte.IsRecursive = Nameish(i) && string.Equals(Unquote(i), cte.Name, StringComparison.OrdinalIgnoreCase) && !Is(i + 1, "(");
                    p++;
                    Query(node, close);
                    p = After(close, lim);
                }
                Finish(node);
                cte.End = node.End;
                if (!Is(p, ",")) break;
                p++;
            }
        }

        /// <summary>A query expression: SELECT cores joined by set operators, a parenthesised query,
        /// or a WITH clause in front of them; each SELECT core becomes a child of <paramref name="parent"/>.</summary>
        private void Query(ScriptNode parent, int lim)
        {
            if (IsCteStart(p))
            {
                var saved = cur;
                var scope = parent.Scope ?? Scope(parent);
                cur = scope;
                Ctes(parent, scope, lim);
                Query(parent, lim);
                cur = saved;
                return;
            }
            while (p < lim)
            {
                if (W(p, "SELECT")) SelectCore(parent, lim);
                else if (Is(p, "(") && (W(p + 1, "SELECT") || W(p + 1, "WITH") || Is(p + 1, "(")))
                {
                    int close = CloseParen(p, lim);
                    p++;
                    Query(parent, close);
                    p = After(close, lim);
                }
                else break;
                if (p >= lim || !SetOperators.Contains(Word(p) ?? string.Empty)) break;
                p++;
                if (W(p, "ALL") || W(p, "DISTINCT")) p++;
            }
        }

        private void SelectCore(ScriptNode parent, int lim)
        {
            var node = Node(ScriptNodeKind.QueryExpression, parent, p);
            var saved = cur;
            var scope = Scope(node);
            cur = scope;
            p++;
            while (p < lim)
            {
                if (SelectModifiers.Contains(Word(p) ?? string.Empty))
                {
                    p++;
                    if (W(p, "ON") && Is(p + 1, "(")) p = After(CloseParen(p + 1, lim), lim);
                }
                else if (W(p, "TOP"))
                {
                    p = Is(p + 1, "(") ? After(CloseParen(p + 1, lim), lim) : p + 2;
                    if (W(p, "PERCENT")) p++;
                    if (W(p, "WITH") && W(p + 1, "TIES")) p += 2;
                }
                else break;
            }
            while (p < lim)
            {
                int e = ClauseEnd(p, lim, true, null);
                if (e > p) SelectItem(node, scope, p, e);
                p = e;
                if (!Is(p, ",")) break;
                p++;
            }
            while (p < lim && !Is(p, ")") && !SetOperators.Contains(Word(p) ?? string.Empty))
            {
                string w = Word(p++);
                if (w == "FROM") FromList(node, scope, lim, true);
                else if (w == "INTO") Into(node, scope, lim);
                else
                {
                    int e = ClauseEnd(p, lim, false, null);
                    ScanExpr(node, node, e, true);
                    p = e;
                }
            }
            Finish(node);
            cur = saved;
        }

        private void SelectItem(ScriptNode node, ScriptScope scope, int from, int to)
        {
            var item = new ScriptSelectItem { Start = t[from].S, End = t[to - 1].E };
            int a = from, b = to;
            int alias = -1;
            if (b - a >= 3 && W(b - 2, "AS") && AliasToken(b - 1, true))
            {
                alias = b - 1;
                b -= 2;
            }
            else if (b - a >= 2 && AliasToken(b - 1, false) && AllowsAlias(b - 2))
            {
                alias = b - 1;
                b -= 1;
            }
            else if (tsql && b - a >= 3 && IsNameWord(a) && Is(a + 1, "="))
            {
                alias = a;
                a += 2;
            }
            if (alias >= 0)
            {
                item.Name = Unquote(alias);
                item.IsAlias = true;
                item.AliasStart = t[alias].S;
                item.AliasEnd = t[alias].E;
            }
            if (b - a == 1 && Is(a, "*")) item.IsStar = true;
            else if (b - a >= 3 && Is(b - 1, "*") && Is(b - 2, ".") && Nameish(b - 3))
            {
                item.IsStar = true;
                item.StarQualifier = Unquote(b - 3);
            }
            else if (alias < 0 && Nameish(b - 1) && IsChain(a, b)) item.Name = Unquote(b - 1);
            ((List<ScriptSelectItem>)scope.SelectItems).Add(item);
            p = a;
            ScanExpr(node, node, b, true);
        }

        private bool IsChain(int a, int b)
        {
            for (int i = a; i < b; i++)
                if ((i - a) % 2 == 0 ? !Nameish(i) : !Is(i, ".")) return false;
            return (b - a) % 2 == 1;
        }

        private bool AliasToken(int i, bool afterAs)
        {
            if (i >= t.Count) return false;
            if (t[i].K == LexTokenKind.QuotedIdentifier) return true;
            return t[i].K == LexTokenKind.Identifier && !Reserved.Contains(t[i].U) && !ClauseWords.Contains(t[i].U) && (afterAs || t[i].Plain);
        }

        private bool AllowsAlias(int i)
        {
            var k = t[i];
            if (k.K == LexTokenKind.Identifier) return !NoAliasAfter.Contains(k.U);
            return k.K == LexTokenKind.QuotedIdentifier || k.K == LexTokenKind.Number || k.K == LexTokenKind.String
                || k.K == LexTokenKind.Variable || k.K == LexTokenKind.TempObject || Is(i, ")");
        }

        /// <summary>SELECT … INTO: a temporary table the query creates (T-SQL), or the variables it fills.</summary>
        private void Into(ScriptNode node, ScriptScope scope, int lim)
        {
            int e = ClauseEnd(p, lim, false, null);
            for (; p < e; p++)
            {
                if (t[p].K == LexTokenKind.TempObject)
                {
                    var items = scope.SelectItems;
                    var columns = items.All(i => !i.IsStar && i.Name != null) ? items.Select(i => i.Name).ToList() : null;
                    Declare(ScriptDeclarationKind.Table, p, p, p + 1, null, columns);
                }
                else if (t[p].K == LexTokenKind.Variable || !tsql && IsNameWord(p) && !Is(p + 1, "."))
                    Ref(ScriptReferenceKind.Unqualified, Single(p), node);
            }
        }

        private void FromList(ScriptNode owner, ScriptScope scope, int lim, bool first)
        {
            while (p < lim)
            {
                if (first) Factor(owner, scope, lim);
                first = true;
                bool more = false;
                while (p < lim && !more)
                {
                    string w = Word(p) ?? string.Empty;
                    if (Is(p, ","))
                    {
                        p++;
                        more = true;
                    }
                    else if (w == "ON")
                    {
                        p++;
                        int e = ClauseEnd(p, lim, true, JoinWords);
                        ScanExpr(owner, scope.Node, e, true);
                        p = e;
                    }
                    else if (w == "USING" && Is(p + 1, "(")) p = After(CloseParen(p + 1, lim), lim);
                    else if (JoinWords.Contains(w))
                    {
                        while (p < lim && JoinWords.Contains(Word(p) ?? string.Empty) && !JoinHeads.Contains(Word(p))) p++;
                        if (JoinHeads.Contains(Word(p) ?? string.Empty)) p++;
                        more = true;
                    }
                    else return;
                }
                if (!more) return;
            }
        }

        private void Factor(ScriptNode owner, ScriptScope scope, int lim)
        {
            if (p >= lim) return;
            int s0 = p;
            if (W(p, "LATERAL") || W(p, "ONLY")) p++;
            ScriptSource source;
            ScriptNode wrapper = null;
            Name n = null;
            if (Is(p, "("))
            {
                int close = CloseParen(p, lim);
                if (W(p + 1, "SELECT") || W(p + 1, "WITH") || Is(p + 1, "(") && W(p + 2, "SELECT"))
                {
                    wrapper = Node(ScriptNodeKind.Source, owner, p);
                    p++;
                    Query(wrapper, close);
                    p = After(close, lim);
                    source = new ScriptSource { Kind = ScriptSourceKind.Subquery, Query = wrapper };
                }
                else if (W(p + 1, "VALUES"))
                {
                    p += 2;
                    ScanExpr(owner, scope.Node, close, false);
                    p = After(close, lim);
                    source = new ScriptSource { Kind = ScriptSourceKind.Subquery };
                }
                else
                {
                    p++;
                    FromList(owner, scope, close, true);
                    p = After(close, lim);
                    return;
                }
            }
            else if (Nameish(p) || t[p].K == LexTokenKind.Variable)
            {
                if (t[p].K == LexTokenKind.Identifier && !Is(p + 1, ".") && (Reserved.Contains(t[p].U) || ClauseWords.Contains(t[p].U))) return;
                n = ReadName(lim);
                if (Is(p, "("))
                {
                    int close = CloseParen(p, lim);
                    Ref(ScriptReferenceKind.Routine, n, scope.Node);
                    p++;
                    ScanExpr(owner, scope.Node, close, true);
                    p = After(close, lim);
                    source = new ScriptSource { Kind = ScriptSourceKind.FunctionSource };
                }
                else
                {
                    var cte = n.Parts.Count == 1 ? FindCte(n.Last) : null;
                    bool pseudo = triggerTable != null && n.Parts.Count == 1
                        && (string.Equals(n.Last, "inserted", StringComparison.OrdinalIgnoreCase) || string.Equals(n.Last, "deleted", StringComparison.OrdinalIgnoreCase));
                    var kind = t[s0].K == LexTokenKind.TempObject || t[s0].K == LexTokenKind.Variable ? ScriptSourceKind.Table
                        : cte != null ? ScriptSourceKind.Cte : ScriptSourceKind.Named;
                    if (kind != ScriptSourceKind.Table && !pseudo) Ref(ScriptReferenceKind.Qualified, n, scope.Node);
                    source = new ScriptSource { Kind = kind, Cte = cte, Parts = pseudo ? triggerTable : n.Parts.ToArray() };
                    if (pseudo) source.Alias = n.Last;
                }
                if (source.Kind == ScriptSourceKind.FunctionSource) source.Parts = n.Parts.ToArray();
                source.NameStart = n.S[0];
                source.NameEnd = n.E[n.E.Count - 1];
            }
            else return;

            if (W(p, "AS") && p + 1 < lim && AliasToken(p + 1, true)) p++;
            if (p < lim && AliasToken(p, W(p - 1, "AS")))
            {
                Alias(source);
                if (Is(p, "(") && source.Kind != ScriptSourceKind.Named) source.Columns = NameList(lim);
            }
            while (p < lim && (W(p, "WITH") && Is(p + 1, "(") || (W(p, "USE") || W(p, "FORCE") || W(p, "IGNORE")) && (W(p + 1, "INDEX") || W(p + 1, "KEY"))))
                p = After(CloseParen(p, lim), lim);
            source.Start = t[s0].S;
            source.End = t[p - 1].E;
            if (wrapper != null) wrapper.End = source.End;
            source.Name = source.Alias ?? (source.Parts.Count > 0 ? source.Parts[source.Parts.Count - 1] : null);
            Sources(scope).Add(source);
        }

        private void Alias(ScriptSource source)
        {
            source.Alias = Unquote(p);
            source.AliasStart = t[p].S;
            source.AliasEnd = t[p].E;
            p++;
        }

        /// <summary>The index where the clause starting at <paramref name="from"/> ends: a clause keyword,
        /// an unbalanced <c>)</c> or, when asked, a comma, all outside parentheses and CASE … END.</summary>
        private int ClauseEnd(int from, int lim, bool comma, HashSet<string> extra)
        {
            int depth = 0, cases = 0;
            for (int i = from; i < lim; i++)
            {
                if (Is(i, "(")) depth++;
                else if (Is(i, ")"))
                {
                    if (depth == 0) return i;
                    depth--;
                }
                else if (depth > 0) continue;
                else if (comma && Is(i, ",")) return i;
                else if (t[i].K == LexTokenKind.Identifier && !t[i].Plain)
                {
                    string w = t[i].U;
                    if (w == "CASE") cases++;
                    else if (w == "END" && cases > 0) cases--;
                    else if (cases == 0 && (ClauseWords.Contains(w) || extra != null && extra.Contains(w))) return i;
                }
            }
            return lim;
        }

        private void ScanExpr(ScriptNode owner, ScriptNode scope, int lim, bool columns)
        {
            while (p < lim) Step(owner, scope, lim, columns);
        }

        /// <summary>Reads one thing of an expression: a subquery, a variable, a function call, a column
        /// reference (qualified ones always; single names when <paramref name="columns"/>) or any other token.</summary>
        private void Step(ScriptNode owner, ScriptNode scope, int lim, bool columns)
        {
            var k = t[p];
            if (Is(p, "("))
            {
                if (W(p + 1, "SELECT") || IsCteStart(p + 1))
                {
                    int close = CloseParen(p, lim);
                    p++;
                    Query(owner, close);
                    p = After(close, lim);
                }
                else p++;
                return;
            }
            if (W(p, "SELECT"))
            {
                Query(owner, lim);
                return;
            }
            if (k.K == LexTokenKind.Variable)
            {
                if (Is(p + 1, ".") && Nameish(p + 2)) Ref(ScriptReferenceKind.Function, ReadName(lim), scope);
                else Ref(ScriptReferenceKind.Unqualified, Single(p++), scope);
                return;
            }
            if (!Nameish(p))
            {
                p++;
                return;
            }
            bool chain = Is(p + 1, ".");
            bool skip = p > 0 && (Is(p - 1, ":") || Is(p - 1, ".") || NoColumnAfter.Contains(Word(p - 1) ?? string.Empty));
            if (k.K == LexTokenKind.Identifier && !chain && (!k.Plain || Reserved.Contains(k.U)))
            {
                if (Is(p + 1, "(") && !NotFunctions.Contains(k.U) && !skip) Ref(ScriptReferenceKind.Routine, Single(p), scope);
                p++;
                return;
            }
            var n = ReadName(lim);
            if (skip || n.Parts.Count > 1 && string.Equals(n.Parts[0], "excluded", StringComparison.OrdinalIgnoreCase)) return;
            if (Is(p, "(")) Ref(ScriptReferenceKind.Routine, n, scope);
            else if (n.Last == "*" || n.Last.Length == 0)
            {
                if (n.Parts.Count > 1) Ref(ScriptReferenceKind.DotQualifiedFunction, n, scope);
            }
            else if (n.Parts.Count == 1 && procVars.Contains(n.Last)) Ref(ScriptReferenceKind.Unqualified, n, scope);
            else if (n.Parts.Count > 1 || columns) Ref(ScriptReferenceKind.Function, n, scope);
        }
    }
}
