/*
 * Reads one PostgreSQL table's catalog entries into a TableDefinition, checks or applies batches
 * of SQL statements, and counts rows, each public entry point wrapping a synchronous worker in
 * Task.Run. Catalog reading goes through Query, which buffers every row as an object array; Text,
 * Bool, Long and Names then turn those cells into model values. GetTable learns the table's oid
 * first and splices it into each later catalog query, and it reads columns before constraints and
 * constraints before indexes, because each later step looks up what the earlier ones stored.
 * CheckPlan and Apply share Diagnostic and GetLineNumber to turn server errors into messages and
 * line numbers, and ExecuteScalar does the same for counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.PostgreSql;
using Npgsql;
using NpgsqlTypes;
using Resources;



namespace PostgreSqlSchema
{
    /// <summary>
    /// Catalog access for PostgreSQL: resolves a table by its schema-qualified name into a
    /// <see cref="TableDefinition"/>, checks and applies statement batches, and counts rows.
    /// All queries here are internal.
    /// </summary>
    internal static class SchemaReader
    {
        /// <summary>
        /// SQL states that CheckPlan reports as Incomplete, with the server's diagnostic text,
        /// instead of as Error; the array holds one entry and is compared with
        /// PostgresException.SqlState by exact string match.
        /// </summary>
        private static readonly string[] IncompleteSqlStates = { StringTable.StringResource111() };



        /// <summary>
        /// Runs one catalog query with a fixed 120-second command timeout and buffers every row
        /// into memory as an object array of the reader's field count. Cells keep the provider's
        /// own types, including DBNull, so callers convert them through Text, Bool, Long or Names.
        /// The result list is empty, not null, when the query returns no rows.
        /// </summary>
        private static List<object[]> Query(Npgsql.NpgsqlConnection connection,
            Npgsql.NpgsqlTransaction? transaction, string sql,
            CancellationToken cancellationToken, params Npgsql.NpgsqlParameter[] parameters)
        {
            // A token that is already cancelled throws OperationCanceledException here, before any
            // command is created or sent.
            cancellationToken.ThrowIfCancellationRequested();
            var rows = new List<object[]>();
            using var cmd = connection.CreateCommand();
            cmd.Transaction = transaction;
            cmd.CommandText = sql;
            cmd.CommandTimeout = 120;
            foreach (var parameter in parameters)
            {
                cmd.Parameters.Add(parameter);
            }

            // Cancelling the token while the reader runs asks the server to cancel the command;
            // errors from Cancel are swallowed so that the callback itself never throws. The
            // registration is disposed before the command, because using declarations are disposed
            // in reverse order.
            using var registration = cancellationToken.Register(() =>
            {
                try { cmd.Cancel(); }
                catch (Exception) { }
            });

            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                var values = new object[reader.FieldCount];
                reader.GetValues(values);
                rows.Add(values);
            }

            return rows;
        }



        /// <summary>
        /// Turns a cell into an invariant-culture string; null and DBNull both become null, which
        /// callers use to tell a missing value from an empty one.
        /// </summary>
        private static string? Text(object? value)
        {
            return value is null or DBNull
                ? null
                : Convert.ToString(value, CultureInfo.InvariantCulture);
        }



        /// <summary>
        /// Null and DBNull read as false, so a nullable boolean column with no value is treated the
        /// same as an explicit false.
        /// </summary>
        private static bool Bool(object? value)
        {
            return value is not (null or DBNull) && Convert.ToBoolean(value);
        }



        /// <summary>
        /// Expects a non-null numeric cell; unlike Text and Bool it has no DBNull case, so it is
        /// used only for identifiers such as oids.
        /// </summary>
        private static long Long(object value)
        {
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }



        /// <summary>
        /// Npgsql returns array-typed columns as .NET arrays; any other value, including null and
        /// DBNull, yields an empty array, so the AddRange calls that use it never receive null.
        /// </summary>
        private static string[] Names(object? value)
        {
            if (value is not Array values)
            {
                return Array.Empty<string>();
            }

            return values.Cast<object>()
                         .Select(item => Convert.ToString(item, CultureInfo.InvariantCulture)!)
                         .ToArray();
        }



        /// <summary>
        /// Wraps the identifier in the delimiter from resource 2 and replaces each delimiter inside
        /// it with resource 3, so a name that contains the delimiter cannot end the quoted span
        /// early.
        /// </summary>
        private static string Quote(string identifier)
        {
            return StringTable.StringResource2()
                 + identifier.Replace(StringTable.StringResource2(), StringTable.StringResource3())
                 + StringTable.StringResource2();
        }



        /// <summary>
        /// Builds a quoted schema-dot-name string for the counting queries; a null or empty schema
        /// is replaced by the fixed schema name in resource 280 before quoting.
        /// </summary>
        private static string Qualified(ObjectRef reference)
        {
            string schema = string.IsNullOrEmpty(reference.Schema)
                ? StringTable.StringResource280()
                : reference.Schema!;

            return Quote(schema) + StringTable.StringResource5() + Quote(reference.Name);
        }



        /// <summary>
        /// Maps a catalog action code to a ReferentialAction by exact comparison with four resource
        /// strings.
        /// </summary>
        private static ReferentialAction Action(string? code)
        {
            if (code == StringTable.StringResource266())
            {
                return ReferentialAction.Cascade;
            }

            if (code == StringTable.StringResource311())
            {
                return ReferentialAction.SetNull;
            }

            if (code == StringTable.StringResource304())
            {
                return ReferentialAction.SetDefault;
            }

            if (code == StringTable.StringResource312())
            {
                return ReferentialAction.Restrict;
            }

            // Null and every code that matches none of the four strings fall through to NoAction.
            return ReferentialAction.NoAction;
        }



        /// <summary>
        /// Because the token is also passed to Task.Run, a token that is already cancelled cancels
        /// the task before GetTable starts. The cast requires an NpgsqlConnection and throws
        /// InvalidCastException for any other IDbConnection.
        /// </summary>
        public static Task<TableDefinition?> GetTableDefinitionAsync(IDbConnection connection, ObjectRef reference,
            CancellationToken cancellationToken)
        {
            return Task.Run((() => GetTable((Npgsql.NpgsqlConnection)connection, reference, cancellationToken)),
                cancellationToken);
        }



        /// <summary>
        /// Assembles the complete table model: identity, columns, constraints, indexes, outgoing
        /// and incoming references, dependent views and triggers.
        /// </summary>
        private static TableDefinition? GetTable(Npgsql.NpgsqlConnection connection,
            ObjectRef reference, CancellationToken cancellationToken)
        {
            // The schema parameter is sent as DBNull when the reference has no schema, so the
            // lookup query decides how to resolve an unqualified name. The first result row
            // supplies oid, schema, name, kind code, catalog, row estimate and description, in
            // cells 0 to 6.
            var table = Query(connection, null, StringTable.StringResource323(),
                cancellationToken,
                new Npgsql.NpgsqlParameter(StringTable.StringResource322(),
                    NpgsqlDbType.Text)
                {
                    Value = string.IsNullOrEmpty(reference.Schema)
                        ? DBNull.Value
                        : (object)reference.Schema!
                },
                new Npgsql.NpgsqlParameter(StringTable.StringResource311(),
                    NpgsqlDbType.Text) { Value = reference.Name });

            // An unknown table yields null rather than an exception; every later query depends on
            // the oid read from this row.
            if (table.Count == 0)
            {
                return null;
            }

            // The oid is concatenated straight into the SQL text of each later catalog query, not
            // bound as a parameter.
            long oid = Long(table[0][0]);

            var result = new TableDefinition
            {
                Table = new DbTable
                {
                    Catalog = Text(table[0][4]),
                    Schema = Text(table[0][1]),
                    Name = Text(table[0][2])!,
                },
            };

            // The table Id is a prefix followed by schema, separator and name; column, constraint
            // and index Ids below are all built by appending to this string.
            result.Table.Id = StringTable.StringResource201() + result.Table.Schema + StringTable.StringResource5() + result.Table.Name;

            // A negative estimate leaves RowCountEstimate unset; any non-negative double is
            // truncated toward zero, so 1234.9 becomes 1234.
            double estimate = Convert.ToDouble(table[0][5], CultureInfo.InvariantCulture);
            if (estimate >= 0d)
            {
                result.Table.RowCountEstimate = (long)estimate;
            }

            // The description, when present, is stored under the property key in resource 324,
            // which columns reuse for their own descriptions.
            if (Text(table[0][6]) is { } description)
            {
                result.Table.Properties[StringTable.StringResource324()] = description;
            }

            // When the kind code in cell 3 matches resource 219, only a note is added and reading
            // continues as usual.
            if (Text(table[0][3]) == StringTable.StringResource219())
            {
                result.Notes.Add(StringTable.StringResource325());
            }

            // Throws if the query returns no rows or a text that is not an integer; the value
            // gates which SQL fragments are chosen for the rest of GetTable.
            int number = int.Parse(Text(Query(connection, null,
                StringTable.StringResource194(), cancellationToken)[0][0])!,
                CultureInfo.InvariantCulture);

            result.ServerVersion = StringTable.StringResource192() + Text(Query(connection, null,
                StringTable.StringResource195(), cancellationToken)[0][0]);
            // Two encodings are decoded. At 100000 or above, 150004 gives 150004 / 10000 = 15 and
            // 150004 % 10000 = 4, so 15.4. Below it, 90624 gives 90624 / 10000 = 9 and (90624 /
            // 100) % 100 = 906 % 100 = 6, so 9.6.
            result.Version = number >= 100000
                ? new Version(number / 10000, number % 10000)
                : new Version(number / 10000, (number / 100) % 100);

            // Rows keyed by column ordinal; cell 1 is compared with resource 339, cells 2 and 3
            // form a quoted qualified name, and cells 4 and 5 become column properties. The map
            // stays empty below 100000, so the identity and sequence-default branches below never
            // find a row there.
            var ownedSequences = new Dictionary<int, object[]>();
            if (number >= 100000)
            {
                string identitySql = StringTable.StringResource326() +
                    oid + StringTable.StringResource327();
                foreach (object[] identityRow in Query(connection, null, identitySql, cancellationToken))
                {
                    ownedSequences[Convert.ToInt32(identityRow[0])] = identityRow;
                }
            }

            // Version-gated SQL fragments spliced into the column query; below each threshold the
            // shared resource 212 is used, so the query keeps the same cell layout on every
            // server.
            string attidentity = number >= 100000 ? StringTable.StringResource213() : StringTable.StringResource212();
            string attgenerated = number >= 120000 ? StringTable.StringResource328() : StringTable.StringResource212();
            // Ordinal-to-name map filled by the column loop and used by the index loop to
            // translate key ordinals back into column names.
            var columnNames = new Dictionary<int, string>();
            foreach (object[] row in Query(connection, null,
                StringTable.StringResource329() + attidentity + StringTable.StringResource186() +
                attgenerated + StringTable.StringResource330() + oid + StringTable.StringResource331(),
                cancellationToken))
            {
                // Cells 0 to 12 of each column row are ordinal, name, type name, type kind, type
                // category, formatted type, type modifier, a not-null flag, default expression,
                // identity code, generated code, description and collation.
                int ordinal = Convert.ToInt32(row[0]);
                string? typeName = Text(row[2]);
                string? typeType = Text(row[3]);
                string? typeCategory = Text(row[4]);
                string? formattedType = Text(row[5]);
                int typeModifier = Convert.ToInt32(row[6]);
                string? defaultExpression = Text(row[8]);
                string? identity = Text(row[9]);
                string? generated = Text(row[10]);

                var column = new DbColumn
                {
                    Catalog = result.Table.Catalog,
                    Schema = result.Table.Schema,
                    Name = Text(row[1])!,
                    ParentName = result.Table.Name,
                    ParentKind = ObjectKind.Table,
                    Ordinal = ordinal,
                    NativeType = FormatNativeType(typeName, typeType, typeCategory, formattedType, typeModifier),
                    TypeCategory = PostgreSqlTypeMapper.Category(typeName),
                    Length = PostgreSqlTypeMapper.Length(typeName, typeModifier),
                    Precision = PostgreSqlTypeMapper.Precision(typeName, typeModifier),
                    Scale = PostgreSqlTypeMapper.Scale(typeName, typeModifier),
                    IsNullable = !Bool(row[7]),
                };

                column.Id = result.Table.Id + StringTable.StringResource217() + column.Name;
                columnNames[ordinal] = column.Name;

                // Branch order matters: a generated code wins over an identity code, an identity
                // code over a sequence-backed default, and only a column matching none of them
                // keeps its expression in DefaultValue. A generated column stores its expression
                // in a property, and DefaultValue stays null.
                if (!string.IsNullOrEmpty(generated))
                {
                    column.IsComputed = true;
                    column.Properties[StringTable.StringResource332()] = defaultExpression ?? string.Empty;
                    column.Properties[StringTable.StringResource333()] =
                        generated == StringTable.StringResource245()
                            ? StringTable.StringResource335()
                            : StringTable.StringResource334();
                }
                else if (!string.IsNullOrEmpty(identity))
                {
                    // Identity columns record the kind and mode in properties; the extra sequence
                    // properties are added only when the owned-sequence map has a row for this
                    // ordinal.
                    column.IsIdentity = true;
                    column.Properties[StringTable.StringResource336()] = StringTable.StringResource337();
                    column.Properties[StringTable.StringResource338()] =
                        identity == StringTable.StringResource339() ? StringTable.StringResource341() : StringTable.StringResource340();

                    if (ownedSequences.TryGetValue(ordinal, out object[]? identityRow))
                    {
                        column.Properties[StringTable.StringResource342()] = Text(identityRow[4]);
                        column.Properties[StringTable.StringResource343()] = Text(identityRow[5]);
                        column.Properties[StringTable.StringResource344()] =
                            Quote(Text(identityRow[2])!) + StringTable.StringResource5() + Quote(Text(identityRow[3])!);
                    }
                }
                else if (defaultExpression != null &&
                    defaultExpression.StartsWith(StringTable.StringResource216(),
                        StringComparison.OrdinalIgnoreCase) &&
                    ownedSequences.TryGetValue(ordinal, out object[]? serialRow) &&
                    Text(serialRow[1]) == StringTable.StringResource339())
                {
                    // This branch needs three things at once: a default starting with resource 216
                    // (case-insensitive), an owned-sequence row for the ordinal, and that row's
                    // cell 1 equal to resource 339. Only then is the column marked IsIdentity,
                    // with its default expression dropped in favour of sequence properties.
                    column.IsIdentity = true;
                    column.Properties[StringTable.StringResource336()] = StringTable.StringResource345();
                    column.Properties[StringTable.StringResource338()] = StringTable.StringResource340();
                    column.Properties[StringTable.StringResource342()] = Text(serialRow[4]);
                    column.Properties[StringTable.StringResource343()] = Text(serialRow[5]);
                    column.Properties[StringTable.StringResource344()] =
                        Quote(Text(serialRow[2])!) + StringTable.StringResource5() + Quote(Text(serialRow[3])!);
                }
                else
                {
                    // Null when the catalog reports no default, so DefaultValue never holds an
                    // empty string from this path.
                    column.DefaultValue = defaultExpression;
                }

                if (Text(row[11]) is { } columnDescription)
                {
                    column.Properties[StringTable.StringResource324()] = columnDescription;
                }

                if (Text(row[12]) is { } collation)
                {
                    column.Properties[StringTable.StringResource346()] = collation;
                }

                result.Table.Columns.Add(column);
            }

            // The oid appears twice in this query; cell 5 carries the oid of the table that owns
            // each constraint, which separates this table's constraints from ones on other tables
            // that reference it.
            foreach (object[] row in Query(connection, null,
                StringTable.StringResource347() + oid + StringTable.StringResource348() +
                oid + StringTable.StringResource349(),
                cancellationToken))
            {
                string? code = Text(row[2]);
                string? name = Text(row[1])!;
                // A foreign key on this table that points at itself is owned, so it is read only
                // as an outgoing key and never also listed as incoming.
                bool owned = Long(row[5]) == oid;
                // Null unless cell 3 is true; when it is, cell 4 chooses between two stored
                // values, so non-deferrable constraints get no property at all.
                string? deferrable = Bool(row[3])
                    ? (Bool(row[4]) ? StringTable.StringResource350()
                                   : StringTable.StringResource334())
                    : null;

                // A foreign key owned by another table becomes an incoming reference, with cell 7
                // and 8 naming the child table and cells 13 and 14 giving child and parent columns
                // in matching order.
                if (code == StringTable.StringResource222() && !owned)
                {
                    var incoming = new ForeignKeyReference
                    {
                        Name = name!,
                        ChildSchema = Text(row[7]),
                        ChildTable = Text(row[8]),
                        OnUpdate = Action(Text(row[11])),
                        OnDelete = Action(Text(row[12])),
                    };

                    incoming.ChildColumns.AddRange(Names(row[13]));
                    incoming.ParentColumns.AddRange(Names(row[14]));
                    result.IncomingForeignKeys.Add(incoming);
                }
                else if (!owned)
                {
                    // Any other constraint that this table does not own is skipped.
                    continue;
                }
                else if (code == StringTable.StringResource219() || code == StringTable.StringResource220())
                {
                    var key = new DbConstraint
                    {
                        Catalog = result.Table.Catalog,
                        Schema = result.Table.Schema,
                        Name = name!,
                        TableName = result.Table.Name,
                        Type = code == StringTable.StringResource219() ? ConstraintType.PrimaryKey : ConstraintType.Unique,
                        Id = result.Table.Id + (code == StringTable.StringResource219()
                            ? StringTable.StringResource353()
                            : StringTable.StringResource352()) + name,
                    };

                    key.Columns.AddRange(Names(row[13]));

                    if (deferrable != null)
                    {
                        key.Properties[StringTable.StringResource354()] = deferrable;
                    }

                    result.Table.Constraints.Add(key);

                    // Marks primary-key columns by exact name match against the columns read
                    // above; a key column name that is not found is ignored and no error is
                    // raised.
                    if (code == StringTable.StringResource219())
                    {
                        foreach (string columnName in key.Columns)
                        {
                            var column = result.Table.Columns.FirstOrDefault(
                                candidate => candidate.Name == columnName);
                            if (column != null)
                            {
                                column.IsPrimaryKey = true;
                            }
                        }
                    }
                }
                else if (code == StringTable.StringResource222())
                {
                    var foreignKey = new DbConstraint
                    {
                        Catalog = result.Table.Catalog,
                        Schema = result.Table.Schema,
                        Name = name!,
                        TableName = result.Table.Name,
                        Type = ConstraintType.ForeignKey,
                        ReferencedSchema = Text(row[9]),
                        ReferencedTable = Text(row[10]),
                        OnUpdate = Action(Text(row[11])),
                        OnDelete = Action(Text(row[12])),
                        Id = result.Table.Id + StringTable.StringResource355() + name,
                    };

                    foreignKey.Columns.AddRange(Names(row[13]));
                    foreignKey.ReferencedColumns.AddRange(Names(row[14]));

                    if (deferrable != null)
                    {
                        foreignKey.Properties[StringTable.StringResource354()] = deferrable;
                    }

                    result.Table.Constraints.Add(foreignKey);
                }
                else if (code == StringTable.StringResource266())
                {
                    // Check constraints keep their expression text from cell 15; they carry no
                    // column list here.
                    result.Table.Constraints.Add(new DbConstraint
                    {
                        Catalog = result.Table.Catalog,
                        Schema = result.Table.Schema,
                        Name = name!,
                        TableName = result.Table.Name,
                        Type = ConstraintType.Check,
                        Expression = Text(row[15]),
                        Id = result.Table.Id + StringTable.StringResource356() + name,
                    });
                }
                else if (code == StringTable.StringResource351())
                {
                    // This constraint code is only noted; the index loop also skips indexes whose
                    // constraint type matches the same resource, so neither side models it.
                    result.Notes.Add(StringTable.StringResource357() + name + StringTable.StringResource358());
                }
            }

            // Two version-gated fragments, at 110000 and 150000, are spliced in so one query shape
            // works across server versions; the cell layout read below stays the same.
            string accessSql = StringTable.StringResource360()
                + (number >= 110000 ? StringTable.StringResource224() : StringTable.StringResource223())
                + StringTable.StringResource361()
                + (number >= 150000 ? StringTable.StringResource359() : StringTable.StringResource335())
                + StringTable.StringResource362()
                + oid + StringTable.StringResource363();

            foreach (object[] row in Query(connection, null, accessSql, cancellationToken))
            {
                string name = Text(row[0])!;
                string? accessMethod = Text(row[3]);
                string? constraintName = Text(row[10]);
                string? constraintType = Text(row[11]);
                // Cell 4 is a space-separated list of column ordinals and cell 5 a matching list
                // of per-column flag integers; null becomes an empty list, and a token that is not
                // an integer throws.
                var keyOrdinals = (Text(row[4]) ?? string.Empty)
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(token => int.Parse(token, CultureInfo.InvariantCulture)).ToList();
                var indexFlags = (Text(row[5]) ?? string.Empty)
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(token => int.Parse(token, CultureInfo.InvariantCulture)).ToList();
                // Ordinals up to keyCount are key columns and the rest are included columns; for
                // "2 3 5" with keyCount 2 the keys are columns 2 and 3 and column 5 is included.
                int keyCount = Convert.ToInt32(row[6]);

                // Indexes that back a constraint of the type in resource 351 are skipped without a
                // note, matching the note-only handling in the constraint loop.
                if (constraintType == StringTable.StringResource351())
                {
                    continue;
                }

                // Indexes on expressions or on columns not read above are only noted.
                if (keyOrdinals.Any(ordinal => ordinal == 0 || !columnNames.ContainsKey(ordinal)))
                {
                    result.Notes.Add(StringTable.StringResource364() + name + StringTable.StringResource365());
                    continue;
                }

                var index = new DbIndex
                {
                    Catalog = result.Table.Catalog,
                    Schema = result.Table.Schema,
                    Name = name,
                    TableName = result.Table.Name,
                    IsUnique = Bool(row[1]),
                    IsPrimaryKey = Bool(row[2]),
                    Filter = Text(row[7]),
                    Id = result.Table.Id + StringTable.StringResource227() + name,
                };

                // Every ordinal here is known to be in columnNames, because indexes with any
                // unknown ordinal were skipped above, so the dictionary lookups cannot throw.
                index.Columns.AddRange(keyOrdinals.Take(keyCount).Select(ordinal => columnNames[ordinal]));
                index.IncludedColumns.AddRange(keyOrdinals.Skip(keyCount).Select(ordinal => columnNames[ordinal]));

                // Only key columns whose flag has bit 1 set are listed, joined with resource 366.
                // For flags "0 1" on keys 2 and 3, only column 3 is listed. Positions past the end
                // of the flag list count as unset, and an empty result stores no property.
                string descending = string.Join(
                    StringTable.StringResource366(), keyOrdinals.Take(keyCount)
                        .Select((ordinal, position) => (ordinal, position))
                        .Where(entry => entry.position < indexFlags.Count &&
                            (indexFlags[entry.position] & 1) != 0)
                        .Select(entry => columnNames[entry.ordinal]));

                if (descending.Length > 0)
                {
                    index.Properties[StringTable.StringResource367()] = descending;
                }

                // The access method is stored only when it differs, ignoring case, from the one in
                // resource 368; a null access method is never equal, so it is stored as null.
                if (!string.Equals(accessMethod, StringTable.StringResource368(),
                    StringComparison.OrdinalIgnoreCase))
                {
                    index.Properties[StringTable.StringResource369()] = accessMethod;
                }

                bool nullsNotDistinct = Bool(row[8]);
                if (nullsNotDistinct)
                {
                    index.Properties[StringTable.StringResource370()] = StringTable.StringResource334();
                }

                // Options arrive as one text; the value after the resource 371 marker runs up to
                // the next ',' or '}', so a marker followed by "70,..." yields "70", and with
                // neither character the rest of the text is kept.
                if (Text(row[9]) is { } options)
                {
                    int fillFactorIndex = options.IndexOf(StringTable.StringResource371(),
                        StringComparison.OrdinalIgnoreCase);
                    if (fillFactorIndex >= 0)
                    {
                        string fillFactor = options.Substring(fillFactorIndex + StringTable.StringResource371().Length);
                        int terminator = fillFactor.IndexOfAny(new[] { ',', '}' });
                        index.Properties[StringTable.StringResource372()] =
                            terminator >= 0 ? fillFactor.Substring(0, terminator) : fillFactor;
                    }
                }

                result.Table.Indexes.Add(index);

                // Copies the nulls-not-distinct flag to the constraint the index backs, found by
                // name; this works only because the constraint loop above has already filled
                // Constraints, and a missing constraint is ignored.
                if (nullsNotDistinct && constraintName != null)
                {
                    var host = result.Table.Constraints.FirstOrDefault(constraint =>
                        constraint.Name == constraintName);
                    if (host != null)
                    {
                        host.Properties[StringTable.StringResource370()] = StringTable.StringResource334();
                    }
                }
            }

            // Each dependent view is stored as the two cells joined by the resource 5 separator,
            // without quoting.
            foreach (object[] row in Query(connection, null,
                StringTable.StringResource373() + oid + StringTable.StringResource374() + oid +
                StringTable.StringResource375(),
                cancellationToken))
            {
                result.DependentViews.Add(Text(row[0]) + StringTable.StringResource5() + Text(row[1]));
            }

            // Triggers keep the definition text from cell 1 as returned, with no further parsing.
            foreach (object[] row in Query(connection, null,
                StringTable.StringResource376() + oid + StringTable.StringResource377(),
                cancellationToken))
            {
                result.Table.Triggers.Add(new DbTrigger
                {
                    Catalog = result.Table.Catalog,
                    Schema = result.Table.Schema,
                    Name = Text(row[0])!,
                    ParentName = result.Table.Name,
                    Definition = Text(row[1]),
                });
            }

            return result;
        }



        /// <summary>
        /// Builds a display type name from catalog fields. It returns formattedType for the
        /// resource 378 category or any type kind other than resource 244, and fixed spellings for
        /// several names. For the rest it uses the modifier, where -1 or a small value means none
        /// was given.
        /// </summary>
        internal static string? FormatNativeType(string? typeName, string? typeType, string? typeCategory,
            string? formattedType, int typeModifier)
        {
            // Types outside the base kind are returned exactly as the server formatted them, so
            // special handling below applies only to base types.
            if (typeCategory == StringTable.StringResource378() || typeType != StringTable.StringResource244())
            {
                return formattedType;
            }

            if (typeName == StringTable.StringResource379())
            {
                return StringTable.StringResource405();
            }

            if (typeName == StringTable.StringResource380())
            {
                return StringTable.StringResource406();
            }

            if (typeName == StringTable.StringResource381())
            {
                return StringTable.StringResource407();
            }

            if (typeName == StringTable.StringResource389())
            {
                return StringTable.StringResource408();
            }

            if (typeName == StringTable.StringResource390())
            {
                return StringTable.StringResource409();
            }

            if (typeName == StringTable.StringResource382())
            {
                return StringTable.StringResource410();
            }

            if (typeName == StringTable.StringResource394())
            {
                if (typeModifier < 4)
                {
                    return StringTable.StringResource394();
                }

                // The modifier carries a 4-unit offset, so 14 renders a length of 10; below 4 the
                // bare name from resource 394 is returned.
                return StringTable.StringResource411() + (typeModifier - 4).ToString() + StringTable.StringResource191();
            }

            if (typeName == StringTable.StringResource391())
            {
                if (typeModifier < 4)
                {
                    return formattedType;
                }

                return StringTable.StringResource412() + (typeModifier - 4).ToString() + StringTable.StringResource191();
            }

            if (typeName == StringTable.StringResource395())
            {
                if (typeModifier < 4)
                {
                    return StringTable.StringResource395();
                }

                // After removing the 4 offset, the upper 16 bits give the precision and the low 11
                // bits a signed scale. For (10 << 16 | 2) + 4 = 655366 this gives 10 and 2. A
                // scale field of 2047 becomes (2047 ^ 1024) - 1024 = -1.
                return StringTable.StringResource413() +
                    (((typeModifier - 4) >> 16) & 65535).ToString() +
                    StringTable.StringResource366() +
                    ((((typeModifier - 4) & 2047) ^ 1024) - 1024).ToString() +
                    StringTable.StringResource191();
            }

            if (typeName == StringTable.StringResource383() || typeName == StringTable.StringResource392() ||
                typeName == StringTable.StringResource397() || typeName == StringTable.StringResource398())
            {
                // For these four names any non-negative modifier, including 0, is printed directly
                // in parentheses.
                if (typeModifier < 0)
                {
                    return typeName;
                }

                return typeName + StringTable.StringResource239() + typeModifier.ToString() + StringTable.StringResource191();
            }

            if (typeName == StringTable.StringResource393() || typeName == StringTable.StringResource399())
            {
                // For these two names a modifier of 0 counts as absent, unlike the group above, so
                // only a positive modifier is printed.
                if (typeModifier <= 0)
                {
                    return typeName;
                }

                return typeName + StringTable.StringResource239() + typeModifier.ToString() + StringTable.StringResource191();
            }

            if (typeName == StringTable.StringResource401())
            {
                // Only the modifier values -1 and 2147418112 give the bare name; any other value
                // keeps the server's formatted text.
                if (typeModifier != -1 && typeModifier != 2147418112)
                {
                    return formattedType;
                }

                return StringTable.StringResource401();
            }

            if (typeName == StringTable.StringResource387() || typeName == StringTable.StringResource384() ||
                typeName == StringTable.StringResource385() || typeName == StringTable.StringResource386() ||
                typeName == StringTable.StringResource165() || typeName == StringTable.StringResource388() ||
                typeName == StringTable.StringResource396() || typeName == StringTable.StringResource400() ||
                typeName == StringTable.StringResource402() || typeName == StringTable.StringResource403() ||
                typeName == StringTable.StringResource404())
            {
                return typeName;
            }

            // Any type name not listed above keeps the server's formatted text, which may be null
            // when that cell was null.
            return formattedType;
        }



        /// <summary>
        /// Runs a planned statement batch in a transaction that is always rolled back, to check it
        /// against the current server state.
        /// </summary>
        public static Task<TableCheckResult> CheckStatementsAsync(IDbConnection connection,
            IReadOnlyList<ProviderStatement> statements, int commandTimeoutSeconds,
            CancellationToken cancellationToken)
        {
            // The token is not passed to Task.Run, so a token that is already cancelled still
            // reaches CheckPlan, which reports Incomplete instead of the task being cancelled.
            return Task.Run((() => CheckPlan((Npgsql.NpgsqlConnection)connection, statements,
                commandTimeoutSeconds, cancellationToken)));
        }



        /// <summary>
        /// Every statement runs inside one transaction that the finally block always rolls back, so
        /// a check never leaves changes behind. The outcome is Ok, Error for an ordinary server
        /// error, or Incomplete when the check could not finish. Incomplete covers cancellation,
        /// timeout, the listed SQL states, a lost connection and non-server failures.
        /// </summary>
        private static TableCheckResult CheckPlan(Npgsql.NpgsqlConnection connection,
            IReadOnlyList<ProviderStatement> statements, int commandTimeoutSeconds,
            CancellationToken cancellationToken)
        {
            var result = new TableCheckResult { State = TableCheckState.Ok };
            Npgsql.NpgsqlTransaction? transaction = null;
            // Holds the index of the statement being run; it stays -1 if BeginTransaction itself
            // throws, which later yields a StatementIndex of -1 and a line number of 0.
            int index = -1;

            try
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return Incomplete(StringTable.StringResource414(), result);
                }

                // A cancellation noticed before this point returns before any transaction exists,
                // and the finally block then has nothing to roll back.
                transaction = connection.BeginTransaction();

                for (index = 0; index < statements.Count; index++)
                {
                    using var command = connection.CreateCommand();
                    command.Transaction = transaction;
                    command.CommandText = statements[index].Text;
                    // A non-positive timeout becomes 0, which ADO.NET treats as no time limit.
                    command.CommandTimeout = commandTimeoutSeconds > 0 ? commandTimeoutSeconds : 0;

                    using var registration = cancellationToken.Register(() =>
                    {
                        try { command.Cancel(); }
                        catch (Exception) { }
                    });

                    command.ExecuteNonQuery();
                }

                // Checking is read-only by intent: discard the candidate regardless of the outcome.
                index = -1;
            }
            catch (Npgsql.PostgresException exception)
            {
                // PostgresException derives from NpgsqlException, so this clause must come first
                // to be reached. A cancelled token is checked before anything else, so a server
                // error caused by the cancel is reported as cancellation.
                if (cancellationToken.IsCancellationRequested)
                {
                    return Incomplete(StringTable.StringResource414(), result);
                }

                result.StatementIndex = index;
                // Exception.Position is a 1-based character offset into the failing statement;
                // with no valid statement index the text is null and the line number becomes 0.
                result.LineNumber = GetLineNumber(index >= 0 && index < statements.Count
                    ? statements[index].Text : null, exception.Position);

                // The SQL state in resource 415 is reported as a timeout message that includes the
                // configured number of seconds.
                if (exception.SqlState == StringTable.StringResource415())
                {
                    return Incomplete(StringTable.StringResource416() + commandTimeoutSeconds.ToString() +
                        StringTable.StringResource417(), result);
                }

                // A listed SQL state keeps the full server diagnostic but is still reported as
                // Incomplete, not Error.
                if (IncompleteSqlStates.Contains(exception.SqlState))
                {
                    return Incomplete(Diagnostic(exception), result);
                }

                // A server error that leaves the connection closed means the rest of the batch was
                // never checked, so it counts as Incomplete.
                if (connection.State != ConnectionState.Open)
                {
                    return Incomplete(StringTable.StringResource418() + exception.MessageText, result);
                }

                result.State = TableCheckState.Error;
                result.Message = Diagnostic(exception);
            }
            catch (NpgsqlException exception)
            {
                // Non-server Npgsql failures are always Incomplete; a TimeoutException inside
                // marks a client-side timeout.
                if (cancellationToken.IsCancellationRequested)
                {
                    return Incomplete(StringTable.StringResource414(), result);
                }

                if (exception.InnerException is TimeoutException)
                {
                    return Incomplete(StringTable.StringResource416() + commandTimeoutSeconds.ToString() +
                        StringTable.StringResource417(), result);
                }

                return Incomplete(StringTable.StringResource418() + exception.Message, result);
            }
            catch (OperationCanceledException)
            {
                return Incomplete(StringTable.StringResource414(), result);
            }
            catch (InvalidOperationException exception)
            {
                return Incomplete(exception.Message, result);
            }
            finally
            {
                // Runs on every path, including early returns from the catch blocks; a failed
                // Rollback is swallowed so that the result already built is still returned.
                if (transaction != null)
                {
                    try { transaction.Rollback(); }
                    catch (Exception) { }

                    transaction.Dispose();
                }
            }

            return result;
        }



        /// <summary>
        /// Changes the passed result in place and returns the same object, so callers can return it
        /// directly.
        /// </summary>
        private static TableCheckResult Incomplete(string message, TableCheckResult result)
        {
            result.State = TableCheckState.Incomplete;
            result.Message = message;
            return result;
        }



        /// <summary>
        /// Joins MessageText, then Detail and Hint when each is not blank, with single spaces;
        /// Detail and Hint are trimmed and MessageText is not.
        /// </summary>
        private static string Diagnostic(Npgsql.PostgresException exception)
        {
            var builder = new System.Text.StringBuilder(exception.MessageText);

            if (!string.IsNullOrWhiteSpace(exception.Detail))
            {
                builder.Append(' ').Append(exception.Detail!.Trim());
            }

            if (!string.IsNullOrWhiteSpace(exception.Hint))
            {
                builder.Append(' ').Append(exception.Hint!.Trim());
            }

            return builder.ToString();
        }



        /// <summary>
        /// Converts a 1-based character position within <paramref name="text"/> into a 1-based
        /// line number.
        /// </summary>
        internal static int GetLineNumber(string? text, int position)
        {
            // A null or empty text, or a position of 0 or less, gives 0, which callers treat as no
            // known line.
            if (string.IsNullOrEmpty(text) || position <= 0)
            {
                return 0;
            }

            int line = 1;
            for (int i = 0; i < position - 1 && i < text!.Length; i++)
            {
                if (text[i] == '\n')
                {
                    line++;
                }
            }

            return line;
        }



        public static Task<ApplyResult> ApplyStatementsAsync(IDbConnection connection,
            IReadOnlyList<ProviderStatement> statements, ApplyOptions? options,
            IProgress<ApplyProgress>? progress, CancellationToken cancellationToken)
        {
            // Null options are replaced by a default ApplyOptions; as in CheckStatementsAsync the
            // token is not passed to Task.Run, so cancellation is reported through the
            // ApplyResult.
            return Task.Run((() => Apply((Npgsql.NpgsqlConnection)connection, statements,
                options ?? new ApplyOptions(), progress, cancellationToken)));
        }



        /// <summary>
        /// Runs statements in three phases that share currentIndex, so the catch block knows where
        /// a failure happened. The phases are a leading run without a transaction, a core run in
        /// one transaction, and a trailing run without a transaction. Exceptions never escape; they
        /// are turned into fields on the returned ApplyResult.
        /// </summary>
        private static ApplyResult Apply(Npgsql.NpgsqlConnection connection,
            IReadOnlyList<ProviderStatement> statements, ApplyOptions options,
            IProgress<ApplyProgress>? progress, CancellationToken cancellationToken)
        {
            var result = new ApplyResult();

            // Leading and trailing statements marked OutsideTransaction run without a transaction;
            // the statements between them run in one explicit transaction. A run that is rolled
            // back runs them all in the transaction, so that none of them stays.
            int leadIndex = 0;
            // For flags T,T,F,F,T over five statements with RollBack off, leadIndex stops at 2;
            // with RollBack on it stays 0 and every statement goes into the transaction.
            while (!options.RollBack && leadIndex < statements.Count && statements[leadIndex].OutsideTransaction)
            {
                leadIndex++;
            }

            int coreEndIndex = statements.Count;
            // Continuing that example, coreEndIndex stops at 4, so statement 4 runs after commit;
            // it never moves below leadIndex, so if every statement is outside, the two meet and
            // the transaction is empty.
            while (!options.RollBack && coreEndIndex > leadIndex && statements[coreEndIndex - 1].OutsideTransaction)
            {
                coreEndIndex--;
            }

            int currentIndex = 0;
            Npgsql.NpgsqlTransaction? transaction = null;

            try
            {
                for (currentIndex = 0; currentIndex < leadIndex; currentIndex++)
                {
                    ExecuteStatement(connection, transaction: null, statements[currentIndex],
                        options, progress, currentIndex, statements.Count, cancellationToken);
                }

                // The transaction is begun even when the core range is empty; it is then committed
                // or rolled back with no statements in it.
                transaction = connection.BeginTransaction();

                for (currentIndex = leadIndex; currentIndex < coreEndIndex; currentIndex++)
                {
                    ExecuteStatement(connection, transaction, statements[currentIndex], options, progress,
                        currentIndex, statements.Count, cancellationToken);
                }

                if (options.RollBack)
                {
                    transaction.Rollback();
                    result.RolledBack = true;
                }
                else
                {
                    transaction.Commit();
                }

                transaction.Dispose();
                transaction = null;

                // After commit this counts the leading statements as well as the core ones; a
                // rolled-back run reports 0 applied.
                result.AppliedCount = options.RollBack ? 0 : coreEndIndex;

                // Trailing statements run only after the core transaction is committed and
                // disposed, and with transaction set to null so the catch block cannot roll back a
                // committed run.
                for (currentIndex = coreEndIndex; currentIndex < statements.Count; currentIndex++)
                {
                    ExecuteStatement(connection, transaction: null, statements[currentIndex], options,
                        progress, currentIndex, statements.Count, cancellationToken);
                }

                // Only a committed run that also finished every trailing statement reports the
                // full count.
                if (!options.RollBack)
                {
                    result.AppliedCount = statements.Count;
                }

                result.Success = true;
            }
            catch (Exception exception)
            {
                // A failed outside-transaction suffix never rolls back the committed core run;
                // only an in-flight, uncommitted middle transaction is rolled back.
                bool coreCommitted = transaction == null && currentIndex >= coreEndIndex &&
                    !options.RollBack;

                // A non-null transaction means the failure happened during the core run or while
                // committing or rolling back, so it is rolled back here and RolledBack is set.
                // Rollback errors are swallowed.
                if (transaction != null)
                {
                    try { transaction.Rollback(); }
                    catch (Exception) { }

                    transaction.Dispose();
                    result.RolledBack = true;
                }

                result.Success = false;
                // If the failure came after the last index, such as at commit when the core ends
                // at the last statement, there is no failed statement and FailedIndex is -1 with
                // null FailedText.
                result.FailedIndex = currentIndex < statements.Count ? currentIndex : -1;
                result.FailedText = currentIndex < statements.Count ? statements[currentIndex].Text : null;
                // coreCommitted is true only when a trailing statement failed after a successful
                // commit. Then applied count and Remaining start at the failed index, so a failure
                // at index 4 of five gives 4 applied and one remaining. Every other failure
                // reports 0 applied and lists every statement as remaining.
                result.AppliedCount = coreCommitted ? currentIndex : 0;

                // Runs after FailedText is set, because Classify uses it to turn the server's
                // error position into a line number.
                Classify(exception, cancellationToken, options, result);

                int unappliedStart = coreCommitted ? currentIndex : 0;
                for (int index = unappliedStart; index < statements.Count; index++)
                {
                    result.Remaining.Add(statements[index]);
                }
            }

            return result;
        }



        /// <summary>
        /// Checks cancellation and reports progress for the statement about to run, then executes
        /// it with the option timeout on the given transaction, or with none when null.
        /// </summary>
        private static void ExecuteStatement(Npgsql.NpgsqlConnection connection,
            Npgsql.NpgsqlTransaction? transaction, ProviderStatement statement, ApplyOptions options,
            IProgress<ApplyProgress>? progress, int index, int count, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Progress is reported before execution, so Index names the statement now starting,
            // not one that has finished.
            progress?.Report(new ApplyProgress { Index = index, Count = count, Text = statement.Text });

            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = statement.Text;
            // A non-positive configured timeout becomes 0, which ADO.NET treats as no time limit.
            command.CommandTimeout = options.CommandTimeoutSeconds > 0 ? options.CommandTimeoutSeconds : 0;

            using var registration = cancellationToken.Register(() =>
            {
                try { command.Cancel(); }
                catch (Exception) { }
            });

            command.ExecuteNonQuery();
        }



        /// <summary>
        /// Fills the error fields of a failed ApplyResult: cancellation first, then server errors,
        /// then client timeouts, then any other exception message.
        /// </summary>
        private static void Classify(Exception exception, CancellationToken cancellationToken,
            ApplyOptions options, ApplyResult result)
        {
            // A cancelled token wins over the actual exception type, so a server error raised by
            // cancelling the command is reported as Cancelled.
            if (cancellationToken.IsCancellationRequested || exception is OperationCanceledException)
            {
                result.Cancelled = true;
                result.ErrorMessage = StringTable.StringResource419();
                return;
            }

            if (exception is Npgsql.PostgresException postgres)
            {
                if (postgres.SqlState == StringTable.StringResource415())
                {
                    result.TimedOut = true;
                    result.ErrorMessage = StringTable.StringResource420() +
                        options.CommandTimeoutSeconds.ToString() + StringTable.StringResource417();
                }
                else
                {
                    // Only ordinary server errors get a line number; timeouts and other failures
                    // leave ErrorLine unchanged.
                    result.ErrorLine = GetLineNumber(result.FailedText, postgres.Position);
                    result.ErrorMessage = Diagnostic(postgres);
                }
            }
            else if (exception is NpgsqlException && exception.InnerException is TimeoutException)
            {
                result.TimedOut = true;
                result.ErrorMessage = StringTable.StringResource420() +
                    options.CommandTimeoutSeconds.ToString() + StringTable.StringResource417();
            }
            else
            {
                result.ErrorMessage = exception.Message;
            }
        }



        /// <summary>
        /// Counts every row of the quoted, schema-qualified table; the column-free query text comes
        /// from resource 459.
        /// </summary>
        public static Task<CountResult> CountRowsAsync(IDbConnection connection,
            ObjectRef reference, int commandTimeoutSeconds, CancellationToken cancellationToken)
        {
            return Task.Run((() => ExecuteScalar((Npgsql.NpgsqlConnection)connection,
                StringTable.StringResource459() + Qualified(reference),
                commandTimeoutSeconds, cancellationToken)));
        }



        public static Task<RowEstimate?> GetRowEstimateAsync(IDbConnection connection,
            ObjectRef reference, int commandTimeoutSeconds, CancellationToken cancellationToken)
        {
            // Schema and name go into the SQL text as literals after each occurrence of resource 6
            // is replaced by resource 7. An empty schema is replaced by the resource 280 name, and
            // the scalar result is passed to RowEstimate.From with false.
            return Task.Run((() => RowEstimate.From(ExecuteScalar((Npgsql.NpgsqlConnection)connection,
                StringTable.StringResource460() +
                    (string.IsNullOrEmpty(reference.Schema)
                        ? StringTable.StringResource280()
                        : reference.Schema!).Replace(StringTable.StringResource6(),
                        StringTable.StringResource7()) +
                    StringTable.StringResource461() +
                    reference.Name.Replace(StringTable.StringResource6(), StringTable.StringResource7()) +
                    StringTable.StringResource462(), commandTimeoutSeconds,
                cancellationToken), false)));
        }



        /// <summary>
        /// Appends a condition on the quoted column to the same count query, so the filter depends
        /// on one column only.
        /// </summary>
        public static Task<CountResult> CountFilteredRowsAsync(IDbConnection connection,
            ObjectRef reference, string column, int commandTimeoutSeconds,
            CancellationToken cancellationToken)
        {
            return Task.Run((() => ExecuteScalar((Npgsql.NpgsqlConnection)connection,
                StringTable.StringResource459() + Qualified(reference) +
                StringTable.StringResource463() + Quote(column) +
                StringTable.StringResource464(), commandTimeoutSeconds,
                cancellationToken)));
        }



        /// <summary>
        /// Runs a single-value query without a transaction and converts the result to a long with
        /// the invariant culture. Failures come back as a CountResult with a Message instead of an
        /// exception; TimedOut is set only for timeouts.
        /// </summary>
        private static CountResult ExecuteScalar(Npgsql.NpgsqlConnection connection, string sql,
            int commandTimeoutSeconds, CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();

                using var command = connection.CreateCommand();
                command.CommandText = sql;
                command.CommandTimeout = commandTimeoutSeconds > 0 ? commandTimeoutSeconds : 0;

                using var registration = cancellationToken.Register(() =>
                {
                    try { command.Cancel(); }
                    catch (Exception) { }
                });

                // Convert.ToInt64 accepts the numeric types Npgsql returns for counts; its own
                // exceptions are not among the types caught below.
                return new CountResult
                {
                    Count = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture),
                };
            }
            catch (Npgsql.PostgresException exception)
            {
                // As elsewhere in this class, a cancelled token is checked before the SQL state,
                // so a server error raised by the cancel is reported as cancellation.
                if (cancellationToken.IsCancellationRequested)
                {
                    return new CountResult { Message = StringTable.StringResource421() };
                }

                if (exception.SqlState == StringTable.StringResource415())
                {
                    return new CountResult
                    {
                        TimedOut = true,
                        Message = StringTable.StringResource422() + commandTimeoutSeconds.ToString() +
                            StringTable.StringResource417(),
                    };
                }

                return new CountResult { Message = exception.MessageText };
            }
            catch (NpgsqlException exception)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return new CountResult { Message = StringTable.StringResource421() };
                }

                if (exception.InnerException is TimeoutException)
                {
                    return new CountResult
                    {
                        TimedOut = true,
                        Message = StringTable.StringResource422() + commandTimeoutSeconds.ToString() +
                            StringTable.StringResource417(),
                    };
                }

                return new CountResult { Message = exception.Message };
            }
            catch (OperationCanceledException)
            {
                return new CountResult { Message = StringTable.StringResource421() };
            }
        }
    }
}
