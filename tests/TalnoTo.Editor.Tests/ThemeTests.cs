using System;
using System.Drawing;
using System.IO;
using System.Linq;
using TalnoTo.Editor;
using Xunit;

namespace TalnoTo.Editor.Tests
{
    public class ThemeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "editor-themes-" + Path.GetRandomFileName());

        public ThemeTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>An AvalonEdit-style theme naming <paramref name="colors"/> of RenleFen's xshd colour names.</summary>
        internal static string Xshd(int colors)
        {
            string[] names =
            {
                "highlighting", "highlighting-comment", "highlighting-comment-javadoc", "highlighting-constant",
                "highlighting-constant-atsign", "highlighting-constant-character", "highlighting-constant-number",
                "highlighting-function", "highlighting-function-builtin", "highlighting-keyword",
                "highlighting-keyword-operator", "highlighting-label", "highlighting-separator-round",
            };
            var body = string.Concat(names.Take(colors).Select((n, i) =>
                n == "highlighting-keyword" ? "<Color name=\"" + n + "\" color=\"#F92672\" fontWeight=\"bold\"><Word name=\"FROM\"/><Word name=\"frobnicate\"/></Color>"
                : n == "highlighting-comment" ? "<Color name=\"" + n + "\" color=\"#75715E\"/>"
                : "<Color name=\"" + n + "\" color=\"#" + (0x40 + i * 8).ToString("X2") + "A0C0\"/>"));
            return "<SyntaxDefinition name=\"Monokai\"><Default><Default color=\"#F8F8F2\" bgcolor=\"#272822\"/>"
                + "<LineNumbers color=\"#90908A\" bgcolor=\"#2F3129\"/></Default>" + body + "</SyntaxDefinition>";
        }

        [Fact]
        public void BuiltInThemes_LightAndDarkComeFirstAndColourTheKeywords()
        {
            Assert.Equal(new[] { BuiltInThemes.LightName, BuiltInThemes.DarkName }, BuiltInThemes.All.Take(2).Select(t => t.Name));
            Assert.All(BuiltInThemes.All, t => Assert.True(t.IsBuiltIn));
            Assert.False(BuiltInThemes.Light.IsDark);
            Assert.True(BuiltInThemes.Dark.IsDark);

            var registry = TokenClassRegistry.BuiltIn;
            ResolvedStyle keyword = BuiltInThemes.Dark.Resolve(TokenClassRegistry.KeywordAction, registry);
            Assert.NotEqual(BuiltInThemes.Dark.ChromeColor(EditorTheme.Text).ToArgb(), keyword.Fore.ToArgb());
            Assert.True(keyword.Bold);
            Assert.Equal(BuiltInThemes.Dark.ChromeColor(EditorTheme.Background).ToArgb(), keyword.Back.ToArgb());
            Assert.Same(BuiltInThemes.Dark, BuiltInThemes.ForSkin(true));
            Assert.Same(BuiltInThemes.Light, BuiltInThemes.Find("renlefen light"));
        }

        [Fact]
        public void Resolve_InheritsFromBaseClassesThenTheThemeDefaults()
        {
            var theme = EditorTheme.Parse("{ \"name\": \"T\", \"appearance\": \"dark\", \"chrome\": { \"text\": \"#010203\" },"
                + " \"styles\": { \"Identifier\": { \"fore\": \"#112233\", \"italic\": true }, \"Identifier.Quoted\": { \"bold\": true } } }");
            var registry = TokenClassRegistry.BuiltIn;

            ResolvedStyle quoted = theme.Resolve(TokenClassRegistry.IdentifierQuoted, registry);
            Assert.Equal(Color.FromArgb(0x11, 0x22, 0x33).ToArgb(), quoted.Fore.ToArgb());
            Assert.True(quoted.Bold && quoted.Italic && !quoted.Underline);

            ResolvedStyle number = theme.Resolve(TokenClassRegistry.Number, registry);
            Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), number.Fore.ToArgb());
            Assert.Equal(Color.FromArgb(30, 30, 30).ToArgb(), number.Back.ToArgb());
            Assert.True(theme.HasColor(TokenClassRegistry.IdentifierQuoted, registry));
            Assert.False(theme.HasColor(TokenClassRegistry.Number, registry));
        }

        [Fact]
        public void SavedThemes_LoadBackAndABrokenFileDoesNotStopTheOthers()
        {
            EditorTheme theme = EditorTheme.Parse(BuiltInThemes.Dark.ToJson());
            theme.Name = "My Dark";
            theme.Classes[TokenClassRegistry.String] = new ClassStyle { Fore = Color.FromArgb(1, 2, 3), Underline = true };
            File.WriteAllText(Path.Combine(folder, "a.json"), theme.ToJson());
            File.WriteAllText(Path.Combine(folder, "b.json"), "{ not json");

            var problems = new System.Collections.Generic.List<string>();
            var loaded = ThemeStore.LoadUserThemes(folder, problems);

            EditorTheme back = Assert.Single(loaded);
            Assert.Equal("My Dark", back.Name);
            Assert.True(back.IsDark);
            Assert.False(back.IsBuiltIn);
            Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), back.Classes[TokenClassRegistry.String].Fore.Value.ToArgb());
            Assert.True(back.Classes[TokenClassRegistry.String].Underline);
            Assert.Equal(BuiltInThemes.Dark.ChromeColor(EditorTheme.Selection).ToArgb(), back.ChromeColor(EditorTheme.Selection).ToArgb());
            Assert.StartsWith("b.json: ", Assert.Single(problems));
        }

        [Fact]
        public void ImportXshd_StoresATheme_AndItsWordsAsUserKeywords()
        {
            string xshd = Path.Combine(folder, "Monokai.xshd");
            File.WriteAllText(xshd, Xshd(13));
            string keywords = Path.Combine(folder, UserKeywordOverrides.FileName);
            string themes = Path.Combine(folder, "EditorThemes");

            ImportResult result = ThemeStore.ImportXshd(xshd, themes, keywords);

            Assert.Null(result.Error);
            Assert.Equal("Monokai", result.Theme.Name);
            Assert.True(result.Theme.IsDark);
            EditorTheme stored = Assert.Single(ThemeStore.LoadUserThemes(themes));
            var registry = TokenClassRegistry.BuiltIn;
            Assert.Equal(Color.FromArgb(0x27, 0x28, 0x22).ToArgb(), stored.ChromeColor(EditorTheme.Background).ToArgb());
            Assert.Equal(Color.FromArgb(0x75, 0x71, 0x5E).ToArgb(), stored.Resolve(TokenClassRegistry.CommentLine, registry).Fore.ToArgb());
            ResolvedStyle keyword = stored.Resolve(TokenClassRegistry.KeywordGeneral, registry);
            Assert.Equal(Color.FromArgb(0xF9, 0x26, 0x72).ToArgb(), keyword.Fore.ToArgb());
            Assert.True(keyword.Bold);
            Assert.True(XshdConverter.Contrast(stored.Resolve(TokenClassRegistry.KeywordDestructive, registry).Fore, Color.FromArgb(0x27, 0x28, 0x22)) >= 4.5);

            // FROM is already a keyword of that class; only the unknown word is added, in the keywords file's own shape.
            Assert.Equal(1, result.WordsAdded);
            UserEntry added = Assert.Single(UserKeywordOverrides.Load(keywords).Entries);
            Assert.Equal("FROBNICATE", added.Text);
            Assert.Equal(registry.IdOf(TokenClassRegistry.KeywordGeneral), added.ClassId);
            Assert.Equal(0, ThemeStore.ImportXshd(xshd, themes, keywords).WordsAdded);
        }

        [Fact]
        public void ImportXshd_RefusesFilesThatAreNoTheme()
        {
            string tooFew = Path.Combine(folder, "Lang.xshd");
            File.WriteAllText(tooFew, Xshd(11));
            string notXml = Path.Combine(folder, "Broken.xshd");
            File.WriteAllText(notXml, "<SyntaxDefinition");

            ImportResult few = ThemeStore.ImportXshd(tooFew, folder, null);
            Assert.Null(few.Theme);
            Assert.Contains("too few", few.Error);
            Assert.Contains("isn't XML", ThemeStore.ImportXshd(notXml, folder, null).Error);
            Assert.Empty(Directory.GetFiles(folder, "*.json"));
        }

        [Fact]
        public void ImportXshd_ABuiltInNameIsKeptApart()
        {
            string xshd = Path.Combine(folder, BuiltInThemes.DarkName + ".xshd");
            File.WriteAllText(xshd, Xshd(12));

            ImportResult result = ThemeStore.ImportXshd(xshd, folder, null);

            Assert.Equal(BuiltInThemes.DarkName + " (imported)", result.Theme.Name);
            Assert.Equal("RenleFen_Dark_(imported).json", Path.GetFileName(result.File));
        }

        [Fact]
        public void ThemeSelector_AutomaticFollowsTheSkinAndANamedThemeStays()
        {
            var mine = new EditorTheme { Name = "Mine" };
            var themes = BuiltInThemes.All.Concat(new[] { mine }).ToList();

            Assert.Same(BuiltInThemes.Dark, ThemeSelector.Resolve(ThemeSelector.Automatic, true, themes));
            Assert.Same(BuiltInThemes.Light, ThemeSelector.Resolve("", false, themes));
            Assert.Same(mine, ThemeSelector.Resolve("mine", true, themes));
            Assert.Same(BuiltInThemes.Light, ThemeSelector.Resolve("gone", false, themes));
            Assert.Equal(new[] { ThemeSelector.Automatic, BuiltInThemes.LightName, BuiltInThemes.DarkName, "Mine" }, ThemeSelector.Choices(themes));
        }
    }
}
