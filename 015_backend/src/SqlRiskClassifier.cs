using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.Analysis
{
    /// <summary>
    /// Risk classification engine: splits a script into top-level statements (at semicolons
    /// outside parentheses, at <c>GO</c> batch lines and at Oracle's lone <c>/</c> lines) and
    /// classifies each statement as read-only or not. A read-only statement may run straight
    /// after an exemption flag; a non-read-only one always requires confirmation.
    ///
    /// The classifier is deliberately conservative: when a statement cannot be positively
    /// proven read-only (a data-modifying construct, a locking clause or an unknown call), it
    /// is reported as not read-only.
    /// </summary>
    public static class SqlRiskClassifier
    {
        /// <summary>
        /// Keywords whose appearance as a plain word in a SELECT-like statement rejects it, unless
        /// the word is also in ContextualWriteWords or is used as a member or alias.
        /// </summary>
        private static readonly HashSet<string> MutatingWords = new HashSet<string>(StringComparer.Ordinal)
        {
            "INSERT", "UPDATE", "DELETE", "MERGE", "UPSERT", "REPLACE", "INTO", "RETURNING",
            "CREATE", "ALTER", "DROP", "TRUNCATE", "RENAME", "COMMENT",
            "GRANT", "REVOKE", "DENY", "CALL", "EXEC", "EXECUTE",
            "BEGIN", "COMMIT", "ROLLBACK", "SAVEPOINT", "DECLARE", "USE",
            "LOCK", "UNLOCK", "NOWAIT", "HOLDLOCK", "XLOCK", "PAGLOCK", "ROWLOCK", "TABLOCK", "TABLOCKX", "UPDLOCK",
            "NEXTVAL", "SETVAL", "ANALYZE", "REFRESH", "IMPORT", "LOAD", "COPY",
            "AUDIT", "NOAUDIT", "SHUTDOWN", "OPTIMIZE", "REPAIR"
        };

        /// <summary>
        /// Words of <see cref="MutatingWords"/> that also occur as ordinary identifiers or
        /// function names inside a query, so their mere presence does not prove a write.
        /// </summary>
        private static readonly HashSet<string> ContextualWriteWords = new HashSet<string>(StringComparer.Ordinal)
        {
            "UPSERT", "REPLACE", "CALL", "BEGIN", "USE", "LOCK", "UNLOCK", "ANALYZE", "COMMENT",
            "REFRESH", "LOAD", "COPY", "IMPORT", "AUDIT", "REPAIR", "OPTIMIZE", "RENAME"
        };

        /// <summary>
        /// Names that reject a SELECT-like statement wherever they appear as a word, called or not.
        /// The check is an exact match on the upper-cased word.
        /// </summary>
        private static readonly HashSet<string> stateChangingFunctions = new HashSet<string>(StringComparer.Ordinal)
        {
            "NEXTVAL", "SETVAL",
            "HM_BACKUP_STATUS", "HM_BLOCKERS_LIST", "HM_BLOCKERS_STATUS", "HM_CODE_COVERAGE",
            "HM_CODE_COVERAGE_REPORT", "HM_FILTER_DELETE", "HM_FILTER_INSERT", "HM_FILTER_LIST",
            "HM_FILTER_UPDATE", "HM_LAST_EXECUTION", "HM_LAST_EXECUTION_PLAN_HISTORY",
            "HM_LAST_EXECUTION_STATUS", "HM_LOG", "HM_MANAGE_LOG", "HM_MANAGE_SETTINGS",
            "HM_ON_EXECUTION", "HM_ON_EXECUTION_STATUS", "HM_PERFORMANCE_HISTORY_STATUS",
            "HM_REPORT", "HM_SESSION_INFORMATION", "HM_SETTINGS", "HM_STORE_SETTINGS",
            "HM_STORE_SETTINGS_LIST", "HM_TRACE", "HM_TRACE_PLAN_HISTORY",
            "HM_TRACE_PLAN_HISTORY_STATUS", "HM_TRACE_STATUS", "HM_VERSION"
        };

        /// <summary>
        /// Unlike stateChangingFunctions, these are matched as prefixes, so any word that starts
        /// with one of them is rejected too.
        /// </summary>
        private static readonly string[] ForbiddenPrefixes = new[]
        {
            "PG_SLEEP", "PG_TERMINATE_BACKEND", "PG_CANCEL_BACKEND", "PG_RELOAD_CONF", "PG_LOGICAL_SWITCH_WAL"
        };

        /// <summary>
        /// Words that may stand directly before an opening parenthesis without making it a routine
        /// call. Examples are IN (1, 2), COUNT(*) and VALUES (...); any word not listed here is
        /// sent to CheckRoutineCall.
        /// </summary>
        private static readonly HashSet<string> wordsBeforeFunction = new HashSet<string>(StringComparer.Ordinal)
        {
            "ALL", "ALTER", "AND", "ANY", "AS", "BETWEEN", "BY", "CASE", "CAST", "CHECK", "CONVERT", "COUNT",
            "CREATE", "DELETE", "DISTINCT", "DO", "DROP", "ELSE", "END", "EXISTS", "EXTRACT", "FROM", "GROUP",
            "HAVING", "IF", "IN", "INSERT", "INTERVAL", "INTO", "IS", "JOIN", "LIKE", "NOT", "ON", "OR", "OVER",
            "PARTITION", "SELECT", "SET", "THEN", "UNION", "UPDATE", "USING", "VALUES", "WHEN", "WHERE", "WINDOW",
            "WITH", "REPLACE", "RENAME", "COLLATE", "CONSTRAINT", "PRIMARY", "KEY", "REFERENCES", "FOREIGN",
            "CALL", "EXEC", "EXECUTE", "TABLE", "INDEX", "VIEW", "MODIFY", "FOR", "RECURSIVE"
        };

        /// <summary>
        /// Names accepted as calls without a routine lookup, either unqualified or qualified by one
        /// of the schemas in IsSystemQualified. A name qualified by any other schema falls through
        /// to the lookup.
        /// </summary>
        private static readonly HashSet<string> builtInFunctions = new HashSet<string>(StringComparer.Ordinal)
        {
            "MOD", "COALESCE", "SUM", "AVG", "COUNT", "MAX", "MIN", "ROUND", "FLOOR", "CEILING", "ABS", "POWER", "SQRT", 
            "UPPER", "LOWER", "TRIM", "LEN", "LENGTH", "SUBSTR", "SUBSTRING", "CONCAT", "REPLACE", "TO_CHAR", "TO_NUMBER", 
            "TO_DATE", "CHARINDEX", "DATEADD", "GETDATE", "NOW", "CURDATE", "DATEDIFF", "DATE_ADD", "ADD_MONTHS", "DECODE", 
            "NVL", "NVL2", "ISNULL", "CEIL", "FLOOR", "LOG", "EXP", "PARTITION", "OVER", "AS", "RETURN", "RETURNS",
            "RAND", "GROUP_CONCAT", "BINARY", "UUID", "MODE"
        };

        private static readonly HashSet<string> SettablePragmas = new HashSet<string>(StringComparer.Ordinal)
        {
            "PAGE_SIZE", "SCHEMA_VERSION", "USER_VERSION", "APPLICATION_ID", "ENCODING", "JOURNAL_MODE"
        };

        private static readonly HashSet<string> ReadOnlyPragmas = new HashSet<string>(StringComparer.Ordinal)
        {
            "TABLE_INFO", "TABLE_XINFO", "TABLE_LIST", "INDEX_LIST", "INDEX_INFO", "INDEX_XINFO",
            "FOREIGN_KEY_LIST", "FOREIGN_KEY_CHECK", "DATABASE_LIST", "COLLATION_LIST", "FUNCTION_LIST",
            "MODULE_LIST", "PRAGMA_LIST", "COMPILE_OPTIONS", "INTEGRITY_CHECK", "QUICK_CHECK",
            "PAGE_COUNT", "PAGE_SIZE", "FREELIST_COUNT", "DATA_VERSION", "SCHEMA_VERSION",
            "USER_VERSION", "APPLICATION_ID", "ENCODING", "JOURNAL_MODE"
        };

        /// <summary>
        /// Classifies an editor script. <paramref name="routineLookup"/> returns the known
        /// object kind for a routine invoked by name, letting calls be proven safe when the
        /// routine is known to be a function.
        /// </summary>
        public static RiskVerdict Classify(string script, string dialectId,
            Func<IReadOnlyList<string>, ObjectKind?> routineLookup = null)
        {
            // One StatementRisk per emitted piece, in script order. A null or blank script yields
            // no pieces and therefore an empty Statements list.
            var result = new List<StatementRisk>();
            foreach (var piece in TokenizeScript(script ?? string.Empty, dialectId))
                result.Add(ClassifyStatement(piece, dialectId, routineLookup));
            return new RiskVerdict { Statements = result };
        }

        /// <summary>
        /// Splits a script into significant tokens (keywords, identifiers, punctuation),
        /// separated into per-statement pieces by top-level semicolons and batch separator
        /// lines. Comments and string literals are dropped; a statement with an unterminated
        /// literal/comment or unbalanced parentheses is marked malformed so it fails safe.
        /// </summary>
        private static List<RawStatement> TokenizeScript(string text, string dialectId)
        {
            var pieces = new List<RawStatement>();
            var current = new RawStatement();
            int statementStart = 0;
            int i = 0;
            int depth = 0;
            bool sawUnterminated = false;

            // True for every dialect except the four listed. Only these dialects treat a GO line
            // as a batch separator and [..] as a quoted identifier.
            bool metaSqlSingle = dialectId != DialectIds.PostgreSql &&
                                 dialectId != DialectIds.MySql &&
                                 dialectId != DialectIds.Oracle &&
                                 dialectId != DialectIds.MariaDb;
            // In these dialects '#' starts a line comment and a backslash escapes the next
            // character inside '...' and "..." literals.
            bool mySql = dialectId == DialectIds.MySql || dialectId == DialectIds.MariaDb;

            // Closes the current piece at offset upTo. It records the malformed state and the
            // trimmed source text, then resets depth and the unterminated flag, so a fault in one
            // statement is not carried into the next.
            void EmitStatement(int upTo)
            {
                // An unterminated literal or comment, or an unmatched '(' or ')', makes the whole
                // piece malformed. ClassifyStatement then rejects it without looking at its
                // tokens.
                current.IsMalformed = sawUnterminated || depth != 0;
                current.Sql = text.Substring(statementStart, Math.Max(0, upTo - statementStart)).Trim();
                // Empty pieces are dropped, for example between ";;" or after a trailing
                // semicolon. A malformed piece is kept even when it has no tokens, so the failure
                // still shows.
                if (current.Tokens.Count > 0 || current.IsMalformed)
                    pieces.Add(current);
                current = new RawStatement();
                depth = 0;
                sawUnterminated = false;
            }

            bool startOfLine = true;
            while (i < text.Length)
            {
                char c = text[i];
                // Newlines are handled before other whitespace so that startOfLine marks the first
                // non-blank character of each line. The separator checks below depend on this.
                if (c == '\n') { startOfLine = true; i++; continue; }
                if (char.IsWhiteSpace(c)) { i++; continue; }

                bool lineStart = startOfLine;
                startOfLine = false;

                // A batch separator line ("GO [count]", or a lone "/" in Oracle) ends the statement.
                if (lineStart)
                {
                    // The GO check needs the whole word, so GOTO is not a separator. Whatever
                    // follows on the line must be blanks or digits, so "GO 5" splits but "GO x" is
                    // read as ordinary tokens.
                    if ((metaSqlSingle && StartsWithKeyword(text, i, "GO")) ||
                        (dialectId == DialectIds.Oracle && c == '/' && IsRestOfLineBlank(text, i + 1)))
                    {
                        int nl = text.IndexOf('\n', i);
                        int lineEnd = nl < 0 ? text.Length : nl;
                        // The offset skips the separator itself: one character for '/' and two for
                        // GO. For the Oracle '/' case this check always passes, because
                        // IsRestOfLineBlank has already confirmed the line.
                        if (IsBlankOrDigits(text, i + (c == '/' ? 1 : 2), lineEnd))
                        {
                            EmitStatement(i);
                            // The separator line is part of neither statement. The previous piece
                            // ends before it, and the next piece's text starts at its newline.
                            statementStart = lineEnd;
                            i = lineEnd;
                            continue;
                        }
                    }
                }

                // LineEnd returns the index of the newline, not the index after it. The loop
                // therefore processes that newline and sets startOfLine, so a GO on the line after
                // a comment is still recognised.
                if (c == '-' && i + 1 < text.Length && text[i + 1] == '-') { i = LineEnd(text, i); }
                else if (c == '#' && mySql) { i = LineEnd(text, i); }
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if (end < 0) { sawUnterminated = true; i = text.Length; } else i = end + 2;
                }
                else if (c == '\'') { i = ReadString(text, i, '\'', ref sawUnterminated, mySql); }
                else if (c == '"') { i = ReadString(text, i, '"', ref sawUnterminated, mySql); }
                else if (c == '`') { i = ReadString(text, i, '`', ref sawUnterminated, false); }
                else if (c == '[' && metaSqlSingle)
                {
                    int close = text.IndexOf(']', i + 1);
                    if (close < 0) { sawUnterminated = true; i = text.Length; } else i = close + 1;
                }
                else
                {
                    // Skips a dollar-quoted body such as $body$ ... $body$, where the tag may be
                    // empty ($$). A '$' not followed by a tag and a closing '$', as in $1, falls
                    // through and becomes a punctuation token followed by a number token.
                    if (c == '$' && dialectId == DialectIds.PostgreSql)
                    {
                        int j = i + 1;
                        while (j < text.Length && (char.IsLetterOrDigit(text[j]) || text[j] == '_')) j++;
                        if (j < text.Length && text[j] == '$')
                        {
                            string tag = text.Substring(i, j - i + 1);
                            int close = text.IndexOf(tag, j + 1, StringComparison.Ordinal);
                            if (close < 0) { sawUnterminated = true; i = text.Length; } else i = close + tag.Length;
                            // Pushes a '$' placeholder token so that a statement holding only a
                            // quoted body is not treated as empty and dropped. UpperText is null,
                            // so the word checks never match it.
                            current.Tokens.Add(new Token { Text = "$", UpperText = null, Symbol = '$', Start = i, End = i });
                            continue;
                        }
                    }
                    if (c == ';')
                    {
                        // A semicolon only ends a statement at parenthesis depth zero. A ';'
                        // inside (...) stays within the current piece.
                        if (depth == 0)
                        {
                            EmitStatement(i);
                            statementStart = i + 1;
                            i++;
                        }
                        else
                            i++;
                    }
                    else if (c == '(')
                    {
                        depth++;
                        current.Tokens.Add(new Token { Text = "(", Symbol = '(', Start = i, End = i + 1 });
                        i++;
                    }
                    else if (c == ')')
                    {
                        depth--;
                        // A ')' with no matching '(' marks the piece malformed. Depth is reset to
                        // zero so that it does not stay negative for the rest of the piece.
                        if (depth < 0)
                        {
                            sawUnterminated = true;
                            depth = 0;
                        }
                        current.Tokens.Add(new Token { Text = ")", Symbol = ')', Start = i, End = i + 1 });
                        i++;
                    }
                    else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#') // '#' = SQL Server temp-table name prefix (#tbl / ##tbl)
                    {
                        int start = i;
                        i++;
                        while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '$' || text[i] == '@' || text[i] == '#')) i++;
                        string word = text.Substring(start, i - start);
                        // A word reached through a '.' qualifier (e.g. dbo.report) names an object,
                        // not a keyword; the word before the dot is its qualifier.
                        bool afterDot = current.Tokens.Count > 0 && current.Tokens[current.Tokens.Count - 1].Symbol == '.';
                        if (afterDot && current.Tokens.Count >= 2)
                            current.Tokens[current.Tokens.Count - 2].IsQualifier = true;
                        // Only word tokens get a non-null UpperText. The classifiers rely on this
                        // to tell words apart from punctuation, numbers and the '$' placeholder.
                        current.Tokens.Add(new Token { Text = word, UpperText = word.ToUpperInvariant(), IsAfterDot = afterDot, Start = start, End = i });
                    }
                    else if (char.IsDigit(c))
                    {
                        int start = i;
                        while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '.')) i++;
                        current.Tokens.Add(new Token { Text = text.Substring(start, i - start), UpperText = null, Symbol = '0', Start = start, End = i });
                    }
                    else
                    {
                        current.Tokens.Add(new Token { Text = c.ToString(), Symbol = c, Start = i, End = i + 1 });
                        i++;
                    }
                }
            }
            // Flushes the text after the last separator. An unterminated literal or comment that
            // ran to the end of the text is reported here.
            EmitStatement(text.Length);
            return pieces;
        }

        /// <summary>
        /// True when <paramref name="keyword"/> starts at <paramref name="pos"/> (ignoring case)
        /// and is not followed by another identifier character.
        /// </summary>
        private static bool StartsWithKeyword(string text, int pos, string keyword)
        {
            // The comparison is ordinal and ignores case, so "go" and "Go" match too.
            if (string.Compare(text, pos, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            int end = pos + keyword.Length;
            // Only letters, digits and '_' count as word characters here. "GO;" matches, but
            // "GO_X" does not.
            return end >= text.Length || (!char.IsLetterOrDigit(text[end]) && text[end] != '_');
        }

        private static bool IsRestOfLineBlank(string text, int pos)
        {
            for (int i = pos; i < text.Length && text[i] != '\n'; i++)
            {
                if (!char.IsWhiteSpace(text[i]))
                    return false;
            }
            return true;
        }

        private static bool IsBlankOrDigits(string text, int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                if (!char.IsWhiteSpace(text[i]) && !char.IsDigit(text[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Skips a quoted literal starting at <paramref name="pos"/>, honouring doubled quotes
        /// and backslash escapes. On an unterminated literal, flags failure and skips to the end.
        /// </summary>
        private static int ReadString(string text, int pos, char quote, ref bool sawUnterminated, bool backslash)
        {
            int i = pos + 1;
            while (i < text.Length)
            {
                // The backslash check comes first, so \' never closes the literal. The escaped
                // character is skipped without being inspected.
                if (backslash && text[i] == '\\') { i += 2; continue; }
                if (text[i] == quote)
                {
                    // A doubled quote is kept inside the literal. For example, in 'it''s' the scan
                    // passes the '' pair and returns the index after the final quote.
                    if (i + 1 < text.Length && text[i + 1] == quote) { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            // Reaching the end without a closing quote sets the caller's flag and returns
            // text.Length. This ends tokenizing, and the piece is marked malformed.
            sawUnterminated = true;
            return text.Length;
        }

        private static int LineEnd(string text, int pos)
        {
            int nl = text.IndexOf('\n', pos);
            return nl < 0 ? text.Length : nl;
        }

        private static StatementRisk ClassifyStatement(RawStatement stmt, string dialectId,
            Func<IReadOnlyList<string>, ObjectKind?> routineLookup)
        {
            var risk = new StatementRisk { Text = stmt.Sql, Verb = string.Empty };
            if (stmt.IsMalformed)
                return Risk(risk, "malformed statement (unterminated string/comment/construct)");

            var toks = stmt.Tokens;
            int i = 0;
            while (i < toks.Count && toks[i].Symbol == '(') i++;
            if (i >= toks.Count || toks[i].UpperText == null) return Risk(risk, "unclassified statement");

            string verb = toks[i].UpperText;
            risk.Verb = verb;

            switch (verb)
            {
                case "SELECT":
                case "VALUES":
                case "WITH":
                    return ClassifySelectLike(risk, toks, i, dialectId, routineLookup);
                case "TABLE":
                    // The count includes any leading parentheses and demands exactly one token
                    // after TABLE, with nothing after it. TABLE t passes; TABLE s.t (four tokens)
                    // or TABLE t LIMIT 1 is rejected.
                    if (toks.Count != i + 2)
                        return Risk(risk, "statement shape not proven read-only");
                    return ReadOnly(risk, "read-only TABLE query");
                case "SHOW":
                case "DESCRIBE":
                case "DESC":
                    return ReadOnly(risk, "read-only verb");
                case "EXPLAIN":
                    return ClassifyExplain(risk, toks, i, dialectId, routineLookup);
                case "PRAGMA":
                    return ClassifyPragma(risk, toks, i);
                default:
                    // Every other leading word is rejected. ExplainVerb only picks the wording of
                    // the reason; for example, UPDATE gives "modifies data".
                    return Risk(risk, ExplainVerb(verb));
            }
        }

        /// <summary>
        /// Scans a SELECT-like statement (SELECT / VALUES / WITH) token by token: it rejects the
        /// query when a data-modifying keyword, a row-locking clause or a state-changing function
        /// appears, or when a routine call cannot be proven read-only.
        /// </summary>
        private static StatementRisk ClassifySelectLike(StatementRisk risk, List<Token> toks, int start, string dialectId, Func<IReadOnlyList<string>, ObjectKind?> routineLookup)
        {
            // The scan starts at the verb and covers every later token, including those inside
            // subqueries and CTE bodies. A write nested at any depth therefore rejects the whole
            // statement.
            for (int i = start; i < toks.Count; i++)
            {
                var tok = toks[i];
                if (tok.UpperText == null) continue;

                // A word after a dot or after AS is a column, member or alias name, so SELECT
                // t.delete or SELECT x AS update are not treated as writes.
                bool isMemberOrAlias = tok.IsAfterDot || (i > 0 && toks[i - 1].UpperText == "AS");
                if (MutatingWords.Contains(tok.UpperText) && !ContextualWriteWords.Contains(tok.UpperText) && !isMemberOrAlias)
                    return Risk(risk, ExplainWrite(tok.UpperText));

                // This test runs at FOR, before the following UPDATE token is reached. So SELECT
                // ... FOR UPDATE is reported as a FOR UPDATE locking clause rather than as an
                // UPDATE construct.
                if (tok.UpperText == "FOR" && i + 1 < toks.Count)
                {
                    string next = toks[i + 1].UpperText;
                    if (next == "SHARE" || next == "NO" || next == "KEY" || next == "UPDATE")
                        return Risk(risk, "takes row locks through FOR " + next + " clause");
                }
                if (tok.UpperText == "SKIP" && i + 1 < toks.Count && toks[i + 1].UpperText == "LOCKED")
                    return Risk(risk, "takes row locks through SKIP LOCKED");
                if (tok.UpperText == "LOCKING" && i + 2 < toks.Count && toks[i + 1].UpperText == "ROW" && toks[i + 2].UpperText == "FOR")
                    return Risk(risk, "takes row locks through a LOCKING ROW FOR modifier");
                // LOCK itself is a contextual word and passes the first check, so LOCK IN SHARE
                // MODE is caught here by its SHARE MODE tail.
                if (tok.UpperText == "SHARE" && i + 1 < toks.Count && toks[i + 1].UpperText == "MODE")
                    return Risk(risk, "takes row locks through LOCK IN SHARE MODE");

                if (stateChangingFunctions.Contains(tok.UpperText) || ForbiddenPrefixes.Any(p => tok.UpperText.StartsWith(p, StringComparison.Ordinal)))
                    return Risk(risk, "statement calls " + tok.Text + ", which changes server state");

                // A word followed by '(' counts as a call unless it is in wordsBeforeFunction or
                // IsGroupingParen shows the parenthesis is a CTE body or a column list.
                if (i + 1 < toks.Count && toks[i + 1].Symbol == '(' && !wordsBeforeFunction.Contains(tok.UpperText) && !IsGroupingParen(toks, i))
                {
                    string result = CheckRoutineCall(toks, i, dialectId, routineLookup);
                    if (result != null) return Risk(risk, result);
                }
            }

            // Read-only is reached only when no token triggered any of the rejections above.
            return ReadOnly(risk, "read-only query");
        }

        /// <summary>
        /// True when the parenthesis after the word at <paramref name="i"/> is not a call: a CTE
        /// body after AS, or a CTE column list such as <c>WITH cte (a, b) AS (...)</c>.
        /// </summary>
        private static bool IsGroupingParen(List<Token> toks, int i)
        {
            // A word directly after AS, such as an alias followed by a column list, is never
            // treated as a call.
            if (i > 0 && toks[i - 1].UpperText == "AS")
                return true;

            int depth = 0;
            int j = i + 1;
            // Walks to the ')' that matches the '(' after the word. If none is found, j ends at
            // toks.Count, the AS test fails and the result is false.
            for (; j < toks.Count; j++)
            {
                if (toks[j].Symbol == '(') depth++;
                else if (toks[j].Symbol == ')')
                {
                    depth--;
                    if (depth == 0) break;
                }
            }
            // Accepts the column-list form only after WITH or RECURSIVE, at the start of the token
            // list, or after a comma when AS is followed by '('. So WITH c (a, b) AS (...) and ,
            // c2 (x) AS (...) are groupings, but SELECT f(x) AS y is a call.
            if (j + 1 < toks.Count && toks[j + 1].UpperText == "AS")
            {
                Token previous = i > 0 ? toks[i - 1] : null;
                return previous == null || previous.UpperText == "WITH" || previous.UpperText == "RECURSIVE" ||
                       (previous.Symbol == ',' && j + 2 < toks.Count && toks[j + 2].Symbol == '(');
            }
            return false;
        }

        /// <summary>
        /// Decides whether the call whose name ends at <paramref name="i"/> is provably safe.
        /// Returns the rejection reason, or <c>null</c> when it is safe: an unqualified built-in
        /// function, a built-in function qualified by a system schema, or (in dialects whose
        /// functions cannot write) a routine known to be a function.
        /// </summary>
        private static string CheckRoutineCall(List<Token> toks, int i, string dialectId, Func<IReadOnlyList<string>, ObjectKind?> routineLookup)
        {
            Token tok = toks[i];
            // An unqualified built-in is accepted at once; a qualified one only when its qualifier
            // is a system schema. For example, SUM(x) and sys.SUM(x) pass, but app.SUM(x) goes to
            // the lookup.
            if (builtInFunctions.Contains(tok.UpperText) && !IsQualified(toks, i))
                return null;
            if (builtInFunctions.Contains(tok.UpperText) && IsSystemQualified(toks, i))
                return null;

            var name = new List<string>();
            int start = i;
            // Walks back over word-dot pairs to collect the full name. For db.dbo.fn( the list
            // becomes [db, dbo, fn], keeping the source casing from Text.
            while (start >= 2 && toks[start - 1].Symbol == '.' && toks[start - 2].UpperText != null)
                start -= 2;
            for (int k = start; k <= i; k += 2)
                name.Add(toks[k].Text);

            ObjectKind? kind = null;
            // A missing lookup, or one that throws, leaves the kind unknown. The call is then
            // rejected unless it was already accepted as a built-in.
            try
            {
                if (routineLookup != null)
                    kind = routineLookup(name);
            }
            catch (Exception)
            {
                kind = null;
            }

            // A routine the lookup reports as a function or table function is accepted only
            // outside the four listed dialects. In those four, every non-built-in call is rejected
            // whatever its kind.
            bool sideEffectFreeFunctions = dialectId != DialectIds.PostgreSql &&
                                           dialectId != DialectIds.MySql &&
                                           dialectId != DialectIds.Oracle &&
                                           dialectId != DialectIds.MariaDb;
            if (sideEffectFreeFunctions && kind == ObjectKind.Function)
                return null;
            if (sideEffectFreeFunctions && kind == ObjectKind.TableFunction)
                return null;

            return "call to " + string.Join(".", name) + " is not proven read-only";
        }

        private static bool IsQualified(List<Token> toks, int i)
        {
            // Only a dot directly before the name counts. The i >= 2 test keeps a qualifier word
            // in front of that dot.
            return i >= 2 && toks[i - 1].Symbol == '.';
        }

        private static bool IsSystemQualified(List<Token> toks, int i)
        {
            if (i < 2 || toks[i - 1].Symbol != '.')
                return false;
            string schema = toks[i - 2].UpperText;
            // UpperText is null for non-words, so a dot preceded by punctuation never matches a
            // schema here.
            return schema == "SYS" || schema == "DBO" || schema == "PG_CATALOG" || schema == "INFORMATION_SCHEMA" || schema == "SYSFUN";
        }

        /// <summary>
        /// EXPLAIN only plans a statement unless it is asked to run it (ANALYZE) or to store the
        /// plan; a planned SELECT-like statement is still scanned for locking or state-changing calls.
        /// </summary>
        private static StatementRisk ClassifyExplain(StatementRisk risk, List<Token> toks, int start, string dialectId, Func<IReadOnlyList<string>, ObjectKind?> routineLookup)
        {
            // Only the option words before the inner verb are checked, so EXPLAIN ANALYZE SELECT
            // or EXPLAIN (ANALYZE) SELECT is rejected. An ANALYZE inside the explained statement
            // itself is left to the inner scan.
            for (int k = start + 1; k < toks.Count; k++)
            {
                string word = toks[k].UpperText;
                if (word == "SELECT" || word == "WITH" || word == "INSERT" || word == "UPDATE" || word == "DELETE" || word == "VALUES")
                    break;
                if (word == "ANALYZE" || word == "ANALYSE")
                    return Risk(risk, "EXPLAIN ANALYZE executes the statement");
                if (word == "PLAN")
                    return Risk(risk, "EXPLAIN PLAN writes the plan to a table");
            }

            int i = start + 1;
            // Advances over option words until it reaches one of the listed verbs or the first
            // non-word token. Leading parentheses are then skipped in the same way as in
            // ClassifyStatement.
            while (i < toks.Count && toks[i].UpperText != null &&
                   toks[i].UpperText != "SELECT" && toks[i].UpperText != "WITH" && toks[i].UpperText != "INSERT" &&
                   toks[i].UpperText != "UPDATE" && toks[i].UpperText != "DELETE" && toks[i].UpperText != "VALUES")
                i++;
            while (i < toks.Count && toks[i].Symbol == '(')
                i++;

            if (i >= toks.Count || toks[i].UpperText == null)
                return ReadOnly(risk, "read-only EXPLAIN");

            string verb = toks[i].UpperText;
            // Only SELECT, WITH and VALUES get the full inner scan. Any other word reached here is
            // accepted, because the first loop already ruled out ANALYZE and PLAN.
            if (verb == "SELECT" || verb == "WITH" || verb == "VALUES")
            {
                // The inner scan works on a fresh StatementRisk, so the outer one is set only
                // once, with the inner reason when that scan rejects.
                StatementRisk inner = ClassifySelectLike(new StatementRisk { Text = risk.Text, Verb = "EXPLAIN" }, toks, i, dialectId, routineLookup);
                if (!inner.IsReadOnly)
                    return Risk(risk, inner.Reason);
                return ReadOnly(risk, "read-only EXPLAIN");
            }
            return ReadOnly(risk, "EXPLAIN without ANALYZE does not run the statement");
        }

        private static StatementRisk ClassifyPragma(StatementRisk risk, List<Token> toks, int i)
        {
            if (i + 1 >= toks.Count || toks[i + 1].UpperText == null)
                return Risk(risk, "PRAGMA not proven read-only");

            if (toks.Any(t => t.Symbol == '='))
                return Risk(risk, "PRAGMA assignment changes a setting");

            string pragmaName = toks[i + 1].IsAfterDot || toks[i + 1].IsQualifier
                ? (i + 3 < toks.Count ? toks[i + 3].UpperText : null)
                : toks[i + 1].UpperText;
            int nameIndex = toks[i + 1].IsAfterDot || toks[i + 1].IsQualifier ? i + 3 : i + 1;
            if (pragmaName != null && SettablePragmas.Contains(pragmaName) && nameIndex + 1 < toks.Count && toks[nameIndex + 1].Symbol == '(')
                return Risk(risk, "PRAGMA assignment changes a setting");
            if (pragmaName != null && ReadOnlyPragmas.Contains(pragmaName))
                return ReadOnly(risk, "SQLite read-only pragma verified");

            return Risk(risk, "PRAGMA not proven read-only");
        }

        #region Result helpers
        /// <summary>
        /// ReadOnly and Risk change the StatementRisk they are given and return that same instance,
        /// so each path can end in a single return.
        /// </summary>
        private static StatementRisk ReadOnly(StatementRisk risk, string reason)
        {
            risk.IsReadOnly = true;
            risk.Reason = reason;
            return risk;
        }

        private static StatementRisk Risk(StatementRisk risk, string reason)
        {
            risk.IsReadOnly = false;
            risk.Reason = reason;
            return risk;
        }

        private static string ExplainVerb(string verb)
        {
            switch (verb)
            {
                case "INSERT": return "inserts data";
                case "UPDATE": return "modifies data";
                case "DELETE": return "deletes data";
                case "MERGE":
                case "UPSERT": return "merges data";
                case "TRUNCATE": return "clears all data";
                case "DROP": return "drops objects";
                case "ALTER": return "changes the schema";
                case "CREATE": return "creates objects";
                case "CALL": return "calls a procedure";
                case "EXEC":
                case "EXECUTE": return "calls a routine";
                case "DO": return "runs an anonymous code block";
                case "BEGIN": return "starts a transaction or block";
                case "DECLARE":
                case "SET": return "changes session or variable state";
                case "USE": return "switches the current database";
                case "GRANT":
                case "REVOKE":
                case "DENY": return "changes permissions";
                case "COMMIT":
                case "ROLLBACK":
                case "SAVEPOINT": return "controls a transaction";
                // Verbs not listed get a generic reason built from the verb, such as "performs FOO
                // operation".
                default: return "performs " + verb + " operation";
            }
        }

        private static string ExplainWrite(string keyword)
        {
            switch (keyword)
            {
                case "INTO": return "writes query results with SELECT ... INTO";
                case "EXEC":
                case "CALL":
                case "EXECUTE": return "calls a routine";
                case "UPDATE":
                case "INSERT":
                case "DELETE":
                case "MERGE": return "contains a data-modifying " + keyword + " construct";
                case "LOCK":
                case "NOWAIT":
                case "XLOCK":
                case "UPDLOCK":
                case "TABLOCK":
                case "PAGLOCK":
                case "ROWLOCK":
                case "HOLDLOCK":
                case "TABLOCKX": return "takes locks through " + keyword + " clause";
                case "SETVAL":
                case "NEXTVAL": return "advances or resets a sequence";
                // Any other keyword that reaches this point, such as RETURNING, INTO-less CREATE
                // or TRUNCATE, gets the generic wording.
                default: return "contains " + keyword + ", which may modify data";
            }
        }
        #endregion

        /// <summary>
        /// A token keeps its source Text and its Start and End character offsets. Words carry
        /// UpperText; punctuation carries its character in Symbol; numbers use Symbol '0'; a
        /// skipped dollar-quoted body leaves a single '$'.
        /// </summary>
        private sealed class Token
        {
            public string Text;
            public string UpperText;
            public char Symbol;
            public bool IsAfterDot;
            public bool IsQualifier;
            public int Start;
            public int End;
        }

        /// <summary>
        /// Sql holds the trimmed source between boundaries, comments and literals included. Tokens
        /// hold only the significant parts used for classification.
        /// </summary>
        private sealed class RawStatement
        {
            public string Sql;
            public bool IsMalformed;
            public List<Token> Tokens = new List<Token>();
        }
    }
}
