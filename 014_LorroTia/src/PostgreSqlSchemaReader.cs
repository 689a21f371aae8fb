/*
 * Reads PostgreSQL catalog metadata over an open IDbConnection into a DatabaseSnapshot, and
 * rebuilds definition text for a single object on demand. ReadAsync runs ReadCore on the thread
 * pool. ReadCore issues a fixed series of queries and links results by relation oid through byOid
 * and columnsByOid. It reports progress against SchemaSteps and ends with ReadServerObjects, whose
 * three sections record failures as snapshot warnings instead of aborting. GetDefinitionAsync
 * picks a catalog query by object kind or hands off to the PgSql*Definition builders. Every query
 * runs through Rows, which fully materializes the result and ties cancellation to the command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Resources;

namespace TalnoTo.Providers.PostgreSql
{
    /// PostgreSQL metadata acquisition through read-only catalog queries. Builds a database snapshot
    /// and reconstructs definition text for single objects.
    public sealed class PostgreSqlSchemaReader : ISchemaReader
    {
        /// <summary>
        /// Eight progress steps. Their indices 0 to 7 are the ones ReadCore passes to tracker.Begin
        /// and tracker.Report, so reordering or removing an entry shifts which phase each report
        /// refers to.
        /// </summary>
        private static readonly SchemaStep[] SchemaSteps = new[]
        {
            new SchemaStep(StringTable.StringResource314(), 1), new SchemaStep(StringTable.StringResource315(), 2),
            new SchemaStep(StringTable.StringResource316(), 1), new SchemaStep(StringTable.StringResource317(), 4),
            new SchemaStep(StringTable.StringResource318(), 4), new SchemaStep(StringTable.StringResource319(), 3),
            new SchemaStep(StringTable.StringResource320(), 1), new SchemaStep(StringTable.StringResource321(), 1)
        };

        /// <summary>
        /// Exposes the same shared static array, not a copy.
        /// </summary>
        public IReadOnlyList<SchemaStep> Steps { get { return SchemaSteps; } }

        /// Runs the snapshot on the thread pool.
        public Task<DatabaseSnapshot> ReadAsync(IDbConnection connection,
            IProgress<SchemaProgress> progress, CancellationToken cancellation)
        {
            // The cancellation token is passed twice. Task.Run can skip starting the work if it is
            // already cancelled, and ReadCore checks the token again before each query.
            return Task.Run(() => ReadCore(connection, progress, cancellation), cancellation);
        }

        /// Definition text for one object: views and routines come from catalog queries, sequences,
        /// user types and event triggers are reconstructed. Returns null for other kinds.
        public Task<string> GetDefinitionAsync(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
        {
            // Every branch runs inside the task. The default branch's null and the sequence, user
            // type and event trigger results become the task's result rather than being returned
            // synchronously.
            return Task.Run(delegate
            {
                string query;
                // Schema and name go in as command parameters rather than being spliced into the
                // query text. A null schema falls back to the same default schema string the
                // sequence and user type builders use.
                var parameters = new Dictionary<string, object>
                {
                    { StringTable.StringResource453(), target.Schema ?? StringTable.StringResource280() },
                    { StringTable.StringResource1(), target.Name }
                };
                switch (target.Kind)
                {
                    case ObjectKind.View:
                        query = StringTable.StringResource454();
                        break;
                    case ObjectKind.Procedure:
                    case ObjectKind.ScalarFunction:
                    case ObjectKind.TableFunction:
                        query = StringTable.StringResource455();
                        // The signature filter is appended only when a signature is present.
                        // Without it the query matches by schema and name alone, so overloaded
                        // routines may return several rows and only the first is used.
                        if (!string.IsNullOrEmpty(target.Signature))
                        {
                            query += StringTable.StringResource456();
                            parameters[StringTable.StringResource457()] = target.Signature;
                        }
                        break;
                    case ObjectKind.Sequence:
                        return PgSqlSequenceDefinition(connection, target, cancellation);
                    case ObjectKind.UserType:
                        return PgSqlUserTypeDefinition(connection, target, cancellation);
                    case ObjectKind.Trigger:
                        // A trigger with no schema is treated as a database-level event trigger,
                        // matching how ReadServerObjects builds those with no Schema.
                        // Schema-scoped triggers use the catalog query instead.
                        if (string.IsNullOrEmpty(target.Schema))
                        {
                            return PgSqlEventTriggerDefinition(connection, target.Name, cancellation);
                        }
                        query = StringTable.StringResource458();
                        break;
                    default:
                        return null;
                }
                // Only the first column of the first row is read. No rows, or a value that is not
                // a string such as DBNull, yields null.
                var rows = Rows(connection, query, cancellation, parameters);
                return rows.Count == 0 ? null : rows[0][0] as string;
            }, cancellation);
        }

        /// <summary>
        /// Builds a literal for query text by wrapping the value in resource 6 and replacing each
        /// inner occurrence with resource 7. A null value is treated as empty, so the result is
        /// never null.
        /// </summary>
        private static string PgSqlQuote(string value)
        {
            return StringTable.StringResource6() + (value ?? string.Empty).Replace(StringTable.StringResource6(), StringTable.StringResource7()) + StringTable.StringResource6();
        }

        /// <summary>
        /// Same wrapping scheme as PgSqlQuote, but with resources 2 and 3, for identifiers in
        /// generated definition text. Unlike PgSqlQuote it calls Replace on the value directly, so
        /// the value must not be null.
        /// </summary>
        private static string PgSqlIdentifier(string value)
        {
            return StringTable.StringResource2() + value.Replace(StringTable.StringResource2(), StringTable.StringResource3()) + StringTable.StringResource2();
        }

        /// <summary>
        /// Looks up one event trigger by name and reuses PgSqlDatabaseTriggerDefinition, so this
        /// text matches what ReadServerObjects stores. The row must have four columns: name, event,
        /// a string array of tags (anything else is treated as no tags) and the function.
        /// </summary>
        private static string PgSqlEventTriggerDefinition(IDbConnection connection, string name, CancellationToken cancellation)
        {
            var rows = Rows(connection, StringTable.StringResource278() + PgSqlQuote(name), cancellation);
            if (rows.Count == 0)
            {
                return null;
            }
            return PgSqlDatabaseTriggerDefinition(Convert.ToString(rows[0][0]), Convert.ToString(rows[0][1]),
                rows[0][2] as string[], Convert.ToString(rows[0][3]));
        }

        /// <summary>
        /// Rebuilds a sequence statement from one catalog row. Columns 0 to 4 are emitted in order,
        /// then column 6, and the boolean in column 5 picks between two closing fragments.
        /// </summary>
        private static string PgSqlSequenceDefinition(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
        {
            var rows = Rows(connection,
                StringTable.StringResource279() + PgSqlQuote(target.Schema ?? StringTable.StringResource280()) +
                StringTable.StringResource281() + PgSqlQuote(target.Name),
                cancellation);
            // An unknown sequence yields null rather than an exception, consistent with
            // GetDefinitionAsync's null for unsupported kinds.
            if (rows.Count == 0)
            {
                return null;
            }
            var row = rows[0];
            return StringTable.StringResource282() + PgSqlIdentifier(target.Schema ?? StringTable.StringResource280()) +
                StringTable.StringResource5() + PgSqlIdentifier(target.Name) +
                StringTable.StringResource283() + Convert.ToString(row[0]) +
                StringTable.StringResource284() + Convert.ToString(row[1]) +
                StringTable.StringResource285() + Convert.ToString(row[2]) +
                StringTable.StringResource286() + Convert.ToString(row[3]) +
                StringTable.StringResource287() + Convert.ToString(row[4]) +
                StringTable.StringResource288() + Convert.ToString(row[6]) +
                (Convert.ToBoolean(row[5]) ? StringTable.StringResource290() : StringTable.StringResource289()) +
                StringTable.StringResource291();
        }

        /// <summary>
        /// Rebuilds a user type statement. The type row supplies an id in column 0, a kind code in
        /// column 1, another id in column 2, and for the third kind a base in column 3, a flag in
        /// column 4 and an optional value in column 5. Each kind then needs one more query for its
        /// members.
        /// </summary>
        private static string PgSqlUserTypeDefinition(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
        {
            var schema = target.Schema ?? StringTable.StringResource280();
            var rows = Rows(connection,
                StringTable.StringResource292() + PgSqlQuote(schema) + StringTable.StringResource293() + PgSqlQuote(target.Name),
                cancellation);
            if (rows.Count == 0)
            {
                return null;
            }
            var row = rows[0];
            var qualifiedName = PgSqlIdentifier(schema) + StringTable.StringResource5() + PgSqlIdentifier(target.Name);
            var kind = Convert.ToString(row[1]);
            // Same kind code that ReadServerObjects maps to UserTypeKind.Enum. Members are fetched
            // by the type id in column 0, each quoted as a literal and joined in query order.
            if (kind == StringTable.StringResource265())
            {
                return StringTable.StringResource294() + qualifiedName + StringTable.StringResource295() +
                    string.Join(StringTable.StringResource186(), Rows(connection,
                        StringTable.StringResource296() + Convert.ToInt64(row[0]).ToString() + StringTable.StringResource297(), cancellation)
                        .Select(delegate(object[] r) { return PgSqlQuote(Convert.ToString(r[0])); })) +
                    StringTable.StringResource298();
            }
            // Same kind code that ReadServerObjects maps to Composite. Attributes are fetched by
            // the id in column 2, not column 0, and each becomes a quoted attribute name followed
            // by its type text.
            if (kind == StringTable.StringResource266())
            {
                return StringTable.StringResource294() + qualifiedName + StringTable.StringResource299() +
                    string.Join(StringTable.StringResource300(), Rows(connection,
                        StringTable.StringResource301() + Convert.ToInt64(row[2]).ToString() + StringTable.StringResource302(), cancellation)
                        .Select(delegate(object[] r)
                        {
                            return StringTable.StringResource452() + PgSqlIdentifier(Convert.ToString(r[0])) +
                                StringTable.StringResource175() + Convert.ToString(r[1]);
                        })) +
                    StringTable.StringResource303();
            }
            // For this kind the text starts from column 3. The column 5 clause is added only when
            // it is non-null and not DBNull, the column 4 clause only when that flag is true, and
            // then one named clause per constraint row.
            if (kind == StringTable.StringResource304())
            {
                var builder = new StringBuilder(StringTable.StringResource305() + qualifiedName + StringTable.StringResource283() + Convert.ToString(row[3]));
                if (row[5] != null && !(row[5] is DBNull))
                {
                    builder.Append(StringTable.StringResource306()).Append(Convert.ToString(row[5]));
                }
                if (Convert.ToBoolean(row[4]))
                {
                    builder.Append(StringTable.StringResource307());
                }
                foreach (var constraint in Rows(connection,
                    StringTable.StringResource308() + Convert.ToInt64(row[0]).ToString() + StringTable.StringResource309(), cancellation))
                {
                    builder.Append(StringTable.StringResource310()).Append(PgSqlIdentifier(Convert.ToString(constraint[0])))
                        .Append(' ').Append(Convert.ToString(constraint[1]));
                }
                // Any other kind code falls through to return null.
                return builder.Append(';').ToString();
            }
            return null;
        }

        /// <summary>
        /// Runs on a worker thread. The order of the phases matters: tables and views must fill
        /// byOid before columns are attached, columns must fill columnsByOid before constraints and
        /// indexes resolve ordinals, and constraints must fill constraintIndexOids before indexes
        /// are filtered.
        /// </summary>
        private static DatabaseSnapshot ReadCore(IDbConnection connection, IProgress<SchemaProgress> progress,
            CancellationToken cancellation)
        {
            var tracker = new SchemaProgressTracker(SchemaSteps, progress);
            var snapshot = new DatabaseSnapshot { LoadedUtc = DateTime.UtcNow };
            tracker.Begin(0);

            // These three single-row queries index row 0 directly, so each must return at least
            // one row. versionNumber then selects between old and new catalog column expressions
            // further down.
            var versionNumber = Convert.ToInt32(Rows(connection, StringTable.StringResource194(), cancellation)[0][0]);
            snapshot.ServerVersion = StringTable.StringResource192() + Convert.ToString(Rows(connection, StringTable.StringResource195(), cancellation)[0][0]);
            var database = Convert.ToString(Rows(connection, StringTable.StringResource196(), cancellation)[0][0]);
            snapshot.Catalogs.Add(new DbCatalog { Name = database, Id = StringTable.StringResource197() + database });

            // Schemas are recorded by name only. Their Id is a fixed prefix plus the name, so two
            // schemas with the same name would share an Id.
            foreach (var row in Rows(connection, StringTable.StringResource198(), cancellation))
            {
                snapshot.Schemas.Add(new DbSchema { Catalog = database, Name = Convert.ToString(row[0]), Id = StringTable.StringResource199() + Convert.ToString(row[0]) });
            }

            tracker.Report(0, 1d);
            // Maps relation oids to the DbTable or DbView objects built below. Columns,
            // constraints, indexes and triggers look up their parent here, and rows whose oid is
            // missing are skipped.
            var byOid = new Dictionary<long, DbObject>();
            foreach (var row in Rows(connection, StringTable.StringResource200(), cancellation))
            {
                // The estimate is read as a double so a negative value can mean unknown. For
                // example, -1 gives a null RowCountEstimate, while 1500.0 gives 1500.
                var rowCount = Convert.ToDouble(row[3]);
                var table = new DbTable
                {
                    Catalog = database, Schema = Convert.ToString(row[1]), Name = Convert.ToString(row[2]),
                    RowCountEstimate = rowCount < 0 ? (long?)null : (long)rowCount
                };
                table.Id = StringTable.StringResource201() + table.Schema + StringTable.StringResource5() + table.Name;
                snapshot.Tables.Add(table);
                byOid[Convert.ToInt64(row[0])] = table;
            }
            tracker.Report(1, 1d);

            foreach (var row in Rows(connection, StringTable.StringResource202(), cancellation))
            {
                var view = new DbView { Catalog = database, Schema = Convert.ToString(row[1]), Name = Convert.ToString(row[2]) };
                view.Id = StringTable.StringResource203() + view.Schema + StringTable.StringResource5() + view.Name;
                // Column 4 matching resource 204 marks a materialized view. That choice sets a
                // property and picks which statement prefix wraps the body text from column 3
                // before DefinitionNotes.Annotate adds its note.
                var materialized = Convert.ToString(row[4]) == StringTable.StringResource204();
                if (materialized)
                {
                    view.Properties[StringTable.StringResource205()] = StringTable.StringResource206();
                }
                view.Definition = DefinitionNotes.Annotate((materialized ? StringTable.StringResource208()
                        : StringTable.StringResource207()) + view.Schema + StringTable.StringResource209() + view.Name +
                        StringTable.StringResource210() + Convert.ToString(row[3]), StringTable.StringResource211());
                snapshot.Views.Add(view);
                byOid[Convert.ToInt64(row[0])] = view;
            }
            tracker.Report(2, 1d);

            // Picks the identity-column expression spliced into the column query. A version number
            // of 100000 or higher uses resource 213, and lower versions use resource 212.
            var identityColumn = versionNumber >= 100000 ? StringTable.StringResource213() : StringTable.StringResource212();
            // Per-relation map from column ordinal to column name. Constraint and index rows
            // report columns as ordinals, and this map turns them back into names.
            var columnsByOid = new Dictionary<long, Dictionary<short, string>>();
            foreach (var row in Rows(connection,
                StringTable.StringResource214() + identityColumn + StringTable.StringResource215(), cancellation))
            {
                DbObject parent;
                var relationOid = Convert.ToInt64(row[0]);
                // Columns of relations not loaded as a table or view, such as ones the relation
                // queries filtered out, are dropped.
                if (!byOid.TryGetValue(relationOid, out parent))
                {
                    continue;
                }
                var ordinal = Convert.ToInt16(row[1]);
                var nativeType = Convert.ToString(row[3]);
                var length = Convert.ToInt32(row[5]);
                var defaultValue = row[7] as string;
                // IsIdentity is true when column 8 is non-empty or when the default text starts
                // with resource 216 (compared case-insensitively). IsNullable inverts the flag in
                // column 6.
                var column = new DbColumn
                {
                    Catalog = database, Schema = parent.Schema, Name = Convert.ToString(row[2]),
                    ParentName = parent.Name, ParentKind = parent.Kind, Ordinal = ordinal,
                    NativeType = Convert.ToString(row[4]),
                    TypeCategory = PostgreSqlTypeMapper.Category(nativeType),
                    Length = PostgreSqlTypeMapper.Length(nativeType, length),
                    Precision = PostgreSqlTypeMapper.Precision(nativeType, length),
                    Scale = PostgreSqlTypeMapper.Scale(nativeType, length),
                    IsNullable = !Convert.ToBoolean(row[6]), DefaultValue = defaultValue,
                    IsIdentity = !string.IsNullOrEmpty(Convert.ToString(row[8])) || (defaultValue != null && defaultValue.StartsWith(StringTable.StringResource216(), StringComparison.OrdinalIgnoreCase))
                };
                column.Id = parent.Id + StringTable.StringResource217() + column.Name;
                var table = parent as DbTable;
                var view = parent as DbView;
                if (table != null) { table.Columns.Add(column); }
                else if (view != null) { view.Columns.Add(column); }
                Dictionary<short, string> names;
                if (!columnsByOid.TryGetValue(relationOid, out names))
                {
                    // Creates the ordinal map on first use for each relation and assigns it in the
                    // same statement.
                    columnsByOid[relationOid] = names = new Dictionary<short, string>();
                }
                names[ordinal] = column.Name;
            }
            tracker.Report(3, 1d);

            // Index oids that belong to constraints of the two types checked below. The index
            // phase excludes these so the same object is not reported both as a constraint and as
            // an index.
            var constraintIndexOids = new HashSet<long>();
            foreach (var row in Rows(connection, StringTable.StringResource218(), cancellation))
            {
                DbObject parent;
                // Constraints are kept only on tables. Rows whose parent is a view, or is not
                // loaded, are skipped.
                if (!byOid.TryGetValue(Convert.ToInt64(row[3]), out parent) || !(parent is DbTable))
                {
                    continue;
                }
                var table = (DbTable)parent;
                var type = Convert.ToString(row[2]);
                // A DBNull index oid becomes 0. It is added to the set only for the two
                // index-backed constraint types.
                var indexOid = row[10] is DBNull ? 0 : Convert.ToInt64(row[10]);
                if (type == StringTable.StringResource219() || type == StringTable.StringResource220())
                {
                    constraintIndexOids.Add(indexOid);
                }
                var constraint = new DbConstraint { Catalog = database, Schema = table.Schema, Name = Convert.ToString(row[1]), TableName = table.Name, Id = table.Id + StringTable.StringResource221() + Convert.ToString(row[1]) };
                Dictionary<short, string> byOrdinal;
                columnsByOid.TryGetValue(Convert.ToInt64(row[3]), out byOrdinal);
                // Column 7 must be a short[] of ordinals, otherwise ColumnNames yields nothing.
                // Ordinals missing from the map come back as a placeholder name instead of being
                // dropped.
                foreach (var columnName in ColumnNames(row[7] as short[], byOrdinal))
                {
                    constraint.Columns.Add(columnName);
                }
                if (type == StringTable.StringResource219())
                {
                    constraint.Type = ConstraintType.PrimaryKey;
                }
                else if (type == StringTable.StringResource220())
                {
                    constraint.Type = ConstraintType.Unique;
                }
                else if (type == StringTable.StringResource222())
                {
                    constraint.Type = ConstraintType.ForeignKey;
                    // If the referenced relation is not in byOid, the referenced schema and table
                    // stay null. Referenced columns then all become placeholders because
                    // referencedColumns is null too.
                    DbObject referenced; byOid.TryGetValue(Convert.ToInt64(row[4]), out referenced);
                    constraint.ReferencedSchema = referenced == null ? null : referenced.Schema;
                    constraint.ReferencedTable = referenced == null ? null : referenced.Name;
                    Dictionary<short, string> referencedColumns;
                    columnsByOid.TryGetValue(Convert.ToInt64(row[4]), out referencedColumns);
                    foreach (var columnName in ColumnNames(row[8] as short[], referencedColumns))
                    {
                        constraint.ReferencedColumns.Add(columnName);
                    }
                    constraint.OnDelete = ParseReferentialAction(Convert.ToString(row[5]));
                    constraint.OnUpdate = ParseReferentialAction(Convert.ToString(row[6]));
                }
                else
                {
                    // Every type code not matched above is treated as a check constraint, and its
                    // expression from column 9 is cleaned by NormalizeCheckExpression.
                    constraint.Type = ConstraintType.Check;
                    constraint.Expression = NormalizeCheckExpression(Convert.ToString(row[9]));
                }
                table.Constraints.Add(constraint);
            }

            // Marks primary-key columns only after all constraints are attached. Names that match
            // no column are ignored, so placeholder names set no flag.
            foreach (var table in snapshot.Tables)
            {
                foreach (var primaryKey in table.Constraints.Where(delegate(DbConstraint c) { return c.Type == ConstraintType.PrimaryKey; }))
                {
                    foreach (var column in primaryKey.Columns)
                    {
                        var match = table.Columns.FirstOrDefault(delegate(DbColumn c) { return c.Name == column; });
                        if (match != null) { match.IsPrimaryKey = true; }
                    }
                }
            }

            // A version number of 110000 or higher switches the column expression spliced into the
            // index query.
            var amNameColumn = versionNumber >= 110000 ? StringTable.StringResource224() : StringTable.StringResource223();
            foreach (var row in Rows(connection,
                StringTable.StringResource225() + amNameColumn + StringTable.StringResource226(), cancellation))
            {
                var indexOid = Convert.ToInt64(row[0]);
                if (Convert.ToBoolean(row[4]) || constraintIndexOids.Contains(indexOid))
                {
                    continue; // primary-key and unique-constraint indexes are surfaced as constraints
                }
                DbObject parent;
                if (!byOid.TryGetValue(Convert.ToInt64(row[2]), out parent) || !(parent is DbTable))
                {
                    continue;
                }
                var table = (DbTable)parent;
                Dictionary<short, string> byOrdinal;
                columnsByOid.TryGetValue(Convert.ToInt64(row[2]), out byOrdinal);
                // Column 6 is space-separated ordinal text, and column 8 is how many leading
                // entries are key columns. For example, "3 1 0" with a count of 2 gives key
                // columns for ordinals 3 and 1, and ordinal 0 becomes an included entry with the
                // resource 229 name.
                var ordinals = Convert.ToString(row[6]).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var keyColumnCount = Convert.ToInt32(row[8]);
                var index = new DbIndex
                {
                    Catalog = database, Schema = table.Schema, Name = Convert.ToString(row[1]),
                    TableName = table.Name, IsUnique = Convert.ToBoolean(row[3]),
                    Filter = row[5] as string, Id = table.Id + StringTable.StringResource227() + Convert.ToString(row[1])
                };
                for (var position = 0; position < ordinals.Length; position++)
                {
                    // short.Parse throws on non-numeric text, which aborts the whole snapshot
                    // because this phase is not wrapped in a try.
                    var ordinal = short.Parse(ordinals[position]);
                    var name = ordinal == 0 ? StringTable.StringResource229()
                        : (byOrdinal != null && byOrdinal.ContainsKey(ordinal) ? byOrdinal[ordinal] : StringTable.StringResource228());
                    if (position < keyColumnCount)
                    {
                        index.Columns.Add(name);
                    }
                    else
                    {
                        index.IncludedColumns.Add(name);
                    }
                }
                index.Properties[StringTable.StringResource230()] = Convert.ToString(row[7]);
                table.Indexes.Add(index);
            }
            tracker.Report(4, 1d);

            // Both the routine-kind and language expressions switch at the same 110000 threshold.
            var routineKindColumn = versionNumber >= 110000 ? StringTable.StringResource232() : StringTable.StringResource231();
            var languageColumn = versionNumber >= 110000 ? StringTable.StringResource234() : StringTable.StringResource233();
            foreach (var row in Rows(connection,
                StringTable.StringResource235() + routineKindColumn + StringTable.StringResource236() +
                languageColumn + StringTable.StringResource237(), cancellation))
            {
                var routineKind = Convert.ToString(row[3]);
                var returnsTable = Convert.ToBoolean(row[4]);
                // Kind code resource 219 makes a Procedure. Otherwise the returns-table flag in
                // column 4 chooses between TableFunction and ScalarFunction.
                var kind = routineKind == StringTable.StringResource219() ? ObjectKind.Procedure
                    : (returnsTable ? ObjectKind.TableFunction : ObjectKind.ScalarFunction);
                var routine = new DbRoutine(kind) {
                    Catalog = database, Schema = Convert.ToString(row[1]),
                    Name = Convert.ToString(row[2]), Signature = Convert.ToString(row[6]),
                    Definition = row[10] as string
                };
                // The Id includes the signature, so overloads with the same schema and name still
                // get distinct Ids.
                routine.Id = kind.ToString().ToLowerInvariant() + StringTable.StringResource238() + routine.Schema +
                    StringTable.StringResource5() + routine.Name + StringTable.StringResource239() + routine.Signature + StringTable.StringResource191();
                var argumentNames = row[7] as string[];
                // Column 8 is a brace-wrapped, comma-separated mode list split by
                // PostgreSqlArgumentModes. With no list, every argument takes the default mode
                // from resource 240.
                var modes = PostgreSqlArgumentModes(row[8] as string);
                var types = row[9] as string[] ?? new string[0];
                var inputOrdinal = 0;
                // Arguments with mode resource 241 become result columns and never count as
                // parameters. For example, with modes [a, b, 241] the first two become parameters
                // at positions 1 and 2, and the third becomes result column ordinal 1.
                for (var index = 0; index < types.Length; index++)
                {
                    // Missing or empty argument names become null rather than a generated name.
                    var mode = modes != null && index < modes.Length ? modes[index] : StringTable.StringResource240();
                    var name = argumentNames != null && index < argumentNames.Length && !string.IsNullOrEmpty(argumentNames[index]) ? argumentNames[index] : null;
                    if (mode == StringTable.StringResource241())
                    {
                        var column = new DbColumn
                        {
                            Catalog = database, Schema = routine.Schema,
                            Name = name, ParentName = routine.Name, ParentKind = ObjectKind.TableFunction,
                            Ordinal = routine.ResultColumns.Count + 1, NativeType = types[index],
                            TypeCategory = PostgreSqlTypeMapper.CategoryOfFormatted(types[index])
                        };
                        column.Id = routine.Id + StringTable.StringResource242() + index;
                        routine.ResultColumns.Add(column);
                        continue;
                    }
                    inputOrdinal++;
                    var parameter = new DbParameter
                    {
                        Catalog = database, Schema = routine.Schema, Name = name,
                        RoutineName = routine.Name, Position = inputOrdinal,
                        Direction = mode == StringTable.StringResource243() ? ParameterMode.In
                            : mode == StringTable.StringResource244() ? ParameterMode.Out
                            : mode == StringTable.StringResource245() ? ParameterMode.InOut : ParameterMode.Variadic,
                        NativeType = types[index],
                        TypeCategory = PostgreSqlTypeMapper.CategoryOfFormatted(types[index])
                    };
                    parameter.Id = routine.Id + StringTable.StringResource246() + inputOrdinal;
                    routine.Parameters.Add(parameter);
                }
                if (kind == ObjectKind.ScalarFunction) // scalar return becomes a pseudo-parameter
                {
                    var returnType = Convert.ToString(row[5]);
                    var returnParameter = new DbParameter
                    {
                        Catalog = database, Schema = routine.Schema, Name = null,
                        RoutineName = routine.Name, Position = 0, Direction = ParameterMode.Result,
                        NativeType = returnType, TypeCategory = PostgreSqlTypeMapper.CategoryOfFormatted(returnType)
                    };
                    returnParameter.Id = routine.Id + StringTable.StringResource247();
                    // Inserted at index 0 with Position 0, ahead of the input parameters, which
                    // start at 1.
                    routine.Parameters.Insert(0, returnParameter);
                }
                snapshot.Routines.Add(routine);
            }
            tracker.Report(5, 1d);

            foreach (var row in Rows(connection, StringTable.StringResource248(), cancellation))
            {
                // The trigger type is a bit set. Bit 64 selects InsteadOf, otherwise bit 2 selects
                // Before, otherwise After. Bits 4, 8, 16 and 32 each add one event, and bit 1
                // picks the value of one property.
                var triggerType = Convert.ToInt32(row[5]);
                var trigger = new DbTrigger
                {
                    Catalog = database,
                    Schema = Convert.ToString(row[1]),
                    Name = Convert.ToString(row[2]),
                    ParentName = Convert.ToString(row[3]),
                    ParentKind = Convert.ToString(row[4]) == StringTable.StringResource465() ? ObjectKind.View : ObjectKind.Table,
                    Timing = (triggerType & 64) != 0 ? TriggerTiming.InsteadOf : ((triggerType & 2) != 0 ? TriggerTiming.Before : TriggerTiming.After),
                    IsDisabled = Convert.ToString(row[6]) == StringTable.StringResource249(),
                    Definition = row[7] as string
                };
                if ((triggerType & 4) != 0) { trigger.Events.Add(StringTable.StringResource250()); }
                if ((triggerType & 8) != 0) { trigger.Events.Add(StringTable.StringResource251()); }
                if ((triggerType & 16) != 0) { trigger.Events.Add(StringTable.StringResource252()); }
                if ((triggerType & 32) != 0) { trigger.Events.Add(StringTable.StringResource253()); }
                trigger.Properties[StringTable.StringResource254()] = (triggerType & 1) != 0 ? StringTable.StringResource256() : StringTable.StringResource255();
                trigger.Id = StringTable.StringResource257() + trigger.Schema + StringTable.StringResource5() + trigger.Name;
                // Every trigger goes into the snapshot list, even if its parent oid is not loaded.
                // It is attached to a table or view only when the lookup in column 8 succeeds.
                snapshot.Triggers.Add(trigger);
                DbObject parent;
                if (!byOid.TryGetValue(Convert.ToInt64(row[8]), out parent))
                {
                    continue;
                }
                var table = parent as DbTable;
                var view = parent as DbView;
                if (table != null) { table.Triggers.Add(trigger); }
                else if (view != null) { view.Triggers.Add(trigger); }
            }
            tracker.Report(6, 1d);
            // Step 6 gets no Begin call of its own, only its final report, before the last step
            // starts.
            tracker.Begin(7);
            ReadServerObjects(connection, snapshot, database, cancellation);
            tracker.Complete();
            return snapshot;
        }

        /// <summary>
        /// Loads sequences, user types and event triggers. Each block has its own try, so a failure
        /// in one, such as a query the server rejects, adds a warning and the other two still run.
        /// Cancellation is excluded by the filter and propagates out.
        /// </summary>
        private static void ReadServerObjects(IDbConnection connection, DatabaseSnapshot snapshot, string database,
            CancellationToken cancellation)
        {
            try
            {
                foreach (var row in Rows(connection, StringTable.StringResource258(), cancellation))
                {
                    var sequence = new DbSequence
                    {
                        Catalog = database, Schema = Convert.ToString(row[0]), Name = Convert.ToString(row[1]),
                        DataType = Convert.ToString(row[2]), StartValue = Convert.ToString(row[3]),
                        Increment = Convert.ToString(row[4]), MinValue = Convert.ToString(row[5]),
                        MaxValue = Convert.ToString(row[6]), IsCycle = Convert.ToBoolean(row[7]),
                        CacheSize = row[8] == null || row[8] is DBNull ? null : Convert.ToString(row[8]),
                        IsOwnedByColumn = Convert.ToBoolean(row[9])
                    };
                    sequence.Id = StringTable.StringResource259() + sequence.Schema + StringTable.StringResource5() + sequence.Name;
                    snapshot.Sequences.Add(sequence);
                }
            }
            catch (Exception error) when (!(error is OperationCanceledException))
            {
                snapshot.Warnings.Add(StringTable.StringResource260() + error.Message);
            }

            try
            {
                // Enum labels and composite attributes are each fetched once and grouped by their
                // owning id in column 0, keeping the rows' order within each group. Types then
                // pick their members by lookup instead of one query per type.
                var enumLabels = Rows(connection, StringTable.StringResource261(), cancellation)
                    .GroupBy(delegate(object[] r) { return Convert.ToInt64(r[0]); }).ToDictionary(
                    delegate(IGrouping<long, object[]> g) { return g.Key; },
                    delegate(IGrouping<long, object[]> g) { return g.Select(delegate(object[] r) { return Convert.ToString(r[1]); }).ToList(); });
                var compositeAttributes = Rows(connection, StringTable.StringResource262(), cancellation)
                    .GroupBy(delegate(object[] r) { return Convert.ToInt64(r[0]); }).ToDictionary(
                    delegate(IGrouping<long, object[]> g) { return g.Key; },
                    delegate(IGrouping<long, object[]> g) { return g.Select(delegate(object[] r) { return Convert.ToString(r[1]) + StringTable.StringResource175() + Convert.ToString(r[2]); }).ToList(); });
                foreach (var row in Rows(connection, StringTable.StringResource263(), cancellation))
                {
                    var kind = Convert.ToString(row[3]);
                    var userType = new DbUserType
                    {
                        Catalog = database,
                        Schema = Convert.ToString(row[1]),
                        Name = Convert.ToString(row[2])
                    };
                    userType.Id = StringTable.StringResource264() + userType.Schema + StringTable.StringResource5() + userType.Name;
                    List<string> members;
                    if (kind == StringTable.StringResource265())
                    {
                        userType.TypeKind = UserTypeKind.Enum;
                        if (enumLabels.TryGetValue(Convert.ToInt64(row[0]), out members))
                        {
                            userType.Members.AddRange(members);
                        }
                    }
                    else if (kind == StringTable.StringResource266())
                    {
                        userType.TypeKind = UserTypeKind.Composite;
                        // Composite members are keyed by column 4 of the type row, not the type's
                        // own id in column 0.
                        if (compositeAttributes.TryGetValue(Convert.ToInt64(row[4]), out members))
                        {
                            userType.Members.AddRange(members);
                        }
                    }
                    else
                    {
                        // Every kind code other than the two above is treated as a domain, with
                        // base type in column 5 and column 6 inverted into IsNullable.
                        userType.TypeKind = UserTypeKind.Domain;
                        userType.BaseType = Convert.ToString(row[5]);
                        userType.IsNullable = !Convert.ToBoolean(row[6]);
                    }
                    snapshot.UserTypes.Add(userType);
                }
            }
            catch (Exception error) when (!(error is OperationCanceledException))
            {
                snapshot.Warnings.Add(StringTable.StringResource267() + error.Message);
            }

            try
            {
                foreach (var row in Rows(connection, StringTable.StringResource268(), cancellation))
                {
                    var trigger = new DbTrigger
                    {
                        Catalog = database,
                        Name = Convert.ToString(row[0]),
                        ParentKind = ObjectKind.Database, // Event triggers are always at the database level
                        Timing = TriggerTiming.After,
                        IsDisabled = Convert.ToString(row[2]) == StringTable.StringResource249()
                    };
                    trigger.Events.Add(Convert.ToString(row[1]));
                    trigger.Id = StringTable.StringResource269() + trigger.Name;
                    trigger.Properties[StringTable.StringResource270()] = StringTable.StringResource271();
                    // Definition text comes from the same builder GetDefinitionAsync uses for
                    // event triggers, so both paths produce the same statement.
                    trigger.Definition = PgSqlDatabaseTriggerDefinition(trigger.Name, Convert.ToString(row[1]), row[3] as string[], Convert.ToString(row[4]));
                    snapshot.Triggers.Add(trigger);
                }
            }
            catch (Exception error) when (!(error is OperationCanceledException))
            {
                snapshot.Warnings.Add(StringTable.StringResource272() + error.Message);
            }
        }

        /// <summary>
        /// Assembles an event trigger statement. The tag filter clause appears only when tags are
        /// present and non-empty, with each tag quoted as a literal and joined. The result is
        /// wrapped by DefinitionNotes.Annotate with the same note argument used for views.
        /// </summary>
        private static string PgSqlDatabaseTriggerDefinition(string name, string events, string[] tags, string function)
        {
            return DefinitionNotes.Annotate(StringTable.StringResource273() + PgSqlIdentifier(name) +
                StringTable.StringResource274() + events +
                (tags != null && tags.Length != 0 ? StringTable.StringResource275() +
                    string.Join(StringTable.StringResource186(), tags.Select(PgSqlQuote)) + StringTable.StringResource191()
                : string.Empty) + StringTable.StringResource276() + function + StringTable.StringResource277(), StringTable.StringResource211());
        }

        /// <summary>
        /// Lazily maps ordinals to names. A null ordinals array yields nothing, and a missing map
        /// or unknown ordinal yields the resource 228 placeholder, so the output count always
        /// equals the input count.
        /// </summary>
        private static IEnumerable<string> ColumnNames(short[] ordinals, Dictionary<short, string> names)
        {
            if (ordinals == null)
            {
                yield break;
            }
            foreach (var ordinal in ordinals)
            {
                yield return names != null && names.ContainsKey(ordinal) ? names[ordinal] : StringTable.StringResource228();
            }
        }

        /// <summary>
        /// Strips braces from both ends and splits on commas, dropping empty entries. For example,
        /// "{i,o,t}" gives three modes. Null or empty input returns null, which callers read as
        /// "all default".
        /// </summary>
        private static string[] PostgreSqlArgumentModes(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return value.Trim('{', '}').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Maps a single action code to ReferentialAction. Any code not matched, including null or
        /// empty, becomes NoAction.
        /// </summary>
        private static ReferentialAction ParseReferentialAction(string code)
        {
            if (code == StringTable.StringResource266()) { return ReferentialAction.Cascade; }
            if (code == StringTable.StringResource311()) { return ReferentialAction.SetNull; }
            if (code == StringTable.StringResource304()) { return ReferentialAction.SetDefault; }
            if (code == StringTable.StringResource312()) { return ReferentialAction.Restrict; }
            return ReferentialAction.NoAction;
        }

        /// <summary>
        /// Cleans a check expression. It strips a leading prefix (resource 24) by cutting five
        /// characters, cuts from the last occurrence of resource 313 when that is past position 0,
        /// then peels redundant outer parentheses.
        /// </summary>
        internal static string NormalizeCheckExpression(string definition)
        {
            var expression = (definition ?? string.Empty).Trim();
            if (expression.StartsWith(StringTable.StringResource24(), StringComparison.OrdinalIgnoreCase))
            {
                expression = expression.Substring(5).Trim();
            }
            var suffix = expression.LastIndexOf(StringTable.StringResource313(), StringComparison.OrdinalIgnoreCase);
            if (suffix > 0)
            {
                expression = expression.Substring(0, suffix).Trim();
            }
            // Peels only when the inner text is itself balanced. For example, "((x > 0))" becomes
            // "x > 0". "(a) OR (b)" is kept, because its inner text "a) OR (b" drops below depth
            // zero.
            while (expression.Length >= 2 && expression[0] == '(' && expression[expression.Length - 1] == ')'
                && HasBalancedParentheses(expression.Substring(1, expression.Length - 2)))
            {
                expression = expression.Substring(1, expression.Length - 2).Trim();
            }
            return expression;
        }

        /// <summary>
        /// Counts parenthesis depth outside quoted text, failing as soon as a closing parenthesis
        /// has no opener. Each apostrophe flips the quoted state, so a doubled apostrophe flips
        /// twice and leaves the state unchanged.
        /// </summary>
        private static bool HasBalancedParentheses(string text)
        {
            var depth = 0;
            var quoted = false;
            foreach (var character in text)
            {
                if (character == '\'')
                {
                    quoted = !quoted;
                }
                if (!quoted)
                {
                    if (character == '(')
                    {
                        depth++;
                    }
                    else if (character == ')')
                    {
                        if (--depth < 0)
                        {
                            return false;
                        }
                    }
                }
            }
            // Unclosed openers leave depth above zero and also count as unbalanced.
            return depth == 0;
        }

        /// <summary>
        /// Runs one query and buffers every row as an object array before returning. The reader is
        /// closed by then, so callers can run further queries while iterating the returned list. A
        /// cancelled token throws before any command is created.
        /// </summary>
        private static List<object[]> Rows(IDbConnection connection, string query,
            CancellationToken cancellation, IDictionary<string, object> parameters = null)
        {
            cancellation.ThrowIfCancellationRequested();
            var rows = new List<object[]>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = query;
                if (parameters != null)
                {
                    foreach (var item in parameters)
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = item.Key;
                        // A null parameter value is sent as DBNull.Value, since command parameters
                        // take DBNull rather than null for SQL NULL.
                        parameter.Value = item.Value ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                }
                // Cancelling mid-query calls command.Cancel, and any exception it throws is
                // swallowed so the callback cannot fail. The registration is disposed before the
                // command, so the callback stops being able to run once the command is gone.
                using (cancellation.Register(delegate { try { command.Cancel(); } catch (Exception) { } }))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each row gets its own array, so the rows kept in the list do not
                        // overwrite one another.
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }
}
