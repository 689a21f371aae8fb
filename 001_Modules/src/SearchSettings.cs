/*
 * Describes the Nav+ settings form. Definition lists eleven fields, each with a key, label, type,
 * default and group, plus a Min and Max for the numeric ones. A help table keyed by the same
 * constants is then attached by SettingHelp.Apply. Every field has exactly one help entry.
 */
using System;
using System.Collections.Generic;
using App.Resources;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.Search
{
    public static class SearchSettings
    {
        /// <summary>
        /// The first eleven keys each appear once as a field and once in Help; SplitKey is not part
        /// of this form.
        /// </summary>
        public const string WaitKey = "waitMs";
        public const string SystemKey = "includeSystemObjects";
        public const string CodeProceduresKey = "codeProcedures";
        public const string CodeFunctionsKey = "codeFunctions";
        public const string CodeViewsKey = "codeViews";
        public const string CodeTriggersKey = "codeTriggers";
        public const string ParallelKey = "parallelReads";
        public const string MaxDefinitionKey = "maxDefinitionKb";
        public const string CacheKey = "cacheMb";
        public const string RegexSecondsKey = "regexSeconds";
        public const string MaxResultsKey = "maxResults";
        public const string SplitKey = "layout.split";

        /// <summary>
        /// Fields with the same Group string go together: the wait field under the search box,
        /// system objects and the result cap under results, and the rest under code search.
        /// </summary>
        public const string GroupBox = "Search box";
        public const string GroupResults = "Results";
        public const string GroupCode = "Code search";

        public static SettingsDefinition Definition()
        {
            // Most bounds are named here; the definition-limit minimum of 16 and the cache and
            // regex minimums of 1 are written inline below.
            const int minimumWaitMs = 200;
            const int maximumWaitMs = 3000;
            const int minimumResults = 100;
            const int maximumResults = 100000;
            const int minimumParallelReads = 1;
            const int maximumParallelReads = 16;
            const int maximumDefinitionKb = 65536;
            const int maximumCacheMb = 1024;
            const int maximumRegexSeconds = 60;
            // Each call creates a new definition object, so a caller can change one without
            // affecting any other.
            SettingsDefinition definition = new SettingsDefinition
            {
                Fields =
                {
                    new SettingField
                    {
                        // Each numeric default sits inside its own range, e.g. 600 within 200–3000
                        // ms, 5000 within 100–100000 rows, 4 within 1–16 reads, 1024 within
                        // 16–65536 KB, 64 within 1–1024 MB and 2 within 1–60 s.
                        Key = WaitKey, Label = "Quiet period before search (ms)", Type = SettingFieldType.Number,
                        Default = 600, Min = minimumWaitMs, Max = maximumWaitMs, Group = GroupBox
                    },
                    new SettingField
                    {
                        Key = SystemKey, Label = "Show system objects", Type = SettingFieldType.Toggle,
                        Default = false, Group = GroupResults
                    },
                    new SettingField
                    {
                        Key = MaxResultsKey, Label = "Cap results (rows)", Type = SettingFieldType.Number,
                        Default = 5000, Min = minimumResults, Max = maximumResults, Group = GroupResults
                    },
                    new SettingField
                    {
                        Key = CodeProceduresKey, Label = "Include procedures", Type = SettingFieldType.Toggle,
                        Default = true, Group = GroupCode
                    },
                    new SettingField
                    {
                        Key = CodeFunctionsKey, Label = "Include functions", Type = SettingFieldType.Toggle,
                        Default = true, Group = GroupCode
                    },
                    new SettingField
                    {
                        Key = CodeViewsKey, Label = "Include views", Type = SettingFieldType.Toggle,
                        Default = true, Group = GroupCode
                    },
                    new SettingField
                    {
                        Key = CodeTriggersKey, Label = "Include triggers", Type = SettingFieldType.Toggle,
                        Default = true, Group = GroupCode
                    },
                    new SettingField
                    {
                        Key = ParallelKey, Label = "Parallel metadata reads", Type = SettingFieldType.Number,
                        Default = 4, Min = minimumParallelReads, Max = maximumParallelReads, Group = GroupCode
                    },
                    new SettingField
                    {
                        Key = MaxDefinitionKey, Label = "Definition-read limit (KB)", Type = SettingFieldType.Number,
                        Default = 1024, Min = 16, Max = maximumDefinitionKb, Group = GroupCode
                    },
                    new SettingField
                    {
                        Key = CacheKey, Label = "Definition cache (MB)", Type = SettingFieldType.Number,
                        Default = 64, Min = 1, Max = maximumCacheMb, Group = GroupCode
                    },
                    new SettingField
                    {
                        Key = RegexSecondsKey, Label = "Regular-expression guard (s)", Type = SettingFieldType.Number,
                        Default = 2, Min = 1, Max = maximumRegexSeconds, Group = GroupCode
                    }
                }
            };
            // Runs after all fields exist; Help is a static field, so its initializer has already
            // run by the time Definition reads it.
            SettingHelp.Apply(definition, Help);
            return definition;
        }

        /// <summary>
        /// The texts are fetched from StringTable once, when the type initializes, and are then
        /// shared by every definition built afterwards.
        /// </summary>
        private static readonly Dictionary<string, string> Help = new Dictionary<string, string>
        {
            { WaitKey, StringTable.Text71() },
            { SystemKey, StringTable.Text72() },
            { MaxResultsKey, StringTable.Text73() },
            { CodeProceduresKey, StringTable.Text74() },
            { CodeFunctionsKey, StringTable.Text75() },
            { CodeViewsKey, StringTable.Text76() },
            { CodeTriggersKey, StringTable.Text77() },
            { ParallelKey, StringTable.Text78() },
            { MaxDefinitionKey, StringTable.Text79() },
            { CacheKey, StringTable.Text80() },
            { RegexSecondsKey, StringTable.Text81() }
        };
    }
}
