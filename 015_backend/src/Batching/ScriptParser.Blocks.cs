using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;
using TalnoTo.Editor;

namespace Batching
{
    /// <summary>Compound statements (blocks, IF, loops, TRY/CATCH, CASE), declarations and the CREATE
    /// statements of views, routines, triggers and temporary tables.</summary>
    internal sealed partial class ScriptParser
    {
        private ScriptNode Block(ScriptNode parent)
        {
            var node = Node(ScriptNodeKind.Block, parent, p);
            p++;
            if (W(p, "NOT") && W(p + 1, "ATOMIC")) p += 2;
            else if (W(p, "ATOMIC")) p++;
            Statements(node, EndStops);
            EndOf(node, null);
            return node;
        }

        /// <summary>END, the word it repeats (END IF, END LOOP …) or a label, and the <c>;</c>.</summary>
        private void EndOf(ScriptNode node, string second)
        {
            if (W(p, "END"))
            {
                p++;
                if (second != null && W(p, second)) p++;
                if (!tsql && IsNameWord(p) && (p + 1 >= t.Count || Is(p + 1, ";"))) p++;
            }
            Finish(node);
            Semicolon(node);
        }

        private ScriptNode TryCatch(ScriptNode parent)
        {
            var node = Node(ScriptNodeKind.TryCatch, parent, p);
            p += 2;
            Statements(node, EndStops);
            if (W(p, "END") && W(p + 1, "TRY")) p += 2;
            if (Is(p, ";")) p++;
            if (W(p, "BEGIN") && W(p + 1, "CATCH"))
            {
                p += 2;
                Statements(node, EndStops);
                if (W(p, "END") && W(p + 1, "CATCH")) p += 2;
            }
            Finish(node);
            Semicolon(node);
            return node;
        }

        /// <summary>PL/SQL: [DECLARE declarations] BEGIN statements [EXCEPTION handlers] END [name];</summary>
        private ScriptNode PlBlock(ScriptNode parent)
        {
            var node = Node(ScriptNodeKind.Block, parent, p);
            if (W(p, "DECLARE"))
            {
                p++;
                DeclSection(node);
            }
            PlBody(node);
            return node;
        }

        private void PlBody(ScriptNode node)
        {
            if (W(p, "BEGIN"))
            {
                p++;
                Statements(node, new[] { "END", "EXCEPTION" });
                if (W(p, "EXCEPTION"))
                {
                    p++;
                    while (W(p, "WHEN"))
                    {
                        while (p < t.Count && !W(p, "THEN")) p++;
                        p++;
                        Statements(node, new[] { "END", "WHEN" });
                    }
                }
            }
            EndOf(node, null);
        }

        /// <summary>The declarations of a PL/SQL block or routine, up to its BEGIN.</summary>
        private void DeclSection(ScriptNode parent)
        {
            while (p < t.Count && !W(p, "BEGIN") && !W(p, "END"))
            {
                int before = p;
                int lim = FindEnd(p, NoStops);
                if (W(p, "CURSOR") && Nameish(p + 1))
                {
                    var node = Node(ScriptNodeKind.Cursor, parent, p);
                    int nameToken = p + 1;
                    node.Name = Unquote(nameToken);
                    p += 2;
                    while (p < lim && !W(p, "IS")) p++;
                    p++;
                    Query(node, lim);
                    Declare(ScriptDeclarationKind.Cursor, nameToken, before, lim, null, ColumnsOf(node));
                    cursors[node.Name] = node;
                    p = Math.Max(p, lim);
                    Finish(node);
                    Semicolon(node);
                }
                else
                {
                    var node = Node(ScriptNodeKind.Declare, parent, p);
                    if (IsNameWord(p) && !DeclSectionWords.Contains(Word(p) ?? string.Empty) && lim > p + 1)
                    {
                        int typeStart = W(p + 1, "CONSTANT") ? p + 2 : p + 1;
                        int typeEnd = typeStart;
                        while (typeEnd < lim && !Is(typeEnd, ":") && !W(typeEnd, "DEFAULT") && !W(typeEnd, "NOT")) typeEnd++;
                        Declare(ScriptDeclarationKind.Variable, p, p, lim, TextOf(typeStart, typeEnd));
                        procVars.Add(Unquote(p));
                        p = typeEnd;
                    }
                    ScanExpr(node, cur?.Node, lim, false);
                    p = Math.Max(p, lim);
                    Finish(node);
                    Semicolon(node);
                }
                if (p == before) p++;
            }
        }

