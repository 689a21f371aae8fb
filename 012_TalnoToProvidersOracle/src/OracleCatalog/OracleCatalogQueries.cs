/*
 * Reads the catalog description of one Oracle table into a TableDefinition, test-runs a statement
 * list against a scratch table and grades it as pass, fail or inconclusive, applies statement
 * lists with progress and partial-failure reporting, and counts rows. Each public entry point
 * casts the IDbConnection to OracleConnection and moves a synchronous worker onto Task.Run. Every
 * command is built by Command, and each execution registers the CancellationToken to call
 * Command.Cancel. Because of this, cancellation and timeout can both surface as Oracle error 1013,
 * and handlers separate them by checking the token first. The check, apply and count paths turn
 * Oracle errors into result objects, while the catalog read lets them propagate apart from its two
 * version lookups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.Oracle;
using Oracle.ManagedDataAccess.Client;

namespace OracleCatalog
{
    /// <summary>
    /// Catalog reads, statement checks, statement execution and row counts for Oracle.
    /// </summary>
    internal static class OracleCatalogQueries
    {
        /// <summary>
        /// Error number the handlers read as a cancelled command. Each handler tests the
        /// CancellationToken before this number, so a 1013 without token cancellation is reported
        /// as a timeout.
        /// </summary>
        private const int CancelledError = 1013;

        /// <summary>
        /// Case-insensitive pattern tested against a Messages.Cv() constraint's text at row
        /// position 2. A match removes that constraint from the definition altogether.
        /// </summary>
        private static readonly Regex SystemCheckRegex = new Regex(
            Messages.EF(),
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Applied to an index column's expression text. Its group 1 must name an existing table
        /// column, or the whole index is treated as unusable.
        /// </summary>
        private static readonly Regex ExpressionColumnRegex = new Regex(
            Messages.Ef(),
            RegexOptions.Compiled);

        /// <summary>
        /// Error numbers that make CheckStatements return Inconclusive with the normalized server
        /// message instead of Fail.
        /// </summary>
        private static readonly int[] PermissionErrorNumbers = { 1031, 1950, 1536, 1920 };
        /// <summary>
        /// Error numbers that make CheckStatements return Inconclusive with a Messages.dx() prefix.
        /// A connection that is no longer open leads to the same outcome.
        /// </summary>
        private static readonly int[] SessionErrorNumbers = { 3113, 3114, 3135, 12541, 12543, 12170 };

        /// <summary>
        /// Guards every DROP of a scratch table. A name is dropped only if this pattern matches it,
        /// both in the orphan sweep and after a check.
        /// </summary>
        private static readonly Regex CheckTableNameRegex = new Regex(
            Messages.EG(),
            RegexOptions.Compiled);

        /// <summary>
        /// Group 1 of its match on the first statement supplies the scratch table name used for
        /// cleanup and for ProbeErrorLine.
        /// </summary>
        private static readonly Regex ModelHintRegex = new Regex(
            Messages.Eg(),
            RegexOptions.Compiled);

        /// <summary>
        /// Returns an unexecuted command that the caller owns and disposes. BindByName makes
        /// parameters match placeholders by name instead of position. An InitialLONGFetchSize of -1
        /// fetches LONG column values whole.
        /// </summary>
        private static OracleCommand Command(OracleConnection connection, string sql, int timeoutSeconds, params OracleParameter[] parameters)
        {
            OracleCommand command = connection.CreateCommand();
            command.CommandText = sql;
            command.BindByName = true;
            command.InitialLONGFetchSize = -1;
            command.CommandTimeout = timeoutSeconds;
            foreach (OracleParameter parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>
        /// Runs a query with a fixed 120-second timeout and keeps every row as an object array in
        /// reader order, so an empty result gives an empty list. A token already cancelled throws
        /// before any command is built. Cancellation during the read calls Command.Cancel through
        /// the registration, and that callback swallows its own exceptions.
        /// </summary>
        private static List<object[]> Query(OracleConnection connection, string sql, CancellationToken ct, params OracleParameter[] parameters)
        {
            ct.ThrowIfCancellationRequested();
            var rows = new List<object[]>();
            using (var command = Command(connection, sql, 120, parameters))
            using (ct.Register(delegate ()
            {
                try
                {
                    command.Cancel();
                }
                catch (Exception)
                {
                }
            }))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // A new array is needed for each row, because GetValues fills the array it is
                    // given and that array is kept in the list.
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    rows.Add(values);
                }
            }
            return rows;
        }

        /// <summary>
        /// Input VARCHAR2 parameter; a null value is sent as an empty string.
        /// </summary>
        private static OracleParameter Parameter(string name, string value)
        {
            return new OracleParameter(name, OracleDbType.Varchar2, value ?? string.Empty, ParameterDirection.Input);
        }

        /// <summary>
        /// Converts a column value to invariant-culture text. Null and DBNull both map to null, so
        /// equality tests against Messages constants are simply false for missing values.
        /// </summary>
        private static string Text(object value)
        {
            if (value != null && !(value is DBNull))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return null;
        }

        /// <summary>
        /// Same null handling as Text, but converts to int. A value outside the Int32 range throws
        /// OverflowException.
        /// </summary>
        private static int? NullableInt(object value)
        {
            if (value != null && !(value is DBNull))
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            return null;
        }

        private static string Quote(string identifier)
        {
            return Messages.C() + identifier.Replace(Messages.C(), Messages.Di()) + Messages.C();
        }

        /// <summary>
        /// A null or empty schema yields just the quoted name. Otherwise schema and name are quoted
        /// separately and joined with Messages.D().
        /// </summary>
        private static string Qualify(ObjectRef reference)
        {
            if (!string.IsNullOrEmpty(reference.Schema))
            {
                return Quote(reference.Schema) + Messages.D() + Quote(reference.Name);
            }
            return Quote(reference.Name);
        }

        /// <summary>
        /// Splits on line feeds and strips a trailing carriage return from each line. It then drops
        /// lines starting with Messages.ej() (case-insensitive), rejoins the rest with
        /// Messages.DJ() and trims the result. Null or empty input comes back unchanged.
        /// </summary>
        internal static string NormalizeSqlText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return string.Join(
                Messages.DJ(),
                text.Split(new[] { '\n' })
                    .Select(line => line.TrimEnd(new[] { '\r' }))
                    .Where(line => !line.StartsWith(Messages.ej(), StringComparison.OrdinalIgnoreCase))).Trim();
        }

        /// <summary>
        /// Reads one table's structure: columns, keys, constraints, incoming foreign keys,
        /// indexes, dependent views and triggers. Returns null when the table is missing.
        /// </summary>
        public static Task<TableDefinition> GetTableDefinitionAsync(IDbConnection connection, ObjectRef table, CancellationToken ct)
        {
            // The token goes to Task.Run, so a token already cancelled before the work starts
            // yields a cancelled task without touching the connection.
            return Task.Run(() => ReadTable((OracleConnection)connection, table, ct), ct);
        }

        private static TableDefinition ReadTable(OracleConnection connection, ObjectRef table, CancellationToken ct)
        {
            string schema = table.Schema;
            if (string.IsNullOrEmpty(schema))
            {
                // Without a schema in the reference, the first value of the Messages.Dj() query is
                // used. The direct [0][0] index relies on that query returning at least one row.
                schema = Text(Query(connection, Messages.Dj(), ct)[0][0]);
            }
            // A factory rather than a single array, so each Query call gets its own pair of
            // parameter objects and no parameter is shared between two commands.
            Func<OracleParameter[]> tableParameters = () => new[]
            {
                Parameter(Messages.dL(), schema),
                Parameter(Messages.eK(), table.Name)
            };

            var tableMain = Query(
                connection,
                Messages.DK(),
                ct,
                tableParameters());
            // No row for this schema and name means the method returns null before running any of
            // the later queries.
            if (tableMain.Count == 0)
            {
                return null; // missing table
            }

            // Same single-row reliance as the schema lookup above.
            string catalog = Text(Query(connection, Messages.Dk(), ct)[0][0]);

            var definition = new DbTable
            {
                Catalog = catalog,
                Schema = schema,
                Name = Text(tableMain[0][0])
            };
            // Built from Messages.Cr(), schema, Messages.D() and name. Column, constraint and
            // index Ids below all extend this value, so changing its format changes every one of
            // them.
            definition.Id = Messages.Cr() + schema + Messages.D() + definition.Name;
            // Row position 4 is optional and becomes RowCountEstimate only when it holds a value.
            if (!(tableMain[0][4] is DBNull) && tableMain[0][4] != null)
            {
                definition.RowCountEstimate = Convert.ToInt64(tableMain[0][4], CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(Text(tableMain[0][5])))
            {
                definition.Properties[Messages.DL()] = Text(tableMain[0][5]);
            }

            var result = new TableDefinition { Table = definition };
            // Positions 1 to 3 of the same row only add notes to the result; they do not change
            // the table object.
            if (Text(tableMain[0][1]) == Messages.CA())
            {
                result.Notes.Add(Messages.Dl());
            }
            if (Text(tableMain[0][2]) == Messages.CW())
            {
                result.Notes.Add(Messages.DM());
            }
            if (!string.IsNullOrEmpty(Text(tableMain[0][3])))
            {
                result.Notes.Add(Messages.Dm());
            }

            // Two version queries are tried in order. An OracleException or an empty answer from
            // the first falls through to the second, and a failure there leaves serverVersion
            // null.
            string serverVersion = null;
            try
            {
                serverVersion = Text(Query(connection, Messages.DN(), ct)[0][0]);
            }
            catch (OracleException)
            {
                // fall back to the older version query below
            }
            if (string.IsNullOrEmpty(serverVersion))
            {
                try
                {
                    serverVersion = Text(Query(connection, Messages.Dn(), ct)[0][0]);
                }
                catch (OracleException)
                {
                    // fall through with an empty version
                }
            }
            // A null version still produces the Messages.DO() prefix on its own, because string
            // concatenation treats null as empty.
            result.ServerVersion = Messages.DO() + serverVersion;
            // Groups 1 and 2 are required and group 3 is optional. For example, captured groups 19
            // and 3 with no third group give Version 19.3.0, while a failed match leaves Version
            // unset.
            var versionMatch = Regex.Match(serverVersion ?? string.Empty, Messages.Do());
            if (versionMatch.Success)
            {
                result.Version = new Version(
                    int.Parse(versionMatch.Groups[1].Value),
                    int.Parse(versionMatch.Groups[2].Value),
                    versionMatch.Groups[3].Success ? int.Parse(versionMatch.Groups[3].Value) : 0);
            }

            // Table-level state the per-column queries need, loaded up front.
            var identityMeta = Query(connection, Messages.DP(), ct, tableParameters())
                .ToDictionary(row => Text(row[0]), row => row);

            // One row per column, read at positions 0 to 13. Position 9 becomes the computed
            // expression or the default value, depending on the flags at 10 and 11; it is unused
            // for identity columns.
            foreach (var c in Query(
                connection,
                Messages.Dp(),
                ct,
                tableParameters()))
            {
                string columnName = Text(c[1]);
                string nativeTypeName = Text(c[2]);
                int? dataPrecision = NullableInt(c[4]);
                int? dataScale = NullableInt(c[5]);
                int? charLength = NullableInt(c[6]);
                bool charSemantics = Text(c[7]) == Messages.Cv();
                bool isVirtual = Text(c[10]) == Messages.CW();
                bool isIdentity = Text(c[11]) == Messages.CW();
                bool onNullDefault = Text(c[12]) == Messages.CW();
                // The size fields below are chosen by the base name, not by the full type name.
                string baseName = OracleTypeMapper.BaseName(nativeTypeName);

                var column = new DbColumn
                {
                    Catalog = catalog,
                    Schema = schema,
                    Name = columnName,
                    ParentName = definition.Name,
                    ParentKind = ObjectKind.Table,
                    Ordinal = Convert.ToInt32(c[0], CultureInfo.InvariantCulture),
                    IsNullable = Text(c[8]) == Messages.CA()
                };
                column.Id = definition.Id + Messages.Cw() + columnName;
                column.NativeType = FormatNativeType(baseName, nativeTypeName, NullableInt(c[3]), charLength, dataPrecision, dataScale);
                column.TypeCategory = OracleTypeMapper.Category(nativeTypeName, dataPrecision, dataScale);

                // For these four base names, a positive char length wins over the data length at
                // position 3. A char length of 0 or null falls back to position 3, so char length
                // 0 with data length 16 gives Length 16.
                if (baseName == Messages.BG() || baseName == Messages.l() ||
                    baseName == Messages.DQ() || baseName == Messages.Dq())
                {
                    column.Length = charLength.HasValue && charLength.Value > 0 ? charLength : NullableInt(c[3]);
                }
                if (baseName == Messages.aR())
                {
                    column.Length = NullableInt(c[3]);
                }
                if (baseName == Messages.al())
                {
                    column.Precision = dataPrecision;
                    column.Scale = dataScale;
                }
                if (baseName == Messages.W())
                {
                    // A precision of exactly 126 leaves Precision unset, matching
                    // FormatNativeType, which prints the bare name in that case.
                    column.Precision = dataPrecision == 126 ? (int?)null : dataPrecision;
                }
                // StartsWith rather than equality, so every base name beginning with Messages.DR()
                // records its scale.
                if (baseName.StartsWith(Messages.DR(), StringComparison.Ordinal))
                {
                    column.Scale = dataScale;
                }

                // The semantics property is written only for the first two of the four
                // length-bearing base names.
                if (charSemantics)
                {
                    if (baseName == Messages.BG() || baseName == Messages.l())
                    {
                        column.Properties[Messages.Dr()] = Messages.cB();
                    }
                }

                // Null becomes empty and surrounding whitespace is removed before any of the three
                // branches below read it.
                string rawDefault = (Text(c[9]) ?? string.Empty).Trim();
                // Virtual is tested before identity, so a row flagged as both is treated as
                // computed and its identity data is ignored.
                if (isVirtual)
                {
                    column.IsComputed = true;
                    column.Properties[Messages.DS()] = RewriteIdentifiers(rawDefault);
                    column.Properties[Messages.Ds()] = Messages.DT();
                }
                else if (isIdentity)
                {
                    column.IsIdentity = true;
                    column.Properties[Messages.Dt()] = Messages.DU();
                    // Identity details come from the preloaded identityMeta. A column missing from
                    // it keeps only the generic identity marker. Group 1 of each pattern gives the
                    // start and increment text, and a pattern that fails to match leaves its
                    // property absent.
                    if (identityMeta.TryGetValue(columnName, out var seqRow))
                    {
                        column.Properties[Messages.Du()] = Text(seqRow[1]) == Messages.DV()
                            ? Messages.DW()
                            : Messages.Dv();
                        string identityOptions = Text(seqRow[2]) ?? string.Empty;
                        Match startMatch = Regex.Match(identityOptions, Messages.Dw());
                        Match incrementMatch = Regex.Match(identityOptions, Messages.DX());
                        if (startMatch.Success)
                        {
                            column.Properties[Messages.Dx()] = startMatch.Groups[1].Value;
                        }
                        if (incrementMatch.Success)
                        {
                            column.Properties[Messages.DY()] = incrementMatch.Groups[1].Value;
                        }
                    }
                    if (onNullDefault)
                    {
                        column.Properties[Messages.Dy()] = Messages.cB();
                    }
                }
                else
                {
                    // A default equal to Messages.e(), compared case-insensitively, counts as no
                    // default.
                    if (rawDefault.Equals(Messages.e(), StringComparison.OrdinalIgnoreCase))
                    {
                        rawDefault = string.Empty;
                    }
                    if (rawDefault.Length > 0)
                    {
                        column.DefaultValue = rawDefault;
                    }
                    // The on-null flag is recorded only together with a non-empty default; without
                    // one it is dropped.
                    if (onNullDefault && rawDefault.Length > 0)
                    {
                        column.Properties[Messages.DZ()] = Messages.cB();
                    }
                }

                // Position 13 is copied into the same property key that the table uses for its
                // position 5.
                if (!string.IsNullOrEmpty(Text(c[13])))
                {
                    column.Properties[Messages.DL()] = Text(c[13]);
                }
                definition.Columns.Add(column);
            }

            // Ordinal set, so index column names must match table column names exactly, including
            // case.
            var columnNameSet = new HashSet<string>(definition.Columns.Select(col => col.Name), StringComparer.Ordinal);

            // Maps each row's first value to the list of its second values, in query order.
            // Constraints look this up by constraint name, and a name absent from the map gets an
            // empty column list.
            var indexColumnsByIndex = Query(
                    connection,
                    Messages.Dz(),
                    ct,
                    tableParameters())
                .GroupBy(row => Text(row[0]))
                .ToDictionary(g => g.Key, g => g.Select(row => Text(row[1])).ToList());

            // Filled while reading primary and unique constraints, and read later by the index
            // loop to mark indexes that back a primary key. The constraint loop must therefore run
            // before the index loop.
            var constraintTypeByIndex = new Dictionary<string, string>();
            foreach (var cr in Query(
                connection,
                Messages.dA(),
                ct,
                tableParameters()))
            {
                string constraintName = Text(cr[0]);
                string constraintType = Text(cr[1]);
                // Only Messages.Cv() constraints are tested against SystemCheckRegex. A match
                // skips them before any constraint object is created.
                if (constraintType == Messages.Cv())
                {
                    if (SystemCheckRegex.IsMatch(Text(cr[2]) ?? string.Empty))
                    {
                        continue;
                    }
                }

                if (!indexColumnsByIndex.TryGetValue(constraintName, out var keyColumns))
                {
                    keyColumns = new List<string>();
                }
                // Has three outcomes. It is null unless position 4 equals Messages.da(); otherwise
                // it is Messages.db() or Messages.cB(), depending on position 5. Null leaves the
                // property unset.
                string deferrability = Text(cr[4]) == Messages.da()
                    ? (Text(cr[5]) == Messages.dB() ? Messages.db() : Messages.cB())
                    : null;
                bool disabled = Text(cr[6]) == Messages.CY();
                // Disabled depends on position 6 alone. Not validated needs both the Messages.dC()
                // state at position 6 and Messages.dc() at position 7.
                bool notValidated = Text(cr[6]) == Messages.dC() && Text(cr[7]) == Messages.dc();

                DbConstraint constraint;
                if (constraintType == Messages.ch() || constraintType == Messages.cI())
                {
                    constraint = new DbConstraint
                    {
                        Catalog = catalog,
                        Schema = schema,
                        Name = constraintName,
                        TableName = definition.Name,
                        Type = constraintType == Messages.ch()
                            ? ConstraintType.PrimaryKey
                            : ConstraintType.Unique,
                        Id = definition.Id + (constraintType == Messages.ch()
                            ? Messages.dd()
                            : Messages.dD()) + constraintName
                    };
                    constraint.Columns.AddRange(keyColumns);
                    // Only primary keys flag their columns. A key column name not found among the
                    // table columns is silently ignored.
                    if (constraintType == Messages.ch())
                    {
                        foreach (string keyColumn in keyColumns)
                        {
                            var column = definition.Columns.FirstOrDefault(col => col.Name == keyColumn);
                            if (column != null)
                            {
                                column.IsPrimaryKey = true;
                            }
                        }
                    }
                    // The index name at position 10 links the index to this constraint's type. A
                    // later constraint naming the same index overwrites the entry.
                    string backingIndex = Text(cr[10]);
                    if (!string.IsNullOrEmpty(backingIndex))
                    {
                        constraintTypeByIndex[backingIndex] = constraintType;
                    }
                }
                else if (constraintType == Messages.bM())
                {
                    // Each foreign key costs two extra queries, both keyed by the referenced owner
                    // and referenced constraint name: one finds the parent table and one lists its
                    // columns.
                    string referencedOwner = Text(cr[8]);
                    string referencedConstraint = Text(cr[9]);
                    constraint = new DbConstraint
                    {
                        Catalog = catalog,
                        Schema = schema,
                        Name = constraintName,
                        TableName = definition.Name,
                        Type = ConstraintType.ForeignKey,
                        Id = definition.Id + Messages.dE() + constraintName
                    };
                    constraint.Columns.AddRange(keyColumns);
                    string deleteRule = Text(cr[3]);
                    // Any delete rule other than the two matched values, including null, maps to
                    // NoAction.
                    constraint.OnDelete = deleteRule == Messages.ci()
                        ? ReferentialAction.Cascade
                        : deleteRule == Messages.cJ()
                            ? ReferentialAction.SetNull
                            : ReferentialAction.NoAction;
                    var parentRows = Query(
                        connection,
                        Messages.de(),
                        ct,
                        Parameter(Messages.dF(), referencedOwner),
                        Parameter(Messages.df(), referencedConstraint));
                    // When no parent row is found, ReferencedTable is left null instead of
                    // throwing.
                    constraint.ReferencedTable = parentRows.Count > 0 ? Text(parentRows[0][0]) : null;
                    // The referenced schema is stored only when it differs from this table's
                    // schema under ordinal comparison; a same-schema reference stores null.
                    constraint.ReferencedSchema = string.Equals(referencedOwner, schema, StringComparison.Ordinal) ? null : referencedOwner;
                    constraint.ReferencedColumns.AddRange(
                        Query(
                                connection,
                                Messages.dG(),
                                ct,
                                Parameter(Messages.dF(), referencedOwner),
                                Parameter(Messages.df(), referencedConstraint))
                            .Select(row => Text(row[0])));
                }
                else
                {
                    // Every type not handled above becomes a Check with its trimmed condition
                    // text. This includes a Messages.Cv() constraint that SystemCheckRegex did not
                    // skip.
                    constraint = new DbConstraint
                    {
                        Catalog = catalog,
                        Schema = schema,
                        Name = constraintName,
                        TableName = definition.Name,
                        Type = ConstraintType.Check,
                        Expression = (Text(cr[2]) ?? string.Empty).Trim(),
                        Id = definition.Id + Messages.dg() + constraintName
                    };
                }

                // Deferrability is never stored for Messages.Cv() constraints, even though it was
                // computed for them.
                if (deferrability != null && constraintType != Messages.Cv())
                {
                    constraint.Properties[Messages.dH()] = deferrability;
                }
                if (disabled)
                {
                    constraint.Properties[Messages.dh()] = Messages.cB();
                }
                if (notValidated)
                {
                    constraint.Properties[Messages.dI()] = Messages.cB();
                }
                definition.Constraints.Add(constraint);
            }

            // Each incoming reference costs two queries. Child columns are looked up by child
            // owner and constraint name, and parent columns by this schema and the name at
            // position 4.
            foreach (var child in Query(
                connection,
                Messages.di(),
                ct,
                tableParameters()))
            {
                string childOwner = Text(child[0]);
                string childTable = Text(child[1]);
                string constraintName = Text(child[2]);
                // ChildSchema follows the same rule as ReferencedSchema: it is null when the owner
                // equals this schema.
                var incoming = new ForeignKeyReference
                {
                    Name = constraintName,
                    ChildSchema = string.Equals(childOwner, schema, StringComparison.Ordinal) ? null : childOwner,
                    ChildTable = childTable
                };
                string deleteRule = Text(child[3]);
                // Uses the same delete-rule mapping as outgoing foreign keys.
                incoming.OnDelete = deleteRule == Messages.ci()
                    ? ReferentialAction.Cascade
                    : deleteRule == Messages.cJ()
                        ? ReferentialAction.SetNull
                        : ReferentialAction.NoAction;
                incoming.ChildColumns.AddRange(
                    Query(
                            connection,
                            Messages.dJ(),
                            ct,
                            Parameter(Messages.dj(), childOwner),
                            Parameter(Messages.dK(), constraintName))
                        .Select(row => Text(row[0])));
                incoming.ParentColumns.AddRange(
                    Query(
                            connection,
                            Messages.dk(),
                            ct,
                            Parameter(Messages.dL(), schema),
                            Parameter(Messages.df(), Text(child[4])))
                        .Select(row => Text(row[0])));
                result.IncomingForeignKeys.Add(incoming);
            }

            // Rows are grouped by index name and kept whole, because positions 1 to 3 are read for
            // each column.
            var indexColumnRows = Query(
                    connection,
                    Messages.dl(),
                    ct,
                    tableParameters())
                .GroupBy(row => Text(row[0]))
                .ToDictionary(g => g.Key, g => g.ToList());

            // Keyed by index name, Messages.dN() and column position, the same key the index loop
            // rebuilds, so each expression lines up with the index column at that position.
            // ToDictionary throws if two rows produce the same key.
            var expressions = Query(
                    connection,
                    Messages.dM(),
                    ct,
                    tableParameters())
                .ToDictionary(
                    row => Text(row[0]) + Messages.dN() + Convert.ToInt32(row[2], CultureInfo.InvariantCulture).ToString(),
                    row => (Text(row[1]) ?? string.Empty).Trim());

            foreach (var idx in Query(
                connection,
                Messages.dm(),
                ct,
                tableParameters()))
            {
                string indexName = Text(idx[0]);
                string indexType = Text(idx[1]);
                // An index with no column rows keeps usable true and an empty column list. It is
                // then added with no columns unless its type filters it out.
                if (!indexColumnRows.TryGetValue(indexName, out var ownIndexRows))
                {
                    ownIndexRows = new List<object[]>();
                }

                var columns = new List<string>();
                var descending = new List<string>();
                bool usable = true;
                foreach (var e in ownIndexRows)
                {
                    string columnHint = Text(e[1]);
                    string expressionKey = indexName + Messages.dN() + Convert.ToInt32(e[2], CultureInfo.InvariantCulture).ToString();
                    // When an expression exists at this position, the column name comes from
                    // ExpressionColumnRegex group 1 instead of position 1. The whole index is
                    // rejected if that group is not a table column.
                    if (expressions.TryGetValue(expressionKey, out var expression))
                    {
                        Match expressionColumn = ExpressionColumnRegex.Match(expression);
                        if (!expressionColumn.Success || !columnNameSet.Contains(expressionColumn.Groups[1].Value))
                        {
                            usable = false;
                            break;
                        }
                        columnHint = expressionColumn.Groups[1].Value;
                    }
                    // One unknown column rejects the whole index, and break skips the rest of its
                    // columns.
                    if (!columnNameSet.Contains(columnHint))
                    {
                        usable = false;
                        break;
                    }
                    columns.Add(columnHint);
                    // Columns whose position 3 equals Messages.s() are also collected as
                    // descending, keeping their index order.
                    if (Text(e[3]) == Messages.s())
                    {
                        descending.Add(columnHint);
                    }
                }

                // Rejected indexes, and types starting with Messages.dn() or Messages.dO(), are
                // not added to the definition.
                if (!usable ||
                    indexType.StartsWith(Messages.dn(), StringComparison.OrdinalIgnoreCase) ||
                    indexType.StartsWith(Messages.dO(), StringComparison.OrdinalIgnoreCase))
                {
                    // Only a type exactly equal to Messages.dO() is skipped silently. Every other
                    // skipped index, including a type that merely starts with Messages.dO(), adds
                    // a note naming it.
                    if (indexType != Messages.dO())
                    {
                        result.Notes.Add(Messages.@do() + indexName + Messages.dP());
                    }
                }
                else
                {
                    // An index that backs no primary or unique constraint, or backs a unique one,
                    // gets IsPrimaryKey false. IsUnique comes separately from position 2.
                    bool backsConstraint = constraintTypeByIndex.TryGetValue(indexName, out string indexConstraintType);
                    var indexDefinition = new DbIndex
                    {
                        Catalog = catalog,
                        Schema = schema,
                        Name = indexName,
                        TableName = definition.Name,
                        IsUnique = Text(idx[2]) == Messages.BD(),
                        IsPrimaryKey = backsConstraint && indexConstraintType == Messages.ch(),
                        Id = definition.Id + Messages.cn() + indexName
                    };
                    indexDefinition.Columns.AddRange(columns);
                    if (descending.Count > 0)
                    {
                        // Descending columns are stored as one string joined by Messages.dQ(), and
                        // only when at least one exists.
                        indexDefinition.Properties[Messages.dp()] = string.Join(Messages.dQ(), descending);
                    }
                    // The prefix test runs first, so a type matching both tests is tagged
                    // Messages.dq().
                    if (indexType.StartsWith(Messages.dq(), StringComparison.OrdinalIgnoreCase))
                    {
                        indexDefinition.Properties[Messages.dR()] = Messages.dq();
                    }
                    else if (indexType.IndexOf(Messages.dr(), StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        indexDefinition.Properties[Messages.dR()] = Messages.dS();
                    }
                    definition.Indexes.Add(indexDefinition);
                }
            }

            foreach (var r in Query(
                connection,
                Messages.ds(),
                ct,
                tableParameters()))
            {
                string owner = Text(r[0]);
                string viewName = Text(r[1]);
                // Views in another schema are stored as owner, Messages.D() and name; views in the
                // same schema by name only.
                result.DependentViews.Add(string.Equals(owner, schema, StringComparison.Ordinal) ? viewName : owner + Messages.D() + viewName);
            }

            foreach (var r in Query(
                connection,
                Messages.dT(),
                ct,
                tableParameters()))
            {
                // Triggers take name and definition from positions 0 and 1 and, unlike the other
                // objects, get no Id.
                definition.Triggers.Add(new DbTrigger
                {
                    Catalog = catalog,
                    Schema = schema,
                    Name = Text(r[0]),
                    ParentName = definition.Name,
                    Definition = Text(r[1])
                });
            }

            return result;
        }

        /// <summary>
        /// Display text of an Oracle column type; types without a special form fall back
        /// to the trimmed full type name.
        /// </summary>
        internal static string FormatNativeType(string baseType, string fullTypeName, int? dataLength, int? charLength, int? dataPrecision, int? dataScale)
        {
            // For the four length-bearing base names, the width is the char length when positive,
            // else the data length, with null counting as 0. For example, char length 10 prints 10
            // between Messages.cu() and Messages.bO().
            if (baseType == Messages.BG() || baseType == Messages.l() || baseType == Messages.DQ() || baseType == Messages.Dq())
            {
                int width = charLength.HasValue && charLength.Value > 0 ? charLength.Value : dataLength.GetValueOrDefault();
                return baseType + Messages.cu() + width.ToString() + Messages.bO();
            }
            if (baseType == Messages.al())
            {
                // Without a precision the bare Messages.al() is returned. With a precision, a null
                // scale prints as 0, so precision 10 with no scale gives 10 and 0 between the
                // delimiters.
                if (!dataPrecision.HasValue)
                {
                    return Messages.al();
                }
                return Messages.du() + dataPrecision.ToString() + Messages.dQ() + dataScale.GetValueOrDefault().ToString() + Messages.bO();
            }
            if (baseType == Messages.W())
            {
                // No precision, or precision 126, prints the bare name, consistent with the
                // Precision left unset in ReadTable.
                if (!dataPrecision.HasValue || dataPrecision.Value == 126)
                {
                    return Messages.W();
                }
                return Messages.dV() + dataPrecision.ToString() + Messages.bO();
            }
            if (baseType == Messages.aR())
            {
                // A null data length prints nothing between the delimiters, since a null int?
                // converts to an empty string.
                return Messages.dv() + dataLength.ToString() + Messages.bO();
            }
            // These base names print alone, so any suffix carried in the full type name is
            // dropped.
            if (baseType == Messages.dt() || baseType == Messages.dU() || baseType == Messages.DR())
            {
                return baseType;
            }
            // Any other type prints its full name trimmed, with null becoming empty.
            return (fullTypeName ?? string.Empty).Trim();
        }

        public static Task<TableCheckResult> CheckTableAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken ct)
        {
            // The token is not passed to Task.Run here; cancellation is only observed inside
            // CheckStatements.
            return Task.Run(() => CheckStatements((OracleConnection)connection, statements, timeoutSeconds, ct));
        }

        /// <summary>
        /// Runs every statement in turn; the scratch table named by the first statement
        /// is dropped afterwards.
        /// </summary>
        private static TableCheckResult CheckStatements(OracleConnection connection, IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken ct)
        {
            // Starts as Pass and stays Pass unless an error handler below changes the state.
            var result = new TableCheckResult { State = TableCheckState.Pass };
            // The value -1 marks that no statement was running, both before the loop starts and
            // after every statement has completed.
            int statementIndex = -1;
            // Empty when there are no statements or the pattern does not match, because an
            // unsuccessful group's Value is the empty string.
            string model = statements.Count > 0 ? ModelHintRegex.Match(statements[0].Text).Groups[1].Value : string.Empty;
            bool cleanupNeeded = false;
            try
            {
                if (ct.IsCancellationRequested)
                {
                    return Inconclusive(Messages.dW(), result);
                }

                // Sweeps leftover scratch tables before the statements run. It swallows its own
                // errors, so the check goes ahead regardless.
                ClearOrphanedCheckTables(connection);

                statementIndex = 0;
                for (; statementIndex < statements.Count; statementIndex++)
                {
                    // A non-positive timeout becomes 0, which the provider treats as no time
                    // limit.
                    using (var command = Command(connection, TrimStatement(statements[statementIndex].Text), timeoutSeconds > 0 ? timeoutSeconds : 0))
                    using (ct.Register(delegate ()
                    {
                        try
                        {
                            command.Cancel();
                        }
                        catch (Exception)
                        {
                        }
                    }))
                    {
                        if (statementIndex == 0)
                        {
                            // Set just before the first statement executes, so the finally block
                            // drops the scratch table even when that first statement fails.
                            cleanupNeeded = true;
                        }
                        command.ExecuteNonQuery();
                    }
                }
                statementIndex = -1;
            }
            catch (OracleException ex)
            {
                // The token is tested first so that a user cancellation is not misreported as a
                // timeout or a failure.
                if (ct.IsCancellationRequested)
                {
                    return Inconclusive(Messages.dW(), result);
                }
                result.ErrorNumber = ex.Number;
                result.StatementIndex = statementIndex;
                // Line probing happens only for a failing first statement, not after 1013, and
                // only on a still-open connection, because the probe runs further commands.
                if (statementIndex == 0 && statements.Count > 0 && ex.Number != CancelledError && connection.State == ConnectionState.Open)
                {
                    result.LineNumber = ProbeErrorLine(connection, model, TrimStatement(statements[0].Text), ex.Number, timeoutSeconds);
                }
                // A 1013 here, with the token not cancelled, means the command timeout expired;
                // the message includes the configured seconds.
                if (ex.Number == CancelledError)
                {
                    return Inconclusive(Messages.dw() + timeoutSeconds + Messages.dX(), result);
                }
                if (PermissionErrorNumbers.Contains(ex.Number))
                {
                    return Inconclusive(NormalizeSqlText(ex.Message), result);
                }
                // Listed session errors or a lost connection give Inconclusive. Only errors that
                // reach past this point become Fail with the normalized message.
                if (SessionErrorNumbers.Contains(ex.Number) || connection.State != ConnectionState.Open)
                {
                    return Inconclusive(Messages.dx() + NormalizeSqlText(ex.Message), result);
                }
                result.State = TableCheckState.Fail;
                result.Message = NormalizeSqlText(ex.Message);
            }
            catch (OperationCanceledException)
            {
                return Inconclusive(Messages.dW(), result);
            }
            catch (InvalidOperationException ex)
            {
                // Reported as Inconclusive with the exception's own message. Exception types not
                // caught here propagate once finally has run.
                return Inconclusive(ex.Message, result);
            }
            finally
            {
                // All three conditions must hold before the drop runs. Its errors are swallowed so
                // they never replace the check result.
                if (cleanupNeeded && CheckTableNameRegex.IsMatch(model) && connection.State == ConnectionState.Open)
                {
                    try
                    {
                        using (var drop = Command(connection, Messages.dY() + Quote(model) + Messages.dy(), 30))
                        {
                            drop.ExecuteNonQuery();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Lists names with the Messages.dZ() query and drops each one that CheckTableNameRegex
        /// matches. All names are collected and the reader closed before any drop executes. Any
        /// error, even on the first drop, abandons the remaining names silently.
        /// </summary>
        private static void ClearOrphanedCheckTables(OracleConnection connection)
        {
            try
            {
                var owned = new List<string>();
                using (var lookup = Command(connection, Messages.dZ(), 15))
                using (var reader = lookup.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        owned.Add(reader.GetString(0));
                    }
                }
                foreach (string name in owned.Where(n => CheckTableNameRegex.IsMatch(n)))
                {
                    using (var drop = Command(connection, Messages.dY() + Quote(name) + Messages.dy(), 30))
                    {
                        drop.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
                // best effort; the per-check DROP in finally is the primary mechanism
            }
        }

        /// <summary>
        /// Changes and returns the same object, so ErrorNumber, StatementIndex and LineNumber set
        /// earlier are kept.
        /// </summary>
        private static TableCheckResult Inconclusive(string message, TableCheckResult result)
        {
            result.State = TableCheckState.Inconclusive;
            result.Message = message;
            return result;
        }

        /// <summary>
        /// Retries each clause of the failing statement on its own against the scratch table
        /// and returns the 1-based line of the first one that raises the same error, or 0.
        /// </summary>
        private static int ProbeErrorLine(OracleConnection connection, string model, string script, int errorNumber, int timeoutSeconds)
        {
            try
            {
                // Removes every Messages.dz() before splitting on line feeds. The loop starts at
                // 1, so the statement's first line is never tried as a clause.
                string[] lines = script.Replace(Messages.dz(), string.Empty).Split(new[] { '\n' });
                for (int i = 1; i < lines.Length; i++)
                {
                    // Outer whitespace and trailing commas are removed so each line can stand as a
                    // single clause.
                    string clause = lines[i].Trim().TrimEnd(new char[] { ',' }).Trim();
                    // Blank lines, a lone Messages.bO() and lines starting with Messages.EA() are
                    // skipped without running anything.
                    if (clause.Length == 0 || clause == Messages.bO() || clause.StartsWith(Messages.EA(), StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    try
                    {
                        // Each clause runs alone inside a statement built around the quoted
                        // scratch name. The table it creates is dropped at once, so the next
                        // clause starts from nothing; a failing create skips that drop.
                        using (var command = Command(connection, Messages.Ea() + Quote(model) + Messages.bn() + clause + Messages.bO(), timeoutSeconds > 0 ? timeoutSeconds : 0))
                        {
                            command.ExecuteNonQuery();
                        }
                        using (var drop = Command(connection, Messages.dY() + Quote(model) + Messages.dy(), 30))
                        {
                            drop.ExecuteNonQuery();
                        }
                    }
                    catch (OracleException rejected)
                    {
                        // Only the same error number counts as found; other errors move on to the
                        // next line. The index is converted to 1-based, so a failing lines[3]
                        // returns 4.
                        if (rejected.Number == errorNumber)
                        {
                            return i + 1;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // best effort; the statement index alone still reports the failing step
            }
            return 0;
        }

        /// <summary>
        /// Splits on Messages.EB(). Segments starting with Messages.d() are kept as they are, and
        /// every other segment has Messages.Eb() replaced by Messages.EC(). Null or empty text is
        /// returned unchanged.
        /// </summary>
        internal static string RewriteIdentifiers(string nativeText)
        {
            if (string.IsNullOrEmpty(nativeText))
            {
                return nativeText;
            }
            var joined = new StringBuilder();
            foreach (string segment in Regex.Split(nativeText, Messages.EB()))
            {
                joined.Append(segment.StartsWith(Messages.d()) ? segment : Regex.Replace(segment, Messages.Eb(), Messages.EC()));
            }
            return joined.ToString();
        }

        private static string TrimStatement(string text)
        {
            // Trims, strips trailing semicolons, then trims again, so "X ;; " becomes "X". Null
            // becomes empty.
            return (text ?? string.Empty).Trim().TrimEnd(new[] { ';' }).Trim();
        }

        public static Task<ApplyResult> ApplyStatementsAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options, IProgress<ApplyProgress> progress, CancellationToken ct)
        {
            // Null options are replaced by defaults, so Apply never sees null options.
            return Task.Run(() => Apply((OracleConnection)connection, statements, options ?? new ApplyOptions(), progress, ct));
        }

        /// <summary>
        /// Runs the statements in order. With <see cref="ApplyOptions.RollBack"/> set nothing
        /// runs and every statement is reported as remaining.
        /// </summary>
        private static ApplyResult Apply(OracleConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options, IProgress<ApplyProgress> progress, CancellationToken ct)
        {
            var result = new ApplyResult();
            // RollBack returns before anything runs, with Messages.Ec() as the message and every
            // statement listed as remaining.
            if (options.RollBack)
            {
                result.ErrorMessage = Messages.Ec();
                foreach (var statement in statements)
                {
                    result.Remaining.Add(statement);
                }
                return result;
            }

            int index = 0;
            try
            {
                for (; index < statements.Count; index++)
                {
                    // The token is checked before each statement, and progress is reported before
                    // execution, so Index is the zero-based position of the statement about to
                    // run.
                    ct.ThrowIfCancellationRequested();
                    if (progress != null)
                    {
                        progress.Report(new ApplyProgress { Index = index, Count = statements.Count, Text = statements[index].Text });
                    }
                    using (var command = Command(connection, TrimStatement(statements[index].Text), options.CommandTimeoutSeconds > 0 ? options.CommandTimeoutSeconds : 0))
                    using (ct.Register(delegate ()
                    {
                        try
                        {
                            command.Cancel();
                        }
                        catch (Exception)
                        {
                        }
                    }))
                    {
                        command.ExecuteNonQuery();
                    }
                }
                // Set only after every statement has succeeded.
                result.AppliedCount = statements.Count;
                result.Success = true;
            }
            catch (Exception ex)
            {
                // Any exception type lands here with index still on the statement that failed. For
                // example, five statements failing at index 2 give AppliedCount 2, FailedIndex 2
                // and three remaining.
                result.Success = false;
                result.AppliedCount = index;
                // FailedIndex is -1 only if index has already run past the list.
                result.FailedIndex = index < statements.Count ? index : -1;
                result.FailedText = (index >= 0 && index < statements.Count) ? statements[index].Text : null;
                DescribeFailure(ex, ct, options, result);
                for (int i = index; i < statements.Count; i++)
                {
                    result.Remaining.Add(statements[i]);
                }
            }
            return result;
        }

        private static void DescribeFailure(Exception ex, CancellationToken ct, ApplyOptions options, ApplyResult result)
        {
            // Cancellation wins over every other cause, including a 1013 raised by the cancel
            // itself.
            if (ct.IsCancellationRequested || ex is OperationCanceledException)
            {
                result.Cancelled = true;
                result.ErrorMessage = Messages.ED();
                return;
            }

            var oracle = ex as OracleException;
            if (oracle != null)
            {
                result.ErrorNumber = oracle.Number;
                // A 1013 without token cancellation is reported as a timeout, and the message
                // includes options.CommandTimeoutSeconds.
                if (oracle.Number == CancelledError)
                {
                    result.TimedOut = true;
                    result.ErrorMessage = Messages.Ed() + options.CommandTimeoutSeconds + Messages.dX();
                    return;
                }
                result.ErrorMessage = NormalizeSqlText(oracle.Message);
                return;
            }

            // Errors that are not from Oracle keep their message as is, without normalization.
            result.ErrorMessage = ex.Message;
        }

        public static Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken ct)
        {
            // The table is quoted through Qualify, so an unqualified reference counts in the
            // session's resolution of the name.
            return Task.Run(() => RunCount((OracleConnection)connection, Messages.ek() + Qualify(table), timeoutSeconds, ct));
        }

        /// <summary>Row count estimate read from the catalog.</summary>
        public static Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken ct)
        {
            return Task.Run(() =>
            {
                // Schema and name go into the SQL as literals, with each Messages.d() replaced by
                // Messages.E(). A missing schema puts Messages.el() in place of the owner literal.
                string ownerLiteral = string.IsNullOrEmpty(table.Schema)
                    ? Messages.el()
                    : Messages.d() + table.Schema.Replace(Messages.d(), Messages.E()) + Messages.d();
                string nameLiteral = table.Name.Replace(Messages.d(), Messages.E());
                var raw = RunCount((OracleConnection)connection, Messages.eL() + ownerLiteral + Messages.eM() + nameLiteral + Messages.em(), timeoutSeconds, ct);
                // The raw CountResult is handed to RowEstimate.From with false.
                return RowEstimate.From(raw, false);
            });
        }

        /// <summary>Counts rows with a condition on the given identifier, which is quoted.</summary>
        public static Task<CountResult> CountRowsWhereAsync(IDbConnection connection, ObjectRef table, string column, int timeoutSeconds, CancellationToken ct)
        {
            // The table goes through Qualify and the column through Quote, so both are embedded as
            // identifiers rather than bound parameters.
            return Task.Run(() => RunCount((OracleConnection)connection, Messages.ek() + Qualify(table) + Messages.eN() + Quote(column) + Messages.en(), timeoutSeconds, ct));
        }

        private static CountResult RunCount(OracleConnection connection, string sql, int timeoutSeconds, CancellationToken ct)
        {
            try
            {
                // A token already cancelled throws here, and the OperationCanceledException
                // handler below turns it into the Messages.EE() result.
                ct.ThrowIfCancellationRequested();
                using (var command = Command(connection, sql, timeoutSeconds > 0 ? timeoutSeconds : 0))
                using (ct.Register(delegate ()
                {
                    try
                    {
                        command.Cancel();
                    }
                    catch (Exception)
                    {
                    }
                }))
                {
                    // The single scalar value is converted to Int64 with the invariant culture.
                    return new CountResult { Count = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture) };
                }
            }
            catch (OracleException ex)
            {
                // Order matters: token cancellation gives Messages.EE(), an unprompted 1013 is a
                // timeout carrying the seconds, and any other Oracle error returns its normalized
                // message. Exceptions of other types propagate.
                if (ct.IsCancellationRequested)
                {
                    return new CountResult { Message = Messages.EE() };
                }
                if (ex.Number == CancelledError)
                {
                    return new CountResult { TimedOut = true, Message = Messages.Ee() + timeoutSeconds + Messages.dX() };
                }
                return new CountResult { Message = NormalizeSqlText(ex.Message) };
            }
            catch (OperationCanceledException)
            {
                return new CountResult { Message = Messages.EE() };
            }
        }
    }
}
