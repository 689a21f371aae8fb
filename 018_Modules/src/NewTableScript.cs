/*
 * Generates a CREATE TABLE script for a DataTable and, when rows are selected, appends INSERT
 * statements for them. Build normalizes the typed table name with NormalizeName, drops skipped
 * columns and warns about names longer than IdentifierLimit. It then writes one line per column,
 * where TypeOf prefers a captured native type and otherwise Mapped infers one from the .NET column
 * type and the selected values. The row indices in rows point into data.Rows; they are read by
 * TextLength, MaxScale and IsRepresentableTime and passed on to ScriptGenerator.BuildInsert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    public static class NewTableScript
    {
        /// <summary>
        /// Maximum identifier length that Build checks for each engine. 0, returned for every other
        /// ConnectionType, means Build writes no length warnings.
        /// </summary>
        public static int IdentifierLimit(ConnectionType type)
        {
            switch (type)
            {
                case ConnectionType.SqlServer:
                case ConnectionType.Oracle: return 128;
                case ConnectionType.MySql:
                case ConnectionType.MariaDb: return 64;
                case ConnectionType.Postgres: return 63;
                default: return 0;
            }
        }

        /// <summary>
        /// Splits the typed name on dots that lie outside [..], "..", or `..` delimiters, then
        /// keeps each part as typed or passes it through dialect.QuoteIdentifier. Null or blank
        /// input gives an empty string, which Build rejects.
        /// </summary>
        public static string NormalizeName(ConnectionType type, ISqlDialect dialect, string typed)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            var quote = '\0';
            foreach (var c in (typed ?? string.Empty).Trim())
            {
                // Inside a delimiter every character, dots included, is copied as is, and the
                // matching closing character ends the run, so "[a.b].c" splits into "[a.b]" and
                // "c".
                if (quote != '\0') { current.Append(c); if (c == quote) quote = '\0'; continue; }
                if (c == '[') { quote = ']'; current.Append(c); }
                else if (c == '"') { quote = '"'; current.Append(c); }
                else if (c == '`') { quote = '`'; current.Append(c); }
                else if (c == '.') { parts.Add(current.ToString()); current.Clear(); }
                else current.Append(c);
            }
            // Adds the last segment, because inside the loop only a dot adds a segment.
            parts.Add(current.ToString());
            var normalized = new List<string>();
            foreach (var part in parts)
            {
                var token = part.Trim();
                // Empty segments are dropped, so "a..b" becomes "a.b" and "a." becomes "a".
                if (token.Length == 0) continue;
                var delimited = token[0] == '[' || token[0] == '"' || token[0] == '`';
                // On SQL Server the pattern also accepts one or two leading # signs and # inside
                // the name; on other engines a letter or underscore must be followed only by
                // letters, digits, _ or $.
                var simple = Regex.IsMatch(token, type == ConnectionType.SqlServer ? @"^(?:#[#]?)?[A-Za-z_][A-Za-z0-9_$#]*$" : @"^[A-Za-z_][A-Za-z0-9_$]*$");
                var sqlServerTemp = type == ConnectionType.SqlServer && token[0] == '#';
                // && binds tighter than ||. A delimited part is kept as typed. A simple part is
                // kept unless the dialect reports it as a keyword, and SQL Server temp names such
                // as #tmp skip that check. Anything else, such as "My Table" with its space, goes
                // through QuoteIdentifier.
                normalized.Add(delimited || simple && (sqlServerTemp || !dialect.IsKeyword(token)) ? token : dialect.QuoteIdentifier(token));
            }
            return string.Join(".", normalized);
        }

        /// <summary>
        /// Returns the whole script with no trailing line break. Throws ArgumentException when the
        /// name normalizes to empty. A null modes keeps every column, and a null infos makes every
        /// column type inferred.
        /// </summary>
        public static string Build(ConnectionType type, ISqlDialect dialect, string typedName, DataTable data, IList<int> rows, IList<ScriptColumnInfo> infos, IDictionary<string, InsertColumnMode> modes, IDictionary<string, string> specifics)
        {
            var target = NormalizeName(type, dialect, typedName);
            if (target.Length == 0) throw new ArgumentException("A valid table name is required.");
            var columns = new List<DataColumn>();
            foreach (DataColumn column in data.Columns)
            {
                InsertColumnMode mode;
                // A column is dropped only when modes has an entry for it equal to Skip; a column
                // with no entry is kept.
                if (modes == null || !modes.TryGetValue(column.ColumnName, out mode) || mode != InsertColumnMode.Skip) columns.Add(column);
            }

            var builder = new StringBuilder();
            // When every column is skipped, the result is just this one comment line, with no
            // CREATE TABLE and no INSERT.
            if (columns.Count == 0)
            {
                builder.AppendLine("-- No columns selected.");
                return builder.ToString().TrimEnd('\r', '\n');
            }

            var limit = IdentifierLimit(type);
            if (limit > 0)
            {
                // Only the last part of the name is measured, so a long schema or database prefix
                // raises no warning.
                var tableName = Last(target);
                // Warnings are block comments placed before CREATE TABLE, and the script is still
                // produced. For example, a 70-character name on MySQL is reported as length 70
                // against limit 64.
                if (tableName.Length > limit) builder.AppendLine("/*RenleFen NTS0001|Object name " + tableName.Length + " exceeds " + DisplayName(type) + " limit " + limit + "|end*/");
                foreach (var column in columns.Where(c => c.ColumnName.Length > limit)) builder.AppendLine("/*RenleFen NTS0001|Column " + column.ColumnName + " length " + column.ColumnName.Length + " exceeds " + DisplayName(type) + " limit " + limit + "|end*/");
            }

            builder.Append("CREATE TABLE ").Append(target).AppendLine(" (");
            for (var i = 0; i < columns.Count; i++)
            {
                var column = columns[i];
                // Column info is matched by name ignoring case, and the first match wins.
                var info = infos == null ? null : infos.FirstOrDefault(c => string.Equals(c.Name, column.ColumnName, StringComparison.OrdinalIgnoreCase));
                // Column names always go through QuoteIdentifier, while NormalizeName quotes table
                // name parts only when they need it.
                builder.Append("    ").Append(dialect.QuoteIdentifier(column.ColumnName)).Append(' ').Append(TypeOf(type, column, info, data, rows));
                // Only columns with a captured native type can get NOT NULL; inferred columns
                // never do.
                if (info != null && !string.IsNullOrWhiteSpace(info.NativeType) && !info.IsNullable) builder.Append(" NOT NULL");
                builder.AppendLine(i < columns.Count - 1 ? "," : string.Empty);
            }
            builder.AppendLine(");");

            // INSERT statements follow a blank line, and only when rows were selected; they get
            // the same normalized target, modes and specifics.
            if (rows.Count > 0)
            {
                builder.AppendLine();
                builder.Append(ScriptGenerator.BuildInsert(type, dialect, target, data, rows, modes, specifics));
            }
            return builder.ToString().TrimEnd('\r', '\n');
        }

        private static string DisplayName(ConnectionType type)
        {
            switch (type) { case ConnectionType.SqlServer: return "SQL Server"; case ConnectionType.MySql: return "MySQL"; case ConnectionType.MariaDb: return StringTable.GetString1238(); case ConnectionType.Postgres: return "PostgreSQL"; case ConnectionType.Oracle: return "Oracle"; default: return "SQLite"; }
        }

        /// <summary>
        /// Last part of the name as split by ScriptTarget.ParseName, or an empty string when that
        /// yields no parts.
        /// </summary>
        private static string Last(string qualified)
        {
            var parts = ScriptTarget.ParseName(qualified);
            return parts.Count == 0 ? string.Empty : parts[parts.Count - 1];
        }

        /// <summary>
        /// A non-blank captured native type is used as written, only trimmed; otherwise Mapped
        /// infers the type.
        /// </summary>
        public static string TypeOf(ConnectionType type, DataColumn column, ScriptColumnInfo info, DataTable data, IList<int> rows)
        {
            if (info != null && !string.IsNullOrWhiteSpace(info.NativeType))
            {
                var native = info.NativeType.Trim();
                // On SQL Server, the native types sql_variant and char, matched ignoring case, are
                // written as nvarchar(50).
                if (type == ConnectionType.SqlServer && (native.Equals("sql_variant", StringComparison.OrdinalIgnoreCase) || native.Equals("char", StringComparison.OrdinalIgnoreCase))) return "nvarchar(50)";
                return native;
            }
            return Mapped(type, column, data, rows);
        }

        /// <summary>
        /// Tests the column's .NET type in a fixed order. String, char and any unlisted type get a
        /// sized text type from TextLength; the other listed types get a per-engine name chosen by
        /// Pick.
        /// </summary>
        public static string Mapped(ConnectionType type, DataColumn column, DataTable data, IList<int> rows)
        {
            var t = column.DataType;
            if (t == typeof(string) || t == typeof(char)) return TextType(type, TextLength(column, data, rows));
            if (t == typeof(bool)) return Pick(type, StringTable.GetString2060(), StringTable.GetString2061(), StringTable.GetString2062(), StringTable.GetString2062(), StringTable.GetString2063(), StringTable.GetString2064());
            if (t == typeof(byte)) return Pick(type, StringTable.GetString2065(), StringTable.GetString2061(), StringTable.GetString2066(), StringTable.GetString2066(), StringTable.GetString2067(), StringTable.GetString2068());
            if (t == typeof(sbyte)) return Pick(type, StringTable.GetString2067(), StringTable.GetString2061(), StringTable.GetString2065(), StringTable.GetString2065(), StringTable.GetString2067(), StringTable.GetString2068());
            if (t == typeof(short)) return Pick(type, StringTable.GetString2067(), StringTable.GetString2061(), StringTable.GetString2067(), StringTable.GetString2067(), StringTable.GetString2067(), StringTable.GetString2069());
            if (t == typeof(ushort)) return Pick(type, StringTable.GetString2070(), StringTable.GetString2061(), StringTable.GetString2071(), StringTable.GetString2071(), StringTable.GetString2072(), StringTable.GetString2069());
            if (t == typeof(int)) return Pick(type, StringTable.GetString2070(), StringTable.GetString2061(), StringTable.GetString2070(), StringTable.GetString2070(), StringTable.GetString2072(), StringTable.GetString2073());
            if (t == typeof(uint)) return Pick(type, StringTable.GetString2074(), StringTable.GetString2061(), StringTable.GetString2075(), StringTable.GetString2075(), StringTable.GetString2074(), StringTable.GetString2073());
            if (t == typeof(long)) return Pick(type, StringTable.GetString2074(), StringTable.GetString2061(), StringTable.GetString2074(), StringTable.GetString2074(), StringTable.GetString2074(), StringTable.GetString2076());
            if (t == typeof(ulong)) return Pick(type, StringTable.GetString2077(), StringTable.GetString2061(), StringTable.GetString2078(), StringTable.GetString2078(), StringTable.GetString2079(), StringTable.GetString2080());
            if (t == typeof(decimal))
            {
                var scale = MaxScale(column, data, rows);
                // The scale is the largest found among the decimal values in the selected rows, at
                // most 28. For example, 1.5 and 2.125 give 3, which is placed inside the type
                // text.
                return Pick(type, StringTable.GetString2081() + scale + StringTable.Text244(), StringTable.GetString2082(), StringTable.GetString2081() + Math.Min(scale, 30) + StringTable.Text244(), StringTable.GetString2081() + Math.Min(scale, 30) + StringTable.Text244(), StringTable.GetString2083() + scale + StringTable.Text244(), StringTable.GetString2084() + scale + StringTable.Text244());
            }
            if (t == typeof(double)) return Pick(type, StringTable.GetString2085(), StringTable.GetString2086(), StringTable.GetString2087(), StringTable.GetString2087(), StringTable.GetString2088(), StringTable.GetString2089());
            if (t == typeof(float)) return Pick(type, StringTable.GetString2090(), StringTable.GetString2086(), StringTable.GetString2085(), StringTable.GetString2085(), StringTable.GetString2090(), StringTable.GetString2091());
            if (t == typeof(DateTime) || t == typeof(DateTimeOffset)) return Pick(type, StringTable.GetString2092(), StringTable.GetString2093(), StringTable.GetString2094(), StringTable.GetString2094(), StringTable.GetString2095(), StringTable.GetString2096());
            if (t == typeof(TimeSpan))
            {
                // A time type is used only when every selected value lies in [0, 24h); otherwise
                // the values are stored as text of length 30.
                if (IsRepresentableTime(column, data, rows)) return Pick(type, StringTable.GetString2097(), StringTable.GetString2098(), StringTable.GetString2099(), StringTable.GetString2099(), StringTable.GetString2097(), StringTable.GetString2100());
                return TextType(type, 30);
            }
            if (t == typeof(Guid)) return Pick(type, StringTable.GetString2101(), StringTable.GetString2098(), StringTable.GetString2102(), StringTable.GetString2102(), StringTable.GetString2103(), StringTable.GetString2104());
            if (t == typeof(byte[])) return Pick(type, StringTable.GetString2105(), StringTable.GetString2106(), StringTable.GetString2107(), StringTable.GetString2107(), StringTable.GetString2108(), StringTable.GetString2106());
            return TextType(type, TextLength(column, data, rows));
        }

        /// <summary>
        /// The arguments go in this order: SQL Server, Oracle, MySQL, MariaDB, PostgreSQL, then any
        /// other engine.
        /// </summary>
        private static string Pick(ConnectionType type, string sqlServer, string oracle, string mySql, string mariaDb, string postgres, string other)
        {
            switch (type) { case ConnectionType.SqlServer: return sqlServer; case ConnectionType.Oracle: return oracle; case ConnectionType.MySql: return mySql; case ConnectionType.MariaDb: return mariaDb; case ConnectionType.Postgres: return postgres; default: return other; }
        }

        /// <summary>
        /// Oracle gets the same text type whatever the length. Other engines switch to an unsized
        /// large type above 4000, which TextLength signals by returning 4001; otherwise the length
        /// is placed between a prefix and a suffix.
        /// </summary>
        private static string TextType(ConnectionType type, int length)
        {
            if (type == ConnectionType.Oracle) return StringTable.GetString2098();
            bool large = length > 4000;
            switch (type)
            {
                case ConnectionType.SqlServer: return large ? StringTable.GetString2110() : StringTable.GetString2109() + length + StringTable.Text244();
                case ConnectionType.MySql:
                case ConnectionType.MariaDb: return large ? StringTable.GetString2112() : StringTable.GetString2111() + length + StringTable.Text244();
                case ConnectionType.Postgres: return large ? StringTable.GetString1765() : StringTable.GetString2111() + length + StringTable.Text244();
                default: return large ? StringTable.GetString2115() : StringTable.GetString2113() + length + StringTable.GetString2114();
            }
        }

        /// <summary>
        /// Starts from the column's MaxLength when it is a positive limit below int.MaxValue, else
        /// 1. It widens this to the longest invariant-culture text among the selected non-null
        /// values, then rounds up to a bucket. For example, a longest value of 120 gives 255, no
        /// rows and no MaxLength give 50, and anything above 4000 gives 4001.
        /// </summary>
        public static int TextLength(DataColumn column, DataTable data, IList<int> rows)
        {
            var length = column.MaxLength > 0 && column.MaxLength < int.MaxValue ? column.MaxLength : 1;
            foreach (var row in rows)
            {
                var value = data.Rows[row][column];
                if (value != null && !(value is DBNull)) length = Math.Max(length, Convert.ToString(value, CultureInfo.InvariantCulture).Length);
            }
            var buckets = new[] { 50, 100, 255, 500, 1000, 4000 };
            foreach (var bucket in buckets) if (length <= bucket) return bucket;
            return 4001;
        }

        /// <summary>
        /// Reads the scale from bits 16 to 23 of the decimal's flags word. Non-decimal values such
        /// as DBNull are ignored, so with no rows the scale is 0.
        /// </summary>
        private static int MaxScale(DataColumn column, DataTable data, IList<int> rows)
        { int scale = 0; foreach (var row in rows) { var value = data.Rows[row][column]; if (value is decimal) scale = Math.Max(scale, (decimal.GetBits((decimal)value)[3] >> 16) & 255); } return Math.Min(scale, 28); }

        /// <summary>
        /// True unless a selected TimeSpan is negative or lasts a full day or more; null values,
        /// other types and an empty row list all give true.
        /// </summary>
        private static bool IsRepresentableTime(DataColumn column, DataTable data, IList<int> rows)
        { foreach (var row in rows) { var value = data.Rows[row][column]; if (value is TimeSpan) { var time = (TimeSpan)value; if (time < TimeSpan.Zero || time >= TimeSpan.FromDays(1)) return false; } } return true; }
    }
}
