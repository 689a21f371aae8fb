/*
 * Maps a declared SQLite column type to a TypeCategory and pulls size figures from it. Category
 * decides the kind by substring tests; Length, Precision and Scale first call Category and only
 * then parse SizePattern matches. Null or blank types count as NoType.
 */
using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using TalnoTo.Models;
using StringTable;

namespace TalnoTo.Providers.SQLite
{
    public static class SqliteTypeMapper
    {
        private static readonly Regex SizePattern = new Regex(StringResources.GetString316(), RegexOptions.Compiled);

        /// <summary>
        /// The text is trimmed and upper-cased, then tested in a fixed order where the first match
        /// wins, so reordering the tests changes results for types matching several. Unmatched
        /// non-empty types fall back to NumericDecimal.
        /// </summary>
        public static TypeCategory Category(string? declaredType)
        {
            string type = (declaredType ?? string.Empty).Trim().ToUpperInvariant();
            if (type.Length == 0)
                return TypeCategory.NoType;

            if (type.Contains(StringResources.GetString298()))
                return TypeCategory.BinaryBlob;
            if (type.Contains(StringResources.GetString299()) || type.Contains(StringResources.GetString300()))
                return TypeCategory.TextClob;
            if (type.Contains(StringResources.GetString301()) || type.Contains(StringResources.GetString302()))
                return TypeCategory.DateTimeDt;
            if (type.Contains(StringResources.GetString303()) || type.Contains(StringResources.GetString304()))
                return TypeCategory.IntInteger;
            if (type.Contains(StringResources.GetString305()) || type.Contains(StringResources.GetString306()) ||
                type.Contains(StringResources.GetString307()))
                return TypeCategory.NumericDecimal;
            if (type.Contains(StringResources.GetString308()))
                return TypeCategory.FloatDouble;
            if (type.Contains(StringResources.GetString309()) || type.Contains(StringResources.GetString310()) ||
                type.Contains(StringResources.GetString202()))
                return TypeCategory.StringNvarchar;
            if (type.Contains(StringResources.GetString311()) || type.Contains(StringResources.GetString312()))
                return TypeCategory.StringChar;
            if (type.Contains(StringResources.GetString313()) || type.Contains(StringResources.GetString314()) ||
                type.Contains(StringResources.GetString315()))
                return TypeCategory.DateDt;

            return TypeCategory.NumericDecimal;
        }

        /// <summary>
        /// Applies only to the two string categories. It returns null when the pattern fails or
        /// captures a second group. The pattern runs on the original, untrimmed text, not the
        /// upper-cased form.
        /// </summary>
        public static int? Length(string? declaredType)
        {
            var category = SqliteTypeMapper.Category(declaredType);
            if (category != TypeCategory.StringChar && category != TypeCategory.StringNvarchar)
                return null;

            var match = SizePattern.Match(declaredType ?? string.Empty);
            if (!match.Success || match.Groups[2].Success)
                return null;

            return int.Parse(match.Groups[1].Value);
        }

        public static int? Precision(string? declaredType)
        {
            if (SqliteTypeMapper.Category(declaredType) != TypeCategory.NumericDecimal)
                return null;

            var match = SizePattern.Match(declaredType ?? string.Empty);
            if (!match.Success)
                return null;

            return int.Parse(match.Groups[1].Value);
        }

        /// <summary>
        /// Group 2 gives the scale. When only group 1 matched, the scale is 0 while Precision still
        /// returns group 1.
        /// </summary>
        public static int? Scale(string? declaredType)
        {
            if (SqliteTypeMapper.Category(declaredType) != TypeCategory.NumericDecimal)
                return null;

            var match = SizePattern.Match(declaredType ?? string.Empty);
            if (!match.Success)
                return null;

            return match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0;
        }
    }
}
