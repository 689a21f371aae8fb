namespace TalnoTo.SchemaModel
{
    /// <summary>The codes of LocalValidator's findings.</summary>
    internal static class ValidationCodes
    {
        public const string EmptyName = "EMPTY_NAME";
        public const string NameTooLong = "NAME_TOO_LONG";
        public const string NoColumns = "NO_COLUMNS";
        public const string EmptyColumnName = "EMPTY_COLUMN_NAME";
        public const string DuplicateName = "DUPLICATE_NAME";
        public const string DuplicateConstraintName = "DUPLICATE_CONSTRAINT_NAME";
        public const string IdentityUnsupported = "IDENTITY_UNSUPPORTED";
        public const string IdentityRule = "IDENTITY_RULE";
        public const string IdentityConflictsDefault = "IDENTITY_CONFLICTS_DEFAULT";
        public const string MissingExpression = "MISSING_EXPRESSION";
        public const string EmptyExpression = "EMPTY_EXPRESSION";
        public const string ComputedExpressionRule = "COMPUTED_EXPRESSION_RULE";
        public const string DanglingReference = "DANGLING_REFERENCE";
        public const string EmptyColumnList = "EMPTY_COLUMN_LIST";
        public const string ConstraintRule = "CONSTRAINT_RULE";
        public const string KeyColumnRule = "KEY_COLUMN_RULE";
        public const string ForeignKeyRule = "FOREIGN_KEY_RULE";
        public const string ReferentialActionUnsupported = "REFERENTIAL_ACTION_UNSUPPORTED";
        public const string FilteredIndexUnsupported = "FILTERED_INDEX_UNSUPPORTED";
        public const string GeneratedColumnInKey = "GENERATED_COLUMN_IN_KEY";
        public const string IndexOptionUnsupported = "INDEX_OPTION_UNSUPPORTED";
        public const string UnknownType = "UNKNOWN_TYPE";
        public const string TypeParameters = "TYPE_PARAMETERS";
    }

    internal static class ValidationPatterns
    {
        /// <summary>What Oracle refuses in a virtual column: a subquery, a pseudo-column, a sequence,
        /// or a value that changes from call to call.</summary>
        public const string OracleUnsupportedComputedExpression =
            @"(?i)\b(SELECT|SYSDATE|SYSTIMESTAMP|CURRENT_DATE|CURRENT_TIMESTAMP|LOCALTIMESTAMP|ROWNUM|ROWID|LEVEL|USER|UID|NEXTVAL|CURRVAL|DBMS_RANDOM)\b";
    }

    /// <summary>The pieces LocalValidator builds its messages from.</summary>
    internal static class ValidationMessages
    {
        public static string TableNameEmpty() { return "The table has no name."; }
        public static string TableNameTooLongPrefix() { return "The table name is longer than "; }
        public static string CharactersSuffix() { return " characters."; }
        public static string NoColumnsDefined() { return "The table has no columns."; }
        public static string ColumnNameEmpty() { return "A column has no name."; }
        public static string ColumnNamePrefix() { return "Column '"; }
        public static string ColumnNameTooLongInfix() { return "' is longer than "; }
        public static string AlreadyDefinedSuffix() { return "' is defined more than once."; }
        public static string EngineSupportsOneIdentity() { return "This engine allows one identity column per table."; }
        public static string ComputedColumnPrefix() { return "Computed column '"; }
        public static string ComputedExpressionMissingSuffix() { return "' has no expression."; }
        public static string ComputedColumnExpressionPrefix() { return "The expression of computed column '"; }
        public static string OracleComputedExpressionSuffix() { return "' uses a subquery, a pseudo-column, a sequence or a changing value, which Oracle does not allow in a virtual column."; }
        public static string ComputedIdentitySuffix() { return "' cannot also be an identity column."; }
        public static string CannotHaveDefaultSuffix() { return "' cannot have a default value."; }
        public static string ReferencesUnknownColumnInfix() { return "' refers to '"; }
        public static string ReferencesUnknownColumnSuffix() { return "', which is not a column of the table."; }
        public static string ReferenceMissingColumnSuffix() { return " refers to a column that is not in the table."; }
        public static string PrimaryKeyRequiresColumns() { return "The primary key has no columns."; }
        public static string PrimaryKeyLabel() { return "The primary key"; }
        public static string KeyColumnMustBeNotNullPrefix() { return "Primary key column '"; }
        public static string KeyColumnMustBeNotNullSuffix() { return "' must be NOT NULL."; }
        public static string KeyColumnComputedStoreSuffix() { return "' is in the primary key, so it must be PERSISTED."; }
        public static string TypePrefix() { return "Type "; }
        public static string TypeColumnInfix() { return " of column '"; }
        public static string PrimaryKeyTypeKeyConstraintSuffix() { return "' cannot be part of a primary key."; }
        public static string PrimaryKeyRepeatsColumns() { return "The primary key names a column more than once."; }
        public static string UniqueRequiresColumns() { return "A unique constraint has no columns."; }
        public static string UniquePrefix() { return "Unique constraint"; }
        public static string UniqueTypeKeyConstraintSuffix() { return "' cannot be part of a unique constraint."; }
        public static string ForeignKeyPrefix() { return "Foreign key"; }
        public static string ForeignKeyMissingColumnsSuffix() { return " has no columns or no referenced columns."; }
        public static string ForeignKeyColumnCountPrefix() { return " has "; }
        public static string ReferenceCountMiddle() { return " columns but references "; }
        public static string SentenceEnd() { return "."; }
        public static string ForeignKeyMissingReferencedTableSuffix() { return " does not name the table it references."; }
        public static string OracleReferentialActionSuffix() { return " uses an action Oracle does not have: Oracle has ON DELETE CASCADE and ON DELETE SET NULL only, and no ON UPDATE."; }
        public static string IndexPrefix() { return "Index"; }
        public static string FilteredIndexNotSupportedSuffix() { return " has a filter, which Oracle does not support."; }
        public static string VirtualGeneratedColumnPrefix() { return "Virtual generated column '"; }
        public static string PrimaryKeyVirtualColumnSuffix() { return "' cannot be part of the primary key on PostgreSQL."; }
        public static string UniqueVirtualColumnSuffix() { return "' cannot be part of a unique constraint on PostgreSQL."; }
        public static string ForeignKeyVirtualColumnSuffix() { return "' cannot be part of a foreign key on PostgreSQL."; }
        public static string IndexVirtualColumnSuffix() { return "' cannot be indexed on PostgreSQL."; }
        public static string SetDefaultNotSupportedSuffix() { return " uses SET DEFAULT, which InnoDB does not support."; }
        public static string CheckPrefix() { return "Check constraint"; }
        public static string CheckExpressionEmptySuffix() { return " has no expression."; }
        public static string IndexRequiresColumnsSuffix() { return " has no columns."; }
        public static string CoveringIndexPrefix() { return "The included columns of index"; }
        public static string IncludeColumnsIndexPrefix() { return "Index"; }
        public static string UnsupportedIncludeColumnsSuffix() { return " has included columns, which only SQL Server and PostgreSQL have; they are left out."; }
        public static string TypeIndexConstraintSuffix() { return "' cannot be part of an index"; }
        public static string TypeIndexConstraintIndexedTextHint() { return " without a prefix length"; }
        public static string IndexKeyPrefixPrefix() { return "Index"; }
        public static string IndexKeyPrefixSuffix() { return " has a key prefix length, which only MySQL and MariaDB have; it is left out."; }
        public static string ConstraintNamePrefix() { return "Name '"; }
        public static string ConstraintNameAlreadyDefinedSuffix() { return "' is used by more than one key, check or index."; }
        public static string ColumnTypeMissingPrefix() { return "Column '"; }
        public static string ColumnTypeMissingSuffix() { return "' has no type."; }
        public static string NativeTypeUnknownPrefix() { return "Type "; }
        public static string NativeTypeUnknownMiddle() { return " of column '"; }
        public static string NativeTypeUnknownSuffix() { return "' is not one this designer knows; it is used as written."; }
        public static string LengthRequiredSuffix() { return "' needs a length."; }
        public static string ColumnKeyPrefix() { return "Column '"; }
        public static string ColumnLengthTooLongMiddle() { return "' is longer than the "; }
        public static string ColumnLengthTooLongMiddle2() { return " allowed for "; }
        public static string ColumnLengthTooLongMiddle3() { return " allowed; use MAX for more."; }
        public static string ValueListRequiredSuffix() { return "' needs its list of values."; }
        public static string ColumnLengthPositiveMiddle() { return "' needs a length of at least 1 for "; }
        public static string ColumnLengthPositiveSuffix() { return "."; }
        public static string ColumnMaxOrSizeRequiredMiddle() { return "' needs a length from 1 to "; }
        public static string ColumnMaxOrSizeRequiredMiddle2() { return ", or MAX."; }
        public static string ColumnMustBePrecisionPrefix() { return "Column '"; }
        public static string ColumnMustBePrecisionMiddle() { return "' needs a precision from 1 to "; }
        public static string ColumnMustBeScalePrefix() { return "Column '"; }
        public static string ColumnMustBeScaleSuffix() { return "' needs a scale from -84 to 127."; }
        public static string NumberScaleRangePrefix() { return "' needs a scale from 0 to "; }
        public static string NumberScaleRangeSuffix() { return ", its precision."; }
        public static string PrecisionRequiredSuffix() { return "' needs a precision."; }
        public static string ColumnFractionalSecondsPrefix() { return "Column '"; }
        public static string ColumnFractionalSecondsMiddle() { return "' takes a fractional-second precision from 0 to "; }
        public static string IdentityNotSupportedSuffix() { return "' cannot be an identity column."; }
        public static string IdentityScaleNotSupportedPrefix() { return "An identity column of type "; }
        public static string IdentityScaleNotSupportedSuffix() { return " must have a scale of 0."; }
        public static string IdentityColumnMustBeNotNullPrefix() { return "Identity column '"; }
        public static string OnlyIncrementByOneSupportedPrefix() { return "The increment must be 1: "; }
        public static string OnlyIncrementByOneSupportedSuffix() { return " counts AUTO_INCREMENT values up by 1."; }
        public static string IdentityAutoKeyMySqlSuffix() { return "An AUTO_INCREMENT column must be the first column of the primary key, of a unique constraint or of an index."; }
        public static string IdentityIncrementPrefix() { return "The identity increment of column '"; }
        public static string CannotBeZeroSuffix() { return "' cannot be 0."; }
        public static string IdentitySqliteKeyRequirement() { return "On SQLite an identity column must be the whole primary key (INTEGER PRIMARY KEY)."; }
        public static string IntegerType() { return "INTEGER"; }
        public static string IdentitySqliteType() { return "On SQLite an identity column must be of type INTEGER."; }
        public static string QuotedNamePrefix() { return " '"; }
        public static string QuotedNameSuffix() { return "'"; }
    }

    /// <summary>Short notes shown with a native type.</summary>
    internal static class TypeNotes
    {
        public const string NumericAlias = "NUMERIC and DECIMAL are the same type.";
        public const string MssqlTextDeprecated = "Deprecated: use VARCHAR(MAX).";
        public const string MssqlNtextDeprecated = "Deprecated: use NVARCHAR(MAX).";
        public const string MssqlImageDeprecated = "Deprecated: use VARBINARY(MAX).";
        public const string MssqlRowversion = "Set by the server on every change of the row; one per table.";
        public const string MssqlTimestamp = "The old name of ROWVERSION, not a date and time.";
        public const string SqliteIntegerStorage = "An INTEGER PRIMARY KEY column is the table's row id.";
        public const string PgJson = "Keeps the text as written; JSONB can be indexed and compared.";
        public const string MysqlTinyText = "Up to 255 bytes.";
        public const string OracleJson = "Oracle 21c and later.";
        public const string OracleBoolean = "Oracle 23ai and later.";
    }
}
