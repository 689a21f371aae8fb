using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.Analysis
{
    public sealed partial class SnapshotNameCatalog
    {
        /// <summary>
        /// The objects named by the last part of <paramref name="parts"/> whose qualifiers match:
        /// the part before the name is the schema (or, where the engine has catalogs but no schemas,
        /// the catalog), the one before that the catalog. An object that carries no catalog belongs
        /// to the current database. An unqualified name found in several schemas keeps those of the
        /// default schema, when there are any.
        /// </summary>
        private IReadOnlyList<DbObject> Filter<T>(Dictionary<string, List<T>> map, IReadOnlyList<string> parts, Func<T, bool> match)
            where T : DbObject
        {
            if (parts == null || parts.Count == 0 || !map.TryGetValue(parts[parts.Count - 1], out List<T> named))
                return new DbObject[0];

            string schema = null;
            string catalog = null;
            int qualifier = parts.Count - 2;
            if (qualifier >= 0 && HasSchemas) schema = parts[qualifier--];
            if (qualifier >= 0 && HasCatalogs) catalog = parts[qualifier];

            List<DbObject> hits = named
                .Where(o => match(o)
                    && (schema == null || SameName(o.Schema, schema))
                    && (catalog == null || (o.Catalog != null ? SameName(o.Catalog, catalog) : _currentDatabase != null ? SameName(_currentDatabase, catalog) : CatalogExists(catalog))))
                .Cast<DbObject>()
                .ToList();

            if (parts.Count == 1 && hits.Count > 1 && DefaultSchema != null)
            {
                List<DbObject> inDefault = hits.Where(o => SameName(o.Schema, DefaultSchema)).ToList();
                if (inDefault.Count > 0) return inDefault;
            }
            return hits;
        }

        private static bool SameName(string a, string b) =>
            string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
