/*
 * Draws a 16×16 rounded-square badge with a white letter for each search kind and keeps one per
 * kind for the rest of the process. For looks the kind up in a dictionary under a lock and, on a
 * miss, calls Create, which picks the colour and letter and fills a path made by RoundRect.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Search
{
    /// One small letter badge per object kind, built lazily and cached.
    public static class SearchIcons
    {
        /// <summary>
        /// Images stay here for good, and the same instance goes to every caller, so no caller may
        /// dispose one.
        /// </summary>
        private static readonly Dictionary<SearchKind, Image> cache = new Dictionary<SearchKind, Image>();
        private static readonly object gate = new object();

        public static Image For(SearchKind kind)
        {
            lock (gate)
            {
                Image image;
                // Create runs while the lock is held, so two threads asking for the same kind
                // still build only one bitmap.
                if (!cache.TryGetValue(kind, out image))
                    cache[kind] = image = Create(kind);
                return image;
            }
        }

        private static Image Create(SearchKind kind)
        {
            Color fill;
            string letter;
            switch (kind)
            {
                case SearchKind.Table:
                    fill = Color.FromArgb(43, 87, 154); letter = "T"; break;
                case SearchKind.View:
                    fill = Color.FromArgb(0, 137, 123); letter = "V"; break;
                case SearchKind.Procedure:
                    fill = Color.FromArgb(46, 125, 50); letter = "P"; break;
                case SearchKind.Function:
                    fill = Color.FromArgb(123, 31, 162); letter = "F"; break;
                case SearchKind.Class:
                    fill = Color.FromArgb(230, 126, 34); letter = "C"; break;
                case SearchKind.Stock:
                    fill = Color.FromArgb(96, 125, 139); letter = "S"; break;
                case SearchKind.Site:
                    fill = Color.FromArgb(121, 85, 72); letter = "W"; break;
                // Every kind the switch does not name gets this one badge, so unlisted kinds all
                // look alike.
                default:
                    fill = Color.FromArgb(158, 69, 69); letter = "K"; break;
            }
            Bitmap bitmap = new Bitmap(16, 16);
            // The graphics, brushes and font are released at the end of drawing; the bitmap itself
            // is returned and kept by the cache.
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(fill))
            using (Font font = new Font("Segoe UI", 7.5f, FontStyle.Bold, GraphicsUnit.Point))
            using (SolidBrush text = new SolidBrush(Color.White))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                using (GraphicsPath path = RoundRect(new Rectangle(1, 1, 14, 14), 3))
                    graphics.FillPath(brush, path);
                StringFormat format = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };
                graphics.DrawString(letter, font, text, new RectangleF(0f, 0.5f, 16f, 16f), format);
            }
            return bitmap;
        }

        private static GraphicsPath RoundRect(Rectangle rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            // With rect (1,1,14,14) and radius 3, d is 6: arcs sit at x or y 1 and at Right or
            // Bottom minus 6, which is 15 − 6 = 9, so each corner arc fits a 6×6 box.
            int d = radius * 2;
            path.AddArc(rect.X, rect.Y, d, d, 180f, 90f);
            path.AddArc(rect.Right - d, rect.Y, d, d, 270f, 90f);
            path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0f, 90f);
            path.AddArc(rect.X, rect.Bottom - d, d, d, 90f, 90f);
            // Closes the edge from the end of the last arc back to the start of the first.
            path.CloseFigure();
            return path;
        }
    }
}
