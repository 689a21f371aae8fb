/*
 * Resolves the names in a parsed SQL script: relation, column, routine, CTE, alias and declaration
 * references. It checks them against the script's own declarations and scopes and, when one is
 * loaded, a database name catalog, and turns the results into resolutions, column and source
 * lists, and warning diagnostics. Every lookup, whether by reference, by text offset or over the
 * whole document, ends up in ResolveSource or ResolveNodeColumns. ResolveSource works out and
 * caches the column names each FROM-clause source exposes. ResolveNodeColumns derives a query's
 * output columns and may call back into ResolveSource. Enclosing scopes are always walked from the
 * innermost outward, so inner names shadow outer ones. The per-instance caches live as long as the
 * resolver, while the dialect keyword sets sit in static dictionaries shared by all instances
 * under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Analysis;
using TalnoTo.Contracts;
using TalnoTo.Editor;
using TalnoTo.Models;

namespace Batching
{
    /// <summary>
    /// Nothing in this class ever removes an entry from its instance caches, so each result
    /// reflects the document and catalog as they were when that result was first computed.
    /// </summary>
    internal sealed class ScriptResolver
    {
        readonly ScriptDocument document;
        /// <summary>
        /// Copied from the document once at construction and not refreshed afterwards.
        /// </summary>
        public int Version { get; }
        public INameCatalog NameCatalog { get; }
        /// <summary>
        /// Picks the dialect-specific branches (Oracle trigger targets, schema qualifiers). It is
        /// also the key into the static keyword caches.
        /// </summary>
        readonly string dialectId;

        /// <summary>
        /// Null until Declarations() first runs. After that it holds the document's declaration
        /// list for the lifetime of this resolver.
        /// </summary>
        IReadOnlyList<ScriptDeclaration> declarations;
        /// <summary>
        /// Maps a source to its resolved context. An entry is added before the source is actually
        /// resolved, so a re-entrant lookup of the same source gets the partly filled context
        /// instead of recursing without end.
        /// </summary>
        readonly Dictionary<ScriptSource, CompletionContext> sourceResults = new Dictionary<ScriptSource, CompletionContext>();
        /// <summary>
        /// Output column names per query node. Null results are cached too, so an unresolvable
        /// query is not re-examined.
        /// </summary>
        readonly Dictionary<ScriptNode, IReadOnlyList<string>> nodeColumns = new Dictionary<ScriptNode, IReadOnlyList<string>>();
        /// <summary>
        /// Query nodes whose columns are being computed right now. ResolveNodeColumns uses it to
        /// stop cycles, such as a CTE whose query selects * from itself.
        /// </summary>
        readonly HashSet<ScriptNode> inProgressColumns = new HashSet<ScriptNode>();

        public ScriptResolver(ScriptDocument document, INameCatalog catalog)
        {
            this.document = document;
            // A null catalog is replaced by the empty catalog, so every later NameCatalog call can
            // skip null checks and simply sees IsLoaded as that catalog reports it.
            this.NameCatalog = catalog ?? EmptyNameCatalog.Instance;
            dialectId = document.DialectId;
            Version = document.Version;
        }

        /// <summary>
        /// Builds, once per dialect, a case-insensitive set of the words the keyword registry files
        /// under the aggregate and analytic/OLAP classes. ProcedureCall uses it to recognise
        /// aggregate calls without asking the catalog.
        /// </summary>
        HashSet<string> AggregateSet()
        {
            // The cache dictionary is static and shared by every resolver, so the lookup and
            // insert are done under a lock on it.
            lock (aggregateCache)
            {
                HashSet<string> set;
                if (!aggregateCache.TryGetValue(dialectId, out set))
                {
                    set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    var registry = KeywordRegistry.Get(dialectId);
                    // A class missing from the registry adds nothing, and a word listed in both
                    // classes is stored once because this is a set.
                    foreach (var key in new[] { KeywordClasses.AggregateFunction, KeywordClasses.AnalyticOrOlap })
                    {
                        IReadOnlyList<string> words;
                        if (registry.Classes.TryGetValue(key, out words))
                            foreach (var word in words) set.Add(word);
                    }
                    aggregateCache[dialectId] = set;
                }
                return set;
            }
        }

        /// <summary>
        /// Builds, once per dialect, a case-insensitive set of names that may appear bare in a
        /// query without being a column. These are all built-in function classes (matched by
        /// prefix), constants, date/time and conversion functions, and pseudo-columns. HomonymCall
        /// uses it so that such names are not reported as unknown columns.
        /// </summary>
        HashSet<string> BareFunctionSet()
        {
            lock (bareFunctionCache)
            {
                HashSet<string> set;
                if (!bareFunctionCache.TryGetValue(dialectId, out set))
                {
                    set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    // The built-in classes are matched with the default culture-sensitive
                    // StartsWith, unlike the ordinal comparisons used elsewhere.
                    foreach (var entry in KeywordRegistry.Get(dialectId).Classes)
                        if (entry.Key.StartsWith(KeywordClasses.BuiltinFunctionPrefix) || entry.Key == KeywordClasses.Constants
                                || entry.Key == KeywordClasses.DateTimeFunction || entry.Key == KeywordClasses.ConversionFunction
                                || entry.Key == KeywordClasses.PseudoColumn)
                            foreach (var word in entry.Value) set.Add(word);
                    bareFunctionCache[dialectId] = set;
                }
                return set;
            }
        }

        /// <summary>
        /// Lazily fetches the declarations the first time they are needed and reuses that list
        /// afterwards.
        /// </summary>
        IReadOnlyList<ScriptDeclaration> Declarations() => declarations ?? (declarations = document.GetDeclarations());

        /// <summary>
        /// Finds the declaration named name (case-insensitive) of one of the given kinds that
        /// starts at or before offset at. Table declarations count from any batch. All other kinds
        /// must be in batchIndex.
        /// </summary>
        ScriptDeclaration Declaration(string name, int at, int batchIndex, params ScriptDeclarationKind[] kinds)
        {
            ScriptDeclaration result = null;
            // The loop does not stop at the first hit: the last qualifying declaration in list
            // order wins. So if a table is declared twice before at, the later declaration is the
            // one returned.
            foreach (var declaration in Declarations())
                if (Array.IndexOf(kinds, declaration.Kind) >= 0 && string.Equals(declaration.Name, name, StringComparison.OrdinalIgnoreCase)
                        && declaration.Start <= at)
                    if (declaration.Kind == ScriptDeclarationKind.Table || declaration.BatchIndex == batchIndex)
                        result = declaration;
            return result;
        }

        /// <summary>
        /// Works out what one FROM-clause source exposes: its column names, any catalog object or
        /// script declaration behind it, and flags for system, external or unknown names. Each kind
        /// of source has its own branch. Names is left null whenever the columns cannot be
        /// determined, and callers read null as "unknown" rather than "empty".
        /// </summary>
        public CompletionContext ResolveSource(ScriptSource source, int batchIndex)
        {
            CompletionContext cached;
            // A source already seen, or one still in progress further up the call stack, returns
            // its existing context at once.
            if (sourceResults.TryGetValue(source, out cached)) return cached;
            cached = new CompletionContext { Source = source };
            // Stored before the switch so recursive resolution through CTEs and subqueries finds
            // this entry.
            sourceResults[source] = cached;

            switch (source.Kind)
            {
                case ScriptSourceKind.Named:
                    // Only a one-part name can be a script-declared table. For multi-part names
                    // Declaration stays null and the catalog is asked instead.
                    if (source.Parts.Count == 1) cached.Declaration = Declaration(source.Parts[0], source.Start, batchIndex, ScriptDeclarationKind.Table);
                    if (cached.Declaration != null) cached.Names = cached.Declaration.Columns;
                    else BindRelation(cached, source);
                    break;

                case ScriptSourceKind.Cte:
                    // Explicit column aliases on the reference take priority, then the CTE's own
                    // column list, and only then the output columns of the CTE's query.
                    cached.Names = source.Columns;
                    if (cached.Names == null && source.Cte != null)
                        cached.Names = source.Cte.Columns ?? ResolveNodeColumns(source.Cte.Query);
                    break;

                case ScriptSourceKind.Subquery:
                    // A subquery's derived column list is used if present; otherwise the columns
                    // are computed from its query, which may yield null.
                    cached.Names = source.Columns ?? ResolveNodeColumns(source.Query);
                    break;

                case ScriptSourceKind.Table:
                    // Declared tables are matched on the last name part only, so a.b.t and t find
                    // the same declaration.
                    cached.Declaration = Declaration(source.Parts[source.Parts.Count - 1], source.Start, batchIndex, ScriptDeclarationKind.Table);
                    if (cached.Declaration != null) cached.Names = cached.Declaration.Columns;
                    break;

                case ScriptSourceKind.View:
                    cached.Declaration = Declaration(source.Parts[source.Parts.Count - 1], source.Start, batchIndex, ScriptDeclarationKind.View);
                    if (cached.Declaration != null) cached.Names = cached.Declaration.Columns;
                    break;

                case ScriptSourceKind.FunctionSource:
                    // Explicit column aliases win. Otherwise the catalog is asked for a table
                    // function. The name "unnest" is never looked up.
                    if (source.Columns != null) cached.Names = source.Columns;
                    else if (NameCatalog.IsLoaded && source.Parts.Count > 0 && source.Parts[0] != "unnest")
                    {
                        // When several routines match, the first one is used; Candidates is not
                        // filled here, unlike in BindRelation.
                        var rows = NameCatalog.FindRoutines(source.Parts, ObjectKinds.TableFunction);
                        if (rows.Count > 0)
                        {
                            cached.Target = rows[0];
                            cached.Columns = rows[0].ResultColumns;
                            cached.Names = rows[0].ResultColumns.Select(c => c.Name).ToList();
                        }
                    }
                    break;

                case ScriptSourceKind.Cursor:
                    {
                        // A cursor source borrows the relation from the first qualified reference
                        // without a scope inside the cursor declaration that encloses the source.
                        var parts = CursorRelationParts(batchIndex, source.Start);
                        if (parts != null)
                        {
                            // A Named source is built so that BindRelation resolves the borrowed
                            // relation parts through the catalog. It keeps the cursor source's
                            // name and span.
                            var anonymous = new ScriptSource
                            {
                                Kind = ScriptSourceKind.Named,
                                Name = source.Name,
                                Parts = parts,
                                Start = source.Start,
                                End = source.End,
                                NameStart = source.NameStart,
                                NameEnd = source.NameEnd
                            };
                            // This synthetic source is not put into sourceResults, but its result
                            // lands in the cursor source's own cached context.
                            BindRelation(cached, anonymous);
                        }
                        break;
                    }
            }

            return cached;
        }

        /// <summary>
        /// Returns the name parts of the relation a cursor selects from. Returns null when no
        /// cursor node covers offset from, or when that cursor contains no qualified reference
        /// without a scope.
        /// </summary>
        IReadOnlyList<string> CursorRelationParts(int batchIndex, int from)
        {
            var cursorNode = ResolveNode(document.GetTree(batchIndex), n => n.Kind == ScriptNodeKind.Cursor && n.Start <= from && from < n.End);
            if (cursorNode == null) return null;
            // Only the first matching reference in document order is used.
            var reference = document.GetReferences(batchIndex).FirstOrDefault(r => r.Kind == ScriptReferenceKind.Qualified && r.Scope == null
                && r.Start >= cursorNode.Start && r.Start < cursorNode.End);
            return reference?.Parts;
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node satisfying match, checking the
        /// node itself before its children.
        /// </summary>
        static ScriptNode ResolveNode(ScriptNode node, Func<ScriptNode, bool> match)
        {
            if (match(node)) return node;
            foreach (var child in node.Children)
            {
                var found = ResolveNode(child, match);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Fills a context from the catalog. The checks run in a fixed order: catalog not loaded
        /// (nothing set), system name, external name, no match (IsUnknown), and finally a bound
        /// object with its columns. Each of the early exits leaves Names null.
        /// </summary>
        void BindRelation(CompletionContext context, ScriptSource source)
        {
            if (!NameCatalog.IsLoaded) return;
            if (NameCatalog.IsSystemName(source.Parts))
            {
                context.IsSystem = true;
                return;
            }
            if (NameCatalog.IsExternalName(source.Parts))
            {
                context.IsExternal = true;
                return;
            }
            // When several relations match, the first one is bound and the full list is kept in
            // Candidates so callers can report the ambiguity.
            var objects = NameCatalog.FindRelations(source.Parts);
            if (objects.Count == 0)
            {
                context.IsUnknown = true;
                return;
            }
            context.Target = objects[0];
            if (objects.Count > 1) context.Candidates = objects;
            var columns = NameCatalog.ColumnsOf(objects[0]);
            context.Columns = columns;
            context.Names = columns.Select(c => c.Name).ToList();
        }

        /// <summary>Columns of whatever the query in <paramref name="node"/> returns; null if any item could not be resolved.</summary>
        public IReadOnlyList<string> ResolveNodeColumns(ScriptNode node)
        {
            // Returns null, which means unknown columns, for a null node, for a node with no
            // Select child or scope, and for any query where a star cannot be expanded.
            if (node == null) return null;
            IReadOnlyList<string> cached;
            if (nodeColumns.TryGetValue(node, out cached)) return cached;
            // Add fails when the node is already being resolved further up the stack. The cycle
            // then yields null, and nothing is cached for the inner call.
            if (!inProgressColumns.Add(node)) return null;
            try
            {
                // Only the first Select child is examined.
                var select = node.Children.FirstOrDefault(c => c.Kind == ScriptNodeKind.Select);
                IReadOnlyList<string> columns = null;
                if (select != null && select.Scope != null)
                {
                    var names = new List<string>();
                    bool complete = true;
                    int unnamed = 0;
                    foreach (var item in select.Scope.SelectItems)
                    {
                        // The counter counts every item, stars included, so a generated name gives
                        // the 1-based position. In SELECT id, price * 2, * an unnamed second item
                        // becomes "column2".
                        unnamed++;
                        if (item.IsStar)
                        {
                            IEnumerable<ScriptSource> sources = select.Scope.Sources;
                            // A qualified star such as t.* keeps only the sources whose name
                            // equals the qualifier, compared case-insensitively.
                            if (item.StarQualifier != null) sources = sources.Where(s => string.Equals(s.Name, item.StarQualifier, StringComparison.OrdinalIgnoreCase));
                            bool any = false;
                            foreach (var source in sources)
                            {
                                any = true;
                                var resolved = ResolveSource(source, select.BatchIndex);
                                if (resolved.Names == null)
                                {
                                    complete = false;
                                    break;
                                }
                                names.AddRange(resolved.Names);
                            }
                            // A star that matches no source, or any source whose columns are
                            // unknown, makes the whole list unknown rather than silently shorter.
                            if (!any) complete = false;
                            if (!complete) break;
                        }
                        else names.Add(item.Name ?? "column" + unnamed);
                    }
                    if (complete) columns = names;
                }
                // The outcome is cached even when it is null. The finally block then clears the
                // in-progress mark so later calls read the cache.
                nodeColumns[node] = columns;
                return columns;
            }
            finally
            {
                inProgressColumns.Remove(node);
            }
        }

        /// <summary>
        /// Case-insensitive ordinal comparison used for every name match in this class.
        /// </summary>
        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Yields the scope attached to node and then each parent scope, innermost first. A null
        /// node or a node without a scope yields nothing.
        /// </summary>
        static IEnumerable<ScriptScope> EnclosingScopes(ScriptNode node)
        {
            for (var scopeNode = node?.Scope; scopeNode != null; scopeNode = scopeNode.Parent) yield return scopeNode;
        }

        /// <summary>
        /// Walks up from node to the nearest node that carries a scope, itself included. Returns
        /// null if there is none.
        /// </summary>
        static ScriptNode ScopeOwner(ScriptNode node)
        {
            for (; node != null; node = node.Parent)
                if (node.Scope != null) return node;
            return null;
        }

        /// <summary>
        /// Resolves one reference, focusing on the part at index cursor. A negative or out-of-range
        /// cursor means the last part. The work is dispatched by reference kind, and Unqualified
        /// references are matched only against script declarations.
        /// </summary>
        public ScriptResolution Resolve(ScriptReference reference, int cursor = -1)
        {
            int last = reference.Parts.Count - 1;
            if (cursor < 0 || cursor > last) cursor = last;
            // PartIndex is -1 for a one-part reference. Text and the span always come from the
            // focused part.
            var result = new ScriptResolution
            {
                Reference = reference,
                PartIndex = reference.Parts.Count > 1 ? cursor : -1,
                Text = reference.Parts[cursor],
                Start = reference.PartStarts[cursor],
                End = reference.PartEnds[cursor]
            };
            try
            {
                switch (reference.Kind)
                {
                    case ScriptReferenceKind.Qualified: Qualified(reference, cursor, result); break;
                    case ScriptReferenceKind.Function:
                    case ScriptReferenceKind.QualifiedHomonym:
                    case ScriptReferenceKind.DotQualifiedFunction:
                        RoutineCall(reference, cursor, result); break;
                    case ScriptReferenceKind.Routine: ProcedureCall(reference, cursor, result, false); break;
                    case ScriptReferenceKind.DotQualifiedRoutine: ProcedureCall(reference, cursor, result, true); break;
                    case ScriptReferenceKind.Unqualified: ColumnReference(reference, result); break;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while resolving turns into a None result carrying the
                // exception text, so one bad reference does not stop diagnostics for the rest.
                result.Kind = ScriptResolutionKind.None;
                result.Message = "Analysis failed: " + ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Finds the FROM-clause source whose name begins exactly where this reference begins. When
        /// the reference is itself a table name written in a FROM clause, this returns the source
        /// it defines.
        /// </summary>
        ScriptSource AliasSourceAt(ScriptReference reference)
        {
            foreach (var scope in EnclosingScopes(reference.Scope))
                foreach (var source in scope.Sources)
                    if (source.NameStart == reference.Start) return source;
            return null;
        }

        /// <summary>
        /// Resolves a relation name. The order is fixed: qualifier parts, cursor names, Oracle
        /// trigger target aliases, "new." and "cursor." declarations, then CTEs and declared tables
        /// for one-part names, and finally the catalog. Anything found earlier wins over the
        /// catalog.
        /// </summary>
        void Qualified(ScriptReference reference, int cursor, ScriptResolution result)
        {
            int last = reference.Parts.Count - 1;
            // A cursor on any part before the last is resolved as a schema or catalog name, not as
            // the relation.
            if (cursor < last)
            {
                QualifierPart(reference.Parts, cursor, result);
                return;
            }

            var owner = AliasSourceAt(reference);
            result.Source = owner;
            // A name that defines a cursor source is reported as System with an explanation, so it
            // is never looked up as a table.
            if (owner != null && owner.Kind == ScriptSourceKind.Cursor)
            {
                result.Kind = ScriptResolutionKind.System;
                result.Message = "A cursor name is not a table.";
                return;
            }

            // For an Oracle DML target written as a single name, a non-target named source in the
            // same scope whose alias equals that name takes over. Resolution then binds to the
            // aliased source instead.
            if (dialectId == DialectIds.Oracle && owner != null && owner.IsTarget && reference.Parts.Count == 1)
            {
                ScriptSource inheritedTarget = null;
                foreach (var scope in EnclosingScopes(reference.Scope))
                    if (scope.Sources.Contains(owner))
                    {
                        inheritedTarget = scope.Sources.FirstOrDefault(s => !s.IsTarget && s.Kind == ScriptSourceKind.Named && s.Alias != null
                            && Same(s.Alias, reference.Parts[0]));
                        break;
                    }
                if (inheritedTarget != null)
                {
                    result.Source = inheritedTarget;
                    BindSource(result, inheritedTarget, ResolveSource(inheritedTarget, reference.Scope.BatchIndex));
                    return;
                }
            }

            // Names starting with "new." are looked up whole as declared tables, and resolve to
            // None when no declaration exists; the catalog is never asked.
            if (reference.Parts.Count == 1 && reference.Parts[0].StartsWith("new."))
            {
                var declaration = Declaration(reference.Parts[0], reference.Start, reference.BatchIndex,
                    ScriptDeclarationKind.Table);
                result.Kind = declaration != null ? ScriptResolutionKind.DeclaredTable : ScriptResolutionKind.None;
                result.Declaration = declaration;
                return;
            }

            // Names starting with "cursor." are looked up whole as declared views, with the same
            // None fallback.
            if (reference.Parts.Count == 1 && reference.Parts[0].StartsWith("cursor."))
            {
                var declaration = Declaration(reference.Parts[0], reference.Start, reference.BatchIndex,
                    ScriptDeclarationKind.View);
                result.Kind = declaration != null ? ScriptResolutionKind.DeclaredView : ScriptResolutionKind.None;
                result.Declaration = declaration;
                return;
            }

            if (reference.Parts.Count == 1)
            {
                // A CTE in any enclosing scope shadows a declared table of the same name, and both
                // shadow the catalog.
                var cte = FindCte(reference.Parts[0], reference.Scope);
                if (cte != null)
                {
                    result.Kind = ScriptResolutionKind.Cte;
                    result.Cte = cte;
                    return;
                }
                var declaration = Declaration(reference.Parts[0], reference.Start, reference.BatchIndex, ScriptDeclarationKind.Table);
                if (declaration != null)
                {
                    result.Kind = ScriptResolutionKind.DeclaredTable;
                    result.Declaration = declaration;
                    return;
                }
            }

            // Without a loaded catalog an unmatched name is None (not checked), never Unresolved.
            // This way no warnings are produced when the catalog is absent.
            if (!NameCatalog.IsLoaded)
            {
                result.Kind = ScriptResolutionKind.None;
                return;
            }

            if (NameCatalog.IsSystemName(reference.Parts))
            {
                result.Kind = ScriptResolutionKind.System;
                return;
            }
            if (NameCatalog.IsExternalName(reference.Parts))
            {
                result.Kind = ScriptResolutionKind.None;
                result.Message = "Cross-database references are not resolved.";
                return;
            }

            // No match yields an UnknownRelation warning with the dotted name, for example
            // "Unknown relation sales.orders."
            var objects = NameCatalog.FindRelations(reference.Parts);
            if (objects.Count == 0)
            {
                result.Kind = ScriptResolutionKind.Unresolved;
                result.Code = AnalyzerDiagnosticCodes.UnknownRelation;
                result.Message = "Unknown relation " + string.Join(".", reference.Parts) + ".";
                return;
            }

            Bind(result, objects[0]);
            // Several matches still bind to the first one, but the result becomes Ambiguous and
            // the message names the chosen object.
            if (objects.Count > 1)
            {
                result.Kind = ScriptResolutionKind.Ambiguous;
                result.Message = "Ambiguous relation " + string.Join(".", reference.Parts) + "; resolved to " + objects[0] + ".";
            }
        }

        /// <summary>
        /// Copies a catalog object into the result and classifies it.
        /// </summary>
        static void Bind(ScriptResolution result, DbObject db)
        {
            result.DbObject = db;
            result.Object = db.ToRef();
            // The tests run in order and the first one that succeeds picks the kind. An object
            // that is neither a view, a table nor a synonym becomes the generic Relation kind.
            result.Kind = db is DbView ? ScriptResolutionKind.View
                : db is DbTable ? ScriptResolutionKind.Table
                : db.Kind == ObjectKind.Synonym ? ScriptResolutionKind.Synonym
                : ScriptResolutionKind.Relation;
        }

        ScriptCte FindCte(string name, ScriptNode node)
        {
            // Innermost scope first, and within each scope from the last CTE to the first. A later
            // CTE of the same name therefore shadows an earlier one.
            foreach (var scope in EnclosingScopes(node))
                for (int i = scope.Ctes.Count - 1; i >= 0; i--)
                    if (Same(scope.Ctes[i].Name, name)) return scope.Ctes[i];
            return null;
        }

        /// <summary>
        /// Classifies a qualifier part (anything before the object name) as a schema or a catalog.
        /// Without a loaded catalog the result is None.
        /// </summary>
        void QualifierPart(IReadOnlyList<string> parts, int index, ScriptResolution result)
        {
            var name = parts[index];
            if (!NameCatalog.IsLoaded)
            {
                result.Kind = ScriptResolutionKind.None;
                return;
            }
            // Counts the parts that follow the focused one. For a.b.c with the cursor on b,
            // remaining is 1; with the cursor on a, it is 2.
            int remaining = parts.Count - 1 - index;
            // In these three dialects the part directly before the object name is treated as a
            // schema, and an unknown schema gets an UnknownRelation warning. In the a.b.c example,
            // b is checked as a schema and a falls through to the catalog test.
            if ((dialectId == DialectIds.Oracle || dialectId == DialectIds.PostgreSql || dialectId == DialectIds.SqlServer) && remaining == 1)
            {
                result.Kind = NameCatalog.SchemaExists(name) ? ScriptResolutionKind.Schema : ScriptResolutionKind.Unresolved;
                if (result.Kind == ScriptResolutionKind.Unresolved)
                {
                    result.Message = "Unknown schema " + name + ".";
                    result.Code = AnalyzerDiagnosticCodes.UnknownRelation;
                }
                return;
            }
            // Every other qualifier position, and every qualifier in other dialects, is checked as
            // a catalog. A miss gives None, never a warning.
            result.Kind = NameCatalog.CatalogExists(name) ? ScriptResolutionKind.Catalog : ScriptResolutionKind.None;
        }

        /// <summary>
        /// Resolves a called routine. dotQualified selects procedure-plus-function lookup, while a
        /// plain call looks for functions and table functions.
        /// </summary>
        void ProcedureCall(ScriptReference reference, int cursor, ScriptResolution result, bool dotQualified)
        {
            int last = reference.Parts.Count - 1;
            if (cursor < last)
            {
                QualifierPart(reference.Parts, cursor, result);
                return;
            }
            var name = reference.Parts[last];
            // A bare one-part aggregate or analytic name, such as an aggregate function, is
            // accepted as FunctionContext without consulting the catalog.
            if (!dotQualified && reference.Parts.Count == 1 && AggregateSet().Contains(name))
            {
                result.Kind = ScriptResolutionKind.FunctionContext;
                return;
            }
            if (!NameCatalog.IsLoaded)
            {
                result.Kind = ScriptResolutionKind.None;
                return;
            }
            var kinds = dotQualified
                ? ObjectKinds.Procedure | ObjectKinds.Function
                : ObjectKinds.Function | ObjectKinds.TableFunction;
            var routines = NameCatalog.FindRoutines(reference.Parts, kinds);
            if (routines.Count > 0)
            {
                Bind(result, routines[0]);
                return;
            }
            // Names the catalog calls system or external, and names with one of the listed system
            // prefixes, are reported as System rather than as unknown.
            if (NameCatalog.IsSystemName(reference.Parts) || IsSystemPrefix(name) || NameCatalog.IsExternalName(reference.Parts))
            {
                result.Kind = ScriptResolutionKind.System;
                return;
            }
            // Only dotted or multi-part calls produce an unknown-routine or unknown-procedure
            // warning.
            if (dotQualified || reference.Parts.Count > 1)
            {
                result.Kind = ScriptResolutionKind.Unresolved;
                result.Code = dotQualified ? AnalyzerDiagnosticCodes.UnknownProcedure : AnalyzerDiagnosticCodes.UnknownRoutine;
                result.Message = (dotQualified ? "Unknown procedure " : "Unknown routine ") + string.Join(".", reference.Parts) + ".";
                return;
            }
            // A bare one-part name that the catalog does not know stays None.
            result.Kind = ScriptResolutionKind.None;
        }

        /// <summary>
        /// Case-insensitive prefix test used by ProcedureCall to treat routine names with these
        /// prefixes as System.
        /// </summary>
        bool IsSystemPrefix(string name) =>
            name.StartsWith("dbms_", StringComparison.OrdinalIgnoreCase)
            || name.StartsWith("xmltype.", StringComparison.OrdinalIgnoreCase)
            || name.StartsWith("faas_", StringComparison.OrdinalIgnoreCase)
            || name.StartsWith("pgsl_", StringComparison.OrdinalIgnoreCase)
            || name.StartsWith("pkg_", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Matches an unqualified name against script declarations of kind Unknown, Function or
        /// View that appear earlier. A Function declaration makes the name a function input; the
        /// other kinds make it a routine variable.
        /// </summary>
        void ColumnReference(ScriptReference reference, ScriptResolution result)
        {
            var name = reference.Parts[0];
            var declaration = Declaration(name, reference.Start, reference.BatchIndex,
                ScriptDeclarationKind.Unknown, ScriptDeclarationKind.Function, ScriptDeclarationKind.View);
            if (declaration == null)
            {
                result.Kind = ScriptResolutionKind.None;
                return;
            }
            result.Declaration = declaration;
            result.Kind = declaration.Kind == ScriptDeclarationKind.Function ? ScriptResolutionKind.FunctionInput
                : ScriptResolutionKind.RoutineVariable;
        }

        /// <summary>
        /// Resolves function-like references, which include column references that look like calls.
        /// Dotted forms bind their qualifier to a dataset, one-part names go to column or alias
        /// lookup, and multi-part names bind a column within the qualifying dataset.
        /// </summary>
        void RoutineCall(ScriptReference reference, int cursor, ScriptResolution result)
        {
            int last = reference.Parts.Count - 1;
            bool dotQualified = reference.Kind == ScriptReferenceKind.DotQualifiedFunction;
            // A dotted function with only one part has no qualifier to bind.
            if (dotQualified && reference.Parts.Count == 1)
            {
                result.Kind = ScriptResolutionKind.None;
                return;
            }
            // Without a scope there are no datasets to search.
            if (reference.Scope == null)
            {
                result.Kind = ScriptResolutionKind.None;
                return;
            }

            // For a dotted function the qualifier, meaning all parts but the last, must name a
            // dataset, and the result describes that dataset rather than the function.
            if (dotQualified)
            {
                var qualifier = reference.Parts.Take(last).ToList();
                var dataset = RoutineCallDataset(qualifier, reference.Scope, reference);
                if (dataset != null)
                {
                    BindSource(result, dataset.Source, dataset.Info);
                    return;
                }
                // No warning is given while some source's columns are unknown or there are no
                // sources, because the name might belong to one of them.
                if (SourceColumnsUnknown(reference.Scope))
                {
                    result.Kind = ScriptResolutionKind.None;
                    return;
                }
                result.Kind = ScriptResolutionKind.Unresolved;
                result.Code = AnalyzerDiagnosticCodes.UnknownRelation;
                result.Message = "Unknown column or relation " + string.Join(".", qualifier) + ".";
                return;
            }

            // A QualifiedHomonym is resolved against the statement's target table; any other
            // one-part name is treated as a possible column.
            if (reference.Parts.Count == 1)
            {
                if (reference.Kind == ScriptReferenceKind.QualifiedHomonym) ColumnAliasReference(reference, result);
                else HomonymCall(reference, result);
                return;
            }

            // For t.col the qualifier is [t]; for s.t.col it is [s, t].
            var qualifierParts = reference.Parts.Take(last).ToList();
            var qualifierDataset = RoutineCallDataset(qualifierParts, reference.Scope, reference);
            if (cursor < last)
            {
                // The cursor on the last qualifier part, the t in s.t.col, binds to the matched
                // dataset.
                if (qualifierDataset != null && cursor == qualifierParts.Count - 1)
                {
                    BindSource(result, qualifierDataset.Source, qualifierDataset.Info);
                    return;
                }
                // A one-part qualifier that is a reserved word and matches no dataset gets a fixed
                // QueryAlias result instead of a warning.
                if (qualifierDataset == null && qualifierParts.Count == 1 && reservedQualifiers.Contains(qualifierParts[0]))
                {
                    result.Kind = ScriptResolutionKind.QueryAlias;
                    result.Message = "() is an aggregate.";
                    return;
                }
                // An unmatched qualifier under the cursor is reported only when all source columns
                // are known.
                if (qualifierDataset == null && cursor == qualifierParts.Count - 1 && !SourceColumnsUnknown(reference.Scope))
                {
                    result.Kind = ScriptResolutionKind.Unresolved;
                    result.Code = AnalyzerDiagnosticCodes.UnknownRelation;
                    result.Message = "Unknown column or relation " + string.Join(".", qualifierParts) + ".";
                    return;
                }
                // Other qualifier positions fall back to schema or catalog classification.
                QualifierPart(reference.Parts, cursor, result);
                return;
            }

            if (qualifierDataset == null)
            {
                ScriptSource source;
                // With no matching dataset, a reserved-word qualifier may still resolve through
                // the statement target or an enclosing cursor.
                var synthetic = ResolveTableFunctionOutputContract(qualifierParts, reference, out source);
                if (synthetic != null)
                {
                    BindColumn(result, source, synthetic, reference.Parts[last]);
                    return;
                }
                // No catalog and no datasets in any enclosing scope means nothing could be
                // checked, so the result is None.
                if (!NameCatalog.IsLoaded && !HasDatasets(reference.Scope))
                {
                    result.Kind = ScriptResolutionKind.None;
                    return;
                }
                if (SourceColumnsUnknown(reference.Scope))
                {
                    result.Kind = ScriptResolutionKind.None;
                    return;
                }
                result.Kind = ScriptResolutionKind.Unresolved;
                result.Message = "Unknown column or relation " + string.Join(".", qualifierParts) + ".";
                result.Code = AnalyzerDiagnosticCodes.UnknownRelation;
                return;
            }
            // The normal path: the last part is checked against the columns of the dataset the
            // qualifier matched.
            BindColumn(result, qualifierDataset.Source, qualifierDataset.Info, reference.Parts[last]);
        }

        /// <summary>
        /// Binds expected against a source's column names. Unknown columns give None. A name not in
        /// a known list gives an UnknownColumn warning that mentions the source. A match records
        /// the column's spelling as the source lists it, plus its catalog metadata when available.
        /// </summary>
        void BindColumn(ScriptResolution result, ScriptSource source, CompletionContext sourceResult, string expected)
        {
            result.Source = source;
            if (sourceResult.Target != null) { result.Object = sourceResult.Target.ToRef(); result.DbObject = sourceResult.Target; }

            var columns = sourceResult.Names;
            if (columns == null)
            {
                result.Kind = ScriptResolutionKind.None;
                result.ColumnName = expected;
                return;
            }
            var match = columns.FirstOrDefault(c => Same(c, expected));
            if (match == null)
            {
                result.Kind = ScriptResolutionKind.Unresolved;
                result.Code = AnalyzerDiagnosticCodes.UnknownColumn;
                result.Message = "Unknown column " + expected + " in " + source.Name + ".";
                return;
            }
            result.Kind = ScriptResolutionKind.Column;
            // ColumnName takes the source's spelling, so ORDERID written in the query can bind as
            // OrderId.
            result.ColumnName = match;
            if (sourceResult.Columns != null)
                result.Column = sourceResult.Columns.FirstOrDefault(c => Same(c.Name, expected));
        }

        /// <summary>
        /// True if any enclosing scope has at least one source.
        /// </summary>
        bool HasDatasets(ScriptNode node)
        {
            foreach (var scope in EnclosingScopes(node))
                if (scope.Sources.Count > 0) return true;
            return false;
        }

        /// <summary>
        /// True when some source in the enclosing scopes has unknown columns, and also when there
        /// are no sources at all. Callers use it to hold back warnings that might be wrong. Each
        /// check resolves, and so caches, every source it visits until the first unknown one.
        /// </summary>
        bool SourceColumnsUnknown(ScriptNode node)
        {
            bool hasSource = false;
            foreach (var scope in EnclosingScopes(node))
                foreach (var source in scope.Sources)
                {
                    hasSource = true;
                    if (ResolveSource(source, node.BatchIndex).Names == null) return true;
                }
            return !hasSource;
        }

        /// <summary>
        /// Describes a dataset reference. An aliased source is always reported as QueryAlias;
        /// otherwise SourceKind decides. The catalog object, CTE and declaration are copied when
        /// present.
        /// </summary>
        void BindSource(ScriptResolution result, ScriptSource source, CompletionContext sourceResult)
        {
            result.Source = source;
            result.Kind = source.Alias != null ? ScriptResolutionKind.QueryAlias : SourceKind(source, sourceResult);
            if (sourceResult.Target != null) { result.Object = sourceResult.Target.ToRef(); result.DbObject = sourceResult.Target; }
            if (source.Cte != null) result.Cte = source.Cte;
            if (sourceResult.Declaration != null) result.Declaration = sourceResult.Declaration;
        }

        /// <summary>
        /// Maps a source to a resolution kind. The structural kinds map directly. Named and Cursor
        /// sources depend on the catalog result: System, then View, then None when nothing was
        /// bound, otherwise Table.
        /// </summary>
        static ScriptResolutionKind SourceKind(ScriptSource source, CompletionContext sourceResult)
        {
            switch (source.Kind)
            {
                case ScriptSourceKind.Cte: return ScriptResolutionKind.Cte;
                case ScriptSourceKind.Subquery: return ScriptResolutionKind.Subquery;
                case ScriptSourceKind.Table: return ScriptResolutionKind.DeclaredTable;
                case ScriptSourceKind.View: return ScriptResolutionKind.DeclaredView;
                case ScriptSourceKind.FunctionSource: return ScriptResolutionKind.Relation;
                default:
                    if (sourceResult.IsSystem) return ScriptResolutionKind.System;
                    if (sourceResult.Target is DbView) return ScriptResolutionKind.View;
                    if (sourceResult.Target == null) return ScriptResolutionKind.None;
                    return ScriptResolutionKind.Table;
            }
        }

        /// <summary>
        /// Finds the dataset a qualifier names, starting in the innermost scope. The first scope
        /// with any candidate wins, and within it a non-target source is preferred over the
        /// statement target.
        /// </summary>
        SourceMatch RoutineCallDataset(IReadOnlyList<string> qualifierParts, ScriptNode node, ScriptReference reference)
        {
            bool outerScope = false;
            foreach (var scope in EnclosingScopes(node))
            {
                var candidates = new List<ScriptSource>();
                // A one-part qualifier matches by source name. Longer qualifiers match an
                // unaliased source whose parts end with the qualifier, so [s, t] matches a source
                // written db.s.t. Failing that, they match an unaliased named source that the
                // catalog binds to the same object as the qualifier.
                foreach (var source in scope.Sources)
                    if (qualifierParts.Count == 1 && Same(source.Name, qualifierParts[0])) candidates.Add(source);
                    else if (qualifierParts.Count >= 2 && source.Parts.Count >= qualifierParts.Count && source.Alias == null && EndsWith(source.Parts, qualifierParts)) candidates.Add(source);
                    else if (qualifierParts.Count >= 2 && source.Alias == null && source.Kind == ScriptSourceKind.Named && Matches(source, qualifierParts, node)) candidates.Add(source);

                if (candidates.Count > 0)
                {
                    // Non-target sources are preferred, so in an UPDATE with a FROM clause the
                    // FROM copy of the table wins over the target.
                    var best = candidates.FirstOrDefault(c => !c.IsTarget) ?? candidates[0];
                    return new SourceMatch { Source = best, Info = ResolveSource(best, node.BatchIndex), IsOuterScope = outerScope };
                }
                // Every scope after the first is an outer scope, which the match records.
                outerScope = true;
            }
            return null;
        }

        /// <summary>
        /// Compares the tail of parts with suffix, case-insensitively. The caller guarantees that
        /// parts is at least as long as suffix.
        /// </summary>
        static bool EndsWith(IReadOnlyList<string> parts, IReadOnlyList<string> suffix)
        {
            for (int i = 0; i < suffix.Count; i++)
                if (!Same(parts[parts.Count - suffix.Count + i], suffix[i])) return false;
            return true;
        }

        /// <summary>
        /// True when the catalog is loaded, the source bound to a catalog object, and the first
        /// catalog match for the qualifier is that same object, compared with ==.
        /// </summary>
        bool Matches(ScriptSource source, IReadOnlyList<string> qualifierParts, ScriptNode node)
        {
            if (!NameCatalog.IsLoaded) return false;
            var sourceResult = ResolveSource(source, node.BatchIndex);
            if (sourceResult.Target == null) return false;
            var objects = NameCatalog.FindRelations(qualifierParts);
            return objects.Count > 0 && sourceResult.Target == objects[0];
        }

        CompletionContext ResolveTableFunctionOutputContract(IReadOnlyList<string> qualifierParts, ScriptReference reference, out ScriptSource source)
        {
            source = null;
            // Applies only to a one-part qualifier that is one of the reserved words.
            if (qualifierParts.Count != 1 || !reservedQualifiers.Contains(qualifierParts[0])) return null;

            // The first enclosing scope that has a target supplies the columns. A non-target
            // source with the same name in that scope is preferred over the target itself.
            foreach (var scope in EnclosingScopes(reference.Scope))
            {
                var target = scope.Sources.FirstOrDefault(s => s.IsTarget);
                if (target == null) continue;
                var targetResult = ResolveSource(target, reference.Scope.BatchIndex);
                var outer = scope.Sources.FirstOrDefault(s => !s.IsTarget && Same(s.Name, target.Name));
                if (outer != null)
                {
                    source = outer;
                    return ResolveSource(outer, reference.Scope.BatchIndex);
                }
                source = target;
                return targetResult;
            }

            // When no scope has a target, the reference's nearest enclosing Cursor node is used.
            // The search ends at that first cursor node whether or not it contains a relation.
            for (var node = reference.Scope; node != null; node = node.Parent)
            {
                if (node.Kind != ScriptNodeKind.Cursor) continue;
                var cursorNode = node;
                var relation = document.GetReferences(cursorNode.BatchIndex).FirstOrDefault(r => r.Kind == ScriptReferenceKind.Qualified && r.Scope == null
                    && r.Start >= cursorNode.Start && r.Start < cursorNode.End);
                // The cursor's relation is the first qualified reference without a scope inside
                // the cursor's span. The synthetic source is named by the reserved qualifier and
                // spans that relation.
                if (relation == null) return null;
                var synthetic = new ScriptSource
                {
                    Kind = ScriptSourceKind.Named,
                    Name = qualifierParts[0],
                    Parts = relation.Parts,
                    Start = relation.Start,
                    End = relation.End,
                    NameStart = relation.Start,
                    NameEnd = relation.End
                };
                source = synthetic;
                return ResolveSource(synthetic, cursorNode.BatchIndex);
            }
            return null;
        }

        /// <summary>
        /// Resolves a one-part name that could be a column. Sources are tried innermost scope
        /// first, stopping at the first scope that offers the name. After that come select-list
        /// aliases, and a warning is given only when every dataset's columns are known.
        /// </summary>
        void HomonymCall(ScriptReference reference, ScriptResolution result)
        {
            var name = reference.Parts[0];
            var candidates = new List<SourceMatch>();
            bool unknownDataset = false;
            bool outerScope = false;
            bool hasDatasets = false;

            foreach (var scope in EnclosingScopes(reference.Scope))
            {
                foreach (var source in scope.Sources)
                {
                    // In Oracle, a trigger target that duplicates another source in the same scope
                    // is skipped, so the same table is not counted twice as a candidate.
                    if (InTriggerNewOldWhen(scope, source)) continue;
                    hasDatasets = true;
                    var resolved = ResolveSource(source, reference.Scope.BatchIndex);
                    // One source with unknown columns is enough to hold back the final warning,
                    // even if a later scope has a match.
                    if (resolved.Names == null) unknownDataset = true;
                    else if (resolved.Names.Any(c => Same(c, name)))
                        candidates.Add(new SourceMatch { Source = source, Info = resolved, IsOuterScope = outerScope });
                }
                // Stopping here lets an inner column shadow an outer one of the same name.
                if (candidates.Count > 0) break;
                outerScope = true;
            }

            if (candidates.Count == 1)
            {
                BindColumn(result, candidates[0].Source, candidates[0].Info, name);
                return;
            }
            // Two or more sources in the same scope offering the name give an AmbiguousColumn
            // result listing all of them, and the first is kept as Source.
            if (candidates.Count > 1)
            {
                result.Kind = ScriptResolutionKind.Ambiguous;
                result.Candidates = candidates.Select(c => c.Source).ToList();
                result.Code = AnalyzerDiagnosticCodes.AmbiguousColumn;
                result.Message = "Unknown column " + name + " in datasets " + string.Join(", ", candidates.Select(c => c.Source.Name)) + ".";
                result.Source = candidates[0].Source;
                return;
            }

            // A select-list alias with the name, in any enclosing scope, is accepted when no
            // dataset column matched.
            foreach (var scope in EnclosingScopes(reference.Scope))
            {
                var item = scope.SelectItems.FirstOrDefault(i => i.IsAlias && Same(i.Name, name));
                if (item != null)
                {
                    result.Kind = ScriptResolutionKind.ColumnAlias;
                    result.SelectItem = item;
                    return;
                }
            }

            // No warning when there were no datasets, some columns were unknown, or the name is a
            // bare built-in such as a constant or pseudo-column.
            if (!hasDatasets || unknownDataset || BareFunctionSet().Contains(name))
            {
                result.Kind = ScriptResolutionKind.None;
                return;
            }
            result.Kind = ScriptResolutionKind.Unresolved;
            result.Code = AnalyzerDiagnosticCodes.UnknownColumn;
            result.Message = "Unknown column " + name + ".";
        }

        /// <summary>
        /// Oracle only: decides whether a named statement target should be ignored because another
        /// named source in the same scope stands for the same table.
        /// </summary>
        bool InTriggerNewOldWhen(ScriptScope scope, ScriptSource source)
        {
            if (dialectId != DialectIds.Oracle || !source.IsTarget || source.Kind != ScriptSourceKind.Named) return false;
            var others = scope.Sources.Where(s => !s.IsTarget && s.Kind == ScriptSourceKind.Named).ToList();
            if (others.Count == 0) return false;
            // An exact match is another source with the same name whose trailing path agrees.
            if (others.Any(s => Same(s.Name, source.Name) && SamePath(s, source))) return true;
            // Otherwise, exactly one other source whose last part is the target's name and whose
            // path agrees counts, provided the target has no alias of its own.
            return others.Where(s => s.Parts.Count > 0 && Same(s.Parts[s.Parts.Count - 1], source.Name) && SamePath(s, source)).ToList().Count == 1
                && source.Alias == null;
        }

        /// <summary>
        /// Compares trailing parts over the shorter path. [s, t] and [t] agree; [a, t] and [b, t]
        /// do not. An empty path agrees with anything.
        /// </summary>
        static bool SamePath(ScriptSource a, ScriptSource b)
        {
            int common = Math.Min(a.Parts.Count, b.Parts.Count);
            for (int i = 1; i <= common; i++)
                if (!Same(a.Parts[a.Parts.Count - i], b.Parts[b.Parts.Count - i])) return false;
            return true;
        }

        void ColumnAliasReference(ScriptReference reference, ScriptResolution result)
        {
            var name = reference.Parts[0];
            // Uses only the scope attached to the reference's own node, not outer scopes.
            var node = reference.Scope.Scope;
            if (node == null) { result.Kind = ScriptResolutionKind.None; return; }
            var target = node.Sources.FirstOrDefault(s => s.IsTarget);
            if (target == null) { result.Kind = ScriptResolutionKind.None; return; }
            // A non-target source with the target's name is preferred over the target, as in
            // ResolveTableFunctionOutputContract.
            var source = node.Sources.FirstOrDefault(s => !s.IsTarget && Same(s.Name, target.Name)) ?? target;
            BindColumn(result, source, ResolveSource(source, reference.Scope.BatchIndex), name);
        }

        /// <summary>
        /// Finds the reference covering offset in its batch and which part of it the offset falls
        /// on. Compiler-directive and empty batches have no references.
        /// </summary>
        ScriptReference ReferenceAtCursor(int offset, out int partIndex)
        {
            partIndex = -1;
            int batchIndex = document.BatchIndexAt(offset);
            var batch = document.GetBatchView()[batchIndex];
            if (batch.Kind == ScriptBatchKind.CompilerDirective || batch.IsEmpty) return null;
            var refs = document.GetReferences(batchIndex);
            // Binary search for the last reference starting at or before offset, which assumes the
            // batch's references are sorted by Start. An empty list leaves candidate at -1 and
            // returns null.
            int lo = 0, hi = refs.Count - 1, candidate = -1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                if (refs[mid].Start <= offset) { candidate = mid; lo = mid + 1; }
                else hi = mid - 1;
            }
            // Only the candidate and up to three references before it are checked. Since End is
            // inclusive, an offset just after the last character still counts.
            for (int i = candidate; i >= 0 && i >= candidate - 3; i--)
            {
                var reference = refs[i];
                if (offset < reference.Start || offset > reference.End) continue;
                // Defaults to the last part. An offset inside a part selects that part, and an
                // offset past a part's end moves to the next part.
                partIndex = reference.Parts.Count - 1;
                for (int n = 0; n < reference.Parts.Count; n++)
                {
                    if (offset >= reference.PartStarts[n] && offset <= reference.PartEnds[n]) { partIndex = n; break; }
                    if (reference.PartEnds[n] < offset) partIndex = Math.Min(n + 1, reference.Parts.Count - 1);
                }
                // An offset in the gap between two parts, such as a space around the dot, selects
                // the part before the gap.
                for (int n = 0; n < reference.Parts.Count - 1; n++)
                    if (offset > reference.PartEnds[n] && offset < reference.PartStarts[n + 1]) { partIndex = n; break; }
                return reference;
            }
            return null;
        }

        /// <summary>
        /// Resolves whatever is at a text offset. It tries, in order: a reference; the name of a
        /// CTE definition; a source alias, select alias or CTE name in the enclosing scopes; and
        /// finally a declaration name. It returns null if none covers the offset.
        /// </summary>
        public ScriptResolution ResolveAt(int offset)
        {
            int partIndex;
            var reference = ReferenceAtCursor(offset, out partIndex);
            if (reference != null) return Resolve(reference, partIndex);

            var semanticNode = document.NodeAt(offset);
            // Walks up from the node at offset to find a CTE definition whose name the offset may
            // be on.
            for (var node = semanticNode; node != null; node = node.Parent)
                if (node.Kind == ScriptNodeKind.Cte && node.Name != null)
                {
                    // Only offsets from the node start to two characters past the name length
                    // count. Beyond that the walk stops instead of trying outer CTEs.
                    if (offset < node.Start || offset > node.Start + node.Name.Length + 2) break;
                    var cte = CteAt(node);
                    if (cte == null) break;
                    return new ScriptResolution { Kind = ScriptResolutionKind.Cte, Text = cte.Name, Start = cte.NameStart, End = cte.NameEnd, Cte = cte };
                }

            // When no node owns a scope, owner is null and the loop below yields nothing, so
            // owner.BatchIndex is never read on null.
            var owner = ScopeOwner(semanticNode);
            foreach (var scope in EnclosingScopes(owner))
            {
                foreach (var source in scope.Sources)
                {
                    if (source.AliasStart >= 0 && offset >= source.AliasStart && offset <= source.AliasEnd)
                    {
                        var alias = new ScriptResolution { Text = source.Alias, Start = source.AliasStart, End = source.AliasEnd };
                        BindSource(alias, source, ResolveSource(source, owner.BatchIndex));
                        // Forced to QueryAlias because the offset is on the alias itself, whatever
                        // the underlying source is.
                        alias.Kind = ScriptResolutionKind.QueryAlias;
                        return alias;
                    }
                }
                foreach (var item in scope.SelectItems)
                    if (item.AliasStart >= 0 && offset >= item.AliasStart && offset <= item.AliasEnd)
                        return new ScriptResolution { Kind = ScriptResolutionKind.ColumnAlias, Text = item.Name, Start = item.AliasStart, End = item.AliasEnd, SelectItem = item };
                foreach (var cte in scope.Ctes)
                    if (offset >= cte.NameStart && offset <= cte.NameEnd)
                        return new ScriptResolution { Kind = ScriptResolutionKind.Cte, Text = cte.Name, Start = cte.NameStart, End = cte.NameEnd, Cte = cte };
            }

            // Declarations from every batch are considered; the first whose name span covers the
            // offset wins.
            foreach (var declaration in Declarations())
                if (offset >= declaration.NameStart && offset <= declaration.NameEnd)
                    return new ScriptResolution {
                        Kind = Declared(declaration),
                        Text = declaration.Name,
                        Start = declaration.NameStart,
                        End = declaration.NameEnd,
                        Declaration = declaration
                    };
            return null;
        }

        /// <summary>
        /// Finds the CTE entry whose query is node by searching the scopes in the subtree of node's
        /// parent.
        /// </summary>
        static ScriptCte CteAt(ScriptNode node) => CteBoundTo(node.Parent, node);
        static ScriptCte CteBoundTo(ScriptNode node, ScriptNode owner)
        {
            if (node == null) return null;
            if (node.Scope != null)
                foreach (var cte in node.Scope.Ctes)
                    if (cte.Query == owner) return cte;
            foreach (var child in node.Children)
            {
                var found = CteBoundTo(child, owner);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Maps a declaration kind to the resolution kind used when the cursor is on its name. Any
        /// other kind is a routine variable.
        /// </summary>
        static ScriptResolutionKind Declared(ScriptDeclaration declaration)
        {
            switch (declaration.Kind)
            {
                case ScriptDeclarationKind.View: return ScriptResolutionKind.DeclaredView;
                case ScriptDeclarationKind.Table: return ScriptResolutionKind.DeclaredTable;
                case ScriptDeclarationKind.Trigger: return ScriptResolutionKind.TriggerPseudoColumn;
                case ScriptDeclarationKind.Function: return ScriptResolutionKind.FunctionInput;
                case ScriptDeclarationKind.Sequence: return ScriptResolutionKind.SequencePseudoColumn;
                default: return ScriptResolutionKind.RoutineVariable;
            }
        }

        /// <summary>
        /// Chooses the scope-owning node for completion at offset. If only whitespace with at most
        /// one line break lies just before offset, the node at the start of that whitespace is used
        /// when it is nested inside, or equal to, the node at offset.
        /// </summary>
        ScriptNode SemanticNode(int offset)
        {
            var semantic = ScopeOwner(document.NodeAt(offset));
            var text = document.Text;
            int start = offset;
            int breaks = 0;
            // The start <= text.Length guard stops an offset past the end of the text from
            // indexing out of range.
            while (start > 0 && start <= text.Length && char.IsWhiteSpace(text[start - 1]))
            {
                // A second line break, meaning a blank line, cancels the look-back, and the offset
                // itself is used.
                if (text[start - 1] == '\n' && ++breaks > 1) { start = offset; break; }
                start--;
            }
            if (start != offset)
            {
                var previous = ScopeOwner(document.NodeAt(start));
                // Contains checks that semantic is previous or one of its ancestors, so only a
                // deeper or equal node can replace it.
                if (previous != null && (semantic == null || Contains(previous, semantic))) return previous;
            }
            return semantic;
        }

        /// <summary>
        /// True when possibleParent is node or any ancestor of node.
        /// </summary>
        static bool Contains(ScriptNode node, ScriptNode possibleParent)
        {
            for (var current = node; current != null; current = current.Parent)
                if (current == possibleParent) return true;
            return false;
        }

        /// <summary>
        /// Lists every column available at offset, from all sources in all enclosing scopes,
        /// innermost first. Sources with unknown columns add nothing, and duplicate names are kept
        /// with their source.
        /// </summary>
        public IReadOnlyList<ScriptColumn> GetColumnsAt(int offset)
        {
            var result = new List<ScriptColumn>();
            var node = SemanticNode(offset);
            if (node == null) return result;
            bool outer = false;
            foreach (var scope in EnclosingScopes(node))
            {
                foreach (var source in scope.Sources)
                {
                    var resolved = ResolveSource(source, node.BatchIndex);
                    if (resolved.Names != null)
                        foreach (var column in resolved.Names)
                            result.Add(new ScriptColumn
                            {
                                Name = column,
                                SourceName = source.Name,
                                Source = source,
                                Column = resolved.Columns?.FirstOrDefault(c => Same(c.Name, column)),
                                IsOuter = outer
                            });
                }
                // Columns from every scope after the first are marked IsOuter.
                outer = true;
            }
            return result;
        }

        /// <summary>
        /// Lists every source visible at offset, innermost scope first, without removing
        /// duplicates.
        /// </summary>
        public IReadOnlyList<ScriptSource> GetSourcesAt(int offset)
        {
            var result = new List<ScriptSource>();
            var node = SemanticNode(offset);
            if (node == null) return result;
            foreach (var scope in EnclosingScopes(node))
                result.AddRange(scope.Sources);
            return result;
        }

        /// <summary>
        /// Lists the CTEs visible at offset. Names are deduplicated case-insensitively, and since
        /// inner scopes come first, an inner CTE hides an outer one with the same name.
        /// </summary>
        public IReadOnlyList<ScriptCte> GetCtesAt(int offset)
        {
            var result = new List<ScriptCte>();
            var node = SemanticNode(offset);
            if (node == null) return result;
            foreach (var scope in EnclosingScopes(node))
                foreach (var cte in scope.Ctes)
                    if (!result.Any(c => Same(c.Name, cte.Name))) result.Add(cte);
            return result;
        }

        /// <summary>
        /// Produces a warning for every reference that resolves to Unresolved or Ambiguous, batch
        /// by batch, skipping compiler-directive and empty batches.
        /// </summary>
        public IReadOnlyList<ScriptDiagnostic> GetDiagnostics()
        {
            var result = new List<ScriptDiagnostic>();
            for (int i = 0; i < document.BatchCount; i++)
            {
                var batch = document.GetBatchView()[i];
                if (batch.Kind == ScriptBatchKind.CompilerDirective || batch.IsEmpty) continue;
                foreach (var reference in document.GetReferences(i))
                {
                    // References without a scope are only checked when they are procedure or
                    // routine calls.
                    if (reference.Scope == null && reference.Kind != ScriptReferenceKind.DotQualifiedRoutine && reference.Kind != ScriptReferenceKind.Routine) continue;
                    // Unqualified references are never reported, and a one-part dotted function
                    // always resolves to None.
                    if (reference.Kind == ScriptReferenceKind.Unqualified) continue;
                    if (reference.Kind == ScriptReferenceKind.DotQualifiedFunction && reference.Parts.Count == 1) continue;
                    var resolution = Resolve(reference, -1);
                    // Everything except Unresolved and Ambiguous, including None results from
                    // missing catalogs or failed analysis, produces no diagnostic.
                    if (resolution.Kind != ScriptResolutionKind.Unresolved && resolution.Kind != ScriptResolutionKind.Ambiguous) continue;
                    // When the resolution set no code, one is chosen from the reference kind.
                    var code = resolution.Code ?? (reference.Kind == ScriptReferenceKind.Qualified ? AnalyzerDiagnosticCodes.UnknownRelation
                        : reference.Kind == ScriptReferenceKind.DotQualifiedRoutine ? AnalyzerDiagnosticCodes.UnknownProcedure
                        : reference.Kind == ScriptReferenceKind.Routine ? AnalyzerDiagnosticCodes.UnknownRoutine
                        : AnalyzerDiagnosticCodes.UnknownColumn);
                    // Column warnings underline just the resolved part; relation and routine
                    // warnings underline the whole reference.
                    int start = code == AnalyzerDiagnosticCodes.UnknownColumn || code == AnalyzerDiagnosticCodes.AmbiguousColumn ? resolution.Start : reference.Start;
                    int end = code == AnalyzerDiagnosticCodes.UnknownColumn || code == AnalyzerDiagnosticCodes.AmbiguousColumn ? resolution.End : reference.End;
                    // Length is at least 1, so an empty span still gets a visible mark.
                    result.Add(new ScriptDiagnostic
                    {
                        Code = code,
                        Severity = ScriptSeverity.Warning,
                        Message = resolution.Message,
                        Start = start,
                        Length = Math.Max(1, end - start),
                        Line = document.LineOf(start)
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Keyword sets per dialect id, shared across all resolvers and filled on first use under a
        /// lock on each dictionary.
        /// </summary>
        static readonly Dictionary<string, HashSet<string>> aggregateCache = new Dictionary<string, HashSet<string>>();
        static readonly Dictionary<string, HashSet<string>> bareFunctionCache = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Case-insensitive words that, as a one-part qualifier, trigger the special handling in
        /// RoutineCall and ResolveTableFunctionOutputContract.
        /// </summary>
        static readonly HashSet<string> reservedQualifiers = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "COMMIT", "ROLLBACK", "EXECUTE", "EXEC", "DECLARE", "PRAGMA" };

        /// <summary>
        /// A dataset found for a qualifier or column: the source, its resolved context, and whether
        /// it came from a scope outside the innermost one.
        /// </summary>
        sealed class SourceMatch
        {
            public ScriptSource Source;
            public CompletionContext Info;
            public bool IsOuterScope;
        }
    }
}
