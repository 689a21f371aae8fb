namespace TalnoTo.App.Assistant;

/// <summary>The texts of the assistant's Activity tab. The column labels double as the grid's
/// field names, so they are the names of <see cref="ActivityRow"/>'s properties.</summary>
internal static class AssistantLocalization
{
    public const string ActivityViewName = "activityBrowser";
    public const string ActivityTabText = "ActivityBrowser";
    public const string ActivityTitle = "Activity";

    public const string HideActionsButtonText = "Hide";
    public const string ActivityHideActionsButtonAccessibleName = "Hide the activity";
    public const string ActivityHideDetailsTooltip = "Hide the activity (Esc)";
    public const string ActivityCopyButtonText = "Copy";
    public const string ActivityCopyAccessibleName = "Copy the selected row";
    public const string ActivityCopyToolTip = "Copy the selected row with its details.";
    public const string ActivityCopyAllButtonText = "Copy all";
    public const string ActivityCopyAllAccessibleName = "Copy all rows";
    public const string ActivityCopyAllToolTip = "Copy every row shown, one to a line.";
    public const string ActivityCopyFailedPrefix = "Copying the activity failed: ";
    public const string ActivityLogCategory = "Activity";

    public const string ActivityFindPlaceholder = "Find…";
    public const string ActivityFindBoxAccessibleName = "Find in the activity";
    public const string ActivityFindBoxToolTip = "Shows only the rows that contain every word typed here.";
    public const string ActivitySourceSelectorAccessibleName = "Source";
    public const string ActivitySourceSelectorToolTip = "Shows the activity of one source only.";
    public const string ActivityAllSources = "All sources";
    public const string ActivityEmptyCount = "0 entries";
    public const string ActivityTotalSingular = " entry";
    public const string ActivityTotalPlural = " entries";
    public const string ActivityShownOf = " of ";
    public const string ActivityEmptyLogText = "No assistant activity yet.";

    public const string ActivityListContainerName = "activityList";
    public const string ActivityDetailContainerName = "activityDetails";
    public const string ActivityListToolLogAccessibleName = "Tool calls";

    public const string ActivityWhenLabel = "Time";
    public const string ActivitySourceLabel = "Source";
    public const string ActivityToolLabel = "Tool";
    public const string ActivityKindLabel = "Kind";
    public const string ActivityConnectionLabel = "Connection";
    public const string ActivityOutcomeLabel = "Outcome";
    public const string ActivityApprovalLabel = "Approval";
    public const string ActivityDurationLabel = "Duration";
    public const string ActivityDurationCamel = "DurationMs";
    public const string ActivityDurationDetailLabel = "Duration";
    public const string ActivityMessageLabel = "SQL";
    public const string ActivityMessageHeader = "Sql";
    public const string ActivityProjectLabel = "Project";
    public const string ActivityToolAccessibleName = "Tool, full name";
    public const string ActivitySqlRanAccessibleName = "SQL of the call";
    public const string ActivitySqlRanToolTip = "The statement or the arguments of the call.";

    public const string ActivityTimeDisplayFormat = "yyyy-MM-dd HH:mm:ss";
    public const string ActivityDurationMsFormat = "#,0";
    public const string DurationMsSuffix = " ms";
    public const string ActivityAnalysisKind = "analysis";
    public const string ActivityExportHeader = ActivityRow.ExportHeader;
    public const string DefaultFixedFont = "Consolas";
}
