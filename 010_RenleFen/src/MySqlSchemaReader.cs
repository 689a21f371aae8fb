/*
 * Reads a MySQL or MariaDB schema into a DatabaseSnapshot and rebuilds the definition text of
 * single objects. ReadAsync runs ReadSnapshot on a pool thread, which issues a fixed series of
 * statements through Query: server and catalog, tables, views, columns, foreign keys, indexes,
 * check constraints, routines and parameters, triggers, then sequences for MariaDB alone,
 * reporting progress by StepList index. Tables and views share one name-keyed dictionary so later
 * rows can attach columns, constraints, indexes and triggers to their owner, and rows naming no
 * known owner are dropped. GetDefinitionAsync asks the server for stored text and falls back to
 * the Build*Definition methods when that gives nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Errors;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Localization;
using MySqlConnector;

namespace TalnoTo.Providers.MySql
{
  public sealed class MySqlSchemaReader : ISchemaReader
  {
    /// <summary>
    /// ReadSnapshot calls Begin and Report with positions 0 to 7 of this array, so reordering,
    /// adding or removing entries shifts which label each phase reports under.
    /// </summary>
    private static readonly SchemaStep[] StepList =
    {
      new SchemaStep(StringTable.Text233(), 1),
      new SchemaStep(StringTable.Text409(), 2),
      new SchemaStep(StringTable.Text410(), 1),
      new SchemaStep(StringTable.Text411(), 4),
      new SchemaStep(StringTable.Text412(), 4),
      new SchemaStep(StringTable.Text413(), 3),
      new SchemaStep(StringTable.Text414(), 1),
      new SchemaStep(StringTable.Text415(), 1)
    };

    /// <summary>
    /// Selects the MariaDB-only paths: the server version prefix, the check-constraint statement,
    /// sequence reading, and whether sequence definitions are served at all.
    /// </summary>
    private readonly ConnectionType connectionType;

    public MySqlSchemaReader(ConnectionType type)
    {
      connectionType = type;
    }

    public IReadOnlyList<SchemaStep> Steps => StepList;

    public Task<DatabaseSnapshot> ReadAsync(IDbConnection connection, IProgress<SchemaProgress> progress, CancellationToken cancellation)
    {
      // The token goes to Task.Run as well, so a token already cancelled yields a cancelled task
      // without running; once running, cancellation surfaces from Query before each statement or
      // through command cancellation.
      return Task.Run(() => ReadSnapshot(connection, progress, cancellation), cancellation);
    }

    public Task<string> GetDefinitionAsync(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
    {
      return Task.Run(() =>
      {
        // The keyword goes into the statement text and also decides later whether an empty result
        // may fall back to a rebuilt definition; column is the index in the first result row that
        // holds the definition text.
        string keyword;
        int column;
        switch (target.Kind) {
          case ObjectKind.View:
            keyword = StringTable.Text535();
            column = 1;
            break;
          case ObjectKind.Function:
            keyword = StringTable.Text152();
            column = 2;
            break;
          case ObjectKind.Procedure:
            keyword = StringTable.Text345();
            column = 2;
            break;
          case ObjectKind.Trigger:
            keyword = StringTable.Text203();
            column = 2;
            break;
          case ObjectKind.Table:
            keyword = StringTable.Text195();
            column = 1;
            break;
          case ObjectKind.Sequence:
            // Any connection type but MariaDB returns null for a sequence without sending a query,
            // and kinds not listed below return null the same way.
            if (connectionType != ConnectionType.MariaDb) {
              return null;
            }

            keyword = StringTable.Text536();
            column = 1;
            break;
          default:
            return null;
        }

        try {
          // Every Text1 occurrence inside the name is replaced by Text2 before Text1 closes the
          // name, so the name is not read as ending early.
          List<object[]> rows = Query(connection, StringTable.Text537() + keyword + StringTable.Text350() + target.Name.Replace(StringTable.Text1(), StringTable.Text2()) + StringTable.Text1(), cancellation);
          // An empty result leaves definition null; a null or DBNull cell also becomes null
          // through AsString.
          string definition = rows.Count == 0 ? null : AsString(rows[0][column]);
          // Since && binds tighter than ||, the fallback runs when a row came back with blank
          // text, or when no row came back for a kind other than table or sequence. A view whose
          // row has empty column 1 is rebuilt from metadata; a table with no row returns null, and
          // a table with a blank row falls through the kind checks below and returns that blank
          // text.
          if (string.IsNullOrWhiteSpace(definition) && rows.Count > 0 || rows.Count == 0 && keyword != StringTable.Text195() && keyword != StringTable.Text536()) {
            // Only functions, procedures, triggers and views have builders; the rebuilt text is
            // passed to DefinitionNotes.Annotate with Text538, and a builder returning null is
            // passed on unchanged to Annotate.
            if (target.Kind == ObjectKind.Function || target.Kind == ObjectKind.Procedure) {
              return DefinitionNotes.Annotate(BuildRoutineDefinition(connection, target, cancellation), StringTable.Text538());
            }

            if (target.Kind == ObjectKind.Trigger) {
              return DefinitionNotes.Annotate(BuildTriggerDefinition(connection, target, cancellation), StringTable.Text538());
            }

            if (target.Kind == ObjectKind.View) {
              return DefinitionNotes.Annotate(BuildViewDefinition(connection, target, cancellation), StringTable.Text538());
            }
          }

          return definition;
        } catch (MySqlException ex) when (ErrorClassifier.IsMissingObjectError(ex) || ErrorClassifier.IsPermissionError(ex)) {
          return null;
        }
      }, cancellation);
    }

    /// <summary>
    /// Rebuilds a routine script from metadata: one row describing the routine, then its parameter
    /// rows, assembled into header, parameter list, optional return type, characteristic lines and
    /// body. Returns null when no routine row exists or its body cell is empty.
    /// </summary>
    private static string BuildRoutineDefinition(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
    {
      // This name quoting uses the Text4 to Text7 replacement, not the Text1 pair used for names
      // inside the generated script.
      string quotedName = target.Name.Replace(StringTable.Text4(), StringTable.Text7());
      List<object[]> routineRows = Query(connection, StringTable.Text343() + quotedName + StringTable.Text344() + (target.Kind == ObjectKind.Function ? StringTable.Text152() : StringTable.Text345()) + StringTable.Text4(), cancellation);
      // Cell 1 of the routine row is the body appended at the end; without it there is nothing to
      // rebuild.
      if (routineRows.Count == 0 || routineRows[0][1] == null || routineRows[0][1] is DBNull) {
        return null;
      }

      object[] routine = routineRows[0];
      bool isFunction = target.Kind == ObjectKind.Function;
      var parameters = new List<string>();
      string returnType = null;
      // Parameters are looked up by cell 6 of the routine row, not by the target name, and each
      // row is handled in the order the server returns it.
      foreach (object[] row in Query(connection, StringTable.Text346() + AsString(routine[6]).Replace(StringTable.Text4(), StringTable.Text7()) + StringTable.Text347(), cancellation)) {
        // A row at position 0 carries the return type rather than a parameter; a function whose
        // metadata has no such row gets no return clause.
        if (System.Convert.ToInt32(row[0]) == 0) {
          returnType = AsString(row[3]);
        } else {
          // Only procedures get a mode prefix, and a null mode falls back to Text95; function
          // parameters start straight at the name.
          string mode = isFunction ? string.Empty : (AsString(row[1]) ?? StringTable.Text95()) + StringTable.Text340();
          parameters.Add(mode + StringTable.Text1() + (AsString(row[2]) ?? string.Empty).Replace(StringTable.Text1(), StringTable.Text2()) + StringTable.Text348() + AsString(row[3]));
        }
      }

      var script = new StringBuilder();
      script.Append(StringTable.Text349()).Append(isFunction ? StringTable.Text152() : StringTable.Text345()).Append(StringTable.Text350()).Append(target.Name.Replace(StringTable.Text1(), StringTable.Text2())).Append(StringTable.Text351())
        .Append(string.Join(StringTable.Text309(), parameters)).Append(StringTable.Text339());
      if (isFunction && returnType != null) {
        script.Append(StringTable.Text352()).Append(returnType);
      }

      script.Append(StringTable.Text353());
      // Each underscore in cell 4 becomes a space; an empty or null value skips the whole line.
      string dataAccess = (AsString(routine[4]) ?? string.Empty).Replace('_', ' ');
      if (dataAccess.Length > 0) {
        script.Append(StringTable.Text354()).Append(dataAccess).Append(StringTable.Text353());
      }

      // Cell 3 equal to Text355, ignoring case, selects Text61, and anything else, null included,
      // selects Text356.
      script.Append(StringTable.Text354()).Append(string.Equals(AsString(routine[3]), StringTable.Text355(), System.StringComparison.OrdinalIgnoreCase) ? StringTable.Text61() : StringTable.Text356()).Append(StringTable.Text353());
      if (string.Equals(AsString(routine[5]), StringTable.Text357(), System.StringComparison.OrdinalIgnoreCase)) {
        script.Append(StringTable.Text358());
      }

      script.Append(AsString(routine[1]));
      return script.ToString();
    }

    /// <summary>
    /// Rebuilds a view as a fixed prefix, the escaped view name, Text361 and the body from cell 0
    /// of the first row; no row or an empty cell gives null.
    /// </summary>
    private static string BuildViewDefinition(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
    {
      List<object[]> rows = Query(connection, StringTable.Text359() + target.Name.Replace(StringTable.Text4(), StringTable.Text7()) + StringTable.Text4(), cancellation);
      if (rows.Count == 0 || rows[0][0] == null || rows[0][0] is DBNull) {
        return null;
      }

      return StringTable.Text360() + target.Name.Replace(StringTable.Text1(), StringTable.Text2()) + StringTable.Text361() + AsString(rows[0][0]);
    }

    /// <summary>
    /// Rebuilds a trigger from one metadata row: cell 2 is the timing (defaulting to Text364), cell
    /// 0 the event, cell 1 the table, and cell 3 the body, which must be present or the result is
    /// null.
    /// </summary>
    private static string BuildTriggerDefinition(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
    {
      List<object[]> rows = Query(connection, StringTable.Text362() + target.Name.Replace(StringTable.Text4(), StringTable.Text7()) + StringTable.Text4(), cancellation);
      if (rows.Count == 0 || rows[0][3] == null || rows[0][3] is DBNull) {
        return null;
      }

      object[] trigger = rows[0];
      return StringTable.Text363() + target.Name.Replace(StringTable.Text1(), StringTable.Text2()) + StringTable.Text348() + (AsString(trigger[2]) ?? StringTable.Text364()).ToUpperInvariant() + StringTable.Text340() + (AsString(trigger[0]) ?? string.Empty).ToUpperInvariant() +
             StringTable.Text365() + (AsString(trigger[1]) ?? string.Empty).Replace(StringTable.Text1(), StringTable.Text2()) + StringTable.Text366() + AsString(trigger[3]);
    }

    /// <summary>
    /// Runs every phase on the calling thread in the fixed order of StepList; cancellation
    /// propagates out of Query, while check-constraint and sequence failures are recorded in
    /// snapshot.Warnings and the read goes on.
    /// </summary>
    private DatabaseSnapshot ReadSnapshot(IDbConnection connection, IProgress<SchemaProgress> progress, CancellationToken cancellation)
    {
      var tracker = new SchemaProgressTracker(StepList, progress);
      var snapshot = new DatabaseSnapshot { LoadedUtc = DateTime.UtcNow };
      string serverPrefix = connectionType == ConnectionType.MariaDb ? StringTable.Text368() : StringTable.Text367();

      tracker.Begin(0);
      // Both statements index the first row directly, so an empty result throws
      // ArgumentOutOfRangeException and ends the whole read.
      snapshot.ServerVersion = serverPrefix + AsString(Query(connection, StringTable.Text369(), cancellation)[0][0]);
      string catalog = AsString(Query(connection, StringTable.Text370(), cancellation)[0][0]);
      // The snapshot always holds exactly one catalog, the one named by that result, and its name
      // is stamped on every object below.
      snapshot.Catalogs.Add(new DbCatalog { Name = catalog, Id = StringTable.Text371() + catalog });
      tracker.Report(0, 1d);

      // Tables and views share this map with ordinal, case-sensitive keys; a view with a table's
      // name replaces the table entry, so later rows attach to the view.
      var objects = new Dictionary<string, DbObject>(StringComparer.Ordinal);
      foreach (object[] row in Query(connection, StringTable.Text372(), cancellation)) {
        var table = new DbTable {
          Catalog = catalog,
          Name = AsString(row[0]),
          RowCountEstimate = row[1] == null || row[1] is DBNull ? (long?)null : System.Convert.ToInt64(row[1])
        };
        table.Id = StringTable.Text373() + table.Name;
        snapshot.Tables.Add(table);
        objects[table.Name] = table;
      }

      tracker.Report(1, 1d);
      foreach (object[] row in Query(connection, StringTable.Text374(), cancellation)) {
        var view = new DbView { Catalog = catalog, Name = AsString(row[0]) };
        view.Id = StringTable.Text375() + view.Name;
        snapshot.Views.Add(view);
        objects[view.Name] = view;
      }

      tracker.Report(2, 1d);
      foreach (object[] row in Query(connection, StringTable.Text376(), cancellation)) {
        // Column rows whose owner name is not in the map are skipped silently.
        if (objects.TryGetValue(AsString(row[0]), out DbObject parent)) {
          string dataType = AsString(row[3]);
          string columnType = AsString(row[4]);
          TypeCategory category = MySqlTypeMapper.Category(dataType, columnType);
          // The extra text is lowercased once so the identity and computed checks below do not
          // depend on letter case.
          string extra = (AsString(row[10]) ?? string.Empty).ToLowerInvariant();
          var column = new DbColumn {
            Catalog = catalog,
            Name = AsString(row[2]),
            ParentName = parent.Name,
            ParentKind = parent.Kind,
            Ordinal = System.Convert.ToInt32(row[1]),
            NativeType = columnType,
            TypeCategory = category,
            Length = MySqlTypeMapper.Length(dataType, AsInt64(row[5])),
            Precision = category == TypeCategory.Numeric && AsInt64(row[6]) is long precision ? (int?)precision : (int?)null,
            Scale = category == TypeCategory.Numeric && AsInt64(row[7]) is long scale ? (int?)scale : (int?)null,
            IsNullable = string.Equals(AsString(row[8]), StringTable.Text355(), System.StringComparison.OrdinalIgnoreCase),
            DefaultValue = AsString(row[9]),
            IsIdentity = extra.Contains(StringTable.Text377()),
            IsComputed = extra.Contains(StringTable.Text378()),
            IsPrimaryKey = string.Equals(AsString(row[11]), StringTable.Text379(), System.StringComparison.OrdinalIgnoreCase)
          };
          column.Id = parent.Id + StringTable.Text380() + column.Name;
          if (parent is DbTable parentTable) {
            parentTable.Columns.Add(column);
          } else if (parent is DbView parentView) {
            parentView.Columns.Add(column);
          }
        }
      }

      tracker.Report(3, 1d);
      var foreignKeyNames = new HashSet<string>(StringComparer.Ordinal);
      var foreignKeyColumns = new Dictionary<string, List<string>>(StringComparer.Ordinal);
      // Foreign-key rows are grouped by table plus constraint name, one group per constraint; the
      // first row supplies the constraint-wide fields and every row adds one local and one
      // referenced column in result order.
      foreach (IGrouping<string, object[]> group in Query(connection, StringTable.Text381(), cancellation).GroupBy(row => AsString(row[0]) +
                                                                                                                           StringTable.Text383() +
                                                                                                                           AsString(row[1]))) {
        object[] first = group.First();
        if (objects.TryGetValue(AsString(first[0]), out DbObject owner) && owner is DbTable table) {
          var foreignKey = new DbConstraint {
            Catalog = catalog,
            Name = AsString(first[1]),
            TableName = table.Name,
            Type = ConstraintType.ForeignKey,
            ReferencedTable = AsString(first[4]),
            OnUpdate = ParseReferentialAction(AsString(first[6])),
            OnDelete = ParseReferentialAction(AsString(first[7])),
            Id = table.Id + StringTable.Text382() + AsString(first[1])
          };
          foreach (object[] row in group) {
            foreignKey.Columns.Add(AsString(row[2]));
            foreignKey.ReferencedColumns.Add(AsString(row[5]));
          }

          table.Constraints.Add(foreignKey);
          // Both sets feed the index pass below, which uses them to skip non-unique indexes that
          // back a foreign key.
          foreignKeyNames.Add(table.Name + StringTable.Text383() + foreignKey.Name);
          foreignKeyColumns[table.Name + StringTable.Text383() + string.Join(StringTable.Text384(), foreignKey.Columns)] = foreignKey.Columns;
        }
      }

      // Index rows are grouped by table plus index name; cell 2 equal to 0 marks a unique index,
      // columns are sorted by cell 3, and a null column name becomes Text534.
      foreach (IGrouping<string, object[]> group in Query(connection, StringTable.Text385(), cancellation).GroupBy(row => AsString(row[0]) +
                                                                                                                          StringTable.Text383() +
                                                                                                                          AsString(row[1]))) {
        object[] first = group.First();
        if (objects.TryGetValue(AsString(first[0]), out DbObject owner) && owner is DbTable table) {
          string indexName = AsString(first[1]);
          bool isUnique = System.Convert.ToInt32(first[2]) == 0;
          List<string> columns = group.OrderBy(row => System.Convert.ToInt32(row[3])).Select(row => AsString(row[4]) ?? StringTable.Text534()).ToList();
          // An index named Text151 becomes the primary-key constraint, other unique indexes become
          // Unique constraints, and only the rest are candidates for DbIndex.
          if (indexName == StringTable.Text151()) {
            var primaryKey = new DbConstraint {
              Catalog = catalog,
              Name = indexName,
              TableName = table.Name,
              Type = ConstraintType.PrimaryKey,
              Id = table.Id + StringTable.Text386()
            };
            primaryKey.Columns.AddRange(columns);
            table.Constraints.Add(primaryKey);
          } else if (isUnique) {
            var unique = new DbConstraint {
              Catalog = catalog,
              Name = indexName,
              TableName = table.Name,
              Type = ConstraintType.Unique,
              Id = table.Id + StringTable.Text387() + indexName
            };
            unique.Columns.AddRange(columns);
            table.Constraints.Add(unique);
          } else {
            string keyPrefix = table.Name + StringTable.Text383();
            // A non-unique index is dropped when its name matches a foreign key on the table, or
            // when its column list equals a foreign key's and its name is its first column or
            // starts with the table name plus Text388. With a foreign key on columns a and b, an
            // index named a on a and b is dropped, while one named x on the same columns is kept.
            if (!(foreignKeyNames.Contains(keyPrefix + indexName) || (foreignKeyColumns.ContainsKey(keyPrefix + string.Join(StringTable.Text384(), columns)) && (indexName == columns[0] || indexName.StartsWith(table.Name + StringTable.Text388(), System.StringComparison.Ordinal))))) {
              var index = new DbIndex {
                Catalog = catalog,
                Name = indexName,
                TableName = table.Name,
                IsUnique = false,
                Id = table.Id + StringTable.Text389() + indexName
              };
              index.Columns.AddRange(columns);
              // Cell 5 of the first row of the group is stored under the Text281 key.
              index.Properties[StringTable.Text281()] = AsString(first[5]);
              table.Indexes.Add(index);
            }
          }
        }
      }

      // Any failure here other than cancellation becomes a warning, so a server without
      // check-constraint metadata still yields a snapshot.
      try {
        string checkQuery = connectionType == ConnectionType.MariaDb ? StringTable.Text391() : StringTable.Text390();
        foreach (object[] row in Query(connection, checkQuery, cancellation)) {
          if (objects.TryGetValue(AsString(row[0]), out DbObject owner) && owner is DbTable table) {
            table.Constraints.Add(new DbConstraint {
              Catalog = catalog,
              Name = AsString(row[1]),
              TableName = table.Name,
              Type = ConstraintType.Check,
              Expression = AsString(row[2]),
              Id = table.Id + StringTable.Text392() + AsString(row[1])
            });
          }
        }
      } catch (System.Exception ex) when (!(ex is System.OperationCanceledException)) {
        snapshot.Warnings.Add(StringTable.Text393() + ex.Message);
      }

      tracker.Report(4, 1d);
      // Routines are keyed by cell 3 rather than by name, and the parameter rows below join on
      // that same key.
      var routines = new Dictionary<string, DbRoutine>(StringComparer.Ordinal);
      foreach (object[] row in Query(connection, StringTable.Text394(), cancellation)) {
        ObjectKind kind = string.Equals(AsString(row[1]), StringTable.Text152(), System.StringComparison.OrdinalIgnoreCase) ? ObjectKind.Function : ObjectKind.Procedure;
        var routine = new DbRoutine(kind) { Catalog = catalog, Name = AsString(row[0]) };
        // The Id starts with the lowercased enum name, for example "function" for
        // ObjectKind.Function, so a function and a procedure of the same name get different Ids.
        routine.Id = kind.ToString().ToLowerInvariant() + StringTable.Text395() + routine.Name;
        snapshot.Routines.Add(routine);
        routines[AsString(row[3])] = routine;
      }

      foreach (object[] row in Query(connection, StringTable.Text396(), cancellation)) {
        if (routines.TryGetValue(AsString(row[0]), out DbRoutine routine)) {
          // Position 0 is the return value and gets no name; otherwise a mode equal to Text147
          // means in/out, Text99 means out, and anything else, empty included, means in.
          int position = System.Convert.ToInt32(row[1]);
          string mode = (AsString(row[2]) ?? string.Empty).ToUpperInvariant();
          string dataType = AsString(row[4]);
          string nativeType = AsString(row[5]);
          TypeCategory category = MySqlTypeMapper.Category(dataType, nativeType);
          var parameter = new DbParameter {
            Catalog = catalog,
            Name = position == 0 ? null : AsString(row[3]),
            RoutineName = routine.Name,
            Position = position,
            Direction = position == 0 ? ParameterMode.ReturnValue :
              mode == StringTable.Text147() ? ParameterMode.InputOutput :
              mode == StringTable.Text99() ? ParameterMode.Output : ParameterMode.Input,
            NativeType = nativeType,
            TypeCategory = category,
            Length = MySqlTypeMapper.Length(dataType, AsInt64(row[6])),
            Precision = category == TypeCategory.Numeric && AsInt64(row[7]) is long precision ? (int?)precision : (int?)null,
            Scale = category == TypeCategory.Numeric && AsInt64(row[8]) is long scale ? (int?)scale : (int?)null
          };
          parameter.Id = routine.Id + StringTable.Text397() + position;
          routine.Parameters.Add(parameter);
        }
      }

      tracker.Report(5, 1d);
      foreach (object[] row in Query(connection, StringTable.Text398(), cancellation)) {
        // A null timing defaults to Text364; only Text20 maps to Before and every other value to
        // After.
        string timing = (AsString(row[3]) ?? StringTable.Text364()).ToUpperInvariant();
        var trigger = new DbTrigger {
          Catalog = catalog,
          Name = AsString(row[0]),
          ParentName = AsString(row[2]),
          ParentKind = ObjectKind.Table,
          Timing = timing == StringTable.Text20() ? TriggerTiming.Before : TriggerTiming.After
        };
        trigger.Events.Add((AsString(row[1]) ?? string.Empty).ToUpperInvariant());
        trigger.Id = StringTable.Text399() + trigger.Name;
        // Every trigger is added to the snapshot, but it is attached to a table only when its
        // parent name maps to a table, not to a view.
        snapshot.Triggers.Add(trigger);
        if (objects.TryGetValue(trigger.ParentName, out DbObject owner) && owner is DbTable table) {
          table.Triggers.Add(trigger);
        }
      }

      tracker.Report(6, 1d);
      // The trigger phase is closed before the sequence phase opens, and the sequence phase is
      // opened even when no sequences are read.
      tracker.Begin(7);
      if (connectionType == ConnectionType.MariaDb) {
        try {
          foreach (object[] row in Query(connection, StringTable.Text400(), cancellation)) {
            var sequence = new DbSequence { Catalog = catalog, Name = AsString(row[0]), DataType = StringTable.Text401() };
            sequence.Id = StringTable.Text402() + sequence.Name;
            try {
              // Each sequence needs one further statement for its settings; the name is escaped
              // the same way as in GetDefinitionAsync.
              List<object[]> settings = Query(connection, StringTable.Text403() + sequence.Name.Replace(StringTable.Text1(), StringTable.Text2()) + StringTable.Text1(), cancellation);
              if (settings.Count > 0) {
                object[] setting = settings[0];
                sequence.StartValue = AsString(setting[0]);
                sequence.Increment = AsString(setting[1]);
                sequence.MinValue = AsString(setting[2]);
                sequence.MaxValue = AsString(setting[3]);
                sequence.CacheSize = AsString(setting[4]);
                sequence.IsCycle = System.Convert.ToInt64(setting[5]) != 0L;
              }
            } catch (MySqlException ex) when (ErrorClassifier.IsMissingObjectError(ex) || ErrorClassifier.IsPermissionError(ex)) {
              snapshot.Warnings.Add(StringTable.Text404() + sequence.Name + StringTable.Text405());
            }

            snapshot.Sequences.Add(sequence);
          }
        } catch (MySqlException ex) {
          snapshot.Warnings.Add(StringTable.Text406() + ex.Message);
        }
      }

      tracker.Complete();
      return snapshot;
    }

    /// <summary>
    /// Matches the uppercased action against fixed strings; null becomes empty and, like any
    /// unmatched text, yields Unknown.
    /// </summary>
    private static ReferentialAction ParseReferentialAction(string value)
    {
      string action = (value ?? string.Empty).ToUpperInvariant();
      if (action == StringTable.Text28()) {
        return ReferentialAction.NoAction;
      }

      if (action == StringTable.Text407()) {
        return ReferentialAction.Cascade;
      }

      if (action == StringTable.Text408()) {
        return ReferentialAction.SetNull;
      }

      if (action == StringTable.Text167()) {
        return ReferentialAction.SetDefault;
      }

      return ReferentialAction.Unknown;
    }

    private static string AsString(object value)
    {
      if (value == null || value is DBNull) {
        return null;
      }

      // Byte arrays are decoded as UTF-8 so binary-typed metadata cells read as text; other values
      // go through Convert.ToString.
      return value is byte[] bytes ? Encoding.UTF8.GetString(bytes) : System.Convert.ToString(value);
    }

    private static long? AsInt64(object value)
    {
      // Null and DBNull become null; any other value goes through Convert.ToInt64, which throws
      // when it cannot convert.
      return value == null || value is DBNull ? (long?)null : System.Convert.ToInt64(value);
    }

    /// <summary>
    /// Runs one statement and buffers every row as an object array, so callers may index rows
    /// freely after the reader is closed.
    /// </summary>
    private static List<object[]> Query(IDbConnection connection, string sql, CancellationToken cancellation)
    {
      cancellation.ThrowIfCancellationRequested();
      var rows = new List<object[]>();
      IDbCommand command = connection.CreateCommand();
      try {
        command.CommandText = sql;
        // While the statement runs, cancelling the token calls command.Cancel and ignores its
        // exceptions; disposing the registration after the reader closes stops the callback from
        // touching a disposed command.
        using (CancellationTokenRegistration registration = cancellation.Register(() => {
          try {
            command.Cancel();
          } catch (System.Exception) {
          }
        })) {
          using (IDataReader reader = command.ExecuteReader()) {
            while (reader.Read()) {
              var values = new object[reader.FieldCount];
              reader.GetValues(values);
              rows.Add(values);
            }
          }
        }
      } finally {
        command?.Dispose();
      }

      return rows;
    }
  }
}
