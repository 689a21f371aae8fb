using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;

namespace TalnoTo.Editor.Scintilla
{
    /// <summary>
    /// The host's editor service: creates <see cref="ScintillaEditor"/>s, holds the user keyword
    /// overrides (one tokenizer per dialect built over them) and the themes, and re-themes every
    /// open editor when the theme choice or the skin's lightness changes.
    /// </summary>
    public sealed class ScintillaEditorService : IEditorService
    {
        private static ScintillaEditorService shared;

        private readonly string userKeywordsFile;
        private readonly string themesFolder;
        private readonly List<ScintillaEditor> editors = new List<ScintillaEditor>();
        private readonly Dictionary<string, ILexicalTokenizer> tokenizers = new Dictionary<string, ILexicalTokenizer>(StringComparer.OrdinalIgnoreCase);
        private UserKeywordOverrides overrides;
        private IReadOnlyList<EditorTheme> userThemes;
        private string themeChoice = ThemeSelector.Automatic;
        private bool darkSkin;
        private EditorTheme theme;

        /// <param name="userKeywordsFile">The user's keywords.user.json (may not exist yet).</param>
        /// <param name="themesFolder">The folder of the user's saved themes.</param>
        public ScintillaEditorService(string userKeywordsFile, string themesFolder)
        {
            this.userKeywordsFile = userKeywordsFile;
            this.themesFolder = themesFolder;
            overrides = UserKeywordOverrides.Load(userKeywordsFile);
            userThemes = ThemeStore.LoadUserThemes(themesFolder);
            theme = ThemeSelector.Resolve(themeChoice, darkSkin, AllThemes);
        }

        /// <summary>The service editors use when none is given; the host sets its own.</summary>
        public static ScintillaEditorService Shared
        {
            get { return shared ?? (shared = new ScintillaEditorService(null, null)); }
            set { shared = value; }
        }

        /// <summary>The token classes, including the user's custom ones.</summary>
        public TokenClassRegistry Registry => overrides.Registry;

        /// <summary>Problems found reading the user keywords file.</summary>
        public IReadOnlyList<string> KeywordProblems => overrides.Problems;

        /// <summary>The theme the editors draw with.</summary>
        public EditorTheme Theme => theme;

        public bool IsDarkTheme => theme.IsDark;

        public string ThemeName => theme.Name;

        /// <summary>The built-in themes followed by the user's.</summary>
        public IReadOnlyList<EditorTheme> AllThemes => BuiltInThemes.All.Concat(userThemes).ToList();

        /// <summary>The saved choice: <see cref="ThemeSelector.Automatic"/> or a theme name.</summary>
        public string ThemeChoice => themeChoice;

        public void SetThemeChoice(string choice)
        {
            themeChoice = choice;
            ApplyTheme();
        }

        /// <summary>Follows the skin: with the automatic choice the editors switch between the
        /// built-in light and dark themes.</summary>
        public void ApplySkinLightness(bool dark)
        {
            darkSkin = dark;
            ApplyTheme();
        }

        /// <summary>Imports an AvalonEdit .xshd file as a user theme (and its words into the user
        /// keywords file); the new theme is offered at once.</summary>
        public ImportResult ImportXshd(string path)
        {
            ImportResult result = ThemeStore.ImportXshd(path, themesFolder, userKeywordsFile);
            if (result.Theme != null)
            {
                userThemes = ThemeStore.LoadUserThemes(themesFolder);
            }

            if (result.WordsAdded > 0)
            {
                overrides = UserKeywordOverrides.Load(userKeywordsFile);
                tokenizers.Clear();
                foreach (ScintillaEditor editor in editors.ToList())
                {
                    editor.Relex();
                }
            }

            ApplyTheme();
            return result;
        }

        /// <summary>The tokenizer for a dialect, with the user's keywords applied.</summary>
        public ILexicalTokenizer GetTokenizer(string dialectId)
        {
            string key = dialectId ?? string.Empty;
            if (!tokenizers.TryGetValue(key, out ILexicalTokenizer tokenizer))
            {
                tokenizer = new TSqlLexicalTokenizer(dialectId, overrides);
                tokenizers[key] = tokenizer;
            }

            return tokenizer;
        }

        public IEditor CreateEditor(string dialectId)
        {
            return new ScintillaEditor(this, dialectId);
        }

        /// <summary>Registers an open editor so that theme changes reach it.</summary>
        public void Attach(ScintillaEditor editor)
        {
            if (!editors.Contains(editor))
            {
                editors.Add(editor);
            }
        }

        public void Detach(ScintillaEditor editor)
        {
            editors.Remove(editor);
        }

        private void ApplyTheme()
        {
            theme = ThemeSelector.Resolve(themeChoice, darkSkin, AllThemes);
            foreach (ScintillaEditor editor in editors.ToList())
            {
                editor.ApplyFontAndTheme();
            }
        }
    }
}
