/*
 * Maps PostgreSQL type names to a TypeCategory and decodes length, precision and scale from a type
 * modifier (typmod). Category takes a bare type name. CategoryOfFormatted takes a formatted type
 * string and strips its parenthesised modifiers first. Both lowercase the input, treat null as
 * empty, compare it against names held in StringTable and fall back to Unknown. Length, Precision
 * and Scale take the name with its typmod, subtract 4 from it, and return null when the name does
 * not match or the typmod is below 4. The methods share no state and can be called in any order.
 */
using System;
using TalnoTo.Models;
using Resources;

namespace TalnoTo.Providers.PostgreSql
{
    public static class PostgreSqlTypeMapper
    {
        // Returns TypeCategory from the raw typname.
        public static TypeCategory Category(string typname)
        {
            // Lowercasing makes the comparisons case-insensitive, and turning null into an empty
            // string keeps the calls below from throwing; the first group that matches decides the
            // result.
            string lower = (typname ?? string.Empty).ToLowerInvariant();

            if (lower == StringTable.StringResource379() || lower == StringTable.StringResource380()
                || lower == StringTable.StringResource381() || lower == StringTable.StringResource424()
                || lower == StringTable.StringResource345() || lower == StringTable.StringResource426()
                || lower == StringTable.StringResource427())
                return TypeCategory.Integer;

            if (lower == StringTable.StringResource395() || lower == StringTable.StringResource404())
                return TypeCategory.Numeric;

            if (lower == StringTable.StringResource389() || lower == StringTable.StringResource390())
                return TypeCategory.Float;

            if (lower == StringTable.StringResource385() || lower == StringTable.StringResource423()
                || lower == StringTable.StringResource1() || lower == StringTable.StringResource391()
                || lower == StringTable.StringResource425() || lower == StringTable.StringResource394())
                return TypeCategory.Text;

            if (lower == StringTable.StringResource402())
                return TypeCategory.Binary;

            if (lower == StringTable.StringResource401() || lower == StringTable.StringResource384()
                || lower == StringTable.StringResource383() || lower == StringTable.StringResource392()
                || lower == StringTable.StringResource397() || lower == StringTable.StringResource398())
                return TypeCategory.DateTime;

            if (lower == StringTable.StringResource382())
                return TypeCategory.Boolean;

            if (lower == StringTable.StringResource387())
                return TypeCategory.Guid;

            if (lower == StringTable.StringResource165() || lower == StringTable.StringResource400()
                || lower == StringTable.StringResource403())
                return TypeCategory.Other;

            // Any name found in none of the groups above ends here, so callers must be ready for
            // Unknown.
            return TypeCategory.Unknown;
        }

        // Normalise a formatted type string to its canonical lower-case name
        // and map it to a category.
        public static TypeCategory CategoryOfFormatted(string formatted)
        {
            // Null handling and case folding work the same way as in Category.
            string lower = (formatted ?? string.Empty).ToLowerInvariant();
            // strip modifiers
            int paren = lower.IndexOf('(');
            // The test is paren > 0, so "abc(10,2)" becomes "abc" and any text after the
            // parenthesis is dropped too; a string that starts with '(' is kept whole. Trim runs
            // only after stripping, which removes a space left before the parenthesis.
            if (paren > 0) lower = lower.Substring(0, paren).Trim();
            // This suffix check runs before every table lookup, so a name ending in this resource
            // returns Unknown even when its stem would match one of the groups below.
            if (lower.EndsWith(StringTable.StringResource428())) return TypeCategory.Unknown;

            if (lower == StringTable.StringResource405() || lower == StringTable.StringResource406()
                || lower == StringTable.StringResource407() || lower == StringTable.StringResource424())
                return TypeCategory.Integer;

            if (lower == StringTable.StringResource429() || lower == StringTable.StringResource395()
                || lower == StringTable.StringResource404())
                return TypeCategory.Numeric;

            if (lower == StringTable.StringResource409() || lower == StringTable.StringResource408())
                return TypeCategory.Float;

            if (lower == StringTable.StringResource431() || lower == StringTable.StringResource432()
                || lower == StringTable.StringResource430() || lower == StringTable.StringResource425()
                || lower == StringTable.StringResource385() || lower == StringTable.StringResource1())
                return TypeCategory.Text;

            if (lower == StringTable.StringResource402())
                return TypeCategory.Binary;

            if (lower == StringTable.StringResource401() || lower == StringTable.StringResource433()
                || lower == StringTable.StringResource434() || lower == StringTable.StringResource435()
                || lower == StringTable.StringResource436() || lower == StringTable.StringResource384())
                return TypeCategory.DateTime;

            if (lower == StringTable.StringResource410())
                return TypeCategory.Boolean;

            if (lower == StringTable.StringResource387())
                return TypeCategory.Guid;

            if (lower == StringTable.StringResource400() || lower == StringTable.StringResource403()
                || lower == StringTable.StringResource165())
                return TypeCategory.Other;

            return TypeCategory.Unknown;
        }

        // Declared length for character types: typmod-4 when typmod >= 4.
        public static int? Length(string typname, int typmod)
        {
            string lower = (typname ?? string.Empty).ToLowerInvariant();
            // Only these two names have a length. For example, a typmod of 14 gives 10; a typmod
            // below 4, such as a negative one, gives null.
            if ((lower == StringTable.StringResource394() || lower == StringTable.StringResource391()) && typmod >= 4)
                return typmod - 4;
            return null;
        }

        // Precision and scale decoded from typmod for numeric types only.
        // formula: (typmod - 4) = (precision * 65536) + scale
        public static int? Precision(string typname, int typmod)
        {
            // Only this one name is decoded, compared ignoring case, and a typmod below 4 yields
            // null.
            if (!string.Equals(typname, StringTable.StringResource395(), StringComparison.OrdinalIgnoreCase)
                || typmod < 4) return null;
            // Example: precision 10 and scale 2 are stored as 10*65536+2+4 = 655366. Subtracting 4
            // gives 655362, and shifting right by 16 gives 10.
            return ((typmod - 4) >> 16) & 0xFFFF;
        }

        /// <summary>
        /// Uses the same guard as Precision, so for a given input the two return null together or
        /// both return a value.
        /// </summary>
        public static int? Scale(string typname, int typmod)
        {
            if (!string.Equals(typname, StringTable.StringResource395(), StringComparison.OrdinalIgnoreCase)
                || typmod < 4) return null;
            // The low 16 bits hold the scale: continuing the example, 655362 & 0xFFFF = 2.
            return (typmod - 4) & 0xFFFF;
        }
    }
}
