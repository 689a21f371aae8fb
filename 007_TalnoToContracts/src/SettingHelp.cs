using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// The text of a settings tooltip: a field's own help text plus the facts that can be
    /// derived from the field's definition.
    /// </summary>
    public static class SettingHelp
    {
        /// <summary>
        /// Fill each field's HelpText from a dictionary keyed by SettingField.Key.
        /// </summary>
        public static void Apply(SettingsDefinition definition, IDictionary<string, string> texts)
        {
            // A null definition or dictionary leaves every field untouched.
            if (definition == null || texts == null)
                return;
            foreach (var field in definition.Fields)
            {
                // Fields with no key, or no matching entry, keep their current HelpText.
                if (field.Key != null && texts.TryGetValue(field.Key, out var text))
                    field.HelpText = text;
            }
        }

        /// <summary>
        /// The full tooltip for one field: the field's own help text, then the facts its
        /// definition implies.
        /// </summary>
        public static string Compose(SettingField field)
        {
            var text = new StringBuilder();
            // Whitespace-only help text is left out. Any other help text is trimmed.
            if (!string.IsNullOrWhiteSpace(field.HelpText))
                text.Append(field.HelpText.Trim());

            var facts = Facts(field);
            if (facts.Length > 0)
            {
                // A blank line separates help text from facts, but only when both exist.
                if (text.Length > 0)
                    text.AppendLine().AppendLine();
                text.Append(facts);
            }
            return text.ToString();
        }

        /// <summary>One field's definition-facts, as a single plain sentence run.</summary>
        public static string Facts(SettingField field)
        {
            var parts = new List<string>();
            // Types not listed here add no facts, giving an empty string.
            switch (field.Type)
            {
                case SettingFieldType.Boolean:
                    // Only a boxed true reads as on. Null or any other value reads as off.
                    parts.Add("Default: " + (field.Default is true ? "on" : "off") + ".");
                    break;
                case SettingFieldType.Number:
                    if (field.Default != null)
                        parts.Add("Default: " + System.Convert.ToString(field.Default, CultureInfo.InvariantCulture) + ".");
                    // A range needs Min; Max alone adds nothing. Max gets thousands separators and
                    // Min does not, so Min 1 and Max 10000 read "Allowed: 1 to 10,000."
                    if (field.Min.HasValue && field.Max.HasValue)
                        parts.Add("Allowed: " + field.Min.Value.ToString(CultureInfo.InvariantCulture)
                            + " to " + field.Max.Value.ToString("#,##0", CultureInfo.InvariantCulture) + ".");
                    else if (field.Min.HasValue)
                        parts.Add("Allowed: " + field.Min.Value.ToString(CultureInfo.InvariantCulture) + " or more.");
                    break;
                case SettingFieldType.Choice:
                    if (field.Default != null)
                        parts.Add("Default: " + field.Default + ".");
                    // Choices are listed only when there are between one and eight of them.
                    if (field.Choices != null && field.Choices.Count > 0 && field.Choices.Count <= 8)
                        parts.Add("Choices: " + string.Join("; ", field.Choices) + ".");
                    break;
                case SettingFieldType.Text:
                    // A null or empty text default shows as (empty). Anything else is shown in
                    // quotes.
                    parts.Add("Default: " + ((field.Default is string d && d.Length > 0) ? "\"" + field.Default + "\"" : "(empty)") + ".");
                    break;
            }
            return string.Join(" ", parts);
        }
    }
}
