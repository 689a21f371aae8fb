using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;
using TalnoTo.SchemaModel;
using Xunit;

namespace TalnoTo.SchemaModel.Tests
{
    public class DiffAndRiskTests
    {
        private static TableDesign Customers(ConnectionType engine)
        {
            var id = Design.Column("id", "INT", nullable: false);
            var name = Design.Column("name", "VARCHAR", 100);
            var code = Design.Column("code", "VARCHAR", 10);
            var note = Design.Column("note", "VARCHAR", 200);
            var table = Design.Table(engine, null, "customers", id, name, code, note);
            Design.Key(table, "pk_customers", id);
            table.Checks.Add(new CheckDesign { Name = "ck_name", Expression = "length(name) > 0" });
            var index = Design.Index(table, "ix_code", false, code);
            index.IsUnique = true;
            return table;
        }

        [Fact]
        public void Diff_MatchesByIdentity_SoARenameIsARename_AndAReferencingCheckIsUnchanged()
        {
            var original = Customers(ConnectionType.MySql);
            var edited = original.Clone();
            TableEdit.RenameColumn(edited, Design.Col(edited, "name").Id, "full_name");
            Assert.Equal("length(full_name) > 0", edited.Checks.Single().Expression);

            var diff = SchemaDiffer.Diff(original, edited);
            Assert.Equal(ChangeKind.ColumnRenamed, diff.Changes.Single().Kind);

            // A key with another identity is the old one dropped and a new one added.
            edited.PrimaryKey = new PrimaryKeyDesign { Name = "pk_customers" };
            edited.PrimaryKey.ColumnIds.Add(Design.Col(edited, "id").Id);
            Assert.Equal(new[] { ChangeKind.ColumnRenamed, ChangeKind.PrimaryKeyDropped, ChangeKind.PrimaryKeyAdded }, SchemaDiffer.Diff(original, edited).Changes.Select(c => c.Kind).ToArray());

            // Only the name of the index changes: a rename.
            var renamedIndex = original.Clone();
            renamedIndex.Indexes.Single().Name = "ix_customers_code";
            Assert.True(SchemaDiffer.Diff(original, renamedIndex).Changes.Single().IsRenameOnly);
        }

        [Fact]
        public void RiskList_GivesOneVerdictPerRiskyChange()
        {
            var original = Customers(ConnectionType.MySql);
            var edited = original.Clone();
            edited.Columns.Remove(Design.Col(edited, "note"));
            Design.Col(edited, "name").Length = 50;
            Design.Col(edited, "code").TypeName = "INT";
            Design.Col(edited, "code").Length = null;
            Design.Col(edited, "code").IsNullable = false;
            edited.Indexes.Single().Columns[0].Descending = true;
            edited.PrimaryKey = null;

            var diff = SchemaDiffer.Diff(original, edited);
            var risks = RiskList.Evaluate(original, edited, diff, null, null);
            Assert.Equal(new[]
            {
                RiskCodes.DataLoss,
                RiskCodes.DataMayTruncate,
                RiskCodes.DataWillFailCast,
                RiskCodes.NullabilityTightened,
                RiskCodes.PrimaryKeyMayFail,
                RiskCodes.UniqueViolation
            }, risks.Select(r => r.Code));
            Assert.Equal(Design.Col(original, "note").Id, risks[0].ItemId);
            Assert.Contains("VARCHAR(100) → VARCHAR(50)", risks[1].Message);
        }

        [Fact]
        public void RiskList_CountsIncomingKeysOnce_AndWarnsAboutViewsAndTriggers()
        {
            var original = Customers(ConnectionType.PostgreSql);
            var edited = original.Clone();
            edited.PrimaryKey.ColumnIds.Add(Design.Col(edited, "code").Id);
            Design.Col(edited, "note").Length = 300;
            var options = new DdlOptions();
            options.IncomingForeignKeys.Add(new IncomingForeignKey { Name = "fk_orders_customer", ChildTable = "orders", ChildColumns = { "customer_id" }, ParentColumns = { "id" } });
            options.IncomingForeignKeys.Add(new IncomingForeignKey { Name = "fk_notes_customer", ChildTable = "notes", ChildColumns = { "customer_id", "code" }, ParentColumns = { "id", "code" } });
            options.DependentViews.Add("v_customers");
            options.Triggers.Add("trg_audit");

            var diff = SchemaDiffer.Diff(original, edited);
            var alter = DdlGenerator.For(ConnectionType.PostgreSql).Alter(original, edited, diff, options);
            // The single-column key is gone, so only the two-column reference comes back.
            Assert.Equal(1, alter.Statements.Count(s => s.Kind == StatementKind.AddConstraint && s.RiskCode == RiskCodes.IncomingForeignKeyRecreated));
            var risks = RiskList.Evaluate(original, edited, diff, alter, options);
            Assert.Equal(new[] { RiskCodes.PrimaryKeyMayFail, RiskCodes.SchemaRebuildRequired, RiskCodes.IncomingForeignKeyRecreated, RiskCodes.IncomingForeignKeyDropped, RiskCodes.TriggerUnaudited, RiskCodes.ViewInvalidated },
                risks.Select(r => r.Code));
            Assert.StartsWith("1,", risks[2].Message);
            Assert.Equal("1.", risks[3].Message);
            Assert.True(risks[1].IsWarning);
        }

