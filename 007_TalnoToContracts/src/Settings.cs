using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// One value the user can change. A module declares these; the host draws them and
    /// writes them.
    /// </summary>
    public sealed class SettingField
    {
        public string Key { get; set; }
        public string Label { get; set; }
        public SettingFieldType Type { get; set; }
        public object Default { get; set; }

        public string Group { get; set; }

        /// <summary>
        /// What the field is for — one short paragraph.
        /// </summary>
        public string HelpText { get; set; }

        /// <summary>Where the value lives: the application's settings, or the project of the
        /// connection in context.</summary>
        public SettingScope Scope { get; set; }

        public IList<string> Choices { get; set; } = new List<string>();
        public decimal? Min { get; set; }
        public decimal? Max { get; set; }

        /// <summary>Required means empty is an error, not an absent setting.</summary>
        public bool Required { get; set; }

        /// <summary>Pattern is a regular expression the value must match in full (anchored for the
        /// caller). Null skips the check.</summary>
        public string Pattern { get; set; }

        public string PatternMessage { get; set; }

        /// <summary>
        /// Validate runs your check and returns the error, or null when the value is acceptable.
        /// </summary>
        public Func<object, string> Validate { get; set; }

        /// <summary>
        /// The column headings of a List setting, in the order its rows store them. Empty gives
        /// one column, shown without a heading.
        /// </summary>
        public IList<string> ListColumns { get; set; } = new List<string>();

        /// <summary>A List the user may not change.</summary>
        public bool ListReadOnly { get; set; }

        /// <summary>
        /// What a Button does. Null is legal.
        /// </summary>
        public Action Click { get; set; }

        /// <summary>Whether a Path value is a folder rather than a file to select.</summary>
        public bool PathIsFolder { get; set; }
    }

    /// <summary>A module's settings: fields, grouped and laid out by the host.</summary>
    public sealed class SettingsDefinition
    {
        public IList<SettingField> Fields { get; set; } = new List<SettingField>();
    }

    /// <summary>
    /// A font setting: a family and a size in points, stored as one line — "Cascadia Mono, 10".
    /// A family may itself contain commas, so the last comma is what anchors the split.
    /// </summary>
    public sealed class FontSetting
    {
        public string Family { get; set; }
        public float Size { get; set; }

        public FontSetting(string family, float size)
        {
            Family = family;
            Size = size;
        }

        /// <summary>Strict about the size: it must be positive, at most 1000, and in the
        /// invariant culture, so the same value means the same number on every machine and a
        /// "10pt" is an error rather than 10.</summary>
        public static bool TryParse(string text, out FontSetting font)
        {
            font = null;
            if (string.IsNullOrWhiteSpace(text)) return false;
            int comma = text.LastIndexOf(',');
            if (comma <= 0) return false;
            string family = text.Substring(0, comma).Trim();
            if (family.Length == 0) return false;
            float size;
            if (!float.TryParse(text.Substring(comma + 1).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out size)
                || size <= 0f || size > 1000f)
                return false;
            font = new FontSetting(family, size);
            return true;
        }

        public override string ToString()
        {
            return Family + ", " + Size.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The check a setting's value has to pass, derived from its field.
    /// </summary>
    public static class SettingValidator
    {
        /// <summary>True when the value counts as nothing.</summary>
        private static bool IsEmpty(SettingField field, object value)
        {
            if (field.Type == SettingFieldType.Button) return false;
            if (value == null) return true;
            if (field.Type == SettingFieldType.List)
            {
                var rows = value as ICollection;
                return rows != null && rows.Count == 0;
            }
            if (field.Type == SettingFieldType.Boolean) return false;
            if (field.Type == SettingFieldType.Number) return value is string && string.IsNullOrWhiteSpace((string)value);
            return string.IsNullOrWhiteSpace(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public static string Validate(SettingField field, object value)
        {
            string name = string.IsNullOrEmpty(field.Label) ? field.Key : field.Label;
            if (IsEmpty(field, value))
                return field.Required ? name + " is required." : RunOwnCheck(field, value);
            switch (field.Type)
            {
                case SettingFieldType.Number:
                {
                    decimal number;
                    if (!TryNumber(value, out number))
                        return name + " must be a number.";
                    if (field.Min.HasValue && number < field.Min.Value)
                        return name + " must be at least " + field.Min.Value.ToString(CultureInfo.InvariantCulture) + ".";
                    if (field.Max.HasValue && number > field.Max.Value)
                        return name + " must be at most " + field.Max.Value.ToString(CultureInfo.InvariantCulture) + ".";
                    break;
                }
                case SettingFieldType.Choice:
                    if (field.Choices.Count > 0 && !field.Choices.Contains(Convert.ToString(value, CultureInfo.InvariantCulture)))
                        return name + " must be one of: " + string.Join(", ", field.Choices) + ".";
                    break;
                case SettingFieldType.Font:
                {
                    FontSetting parsed;
                    if (!FontSetting.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out parsed))
                        return name + " must look like \"Consolas, 10\".";
                    break;
                }
                case SettingFieldType.Color:
                    if (!Regex.IsMatch(Convert.ToString(value, CultureInfo.InvariantCulture), "^#[0-9A-Fa-f]{6}$"))
                        return name + " must be a colour like #1A2B3C.";
                    break;
                case SettingFieldType.Text:
                case SettingFieldType.Path:
                    if (!string.IsNullOrEmpty(field.Pattern))
                    {
                        string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                        bool matches;
                        try { matches = Regex.IsMatch(text, "^(?:" + field.Pattern + ")$"); }
                        catch (ArgumentException) { return name + " has an invalid validation pattern."; }
                        if (!matches)
                            return !string.IsNullOrEmpty(field.PatternMessage) ? field.PatternMessage : name + " has an invalid value.";
                    }
                    break;
                case SettingFieldType.List:
                {
                    var rows = value as IList<string[]>;
                    if (rows != null && field.ListColumns.Count > 0 && rows.Any(r => r == null || r.Length != field.ListColumns.Count))
                        return name + " has a row with the wrong number of columns.";
                    break;
                }
            }
            return RunOwnCheck(field, value);
        }

        private static string RunOwnCheck(SettingField field, object value)
        {
            if (field.Validate == null) return null;
            try { return field.Validate(value); }
            catch (Exception) { return (string.IsNullOrEmpty(field.Label) ? field.Key : field.Label) + " could not be checked."; }
        }

        private static bool TryNumber(object value, out decimal number)
        {
            if (value is string)
                return decimal.TryParse((string)value, NumberStyles.Number, CultureInfo.InvariantCulture, out number);
            try { number = Convert.ToDecimal(value, CultureInfo.InvariantCulture); return true; }
            catch (Exception) { number = 0; return false; }
        }
    }
}
