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
        public const string Underscore = "_";
        public const string OpenParen = "(";
        public const string CloseParen = ")";
        public const string OracleOpen = " (";
        public const string Space = " ";
        public const string Indent = "    ";
        public const string Newline = "\n";

        // types
        /// <summary>The type word that takes its fractional seconds before the rest of the name: TIMESTAMP(6) WITH TIME ZONE.</summary>
        public const string Timestamp = "TIMESTAMP";
        public const string Number = "NUMBER";
        public const string NumberAnyPrecision = "NUMBER(*,";
        public const string Char = "CHAR";
        public const string Varchar2 = "VARCHAR2";
        public const string CharSemanticsClose = " CHAR)";

        // option keys and values
        public const string CharacterSemantics = "char_semantics";
        public const string Generation = DesignMapper.Property.IdentityMode;
        public const string GenerationByDefault = "BY DEFAULT";
        public const string IdentityOnNullOption = "identity_on_null";
        public const string DefaultOnNull = "default_on_null";
        public const string DeleteAction = "delete_rule";
        public const string DeleteNoAction = "NO ACTION";
        public const string DeleteCascade = "CASCADE";
        public const string Deferred = "deferred";
        public const string Deferrable = DesignMapper.Property.Deferrable;
        public const string IndexMethod = DesignOptionKeys.IndexMethod;
        public const string IndexMethodBitmap = DesignOptionKeys.IndexMethodBitmap;
        public const string IndexMethodReverse = "REVERSE";

        // column definitions
        public const string DefaultKeyword = " DEFAULT ";
        public const string KeywordDefault = "DEFAULT ";
        public const string OnNull = "ON NULL ";
        public const string Identity = " GENERATED ";
        public const string ByDefault = "BY DEFAULT";
        public const string ByDefaultOnNull = "BY DEFAULT ON NULL";
        public const string Always = "ALWAYS";
        public const string OracleAsIdentity = " AS IDENTITY";
        public const string IdentityStartWith = " (START WITH ";
        public const string IdentityIncrementBy = " INCREMENT BY ";
        public const string OracleGenerated = " GENERATED ALWAYS AS (";
        public const string GeneratedAlwaysAs = "GENERATED ALWAYS AS (";
        public const string CloseVirtual = ") VIRTUAL";
        public const string CloseVirtualModify = ") VIRTUAL)";
        public const string NotNull = " NOT NULL";
        public const string OracleNull = "NULL";
        public const string OracleNot = "NOT NULL";

        // constraints
        public const string ConstraintKeyword = "CONSTRAINT ";
        public const string OraclePrimaryKey = "PRIMARY KEY (";
        public const string UkUnique = "UNIQUE (";
        public const string OracleCheck = "CHECK (";
        public const string ForeignKey = "FOREIGN KEY (";
        public const string OracleReferences = ") REFERENCES ";
        public const string OracleOnDeleteCascade = " ON DELETE CASCADE";
        public const string OracleOnDeleteSetNull = " ON DELETE SET NULL";
        public const string OnDeleteCascade = " ON DELETE CASCADE";
        public const string OnDeleteSetNull = " ON DELETE SET NULL";
        public const string InitiallyDeferred = " INITIALLY DEFERRED";
        public const string InitiallyImmediate = " INITIALLY IMMEDIATE";
        public const string DeferrableKeyword = " DEFERRABLE";

        // indexes
        public const string IndexNamePrefix = "IX_";
        public const string CreateKeyword = "CREATE ";
        public const string Bitmap = "BITMAP ";
        public const string Unique = "UNIQUE ";
        public const string IndexKeyword = "INDEX ";
        public const string OnKeyword = " ON ";
        public const string Desc = " DESC";
        public const string OracleReverse = " REVERSE";

        // statements
        public const string CreateTable = "CREATE TABLE ";
        public const string OracleAlterTable = "ALTER TABLE ";
        public const string OracleAdd = " ADD ";
        public const string OracleAddOpen = " ADD (";
        public const string OracleAddConstraint = " ADD CONSTRAINT ";
        public const string SpacedForeignKey = " FOREIGN KEY (";
        public const string OracleDrop = " DROP CONSTRAINT ";
        public const string OracleDropColumn = " DROP COLUMN ";
        public const string OracleDropIndex = "DROP INDEX ";
        public const string OracleModify = " MODIFY (";
        public const string OracleDropIdentity = " DROP IDENTITY)";
        public const string Generated = "GENERATED ";
        public const string OracleStart = "START WITH ";
        public const string OracleIncrement = "INCREMENT BY ";
        public const string OracleRename = " RENAME COLUMN ";
        public const string OracleRenameConstraint = " RENAME CONSTRAINT ";
        public const string RenameTo = " RENAME TO ";
        public const string OracleAlterIndex = "ALTER INDEX ";
        public const string OracleTo = " TO ";
        public const string OracleComment = "COMMENT ON TABLE ";
        public const string OracleColumnComment = "COMMENT ON COLUMN ";
        public const string IsKeyword = " IS ";

        // the check copy
        public const string CheckTablePrefix = "EZCHK_";
        public const string GuidFormat = "N";

        // notes and messages
        public const string ForeignKeysCheckedHere = "Foreign keys are left out of the check; they are checked here against the tables read.";
        public const string IdentityRefusedPrefix = "Column '";
        public const string IdentityRefusedSuffix = "' cannot become an identity column: Oracle cannot make an existing column an identity column.";
        public const string VirtualExpressionFirstNote = "The virtual column gets its new expression first, so that the column it no longer reads can be dropped.";
        public const string VirtualExpressionInPlaceNote = "The virtual column's expression is changed in place.";
        public const string IdentityContinuesFrom = "The identity continues from ";
        public const string CannotReorderColumns = "Oracle cannot reorder columns; the new order is not applied.";
    }
}
