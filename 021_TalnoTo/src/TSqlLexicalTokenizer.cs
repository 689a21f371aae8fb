/*
 * Turns a UTF-8 byte buffer of SQL into one style-class id per byte in a single forward pass.
 * Switches in LexicalRules decide which comment markers, quote forms and variable prefixes count
 * for the dialect. Lex is the core: it puts the buffers and the carried-over comment depth, quote
 * kind and auxiliary value into a LexerState struct, then hands off to helper scanners that
 * advance the index and return where they stopped. Constructs that span lines survive across
 * calls: the end state, and a packed state after each newline up to the given capacity, are
 * written back, so passing one chunk's end state as the next chunk's startState resumes inside an
 * open comment or literal. Scan and Tokenize wrap Lex for managed arrays, and Tokenize also merges
 * equal-style byte runs into LexToken objects with UTF-16 offsets.
 */
using System;

namespace TalnoTo.Editor
{
    /// <summary>
    /// Hand written byte-oriented lexer for the supported SQL dialects.
    ///
    /// It classifies UTF-8 source in a single linear pass and writes one
    /// style-class id per byte. Dialect rules are selected at construction time.
    /// </summary>
    public sealed class TSqlLexicalTokenizer : ILexicalTokenizer
    {
        /// <summary>
        /// Quote kinds are copied into compile-time constants so that state_StringLiteral can use
        /// them as switch case labels; QUOTE_NONE means no literal or quoted identifier is open.
        /// </summary>
        private const int QUOTE_NONE = LexState.QuoteNone;
        private const int QUOTE_SINGLE = LexState.QuoteString;
        private const int QUOTE_IDENTIFIER_DOUBLE = LexState.QuoteDoubleIdent;
        private const int QUOTE_IDENTIFIER_BRACKET = LexState.QuoteBracketIdent;
        private const int QUOTE_IDENTIFIER_BACKTICK = LexState.QuoteBacktickIdent;
        private const int QUOTE_DOUBLE = LexState.QuoteDoubleString;
        private const int QUOTE_ESCAPE = LexState.QuoteEscString;
        private const int QUOTE_DOLLAR = LexState.QuoteDollar;
        private const int QUOTE_Q = LexState.QuoteQ;

        /// <summary>
        /// Mutable scanning context shared by Lex and its helpers. It is a struct passed by ref, so
        /// each helper's changes to Depth, Quote, Alt, LinesUsed and TokenStart reach the caller;
        /// passing it by value would drop them. Depth counts open block comments, Quote holds the
        /// open quote kind, and Alt holds either the closing delimiter byte of a q-quote or the
        /// folded tag of a dollar quote.
        /// </summary>
        private struct LexerState
        {
            public unsafe byte* Text;
            public int Length;
            public unsafe byte* Styles;
            public unsafe int* LineStates;
            public int LineCapacity;
            public int LinesUsed;
            public int Depth;
            public int Quote;
            public int Alt;
            public int TokenStart;
            /// <summary>
            /// Optional receiver of token ranges; emit skips it when null, so lexing without a sink
            /// still fills the styles buffer.
            /// </summary>
            public LexTokenBuffer Sink;
        }

        /// <summary>
        /// Dialect word tables whose Lookup results are used directly as style-class ids, with 0
        /// meaning no match.
        /// </summary>
        private readonly WordTable _keywords;
        private readonly WordTable _commentTags;
        private readonly WordTable _commentWords;
        /// <summary>
        /// User additions; each of its tables is consulted before the matching dialect table, so a
        /// user entry takes precedence for the same word.
        /// </summary>
        private readonly UserTables _userTables;
        private readonly LexicalRules _rules;
        /// <summary>
        /// Copy of the rule that lets '#' start a line comment; lineComment also reads it when
        /// skipping the leading marker.
        /// </summary>
        private readonly bool hashComment;
        /// <summary>
        /// Style-class ids resolved once in the constructor from the override registry, so the byte
        /// values written to the styles buffer come from that registry rather than fixed numbers.
        /// </summary>
        private readonly byte CLASS_COMMENT;
        private readonly byte CLASS_DASHCOMMENT;
        private readonly byte CLASS_STRING;
        private readonly byte CLASS_NUMBER;
        private readonly byte CLASS_WHITESPACE;
        private readonly byte CLASS_VARIABLE;
        private readonly byte CLASS_TEMPOBJECT;
        private readonly byte CLASS_QUOTEDIDENTIFIER;
        private readonly byte CLASS_OPERATOR;
        private readonly byte CLASS_COMPARISON;
        private readonly byte CLASS_PUNCTUATION;
        private readonly byte CLASS_IDENTIFIER;
        private readonly byte CLASS_COMMENTTAG;
        private readonly byte CLASS_COMMENTTAGVALUE;
        private readonly byte CLASS_COMMENTWORD;
        private readonly string _dialectId;

        /// <summary>The dialect id this tokenizer was built for.</summary>
        public string DialectId { get { return _dialectId; } }
        /// <summary>The lexical rules driving this tokenizer.</summary>
        public LexicalRules Rules { get { return _rules; } }