        [Fact]
        public void Merge_TakesWhatOnlyTheDatabaseChanged_AndKeepsMineWhereBothChanged()
        {
            var baseTable = Customers(ConnectionType.SqlServer);
            var mine = baseTable.Clone();
            Design.Col(mine, "name").Length = 120;
            mine.Description = "mine";
            var theirs = baseTable.Clone();
            Design.Col(theirs, "name").Length = 150;
            Design.Col(theirs, "note").IsNullable = false;
            theirs.Columns.Add(Design.Column("added", "INT"));
            theirs.Description = "theirs";

            var merge = TableMerge.Merge(baseTable, mine, theirs);
            Assert.Equal(120, Design.Col(merge.Target, "name").Length);
            Assert.False(Design.Col(merge.Target, "note").IsNullable);
            Assert.NotNull(merge.Target.Columns.SingleOrDefault(c => c.Name == "added"));
            Assert.Equal("mine", merge.Target.Description);
            Assert.Equal(new[] { "column note", "column added" }, merge.Taken);
            Assert.Equal(new[] { "column name", "the table's description" }, merge.Kept);
        }

        [Fact]
        public void RenameColumn_OfAnUnknownColumn_IsRefused()
        {
            var table = Customers(ConnectionType.SqlServer);
            var error = Assert.Throws<ArgumentException>(() => TableEdit.RenameColumn(table, Guid.NewGuid(), "x"));
            Assert.Equal("columnId", error.ParamName);
        }