        private IReadOnlyList<string> ColumnsOf(ScriptNode node)
        {
            var query = node.Children.FirstOrDefault(c => c.Kind == ScriptNodeKind.QueryExpression);
            if (query == null || query.Scope.SelectItems.Any(i => i.IsStar || i.Name == null)) return null;
            return query.Scope.SelectItems.Select(i => i.Name).ToList();
        }

        private ScriptNode IfTsql(ScriptNode parent, string[] stops)
        {
            var node = Node(ScriptNodeKind.If, parent, p);
            int lim = FindEnd(p, stops);
            p++;
            ScanExpr(node, cur?.Node, lim, false);
            var bodyStops = stops.Concat(new[] { "ELSE" }).ToArray();
            if (p < t.Count && !Is(p, ";") && Array.IndexOf(bodyStops, Word(p)) < 0) Statement(node, bodyStops);
            if (W(p, "ELSE"))
            {
                var branch = Node(ScriptNodeKind.ElseClause, node, p);
                p++;
                if (p < t.Count && Array.IndexOf(stops, Word(p)) < 0) Statement(branch, stops);
                Finish(branch);
            }
            Finish(node);
            return node;
        }

        /// <summary>IF … THEN … [ELSIF|ELSEIF … THEN …] [ELSE …] END IF of PL/SQL and MySQL routines.</summary>
        private ScriptNode IfBlock(ScriptNode parent)
        {
            var node = Node(ScriptNodeKind.If, parent, p);
            var stops = new[] { "ELSE", "ELSIF", "ELSEIF", "END" };
            var owner = node;
            while (p < t.Count)
            {
                p++;
                Condition(owner, "THEN");
                Statements(owner, stops);
                if (W(p, "ELSIF") || W(p, "ELSEIF"))
                {
                    Finish(owner);
                    owner = Node(ScriptNodeKind.ElseClause, node, p);
                    continue;
                }
                if (W(p, "ELSE"))
                {
                    Finish(owner);
                    owner = Node(ScriptNodeKind.ElseClause, node, p);
                    p++;
                    Statements(owner, EndStops);
                }
                break;
            }
            if (owner != node) Finish(owner);
            EndOf(node, "IF");
            return node;
        }

        /// <summary>Reads a condition up to one of <paramref name="words"/> (THEN, DO, LOOP) and steps over it.</summary>
        private void Condition(ScriptNode owner, params string[] words)
        {
            int e = p;
            while (e < t.Count && Array.IndexOf(words, Word(e)) < 0 && !Is(e, ";")) e++;
            ScanExpr(owner, cur?.Node, e, false);
            p = e;
            if (Array.IndexOf(words, Word(p)) >= 0) p++;
        }

        private ScriptNode While(ScriptNode parent, string[] stops)
        {
            var node = Node(ScriptNodeKind.While, parent, p);
            if (tsql)
            {
                int lim = FindEnd(p, stops);
                p++;
                ScanExpr(node, cur?.Node, lim, false);
                if (p < t.Count && !Is(p, ";") && Array.IndexOf(stops, Word(p)) < 0) Statement(node, stops);
                Finish(node);
                return node;
            }
            p++;
            Condition(node, "DO", "LOOP");
            Statements(node, EndStops);
            EndOf(node, oracle ? "LOOP" : "WHILE");
            return node;
        }

        private ScriptNode Loop(ScriptNode parent)
        {
            var node = Node(ScriptNodeKind.Loop, parent, p);
            bool repeat = W(p, "REPEAT");
            p++;
            Statements(node, repeat ? new[] { "UNTIL", "END" } : EndStops);
            if (W(p, "UNTIL"))
            {
                int e = ++p;
                while (e < t.Count && !W(e, "END") && !Is(e, ";")) e++;
                ScanExpr(node, cur?.Node, e, false);
            }
            EndOf(node, repeat ? "REPEAT" : "LOOP");
            return node;
        }