        /// <summary>
        /// Uses the T-SQL dialect with no user overrides.
        /// </summary>
        public TSqlLexicalTokenizer() : this(Dialect.TSQL, null) { }

        /// <summary>
        /// Builds a tokenizer for <paramref name="dialectId"/>, applying the
        /// user's keyword additions (supplied through <paramref name="user"/>)
        /// on top of the dialect's keyword lists.
        /// </summary>
        public TSqlLexicalTokenizer(string dialectId, UserKeywordOverrides user)
        {
            _dialectId = dialectId;
            _rules = LexicalRules.For(dialectId);
            hashComment = _rules.HashComment;
            KeywordSet set = KeywordRegistry.Get(dialectId);
            // A null override set is replaced by UserKeywordOverrides.None, whose Registry then
            // supplies the class ids below.
            user = user ?? UserKeywordOverrides.None;
            TokenClassRegistry reg = user.Registry;

            _keywords = set.Keywords();
            _commentTags = set.CommentTags();
            _commentWords = set.CommentWords();
            // When the user set is empty the empty tables are used, so later IsEmpty checks skip
            // the user lookups.
            _userTables = user.IsEmpty ? UserTables.Empty : user.TablesFor(dialectId);

            CLASS_WHITESPACE = reg.IdOf(Token.WhiteSpace);
            CLASS_DASHCOMMENT = reg.IdOf(Token.DashComment);
            CLASS_COMMENT = reg.IdOf(Token.Comment);
            CLASS_STRING = reg.IdOf(Token.String);
            CLASS_NUMBER = reg.IdOf(Token.Number);
            CLASS_IDENTIFIER = reg.IdOf(Token.Identifier);
            CLASS_QUOTEDIDENTIFIER = reg.IdOf(Token.QuotedIdentifier);
            CLASS_VARIABLE = reg.IdOf(Token.Variable);
            CLASS_TEMPOBJECT = reg.IdOf(Token.TempObject);
            CLASS_OPERATOR = reg.IdOf(Token.Operator);
            CLASS_COMPARISON = reg.IdOf(Token.Comparison);
            CLASS_PUNCTUATION = reg.IdOf(Token.Punctuation);
            CLASS_COMMENTTAG = reg.IdOf(Token.CommentTag);
            CLASS_COMMENTTAGVALUE = reg.IdOf(Token.CommentTagValue);
            CLASS_COMMENTWORD = reg.IdOf(Token.CommentWord);
        }

        /// <summary>
        /// Overload that lexes without collecting tokens.
        /// </summary>
        public unsafe LexResult Lex(byte* text, int length, byte* styles, int startState, int* lineStates, int lineCapacity)
        {
            return Lex(text, length, styles, startState, lineStates, lineCapacity, null);
        }

