/*
 * Builds small status bitmaps (check, cross, filled star, outlined star) by passing a drawing
 * lambda to Render, which creates a 16x16 anti-aliased bitmap and hands its Graphics to the
 * lambda. Running and Queued share the same Star outline: one filled with an edge, the other
 * outline only. Each call returns a new Bitmap that the caller owns and must dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TalnoTo.Platform
{
    /// <summary>
    /// 16x16 hand-drawn vector status glyphs for the viewer.
    /// </summary>
    internal static class SkinGlyphs
    {
        public static Bitmap Ok()
        {
            return Render(g =>
            {
                // Round caps and joins soften the three-point check mark at this small size.
                using (var p = new Pen(Color.FromArgb(46, 158, 79), 2.4f)
                { StartCap = LineCap.Round, EndCap = LineCap.Round, LineJoin = LineJoin.Round })
                    g.DrawLines(p, new[] { new PointF(3, 8.5f), new PointF(6.5f, 12), new PointF(13, 4) });
            });
        }
        public static Bitmap Fail()
        {
            return Render(g =>
            {
                // Two diagonals between (4,4) and (12,12) form the cross.
                using (var p = new Pen(Color.FromArgb(209, 52, 56), 2.4f)
                { StartCap = LineCap.Round, EndCap = LineCap.Round })
                { g.DrawLine(p, 4, 4, 12, 12); g.DrawLine(p, 12, 4, 4, 12); }
            });
        }
        public static Bitmap Running()
        {
            return Render(g =>
            {
                using (var fill = new SolidBrush(Color.FromArgb(242, 176, 30)))
                using (var edge = new Pen(Color.FromArgb(200, 138, 0), 1f) { LineJoin = LineJoin.Round })
                {
                    PointF[] star = Star();
                    g.FillPolygon(fill, star);
                    g.DrawPolygon(edge, star);
                }
            });
        }
        public static Bitmap Queued()
        {
            return Render(g =>
            {
                using (var p = new Pen(Color.FromArgb(154, 160, 166), 1.2f) { LineJoin = LineJoin.Round })
                    g.DrawPolygon(p, Star());
            });
        }
        /// <summary>
        /// Ten points alternate between outer radius 7.2 and inner radius 3.0 around the centre (8,
        /// 8.6), stepping 36 degrees from -90, so the first point is straight up at (8, 1.4).
        /// </summary>
        private static PointF[] Star()
        {
            var pts = new PointF[10];
            for (int i = 0; i < 10; i++)
            {
                double a = -Math.PI / 2 + i * Math.PI / 5;             // five-pointed star, point up
                float rr = (i % 2 == 0) ? 7.2f : 3.0f;
                pts[i] = new PointF(8 + (float)(Math.Cos(a) * rr), 8.6f + (float)(Math.Sin(a) * rr));
            }
            return pts;
        }

        private static Bitmap Render(Action<Graphics> paint)
        {
            // Not disposed here; ownership passes to the caller with the return value.
            var b = new Bitmap(GlyphSize, GlyphSize);
            using (var g = Graphics.FromImage(b))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                paint(g);
            }
            return b;
        }
        private const int GlyphSize = 16;
    }
}
