/*
 * Builds theme-aware colors from the DevExpress skin's window background, window text and
 * highlight colors, judged by WCAG-style contrast ratios. Every getter and palette method reads
 * the skin again through LoadBaseColors, so results follow skin changes with nothing cached. Most
 * adjustments are bounded loops that Blend a color toward white, black or the foreground until
 * ContrastRatio reaches 4.5. If a loop runs out of steps first, it returns its last attempt.
 */
using System;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using TalnoTo.App.Assistant;

namespace App.Ui;

internal static class ThemeColors
{
    public const double MinContrastRatio = 4.5;

    /// <summary>
    /// SystemColors are the defaults. Any exception from the skin lookup is swallowed, keeping
    /// whichever values were already assigned.
    /// </summary>
    public static void LoadBaseColors(out Color background, out Color foreground, out Color highlight)
    {
        background = SystemColors.Window;
        foreground = SystemColors.WindowText;
        highlight = SystemColors.Highlight;
        try
        {
            Skin skin = CommonSkins.GetSkin(UserLookAndFeel.Default);
            SkinColors colors = skin.Colors;
            background = colors.GetColor(CommonColors.Window);
            foreground = colors.GetColor(CommonColors.WindowText);
            highlight = colors.GetColor(CommonColors.Highlight);
        }
        catch (Exception)
        {
        }
    }

    public static Color BaseBackground
    {
        get
        {
            Color background;
            Color foreground;
            Color highlight;
            LoadBaseColors(out background, out foreground, out highlight);
            return background;
        }
    }

    public static Color BaseForeground
    {
        get
        {
            Color background;
            Color foreground;
            Color highlight;
            LoadBaseColors(out background, out foreground, out highlight);
            return foreground;
        }
    }

    /// <summary>
    /// The source hue is kept only when its saturation is at least 0.25; saturation and lightness
    /// are fixed. The color is then darkened toward black by 8% per step, up to 12 steps, until
    /// white text on it reaches 4.5.
    /// </summary>
    public static Color MakeAccentReadable(Color source)
    {
        Color color = FromHsl(source.GetSaturation() >= 0.25f ? source.GetHue() : 207f, 0.82f, 0.34f);
        for (int i = 0; i < 12 && ContrastRatio(Color.White, color) < 4.5; i++)
        {
            color = Blend(color, Color.Black, 0.08);
        }
        return color;
    }

    /// <summary>
    /// Converts HSL to RGB for a hue from 0 to 360. Example: hue 0, saturation 1, lightness 0.5
    /// gives chroma 1, secondary 0 and offset 0, so the result is (255,0,0).
    /// </summary>
    private static Color FromHsl(float hue, float saturation, float lightness)
    {
        float chroma = (1f - Math.Abs(2f * lightness - 1f)) * saturation;
        float secondary = chroma * (1f - Math.Abs(hue / 60f % 2f - 1f));
        float offset = lightness - chroma / 2f;
        float red = 0f;
        float green = 0f;
        float blue = 0f;
        if (hue < 60f)
        {
            red = chroma;
            green = secondary;
        }
        else if (hue < 120f)
        {
            red = secondary;
            green = chroma;
        }
        else if (hue < 180f)
        {
            green = chroma;
            blue = secondary;
        }
        else if (hue < 240f)
        {
            green = secondary;
            blue = chroma;
        }
        else if (hue < 300f)
        {
            red = secondary;
            blue = chroma;
        }
        else
        {
            red = chroma;
            blue = secondary;
        }
        // The offset adds lightness equally to all three channels before they are scaled to 0–255
        // and rounded.
        return Color.FromArgb((int)Math.Round((red + offset) * 255f), (int)Math.Round((green + offset) * 255f), (int)Math.Round((blue + offset) * 255f));
    }

