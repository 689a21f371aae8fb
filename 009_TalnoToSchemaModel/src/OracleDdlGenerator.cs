/*
 * Turns a TableDesign into Oracle DDL: a full create script, a throwaway copy used to check the
 * design, and an alter script built from a SchemaDiff. Small static helpers quote names, render
 * literals, column types and constraint clauses, and Create, CreateForCheck and Alter all build
 * their text from them. Create and CreateForCheck share CreateTableStatements, which puts columns
 * and constraints inline in one CREATE TABLE. Alter first works out which columns, constraints,
 * indexes and incoming foreign keys must be dropped and rebuilt, then emits statements in a fixed
 * order: drops, column drops, renames, modifications, additions, re-created items, renames,
 * comments and the table rename. Statements on the table use its original name, so the table
 * rename has to stay last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    public sealed class OracleDdlGenerator : DdlGenerator
    {
        /// <summary>
        /// Compared without regard to case, so "Order", "ORDER" and "order" all count as reserved.
        /// QuoteIdentifier quotes any name found here, even when it would otherwise pass
        /// SimpleIdentifierRegex.
        /// </summary>
        private static readonly HashSet<string> ReservedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "access", "add", "all", "alter", "and", "any", "as", "asc", "audit", "between", "by", "char", "check", "cluster",
            "column", "comment", "compress", "connect", "create", "current", "date", "decimal", "default", "delete", "desc",
            "distinct", "drop", "else", "exclusive", "exists", "file", "float", "for", "from", "grant", "group", "having",
            "identified", "immediate", "in", "increment", "index", "initial", "insert", "integer", "intersect", "into", "is",
            "level", "like", "lock", "long", "maxextents", "minus", "mode", "modify", "noaudit", "nocompress", "not", "nowait",
            "null", "number", "of", "offline", "on", "online", "option", "or", "order", "pctfree", "primary", "prior", "public",
            "raw", "rename", "resource", "revoke", "row", "rowid", "rownum", "rows", "select", "session", "set", "share", "size",
            "smallint", "start", "successful", "synonym", "sysdate", "table", "then", "to", "trigger", "uid", "union", "unique",
            "update", "user", "validate", "values", "varchar", "varchar2", "view", "whenever", "where", "with"
        };

        /// <summary>
        /// Accepts only an upper-case letter followed by upper-case letters, digits, underscore,
        /// dollar or hash. A name with any lower-case letter fails, so it gets quoted and keeps its
        /// case in Oracle rather than being folded to upper case.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex SimpleIdentifierRegex =
            new System.Text.RegularExpressions.Regex(@"^[A-Z][A-Z0-9_$#]*$", System.Text.RegularExpressions.RegexOptions.Compiled);

        public override ConnectionType Engine => ConnectionType.Oracle;
        /// <summary>
        /// CreateForCheck adds a note whenever the table has foreign keys, in line with this
        /// returning false.
        /// </summary>
        public override bool ChecksForeignKeysOnTheDatabase => false;

        /// <summary>
        /// The options argument does not affect the result; the output depends only on the name.
        /// </summary>
        internal static string QuoteIdentifier(string name, DdlOptions options)
        {
            // Example: "ORDERS" is returned as it is, while "Orders" (lower-case letters) and
            // "ORDER" (reserved) both go on to the quoted form.
            if (SimpleIdentifierRegex.IsMatch(name) && !ReservedWords.Contains(name))
            {
                return name;
            }

            // Each embedded OracleDouble is replaced by OracleDoubleDouble before the name is
            // wrapped, so a name that contains the delimiter still forms one identifier.
            return PlatformConstants.OracleDouble + name.Replace(PlatformConstants.OracleDouble, PlatformConstants.OracleDoubleDouble) + PlatformConstants.OracleDouble;
        }

        /// <summary>
        /// With a blank schema, only the quoted table name is returned. Otherwise the schema and
        /// table are quoted separately and joined with Dot, so each part gets its own quoting
        /// decision.
        /// </summary>
        private static string TableName(TableDesign table, DdlOptions options)
        {
            return Blank(table.Schema)
                ? QuoteIdentifier(table.Name, options)
                : QuoteIdentifier(table.Schema, options) + PlatformConstants.Dot + QuoteIdentifier(table.Name, options);
        }

        /// <summary>
        /// Does the same as TableName but takes loose strings. It serves foreign-key targets,
        /// incoming child tables and index names, which are not TableDesign objects.
        /// </summary>
        private static string QualifiedName(string schema, string table, DdlOptions options)
        {
            return Blank(schema)
                ? QuoteIdentifier(table, options)
                : QuoteIdentifier(schema, options) + PlatformConstants.Dot + QuoteIdentifier(table, options);
        }

        /// <summary>
        /// A null value becomes an empty literal. Embedded OracleSingle characters are replaced by
        /// OracleSingleSingle so the text cannot end the literal early.
        /// </summary>
        private static string Literal(string value)
        {
            return PlatformConstants.OracleSingle + (value ?? string.Empty).Replace(PlatformConstants.OracleSingle, PlatformConstants.OracleSingleSingle) + PlatformConstants.OracleSingle;
        }

        /// <summary>
        /// Column ids are turned into names through the given table, so the caller must pass the
        /// design those ids belong to (original or edited).
        /// </summary>
        private static string ColumnList(TableDesign table, IEnumerable<Guid> ids, DdlOptions options)
        {
            return Joined(ids.Select(id => QuoteIdentifier(table.ColumnName(id), options)));
        }

        /// <summary>
        /// Passes the text to the PostgreSQL generator's Expression helper, so defaults, checks and
        /// computed columns are written the same way by both generators.
        /// </summary>
        private static string Expression(string text)
        {
            return PostgreSqlDdlGenerator.Expression(text);
        }

        /// <summary>
        /// Returns null when no name should be written, and ConstraintPrefix then emits no
        /// CONSTRAINT part, which leaves Oracle to name the constraint itself.
        /// </summary>
        private static string ConstraintName(string name, bool nameIsGenerated, bool omitName)
        {
            if (Blank(name))
            {
                return null;
            }

            // Create passes omitName true, so a name marked as generated is dropped. Alter passes
            // false, so every non-blank name is kept, including a generated one.
            return !(nameIsGenerated && omitName) ? name : null;
        }

        /// <summary>
        /// An explicit index name always wins. The generated name is used both to create an index
        /// and to drop it, so the same design must give the same result each time.
        /// </summary>
        private static string IndexName(TableDesign table, IndexDesign index)
        {
            if (!Blank(index.Name))
            {
                return index.Name;
            }

            // Built from IndexNamePrefix, the table name, then the column names in index order,
            // joined with Underscore and upper-cased as a whole.
            var generated = (PlatformConstants.IndexNamePrefix + table.Name + PlatformConstants.Underscore + string.Join(PlatformConstants.Underscore, index.Columns.Select(c => table.ColumnName(c.ColumnId)))).ToUpperInvariant();
            // Longer names are cut to their first 128 characters. A 140-character name keeps
            // characters 0 to 127. Two indexes whose names differ only after that point would end
            // up with the same name.
            return generated.Length <= 128 ? generated : generated.Substring(0, 128);
        }

        /// <summary>
        /// An empty prefix lets the clause start directly with its constraint keyword.
        /// </summary>
        private static string ConstraintPrefix(string name, DdlOptions options)
        {
            return Blank(name) ? string.Empty : PlatformConstants.ConstraintKeyword + QuoteIdentifier(name, options) + PlatformConstants.Space;
        }

        private static bool TypeNameIs(ColumnDesign column, string name)
        {
            return string.Equals(column.TypeName, name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Three cases need Oracle-specific layout. Any other type goes to EngineTypes.Format. The
        /// checks run in order, so a TIMESTAMP type never reaches the NUMBER or character-semantics
        /// branches.
        /// </summary>
        internal static string ColumnType(ColumnDesign column)
        {
            var typeName = (column.TypeName ?? string.Empty).Trim();
            // Applies only when EngineTypes knows the full type name for Oracle. Scale becomes the
            // fractional-seconds precision placed straight after the Timestamp prefix, and the
            // rest of the name follows in upper case. Example: a type starting with Timestamp,
            // Scale 6 gives Timestamp, OpenParen, "6", CloseParen, then the remaining words in
            // upper case. With no Scale, only the upper-cased remainder follows the prefix.
            if (typeName.StartsWith(PlatformConstants.Timestamp, StringComparison.OrdinalIgnoreCase) && EngineTypes.Find(ConnectionType.Oracle, typeName) != null)
            {
                return PlatformConstants.Timestamp + (column.Scale.HasValue ? PlatformConstants.OpenParen + column.Scale.Value.ToString() + PlatformConstants.CloseParen : string.Empty) + typeName.Substring(PlatformConstants.Timestamp.Length).ToUpperInvariant();
            }

            // A NUMBER with a scale but no precision: for Scale 2 the text is NumberAnyPrecision,
            // then "2", then CloseParen. With neither precision nor scale set, the column falls
            // through to EngineTypes.Format.
            if (TypeNameIs(column, PlatformConstants.Number) && !column.Precision.HasValue && column.Scale.HasValue)
            {
                return PlatformConstants.NumberAnyPrecision + column.Scale.Value.ToString() + PlatformConstants.CloseParen;
            }

            // Character semantics is an opt-in column option and is used only for a positive
            // Length. The type name is kept as typed (trimmed), so its case follows the design.
            if ((TypeNameIs(column, PlatformConstants.Char) || TypeNameIs(column, PlatformConstants.Varchar2)) && column.Length.HasValue && column.Length.Value > 0 && column.Options.GetBool(PlatformConstants.CharacterSemantics, false))
            {
                return typeName + PlatformConstants.OpenParen + column.Length.Value.ToString() + PlatformConstants.CharSemanticsClose;
            }

            return EngineTypes.Format(ConnectionType.Oracle, column);
        }

        private static bool IsGeneratedByDefault(ColumnDesign column)
        {
            return string.Equals(column.Options.Get(PlatformConstants.Generation), PlatformConstants.GenerationByDefault, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checked in priority order. An explicit Generation of GenerationByDefault wins, then the
        /// IdentityOnNullOption flag, and otherwise the identity is Always.
        /// </summary>
        private static string IdentityGeneration(ColumnDesign column)
        {
            return IsGeneratedByDefault(column)
                ? PlatformConstants.ByDefault
                : column.Options.GetBool(PlatformConstants.IdentityOnNullOption, false) ? PlatformConstants.ByDefaultOnNull : PlatformConstants.Always;
        }

        /// <summary>
        /// Returns nothing for the default seed 1 and increment 1. If either differs, both are
        /// written. Example: seed 100 and increment 1 gives IdentityStartWith, "100",
        /// IdentityIncrementBy, "1", CloseParen.
        /// </summary>
        private static string IdentityOptions(ColumnDesign column)
        {
            return column.IdentitySeed != 1 || column.IdentityIncrement != 1
                ? PlatformConstants.IdentityStartWith + column.IdentitySeed.ToString() + PlatformConstants.IdentityIncrementBy + column.IdentityIncrement.ToString() + PlatformConstants.CloseParen
                : string.Empty;
        }

        /// <summary>
        /// When the column's DefaultOnNull option is set, OnNull goes before the expression. The
        /// caller writes the DEFAULT keyword itself, so this helper serves both CREATE and MODIFY
        /// text.
        /// </summary>
        private static string DefaultClause(ColumnDesign column)
        {
            return (column.Options.GetBool(PlatformConstants.DefaultOnNull, false) ? PlatformConstants.OnNull : string.Empty) + Expression(column.DefaultValue);
        }

        /// <summary>
        /// Writes the name, then the type, then exactly one of: generated expression, default, or
        /// identity. NOT NULL always comes last.
        /// </summary>
        private static string ColumnDefinition(ColumnDesign column, DdlOptions options)
        {
            var builder = new StringBuilder(QuoteIdentifier(column.Name, options)).Append(' ').Append(ColumnType(column));

            // A computed column takes no default or identity clause, even if the design has values
            // for them.
            if (column.IsComputed)
            {
                builder.Append(PlatformConstants.OracleGenerated).Append(Expression(column.ComputedExpression)).Append(PlatformConstants.CloseVirtual);
            }
            else
            {
                // An identity column has its default skipped, so a column never gets both DEFAULT
                // and identity text.
                if (!column.IsIdentity && !Blank(column.DefaultValue))
                {
                    builder.Append(PlatformConstants.DefaultKeyword).Append(DefaultClause(column));
                }

                if (column.IsIdentity)
                {
                    builder.Append(PlatformConstants.Identity).Append(IdentityGeneration(column)).Append(PlatformConstants.OracleAsIdentity).Append(IdentityOptions(column));
                }
            }

            // This applies to computed and identity columns too, so they can also carry NOT NULL.
            if (!column.IsNullable)
            {
                builder.Append(PlatformConstants.NotNull);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Builds the trailing state shared by all constraint kinds from an option bag. Any delete
        /// rule other than blank, DeleteNoAction or DeleteCascade is written as OnDeleteSetNull.
        /// </summary>
        private static string ConstraintState(OptionBag options)
        {
            var builder = new StringBuilder();
            var deleteRule = options.Get(PlatformConstants.DeleteAction);
            if (!Blank(deleteRule) && !string.Equals(deleteRule, PlatformConstants.DeleteNoAction, StringComparison.OrdinalIgnoreCase))
            {
                builder.Append(string.Equals(deleteRule, PlatformConstants.DeleteCascade, StringComparison.OrdinalIgnoreCase) ? PlatformConstants.OnDeleteCascade : PlatformConstants.OnDeleteSetNull);
            }

            // The initial state is written before DeferrableKeyword. Deferred alone gives
            // InitiallyDeferred. Deferrable alone gives InitiallyImmediate then DeferrableKeyword.
            // Both give InitiallyDeferred then DeferrableKeyword. Neither gives nothing.
            var deferred = options.GetBool(PlatformConstants.Deferred, false);
            var deferrable = options.GetBool(PlatformConstants.Deferrable, false);
            if (deferred)
            {
                builder.Append(PlatformConstants.InitiallyDeferred);
            }
            else if (deferrable)
            {
                builder.Append(PlatformConstants.InitiallyImmediate);
            }

            if (deferrable)
            {
                builder.Append(PlatformConstants.DeferrableKeyword);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Used inline by CreateTableStatements (omitName true) and after OracleAdd in Alter
        /// (omitName false). The column list comes from the table that is passed in.
        /// </summary>
        private static string PrimaryKeyClause(TableDesign table, PrimaryKeyDesign primary, DdlOptions options, bool omitName)
        {
            return ConstraintPrefix(ConstraintName(primary.Name, primary.NameIsGenerated, omitName), options) + PlatformConstants.OraclePrimaryKey + ColumnList(table, primary.ColumnIds, options) + PlatformConstants.CloseParen + ConstraintState(primary.Options);
        }

        private static string UniqueClause(TableDesign table, UniqueDesign unique, DdlOptions options, bool omitName)
        {
            return ConstraintPrefix(ConstraintName(unique.Name, unique.NameIsGenerated, omitName), options) + PlatformConstants.UkUnique + ColumnList(table, unique.ColumnIds, options) + PlatformConstants.CloseParen + ConstraintState(unique.Options);
        }

        private static string CheckClause(TableDesign table, CheckDesign check, DdlOptions options, bool omitName)
        {
            return ConstraintPrefix(ConstraintName(check.Name, check.NameIsGenerated, omitName), options) + PlatformConstants.OracleCheck + Expression(check.Expression) + PlatformConstants.CloseParen + ConstraintState(check.Options);
        }

        /// <summary>
        /// The constraint name is worked out by the caller, so Create and Alter can apply their own
        /// naming rules. A blank referenced schema falls back to this table's schema. Referenced
        /// columns are written by name as stored, not looked up by id.
        /// </summary>
        private static string ForeignKeyClause(TableDesign table, ForeignKeyDesign foreign, DdlOptions options, string constraintName)
        {
            var builder = new StringBuilder(ConstraintPrefix(constraintName, options))
                .Append(PlatformConstants.ForeignKey).Append(ColumnList(table, foreign.ColumnIds, options)).Append(PlatformConstants.OracleReferences)
                .Append(QualifiedName(Blank(foreign.ReferencedSchema) ? table.Schema : foreign.ReferencedSchema, foreign.ReferencedTable, options))
                .Append(PlatformConstants.OracleOpen)
                .Append(Joined(foreign.ReferencedColumns.Select(c => QuoteIdentifier(c, options))))
                .Append(PlatformConstants.CloseParen);

            // The delete action comes from the foreign key's OnDelete property. ConstraintState
            // below then appends whatever its option bag holds.
            if (foreign.OnDelete == ReferentialAction.Cascade)
            {
                builder.Append(PlatformConstants.OracleOnDeleteCascade);
            }
            else if (foreign.OnDelete == ReferentialAction.SetNull)
            {
                builder.Append(PlatformConstants.OracleOnDeleteSetNull);
            }

            builder.Append(ConstraintState(foreign.Options));
            return builder.ToString();
        }

        /// <summary>
        /// The names argument replaces the quoted index name entirely. CreateForCheck uses it to
        /// give check-script indexes throwaway names; everyone else passes null.
        /// </summary>
        private static string IndexStatement(TableDesign table, IndexDesign index, DdlOptions options, string tableRef, string names = null)
        {
            var method = (index.Options.Get(PlatformConstants.IndexMethod) ?? string.Empty).ToUpperInvariant();
            var builder = new StringBuilder(PlatformConstants.CreateKeyword);
            // The method value is compared after upper-casing. Bitmap is checked first, so a
            // bitmap index never gets Unique even when IsUnique is set.
            if (method == PlatformConstants.IndexMethodBitmap)
            {
                builder.Append(PlatformConstants.Bitmap);
            }
            else if (index.IsUnique)
            {
                builder.Append(PlatformConstants.Unique);
            }

            builder.Append(PlatformConstants.IndexKeyword).Append(names ?? QuoteIdentifier(IndexName(table, index), options)).Append(PlatformConstants.OnKeyword).Append(tableRef).Append(PlatformConstants.OracleOpen).Append(Joined(index.Columns.Select(c => QuoteIdentifier(table.ColumnName(c.ColumnId), options) + (c.Descending ? PlatformConstants.Desc : string.Empty)))).Append(PlatformConstants.CloseParen);
            // Reverse is written after the closing column list, not among the leading keywords.
            if (method == PlatformConstants.IndexMethodReverse)
            {
                builder.Append(PlatformConstants.OracleReverse);
            }

            return builder.ToString();
        }

        /// <summary>
        /// A null description becomes an empty literal. Alter uses this to write a changed,
        /// possibly blank, table description.
        /// </summary>
        private static Statement TableComment(TableDesign table, DdlOptions options, string text)
        {
            return new Statement { Kind = StatementKind.Description, Text = PlatformConstants.OracleComment + TableName(table, options) + PlatformConstants.IsKeyword + Literal(text ?? string.Empty) };
        }

        /// <summary>
        /// ItemId ties the comment to its column. The caller supplies the column name to use, which
        /// Alter takes from the edited design.
        /// </summary>
        private static Statement ColumnComment(TableDesign table, DdlOptions options, string column, string text, Guid id)
        {
            return new Statement { Kind = StatementKind.Description, ItemId = id, Text = PlatformConstants.OracleColumnComment + TableName(table, options) + PlatformConstants.Dot + QuoteIdentifier(column, options) + PlatformConstants.IsKeyword + Literal(text ?? string.Empty) };
        }

        /// <summary>
        /// Output order is the table, then one CreateIndex per index in design order, then the
        /// table comment if any, then each non-blank column comment. Indexes and comments need the
        /// table to exist first.
        /// </summary>
        public override IReadOnlyList<Statement> Create(TableDesign t, DdlOptions options = null)
        {
            var o = options ?? new DdlOptions();
            var output = new List<Statement>();
            // Null for ids means no line mapping is collected here.
            output.AddRange(CreateTableStatements(t, o, TableName(t, o), null));
            foreach (var index in t.Indexes)
            {
                output.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexStatement(t, index, o, TableName(t, o)) });
            }

            if (!Blank(t.Description))
            {
                output.Add(TableComment(t, o, t.Description));
            }

            foreach (var column in t.Columns.Where(c => !Blank(c.Description)))
            {
                output.Add(ColumnComment(t, o, column.Name, column.Description, column.Id));
            }

            return output;
        }

        /// <summary>
        /// Returns a single CreateTable statement whose body lists every column first, then the
        /// primary key, uniques, checks and foreign keys, each inline with generated names left
        /// out. When ids is given, one owner per body line is added to it, in the same order.
        /// </summary>
        private static IReadOnlyList<Statement> CreateTableStatements(TableDesign t, DdlOptions o, string name, List<Guid?> ids)
        {
            var clauses = new List<string>();
            var owners = new List<Guid?>();
            // The clauses and owners lists are filled together, so owners[i] is always the item
            // that produced clauses[i].
            Action<string, Guid?> push = (clause, id) => { clauses.Add(clause); owners.Add(id); };
            foreach (var column in t.Columns)
            {
                push(ColumnDefinition(column, o), column.Id);
            }

            // A primary key with no columns is left out entirely.
            if (t.PrimaryKey != null && t.PrimaryKey.ColumnIds.Count > 0)
            {
                push(PrimaryKeyClause(t, t.PrimaryKey, o, true), t.PrimaryKey.Id);
            }

            foreach (var unique in t.Uniques)
            {
                push(UniqueClause(t, unique, o, true), unique.Id);
            }

            foreach (var check in t.Checks)
            {
                push(CheckClause(t, check, o, true), check.Id);
            }

            foreach (var fk in t.ForeignKeys)
            {
                push(ForeignKeyClause(t, fk, o, ConstraintName(fk.Name, fk.NameIsGenerated, true)), fk.Id);
            }

            // The header ends with a line break, so body clause i sits on text line i + 2,
            // counting from 1. CreateForCheck relies on this.
            var builder = new StringBuilder(PlatformConstants.CreateTable).Append(name).AppendLine(PlatformConstants.OracleOpen);
            for (var i = 0; i < clauses.Count; i++)
            {
                // Every clause except the last ends with Comma. A table with no clauses gives a
                // header followed directly by CloseParen.
                builder.Append(PlatformConstants.Indent).Append(clauses[i]).AppendLine(i < clauses.Count - 1 ? PlatformConstants.Comma : string.Empty);
            }

            builder.Append(PlatformConstants.CloseParen);
            // The owners are copied out only after all clauses exist, so the ids list matches the
            // text line by line.
            if (ids != null)
            {
                ids.AddRange(owners);
            }

            return new[] { new Statement { Kind = StatementKind.CreateTable, Text = builder.ToString() } };
        }

        /// <summary>
        /// Builds a script that creates a throwaway copy of the table under a random name, so the
        /// database can check the design. Lines lets each error line be traced back to the column,
        /// constraint or index that caused it.
        /// </summary>
        public override CheckScript CreateForCheck(TableDesign table, DdlOptions options = null, bool includeForeignKeys = true)
        {
            var o = options ?? new DdlOptions();
            // Works on the copy returned by Anonymous, while the foreign-key note below checks the
            // original table.
            var t = Anonymous(table, false);
            // The random name is CheckTablePrefix followed by the first 8 characters of a new Guid
            // in GuidFormat. Despite the variable name, it is used as the table name without a
            // schema.
            var schema = PlatformConstants.CheckTablePrefix + Guid.NewGuid().ToString(PlatformConstants.GuidFormat).Substring(0, 8);
            // Wrapped directly in OracleDouble rather than passed through QuoteIdentifier, so it
            // is always quoted and keeps its case.
            var name = PlatformConstants.OracleDouble + schema + PlatformConstants.OracleDouble;
            var ids = new List<Guid?>();
            // The table text is built with fresh default options, while the indexes below use the
            // caller's options.
            var statements = new List<Statement>(CreateTableStatements(t, new DdlOptions(), name, ids).Select(s => s));
            var lines = new List<CheckLine>();
            for (var i = 0; i < ids.Count; i++)
            {
                // All table lines belong to statement 0. Body clause i maps to line i + 2,
                // matching the layout in CreateTableStatements.
                lines.Add(new CheckLine { StatementIndex = 0, Line = i + 2, ItemId = ids[i] });
            }

            var number = 0;
            foreach (var index in t.Indexes)
            {
                // The pre-increment numbers the throwaway index names from 1. Example: the second
                // index is named schema, Underscore, "2", all inside OracleDouble.
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexStatement(t, index, o, name, PlatformConstants.OracleDouble + schema + PlatformConstants.Underscore + ++number + PlatformConstants.OracleDouble) });
                lines.Add(new CheckLine { StatementIndex = statements.Count - 1, Line = 1, ItemId = index.Id });
            }

            var result = new CheckScript { Statements = statements, Lines = lines };
            // Checks the original table's foreign keys, not those of the anonymous copy.
            if (table.ForeignKeys.Count > 0)
            {
                result.Notes.Add(PlatformConstants.ForeignKeysCheckedHere);
            }

            return result;
        }

        /// <summary>
        /// Turns a SchemaDiff into ALTER statements for the table. A column cannot be altered
        /// directly when its change forces other items to be rebuilt, so the method first collects
        /// every dependent item and then emits drops before re-creates. The statements are in run
        /// order.
        /// </summary>
        public override AlterResult Alter(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions options)
        {
            var o = options ?? new DdlOptions();
            // An empty diff gives no statements, even if the two designs differ in ways the diff
            // does not record.
            if (diff.IsEmpty)
            {
                return new AlterResult(Array.Empty<Statement>(), null);
            }

            var statements = new List<Statement>();
            var tableRef = TableName(original, o);
            Func<Guid, ColumnDesign> columnBefore = id => original.ColumnById(id);
            // Each change of these kinds must carry an ItemId; .Value throws on a null one.
            var removedColumns = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDropped).Select(c => c.ItemId.Value));
            var typeChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnTypeChanged).Select(c => c.ItemId.Value));
            var nullabilityChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnNullabilityChanged).Select(c => c.ItemId.Value));
            var defaultChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDefaultChanged).Select(c => c.ItemId.Value));
            var identityChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnIdentityChanged).Select(c => c.ItemId.Value));
            var optionsChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnOptionsChanged).Select(c => c.ItemId.Value));
            var renamed = diff.Of(ChangeKind.ColumnRenamed).ToList();
            var addedColumns = new HashSet<Guid>(diff.Of(ChangeKind.ColumnAdded).Select(c => c.ItemId.Value));
            // A change to the CharacterSemantics option alters the written column type, so it is
            // treated as a type change from here on.
            foreach (var columnId in optionsChanged.ToList())
            {
                var before = columnBefore(columnId);
                var after = edited.ColumnById(columnId);
                if (before != null && after != null && before.Options.GetBool(PlatformConstants.CharacterSemantics, false) != after.Options.GetBool(PlatformConstants.CharacterSemantics, false))
                {
                    typeChanged.Add(columnId);
                }
            }

            // This is the narrower set where the type name itself changed, ignoring case. Only
            // this set forces foreign keys, checks and incoming references to be rebuilt; a
            // length-only change does not.
            var typeNameChanged = new HashSet<Guid>(typeChanged.Where(id => columnBefore(id) != null && edited.ColumnById(id) != null && !string.Equals(columnBefore(id).TypeName, edited.ColumnById(id).TypeName, StringComparison.OrdinalIgnoreCase)));
            // A computed column cannot have its type modified in place, so a type change on a
            // column that is computed both before and after means dropping and re-adding it.
            // Columns that switch between computed and stored go in the same set below.
            var cascadingTypeChanges = new HashSet<Guid>(typeChanged.Where(id => columnBefore(id) != null && columnBefore(id).IsComputed && edited.ColumnById(id) != null && edited.ColumnById(id).IsComputed));
            foreach (var computedId in diff.Of(ChangeKind.ColumnComputedChanged).Select(c => c.ItemId.Value))
            {
                if (columnBefore(computedId) != null && edited.ColumnById(computedId) != null && columnBefore(computedId).IsComputed != edited.ColumnById(computedId).IsComputed)
                {
                    cascadingTypeChanges.Add(computedId);
                }
            }

            // When the diff reports a computed-expression change, the edited expression is used;
            // otherwise the original one. This is the expression the dependency search checks.
            Func<ColumnDesign, string> previousExpression = column => { var current = edited.ColumnById(column.Id); return current != null && current.IsComputed && diff.Of(ChangeKind.ColumnComputedChanged).Any(c => c.ItemId == column.Id) ? current.ComputedExpression : column.ComputedExpression; };
            // Only original computed columns that still exist and are not yet queued for rebuild
            // are candidates. This filter is what lets the loop below terminate.
            Func<ColumnDesign, bool> expressionDefinitionChanged = column => column.IsComputed && !cascadingTypeChanges.Contains(column.Id) && edited.ColumnById(column.Id) != null;
            var changedColumns = new HashSet<Guid>(removedColumns.Concat(typeChanged));
            // Repeats until a pass queues nothing new, so chains are followed all the way.
            // Example: if A is dropped, V1 uses A, and V2 uses V1, then V1 and V2 both end up
            // rebuilt. Each pass either adds a new column or ends the loop.
            var grown = true;
            while (grown)
            {
                grown = false;
                foreach (var column in original.Columns.Where(expressionDefinitionChanged))
                {
                    if (changedColumns.Concat(cascadingTypeChanges).Any(id => columnBefore(id) != null && columnBefore(id).Id != column.Id && Mentions(previousExpression(column), columnBefore(id).Name)))
                    {
                        cascadingTypeChanges.Add(column.Id);
                        grown = true;
                    }
                }
            }

            // Rename-only changes are left out of every drop set here. They become RENAME
            // statements near the end instead.
            bool primaryChanged = original.PrimaryKey != null && diff.Of(ChangeKind.PrimaryKeyDropped, ChangeKind.PrimaryKeyChanged).Any(c => c.ItemId == original.PrimaryKey.Id && !c.IsRenameOnly);
            var droppedUniques = original.Uniques.Where(u => diff.Of(ChangeKind.UniqueDropped, ChangeKind.UniqueChanged).Any(c => c.ItemId == u.Id && !c.IsRenameOnly)).ToList();
            // Besides direct changes, a foreign key that still exists is rebuilt when any of its
            // columns changes type name.
            var droppedForeigns = original.ForeignKeys.Where(f => diff.Of(ChangeKind.ForeignKeyDropped, ChangeKind.ForeignKeyChanged).Any(c => c.ItemId == f.Id && !c.IsRenameOnly) || (edited.ForeignKeys.Any(e => e.Id == f.Id) && f.ColumnIds.Any(typeNameChanged.Contains))).ToList();
            // A surviving check is rebuilt when Mentions finds, in its expression, the name of a
            // dropped column or a column whose type name changed.
            var droppedChecks = original.Checks.Where(c => diff.Of(ChangeKind.CheckDropped, ChangeKind.CheckChanged).Any(d => d.ItemId == c.Id && !d.IsRenameOnly) || (edited.Checks.Any(e => e.Id == c.Id) && removedColumns.Concat(typeNameChanged).Any(id => columnBefore(id) != null && Mentions(c.Expression, columnBefore(id).Name)))).ToList();
            // A surviving index is rebuilt when it has a descending column and also covers a
            // type-changed column.
            var droppedIndexes = original.Indexes.Where(i => diff.Of(ChangeKind.IndexDropped, ChangeKind.IndexChanged).Any(c => c.ItemId == i.Id && !c.IsRenameOnly) || (edited.Indexes.Any(e => e.Id == i.Id) && i.Columns.Any(j => j.Descending) && i.Columns.Any(j => typeChanged.Contains(j.ColumnId)))).ToList();
            // Collects the parent column names whose key is going away: dropped columns, type-name
            // changes, and the columns of any dropped primary key, unique or unique index.
            // Incoming foreign keys on these names must be dropped before the key is.
            var removedColumnNames = new HashSet<string>(removedColumns.Concat(typeNameChanged).Select(id => columnBefore(id)).Where(c => c != null).Select(c => c.Name), StringComparer.OrdinalIgnoreCase);
            if (primaryChanged)
            {
                foreach (var columnId in original.PrimaryKey.ColumnIds)
                {
                    removedColumnNames.Add(original.ColumnName(columnId));
                }
            }

            foreach (var unique in droppedUniques)
            {
                foreach (var columnId in unique.ColumnIds)
                {
                    removedColumnNames.Add(original.ColumnName(columnId));
                }
            }

            foreach (var index in droppedIndexes.Where(i => i.IsUnique))
            {
                foreach (var indexColumn in index.Columns)
                {
                    removedColumnNames.Add(original.ColumnName(indexColumn.ColumnId));
                }
            }

            // These come from the caller's options, not from the diff. Each one references any of
            // the affected names in another table.
            var incomingDependents = o.IncomingForeignKeys.Where(f => f.ParentColumns.Any(removedColumnNames.Contains)).ToList();
            // Turning an existing column into an identity is refused before any statement is
            // returned, so no partial script comes out.
            foreach (var column in edited.Columns)
            {
                var before = columnBefore(column.Id);
                if (before != null && !before.IsIdentity && column.IsIdentity)
                {
                    throw new NotSupportedException(PlatformConstants.IdentityRefusedPrefix + column.Name + PlatformConstants.IdentityRefusedSuffix);
                }
            }

            // IncomingParents decides whether the reference can be rebuilt. The risk code records
            // either a rebuild or a permanent loss.
            foreach (var incoming in incomingDependents)
            {
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, RiskCode = IncomingParents(original, edited, incoming) != null ? ChangeRiskCodes.IncomingForeignKeyRecreated : ChangeRiskCodes.IncomingForeignKeyDropped, Text = PlatformConstants.OracleAlterTable + QualifiedName(incoming.ChildSchema, incoming.ChildTable, o) + PlatformConstants.OracleDrop + QuoteIdentifier(incoming.Name, o) });
            }

            foreach (var fk in droppedForeigns)
            {
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, ItemId = fk.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleDrop + QuoteIdentifier(fk.Name, o) });
            }

            foreach (var check in droppedChecks)
            {
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, ItemId = check.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleDrop + QuoteIdentifier(check.Name, o) });
            }

            foreach (var unique in droppedUniques)
            {
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, ItemId = unique.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleDrop + QuoteIdentifier(unique.Name, o) });
            }

            if (primaryChanged)
            {
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, ItemId = original.PrimaryKey.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleDrop + QuoteIdentifier(original.PrimaryKey.Name, o) });
            }

            // The drop name is worked out the same way as at creation, using the original design
            // and schema.
            foreach (var index in droppedIndexes)
            {
                statements.Add(new Statement { Kind = StatementKind.DropIndex, ItemId = index.Id, Text = PlatformConstants.OracleDropIndex + QualifiedName(original.Schema, IndexName(original, index), o) });
            }

            // Dropping identity comes before any column drop or modify that would otherwise
            // conflict with it. A column being dropped is skipped, because dropping it removes the
            // identity anyway.
            foreach (var column in edited.Columns)
            {
                var before = columnBefore(column.Id);
                if (before != null && before.IsIdentity && !column.IsIdentity && !removedColumns.Contains(column.Id))
                {
                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = column.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleModify + QuoteIdentifier(before.Name, o) + PlatformConstants.OracleDropIdentity });
                }
            }

            // Records virtual columns already modified here, so the in-place expression change
            // later is not emitted twice.
            var emittedComputed = new HashSet<Guid>();
            foreach (var column in edited.Columns.Where(c => c.IsComputed && columnBefore(c.Id) != null && columnBefore(c.Id).IsComputed && !cascadingTypeChanges.Contains(c.Id) && diff.Of(ChangeKind.ColumnComputedChanged).Any(d => d.ItemId == c.Id)))
            {
                // If the old expression of a computed column uses a column about to be dropped,
                // the new expression is set first under the old name. Otherwise that column drop
                // would be blocked by the dependency.
                if (removedColumns.Any(id => columnBefore(id) != null && Mentions(columnBefore(column.Id).ComputedExpression, columnBefore(id).Name)))
                {
                    emittedComputed.Add(column.Id);
                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = column.Id, Note = PlatformConstants.VirtualExpressionFirstNote, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleModify + QuoteIdentifier(columnBefore(column.Id).Name, o) + PlatformConstants.OracleGenerated + Expression(column.ComputedExpression) + PlatformConstants.CloseVirtualModify });
                }
            }

            // Computed columns are dropped first, in reverse position order, and stored columns
            // after them in position order. Example: [A, V1, B, V2] gives V2, V1, A, B, so a
            // virtual column is never left pointing at a dropped one.
            foreach (var column in original.Columns.Where(c => removedColumns.Contains(c.Id) || cascadingTypeChanges.Contains(c.Id)).OrderBy(c => c.IsComputed ? 0 : 1).ThenBy(c => c.IsComputed ? -original.Columns.IndexOf(c) : original.Columns.IndexOf(c)))
            {
                statements.Add(new Statement { Kind = StatementKind.DropColumn, ItemId = column.Id, RiskCode = removedColumns.Contains(column.Id) ? ChangeRiskCodes.DropsColumn : ChangeRiskCodes.DropsAndRecreatesColumn, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleDropColumn + QuoteIdentifier(column.Name, o) });
            }

            // A column being rebuilt is left out here, because it is re-added under its edited
            // name instead.
            foreach (var rename in renamed.Where(c => !cascadingTypeChanges.Contains(c.ItemId.Value)))
            {
                var before = (ColumnDesign)rename.Before;
                var after = (ColumnDesign)rename.After;
                statements.Add(new Statement { Kind = StatementKind.RenameColumn, ItemId = after.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleRename + QuoteIdentifier(before.Name, o) + PlatformConstants.OracleTo + QuoteIdentifier(after.Name, o) });
            }

            // Modifies run after the renames, so each statement uses the edited column name. Added
            // and rebuilt columns are skipped, since ADD already gives them their full definition.
            foreach (var column in edited.Columns.Where(c => !addedColumns.Contains(c.Id) && !cascadingTypeChanges.Contains(c.Id) && columnBefore(c.Id) != null))
            {
                var previous = columnBefore(column.Id);
                // Each statement here repeats this prefix and ends with CloseParen.
                var childClause = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleModify + QuoteIdentifier(column.Name, o) + PlatformConstants.Space;
                if (typeChanged.Contains(column.Id) && !column.IsComputed)
                {
                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = column.Id, RiskCode = RiskList.ColumnChangeRisk(ConnectionType.Oracle, previous, column), Text = childClause + ColumnType(column) + PlatformConstants.CloseParen });
                }

                // Identity columns are skipped; otherwise NOT NULL carries a risk code in case
                // existing rows hold nulls.
                if (nullabilityChanged.Contains(column.Id) && !column.IsIdentity)
                {
                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = column.Id, RiskCode = column.IsNullable ? null : ChangeRiskCodes.NotNullWithoutDefault, Text = childClause + (column.IsNullable ? PlatformConstants.OracleNull : PlatformConstants.OracleNot) + PlatformConstants.CloseParen });
                }

                // Also emitted when only the DefaultOnNull flag flips while a default exists. A
                // blank new default writes OracleNull and is marked as DropDefault.
                if (!column.IsComputed && !column.IsIdentity && (defaultChanged.Contains(column.Id) || (optionsChanged.Contains(column.Id) && !Blank(column.DefaultValue) && previous.Options.GetBool(PlatformConstants.DefaultOnNull, false) != column.Options.GetBool(PlatformConstants.DefaultOnNull, false))))
                {
                    statements.Add(new Statement { Kind = Blank(column.DefaultValue) ? StatementKind.DropDefault : StatementKind.SetDefault, ItemId = column.Id, Text = childClause + PlatformConstants.KeywordDefault + (Blank(column.DefaultValue) ? PlatformConstants.OracleNull : DefaultClause(column)) + PlatformConstants.CloseParen });
                }

                // Only a seed or increment that changed is written. If the seed changed, a note
                // tells where the identity will continue from.
                if (previous.IsIdentity && column.IsIdentity && identityChanged.Contains(column.Id))
                {
                    var phrase = new List<string>();
                    if (previous.IdentitySeed != column.IdentitySeed)
                    {
                        phrase.Add(PlatformConstants.OracleStart + column.IdentitySeed.ToString());
                    }

                    if (previous.IdentityIncrement != column.IdentityIncrement)
                    {
                        phrase.Add(PlatformConstants.OracleIncrement + column.IdentityIncrement.ToString());
                    }

                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = column.Id, Note = previous.IdentitySeed != column.IdentitySeed ? PlatformConstants.IdentityContinuesFrom + column.IdentitySeed.ToString() : null, Text = childClause + PlatformConstants.Generated + IdentityGeneration(column) + PlatformConstants.OracleAsIdentity + (phrase.Count > 0 ? PlatformConstants.OracleOpen + string.Join(PlatformConstants.Space, phrase) + PlatformConstants.CloseParen : string.Empty) + PlatformConstants.CloseParen });
                }

                // Changes the virtual expression in place, unless the earlier step already did so.
                if (column.IsComputed && previous.IsComputed && !emittedComputed.Contains(column.Id) && diff.Of(ChangeKind.ColumnComputedChanged).Any(c => c.ItemId == column.Id))
                {
                    statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = column.Id, Note = PlatformConstants.VirtualExpressionInPlaceNote, Text = childClause + PlatformConstants.GeneratedAlwaysAs + Expression(column.ComputedExpression) + PlatformConstants.CloseVirtualModify });
                }
            }

            // Stored columns are added before computed ones, so a new virtual column can use a
            // column added in the same script.
            foreach (var column in edited.Columns.Where(c => addedColumns.Contains(c.Id) || cascadingTypeChanges.Contains(c.Id)).OrderBy(c => c.IsComputed ? 1 : 0))
            {
                // The risk applies only to newly added stored columns that are NOT NULL with no
                // default and no identity; rebuilt columns carry no risk code.
                statements.Add(new Statement { Kind = StatementKind.AddColumn, ItemId = column.Id, RiskCode = !column.IsComputed && !column.IsNullable && Blank(column.DefaultValue) && !column.IsIdentity && addedColumns.Contains(column.Id) ? ChangeRiskCodes.NotNullWithoutDefault : null, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleAddOpen + ColumnDefinition(column, o) + PlatformConstants.CloseParen });
            }

            // The primary key is re-added only if it was dropped above or is new. A primary key
            // with no columns is never written.
            if (edited.PrimaryKey != null && edited.PrimaryKey.ColumnIds.Count > 0)
            {
                if (primaryChanged || diff.Of(ChangeKind.PrimaryKeyAdded).Any(c => c.ItemId == edited.PrimaryKey.Id))
                {
                    statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = edited.PrimaryKey.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleAdd + PrimaryKeyClause(edited, edited.PrimaryKey, o, false) });
                }
            }

            foreach (var unique in edited.Uniques.Where(u => droppedUniques.Any(d => d.Id == u.Id) || diff.Of(ChangeKind.UniqueAdded).Any(c => c.ItemId == u.Id)))
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = unique.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleAdd + UniqueClause(edited, unique, o, false) });
            }

            foreach (var check in edited.Checks.Where(c => droppedChecks.Any(d => d.Id == c.Id) || diff.Of(ChangeKind.CheckAdded).Any(d => d.ItemId == c.Id)))
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = check.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleAdd + CheckClause(edited, check, o, false) });
            }

            foreach (var index in edited.Indexes.Where(i => droppedIndexes.Any(d => d.Id == i.Id) || diff.Of(ChangeKind.IndexAdded).Any(c => c.ItemId == i.Id)))
            {
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexStatement(edited, index, o, tableRef) });
            }

            foreach (var foreign in edited.ForeignKeys.Where(f => droppedForeigns.Any(d => d.Id == f.Id) || diff.Of(ChangeKind.ForeignKeyAdded).Any(c => c.ItemId == f.Id)))
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = foreign.Id, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleAdd + ForeignKeyClause(edited, foreign, o, ConstraintName(foreign.Name, foreign.NameIsGenerated, false)) });
            }

            // Incoming foreign keys that IncomingParents cannot resolve stay dropped. Their drop
            // statement already carries the IncomingForeignKeyDropped risk.
            foreach (var incoming in incomingDependents)
            {
                var parents = IncomingParents(original, edited, incoming);
                if (parents != null)
                {
                    statements.Add(new Statement { Kind = StatementKind.AddConstraint, RiskCode = ChangeRiskCodes.IncomingForeignKeyRecreated, Text = IncomingForeignKeyStatement(incoming, original, parents, o) });
                }
            }

            // Renames whose constraint was already dropped and rebuilt above are skipped, because
            // the rebuild uses the new name.
            foreach (var rename in diff.Of(ChangeKind.PrimaryKeyChanged, ChangeKind.UniqueChanged, ChangeKind.ForeignKeyChanged, ChangeKind.CheckChanged).Where(c => c.IsRenameOnly && !droppedForeigns.Any(d => d.Id == c.ItemId) && !droppedChecks.Any(d => d.Id == c.ItemId)))
            {
                statements.Add(new Statement { Kind = StatementKind.RenameConstraint, ItemId = rename.ItemId, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.OracleRenameConstraint + QuoteIdentifier(((ItemDesign)rename.Before).Name, o) + PlatformConstants.OracleTo + QuoteIdentifier(((ItemDesign)rename.After).Name, o) });
            }

            // Index renames use the original schema and the before-name from the diff.
            foreach (var rename in diff.Of(ChangeKind.IndexChanged).Where(c => c.IsRenameOnly && !droppedIndexes.Any(d => d.Id == c.ItemId)))
            {
                statements.Add(new Statement { Kind = StatementKind.RenameIndex, ItemId = rename.ItemId, Text = PlatformConstants.OracleAlterIndex + QualifiedName(original.Schema, ((ItemDesign)rename.Before).Name, o) + PlatformConstants.RenameTo + QuoteIdentifier(((ItemDesign)rename.After).Name, o) });
            }

            if (diff.Has(ChangeKind.TableDescriptionChanged))
            {
                statements.Add(TableComment(original, o, edited.Description));
            }

            // Added or rebuilt columns have lost their comment, so any non-blank description is
            // rewritten. Other columns get a comment only when the diff reports a description
            // change.
            foreach (var column in edited.Columns)
            {
                if (addedColumns.Contains(column.Id) || cascadingTypeChanges.Contains(column.Id))
                {
                    if (!Blank(column.Description))
                    {
                        statements.Add(ColumnComment(original, o, column.Name, column.Description, column.Id));
                    }
                }
                else if (diff.Of(ChangeKind.ColumnDescriptionChanged).Any(c => c.ItemId == column.Id))
                {
                    statements.Add(ColumnComment(original, o, column.Name, column.Description, column.Id));
                }
            }

            // Compared with case, so a case-only rename still counts. It runs last because every
            // earlier statement refers to the original name.
            if (!string.Equals(original.Name, edited.Name, StringComparison.Ordinal))
            {
                statements.Add(new Statement { Kind = StatementKind.RenameTable, Text = PlatformConstants.OracleAlterTable + tableRef + PlatformConstants.RenameTo + QuoteIdentifier(edited.Name, o) });
            }
            // Oracle cannot change column order, so the note goes on the first statement. If no
            // statements were produced, the note is dropped.
            if (diff.Has(ChangeKind.ColumnsReordered) && statements.Count > 0)
            {
                statements[0].Note = (statements[0].Note == null ? string.Empty : statements[0].Note + PlatformConstants.Newline) + PlatformConstants.CannotReorderColumns;
            }

            return new AlterResult(statements, null);
        }

        /// <summary>
        /// Re-creates a child table's reference to this table after its key is rebuilt. The parent
        /// is referenced by its original name, which is still correct at this point because the
        /// table rename comes last. No constraint state is written, and parent columns come from
        /// the resolved list rather than the stored reference.
        /// </summary>
        private static string IncomingForeignKeyStatement(IncomingForeignKey fk, TableDesign parent, List<string> parentColumns, DdlOptions options)
        {
            var builder = new StringBuilder(PlatformConstants.OracleAlterTable).Append(QualifiedName(fk.ChildSchema, fk.ChildTable, options)).Append(PlatformConstants.OracleAddConstraint).Append(QuoteIdentifier(fk.Name, options)).Append(PlatformConstants.SpacedForeignKey).Append(Joined(fk.ChildColumns.Select(c => QuoteIdentifier(c, options)))).Append(PlatformConstants.OracleReferences).Append(TableName(parent, options)).Append(PlatformConstants.OracleOpen).Append(Joined(parentColumns.Select(c => QuoteIdentifier(c, options)))).Append(PlatformConstants.CloseParen);
            if (fk.OnDelete == ReferentialAction.Cascade)
            {
                builder.Append(PlatformConstants.OracleOnDeleteCascade);
            }
            else if (fk.OnDelete == ReferentialAction.SetNull)
            {
                builder.Append(PlatformConstants.OracleOnDeleteSetNull);
            }

            return builder.ToString();
        }
    }
}