        /// <summary>PL/SQL FOR r IN cursor|(query)|a..b LOOP … END LOOP: the record is a source of the loop.</summary>
        private ScriptNode ForLoop(ScriptNode parent)
        {
            var node = Node(ScriptNodeKind.Loop, parent, p);
            var saved = cur;
            var scope = Scope(node);
            cur = scope;
            p++;
            int record = IsNameWord(p) ? p : -1;
            p++;
            if (W(p, "IN")) p++;
            if (W(p, "REVERSE")) p++;
            ScriptNode query = null;
            if (Is(p, "(") && (W(p + 1, "SELECT") || W(p + 1, "WITH")))
            {
                int close = CloseParen(p, t.Count);
                query = Node(ScriptNodeKind.Source, node, p);
                p++;
                Query(query, close);
                p = After(close, t.Count);
                Finish(query);
            }
            else if (Nameish(p)) cursors.TryGetValue(Unquote(p), out query);
            if (record >= 0 && query != null)
                Sources(scope).Add(new ScriptSource
                {
                    Kind = ScriptSourceKind.Subquery,
                    Name = Unquote(record),
                    Query = query,
                    Start = t[record].S,
                    End = t[record].E,
                    NameStart = t[record].S,
                    NameEnd = t[record].E
                });
            Condition(node, "LOOP");
            Statements(node, EndStops);
            cur = saved;
            EndOf(node, "LOOP");
            return node;
        }

        private ScriptNode CaseStatement(ScriptNode parent)
        {
            var node = Node(ScriptNodeKind.Case, parent, p);
            p++;
            var stops = new[] { "WHEN", "ELSE", "END" };
            while (p < t.Count && !W(p, "WHEN") && !W(p, "END")) p++;
            while (W(p, "WHEN"))
            {
                p++;
                Condition(node, "THEN");
                Statements(node, stops);
            }
            if (W(p, "ELSE"))
            {
                p++;
                Statements(node, EndStops);
            }
            EndOf(node, "CASE");
            return node;
        }

        // ----- declarations -----

        /// <summary>T-SQL DECLARE: variables, table variables, or a cursor over a query.</summary>
        private ScriptNode DeclareTsql(ScriptNode parent, string[] stops)
        {
            int lim = FindEnd(p, stops);
            int at = p + 2;
            while (W(at, "INSENSITIVE") || W(at, "SCROLL")) at++;
            if (W(at, "CURSOR") && Nameish(p + 1)) return Cursor(parent, p + 1, lim);
            var node = Node(ScriptNodeKind.Declare, parent, p);
            p++;
            while (p < lim)
            {
                if (t[p].K != LexTokenKind.Variable)
                {
                    Step(node, cur?.Node, lim, false);
                    continue;
                }
                int nameToken = p++;
                if (W(p, "AS")) p++;
                if (W(p, "TABLE") && Is(p + 1, "("))
                {
                    p++;
                    int close = CloseParen(p, lim);
                    var columns = ColumnDefinitions(close);
                    Declare(ScriptDeclarationKind.TableVariable, nameToken, nameToken, After(close, lim), "TABLE", columns);
                    p = After(close, lim);
                    continue;
                }
                int e = ClauseEnd(p, lim, true, null);
                int typeEnd = p;
                while (typeEnd < e && !Is(typeEnd, "=")) typeEnd++;
                Declare(ScriptDeclarationKind.Variable, nameToken, nameToken, e, TextOf(p, typeEnd));
                p = typeEnd;
                ScanExpr(node, cur?.Node, e, false);
                if (Is(p, ",")) p++;
            }
            Finish(node);
            Semicolon(node);
            return node;
        }

        private ScriptNode Cursor(ScriptNode parent, int nameToken, int lim)
        {
            var node = Node(ScriptNodeKind.Cursor, parent, p);
            node.Name = Unquote(nameToken);
            int s0 = p;
            while (p < lim && !W(p, "FOR") && !W(p, "IS")) p++;
            p++;
            Query(node, lim);
            ScanExpr(node, node, lim, false);
            p = Math.Max(p, lim);
            Declare(ScriptDeclarationKind.Cursor, nameToken, s0, lim, null, ColumnsOf(node));
            cursors[node.Name] = node;
            Finish(node);
            Semicolon(node);
            return node;
        }

