using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Analysis;
using TalnoTo.Contracts;
using TalnoTo.Editor;

namespace Batching
{
    /// <summary>
    /// The statement parser, which <see cref="ScriptDocument"/> calls once per batch. It reads the
    /// lexer's tokens (comments left out) and builds the statement tree: compound statements (blocks,
    /// IF/ELSE, loops, routine and trigger bodies) hold their statements, queries hold their CTEs and
    /// query expressions with their scopes (sources, CTEs, select items). It records the references
    /// the resolver binds and the declarations the script makes. Offsets are relative to the batch
    /// start, as <see cref="ScriptCloner2"/> expects. Unfinished text parses as far as it goes.
    /// </summary>
    internal sealed partial class ScriptParser
    {
        private static readonly byte PlainWord = TokenClassRegistry.BuiltIn.IdOf(Token.Identifier);
        private static readonly string[] NoStops = new string[0];
        private static readonly string[] EndStops = { "END" };

        private readonly string text;
        private readonly int start;
        private readonly string dialect;
        private readonly bool tsql;
        private readonly bool oracle;
        private readonly bool mysql;
        private readonly int tokenEnd;
        private readonly int tokenCount;
        private readonly List<Tok> t = new List<Tok>();
        private readonly ParseState state = new ParseState();
        private readonly HashSet<string> procVars = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ScriptNode> cursors = new Dictionary<string, ScriptNode>(StringComparer.OrdinalIgnoreCase);
        private ScriptScope cur;
        private IReadOnlyList<string> triggerTable;
        private int p;

        private struct Tok
        {
            public int S, E;
            public LexTokenKind K;
            public bool Plain;
            public string U;
        }

        private sealed class Name
        {
            public readonly List<string> Parts = new List<string>();
            public readonly List<int> S = new List<int>();
            public readonly List<int> E = new List<int>();
            public int First;
            public int LastToken;
            public string Last { get { return Parts[Parts.Count - 1]; } }
        }

        public ScriptParser(string text, int start, ScriptToken[] tokens, string dialectId, RangeWindow window)
        {
            this.text = text ?? string.Empty;
            this.start = start;
            dialect = dialectId ?? string.Empty;
            oracle = dialect == DialectIds.Oracle;
            mysql = dialect == DialectIds.MySql || dialect == DialectIds.MariaDb;
            tsql = !oracle && !mysql && dialect != DialectIds.PostgreSql && dialect != DialectIds.SQLite;
            tokens = tokens ?? new ScriptToken[0];
            tokenCount = tokens.Length;
            tokenEnd = tokens.Length == 0 ? 0 : tokens[tokens.Length - 1].End;
            foreach (var token in tokens)
            {
                if (token.IsComment) continue;
                string raw = Raw(token.Start, token.End);
                t.Add(new Tok
                {
                    S = token.Start,
                    E = token.End,
                    K = token.Kind,
                    Plain = token.ClassId == PlainWord,
                    U = token.Kind == LexTokenKind.Identifier ? raw.ToUpperInvariant() : raw
                });
            }
        }

        public ParseState Parse()
        {
            var root = new ScriptNode { Kind = ScriptNodeKind.Root, Start = 0, End = tokenEnd, Children = new List<ScriptNode>() };
            Statements(root, NoStops);
            state.RootNode = root;
            state.TokenCount = tokenCount;
            state.StatementsParsed = root.Children.Count;
            state.References.Sort((a, b) => a.Start.CompareTo(b.Start));
            return state;
        }

        // ===================== tokens =====================

        private string Raw(int s, int e)
        {
            int from = Math.Min(start + s, text.Length);
            return text.Substring(from, Math.Max(0, Math.Min(e - s, text.Length - from)));
        }

        private string Raw(int i) { return Raw(t[i].S, t[i].E); }

        private string Word(int i) { return i < t.Count && t[i].K == LexTokenKind.Identifier ? t[i].U : null; }