        public unsafe LexResult Lex(byte* text, int length, byte* styles, int startState, int* lineStates, int lineCapacity, LexTokenBuffer sink)
        {
            LexerState lexer = new LexerState
            {
                Text = text,
                Length = length,
                Styles = styles,
                LineStates = lineStates,
                LineCapacity = lineCapacity,
                Depth = LexState.Depth(startState),
                Quote = LexState.Quote(startState),
                Alt = LexState.Aux(startState),
                Sink = sink
            };

            LexicalRules R = _rules;

            int i = 0;
            // Each branch either consumes at least one byte or calls a helper that returns a
            // larger index, so the loop always advances. Branch order matters: comments are tested
            // before the '-' and '/' operators, string prefixes before words, '#' comments before
            // temp names, and numbers before '.' punctuation.
            while (i < length)
            {
                // A comment or literal left open by an earlier call or an earlier branch is
                // finished first, before any new token is recognised.
                if (lexer.Depth > 0)
                {
                    i = state_BlockComment(ref lexer, i);
                    continue;
                }
                if (lexer.Quote != QUOTE_NONE)
                {
                    i = state_StringLiteral(ref lexer, i);
                    continue;
                }

                byte c = text[i];

                // --- whitespace and stray control bytes ------------------
                if (c == ' ' || c == '\t' || c == '\r' || c == '\n' || c < 32)
                {
                    while (i < length)
                    {
                        byte wc = text[i];
                        if (wc == '\n')
                        {
                            styles[i++] = CLASS_WHITESPACE;
                            // The recorded line state is the one after this newline, which inside
                            // this branch has no open comment or literal.
                            beginNewLine(ref lexer);
                        }
                        else if (wc == ' ' || wc == '\t' || wc == '\r' || wc < 32)
                        {
                            styles[i++] = CLASS_WHITESPACE;
                        }
                        else { break; }
                    }
                    continue;
                }

                // --- comments ----------------------------------------------
                // '--' opens a comment only when the dialect accepts a
                // directly adjacent '--' or a blank follows it.
                if (c == '-' && i + 1 < length && text[i + 1] == '-' && (!R.DashDashNeedsSpace || i + 2 >= length || text[i + 2] <= ' '))
                {
                    i = lineComment(ref lexer, i, 2);
                    continue;
                }
                if (c == '/' && i + 1 < length && text[i + 1] == '*')
                {
                    // Only the opener is styled here. Setting Depth to 1 makes the next loop pass
                    // hand the rest to state_BlockComment, which emits the whole comment as one
                    // token from TokenStart.
                    styles[i] = styles[i + 1] = CLASS_COMMENT;
                    lexer.Depth = 1;
                    lexer.TokenStart = i;
                    i += 2;
                    continue;
                }
                // When the dialect has both hash comments and temp names, this branch wins and
                // '#name' is a comment.
                if (c == '#' && hashComment)
                {
                    i = lineComment(ref lexer, i, 1);
                    continue;
                }

                // --- strings -----------------------------------------------
                // A quote or a letter that may prefix a literal (N'..', E'..').
                if (c == '\'' || isAsciiLetter(c))
                {
                    int afterPrefixedString = startStringLiteral(ref lexer, i);
                    if (afterPrefixedString > i)
                    {
                        i = afterPrefixedString;
                        continue;
                    }
                }

                // A double quote always opens something: a string or a quoted identifier,
                // depending on the dialect. Only the opening byte is styled here;
                // state_StringLiteral colours the rest on the next pass.
                if (c == 34)
                { // "
                    if (R.DoubleQuoteIsString)
                    {
                        styles[i] = CLASS_STRING;
                        lexer.Quote = QUOTE_DOUBLE;
                    }
                    else
                    {
                        styles[i] = CLASS_QUOTEDIDENTIFIER;
                        lexer.Quote = QUOTE_IDENTIFIER_DOUBLE;
                    }
                    lexer.TokenStart = i;
                    i++;
                    continue;
                }
                if (c == 91 && R.BracketIdentifiers)
                { // [
                    styles[i] = CLASS_QUOTEDIDENTIFIER;
                    lexer.Quote = QUOTE_IDENTIFIER_BRACKET;
                    lexer.TokenStart = i;
                    i++;
                    continue;
                }
                if (c == 96 && R.BacktickIdentifiers)
                { // `
                    styles[i] = CLASS_QUOTEDIDENTIFIER;
                    lexer.Quote = QUOTE_IDENTIFIER_BACKTICK;
                    lexer.TokenStart = i;
                    i++;
                    continue;
                }
                // A '$' that opens neither a dollar quote nor a positional parameter matches no
                // later branch and reaches the bad-character fallback at the end of the loop.
                if (c == '$' && R.DollarQuotes)
                {
                    int dollarTag = startDollarQuote(ref lexer, i);
                    if (dollarTag > i)
                    {
                        i = dollarTag;
                        continue;
                    }
                }

                // --- numbers: integer, decimal, optional exponent ------------
                if ((c >= '0' && c <= '9') || (c == '.' && i + 1 < length && text[i+1] >= '0' && text[i+1] <= '9'))
                {
                    i = state_Number(ref lexer, i);
                    continue;
                }

                // --- variables and parameters -------------------------------
                // User variables: @count / @@sort_buffer_size.
                if (c == '@' && R.AtVariables)
                {
                    // isWordChar accepts '@', '#' and '$', so a run such as '@a@b' stays one
                    // variable; a lone '@' followed by a non-word byte becomes a one-byte
                    // variable.
                    int start = i;
                    i++;
                    if (i < length && text[i] == '@') { i++; }
                    while (i < length && isWordChar(text[i])) { i++; }
                    fill(styles, start, i, CLASS_VARIABLE);
                    emit(ref lexer, start, i, LexTokenKind.Variable, CLASS_VARIABLE);
                    continue;
                }
                // Named parameters: :name ('::' is left to the punctuation path).
                if (c == ':' && R.ColonVariables && i + 1 < length && isIdentifierStart(text[i + 1]) && !(i > 0 && text[i - 1] == ':'))
                {
                    int start = i;
                    i++;
                    while (i < length && isWordChar(text[i])) { i++; }
                    fill(styles, start, i, CLASS_VARIABLE);
                    emit(ref lexer, start, i, LexTokenKind.Variable, CLASS_VARIABLE);
                    continue;
                }
                // Substitution variables: &name / &&name.
                if (c == '&' && R.AmpersandVariables && i + 1 < length && (isIdentifierStart(text[i + 1]) || text[i + 1] == '&'))
                {
                    int start = i;
                    i++;
                    if (i < length && text[i] == '&') { i++; }
                    while (i < length && isWordChar(text[i])) { i++; }
                    fill(styles, start, i, CLASS_VARIABLE);
                    emit(ref lexer, start, i, LexTokenKind.Variable, CLASS_VARIABLE);
                    continue;
                }
                // Anonymous positional parameter.
                if (c == '?' && R.QuestionParameters)
                {
                    styles[i] = CLASS_VARIABLE;
                    emit(ref lexer, i, i + 1, LexTokenKind.Variable, CLASS_VARIABLE);
                    i++;
                    continue;
                }

                // Temporary object names: #name / ##name.
                if (c == '#' && R.TempNames)
                {
                    int start = i;
                    i++;
                    if (i < length && text[i] == '#') { i++; }
                    while (i < length && isWordChar(text[i])) { i++; }
                    fill(styles, start, i, CLASS_TEMPOBJECT);
                    emit(ref lexer, start, i, LexTokenKind.TempObject, CLASS_TEMPOBJECT);
                    continue;
                }

                // --- words -------------------------------------------------
                if (isIdentifierStart(c))
                {
                    // Words run over letters, digits, '_', '$', '#', '@' and every byte of 128 or
                    // more, so multi-byte UTF-8 letters stay inside one word.
                    int wordStart = i;
                    i++;
                    while (i < length && isWordChar(text[i])) { i++; }
                    int wordLength = i - wordStart;

                    // User-defined names win over the dialect's keywords.
                    byte cls = 0;
                    if (!_userTables.Identifiers().IsEmpty)
                    {
                        cls = _userTables.Identifiers().Lookup(text + wordStart, wordLength);
                    }
                    if (cls == 0)
                    {
                        cls = _keywords.Lookup(text + wordStart, wordLength);
                    }
                    byte wordClass = cls == 0 ? CLASS_IDENTIFIER : cls;

                    fill(styles, wordStart, i, wordClass);
                    // Keywords are emitted with the Identifier kind too; only the class id tells
                    // them apart.
                    emit(ref lexer, wordStart, i, LexTokenKind.Identifier, wordClass);
                    continue;
                }

                // --- operators (single characters) ----------------------
                if (c == '<' || c == '>' || c == '=')
                {
                    styles[i] = CLASS_COMPARISON;
                    emit(ref lexer, i, i + 1, LexTokenKind.Operator, CLASS_COMPARISON);
                    i++;
                    continue;
                }
                // '-', '/' and '&' arrive here only when the comment and variable branches above
                // declined them.
                if (c == '+' || c == '-' || c == '*' || c == '/'
                    || c == '%' || c == '&' || c == '|' || c == '^' || c == '~' || c == '!')
                {
                    styles[i] = CLASS_OPERATOR;
                    emit(ref lexer, i, i + 1, LexTokenKind.Operator, CLASS_OPERATOR);
                    i++;
                    continue;
                }
                // ':' reaches this branch when it is not a named parameter, including both halves
                // of '::'.
                if (c == '(' || c == ')' || c == ',' || c == ';' || c == '.' || c == ':' || c == ']')
                {
                    styles[i] = CLASS_PUNCTUATION;
                    emit(ref lexer, i, i + 1, LexTokenKind.Punctuation, CLASS_PUNCTUATION);
                    i++;
                    continue;
                }

                // bad character - styled as whitespace
                styles[i] = CLASS_WHITESPACE;
                emit(ref lexer, i, i + 1, LexTokenKind.Whitespace, CLASS_WHITESPACE);
                i++;
            }

            // An open comment or literal survives into EndState, so lexing the following text with
            // it as startState resumes inside that construct.
            return new LexResult { EndState = LexState.Make(lexer.Depth, lexer.Quote, lexer.Alt), Lines = lexer.LinesUsed };
        }

