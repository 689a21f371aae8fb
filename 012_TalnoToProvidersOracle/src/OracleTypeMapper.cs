/*
 * Maps an Oracle column's declared type and its length, precision and scale metadata to a type
 * category, display sizes and a rebuilt native type string. Every method first reduces the type to
 * an upper-case base name through BaseName and then branches on that name; the methods share no
 * state and can be called in any order.
 */
using System;
using TalnoTo.Models;

namespace TalnoTo.Providers.Oracle;

public static class OracleTypeMapper
{
    public static string BaseName(string dataType)
    {
        // A null type becomes an empty string, so callers get an empty base name rather than an
        // exception.
        var t = (dataType ?? string.Empty).Trim().ToUpperInvariant();
        int paren = t.IndexOf('(');
        if (paren >= 0)
        {
            int close = t.IndexOf(')', paren);
            if (close >= 0)
                return (t.Substring(0, paren) + t.Substring(close + 1)).Replace("  ", " ").Trim();
            return t.Substring(0, paren).Trim();
        }
        return t;
    }

    public static TypeCategory Category(string dataType, int? precision, int? scale)
    {
        var b = BaseName(dataType);
        // A prefix test is used because these base names can carry suffixes after the removed
        // parentheses.
        if (b.StartsWith("TIMESTAMP") || b.StartsWith("INTERVAL")) return TypeCategory.DateTime;
        switch (b)
        {
            case "NUMBER":
                // Scale null with precision 10 counts as nonzero and gives Number; NUMBER(10,0),
                // or scale 0 with no precision, gives Integer.
                return (!precision.HasValue && !scale.HasValue) || scale != 0 ? TypeCategory.Number : TypeCategory.Integer;
            case "FLOAT":
            case "BINARY_FLOAT":
            case "BINARY_DOUBLE":
                return TypeCategory.Float;
            case "CHAR":
            case "NCHAR":
            case "VARCHAR2":
            case "NVARCHAR2":
            case "NCLOB":
            case "CLOB":
            case "LONG":
                return TypeCategory.String;
            case "RAW":
            case "BLOB":
                return TypeCategory.Binary;
            case "DATE":
                return TypeCategory.DateTime;
            case "XMLTYPE":
                return TypeCategory.DataObject;
            default:
                // These names come from Messages members and are checked only after every fixed
                // case misses.
                if (b == Messages.Ei() || b == Messages.EK()) return TypeCategory.Binary;
                if (b == Messages.Bf()) return TypeCategory.String;
                if (b == Messages.cx()) return TypeCategory.Boolean;
                if (b == Messages.El()) return TypeCategory.DataObject;
                return TypeCategory.Unknown;
        }
    }

    /// <summary>Display length: character length for char/varchar2, otherwise null (NUMBER, other types).</summary>
    public static int? Length(string dataType, int? charLength)
    {
        var b = BaseName(dataType);
        if (b is "VARCHAR2" or "NVARCHAR2" or "CHAR" or "NCHAR")
            return charLength.HasValue && charLength.Value > 0 ? charLength : (int?)null;
        return null;
    }

    public static int? Precision(string dataType, int? precision)
    {
        var b = BaseName(dataType);
        return b == "NUMBER" ? precision : (int?)null;
    }

    public static int? Scale(string dataType, int? precision, int? scale)
    {
        var b = BaseName(dataType);
        return b == "NUMBER" ? scale : (int?)null;
    }

    public static string NativeType(string dataType, int? dataLength, int? charLength, bool charSemantics, int? precision, int? scale)
    {
        var b = BaseName(dataType);
        switch (b)
        {
            case "VARCHAR2":
            case "CHAR":
            case "NVARCHAR2":
            case "NCHAR":
                {
                    // Uses dataLength when charLength is missing or not positive, and 0 when both
                    // are missing.
                    int len = charLength.HasValue && charLength.Value > 0 ? charLength.Value : dataLength ?? 0;
                    // Only VARCHAR2 and CHAR under character semantics get the qualifier, for
                    // example VARCHAR2(20 CHAR).
                    return $"{b}({len}{(charSemantics && (b is "VARCHAR2" or "CHAR") ? " CHAR" : string.Empty)})";
                }
            case "NUMBER":
                if (!precision.HasValue)
                    return scale == 0 ? "INTEGER" : "NUMBER";
                // A zero or missing scale is left out: precision 10 with scale 0 gives NUMBER(10),
                // and scale 2 gives NUMBER(10,2).
                return scale.HasValue && scale.Value != 0 ? $"NUMBER({precision},{scale})" : $"NUMBER({precision})";
            case "FLOAT":
                return precision.HasValue ? $"FLOAT({precision})" : "FLOAT";
            case "RAW":
                return $"RAW({dataLength})";
            default:
                // Returns the original trimmed text, keeping its case and any parentheses.
                return (dataType ?? string.Empty).Trim();
        }
    }
}
