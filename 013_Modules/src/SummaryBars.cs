/*
 * Draws a bar chart of per-day run counts handed in through SetDays. Layout flows from BarArea to
 * ColumnOf, and both painting and mouse hit-testing (BarAt) use that same geometry, so what is
 * drawn and what is clicked always agree. Mouse moves track the hovered column in _hot, show a
 * tooltip and repaint. A click maps the point to a column and passes it to ClickBar, which raises
 * DaySelected only for a day that has runs. _days and _hot are the shared state, and SetDays
 * replaces the list and resets _hot together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TalnoTo.History;

namespace TalnoTo.Modules.QueryHistoric
{
    /// <summary>One group's summary row.</summary>
    public sealed class GroupRow
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public int Runs { get; set; }
        public int Failed { get; set; }
    }

    /// <summary>
    /// A compact daily-frequency bar chart: one column per day, filling the full
    /// width of the control, scaled by the largest day; failed runs in a
    /// warnish tone. Hovering shows the day's counts; clicking a bar selects that day —
    /// each bar is its own click target.
    /// </summary>
    public class SummaryBars : Control
    {
        /// <summary>
        /// The left margin leaves room for the y-axis labels drawn at x=2 (the maximum) and x=24
        /// ("0"); the bottom margin holds the date labels drawn below the axis.
        /// </summary>
        private const int LeftMargin = 40;
        private const int BottomMargin = 22;
        private const int TopMargin = 8;
        private const int RightMargin = 12;

        /// <summary>
        /// Starts empty so painting and hit-testing work before SetDays is called; it is replaced
        /// as a whole, never changed in place.
        /// </summary>
        private IReadOnlyList<DayCount> _days = new List<DayCount>();
        private readonly ToolTip _tip = new ToolTip();
        /// <summary>
        /// Index of the hovered column, or -1 for none; OnMouseMove compares against it so the
        /// tooltip and repaint happen only when the hover moves to another column.
        /// </summary>
        private int _hot = -1;

        public event Action<DateTime> DaySelected;

        public SummaryBars()
        {
            // ResizeRedraw is needed because every column width is derived from Width, so a resize
            // must repaint the whole chart.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                   | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Height = 150;
        }

        public IReadOnlyList<DayCount> Days => _days;

        public void SetDays(IReadOnlyList<DayCount> days)
        {
            _days = days ?? new List<DayCount>();
            // Reset because the old index may be out of range for the new list.
            _hot = -1;
            Invalidate();
        }

        /// <summary>
        /// Both sides are clamped to at least 10 so a very small control still yields positive
        /// geometry.
        /// </summary>
        private RectangleF BarArea => new RectangleF(LeftMargin, TopMargin,
            Math.Max(10, Width - LeftMargin - RightMargin), Math.Max(10, Height - TopMargin - BottomMargin));

        /// <summary>The full slot rectangle of one day's column — the bar's height within it scales
        /// with its run count.</summary>
        public RectangleF ColumnOf(int index)
        {
            RectangleF a = BarArea;
            // Example: Width 352 gives an area 300 wide; with 30 days each slot is 10 px. Math.Max
            // keeps an empty list from dividing by zero.
            float slot = a.Width / Math.Max(1, _days.Count);
            return new RectangleF(a.Left + index * slot, a.Top, slot, a.Height);
        }

        public int BarAt(Point p)
        {
            // Slots span the full area height, so a point above a short bar still hits its column;
            // points in the margins return -1.
            for (int i = 0; i < _days.Count; i++)
                if (ColumnOf(i).Contains(p)) return i;
            return -1;
        }

        /// <summary>Invokes <see cref="DaySelected"/> for an in-range bar with runs. Exposed for the
        /// click path and for tests.</summary>
        public void ClickBar(int index)
        {
            // Ignores -1 from BarAt, other out-of-range indexes and days with zero runs, so
            // clicking a margin or an empty column raises nothing.
            if (index < 0 || index >= _days.Count || _days[index].Runs == 0) return;
            var handler = DaySelected;
            if (handler != null) handler(_days[index].Day);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int hot = BarAt(e.Location);
            if (hot == _hot) return;
            _hot = hot;
            // The hand cursor appears only where ClickBar would act, over a column with runs.
            Cursor = hot >= 0 && _days[hot].Runs > 0 ? Cursors.Hand : Cursors.Default;
            if (hot < 0) { _tip.Hide(this); Invalidate(); return; }
            DayCount d = _days[hot];
            // Tooltip gives the day, the run count with singular or plural wording, and the failed
            // count only when it is non-zero; it is offset from the cursor and shown for 4000 ms.
            _tip.Show(d.Day.ToString("yyyy-MM-dd") + "  —  " + d.Runs + (d.Runs == 1 ? " run" : " runs")
                + (d.Failed > 0 ? "  ·  " + d.Failed + " failed" : ""), this, e.X + 12, e.Y + 16, 4000);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Cleared here because OnMouseMove stops firing once the pointer leaves the control.
            _hot = -1;
            _tip.Hide(this);
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ClickBar(BarAt(e.Location));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color back = SystemColors.Window, fore = SystemColors.ControlText;
            try
            {
                // Colours come from the DevExpress default skin when one is available; any
                // exception leaves the system colours in place.
                DevExpress.Skins.Skin skin = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
                back = skin.Colors.GetColor(DevExpress.Skins.CommonColors.Window);
                fore = skin.Colors.GetColor(DevExpress.Skins.CommonColors.WindowText);
            }
            catch (Exception) { /* system colours when no skin is available */ }
            // Perceived brightness with weights 299/587/114 per thousand; white (255,255,255)
            // gives 255 and counts as light, and anything below 110 switches to the lighter accent
            // and failed tones.
            bool dark = (back.R * 299 + back.G * 587 + back.B * 114) / 1000 < 110;
            Color accent = dark ? Color.FromArgb(91, 155, 213) : Color.FromArgb(43, 87, 154);
            Color failedTone = dark ? Color.FromArgb(230, 100, 100) : Color.FromArgb(192, 57, 43);
            var grid = Color.FromArgb(60, fore);

            var g = e.Graphics;
            g.Clear(back);
            RectangleF area = BarArea;
            // Largest day's runs, at least 1, so the tallest bar fills the area and heights never
            // divide by zero; it is also the top axis label.
            int max = Math.Max(1, _days.Count == 0 ? 1 : _days.Max(d => d.Runs));
            using (var font = new Font("Segoe UI", 8f))
            using (var textBrush = new SolidBrush(fore))
            using (var gridPen = new Pen(grid))
            {
                g.DrawLine(gridPen, area.Left, area.Bottom, area.Right, area.Bottom);
                g.DrawLine(gridPen, area.Left, area.Top, area.Left, area.Bottom);
                g.DrawString(max.ToString(), font, textBrush, 2, area.Top - 4);
                g.DrawString("0", font, textBrush, 24, area.Bottom - 10);
                // With no days only the axes, labels and a message are drawn; returning here also
                // avoids dividing by zero in the label spacing below.
                if (_days.Count == 0)
                {
                    g.DrawString("(no runs in this year)", font, textBrush, area.Left + 8, area.Top + 8);
                    return;
                }

                // Columns can be narrower than a date label; label every
                // N-th day so the dates stay readable.
                int labelEvery = Math.Max(1, (int)Math.Ceiling(60f / (area.Width / _days.Count)));
                using (var barBrush = new SolidBrush(accent))
                using (var failBrush = new SolidBrush(failedTone))
                using (var hoverBrush = new SolidBrush(Color.FromArgb(40, fore)))
                {
                    // Label spacing example: area 300 px wide with 90 days gives 3.33 px slots,
                    // and 60 / 3.33 rounds up to 18, so every 18th day gets a label.
                    for (int i = 0; i < _days.Count; i++)
                    {
                        RectangleF col = ColumnOf(i);
                        // The hover highlight fills the whole slot first so the bar is drawn over
                        // it.
                        if (i == _hot) g.FillRectangle(hoverBrush, col);
                        DayCount d = _days[i];
                        // Example: area height 120, 5 runs, max 10 gives a 60 px bar.
                        float h = area.Height * d.Runs / max;
                        // A thin gap between the bar and its neighbours' slots.
                        float gap = Math.Min(3f, col.Width / 4f);
                        // The gap is at most 3 px or a quarter of the slot, and the bar stays at
                        // least 1 px wide even in very narrow slots.
                        float left = col.Left + gap, width = Math.Max(1f, col.Width - 2 * gap);
                        if (d.Runs > 0)
                        {
                            g.FillRectangle(barBrush, left, area.Bottom - h, width, h);
                            // Failed runs use the same scale and are drawn over the bottom of the
                            // run bar, so the failed share shows as its lower part.
                            float fail = area.Height * d.Failed / max;
                            if (fail > 0) g.FillRectangle(failBrush, left, area.Bottom - fail, width, fail);
                        }
                        if (i % labelEvery == 0)
                            g.DrawString(d.Day.ToString("M/d"), font, textBrush, col.Left - 4, area.Bottom + 3);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip belongs to this control and is released with it.
            if (disposing) _tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