        /// <summary>
        /// Half-open range: styles[from] through styles[to - 1]; nothing is written when to is not
        /// above from.
        /// </summary>
        private static unsafe void fill(byte* styles, int from, int to, byte id)
        {
            for (int k = from; k < to; k++) { styles[k] = id; }
        }

        private static void emit(ref LexerState lexer, int start, int end, LexTokenKind kind, byte classId)
        {
            if (lexer.Sink != null) { lexer.Sink.Append(start, end, kind, classId); }
        }

        /// <summary>
        /// Records the state after a newline in the next lineStates slot. Once LineCapacity slots
        /// are used, further newlines are not recorded, so LinesUsed never exceeds the capacity.
        /// </summary>
        private unsafe void beginNewLine(ref LexerState lexer)
        {
            if (lexer.LinesUsed >= lexer.LineCapacity) { return; }
            lexer.LineStates[lexer.LinesUsed++] = LexState.Make(lexer.Depth, lexer.Quote, lexer.Alt);
        }

        /// <summary>ASCII letters only.</summary>
        private static bool isAsciiLetter(byte c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }

        /// <summary>ASCII letters or extended bytes - the start of any word.</summary>
        private static bool isIdentifierStart(byte c)
        {
            // Digits are excluded so that numbers take the numeric branch; bytes of 128 or more
            // are accepted without decoding UTF-8.
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '_' || c >= 128;
        }

        /// <summary>
        /// Broader than isIdentifierStart: digits and the '$', '#', '@' sigils may continue a word
        /// but not begin one.
        /// </summary>
        private static bool isWordChar(byte c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')
                || c == '_' || c == '$' || c == '#' || c == '@' || c >= 128;
        }

        /// <summary>
        /// ASCII-only upper-casing used to compare prefix letters without regard to case; other
        /// bytes pass through unchanged.
        /// </summary>
        private static byte upper(byte c)
        {
            return (c >= 'a' && c <= 'z') ? (byte)(c - 32) : c;
        }

