using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TalnoTo.App.Providers;
using TalnoTo.Models;
using DevExpress.LookAndFeel;

namespace TalnoTo.App.Projects;

/// <summary>Process-wide cache of scaled connection-engine logos.</summary>
public static class EngineLogos
{
    /// <summary>
    /// One lock guards both the catalog field and the cache, so UseCatalog never interleaves with a
    /// render.
    /// </summary>
    private static readonly object Gate = new object();
    private static readonly Dictionary<string, Image> Cache = new Dictionary<string, Image>();
    private static ProviderCatalog catalog;

    /// <summary>Sizes at or below this use provider-declared symbol crops. Larger sizes draw
    /// the complete transparent wordmark/mark with transparent padding.</summary>
    public const int SymbolOnlyUpTo = 24;

    /// <summary>Points the engine logos at the provider catalog and drops cached images.</summary>
    public static void UseCatalog(ProviderCatalog catalog)
    {
        lock (Gate)
        {
            EngineLogos.catalog = catalog;
            Cache.Clear();
        }
    }

    /// <summary>PNG bytes for the type, or null to draw the generic icon.</summary>
    public static byte[] LogoBytes(ConnectionType type)
    {
        try
        {
            // Read without the lock; falls back to the host catalog when UseCatalog was never
            // called. Any failure is logged and yields null, so the generic glyph is drawn.
            ProviderCatalog source = catalog ?? global::App.Ui.AppHost.ProviderCatalog;
            // Only providers implementing IProviderLogo supply bytes; others get the generic
            // glyph.
            return source?.Find(type) is TalnoTo.Contracts.IProviderLogo logo ? logo.LogoPng : null;
        }
        catch (Exception ex)
        {
            AppLog.Warn("EngineLogos", "Logo for " + type + " unavailable: " + ex.Message);
            return null;
        }
    }

    /// <summary>Symbol source crop declared by the type's provider, or null when the PNG has
    /// no wordmark to strip. Symbol-only sizes centre this crop inside a transparent adaptive
    /// pad, so provider iconography is never stretched across the PNG aspect.</summary>
    public static System.Drawing.Rectangle? SymbolCrop(ConnectionType type)
    {
        try
        {
            ProviderCatalog source = catalog ?? global::App.Ui.AppHost.ProviderCatalog;
            // Failures here are silent and give null, so the whole PNG is drawn instead of a
            // symbol.
            return source?.Find(type) is TalnoTo.Contracts.IProviderLogo logo
                ? logo.SymbolCrop : null;
        }
        catch (Exception) { return null; }
    }

    /// <summary>Provider crop for symbol-only sizes, otherwise the complete PNG.</summary>
    public static System.Drawing.Rectangle? CropFor(ConnectionType type, int size)
        => size <= SymbolOnlyUpTo ? SymbolCrop(type) : null;

    /// <summary>True when the active DevExpress skin uses a dark window surface. Brand logos keep
    /// fixed colors, so dark themes get a neutral plate behind native PNGs with any transparency;
    /// light themes keep transparent rendering.</summary>
    public static bool IsDarkSkin
    {
        get { return IsDark(DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(DevExpress.LookAndFeel.UserLookAndFeel.Default, SystemColors.Window)); }
    }

    /// <summary>True for dark surfaces, by perceived brightness. Also used with a form's own back
    /// color so owner-drawn icons match what is actually visible under them.</summary>
    public static bool IsDark(Color surface) { return (surface.R * 299 + surface.G * 587 + surface.B * 114) / 1000 < 128; }

    /// <summary>Native logo bytes exist — used to decide which icon family a UI draws.</summary>
    public static bool HasLogo(ConnectionType type)
    {
        byte[] bytes = LogoBytes(type);
        return bytes != null && bytes.Length > 0;
    }

    /// <summary>The logo at the requested size, or a generic database glyph when the type has
    /// none. Same-size instances are shared; keep them immutable (do not dispose).</summary>
    public static Image Get(ConnectionType type, int size)
    {
        return Get(type, size, IsDarkSkin);
    }

    /// <summary>Logo for an explicit surface back colour, for consumers whose colours differ from
    /// the DevExpress skin.</summary>
    public static Image Get(ConnectionType type, int size, Color surface)
    {
        // Perceived brightness with integer division. (30,30,30) scores 30 and counts as dark;
        // (128,128,128) scores 128 and counts as light.
        return Get(type, size, IsDark(surface));
    }

    /// <summary>Complete transparent PNG for normal light surfaces; small sizes resolve to
    /// provider symbols. Dark surfaces get the neutral backplate.</summary>
    private static Image Get(ConnectionType type, int size, bool dark)
    {
        // Separate entries per size and per surface tone, so one type can hold up to two images
        // per size.
        string key = type + ":" + size + (dark ? "|dark" : "|light");
        lock (Gate)
        {
            Image cached;
            // Cached images are shared by all callers; disposing one breaks every other holder.
            if (Cache.TryGetValue(key, out cached)) return cached;

            Image image = null;
            byte[] bytes = LogoBytes(type);
            if (bytes != null && bytes.Length > 0)
            {
                try
                {
                    var crop = CropFor(type, size);
                    // Image.FromStream needs its stream for the image's lifetime. Render copies
                    // into a new bitmap, so both can be disposed afterwards.
                    using (var stream = new MemoryStream(bytes))
                    using (var source = Image.FromStream(stream))
                        image = Render(source, size, crop, dark);
                }
                catch (Exception ex)
                {
                    AppLog.Warn("EngineLogos", "Logo for " + type + " could not be decoded: " + ex.Message);
                }
            }
            // Missing or undecodable logos cache the generic glyph too. A bad PNG is not retried
            // until UseCatalog clears the cache.
            if (image == null) image = Generic(size);
            Cache[key] = image;
            return image;
        }
    }

