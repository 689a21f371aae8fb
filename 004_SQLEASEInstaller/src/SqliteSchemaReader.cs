/*
 * Builds an in-memory model of a SQLite database (catalogs, tables, columns, keys, indexes,
 * foreign keys, CHECK constraints, views and triggers) by running text queries over an
 * IDbConnection and reading each result row by column position. ReadAsync runs Load on the thread
 * pool. Load lists catalogs, tries to prefetch per-object rows through SchemaCache, then fills
 * tables, views, table metadata and triggers in that order, reporting progress per step.
 * ReadTableDefinition reads one table in more depth, including incoming foreign keys and computed
 * column expressions. A hand-written scanner pulls clauses out of stored CREATE text, skipping
 * quoted text and comments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Res = StringTable.StringResources;

namespace TalnoTo.Providers.SQLite;

/// <summary>
/// Reads the structure of a SQLite database from its schema table and the PRAGMA functions.
/// </summary>
public sealed class SqliteSchemaReader : ISchemaReader
{
    /// <summary>
    /// Five progress steps. Load reports on step indices 0 to 4 in array order: catalogs, tables,
    /// views, table metadata, then triggers.
    /// </summary>
    private static readonly SchemaStep[] LoadSteps =
    {
        new(Res.GetString274(), 1), new(Res.GetString275(), 5), new(Res.GetString276(), 2),
        new(Res.GetString277(), 3), new(Res.GetString278(), 1),
    };
    /// <summary>
    /// All regexes here are case-insensitive and compiled once per process. Callers read their
    /// named groups by the group names passed as strings.
    /// </summary>
    private static readonly Regex TriggerShapeRx = new(
        Res.GetString279(),
        System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
    private static readonly Regex TableKeywordRx = new(
        Res.GetString280(),
        System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
    /// <summary>
    /// Singleline lets '.' cross newlines, because stored CREATE statements often span several
    /// lines.
    /// </summary>
    private static readonly Regex CreateHeadRx = new(
        Res.GetString281(),
        System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline);

    /// <summary>
    /// Exposes the same static array Load reports against, so step indices seen by progress
    /// consumers line up with this list.
    /// </summary>
    public IReadOnlyList<SchemaStep> Steps => LoadSteps;

    /// <summary>
    /// The token goes to Task.Run, so an already cancelled request never starts, and to Load, which
    /// checks it between objects.
    /// </summary>
    public Task<DatabaseSnapshot> ReadAsync(IDbConnection connection, IProgress<SchemaProgress> progress, CancellationToken cancellation) =>
        Task.Run(() => Load(connection, progress, cancellation), cancellation);

    // The stored CREATE statement of a view, trigger or table; null for other kinds or when there is none.
    public Task<string> GetDefinitionAsync(IDbConnection connection, ObjectRef target, CancellationToken cancellation) =>
        Task.Run(() =>
        {
            // Only views, triggers and tables map to an object-type text. These are the same three
            // texts Load uses to sort schema rows into views, triggers and base tables.
            string kindText = target.Kind == ObjectKind.View ? Res.GetString339() : target.Kind == ObjectKind.Trigger ? Res.GetString340() : target.Kind == ObjectKind.Table ? Res.GetString256() : null;
            if (kindText is null)
                return null;
            // An empty or null catalog falls back to a fixed default name, the same default
            // ReadTableDefinition uses.
            string catalog = string.IsNullOrEmpty(target.Catalog) ? Res.GetString253() : target.Catalog!;
            // Both the catalog and the object name are spliced into the SQL text. Their only
            // escaping is the quote doubling done by TableName and Literal.
            var rows = Query(connection, Res.GetString343() + TableName(catalog) + Res.GetString344() + kindText + Res.GetString345() + Literal(target.Name) + Res.GetString255());
            // The `as string` cast turns a DBNull definition into null, the same as a missing row.
            return rows.Count > 0 ? rows[0][0] as string : null;
        }, cancellation);

    /// <summary>
    /// Order matters here. Columns must exist before AddMetadata, which looks at IsPrimaryKey.
    /// Views must exist before triggers, which are classified by looking their parent up in
    /// snapshot.Views.
    /// </summary>
    private DatabaseSnapshot Load(IDbConnection connection, IProgress<SchemaProgress> progress, CancellationToken cancellation)
    {
        var clock = new SchemaProgressTracker(LoadSteps, progress);
        var snapshot = new DatabaseSnapshot { LoadedUtc = DateTime.UtcNow };
        // Progress is relative within each step: Begin and Report take the step index plus a
        // fraction from 0 to 1.
        clock.Begin(0);
        // Only the first column of the first row is read. The version text gets a fixed prefix.
        snapshot.ServerVersion = Res.GetString206() + Convert.ToString(Query(connection, Res.GetString207())[0][0]);
        foreach (object[] row in Query(connection, Res.GetString208()))
        {
            string name = Convert.ToString(row[1])!;
            // One catalog name, compared case-insensitively, is left out of the snapshot and so is
            // never scanned.
            if (!string.Equals(name, Res.GetString209(), StringComparison.OrdinalIgnoreCase))
                snapshot.Catalogs.Add(new DbCatalog { Name = name, Id = Res.GetString210() + name });
        }
        clock.Report(0, 1);

        // May return null. Every later AddColumns and AddMetadata call then queries per object
        // instead of reading cached rows.
        var meta = SchemaCache.Load(connection, snapshot.Catalogs);
        var tables = new List<SchemaEntry>();
        foreach (DbCatalog catalog in snapshot.Catalogs)
            foreach (object[] row in Query(connection, Res.GetString211() + TableName(catalog.Name) + Res.GetString212()))
            {
                // Schema rows are read positionally as type, name, parent name and stored
                // definition. The definition can be null.
                tables.Add(new SchemaEntry{ Catalog = catalog.Name, ObjectType = Convert.ToString(row[0])!, Name = Convert.ToString(row[1])!,
                    ParentName = Convert.ToString(row[2]), Definition = row[3] as string });
            }
        // Base tables are the rows whose type equals the table text that GetDefinitionAsync uses
        // for ObjectKind.Table.
        List<SchemaEntry> baseTables = tables.Where(table => table.ObjectType == Res.GetString256()).ToList();
        for (int i = 0; i < baseTables.Count; i++)
        {
            cancellation.ThrowIfCancellationRequested();
            SchemaEntry current = baseTables[i];
            // Ids are a kind prefix, catalog, separator and name. AddColumns and AddMetadata build
            // column, constraint and index Ids by extending this one.
            var table = new DbTable { Catalog = current.Catalog, Name = current.Name, Id = Res.GetString213() + current.Catalog + Res.GetString4() + current.Name };
            // The stored definition is passed along because AddColumns needs it to decide
            // IsIdentity.
            AddColumns(connection, current, table.Columns, ObjectKind.Table, current.Definition, meta);
            Match match = current.Definition == null ? null : TableKeywordRx.Match(current.Definition);
            if (match is { Success: true })
                foreach (string group in new[] { Res.GetString214(), Res.GetString215() })
                    if (match.Groups[group].Success)
                        table.Properties[match.Groups[group].Value.ToUpperInvariant().Replace(Res.GetString216(), Res.GetString217()).ToLowerInvariant()] = Res.GetString218();
            // This is the same marker text that AddColumns requires in the definition before it
            // sets IsIdentity.
            if (current.Definition != null && current.Definition.IndexOf(Res.GetString22(), StringComparison.OrdinalIgnoreCase) >= 0)
                table.Properties[Res.GetString219()] = Res.GetString218();
            snapshot.Tables.Add(table);
            // For example, finishing the 3rd of 4 tables reports 0.75 for step 1. Math.Max keeps
            // the divisor at least 1.
            clock.Report(1, (i + 1) / (double)Math.Max(1, baseTables.Count));
        }

        foreach (DbCatalog catalog in snapshot.Catalogs)
        {
            // Row estimates are read only when this probe query returns at least one row for the
            // catalog. Otherwise RowCountEstimate stays unset.
            if (Query(connection, Res.GetString220() + TableName(catalog.Name) + Res.GetString221()).Count != 0)
            {
                var counts = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
                foreach (object[] row in Query(connection, Res.GetString222() + TableName(catalog.Name) + Res.GetString223()))
                    if (long.TryParse((Convert.ToString(row[1]) ?? string.Empty).Split(' ')[0], out long pages))
                        counts[Convert.ToString(row[0])!] = counts.TryGetValue(Convert.ToString(row[0])!, out long old) ? Math.Max(old, pages) : pages;
                // Catalog and table names are matched case-insensitively here, through the
                // dictionary's comparer and string.Equals.
                foreach (DbTable table in snapshot.Tables.Where(table => string.Equals(table.Catalog, catalog.Name, StringComparison.OrdinalIgnoreCase)))
                    if (counts.TryGetValue(table.Name, out long pages))
                        table.RowCountEstimate = pages;
            }
        }

        var views = tables.Where(row => row.ObjectType == Res.GetString339()).ToList();
        for (int i = 0; i < views.Count; i++)
        {
            cancellation.ThrowIfCancellationRequested();
            SchemaEntry current = views[i];
            var view = new DbView { Catalog = current.Catalog, Name = current.Name, Id = Res.GetString224() + current.Catalog + Res.GetString4() + current.Name, Definition = current.Definition };
            // Views get no definition for identity checks, so none of their columns can be
            // IsIdentity.
            AddColumns(connection, current, view.Columns, ObjectKind.View, null, meta);
            snapshot.Views.Add(view);
            clock.Report(2, (i + 1) / (double)Math.Max(1, views.Count));
        }

        // Keys are catalog, separator and name, compared ordinally. If the same key appears twice,
        // the first entry is kept.
        var baseTableByKey = new Dictionary<string, SchemaEntry>(StringComparer.Ordinal);
        foreach (SchemaEntry table in baseTables)
        {
            string key = table.Catalog + Res.GetString225() + table.Name;
            if (!baseTableByKey.ContainsKey(key))
                baseTableByKey[key] = table;
        }

        for (int i = 0; i < snapshot.Tables.Count; i++)
        {
            cancellation.ThrowIfCancellationRequested();
            DbTable table = snapshot.Tables[i];
            // Every snapshot table was built from baseTables with the same catalog and name, so
            // this lookup finds a key built the same way.
            var main = baseTableByKey[table.Catalog + Res.GetString225() + table.Name];
            AddMetadata(connection, snapshot, main, table, tables, meta);
            clock.Report(3, (i + 1) / (double)Math.Max(1, snapshot.Tables.Count));
        }

        var rawTriggers = tables.Where(row => row.ObjectType == Res.GetString340()).ToList();
        for (int i = 0; i < rawTriggers.Count; i++)
        {
            SchemaEntry raw = rawTriggers[i];
            var trigger = new DbTrigger { Catalog = raw.Catalog, Name = raw.Name, ParentName = raw.ParentName, Definition = raw.Definition, Id = Res.GetString226() + raw.Catalog + Res.GetString4() + raw.Name };
            // Catalog is compared ordinally and the parent name case-insensitively. A trigger
            // whose parent is not a known view is treated as a table trigger.
            bool isView = snapshot.Views.Any(view => view.Catalog == raw.Catalog && string.Equals(view.Name, raw.ParentName, StringComparison.OrdinalIgnoreCase));
            trigger.ParentKind = isView ? ObjectKind.View : ObjectKind.Table;
            Match match = raw.Definition == null ? null : TriggerShapeRx.Match(raw.Definition);
            if (match is { Success: true })
            {
                // The timing group is whitespace-collapsed with a regex replace and uppercased
                // before it is compared against two fixed texts.
                string shape = Regex.Replace(match.Groups[Res.GetString227()].Value, Res.GetString228(), Res.GetString216()).ToUpperInvariant();
                // Anything matching neither text, including an empty group, falls back to After.
                // When the regex does not match at all, Timing keeps its default and no event is
                // added.
                trigger.Timing = shape == Res.GetString23() ? TriggerTiming.Before : shape == Res.GetString229() ? TriggerTiming.InsteadOf : TriggerTiming.After;
                trigger.Events.Add(match.Groups[Res.GetString230()].Value.ToUpperInvariant());
            }
            snapshot.Triggers.Add(trigger);
            if (isView)
                snapshot.Views.First(view => view.Catalog == raw.Catalog && string.Equals(view.Name, raw.ParentName, StringComparison.OrdinalIgnoreCase)).Triggers.Add(trigger);
            else
                snapshot.Tables.FirstOrDefault(table => table.Catalog == raw.Catalog && string.Equals(table.Name, raw.ParentName, StringComparison.OrdinalIgnoreCase))?.Triggers.Add(trigger);
            clock.Report(4, (i + 1) / (double)Math.Max(1, rawTriggers.Count));
        }
        clock.Complete();
        return snapshot;
    }

    // ---------- per object ----------
    private static void AddColumns(IDbConnection connection, SchemaEntry table, List<DbColumn> columns, ObjectKind parentKind, string ddl, SchemaCache meta = null)
    {
        // Per-column rows are read by position: 0 ordinal, 1 name, 2 declared type, 3 not-null
        // flag, 4 default text, 5 key position (0 when not in the key), 6 hidden kind.
        List<object[]> rows = meta != null ? meta.GetColumns(connection, table.Catalog, table.Name) : Query(connection, Res.GetString231() + TableName(table.Catalog) + Res.GetString232() + TableName(table.Name) + Res.GetString233());
        // The number of primary key columns.
        int keyWidth = rows.Count(row => Convert.ToInt32(row[5]) > 0);
        foreach (object[] row in rows)
        {
            // The declared type feeds every SqliteTypeMapper call. An absent type becomes the
            // empty string rather than null.
            string raw = Convert.ToString(row[2]) ?? string.Empty;
            // Hidden columns are skipped; 2 and 3 mark generated columns.
            int hidden = Convert.ToInt32(row[6]);
            // A hidden value of 1 removes the column from the model entirely. It then has no
            // DbColumn and no Id.
            if (hidden == 1)
                continue;
            // Ordinal is made one-based. A column that is in the key is reported as not nullable
            // even when its not-null flag is 0.
            var column = new DbColumn
            {
                Catalog = table.Catalog, Name = Convert.ToString(row[1])!, ParentName = table.Name, ParentKind = parentKind,
                Ordinal = Convert.ToInt32(row[0]) + 1, NativeType = raw,
                TypeCategory = SqliteTypeMapper.Category(raw), Length = SqliteTypeMapper.Length(raw),
                Precision = SqliteTypeMapper.Precision(raw), Scale = SqliteTypeMapper.Scale(raw),
                IsNullable = Convert.ToInt32(row[3]) == 0 && Convert.ToInt32(row[5]) == 0, DefaultValue = row[4] as string,
                IsPrimaryKey = Convert.ToInt32(row[5]) > 0, IsComputed = hidden is 2 or 3,
                IsIdentity = parentKind == ObjectKind.Table && Convert.ToInt32(row[5]) == 1 && keyWidth == 1
                    && raw.Equals(Res.GetString203(), StringComparison.OrdinalIgnoreCase) && ddl != null && ddl.IndexOf(Res.GetString22(), StringComparison.OrdinalIgnoreCase) >= 0,
            };
            // These are the same conditions as IsIdentity minus the definition marker, so a sole
            // integer-typed key column gets this property even when IsIdentity is false.
            if (parentKind == ObjectKind.Table && Convert.ToInt32(row[5]) == 1 && keyWidth == 1
                && raw.Equals(Res.GetString203(), StringComparison.OrdinalIgnoreCase))
                column.Properties[Res.GetString234()] = Res.GetString218();
            // A hidden kind of 3 gets one property value and 2 gets the other.
            if (column.IsComputed)
                column.Properties[Res.GetString235()] = hidden == 3 ? Res.GetString218() : Res.GetString236();
            // Column Ids extend the parent's Id pattern, using the table or the view prefix to
            // match the parent kind.
            column.Id = (parentKind == ObjectKind.Table ? Res.GetString213() : Res.GetString224()) + table.Catalog + Res.GetString4() + table.Name + Res.GetString237() + column.Name;
            columns.Add(column);
        }
    }

    private static void AddMetadata(IDbConnection connection, DatabaseSnapshot snapshot, SchemaEntry mainEntry, DbTable table, List<SchemaEntry> all, SchemaCache meta = null)
    {
        // The check uses the model's columns, but the key column names come from the raw rows
        // again, ordered by key position. For key positions 2,1 on columns a,b, the list is b,a.
        if (table.Columns.Where(column => column.IsPrimaryKey).ToList().Count > 0)
        {
            var keys = (meta != null ? meta.GetColumns(connection, table.Catalog, table.Name) : Query(connection, Res.GetString231() + TableName(table.Catalog) + Res.GetString232() + TableName(table.Name) + Res.GetString233()))
                .Where(row => Convert.ToInt32(row[5]) > 0).OrderBy(row => Convert.ToInt32(row[5])).Select(row => Convert.ToString(row[1])!).ToList();
            var primaryKey = new DbConstraint { Catalog = table.Catalog, TableName = table.Name, Type = ConstraintType.PrimaryKey, Id = table.Id + Res.GetString238() };
            primaryKey.Columns.AddRange(keys);
            table.Constraints.Add(primaryKey);
        }

        // Index rows are read as 1 name, 2 unique flag, 3 origin and, when the row has a fifth
        // field, 4 partial flag. Shorter rows count as not partial.
        foreach (object[] row in (meta != null ? meta.GetIndexes(connection, table.Catalog, table.Name) : Query(connection, Res.GetString231() + TableName(table.Catalog) + Res.GetString239() + TableName(table.Name) + Res.GetString233())))
        {
            string indexName = Convert.ToString(row[1])!;
            bool unique = Convert.ToInt32(row[2]) != 0;
            string origin = Convert.ToString(row[3])!;
            bool partial = row.Length > 4 && Convert.ToInt32(row[4]) != 0;
            // Indexes with this origin value are skipped entirely, producing neither an index nor
            // a constraint.
            if (origin == Res.GetString240())
                continue;
            var columns = (meta != null ? meta.GetIndexColumns(connection, table.Catalog, indexName) : Query(connection, Res.GetString231() + TableName(table.Catalog) + Res.GetString241() + TableName(indexName) + Res.GetString233()))
                .OrderBy(info => Convert.ToInt32(info[0]))
                .Select(info => info[2] != null && info[2] is not DBNull ? Convert.ToString(info[2])! : Res.GetString341())
                .ToList();
            if (origin == Res.GetString242())
            {
                // The constraint Id includes the joined column list, so two unique constraints on
                // the same columns would share an Id.
                var constraint = new DbConstraint { Catalog = table.Catalog, TableName = table.Name, Type = ConstraintType.Unique, Id = table.Id + Res.GetString243() + string.Join(Res.GetString244(), columns) };
                constraint.Columns.AddRange(columns);
                table.Constraints.Add(constraint);
                continue;                                   // that index is the constraint's backing store, reports once.
            }

            var index = new DbIndex { Catalog = table.Catalog, Name = indexName, TableName = table.Name, IsUnique = unique, Id = table.Id + Res.GetString245() + indexName };
            index.Columns.AddRange(columns);
            if (partial)
            {
                // A partial index's filter is cut from its own stored CREATE statement, found in
                // the schema rows passed as `all`. If no entry or no regex match is found, Filter
                // stays unset.
                SchemaEntry metadata = all.FirstOrDefault(info => info.ObjectType == Res.GetString342() && info.Catalog == table.Catalog && info.Name == indexName);
                Match createSql = metadata == null || metadata.Definition == null ? null : CreateHeadRx.Match(metadata.Definition);
                if (createSql is { Success: true })
                    index.Filter = createSql.Groups[Res.GetString246()].Value.Trim();
            }
            table.Indexes.Add(index);
        }

        // Foreign key rows are grouped by their id in field 0, one constraint per group, in
        // ascending id order.
        foreach (IGrouping<int, object[]> group in (meta != null ? meta.GetForeignKeys(connection, table.Catalog, table.Name) : Query(connection, Res.GetString231() + TableName(table.Catalog) + Res.GetString247() + TableName(table.Name) + Res.GetString233())).GroupBy(info => Convert.ToInt32(info[0])).OrderBy(info => info.Key))
        {
            // The referenced table (field 2) and the update and delete actions (fields 5 and 6)
            // are taken from the group's first row only.
            object[] first = group.First();
            var constraint = new DbConstraint { Catalog = table.Catalog, TableName = table.Name, Type = ConstraintType.ForeignKey, ReferencedTable = Convert.ToString(first[2])!,
                OnUpdate = ToReferentialAction(Convert.ToString(first[5])), OnDelete = ToReferentialAction(Convert.ToString(first[6])), Id = table.Id + Res.GetString248() + group.Key };
            // Within a group, rows are ordered by sequence (field 1). Field 3 is the local column
            // and field 4 the referenced column, which may be null.
            foreach (object[] info in group.OrderBy(info => Convert.ToInt32(info[1])))
            {
                constraint.Columns.Add(Convert.ToString(info[3])!);
                if (info[4] != null && info[4] is not DBNull)
                    constraint.ReferencedColumns.Add(Convert.ToString(info[4])!);
            }
            // When no referenced columns were named, the referenced table's key columns are used,
            // ordered by key position.
            if (constraint.ReferencedColumns.Count == 0)
                constraint.ReferencedColumns.AddRange((meta != null ? meta.GetColumns(connection, table.Catalog, constraint.ReferencedTable) : Query(connection, Res.GetString231() + TableName(table.Catalog) + Res.GetString232() + TableName(constraint.ReferencedTable) + Res.GetString233()))
                    .Where(info => Convert.ToInt32(info[5]) > 0).OrderBy(info => Convert.ToInt32(info[5])).Select(info => Convert.ToString(info[1])!));
            table.Constraints.Add(constraint);
        }

        int checkIndex = 0;
        // CHECK constraints are numbered from 0 in their order of appearance in the table's stored
        // text. The numbers form their Ids.
        foreach (CheckClause check in ParseCheckClauses(mainEntry.Definition))
            table.Constraints.Add(new DbConstraint { Catalog = table.Catalog, TableName = table.Name, Type = ConstraintType.Check, Name = check.Name, Expression = check.Expression, Id = table.Id + Res.GetString249() + checkIndex++ });
    }

    private static readonly Regex KeyClauseRx = new(
        Res.GetString283(),
        System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
    private static readonly Regex ConstraintClauseRx = new(
        Res.GetString282(),
        System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);

    /// <summary>
    /// Null becomes empty. Any text that matches none of the four values, including empty, maps to
    /// NoAction.
    /// </summary>
    private static ReferentialAction ToReferentialAction(string text)
    {
        string action = (text ?? string.Empty).ToUpperInvariant();
        return action == Res.GetString27() ? ReferentialAction.Cascade
            : action == Res.GetString250() ? ReferentialAction.SetNull
            : action == Res.GetString251() ? ReferentialAction.SetDefault
            : action == Res.GetString124() ? ReferentialAction.Restrict
            : ReferentialAction.NoAction;
    }

    // --- CHECK extraction ------------------------------------------------------------------
    internal static List<CheckClause> ParseCheckClauses(string definition)
    {
        var result = new List<CheckClause>();
        if (string.IsNullOrEmpty(definition)) return result;
        for (int i = 0; i < definition.Length; )
        {
            char c = definition[i];
            if (c is '\'' or '"' or '`')
            {
                // CHECK inside quoted text is not a constraint.
                int q = definition.IndexOf(c, i + 1);
                // A doubled quote is an escaped quote, so the search resumes after it. In 'it''s'
                // the scan passes the '' pair and stops at the final quote.
                while (q >= 0 && q + 1 < definition.Length && definition[q + 1] == c)
                    q = definition.IndexOf(c, q + 2);
                // An unterminated quote ends the scan, so nothing after it is reported.
                i = q < 0 ? definition.Length : q + 1;
            }
            else if (c == '[')
            {
                // Likewise inside a bracket-quoted name.
                int close = definition.IndexOf(']', i + 1);
                i = close < 0 ? definition.Length : close + 1;
            }
            else if (c == '-' && i + 1 < definition.Length && definition[i + 1] == '-')
            { while (i < definition.Length && definition[i] != '\n') i++; }
            else if (c == '/' && i + 1 < definition.Length && definition[i + 1] == '*')
            { int e = definition.IndexOf(Res.GetString252(), i + 2, StringComparison.Ordinal); i = e < 0 ? definition.Length : e + 2; }
            else if ((c == 'C' || c == 'c') && string.Compare(definition, i, Res.GetString30(), 0, 5, StringComparison.OrdinalIgnoreCase) == 0 && (i == 0 || !(char.IsLetterOrDigit(definition[i - 1]) || definition[i - 1] == '_')))
            {
                int open = i + 5;
                while (open < definition.Length && char.IsWhiteSpace(definition[open])) open++;
                if (open < definition.Length && definition[open] == '(')
                {
                    string body = SqlText.BalancedContent(definition, open);
                    if (body != null)
                    {
                        // An optional "CONSTRAINT name" before the check names it.
                        Match constraintName = ConstraintClauseRx.Match(definition.Substring(0, i));
                        result.Add(new CheckClause { Name = constraintName.Success ? Unquote(constraintName.Groups[Res.GetString0()].Value) : null, Expression = body.Trim() });
                        // Skipping the body length plus two steps over both parentheses. For
                        // "CHECK (a>0)" at i=0, open is 6, the body "a>0" has length 3, and i
                        // becomes 11, just past ')'.
                        i = open + body.Length + 2;
                        continue;
                    }
                }
                // A keyword not followed by '(', or one whose parentheses do not balance, is
                // passed over one character at a time.
                i++;
            }
            else
                i++;
        }
        return result;
    }

    private static string Unquote(string name)
    {
        // Strips one pair of matching double quotes, brackets or backticks. For example, "a b"
        // becomes a b. Single-quoted names and one-character names are returned unchanged.
        if (name.Length >= 2 && ((name[0] == '"' && name[name.Length - 1] == '"') || (name[0] == '[' && name[name.Length - 1] == ']') || (name[0] == '`' && name[name.Length - 1] == '`')))
            return name.Substring(1, name.Length - 2);
        return name;
    }

    /// <summary>
    /// Reads one table without SchemaCache, so every column, index and foreign key lookup is its
    /// own query.
    /// </summary>
    internal TableDefinition ReadTableDefinition(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
    {
        string catalog = string.IsNullOrEmpty(target.Catalog) ? Res.GetString253() : target.Catalog!;
        var shape = Query(connection, Res.GetString211() + TableName(catalog) + Res.GetString254() + Literal(target.Name) + Res.GetString255());
        if (shape.Count == 0)
            return null;                                    // No such table: not an error.
        var entry = new SchemaEntry { Catalog = catalog, ObjectType = Res.GetString256(), Name = Convert.ToString(shape[0][1])!, ParentName = Convert.ToString(shape[0][2]), Definition = shape[0][3] as string };
        var table = new DbTable { Catalog = catalog, Name = entry.Name, Id = Res.GetString213() + catalog + Res.GetString4() + entry.Name };
        var result = new TableDefinition { Table = table };
        string version = Convert.ToString(Query(connection, Res.GetString207())[0][0])!;
        result.ServerVersion = Res.GetString206() + version;
        // Version stays unset when the version text does not parse, while ServerVersion still
        // carries the raw text.
        if (System.Version.TryParse(version, out System.Version parsed))
            result.Version = parsed;
        AddColumns(connection, entry, table.Columns, ObjectKind.Table, entry.Definition);
        Match match = entry.Definition == null ? null : TableKeywordRx.Match(entry.Definition);
        if (match is { Success: true })
            foreach (string group in new[] { Res.GetString214(), Res.GetString215() })
                if (match.Groups[group].Success)
                    table.Properties[match.Groups[group].Value.ToUpperInvariant().Replace(Res.GetString216(), Res.GetString217()).ToLowerInvariant()] = Res.GetString218();
        if (entry.Definition != null && entry.Definition.IndexOf(Res.GetString22(), StringComparison.OrdinalIgnoreCase) >= 0)
            table.Properties[Res.GetString219()] = Res.GetString218();
        cancellation.ThrowIfCancellationRequested();
        var all = new List<SchemaEntry>();
        // These rows cover the schema objects that the query selects for this table name. They
        // serve partial index filters and the trigger list below.
        foreach (object[] row in Query(connection, Res.GetString211() + TableName(catalog) + Res.GetString257() + Literal(entry.Name) + Res.GetString258()))
            all.Add(new SchemaEntry { Catalog = catalog, ObjectType = Convert.ToString(row[0])!, Name = Convert.ToString(row[1])!, ParentName = Convert.ToString(row[2]), Definition = row[3] as string });
        // AddMetadata does not read the snapshot argument, so a throwaway instance is passed.
        AddMetadata(connection, new DatabaseSnapshot(), entry, table, all);
        foreach (DbIndex index in table.Indexes)
        {
            // For each index, a further index query is run. Names of rows whose fields 5 and 3
            // both equal 1 and whose name is not null are joined into one property.
            List<string> descending = Query(connection, Res.GetString231() + TableName(catalog) + Res.GetString259() + TableName(index.Name!) + Res.GetString233())
                .Where(info => Convert.ToInt32(info[5]) == 1 && Convert.ToInt32(info[3]) == 1 && info[2] is not DBNull && info[2] != null).Select(info => Convert.ToString(info[2])!).ToList();
            if (descending.Count > 0)
                index.Properties[Res.GetString260()] = string.Join(Res.GetString244(), descending);
        }
        foreach (DbColumn column in table.Columns.Where(column => column.IsComputed))
        {
            string expression = FindColumnExpression(entry.Definition, column.Name);
            // A computed column always gets the property, set to an empty string when no
            // expression is found, and a note naming the column is added as well.
            column.Properties[Res.GetString261()] = expression ?? string.Empty;
            if (expression == null)
                result.Notes.Add(Res.GetString262() + column.Name + Res.GetString263());
        }
        foreach (SchemaEntry raw in all.Where(info => info.ObjectType == Res.GetString340()))
        {
            // Triggers here are attached with this table as parent, and their timing and events
            // are not parsed.
            table.Triggers.Add(new DbTrigger { Catalog = catalog, Name = raw.Name, ParentName = entry.Name, Definition = raw.Definition, Id = Res.GetString226() + catalog + Res.GetString4() + raw.Name });
        }

        foreach (object[] row in Query(connection, Res.GetString264() + TableName(catalog) + Res.GetString265() + Literal(entry.Name) + Res.GetString266()))
        {
            cancellation.ThrowIfCancellationRequested();
            string childTable = Convert.ToString(row[0])!;
            // Each candidate child table's foreign key rows are filtered to those whose referenced
            // table equals this table's name case-insensitively, then grouped by id like in
            // AddMetadata.
            var groups = Query(connection, Res.GetString231() + TableName(catalog) + Res.GetString247() + TableName(childTable) + Res.GetString233())
                .Where(info => string.Equals(Convert.ToString(info[2]), entry.Name, StringComparison.OrdinalIgnoreCase)).GroupBy(info => Convert.ToInt32(info[0]));
            foreach (IGrouping<int, object[]> referring in groups)
            {
                object[] sample = referring.First();
                var foreignKey = new TalnoTo.Contracts.ForeignKeyReference { Name = null, ChildTable = childTable, OnUpdate = ToReferentialAction(Convert.ToString(sample[5])), OnDelete = ToReferentialAction(Convert.ToString(sample[6])) };
                foreach (object[] column in referring.OrderBy(info => Convert.ToInt32(info[1])))
                {
                    foreignKey.ChildColumns.Add(Convert.ToString(column[3])!);
                    if (column[4] != null && column[4] is not DBNull)
                        foreignKey.ParentColumns.Add(Convert.ToString(column[4])!);
                }
                if (foreignKey.ParentColumns.Count == 0)
                    foreignKey.ParentColumns.AddRange(table.Columns.Where(info => info.IsPrimaryKey).OrderBy(info => info.Ordinal).Select(info => info.Name));
                result.IncomingForeignKeys.Add(foreignKey);
            }
        }
        // Regex.Escape keeps the table name literal, so a name like a.b matches only a real dot,
        // between fixed text on either side.
        var referencePattern = new System.Text.RegularExpressions.Regex(Res.GetString267() + System.Text.RegularExpressions.Regex.Escape(entry.Name) + Res.GetString268(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        foreach (object[] row in Query(connection, Res.GetString269() + TableName(catalog) + Res.GetString270()))
            if (row[1] is string text && referencePattern.IsMatch(text))
                result.DependentViews.Add(Convert.ToString(row[0])!);

        if (result.DependentViews.Count > 0)
            result.Notes.Add(Res.GetString271());
        return result;
    }

    // The first parenthesized clause in the named column's definition; null when the definition has none for that column.
    internal static string FindColumnExpression(string definition, string name)
    {
        if (string.IsNullOrEmpty(definition)) return null;
        // The first '(' in the whole definition is taken as the start of the column list.
        int open = definition.IndexOf('(');
        if (open < 0) return null;
        string body = SqlText.BalancedContent(definition, open);
        if (body == null) return null;
        foreach (string part in SplitTopLevelParts(body))
        {
            string clause = part.Trim();
            Match head = System.Text.RegularExpressions.Regex.Match(clause, Res.GetString272());
            // Before comparing, the doubled quote sequence in the matched name is reduced back to
            // one quote, reversing the doubling TableName applies. The comparison is
            // case-insensitive.
            if (!head.Success || !string.Equals(head.Groups[Res.GetString273()].Value.Replace(Res.GetString2(), Res.GetString1()), name, StringComparison.OrdinalIgnoreCase))
                continue;
            foreach (Match pair in KeyClauseRx.Matches(clause))
            {
                // The last character of each KeyClauseRx match is used as the opening position for
                // BalancedContent. The first balanced result wins.
                string innerText = SqlText.BalancedContent(clause, pair.Index + pair.Length - 1);
                if (innerText != null)
                    return innerText.Trim();
            }
        }
        return null;
    }

    // Top-level comma split: commas inside brackets or quoted text do not split.
    private static IEnumerable<string> SplitTopLevelParts(string text)
    {
        // depth counts open parentheses, so commas inside nested parentheses stay in their part.
        // "a INT, b CHECK (x IN (1,2))" splits into two parts.
        int depth = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c is '\'' or '"' or '`')
            {
                int q = text.IndexOf(c, i + 1);
                while (q >= 0 && q + 1 < text.Length && text[q + 1] == c)
                    q = text.IndexOf(c, q + 2);
                // i is set to the closing quote, not past it. The loop's own increment then steps
                // over it. An unterminated quote runs to the end.
                i = q < 0 ? text.Length : q;
            }
            else if (c == '[') { int q = text.IndexOf(']', i + 1); i = q < 0 ? text.Length : q; }
            else if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (c == ',' && depth == 0) { yield return text.Substring(start, i - start); start = i + 1; }
        }
        // The text after the last top-level comma is always yielded, so empty input yields one
        // empty part.
        yield return text.Substring(start);
    }

    /// <summary>
    /// Wraps the name in the quote text and doubles any quote inside it. Load, ReadTableDefinition
    /// and SchemaCache use this for every name spliced into SQL.
    /// </summary>
    private static string TableName(string catalog) => Res.GetString1() + catalog.Replace(Res.GetString1(), Res.GetString2()) + Res.GetString1();

    /// <summary>
    /// Same doubling scheme as TableName, but with the literal quote text, for values compared as
    /// strings in SQL.
    /// </summary>
    private static string Literal(string value) => Res.GetString5() + value.Replace(Res.GetString5(), Res.GetString6()) + Res.GetString5();

    /// <summary>
    /// Reads every row into an object array sized to the reader's field count before returning.
    /// Callers can then index by position after the command and reader are disposed.
    /// </summary>
    private static List<object[]> Query(IDbConnection connection, string sql)
    {
        var rows = new List<object[]>();
        using IDbCommand command = connection.CreateCommand();
        command.CommandText = sql;
        using IDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            var values = new object[reader.FieldCount];
            reader.GetValues(values);
            rows.Add(values);
        }
        return rows;
    }

    // Column, index and foreign key rows of every catalog, read in a few statements up front.
    private sealed class SchemaCache
    {
        /// <summary>
        /// Keys come from Key(catalog, name) and are compared ordinally, so a name that differs
        /// only in case from the schema row is not found and falls back to a direct query.
        /// </summary>
        private readonly Dictionary<string, List<object[]>> columns = new Dictionary<string, List<object[]>>(StringComparer.Ordinal);
        private readonly Dictionary<string, List<object[]>> indexes = new Dictionary<string, List<object[]>>(StringComparer.Ordinal);
        private readonly Dictionary<string, List<object[]>> indexColumns = new Dictionary<string, List<object[]>>(StringComparer.Ordinal);
        private readonly Dictionary<string, List<object[]>> foreignKeys = new Dictionary<string, List<object[]>>(StringComparer.Ordinal);

        /// <summary>
        /// Joins catalog and name with a separator, so the same name in two catalogs gets distinct
        /// entries.
        /// </summary>
        private static string Key(string catalog, string name) => catalog + Res.GetString324() + name;

        // Any failure yields null, and the callers fall back to per-object queries.
        public static SchemaCache Load(IDbConnection connection, IEnumerable<DbCatalog> catalogs)
        {
            // The first query in each catalog creates an empty list per object, giving objects
            // that have no rows an empty list instead of a fallback query. Only rows typed as
            // tables get index and foreign key lists.
            var cache = new SchemaCache();
            try
            {
                foreach (DbCatalog catalog in catalogs)
                {
                    string quoted = TableName(catalog.Name);
                    string literal = Literal(catalog.Name);
                    foreach (object[] row in Query(connection, Res.GetString325() + quoted + Res.GetString326()))
                    {
                        string name = Convert.ToString(row[0]);
                        cache.columns[Key(catalog.Name, name)] = new List<object[]>();
                        if (Convert.ToString(row[1]) == Res.GetString256())
                        {
                            cache.indexes[Key(catalog.Name, name)] = new List<object[]>();
                            cache.foreignKeys[Key(catalog.Name, name)] = new List<object[]>();
                        }
                    }
                    foreach (object[] row in Query(connection, Res.GetString327() + quoted + Res.GetString328() + literal + Res.GetString329()))
                        cache.columns[Key(catalog.Name, Convert.ToString(row[0]))].Add(row.Skip(1).ToArray());
                    foreach (object[] row in Query(connection, Res.GetString330() + quoted + Res.GetString331() + literal + Res.GetString332()))
                    {
                        cache.indexes[Key(catalog.Name, Convert.ToString(row[0]))].Add(row.Skip(1).ToArray());
                        // The index name is at field 2 here. After Skip(1) it becomes field 1,
                        // which is where AddMetadata reads indexName.
                        cache.indexColumns[Key(catalog.Name, Convert.ToString(row[2]))] = new List<object[]>();
                    }
                    foreach (object[] row in Query(connection, Res.GetString333() + quoted + Res.GetString331() + literal + Res.GetString334() + literal + Res.GetString335()))
                        cache.indexColumns[Key(catalog.Name, Convert.ToString(row[0]))].Add(row.Skip(1).ToArray());
                    // A row whose key was not created by the first query makes the dictionary
                    // indexer throw, and the catch below turns that into a null cache.
                    foreach (object[] row in Query(connection, Res.GetString336() + quoted + Res.GetString337() + literal + Res.GetString338()))
                        cache.foreignKeys[Key(catalog.Name, Convert.ToString(row[0]))].Add(row.Skip(1).ToArray());
                }
                return cache;
            }
            catch (Exception ex) when (!(ex is OperationCanceledException))
            {
                return null;
            }
        }

        public List<object[]> GetColumns(IDbConnection connection, string catalog, string name)
        {
            // A missing key falls back to a direct query. A present but empty list is returned as
            // is, meaning no rows rather than unknown.
            if (!columns.TryGetValue(Key(catalog, name), out List<object[]> rows))
                return Query(connection, Res.GetString231() + TableName(catalog) + Res.GetString232() + TableName(name) + Res.GetString233());
            return rows;
        }

        public List<object[]> GetIndexes(IDbConnection connection, string catalog, string name)
        {
            if (!indexes.TryGetValue(Key(catalog, name), out List<object[]> rows))
                return Query(connection, Res.GetString231() + TableName(catalog) + Res.GetString239() + TableName(name) + Res.GetString233());
            return rows;
        }

        public List<object[]> GetIndexColumns(IDbConnection connection, string catalog, string name)
        {
            if (!indexColumns.TryGetValue(Key(catalog, name), out List<object[]> rows))
                return Query(connection, Res.GetString231() + TableName(catalog) + Res.GetString241() + TableName(name) + Res.GetString233());
            return rows;
        }

        public List<object[]> GetForeignKeys(IDbConnection connection, string catalog, string name)
        {
            if (!foreignKeys.TryGetValue(Key(catalog, name), out List<object[]> rows))
                return Query(connection, Res.GetString231() + TableName(catalog) + Res.GetString247() + TableName(name) + Res.GetString233());
            return rows;
        }
    }

    /// <summary>
    /// One schema row. Definition holds the stored CREATE text and is null when the schema row has
    /// none.
    /// </summary>
    private sealed class SchemaEntry
    {
        public string Catalog;
        public string ObjectType;
        public string Name;
        public string ParentName;
        public string Definition;
    }

    /// <summary>
    /// Name is null when no constraint name precedes the clause. Expression is the trimmed text
    /// inside the parentheses.
    /// </summary>
    internal struct CheckClause
    {
        public string Name;
        public string Expression;
    }
}
