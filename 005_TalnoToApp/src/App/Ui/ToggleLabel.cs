/*
 * Shows and sizes status labels using fonts and colours from a theme that holds process-wide font
 * and zoom settings. A ToggleLabel starts with the running prefix and base text. ApplyState later
 * switches it to the done or failed prefix, with the error colour for failures. Theme caches one
 * Font per family, size and style, and shares it with every caller. Changing the size clears that
 * cache and raises SizeChanged, so listeners can call ApplyFont again to pick up the new fonts and
 * height.
 */
using TalnoTo.App.Modules;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>A label showing its base text, which can be switched into a highlighted
    /// state with its own text and colour.</summary>
    internal sealed class ToggleLabel : Label
    {
        private readonly string baseText;
        private bool expanded;
        private bool highlighted;

        public ToggleLabel(string text, Font font = null)
        {
            baseText = text;

            AutoSize = false;
            Margin = new Padding(0, 0, 0, 3);
            ApplyFont();
            ApplyColors();
            Name = "messageLine";
            AccessibleRole = AccessibleRole.StaticText;
            RefreshText();
        }

        public string GetBaseText() => baseText;

        public bool IsExpanded() => expanded;

        public bool IsHighlighted() => highlighted;

        public void ApplyColors()
        {
            BackColor = ThemeColors.BaseBackground;
            ForeColor = highlighted ? ThemeColors.ReadableError : ThemeColors.AccentTint;
        }

        /// <summary>
        /// Restores the running prefix but leaves the expanded and highlighted flags and the
        /// colours as they were.
        /// </summary>
        public void RefreshText()
        {
            Text = ChatControl.RunningPrefix + baseText;
            AccessibleName = ChatControl.RunningAccessible + baseText;
        }

        /// <summary>Switches the label into its highlighted or plain state.</summary>
        public void ApplyState(bool failed)
        {
            // Set for both outcomes, so IsExpanded tells whether any final state has been applied,
            // while IsHighlighted tells whether it was a failure.
            expanded = true;
            highlighted = failed;
            ApplyColors();
            // Only a failure gets a suffix after the base text.
            Text = (failed ? ChatControl.FailedPrefix : ChatControl.DonePrefix) + baseText
                   + (failed ? ChatControl.FailedSuffix : string.Empty);
            AccessibleName = (failed ? ChatControl.FailedAccessible : ChatControl.DoneAccessible) + baseText;
        }

        public void ApplyFont()
        {
            Font = Theme.GetSmallFont();
            // Adds four scaled pixels below the line, so at scale 1 a font whose Height is 15
            // gives 15 + 1 + 4 = 20.
            Height = Theme.GetLineHeight(Font) + Theme.Scale(4);
        }

        /// <summary>
        /// Keeps the label at least 60 pixels wide, even for a narrower or negative viewport.
        /// </summary>
        public void ApplyWidth(int viewportWidth) => Width = Math.Max(60, viewportWidth);
    }

    internal static class Theme
    {
        public const float DefaultFontSize = 10f;
        public const float MinFontSize = 8f;
        public const float MaxFontSize = 20f;

        private static float fontSize = DefaultFontSize;

        public static float GetFontSize() => fontSize;

        public static void SetFontSize(float sizePt)
        {
            // Clamped to 8–20 points, so 25 becomes 20 and 5 becomes 8.
            sizePt = Math.Max(MinFontSize, Math.Min(MaxFontSize, sizePt));
            // A change under 0.01 point counts as none, so the cache is not cleared and
            // SizeChanged is not raised.
            if (Math.Abs(sizePt - fontSize) < 0.01f) return;
            fontSize = sizePt;
            lock (CacheLock) FontCache.Clear();
            SizeChanged?.Invoke();
        }

        private static float scale = 1f;

        public static float GetScale() => scale;

        /// <summary>
        /// Zoom below 1 is raised to 1, so scaling never shrinks.
        /// </summary>
        public static void SetScale(float zoom) => scale = Math.Max(1f, zoom);

        /// <summary>
        /// At scale 1.25, Scale(4) gives Math.Round(5.0) = 5.
        /// </summary>
        public static int Scale(int value) => (int)Math.Round(value * scale);

        public static Font GetFont(float sizePt, FontStyle style = FontStyle.Regular,
            string family = "Segoe UI")
        {
            // The key uses the summed size, so the small font at the default size has the key
            // "Segoe UI|8.5|0".
            var key = family + "|" + (fontSize + sizePt).ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + ((int)style);
            lock (CacheLock)
            {
                if (!FontCache.TryGetValue(key, out var cached))
                {
                    // The actual size is never below 6 points, but the key still uses the
                    // unclamped sum.
                    cached = new Font(family, Math.Max(6f, fontSize + sizePt), style,
                        GraphicsUnit.Point);
                    FontCache[key] = cached;
                }
                // Every caller with the same key gets the same Font instance.
                return cached;
            }
        }

        public static Font GetBodyFont() => GetFont(0f, FontStyle.Regular, TypographyTokens.FontFamilyUi());
        public static Font GetSmallFont() => GetFont(-1.5f, FontStyle.Regular, TypographyTokens.FontFamilyUi());
        public static Font GetSmallBoldFont() => GetFont(-1.5f, FontStyle.Bold, TypographyTokens.FontFamilyUi());
        public static Font GetCodeFont() => GetFont(-0.5f, FontStyle.Regular, TypographyTokens.FontFamilyMono());
        public static Font GetLargeFont() => GetFont(1.5f, FontStyle.Regular, TypographyTokens.FontFamilyUi());
        public static Font GetBoldFont() => GetFont(0f, FontStyle.Bold, TypographyTokens.FontFamilyUi());

        /// <summary>The minimum height for a button or row, scaled with the content.</summary>
        public static int GetRowHeight() => Math.Max(Scale(22), GetLineHeight(GetSmallFont()) + Scale(8));

        /// <summary>A row's height with padding above and below.</summary>
        public static int GetItemHeight() => Scale(8) + GetRowHeight() +
                                        Scale(8);

        public static int GetLineHeight(Font font) => font.Height + 1;

        public static event Action SizeChanged;

        private static readonly object CacheLock = new object();
        private static readonly Dictionary<string, Font> FontCache = new Dictionary<string, Font>();
    }
}
