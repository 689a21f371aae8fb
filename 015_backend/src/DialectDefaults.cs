using TalnoTo.Contracts;

namespace TalnoTo.Analysis
{
    /// <summary>Names a dialect gives by default, read by <see cref="SnapshotNameCatalog"/>.</summary>
    public static class DialectDefaults
    {
        /// <summary>Oracle: the schema of the public synonyms, which every session sees.</summary>
        public const string OracleDefaultSchema = "PUBLIC";

        /// <summary>PostgreSQL: the schema an unqualified name resolves to.</summary>
        public const string PostgreSqlDefaultSchema = SqlDialectIdentifiers.PostgresDefaultSchema;

        /// <summary>Standard SQL: the qualifier of the standard's own views, which is never another database.</summary>
        public const string AnsiInformationSchema = "INFORMATION_SCHEMA";

        /// <summary>Standard SQL: the catalog a qualifier names when the snapshot lists none.</summary>
        public const string AnsiExternalFallbackCatalog = "PUBLIC";
    }
}