    /// <summary>Scales <paramref name="crop"/> of the source to fit a transparent square
    /// size×size bitmap and centres it. A crop is the provider's symbol area (wordmark
    /// stripped); null fits the whole image.</summary>
    private static Bitmap Render(Image source, int size, System.Drawing.Rectangle? crop, bool dark)
    {
        var bitmap = new Bitmap(size, size, PixelFormat.Format32bppArgb);
        using (Graphics gfx = Graphics.FromImage(bitmap))
        {
            gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;

            int pad = 0;
            if (dark)
            {
                // The PNGs carry transparency, so symbols relying on a dark outline vanish against a
                // dark surface. Add the neutral backplate in this dark-surface branch only so light
                // themes stay exactly bitmap-over-Transparent.
                pad = Math.Max(1, (int)Math.Round(size * 0.1));
                // Pad is 10% of size, at least 1: size 32 gives 3, size 16 gives 2.
                using (var plate = new GraphicsPath())
                using (var brush = new SolidBrush(Color.FromArgb(243, 245, 249)))
                {
                    // r is a corner diameter, always even and at least 4: size 16 gives 6, size 32
                    // gives 12. The "size - 1" offsets keep the plate inside the bitmap.
                    int r = Math.Max(2, size / 5) * 2;
                    plate.AddArc(0, 0, r, r, 180, 90);
                    plate.AddArc(size - 1 - r, 0, r, r, 270, 90);
                    plate.AddArc(size - 1 - r, size - 1 - r, r, r, 0, 90);
                    plate.AddArc(0, size - 1 - r, r, r, 90, 90);
                    plate.CloseFigure();
                    gfx.FillPath(brush, plate);
                }
            }

            Rectangle source_rect = crop.HasValue ? crop.Value
                : new Rectangle(0, 0, source.Width, source.Height);
            int inner = size - 2 * pad;
            // Full-image sizes fit the whole transparent PNG, while small sizes use the provider
            // crop and fill as much of the available area as possible.
            double scale = Math.Min(inner / (double)source_rect.Width, inner / (double)source_rect.Height);
            // Size 32 with a 100×50 source and no pad: scale 0.32, drawn 32×16 at (0,8). Max(1)
            // prevents a zero-sized destination for very thin crops.
            int drawn_width = Math.Max(1, (int)Math.Round(source_rect.Width * scale));
            int drawn_height = Math.Max(1, (int)Math.Round(source_rect.Height * scale));
            gfx.DrawImage(source,
                new Rectangle((size - drawn_width) / 2, (size - drawn_height) / 2, drawn_width, drawn_height),
                source_rect, GraphicsUnit.Pixel);
        }
        return bitmap;
    }

    /// <summary>Neutral database cylinder glyph (flat, monochrome).</summary>
    public static Bitmap Generic(int size)
    {
        var bitmap = new Bitmap(size, size, PixelFormat.Format32bppArgb);
        using (Graphics gfx = Graphics.FromImage(bitmap))
        using (var fill = new SolidBrush(Color.FromArgb(139, 149, 167)))
        using (var edge = new Pen(Color.FromArgb(95, 105, 122), Math.Max(1f, size / 16f)))
        {
            gfx.SmoothingMode = SmoothingMode.AntiAlias;
            // Proportions scale with size: at 50 px, pad is 7, w is 36 and each ellipse band is 10
            // tall.
            float pad = size * 0.14f;
            float w = size - 2 * pad;
            float band = size * 0.20f;
            var stack = new RectangleF(pad, pad + band / 2, w, size - 2 * pad - band);
            gfx.FillRectangle(fill, stack);
            gfx.FillEllipse(fill, pad, size - pad - band, w, band);
            gfx.DrawArc(edge, pad, size - pad - band, w, band, 0, 180);
            gfx.DrawLine(edge, pad, pad + band / 2, pad, size - pad - band / 2);
            gfx.DrawLine(edge, pad + w, pad + band / 2, pad + w, size - pad - band / 2);
            using (var top = new SolidBrush(Color.FromArgb(180, 188, 202)))
                gfx.FillEllipse(top, pad, pad, w, band);
            gfx.DrawEllipse(edge, pad, pad, w, band);
            // Centres the middle arc between the top and bottom ellipse bands, giving the
            // stacked-disk look.
            float mid = pad + band + (size - 2 * pad - 2 * band) / 2;
            gfx.DrawArc(edge, pad, mid - band / 2, w, band, 0, 180);
        }
        return bitmap;
    }
}
