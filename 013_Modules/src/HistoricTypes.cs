namespace TalnoTo.Modules.QueryHistoric
{
    // Types the first commit's history files use without declaring; members as they are called.

    /// <summary>The date-range presets of the history filter and of the default-range setting.</summary>
    public enum DateRange
    {
        Today,
        Last7Days,
        Last30Days,
        Custom,
        AllTime
    }

    /// <summary>The file kinds a saved result set is exported to.</summary>
    public enum SavedExportFormat
    {
        Excel,
        Csv,
        Pipe
    }

    /// <summary>What the history list shows: the list itself, or the panel over it.</summary>
    public enum HistoryViewState
    {
        Loading,
        Ready,
        Empty,
        NoMatch,
        Failed
    }
}
