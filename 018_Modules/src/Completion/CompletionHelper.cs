/*
 * Builds the autocomplete context for one request. GetStatementStart uses the script analysis tree
 * to choose a start offset near the caret, the text from there to the caret is tokenized once, and
 * the partial word ending at the caret is split off. The remaining tokens run through a stack of
 * private CompletionContext frames, one per open parenthesis, each tracking its own clause. The
 * innermost frame left at the caret supplies the clause, candidates, routine parts and named
 * arguments. GetSuppressReason and DetermineContext then finish the result, and every early return
 * explains itself through Reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace Completion
{
    /// <summary>
    /// Builds the autocomplete context for one request from a single
    /// tokenization of the text between the statement start and the caret.
    /// </summary>
    internal static class CompletionHelper
    {
        /// <summary>
        /// Matched case-insensitively. It decides whether a word ends in a clause keyword, whether
        /// a qualifier chain starts a list, and whether a Space trigger may open the popup. The
        /// StringTable.Xp() entry is in the set, but EndsWithClauseKeyword and the Space check both
        /// exclude it explicitly.
        /// </summary>
        private static readonly HashSet<string> ClauseKeywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            StringTable.wZ(), StringTable.Xf(), StringTable.Xe(), StringTable.So(), StringTable.xr(), StringTable.xs(), StringTable.Xp(),
        };

        /// <summary>
        /// Mutable static. When the caret is more than this many characters past the batch start,
        /// GetStatementStart looks for a nearer statement boundary. Example: batch start 0 and
        /// caret 25000 give a scan limit of 5000.
        /// </summary>
        internal static int MaxScanLength = 20000;

        /// <summary>
        /// True when the word that ends at <paramref name="position"/> is one
        /// of the clause keywords.
        /// </summary>
        internal static bool EndsWithClauseKeyword(string text, int position)
        {
            // Clamping means a position past the end reads backward from the last character. A
            // negative position leaves wordStart equal to end, so the method returns false.
            int end = Math.Min(position, text.Length);
            int wordStart = end;
            while (wordStart > 0 && (char.IsLetterOrDigit(text[wordStart - 1]) || text[wordStart - 1] == '_')) wordStart--;
            // An empty word, as when the caret follows whitespace or punctuation, never counts as
            // a keyword.
            if (wordStart == end) return false;

            string word = text.Substring(wordStart, end - wordStart);
            // The word is compared with its original casing because ClauseKeywords ignores case.
            return ClauseKeywords.Contains(word) && !word.Equals(StringTable.Xp(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Offset from which the text before the caret is tokenized: the start
        /// of the batch, or a nearer statement boundary when the batch is long.
        /// </summary>
        internal static int GetStatementStart(IScriptAnalysis analysis, string text, int caret)
        {
            // Without an analysis tree, tokenization starts at the beginning of the text.
            if (analysis == null) return 0;
            try
            {
                // Math.Min keeps the start at or before the caret even if the batch reports a
                // later Start.
                int batchStart = Math.Min(caret, analysis.BatchAt(caret).Start);
                int scanLimit = caret - MaxScanLength;
                // A batch that starts within MaxScanLength of the caret is used whole. Example:
                // batchStart 100 and caret 15000 give a scanLimit of -5000, which is at most 100,
                // so 100 is returned.
                if (scanLimit <= batchStart) return batchStart;

                // Each entry pairs a tree node with the child index below which its earlier
                // siblings are searched.
                var path = new List<KeyValuePair<ScriptNode, int>>();
                // The climb stops at a Batch node or at a node with no Parent, so the search
                // covers the enclosing batch, or the root when there is none.
                ScriptNode node = analysis.NodeAt(caret);
                while (node != null && node.Parent != null && node.Kind != ScriptNodeKind.Batch) node = node.Parent;
                if (node == null) return batchStart;

                // Descends at most 64 levels, following the last statement child while it reaches
                // the caret. Nested bodies of compound or definition statements are therefore
                // searched innermost first.
                for (int depth = 0; depth < 64; depth++)
                {
                    int lastStatement = -1;
                    for (int i = node.Children.Count - 1; i >= 0; i--)
                    {
                        if (node.Children[i].IsStatement)
                        {
                            lastStatement = i;
                            break;
                        }
                    }
                    // When no statement child reaches the caret, the index Count makes every child
                    // of this node a candidate.
                    if (lastStatement < 0 || !EndsAtCaret(node.Children[lastStatement], text, caret))
                    {
                        path.Add(new KeyValuePair<ScriptNode, int>(node, node.Children.Count));
                        break;
                    }
                    // Storing lastStatement rather than Count keeps the statement that holds the
                    // caret out of this level's backward search.
                    path.Add(new KeyValuePair<ScriptNode, int>(node, lastStatement));
                    ScriptNode child = node.Children[lastStatement];
                    // Operator precedence reads this as (neither compound nor definition) or no
                    // children. Either case ends the descent at this level.
                    if (!child.IsCompound && !child.IsDefinition || child.Children.Count == 0) break;
                    node = child;
                }

                // Searches from the innermost recorded level outward, and within each level from
                // right to left. The first completed statement inside the batch that qualifies
                // wins.
                for (int p = path.Count - 1; p >= 0; p--)
                {
                    ScriptNode parent = path[p].Key;
                    for (int i = path[p].Value - 1; i >= 0; i--)
                    {
                        ScriptNode statement = parent.Children[i];
                        if (statement.IsStatement && statement.End <= caret && statement.Start >= batchStart)
                        {
                            // A finished compound or definition returns its End, so its whole body
                            // stays out of the tokenized text.
                            if (statement.IsCompound || statement.IsDefinition) return statement.End;
                            // Other statements qualify only if they start at or before scanLimit;
                            // later ones are passed over. Example: with scanLimit 5000 and earlier
                            // statements starting at 7000 and 4000, the one at 4000 is returned.
                            if (statement.Start <= scanLimit) return statement.Start;
                        }
                    }
                }
                return batchStart;
            }
            catch (Exception)
            {
                // Any exception thrown while reading the analysis makes tokenization start at
                // offset 0.
                return 0;
            }
        }

        /// <summary>
        /// True when the node reaches the caret, or when only whitespace lies between its End and
        /// the caret. The loop also stops at the end of the text.
        /// </summary>
        private static bool EndsAtCaret(ScriptNode node, string text, int caret)
        {
            if (node.End >= caret) return true;
            for (int i = node.End; i < caret && i < text.Length; i++)
            {
                if (!char.IsWhiteSpace(text[i])) return false;
            }
            return true;
        }

        public static global::Completion.CompletionContext CreateContext(CompletionRequest request)
        {
            // A null Text is treated as empty. The caret is then clamped to 0..Length, so a caret
            // of 50 on a 10-character text becomes 10.
            string text = request.Text ?? string.Empty;
            int caret = Math.Max(0, Math.Min(request.Caret, text.Length));
            string dialect = request.Dialect ?? StringTable.GetString740();
            // ReplaceStart and WordEnd default to the caret, so any early return still reports an
            // empty replace range at the caret.
            var result = new global::Completion.CompletionContext { ReplaceStart = caret, WordEnd = caret };

            int start = GetStatementStart(request.Analysis, text, caret);
            // Only the text from start to the caret is tokenized, so nothing after the caret
            // affects the clause walk.
            TokenList tokenList = Tokenizer.Tokenize(text, start, caret, dialect);
            if (tokenList.Error.Length > 0)
            {
                // One specific tokenizer error is mapped to another reason string. Every other
                // error is passed through unchanged.
                result.Reason = tokenList.Error == StringTable.wg() ? StringTable.xf() : tokenList.Error;
                return result;
            }
            List<SqlToken> tokens = tokenList.Tokens;

            // The token that ends at the caret is the partial word being typed.
            SqlToken? partial = null;
            if (tokens.Count > 0)
            {
                SqlToken last = tokens[tokens.Count - 1];
                // Only a token ending exactly at the caret counts. A space before the caret means
                // there is no partial word.
                if (last.End == caret)
                {
                    if (last.Kind == TokenKind.Word || last.Kind == TokenKind.Variable || last.Kind == TokenKind.Temp)
                    {
                        partial = last;
                    }
                    else
                    {
                        // A number, closing parenthesis, string, quoted name or comment that
                        // touches the caret suppresses the popup, each with its own reason. Other
                        // token kinds fall through with no partial word.
                        if (last.Kind == TokenKind.Number)
                        {
                            result.Reason = StringTable.xG();
                            return result;
                        }
                        if (last.MatchesPunct(')') || last.Kind == TokenKind.String || last.Kind == TokenKind.Quoted)
                        {
                            result.Reason = StringTable.xg();
                            return result;
                        }
                        if (last.Kind == TokenKind.Comment)
                        {
                            result.Reason = StringTable.Text22();
                            return result;
                        }
                    }
                }
            }
            if (partial.HasValue)
            {
                result.Prefix = partial.Value.Text;
                result.ReplaceStart = partial.Value.Start;
                // The partial word is removed, so the clause walk and all later checks see only
                // completed tokens.
                tokens = tokens.Take(tokens.Count - 1).ToList();
            }

            // WordEnd moves right over letters, digits, '_' and '$' after the caret, so a
            // replacement also covers the rest of the word. Example: text "abcd" with the caret at
            // 2 gives WordEnd 4.
            int wordEnd = caret;
            while (wordEnd < text.Length && (char.IsLetterOrDigit(text[wordEnd]) || text[wordEnd] == '_' || text[wordEnd] == '$')) wordEnd++;
            result.WordEnd = wordEnd;

            // A dot glued to the word start: collect the qualifier chain before it.
            bool afterDot = tokens.Count > 0 && tokens[tokens.Count - 1].MatchesPunct('.') && tokens[tokens.Count - 1].End == result.ReplaceStart;
            int chainStart = tokens.Count;
            if (afterDot)
            {
                // The loop steps back two tokens at a time over words or quoted names, unquoting
                // each into parts. Each dot must end where the following name starts. Example:
                // "a.b.|" gives parts [a, b] and chainStart at the index of a.
                var parts = new List<string>();
                for (int i = tokens.Count - 2; i >= 0 && (tokens[i].Kind == TokenKind.Word || tokens[i].Kind == TokenKind.Quoted); i -= 2)
                {
                    parts.Insert(0, Unquote(tokens[i].Text));
                    chainStart = i;
                    if (i - 1 < 0) break;
                    if (!tokens[i - 1].MatchesPunct('.') || tokens[i - 1].End != tokens[i].Start) break;
                }
                // A dot with no name before it, such as one following a parenthesis, suppresses
                // the popup.
                if (parts.Count == 0)
                {
                    result.Reason = StringTable.xH();
                    return result;
                }
                result.QualifierParts = parts;
            }

            // One frame per open parenthesis; each frame tracks its own clause.
            var frames = new List<CompletionContext> { new CompletionContext() };
            // frames[0] is the top level. Each '(' pushes a frame whose Clause is derived from the
            // enclosing frame, and each ')' pops one.
            for (int i = 0; i < tokens.Count; i++)
            {
                SqlToken token = tokens[i];
                CompletionContext context = frames[frames.Count - 1];
                // Comments never change clause tracking.
                if (token.Kind == TokenKind.Comment) continue;

                // A ';' resets state only at the top level. Inside parentheses it is kept as an
                // ordinary token.
                if (token.MatchesPunct(';') && frames.Count == 1)
                {
                    frames[0] = new CompletionContext();
                }
                else if (frames.Count == 1 && token.Kind == TokenKind.Word && token.Text.Equals(StringTable.xh(), StringComparison.OrdinalIgnoreCase) && IsAloneOnLine(text, token))
                {
                    // The top-level word from StringTable.xh() also resets the frame, but only
                    // when it sits alone on its line, optionally followed by digits.
                    frames[0] = new CompletionContext();
                }
                else
                {
                    // In clause xI, a word directly after the wM word is collected as an
                    // identifier unless the frame's Alias is xi(). These identifiers later become
                    // Candidates.
                    if (token.Kind == TokenKind.Word && context.Clause == StringTable.xI() && i > 0)
                    {
                        if (tokens[i - 1].MatchesWord(StringTable.wM()) && context.Alias != StringTable.xi())
                            context.Identifiers.Add(token.Text);
                    }

                    if (token.MatchesPunct('('))
                    {
                        // The inner frame's Alias is the uppercased word just before '(', or null
                        // when the preceding token is not a word.
                        var inner = new CompletionContext
                        {
                            Alias = context.Tokens.Count > 0 && context.Tokens[context.Tokens.Count - 1].Kind == TokenKind.Word
                                ? context.Tokens[context.Tokens.Count - 1].Text.ToUpperInvariant()
                                : null,
                        };
                        // When clause xJ holds only names and dots before '(', the inner frame
                        // gets clause xj and those names. Dots are dropped, so [s, ., t] yields
                        // ["s", "t"].
                        if (context.Clause == StringTable.xJ() && context.Tokens.Count > 0
                            && context.Tokens.All(t => t.Kind == TokenKind.Word || t.Kind == TokenKind.Quoted || t.MatchesPunct('.')))
                        {
                            inner.Clause = StringTable.xj();
                            inner.ColumnNames = GetNameList(context.Tokens);
                        }
                        else if (context.Clause == StringTable.xK() || inner.Alias == StringTable.Xu())
                        {
                            inner.Clause = StringTable.xk();
                        }
                        else if (context.Clause == StringTable.xL() && context.Tokens.Count > 0)
                        {
                            inner.Clause = StringTable.xl();
                        }
                        else
                        {
                            inner.Clause = StringTable.xM();
                        }
                        // The '(' is recorded in the outer frame, so when the frame is popped its
                        // last token is no longer a name.
                        context.Tokens.Add(token);
                        frames.Add(inner);
                    }
                    else if (token.MatchesPunct(')'))
                    {
                        // An unmatched ')' at the top level pops nothing, so frames[0] always
                        // remains. The ')' joins whichever frame is current after the pop.
                        if (frames.Count > 1) frames.RemoveAt(frames.Count - 1);
                        frames[frames.Count - 1].Tokens.Add(token);
                    }
                    else
                    {
                        if (token.Kind == TokenKind.Word)
                        {
                            SqlToken? next = i >= tokens.Count - 1 ? (SqlToken?)null : tokens[i + 1];
                            string clause = GetClauseForKeyword(token.Text, context, next);
                            if (clause != null)
                            {
                                // A clause keyword switches the frame's clause, records the
                                // keyword in upper case and clears the frame's tokens. The keyword
                                // itself is not added.
                                context.Clause = clause;
                                context.Keyword = token.Text.ToUpperInvariant();
                                context.Tokens.Clear();
                                continue;
                            }
                        }
                        context.Tokens.Add(token);
                    }
                }
            }

            // Only the innermost frame open at the caret shapes the result.
            CompletionContext current = frames[frames.Count - 1];
            result.Clause = current.Clause;
            result.Candidates.AddRange(current.Identifiers);
            result.Columns = current.ColumnNames;
            // In clause LoadString727, the leading run of names and dots gives RoutineParts. After
            // it, each variable followed by the xm() operator is collected as a named argument.
            if (current.Clause == StringTable.LoadString727())
            {
                int index = 0;
                for (; index < current.Tokens.Count
                       && (current.Tokens[index].Kind == TokenKind.Word || current.Tokens[index].Kind == TokenKind.Quoted || current.Tokens[index].MatchesPunct('.'));
                     index++)
                {
                    // Dots are Punct tokens and are skipped, so only unquoted names are collected.
                    if (current.Tokens[index].Kind != TokenKind.Punct)
                        result.RoutineParts.Add(Unquote(current.Tokens[index].Text));
                }
                // The scan resumes where the name run stopped. The index + 1 bound keeps the pair
                // lookup in range.
                for (; index + 1 < current.Tokens.Count; index++)
                {
                    if (current.Tokens[index].Kind == TokenKind.Variable && current.Tokens[index + 1].Kind == TokenKind.Operator
                        && current.Tokens[index + 1].Text == StringTable.xm())
                        result.NamedArguments.Add(current.Tokens[index].Text);
                }
            }

            // This is the last completed token, taken after the partial word was removed.
            SqlToken? lastToken = tokens.Count > 0 ? tokens[tokens.Count - 1] : (SqlToken?)null;
            if (afterDot)
            {
                // beforeChain is the token just before the qualifier chain, or null when the chain
                // starts the tokens.
                SqlToken? beforeChain = chainStart - 1 < 0 ? (SqlToken?)null : tokens[chainStart - 1];
                // A chain that follows a comma or a clause keyword is treated as the start of a
                // list item.
                bool listStart = beforeChain.HasValue
                    && (beforeChain.Value.MatchesPunct(',') || beforeChain.Value.Kind == TokenKind.Word && ClauseKeywords.Contains(beforeChain.Value.Text));
                result.IsFunctionCall = listStart
                    && (current.Clause == StringTable.xN() || current.Clause == StringTable.xn() || current.Clause == StringTable.se()
                        || current.Clause == StringTable.xJ() || current.Clause == StringTable.xO() || current.Clause == StringTable.xo()
                        || current.Clause == StringTable.xP());
                // IsTableContext requires clause LoadString727 and a chain that directly follows
                // one of the three words wW(), ww() or xp().
                result.IsTableContext = current.Clause == StringTable.LoadString727() && beforeChain.HasValue && beforeChain.Value.Kind == TokenKind.Word
                    && (beforeChain.Value.MatchesWord(StringTable.wW()) || beforeChain.Value.MatchesWord(StringTable.ww()) || beforeChain.Value.MatchesWord(StringTable.xp()));
            }

            // True when the last completed token is a number, string, quoted name, ')', variable,
            // or a word that IsReservedWord does not list.
            result.AfterOperand = lastToken.HasValue
                && (lastToken.Value.Kind == TokenKind.Number || lastToken.Value.Kind == TokenKind.String || lastToken.Value.Kind == TokenKind.Quoted
                    || lastToken.Value.MatchesPunct(')') || lastToken.Value.Kind == TokenKind.Variable
                    || lastToken.Value.Kind == TokenKind.Word && !IsReservedWord(lastToken.Value.Text));

            // The wM word as the last token in clauses xI, xN, xn or se suppresses the popup,
            // except in a frame whose Alias is xi().
            if (lastToken.HasValue && lastToken.Value.MatchesWord(StringTable.wM())
                && (current.Clause == StringTable.xI() || current.Clause == StringTable.xN() || current.Clause == StringTable.xn() || current.Clause == StringTable.se())
                && current.Alias != StringTable.xi())
            {
                result.Reason = StringTable.xQ();
                return result;
            }

            // A non-null suppression reason depends on the trigger and ends the request before the
            // context is chosen.
            string reason = GetSuppressReason(request, result, tokens, lastToken, afterDot);
            if (reason != null)
            {
                result.Reason = reason;
                return result;
            }

            result.Context = DetermineContext(result, current, tokens, afterDot, text, caret);
            // For these two contexts, IsAliasing is set when the text after WordEnd, skipping
            // spaces and tabs, starts with a letter or '_' that does not begin a word listed in
            // IsKeywordAt.
            if (result.Context == StringTable.LoadString636() || result.Context == StringTable.xq())
            {
                int next = result.WordEnd;
                while (next < text.Length && (text[next] == ' ' || text[next] == '\t')) next++;
                result.IsAliasing = next < text.Length && (char.IsLetter(text[next]) || text[next] == '_') && !IsKeywordAt(text, next);
            }
            return result;
        }

        /// <summary>
        /// True when the token stands alone on its line, optionally followed
        /// by a number.
        /// </summary>
        private static bool IsAloneOnLine(string text, SqlToken token)
        {
            // Only spaces and tabs may separate the token from the previous newline or the start
            // of the text.
            int before = token.Start - 1;
            while (before >= 0 && (text[before] == ' ' || text[before] == '\t')) before--;
            if (before >= 0 && text[before] != '\n') return false;

            // After the token, only spaces, tabs, '\r' and digits may appear before the newline or
            // the end of the text. Example: the word followed by " 5\r\n" qualifies.
            int after = token.End;
            while (after < text.Length && text[after] != '\n'
                   && (text[after] == ' ' || text[after] == '\t' || text[after] == '\r' || char.IsDigit(text[after]))) after++;
            return after >= text.Length || text[after] == '\n';
        }

        private static bool IsKeywordAt(string text, int position)
        {
            // Reads the letters, digits and underscores starting at position. The word is
            // uppercased with the invariant culture and compared by plain equality against the
            // listed table strings.
            int end = position;
            while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) end++;

            string word = text.Substring(position, end - position).ToUpperInvariant();
            return word == StringTable.SP() || word == StringTable.Xf() || word == StringTable.Xd() || word == StringTable.Xg()
                || word == StringTable.XN() || word == StringTable.wz() || word == StringTable.wr() || word == StringTable.Xi()
                || word == StringTable.XB() || word == StringTable.Xj() || word == StringTable.Xb() || word == StringTable.Xs()
                || word == StringTable.XP() || word == StringTable.Xu() || word == StringTable.Xo() || word == StringTable.wM()
                || word == StringTable.XK() || word == StringTable.xR() || word == StringTable.Xw() || word == StringTable.wZ()
                || word == StringTable.Xe() || word == StringTable.xr() || word == StringTable.wL() || word == StringTable.XJ();
        }

        private static bool IsReservedWord(string word)
        {
            // Uppercases once, then compares by plain equality, so the result depends on the
            // casing of the table strings.
            string upper = word.ToUpperInvariant();
            return upper == StringTable.Xo() || upper == StringTable.Xb() || upper == StringTable.So() || upper == StringTable.SO()
                || upper == StringTable.XE() || upper == StringTable.Xu() || upper == StringTable.wX()
                || upper == StringTable.wZ() || upper == StringTable.Xf() || upper == StringTable.Xe() || upper == StringTable.XH()
                || upper == StringTable.Xw() || upper == StringTable.wo() || upper == StringTable.xp() || upper == StringTable.Xv()
                || upper == StringTable.XQ() || upper == StringTable.wV() || upper == StringTable.wW() || upper == StringTable.xS()
                || upper == StringTable.wt() || upper == StringTable.Xg() || upper == StringTable.wz()
                || upper == StringTable.Xi() || upper == StringTable.XJ() || upper == StringTable.wO() || upper == StringTable.Xc()
                || upper == StringTable.XF() || upper == StringTable.wM()
                || upper == StringTable.SP() || upper == StringTable.Xs() || upper == StringTable.xr() || upper == StringTable.xs()
                || upper == StringTable.Xd() || upper == StringTable.XN() || upper == StringTable.wr() || upper == StringTable.XK()
                || upper == StringTable.wL() || upper == StringTable.Xh() || upper == StringTable.XR() || upper == StringTable.XP()
                || upper == StringTable.wK() || upper == StringTable.wm()
                || upper == StringTable.wn() || upper == StringTable.ww()
                || upper == StringTable.wU();
        }

        /// <summary>
        /// The clause that a keyword opens, or null when the word does not
        /// start a clause in the current context.
        /// </summary>
        private static string GetClauseForKeyword(string word, CompletionContext context, SqlToken? next)
        {
            // The first matching branch wins. Returning null makes the word an ordinary token in
            // the current frame.
            string upper = word.ToUpperInvariant();
            if (upper == StringTable.Xo()) return StringTable.xI();
            if (upper == StringTable.wZ()) return StringTable.xN();
            if (upper == StringTable.Xf() || upper == StringTable.xs()) return StringTable.xn();
            if (upper == StringTable.Xi()) return StringTable.Xz();
            if (upper == StringTable.SP()) return StringTable.xv();
            if (upper == StringTable.Xb()) return StringTable.xW();
            if (upper == StringTable.XB()) return StringTable.xw();
            if (upper == StringTable.Xj()) return StringTable.xX();
            // XP opens clause xx only inside clause se.
            if (upper == StringTable.XP()) return context.Clause == StringTable.se() ? StringTable.xx() : null;
            if (upper == StringTable.So()) return StringTable.se();
            if (upper == StringTable.Xe()) return StringTable.xJ();
            if (upper == StringTable.XE()) return StringTable.sE();
            if (upper == StringTable.SO()) return StringTable.xo();
            if (upper == StringTable.xt()) return StringTable.xP();
            if (upper == StringTable.xr()) return StringTable.xO();
            if (upper == StringTable.Xu()) return StringTable.xK();
            if (upper == StringTable.xp() || upper == StringTable.wW() || upper == StringTable.ww()) return StringTable.LoadString727();
            // Xw opens clause xY only when the frame has no clause yet or no tokens since its
            // clause keyword.
            if (upper == StringTable.Xw()) return context.Clause != null && context.Tokens.Count != 0 ? null : StringTable.xY();
            if (upper == StringTable.xT() || upper == StringTable.Xs() || upper == StringTable.xU()) return StringTable.xy();
            if (upper == StringTable.xu()) return StringTable.xZ();
            if (upper == StringTable.XI() || upper == StringTable.xR() || upper == StringTable.wx()) return StringTable.xz();
            if (upper == StringTable.wT()) return StringTable.YA();
            if (upper == StringTable.wR() || upper == StringTable.wu() || upper == StringTable.wk() || upper == StringTable.xV()) return StringTable.xL();
            // Xp switches to clause xN only inside clause xL, and only when that clause was not
            // opened by wR.
            if (upper == StringTable.Xp())
                return context.Clause == StringTable.xL() && context.Keyword != StringTable.wR() ? StringTable.xN() : null;
            return null;
        }

        private static List<string> GetNameList(List<SqlToken> tokens)
        {
            // Keeps words and quoted names, unquoted, and drops dots and every other token kind.
            var names = new List<string>();
            foreach (SqlToken token in tokens)
            {
                if (token.Kind == TokenKind.Word || token.Kind == TokenKind.Quoted)
                    names.Add(Unquote(token.Text));
            }
            return names;
        }

        /// <summary>
        /// Strips [..], ".." or `..` quoting and collapses doubled closing quotes.
        /// </summary>
        public static string Unquote(string name)
        {
            // Names shorter than two characters are returned unchanged. Example: "[a]]b]" becomes
            // "a]]b", then "a]b".
            if (name.Length >= 2)
            {
                char open = name[0];
                char close = name[name.Length - 1];
                if (open == '[' && close == ']' || open == '"' && close == '"' || open == '`' && close == '`')
                    return name.Substring(1, name.Length - 2).Replace(new string(close, 2), close.ToString());
            }
            return name;
        }

        /// <summary>
        /// Reason for not opening the popup for this trigger, or null.
        /// </summary>
        private static string GetSuppressReason(CompletionRequest request, global::Completion.CompletionContext result, List<SqlToken> tokens, SqlToken? lastToken, bool afterDot)
        {
            // A null Options falls back to a default CompletionOptions.
            CompletionOptions options = request.Options ?? new CompletionOptions();
            string word = result.Prefix;
            switch (request.Trigger)
            {
                // In Typing mode, Manual mode always suppresses. Otherwise the prefix, after
                // stripping leading '@' and '#', needs at least MinLetters characters and at least
                // one letter or digit. Example: with MinLetters 2, "@a" strips to "a" and is
                // suppressed.
                case CompletionTrigger.Typing:
                    if (options.Mode == OpeningMode.Manual) return StringTable.Ya();
                    string letters = word.TrimStart('@', '#');
                    if (word.Length == 0 || letters.Length < options.MinLetters || !letters.Any(char.IsLetterOrDigit))
                        return StringTable.YB();
                    return null;
                // A dot trigger opens the popup only when the dot is glued to the word start.
                case CompletionTrigger.Dot:
                    if (!afterDot) return StringTable.Ya();
                    return null;
                // A space trigger opens the popup only with no partial word and a last token that
                // is a clause keyword other than Xp(). These are the same rules
                // EndsWithClauseKeyword applies.
                case CompletionTrigger.Space:
                    if (word.Length != 0) return StringTable.Ya();
                    if (!lastToken.HasValue || lastToken.Value.Kind != TokenKind.Word || !ClauseKeywords.Contains(lastToken.Value.Text)
                        || lastToken.Value.Text.Equals(StringTable.Xp(), StringComparison.OrdinalIgnoreCase))
                        return StringTable.Ya();
                    return null;
                // The At and Hash triggers require the prefix to start with their marker strings,
                // compared ordinally.
                case CompletionTrigger.At:
                    if (!word.StartsWith(StringTable.Text8(), StringComparison.Ordinal)) return StringTable.Ya();
                    return null;
                case CompletionTrigger.Hash:
                    if (!word.StartsWith(StringTable.GetString808(), StringComparison.Ordinal)) return StringTable.Ya();
                    return null;
                // Any other trigger is never suppressed here.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks the kind of suggestions for the caret from the current clause.
        /// </summary>
        private static string DetermineContext(global::Completion.CompletionContext result, CompletionContext context, List<SqlToken> tokens, bool afterDot, string text, int caret)
        {
            // Checked in order: a dot chain, the two prefix markers, the LW() operator case, then
            // the frame's clause.
            if (afterDot) return StringTable.Yb();
            if (result.Prefix.StartsWith(StringTable.Text8(), StringComparison.Ordinal)) return StringTable.ut();
            if (result.Prefix.StartsWith(StringTable.GetString808(), StringComparison.Ordinal)) return StringTable.YC();

            // Applies when no prefix exists, the LW() operator ends at the replace point, and the
            // clause is xI. Start and end offsets first cover that token.
            if (tokens.Count > 0 && result.Prefix.Length == 0 && tokens[tokens.Count - 1].Kind == TokenKind.Operator
                && tokens[tokens.Count - 1].Text == StringTable.LW() && tokens[tokens.Count - 1].End == result.ReplaceStart
                && context.Clause == StringTable.xI())
            {
                SqlToken star = tokens[tokens.Count - 1];
                result.StartOffset = star.Start;
                result.EndOffset = star.End;
                int before = tokens.Count - 2;
                // A "name." before the operator records the unquoted name as Alias and moves
                // StartOffset back to that name.
                if (before >= 1 && tokens[before].MatchesPunct('.')
                    && (tokens[before - 1].Kind == TokenKind.Word || tokens[before - 1].Kind == TokenKind.Quoted))
                {
                    result.Alias = Unquote(tokens[before - 1].Text);
                    result.StartOffset = tokens[before - 1].Start;
                }
                // afterExpression is false when nothing precedes the operator, or when the
                // preceding token is Xo, wU, wK, ',' or '.'. With an Alias or without an
                // expression, the result is Yc. Otherwise the clause table decides.
                bool afterExpression = before >= 0
                    && !tokens[before].MatchesWord(StringTable.Xo()) && !tokens[before].MatchesWord(StringTable.wU())
                    && !tokens[before].MatchesPunct(',') && !tokens[before].MatchesPunct('.')
                    && !tokens[before].MatchesWord(StringTable.wK());
                if (result.Alias != null || !afterExpression) return StringTable.Yc();
            }

            SqlToken? lastToken = tokens.Count > 0 ? tokens[tokens.Count - 1] : (SqlToken?)null;
            string clause = context.Clause;
            // With no clause, the result is xF if the frame has tokens and YD if it is empty.
            if (clause == null) return context.Tokens.Count != 0 ? StringTable.xF() : StringTable.YD();

            if (clause == StringTable.xI()) return StringTable.Yd();
            if (clause == StringTable.xy()) return StringTable.YD();
            // These list-style clauses return LoadString636 at a list start and xq elsewhere.
            if (clause == StringTable.se() || clause == StringTable.xo() || clause == StringTable.xO() || clause == StringTable.xP()
                || clause == StringTable.xN() || clause == StringTable.xn() || clause == StringTable.xJ())
                return IsAtListStart(context, lastToken, result) ? StringTable.LoadString636() : StringTable.xq();
            if (clause == StringTable.Xz()) return StringTable.Xz();
            // These clauses return Ye only right after the wM word in a frame aliased xi().
            // Otherwise they return YE.
            if (clause == StringTable.xW() || clause == StringTable.xv() || clause == StringTable.xz() || clause == StringTable.xM()
                || clause == StringTable.xw() || clause == StringTable.xX() || clause == StringTable.xZ())
                return IsAfterKeyword(context, lastToken) ? StringTable.Ye() : StringTable.YE();
            // Clause xx returns YF after a comma or the XP word, and YE otherwise.
            if (clause == StringTable.xx())
                return lastToken.HasValue && (lastToken.Value.MatchesPunct(',') || lastToken.Value.MatchesWord(StringTable.XP()))
                    ? StringTable.YF() : StringTable.YE();
            if (clause == StringTable.xj()) return StringTable.Yf();
            if (clause == StringTable.xK() || clause == StringTable.xk()) return StringTable.xK();
            // LoadString727 returns YG once any token follows the keyword, and Yg right after it.
            if (clause == StringTable.LoadString727()) return context.Tokens.Count != 0 ? StringTable.YG() : StringTable.Yg();
            if (clause == StringTable.YA())
            {
                // Inside clause YA, a trailing variable or wM word returns Ye.
                if (context.Tokens.Count > 0
                    && (context.Tokens[context.Tokens.Count - 1].Kind == TokenKind.Variable || context.Tokens[context.Tokens.Count - 1].MatchesWord(StringTable.wM())))
                    return StringTable.Ye();
                return StringTable.xF();
            }
            if (clause == StringTable.sE()) return StringTable.xq();
            if (clause == StringTable.xY()) return StringTable.xF();
            if (clause == StringTable.xL()) return StringTable.xF();
            // xl returns Ye right after the wM word in a frame aliased xi(), or when the last list
            // segment is a single name.
            if (clause == StringTable.xl())
                return IsAfterKeyword(context, lastToken) || IsSingleNameSegment(context) ? StringTable.Ye() : StringTable.xF();
            // Any clause not matched above falls back to YE.
            return StringTable.YE();
        }

        /// <summary>
        /// True when exactly one token follows the last comma, or makes up the whole frame when
        /// there is no comma, and that token is a word or quoted name. Example: [a, ',', b] gives 3
        /// - 2 = 1.
        /// </summary>
        private static bool IsSingleNameSegment(CompletionContext context)
        {
            int lastComma = context.Tokens.FindLastIndex(t => t.MatchesPunct(','));
            return context.Tokens.Count - (lastComma + 1) == 1
                && (context.Tokens[context.Tokens.Count - 1].Kind == TokenKind.Word || context.Tokens[context.Tokens.Count - 1].Kind == TokenKind.Quoted);
        }

        /// <summary>
        /// True only in a frame whose Alias equals xi() and whose last token is the wM word.
        /// </summary>
        private static bool IsAfterKeyword(CompletionContext context, SqlToken? token)
        {
            if (context.Alias == StringTable.xi() && token.HasValue)
                return token.Value.MatchesWord(StringTable.wM());
            return false;
        }

        /// <summary>
        /// True when the frame has no tokens since its clause keyword. In clause xN, a trailing
        /// comma also counts as a list start.
        /// </summary>
        private static bool IsAtListStart(CompletionContext context, SqlToken? token, global::Completion.CompletionContext result)
        {
            if (context.Tokens.Count == 0) return true;
            return context.Tokens[context.Tokens.Count - 1].MatchesPunct(',') && context.Clause == StringTable.xN();
        }

        /// <summary>
        /// State for one parenthesis level. Clause and Keyword come from the last clause keyword or
        /// the '(' rules, Alias is the uppercased word before '(', and Tokens holds only what
        /// follows the clause keyword.
        /// </summary>
        private sealed class CompletionContext
        {
            public string Clause;
            public string Alias;
            public List<string> ColumnNames;
            public string Keyword;
            public readonly List<SqlToken> Tokens = new List<SqlToken>();
            public readonly List<string> Identifiers = new List<string>();
        }
    }
}
