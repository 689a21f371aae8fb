using TalnoTo.Contracts;
using TalnoTo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TalnoTo.App.Providers
{
    /// <summary>
    /// Builds a complete, standalone CREATE TABLE script for an existing table, as text. The
    /// script does not depend on the source database: constraints are defined inline, so the
    /// result can be run on a different engine of a supported type.
    ///
    /// Rules:
    /// - Columns come first; primary key, unique, foreign key and check constraints follow
    ///   inline in the table body.
    /// - Indexes not already covered by a unique constraint or the primary key are emitted as
    ///   CREATE INDEX after the table.
    /// </summary>
    public static class TableDdl
    {
        /// <summary>
        /// <paramref name="targetSchema"/>, when given, re-homes the table and its foreign-key
        /// references into that schema.
        /// </summary>
        public static string Build(DbTable table, ConnectionType type, ISqlDialect dialect,
            string targetSchema = null)
        {
            var sb = new StringBuilder();
            var notes = new StringBuilder();
            foreach (var stmt in Statements(table, type, dialect, targetSchema, notes))
                sb.Append(stmt).AppendLine(";");
            // Notes last so they read as a trailing section of the same pasteable script.
            return sb.Append(notes).ToString();
        }

        /// <summary>
        /// The script as separate, individually-runnable statements — CREATE TABLE, then one
        /// CREATE INDEX per secondary index. <see cref="Build"/> joins them with ';'.
        /// </summary>
        /// <remarks>
        /// Computed columns are left out of the <c>CREATE TABLE</c>; a note for each is appended
        /// to <paramref name="notesOut"/>.
        /// </remarks>
        public static IReadOnlyList<string> Statements(DbTable table, ConnectionType type, ISqlDialect dialect,
            string targetSchema = null, StringBuilder notesOut = null)
        {
            var stmts = new List<string>();
            var body = new StringBuilder();
            string qual = QualifiedTargetTable(dialect, type, table.Catalog, targetSchema ?? table.Schema,
                table.Name, schemaGiven: targetSchema != null);
            var bodyLines = new List<string>();
            var notes = new List<string>();

            DbConstraint pk = table.Constraints.FirstOrDefault(c => c.Type == ConstraintType.PrimaryKey);
            List<string> pkCols = pk != null
                ? pk.Columns.ToList()
                : table.Columns.Where(c => c.IsPrimaryKey).Select(c => c.Name).ToList();

            // SQLite: a single-column identity key is written inline as the column's PRIMARY KEY,
            // and no separate PRIMARY KEY clause follows.
            string inlineIdentity = type == ConnectionType.SqlLite && pkCols.Count == 1
                ? table.Columns.Where(c => c.IsIdentity)
                      .Where(c => string.Equals(c.Name, pkCols[0], StringComparison.OrdinalIgnoreCase))
                      .Select(c => c.Name).FirstOrDefault()
                : null;

            foreach (DbColumn c in table.Columns.OrderBy(c => c.Ordinal))
            {
                if (c.IsComputed)
                {
                    notes.Add("  --   " + c.Name +
                              "  [computed column — recreated as a normal column, with its value as a DEFAULT]");
                    continue;
                }
                bodyLines.Add(ColumnDdl(c, type, dialect, inlineIdentity != null
                    && c.Name == inlineIdentity));
            }

            if (pkCols.Count > 0 && inlineIdentity == null)
                bodyLines.Add(ConstraintNameClause(pk, type, table, dialect) + " PRIMARY KEY ("
                              + ColumnList(dialect, pkCols) + ")");

            foreach (DbConstraint con in table.Constraints.Where(c => c.Type == ConstraintType.Unique))
                bodyLines.Add(ConstraintNameClause(con, type, table, dialect) + " UNIQUE ("
                              + ColumnList(dialect, con.Columns) + ")");

            foreach (DbConstraint fk in table.Constraints.Where(c => c.Type == ConstraintType.ForeignKey))
            {
                // When the table is re-homed, its references follow it into targetSchema;
                // otherwise the schema recorded on the constraint is used.
                string refSchema = targetSchema ?? NullIfEmpty(fk.ReferencedSchema);
                string referencedTable = refSchema == null
                    ? dialect.QuoteIdentifier(fk.ReferencedTable)
                    : QualifiedTargetTable(dialect, type, null, refSchema, fk.ReferencedTable, schemaGiven: true);

                string fkDef = ConstraintNameClause(fk, type, table, dialect) + " FOREIGN KEY ("
                               + ColumnList(dialect, fk.Columns) + ") REFERENCES " + referencedTable + " ("
                               + ColumnList(dialect, fk.ReferencedColumns) + ")";
                fkDef += ReferentialClause("DELETE", fk.OnDelete, type) + ReferentialClause("UPDATE", fk.OnUpdate, type);
                bodyLines.Add(fkDef);
            }

            foreach (DbConstraint ch in table.Constraints.Where(c =>
                         c.Type == ConstraintType.Check && !string.IsNullOrWhiteSpace(c.Expression)))
            {
                bodyLines.Add(CheckNameClause(ch, type, table, dialect) + " CHECK (" + CheckExpression(ch.Expression, type) + ")");
            }

            body.Append("CREATE TABLE ").Append(qual).AppendLine(" (");
            for (int i = 0; i < bodyLines.Count; i++)
                body.Append("    ").Append(bodyLines[i])
                    .AppendLine(i < bodyLines.Count - 1 ? "," : string.Empty);
            body.Append(")");
            stmts.Add(body.ToString());

            var emittedIndexKeys = new HashSet<string>(
                table.Constraints.Where(c => c.Type == ConstraintType.Unique)
                                 .Select(c => string.Join(",", c.Columns)),
                StringComparer.OrdinalIgnoreCase);
            foreach (DbIndex ix in table.Indexes.Where(h => !h.IsPrimaryKey && h.Columns.Count > 0))
            {
                if (ix.IsUnique && emittedIndexKeys.Contains(string.Join(",", ix.Columns)))
                    continue;
                // A unique index over exactly the primary-key columns duplicates the PRIMARY KEY.
                if (pkCols.Count > 0 && string.Join(",", ix.Columns).Equals(
                        string.Join(",", pkCols), StringComparison.OrdinalIgnoreCase)
                    && ix.IsUnique)
                    continue;

                var ddl = new StringBuilder();
                ddl.Append("CREATE ").Append(ix.IsUnique ? "UNIQUE " : string.Empty)
                   .Append("INDEX ").Append(IndexName(ix, type, dialect))
                   .Append(" ON ").Append(qual).Append(" (")
                   .Append(ColumnList(dialect, ix.Columns)).Append(")");
                if (ix.IncludedColumns.Count > 0 && (type == ConnectionType.SqlServer
                                                     || type == ConnectionType.PostgreSql))
                    ddl.Append(" INCLUDE (").Append(ColumnList(dialect, ix.IncludedColumns)).Append(")");
                if (!string.IsNullOrWhiteSpace(ix.Filter)
                    && (type == ConnectionType.SqlServer || type == ConnectionType.PostgreSql
                        || type == ConnectionType.SqlLite))
                    ddl.Append(" WHERE ").Append(ix.Filter.Trim());
                stmts.Add(ddl.ToString());
            }

            if (notesOut != null)
                foreach (string n in notes)
                    notesOut.AppendLine(n);

            return stmts;
        }

        /// <summary>Null when the reference is empty, otherwise the schema itself.</summary>
        private static string NullIfEmpty(string schema)
            => string.IsNullOrEmpty(schema) ? null : schema;

        /// <summary>
        /// The quoted table reference. For MySQL-family targets the schema is written only when it
        /// was given explicitly; other targets leave the naming to the dialect.
        /// </summary>
        private static string QualifiedTargetTable(ISqlDialect dialect, ConnectionType type,
            string catalog, string schema, string table, bool schemaGiven)
        {
            if (type == ConnectionType.MySql || type == ConnectionType.MariaDb)
                return !schemaGiven || string.IsNullOrEmpty(schema)
                    ? dialect.QuoteIdentifier(table)
                    : dialect.QuoteIdentifier(schema) + "." + dialect.QuoteIdentifier(table);
            return dialect.QuoteName(new ObjectRef
            {
                Kind = ObjectKind.Table,
                Schema = schema,
                Name = table
            });
        }

        private static string ColumnList(ISqlDialect dialect, IEnumerable<string> names)
            => string.Join(", ", names.Select(dialect.QuoteIdentifier));

        private static string ColumnDdl(DbColumn c, ConnectionType type, ISqlDialect dialect,
            bool inlinePrimaryKey = false)
        {
            var sb = new StringBuilder(dialect.QuoteIdentifier(c.Name)).Append(' ')
                .Append(string.IsNullOrWhiteSpace(c.NativeType) ? "text" : c.NativeType);

            string def = c.DefaultValue;
            bool skipIdentityDefault = type == ConnectionType.PostgreSql
                && def != null
                && def.StartsWith("nextval(", StringComparison.OrdinalIgnoreCase);
            if (skipIdentityDefault)
                def = null;

            if (inlinePrimaryKey)
                return sb.Append(" PRIMARY KEY").ToString();

            if (c.IsIdentity || skipIdentityDefault)
            {
                switch (type)
                {
                    case ConnectionType.SqlServer:
                        sb.Append(" IDENTITY(1,1)");
                        break;
                    case ConnectionType.MySql:
                    case ConnectionType.MariaDb:
                        sb.Append(" AUTO_INCREMENT");
                        break;
                    case ConnectionType.PostgreSql:
                    case ConnectionType.Oracle:
                        sb.Append(" GENERATED BY DEFAULT AS IDENTITY");
                        break;
                }
            }

            if (!string.IsNullOrWhiteSpace(def))
            {
                if (!(c.IsNullable && string.Equals(def.Trim(), "NULL", StringComparison.OrdinalIgnoreCase))
                    && !c.IsIdentity)
                {
                    sb.Append(" DEFAULT ").Append(def.Trim());
                }
            }

            sb.Append(c.IsNullable ? " NULL" : " NOT NULL");
            return sb.ToString();
        }

        /// <summary>
        /// Inline-constraint name clause ("CONSTRAINT name "), or empty when there's no name or
        /// the name matches <see cref="GeneratedNameRegex"/>, so the target assigns its own.
        /// </summary>
        private static string ConstraintNameClause(DbConstraint c, ConnectionType type, DbTable table, ISqlDialect dialect)
        {
            if (c == null || string.IsNullOrWhiteSpace(c.Name) || GeneratedNameRegex.IsMatch(c.Name))
                return string.Empty;
            return "CONSTRAINT " + dialect.QuoteIdentifier(c.Name) + " ";
        }

        /// <summary>Check constraints emit the same name clause as key constraints, except on MariaDB.</summary>
        private static string CheckNameClause(DbConstraint c, ConnectionType type, DbTable table, ISqlDialect dialect)
        {
            if (type == ConnectionType.MariaDb)
                return string.Empty;
            return ConstraintNameClause(c, type, table, dialect);
        }

        private static string IndexName(DbIndex ix, ConnectionType type, ISqlDialect dialect)
            => dialect.QuoteIdentifier(string.IsNullOrWhiteSpace(ix.Name)
                ? "IX_" + string.Join("_", ix.Columns)
                : ix.Name);

        /// <summary>
        /// The ON DELETE / ON UPDATE clause for a referential action, or empty where the target
        /// type doesn't take it.
        /// </summary>
        private static string ReferentialClause(string operation, ReferentialAction action, ConnectionType type)
        {
            switch (action)
            {
                case ReferentialAction.Cascade: return type != ConnectionType.Oracle || operation != "UPDATE" ? " ON " + operation + " CASCADE" : string.Empty;
                case ReferentialAction.SetNull: return type != ConnectionType.Oracle || operation != "UPDATE" ? " ON " + operation + " SET NULL" : string.Empty;
                case ReferentialAction.SetDefault:
                    switch (type)
                    {
                        case ConnectionType.SqlServer:
                        case ConnectionType.PostgreSql:
                            return " ON " + operation + " SET DEFAULT";
                        default: return string.Empty;
                    }
                case ReferentialAction.Restrict:
                    switch (type)
                    {
                        case ConnectionType.MySql:
                        case ConnectionType.PostgreSql:
                            return " ON " + operation + " RESTRICT";
                        default: return string.Empty;
                    }
                default: return string.Empty;
            }
        }

        private static readonly Regex GeneratedNameRegex =
            new Regex(@"^SYS_\w+$", RegexOptions.IgnoreCase);

        /// <summary>
        /// The trimmed CHECK expression, with quoting adapted for MySQL-family targets and
        /// redundant outer parentheses removed.
        /// </summary>
        private static string CheckExpression(string expr, ConnectionType type)
        {
            string t = expr.Trim();
            if (type == ConnectionType.MySql || type == ConnectionType.MariaDb)
            {
                t = t.Replace("\"", "`");
                t = Regex.Replace(t, @"^CHECK\s*\(\)$", string.Empty, RegexOptions.IgnoreCase);
            }
            while (t.Length > 1 && t[0] == '(' && IsBalanced(t.Substring(1, t.Length - 2)))
                t = t.Substring(1, t.Length - 2).Trim();
            return t;
        }

        private static bool IsBalanced(string t)
        {
            int depth = 0; bool inStr = false;
            foreach (char ch in t)
            {
                if (ch == '\'') inStr = !inStr;
                if (inStr) continue;
                if (ch == '(') depth++; else if (ch == ')') { if (--depth < 0) return false; }
            }
            return depth == 0;
        }
    }
}
