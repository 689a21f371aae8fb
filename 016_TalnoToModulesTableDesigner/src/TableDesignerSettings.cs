/*
 * Builds the module's settings form as one SettingsDefinition of eight fields in three groups,
 * then hands it with a hint dictionary to SettingHelp.Apply. Each field and its hint are tied
 * together only by the shared key constants, so adding a field means adding a constant, a
 * SettingField and a Help entry.
 */
namespace TalnoTo.Modules.TableDesigner
{
    using TalnoTo.Contracts;

    /// <summary>
    /// The designer's settings fields.
    /// </summary>
    public static class TableDesignerSettings
    {
        /// <summary>
        /// Each constant is used both as a field's Key and as a Help dictionary key, so changing a
        /// value changes both places together.
        /// </summary>
        public const string ScriptDelayKey = "scriptDelayMs";
        public const string ValidateKey = "validateOnDatabase";
        public const string ValidateTimeoutKey = "validateTimeoutSeconds";
        public const string ApplyTimeoutKey = "applyTimeoutSeconds";
        public const string QuoteAllKey = "quoteAllIdentifiers";
        public const string ConfirmProdKey = "confirmProdRetype";
        public const string RowCountSkipKey = "rowCountSkipAbove";
        public const string DefaultSchemaSqlServerKey = "defaultSchemaSqlServer";

        /// <summary>
        /// Fields with the same Group string share a group: delay, database check, check timeout
        /// and quoting go under GroupScript; apply timeout, row-count threshold and production
        /// retype go under GroupApply; only the fallback schema goes under GroupNew.
        /// </summary>
        public const string GroupScript = "Script and check";
        public const string GroupApply = "Apply and safety";
        public const string GroupNew = "New tables";

        // A hint per field.
        private static readonly System.Collections.Generic.Dictionary<string, string> Help
            = new System.Collections.Generic.Dictionary<string, string>
            {
                { ScriptDelayKey, "Waiting time between two statements while running a script." },
                { ValidateKey, "When on, the script is checked on the server before it is applied." },
                { ValidateTimeoutKey, "How many seconds the server check may use at most." },
                { ApplyTimeoutKey, "How many seconds a running script may use at most." },
                { QuoteAllKey, "Mark every name in a script, not only the ones that need it." },
                { ConfirmProdKey, "On a production connection, retype the table name before changing it." },
                { RowCountSkipKey, "From how many existing rows a table is no longer checked before automatic work." },
                {
                    DefaultSchemaSqlServerKey,
                    "Fallback schema for SQL Server when neither the object nor the connection defines one (rule 16.29 — not dbo silently)."
                }
            };

        /// <summary>
        /// Every call builds and returns a new definition, so callers can change the result without
        /// affecting later calls.
        /// </summary>
        public static SettingsDefinition Definition()
        {
            // Each numeric default lies inside its bounds: delay 400 in 100–3000, check timeout 15
            // in 3–120, apply timeout 30 in 0–3600, row threshold 5000000 in 1000–2000000000.
            const int delayMin = 100;
            const int delayMax = 3000;
            const int timeoutMin = 3;
            const int validateTimeoutMax = 120;
            // The apply timeout takes its lower bound from a literal 0, not from timeoutMin, so
            // only the check timeout has a minimum of 3.
            const int applyTimeoutMax = 3600;
            const int rowCountMin = 1000;
            // 2000000000 is below int.MaxValue (2147483647), so this bound fits the int constant.
            const int rowCountMax = 2000000000;

            var definition = new SettingsDefinition
            {
                Fields =
                {
                    new SettingField
                    {
                        // Fields are listed in this order, and within GroupApply the apply timeout
                        // comes first, ahead of the row threshold and the retype option.
                        Key = ScriptDelayKey, Label = "Delay between statements (ms)",
                        Type = SettingFieldType.Number, Default = 400,
                        Min = delayMin, Max = delayMax, Group = GroupScript
                    },
                    new SettingField
                    {
                        Key = ValidateKey,
                        Label = "Check scripts on the database first",
                        Type = SettingFieldType.Bool, Default = true, Group = GroupScript
                    },
                    new SettingField
                    {
                        Key = ValidateTimeoutKey, Label = "Check timeout (seconds)",
                        Type = SettingFieldType.Number, Default = 15, Min = timeoutMin, Max = validateTimeoutMax,
                        Group = GroupScript
                    },
                    new SettingField
                    {
                        Key = QuoteAllKey, Label = "Quote ALL identifiers in scripts",
                        Type = SettingFieldType.Bool, Default = true, Group = GroupScript
                    },
                    new SettingField
                    {
                        Key = ApplyTimeoutKey, Label = "Apply timeout (seconds)", Type = SettingFieldType.Number,
                        Default = 30, Min = 0, Max = applyTimeoutMax, Group = GroupApply
                    },
                    new SettingField
                    {
                        Key = RowCountSkipKey, Label = "From how many rows a table is no longer checked",
                        Type = SettingFieldType.Number, Default = 5000000, Min = rowCountMin, Max = rowCountMax,
                        Group = GroupApply
                    },
                    new SettingField
                    {
                        Key = ConfirmProdKey,
                        Label = "Retype the table name on production connections", Type = SettingFieldType.Bool,
                        Default = true, Group = GroupApply
                    },
                    new SettingField
                    {
                        Key = DefaultSchemaSqlServerKey,
                        Label = "Fallback schema (SQL Server, when nothing says otherwise)",
                        Type = SettingFieldType.Text, Default = "dbo", Required = true, Group = GroupNew
                    }
                }
            };

            // Help has exactly one entry per key constant, eight in all, matching the eight
            // fields, and it is applied only after the Fields list is complete.
            SettingHelp.Apply(definition, Help);
            return definition;
        }
    }
}
