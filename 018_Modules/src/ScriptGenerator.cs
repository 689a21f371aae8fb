using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Builds SQL script text (INSERT / UPDATE) from the currently selected
    /// rows of the query result.
    ///
    /// Pure, stateless functions only: no editor, grid or session access.
    /// Every identifier goes through the connection's ISqlDialect and every
    /// value through Literal(), so the generated script follows the
    /// connection's own quoting rules.
    /// </summary>
    public static class ScriptGenerator
    {
        /// <summary>
        /// The SQL literal for one cell value. NULL/DBNull -> NULL; strings
        /// are quoted via the dialect; booleans use the engine's keywords
        /// (SQL Server has no TRUE - it is 1 / 0); date/time use the
        /// connection's own date-literal form; numbers are emitted via the
        /// invariant culture so a comma-decimal locale cannot break the
        /// script. Anything else falls back to quoting its string form.
        /// </summary>
        public static string Literal(object value, ConnectionType type, ISqlDialect dialect)
        {
            if (value == null || value is DBNull)
                return "NULL";

            if (value is string s)
                return dialect.StringLiteral(s);

            if (value is bool b)
            {
                switch (type)
                {
                    case ConnectionType.SqlServer: return b ? "1" : "0";
                    default: return b ? "TRUE" : "FALSE";
                }
            }

            if (value is DateTime dt)
                return DateLiteral(dt, type, dialect);

            if (value is DateTimeOffset dto)
                return DateLiteral(dto.DateTime, type, dialect);

            if (value is TimeSpan ts)
                return dialect.StringLiteral(ts.ToString(@"c", CultureInfo.InvariantCulture));

            if (value is Guid g)
                return dialect.StringLiteral(g.ToString());

            if (value is byte[] bytes)
                return BinaryLiteral(bytes, type);

            if (value is double || value is float)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                // NaN/Infinity have no portable SQL literal.
                if (double.IsNaN(d) || double.IsInfinity(d))
                    return "NULL";
                return d.ToString("R", CultureInfo.InvariantCulture);
            }

            if (value is decimal dec)
                return dec.ToString(CultureInfo.InvariantCulture);

            if (value is IFormattable &&
                (value is byte || value is sbyte || value is short || value is ushort
                 || value is int || value is uint || value is long || value is ulong))
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);

            return dialect.StringLiteral(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static string DateLiteral(DateTime dt, ConnectionType type, ISqlDialect dialect)
        {
            // Oracle: the date goes through TO_DATE with an explicit pattern,
            // so the script does not depend on the session's date format.
            if (type == ConnectionType.Oracle)
                return "TO_DATE('" + dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                       + "', 'yyyy-MM-dd hh24:mi:ss')";

            string format = type == ConnectionType.SqlServer ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss";
            return dialect.StringLiteral(dt.ToString(format, CultureInfo.InvariantCulture));
        }

        private static string BinaryLiteral(byte[] bytes, ConnectionType type)
        {
            string hex = BitConverter.ToString(bytes).Replace("-", string.Empty);
            switch (type)
            {
                case ConnectionType.SqlServer: return "0x" + hex;
                case ConnectionType.SQLite:    return "X'" + hex + "'";
                case ConnectionType.Oracle:    return "HEXTORAW('" + hex + "')";
                default:                       return "X'" + hex + "'";
            }
        }

        /// <summary>
        /// One INSERT statement per row in <paramref name="rows"/> (indices
        /// into data.Rows). Every column is inserted, in result order.
        /// </summary>
        public static string BuildInsert(ConnectionType type, ISqlDialect dialect,
            string table, DataTable data, IList<int> rows)
        {
            return BuildInsert(type, dialect, table, data, rows, null);
        }

        /// <summary>
        /// Overload with a per-column insert mode (<paramref name="modes"/>:
        /// column name -> InsertColumnMode). Columns not in the map insert their
        /// value. Skip-columns get no INSERT slot.
        /// </summary>
        public static string BuildInsert(ConnectionType type, ISqlDialect dialect,
            string table, DataTable data, IList<int> rows,
            IDictionary<string, InsertColumnMode> modes)
        {
            return BuildInsert(type, dialect, table, data, rows, modes, null);
        }

        /// <summary>
        /// Overload with per-column Specific values. <paramref name="specifics"/> maps
        /// a result column name -> its Specific source value (a constant or
        /// SQL expression). Every column left in Specific mode MUST have a
        /// non-blank entry; otherwise an ArgumentException is thrown, so an
        /// incomplete definition can never produce a script.
        /// </summary>
        public static string BuildInsert(ConnectionType type, ISqlDialect dialect,
            string table, DataTable data, IList<int> rows,
            IDictionary<string, InsertColumnMode> modes, IDictionary<string, string> specifics)
        {
            // Skipped columns get no INSERT slot (their NULL/DEFAULT comes from
            // the table). A column in Specific mode contributes the typed
            // expression directly, not a value from the row.
            var included = new List<DataColumn>();
            var fixedValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn c in data.Columns)
            {
                InsertColumnMode mode;
                if (modes == null || !modes.TryGetValue(c.ColumnName, out mode))
                    mode = InsertColumnMode.Value;

                if (mode == InsertColumnMode.Skip)
                    continue;

                if (mode == InsertColumnMode.Specific)
                {
                    string expr;
                    if (specifics == null || !specifics.TryGetValue(c.ColumnName, out expr)
                        || expr == null || expr.Trim().Length == 0)
                        throw new ArgumentException("No insert value for column '" + c.ColumnName
                            + "' -- run Insert Definition and choose a value or pick Skip.");
                    fixedValues[c.ColumnName] = expr.Trim();
                }

                included.Add(c);
            }

            var sb = new StringBuilder();
            if (included.Count == 0)
            {
                sb.AppendLine("-- No insertable columns defined: choose a value or mark a column Skip in the Insert definition.");
                return sb.ToString().TrimEnd('\r', '\n');
            }

            string columnList = string.Join(", ", included.Select(c => dialect.QuoteIdentifier(c.ColumnName)));

            foreach (int rowIndex in rows)
            {
                DataRow row = data.Rows[rowIndex];
                string values = string.Join(", ", included.Select(c => fixedValues.ContainsKey(c.ColumnName)
                    ? fixedValues[c.ColumnName]
                    : Literal(row[c], type, dialect)));
                sb.Append("INSERT INTO ").Append(table).Append(" (")
                  .Append(columnList).Append(") VALUES (").Append(values).AppendLine(");");
            }

            return sb.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Whether the connection's INSERT syntax accepts the bare <c>DEFAULT</c>
        /// keyword as a column value.
        /// </summary>
        public static bool AcceptsDefaultKeyword(ConnectionType type)
        {
            return type != ConnectionType.Sqlite;
        }

        /// <summary>
        /// One UPDATE statement per row. The WHERE clause matches on the key
        /// columns (<paramref name="keyColumns"/>; with none, on every value
        /// column -- the note says so). All other columns are SET.
        /// NULL values are emitted as IS NULL conditions.
        /// </summary>
        public static string BuildUpdate(ConnectionType type, ISqlDialect dialect, string table,
            DataTable data, IList<int> rows, IList<string> keyColumns, out string note)
        {
            var haveKeys = new HashSet<string>(keyColumns ?? new string[0], StringComparer.OrdinalIgnoreCase);
            var modes = new Dictionary<string, UpdateColumnMode>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn c in data.Columns)
                modes[c.ColumnName] = haveKeys.Contains(c.ColumnName) ? UpdateColumnMode.Key : UpdateColumnMode.Set;

            return BuildUpdate(type, dialect, table, data, rows, modes, out note);
        }

        /// <summary>
        /// The mode-explicit overload (per-column modes; columns not in the map
        /// are Set columns).
        /// </summary>
        public static string BuildUpdate(ConnectionType type, ISqlDialect dialect, string table,
            DataTable data, IList<int> rows, IDictionary<string, UpdateColumnMode> modes, out string note)
        {
            Func<DataColumn, UpdateColumnMode> modeOf = c =>
            {
                UpdateColumnMode m;
                return (modes != null && modes.TryGetValue(c.ColumnName, out m)) ? m : UpdateColumnMode.Set;
            };

            var columns = data.Columns.Cast<DataColumn>().ToList();
            // Key columns go to WHERE, Set columns to SET;
            // Ignored columns appear in neither SET nor WHERE.
            var setColumns = columns.Where(c => modeOf(c) == UpdateColumnMode.Key).ToList();
            var keys = columns.Where(c => modeOf(c) == UpdateColumnMode.Set).ToList();

            bool noKeys = setColumns.Count == 0;
            note = noKeys ? "No key columns defined -- matching every non-null value column." : null;
            var whereColumns = noKeys
                ? columns.Where(c => modeOf(c) != UpdateColumnMode.Ignore).ToList()
                : setColumns;

            var sb = new StringBuilder();
            if (noKeys)
                sb.AppendLine("-- " + note);

            if (keys.Count == 0)
                sb.AppendLine("-- No Set columns defined: choose columns to update in the Key definition.");

            if (whereColumns.Count == 0)
                sb.AppendLine("-- No matching columns defined: choose key columns in the Key definition.");

            foreach (int rowIndex in rows)
            {
                if (keys.Count == 0 || whereColumns.Count == 0)
                    break;

                DataRow row = data.Rows[rowIndex];
                string set = string.Join(", ", keys.Select(c =>
                    dialect.QuoteIdentifier(c.ColumnName) + " = " + Literal(row[c], type, dialect)));
                string where = string.Join(" AND ", whereColumns.Select(c =>
                {
                    string id = dialect.QuoteIdentifier(c.ColumnName);
                    object v = row[c];
                    return (v == null || v is DBNull)
                        ? id + " IS NULL"
                        : id + " = " + Literal(v, type, dialect);
                }));
                sb.Append("UPDATE ").Append(table).Append(" SET ").Append(set)
                  .Append(" WHERE ").Append(where).AppendLine(";");
            }

            return sb.ToString().TrimEnd('\r', '\n');
        }
    }
}
