using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>Column operations needing cross-object propagation: renaming a column rewrites
    /// every expression that references it.</summary>
    public static class TableEdit
    {
        /// <summary>Renames a column in place and propagates the new name through the table's
        /// check constraints, index predicates, and computed columns, each of which references
        /// the old identifier as text.</summary>
        public static void RenameColumn(TableDesign table, Guid columnId, string newName)
        {
            // The lookup runs before anything is modified, so an unknown id leaves the table
            // untouched.
            var col = table.ColumnById(columnId)
                      ?? throw new ArgumentException(kx.md.eh(), kx.md.eI());

            // Capture the old name before assigning, because the substitution map needs both
            // names.
            var oldName = col.Name;
            col.Name = newName;

            // OrdinalIgnoreCase keeps the rename in step with case-insensitive identifier
            // resolution (a `qty` reference in an expression resolves to the `QTY` column).
            var sub = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                { { oldName, newName } };

            foreach (var ck in table.Checks)
                ck.Expression = ExpressionRewriter.RenameColumns(ck.Expression, sub);
            foreach (var ix in table.Indexes)
                ix.Filter = ExpressionRewriter.RenameColumns(ix.Filter, sub);
            foreach (var pdc in table.Columns.Where(static c => c.IsComputed))
                pdc.ComputedExpression = ExpressionRewriter.RenameColumns(pdc.ComputedExpression, sub);
        }
    }

    /// <summary>Result of a three-peer merge: the candidate <see cref="Target"/> table (starting
    /// from mine) plus the human diagnostics — what theirs contributed and where mine was kept
    /// over a conflicting change from theirs.</summary>
    public sealed class MergeResult
    {
        public TableDesign Target { get; set; } = null!;
        public List<string> Taken { get; } = new();
        public List<string> Kept { get; } = new();
    }

    public static partial class TableMerge
    {
        /// <summary>Three-way merge of a source table outward: <paramref name="mine"/> is the
        /// user's current editing state and <paramref name="theirs"/> the database's fresh
        /// definition; <paramref name="baseTable"/> is the stored base snapshot both diffed
        /// from. Non-conflicting changes from each side are taken; a field both sides changed
        /// differently is a genuine conflict and keeps mine.</summary>
        public static MergeResult Merge(TableDesign baseTable, TableDesign mine, TableDesign theirs)
        {
            // Work on a clone so the caller's mine is never modified; mine's own edits are already
            // present, so only changes from theirs need applying.
            var result = new MergeResult { Target = mine.Clone() };
            var target = result.Target;

            // Item ids changed by each side relative to the base, and those where mine and
            // theirs differ from each other.
            var mineChanged = Relevant(SchemaDiffer.Diff(baseTable, mine));
            var theirsChanged = Relevant(SchemaDiffer.Diff(baseTable, theirs));
            var mineTheirsDiffer = Relevant(SchemaDiffer.Diff(mine, theirs));

            MergeItems<ColumnDesign>(target.Columns, baseTable.Columns, mine.Columns,
                theirs.Columns, c => c.Id, c => c.Clone(), c => c.Name,
                kx.md.ei(), mineChanged, theirsChanged, mineTheirsDiffer, result);

            MergeItems<UniqueDesign>(target.Uniques, baseTable.Uniques, mine.Uniques,
                theirs.Uniques, u => u.Id, u => u.Clone(), u => u.Name,
                kx.md.eJ(), mineChanged, theirsChanged, mineTheirsDiffer, result);
            MergeItems<CheckDesign>(target.Checks, baseTable.Checks, mine.Checks,
                theirs.Checks, c => c.Id, c => c.Clone(), c => c.Name,
                kx.md.ej(), mineChanged, theirsChanged, mineTheirsDiffer, result);
            MergeItems<ForeignKeyDesign>(target.ForeignKeys, baseTable.ForeignKeys, mine.ForeignKeys,
                theirs.ForeignKeys, f => f.Id, f => f.Clone(), f => f.Name,
                kx.md.eK(), mineChanged, theirsChanged, mineTheirsDiffer, result);
            MergeItems<IndexDesign>(target.Indexes, baseTable.Indexes, mine.Indexes,
                theirs.Indexes, ix => ix.Id, ix => ix.Clone(), ix => ix.Name,
                kx.md.ek(), mineChanged, theirsChanged, mineTheirsDiffer, result);

            // The primary key is a single optional item, so it is wrapped as a zero- or
            // one-element list and goes through the same per-item merge as the collections.
            var pkCandidates = new List<PrimaryKeyDesign>();
            if (target.PrimaryKey is not null)
                pkCandidates.Add(target.PrimaryKey);
            MergeItems<PrimaryKeyDesign>(pkCandidates,
                WrapOne(baseTable.PrimaryKey), WrapOne(mine.PrimaryKey), WrapOne(theirs.PrimaryKey),
                p => p.Id, pk => pk.Clone(), pk => pk.Name, kx.md.eL(),
                mineChanged, theirsChanged, mineTheirsDiffer, result);
            // An empty list after the merge (for example, theirs dropped the key and mine left it
            // alone) leaves the table with no primary key.
            target.PrimaryKey = pkCandidates.FirstOrDefault();

            // The description is compared directly here rather than through the id sets, since
            // Relevant drops changes without an item id.
            if (!string.Equals(baseTable.Description, theirs.Description, StringComparison.Ordinal))
            {
                // If only theirs changed it, take theirs. If both changed it to the same text, the
                // clone already holds it and nothing is recorded. Only differing edits are
                // reported as kept.
                if (string.Equals(baseTable.Description, mine.Description, StringComparison.Ordinal))
                {
                    target.Description = theirs.Description;
                    result.Taken.Add(kx.md.el());
                }
                else if (!string.Equals(mine.Description, theirs.Description, StringComparison.Ordinal))
                {
                    result.Kept.Add(kx.md.eM());
                }
            }

            return result;
        }

        private static List<T> WrapOne<T>(T? item) where T : class
            => item is null ? new List<T>() : new List<T> { item };

        // The item ids implicated by the diff's changes; changes without an item id are skipped.
        private static HashSet<Guid> Relevant(SchemaDiff diff)
            => new(diff.Changes.Where(static c => c.ItemId.HasValue).Select(static c => c.ItemId!.Value));
    }
}
