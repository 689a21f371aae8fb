/*
 * Turns a TableDesign into SQL Server DDL as a list of Statement objects, each tagged with a kind,
 * an optional model item id and, where the step can lose data, a risk code. Create emits one table
 * statement whose body lines are the columns followed by the key, unique, check and foreign key
 * lines, then one statement per index, then the description calls. CreateForCheck scripts an
 * anonymised copy under a random name and records which output line belongs to which model item.
 * Alter reads a SchemaDiff and returns nothing for an empty diff, a full Rebuild through a scratch
 * table when columns were reordered or identity changed, and otherwise an AlterInPlace script.
 * That script drops dependent objects, changes columns, re-adds the dependents, and ends with
 * renames, descriptions and the table rename or schema move. The class keeps no instance state;
 * the only shared data is the static ReservedWords set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    // Generates Microsoft SQL Server DDL for a TableDesign.

    public sealed class SqlServerDdlGenerator : DdlGenerator
    {
        /// <summary>
        /// Fixed at SqlServer; the helpers below also pass ConnectionType.SqlServer to EngineTypes
        /// and RiskList directly rather than reading this property.
        /// </summary>
        public override ConnectionType Engine
        {
            get { return ConnectionType.SqlServer; }
        }

        // Words that are quoted even without DdlOptions.QuoteAll.
        private static readonly HashSet<string> ReservedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            kx.md.fg(), kx.md.fH(), kx.md.fh(), kx.md.fi(), kx.md.hV(), kx.md.fJ(), kx.md.fj(), kx.md.ii(), kx.md.KM(), kx.md.Jx(),
            kx.md.fk(), kx.md.Km(), kx.md.KN(), kx.md.Kn(), kx.md.fM(), kx.md.af(), kx.md.fN(), kx.md.fo(), kx.md.KO(), kx.md.Ko(),
            kx.md.CV(), kx.md.KP(), kx.md.fP(), kx.md.fp(), kx.md.JY(), kx.md.Kp(), kx.md.fq(), kx.md.KQ(), kx.md.Kq(), kx.md.fR(),
            kx.md.fr(), kx.md.fS(), kx.md.fs(), kx.md.hy(), kx.md.fT(), kx.md.ft(), kx.md.fU(), kx.md.fu(), kx.md.fV(), kx.md.fv(),
            kx.md.KR(), kx.md.Kr(), kx.md.fx(), kx.md.fY(), kx.md.fZ(), kx.md.KS(), kx.md.fz(), kx.md.Ks(), kx.md.GB(), kx.md.KT(),
            kx.md.bs(), kx.md.Gc(), kx.md.Kt(), kx.md.GE(), kx.md.im(), kx.md.KU(), kx.md.jA(), kx.md.iN(), kx.md.Ku(), kx.md.KV(),
            kx.md.GG(), kx.md.Gg(), kx.md.Kv(), kx.md.GI(), kx.md.hz(), kx.md.KW(), kx.md.Gi(), kx.md.Gj(), kx.md.Kw(), kx.md.KX(),
            kx.md.aF(), kx.md.iO(), kx.md.Kx(), kx.md.KY(), kx.md.GL(), kx.md.Gl(), kx.md.Gm(), kx.md.Ky(), kx.md.KZ(), kx.md.Kz(),
            kx.md.kA(), kx.md.Gn(), kx.md.Go(), kx.md.GP(), kx.md.GQ(), kx.md.Gr(), kx.md.IC(), kx.md.Gs(), kx.md.GT(), kx.md.GU(),
            kx.md.Gu(), kx.md.Gv(), kx.md.GX(), kx.md.Gx(), kx.md.ka(), kx.md.Gz(), kx.md.kB(), kx.md.kb(), kx.md.kC(), kx.md.Cu(),
            kx.md.gh(), kx.md.gI(), kx.md.kc(), kx.md.Ih(), kx.md.kD(), kx.md.kd(), kx.md.gi(), kx.md.kE(), kx.md.ke(), kx.md.kF(),
            kx.md.kf(), kx.md.kG(), kx.md.gj(), kx.md.gk(), kx.md.gL(), kx.md.gM(), kx.md.gN(), kx.md.kg(), kx.md.kH(), kx.md.jh(),
            kx.md.gO(), kx.md.go(), kx.md.kh(), kx.md.kI(), kx.md.gP(), kx.md.IK(), kx.md.ki(), kx.md.gq(), kx.md.kJ(), kx.md.kj(),
            kx.md.gr(), kx.md.kK(), kx.md.kk(), kx.md.aH(), kx.md.gv(), kx.md.kL(), kx.md.gW(), kx.md.gw(), kx.md.jL(), kx.md.kl(),
            kx.md.kM(), kx.md.km(), kx.md.kN(), kx.md.gy(), kx.md.kn(), kx.md.aE(), kx.md.kO(), kx.md.ko(), kx.md.kP(), kx.md.it(),
            kx.md.Ha(), kx.md.kp(), kx.md.kQ(), kx.md.iu(), kx.md.kq(), kx.md.iv(), kx.md.He(), kx.md.iW(), kx.md.kR(), kx.md.Hf(),
            kx.md.HH(), kx.md.kr(), kx.md.kS(), kx.md.jn(), kx.md.HI(), kx.md.ks(), kx.md.kT(), kx.md.kt(), kx.md.Hj(), kx.md.HK(),
            kx.md.kU(), kx.md.Hl(), kx.md.ku(), kx.md.Hm(), kx.md.Ip(), kx.md.HP(), kx.md.Hq(), kx.md.Iq(), kx.md.kV(), kx.md.HR(),
            kx.md.Hr(), kx.md.HS(), kx.md.HT(), kx.md.kv(), kx.md.kW()
        };

        // One identifier, quoted only when DdlOptions.QuoteAll asks, the name is not simple, or it is a reserved word.
        private static string Quote(string name, DdlOptions options)
        {
            // A name stays bare only when all three conditions hold. ReservedWords compares
            // ordinal-ignore-case, so a reserved word written in any casing is still quoted. What
            // counts as simple is decided entirely by DdlGenerator.SimpleName.
            if (!options.QuoteAll && DdlGenerator.SimpleName.IsMatch(name) && !ReservedWords.Contains(name))
            {
                return name;
            }
            // The same text that closes the result is replaced wherever it occurs inside the name
            // before the name is wrapped.
            return kx.md.aJ() + name.Replace(kx.md.jQ(), kx.md.jq()) + kx.md.jQ();
        }

        // The SQL Server schema of a table - TableDesign.Schema, or the default schema when it is left blank.
        private static string SchemaOf(TableDesign table)
        {
            // Blankness is judged by DdlGenerator.Blank. A table with no schema is therefore
            // scripted, compared and renamed under the fixed default schema text.
            return DdlGenerator.Blank(table.Schema) ? kx.md.jR() : table.Schema;
        }

        // A quoted, schema-qualified table reference.
        private static string QualifiedName(TableDesign table, DdlOptions options)
        {
            return Quote(SchemaOf(table), options) + kx.md.C() + Quote(table.Name, options);
        }

        /// <summary>
        /// The overload for names held as plain strings: referenced tables, incoming-key child
        /// tables and the scratch table. It applies the same blank-schema fallback as SchemaOf.
        /// </summary>
        private static string QualifiedName(string schema, string name, DdlOptions options)
        {
            return Quote(DdlGenerator.Blank(schema) ? kx.md.jR() : schema, options) + kx.md.C() + Quote(name, options);
        }

        // A string literal with its embedded quotes escaped.
        private static string Literal(string value)
        {
            // A null value becomes an empty literal rather than failing. Each embedded occurrence
            // of the closing text is replaced, so the value cannot end the literal early.
            return kx.md.jr() + (value ?? string.Empty).Replace(kx.md.eR(), kx.md.es()) + kx.md.eR();
        }

        // A table's columns, quoted and joined into a list.
        private static string ColumnList(TableDesign table, IEnumerable<Guid> columnIds, DdlOptions options)
        {
            // Each id is resolved through table.ColumnName, and the output keeps the order of the
            // id sequence, so key and index column order is preserved.
            return DdlGenerator.Joined(columnIds.Select(delegate(Guid id) { return Quote(table.ColumnName(id), options); }));
        }

        // Trims an expression and normalises it with a regular-expression replacement.
        private static string OneLine(string expression)
        {
            // A null expression becomes empty. This is applied to computed expressions, defaults,
            // checks and filters. CreateForCheck maps each definition to a single line of the
            // table statement, so each definition has to stay on one line.
            return Regex.Replace((expression ?? string.Empty).Trim(), kx.md.ed(), kx.md.cB());
        }

        // The constraint name emitted for a model default - the stored name, or one built from the table and column.
        private static string DefaultName(TableDesign table, ColumnDesign column)
        {
            // Used only when a default is written inline in a column definition. Unlike
            // EffectiveDefaultName, it keeps a stored name even when that name matches the
            // system-generated pattern.
            return DdlGenerator.Blank(column.DefaultConstraintName)
                ? (kx.md.jS() + table.Name + kx.md.dK() + column.Name)
                : column.DefaultConstraintName;
        }

        private static bool IsSystemDefaultName(ColumnDesign column)
        {
            // False whenever no name is stored. Otherwise the stored name is tested against the js
            // pattern without regard to case. The result decides whether a default is written
            // inline without a name, and whether EffectiveDefaultName replaces the stored name.
            return !DdlGenerator.Blank(column.DefaultConstraintName)
                && Regex.IsMatch(column.DefaultConstraintName, kx.md.js(), RegexOptions.IgnoreCase);
        }

        // The constraint name to emit: the fallback when none is stored, none for a generated name when those are omitted.
        private static string ConstraintName(string name, bool isGenerated, bool omitGenerated, string fallback)
        {
            // A blank stored name always yields the fallback, even when generated names are being
            // omitted.
            if (DdlGenerator.Blank(name))
            {
                return fallback;
            }
            // Worked cases: a stored name with NameIsGenerated true and omitGenerated true gives
            // null, which ConstraintPrefix turns into no naming prefix. The same name with
            // omitGenerated false is returned as is. CreateTable passes true; every drop and
            // re-add in Alter passes false, because they must address the real name.
            return (isGenerated && omitGenerated) ? null : name;
        }

        private static string ConstraintName(TableDesign table, PrimaryKeyDesign primaryKey, bool omitGenerated)
        {
            // Fallback for a primary key: a fixed prefix followed by the table name.
            return ConstraintName(primaryKey.Name, primaryKey.NameIsGenerated, omitGenerated, kx.md.jT() + table.Name);
        }

        private static string ConstraintName(TableDesign table, UniqueDesign unique, bool omitGenerated)
        {
            // Fallback for a unique: prefix, table name, then each column name in ColumnIds order,
            // all joined by the same separator.
            return ConstraintName(unique.Name, unique.NameIsGenerated, omitGenerated, kx.md.jt() + table.Name + kx.md.dK() + string.Join(kx.md.dK(), unique.ColumnIds.Select(table.ColumnName)));
        }

        private static string ConstraintName(TableDesign table, CheckDesign check, bool omitGenerated)
        {
            // Fallback for a check: built from its 1-based position in table.Checks, so the first
            // check gets 1. Removing an earlier check shifts the number of every later one.
            return ConstraintName(check.Name, check.NameIsGenerated, omitGenerated, kx.md.dj() + table.Name + kx.md.dK() + (table.Checks.IndexOf(check) + 1).ToString());
        }

        private static string ConstraintName(TableDesign table, ForeignKeyDesign foreignKey, bool omitGenerated)
        {
            // Fallback for a foreign key: prefix, table name, the key's columns and the referenced
            // table name, joined by the separator. The referenced schema is not part of it.
            return ConstraintName(foreignKey.Name, foreignKey.NameIsGenerated, omitGenerated, kx.md.dI() + table.Name + kx.md.dK() + string.Join(kx.md.dK(), foreignKey.ColumnIds.Select(table.ColumnName)) + kx.md.dK() + foreignKey.ReferencedTable);
        }

        // The effective name of a column's default constraint - the stored name, or one built from the
        // table and column when none was stored or the stored one is system-generated.
        private static string EffectiveDefaultName(TableDesign table, ColumnDesign column)
        {
            // Used whenever a default is added by a separate statement in AlterInPlace and
            // Rebuild. A stored name that matches the system pattern is replaced here by the built
            // table-and-column name.
            return !DdlGenerator.Blank(column.DefaultConstraintName) && !IsSystemDefaultName(column)
                ? column.DefaultConstraintName
                : (kx.md.jS() + table.Name + kx.md.dK() + column.Name);
        }

        // Quotes each part with default options and joins them into one dotted name.
        private static string DottedName(params string[] parts)
        {
            // A fresh DdlOptions means the caller's QuoteAll setting never applies here. These
            // dotted names are only passed to Literal, as arguments of rename and lookup calls.
            DdlOptions options = new DdlOptions();
            return string.Join(kx.md.C(), parts.Select(delegate(string part) { return Quote(part, options); }));
        }

        private static string IndexName(TableDesign table, IndexDesign index)
        {
            // Fallback index name: prefix, table name, then the key column names in index order,
            // joined by the separator. Included columns are not part of it.
            return DdlGenerator.Blank(index.Name)
                ? (kx.md.Hw() + table.Name + kx.md.dK() + string.Join(kx.md.dK(), index.Columns.Select(delegate(IndexColumnDesign column) { return table.ColumnName(column.ColumnId); })))
                : index.Name;
        }

        // The text of the boolean index option; empty when the option is left unset.
        private static string IndexOptionText(OptionBag options)
        {
            // An option that was never set yields no text at all. A present value is read by
            // GetBool and selects one of two texts. Callers place the result directly after the
            // key or unique keyword.
            if (options.Get(kx.md.au()) == null)
            {
                return string.Empty;
            }
            return options.GetBool(kx.md.au(), false) ? kx.md.ju() : kx.md.jU();
        }

        // The constraint-name prefix when a name is present.
        private static string ConstraintPrefix(string name, DdlOptions options)
        {
            // A blank or null name, including the null that ConstraintName returns for omitted
            // generated names, produces no prefix. The constraint is then written unnamed.
            return DdlGenerator.Blank(name) ? string.Empty : (kx.md.et() + Quote(name, options) + kx.md.cB());
        }

        // A SQL Server column's data type via the shared EngineTypes engine map.
        private static string ColumnType(TableDesign table, ColumnDesign column)
        {
            // The type text comes entirely from EngineTypes.Format for the SqlServer engine.
            return EngineTypes.Format(ConnectionType.SqlServer, column);
        }

        /// <summary>
        /// withDefault controls whether a default clause is written at all. inlineSystemDefault
        /// lets a column whose stored default name is system-generated get an unnamed inline
        /// default. Create passes (true, true), an added or re-created column in AlterInPlace
        /// passes (true, false), and both the column change in AlterInPlace and Rebuild's scratch
        /// table pass (false, false).
        /// </summary>
        private static string ColumnDefinition(TableDesign table, ColumnDesign column, DdlOptions options, bool withDefault, bool inlineSystemDefault)
        {
            StringBuilder text = new StringBuilder(Quote(column.Name, options));
            // A computed column returns here, so it never gets a type, collation, identity,
            // nullability or default. A non-nullable marker is written only when the column is
            // persisted.
            if (column.IsComputed)
            {
                // Persistence comes from a column option that defaults to false when the option is
                // missing.
                bool persisted = column.Options.GetBool(kx.md.y(), false);
                text.Append(kx.md.jV()).Append(OneLine(column.ComputedExpression)).Append(kx.md.ad());
                if (persisted)
                {
                    text.Append(kx.md.jv()).Append(column.IsNullable ? string.Empty : kx.md.FA());
                }
                return text.ToString();
            }
            text.Append(' ').Append(ColumnType(table, column));
            // The collation is an optional column option, written after the type only when it is
            // not blank.
            string collation = column.Options.Get(kx.md.aQ());
            if (!DdlGenerator.Blank(collation))
            {
                text.Append(kx.md.ex()).Append(collation);
            }
            if (column.IsIdentity)
            {
                // Seed and increment are written in that order with a separator between them,
                // using the column's stored values.
                text.Append(kx.md.jW()).Append(column.IdentitySeed).Append(kx.md.at()).Append(column.IdentityIncrement).Append(kx.md.ad());
            }
            // Every non-computed column states its nullability explicitly, whichever way it is
            // set.
            text.Append(column.IsNullable ? kx.md.Fa() : kx.md.FA());
            if (withDefault && !DdlGenerator.Blank(column.DefaultValue))
            {
                // With a system-pattern name and inlining allowed, the default is written without
                // a name. Otherwise it is written with DefaultName, which keeps the stored name or
                // builds one.
                if (inlineSystemDefault && IsSystemDefaultName(column))
                {
                    text.Append(kx.md.jw()).Append(OneLine(column.DefaultValue)).Append(kx.md.ad());
                }
                else
                {
                    text.Append(kx.md.jX()).Append(Quote(DefaultName(table, column), options)).Append(kx.md.jw()).Append(OneLine(column.DefaultValue)).Append(kx.md.ad());
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// The name argument may be null, in which case the clause is unnamed.
        /// </summary>
        private static string ForeignKeyClause(TableDesign table, ForeignKeyDesign foreignKey, DdlOptions options, string name)
        {
            StringBuilder text = new StringBuilder();
            // A blank ReferencedSchema falls back to the referencing table's own schema, not to
            // the default schema. Referenced columns are plain stored names, quoted as given
            // rather than resolved by id.
            text.Append(ConstraintPrefix(name, options)).Append(kx.md.Fd()).Append(ColumnList(table, foreignKey.ColumnIds, options)).Append(kx.md.FE()).Append(QualifiedName(DdlGenerator.Blank(foreignKey.ReferencedSchema) ? SchemaOf(table) : foreignKey.ReferencedSchema, foreignKey.ReferencedTable, options)).Append(kx.md.o()).Append(DdlGenerator.Joined(foreignKey.ReferencedColumns.Select(delegate(string column) { return Quote(column, options); }))).Append(kx.md.ad());
            // A NoAction rule writes no clause, so only the non-default actions appear, delete
            // before update.
            if (foreignKey.OnDelete != ReferentialAction.NoAction)
            {
                text.Append(kx.md.IV()).Append(DdlGenerator.ActionText(foreignKey.OnDelete));
            }
            if (foreignKey.OnUpdate != ReferentialAction.NoAction)
            {
                text.Append(kx.md.Fc()).Append(DdlGenerator.ActionText(foreignKey.OnUpdate));
            }
            return text.ToString();
        }

        /// <summary>
        /// A supplied tableName replaces the qualified name of the table. CreateForCheck passes its
        /// random quoted name and AlterInPlace passes the original table's qualified name. Rebuild
        /// passes null, which gives the edited table's name after the scratch table has been
        /// renamed.
        /// </summary>
        private static string IndexStatement(TableDesign table, IndexDesign index, DdlOptions options, string tableName = null)
        {
            StringBuilder text = new StringBuilder(kx.md.FI());
            if (index.IsUnique)
            {
                text.Append(kx.md.Ff());
            }
            // The option text is trimmed and then added with a single trailing space only when
            // something is left, so an unset option leaves no double space.
            string option = IndexOptionText(index.Options).Trim();
            if (option.Length > 0)
            {
                text.Append(option).Append(' ');
            }
            // Each key column is resolved by id and quoted, and a descending column gets a suffix
            // after its name.
            text.Append(kx.md.Fh()).Append(Quote(IndexName(table, index), options)).Append(kx.md.Fi()).Append(tableName ?? QualifiedName(table, options)).Append(kx.md.o()).Append(DdlGenerator.Joined(index.Columns.Select(delegate(IndexColumnDesign column) { return Quote(table.ColumnName(column.ColumnId), options) + (column.Descending ? kx.md.kw() : string.Empty); }))).Append(kx.md.ad());
            // The included-column clause is emitted only when there is at least one included
            // column. A blank filter adds nothing.
            if (index.IncludedColumnIds.Count > 0)
            {
                text.Append(kx.md.Iv()).Append(ColumnList(table, index.IncludedColumnIds, options)).Append(kx.md.ad());
            }
            if (!DdlGenerator.Blank(index.Filter))
            {
                text.Append(kx.md.Iw()).Append(OneLine(index.Filter));
            }
            return text.ToString();
        }

        /// <summary>
        /// A null value leaves out the value argument; the removal calls rely on this. A null
        /// column makes the call target the table itself rather than one of its columns. Schema,
        /// table and column each go through Literal.
        /// </summary>
        private static string DescriptionCall(string procedure, string schema, string table, string column, string value)
        {
            StringBuilder text = new StringBuilder(kx.md.jx() + procedure + kx.md.jY());
            if (value != null)
            {
                text.Append(kx.md.jy()).Append(Literal(value));
            }
            text.Append(kx.md.jZ()).Append(Literal(schema)).Append(kx.md.jz()).Append(Literal(table));
            if (column != null)
            {
                text.Append(kx.md.KA()).Append(Literal(column));
            }
            return text.ToString();
        }

        private static void AddDescription(List<Statement> statements, string procedure, TableDesign table, string column, string value, Guid? itemId)
        {
            // The statement's ItemId is the column id for a column description and null for the
            // table's own.
            statements.Add(new Statement { Kind = StatementKind.Description, ItemId = itemId, Text = DescriptionCall(procedure, SchemaOf(table), table.Name, column, value) });
        }

        // Emits the description of the table and of each column that has one.
        private static void AddDescriptions(List<Statement> statements, TableDesign table)
        {
            if (!DdlGenerator.Blank(table.Description))
            {
                AddDescription(statements, kx.md.Ka(), table, null, table.Description, null);
            }
            // Column descriptions follow table.Columns order. Columns with a blank description
            // produce no statement.
            foreach (ColumnDesign column in table.Columns.Where(delegate(ColumnDesign candidate) { return !DdlGenerator.Blank(candidate.Description); }))
            {
                AddDescription(statements, kx.md.Ka(), table, column.Name, column.Description, column.Id);
            }
        }

        /// <summary>
        /// A null options argument becomes a fresh DdlOptions. The output order is the single table
        /// statement, then the indexes in list order, then the descriptions. No line map is
        /// requested, so null is passed for lineItems.
        /// </summary>
        public override IReadOnlyList<Statement> Create(TableDesign t, DdlOptions options = null)
        {
            DdlOptions resolved = options ?? new DdlOptions();
            List<Statement> statements = new List<Statement>();
            statements.AddRange(CreateTable(t, resolved, QualifiedName(t, resolved), null));
            foreach (IndexDesign index in t.Indexes)
            {
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexStatement(t, index, resolved) });
            }
            AddDescriptions(statements, t);
            return statements;
        }

        /// <summary>
        /// lines and items are parallel lists, and addLine is the only writer, so they stay the
        /// same length and order. Body order is columns, primary key, uniques, checks, then foreign
        /// keys. omitGenerated is true throughout, so stored generated constraint names are left
        /// out here.
        /// </summary>
        private static IReadOnlyList<Statement> CreateTable(TableDesign table, DdlOptions options, string tableName, List<Guid?> lineItems)
        {
            List<string> lines = new List<string>();
            List<Guid?> items = new List<Guid?>();
            Action<string, Guid?> addLine = delegate(string line, Guid? itemId)
            {
                lines.Add(line);
                items.Add(itemId);
            };
            foreach (ColumnDesign column in table.Columns)
            {
                addLine(ColumnDefinition(table, column, options, true, true), column.Id);
            }
            // A primary key with no columns writes no line at all.
            if (table.PrimaryKey != null && table.PrimaryKey.ColumnIds.Count > 0)
            {
                // The line is made of an optional naming prefix, the key keyword with its index
                // option text, and the column list.
                addLine(ConstraintPrefix(ConstraintName(table, table.PrimaryKey, true), options) + kx.md.KB() + IndexOptionText(table.PrimaryKey.Options) + kx.md.o() + ColumnList(table, table.PrimaryKey.ColumnIds, options) + kx.md.ad(), table.PrimaryKey.Id);
            }
            foreach (UniqueDesign unique in table.Uniques)
            {
                addLine(ConstraintPrefix(ConstraintName(table, unique, true), options) + kx.md.HK() + IndexOptionText(unique.Options) + kx.md.o() + ColumnList(table, unique.ColumnIds, options) + kx.md.ad(), unique.Id);
            }
            foreach (CheckDesign check in table.Checks)
            {
                addLine(ConstraintPrefix(ConstraintName(table, check, true), options) + kx.md.Fj() + OneLine(check.Expression) + kx.md.ad(), check.Id);
            }
            foreach (ForeignKeyDesign foreignKey in table.ForeignKeys)
            {
                addLine(ForeignKeyClause(table, foreignKey, options, ConstraintName(table, foreignKey, true)), foreignKey.Id);
            }
            StringBuilder text = new StringBuilder(kx.md.FK()).Append(tableName).AppendLine(kx.md.o());
            for (int i = 0; i < lines.Count; i++)
            {
                text.Append(kx.md.FL()).Append(lines[i]).AppendLine(i < lines.Count - 1 ? kx.md.at() : string.Empty);
            }
            text.Append(kx.md.ad());
            // The caller's list receives the item ids in the same order as the body lines. The
            // returned statement itself has no ItemId.
            if (lineItems != null)
            {
                lineItems.AddRange(items);
            }
            return new Statement[] { new Statement { Kind = StatementKind.CreateTable, Text = text.ToString() } };
        }

        // Scripts the table under a random name so its definition can be checked line by line.
        public override CheckScript CreateForCheck(TableDesign table, DdlOptions options = null, bool includeForeignKeys = true)
        {
            DdlOptions resolved = options ?? new DdlOptions();
            // Both the scripted definition and the later index loop use this anonymised copy.
            // includeForeignKeys is passed straight through to DdlGenerator.Anonymous.
            TableDesign anonymous = DdlGenerator.Anonymous(table, includeForeignKeys);
            // The name is a prefix plus the first 8 characters of a new Guid in the FP format, so
            // each call gets a different table name.
            string name = kx.md.Kb() + Guid.NewGuid().ToString(kx.md.FP()).Substring(0, 8);
            // The quoted name is built directly from the delimiters instead of through Quote, so
            // the options never affect it.
            string quotedName = kx.md.aJ() + name + kx.md.jQ();
            List<Guid?> lineItems = new List<Guid?>();
            List<Statement> statements = new List<Statement>(CreateTable(anonymous, resolved, quotedName, lineItems));
            List<CheckLine> lines = new List<CheckLine>();
            // The column and constraint lines all live in the CREATE TABLE statement (index 0), one per
            // line after the header.
            for (int i = 0; i < lineItems.Count; i++)
            {
                lines.Add(new CheckLine { StatementIndex = 0, Line = i + 2, ItemId = lineItems[i] });
            }
            foreach (IndexDesign index in anonymous.Indexes)
            {
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexStatement(anonymous, index, resolved, quotedName) });
                lines.Add(new CheckLine { StatementIndex = statements.Count - 1, Line = 1, ItemId = index.Id });
            }
            CheckScript script = new CheckScript { Statements = statements, Lines = lines };
            // The original table is tested here, not the anonymised copy, so the note appears only
            // when foreign keys were left out and the table actually has some.
            if (!includeForeignKeys && table.ForeignKeys.Count > 0)
            {
                script.Notes.Add(kx.md.JC());
            }
            return script;
        }

        public override AlterResult Alter(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions options)
        {
            // options may be null here too and is replaced by a fresh DdlOptions.
            DdlOptions resolved = options ?? new DdlOptions();
            if (diff.IsEmpty)
            {
                // Nothing to do: no statements and no rebuild reason.
                return new AlterResult(new Statement[0], null);
            }
            // Reordered columns and identity changes are applied by rebuilding the table.
            string rebuildReason = diff.Has(ChangeKind.ColumnsReordered) ? kx.md.Kc() : diff.Has(ChangeKind.ColumnIdentityChanged) ? kx.md.KC() : null;
            if (rebuildReason == null)
            {
                return AlterInPlace(original, edited, diff, resolved);
            }
            return Rebuild(original, edited, diff, resolved, rebuildReason);
        }

        /// <summary>
        /// Sets of column ids are taken from the diff through ItemId.Value, so every column change
        /// of these kinds must carry an ItemId. table is the original qualified name and is used
        /// for every statement, because the table rename and schema move come last.
        /// </summary>
        private static AlterResult AlterInPlace(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions options)
        {
            List<Statement> statements = new List<Statement>();
            string table = QualifiedName(original, options);
            Func<Guid, ColumnDesign> originalColumn = delegate(Guid id) { return original.ColumnById(id); };
            HashSet<Guid> dropped = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDropped).Select(delegate(SchemaChange change) { return change.ItemId.Value; }));
            // retyped covers both type and nullability changes and drives the column changes.
            // typeChanged covers type changes only and decides which defaults are dropped and
            // re-added.
            HashSet<Guid> retyped = new HashSet<Guid>(diff.Of(ChangeKind.ColumnTypeChanged, ChangeKind.ColumnNullabilityChanged).Select(delegate(SchemaChange change) { return change.ItemId.Value; }));
            HashSet<Guid> typeChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnTypeChanged).Select(delegate(SchemaChange change) { return change.ItemId.Value; }));
            HashSet<Guid> computedChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnComputedChanged).Select(delegate(SchemaChange change) { return change.ItemId.Value; }));
            HashSet<Guid> defaultChanged = new HashSet<Guid>(diff.Of(ChangeKind.ColumnDefaultChanged).Select(delegate(SchemaChange change) { return change.ItemId.Value; }));
            List<SchemaChange> renames = diff.Of(ChangeKind.ColumnRenamed).ToList();
            HashSet<Guid> added = new HashSet<Guid>(diff.Of(ChangeKind.ColumnAdded).Select(delegate(SchemaChange change) { return change.ItemId.Value; }));
            // Every constraint, index and computed column that depends on an affected column is
            // dropped and re-created.
            HashSet<Guid> affected = new HashSet<Guid>(dropped.Concat(retyped).Concat(computedChanged));
            HashSet<Guid> renamed = new HashSet<Guid>(renames.Select(delegate(SchemaChange change) { return change.ItemId.Value; }));
            // A column in recreated is dropped and added again rather than changed in place.
            // Changed computed columns start the set.
            HashSet<Guid> recreated = new HashSet<Guid>(computedChanged);

            // A computed column that mentions an affected or renamed column is dropped and re-added too.
            bool grew = true;
            // The loop repeats until a full pass adds nothing. That way a computed column that
            // mentions another computed column pulled in earlier is also caught; for example, a
            // type change on A pulls in B, which uses A, and then C, which uses B. Only computed
            // columns that still exist in edited are considered, and they are matched by their
            // original names.
            while (grew)
            {
                grew = false;
                foreach (ColumnDesign computed in original.Columns.Where(delegate(ColumnDesign candidate) { return candidate.IsComputed && !affected.Contains(candidate.Id) && edited.ColumnById(candidate.Id) != null; }))
                {
                    if (affected.Concat(renamed).Any(delegate(Guid id) { return originalColumn(id) != null && DdlGenerator.Mentions(computed.ComputedExpression, originalColumn(id).Name); }))
                    {
                        affected.Add(computed.Id);
                        recreated.Add(computed.Id);
                        grew = true;
                    }
                }
            }

            // Key and index membership is checked by column id. Check expressions and filters are
            // checked by name through DdlGenerator.Mentions, and renamed columns count as well,
            // since their old names would no longer exist.
            Func<IEnumerable<Guid>, bool> touchesAffected = delegate(IEnumerable<Guid> ids) { return ids.Any(affected.Contains); };
            Func<string, bool> mentionsAffected = delegate(string text) { return affected.Concat(renamed).Any(delegate(Guid id) { return originalColumn(id) != null && DdlGenerator.Mentions(text, originalColumn(id).Name); }); };
            // The key is rebuilt when it was dropped, changed beyond a rename, or when any of its
            // columns is affected. Rename-only changes are handled by the rename step near the
            // end.
            bool rebuildPrimaryKey = original.PrimaryKey != null && (diff.Of(ChangeKind.PrimaryKeyDropped, ChangeKind.PrimaryKeyChanged).Any(delegate(SchemaChange change) { return change.ItemId == original.PrimaryKey.Id && !change.IsRenameOnly; }) || touchesAffected(original.PrimaryKey.ColumnIds));
            List<UniqueDesign> uniques = original.Uniques.Where(delegate(UniqueDesign unique) { return diff.Of(ChangeKind.UniqueDropped, ChangeKind.UniqueChanged).Any(delegate(SchemaChange change) { return change.ItemId == unique.Id && !change.IsRenameOnly; }) || touchesAffected(unique.ColumnIds); }).ToList();
            List<ForeignKeyDesign> foreignKeys = original.ForeignKeys.Where(delegate(ForeignKeyDesign foreignKey) { return diff.Of(ChangeKind.ForeignKeyDropped, ChangeKind.ForeignKeyChanged).Any(delegate(SchemaChange change) { return change.ItemId == foreignKey.Id && !change.IsRenameOnly; }) || touchesAffected(foreignKey.ColumnIds); }).ToList();
            List<CheckDesign> checks = original.Checks.Where(delegate(CheckDesign check) { return diff.Of(ChangeKind.CheckDropped, ChangeKind.CheckChanged).Any(delegate(SchemaChange change) { return change.ItemId == check.Id && !change.IsRenameOnly; }) || mentionsAffected(check.Expression); }).ToList();
            // An index is rebuilt for a real change, an affected key or included column, or a
            // filter that mentions an affected or renamed column.
            List<IndexDesign> indexes = original.Indexes.Where(delegate(IndexDesign index) { return diff.Of(ChangeKind.IndexDropped, ChangeKind.IndexChanged).Any(delegate(SchemaChange change) { return change.ItemId == index.Id && !change.IsRenameOnly; }) || touchesAffected(index.Columns.Select(delegate(IndexColumnDesign column) { return column.ColumnId; })) || touchesAffected(index.IncludedColumnIds) || (!DdlGenerator.Blank(index.Filter) && mentionsAffected(index.Filter)); }).ToList();

            // Columns whose keys are dropped; incoming foreign keys on them must be dropped first.
            HashSet<string> parentColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Parent column names are collected case-insensitively. They come from affected
            // columns, from the columns of a rebuilt primary key and rebuilt uniques, and from the
            // key columns of rebuilt unique indexes.
            foreach (Guid id in affected)
            {
                if (originalColumn(id) != null)
                {
                    parentColumns.Add(originalColumn(id).Name);
                }
            }
            if (rebuildPrimaryKey)
            {
                foreach (Guid id in original.PrimaryKey.ColumnIds)
                {
                    parentColumns.Add(original.ColumnName(id));
                }
            }
            foreach (UniqueDesign unique in uniques)
            {
                foreach (Guid id in unique.ColumnIds)
                {
                    parentColumns.Add(original.ColumnName(id));
                }
            }
            foreach (IndexDesign index in indexes.Where(delegate(IndexDesign candidate) { return candidate.IsUnique; }))
            {
                foreach (IndexColumnDesign column in index.Columns)
                {
                    parentColumns.Add(original.ColumnName(column.ColumnId));
                }
            }
            // Only incoming foreign keys whose parent columns touch this set are dropped. The rest
            // are left in place.
            List<IncomingForeignKey> incoming = options.IncomingForeignKeys.Where(delegate(IncomingForeignKey foreignKey) { return foreignKey.ParentColumns.Any(parentColumns.Contains); }).ToList();
            foreach (IncomingForeignKey foreignKey in incoming)
            {
                // A key that DdlGenerator.IncomingParents can map onto the edited table gets the
                // EG risk code and is re-added later. Otherwise it gets EH and stays dropped.
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, RiskCode = DdlGenerator.IncomingParents(original, edited, foreignKey) != null ? kx.md.EG() : kx.md.EH(), Text = kx.md.FS() + QualifiedName(foreignKey.ChildSchema, foreignKey.ChildTable, options) + kx.md.FT() + Quote(foreignKey.Name, options) });
            }
            // Drops run foreign keys first, then checks, uniques, the primary key and indexes,
            // then defaults and columns. Every name is resolved with omitGenerated false so that
            // the actual stored name is addressed.
            foreach (ForeignKeyDesign foreignKey in foreignKeys)
            {
                statements.Add(DropConstraint(table, ConstraintName(original, foreignKey, false), foreignKey.Id, options));
            }
            foreach (CheckDesign check in checks)
            {
                statements.Add(DropConstraint(table, ConstraintName(original, check, false), check.Id, options));
            }
            foreach (UniqueDesign unique in uniques)
            {
                statements.Add(DropConstraint(table, ConstraintName(original, unique, false), unique.Id, options));
            }
            if (rebuildPrimaryKey)
            {
                statements.Add(DropConstraint(table, ConstraintName(original, original.PrimaryKey, false), original.PrimaryKey.Id, options));
            }
            foreach (IndexDesign index in indexes)
            {
                statements.Add(new Statement { Kind = StatementKind.DropIndex, ItemId = index.Id, Text = kx.md.hl() + Quote(IndexName(original, index), options) + kx.md.Fi() + table });
            }
            // The original default is dropped for a column that is being dropped, retyped,
            // re-created or given a new default, and only when it had one.
            foreach (ColumnDesign column in original.Columns.Where(delegate(ColumnDesign candidate) { return dropped.Contains(candidate.Id) || typeChanged.Contains(candidate.Id) || recreated.Contains(candidate.Id) || defaultChanged.Contains(candidate.Id); }))
            {
                if (!DdlGenerator.Blank(column.DefaultValue))
                {
                    statements.Add(DropDefault(original, column, options));
                }
            }
            // Computed columns go first, in reverse table order, and plain columns follow in table
            // order. Example: with A, C1 computed, B and C2 computed all listed, the order is C2,
            // C1, A, B.
            foreach (ColumnDesign column in original.Columns.Where(delegate(ColumnDesign candidate) { return dropped.Contains(candidate.Id) || recreated.Contains(candidate.Id); }).OrderBy(delegate(ColumnDesign candidate) { return !candidate.IsComputed ? 1 : 0; }).ThenBy(delegate(ColumnDesign candidate) { return candidate.IsComputed ? -original.Columns.IndexOf(candidate) : original.Columns.IndexOf(candidate); }))
            {
                // A genuine drop gets the dM risk, a changed computed column gets dU, and a
                // computed column re-created only as a dependent gets no risk code.
                statements.Add(new Statement { Kind = StatementKind.DropColumn, ItemId = column.Id, RiskCode = dropped.Contains(column.Id) ? kx.md.dM() : computedChanged.Contains(column.Id) ? kx.md.dU() : null, Text = kx.md.FS() + table + kx.md.FW() + Quote(column.Name, options) });
            }
            foreach (SchemaChange change in renames)
            {
                // Renames run after all drops and before any column change or add. Later
                // statements can therefore use the new column names.
                ColumnDesign before = (ColumnDesign)change.Before;
                ColumnDesign after = (ColumnDesign)change.After;
                // The old name is qualified with the original schema and table, and the new name
                // is passed bare.
                statements.Add(new Statement { Kind = StatementKind.RenameColumn, ItemId = after.Id, Text = kx.md.KD() + Literal(DottedName(SchemaOf(original), original.Name, before.Name)) + kx.md.M() + Literal(after.Name) + kx.md.Kd() });
            }
            // Only retyped columns that are neither re-created nor computed in the edited design
            // are changed in place, without a default. RiskList compares the before and after
            // definitions.
            foreach (ColumnDesign column in edited.Columns.Where(delegate(ColumnDesign candidate) { return retyped.Contains(candidate.Id) && !recreated.Contains(candidate.Id) && !candidate.IsComputed; }))
            {
                ColumnDesign before = originalColumn(column.Id);
                statements.Add(new Statement { Kind = StatementKind.AlterColumn, ItemId = column.Id, RiskCode = RiskList.ColumnChangeRisk(ConnectionType.SqlServer, before, column), Text = kx.md.FS() + table + kx.md.Fx() + ColumnDefinition(edited, column, options, false, false) });
            }
            // Non-computed columns are added first, so a computed expression can refer to a column
            // added in the same script.
            foreach (ColumnDesign column in edited.Columns.Where(delegate(ColumnDesign candidate) { return added.Contains(candidate.Id) || recreated.Contains(candidate.Id); }).OrderBy(delegate(ColumnDesign candidate) { return candidate.IsComputed ? 1 : 0; }))
            {
                // The dr risk marks only a genuinely new column that is non-nullable, has no
                // default and is not an identity. Re-created columns never get it. Defaults are
                // written inline here.
                statements.Add(new Statement { Kind = StatementKind.AddColumn, ItemId = column.Id, RiskCode = !column.IsComputed && !column.IsNullable && DdlGenerator.Blank(column.DefaultValue) && !column.IsIdentity && added.Contains(column.Id) ? kx.md.dr() : null, Text = kx.md.FS() + table + kx.md.fb() + ColumnDefinition(edited, column, options, true, false) });
            }
            foreach (ColumnDesign column in edited.Columns)
            {
                // Added and re-created columns already got their defaults inline, and computed
                // columns have none. A kept column has its default re-added only when that default
                // or its type changed, matching the drops above.
                if (!added.Contains(column.Id) && !recreated.Contains(column.Id) && !column.IsComputed && !DdlGenerator.Blank(column.DefaultValue))
                {
                    if (defaultChanged.Contains(column.Id) || typeChanged.Contains(column.Id))
                    {
                        statements.Add(new Statement { Kind = StatementKind.AddDefault, ItemId = column.Id, Text = kx.md.FS() + table + kx.md.fF() + Quote(EffectiveDefaultName(edited, column), options) + kx.md.jw() + OneLine(column.DefaultValue) + kx.md.KE() + Quote(column.Name, options) });
                    }
                }
            }
            if (edited.PrimaryKey != null)
            {
                // The primary key is added when it was rebuilt or is new in the diff.
                if (rebuildPrimaryKey || diff.Of(ChangeKind.PrimaryKeyAdded).Any(delegate(SchemaChange change) { return change.ItemId == edited.PrimaryKey.Id; }))
                {
                    statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = edited.PrimaryKey.Id, Text = kx.md.FS() + table + kx.md.fb() + ConstraintPrefix(ConstraintName(edited, edited.PrimaryKey, false), options) + kx.md.KB() + IndexOptionText(edited.PrimaryKey.Options) + kx.md.o() + ColumnList(edited, edited.PrimaryKey.ColumnIds, options) + kx.md.ad() });
                }
            }
            // Uniques that were dropped and no longer exist in edited are absent from
            // edited.Uniques, so they are not re-added. Checks, indexes and foreign keys below
            // follow the same rule.
            foreach (UniqueDesign unique in edited.Uniques.Where(delegate(UniqueDesign candidate) { return uniques.Any(delegate(UniqueDesign rebuilt) { return rebuilt.Id == candidate.Id; }) || diff.Of(ChangeKind.UniqueAdded).Any(delegate(SchemaChange change) { return change.ItemId == candidate.Id; }); }))
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = unique.Id, Text = kx.md.FS() + table + kx.md.fb() + ConstraintPrefix(ConstraintName(edited, unique, false), options) + kx.md.HK() + IndexOptionText(unique.Options) + kx.md.o() + ColumnList(edited, unique.ColumnIds, options) + kx.md.ad() });
            }
            foreach (CheckDesign check in edited.Checks.Where(delegate(CheckDesign candidate) { return checks.Any(delegate(CheckDesign rebuilt) { return rebuilt.Id == candidate.Id; }) || diff.Of(ChangeKind.CheckAdded).Any(delegate(SchemaChange change) { return change.ItemId == candidate.Id; }); }))
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = check.Id, Text = kx.md.FS() + table + kx.md.fb() + ConstraintPrefix(ConstraintName(edited, check, false), options) + kx.md.Fj() + OneLine(check.Expression) + kx.md.ad() });
            }
            foreach (IndexDesign index in edited.Indexes.Where(delegate(IndexDesign candidate) { return indexes.Any(delegate(IndexDesign rebuilt) { return rebuilt.Id == candidate.Id; }) || diff.Of(ChangeKind.IndexAdded).Any(delegate(SchemaChange change) { return change.ItemId == candidate.Id; }); }))
            {
                // The index is targeted at the original table name, since the table rename comes
                // last.
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexStatement(edited, index, options, table) });
            }
            foreach (ForeignKeyDesign foreignKey in edited.ForeignKeys.Where(delegate(ForeignKeyDesign candidate) { return foreignKeys.Any(delegate(ForeignKeyDesign rebuilt) { return rebuilt.Id == candidate.Id; }) || diff.Of(ChangeKind.ForeignKeyAdded).Any(delegate(SchemaChange change) { return change.ItemId == candidate.Id; }); }))
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = foreignKey.Id, Text = kx.md.FS() + table + kx.md.fb() + ForeignKeyClause(edited, foreignKey, options, ConstraintName(edited, foreignKey, false)) });
            }
            foreach (IncomingForeignKey foreignKey in incoming)
            {
                // Only keys whose parents can still be resolved are re-created. They are pointed
                // at the original table name, which the later table rename carries along.
                List<string> parents = DdlGenerator.IncomingParents(original, edited, foreignKey);
                if (parents != null)
                {
                    statements.Add(new Statement { Kind = StatementKind.AddConstraint, RiskCode = kx.md.EG(), Text = IncomingForeignKeyStatement(foreignKey, original, parents, options) });
                }
            }
            // Constraints and indexes whose name changed but whose definition did not are renamed
            // instead of being dropped and re-added.
            foreach (SchemaChange change in diff.Of(ChangeKind.PrimaryKeyChanged, ChangeKind.UniqueChanged, ChangeKind.ForeignKeyChanged, ChangeKind.CheckChanged).Where(delegate(SchemaChange candidate) { return candidate.IsRenameOnly && !(rebuildPrimaryKey && candidate.ItemId == original.PrimaryKey.Id) && !uniques.Any(delegate(UniqueDesign rebuilt) { return rebuilt.Id == candidate.ItemId; }) && !foreignKeys.Any(delegate(ForeignKeyDesign rebuilt) { return rebuilt.Id == candidate.ItemId; }) && !checks.Any(delegate(CheckDesign rebuilt) { return rebuilt.Id == candidate.ItemId; }); }))
            {
                // Rename-only changes are skipped for objects already dropped and re-added,
                // because those were re-created under their new names. A constraint's old name is
                // qualified by schema only.
                statements.Add(new Statement { Kind = StatementKind.RenameConstraint, ItemId = change.ItemId, Text = kx.md.KD() + Literal(DottedName(SchemaOf(original), ((ItemDesign)change.Before).Name)) + kx.md.M() + Literal(((ItemDesign)change.After).Name) + kx.md.Ke() });
            }
            // The old index name is qualified by schema, table and index, and the call ends with a
            // different text than the constraint rename.
            foreach (SchemaChange change in diff.Of(ChangeKind.IndexChanged).Where(delegate(SchemaChange candidate) { return candidate.IsRenameOnly && !indexes.Any(delegate(IndexDesign rebuilt) { return rebuilt.Id == candidate.ItemId; }); }))
            {
                statements.Add(new Statement { Kind = StatementKind.RenameIndex, ItemId = change.ItemId, Text = kx.md.KD() + Literal(DottedName(SchemaOf(original), original.Name, ((ItemDesign)change.Before).Name)) + kx.md.M() + Literal(((ItemDesign)change.After).Name) + kx.md.KF() });
            }
            // Descriptions still use the original table name because the table rename and schema
            // move must come after them.
            AddDescriptionChanges(statements, original, edited, diff, added, recreated);
            AddTableRenameAndMove(statements, original, edited, options);
            return new AlterResult(statements, null);
        }

        private static Statement DropConstraint(string table, string name, Guid itemId, DdlOptions options)
        {
            // table is already qualified. Only the constraint name is quoted here.
            return new Statement { Kind = StatementKind.DropConstraint, ItemId = itemId, Text = kx.md.FS() + table + kx.md.FT() + Quote(name, options) };
        }

        // Drops a column's default constraint by its stored name, or by a lookup when no name is stored.
        private static Statement DropDefault(TableDesign table, ColumnDesign column, DdlOptions options)
        {
            // A stored name is used directly, even one that matches the system-generated pattern.
            string tableName = QualifiedName(table, options);
            if (!DdlGenerator.Blank(column.DefaultConstraintName))
            {
                return new Statement { Kind = StatementKind.DropDefault, ItemId = column.Id, Text = kx.md.FS() + tableName + kx.md.FT() + Quote(column.DefaultConstraintName, options) };
            }
            string dotted = DottedName(SchemaOf(table), table.Name);
            // With no stored name, a lookup script is built from the dotted table name and the
            // column name. The dotted name appears once as a Literal, and once with the same
            // escaping Literal applies but without its enclosing texts. A Note naming the column
            // is attached.
            string text = kx.md.Kf() + Literal(dotted) + kx.md.KG() + Literal(column.Name) + kx.md.Kg() + dotted.Replace(kx.md.eR(), kx.md.es()) + kx.md.KH();
            return new Statement { Kind = StatementKind.DropDefault, ItemId = column.Id, Note = kx.md.Kh() + column.Name + kx.md.KI(), Text = text };
        }

        // An incoming foreign key re-created against the new table, with its parent columns resolved
        // from the new table.
        private static string IncomingForeignKeyStatement(IncomingForeignKey foreignKey, TableDesign parent, List<string> parentColumns, DdlOptions options)
        {
            // Child columns are used as stored, and parent columns come from IncomingParents. The
            // parent is whichever table the caller passes: the original in AlterInPlace, before
            // the rename, or the edited one in Rebuild, after the scratch table has been renamed.
            StringBuilder text = new StringBuilder(kx.md.FS()).Append(QualifiedName(foreignKey.ChildSchema, foreignKey.ChildTable, options)).Append(kx.md.fF()).Append(Quote(foreignKey.Name, options)).Append(kx.md.ff()).Append(DdlGenerator.Joined(foreignKey.ChildColumns.Select(delegate(string column) { return Quote(column, options); }))).Append(kx.md.FE()).Append(QualifiedName(parent, options)).Append(kx.md.o()).Append(DdlGenerator.Joined(parentColumns.Select(delegate(string column) { return Quote(column, options); }))).Append(kx.md.ad());
            if (foreignKey.OnDelete != ReferentialAction.NoAction)
            {
                text.Append(kx.md.IV()).Append(DdlGenerator.ActionText(foreignKey.OnDelete));
            }
            if (foreignKey.OnUpdate != ReferentialAction.NoAction)
            {
                text.Append(kx.md.Fc()).Append(DdlGenerator.ActionText(foreignKey.OnUpdate));
            }
            return text.ToString();
        }

        // The description changes of the table and its columns. A column that was added or re-created
        // gets its description written afresh.
        private static void AddDescriptionChanges(List<Statement> statements, TableDesign original, TableDesign edited, SchemaDiff diff, HashSet<Guid> added, HashSet<Guid> recreated)
        {
            // Three outcomes: a newly set description is added, a changed one is updated, and a
            // cleared one is removed with a null value. If both old and new are blank, nothing is
            // emitted.
            if (diff.Has(ChangeKind.TableDescriptionChanged))
            {
                bool had = !DdlGenerator.Blank(original.Description);
                bool has = !DdlGenerator.Blank(edited.Description);
                if (!had && has)
                {
                    AddDescription(statements, kx.md.Ka(), original, null, edited.Description, null);
                }
                else if (had && has)
                {
                    AddDescription(statements, kx.md.Ki(), original, null, edited.Description, null);
                }
                else if (had)
                {
                    AddDescription(statements, kx.md.KJ(), original, null, null, null);
                }
            }
            foreach (ColumnDesign column in edited.Columns)
            {
                bool isRecreated = recreated.Contains(column.Id);
                // Added and re-created columns are not compared with their old description. Any
                // non-blank description is written with the add procedure.
                if (added.Contains(column.Id) || isRecreated)
                {
                    if (!DdlGenerator.Blank(column.Description))
                    {
                        AddDescription(statements, kx.md.Ka(), original, column.Name, column.Description, column.Id);
                    }
                    continue;
                }
                // Only the first description change recorded for the column is used. A column
                // without one is skipped.
                SchemaChange change = diff.Of(ChangeKind.ColumnDescriptionChanged).FirstOrDefault(delegate(SchemaChange candidate) { return candidate.ItemId == column.Id; });
                if (change == null)
                {
                    continue;
                }
                // The previous description is read from the change's Before snapshot, not from the
                // original table.
                bool had = !DdlGenerator.Blank(((ColumnDesign)change.Before).Description);
                bool has = !DdlGenerator.Blank(column.Description);
                if (!had && has)
                {
                    AddDescription(statements, kx.md.Ka(), original, column.Name, column.Description, column.Id);
                }
                else if (had && has)
                {
                    AddDescription(statements, kx.md.Ki(), original, column.Name, column.Description, column.Id);
                }
                else if (had)
                {
                    AddDescription(statements, kx.md.KJ(), original, column.Name, null, column.Id);
                }
            }
        }

        // The table rename and the table schema move, run after the other steps.
        private static void AddTableRenameAndMove(List<Statement> statements, TableDesign original, TableDesign edited, DdlOptions options)
        {
            // The name comparison is ordinal, so a rename that only changes case is still emitted.
            if (!string.Equals(original.Name, edited.Name, StringComparison.Ordinal))
            {
                // The rename happens within the original schema. The move below addresses
                // edited.Name, so it has to follow the rename.
                statements.Add(new Statement { Kind = StatementKind.RenameTable, Text = kx.md.KD() + Literal(DottedName(SchemaOf(original), original.Name)) + kx.md.M() + Literal(edited.Name) });
            }
            // Schemas are compared without regard to case, and each side goes through SchemaOf, so
            // a blank schema and the default schema count as the same.
            if (!string.Equals(SchemaOf(original), SchemaOf(edited), StringComparison.OrdinalIgnoreCase))
            {
                statements.Add(new Statement { Kind = StatementKind.MoveTable, Text = kx.md.Kj() + Quote(SchemaOf(edited), options) + kx.md.KK() + Quote(SchemaOf(original), options) + kx.md.C() + Quote(edited.Name, options) });
            }
        }

        // Rebuilds the table: creates a scratch table with the new definition, copies the data, drops
        // the old table, renames the scratch table and re-creates defaults, constraints, indexes,
        // incoming foreign keys and descriptions.
        private static AlterResult Rebuild(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions options, string reason)
        {
            List<Statement> statements = new List<Statement>();
            // The scratch table takes the edited name plus ScratchSuffix and lives in the edited
            // schema. The final rename therefore never needs a schema move.
            string scratchName = edited.Name + options.ScratchSuffix;
            string scratch = QualifiedName(SchemaOf(edited), scratchName, options);
            string table = QualifiedName(original, options);
            // The scratch table gets column definitions only. Defaults, keys, checks, indexes and
            // foreign keys are added after it takes the final name.
            List<string> lines = edited.Columns.Select(delegate(ColumnDesign column) { return ColumnDefinition(edited, column, options, false, false); }).ToList();
            StringBuilder create = new StringBuilder(kx.md.FK()).Append(scratch).AppendLine(kx.md.o());
            for (int i = 0; i < lines.Count; i++)
            {
                create.Append(kx.md.FL()).Append(lines[i]).AppendLine(i < lines.Count - 1 ? kx.md.at() : string.Empty);
            }
            create.Append(kx.md.ad());
            // The first step carries the reason as a Note and the EF risk code.
            statements.Add(new Statement { Kind = StatementKind.RebuildStep, RiskCode = kx.md.EF(), Note = kx.md.JR() + reason, Text = create.ToString() });
            List<ColumnDesign> copied = new List<ColumnDesign>();
            foreach (ColumnDesign column in edited.Columns)
            {
                ColumnDesign before = original.ColumnById(column.Id);
                // A column is copied only when it exists in both designs by id and is computed in
                // neither. Columns whose lower-cased type name equals either of two fixed texts
                // are skipped.
                if (before != null && !column.IsComputed && !before.IsComputed)
                {
                    string typeName = (column.TypeName ?? string.Empty).ToLowerInvariant();
                    if (typeName == kx.md.bM() || typeName == kx.md.bN())
                    {
                        continue;
                    }
                    copied.Add(column);
                }
            }
            // When any copied column is an identity, the copy is wrapped by a statement before it
            // and another after it, both built around the scratch name.
            bool hasIdentity = copied.Any(delegate(ColumnDesign column) { return column.IsIdentity; });
            if (copied.Count > 0)
            {
                if (hasIdentity)
                {
                    statements.Add(new Statement { Kind = StatementKind.RebuildStep, Text = kx.md.Kk() + scratch + kx.md.KL() });
                }
                // Target names come from the edited design and source names from the original by
                // id, so a renamed column still copies. For example, Qty renamed to Quantity
                // copies Qty into Quantity. With no copyable columns, no copy is emitted at all.
                statements.Add(new Statement { Kind = StatementKind.RebuildStep, RiskCode = kx.md.EF(), Text = DdlGenerator.InsertSelect(scratch, copied.Select(delegate(ColumnDesign column) { return Quote(column.Name, options); }), copied.Select(delegate(ColumnDesign column) { return Quote(original.ColumnName(column.Id), options); }), table) });
                if (hasIdentity)
                {
                    statements.Add(new Statement { Kind = StatementKind.RebuildStep, Text = kx.md.Kk() + scratch + kx.md.Kl() });
                }
            }
            // Unlike AlterInPlace, every incoming foreign key is dropped, because the whole parent
            // table is replaced.
            foreach (IncomingForeignKey foreignKey in options.IncomingForeignKeys)
            {
                statements.Add(new Statement { Kind = StatementKind.DropConstraint, RiskCode = DdlGenerator.IncomingParents(original, edited, foreignKey) != null ? kx.md.EG() : kx.md.EH(), Text = kx.md.FS() + QualifiedName(foreignKey.ChildSchema, foreignKey.ChildTable, options) + kx.md.FT() + Quote(foreignKey.Name, options) });
            }
            // The original table is dropped, then the scratch table is renamed to edited.Name
            // within the edited schema.
            statements.Add(new Statement { Kind = StatementKind.RebuildStep, Text = kx.md.JS() + table });
            statements.Add(new Statement { Kind = StatementKind.RebuildStep, Text = kx.md.KD() + Literal(DottedName(SchemaOf(edited), scratchName)) + kx.md.M() + Literal(edited.Name) });
            string target = QualifiedName(edited, options);
            // Defaults are added as named statements through EffectiveDefaultName, since the
            // scratch definitions left them out.
            foreach (ColumnDesign column in edited.Columns.Where(delegate(ColumnDesign candidate) { return !candidate.IsComputed && !DdlGenerator.Blank(candidate.DefaultValue); }))
            {
                statements.Add(new Statement { Kind = StatementKind.AddDefault, ItemId = column.Id, Text = kx.md.FS() + target + kx.md.fF() + Quote(EffectiveDefaultName(edited, column), options) + kx.md.jw() + OneLine(column.DefaultValue) + kx.md.KE() + Quote(column.Name, options) });
            }
            // As in CreateTable, a primary key without columns is skipped.
            if (edited.PrimaryKey != null && edited.PrimaryKey.ColumnIds.Count > 0)
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = edited.PrimaryKey.Id, Text = kx.md.FS() + target + kx.md.fb() + ConstraintPrefix(ConstraintName(edited, edited.PrimaryKey, false), options) + kx.md.KB() + IndexOptionText(edited.PrimaryKey.Options) + kx.md.o() + ColumnList(edited, edited.PrimaryKey.ColumnIds, options) + kx.md.ad() });
            }
            foreach (UniqueDesign unique in edited.Uniques)
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = unique.Id, Text = kx.md.FS() + target + kx.md.fb() + ConstraintPrefix(ConstraintName(edited, unique, false), options) + kx.md.HK() + IndexOptionText(unique.Options) + kx.md.o() + ColumnList(edited, unique.ColumnIds, options) + kx.md.ad() });
            }
            foreach (CheckDesign check in edited.Checks)
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = check.Id, Text = kx.md.FS() + target + kx.md.fb() + ConstraintPrefix(ConstraintName(edited, check, false), options) + kx.md.Fj() + OneLine(check.Expression) + kx.md.ad() });
            }
            foreach (IndexDesign index in edited.Indexes)
            {
                // A null tableName makes the index target the edited qualified name, which the
                // scratch table now carries.
                statements.Add(new Statement { Kind = StatementKind.CreateIndex, ItemId = index.Id, Text = IndexStatement(edited, index, options, null) });
            }
            foreach (ForeignKeyDesign foreignKey in edited.ForeignKeys)
            {
                statements.Add(new Statement { Kind = StatementKind.AddConstraint, ItemId = foreignKey.Id, Text = kx.md.FS() + target + kx.md.fb() + ForeignKeyClause(edited, foreignKey, options, ConstraintName(edited, foreignKey, false)) });
            }
            foreach (IncomingForeignKey foreignKey in options.IncomingForeignKeys)
            {
                // Incoming keys that can be mapped are re-created against the edited table. The
                // others stay dropped with the EH risk set above.
                List<string> parents = DdlGenerator.IncomingParents(original, edited, foreignKey);
                if (parents != null)
                {
                    statements.Add(new Statement { Kind = StatementKind.AddConstraint, RiskCode = kx.md.EG(), Text = IncomingForeignKeyStatement(foreignKey, edited, parents, options) });
                }
            }
            // Every description is written afresh, with no comparison to the old ones, since the
            // table is new.
            AddDescriptions(statements, edited);
            // The reason is returned with the statements so callers can tell that a rebuild
            // happened.
            return new AlterResult(statements, reason);
        }
    }
}