        /// <summary>DECLARE of MySQL/MariaDB routines (variables, cursors, handlers) and PostgreSQL cursors.</summary>
        private ScriptNode DeclareOther(ScriptNode parent, string[] stops)
        {
            int lim = FindEnd(p, stops);
            int cursor = p + 1;
            while (cursor < lim && cursor < p + 6 && !W(cursor, "CURSOR") && !W(cursor, "HANDLER")) cursor++;
            if (W(cursor, "CURSOR") && Nameish(p + 1)) return Cursor(parent, p + 1, lim);
            var node = Node(ScriptNodeKind.Declare, parent, p);
            p++;
            if (W(cursor, "HANDLER"))
            {
                p = cursor + 1;
                if (W(p, "FOR")) p++;
                while (p < t.Count && (HandlerWords.Contains(Word(p) ?? string.Empty) || Is(p, ",") || t[p].K == LexTokenKind.String || t[p].K == LexTokenKind.Number)) p++;
                if (p < t.Count && !Is(p, ";")) Statement(node, stops);
                Finish(node);
                return node;
            }
            int names = p, last = p;
            while (last + 2 < lim && Is(last + 1, ",") && IsNameWord(last + 2)) last += 2;
            int typeEnd = Math.Min(last + 1, lim);
            while (typeEnd < lim && !W(typeEnd, "DEFAULT")) typeEnd++;
            if (IsNameWord(names))
                for (int i = names; i <= last; i += 2)
                {
                    Declare(ScriptDeclarationKind.Variable, i, names, lim, TextOf(last + 1, typeEnd));
                    procVars.Add(Unquote(i));
                }
            p = typeEnd;
            ScanExpr(node, cur?.Node, lim, false);
            p = Math.Max(p, lim);
            Finish(node);
            Semicolon(node);
            return node;
        }

        /// <summary>The column names of a column definition list whose <c>(</c> is at the current token.</summary>
        private List<string> ColumnDefinitions(int close)
        {
            var columns = new List<string>();
            bool first = true;
            int depth = 0;
            for (int i = p + 1; i < close; i++)
            {
                if (Is(i, "(")) depth++;
                else if (Is(i, ")")) depth--;
                else if (depth == 0 && Is(i, ",")) first = true;
                else if (first)
                {
                    if (Nameish(i) && !ConstraintWords.Contains(Word(i) ?? string.Empty)) columns.Add(Unquote(i));
                    first = false;
                }
            }
            return columns;
        }

        // ----- CREATE / ALTER -----

        private ScriptNode Create(ScriptNode parent, string[] stops)
        {
            int s0 = p;
            int at = p + 1;
            bool temporary = false;
            while (at < t.Count)
            {
                string w = Word(at);
                if (w == "TEMP" || w == "TEMPORARY") temporary = true;
                if (w == "DEFINER") at = SkipDefiner(at + 1);
                else if (w != null && CreateModifiers.Contains(w) || Is(at, "=")) at++;
                else break;
            }
            if (W(s0, "ALTER") && W(at, "TABLE")) return Utility(ScriptNodeKind.Utility, parent, stops);
            switch (Word(at))
            {
                case "PROCEDURE":
                case "PROC":
                    return Definition(parent, stops, s0, at, ScriptNodeKind.CreateProcedure);
                case "FUNCTION":
                    return Definition(parent, stops, s0, at, ScriptNodeKind.CreateFunction);
                case "TRIGGER":
                    return Definition(parent, stops, s0, at, ScriptNodeKind.CreateTrigger);
                case "VIEW":
                    return Definition(parent, stops, s0, at, ScriptNodeKind.CreateView);
                case "TABLE":
                    return CreateTable(parent, stops, at, temporary);
                case "PACKAGE":
                case "TYPE":
                    if (oracle)
                    {
                        var package = Node(ScriptNodeKind.Utility, parent, p);
                        p = t.Count;
                        Finish(package);
                        return package;
                    }
                    break;
            }
            return Utility(ScriptNodeKind.Utility, parent, stops);
        }

