/*
 * Classifies MySQL columns into type categories and reports their maximum length, by comparing
 * lowercased type names against strings from StringTable. Category mostly decides by the data type
 * alone; for two data types it also inspects the full column type. Length is independent of
 * Category and only passes the length through for four data types.
 */
using System;
using TalnoTo.Models;
using Localization;

namespace TalnoTo.Providers.MySql
{
    /// <summary>Pure MySQL type category + length mapper (outside DevExpress boundary).</summary>
    public static class MySqlTypeMapper
    {
        /// <summary>
        /// Maps a MySQL <c>information_schema.columns.DATA_TYPE</c> string (case-insensitive) to a
        /// <see cref="TypeCategory"/>. Unknown types map to <see cref="TypeCategory.Unknown"/>.
        /// </summary>
        public static TypeCategory Category(string dataType, string columnType)
        {
            // A null data type or column type becomes an empty string, and both are lowercased, so
            // the comparisons ignore case and never throw on null input.
            var d = (dataType ?? string.Empty).ToLowerInvariant();
            var t = (columnType ?? string.Empty).ToLowerInvariant();

            // For this data type, the full column type decides: a column type starting with the
            // Text518 string is Boolean, and any other is IntegerNumber.
            if (d == StringTable.Text440())
                return t.StartsWith(StringTable.Text518()) ? TypeCategory.Boolean : TypeCategory.IntegerNumber;

            if (d == StringTable.Text478() || d == StringTable.Text514() || d == StringTable.Text469()
                || d == StringTable.Text475() || d == StringTable.Text401() || d == StringTable.Text487())
                return TypeCategory.IntegerNumber;

            // Boolean only when the column type exactly equals Text519 or equals this same data
            // type string; any other column type for it is Binary.
            if (d == StringTable.Text479())
                return (t == StringTable.Text519() || t == StringTable.Text479()) ? TypeCategory.Boolean : TypeCategory.Binary;

            if (d == StringTable.Text467() || d == StringTable.Text515())
                return TypeCategory.DecimalNumber;

            if (d == StringTable.Text482() || d == StringTable.Text480() || d == StringTable.Text516())
                return TypeCategory.FloatNumber;

            // Checks run in order and the first match wins, so a name listed in more than one
            // group would take the earlier category.
            if (d == StringTable.Text468() || d == StringTable.Text483() || d == StringTable.Text277()
                || d == StringTable.Text470() || d == StringTable.Text488() || d == StringTable.Text472()
                || d == StringTable.Text443() || d == StringTable.Text444())
                return TypeCategory.StringType;

            if (d == StringTable.Text481() || d == StringTable.Text476() || d == StringTable.Text485()
                || d == StringTable.Text471() || d == StringTable.Text489() || d == StringTable.Text473())
                return TypeCategory.Binary;

            if (d == StringTable.Text486() || d == StringTable.Text484() || d == StringTable.Text474()
                || d == StringTable.Text477())
                return TypeCategory.DateTime;

            if (d == StringTable.Text290())
                return TypeCategory.Other;

            if (d == StringTable.Text517())
                return TypeCategory.Guid;

            // Any data type that matched none of the groups above ends here.
            return TypeCategory.Unknown;
        }

        /// <summary>
        /// Returns the effective maximum length for a character or binary column. Returns <c>null</c> when
        /// <paramref name="characterMaximumLength"/> is null or the column is of another type.
        /// </summary>
        public static int? Length(string dataType, long? characterMaximumLength)
        {
            var d = (dataType ?? string.Empty).ToLowerInvariant();
            // These four names fall in Category's StringType group (the first two) and Binary
            // group (the last two). Other types return null even when a length is supplied.
            if (d == StringTable.Text483() || d == StringTable.Text468() || d == StringTable.Text481() || d == StringTable.Text476())
                return characterMaximumLength.HasValue ? (int)characterMaximumLength.Value : (int?)null;
            return null;
        }
    }
}
