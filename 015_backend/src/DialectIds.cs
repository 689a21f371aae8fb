using TalnoTo.Contracts;

namespace TalnoTo.Analysis
{
    /// <summary>
    /// The dialect ids of the analysis: the lower-case ids of Contracts <see cref="SqlDialectIdentifiers"/>,
    /// which the editor's keyword sets and lexical rules use too, plus the generic (standard SQL) id.
    /// </summary>
    public static class DialectIds
    {
        public const string SqlServer = SqlDialectIdentifiers.SqlServer;
        public const string Oracle = SqlDialectIdentifiers.Oracle;
        public const string PostgreSql = SqlDialectIdentifiers.Postgres;
        public const string MySql = SqlDialectIdentifiers.MySql;
        public const string MariaDb = SqlDialectIdentifiers.MariaDb;
        public const string SQLite = SqlDialectIdentifiers.Sqlite;

        /// <summary>No particular engine: the editor's standard keyword set.</summary>
        public const string Generic = "ansi";
    }
}
