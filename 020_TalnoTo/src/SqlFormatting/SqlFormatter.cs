/*
 * Lays out SQL and procedural statements by recursive descent over a token list. The constructor
 * tokenizes the input, and Render starts the top-level statement loop. The Format* methods then
 * consume tokens from one shared cursor, pos, and send each token through WriteNext to the
 * SqlWriter, asking for line breaks and indents as they go. All methods share mutable state: the
 * cursor, the last written token (used for spacing, casing and operand checks), a keyword-context
 * counter, and one-shot spacing flags. Lookahead through Peek skips comments, and WriteNext
 * flushes any pending comments before each significant token, so comments never steer the parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Modules.QueryExecutor.Formatting;
using Strings;

namespace SqlFormatting
{
    /// <summary>Lays out a token stream of SQL/PL-SQL statements through a <see cref="SqlWriter"/>.</summary>
    internal sealed class SqlFormatter
    {
        /// <summary>
        /// Words that ApplyCase always treats as keywords, whatever comes before them; every set
        /// here is case-insensitive, so lookups with upper-cased or original text both match.
        /// </summary>
        private static readonly HashSet<string> AlwaysKeywords = Words(StringTable.Text222());
        /// <summary>
        /// Words that count as keywords only while keywordContext is above zero, or right after the
        /// Text40 operator; see the last branch of ApplyCase.
        /// </summary>
        private static readonly HashSet<string> ContextKeywords = Words(StringTable.Text223());
        /// <summary>
        /// Keyed by the word written just before; a word in the matching set is cased as a keyword
        /// only when it directly follows that key word, e.g. a word from Text224 after the Text112
        /// word.
        /// </summary>
        private static readonly Dictionary<string, HashSet<string>> FollowerKeywords = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase)
        {
            { StringTable.Text112(), Words(StringTable.Text224()) },
            { StringTable.Text105(), Words(StringTable.Text186()) },
            { StringTable.Text114(), Words(StringTable.Text225()) },
            { StringTable.Text81(), Words(StringTable.Text226()) },
            { StringTable.Text82(), Words(StringTable.Text227()) },
            { StringTable.Text83(), Words(StringTable.Text228()) }
        };
        /// <summary>
        /// Keywords unless they sit next to a '.' token, so a column or object that shares the name
        /// keeps its spelling.
        /// </summary>
        private static readonly HashSet<string> QualifiableKeywords = Words(StringTable.Text229());
        /// <summary>
        /// Built-in names that ApplyCase cases only when a '(' follows; NeedsSpace also uses them
        /// to keep the call tight against its parenthesis.
        /// </summary>
        private static readonly HashSet<string> FunctionNames = Words(StringTable.Text230());
        /// <summary>
        /// Words that end the expression of a query clause, so FormatSelectClauses can start the
        /// next clause.
        /// </summary>
        private static readonly HashSet<string> ClauseStopWords = Words(StringTable.Text231());
        /// <summary>
        /// Words that end an expression only after a complete operand was written and when
        /// ClauseWordApplies agrees; in other positions they are written as part of the expression.
        /// </summary>
        private static readonly HashSet<string> ConditionalStopWords = Words(StringTable.Text232());
        /// <summary>
        /// Words that, when written just before the Text95 word, stop that word from ending an
        /// expression.
        /// </summary>
        private static readonly HashSet<string> IfPrefixWords = Words(StringTable.Text233());
        /// <summary>
        /// Words that end an expression when the previous token was the Text112 or Text113 word.
        /// </summary>
        private static readonly HashSet<string> AfterOnStopWords = Words(StringTable.Text234());
        /// <summary>
        /// Words that cannot end an operand, so a sign operator after them is read as unary.
        /// </summary>
        private static readonly HashSet<string> NonOperandWords = Words(StringTable.Text235());
        /// <summary>
        /// Words always followed by a space before a Text76 punctuation token.
        /// </summary>
        private static readonly HashSet<string> SpaceBeforeParenWords = Words(StringTable.Text236());
        /// <summary>
        /// Words allowed in a join prefix; FormatTableList writes them as a run before the joined
        /// table.
        /// </summary>
        private static readonly HashSet<string> JoinWords = Words(StringTable.Text237());
        /// <summary>
        /// Words that end a table item inside a table list.
        /// </summary>
        private static readonly HashSet<string> TableItemStopWords = Words(StringTable.Text238());
        /// <summary>
        /// Words that end each header expression of a routine definition.
        /// </summary>
        private static readonly HashSet<string> RoutineStopWords = Words(StringTable.Text239());

        /// <summary>
        /// Full token list, comments included; pos indexes this list directly, while Peek and
        /// HasMore count only non-comment tokens.
        /// </summary>
        private readonly List<SqlToken> tokens;
        private readonly string dialect;
        private readonly SqlFormatOptions options;
        private readonly int baseIndent;
        private readonly SqlWriter writer;
        /// <summary>
        /// Cursor shared by every Format method; WriteNext advances it by one, comment flushing
        /// moves it past comments, and WriteRawBlock jumps it to the end.
        /// </summary>
        private int pos;
        /// <summary>
        /// Last significant token written, never a comment; NeedsSpace, ApplyCase, IsUnaryOperator
        /// and the stop checks read it. WriteCommand resets it to null so the next token gets no
        /// leading space.
        /// </summary>
        private SqlToken previous;
        /// <summary>
        /// Set after writing a unary operator, so the next token is spaced only if it is itself an
        /// operator; a sign stays glued to its operand.
        /// </summary>
        private bool afterUnary;
        /// <summary>
        /// One-shot flag that removes the space before the next written token; FormatStatement sets
        /// it after a leading ';' that opens a Text79 statement.
        /// </summary>
        private bool suppressSpace;
        /// <summary>
        /// Indent of the statement being laid out; FormatExpression starts an embedded Text80 query
        /// at this level, and FormatSubquery saves and restores it around nested queries.
        /// </summary>
        private int statementIndent;
        /// <summary>
        /// Counter, not a flag: nested raises stack, and any value above zero lets ApplyCase case
        /// ContextKeywords. Each raise is paired with a lower, and FormatSelect zeroes it for the
        /// length of a query.
        /// </summary>
        private int keywordContext;
        /// <summary>
        /// Indent of the Text136 branch being formatted, or -1 when there is none; a Text136 at
        /// another indent ends FormatSelectClauses so the outer branch loop can take it.
        /// </summary>
        private int nestedIndent = -1;
        /// <summary>
        /// Only while this is true does a Text114 word in FormatSelectClauses start a set clause;
        /// FormatUpdate and FormatInsert turn it on around their own set handling.
        /// </summary>
        private bool allowSet;

        /// <summary>
        /// Tokenizing happens here, once; Render only lays out the stored tokens, and the writer
        /// starts from baseIndent.
        /// </summary>
        public SqlFormatter(string sql, string dialect, SqlFormatOptions options, int baseIndent)
        {
            tokens = SqlTokenizer.Tokenize(sql, dialect);
            this.dialect = dialect;
            this.options = options;
            this.baseIndent = baseIndent;
            writer = new SqlWriter(options, baseIndent);
        }

        /// <summary>
        /// Becomes true when a Raw token is met and everything from it onward is copied
        /// unformatted.
        /// </summary>
        public bool PartlyLeftAlone { get; private set; }

        /// <summary>
        /// One pass: the top-level loop runs until only comments remain, the final flush writes
        /// those trailing comments, and the writer's text is returned.
        /// </summary>
        public string Render()
        {
            FormatStatements(baseIndent, false);
            FlushComments();
            return writer.ToString();
        }

        /// <summary>
        /// Splits a word list on spaces and line breaks into a case-insensitive set; every static
        /// set above and the per-call stop sets are built this way.
        /// </summary>
        private static HashSet<string> Words(string list)
        {
            return new HashSet<string>(list.Split(new[] { ' ', '\n', '\r' }), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Raw token at the cursor, which may be a comment; null once the cursor is past the end.
        /// </summary>
        private SqlToken Current
        {
            get { return pos >= tokens.Count ? null : tokens[pos]; }
        }

        /// <summary>
        /// False when only comments remain, so callers stop before trailing comments and leave them
        /// to FlushComments.
        /// </summary>
        private bool HasMore
        {
            get { return IndexOfSignificant(0) >= 0; }
        }

        /// <summary>
        /// Returns the list index of the offset-th non-comment token at or after pos, or -1.
        /// Example: with tokens [comment, A, comment, B] and pos 0, offset 0 gives 1, offset 1
        /// gives 3 and offset 2 gives -1.
        /// </summary>
        private int IndexOfSignificant(int offset)
        {
            int seen = 0;
            for (int k = pos; k < tokens.Count; k++)
            {
                if (tokens[k].IsComment()) continue;
                if (seen == offset) return k;
                seen++;
            }
            return -1;
        }

        private SqlToken Peek(int offset)
        {
            int index = IndexOfSignificant(offset);
            return index >= 0 ? tokens[index] : null;
        }

        private bool IsWordAt(int offset, string word)
        {
            SqlToken token = Peek(offset);
            return token != null && token.IsKeyword(word);
        }

        /// <summary>
        /// Unlike IsWordAt, this requires a Word kind token and compares its text to each candidate
        /// ignoring case.
        /// </summary>
        private bool IsAnyWordAt(int offset, params string[] words)
        {
            SqlToken token = Peek(offset);
            return token != null && token.Kind == FKind.Word && words.Any(w => string.Equals(w, token.Text, StringComparison.OrdinalIgnoreCase));
        }

        private bool IsPunctAt(int offset, char c)
        {
            SqlToken token = Peek(offset);
            return token != null && token.IsPunctuation(c);
        }

        /// <summary>
        /// A statement end is either the ';' punctuation or a token the tokenizer marked as
        /// Terminator.
        /// </summary>
        private bool IsTerminator(SqlToken token)
        {
            return token != null && (token.IsPunctuation(';') || token.Kind == FKind.Terminator);
        }

        /// <summary>
        /// Line breaks inside statements happen only when BreakPerClause is on; otherwise the
        /// request is dropped and NeedsSpace alone separates tokens, keeping the statement on one
        /// line.
        /// </summary>
        private bool BreakLine(int indent)
        {
            if (options.BreakPerClause)
            {
                writer.RequestNewLine(indent, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides casing for a Word token. Qualified names keep their spelling; then the checks
        /// run in order: always-keywords, qualifiable keywords, function names before a parenthesis
        /// (built-in or from options.Functions), follower keywords, and finally context keywords. A
        /// word that matches none keeps its source text.
        /// </summary>
        private string ApplyCase(SqlToken token, bool beforeParen)
        {
            if (token.Kind != FKind.Word || options.Case == FormatCase.Keep) return token.Text;
            string upper = token.Text.ToUpperInvariant();
            // A word with a '.' right before or after it is an object or column name, so it is
            // returned unchanged before any keyword test.
            if (IsQualifiedName(token)) return token.Text;

            bool keyword;
            HashSet<string> followers;
            if (AlwaysKeywords.Contains(upper))
                keyword = true;
            else if (QualifiableKeywords.Contains(upper) && !IsQualifiedName(token))
                keyword = true;
            else if (beforeParen && (FunctionNames.Contains(upper) || (options.Functions != null && options.Functions.Contains(upper))))
                keyword = true;
            else if (previous != null && previous.Kind == FKind.Word && FollowerKeywords.TryGetValue(previous.Text, out followers) && followers.Contains(upper))
                keyword = true;
            else if (ContextKeywords.Contains(upper) && (keywordContext > 0 || (previous != null && previous.Kind == FKind.Operator && previous.Text == StringTable.Text40())))
                keyword = !IsQualifiedName(token);
            else
                keyword = false;

            // Only the Upper case option upper-cases keywords; any other option that reached here
            // lower-cases them.
            if (!keyword) return token.Text;
            if (options.Case != FormatCase.Upper) return token.Text.ToLowerInvariant();
            return upper;
        }

        /// <summary>
        /// Only answers for the token at the cursor, which is where WriteNext calls ApplyCase; it
        /// checks raw neighbours, so a comment between a name and its dot hides the qualification.
        /// </summary>
        private bool IsQualifiedName(SqlToken token)
        {
            int index = pos;
            if (index < 0 || index >= tokens.Count || !ReferenceEquals(tokens[index], token)) return false;
            if (index > 0 && tokens[index - 1].IsPunctuation('.')) return true;
            return index + 1 < tokens.Count && tokens[index + 1].IsPunctuation('.');
        }

        /// <summary>
        /// Writes every comment token at the cursor before the next significant token, choosing for
        /// each whether it trails the current line or takes a line of its own, based on the
        /// newlines that came before it in the source.
        /// </summary>
        private void FlushComments()
        {
            while (pos < tokens.Count && tokens[pos].IsComment())
            {
                SqlToken comment = tokens[pos];
                // A comment counts as trailing when no newline came before it in the source and
                // something has already been written.
                bool sameLine = comment.NewlinesBefore == 0 && writer.HasContent();
                // When a trailing comment finds the writer at the start of a line, it is appended
                // as a plain word instead of being placed by the rules below.
                if (sameLine && writer.AtLineStart())
                {
                    writer.AppendWord(comment.Text);
                    pos++;
                    continue;
                }

                // A line comment runs to the end of its line, so nothing may be written after it
                // on the same line. If the next real token is ',', ';' or ')', a new line at the
                // previous indent is requested; otherwise ContinueLine lets the writer carry on.
                if (comment.Kind == FKind.LineComment)
                {
                    if (sameLine)
                    {
                        writer.WriteToken(comment.Text, true, false);
                        int next = pos + 1;
                        while (next < tokens.Count && tokens[next].IsComment()) next++;
                        if (next < tokens.Count && (tokens[next].IsPunctuation(',') || tokens[next].IsPunctuation(';') || tokens[next].IsPunctuation(')')))
                            writer.RequestNewLine(writer.PreviousIndent(), 0);
                        else
                            writer.ContinueLine();
                    }
                    else
                    {
                        // An own-line line comment is followed by a new line at the current or
                        // previous indent, keeping at most one blank line from the source.
                        WriteOwnLineComment(comment);
                        writer.RequestNewLine(writer.AtLineStart() ? writer.IndentLevel() : writer.PreviousIndent(), BlankLinesAfter(pos));
                    }
                }
                else if (sameLine)
                {
                    // A trailing block comment can sit inline, because code may follow it on the
                    // same line.
                    writer.WriteToken(comment.Text, true, false);
                }
                else
                {
                    // An own-line block comment only forces a new line afterwards when the next
                    // token was on a later line in the source; code that followed it on the same
                    // line continues there.
                    WriteOwnLineComment(comment);
                    SqlToken following = pos + 1 < tokens.Count ? tokens[pos + 1] : null;
                    if (following != null && following.NewlinesBefore > 0)
                        writer.RequestNewLine(writer.AtLineStart() ? writer.IndentLevel() : writer.PreviousIndent(), BlankLinesAfter(pos));
                }
                pos++;
            }
        }

        /// <summary>
        /// Caps kept blank lines at one. Example: with KeepBlankLines on and the next token having
        /// 3 newlines before it, this returns 1; with 1 newline it returns 0.
        /// </summary>
        private int BlankLinesAfter(int index)
        {
            if (!options.KeepBlankLines || index + 1 >= tokens.Count || tokens[index + 1].NewlinesBefore < 2) return 0;
            return 1;
        }

        /// <summary>
        /// Puts a comment on its own line: at the current indent if a line was just started, else
        /// one deeper than the previous line when something is written; an extra blank line is kept
        /// if the source had one and KeepBlankLines is set.
        /// </summary>
        private void WriteOwnLineComment(SqlToken comment)
        {
            int indent = writer.AtLineStart() ? writer.IndentLevel() : writer.PreviousIndent() + (writer.HasContent() ? 1 : 0);
            if (!writer.AtLineStart() || writer.IndentLevel() != indent) writer.RequestNewLine(indent, 0);
            if (options.KeepBlankLines && comment.NewlinesBefore >= 2 && writer.HasContent()) writer.RequestNewLine(indent, 1);
            writer.WriteToken(comment.Text, false, false);
        }

        /// <summary>
        /// The single place where significant tokens are emitted. It flushes comments, takes
        /// spacing from spaceBefore or NeedsSpace, lets afterUnary and then suppressSpace override
        /// it, cases the text, writes it, records whether it was a unary operator, then updates
        /// previous and pos. Returns the token, or null at the end.
        /// </summary>
        private SqlToken WriteNext(bool? spaceBefore = null)
        {
            FlushComments();
            SqlToken token = Current;
            if (token == null) return null;

            // A call is detected only when the '(' is the very next raw token; a comment between
            // the name and the parenthesis disables it.
            bool callFollows = IsPunctAt(1, '(') && pos + 1 < tokens.Count && !tokens[pos + 1].IsComment();
            bool space = spaceBefore ?? NeedsSpace(previous, token);
            if (afterUnary)
            {
                space = token.Kind == FKind.Operator;
                afterUnary = false;
            }
            if (suppressSpace)
            {
                space = false;
                suppressSpace = false;
            }
            // ApplyCase receives "before a parenthesis" when the next raw token is '(', which is
            // what lets FunctionNames be cased.
            string text = ApplyCase(token, callFollows || (pos + 1 < tokens.Count && tokens[pos + 1].IsPunctuation('(')));
            writer.WriteToken(text, space, false);
            // IsUnaryOperator runs before previous is replaced, so it compares the operator with
            // the token written before it.
            if (token.Kind == FKind.Operator && IsUnaryOperator(previous, token)) afterUnary = true;
            previous = token;
            pos++;
            return token;
        }

        /// <summary>
        /// Whether a token can close an operand, so that an operator after it is binary. Literals,
        /// quoted names and variables can, as can words not in NonOperandWords, the Text65 or
        /// Text22 punctuation, and the Text66 operator.
        /// </summary>
        private bool EndsOperand(SqlToken token)
        {
            if (token == null) return false;
            switch (token.Kind)
            {
                case FKind.Number:
                case FKind.String:
                case FKind.Quoted:
                case FKind.Variable:
                    return true;
                case FKind.Word:
                    return !NonOperandWords.Contains(token.Text);
                case FKind.Punct:
                    return token.Text == StringTable.Text65() || token.Text == StringTable.Text22();
                case FKind.Operator:
                    return token.Text == StringTable.Text66();
                default:
                    return false;
            }
        }

        /// <summary>
        /// An operator is unary when its text is one of six fixed texts and either nothing precedes
        /// it or the preceding token cannot end an operand. Example: after a ',' (a punctuation
        /// other than Text65 or Text22) such an operator is unary.
        /// </summary>
        private bool IsUnaryOperator(SqlToken before, SqlToken op)
        {
            if (op.Kind != FKind.Operator) return false;
            return (op.Text == StringTable.Text68() || op.Text == StringTable.Text69() || op.Text == StringTable.Text70() || op.Text == StringTable.Text71() || op.Text == StringTable.Text72() || op.Text == StringTable.Text73())
                && (before == null || !EndsOperand(before));
        }

        /// <summary>
        /// Default is one space between tokens; the branches below list the cases that are written
        /// tight. Nothing gets a leading space at the start of output or after a command line.
        /// </summary>
        private bool NeedsSpace(SqlToken before, SqlToken next)
        {
            if (before == null || !writer.HasContent()) return false;

            if (next.Kind == FKind.Punct)
            {
                string text = next.Text;
                // These six punctuation texts are never preceded by a space.
                if (text == StringTable.Text74() || text == StringTable.Text7() || text == StringTable.Text65() || text == StringTable.Text22() || text == StringTable.Text24() || text == StringTable.Text75())
                    return false;
                // Spacing before Text76: none after '(', '.' or '['. After a word,
                // SpaceBeforeParenWords always get a space, while other words keep source
                // whitespace unless they are known function names, which are kept tight. After an
                // operator or ',' a space is used; otherwise the source spacing decides.
                if (text == StringTable.Text76())
                {
                    if (before.IsPunctuation('(') || before.IsPunctuation('.') || before.IsPunctuation('[')) return false;
                    if (before.Kind == FKind.Word)
                    {
                        if (SpaceBeforeParenWords.Contains(before.Text)) return true;
                        if ((next.NewlinesBefore > 0 || HadWhitespace(next)) && !FunctionNames.Contains(before.Text.ToUpperInvariant()))
                            return options.Functions == null || !options.Functions.Contains(before.Text.ToUpperInvariant());
                        return false;
                    }
                    if (before.Kind == FKind.Operator || before.IsPunctuation(',')) return true;
                    return HadWhitespace(next) || next.NewlinesBefore > 0;
                }
                // Text21 and Text23 are tight after an operand unless the source had whitespace
                // before them.
                if (text == StringTable.Text21() || text == StringTable.Text23())
                    return !EndsOperand(before) || HadWhitespace(next);
            }

            if (next.Kind == FKind.Terminator) return false;
            // Nothing is spaced after Text76, Text75, Text21 or Text23.
            if (before.Kind == FKind.Punct && (before.Text == StringTable.Text76() || before.Text == StringTable.Text75() || before.Text == StringTable.Text21() || before.Text == StringTable.Text23()))
                return false;
            if (next.Kind == FKind.Operator)
            {
                // The Text40 operator is written without spaces on either side; see also the check
                // on before below.
                if (next.Text == StringTable.Text40()) return false;
                // Text67 is tight after '.' or '(', and before ')' (checked further down).
                if (next.Text == StringTable.Text67() && (before.IsPunctuation('.') || before.IsPunctuation('('))) return false;
            }
            if (before.Kind == FKind.Operator && before.Text == StringTable.Text40()) return false;
            if (before.Kind == FKind.Operator && before.Text == StringTable.Text67() && next.IsPunctuation(')')) return false;
            return true;
        }

        private static bool HadWhitespace(SqlToken token)
        {
            return token.NewlinesBefore > 0 || token.HasLeadingSpace;
        }

        /// <summary>
        /// Statement loop used at the top level (untilEnd false) and for block bodies (untilEnd
        /// true). In block mode it stops at Text77 and hands Text78 to the exception handler
        /// formatter. Command tokens and lone terminators are written directly; everything else
        /// goes through FormatStatement.
        /// </summary>
        private void FormatStatements(int indent, bool untilEnd)
        {
            while (HasMore)
            {
                SqlToken token = Peek(0);
                if (token.Kind == FKind.Command)
                {
                    WriteCommand();
                    continue;
                }
                if (untilEnd && IsWordAt(0, StringTable.Text77())) break;

                if (untilEnd && IsWordAt(0, StringTable.Text78()))
                {
                    FormatExceptionHandlers(indent);
                    continue;
                }

                int start = pos;
                // A terminator that does not open a leading ';' plus Text79 form is written tight
                // to what came before.
                if (IsTerminator(token) && !IsLeadingSemicolonWith())
                {
                    FlushComments();
                    writer.WriteToken(token.Text, false, false);
                    previous = token;
                    pos++;
                    continue;
                }

                FormatStatement(indent);
                // Progress guard: if FormatStatement consumed nothing, one token is forced out on
                // a new line so the loop cannot spin on a token no handler accepts; a block's
                // closing Text77 is left for the caller.
                if (pos == start && HasMore && !IsTerminator(Peek(0)))
                {
                    if (!untilEnd || !IsWordAt(0, StringTable.Text77()))
                    {
                        writer.RequestNewLine(indent, 0);
                        WriteNext(false);
                    }
                }
                if (pos == start && untilEnd && IsWordAt(0, StringTable.Text77())) break;
            }
        }

        /// <summary>
        /// Command tokens go on their own line at indent 0, keeping one blank line before them if
        /// the source had one, and the following text restarts at baseIndent. previous is cleared
        /// so the next token gets no leading space.
        /// </summary>
        private void WriteCommand()
        {
            FlushComments();
            SqlToken command = Current;
            writer.RequestNewLine(0, options.KeepBlankLines && command.NewlinesBefore >= 2 ? 1 : 0);
            writer.WriteToken(command.Text, false, true);
            writer.RequestNewLine(baseIndent, 0);
            previous = null;
            pos++;
        }

        /// <summary>
        /// Starts a statement on a new line at indent, keeping one blank line when the first token,
        /// comments included, had two or more newlines before it in the source.
        /// </summary>
        private void StartStatementLine(int indent)
        {
            SqlToken token = Current;
            int blankLines = options.KeepBlankLines && token != null && token.NewlinesBefore >= 2 ? 1 : 0;
            writer.RequestNewLine(indent, blankLines);
        }

        /// <summary>
        /// Formats one statement. If the first real token is a terminator, it is either a leading
        /// ';' that opens a Text79 statement or a lone terminator to write. Otherwise the statement
        /// starts on a fresh line, leading comments are flushed, and the body and an optional
        /// terminator follow.
        /// </summary>
        private void FormatStatement(int indent)
        {
            if (IsTerminator(Peek(0)) && (Current == null || !Current.IsComment()))
            {
                SqlToken terminator = Peek(0);
                if (IsLeadingSemicolonWith())
                {
                    StartStatementLine(indent);
                    FlushComments();
                    // The Text7 string is written here instead of the token's own text, then the
                    // Text79 statement follows with no space between them.
                    writer.WriteToken(StringTable.Text7(), false, false);
                    previous = terminator;
                    pos++;
                    suppressSpace = true;
                    statementIndent = indent;
                    FormatWith(indent);
                    WriteTerminatorIfAny();
                    return;
                }
                WriteTerminatorIfAny();
                return;
            }

            StartStatementLine(indent);
            statementIndent = indent;
            if (Current != null && Current.IsComment()) FlushComments();
            if (!HasMore) return;
            FormatStatementBody(indent);
            WriteTerminatorIfAny();
        }

        /// <summary>
        /// True for a ';' directly followed, on the same line, by the Text79 word, where the ';'
        /// starts a source line or nothing has been written yet, and the third token is not '('. It
        /// is also false while a comment sits at the cursor.
        /// </summary>
        private bool IsLeadingSemicolonWith()
        {
            SqlToken first = Peek(0);
            SqlToken second = Peek(1);
            if (first != null && first.IsPunctuation(';') && second != null && second.IsKeyword(StringTable.Text79()) && second.NewlinesBefore == 0
                && (first.NewlinesBefore > 0 || !writer.HasContent()) && !IsPunctAt(2, '('))
            {
                return Current == null || !Current.IsComment();
            }
            return false;
        }

        /// <summary>
        /// Writes a trailing terminator tight to the statement, flushing any comments before it
        /// first.
        /// </summary>
        private void WriteTerminatorIfAny()
        {
            if (!IsTerminator(Peek(0))) return;
            FlushComments();
            SqlToken terminator = Current;
            writer.WriteToken(terminator.Text, false, false);
            previous = terminator;
            pos++;
        }

        /// <summary>
        /// Dispatches on the upper-cased first word of a statement. Raw tokens are copied verbatim,
        /// and statements that start with anything but a word take the generic path. Text85,
        /// Text87, Text93 and Text77 return without consuming anything, which the callers' progress
        /// checks depend on. Unmatched words, including Text79 followed by '(' or Text97, fall
        /// through to the generic path.
        /// </summary>
        private void FormatStatementBody(int indent)
        {
            statementIndent = indent;
            SqlToken token = Peek(0);
            if (token == null) return;
            if (token.Kind == FKind.Raw)
            {
                WriteRawBlock();
                return;
            }
            if (token.Kind != FKind.Word)
            {
                FormatGenericStatement(indent);
                return;
            }

            string word = token.Text.ToUpperInvariant();
            if (word == StringTable.Text80())
            {
                FormatSelect(indent);
                return;
            }
            if (word == StringTable.Text79())
            {
                // Text79 opens a FormatWith statement only when neither '(' nor Text97 follows it.
                if (!IsPunctAt(1, '(') && !IsWordAt(1, StringTable.Text97()))
                {
                    FormatWith(indent);
                    return;
                }
            }
            else if (word == StringTable.Text81())
            {
                FormatInsert(indent);
                return;
            }
            else if (word == StringTable.Text82())
            {
                FormatUpdate(indent);
                return;
            }
            else if (word == StringTable.Text83())
            {
                FormatDelete(indent);
                return;
            }
            else if (word == StringTable.Text88())
            {
                FormatMerge(indent);
                return;
            }
            else if (word == StringTable.Text84() || word == StringTable.Text89())
            {
                FormatDdl(indent);
                return;
            }
            else if (word == StringTable.Text94())
            {
                // In dialect Text5, Text94 opens a declaration block unless a variable follows;
                // otherwise it is a generic statement with context keywords turned on, and the
                // finally block restores the counter even if formatting throws.
                if (dialect == StringTable.Text5() && (Peek(1) == null || Peek(1).Kind != FKind.Variable))
                {
                    FormatDeclareBlock(indent);
                    return;
                }
                keywordContext++;
                try
                {
                    FormatGenericStatement(indent);
                }
                finally
                {
                    keywordContext--;
                }
                return;
            }
            else if (word == StringTable.Text95())
            {
                FormatIf(indent);
                return;
            }
            else if (word == StringTable.Text90())
            {
                FormatWhile(indent);
                return;
            }
            else if (word == StringTable.Text86())
            {
                FormatLoop(indent);
                return;
            }
            else if (word == StringTable.Text96())
            {
                // Text96 is treated as a loop only when LooksLikeLoop finds a Text86 or Text105
                // word ahead; otherwise it falls through to the generic path.
                if (LooksLikeLoop())
                {
                    FormatLoop(indent);
                    return;
                }
            }
            else if (word == StringTable.Text91())
            {
                FormatBeginBlock(indent);
                return;
            }
            else if (word == StringTable.Text92())
            {
                // Text92 followed by one of six words: the expression runs up to Text104, then
                // Text104 and its expression follow, starting a new line when breaks are on.
                if (IsWordAt(1, StringTable.Text98()) || IsWordAt(1, StringTable.Text99()) || IsWordAt(1, StringTable.Text100())
                    || IsWordAt(1, StringTable.Text101()) || IsWordAt(1, StringTable.Text102()) || IsWordAt(1, StringTable.Text103()))
                {
                    WriteNext();
                    FormatExpression(indent + 1, false, Words(StringTable.Text104()), false);
                    if (IsWordAt(0, StringTable.Text104()))
                    {
                        BreakLine(indent);
                        WriteNext();
                        FormatExpression(indent + 1, false, null, false);
                    }
                    return;
                }
            }
            else if (word == StringTable.Text85() || word == StringTable.Text87() || word == StringTable.Text93() || word == StringTable.Text77())
            {
                return;
            }

            FormatGenericStatement(indent);
        }

        /// <summary>
        /// Scans up to 199 significant tokens after the current one. It returns true on the first
        /// Text86 or Text105 word, and false on the end of input, a terminator, or any of four
        /// other words that come first.
        /// </summary>
        private bool LooksLikeLoop()
        {
            for (int offset = 1; offset < 200; offset++)
            {
                SqlToken token = Peek(offset);
                if (token == null || IsTerminator(token)) return false;
                if (token.IsKeyword(StringTable.Text86()) || token.IsKeyword(StringTable.Text105())) return true;
                if (token.IsKeyword(StringTable.Text82()) || token.IsKeyword(StringTable.Text106()) || token.IsKeyword(StringTable.Text107()) || token.IsKeyword(StringTable.Text108())) return false;
            }
            return false;
        }

        /// <summary>
        /// Copies a Raw token in one piece on a new line at the previous indent, then moves the
        /// cursor to the end, so every later token, including comments, is skipped and
        /// PartlyLeftAlone reports it.
        /// </summary>
        private void WriteRawBlock()
        {
            PartlyLeftAlone = true;
            FlushComments();
            SqlToken raw = Current;
            writer.RequestNewLine(writer.PreviousIndent(), 0);
            writer.WriteToken(raw.Text, false, true);
            pos = tokens.Count;
            previous = raw;
        }

        /// <summary>
        /// Writes the first token when it is something an expression would stop on or a ')', then
        /// lets FormatExpression consume the rest at indent + 1 with no stop words.
        /// </summary>
        private void FormatGenericStatement(int indent)
        {
            if (HasMore && !IsTerminator(Peek(0)) && Peek(0).Kind != FKind.Command && Peek(0).Kind != FKind.Raw && !Peek(0).IsPunctuation(')'))
                WriteNext();
            FormatExpression(indent + 1, false, null, false);
        }

        /// <summary>
        /// Decides whether an expression ends at this token. Stops are: end of input; commands, raw
        /// blocks and terminators; the Text65 and Text7 punctuation, plus Text74 only when
        /// stopAtComma is set; four block words; caller stop words; the Text109/Text79 and
        /// Text110/Text111 pairs; conditional words after a complete operand; and AfterOnStopWords
        /// right after Text112 or Text113.
        /// </summary>
        private bool IsExpressionStop(SqlToken token, HashSet<string> stopWords, bool stopAtComma)
        {
            if (token == null) return true;
            if (token.Kind == FKind.Command || token.Kind == FKind.Raw || token.Kind == FKind.Terminator) return true;
            if (token.Kind == FKind.Punct)
            {
                if (token.Text == StringTable.Text65() || token.Text == StringTable.Text7()) return true;
                return token.Text == StringTable.Text74() && stopAtComma;
            }
            if (token.Kind != FKind.Word) return false;

            string word = token.Text.ToUpperInvariant();
            if (word == StringTable.Text87() || word == StringTable.Text77() || word == StringTable.Text93() || word == StringTable.Text85()) return true;
            if (stopWords != null && stopWords.Contains(word)) return true;
            if ((word == StringTable.Text109() && IsWordAt(1, StringTable.Text79())) || (word == StringTable.Text110() && IsWordAt(1, StringTable.Text111()))) return true;
            if (ConditionalStopWords.Contains(word) && previous != null && EndsOperand(previous) && ClauseWordApplies(word)) return true;
            if (previous != null && (previous.IsKeyword(StringTable.Text112()) || previous.IsKeyword(StringTable.Text113())) && AfterOnStopWords.Contains(word)) return true;
            return false;
        }

        /// <summary>
        /// Says whether a conditional stop word really ends the expression. Text95 after an
        /// IfPrefixWords word does not, Text82, Text83 and Text81 always do, and Text114 does not
        /// right after Text115 or Text105.
        /// </summary>
        private bool ClauseWordApplies(string word)
        {
            if (word == StringTable.Text95() && previous != null && previous.Kind == FKind.Word && IfPrefixWords.Contains(previous.Text)) return false;
            if (word == StringTable.Text82() || word == StringTable.Text83() || word == StringTable.Text81()) return true;
            if (word == StringTable.Text114() && previous != null && previous.Kind == FKind.Word
                && (previous.IsKeyword(StringTable.Text115()) || previous.IsKeyword(StringTable.Text105())))
                return false;
            return true;
        }

        /// <summary>
        /// Recognizes a join at offset by lookahead. Example: Text123 followed by Text119 and then
        /// Text116 is a join start, while Text123 followed by any other word is not.
        /// </summary>
        private bool IsJoinStart(int offset)
        {
            SqlToken token = Peek(offset);
            if (token == null || token.Kind != FKind.Word) return false;
            string word = token.Text.ToUpperInvariant();
            if (word == StringTable.Text116() || word == StringTable.Text117()) return true;
            if (word == StringTable.Text118() || word == StringTable.Text119())
                return IsWordAt(offset + 1, StringTable.Text120()) || IsWordAt(offset + 1, StringTable.Text116());
            if (word == StringTable.Text121() || word == StringTable.Text122())
                return IsWordAt(offset + 1, StringTable.Text116()) || IsWordAt(offset + 1, StringTable.Text123()) || IsWordAt(offset + 1, StringTable.Text124()) || IsWordAt(offset + 1, StringTable.Text125());
            return (word == StringTable.Text123() || word == StringTable.Text124() || word == StringTable.Text125())
                && (IsWordAt(offset + 1, StringTable.Text116()) || (IsWordAt(offset + 1, StringTable.Text119()) && IsWordAt(offset + 2, StringTable.Text116())));
        }

        /// <summary>
        /// Consumes tokens until IsExpressionStop, or until a join start when the stop set holds
        /// Text126. Parentheses go to FormatSubquery or FormatParenthesized, and Text127 to the
        /// case formatter. A Text80 word that does not follow '(' starts a new query at
        /// statementIndent. With breakOnLogic, each Text128 or Text129 starts a line at indent
        /// unless the whole expression fits compactly.
        /// </summary>
        private void FormatExpression(int indent, bool breakOnLogic, HashSet<string> stopWords, bool stopAtComma)
        {
            bool afterBetween = false;
            // Compactness is measured once, before anything is written, so a condition that fits
            // stays on one line throughout.
            bool compact = breakOnLogic && FitsCompact(stopWords, true);
            while (HasMore)
            {
                SqlToken token = Peek(0);
                if (IsExpressionStop(token, stopWords, stopAtComma)
                    || (token.Kind == FKind.Word && stopWords != null && stopWords.Contains(StringTable.Text126()) && IsJoinStart(0)))
                    break;

                if (token.IsPunctuation('('))
                {
                    if (IsWordAt(1, StringTable.Text80()) || (IsWordAt(1, StringTable.Text79()) && !IsPunctAt(2, '(')))
                        FormatSubquery();
                    else
                        FormatParenthesized();
                    continue;
                }

                if (token.Kind == FKind.Word)
                {
                    string word = token.Text.ToUpperInvariant();
                    if (word == StringTable.Text127())
                    {
                        FormatCaseExpression();
                        continue;
                    }
                    if (word == StringTable.Text80() && previous != null && !previous.IsPunctuation('(') && writer.HasContent())
                    {
                        writer.RequestNewLine(statementIndent, 0);
                        FormatSelect(statementIndent);
                        continue;
                    }
                    // The first Text128 after a Text130 word is not broken before; the lines below
                    // record Text130 in afterBetween and clear it at that Text128. Example: a
                    // Text130 b Text128 c Text129 d breaks only before Text129.
                    if (breakOnLogic && (word == StringTable.Text128() || word == StringTable.Text129()) && !(word == StringTable.Text128() && afterBetween))
                    {
                        if (!compact) BreakLine(indent);
                        WriteNext();
                        continue;
                    }
                    if (word == StringTable.Text130())
                        afterBetween = true;
                    else if (word == StringTable.Text128() && afterBetween)
                        afterBetween = false;
                }
                WriteNext();
            }
        }

        /// <summary>
        /// Lists after four particular words are formatted with keywordContext raised, so context
        /// keywords inside them are cased; the finally block keeps the counter balanced.
        /// </summary>
        private void FormatParenthesized()
        {
            bool raise = previous != null && previous.Kind == FKind.Word
                && (previous.IsKeyword(StringTable.Text131()) || previous.IsKeyword(StringTable.Text132()) || previous.IsKeyword(StringTable.Text133()) || previous.IsKeyword(StringTable.Text134()));
            if (raise) keywordContext++;
            try
            {
                FormatParenList();
            }
            finally
            {
                if (raise) keywordContext--;
            }
        }

        /// <summary>
        /// Writes the opening token, then each item as an expression that stops at a comma,
        /// indented one past the previous line. Commas are written as they come, and the closing
        /// ')' only if it is there. It returns early on a command, raw block or terminator, leaving
        /// the list unclosed.
        /// </summary>
        private void FormatParenList()
        {
            WriteNext();
            while (HasMore && !IsPunctAt(0, ')'))
            {
                SqlToken token = Peek(0);
                if (token.Kind == FKind.Command || token.Kind == FKind.Raw || IsTerminator(token)) return;
                if (token.IsPunctuation(','))
                {
                    WriteNext();
                }
                else
                {
                    int start = pos;
                    FormatExpression(writer.PreviousIndent() + 1, false, null, true);
                    // Progress guard: an item that FormatExpression rejects at once is written as
                    // a single token.
                    if (pos == start) WriteNext();
                }
            }
            if (IsPunctAt(0, ')')) WriteNext();
        }

        /// <summary>
        /// Nests a parenthesized query one level deeper than the current line: the opener, a break,
        /// the Text79 or Text80 query at indent + 1, a break back to indent, and the closing ')'.
        /// statementIndent is restored because the inner query replaces it.
        /// </summary>
        private void FormatSubquery()
        {
            int indent = writer.AtLineStart() ? writer.IndentLevel() : writer.PreviousIndent();
            WriteNext();
            BreakLine(indent + 1);
            int savedStatementIndent = statementIndent;
            if (IsWordAt(0, StringTable.Text79()) && !IsPunctAt(1, '('))
                FormatWith(indent + 1);
            else
                FormatSelect(indent + 1);
            statementIndent = savedStatementIndent;
            BreakLine(indent);
            if (IsPunctAt(0, ')')) WriteNext();
        }

        /// <summary>
        /// Formats a Text127 expression: an optional operand, then each Text136 branch on its own
        /// line at indent + 1, with its condition up to Text137 words and its result after Text138.
        /// An optional Text87 branch follows, then Text77 back at the opening indent.
        /// </summary>
        private void FormatCaseExpression()
        {
            int indent = writer.AtLineStart() ? writer.IndentLevel() : writer.PreviousIndent();
            WriteNext();
            HashSet<string> branchStops = Words(StringTable.Text135());
            if (!IsWordAt(0, StringTable.Text136()))
                FormatExpression(indent + 1, false, branchStops, false);

            while (IsWordAt(0, StringTable.Text136()))
            {
                BreakLine(indent + 1);
                WriteNext();
                FormatExpression(indent + 2, false, Words(StringTable.Text137()), false);
                if (IsWordAt(0, StringTable.Text138()))
                {
                    WriteNext();
                    FormatExpression(indent + 2, false, branchStops, false);
                }
            }

            if (IsWordAt(0, StringTable.Text87()))
            {
                BreakLine(indent + 1);
                WriteNext();
                FormatExpression(indent + 2, false, Words(StringTable.Text77()), false);
            }
            BreakLine(indent);
            if (IsWordAt(0, StringTable.Text77())) WriteNext();
        }

        /// <summary>
        /// Predicts whether the coming list or condition fits on one line, by scanning raw tokens
        /// without writing. Any comment, a Text127, or a Text80 inside parentheses rules it out.
        /// The scan stops at the same kinds of boundaries IsExpressionStop uses, counting items at
        /// depth 0 (commas in list mode, Text128 and Text129 in logical mode) and text length plus
        /// one per token.
        /// </summary>
        private bool FitsCompact(HashSet<string> stopWords, bool logical)
        {
            if (!options.CompactLists || !options.BreakPerClause) return false;

            int depth = 0;
            int items = 1;
            int chars = 0;
            bool afterBetween = false;
            SqlToken prior = previous;
            for (int k = pos; k < tokens.Count; k++)
            {
                SqlToken token = tokens[k];
                if (token.IsComment()) return false;
                // Text76 raises the depth and Text65 lowers it; a Text65 at depth 0 closes an
                // enclosing list and ends the scan.
                if (token.Kind == FKind.Command || token.Kind == FKind.Raw || token.Kind == FKind.Terminator) break;

                if (token.Kind == FKind.Punct)
                {
                    if (token.Text == StringTable.Text76())
                    {
                        depth++;
                    }
                    else if (token.Text == StringTable.Text65())
                    {
                        if (depth == 0) break;
                        depth--;
                    }
                    else
                    {
                        if (token.Text == StringTable.Text7()) break;
                        if (token.Text == StringTable.Text74() && depth == 0 && !logical) items++;
                    }
                }
                else if (token.Kind == FKind.Word)
                {
                    string word = token.Text.ToUpperInvariant();
                    if (word == StringTable.Text127()) return false;
                    // A Text80 as the very first token is the query's own start and is ignored; a
                    // later one at depth 0 ends the scan, and one inside parentheses rules out
                    // compact layout.
                    if (word == StringTable.Text80() && (depth > 0 || k > pos))
                    {
                        if (depth <= 0) break;
                        return false;
                    }
                    if (depth == 0)
                    {
                        if (word == StringTable.Text87() || word == StringTable.Text77()
                            || (stopWords != null && stopWords.Contains(word))
                            || (stopWords != null && stopWords.Contains(StringTable.Text126()) && JoinWords.Contains(token.Text))
                            || (ConditionalStopWords.Contains(word) && prior != null && EndsOperand(prior)))
                            break;

                        if (logical && (word == StringTable.Text128() || word == StringTable.Text129()))
                        {
                            if (word == StringTable.Text128() && afterBetween)
                                afterBetween = false;
                            else
                                items++;
                        }
                        else if (word == StringTable.Text130())
                        {
                            afterBetween = true;
                        }
                    }
                }

                prior = token;
                chars += token.Text.Length + 1;
                // Example: with CompactMaxItems 3, the list a, b, c, d reaches 4 items at the
                // third comma and is rejected. Tokens a , b add 2 characters each, 6 in all,
                // against CompactMaxChars.
                if (items > options.CompactMaxItems || chars > options.CompactMaxChars) return false;
            }
            return true;
        }

        /// <summary>
        /// Formats comma-separated items until a stop word. A compact list stays on one line. With
        /// leading commas and per-clause breaks, each comma opens a new line at indent and the
        /// first item gets padding 2. Otherwise the comma trails the item and a break follows.
        /// </summary>
        private void FormatList(int indent, HashSet<string> stopWords, bool breakOnLogic = false)
        {
            bool first = true;
            bool compact = FitsCompact(stopWords, false);
            while (HasMore)
            {
                if (IsExpressionStop(Peek(0), stopWords, false)) break;
                if (first && options.LeadingCommas && options.BreakPerClause && !compact) writer.SetPadding(2);

                FormatExpression(indent, breakOnLogic, stopWords, true);
                first = false;
                if (!IsPunctAt(0, ',')) return;

                if (compact)
                {
                    WriteNext();
                }
                else if (options.LeadingCommas && options.BreakPerClause)
                {
                    writer.RequestNewLine(indent, 0);
                    WriteNext();
                }
                else
                {
                    WriteNext();
                    BreakLine(indent);
                }
            }
        }

        /// <summary>
        /// Writes Text79 and an optional Text139, then each entry: tokens up to Text140
        /// (parenthesized column lists included), Text140, any Text141/Text142 words, and the
        /// parenthesized query on a new line. Entries are separated by commas, and the main query
        /// follows. The guard caps each entry's header at 399 tokens.
        /// </summary>
        private void FormatWith(int indent)
        {
            WriteNext();
            if (IsWordAt(0, StringTable.Text139())) WriteNext();

            bool first = true;
            while (HasMore)
            {
                if (!first)
                {
                    if (options.LeadingCommas && options.BreakPerClause)
                    {
                        writer.RequestNewLine(indent, 0);
                        WriteNext();
                    }
                    else
                    {
                        WriteNext();
                        BreakLine(indent);
                    }
                }
                first = false;

                int guard = 0;
                while (HasMore && !IsWordAt(0, StringTable.Text140()) && !IsExpressionStop(Peek(0), null, false) && ++guard < 400)
                {
                    if (IsPunctAt(0, '('))
                        FormatParenthesized();
                    else
                        WriteNext();
                }
                if (IsWordAt(0, StringTable.Text140())) WriteNext();
                while (IsAnyWordAt(0, StringTable.Text141(), StringTable.Text142())) WriteNext();
                if (IsPunctAt(0, '('))
                {
                    BreakLine(indent);
                    FormatSubquery();
                }
                if (!IsPunctAt(0, ',')) break;
            }
            BreakLine(indent);
            FormatMainQuery(indent);
        }

        /// <summary>
        /// The main query after the entries: Text80 or '(' goes to FormatSelect, anything else is
        /// dispatched as a statement body at the same indent.
        /// </summary>
        private void FormatMainQuery(int indent)
        {
            if (!HasMore) return;
            statementIndent = indent;
            if (IsWordAt(0, StringTable.Text80()) || IsPunctAt(0, '('))
            {
                FormatSelect(indent);
                return;
            }
            FormatStatementBody(indent);
        }

        /// <summary>
        /// Zeroes keywordContext while a query is formatted, so context keywords from an enclosing
        /// declaration or parameter list are not cased inside it; the finally block restores the
        /// outer value.
        /// </summary>
        private void FormatSelect(int indent)
        {
            int savedContext = keywordContext;
            keywordContext = 0;
            try
            {
                FormatSelectCore(indent);
            }
            finally
            {
                keywordContext = savedContext;
            }
        }

        /// <summary>
        /// A query that starts with '(' is formatted as a subquery and may be followed by more
        /// clauses. Otherwise the head word and its modifier words come first, then an optional
        /// Text150 with a parenthesized or single operand, optional Text151 and a Text79 Text152
        /// pair, and finally the column list at indent + 1 and the clauses.
        /// </summary>
        private void FormatSelectCore(int indent)
        {
            if (IsPunctAt(0, '('))
            {
                FormatSubquery();
                FormatSelectClauses(indent);
                return;
            }

            WriteNext();
            while (IsAnyWordAt(0, StringTable.Text143(), StringTable.Text144(), StringTable.Text145(), StringTable.Text146(), StringTable.Text147(), StringTable.Text148(), StringTable.Text149(), StringTable.Text117()))
                WriteNext();

            if (IsWordAt(0, StringTable.Text150()))
            {
                WriteNext();
                if (IsPunctAt(0, '('))
                    FormatParenthesized();
                else
                    WriteNext();
                if (IsWordAt(0, StringTable.Text151())) WriteNext();
                if (IsWordAt(0, StringTable.Text79()) && IsWordAt(1, StringTable.Text152()))
                {
                    WriteNext();
                    WriteNext();
                }
            }
            BreakLine(indent + 1);
            FormatList(indent + 1, ClauseStopWords);
            FormatSelectClauses(indent);
        }

        /// <summary>
        /// Loops over clause words, formatting each with its header at indent and its content at
        /// indent + 1. It ends at a non-word token or any word it does not recognize, so the caller
        /// decides what comes next. Several clause formatters call back into this loop, which keeps
        /// consuming the following clauses.
        /// </summary>
        private void FormatSelectClauses(int indent)
        {
            while (HasMore)
            {
                SqlToken token = Peek(0);
                if (token.Kind != FKind.Word) break;
                string word = token.Text.ToUpperInvariant();

                if (word == StringTable.Text104() && statementIndent >= 0)
                {
                    FormatSimpleClause(indent, false);
                }
                else if (word == StringTable.Text153())
                {
                    FormatFromClause(indent);
                }
                else if (word == StringTable.Text154() || word == StringTable.Text155() || word == StringTable.Text156())
                {
                    FormatConditionClause(indent);
                }
                else if (word == StringTable.Text157() || word == StringTable.Text158() || (word == StringTable.Text159() && IsWordAt(1, StringTable.Text111())))
                {
                    FormatSimpleClause(indent, true);
                }
                else if (word == StringTable.Text160() || word == StringTable.Text161() || word == StringTable.Text162() || word == StringTable.Text163())
                {
                    BreakLine(indent);
                    WriteNext();
                    if (IsAnyWordAt(0, StringTable.Text144(), StringTable.Text143())) WriteNext();
                    BreakLine(indent);
                    if (IsWordAt(0, StringTable.Text80()) || IsPunctAt(0, '(')) FormatSelect(indent);
                }
                else if (word == StringTable.Text114() && allowSet)
                {
                    FormatSetClause(indent);
                }
                else if (word == StringTable.Text164())
                {
                    BreakLine(indent);
                    WriteNext();
                    BreakLine(indent + 1);
                    FormatTableItem(indent + 1);
                }
                else if (word == StringTable.Text112() && (IsWordAt(1, StringTable.Text165()) || IsWordAt(1, StringTable.Text166())))
                {
                    break;
                }
                else if (word == StringTable.Text112())
                {
                    BreakLine(indent);
                    WriteNext();
                    BreakLine(indent + 1);
                    FormatExpression(indent + 1, true, ClauseStopWords, false);
                }
                else if (word == StringTable.Text136())
                {
                    // Text136 branches: the branch's statement is formatted at indent + 1 with
                    // nestedIndent set, so an inner Text136 at another indent stops here and
                    // returns to the outer branch loop. The saved value is restored afterwards.
                    if (nestedIndent >= 0 && indent != nestedIndent) break;
                    BreakLine(indent);
                    WriteNext();
                    FormatExpression(indent + 1, false, Words(StringTable.Text138()), false);
                    int savedNested = nestedIndent;
                    nestedIndent = indent;
                    if (IsWordAt(0, StringTable.Text138()))
                    {
                        WriteNext();
                        BreakLine(indent + 1);
                        FormatStatementBody(indent + 1);
                    }
                    nestedIndent = savedNested;
                }
                else if (word == StringTable.Text167())
                {
                    FormatValuesClause(indent);
                }
                else if (word == StringTable.Text168() || word == StringTable.Text169())
                {
                    FormatSimpleClause(indent, false);
                }
                else if ((word == StringTable.Text109() && IsWordAt(1, StringTable.Text79())) || (word == StringTable.Text110() && IsWordAt(1, StringTable.Text111())))
                {
                    BreakLine(indent);
                    WriteNext();
                    WriteNext();
                    if (IsWordAt(0, StringTable.Text170())) WriteNext();
                    BreakLine(indent + 1);
                    FormatExpression(indent + 1, true, ClauseStopWords, false);
                }
                else if (word == StringTable.Text171() || word == StringTable.Text172() || word == StringTable.Text92() || word == StringTable.Text96()
                    || word == StringTable.Text173() || word == StringTable.Text174() || word == StringTable.Text175())
                {
                    BreakLine(indent);
                    WriteNext();
                    FormatExpression(indent + 1, false, ClauseStopWords, false);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// A clause header, optional Text176 and Text111 words when allowBy is set, then a list at
        /// indent + 1.
        /// </summary>
        private void FormatSimpleClause(int indent, bool allowBy)
        {
            BreakLine(indent);
            WriteNext();
            if (allowBy && IsWordAt(0, StringTable.Text176())) WriteNext();
            if (allowBy && IsWordAt(0, StringTable.Text111())) WriteNext();
            BreakLine(indent + 1);
            FormatList(indent + 1, ClauseStopWords);
        }

        private void FormatConditionClause(int indent)
        {
            BreakLine(indent);
            WriteNext();
            BreakLine(indent + 1);
            FormatExpression(indent + 1, true, ClauseStopWords, false);
        }

        /// <summary>
        /// Clause header, the table list, then any clauses that follow.
        /// </summary>
        private void FormatFromClause(int indent)
        {
            BreakLine(indent);
            WriteNext();
            BreakLine(indent + 1);
            FormatTableList(indent);
            FormatSelectClauses(indent);
        }

        /// <summary>
        /// The first table, then either comma-separated tables or join blocks. A join's words are
        /// written up to and including Text116, Text120 or Text117, then the joined table. A
        /// Text112 condition follows at indent + 2 (on its own line when JoinOnOwnLine is set), or
        /// a Text164 word with its parenthesized list. Anything else ends the list.
        /// </summary>
        private void FormatTableList(int indent)
        {
            FormatTableItem(indent + 1);
            while (HasMore)
            {
                if (IsPunctAt(0, ','))
                {
                    if (options.LeadingCommas && options.BreakPerClause)
                    {
                        writer.RequestNewLine(indent + 1, 0);
                        WriteNext();
                    }
                    else
                    {
                        WriteNext();
                        BreakLine(indent + 1);
                    }
                    FormatTableItem(indent + 1);
                    continue;
                }

                if (!IsJoinStart(0)) break;
                BreakLine(indent + 1);
                while (HasMore && Peek(0).Kind == FKind.Word && (JoinWords.Contains(Peek(0).Text) || IsWordAt(0, StringTable.Text120())))
                {
                    bool last = IsWordAt(0, StringTable.Text116()) || IsWordAt(0, StringTable.Text120()) || IsWordAt(0, StringTable.Text117());
                    WriteNext();
                    if (last) break;
                }
                FormatTableItem(indent + 1);
                if (IsWordAt(0, StringTable.Text112()))
                {
                    if (options.JoinOnOwnLine) BreakLine(indent + 2);
                    WriteNext();
                    FormatExpression(indent + 2, true, Words(StringTable.Text177()), false);
                }
                else if (IsWordAt(0, StringTable.Text164()) && IsPunctAt(1, '('))
                {
                    WriteNext();
                    FormatParenthesized();
                }
            }
        }

        /// <summary>
        /// A table item is an expression one level deeper, ending at a comma or a
        /// TableItemStopWords word.
        /// </summary>
        private void FormatTableItem(int indent)
        {
            FormatExpression(indent + 1, false, TableItemStopWords, true);
        }

        /// <summary>
        /// The Text114 header, its assignment list at indent + 1, then any following clauses.
        /// </summary>
        private void FormatSetClause(int indent)
        {
            BreakLine(indent);
            WriteNext();
            BreakLine(indent + 1);
            FormatList(indent + 1, ClauseStopWords);
            FormatSelectClauses(indent);
        }

        /// <summary>
        /// Each parenthesized row is laid out by FormatParenBlock; with leading commas the
        /// separator starts a new line, otherwise it trails the row. Clauses after the rows are
        /// handled by FormatSelectClauses.
        /// </summary>
        private void FormatValuesClause(int indent)
        {
            BreakLine(indent);
            WriteNext();
            while (HasMore)
            {
                if (!IsPunctAt(0, '(')) break;
                FormatParenBlock(indent);
                if (!IsPunctAt(0, ',')) break;
                if (options.LeadingCommas && options.BreakPerClause)
                {
                    writer.RequestNewLine(indent, 0);
                    WriteNext();
                }
                else
                {
                    WriteNext();
                }
            }
            FormatSelectClauses(indent);
        }

        /// <summary>
        /// Writes the opener, lists the contents at indent + 1, and puts the closer back at indent,
        /// forcing one token whenever FormatList cannot proceed. It returns without closing on a
        /// command, raw block or terminator.
        /// </summary>
        private void FormatParenBlock(int indent)
        {
            BreakLine(indent);
            WriteNext();
            BreakLine(indent + 1);
            while (HasMore && !IsPunctAt(0, ')'))
            {
                SqlToken token = Peek(0);
                if (token.Kind == FKind.Command || token.Kind == FKind.Raw || IsTerminator(token)) return;
                int start = pos;
                FormatList(indent + 1, null);
                if (pos == start) WriteNext();
            }
            BreakLine(indent);
            if (IsPunctAt(0, ')')) WriteNext();
        }

        /// <summary>
        /// Insert statement: modifier words, an optional pair starting with Text129, an optional
        /// Text104, and the target name tokens. Next come an optional column list, an optional
        /// Text169 expression and one source form (rows, a query, Text182, a generic
        /// Text183/Text184 part, or a set clause). An optional Text112 tail and any clauses come
        /// last.
        /// </summary>
        private void FormatInsert(int indent)
        {
            WriteNext();
            while (IsAnyWordAt(0, StringTable.Text178(), StringTable.Text179(), StringTable.Text180(), StringTable.Text149(), StringTable.Text181()))
                WriteNext();
            if (IsWordAt(0, StringTable.Text129()))
            {
                WriteNext();
                WriteNext();
            }
            if (IsWordAt(0, StringTable.Text104())) WriteNext();

            // Target name tokens (words, quoted names, variables, dots) are written until one of
            // the listed clause words appears.
            while (HasMore
                && (Peek(0).Kind == FKind.Word || Peek(0).Kind == FKind.Quoted || Peek(0).Kind == FKind.Variable || IsPunctAt(0, '.'))
                && !IsAnyWordAt(0, StringTable.Text167(), StringTable.Text80(), StringTable.Text182(), StringTable.Text79(), StringTable.Text183(), StringTable.Text184(),
                    StringTable.Text114(), StringTable.Text169(), StringTable.Text112(), StringTable.Text168(), StringTable.Text185()))
                WriteNext();

            // A '(' opens a column list only when Text80 does not follow it; a parenthesized query
            // is left for the source check below.
            if (IsPunctAt(0, '(') && !IsWordAt(1, StringTable.Text80())) FormatParenBlock(indent);
            if (IsWordAt(0, StringTable.Text169()))
            {
                BreakLine(indent);
                WriteNext();
                FormatExpression(indent + 1, false, ClauseStopWords, false);
            }

            if (IsWordAt(0, StringTable.Text167()))
            {
                FormatValuesClause(indent);
            }
            else if (IsWordAt(0, StringTable.Text80()) || (IsWordAt(0, StringTable.Text79()) && !IsPunctAt(1, '(')) || IsPunctAt(0, '('))
            {
                BreakLine(indent);
                FormatStatementBody(indent);
            }
            else if (IsWordAt(0, StringTable.Text182()))
            {
                BreakLine(indent);
                WriteNext();
                if (IsWordAt(0, StringTable.Text167())) WriteNext();
            }
            else if (IsAnyWordAt(0, StringTable.Text183(), StringTable.Text184()))
            {
                BreakLine(indent);
                FormatGenericStatement(indent);
            }
            else if (IsWordAt(0, StringTable.Text114()))
            {
                allowSet = true;
                FormatSetClause(indent);
                allowSet = false;
            }

            // The Text112 tail: after Text112, Text165 takes exactly three more tokens as written.
            // Otherwise Text166 is followed by an expression up to Text105, then Text105 with an
            // optional Text186 or Text82. Then come an optional Text114, a list up to Text187
            // words, and an optional condition clause.
            if (IsWordAt(0, StringTable.Text112()) && (IsWordAt(1, StringTable.Text165()) || IsWordAt(1, StringTable.Text166())))
            {
                BreakLine(indent);
                WriteNext();
                if (IsWordAt(0, StringTable.Text165()))
                {
                    WriteNext();
                    WriteNext();
                    WriteNext();
                }
                else
                {
                    WriteNext();
                    FormatExpression(indent + 1, false, Words(StringTable.Text105()), false);
                    BreakLine(indent);
                    if (IsWordAt(0, StringTable.Text105()))
                    {
                        WriteNext();
                        if (IsWordAt(0, StringTable.Text186()))
                            WriteNext();
                        else if (IsWordAt(0, StringTable.Text82()))
                            WriteNext();
                    }
                }
                if (IsWordAt(0, StringTable.Text114()))
                {
                    BreakLine(indent);
                    WriteNext();
                }
                if (HasMore && !IsExpressionStop(Peek(0), ClauseStopWords, false))
                {
                    BreakLine(indent + 1);
                    FormatList(indent + 1, Words(StringTable.Text187()));
                }
                if (IsWordAt(0, StringTable.Text154())) FormatConditionClause(indent);
            }
            FormatSelectClauses(indent);
        }

        /// <summary>
        /// Writes the head and its modifiers, then the table list unless Text114 comes next, and
        /// then the set clause or other clauses. allowSet is saved and restored so nested
        /// statements keep the outer setting.
        /// </summary>
        private void FormatUpdate(int indent)
        {
            WriteNext();
            while (IsAnyWordAt(0, StringTable.Text179(), StringTable.Text178(), StringTable.Text188())) WriteNext();
            if (!IsWordAt(0, StringTable.Text114())) FormatTableList(indent);

            bool savedAllowSet = allowSet;
            allowSet = true;
            if (IsWordAt(0, StringTable.Text114()))
                FormatSetClause(indent);
            else
                FormatSelectClauses(indent);
            allowSet = savedAllowSet;
        }

        /// <summary>
        /// An optional Text153, then the target expression unless a clause word comes first, then
        /// the following clauses.
        /// </summary>
        private void FormatDelete(int indent)
        {
            WriteNext();
            if (IsWordAt(0, StringTable.Text153())) WriteNext();
            if (HasMore && !IsExpressionStop(Peek(0), ClauseStopWords, false))
                FormatExpression(indent + 1, false, ClauseStopWords, false);
            FormatSelectClauses(indent);
        }

        /// <summary>
        /// An optional Text104, the target expression up to Text164, then the clause loop, which
        /// handles Text164 and the Text136 branches.
        /// </summary>
        private void FormatMerge(int indent)
        {
            WriteNext();
            if (IsWordAt(0, StringTable.Text104())) WriteNext();
            FormatExpression(indent + 1, false, Words(StringTable.Text164()), false);
            FormatSelectClauses(indent);
        }

        /// <summary>
        /// Writes the head and then at most 7 modifier tokens, because the loop condition allows
        /// count to reach only 7. It then routes Text190 to Text193 to the routine formatter,
        /// Text189 to the view formatter and Text185 to the table formatter; other definitions are
        /// written as one expression.
        /// </summary>
        private void FormatDdl(int indent)
        {
            WriteNext();
            int count = 0;
            while (HasMore
                && !IsAnyWordAt(0, StringTable.Text185(), StringTable.Text189(), StringTable.Text190(), StringTable.Text191(), StringTable.Text192(), StringTable.Text193(), StringTable.Text194(),
                    StringTable.Text195(), StringTable.Text196(), StringTable.Text197(), StringTable.Text198(), StringTable.Text199(), StringTable.Text142())
                && !IsExpressionStop(Peek(0), null, false)
                && ++count < 8)
                WriteNext();

            if (IsAnyWordAt(0, StringTable.Text190(), StringTable.Text191(), StringTable.Text192(), StringTable.Text193()))
            {
                FormatCreateRoutine(indent);
                return;
            }
            if (IsWordAt(0, StringTable.Text142())) WriteNext();
            if (IsWordAt(0, StringTable.Text189()))
            {
                FormatCreateView(indent);
                return;
            }
            if (IsWordAt(0, StringTable.Text185()))
            {
                FormatCreateTable(indent);
                return;
            }
            FormatExpression(indent + 1, false, null, false);
        }

        /// <summary>
        /// The name tokens up to '(' or Text140, then the column block with context keywords
        /// enabled, then either a Text140 query on a new line or the rest as one expression.
        /// </summary>
        private void FormatCreateTable(int indent)
        {
            WriteNext();
            while (HasMore && !IsPunctAt(0, '(') && !IsWordAt(0, StringTable.Text140()) && !IsExpressionStop(Peek(0), null, false))
                WriteNext();
            if (IsPunctAt(0, '('))
            {
                keywordContext++;
                FormatParenBlock(indent);
                keywordContext--;
            }
            if (IsWordAt(0, StringTable.Text140()) && (IsWordAt(1, StringTable.Text80()) || IsWordAt(1, StringTable.Text79())))
            {
                BreakLine(indent);
                WriteNext();
                BreakLine(indent);
                FormatStatementBody(indent);
                return;
            }
            FormatExpression(indent + 1, false, null, false);
        }

        /// <summary>
        /// Writes the header, including parenthesized column lists, up to Text140; the defining
        /// statement then starts on a new line at the same indent.
        /// </summary>
        private void FormatCreateView(int indent)
        {
            WriteNext();
            while (HasMore && !IsWordAt(0, StringTable.Text140()) && !IsExpressionStop(Peek(0), null, false))
            {
                if (IsPunctAt(0, '('))
                    FormatParenthesized();
                else
                    WriteNext();
            }
            if (IsWordAt(0, StringTable.Text140()))
            {
                WriteNext();
                BreakLine(indent);
                if (HasMore) FormatStatementBody(indent);
            }
        }

        /// <summary>
        /// Routine definition: the name, then parameters either in parentheses or as a list of
        /// variables, with context keywords enabled. Header clauses follow, then the body after
        /// Text140/Text200. A string body is written as is. Dialect Text5 reads declarations before
        /// Text91, and otherwise a Text91 block or a statement run follows.
        /// </summary>
        private void FormatCreateRoutine(int indent)
        {
            bool isPackage = IsWordAt(0, StringTable.Text193());
            WriteNext();
            while (HasMore
                && (Peek(0).Kind == FKind.Word || Peek(0).Kind == FKind.Quoted || IsPunctAt(0, '.'))
                && !IsAnyWordAt(0, StringTable.Text140(), StringTable.Text200(), StringTable.Text201(), StringTable.Text91(), StringTable.Text202(), StringTable.Text79(),
                    StringTable.Text112(), StringTable.Text203(), StringTable.Text204(), StringTable.Text205(), StringTable.Text96(), StringTable.Text206()))
                WriteNext();

            keywordContext++;
            if (IsPunctAt(0, '('))
            {
                FormatParenBlock(indent);
            }
            else if (HasMore && Peek(0).Kind == FKind.Variable)
            {
                BreakLine(indent + 1);
                FormatList(indent + 1, Words(StringTable.Text207()));
            }
            keywordContext--;

            // Each pass writes one header word plus its expression; the loop ends on no progress
            // or after 399 passes.
            int guard = 0;
            while (HasMore && !IsAnyWordAt(0, StringTable.Text140(), StringTable.Text200(), StringTable.Text91()) && !IsExpressionStop(Peek(0), null, false) && ++guard < 400)
            {
                // These header words start their own line; Text112 and Text96 do so only when the
                // routine is not Text193.
                if (IsAnyWordAt(0, StringTable.Text201(), StringTable.Text202(), StringTable.Text79(), StringTable.Text203(), StringTable.Text204(), StringTable.Text205())
                    || (!isPackage && IsAnyWordAt(0, StringTable.Text112(), StringTable.Text96())))
                    BreakLine(indent);
                int start = pos;
                WriteNext();
                FormatExpression(indent + 1, false, RoutineStopWords, false);
                if (pos == start) break;
            }

            if (IsAnyWordAt(0, StringTable.Text140(), StringTable.Text200()))
            {
                BreakLine(indent);
                WriteNext();
                if (HasMore && Peek(0).Kind == FKind.String)
                {
                    WriteNext();
                    return;
                }
                if (dialect == StringTable.Text5())
                {
                    BreakLine(indent + 1);
                    FormatDeclarations(indent + 1, StringTable.Text91());
                    BreakLine(indent);
                    if (IsWordAt(0, StringTable.Text91())) FormatBeginBlock(indent);
                    return;
                }
                if (IsWordAt(0, StringTable.Text91()))
                {
                    BreakLine(indent);
                    FormatBeginBlock(indent);
                    return;
                }
                BreakLine(indent);
                FormatStatements(indent, false);
                return;
            }
            if (IsWordAt(0, StringTable.Text91()))
            {
                BreakLine(indent);
                FormatBeginBlock(indent);
                return;
            }
            if (HasMore && !IsExpressionStop(Peek(0), null, false))
            {
                BreakLine(indent);
                FormatStatementBody(indent);
            }
        }

        /// <summary>
        /// Like the top-level statement loop, but it stops at stopWord and also stops as soon as a
        /// statement consumes nothing, leaving that token to the caller.
        /// </summary>
        private void FormatDeclarations(int indent, string stopWord)
        {
            while (HasMore)
            {
                SqlToken token = Peek(0);
                if (token.Kind == FKind.Command)
                {
                    WriteCommand();
                    continue;
                }
                if (stopWord != null && IsWordAt(0, stopWord)) break;

                if (IsTerminator(token) && !IsLeadingSemicolonWith())
                {
                    FlushComments();
                    writer.WriteToken(token.Text, false, false);
                    previous = token;
                    pos++;
                }
                else
                {
                    int start = pos;
                    FormatStatement(indent);
                    if (pos == start) break;
                }
            }
        }

        /// <summary>
        /// Writes the head word, the declarations at indent + 1 up to Text91, and then the Text91
        /// block at the original indent.
        /// </summary>
        private void FormatDeclareBlock(int indent)
        {
            WriteNext();
            BreakLine(indent + 1);
            FormatDeclarations(indent + 1, StringTable.Text91());
            BreakLine(indent);
            if (IsWordAt(0, StringTable.Text91())) FormatBeginBlock(indent);
        }

        /// <summary>
        /// If the word after Text91 is a terminator or one of seven listed words, or nothing
        /// follows, it is a single statement, not a block. Otherwise the body goes at indent + 1
        /// and Text77 back at indent. After Text77 comes a matching Text215/Text216 word when the
        /// block opened with one, or else a same-line word that is neither a stop word, Text87 nor
        /// Text77.
        /// </summary>
        private void FormatBeginBlock(int indent)
        {
            SqlToken next = Peek(1);
            bool standalone = next != null && (next.IsPunctuation(';') || next.Kind == FKind.Terminator
                || next.IsKeyword(StringTable.Text208()) || next.IsKeyword(StringTable.Text209()) || next.IsKeyword(StringTable.Text210())
                || next.IsKeyword(StringTable.Text211()) || next.IsKeyword(StringTable.Text212()) || next.IsKeyword(StringTable.Text213())
                || next.IsKeyword(StringTable.Text214()));
            if (next == null || standalone)
            {
                FormatGenericStatement(indent);
                return;
            }

            WriteNext();
            string label = null;
            if (IsAnyWordAt(0, StringTable.Text215(), StringTable.Text216()))
            {
                label = WriteNext().Text;
            }
            else if (IsWordAt(0, StringTable.Text141()) && IsWordAt(1, StringTable.Text217()))
            {
                WriteNext();
                WriteNext();
            }

            BreakLine(indent + 1);
            FormatBlockStatements(indent + 1);
            BreakLine(indent);
            if (IsWordAt(0, StringTable.Text77()))
            {
                WriteNext();
                if (label != null && IsAnyWordAt(0, StringTable.Text215(), StringTable.Text216()))
                {
                    WriteNext();
                    return;
                }
                if (HasMore && Peek(0).Kind == FKind.Word && !ConditionalStopWords.Contains(Peek(0).Text.ToUpperInvariant())
                    && !IsAnyWordAt(0, StringTable.Text87(), StringTable.Text77()) && Peek(0).NewlinesBefore == 0)
                    WriteNext();
            }
        }

        /// <summary>
        /// Formats block statements until a Text77 that is not a nested end. For a nested end,
        /// FormatStatement requests a fresh line but consumes nothing, because the body dispatcher
        /// returns on Text77, and the progress check then breaks out.
        /// </summary>
        private void FormatBlockStatements(int indent)
        {
            while (HasMore)
            {
                SqlToken token = Peek(0);
                if (token.Kind == FKind.Command)
                {
                    WriteCommand();
                    continue;
                }
                if (IsWordAt(0, StringTable.Text77()) && !IsNestedEnd()) break;

                if (IsWordAt(0, StringTable.Text78()))
                {
                    FormatExceptionHandlers(indent);
                }
                else if (IsTerminator(token) && !IsLeadingSemicolonWith())
                {
                    FlushComments();
                    writer.WriteToken(token.Text, false, false);
                    previous = token;
                    pos++;
                }
                else
                {
                    int start = pos;
                    FormatStatement(indent);
                    if (pos == start)
                    {
                        if (IsWordAt(0, StringTable.Text77())) break;
                        writer.RequestNewLine(indent, 0);
                        WriteNext(false);
                    }
                }
            }
        }

        /// <summary>
        /// Text77 followed by one of six block words closes an inner construct, not the enclosing
        /// block.
        /// </summary>
        private bool IsNestedEnd()
        {
            return IsWordAt(0, StringTable.Text77())
                && IsAnyWordAt(1, StringTable.Text95(), StringTable.Text86(), StringTable.Text90(), StringTable.Text127(), StringTable.Text218(), StringTable.Text96());
        }

        /// <summary>
        /// Writes the Text78 header one level out from the block body, then each Text136 handler at
        /// indent with its condition up to Text138. Its statements go at indent + 1 until the next
        /// Text136 or Text77. If no Text136 follows the header, the statements are left to the
        /// calling loop.
        /// </summary>
        private void FormatExceptionHandlers(int indent)
        {
            writer.RequestNewLine(indent - 1, 0);
            WriteNext();
            while (IsWordAt(0, StringTable.Text136()))
            {
                BreakLine(indent);
                WriteNext();
                FormatExpression(indent + 1, false, Words(StringTable.Text138()), false);
                if (IsWordAt(0, StringTable.Text138())) WriteNext();
                BreakLine(indent + 1);

                while (HasMore && !IsWordAt(0, StringTable.Text136()) && !IsWordAt(0, StringTable.Text77()))
                {
                    SqlToken token = Peek(0);
                    if (IsTerminator(token) && !IsLeadingSemicolonWith())
                    {
                        FlushComments();
                        writer.WriteToken(token.Text, false, false);
                        previous = token;
                        pos++;
                    }
                    else
                    {
                        int start = pos;
                        FormatStatement(indent + 1);
                        if (pos == start)
                        {
                            writer.RequestNewLine(indent + 1, 0);
                            WriteNext(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Text95 statement: the word is written and the condition and branches are handed to
        /// FormatIfBody.
        /// </summary>
        private void FormatIf(int indent)
        {
            WriteNext();
            FormatIfBody(indent);
        }

        /// <summary>
        /// The condition runs up to Text219 words. With Text138 comes the block form: branches,
        /// Text93/Text85 alternatives, an optional Text87, and Text77 with an optional Text95.
        /// Without it, one statement follows, and an Text87 Text95 pair recurses into another
        /// condition, so else-if chains nest without deeper indents.
        /// </summary>
        private void FormatIfBody(int indent)
        {
            FormatExpression(indent + 1, false, Words(StringTable.Text219()), false);
            if (IsWordAt(0, StringTable.Text138()))
            {
                WriteNext();
                BreakLine(indent + 1);
                FormatBranchStatements(indent + 1);
                while (IsAnyWordAt(0, StringTable.Text93(), StringTable.Text85()))
                {
                    BreakLine(indent);
                    WriteNext();
                    FormatExpression(indent + 1, false, Words(StringTable.Text138()), false);
                    if (IsWordAt(0, StringTable.Text138())) WriteNext();
                    BreakLine(indent + 1);
                    FormatBranchStatements(indent + 1);
                }
                if (IsWordAt(0, StringTable.Text87()))
                {
                    BreakLine(indent);
                    WriteNext();
                    BreakLine(indent + 1);
                    FormatBranchStatements(indent + 1);
                }
                BreakLine(indent);
                if (IsWordAt(0, StringTable.Text77()))
                {
                    WriteNext();
                    if (IsWordAt(0, StringTable.Text95())) WriteNext();
                }
                return;
            }

            FormatSingleStatement(indent);
            if (IsWordAt(0, StringTable.Text87()))
            {
                BreakLine(indent);
                WriteNext();
                if (IsWordAt(0, StringTable.Text95()))
                {
                    WriteNext();
                    FormatIfBody(indent);
                    return;
                }
                FormatSingleStatement(indent);
            }
        }

        /// <summary>
        /// Formats a branch's statements until Text93, Text85, Text87 or Text77, and stops as soon
        /// as one consumes nothing.
        /// </summary>
        private void FormatBranchStatements(int indent)
        {
            while (HasMore)
            {
                SqlToken token = Peek(0);
                if (token.Kind == FKind.Command)
                {
                    WriteCommand();
                    continue;
                }
                if (IsAnyWordAt(0, StringTable.Text93(), StringTable.Text85(), StringTable.Text87(), StringTable.Text77())) break;

                if (IsTerminator(token) && !IsLeadingSemicolonWith())
                {
                    FlushComments();
                    writer.WriteToken(token.Text, false, false);
                    previous = token;
                    pos++;
                }
                else
                {
                    int start = pos;
                    FormatStatement(indent);
                    if (pos == start) break;
                }
            }
        }

        /// <summary>
        /// A single dependent statement: a real Text91 block stays at indent, Text87 or Text77
        /// leaves nothing to write, and anything else goes one level deeper.
        /// </summary>
        private void FormatSingleStatement(int indent)
        {
            if (!HasMore) return;
            if (IsWordAt(0, StringTable.Text91()) && IsBlockBegin())
            {
                writer.RequestNewLine(indent, 0);
                FormatBeginBlock(indent);
                return;
            }
            if (IsWordAt(0, StringTable.Text87()) || IsWordAt(0, StringTable.Text77())) return;
            FormatStatement(indent + 1);
        }

        /// <summary>
        /// Text91 opens a block only when a token follows that is neither ';' nor one of three
        /// listed words.
        /// </summary>
        private bool IsBlockBegin()
        {
            SqlToken next = Peek(1);
            return next != null && !next.IsPunctuation(';') && !next.IsKeyword(StringTable.Text208()) && !next.IsKeyword(StringTable.Text209()) && !next.IsKeyword(StringTable.Text210());
        }

        /// <summary>
        /// The condition runs up to Text220 words; a Text105 or Text86 word opens a loop body,
        /// otherwise a single statement follows.
        /// </summary>
        private void FormatWhile(int indent)
        {
            WriteNext();
            FormatExpression(indent + 1, false, Words(StringTable.Text220()), false);
            if (IsAnyWordAt(0, StringTable.Text105(), StringTable.Text86()))
            {
                WriteNext();
                FormatLoopBody(indent);
                return;
            }
            FormatSingleStatement(indent);
        }

        /// <summary>
        /// An optional Text96 header with its expression up to Text221 words, an optional Text86 or
        /// Text105, and then the body.
        /// </summary>
        private void FormatLoop(int indent)
        {
            if (IsWordAt(0, StringTable.Text96()))
            {
                WriteNext();
                FormatExpression(indent + 1, false, Words(StringTable.Text221()), false);
            }
            if (IsAnyWordAt(0, StringTable.Text86(), StringTable.Text105())) WriteNext();
            FormatLoopBody(indent);
        }

        /// <summary>
        /// Block statements at indent + 1, then Text77 at indent, optionally followed by one of
        /// four words.
        /// </summary>
        private void FormatLoopBody(int indent)
        {
            BreakLine(indent + 1);
            FormatBlockStatements(indent + 1);
            BreakLine(indent);
            if (IsWordAt(0, StringTable.Text77()))
            {
                WriteNext();
                if (IsAnyWordAt(0, StringTable.Text86(), StringTable.Text90(), StringTable.Text218(), StringTable.Text96())) WriteNext();
            }
        }
    }
}
