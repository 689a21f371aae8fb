/*
 * MetadataSearch turns a DatabaseSnapshot and an ObjectSearchRequest into a SearchResults, sorted
 * for display. Universe is the shared source: it yields the snapshot's objects filtered by kind
 * and schema, in the order tables, views, routines, triggers, sequences, synonyms, types, then
 * system tables and views. ListAll adds every object it yields. Run adds only those whose name,
 * column names or parameter names match the request text. Both go through SearchResults.FindOrAdd,
 * which stops the scan once MaxResults is reached, and both finish by sorting with KindOrder and
 * the qualified name. Schemas reuses Universe to collect schema names for the filter.
 */
namespace TalnoTo.NavigatorModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using TalnoTo.Models;

    /// <summary>
    /// Finds objects in a snapshot by name, columns and parameters.
    /// </summary>
    /// <remarks>
    /// Pure: the same snapshot and request always give the same hits.
    ///
    /// Source code is not matched here; code hits are attached by the host through
    /// <see cref="SearchResults.AddCode"/>.
    /// </remarks>
    public static class MetadataSearch
    {
        /// <summary>Tables, then views, then code: the order results are worth showing in.</summary>
        public static int KindOrder(SearchKind kind)
        {
            // Kinds without a case here, such as Type and Any, fall to 7, so a Type hit sorts
            // after a Synonym hit (6).
            switch (kind)
            {
                case SearchKind.Table:
                    return 0;
                case SearchKind.View:
                    return 1;
                case SearchKind.Procedure:
                    return 2;
                case SearchKind.Function:
                    return 3;
                case SearchKind.Trigger:
                    return 4;
                case SearchKind.Sequence:
                    return 5;
                case SearchKind.Synonym:
                    return 6;
                default:
                    return 7;
            }
        }

        /// <summary>
        /// Three kinds take their label from the string table; every other kind shows its enum
        /// name, so Table shows as "Table".
        /// </summary>
        public static string KindText(SearchKind kind)
        {
            switch (kind)
            {
                case SearchKind.Procedure:
                    return Strings.StringTable.Text310();
                case SearchKind.Function:
                    return Strings.StringTable.Text311();
                case SearchKind.Type:
                    return Strings.StringTable.Text312();
                default:
                    return kind.ToString();
            }
        }

        /// <summary>
        /// PackageFunction folds into Function, and any unlisted object kind becomes Any, which a
        /// specific kind filter in Universe then rejects.
        /// </summary>
        public static SearchKind KindOf(DbObject o)
        {
            switch (o.Kind)
            {
                case ObjectKind.Table:
                    return SearchKind.Table;
                case ObjectKind.View:
                    return SearchKind.View;
                case ObjectKind.Procedure:
                    return SearchKind.Procedure;
                case ObjectKind.Function:
                case ObjectKind.PackageFunction:
                    return SearchKind.Function;
                case ObjectKind.Trigger:
                    return SearchKind.Trigger;
                case ObjectKind.Sequence:
                    return SearchKind.Sequence;
                case ObjectKind.Synonym:
                    return SearchKind.Synonym;
                case ObjectKind.UserType:
                    return SearchKind.Type;
                default:
                    return SearchKind.Any;
            }
        }

        /// <summary>
        /// Whether the object is a system object is decided by the caller, which checks it against
        /// the snapshot's SystemObjects.
        /// </summary>
        internal static SearchHit CreateHit(DbObject c, bool isSystem)
        {
            var kind = KindOf(c);

            return new SearchHit
            {
                Object = c,
                Ref = c.ToRef(),
                Kind = kind,
                KindText = KindText(kind),
                Display = Qualified(c),
                IsSystem = isSystem,
            };
        }

        public static string Qualified(DbObject o)
        {
            // A null or empty schema gives the bare name; schema "dbo" and name "Orders" give
            // "dbo.Orders".
            return string.IsNullOrEmpty(o.Schema) ? o.Name : o.Schema + "." + o.Name;
        }

        /// <summary>Everything the filters allow, in the order results are shown in.</summary>
        public static IEnumerable<DbObject> Universe(
            DatabaseSnapshot snapshot,
            SearchKind kind,
            string schema,
            bool includeSystem)
        {
            // With no snapshot the sequence is empty rather than throwing.
            if (snapshot == null) yield break;

            // A null schema turns the filter off, and so does an empty one. Otherwise the match is
            // case-insensitive, and an object with no schema fails it.
            var schemaOk = schema == null
                ? new Func<DbObject, bool>(c => true)
                : c => string.IsNullOrEmpty(schema) || string.Equals(c.Schema, schema, StringComparison.OrdinalIgnoreCase);

            // SearchKind.Any lets every kind through; any other value lets through only that exact
            // kind.
            var kindOk = new Func<SearchKind, bool>(k => kind == SearchKind.Any || kind == k);

            if (kindOk(SearchKind.Table))
                foreach (var c in snapshot.Tables) if (schemaOk(c)) yield return c;

            if (kindOk(SearchKind.View))
                foreach (var c in snapshot.Views) if (schemaOk(c)) yield return c;

            // Routines mix procedures and functions, so each one is mapped through KindOf instead
            // of being gated by a single kind check.
            foreach (var c in snapshot.Routines)
                if (kindOk(KindOf(c)) && schemaOk(c))
                    yield return c;

            if (kindOk(SearchKind.Trigger))
                foreach (var c in snapshot.Triggers) if (schemaOk(c)) yield return c;

            if (kindOk(SearchKind.Sequence))
                foreach (var c in snapshot.Sequences) if (schemaOk(c)) yield return c;

            if (kindOk(SearchKind.Synonym))
                foreach (var c in snapshot.Synonyms) if (schemaOk(c)) yield return c;

            if (kindOk(SearchKind.Type))
                foreach (var c in snapshot.UserTypes) if (schemaOk(c)) yield return c;

            // System objects come after all user objects and are limited to tables and views, but
            // still pass the same kind and schema filters.
            if (includeSystem && snapshot.SystemObjects != null)
                foreach (var c in snapshot.SystemObjects)
                {
                    if (c.Kind != ObjectKind.Table && c.Kind != ObjectKind.View) continue;
                    if (!kindOk(KindOf(c))) continue;
                    if (schemaOk(c)) yield return c;
                }
        }

        /// <summary>
        /// Every object the filters allow, with no text to match.
        ///
        /// A kind and schema browser: with nothing typed it lists, without going through
        /// <c>TextMatcher</c>.
        /// </summary>
        public static SearchResults ListAll(DatabaseSnapshot snapshot, ObjectSearchRequest request)
        {
            var results = new SearchResults { MaxResults = request.MaxResults };
            if (snapshot == null) return results;

            // The set exists only to mark hits as system objects; when system objects are excluded
            // it stays null and every hit is marked non-system.
            var systemObjects = request.IncludeSystem && snapshot.SystemObjects != null
                ? new HashSet<DbObject>(snapshot.SystemObjects)
                : null;

            foreach (var o in Universe(snapshot, request.Kind, request.Schema, request.IncludeSystem))
            {
                // With create set, FindOrAdd returns null only when the limit is reached, so
                // breaking here ends the scan instead of skipping one object.
                if (results.FindOrAdd(o, create: true, make: () => CreateHit(o, systemObjects != null && systemObjects.Contains(o))) == null)
                    break; // MaxResults hit - Truncated is already set.
            }

            // Universe order is by collection, not by name, so the final order comes from this
            // sort.
            results.Sort();
            return results;
        }

        /// <summary>Schemas worth offering in the schema filter: those of the searchable objects.</summary>
        public static List<string> Schemas(DatabaseSnapshot snapshot)
        {
            // Names are compared ignoring case under the current culture, so "dbo" and "DBO"
            // collapse into one entry.
            var set = new SortedSet<string>(StringComparer.CurrentCultureIgnoreCase);
            if (snapshot == null) return set.ToList();

            // System objects are left out, and a null schema disables the schema filter, so every
            // user object's schema is considered.
            foreach (var o in Universe(snapshot, SearchKind.Any, null, includeSystem: false))
                if (!string.IsNullOrEmpty(o.Schema)) set.Add(o.Schema);

            return set.ToList();
        }

        public static IEnumerable<DbColumn> ColumnsOf(DbObject o)
        {
            // For a routine the columns are its result columns; any other object type yields an
            // empty sequence rather than null.
            switch (o)
            {
                case DbTable t:
                    return t.Columns;
                case DbView v:
                    return v.Columns;
                case DbRoutine r:
                    return r.ResultColumns;
                default:
                    return Array.Empty<DbColumn>();
            }
        }

        public static string ParameterText(DbParameter p)
        {
            // An unnamed parameter is shown by its position, so position 2 becomes "#2".
            return string.IsNullOrEmpty(p.Name) ? "#" + p.Position : p.Name;
        }

        /// <summary>
        /// Names, columns and parameters. Code is not matched here - see the class note.
        /// </summary>
        /// <param name="timedOut">Regex timeouts hit, so a pathological pattern is reported, not silent.</param>
        public static SearchResults Run(
            DatabaseSnapshot snapshot,
            ObjectSearchRequest request,
            out string error,
            out int timedOut)
        {
            error = null;
            timedOut = 0;

            var results = new SearchResults { MaxResults = request.MaxResults };
            // Create reports a bad pattern through error and returns null, which the check below
            // turns into empty results.
            var matcher = TextMatcher.Create(request.Text, request.Options, true, out error);
            // Empty text matches nothing here - see TextMatcher. A search box that was left empty
            // would otherwise return every object in the snapshot.
            if (matcher == null || matcher.IsEmpty || snapshot == null)
                return results;

            bool inNames = (request.In & SearchIn.Names) != 0;
            bool inColumns = (request.In & SearchIn.Columns) != 0;
            bool inParameters = (request.In & SearchIn.Parameters) != 0;

            // If the request names no place to look, nothing can match and the empty result is
            // returned.
            if (!inNames && !inColumns && !inParameters)
                return results;

            int timeouts = 0;

            // Every match goes through this local function, so each regex timeout is counted in
            // one place via the captured counter.
            bool Match(string s)
            {
                try
                {
                    // A null name never matches and is not passed to the matcher.
                    return s != null && matcher.IsMatch(s);
                }
                catch (RegexMatchTimeoutException)
                {
                    // A timed-out match counts as no match, and the scan carries on with the next
                    // string.
                    timeouts++;
                    return false;
                }
            }

            var systemObjects = request.IncludeSystem && snapshot.SystemObjects != null
                ? new HashSet<DbObject>(snapshot.SystemObjects)
                : null;

            foreach (var o in Universe(snapshot, request.Kind, request.Schema, request.IncludeSystem))
            {
                bool nameHit = inNames && Match(o.Name);

                List<string> cols = null;
                // The list is created only on the first matching column, so a null list means no
                // column matched.
                if (inColumns)
                    foreach (var c in ColumnsOf(o))
                        if (Match(c.Name))
                            (cols ?? (cols = new List<string>())).Add(c.Name);

                List<string> pars = null;
                // Only routines have parameters. Each match is stored in its display form, so an
                // unnamed one shows as its position.
                if (inParameters && o is DbRoutine r)
                    foreach (var p in r.Parameters)
                        if (Match(p.Name))
                            (pars ?? (pars = new List<string>())).Add(ParameterText(p));

                // Objects with no match of any kind are skipped before they can count toward
                // MaxResults.
                if (!nameHit && cols == null && pars == null) continue;

                var hit = results.FindOrAdd(o, create: true, make: () => CreateHit(o, systemObjects != null && systemObjects.Contains(o)));
                // A null hit means the limit was reached; Truncated is already set.
                if (hit == null) break; // MaxResults hit - Truncated is already set.

                hit.InName = nameHit;
                if (cols != null) hit.Columns.AddRange(cols);
                if (pars != null) hit.Parameters.AddRange(pars);
            }

            // The timeout count is copied out after the scan, including when the limit cut it
            // short. The early returns above leave it at 0.
            timedOut = timeouts;

            // Hits are added in Universe order; this sort puts them in kind order, then by
            // qualified name.
            results.Sort();
            return results;
        }
    }
}
