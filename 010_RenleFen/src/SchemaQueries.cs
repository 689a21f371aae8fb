using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Localization;
using MySqlConnector;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Providers.MySql
{
    /// <summary>
    /// The table designer's access to MySQL and MariaDB: one table's full design, a script tried
    /// without keeping it, a script applied, and row counts. A database is the table's catalog;
    /// a reference without one means the connection's current database.
    /// </summary>
    internal static class SchemaQueries
    {
        /// <summary>A temporary table that a check script makes (the designer's scratch copy), dropped after the check.</summary>
        private static readonly Regex CheckTablePattern = new Regex(
            @"^\s*CREATE\s+TEMPORARY\s+TABLE\s+(?:IF\s+NOT\s+EXISTS\s+)?`(?<ident>(?:[^`]|``)*)`",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>The prefix of the engine options that the design keeps as they are (ENGINE, CHARACTER SET …).</summary>
        private const string OptionPrefix = "option.";

        /// <summary>"… at line 3" in a server message.</summary>
        private static readonly Regex LinePattern = new Regex(@"at line (\d+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>Errors that say the check could not be made rather than that the script is wrong.</summary>
        private static readonly int[] SetupErrorNumbers = { 1044, 1045, 1142, 1143, 1227, 1205, 1213 };

        private static List<object[]> Rows(MySqlConnection connection, string sql, CancellationToken cancellation, params MySqlParameter[] parameters)
        {
            cancellation.ThrowIfCancellationRequested();
            var rows = new List<object[]>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.Parameters.AddRange(parameters);
                using (cancellation.Register(() => Stop(command)))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(values);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Runs one command under the timeout and the caller's cancel, both of which stop it on the
        /// server (KILL QUERY). A stopped statement may still answer with a normal, partial result, so
        /// what stopped it decides: a <see cref="TimeoutException"/> or an <see cref="OperationCanceledException"/>.
        /// </summary>
        private static T Execute<T>(MySqlCommand command, int timeoutSeconds, CancellationToken cancellation, Func<MySqlCommand, T> body)
        {
            cancellation.ThrowIfCancellationRequested();
            bool timedOut = false;
            command.CommandTimeout = 0;
            T result;
            using (cancellation.Register(() => Stop(command)))
            {
                Timer timer = timeoutSeconds > 0 ? new Timer(_ => { timedOut = true; Stop(command); }, null, timeoutSeconds * 1000, Timeout.Infinite) : null;
                try
                {
                    result = body(command);
                }
                catch (MySqlException) when (timedOut || cancellation.IsCancellationRequested)
                {
                    result = default(T);
                }
                finally
                {
                    timer?.Dispose();
                }
            }
            if (timedOut)
                throw new TimeoutException("The statement did not finish within " + timeoutSeconds + " seconds.");
            cancellation.ThrowIfCancellationRequested();
            return result;
        }

        private static void Stop(MySqlCommand command)
        {
            try { command.Cancel(); } catch (Exception) { }
        }

        private static string Text(object value) =>
            value == null || value is DBNull ? null
            : value is byte[] bytes ? System.Text.Encoding.UTF8.GetString(bytes)
            : Convert.ToString(value, CultureInfo.InvariantCulture);

        private static long? Number(object value) => value == null || value is DBNull ? (long?)null : Convert.ToInt64(value, CultureInfo.InvariantCulture);

        private static ReferentialAction Action(object value)
        {
            switch ((Text(value) ?? string.Empty).ToUpperInvariant())
            {
                case "CASCADE": return ReferentialAction.Cascade;
                case "SET NULL": return ReferentialAction.SetNull;
                case "SET DEFAULT": return ReferentialAction.SetDefault;
                case "NO ACTION": return ReferentialAction.NoAction;
                default: return ReferentialAction.Restrict;
            }
        }

        private static string Quote(string name) => "`" + name.Replace("`", "``") + "`";

        /// <summary>`database`.`table`, or just `table` for the current database.</summary>
        private static string QualifiedName(ObjectRef table)
        {
            string database = Database(table);
            return string.IsNullOrEmpty(database) ? Quote(table.Name) : Quote(database) + "." + Quote(table.Name);
        }

        private static string Database(ObjectRef table) => string.IsNullOrEmpty(table.Catalog) ? table.Schema : table.Catalog;

        // ----- one table's design -----

        public static Task<TableDefinition> ReadTableAsync(IDbConnection connection, ObjectRef table, bool isMariaDb, CancellationToken cancellation) =>
            Task.Run(() => ReadTable((MySqlConnection)connection, table, isMariaDb, cancellation), cancellation);

        private static TableDefinition ReadTable(MySqlConnection connection, ObjectRef reference, bool isMariaDb, CancellationToken cancellation)
        {
            string database = Database(reference);
            MySqlParameter[] Keys() => new[]
            {
                new MySqlParameter("@db", string.IsNullOrEmpty(database) ? (object)DBNull.Value : database),
                new MySqlParameter("@name", reference.Name)
            };
            const string schema = "COALESCE(@db, DATABASE())";

            List<object[]> found = Rows(connection,
                "SELECT t.TABLE_SCHEMA, t.TABLE_NAME, t.TABLE_ROWS, t.TABLE_COMMENT, t.AUTO_INCREMENT, t.ENGINE, t.TABLE_COLLATION, c.CHARACTER_SET_NAME"
                + " FROM information_schema.TABLES t LEFT JOIN information_schema.COLLATION_CHARACTER_SET_APPLICABILITY c ON c.COLLATION_NAME = t.TABLE_COLLATION"
                + " WHERE t.TABLE_SCHEMA = " + schema + " AND t.TABLE_NAME = @name AND t.TABLE_TYPE IN ('BASE TABLE', 'SYSTEM VERSIONED')",
                cancellation, Keys());
            if (found.Count == 0)
                return null;

            var table = new DbTable { Catalog = Text(found[0][0]), Name = Text(found[0][1]), RowCountEstimate = Number(found[0][2]) };
            table.Id = StringTable.Text373() + table.Name;
            if (!string.IsNullOrEmpty(Text(found[0][3])))
                table.Properties["description"] = Text(found[0][3]);
            long? nextIdentity = Number(found[0][4]);
            if (Text(found[0][5]) != null)
                table.Properties[OptionPrefix + "engine"] = Text(found[0][5]);
            if (Text(found[0][6]) != null)
                table.Properties[OptionPrefix + "collation"] = Text(found[0][6]);
            if (Text(found[0][7]) != null)
                table.Properties[OptionPrefix + "charset"] = Text(found[0][7]);

            string version = Text(Rows(connection, StringTable.Text369(), cancellation)[0][0]);
            var definition = new TableDefinition
            {
                Table = table,
                ServerVersion = (isMariaDb ? StringTable.Text368() : StringTable.Text367()) + version
            };
            Match number = Regex.Match(version ?? string.Empty, @"^\d+(\.\d+){1,3}");
            if (number.Success && Version.TryParse(number.Value, out Version parsed))
                definition.Version = parsed;

            foreach (object[] row in Rows(connection,
                "SELECT ORDINAL_POSITION, COLUMN_NAME, DATA_TYPE, COLUMN_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, NUMERIC_SCALE,"
                + " IS_NULLABLE, COLUMN_DEFAULT, EXTRA, COLUMN_KEY, COLUMN_COMMENT, COLLATION_NAME, GENERATION_EXPRESSION, CHARACTER_SET_NAME"
                + " FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = " + schema + " AND TABLE_NAME = @name ORDER BY ORDINAL_POSITION",
                cancellation, Keys()))
            {
                string dataType = Text(row[2]);
                string columnType = Text(row[3]);
                TypeCategory category = MySqlTypeMapper.Category(dataType, columnType);
                string extra = (Text(row[9]) ?? string.Empty).ToLowerInvariant();
                var column = new DbColumn
                {
                    Catalog = table.Catalog,
                    Name = Text(row[1]),
                    ParentName = table.Name,
                    ParentKind = ObjectKind.Table,
                    Ordinal = Convert.ToInt32(row[0]),
                    NativeType = columnType,
                    TypeCategory = category,
                    Length = MySqlTypeMapper.Length(dataType, Number(row[4])),
                    Precision = category == TypeCategory.Numeric ? (int?)Number(row[5]) : null,
                    Scale = category == TypeCategory.Numeric ? (int?)Number(row[6]) : null,
                    IsNullable = string.Equals(Text(row[7]), "YES", StringComparison.OrdinalIgnoreCase),
                    DefaultValue = Text(row[8]),
                    IsIdentity = extra.Contains("auto_increment"),
                    IsComputed = extra.Contains("generated") && !extra.Contains("default_generated"),
                    IsPrimaryKey = string.Equals(Text(row[10]), "PRI", StringComparison.OrdinalIgnoreCase)
                };
                column.Id = table.Id + StringTable.Text380() + column.Name;
                if (!string.IsNullOrEmpty(Text(row[11])))
                    column.Properties["description"] = Text(row[11]);
                if (Text(row[12]) != null)
                    column.Properties["collation"] = Text(row[12]);
                if (Text(row[14]) != null)
                    column.Properties[OptionPrefix + "charset"] = Text(row[14]);
                int onUpdate = extra.IndexOf("on update ", StringComparison.Ordinal);
                if (onUpdate >= 0)
                    column.Properties[OptionPrefix + "on_update"] = Text(row[9]).Substring(onUpdate + "on update ".Length).Trim();
                if (column.IsComputed)
                {
                    column.DefaultValue = null;
                    column.Properties["computed_expression"] = Text(row[13]) ?? string.Empty;
                    column.Properties["computed_stored"] = extra.Contains("stored") ? "true" : "false";
                }
                if (column.IsIdentity && nextIdentity.HasValue)
                    column.Properties["identity_seed"] = nextIdentity.Value.ToString(CultureInfo.InvariantCulture);
                table.Columns.Add(column);
            }

            // Keys: the outgoing ones belong to the table, the others point at it.
            var foreignKeyNames = new HashSet<string>(StringComparer.Ordinal);
            var foreignKeyColumns = new HashSet<string>(StringComparer.Ordinal);
            foreach (IGrouping<string, object[]> group in Rows(connection,
                "SELECT k.TABLE_SCHEMA, k.TABLE_NAME, k.CONSTRAINT_NAME, k.COLUMN_NAME, k.REFERENCED_TABLE_SCHEMA, k.REFERENCED_TABLE_NAME,"
                + " k.REFERENCED_COLUMN_NAME, r.UPDATE_RULE, r.DELETE_RULE"
                + " FROM information_schema.KEY_COLUMN_USAGE k JOIN information_schema.REFERENTIAL_CONSTRAINTS r"
                + " ON r.CONSTRAINT_SCHEMA = k.CONSTRAINT_SCHEMA AND r.CONSTRAINT_NAME = k.CONSTRAINT_NAME AND r.TABLE_NAME = k.TABLE_NAME"
                + " WHERE k.REFERENCED_TABLE_NAME IS NOT NULL AND ((k.TABLE_SCHEMA = " + schema + " AND k.TABLE_NAME = @name)"
                + " OR (k.REFERENCED_TABLE_SCHEMA = " + schema + " AND k.REFERENCED_TABLE_NAME = @name))"
                + " ORDER BY k.TABLE_SCHEMA, k.TABLE_NAME, k.CONSTRAINT_NAME, k.ORDINAL_POSITION",
                cancellation, Keys()).GroupBy(row => Text(row[0]) + "\u0001" + Text(row[1]) + "\u0001" + Text(row[2])))
            {
                object[] first = group.First();
                bool outgoing = Text(first[0]) == table.Catalog && Text(first[1]) == table.Name;
                if (outgoing)
                {
                    var key = new DbConstraint
                    {
                        Catalog = table.Catalog,
                        Name = Text(first[2]),
                        TableName = table.Name,
                        Type = ConstraintType.ForeignKey,
                        ReferencedSchema = Text(first[4]) == table.Catalog ? null : Text(first[4]),
                        ReferencedTable = Text(first[5]),
                        OnUpdate = Action(first[7]),
                        OnDelete = Action(first[8]),
                        Id = table.Id + StringTable.Text382() + Text(first[2])
                    };
                    foreach (object[] row in group)
                    {
                        key.Columns.Add(Text(row[3]));
                        key.ReferencedColumns.Add(Text(row[6]));
                    }
                    table.Constraints.Add(key);
                    foreignKeyNames.Add(key.Name);
                    foreignKeyColumns.Add(string.Join(StringTable.Text384(), key.Columns));
                }
                else
                {
                    var incoming = new ForeignKeyReference
                    {
                        Name = Text(first[2]),
                        ChildSchema = Text(first[0]) == table.Catalog ? null : Text(first[0]),
                        ChildTable = Text(first[1]),
                        OnUpdate = Action(first[7]),
                        OnDelete = Action(first[8])
                    };
                    foreach (object[] row in group)
                    {
                        incoming.ChildColumns.Add(Text(row[3]));
                        incoming.ParentColumns.Add(Text(row[6]));
                    }
                    definition.IncomingForeignKeys.Add(incoming);
                }
            }

            foreach (IGrouping<string, object[]> group in Rows(connection,
                "SELECT INDEX_NAME, NON_UNIQUE, SEQ_IN_INDEX, COLUMN_NAME, INDEX_TYPE, SUB_PART, COLLATION"
                + " FROM information_schema.STATISTICS WHERE TABLE_SCHEMA = " + schema + " AND TABLE_NAME = @name ORDER BY INDEX_NAME, SEQ_IN_INDEX",
                cancellation, Keys()).GroupBy(row => Text(row[0])))
            {
                string name = group.Key;
                List<object[]> parts = group.ToList();
                List<string> columns = parts.Select(row => Text(row[3]) ?? StringTable.Text534()).ToList();
                if (name == StringTable.Text151())
                {
                    var primaryKey = new DbConstraint { Catalog = table.Catalog, Name = name, TableName = table.Name, Type = ConstraintType.PrimaryKey, Id = table.Id + StringTable.Text386() };
                    primaryKey.Columns.AddRange(columns);
                    table.Constraints.Add(primaryKey);
                    continue;
                }
                if (Convert.ToInt32(parts[0][1]) == 0)
                {
                    var unique = new DbConstraint { Catalog = table.Catalog, Name = name, TableName = table.Name, Type = ConstraintType.Unique, Id = table.Id + StringTable.Text387() + name };
                    unique.Columns.AddRange(columns);
                    table.Constraints.Add(unique);
                    continue;
                }
                // The index the server made for a foreign key is part of the key.
                if (foreignKeyNames.Contains(name) || (foreignKeyColumns.Contains(string.Join(StringTable.Text384(), columns))
                    && (name == columns[0] || name.StartsWith(table.Name + StringTable.Text388(), StringComparison.Ordinal))))
                    continue;
                var index = new DbIndex { Catalog = table.Catalog, Name = name, TableName = table.Name, Id = table.Id + StringTable.Text389() + name };
                index.Columns.AddRange(columns);
                index.Properties[StringTable.Text281()] = Text(parts[0][4]);
                string descending = string.Join(",", parts.Where(row => Text(row[6]) == "D").Select(row => Text(row[3])));
                if (descending.Length > 0)
                    index.Properties["descending_columns"] = descending;
                string prefixes = string.Join(",", parts.Where(row => Number(row[5]).HasValue).Select(row => Text(row[3]) + "=" + Number(row[5])));
                if (prefixes.Length > 0)
                    index.Properties["index_prefixes"] = prefixes;
                table.Indexes.Add(index);
            }

            string checks = isMariaDb
                ? "SELECT CONSTRAINT_NAME, CHECK_CLAUSE FROM information_schema.CHECK_CONSTRAINTS"
                  + " WHERE CONSTRAINT_SCHEMA = " + schema + " AND TABLE_NAME = @name ORDER BY CONSTRAINT_NAME"
                : "SELECT cc.CONSTRAINT_NAME, cc.CHECK_CLAUSE FROM information_schema.TABLE_CONSTRAINTS tc"
                  + " JOIN information_schema.CHECK_CONSTRAINTS cc ON cc.CONSTRAINT_SCHEMA = tc.CONSTRAINT_SCHEMA AND cc.CONSTRAINT_NAME = tc.CONSTRAINT_NAME"
                  + " WHERE tc.TABLE_SCHEMA = " + schema + " AND tc.TABLE_NAME = @name AND tc.CONSTRAINT_TYPE = 'CHECK' ORDER BY cc.CONSTRAINT_NAME";
            try
            {
                foreach (object[] row in Rows(connection, checks, cancellation, Keys()))
                {
                    table.Constraints.Add(new DbConstraint
                    {
                        Catalog = table.Catalog,
                        Name = Text(row[0]),
                        TableName = table.Name,
                        Type = ConstraintType.Check,
                        Expression = Text(row[1]),
                        Id = table.Id + StringTable.Text392() + Text(row[0])
                    });
                }
            }
            catch (MySqlException ex)
            {
                // Servers before CHECK constraints (MySQL 5.7) have no such catalog table.
                definition.Notes.Add(StringTable.Text393() + ex.Message);
            }

            foreach (object[] row in Rows(connection,
                "SELECT TRIGGER_NAME, ACTION_TIMING, EVENT_MANIPULATION, ACTION_STATEMENT FROM information_schema.TRIGGERS"
                + " WHERE EVENT_OBJECT_SCHEMA = " + schema + " AND EVENT_OBJECT_TABLE = @name ORDER BY TRIGGER_NAME",
                cancellation, Keys()))
            {
                string timing = (Text(row[1]) ?? StringTable.Text364()).ToUpperInvariant();
                string action = (Text(row[2]) ?? string.Empty).ToUpperInvariant();
                var trigger = new DbTrigger
                {
                    Catalog = table.Catalog,
                    Name = Text(row[0]),
                    ParentName = table.Name,
                    ParentKind = ObjectKind.Table,
                    Timing = timing == StringTable.Text20() ? TriggerTiming.Before : TriggerTiming.After,
                    Id = StringTable.Text399() + Text(row[0]),
                    Definition = StringTable.Text363() + Text(row[0]).Replace("`", "``") + StringTable.Text348() + timing + " " + action
                                 + StringTable.Text365() + table.Name.Replace("`", "``") + StringTable.Text366() + Text(row[3])
                };
                trigger.Events.Add(action);
                table.Triggers.Add(trigger);
            }

            // Views that name the table in their stored text.
            foreach (object[] row in Rows(connection,
                "SELECT TABLE_NAME FROM information_schema.VIEWS WHERE TABLE_SCHEMA = " + schema
                + " AND VIEW_DEFINITION LIKE CONCAT('%`', REPLACE(REPLACE(REPLACE(@name, '\\\\', '\\\\\\\\'), '%', '\\\\%'), '_', '\\\\_'), '`%')"
                + " ORDER BY TABLE_NAME",
                cancellation, Keys()))
            {
                definition.DependentViews.Add(Text(row[0]));
            }

            definition.Notes.Add("MySQL and MariaDB commit each change of structure at once: a failed script keeps the statements before it.");
            return definition;
        }

        // ----- a script tried without keeping it -----

        public static Task<TableCheckResult> CheckAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements,
            int timeoutSeconds, CancellationToken cancellation) =>
            Task.Run(() => Check((MySqlConnection)connection, statements, timeoutSeconds, cancellation));

        private static TableCheckResult Check(MySqlConnection connection, IReadOnlyList<ProviderStatement> statements,
            int timeoutSeconds, CancellationToken cancellation)
        {
            var result = new TableCheckResult { State = TableCheckState.Clean };
            MySqlTransaction transaction = null;
            var scratch = new List<string>();
            int index = -1;
            try
            {
                if (cancellation.IsCancellationRequested)
                    return Indeterminate("The check was cancelled before the database answered.", result);

                transaction = connection.BeginTransaction();
                for (index = 0; index < statements.Count; index++)
                {
                    Match created = CheckTablePattern.Match(statements[index].Text ?? string.Empty);
                    if (created.Success)
                        scratch.Add(created.Groups["ident"].Value.Replace("``", "`"));
                    using (var command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = statements[index].Text;
                        Execute(command, timeoutSeconds, cancellation, c => c.ExecuteNonQuery());
                    }
                }
                index = -1;
            }
            catch (MySqlException ex)
            {
                result.ErrorNumber = ex.Number;
                result.StatementIndex = index;
                Match line = LinePattern.Match(ex.Message ?? string.Empty);
                result.LineNumber = line.Success ? int.Parse(line.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
                if (SetupErrorNumbers.Contains(ex.Number) || connection.State != ConnectionState.Open)
                    return Indeterminate(ex.Message, result);
                result.State = TableCheckState.Violations;
                result.Message = ex.Message;
            }
            catch (OperationCanceledException)
            {
                return Indeterminate("The check was cancelled before the database answered.", result);
            }
            catch (TimeoutException)
            {
                result.StatementIndex = index;
                return Indeterminate("The database did not answer within " + timeoutSeconds + " seconds.", result);
            }
            catch (InvalidOperationException ex)
            {
                return Indeterminate(ex.Message, result);
            }
            finally
            {
                if (transaction != null)
                {
                    try { transaction.Rollback(); } catch (Exception) { }
                    transaction.Dispose();
                }
                foreach (string name in scratch)
                {
                    try
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.CommandText = "DROP TEMPORARY TABLE IF EXISTS " + Quote(name);
                            command.CommandTimeout = 5;
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return result;
        }

        private static TableCheckResult Indeterminate(string message, TableCheckResult result)
        {
            result.State = TableCheckState.Indeterminate;
            result.Message = message;
            return result;
        }

        // ----- a script applied -----

        public static Task<ApplyResult> ApplyAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements,
            ApplyOptions options, IProgress<ApplyProgress> progress, CancellationToken cancellation) =>
            Task.Run(() => Apply((MySqlConnection)connection, statements, options ?? new ApplyOptions(), progress, cancellation));

        /// <summary>
        /// Runs the statements: those marked outside the transaction at the start and at the end run on
        /// their own, the others in one transaction that a dry run rolls back. MySQL commits a change of
        /// structure at once, so only row changes are undone by a rollback.
        /// </summary>
        private static ApplyResult Apply(MySqlConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options,
            IProgress<ApplyProgress> progress, CancellationToken cancellation)
        {
            var result = new ApplyResult();
            int leadEnd = 0;
            while (leadEnd < statements.Count && statements[leadEnd].OutsideTransaction)
                leadEnd++;
            int tailStart = statements.Count;
            while (tailStart > leadEnd && statements[tailStart - 1].OutsideTransaction)
                tailStart--;

            int current = 0;
            bool leadRan = false;
            MySqlTransaction transaction = null;
            try
            {
                for (current = 0; current < leadEnd; current++)
                {
                    Run(connection, null, statements[current], options, progress, current, statements.Count, cancellation, result);
                    leadRan = true;
                }

                transaction = connection.BeginTransaction();
                for (current = leadEnd; current < tailStart; current++)
                    Run(connection, transaction, statements[current], options, progress, current, statements.Count, cancellation, result);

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
                result.AppliedCount = options.RollBack ? 0 : tailStart;

                for (current = tailStart; current < statements.Count; current++)
                    Run(connection, null, statements[current], options, progress, current, statements.Count, cancellation, result);
                if (!options.RollBack)
                    result.AppliedCount = statements.Count;
                result.Success = true;
            }
            catch (Exception ex)
            {
                bool committed = transaction == null && current >= tailStart && !options.RollBack;
                if (transaction != null)
                {
                    try { transaction.Rollback(); } catch (Exception) { }
                    transaction.Dispose();
                    result.RolledBack = true;
                }
                result.Success = false;
                result.FailedIndex = current < statements.Count ? current : -1;
                result.FailedText = current >= 0 && current < statements.Count ? statements[current].Text : null;
                result.AppliedCount = committed ? current : 0;
                Describe(ex, cancellation, options, result);
                for (int remaining = committed ? current : 0; remaining < statements.Count; remaining++)
                    result.Remaining.Add(statements[remaining]);

                // The closing statements undo what the opening ones set (FOREIGN_KEY_CHECKS …).
                if (!committed && leadRan)
                {
                    for (int closing = tailStart; closing < statements.Count; closing++)
                    {
                        try
                        {
                            using (var command = connection.CreateCommand())
                            {
                                command.CommandText = statements[closing].Text;
                                command.CommandTimeout = 30;
                                command.ExecuteNonQuery();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return result;
        }

        private static void Run(MySqlConnection connection, MySqlTransaction transaction, ProviderStatement statement, ApplyOptions options,
            IProgress<ApplyProgress> progress, int index, int count, CancellationToken cancellation, ApplyResult result)
        {
            cancellation.ThrowIfCancellationRequested();
            progress?.Report(new ApplyProgress { Index = index, Count = count, Text = statement.Text });
            using (var command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = statement.Text;
                if (!statement.IsIntegrityCheck)
                {
                    Execute(command, options.CommandTimeoutSeconds, cancellation, c => c.ExecuteNonQuery());
                    return;
                }
                Execute(command, options.CommandTimeoutSeconds, cancellation, c =>
                {
                    using (var reader = c.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Violations.Add(new IntegrityViolation { Text = Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture) });
                    }
                    return 0;
                });
            }
            if (result.Violations.Count > 0)
                throw new InvalidOperationException(result.Violations.Count + " row(s) break a foreign key.");
        }

        private static void Describe(Exception error, CancellationToken cancellation, ApplyOptions options, ApplyResult result)
        {
            if (error is TimeoutException)
            {
                result.TimedOut = true;
                result.ErrorMessage = error.Message;
                return;
            }
            if (cancellation.IsCancellationRequested || error is OperationCanceledException)
            {
                result.Cancelled = true;
                result.ErrorMessage = "The change was cancelled.";
                return;
            }
            if (error is MySqlException mySqlError)
            {
                result.ErrorNumber = mySqlError.Number;
                Match line = LinePattern.Match(mySqlError.Message ?? string.Empty);
                result.ErrorLine = line.Success ? int.Parse(line.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
            }
            result.ErrorMessage = error.Message;
        }

        // ----- row counts -----

        public static Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation) =>
            Task.Run(() => Count((MySqlConnection)connection, "SELECT COUNT(*) FROM " + QualifiedName(table), timeoutSeconds, cancellation));

        public static Task<CountResult> CountNullsAsync(IDbConnection connection, ObjectRef table, string column, int timeoutSeconds, CancellationToken cancellation) =>
            Task.Run(() => Count((MySqlConnection)connection, "SELECT COUNT(*) FROM " + QualifiedName(table) + " WHERE " + Quote(column) + " IS NULL",
                timeoutSeconds, cancellation));

        /// <summary>The catalog's row count (InnoDB's is an estimate); no answer where the catalog keeps none.</summary>
        public static Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation) =>
            Task.Run(() =>
            {
                string database = Database(table);
                CountResult counted = Count((MySqlConnection)connection,
                    "SELECT TABLE_ROWS FROM information_schema.TABLES WHERE TABLE_SCHEMA = COALESCE(@db, DATABASE()) AND TABLE_NAME = @name",
                    timeoutSeconds, cancellation,
                    new MySqlParameter("@db", string.IsNullOrEmpty(database) ? (object)DBNull.Value : database),
                    new MySqlParameter("@name", table.Name));
                return RowEstimate.From(counted, false);
            });

        private static CountResult Count(MySqlConnection connection, string sql, int timeoutSeconds, CancellationToken cancellation,
            params MySqlParameter[] parameters)
        {
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.Parameters.AddRange(parameters);
                    object value = Execute(command, timeoutSeconds, cancellation, c => c.ExecuteScalar());
                    return new CountResult { Count = value == null || value is DBNull ? (long?)null : Convert.ToInt64(value, CultureInfo.InvariantCulture) };
                }
            }
            catch (MySqlException ex)
            {
                return new CountResult { Message = ex.Message };
            }
            catch (TimeoutException)
            {
                return new CountResult { TimedOut = true, Message = "Counting stopped after " + timeoutSeconds + " seconds." };
            }
            catch (OperationCanceledException)
            {
                return new CountResult { Message = "Counting was cancelled." };
            }
        }
    }
}
