namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// The provider-neutral property keys a provider writes on the objects it reads (DbTable,
    /// DbColumn, DbIndex, DbConstraint .Properties) and DesignMapper reads back. A key that starts
    /// with <see cref="ProviderPrefix"/> is an engine option of the provider's own: the mapper copies
    /// it into the design's options without the prefix.
    /// </summary>
    internal static class ColumnPropertyKeys
    {
        public const string Description = DesignMapper.Property.Description;
        public const string DefaultConstraintName = DesignMapper.Property.DefaultConstraintName;
        public const string ComputedExpression = DesignMapper.Property.ComputedExpression;
        public const string ComputedStored = DesignMapper.Property.ComputedStored;
        public const string IdentitySeed = DesignMapper.Property.IdentitySeed;
        public const string IdentityIncrement = DesignMapper.Property.IdentityIncrement;
        public const string IdentityMode = DesignMapper.Property.IdentityMode;
        public const string IdentitySequence = DesignMapper.Property.IdentitySequence;

        /// <summary>"true" on a column that is the table's row id under another name (SQLite's
        /// INTEGER PRIMARY KEY): the column numbers itself like an identity column.</summary>
        public const string RowidAlias = DesignMapper.Property.RowidAlias;

        public const string Collation = DesignMapper.Property.Collation;
        public const string GeneratedColumnKind = "generated";
        public const string OperatorClass = "operator_class";
        public const string IndexMethod = DesignMapper.Property.IndexMethod;
        public const string IndexFillFactor = DesignMapper.Property.IndexFillFactor;

        /// <summary>An index's key prefix lengths, "column=length" joined by commas (MySQL).</summary>
        public const string IndexPrefixes = "index_prefixes";

        /// <summary>An index's descending key columns, joined by commas.</summary>
        public const string DescendingColumns = DesignMapper.Property.DescendingColumns;

        /// <summary>Seven characters: the prefix of a provider's own engine options.</summary>
        public const string ProviderPrefix = "option.";
    }

    internal static class PropertyKeyText
    {
        /// <summary>The key as it is written.</summary>
        public static string AsIs(this string key)
        {
            return key;
        }
    }

    /// <summary>The option keys the design carries and the generators and checks read.</summary>
    internal static class DesignOptionKeys
    {
        /// <summary>Set on a computed column whose expression the database did not give out.</summary>
        public const string ComputedExpressionOptional = "computed_expression_optional";

        /// <summary>A generated column whose value is stored (STORED, PERSISTED) rather than computed when read.</summary>
        public const string Persisted = DesignMapper.Property.ComputedStored;

        /// <summary>The quoted value list of an ENUM or SET column: 'a','b'.</summary>
        public const string Values = TypeRendering.ValueListOption;

        public const string IndexMethod = DesignMapper.Property.IndexMethod;
        public const string IndexMethodBitmap = "BITMAP";
    }

    internal static class TypeRendering
    {
        public const string ValueListOption = "list_members";
    }

    /// <summary>Separators and fixed words of the design mapping.</summary>
    internal static class StringCons
    {
        /// <summary>Joins the column ids of a key when key column sets are compared.</summary>
        public static string MGRRPU() { return "|"; }

        /// <summary>The kind of a trigger kept as SQL text.</summary>
        public static string MGRRPV() { return "trigger"; }

        /// <summary>Joins the descending columns of an index, as the providers write them.</summary>
        public static string MGRRPW() { return ","; }

        /// <summary>The length word of VARCHAR(MAX) and its kind.</summary>
        public static string MGRRPY() { return "MAX"; }

        public static string OTNK() { return "true"; }
    }

    /// <summary>The option keys and values ItemOptionsText summarises.</summary>
    internal static class CatalogKeys
    {
        public const string Type = "catalog_type";
        public const string BothClustered = "clustered";
        public const string TypeAscending = "asc";
        public const string TypeDescending = "desc";
        public const string TypeAscendingND = "asc_nulls_distinct";
        public const string TypeDescendingND = "desc_nulls_distinct";
        public const string Required = "required";
        public const string RequiredRequired = "required";
        public const string DefaultVal = "default";
        public const string Ident = "identity";
        public const string IdentNone = "none";
        public const string IdentService = "service";
        public const string Encryption = "encrypted";
        public const string CompressionSave = "compressed";
        public const string CompressionRetrieve = "decompressed";
    }

    internal static class ConnectionTypeNames
    {
        public const string MySql = "MySQL";
        public const string MariaDb = "MariaDB";
    }
}
