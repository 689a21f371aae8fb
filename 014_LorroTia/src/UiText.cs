namespace TalnoTo.Providers.PostgreSql
{
    /// <summary>The connection editor's messages.</summary>
    internal static class UiText
    {
        public static string AdminHostRequired { get { return "Enter the host name first."; } }
        public static string AdminUserRequired { get { return "Enter the role name first."; } }
        public static string AdminConnecting { get { return "Connecting to "; } }
        public static string AdminNoUserDatabases { get { return "No user databases found that this role may connect to."; } }
        public static string AdminDatabasesFound { get { return " database(s) found: pick one."; } }
        public static string AdminCouldNotListDatabases { get { return "Could not list the databases: "; } }
        public static string ValidateHostRequired { get { return "Enter the host name."; } }
        public static string ValidateDatabaseRequired { get { return "Pick or type a database."; } }
        public static string ValidateUserRequired { get { return "Enter the role name."; } }
    }
}
