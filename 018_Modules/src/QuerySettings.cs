/*
 * Holds the query editor's setting keys, defaults and row-limit rules, builds the settings page as
 * an ordered field list, and formats the status line and elapsed-time text. ValidateMaxRows and
 * EffectiveMaxRows both use MinRows, MaxRowsLimit and MaxRowsInGrid: the first checks a value
 * typed on the page, and the second clamps a saved value before a run. Definition builds the field
 * list, inserts the fields from EditorSettings.Fields ahead of the first field in one group, and
 * then hands the whole definition to SettingHelp.Apply. QueryStatus builds the status line from
 * the cursor position and optional rows, summary and elapsed parts, and renders times through
 * FormatShort and FormatClock with culture-invariant digits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using App.Strings;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// The query editor's settings: the persisted keys and their defaults, the
    /// validation rule for the row limit, and the field list of the settings page.
    /// </summary>
    public static class QuerySettings
    {
        /// <summary>Default row limit of the grid; also used when the saved value is negative.</summary>
        public const int MaxRowsInGrid = 50000;
        /// <summary>
        /// Default of the results-height Integer field in Definition, whose range is 0 to 2000.
        /// </summary>
        public const int DefaultResultsHeight = 300;

        /// <summary>Upper-cases SQL keywords when a query is run.</summary>
        public const string UppercaseKeywordsOnRun = "uppercaseKeywordsOnRun";
        /// <summary>Include system schemas and objects.</summary>
        public const string IncludeSystemObjects = "includeSystemObjects";
        /// <summary>Include the column headings when a grid selection is copied.</summary>
        public const string GridCopyWithHeaders = "gridCopyWithHeaders";
        /// <summary>Show friendly column names.</summary>
        public const string FriendlyColumnNames = "friendlyColumnNames";
        /// <summary>Best-fit the grid columns.</summary>
        public const string BestFitColumns = "bestFitColumns";
        /// <summary>Ask before executing a potentially dangerous query.</summary>
        public const string DangerousExecutionWarning = "dangerousExecutionWarning";
        /// <summary>Reopen saved tabs from the previous run.</summary>
        public const string RestoreTabsKey = "restoreTabs";
        /// <summary>Whether saving results is on by default.</summary>
        public const string SaveResultsDefaultKey = "saveResultsDefault";

        /// <summary>The connection-lifetime setting key.</summary>
        public const string ConnectionLifetimeKey = "connectionLifetime";
        /// <summary>The "Close after each run" choice.</summary>
        public const string LifetimeClose = "Close after each run";
        /// <summary>The "Keep open while the tab is open" choice.</summary>
        public const string LifetimeKeep = "Keep open while the tab is open";
        /// <summary>Trim trailing whitespace from each line on save.</summary>
        public const string TrimTrailingWhitespaceOnSave = "trimTrailingWhitespaceOnSave";
        /// <summary>Max grid rows. 0 = no limit; positive = cap.</summary>
        public const string MaxRowsSetting = "maxRowsInGrid";
        /// <summary>Export format.</summary>
        public const string ExportFormatSetting = "exportFormat";
        /// <summary>Write a header row when exporting.</summary>
        public const string ExportWriteHeaders = "exportWriteHeaders";
        /// <summary>Text export separator.</summary>
        public const string ExportSeparator = "exportSeparator";
        /// <summary>Excel export style.</summary>
        public const string ExportExcelStyle = "exportExcelStyle";
        /// <summary>Export column width.</summary>
        public const string ExportColumnWidth = "exportColumnWidth";

        /// <summary>
        /// Smallest nonzero row limit. The max-rows field's Min is 0, so the field bounds alone
        /// would admit 1 to 99. ValidateMaxRows rejects those values, and EffectiveMaxRows raises a
        /// saved value in that range to 100.
        /// </summary>
        public const int MinRows = 100;
        /// <summary>
        /// Upper bound shared by ValidateMaxRows, the clamp in EffectiveMaxRows and the Max of the
        /// max-rows field, so the three agree on one ceiling.
        /// </summary>
        public const int MaxRowsLimit = 1000000;

        /// <summary>The group for the execution settings.</summary>
        public const string GroupExecution = "Execution and safety";
        /// <summary>The group for the autocomplete settings.</summary>
        public const string GroupAutocomplete = "Autocomplete";
        /// <summary>The group for the semantic highlighting settings.</summary>
        public const string GroupSemantic = "Semantic highlighting";
        /// <summary>The group for the hover information settings.</summary>
        public const string GroupHover = "Hover information";
        /// <summary>The setting that makes the pinned-help tabs remember themselves.</summary>
        public const string PinnedHelpRememberKey = "pinnedHelpRemember";
        /// <summary>The group for the results and export settings.</summary>
        public const string GroupResults = "Results and export";
        /// <summary>The group for the code snippet settings.</summary>
        public const string GroupSnippets = "Snippets";
        /// <summary>The setting for expanding a snippet with Tab.</summary>
        public const string SnippetsExpandWithTab = "snippetsExpandWithTab";
        /// <summary>The setting that opens the snippet manager.</summary>
        public const string SnippetsManage = "snippetsManage";
        /// <summary>The setting that opens the formatting options window.</summary>
        public const string FormatOptionsButton = "formatOptionsButton";
        /// <summary>The setting that manages aliases.</summary>
        public const string AliasMapButton = "aliasMapManage";
        /// <summary>The setting that manages virtual keys.</summary>
        public const string VirtualKeysButton = "virtualKeysManage";
        /// <summary>The group for the editor window settings.</summary>
        public const string GroupEditor = "Editor";

        /// <summary>The validation rule for the maximum rows setting.</summary>
        public static string ValidateMaxRows(object value)
        {
            // Null has to be caught here because Convert.ToDecimal turns a null object into 0.
            // Without this check, an empty value would pass as 0, the "no limit" setting, instead
            // of being rejected.
            if (value == null)
            {
                // Null gets the same StringTable message as input that cannot be converted.
                return StringTable.GetString925();
            }
            // Decimal holds every integer in the allowed range exactly and keeps any fraction, so
            // 150.5 can be detected below instead of being silently truncated as an int conversion
            // would do.
            decimal number;
            // The conversion can throw for several reasons, and each one has to become a
            // validation message rather than reach the settings page.
            try
            {
                // The invariant culture makes string input parse with '.' as the decimal separator
                // whatever the user's culture is, so "500.0" becomes 500 and "500,5" fails or
                // reads differently than it would under a comma-decimal culture. Non-numeric text,
                // types that are not convertible, and values too large for decimal all throw.
                number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Every conversion failure, whatever exception type it raises, gets the same
                // message as null input.
                return StringTable.GetString925();
            }
            // Zero always passes as the "no limit" value. Any other value must be a whole number
            // from 100 to 1,000,000. Traces: 0 is valid; 100 and 1000000 are valid; 99, 1000001
            // and -5 are invalid; 250.5 is invalid because Truncate gives 250; 500.0 is valid
            // because Truncate gives back 500.
            bool valid = number == 0 || (number >= MinRows && number <= MaxRowsLimit && number == decimal.Truncate(number));
            // A null return means the value is accepted, and any other return is the error text to
            // show. The range message is a different StringTable entry from the conversion message
            // above.
            return valid ? null : StringTable.GetString926();
        }

        /// <summary>The number of rows a query run may load.</summary>
        public static int EffectiveMaxRows(int saved)
        {
            // A saved 0 passes through unchanged as "no cap", matching the meaning of 0 in the
            // max-rows setting.
            if (saved == 0) return 0;
            // A negative saved value cannot come through ValidateMaxRows, so it falls back to the
            // 50,000 default rather than being clamped up to 100.
            if (saved < 0) return MaxRowsInGrid;
            // Positive values are clamped into the MinRows to MaxRowsLimit range: 20 becomes 100,
            // 2,000,000 becomes 1,000,000, and 5,000 stays 5,000. A value that bypassed validation
            // still yields a usable limit this way.
            return Math.Max(MinRows, Math.Min(saved, MaxRowsLimit));
        }

        /// <summary>The settings page: every editor setting, in one list.</summary>
        public static SettingsDefinition Definition(Action manageSnippets = null, Action formatOptions = null, Action manageAliases = null, Action manageVirtualKeys = null)
        {
            // List order is page order, and the fields of one group sit next to each other. Apart
            // from the save-results field, which uses this class's constant and literal text, each
            // Key, Label, Group and HelpText comes from a StringTable call. Each Button field
            // replaces a null callback with an empty action, so Click is never null even when
            // Definition is called with no arguments. Integer fields carry their own Min and Max.
            // Only the max-rows field adds a Validate callback, which routes typed input through
            // ValidateMaxRows.
            var definition = new SettingsDefinition
            {
                Fields = new List<SettingField>
                {
                    new SettingField { Key = StringTable.Text257(), Label = StringTable.GetString927(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString928(), HelpText = StringTable.GetString929() },
                    new SettingField { Key = StringTable.Text262(), Label = StringTable.GetString930(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString928(), HelpText = StringTable.GetString931() },
                    new SettingField { Key = StringTable.Text264(), Label = StringTable.GetString932(), Type = SettingFieldType.Choice, Default = StringTable.GetString933(), Choices = new List<string> { StringTable.GetString933(), StringTable.Text265() }, Group = StringTable.GetString928(), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.Text228(), Label = StringTable.GetString935(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString928(), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString855(), Label = StringTable.GetString936(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString928(), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.Text261(), Label = StringTable.GetString937(), Type = SettingFieldType.Integer, Default = MaxRowsInGrid, Min = 0, Max = MaxRowsLimit, Group = StringTable.GetString928(), HelpText = StringTable.GetString938(), Validate = new Func<object, string>(input => ValidateMaxRows(input)) },
                    new SettingField { Key = StringTable.LoadString695(), Label = StringTable.GetString939(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString940(), HelpText = StringTable.GetString941() },
                    new SettingField { Key = StringTable.GetString942(), Label = StringTable.GetString943(), Type = SettingFieldType.Choice, Default = StringTable.GetString944(), Group = StringTable.GetString940(), Choices = new List<string> { StringTable.GetString944(), StringTable.GetString945(), StringTable.GetString946() }, HelpText = StringTable.GetString947() },
                    new SettingField { Key = StringTable.GetString948(), Label = StringTable.GetString949(), Type = SettingFieldType.Integer, Default = 2, Min = 1, Max = 10, Group = StringTable.GetString940(), HelpText = StringTable.GetString950() },
                    new SettingField { Key = StringTable.GetString951(), Label = StringTable.GetString952(), Type = SettingFieldType.Integer, Default = 150, Min = 50, Max = 1000, Group = StringTable.GetString940(), HelpText = StringTable.GetString953() },
                    new SettingField { Key = StringTable.GetString954(), Label = StringTable.GetString955(), Type = SettingFieldType.Integer, Default = 100, Min = 0, Max = 2000, Group = StringTable.GetString940(), HelpText = StringTable.GetString956() },
                    new SettingField { Key = StringTable.GetString957(), Label = StringTable.GetString958(), Type = SettingFieldType.Choice, Default = StringTable.GetString959(), Group = StringTable.GetString940(), Choices = new List<string> { StringTable.GetString959(), StringTable.GetString960() }, HelpText = StringTable.GetString961() },
                    new SettingField { Key = StringTable.GetString962(), Label = StringTable.GetString963(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString940(), HelpText = StringTable.GetString964() },
                    new SettingField { Key = StringTable.GetString965(), Label = StringTable.GetString966(), Type = SettingFieldType.Text, Default = StringTable.GetString967(), Group = StringTable.GetString940(), HelpText = StringTable.GetString968() },
                    new SettingField { Key = StringTable.GetString969(), Label = StringTable.GetString970(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString940(), HelpText = StringTable.GetString971() },
                    new SettingField { Key = StringTable.GetString972(), Label = StringTable.GetString973(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString940(), HelpText = StringTable.GetString974() },
                    new SettingField { Key = StringTable.GetString975(), Label = StringTable.GetString976(), Type = SettingFieldType.Choice, Default = StringTable.GetString977(), Group = StringTable.GetString940(), Choices = new List<string> { StringTable.GetString977(), StringTable.GetString978() }, HelpText = StringTable.GetString979() },
                    new SettingField { Key = StringTable.GetString980(), Label = StringTable.GetString981(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString940(), HelpText = StringTable.GetString982() },
                    new SettingField { Key = StringTable.GetString983(), Label = StringTable.GetString984(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString940(), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString985(), Label = StringTable.GetString986(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString940(), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString987(), Label = StringTable.GetString988(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString940(), HelpText = StringTable.GetString989() },
                    new SettingField { Key = StringTable.GetString990(), Label = StringTable.GetString991(), Type = SettingFieldType.Integer, Default = 600, Min = 0, Max = 5000, Group = StringTable.GetString940(), HelpText = StringTable.GetString992() },
                    new SettingField { Key = StringTable.GetString993(), Label = StringTable.GetString994(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString940(), HelpText = StringTable.GetString995() },
                    new SettingField { Key = StringTable.GetString996(), Label = StringTable.GetString997(), Type = SettingFieldType.Button, Group = StringTable.GetString940(), Click = manageAliases ?? new Action(() => { }), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString998(), Label = StringTable.GetString999(), Type = SettingFieldType.Button, Group = StringTable.GetString940(), Click = manageVirtualKeys ?? new Action(() => { }), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString1000(), Label = StringTable.GetString1001(), Type = SettingFieldType.Integer, Default = 0, Min = 0, Max = 50, Group = StringTable.GetString940(), HelpText = StringTable.GetString1002() },
                    new SettingField { Key = StringTable.LoadString599(), Label = StringTable.GetString1003(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.LoadString535(), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString1004(), Label = StringTable.LoadString541(), Type = SettingFieldType.Button, Group = StringTable.LoadString535(), Click = manageSnippets ?? new Action(() => { }), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString1005(), Label = StringTable.GetString1006(), Type = SettingFieldType.Button, Group = StringTable.GetString1007(), Click = formatOptions ?? new Action(() => { }), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString1008(), Label = StringTable.GetString1009(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1011() },
                    new SettingField { Key = StringTable.GetString1012(), Label = StringTable.GetString1013(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1014() },
                    new SettingField { Key = StringTable.GetString1015(), Label = StringTable.GetString1016(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1017() },
                    new SettingField { Key = StringTable.GetString1018(), Label = StringTable.GetString1019(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1020() },
                    new SettingField { Key = StringTable.GetString1021(), Label = StringTable.GetString1022(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1023() },
                    new SettingField { Key = StringTable.GetString1024(), Label = StringTable.GetString1025(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1026() },
                    new SettingField { Key = StringTable.GetString1027(), Label = StringTable.GetString1028(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1029() },
                    new SettingField { Key = StringTable.GetString1030(), Label = StringTable.GetString1031(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1032() },
                    new SettingField { Key = StringTable.GetString1033(), Label = StringTable.GetString1034(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1035() },
                    new SettingField { Key = StringTable.GetString1036(), Label = StringTable.GetString1037(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1038() },
                    new SettingField { Key = StringTable.GetString1039(), Label = StringTable.GetString1040(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1041() },
                    new SettingField { Key = StringTable.GetString1042(), Label = StringTable.GetString1043(), Type = SettingFieldType.Integer, Default = DefaultResultsHeight, Min = 0, Max = 2000, Group = StringTable.GetString1010(), HelpText = StringTable.GetString1044() },
                    new SettingField { Key = StringTable.GetString1045(), Label = StringTable.GetString1046(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1047(), HelpText = StringTable.GetString934() },
                    new SettingField { Key = StringTable.GetString1048(), Label = StringTable.GetString1049(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1047(), HelpText = StringTable.GetString1050() },
                    new SettingField { Key = StringTable.GetString1051(), Label = StringTable.GetString1052(), Type = SettingFieldType.Integer, Default = 500, Min = 100, Max = 3000, Group = StringTable.GetString1047(), HelpText = StringTable.GetString1053() },
                    new SettingField { Key = StringTable.Text268(), Label = StringTable.GetString1054(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString1055(), HelpText = StringTable.GetString1056() },
                    new SettingField { Key = StringTable.Text266(), Label = StringTable.GetString1057(), Type = SettingFieldType.Boolean, Default = false, Group = StringTable.GetString1055(), HelpText = StringTable.GetString1058() },
                    new SettingField { Key = StringTable.Text274(), Label = StringTable.GetString1059(), Type = SettingFieldType.Choice, Default = StringTable.GetString1060(), Choices = new List<string> { StringTable.GetString1060(), StringTable.LoadString446(), StringTable.LoadString448() }, Group = StringTable.GetString1055(), HelpText = StringTable.GetString1061() },
                    new SettingField { Key = StringTable.Text275(), Label = StringTable.GetString1062(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1055() },
                    new SettingField { Key = StringTable.Text276(), Label = StringTable.GetString1063(), Type = SettingFieldType.Text, Default = string.Empty, Group = StringTable.GetString1055(), HelpText = StringTable.GetString1064() },
                    new SettingField { Key = StringTable.Text277(), Label = StringTable.GetString1065(), Type = SettingFieldType.Choice, Default = StringTable.GetString1066(), Choices = new List<string> { StringTable.GetString1066(), StringTable.Text278() }, Group = StringTable.GetString1055() },
                    new SettingField { Key = StringTable.Text279(), Label = StringTable.GetString1067(), Type = SettingFieldType.Choice, Default = StringTable.GetString1068(), Choices = new List<string> { StringTable.GetString1068(), StringTable.GetString1069(), StringTable.GetString1070(), StringTable.GetString1071(), StringTable.GetString1072() }, Group = StringTable.GetString1055() },
                    new SettingField { Key = SaveResultsDefaultKey, Label = "Save the result sets with each run's history", Type = SettingFieldType.Boolean, Default = false, Group = GroupResults, HelpText = "Each run keeps its result sets with its history record, so the History module's Saved results can open and export them." },
                    new SettingField { Key = StringTable.Text267(), Label = StringTable.GetString1073(), Type = SettingFieldType.Boolean, Default = true, Group = StringTable.GetString1055(), HelpText = StringTable.GetString1074() },
                }
            };

            // the editor's own fields go in before the first field of that group
            var definitionFields = definition.Fields;
            // Insertion point for the editor fields. If no field carries the group text, the loop
            // stops at Count and the editor fields are appended at the end of the list.
            int index = 0;
            // The scan stops at the first field whose Group equals this StringTable text, compared
            // as plain strings. In the list above, fields 0 to 5 use another group and field 6 is
            // the first match, so index ends at 6.
            while (index < definitionFields.Count && definitionFields[index].Group != StringTable.GetString940())
            {
                // Only the index moves here; the list is not changed until the scan is finished.
                index++;
            }
            // EditorSettings.Fields is enumerated once, and its fields are inserted in the order
            // it yields them.
            foreach (var setting in EditorSettings.Fields())
            {
                // The post-increment keeps the inserted fields in their original order. With a
                // start of 6, the first goes to 6 and the next to 7, and the fields already in
                // that group shift down after them. Inserting at a fixed index would reverse the
                // editor fields.
                definitionFields.Insert(index++, setting);
            }

            // Apply runs only after the insertion, so the definition it receives already includes
            // the editor fields, together with the completion label translations table.
            SettingHelp.Apply(definition, global::Completion.CompletionLabelTable.Translations);
            // Each call builds a new definition and list, so the callbacks passed in belong only
            // to the definition returned by that call.
            return definition;
        }
    }

    /// <summary>
    /// Shared display formatting for the status line and the elapsed-time read-out.
    /// </summary>
    public static class QueryStatus
    {
        /// <summary>Status line: cursor, row count, elapsed.</summary>
        public static string Format(int line, int column, string rows, TimeSpan? elapsed)
        {
            // Passing a null summary makes the full overload skip the summary segment, so both
            // overloads produce the same layout.
            return Format(line, column, rows, null, elapsed);
        }

        /// <summary>Status line with an extra summary text.</summary>
        public static string Format(int line, int column, string rows, string summary, TimeSpan? elapsed)
        {
            // Line and column are written with the invariant culture, so their digits do not
            // change with the user's culture. The surrounding text comes from StringTable.
            string text = StringTable.GetString1075() + line.ToString(CultureInfo.InvariantCulture) + StringTable.GetString1076() + column.ToString(CultureInfo.InvariantCulture);
            // Null or empty rows leave out the whole segment, including its separator, so no stray
            // separator appears.
            if (!string.IsNullOrEmpty(rows))
            {
                text += StringTable.Text242() + rows;
            }
            // Segments always come in the order rows, summary, elapsed, and each is preceded by
            // the same StringTable separator.
            if (!string.IsNullOrEmpty(summary))
            {
                text += StringTable.Text242() + summary;
            }
            // A null elapsed value means no timing is known yet, so the time segment is left out
            // entirely.
            if (elapsed != null)
            {
                // The elapsed time uses the short ms/seconds/minutes form, not the clock form.
                text += StringTable.Text242() + FormatShort(elapsed.Value);
            }
            // The closing text is appended in every case, even when only the cursor position is
            // present.
            return text + StringTable.GetString1077();
        }

        /// <summary>The ms/sec/m:ss form used in status messages.</summary>
        public static string FormatShort(TimeSpan span)
        {
            // Spans under one second are shown as whole milliseconds with the fraction dropped:
            // 999.7 ms gives 999.
            if (span.TotalMilliseconds < 1000)
            {
                // The cast truncates toward zero rather than rounding, so the value never shows
                // 1000 in this branch.
                return ((int)span.TotalMilliseconds).ToString(CultureInfo.InvariantCulture) + StringTable.LoadString722();
            }
            // From one second up to just under 60, seconds are shown with a fraction.
            if (span.TotalSeconds < 60)
            {
                // TotalSeconds is formatted with a StringTable format string under the invariant
                // culture, so the decimal separator is the same in every culture.
                return span.TotalSeconds.ToString(StringTable.LoadString721(), CultureInfo.InvariantCulture) + StringTable.LoadString710();
            }
            // From 60 seconds up, the output is whole minutes plus the leftover seconds component.
            // For 125.4 s, TotalMinutes is about 2.09, which gives 2, and Seconds gives 5. Hours
            // fold into the minute count, so 1 h 5 m 3 s gives 65 and 3.
            return ((int)span.TotalMinutes).ToString(CultureInfo.InvariantCulture) + StringTable.GetString1078()
                + span.Seconds.ToString(CultureInfo.InvariantCulture) + StringTable.LoadString710();
        }

        /// <summary>The clock-style running-time read-out.</summary>
        public static string FormatClock(TimeSpan span)
        {
            // The four arguments go to the StringTable format in the order hours, minutes,
            // seconds, milliseconds. TotalHours is truncated rather than taken from the Hours
            // component, so a 26-hour run shows 26, not 2, and the remaining parts are per-unit
            // components.
            return string.Format(CultureInfo.InvariantCulture, StringTable.GetString1079(),
                (int)span.TotalHours, span.Minutes, span.Seconds, span.Milliseconds);
        }
    }
}