    /// <summary>
    /// User bubbles get the readable accent with black or white text, and the fill is pushed
    /// further if contrast still falls short. Assistant bubbles get a 10% foreground tint with
    /// black or white text as the fallback. Other kinds get the plain background with blended text.
    /// </summary>
    public static void GetBubbleColors(BubbleKind kind, out Color back, out Color fore)
    {
        Color background;
        Color foreground;
        Color highlight;
        LoadBaseColors(out background, out foreground, out highlight);
        switch (kind)
        {
            case BubbleKind.User:
                back = MakeAccentReadable(highlight);
                fore = ContrastTextFor(back);
                if (ContrastRatio(fore, back) < 4.5)
                {
                    back = EnsureContrast(back, fore, background, foreground);
                }
                break;
            case BubbleKind.Assistant:
                back = Blend(background, foreground, 0.1);
                fore = foreground;
                if (ContrastRatio(fore, back) < 4.5)
                {
                    fore = ContrastTextFor(back);
                }
                break;
            default:
                back = background;
                fore = FindContrastingBlend(background, foreground);
                break;
        }
    }

    public static void GetAccentPalette(out Color fill, out Color border, out Color accent, out Color text, out Color mutedText)
    {
        Color background;
        Color foreground;
        Color highlight;
        LoadBaseColors(out background, out foreground, out highlight);
        Color baseColor = Color.FromArgb(201, 130, 43);
        // Backgrounds with luminance below 0.4 get a stronger tint, 0.22 instead of 0.14.
        fill = Blend(background, baseColor, RelativeLuminance(background) < 0.4 ? 0.22 : 0.14);
        border = Blend(background, baseColor, 0.75);
        text = foreground;
        if (ContrastRatio(text, fill) < 4.5)
        {
            text = ContrastTextFor(fill);
        }
        mutedText = FindContrastingBlend(fill, text);
        accent = ((RelativeLuminance(background) < 0.4) ? Color.FromArgb(240, 176, 80) : Color.FromArgb(138, 82, 12));
        // The accent is lightened on dark backgrounds and darkened on light ones, 12% per step,
        // for at most 12 steps.
        for (int i = 0; i < 12 && ContrastRatio(accent, fill) < 4.5; i++)
        {
            accent = ((RelativeLuminance(background) < 0.4) ? Blend(accent, Color.White, 0.12) : Blend(accent, Color.Black, 0.12));
        }
    }

    public static Color SubtleBorder
    {
        get
        {
            Color background;
            Color foreground;
            Color highlight;
            LoadBaseColors(out background, out foreground, out highlight);
            return Blend(background, foreground, 0.14);
        }
    }

    public static Color SecondaryText
    {
        get
        {
            Color background;
            Color foreground;
            Color highlight;
            LoadBaseColors(out background, out foreground, out highlight);
            return Blend(background, foreground, 0.32);
        }
    }

    public static Color AccentColor
    {
        get
        {
            Color background;
            Color foreground;
            Color highlight;
            LoadBaseColors(out background, out foreground, out highlight);
            return MakeAccentReadable(highlight);
        }
    }

    public static void GetErrorPalette(out Color fill, out Color border, out Color accent, out Color text, out Color mutedText)
    {
        Color background;
        Color foreground;
        Color highlight;
        LoadBaseColors(out background, out foreground, out highlight);
        Color baseColor = Color.FromArgb(200, 50, 50);
        fill = Blend(background, baseColor, RelativeLuminance(background) < 0.4 ? 0.22 : 0.12);
        border = Blend(background, baseColor, 0.85);
        text = foreground;
        if (ContrastRatio(text, fill) < 4.5)
        {
            text = ContrastTextFor(fill);
        }
        mutedText = FindContrastingBlend(fill, text);
        accent = ((RelativeLuminance(background) < 0.4) ? Color.FromArgb(255, 140, 140) : Color.FromArgb(150, 30, 30));
        for (int i = 0; i < 12 && ContrastRatio(accent, fill) < 4.5; i++)
        {
            accent = ((RelativeLuminance(background) < 0.4) ? Blend(accent, Color.White, 0.12) : Blend(accent, Color.Black, 0.12));
        }
    }

    public static Color ErrorAccent
    {
        get
        {
            return Color.FromArgb(160, 36, 36);
        }
    }

