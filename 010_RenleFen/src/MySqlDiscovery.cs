using System.Collections.Generic;
using MySqlConnector;

namespace TalnoTo.Providers.MySql
{
    /// <summary>
    /// MySQL dropdown discovery. Server "databases" are schemas, listed from
    /// information_schema.SCHEMATA. System schemas are hidden from the list.
    ///
    /// Listing opens ONE connection with empty Database and short timeouts.
    /// </summary>
    public static class MySqlDiscovery
    {
        /// <summary>Operation timeouts on the listing connection.</summary>
        private const int ListingTimeoutSeconds = 8;

        /// <summary>Lists the non-system schemas by name.</summary>
        public const string ListSql = "SELECT SCHEMA_NAME FROM information_schema.SCHEMATA"
            + " WHERE SCHEMA_NAME NOT IN ('information_schema', 'mysql', 'performance_schema', 'sys')"
            + " ORDER BY SCHEMA_NAME";

        /// <summary>The listing connection string: empty Database plus
        /// 8-second connect/command timeouts and no pooling.</summary>
        public static string BuildListingConnectionString(string connectionString)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(connectionString);
            // Clearing Database means the connection selects no schema, so listing does not depend
            // on any particular schema existing or being accessible.
            builder.Database = string.Empty;
            // Connect and command both get the limit, so an unreachable or slow server fails
            // within about 8 seconds.
            builder.ConnectionTimeout = ListingTimeoutSeconds;
            builder.DefaultCommandTimeout = ListingTimeoutSeconds;
            // Without pooling, disposing closes this one-off connection instead of leaving it idle
            // in a pool keyed by the modified string.
            builder.Pooling = false;
            return builder.ConnectionString;
        }

        /// <summary>Returns the non-system schema names.</summary>
        public static List<string> ListDatabases(string connectionString)
        {
            List<string> list = new List<string>();
            using (MySqlConnection connection = new MySqlConnection(BuildListingConnectionString(connectionString)))
            {
                connection.Open();
                using (MySqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = ListSql;
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(reader.GetString(0));
                        }
                    }
                }
            }
            // Ordered by name; empty when only system schemas exist.
            return list;
        }
    }
}
