/*
 * Builds small DevExpress SvgImage icons from inline SVG markup. Each public method assembles a
 * complete SVG document string and passes it to FromMarkup, which parses it into a new image.
 * Accent methods take their stroke color from AccentHtml, which reads
 * ColorPalette.ControlForeground on every call, while Color methods use a color the caller
 * supplies. No image is cached, so each call returns a fresh SvgImage that keeps the colors it was
 * built with; icons made before a palette change do not follow it.
 */
namespace App.Ui;

using System.Drawing;
using System.IO;
using System.Text;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;

/// <summary>Vector icons for the host and modules.</summary>
internal static class SvgIcons
{
    /// <summary>
    /// Encodes the markup as UTF-8 and parses it from a memory stream, which is disposed on return
    /// after FromStream has read it.
    /// </summary>
    public static SvgImage FromMarkup(string markup)
    {
        using var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(markup));
        return SvgImage.FromStream(memoryStream);
    }

    /// <summary>
    /// ToHtml yields a name for known named colors and #RRGGBB otherwise; for example,
    /// FromArgb(255, 128, 0) gives #FF8000. Alpha is dropped, and the rectangle's outline always
    /// uses the fixed #3158A8 stroke.
    /// </summary>
    public static SvgImage ColorSwatch(Color color)
    {
        string arg = System.Drawing.ColorTranslator.ToHtml(color);
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 16 16\">\r\n<rect x=\"2\" y=\"2\" width=\"12\" height=\"12\" rx=\"2\" fill=\"" + arg + "\" stroke=\"#3158A8\"/>\r\n</svg>");
    }

    public static System.Drawing.Color AccentColor => ColorPalette.ControlForeground;

    /// <summary>
    /// Recomputed on each access, so every icon uses the palette value current at the moment it is
    /// built.
    /// </summary>
    private static string AccentHtml
    {
        get
        {
            string text = System.Drawing.ColorTranslator.ToHtml(AccentColor);
            return text;
        }
    }

    /// <summary>
    /// The loop runs for i = 0, 45, ..., 315, giving eight identical tick rectangles, each rotated
    /// by i degrees about the view box center (12,12). They are appended after the accent-stroked
    /// path and circle, and the ticks keep their own fixed fill rather than the accent.
    /// </summary>
    public static SvgImage SpinnerIcon()
    {
        var ticks = new System.Text.StringBuilder();
        for (int i = 0; i < 360; i += 45)
        {
            ticks.Append($"<rect x=\"11.2\" y=\"1.2\" width=\"1.6\" height=\"3.2\" rx=\"0.8\" fill=\"#5563c8\" transform=\"rotate({i} 12 12)\"/>");
        }
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M19.4 13a7.6 7.6 0 0 0 .08-1 7.6 7.6 0 0 0-.08-1l2.11-1.63a.5.5 0 0 0 .12-.64l-2-3.46a.5.5 0 0 0-.6-.22l-2.49 1a7.3 7.3 0 0 0-1.73-1l-.38-2.65A.5.5 0 0 0 14 3.25h-4a.5.5 0 0 0-.49.42L9.13 6.32a7.3 7.3 0 0 0-1.73 1l-2.49-1a.5.5 0 0 0-.6.22l-2 3.46a.5.5 0 0 0 .12.64L4.52 11a7.6 7.6 0 0 0 0 2l-2.11 1.62a.5.5 0 0 0-.12.64l2 3.46c.13.22.39.31.6.22l2.49-1a7.3 7.3 0 0 0 1.73 1l.38 2.65a.5.5 0 0 0 .49.42h4a.5.5 0 0 0 .49-.42l.38-2.65a7.3 7.3 0 0 0 1.73-1l2.49 1c.22.09.47 0 .6-.22l2-3.46a.5.5 0 0 0-.12-.64L19.4 13Z\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\" stroke-linejoin=\"round\"/>\r\n<circle cx=\"12\" cy=\"12\" r=\"3\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\"/>\r\n" + ticks.ToString() + "\r\n</svg>");
    }

    /// <summary>
    /// Stroke-only outline in the accent color; AccentStatus and ColorBanner use the same outline
    /// and add a horizontal line.
    /// </summary>
    public static SvgImage AccentGlyph()
    {
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M3.87 4.7A2.2 2.2 0 0 1 6.07 2.5h5.2l1.5 1.5h5.16a2.2 2.2 0 0 1 2.2 2.2v12.6a2.2 2.2 0 0 1-2.2 2.2H6.07a2.2 2.2 0 0 1-2.2-2.2Z\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\" stroke-linejoin=\"round\"/>\r\n</svg>");
    }

    /// <summary>
    /// Two stroked, miter-joined paths in the accent color; ColorGlyph, ColorBadge, AccentChevron
    /// and ColorOutline reuse the same two paths.
    /// </summary>
    public static SvgImage AccentBadge()
    {
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M7.5 2.5h6.9l3.1 3.1v15.2H7.5Z\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n<path d=\"M14.4 2.5v3.1h3.1\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n</svg>");
    }

    /// <summary>
    /// Builds #RRGGBB from the R, G and B bytes directly, so named colors also become hex and alpha
    /// is ignored; for example, R=255, G=128, B=0 gives #FF8000. The first path is filled as well
    /// as stroked.
    /// </summary>
    public static SvgImage ColorGlyph(System.Drawing.Color color)
    {
        string hex = "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M7.5 2.5h6.9l3.1 3.1v15.2H7.5Z\" fill=\"" + hex + "\" stroke=\"" + hex + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n<path d=\"M14.4 2.5v3.1h3.1\" fill=\"none\" stroke=\"" + hex + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n</svg>");
    }

    /// <summary>
    /// Produces the same markup as ColorGlyph for the same color.
    /// </summary>
    public static SvgImage ColorBadge(System.Drawing.Color color)
    {
        string hex = "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M7.5 2.5h6.9l3.1 3.1v15.2H7.5Z\" fill=\"" + hex + "\" stroke=\"" + hex + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n<path d=\"M14.4 2.5v3.1h3.1\" fill=\"none\" stroke=\"" + hex + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n</svg>");
    }

    /// <summary>
    /// Markup identical to AccentBadge.
    /// </summary>
    public static SvgImage AccentChevron()
    {
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M7.5 2.5h6.9l3.1 3.1v15.2H7.5Z\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n<path d=\"M14.4 2.5v3.1h3.1\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n</svg>");
    }

    /// <summary>
    /// Three round-capped accent strokes at width 2.2, rather than the 1.8 used by most icons here.
    /// </summary>
    public static SvgImage AccentDot()
    {
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M12 3.5v11\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"2.2\" stroke-linecap=\"round\"/>\r\n<path d=\"M7.5 9.5 12 14l4.5-4.5\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"2.2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"/>\r\n<path d=\"M4 18.5h16\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"2.2\" stroke-linecap=\"round\"/>\r\n</svg>");
    }

    /// <summary>
    /// Same paths as ColorGlyph, but with no fill, and the color comes from ToHtml, so named colors
    /// appear by name.
    /// </summary>
    public static SvgImage ColorOutline(System.Drawing.Color color)
    {
        string arg = System.Drawing.ColorTranslator.ToHtml(color);
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M7.5 2.5h6.9l3.1 3.1v15.2H7.5Z\" fill=\"none\" stroke=\"" + arg + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n<path d=\"M14.4 2.5v3.1h3.1\" fill=\"none\" stroke=\"" + arg + "\" stroke-width=\"1.8\" stroke-linejoin=\"miter\"/>\r\n</svg>");
    }

    /// <summary>
    /// Fills and strokes the outline in the given color, then adds a horizontal stroke at y 7.2
    /// across its width.
    /// </summary>
    public static SvgImage ColorBanner(System.Drawing.Color color)
    {
        string arg = System.Drawing.ColorTranslator.ToHtml(color);
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M3.87 4.7A2.2 2.2 0 0 1 6.07 2.5h5.2l1.5 1.5h5.16a2.2 2.2 0 0 1 2.2 2.2v12.6a2.2 2.2 0 0 1-2.2 2.2H6.07a2.2 2.2 0 0 1-2.2-2.2Z\" fill=\"" + arg + "\" stroke=\"" + arg + "\" stroke-width=\"1.8\" stroke-linejoin=\"round\"/>\r\n<path d=\"M3.87 7.2h16.26\" fill=\"none\" stroke=\"" + arg + "\" stroke-width=\"1.8\"/>\r\n</svg>");
    }

    public static SvgImage AccentStatus()
    {
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M3.87 4.7A2.2 2.2 0 0 1 6.07 2.5h5.2l1.5 1.5h5.16a2.2 2.2 0 0 1 2.2 2.2v12.6a2.2 2.2 0 0 1-2.2 2.2H6.07a2.2 2.2 0 0 1-2.2-2.2Z\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\" stroke-linejoin=\"round\"/>\r\n<path d=\"M3.87 7.2h16.26\" fill=\"none\" stroke=\"" + AccentHtml + "\" stroke-width=\"1.8\"/>\r\n</svg>");
    }

    /// <summary>
    /// The only icon that uses neither the accent nor a caller color; every stroke and fill uses
    /// one fixed color.
    /// </summary>
    public static SvgImage EmptyStatus()
    {
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<circle cx=\"12\" cy=\"14.4\" r=\"5.4\" fill=\"none\" stroke=\"#5B9BD5\" stroke-width=\"2\"/>\r\n<path d=\"M10.1 6.4 14.5 2.4M13.9 6.4 9.5 2.4\" fill=\"none\" stroke=\"#5B9BD5\" stroke-width=\"2\" stroke-linecap=\"round\"/>\r\n<path d=\"M6.7 10.9H2M17.3 10.9H22M7.4 18H3.2M16.6 18h4.2\" fill=\"none\" stroke=\"#5B9BD5\" stroke-width=\"2\" stroke-linecap=\"round\"/>\r\n<circle cx=\"10.2\" cy=\"13.4\" r=\"0.9\" fill=\"#5B9BD5\"/><circle cx=\"13.8\" cy=\"13.4\" r=\"0.9\" fill=\"#5B9BD5\"/>\r\n</svg>");
    }

    /// <summary>
    /// Uses its own outline with 1.9 corner radii instead of the 2.2 shared by AccentGlyph,
    /// ColorBanner and AccentStatus.
    /// </summary>
    public static SvgImage ColorChevron(System.Drawing.Color color)
    {
        string html = System.Drawing.ColorTranslator.ToHtml(color);
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M3.9 5.6A1.9 1.9 0 0 1 5.8 3.7h5.3l1.5 1.5h4.6a1.9 1.9 0 0 1 1.9 1.9v9a1.9 1.9 0 0 1-1.9 1.9H5.8A1.9 1.9 0 0 1 3.9 16.1Z\" fill=\"" + html + "\" stroke=\"" + html + "\" stroke-width=\"1.8\" stroke-linejoin=\"round\"/>\r\n<path d=\"M10.4 16.4h8.5\" fill=\"none\" stroke=\"" + html + "\" stroke-width=\"1.8\"/>\r\n</svg>");
    }

    public static SvgImage ColorPanel(System.Drawing.Color color)
    {
        string arg = System.Drawing.ColorTranslator.ToHtml(color);
        // The second path is stroked at width 1.2, thinner than the first.
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M3.87 4.7A2.2 2.2 0 0 1 6.07 2.5h5.2l1.5 1.5h5.16a2.2 2.2 0 0 1 2.2 2.2v4.5h-2.2V7.2H3.87v10.6h7.63v2.2H6.07a2.2 2.2 0 0 1-2.2-2.2Z\" fill=\"" + arg + "\" stroke=\"" + arg + "\" stroke-width=\"1.8\" stroke-linejoin=\"round\"/>\r\n<path d=\"M13.4 14.2h6.8V12l3.6 3.5-3.6 3.5v-2.2h-6.8Z\" fill=\"" + arg + "\" stroke=\"" + arg + "\" stroke-width=\"1.2\" stroke-linejoin=\"round\"/>\r\n</svg>");
    }

    /// <summary>
    /// Returns the same markup as ColorPanel for the same color.
    /// </summary>
    public static SvgImage ColorStatus(System.Drawing.Color color)
    {
        string arg = System.Drawing.ColorTranslator.ToHtml(color);
        return FromMarkup("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\">\r\n<path d=\"M3.87 4.7A2.2 2.2 0 0 1 6.07 2.5h5.2l1.5 1.5h5.16a2.2 2.2 0 0 1 2.2 2.2v4.5h-2.2V7.2H3.87v10.6h7.63v2.2H6.07a2.2 2.2 0 0 1-2.2-2.2Z\" fill=\"" + arg + "\" stroke=\"" + arg + "\" stroke-width=\"1.8\" stroke-linejoin=\"round\"/>\r\n<path d=\"M13.4 14.2h6.8V12l3.6 3.5-3.6 3.5v-2.2h-6.8Z\" fill=\"" + arg + "\" stroke=\"" + arg + "\" stroke-width=\"1.2\" stroke-linejoin=\"round\"/>\r\n</svg>");
    }
}
