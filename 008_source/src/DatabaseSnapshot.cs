/*
 * Holds one loaded database's objects in a separate list per kind, plus server facts and load
 * warnings. Objects streams those lists filtered by an ObjectKinds flag set, and Find looks up one
 * object from an ObjectRef by kind, name and the reference's optional qualifiers. Both read only
 * the top-level lists, so columns, indexes and the triggers kept inside a table or view are not
 * reached through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.Models
{
    /// <summary>
    /// A complete description of a database at a given moment.
    /// </summary>
    public class DatabaseSnapshot
    {
        /// <summary>
        /// The lists are get-only and created here, so loaders fill them in place and they are
        /// never null.
        /// </summary>
        public List<DbCatalog> Catalogs { get; } = new List<DbCatalog>();
        public List<DbSchema> Schemas { get; } = new List<DbSchema>();
        public List<DbTable> Tables { get; } = new List<DbTable>();
        public List<DbView> Views { get; } = new List<DbView>();
        public List<DbRoutine> Routines { get; } = new List<DbRoutine>();
        public List<DbTrigger> Triggers { get; } = new List<DbTrigger>();
        public List<DbSequence> Sequences { get; } = new List<DbSequence>();
        public List<DbSynonym> Synonyms { get; } = new List<DbSynonym>();
        public List<DbUserType> UserTypes { get; } = new List<DbUserType>();

        /// <summary>System objects (e.g. "sys" in MS SQL).</summary>
        public List<DbObject> SystemObjects { get; set; }

        public string ServerVersion { get; set; }
        public int? CompatibilityLevel { get; set; }
        public DateTime LoadedUtc { get; set; }

        /// <summary>Partial-loading warnings: objects that could not be read.</summary>
        public List<string> Warnings { get; } = new List<string>();

        /// <summary>
        /// Yields lazily in a fixed order: catalogs, schemas, tables, views, routines, triggers,
        /// sequences, synonyms, user types. Changing a source list while a caller is still
        /// enumerating makes the List enumerator throw. Passing ObjectKinds.All leaves out
        /// sequences, synonyms and user types; AllWithExtra includes them.
        /// </summary>
        public IEnumerable<DbObject> Objects(ObjectKinds kinds)
        {
            if ((kinds & ObjectKinds.Catalog) != 0)
                foreach (var o in Catalogs) yield return o;
            if ((kinds & ObjectKinds.Schema) != 0)
                foreach (var o in Schemas) yield return o;
            if ((kinds & ObjectKinds.Table) != 0)
                foreach (var o in Tables) yield return o;
            if ((kinds & ObjectKinds.View) != 0)
                foreach (var o in Views) yield return o;
            foreach (var o in Routines)
            {
                // Routines share one list, so each is tested against its own kind's flag. The
                // DbRoutine constructor allows only three kinds, so the final fallback is reached
                // only by table functions.
                var routineKind = o.RoutineKind == ObjectKind.StoredProcedure ? ObjectKinds.StoredProcedure
                    : o.RoutineKind == ObjectKind.ScalarFunction ? ObjectKinds.ScalarFunction
                    : ObjectKinds.TableFunction;
                if ((kinds & routineKind) != 0) yield return o;
            }
            if ((kinds & ObjectKinds.Trigger) != 0)
                foreach (var o in Triggers) yield return o;
            if ((kinds & ObjectKinds.Sequence) != 0)
                foreach (var o in Sequences) yield return o;
            if ((kinds & ObjectKinds.Synonym) != 0)
                foreach (var o in Synonyms) yield return o;
            if ((kinds & ObjectKinds.UserType) != 0)
                foreach (var o in UserTypes) yield return o;
        }

        /// <summary>
        /// Returns the first match in list order, or null. Name must always match, ignoring case,
        /// while an empty Schema, Catalog or Signature on the reference matches any value. Example:
        /// a Table reference to "orders" with no schema finds whichever of dbo.Orders and
        /// sales.ORDERS comes first in Tables.
        /// </summary>
        public DbObject Find(ObjectRef reference)
        {
            if (reference == null) return null;
            Func<DbObject, bool> same = o =>
                string.Equals(o.Name, reference.Name, StringComparison.OrdinalIgnoreCase) &&
                (string.IsNullOrEmpty(reference.Schema) || string.Equals(o.Schema, reference.Schema, StringComparison.OrdinalIgnoreCase)) &&
                (string.IsNullOrEmpty(reference.Catalog) || string.Equals(o.Catalog, reference.Catalog, StringComparison.OrdinalIgnoreCase)) &&
                (string.IsNullOrEmpty(reference.Signature) || string.Equals(o.Signature, reference.Signature, StringComparison.OrdinalIgnoreCase));

            switch (reference.Kind)
            {
                case ObjectKind.Catalog: return Catalogs.FirstOrDefault(same);
                case ObjectKind.Schema: return Schemas.FirstOrDefault(same);
                case ObjectKind.Table: return Tables.FirstOrDefault(same);
                case ObjectKind.View: return Views.FirstOrDefault(same);
                case ObjectKind.StoredProcedure:
                case ObjectKind.ScalarFunction:
                case ObjectKind.TableFunction:
                    // Kind is compared as well because procedures and functions sit in the same
                    // list and may share a name.
                    return Routines.FirstOrDefault(r => r.RoutineKind == reference.Kind && same(r));
                case ObjectKind.Trigger: return Triggers.FirstOrDefault(same);
                case ObjectKind.Sequence: return Sequences.FirstOrDefault(same);
                case ObjectKind.Synonym: return Synonyms.FirstOrDefault(same);
                case ObjectKind.UserType: return UserTypes.FirstOrDefault(same);
                // Column, Index, Constraint, Parameter and the kinds no snapshot holds end here
                // and give null.
                default: return null;
            }
        }
    }
}
