using System;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.Skins;

namespace Completion
{
    /// <summary>
    /// The colours the module's own painted controls take from the current skin (window, text, control,
    /// edge, shade, highlight and muted text), so they follow light and dark skins.
    /// </summary>
    internal static class ThemeColors
    {
        private static Color Skin(string name, Color fallback)
        {
            try
            {
                Color color = CommonSkins.GetSkin(UserLookAndFeel.Default).Colors.GetColor(name);
                return color.IsEmpty ? fallback : color;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        public static Color GetWindowColor()
        {
            return Skin(CommonColors.Window, SystemColors.Window);
        }

        public static Color GetWindowTextColor()
        {
            return Skin(CommonColors.WindowText, SystemColors.WindowText);
        }

        public static Color GetControlColor()
        {
            return Skin(CommonColors.Control, SystemColors.Control);
        }

        public static Color GetHighlightColor()
        {
            return Skin(CommonColors.Highlight, SystemColors.Highlight);
        }

        /// <summary>True when the window colour is dark.</summary>
        public static bool IsDarkTheme()
        {
            return GetWindowColor().GetBrightness() < 0.5f;
        }

        /// <summary>Secondary text: the text colour half-way to the window colour.</summary>
        public static Color GetMutedTextColor()
        {
            return Blend(GetWindowTextColor(), GetWindowColor(), 0.45);
        }

        /// <summary>Borders and separators.</summary>
        public static Color GetControlEdgeColor()
        {
            return Blend(GetControlColor(), GetWindowTextColor(), 0.25);
        }

        /// <summary>A shaded band slightly off the control colour (headers, hover).</summary>
        public static Color GetControlShadeColor()
        {
            return Blend(GetControlColor(), GetWindowTextColor(), 0.08);
        }

        private static Color Blend(Color from, Color to, double amount)
        {
            return Color.FromArgb(
                (int)Math.Round(from.R + (to.R - from.R) * amount),
                (int)Math.Round(from.G + (to.G - from.G) * amount),
                (int)Math.Round(from.B + (to.B - from.B) * amount));
        }
    }
}
