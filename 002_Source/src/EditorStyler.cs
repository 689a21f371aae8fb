using System.Drawing;
using ScintillaNET;

namespace TalnoTo.Editor.Scintilla
{
    /// <summary>
    /// Puts a theme onto a Scintilla control: the font, one style per token class (the style
    /// number is the class id), the fixed styles, margins, markers, indicators and annotation styles.
    /// </summary>
    internal static class EditorStyler
    {
        // Markers 0-3 (ScintillaEditor: bookmark, search match, error line, current statement).
        private const int MarkerSearchMatch = 1;
        private const int MarkerError = 2;
        private const int MarkerCurrent = 3;

        public static void Apply(ScintillaNET.Scintilla scintilla, EditorTheme theme, TokenClassRegistry registry, string fontFamily, float fontSize)
        {
            Color background = theme.ChromeColor(EditorTheme.Background);
            Color text = theme.ChromeColor(EditorTheme.Text);

            scintilla.StyleResetDefault();
            Style basis = scintilla.Styles[Style.Default];
            basis.Font = fontFamily;
            basis.SizeF = fontSize;
            basis.ForeColor = text;
            basis.BackColor = background;
            scintilla.StyleClearAll();

            foreach (TokenClassInfo cls in registry.Classes)
            {
                ResolvedStyle resolved = theme.Resolve(cls.Name, registry);
                Style style = scintilla.Styles[cls.Id];
                style.ForeColor = resolved.Fore;
                style.BackColor = resolved.Back;
                style.Bold = resolved.Bold;
                style.Italic = resolved.Italic;
                style.Underline = resolved.Underline;
            }

            Style lineNumber = scintilla.Styles[Style.LineNumber];
            lineNumber.ForeColor = theme.ChromeColor(EditorTheme.LineNumber);
            lineNumber.BackColor = theme.ChromeColor(EditorTheme.LineNumberBack);
            Style braceLight = scintilla.Styles[Style.BraceLight];
            braceLight.ForeColor = theme.ChromeColor(EditorTheme.BraceMatchFore);
            braceLight.BackColor = theme.ChromeColor(EditorTheme.BraceMatchBack);
            braceLight.Bold = true;
            Style braceBad = scintilla.Styles[Style.BraceBad];
            braceBad.ForeColor = theme.ChromeColor(EditorTheme.BraceBadFore);
            braceBad.BackColor = theme.ChromeColor(EditorTheme.BraceBadBack);
            braceBad.Bold = true;

            AnnotationStyle(scintilla.Styles[ScintillaEditor.StyleAnnotationError], theme, EditorTheme.AnnotationError);
            AnnotationStyle(scintilla.Styles[ScintillaEditor.StyleAnnotationWarning], theme, EditorTheme.AnnotationWarning);
            AnnotationStyle(scintilla.Styles[ScintillaEditor.StyleAnnotationHint], theme, EditorTheme.AnnotationInfo);
            AnnotationStyle(scintilla.Styles[ScintillaEditor.StyleAnnotationSuggestion], theme, EditorTheme.AnnotationInfo);

            Color foldMargin = theme.ChromeColor(EditorTheme.FoldMargin);
            scintilla.Margins[1].BackColor = theme.ChromeColor(EditorTheme.LineNumberBack);
            scintilla.Margins[2].BackColor = foldMargin;
            scintilla.SetFoldMarginColor(true, foldMargin);

            MarkerStyle(scintilla.Markers[ScintillaEditor.MarkerBookmark], MarkerSymbol.Bookmark, theme.ChromeColor(EditorTheme.Bookmark));
            MarkerStyle(scintilla.Markers[MarkerSearchMatch], MarkerSymbol.ShortArrow, theme.ChromeColor(EditorTheme.SearchHighlight));
            MarkerStyle(scintilla.Markers[MarkerError], MarkerSymbol.Circle, theme.ChromeColor(EditorTheme.MarkerError));
            MarkerStyle(scintilla.Markers[MarkerCurrent], MarkerSymbol.Arrow, theme.ChromeColor(EditorTheme.MarkerCurrent));
            Color foldMarker = theme.ChromeColor(EditorTheme.FoldMarker);
            for (int marker = Marker.FolderEnd; marker <= Marker.FolderOpen; marker++)
            {
                scintilla.Markers[marker].SetForeColor(foldMargin);
                scintilla.Markers[marker].SetBackColor(foldMarker);
            }

            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorError], ScintillaNET.IndicatorStyle.Squiggle, theme.ChromeColor(EditorTheme.SquiggleError));
            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorWarning], ScintillaNET.IndicatorStyle.Squiggle, theme.ChromeColor(EditorTheme.SquiggleWarning));
            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorSuggestion], ScintillaNET.IndicatorStyle.Dots, theme.ChromeColor(EditorTheme.SquiggleInfo));
            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorHint], ScintillaNET.IndicatorStyle.Dots, theme.ChromeColor(EditorTheme.SquiggleUnresolved));
            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorAutoClose], ScintillaNET.IndicatorStyle.Hidden, text);
            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorSearchMatch], ScintillaNET.IndicatorStyle.FullBox, theme.ChromeColor(EditorTheme.SearchHighlight));
            scintilla.Indicators[ScintillaEditor.IndicatorSearchMatch].Alpha = 110;
            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorSnippetMandatory], ScintillaNET.IndicatorStyle.Box, theme.ChromeColor(EditorTheme.SnippetField));
            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorSnippetOptional], ScintillaNET.IndicatorStyle.Dots, theme.ChromeColor(EditorTheme.SnippetField));
            IndicatorStyle(scintilla.Indicators[ScintillaEditor.IndicatorSnippetChoice], ScintillaNET.IndicatorStyle.RoundBox, theme.ChromeColor(EditorTheme.SnippetField));
        }

        private static void AnnotationStyle(Style style, EditorTheme theme, string backKey)
        {
            style.ForeColor = theme.ChromeColor(EditorTheme.AnnotationText);
            style.BackColor = theme.ChromeColor(backKey);
            style.Italic = true;
        }

        private static void MarkerStyle(Marker marker, MarkerSymbol symbol, Color color)
        {
            marker.Symbol = symbol;
            marker.SetForeColor(color);
            marker.SetBackColor(color);
        }

        private static void IndicatorStyle(Indicator indicator, ScintillaNET.IndicatorStyle style, Color color)
        {
            indicator.Style = style;
            indicator.ForeColor = color;
        }
    }
}
