namespace TalnoTo.Modules.QueryHistoric
{
    /// <summary>
    /// The module's identity, its command texts and its settings' labels and help. The first
    /// commit calls this holder (by <c>using static</c>) without declaring it; the texts are
    /// written from their uses in QueryHistoricModule and QueryHistoricSettings.
    /// </summary>
    public static class LocalizationStringsModuleQueryHistoric
    {
        // The module (Id equals module.json's id and QueryHistoricModule.ModuleId).
        public const string M0003L = QueryHistoricModule.ModuleId;
        public const string M0004L = "History";
        public const string M0005L = "The queries run in a project: search, filter, read their SQL and results, run them again.";

        // The sidebar entry.
        public const string M0008L = "ezsql.queryhistoric.open";
        public const string M0009L = "Open the history of the queries run in the project";

        // Commands: id, text, description, shortcut.
        public const string M0010L = "refresh";
        public const string M0011L = "Refresh history";
        public const string M0012L = "Read the history again, with the runs recorded since it was opened";
        public const string M0013L = "F5";
        public const string M0014L = "search";
        public const string M0015L = "Search history";
        public const string M0016L = "Put the cursor in the history's search box";
        public const string M0017L = "Ctrl+F";
        public const string M0018L = "open_in_editor";
        public const string M0019L = "Open in query editor";
        public const string M0020L = "Open the selected run's SQL in a new query window";
        public const string M0021L = "Ctrl+Enter";
        public const string M0022L = "copy_sql";
        public const string M0023L = "Copy SQL";
        public const string M0024L = "Copy the selected run's SQL to the clipboard";
        public const string M0025L = "Ctrl+Shift+C";
        public const string M0026L = "summary";
        public const string M0027L = "Show summary";
        public const string M0028L = "Show the summary of the runs the filter matches";
        public const string M0029L = "Ctrl+Shift+M";
        public const string M0030L = "show_history";
        public const string M0031L = "Go to the history list";
        public const string M0032L = "Put the focus back in the list of runs";
        public const string M0033L = "Ctrl+L";

        // The engines a run records (HistoryRecord.Engine: the dialect id of its connection).
        public const string SqlServer = TalnoTo.Contracts.SqlDialectIdentifiers.SqlServer;
        public const string Oracle = TalnoTo.Contracts.SqlDialectIdentifiers.Oracle;
        public const string PostgreSql = TalnoTo.Contracts.SqlDialectIdentifiers.Postgres;
        public const string MySql = TalnoTo.Contracts.SqlDialectIdentifiers.MySql;
        public const string Sqlite = TalnoTo.Contracts.SqlDialectIdentifiers.Sqlite;

        // The module's icon: a clock face with a backward arrow.
        public const string IconSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 16 16\"><circle cx=\"8.5\" cy=\"8\" r=\"5.5\" fill=\"none\" stroke=\"#3572b0\" stroke-width=\"1.5\"/><path d=\"M8.5 5v3.2l2.2 1.4\" fill=\"none\" stroke=\"#3572b0\" stroke-width=\"1.5\"/><path d=\"M1 6.5l2 2 2-2\" fill=\"none\" stroke=\"#3572b0\" stroke-width=\"1.3\"/></svg>";

        // Settings: help, then labels.
        public const string M0041L = "The date range the list opens with.";
        public const string M0042L = "List the queries the assistant ran, beside your own.";
        public const string M0043L = "Put the list's columns and the panes' sizes back as they were designed.";
        public const string M0044L = "See how much room the history takes, compact it, or delete old runs.";
        public const string M0045L = "The most rows of a saved result that are read to show or export it.";
        public const string M0046L = "Write the column names as the first row of an exported result.";
        public const string M0047L = "Default date range";
        public const string M0048L = "Show the assistant's runs";
        public const string M0049L = "Reset layout";
        public const string M0050L = "Manage history…";
        public const string M0051L = "Saved result rows to read";
        public const string M0052L = "Header row in exports";
    }

    /// <summary>Names shared by the module's declarations (category, settings group), called by
    /// the first commit without a declaration.</summary>
    public static class PublicStartingConstants
    {
        public const string CategoryName132 = "Query";
        public const string SettingsGroupMaintenance = "Maintenance";
    }

    /// <summary>The document's tab texts (QueryHistoricDocument).</summary>
    internal static class L
    {
        public const string HistoryTitle = "History";
        public const string HistoryTooltipProject = "Project: ";
    }
}
