using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>
    /// Theme-aware colors for the speed-dial, derived from the active LookAndFeel palette
    /// so they track whatever skin the user picks. Text colors are shifted toward black or
    /// white until they reach the requested contrast ratio against their background.
    /// </summary>
    internal static class ColorPalette
    {
        // -- tones (all computed from the active skin) --

        /// <summary>Pane background: the control tone.</summary>
        public static Color ControlBackground { get { return SkinColor(SystemColors.Control); } }

        /// <summary>Primary text on the pane background, at least 4.5:1.</summary>
        public static Color ControlForeground { get { return EnsureContrast(SkinColor(SystemColors.ControlText), ControlBackground, 4.5); } }

        /// <summary>Pane text softened toward the background while still readable.</summary>
        public static Color ControlForegroundAdjusted { get { return FindReadableTint(ControlForeground, ControlBackground); } }

        /// <summary>Row background: the window tone.</summary>
        public static Color WindowBackground { get { return SkinColor(SystemColors.Window); } }

        /// <summary>Row text on the window background, at least 4.5:1.</summary>
        public static Color WindowForeground { get { return EnsureContrast(SkinColor(SystemColors.WindowText), WindowBackground, 4.5); } }

        /// <summary>Accent from the skin's Highlight color.</summary>
        public static Color HighlightBackground { get { return SkinColor(SystemColors.Highlight); } }

        /// <summary>Accent used as text on the window background, at least 3:1.</summary>
        public static Color HighlightForeground { get { return EnsureContrast(HighlightBackground, WindowBackground, 3); } }

        /// <summary>Row text softened toward the window background while still readable.</summary>
        public static Color WindowForegroundAdjusted { get { return FindReadableTint(WindowForeground, WindowBackground); } }

        /// <summary>
        /// 22% of the text tone over the window tone, with no contrast floor.
        /// </summary>
        public static Color WindowSubtleBorder { get { return Blend(WindowForeground, WindowBackground, 0.22); } }

        /// <summary>Very soft wash toward the text tone over the window background.</summary>
        public static Color WindowFaintTint { get { return Blend(WindowForeground, WindowBackground, 0.06); } }

        /// <summary>
        /// The halfway mix is only a start; EnsureContrast pushes it to at least 3:1 against the
        /// window tone.
        /// </summary>
        public static Color WindowMutedText { get { return EnsureContrast(Blend(WindowForeground, WindowBackground, 0.5), WindowBackground, 3); } }

        /// <summary>
        /// Contrast is measured against the faint tint this text sits on, then held to 4.6:1.
        /// </summary>
        public static Color SubtleTintForeground { get { return EnsureContrast(FindReadableTint(WindowForeground, WindowFaintTint), WindowFaintTint, 4.6); } }

        /// <summary>
        /// 16% of the accent over the window tone, with no contrast floor.
        /// </summary>
        public static Color HighlightTint { get { return Blend(HighlightBackground, WindowBackground, 0.16); } }

        /// <summary>Amber accent on the pane background, at least 3:1.</summary>
        public static Color WarningAccentOnControl { get { return EnsureContrast(Color.FromArgb(224, 168, 48), ControlBackground, 3); } }

        /// <summary>Amber accent on the window background, at least 4.5:1.</summary>
        public static Color WarningAccentOnWindow { get { return EnsureContrast(Color.FromArgb(224, 168, 48), WindowBackground, 4.5); } }

        /// <summary>
        /// Return `color` if it already reaches `minRatio` against `background`; otherwise
        /// blend it gradually toward black or white (whichever contrasts more) so it stays in hue.
        /// </summary>
        public static Color EnsureContrast(Color color, Color background, double minRatio)
        {
            if (ContrastRatio(color, background) >= minRatio)
            {
                return color;
            }
            // Ties go to black.
            var target = ContrastRatio(Color.Black, background) >= ContrastRatio(Color.White, background) ? Color.Black : Color.White;
            for (double weight = 0.05; weight <= 1.0; weight += 0.05)
            {
                Color next = Blend(target, color, weight);
                if (ContrastRatio(next, background) >= minRatio)
                {
                    return next;
                }
            }
            // Reached when none of the blends passes. Pure black or white can itself still fall
            // short of minRatio against a mid-tone background.
            return target;
        }

        /// <summary>Read a concrete GDI color for a system color out of the active skin.</summary>
        private static Color SkinColor(Color color)
        {
            return DevExpress.LookAndFeel.LookAndFeelHelper.GetSystemColor(DevExpress.LookAndFeel.UserLookAndFeel.Default, color);
        }

        /// <summary>Soften `color` toward `background` as far as 4.5:1 still allows; `color` itself if no mix passes.</summary>
        public static Color FindReadableTint(Color color, Color background)
        {
            // Weight is the share of `color`, so the walk starts at the softest mix (58%). It
            // stops at the first of up to 11 steps that reaches 4.5:1, which is the softest
            // readable one.
            for (double weight = 0.58; weight < 1.0; weight += 0.04)
            {
                Color next = Blend(color, background, weight);
                if (ContrastRatio(next, background) >= 4.5)
                {
                    return next;
                }
            }
            // No mix passed, and the unchanged color may itself be under 4.5:1.
            return color;
        }

        /// <summary>WCAG 2.1 contrast ratio (1..21) between two colors.</summary>
        public static double ContrastRatio(Color first, Color second)
        {
            double firstLuminance = RelativeLuminance(first);
            double secondLuminance = RelativeLuminance(second);
            // The 0.05 term bounds the ratio. Identical colors give 1, and black on white gives (1
            // + 0.05) / (0 + 0.05) = 21. Argument order does not matter.
            return (System.Math.Max(firstLuminance, secondLuminance) + 0.05) / (System.Math.Min(firstLuminance, secondLuminance) + 0.05);
        }

        private static double RelativeLuminance(Color color)
        {
            System.Func<byte, double> toLinear = (byte channel) =>
            {
                double value = channel / 255.0;
                // sRGB linearization: channel 128 gives 0.502, then about 0.216.
                return value <= 0.03928 ? value / 12.92 : System.Math.Pow((value + 0.055) / 1.055, 2.4);
            };
            return (0.2126 * toLinear(color.R)) + (0.7152 * toLinear(color.G)) + (0.0722 * toLinear(color.B));
        }

        /// <summary>Linear blend: weight `weight` of `color` over `background`.</summary>
        public static Color Blend(Color color, Color background, double weight)
        {
            // Weight must stay within 0..1, or a channel can leave 0..255 and FromArgb throws.
            // Channels are truncated and alpha is dropped, so Blend(White, Black, 0.5) gives an
            // opaque 127,127,127.
            return Color.FromArgb(
                (int)((color.R * weight) + (background.R * (1 - weight))),
                (int)((color.G * weight) + (background.G * (1 - weight))),
                (int)((color.B * weight) + (background.B * (1 - weight))));
        }

        // -- shared drawing helpers --

        /// <summary>GDI color for an environment's badge/glyph tint.</summary>
        public static Color EnvironmentAccent(TalnoTo.Models.EnvironmentType environment)
        {
            // Prod and Qa get their own tints, and every other environment value falls through to
            // the third.
            return environment == TalnoTo.Models.EnvironmentType.Prod
                ? Color.FromArgb(198, 40, 40)
                : (environment == TalnoTo.Models.EnvironmentType.Qa ? Color.FromArgb(166, 95, 0) : Color.FromArgb(46, 125, 50));
        }

        public static Color ParseEnvironmentColor(string text, Color fallback)
        {
            return TalnoTo.App.Projects.EnvironmentColors.Parse(text, fallback);
        }

        /// <summary>Draw a rounded-rect solid badge with white text; returns the badge width.</summary>
        public static int DrawBadge(Graphics graphics, Font font, string text, Color color, int x, int y, float scale)
        {
            // NoPadding here and in DrawText below keeps the measured and drawn extents the same.
            // The unbounded proposed size never constrains the width.
            Size size = TextRenderer.MeasureText(graphics, text, font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding);
            // Padding scales with the UI. At scale 1.5, pad is 7 and vpad is 1 after truncation.
            int pad = (int)(5f * scale);
            int vpad = (int)(1f * scale);
            var rect = new Rectangle(x, y, size.Width + (2 * pad), size.Height + (2 * vpad));
            using (GraphicsPath path = CreateRoundedRectPath(rect, (int)(4f * scale)))
            using (var brush = new SolidBrush(color))
            {
                // This mode stays set on the caller's Graphics after return.
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillPath(brush, path);
            }
            // Drawn after the fill so it sits on top, and always white whatever `color` is.
            TextRenderer.DrawText(graphics, text, font, new Point(rect.X + pad, rect.Y + vpad), Color.White, TextFormatFlags.NoPadding);
            return rect.Width;
        }

        public static GraphicsPath CreateRoundedRectPath(Rectangle rect, int radius)
        {
            // Kept at least 1 so a zero radius still yields valid arcs. A rect smaller than the
            // diameter gives overlapping corners.
            int diameter = System.Math.Max(1, radius * 2);
            var path = new GraphicsPath();
            // Corners go clockwise from the top-left, and CloseFigure draws the left edge back to
            // the first arc.
            path.AddArc(rect.Left, rect.Top, diameter, diameter, 180, 90);
            path.AddArc(rect.Right - diameter, rect.Top, diameter, diameter, 270, 90);
            path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90);
            path.AddArc(rect.Left, rect.Bottom - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>One-line vertically-centered text in a rect; `ellipsis` truncates when over the rect width.</summary>
        public static void DrawTruncatedText(Graphics graphics, string text, Font font, Color color, Rectangle rect, bool ellipsis = true)
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            if (ellipsis)
            {
                flags |= TextFormatFlags.EndEllipsis;
            }
            // Null text is drawn as empty.
            TextRenderer.DrawText(graphics, text ?? string.Empty, font, rect, color, flags);
        }
    }
}
