using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Editor;
using TalnoTo.Editor.Scintilla;
using Xunit;

namespace TalnoTo.Editor.Tests
{
    public class EditorTests : IDisposable
    {
        private const int IndicatorSearchMatch = 13;
        private readonly Form form = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(0, 0, 800, 500) };
        private readonly string folder = Path.Combine(Path.GetTempPath(), "editor-ui-" + Path.GetRandomFileName());

        public void Dispose()
        {
            form.Dispose();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        private IEditor Open(ScintillaEditorService service, string dialect, string text)
        {
            IEditor editor = service.CreateEditor(dialect);
            editor.Control.Dock = DockStyle.Fill;
            form.Controls.Add(editor.Control);
            form.Show();
            editor.Text = text;
            Pump(200);
            return editor;
        }

        private static ScintillaNET.Scintilla Scintilla(IEditor editor) => editor.Control.Controls.OfType<ScintillaNET.Scintilla>().Single();

        /// <summary>Types into the editor's text view as the keyboard does: Enter as a key, the rest as characters.</summary>
        private static void Type(IEditor editor, string text)
        {
            Control view = Descendants(Scintilla(editor)).OfType<RichTextBox>().Single();
            MethodInfo keyDown = view.GetType().GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo keyPress = view.GetType().GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (char c in text)
            {
                var down = new KeyEventArgs(c == '\n' ? Keys.Enter : Keys.None);
                keyDown.Invoke(view, new object[] { down });
                if (c != '\n' && !down.SuppressKeyPress)
                {
                    keyPress.Invoke(view, new object[] { new KeyPressEventArgs(c) });
                }
            }

            Pump(100);
        }

        private static IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void Editor_TypesSelectsGoesToALineAndReadsBackHighlightsAndBookmarks()
        {
            IEditor editor = Open(new ScintillaEditorService(null, null), "tsql", "SELECT id\nFROM orders\nWHERE id = 1\n");
            Assert.False(editor.IsModified);

            editor.CaretPosition = editor.TextLength;
            Type(editor, "DELETE FROM t WHERE x IN (1");

            Assert.Equal("DELETE FROM t WHERE x IN (1)", editor.GetLineText(3));
            Assert.True(editor.IsModified);
            Assert.Equal(4, editor.CaretLine);
            Assert.Equal(28, editor.CaretColumn);
            Assert.Equal(TokenClassRegistry.KeywordDestructive, editor.GetClassAt(editor.GetLineStart(3)));
            Assert.Equal(TokenClassRegistry.Number, editor.GetClassAt(editor.GetLineStart(3) + 26));

            editor.Select(editor.GetLineStart(1), 4);
            Assert.Equal("FROM", editor.SelectedText);
            Assert.Equal(TokenClassRegistry.KeywordGeneral, editor.GetClassAt(editor.Selection.Min));

            editor.GoToLine(2);
            Assert.Equal(3, editor.CaretLine);
            Assert.Equal(1, editor.CaretColumn);

            int orders = editor.Text.IndexOf("orders", StringComparison.Ordinal);
            editor.SetSearchHighlights(new[] { new EditorSelection(orders, orders + 6) });
            ScintillaNET.Scintilla scintilla = Scintilla(editor);
            Assert.NotEqual(0u, scintilla.IndicatorAllOnFor(orders + 5) & (1u << IndicatorSearchMatch));
            Assert.Equal(0u, scintilla.IndicatorAllOnFor(orders + 6) & (1u << IndicatorSearchMatch));

            editor.ToggleBookmark(2);
            editor.ToggleBookmark(0);
            Assert.Equal(new[] { 0, 2 }, editor.Bookmarks);
            Assert.Equal(0, editor.NextBookmark(2));
            Assert.Equal(2, editor.PreviousBookmark(0));
            editor.ToggleBookmark(0);
            Assert.Equal(new[] { 2 }, editor.Bookmarks);

            editor.ClearSearchHighlights();
            Assert.Equal(0u, scintilla.IndicatorAllOnFor(orders) & (1u << IndicatorSearchMatch));
        }

        [Fact]
        public void Editor_RestylesTheLinesBelowWhenACommentOpensOrCloses()
        {
            IEditor editor = Open(new ScintillaEditorService(null, null), "tsql", "SELECT 1\nSELECT 2\nSELECT 3");
            Assert.Equal(TokenClassRegistry.KeywordAction, editor.GetClassAt(editor.GetLineStart(2)));

            editor.CaretPosition = 0;
            Type(editor, "/*");
            Assert.Equal(TokenClassRegistry.CommentBlock, editor.GetClassAt(editor.GetLineStart(2)));

            editor.Delete(0, 2);
            Pump(100);
            Assert.Equal(TokenClassRegistry.KeywordAction, editor.GetClassAt(editor.GetLineStart(2)));
        }

        [Fact]
        public void Editor_BracketsInLiteralsDoNotPairAndAutoClosingSkipsThem()
        {
            IEditor editor = Open(new ScintillaEditorService(null, null), "tsql", "SELECT f(')', (1))");
            int open = editor.Text.IndexOf('(');
            Assert.Equal(editor.TextLength - 1, editor.FindMatchingBracket(open));
            Assert.Equal(-1, editor.FindMatchingBracket(editor.Text.IndexOf(')')));

            editor.Text = "SELECT '";
            editor.CaretPosition = editor.TextLength;
            Type(editor, "(");
            Assert.Equal("SELECT '(", editor.Text);
        }

        [Fact]
        public void Editor_ChangingTheDialectRelexes()
        {
            IEditor editor = Open(new ScintillaEditorService(null, null), "tsql", "# later\nSELECT `x`");
            Assert.Equal(TokenClassRegistry.VariableTemp, editor.GetClassAt(0));

            editor.DialectId = "mysql";
            Assert.Equal(TokenClassRegistry.CommentLine, editor.GetClassAt(3));
            Assert.Equal(TokenClassRegistry.IdentifierQuoted, editor.GetClassAt(editor.TextLength - 1));

            editor.DialectId = null;
            Assert.Equal(CommonDialectClassifier.DialectId, editor.DialectId);
        }

        [Fact]
        public void Service_ThemeFollowsTheSkinUnlessAThemeIsChosen()
        {
            var service = new ScintillaEditorService(null, null);
            IEditor editor = Open(service, "tsql", "SELECT 1");
            var styles = Scintilla(editor).Styles;

            service.ApplySkinLightness(true);
            Assert.True(service.IsDarkTheme);
            Assert.Equal(BuiltInThemes.DarkName, service.ThemeName);
            Assert.Equal(BuiltInThemes.Dark.ChromeColor(EditorTheme.Background).ToArgb(), styles[ScintillaNET.Style.Default].BackColor.ToArgb());
            byte action = service.Registry.IdOf(TokenClassRegistry.KeywordAction);
            Assert.Equal(BuiltInThemes.Dark.Resolve(TokenClassRegistry.KeywordAction, service.Registry).Fore.ToArgb(), styles[action].ForeColor.ToArgb());

            service.SetThemeChoice(BuiltInThemes.LightName);
            service.ApplySkinLightness(true);
            Assert.Equal(BuiltInThemes.LightName, service.ThemeName);
            Assert.Equal(Color.White.ToArgb(), styles[ScintillaNET.Style.Default].BackColor.ToArgb());

            ((ScintillaEditor)editor).ThemeOverride = BuiltInThemes.Dark;
            service.SetThemeChoice(ThemeSelector.Automatic);
            service.ApplySkinLightness(false);
            Assert.Equal(BuiltInThemes.Dark.ChromeColor(EditorTheme.Background).ToArgb(), styles[ScintillaNET.Style.Default].BackColor.ToArgb());

            editor.Dispose();
            service.ApplySkinLightness(true);
        }

        [Fact]
        public void Service_AppliesUserKeywordsAndImportsXshdThemes()
        {
            Directory.CreateDirectory(folder);
            string keywords = Path.Combine(folder, UserKeywordOverrides.FileName);
            File.WriteAllText(keywords, "{ \"entries\": [ { \"text\": \"orders\", \"class\": \"Object.Table\" } ] }");
            string themes = Path.Combine(folder, "EditorThemes");
            var service = new ScintillaEditorService(keywords, themes);
            IEditor editor = Open(service, "tsql", "SELECT id FROM orders");
            Assert.Equal(TokenClassRegistry.ObjectTable, editor.GetClassAt(editor.TextLength - 1));
            Assert.Equal(2, service.AllThemes.Count);

            string xshd = Path.Combine(folder, "Monokai.xshd");
            File.WriteAllText(xshd, ThemeTests.Xshd(13));
            ImportResult result = service.ImportXshd(xshd);

            Assert.Equal("Monokai", result.Theme.Name);
            Assert.Equal(new[] { ThemeSelector.Automatic, BuiltInThemes.LightName, BuiltInThemes.DarkName, "Monokai" }, ThemeSelector.Choices(service.AllThemes));
            service.SetThemeChoice("Monokai");
            Assert.Equal("Monokai", service.ThemeName);
            Assert.True(service.IsDarkTheme);
            Assert.Equal(Color.FromArgb(0x27, 0x28, 0x22).ToArgb(), Scintilla(editor).Styles[ScintillaNET.Style.Default].BackColor.ToArgb());
            // The imported word joined the user keywords; the user's own word still colours.
            Assert.Equal(2, UserKeywordOverrides.Load(keywords).Entries.Count);
            Assert.Equal(TokenClassRegistry.ObjectTable, editor.GetClassAt(editor.TextLength - 1));
        }

        [Fact]
        public void Annotations_AKindOnlyReplacesItsOwnNotes()
        {
            IEditor editor = Open(new ScintillaEditorService(null, null), "tsql", "SELECT 1\nSELECT 2\nSELECT 3");
            editor.SetAnnotation(0, "hint", SquiggleKind.Hint);
            editor.SetAnnotation(0, "maybe", SquiggleKind.InfoSuggestion);
            Assert.Equal("hint", editor.GetAnnotationAt(0));

            editor.SetAnnotations(new Dictionary<int, string> { [0] = "bad", [1] = "worse" }, SquiggleKind.Error);
            Assert.Equal("hint", editor.GetAnnotationAt(0));
            Assert.Equal("worse", editor.GetAnnotationAt(1));

            editor.SetAnnotations(new Dictionary<int, string> { [2] = "new" }, SquiggleKind.Error);
            Assert.Null(editor.GetAnnotationAt(1));
            Assert.Equal("new", editor.GetAnnotationAt(2));
            editor.ClearAnnotations(SquiggleKind.Hint);
            Assert.Null(editor.GetAnnotationAt(0));
            Assert.Equal("new", editor.GetAnnotationAt(2));
        }

        [Fact]
        public void Folds_RegionsGiveHeadersThatCollapseAndExpand()
        {
            IEditor editor = Open(new ScintillaEditorService(null, null), "tsql", "BEGIN\n  SELECT 1\n  BEGIN\n    SELECT 2\n  END\nEND\nGO");
            editor.SetFoldRegions(new[] { new FoldRegion(0, 5), new FoldRegion(2, 4), new FoldRegion(6, 9) });

            Assert.Equal(0, editor.GetFoldHeader(0));
            Assert.Equal(2, editor.GetFoldHeader(3));
            Assert.Equal(0, editor.GetFoldHeader(1));
            Assert.Equal(-1, editor.GetFoldHeader(6));

            editor.SetFoldCollapsed(2, true);
            Assert.True(editor.IsFoldCollapsed(2));
            Assert.False(editor.IsFoldCollapsed(0));
            editor.SetFoldCollapsed(1, true);
            Assert.False(editor.IsFoldCollapsed(1));
            editor.ExpandAllFolds();
            Assert.False(editor.IsFoldCollapsed(2));
        }

        [Fact]
        public void TabOnALargeSelection_IndentsEveryLineAndKeepsBookmarks()
        {
            string text = string.Join("\n", Enumerable.Range(1, 70).Select(i => "SELECT " + i)) + "\n";
            IEditor editor = Open(new ScintillaEditorService(null, null), "tsql", text);
            editor.Options.UseTabs = false;
            editor.Options.NotifyChanged();
            editor.ToggleBookmark(10);
            editor.Select(0, editor.GetLineStart(70));

            var down = new KeyEventArgs(Keys.Tab);
            Control view = Descendants(Scintilla(editor)).OfType<RichTextBox>().Single();
            view.GetType().GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { down });

            Assert.True(down.Handled);
            Assert.Equal("    SELECT 1\n", editor.GetLineText(0));
            Assert.Equal("    SELECT 70\n", editor.GetLineText(69));
            Assert.Equal(new[] { 10 }, editor.Bookmarks);
            Assert.StartsWith("SELECT 1\n    SELECT 2\n", editor.SelectedText);
            editor.Undo();
            Assert.Equal(text, editor.Text);
        }
    }
}
