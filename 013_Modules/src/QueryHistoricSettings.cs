using System.Collections.Generic;
using TalnoTo.Contracts;
using static TalnoTo.Modules.QueryHistoric.LocalizationStringsModuleQueryHistoric;

namespace TalnoTo.Modules.QueryHistoric;

/// <summary>
/// The History module's settings — "The list" group (its default date filter, whether the assistant runs are
/// shown, and the layout reset), a maintenance action to manage the history, and "Saved results" (the export
/// ceiling and header row).
/// </summary>
public static class QueryHistoricSettings
{
    /// <summary>
    /// The field definitions and the Help map share these keys, and help text is attached by key.
    /// </summary>
    public const string DefaultRangeKey = "defaultRange";
    public const string ShowAssistantKey = "showAssistantRuns";
    public const string ResetLayoutKey = "resetLayout";
    public const string ManageKey = "manageHistory";
    public const string MaxRowsKey = "savedSetMaxRows";
    public const string HeaderRowKey = "exportHeaderRow";

    public const string GroupList = "The list";
    public const string GroupData = "History data";
    public const string GroupSaved = "Saved results";

    /// <summary>
    /// These strings are both the choices shown and the values ToRange compares. A value that
    /// matches none of them, such as older text, reads as Last 30 days.
    /// </summary>
    public const string RangeToday = "Today";
    public const string Range7 = "Last 7 days";
    public const string Range30 = "Last 30 days";
    public const string RangeAll = "All time";
    /// <summary>
    /// This must stay within the field's bounds of 1000 to 1000000 set in Definition.
    /// </summary>
    public const int DefaultMaxRows = 100000;

    /// <summary>
    /// Per-field help shown in the module's settings dialog — keyed by setting.
    /// </summary>
    private static readonly Dictionary<string, string> Help = new()
    {
        [DefaultRangeKey] = M0041L,
        [ShowAssistantKey] = M0042L,
        [ResetLayoutKey] = M0043L,
        [ManageKey] = M0044L,
        [MaxRowsKey] = M0045L,
        [HeaderRowKey] = M0046L,
    };

    public static SettingsDefinition Definition()
    {
        // Both buttons get no click handler here.
        return Definition(null, null);
    }

    /// <summary>
    /// The declarative definition with per-field help applied (see <see cref="Help"/>). Pass the actions to
    /// give the "Reset layout" and "Manage History" buttons a handler; omit them for a definition whose
    /// buttons have none.
    /// </summary>
    public static SettingsDefinition Definition(System.Action resetLayout, System.Action manageHistory)
    {
        // These are the bounds of the saved-result row ceiling. The default of 100000 sits inside
        // them.
        const int floor = 1000;
        const int hardCap = 1000000;

        var definition = new SettingsDefinition
        {
            Fields =
            {
                new SettingField
                {
                    // The Range30 default agrees with ToRange's fallback, so a missing and an
                    // unrecognised value both show the last 30 days.
                    Key = DefaultRangeKey,
                    Label = M0047L,
                    Type = SettingFieldType.Choice,
                    Default = Range30,
                    Group = GroupList,
                    Choices =
                    {
                        RangeToday,
                        Range7,
                        Range30,
                        RangeAll
                    }
                },
                new SettingField
                {
                    Key = ShowAssistantKey,
                    Label = M0048L,
                    Type = SettingFieldType.Boolean,
                    Default = true,
                    Group = GroupList
                },
                new SettingField
                {
                    Key = ResetLayoutKey,
                    Label = M0049L,
                    Type = SettingFieldType.Action,
                    Group = GroupList,
                    Click = resetLayout
                },
                new SettingField
                {
                    Key = ManageKey,
                    Label = M0050L,
                    Type = SettingFieldType.Action,
                    Group = PublicStartingConstants.SettingsGroupMaintenance,
                    Click = manageHistory
                },
                new SettingField
                {
                    Key = MaxRowsKey,
                    Label = M0051L,
                    Type = SettingFieldType.Int,
                    Default = DefaultMaxRows,
                    Min = floor,
                    Max = hardCap,
                    Group = GroupSaved
                },
                new SettingField
                {
                    Key = HeaderRowKey,
                    Label = M0052L,
                    Type = SettingFieldType.Boolean,
                    Default = true,
                    Group = GroupSaved
                }
            }
        };

        // Help goes on after every field exists, so each key in Help has a field to attach to.
        SettingHelp.Apply(definition, Help);
        return definition;
    }

    /// <summary>
    /// Map the day-range choice string back to the shared date-range preset (defaults to <see cref="DateRange.Last30Days"/>).
    /// </summary>
    public static DateRange ToRange(string choice)
    {
        // The comparison is ordinal and case-sensitive. Null, or a string differing only in case,
        // falls through to Last30Days.
        if (choice == RangeToday)
        {
            return DateRange.Today;
        }

        if (choice == Range7)
        {
            return DateRange.Last7Days;
        }

        if (choice == RangeAll)
        {
            return DateRange.AllTime;
        }

        return DateRange.Last30Days;
    }
}