        /// <summary>
        /// Handles a plain quote and prefixed literals: q'[...]' / nq'[...]',
        /// E'...', U&amp;'...' and the dialect's single-letter prefixes such as
        /// N'abc' or X'1df'.
        ///
        /// Returns the index past the opening delimiter, or i when no literal
        /// starts here.
        /// </summary>
        private unsafe int startStringLiteral(ref LexerState lexer, int i)
        {
            byte* text = lexer.Text;
            int length = lexer.Length;
            LexicalRules R = _rules;

            byte c = text[i];
            int q;
            // A plain quote opens a backslash-escaping literal when the dialect allows backslash
            // escapes, otherwise a literal where only a doubled quote escapes.
            int kind = R.BackslashEscapes ? QUOTE_ESCAPE : QUOTE_SINGLE;
            if (c == '\'') { q = i; }
            else
            {
                byte u = upper(c);
                // Trace for q'[abc]': u is 'Q' and k = i + 1 points at the quote. The delimiter is
                // '[', so close is ']'. Bytes i to k + 1 are styled and the index after '[' is
                // returned. For nq'...' k is i + 2. The k + 2 < length test needs at least one
                // byte after the delimiter in this buffer.
                if (R.QQuotes && (u == 'Q' || (u == 'N' && i + 1 < length && upper(text[i + 1]) == 'Q')))
                {
                    int k = (u == 'Q') ? i + 1 : i + 2;
                    if (k + 2 < length && text[k] == '\'' && text[k + 1] > ' ' && text[k + 1] != '\'')
                    {
                        byte delim = text[k + 1];
                        // Bracket-like delimiters close with their partner; any other byte closes
                        // with itself, as in q'!text!'.
                        byte close = delim == '{' ? (byte)'}'
                                   : delim == '[' ? (byte)']'
                                   : delim == '(' ? (byte)')'
                                   : delim == '<' ? (byte)'>' : delim;
                        fill(lexer.Styles, i, k + 2, CLASS_STRING);
                        lexer.Quote = QUOTE_Q;
                        // Alt carries the closing delimiter byte so that state_StringLiteral can
                        // find the close-byte-plus-quote pair, even in a later call.
                        lexer.Alt = close;
                        lexer.TokenStart = i;
                        return k + 2;
                    }
                }
                // E'..' always uses backslash escapes and U&'..' never does, whatever
                // BackslashEscapes says.
                if (R.EscapeStrings && u == 'E' && i + 1 < length && text[i + 1] == '\'')
                {
                    q = i + 1;
                    kind = QUOTE_ESCAPE;
                }
                else if (R.EscapeStrings && u == 'U' && i + 2 < length && text[i + 1] == '&' && text[i + 2] == '\'')
                {
                    q = i + 2;
                    kind = QUOTE_SINGLE;
                }
                else if (R.StringPrefixes.IndexOf((char)u) >= 0 && i + 1 < length && text[i + 1] == '\'')
                { q = i + 1; }
                else { return i; }
            }

            // The prefix and the opening quote are styled as string; the body is left for the next
            // loop pass, which sees Quote set.
            fill(lexer.Styles, i, q + 1, CLASS_STRING);
            lexer.Quote = kind;
            lexer.TokenStart = i;
            return q + 1;
        }

        /// <summary>
        /// Recognises dollar quoting ($$ body $$ / $tag$ body $tag$) and $1
        /// positional parameters.
        ///
        /// Returns the index just past the opening delimiter or the parameter,
        /// or i when neither starts here. Tags are compared by their 12-bit
        /// fold - see tagFold.
        /// </summary>
        private unsafe int startDollarQuote(ref LexerState lexer, int i)
        {
            byte* text = lexer.Text;
            int length = lexer.Length;

            // Digits right after '$' make a positional parameter such as $1 or $12, emitted as a
            // variable; no quote is opened.
            int j = i + 1;
            if (j < length && text[j] >= '0' && text[j] <= '9') // $1 is a positional
            {                        // parameter, not a quote
                while (j < length && text[j] >= '0' && text[j] <= '9') { j++; }
                fill(lexer.Styles, i, j, CLASS_VARIABLE);
                emit(ref lexer, i, j, LexTokenKind.Variable, CLASS_VARIABLE);
                return j;
            }

            // For a quote the tag may be empty ($$) or made of tag characters, and a second '$'
            // must follow in this buffer. '$abc' with no second '$' returns i, and the caller
            // carries on with the '$' unconsumed.
            while (j < length && isDollarTagChar(text[j])) { j++; }
            if (j >= length || text[j] != '$') { return i; }

            fill(lexer.Styles, i, j + 1, CLASS_STRING);
            lexer.Quote = QUOTE_DOLLAR;
            // Only the folded tag is kept, so that it fits in the packed state; the tag text
            // itself is not stored.
            lexer.Alt = tagFold(text, i + 1, j);
            lexer.TokenStart = i;
            return j + 1;
        }

        private static bool isDollarTagChar(byte c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_' || c >= 128;
        }

        /// <summary>A 12-bit tag; collisions are only a rendering matter.</summary>
        private static unsafe int tagFold(byte* text, int from, int to)
        {
            // 32-bit FNV-1a over the tag bytes, reduced to its low 12 bits; the same tag always
            // folds to the same value, which is what the closer comparison relies on.
            uint h = 2166136261u;
            for (int k = from; k < to; k++) { h = (h ^ text[k]) * 16777619u; }
            return (int)h & 0x0FFF;
        }

