/*
 * Lays out and paints a strip of rounded labels, each with a state and a clickable flag, and
 * reports left clicks on the clickable ones. SetChips replaces the list and calls ComputeLayout,
 * which measures each text, wraps rows against the control width, stores one rectangle per chip
 * and resizes the control to fit. OnPaint, HitTest and BoundsOf all read the chip list and the
 * rectangle list by the same index, so layout has to run after the list changes. Resizing and
 * handle creation rerun the layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Completion;

namespace TalnoTo.Modules.QueryExecutor
{
    public sealed class WizardChip
    {
        public string Text;
        public ChipState State;
        public bool Clickable;
    }

    // The read-only wizard summary strip. Chips wrap to the control width; clicking a clickable chip
    // raises ChipClicked with the chip's index.
    public sealed class WizardChipStrip : Control
    {
        private const int ChipHeight96 = 24;
        private const int ChipGap96 = 6;
        private const int ChipPadding96 = 11;

        private readonly List<WizardChip> chips = new List<WizardChip>();
        /// <summary>
        /// Parallel to chips: bounds[i] is the rectangle of chips[i]. Only ComputeLayout fills it.
        /// </summary>
        private readonly List<Rectangle> bounds = new List<Rectangle>();

        public WizardChipStrip()
        {
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            TabStop = false;
            Height = 30;
        }

        public event EventHandler<int> ChipClicked;

        public IReadOnlyList<WizardChip> Chips => chips;

        public void SetChips(IEnumerable<WizardChip> chips)
        {
            this.chips.Clear();
            this.chips.AddRange(chips);
            ComputeLayout();
        }

        /// <summary>
        /// Returns Rectangle.Empty for an out-of-range index, which includes any index before
        /// layout has run.
        /// </summary>
        public Rectangle BoundsOf(int index)
            => index >= 0 && index < bounds.Count ? bounds[index] : Rectangle.Empty;

        // Mono's WinForms has no Control.DeviceDpi (.NET 4.7): the DPI is read from the control's graphics.
        private new int DeviceDpi { get { using (Graphics g = CreateGraphics()) { return (int)Math.Round(g.DpiX); } } }

        /// <summary>
        /// Converts a 96-DPI size to the current DPI. For example, at 144 DPI the 24-pixel chip
        /// height becomes 24 * 144 / 96 = 36.
        /// </summary>
        private int Scaled(int size96) => (int)Math.Round(size96 * DeviceDpi / 96d);

        private void ComputeLayout()
        {
            bounds.Clear();
            var x = 0;
            var y = 0;
            var h = Scaled(ChipHeight96);
            var gap = Scaled(ChipGap96);
            using (var graphics = CreateGraphics())
            using (var boldFont = new Font(Font, FontStyle.Bold))
            {
                foreach (var chip in chips)
                {
                    // Text is measured in bold for every chip, so the width also fits the bold
                    // Current chip. For example, text 50 pixels wide at 96 DPI gives a chip 50 + 2
                    // * 11 = 72 pixels wide.
                    var width = TextRenderer.MeasureText(graphics, chip.Text, boldFont,
                        new Size(int.MaxValue, h), TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding).Width
                                + Scaled(ChipPadding96) * 2;
                    // The x > 0 test never wraps the first chip on a row. Math.Max lets a chip
                    // wider than the control sit alone on its row instead of wrapping again. For
                    // example, with Width 200 and three 72-pixel chips, the chips start at x = 0
                    // and x = 78. The third would end at 156 + 72 = 228, so it moves to y = 30.
                    if (x > 0 && x + width > Math.Max(Width, width))
                    {
                        x = 0;
                        y += h + gap;
                    }
                    bounds.Add(new Rectangle(x, y, width, h));
                    x += width + gap;
                }
            }
            // The height is the bottom of the last row plus one gap, and an empty list gives only
            // the gap. For example, two rows at 96 DPI give 30 + 24 + 6 = 60.
            var desiredHeight = (bounds.Count == 0 ? 0 : y + h) + Scaled(ChipGap96);
            if (desiredHeight != Height)
            {
                // Setting Height raises OnResize, which lays out again. The width has not changed,
                // so that pass yields the same height and does not resize again.
                Height = desiredHeight;
                Parent?.PerformLayout();
            }
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The first layout happens in OnHandleCreated, so a resize only relays out once chips
            // exist and the handle is created.
            if (chips.Count > 0 && IsHandleCreated) ComputeLayout();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ComputeLayout();
        }

        private static bool IsDark => ThemeColors.IsDarkTheme();

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Bounding by both counts keeps a paint that runs before layout from indexing past the
            // rectangles.
            for (var i = 0; i < chips.Count && i < bounds.Count; i++)
            {
                var chip = chips[i];
                var r = bounds[i];
                Color fill, border, text;
                switch (chip.State)
                {
                    case ChipState.Current:
                        fill = ThemeColors.GetHighlightColor();
                        border = fill;
                        // Weighted luminance below 140 means a dark highlight, which gets white
                        // text. For example, pure blue gives 255 * 0.114 ≈ 29, so its text is
                        // white.
                        text = Luminance(fill) < 140 ? Color.White : Color.Black;
                        break;
                    case ChipState.Done:
                        fill = IsDark ? Color.FromArgb(38, 68, 44) : Color.FromArgb(225, 241, 225);
                        border = IsDark ? Color.FromArgb(84, 140, 92) : Color.FromArgb(153, 204, 153);
                        text = IsDark ? Color.FromArgb(176, 224, 184) : Color.FromArgb(51, 102, 51);
                        break;
                    default:
                        fill = ThemeColors.GetControlShadeColor();
                        border = ThemeColors.GetControlEdgeColor();
                        text = ThemeColors.GetMutedTextColor();
                        break;
                }
                // Shrinking by one pixel keeps the 1-pixel border inside the chip rectangle. A
                // radius of half the height makes the ends fully round.
                using (var path = RoundRect(new Rectangle(r.X, r.Y, r.Width - 1, r.Height - 1), r.Height / 2))
                using (var fillBrush = new SolidBrush(fill))
                using (var pen = new Pen(border))
                {
                    e.Graphics.FillPath(fillBrush, path);
                    e.Graphics.DrawPath(pen, path);
                }
                using (var font = new Font(Font, chip.State == ChipState.Current ? FontStyle.Bold : FontStyle.Regular))
                    TextRenderer.DrawText(e.Graphics, chip.Text, font, r, text,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter |
                        TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding);
            }
        }

        private static double Luminance(Color c) => c.R * 0.299 + c.G * 0.587 + c.B * 0.114;

        private static GraphicsPath RoundRect(Rectangle rectangle, int radius)
        {
            // Keeping the diameter at least 2 means the arcs have a size even for very small
            // rectangles.
            var diameter = Math.Max(2, radius * 2);
            var path = new GraphicsPath();
            // Corners are added clockwise from the top-left. The path joins consecutive arcs with
            // straight edges, and CloseFigure adds the final left edge.
            path.AddArc(rectangle.Left, rectangle.Top, diameter, diameter, 180, 90);
            path.AddArc(rectangle.Right - diameter, rectangle.Top, diameter, diameter, 270, 90);
            path.AddArc(rectangle.Right - diameter, rectangle.Bottom - diameter, diameter, diameter, 0, 90);
            path.AddArc(rectangle.Left, rectangle.Bottom - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }

        private int HitTest(Point p)
        {
            // Chips are separated by gaps, so at most one rectangle contains the point. A result
            // of -1 means no chip is under the point.
            for (var i = 0; i < bounds.Count; i++) if (bounds[i].Contains(p)) return i;
            return -1;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var index = HitTest(e.Location);
            var clickable = index >= 0 && chips[index].Clickable;
            Cursor = clickable ? Cursors.Hand : Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left) return;
            var index = HitTest(e.Location);
            if (index >= 0 && chips[index].Clickable) RaiseChipClicked(index);
        }

        internal void RaiseChipClicked(int index)
        {
            // This repeats the range and Clickable checks so that calls from outside the mouse
            // path cannot raise the event for a missing or non-clickable chip.
            if (index < 0 || index >= chips.Count || !chips[index].Clickable) return;
            ChipClicked?.Invoke(this, index);
        }
    }
}
