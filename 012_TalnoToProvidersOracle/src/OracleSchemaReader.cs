/*
 * Builds an in-memory model of an Oracle database's schemas, tables, views, columns, constraints,
 * indexes, routines, triggers, sequences, synonyms and user types by running catalog queries
 * through one shared ExecuteQuery helper. It can also render the source text of a single object on
 * demand. Read works in a fixed order: schemas first, then tables and views go into a lookup keyed
 * by owner and name, and columns, constraints, indexes and triggers use that lookup to find their
 * parent. Every query after the schema step is limited to the loaded owners through one quoted
 * owner list built by BindList. Optional steps run inside Annotate, so an OracleException there
 * becomes a snapshot warning and the rest of the read continues.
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
using Oracle.ManagedDataAccess.Client;

namespace TalnoTo.Providers.Oracle
{
    /// <summary>Reads Oracle's data dictionary into a <see cref="DatabaseSnapshot"/>.</summary>
    public sealed class OracleSchemaReader : ISchemaReader
    {
        /// <summary>
        /// Ordered progress steps handed to SchemaProgressTracker. Read refers to them only by
        /// position, calling Begin and Report with indices 0 through 7, so inserting or reordering
        /// entries here changes which label each phase reports under.
        /// </summary>
        private static readonly SchemaStep[] s_steps =
        {
            new SchemaStep(Messages.DA(), 1),
            new SchemaStep(Messages.Da(), 2),
            new SchemaStep(Messages.DB(), 1),
            new SchemaStep(Messages.Db(), 4),
            new SchemaStep(Messages.DC(), 4),
            new SchemaStep(Messages.Dc(), 3),
            new SchemaStep(Messages.DD(), 1),
            new SchemaStep(Messages.Dd(), 1)
        };
        /// <summary>
        /// Returns the shared static array, so every instance exposes the same step list and
        /// callers can inspect it without starting a read.
        /// </summary>
        public IReadOnlyList<SchemaStep> Steps { get { return s_steps; } }

        /// <summary>
        /// Eleven type names, matched ignoring case, that CreateParameter checks against an
        /// argument's column 10 before it falls back to OracleTypeMapper; a hit forces
        /// TypeCategory.Integer whatever the data type column says.
        /// </summary>
        private static readonly HashSet<string> s_integerPlsTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            Messages.ac(),
            Messages.DE(),
            Messages.ax(),
            Messages.De(),
            Messages.DF(),
            Messages.Df(),
            Messages.DG(),
            Messages.Dg(),
            Messages.DH(),
            Messages.Dh(),
            Messages.DI()
        };

        /// <summary>
        /// Runs the blocking read on a thread-pool thread. If the token is already cancelled when
        /// Task.Run schedules it, the task ends cancelled without touching the connection.
        /// </summary>
        public Task<DatabaseSnapshot> ReadAsync(IDbConnection connection, IProgress<SchemaProgress> progress, CancellationToken cancellation)
        {
            return Task.Run(() => Read(connection, progress, cancellation), cancellation);
        }

        /// <summary>
        /// Same thread-pool wrapper as ReadAsync, for a single object's source text; the result is
        /// null when no branch below finds a row.
        /// </summary>
        public Task<string> GetDefinitionAsync(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
        {
            return Task.Run(() => ReadDefinition(connection, target, cancellation), cancellation);
        }

        // ------------------------------------------------------------ definition
        private static string ReadDefinition(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
        {
            // A null or empty schema on the target falls back to the first column of the first row
            // of the bR query, run without binds. That query must return a row, or the [0] index
            // throws.
            string schema = target.Schema;
            if (string.IsNullOrEmpty(schema))
                schema = Convert.ToString(ExecuteQuery(connection, Messages.bR(), cancellation, null)[0][0]);

            // Both values are bound by name, because ExecuteQuery turns BindByName on for Oracle
            // commands; every query in the switch below gets the same two binds.
            Dictionary<string, object> binds = new Dictionary<string, object> { { Messages.br(), schema }, { Messages.A(), target.Name } };

            switch (target.Kind)
            {
                case ObjectKind.View:
                    // A view with no row from the first query is retried with the second query,
                    // whose result is labelled materialized. Null comes back only when both
                    // queries are empty, and the materialized form is built by concatenation
                    // instead of through AnnotateOracleDefinition.
                    List<object[]> ddl = ExecuteQuery(connection, Messages.bS(), cancellation, binds);
                    if (ddl.Count == 0)
                    {
                        List<object[]> materialized = ExecuteQuery(connection, Messages.bs(), cancellation, binds);
                        if (materialized.Count > 0)
                            return Messages.bT() + schema + Messages.bt() + target.Name + Messages.bU() + Environment.NewLine
                                + (materialized[0][0] as string ?? string.Empty).Trim();
                        return null;
                    }
                    return AnnotateOracleDefinition(schema, target.Name, ddl[0][0] as string);
                case ObjectKind.Trigger:
                    // The trigger row is read by position: 0 is passed as the trigger type, 1 as
                    // the events, 2 and 3 as table owner and name, 4 as the WHEN clause, 5 as the
                    // body and 6 as a base object type.
                    List<object[]> textRows = ExecuteQuery(connection, Messages.bu(), cancellation, binds);
                    // When column 6 equals bV or bv, the trigger is rendered against that text
                    // through the seven-argument overload instead of an owner and table pair. Any
                    // other value falls through to the eight-argument table form on the next
                    // branch.
                    if (textRows.Count > 0)
                        if (Convert.ToString(textRows[0][6]) == Messages.bV() || Convert.ToString(textRows[0][6]) == Messages.bv())
                            return AnnotateOracleDefinition(schema, target.Name, textRows[0][0] as string, textRows[0][1] as string, Convert.ToString(textRows[0][6]), textRows[0][4] as string, textRows[0][5] as string);
                    if (textRows.Count > 0)
                        return AnnotateOracleDefinition(schema, target.Name, textRows[0][0] as string, textRows[0][1] as string, Convert.ToString(textRows[0][2]), Convert.ToString(textRows[0][3]), textRows[0][4] as string, textRows[0][5] as string);
                    return null;
                case ObjectKind.Procedure:
                case ObjectKind.Function:
                case ObjectKind.TableFunction:
                    // The pkgUnit query is tried first and the bw query only when it returns
                    // nothing. In both cases the first column of every row is concatenated in the
                    // order returned.
                    List<object[]> pkgUnit = ExecuteQuery(connection, Messages.bW(), cancellation, binds);
                    if (pkgUnit.Count > 0)
                        return AnnotateOracleDefinition(pkgUnit.Select(r => Convert.ToString(r[0])));
                    List<object[]> ddlObjectUnit = ExecuteQuery(connection, Messages.bw(), cancellation, binds);
                    if (ddlObjectUnit.Count > 0)
                        return AnnotateOracleDefinition(ddlObjectUnit.Select(r => Convert.ToString(r[0])));
                    return null;
                case ObjectKind.Sequence:
                    // The statement is assembled purely by concatenation from row columns 0 to 5.
                    // Column 3 equal to CA picks CB, otherwise Ca. Column 4 above 1 appends CC
                    // plus its value, so a value of 20 yields CC followed by "20", while 0 or 1
                    // yields Cb.
                    List<object[]> sequenceRows = ExecuteQuery(connection, Messages.bX(), cancellation, binds);
                    if (sequenceRows.Count == 0){return null;}
                    object[] row = sequenceRows[0];
                    return Messages.bx() + schema + Messages.bt() + target.Name
                        + Messages.bY() + Convert.ToString(row[2]) + Messages.by() + Convert.ToString(row[0])
                        + Messages.bZ() + Convert.ToString(row[1]) + Messages.bz()
                        + (Convert.ToString(row[3]) == Messages.CA() ? Messages.CB() : Messages.Ca())
                        + Messages.bz() + (Convert.ToDecimal(row[4]) > 1m ? Messages.CC() + Convert.ToString(row[4]) : Messages.Cb())
                        + Messages.Cc() + Convert.ToString(row[5]) + Messages.D();
                case ObjectKind.Synonym:
                    // Columns 0 and 2 are optional. A DBNull in either drops its whole fragment,
                    // including the surrounding C or CF pieces, while column 1 is always written.
                    List<object[]> synonymRows = ExecuteQuery(connection, Messages.CD(), cancellation, binds);
                    if (synonymRows.Count == 0){return null;}
                    return Messages.Cd() + schema + Messages.bt() + target.Name
                        + Messages.CE() + (synonymRows[0][0] is DBNull ? string.Empty : Messages.C() + Convert.ToString(synonymRows[0][0]) + Messages.Ce())
                        + Messages.C() + Convert.ToString(synonymRows[0][1]) + Messages.C() + (synonymRows[0][2] is DBNull ? string.Empty : Messages.CF() + Convert.ToString(synonymRows[0][2]))
                        + Messages.Cf();
                case ObjectKind.UserType:
                    // Source rows are concatenated through the line-based overload, so the text
                    // gets the CO header and the Co note.
                    List<object[]> typeSource = ExecuteQuery(connection, Messages.CG(), cancellation, binds);
                    if (typeSource.Count > 0){return AnnotateOracleDefinition(typeSource.Select(r => Convert.ToString(r[0])));}
                    return null;
                default: return null;
            }
        }

        /// <summary>
        /// Prefixes the trimmed source with a header built from the schema and name; a null source
        /// becomes an empty body rather than throwing.
        /// </summary>
        private static string AnnotateOracleDefinition(string schema, string name, string sourceText)
        {
            return DefinitionNotes.Annotate(Messages.Cg() + schema + Messages.bt() + name + Messages.CH() + (sourceText ?? string.Empty).Trim(), Messages.Ch());
        }

        /// <summary>
        /// Builds trigger text for a table or view parent. The trigger type is trimmed and
        /// upper-cased before every prefix test, so " abc " and "ABC" behave alike, and the parent
        /// is written as owner bt table, wrapped in C on both sides.
        /// </summary>
        private static string AnnotateOracleDefinition(string schema, string name, string triggerType, string events, string tableOwner, string tableName, string whenClause, string body)
        {
            string tt = (triggerType ?? string.Empty).Trim().ToUpperInvariant();
            string from = Messages.C() + tableOwner + Messages.bt() + tableName + Messages.C();

            StringBuilder sb = new StringBuilder(Messages.CI() + schema + Messages.bt() + name + Messages.Ci());
            // A type starting with CJ writes Cj and the events directly, with no timing verb and
            // no Cm-based suffix.
            if (tt.StartsWith(Messages.CJ()))
                sb.Append(Messages.Cj()).Append(events).Append(Messages.CK()).Append(from);
            else
            {
                // The verb depends on the prefix: Ck maps to CM, CL is written as itself, and
                // anything else gets Cl. The same prefixes decide TriggerTiming in Read, so both
                // places must change together.
                string verb = tt.StartsWith(Messages.Ck()) ? Messages.CM() : tt.StartsWith(Messages.CL()) ? Messages.CL() : Messages.Cl();
                sb.Append(verb).Append(' ').Append(events).Append(Messages.CK()).Append(from);
                // The suffix is appended only in the non-CJ branch, based on a substring test
                // anywhere in the type, not a prefix test.
                if (tt.Contains(Messages.Cm()))
                    sb.Append(Messages.CN());
            }
            // A blank or whitespace-only WHEN clause is omitted entirely; otherwise its trimmed
            // text goes between Cn and a closing parenthesis.
            if (!string.IsNullOrWhiteSpace(whenClause))
                sb.Append(Messages.Cn()).Append(whenClause.Trim()).Append(')');
            // The body follows a bare '\n' regardless of platform, and a null body leaves the text
            // ending in that newline.
            sb.Append('\n').Append((body ?? string.Empty).Trim());
            return DefinitionNotes.Annotate(sb.ToString(), Messages.Ch());
        }

        /// <summary>
        /// Variant for triggers without a table parent: the base object text takes the place of
        /// owner and table, and there is no CJ branch and no Cm suffix.
        /// </summary>
        private static string AnnotateOracleDefinition(string schema, string name, string triggerType, string events, string baseObjectType, string whenClause, string body)
        {
            string tt = (triggerType ?? string.Empty).Trim().ToUpperInvariant();
            string verb = tt.StartsWith(Messages.Ck()) ? Messages.CM() : tt.StartsWith(Messages.CL()) ? Messages.CL() : Messages.Cl();

            StringBuilder sb = new StringBuilder(Messages.CI() + schema + Messages.bt() + name + Messages.Ci() + verb + Messages.bj() + events + Messages.CK() + baseObjectType);
            if (!string.IsNullOrWhiteSpace(whenClause))
                sb.Append(Messages.Cn()).Append(whenClause.Trim()).Append(')');
            sb.Append('\n').Append((body ?? string.Empty).Trim());
            return DefinitionNotes.Annotate(sb.ToString(), Messages.Ch());
        }

        /// <summary>
        /// Lines are joined with no separator, so any line breaks come from the row values
        /// themselves. The whole result is trimmed once, not line by line.
        /// </summary>
        private static string AnnotateOracleDefinition(IEnumerable<string> lines)
        {
            return DefinitionNotes.Annotate(Messages.CO() + string.Concat(lines).Trim(), Messages.Co());
        }

        // ------------------------------------------------------------ reading
        private static DatabaseSnapshot Read(IDbConnection connection, IProgress<SchemaProgress> progress, CancellationToken cancellation)
        {
            // The tracker is built over the same static step array, so the indices passed to Begin
            // and Report below are positions in s_steps.
            SchemaProgressTracker tracker = new SchemaProgressTracker(s_steps, progress);
            DatabaseSnapshot snapshot = new DatabaseSnapshot { LoadedUtc = DateTime.UtcNow };
            tracker.Begin(0);
            // An OracleConnection supplies ServerVersion from the driver without a round trip; any
            // other IDbConnection runs the CP query and uses its first cell.
            OracleConnection oracleConnection = connection as OracleConnection;
            snapshot.ServerVersion = Messages.bo() + (oracleConnection != null ? oracleConnection.ServerVersion : Convert.ToString(ExecuteQuery(connection, Messages.CP(), cancellation)[0][0]));

            // ------------------------------------------------------------ schemas
            foreach (object[] r in ExecuteQuery(connection, Messages.Cp(), cancellation))
                snapshot.Schemas.Add(new DbSchema { Name = Convert.ToString(r[0]), Id = Messages.CQ() + Convert.ToString(r[0]) });
            tracker.Report(0, 1);

            // With no schemas returned, the snapshot is completed empty right away, which also
            // keeps an empty owner list out of every later query.
            if (snapshot.Schemas.Count == 0)
            {
                tracker.Complete();
                return snapshot;
            }
            // Built once and spliced between a prefix and a suffix text in every later query, so
            // all of them see the same owner set.
            string ownerList = BindList(snapshot.Schemas.Select(s => s.Name));
            // Keys are owner and name joined by Key with ordinal comparison. Only DbTable and
            // DbView instances are ever stored, and a later insert with the same key replaces an
            // earlier one.
            Dictionary<string, DbObject> objectsByKey = new Dictionary<string, DbObject>(StringComparer.Ordinal);

            // ------------------------------------------------------------ tables and views
            foreach (object[] r in ExecuteQuery(connection, Messages.Cq() + ownerList + Messages.CR(), cancellation))
            {
                // A DBNull row count becomes null rather than zero, so an unknown count stays
                // distinct from an empty table.
                DbTable t = new DbTable { Schema = Convert.ToString(r[0]), Name = Convert.ToString(r[1]), RowCountEstimate = r[2] is DBNull ? (long?)null : Convert.ToInt64(r[2]) };
                t.Id = Messages.Cr() + t.Schema + Messages.D() + t.Name;
                snapshot.Tables.Add(t);
                objectsByKey[Key(t.Schema, t.Name)] = t;
            }
            tracker.Report(1, 1);

            foreach (object[] r in ExecuteQuery(connection, Messages.CS() + ownerList + Messages.Cs(), cancellation))
            {
                DbView v = new DbView { Schema = Convert.ToString(r[0]), Name = Convert.ToString(r[1]) };
                v.Id = Messages.CT() + v.Schema + Messages.D() + v.Name;
                // Plain views get their definition immediately from column 2 through the
                // three-argument overload, so ReadDefinition is not needed for them.
                v.Definition = AnnotateOracleDefinition(v.Schema, v.Name, r[2] as string);
                snapshot.Views.Add(v);
                objectsByKey[Key(v.Schema, v.Name)] = v;
            }
            // Materialized views are optional and tagged with the Ev property. Because they are
            // inserted after tables, one sharing owner and name with a table replaces it in
            // objectsByKey. Its columns and triggers then attach to the view, and its table-only
            // constraints and indexes are skipped.
            Annotate(snapshot, Messages.Ct(), () =>
            {
                foreach (object[] r in ExecuteQuery(connection, Messages.Eu() + ownerList + Messages.EV(), cancellation))
                {
                    DbView mv = new DbView { Schema = Convert.ToString(r[0]), Name = Convert.ToString(r[1]) };
                    mv.Id = Messages.CT() + mv.Schema + Messages.D() + mv.Name;
                    mv.Properties[Messages.Ev()] = Messages.EW();
                    mv.Definition = Messages.bT() + mv.Schema + Messages.bt() + mv.Name + Messages.CH() + (r[2] as string ?? string.Empty).Trim();
                    snapshot.Views.Add(mv);
                    objectsByKey[Key(mv.Schema, mv.Name)] = mv;
                }
            });
            tracker.Report(2, 1);

            // ------------------------------------------------------------ columns
            HashSet<string> identityColumns = new HashSet<string>(StringComparer.Ordinal);
            Annotate(snapshot, Messages.CU(), () =>
            {
                foreach (object[] r in ExecuteQuery(connection, Messages.Ew() + ownerList + Messages.bO(), cancellation))
                    identityColumns.Add(Key(Convert.ToString(r[0]), Convert.ToString(r[1]), Convert.ToString(r[2])));
            });
            // Column rows are positional: 0 owner, 1 parent name, 2 column, 3 ordinal, 4 data
            // type, 5 data length, 6 char length, 7 char flag, 8 precision, 9 scale, 10 nullable
            // flag, 11 default, 12 the flag compared with CW.
            foreach (object[] r in ExecuteQuery(connection, Messages.Cu() + ownerList + Messages.CV(), cancellation))
            {
                DbObject parent;
                // Columns whose owner and parent pair was not loaded as a table or view are
                // dropped silently.
                if (!objectsByKey.TryGetValue(Key(Convert.ToString(r[0]), Convert.ToString(r[1])), out parent)) continue;
                string nativeType = Convert.ToString(r[4]);
                // DBNull sizes become null and reach OracleTypeMapper that way; a non-null value
                // outside int range makes Convert.ToInt32 throw.
                int? dataLength = ToNullableInt(r[5]), charLength = ToNullableInt(r[6]), precision = ToNullableInt(r[8]), scale = ToNullableInt(r[9]);
                string defaultValue = r[11] as string;
                DbColumn c = new DbColumn
                {
                    Schema = parent.Schema, Name = Convert.ToString(r[2]), ParentName = parent.Name, ParentKind = parent.Kind,
                    Ordinal = Convert.ToInt32(r[3]),
                    NativeType = OracleTypeMapper.NativeType(nativeType, dataLength, charLength, Convert.ToString(r[7]) == Messages.Cv(), precision, scale),
                    TypeCategory = OracleTypeMapper.Category(nativeType, precision, scale),
                    Length = OracleTypeMapper.Length(nativeType, charLength),
                    Precision = OracleTypeMapper.Precision(nativeType, precision),
                    Scale = OracleTypeMapper.Scale(nativeType, precision, scale),
                    IsNullable = Convert.ToString(r[10]) == Messages.CA(),
                    DefaultValue = defaultValue == null ? null : defaultValue.Trim(),
                    IsComputed = Convert.ToString(r[12]) == Messages.CW(),
                    IsIdentity = identityColumns.Contains(Key(parent.Schema, parent.Name, Convert.ToString(r[2])))
                };
                // Column ids extend the parent's id, so they stay unique only as long as table and
                // view ids do.
                c.Id = parent.Id + Messages.Cw() + c.Name;

                // objectsByKey holds only tables and views, so exactly one of these casts succeeds
                // for every column that got this far.
                DbTable tc = parent as DbTable;
                DbView vc = parent as DbView;
                if (tc != null) tc.Columns.Add(c);
                else if (vc != null) vc.Columns.Add(c);
            }
            tracker.Report(3, 1);

            // ------------------------------------------------------------ constraints and indexes
            HashSet<string> constraintIndexes = new HashSet<string>(StringComparer.Ordinal);
            ReadConstraints(connection, snapshot, objectsByKey, ownerList, constraintIndexes, cancellation);
            // Primary-key flags can only be set after constraints exist. Names are compared with
            // ordinal equality, so a constraint column spelled differently from the column row
            // leaves the flag false.
            foreach (DbTable t in snapshot.Tables)
                foreach (DbConstraint k in t.Constraints.Where(c => c.Type == ConstraintType.PrimaryKey))
                    foreach (string col in k.Columns)
                    {
                        DbColumn c = t.Columns.FirstOrDefault(x => x.Name == col);
                        if (c != null) c.IsPrimaryKey = true;
                    }
            ReadIndexes(connection, snapshot, objectsByKey, ownerList, constraintIndexes, cancellation);
            tracker.Report(4, 1);

            // ----------------------------------------------------- procedures and functions
            ReadRoutines(connection, snapshot, ownerList, cancellation);
            tracker.Report(5, 1);

            // ------------------------------------------------------------ triggers
            foreach (object[] r in ExecuteQuery(connection, Messages.CX() + ownerList + Messages.Cx(), cancellation))
            {
                // The upper-cased type drives the timing, the CZ property and the CJ property,
                // while the definition gets the raw value and upper-cases it again itself.
                String upper = Convert.ToString(r[2]).ToUpperInvariant();
                // Row layout: 0 owner, 1 name, 2 type, 3 events, 4 table owner, 5 base object
                // type, 6 table name, 7 status, 8 WHEN clause, 9 body. Column 5 equal to Bg marks
                // a view parent, and anything else is treated as a table.
                DbTrigger trg = new DbTrigger { Schema = Convert.ToString(r[0]), Name = Convert.ToString(r[1]),
                    ParentName = Convert.ToString(r[6]), ParentKind = Convert.ToString(r[5]) == Messages.Bg() ? ObjectKind.View : ObjectKind.Table,
                    Timing = upper.StartsWith(Messages.Ck()) ? TriggerTiming.InsteadOf : upper.StartsWith(Messages.CL()) ? TriggerTiming.Before : TriggerTiming.After,
                    IsDisabled = Convert.ToString(r[7]) == Messages.CY(),
                    Definition = AnnotateOracleDefinition(Convert.ToString(r[0]), Convert.ToString(r[1]), Convert.ToString(r[2]), Convert.ToString(r[3]), Convert.ToString(r[4]), Convert.ToString(r[6]), r[8] as string, r[9] as string) };
                // Events are split on Cy with empty pieces removed, then trimmed and upper-cased,
                // so two separated parts with stray spaces become two clean entries.
                foreach (string e in Convert.ToString(r[3]).Split(new[] { Messages.Cy() }, StringSplitOptions.RemoveEmptyEntries))
                    trg.Events.Add(e.Trim().ToUpperInvariant());
                // CZ is always set, to cA or Cz depending on the Cm substring test; CJ-prefixed
                // types additionally get the ca property.
                trg.Properties[Messages.CZ()] = upper.Contains(Messages.Cm()) ? Messages.cA() : Messages.Cz();
                if (upper.StartsWith(Messages.CJ()))
                    trg.Properties[Messages.ca()] = Messages.cB();
                trg.Id = Messages.cb() + trg.Schema + Messages.D() + trg.Name;
                snapshot.Triggers.Add(trg);

                DbObject parent;
                // A trigger is always added to the snapshot, but it is linked to a parent only
                // when owner column 4 and table column 6 match a loaded table or view.
                if (objectsByKey.TryGetValue(Key(Convert.ToString(r[4]), trg.ParentName), out parent))
                {
                    DbTable tt = parent as DbTable;
                    DbView tv = parent as DbView;
                    if (tt != null) tt.Triggers.Add(trg);
                    else if (tv != null) tv.Triggers.Add(trg);
                }
            }
            // Triggers without a table parent are read in an optional step. They keep a null
            // ParentName and the default ParentKind, can only be Before or After, and store their
            // lower-cased column 4 under CZ.
            Annotate(snapshot, Messages.cC(), () =>
            {
                foreach (object[] r in ExecuteQuery(connection, Messages.EX() + ownerList + Messages.Ex(), cancellation))
                {
                    DbTrigger trg = new DbTrigger { Schema = Convert.ToString(r[0]), Name = Convert.ToString(r[1]),
                        ParentKind = default(ObjectKind), ParentName = null,
                        IsDisabled = Convert.ToString(r[5]) == Messages.CY(),
                        Timing = Convert.ToString(r[2]).ToUpperInvariant().StartsWith(Messages.CL()) ? TriggerTiming.Before : TriggerTiming.After,
                        Definition = AnnotateOracleDefinition(Convert.ToString(r[0]), Convert.ToString(r[1]), Convert.ToString(r[2]), Convert.ToString(r[3]), Convert.ToString(r[4]), r[6] as string, r[7] as string) };
                    foreach (string e in Convert.ToString(r[3]).Split(new[] { Messages.Cy() }, StringSplitOptions.RemoveEmptyEntries))
                        trg.Events.Add(e.Trim().ToUpperInvariant());
                    trg.Properties[Messages.CZ()] = Convert.ToString(r[4]).ToLowerInvariant();
                    trg.Id = Messages.cb() + trg.Schema + Messages.D() + trg.Name;
                    snapshot.Triggers.Add(trg);
                }
            });
            tracker.Report(6, 1);

            // The last step covers sequences, synonyms and user types, each optional, before the
            // tracker is completed.
            tracker.Begin(7);
            ReadCatalog(connection, snapshot, ownerList, cancellation);
            tracker.Complete();
            return snapshot;
        }

        // ------------------------------------------------------------ sequences, synonyms, user-defined types
        private static void ReadCatalog(IDbConnection connection, DatabaseSnapshot snapshot, string ownerList, CancellationToken cancellation)
        {
            // Sequence rows: 0 owner, 1 name, 2 to 4 the minimum, maximum and increment as
            // strings, 5 the cycle flag, 6 the cache size.
            Annotate(snapshot, Messages.cc(), () =>
            {
                foreach (object[] d in ExecuteQuery(connection, Messages.EY() + ownerList + Messages.Ey(), cancellation))
                {
                    DbSequence s = new DbSequence
                    {
                        Schema = Convert.ToString(d[0]), Name = Convert.ToString(d[1]), MinValue = Convert.ToString(d[2]), MaxValue = Convert.ToString(d[3]),
                        Increment = Convert.ToString(d[4]), IsCycle = Convert.ToString(d[5]) == Messages.CA(),
                        CacheSize = Convert.ToDecimal(d[6]) > 1m ? Convert.ToString(d[6]) : null,
                        IsOwnedByColumn = Convert.ToString(d[1]).StartsWith(Messages.EZ(), StringComparison.Ordinal)
                    };
                    s.Id = Messages.Ez() + s.Schema + Messages.D() + s.Name;
                    snapshot.Sequences.Add(s);
                }
            });
            Annotate(snapshot, Messages.cD(), () =>
            {
                foreach (object[] r in ExecuteQuery(connection, Messages.eA() + ownerList + Messages.ea(), cancellation))
                {
                    // Target schema and server stay null on DBNull rather than becoming empty
                    // strings.
                    DbSynonym sy = new DbSynonym { Schema = Convert.ToString(r[0]), Name = Convert.ToString(r[1]),
                        TargetSchema = r[2] is DBNull ? null : Convert.ToString(r[2]), TargetName = Convert.ToString(r[3]),
                        TargetServer = r[4] is DBNull ? null : Convert.ToString(r[4]) };
                    sy.Id = Messages.eB() + sy.Schema + Messages.D() + sy.Name;
                    snapshot.Synonyms.Add(sy);
                }
            });
            Annotate(snapshot, Messages.cd(), () =>
            {
                // Attribute rows are grouped by owner and type name, keeping the order in which
                // the query returned them; that order becomes the member order below.
                Dictionary<string, List<object[]>> typeAttributes = ExecuteQuery(connection, Messages.eb() + ownerList + Messages.eC(), cancellation)
                    .GroupBy(r => Key(Convert.ToString(r[0]), Convert.ToString(r[1]))).ToDictionary(g => g.Key, g => g.ToList());

                // ToDictionary throws ArgumentException on a repeated owner and name. Annotate
                // catches only OracleException, so such a row would end the whole read.
                Dictionary<string, object[]> collectionTypes = ExecuteQuery(connection, Messages.ec() + ownerList + Messages.bO(), cancellation)
                    .ToDictionary(r => Key(Convert.ToString(r[0]), Convert.ToString(r[1])), r => r);
                foreach (object[] r in ExecuteQuery(connection, Messages.eD() + ownerList + Messages.ed(), cancellation))
                {
                    DbUserType nt = new DbUserType { Schema = Convert.ToString(r[0]), Name = Convert.ToString(r[1]) };
                    nt.Id = Messages.eE() + nt.Schema + Messages.D() + nt.Name;
                    string tk = Key(nt.Schema, nt.Name);
                    // Column 2 equal to ee makes a collection and anything else an object type. A
                    // collection without a matching row keeps no members and no base type.
                    if (Convert.ToString(r[2]) == Messages.ee())
                    {
                        nt.TypeKind = UserTypeKind.Collection;
                        object[] e;
                        if (collectionTypes.TryGetValue(tk, out e))
                        {
                            nt.BaseType = Convert.ToString(e[3]);
                            // The member text starts with ef, column 7 and bO when column 2 begins
                            // with eF, otherwise with BA, and always ends with eG and the element
                            // type from column 3.
                            nt.Members.Add((Convert.ToString(e[2]).StartsWith(Messages.eF()) ? Messages.ef() + Convert.ToString(e[7]) + Messages.bO() : Messages.BA()) + Messages.eG() + Convert.ToString(e[3]));
                        }
                    }
                    else
                    {
                        nt.TypeKind = UserTypeKind.Object;
                        List<object[]> attrs;
                        if (typeAttributes.TryGetValue(tk, out attrs))
                            nt.Members.AddRange(attrs.Select(a => Convert.ToString(a[2]) + Messages.bj() + Convert.ToString(a[3])));
                    }
                    snapshot.UserTypes.Add(nt);
                }
            });
        }

        // ------------------------------------------------------------ constraints
        private static void ReadConstraints(IDbConnection connection, DatabaseSnapshot snapshot, Dictionary<string, DbObject> objectsByKey, string ownerList, HashSet<string> constraintIndexes, CancellationToken cancellation)
        {
            // Maps owner and constraint name to a schema, a name and an ordered column list.
            // Primary, unique and foreign-key handling all read columns from here.
            Dictionary<string, ConstraintTarget> targets = new Dictionary<string, ConstraintTarget>(StringComparer.Ordinal);
            ReadConstraintColumns(connection, ownerList, targets, cancellation);
            List<object[]> rows = ExecuteQuery(connection, Messages.cE() + ownerList + Messages.ce(), cancellation);
            // Collects, once each, the owners referenced by foreign keys whose referenced
            // constraint was not found among the loaded owners, so those constraints can be
            // resolved in a second pass.
            List<string> referencedOwners = rows
                .Where(r => Convert.ToString(r[2]) == Messages.bM() && !(r[5] is DBNull) && !targets.ContainsKey(Key(Convert.ToString(r[5]), Convert.ToString(r[6]))))
                .Select(r => Convert.ToString(r[5])).Distinct().ToList();
            if (referencedOwners.Count > 0)
            {
                string referencedList = BindList(referencedOwners);
                ReadConstraintColumns(connection, referencedList, targets, cancellation);
                // For the extra owners, the cF query sets each target's Name from column 2 so
                // ReferencedTable gets a value; targets without a matching row keep the name from
                // ReadConstraintColumns.
                foreach (object[] r in ExecuteQuery(connection, Messages.cF() + referencedList + Messages.cf(), cancellation))
                {
                    ConstraintTarget target;
                    if (targets.TryGetValue(Key(Convert.ToString(r[0]), Convert.ToString(r[1])), out target))
                        target.Name = Convert.ToString(r[2]);
                }
            }
            // Constraint rows: 0 owner, 1 name, 2 type, 3 table, 4 expression, 5 and 6 referenced
            // owner and constraint, 7 delete rule, 8 status, 10 and 11 index owner and name.
            foreach (object[] r in rows)
            {
                string type = Convert.ToString(r[2]);
                string owner = Convert.ToString(r[0]);
                string name = Convert.ToString(r[1]);
                DbObject parent;
                // Constraints on objects that are not loaded tables, including any table replaced
                // by a materialized view, are skipped.
                if (!objectsByKey.TryGetValue(Key(owner, Convert.ToString(r[3])), out parent)) continue;
                DbTable table = parent as DbTable;
                if (table == null) continue;

                ConstraintTarget own;
                // The target for the constraint itself gets the table's name, so a foreign key in
                // another table that references it later picks up this name. A missing target
                // leaves the column list empty.
                targets.TryGetValue(Key(owner, name), out own);
                if (own != null) own.Name = table.Name;

                DbConstraint constraint = new DbConstraint { Schema = table.Schema, Name = name, TableName = table.Name, Id = table.Id + Messages.cG() + name };
                // Column 8 equal to CY adds the cg property; the constraint is still recorded.
                if (Convert.ToString(r[8]) == Messages.CY())
                    constraint.Properties[Messages.cg()] = Messages.cH();

                if (type == Messages.ch() || type == Messages.cI())
                {
                    constraint.Type = type == Messages.ch() ? ConstraintType.PrimaryKey : ConstraintType.Unique;
                    if (own != null) constraint.Columns.AddRange(own.Columns);
                    // The backing index is recorded only when both owner and name are present, so
                    // ReadIndexes keeps indexes whose pairing is unknown.
                    if (!(r[10] is DBNull) && !(r[11] is DBNull))
                        constraintIndexes.Add(Key(Convert.ToString(r[10]), Convert.ToString(r[11])));
                }
                else if (type == Messages.bM())
                {
                    constraint.Type = ConstraintType.ForeignKey;
                    if (own != null) constraint.Columns.AddRange(own.Columns);
                    ConstraintTarget referenced;
                    if (!(r[5] is DBNull) && targets.TryGetValue(Key(Convert.ToString(r[5]), Convert.ToString(r[6])), out referenced))
                    {
                        constraint.ReferencedSchema = referenced.Schema;
                        constraint.ReferencedTable = referenced.Name;
                        constraint.ReferencedColumns.AddRange(referenced.Columns);
                    }
                    string deleteRule = Convert.ToString(r[7]);
                    // Only the two delete rules compared here are recognised, and every other rule
                    // becomes NoAction; OnUpdate is always NoAction.
                    constraint.OnDelete = deleteRule == Messages.ci() ? ReferentialAction.Cascade : deleteRule == Messages.cJ() ? ReferentialAction.SetNull : ReferentialAction.NoAction;
                    constraint.OnUpdate = ReferentialAction.NoAction;
                }
                else
                {
                    string expression = (r[4] as string ?? string.Empty).Trim();
                    // Check constraints that amount to a single-column not-null test are dropped
                    // rather than added.
                    if (IsNotNullCheck(expression)) continue;
                    constraint.Type = ConstraintType.Check;
                    constraint.Expression = expression;
                }
                table.Constraints.Add(constraint);
            }
        }

        /// <summary>
        /// Appends column names to the target for each owner and constraint pair in row order,
        /// creating the target on first sight. A later call with overlapping owners appends to
        /// existing targets rather than replacing them.
        /// </summary>
        private static void ReadConstraintColumns(IDbConnection connection, string ownerList, Dictionary<string, ConstraintTarget> targets, CancellationToken cancellation)
        {
            foreach (object[] r in ExecuteQuery(connection, Messages.cj() + ownerList + Messages.cK(), cancellation))
            {
                string key = Key(Convert.ToString(r[0]), Convert.ToString(r[1]));
                ConstraintTarget target;
                if (!targets.TryGetValue(key, out target))
                {
                    target = new ConstraintTarget { Schema = Convert.ToString(r[0]), Name = Convert.ToString(r[2]) };
                    targets[key] = target;
                }
                target.Columns.Add(Convert.ToString(r[3]));
            }
        }

        /// <summary>
        /// Treats a trimmed expression as a bare not-null test when it ends with ck (ignoring case)
        /// and the text before it is one non-empty token without a space, '(' or '='. Null, an
        /// expression that is only the suffix, or one with two words before the suffix returns
        /// false.
        /// </summary>
        internal static bool IsNotNullCheck(string expression)
        {
            if (expression == null)
                return false;
            string trimmed = expression.Trim();
            if (!trimmed.EndsWith(Messages.ck(), StringComparison.OrdinalIgnoreCase))
                return false;
            string column = trimmed.Substring(0, trimmed.Length - Messages.ck().Length).Trim();
            return column.Length > 0 && column.IndexOf(' ') < 0 && column.IndexOf('(') < 0 && column.IndexOf('=') < 0;
        }

        // ------------------------------------------------------------ indexes
        private static void ReadIndexes(IDbConnection connection, DatabaseSnapshot snapshot, Dictionary<string, DbObject> objectsByKey, string ownerList, HashSet<string> constraintIndexes, CancellationToken cancellation)
        {
            // Maps owner and index name to (position, column) pairs in the order the query returns
            // them; positions are kept but the list is never re-sorted.
            Dictionary<string, List<KeyValuePair<int, string>>> indexColumns = new Dictionary<string, List<KeyValuePair<int, string>>>(StringComparer.Ordinal);
            foreach (object[] r in ExecuteQuery(connection, Messages.cL() + ownerList + Messages.cl(), cancellation))
            {
                string key = Key(Convert.ToString(r[0]), Convert.ToString(r[1]));
                List<KeyValuePair<int, string>> columns;
                if (!indexColumns.TryGetValue(key, out columns))
                    indexColumns[key] = columns = new List<KeyValuePair<int, string>>();
                columns.Add(new KeyValuePair<int, string>(Convert.ToInt32(r[3]), Convert.ToString(r[2])));
            }

            // Expression text keyed by owner, index and the position as a string. If this optional
            // step fails, expression columns fall back to their raw column names.
            Dictionary<string, string> expressions = new Dictionary<string, string>(StringComparer.Ordinal);
            Annotate(snapshot, Messages.cM(), () =>
            {
                foreach (object[] r in ExecuteQuery(connection, Messages.eg() + ownerList + Messages.bO(), cancellation))
                    expressions[Key(Convert.ToString(r[0]), Convert.ToString(r[1]), Convert.ToString(r[2]))] = (r[3] as string ?? string.Empty).Trim();
            });

            // Index rows: 0 owner, 1 name, 2 and 3 table owner and table, 4 uniqueness compared
            // with BD, 5 the value stored under cP.
            foreach (object[] r in ExecuteQuery(connection, Messages.cm() + ownerList + Messages.cN(), cancellation))
            {
                string key = Key(Convert.ToString(r[0]), Convert.ToString(r[1]));
                DbObject parent;
                // Indexes backing a primary-key or unique constraint, and indexes on objects that
                // are not loaded tables, are skipped.
                if (constraintIndexes.Contains(key) || !objectsByKey.TryGetValue(Key(Convert.ToString(r[2]), Convert.ToString(r[3])), out parent)) continue;
                DbTable table = parent as DbTable;
                if (table == null) continue;

                DbIndex index = new DbIndex
                {
                    Schema = table.Schema, Name = Convert.ToString(r[1]), TableName = table.Name,
                    IsUnique = Convert.ToString(r[4]) == Messages.BD(),
                    Id = table.Id + Messages.cn() + Convert.ToString(r[1])
                };
                List<KeyValuePair<int, string>> columns;
                if (indexColumns.TryGetValue(key, out columns))
                {
                    foreach (KeyValuePair<int, string> column in columns)
                    {
                        string expression;
                        // The lookup uses the numeric position turned into text, so position 2
                        // must appear as "2" in the expression key built above.
                        bool isExpression = expressions.TryGetValue(Key(Convert.ToString(r[0]), Convert.ToString(r[1]), column.Key.ToString()), out expression);
                        // An expression column is listed as the cO placeholder, and its text is
                        // stored under co plus the position, for example co followed by "2" for
                        // the second column.
                        index.Columns.Add(isExpression ? Messages.cO() : column.Value);
                        if (isExpression)
                            index.Properties[Messages.co() + column.Key.ToString()] = expression;
                    }
                }
                index.Properties[Messages.cP()] = Convert.ToString(r[5]);
                table.Indexes.Add(index);
            }
        }

        // ------------------------------------------------------------ routines
        private static void ReadRoutines(IDbConnection connection, DatabaseSnapshot snapshot, string ownerList, CancellationToken cancellation)
        {
            // Routines are keyed by object id and subprogram id joined with Bi for argument
            // matching, while the list keeps the query order for the snapshot.
            Dictionary<string, RoutineGroup> groupsByKey = new Dictionary<string, RoutineGroup>(StringComparer.Ordinal);
            List<RoutineGroup> groups = new List<RoutineGroup>();
            foreach (object[] r in ExecuteQuery(connection, Messages.cp() + ownerList + Messages.cQ(), cancellation))
            {
                string objectType = Convert.ToString(r[6]);
                RoutineGroup group = new RoutineGroup
                {
                    Schema = Convert.ToString(r[0]),
                    ObjectType = objectType,
                    ObjectId = Convert.ToInt64(r[3]),
                    SubprogramId = Convert.ToInt64(r[4]),
                    Name = objectType == Messages.cq() ? Convert.ToString(r[2]) : Convert.ToString(r[1]),
                    PackageName = objectType == Messages.cq() ? Convert.ToString(r[1]) : null,
                    Overload = r[5] as string,
                    IsPipelined = Convert.ToString(r[7]) == Messages.CW()
                };
                groupsByKey[group.ObjectId.ToString() + Messages.Bi() + group.SubprogramId.ToString()] = group;
                groups.Add(group);
            }
            // With no routines, the argument, source and result-type queries are all skipped.
            if (groups.Count == 0)
                return;

            foreach (object[] r in ExecuteQuery(connection, Messages.cR() + ownerList + Messages.cr(), cancellation))
            {
                RoutineGroup group;
                // Arguments attach by the same object and subprogram ids. Rows for unknown
                // routines are ignored, and each routine's argument order is the query's order.
                if (groupsByKey.TryGetValue(Convert.ToInt64(r[0]).ToString() + Messages.Bi() + Convert.ToInt64(r[1]).ToString(), out group))
                    group.Arguments.Add(r);
            }

            // Source lines are accumulated per owner, object type and name, in row order. A
            // package routine later gets its whole package's text, not just its own part.
            Dictionary<string, StringBuilder> sources = new Dictionary<string, StringBuilder>(StringComparer.Ordinal);
            Annotate(snapshot, Messages.cS(), () =>
            {
                foreach (object[] r in ExecuteQuery(connection, Messages.eH() + ownerList + Messages.eh(), cancellation))
                {
                    string key = Key(Convert.ToString(r[0]), Convert.ToString(r[1]), Convert.ToString(r[2]));
                    StringBuilder text;
                    if (!sources.TryGetValue(key, out text))
                        sources[key] = text = new StringBuilder();
                    text.Append(Convert.ToString(r[3]));
                }
            });

            Dictionary<string, KeyValuePair<string, string>> returnTypes = null;
            Dictionary<string, List<DbColumn>> typeColumns = null;
            // Arguments are already loaded at this point, which IsTableFunction needs; result-type
            // data is fetched only when at least one routine qualifies.
            if (groups.Any(IsTableFunction))
            {
                returnTypes = new Dictionary<string, KeyValuePair<string, string>>(StringComparer.Ordinal);
                typeColumns = new Dictionary<string, List<DbColumn>>(StringComparer.Ordinal);
                Annotate(snapshot, Messages.cs(), () =>
                {
                    // Each entry maps a collection type to its element type's owner, which may be
                    // null, and its name; ResolveResultColumns reads both.
                    foreach (object[] r in ExecuteQuery(connection, Messages.eI() + ownerList + Messages.bO(), cancellation))
                        returnTypes[Key(Convert.ToString(r[0]), Convert.ToString(r[1]))] = new KeyValuePair<string, string>(r[2] as string, Convert.ToString(r[3]));
                    foreach (object[] r in ExecuteQuery(connection, Messages.ei() + ownerList + Messages.eJ(), cancellation))
                    {
                        string key = Key(Convert.ToString(r[0]), Convert.ToString(r[1]));
                        List<DbColumn> columns;
                        if (!typeColumns.TryGetValue(key, out columns))
                            typeColumns[key] = columns = new List<DbColumn>();
                        string nativeType = Convert.ToString(r[3]);
                        // Ordinal is computed before the Add, so the first attribute of a type
                        // gets 1, the second 2, and so on.
                        columns.Add(new DbColumn
                        {
                            Name = Convert.ToString(r[2]),
                            Ordinal = columns.Count + 1,
                            NativeType = nativeType,
                            TypeCategory = OracleTypeMapper.Category(nativeType, ToNullableInt(r[4]), ToNullableInt(r[5]))
                        });
                    }
                });
            }

            foreach (RoutineGroup group in groups)
            {
                // The argument at position 0 is the return value; its absence is what makes a
                // routine a procedure.
                object[] returnRow = group.Arguments.FirstOrDefault(a => Convert.ToInt32(a[3]) == 0);
                ObjectKind kind = returnRow == null ? ObjectKind.Procedure : IsTableFunction(group) ? ObjectKind.TableFunction : ObjectKind.Function;
                List<object[]> inputs = group.Arguments.Where(a => Convert.ToInt32(a[3]) > 0).ToList();
                DbRoutine routine = new DbRoutine(kind)
                {
                    Schema = group.Schema,
                    Name = group.Name,
                    Signature = string.Join(Messages.cT(), inputs.Select(ArgumentTypeName))
                };
                if (group.PackageName != null)
                    routine.Properties[Messages.ct()] = group.PackageName;
                if (group.Overload != null)
                    routine.Properties[Messages.cU()] = group.Overload;
                // The id combines kind, schema, an optional package, name, signature and an
                // optional overload, so same-named routines in different packages or overloads get
                // distinct ids.
                routine.Id = kind.ToString().ToLowerInvariant() + Messages.Bi() + group.Schema + Messages.D()
                    + (group.PackageName != null ? group.PackageName + Messages.D() : string.Empty)
                    + group.Name + Messages.cu() + routine.Signature + Messages.bO()
                    + (group.Overload != null ? Messages.cV() + group.Overload : string.Empty);

                StringBuilder source;
                // Standalone routines look up their own type and name, while package members look
                // up the package source under cq; a failed source step leaves Definition unset.
                if (group.PackageName == null && sources.TryGetValue(Key(group.Schema, group.ObjectType, group.Name), out source))
                    routine.Definition = AnnotateOracleDefinition(new[] { source.ToString() });
                else if (group.PackageName != null && sources.TryGetValue(Key(group.Schema, Messages.cq(), group.PackageName), out source))
                    routine.Definition = AnnotateOracleDefinition(new[] { source.ToString() });

                // Only plain functions get a ReturnValue parameter; table functions expose their
                // result through ResultColumns instead.
                if (kind == ObjectKind.Function)
                    routine.Parameters.Add(CreateParameter(routine, returnRow, 0, ParameterMode.ReturnValue));
                // Parameter positions are renumbered 1 to n in list order and are not taken from
                // column 3.
                int position = 0;
                foreach (object[] input in inputs)
                {
                    position++;
                    // Column 5 equal to cv gives Out and cW gives InOut; anything else, including
                    // DBNull, gives In.
                    string mode = Convert.ToString(input[5]);
                    routine.Parameters.Add(CreateParameter(routine, input, position,
                        mode == Messages.cv() ? ParameterMode.Out : mode == Messages.cW() ? ParameterMode.InOut : ParameterMode.In));
                }
                // returnTypes is non-null only when some routine qualified. Even then a failed
                // optional step leaves it empty, and ResolveResultColumns returns nothing.
                if (kind == ObjectKind.TableFunction && returnTypes != null)
                {
                    foreach (DbColumn column in ResolveResultColumns(returnRow, returnTypes, typeColumns))
                    {
                        column.Schema = routine.Schema;
                        column.ParentName = routine.Name;
                        column.ParentKind = ObjectKind.TableFunction;
                        column.Id = routine.Id + Messages.cw() + column.Name;
                        routine.ResultColumns.Add(column);
                    }
                }
                snapshot.Routines.Add(routine);
            }
        }

        /// <summary>
        /// A routine counts as a table function when it is pipelined or its position-0 argument's
        /// data type equals BA or cX; procedures never qualify through the second test.
        /// </summary>
        private static bool IsTableFunction(RoutineGroup group)
        {
            if (group.IsPipelined)
                return true;
            object[] returnRow = group.Arguments.FirstOrDefault(a => Convert.ToInt32(a[3]) == 0);
            string returnType = returnRow == null ? null : Convert.ToString(returnRow[4]);
            return returnType == Messages.BA() || returnType == Messages.cX();
        }

        /// <summary>
        /// Resolves result columns from the return argument's type owner and name in columns 8 and
        /// 9. A missing row, DBNull in either column or an unknown type yields an empty list.
        /// </summary>
        private static IEnumerable<DbColumn> ResolveResultColumns(object[] returnRow, Dictionary<string, KeyValuePair<string, string>> returnTypes, Dictionary<string, List<DbColumn>> typeColumns)
        {
            List<DbColumn> columns = new List<DbColumn>();
            if (returnRow == null || returnRow[8] is DBNull || returnRow[9] is DBNull)
                return columns;
            KeyValuePair<string, string> returnType;
            if (!returnTypes.TryGetValue(Key(Convert.ToString(returnRow[8]), Convert.ToString(returnRow[9])), out returnType))
                return columns;
            List<DbColumn> elementColumns;
            // Attribute columns are copied so each routine owns its instances. Schema, ParentName
            // and Id are set per routine afterwards, and shared objects would overwrite each
            // other.
            if (returnType.Key != null && typeColumns.TryGetValue(Key(returnType.Key, returnType.Value), out elementColumns))
            {
                return elementColumns.Select(c => new DbColumn
                {
                    Name = c.Name,
                    Ordinal = c.Ordinal,
                    NativeType = c.NativeType,
                    TypeCategory = c.TypeCategory,
                    Length = c.Length,
                    Precision = c.Precision,
                    Scale = c.Scale
                }).ToList();
            }
            // Without element attributes, the result is a single column named n() carrying the
            // element type name.
            columns.Add(new DbColumn
            {
                Name = Messages.n(),
                Ordinal = 1,
                NativeType = returnType.Value,
                TypeCategory = OracleTypeMapper.Category(returnType.Value, null, null)
            });
            return columns;
        }

        /// <summary>
        /// Prefers the name in column 10, then column 9, then the data type in column 4; for
        /// example, with 10 empty and 9 set, column 9 is returned.
        /// </summary>
        private static string ArgumentTypeName(object[] argument)
        {
            string plsType = argument[10] as string;
            if (!string.IsNullOrEmpty(plsType))
                return plsType;
            string typeName = argument[9] as string;
            if (string.IsNullOrEmpty(typeName))
                return Convert.ToString(argument[4]);
            return typeName;
        }

        private static DbParameter CreateParameter(DbRoutine routine, object[] argument, int position, ParameterMode direction)
        {
            string dataType = Convert.ToString(argument[4]);
            string plsType = argument[10] as string;
            // The integer set is checked first, then cx for Boolean, and only then
            // OracleTypeMapper on the data type with precision and scale.
            TypeCategory category = plsType != null && s_integerPlsTypes.Contains(plsType) ? TypeCategory.Integer
                : plsType != null && plsType.Equals(Messages.cx(), StringComparison.OrdinalIgnoreCase) ? TypeCategory.Boolean
                : OracleTypeMapper.Category(dataType, ToNullableInt(argument[6]), ToNullableInt(argument[7]));
            return new DbParameter
            {
                Schema = routine.Schema,
                Name = position == 0 ? null : argument[2] as string,
                RoutineName = routine.Name,
                Position = position,
                Direction = direction,
                NativeType = ArgumentTypeName(argument),
                TypeCategory = category,
                Precision = ToNullableInt(argument[6]),
                Scale = ToNullableInt(argument[7]),
                Id = routine.Id + Messages.cY() + position.ToString()
            };
        }

        // ------------------------------------------------------------ helpers
        private static string Key(params string[] parts)
        {
            // Joins parts with cy to form ordinal dictionary keys, so two-part and three-part keys
            // built from the same values never compare equal.
            return string.Join(Messages.cy(), parts);
        }

        private static int? ToNullableInt(object value)
        {
            // Null and DBNull become null; any other value goes through Convert.ToInt32, which
            // throws for values outside int range.
            if (value != null && !(value is DBNull))
                return Convert.ToInt32(value);
            return null;
        }

        private static string BindList(IEnumerable<string> values)
        {
            // Each value is wrapped in d after every embedded d is replaced with E, and the
            // results are joined with cT; an empty input gives an empty string.
            return string.Join(Messages.cT(), values.Select(v => Messages.d() + v.Replace(Messages.d(), Messages.E()) + Messages.d()));
        }

        /// <summary>
        /// Runs an optional read step. An OracleException is recorded as a warning naming the step,
        /// while any other exception, including cancellation, propagates to the caller.
        /// </summary>
        private static void Annotate(DatabaseSnapshot snapshot, string step, Action action)
        {
            try
            {
                action();
            }
            catch (OracleException ex)
            {
                snapshot.Warnings.Add(Messages.cZ() + step + Messages.cz() + ex.Message);
            }
        }

        private static List<object[]> ExecuteQuery(IDbConnection connection, string sql, CancellationToken cancellation, IDictionary<string, object> binds = null)
        {
            // Checking before the command is created stops a cancelled read between queries
            // without a round trip.
            cancellation.ThrowIfCancellationRequested();
            List<object[]> rows = new List<object[]>();
            using (IDbCommand command = connection.CreateCommand())
            {
                OracleCommand oracleCommand = command as OracleCommand;
                if (oracleCommand != null)
                {
                    // These settings apply only to OracleCommand. BindByName matches binds by name
                    // rather than order, an InitialLONGFetchSize of -1 fetches LONG values whole,
                    // and the FetchSize of 4194304 is a 4 MiB buffer per round trip.
                    oracleCommand.BindByName = true;
                    oracleCommand.InitialLONGFetchSize = -1;
                    oracleCommand.FetchSize = 4194304L;
                }
                command.CommandText = sql;
                if (binds != null)
                {
                    foreach (KeyValuePair<string, object> bind in binds)
                    {
                        IDbDataParameter parameter = command.CreateParameter();
                        parameter.ParameterName = bind.Key;
                        // A null bind value is sent as DBNull.Value, since the provider does not
                        // take a plain null as a value.
                        parameter.Value = bind.Value ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                }
                // The registration lives only while the reader is open, so cancelling mid-query
                // calls Cancel on the command. Errors from Cancel are swallowed because they would
                // surface from whoever cancelled the token.
                using (cancellation.Register(() =>
                {
                    try { command.Cancel(); }
                    catch (Exception) { }
                }))
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A fresh array per row, filled with GetValues, keeps DBNull values so
                        // callers can test columns with "is DBNull".
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(values);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Column list for a constraint, plus the schema and name used as the owning or referenced
        /// table; columns keep the order of the column query.
        /// </summary>
        private sealed class ConstraintTarget
        {
            public string Schema;
            public string Name;
            public readonly List<string> Columns = new List<string>();
        }

        /// <summary>
        /// One routine before it becomes a DbRoutine: ids for matching arguments, names for source
        /// lookup, and the raw argument rows that later decide kind, signature and parameters.
        /// </summary>
        private sealed class RoutineGroup
        {
            public string Schema;
            public string Name;
            public string PackageName;
            public string Overload;
            public string ObjectType;
            public bool IsPipelined;
            public long ObjectId;
            public long SubprogramId;
            public readonly List<object[]> Arguments = new List<object[]>();
        }
    }
}