        private int SkipDefiner(int at)
        {
            while (at < t.Count && !CreateObjects.Contains(Word(at) ?? string.Empty) && !CreateModifiers.Contains(Word(at) ?? string.Empty)) at++;
            return at;
        }

        private ScriptNode CreateTable(ScriptNode parent, string[] stops, int at, bool temporary)
        {
            int s0 = p;
            var node = Node(ScriptNodeKind.Utility, parent, p);
            int lim = FindEnd(p, stops);
            p = at + 1;
            if (W(p, "IF") && W(p + 1, "NOT") && W(p + 2, "EXISTS")) p += 3;
            if (p < lim && Nameish(p))
            {
                int first = p;
                ReadName(lim);
                if ((temporary || t[first].K == LexTokenKind.TempObject) && Is(p, "("))
                    Declare(ScriptDeclarationKind.Table, p - 1, s0, lim, null, ColumnDefinitions(CloseParen(p, lim)));
            }
            ScanExpr(node, cur?.Node, lim, false);
            p = Math.Max(p, lim);
            Finish(node);
            Semicolon(node);
            return node;
        }

        private ScriptNode Definition(ScriptNode parent, string[] stops, int s0, int at, ScriptNodeKind kind)
        {
            var node = Node(kind, parent, s0);
            var saved = cur;
            var savedTrigger = triggerTable;
            var scope = Scope(node);
            cur = scope;
            p = at + 1;
            if (W(p, "IF") && W(p + 1, "NOT") && W(p + 2, "EXISTS")) p += 3;
            Name name = null;
            if (p < t.Count && Nameish(p))
            {
                name = ReadName(t.Count);
                node.Name = name.Last;
            }
            if (kind == ScriptNodeKind.CreateView) View(node, stops, s0, name);
            else if (kind == ScriptNodeKind.CreateTrigger) Trigger(node, scope, stops, s0);
            else Routine(node, stops, s0);
            cur = saved;
            triggerTable = savedTrigger;
            Finish(node);
            Semicolon(node);
            return node;
        }

        private void View(ScriptNode node, string[] stops, int s0, Name name)
        {
            int lim = FindEnd(s0, stops);
            var columns = Is(p, "(") ? NameList(lim) : null;
            while (p < lim && !W(p, "AS")) p++;
            p++;
            Query(node, lim);
            ScanExpr(node, node, lim, false);
            p = Math.Max(p, lim);
            if (name != null) Declare(ScriptDeclarationKind.View, name.LastToken, s0, lim, null, columns ?? ColumnsOf(node));
        }

        private void Routine(ScriptNode node, string[] stops, int s0)
        {
            if (tsql)
            {
                int depth = 0;
                while (p < t.Count && !(depth == 0 && W(p, "AS")) && !W(p, "RETURNS"))
                {
                    if (ExecuteAs(p))
                    {
                        p += 3;
                        continue;
                    }
                    if (Is(p, "(")) depth++;
                    else if (Is(p, ")")) depth--;
                    else if (t[p].K == LexTokenKind.Variable && depth <= 1)
                    {
                        int type = W(p + 1, "AS") ? p + 2 : p + 1, e = type, d = 0;
                        for (; e < t.Count; e++)
                        {
                            if (Is(e, "(")) d++;
                            else if (d > 0 && Is(e, ")")) d--;
                            else if (d == 0 && (Is(e, ",") || Is(e, "=") || Is(e, ")") || ParameterEnds.Contains(Word(e) ?? string.Empty))) break;
                        }
                        Declare(ScriptDeclarationKind.Function, p, p, e, TextOf(type, e));
                        p = e;
                        continue;
                    }
                    p++;
                }
                while (p < t.Count && !W(p, "AS")) p += ExecuteAs(p) ? 3 : 1;
                p++;
                Statements(node, NoStops);
                return;
            }
            if (Is(p, "(")) Parameters();
            if (oracle)
            {
                while (p < t.Count && !W(p, "IS") && !W(p, "AS") && !Is(p, ";")) p++;
                if (W(p, "IS") || W(p, "AS"))
                {
                    p++;
                    DeclSection(node);
                    if (W(p, "BEGIN")) PlBody(Node(ScriptNodeKind.Block, node, p));
                }
                return;
            }
            if (mysql)
            {
                while (p < t.Count && !Is(p, ";") && !BodyHeads.Contains(Word(p) ?? string.Empty) && !(IsNameWord(p) && Is(p + 1, ":"))) p++;
                if (p < t.Count && !Is(p, ";")) Statement(node, stops);
                return;
            }
            p = Math.Max(p, FindEnd(s0, stops));
        }

