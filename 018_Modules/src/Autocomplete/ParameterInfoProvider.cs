using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using Completion;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    /// <summary>What the parameter hint shows: the routine's signature, its declared
    /// parameters and which of them the cursor is filling.</summary>
    public sealed class ParameterInfoResult
    {
        /// <summary>The full signature of the routine.</summary>
        public string Signature { get; set; }

        /// <summary>The routine name.</summary>
        public string Routine { get; set; }

        /// <summary>Each declared parameter as it is written in the signature.</summary>
        public IReadOnlyList<string> Parameters { get; set; } = new string[0];

        /// <summary>Zero-based index of the active parameter, or -1 when there is none.</summary>
        public int Index { get; set; }
    }

    /// <summary>Finds the routine whose argument list the caret sits in and reports the
    /// active parameter. The innermost open call that names a known routine wins; without
    /// an open call, a routine named after a call keyword is used.</summary>
    public static class ParameterInfoProvider
    {
        /// <summary>The signature hint for the cursor position of the request.</summary>
        public static ParameterInfoResult Get(CompletionRequest request)
        {
            if (request == null || request.Text == null || request.Snapshot == null) return null;

            var text = request.Text;
            // The caret is clamped to [0, text.Length] so tokenizing never runs past the text.
            var caret = Math.Max(0, Math.Min(request.Caret, text.Length));
            var dialect = request.Dialect ?? StringTable.GetString740();
            var statementStart = CompletionHelper.GetStatementStart(request.Analysis, text, caret);
            var statement = Tokenizer.Tokenize(text, statementStart, caret, dialect);

            // When tokenizing fails, no hint is shown.
            if (statement.Error.Length > 0) return null;

            // Comments are dropped so a comment between a name, a dot and a parenthesis does not
            // break the name lookup or the comma counts.
            var windowTokens = statement.Tokens.Where(token => token.Kind != TokenKind.Comment).ToList();

            //! The innermost unclosed parenthesis is the call the cursor is filling.
            var stack = new System.Collections.Generic.List<KeyValuePair<int, int>>();
            for (var i = 0; i < windowTokens.Count; i++)
            {
                if (windowTokens[i].MatchesPunct('('))
                    stack.Add(new KeyValuePair<int, int>(i, 0));
                else if (windowTokens[i].MatchesPunct(')'))
                {
                    // An unmatched ')' is ignored rather than popping from an empty stack, so
                    // stray closers earlier in the statement do not throw.
                    if (stack.Count > 0) stack.RemoveAt(stack.Count - 1);
                }
                else if (windowTokens[i].MatchesPunct(',') && stack.Count > 0)
                    stack[stack.Count - 1] = new KeyValuePair<int, int>(stack[stack.Count - 1].Key, stack[stack.Count - 1].Value + 1);
            }

            var snapshot = SchemaIndex.ForSnapshot(request.Snapshot);

            // Innermost first: if the nearest '(' only groups an expression or names no known
            // routine, the enclosing call is tried next.
            for (var i = stack.Count - 1; i >= 0; i--)
            {
                var name = QualifiedNameBefore(windowTokens, stack[i].Key);
                if (name.Count == 0) continue;
                var routine = ResolveRoutine(snapshot, name, request.DefaultSchema ?? DialectTraits.DefaultSchemaOf(dialect));
                if (routine == null) continue;
                return ToResult(routine, stack[i].Value);
            }

            // An open parenthesis that resolves to no routine means no hint. The keyword fallback
            // applies only when every parenthesis is closed.
            if (stack.Count > 0) return null;

            //! No open call: look back in the statement for a keyword that names a routine
            //! without parentheses.
            var keywordIndex = -1;
            for (var i = windowTokens.Count - 1; i >= 0; i--)
            {
                if (windowTokens[i].MatchesPunct(';')) break;
                if (windowTokens[i].MatchesWord(StringTable.wW())
                        || windowTokens[i].MatchesWord(StringTable.ww())
                        || windowTokens[i].MatchesWord(StringTable.xp())) { keywordIndex = i; break; }
            }
            if (keywordIndex < 0) return null;

            var chain = new System.Collections.Generic.List<string>();
            var nameEnd = keywordIndex + 1;
            for (; nameEnd < windowTokens.Count && (windowTokens[nameEnd].Kind == TokenKind.Identifier || windowTokens[nameEnd].Kind == TokenKind.Quoted || windowTokens[nameEnd].MatchesPunct('.')); nameEnd++)
                if (windowTokens[nameEnd].Kind != TokenKind.Punct) chain.Add(CompletionHelper.Unquote(windowTokens[nameEnd].Text));
            if (chain.Count == 0) return null;

            var routineInCall = ResolveRoutine(snapshot, chain, request.DefaultSchema ?? DialectTraits.DefaultSchemaOf(dialect));
            if (routineInCall == null) return null;

            //! Count the top-level commas after the name to know which parameter is active.
            var level = 0;
            var active = 0;
            int lastComma = -1;
            for (var i = nameEnd; i < windowTokens.Count; i++)
            {
                // Clamping at zero keeps a stray ')' from pushing the level negative and hiding
                // later top-level commas.
                if (windowTokens[i].MatchesPunct('(')) level++;
                else if (windowTokens[i].MatchesPunct(')')) level = Math.Max(0, level - 1);
                else if (level == 0 && windowTokens[i].MatchesPunct(','))
                {
                    active++;
                    lastComma = i;
                }
            }

            //! The text after the last comma may already name the parameter it fills.
            var namedArgument = -1;
            var afterComma = lastComma >= nameEnd ? lastComma + 1 : nameEnd;
            // A variable counts as a parameter name only when another token follows it. For
            // example, in `x, @b = ` the hint moves to @b's declared position, whatever its
            // position in the call.
            if (afterComma + 1 < windowTokens.Count && windowTokens[afterComma].Kind == TokenKind.Variable)
                namedArgument = RoutineParameters.Declared(routineInCall).FindIndex(parameter => string.Equals(parameter.Name, windowTokens[afterComma].Text, StringComparison.OrdinalIgnoreCase));

            return ToResult(routineInCall, namedArgument >= 0 ? namedArgument : active);
        }

        /// <summary>Resolves the routine named by the chain, preferring the default
        /// schema when several routines match.</summary>
        private static DbRoutine ResolveRoutine(SchemaIndex snapshot, System.Collections.Generic.List<string> chain, string defaultSchema)
        {
            // The last part is the routine and the one before it is the schema. Any earlier
            // qualifiers are ignored. The chain must not be empty, which callers check first.
            var name = chain[chain.Count - 1];
            var schema = chain.Count >= 2 ? chain[chain.Count - 2] : null;

            var candidates = snapshot.Routines.Where(routine => string.Equals(routine.Name, name, StringComparison.OrdinalIgnoreCase)
                && (schema == null || string.Equals(routine.Schema, schema, StringComparison.OrdinalIgnoreCase))).ToList();
            // The default schema only breaks ties. Otherwise the first match in snapshot order
            // wins.
            if (candidates.Count > 1 && defaultSchema != null)
            {
                var preferred = candidates.Where(routine => string.Equals(routine.Schema, defaultSchema, StringComparison.OrdinalIgnoreCase)).ToList();
                if (preferred.Count > 0) return preferred[0];
            }
            return candidates.FirstOrDefault();
        }

        /// <summary>The dotted name written just before the parenthesis at
        /// <paramref name="openIndex"/>.</summary>
        private static System.Collections.Generic.List<string> QualifiedNameBefore(System.Collections.Generic.List<SqlToken> tokens, int openIndex)
        {
            var name = new System.Collections.Generic.List<string>();
            // Walks back in steps of two as name, dot, name. For example, `a.b(` gives ["a", "b"].
            // It stops at the first name not preceded by a dot and another name.
            for (var i = openIndex - 1; i >= 0 && (tokens[i].Kind == TokenKind.Identifier || tokens[i].Kind == TokenKind.Quoted); i -= 2)
            {
                name.Insert(0, CompletionHelper.Unquote(tokens[i].Text));
                if (i - 1 < 0 || !tokens[i - 1].MatchesPunct('.')) break;
                if (i - 2 < 0 || (tokens[i - 2].Kind != TokenKind.Identifier && tokens[i - 2].Kind != TokenKind.Quoted)) break;
            }
            return name;
        }

        private static ParameterInfoResult ToResult(DbRoutine routine, int index)
        {
            var parameters = RoutineParameters.Declared(routine).Select(RoutineParameters.Text).ToList();
            return new ParameterInfoResult
            {
                Routine = routine.Name,
                Parameters = parameters,
                Index = index < parameters.Count ? index : -1,
                Signature = (string.IsNullOrEmpty(routine.Schema) ? routine.Name : routine.Schema + StringTable.Text146() + routine.Name) + StringTable.GetString824() + string.Join(StringTable.Text191(), parameters) + StringTable.Text244()
            };
        }
    }
}
