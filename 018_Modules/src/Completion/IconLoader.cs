/*
 * Turns named icons into bitmaps in two cached stages. RenderIcon looks up a bitmap keyed by name
 * and size. On a miss it asks LoadSvg for the parsed SvgImage, renders it to a square of the
 * requested size and stores the result. LoadSvg parses the SVG text held for that name in
 * SvgSources once and keeps the parsed image. SvgSources is filled during static initialization by
 * nesting StringTable fragments through Tint and Outline and wrapping each result with
 * SvgDocument. Each cache is guarded by a lock on its own dictionary.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using App.Strings;
using DevExpress.Utils;
using DevExpress.Utils.Svg;

namespace Completion
{
    internal static class IconLoader
    {
        // Icon bitmap cache — one bitmap per (key, size) pair.
        static readonly Dictionary<string, Bitmap> IconCache =
            new Dictionary<string, Bitmap>();

        #region Icon palette
        // Blue-grey — default foreground.
        const string PaletteGray = "#7A8394";

        const string PaletteGreen = "#1B9A49";
        const string PaletteRed = "#C62828";
        const string PaletteOrange = "#E8833A";
        const string PaletteBlue = "#2B6CD9";
        #endregion

        /// <summary>
        /// Wraps icon markup into a complete SVG document.
        /// </summary>
        static string SvgDocument(string svg)
        {
            // Pure concatenation: the body sits between two fixed StringTable fragments and is
            // inserted verbatim, with no escaping or validation.
            return StringTable.Text1() + svg +
                StringTable.Text2();
        }

        /// <summary>
        /// Wraps inner markup in a group filled with the given colour.
        /// </summary>
        static string Tint(string body, string color = PaletteGray)
        {
            // Produces Text3, body, Text4, color and Text5 in that order. Every call in SvgSources
            // passes its colour explicitly, so PaletteGray applies only to callers that omit it.
            return StringTable.Text3() + body +
                StringTable.Text4() + color +
                StringTable.Text5();
        }

        /// <summary>
        /// Wraps inner markup in a group drawn with the given colour.
        /// </summary>
        static string Outline(string body, string color)
        {
            // Shares its opening fragment with Tint and differs only in the fragments placed
            // around the colour.
            return StringTable.Text3() + body + StringTable.Text6() + color + StringTable.Text7();
        }

        public static Bitmap GetIcon(string name)
        {
            // Uses the same cache entry as RenderIcon(name, 16), because the 16-pixel key is the
            // bare name.
            return RenderIcon(name, 16);
        }

        /// <summary>
        /// Bitmap for an icon at an exact size. Cached per (name, size).
        /// </summary>
        public static Bitmap RenderIcon(string name, int size)
        {
            // A 16-pixel key is the name alone, and other sizes append Text8 and the size. So
            // RenderIcon(name, 24) and RenderIcon(name, 32) occupy separate entries, and each is
            // rendered once.
            string key = size == 16 ? name : name + StringTable.Text8() + size.ToString();
            // Lookup, render and store happen under one lock, so concurrent requests for a missing
            // key render it only once, but other callers wait during a render. LoadSvg takes the
            // SvgCache lock while this one is held and never takes this one, so the two are always
            // acquired in the same order.
            lock (IconCache)
            {
                Bitmap bitmap;
                if (IconCache.TryGetValue(key, out bitmap))
                {
                    // Every caller with this key gets the same Bitmap instance, so callers must
                    // not dispose it or draw on it.
                    return bitmap;
                }
                // If LoadSvg throws for an unknown name, the exception passes out through the lock
                // and nothing is cached for the key.
                bitmap = new Bitmap(SvgBitmap.Create(LoadSvg(name)).Render(new Size(size, size),
                    null, DefaultBoolean.Default, DefaultBoolean.Default));
                IconCache[key] = bitmap;
                return bitmap;
            }
        }

        /// <summary>
        /// Parsed <c>SvgImage</c> for an icon, cached.
        /// </summary>
        public static SvgImage LoadSvg(string name)
        {
            SvgImage image;
            // The lock covers both the check and the parse, so each name is parsed once even when
            // several threads ask for it together.
            lock (SvgCache)
            {
                if (SvgCache.TryGetValue(name, out image))
                {
                    return image;
                }
                // The dictionary indexer throws KeyNotFoundException for a name absent from
                // SvgSources and ArgumentNullException for null, before any cache entry is
                // written. The text is encoded as UTF-8 so that SvgImage.FromStream can read it
                // from a stream.
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(SvgSources[name])))
                {
                    image = SvgImage.FromStream(stream);
                }
                SvgCache[name] = image;
            }
            return image;
        }

        /// <summary>
        /// Parsed images by icon name, filled lazily by LoadSvg. Unlike IconCache, its key has no
        /// size component, so one parsed image serves every rendered size.
        /// </summary>
        static readonly Dictionary<string, SvgImage> SvgCache = new Dictionary<string, SvgImage>();

        /// <summary>
        /// Maps each icon name to complete SVG text, built once when the class is first used. Each
        /// value concatenates Tint groups, Outline groups and raw fragments in the listed order
        /// inside one SvgDocument. The initializer calls Add for each entry, so two entries
        /// resolving to the same name would throw during type initialization and leave the class
        /// unusable.
        /// </summary>
        static readonly Dictionary<string, string> SvgSources = new Dictionary<string, string>
        {
            { StringTable.Text9(), SvgDocument(Outline(StringTable.Text10(), StringTable.Text11())) },
            { StringTable.Text12(), SvgDocument(StringTable.Text13()) },
            { StringTable.Text14(), SvgDocument(StringTable.Text15() + Tint(StringTable.Text16(), StringTable.Text17())) },
            { StringTable.Text18(), SvgDocument(Tint(StringTable.Text19(), StringTable.Text20()) + Outline(StringTable.Text21(), StringTable.Text20())) },
            { StringTable.Text22(), SvgDocument(Tint(StringTable.Text23(), StringTable.Text20()) + Tint(StringTable.Text24(), StringTable.Text20())) },
            { StringTable.Text25(), SvgDocument(Tint(StringTable.Text23(), StringTable.Text20()) + Tint(StringTable.Text26(), StringTable.Text27())) },
            { StringTable.Text28(), SvgDocument(Tint(StringTable.Text29(), StringTable.Text20())) },
            { StringTable.Text30(), SvgDocument(StringTable.Text31() + Tint(StringTable.Text32(), StringTable.Text20())) },
            { StringTable.Text33(), SvgDocument(Outline(StringTable.Text34(), StringTable.Text27())) },
            { StringTable.Text35(), SvgDocument(Tint(StringTable.Text36(), StringTable.Text20())) },
            { StringTable.Text37(), SvgDocument(Tint(StringTable.Text38(), StringTable.Text20()) + Tint(StringTable.Text39(), StringTable.Text20()) + Tint(StringTable.Text40(), StringTable.Text20())) },
            { StringTable.Text41(), SvgDocument(Tint(StringTable.Text42(), StringTable.Text20()) + Tint(StringTable.Text43(), StringTable.Text20())) },
            { StringTable.Text44(), SvgDocument(Tint(StringTable.Text45(), StringTable.Text20()) + Tint(StringTable.Text46(), StringTable.Text47()) + Outline(StringTable.Text48(), StringTable.Text47())) },
            { StringTable.Text49(), SvgDocument(Tint(StringTable.Text50(), StringTable.Text20()) + Tint(StringTable.Text51(), StringTable.Text20()) + Tint(StringTable.Text52(), StringTable.Text47())) },
            { StringTable.Text53(), SvgDocument(Outline(StringTable.Text54(), StringTable.Text27())) },
            { StringTable.Text55(), SvgDocument(StringTable.Text56()) },
            { StringTable.Text57(), SvgDocument(Tint(StringTable.Text58(), StringTable.Text20()) + Tint(StringTable.Text59(), StringTable.Text20())) },
            { StringTable.Text60(), SvgDocument(Tint(StringTable.Text61(), StringTable.Text20()) + Tint(StringTable.Text62(), StringTable.Text20())) },
            { StringTable.Text63(), SvgDocument(Outline(StringTable.Text64(), StringTable.Text20())) },
            { StringTable.Text65(), SvgDocument(Tint(StringTable.Text66(), StringTable.Text20())) },
            { StringTable.Text67(), SvgDocument(StringTable.Text68() + Outline(StringTable.Text69(), StringTable.Text47())) },
            { StringTable.Text70(), SvgDocument(Tint(StringTable.Text71(), StringTable.Text20()) + Tint(StringTable.Text72(), StringTable.Text20())) },
            { StringTable.Text73(), SvgDocument(StringTable.Text74() + Tint(StringTable.Text75(), StringTable.Text27())) },
            { StringTable.Text76(), SvgDocument(Tint(StringTable.Text77(), StringTable.Text20()) + Tint(StringTable.Text78(), StringTable.Text20())) },
            { StringTable.Text79(), SvgDocument(Tint(StringTable.Text80(), StringTable.Text17())) },
            { StringTable.Text81(), SvgDocument(StringTable.Text82() + Tint(StringTable.Text83(), StringTable.Text20())) },
            { StringTable.Text84(), SvgDocument(StringTable.Text85() + Tint(StringTable.Text86(), StringTable.Text20())) },
            { StringTable.Text87(), SvgDocument(Tint(StringTable.Text88(), StringTable.Text20()) + Outline(StringTable.Text89(), StringTable.Text20()) + Tint(StringTable.Text90(), StringTable.Text20())) },
            { StringTable.Text91(), SvgDocument(StringTable.Text92() + Tint(StringTable.Text93(), StringTable.Text20())) },
            { StringTable.Text94(), SvgDocument(Tint(StringTable.Text95(), StringTable.Text20()) + StringTable.Text96() + Tint(StringTable.Text97(), StringTable.Text20())) },
            { StringTable.Text98(), SvgDocument(Tint(StringTable.Text99(), StringTable.Text20()) + StringTable.Text100()) },
            { StringTable.Text101(), SvgDocument(StringTable.Text102() + Tint(StringTable.Text103(), StringTable.Text20())) },
            { StringTable.Text104(), SvgDocument(StringTable.Text102() + Tint(StringTable.Text105(), StringTable.Text20())) },
            { StringTable.Text106(), SvgDocument(Tint(StringTable.Text107(), StringTable.Text20()) + Tint(StringTable.Text108(), StringTable.Text20())) },
            { StringTable.Text109(), SvgDocument(Tint(StringTable.Text110(), StringTable.Text20())) },
            { StringTable.Text111(), SvgDocument(Tint(StringTable.Text112(), StringTable.Text20()) + Outline(StringTable.Text113(), StringTable.Text20()) + Outline(StringTable.Text114(), StringTable.Text20()) + Outline(StringTable.Text115(), StringTable.Text20()) + Tint(StringTable.Text116(), StringTable.Text20())) },
        };
    }
}
