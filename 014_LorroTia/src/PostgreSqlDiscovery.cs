using System.Collections.Generic;
using Npgsql;
using TalnoTo.CommonCode;

namespace TalnoTo.Providers.PostgreSql
{
    /// <summary>Discovers user databases on a catalog/maintenance connection (runs on a worker).</summary>
    public static class PostgreSqlDiscovery
    {
        /// <summary>Always connect to the database named "postgres": PostgreSQL's conventional maintenance
        /// database (exists on every native install) so database listing works before any user database is
        /// selected.</summary>
        public const string MaintenanceDatabase = "postgres";

        // used deliberately: Npgsql uses Timeout for connect and CommandTimeout for commands.
        private const int ListingTimeoutSeconds = 8;

        /// <summary>
        /// Skips template databases, databases that refuse connections, the maintenance database
        /// itself and any the current role cannot CONNECT to; sorting by name keeps the list stable
        /// between calls.
        /// </summary>
        public const string ListSql = "SELECT datname FROM pg_database "
            + "WHERE NOT datistemplate AND datallowconn AND datname <> 'postgres' "
            + "AND has_database_privilege(datname, 'CONNECT') ORDER BY datname";

        public static string BuildListingConnectionString(string connectionString)
        {
            // The caller's database is replaced so listing works before one is chosen, and pooling
            // is off so this short-lived connection is closed rather than kept open.
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connectionString)
            {
                Database = MaintenanceDatabase,
                Timeout = ListingTimeoutSeconds,
                CommandTimeout = ListingTimeoutSeconds,
                Pooling = false
            };
            return builder.ConnectionString;
        }

        /// <summary>
        /// Returns an empty list when nothing qualifies; connection and query errors are not
        /// caught.
        /// </summary>
        public static List<string> ListDatabases(string connectionString)
        {
            List<string> databases = new List<string>();
            using (NpgsqlConnection connection = new NpgsqlConnection(BuildListingConnectionString(connectionString)))
            {
                connection.Open();
                using (NpgsqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = ListSql;
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            databases.Add(reader.GetString(0));
                        }
                    }
                }
            }
            return databases;
        }
    }
}
