using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.Editor;

/// <summary>One lexer style class: foreground/background colors plus the usual emphasis flags.
/// Any member may be omitted, in which case it is inherited from a base class and, failing that,
/// falls back to the theme default in <see cref="EditorTheme.Resolve"/>.</summary>
public sealed class ClassStyle
{
    public Color? Fore { get; set; }
    public Color? Back { get; set; }
    public bool? Bold { get; set; }
    public bool? Italic { get; set; }
    public bool? Underline { get; set; }

    /// <summary>True if this class uses a built-in fallback rather than a user-chosen color.
    /// Read by <see cref="EditorTheme.Parse"/> and written by <see cref="EditorTheme.ToJson"/> when set.</summary>
    public bool Derived { get; set; }
}

/// <summary>
/// The theme model behind the editor: fixed chrome colors (background, caret, selection,
/// margins, brace match, bookmark, markers/squiggles, search, snippets, annotations) plus
/// per-token-class style overrides. <see cref="Parse"/>/<see cref="Load"/> read a theme file and
/// <see cref="ToJson"/> writes one back in the same shape.
/// </summary>
public sealed class EditorTheme
{
    public const string Background = "background";
    public const string Text = "text";
    public const string Caret = "caret";
    public const string CurrentLine = "currentLine";
    public const string Selection = "selection";
    public const string LineNumber = "lineNumber";
    public const string LineNumberBack = "lineNumberBack";
    public const string FoldMargin = "foldMargin";
    public const string FoldMarker = "foldMarker";
    public const string BraceMatchFore = "braceMatchFore";
    public const string BraceMatchBack = "braceMatchBack";
    public const string BraceBadFore = "braceBadFore";
    public const string BraceBadBack = "braceBadBack";
    public const string Bookmark = "bookmark";
    public const string MarkerError = "markerError";
    public const string MarkerWarning = "markerWarning";
    public const string MarkerCurrent = "markerCurrent";
    public const string SquiggleError = "squiggleError";
    public const string SquiggleWarning = "squiggleWarning";
    public const string SquiggleUnresolved = "squiggleUnresolved";
    public const string SquiggleInfo = "squiggleInfo";
    public const string SearchHighlight = "searchHighlight";
    public const string SnippetField = "snippetField";
    public const string AnnotationText = "annotationText";
    public const string AnnotationError = "annotationError";
    public const string AnnotationWarning = "annotationWarning";
    public const string AnnotationInfo = "annotationInfo";

    /// <summary>The theme choice that stands when no other can be offered.</summary>
    public const string BuiltInName = BuiltInThemes.LightName;

    public string Name { get; set; }
    public string? Author { get; set; }
    public string? Description { get; set; }
    public bool IsDark { get; set; }

    /// <summary>True for the bundled themes (<see cref="BuiltInThemes"/>); ignored by serialization.</summary>
    public bool IsBuiltIn { get; set; }