        private bool W(int i, string word) { return Word(i) == word; }

        /// <summary>A T-SQL EXECUTE AS clause (its third word is the principal) starts at <paramref name="i"/>.</summary>
        private bool ExecuteAs(int i) { return W(i, "EXECUTE") && W(i + 1, "AS"); }

        private bool Is(int i, string s) { return i < t.Count && t[i].K != LexTokenKind.Identifier && t[i].U == s; }

        private bool Nameish(int i)
        {
            return i < t.Count && (t[i].K == LexTokenKind.Identifier || t[i].K == LexTokenKind.QuotedIdentifier || t[i].K == LexTokenKind.TempObject);
        }

        /// <summary>A name that is no keyword: a plain word, a quoted name or a temporary object.</summary>
        private bool IsNameWord(int i)
        {
            return Nameish(i) && (t[i].K != LexTokenKind.Identifier || t[i].Plain && !Reserved.Contains(t[i].U));
        }

        private string Unquote(int i)
        {
            string raw = Raw(i);
            if (t[i].K == LexTokenKind.Variable) return raw.TrimStart(':');
            if (raw.Length >= 2)
            {
                char q = raw[0];
                if (q == '[' && raw[raw.Length - 1] == ']') return raw.Substring(1, raw.Length - 2).Replace("]]", "]");
                if ((q == '"' || q == '`') && raw[raw.Length - 1] == q) return raw.Substring(1, raw.Length - 2).Replace(new string(q, 2), q.ToString());
            }
            return raw;
        }

        private int CloseParen(int i, int lim)
        {
            int depth = 0;
            for (int j = i; j < lim; j++)
            {
                if (Is(j, "(")) depth++;
                else if (Is(j, ")") && --depth == 0) return j;
            }
            return lim;
        }

        private static int After(int close, int lim) { return close < lim ? close + 1 : lim; }

        private Name ReadName(int lim)
        {
            var n = new Name { First = p };
            AddPart(n, p);
            p++;
            while (p < lim && Is(p, "."))
            {
                int dot = p++;
                if (p < lim && (Nameish(p) && !(t[p].K == LexTokenKind.Identifier && !t[p].Plain && (ClauseWords.Contains(t[p].U) || Reserved.Contains(t[p].U))) || Is(p, "*")))
                {
                    AddPart(n, p);
                    p++;
                }
                else
                {
                    n.Parts.Add(string.Empty);
                    n.S.Add(t[dot].E);
                    n.E.Add(t[dot].E);
                    if (!(p < lim && Is(p, "."))) break;
                }
            }
            n.LastToken = p - 1;
            return n;
        }

        private void AddPart(Name n, int i)
        {
            n.Parts.Add(Unquote(i));
            n.S.Add(t[i].S);
            n.E.Add(t[i].E);
        }

        private Name Single(int i)
        {
            var n = new Name { First = i };
            AddPart(n, i);
            return n;
        }

        private List<string> NameList(int lim)
        {
            int close = CloseParen(p, lim);
            var names = new List<string>();
            for (p++; p < close; p++)
                if (Nameish(p) && (p + 1 >= close || Is(p + 1, ","))) names.Add(Unquote(p));
            p = After(close, lim);
            return names;
        }

        // ===================== nodes, scopes, references =====================

        private ScriptNode Node(ScriptNodeKind kind, ScriptNode parent, int i)
        {
            var node = new ScriptNode { Kind = kind, Start = t[i].S, End = t[i].E, Parent = parent, Children = new List<ScriptNode>() };
            ((List<ScriptNode>)parent.Children).Add(node);
            return node;
        }

        private void Finish(ScriptNode node)
        {
            if (p > 0 && p - 1 < t.Count) node.End = Math.Max(node.Start, t[p - 1].E);
        }

        private void Semicolon(ScriptNode node)
        {
            if (Is(p, ";"))
            {
                node.End = t[p].E;
                p++;
            }
        }