        private unsafe int state_BlockComment(ref LexerState lexer, int i)
        {
            byte* text = lexer.Text;
            bool nested = _rules.NestedBlockComments;

            while (i < lexer.Length)
            {
                byte c = text[i];
                lexer.Styles[i] = CLASS_COMMENT;
                // Each newline inside the comment records a line state with Depth still above 0,
                // so a line that starts inside the comment can be relexed from that state.
                if (c == '\n') { i++; beginNewLine(ref lexer); continue; }
                if (nested && c == '/' && i + 1 < lexer.Length && text[i + 1] == '*')
                {
                    lexer.Styles[i + 1] = CLASS_COMMENT;
                    lexer.Depth++;
                    i += 2;
                }
                else if (c == '*' && i + 1 < lexer.Length && text[i + 1] == '/')
                {
                    lexer.Styles[i + 1] = CLASS_COMMENT;
                    lexer.Depth--;
                    i += 2;
                    if (lexer.Depth == 0)
                    {
                        // The full /*...*/ range becomes one highlightable token.
                        emit(ref lexer, lexer.TokenStart, i, LexTokenKind.Comment, CLASS_COMMENT);
                        return i;
                    }
                }
                else { i++; }
            }

            // Buffer end with the comment still open: the part seen so far is emitted, and Depth
            // stays above 0 in the end state.
            emit(ref lexer, lexer.TokenStart, i, LexTokenKind.Comment, CLASS_COMMENT);
            lexer.TokenStart = 0;
            return i;
        }

        /// <summary>
        /// Continues a literal or quoted identifier of the kind in lexer.Quote, returning the index
        /// past its closer or the buffer end. Dollar quotes and q-quotes use their own closers. The
        /// other kinds close on one byte, where a doubled closer is an escaped copy; a backslash
        /// escapes the next byte only in escape strings and double-quoted strings.
        /// </summary>
        private unsafe int state_StringLiteral(ref LexerState lexer, int i)
        {
            byte* text = lexer.Text;
            int q = lexer.Quote;

            // Double-quoted, bracket and backtick identifiers are styled as quoted identifiers;
            // every other kind is a string.
            bool isString = (q == QUOTE_SINGLE || q == QUOTE_DOUBLE || q == QUOTE_ESCAPE || q == QUOTE_Q || q == QUOTE_DOLLAR);
            byte bodyStyle = isString ? CLASS_STRING : CLASS_QUOTEDIDENTIFIER;
            LexTokenKind bodyKind = isString ? LexTokenKind.String : LexTokenKind.QuotedIdentifier;

            byte close;
            switch (q)
            {
                case QUOTE_DOUBLE:
                case QUOTE_IDENTIFIER_DOUBLE: close = (byte)'"'; break;
                case QUOTE_IDENTIFIER_BRACKET: close = (byte)']'; break;
                case QUOTE_IDENTIFIER_BACKTICK: close = (byte)'`'; break;
                // Single, escape, q and dollar kinds fall to the single quote here; the q and
                // dollar branches below never consult close.
                default: close = (byte)'\''; break;
            }
            bool hasEscape = q == QUOTE_ESCAPE || q == QUOTE_DOUBLE;

            while (i < lexer.Length)
            {
                byte c = text[i];
                lexer.Styles[i] = bodyStyle;

                if (c == '\n') { i++; beginNewLine(ref lexer); continue; }

                if (q == QUOTE_DOLLAR)
                {
                    if (c == '$')
                    {
                        int k = i + 1;
                        while (k < lexer.Length && isDollarTagChar(text[k])) { k++; }
                        // A '$' closes only when tag characters, a second '$' and a fold equal to
                        // the stored one follow. Otherwise the '$' is body text and scanning
                        // resumes at the next byte, so '$x' inside the body does not end it.
                        if (k < lexer.Length && text[k] == '$' && tagFold(text, i + 1, k) == lexer.Alt)
                        {
                            fill(lexer.Styles, i, k + 1, bodyStyle);
                            i = k + 1;
                            lexer.Quote = QUOTE_NONE;
                            lexer.Alt = 0;
                            emit(ref lexer, lexer.TokenStart, i, bodyKind, bodyStyle);
                            return i;
                        }
                    }
                    i++;
                    continue;
                }
                if (q == QUOTE_Q)
                {
                    // The q-quote ends at the stored delimiter immediately followed by a quote. A
                    // lone delimiter or a lone quote is body text, so in q'[it's]' the inner quote
                    // does not close the literal.
                    if (c == (byte)lexer.Alt && i + 1 < lexer.Length && text[i + 1] == '\'')
                    {
                        lexer.Styles[i + 1] = bodyStyle;
                        i += 2;
                        lexer.Quote = QUOTE_NONE;
                        lexer.Alt = 0;
                        emit(ref lexer, lexer.TokenStart, i, bodyKind, bodyStyle);
                        return i;
                    }
                    i++;
                }
                else if (hasEscape && c == '\\' && i + 1 < lexer.Length)
                {
                    lexer.Styles[i + 1] = bodyStyle;
                    bool escapedLineFeed = (text[i + 1] == '\n');
                    i += 2;
                    // An escaped newline still starts a new line, so its state is recorded too.
                    if (escapedLineFeed)
                    {
                        beginNewLine(ref lexer);
                    }
                }
                else if (c == close)
                {
                    // A doubled closer is an escaped copy: 'it''s' stays one string, and ']]'
                    // inside a bracket identifier stays one identifier.
                    if (i + 1 < lexer.Length && text[i + 1] == c) // '' = escaped quote
                    {
                        lexer.Styles[i + 1] = bodyStyle;
                        i += 2;
                    }
                    else
                    {
                        i++;
                        lexer.Quote = QUOTE_NONE;
                        emit(ref lexer, lexer.TokenStart, i, bodyKind, bodyStyle);
                        return i;
                    }
                }
                else
                {
                    i++;
                }
            }

            // Unterminated: keep colouring to the end.
            emit(ref lexer, lexer.TokenStart, i, bodyKind, bodyStyle);
            lexer.TokenStart = 0;
            return i;
        }

