namespace TalnoTo.Providers.Oracle
{
    /// <summary>The texts OracleProvider puts together for the host: status lines, prefixes and the system-objects query.</summary>
    internal static class DatabaseText
    {
        public const string ConnectionOpen = "connected.";

        public const string CancelledStatus = "Canceled";

        public const string FailedPrefix = "Failed: ";

        public const string MessageRecoveryPrefix = " (";

        public const string MessageRecoverySuffix = ")";

        public const string ServerVersionPrefix = "Oracle ";

        public const string OracleErrorCodePrefix = "ORA-";

        /// <summary>The data dictionary views with their columns, in SystemCatalog's row shape.</summary>
        public const string SystemObjects =
            "SELECT c.OWNER, c.TABLE_NAME, 'V', c.COLUMN_NAME, c.DATA_TYPE, c.COLUMN_ID FROM ALL_TAB_COLUMNS c "
            + "WHERE c.OWNER = 'SYS' AND c.TABLE_NAME IN (SELECT d.TABLE_NAME FROM DICTIONARY d) "
            + "ORDER BY c.TABLE_NAME, c.COLUMN_ID";
    }
}