    public Dictionary<string, Color> Chrome { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, ClassStyle> Classes { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The non-token chrome color for <paramref name="key"/> (one of the public constants):
    /// the theme's own value if present, otherwise a built-in or derived fallback. The caret is
    /// always picked for contrast against the background.</summary>
    public Color ChromeColor(string key)
    {
        if (key == Caret)
        {
            return CaretColors.Pick(ChromeColor(Background));
        }

        if (Chrome.TryGetValue(key, out var value))
        {
            return value;
        }

        return key switch
        {
            Background => IsDark ? Color.FromArgb(30, 30, 30) : Color.White,
            Text => IsDark ? Color.FromArgb(224, 224, 224) : Color.Black,
            CurrentLine => Mix(ChromeColor(Text), ChromeColor(Background), 0.07),
            Selection => IsDark ? Color.FromArgb(38, 79, 120) : Color.FromArgb(173, 216, 230),
            LineNumber or FoldMarker => Mix(ChromeColor(Text), ChromeColor(Background), 0.50),
            LineNumberBack or FoldMargin => ChromeColor(Background),
            BraceMatchFore or AnnotationText => ChromeColor(Text),
            BraceMatchBack => ChromeColor(Selection),
            BraceBadFore => Color.White,
            BraceBadBack => Color.FromArgb(208, 48, 48),
            Bookmark or SquiggleInfo => Color.FromArgb(59, 130, 246),
            MarkerError or SquiggleError or SquiggleUnresolved => Color.FromArgb(220, 38, 38),
            MarkerWarning or SquiggleWarning => Color.FromArgb(217, 119, 6),
            MarkerCurrent => Color.FromArgb(22, 163, 74),
            SearchHighlight => IsDark ? Color.FromArgb(224, 168, 26) : Color.FromArgb(245, 194, 27),
            SnippetField => IsDark ? Color.FromArgb(76, 154, 255) : Color.FromArgb(37, 99, 235),
            AnnotationError => Mix(Color.FromArgb(220, 38, 38), ChromeColor(Background), 0.22),
            AnnotationWarning => Mix(Color.FromArgb(217, 119, 6), ChromeColor(Background), 0.22),
            AnnotationInfo => Mix(Color.FromArgb(59, 130, 246), ChromeColor(Background), 0.22),
            _ => ChromeColor(Text),
        };
    }

    /// <summary>Linear blend of <paramref name="a"/> over <paramref name="b"/> at <paramref name="wa"/> (0..1).</summary>
    private static Color Mix(Color a, Color b, double wa) => Color.FromArgb(
        (int)(a.R * wa + b.R * (1 - wa)),
        (int)(a.G * wa + b.G * (1 - wa)),
        (int)(a.B * wa + b.B * (1 - wa)));

    /// <summary>The resolved style for a lexer class name: set members of
    /// <paramref name="className"/> itself, then of its bases, then the theme default.
    /// <paramref name="registry"/> supplies the inheritance chain; the returned flags are always
    /// concrete, never half-specified.</summary>
    public ResolvedStyle Resolve(string className, TokenClassRegistry registry)
    {
        Color? fore = null, back = null;
        bool? bold = null, italic = null, underline = null;
        foreach (var cls in registry.InheritanceChain(className))
        {
            if (!Classes.TryGetValue(cls.Name, out var s))
            {
                continue;
            }

            fore ??= s.Fore;
            back ??= s.Back;
            bold ??= s.Bold;
            italic ??= s.Italic;
            underline ??= s.Underline;
        }

        return new ResolvedStyle
        {
            Fore = fore ?? ChromeColor(Text),
            Back = back ?? ChromeColor(Background),
            Bold = bold ?? false,
            Italic = italic ?? false,
            Underline = underline ?? false,
        };
    }

    /// <summary>True if <paramref name="className"/> or any of its bases has an explicit foreground
    /// color in the theme.</summary>
    public bool HasColor(string className, TokenClassRegistry registry) =>
        registry.InheritanceChain(className).Any(cls => Classes.ContainsKey(cls.Name) && Classes[cls.Name].Fore is not null);

    /// <summary>Parses a theme from JSON. Tolerant of unknown keys; unknown/missing chrome keys
    /// simply fall back via <see cref="ChromeColor"/>.</summary>
    public static EditorTheme Parse(string json)
    {
        var root = JObject.Parse(json);
        var theme = new EditorTheme
        {
            Name = (string?)root[ChromeThemeKeys.Name] ?? LocalizedStrings.DefaultThemeName,
            Author = (string?)root[ChromeThemeKeys.Author],
            Description = (string?)root[ChromeThemeKeys.Description],
            IsDark = string.Equals((string?)root[ChromeThemeKeys.Appearance], ChromeThemeKeys.AppearanceValues.Dark, StringComparison.OrdinalIgnoreCase),
        };

        if (root[ChromeThemeKeys.Sections.Chrome] is JObject chrome)
        {
            foreach (var prop in chrome.Properties())
            {
                if (TryParseColor((string?)prop.Value, out var color))
                {
                    theme.Chrome[prop.Name] = color;
                }
            }
        }

        if (root[ChromeThemeKeys.Sections.Styles] is JObject styles)
        {
            foreach (var prop in styles.Properties())
            {
                var cs = new ClassStyle();
                if (TryParseColor((string?)prop.Value[ChromeThemeKeys.StyleProperty.fore], out var c))
                {
                    cs.Fore = c;
                }

                if (TryParseColor((string?)prop.Value[ChromeThemeKeys.StyleProperty.back], out c))
                {
                    cs.Back = c;
                }

                if (prop.Value[ChromeThemeKeys.StyleProperty.bold] is not null)
                {
                    cs.Bold = (bool)prop.Value[ChromeThemeKeys.StyleProperty.bold];
                }

                if (prop.Value[ChromeThemeKeys.StyleProperty.italic] is not null)
                {
                    cs.Italic = (bool)prop.Value[ChromeThemeKeys.StyleProperty.italic];
                }

                if (prop.Value[ChromeThemeKeys.StyleProperty.underline] is not null)
                {
                    cs.Underline = (bool)prop.Value[ChromeThemeKeys.StyleProperty.underline];
                }

                if (prop.Value[ChromeThemeKeys.StyleProperty.derived] is not null)
                {
                    cs.Derived = (bool)prop.Value[ChromeThemeKeys.StyleProperty.derived];
                }

                theme.Classes[prop.Name] = cs;
            }
        }

        return theme;
    }

    /// <summary>The inverse of <see cref="Parse"/>: this theme as an indented JSON document in the
    /// shape <see cref="Load"/>/<see cref="Parse"/> reads back. Only set colors and true flags are
    /// written for each class; chrome keys are sorted alphabetically for stable diffs.
    /// <see cref="IsBuiltIn"/> is not serialized.</summary>
    public string ToJson()
    {
        static string Hex(Color c) => $"#{c.R:x2}{c.G:x2}{c.B:x2}";
        var root = new JObject
        {
            [ChromeThemeKeys.Name] = Name,
            [ChromeThemeKeys.Author] = Author,
            [ChromeThemeKeys.Description] = Description,
            [ChromeThemeKeys.Appearance] = IsDark ? ChromeThemeKeys.AppearanceValues.Dark : ChromeThemeKeys.AppearanceValues.Light,
        };
        var chrome = new JObject();
        foreach (var entry in Chrome.OrderBy(e => e.Key, StringComparer.OrdinalIgnoreCase))
        {
            chrome[entry.Key] = Hex(entry.Value);
        }

        root[ChromeThemeKeys.Sections.Chrome] = chrome;
        var styles = new JObject();
        foreach (var entry in Classes)
        {
            var so = new JObject();
            if (entry.Value.Fore is { } fore)
            {
                so[ChromeThemeKeys.StyleProperty.fore] = Hex(fore);
            }

            if (entry.Value.Back is { } back)
            {
                so[ChromeThemeKeys.StyleProperty.back] = Hex(back);
            }

            if (entry.Value.Bold == true)
            {
                so[ChromeThemeKeys.StyleProperty.bold] = true;
            }

            if (entry.Value.Italic == true)
            {
                so[ChromeThemeKeys.StyleProperty.italic] = true;
            }

            if (entry.Value.Underline == true)
            {
                so[ChromeThemeKeys.StyleProperty.underline] = true;
            }

            if (entry.Value.Derived)
            {
                so[ChromeThemeKeys.StyleProperty.derived] = true;
            }

            styles[entry.Key] = so;
        }

        root[ChromeThemeKeys.Sections.Styles] = styles;
        return root.ToString(Formatting.Indented);
    }

    public static EditorTheme Load(string path) => Parse(File.ReadAllText(path));

    /// <summary>Accepts "#rrggbb"/"#rrggbbaa" only. A malformed/unrecognized value simply leaves
    /// the slot unset.</summary>
    private static bool TryParseColor(string? value, out Color color)
    {
        color = Color.Empty;
        if (string.IsNullOrEmpty(value) || value[0] != '#' || value.Length is not (7 or 9))
        {
            return false;
        }

        try
        {
            if (value.Length == 9)
            {
                var rgba = Convert.ToUInt32(value.Substring(1), 16);
                color = Color.FromArgb((int)(rgba & 0xFF), (int)(rgba >> 24), (int)((rgba >> 16) & 0xFF), (int)((rgba >> 8) & 0xFF));
                return true;
            }

            color = ColorTranslator.FromHtml(value);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}

/// <summary>
/// Picks a readable caret color - white or black - against a theme's background: the palette is
/// fixed, only the choice adapts to the background.
/// </summary>
public static class CaretColors
{
    /// <summary>White or black, whichever has the higher WCAG contrast ratio against
    /// <paramref name="background"/>; black on a tie.</summary>
    public static Color Pick(Color background)
    {
        var luminance = Luminance(background);
        var againstBlack = (luminance + 0.05) / 0.05;
        return 1.05 / (luminance + 0.05) > againstBlack ? Color.White : Color.Black;
    }

    /// <summary>WCAG 2.x contrast ratio between two colors, 1:1 (identical) through 21:1 (black/white).</summary>
    public static double Contrast(Color a, Color b)
    {
        var la = Luminance(a);
        var lb = Luminance(b);
        return (Math.Max(la, lb) + 0.05) / (Math.Min(la, lb) + 0.05);
    }

    /// <summary>WCAG 2.x relative luminance, 0 (black) – 1 (white).</summary>
    public static double Luminance(Color color)
    {
        double Channel(int c)
        {
            var v = c / 255.0;
            return v <= 0.03928 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4);
        }

        return (0.2126 * Channel(color.R)) + (0.7152 * Channel(color.G)) + (0.0722 * Channel(color.B));
    }
}

/// <summary>
/// The bundled light and dark themes, parsed once on first use, plus any further themes shipped
/// as embedded resources.
/// </summary>
public static class BuiltInThemes
{
    public const string LightName = "RenleFen Light";
    public const string DarkName = "RenleFen Dark";

    private const string ResourcePrefix = "TalnoTo.Editor.Resources.Themes.";

    private static readonly object Gate = new();
    private static EditorTheme? light, dark;
    private static List<EditorTheme>? all;

    public static EditorTheme Light { get { lock (Gate) { return light ??= EditorTheme.Parse(KeywordRegistry.ReadEmbedded(LightName + ".json")); } } }

    public static EditorTheme Dark { get { lock (Gate) { return dark ??= EditorTheme.Parse(KeywordRegistry.ReadEmbedded(DarkName + ".json")); } } }

    /// <summary>The two themes above plus every embedded JSON theme under the themes resource
    /// folder. The two are first, the rest follow alphabetically by name.</summary>
    public static IReadOnlyList<EditorTheme> All
    {
        get
        {
            lock (Gate)
            {
                if (all is not null)
                {
                    return all;
                }

                List<EditorTheme> list = [Light, Dark];
                var extras = new List<EditorTheme>();
                var assembly = typeof(BuiltInThemes).Assembly;
                foreach (var resource in assembly.GetManifestResourceNames().Where(n => n.StartsWith(ResourcePrefix, StringComparison.Ordinal) && n.EndsWith(".json", StringComparison.Ordinal)))
                {
                    using var reader = new StreamReader(assembly.GetManifestResourceStream(resource)!, System.Text.Encoding.UTF8);
                    extras.Add(EditorTheme.Parse(reader.ReadToEnd()));
                }

                list.AddRange(extras.OrderBy(t => t.Name, StringComparer.OrdinalIgnoreCase));
                foreach (var theme in list)
                {
                    theme.IsBuiltIn = true;
                }

                return all = list;
            }
        }
    }

    public static EditorTheme? Find(string name) => All.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>The built-in theme matching <paramref name="darkSkin"/>.</summary>
    public static EditorTheme ForSkin(bool darkSkin) => darkSkin ? Dark : Light;

    /// <summary>True if <paramref name="surface"/> is a dark surface (Rec.601 luma below 128).</summary>
    public static bool IsDarkSurface(Color surface) => ((surface.R * 299) + (surface.G * 587) + (surface.B * 114)) / 1000 < 128;
}
