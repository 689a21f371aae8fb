using System.Collections.Generic;
using TalnoTo.Models;

namespace TalnoTo.Analysis
{
    /// <summary>
    /// The names the semantic layer resolves against: relations, routines, schemas and catalogs of one
    /// connection (<see cref="SnapshotNameCatalog"/>), or none (<see cref="EmptyNameCatalog"/>).
    /// </summary>
    public interface INameCatalog
    {
        /// <summary>False when there is nothing to resolve against; names then stay unresolved without a diagnostic.</summary>
        bool IsLoaded { get; }

        /// <summary>The schema an unqualified name resolves to, or null.</summary>
        string DefaultSchema { get; }

        /// <summary>Tables and views whose (qualified) name is <paramref name="parts"/>.</summary>
        IReadOnlyList<DbObject> FindRelations(IReadOnlyList<string> parts);

        /// <summary>Routines whose (qualified) name is <paramref name="parts"/>, of the given kinds.</summary>
        IReadOnlyList<DbRoutine> FindRoutines(IReadOnlyList<string> parts, ObjectKinds kinds);

        bool SchemaExists(string name);

        bool CatalogExists(string name);

        /// <summary>A name of the engine's own objects (system schemas, system databases).</summary>
        bool IsSystemName(IReadOnlyList<string> parts);

        /// <summary>A name in another database or server, which the catalog does not hold.</summary>
        bool IsExternalName(IReadOnlyList<string> parts);

        IReadOnlyList<DbColumn> ColumnsOf(DbObject relation);

        IEnumerable<DbObject> AllRelations();
    }
}
