/*
 * Builds a one-line text summary of a database column by collecting labelled parts, with every
 * label coming from NavigatorText. The parts are the type, nullability, any identity, computed,
 * default and primary-key flags, and then, only for table parents, matching foreign keys, check
 * constraints and named non-primary-key indexes. The parts are trimmed and joined with a
 * separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.Modules.Navigator
{
    public static class ColumnSummary
    {
        public static string Of(DbColumn column, DbObject parent)
        {
            var parts = new List<string>();
            // A null or empty native type falls back to the unknown-type label, so the summary
            // always begins with a type part followed by a nullability part.
            parts.Add(string.IsNullOrEmpty(column.NativeType) ? NavigatorText.UnknownType() : column.NativeType);
            parts.Add(column.IsNullable ? NavigatorText.NullabilityNull() : NavigatorText.NullabilityNotNull());
            if (column.IsIdentity)
            {
                parts.Add(NavigatorText.Identity());
            }

            if (column.IsComputed)
            {
                parts.Add(NavigatorText.Computed());
            }

            // Only null skips this part, so an empty default still adds the default label.
            if (column.DefaultValue != null)
            {
                parts.Add(NavigatorText.Default() + column.DefaultValue);
            }

            if (column.IsPrimaryKey)
            {
                parts.Add(NavigatorText.PrimaryKey());
            }

            // Constraints and indexes are read only when the parent is a table; for any other
            // parent the summary ends after the column's own flags.
            if (parent is DbTable table)
            {
                // Column names match case-insensitively, and each matching foreign key adds its
                // own part; the target is shown as schema, dot, table when a schema is set, or as
                // the bare table otherwise.
                foreach (var constraint in table.Constraints.Where(b => b.Type == ConstraintType.ForeignKey && b.Columns.Any(c => string.Equals(c, column.Name, StringComparison.OrdinalIgnoreCase))))
                {
                    parts.Add(NavigatorText.ForeignKey() + (string.IsNullOrEmpty(constraint.ReferencedSchema) ? constraint.ReferencedTable : constraint.ReferencedSchema + NavigatorText.Dot() + constraint.ReferencedTable));
                }

                foreach (var constraint in table.Constraints.Where(b => b.Type == ConstraintType.Check && b.Columns.Any(c => string.Equals(c, column.Name, StringComparison.OrdinalIgnoreCase))))
                {
                    parts.Add(NavigatorText.Check() + (string.IsNullOrEmpty(constraint.Name) ? string.Empty : constraint.Name));
                }

                // An index matches through its key columns or its included columns; primary-key
                // indexes and unnamed indexes are dropped.
                var indexes = table.Indexes
                    .Where(b => !b.IsPrimaryKey && b.Columns.Concat(b.IncludedColumns).Any(c => string.Equals(c, column.Name, StringComparison.OrdinalIgnoreCase)))
                    .Select(b => b.Name)
                    .Where(b => !string.IsNullOrEmpty(b))
                    .ToList();

                if (indexes.Count > 0)
                {
                    // For example, matches IX_A and IX_B give the index label, the plural label,
                    // then both names joined by the index separator.
                    parts.Add(NavigatorText.Index() + (indexes.Count == 1 ? NavigatorText.IndexSingle() : NavigatorText.IndexMany()) + string.Join(NavigatorText.IndexSeparator(), indexes));
                }
            }

            // Each part is trimmed before joining, so labels with padding spaces don't leave
            // doubled spaces around the separator.
            return string.Join(NavigatorText.ColumnSummarySeparator(), parts.Select(b => b.Trim()));
        }
    }
}