        private ScriptScope Scope(ScriptNode owner)
        {
            var scope = new ScriptScope
            {
                Node = owner,
                Parent = cur,
                Sources = new List<ScriptSource>(),
                Ctes = new List<ScriptCte>(),
                SelectItems = new List<ScriptSelectItem>()
            };
            owner.Scope = scope;
            return scope;
        }

        private static List<ScriptSource> Sources(ScriptScope scope) { return (List<ScriptSource>)scope.Sources; }

        private ScriptReference Ref(ScriptReferenceKind kind, Name n, ScriptNode scope)
        {
            var reference = new ScriptReference
            {
                Kind = kind,
                Parts = n.Parts.ToArray(),
                PartStarts = n.S.ToArray(),
                PartEnds = n.E.ToArray(),
                Start = n.S[0],
                End = n.E[n.E.Count - 1],
                Scope = scope
            };
            state.References.Add(reference);
            return reference;
        }

        private ScriptDeclaration Declare(ScriptDeclarationKind kind, int nameToken, int from, int to, string type = null, IReadOnlyList<string> columns = null)
        {
            var declaration = new ScriptDeclaration
            {
                Kind = kind,
                Name = Unquote(nameToken),
                TypeText = type,
                Start = t[from].S,
                End = t[Math.Max(from, Math.Min(to, t.Count) - 1)].E,
                NameStart = t[nameToken].S,
                NameEnd = t[nameToken].E,
                Columns = columns
            };
            state.Declarations.Add(declaration);
            return declaration;
        }

        private string TextOf(int from, int to)
        {
            return to <= from ? null : Raw(t[from].S, t[to - 1].E).Trim();
        }

        private ScriptCte FindCte(string name)
        {
            for (var scope = cur; scope != null; scope = scope.Parent)
                foreach (var cte in scope.Ctes)
                    if (string.Equals(cte.Name, name, StringComparison.OrdinalIgnoreCase)) return cte;
            return null;
        }

        // ===================== statements =====================

        private void Statements(ScriptNode parent, string[] stops)
        {
            while (p < t.Count)
            {
                if (Is(p, ";"))
                {
                    p++;
                    continue;
                }
                if (t[p].K == LexTokenKind.Identifier && Array.IndexOf(stops, t[p].U) >= 0) return;
                int before = p;
                Statement(parent, stops);
                if (p == before) p++;
            }
        }

        private void Statement(ScriptNode parent, string[] stops)
        {
            int s0 = p;
            if (IsNameWord(p) && Is(p + 1, ":") && !Is(p + 2, "=") && Word(p + 2) != null)
                p += 2;
            int head = p;
            var node = Dispatch(parent, stops);
            if (node != null && head != s0) node.Start = t[s0].S;
        }

