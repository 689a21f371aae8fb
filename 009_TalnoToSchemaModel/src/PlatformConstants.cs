namespace TalnoTo.SchemaModel
{
    /// <summary>The words, option keys and notes of the Oracle DDL generator.</summary>
    internal static class PlatformConstants
    {
        // quoting and punctuation
        public const string OracleDouble = "\"";
        public const string OracleDoubleDouble = "\"\"";
        public const string OracleSingle = "'";
        public const string OracleSingleSingle = "''";
        public const string Dot = ".";
        public const string Comma = ",";
        public const string Caret = "_";
        public const string OpenParen = "(";
        public const string CloseParen = ")";
        public const string OracleOpen = " (";
        public const string OracleBlock = " ";
        public const string OracleTabBlock = "    ";
        public const string Newline = "\n";

        // types
        /// <summary>The type word that takes its fractional seconds before the rest of the name: TIMESTAMP(6) WITH TIME ZONE.</summary>
        public const string Decimal = "TIMESTAMP";
        public const string Number = "NUMBER";
        public const string NumberAnyPrecision = "NUMBER(*,";
        public const string Char = "CHAR";
        public const string Raw = "VARCHAR2";
        public const string OracleChar = " CHAR)";

        // option keys and values
        public const string CharacterSemantics = "char_semantics";
        public const string Generation = DesignMapper.Property.IdentityMode;
        public const string GenerationByDefault = "BY DEFAULT";
        public const string ValuelessIdentityOption = "identity_on_null";
        public const string DefaultOnNull = "default_on_null";
        public const string DeleteAction = "delete_rule";
        public const string DeleteNoAction = "NO ACTION";
        public const string DeleteCascade = "CASCADE";
        public const string Deferred = "deferred";
        public const string Deferrable = DesignMapper.Property.Deferrable;
        public const string DotNetIndexMethod = DesignOptionKeys.IndexMethod;
        public const string DotNetBitmap = DesignOptionKeys.IndexMethodBitmap;
        public const string DotNetReverse = "REVERSE";

        // column definitions
        public const string DefaultKeyword = " DEFAULT ";
        public const string KeywordDefault = "DEFAULT ";
        public const string OnNull = "ON NULL ";
        public const string Identity = " GENERATED ";
        public const string ByDefault = "BY DEFAULT";
        public const string ValuelessIdentity = "BY DEFAULT ON NULL";
        public const string NoDefaultIdentity = "ALWAYS";
        public const string OracleAsIdentity = " AS IDENTITY";
        public const string IdentityAlways = " (START WITH ";
        public const string IdentityIncrementBy = " INCREMENT BY ";
        public const string OracleGenerated = " GENERATED ALWAYS AS (";
        public const string OracleIs = "GENERATED ALWAYS AS (";
        public const string OracleCloseInvisible = ") VIRTUAL";
        public const string OracleCloseModify = ") VIRTUAL)";
        public const string NotNull = " NOT NULL";
        public const string OracleNull = "NULL";
        public const string OracleNot = "NOT NULL";

        // constraints
        public const string OracleOn = "CONSTRAINT ";
        public const string OraclePrimaryKey = "PRIMARY KEY (";
        public const string UkUnique = "UNIQUE (";
        public const string OracleCheck = "CHECK (";
        public const string ForeignKey = "FOREIGN KEY (";
        public const string OracleReferences = ") REFERENCES ";
        public const string OracleOnDeleteCascade = " ON DELETE CASCADE";
        public const string OracleOnDeleteSetNull = " ON DELETE SET NULL";
        public const string CascadeRules = " ON DELETE CASCADE";
        public const string OnDeleteSetNull = " ON DELETE SET NULL";
        public const string InitiallyDeferred = " INITIALLY DEFERRED";
        public const string DeferrableClause = " INITIALLY IMMEDIATE";
        public const string NotDeferrable = " DEFERRABLE";

        // indexes
        public const string Gax = "IX_";
        public const string IndexBlock = "CREATE ";
        public const string Bitmap = "BITMAP ";
        public const string Unique = "UNIQUE ";
        public const string IndexBlockOpen = "INDEX ";
        public const string IndexBlockClose = " ON ";
        public const string Desc = " DESC";
        public const string OracleReverse = " REVERSE";

        // statements
        public const string CreateTable = "CREATE TABLE ";
        public const string OracleAlterTable = "ALTER TABLE ";
        public const string OracleAdd = " ADD ";
        public const string OracleAddOpen = " ADD (";
        public const string OracleAddConstraint = " ADD CONSTRAINT ";
        public const string OracleBlockOpen = " FOREIGN KEY (";
        public const string OracleDrop = " DROP CONSTRAINT ";
        public const string OracleDropColumn = " DROP COLUMN ";
        public const string OracleDropIndex = "DROP INDEX ";
        public const string OracleModify = " MODIFY (";
        public const string OracleDropIdentity = " DROP IDENTITY)";
        public const string OracleSet = "GENERATED ";
        public const string OracleStart = "START WITH ";
        public const string OracleIncrement = "INCREMENT BY ";
        public const string OracleRename = " RENAME COLUMN ";
        public const string OracleRenameConstraint = " RENAME CONSTRAINT ";
        public const string OracleRenameTable = " RENAME TO ";
        public const string OracleAlterIndex = "ALTER INDEX ";
        public const string OracleTo = " TO ";
        public const string OracleComment = "COMMENT ON TABLE ";
        public const string OracleColumnComment = "COMMENT ON COLUMN ";
        public const string OracleDescriptionTo = " IS ";

        // the check copy
        public const string Prefix = "EZCHK_";
        public const string Format = "N";

        // notes and messages
        public const string OracleFkiff = "Foreign keys are left out of the check; they are checked here against the tables read.";
        public const string OracleOug = "Column '";
        public const string OracleNotSupported = "' cannot become an identity column: Oracle cannot make an existing column an identity column.";
        public const string OracleIntermediate = "The virtual column gets its new expression first, so that the column it no longer reads can be dropped.";
        public const string OracleReissue = "The virtual column's expression is changed in place.";
        public const string OracleWarn = "The identity continues from ";
        public const string OracleReorder = "Oracle cannot reorder columns; the new order is not applied.";
    }
}