        [Fact]
        public void ExpressionRewriter_RenamesQuotedAndBareNames_ButNotLiteralsOrLongerWords()
        {
            var renames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "qty", "amount" }, { "a", "b" }, { "b", "a" } };
            Assert.Equal("amount > 0 AND [amount] < \"amount\" AND qty2 = 'qty' AND b + a",
                ExpressionRewriter.RenameColumns("QTY > 0 AND [qty] < \"qty\" AND qty2 = 'qty' AND a + b", renames));
        }
    }

    public class ValidationAndMappingTests
    {
        [Fact]
        public void Validate_AppliesEachEnginesRules()
        {
            var id = Design.Column("id", "INT", nullable: false);
            id.IsIdentity = true;
            id.IdentityIncrement = 2;
            var other = Design.Column("other", "INT", nullable: false);
            var mysql = Design.Table(ConnectionType.MySql, null, "t", id, other, Design.Column("ID", "VARCHAR"));
            Design.Key(mysql, "pk", other, id);
            var codes = LocalValidator.Validate(mysql).Select(i => i.Code).ToList();
            Assert.Equal(new[] { "DUPLICATE_NAME", "TYPE_PARAMETERS", "IDENTITY_RULE", "IDENTITY_RULE" }, codes);

            var key = Design.Column("key", "INT", nullable: false);
            key.IsIdentity = true;
            var sqlite = Design.Table(ConnectionType.Sqlite, null, "t", key);
            Assert.Equal(new[] { "Type INT of column 'key' cannot be an identity column.", "On SQLite an identity column must be the whole primary key (INTEGER PRIMARY KEY).", "On SQLite an identity column must be of type INTEGER." },
                LocalValidator.Validate(sqlite).Select(i => i.Message));

            var oracle = Design.Table(ConnectionType.Oracle, null, new string('T', 129), Design.Column("A", "VARCHAR2", 10));
            Design.Index(oracle, "IX_A", false, oracle.Columns[0]).Filter = "A IS NOT NULL";
            Assert.Equal(new[] { "NAME_TOO_LONG", "FILTERED_INDEX_UNSUPPORTED" }, LocalValidator.Validate(oracle).Select(i => i.Code));

            var total = Design.Column("total", "INT");
            total.ComputedExpression = "(isnull([qty],(0))*(2))";
            var sqlServer = Design.Table(ConnectionType.SqlServer, "dbo", "t", Design.Column("qty", "INT"), total);
            Assert.DoesNotContain(LocalValidator.Validate(sqlServer), i => i.Code == "DANGLING_REFERENCE");
        }

        [Fact]
        public void FromDbTable_ReadsTheNeutralKeysAndTheProvidersOwnOptions()
        {
            var table = new DbTable { Schema = "dbo", Name = "t" };
            table.Properties["description"] = "The table";
            var id = new DbColumn { Name = "id", NativeType = "decimal(12,2)", Ordinal = 1, IsNullable = false, IsIdentity = true, IsPrimaryKey = true };
            id.Properties["identity_seed"] = "10";
            id.Properties["identity_increment"] = "5";
            var price = new DbColumn { Name = "price", NativeType = "varchar(max)", Ordinal = 2, DefaultValue = "((0))" };
            price.Properties["default_constraint_name"] = "DF_t_price";
            price.Properties["option.sparse"] = "true";
            price.Properties["collation"] = "Latin1_General_CI_AS";
            var total = new DbColumn { Name = "total", NativeType = "int", Ordinal = 3, IsComputed = true };
            table.Columns.AddRange(new[] { id, price, total });
            var unique = new DbConstraint { Name = "UQ_t_price", Type = ConstraintType.Unique };
            unique.Columns.Add("price");
            table.Constraints.Add(unique);
            var backing = new DbIndex { Name = "UQ_t_price", IsUnique = true };
            backing.Columns.Add("price");
            var index = new DbIndex { Name = "ix_t" };
            index.Columns.AddRange(new[] { "price", "id" });
            index.Properties["descending_columns"] = "id";
            index.Properties["index_prefixes"] = "price=10";
            index.Properties["option.data_compression"] = "PAGE";
            table.Indexes.AddRange(new[] { backing, index });
            table.Triggers.Add(new DbTrigger { Name = "tr_t", Definition = "CREATE TRIGGER tr_t ON dbo.t AFTER INSERT AS SELECT 1" });

            var design = DesignMapper.FromDbTable(table, ConnectionType.SqlServer);
            Assert.Equal("The table", design.Description);
            var idColumn = design.Columns[0];
            Assert.Equal(("decimal", 12, 2, 10L, 5L), (idColumn.TypeName, idColumn.Precision, idColumn.Scale, idColumn.IdentitySeed, idColumn.IdentityIncrement));
            Assert.Equal("decimal(12,2)", EngineTypes.Format(ConnectionType.SqlServer, idColumn));
            var priceColumn = design.Columns[1];
            Assert.Equal(-1, priceColumn.Length);
            Assert.Equal("0", priceColumn.DefaultValue);
            Assert.Equal("DF_t_price", priceColumn.DefaultConstraintName);
            Assert.Equal("true", priceColumn.Options.Get("sparse"));
            Assert.Equal("VARCHAR(MAX)", EngineTypes.Format(ConnectionType.SqlServer, priceColumn).ToUpperInvariant());
            // A computed column whose expression was not given needs none to validate.
            Assert.Equal(string.Empty, design.Columns[2].ComputedExpression);
            Assert.DoesNotContain(LocalValidator.Validate(design), i => i.Code == "MISSING_EXPRESSION");
            var designIndex = design.Indexes.Single();
            Assert.Equal(new[] { false, true }, designIndex.Columns.Select(c => c.Descending));
            Assert.Equal(new int?[] { 10, null }, designIndex.Columns.Select(c => c.Prefix));

            var back = DesignMapper.ToDbTable(design);
            Assert.Equal("id", back.Indexes.Single().Properties["descending_columns"]);
            // The way back keeps what the way there read.
            Assert.Equal(("10", "5"), (back.Columns[0].Properties["identity_seed"], back.Columns[0].Properties["identity_increment"]));
            Assert.Equal(("true", "Latin1_General_CI_AS"), (back.Columns[1].Properties["option.sparse"], back.Columns[1].Properties["collation"]));
            Assert.Equal(("price=10", "PAGE"), (back.Indexes.Single().Properties["index_prefixes"], back.Indexes.Single().Properties["option.data_compression"]));
            Assert.Equal("tr_t", back.Triggers.Single().Name);
            Assert.Equal(new[] { "id" }, back.Constraints.Single(c => c.Type == ConstraintType.PrimaryKey).Columns);
        }

        [Fact]
        public void NameSuggester_AvoidsTakenNames_FitsTheLimit_AndFoldsForOracle()
        {
            Assert.Equal("IX_orders_code_2", NameSuggester.Index("orders", new[] { "code" }, ConnectionType.SqlServer, new[] { "ix_orders_code" }));
            var longName = NameSuggester.Unique(new string('t', 70), new[] { "c" }, ConnectionType.PostgreSql, new string[0]);
            Assert.Equal(63, longName.Length);
            Assert.Equal("FK_ORDERS_CUSTOMERS", NameSuggester.ForeignKey("orders", "customers", new[] { "customer_id" }, ConnectionType.Oracle, null));
            Assert.Equal("CK_orders_qty", NameSuggester.Check("orders", new[] { "qty", "price" }, "qty > 0", ConnectionType.MySql, null));
            Assert.Equal("NAME", NameSuggester.FoldTyped(ConnectionType.Oracle, " name "));
            Assert.Equal("name", NameSuggester.FoldTyped(ConnectionType.Oracle, "\"name\""));
        }

        [Fact]
        public void CheckErrors_AreTracedToTheItemByLine_ByQuotedName_OrByNarrowing()
        {
            var id = Design.Column("id", "INTEGER", nullable: false);
            var streaks = Design.Column("Streaks", "INTEGER");
            var table = Design.Table(ConnectionType.PostgreSql, null, "t", id, streaks);
            table.Checks.Add(new CheckDesign { Name = "ck", Expression = "Streaks > 0" });
            var script = DdlGenerator.For(ConnectionType.PostgreSql).CreateForCheck(table);
            Assert.Equal(streaks.Id, CheckErrorMapper.Map(table, script, 0, 3, "syntax error").ItemId);
            var byName = CheckErrorMapper.Map(table, null, -1, 0, "column \"Streaks\" of relation \"x\" contains null values");
            Assert.Equal((streaks.Id, "column"), (byName.ItemId.Value, byName.FoundBy));
            Assert.Null(CheckErrorMapper.Map(table, null, -1, 0, "out of memory").ItemId);
            Assert.Equal("relation t failed", CheckErrorMapper.Humanize("relation ~ez_chk failed", "t"));

            var variant = CheckNarrowing.Variants(table).Single();
            Assert.Equal(table.Checks[0].Id, variant.ItemId);
            Assert.Empty(variant.Table.ForeignKeys);
        }

        [Fact]
        public void EngineFeatures_FollowTheServerVersion()
        {
            var mysql57 = EngineFeatures.For(ConnectionType.MySql, new Version(5, 7, 30));
            Assert.False(mysql57.CanRenameColumns);
            Assert.Equal("Renaming a column needs MySQL 8.0 or later; this server is 5.7.30.", mysql57.RenameColumnsReason);
            Assert.False(mysql57.CheckConstraints);
            Assert.False(mysql57.CanDryRun);
            Assert.True(EngineFeatures.For(ConnectionType.MariaDb, new Version(10, 5, 2)).CanRenameColumns);
            Assert.True(EngineFeatures.For(ConnectionType.MySql, null).CheckConstraints);
            var pg10 = EngineFeatures.For(ConnectionType.PostgreSql, new Version(10, 0));
            Assert.False(pg10.IncludedColumns);
            Assert.True(pg10.CanDryRun);
            Assert.Null(pg10.DryRunReason);
            Assert.True(EngineFeatures.For(ConnectionType.Oracle, null).FoldsNamesToUpper);
            Assert.Equal("Identity (start value)", EngineFeatures.For(ConnectionType.MariaDb, null).IdentityHeader);
        }

        [Fact]
        public void Generators_RefuseEnginesTheyDoNotWriteFor()
        {
            Assert.Throws<NotSupportedException>(() => DdlGenerator.For((ConnectionType)99));
            var error = Assert.Throws<ArgumentException>(() => new MySqlDdlGenerator(ConnectionType.PostgreSql));
            Assert.Equal("flavour", error.ParamName);
        }
    }
}
