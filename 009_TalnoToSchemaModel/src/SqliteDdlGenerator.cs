/*
 * Generates SQLite DDL from table designs. Create writes a CREATE TABLE followed by one CREATE
 * INDEX per index. CreateForCheck builds the same statements against a throwaway scratch table and
 * maps each body line back to the design item it came from. Alter turns a SchemaDiff into either
 * in-place ALTER TABLE statements or a full table rebuild. NeedsRebuild supplies a reason to
 * rebuild: null sends the diff to RawSql, anything else to BuildRebuild, and both reuse the same
 * CreateTableText and CreateIndexText helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// SQLite DDL: CREATE TABLE / CREATE INDEX, in-place ALTER TABLE where the engine
    /// supports it, and the PRAGMA-guarded table-rebuild fallback for everything else.
    /// </summary>
    public sealed class SqliteDdlGenerator : DdlGenerator
    {
        public override ConnectionType Engine => ConnectionType.Sqlite;

        /// <summary>
        /// Names in this set are always wrapped in double quotes, even when QuoteAll is off. The
        /// set ignores case, so "order" and "Order" both count as the keyword ORDER.
        /// </summary>
        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ABORT","ACTION","ADD","AFTER","ALL","ALTER","ALWAYS","ANALYZE","AND","AS","ASC","ATTACH","AUTOINCREMENT","BEFORE","BEGIN","BETWEEN","BY","CASCADE","CASE","CAST","CHECK","COLLATE","COLUMN","COMMIT","CONFLICT","CONSTRAINT","CREATE","CROSS","CURRENT","CURRENT_DATE","CURRENT_TIME","CURRENT_TIMESTAMP","DATABASE","DEFAULT","DEFERRABLE","DEFERRED","DELETE","DESC","DETACH","DISTINCT","DO","DROP","EACH","ELSE","END","ESCAPE","EXCEPT","EXCLUDE","EXCLUSIVE","EXISTS","EXPLAIN","FAIL","FILTER","FIRST","FOLLOWING","FOREIGN","FROM","FULL","GENERATED","GLOB","GROUP","GROUPS","HAVING","IF","IGNORE","IMMEDIATE","IN","INDEX","INDEXED","INITIALLY","INNER","INSERT","INSTEAD","INTERSECT","INTO","IS","ISNULL","JOIN","KEY","LAST","LEFT","LIKE","LIMIT","MATCH","MATERIALIZED","NATURAL","NO","NOT","NOTHING","NOTNULL","NULL","NULLS","OF","OFFSET","ON","OR","ORDER","OTHERS","OUTER","OVER","PARTITION","PLAN","PRAGMA","PRECEDING","PRIMARY","QUERY","RAISE","RANGE","RECURSIVE","REFERENCES","REGEXP","REINDEX","RELEASE","RENAME","REPLACE","RESTRICT","RETURNING","RIGHT","ROLLBACK","ROW","ROWS","SAVEPOINT","SELECT","SET","STORED","TABLE","TEMP","TEMPORARY","THEN","TIES","TO","TRANSACTION","TRIGGER","UNBOUNDED","UNION","UNIQUE","UPDATE","USING","VACUUM","VALUES","VIEW","VIRTUAL","WHEN","WHERE","WINDOW","WITH","WITHOUT"
        };

        /// <summary>
        /// Recognizes defaults that can be written as they stand: signed numbers such as -1, 3.5 or
        /// .5, a single-quoted string, NULL or one of the CURRENT_ keywords, or text already
        /// enclosed in parentheses. Anything else gets wrapped by Expr.
        /// </summary>
        private static readonly Regex SimpleDefaultRx = new Regex(
            @"^[-+]?(\d+(\.\d+)?|\.\d+)$|^'.*'$|^(NULL|CURRENT_TIMESTAMP|CURRENT_DATE|CURRENT_TIME)$|^\(.*\)$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        // ---------------------------------------------------------------- names

        private static string Quote(string name, DdlOptions o)
        {
            // A name goes out bare only when QuoteAll is off, it matches SimpleName and it is not
            // a keyword. Otherwise it is double-quoted with each embedded quote doubled, so my"col
            // becomes "my""col".
            if (!o.QuoteAll && SimpleName.IsMatch(name) && !Keywords.Contains(name))
                return name;
            return '"' + name.Replace("\"", "\"\"") + '"';
        }

        private static string Cols(TableDesign t, IEnumerable<Guid> ids, DdlOptions o)
        {
            // Resolves each column id to its name in t and joins the quoted names into a
            // constraint or index column list.
            return Joined(ids.Select(i => Quote(t.ColumnName(i), o)));
        }

        private static string Clean(string text)
        {
            return Regex.Replace((text ?? string.Empty).Trim(), @"\*/", " ");
        }

        /// <summary>The name to emit for a constraint, or null when a generated name is to be left out.</summary>
        private static string Constraint(string name, bool generated, bool dropGenerated, string fallback)
        {
            // A blank name yields fallback, and a generated name yields null when dropGenerated is
            // set. Any other name passes through unchanged. Every caller here passes dropGenerated
            // true and fallback null, so a null result means the CONSTRAINT clause is left out.
            if (Blank(name)) return fallback;
            if (!(generated && dropGenerated)) return name;
            return null;
        }

        private static string Named(string name, DdlOptions o)
        {
            return Blank(name) ? string.Empty : "CONSTRAINT " + Quote(name, o) + " ";
        }

        private static string IndexTarget(TableDesign t, IndexDesign ix)
        {
            // An unnamed index gets ix_, the table name and its column names joined by
            // underscores, so an index on columns a and b of table orders becomes ix_orders_a_b.
            // RawSql and CreateIndexText both derive the name here, so a later DROP INDEX finds
            // the index that CREATE INDEX made.
            return Blank(ix.Name)
                ? "ix_" + t.Name + "_" + string.Join("_", ix.Columns.Select(c => t.ColumnName(c.ColumnId)))
                : ix.Name;
        }

        private static string Expr(string raw)
        {
            string e = Clean(raw);
            // A default that SimpleDefaultRx accepts, such as 42 or 'x', is emitted unchanged. Any
            // other expression first has its outer parentheses stripped by
            // DesignMapper.StripOuterParentheses, then is wrapped in a single new pair, as SQLite
            // requires for an expression default.
            return SimpleDefaultRx.IsMatch(e) ? e : "(" + DesignMapper.StripOuterParentheses(e) + ")";
        }

        private static bool IsSimpleDefault(string raw)
        {
            string e = Clean(raw);
            // This test is narrower than the one in Expr: parenthesized expressions and CURRENT_
            // defaults are refused, because SQLite's ADD COLUMN cannot take them. NULL, numbers
            // and quoted strings still pass. NeedsRebuild uses the result to choose between ADD
            // COLUMN and a rebuild.
            return SimpleDefaultRx.IsMatch(e)
                && !e.StartsWith("(", StringComparison.OrdinalIgnoreCase)
                && !e.StartsWith("CURRENT_", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>SQLite's "INTEGER PRIMARY KEY" must be the column's own definition.</summary>
        private static ColumnDesign IntegerPrimaryKey(TableDesign t)
        {
            // Only a single-column primary key on an identity column qualifies. A composite key,
            // or a single key on a non-identity column, returns null and is written as a
            // table-level PRIMARY KEY clause instead.
            if (t.PrimaryKey == null || t.PrimaryKey.ColumnIds.Count != 1) return null;
            var c = t.ColumnById(t.PrimaryKey.ColumnIds[0]);
            return c != null && c.IsIdentity ? c : null;
        }

        // --------------------------------------------------------------- tables

        private static string ColumnDef(TableDesign t, ColumnDesign c, DdlOptions o,
            bool inlineRowidPk)
        {
            // Builds one column line in this order: the name, then the type, then either the
            // inline PRIMARY KEY or the collation, generated clause, NOT NULL and DEFAULT. An
            // empty formatted type leaves the column without a declared type.
            var sb = new StringBuilder(Quote(c.Name, o));
            string type = EngineTypes.Format(ConnectionType.Sqlite, c);
            if (!Blank(type)) sb.Append(' ').Append(type);

            // The row-id alias line stops after PRIMARY KEY and an optional AUTOINCREMENT, so its
            // collation, NOT NULL and any default are not written. AUTOINCREMENT is read from the
            // table's options, not the column's.
            if (inlineRowidPk)
            {
                sb.Append(" PRIMARY KEY");
                if (t.Options.GetBool("autoincrement", false)) sb.Append(" AUTOINCREMENT");
                return sb.ToString();
            }

            string collation = c.Options.Get("collation");
            if (!Blank(collation)) sb.Append(" COLLATE ").Append(collation);

            // A generated column gets AS (expr), with STORED only when the computed_stored option
            // is set, plus an optional NOT NULL. The early return means its default is never
            // written.
            if (c.IsComputed)
            {
                sb.Append(" AS (").Append(Clean(c.ComputedExpression))
                  .Append(c.Options.GetBool("computed_stored", false) ? ") STORED" : ")");
                if (!c.IsNullable) sb.Append(" NOT NULL");
                return sb.ToString();
            }

            // NOT NULL precedes DEFAULT, and a blank DefaultValue writes no DEFAULT clause at all.
            if (!c.IsNullable) sb.Append(" NOT NULL");
            if (!Blank(c.DefaultValue)) sb.Append(" DEFAULT ").Append(Expr(c.DefaultValue));
            return sb.ToString();
        }

        private static string CreateTableText(TableDesign t, DdlOptions o, string name)
        {
            return CreateTableText(t, o, name, false, null);
        }

        /// <summary>
        /// When ids is given, it receives the design item behind each body line, in order.
        /// </summary>
        private static string CreateTableText(TableDesign t, DdlOptions o, string name,
            bool ifNotExists, List<Guid?> ids)
        {
            // Body lines are collected together with a parallel id list, in this order: columns,
            // primary key clause, uniques, checks, then foreign keys. CreateForCheck relies on
            // that list matching the emitted lines one for one.
            ColumnDesign ipk = IntegerPrimaryKey(t);
            var items = new List<string>();
            var itemIds = new List<Guid?>();
            Action<string, Guid?> put = (text, id) => { items.Add(text); itemIds.Add(id); };

            foreach (var c in t.Columns)
                put(ColumnDef(t, c, o, ipk != null && c.Id == ipk.Id), c.Id);

            // The table-level PRIMARY KEY is skipped when IntegerPrimaryKey found a row-id alias,
            // because that column already carries PRIMARY KEY inline and writing both would
            // declare the key twice.
            if (t.PrimaryKey != null && t.PrimaryKey.ColumnIds.Count > 0 && ipk == null)
            {
                string nm = Constraint(t.PrimaryKey.Name, t.PrimaryKey.NameIsGenerated, true, null);
                put((nm == null ? string.Empty : "CONSTRAINT " + Quote(nm, o) + " ")
                    + "PRIMARY KEY (" + Cols(t, t.PrimaryKey.ColumnIds, o) + ")", t.PrimaryKey.Id);
            }

            foreach (var u in t.Uniques)
            {
                string nm = Constraint(u.Name, u.NameIsGenerated, true, null);
                put((nm == null ? string.Empty : "CONSTRAINT " + Quote(nm, o) + " ")
                    + "UNIQUE (" + Cols(t, u.ColumnIds, o) + ")", u.Id);
            }

            foreach (var c in t.Checks)
            {
                string nm = Constraint(c.Name, c.NameIsGenerated, true, null);
                put((nm == null ? string.Empty : "CONSTRAINT " + Quote(nm, o) + " ")
                    + "CHECK (" + Clean(c.Expression) + ")", c.Id);
            }

            // The referenced table and columns are quoted by name rather than resolved through
            // this table. NoAction is the default, so only other actions produce an ON DELETE or
            // ON UPDATE clause.
            foreach (var k in t.ForeignKeys)
            {
                string nm = Constraint(k.Name, k.NameIsGenerated, true, null);
                var sb = new StringBuilder((nm == null ? string.Empty : "CONSTRAINT " + Quote(nm, o) + " "));
                sb.Append("FOREIGN KEY (").Append(Cols(t, k.ColumnIds, o)).Append(") REFERENCES ")
                  .Append(Quote(k.ReferencedTable, o)).Append(" (")
                  .Append(Joined(k.ReferencedColumns.Select(c => Quote(c, o)))).Append(')');
                if (k.OnDelete != ReferentialAction.NoAction) sb.Append(" ON DELETE ").Append(ActionText(k.OnDelete));
                if (k.OnUpdate != ReferentialAction.NoAction) sb.Append(" ON UPDATE ").Append(ActionText(k.OnUpdate));
                put(sb.ToString(), k.Id);
            }

            // Ids are handed over only after every item has been built, so ids[i] always pairs
            // with items[i].
            if (ids != null) ids.AddRange(itemIds);

            var sql = new StringBuilder(ifNotExists ? "CREATE TABLE IF NOT EXISTS " : "CREATE TABLE ")
                .Append(Quote(name ?? t.Name, o)).AppendLine(" (");
            // Each item sits on its own line, indented four spaces, with a trailing comma on every
            // line but the last. Because the opening CREATE TABLE line comes first, item i lands
            // on line i + 2 of the statement.
            for (int i = 0; i < items.Count; i++)
                sql.Append("    ").Append(items[i]).AppendLine(i < items.Count - 1 ? "," : string.Empty);
            sql.Append(')');

            // Table options follow the closing parenthesis, comma-separated; with both options set
            // the statement ends in ") WITHOUT ROWID, STRICT".
            var opts = new List<string>();
            if (t.Options.GetBool("without_rowid", false)) opts.Add("WITHOUT ROWID");
            if (t.Options.GetBool("strict", false)) opts.Add("STRICT");
            if (opts.Count > 0) sql.Append(' ').Append(string.Join(", ", opts));
            return sql.ToString();
        }

        public override CheckScript CreateForCheck(TableDesign table, DdlOptions options = null,
            bool includeForeignKeys = true)
        {
            var o = options ?? new DdlOptions();
            // Anonymous yields the copy of the table that gets checked, with foreign keys kept or
            // left out as requested. The scratch name takes the first eight hex digits of a new
            // GUID, so separate checks use different table names.
            var anon = Anonymous(table, includeForeignKeys);
            string scratch = "__ez__chk_" + Guid.NewGuid().ToString("N").Substring(0, 8);

            // Body line i of the CREATE TABLE statement sits at physical line i + 2.
            var ids = new List<Guid?>();
            var statements = new List<Statement>
            {
                new Statement
                {
                    Kind = StatementKind.CreateTable,
                    Text = CreateTableText(anon, o, scratch, true, ids)
                }
            };

            var lines = new List<CheckLine>();
            for (int i = 0; i < ids.Count; i++)
                lines.Add(new CheckLine { StatementIndex = 0, Line = i + 2, ItemId = ids[i] });

            foreach (var ix in anon.Indexes)
            {
                var sb = new StringBuilder("CREATE ");
                if (ix.IsUnique) sb.Append("UNIQUE ");
                // Each index is created on the scratch table under a name prefixed with the
                // scratch name, so it cannot clash with a same-named index on the real table.
                sb.Append("INDEX ").Append(Quote(scratch + "_" + IndexTarget(anon, ix), o))
                  .Append(" ON ").Append(Quote(scratch, o)).Append(" (")
                  .Append(Joined(ix.Columns.Select(c => Quote(anon.ColumnName(c.ColumnId), o)
                      + (c.Descending ? " DESC" : string.Empty)))).Append(')');
                if (!Blank(ix.Filter)) sb.Append(" WHERE ").Append(Clean(ix.Filter));
                statements.Add(new Statement
                {
                    Kind = StatementKind.CreateIndex,
                    ItemId = ix.Id,
                    Text = sb.ToString()
                });
                lines.Add(new CheckLine { StatementIndex = statements.Count - 1, Line = 1, ItemId = ix.Id });
            }

            var result = new CheckScript { Statements = statements, Lines = lines };
            // A note is added only when the table has foreign keys; which note depends on whether
            // they were kept in the check.
            if (!includeForeignKeys && table.ForeignKeys.Count > 0)
                result.Notes.Add("Foreign keys were left out of the check (auto-detach is off).");
            else if (table.ForeignKeys.Count > 0)
                result.Notes.Add("Checks reference integrity against a disposable copy with the schema's own "
                    + "foreign keys, not its data—parent tables needn't survive, and a failure there is never "
                    + "misattributed to a column or index.");
            return result;
        }

        private static string CreateIndexText(TableDesign t, IndexDesign ix, DdlOptions o)
        {
            var sb = new StringBuilder("CREATE ");
            if (ix.IsUnique) sb.Append("UNIQUE ");
            // This has the same shape as the index statements in CreateForCheck but targets the
            // real table name. DESC is added per column, and a non-blank filter becomes a
            // partial-index WHERE clause.
            sb.Append("INDEX ").Append(Quote(IndexTarget(t, ix), o)).Append(" ON ")
              .Append(Quote(t.Name, o)).Append(" (")
              .Append(Joined(ix.Columns.Select(c => Quote(t.ColumnName(c.ColumnId), o)
                  + (c.Descending ? " DESC" : string.Empty)))).Append(')');
            if (!Blank(ix.Filter)) sb.Append(" WHERE ").Append(Clean(ix.Filter));
            return sb.ToString();
        }

        public override IReadOnlyList<Statement> Create(TableDesign t, DdlOptions options = null)
        {
            var o = options ?? new DdlOptions();
            // The CREATE TABLE comes first so that every index statement after it finds its table.
            var list = new List<Statement>
            {
                new Statement { Kind = StatementKind.CreateTable, Text = CreateTableText(t, o, null) }
            };
            foreach (var ix in t.Indexes)
                list.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = ix.Id, Text = CreateIndexText(t, ix, o) });
            return list;
        }

        // ----------------------------------------------------------------- alter

        public override AlterResult Alter(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions options)
        {
            var o = options ?? new DdlOptions();
            // An empty diff, or one made only of description changes, yields no statements and no
            // rebuild reason.
            if (diff.IsEmpty
                || diff.Changes.All(c => c.Kind == ChangeKind.TableDescriptionChanged
                                      || c.Kind == ChangeKind.ColumnDescriptionChanged))
                return new AlterResult(new Statement[0], null);

            // The first rebuild reason found decides for the whole diff; a null reason means every
            // change can be done in place.
            string rebuildWhy = NeedsRebuild(original, edited, diff, o);
            return rebuildWhy != null ? BuildRebuild(original, edited, o, rebuildWhy)
                                      : RawSql(original, edited, diff, o);
        }

        private static string NeedsRebuild(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions o)
        {
            // Without a configured version, 3.35 is assumed, so neither the rename test nor the
            // drop-column version test forces a rebuild. The loop returns at the first change that
            // needs a rebuild, so the reported reason follows diff order.
            var old = o.SqliteVersion ?? new Version(3, 35);   // DROP COLUMN needs 3.35
            foreach (var c in diff.Changes)
            {
                switch (c.Kind)
                {
                    case ChangeKind.ColumnsReordered:      return "The column order changed.";
                    // Each of these kinds always needs a rebuild. After is cast to ColumnDesign
                    // only to name the column in the reason.
                    case ChangeKind.ColumnTypeChanged:     return "A column changed type (SQLite can't ALTER a column's type): " + ((ColumnDesign)c.After).Name;
                    case ChangeKind.ColumnNullabilityChanged: return "A column changed nullability: " + ((ColumnDesign)c.After).Name;
                    case ChangeKind.ColumnDefaultChanged:  return "A column changed its default: " + ((ColumnDesign)c.After).Name;
                    case ChangeKind.ColumnIdentityChanged: return "A column changed its identity: " + ((ColumnDesign)c.After).Name;
                    case ChangeKind.ColumnComputedChanged: return "A column changed its computed definition: " + ((ColumnDesign)c.After).Name;
                    case ChangeKind.ColumnOptionsChanged:  return "A column changed its engine options: " + ((ColumnDesign)c.After).Name;
                    case ChangeKind.PrimaryKeyAdded:
                    case ChangeKind.PrimaryKeyDropped:
                    case ChangeKind.PrimaryKeyChanged:     return "The primary key changed.";
                    case ChangeKind.UniqueAdded:
                    case ChangeKind.UniqueDropped:
                    case ChangeKind.UniqueChanged:         return "A unique constraint changed.";
                    case ChangeKind.ForeignKeyAdded:
                    case ChangeKind.ForeignKeyDropped:
                    case ChangeKind.ForeignKeyChanged:     return "A foreign key changed.";
                    case ChangeKind.CheckAdded:
                    case ChangeKind.CheckDropped:
                    case ChangeKind.CheckChanged:          return "A check constraint changed.";
                    case ChangeKind.ColumnRenamed:
                        // A rename forces a rebuild only below 3.25; otherwise RawSql emits RENAME
                        // COLUMN.
                        if (old < new Version(3, 25)) return "SQLite " + old + " can't rename a column (needs 3.25+).";
                        break;
                    case ChangeKind.ColumnAdded:
                        var added = (ColumnDesign)c.After;
                        if (added.IsIdentity) return "Adding a row-id alias column requires a table rebuild.";
                        if (added.IsComputed && added.Options.GetBool("computed_stored", false))
                            return "ADD COLUMN can't create a STORED generated column.";
                        // A NOT NULL added column needs a simple default that isn't NULL. Default
                        // 0 passes, while no default, default NULL or default CURRENT_TIMESTAMP
                        // each force a rebuild. Generated columns skip this test.
                        if (!added.IsNullable && !added.IsComputed && (Blank(added.DefaultValue) || !IsSimpleDefault(added.DefaultValue)
                            || string.Equals(Clean(added.DefaultValue), "NULL", StringComparison.OrdinalIgnoreCase)))
                            return "Adding NOT NULL '" + added.Name + "' needs a simple constant default (or non-null values in existing rows).";
                        // A nullable column with a default such as (random()) or CURRENT_DATE also
                        // forces a rebuild, because IsSimpleDefault refuses both.
                        if (!Blank(added.DefaultValue) && !IsSimpleDefault(added.DefaultValue) && !added.IsComputed)
                            return "'" + added.Name + "' has a non-constant default; ADD COLUMN only takes simple constants.";
                        break;
                    case ChangeKind.ColumnDropped:
                        var dropped = (ColumnDesign)c.Before;
                        // Below 3.35 a dropped column always forces a rebuild; at or above it,
                        // ColumnDropBlocker decides.
                        if (old < new Version(3, 35))
                            return "SQLite " + old + " can't drop a column (needs 3.35+).";
                        string why = ColumnDropBlocker(original, edited, dropped);
                        if (why != null) return "Dropping '" + dropped.Name + "' would break: " + why;
                        break;
                }
            }
            return null;
        }

        /// <summary>Why SQLite would refuse ALTER TABLE ... DROP COLUMN; null if it wouldn't.</summary>
        private static string ColumnDropBlocker(TableDesign original, TableDesign edited, ColumnDesign col)
        {
            // The tests run against the original design in this order and return the first hit; a
            // null result lets RawSql emit DROP COLUMN.
            if (original.PrimaryKey != null && original.PrimaryKey.ColumnIds.Contains(col.Id)) return "it's part of the primary key.";
            if (original.Uniques.Any(u => u.ColumnIds.Contains(col.Id))) return "it's part of a unique constraint.";
            if (original.ForeignKeys.Any(k => k.ColumnIds.Contains(col.Id))) return "it's part of a foreign key.";
            // An index counts only if it is still in the edited design. An index removed in the
            // same edit is dropped by RawSql before the column, so it does not block the drop.
            if (original.Indexes.Any(i => IndexUses(i, col, edited))) return "it's used by an index.";
            if (original.Checks.Any(c => Mentions(c.Expression, col.Name))) return "a check mentions it.";
            if (original.Columns.Any(c => c.Id != col.Id && c.IsComputed && Mentions(c.ComputedExpression, col.Name)))
                return "a generated column mentions it.";
            // Raw objects such as triggers and views are searched for the column name through
            // Mentions.
            if (original.RawObjects.Any(o => Mentions(o.Sql, col.Name))) return "a trigger or view mentions it.";
            return null;
        }

        private static bool IndexUses(IndexDesign index, ColumnDesign col, TableDesign table)
        {
            // The index is first looked up by id in the table passed in, which ColumnDropBlocker
            // passes as the edited design. A key column, an included column, or a filter that
            // Mentions the name then counts as a use.
            return table.Indexes.Any(i => i.Id == index.Id)
                && (index.Columns.Any(c => c.ColumnId == col.Id)
                    || index.IncludedColumnIds.Contains(col.Id)
                    || Mentions(index.Filter, col.Name));
        }

        private static AlterResult RawSql(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions o)
        {
            var stmts = new List<Statement>();
            // Statements run in this order: index drops, column drops, column renames, column
            // adds, index creates, then the table rename. Every statement before the last
            // addresses the table by its original name.
            string table = Quote(original.Name, o);

            // A changed index is dropped here under its original name and re-created below from
            // its edited design.
            foreach (var c in diff.Of(ChangeKind.IndexDropped, ChangeKind.IndexChanged))
                stmts.Add(new Statement
                {
                    Kind = StatementKind.DropIndex,
                    ItemId = c.ItemId,
                    Text = "DROP INDEX " + Quote(IndexTarget(original, (IndexDesign)c.Before), o)
                });

            foreach (var c in diff.Of(ChangeKind.ColumnDropped))
                stmts.Add(new Statement
                {
                    Kind = StatementKind.DropColumn,
                    ItemId = c.ItemId,
                    RiskCode = "DROPS_COLUMN",
                    Text = "ALTER TABLE " + table + " DROP COLUMN " + Quote(((ColumnDesign)c.Before).Name, o)
                });

            foreach (var c in diff.Of(ChangeKind.ColumnRenamed))
                stmts.Add(new Statement
                {
                    Kind = StatementKind.RenameColumn,
                    ItemId = c.ItemId,
                    Text = "ALTER TABLE " + table + " RENAME COLUMN " + Quote(((ColumnDesign)c.Before).Name, o)
                        + " TO " + Quote(((ColumnDesign)c.After).Name, o)
                });

            foreach (var c in diff.Of(ChangeKind.ColumnAdded))
                stmts.Add(new Statement
                {
                    Kind = StatementKind.AddColumn,
                    ItemId = c.ItemId,
                    Text = "ALTER TABLE " + table + " ADD COLUMN " + ColumnDef(edited, (ColumnDesign)c.After, o, false)
                });

            // CreateIndexText names the edited table, so its ON clause is rewritten to the
            // original name, because the table rename runs last. For a table renamed from orders
            // to orders2, "ON orders2 (" becomes "ON orders (".
            foreach (var c in diff.Of(ChangeKind.IndexAdded, ChangeKind.IndexChanged))
                stmts.Add(new Statement
                {
                    Kind = StatementKind.CreateIndex,
                    ItemId = c.ItemId,
                    Text = CreateIndexText(edited, (IndexDesign)c.After, o).Replace(
                        " ON " + Quote(edited.Name, o) + " (", " ON " + table + " (")
                });

            // Renaming last keeps every statement above pointed at a table that still has its
            // original name.
            if (diff.Has(ChangeKind.TableRenamed))
                stmts.Add(new Statement
                {
                    Kind = StatementKind.RenameTable,
                    Text = "ALTER TABLE " + table + " RENAME TO " + Quote(edited.Name, o)
                });

            return new AlterResult(stmts, null);
        }

        /// <summary>The table-rebuild script.</summary>
        private static AlterResult BuildRebuild(TableDesign original, TableDesign edited, DdlOptions o, string why)
        {
            var stmts = new List<Statement>();
            // The new table is built under the edited name plus ScratchSuffix, and takes the
            // edited name only after the old table has been dropped.
            string scratch = edited.Name + o.ScratchSuffix;

            stmts.Add(new Statement
            {
                Kind = StatementKind.Pragma,
                OutsideTransaction = true,
                Note = "Required around a table rebuild. " + why,
                Text = "PRAGMA foreign_keys = off"
            });
            stmts.Add(new Statement
            {
                Kind = StatementKind.RebuildStep,
                RiskCode = "TABLE_REBUILD",
                Text = CreateTableText(edited, o, scratch)
            });

            // Only columns that exist on both sides, and whose value is stored (not generated).
            var common = new List<ColumnDesign>();
            // A column is copied only when its id exists in both designs and neither side is
            // generated, since SQLite refuses inserted values for generated columns. Matching by
            // id carries renames across: each value is read under its original name and written
            // under its edited one.
            foreach (var c in edited.Columns)
            {
                var before = original.ColumnById(c.Id);
                if (before != null && !c.IsComputed && !before.IsComputed) common.Add(c);
            }
            // When no column is common to both designs, the new table starts empty and no INSERT
            // is written.
            if (common.Count > 0)
                stmts.Add(new Statement
                {
                    Kind = StatementKind.RebuildStep,
                    RiskCode = "TABLE_REBUILD",
                    Text = InsertSelect(Quote(scratch, o), common.Select(c => Quote(c.Name, o)),
                        common.Select(c => Quote(original.ColumnName(c.Id), o)), Quote(original.Name, o))
                });

            // Views in the edited design are dropped before the old table goes, and are re-created
            // after the rename along with the other raw objects. Triggers need no drop here,
            // because SQLite drops a table's triggers together with the table.
            foreach (var raw in edited.RawObjects.Where(r => Regex.IsMatch(r.Sql ?? string.Empty,
                @"^\s*CREATE\s+(TEMP\s+|TEMPORARY\s+)?VIEW\b", RegexOptions.IgnoreCase)))
                stmts.Add(new Statement
                {
                    Kind = StatementKind.RebuildStep,
                    Text = "DROP VIEW IF EXISTS " + Quote(raw.Name, o)
                });

            stmts.Add(new Statement
            {
                Kind = StatementKind.RebuildStep,
                Text = "DROP TABLE " + Quote(original.Name, o)
            });
            // After this rename the scratch table carries the edited name. Indexes are re-created
            // next because they went with the dropped table.
            stmts.Add(new Statement
            {
                Kind = StatementKind.RebuildStep,
                Text = "ALTER TABLE " + Quote(scratch, o) + " RENAME TO " + Quote(edited.Name, o)
            });
            foreach (var ix in edited.Indexes)
                stmts.Add(new Statement
                {
                    Kind = StatementKind.CreateIndex,
                    ItemId = ix.Id,
                    Text = CreateIndexText(edited, ix, o)
                });

            // Every raw object is re-created from the edited design's SQL, with surrounding
            // whitespace and trailing semicolons trimmed. The note asks the user to confirm it
            // still fits the new columns.
            foreach (var raw in edited.RawObjects)
                stmts.Add(new Statement
                {
                    Kind = StatementKind.RecreateRawObject,
                    RiskCode = "DROPS_OBJECT_SILENT",
                    Note = "Re-created from your design document — " + raw.Kind + " " + raw.Name
                        + ". Check that it still refers to the right columns.",
                    Text = raw.Sql.Trim().TrimEnd(';')
                });

            // The foreign key check runs while enforcement is still off, and its note tells the
            // user to stop on a bad result.
            stmts.Add(new Statement { Kind = StatementKind.IntegrityCheck, Note = "Run this and stop if it isn't 'ok'.", Text = "PRAGMA foreign_key_check" });
            stmts.Add(new Statement { Kind = StatementKind.Pragma, OutsideTransaction = true, Text = "PRAGMA foreign_keys = on" });

            // The reason is returned with the statements, whereas RawSql returns null, so callers
            // can tell a rebuild from an in-place change.
            return new AlterResult(stmts, why);
        }
    }
}