        private ScriptNode Dispatch(ScriptNode parent, string[] stops)
        {
            var k = t[p];
            if (k.K == LexTokenKind.Whitespace && k.U == "\\") return LineStatement(ScriptNodeKind.DirectiveStatement, parent);
            if (dialect == DialectIds.SQLite && Is(p, ".") || tsql && k.K == LexTokenKind.Variable && k.U.StartsWith(":"))
                return LineStatement(ScriptNodeKind.ClientStatement, parent);
            if (Is(p, "(")) return Dml(parent, stops);
            string w = Word(p);
            if (w == null) return Simple(ScriptNodeKind.UnsupportedStatement, parent, stops);
            switch (w)
            {
                case "SELECT":
                case "WITH":
                case "INSERT":
                case "UPDATE":
                case "DELETE":
                case "MERGE":
                    return Dml(parent, stops);
                case "REPLACE":
                    return tsql ? Simple(ScriptNodeKind.UnsupportedStatement, parent, stops) : Dml(parent, stops);
                case "VALUES":
                    return Simple(ScriptNodeKind.Values, parent, stops);
                case "SHOW":
                    return Simple(ScriptNodeKind.Show, parent, stops);
                case "DESCRIBE":
                case "DESC":
                case "EXPLAIN":
                    return Simple(ScriptNodeKind.Describe, parent, stops);
                case "SET":
                    if (oracle && !SqlSetWords.Contains(Word(p + 1) ?? string.Empty)) return LineStatement(ScriptNodeKind.ClientStatement, parent);
                    return Simple(ScriptNodeKind.Set, parent, stops);
                case "DECLARE":
                    if (oracle) return PlBlock(parent);
                    return tsql ? DeclareTsql(parent, stops) : DeclareOther(parent, stops);
                case "BEGIN":
                    if (oracle) return PlBlock(parent);
                    if (tsql && W(p + 1, "TRY")) return TryCatch(parent);
                    if (p + 1 >= t.Count || Is(p + 1, ";") || TransactionWords.Contains(Word(p + 1) ?? string.Empty))
                        return Simple(ScriptNodeKind.Transaction, parent, stops);
                    return Block(parent);
                case "START":
                    return Simple(W(p + 1, "TRANSACTION") ? ScriptNodeKind.Transaction : ScriptNodeKind.Utility, parent, stops);
                case "COMMIT":
                case "ROLLBACK":
                case "SAVEPOINT":
                case "RELEASE":
                case "SAVE":
                    return Simple(ScriptNodeKind.Transaction, parent, stops);
                case "END":
                    return Simple(!tsql && parent.Kind == ScriptNodeKind.Root ? ScriptNodeKind.Transaction : ScriptNodeKind.UnsupportedStatement, parent, stops);
                case "IF":
                    return tsql ? IfTsql(parent, stops) : IfBlock(parent);
                case "WHILE":
                    return While(parent, stops);
                case "LOOP":
                case "REPEAT":
                    return Loop(parent);
                case "FOR":
                    return oracle ? ForLoop(parent) : Simple(ScriptNodeKind.UnsupportedStatement, parent, stops);
                case "CASE":
                    return tsql ? Simple(ScriptNodeKind.UnsupportedStatement, parent, stops) : CaseStatement(parent);
                case "CREATE":
                case "ALTER":
                    return Create(parent, stops);
                case "EXEC":
                case "EXECUTE":
                case "CALL":
                    return Utility(oracle && !W(p + 1, "IMMEDIATE") && w != "CALL" ? ScriptNodeKind.UnsupportedStatement : ScriptNodeKind.Utility, parent, stops);
                case "GO":
                case "DELIMITER":
                    return Simple(ScriptNodeKind.UnsupportedStatement, parent, stops);
            }
            if (mysql && MySqlClientWords.Contains(w) || oracle && SqlPlusWords.Contains(w))
                return LineStatement(ScriptNodeKind.ClientStatement, parent);
            if (UtilityWords.Contains(w) || Is(p + 1, ":") && Is(p + 2, "="))
                return Utility(ScriptNodeKind.Utility, parent, stops);
            return Simple(ScriptNodeKind.UnsupportedStatement, parent, stops);
        }

