/*
 * Checks a table design against the rules of its target database engine without connecting to any
 * server, and returns every problem found as a list of issues. Validate is the single entry point
 * and runs its checks in a fixed order: table name, each column, identity columns, computed
 * columns, primary key, uniques, foreign keys, engine-only feature rules, checks, indexes, and
 * finally item names. Every finding goes through the local Issue function into one shared list.
 * The column and identity helpers report through that same function, passed in as a delegate, so
 * their findings land in the same list and in the same order as the checks run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// Structural and engine-specific validation that runs fully offline: name/identifier length
    /// per engine, column-level engine rules, identity and computed column rules, per-engine
    /// table-level feature support, and internal reference consistency.
    /// </summary>
    public static class LocalValidator
    {
        /// <summary>Bracketed identifier reference inside a computed expression.</summary>
        private static readonly Regex SimpleColumnReference = new Regex(
            @"\[([^\]]+)\](?!\s*[.(])",
            RegexOptions.Compiled);

        /// <summary>
        /// Runs all structural and engine-specific checks on the design.
        /// </summary>
        /// <param name="table">The table design to validate.</param>
        /// <returns>A list of validation issues.</returns>
        public static IReadOnlyList<ValidationIssue> Validate(TableDesign table)
        {
            // The list is shared by every check below through the local Issue function, so issues
            // come out in the order the checks run and nothing is removed or merged.
            var issues = new List<ValidationIssue>();
            var engine = table.Engine;
            // One limit serves the table name, every column name and every constraint or index
            // name. For example, a 70-character name passes on SQL Server (128) but fails on MySQL
            // (64) and PostgreSQL (63).
            var nameLimit = NameLimit(engine);

            // A blank name and a too-long name are exclusive: a whitespace-only name reports only
            // the empty-name error, never a length error.
            if (string.IsNullOrWhiteSpace(table.Name))
                Issue(IssueSeverity.Error, ValidationCodes.EmptyName, ValidationMessages.TableNameEmpty());
            else if (table.Name.Length > nameLimit)
                Issue(IssueSeverity.Error, ValidationCodes.NameTooLong,
                    ValidationMessages.TableNameTooLongPrefix() + nameLimit + ValidationMessages.CharactersSuffix());

            // An empty column list is reported, but validation still continues so that constraint
            // and index problems are listed too.
            if (table.Columns.Count == 0)
                Issue(IssueSeverity.Error, ValidationCodes.NoColumns, ValidationMessages.NoColumnsDefined());

            // The comparison ignores case, so "Id" and "ID" collide. Only the second and later
            // occurrences are flagged; the first one passes.
            var seenColumnNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var column in table.Columns)
            {
                if (string.IsNullOrWhiteSpace(column.Name))
                {
                    // Skipping here means a nameless column gets no length, duplicate or
                    // engine-type checks. It is still visited by the identity and computed loops
                    // further down.
                    Issue(IssueSeverity.Error, ValidationCodes.EmptyColumnName, ValidationMessages.ColumnNameEmpty(), column.Id);
                    continue;
                }

                if (column.Name.Length > nameLimit)
                    Issue(IssueSeverity.Error, ValidationCodes.NameTooLong,
                        ValidationMessages.ColumnNamePrefix() + column.Name + ValidationMessages.ColumnNameTooLongInfix() + nameLimit + ValidationMessages.CharactersSuffix(), column.Id);

                // HashSet.Add returns false when the name is already present, so the add and the
                // duplicate test happen in one step.
                if (!seenColumnNames.Add(column.Name))
                    Issue(IssueSeverity.Error, ValidationCodes.DuplicateName,
                        ValidationMessages.ColumnNamePrefix() + column.Name + ValidationMessages.AlreadyDefinedSuffix(), column.Id);

                // The local function Issue converts to the Action delegate the helper expects, so
                // engine-rule findings are appended to the same list.
                ValidateColumnEngineRules(table, column, Issue);
            }

            // Every identity column is flagged once the count exceeds one, not just the extra
            // ones. For example, two identity columns on SQL Server produce two errors, one per
            // column, and PostgreSQL is the only engine exempt from this rule.
            if (table.Columns.Count(c => c.IsIdentity) > 1 && engine != ConnectionType.PostgreSql)
            {
                foreach (var identityColumn in table.Columns.Where(c => c.IsIdentity))
                    Issue(IssueSeverity.Error, ValidationCodes.IdentityUnsupported,
                        ValidationMessages.EngineSupportsOneIdentity(), identityColumn.Id);
            }

            // Runs for every identity column regardless of the count check above, so a table with
            // too many identities also gets each column's own identity rules reported.
            foreach (var identityColumn in table.Columns.Where(c => c.IsIdentity))
                ValidateIdentityColumn(table, identityColumn, Issue);

            foreach (var computedColumn in table.Columns.Where(c => c.IsComputed))
            {
                // A blank expression is an error unless the column's options set the
                // ComputedExpressionOptional flag; the flag defaults to false when absent.
                if (string.IsNullOrWhiteSpace(computedColumn.ComputedExpression) &&
                    !computedColumn.Options.GetBool(DesignOptionKeys.ComputedExpressionOptional, false))
                    Issue(IssueSeverity.Error, ValidationCodes.MissingExpression,
                        ValidationMessages.ComputedColumnPrefix() + computedColumn.Name + ValidationMessages.ComputedExpressionMissingSuffix(), computedColumn.Id);

                // Only applies on Oracle and only to a non-blank expression. The trimmed text is
                // matched against a shared pattern, so leading or trailing spaces do not affect
                // the result.
                if (table.Engine == ConnectionType.Oracle &&
                    !string.IsNullOrWhiteSpace(computedColumn.ComputedExpression) &&
                    Regex.IsMatch(computedColumn.ComputedExpression.Trim(), ValidationPatterns.OracleUnsupportedComputedExpression))
                    Issue(IssueSeverity.Error, ValidationCodes.ComputedExpressionRule,
                        ValidationMessages.ComputedColumnExpressionPrefix() + computedColumn.Name + ValidationMessages.OracleComputedExpressionSuffix(), computedColumn.Id);

                // A column that is both computed and identity is reported here, in addition to
                // whatever the identity loop above already found for it.
                if (computedColumn.IsIdentity)
                    Issue(IssueSeverity.Error, ValidationCodes.IdentityConflictsDefault,
                        ValidationMessages.ComputedColumnPrefix() + computedColumn.Name + ValidationMessages.ComputedIdentitySuffix(), computedColumn.Id);

                // Any non-null default counts, including an empty string, because the test is
                // against null only.
                if (computedColumn.DefaultValue != null)
                    Issue(IssueSeverity.Error, ValidationCodes.IdentityConflictsDefault,
                        ValidationMessages.ComputedColumnPrefix() + computedColumn.Name + ValidationMessages.CannotHaveDefaultSuffix(), computedColumn.Id);

                // Each bracketed name that matches no column becomes its own error. The helper
                // returns nothing for engines other than SQL Server, so this loop is a no-op
                // elsewhere.
                foreach (var referencedName in ReferencedColumnNames(table, computedColumn.ComputedExpression, computedColumn))
                    Issue(IssueSeverity.Error, ValidationCodes.DanglingReference,
                        ValidationMessages.ComputedColumnExpressionPrefix() + computedColumn.Name + ValidationMessages.ReferencesUnknownColumnInfix() + referencedName + ValidationMessages.ReferencesUnknownColumnSuffix(), computedColumn.Id);
            }

            // Declared after its first use, which C# allows for local functions. It captures the
            // issues list, so every caller, including the helpers that receive it as a delegate,
            // writes into the same result.
            void Issue(
                IssueSeverity severity,
                string code,
                string message,
                Guid? itemId = null)
            {
                issues.Add(new ValidationIssue
                {
                    Severity = severity,
                    Code = code,
                    Message = message,
                    ItemId = itemId
                });
            }

            // Reports one issue per id that resolves to no column, attached to the owning
            // constraint or index rather than to a column. A missing id listed twice is reported
            // twice.
            void AddMissingRefs(ItemDesign owner, IEnumerable<Guid> ids, string what)
            {
                foreach (var id in ids)
                {
                    // Only this table's columns are searched, so every id handed in must belong to
                    // the table being validated.
                    if (table.ColumnById(id) == null)
                        Issue(
                            IssueSeverity.Error,
                            ValidationCodes.DanglingReference,
                            what + ValidationMessages.ReferenceMissingColumnSuffix(),
                            owner.Id);
                }
            }

            // Primary key checks run only when a key is defined; a table without one gets no error
            // for that.
            if (table.PrimaryKey != null)
            {
                // An empty column list is reported, and the per-column loop below then simply has
                // nothing to visit.
                if (table.PrimaryKey.ColumnIds.Count == 0)
                    Issue(IssueSeverity.Error, ValidationCodes.EmptyColumnList, ValidationMessages.PrimaryKeyRequiresColumns(), table.PrimaryKey.Id);
                // This pass uses the raw list, so a missing id that is repeated in the key is
                // reported once for each repetition.
                AddMissingRefs(table.PrimaryKey, table.PrimaryKey.ColumnIds, ValidationMessages.PrimaryKeyLabel());
                // Distinct makes each key column's type and nullability checks run once, even if
                // the key lists it twice. The repetition itself is reported at the end of this
                // block.
                foreach (var columnId in table.PrimaryKey.ColumnIds.Distinct())
                {
                    var keyColumn = table.ColumnById(columnId);
                    // Unresolved ids were already reported by AddMissingRefs, so they are skipped
                    // to avoid a null column below.
                    if (keyColumn == null)
                        continue;

                    // Nullable key columns are rejected only on the five engines listed in
                    // RequiresNotNullKeyColumns; any other engine accepts them here.
                    if (keyColumn.IsNullable && RequiresNotNullKeyColumns(engine))
                        Issue(IssueSeverity.Error, ValidationCodes.ConstraintRule,
                            ValidationMessages.KeyColumnMustBeNotNullPrefix() + keyColumn.Name + ValidationMessages.KeyColumnMustBeNotNullSuffix(), keyColumn.Id);
                    // On SQL Server a computed key column must carry the Persisted option. Other
                    // engines are not checked by this rule, although PostgreSQL has its own
                    // virtual-column rule further down.
                    if (keyColumn.IsComputed &&
                        engine == ConnectionType.SqlServer &&
                        !IsSqlServerPersistedComputed(keyColumn))
                        Issue(IssueSeverity.Error, ValidationCodes.KeyColumnRule,
                            ValidationMessages.ComputedColumnPrefix() + keyColumn.Name + ValidationMessages.KeyColumnComputedStoreSuffix(), keyColumn.Id);

                    // An unknown type gives null and skips the CannotBeKey test. That column
                    // already received an unknown-type warning from the column checks.
                    var keyColumnType = EngineTypes.Find(engine, keyColumn.TypeName);
                    if (keyColumnType != null && keyColumnType.CannotBeKey)
                        Issue(IssueSeverity.Error, ValidationCodes.KeyColumnRule,
                            ValidationMessages.TypePrefix() +
                            keyColumn.TypeName +
                            ValidationMessages.TypeColumnInfix() +
                            keyColumn.Name +
                            ValidationMessages.PrimaryKeyTypeKeyConstraintSuffix(), keyColumn.Id);
                }
                // Comparing the distinct count with the full count catches repeats. For example,
                // ids [A, A, B] give 2 against 3, so one error is raised for the whole key.
                if (table.PrimaryKey.ColumnIds.Distinct().Count() != table.PrimaryKey.ColumnIds.Count)
                    Issue(IssueSeverity.Error, ValidationCodes.DuplicateName, ValidationMessages.PrimaryKeyRepeatsColumns(), table.PrimaryKey.Id);
            }

            // Unlike the primary key, a unique constraint is not tested for nullable or repeated
            // columns; only the empty list, missing references and key-incapable types are
            // checked.
            foreach (var unique in table.Uniques)
            {
                if (unique.ColumnIds.Count == 0)
                    Issue(IssueSeverity.Error, ValidationCodes.EmptyColumnList, ValidationMessages.UniqueRequiresColumns(), unique.Id);
                AddMissingRefs(unique, unique.ColumnIds, ValidationMessages.UniquePrefix() + With(unique.Name));
                foreach (var columnId in unique.ColumnIds)
                {
                    // A missing column yields a null type, which skips the type test; the missing
                    // reference was reported by the line above.
                    var c = table.ColumnById(columnId);
                    var columnType = c == null ? null : EngineTypes.Find(engine, c.TypeName);

                    // The issue is attached to the unique constraint rather than the column, so
                    // one constraint can collect several of these issues.
                    if (columnType != null && columnType.CannotBeKey)
                        Issue(IssueSeverity.Error, ValidationCodes.KeyColumnRule,
                            ValidationMessages.TypePrefix() +
                            c.TypeName +
                            ValidationMessages.TypeColumnInfix() +
                            c.Name +
                            ValidationMessages.UniqueTypeKeyConstraintSuffix(), unique.Id);
                }
            }

            foreach (var foreignKey in table.ForeignKeys)
            {
                // Only the local column ids are resolved against this table. The referenced
                // columns belong to the referenced table and are only counted, never looked up.
                AddMissingRefs(foreignKey, foreignKey.ColumnIds, ValidationMessages.ForeignKeyPrefix() + With(foreignKey.Name));
                // The count comparison runs only when both lists are non-empty. For example, two
                // local columns against one referenced column give "2 … 1" in the message, while
                // an empty side reports only the missing-columns error.
                if (foreignKey.ColumnIds.Count == 0 || foreignKey.ReferencedColumns.Count == 0)
                    Issue(IssueSeverity.Error, ValidationCodes.ForeignKeyRule,
                        ValidationMessages.ForeignKeyPrefix() + With(foreignKey.Name) + ValidationMessages.ForeignKeyMissingColumnsSuffix(), foreignKey.Id);
                else if (foreignKey.ColumnIds.Count != foreignKey.ReferencedColumns.Count)
                    Issue(IssueSeverity.Error, ValidationCodes.ForeignKeyRule,
                        ValidationMessages.ForeignKeyPrefix() +
                        With(foreignKey.Name) +
                        ValidationMessages.ForeignKeyColumnCountPrefix() +
                        foreignKey.ColumnIds.Count +
                        ValidationMessages.ReferenceCountMiddle() +
                        foreignKey.ReferencedColumns.Count +
                        ValidationMessages.SentenceEnd(), foreignKey.Id);
                // The referenced table name is checked independently, so one foreign key can
                // produce both a column error and this one.
                if (string.IsNullOrWhiteSpace(foreignKey.ReferencedTable))
                    Issue(IssueSeverity.Error, ValidationCodes.ForeignKeyRule,
                        ValidationMessages.ForeignKeyPrefix() + With(foreignKey.Name) + ValidationMessages.ForeignKeyMissingReferencedTableSuffix(), foreignKey.Id);
            }

            if (engine == ConnectionType.Oracle)
            {
                // On Oracle, any update action other than NoAction is rejected, and so are the
                // Restrict and SetDefault delete actions. Each matching foreign key gets one
                // issue, even if both its actions break the rule.
                foreach (var foreignKey in table.ForeignKeys.Where(fk =>
                             fk.OnUpdate != ReferentialAction.NoAction ||
                             fk.OnDelete == ReferentialAction.Restrict ||
                             fk.OnDelete == ReferentialAction.SetDefault))
                    Issue(IssueSeverity.Error, ValidationCodes.ReferentialActionUnsupported,
                        ValidationMessages.ForeignKeyPrefix() + With(foreignKey.Name) + ValidationMessages.OracleReferentialActionSuffix(),
                        foreignKey.Id);

                // On Oracle any index with a non-blank filter is an error, not a warning.
                foreach (var index in table.Indexes.Where(ix => !string.IsNullOrWhiteSpace(ix.Filter)))
                    Issue(IssueSeverity.Error, ValidationCodes.FilteredIndexUnsupported,
                        ValidationMessages.IndexPrefix() + With(index.Name) + ValidationMessages.FilteredIndexNotSupportedSuffix(),
                        index.Id);
            }

            if (engine == ConnectionType.PostgreSql)
            {
                // Virtual means computed without the Persisted option, which defaults to false. So
                // on PostgreSQL a computed column is virtual unless it is explicitly marked
                // persisted.
                var virtualColumnIds = new HashSet<Guid>(table.Columns
                    .Where(c => c.IsComputed && !c.Options.GetBool(DesignOptionKeys.Persisted, false))
                    .Select(c => c.Id));

                // Without any virtual columns none of the key or index tests below can match, so
                // the whole block is skipped.
                if (virtualColumnIds.Count > 0)
                {
                    // Returns the name of the first listed id that is virtual, or null if none is,
                    // using the table's own id-to-name lookup. The same call is made again to
                    // build the message, which gives the same name.
                    string FirstVirtualColumn(IEnumerable<Guid> ids) =>
                        ids.Where(virtualColumnIds.Contains).Select(table.ColumnName).FirstOrDefault();

                    // Only the first virtual column is named, and each key, unique, foreign key or
                    // index gets at most one issue here, however many virtual columns it holds.
                    if (table.PrimaryKey != null && FirstVirtualColumn(table.PrimaryKey.ColumnIds) != null)
                        Issue(IssueSeverity.Error, ValidationCodes.GeneratedColumnInKey,
                            ValidationMessages.VirtualGeneratedColumnPrefix() + FirstVirtualColumn(table.PrimaryKey.ColumnIds) + ValidationMessages.PrimaryKeyVirtualColumnSuffix(),
                            table.PrimaryKey.Id);

                    foreach (var unique in table.Uniques)
                    {
                        if (FirstVirtualColumn(unique.ColumnIds) != null)
                            Issue(IssueSeverity.Error, ValidationCodes.GeneratedColumnInKey,
                                ValidationMessages.VirtualGeneratedColumnPrefix() + FirstVirtualColumn(unique.ColumnIds) + ValidationMessages.UniqueVirtualColumnSuffix(),
                                unique.Id);
                    }

                    foreach (var foreignKey in table.ForeignKeys)
                    {
                        if (FirstVirtualColumn(foreignKey.ColumnIds) != null)
                            Issue(IssueSeverity.Error, ValidationCodes.GeneratedColumnInKey,
                                ValidationMessages.VirtualGeneratedColumnPrefix() + FirstVirtualColumn(foreignKey.ColumnIds) + ValidationMessages.ForeignKeyVirtualColumnSuffix(),
                                foreignKey.Id);
                    }

                    foreach (var index in table.Indexes)
                    {
                        // Both the key columns and the included columns are searched, so a virtual
                        // column that is only included in an index is reported as well.
                        if (FirstVirtualColumn(index.Columns.Select(ic => ic.ColumnId).Concat(index.IncludedColumnIds)) != null)
                            Issue(IssueSeverity.Error, ValidationCodes.GeneratedColumnInKey,
                                ValidationMessages.VirtualGeneratedColumnPrefix() + FirstVirtualColumn(index.Columns.Select(ic => ic.ColumnId).Concat(index.IncludedColumnIds)) + ValidationMessages.IndexVirtualColumnSuffix(),
                                index.Id);
                    }
                }
            }

            if (engine == ConnectionType.MySql || engine == ConnectionType.MariaDb)
            {
                // MySQL and MariaDB reject SetDefault on either delete or update; every other
                // action passes this check.
                foreach (var foreignKey in table.ForeignKeys.Where(fk =>
                             fk.OnDelete == ReferentialAction.SetDefault ||
                             fk.OnUpdate == ReferentialAction.SetDefault))
                    Issue(IssueSeverity.Error, ValidationCodes.ReferentialActionUnsupported,
                        ValidationMessages.ForeignKeyPrefix() + With(foreignKey.Name) + ValidationMessages.SetDefaultNotSupportedSuffix(),
                        foreignKey.Id);
            }

            foreach (var check in table.Checks)
            {
                // Only emptiness is checked here; the expression text itself is not parsed or
                // validated.
                if (string.IsNullOrWhiteSpace(check.Expression))
                    Issue(IssueSeverity.Error, ValidationCodes.EmptyExpression,
                        ValidationMessages.CheckPrefix() + With(check.Name) + ValidationMessages.CheckExpressionEmptySuffix(), check.Id);
            }

            foreach (var index in table.Indexes)
            {
                // An index with no key columns is an error, even when it has included columns.
                if (index.Columns.Count == 0)
                    Issue(IssueSeverity.Error, ValidationCodes.EmptyColumnList,
                        ValidationMessages.IndexPrefix() + With(index.Name) + ValidationMessages.IndexRequiresColumnsSuffix(), index.Id);
                // Key columns and included columns are resolved in two separate passes with
                // different message prefixes, so the user can tell which list holds the missing
                // id.
                AddMissingRefs(index, index.Columns.Select(ic => ic.ColumnId), ValidationMessages.IndexPrefix() + With(index.Name));
                AddMissingRefs(index, index.IncludedColumnIds, ValidationMessages.CoveringIndexPrefix() + With(index.Name));
                // Included columns draw only a warning, and only on engines other than SQL Server
                // and PostgreSQL.
                if (index.IncludedColumnIds.Count > 0 &&
                    engine != ConnectionType.SqlServer &&
                    engine != ConnectionType.PostgreSql)
                    Issue(IssueSeverity.Warning, ValidationCodes.IndexOptionUnsupported,
                        ValidationMessages.IncludeColumnsIndexPrefix() + With(index.Name) + ValidationMessages.UnsupportedIncludeColumnsSuffix(), index.Id);

                foreach (var indexColumn in index.Columns)
                {
                    // A missing column yields a null type, which turns off both the key-prefix
                    // exemption and the type error below.
                    var c = table.ColumnById(indexColumn.ColumnId);
                    var indexColumnType = c == null ? null : EngineTypes.Find(engine, c.TypeName);
                    // A prefix exempts the column only on MySQL or MariaDB, only when it is
                    // positive, and only for character or binary types. For example, Prefix 0, or
                    // a prefix on a numeric type, gives no exemption.
                    var usesKeyPrefix =
                        (engine == ConnectionType.MySql ||
                         engine == ConnectionType.MariaDb) &&
                        indexColumn.Prefix.HasValue &&
                        indexColumn.Prefix.Value > 0 &&
                        indexColumnType != null &&
                        (indexColumnType.Category == TypeCategory.Character ||
                         indexColumnType.Category == TypeCategory.Binary);
                    // This value depends only on the index, not the column, so it is the same for
                    // every column of one index. It counts only on MySQL or MariaDB, and the
                    // method name is compared without regard to case.
                    var bitmapIndex =
                        (engine == ConnectionType.MySql ||
                         engine == ConnectionType.MariaDb) &&
                        string.Equals(
                            index.Options.Get(DesignOptionKeys.IndexMethod),
                            DesignOptionKeys.IndexMethodBitmap,
                            StringComparison.OrdinalIgnoreCase);

                    // A key-incapable type is an error unless one of the two exemptions above
                    // applies. The MySQL and MariaDB message adds a hint, and the sentence ending
                    // is always appended.
                    if (indexColumnType != null &&
                        indexColumnType.CannotBeKey &&
                        usesKeyPrefix == false &&
                        bitmapIndex == false)
                        Issue(IssueSeverity.Error, ValidationCodes.KeyColumnRule,
                            ValidationMessages.TypePrefix() +
                            c.TypeName +
                            ValidationMessages.TypeColumnInfix() +
                            c.Name +
                            ValidationMessages.TypeIndexConstraintSuffix() +
                            (engine == ConnectionType.MySql || engine == ConnectionType.MariaDb
                                ? ValidationMessages.TypeIndexConstraintIndexedTextHint()
                                : string.Empty) +
                            ValidationMessages.SentenceEnd(), index.Id);
                    // Any prefix value, including zero or a negative one, draws a warning on
                    // engines other than MySQL and MariaDB.
                    if (indexColumn.Prefix.HasValue &&
                        engine != ConnectionType.MySql &&
                        engine != ConnectionType.MariaDb)
                        Issue(IssueSeverity.Warning, ValidationCodes.IndexOptionUnsupported,
                            ValidationMessages.IndexKeyPrefixPrefix() + With(index.Name) + ValidationMessages.IndexKeyPrefixSuffix(), index.Id);
                }
            }

            // This set is separate from the column-name set, so a constraint may share a column's
            // name. Across all item kinds, though, names must be unique regardless of case, so for
            // example a unique and an index both named "ix_a" and "IX_A" collide.
            var seenItemNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var item in AllItems(table))
            {
                // Unnamed items are neither length-checked nor counted as duplicates.
                if (string.IsNullOrWhiteSpace(item.Name))
                    continue;

                if (item.Name.Length > nameLimit)
                    Issue(IssueSeverity.Error, ValidationCodes.NameTooLong,
                        ValidationMessages.ConstraintNamePrefix() + item.Name + ValidationMessages.ColumnNameTooLongInfix() + nameLimit + ValidationMessages.CharactersSuffix(), item.Id);

                if (!seenItemNames.Add(item.Name))
                    Issue(IssueSeverity.Error, ValidationCodes.DuplicateConstraintName,
                        ValidationMessages.ConstraintNamePrefix() + item.Name + ValidationMessages.ConstraintNameAlreadyDefinedSuffix(), item.Id);
            }

            // The result may hold both errors and warnings; callers need to look at Severity to
            // decide whether the design is usable.
            return issues;
        }

        /// <summary>
        /// Determines the maximum name length for an engine.
        /// </summary>
        /// <param name="engine">The database engine.</param>
        /// <returns>The maximum number of characters allowed in identifiers.</returns>
        public static int NameLimit(ConnectionType engine) => engine switch
        {
            ConnectionType.SqlServer => 128,
            ConnectionType.MySql => 64,
            ConnectionType.MariaDb => 64,
            ConnectionType.PostgreSql => 63,
            ConnectionType.Oracle => 128,
            _ => 1024,
        };

        /// <summary>
        /// Formats a quoted name for messages, or nothing when the name is empty.
        /// </summary>
        /// <param name="name">The name to quote.</param>
        /// <returns>The quoted name, or an empty string.</returns>
        static private string With(string name) =>
            string.IsNullOrEmpty(name)
                ? string.Empty
                : ValidationMessages.QuotedNamePrefix() + name + ValidationMessages.QuotedNameSuffix();

        /// <summary>
        /// Checks if a database engine rejects nullable primary key columns.
        /// </summary>
        /// <param name="engine">The database engine to check.</param>
        /// <returns>True for SQL Server, MySQL, MariaDB, PostgreSQL and Oracle, false otherwise.</returns>
        static private bool RequiresNotNullKeyColumns(ConnectionType engine)
        {
            // Sqlite and any other engine value fall through to false, so nullable key columns are
            // not reported for them.
            return engine == ConnectionType.SqlServer ||
                   engine == ConnectionType.MySql ||
                   engine == ConnectionType.MariaDb ||
                   engine == ConnectionType.PostgreSql ||
                   engine == ConnectionType.Oracle;
        }

        /// <summary>
        /// Checks if a database engine rejects nullable identity columns.
        /// </summary>
        /// <param name="engine">The database engine to check.</param>
        /// <returns>True for SQL Server, PostgreSQL and Oracle, false otherwise.</returns>
        static private bool RequiresNotNullIdentityColumns(ConnectionType engine)
        {
            // MySQL and MariaDB are not in this list, so a nullable identity column is not
            // reported for them by this rule.
            return engine == ConnectionType.SqlServer ||
                   engine == ConnectionType.PostgreSql ||
                   engine == ConnectionType.Oracle;
        }

        /// <summary>
        /// Checks if a column is a SQL Server persisted computed column.
        /// </summary>
        /// <param name="column">The column to check.</param>
        /// <returns>True if the column is a persisted computed column, false otherwise.</returns>
        static private bool IsSqlServerPersistedComputed(ColumnDesign column)
        {
            // Reads only the Persisted option and ignores whether the column is computed. Callers
            // test IsComputed before calling.
            return column.Options.GetBool(DesignOptionKeys.Persisted, false);
        }

        /// <summary>
        /// Enumerates all items (primary key, uniques, foreign keys, checks, indexes) in a table design.
        /// </summary>
        /// <param name="table">The table design to enumerate.</param>
        /// <returns>All item designs in the table.</returns>
        static public IEnumerable<ItemDesign> AllItems(TableDesign table)
        {
            // Items come out in a fixed order: primary key, uniques, foreign keys, checks,
            // indexes. When two items share a name, the later one in this order is the one
            // reported.
            if (table.PrimaryKey != null) yield return table.PrimaryKey;
            foreach (var item in table.Uniques) yield return item;
            foreach (var item in table.ForeignKeys) yield return item;
            foreach (var item in table.Checks) yield return item;
            foreach (var item in table.Indexes) yield return item;
        }

        /// <summary>
        /// Validates column-level engine rules for a column.
        /// </summary>
        /// <param name="table">The table containing the column.</param>
        /// <param name="column">The column to validate.</param>
        /// <param name="issue">Receives each validation issue found.</param>
        static private void ValidateColumnEngineRules(TableDesign table, ColumnDesign column, Action<IssueSeverity, string, string, Guid?> issue)
        {
            // The type is looked up in the table's engine catalog, so the same type name can be
            // known for one engine and unknown for another.
            var nativeType = EngineTypes.Find(table.Engine, column.TypeName);

            // A blank type name is an error and stops all further column checks, whatever the
            // lookup above returned.
            if (string.IsNullOrWhiteSpace(column.TypeName))
            {
                issue(IssueSeverity.Error, ValidationCodes.UnknownType,
                    ValidationMessages.ColumnTypeMissingPrefix() + column.Name + ValidationMessages.ColumnTypeMissingSuffix(), column.Id);
                return;
            }

            if (nativeType == null)
            {
                // An unknown type is only a warning, but it also stops the parameter checks,
                // because they need the type's limits.
                issue(IssueSeverity.Warning, ValidationCodes.UnknownType,
                    ValidationMessages.NativeTypeUnknownPrefix() + column.TypeName + ValidationMessages.NativeTypeUnknownMiddle() + column.Name + ValidationMessages.NativeTypeUnknownSuffix(), column.Id);
                return;
            }

            // Parameter kinds not handled below pass without any check.
            switch (nativeType.Parameters)
            {
                case TypeParameters.Length:
                    // Length is required and must be 1 to MaxLength. For example, with MaxLength
                    // 8000, a missing length or 0 gives the required error, and 9000 gives the
                    // too-long error.
                    if (!column.Length.HasValue || column.Length.Value < 1)
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.TypePrefix() + nativeType.Name + ValidationMessages.TypeColumnInfix() + column.Name + ValidationMessages.LengthRequiredSuffix(), column.Id);
                    else if (column.Length.Value > nativeType.MaxLength)
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnKeyPrefix() + column.Name + ValidationMessages.ColumnLengthTooLongMiddle() + nativeType.MaxLength + ValidationMessages.ColumnLengthTooLongMiddle2() + nativeType.Name + ValidationMessages.SentenceEnd(), column.Id);
                    break;

                case TypeParameters.ValueList:
                    // The list is read from the Values option; only blankness is tested, not the
                    // format of the entries.
                    if (string.IsNullOrWhiteSpace(column.Options.Get(DesignOptionKeys.Values)))
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.TypePrefix() + nativeType.Name + ValidationMessages.TypeColumnInfix() + column.Name + ValidationMessages.ValueListRequiredSuffix(), column.Id);
                    break;

                case TypeParameters.LengthOptional:
                    // An absent length is accepted. A present one must be 1 to MaxLength; for
                    // example, 0 gives the must-be-positive error.
                    if (column.Length.HasValue && column.Length.Value < 1)
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnKeyPrefix() + column.Name + ValidationMessages.ColumnLengthPositiveMiddle() + nativeType.Name + ValidationMessages.ColumnLengthPositiveSuffix(), column.Id);
                    else if (column.Length.HasValue && column.Length.Value > nativeType.MaxLength)
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnKeyPrefix() + column.Name + ValidationMessages.ColumnLengthTooLongMiddle() + nativeType.MaxLength + ValidationMessages.ColumnLengthTooLongMiddle2() + nativeType.Name + ValidationMessages.SentenceEnd(), column.Id);
                    break;

                case TypeParameters.LengthOrMax:
                    // A length is required, and -1 is the only value below 1 that is accepted. For
                    // example, 0 or -2 fail the first test, while -1 passes both tests because it
                    // is below any positive MaxLength.
                    if (!column.Length.HasValue || column.Length.Value == 0 || column.Length.Value < -1)
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.TypePrefix() + nativeType.Name + ValidationMessages.TypeColumnInfix() + column.Name + ValidationMessages.ColumnMaxOrSizeRequiredMiddle() + nativeType.MaxLength + ValidationMessages.ColumnMaxOrSizeRequiredMiddle2(), column.Id);
                    else if (column.Length.Value > nativeType.MaxLength)
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnKeyPrefix() + column.Name + ValidationMessages.ColumnLengthTooLongMiddle() + nativeType.MaxLength + ValidationMessages.ColumnLengthTooLongMiddle3(), column.Id);
                    break;

                case TypeParameters.PrecisionOptional:
                    // An absent precision is accepted; a present one must be 1 to MaxPrecision.
                    if (column.Precision.HasValue && 
                        (column.Precision.Value < 1 || column.Precision.Value > nativeType.MaxPrecision))
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnMustBePrecisionPrefix() + column.Name + ValidationMessages.ColumnMustBePrecisionMiddle() + nativeType.MaxPrecision + ValidationMessages.SentenceEnd(), column.Id);
                    break;

                case TypeParameters.PrecisionScale:
                    // The branches form an else-if chain, so only the first broken rule is
                    // reported. Scale is checked only when precision is also given.
                    if (column.Precision.HasValue && (column.Precision.Value < 1 || column.Precision.Value > nativeType.MaxPrecision))
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnMustBePrecisionPrefix() + column.Name + ValidationMessages.ColumnMustBePrecisionMiddle() + nativeType.MaxPrecision + ValidationMessages.SentenceEnd(), column.Id);
                    else if (column.Precision.HasValue && table.Engine == ConnectionType.Oracle &&
                             column.Scale.HasValue && (column.Scale.Value < -84 || column.Scale.Value > 127))
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnMustBeScalePrefix() + column.Name + ValidationMessages.ColumnMustBeScaleSuffix(), column.Id);
                    else if (column.Precision.HasValue && table.Engine != ConnectionType.Oracle &&
                             column.Scale.HasValue && (column.Scale.Value < 0 || column.Scale.Value > column.Precision.Value || column.Scale.Value > nativeType.MaxScale))
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnMustBeScalePrefix() + column.Name + ValidationMessages.NumberScaleRangePrefix() + column.Precision.Value + ValidationMessages.NumberScaleRangeSuffix(), column.Id);
                    else if (!column.Precision.HasValue && table.Engine == ConnectionType.SqlServer)
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.TypePrefix() + nativeType.Name + ValidationMessages.TypeColumnInfix() + column.Name + ValidationMessages.PrecisionRequiredSuffix(), column.Id);
                    break;

                case TypeParameters.FractionalSeconds:
                    // The fractional-seconds digits are kept in the Scale field and must be 0 to
                    // MaxScale when given.
                    if (column.Scale.HasValue && (column.Scale.Value < 0 || column.Scale.Value > nativeType.MaxScale))
                        issue(IssueSeverity.Error, ValidationCodes.TypeParameters,
                            ValidationMessages.ColumnFractionalSecondsPrefix() + column.Name + ValidationMessages.ColumnFractionalSecondsMiddle() + nativeType.MaxScale + ValidationMessages.SentenceEnd(), column.Id);
                    break;
            }
        }

        /// <summary>
        /// Validates identity column rules for a column.
        /// </summary>
        /// <param name="table">The table containing the column.</param>
        /// <param name="column">The identity column to validate.</param>
        /// <param name="issue">Receives each validation issue found.</param>
        static private void ValidateIdentityColumn(TableDesign table, ColumnDesign column, Action<IssueSeverity, string, string, Guid?> issue)
        {
            var nativeType = EngineTypes.Find(table.Engine, column.TypeName);
            // An unknown type skips both type checks here, so only the nullability, default and
            // engine rules below apply to it.
            if (nativeType != null && !nativeType.CanBeIdentity)
                issue(IssueSeverity.Error, ValidationCodes.IdentityRule, 
                    ValidationMessages.TypePrefix() + nativeType.Name + ValidationMessages.TypeColumnInfix() + column.Name + ValidationMessages.IdentityNotSupportedSuffix(), column.Id);
            else if (nativeType != null &&
                     nativeType.Parameters == TypeParameters.PrecisionScale &&
                     column.Scale.GetValueOrDefault() != 0 &&
                     table.Engine == ConnectionType.SqlServer
                     )
                issue(IssueSeverity.Error, ValidationCodes.IdentityRule,
                    ValidationMessages.IdentityScaleNotSupportedPrefix() + nativeType.Name + ValidationMessages.IdentityScaleNotSupportedSuffix(), column.Id);

            // Only SQL Server, PostgreSQL and Oracle reject a nullable identity column here.
            if (column.IsNullable && RequiresNotNullIdentityColumns(table.Engine))
                issue(IssueSeverity.Error, ValidationCodes.IdentityRule, 
                    ValidationMessages.IdentityColumnMustBeNotNullPrefix() + column.Name + ValidationMessages.KeyColumnMustBeNotNullSuffix(), column.Id);
            // Any non-null default conflicts with identity, on every engine.
            if (column.DefaultValue != null)
                issue(IssueSeverity.Error, ValidationCodes.IdentityConflictsDefault, 
                    ValidationMessages.IdentityColumnMustBeNotNullPrefix() + column.Name + ValidationMessages.CannotHaveDefaultSuffix(), column.Id);
            if (table.Engine == ConnectionType.MySql || table.Engine == ConnectionType.MariaDb)
            {
                // Any increment other than 1 is an error, and the message names whichever of the
                // two engines is in use.
                if (column.IdentityIncrement != 1)
                    issue(IssueSeverity.Error, ValidationCodes.IdentityRule,
                        ValidationMessages.OnlyIncrementByOneSupportedPrefix() +
                        (table.Engine == ConnectionType.MySql ? ConnectionTypeNames.MySql : ConnectionTypeNames.MariaDb) +
                        ValidationMessages.OnlyIncrementByOneSupportedSuffix(), column.Id);
                // On MySQL and MariaDB the identity column must be the first column of the primary
                // key, of a unique, or of an index. For example, a key (TenantId, Id) with Id as
                // identity fails unless some unique or index starts with Id.
                var leadsPrimaryKey =
                    table.PrimaryKey != null &&
                    table.PrimaryKey.ColumnIds.Count > 0 &&
                    table.PrimaryKey.ColumnIds[0] == column.Id;
                var leadsUniqueKey = table.Uniques.Any(u => u.ColumnIds.Count > 0 && u.ColumnIds[0] == column.Id);
                var leadsIndex = table.Indexes.Any(i => i.Columns.Count > 0 && i.Columns[0].ColumnId == column.Id);
                if (!leadsPrimaryKey && !leadsUniqueKey && !leadsIndex)
                    issue(IssueSeverity.Error, ValidationCodes.IdentityRule,
                        ValidationMessages.IdentityAutoKeyMySqlSuffix(), column.Id);
            }
            // A zero increment is reported here only for SQL Server and PostgreSQL. On MySQL and
            // MariaDB, zero was already caught by the must-be-1 rule above.
            if (column.IdentityIncrement == 0)
            {
                if (table.Engine == ConnectionType.SqlServer || table.Engine == ConnectionType.PostgreSql)
                    issue(IssueSeverity.Error, ValidationCodes.IdentityRule,
                        ValidationMessages.IdentityIncrementPrefix() + column.Name + ValidationMessages.CannotBeZeroSuffix(), column.Id);
            }

            if (table.Engine == ConnectionType.Sqlite)
            {
                // On Sqlite the identity must be the only column of the primary key; a composite
                // key that includes it still fails.
                if (!(table.PrimaryKey != null && table.PrimaryKey.ColumnIds.Count == 1 && table.PrimaryKey.ColumnIds[0] == column.Id))
                    issue(IssueSeverity.Error, ValidationCodes.IdentityRule,
                        ValidationMessages.IdentitySqliteKeyRequirement(), column.Id);
                // The type name must equal the shared integer type name, ignoring case. A null
                // type is treated as empty and therefore fails.
                if (!(column.TypeName ?? string.Empty).Equals(ValidationMessages.IntegerType(), StringComparison.OrdinalIgnoreCase))
                    issue(IssueSeverity.Error, ValidationCodes.IdentityRule,
                        ValidationMessages.IdentitySqliteType(), column.Id);
            }
        }

        /// <summary>
        /// Collects the names referenced in a computed expression that match no column of the table.
        /// </summary>
        /// <param name="table">The table containing the expression.</param>
        /// <param name="expression">The expression to analyze.</param>
        /// <param name="owner">The column that owns the expression.</param>
        /// <returns>The referenced names that match no column.</returns>
        static private IEnumerable<string> ReferencedColumnNames(TableDesign table, string expression, ColumnDesign owner)
        {
            // Reference checking runs only for SQL Server; every other engine gets an empty
            // sequence.
            if (table.Engine != ConnectionType.SqlServer)
                yield break;
            if (string.IsNullOrEmpty(expression))
                yield break;
            // The pattern takes a bracketed name unless it is followed, optionally after spaces,
            // by "." or "(". For example, in "[dbo].[fn]([Price]) * [Qty]" only Price and Qty are
            // taken, since [dbo] is followed by "." and [fn] by "(".
            foreach (Match match in SimpleColumnReference.Matches(expression))
            {
                // Group 1 is the text between the brackets, without the brackets themselves.
                var name = match.Groups[1].Value;
                // Names are matched without regard to case against every column, including the
                // owning column, so an expression that refers to its own column is not reported by
                // this check.
                if (table.Columns.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
                    continue;
                yield return name;
            }
        }
    }
}
