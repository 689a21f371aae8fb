using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// Compares two table designs (by item identity, not by name) and produces structured changes.
    /// </summary>
    public static partial class SchemaDiffer
    {
        private static readonly Regex SpaceRun = new Regex(@"\s+", RegexOptions.Compiled);

        // Option key prefixes that are left out when column options are compared.
        private static readonly string[] TolerantIndexOptionPrefixes = { "USAGE_TYPE", "LOADTYPE", "IDENTITY_TYPE" };

        /// <summary>
        /// The diff between the original schema and the edited version.
        /// Matching is by item id: a renamed table or column keeps its id between the two models,
        /// so the diff yields an edit change rather than a drop plus an add.
        /// </summary>
        public static SchemaDiff Diff(TableDesign original, TableDesign edited)
        {
            var changes = new List<SchemaChange>();
            Action<ChangeKind, Guid?, object, object, string, bool> add =
                (kind, itemId, before, after, summary, renameOnly) => changes.Add(new SchemaChange {
                    Kind = kind, ItemId = itemId, Before = before, After = after, Summary = summary, IsRenameOnly = renameOnly });

            // Name and schema are compared ordinally, so a case-only change is reported as a table
            // rename.
            if (!Same(original.Name, edited.Name) || !Same(original.Schema, edited.Schema))
                add(ChangeKind.TableRenamed, null, original, edited, "table " + original?.ToString() + " → " + edited?.ToString(), false);
            if (!SameNormalized(original.Description, edited.Description))
                add(ChangeKind.TableDescriptionChanged, null, original, edited, "table description changed", false);

            // Existing-column renames map OLD name -> NEW name; dropped/added columns keep their names on both sides.
            var colRenames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var c in edited.Columns)
            {
                var origCol = original.ColumnById(c.Id);
                // Renames are keyed case-insensitively, so if two original columns differ only by
                // case, the first one in edited order wins and the second is never rewritten. Name
                // inequality is ordinal, so a case-only rename still counts.
                if (origCol != null && !Same(origCol.Name, c.Name) && !colRenames.ContainsKey(origCol.Name))
                    colRenames[origCol.Name] = c.Name;
            }

            // ToDictionary throws on a repeated id, so each side must hold unique column ids.
            var origById = original.Columns.ToDictionary(c => c.Id);
            var editById = edited.Columns.ToDictionary(c => c.Id);

            foreach (var c in edited.Columns.Where(c => !origById.ContainsKey(c.Id)))
                add(ChangeKind.ColumnAdded, c.Id, null, c, "column " + c.Name + " added (" + EngineTypes.Format(edited.Engine, c) + ")", false);
            foreach (var c in original.Columns.Where(c => !editById.ContainsKey(c.Id)))
                add(ChangeKind.ColumnDropped, c.Id, c, null, "column " + c.Name + " dropped", false);

            foreach (var col in edited.Columns)
            {
                if (!origById.TryGetValue(col.Id, out var orig)) continue;
                var prefix = "column " + col.Name;
                if (!Same(orig.Name, col.Name))
                    add(ChangeKind.ColumnRenamed, col.Id, orig, col, "column " + orig.Name + " → " + col.Name, false);

                // Each side is formatted with its own engine, so an engine change alone can report
                // a type change on every column.
                var oldType = EngineTypes.Format(original.Engine, orig);
                var newType = EngineTypes.Format(edited.Engine, col);
                // Type text is compared case-insensitively, so only a real type, length or
                // precision edit is reported.
                if (!SameIgnoreCase(oldType, newType))
                    add(ChangeKind.ColumnTypeChanged, col.Id, orig, col, prefix + ": type " + oldType + " → " + newType, false);
                if (orig.IsNullable != col.IsNullable)
                    add(ChangeKind.ColumnNullabilityChanged, col.Id, orig, col, prefix + ": " + (col.IsNullable ? "NULL" : "NOT NULL"), false);
                if (!SameNormalized(orig.DefaultValue, col.DefaultValue))
                    add(ChangeKind.ColumnDefaultChanged, col.Id, orig, col, prefix + ": default " + (orig.DefaultValue ?? "none") + " → " + (col.DefaultValue ?? "none"), false);
                if (!SameIdentity(orig, col))
                    add(ChangeKind.ColumnIdentityChanged, col.Id, orig, col, prefix + ": identity " + (orig.IsIdentity ? "yes" : "no") + " → " + (col.IsIdentity ? "yes" : "no") + (col.IsIdentity ? " (" + col.IdentitySeed + "," + col.IdentityIncrement + ")" : ""), false);
                // Column renames are part of the edited side: compare the original expression against the
                // name-rewritten new one so a rename referenced by a computed column is not misread as an
                // expression edit (which would drop and recreate the column instead of renaming it).
                if (!SameComputed(orig, col, colRenames))
                    add(ChangeKind.ColumnComputedChanged, col.Id, orig, col, prefix + ": computed " + (orig.ComputedExpression ?? "none") + " → " + (col.ComputedExpression ?? "none"), false);
                if (!SameNormalized(orig.Description, col.Description))
                    add(ChangeKind.ColumnDescriptionChanged, col.Id, orig, col, prefix + ": description changed", false);
                if (!SameOptions(orig, col))
                    add(ChangeKind.ColumnOptionsChanged, col.Id, orig, col, prefix + ": options changed", false);
            }

            // Column-level order is compared by identity only over columns present on both sides.
            var origOrder = original.Columns.Where(c => editById.ContainsKey(c.Id)).Select(c => c.Id).ToList();
            // Only shared columns are compared, so adds and drops alone never count as a reorder
            // here.
            var newOrder = edited.Columns.Where(c => origById.ContainsKey(c.Id)).Select(c => c.Id).ToList();
            var orderChanged = !origOrder.SequenceEqual(newOrder);
            if (!orderChanged)
            {
                // A column added in front of an existing one keeps the shared-column order equal
                // yet still moves columns physically.
                int lastShared = -1;
                // Worked example: original [A,B] and edited [X,A,B] share the order [A,B], but
                // lastShared is 2 and X at index 0 is new, so this is a reorder. Edited [A,B,X]
                // has lastShared 1 and no new column before it, so appending at the end is not a
                // reorder.
                for (int i = 0; i < edited.Columns.Count; i++)
                    if (origById.ContainsKey(edited.Columns[i].Id)) lastShared = i;
                for (int i = 0; i < lastShared && !orderChanged; i++)
                    if (!origById.ContainsKey(edited.Columns[i].Id)) orderChanged = true;
            }
            if (orderChanged)
                add(ChangeKind.ColumnsReordered, null, original, edited, "columns reordered", false);

            // Primary key: added / dropped / definition changed (column-set or constraint-name edits).
            if (original.PrimaryKey == null && edited.PrimaryKey != null)
                add(ChangeKind.PrimaryKeyAdded, edited.PrimaryKey.Id, null, edited.PrimaryKey, "add primary key", false);
            else if (original.PrimaryKey != null && edited.PrimaryKey == null)
                add(ChangeKind.PrimaryKeyDropped, original.PrimaryKey.Id, original.PrimaryKey, null, "drop primary key", false);
            else if (original.PrimaryKey != null)
            {
                // A different id is a DROP of the original PK plus an ADD of the new one,
                // never a bare ADD that would patch the new spec over the old constraint.
                if (original.PrimaryKey.Id != edited.PrimaryKey.Id)
                {
                    // The drop is listed before the add, so the old constraint comes ahead of its
                    // replacement in the change list.
                    add(ChangeKind.PrimaryKeyDropped, original.PrimaryKey.Id, original.PrimaryKey, null, "drop primary key", false);
                    add(ChangeKind.PrimaryKeyAdded, edited.PrimaryKey.Id, null, edited.PrimaryKey, "add primary key", false);
                }
                else
                {
                    // Key column order matters here, because SequenceEqual is positional.
                    var definitionChanged = !original.PrimaryKey.ColumnIds.SequenceEqual(edited.PrimaryKey.ColumnIds)
                        || !original.PrimaryKey.Options.SameAs(edited.PrimaryKey.Options);
                    var nameChanged = !Same(original.PrimaryKey.Name, edited.PrimaryKey.Name);
                    if (definitionChanged || nameChanged)
                        add(ChangeKind.PrimaryKeyChanged, edited.PrimaryKey.Id, original.PrimaryKey, edited.PrimaryKey,
                            "primary key changed" + (definitionChanged ? string.Empty : ", name"), !definitionChanged);
                }
            }

            DiffByIdentity(original.Uniques, edited.Uniques, ChangeKind.UniqueAdded, ChangeKind.UniqueDropped, ChangeKind.UniqueChanged,
                "unique constraint", (a, b) => a.ColumnIds.SequenceEqual(b.ColumnIds) && a.Options.SameAs(b.Options), add);
            DiffByIdentity(original.ForeignKeys, edited.ForeignKeys, ChangeKind.ForeignKeyAdded, ChangeKind.ForeignKeyDropped, ChangeKind.ForeignKeyChanged,
                "foreign key", (a, b) => a.ColumnIds.SequenceEqual(b.ColumnIds) && SameIgnoreCase(a.ReferencedSchema ?? string.Empty, b.ReferencedSchema ?? string.Empty)
                    && SameIgnoreCase(a.ReferencedTable, b.ReferencedTable) && a.ReferencedColumns.SequenceEqual(b.ReferencedColumns, StringComparer.OrdinalIgnoreCase)
                    && a.OnDelete == b.OnDelete && a.OnUpdate == b.OnUpdate && a.Options.SameAs(b.Options), add);
            // Constraint expressions are written in the edited table's column names, which may
            // now be renamed: rewrite the original name before comparing (same treatment as
            // computed-column expressions) so a column rename alone is not an expression edit.
            DiffByIdentity(original.Checks, edited.Checks, ChangeKind.CheckAdded, ChangeKind.CheckDropped, ChangeKind.CheckChanged,
                "check constraint", (a, b) => SameNormalized(ExpressionRewriter.RenameColumns(a.Expression, colRenames), b.Expression) && a.Options.SameAs(b.Options), add);
            DiffByIdentity(original.Indexes, edited.Indexes, ChangeKind.IndexAdded, ChangeKind.IndexDropped, ChangeKind.IndexChanged,
                "index", (a, b) => a.IsUnique == b.IsUnique && SameNormalized(ExpressionRewriter.RenameColumns(a.Filter, colRenames), b.Filter) && a.Options.SameAs(b.Options)
                    && a.Columns.Count == b.Columns.Count
                    && a.Columns.Zip(b.Columns, (x, y) => x.ColumnId == y.ColumnId && x.Descending == y.Descending && x.Prefix == y.Prefix).All(p => p)
                    && a.IncludedColumnIds.OrderBy(x => x).SequenceEqual(b.IncludedColumnIds.OrderBy(x => x)), add);

            // Changes are listed as: table, added columns, dropped columns, per-column edits,
            // reorder, primary key, uniques, foreign keys, checks, indexes.
            return new SchemaDiff(changes);
        }

        private static string Label(ItemDesign d) => string.IsNullOrEmpty(d.Name) ? "(unnamed)" : d.Name;

        private static bool Same(string a, string b) => string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.Ordinal);
        private static bool SameIgnoreCase(string a, string b) => string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Compares text ignoring leading and trailing whitespace and the length of whitespace runs.
        /// </summary>
        private static bool SameNormalized(string a, string b) =>
            string.Equals(SpaceRun.Replace((a ?? string.Empty).Trim(), " "),
                          SpaceRun.Replace((b ?? string.Empty).Trim(), " "), StringComparison.Ordinal);

        /// <summary>
        /// Compares the identity settings of two columns: the flag, seed, increment and identity options.
        /// </summary>
        private static bool SameIdentity(ColumnDesign a, ColumnDesign b)
        {
            if (a.IsIdentity != b.IsIdentity) return false;
            // Seed, increment and identity options are ignored while neither column is an
            // identity.
            if (!a.IsIdentity) return true;
            if (a.IdentitySeed != b.IdentitySeed || a.IdentityIncrement != b.IdentityIncrement) return false;
            // A missing option and an empty one compare equal here. IDENTITY_TYPE is left out of
            // SameOptions by prefix, so it is checked only for identity columns.
            return SameIgnoreCase(a.Options.Get("IDENTITY_TYPE"), b.Options.Get("IDENTITY_TYPE"))
                && SameIgnoreCase(a.Options.Get("UPDATABLE"), b.Options.Get("UPDATABLE"))
                && SameIgnoreCase(a.Options.Get("CYCLE"), b.Options.Get("CYCLE"))
                && SameIgnoreCase(a.Options.Get("CACHE"), b.Options.Get("CACHE"));
        }

        /// <summary>
        /// Compares computed-column expressions after rewriting a's column names
        /// through the table's column renames, and GENERATED ALWAYS WITH as a boolean
        /// that defaults to false when absent.
        /// </summary>
        private static bool SameComputed(ColumnDesign a, ColumnDesign b, IReadOnlyDictionary<string, string> colRenames)
        {
            if (a.IsComputed != b.IsComputed) return false;
            // The expression and the generated flag of non-computed columns are ignored.
            if (!a.IsComputed) return true;
            // Only a's expression is rewritten, because b already uses the edited names.
            return SameNormalized(ExpressionRewriter.RenameColumns(a.ComputedExpression, colRenames), b.ComputedExpression)
                && a.Options.GetBool("GENERATED_ALWAYS_WITH_OPTION", false) == b.Options.GetBool("GENERATED_ALWAYS_WITH_OPTION", false);
        }

        /// <summary>
        /// Column option comparison ignoring option keys that start with a tolerated prefix.
        /// </summary>
        private static bool SameOptions(ColumnDesign a, ColumnDesign b)
        {
            // Option keys that differ only by case in one bag make ToDictionary throw. Any key
            // that starts with a tolerated prefix is excluded, not just exact matches.
            var normalized = new Func<OptionBag, Dictionary<string, string>>(bag => bag
                .Where(kv => !TolerantIndexOptionPrefixes.Any(p => kv.Key.StartsWith(p, StringComparison.OrdinalIgnoreCase)))
                .ToDictionary(kv => kv.Key, kv => kv.Value, StringComparer.OrdinalIgnoreCase));
            var left = normalized(a.Options);
            var right = normalized(b.Options);
            // Equal counts plus containment give key-set equality. Values are compared ordinally
            // and case-sensitively.
            return left.Count == right.Count && left.All(kv => right.ContainsKey(kv.Key) && right[kv.Key] == kv.Value);
        }
    }
}
