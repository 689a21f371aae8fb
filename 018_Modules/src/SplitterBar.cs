/*
 * Draws a thin horizontal bar labelled to hide or show results, and turns mouse input on it into
 * two events. A left press captures the mouse. Movement past a small threshold becomes a drag,
 * reported through Dragged as vertical pixel deltas, while a release without any drag raises
 * ToggleRequested. Resizing and toggling are left to subscribers; ResultsVisible only chooses the
 * label text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Strings;
using Completion;

namespace TalnoTo.Modules.QueryExecutor
{
    public class SplitterBar : Control
    {
        public sealed class DragEventArgs : EventArgs
        {
            public int Delta { get; set; }
        }

        private int _lastY;
        private bool _capturing;
        private bool _dragging;
        private bool _resultsVisible = true;
        private event EventHandler<DragEventArgs> DraggedEvent;
        private event EventHandler ToggleRequestedEvent;

        public SplitterBar()
        {
            // Custom double-buffered painting with a full repaint on resize keeps the centred
            // label from flickering or leaving stale pixels.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Height = 9;
            Cursor = Cursors.HSplit;
            TabStop = false;
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool ResultsVisible
        {
            get { return _resultsVisible; }
            // Repaints so the label switches between its hide and show wording.
            set
            {
                _resultsVisible = value;
                Invalidate();
            }
        }

        public event EventHandler<DragEventArgs> Dragged
        {
            add { DraggedEvent = (EventHandler<DragEventArgs>)Delegate.Combine(DraggedEvent, value); }
            remove { DraggedEvent = (EventHandler<DragEventArgs>)Delegate.Remove(DraggedEvent, value); }
        }

        public event EventHandler ToggleRequested
        {
            add { ToggleRequestedEvent = (EventHandler)Delegate.Combine(ToggleRequestedEvent, value); }
            remove { ToggleRequestedEvent = (EventHandler)Delegate.Remove(ToggleRequestedEvent, value); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            _capturing = true;
            _dragging = false;
            // Screen coordinates rather than e.Y keep deltas consistent even if the bar itself
            // moves while subscribers resize around it.
            _lastY = Cursor.Position.Y;
            // Capture keeps move and up messages arriving after the cursor leaves the nine-pixel
            // bar.
            Capture = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_capturing) return;

            int y = Cursor.Position.Y;
            int delta = y - _lastY;
            // Until a drag starts, the distance is measured from the press point: pressing at
            // y=500 and moving to 502 does nothing, while moving to 503 starts a drag with Delta
            // 3.
            if (!_dragging && Math.Abs(delta) < 3) return;

            _dragging = true;
            // _lastY advances only once dragging, so each later event reports the movement since
            // the previous report, such as 503 to 504 giving Delta 1.
            _lastY = y;
            if (delta != 0) DraggedEvent?.Invoke(this, new DragEventArgs { Delta = delta });
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_capturing) return;
            _capturing = false;
            Capture = false;
            // A press and release without crossing the threshold counts as a click and asks for
            // the results area to toggle.
            if (!_dragging) ToggleRequestedEvent?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var graphics = e.Graphics;
            graphics.Clear(ThemeColors.GetControlColor());
            using (var lines = new Pen(ThemeColors.GetControlEdgeColor()))
            {
                // Edge lines along the top and bottom rows frame the bar against the panes above
                // and below.
                graphics.DrawLine(lines, 0, 0, Width, 0);
                graphics.DrawLine(lines, 0, Height - 1, Width, Height - 1);
            }

            // The label text depends on ResultsVisible, which is why its setter calls Invalidate.
            string label = StringTable.SplitterResultsLabel() + (ResultsVisible ? StringTable.SplitterHideLabel() : StringTable.SplitterShowLabel());
            using (var font = new Font(StringTable.UiFontFamily(), 6.5f))
            using (var brush = new SolidBrush(ThemeColors.GetMutedTextColor()))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap })
            {
                graphics.DrawString(label, font, brush, new RectangleF(0, 0, Width, Height), format);
            }
        }
    }
}