        /// <summary>The index of the token that ends the statement starting at <paramref name="from"/>:
        /// its <c>;</c>, a word of the enclosing construct, an END that closes a block, or (T-SQL, where
        /// statements need no <c>;</c>) the first word that starts another statement.</summary>
        private int FindEnd(int from, string[] stops)
        {
            string head = Word(from);
            bool allowQuery = head == "WITH" || head == "INSERT";
            bool allowSet = head == "UPDATE";
            bool split = head != "MERGE" && head != "GRANT" && head != "REVOKE" && head != "DENY";
            int depth = 0, cases = 0;
            for (int i = from; i < t.Count; i++)
            {
                var k = t[i];
                if (k.K != LexTokenKind.Identifier)
                {
                    if (Is(i, "(")) depth++;
                    else if (Is(i, ")")) depth = Math.Max(0, depth - 1);
                    else if (depth == 0 && (Is(i, ";") || k.K == LexTokenKind.Whitespace && k.U == "\\")) return i;
                    continue;
                }
                if (i == from || depth > 0 || Is(i - 1, ".")) continue;
                string w = k.U;
                if (w == "CASE")
                {
                    cases++;
                    continue;
                }
                if (w == "END")
                {
                    if (cases > 0)
                    {
                        cases--;
                        continue;
                    }
                    return i;
                }
                if (cases > 0) continue;
                if (Array.IndexOf(stops, w) >= 0) return i;
                if (!tsql || !split || k.Plain || !Starters.Contains(w)) continue;
                string prev = t[i - 1].U;
                if (NoSplitAfter.Contains(prev)) continue;
                if ((head == "CREATE" || head == "ALTER") && (w == "DROP" || w == "ALTER" || w == "ENABLE" || w == "DISABLE" || w == "SET")) continue;
                if (w == "IF" && (head == "DROP" || head == "CREATE" || head == "ALTER")) continue;
                if (w == "SELECT" || w == "WITH")
                {
                    if (w == "WITH" && !IsCteStart(i)) continue;
                    if (prev == "AS" || prev == "(" || SetOperators.Contains(prev) || prev == "ALL" || prev == "DISTINCT") continue;
                    if (allowQuery)
                    {
                        allowQuery = false;
                        continue;
                    }
                }
                if (allowQuery && (head == "WITH" && (w == "INSERT" || w == "UPDATE" || w == "DELETE" || w == "MERGE")
                    || head == "INSERT" && (w == "EXEC" || w == "EXECUTE")))
                {
                    allowQuery = false;
                    continue;
                }
                if (w == "SET" && allowSet)
                {
                    allowSet = false;
                    continue;
                }
                return i;
            }
            return t.Count;
        }

        private bool IsCteStart(int i)
        {
            return W(i, "WITH") && (W(i + 1, "RECURSIVE") || Nameish(i + 1) && !Is(i + 1, "(") && (W(i + 2, "AS") || Is(i + 2, "(")));
        }

        private ScriptNode Simple(ScriptNodeKind kind, ScriptNode parent, string[] stops)
        {
            var node = Node(kind, parent, p);
            int lim = FindEnd(p, stops);
            if (Word(p) != null) p++;
            ScanExpr(node, cur?.Node, lim, false);
            p = Math.Max(p, lim);
            Finish(node);
            Semicolon(node);
            return node;
        }

        /// <summary>A command of the client tool (or a psql meta-command): the rest of its line.</summary>
        private ScriptNode LineStatement(ScriptNodeKind kind, ScriptNode parent)
        {
            var node = Node(kind, parent, p);
            int lineEnd = text.IndexOf('\n', Math.Min(start + t[p].S, text.Length));
            lineEnd = lineEnd < 0 ? int.MaxValue : lineEnd - start;
            p++;
            while (p < t.Count && t[p].S < lineEnd && !Is(p, ";")) p++;
            Finish(node);
            Semicolon(node);
            return node;
        }

        private ScriptNode Utility(ScriptNodeKind kind, ScriptNode parent, string[] stops)
        {
            var node = Node(kind, parent, p);
            int lim = FindEnd(p, stops);
            string w = Word(p++);
            if (w == "EXEC" || w == "EXECUTE" || w == "CALL")
            {
                if (t.Count > p && t[p].K == LexTokenKind.Variable && Is(p + 1, "=")) p += 2;
                if (p < lim && Nameish(p) && !W(p, "IMMEDIATE")) Ref(ScriptReferenceKind.DotQualifiedRoutine, ReadName(lim), cur?.Node);
            }
            else if (w == "DROP" || w == "TRUNCATE" || w == "ALTER")
            {
                if (W(p, "TABLE") || W(p, "VIEW"))
                {
                    p++;
                    if (W(p, "IF") && W(p + 1, "EXISTS")) p += 2;
                    if (p < lim && Nameish(p)) Ref(ScriptReferenceKind.Qualified, ReadName(lim), null);
                }
            }
            ScanExpr(node, cur?.Node, lim, false);
            p = Math.Max(p, lim);
            Finish(node);
            Semicolon(node);
            return node;
        }

