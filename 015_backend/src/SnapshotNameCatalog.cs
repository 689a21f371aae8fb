/*
 * Resolves and classifies database object names entirely from an in-memory snapshot. The
 * constructor indexes tables and views together and routines separately by name,
 * case-insensitively, and gathers schema and catalog names from explicit listings and from the
 * relations themselves. Queries then read those indexes or the snapshot. Dialect rules, keyed on
 * the lower-cased dialect id, decide which schemas are always accepted and which multi-part names
 * count as system or external.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Analysis
{
    /// <summary>
    /// Answers name questions from an in-memory snapshot. Names are resolved against the cached
    /// snapshot without live database I/O, so the semantic layer answers at once.
    /// </summary>
    public sealed partial class SnapshotNameCatalog : INameCatalog
    {
        /// <summary>
        /// Checked against the last name part for the Generic dialect.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<string> SystemPathNames =
            new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
                { "dual", "DUAL", "master" };

        private readonly DatabaseSnapshot _snapshot;
        private readonly ProviderCapabilities _caps;
        private readonly string _dialectId;
        private readonly string _currentDatabase;
        /// <summary>
        /// Keeps a list per name because one name can occur several times, for example a table in
        /// two schemas; tables and views share this index.
        /// </summary>
        private readonly Dictionary<string, List<DbObject>> _relationsByName =
            new Dictionary<string, List<DbObject>>(System.StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<DbRoutine>> _routinesByName =
            new Dictionary<string, List<DbRoutine>>(System.StringComparer.OrdinalIgnoreCase);
        private readonly System.Collections.Generic.HashSet<string> _schemaNames =
            new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
        private readonly System.Collections.Generic.HashSet<string> _catalogNames =
            new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        public SnapshotNameCatalog(
            DatabaseSnapshot snapshot,
            ProviderCapabilities capabilities,
            string dialectId,
            string currentDatabase,
            string defaultSchema = null)
        {
            _snapshot = snapshot;
            _caps = capabilities;
            // A null dialect falls back to Oracle, and the id is lower-cased before every later
            // comparison with dialect ids.
            _dialectId = (dialectId ?? DialectIds.Oracle).ToLowerInvariant();
            _currentDatabase = currentDatabase;
            // An explicit default schema wins; otherwise Oracle and PostgreSQL get their dialect
            // defaults and every other dialect gets null.
            DefaultSchema = defaultSchema
                ?? (_dialectId == DialectIds.Oracle ? DialectDefaults.OracleDefaultSchema
                    : _dialectId == DialectIds.PostgreSql ? DialectDefaults.PostgreSqlDefaultSchema
                    : null);

            foreach (DbTable t in snapshot.Tables)   Add(_relationsByName, t.Name, t);
            foreach (DbView v in snapshot.Views)     Add(_relationsByName, v.Name, v);
            foreach (DbRoutine r in snapshot.Routines) Add(_routinesByName, r.Name, r);
            // Listed schema and catalog names skip nulls but, unlike the relation-derived names
            // below, accept empty strings.
            foreach (DbSchema s in snapshot.Schemas) if (s.Name != null) _schemaNames.Add(s.Name);
            foreach (DbCatalog c in snapshot.Catalogs) if (c.Name != null) _catalogNames.Add(c.Name);
            // Relation metadata also carries schema/catalog names — a dotted reference's
            // intermediate parts can be matched without a separate schema listing.
            foreach (DbObject rel in snapshot.Tables.Cast<DbObject>().Concat(snapshot.Views))
            {
                if (!string.IsNullOrEmpty(rel.Schema)) _schemaNames.Add(rel.Schema);
                if (!string.IsNullOrEmpty(rel.Catalog)) _catalogNames.Add(rel.Catalog);
            }
        }

        private static void Add<T>(Dictionary<string, List<T>> map, string key, T value)
        {
            // Objects with no name are not indexed, so name lookups cannot reach them, though
            // AllRelations still returns them.
            if (key == null) return;
            // The first occurrence creates the list and duplicates append to it in snapshot order.
            if (!map.TryGetValue(key, out List<T> list)) map[key] = list = new List<T>();
            list.Add(value);
        }

        public DatabaseSnapshot Snapshot => _snapshot;
        /// <summary>
        /// Always true, since all data arrives through the constructor.
        /// </summary>
        public bool IsLoaded => true;

        /// <summary>The active default schema.</summary>
        public string DefaultSchema { get; private set; }

        /// <summary>
        /// ?? binds looser than ||, so the whole dialect list is the fallback, used only when no
        /// capabilities object is given; in HasCatalogs the fallback makes only SQL Server
        /// catalog-less.
        /// </summary>
        private bool HasSchemas => _caps?.HasSchemas ?? _dialectId == DialectIds.Oracle || _dialectId == DialectIds.PostgreSql || _dialectId == DialectIds.SqlServer;
        private bool HasCatalogs => _caps?.HasCatalogs ?? _dialectId != DialectIds.SqlServer;

        public bool SchemaExists(string name) =>
            name != null && (_schemaNames.Contains(name) || IsWellKnownSchema(name));

        /// <summary>
        /// The current database counts as an existing catalog even when the snapshot lists no
        /// catalogs.
        /// </summary>
        public bool CatalogExists(string name) =>
            name != null && (_catalogNames.Contains(name) || (_currentDatabase != null && string.Equals(name, _currentDatabase, System.StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// SQL Server, Generic and any unlisted dialect have no well-known schemas here and always
        /// get false.
        /// </summary>
        private bool IsWellKnownSchema(string name)
        {
            // Engine-known schemas: treat them as valid regardless of snapshot completeness.
            switch (_dialectId)
            {
                case DialectIds.Oracle:
                    return WellKnownOracleSchemas.Contains(name);
                case DialectIds.PostgreSql:
                    return WellKnownPostgresSchemas.Contains(name);
                case DialectIds.MySql:
                case DialectIds.MariaDb:
                    return WellKnownMySqlSchemas.Contains(name);
            }
            return false;
        }

        private static readonly System.Collections.Generic.HashSet<string> WellKnownOracleSchemas =
            new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
                { "SYS", "SYSTEM", "PUBLIC" };
        private static readonly System.Collections.Generic.HashSet<string> WellKnownPostgresSchemas =
            new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
                { "pg_catalog", "information_schema" };
        private static readonly System.Collections.Generic.HashSet<string> WellKnownMySqlSchemas =
            new System.Collections.Generic.HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
                { "information_schema", "mysql", "performance_schema", "sys" };

        /// <summary>
        /// Null or empty input is never a system name. Examples: Generic with sysobjects is true by
        /// prefix; SQL Server with tempdb.dbo.t matches on the third-from-last part; PostgreSQL
        /// with pg_catalog.pg_class matches because its qualifier is a well-known schema.
        /// </summary>
        public bool IsSystemName(IReadOnlyList<string> parts)
        {
            if (parts == null || parts.Count == 0) return false;
            string last = parts[parts.Count - 1];
            switch (_dialectId)
            {
                case DialectIds.Generic:
                {
                    if (SystemPathNames.Contains(last)) return true;
                    // Prefix match, so any last part beginning with sys, such as system_log,
                    // counts.
                    return last.StartsWith("sys", System.StringComparison.OrdinalIgnoreCase);
                }
                case DialectIds.SqlServer:
                {
                    // SQL Server system schemas and system databases.
                    if (string.Equals(last, "INFORMATION_SCHEMA", System.StringComparison.OrdinalIgnoreCase) ||
                        (parts.Count >= 2 && string.Equals(parts[parts.Count - 2], "sys", System.StringComparison.OrdinalIgnoreCase)) ||
                        (parts.Count >= 2 && string.Equals(parts[parts.Count - 2], "INFORMATION_SCHEMA", System.StringComparison.OrdinalIgnoreCase)) ||
                        (parts.Count >= 3 && string.Equals(parts[parts.Count - 3], "tempdb", System.StringComparison.OrdinalIgnoreCase)) ||
                        (parts.Count >= 3 && string.Equals(parts[parts.Count - 3], "msdb", System.StringComparison.OrdinalIgnoreCase)) ||
                        (parts.Count >= 3 && string.Equals(parts[parts.Count - 3], "model", System.StringComparison.OrdinalIgnoreCase)))
                        return true;
                    // A system schema as the part before it also marks this reference.
                    if (parts.Count >= 2 )
                    {
                        string schema = parts[parts.Count - 2];
                        return string.Equals(schema, "sys", System.StringComparison.OrdinalIgnoreCase);
                    }
                    return false;
                }
            }
            // Other dialects: the qualifier is one of the engine's well-known schemas.
            return parts.Count >= 2 && IsWellKnownSchema(parts[parts.Count - 2]);
        }

        /// <summary>
        /// Null input is not external, and the Oracle three-part, PostgreSQL and MySQL rules answer
        /// false when no current database is known. Examples with current database shop under
        /// MySQL: crm.users is external, information_schema.tables is not; under Oracle with
        /// current ORCL, OTHER.HR.EMP is external.
        /// </summary>
        public bool IsExternalName(IReadOnlyList<string> parts)
        {
            if (parts == null) return false;
            switch (_dialectId)
            {
                case DialectIds.Oracle:
                    // db-link: depth ≥ 4, or a three-part name whose first part is not the
                    // current database.
                    if (parts.Count >= 4) return true;
                    if (parts.Count == 3 && parts[0].Length > 0 && _currentDatabase != null)
                        return !string.Equals(parts[0], _currentDatabase, System.StringComparison.OrdinalIgnoreCase);
                    return false;
                case DialectIds.PostgreSql:
                    // Depth ≥ 3 includes a catalog; a catalog other than the current database
                    // is external.
                    if (parts.Count >= 3 && _currentDatabase != null)
                        return !string.Equals(parts[0], _currentDatabase, System.StringComparison.OrdinalIgnoreCase);
                    return false;
                case DialectIds.MySql:
                case DialectIds.MariaDb:
                    // A qualifier other than the current database that is not a well-known
                    // schema names another database.
                    if (parts.Count >= 2 && _currentDatabase != null && !string.Equals(parts[0], _currentDatabase, System.StringComparison.OrdinalIgnoreCase))
                        return !IsWellKnownSchema(parts[0]);
                    return false;
                // Any name of three or more parts counts here, even one whose first part is the
                // current database.
                case DialectIds.SqlServer:
                    // SQL Server's cross-database references use three- or four-part names.
                    return parts.Count >= 3;
                case DialectIds.Generic:
                    // A name of two or more parts whose first part is neither a known catalog nor
                    // the ANSI information schema is external unless that first part is the
                    // fallback catalog.
                    if (parts.Count >= 2 && !_catalogNames.Contains(parts[0]) &&
                        !string.Equals(parts[0], DialectDefaults.AnsiInformationSchema, System.StringComparison.OrdinalIgnoreCase))
                        return !string.Equals(parts[0], DialectDefaults.AnsiExternalFallbackCatalog, System.StringComparison.OrdinalIgnoreCase);
                    return false;
                default:
                    // Unlisted dialects treat only names of four or more parts as external.
                    return parts.Count >= 4;
            }
        }

        public IReadOnlyList<DbObject> FindRelations(IReadOnlyList<string> parts)
        {
            // Passes an always-true predicate, so no kind narrows the result.
            return Filter(_relationsByName, parts, _ => true);
        }

        public IReadOnlyList<DbRoutine> FindRoutines(IReadOnlyList<string> parts, ObjectKinds kinds)
        {
            // Keeps routines whose mapped kind flag is set in kinds; for example, Function |
            // Procedure drops packages.
            return Filter(_routinesByName, parts, d => (kinds & RoutineKind(d)) != 0).Cast<DbRoutine>().ToList();
        }

        /// <summary>
        /// Anything that is neither a function nor a procedure maps to Package.
        /// </summary>
        private static ObjectKinds RoutineKind(DbRoutine d) => d.Kind == ObjectKind.Function ? ObjectKinds.Function
            : d.Kind == ObjectKind.Procedure ? ObjectKinds.Procedure : ObjectKinds.Package;

        /// <summary>
        /// A null relation or an unrecognized type yields an empty array rather than null.
        /// </summary>
        public IReadOnlyList<DbColumn> ColumnsOf(DbObject relation) =>
            relation is DbTable t ? t.Columns :
            relation is DbView v ? v.Columns :
            relation is DbRoutine r ? r.ResultColumns :
            (IReadOnlyList<DbColumn>)new DbColumn[0];

        /// <summary>
        /// Reads the snapshot directly, tables first and then views, so it also returns relations
        /// with null names that the index skipped.
        /// </summary>
        public IEnumerable<DbObject> AllRelations() =>
            _snapshot.Tables.Cast<DbObject>().Concat(_snapshot.Views);
    }
}
