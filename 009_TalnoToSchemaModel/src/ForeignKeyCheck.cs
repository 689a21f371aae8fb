/*
 * Checks each foreign key of a table against the table it references and returns the issues found,
 * each tagged with the key's id. The referenced design comes from the caller's lookup delegate,
 * except when the key points back at the table itself. For each key, the referenced table must be
 * readable, every referenced column must exist, and those columns must form a primary key, a
 * unique constraint or an unfiltered unique index. Each child column's type must also agree with
 * its paired parent column's type, as judged by TypeProblem.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// Cross-table rule for foreign keys. Pure: the referenced table's design is injected, so the
    /// same code runs against any source of table designs.
    /// </summary>
    public static class ForeignKeyCheck
    {
        public static IReadOnlyList<ValidationIssue> Check(TableDesign table,
            Func<string, string, TableDesign> referenced)
        {
            var issues = new List<ValidationIssue>();
            Action<IssueSeverity, string, string, Guid> add = (s, c, m, id) =>
                issues.Add(new ValidationIssue { Severity = s, Code = c, Message = m, ItemId = id });
            foreach (var fk in table.ForeignKeys)
            {
                if (string.IsNullOrWhiteSpace(fk.ReferencedTable)) continue;
                // Keys with no referenced table, or with no referenced columns or mismatched
                // column counts, are skipped without any issue. Equal counts are what let
                // parents[i] pair with ColumnIds[i] further down.
                if (fk.ReferencedColumns.Count == 0 || fk.ColumnIds.Count != fk.ReferencedColumns.Count)
                    continue;
                var name = string.IsNullOrEmpty(fk.Name) ? string.Empty : "'" + fk.Name + "' ";
                // A key counts as self-referencing when the table names match ignoring case and
                // the key's schema is empty, matches the table's, or the table has no schema. In
                // that case the delegate is not called.
                var other = string.Equals(fk.ReferencedTable, table.Name, StringComparison.OrdinalIgnoreCase)
                    && (string.IsNullOrEmpty(fk.ReferencedSchema) || string.Equals(fk.ReferencedSchema, table.Schema ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                        || string.IsNullOrEmpty(table.Schema))
                        ? table
                        : referenced(fk.ReferencedSchema, fk.ReferencedTable);
                if (other == null)
                {
                    add(IssueSeverity.Error, "JCcantFK", "Foreign key " + name + "references " + fk.ReferencedTable + ", which could not be read", fk.Id);
                    continue;
                }
                var parents = new List<ColumnDesign>();
                bool missing = false;
                foreach (var pname in fk.ReferencedColumns)
                {
                    var p = other.Columns.FirstOrDefault(c => string.Equals(c.Name, pname, StringComparison.OrdinalIgnoreCase));
                    if (p == null)
                    {
                        add(IssueSeverity.Error, "JCwhofFK", "Foreign key " + name + "references column " + pname + " of " + fk.ReferencedTable + ", which does not exist", fk.Id);
                        missing = true;
                    }
                    else parents.Add(p);
                }
                // Each absent column has already been reported on its own. Stopping here keeps
                // parents the same length as ReferencedColumns.
                if (missing) continue;
                // Comparing as sets ignores order, so referenced columns (B,A) satisfy a primary
                // key on (A,B).
                var whole = new HashSet<Guid>(parents.Select(c => c.Id));
                // A unique index with a filter does not qualify, since it only enforces uniqueness
                // on part of the rows.
                if (!(other.PrimaryKey != null && whole.SetEquals(other.PrimaryKey.ColumnIds))
                    && !other.Uniques.Any(u => whole.SetEquals(u.ColumnIds))
                    && !other.Indexes.Any(i => i.IsUnique && string.IsNullOrWhiteSpace(i.Filter) && whole.SetEquals(i.Columns.Select(ic => ic.ColumnId))))
                    add(IssueSeverity.Error, "JCnkeyFK", "Foreign key references (" + string.Join(",", fk.ReferencedColumns) + ") of " + fk.ReferencedTable + ", which is not a primary key, a unique constraint, or a unique index", fk.Id);
                for (int i = 0; i < fk.ColumnIds.Count; i++)
                {
                    var child = table.ColumnById(fk.ColumnIds[i]);
                    // A child column id with no matching column in this table is skipped, not
                    // reported.
                    if (child == null) continue;
                    var why = TypeProblem(table.Engine, child, parents[i]);
                    // The same type mismatch is a warning on SQLite but an error on every other
                    // engine.
                    if (why != null)
                        add(table.Engine == TalnoTo.Models.ConnectionType.SQLite ? IssueSeverity.Warning : IssueSeverity.Error, "JCtypeFK",
                            "Foreign key " + name + "joins " + child.Name + " (" + EngineTypes.Format(table.Engine, child) + ") to " + fk.ReferencedTable + "." + parents[i].Name + " (" + EngineTypes.Format(other.Engine, parents[i]) + "): " + why + ".", fk.Id);
                }
            }
            return issues;
        }

        /// <summary>The declared type names, lengths and precisions must agree across the join;
        /// on SQLite only the affinities are compared.</summary>
        public static string TypeProblem(TalnoTo.Models.ConnectionType engine, ColumnDesign child, ColumnDesign parent)
        {
            if (engine == TalnoTo.Models.ConnectionType.SQLite)
            {
                var a = Affinity(child.TypeName);
                var b = Affinity(parent.TypeName);
                return a == b ? null : "affinity " + a + " does not equal " + b;
            }
            var x = (EngineTypes.BareName(child.TypeName) ?? "").ToLowerInvariant();
            var y = (EngineTypes.BareName(parent.TypeName) ?? "").ToLowerInvariant();
            // Treats "integer" and "int" as one name, so INTEGER joined to int passes this step.
            if (x == "integer") x = "int";
            if (y == "integer") y = "int";
            if (x != y) return "types differ";
            var info = EngineTypes.Find(engine, child.TypeName);
            // Only types that take precision and scale are compared further. A null scale counts
            // as 0, while precision is compared as stored.
            if (info != null && info.Parameters == TypeParameters.PrecisionScale
                && (child.Precision != parent.Precision || child.Scale.GetValueOrDefault() != parent.Scale.GetValueOrDefault()))
                return "precision/scale differ";
            return null;
        }

        /// <summary>The SQLite affinity of a declared column type.</summary>
        public static string Affinity(string declared)
        {
            var t = (declared ?? string.Empty).ToUpperInvariant();
            // The order of these tests matters. "FLOATING POINT" contains "INT" and so yields
            // INTEGER, an empty type yields BLOB, and "DECIMAL(10,2)" falls through to NUMERIC.
            if (t.Contains("INT")) return "INTEGER";
            if (t.Contains("CHAR") || t.Contains("CLOB") || t.Contains("TEXT")) return "TEXT";
            if (t.Length == 0 || t.Contains("BLOB")) return "BLOB";
            if (t.Contains("REAL") || t.Contains("FLOA") || t.Contains("DOUB")) return "REAL";
            return "NUMERIC";
        }
    }
}
