/*
 * Builds a DatabaseSnapshot of the connected SQL Server database by running a fixed series of
 * catalog queries through Query and turning their positional rows into model objects. LoadSnapshot
 * first reads server and database facts, then tables, views and routines. It registers each in an
 * id map, which later stages use to attach columns, parameters, source text, indexes, keys and
 * triggers to their owners. LoadKeysAndIndexes and LoadSequencesSynonymsAndTypes carry out two of
 * those stages. A SchemaProgressTracker over LoadSteps reports progress by step index, so the
 * order of Begin and Report calls must follow that array.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.Providers.SqlServer
{
    public sealed partial class SqlServerSchemaReader
    {
        /// <summary>
        /// There are eight stages, addressed by index 0 to 7 in LoadSnapshot's Begin and Report
        /// calls. Reordering or inserting entries changes which stage each call marks. The second
        /// argument is a per-step number handed to SchemaStep.
        /// </summary>
        private static readonly SchemaStep[] LoadSteps =
        {
            new SchemaStep(StringTable.CachedString401(), 1),
            new SchemaStep(StringTable.CachedString402(), 2),
            new SchemaStep(StringTable.CachedString403(), 1),
            new SchemaStep(StringTable.CachedString404(), 4),
            new SchemaStep(StringTable.CachedString405(), 4),
            new SchemaStep(StringTable.CachedString406(), 2),
            new SchemaStep(StringTable.CachedString407(), 1),
            new SchemaStep(StringTable.CachedString408(), 1)
        };



        /// <summary>Snapshots the current database: catalog, schemas, tables, views, routines, columns, keys/indexes, parameters, sources, triggers, sequences, synonyms and user types.</summary>
        private static DatabaseSnapshot LoadSnapshot(IDbConnection connection, IProgress<SchemaProgress> progress, CancellationToken cancellation)
        {
            SchemaProgressTracker tracker = new SchemaProgressTracker(LoadSteps, progress);
            // LoadedUtc is taken before any query runs, so it marks the start of the load rather
            // than its end.
            DatabaseSnapshot snapshot = new DatabaseSnapshot { LoadedUtc = DateTime.UtcNow };
            // Stage 0 covers server version, compatibility level, catalog and schemas.
            tracker.Begin(0);

            // Only the first cell of the first row is read. An empty result throws
            // ArgumentOutOfRangeException out of LoadSnapshot and ends the whole load.
            snapshot.ServerVersion = StringTable.CachedString346() + Convert.ToString(Query(connection, StringTable.CachedString347(), cancellation)![0][0]);
            // Compatibility level is informational; a failed read leaves it unset
            try
            {
                List<object[]> compatibilityRows = Query(connection, StringTable.CachedString348(), cancellation);
                // Null and DBNull both leave the level unset. The catch filter lets
                // OperationCanceledException through, so a cancelled read still stops the load
                // while any other failure is dropped.
                if (compatibilityRows.Count > 0 && compatibilityRows![0][0] != null && compatibilityRows![0][0] != DBNull.Value)
                {
                    snapshot.CompatibilityLevel = Convert.ToInt32(compatibilityRows![0][0]);
                }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
            }

            // The database name becomes the Catalog of every object built below.
            string databaseName = Convert.ToString(Query(connection, StringTable.CachedString349(), cancellation)![0][0])!;
            snapshot.Catalogs.Add(new DbCatalog { Name = databaseName, Id = StringTable.CachedString350() + databaseName });
            foreach (object[] schemaRow in Query(connection, StringTable.CachedString351(), cancellation))
            {
                // The first cell of each schema row gives both the name and the id suffix.
                snapshot.Schemas.Add(new DbSchema { Catalog = databaseName, Name = Convert.ToString(schemaRow[0])!, Id = StringTable.CachedString352() + Convert.ToString(schemaRow[0]) });
            }

            // Report(step, 1.0) marks a stage as fully done; stage 1 is reported only after the
            // tables loop.
            tracker.Report(0, 1.0);

            // Maps catalog object ids of tables, views and routines to their models. Every later
            // stage resolves owners through this map, so objects missing from it get nothing
            // attached.
            Dictionary<int, DbObject> objectsById = new Dictionary<int, DbObject>();
            Dictionary<int, long> rowCountById = new Dictionary<int, long>();
            foreach (object[] rowCount in Query(connection, StringTable.CachedString353(), cancellation))
            {
                // Rows with a DBNull count are left out, so those tables end up with a null
                // RowCountEstimate. A repeated id keeps the last count read.
                if (!(rowCount[1] is DBNull))
                {
                    rowCountById[Convert.ToInt32(rowCount[0])] = Convert.ToInt64(rowCount[1]);
                }
            }

            foreach (object[] tableRow in Query(connection, StringTable.CachedString354(), cancellation))
            {
                long rowCount;
                DbTable table = new DbTable
                {
                    Catalog = databaseName,
                    Schema = Convert.ToString(tableRow[1])!,
                    Name = Convert.ToString(tableRow[2])!,
                    RowCountEstimate = rowCountById.TryGetValue(Convert.ToInt32(tableRow[0]), out rowCount) ? rowCount : null,
                };
                // The table id is a fixed prefix followed by schema, a separator and name.
                table.Id = StringTable.CachedString355() + table.Schema + StringTable.CachedString5() + table.Name;
                snapshot.Tables.Add(table);
                // Registering by catalog id lets columns, indexes, keys and triggers find this
                // table later; the same map also holds views and routines.
                objectsById[Convert.ToInt32(tableRow[0])] = table;
            }

            tracker.Report(1, 1.0);
            foreach (object[] viewRow in Query(connection, StringTable.CachedString356(), cancellation))
            {
                DbView view = new DbView { Catalog = databaseName, Schema = Convert.ToString(viewRow[1])!, Name = Convert.ToString(viewRow[2])! };
                view.Id = StringTable.CachedString357() + view.Schema + StringTable.CachedString5() + view.Name;
                snapshot.Views.Add(view);
                objectsById[Convert.ToInt32(viewRow[0])] = view;
            }

            tracker.Report(2, 1.0);
            foreach (object[] routineRow in Query(connection, StringTable.CachedString358(), cancellation))
            {
                string typeCode = Convert.ToString(routineRow[3])!.Trim();
                // The trimmed type code chooses the kind. Two codes map to Procedure and two to
                // SqlFunction, and every other code becomes TableFunction.
                ObjectKind kind = (typeCode == StringTable.CachedString359() || typeCode == StringTable.CachedString360()) ? ObjectKind.Procedure : (typeCode == StringTable.CachedString361() || typeCode == StringTable.CachedString362()) ? ObjectKind.SqlFunction : ObjectKind.TableFunction;
                DbRoutine routine = new DbRoutine(kind) { Catalog = databaseName, Schema = Convert.ToString(routineRow[1])!, Name = Convert.ToString(routineRow[2])! };
                // The id starts with the lowercased enum name, so a Procedure gets an id beginning
                // with procedure, then a separator, schema, separator and name.
                routine.Id = kind.ToString().ToLowerInvariant() + StringTable.CachedString363() + routine.Schema + StringTable.CachedString5() + routine.Name;
                // Two codes also set one property under the same key with different values; all
                // other codes add no property.
                if (typeCode == StringTable.CachedString95())
                {
                    routine.Properties[StringTable.CachedString364()] = StringTable.CachedString365();
                }
                else if (typeCode == StringTable.CachedString366())
                {
                    routine.Properties[StringTable.CachedString364()] = StringTable.CachedString367();
                }

                snapshot.Routines.Add(routine);
                objectsById[Convert.ToInt32(routineRow[0])] = routine;
            }

            Dictionary<long, string> defaultByCell = new Dictionary<long, string>();
            foreach (object[] defaultRow in Query(connection, StringTable.CachedString368(), cancellation))
            {
                // The owner id goes in the high 32 bits and cell 1 in the low 32, matching
                // LookupDefault. A repeated key keeps the last value, and a non-string cell stores
                // null.
                defaultByCell[((long)Convert.ToInt32(defaultRow[0]) << 32) | (uint)Convert.ToInt32(defaultRow[1])] = (defaultRow[2] as string)!;
            }

            // Columns in owner order, then by ordinal
            List<object[]> columnRows = Query(connection, StringTable.CachedString369(), cancellation);
            // Sorts by owner id, then by ordinal, so each owner's columns are added in ordinal
            // order whatever order the query returned. For example, rows (7,2), (3,1) and (7,1)
            // become (3,1), (7,1) and (7,2).
            columnRows.Sort((a, b) => Convert.ToInt32(a[0]).CompareTo(Convert.ToInt32(b[0])) == 0 ? Convert.ToInt32(a[1]).CompareTo(Convert.ToInt32(b[1])) : Convert.ToInt32(a[0]).CompareTo(Convert.ToInt32(b[0])));
            foreach (object[] columnRow in columnRows)
            {
                // Columns whose owner was not registered above are dropped.
                if (!objectsById.TryGetValue(Convert.ToInt32(columnRow[0]), out DbObject owner))
                {
                    continue;
                }

                string rawType = Convert.ToString(columnRow[3])!;
                int maxLengthBytes = Convert.ToInt32(columnRow[4]);
                int precision = Convert.ToInt32(columnRow[5]);
                // Precision and scale are kept only when the mapper classes the raw type as
                // Decimal, and are null otherwise. Length comes from the mapper and the byte
                // length. The default is looked up by owner id and the row's ordinal cell.
                int scale = Convert.ToInt32(columnRow[6]);
                // A column carries its owner's schema and name
                DbColumn column = new DbColumn
                {
                    Catalog = databaseName,
                    Schema = owner.Schema,
                    Name = Convert.ToString(columnRow[2])!,
                    ParentName = owner.Name,
                    ParentKind = owner.Kind,
                    Ordinal = Convert.ToInt32(columnRow[1]),
                    NativeType = SqlServerTypeMapper.Native(rawType, maxLengthBytes, precision, scale),
                    TypeCategory = SqlServerTypeMapper.Category(rawType),
                    Length = SqlServerTypeMapper.Length(rawType, maxLengthBytes),
                    Precision = SqlServerTypeMapper.Category(rawType) == TypeCategory.Decimal ? precision : null,
                    Scale = SqlServerTypeMapper.Category(rawType) == TypeCategory.Decimal ? scale : null,
                    IsNullable = Convert.ToBoolean(columnRow[7]),
                    IsIdentity = Convert.ToBoolean(columnRow[8]),
                    IsComputed = Convert.ToBoolean(columnRow[9]),
                    DefaultValue = LookupDefault(defaultByCell, Convert.ToInt32(columnRow[0]), Convert.ToInt32(columnRow[1])),
                };
                // Column ids extend the owner's id with a separator and the column name.
                column.Id = owner.Id + StringTable.CachedString370() + column.Name;
                // Table and view columns go to Columns; routine columns go to ResultColumns.
                if (owner is DbTable table)
                {
                    table.Columns.Add(column);
                }
                else if (owner is DbView view)
                {
                    view.Columns.Add(column);
                }
                else if (owner is DbRoutine routine)
                {
                    routine.ResultColumns.Add(column);
                }
            }

            tracker.Report(3, 1.0);
            // This must run after the columns loop, because primary-key marking searches the
            // table's loaded columns.
            LoadKeysAndIndexes(connection, snapshot, objectsById, databaseName, cancellation);
            // Stage 5 that follows covers parameters and module sources.
            tracker.Report(4, 1.0);
            foreach (object[] parameterRow in Query(connection, StringTable.CachedString371(), cancellation))
            {
                // Rows whose owner is missing or is not a routine are skipped.
                if (!objectsById.TryGetValue(Convert.ToInt32(parameterRow[0]), out DbObject owner) || !(owner is DbRoutine routine))
                {
                    continue;
                }

                // A parameter id of 0 is treated as the return value: it gets no name and the
                // ReturnValue direction. Any other id takes Out or In from cell 7. Position keeps
                // the raw id.
                int parameterId = Convert.ToInt32(parameterRow[1]);
                string rawType = Convert.ToString(parameterRow[3])!;
                DbParameter parameter = new DbParameter
                {
                    Catalog = databaseName,
                    Schema = routine.Schema,
                    Name = parameterId == 0 ? null : Convert.ToString(parameterRow[2])!,
                    RoutineName = routine.Name,
                    Position = parameterId,
                    Direction = parameterId == 0 ? ParameterMode.ReturnValue : (Convert.ToBoolean(parameterRow[7]) ? ParameterMode.Out : ParameterMode.In),
                    NativeType = SqlServerTypeMapper.Native(rawType, Convert.ToInt32(parameterRow[4]), Convert.ToInt32(parameterRow[5]), Convert.ToInt32(parameterRow[6])),
                    TypeCategory = SqlServerTypeMapper.Category(rawType),
                    Length = SqlServerTypeMapper.Length(rawType, Convert.ToInt32(parameterRow[4])),
                    Id = routine.Id + StringTable.CachedString372() + parameterId,
                };
                // Cells 9 and 8 each add a property with the same value when true; false flags add
                // nothing.
                if (Convert.ToBoolean(parameterRow[9]))
                {
                    parameter.Properties[StringTable.CachedString373()] = StringTable.CachedString374();
                }

                if (Convert.ToBoolean(parameterRow[8]))
                {
                    parameter.Properties[StringTable.CachedString375()] = StringTable.CachedString374();
                }

                routine.Parameters.Add(parameter);
            }

            foreach (object[] sourceRow in Query(connection, StringTable.CachedString376(), cancellation))
            {
                // Sources of unregistered objects are ignored.
                if (!objectsById.TryGetValue(Convert.ToInt32(sourceRow[0]), out DbObject owner))
                {
                    continue;
                }

                string source = (sourceRow[1] as string)!;
                // Only views and routines receive a Definition; source rows for other owners, such
                // as tables, are dropped, and a non-string cell sets null.
                if (owner is DbView view)
                {
                    view.Definition = source;
                }
                else if (owner is DbRoutine routine)
                {
                    routine.Definition = source;
                }
            }

            tracker.Report(5, 1.0);

            // Event names are grouped by trigger id in query row order. A trigger with no event
            // rows gets no events.
            Dictionary<int, List<string>> eventsByTrigger = Query(connection, StringTable.CachedString377(), cancellation).GroupBy(row => Convert.ToInt32(row[0])).ToDictionary(group => group.Key, group => group.Select(row => Convert.ToString(row[1])!).ToList());
            // ToDictionary throws on a repeated trigger id, which ends the load.
            Dictionary<int, string> triggerDefinitionById = Query(connection, StringTable.CachedString378(), cancellation).ToDictionary(row => Convert.ToInt32(row[0]), row => (row[1] as string)!);

            // Object triggers, attached to their table or view
            foreach (object[] triggerRow in Query(connection, StringTable.CachedString379(), cancellation))
            {
                // Cell 0 is the trigger's own id, the key into both lookups above. Cell 3 is the
                // id of the object it is attached to.
                int triggerId = Convert.ToInt32(triggerRow[0]);
                DbObject attached;
                // A failed lookup leaves attached null. The trigger then has no ParentName,
                // ParentKind falls back to Table, and it is added to the snapshot list but to no
                // owner.
                objectsById.TryGetValue(Convert.ToInt32(triggerRow[3]), out attached);
                // A true cell 4 gives InsteadOf timing and false gives After; cell 5 is the
                // disabled flag.
                DbTrigger trigger = new DbTrigger
                {
                    Catalog = databaseName,
                    Schema = Convert.ToString(triggerRow[1])!,
                    Name = Convert.ToString(triggerRow[2])!,
                    ParentName = attached != null ? attached.Name : null,
                    ParentKind = (attached is DbView) ? ObjectKind.View : ObjectKind.Table,
                    Timing = Convert.ToBoolean(triggerRow[4]) ? TriggerTiming.InsteadOf : TriggerTiming.After,
                    IsDisabled = Convert.ToBoolean(triggerRow[5]),
                };
                // Object trigger ids use a prefix plus schema and name, which differs from the
                // prefix used for database triggers below.
                trigger.Id = StringTable.CachedString380() + trigger.Schema + StringTable.CachedString5() + trigger.Name;
                List<string> eventNames;
                if (eventsByTrigger.TryGetValue(triggerId, out eventNames))
                {
                    trigger.Events.AddRange(eventNames);
                }

                string source;
                if (triggerDefinitionById.TryGetValue(triggerId, out source))
                {
                    trigger.Definition = source;
                }

                // Every object trigger goes into the snapshot list; only those attached to a
                // resolved table or view are also added to that owner.
                snapshot.Triggers.Add(trigger);
                if (attached is DbTable parentTable)
                {
                    parentTable.Triggers.Add(trigger);
                }
                else if (attached is DbView parentView)
                {
                    parentView.Triggers.Add(trigger);
                }
            }

            // Database triggers: no schema and no parent object
            foreach (object[] databaseTriggerRow in Query(connection, StringTable.CachedString381(), cancellation))
            {
                int triggerId = Convert.ToInt32(databaseTriggerRow[0]);
                // Database triggers get After timing, a Catalog parent kind and no schema. The
                // empty schema is what GetDefinitionAsync tests to look them up by name alone.
                DbTrigger trigger = new DbTrigger
                {
                    Catalog = databaseName,
                    Name = Convert.ToString(databaseTriggerRow[1])!,
                    ParentKind = ObjectKind.Catalog,
                    ParentName = null,
                    Timing = TriggerTiming.After,
                    IsDisabled = Convert.ToBoolean(databaseTriggerRow[2]),
                };
                // The id has no schema part, only a prefix and the name.
                trigger.Id = StringTable.CachedString382() + trigger.Name;
                List<string> eventNames;
                if (eventsByTrigger.TryGetValue(triggerId, out eventNames))
                {
                    trigger.Events.AddRange(eventNames);
                }

                string source;
                if (triggerDefinitionById.TryGetValue(triggerId, out source))
                {
                    trigger.Definition = source;
                }

                snapshot.Triggers.Add(trigger);
            }

            tracker.Report(6, 1.0);
            // Stage 7 is begun explicitly before the last loader, and Complete closes tracking
            // once it returns.
            tracker.Begin(7);
            LoadSequencesSynonymsAndTypes(connection, snapshot, databaseName, cancellation);
            tracker.Complete();
            return snapshot;
        }

        /// <summary>Loads sequences, synonyms and user-defined types (alias and table types) into <paramref name="snapshot" />.</summary>
        private static void LoadSequencesSynonymsAndTypes(IDbConnection connection, DatabaseSnapshot snapshot, string databaseName, CancellationToken cancellation)
        {
            // Columns are positional: schema and name, then the data type, start, increment,
            // minimum and maximum, all kept as text, then the cycle flag. The cache size stays
            // null when its cell is null or DBNull.
            foreach (object[] row in Query(connection, StringTable.CachedString383(), cancellation))
            {
                DbSequence sequence = new DbSequence
                {
                    Catalog = databaseName,
                    Schema = Convert.ToString(row[0])!,
                    Name = Convert.ToString(row[1])!,
                    DataType = Convert.ToString(row[2])!,
                    StartValue = Convert.ToString(row[3])!,
                    Increment = Convert.ToString(row[4])!,
                    MinValue = Convert.ToString(row[5])!,
                    MaxValue = Convert.ToString(row[6])!,
                    IsCycle = Convert.ToBoolean(row[7]),
                    CacheSize = row[8] == null || row[8] is DBNull ? null : Convert.ToString(row[8]),
                };

                sequence.Id = StringTable.CachedString384() + sequence.Schema + StringTable.CachedString5() + sequence.Name;
                snapshot.Sequences.Add(sequence);
            }

            foreach (object[] row in Query(connection, StringTable.CachedString385(), cancellation))
            {
                DbSynonym synonym = new DbSynonym { Catalog = databaseName, Schema = Convert.ToString(row[0])!, Name = Convert.ToString(row[1])! };
                // Parts are assigned from the right: the last part is the name, then schema, then
                // catalog. With four or more parts the server is the first part.
                // [srv].[db].[dbo].[t] gives server srv, catalog db, schema dbo and target t; a
                // bare t sets only TargetName.
                List<string> parts = SplitQualifiedName(row[2] as string);
                if (parts.Count > 0)
                {
                    synonym.TargetName = parts[parts.Count - 1];
                }

                if (parts.Count > 1)
                {
                    synonym.TargetSchema = parts[parts.Count - 2];
                }

                if (parts.Count > 2)
                {
                    synonym.TargetCatalog = parts[parts.Count - 3];
                }

                if (parts.Count > 3)
                {
                    synonym.TargetServer = parts[0];
                }

                synonym.Id = StringTable.CachedString386() + synonym.Schema + StringTable.CachedString5() + synonym.Name;
                snapshot.Synonyms.Add(synonym);
            }

            // Table-type columns are grouped by type id, with rows kept in query order.
            Dictionary<int, List<object[]>> componentsByType = Query(connection, StringTable.CachedString387(), cancellation).GroupBy(row => Convert.ToInt32(row[0])).ToDictionary(group => group.Key, group => group.ToList());
            foreach (object[] row in Query(connection, StringTable.CachedString388(), cancellation))
            {
                DbUserType userType = new DbUserType { Catalog = databaseName, Schema = Convert.ToString(row[1])!, Name = Convert.ToString(row[2])! };
                userType.IsNullable = Convert.ToBoolean(row[7]);
                userType.Id = StringTable.CachedString389() + userType.Schema + StringTable.CachedString5() + userType.Name;
                // A true cell 8 makes a table type built from the grouped columns. A table type
                // with no column rows gets no members.
                if (Convert.ToBoolean(row[8]))
                {
                    userType.TypeKind = UserTypeKind.TableType;
                    List<object[]> columns;
                    if (componentsByType.TryGetValue(Convert.ToInt32(row[0]), out columns))
                    {
                        foreach (object[] column in columns)
                        {
                            // Each member is the unquoted column name, a separator, the mapped
                            // type and one of two nullability fragments. BuildObjectDefinition
                            // quotes the name when it rebuilds the same type.
                            userType.Members.Add(Convert.ToString(column[1])! + StringTable.CachedString309() + SqlServerTypeMapper.Native(Convert.ToString(column[2])!, Convert.ToInt32(column[3]), Convert.ToInt32(column[4]), Convert.ToInt32(column[5])) + (Convert.ToBoolean(column[6]) ? StringTable.CachedString340() : StringTable.CachedString339()));
                        }
                    }
                }
                else
                {
                    userType.TypeKind = UserTypeKind.Alias;
                    // An alias type whose base-type cell is null or DBNull keeps BaseType null.
                    userType.BaseType = row[3] == null || row[3] is DBNull ? null : SqlServerTypeMapper.Native(Convert.ToString(row[3])!, Convert.ToInt32(row[4]), Convert.ToInt32(row[5]), Convert.ToInt32(row[6]));
                }

                snapshot.UserTypes.Add(userType);
            }
        }

        // ── Helpers ─────────────────────────────────────────────────────────────────────────────────────

        /// <summary>Splits a multi-part object name into its "."-separated parts, honoring "[...]" quoting.</summary>
        internal static List<string> SplitQualifiedName(string? objectName)
        {
            List<string> parts = new List<string>();
            // Null or empty input gives an empty list rather than a single empty part.
            if (string.IsNullOrEmpty(objectName))
            {
                return parts;
            }

            StringBuilder buffer = new StringBuilder();
            bool bracketed = false;
            for (int i = 0; i < objectName!.Length; i++)
            {
                char c = objectName[i];
                // Inside brackets a dot is ordinary text. A doubled ]] adds one ] and skips the
                // second, while a single ] ends the quoted span. So [a.b].c gives a.b and c.
                if (bracketed)
                {
                    if (c == ']')
                    {
                        if (i + 1 < objectName!.Length && objectName[i + 1] == ']')
                        {
                            buffer.Append(']');
                            i++;
                        }
                        else
                        {
                            bracketed = false;
                        }
                    }
                    else
                    {
                        buffer.Append(c);
                    }
                }
                else if (c == '[')
                {
                    // The opening [ itself is not copied into the part.
                    bracketed = true;
                }
                else if (c == '.')
                {
                    // Outside brackets each dot ends a part, so a..b yields a, an empty part and
                    // b.
                    parts.Add(buffer.ToString());
                    buffer.Clear();
                }
                else
                {
                    buffer.Append(c);
                }
            }

            // The last part is added after the loop, so a.b gives two parts and a trailing dot
            // gives a final empty part.
            parts.Add(buffer.ToString());
            return parts;
        }

        /// <summary>Loads table/view indexes, primary/unique key constraints, foreign keys and check constraints.</summary>
        private static void LoadKeysAndIndexes(IDbConnection connection, DatabaseSnapshot snapshot, Dictionary<int, DbObject> objectsById, string databaseName, CancellationToken cancellation)
        {
            // Index columns are grouped by the (object id, index id) pair. Within a group, cell 2
            // flags included columns and cell 3 holds the column name.
            Dictionary<Tuple<int, int>, List<object[]>> indexColumnsByIndex = Query(connection, StringTable.CachedString390(), cancellation).GroupBy(row => Tuple.Create(Convert.ToInt32(row[0]), Convert.ToInt32(row[1]))).ToDictionary(group => group.Key, group => group.ToList());
            foreach (object[] indexRow in Query(connection, StringTable.CachedString391(), cancellation))
            {
                DbObject owner;
                // Indexes on objects not in the map are skipped.
                if (!objectsById.TryGetValue(Convert.ToInt32(indexRow[0]), out owner))
                {
                    continue;
                }

                Tuple<int, int> key = Tuple.Create(Convert.ToInt32(indexRow[0]), Convert.ToInt32(indexRow[1]));
                List<object[]> cols;
                // An index with no column rows gets empty key and included lists.
                if (!indexColumnsByIndex.TryGetValue(key, out cols))
                {
                    cols = new List<object[]>();
                }

                // Key columns are those whose included flag is false, kept in query row order.
                List<string> keyColumns = cols.Where(row => !Convert.ToBoolean(row[2])).Select(row => Convert.ToString(row[3])!).ToList();
                bool isPrimaryKey = Convert.ToBoolean(indexRow[4]);
                bool constraintBacked = Convert.ToBoolean(indexRow[5]);
                string indexName = (indexRow[2] as string)!;

                // On a table, a primary key or constraint-backed index becomes a constraint
                // instead of an index. Every other index, including any on a view, becomes a
                // DbIndex.
                if (owner is DbTable table && (isPrimaryKey || constraintBacked))
                {
                    DbConstraint keyConstraint = new DbConstraint { Catalog = databaseName, Schema = table.Schema, Name = indexName, TableName = table.Name, Type = isPrimaryKey ? ConstraintType.PrimaryKey : ConstraintType.Unique, Id = table.Id + (isPrimaryKey ? StringTable.CachedString393() : StringTable.CachedString392()) + indexName };
                    keyConstraint.Columns.AddRange(keyColumns);
                    table.Constraints.Add(keyConstraint);
                    // The Where predicate tests only isPrimaryKey, so this loop runs for primary
                    // keys alone. Matching is case-insensitive, and key names with no loaded
                    // column are passed over.
                    foreach (string columnName in keyColumns.Where(columnName => isPrimaryKey))
                    {
                        DbColumn target = table.Columns.FirstOrDefault(c => String.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase));
                        if (target != null)
                        {
                            target.IsPrimaryKey = true;
                        }
                    }
                }
                else
                {
                    // IsPrimaryKey is set false on every index built here. Filter is kept only
                    // when cell 7 is true, and cell 6 is stored as text in a property.
                    DbIndex index = new DbIndex
                    {
                        Catalog = databaseName,
                        Schema = owner.Schema,
                        Name = indexName,
                        TableName = owner.Name,
                        IsUnique = Convert.ToBoolean(indexRow[3]),
                        IsPrimaryKey = false,
                        Filter = Convert.ToBoolean(indexRow[7]) ? indexRow[8] as string : null,
                        Id = owner.Id + StringTable.CachedString394() + indexName,
                    };
                    index.Columns.AddRange(keyColumns);
                    // Included columns are the rows whose cell 2 is true, listed after the key
                    // columns.
                    index.IncludedColumns.AddRange(cols.Where(row => Convert.ToBoolean(row[2])).Select(row => Convert.ToString(row[3])!));
                    index.Properties[StringTable.CachedString395()] = Convert.ToString(indexRow[6]);
                    if (owner is DbTable owningTable)
                    {
                        owningTable.Indexes.Add(index);
                    }
                    else if (owner is DbView owningView)
                    {
                        owningView.Indexes.Add(index);
                    }
                }
            }

            // Foreign key column pairs are grouped by constraint id. Each row adds one local and
            // one referenced column, so the two lists stay aligned in query order.
            Dictionary<int, List<object[]>> foreignKeyColumnsByConstraint = Query(connection, StringTable.CachedString396(), cancellation).GroupBy(row => Convert.ToInt32(row[0])).ToDictionary(group => group.Key, group => group.ToList());
            foreach (object[] foreignKeyRow in Query(connection, StringTable.CachedString397(), cancellation))
            {
                DbObject owner;
                // Only foreign keys on registered tables are kept.
                if (!objectsById.TryGetValue(Convert.ToInt32(foreignKeyRow[2]), out owner) || !(owner is DbTable table))
                {
                    continue;
                }

                DbObject referenced;
                // If the referenced object is not resolved, ReferencedSchema and ReferencedTable
                // stay null, but the constraint is still recorded.
                objectsById.TryGetValue(Convert.ToInt32(foreignKeyRow[3]), out referenced);
                DbConstraint foreignKey = new DbConstraint
                {
                    Catalog = databaseName,
                    Schema = table.Schema,
                    Name = Convert.ToString(foreignKeyRow[1])!,
                    TableName = table.Name,
                    Type = ConstraintType.ForeignKey,
                    ReferencedSchema = referenced != null ? referenced.Schema : null,
                    ReferencedTable = referenced != null ? referenced.Name : null,
                    OnDelete = ToReferentialAction(Convert.ToInt32(foreignKeyRow[4])),
                    OnUpdate = ToReferentialAction(Convert.ToInt32(foreignKeyRow[5])),
                    Id = table.Id + StringTable.CachedString398() + Convert.ToString(foreignKeyRow[1]),
                };
                List<object[]> foreignKeyColumns;
                if (foreignKeyColumnsByConstraint.TryGetValue(Convert.ToInt32(foreignKeyRow[0]), out foreignKeyColumns))
                {
                    foreach (object[] foreignKeyColumn in foreignKeyColumns)
                    {
                        foreignKey.Columns.Add(Convert.ToString(foreignKeyColumn[1])!);
                        foreignKey.ReferencedColumns.Add(Convert.ToString(foreignKeyColumn[2])!);
                    }
                }

                table.Constraints.Add(foreignKey);
            }

            foreach (object[] checkRow in Query(connection, StringTable.CachedString399(), cancellation))
            {
                DbObject owner;
                // Checks are kept only for registered tables. A non-string expression cell gives a
                // null Expression.
                if (!objectsById.TryGetValue(Convert.ToInt32(checkRow[1]), out owner) || !(owner is DbTable table))
                {
                    continue;
                }

                DbConstraint check = new DbConstraint { Catalog = databaseName, Schema = table.Schema, Name = Convert.ToString(checkRow[0])!, TableName = table.Name, Type = ConstraintType.Check, Expression = checkRow[2] as string, Id = table.Id + StringTable.CachedString400() + Convert.ToString(checkRow[0]) };
                table.Constraints.Add(check);
            }
        }

        /// <summary>
        /// Codes 1, 2 and 3 map to Cascade, SetNull and SetDefault; 0 and every other value give
        /// NoAction.
        /// </summary>
        private static ReferentialAction ToReferentialAction(int actionCode)
        {
            switch (actionCode)
            {
                case 1: return ReferentialAction.Cascade;
                case 2: return ReferentialAction.SetNull;
                case 3: return ReferentialAction.SetDefault;
                default: return ReferentialAction.NoAction;
            }
        }

        /// <summary>Bracket-quotes a single identifier.</summary>
        private static string QuoteIdentifier(string identifier)
        {
            // Wraps the identifier between a prefix and a suffix from the string table. Each
            // occurrence of the suffix string inside the identifier is first replaced by another
            // string-table value.
            return StringTable.CachedString1() + identifier.Replace(StringTable.CachedString2(), StringTable.CachedString3()) + StringTable.CachedString2();
        }

        /// <summary>Runs one read-only query synchronously and returns all rows. Cancellation cancels the in-flight command from a registration callback.</summary>
        private static List<object[]> Query(IDbConnection connection, string sql, CancellationToken cancellation)
        {
            // A token that is already cancelled throws before any command is created.
            cancellation.ThrowIfCancellationRequested();
            List<object[]> rows = new List<object[]>();
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                // Each command may run for up to 120 seconds before it times out.
                command.CommandTimeout = 120;
                // The callback cancels the running command, and any exception from Cancel is
                // swallowed inside the callback. Disposing the registration after the reader
                // finishes keeps later cancellation away from this command.
                using (CancellationTokenRegistration registration = cancellation.Register(() =>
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
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A fresh array is made per row because GetValues fills the array it
                            // is given; DBNull cells stay DBNull.
                            object[] row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                    }
                }
            }

            // An empty result set gives an empty list, never null.
            return rows;
        }
    }
}