    /// <summary>
    /// Walks from a 58% blend toward the target in 6% steps and returns the first blend that
    /// reaches 4.5 against the background. If none does, it returns the target unchanged.
    /// </summary>
    public static Color FindContrastingBlend(Color background, Color target)
    {
        for (double amount = 0.58; amount <= 1.0; amount += 0.06)
        {
            Color color = Blend(background, target, amount);
            if (ContrastRatio(color, background) >= 4.5)
            {
                return color;
            }
        }
        return target;
    }

    public static Color MakeErrorReadable(Color background)
    {
        // Backgrounds with luminance below 0.4 count as dark, the same cut used by the palettes.
        bool isDark = RelativeLuminance(background) < 0.4;
        Color color = ((!isDark) ? Color.FromArgb(160, 50, 50) : Color.FromArgb(235, 130, 130));
        for (int i = 0; i < 12 && ContrastRatio(color, background) < 4.5; i++)
        {
            color = (isDark ? Blend(color, Color.White, 0.12) : Blend(color, Color.Black, 0.12));
        }
        return color;
    }

    public static Color AccentTint
    {
        get
        {
            Color background;
            Color foreground;
            Color highlight;
            LoadBaseColors(out background, out foreground, out highlight);
            return FindContrastingBlend(background, foreground);
        }
    }

    public static Color ReadableError
    {
        get
        {
            return MakeErrorReadable(BaseBackground);
        }
    }

    /// <summary>
    /// Picks white or black, whichever has the higher contrast, and a tie goes to white. On a white
    /// background, black wins with 21 against 1.
    /// </summary>
    public static Color ContrastTextFor(Color background)
    {
        if (!(ContrastRatio(Color.White, background) >= ContrastRatio(Color.Black, background)))
        {
            return Color.Black;
        }
        return Color.White;
    }

    /// <summary>
    /// Moves the color away from the text color in 10% steps, up to 20 steps. Each step rechecks
    /// contrast against the black or white that ContrastTextFor picks for the current result.
    /// </summary>
    private static Color EnsureContrast(Color color, Color text, Color background, Color foreground)
    {
        Color target = ((text != Color.White) ? Color.White : Color.Black);
        Color result = color;
        for (int i = 0; i < 20 && ContrastRatio(ContrastTextFor(result), result) < 4.5; i++)
        {
            result = Blend(result, target, 0.1);
        }
        return result;
    }

    /// <summary>
    /// Interpolates each channel linearly: amount 0 gives from and 1 gives to. The result is always
    /// opaque. Example: black to white at 0.5 gives 128 on each channel, since 127.5 rounds to the
    /// even 128.
    /// </summary>
    public static Color Blend(Color from, Color to, double amount)
    {
        return Color.FromArgb((int)Math.Round(from.R + (to.R - from.R) * amount), (int)Math.Round(from.G + (to.G - from.G) * amount), (int)Math.Round(from.B + (to.B - from.B) * amount));
    }

    /// <summary>
    /// The argument order does not matter, and the result runs from 1 to 21. Black against white
    /// gives 1.05 / 0.05 = 21.
    /// </summary>
    public static double ContrastRatio(Color first, Color second)
    {
        double firstLuminance = RelativeLuminance(first);
        double secondLuminance = RelativeLuminance(second);
        double lighter = Math.Max(firstLuminance, secondLuminance);
        double darker = Math.Min(firstLuminance, secondLuminance);
        return (lighter + 0.05) / (darker + 0.05);
    }

    /// <summary>
    /// Weights the linearized sRGB channels, so white gives 1 and black gives 0.
    /// </summary>
    public static double RelativeLuminance(Color color)
    {
        return 0.2126 * Linearize(color.R) + 0.7152 * Linearize(color.G) + 0.0722 * Linearize(color.B);
    }

    /// <summary>
    /// Applies sRGB decoding: a linear segment at or below 0.03928 and a 2.4 power curve above it.
    /// </summary>
    private static double Linearize(int channel)
    {
        double value = channel / 255.0;
        if (!(value <= 0.03928))
        {
            return Math.Pow((value + 0.055) / 1.055, 2.4);
        }
        return value / 12.92;
    }
}
