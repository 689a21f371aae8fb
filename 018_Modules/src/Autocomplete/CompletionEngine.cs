/*
 * Builds SQL autocomplete suggestions for a caret position in a script. Complete checks the
 * request and asks CompletionHelper for a context of replace range, prefix, context verb and
 * qualifier parts. When the caret sits right after a qualifier with nothing typed, it can
 * reanalyze a copy of the text with a string inserted at the caret. A private CompletionBuilder
 * then picks item producers by the context verb and funnels items through TryAdd, which matches
 * them against the prefix and drops duplicates. BuildResult marks recent items, sorts, caps the
 * list and reports counts; cancellation is checked between phases and on every 128th add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using App.Strings;
using Completion;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor.KeywordHelp;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    public static class CompletionEngine
    {
        public const string PlaceholderWord = "__cc__";

        /// <summary>
        /// Cap on snippet suggestions per request. It is applied with Take after sorting in
        /// AddSnippets, so no more than five snippets appear even when more shortcuts match the
        /// prefix.
        /// </summary>
        internal const int SnippetLimit = 5;

        /// <summary>
        /// Returns None for a null request or null text. Otherwise the replace range runs from the
        /// context's ReplaceStart up to the caret: with ReplaceStart 10 and caret 13, ReplaceLength
        /// is 3. Text after the caret is not replaced; its end is reported separately as WordEnd.
        /// </summary>
        public static CompletionResult Complete(CompletionRequest request)
        {
            if (request == null || request.Text == null) return CompletionResult.None;
            request.Cancellation.ThrowIfCancellationRequested();
            CompletionContext at = CompletionHelper.CreateContext(request);
            // The result shell is filled before any item work, so the early return on a context
            // reason still carries the replace range, prefix and context.
            CompletionResult result = new CompletionResult
            {
                ReplaceStart = at.ReplaceStart, ReplaceLength = request.Caret - at.ReplaceStart, WordEnd = at.WordEnd,
                Prefix = at.Prefix, Context = at.Context
            };
            // A context with a reason ends completion here with no items, and the builder never
            // runs.
            if (at.Reason != null) { result.Reason = at.Reason; return result; }

            // After a qualifier with no typed prefix, the text ends in a dangling qualifier. A
            // table string is inserted at the caret of a copy of the text and reanalyzed so the
            // analysis sees a complete token. Any exception, or a null result, keeps the original
            // analysis.
            if (at.QualifierParts.Count > 0 && at.Prefix.Length == 0 && request.Reanalyze != null)
            {
                IScriptAnalysis fresh = null;
                try { fresh = request.Reanalyze(request.Text.Insert(request.Caret, StringTable.GetString2521())); }
                catch (Exception) { fresh = null; }
                // Later steps read the analysis from the request that WithAnalysis returns, so the
                // builder works against the fresh analysis.
                if (fresh != null) request = request.WithAnalysis(fresh);
            }
            request.Cancellation.ThrowIfCancellationRequested();

            // DispatchByKeyword must run before BuildResult, because BuildResult reads the items,
            // widen flag, truncation flag and dropped count that dispatch fills in.
            CompletionBuilder engine = new CompletionBuilder(request, at);
            engine.DispatchByKeyword();
            request.Cancellation.ThrowIfCancellationRequested();
            return engine.BuildResult(result);
        }

        /// <summary>
        /// Internal pass-throughs let other code in the assembly build the same documents and
        /// signatures without reaching the private builder class.
        /// </summary>
        internal static ItemDocument BuildObjectDocument(DbObject o) { return CompletionBuilder.CreateObjectDocument(o); }
        internal static ItemDocument BuildRoutineDocument(DbRoutine r) { return CompletionBuilder.CreateRoutineDocument(r); }
        internal static string BuildRoutineSignature(DbRoutine r) { return CompletionBuilder.CreateRoutineSignature(r); }
        internal static ItemDocument BuildColumnDocument(string source, DbColumn c) { return CompletionBuilder.CreateColumnDocument(source, c); }

        /// <summary>
        /// Single-use builder for one request. It gathers candidate items in add order, tracks
        /// flags the caller needs (widen, truncation) and caches analysis lookups. It is created in
        /// Complete and discarded after BuildResult.
        /// </summary>
        private sealed class CompletionBuilder
        {
            private readonly CompletionRequest req;
            private readonly CompletionContext at;
            private readonly string dialect;
            private readonly SchemaIndex index;
            private readonly string defaultSchema;
            /// <summary>
            /// Items are kept in add order. ExpandStar appends here directly; every other producer
            /// goes through TryAdd.
            /// </summary>
            private readonly List<CompletionItem> items = new List<CompletionItem>();
            /// <summary>
            /// Holds ordinal keys built from kind, insert text and detail. The first item with a
            /// given key wins and later duplicates are rejected.
            /// </summary>
            private readonly HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            /// <summary>
            /// Set when candidates from schemas other than the default were hidden, or could be
            /// offered. BuildResult reports it as CanWiden, so the caller can ask again with a
            /// higher Widen.
            /// </summary>
            private bool widen;
            /// <summary>
            /// Set only by AddAllColumns when matching columns exceed the cap. BuildResult may also
            /// set the result flag on its own when it trims the sorted list.
            /// </summary>
            private bool truncated;
            /// <summary>
            /// Count of matching columns AddAllColumns skipped past its cap. It is added to
            /// TotalCount, so the total reflects what could have been listed.
            /// </summary>
            private int dropped;
            /// <summary>
            /// Counts TryAdd calls so the cancellation token is checked only on every 128th add,
            /// not on every item.
            /// </summary>
            private int tick;
            /// <summary>
            /// Lazy caches for ScriptSources and ScriptColumns; null means not computed yet.
            /// </summary>
            private IReadOnlyList<ScriptSource> sources;
            private IReadOnlyList<ScriptColumn> columns;
            /// <summary>
            /// Built on the first IsSystemObject call so repeated membership checks use a hash set.
            /// </summary>
            private HashSet<DbObject> systemSet;

            /// <summary>
            /// The dialect falls back to a fixed table string when the request names none. The
            /// default schema comes from the request first and is otherwise derived from the
            /// dialect and the schema index.
            /// </summary>
            public CompletionBuilder(CompletionRequest request, CompletionContext at)
            {
                req = request;
                this.at = at;
                dialect = request.Dialect ?? StringTable.GetString740();
                index = SchemaIndex.ForSnapshot(request.Snapshot);
                defaultSchema = request.DefaultSchema ?? ResolveDefaultSchema(request, dialect, index);
            }

            /// <summary>
            /// The dialect traits' default schema wins. For one specific dialect string, a database
            /// with exactly one schema uses that schema. Otherwise the result is null, and
            /// IsVisible then treats every object as visible.
            /// </summary>
            private static string ResolveDefaultSchema(CompletionRequest req, string dialect, SchemaIndex index)
            {
                string explicitDefault = DialectTraits.DefaultSchemaOf(dialect);
                if (explicitDefault != null) return explicitDefault;
                if (dialect == StringTable.GetString2127() && index.Schemas.Count == 1) return index.Schemas[0];
                return null;
            }

            private bool HasSchemas { get { return DialectTraits.HasSchemas(dialect); } }

            /// <summary>
            /// When the request has no options, each read creates a fresh default
            /// CompletionOptions, so defaults apply but nothing set on that instance persists.
            /// </summary>
            private CompletionOptions Options { get { return req.Options ?? new CompletionOptions(); } }

            /// <summary>
            /// Computed once on first use. An exception from the analysis is swallowed and cached
            /// as an empty array, so a failing analysis is not queried again.
            /// </summary>
            private IReadOnlyList<ScriptSource> ScriptSources
            {
                get
                {
                    if (sources == null)
                        try { sources = req.Analysis != null ? req.Analysis.SourcesVisibleAt(req.Caret) : new ScriptSource[0]; }
                        catch (Exception) { sources = new ScriptSource[0]; }
                    return sources;
                }
            }

            /// <summary>
            /// Same lazy, failure-tolerant caching as ScriptSources, but for the columns visible at
            /// the caret.
            /// </summary>
            private IReadOnlyList<ScriptColumn> ScriptColumns
            {
                get
                {
                    if (columns == null)
                        try { columns = req.Analysis != null ? req.Analysis.ColumnsVisibleAt(req.Caret) : new ScriptColumn[0]; }
                        catch (Exception) { columns = new ScriptColumn[0]; }
                    return columns;
                }
            }

            /// <summary>
            /// Compares the context verb against table strings and runs at most one branch; an
            /// unknown verb adds nothing here. The numeric argument is the group: after the
            /// negative-group items and Rank, BuildResult orders by group, so a lower group lists
            /// earlier. Snippets are tried after every branch.
            /// </summary>
            public void DispatchByKeyword()
            {
                string verb = at.Context;
                if (verb == StringTable.GetString2502())
                {
                    // The fixed SQL keyword list goes in at group 0. The request's own keyword
                    // list follows at group 2, but only once a prefix has been typed.
                    AddKeywordList(CompletionLists.SqlKeywords, 0);
                    AddKeywords(2);
                }
                else if (verb == StringTable.GetString2503()) AddSelectList();
                else if (verb == StringTable.LoadString636()) AddFromSources();
                else if (verb == StringTable.GetString2477()) AddClauseKeywords();
                else if (verb == StringTable.GetString2443()) AddOnConditions();
                else if (verb == StringTable.GetString2504()) AddExpression();
                else if (verb == StringTable.GetString2464())
                {
                    // Declared variables come first, then built-in functions, then clause
                    // keywords.
                    AddDeclarations(0, false);
                    AddFunctions(1);
                    AddKeywordList(CompletionLists.ClauseKeywords, 2);
                }
                else if (verb == StringTable.GetString2507()) AddColumnsOf(at.Columns, 0);
                else if (verb == StringTable.GetString2506()) AddUnqualifiedColumns();
                else if (verb == StringTable.GetString2509())
                {
                    // Offers procedures, schema-qualified per SchemaPrefix, followed by schema
                    // names so the user can qualify by hand.
                    AddRoutines(ObjectKinds.Procedures, 0, true);
                    AddSchemas(1);
                }
                else if (verb == StringTable.GetString2508())
                {
                    // Offers the called procedure's not-yet-named parameters first, then
                    // variables, then the join keyword list.
                    AddProcedureParameters(0);
                    AddDeclarations(1, false);
                    AddKeywordList(CompletionLists.JoinKeywords, 2);
                }
                else if (verb == StringTable.GetString2505()) AddDataTypes(0);
                else if (verb == StringTable.GetString2171()) AddVariables();
                else if (verb == StringTable.GetString2500()) AddTempTables(0);
                else if (verb == StringTable.GetString2499()) AddQualifiedMembers();
                else if (verb == StringTable.GetString2501()) ExpandStar();
                // Runs after every branch; AddSnippets itself restricts snippets to five of the
                // verbs.
                AddSnippets();
            }

            /// <summary>
            /// Offers snippet shortcuts only when snippets exist, a prefix is typed, the verb is
            /// one of five, no qualifier precedes the word, and the character before the replace
            /// range is not in a set taken from the string table.
            /// </summary>
            private void AddSnippets()
            {
                IReadOnlyList<SnippetHint> snippets = req.Snippets;
                if (snippets == null || snippets.Count == 0 || at.Prefix.Length == 0) return;
                string verb = at.Context;
                if (verb != StringTable.GetString2502() && verb != StringTable.GetString2503() && verb != StringTable.GetString2477()
                    && verb != StringTable.GetString2504() && verb != StringTable.GetString2464())
                    return;
                if (at.QualifierParts.Count > 0) return;
                // The bounds check keeps the ReplaceStart - 1 index inside the text before the
                // preceding character is read.
                if (at.ReplaceStart > 0 && at.ReplaceStart <= req.Text.Length && StringTable.GetString2311().IndexOf(req.Text[at.ReplaceStart - 1]) >= 0) return;
                string prefix = at.Prefix;
                // Sort order is: an exact shortcut match first, then shorter shortcuts, then
                // shortcut text, then snippet name. With prefix "se" and shortcuts "select", "sel"
                // and "se", the order is "se", "sel", "select". Only the first five are kept.
                IEnumerable<SnippetHint> matches = snippets
                    .Where(s => s != null && !string.IsNullOrEmpty(s.Shortcut) && s.Shortcut.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(s => string.Equals(s.Shortcut, prefix, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                    .ThenBy(s => s.Shortcut.Length)
                    .ThenBy(s => s.Shortcut, StringComparer.OrdinalIgnoreCase)
                    .ThenBy(s => s.Name, StringComparer.OrdinalIgnoreCase)
                    .Take(SnippetLimit);
                foreach (SnippetHint snippet in matches)
                {
                    // Group -1 places snippets ahead of every non-negative group. The shortcut is
                    // passed as the match text, so matching ignores the display name.
                    TryAdd(new CompletionItem
                    {
                        Text = snippet.Shortcut, InsertText = snippet.Shortcut, Kind = CompletionKind.Snippet, Group = -1, Detail = snippet.Name,
                        Key = StringTable.GetString2772() + snippet.Shortcut,
                        Documentation = string.IsNullOrWhiteSpace(snippet.Description) ? snippet.Name : snippet.Name + StringTable.LoadString689() + snippet.Description
                    }, snippet.Shortcut);
                }
            }

            /// <summary>
            /// Fills flags and counts, then handles an empty list. Next it marks recent items,
            /// sorts and caps. TotalCount is computed before the cap, so trimmed items still count
            /// toward it.
            /// </summary>
            public CompletionResult BuildResult(CompletionResult result)
            {
                result.CanWiden = widen;
                result.Truncated = truncated;
                result.TotalCount = items.Count + dropped;
                result.ScopeNames = CollectScopeNames();
                if (items.Count == 0)
                {
                    // With no items, the reason string depends on whether the context equals one
                    // particular table string; no items list is set.
                    result.Reason = at.Context == StringTable.GetString2454() ? StringTable.GetString2774() : StringTable.GetString2773();
                    return result;
                }
                if (req.Recent != null)
                {
                    foreach (CompletionItem item in items)
                    {
                        int rank;
                        // Items with a null Key are never marked recent; a lower rank from the
                        // recent store sorts earlier.
                        if (item.Key != null && req.Recent.TryGetRank(item.Key, out rank))
                        {
                            item.IsRecent = true;
                            item.RecentRank = rank;
                        }
                    }
                }
                // Negative groups (snippets, join suggestions, star expansion) come first. Next
                // come the matcher's Rank, then group, then recent items by recent rank, then
                // text, kind and insert text. So among items with equal Rank, a column in group 0
                // precedes a keyword in group 2.
                List<CompletionItem> sorted = items
                    .OrderBy(i => i.Group >= 0 ? 1 : 0)
                    .ThenBy(i => i.Rank)
                    .ThenBy(i => i.Group)
                    .ThenBy(i => i.IsRecent ? 0 : 1)
                    .ThenBy(i => i.RecentRank)
                    .ThenBy(i => i.Text, StringComparer.OrdinalIgnoreCase)
                    .ThenBy(i => i.Kind)
                    .ThenBy(i => i.InsertText, StringComparer.OrdinalIgnoreCase)
                    .ToList();
                // The cap never drops below one: MaxItems of 0 or a negative value still returns
                // the single top item.
                int max = Math.Max(1, Options.MaxItems);
                if (sorted.Count > max)
                {
                    sorted = sorted.Take(max).ToList();
                    result.Truncated = true;
                }
                result.Items = sorted;
                return result;
            }

            /// <summary>
            /// Returns false when the text does not match the prefix or the key is already taken.
            /// It returns true only when the item was appended; AddObject passes this result on.
            /// Tier and Rank both come from matchText when given, otherwise from the item text.
            /// </summary>
            private bool TryAdd(CompletionItem item, string matchText = null)
            {
                tick++;
                // A bitwise mask of 127 is zero on every 128th call, which limits token checks on
                // large schemas.
                if ((tick & 127) == 0) req.Cancellation.ThrowIfCancellationRequested();
                int tier = CompletionMatcher.Tier(matchText ?? item.Text, at.Prefix);
                if (tier == CompletionMatcher.NoMatch) return false;
                // The key joins kind, insert text and detail with a table separator. Two columns
                // of the same name from different sources differ in detail, so both stay.
                string key = item.Kind.ToString() + StringTable.GetString2775() + item.InsertText + StringTable.GetString2775() + item.Detail;
                if (!seen.Add(key)) return false;
                item.Tier = tier;
                item.Rank = CompletionMatcher.Rank(matchText ?? item.Text, at.Prefix);
                items.Add(item);
                return true;
            }

            /// <summary>
            /// Looks up keyword help by dialect and item text and returns the same item, changed in
            /// place. When help exists, it sets the summary, an availability warning for the
            /// snapshot's server version and compatibility level, and a lazy document factory that
            /// captures those values.
            /// </summary>
            private CompletionItem WithKeywordHelp(CompletionItem item)
            {
                HelpEntry help = KeywordHelpStore.Find(dialect, item.Text, null);
                if (help == null) return item;
                item.Documentation = help.Summary;
                string serverVersion = req.Snapshot == null ? null : req.Snapshot.ServerVersion;
                int? compatibilityLevel = req.Snapshot != null ? req.Snapshot.CompatibilityLevel : (int?)null;
                item.Warning = HelpAvailability.Check(help, serverVersion, compatibilityLevel).Message;
                item.DocumentFactory = () => ItemDocument.ForHelp(help, serverVersion, compatibilityLevel);
                return item;
            }

            /// <summary>
            /// Adds every word of a fixed list. TryAdd alone decides which words match the prefix.
            /// </summary>
            private void AddKeywordList(IEnumerable<string> words, int group)
            {
                foreach (string word in words)
                    TryAdd(WithKeywordHelp(new CompletionItem
                    {
                        Text = word, InsertText = word, Kind = CompletionKind.Keyword, Group = group, Key = StringTable.GetString2776() + word
                    }));
            }

            /// <summary>
            /// With an empty prefix the request's full keyword list is skipped, so it cannot flood
            /// the list; fixed lists still appear.
            /// </summary>
            private void AddKeywords(int group)
            {
                if (at.Prefix.Length == 0) return;
                foreach (string word in req.Words.Keywords)
                    TryAdd(WithKeywordHelp(new CompletionItem
                    {
                        Text = word, InsertText = word, Kind = CompletionKind.Keyword, Group = group, Key = StringTable.GetString2776() + word
                    }));
            }

            /// <summary>
            /// Builds the insert text and caret for each built-in function. Bare functions get the
            /// name alone. With both options on, window functions also get the two appended
            /// strings. Other functions get parentheses when AutoParentheses is set. A caret offset
            /// of -1 means no caret position is set.
            /// </summary>
            private void AddFunctions(int group)
            {
                foreach (string name in req.Words.Functions)
                {
                    string insert = name;
                    int caret = -1;
                    if (!BareFunctions.Contains(name))
                    {
                        if (WindowFunctions.Contains(name) && Options.OverForWindowFunctions && Options.AutoParentheses)
                        {
                            string parens = StringTable.GetString2523();
                            insert = name + parens + StringTable.GetString2777();
                            // For window functions that take no argument, the caret lands one
                            // character before the end of the insert text. Functions with
                            // arguments get name.Length + 1 instead: a 9-character name gives
                            // offset 10, one character past the name.
                            caret = insert.Length - 1;
                            if (!NoArgumentFunctions.Contains(name)) caret = name.Length + 1;
                        }
                        else if (Options.AutoParentheses)
                        {
                            insert = name + StringTable.GetString2523();
                            // No-argument functions leave the caret unset (-1) after their
                            // appended text; the rest place it one character past the name.
                            caret = NoArgumentFunctions.Contains(name) ? -1 : name.Length + 1;
                        }
                    }
                    TryAdd(WithKeywordHelp(new CompletionItem
                    {
                        Text = name, InsertText = insert, Kind = CompletionKind.Function, Group = group, CaretOffset = caret,
                        Detail = WindowFunctions.Contains(name) ? StringTable.GetString2778() : StringTable.LoadString639(),
                        Key = StringTable.GetString2779() + name
                    }));
                }
            }

            private void AddDataTypes(int group)
            {
                foreach (string name in req.Words.DataTypes)
                    TryAdd(WithKeywordHelp(new CompletionItem
                    {
                        Text = name, InsertText = name, Kind = CompletionKind.DataType, Group = group,
                        Detail = StringTable.GetString2505(), Key = StringTable.GetString2780() + name
                    }));
            }

            /// <summary>
            /// Adds nothing for dialects without schemas. Index schemas go in at the given group
            /// and schemas from system objects one group later. Those are distinct
            /// case-insensitively, with empty names skipped.
            /// </summary>
            private void AddSchemas(int group)
            {
                if (!HasSchemas) return;
                foreach (string schema in index.Schemas)
                    TryAdd(new CompletionItem
                    {
                        Text = schema, InsertText = DialectTraits.Quote(dialect, schema), Kind = CompletionKind.Schema, Group = group,
                        Detail = StringTable.GetString2556(), Key = StringTable.GetString2781() + schema
                    });
                if (req.SystemObjects != null)
                {
                    IEnumerable<string> systemSchemas = req.SystemObjects
                        .Select(o => o.Schema)
                        .Where(s => !string.IsNullOrEmpty(s))
                        .Distinct(StringComparer.OrdinalIgnoreCase);
                    foreach (string schema in systemSchemas)
                        TryAdd(new CompletionItem
                        {
                            Text = schema, InsertText = DialectTraits.Quote(dialect, schema), Kind = CompletionKind.Schema, Group = group + 1,
                            Detail = StringTable.GetString2782(), Key = StringTable.GetString2781() + schema
                        });
                }
            }

            /// <summary>
            /// Adds only declarations that start before the caret and are variables, table
            /// variables or cursors, or only table variables when the flag is set. A failure in
            /// GetDeclarations adds nothing. Variables show their declared type, or a fallback
            /// label when it is null.
            /// </summary>
            private void AddDeclarations(int group, bool tableVariablesOnly = false)
            {
                if (req.Analysis == null) return;
                IReadOnlyList<ScriptDeclaration> declarations;
                try { declarations = req.Analysis.GetDeclarations(); }
                catch (Exception) { return; }
                foreach (ScriptDeclaration d in declarations)
                {
                    if (d.Start >= req.Caret) continue;
                    if (d.Kind != ScriptDeclarationKind.Variable && d.Kind != ScriptDeclarationKind.TableVariable && d.Kind != ScriptDeclarationKind.Cursor) continue;
                    if (tableVariablesOnly && d.Kind != ScriptDeclarationKind.TableVariable) continue;
                    string detail;
                    if (d.Kind == ScriptDeclarationKind.Cursor) detail = StringTable.GetString2784();
                    else if (d.Kind == ScriptDeclarationKind.TableVariable) detail = StringTable.GetString2783();
                    else detail = d.TypeText ?? StringTable.GetString2171();
                    TryAdd(new CompletionItem
                    {
                        Text = d.Name, InsertText = d.Name, Kind = CompletionKind.Variable, Group = group, Detail = detail,
                        Key = StringTable.GetString2785() + d.Name
                    });
                }
            }

            /// <summary>
            /// Script-declared variables come at group 0. Built-in variables with keyword help
            /// follow at group 1, but only when the dialect equals the constructor's fallback
            /// dialect string.
            /// </summary>
            private void AddVariables()
            {
                AddDeclarations(0, false);
                if (dialect == StringTable.GetString740())
                {
                    foreach (string name in BuiltinVariables)
                        TryAdd(WithKeywordHelp(new CompletionItem
                        {
                            Text = name, InsertText = name, Kind = CompletionKind.Variable, Group = 1,
                            Detail = StringTable.GetString2786(), Key = StringTable.GetString2785() + name
                        }));
                }
            }

            /// <summary>
            /// Offers temp tables declared before the caret; a failure in GetDeclarations adds
            /// nothing.
            /// </summary>
            private void AddTempTables(int group)
            {
                if (req.Analysis == null) return;
                IReadOnlyList<ScriptDeclaration> declarations;
                try { declarations = req.Analysis.GetDeclarations(); }
                catch (Exception) { return; }
                foreach (ScriptDeclaration d in declarations)
                    if (d.Kind == ScriptDeclarationKind.TempTable && d.Start < req.Caret)
                        TryAdd(new CompletionItem
                        {
                            Text = d.Name, InsertText = d.Name, Kind = CompletionKind.TempTable, Group = group,
                            Detail = StringTable.GetString2500(), Key = StringTable.GetString2787() + d.Name
                        });
            }

            /// <summary>
            /// Returns the quoted schema plus a separator for insert text. It returns empty when
            /// the dialect has no schemas or the object has none, and also for the default schema
            /// unless force is set. With default schema main, an object in sales gets a prefix; one
            /// in main gets none unless forced.
            /// </summary>
            private string SchemaPrefix(DbObject obj, bool force = false)
            {
                if (!HasSchemas || string.IsNullOrEmpty(obj.Schema)) return string.Empty;
                if (!force && string.Equals(obj.Schema, defaultSchema, StringComparison.OrdinalIgnoreCase)) return string.Empty;
                return DialectTraits.Quote(dialect, obj.Schema) + StringTable.Text146();
            }

            /// <summary>
            /// Gathers the case-insensitive names that script sources and visible CTEs bring into
            /// scope. A source whose alias or name span contains the caret contributes only the
            /// parts the caret is not inside, so the word being typed is not reported as in scope.
            /// Any exception returns the names gathered so far.
            /// </summary>
            private HashSet<string> CollectScopeNames()
            {
                HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                try
                {
                    int caret = req.Caret;
                    foreach (ScriptSource source in ScriptSources)
                    {
                        // A negative AliasStart means the source has no alias span, so the caret
                        // cannot be inside it.
                        bool inAlias = source.AliasStart >= 0 && source.AliasStart <= caret && caret <= source.AliasEnd;
                        bool inName = source.NameStart <= caret && caret <= source.NameEnd;
                        if (!string.IsNullOrEmpty(source.Alias) && !inAlias) names.Add(source.Alias);
                        if (!string.IsNullOrEmpty(source.Name) && !inAlias && !inName) names.Add(source.Name);
                        // The last part of a multipart name is added unless the caret is inside
                        // the name, so the bare object name also counts as in scope.
                        if (!inName && source.Parts != null && source.Parts.Count > 0 && !string.IsNullOrEmpty(source.Parts[source.Parts.Count - 1]))
                            names.Add(source.Parts[source.Parts.Count - 1]);
                    }
                    if (req.Analysis != null)
                        foreach (ScriptCte cte in req.Analysis.CtesVisibleAt(req.Caret))
                            if (!string.IsNullOrEmpty(cte.Name)) names.Add(cte.Name);
                }
                catch (Exception)
                {
                }
                return names;
            }

            /// <summary>
            /// Prefixes the detail with the schema and a table separator only when the object has a
            /// schema and the dialect uses schemas.
            /// </summary>
            private string QualifiedDetail(DbObject obj, string text)
            {
                return (string.IsNullOrEmpty(obj.Schema) || !HasSchemas ? string.Empty : obj.Schema + StringTable.Text242()) + text;
            }

            /// <summary>
            /// Builds the plain-text summary: the qualified name and a kind suffix, then one line
            /// per column with type, key and nullability marks. After 12 columns it adds a line
            /// with the remaining count. For 15 columns that is 12 lines and then a count of 3.
            /// </summary>
            private string ObjectSummary(DbObject obj)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(string.IsNullOrEmpty(obj.Schema) ? obj.Name : obj.Schema + StringTable.Text146() + obj.Name)
                    .Append(obj.Kind == ObjectKind.View ? StringTable.GetString2789() : obj.Kind == ObjectKind.Table ? StringTable.GetString2788() : string.Empty);
                IReadOnlyList<DbColumn> objectColumns = SchemaIndex.GetColumns(obj);
                int shown = 0;
                foreach (DbColumn column in objectColumns)
                {
                    if (shown++ >= 12)
                    {
                        sb.Append(StringTable.GetString2790()).Append(objectColumns.Count - 12).Append(StringTable.GetString1515());
                        break;
                    }
                    sb.Append('\n').Append(column.Name).Append(' ').Append(FormatType(column))
                        .Append(column.IsPrimaryKey ? StringTable.GetString2791() : string.Empty)
                        .Append(column.IsNullable ? string.Empty : StringTable.GetString2792());
                }
                return sb.ToString();
            }

            private static string FormatType(DbColumn column)
            {
                return TypeText.Format(column);
            }

            /// <summary>
            /// Builds the rich document for a table or view. Only tables carry a table reference.
            /// Foreign-key constraints feed a map from each local column to its referenced table
            /// plus, when present, the matching referenced column. A later constraint on the same
            /// column overwrites an earlier one.
            /// </summary>
            internal static ItemDocument CreateObjectDocument(DbObject obj)
            {
                ItemDocument doc = new ItemDocument
                {
                    Kind = obj.Kind == ObjectKind.View ? CompletionKind.View : CompletionKind.Table,
                    KindWord = obj.Kind == ObjectKind.View ? StringTable.Text166() : StringTable.LoadString636(),
                    Name = obj.Name, Qualifier = obj.Schema, Heading = StringTable.GetString1806()
                };
                if (obj.Kind == ObjectKind.Table) doc.Table = obj.ToRef();
                Dictionary<string, string> references = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                DbTable table = obj as DbTable;
                if (table != null)
                {
                    foreach (DbConstraint constraint in table.Constraints)
                    {
                        if (constraint.Type != ConstraintType.ForeignKey) continue;
                        for (int i = 0; i < constraint.Columns.Count; i++)
                            references[constraint.Columns[i]] = constraint.ReferencedTable
                                + (i < constraint.ReferencedColumns.Count ? StringTable.Text146() + constraint.ReferencedColumns[i] : string.Empty);
                    }
                }
                IReadOnlyList<DbColumn> objectColumns = SchemaIndex.GetColumns(obj);
                foreach (DbColumn column in objectColumns)
                {
                    // Rows stop at 40. With 55 columns, 40 rows are added and More is set to 15.
                    if (doc.Rows.Count >= 40)
                    {
                        doc.More = objectColumns.Count - doc.Rows.Count;
                        break;
                    }
                    string reference;
                    bool isForeign = references.TryGetValue(column.Name, out reference);
                    doc.Rows.Add(new DocRow
                    {
                        Name = column.Name, Type = TypeText.BaseName(column.NativeType),
                        Size = TypeText.Size(column.NativeType, column.Length, column.Precision, column.Scale, column.TypeCategory),
                        PrimaryKey = column.IsPrimaryKey, ForeignKey = isForeign, NotNull = !column.IsNullable, Identity = column.IsIdentity,
                        Reference = reference
                    });
                }
                return doc;
            }

            /// <summary>
            /// Builds a routine's document from its parameters in position order. A
            /// return-direction parameter becomes Returns and never uses a row. Other parameters
            /// fill up to 40 rows, and each one beyond that adds one to More. Out and in-out
            /// parameters carry a direction label in Reference.
            /// </summary>
            internal static ItemDocument CreateRoutineDocument(DbRoutine routine)
            {
                ItemDocument doc = new ItemDocument
                {
                    Kind = routine.RoutineKind == ObjectKind.Procedure ? CompletionKind.Procedure
                        : routine.RoutineKind == ObjectKind.TableFunction ? CompletionKind.TableFunction : CompletionKind.Function,
                    KindWord = routine.RoutineKind == ObjectKind.Procedure ? StringTable.LoadString637()
                        : routine.RoutineKind == ObjectKind.TableFunction ? StringTable.LoadString638() : StringTable.LoadString639(),
                    Name = routine.Name, Qualifier = routine.Schema, Heading = StringTable.GetString2793()
                };
                foreach (DbParameter parameter in routine.Parameters.OrderBy(p => p.Position))
                {
                    if (parameter.Direction == ParameterMode.Return)
                        doc.Returns = TypeText.Format(parameter);
                    else if (doc.Rows.Count >= 40)
                        doc.More++;
                    else
                        doc.Rows.Add(new DocRow
                        {
                            Name = parameter.Name ?? StringTable.Text286(), Type = TypeText.BaseName(parameter.NativeType),
                            Size = TypeText.Size(parameter.NativeType, parameter.Length, parameter.Precision, parameter.Scale, parameter.TypeCategory),
                            Reference = parameter.Direction == ParameterMode.Out ? StringTable.GetString2795()
                                : parameter.Direction == ParameterMode.InOut ? StringTable.GetString2794() : null
                        });
                }
                // A table function without a return parameter gets a Returns text built from its
                // result column count.
                if (routine.RoutineKind == ObjectKind.TableFunction && doc.Returns == null && routine.ResultColumns.Count > 0)
                    doc.Returns = StringTable.GetString2796() + routine.ResultColumns.Count.ToString() + StringTable.GetString2573();
                return doc;
            }

            /// <summary>
            /// Yields index objects first and then system objects, lazily, so callers can filter
            /// without building a combined list.
            /// </summary>
            private IEnumerable<DbObject> AllObjects()
            {
                foreach (DbObject obj in index.Objects)
                    yield return obj;
                if (req.SystemObjects != null)
                    foreach (DbObject obj in req.SystemObjects)
                        yield return obj;
            }

            /// <summary>
            /// Index tables and views pass IsVisible and go in at the given group. Table functions
            /// follow in the same group unless the clause is one of three table strings. System
            /// objects, filtered only by the explicit schema, go two groups later with a forced
            /// schema prefix. Because IsVisible is not applied to them, they never set widen.
            /// </summary>
            private void AddTableSources(int group, string schema, bool includeOtherSchemas)
            {
                foreach (DbObject obj in index.Objects)
                    if (IsVisible(obj, schema, includeOtherSchemas))
                        AddObject(obj, group, false);
                bool noTableFunctions = at.Clause == StringTable.GetString2462() || at.Clause == StringTable.GetString1933() || at.Clause == StringTable.GetString2474();
                foreach (DbRoutine routine in index.Routines.Where(r => r.RoutineKind == ObjectKind.TableFunction && !noTableFunctions))
                {
                    if (!IsVisible(routine, schema, includeOtherSchemas)) continue;
                    string prefix = SchemaPrefix(routine, true);
                    string quoted = DialectTraits.Quote(dialect, routine.Name);
                    // Table functions always get a forced schema prefix. With AutoParentheses, the
                    // caret lands one character past the qualified name.
                    TryAdd(new CompletionItem
                    {
                        Text = routine.Name,
                        InsertText = prefix + quoted + (Options.AutoParentheses ? StringTable.GetString2523() : string.Empty),
                        CaretOffset = Options.AutoParentheses ? (prefix + quoted).Length + 1 : -1,
                        Kind = CompletionKind.TableFunction, Group = group,
                        Detail = QualifiedDetail(routine, StringTable.LoadString638()),
                        Documentation = CreateRoutineSignature(routine),
                        DocumentFactory = () => CreateRoutineDocument(routine),
                        Key = StringTable.GetString2797() + FullName(routine)
                    });
                }
                if (req.SystemObjects != null)
                    foreach (DbObject obj in req.SystemObjects)
                        if (schema == null || string.Equals(obj.Schema, schema, StringComparison.OrdinalIgnoreCase))
                            AddObject(obj, group + 2, true);
            }

            /// <summary>
            /// With an explicit schema, only exact (case-insensitive) schema matches pass. Without
            /// one, objects pass when schemas don't apply, the object has no schema, no default
            /// schema is known, or the schema is the default. Any other object sets widen and
            /// passes only when includeOtherSchemas is true. The flag is set even when the object
            /// is then included.
            /// </summary>
            private bool IsVisible(DbObject obj, string schema, bool includeOtherSchemas)
            {
                if (schema != null) return string.Equals(obj.Schema, schema, StringComparison.OrdinalIgnoreCase);
                if (!HasSchemas || string.IsNullOrEmpty(obj.Schema) || defaultSchema == null) return true;
                if (string.Equals(obj.Schema, defaultSchema, StringComparison.OrdinalIgnoreCase)) return true;
                widen = true;
                return includeOtherSchemas;
            }

            /// <summary>
            /// Builds schema-dot-name, or the bare name, used in item keys and join documentation.
            /// </summary>
            private static string FullName(DbObject obj)
            {
                return (string.IsNullOrEmpty(obj.Schema) ? string.Empty : obj.Schema + StringTable.Text146()) + obj.Name;
            }

            /// <summary>
            /// The insert text is the schema prefix, forced for system objects, plus the quoted
            /// name. An alias follows when SuggestAlias is on, the user is not already typing an
            /// alias, and the context verb equals the table-source branch's string. Returns whether
            /// TryAdd accepted the item.
            /// </summary>
            private bool AddObject(DbObject obj, int group, bool isSystem)
            {
                string quoted = DialectTraits.Quote(dialect, obj.Name);
                string insert = SchemaPrefix(obj, isSystem) + quoted;
                string alias = string.Empty;
                if (Options.SuggestAlias && !at.IsAliasing && at.Context == StringTable.LoadString636())
                    alias = StringTable.Text311() + SuggestAlias(obj);
                return TryAdd(new CompletionItem
                {
                    Text = obj.Name, InsertText = insert + alias,
                    Kind = obj.Kind == ObjectKind.View ? CompletionKind.View : CompletionKind.Table, Group = group,
                    Detail = QualifiedDetail(obj, (isSystem ? StringTable.GetString2798() : string.Empty)
                        + (obj.Kind == ObjectKind.View ? StringTable.Text166() : StringTable.LoadString636())),
                    Documentation = ObjectSummary(obj),
                    DocumentFactory = () => CreateObjectDocument(obj),
                    Key = StringTable.GetString2799() + FullName(obj)
                });
            }

            /// <summary>
            /// Collects the aliases and names already used by script sources, so suggested aliases
            /// avoid them.
            /// </summary>
            private HashSet<string> SourceNames()
            {
                HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (ScriptSource s in ScriptSources)
                {
                    if (!string.IsNullOrEmpty(s.Alias)) names.Add(s.Alias);
                    if (!string.IsNullOrEmpty(s.Name)) names.Add(s.Name);
                }
                return names;
            }

            private string SuggestAlias(DbObject obj)
            {
                return AliasSuggester.Suggest(obj.Schema, obj.Name, req.Aliases, SourceNames());
            }

            /// <summary>
            /// Maps each routine kind to a mask bit, with any kind other than procedure or function
            /// treated as a table function, and keeps only the requested kinds. With an explicit
            /// schema, no prefix is added because the user already typed it.
            /// </summary>
            private void AddRoutines(ObjectKinds kinds, int group, bool qualify, string schema = null)
            {
                foreach (DbRoutine routine in index.Routines)
                {
                    ObjectKinds kind = routine.RoutineKind == ObjectKind.Procedure ? ObjectKinds.Procedures
                        : routine.RoutineKind == ObjectKind.Function ? ObjectKinds.Functions : ObjectKinds.TableFunctions;
                    if ((kinds & kind) == 0) continue;
                    if (schema != null && !string.Equals(routine.Schema, schema, StringComparison.OrdinalIgnoreCase)) continue;
                    bool otherSchema = HasSchemas && !string.IsNullOrEmpty(routine.Schema) && defaultSchema != null
                        && !string.Equals(routine.Schema, defaultSchema, StringComparison.OrdinalIgnoreCase);
                    // Without an explicit schema, a routine from another schema sets widen when
                    // Widen is 0 and is skipped. When Widen is 1 or more it is kept, and widen is
                    // left as it was.
                    if (schema == null && otherSchema) widen = req.Widen == 0 || widen;
                    if (schema == null && req.Widen == 0 && otherSchema) continue;

                    // Forces the schema prefix only when qualify is set, the dialect equals the
                    // fallback dialect string, and the routine is not a procedure.
                    string prefix = schema != null ? string.Empty
                        : SchemaPrefix(routine, qualify && dialect == StringTable.GetString740() && routine.RoutineKind != ObjectKind.Procedure);
                    string quoted = DialectTraits.Quote(dialect, routine.Name);
                    bool callable = routine.RoutineKind != ObjectKind.Procedure;
                    string insert = prefix + quoted + (callable && Options.AutoParentheses ? StringTable.GetString2523() : string.Empty);
                    // Procedures never get parentheses. Functions get them under AutoParentheses,
                    // and the caret goes one character past the name only when the routine has
                    // declared parameters; otherwise it stays unset.
                    TryAdd(new CompletionItem
                    {
                        Text = routine.Name, InsertText = insert,
                        CaretOffset = callable && Options.AutoParentheses && RoutineParameters.Declared(routine).Count > 0 ? (prefix + quoted).Length + 1 : -1,
                        Kind = callable
                            ? (routine.RoutineKind == ObjectKind.TableFunction ? CompletionKind.TableFunction : CompletionKind.Function)
                            : CompletionKind.Procedure,
                        Group = group,
                        Detail = QualifiedDetail(routine, routine.RoutineKind == ObjectKind.Procedure ? StringTable.LoadString637()
                            : routine.RoutineKind == ObjectKind.Function ? StringTable.LoadString639() : StringTable.LoadString638()),
                        Documentation = CreateRoutineSignature(routine),
                        DocumentFactory = () => CreateRoutineDocument(routine),
                        Key = StringTable.GetString2797() + FullName(routine)
                    });
                }
            }

            /// <summary>
            /// Formats the optionally schema-qualified name followed by the declared parameters in
            /// parentheses, joined with a table separator.
            /// </summary>
            internal static string CreateRoutineSignature(DbRoutine routine)
            {
                StringBuilder sb = new StringBuilder(string.IsNullOrEmpty(routine.Schema) ? routine.Name : routine.Schema + StringTable.Text146() + routine.Name);
                sb.Append('(').Append(string.Join(StringTable.Text191(), RoutineParameters.Declared(routine).Select(p => RoutineParameters.Text(p)))).Append(')');
                return sb.ToString();
            }

            /// <summary>
            /// Quotes both parts; the source qualifier is prepended only when qualify is true.
            /// </summary>
            private string QualifiedColumn(string source, string column, bool qualify)
            {
                return (qualify ? DialectTraits.Quote(dialect, source) + StringTable.Text146() : string.Empty) + DialectTraits.Quote(dialect, column);
            }

            /// <summary>
            /// A null column is a script-derived column without schema metadata. It gets a fixed
            /// detail and a plain source-dot-name documentation line, with no document factory.
            /// Known columns show type, primary key and nullability marks. The key combines source
            /// and text, so the recent-items lookup tells equal names in different sources apart.
            /// </summary>
            private CompletionItem CreateColumnItem(string text, string insert, DbColumn column, string source, int group)
            {
                string detail = column == null
                    ? StringTable.GetString2802()
                    : FormatType(column) + (column.IsPrimaryKey ? StringTable.GetString2800() : string.Empty) + (column.IsNullable ? string.Empty : StringTable.GetString2801());
                if (!string.IsNullOrEmpty(source)) detail = source + StringTable.Text242() + detail;
                return new CompletionItem
                {
                    Text = text, InsertText = insert, Kind = CompletionKind.Column, Group = group, Detail = detail,
                    Documentation = column == null
                        ? source + StringTable.Text146() + text
                        : source + StringTable.Text146() + column.Name + StringTable.Text311() + FormatType(column)
                            + (column.IsNullable ? StringTable.GetString2803() : StringTable.GetString2792())
                            + (column.IsPrimaryKey ? StringTable.GetString2804() : string.Empty)
                            + (column.IsIdentity ? StringTable.GetString2805() : string.Empty),
                    DocumentFactory = column == null ? null : new Func<ItemDocument>(() => CreateColumnDocument(source, column)),
                    Key = StringTable.GetString2806() + source + StringTable.LoadString708() + text
                };
            }

            /// <summary>
            /// Builds a one-row document describing a single column, qualified by its source.
            /// </summary>
            internal static ItemDocument CreateColumnDocument(string source, DbColumn column)
            {
                return new ItemDocument
                {
                    Kind = CompletionKind.Column, KindWord = StringTable.GetString1960(), Name = column.Name, Qualifier = source, Heading = null,
                    Rows =
                    {
                        new DocRow
                        {
                            Name = column.Name, Type = TypeText.BaseName(column.NativeType),
                            Size = TypeText.Size(column.NativeType, column.Length, column.Precision, column.Scale, column.TypeCategory),
                            PrimaryKey = column.IsPrimaryKey, NotNull = !column.IsNullable, Identity = column.IsIdentity
                        }
                    }
                };
            }

            /// <summary>
            /// Counts the distinct source names, case-insensitively, among non-outer visible
            /// columns; callers use it to decide whether to qualify column names.
            /// </summary>
            private int DistinctSourceCount()
            {
                return ScriptColumns.Where(c => !c.IsOuter).Select(c => c.SourceName).Distinct(StringComparer.OrdinalIgnoreCase).Count();
            }

            /// <summary>
            /// Outer columns are always qualified, and inner ones only when two or more sources are
            /// in scope. With one source t, column a inserts as a; with two, it inserts as t.a.
            /// Named sources without analyzed columns are then resolved against system objects for
            /// their columns.
            /// </summary>
            private void AddScopeColumns(int group)
            {
                int sourceCount = DistinctSourceCount();
                foreach (ScriptColumn column in ScriptColumns)
                {
                    bool qualify = column.IsOuter || sourceCount >= 2;
                    TryAdd(CreateColumnItem(column.Name, QualifiedColumn(column.SourceName, column.Name, qualify), column.Column, column.SourceName, group));
                }
                if (req.SystemObjects != null)
                {
                    foreach (ScriptSource source in ScriptSources.Where(s => s.Kind == ScriptSourceKind.Named))
                    {
                        if (ScriptColumns.Any(c => string.Equals(c.SourceName, source.Name, StringComparison.OrdinalIgnoreCase))) continue;
                        DbObject obj = index.Resolve(source.Parts, defaultSchema, req.SystemObjects).FirstOrDefault(ContainsSystemObject);
                        if (obj == null) continue;
                        foreach (DbColumn column in SchemaIndex.GetColumns(obj))
                            TryAdd(CreateColumnItem(column.Name, QualifiedColumn(source.Name, column.Name, sourceCount >= 2), column, source.Name, group));
                    }
                }
                // With Widen at 1 or more, every schema column is added three groups later.
                // Otherwise widen is set whenever the index has objects, telling the caller that
                // more columns exist.
                if (req.Widen >= 1)
                {
                    AddAllColumns(group + 3);
                    return;
                }
                if (index.Objects.Count > 0) widen = true;
            }

            /// <summary>
            /// Only columns that match the prefix count toward the cap. With MaxItems 100 and 130
            /// matching columns, 100 are offered, truncated is set and dropped becomes 30. Insert
            /// text is the object-qualified column, with the schema for non-default schemas. A
            /// duplicate that TryAdd rejects still counts toward the cap.
            /// </summary>
            private void AddAllColumns(int group)
            {
                int limit = Math.Max(1, Options.MaxItems);
                int added = 0;
                foreach (DbObject obj in index.Objects)
                {
                    foreach (DbColumn column in SchemaIndex.GetColumns(obj))
                    {
                        if (CompletionMatcher.Tier(column.Name, at.Prefix) == CompletionMatcher.NoMatch) continue;
                        if (added >= limit)
                        {
                            truncated = true;
                            dropped++;
                        }
                        else
                        {
                            added++;
                            TryAdd(CreateColumnItem(column.Name,
                                SchemaPrefix(obj, false) + DialectTraits.Quote(dialect, obj.Name) + StringTable.Text146() + DialectTraits.Quote(dialect, column.Name),
                                column, obj.Name, group));
                        }
                    }
                }
            }

            /// <summary>
            /// Resolves the qualifier parts to index or system objects and lists their columns
            /// unqualified; null or empty parts add nothing.
            /// </summary>
            private void AddColumnsOf(IReadOnlyList<string> names, int group)
            {
                if (names == null || names.Count == 0) return;
                foreach (DbObject obj in index.Resolve(names, defaultSchema, req.SystemObjects))
                    foreach (DbColumn column in SchemaIndex.GetColumns(obj))
                        TryAdd(CreateColumnItem(column.Name, DialectTraits.Quote(dialect, column.Name), column, obj.Name, group));
            }

            /// <summary>
            /// Lists non-outer columns without qualifiers and clears widen when there are no inner
            /// sources.
            /// </summary>
            private void AddUnqualifiedColumns()
            {
                int sourceCount = DistinctSourceCount();
                foreach (ScriptColumn column in ScriptColumns.Where(c => !c.IsOuter))
                    TryAdd(CreateColumnItem(column.Name, DialectTraits.Quote(dialect, column.Name), column.Column, column.SourceName, 0));
                if (sourceCount == 0) widen = false;
            }

            /// <summary>
            /// Uses the last routine part as the procedure name and the part before it, if any, as
            /// the schema. It takes the first matching procedure. Parameters already named in the
            /// call are skipped, and each insert appends a table suffix to the parameter name.
            /// </summary>
            private void AddProcedureParameters(int group)
            {
                if (at.RoutineParts.Count == 0) return;
                string schema = at.RoutineParts.Count >= 2 ? at.RoutineParts[at.RoutineParts.Count - 2] : null;
                string name = at.RoutineParts[at.RoutineParts.Count - 1];
                DbRoutine routine = index.Routines.FirstOrDefault(r => r.RoutineKind == ObjectKind.Procedure && SameName(r.Name, name)
                    && (schema == null || SameName(r.Schema, schema)));
                if (routine == null) return;
                foreach (DbParameter parameter in RoutineParameters.Declared(routine))
                {
                    if (at.NamedArguments.Contains(parameter.Name)) continue;
                    TryAdd(new CompletionItem
                    {
                        Text = parameter.Name, InsertText = parameter.Name + StringTable.GetString2520(), Kind = CompletionKind.Variable, Group = group,
                        Detail = TypeText.Format(parameter) + StringTable.GetString2807() + routine.Name,
                        Key = StringTable.GetString2808() + FullName(routine) + StringTable.LoadString708() + parameter.Name
                    });
                }
            }

            /// <summary>
            /// Select-list order: scope columns at group 0; variables, built-in functions and user
            /// functions at group 1; list keywords at group 2; the request's keywords at group 4,
            /// only when a prefix exists.
            /// </summary>
            private void AddSelectList()
            {
                AddScopeColumns(0);
                AddDeclarations(1, false);
                AddFunctions(1);
                AddRoutines(ObjectKinds.Functions, 1, true);
                AddKeywordList(CompletionLists.ListKeywords(dialect), 2);
                AddKeywords(4);
            }

            /// <summary>
            /// For one particular clause, context candidates come first as column-kind items at
            /// group 0.
            /// </summary>
            private void AddExpression()
            {
                if (at.Clause == StringTable.GetString2490())
                {
                    foreach (string candidate in at.Candidates)
                        TryAdd(new CompletionItem
                        {
                            Text = candidate, InsertText = DialectTraits.Quote(dialect, candidate), Kind = CompletionKind.Column, Group = 0,
                            Detail = StringTable.GetString2809(), Key = StringTable.GetString2810() + candidate
                        });
                }
                // Right after an operand with nothing typed, the groups swap. Keywords move to
                // group 0, columns to group 2 and functions to group 3, so clause keywords lead;
                // otherwise columns lead at 0.
                bool afterOperand = at.AfterOperand && at.Prefix.Length == 0;
                int columnGroup = afterOperand ? 2 : 0;
                int keywordGroup = afterOperand ? 0 : 2;
                AddScopeColumns(columnGroup);
                AddDeclarations(1, false);
                AddRoutines(ObjectKinds.Functions, columnGroup == 0 ? 1 : 3, true);
                AddFunctions(columnGroup == 0 ? 1 : 3);
                AddKeywordList(CompletionLists.ListSchemaKeywords(at.Clause), keywordGroup);
                AddKeywords(5);
            }

            /// <summary>
            /// Offers the keywords for the current clause and dialect at group 0, then the
            /// request's keywords at group 3 when a prefix is typed.
            /// </summary>
            private void AddClauseKeywords()
            {
                AddKeywordList(CompletionLists.ListQualifiedKeywords(at.Clause, dialect), 0);
                AddKeywords(3);
            }

            /// <summary>
            /// Join suggestions come first, only for one particular clause. Table sources include
            /// other schemas only when Widen is at least 1. Then follow schema names, visible CTEs,
            /// temp tables and table variables. A CTE lookup failure keeps any CTEs already added.
            /// </summary>
            private void AddFromSources()
            {
                bool includeOtherSchemas = req.Widen >= 1;
                if (at.Clause == StringTable.GetString2471()) AddJoinSuggestions();
                AddTableSources(0, null, includeOtherSchemas);
                AddSchemas(1);
                if (req.Analysis != null)
                {
                    try
                    {
                        foreach (ScriptCte cte in req.Analysis.CtesVisibleAt(req.Caret))
                            TryAdd(new CompletionItem
                            {
                                Text = cte.Name, InsertText = DialectTraits.Quote(dialect, cte.Name), Kind = CompletionKind.Cte, Group = 0,
                                Detail = StringTable.GetString2542(), Key = StringTable.GetString2811() + cte.Name
                            });
                    }
                    catch (Exception)
                    {
                    }
                }
                AddSqlServerTempTables();
                AddDeclarations(1, true);
            }

            /// <summary>
            /// Runs only when the dialect equals the constructor's fallback string. It offers temp
            /// tables declared before the caret at group 0.
            /// </summary>
            private void AddSqlServerTempTables()
            {
                if (req.Analysis == null || dialect != StringTable.GetString740()) return;
                IReadOnlyList<ScriptDeclaration> declarations;
                try { declarations = req.Analysis.GetDeclarations(); }
                catch (Exception) { return; }
                foreach (ScriptDeclaration d in declarations)
                    if (d.Kind == ScriptDeclarationKind.TempTable && d.Start < req.Caret)
                        TryAdd(new CompletionItem
                        {
                            Text = d.Name, InsertText = d.Name, Kind = CompletionKind.TempTable, Group = 0,
                            Detail = StringTable.GetString2500(), Key = StringTable.GetString2787() + d.Name
                        });
            }

            /// <summary>
            /// Walks script sources in start order and yields each named source with the first
            /// object its parts resolve to. Unresolved sources are skipped, and evaluation is lazy.
            /// </summary>
            private IEnumerable<KeyValuePair<ScriptSource, DbObject>> ResolvedSources()
            {
                foreach (ScriptSource source in ScriptSources.OrderBy(s => s.Start))
                {
                    if (source.Kind != ScriptSourceKind.Named || source.Parts == null || source.Parts.Count == 0) continue;
                    DbObject obj = index.Resolve(source.Parts, defaultSchema, req.SystemObjects).FirstOrDefault();
                    if (obj == null) continue;
                    yield return new KeyValuePair<ScriptSource, DbObject>(source, obj);
                }
            }

            /// <summary>
            /// An alias, when present, is the name later clauses must use for the source; otherwise
            /// the source name.
            /// </summary>
            private static string ReferenceName(ScriptSource source)
            {
                if (!string.IsNullOrEmpty(source.Alias)) return source.Alias;
                return source.Name;
            }

            /// <summary>
            /// Leaves a name bare when it starts with a letter or underscore and contains only
            /// letters, digits, underscore, dollar or hash; anything else is quoted by the dialect.
            /// So order_items stays bare, while 1st or a name with a space is quoted. An empty name
            /// is quoted.
            /// </summary>
            private string QuoteIfNeeded(string name)
            {
                if (name.Length > 0 && (char.IsLetter(name[0]) || name[0] == '_')
                    && name.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '$' || ch == '#'))
                    return name;
                return DialectTraits.Quote(dialect, name);
            }

            /// <summary>
            /// Every join item gets a negative group, so it sorts ahead of regular items. Among
            /// join items of equal Rank, -3 comes before -2 before -1, so bindings with neither of
            /// the two labels list first.
            /// </summary>
            private static int JoinGroup(BindingSet binding)
            {
                if (binding.Label == StringTable.GetString2519()) return -1;
                if (binding.Label == StringTable.GetString2515()) return -2;
                return -3;
            }

            /// <summary>
            /// Takes the text up to the caret, clamped to its length, and replaces matches of a
            /// table pattern with a table string. It then checks case-insensitively whether the
            /// clause for this binding already appears in either table order, which keeps
            /// conditions already typed from being offered again.
            /// </summary>
            private bool IsJoinWritten(BindingSet binding, string existingName, string newName)
            {
                string before = Regex.Replace(req.Text.Substring(0, Math.Min(req.Caret, req.Text.Length)), StringTable.GetString2812(), StringTable.Text311());
                foreach (OnOrder order in new[] { OnOrder.NewTableFirst, OnOrder.ExistingTableFirst })
                    if (before.IndexOf(JoinBuilder.BuildJoinClause(dialect, binding, existingName, newName, order), StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
                return false;
            }

            /// <summary>
            /// For each table or view that matches the prefix, it tries every resolved source
            /// already in the script and uses the first join binding found. The prefix check runs
            /// first so join conditions are not built for objects that would be rejected. Insert
            /// text is the table, an optional alias, a join separator and the condition. The key
            /// pairs both objects.
            /// </summary>
            private void AddJoinSuggestions()
            {
                List<KeyValuePair<ScriptSource, DbObject>> resolved = ResolvedSources().ToList();
                if (resolved.Count == 0) return;
                HashSet<string> taken = SourceNames();
                foreach (DbObject obj in index.Objects.Where(o => o is DbTable || o is DbView))
                {
                    if (CompletionMatcher.Tier(obj.Name, at.Prefix) == CompletionMatcher.NoMatch) continue;
                    foreach (KeyValuePair<ScriptSource, DbObject> pair in resolved)
                    {
                        List<BindingSet> bindings = JoinBuilder.BuildJoinConditions(pair.Value, obj, req.VirtualKeys);
                        if (bindings.Count == 0) continue;
                        BindingSet binding = bindings[0];
                        string quoted = DialectTraits.Quote(dialect, obj.Name);
                        string alias = Options.SuggestAlias && !at.IsAliasing ? AliasSuggester.Suggest(obj.Schema, obj.Name, req.Aliases, taken) : null;
                        string newName = alias ?? quoted;
                        string existingName = QuoteIfNeeded(ReferenceName(pair.Key));
                        string condition = JoinBuilder.BuildJoinClause(dialect, binding, existingName, newName, Options.JoinOnOrder);
                        string prefix = SchemaPrefix(obj, false);
                        TryAdd(new CompletionItem
                        {
                            Text = obj.Name,
                            InsertText = prefix + quoted + (alias == null ? string.Empty : StringTable.Text311() + alias) + StringTable.GetString2813() + condition,
                            Kind = CompletionKind.Join,
                            Group = JoinGroup(binding),
                            Detail = StringTable.GetString2814() + condition,
                            Documentation = StringTable.GetString2815() + FullName(obj) + StringTable.GetString2816() + FullName(pair.Value) + StringTable.Text243()
                                + binding.Label + (binding.Text == null ? string.Empty : StringTable.Text311() + binding.Text) + StringTable.Text244(),
                            Key = StringTable.GetString2817() + FullName(obj) + StringTable.LoadString708() + FullName(pair.Value)
                        });
                    }
                }
            }

            /// <summary>
            /// With two or more resolved sources, the newest by start offset is joined against each
            /// earlier one. Every binding not already written becomes an item whose text is the
            /// condition itself. Ordinary expression items are always added afterwards.
            /// </summary>
            private void AddOnConditions()
            {
                List<KeyValuePair<ScriptSource, DbObject>> resolved = ResolvedSources().ToList();
                if (resolved.Count >= 2)
                {
                    KeyValuePair<ScriptSource, DbObject> newest = resolved[resolved.Count - 1];
                    foreach (KeyValuePair<ScriptSource, DbObject> earlier in resolved.Take(resolved.Count - 1))
                    {
                        foreach (BindingSet binding in JoinBuilder.BuildJoinConditions(earlier.Value, newest.Value, req.VirtualKeys))
                        {
                            string existingName = QuoteIfNeeded(ReferenceName(earlier.Key));
                            string newName = QuoteIfNeeded(ReferenceName(newest.Key));
                            if (IsJoinWritten(binding, existingName, newName)) continue;
                            string condition = JoinBuilder.BuildJoinClause(dialect, binding, existingName, newName, Options.JoinOnOrder);
                            TryAdd(new CompletionItem
                            {
                                Text = condition, InsertText = condition, Kind = CompletionKind.Join, Group = JoinGroup(binding), Detail = binding.Label,
                                Documentation = StringTable.GetString2815() + FullName(newest.Value) + StringTable.GetString2816() + FullName(earlier.Value)
                                    + StringTable.Text243() + binding.Label + StringTable.Text244(),
                                Key = StringTable.GetString2818() + condition
                            });
                        }
                    }
                }
                AddExpression();
            }

            /// <summary>
            /// Returns one separator-joined line when StarPerLine is zero or less, or when the
            /// names fit on one line. Otherwise it wraps them, indenting each new line to match the
            /// star's column: tabs stay tabs and every other character before it becomes a space.
            /// Ten names at four per line give lines of 4, 4 and 2.
            /// </summary>
            private string JoinStarColumns(List<string> names)
            {
                int perLine = Options.StarPerLine;
                if (perLine <= 0 || names.Count <= perLine) return string.Join(StringTable.Text191(), names);
                string text = req.Text ?? string.Empty;
                int start = Math.Max(0, Math.Min(at.StartOffset, text.Length));
                int lineStart = start == 0 ? 0 : text.LastIndexOf('\n', start - 1) + 1;
                StringBuilder indent = new StringBuilder();
                for (int i = lineStart; i < start; i++) indent.Append(text[i] == '\t' ? '\t' : ' ');
                // The newline follows the text: one table string when the text contains it,
                // another otherwise.
                string newline = text.Contains(StringTable.GetString775()) ? StringTable.GetString775() : StringTable.Text331();
                List<string> lines = new List<string>();
                for (int i = 0; i < names.Count; i += perLine)
                    lines.Add(string.Join(StringTable.Text191(), names.Skip(i).Take(perLine)));
                return string.Join(StringTable.LoadString663() + newline + indent.ToString(), lines);
            }

            /// <summary>
            /// The source count is taken before the alias filter, so qualification reflects every
            /// source in scope. With an alias, only that source's columns are listed and each is
            /// qualified by the alias. The preview shows up to six names plus a marker when more
            /// exist.
            /// </summary>
            private void ExpandStar()
            {
                IEnumerable<ScriptColumn> visible = ScriptColumns.Where(c => !c.IsOuter);
                int sourceCount = visible.Select(c => c.SourceName).Distinct(StringComparer.OrdinalIgnoreCase).Count();
                if (at.Alias != null)
                    visible = visible.Where(c => string.Equals(c.SourceName, at.Alias, StringComparison.OrdinalIgnoreCase));
                List<ScriptColumn> list = visible.ToList();
                if (list.Count == 0) return;
                bool qualify = at.Alias != null || sourceCount >= 2;
                string insert = JoinStarColumns(list.Select(c => QualifiedColumn(at.Alias ?? c.SourceName, c.Name, qualify)).ToList());
                string preview = string.Join(StringTable.Text191(), list.Take(6).Select(c => c.Name)) + (list.Count > 6 ? StringTable.GetString2819() : string.Empty);
                // Added directly rather than through TryAdd. No prefix filter or duplicate check
                // applies, Tier is fixed at 1, and the item carries its own replace range covering
                // the star token.
                items.Add(new CompletionItem
                {
                    Text = StringTable.GetString2820() + preview + StringTable.Text244(), InsertText = insert, Kind = CompletionKind.ExpandStar, Group = -1, Tier = 1,
                    Detail = list.Count.ToString() + StringTable.GetString2821(), Key = StringTable.GetString2822(),
                    ReplaceStart = at.StartOffset, ReplaceLength = at.EndOffset - at.StartOffset
                });
            }

            private static bool SameName(string left, string right)
            {
                return string.Equals(left, right, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Resolves what follows a qualifier. A single part outside a function call or table
            /// context first looks for a script source by alias, then by unaliased name, then by
            /// last name part. Next the parts are resolved as an object whose columns are listed.
            /// Failing that, the last part is treated as a schema.
            /// </summary>
            private void AddQualifiedMembers()
            {
                List<string> parts = at.QualifierParts;
                bool functionCall = at.IsFunctionCall;
                bool tableContext = at.Clause == StringTable.LoadString727() && at.IsTableContext;
                if (!functionCall && !tableContext && parts.Count == 1)
                {
                    ScriptSource source = ScriptSources.FirstOrDefault(s => SameName(s.Alias, parts[0]))
                        ?? ScriptSources.FirstOrDefault(s => SameName(s.Name, parts[0]) && string.IsNullOrEmpty(s.Alias))
                        ?? ScriptSources.FirstOrDefault(s => s.Parts != null && s.Parts.Count > 0 && SameName(s.Parts[s.Parts.Count - 1], parts[0]));
                    if (source != null)
                    {
                        AddSourceColumns(source);
                        return;
                    }
                }
                if (!functionCall && !tableContext && parts.Count >= 1)
                {
                    foreach (DbObject obj in index.Resolve(parts, defaultSchema, req.SystemObjects))
                        foreach (DbColumn column in SchemaIndex.GetColumns(obj))
                            TryAdd(CreateColumnItem(column.Name, DialectTraits.Quote(dialect, column.Name), column, obj.Name, 0));
                    // Only this branch has added items at this point, so a non-zero count means
                    // the qualifier resolved to an object with columns.
                    if (items.Count > 0) return;
                }
                // In a function call, a single part equal to the first catalog's name and matching
                // no schema is treated as a catalog. It offers schemas, or every table source when
                // the dialect has no schemas.
                if (functionCall && parts.Count == 1 && CurrentCatalog() != null && SameName(parts[0], CurrentCatalog())
                    && !index.Schemas.Any(s => SameName(s, parts[0])))
                {
                    if (HasSchemas)
                    {
                        AddSchemas(0);
                        return;
                    }
                    AddTableSources(0, null, true);
                    return;
                }
                // The last part is taken as the schema: for parts catalog and schema it is schema.
                // Unknown schemas, in neither the index nor the system objects, add nothing.
                string schemaName = parts[parts.Count - 1];
                bool knownSchema = index.Schemas.Any(s => SameName(s, schemaName))
                    || (req.SystemObjects != null && req.SystemObjects.Any(o => SameName(o.Schema, schemaName)));
                if (!knownSchema) return;
                if (tableContext)
                {
                    // In a table context only procedures of that schema are offered, with no
                    // prefix because the schema is already typed.
                    AddRoutines(ObjectKinds.Procedures, 0, false, CanonicalSchema(schemaName));
                    return;
                }
                if (functionCall)
                {
                    // In a function call, the schema's tables and views come first, then its table
                    // functions; the function insert is not schema-prefixed.
                    AddSchemaObjects(CanonicalSchema(schemaName), 0);
                    foreach (DbRoutine routine in index.Routines.Where(r => r.RoutineKind == ObjectKind.TableFunction && SameName(r.Schema, schemaName)))
                        TryAdd(new CompletionItem
                        {
                            Text = routine.Name,
                            InsertText = DialectTraits.Quote(dialect, routine.Name) + (Options.AutoParentheses ? StringTable.GetString2523() : string.Empty),
                            Kind = CompletionKind.TableFunction, Group = 0, Detail = StringTable.LoadString638(),
                            Documentation = CreateRoutineSignature(routine),
                            DocumentFactory = () => CreateRoutineDocument(routine),
                            Key = StringTable.GetString2797() + FullName(routine)
                        });
                    return;
                }
                AddRoutines(ObjectKinds.Functions, 0, false, CanonicalSchema(schemaName));
            }

            /// <summary>
            /// Returns the first catalog's name, or null when there is no snapshot or it lists no
            /// catalogs.
            /// </summary>
            private string CurrentCatalog()
            {
                if (req.Snapshot == null || req.Snapshot.Catalogs.Count <= 0) return null;
                return req.Snapshot.Catalogs[0].Name;
            }

            /// <summary>
            /// Returns the index's spelling of a schema matched case-insensitively, or the input
            /// unchanged when the index lacks it.
            /// </summary>
            private string CanonicalSchema(string name)
            {
                return index.Schemas.FirstOrDefault(s => SameName(s, name)) ?? name;
            }

            /// <summary>
            /// Returns false when there are no system objects; otherwise checks membership in a set
            /// built on the first call.
            /// </summary>
            private bool IsSystemObject(DbObject obj)
            {
                if (req.SystemObjects == null) return false;
                if (systemSet == null) systemSet = new HashSet<DbObject>(req.SystemObjects);
                return systemSet.Contains(obj);
            }

            /// <summary>
            /// Lists index and system objects in the given schema with unqualified names, since the
            /// schema was already typed. An alias is appended when SuggestAlias is on and the user
            /// is not already aliasing. System objects carry an extra detail marker.
            /// </summary>
            private void AddSchemaObjects(string schema, int group)
            {
                foreach (DbObject obj in AllObjects().Where(o => SameName(o.Schema, schema)))
                {
                    string quoted = DialectTraits.Quote(dialect, obj.Name);
                    string detail = (IsSystemObject(obj) ? StringTable.GetString2798() : string.Empty)
                        + (obj.Kind == ObjectKind.View ? StringTable.Text166() : StringTable.LoadString636());
                    string alias = Options.SuggestAlias && !at.IsAliasing ? StringTable.Text311() + SuggestAlias(obj) : string.Empty;
                    TryAdd(new CompletionItem
                    {
                        Text = obj.Name, InsertText = quoted + alias,
                        Kind = obj.Kind == ObjectKind.View ? CompletionKind.View : CompletionKind.Table, Group = group,
                        Detail = QualifiedDetail(obj, detail),
                        Documentation = ObjectSummary(obj),
                        DocumentFactory = () => CreateObjectDocument(obj),
                        Key = StringTable.GetString2799() + FullName(obj)
                    });
                }
            }

            /// <summary>
            /// Lists analyzed columns whose source name equals the source's name or its alias. When
            /// none are found and system objects exist, the source parts are resolved to a system
            /// object and its columns are used.
            /// </summary>
            private void AddSourceColumns(ScriptSource source)
            {
                bool found = false;
                IEnumerable<ScriptColumn> sourceColumns = ScriptColumns.Where(c => SameName(c.SourceName, source.Name)
                    || !string.IsNullOrEmpty(source.Alias) && SameName(c.SourceName, source.Alias));
                foreach (ScriptColumn column in sourceColumns)
                {
                    found = true;
                    TryAdd(CreateColumnItem(column.Name, DialectTraits.Quote(dialect, column.Name), column.Column, column.SourceName, 0));
                }
                if (found || req.SystemObjects == null || source.Parts == null) return;
                DbObject obj = index.Resolve(source.Parts, defaultSchema, req.SystemObjects).FirstOrDefault(ContainsSystemObject);
                if (obj == null) return;
                foreach (DbColumn column in SchemaIndex.GetColumns(obj))
                    TryAdd(CreateColumnItem(column.Name, DialectTraits.Quote(dialect, column.Name), column, source.Name, 0));
            }

            /// <summary>
            /// Case-insensitive set that switches AddFunctions to the window-function insert form
            /// when both OVER and parenthesis options are on.
            /// </summary>
            private static readonly HashSet<string> WindowFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                StringTable.GetString2823(), StringTable.GetString2824(), StringTable.GetString2825(), StringTable.GetString2826(),
                StringTable.GetString2827(), StringTable.GetString2828(), StringTable.GetString2829(), StringTable.GetString2830(),
                StringTable.GetString2831(), StringTable.GetString2832(), StringTable.GetString2833()
            };

            /// <summary>
            /// Functions in this set leave the caret unset after their parentheses, or place it
            /// just before the end in the window-function form.
            /// </summary>
            private static readonly HashSet<string> NoArgumentFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                StringTable.GetString2834(), StringTable.GetString2835(), StringTable.GetString2836(), StringTable.GetString2837(),
                StringTable.GetString2838(), StringTable.GetString2839(), StringTable.GetString2840(), StringTable.GetString2841(),
                StringTable.GetString2842(), StringTable.GetString2843(), StringTable.GetString2844(), StringTable.GetString2845(),
                StringTable.GetString2846(), StringTable.GetString2847(), StringTable.GetString2848(), StringTable.GetString2823(),
                StringTable.GetString2824(), StringTable.GetString2825(), StringTable.GetString2831(), StringTable.GetString2832(),
                StringTable.GetString2849(), StringTable.GetString2850(), StringTable.GetString2851(), StringTable.GetString2852(),
                StringTable.GetString2853(), StringTable.GetString2854(), StringTable.GetString2855(), StringTable.GetString2856(),
                StringTable.GetString2857()
            };

            /// <summary>
            /// Checked before the other sets, so a name here is inserted alone even if it also
            /// appears in the no-argument set.
            /// </summary>
            private static readonly HashSet<string> BareFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                StringTable.GetString2841(), StringTable.GetString2842(), StringTable.GetString2852(), StringTable.GetString2858(),
                StringTable.GetString2859(), StringTable.GetString2845(), StringTable.GetString2846(), StringTable.GetString2851(),
                StringTable.GetString2432()
            };

            /// <summary>
            /// Built-in variable names offered by AddVariables, with keyword help, only for the
            /// fallback dialect.
            /// </summary>
            private static readonly string[] BuiltinVariables = new[]
            {
                StringTable.GetString2860(), StringTable.GetString2861(), StringTable.GetString2862(), StringTable.GetString2863(),
                StringTable.GetString2864(), StringTable.GetString2865(), StringTable.GetString2866(), StringTable.GetString2867(),
                StringTable.GetString2868(), StringTable.GetString2869(), StringTable.GetString2870(), StringTable.GetString2871(),
                StringTable.GetString2872(), StringTable.GetString2873(), StringTable.GetString2874(), StringTable.GetString2875(),
                StringTable.GetString2876(), StringTable.GetString2877(), StringTable.GetString2878(), StringTable.GetString2879(),
                StringTable.GetString2880(), StringTable.GetString2881(), StringTable.GetString2882(), StringTable.GetString2883(),
                StringTable.GetString2884(), StringTable.GetString2885(), StringTable.GetString2886(), StringTable.GetString2887(),
                StringTable.GetString2888(), StringTable.GetString2889(), StringTable.GetString2890(), StringTable.GetString2891(),
                StringTable.GetString2892()
            };

            /// <summary>
            /// Predicate that picks the system object among resolved candidates. Callers use it
            /// only after checking that SystemObjects is not null.
            /// </summary>
            private bool ContainsSystemObject(DbObject obj)
            {
                return req.SystemObjects.Contains(obj);
            }
        }
    }
}
