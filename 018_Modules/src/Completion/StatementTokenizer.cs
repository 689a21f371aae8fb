/*
 * Splits the text between start and end into tokens with absolute offsets, choosing comment,
 * string and quoted-name rules by dialect. Tokenize tries one branch per leading character in a
 * fixed order. A literal, quoted name or comment is scanned as a single token that may look past
 * end; if it does not close before end, tokenizing stops, Error is set and earlier tokens are
 * kept. MatchesWord compares case-insensitively, MatchesPunct exactly.
 */
using System;
using System.Collections.Generic;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace Completion
{
    /// <summary>One token of a SQL statement (literals, quoted names and comments are one token each).</summary>
    internal struct SqlToken
    {
        public TokenKind Kind;
        public int Start;
        public int End;
        public string Text;

        public bool MatchesWord(string v) { return Kind == TokenKind.Word && string.Equals(Text, v, StringComparison.OrdinalIgnoreCase); }
        public bool MatchesPunct(char v) { return Kind == TokenKind.Punct && Text.Length == 1 && Text[0] == v; }
        public override string ToString() { return Kind + ":" + Text; }
    }

    internal sealed class TokenList
    {
        public readonly List<SqlToken> Tokens = new List<SqlToken>();
        /// <summary>Set when the statement text ends inside an unterminated comment, literal or quoted name.</summary>
        public string Error = string.Empty;
    }

    /// <summary>Lexer for the statement under the caret.</summary>
    internal static class Tokenizer
    {
        public static TokenList Tokenize(string text, int start, int end, string dialect)
        {
            var r = new TokenList();
            bool mySql = dialect == TalnoTo.Contracts.SqlDialectIdentifiers.MySql || dialect == TalnoTo.Contracts.SqlDialectIdentifiers.MariaDb;
            bool sqlServer = dialect == TalnoTo.Contracts.SqlDialectIdentifiers.SqlServer;
            bool postgres = dialect == TalnoTo.Contracts.SqlDialectIdentifiers.Postgres;
            // A negative start is clamped to 0 and end to the text length; offsets stay relative
            // to the whole text.
            int s = start < 0 ? 0 : start;
            end = Math.Min(end, text.Length);
            while (s < end)
            {
                char c = text[s];
                if (char.IsWhiteSpace(c)) { s++; continue; }
                int from = s;
                // In MySQL and MariaDB "--" opens a comment only when followed by whitespace, a
                // control character or the end of the text, so "a--b" lexes as a word and two
                // operators.
                if (c == '-' && s + 1 < text.Length && text[s + 1] == '-' && (!mySql || s + 2 >= text.Length || char.IsWhiteSpace(text[s + 2]) || char.IsControl(text[s + 2])))
                {
                    while (s < text.Length && text[s] != '\n' && text[s] != '\r') s++;
                    // A line comment that reaches end, with no line break before it, stops
                    // tokenizing with Error set.
                    if (end <= s) { r.Error = "blockcomment"; return r; }
                    Add(r, TokenKind.Comment, text, from, s);
                }
                else if (c == '#' && mySql)
                {
                    while (s < text.Length && text[s] != '\n' && text[s] != '\r') s++;
                    if (end <= s) { r.Error = "blockcomment"; return r; }
                    Add(r, TokenKind.Comment, text, from, s);
                }
                else if (c == '/' && s + 1 < text.Length && text[s + 1] == '*')
                {
                    int e = text.IndexOf("*/", s + 2, StringComparison.Ordinal);
                    if (e < 0 || e + 2 > end) { r.Error = "blockcomment"; return r; }
                    s = e + 2;
                    Add(r, TokenKind.Comment, text, from, s);
                }
                else if (c == '\'' || (c == '"' && mySql))
                {
                    // Single quotes are string literals, and so are double quotes in MySQL and
                    // MariaDB, where a backslash also escapes. In every dialect a doubled quote
                    // stays inside, so 'it''s' is one token.
                    s = QuotedEnd(text, s, c, mySql, doubled: true);
                    if (s < 0 || s > end) { r.Error = "string"; return r; }
                    Add(r, TokenKind.String, text, from, s);
                }
                else if (postgres && c == '$')
                {
                    // dollar quote: $$...$$ / $tag$...$tag$
                    int t = s + 1;
                    while (t < text.Length && (char.IsLetterOrDigit(text[t]) || text[t] == '_')) t++;
                    // A "$" not followed by an identifier run and another "$" becomes a
                    // one-character operator, so "$1" lexes as "$" and then the number 1.
                    if (t < text.Length && text[t] == '$')
                    {
                        string tag = text.Substring(s, t - s + 1);
                        // The closing tag must match the opening one exactly, so "$fn$ ... $$ ...
                        // $fn$" is one string.
                        int e2 = text.IndexOf(tag, t + 1, StringComparison.Ordinal);
                        if (e2 < 0 || e2 + tag.Length > end) { r.Error = "string"; return r; }
                        s = e2 + tag.Length;
                        Add(r, TokenKind.String, text, from, s);
                    }
                    else
                    {
                        s++;
                        Add(r, TokenKind.Operator, text, from, s);
                    }
                }
                else if (c == '"' || c == '`' || (c == '[' && (sqlServer || dialect == TalnoTo.Contracts.SqlDialectIdentifiers.Sqlite)))
                {
                    // This branch handles '"' outside MySQL and MariaDB, '`' in any dialect, and
                    // '[' only for SQL Server and SQLite. A bracketed name closes at ']', so
                    // "[a]]b]" is one token.
                    char close = c == '[' ? ']' : c;
                    s = QuotedEnd(text, s, close, false, doubled: true, bracket: c == '[');
                    if (s < 0 || s > end) { r.Error = "string"; return r; }
                    Add(r, TokenKind.Quoted, text, from, s);
                }
                else if (c == '@')
                {
                    // Further '@' characters are consumed, so "@@ROWCOUNT" is one token.
                    s++;
                    while (s < end && (text[s] == '@' || char.IsLetterOrDigit(text[s]) || text[s] == '_' || text[s] == '$' || text[s] == '#')) s++;
                    Add(r, TokenKind.Variable, text, from, s);
                }
                else if (c == '#' && sqlServer)
                {
                    // '#' is a temp-table prefix only for SQL Server, and "##tmp" stays one token.
                    // In MySQL '#' was already taken as a comment, and in other dialects it
                    // becomes an operator.
                    s++;
                    while (s < end && (text[s] == '#' || char.IsLetterOrDigit(text[s]) || text[s] == '_' || text[s] == '$')) s++;
                    Add(r, TokenKind.Temp, text, from, s);
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    s++;
                    while (s < end && (char.IsLetterOrDigit(text[s]) || text[s] == '_' || text[s] == '$')) s++;
                    Add(r, TokenKind.Word, text, from, s);
                }
                else if (char.IsDigit(c))
                {
                    // Digits, letters, '.' and '_' all continue a number, so "1.5e3" is one token
                    // while "1e-3" splits at the '-'.
                    s++;
                    while (s < end && (char.IsLetterOrDigit(text[s]) || text[s] == '.' || text[s] == '_')) s++;
                    Add(r, TokenKind.Number, text, from, s);
                }
                else
                {
                    s++;
                    // Only ( ) , ; and . become Punct. Every other symbol is one Operator token
                    // per character, so "<=" yields two tokens.
                    Add(r, c == '(' || c == ')' || c == ',' || c == ';' || c == '.' ? TokenKind.Punct : TokenKind.Operator, text, from, s);
                }
            }
            return r;
        }

        private static void Add(TokenList r, TokenKind kind, string text, int s, int end)
        {
            r.Tokens.Add(new SqlToken { Kind = kind, Start = s, End = end, Text = text.Substring(s, end - s) });
        }

        /// <summary>End (exclusive) of a quoted region opened at s and closed by q; -1 when unterminated.
        /// A doubled closing quote escapes it when doubled is set; a backslash escapes the next character when backslash is set.</summary>
        private static int QuotedEnd(string text, int s, char q, bool backslash, bool doubled, bool bracket = false)
        {
            int i = s + 1;
            while (i < text.Length)
            {
                char ch = text[i];
                // The backslash check runs first, so in MySQL a backslash before a quote keeps
                // that quote inside the literal.
                if (backslash && ch == '\\' && i + 1 < text.Length) { i += 2; continue; }
                if (ch == q)
                {
                    if (doubled && i + 1 < text.Length && text[i + 1] == q) { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return -1;
        }
    }
}
