using TalnoTo.Models;
using Strings;

namespace TalnoTo.Providers.SqlServer
{
    /// <summary>
    /// Mapeo de tipos de SQL Server a las categorías neutrales del contracts. La
    /// longitud devuelta es EN CARACTERES (en vez de bytes). Para tipos de 2 bytes
    /// por carácter (nchar/nvarchar) dividimos la longitud en bytes de SQL Server
    /// entre 2; para char/varchar/binary/varbinary se devuelve tal cual.
    /// </summary>
    public static class SqlServerTypeMapper
    {
        public static TypeCategory Category(string systemTypeName)
        {
            string s = (systemTypeName ?? "").ToLowerInvariant();
            switch (s)
            {
                case "char": case "varchar": case "nchar": case "nvarchar":
                case "ntext": case "text": case "sysname":
                    return TypeCategory.Text;
                case "int": case "bigint": case "smallint": case "tinyint":
                    return TypeCategory.Integer;
                case "decimal": case "numeric": case "money": case "smallmoney":
                    return TypeCategory.Numeric;
                case "float": case "real":
                    return TypeCategory.Floating;
                case "bit":
                    return TypeCategory.Boolean;
                case "datetime": case "smalldatetime": case "date":
                case "datetime2": case "time": case "datetimeoffset":
                    return TypeCategory.DateTime;
                case "uniqueidentifier":
                    return TypeCategory.Uuid;
                case "binary": case "varbinary": case "image":
                    return TypeCategory.Binary;
                // These names come from StringTable, not literals; they are compared against the
                // lowercased name, so only a lowercase table value can match.
                case var _ when s == StringTable.CachedString459():
                case var _ when s == StringTable.CachedString465():
                    return TypeCategory.Binary;
                case "xml":
                    return TypeCategory.Xml;
                default:
                    return TypeCategory.Other;
            }
        }

        /// <summary>
        /// Convierte la longitud reportada por SQL Server (en BYTES) en la longitud
        /// EN CARACTERES.
        /// </summary>
        public static int? Length(string systemTypeName, int maxLengthBytes)
        {
            var s = (systemTypeName ?? "").ToLowerInvariant();
            switch (s)
            {
                case "nchar":
                case "nvarchar":
                    // A negative byte count means MAX and is kept as -1 so Native prints MAX;
                    // otherwise 2 bytes per character, e.g. 200 bytes -> 100, and an odd count
                    // rounds down.
                    return maxLengthBytes < 0 ? -1 : maxLengthBytes / 2;
                case "char":
                case "varchar":
                case "binary":
                case "varbinary":
                    return maxLengthBytes;
                default:
                    // Types without a declared length, including text and ntext, get null.
                    return null;
            }
        }

        /// <summary>
        /// Translate SQL Server metadata into the native SQL Server type syntax.
        /// </summary>
        public static string Native(string typeName, int maxLengthBytes,
                                    int precision, int scale)
        {
            var s = (typeName ?? "").ToLowerInvariant();
            var len = Length(s, maxLengthBytes);

            switch (s)
            {
                case "char": case "nchar": case "varchar": case "nvarchar": case "binary": case "varbinary":
                    // The original casing of typeName is kept, e.g. "NVarChar" with 200 bytes
                    // gives "NVarChar(100)".
                    return string.Concat(
                        typeName, "(",
                        len == -1 ? "MAX" : len.ToString(),
                        ")");
                case "decimal": case "numeric":
                    return string.Concat(
                        typeName, "(", precision.ToString(), ",",
                        scale.ToString(), ")");
                case "time": case "datetime2": case "datetimeoffset":
                    // For these types the scale is the fractional-seconds precision, e.g.
                    // datetime2 with scale 7 gives "datetime2(7)".
                    return string.Concat(typeName, "(", scale.ToString(), ")");
                default:
                    // Returned unchanged, so a null name stays null.
                    return typeName;
            }
        }
    }
}
