/*
 * Copies editor preferences from a settings service into an EditorOptions object and describes
 * them for a preferences screen. Apply reads each key through helpers that substitute a default
 * whenever the service throws, clamps the tab width, and parses the font with DefaultFont as the
 * fallback. It calls NotifyChanged only after every option is assigned. Fields lists the keys with
 * labels, types, defaults and bounds, and for the keys Apply reads, those defaults match Apply's
 * fallbacks.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Editing preferences (indentation, auto-close, font).
    /// </summary>
    public static class EditorSettings
    {
        /// <summary>
        /// Group name carried by every entry that Fields returns.
        /// </summary>
        public const string Group = "Editor";
        /// <summary>
        /// Key names are "editor" followed by an uppercase letter, the shape IsEditorKey tests:
        /// "editorFont" matches because its seventh character is F.
        /// </summary>
        public const string UseTabsKey = "editorUseTabs";
        public const string TabWidthKey = "editorTabWidth";
        public const string AutoCloseKey = "editorAutoClosePairs";
        public const string AutoIndentKey = "editorAutoIndent";
        public const string SmartTabKey = "editorSmartTab";
        public const string BraceMatchingKey = "editorBraceMatching";
        public const string CurrentLineKey = "editorHighlightCurrentLine";
        public const string MultiCaretKey = "editorMultiCaret";
        public const string FontKey = "editorFont";
        public const string DefaultFont = "Consolas, 10";
        /// <summary>
        /// Shared by the clamp in Apply and by the Min and Max of the tab-width field, so both
        /// enforce one range.
        /// </summary>
        public const int MinTabWidth = 1, MaxTabWidth = 16;

        /// <summary>True for any editor-category key.</summary>
        public static bool IsEditorKey(string key) =>
            key != null && key.StartsWith("editor", StringComparison.Ordinal) && key.Length > 6 && char.IsUpper(key[6]);

        /// <summary>Loads all editor settings from the service into the options object (clamped), then notifies.</summary>
        public static void Apply(ISettingsService settings, EditorOptions options)
        {
            options.UseTabs = GetBool(settings, UseTabsKey, true);
            // Clamped to 1..16: a stored 0 becomes 1, a stored 40 becomes 16, and a failed read
            // gives 4.
            options.TabWidth = Math.Max(MinTabWidth, Math.Min(MaxTabWidth, GetInt(settings, TabWidthKey, 4)));
            options.AutoClosePairs = GetBool(settings, AutoCloseKey, true);
            options.AutoIndent = GetBool(settings, AutoIndentKey, true);
            options.SmartTab = GetBool(settings, SmartTabKey, true);
            options.BraceMatching = GetBool(settings, BraceMatchingKey, true);
            options.HighlightCurrentLine = GetBool(settings, CurrentLineKey, true);
            options.MultiCaret = GetBool(settings, MultiCaretKey, true);
            FontSetting font = default;
            string raw = null;
            // Any exception from the read is swallowed and leaves raw null, so the parse below
            // decides the outcome.
            try { raw = settings.Get<string>(FontKey); } catch (Exception) { }
            // A missing, unreadable or unparsable stored font falls back to parsing DefaultFont,
            // so family and size always come from one parse result.
            if (!FontSetting.TryParse(raw, out font)) FontSetting.TryParse(DefaultFont, out font);
            options.FontFamily = font.Family;
            options.FontSize = font.Size;
            // Raised last so that listeners see every option, including the font, already updated.
            options.NotifyChanged();
        }

        private static bool GetBool(ISettingsService s, string key, bool def)
        {
            // Any exception from Get yields the caller's default, whatever its cause, so no read
            // failure escapes Apply.
            try { return s.Get<bool>(key); } catch (Exception) { return def; }
        }
        private static int GetInt(ISettingsService s, string key, int def)
        {
            try { return s.Get<int>(key); } catch (Exception) { return def; }
        }

        /// <summary>Preference-UI metadata for every editing setting.</summary>
        public static List<SettingField> Fields()
        {
            // A new list is built on every call, so callers may reorder or edit it without
            // affecting anyone else.
            return new List<SettingField>
            {
                new SettingField { Key = UseTabsKey, Label = "Use tab characters (tabs) or spaces (spaces) for Tab", Type = SettingFieldType.Bool, Default = true, Group = Group },
                new SettingField { Key = TabWidthKey, Label = "Tab width (spaces per level / tab display width):", Type = SettingFieldType.Int, Default = 4, Min = MinTabWidth, Max = MaxTabWidth, Group = Group },
                new SettingField { Key = AutoCloseKey, Label = "Auto-close brackets (parentheses), quotes and comment markers", Type = SettingFieldType.Bool, Default = true, Group = Group },
                new SettingField { Key = AutoIndentKey, Label = "Auto-indent new lines, reindent pasted code", Type = SettingFieldType.Bool, Default = true, Group = Group },
                new SettingField { Key = SmartTabKey, Label = "Smart Tab: a caret with a selection shifts that selection (Shift+Tab shifts back)", Type = SettingFieldType.Bool, Default = true, Group = Group },
                new SettingField { Key = BraceMatchingKey, Label = "Brace matching: highlight the bracket pair next to the caret", Type = SettingFieldType.Bool, Default = true, Group = Group },
                new SettingField { Key = CurrentLineKey, Label = "Highlight the current line", Type = SettingFieldType.Bool, Default = true, Group = Group },
                new SettingField { Key = MultiCaretKey, Label = "Multi-caret editing (Ctrl+Alt+Click, type/Backspace in every caret)", Type = SettingFieldType.Bool, Default = true, Group = Group },
                new SettingField { Key = StringTable.Text137(), Label = StringTable.Text138(), Type = SettingFieldType.Bool, Default = false, Group = Group },
                new SettingField { Key = FontKey, Label = "Editor font", Type = SettingFieldType.Font, Default = DefaultFont, Group = Group },
            };
        }
    }
}
