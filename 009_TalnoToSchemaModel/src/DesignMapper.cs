/*
 * Converts tables between the introspection model (DbTable with string-keyed Properties) and the
 * design model (TableDesign with typed fields and OptionBag options), in both directions.
 * FromDbTable assigns a Guid to each column, then resolves primary key, constraint, index and
 * included-column membership from names to those ids; ToDbTable turns the ids back into names and
 * renumbers ordinals. Engine-specific properties travel under the provider prefix: CopyProperties
 * and CopyCapabilityProperties strip it on the way in, and WithOptions adds it back on the way out
 * unless the key is listed in NeutralKeys. Type facets, defaults and expressions are normalized on
 * the way in by the parenthesis helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// Lossless conversion between the design layer and the introspection model. The
    /// mapper knows only provider-NEUTRAL property keys; every per-engine side — reader
    /// (databaseToCode), script generator (codeToDatabase), formatter (display) — produces
    /// and consumes those same keys, with its engine-specific parts confined inside the
    /// provider project.
    /// </summary>
    public static class DesignMapper
    {
        /// <summary>
        /// String keys used as OptionBag keys on the design side; the comments name the engine
        /// feature each capability key describes.
        /// </summary>
        public static class Property
        {
            // --- neutral keys shared by every provider ---
            public const string ComputedExpression = "computed_expression";
            public const string ComputedStored = "computed_stored";
            public const string IdentitySeed = "identity_seed";
            public const string IdentityIncrement = "identity_increment";
            public const string DefaultConstraintName = "default_constraint_name";
            public const string Description = "description";

            // --- provider capability keys ---
            public const string Clustered = "clustered";                       // SQL Server: CREATE [NON]CLUSTERED INDEX
            public const string RowidAlias = "rowid_alias";                    // SQLite: INTEGER PRIMARY KEY = rowid
            public const string DescendingColumns = "descending_columns";      // index key order
            public const string IdentityGeneration = "identity_generation";
            public const string IdentityMode = "identity_mode";                // PostgreSQL: ALWAYS | BY DEFAULT
            public const string IdentitySequence = "identity_sequence";        // PostgreSQL: owned sequence name
            public const string Collation = "collation";                       // per column
            public const string Deferrable = "deferrable";                     // Oracle: DEFERRABLE INITIALLY ...
            public const string NullsNotDistinct = "nulls_not_distinct";       // PostgreSQL 15
            public const string IndexMethod = "index_method";                 // btree | hash | gin ...
            public const string IndexFillFactor = "index_fillfactor";          // B-tree page fullness
        }

        /// <summary>
        /// Builds the design in a fixed order: table options, then columns (which fill idByName),
        /// then primary key, constraints, indexes and triggers, since every later step maps column
        /// names through idByName.
        /// </summary>
        public static TableDesign FromDbTable(DbTable table, ConnectionType engine)
        {
            var design = new TableDesign
            {
                Engine = engine,
                Catalog = table.Catalog,
                Schema = table.Schema,
                Name = table.Name,
                Description = Get(table, ColumnPropertyKeys.Description.AsIs())
            };
            // Provider-prefixed table properties go into the options with the prefix removed; the
            // next loop then copies every remaining unprefixed property, the description key
            // included, under its own key.
            CopyProperties(table, design.Options);
            foreach (var pair in table.Properties.Where(p => !p.Key.StartsWith(ColumnPropertyKeys.ProviderPrefix.AsIs(), StringComparison.Ordinal)))
                design.Options.Set(pair.Key, pair.Value);

            // Column ids are assigned here and reused by the index/constraint membership.
            var idByName = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
            foreach (var column in table.Columns.OrderBy(c => c.Ordinal))
            {
                var columnDesign = new ColumnDesign
                {
                    Name = column.Name,
                    TypeName = ((column.NativeType ?? string.Empty).Contains("(") ||
                               (engine == ConnectionType.Oracle || engine == ConnectionType.MySql ||
                                engine == ConnectionType.PostgreSql || engine == ConnectionType.MariaDb)) &&
                               EngineTypes.Find(engine, column.NativeType) == null
                        ? (column.NativeType ?? string.Empty).Trim()
                        : EngineTypes.BareName(column.NativeType),
                    IsNullable = column.IsNullable,
                    IsIdentity = column.IsIdentity,
                    Description = Get(column, ColumnPropertyKeys.Description.AsIs())
                };
                // Runs after TypeName is set, because it looks the type up by that name to decide
                // which facet fields to fill.
                CopyFacetsFromParentheses(engine, column, columnDesign);
                columnDesign.DefaultValue = NormalizeDefault(engine, column.DefaultValue);
                columnDesign.DefaultConstraintName = Get(column, ColumnPropertyKeys.DefaultConstraintName.AsIs());
                if (column.IsComputed)
                {
                    var expression = Get(column, ColumnPropertyKeys.ComputedExpression.AsIs());
                    // A computed column with no expression property gets an empty expression plus
                    // the ComputedExpressionOptional flag, so the design layer can tell a missing
                    // expression from an empty one.
                    columnDesign.ComputedExpression = expression == null ? string.Empty : StripOuterParentheses(expression.Trim());
                    if (expression == null)
                        columnDesign.Options.SetBool(DesignOptionKeys.ComputedExpressionOptional, true);
                    var stored = Get(column, ColumnPropertyKeys.ComputedStored.AsIs());
                    if (stored != null)
                        columnDesign.Options.Set(DesignMapper.Property.ComputedStored.AsIs(), stored);
                }
                var seed = Get(column, ColumnPropertyKeys.IdentitySeed.AsIs());
                var increment = Get(column, ColumnPropertyKeys.IdentityIncrement.AsIs());
                // A seed or increment that is absent or not a plain integer leaves the design's
                // value untouched.
                if (seed != null && long.TryParse(seed, NumberStyles.Integer, CultureInfo.InvariantCulture, out var s))
                    columnDesign.IdentitySeed = s;
                if (increment != null && long.TryParse(increment, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i2))
                    columnDesign.IdentityIncrement = i2;
                // For SQLite, an identity column is also marked with the IdentityGeneration
                // option.
                if (engine == ConnectionType.Sqlite && column.IsIdentity)
                    columnDesign.Options.SetBool(DesignMapper.Property.IdentityGeneration.AsIs(), true);
                if (column.IsIdentity)
                {
                    var identityMode = Get(column, ColumnPropertyKeys.IdentityMode.AsIs());
                    var identitySequence = Get(column, ColumnPropertyKeys.IdentitySequence.AsIs());
                    var rowidAlias = Get(column, ColumnPropertyKeys.RowidAlias.AsIs());
                    if (identityMode != null) columnDesign.Options.Set(DesignMapper.Property.IdentityMode.AsIs(), identityMode);
                    if (identitySequence != null) columnDesign.Options.Set(DesignMapper.Property.IdentitySequence.AsIs(), identitySequence);
                    if (rowidAlias != null) columnDesign.Options.Set(ColumnPropertyKeys.RowidAlias.AsIs(), rowidAlias);
                }
                var collation = Get(column, ColumnPropertyKeys.Collation.AsIs());
                if (collation != null)
                    columnDesign.Options.Set(DesignMapper.Property.Collation.AsIs(), collation);
                // Prefixed provider properties are copied after the explicit options, so a
                // stripped key equal to one set above replaces it.
                CopyProperties(column, columnDesign.Options);
                // A SQLite column that is not reported as identity but whose rowid-alias property
                // equals StringCons.OTNK() is still treated as identity in the design.
                if (engine == ConnectionType.Sqlite && !column.IsIdentity && Get(column, ColumnPropertyKeys.RowidAlias.AsIs()) == StringCons.OTNK())
                    columnDesign.IsIdentity = true;
                design.Columns.Add(columnDesign);
                if (!idByName.ContainsKey(column.Name))
                    idByName[column.Name] = columnDesign.Id;
            }

            // Names without a matching column are dropped silently, and the order of the remaining
            // names is kept.
            Func<IEnumerable<string>, List<Guid>> ids = names => names.Where(n => idByName.ContainsKey(n)).Select(n => idByName[n]).ToList();

            // An explicit primary key constraint wins; otherwise the key is rebuilt from columns
            // flagged IsPrimaryKey in ordinal order, with a null name and NameIsGenerated false.
            var pk = table.Constraints.FirstOrDefault(c => c.Type == ConstraintType.PrimaryKey);
            var pkColumns = pk != null ? pk.Columns.ToList() : table.Columns.Where(c => c.IsPrimaryKey).OrderBy(c => c.Ordinal).Select(c => c.Name).ToList();
            if (pkColumns.Count > 0)
            {
                design.PrimaryKey = new PrimaryKeyDesign
                {
                    Name = pk?.Name,
                    NameIsGenerated = IsAutoGeneratedConstraintName(pk?.Name)
                };
                design.PrimaryKey.ColumnIds.AddRange(ids(pkColumns));
                if (pk != null) CopyCapabilityProperties(pk, design.PrimaryKey.Options);
            }

            // Primary key constraints have no case here because they were handled above, so they
            // are not added a second time.
            foreach (var constraint in table.Constraints)
            {
                switch (constraint.Type)
                {
                    case ConstraintType.Unique:
                        var unique = new UniqueDesign { Name = constraint.Name, NameIsGenerated = IsAutoGeneratedConstraintName(constraint.Name) };
                        unique.ColumnIds.AddRange(ids(constraint.Columns));
                        CopyCapabilityProperties(constraint, unique.Options);
                        design.Uniques.Add(unique);
                        break;
                    case ConstraintType.ForeignKey:
                        var foreignKey = new ForeignKeyDesign
                        {
                            Name = constraint.Name,
                            NameIsGenerated = IsAutoGeneratedConstraintName(constraint.Name),
                            ReferencedSchema = constraint.ReferencedSchema,
                            ReferencedTable = constraint.ReferencedTable,
                            OnDelete = constraint.OnDelete,
                            OnUpdate = constraint.OnUpdate
                        };
                        foreignKey.ColumnIds.AddRange(ids(constraint.Columns));
                        foreignKey.ReferencedColumns.AddRange(constraint.ReferencedColumns);
                        CopyCapabilityProperties(constraint, foreignKey.Options);
                        design.ForeignKeys.Add(foreignKey);
                        break;
                    case ConstraintType.Check:
                        // Check constraints with a blank expression are skipped entirely.
                        if (!string.IsNullOrWhiteSpace(constraint.Expression))
                        {
                            var check = new CheckDesign { Name = constraint.Name, NameIsGenerated = IsAutoGeneratedConstraintName(constraint.Name), Expression = StripOuterParentheses(constraint.Expression.Trim()) };
                            CopyCapabilityProperties(constraint, check.Options);
                            design.Checks.Add(check);
                        }
                        break;
                }
            }

            // Constraint-backed unique indexes are part of the unique constraint above.
            var uniqueSets = new HashSet<string>(design.Uniques.Select(u => string.Join(StringCons.MGRRPU(), u.ColumnIds)));
            var primaryKeySet = design.PrimaryKey == null ? null : string.Join(StringCons.MGRRPU(), design.PrimaryKey.ColumnIds);
            foreach (var index in table.Indexes)
            {
                // Indexes that back the primary key or have no columns are not turned into index
                // designs.
                if (index.IsPrimaryKey || index.Columns.Count == 0) continue;
                var columnIds = ids(index.Columns);
                var key = string.Join(StringCons.MGRRPU(), columnIds);
                // A unique index with the same ordered columns as a unique constraint or the
                // primary key is skipped, because the constraint already represents it.
                if (index.IsUnique && (uniqueSets.Contains(key) || key == primaryKeySet)) continue;
                var indexDesign = new IndexDesign
                {
                    Name = index.Name,
                    NameIsGenerated = IsAutoGeneratedConstraintName(index.Name),
                    IsUnique = index.IsUnique,
                    Filter = string.IsNullOrWhiteSpace(index.Filter) ? null : StripOuterParentheses(index.Filter.Trim())
                };
                // The descending-columns property is a comma-separated list of column names,
                // compared case-insensitively.
                var descending = new HashSet<string>((Get(index, ColumnPropertyKeys.DescendingColumns.AsIs()) ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);
                // Prefixes are read from entries such as "Name=10", giving Name -> 10; an entry
                // without exactly one '=' is ignored, a non-numeric length makes int.Parse throw,
                // and a repeated column name makes ToDictionary throw.
                var prefixes = (Get(index, ColumnPropertyKeys.IndexPrefixes.AsIs()) ?? string.Empty)
                    .Split(',').Where(s => s.Length > 0).Select(s => s.Split('='))
                    .Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1], CultureInfo.InvariantCulture), StringComparer.OrdinalIgnoreCase);
                for (var i = 0; i < columnIds.Count; i++)
                    indexDesign.Columns.Add(new IndexColumnDesign
                    {
                        ColumnId = columnIds[i],
                        Descending = i < index.Columns.Count && descending.Contains(index.Columns[i]),
                        Prefix = i < index.Columns.Count && prefixes.TryGetValue(index.Columns[i], out var prefix) ? (int?)prefix : null
                    });
                indexDesign.IncludedColumnIds.AddRange(ids(index.IncludedColumns));
                CopyCapabilityProperties(index, indexDesign.Options);
                design.Indexes.Add(indexDesign);
            }

            // Triggers become raw objects of kind StringCons.MGRRPV(); a trigger with a blank
            // definition is dropped.
            foreach (var trigger in table.Triggers)
                if (!string.IsNullOrWhiteSpace(trigger.Definition))
                    design.RawObjects.Add(new RawObjectDesign { Name = trigger.Name, Kind = StringCons.MGRRPV(), Sql = trigger.Definition });

            return design;
        }

        /// <summary>
        /// Reverses FromDbTable: column ids are turned back into names, and design options become
        /// properties through WithOptions.
        /// </summary>
        public static DbTable ToDbTable(TableDesign design)
        {
            var table = new DbTable { Catalog = design.Catalog, Schema = design.Schema, Name = design.Name };
            if (design.Description != null) table.Properties[ColumnPropertyKeys.Description.AsIs()] = design.Description;
            // Ordinals are renumbered from 1 in the order of design.Columns, so the design list
            // order decides the column order.
            var ordinal = 0;
            foreach (var column in design.Columns)
            {
                var dbColumn = new DbColumn
                {
                    Catalog = design.Catalog, Schema = design.Schema, Name = column.Name, ParentName = design.Name,
                    Ordinal = ++ordinal,
                    NativeType = EngineTypes.Format(design.Engine, column),
                    Length = column.Length, Precision = column.Precision, Scale = column.Scale,
                    IsNullable = column.IsNullable, IsIdentity = column.IsIdentity, IsComputed = column.IsComputed,
                    DefaultValue = column.DefaultValue,
                    IsPrimaryKey = design.PrimaryKey != null && design.PrimaryKey.ColumnIds.Contains(column.Id)
                };
                var typeInfo = EngineTypes.Find(design.Engine, column.TypeName);
                // Types unknown to EngineTypes for this engine get TypeCategory.Unknown.
                dbColumn.TypeCategory = typeInfo != null ? typeInfo.Category : TypeCategory.Unknown;
                if (column.ComputedExpression != null) dbColumn.Properties[ColumnPropertyKeys.ComputedExpression.AsIs()] = column.ComputedExpression;
                if (column.Description != null) dbColumn.Properties[ColumnPropertyKeys.Description.AsIs()] = column.Description;
                if (column.DefaultConstraintName != null) dbColumn.Properties[ColumnPropertyKeys.DefaultConstraintName.AsIs()] = column.DefaultConstraintName;
                // Seed and increment are written only for identity columns, so the design values
                // of other columns are not carried over.
                if (column.IsIdentity)
                {
                    dbColumn.Properties[ColumnPropertyKeys.IdentitySeed.AsIs()] = column.IdentitySeed.ToString(CultureInfo.InvariantCulture);
                    dbColumn.Properties[ColumnPropertyKeys.IdentityIncrement.AsIs()] = column.IdentityIncrement.ToString(CultureInfo.InvariantCulture);
                }
                // WithOptions runs after the explicit properties are set, so an option stored
                // under the same key overwrites them.
                table.Columns.Add(WithOptions(dbColumn, column.Options));
            }

            Func<IEnumerable<Guid>, IEnumerable<string>> names = refs => refs.Select(design.ColumnName);
            if (design.PrimaryKey != null)
            {
                var pk = new DbConstraint { Name = design.PrimaryKey.Name, Type = ConstraintType.PrimaryKey, TableName = design.Name, Schema = design.Schema, Catalog = design.Catalog };
                pk.Columns.AddRange(names(design.PrimaryKey.ColumnIds));
                table.Constraints.Add(WithOptions(pk, design.PrimaryKey.Options));
            }
            foreach (var unique in design.Uniques)
            {
                var u = new DbConstraint { Name = unique.Name, Type = ConstraintType.Unique, TableName = design.Name, Schema = design.Schema, Catalog = design.Catalog };
                u.Columns.AddRange(names(unique.ColumnIds));
                table.Constraints.Add(WithOptions(u, unique.Options));
            }
            foreach (var foreignKey in design.ForeignKeys)
            {
                var fk = new DbConstraint
                {
                    Name = foreignKey.Name, Type = ConstraintType.ForeignKey, TableName = design.Name,
                    Schema = design.Schema, Catalog = design.Catalog,
                    ReferencedSchema = foreignKey.ReferencedSchema, ReferencedTable = foreignKey.ReferencedTable,
                    OnDelete = foreignKey.OnDelete, OnUpdate = foreignKey.OnUpdate
                };
                fk.Columns.AddRange(names(foreignKey.ColumnIds));
                fk.ReferencedColumns.AddRange(foreignKey.ReferencedColumns);
                table.Constraints.Add(WithOptions(fk, foreignKey.Options));
            }
            foreach (var check in design.Checks)
                table.Constraints.Add(WithOptions(new DbConstraint { Name = check.Name, Type = ConstraintType.Check, TableName = design.Name, Schema = design.Schema, Catalog = design.Catalog, Expression = check.Expression }, check.Options));

            foreach (var index in design.Indexes)
            {
                var dbIndex = new DbIndex { Name = index.Name, TableName = design.Name, Schema = design.Schema, Catalog = design.Catalog, IsUnique = index.IsUnique, Filter = index.Filter };
                dbIndex.Columns.AddRange(index.Columns.Select(c => design.ColumnName(c.ColumnId)));
                // Descending columns and prefixes are joined with StringCons.MGRRPW(); FromDbTable
                // reads both lists back by splitting on ','.
                var descending = string.Join(StringCons.MGRRPW(), index.Columns.Where(c => c.Descending)
                    .Select(c => design.ColumnName(c.ColumnId)));
                if (descending.Length > 0) dbIndex.Properties[ColumnPropertyKeys.DescendingColumns.AsIs()] = descending;
                // Each prefixed index column is written as its name, "=" and the prefix length,
                // for example "Name=10".
                var prefixes = string.Join(StringCons.MGRRPW(), index.Columns.Where(c => c.Prefix.HasValue)
                    .Select(c => design.ColumnName(c.ColumnId) + "=" + c.Prefix.Value.ToString(CultureInfo.InvariantCulture)));
                if (prefixes.Length > 0) dbIndex.Properties[ColumnPropertyKeys.IndexPrefixes.AsIs()] = prefixes;
                dbIndex.IncludedColumns.AddRange(names(index.IncludedColumnIds));
                table.Indexes.Add(WithOptions(dbIndex, index.Options));
            }
            // Only raw objects of the kind FromDbTable gives to triggers are turned back into
            // triggers; raw objects of any other kind are not written to the table.
            foreach (var raw in design.RawObjects.Where(r => r.Kind == StringCons.MGRRPV()))
                table.Triggers.Add(new DbTrigger { Name = raw.Name, Schema = design.Schema, Catalog = design.Catalog, ParentName = design.Name, Definition = raw.Sql });
            return table;
        }

        /// <summary>
        /// Only keys that start with the provider prefix are copied, with a fixed count of leading
        /// characters cut off, so an unprefixed property never reaches the options through this
        /// method.
        /// </summary>
        private static void CopyProperties(DbObject source, OptionBag options)
        {
            foreach (var pair in source.Properties)
                if (pair.Key.StartsWith(ColumnPropertyKeys.ProviderPrefix.AsIs(), StringComparison.Ordinal))
                    options.Set(pair.Key.Substring(7), pair.Value);
        }

        /// <summary>The way back of CopyProperties and CopyCapabilityProperties: a neutral key as it is, an engine option under the provider prefix.</summary>
        private static T WithOptions<T>(T target, OptionBag options) where T : DbObject
        {
            // Keys in NeutralKeys are written without a prefix, and all other option keys get the
            // provider prefix, which CopyProperties strips again when the table is read back.
            foreach (var pair in options)
                target.Properties[NeutralKeys.Contains(pair.Key) ? pair.Key : ColumnPropertyKeys.ProviderPrefix.AsIs() + pair.Key] = pair.Value;
            return target;
        }

        /// <summary>
        /// Case-insensitive set of option keys that WithOptions writes back under their own names.
        /// </summary>
        private static readonly HashSet<string> NeutralKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ColumnPropertyKeys.ComputedStored, ColumnPropertyKeys.IdentityMode, ColumnPropertyKeys.IdentitySequence, ColumnPropertyKeys.RowidAlias, ColumnPropertyKeys.Collation,
            ColumnPropertyKeys.GeneratedColumnKind, ColumnPropertyKeys.OperatorClass, ColumnPropertyKeys.IndexMethod, ColumnPropertyKeys.IndexFillFactor
        };

        /// <summary>True for names a database generates on its own.</summary>
        private static bool IsAutoGeneratedConstraintName(string name)
        {
            // Null or empty names are never treated as generated.
            return !string.IsNullOrEmpty(name) && AutoGeneratedName.IsMatch(name);
        }

        private static string Get(DbObject source, string key)
        {
            // A missing key gives null, which callers use to mean that a property is absent.
            return source.Properties.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// Copies the five neutral capability keys (collation, generated-column kind, operator
        /// class, index method, fill factor) when present, then every provider-prefixed property
        /// through CopyProperties.
        /// </summary>
        private static void CopyCapabilityProperties(DbObject source, OptionBag options)
        {
            var collation = Get(source, ColumnPropertyKeys.Collation.AsIs());
            if (collation != null) options.Set(ColumnPropertyKeys.Collation.AsIs(), collation);
            var generated = Get(source, ColumnPropertyKeys.GeneratedColumnKind.AsIs());
            if (generated != null) options.Set(ColumnPropertyKeys.GeneratedColumnKind.AsIs(), generated);
            var opclass = Get(source, ColumnPropertyKeys.OperatorClass.AsIs());
            if (opclass != null) options.Set(ColumnPropertyKeys.OperatorClass.AsIs(), opclass);
            var method = Get(source, ColumnPropertyKeys.IndexMethod.AsIs());
            if (method != null) options.Set(DesignMapper.Property.IndexMethod.AsIs(), method);
            var fillFactor = Get(source, ColumnPropertyKeys.IndexFillFactor.AsIs());
            if (fillFactor != null) options.Set(DesignMapper.Property.IndexFillFactor.AsIs(), fillFactor);
            CopyProperties(source, options);
        }

        /// <summary>
        /// Fills the design's facets from the introspected Length, Precision and Scale, using
        /// numbers parsed from the native type text when those fields are null; which fields are
        /// filled depends on the parameter kind of the type looked up by TypeName.
        /// </summary>
        private static void CopyFacetsFromParentheses(ConnectionType engine, DbColumn source, ColumnDesign target)
        {
            var declared = EngineTypes.Find(engine, target.TypeName);
            var values = ParseParenthesized(source.NativeType);
            if (declared != null)
            {
                switch (declared.Parameters)
                {
                    case TypeParameters.Length:
                    case TypeParameters.LengthOrMax:
                    case TypeParameters.LengthOptional:
                        // Length types take the first number, for example "varchar(50)" with
                        // Length null gives Length 50.
                        target.Length = source.Length ?? (values.Length > 0 ? (int?)values[0] : null);
                        return;
                    case TypeParameters.PrecisionOptional:
                        target.Precision = source.Precision ?? (values.Length > 0 ? (int?)values[0] : null);
                        return;
                    case TypeParameters.PrecisionScale:
                        target.Precision = source.Precision ?? (values.Length > 0 ? (int?)values[0] : null);
                        // For "decimal(10,2)" with no introspected facets, Precision is 10 and
                        // Scale is 2; for "decimal(10)" Scale becomes 0 because a precision is
                        // present, and with no numbers at all both stay null.
                        target.Scale = source.Scale ?? (values.Length > 1 ? (int?)values[1] : target.Precision.HasValue ? (int?)0 : null);
                        return;
                    case TypeParameters.FractionalSeconds:
                        // For fractional-seconds types the parsed number takes priority over the
                        // introspected Scale, unlike the other cases.
                        target.Scale = values.Length > 0 ? (int?)values[0] : source.Scale;
                        return;
                    // Value-list types and any other parameter kind leave all three facets unset.
                    case TypeParameters.ValueList:
                        return;
                    default:
                        return;
                }
            }
            // Reached only when the type name is unknown for this engine; the three introspected
            // facets are then copied as they are.
            target.Length = source.Length;
            target.Precision = source.Precision;
            target.Scale = source.Scale;
        }

        /// <summary>Digits in order of appearance inside the first parenthesized group;
        /// contextual words such as CHAR and BYTE contribute nothing.</summary>
        private static int[] ParseParenthesized(string nativeType)
        {
            // Null, empty, or text with no "(" before the first ")" gives an empty array.
            if (string.IsNullOrEmpty(nativeType)) return new int[0];
            var open = nativeType.IndexOf('(');
            var close = nativeType.IndexOf(')');
            if (open < 0 || close < open) return new int[0];
            var values = new List<int>();
            // Only the text between the first "(" and the first ")" is split on commas, so
            // "numeric(10, 2)" gives [10, 2]; a token equal to StringCons.MGRRPY() is recorded as
            // -1, and other non-numeric tokens are skipped.
            foreach (var token in nativeType.Substring(open + 1, close - open - 1).Split(','))
                if (token.Trim().Equals(StringCons.MGRRPY(), StringComparison.OrdinalIgnoreCase)) values.Add(-1);
                else if (int.TryParse(token.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value)) values.Add(value);
            return values.ToArray();
        }

        /// <summary>SQL Server wraps defaults in parentheses; the enclosing pairs are dropped.</summary>
        public static string NormalizeDefault(ConnectionType engine, string value)
        {
            // A null default stays null, and a value that is empty after trimming and stripping
            // also becomes null.
            if (value == null) return null;
            var trimmed = value.Trim();
            // Parentheses are stripped only for SQL Server, so for example "((0))" becomes "0".
            if (engine == ConnectionType.SqlServer) trimmed = StripOuterParentheses(trimmed);
            return trimmed.Length == 0 ? null : trimmed;
        }

        /// <summary>Removes wrapping parentheses while they enclose the entire expression.</summary>
        public static string StripOuterParentheses(string text)
        {
            var result = text;
            // Stripping repeats while the whole text is one enclosed group, so "((a))" becomes
            // "a", while "(a)+(b)" is left as it is because FullyEnclosed rejects it.
            while (result.Length >= 2 && result[0] == '(' && result[result.Length - 1] == ')' && FullyEnclosed(result))
                result = result.Substring(1, result.Length - 2).Trim();
            return result;
        }

        /// <summary>
        /// Returns true only when the parenthesis depth first returns to zero at the last character
        /// and ends balanced; for "(a)+(b)" depth reaches zero at index 2, before the end, so the
        /// result is false.
        /// </summary>
        private static bool FullyEnclosed(string text)
        {
            var depth = 0;
            var inString = false;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                // Each single quote toggles string mode, so parentheses inside a literal such as
                // '(x' do not change the depth; a doubled quote toggles twice and leaves the mode
                // as it was.
                if (c == '\'') inString = !inString;
                if (inString) continue;
                if (c == '(') depth++;
                else if (c == ')')
                {
                    depth--;
                    if (depth == 0 && i < text.Length - 1) return false;
                }
            }
            return depth == 0;
        }

        /// <summary>
        /// Case-insensitive match for names such as "PK__Orders__3214EC07" (prefix, letters or
        /// underscores, then a hex run), "SYS_C" followed by digits, or names that start with
        /// "IX_", "idx_" or "sqlite_autoindex_"; because the hex run may be empty, "PK_Orders" also
        /// matches.
        /// </summary>
        private static readonly Regex AutoGeneratedName = new Regex(
            @"^(PK|UQ|FK|CK|DF)_[A-Za-z_]*[0-9A-Fa-f]*$|^SYS_C[0-9]+$|^IX_|^ix_|^idx_|^(never)$|^sqlite_autoindex_",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
