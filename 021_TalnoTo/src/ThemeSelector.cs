using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.Editor
{
    /// <summary>
    /// Resolves the user's theme choice to an actual theme.
    /// </summary>
    public static class ThemeSelector
    {
        public const string Automatic = "Automatic (follows the skin)";

        /// <param name="choice">saved choice — Automatic, a theme name, or empty</param>
        /// <param name="darkSkin">host skin mode, for Automatic and as the fallback</param>
        /// <param name="themes">all loaded themes (built-in and user)</param>
        public static EditorTheme Resolve(string choice, bool darkSkin, IEnumerable<EditorTheme> themes)
        {
            // Blank, Automatic in any casing, or a null theme list skips the lookup entirely.
            if (!string.IsNullOrWhiteSpace(choice) &&
                !string.Equals(choice, Automatic, StringComparison.OrdinalIgnoreCase) &&
                themes != null)
            {
                // Names match ignoring case, so with duplicate names the first theme in load order
                // wins.
                var pick = themes.FirstOrDefault(t =>
                    string.Equals(t.Name, choice, StringComparison.OrdinalIgnoreCase));
                if (pick != null) return pick;
            }
            // Unknown saved names also land here, on the skin's built-in default.
            return BuiltInThemes.ForSkin(darkSkin);
        }

        public static IList<string> Choices(IEnumerable<EditorTheme> themes)
        {
            // Automatic is always the first choice.
            var list = new List<string> { Automatic };
            list.AddRange(themes.Select(t => t.Name));
            return list;
        }
    }
}
