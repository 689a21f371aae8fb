namespace TalnoTo.Modules.QueryHistoric
{
    /// <summary>
    /// The summary panel's texts and grid field names (SummaryPanel). The first commit calls this
    /// holder without declaring it; a FieldName is the property of the row it shows (GroupRow,
    /// SlowRow, RerunRow).
    /// </summary>
    internal static class Texts
    {
        public const string Summarized = "Summary of the runs";
        public const string SemiColSeparator = "  ·  ";
        public const string IntegerFormat = "N0";
        public const string PercentFormat = "0.#";
        public const string PercentSign = " %)";
        public const string SummaryTotalLabel = " runs";
        public const string SummaryTotalLabelSingular = " run";
        public const string SummaryTotalPlaceholder = "– runs";
        public const string SummaryFailedLabelPrefix = " failed (";
        public const string SummaryFailedPlaceholder = "– failed";
        public const string SummaryFontName = "Tahoma";
        public const string SummaryBackButton = "Back to the list";
        public const string SummaryBackButtonToolTip = "Close the summary and go back to the list of runs";
        public const string SummaryShowFailedButton = "Show failed runs";
        public const string SummaryShowFailedToolTip = "List the runs that failed";
        public const string SummaryChartHint = "Runs per day: click a day to list its runs";
        public const string SummaryByConnectionCaption = "By connection";
        public const string SummaryByEnvironmentCaption = "By environment";
        public const string SummaryByRunByCaption = "By who ran them";
        public const string SummarySlowestCaption = "Slowest runs";
        public const string SummaryRerunCaption = "Most run queries";

        public const string NameField = "Name";
        public const string RunsColumn = "Runs";
        public const string FailedColumn = "Failed";
        public const string ConnectionColumn = "Connection";
        public const string EnvironmentColumn = "Environment";
        public const string RunByColumn = "Run by";
        public const string QueryColumn = "Query";
        public const string DurationColumn = "Duration (ms)";
        public const string MsField = "Ms";
        public const string StartColumn = "Started";
        public const string StartField = "Start";
        public const string TotalDurationColumn = "Total (ms)";
        public const string TotalMsField = "TotalMs";
        public const string LastRunColumn = "Last run";
        public const string LastField = "Last";
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
    }

    /// <summary>
    /// The saved-results dialog's texts (SavedResultsDialog). The first commit calls this holder
    /// without declaring it.
    /// </summary>
    internal static class AppText
    {
        public const string MsgTitleSmartSqlPlus = "RenleFen";
        public const string QueryHistoryDateFormat = "yyyy-MM-dd HH:mm";
        public const string SavedResultsFormTitle = "Saved results";
        public const string SavedResultsTitlePrefix = "Saved results – ";
        public const string SavedResultsUnnamed = "(unnamed query)";
        public const string SavedResultsTitleSeparator = " – ";
        public const string SavedResultsIdPlaceholder = "results";
        public const string SavedResultsSetSeparator = ": ";
        public const string SavedResultsStatementPrefix = "Result ";
        public const string SavedResultsStatementRowsOpen = " (";
        public const string SavedResultsStatementRowsClose = ")";
        public const string SavedResultsRowCountFormat = "N0";
        public const string SavedResultsCrLfMarker = "\r\n";
        public const string SavedResultsLfMarker = "\n";
        public const string SavedResultsSpaceMarker = " ";
        public const string SavedResultsEllipsis = "…";
        public const string SavedResultsLoading = "Loading…";
        public const string SavedResultsLoadFailed = "The result could not be read: ";
        public const string SavedResultsTruncatedPrefix = "Showing the first ";
        public const string SavedResultsRowSeparator = " of ";
        public const string SavedResultsTruncatedSuffix = " rows";
        public const string SavedResultsRowSingular = " row";
        public const string SavedResultsRowPlural = " rows";
        public const string SavedResultsDefaultNote = "";
        public const string SavedResultsInitialNote = "";
        public const string SavedResultsWarning = "Saved results may hold sensitive data. Write them to a file?";
        public const string SavedResultsWarningLine = "Saved results may hold sensitive data: mind where you export them.";
        public const string SavedResultsFilterExcel = "Excel workbook (*.xlsx)|*.xlsx";
        public const string SavedResultsFilterCsv = "CSV file (*.csv)|*.csv";
        public const string SavedResultsFilterPipe = "Pipe-separated text (*.txt)|*.txt";
        public const string SavedResultsSaveTitle = "Export the result";
        public const string SavedResultsFolderDescription = "Choose the folder to export the results to";
        public const string SavedResultsDefaultExportBase = "results";
        public const string SavedResultsExportInProgress = "Exporting…";
        public const string SavedResultsExportCancelled = "The export was cancelled.";
        public const string SavedResultsExportFailed = "The export failed.";
        public const string SavedResultsExportFailedMessage = "The export failed: ";
        public const string SavedResultsFilesPrefix = "the folder ";
        public const string SavedResultsFilesSuffix = " files)";
        public const string SavedResultsExportedPrefix = "Exported ";
        public const string SavedResultsSetSingular = " result";
        public const string SavedResultsSetPlural = " results";
        public const string SavedResultsExportDone = "Export done";
        public const string SavedResultsExportSought = "The results were written to ";
        public const string SavedResultsExportSpoted = ". ";
        public const string SavedResultsOpenThatFolder = "Open that folder";
        public const string SavedResultsOpenThatFile = "Open that file";
        public const string SavedResultsOpenNow = " now?";
        public const string SavedResultsMissingFile = "The exported file is not there any more: ";
        public const string SavedResultsOpenFailed = "The export could not be opened: ";
        public const string SavedResultsMenuThisExcel = "This result to Excel…";
        public const string SavedResultsMenuThisCsv = "This result to CSV…";
        public const string SavedResultsMenuThisPipe = "This result to pipe-separated text…";
        public const string SavedResultsMenuAllExcel = "All results to Excel…";
        public const string SavedResultsMenuAllCsv = "All results to CSV files…";
        public const string SavedResultsMenuAllPipe = "All results to pipe-separated files…";
        public const string SavedResultsExportThisText = "Export this result";
        public const string SavedResultsExportThisTip = "Write the result shown to a file";
        public const string SavedResultsExportAllText = "Export all results";
        public const string SavedResultsExportAllTip = "Write every result of the run to files";
        public const string SavedResultsCancelText = "Cancel";
        public const string SavedResultsCloseText = "Close";
    }
}
