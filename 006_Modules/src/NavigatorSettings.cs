/*
 * Declares the Navigator's settings page as a SettingsDefinition of eight fields in four groups,
 * along with the keys, choice strings and help texts the module refers to them by. Definition
 * builds the fields in a fixed order, passes the finished definition and the help dictionary to
 * SettingHelp.Apply, and returns a new definition on each call. The choice strings serve twice:
 * they are what the Choice fields list, and they are what ToDisplay compares against to map the
 * schema display setting back to a SchemaDisplay value.
 */
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Navigator
{
    /// <summary>
    /// The Navigator's settings page, declared as fields so the host renders
    /// them.
    /// </summary>
    public static class NavigatorSettings
    {
        /// <summary>
        /// These keys identify each field and index its help text, so changing a key here changes
        /// both.
        /// </summary>
        public const string SchemaDisplayKey = "schemaDisplay";
        public const string ShowSystemKey = "showSystemObjects";
        public const string FilterDelayKey = "filterDelayMs";
        public const string RestoreExpandedKey = "restoreExpandedNodes";
        public const string RowCountKey = "rowCountMode";
        public const string SelectTopKey = "selectTopRows";
        public const string DragNameKey = "dragInsertName";

        /// <summary>
        /// The row-count choices. Automatic's text is "Exact when cheap", which is the wording the
        /// help text uses.
        /// </summary>
        public const string Off = "Off";
        public const string Approximate = "Approximate";
        public const string ExactOnDemand = "Exact on demand";
        public const string Automatic = "Exact when cheap";
        public const string AutoCountBelowKey = "autoCountBelow";

        /// <summary>The column property the providers put a column's comment under.</summary>
        public const string Descriptions = "description";

        public const string GroupTree = "Tree";
        public const string GroupFilter = "Filter";
        public const string GroupDetails = "Details";
        public const string GroupScripts = "Scripts";
        public const string Auto = "Auto";
        public const string Nodes = "Schema nodes";
        public const string Flat = "Qualified names";

        public const string SchemaRule = "SQL Server and PostgreSQL show every object with its schema in front of the name; Oracle shows one node per schema; you can switch it.";

        /// <summary>
        /// Help texts keyed by field key, handed to SettingHelp.Apply together with the finished
        /// definition.
        /// </summary>
        private static readonly Dictionary<string, string> Help = new Dictionary<string, string>
        {
            { SchemaDisplayKey, SchemaRule },
            { ShowSystemKey, "Shows a database's own schemas: sys, INFORMATION_SCHEMA and the other system schemas." },
            { RestoreExpandedKey, "Reopens with the nodes that were expanded last time already expanded." },
            { RowCountKey, "Approximate: read each table's row count from the database, instantly and off its size. Exact on demand: count only when asked, with the per-node Count rows action. Exact when cheap: count insignificantly-sized tables (the number below) as they are expanded." },
            { AutoCountBelowKey, "The largest table counted exactly when the row-count mode is \u0022Exact when cheap\u0022; bigger tables show an approximate count with a count-now item." },
            { SelectTopKey, "The row cap Select Top bakes into the generated query; 0 for all rows." },
            { DragNameKey, "How names dropped into the editor are written: with their schema, bare, or quoted." },
            { FilterDelayKey, "How long to wait after the last keystroke before filtering - keeps a long tree from refiltering for every character." }
        };

        public static SettingsDefinition Definition()
        {
            const int selectTopMax = 100000;

            SettingField schemaDisplay = new SettingField
            {
                Key = SchemaDisplayKey,
                Label = "Schema display",
                Type = SettingFieldType.Choice,
                Default = Auto,
                Group = GroupTree
            };
            // The choices are listed in this order, and Auto is both the first choice and the
            // default.
            schemaDisplay.Choices.Add(Auto);
            schemaDisplay.Choices.Add(Nodes);
            schemaDisplay.Choices.Add(Flat);

            SettingField rowCounts = new SettingField
            {
                Key = RowCountKey,
                Label = "Row counts",
                Type = SettingFieldType.Choice,
                Default = Off,
                Group = GroupDetails
            };
            // Off is the default, so row counts stay off until another mode is chosen.
            rowCounts.Choices.Add(Off);
            rowCounts.Choices.Add(Approximate);
            rowCounts.Choices.Add(ExactOnDemand);
            rowCounts.Choices.Add(Automatic);

            // Schema display goes in through the collection initializer, which makes it the first
            // field; the others follow in the order they are added below.
            SettingsDefinition definition = new SettingsDefinition { Fields = { schemaDisplay } };
            definition.Fields.Add(new SettingField
            {
                Key = ShowSystemKey,
                Label = "Show system objects",
                Type = SettingFieldType.Boolean,
                Default = false,
                Group = GroupTree
            });
            definition.Fields.Add(new SettingField
            {
                Key = RestoreExpandedKey,
                Label = "Restore expanded nodes on open",
                Type = SettingFieldType.Boolean,
                Default = true,
                Group = GroupTree
            });
            // Declared range of 0 to 3000 ms with a default of 250; 0 means no wait after the last
            // keystroke.
            definition.Fields.Add(new SettingField
            {
                Key = FilterDelayKey,
                Label = "Filter delay (ms)",
                Type = SettingFieldType.Integer,
                Default = 250,
                Min = 0,
                Max = 3000,
                Group = GroupFilter
            });
            // Row counts is added after the filter field and just before the threshold that only
            // its "Exact when cheap" choice uses.
            definition.Fields.Add(rowCounts);
            // Default of 5000000 rows; the declared maximum of 2000000000 stays below int's
            // maximum of 2147483647.
            definition.Fields.Add(new SettingField
            {
                Key = AutoCountBelowKey,
                Label = "Auto count below (rows)",
                Type = SettingFieldType.Integer,
                Default = 5000000,
                Min = 0,
                Max = 2000000000,
                Group = GroupDetails
            });
            // Declared range of 1 to selectTopMax, which is 100000, with a default of 1000 rows.
            definition.Fields.Add(new SettingField
            {
                Key = SelectTopKey,
                Label = "Select Top rows",
                Type = SettingFieldType.Integer,
                Default = 1000,
                Min = 1,
                Max = selectTopMax,
                Group = GroupScripts
            });
            definition.Fields.Add(new SettingField
            {
                Key = DragNameKey,
                Label = "Insert with schema name when dragging",
                Type = SettingFieldType.Boolean,
                Default = true,
                Group = GroupScripts
            });

            // This runs after every field has been added, so each help entry has its field present
            // when Apply runs.
            SettingHelp.Apply(definition, Help);
            return definition;
        }

        /// <summary>The schema display a setting's choice names.</summary>
        public static SchemaDisplay ToDisplay(string choice)
        {
            // The comparison uses string equality, so the match is exact and case-sensitive.
            // Example: "Schema nodes" gives Nodes, while "schema nodes", null or "Auto" all fall
            // through to Auto.
            if (choice == Nodes)
            {
                return SchemaDisplay.Nodes;
            }

            if (choice == Flat)
            {
                return SchemaDisplay.Flat;
            }

            return SchemaDisplay.Auto;
        }
    }
}
