using System.Drawing;
using System.Drawing.Drawing2D;
using TalnoTo.Platform;

namespace TalnoTo.Modules.QueryHistoric
{
    /// <summary>The default name of an all-results workbook export (SavedResultsDialog). Called by
    /// the first commit without a declaration.</summary>
    internal static class SavedResultsFileNaming
    {
        public const string WorkbookSuffix = "-results.xlsx";
    }
}

namespace TalnoTo.Modules.QueryHistoric.Properties
{
    /// <summary>
    /// The list's status and star glyphs (HistoryView.LoadImages). The first commit has no resource
    /// file for them: the status glyphs are the viewer's own SkinGlyphs, the stars are drawn alike.
    /// </summary>
    internal static class Resources
    {
        public static Bitmap StatusOk { get { return SkinGlyphs.Ok(); } }

        public static Bitmap StatusFailed { get { return SkinGlyphs.Fail(); } }

        public static Bitmap StarOn { get { return Star(Color.FromArgb(242, 176, 30), true); } }

        public static Bitmap StarOff { get { return Star(Color.FromArgb(160, 160, 160), false); } }

        static Bitmap Star(Color color, bool filled)
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                var points = new PointF[10];
                for (int i = 0; i < 10; i++)
                {
                    double angle = -System.Math.PI / 2 + i * System.Math.PI / 5;
                    float radius = i % 2 == 0 ? 7f : 3f;
                    points[i] = new PointF(8f + radius * (float)System.Math.Cos(angle), 8.5f + radius * (float)System.Math.Sin(angle));
                }
                if (filled)
                    using (var brush = new SolidBrush(color))
                        g.FillPolygon(brush, points);
                using (var pen = new Pen(color, 1f))
                    g.DrawPolygon(pen, points);
            }
            return bitmap;
        }
    }
}
