using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// The without-other-items variant tables: one copy of the table per checkable object, keeping
    /// that object's expression and clearing every other one, so an error can be traced to a
    /// single item. Pure: the variants are planned, never executed.
    /// </summary>
    public static class CheckNarrowing
    {
        public sealed class Variant
        {
            public Guid ItemId { get; set; }
            public TableDesign Table { get; set; }
        }

        /// <summary>
        /// Order is checks, computed columns, defaults of plain columns, then filtered indexes, one
        /// variant per item. Blank expressions get no variant, so a table with none yields an empty
        /// list.
        /// </summary>
        public static IReadOnlyList<Variant> Variants(TableDesign table)
        {
            var variants = new List<Variant>();
            foreach (var check in table.Checks.Where(c => !string.IsNullOrWhiteSpace(c.Expression)))
                variants.Add(Without(table, check.Id));
            foreach (var column in table.Columns.Where(c => c.IsComputed))
                variants.Add(Without(table, column.Id));
            foreach (var column in table.Columns.Where(c => !c.IsComputed && !string.IsNullOrWhiteSpace(c.DefaultValue)))
                variants.Add(Without(table, column.Id));
            foreach (var index in table.Indexes.Where(i => !string.IsNullOrWhiteSpace(i.Filter)))
                variants.Add(Without(table, index.Id));
            return variants;
        }

        static Variant Without(TableDesign table, Guid itemId)
        {
            var copy = table.Clone();
            // Foreign keys are dropped from every variant, so an error in a variant cannot come
            // from another table.
            copy.ForeignKeys.Clear();
            // Only the check with the kept id survives; every other variant has no checks at all.
            copy.Checks.RemoveAll(c => c.Id != itemId);
            foreach (var column in copy.Columns)
            {
                if (column.IsComputed && column.Id != itemId)
                {
                    column.ComputedExpression = null;
                    // Once its expression is cleared the column has no value source, so it is made
                    // nullable.
                    column.IsNullable = true;
                    column.Options.Set("generated", null);
                }
                // This also clears the default of a computed column that is not the kept item.
                if (column.Id != itemId) column.DefaultValue = null;
            }
            foreach (var index in copy.Indexes)
                if (index.Id != itemId) index.Filter = null;
            return new Variant { ItemId = itemId, Table = copy };
        }
    }
}
