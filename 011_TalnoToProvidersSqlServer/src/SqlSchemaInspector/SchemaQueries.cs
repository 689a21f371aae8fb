/*
 * Reads SQL Server catalog data for one table, dry-runs scripts, applies scripts and counts rows,
 * all over a caller-supplied open connection. Each public method wraps a blocking private worker
 * in Task.Run and casts the IDbConnection to SqlConnection. GetTableDefinition issues a chain of
 * parameterized catalog queries through Rows, then stitches the rows together by position into
 * columns, indexes, constraints and foreign keys. CheckTable and Apply share the same per-command
 * pattern: a command timeout where zero means no limit, and a cancellation registration that calls
 * Cancel on the running command. They also read failures the same way, picking the first SqlError
 * of class 11 or above and treating number -2 as a timeout.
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
using TalnoTo.Providers.SqlServer;
using System.Data.SqlClient;
using Strings;
using Models = TalnoTo.Models;

namespace SqlSchemaInspector
{
    /// <summary>
    /// Stateless query helpers; the only shared state is the read-only SetupErrorNumbers array, so
    /// concurrent calls on separate connections do not interact.
    /// </summary>
    internal static class SchemaQueries
    {
        /// <summary>
        /// SQL Server error numbers that CheckTable reports as Unavailable rather than Failed, so
        /// these errors are not blamed on the checked statements.
        /// </summary>
        private static readonly int[] SetupErrorNumbers = { 229, 230, 262, 297, 300, 916 };

        /// <summary>
        /// Runs one query and buffers every row into object arrays before returning, so the reader
        /// and command are disposed by the time callers iterate. Each array holds the row's columns
        /// in select order, and callers index into it by position. A cancellation registration
        /// calls Cancel on the command and ignores any exception it throws, so a cancel while
        /// executing usually surfaces as a SqlException from ExecuteReader or Read.
        /// </summary>
        private static List<object?[]> Rows(SqlConnection connection, SqlTransaction? transaction, string sql,
            CancellationToken cancellationToken, params SqlParameter[] parameters)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var result = new List<object?[]>();
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = sql;
            // The catalog query timeout is fixed at 120 seconds, independent of any caller
            // timeout.
            command.CommandTimeout = 120;
            foreach (var parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }

            using var registration = cancellationToken.Register(() =>
            {
                try { command.Cancel(); } catch (Exception) { }
            });
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var values = new object?[reader.FieldCount];
                reader.GetValues(values);
                result.Add(values);
            }

            return result;
        }

        /// <summary>
        /// Maps both null and DBNull to null, and otherwise formats the value with the invariant
        /// culture so numbers convert the same on every machine.
        /// </summary>
        private static string? Text(object? value)
        {
            return value == null || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null and DBNull count as false, so a missing flag column reads as not set.
        /// </summary>
        private static bool Boolean(object? value)
        {
            return value != null && value is not DBNull && Convert.ToBoolean(value);
        }

        /// <summary>
        /// Translates a numeric action code: 1, 2 and 3 map to Cascade, SetNull and SetDefault, and
        /// every other value maps to NoAction. A null value converts to 0 and so also yields
        /// NoAction.
        /// </summary>
        private static ReferentialAction ReferentialAction(object? value)
        {
            return Convert.ToInt32(value) switch
            {
                1 => Models.ReferentialAction.Cascade,
                2 => Models.ReferentialAction.SetNull,
                3 => Models.ReferentialAction.SetDefault,
                _ => Models.ReferentialAction.NoAction,
            };
        }

        public static Task<TableDefinition> GetTableDefinitionAsync(IDbConnection connection, Models.ObjectRef reference,
            CancellationToken cancellationToken)
        {
            // The token is passed to Task.Run as well, so if it is already cancelled before the
            // work starts the task ends up cancelled instead of running any query.
            return Task.Run(() => GetTableDefinition((SqlConnection)connection, reference, cancellationToken), cancellationToken);
        }

        /// <summary>
        /// Returns null when the lookup query finds no row for the quoted name; otherwise every
        /// later query is keyed by the object id found there. The order matters: columns must exist
        /// before primary-key flags are set on them, and the table Id must exist before child Ids
        /// are derived from it.
        /// </summary>
        private static TableDefinition? GetTableDefinition(SqlConnection connection, Models.ObjectRef reference,
            CancellationToken cancellationToken)
        {
            // Left unassigned until the lookup succeeds; the ObjectIdParameter local function
            // captures it, so it must not be called before that point.
            int objectId;
            // An empty or null schema falls back to a fixed default schema string, the same rule
            // QualifiedName applies.
            var schemaName = string.IsNullOrEmpty(reference.Schema) ? StringTable.CachedString316() : reference.Schema!;
            var qualified = StringTable.CachedString1() + schemaName.Replace(StringTable.CachedString2(), StringTable.CachedString3())
                + StringTable.CachedString409() + reference.Name.Replace(StringTable.CachedString2(), StringTable.CachedString3())
                + StringTable.CachedString2();
            // The lookup row is read positionally: [0] object id, [1] schema, [2] name and [3]
            // catalog.
            var found = Rows(connection, null, StringTable.CachedString410(), cancellationToken,
                new SqlParameter(StringTable.CachedString495(), System.Data.SqlDbType.NVarChar, 512) { Value = qualified });
            if (found.Count == 0)
            {
                return null;
            }

            objectId = Convert.ToInt32(found[0][0]);
            var table = new DbTable
            {
                Catalog = Text(found[0][3]),
                Schema = Text(found[0][1]),
                Name = Text(found[0][2])!,
            };
            // The table Id joins a fixed prefix, catalog, schema and name with a separator.
            // Column, index and constraint Ids below extend this Id, so changing it changes every
            // child Id too.
            table.Id = StringTable.CachedString355() + table.Catalog + StringTable.CachedString5() + table.Schema + StringTable.CachedString5() + table.Name;
            var definition = new TableDefinition
            {
                Table = table,
                ServerVersion = StringTable.CachedString346() + Text(Rows(connection, null, StringTable.CachedString347(), cancellationToken)[0][0]),
            };
            // The same version query runs again here for parsing; if the text is not a valid
            // Version, definition.Version is simply left unset.
            if (Version.TryParse(Text(Rows(connection, null, StringTable.CachedString347(), cancellationToken)[0][0]), out var version))
            {
                definition.Version = version;
            }

            // If several rows come back, the last non-null comment wins because each one
            // overwrites the same property key.
            foreach (var values in Rows(connection, null, StringTable.CachedString411(), cancellationToken, ObjectIdParameter()))
            {
                if (Text(values[0]) is string comment)
                {
                    table.Properties[StringTable.CachedString412()] = comment;
                }
            }

            // DBNull rows are skipped, so RowCountEstimate keeps its default when no estimate is
            // available.
            foreach (var values in Rows(connection, null, StringTable.CachedString413(), cancellationToken, ObjectIdParameter()))
            {
                if (values[0] is not DBNull)
                {
                    table.RowCountEstimate = Convert.ToInt64(values[0]);
                }
            }

            // Column rows: [0] ordinal, [1] name, [2] type, [3] max length, [4] precision, [5]
            // scale, [6] nullable, [7] identity, [8] computed, [9] collation, [10] default, [11]
            // computed expression, [12] computed flag, [13] seed, [14] increment, [15]
            // description. Precision and Scale are kept only for the Numeric category; for
            // example, a text column with precision 0 ends up with both set to null.
            foreach (var values in Rows(connection, null, StringTable.CachedString414(), cancellationToken, ObjectIdParameter()))
            {
                var declaredType = Text(values[2])!;
                var precision = Convert.ToInt32(values[4]);
                var scale = Convert.ToInt32(values[5]);
                var maxLength = Convert.ToInt32(values[3]);
                var category = SqlServerTypeMapper.Category(declaredType);
                var column = new DbColumn
                {
                    Catalog = table.Catalog,
                    Schema = table.Schema,
                    Name = Text(values[1])!,
                    ParentName = table.Name,
                    ParentKind = Models.ObjectKind.Table,
                    Ordinal = Convert.ToInt32(values[0]),
                    NativeType = SqlServerTypeMapper.Native(declaredType, maxLength, precision, scale),
                    TypeCategory = category,
                    Length = SqlServerTypeMapper.Length(declaredType, maxLength),
                    Precision = category == Models.TypeCategory.Numeric ? precision : null,
                    Scale = category == Models.TypeCategory.Numeric ? scale : null,
                    IsNullable = Boolean(values[6]),
                    IsIdentity = Boolean(values[7]),
                    IsComputed = Boolean(values[8]),
                    DefaultValue = Text(values[10]),
                };
                // Column Ids are the table Id plus a fixed separator and the column name;
                // duplicate names would produce duplicate Ids.
                column.Id = table.Id + StringTable.CachedString370() + column.Name;
                if (Text(values[9]) is string collation)
                {
                    column.Properties[StringTable.CachedString415()] = collation;
                }

                // Computed columns always get an expression property (empty string if the
                // expression is null) and a two-valued flag property taken from column [12].
                if (column.IsComputed)
                {
                    column.Properties[StringTable.CachedString416()] = Text(values[11]) ?? string.Empty;
                    column.Properties[StringTable.CachedString417()] = Boolean(values[12]) ? StringTable.CachedString374() : StringTable.CachedString418();
                }

                // Seed and increment properties are written only for identity columns, and only
                // when their values are not null.
                if (column.IsIdentity)
                {
                    if (Text(values[13]) is string seed)
                    {
                        column.Properties[StringTable.CachedString419()] = seed;
                    }

                    if (Text(values[14]) is string increment)
                    {
                        column.Properties[StringTable.CachedString420()] = increment;
                    }
                }

                if (Text(values[15]) is string description)
                {
                    column.Properties[StringTable.CachedString412()] = description;
                }

                table.Columns.Add(column);
            }

            // Key-column rows are grouped by index id ([0]); each part holds [1] included-column
            // flag, [2] column name and [3] descending flag.
            var keyColumns = Rows(connection, null, StringTable.CachedString421(), cancellationToken, ObjectIdParameter())
                .GroupBy(values => Convert.ToInt32(values[0]))
                .ToDictionary(group => group.Key, group => group.ToList());
            foreach (var values in Rows(connection, null, StringTable.CachedString422(), cancellationToken, ObjectIdParameter()))
            {
                var indexId = Convert.ToInt32(values[0]);
                // An index with no key-column rows gets an empty part list, so it is still
                // emitted, just with no columns.
                if (!keyColumns.TryGetValue(indexId, out var keyParts))
                {
                    keyParts = new List<object?[]>();
                }

                // Key columns are the parts not flagged as included; included parts go only to
                // IncludedColumns in the non-constraint branch.
                var keys = keyParts.Where(part => !Boolean(part[1])).Select(part => Text(part[2])).ToList();
                var isPrimaryKey = Boolean(values[3]);
                var isUniqueConstraint = Boolean(values[4]);
                // The disabled flag is tested as an integer equal to 1, unlike the other flags,
                // which go through Boolean.
                var isDisabled = Convert.ToInt32(values[5]) == 1;
                var name = Text(values[1])!;
                // A primary key or unique constraint is recorded twice, once as a DbConstraint and
                // once as a unique DbIndex with the same name, so both lists reflect it.
                if (isPrimaryKey || isUniqueConstraint)
                {
                    var constraint = new DbConstraint { Catalog = table.Catalog, Schema = table.Schema, Name = name, TableName = table.Name,
                        Type = isPrimaryKey ? Models.ConstraintType.PrimaryKey : Models.ConstraintType.Unique };
                    constraint.Id = table.Id + (isPrimaryKey ? StringTable.CachedString393() : StringTable.CachedString392()) + name;
                    constraint.Columns.AddRange(keys);
                    constraint.Properties[StringTable.CachedString423()] = isDisabled ? StringTable.CachedString374() : StringTable.CachedString418();
                    table.Constraints.Add(constraint);
                    // Key columns are matched to table columns by name ignoring case; a key name
                    // with no matching column is skipped without error.
                    if (isPrimaryKey)
                    {
                        foreach (var keyName in keys)
                        {
                            if (table.Columns.FirstOrDefault(entry => string.Equals(entry.Name, keyName, StringComparison.OrdinalIgnoreCase)) is DbColumn key)
                            {
                                key.IsPrimaryKey = true;
                            }
                        }
                    }

                    var index = new DbIndex { Catalog = table.Catalog, Schema = table.Schema, Name = name, TableName = table.Name,
                        IsUnique = true, IsPrimaryKey = isPrimaryKey };
                    index.Id = table.Id + StringTable.CachedString394() + name;
                    index.Columns.AddRange(keys);
                    index.Properties[StringTable.CachedString423()] = isDisabled ? StringTable.CachedString374() : StringTable.CachedString418();
                    table.Indexes.Add(index);
                }
                else
                {
                    // The filter text is kept only when the has-filter flag in [6] is set;
                    // otherwise Filter is null even if [7] holds text.
                    var index = new DbIndex { Catalog = table.Catalog, Schema = table.Schema, Name = name, TableName = table.Name,
                        IsUnique = Boolean(values[2]),
                        Filter = Boolean(values[6]) ? Text(values[7]) : null };
                    index.Id = table.Id + StringTable.CachedString394() + name;
                    index.Columns.AddRange(keys);
                    index.IncludedColumns.AddRange(keyParts.Where(part => Boolean(part[1])).Select(part => Text(part[2])));
                    index.Properties[StringTable.CachedString423()] = isDisabled ? StringTable.CachedString374() : StringTable.CachedString418();
                    // Descending key columns are joined with a fixed separator into one property.
                    // For example, keys A (ascending) and B (descending) give just "B", and when
                    // no key column is descending the property is not written at all.
                    var descending = string.Join(StringTable.CachedString207(), keyParts.Where(part => !Boolean(part[1]) && Boolean(part[3]))
                        .Select(part => Text(part[2])));
                    if (descending.Length > 0)
                    {
                        index.Properties[StringTable.CachedString424()] = descending;
                    }

                    table.Indexes.Add(index);
                }
            }

            // Foreign-key column pairs are grouped by constraint id; in each pair [1] is the child
            // column and [2] is the referenced column, in the row order the query returns.
            var foreignKeyColumns = Rows(connection, null, StringTable.CachedString425(), cancellationToken, ObjectIdParameter())
                .GroupBy(values => Convert.ToInt32(values[0]))
                .ToDictionary(group => group.Key, group => group.ToList());
            foreach (var values in Rows(connection, null, StringTable.CachedString426(), cancellationToken, ObjectIdParameter()))
            {
                var id = Convert.ToInt32(values[0]);
                if (!foreignKeyColumns.TryGetValue(id, out var pairs))
                {
                    pairs = new List<object?[]>();
                }

                // When the constraint's parent object ([2]) is this table, it becomes an outgoing
                // ForeignKey constraint. Any other row is a key on another table that references
                // this one, and it is stored in IncomingForeignKeys. A self-referencing key
                // matches objectId and so appears only as an outgoing constraint.
                if (Convert.ToInt32(values[2]) == objectId)
                {
                    var constraint = new DbConstraint
                    {
                        Catalog = table.Catalog,
                        Schema = table.Schema,
                        Name = Text(values[1])!,
                        TableName = table.Name,
                        Type = Models.ConstraintType.ForeignKey,
                        ReferencedSchema = Text(values[5]),
                        ReferencedTable = Text(values[6]),
                        OnDelete = ReferentialAction(values[7]),
                        OnUpdate = ReferentialAction(values[8]),
                    };
                    constraint.Id = table.Id + StringTable.CachedString398() + Text(values[1]);
                    constraint.Columns.AddRange(pairs.Select(pair => Text(pair[1])!));
                    constraint.ReferencedColumns.AddRange(pairs.Select(pair => Text(pair[2])!));
                    table.Constraints.Add(constraint);
                }
                else
                {
                    // For incoming keys, [3] and [4] name the referencing table, and the pair
                    // columns are split into that table's columns and this table's referenced
                    // columns.
                    var incoming = new ForeignKeyReference
                    {
                        Name = Text(values[1])!,
                        ChildSchema = Text(values[3]),
                        ChildTable = Text(values[4])!,
                        OnDelete = ReferentialAction(values[7]),
                        OnUpdate = ReferentialAction(values[8]),
                    };
                    incoming.ChildColumns.AddRange(pairs.Select(pair => Text(pair[1])!));
                    incoming.ParentColumns.AddRange(pairs.Select(pair => Text(pair[2])!));
                    definition.IncomingForeignKeys.Add(incoming);
                }
            }

            // Check constraint rows: [0] name and [1] expression. Their Ids use the check
            // separator, so they do not collide with key constraints that have the same name.
            foreach (var values in Rows(connection, null, StringTable.CachedString427(), cancellationToken, ObjectIdParameter()))
            {
                table.Constraints.Add(new DbConstraint
                {
                    Catalog = table.Catalog,
                    Schema = table.Schema,
                    Name = Text(values[0])!,
                    TableName = table.Name,
                    Type = Models.ConstraintType.Check,
                    Expression = Text(values[1]),
                    Id = table.Id + StringTable.CachedString400() + Text(values[0]),
                });
            }

            // Each dependent view is stored as schema, separator and name.
            foreach (var values in Rows(connection, null, StringTable.CachedString428(), cancellationToken, ObjectIdParameter()))
            {
                definition.DependentViews.Add(Text(values[0]) + StringTable.CachedString5() + Text(values[1]));
            }

            // A fixed note is always appended, even when every section came back empty.
            definition.Notes.Add(StringTable.CachedString429());
            return definition;

            // Builds a fresh parameter for every query, because a SqlParameter already added to
            // one command's collection cannot be added to another command.
            SqlParameter ObjectIdParameter()
            {
                return new SqlParameter(StringTable.CachedString439(), System.Data.SqlDbType.Int) { Value = objectId };
            }
        }

        public static Task<TableCheckResult> CheckTableAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements,
            int commandTimeoutSeconds, CancellationToken cancellationToken)
        {
            // Unlike the other wrappers, the token is not passed to Task.Run, so the worker always
            // starts and reports a pre-cancelled token as Unavailable instead of as a cancelled
            // task.
            return Task.Run(() => CheckTable((SqlConnection)connection, statements, commandTimeoutSeconds, cancellationToken));
        }

        /// <summary>
        /// Executes the statements inside one transaction that is always rolled back in finally, so
        /// the check leaves no changes behind. The outcome is Ready if all statements run, Failed
        /// for an ordinary SQL error, and Unavailable for cancellation, timeout, setup errors, a
        /// lost connection or an invalid operation.
        /// </summary>
        private static TableCheckResult CheckTable(SqlConnection connection, IReadOnlyList<ProviderStatement> statements,
            int commandTimeoutSeconds, CancellationToken cancellationToken)
        {
            var result = new TableCheckResult { State = TableCheckState.Ready };
            SqlTransaction? transaction = null;
            // -1 means no statement is at fault; inside the loop it tracks the statement being
            // executed so a failure can report its index.
            int currentIndex = -1;
            try
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return Unavailable(StringTable.CachedString430(), result);
                }

                // Any exception from BeginTransaction is caught below with transaction still null,
                // so finally has nothing to roll back.
                transaction = connection.BeginTransaction();
                for (currentIndex = 0; currentIndex < statements.Count; currentIndex++)
                {
                    using var command = connection.CreateCommand();
                    command.Transaction = transaction;
                    command.CommandText = statements[currentIndex].Text;
                    // A non-positive caller timeout becomes 0, which ADO.NET treats as no limit.
                    command.CommandTimeout = commandTimeoutSeconds > 0 ? commandTimeoutSeconds : 0;
                    using var registration = cancellationToken.Register(() =>
                    {
                        try { command.Cancel(); } catch (Exception) { }
                    });
                    command.ExecuteNonQuery();
                }

                // Reset after every statement succeeds, so a later failure is not attributed to
                // the last statement.
                currentIndex = -1;
            }
            catch (SqlException exception)
            {
                // A cancel usually surfaces as a SqlException from the cancelled command, so the
                // token is checked first to report it as a cancellation instead of an error.
                if (cancellationToken.IsCancellationRequested)
                {
                    return Unavailable(StringTable.CachedString430(), result);
                }

                // Prefers the first error with class 11 or higher, which in SQL Server marks a
                // real error rather than an informational message, and falls back to the first
                // error of any class.
                var reported = exception.Errors.Cast<SqlError>().FirstOrDefault(error => error.Class >= 11)
                    ?? exception.Errors.Cast<SqlError>().FirstOrDefault();
                result.ErrorNumber = exception.Number;
                result.StatementIndex = currentIndex;
                result.LineNumber = reported?.LineNumber ?? 0;
                // -2 is the client-side timeout number; the message embeds the configured timeout
                // in seconds between fixed pieces.
                if (exception.Number == -2)
                {
                    return Unavailable(StringTable.CachedString431() + commandTimeoutSeconds + StringTable.CachedString432(), result);
                }

                // ErrorNumber, StatementIndex and LineNumber were already set above, so an
                // Unavailable result still carries them.
                if (SetupErrorNumbers.Contains(exception.Number))
                {
                    return Unavailable(reported?.Message ?? exception.Message, result);
                }

                // If the connection dropped during the run, the failure is treated as
                // environmental, not as a fault in the statement.
                if (connection.State != ConnectionState.Open)
                {
                    return Unavailable(StringTable.CachedString433() + exception.Message, result);
                }

                // Only this path yields Failed, using the message of the chosen error.
                result.State = TableCheckState.Failed;
                result.Message = reported?.Message ?? exception.Message;
            }
            catch (OperationCanceledException)
            {
                return Unavailable(StringTable.CachedString430(), result);
            }
            catch (InvalidOperationException exception)
            {
                return Unavailable(exception.Message, result);
            }
            finally
            {
                // Rollback errors are swallowed, for example when the server already ended the
                // transaction, so they cannot replace the result being returned.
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
        /// Mutates and returns the caller's result object, so any error fields set earlier are
        /// kept.
        /// </summary>
        private static TableCheckResult Unavailable(string message, TableCheckResult result)
        {
            result.State = TableCheckState.Unavailable;
            result.Message = message;
            return result;
        }

        /// <summary>
        /// Null options are replaced with a default ApplyOptions before the worker runs.
        /// </summary>
        public static Task<ApplyResult> ApplyStatementsAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements,
            ApplyOptions? options, IProgress<ApplyProgress>? progress, CancellationToken cancellationToken)
        {
            return Task.Run(() => Apply((SqlConnection)connection, statements, options ?? new ApplyOptions(),
                progress, cancellationToken));
        }

        /// <summary>
        /// Splits the list into three phases. A leading run of OutsideTransaction statements runs
        /// first without a transaction, then the middle runs in one transaction, then a trailing
        /// run of outside statements runs after commit. For example, flags [T,T,F,F,T] give
        /// outsidePrefix 2 and outsideSuffix 4. With RollBack set both loops stop at once, so
        /// everything runs inside the transaction that gets rolled back.
        /// </summary>
        private static ApplyResult Apply(SqlConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options,
            IProgress<ApplyProgress>? progress, CancellationToken cancellationToken)
        {
            var result = new ApplyResult();
            int outsidePrefix = 0;
            while (!options.RollBack && outsidePrefix < statements.Count && statements[outsidePrefix].OutsideTransaction)
            {
                outsidePrefix++;
            }

            // The scan stops at outsidePrefix, so when every statement is outside, prefix equals
            // suffix equals Count and the transaction runs no statements.
            int outsideSuffix = statements.Count;
            while (!options.RollBack && outsideSuffix > outsidePrefix && statements[outsideSuffix - 1].OutsideTransaction)
            {
                outsideSuffix--;
            }

            int current = 0;
            SqlTransaction? transaction = null;
            try
            {
                // Prefix statements are committed as they run, so a later failure cannot undo
                // them.
                for (current = 0; current < outsidePrefix; current++)
                {
                    Run(connection, null, statements[current], options, progress, current,
                        statements.Count, cancellationToken, result);
                }

                transaction = connection.BeginTransaction();
                for (current = outsidePrefix; current < outsideSuffix; current++)
                {
                    Run(connection, transaction, statements[current], options, progress, current,
                        statements.Count, cancellationToken, result);
                }

                // In RollBack mode the middle phase is always undone, and AppliedCount stays 0 on
                // success.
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
                // Set before the suffix phase, so committed work is counted even though the suffix
                // still runs.
                result.AppliedCount = options.RollBack ? 0 : outsideSuffix;
                for (current = outsideSuffix; current < statements.Count; current++)
                {
                    Run(connection, null, statements[current], options, progress, current,
                        statements.Count, cancellationToken, result);
                }

                if (!options.RollBack)
                {
                    result.AppliedCount = statements.Count;
                }

                result.Success = true;
            }
            catch (Exception exception)
            {
                // True only when a statement in the post-commit suffix failed. In that case the
                // transaction is already gone and the statements before current were committed.
                bool committedBeforeCancel = transaction == null && current >= outsideSuffix && !options.RollBack;
                if (transaction != null)
                {
                    try { transaction.Rollback(); }
                    catch (Exception) { }
                    transaction.Dispose();
                    result.RolledBack = true;
                }

                result.Success = false;
                // current ends at Count only after every loop finishes, in which case the index is
                // reported as -1.
                result.FailedIndex = current < statements.Count ? current : -1;
                result.FailedText = current >= 0 && current < statements.Count ? statements[current].Text : null;
                // The expression reduces to current. For example, a failure at suffix index 4
                // gives AppliedCount 4; otherwise it is 0.
                result.AppliedCount = committedBeforeCancel ? outsideSuffix + current - outsideSuffix : 0;
                Describe(exception, cancellationToken, options, result);
                // Remaining starts at the failed statement after a suffix failure, and at index 0
                // otherwise, so it includes prefix statements that had already run.
                for (int remaining = committedBeforeCancel ? current : 0; remaining < statements.Count; remaining++)
                {
                    result.Remaining.Add(statements[remaining]);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs one statement and reports progress before executing it. Integrity-check statements
        /// are read as a result set instead, where each row's first column becomes a violation.
        /// </summary>
        private static void Run(SqlConnection connection, SqlTransaction? transaction, ProviderStatement statement,
            ApplyOptions options, IProgress<ApplyProgress>? progress, int currentIndex, int totalCount,
            CancellationToken cancellationToken, ApplyResult result)
        {
            // Checking here stops the loops between statements; a cancel during execution goes
            // through the registration below instead.
            cancellationToken.ThrowIfCancellationRequested();
            progress?.Report(new ApplyProgress { Index = currentIndex, Count = totalCount, Text = statement.Text });
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = statement.Text;
            command.CommandTimeout = options.CommandTimeoutSeconds > 0 ? options.CommandTimeoutSeconds : 0;
            using var registration = cancellationToken.Register(() =>
            {
                try { command.Cancel(); } catch (Exception) { }
            });
            if (!statement.IsIntegrityCheck)
            {
                command.ExecuteNonQuery();
                return;
            }

            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Violations.Add(new IntegrityViolation { Text = Convert.ToString(reader.GetValue(0)) });
            }

            // Violations accumulate in the shared result, so the count in the thrown message
            // includes violations from earlier integrity checks. The thrown exception makes Apply
            // treat the statement as failed.
            if (statement.IsIntegrityCheck && result.Violations.Count > 0)
            {
                throw new InvalidOperationException(result.Violations.Count + StringTable.CachedString434());
            }
        }

        /// <summary>
        /// Fills the error fields of an ApplyResult. Cancellation takes precedence over every other
        /// cause, and other exceptions, such as the integrity-violation exception from Run,
        /// contribute only their message.
        /// </summary>
        private static void Describe(Exception exception, CancellationToken cancellationToken, ApplyOptions options, ApplyResult result)
        {
            var sqlException = exception as SqlException;
            // The token is checked as well as the exception type, because a cancel during
            // execution arrives as a SqlException.
            if (cancellationToken.IsCancellationRequested || exception is OperationCanceledException)
            {
                result.Cancelled = true;
                result.ErrorMessage = StringTable.CachedString435();
                return;
            }

            if (sqlException != null)
            {
                var reported = sqlException.Errors.Cast<SqlError>().FirstOrDefault(error => error.Class >= 11)
                    ?? sqlException.Errors.Cast<SqlError>().FirstOrDefault();
                result.ErrorNumber = sqlException.Number;
                result.ErrorLine = reported?.LineNumber ?? 0;
                // -2 marks a client timeout; the message reports the configured timeout even when
                // that is 0.
                if (sqlException.Number == -2)
                {
                    result.TimedOut = true;
                    result.ErrorMessage = StringTable.CachedString436() + options.CommandTimeoutSeconds + StringTable.CachedString432();
                    return;
                }

                result.ErrorMessage = reported?.Message ?? sqlException.Message;
                return;
            }

            result.ErrorMessage = exception.Message;
        }

        /// <summary>
        /// Counts through a fixed query prefix followed by the quoted table name.
        /// </summary>
        public static Task<CountResult> CountRowsAsync(IDbConnection connection, Models.ObjectRef reference,
            int commandTimeoutSeconds, CancellationToken cancellationToken)
        {
            return Task.Run(() => ExecuteCount((SqlConnection)connection, StringTable.CachedString496() + QualifiedName(reference),
                commandTimeoutSeconds, cancellationToken));
        }

        /// <summary>
        /// Wraps the quoted name in fixed pieces after replacing one substring in it, and passes
        /// the count to RowEstimate.From with false.
        /// </summary>
        public static Task<RowEstimate> GetRowEstimateAsync(IDbConnection connection, Models.ObjectRef reference,
            int commandTimeoutSeconds, CancellationToken cancellationToken)
        {
            return Task.Run(() => RowEstimate.From(ExecuteCount((SqlConnection)connection,
                StringTable.CachedString497() + QualifiedName(reference).Replace(StringTable.CachedString7(), StringTable.CachedString8())
                + StringTable.CachedString498(),
                commandTimeoutSeconds, cancellationToken), false));
        }

        /// <summary>
        /// The column name goes through the same replacement as the schema and table parts before
        /// it is placed between fixed pieces.
        /// </summary>
        public static Task<CountResult> CountFilteredRowsAsync(IDbConnection connection, Models.ObjectRef reference,
            string column, int commandTimeoutSeconds, CancellationToken cancellationToken)
        {
            return Task.Run(() => ExecuteCount((SqlConnection)connection, StringTable.CachedString496() + QualifiedName(reference) + StringTable.CachedString499() + column.Replace(StringTable.CachedString2(), StringTable.CachedString3()) + StringTable.CachedString500(),
                commandTimeoutSeconds, cancellationToken));
        }

        /// <summary>
        /// Quotes schema and name from fixed pieces, using the same construction as the lookup in
        /// GetTableDefinition; an empty schema uses the default schema string.
        /// </summary>
        private static string QualifiedName(Models.ObjectRef reference)
        {
            var schemaName = string.IsNullOrEmpty(reference.Schema) ? StringTable.CachedString316() : reference.Schema!;
            return StringTable.CachedString1() + schemaName.Replace(StringTable.CachedString2(), StringTable.CachedString3())
                + StringTable.CachedString409() + reference.Name.Replace(StringTable.CachedString2(), StringTable.CachedString3())
                + StringTable.CachedString2();
        }

        /// <summary>
        /// Reports problems through CountResult.Message instead of throwing: cancellation gives a
        /// fixed message and -2 sets TimedOut. Other SQL errors keep their own message, while
        /// exceptions of any other type still propagate.
        /// </summary>
        private static CountResult ExecuteCount(SqlConnection connection, string text, int commandTimeoutSeconds,
            CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                using var command = connection.CreateCommand();
                command.CommandText = text;
                command.CommandTimeout = commandTimeoutSeconds > 0 ? commandTimeoutSeconds : 0;
                using var registration = cancellationToken.Register(() =>
                {
                    try { command.Cancel(); } catch (Exception) { }
                });
                // A null scalar converts to 0, so an empty result reads as a count of zero.
                return new CountResult { Count = Convert.ToInt64(command.ExecuteScalar()) };
            }
            catch (SqlException exception)
            {
                // Checked before the timeout test, so a SqlException caused by a cancel is
                // reported as a cancellation.
                if (cancellationToken.IsCancellationRequested)
                {
                    return new CountResult { Message = StringTable.CachedString437() };
                }

                if (exception.Number == -2)
                {
                    return new CountResult { TimedOut = true, Message = StringTable.CachedString438() + commandTimeoutSeconds + StringTable.CachedString432() };
                }

                return new CountResult { Message = exception.Message };
            }
            catch (OperationCanceledException)
            {
                return new CountResult { Message = StringTable.CachedString437() };
            }
        }
    }
}
