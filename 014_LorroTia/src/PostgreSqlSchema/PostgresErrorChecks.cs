using System;
using Npgsql;

namespace PostgreSqlSchema
{
    // Walks an exception chain looking for a PostgreSQL server error with a given SQLSTATE.
    internal static class PostgresErrorChecks
    {
        public static bool ContainsPostgresError(Exception exception)
        {
            for (Exception ex = exception; ex != null; ex = ex.InnerException)
            {
                PostgresException postgresException = ex as PostgresException;
                if (postgresException != null && postgresException.SqlState == PostgresErrorCodes.InvalidCatalogName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
