/*
 * Turns TableDesign models into PostgreSQL DDL, returned as Statement objects. Create emits one
 * multi-line CREATE TABLE, then a CREATE INDEX per index, then COMMENT ON statements.
 * CreateForCheck writes the same CREATE TABLE against a randomly named temporary table and records
 * which text line belongs to which design item. Alter reads a SchemaDiff and decides what can
 * change in place and what must be dropped and added again. It then emits statements in dependency
 * order: incoming keys, own constraints, indexes, columns, renames, in-place alters, additions,
 * re-creations, descriptions, and finally the table rename and schema move. Every identifier
 * passes through Quoted with one shared DdlOptions, so all statements quote names the same way.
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
    /// Writes PostgreSQL DDL for a table design: CREATE TABLE with its columns and constraints, its
    /// indexes and comments, and ALTER scripts that carry a table from one design to another. What a
    /// plain ALTER cannot change is dropped and created again, together with the incoming foreign keys
    /// and the computed columns that depend on it.
    /// </summary>
    public sealed partial class PostgreSqlDdlGenerator : DdlGenerator
    {
        /// <summary>
        /// Other helpers here pass this same connection type, for example to EngineTypes.Format and
        /// RiskList.ColumnChangeRisk.
        /// </summary>
        public override ConnectionType Engine => ConnectionType.PgAdoNet;
        public override bool ChecksForeignKeysOnTheDatabase => false;

#region
        /// <summary>Keywords that cannot be used as unquoted identifiers.</summary>
        private static readonly HashSet<string> ReservedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            #region
            "all", "alter", "analyse", "analyze", "and", "any", "asc", "asymmetric", "begin", "between", "binary", "both", "by", "case", "cast", "check", "coalesce", "collate", "collations", "column", "constraint", "create", "cross", "current", "default", "deferrable", "delete", "desc", "distinct", "do", "else", "end", "exclusive", "except", "exists", "false", "fetch", "for", "foreign", "from", "full", "grant", "group", "having", "ilike", "implicit", "in", "ins", "inner", "intersect", "into", "is", "isnull", "join", "lateral", "leading", "left", "like", "limit", "localtime", "localtimestamp", "natural", "new", "not", "notnull", "null", "nulls", "offset", "old", "on", "only", "or", "order", "outer", "over", "overlaps", "placing", "primary", "references", "returning", "right", "rows", "select", "similar", "some", "symmetric", "table", "then", "trailing", "true", "unbounded", "union", "unique", "user", "using", "variadic", "verbose", "when", "where", "window", "with",
            "access", "action", "add", "aggregate", "also", "attribute", "cache", "cascade", "catalog", "chain", "characteristics", "checkpoint", "cluster", "comment", "comments", "conversion", "copy", "cost", "database", "depends", "disable", "domain", "each", "enable", "encoding", "encrypted", "exclude", "exclusion", "exclusive", "extension", "external", "extractor", "family", "following", "font", "foreign", "function", "stored", "functions", "generated", "global", "granted", "handler", "implementation", "implied", "import", "inherit", "inherited", "initially", "into", "io", "isolation", "less", "level", "library", "like", "line", "lock", "locked", "mapping", "match", "maxvalue", "minvalue", "mode", "mpp", "name", "namespace", "none", "notice", "nowait", "nulls", "off", "of", "off", "old", "on", "only", "operator", "options", "or", "order", "ordinality", "out", "over", "overriding", "owned", "owner", "parser", "partial", "partition", "partitioning", "passing", "password", "plugins", "preceding", "preserve", "prior", "privileges", "procedure", "profile", "quiet", "range", "reassign", "recheck", "references", "referencing", "relabel", "relation", "release", "rename", "repeatable", "replica", "reset", "restart", "restrict", "returning", "returns", "revoke", "role", "rollback", "row", "rule", "save", "savepoint", "schema", "scroll", "search", "security", "selective", "sequence", "sequences", "serializable", "server", "session", "plugin", "sets", "share", "show", "signal",
            "simple", "skip", "snapshot", "source", "stable", "stand", "standby", "start", "starting", "state", "statement", "static", "statistics", "stdin", "storage", "strict", "strip", "subscription", "support", "sysid", "tables", "tablespace", "template", "temp", "temporary", "text", "threshold", "ties", "timing", "title", "trailer", "transaction", "transform", "translate", "trigger", "trust", "truncate", "type", "unbounded", "uncommitted", "unconditional", "unencrypted", "unique", "unlogged", "unlisten", "update", "usage", "user", "using", "vacuum", "validate", "validator", "verbose", "view", "version", "volatile", "when", "whitespace", "window", "within", "without", "work",
            "efficiency", "scan", "workexplode", "message", "processed", "ingress", "engress", "programmable", "tuple", "direct", "consumed", "remote"
            #endregion
        };
        /// <summary>Identifiers that may stay unquoted.</summary>
        private static readonly Regex RegularIdentifier = new Regex(@"^[a-z_][a-z0-9_$]*$", RegexOptions.Compiled);
#endregion
        #region
        // ---- identifiers, literals ---------------------------------------------------------

        internal static string Quoted(string identifier, DdlOptions options)
        {
            // A name is quoted when QuoteAll is set, when it breaks the lower-case pattern, or
            // when it is in ReservedWords. So "Order" becomes "\"Order\"", "user" is quoted as
            // reserved, and "my_col" stays bare. Embedded double quotes are doubled: a"b becomes
            // "a""b". options is dereferenced, so it must not be null; every public entry point
            // replaces a null with new DdlOptions first.
            if (options.QuoteAll || !RegularIdentifier.IsMatch(identifier) || ReservedWords.Contains(identifier))
                return "\"" + identifier.Replace("\"", "\"\"") + "\"";
            return identifier;
        }
        /// <summary>
        /// A blank schema falls back to public, so unqualified designs still produce fully
        /// qualified names.
        /// </summary>
        private static string Schema(TableDesign table) { return Blank(table.Schema) ? "public" : table.Schema; }
        private static string Qualified(TableDesign table, DdlOptions options) { return Quoted(Schema(table), options) + "." + Quoted(table.Name, options); }
        private static string Qualified(string schema, string name, DdlOptions options)
        {
            // Same public fallback for a loose schema string, used for incoming child tables and
            // for index names, which live at schema level.
            return Quoted(Blank(schema) ? "public" : schema, options) + "." + Quoted(name, options);
        }
        /// <summary>
        /// Null becomes the empty literal '' and single quotes are doubled, so O'Brien becomes
        /// 'O''Brien'.
        /// </summary>
        private static string Literal(string value) { return "'" + (value ?? string.Empty).Replace("'", "''") + "'"; }
        private static string Columns(TableDesign table, IEnumerable<Guid> ids, DdlOptions options)
        {
            // Column ids are turned into names through the table passed in, so callers must pass
            // the design the ids belong to (original or edited).
            return Joined(ids.Select(id => Quoted(table.ColumnName(id), options)));
        }

        /// <summary>Squeezes runs of whitespace into one space, leaving string literals and quoted
        /// names as they are.</summary>
        internal static string Collapsed(string sql)
        {
            // The input is trimmed first, so leading and trailing whitespace is dropped entirely,
            // and null becomes an empty string. For example, "a  =\n 'x  y'" becomes "a = 'x  y'".
            var trimmed = (sql ?? string.Empty).Trim();
            var result = new StringBuilder(trimmed.Length); char quote = '\0'; bool space = false;
            foreach (var character in trimmed)
            {
                // Inside a quoted run every character is copied as is until the same quote
                // character appears. A doubled '' just closes the run and opens it again, so the
                // result is unchanged.
                if (quote != '\0') { result.Append(character); if (character == quote) quote = '\0'; continue; }
                // Whitespace is only remembered; one space is written before the next visible
                // character, so any run collapses to a single space.
                if (char.IsWhiteSpace(character)) { space = true; continue; }
                if (space) { result.Append(' '); space = false; }
                result.Append(character);
                // Single quotes, double quotes and backticks all start a run that is copied
                // verbatim.
                if (character == '\'' || character == '"' || character == '`') quote = character;
            }
            return result.ToString();
        }
        /// <summary>A generated name is left out when asked, so that the server names the constraint.</summary>
        private static string EffectiveName(string name, bool generated, bool omitGenerated)
        {
            // Returns null for a blank name, or for a generated name when omitGenerated is set.
            // Otherwise the stored name is returned. A null result makes NamePrefix write no
            // CONSTRAINT clause.
            return Blank(name) ? null
                : !(generated && omitGenerated) ? name
                : null;
        }

        /// <summary>
        /// The table argument is not used. CreateTableWith passes suppress = true so the server
        /// names generated constraints. Alter passes false, because DROP and RENAME need the stored
        /// name.
        /// </summary>
        private static string ConstraintName(TableDesign table, PrimaryKeyDesign key, bool suppress) { return EffectiveName(key.Name, key.NameIsGenerated, suppress); }
        private static string ConstraintName(TableDesign table, UniqueDesign unique, bool suppress) { return EffectiveName(unique.Name, unique.NameIsGenerated, suppress); }
        private static string ConstraintName(TableDesign table, CheckDesign check, bool suppress) { return EffectiveName(check.Name, check.NameIsGenerated, suppress); }
        private static string ConstraintName(TableDesign table, ForeignKeyDesign foreignKey, bool suppress) { return EffectiveName(foreignKey.Name, foreignKey.NameIsGenerated, suppress); }
        /// <summary>Unnamed indexes are named after the table and their columns, joined by underscores
        /// and cut to the 63-character identifier limit.</summary>
        private static string IndexName(TableDesign table, IndexDesign index)
        {
            // An explicit name wins. Otherwise, for table orders with columns customer_id and
            // created, the name is orders_customer_id_created, cut to its first 63 characters.
            // Alter builds the drop name from the original design and the create name from the
            // edited one.
            if (!Blank(index.Name)) return index.Name;
            var generated = "" + table.Name + "_" + string.Join("_", index.Columns.Select(column => table.ColumnName(column.ColumnId)));
            return generated.Length <= 63 ? generated : generated.Substring(0, 63);
        }

        private static string NamePrefix(string name, DdlOptions options)
        {
            // Returns an empty string for a blank or null name, so a constraint that has no
            // effective name is written without a CONSTRAINT clause.
            return Blank(name) ? string.Empty : "CONSTRAINT " + Quoted(name, options) + " ";
        }

        // ---- columns ----------------------------------------------------------------------
        private static string DataType(ColumnDesign column) { return EngineTypes.Format(ConnectionType.PgAdoNet, column); }
        /// <summary>An identity column recorded as SERIAL is written with the serial pseudo-type.</summary>
        private static bool Serial(ColumnDesign column)
        {
            // Both conditions are needed: the column must be an identity, and its owner option
            // must equal SERIAL, compared without regard to case.
            return column.IsIdentity && string.Equals(column.Options.Get("owner"), "SERIAL", StringComparison.OrdinalIgnoreCase);
        }
        private static string SerialType(ColumnDesign column)
        {
            var type = (column.TypeName ?? string.Empty).ToLowerInvariant();
            // The type name is compared after lower-casing: smallint gives SMALLSERIAL and bigint
            // gives BIGSERIAL. Anything else, including integer, an empty name or an alias spelled
            // another way, gives SERIAL.
            return type == "smallint" ? "SMALLSERIAL" : type == "bigint" ? "BIGSERIAL" : "SERIAL";
        }
        /// <summary>ALWAYS or BY DEFAULT, from the column's identity option.</summary>
        private static string Mode(ColumnDesign column)
        {
            // Only an identity_mode of ALWAYS, in any case, gives ALWAYS. A missing or different
            // value gives BY DEFAULT.
            return string.Equals(column.Options.Get("identity_mode"), "ALWAYS", StringComparison.OrdinalIgnoreCase)
                ? "ALWAYS" : "BY DEFAULT";
        }
        private static string IdentityOptions(ColumnDesign column)
        {
            // The clause is written only when seed or increment differs from 1. Seed 100 with
            // increment 1 gives " (START WITH 100 INCREMENT BY 1)"; seed 1 with increment 1 gives
            // nothing.
            return column.IdentitySeed != 1 || column.IdentityIncrement != 1
                ? " (START WITH " + column.IdentitySeed + " INCREMENT BY " + column.IdentityIncrement + ")" : string.Empty;
        }
        private static string ColumnTail(ColumnDesign column, DdlOptions options)
        {
            // Without a collation option the column gets no COLLATE clause and uses the server
            // default.
            var collation = column.Options.Get("collation");
            return Blank(collation) ? string.Empty : " COLLATE " + CollationRef(collation, options);
        }
        /// <summary>A schema-qualified collation has each part quoted; one that is already quoted stays as it is.</summary>
        private static string CollationRef(string collation, DdlOptions options)
        {
            // pg_catalog.C becomes pg_catalog."C", because "C" fails the lower-case pattern. Text
            // that starts with a double quote is returned verbatim. A leading dot (dot == 0) sends
            // the whole string to Quoted.
            var dot = collation.IndexOf('.');
            if (dot > 0 && !collation.StartsWith("\""))
                return Quoted(collation.Substring(0, dot), options) + "." + Quoted(collation.Substring(dot + 1), options);
            return collation.StartsWith("\"") ? collation : Quoted(collation, options);
        }

        /// <summary>
        /// A null options object or a null ServerVersion counts as older. 17.4 is false and 18.0 is
        /// true.
        /// </summary>
        private static bool AtLeastVersion18(DdlOptions options) { return options != null && options.ServerVersion != null && options.ServerVersion >= new Version(18, 0); }


        private static string ColumnDefinition(TableDesign table, ColumnDesign column, DdlOptions options)
        {
            // The parts are written in a fixed order: name, type, collation, generation clause,
            // NOT NULL, then DEFAULT.
            var builder = new StringBuilder(Quoted(column.Name, options));
            // A SERIAL column returns early. It has no collation, no identity clause and no
            // default, and it is always NOT NULL whatever IsNullable says.
            if (Serial(column)) return builder.Append(' ').Append(SerialType(column)).Append(" NOT NULL").ToString();
            builder.Append(' ').Append(DataType(column)).Append(ColumnTail(column, options));

            if (column.IsComputed)
            {
                // On servers from version 18 a computed column is VIRTUAL unless computed_stored
                // is true. Older servers, or an unknown version, always get STORED.
                builder.Append(" GENERATED ALWAYS AS (").Append(Collapsed(column.ComputedExpression))
                    .Append(AtLeastVersion18(options) && !column.Options.GetBool("computed_stored", false) ? ") VIRTUAL" : ") STORED");
            }
            else if (column.IsIdentity)
            {
                // For example, mode ALWAYS with seed 10 gives " GENERATED ALWAYS AS IDENTITY
                // (START WITH 10 INCREMENT BY 1)".
                builder.Append(" GENERATED ").Append(Mode(column)).Append(" AS IDENTITY").Append(IdentityOptions(column));
            }

            if (!column.IsNullable) builder.Append(" NOT NULL");
            // DEFAULT goes only on plain columns; generated and identity columns supply their own
            // values.
            if (!column.IsComputed && !column.IsIdentity && !Blank(column.DefaultValue))
                builder.Append(" DEFAULT ").Append(Collapsed(column.DefaultValue));
            return builder.ToString();
        }

        private static string MatchClause(OptionBag options)
        {
            // The foreign key's order option chooses the MATCH clause. Blank or "=" writes
            // nothing, "simple" writes MATCH SIMPLE, and any other value writes MATCH FULL.
            var clause = options.Get("order");
            if (Blank(clause) || string.Equals(clause, "=", StringComparison.OrdinalIgnoreCase)) return string.Empty;
            return string.Equals(clause, "simple", StringComparison.OrdinalIgnoreCase)
                ? " MATCH SIMPLE" : " MATCH FULL";
        }
        private static string DeferredClause(OptionBag options)
        {
            // Only an is_immediate option of true adds INITIALLY IMMEDIATE; when the option is
            // missing it defaults to false and nothing is written.
            return options.GetBool("is_immediate", false) ? " INITIALLY IMMEDIATE" : string.Empty;
        }

        // ---- constraints, indexes, descriptions -------------------------------------------

        private static string ConstraintDefinition(TableDesign table, PrimaryKeyDesign key, DdlOptions options, bool suppress)
        {
            // A name that is generated and suppressed, or blank, leaves the server to name the
            // key.
            return NamePrefix(ConstraintName(table, key, suppress), options) + "PRIMARY KEY (" + Columns(table, key.ColumnIds, options) + ")";
        }
        private static string ConstraintDefinition(TableDesign table, UniqueDesign unique, DdlOptions options, bool suppress)
        {
            // The deferral clause comes from the unique constraint's own options and is added
            // after the column list.
            return NamePrefix(ConstraintName(table, unique, suppress), options) + "UNIQUE (" + Columns(table, unique.ColumnIds, options) + ")" + DeferredClause(unique.Options);
        }
        private static string ConstraintDefinition(TableDesign table, CheckDesign check, DdlOptions options, bool suppress)
        {
            // The expression is collapsed, so line breaks in a stored check become single spaces.
            return NamePrefix(ConstraintName(table, check, suppress), options) + "CHECK (" + Collapsed(check.Expression) + ")";
        }
        private static string ConstraintDefinition(TableDesign table, ForeignKeyDesign foreignKey, DdlOptions options, string name)
        {
            var builder = new StringBuilder();
            // The name arrives already resolved. A blank referenced schema falls back to this
            // table's schema, which itself falls back to public.
            builder.Append(NamePrefix(name, options)).Append("FOREIGN KEY (").Append(Columns(table, foreignKey.ColumnIds, options)).Append(") REFERENCES ")
                .Append(Qualified(Blank(foreignKey.ReferencedSchema) ? Schema(table) : foreignKey.ReferencedSchema, foreignKey.ReferencedTable, options))
                .Append(" (").Append(Joined(foreignKey.ReferencedColumns.Select(column => Quoted(column, options)))).Append(")");
            // NO ACTION is left out for both actions, leaving the server default.
            if (foreignKey.OnDelete != ReferentialAction.NoAction) builder.Append(" ON DELETE ").Append(ActionText(foreignKey.OnDelete));
            if (foreignKey.OnUpdate != ReferentialAction.NoAction) builder.Append(" ON UPDATE ").Append(ActionText(foreignKey.OnUpdate));
            builder.Append(MatchClause(foreignKey.Options));
            return builder.ToString();
        }

        private static string IndexDefinition(TableDesign table, IndexDesign index, DdlOptions options, string target = null)
        {
            var builder = new StringBuilder("CREATE ");
            if (index.IsUnique) builder.Append("UNIQUE ");
            // target overrides the qualified table name. CreateForCheck passes the temporary
            // table's name and Alter passes the original name.
            builder.Append("INDEX ").Append(Quoted(IndexName(table, index), options)).Append(" ON ").Append(target ?? Qualified(table, options));
            var method = index.Options.Get("index_method");
            // btree is left out because it is the default method; any other method name is written
            // verbatim.
            if (!Blank(method) && !string.Equals(method, "btree", StringComparison.OrdinalIgnoreCase))
                builder.Append(" USING ").Append(method);
            // Each key column is written by name from this table, followed by DESC when it is
            // descending.
            builder.Append(" (").Append(Joined(index.Columns.Select(column => Quoted(table.ColumnName(column.ColumnId), options) + (column.Descending ? " DESC" : string.Empty)))).Append(")");
            if (index.IncludedColumnIds.Count > 0)
                builder.Append(" INCLUDE (").Append(Columns(table, index.IncludedColumnIds, options)).Append(")");
            // The with option is inserted raw between the parentheses, so it must already be valid
            // storage-parameter text.
            var storage = index.Options.Get("with");
            if (!Blank(storage)) builder.Append(" WITH (").Append(storage).Append(")");
            // A filter makes this a partial index; the predicate is collapsed to one line.
            if (!Blank(index.Filter)) builder.Append(" WHERE ").Append(Collapsed(index.Filter));
            return builder.ToString();
        }

        private static Statement Describe(TableDesign table, DdlOptions options, string description)
        {
            // A blank description writes IS NULL, which removes an existing comment. Alter relies
            // on this when a description is cleared.
            return new Statement { Kind = StatementKind.Description, Text = "COMMENT ON TABLE " + Qualified(table, options) + " IS " + (Blank(description) ? "NULL" : Literal(description)) };
        }
        private static Statement Describe(TableDesign table, DdlOptions options, string column, string description, Guid id)
        {
            // The column comment carries the column's id, so callers can relate the statement back
            // to the design.
            return new Statement { Kind = StatementKind.Description, ItemId = id, Text = "COMMENT ON COLUMN " + Qualified(table, options) + "." + Quoted(column, options) + " IS " + (Blank(description) ? "NULL" : Literal(description)) };
        }
        private static void AppendDescriptions(List<Statement> statements, TableDesign table, DdlOptions options)
        {
            // A new table has no comments yet, so only non-blank descriptions are emitted.
            if (!Blank(table.Description)) statements.Add(Describe(table, options, table.Description));
            foreach (var column in table.Columns.Where(column => !Blank(column.Description)))
                statements.Add(Describe(table, options, column.Name, column.Description, column.Id));
        }

        public override IReadOnlyList<Statement> Create(TableDesign t, DdlOptions options = null)
        {
            // The order is fixed: the table first, then its indexes, then comments, because each
            // step needs the table to exist.
            var ddlOptions = options ?? new DdlOptions();
            var statements = new List<Statement>();
            // ids is null here because the line-to-item mapping is only needed by CreateForCheck.
            statements.AddRange(CreateTableWith(t, ddlOptions, Qualified(t, ddlOptions), "CREATE TABLE ", null));
            foreach (var index in t.Indexes)
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexDefinition(t, index, ddlOptions) });
            AppendDescriptions(statements, t, ddlOptions);
            return statements;
        }

        private static IReadOnlyList<Statement> CreateTableWith(
            TableDesign t, DdlOptions options, string target,
            string prefix, List<Guid?> ids)
        {
            // lines and lineIds stay index-aligned, so position i in one matches position i in the
            // other.
            var lines = new List<string>();
            var lineIds = new List<Guid?>();
            Action<string, Guid?> add = (text, id) => { lines.Add(text); lineIds.Add(id); };

            // Table items are listed in a fixed order: columns, primary key, uniques, checks,
            // foreign keys.
            foreach (var column in t.Columns) add(ColumnDefinition(t, column, options), column.Id);
            // A primary key with no columns is skipped rather than written as an empty PRIMARY KEY
            // ().
            if (t.PrimaryKey != null && t.PrimaryKey.ColumnIds.Count > 0)
                add(ConstraintDefinition(t, t.PrimaryKey, options, true), t.PrimaryKey.Id);
            foreach (var unique in t.Uniques) add(ConstraintDefinition(t, unique, options, true), unique.Id);
            foreach (var check in t.Checks) add(ConstraintDefinition(t, check, options, true), check.Id);
            // The foreign key's name is resolved with suppress = true, the same as the other
            // inline constraints.
            foreach (var foreignKey in t.ForeignKeys) add(ConstraintDefinition(t, foreignKey, options, ConstraintName(t, foreignKey, true)), foreignKey.Id);

            var builder = new StringBuilder(prefix).Append(target).AppendLine(" (");
            for (int i = 0; i < lines.Count; i++)
                builder.Append("    ").Append(lines[i]).AppendLine(i < lines.Count - 1 ? "," : string.Empty);
            builder.Append(")");
            // The ids are appended in line order, so entry i belongs to text line i + 2.
            if (ids != null) ids.AddRange(lineIds);
            // The whole table is one statement with no ItemId; per-item ids only reach callers
            // through the ids list.
            return new[] { new Statement { Kind = StatementKind.CreateTable, Text = builder.ToString() } };
        }

        public override CheckScript CreateForCheck(TableDesign table, DdlOptions options = null, bool includeForeignKeys = true)
        {
            var ddlOptions = options ?? new DdlOptions();
            // The text is written from the design that Anonymous returns, not from the table
            // passed in.
            var probe = Anonymous(table, false);
            // "N" formatting gives 32 hex digits without hyphens; the first 8 are kept, so each
            // call gets a fresh temporary name.
            var probeName = "_ezcheck_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The name is quoted and not schema-qualified, so PostgreSQL creates the temporary
            // table in the session's temporary schema.
            var qualifier = "\"" + probeName + "\"";
            var rowIds = new List<Guid?>();
            var statements = new List<Statement>(CreateTableWith(probe, ddlOptions, qualifier, "CREATE TEMP TABLE ", rowIds));
            var lines = new List<CheckLine>();
            // Line = i + 2 skips the "CREATE TEMP TABLE ... (" header line written by
            // CreateTableWith.
            for (int i = 0; i < rowIds.Count; i++) lines.Add(new CheckLine { StatementIndex = 0, Line = i + 2, ItemId = rowIds[i] });
            foreach (var index in probe.Indexes)
            {
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexDefinition(probe, index, ddlOptions, qualifier) });
                lines.Add(new CheckLine { StatementIndex = statements.Count - 1, Line = 1, ItemId = index.Id });
            }
            var result = new CheckScript { Statements = statements, Lines = lines };
            // The note depends on the input table's foreign keys, not on those of the probe that
            // was written.
            if (table.ForeignKeys.Count > 0) result.Notes.Add("The table's foreign keys are not declared in the table for being equal.");
            return result;
        }

        public override AlterResult Alter(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions options)
        {
            // An empty diff returns no statements at all, not even descriptions.
            var ddlOptions = options ?? new DdlOptions();
            if (diff.IsEmpty) return new AlterResult(new Statement[0], null);
            var statements = new List<Statement>();

            // Every statement before the rename uses the original schema and name, because the
            // table rename and schema move are emitted last.
            var target = Qualified(original, ddlOptions);
            Func<Guid, ColumnDesign> columnBefore = id => original.ColumnById(id);
            // Each column change is expected to carry an ItemId, since .Value is read directly.
            var dropped = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDropped).Select(change => change.ItemId.Value));
            var retyped = new HashSet<Guid>(diff.Of(ChangeKind.ColumnTypeChanged).Select(change => change.ItemId.Value));
            // An options change counts as a type change only when the collation text differs
            // exactly (ordinal comparison). Other option changes do not alter the column here.
            var recollated = new HashSet<Guid>(diff.Of(ChangeKind.ColumnOptionsChanged).Select(change => change.ItemId.Value)
                .Where(id => columnBefore(id) != null && edited.ColumnById(id) != null
                    && !string.Equals(columnBefore(id).Options.Get("collation"), edited.ColumnById(id).Options.Get("collation"), StringComparison.Ordinal)));
            var nullabilityChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnNullabilityChanged).Select(change => change.ItemId.Value));
            var defaulted = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDefaultChanged).Select(change => change.ItemId.Value));
            var identityChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnIdentityChanged).Select(change => change.ItemId.Value));
            var renamed = diff.Of(ChangeKind.ColumnRenamed).ToList();
            var added = new HashSet<Guid>(diff.Of(ChangeKind.ColumnAdded).Select(change => change.ItemId.Value));
            // A computed column whose type changes is rebuilt like one whose expression changes.
            var computed = new HashSet<Guid>(diff.Of(ChangeKind.ColumnComputedChanged).Select(change => change.ItemId.Value));
            foreach (var id in retyped)
            {
                var previous = columnBefore(id);
                if (previous != null && previous.IsComputed && edited.ColumnById(id) != null) computed.Add(id);
            }
            // Only columns present both before and after are rebuilt. A computed column that only
            // appears or only disappears is handled by added or dropped instead.
            var rebuilt = new HashSet<Guid>(computed.Where(id => columnBefore(id) != null && edited.ColumnById(id) != null));
            // A dropped or retyped column forces every computed column that reads it to be
            // rebuilt.
            var affected = new HashSet<Guid>(dropped.Concat(retyped));
            // Computed columns that mention an affected or rebuilt column are rebuilt too, until none is left.
            var growing = true;
            // Repeats until one pass adds nothing. Suppose a is dropped, b reads a and c reads b.
            // Then b joins rebuilt, and c joins in the same pass or the next one. Each pass can
            // only grow rebuilt, so the loop ends after at most one pass per column.
            while (growing)
            {
                growing = false;
                foreach (var column in original.Columns.Where(column => column.IsComputed && !rebuilt.Contains(column.Id) && edited.ColumnById(column.Id) != null))
                {
                    // Names come from the original design because the expressions being checked
                    // are the old ones; a column never counts as mentioning itself.
                    if (affected.Concat(rebuilt).Any(id => columnBefore(id) != null && columnBefore(id).Id != column.Id && Mentions(column.ComputedExpression, columnBefore(id).Name)))
                    {
                        rebuilt.Add(column.Id);
                        growing = true;
                    }
                }
            }
            // A pure rename does not move the key; it is handled later with RENAME CONSTRAINT.
            var primaryKeyMoves = original.PrimaryKey != null && diff.Of(ChangeKind.PrimaryKeyDropped, ChangeKind.PrimaryKeyChanged).Any(change => change.ItemId == original.PrimaryKey.Id && !change.IsRenameOnly);
            // Uniques, foreign keys, checks and indexes that are dropped or changed beyond their
            // name are dropped now and, when still present in the edited design, added again
            // later.
            var uniquesToMove = original.Uniques.Where(unique => diff.Of(ChangeKind.UniqueDropped, ChangeKind.UniqueChanged).Any(change => change.ItemId == unique.Id && !change.IsRenameOnly)).ToList();
            var foreignKeysToMove = original.ForeignKeys.Where(foreignKey => diff.Of(ChangeKind.ForeignKeyDropped, ChangeKind.ForeignKeyChanged).Any(change => change.ItemId == foreignKey.Id && !change.IsRenameOnly)).ToList();
            var checksToMove = original.Checks.Where(check => diff.Of(ChangeKind.CheckDropped, ChangeKind.CheckChanged).Any(change => change.ItemId == check.Id && !change.IsRenameOnly)).ToList();
            var indexesToMove = original.Indexes.Where(index => diff.Of(ChangeKind.IndexDropped, ChangeKind.IndexChanged).Any(change => change.ItemId == index.Id && !change.IsRenameOnly)).ToList();
            // Column names are matched without regard to case. The set collects parent columns
            // that disappear or lose the key an incoming foreign key can rely on.
            var removedColumnNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var id in dropped) if (columnBefore(id) != null) removedColumnNames.Add(columnBefore(id).Name);
            if (primaryKeyMoves) foreach (var id in original.PrimaryKey.ColumnIds) removedColumnNames.Add(original.ColumnName(id));
            foreach (var unique in uniquesToMove) foreach (var id in unique.ColumnIds) removedColumnNames.Add(original.ColumnName(id));
            // Unique indexes count too, because a foreign key can reference columns backed only by
            // a unique index.
            foreach (var index in indexesToMove.Where(i => i.IsUnique)) foreach (var column in index.Columns) removedColumnNames.Add(original.ColumnName(column.ColumnId));
            // Incoming foreign keys that reference a column or key that goes away are dropped first.
            var incomingDependents = ddlOptions.IncomingForeignKeys.Where(incoming => incoming.ParentColumns.Any(removedColumnNames.Contains)).ToList();
            // A non-null result from IncomingParents marks the drop DropsStillNeededParent,
            // because the key is added back later. Otherwise it is DropsForeignKeyOnlyParent.
            foreach (var incoming in incomingDependents)
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, RiskCode = IncomingParents(original, edited, incoming) != null ? RiskList.DropsStillNeededParent : RiskList.DropsForeignKeyOnlyParent, Text = "ALTER TABLE " + Qualified(incoming.ChildSchema, incoming.ChildTable, ddlOptions) + " DROP CONSTRAINT " + Quoted(incoming.Name, ddlOptions) });
            // All constraints go first, then the indexes they depend on.
            foreach (var foreignKey in foreignKeysToMove)
                statements.Add(Drop(target, ConstraintName(original, foreignKey, false), foreignKey.Id, ddlOptions));
            foreach (var check in checksToMove)
                statements.Add(Drop(target, ConstraintName(original, check, false), check.Id, ddlOptions));
            foreach (var unique in uniquesToMove)
                statements.Add(Drop(target, ConstraintName(original, unique, false), unique.Id, ddlOptions));
            if (primaryKeyMoves)
                statements.Add(Drop(target, ConstraintName(original, original.PrimaryKey, false), original.PrimaryKey.Id, ddlOptions));
            foreach (var index in indexesToMove)
                statements.Add(new Statement { Kind = StatementKind.DropIndex, ItemId = index.Id, Text = "DROP INDEX " + Qualified(Schema(original), IndexName(original, index), ddlOptions) });
            // Computed columns are dropped before the columns they read, the later ones first.
            foreach (var column in original.Columns.Where(column => dropped.Contains(column.Id) || rebuilt.Contains(column.Id))
                .OrderBy(column => column.IsComputed ? 0 : 1)
                .ThenBy(column => column.IsComputed ? -original.Columns.IndexOf(column) : original.Columns.IndexOf(column)))
                statements.Add(new Statement { Kind = StatementKind.DropColumn, ItemId = column.Id, RiskCode = dropped.Contains(column.Id) ? RiskList.DropsColumnCollideWithConstraints : computed.Contains(column.Id) ? RiskList.DropsAndRecreatesColumn : null, Text = "ALTER TABLE " + target + " DROP COLUMN " + Quoted(column.Name, ddlOptions) });
            // A rebuilt column is dropped and added under its new name, so it gets no RENAME.
            foreach (var change in renamed.Where(change => !rebuilt.Contains(change.ItemId.Value)))
            {
                var before = (ColumnDesign) change.Before; var after = (ColumnDesign) change.After;
                statements.Add(new Statement { Kind = StatementKind.RenameColumn, ItemId = after.Id, Text = "ALTER TABLE " + target + " RENAME COLUMN " + Quoted(before.Name, ddlOptions) + " TO " + Quoted(after.Name, ddlOptions) });
            }

            // Only columns kept in place reach AlterColumn. A collation change is passed as a type
            // change because both are written with ALTER ... TYPE.
            foreach (var column in edited.Columns.Where(column => !added.Contains(column.Id) && !rebuilt.Contains(column.Id) && columnBefore(column.Id) != null))
                AlterColumn(statements, target, columnBefore(column.Id), column, retyped.Contains(column.Id) || recollated.Contains(column.Id), nullabilityChanged.Contains(column.Id), defaulted.Contains(column.Id), identityChanged.Contains(column.Id), ddlOptions);
            // OrderBy is stable and puts plain columns first, so computed expressions can read
            // columns added in the same script. The NOT NULL risk and the identity note apply only
            // to newly added columns, not to rebuilt ones.
            foreach (var column in edited.Columns.Where(column => added.Contains(column.Id) || rebuilt.Contains(column.Id)).OrderBy(column => column.IsComputed ? 1 : 0))
                statements.Add(new Statement { Kind = StatementKind.AddColumn, ItemId = column.Id, RiskCode = !column.IsComputed && !column.IsNullable && Blank(column.DefaultValue) && !column.IsIdentity && added.Contains(column.Id) ? RiskList.ColumnNotNullWithoutDefault : null, Note = column.IsIdentity && added.Contains(column.Id) ? NewIdentityNumbersRowsFrom + column.IdentitySeed : null, Text = "ALTER TABLE " + target + " ADD COLUMN " + ColumnDefinition(edited, column, ddlOptions) });
            // The key is added when it moved or is new; an empty edited key is never added.
            if (edited.PrimaryKey != null && edited.PrimaryKey.ColumnIds.Count > 0 && (primaryKeyMoves || diff.Of(ChangeKind.PrimaryKeyAdded).Any(change => change.ItemId == edited.PrimaryKey.Id)))
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = edited.PrimaryKey.Id, Text = "ALTER TABLE " + target + " ADD " + ConstraintDefinition(edited, edited.PrimaryKey, ddlOptions, false) });
            foreach (var unique in edited.Uniques.Where(unique => uniquesToMove.Any(moved => moved.Id == unique.Id) || diff.Of(ChangeKind.UniqueAdded).Any(change => change.ItemId == unique.Id)))
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = unique.Id, Text = "ALTER TABLE " + target + " ADD " + ConstraintDefinition(edited, unique, ddlOptions, false) });
            foreach (var check in edited.Checks.Where(check => checksToMove.Any(moved => moved.Id == check.Id) || diff.Of(ChangeKind.CheckAdded).Any(change => change.ItemId == check.Id)))
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = check.Id, Text = "ALTER TABLE " + target + " ADD " + ConstraintDefinition(edited, check, ddlOptions, false) });
            // Indexes are created after the constraints and before the foreign keys, all on the
            // original table name.
            foreach (var index in edited.Indexes.Where(index => indexesToMove.Any(moved => moved.Id == index.Id) || diff.Of(ChangeKind.IndexAdded).Any(change => change.ItemId == index.Id)))
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexDefinition(edited, index, ddlOptions, target) });
            // Foreign keys come last among this table's own items, after the keys they may
            // reference have been restored.
            foreach (var foreignKey in edited.ForeignKeys.Where(foreignKey => foreignKeysToMove.Any(moved => moved.Id == foreignKey.Id) || diff.Of(ChangeKind.ForeignKeyAdded).Any(change => change.ItemId == foreignKey.Id)))
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = foreignKey.Id, Text = "ALTER TABLE " + target + " ADD " + ConstraintDefinition(edited, foreignKey, ddlOptions, ConstraintName(edited, foreignKey, false)) });
            // Incoming foreign keys come back where their parent columns still exist.
            foreach (var incoming in incomingDependents)
            {
                // IncomingParents is asked a second time here. Only a non-null result, the parent
                // columns to reference, leads to re-adding the key.
                var parents = IncomingParents(original, edited, incoming);
                if (parents != null) statements.Add(new Statement { Kind = StatementKind.AddConstraint, RiskCode = RiskList.DropsStillNeededParent, Text = IncomingDefinition(incoming, original, parents, ddlOptions) });
            }
            // Constraints and indexes that only changed their name are renamed.
            foreach (var change in diff.Of(ChangeKind.PrimaryKeyChanged, ChangeKind.UniqueChanged, ChangeKind.ForeignKeyChanged, ChangeKind.CheckChanged).Where(change => change.IsRenameOnly))
                statements.Add(new Statement { Kind = StatementKind.RenameConstraint, ItemId = change.ItemId, Text = "ALTER TABLE " + target + " RENAME CONSTRAINT " + Quoted(((ItemDesign) change.Before).Name, ddlOptions) + " TO " + Quoted(((ItemDesign) change.After).Name, ddlOptions) });
            // ALTER INDEX needs the schema-qualified old name, taken from the original schema.
            foreach (var change in diff.Of(ChangeKind.IndexChanged).Where(change => change.IsRenameOnly))
                statements.Add(new Statement { Kind = StatementKind.RenameIndex, ItemId = change.ItemId, Text = "ALTER INDEX " + Qualified(Schema(original), ((ItemDesign) change.Before).Name, ddlOptions) + " RENAME TO " + Quoted(((ItemDesign) change.After).Name, ddlOptions) });
            // Comments still target the original name, because the table is renamed after this
            // point.
            RedefineTableDelta(statements, original, edited, diff, added, rebuilt, ddlOptions);
            // The rename comes after every statement that used target, which still names the table
            // by its original name.
            if (!string.Equals(original.Name, edited.Name, StringComparison.Ordinal))
                statements.Add(new Statement { Kind = StatementKind.RenameTable, Text = "ALTER TABLE " + target + " RENAME TO " + Quoted(edited.Name, ddlOptions) });
            // The table is already renamed at this point, so the old schema is combined with the
            // edited name.
            if (!string.Equals(Schema(original), Schema(edited), StringComparison.OrdinalIgnoreCase))
                statements.Add(new Statement { Kind = StatementKind.MoveTable, Text = "ALTER TABLE " + Qualified(Schema(original), edited.Name, ddlOptions) + " SET SCHEMA " + Quoted(Schema(edited), ddlOptions) });
            // Column order cannot be changed in place, so the note goes on the first statement,
            // after any note it already has. An empty script gets no note.
            if (diff.Has(ChangeKind.ColumnsReordered) && statements.Count > 0)
                statements[0].Note = (statements[0].Note == null ? string.Empty : statements[0].Note + NoteSeparator) + CannotReorderColumns;
            return new AlterResult(statements, null);
        }

        private static Statement Drop(string target, string name, Guid id, DdlOptions options)
        {
            // Every constraint drop is written the same way: the target table plus the quoted
            // constraint name.
            return new Statement { Kind = StatementKind.DropConstraint, ItemId = id, Text = "ALTER TABLE " + target + " DROP CONSTRAINT " + Quoted(name, options) };
        }
        private static void AlterColumn(List<Statement> statements, string target, ColumnDesign before, ColumnDesign after, bool retyped, bool nullability, bool defaulted, bool identityChanged, DdlOptions options)
        {
            // The column is named by after.Name because RENAME COLUMN statements run before
            // AlterColumn is called.
            var prefix = "ALTER TABLE " + target + " ALTER COLUMN " + Quoted(after.Name, options) + " ";
            var defaultDropped = false;
            // Removing an identity depends on how it was recorded: a SERIAL column loses its
            // default, and a true identity is dropped with DROP IDENTITY.
            if (identityChanged && before.IsIdentity && !after.IsIdentity)
            {
                if (Serial(before))
                {
                    // A SERIAL column loses its sequence default, and the sequence when one is recorded.
                    statements.Add(new Statement { Kind = StatementKind.DropDefault, ItemId = after.Id, Text = prefix + "DROP DEFAULT" });
                    // The recorded sequence text is used verbatim, without quoting.
                    var sequence = before.Options.Get("identity_sequence");
                    if (!Blank(sequence)) statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = after.Id, Note = SerialSequenceDropped, Text = "DROP SEQUENCE " + sequence });
                }
                else
                {
                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = after.Id, Text = prefix + "DROP IDENTITY" });
                }
            }
            // Changing the type comes before the nullability and default steps, so a default set
            // afterwards is checked against the new type.
            if (retyped)
            {
                // An old default may not cast to the new type, so it goes first and is set again afterwards.
                if (!before.IsComputed && !Serial(before) && !Blank(before.DefaultValue) && !string.Equals(before.TypeName, after.TypeName, StringComparison.OrdinalIgnoreCase))
                {
                    statements.Add(new Statement { Kind = StatementKind.DropDefault, ItemId = after.Id, Text = prefix + "DROP DEFAULT" });
                    defaultDropped = true;
                }
                var type = DataType(after);
                // A changed type name adds a USING cast. For example, text to integer gives TYPE
                // integer USING x::integer. Computed columns get no USING clause.
                statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = after.Id, RiskCode = RiskList.ColumnChangeRisk(ConnectionType.PgAdoNet, before, after),
                    Text = prefix + "TYPE " + type + ColumnTail(after, options) + (after.IsComputed || string.Equals(before.TypeName, after.TypeName, StringComparison.OrdinalIgnoreCase) ? string.Empty : " USING " + Quoted(after.Name, options) + "::" + type) });
            }
            // Setting NOT NULL carries a risk code, because existing null rows make the statement
            // fail.
            if (nullability)
                statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = after.Id, RiskCode = !after.IsNullable ? RiskList.ColumnNotNullWithoutDefault : null, Text = prefix + (after.IsNullable ? "DROP NOT NULL" : "SET NOT NULL") });
            // Identity, computed and SERIAL columns skip the default handling entirely.
            if (!after.IsComputed && !after.IsIdentity && !Serial(after))
            {
                // SERIAL columns' DEFAULTs belong to their sequences; touching them detaches the columns.
                if (!Blank(after.DefaultValue) && (defaulted || defaultDropped))
                    statements.Add(new Statement { Kind = StatementKind.AddDefault, ItemId = after.Id, Text = prefix + "SET DEFAULT " + Collapsed(after.DefaultValue) });
                else if (Blank(after.DefaultValue) && defaulted && !defaultDropped)
                    statements.Add(new Statement { Kind = StatementKind.DropDefault, ItemId = after.Id, Text = prefix + "DROP DEFAULT" });
            }
            // For a column that becomes an identity, the identity is added with ADD GENERATED. For
            // one that stays an identity, its settings are changed with SET clauses.
            if (identityChanged && after.IsIdentity)
            {
                if (!before.IsIdentity)
                {
                    // PostgreSQL does not allow an identity on a column that still has a default,
                    // so any default goes first unless it is already gone.
                    if (!Blank(before.DefaultValue) && !defaultDropped)
                        statements.Add(new Statement { Kind = StatementKind.DropDefault, ItemId = after.Id, Text = prefix + "DROP DEFAULT" });
                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = after.Id, Note = SeedsFrom + after.IdentitySeed + NewRowsContinue,
                        Text = prefix + "ADD GENERATED " + Mode(after) + " AS IDENTITY" + IdentityOptions(after) });
                    // Returns early, because a new identity already carries its mode, seed and
                    // increment.
                    return;
                }
                // Only the settings that differ are written, joined into one statement. For
                // example, seed 1 to 100 with the rest unchanged gives "SET START WITH 100" plus
                // the restart note.
                var parts = new List<string>();
                if (!string.Equals(Mode(before), Mode(after), StringComparison.Ordinal)) parts.Add("SET GENERATED " + Mode(after));
                if (before.IdentitySeed != after.IdentitySeed) parts.Add("SET START WITH " + after.IdentitySeed);
                if (before.IdentityIncrement != after.IdentityIncrement) parts.Add("SET INCREMENT BY " + after.IdentityIncrement);
                if (parts.Count > 0)
                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = after.Id, Note = before.IdentitySeed != after.IdentitySeed ? RestartNote : null, Text = prefix + string.Join(" ", parts) });
            }
        }

        private static string IncomingDefinition(IncomingForeignKey incoming, TableDesign edited, List<string> parentColumns, DdlOptions options)
        {
            // Alter passes the original design as the edited argument, so the restored key
            // references the table's pre-rename name and the parent columns chosen by
            // IncomingParents.
            var builder = new StringBuilder("ALTER TABLE ").Append(Qualified(incoming.ChildSchema, incoming.ChildTable, options)).Append(" ADD CONSTRAINT ")
                .Append(Quoted(incoming.Name, options)).Append(" FOREIGN KEY (").Append(Joined(incoming.ChildColumns.Select(column => Quoted(column, options))))
                .Append(") REFERENCES ").Append(Qualified(edited, options)).Append(" (").Append(Joined(parentColumns.Select(column => Quoted(column, options)))).Append(")");
            // Actions are copied from the incoming key; as for own keys, NO ACTION is left out.
            if (incoming.OnDelete != ReferentialAction.NoAction) builder.Append(" ON DELETE ").Append(ActionText(incoming.OnDelete));
            if (incoming.OnUpdate != ReferentialAction.NoAction) builder.Append(" ON UPDATE ").Append(ActionText(incoming.OnUpdate));
            return builder.ToString();
        }

        private static void RedefineTableDelta(List<Statement> statements, TableDesign original, TableDesign edited, SchemaDiff diff, HashSet<Guid> added, HashSet<Guid> rebuilt, DdlOptions options)
        {
            // A cleared table description writes IS NULL through Describe.
            if (diff.Has(ChangeKind.TableDescriptionChanged)) statements.Add(Describe(original, options, edited.Description));
            foreach (var column in edited.Columns)
            {
                // An added or rebuilt column starts with no comment, so only a non-blank
                // description is written, even if the diff shows no description change.
                if (added.Contains(column.Id) || rebuilt.Contains(column.Id))
                {
                    if (!Blank(column.Description)) statements.Add(Describe(original, options, column.Name, column.Description, column.Id));
                }
                else if (diff.Of(ChangeKind.ColumnDescriptionChanged).Any(change => change.ItemId == column.Id))
                    statements.Add(Describe(original, options, column.Name, column.Description, column.Id));
            }
        }
        #endregion
    }
}