        /// <summary>
        /// Scans a number from i and returns the index past it. A hex literal starts with 0x;
        /// otherwise the number is digits, an optional '.' with more digits, and an optional
        /// exponent. Examples: '0x1F' and '1.5e-3' are one number each, and '12.' is a number that
        /// includes the dot.
        /// </summary>
        private unsafe int state_Number(ref LexerState lexer, int i)
        {
            byte* text = lexer.Text;
            int length = lexer.Length;
            int start = i;

            // Hex integer literal: 0x / 0X followed by hex digits.
            if (text[i] == '0' && i + 1 < length && (text[i + 1] == 'x' || text[i + 1] == 'X'))
            {
                i += 2;
                while (i < length)
                {
                    byte d = text[i];
                    if ((d >= '0' && d <= '9') || (d >= 'a' && d <= 'f') || (d >= 'A' && d <= 'F'))
                    {
                        i++;
                    }
                    else { break; }
                }
            }
            else
            {
                while (i < length && text[i] >= '0' && text[i] <= '9') { i++; }

                if (i < length && text[i] == '.')
                {
                    i++;
                    while (i < length && text[i] >= '0' && text[i] <= '9') { i++; }
                }

                // Exponent - committed only when a sign-or-digit follows, otherwise
                // the 'e' starts the next word.
                if (i < length && (text[i] == 'e' || text[i] == 'E'))
                {
                    int k = i + 1;
                    if (k < length && (text[k] == '+' || text[k] == '-')) { k++; }
                    if (k < length && text[k] >= '0' && text[k] <= '9')
                    {
                        while (k < length && text[k] >= '0' && text[k] <= '9') { k++; }
                        i = k;
                    }
                }
            }

            // An ASCII letter or '_' straight after the digits turns the whole run into an
            // identifier, as in '123abc' or '0xZZ'; a byte of 128 or more after the digits does
            // not trigger this.
            if (i < length && isIdentifierStart(text[i]) && text[i] < 128) // 123abc
            {
                // SQL identifiers cannot begin with a digit; keep such a run
                // together as one word.
                while (i < length && isWordChar(text[i])) { i++; }
                fill(lexer.Styles, start, i, CLASS_IDENTIFIER);
                emit(ref lexer, start, i, LexTokenKind.Identifier, CLASS_IDENTIFIER);
                return i;
            }

            fill(lexer.Styles, start, i, CLASS_NUMBER);
            emit(ref lexer, start, i, LexTokenKind.Number, CLASS_NUMBER);
            return i;
        }

        private unsafe int lineComment(ref LexerState lexer, int i, int markerLength)
        {
            byte* text = lexer.Text;
            int start = i;

            // The terminating newline stays unstyled; whitespace styling owns it.
            int stop = i;
            while (stop < lexer.Length && text[stop] != '\n') { stop++; }

            fill(lexer.Styles, start, stop, CLASS_DASHCOMMENT);
            emit(ref lexer, start, stop, LexTokenKind.LineComment, CLASS_DASHCOMMENT);

            // A leading "tag:" styles the tag and the rest of the line.
            int k = start;
            while (k < stop && (text[k] == '-' || (hashComment && text[k] == '#'))) { k++; }
            while (k < stop && (text[k] == ' ' || text[k] == '\t')) { k++; }
            int tagStart = k;
            while (k < stop && isCommentWordChar(text[k])) { k++; }
            int bodyStart = start + markerLength;
            if (k > tagStart && k < stop && text[k] == ':')
            {
                byte valueClass = 0;
                byte tagClass = !_userTables.CommentTags().IsEmpty
                    ? _userTables.CommentTags().Lookup(text + tagStart, k - tagStart, out valueClass)
                    : (byte)0;
                if (tagClass == 0)
                {
                    tagClass = _commentTags.Lookup(text + tagStart, k - tagStart, out valueClass);
                }
                if (tagClass != 0)
                {
                    // The colon is coloured with the tag, and the word scan below is skipped once
                    // a tag has matched.
                    fill(lexer.Styles, tagStart, k + 1, tagClass);
                    fill(lexer.Styles, k + 1, stop, valueClass == 0 ? CLASS_COMMENTTAGVALUE : valueClass);
                    return stop;
                }
            }

            // Otherwise known words inside the comment get their own class.
            if (!_commentWords.IsEmpty || !_userTables.CommentWords().IsEmpty)
            {
                int w = bodyStart;
                while (w < stop)
                {
                    if (!isCommentWordChar(text[w]))
                    {
                        w++;
                        continue;
                    }
                    int wordStart = w;
                    while (w < stop && isCommentWordChar(text[w])) { w++; }
                    // User comment words are checked first, as with keywords.
                    byte cls = !_userTables.CommentWords().IsEmpty
                        ? _userTables.CommentWords().Lookup(text + wordStart, w - wordStart)
                        : (byte)0;
                    if (cls == 0)
                    {
                        cls = _commentWords.Lookup(text + wordStart, w - wordStart);
                    }
                    if (cls != 0)
                    {
                        fill(lexer.Styles, wordStart, w, cls);
                    }
                }
            }
            return stop;
        }

