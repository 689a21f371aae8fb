/*
 * Builds the table and view model from a server's own catalog. ReadAsync runs one query on a
 * thread-pool task and reads each row's six columns by position: schema, object name, a kind code
 * where "V" marks a view, column name, native type and ordinal. It then hands the rows to Build,
 * which folds them into one DbTable or DbView per schema and name, in first-seen order, and sorts
 * each object's columns by ordinal. CategoryOf maps a native type name to a TypeCategory by
 * substring tests taken in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>One row of a system-table query: a column of a table or a view.</summary>
    public sealed class SystemColumnRow
    {
        public string Schema { get; set; }
        public string Name { get; set; }
        public bool IsView { get; set; }
        public string Column { get; set; }
        public string NativeType { get; set; }
        public int Ordinal { get; set; }
    }

    /// <summary>
    /// Reads a server's own catalog, rows folded into tables and views with their columns.
    /// </summary>
    public static class SystemCatalog
    {
        /// <summary>Runs one engine's catalog query on a worker thread and builds the model.</summary>
        public static Task<IReadOnlyList<DbObject>> ReadAsync(IDbConnection connection, string sql, CancellationToken cancellation) =>
            Task.Run<IReadOnlyList<DbObject>>(() =>
            {
                // All rows are collected first, and the reader and command are disposed before
                // Build runs.
                var rows = new List<SystemColumnRow>();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Cancellation is checked after each row is read. The token is not
                            // given to the command, so a slow ExecuteReader call is not
                            // interrupted by it. Passing it to Task.Run only stops a task that has
                            // not started yet.
                            cancellation.ThrowIfCancellationRequested();
                            // A null schema or type stays null. A null ordinal becomes 0, which
                            // Build later replaces with the column's arrival position.
                            rows.Add(new SystemColumnRow
                            {
                                Schema = reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0)),
                                Name = Convert.ToString(reader.GetValue(1)),
                                IsView = string.Equals(Convert.ToString(reader.GetValue(2)), "V", StringComparison.OrdinalIgnoreCase),
                                Column = Convert.ToString(reader.GetValue(3)),
                                NativeType = reader.IsDBNull(4) ? null : Convert.ToString(reader.GetValue(4)),
                                Ordinal = reader.IsDBNull(5) ? 0 : Convert.ToInt32(reader.GetValue(5))
                            });
                        }
                    }
                }
                // Build runs inside the task, so the whole read-and-fold happens off the caller's
                // thread.
                return Build(rows);
            }, cancellation);

        /// <summary>
        /// Folds the flat rows into the model: objects in the query's own name order, columns
        /// in ordinal order within each.
        /// </summary>
        public static IReadOnlyList<DbObject> Build(IEnumerable<SystemColumnRow> rows)
        {
            var objects = new List<DbObject>();
            // The comparer ignores case, so "dbo"/"Orders" and "DBO"/"orders" fold into one
            // object, which keeps the first row's spelling and kind.
            var byName = new Dictionary<string, DbObject>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in rows)
            {
                // The separator keeps schema "ab" with name "c" apart from schema "a" with name
                // "bc", which would otherwise both give "abc". A null schema counts as empty here.
                var key = (row.Schema ?? string.Empty) + "\u0001" + row.Name;
                if (!byName.TryGetValue(key, out var owner))
                {
                    // The first row seen for an object decides whether it becomes a view or a
                    // table. Later rows for that object join it whatever their own IsView flag.
                    owner = row.IsView
                        ? (DbObject)new DbView { Schema = row.Schema, Name = row.Name }
                        : new DbTable { Schema = row.Schema, Name = row.Name };
                    byName[key] = owner;
                    objects.Add(owner);
                }
                // ParentKind comes from the row's own IsView flag, not from the owner's type.
                var column = new DbColumn
                {
                    Schema = row.Schema,
                    ParentName = row.Name,
                    Name = row.Column,
                    NativeType = row.NativeType,
                    TypeCategory = CategoryOf(row.NativeType),
                    Ordinal = row.Ordinal,
                    ParentKind = row.IsView ? ObjectKind.View : ObjectKind.Table
                };
                if (owner is DbView view)
                {
                    // A column with ordinal 0 takes its arrival position. For example, the third
                    // column added with no ordinal gets 3.
                    if (column.Ordinal == 0) column.Ordinal = view.Columns.Count + 1;
                    view.Columns.Add(column);
                }
                else
                {
                    var table = (DbTable)owner;
                    if (column.Ordinal == 0) column.Ordinal = table.Columns.Count + 1;
                    table.Columns.Add(column);
                }
            }
            // Sorting waits until every row is in, since rows for one object need not arrive in
            // ordinal order.
            foreach (var owner in objects)
            {
                if (owner is DbTable table)
                    table.Columns.Sort((a, b) => a.Ordinal.CompareTo(b.Ordinal));
                if (owner is DbView view)
                    view.Columns.Sort((a, b) => a.Ordinal.CompareTo(b.Ordinal));
            }
            // Objects come back in the order their first row appeared, so the query's ORDER BY
            // decides the listing order.
            return objects;
        }

        /// <summary>A native type name, read into the categories the grid renders by.</summary>
        public static TypeCategory CategoryOf(string nativeType)
        {
            // A null type becomes empty text, which matches no test and ends as Unknown.
            // Lowercasing makes "VARCHAR" and "varchar" alike.
            var type = (nativeType ?? string.Empty).ToLowerInvariant();
            // The tests run top to bottom and the first match wins. So "tinytext" is String, and
            // "interval" contains "int" and is read as Integer.
            if (type.Contains("char") || type.Contains("text") || type.Contains("clob") || type == "name" || type.Contains("sysname"))
                return TypeCategory.String;
            if (type.Contains("int") || type == "serial" || type == "oid")
                return TypeCategory.Integer;
            // "number(10,2)" starts with "number" and "smallmoney" contains "money", so both give
            // Decimal.
            if (type.Contains("decimal") || type.Contains("numeric") || type.StartsWith("number") || type.Contains("money"))
                return TypeCategory.Decimal;
            if (type.Contains("float") || type.Contains("real") || type.Contains("double"))
                return TypeCategory.Float;
            // "timestamp" and "datetimeoffset" both reach here and give DateTime.
            if (type.Contains("date") || type.Contains("time"))
                return TypeCategory.DateTime;
            if (type.Contains("bool") || type == "bit")
                return TypeCategory.Boolean;
            // "varbinary" passes the string test because it holds no "char", and lands here as
            // Binary, as does "long raw".
            if (type.Contains("blob") || type.Contains("binary") || type.Contains("bytea") || type.Contains("raw") || type == "image")
                return TypeCategory.Binary;
            if (type.Contains("uuid") || type.Contains("uniqueidentifier"))
                return TypeCategory.Uuid;
            if (type.Contains("xml") || type.Contains("json"))
                return TypeCategory.Xml;
            // Any name no test matched, including the empty one, ends here.
            return TypeCategory.Unknown;
        }
    }
}
