using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Maps a statement's source text and the schema snapshot onto the data of
    /// one result set: which base table it came from, and the schema of its
    /// columns. Pure and stateless.
    /// </summary>
    public static class ScriptTarget
    {
        /// <summary>
        /// The SQL text that produced the result at <paramref name="ordinal"/>:
        /// the statement's own tree when the run's batches are in 1:1 order,
        /// else the batch text.
        /// </summary>
        public static string SqlOfResult(string text, ScriptBatch batch, BatchResultPlan plan, int ordinal)
        {
            string whole = text.Substring(batch.Start, batch.ContentEnd - batch.Start);
            if (plan == null || !plan.Sequential)
                return whole;

            StatementResultPlan intent;
            if (!plan.TryStatementOf(ordinal, out intent) || intent.Node == null)
                return null;

            int from = Math.Max(0, intent.Node.Start);
            int to = Math.Min(text.Length, intent.Node.End);
            return to > from ? text.Substring(from, to - from) : null;
        }

        /// <summary>
        /// Splits a possibly quoted dotted name (server.T, db.dbo.T) into its
        /// identifier parts. Quotes protect dots inside a part. Empty parts are
        /// dropped.
        /// </summary>
        public static List<string> ParseName(string name)
        {
            var parts = new List<string>();
            if (string.IsNullOrWhiteSpace(name))
                return parts;

            var current = new System.Text.StringBuilder();
            char quote = '\0';
            string trimmed = name.Trim();
            foreach (char c in trimmed)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    else
                        current.Append(c);
                    continue;
                }

                if (c == '[') { quote = ']'; continue; }
                if (c == '"') { quote = '"'; continue; }
                if (c == '`') { quote = '`'; continue; }

                if (c == '.')
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }

                current.Append(c);
            }

            parts.Add(current.ToString());
            return parts.Where(p => p.Length > 0).ToList();
        }

        /// <summary>
        /// The single base table a query reads from, when a SELECT scope
        /// contributes only table sources under one name; null when the SELECT
        /// reads joins, subqueries or several tables, or when the analysis
        /// produced no tree. Command batches are skipped.
        /// </summary>
        public static IReadOnlyList<string> SingleTable(IScriptAnalysis analysis)
        {
            foreach (ScriptBatch batch in analysis.Batches)
            {
                if (batch.IsEmpty || batch.Kind == ScriptBatchKind.Command)
                    continue;
                ScriptNode tree = analysis.GetTree(batch.Index);
                IReadOnlyList<string> parts = tree == null ? null : FromTree(tree);
                if (parts != null)
                    return parts;
            }
            return null;
        }

        private static IReadOnlyList<string> FromTree(ScriptNode node)
        {
            if (node.Scope != null && (node.Kind == ScriptNodeKind.Select || node.Kind == ScriptNodeKind.CteBody))
            {
                var tables = node.Scope.Sources.Where(s => s.Kind == ScriptSourceKind.Named).ToList();
                var distinctNames = tables.Select(t => string.Join(".", t.Parts))
                                          .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (distinctNames.Count != 1 || tables.Count != 1 || node.Scope.Sources.Count != tables.Count)
                    return null;
                return tables[0].Parts;
            }

            foreach (ScriptNode child in node.Children)
            {
                var inner = FromTree(child);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>
        /// Schema facts of the grid's columns relative to the base table.
        /// Columns the snapshot does not know as base-table columns (expressions,
        /// other tables' columns) are neither generated nor key columns and
        /// count as nullable.
        /// </summary>
        public static List<ScriptColumnInfo> ColumnInfos(DatabaseSnapshot snapshot,
            IReadOnlyList<string> parts, DataTable data)
        {
            DbTable table = ResolveTable(snapshot, parts);
            var infos = new List<ScriptColumnInfo>();

            foreach (DataColumn column in data.Columns)
            {
                DbColumn snapshotColumn = table == null ? null
                    : table.Columns.FirstOrDefault(c => string.Equals(c.Name, column.ColumnName, StringComparison.OrdinalIgnoreCase));
                string nativeType = snapshotColumn == null ? null : snapshotColumn.NativeType;

                infos.Add(new ScriptColumnInfo
                {
                    Name = column.ColumnName,
                    NativeType = nativeType,
                    IsIdentity = snapshotColumn != null && snapshotColumn.IsIdentity,
                    IsComputed = snapshotColumn != null && snapshotColumn.IsComputed,
                    IsPrimaryKey = snapshotColumn != null && snapshotColumn.IsPrimaryKey,
                    // A column the table does not know (expression, other table) may be NULL.
                    IsNullable = snapshotColumn == null || snapshotColumn.IsNullable,
                    IsRowVersion = nativeType != null &&
                        (nativeType.Equals("timestamp", StringComparison.OrdinalIgnoreCase) ||
                         nativeType.Equals("rowversion", StringComparison.OrdinalIgnoreCase))
                });
            }
            return infos;
        }

        private static DbTable ResolveTable(DatabaseSnapshot snapshot, IReadOnlyList<string> parts)
        {
            if (snapshot == null || parts == null || parts.Count == 0)
                return null;
            string name = parts[parts.Count - 1];
            string schema = parts.Count > 1 ? parts[parts.Count - 2] : null;
            // When no schema is specified the schema is ignored entirely.
            return snapshot.Tables.FirstOrDefault(t =>
                string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase) &&
                (schema == null || string.Equals(t.Schema, schema, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Primary-key columns of the base table per the snapshot, in column order.
        /// Empty when the table is unknown or declared no key - callers handle that.
        /// </summary>
        public static List<string> PrimaryKey(DatabaseSnapshot snapshot, IReadOnlyList<string> parts)
        {
            if (snapshot == null || parts == null || parts.Count == 0)
                return new List<string>();

            string name = parts[parts.Count - 1];
            string schema = parts.Count > 1 ? parts[parts.Count - 2] : null;
            // Same schema rule as ColumnInfos: when no schema is specified the
            // schema is ignored entirely (otherwise an unqualified table's key
            // is always empty).
            DbTable table = snapshot.Tables.FirstOrDefault(t =>
                string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase) &&
                (schema == null || string.Equals(t.Schema, schema, StringComparison.OrdinalIgnoreCase)));

            return table == null
                ? new List<string>()
                : table.Columns.Where(c => c.IsPrimaryKey).Select(c => c.Name).ToList();
        }
    }

    /// <summary>
    /// Schema facts about one result column relative to its single base table.
    /// </summary>
    public sealed class ScriptColumnInfo
    {
        public string Name { get; set; }
        public string NativeType { get; set; }
        public bool IsIdentity { get; set; }
        public bool IsComputed { get; set; }
        public bool IsPrimaryKey { get; set; }
        public bool IsNullable { get; set; } = true;
        public bool IsRowVersion { get; set; }

        /// <summary>
        /// Server-produced values (identity, computed or row-version columns),
        /// which the server fills itself.
        /// </summary>
        public bool IsGenerated { get { return IsIdentity || IsComputed || IsRowVersion; } }
    }
}
