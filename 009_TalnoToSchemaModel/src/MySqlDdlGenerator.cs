/*
 * Builds MySQL and MariaDB DDL text from table designs. It produces a single CREATE TABLE
 * statement for a new table, a throwaway create script for a check run, and an ordered list of
 * ALTER statements that turn an original design into an edited one according to a SchemaDiff.
 * Small static helpers render the pieces: quoted names, literals, column definitions, constraint
 * clauses and index clauses. BuildCreate and Alter assemble those pieces into statements. The
 * flavour chosen at construction changes a few outputs, such as the NoAction clauses, the
 * check-drop syntax, the note wording and which renamed columns force a check to be dropped.
 */
namespace TalnoTo.SchemaModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using TalnoTo.Models;

    /// <summary>
    /// MySQL and MariaDB DDL.
    /// </summary>
    public sealed class MySqlDdlGenerator : DdlGenerator
    {
        /// <summary>
        /// Set once in the constructor and only ever MySql or MariaDb; IsMariaDb reads it wherever
        /// the two dialects differ.
        /// </summary>
        private readonly ConnectionType flavour;

        /// <summary><see cref="ConnectionType.MySql"/> or <see cref="ConnectionType.MariaDb"/>.</summary>
        public MySqlDdlGenerator(ConnectionType flavour)
        {
            // Any other connection kind is rejected here, so every later test of IsMariaDb() can
            // treat "not MariaDB" as MySQL.
            if (flavour != ConnectionType.MySql && flavour != ConnectionType.MariaDb)
            {
                throw new ArgumentException(kx.md.eP(), kx.md.ep());
            }

            this.flavour = flavour;
        }

        /// <summary>The connection kind this generator writes for.</summary>
        public override ConnectionType Engine
        {
            // Returns the exact flavour, so RiskList.ColumnChangeRisk in Alter is told which of
            // the two engines it is judging.
            get { return this.flavour; }
        }

        /// <summary>
        /// The only branch on flavour used by ActionClause, DropCheck, CreateForCheck and Alter.
        /// </summary>
        private bool IsMariaDb()
        {
            return this.flavour == ConnectionType.MariaDb;
        }

        /// <summary>
        /// The same answer for both flavours; the flavour plays no part here.
        /// </summary>
        public override bool ChecksForeignKeysOnTheDatabase
        {
            get { return false; }
        }

        /// <summary>
        /// A name, quoted — unless quoting every name was not asked for and the name is a plain
        /// identifier that is not one of the listed keywords.
        /// </summary>
        internal static string Quote(string name, DdlOptions options)
        {
            // A name is left bare only when all three hold: QuoteAll is off, the whole name
            // matches PlainIdentifier, and it is not in Keywords. The keyword set ignores case, so
            // a keyword in any letter case is still quoted. With QuoteAll on, every name is
            // wrapped, including plain ones. The options argument must not be null; every caller
            // passes options that were defaulted first.
            if (!options.QuoteAll && PlainIdentifier.IsMatch(name) && !Keywords.Contains(name))
            {
                return name;
            }

            // Each occurrence of the wrapping marker inside the name is replaced before the name
            // is wrapped. A null name fails either in the regex match above or in Replace here.
            return kx.md.eQ() + name.Replace(kx.md.eQ(), kx.md.eq()) + kx.md.eQ();
        }

        /// <summary>The (possibly schema-qualified) table name.</summary>
        private static string TableName(TableDesign table, DdlOptions options)
        {
            // Schema and table are quoted separately, so each part gets its own bare-or-quoted
            // decision. A blank schema yields the table name alone, with no separator.
            return DdlGenerator.Blank(table.Schema)
                ? Quote(table.Name, options)
                : Quote(table.Schema, options) + kx.md.C() + Quote(table.Name, options);
        }

        /// <summary>A string constant, with its own escaping applied.</summary>
        private static string Literal(string text)
        {
            // Null text gives an empty literal rather than an exception. The two Replace calls run
            // in this order, so the output of the first replacement is also scanned by the second.
            return kx.md.eR() + (text ?? string.Empty)
                .Replace(kx.md.er(), kx.md.eS())
                .Replace(kx.md.eR(), kx.md.es()) + kx.md.eR();
        }

        /// <summary>A column-id list, written as quoted column names.</summary>
        private static string ColumnList(TableDesign table, IEnumerable<Guid> columnIds, DdlOptions options)
        {
            // Each id is resolved through ColumnName on the table that is passed in, so callers
            // must pass the design those ids belong to. Alter passes the edited design when it
            // re-adds keys. The order of the ids is kept.
            return DdlGenerator.Joined(columnIds.Select(id => MySqlDdlGenerator.Quote(table.ColumnName(id), options)));
        }

        /// <summary>A raw-SQL fragment, treated by the same rule the PostgreSQL generator applies.</summary>
        internal static string Expression(string expression)
        {
            // Defaults, check expressions and computed expressions all pass through the PostgreSQL
            // generator's rule, so any change there also changes the MySQL and MariaDB output.
            return PostgreSqlDdlGenerator.Expression(expression);
        }

        /// <summary>A constraint name, when it should be written out. Null means "write no name" — either
        /// it was never chosen, or it was generated and generated names are left out.</summary>
        private static string ConstraintName(string name, bool isGenerated, bool leaveOutGenerated)
        {
            // A blank name always gives null. A generated name gives null only when
            // leaveOutGenerated is set. For example, a generated name "x" gives null from
            // BuildCreate, which passes true, but "x" from Alter's re-adds, which pass false.
            if (DdlGenerator.Blank(name))
            {
                return null;
            }

            return isGenerated && leaveOutGenerated ? null : name;
        }

        /// <summary>
        /// An index's name: its own, or one built from the table name and the column names, cut to 64
        /// characters.
        /// </summary>
        private static string IndexName(TableDesign table, IndexDesign index)
        {
            // An explicit name is returned as it is, with no length cut. Without one, the name is
            // built from a prefix, the table name and every column name joined by the separator,
            // then cut to its first 64 characters. A 70-character result loses its last 6
            // characters. Alter calls this with the original design, so an unnamed index is
            // dropped under the name built from the original table and column names.
            if (!DdlGenerator.Blank(index.Name))
            {
                return index.Name;
            }

            string generated = kx.md.eT() + table.Name + kx.md.dK()
                + string.Join(kx.md.dK(), index.Columns.Select(c => table.ColumnName(c.ColumnId)));
            return generated.Length <= 64 ? generated : generated.Substring(0, 64);
        }

        /// <summary>The naming prefix of a constraint, empty when it has no name to write.</summary>
        private static string ConstraintPrefix(string name, DdlOptions options)
        {
            // With no name there is no prefix at all, so the clause starts directly at its
            // keyword. Otherwise the result is the constraint text, the quoted name and a
            // separator.
            return DdlGenerator.Blank(name) ? string.Empty : kx.md.et() + Quote(name, options) + kx.md.cB();
        }

        /// <summary>
        /// An option that is absent reads as false.
        /// </summary>
        private static bool HasFlag(ColumnDesign column, string option)
        {
            return column.Options.GetBool(option, false);
        }

        /// <summary>
        /// A column's type, with its type options appended.
        /// </summary>
        private static string ColumnType(ColumnDesign column)
        {
            // The base type is always formatted for ConnectionType.MySql, whatever the flavour, so
            // MariaDB columns get the same type spelling.
            string type = EngineTypes.Format(ConnectionType.MySql, column);
            string length = column.Options.Get(kx.md.eU());
            // The length option is added only when the formatted type has no '(' yet. A type that
            // already carries its own parenthesised size keeps it, and the length option is
            // ignored.
            if (!DdlGenerator.Blank(length) && type.IndexOf('(') < 0)
            {
                type += kx.md.BU() + length + kx.md.ad();
            }

            // The two flag suffixes are appended in this fixed order, after any length.
            if (HasFlag(column, kx.md.eu()))
            {
                type += kx.md.eV();
            }

            if (HasFlag(column, kx.md.ev()))
            {
                type += kx.md.eW();
            }

            return type;
        }

        /// <summary>
        /// A case-insensitive match on the column's type name; it decides whether a nullable column
        /// gets an explicit null marker.
        /// </summary>
        private static bool NeedsExplicitNull(ColumnDesign column)
        {
            return string.Equals(column.TypeName, kx.md.bN(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>One column of a <c>CREATE TABLE</c>.</summary>
        private static string ColumnDefinition(ColumnDesign column, DdlOptions options)
        {
            // The parts are written in this order: quoted name, type, character set, collation,
            // then either the computed part or the regular part, then the comment. The character
            // set always comes before the collation.
            StringBuilder sql = new StringBuilder(Quote(column.Name, options)).Append(' ').Append(ColumnType(column));
            string charset = column.Options.Get(kx.md.ew());
            string collation = column.Options.Get(kx.md.aQ());
            if (!DdlGenerator.Blank(charset))
            {
                sql.Append(kx.md.eX()).Append(charset);
            }

            if (!DdlGenerator.Blank(collation))
            {
                sql.Append(kx.md.ex()).Append(collation);
            }

            // A computed column gets its expression followed by one of two storage words, chosen
            // by the flag; the not-null text is added only when the column is not nullable.
            // Defaults, identity and the extra option are never written for computed columns.
            if (column.IsComputed)
            {
                sql.Append(kx.md.eY()).Append(Expression(column.ComputedExpression)).Append(kx.md.ey())
                 .Append(HasFlag(column, kx.md.y()) ? kx.md.ez() : kx.md.eZ());
                if (!column.IsNullable)
                {
                    sql.Append(kx.md.FA());
                }
            }
            else
            {
                // A column that is not nullable always gets the not-null text. A nullable column
                // gets the explicit null text only for the type matched by NeedsExplicitNull, and
                // nothing otherwise.
                sql.Append(column.IsNullable ? NeedsExplicitNull(column) ? kx.md.Fa() : string.Empty : kx.md.FA());
                // A default is skipped for an identity column even when one is set, so no
                // definition carries both.
                if (!DdlGenerator.Blank(column.DefaultValue) && !column.IsIdentity)
                {
                    sql.Append(kx.md.FB()).Append(Expression(column.DefaultValue));
                }

                if (column.IsIdentity)
                {
                    sql.Append(kx.md.Fb());
                }

                // The extra option is appended exactly as stored, with no quoting or escaping.
                string extra = column.Options.Get(kx.md.FC());
                if (!DdlGenerator.Blank(extra))
                {
                    sql.Append(kx.md.Fc()).Append(extra);
                }
            }

            // The comment is written for computed and regular columns alike, escaped through
            // Literal.
            if (!DdlGenerator.Blank(column.Description))
            {
                sql.Append(kx.md.FD()).Append(Literal(column.Description));
            }

            return sql.ToString();
        }

        /// <summary>A foreign key's <c>ON DELETE</c>/<c>ON UPDATE</c> clause. On MySQL
        /// <see cref="ReferentialAction.NoAction"/> is left out.</summary>
        private string ActionClause(string keyword, ReferentialAction action)
        {
            // On MySQL, NoAction leaves the clause out entirely; on MariaDB every action, NoAction
            // included, is written through ActionText. Both outgoing and incoming foreign keys use
            // this.
            if (action == ReferentialAction.NoAction && !this.IsMariaDb())
            {
                return string.Empty;
            }

            return kx.md.cB() + keyword + kx.md.cB() + DdlGenerator.ActionText(action);
        }

        /// <summary>A foreign key as <c>CONSTRAINT … FOREIGN KEY</c>.</summary>
        private string ForeignKeyClause(TableDesign table, ForeignKeyDesign foreignKey, DdlOptions options, string name)
        {
            // A null name gives no constraint prefix. Local columns are ids resolved through the
            // table, while referenced columns are plain names that are quoted directly. The delete
            // clause always comes before the update clause.
            StringBuilder sql = new StringBuilder();
            sql.Append(ConstraintPrefix(name, options)).Append(kx.md.Fd())
             .Append(ColumnList(table, foreignKey.ColumnIds, options)).Append(kx.md.FE())
             .Append(
                DdlGenerator.Blank(foreignKey.ReferencedSchema)
                    ? Quote(foreignKey.ReferencedTable, options)
                    : Quote(foreignKey.ReferencedSchema, options) + kx.md.C() + Quote(foreignKey.ReferencedTable, options))
             .Append(kx.md.o())
             .Append(DdlGenerator.Joined(foreignKey.ReferencedColumns.Select(c => MySqlDdlGenerator.Quote(c, options))))
             .Append(kx.md.ad());
            sql.Append(this.ActionClause(kx.md.Fe(), foreignKey.OnDelete)).Append(this.ActionClause(kx.md.FF(), foreignKey.OnUpdate));
            return sql.ToString();
        }

        /// <summary>An index's columns, each with its prefix length and direction.</summary>
        private static string IndexColumns(TableDesign table, IndexDesign index, DdlOptions options)
        {
            // For each column: its quoted name, then the prefix length in parentheses if one is
            // set, then the descending marker if it is descending. A column with prefix 10 that is
            // descending gets name, "(10)" wrapped in the parenthesis texts, and the marker. An
            // ascending column adds nothing.
            return DdlGenerator.Joined(
                index.Columns.Select(
                    c =>
                    MySqlDdlGenerator.Quote(table.ColumnName(c.ColumnId), options)
                    + (c.Prefix.HasValue ? kx.md.BU() + c.Prefix.Value.ToString() + kx.md.ad() : string.Empty)
                    + (c.Descending ? kx.md.kw() : string.Empty)));
        }

        /// <summary>The index kind written before the index: a named kind, <c>UNIQUE</c> or nothing.</summary>
        private static string IndexKindPrefix(IndexDesign index)
        {
            // The kind option is upper-cased, and a missing option reads as empty. Either of the
            // two matched kinds is written in place of the unique marker, so it wins over
            // IsUnique. Any other kind falls back to the unique marker or nothing.
            string kind = (index.Options.Get(kx.md.aw()) ?? string.Empty).ToUpperInvariant();
            if (kind == kx.md.CS() || kind == kx.md.Cs())
            {
                return kind + kx.md.cB();
            }

            return index.IsUnique ? kx.md.Ff() : string.Empty;
        }

        /// <summary>The explicit <c>USING</c> hint, empty for other kinds.</summary>
        private static string IndexUsing(IndexDesign index)
        {
            // Uses the same upper-cased kind as IndexKindPrefix. Only two kind values produce the
            // suffix; all others, and no kind at all, give an empty string.
            string kind = (index.Options.Get(kx.md.aw()) ?? string.Empty).ToUpperInvariant();
            return kind == kx.md.FG() || kind == kx.md.Fg() ? kx.md.FH() + kind : string.Empty;
        }

        /// <summary>One index inside a <c>CREATE TABLE</c>.</summary>
        private static string InlineIndex(TableDesign table, IndexDesign index, DdlOptions options)
        {
            // The same parts as CreateIndexStatement, minus the leading statement text and the
            // table name, for use inside the CREATE TABLE parentheses.
            return IndexKindPrefix(index) + kx.md.Fh() + Quote(IndexName(table, index), options) + kx.md.o()
                 + IndexColumns(table, index, options) + kx.md.ad() + IndexUsing(index);
        }

        /// <summary>
        /// A statement creating one index on an existing table.
        /// </summary>
        private static string CreateIndexStatement(TableDesign table, IndexDesign index, DdlOptions options, string tableName)
        {
            // The caller passes tableName already quoted, and it goes in as it is. The index name
            // is built from the design passed as table.
            return kx.md.FI() + IndexKindPrefix(index) + kx.md.Fh() + Quote(IndexName(table, index), options) + kx.md.Fi()
                 + tableName + kx.md.o() + IndexColumns(table, index, options) + kx.md.ad() + IndexUsing(index);
        }

        /// <summary>A <c>UNIQUE</c> constraint clause.</summary>
        private static string UniqueClause(TableDesign table, UniqueDesign unique, DdlOptions options, bool leaveOutGenerated)
        {
            // BuildCreate passes true, so generated names are dropped from CREATE TABLE. Alter
            // passes false, so re-added uniques keep their generated names.
            return ConstraintPrefix(ConstraintName(unique.Name, unique.NameIsGenerated, leaveOutGenerated), options) + kx.md.FJ()
                 + ColumnList(table, unique.ColumnIds, options) + kx.md.ad();
        }

        /// <summary>A <c>CHECK</c> constraint clause.</summary>
        private static string CheckClause(TableDesign table, CheckDesign check, DdlOptions options, bool leaveOutGenerated)
        {
            // The same naming rule as UniqueClause; the expression goes through the shared
            // Expression rule.
            return ConstraintPrefix(ConstraintName(check.Name, check.NameIsGenerated, leaveOutGenerated), options) + kx.md.Fj()
                 + Expression(check.Expression) + kx.md.ad();
        }

        /// <summary>The starting value of the table's identity column, 1 when it has none.</summary>
        private static long IdentitySeed(TableDesign table)
        {
            // Only the first identity column counts. A table with none reports 1, and BuildCreate
            // writes a seed only when the value is above 1.
            ColumnDesign identity = table.Columns.FirstOrDefault(c => c.IsIdentity);
            return identity == null ? 1L : identity.IdentitySeed;
        }

        public override IReadOnlyList<Statement> Create(TableDesign t, DdlOptions options = null)
        {
            // Null options become defaults. Table options are written, and no line-to-item mapping
            // is collected.
            DdlOptions opts = options ?? new DdlOptions();
            return this.BuildCreate(t, opts, TableName(t, opts), kx.md.FK(), null, true);
        }

        /// <summary>
        /// The <c>CREATE TABLE</c> statement. Each definition line's item is added to
        /// <paramref name="lineItems"/> when given; table options are written only when asked for.
        /// </summary>
        private IReadOnlyList<Statement> BuildCreate(TableDesign table, DdlOptions options, string name, string prefix,
            List<Guid?> lineItems, bool withTableOptions)
        {
            // lines and items grow together through add, so items[i] is the design item behind
            // definition line i.
            List<string> lines = new List<string>();
            List<Guid?> items = new List<Guid?>();
            Action<string, Guid?> add = (text, item) =>
            {
                lines.Add(text);
                items.Add(item);
            };

            foreach (ColumnDesign column in table.Columns)
            {
                add(ColumnDefinition(column, options), column.Id);
            }

            // A key is written only when it exists and has at least one column; a key with no
            // columns writes nothing.
            if (table.PrimaryKey != null && table.PrimaryKey.ColumnIds.Count > 0)
            {
                add(kx.md.Fk() + ColumnList(table, table.PrimaryKey.ColumnIds, options) + kx.md.ad(), table.PrimaryKey.Id);
            }

            // Definition lines come in this order: columns, primary key, uniques, indexes, checks,
            // foreign keys. Generated names are left out for uniques, checks and foreign keys.
            // Index names are always written, because IndexName makes one when none is set.
            foreach (UniqueDesign unique in table.Uniques)
            {
                add(UniqueClause(table, unique, options, true), unique.Id);
            }

            foreach (IndexDesign index in table.Indexes)
            {
                add(InlineIndex(table, index, options), index.Id);
            }

            foreach (CheckDesign check in table.Checks)
            {
                add(CheckClause(table, check, options, true), check.Id);
            }

            foreach (ForeignKeyDesign foreignKey in table.ForeignKeys)
            {
                add(this.ForeignKeyClause(table, foreignKey, options,
                    ConstraintName(foreignKey.Name, foreignKey.NameIsGenerated, true)), foreignKey.Id);
            }

            // The first text line holds the prefix, the name and the opening text. Each definition
            // follows on its own line, and every line but the last ends with the separator.
            // Provided prefix and name contain no line breaks, item i therefore sits on text line
            // i + 2, counting from 1.
            StringBuilder sql = new StringBuilder(prefix).Append(name).AppendLine(kx.md.o());
            for (int line = 0; line < lines.Count; line++)
            {
                sql.Append(kx.md.FL()).Append(lines[line]).AppendLine(line < lines.Count - 1 ? kx.md.at() : string.Empty);
            }

            // The table options follow the closing text in a fixed order: engine, character set,
            // collation, comment, and the seed only when it is above 1.
            sql.Append(kx.md.ad());
            if (withTableOptions)
            {
                string engine = table.Options.Get(kx.md.Fl());
                string charset = table.Options.Get(kx.md.ew());
                string collation = table.Options.Get(kx.md.aQ());
                if (!DdlGenerator.Blank(engine))
                {
                    sql.Append(kx.md.FM()).Append(engine);
                }

                if (!DdlGenerator.Blank(charset))
                {
                    sql.Append(kx.md.Fm()).Append(charset);
                }

                if (!DdlGenerator.Blank(collation))
                {
                    sql.Append(kx.md.FN()).Append(collation);
                }

                if (!DdlGenerator.Blank(table.Description))
                {
                    sql.Append(kx.md.Fn()).Append(Literal(table.Description));
                }

                if (IdentitySeed(table) > 1L)
                {
                    sql.Append(kx.md.FO()).Append(IdentitySeed(table));
                }
            }

            // The caller's list is filled only after every line is built, in the same order as the
            // lines.
            if (lineItems != null)
            {
                lineItems.AddRange(items);
            }

            // Always exactly one statement, of kind CreateTable.
            return new Statement[] { new Statement { Kind = StatementKind.CreateTable, Text = sql.ToString() } };
        }

        /// <summary>
        /// The certifying check: the anonymised table is created under a random temporary name, without
        /// its table options and without the indexes of the kind the check leaves out. Each definition line
        /// is mapped back to its item; notes tell what was left out.
        /// </summary>
        public override CheckScript CreateForCheck(TableDesign table, DdlOptions options = null,
            bool includeForeignKeys = true)
        {
            // Works on the design returned by Anonymous. Indexes whose kind matches the CS kind,
            // ignoring case, are removed from that design, and the count is kept for a note.
            DdlOptions opts = options ?? new DdlOptions();
            TableDesign copy = DdlGenerator.Anonymous(table, false);
            int removed = copy.Indexes.RemoveAll(
                index => string.Equals(index.Options.Get(kx.md.aw()), kx.md.CS(), StringComparison.OrdinalIgnoreCase));
            // A fixed prefix plus the first 8 characters of a new Guid. The name is wrapped in the
            // marker directly rather than through Quote, so QuoteAll and Keywords play no part.
            string name = kx.md.Fo() + Guid.NewGuid().ToString(kx.md.FP()).Substring(0, 8);
            List<Guid?> items = new List<Guid?>();

            // Table options are suppressed, and items receives one entry per definition line.
            List<Statement> statements = new List<Statement>(this.BuildCreate(copy, opts,
                kx.md.eQ() + name + kx.md.eQ(), kx.md.Fp(), items, false));
            List<CheckLine> lines = new List<CheckLine>();
            for (int line = 0; line < items.Count; line++)
            {
                lines.Add(new CheckLine { StatementIndex = 0, Line = line + 2, ItemId = items[line] });
            }

            CheckScript script = new CheckScript { Statements = statements, Lines = lines };
            // The note's wording depends on the flavour. The foreign-key note is decided by the
            // input table's foreign keys, not by the anonymised design.
            if (removed > 0)
            {
                script.Notes.Add(kx.md.FQ() + (this.IsMariaDb() ? kx.md.Ba() : kx.md.BA()) + kx.md.Fq());
            }

            if (table.ForeignKeys.Count > 0)
            {
                script.Notes.Add(kx.md.FR() + (this.IsMariaDb() ? kx.md.Ba() : kx.md.BA()) + kx.md.Fr());
            }

            return script;
        }

        private string DropCheck(string tableName, string name, DdlOptions options)
        {
            // The drop syntax for a check differs between the two flavours; the table name arrives
            // already quoted.
            return kx.md.FS() + tableName + (this.IsMariaDb() ? kx.md.FT() : kx.md.Fs()) + Quote(name, options);
        }

        /// <summary>The edit route: the statements that turn the original table into the edited one.</summary>
        public override AlterResult Alter(TableDesign original, TableDesign edited, SchemaDiff diff,
            DdlOptions options)
        {
            // Null options become defaults. A null diff fails at IsEmpty, and an empty diff
            // returns no statements.
            DdlOptions opts = options ?? new DdlOptions();
            if (diff.IsEmpty)
            {
                return new AlterResult(new Statement[0], null);
            }

            List<Statement> statements = new List<Statement>();
            string table = TableName(original, opts);

            // Looks a column up in the original design; it returns null for columns that exist
            // only in the edited design, which is why most uses below test for null.
            Func<Guid, ColumnDesign> before = original.ColumnById;
            // Each set reads ItemId.Value, so every column change of these kinds must carry an
            // item id.
            HashSet<Guid> dropped = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDropped).Select(c => c.ItemId.Value));
            HashSet<Guid> typeChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnTypeChanged).Select(c => c.ItemId.Value));
            HashSet<Guid> nullChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnNullabilityChanged).Select(c => c.ItemId.Value));
            HashSet<Guid> defaultChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDefaultChanged).Select(c => c.ItemId.Value));
            HashSet<Guid> identityChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnIdentityChanged).Select(c => c.ItemId.Value));
            HashSet<Guid> commentChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDescriptionChanged).Select(c => c.ItemId.Value));
            HashSet<Guid> optionsChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnOptionsChanged).Select(c => c.ItemId.Value));
            // Compares six option keys ordinally, treating a missing value as empty. Columns
            // missing from either design never count. A ColumnOptionsChanged entry that differs
            // only in other keys is not rebuilt, though it still counts as modified later.
            Func<Guid, bool> optionsDiffer = id =>
            {
                ColumnDesign was = before(id);
                ColumnDesign now = edited.ColumnById(id);
                if (was == null || now == null)
                {
                    return false;
                }

                foreach (string option in new[] { kx.md.eu(), kx.md.ev(), kx.md.ew(), kx.md.aQ(), kx.md.BV(), kx.md.eU() })
                {
                    if (!string.Equals(was.Options.Get(option) ?? string.Empty, now.Options.Get(option) ?? string.Empty,
                        StringComparison.Ordinal))
                    {
                        return true;
                    }
                }

                return false;
            };
            // rebuilt holds type changes plus options changes that pass optionsDiffer.
            // changedColumns adds identity changes and decides which foreign keys and incoming
            // references are dropped.
            HashSet<Guid> rebuilt = new HashSet<Guid>(typeChanged.Concat(optionsChanged.Where(optionsDiffer)));
            HashSet<Guid> changedColumns = new HashSet<Guid>(rebuilt.Concat(identityChanged));
            List<SchemaChange> renames = diff.Of(ChangeKind.ColumnRenamed).ToList();
            HashSet<Guid> renamed = new HashSet<Guid>(renames.Select(c => c.ItemId.Value));
            HashSet<Guid> added = new HashSet<Guid>(diff.Of(ChangeKind.ColumnAdded).Select(c => c.ItemId.Value));
            HashSet<Guid> computedChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnComputedChanged).Select(c => c.ItemId.Value));
            // A rebuilt column that was computed and still exists is treated as a computed change,
            // so it is dropped and added again rather than modified in place.
            foreach (Guid columnId in rebuilt)
            {
                ColumnDesign was = before(columnId);
                if (was != null && was.IsComputed && edited.ColumnById(columnId) != null)
                {
                    computedChanged.Add(columnId);
                }
            }

            // Only computed changes on columns present in both designs are recreated; the others
            // are plain adds or drops.
            HashSet<Guid> recreated = new HashSet<Guid>(
                computedChanged.Where(id => before(id) != null && edited.ColumnById(id) != null));
            // Columns whose old name or old definition no longer holds: dropped, rebuilt or
            // renamed.
            HashSet<Guid> affected = new HashSet<Guid>(dropped.Concat(rebuilt).Concat(renamed));

            // a computed column that mentions an affected or recreated column is recreated too
            bool grew = true;
            // Repeats until a pass adds nothing. The set only grows and is bounded by the column
            // count, so the loop ends. Matching is by old names from the original design. For
            // example, if A is renamed, computed B mentions A and computed C mentions B, then B
            // joins because of A and C because of B, in the same pass or the next.
            while (grew)
            {
                grew = false;
                foreach (ColumnDesign column in original.Columns.Where(
                    c => c.IsComputed && !recreated.Contains(c.Id) && edited.ColumnById(c.Id) != null))
                {
                    if (affected.Concat(recreated).Any(
                        id => before(id) != null && before(id).Id != column.Id
                            && DdlGenerator.Mentions(column.ComputedExpression, before(id).Name)))
                    {
                        recreated.Add(column.Id);
                        grew = true;
                    }
                }
            }

            // Requires an original key and a drop or change that is more than a rename; a key
            // rename alone leaves keyChanged false.
            bool keyChanged = original.PrimaryKey != null
                && diff.Of(ChangeKind.PrimaryKeyDropped, ChangeKind.PrimaryKeyChanged).Any(
                    c => c.ItemId == original.PrimaryKey.Id && !c.IsRenameOnly);
            // Rename-only changes are left out here; they become rename statements near the end
            // instead of a drop and re-add.
            List<UniqueDesign> uniqueDrops = original.Uniques.Where(
                    u => diff.Of(ChangeKind.UniqueDropped, ChangeKind.UniqueChanged).Any(
                        c => c.ItemId == u.Id && !c.IsRenameOnly))
                .ToList();
            // Any change to a foreign key counts, even a rename-only one. A surviving foreign key
            // also counts when one of its columns has a type, option or identity change, so it is
            // dropped before that column is altered and added back after.
            List<ForeignKeyDesign> foreignKeyDrops = original.ForeignKeys.Where(
                    fk => diff.Of(ChangeKind.ForeignKeyDropped, ChangeKind.ForeignKeyChanged).Any(c => c.ItemId == fk.Id)
                        || (edited.ForeignKeys.Any(other => other.Id == fk.Id)
                            && fk.ColumnIds.Any(changedColumns.Contains)))
                .ToList();
            // Surviving checks that mention a dropped column's old name are dropped. On MySQL,
            // checks that mention a renamed column's old name are dropped too; on MariaDB, renames
            // never trigger this.
            List<CheckDesign> checkDrops = original.Checks.Where(
                    ck => diff.Of(ChangeKind.CheckDropped, ChangeKind.CheckChanged).Any(c => c.ItemId == ck.Id)
                        || (edited.Checks.Any(other => other.Id == ck.Id)
                            && dropped.Concat(this.IsMariaDb() ? new Guid[0] : renamed.ToArray())
                                .Any(id => before(id) != null && DdlGenerator.Mentions(ck.Expression, before(id).Name))))
                .ToList();
            // Only non-rename changes count; rename-only index changes are handled as renames
            // further down.
            List<IndexDesign> indexDrops = original.Indexes.Where(
                    ix => diff.Of(ChangeKind.IndexDropped, ChangeKind.IndexChanged).Any(
                        c => c.ItemId == ix.Id && !c.IsRenameOnly))
                .ToList();
            // Collects old column names, ignoring case, that other tables' foreign keys might
            // point at. These are dropped or changed columns, key columns when the key changes,
            // columns of dropped uniques, and columns of dropped unique indexes.
            HashSet<string> referenced = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Guid columnId in dropped.Concat(changedColumns))
            {
                if (before(columnId) != null)
                {
                    referenced.Add(before(columnId).Name);
                }
            }

            if (keyChanged)
            {
                foreach (Guid columnId in original.PrimaryKey.ColumnIds)
                {
                    referenced.Add(original.ColumnName(columnId));
                }
            }

            foreach (UniqueDesign unique in uniqueDrops)
            {
                foreach (Guid columnId in unique.ColumnIds)
                {
                    referenced.Add(original.ColumnName(columnId));
                }
            }

            foreach (IndexDesign index in indexDrops.Where(i => i.IsUnique))
            {
                foreach (IndexColumnDesign indexColumn in index.Columns)
                {
                    referenced.Add(original.ColumnName(indexColumn.ColumnId));
                }
            }

            // IncomingForeignKeys must be set in the options. An incoming key is caught when any
            // of its parent columns is in referenced.
            List<IncomingForeignKey> incoming = opts.IncomingForeignKeys
                .Where(fk => fk.ParentColumns.Any(referenced.Contains)).ToList();
            foreach (IncomingForeignKey foreignKey in incoming)
            {
                // Incoming keys are dropped first, before any change here. The risk code marks
                // whether IncomingParents finds parents in the edited design, in which case the
                // key is added back at the end, or finds none, in which case it is not re-added.
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.DropConstraint,
                        RiskCode = DdlGenerator.IncomingParents(original, edited, foreignKey) != null ? kx.md.EG()
                            : kx.md.EH(),
                        Text = kx.md.FS() + QualifiedName(foreignKey.ChildSchema, foreignKey.ChildTable, opts) + kx.md.Ft()
                            + Quote(foreignKey.Name, opts)
                    });
            }

            // Columns that lose identity and are not recreated are first rewritten from a clone of
            // their old definition with only IsIdentity cleared. This runs before any constraint,
            // key or index drop. Any new type or nullability comes later, in the modify step.
            foreach (ColumnDesign column in edited.Columns)
            {
                ColumnDesign was = before(column.Id);
                if (was != null && !recreated.Contains(column.Id) && was.IsIdentity && !column.IsIdentity)
                {
                    ColumnDesign demoted = was.Clone();
                    demoted.IsIdentity = false;
                    statements.Add(
                        new Statement
                        {
                            Kind = StatementKind.AlterColumn,
                            ItemId = column.Id,
                            Text = kx.md.FS() + table + kx.md.FU() + ColumnDefinition(demoted, opts),
                            Note = kx.md.Fu()
                        });
                }
            }

            // Drops run in this order: foreign keys, checks, uniques, primary key, then indexes.
            // All of them come before column drops.
            foreach (ForeignKeyDesign foreignKey in foreignKeyDrops)
            {
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, ItemId = foreignKey.Id,
                    Text = kx.md.FS() + table + kx.md.Ft() + Quote(foreignKey.Name, opts) });
            }

            foreach (CheckDesign check in checkDrops)
            {
                // DropCheck picks the syntax for the flavour; the stored name is used even when it
                // was generated.
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, ItemId = check.Id,
                    Text = this.DropCheck(table, check.Name, opts) });
            }

            foreach (UniqueDesign unique in uniqueDrops)
            {
                // Drops by the stored name, including generated ones.
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, ItemId = unique.Id,
                    Text = kx.md.FS() + table + kx.md.FV() + Quote(unique.Name, opts) });
            }

            // When the key is rebuilt, no separate drop is issued. The add statement later picks a
            // different text for that case.
            bool keyRebuilt = keyChanged && edited.PrimaryKey != null && edited.PrimaryKey.ColumnIds.Count > 0;
            if (keyChanged && !keyRebuilt)
            {
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, ItemId = original.PrimaryKey.Id,
                    Text = kx.md.FS() + table + kx.md.Fv() });
            }

            foreach (IndexDesign index in indexDrops)
            {
                // An unnamed index is dropped under the name IndexName builds from the original
                // design.
                statements.Add(new Statement { Kind = StatementKind.DropIndex, ItemId = index.Id,
                    Text = kx.md.FS() + table + kx.md.FV() + Quote(IndexName(original, index), opts) });
            }

            // Computed columns are dropped first, in reverse original order, then plain columns in
            // original order. This way a plain column is removed only after the computed columns
            // being dropped with it.
            foreach (ColumnDesign column in
                original.Columns.Where(c => dropped.Contains(c.Id) || recreated.Contains(c.Id))
                    .OrderBy(c => c.IsComputed ? 0 : 1)
                    .ThenBy(c => c.IsComputed ? -original.Columns.IndexOf(c) : original.Columns.IndexOf(c)))
            {
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.DropColumn,
                        ItemId = column.Id,
                        RiskCode = dropped.Contains(column.Id) ? kx.md.dM()
                            : computedChanged.Contains(column.Id) ? kx.md.dU()
                            : null,
                        Text = kx.md.FS() + table + kx.md.FW() + Quote(column.Name, opts)
                    });
            }

            // Recreated columns are skipped because their add below already uses the new name.
            // Before and After are cast to ColumnDesign, so a column rename must carry both.
            foreach (SchemaChange change in renames.Where(c => !recreated.Contains(c.ItemId.Value)))
            {
                ColumnDesign oldColumn = (ColumnDesign)change.Before, newColumn = (ColumnDesign)change.After;
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.RenameColumn,
                        ItemId = newColumn.Id,
                        Text = kx.md.FS() + table + kx.md.Fw() + Quote(oldColumn.Name, opts) + kx.md.FX() + Quote(newColumn.Name, opts)
                    });
            }

            // Covers columns present before and after that are neither added nor recreated. A
            // column that gains identity is held back and altered only after the keys and indexes
            // are added again. Any other type, nullability, comment or options change rewrites the
            // full definition, default included. A change to the default alone uses the lighter
            // default statement.
            List<ColumnDesign> promoted = new List<ColumnDesign>();
            foreach (ColumnDesign column in edited.Columns.Where(
                c => !added.Contains(c.Id) && !recreated.Contains(c.Id) && before(c.Id) != null))
            {
                ColumnDesign was = before(column.Id);
                bool becomesIdentity = !was.IsIdentity && column.IsIdentity;
                bool modified = typeChanged.Contains(column.Id) || nullChanged.Contains(column.Id)
                    || commentChanged.Contains(column.Id) || optionsChanged.Contains(column.Id);
                if (becomesIdentity)
                {
                    promoted.Add(column);
                }
                else if (modified)
                {
                    statements.Add(
                        new Statement
                        {
                            Kind = StatementKind.AlterColumn,
                            ItemId = column.Id,
                            RiskCode = RiskList.ColumnChangeRisk(this.Engine, was, column),
                            Text = kx.md.FS() + table + kx.md.FU() + ColumnDefinition(column, opts)
                        });
                }
                else if (defaultChanged.Contains(column.Id) && !column.IsComputed)
                {
                    statements.Add(
                        new Statement
                        {
                            Kind = StatementKind.AddDefault,
                            ItemId = column.Id,
                            Text = kx.md.FS() + table + kx.md.Fx() + Quote(column.Name, opts)
                                + (DdlGenerator.Blank(column.DefaultValue) ? kx.md.Fy()
                                    : kx.md.FY() + Expression(column.DefaultValue))
                        });
                }
            }

            // added and recreated columns, each placed after its predecessor when that one is already present
            List<Guid> landed = original.Columns.Where(c => !dropped.Contains(c.Id) && !recreated.Contains(c.Id))
                .Select(c => c.Id).ToList();
            // Added and recreated columns are placed with plain columns first and computed ones
            // last, each group in edited order. A computed column is therefore added after any
            // plain column added in the same run.
            foreach (ColumnDesign column in edited.Columns.Where(c => added.Contains(c.Id) || recreated.Contains(c.Id))
                .OrderBy(c => c.IsComputed ? 1 : 0)
                .ThenBy(c => edited.Columns.IndexOf(c)))
            {
                // Position 0 gets the first-position clause. A column whose edited predecessor has
                // already landed, and is not the last landed column, is placed right after it.
                // Otherwise the column is appended with no clause. For example, with edited [A, X,
                // B] and landed [A, B], X is placed after A and landed becomes [A, X, B]. If the
                // predecessor is last or has not landed yet, X simply goes to the end, and the
                // reorder step below fixes it.
                int position = edited.Columns.IndexOf(column);
                Guid? previous = position <= 0 ? (Guid?)null : edited.Columns[position - 1].Id;
                string placement = string.Empty;
                if (position == 0)
                {
                    placement = kx.md.FZ();
                    landed.Insert(0, column.Id);
                }
                else if (landed.Contains(previous.Value) && landed.IndexOf(previous.Value) < landed.Count - 1)
                {
                    placement = kx.md.Fz() + Quote(edited.ColumnName(previous.Value), opts);
                    landed.Insert(landed.IndexOf(previous.Value) + 1, column.Id);
                }
                else
                {
                    landed.Add(column.Id);
                }

                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.AddColumn,
                        ItemId = column.Id,
                        RiskCode = !column.IsComputed && !column.IsNullable && DdlGenerator.Blank(column.DefaultValue)
                                && !column.IsIdentity && added.Contains(column.Id) ? kx.md.dr() : null,
                        Text = kx.md.FS() + table + kx.md.fA() + ColumnDefinition(column, opts) + placement
                    });
            }

            // columns outside the longest run already in the edited order are moved into place
            if (landed.Count == edited.Columns.Count)
            {
                // Runs only when landed has as many columns as the edited design. positions gives
                // each column its edited index, and order lists those indexes in the current
                // landed order.
                Dictionary<Guid, int> positions = edited.Columns.Select((c, i) => new { Id = c.Id, Position = i })
                    .ToDictionary(p => p.Id, p => p.Position);
                List<int> order = landed.Select(id => positions[id]).ToList();
                // Longest increasing run, found in quadratic time. length[i] is the longest run
                // ending at i, and link[i] is its predecessor, or -1. Ties keep the earliest best
                // because the test is strict. For order [0, 2, 1, 3], lengths are [1, 2, 2, 3] and
                // best is 3, with link[3] = 1 and link[1] = 0.
                int[] length = new int[order.Count], link = new int[order.Count];
                int best = 0;
                for (int current = 0; current < order.Count; current++)
                {
                    length[current] = 1;
                    link[current] = -1;
                    for (int earlier = 0; earlier < current; earlier++)
                    {
                        if (order[earlier] < order[current] && length[earlier] + 1 > length[current])
                        {
                            length[current] = length[earlier] + 1;
                            link[current] = earlier;
                        }
                    }

                    if (order.Count > 0 && length[current] > length[best])
                    {
                        best = current;
                    }
                }

                HashSet<Guid> kept = new HashSet<Guid>();
                // Follows link back from best. In the example this keeps the columns at edited
                // positions 3, 2 and 0, so only the column at position 1 moves.
                for (int current = order.Count > 0 ? best : -1; current >= 0; current = link[current])
                {
                    kept.Add(landed[current]);
                }

                // Goes through edited positions in ascending order, so a moved column's
                // predecessor has already been put in place. Each moved column is reinserted after
                // its predecessor in landed and gets a modify statement with its full edited
                // definition plus placement.
                for (int position = 0; position < edited.Columns.Count; position++)
                {
                    Guid columnId = edited.Columns[position].Id;
                    if (!kept.Contains(columnId))
                    {
                        landed.Remove(columnId);
                        landed.Insert(position == 0 ? 0 : landed.IndexOf(edited.Columns[position - 1].Id) + 1, columnId);
                        statements.Add(
                            new Statement
                            {
                                Kind = StatementKind.AlterColumn,
                                ItemId = columnId,
                                Text = kx.md.FS() + table + kx.md.FU() + ColumnDefinition(edited.Columns[position], opts)
                                    + (position == 0 ? kx.md.FZ()
                                        : kx.md.Fz() + Quote(edited.Columns[position - 1].Name, opts))
                            });
                    }
                }
            }

            // The key is added when the edited key has columns and it was either changed or newly
            // added. keyRebuilt picks the text that replaces the old key in one statement.
            if (edited.PrimaryKey != null && edited.PrimaryKey.ColumnIds.Count > 0
                && (keyChanged || diff.Of(ChangeKind.PrimaryKeyAdded).Any(c => c.ItemId == edited.PrimaryKey.Id)))
            {
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.AddConstraint,
                        ItemId = edited.PrimaryKey.Id,
                        Text = kx.md.FS() + table
                            + (keyRebuilt ? kx.md.fB() : kx.md.fa())
                            + ColumnList(edited, edited.PrimaryKey.ColumnIds, opts) + kx.md.ad()
                    });
            }

            // Uniques are re-added when they were dropped above or are new. Passing false keeps
            // generated names.
            foreach (UniqueDesign unique in edited.Uniques.Where(
                u => uniqueDrops.Any(d => d.Id == u.Id)
                    || diff.Of(ChangeKind.UniqueAdded).Any(c => c.ItemId == u.Id)))
            {
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.AddConstraint,
                        ItemId = unique.Id,
                        Text = kx.md.FS() + table + kx.md.fb() + UniqueClause(edited, unique, opts, false)
                    });
            }

            // Indexes are re-created from the edited design by the same rule as uniques. The table
            // name is the original one, because the table rename comes last.
            foreach (IndexDesign index in edited.Indexes.Where(
                ix => indexDrops.Any(d => d.Id == ix.Id)
                    || diff.Of(ChangeKind.IndexAdded).Any(c => c.ItemId == ix.Id)))
            {
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.CreateIndex,
                        ItemId = index.Id,
                        Text = CreateIndexStatement(edited, index, opts, table)
                    });
            }

            // Identity is promoted only after keys and indexes exist again, with a note attached.
            foreach (ColumnDesign column in promoted)
            {
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.AlterColumn,
                        ItemId = column.Id,
                        Note = kx.md.fC(),
                        Text = kx.md.FS() + table + kx.md.FU() + ColumnDefinition(column, opts)
                    });
            }

            // Checks come back after columns and keys, including those dropped only because a
            // column they mention was dropped or, on MySQL, renamed.
            foreach (CheckDesign check in edited.Checks.Where(
                ck => checkDrops.Any(d => d.Id == ck.Id)
                    || diff.Of(ChangeKind.CheckAdded).Any(c => c.ItemId == ck.Id)))
            {
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.AddConstraint,
                        ItemId = check.Id,
                        Text = kx.md.FS() + table + kx.md.fb() + CheckClause(edited, check, opts, false)
                    });
            }

            // Foreign keys come back after all other constraints, with generated names written.
            foreach (ForeignKeyDesign foreignKey in edited.ForeignKeys.Where(
                fk => foreignKeyDrops.Any(d => d.Id == fk.Id)
                    || diff.Of(ChangeKind.ForeignKeyAdded).Any(c => c.ItemId == fk.Id)))
            {
                statements.Add(
                    new Statement
                    {
                        Kind = StatementKind.AddConstraint,
                        ItemId = foreignKey.Id,
                        Text = kx.md.FS() + table + kx.md.fb() + this.ForeignKeyClause(edited, foreignKey, opts,
                                ConstraintName(foreignKey.Name, foreignKey.NameIsGenerated, false))
                    });
            }

            // Only incoming keys that IncomingParents can point at parent columns in the edited
            // design are re-added. They reference the original table name, because the table
            // rename is the last statement.
            foreach (IncomingForeignKey foreignKey in incoming)
            {
                List<string> parents = DdlGenerator.IncomingParents(original, edited, foreignKey);
                if (parents != null)
                {
                    statements.Add(
                        new Statement { Kind = StatementKind.AddConstraint,
                            RiskCode = kx.md.EG(), Text = this.IncomingForeignKeyClause(foreignKey, original, parents, opts) });
                }
            }

            // Rename-only unique and index changes become a single rename from the Before name to
            // the After name, in place of the drop and add they skipped earlier.
            foreach (
                SchemaChange change in
                    diff.Of(ChangeKind.UniqueChanged, ChangeKind.IndexChanged).Where(c => c.IsRenameOnly))
            {
                statements.Add(
                    new Statement
                    {
                        Kind = change.Kind == ChangeKind.UniqueChanged ? StatementKind.ReplaceConstraint
                            : StatementKind.ReplaceIndex,
                        ItemId = change.ItemId,
                        Text = kx.md.FS() + table + kx.md.fc() + Quote(((ItemDesign)change.Before).Name, opts) + kx.md.FX()
                            + Quote(((ItemDesign)change.After).Name, opts)
                    });
            }

            // A null description is written as an empty literal.
            if (diff.Has(ChangeKind.TableDescriptionChanged))
            {
                statements.Add(new Statement
                {
                    Kind = StatementKind.Description,
                    Text = kx.md.FS() + table + kx.md.fD() + Literal(edited.Description ?? string.Empty)
                });
            }

            // Only the first identity column in the edited design is considered.
            ColumnDesign identity = edited.Columns.FirstOrDefault(c => c.IsIdentity);
            ColumnDesign identityBefore = identity == null ? null : before(identity.Id);
            if (identity != null)
            {
                // A seed statement is issued when an existing identity column's seed changes to a
                // value above 0, or when a column that is new or newly identity has a seed above
                // 1. For example, a change from 1 to 100 emits the statement, while a new identity
                // column with seed 1 does not.
                if ((identityBefore != null && identityBefore.IsIdentity
                        && identityBefore.IdentitySeed != identity.IdentitySeed && identity.IdentitySeed > 0)
                    || ((identityBefore == null || !identityBefore.IsIdentity) && identity.IdentitySeed > 1))
                {
                    statements.Add(
                        new Statement
                        {
                            Kind = StatementKind.AlterColumn,
                            ItemId = identity.Id,
                            Note = kx.md.fd(),
                            Text = kx.md.FS() + table + kx.md.fE() + identity.IdentitySeed.ToString()
                        });
                }
            }

            // Comes last, so every statement above still targets the old name. Only the table
            // names are compared, ordinally, so a case-only change renames and a schema-only
            // difference does not.
            if (!string.Equals(original.Name, edited.Name, StringComparison.Ordinal))
            {
                statements.Add(new Statement
                {
                    Kind = StatementKind.RenameTable,
                    Text = kx.md.fe() + table + kx.md.FX() + TableName(edited, opts)
                });
            }

            // The second value of the result is always null here.
            return new AlterResult(statements, null);
        }

        /// <summary>
        /// Adds the constraint back on the child table, pointing at the parent table under its
        /// original name with the parent columns IncomingParents resolved. The delete and update
        /// actions follow the same flavour rule as outgoing keys.
        /// </summary>
        private string IncomingForeignKeyClause(IncomingForeignKey foreignKey, TableDesign parent, List<string> parentColumns,
            DdlOptions options)
        {
            StringBuilder sql = new StringBuilder(kx.md.FS())
                .Append(QualifiedName(foreignKey.ChildSchema, foreignKey.ChildTable, options)).Append(kx.md.fF())
                .Append(Quote(foreignKey.Name, options))
                .Append(kx.md.ff()).Append(DdlGenerator.Joined(foreignKey.ChildColumns.Select(c => Quote(c, options))))
                .Append(kx.md.FE())
                .Append(TableName(parent, options))
                .Append(kx.md.o()).Append(DdlGenerator.Joined(parentColumns.Select(c => Quote(c, options)))).Append(kx.md.ad());
            sql.Append(this.ActionClause(kx.md.Fe(), foreignKey.OnDelete)).Append(this.ActionClause(kx.md.FF(), foreignKey.OnUpdate));
            return sql.ToString();
        }

        private static string QualifiedName(string schema, string name, DdlOptions options)
        {
            // The same shape as TableName, for schema and name strings that belong to another
            // table.
            return DdlGenerator.Blank(schema)
                ? Quote(name, options)
                : Quote(schema, options) + kx.md.C() + Quote(name, options);
        }

        /// <summary>
        /// Words that are always quoted.
        /// </summary>
        private static readonly HashSet<string> Keywords
            = new HashSet<string>(
                StringComparer.OrdinalIgnoreCase)
              {
                  kx.md.fG(), kx.md.fg(), kx.md.fH(),
                  kx.md.fh(), kx.md.fI(), kx.md.fi(),
                  kx.md.fJ(), kx.md.fj(), kx.md.fK(),
                  kx.md.fk(), kx.md.bo(), kx.md.fL(), kx.md.W(), kx.md.fl(),
                  kx.md.fM(), kx.md.fm(), kx.md.af(),
                  kx.md.fN(), kx.md.fn(), kx.md.u(),
                  kx.md.fO(), kx.md.fo(), kx.md.fP(),
                  kx.md.fp(), kx.md.fQ(), kx.md.fq(),
                  kx.md.fR(), kx.md.fr(), kx.md.fS(),
                  kx.md.fs(), kx.md.fT(), kx.md.ft(),
                  kx.md.fU(), kx.md.fu(), kx.md.fV(),
                  kx.md.fv(), kx.md.fW(), kx.md.fw(),
                  kx.md.fX(), kx.md.bT(), kx.md.fx(),
                  kx.md.fY(), kx.md.fy(), kx.md.fZ(),
                  kx.md.fz(), kx.md.GA(), kx.md.Ga(),
                  kx.md.GB(), kx.md.Gb(), kx.md.GC(),
                  kx.md.bs(),
                  kx.md.Gc(), kx.md.GD(), kx.md.Gd(),
                  kx.md.GE(), kx.md.Ge(), kx.md.GF(),
                  kx.md.Gf(), kx.md.GG(), kx.md.Gg(),
                  kx.md.GH(), kx.md.Gh(), kx.md.GI(),
                  kx.md.bS(), kx.md.Gi(), kx.md.GJ(),
                  kx.md.Gj(), kx.md.aF(), kx.md.CS(),
                  kx.md.GK(), kx.md.Gk(), kx.md.GL(),
                  kx.md.Gl(), kx.md.GM(),
                  kx.md.Gm(), kx.md.GN(), kx.md.Gn(),
                  kx.md.GO(), kx.md.Go(), kx.md.GP(),
                  kx.md.Gp(), kx.md.GQ(), kx.md.Gq(),
                  kx.md.GR(), kx.md.Gr(), kx.md.t(), kx.md.U(), kx.md.GS(), kx.md.Gs(),
                  kx.md.GT(), kx.md.Gt(), kx.md.GU(),
                  kx.md.Gu(), kx.md.GV(), kx.md.Gv(),
                  kx.md.GW(), kx.md.Gw(), kx.md.GX(),
                  kx.md.Gx(), kx.md.GY(), kx.md.Gy(),
                  kx.md.GZ(), kx.md.Gz(), kx.md.gA(),
                  kx.md.ga(), kx.md.gB(), kx.md.gb(),
                  kx.md.gC(), kx.md.gc(), kx.md.gD(),
                  kx.md.gd(), kx.md.gE(), kx.md.ge(),
                  kx.md.gF(), kx.md.gf(), kx.md.gG(),
                  kx.md.gg(), kx.md.gH(), kx.md.gh(),
                  kx.md.gI(), kx.md.Y(), kx.md.gi(),
                  kx.md.gJ(), kx.md.gj(), kx.md.gK(),
                  kx.md.gk(), kx.md.gL(), kx.md.gl(),
                  kx.md.gM(), kx.md.gm(), kx.md.gN(),
                  kx.md.gn(), kx.md.gO(), kx.md.go(),
                  kx.md.gP(), kx.md.gp(), kx.md.gQ(),
                  kx.md.gq(), kx.md.gR(), kx.md.w(), kx.md.gr(), kx.md.gS(), kx.md.gs(), kx.md.gT(),
                  kx.md.gt(), kx.md.gU(), kx.md.gu(),
                  kx.md.gV(), kx.md.aH(), kx.md.gv(), kx.md.gW(), kx.md.gw(),
                  kx.md.gX(), kx.md.gx(), kx.md.gY(),
                  kx.md.gy(), kx.md.gZ(), kx.md.aE(), kx.md.gz(), kx.md.HA(), kx.md.Ha(), kx.md.HB(),
                  kx.md.Hb(), kx.md.bP(), kx.md.Cs(),
                  kx.md.HC(), kx.md.Hc(), kx.md.HD(),
                  kx.md.Hd(), kx.md.ez(), kx.md.HE(),
                  kx.md.He(), kx.md.HF(), kx.md.Hf(),
                  kx.md.HG(), kx.md.bp(), kx.md.Hg(), kx.md.HH(), kx.md.Hh(), kx.md.HI(), kx.md.Hi(),
                  kx.md.HJ(), kx.md.Hj(), kx.md.HK(),
                  kx.md.Hk(), kx.md.HL(), kx.md.Hl(),
                  kx.md.HM(), kx.md.Hm(), kx.md.HN(),
                  kx.md.Hn(), kx.md.HO(), kx.md.Ho(),
                  kx.md.HP(), kx.md.Hp(),
                  kx.md.bq(), kx.md.HQ(), kx.md.Hq(), kx.md.eZ(), kx.md.HR(), kx.md.Hr(),
                  kx.md.HS(), kx.md.Hs(), kx.md.HT(),
                  kx.md.Ht(), kx.md.HU(), kx.md.Hu(), kx.md.HV()
              };

        /// <summary>A plain identifier, which needs no quoting unless it is a keyword.</summary>
        private static readonly Regex PlainIdentifier
            = new Regex(kx.md.Hv(), RegexOptions.Compiled);
    }
}
