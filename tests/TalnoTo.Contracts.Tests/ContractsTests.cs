using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.Contracts.Tests
{
    public class ContractsTests
    {
        private sealed class Collect : IProgress<SchemaProgress>
        {
            public readonly List<SchemaProgress> Items = new List<SchemaProgress>();
            public void Report(SchemaProgress value) => Items.Add(value);
        }

        [Fact]
        public void SystemCatalog_FoldsRowsIntoTablesAndViews_ColumnsInOrdinalOrder()
        {
            var objects = SystemCatalog.Build(new[]
            {
                new SystemColumnRow { Schema = "s", Name = "t", Column = "b", NativeType = "varchar(10)", Ordinal = 2 },
                new SystemColumnRow { Schema = "s", Name = "v", IsView = true, Column = "x", NativeType = "uuid" },
                new SystemColumnRow { Schema = "S", Name = "T", Column = "a", NativeType = "bigint", Ordinal = 1 },
            });
            Assert.Equal(2, objects.Count);
            var table = Assert.IsType<DbTable>(objects[0]);
            Assert.Equal(new[] { "a", "b" }, table.Columns.Select(c => c.Name));
            Assert.Equal(TypeCategory.Integer, table.Columns[0].TypeCategory);
            var view = Assert.IsType<DbView>(objects[1]);
            Assert.Equal(1, view.Columns[0].Ordinal);
            Assert.Equal(ObjectKind.View, view.Columns[0].ParentKind);
            Assert.Equal(TypeCategory.Decimal, SystemCatalog.CategoryOf("NUMBER(10,2)"));
        }

        [Fact]
        public void SchemaProgressTracker_WeighsSteps_AndNeverGoesDown()
        {
            var sink = new Collect();
            var tracker = new SchemaProgressTracker(new[] { new SchemaStep("tables", 1), new SchemaStep("columns", 3) }, sink);
            tracker.Begin(1);
            tracker.Report(1, 0.5);
            tracker.Report(0, 0.5);
            tracker.Complete();
            Assert.Equal(new[] { 25, 62, 62, 100 }, sink.Items.Select(p => p.Percent));
            Assert.Equal("columns", sink.Items[1].Step);
            Assert.Equal("Done", sink.Items[3].Step);
        }

        [Fact]
        public void ScriptBatch_MapsLinesBetweenBatchScriptAndEngine()
        {
            var batch = new ScriptBatch { FirstLine = 10, Start = 100, ContentEnd = 120, End = 124 };
            Assert.Equal(12, batch.ToScriptLine(2));
            Assert.Equal(2, batch.ToBatchLine(12));
            Assert.Equal(10, batch.ScriptLineFromEngineLine(1));
            Assert.True(batch.HasSeparator);
            Assert.True(batch.Contains(123));
            Assert.False(batch.Contains(124));
        }

        [Fact]
        public void BatchResultPlan_NamesResultSets_ByStatementOrUnit()
        {
            var plan = new BatchResultPlan
            {
                Sequential = true,
                Statements = new[] { new StatementResultPlan { Name = "a", ResultSets = 2 }, new StatementResultPlan { Name = "b", ResultSets = 1 } }
            };
            Assert.Equal(new[] { "a", "a", "b", null }, Enumerable.Range(0, 4).Select(plan.NameOf));

            var unit = new BatchResultPlan { Sequential = false, UnitName = "proc" };
            Assert.Equal("proc", unit.NameOf(0));
            Assert.Equal("proc (3)", unit.NameOf(2));

            var unknown = new BatchResultPlan { Sequential = true, Statements = new[] { new StatementResultPlan { Name = "x", ResultSets = -1 } } };
            Assert.Null(unknown.NameOf(0));
        }

        [Fact]
        public void ExecutionPlan_ToTreeText_IndentsChildrenWithInvariantNumbers()
        {
            var root = new PlanNode { Operator = "Hash Join", Detail = "a.id = b.id", CostPercent = 62.5, EstimatedRows = 1000 };
            root.Children.Add(new PlanNode { Operator = "Scan" });
            var plan = new ExecutionPlan { Root = root };
            Assert.Equal("Hash Join — a.id = b.id  [62.5%, 1000 rows]" + Environment.NewLine + "  Scan", plan.ToTreeText());
            Assert.Equal("", new ExecutionPlan().ToTreeText());
        }

        [Fact]
        public void SettingValidator_ChecksEachFieldType()
        {
            var number = new SettingField { Key = "n", Label = "Rows", Type = SettingFieldType.Number, Min = 1, Max = 10 };
            Assert.Null(SettingValidator.Validate(number, "5"));
            Assert.Equal("Rows must be a number.", SettingValidator.Validate(number, "five"));
            Assert.Equal("Rows must be at most 10.", SettingValidator.Validate(number, 11));
            Assert.Equal("Rows is required.", SettingValidator.Validate(new SettingField { Label = "Rows", Type = SettingFieldType.Text, Required = true }, " "));
            Assert.Equal("c must be one of: a, b.", SettingValidator.Validate(new SettingField { Key = "c", Type = SettingFieldType.Choice, Choices = { "a", "b" } }, "z"));
            Assert.Equal("Col must be a colour like #1A2B3C.", SettingValidator.Validate(new SettingField { Label = "Col", Type = SettingFieldType.Color }, "red"));
            Assert.Equal("F must look like \"Consolas, 10\".", SettingValidator.Validate(new SettingField { Label = "F", Type = SettingFieldType.Font }, "Consolas"));
            Assert.Equal("P has an invalid validation pattern.", SettingValidator.Validate(new SettingField { Label = "P", Type = SettingFieldType.Text, Pattern = "(" }, "x"));
            Assert.Equal("Only digits", SettingValidator.Validate(new SettingField { Type = SettingFieldType.Path, Pattern = "[0-9]+", PatternMessage = "Only digits" }, "12a"));
            Assert.Equal("L has a row with the wrong number of columns.",
                SettingValidator.Validate(new SettingField { Label = "L", Type = SettingFieldType.List, ListColumns = { "a", "b" } }, new List<string[]> { new[] { "1" } }));
            Assert.Equal("X could not be checked.", SettingValidator.Validate(new SettingField { Label = "X", Type = SettingFieldType.Text, Validate = v => throw new InvalidOperationException() }, "v"));
        }

        [Fact]
        public void SettingHelp_ComposesHelpTextAndFacts()
        {
            var definition = new SettingsDefinition { Fields = { new SettingField { Key = "k", Type = SettingFieldType.Number, Default = 5, Min = 1, Max = 10000 } } };
            SettingHelp.Apply(definition, new Dictionary<string, string> { { "k", " Rows to fetch. " } });
            Assert.Equal("Rows to fetch." + Environment.NewLine + Environment.NewLine + "Default: 5. Allowed: 1 to 10,000.", SettingHelp.Compose(definition.Fields[0]));
            Assert.Equal("Default: off.", SettingHelp.Compose(new SettingField { Type = SettingFieldType.Boolean }));
            Assert.Equal("Default: (empty).", SettingHelp.Facts(new SettingField { Type = SettingFieldType.Text }));
        }

        [Fact]
        public void FontSetting_TryParse_AnchorsOnTheLastComma_AndIsStrictAboutTheSize()
        {
            Assert.True(FontSetting.TryParse("Foo, Bar, 10.5", out var font));
            Assert.Equal("Foo, Bar", font.Family);
            Assert.Equal(10.5f, font.Size);
            Assert.Equal("Foo, Bar, 10.5", font.ToString());
            foreach (var bad in new[] { "Consolas, 10pt", "Consolas, 0", ", 10", "Consolas", "Consolas, 1001" })
                Assert.False(FontSetting.TryParse(bad, out _), bad);
        }

        [Fact]
        public void AliasedEnums_PrintTheirOwnNames()
        {
            // Settings, project files and the UI store and show these names; the aliases other
            // callers use must not take their place (Mono's Enum.ToString picks among equal values).
            Assert.Equal("MsSql Sqlite MySql MariaDb PostgreSql Oracle", string.Join(" ",
                new[] { ConnectionType.SqlServer, ConnectionType.SQLite, ConnectionType.MySQL, ConnectionType.MariaDB, ConnectionType.Postgres, ConnectionType.Oracle }));
            Assert.Equal("Prod QA Dev", string.Join(" ", new[] { EnvironmentType.Production, EnvironmentType.Test, EnvironmentType.Development }));
        }
    }
}
