using System;
using Npgsql;

namespace PostgreSqlSchema
{
    // Walks an exception chain looking for the PostgreSQL server error that says the database does not exist.
    internal static class PostgresErrorChecks
    {
        public static bool ContainsMissingDatabaseError(Exception exception)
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