        // ----- queries and data changes -----

        private ScriptNode Dml(ScriptNode parent, string[] stops)
        {
            var node = Node(ScriptNodeKind.SelectStatement, parent, p);
            int lim = FindEnd(p, stops);
            var saved = cur;
            var scope = Scope(node);
            cur = scope;
            if (IsCteStart(p)) Ctes(node, scope, lim);
            switch (Word(p))
            {
                case "INSERT":
                case "REPLACE":
                    node.Kind = ScriptNodeKind.InsertStatement;
                    Insert(node, scope, lim);
                    break;
                case "UPDATE":
                    node.Kind = ScriptNodeKind.Update;
                    Update(node, scope, lim);
                    break;
                case "DELETE":
                    node.Kind = ScriptNodeKind.Delete;
                    Delete(node, scope, lim);
                    break;
                case "MERGE":
                    node.Kind = ScriptNodeKind.Statement;
                    Merge(node, scope, lim);
                    break;
                default:
                    Query(node, lim);
                    break;
            }
            ScanExpr(node, node, lim, false);
            cur = saved;
            Finish(node);
            Semicolon(node);
            return node;
        }

        private ScriptSource Target(ScriptNode node, ScriptScope scope, int lim, bool bareAlias)
        {
            if (p >= lim || !(Nameish(p) || t[p].K == LexTokenKind.Variable) || Reserved.Contains(Word(p) ?? string.Empty)) return null;
            int s0 = p;
            var n = ReadName(lim);
            var source = new ScriptSource
            {
                Kind = t[s0].K == LexTokenKind.TempObject || t[s0].K == LexTokenKind.Variable ? ScriptSourceKind.Table : ScriptSourceKind.Named,
                Parts = n.Parts.ToArray(),
                NameStart = n.S[0],
                NameEnd = n.E[n.E.Count - 1],
                IsTarget = true,
                Start = t[s0].S
            };
            if (source.Kind == ScriptSourceKind.Named) Ref(ScriptReferenceKind.Qualified, n, node);
            if (W(p, "AS") && p + 1 < lim && AliasToken(p + 1, true) || bareAlias && p < lim && AliasToken(p, false))
            {
                if (W(p, "AS")) p++;
                Alias(source);
            }
            source.End = t[p - 1].E;
            source.Name = source.Alias ?? n.Last;
            Sources(scope).Add(source);
            return source;
        }

        /// <summary>T-SQL <c>UPDATE e … FROM emp e</c>: the target names a source of the FROM clause,
        /// so it is no relation of its own.</summary>
        private void TargetIsAlias(ScriptSource target, ScriptScope scope)
        {
            if (target == null || target.Parts.Count != 1) return;
            if (scope.Sources.Any(s => !s.IsTarget && string.Equals(s.Name, target.Name, StringComparison.OrdinalIgnoreCase)))
                state.References.RemoveAll(r => r.Start == target.NameStart && r.Kind == ScriptReferenceKind.Qualified);
        }

