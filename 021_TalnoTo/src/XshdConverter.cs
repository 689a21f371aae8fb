/*
 * Turns an AvalonEdit XSHD document into an EditorTheme plus per-class word lists, and records
 * every skipped element or unusable colour in the result's Unmapped list. Convert parses the XML
 * and rejects it unless the root is SyntaxDefinition and it names at least 12 distinct known Color
 * names. It then reads chrome colours from the Default element's children and maps RuleSet and
 * Color elements onto style classes through the two lookup tables. Keyword classes not read from
 * the file get hue-rotated variants of the foreground, and collected words are checked against the
 * keyword database. Hex, Mix, Rotated and RgbFromHsl parse and derive colours, and Contrast drives
 * Rotated's lightness search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace TalnoTo.Editor
{
    /// <summary>
    /// Converts an AvalonEdit XSHD highlighting-theme document to RenleFen's native editor theme.
    /// Everything that cannot be mapped is reported back in Unmapped.
    /// </summary>
    public static class XshdConverter
    {
        /// <summary>XSHD color name -> native style class.</summary>
        public static readonly IReadOnlyDictionary<string, string> GroupToClass =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"highlighting", "Default"},
                {"highlighting-comment", "Comment.Line"}, {"highlighting-comment-javadoc", "Comment.Block"},
                {"highlighting-comment-javadoc-keyword", "Comment.Block"}, {"highlighting-constant", "Number"},
                {"highlighting-constant-atsign", "Variable"}, {"highlighting-constant-character", "String"},
                {"highlighting-constant-ezsqloption", "Option.Session"}, {"highlighting-constant-narrative", "Directive.Value"},
                {"highlighting-constant-number", "Number"}, {"highlighting-function", "Object.Function"},
                {"highlighting-function-builtin", "Function.Builtin"}, {"highlighting-keyword", "Keyword.General"},
                {"highlighting-keyword-operator", "Operator"}, {"highlighting-label", "Directive.Name"},
                {"highlighting-label-formula", "Directive.Value"}, {"highlighting-label-formula-character", "String"},
                {"highlighting-label-formula-number", "Number"}, {"highlighting-label-formula-string", "String"},
                {"highlighting-label-formula-string-escape-character", "String"},
                {"/*docvar", "/*docvar"}, {"highlighting-separator-curly", "htmldecl"},
                {"highlighting-separator-round", "Punctuation"}, {"highlighting-separator-square", "Identifier.Quoted"},
            };

        /// <summary>
        /// Keys are RuleSet names, matched case-insensitively. Only these three RuleSets are
        /// styled, and any other RuleSet is reported as unmapped.
        /// </summary>
        private static readonly Dictionary<string, string> OptionNameToClass =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"AtSignVar", "w"}, {"DollarSignVar", "dw"}, {"PelParam", "PelParam"},
            };

        /// <summary>Classes whose words are not collected.</summary>
        private static readonly HashSet<string> ReservedCharsSets = new HashSet<string> {"/*docvar", "htmldecl"};

        /// <summary>
        /// Returns early with only NotATheme set when the text is not XML or does not look like a
        /// compatible theme. Theme is assigned only after every step has run.
        /// </summary>
        public static XshdConversion Convert(string xml, string name)
        {
            var result = new XshdConversion();

            XDocument doc;
            // A parse failure of any kind becomes the NotATheme message instead of propagating.
            try { doc = XDocument.Parse(xml); }
            catch (Exception ex) { result.NotATheme = "That file isn't XML: " + ex.Message; return result; }
            var root = doc.Root;
            // Comparing LocalName ignores any namespace on the root element.
            if (root == null || root.Name.LocalName != "SyntaxDefinition")
            { result.NotATheme = "That's not an AvalonEdit syntax-highlighting theme (no <SyntaxDefinition> root)."; return result; }

            // Sanity gate before any mapping: require at least 12 known colour names.
            var colouredPaths = root.Descendants("Color").Where(e => GroupToClass.ContainsKey((string)e.Attribute("name") ?? "")).Select(e => (string)e.Attribute("name")).Distinct(StringComparer.OrdinalIgnoreCase).Count();
            // Names are counted distinct and case-insensitively, so one known name repeated twelve
            // times fails the gate. A Color with no name becomes "", which is not a key, so it
            // never counts.
            if (colouredPaths < 12)
            { result.NotATheme = "The .xshd \"" + (string)root.Attribute("name") + "\" names too few of RenleFen's token classes - it looks like a highlighting file for a different grammar."; return result; }

            var defaults = root.Element("Default") ?? new XElement("Default");
            Color fore = Hex(defaults.Element(Cl.Default), "color", Color.Black, result, "Foreground");
            Color back = Hex(defaults.Element(Cl.Default), "bgcolor", Color.White, result, "Background");
            // isDark depends only on the background and selects the caret fallback and the
            // annotation text colour.
            bool isDark = BuiltInThemes.IsDarkSurface(back);
            // The fallback is a halfway blend. For black on white, 0*0.5 + 255*0.5 = 127.5
            // truncates to 127, giving (127,127,127).
            Color line = Hex(defaults.Element("LineNumbers"), "color", Mix(fore, back, 0.5), result, "LineNumbers/foreground");
            Color lineNumberBack = Hex(defaults.Element("LineNumbers"), "bgcolor", back, result, "LineNumbers/background");
            Color caret = Hex(defaults.Element("Caret"), "bgcolor", isDark ? Color.FromArgb(38, 79, 120) : Color.FromArgb(173, 216, 230), result, "Caret/color");
            // The inner Hex runs first and becomes the fallback for SearchMarkers. Both are
            // evaluated, so an unusable MatchedText colour is reported even when SearchMarkers is
            // valid.
            Color markerBack = Hex(defaults.Element("SearchMarkers"), "color", Hex(defaults.Element("MatchedText"), "color", Color.Gray, result, "MatchedText/bgcolor"), result, "SearchMarkers/background");
            Color fold = Hex(defaults.Element("Folding"), "color", Color.FromArgb(208, 48, 48), result, "Folding/color");

            var theme = new EditorTheme { Name = name, Author = "(converted from .xshd)", IsDark = isDark,
                Description = "Converted from an AvalonEdit highlighting theme: " + name };
            theme.Chrome[EditorTheme.Background] = back;
            theme.Chrome[EditorTheme.Text] = fore;
            // Mixes 7% foreground into the background. White on (30,30,30) gives 255*0.07 +
            // 30*0.93 = 45.75, which truncates to 45 per channel.
            theme.Chrome[EditorTheme.CurrentLine] = Mix(fore, back, 0.07);
            // The caret colour is also reused as the brace-match background.
            theme.Chrome[EditorTheme.Selection] = caret;
            theme.Chrome[EditorTheme.LineNumberBack] = lineNumberBack;
            theme.Chrome[EditorTheme.LineNumber] = line;
            theme.Chrome[EditorTheme.FoldMargin] = lineNumberBack;
            theme.Chrome[EditorTheme.SearchHighlight] = markerBack;
            theme.Chrome[EditorTheme.AnnotationText] = isDark ? Color.White : Color.Black;
            theme.Chrome[EditorTheme.BraceMatchBack] = caret;
            theme.Chrome[EditorTheme.BraceMatchFore] = Color.White;
            theme.Chrome[EditorTheme.BraceBadBack] = fold;
            theme.Chrome[EditorTheme.Caret] = fore;
            // Annotation colours: red/orange/blue as a tint of this background.
            theme.Chrome[EditorTheme.AnnotationError] = Mix(Color.FromArgb(220, 38, 38), back, 0.22);
            // Each annotation colour is 22% of the base hue over the background. The error red
            // (220,38,38) on white becomes (247,207,207).
            theme.Chrome[EditorTheme.AnnotationWarning] = Mix(Color.FromArgb(217, 119, 6), back, 0.22);
            theme.Chrome[EditorTheme.AnnotationInfo] = Mix(Color.FromArgb(59, 130, 246), back, 0.22);

            // These are written before the Color loop, so a mapped Color element naming the same
            // class replaces them.
            theme.Classes[Cl.Default] = new ClassStyle { Fore = fore };
            theme.Classes[Cl.Identifier] = new ClassStyle { Fore = fore };
            theme.Classes[Cl.ObjectColumn] = new ClassStyle { Fore = fore };
            var none = root.Element("NONE");
            if (none != null) theme.Classes[Cl.ObjectTable] = ClassStyleFrom(none, fore, result, "NONE");
            // Despite its name, the loop variable holds RuleSet elements. A RuleSet without a name
            // gives a null path and is reported with empty quotes.
            foreach (var color in root.Descendants("RuleSet"))
            {
                string path = (string)color.Attribute("name");
                if (path != null && OptionNameToClass.TryGetValue(path, out string klass)) theme.Classes[klass] = ClassStyleFrom(color, fore, result, "Color " + path);
                else result.Unmapped.Add("path \"" + path + "\" is no class RenleFen has");
            }

            // Several XSHD names can map to one class, such as both javadoc names mapping to
            // Comment.Block. The last matching element in document order sets the style and
            // OldGroupColors entry, while words from all of them accumulate in the shared list.
            foreach (var block in root.Descendants("Color"))
            {
                string group = (string)block.Attribute("name") ?? "";
                if (!GroupToClass.TryGetValue(group, out string klass)) { result.Unmapped.Add("Word/chars set \"" + group + "\" is no RenleFen class"); continue; }
                var style = ClassStyleFrom(block, fore, result, "Word/chars set " + group);
                theme.Classes[klass] = style;
                if (style.Fore.HasValue) result.OldGroupColors[klass] = style.Fore.Value;
                // Reserved classes still receive a style but never get an entry in Words.
                if (ReservedCharsSets.Contains(klass)) continue;
                if (!result.Words.TryGetValue(klass, out List<string> words)) result.Words[klass] = words = new List<string>();
                foreach (var word in block.Elements("Word"))
                {
                    string text = (string)word.Attribute("name");
                    if (!string.IsNullOrWhiteSpace(text))
                    { string wc = text.Trim().TrimEnd(':').ToUpperInvariant(); words.Add(wc == "FTYPE" ? "FTYPES" : wc); }
                }
            }
            // KeyWords and Delimiters elements anywhere in the tree are never read. Each
            // occurrence adds one Unmapped entry.
            foreach (var unknown in root.Descendants().Where(e => e.Name.LocalName == "KeyWords" || e.Name.LocalName == "Delimiters"))
                result.Unmapped.Add("Element ignored (RenleFen has no global word list outside its chars sets): " + unknown.Name.LocalName);

            // Derived classes: hue rotations of the default foreground.
            foreach (var rot in new[] { Cl.KeywordAction, Cl.KeywordDestructive, Cl.KeywordTransaction, Cl.KeywordJoin, Cl.KeywordAlias, Cl.KeywordObject, Cl.KeywordFlowControl, Cl.KeywordDeclarative, Cl.KeywordCursor, Cl.FunctionAggregate, Cl.DataType })
                theme.Classes[rot] = new ClassStyle { Fore = Rotated(fore, rot == Cl.DataType ? 200 : rot == Cl.KeywordObject ? -25 : rot == Cl.KeywordAlias ? 25 : rot == Cl.KeywordJoin ? 60 : rot == Cl.KeywordDestructive ? 110 : rot == Cl.KeywordCursor ? 270 : rot == Cl.KeywordDeclarative ? 350 : rot == Cl.KeywordFlowControl ? 305 : rot == Cl.FunctionAggregate ? 175 : rot == Cl.KeywordAction ? 150 : 330, back), Derived = true };
            // FlagUser takes the Punctuation foreground, which is set from
            // highlighting-separator-round, and falls back to the default foreground when that
            // class is absent.
            Color noteBase = theme.Classes.TryGetValue("Punctuation", out ClassStyle noteCs) && noteCs != null && noteCs.Fore.HasValue ? noteCs.Fore.Value : fore;
            theme.Classes[Cl.FlagUser] = new ClassStyle { Fore = noteBase, Italic = true, Derived = true };

            // Words whose keyword-database class is not among the classes that list them are reported as extra words.
            var db = KeywordRegistry.Get("Ezbldsql");
            var registry = TokenClassRegistry.BuiltIn;
            // Maps each word, case-insensitively, to the set of classes whose lists contain it.
            // Punctuation and Identifier.Quoted lists are left out of this check.
            var otherClassOf = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in result.Words)
                if (entry.Key != "Punctuation" && entry.Key != "Identifier.Quoted")
                    foreach (string word in entry.Value)
                    {
                        if (!otherClassOf.TryGetValue(word, out HashSet<string> classes)) otherClassOf[word] = classes = new HashSet<string>();
                        classes.Add(entry.Key);
                    }
            foreach (var word in otherClassOf)
            {
                // A zero id is treated as the word having no database class, so it is always
                // reported.
                byte bit = db.GetLookup().Lookup(word.Key);
                string shadower = bit == 0 ? null : registry.ById(bit).Name;
                // If "SELECT" is listed under Keyword.General and Operator and the database id
                // resolves to Keyword.General, nothing is reported. If it resolves elsewhere or is
                // zero, both (Keyword.General, SELECT) and (Operator, SELECT) are added. The
                // class-name comparison is case-sensitive, because the sets use the default
                // comparer.
                if (shadower == null || !word.Value.Contains(shadower))
                    foreach (var klass in word.Value)
                        result.ExtraWords.Add(new KeyValuePair<string, string>(klass, word.Key));
            }

            result.Theme = theme;
            return result;
        }

        /// <summary>
        /// A missing colour falls back to defaultFore. Bold and Italic are set only for "bold" and
        /// "italic" in any case, so values such as "normal" leave them unset.
        /// </summary>
        private static ClassStyle ClassStyleFrom(XElement element, Color defaultFore, XshdConversion result, string where)
        {
            var style = new ClassStyle { Fore = Hex(element, "color", defaultFore, result, where + " foreground") };
            if (string.Equals((string)element.Attribute("fontWeight"), "bold", StringComparison.OrdinalIgnoreCase)) style.Bold = true;
            if (string.Equals((string)element.Attribute("fontStyle"), "italic", StringComparison.OrdinalIgnoreCase)) style.Italic = true;
            return style;
        }

        private static Color Hex(XElement element, string attribute, Color fallback, XshdConversion result, string where)
        {
            // A null element or a missing or blank attribute returns the fallback without
            // reporting. Only present but unparseable values are added to Unmapped.
            string hex = element == null ? null : (string)element.Attribute(attribute);
            if (string.IsNullOrWhiteSpace(hex)) return fallback;
            // An Empty result from FromHtml is treated as a parse failure. The alpha is forced to
            // 255 so every theme colour is opaque.
            try { Color c = ColorTranslator.FromHtml(hex.Trim()); if (c.IsEmpty) throw new FormatException(); return Color.FromArgb(255, c); }
            catch (Exception) { result.Unmapped.Add(where + " has unusable colour '" + hex + "'"); return fallback; }
        }

        /// <summary>0.0-1.0 linear RGB lerp of #a and #b: 1.0 is all #a, 0.0 all #b.</summary>
        internal static Color Mix(Color a, Color b, double fraction)
            => Color.FromArgb(
                (int)(a.R * fraction + b.R * (1 - fraction)),
                (int)(a.G * fraction + b.G * (1 - fraction)),
                (int)(a.B * fraction + b.B * (1 - fraction)));

        /// <summary>WCAG 2.1 contrast ratio: relative luminance via linearized sRGB
        /// ((c/255) <= 0.03928 -> c/12.92, else ((c/255+0.055)/1.055)^2.4),
        /// Y = 0.2126R + 0.7152G + 0.0722B; ratio = (Lmax+0.05)/(Lmin+0.05).
        /// WCAG AA requires >= 4.5 for normal text.</summary>
        public static double Contrast(Color a, Color b)
        {
            // Converts an 8-bit sRGB channel to linear light, using the piecewise curve from the
            // summary.
            Func<byte, double> lin = c => { double v = c / 255.0; return v <= 0.03928 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4); };
            double l1 = 0.2126 * lin(a.R) + 0.7152 * lin(a.G) + 0.0722 * lin(a.B);
            double l2 = 0.2126 * lin(b.R) + 0.7152 * lin(b.G) + 0.0722 * lin(b.B);
            // Argument order does not matter. Black against white gives (1 + 0.05) / (0 + 0.05) =
            // 21, the maximum ratio.
            return (Math.Max(l1, l2) + 0.05) / (Math.Min(l1, l2) + 0.05);
        }

        /// <summary>HSL hue rotation of <paramref name="baseColor"/> by <paramref name="degrees"/>
        /// (standard HSL<->RGB conversion, hue in 0-360).
        /// Saturation floored at 45%. Lightness adjusted step-by-step until
        /// contrast(candidate, <paramref name="background"/>) >= 4.5 or the step cap is reached.</summary>
        internal static Color Rotated(Color baseColor, double degrees, Color background)
        {
            // System.Drawing's GetHue, GetSaturation and GetBrightness are HSL-based, so they feed
            // RgbFromHsl directly.
            double hue = baseColor.GetHue();
            double light = baseColor.GetBrightness();
            // A grey base has saturation 0. The 0.45 floor makes the rotated colour show a visible
            // hue.
            double sat = Math.Max((double)baseColor.GetSaturation(), 0.45);
            // Adding 720 keeps the result non-negative for negative rotations. Hue 10 rotated by
            // -25 gives (10 - 25 + 720) % 360 = 345.
            hue = (hue + degrees + 720) % 360;
            bool darkBack = BuiltInThemes.IsDarkSurface(background);
            Color candidate = RgbFromHsl(hue, sat, light);
            // Runs at most 60 steps of 0.02. It can return a colour still below 4.5 if the cap or
            // the 0.05/0.95 lightness clamp is reached first.
            for (int i = 0; i < 60 && Contrast(candidate, background) < 4.5; i++)
            {
                // Dark backgrounds push the candidate lighter and light backgrounds push it
                // darker, so the contrast grows.
                light = darkBack ? Math.Min(0.95, light + 0.02) : Math.Max(0.05, light - 0.02);
                candidate = RgbFromHsl(hue, sat, light);
            }
            return candidate;
        }

        /// <summary>Standard HSL→RGB conversion (hue in 0-360).</summary>
        private static Color RgbFromHsl(double hue, double saturation, double lightness)
        {
            // c is chroma, x is the second-largest component and m lifts all three channels to the
            // requested lightness.
            double c = (1 - Math.Abs(2 * lightness - 1)) * saturation;
            double x = c * (1 - Math.Abs(((hue / 60) % 2) - 1));
            double m = lightness - c / 2;
            double r, g, b;
            // Expects a hue in [0,360). Any value of 360 or more lands in the final branch.
            if (hue < 60) { r = c; g = x; b = 0; }
            else if (hue < 120) { r = x; g = c; b = 0; }
            else if (hue < 180) { r = 0; g = c; b = x; }
            else if (hue < 240) { r = 0; g = x; b = c; }
            else if (hue < 300) { r = x; g = 0; b = c; }
            else { r = c; g = 0; b = x; }
            // Hue 0, saturation 1 and lightness 0.5 give c=1, x=0, m=0, which yields (255,0,0).
            return Color.FromArgb(
                (int)Math.Round((r + m) * 255),
                (int)Math.Round((g + m) * 255),
                (int)Math.Round((b + m) * 255));
        }
    }
}
