using System;

namespace TalnoTo.NavigatorModel.QueryBoxModel
{
    /// <summary>The engine key a query box shows for a dialect id (the pinned help tab tip "keyword · MSSQL").</summary>
    public static class ThemeKeyResolver
    {
        public static string ResolveKey(string dialect)
        {
            switch ((dialect ?? string.Empty).ToLowerInvariant())
            {
                case "sqlite": return "SQLite";
                case "tsql": return "MSSQL";
                case "mariadb": return "MariaDB";
                case "mysql": return "MySQL";
                case "postgresql": return "PostgreSQL";
                case "oracle": return "Oracle";
                default: return string.IsNullOrEmpty(dialect) ? "SQL" : dialect.ToUpperInvariant();
            }
        }
    }
}