        /// <summary>The parameters in parentheses of a routine: each a Function declaration.</summary>
        private void Parameters()
        {
            int close = CloseParen(p, t.Count);
            p++;
            while (p < close)
            {
                int e = ClauseEnd(p, close, true, null);
                int i = p;
                while (i < e && ParameterModes.Contains(Word(i) ?? string.Empty)) i++;
                if (i + 1 < e && IsNameWord(i))
                {
                    int type = i + 1;
                    while (type < e && ParameterModes.Contains(Word(type) ?? string.Empty)) type++;
                    Declare(ScriptDeclarationKind.Function, i, p, e, TextOf(type, e));
                    procVars.Add(Unquote(i));
                }
                p = e < close ? e + 1 : close;
            }
            p = After(close, t.Count);
        }

        private void Trigger(ScriptNode node, ScriptScope scope, string[] stops, int s0)
        {
            while (p < t.Count && !Is(p, ";"))
            {
                if (W(p, "ON") && triggerTable == null && Nameish(p + 1))
                {
                    p++;
                    var n = ReadName(t.Count);
                    Ref(ScriptReferenceKind.Qualified, n, node);
                    triggerTable = n.Parts.ToArray();
                    if (!tsql)
                        foreach (var row in new[] { "new", "old" })
                            Sources(scope).Add(new ScriptSource
                            {
                                Kind = ScriptSourceKind.Named,
                                Name = row,
                                Alias = row,
                                Parts = triggerTable,
                                Start = n.S[0],
                                End = n.E[n.E.Count - 1],
                                NameStart = n.S[0],
                                NameEnd = n.E[n.E.Count - 1]
                            });
                    continue;
                }
                if (tsql && W(p, "AS"))
                {
                    p++;
                    Statements(node, NoStops);
                    return;
                }
                if (!tsql && (W(p, "BEGIN") || W(p, "DECLARE")))
                {
                    if (oracle) PlBlock(node);
                    else Statement(node, stops);
                    return;
                }
                if (mysql && W(p, "ROW"))
                {
                    p++;
                    if (W(p, "FOLLOWS") || W(p, "PRECEDES")) p += 2;
                    if (p < t.Count) Statement(node, stops);
                    return;
                }
                if (tsql && ExecuteAs(p))
                {
                    p += 3;
                    continue;
                }
                if (W(p, "EXECUTE"))
                {
                    p = Math.Max(p, FindEnd(s0, stops));
                    return;
                }
                p++;
            }
        }

        // ===================== words =====================

        private static HashSet<string> Words(params string[] words) { return new HashSet<string>(words, StringComparer.Ordinal); }

        /// <summary>Words that are keywords wherever they stand, even when a keyword list leaves them plain.</summary>
        private static readonly HashSet<string> Reserved = Words("WHERE", "FROM", "ON", "JOIN", "LEFT", "RIGHT", "INNER", "OUTER", "FULL",
            "CROSS", "NATURAL", "GROUP", "ORDER", "HAVING", "LIMIT", "OFFSET", "UNION", "EXCEPT", "INTERSECT", "MINUS", "WINDOW", "USING",
            "SET", "FETCH", "FOR", "OPTION", "APPLY", "PIVOT", "UNPIVOT", "RETURNING", "VALUES", "SELECT", "WHEN", "THEN", "ELSE", "END",
            "AND", "OR", "NOT", "INTO", "QUALIFY", "TABLESAMPLE", "LATERAL", "OUTPUT", "WITH", "AS", "BY", "IS", "IN", "LIKE",
            "BETWEEN", "CASE", "NULL", "ASC", "DESC", "ALL", "DISTINCT", "TOP", "EXISTS", "STRAIGHT_JOIN", "BEGIN", "DO", "LOOP", "GO",
            "USE", "FORCE", "IGNORE", "INDEXED", "ONLY", "ROWS", "NEXT");

