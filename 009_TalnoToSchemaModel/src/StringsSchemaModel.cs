namespace TalnoTo.SchemaModel
{
    /// <summary>The texts of EngineFeatures: engine names, headings and the reasons a feature is missing.</summary>
    internal static class StringsSchemaModel
    {
        public const string EngineFeatures_1 = "SQL Server";
        public const string EngineFeatures_2 = "SQLite";
        public const string EngineFeatures_3 = "MySQL";
        public const string EngineFeatures_4 = "MariaDB";
        public const string EngineFeatures_5 = "PostgreSQL";
        public const string EngineFeatures_6 = "Identity (seed, increment)";
        public const string EngineFeatures_7 = "Identity (start value)";
        public const string EngineFeatures_8 = "Oracle";
        public const string EngineFeatures_9 = "SQLite indexes have no included columns.";
        public const string EngineFeatures_10 = "SQLite does not check foreign keys when a table is created; they are checked here against the tables read.";
        public const string EngineFeatures_11 = "PostgreSQL cannot move a column: columns keep the order they were added in.";
        public const string EngineFeatures_12 = "Included columns need PostgreSQL 11 or later; this server is ";
        public const string EngineFeatures_13 = ".";
        public const string EngineFeatures_14 = "Generated columns need PostgreSQL 12 or later; this server is ";
        public const string EngineFeatures_15 = "Before PostgreSQL 18 every generated column is stored.";
        public const string EngineFeatures_16 = "PostgreSQL foreign keys are checked here against the tables read.";
        public const string EngineFeatures_17 = " indexes have no included columns.";
        public const string EngineFeatures_18 = "Renaming a column needs ";
        public const string EngineFeatures_19 = "MariaDB 10.5.2";
        public const string EngineFeatures_20 = "MySQL 8.0";
        public const string EngineFeatures_21 = " or later; this server is ";
        public const string EngineFeatures_22 = "CHECK constraints are enforced from ";
        public const string EngineFeatures_23 = "MariaDB 10.2.1";
        public const string EngineFeatures_24 = "MySQL 8.0.16";
        public const string EngineFeatures_25 = " on; this server is ";
        public const string EngineFeatures_26 = "Descending index keys are kept from ";
        public const string EngineFeatures_27 = "MariaDB 10.8";
        public const string EngineFeatures_28 = "Generated columns need ";
        public const string EngineFeatures_29 = "MariaDB 10.2.5";
        public const string EngineFeatures_30 = "MySQL 5.7.6";
        public const string EngineFeatures_31 = " commits each DDL statement at once, so a dry run cannot be rolled back.";
        public const string EngineFeatures_32 = "Each DDL statement is committed on its own: a failure part-way leaves the statements before it applied.";
        public const string EngineFeatures_33 = "Foreign keys are checked here against the tables read: ";
        public const string EngineFeatures_34 = " cannot check them on a temporary table.";
        public const string EngineFeatures_35 = "Oracle cannot move a column: columns keep the order they were added in.";
        public const string EngineFeatures_36 = "Oracle cannot make an existing column an identity column.";
        public const string EngineFeatures_37 = "Virtual columns need Oracle 11.1 or later; this server is ";
        public const string EngineFeatures_38 = "Oracle computes a virtual column when it is read; it is not stored.";
        public const string EngineFeatures_39 = "Oracle indexes have no included columns.";
        public const string EngineFeatures_40 = "Oracle folds unquoted names to upper case.";
        public const string EngineFeatures_41 = "Oracle commits each DDL statement at once, so a dry run cannot be rolled back.";
        public const string EngineFeatures_42 = "Oracle foreign keys are checked here against the tables read.";
    }
}
