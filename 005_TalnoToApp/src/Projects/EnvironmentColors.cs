using System;
using System.Drawing;

namespace TalnoTo.App.Projects
{
    /// <summary>The environment accent colour, with the recommended defaults.</summary>
    public static class EnvironmentColors
    {
        /// <summary>Suggested default: production = red, test = amber, development = green.</summary>
        public static Color Suggested(TalnoTo.Models.EnvironmentType environment)
        {
            // Any value other than Production or Test, Development included, falls through to the
            // green default.
            switch (environment)
            {
                case TalnoTo.Models.EnvironmentType.Production:
                    return Color.FromArgb(0xD3, 0x2F, 0x2F); // red
                case TalnoTo.Models.EnvironmentType.Test:
                    return Color.FromArgb(0xE0, 0x8A, 0x1E); // amber
                default:
                    return Color.FromArgb(0x2E, 0x7D, 0x32); // green
            }
        }

        /// <summary>Parses a stored HTML colour, falling back to the environment default.</summary>
        public static Color Parse(string html, Color fallback)
        {
            try
            {
                // Null or empty never reaches FromHtml; a malformed string throws there and is
                // caught below, so a bad stored value also yields the fallback.
                return string.IsNullOrEmpty(html) ? fallback : ColorTranslator.FromHtml(html);
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        /// <summary>
        /// Alpha is dropped and each channel is two uppercase hex digits, e.g. (0xD3, 0x2F, 0x2F)
        /// gives "#D32F2F", which Parse reads back as an opaque colour.
        /// </summary>
        public static string ToHtml(Color color) => "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
    }
}