        private static readonly HashSet<string> AssignmentEnds = Words("WHEN", "OUTPUT");

        private static readonly HashSet<string> ClauseWords = Words("FROM", "INTO", "WHERE", "GROUP", "HAVING", "ORDER", "LIMIT", "OFFSET",
            "FETCH", "UNION", "INTERSECT", "EXCEPT", "MINUS", "WINDOW", "QUALIFY", "OPTION", "RETURNING", "CONNECT", "START", "FOR");

        private static readonly HashSet<string> SetOperators = Words("UNION", "INTERSECT", "EXCEPT", "MINUS");

        private static readonly HashSet<string> JoinWords = Words("JOIN", "LEFT", "RIGHT", "FULL", "INNER", "OUTER", "CROSS", "NATURAL",
            "SEMI", "ANTI", "APPLY", "STRAIGHT_JOIN");

        private static readonly HashSet<string> JoinHeads = Words("JOIN", "APPLY", "STRAIGHT_JOIN");

        private static readonly HashSet<string> SelectModifiers = Words("DISTINCT", "ALL", "UNIQUE", "DISTINCTROW", "SQL_CALC_FOUND_ROWS",
            "STRAIGHT_JOIN", "HIGH_PRIORITY", "SQL_NO_CACHE", "SQL_CACHE");

        private static readonly HashSet<string> NoAliasAfter = Words("AND", "OR", "NOT", "IS", "LIKE", "IN", "BETWEEN", "THEN", "ELSE",
            "WHEN", "CASE", "SELECT", "DISTINCT", "TOP", "ALL", "AS", "ON", "BY", "INTERVAL", "COLLATE", "ESCAPE");

        private static readonly HashSet<string> NoColumnAfter = Words("AS", "OVER", "COLLATE", "INTERVAL");

        private static readonly HashSet<string> NotFunctions = Words("IN", "EXISTS", "AS", "ON", "USING", "VALUES", "OVER", "AND", "OR",
            "NOT", "SELECT", "WHERE", "FROM", "JOIN", "INTO", "TABLE", "KEY", "REFERENCES", "ALL", "ANY", "SOME", "WITH", "FILTER",
            "WITHIN", "PARTITION", "CHECK", "UNIQUE", "DEFAULT", "IF", "WHEN", "THEN", "ELSE", "RETURN", "RETURNS", "OUTPUT", "TOP",
            "CASE", "BY", "LATERAL", "APPLY", "ROW", "ARRAY", "EXEC", "EXECUTE", "IDENTITY", "PRIMARY", "FOREIGN", "INDEX", "CURSOR", "CONFLICT");

        /// <summary>T-SQL words that start a statement, where a statement needs no <c>;</c>.</summary>
        private static readonly HashSet<string> Starters = Words("SELECT", "INSERT", "UPDATE", "DELETE", "MERGE", "DECLARE", "SET", "IF",
            "ELSE", "WHILE", "BEGIN", "EXEC", "EXECUTE", "PRINT", "RETURN", "CREATE", "ALTER", "DROP", "TRUNCATE", "USE", "GRANT",
            "REVOKE", "DENY", "WITH", "COMMIT", "ROLLBACK", "SAVE", "RAISERROR", "THROW", "OPEN", "FETCH", "CLOSE", "DEALLOCATE",
            "BREAK", "CONTINUE", "GOTO", "WAITFOR", "DBCC", "BACKUP", "RESTORE", "CHECKPOINT", "KILL", "BULK", "RECONFIGURE",
            "ENABLE", "DISABLE");

        private static readonly HashSet<string> NoSplitAfter = Words(".", "FOR", "ON", "ROWS", "ROW", "THEN", "DO", "KEY", "NEXT", "INSTEAD", "OF", "AFTER", "BEFORE");

        private static readonly HashSet<string> TransactionWords = Words("TRAN", "TRANSACTION", "WORK", "DISTRIBUTED", "DEFERRED",
            "IMMEDIATE", "EXCLUSIVE", "ISOLATION", "READ");

