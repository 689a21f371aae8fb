/*
 * Holds a fixed catalog of native column types for each supported database engine and turns a
 * column's stored type text back into full type syntax. The catalogs are built once, when the
 * class is first used, into a dictionary keyed by engine. For hands out an engine's list, and Find
 * matches a name against that list after BareName strips any parameters. Format then uses the
 * matched entry's parameter kind to choose which of the column's Length, Precision, Scale or
 * value-list option to append. MySQL and MariaDB are filled from the same builder, each with its
 * own list instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// The curated native type catalogs, one per engine, together with the lookup/format API.
    /// </summary>
    public static class EngineTypes
    {
        /// <summary>
        /// Filled once by Build during type initialization, and nothing in this class changes it
        /// afterwards; an engine absent from the map makes For throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ConnectionType, List<NativeTypeInfo>> Catalogs = Build();

        /// <summary>The native types offered for an engine, in display order.</summary>
        public static IReadOnlyList<NativeTypeInfo> For(ConnectionType engine) => Catalogs[engine];

        /// <summary>
        /// Finds a native type by name, ignoring case and any "(...)" suffix -- so a stored
        /// "VARCHAR(50)" still resolves to the VARCHAR entry. Returns <c>null</c> when unknown.
        /// </summary>
        public static NativeTypeInfo Find(ConnectionType engine, string name)
        {
            // Null, empty or whitespace-only names resolve to no entry rather than matching
            // anything.
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            // Only the text before the first '(' is kept, trimmed, so a multi-word name such as
            // 'TIMESTAMP WITH TIME ZONE' matches only when any parameter text follows the whole
            // name.
            var bare = BareName(name);
            // Returns the first entry whose name equals the bare text, ignoring case; an engine
            // with no catalog throws from For here instead of yielding null.
            return For(engine).FirstOrDefault(t => t.Name.Equals(bare, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The type name without any trailing "(...)" parameter text.</summary>
        public static string BareName(string name)
        {
            // Null is handed back unchanged instead of throwing.
            if (name == null)
            {
                return null;
            }

            // 'VARCHAR (50)' becomes 'VARCHAR' after trimming and 'NVARCHAR(MAX)' becomes
            // 'NVARCHAR'; a name with no '(' is only trimmed.
            int paren = name.IndexOf('(');
            return (paren >= 0 ? name.Substring(0, paren) : name).Trim();
        }

        /// <summary>
        /// Renders the full text of a column's type from its recorded parameters, e.g.
        /// "VARCHAR(50)", "DATETIME2(7)", or "ENUM('Pending','Done')". A type that takes no
        /// parameters -- or has none recorded -- renders as its bare name.
        /// </summary>
        public static string Format(ConnectionType engine, ColumnDesign column)
        {
            // Parameters already present in the stored text are discarded and rebuilt from the
            // column's Length, Precision, Scale and options, so a stored 'VARCHAR(50)' with Length
            // 100 renders as 'VARCHAR(100)'.
            var type = Find(engine, column.TypeName);
            // The stored spelling is kept rather than the catalog's, so 'varchar(20)' renders in
            // lower case; an unknown type keeps its full stored text, parentheses included.
            var name = type != null ? BareName(column.TypeName) : column.TypeName;
            // Without a catalog entry there is no parameter kind to go by, so the text is returned
            // exactly as stored, even when it is null or blank.
            if (type == null)
            {
                return name;
            }

            // The catalog entry decides which column fields matter, and the column's values are
            // not checked here against the entry's Max limits.
            switch (type.Parameters)
            {
                // Only a positive length is written: Length 50 gives 'CHAR(50)', while a missing,
                // zero or negative length gives the bare name.
                case TypeParameters.Length:
                case TypeParameters.LengthOptional:
                    return column.Length.HasValue && column.Length.Value > 0
                        ? name + "(" + column.Length.Value + ")"
                        : name;

                // A negative length marks MAX, so -1 gives 'NVARCHAR(MAX)' and 4000 gives
                // 'NVARCHAR(4000)'. Because only a missing length drops the parentheses, 0 is
                // written as '(0)'.
                case TypeParameters.LengthOrMax:
                    if (!column.Length.HasValue)
                    {
                        return name;
                    }

                    return column.Length.Value < 0
                        ? name + "(MAX)"
                        : name + "(" + column.Length.Value + ")";

                // The option text is inserted verbatim and must already hold the quoted,
                // comma-separated values, so "'Pending','Done'" gives "ENUM('Pending','Done')"; a
                // blank or missing option leaves the bare name.
                case TypeParameters.ValueList:
                    return !string.IsNullOrWhiteSpace(column.Options.Get(TypeRendering.ValueListOption))
                        ? name + "(" + column.Options.Get(TypeRendering.ValueListOption) + ")"
                        : name;

                // Precision is written alone, so FLOAT with Precision 24 gives 'FLOAT(24)'.
                case TypeParameters.PrecisionOptional:
                    return column.Precision.HasValue
                        ? name + "(" + column.Precision.Value + ")"
                        : name;

                case TypeParameters.PrecisionScale:
                    // Without a precision, any recorded scale is ignored, since scale is never
                    // written on its own.
                    if (!column.Precision.HasValue)
                    {
                        return name;
                    }

                    // Precision 10 with Scale 2 gives 'DECIMAL(10,2)', and Precision 10 with no
                    // scale gives 'DECIMAL(10)'.
                    return column.Scale.HasValue
                        ? name + "(" + column.Precision.Value + "," + column.Scale.Value + ")"
                        : name + "(" + column.Precision.Value + ")";

                // The fractional-second digits come from Scale, not Precision. DATETIME2 with
                // Scale 3 gives 'DATETIME2(3)', and an Oracle 'TIMESTAMP WITH TIME ZONE' with
                // Scale 6 gives 'TIMESTAMP WITH TIME ZONE(6)'.
                case TypeParameters.FractionalSeconds:
                    return column.Scale.HasValue
                        ? name + "(" + column.Scale.Value + ")"
                        : name;

                // Parameterless types, with TypeParameters.None being T's default, render bare
                // even when a Length or Precision is recorded on the column.
                default:
                    return name;
            }
        }

        // -- catalog construction ---------------------------------------------------------------

        private static NativeTypeInfo T(
            string name,
            TypeCategory category,
            TypeParameters parameters = TypeParameters.None,
            int maxLength = 0,
            int maxPrecision = 0,
            int maxScale = 0,
            int defaultLength = 0,
            int defaultPrecision = 0,
            int defaultScale = 0,
            bool canBeIdentity = false,
            bool cannotBeKey = false,
            bool deprecated = false,
            string note = null)
        {
            // Builds one catalog entry; each limit and default left unset stays 0 and each flag
            // stays false, so the entries below spell out only what applies to them.
            return new NativeTypeInfo
            {
                Name = name,
                Category = category,
                Parameters = parameters,
                MaxLength = maxLength,
                MaxPrecision = maxPrecision,
                MaxScale = maxScale,
                DefaultLength = defaultLength,
                DefaultPrecision = defaultPrecision,
                DefaultScale = defaultScale,
                CanBeIdentity = canBeIdentity,
                CannotBeKey = cannotBeKey,
                IsDeprecated = deprecated,
                Note = note
            };
        }

        /// <summary>
        /// Creates the full engine-to-catalog map. The list order here is the display order For
        /// returns, and any ConnectionType left out of the map has no catalog at all.
        /// </summary>
        private static Dictionary<ConnectionType, List<NativeTypeInfo>> Build()
        {
            // The SQL Server and SQLite lists are written inline. The other engines come from the
            // builders below, and each call creates a fresh list.
            return new Dictionary<ConnectionType, List<NativeTypeInfo>>
            {
                [ConnectionType.MsSqlServer] = new List<NativeTypeInfo>
                {
                    T("INT", TypeCategory.ExactNumeric, canBeIdentity: true),
                    T("BIGINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                    T("SMALLINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                    T("TINYINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                    T("BIT", TypeCategory.Boolean),
                    T("DECIMAL", TypeCategory.Decimal, TypeParameters.PrecisionScale, maxPrecision: 38, maxScale: 38, defaultPrecision: 18, defaultScale: 0, canBeIdentity: true, note: TypeNotes.NumericAlias),
                    T("NUMERIC", TypeCategory.Decimal, TypeParameters.PrecisionScale, maxPrecision: 38, maxScale: 38, defaultPrecision: 18, defaultScale: 0, canBeIdentity: true, note: TypeNotes.NumericAlias),
                    T("MONEY", TypeCategory.Decimal),
                    T("SMALLMONEY", TypeCategory.Decimal),
                    T("FLOAT", TypeCategory.ApproximateNumeric, TypeParameters.PrecisionOptional, maxPrecision: 53),
                    T("REAL", TypeCategory.ApproximateNumeric),
                    T("DATE", TypeCategory.DateTime),
                    T("TIME", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 7, defaultScale: 7),
                    T("DATETIME", TypeCategory.DateTime),
                    T("DATETIME2", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 7, defaultScale: 7),
                    T("DATETIMEOFFSET", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 7, defaultScale: 7),
                    T("SMALLDATETIME", TypeCategory.DateTime),
                    T("CHAR", TypeCategory.String, TypeParameters.Length, maxLength: 8000, defaultLength: 10),
                    T("VARCHAR", TypeCategory.String, TypeParameters.LengthOrMax, maxLength: 8000, defaultLength: 50),
                    T("TEXT", TypeCategory.String, canBeIdentity: false, cannotBeKey: true, deprecated: true, note: TypeNotes.MssqlTextDeprecated),
                    T("NCHAR", TypeCategory.String, TypeParameters.Length, maxLength: 4000, defaultLength: 10),
                    T("NVARCHAR", TypeCategory.String, TypeParameters.LengthOrMax, maxLength: 4000, defaultLength: 50),
                    T("NTEXT", TypeCategory.String, canBeIdentity: false, cannotBeKey: true, deprecated: true, note: TypeNotes.MssqlNtextDeprecated),
                    T("BINARY", TypeCategory.Binary, TypeParameters.Length, maxLength: 8000, defaultLength: 16),
                    T("VARBINARY", TypeCategory.Binary, TypeParameters.LengthOrMax, maxLength: 8000, defaultLength: 50),
                    T("IMAGE", TypeCategory.Binary, canBeIdentity: false, cannotBeKey: true, deprecated: true, note: TypeNotes.MssqlImageDeprecated),
                    T("UNIQUEIDENTIFIER", TypeCategory.Guid),
                    T("XML", TypeCategory.Document, cannotBeKey: true),
                    T("SQL_VARIANT", TypeCategory.Other, canBeIdentity: false, cannotBeKey: true),
                    T("HIERARCHYID", TypeCategory.Other),
                    T("GEOMETRY", TypeCategory.Other, canBeIdentity: false, cannotBeKey: true),
                    T("GEOGRAPHY", TypeCategory.Other, canBeIdentity: false, cannotBeKey: true),
                    T("ROWVERSION", TypeCategory.Binary, note: TypeNotes.MssqlRowversion),
                    T("TIMESTAMP", TypeCategory.Binary, note: TypeNotes.MssqlTimestamp)
                },

                [ConnectionType.Sqlite] = new List<NativeTypeInfo>
                {
                    T("INTEGER", TypeCategory.ExactNumeric, canBeIdentity: true, note: TypeNotes.SqliteIntegerStorage),
                    T("TEXT", TypeCategory.String, canBeIdentity: false, cannotBeKey: false),
                    T("REAL", TypeCategory.ApproximateNumeric),
                    T("BLOB", TypeCategory.Binary),
                    T("NUMERIC", TypeCategory.Decimal),
                    T("INT", TypeCategory.ExactNumeric),
                    T("TINYINT", TypeCategory.ExactNumeric),
                    T("SMALLINT", TypeCategory.ExactNumeric),
                    T("BIGINT", TypeCategory.ExactNumeric),
                    T("BOOLEAN", TypeCategory.Boolean),
                    T("VARCHAR", TypeCategory.String, TypeParameters.Length, maxLength: int.MaxValue, defaultLength: 50),
                    T("NVARCHAR", TypeCategory.String, TypeParameters.Length, maxLength: int.MaxValue, defaultLength: 50),
                    T("CHAR", TypeCategory.String, TypeParameters.Length, maxLength: int.MaxValue, defaultLength: 10),
                    T("NCHAR", TypeCategory.String, TypeParameters.Length, maxLength: int.MaxValue, defaultLength: 10),
                    T("CLOB", TypeCategory.String),
                    T("FLOAT", TypeCategory.ApproximateNumeric),
                    T("DOUBLE", TypeCategory.ApproximateNumeric),
                    T("DECIMAL", TypeCategory.Decimal, TypeParameters.PrecisionScale, maxPrecision: 1000, maxScale: 1000, defaultPrecision: 18, defaultScale: 2),
                    T("DATE", TypeCategory.DateTime),
                    T("DATETIME", TypeCategory.DateTime),
                    T("TIMESTAMP", TypeCategory.DateTime),
                    T("TIME", TypeCategory.DateTime)
                },

                [ConnectionType.Postgresql] = Pg(),
                [ConnectionType.Mysql] = MySqlFamily(),
                [ConnectionType.MariaDb] = MySqlFamily(),
                [ConnectionType.Oracle] = Oracle()
            };
        }

        /// <summary>
        /// PostgreSQL catalog: VARCHAR, CHAR, BIT and VARBIT take an optional length, and the TIME
        /// and TIMESTAMP variants take fractional-second digits with DefaultScale left at 0.
        /// </summary>
        private static List<NativeTypeInfo> Pg()
        {
            return new List<NativeTypeInfo>
            {
                T("SMALLINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                T("INTEGER", TypeCategory.ExactNumeric, canBeIdentity: true),
                T("BIGINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                T("NUMERIC", TypeCategory.Decimal, TypeParameters.PrecisionScale, maxPrecision: 1000, maxScale: 1000, defaultPrecision: 18, defaultScale: 2),
                T("REAL", TypeCategory.ApproximateNumeric),
                T("DOUBLE PRECISION", TypeCategory.ApproximateNumeric),
                T("MONEY", TypeCategory.Decimal, canBeIdentity: false),
                T("BOOLEAN", TypeCategory.Boolean),
                T("VARCHAR", TypeCategory.String, TypeParameters.LengthOptional, maxLength: 10485760, defaultLength: 50),
                T("CHAR", TypeCategory.String, TypeParameters.LengthOptional, maxLength: 10485760, defaultLength: 10),
                T("TEXT", TypeCategory.String),
                T("BYTEA", TypeCategory.Binary),
                T("DATE", TypeCategory.DateTime),
                T("TIME", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 6),
                T("TIMETZ", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 6),
                T("TIMESTAMP", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 6),
                T("TIMESTAMPTZ", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 6),
                T("INTERVAL", TypeCategory.DateTime),
                T("UUID", TypeCategory.Guid),
                T("JSON", TypeCategory.Document, cannotBeKey: true, note: TypeNotes.PgJson),
                T("JSONB", TypeCategory.Document),
                T("XML", TypeCategory.Document, cannotBeKey: true),
                T("INET", TypeCategory.Other),
                T("CIDR", TypeCategory.Other),
                T("MACADDR", TypeCategory.Other),
                T("BIT", TypeCategory.Other, TypeParameters.LengthOptional, maxLength: 83886080, defaultLength: 8),
                T("VARBIT", TypeCategory.Other, TypeParameters.LengthOptional, maxLength: 83886080)
            };
        }

        /// <summary>
        /// Shared by the MySQL and MariaDB keys. Build calls it once per key, so the two engines
        /// hold separate but identical lists, and editing an entry here changes both.
        /// </summary>
        private static List<NativeTypeInfo> MySqlFamily()
        {
            return new List<NativeTypeInfo>
            {
                T("TINYINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                T("SMALLINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                T("MEDIUMINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                T("INT", TypeCategory.ExactNumeric, canBeIdentity: true),
                T("BIGINT", TypeCategory.ExactNumeric, canBeIdentity: true),
                T("DECIMAL", TypeCategory.Decimal, TypeParameters.PrecisionScale, maxPrecision: 65, maxScale: 30, defaultPrecision: 18, defaultScale: 2),
                T("FLOAT", TypeCategory.ApproximateNumeric, canBeIdentity: true),
                T("DOUBLE", TypeCategory.ApproximateNumeric, canBeIdentity: true),
                T("BIT", TypeCategory.Other, TypeParameters.Length, maxLength: 64, defaultLength: 1),
                T("CHAR", TypeCategory.String, TypeParameters.Length, maxLength: 255, defaultLength: 10),
                T("VARCHAR", TypeCategory.String, TypeParameters.Length, maxLength: 65535, defaultLength: 50),
                T("TINYTEXT", TypeCategory.String, canBeIdentity: false, cannotBeKey: true, note: TypeNotes.MysqlTinyText),
                T("TEXT", TypeCategory.String, canBeIdentity: false, cannotBeKey: true),
                T("MEDIUMTEXT", TypeCategory.String, canBeIdentity: false, cannotBeKey: true),
                T("LONGTEXT", TypeCategory.String, canBeIdentity: false, cannotBeKey: true),
                T("BINARY", TypeCategory.Binary, TypeParameters.Length, maxLength: 255, defaultLength: 16),
                T("VARBINARY", TypeCategory.Binary, TypeParameters.Length, maxLength: 65535, defaultLength: 255),
                T("TINYBLOB", TypeCategory.Binary, canBeIdentity: false, cannotBeKey: true),
                T("BLOB", TypeCategory.Binary, canBeIdentity: false, cannotBeKey: true),
                T("MEDIUMBLOB", TypeCategory.Binary, canBeIdentity: false, cannotBeKey: true),
                T("LONGBLOB", TypeCategory.Binary, canBeIdentity: false, cannotBeKey: true),
                T("DATE", TypeCategory.DateTime),
                T("TIME", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 6),
                T("DATETIME", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 6),
                T("TIMESTAMP", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 6),
                T("YEAR", TypeCategory.DateTime),
                T("JSON", TypeCategory.Document, cannotBeKey: true),
                T("ENUM", TypeCategory.String, TypeParameters.ValueList),
                T("SET", TypeCategory.String, TypeParameters.ValueList)
            };
        }

        /// <summary>
        /// Oracle catalog: NUMBER is its only identity-capable entry, and the three TIMESTAMP
        /// variants default to 6 fractional-second digits with a limit of 9.
        /// </summary>
        private static List<NativeTypeInfo> Oracle()
        {
            return new List<NativeTypeInfo>
            {
                T("NUMBER", TypeCategory.Decimal, TypeParameters.PrecisionScale, maxPrecision: 38, maxScale: 127, defaultPrecision: 18, defaultScale: 0, canBeIdentity: true),
                T("FLOAT", TypeCategory.ApproximateNumeric, TypeParameters.PrecisionOptional, maxPrecision: 126),
                T("BINARY_FLOAT", TypeCategory.ApproximateNumeric),
                T("BINARY_DOUBLE", TypeCategory.ApproximateNumeric),
                T("VARCHAR2", TypeCategory.String, TypeParameters.Length, maxLength: 4000, defaultLength: 50),
                T("NVARCHAR2", TypeCategory.String, TypeParameters.Length, maxLength: 2000, defaultLength: 50),
                T("CHAR", TypeCategory.String, TypeParameters.LengthOptional, maxLength: 2000, defaultLength: 10),
                T("NCHAR", TypeCategory.String, TypeParameters.LengthOptional, maxLength: 1000, defaultLength: 10),
                T("CLOB", TypeCategory.String, cannotBeKey: true),
                T("NCLOB", TypeCategory.String, cannotBeKey: true),
                T("BLOB", TypeCategory.Binary, cannotBeKey: true),
                T("RAW", TypeCategory.Binary, TypeParameters.Length, maxLength: 2000, defaultLength: 16),
                T("DATE", TypeCategory.DateTime),
                T("TIMESTAMP", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 9, defaultScale: 6),
                T("TIMESTAMP WITH TIME ZONE", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 9, defaultScale: 6),
                T("TIMESTAMP WITH LOCAL TIME ZONE", TypeCategory.DateTime, TypeParameters.FractionalSeconds, maxScale: 9, defaultScale: 6),
                T("INTERVAL YEAR TO MONTH", TypeCategory.DateTime),
                T("INTERVAL DAY TO SECOND", TypeCategory.DateTime),
                T("ROWID", TypeCategory.Other),
                T("XMLTYPE", TypeCategory.Document, cannotBeKey: true),
                T("JSON", TypeCategory.Document, cannotBeKey: true, note: TypeNotes.OracleJson),
                T("BOOLEAN", TypeCategory.Boolean, note: TypeNotes.OracleBoolean)
            };
        }
    }
}
