namespace TalnoTo.Providers.PostgreSql
{
    /// <summary>The connection-string keys the editor writes, as Npgsql reads them.</summary>
    internal static class ConnKey
    {
        public static string Host { get { return "Host"; } }
        public static string Port { get { return "Port"; } }
        public static string Database { get { return "Database"; } }
        public static string User { get { return "Username"; } }
        public static string Password { get { return "Password"; } }
        public static string ReadOnly { get { return "Target Session Attributes"; } }
    }

    /// <summary>Other names for the same keys, accepted when a connection string is loaded.</summary>
    internal static class ConnKeyAlias
    {
        public static string Server { get { return "Server"; } }
        public static string Initial { get { return "Initial Catalog"; } }
        public static string UserId { get { return "UserId"; } }
        public static string UserIdSpaced { get { return "User Id"; } }
        public static string Uid { get { return "Uid"; } }
        public static string Username { get { return "User"; } }
        public static string UserNameSpaced { get { return "User Name"; } }
        public static string Pwd { get { return "Pwd"; } }
        public static string Pass { get { return "Pass"; } }
        public static string ApplicationIntent { get { return "ApplicationIntent"; } }
    }
}