        private static readonly HashSet<string> UtilityWords = Words("DROP", "TRUNCATE", "GRANT", "REVOKE", "DENY", "USE", "PRAGMA",
            "ANALYZE", "VACUUM", "REINDEX", "ATTACH", "DETACH", "COMMENT", "RENAME", "LOCK", "UNLOCK", "RETURN", "PRINT", "RAISERROR",
            "THROW", "OPEN", "FETCH", "CLOSE", "DEALLOCATE", "BREAK", "CONTINUE", "GOTO", "WAITFOR", "DBCC", "BACKUP", "RESTORE",
            "CHECKPOINT", "KILL", "BULK", "RECONFIGURE", "LEAVE", "ITERATE", "EXIT", "RAISE", "PERFORM", "NULL", "SIGNAL", "RESIGNAL",
            "FLUSH", "OPTIMIZE", "REFRESH", "COPY", "LISTEN", "NOTIFY", "DISCARD", "RESET", "CLUSTER", "PREPARE", "LOAD", "PURGE",
            "ENABLE", "DISABLE", "DO");

        private static readonly HashSet<string> MySqlClientWords = Words("SOURCE", "TEE", "NOTEE", "PAGER", "NOPAGER", "REHASH", "SYSTEM",
            "CONNECT", "WARNINGS", "NOWARNING", "CHARSET", "PROMPT", "EGO", "QUIT", "STATUS");

        private static readonly HashSet<string> SqlPlusWords = Words("SPOOL", "PROMPT", "DEFINE", "UNDEFINE", "ACCEPT", "COLUMN", "TTITLE",
            "BTITLE", "WHENEVER", "CONNECT", "DISCONNECT", "PAUSE", "VARIABLE", "REM", "REMARK", "HOST", "CLEAR", "SHOW");

        private static readonly HashSet<string> SqlSetWords = Words("TRANSACTION", "ROLE", "CONSTRAINT", "CONSTRAINTS");

        private static readonly HashSet<string> InsertWords = Words("OR", "REPLACE", "IGNORE", "ROLLBACK", "ABORT", "FAIL", "INTO",
            "LOW_PRIORITY", "DELAYED", "HIGH_PRIORITY", "OVERWRITE");

        private static readonly HashSet<string> DeclSectionWords = Words("TYPE", "SUBTYPE", "PRAGMA", "PROCEDURE", "FUNCTION", "CURSOR");

        private static readonly HashSet<string> HandlerWords = Words("SQLEXCEPTION", "SQLWARNING", "NOT", "FOUND", "SQLSTATE", "VALUE");

        private static readonly HashSet<string> ConstraintWords = Words("CONSTRAINT", "PRIMARY", "FOREIGN", "UNIQUE", "CHECK", "INDEX",
            "KEY", "PERIOD", "LIKE", "EXCLUDE", "FULLTEXT", "SPATIAL");

        private static readonly HashSet<string> CreateModifiers = Words("OR", "REPLACE", "ALTER", "TEMP", "TEMPORARY", "GLOBAL", "LOCAL",
            "UNIQUE", "EDITIONABLE", "NONEDITIONABLE", "MATERIALIZED", "UNLOGGED", "FORCE", "NOFORCE", "RECURSIVE", "SECURE",
            "ALGORITHM", "=", "UNDEFINED", "MERGE", "TEMPTABLE", "SQL", "SECURITY", "DEFINER", "INVOKER", "CONSTRAINT", "AGGREGATE");

        private static readonly HashSet<string> CreateObjects = Words("PROCEDURE", "PROC", "FUNCTION", "TRIGGER", "VIEW", "TABLE", "EVENT");

        private static readonly HashSet<string> ParameterEnds = Words("AS", "OUTPUT", "OUT", "READONLY", "RETURNS", "WITH");

        private static readonly HashSet<string> ParameterModes = Words("IN", "OUT", "INOUT", "VARIADIC", "NOCOPY");

        private static readonly HashSet<string> BodyHeads = Words("BEGIN", "RETURN", "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "CALL",
            "IF", "WHILE", "REPEAT", "LOOP", "CASE", "DECLARE");
    }
}
