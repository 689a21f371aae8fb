/*
 * Proposes join conditions between two schema objects and renders a chosen one as ON-clause text.
 * BuildJoinConditions tries three sources in turn: declared foreign keys in either direction, then
 * virtual foreign keys, then a naming heuristic that links a local column named after the other
 * object to that object's key. It stops at the first source that yields anything. Every
 * candidate's pairs are oriented through the flip flag so that Key is a column of the existing
 * object and Value is a column of the new object. BuildJoinClause turns those pairs into
 * dialect-quoted equalities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using App.Strings;
using TalnoTo.Modules.QueryExecutor.Autocomplete;
using Models = TalnoTo.Models;

namespace Completion
{
    internal static class JoinBuilder
    {
        public static List<BindingSet> BuildJoinConditions(
            Models.DbObject existing, Models.DbObject newObject,
            VirtualForeignKeys virtualKeys)
        {
            var candidates = new List<BindingSet>();
            // A missing object or the same instance on both sides gives an empty list, so no
            // self-join is proposed.
            if (existing == null || newObject == null || ReferenceEquals(existing, newObject))
                return candidates;

            // Only DbTable exposes constraints, so a non-table object gets null here and skips the
            // foreign-key pass for that side.
            var existingTable = existing as Models.DbTable;
            var newTable = newObject as Models.DbTable;

            if (existingTable != null)
            {
                foreach (var fk in existingTable.Constraints.Where(constraint =>
                             constraint.Type == Models.ConstraintType.ForeignKey &&
                             MatchesReference(constraint, newObject)))
                {
                    candidates.Add(Build(fk.Columns, fk.ReferencedColumns,
                        StringTable.ForeignKeyLabel(), fk.Name, false));
                }
            }

            // Constraints are checked from both sides, so one pair of tables can yield candidates
            // in both directions, and all of them are kept.
            if (newTable != null)
            {
                foreach (var fk in newTable.Constraints.Where(constraint =>
                             constraint.Type == Models.ConstraintType.ForeignKey &&
                             MatchesReference(constraint, existing)))
                {
                    candidates.Add(Build(fk.Columns, fk.ReferencedColumns,
                        StringTable.ForeignKeyLabel(), fk.Name, true));
                }
            }

            // Declared keys take precedence: virtual keys are consulted only when no declared
            // foreign key matched.
            if (candidates.Count > 0) return candidates;

            if (virtualKeys != null)
            {
                foreach (var vfk in virtualKeys.Keys)
                {
                    // With else-if, a virtual key that matches in both directions is added once,
                    // in the existing-to-new orientation.
                    if (TableMatches(vfk.FromTable, existing) && TableMatches(vfk.ToTable, newObject))
                        candidates.Add(Build(vfk.FromColumns, vfk.ToColumns,
                            StringTable.VirtualKeyLabel(), null, false));
                    else if (TableMatches(vfk.FromTable, newObject) && TableMatches(vfk.ToTable, existing))
                        candidates.Add(Build(vfk.FromColumns, vfk.ToColumns,
                            StringTable.VirtualKeyLabel(), null, true));
                }
            }

            if (candidates.Count > 0) return candidates;

            // At most one shared-key candidate is added. The existing object is tried as the local
            // side first, and the reverse is tried only when that returns null.
            var sharedPrimary = GetSharedPrimaryKey(existing, newObject, false)
                ?? GetSharedPrimaryKey(newObject, existing, true);
            if (sharedPrimary != null) candidates.Add(sharedPrimary);

            return candidates;
        }

        private static BindingSet Build(
            IList<string> localColumns, IList<string> referencedColumns,
            string label, string name, bool flip)
        {
            var candidate = new BindingSet { Label = label, Text = name };
            // Columns are paired by index up to the shorter list. For example, two local columns
            // and one referenced column give a single binding.
            for (var i = 0; i < localColumns.Count && i < referencedColumns.Count; i++)
            {
                candidate.Bindings.Add(flip
                    ? new KeyValuePair<string, string>(referencedColumns[i], localColumns[i])
                    : new KeyValuePair<string, string>(localColumns[i], referencedColumns[i]));
            }
            return candidate;
        }

        private static bool MatchesReference(Models.DbConstraint constraint, Models.DbObject target)
        {
            // Names compare case-insensitively, and the schema is checked only when both sides
            // supply one. A constraint with an empty ReferencedSchema therefore matches the name
            // in any schema.
            return string.Equals(
                       constraint.ReferencedTable, target.Name, StringComparison.OrdinalIgnoreCase) &&
                   (string.IsNullOrEmpty(constraint.ReferencedSchema) ||
                    string.IsNullOrEmpty(target.Schema) ||
                    string.Equals(constraint.ReferencedSchema, target.Schema,
                        StringComparison.OrdinalIgnoreCase));
        }

        private static bool TableMatches(string qualifiedName, Models.DbObject target)
        {
            if (string.IsNullOrEmpty(qualifiedName)) return false;
            // Everything before the last dot is the schema, so "a.b.c" gives schema "a.b" and name
            // "c". An unqualified name matches any schema.
            var dot = qualifiedName.LastIndexOf('.');
            var name = dot >= 0 ? qualifiedName.Substring(dot + 1) : qualifiedName;
            var schema = dot >= 0 ? qualifiedName.Substring(0, dot) : null;
            return string.Equals(name, target.Name, StringComparison.OrdinalIgnoreCase) &&
                   (schema == null || string.IsNullOrEmpty(target.Schema) ||
                    string.Equals(schema, target.Schema, StringComparison.OrdinalIgnoreCase));
        }

        private static BindingSet GetSharedPrimaryKey(
            Models.DbObject local, Models.DbObject referenced, bool flip)
        {
            var localColumns = SchemaIndex.GetColumns(local);
            var referencedColumns = SchemaIndex.GetColumns(referenced);
            // An object without columns cannot take part, so null is returned.
            if (localColumns.Count == 0 || referencedColumns.Count == 0) return null;

            // The referenced side needs a key column to bind to, and without one there is no
            // candidate.
            var matched = GetMatchedColumn(referenced, referencedColumns);
            if (matched == null) return null;

            // Name variants are tried in yielded order and suffixes in array order, and the first
            // column found wins.
            foreach (var alias in GetNameVariants(referenced.Name))
            {
                var suffixes = new[]
                {
                    StringTable.IdColumnName(), StringTable.KeySuffix2(), StringTable.GetString1522(),
                    StringTable.KeySuffix4(), StringTable.KeySuffix5(), StringTable.KeySuffix6()
                };
                foreach (var suffix in suffixes)
                {
                    var candidateColumn = localColumns.FirstOrDefault(column =>
                        string.Equals(column.Name, alias + suffix, StringComparison.OrdinalIgnoreCase));
                    if (candidateColumn == null) continue;

                    // A column that is the local table's only primary key column is skipped. A
                    // column that is part of a composite primary key can still be matched.
                    if (candidateColumn.IsPrimaryKey &&
                        localColumns.Count(column => column.IsPrimaryKey) <= 1) continue;

                    var candidate = new BindingSet { Label = StringTable.SharedKeyLabel() };
                    candidate.Bindings.Add(flip
                        ? new KeyValuePair<string, string>(matched, candidateColumn.Name)
                        : new KeyValuePair<string, string>(candidateColumn.Name, matched));
                    return candidate;
                }
            }

            return null;
        }

        private static string GetMatchedColumn(
            Models.DbObject referenced, IReadOnlyList<Models.DbColumn> referencedColumns)
        {
            // The first primary-key column is preferred, so a composite key contributes only one
            // column. Otherwise the code falls back to a column named like IdColumnName.
            var primary = referencedColumns.FirstOrDefault(column => column.IsPrimaryKey);
            if (primary != null) return primary.Name;

            var id = referencedColumns.FirstOrDefault(column =>
                string.Equals(column.Name, StringTable.IdColumnName(), StringComparison.OrdinalIgnoreCase));
            return id == null ? null : id.Name;
        }

        public static IEnumerable<string> GetNameVariants(string referencedName)
        {
            var name = referencedName;
            // Each ending check is independent, so one name can yield several variants.
            if (name.EndsWith(StringTable.PluralEndingA(), StringComparison.OrdinalIgnoreCase) && name.Length > 3)
            {
                yield return name.Substring(0, name.Length - 3) + StringTable.SingularEndingA();
            }
            if (name.EndsWith(StringTable.PluralEndingB(), StringComparison.OrdinalIgnoreCase) ||
                name.EndsWith(StringTable.PluralEndingC(), StringComparison.OrdinalIgnoreCase))
            {
                yield return name.Substring(0, name.Length - 2);
            }
            if (name.EndsWith(StringTable.PluralEndingD(), StringComparison.OrdinalIgnoreCase) && name.Length > 1)
            {
                yield return name.Substring(0, name.Length - 1);
            }
            // The unchanged name is always yielded last, so columns built from the exact name are
            // still found after any trimmed forms.
            yield return referencedName;
        }

        public static string BuildJoinClause(
            string dialect, BindingSet candidate, string selfAlias, string otherAlias,
            OnOrder order)
        {
            var parts = new List<string>();
            foreach (var pair in candidate.Bindings)
            {
                // Key columns always go with selfAlias and Value columns with otherAlias. Each is
                // prefixed by its alias and a separator, and quoted for the dialect.
                var selfSide = selfAlias + StringTable.Text146() +
                    DialectTraits.Quote(dialect, pair.Key);
                var otherSide = otherAlias + StringTable.Text146() +
                    DialectTraits.Quote(dialect, pair.Value);
                // The order only decides which side of the operator each column lands on.
                // SelfFirst puts the otherAlias side on the left.
                parts.Add(order == OnOrder.SelfFirst
                    ? otherSide + StringTable.EqualityOperator() + selfSide
                    : selfSide + StringTable.EqualityOperator() + otherSide);
            }
            // A candidate with no bindings yields an empty string.
            return string.Join(StringTable.ConditionJoiner(), parts);
        }
    }
}