        private void Insert(ScriptNode node, ScriptScope scope, int lim)
        {
            p++;
            while (p < lim && (InsertWords.Contains(Word(p) ?? string.Empty) || W(p, "TOP")))
                p = W(p, "TOP") && Is(p + 1, "(") ? After(CloseParen(p + 1, lim), lim) : p + 1;
            var target = Target(node, scope, lim, false);
            if (Is(p, "(") && !W(p + 1, "SELECT") && !W(p + 1, "WITH")) ColumnList(node, lim);
            bool columns = false;
            while (p < lim)
            {
                if (W(p, "SELECT") || IsCteStart(p) || Is(p, "(") && (W(p + 1, "SELECT") || W(p + 1, "WITH"))) Query(node, lim);
                else if (W(p, "SET") || W(p, "UPDATE") && W(p - 1, "KEY")) Assignments(node, lim);
                else if (W(p, "EXEC") || W(p, "EXECUTE"))
                {
                    p++;
                    if (p < lim && Nameish(p)) Ref(ScriptReferenceKind.DotQualifiedRoutine, ReadName(lim), node);
                }
                else
                {
                    if (W(p, "RETURNING") || W(p, "WHERE") || W(p, "OUTPUT")) columns = true;
                    Step(node, node, lim, columns);
                }
            }
        }

        private void ColumnList(ScriptNode node, int lim)
        {
            int close = CloseParen(p, lim);
            for (p++; p < close; p++)
                if (Nameish(p) && (p + 1 >= close || Is(p + 1, ","))) Ref(ScriptReferenceKind.QualifiedHomonym, Single(p), node);
            p = After(close, lim);
        }

        private void Assignments(ScriptNode node, int lim)
        {
            p++;
            while (p < lim)
            {
                int e = ClauseEnd(p, lim, true, AssignmentEnds);
                if (Nameish(p))
                {
                    var n = ReadName(e);
                    Ref(n.Parts.Count == 1 ? ScriptReferenceKind.QualifiedHomonym : ScriptReferenceKind.Function, n, node);
                }
                ScanExpr(node, node, e, true);
                p = e;
                if (!Is(p, ",")) break;
                p++;
            }
        }

        private void Update(ScriptNode node, ScriptScope scope, int lim)
        {
            p++;
            while (p < lim && (W(p, "LOW_PRIORITY") || W(p, "IGNORE") || W(p, "ONLY") || W(p, "OR") || W(p - 1, "OR") || W(p, "TOP")))
                p = W(p, "TOP") && Is(p + 1, "(") ? After(CloseParen(p + 1, lim), lim) : p + 1;
            var target = Target(node, scope, lim, true);
            if (p < lim && !W(p, "SET")) FromList(node, scope, lim, false);
            if (W(p, "SET")) Assignments(node, lim);
            Rest(node, scope, lim);
            TargetIsAlias(target, scope);
        }

        private void Delete(ScriptNode node, ScriptScope scope, int lim)
        {
            p++;
            while (p < lim && (W(p, "LOW_PRIORITY") || W(p, "QUICK") || W(p, "IGNORE") || W(p, "TOP")))
                p = W(p, "TOP") && Is(p + 1, "(") ? After(CloseParen(p + 1, lim), lim) : p + 1;
            if (W(p, "FROM")) p++;
            var target = Target(node, scope, lim, true);
            Rest(node, scope, lim);
            TargetIsAlias(target, scope);
        }

        private void Merge(ScriptNode node, ScriptScope scope, int lim)
        {
            p++;
            if (W(p, "INTO")) p++;
            Target(node, scope, lim, true);
            if (W(p, "USING"))
            {
                p++;
                Factor(node, scope, lim);
            }
            while (p < lim)
            {
                if (W(p, "SET")) Assignments(node, lim);
                else if (W(p, "INSERT") && Is(p + 1, "("))
                {
                    p++;
                    ColumnList(node, lim);
                }
                else Step(node, node, lim, true);
            }
        }

        /// <summary>FROM/USING, WHERE and RETURNING of UPDATE and DELETE.</summary>
        private void Rest(ScriptNode node, ScriptScope scope, int lim)
        {
            while (p < lim)
            {
                if (W(p, "FROM") || W(p, "USING"))
                {
                    p++;
                    FromList(node, scope, lim, true);
                }
                else Step(node, node, lim, true);
            }
        }
    }
}
