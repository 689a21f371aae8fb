using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    /// <summary>The text of a column's or parameter's type: "varchar(50)", "decimal(10, 2)", "int".</summary>
    public static class TypeText
    {
        /// <summary>The type name without a size the native type may carry ("varchar(50)" → "varchar").</summary>
        public static string BaseName(string nativeType)
        {
            if (string.IsNullOrEmpty(nativeType)) return string.Empty;
            int paren = nativeType.IndexOf('(');
            return (paren < 0 ? nativeType : nativeType.Substring(0, paren)).Trim();
        }

        /// <summary>
        /// The size part: "(50)", "(max)" for -1, "(10, 2)" for exact numerics; the native type's own size when it
        /// carries one; empty when there is none.
        /// </summary>
        public static string Size(string nativeType, int? length, int? precision, int? scale, TypeCategory category)
        {
            if (!string.IsNullOrEmpty(nativeType))
            {
                int paren = nativeType.IndexOf('(');
                if (paren >= 0) return nativeType.Substring(paren).Trim();
            }
            switch (category)
            {
                case TypeCategory.Text:
                case TypeCategory.Binary:
                    if (length == null || length == 0) return string.Empty;
                    return length < 0 ? "(max)" : "(" + length.Value.ToString(CultureInfo.InvariantCulture) + ")";
                case TypeCategory.Decimal:
                    if (precision == null || precision == 0) return string.Empty;
                    return "(" + precision.Value.ToString(CultureInfo.InvariantCulture) + (scale == null ? string.Empty : ", " + scale.Value.ToString(CultureInfo.InvariantCulture)) + ")";
                default:
                    return string.Empty;
            }
        }

        public static string Format(DbColumn column)
        {
            if (column == null || string.IsNullOrEmpty(column.NativeType)) return null;
            return BaseName(column.NativeType) + Size(column.NativeType, column.Length, column.Precision, column.Scale, column.TypeCategory);
        }

        public static string Format(DbParameter parameter)
        {
            if (parameter == null || string.IsNullOrEmpty(parameter.NativeType)) return null;
            return BaseName(parameter.NativeType) + Size(parameter.NativeType, parameter.Length, parameter.Precision, parameter.Scale, parameter.TypeCategory);
        }
    }

    /// <summary>The parameters a routine declares (its return value left out), in order, and their signature text.</summary>
    public static class RoutineParameters
    {
        public static List<DbParameter> Declared(DbRoutine routine)
        {
            if (routine == null) return new List<DbParameter>();
            return routine.Parameters.Where(p => p.Direction != ParameterMode.Return).OrderBy(p => p.Position).ToList();
        }

        /// <summary>"@name int", "name OUT varchar(10)".</summary>
        public static string Text(DbParameter parameter)
        {
            string type = TypeText.Format(parameter);
            string direction = parameter.Direction == ParameterMode.Out ? " OUT" : parameter.Direction == ParameterMode.InOut ? " IN OUT" : string.Empty;
            string name = string.IsNullOrEmpty(parameter.Name) ? "?" : parameter.Name;
            return name + direction + (string.IsNullOrEmpty(type) ? string.Empty : " " + type);
        }
    }
}