        private static bool isCommentWordChar(byte c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z')
                || (c >= '0' && c <= '9') || c == '_' || c >= 128;
        }

        /// <summary>
        /// Pins managed arrays and calls Lex with the token sink. Empty input returns startState
        /// unchanged, with no lines, and touches no buffer. A null lineStates pins to a null
        /// pointer, and its zero capacity keeps beginNewLine from writing through it.
        /// </summary>
        public unsafe LexResult Scan(byte[] text, int length, byte[] styles, int startState, LexTokenBuffer tokens, int[] lineStates)
        {
            if (length == 0)
            {
                return new LexResult { EndState = startState };
            }

            int lineCapacity = (lineStates == null ? 0 : lineStates.Length);
            fixed (byte* p = text)
            fixed (byte* y = styles)
            fixed (int* s = lineStates)
            {
                return Lex(p, length, y, startState, s, lineCapacity, tokens);
            }
        }

        /// <summary>
        /// Tokenises standalone SQL text into runs of equal style and maps byte
        /// offsets to UTF-16 offsets by walking the buffer once (a 4-byte UTF-8
        /// sequence counts as a surrogate pair).
        /// </summary>
        public unsafe System.Collections.Generic.IReadOnlyList<LexToken> Tokenize(string text, int startState = 0)
        {
            // A null text is lexed as empty and yields an empty list.
            byte[] raw = System.Text.Encoding.UTF8.GetBytes(text ?? string.Empty);
            // Kept at least one byte long so that pinning yields a non-null pointer even for empty
            // input.
            byte[] styles = new byte[Math.Max(1, raw.Length)];
            // There are at most as many newlines as bytes, so one slot per byte plus one means no
            // line state is dropped.
            int[] lines = new int[raw.Length + 1];
            fixed (byte* p = raw)
            fixed (byte* y = styles)
            fixed (int* s = lines)
            {
                // No sink is passed; tokens are rebuilt below from the styles buffer alone.
                Lex(p, raw.Length, y, startState, s, lines.Length);
            }

            // byte offset -> UTF-16 offset boundary map
            int[] boundary = new int[raw.Length + 1];
            int cp = 0;
            // boundary[k] is the UTF-16 index of the character that byte k belongs to.
            // Continuation bytes (10xxxxxx) add nothing, lead bytes of 0xF0 and above add two code
            // units for a surrogate pair, and any other lead adds one. Example: 'é' (C3 A9)
            // followed by 'x' gives boundaries 0, 1, 1 and a final 2.
            for (int k = 0; k < raw.Length; k++)
            {
                boundary[k] = cp;
                byte b = raw[k];
                if ((b & 0xC0) != 0x80)
                {
                    cp += (b >= 0xF0) ? 2 : 1;
                }
            }
            boundary[raw.Length] = cp;

            var tokens = new System.Collections.Generic.List<LexToken>();
            int idx = 0;
            // Adjacent bytes with the same class merge into one token, so '()' or '<=' becomes a
            // single token even though Lex emitted them separately.
            while (idx < raw.Length)
            {
                int end = idx + 1;
                while (end < raw.Length && styles[end] == styles[idx]) { end++; }
                // Start and Length come from the boundary map, so Substring cuts the original
                // string on character boundaries.
                tokens.Add(new LexToken { Start = boundary[idx], Length = boundary[end] - boundary[idx], ClassId = styles[idx], Text = text.Substring(boundary[idx], boundary[end] - boundary[idx]) });
                idx = end;
            }
            return tokens;
        }
    }

    /// <summary>
    /// One lexical token: a UTF-16 character range, its style-class id,
    /// and the literal text it covers.
    /// </summary>
    public sealed class LexToken
    {
        public int Start { get; set; }
        public int Length { get; set; }
        public byte ClassId { get; set; }   // numeric token class id
        public string Text { get; set; }

        /// <summary>Registered display name, or "class:&lt;id&gt;".</summary>
        public string ClassName(TokenClassRegistry registry)
        {
            // Falls back to 'class:' plus the numeric id when the registry returns null for that
            // id.
            TokenClassInfo info = registry.ById(ClassId);
            return info != null ? info.Name : "class:" + ClassId;
        }

        public override string ToString()
        {
            // Tab-separated numeric class id and text.
            return ClassId + "\t" + Text;
        }
    }
}
