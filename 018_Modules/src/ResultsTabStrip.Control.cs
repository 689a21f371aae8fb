using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Completion;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// The strip above a query window's results: one tab per result set plus the message tab. A tab shows
    /// its text and, unless it is locked, a close X; a click selects it, the X (or a middle click) asks to close it.
    /// </summary>
    public class ResultsTabStrip : Control
    {
        private readonly List<ResultTab> tabs = new List<ResultTab>();
        private ResultTab selected;
        private const int CloseSize = 12;

        public ResultsTabStrip()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            Height = 26;
        }

        /// <summary>The selected tab changed (also when it is set in code).</summary>
        public event EventHandler SelectedTabChanged;

        /// <summary>The X of an unlocked tab was clicked.</summary>
        public event EventHandler<ResultTab> CloseRequested;

        public IReadOnlyList<ResultTab> Tabs
        {
            get { return tabs; }
        }

        public ResultTab SelectedTab
        {
            get { return selected; }
            set
            {
                if (ReferenceEquals(selected, value)) return;
                selected = value;
                Invalidate();
                SelectedTabChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ResultTab Add(ResultTab tab)
        {
            tab.tabStrip = this;
            tabs.Add(tab);
            Invalidate();
            return tab;
        }

        public void Remove(ResultTab tab)
        {
            int index = tabs.IndexOf(tab);
            if (index < 0) return;
            tabs.RemoveAt(index);
            tab.tabStrip = null;
            if (ReferenceEquals(selected, tab))
                SelectedTab = tabs.Count == 0 ? null : tabs[Math.Min(index, tabs.Count - 1)];
            Invalidate();
        }

        public ResultTab Find(string key)
        {
            return tabs.FirstOrDefault(t => t.Key == key);
        }

        private void Layout(Graphics g)
        {
            int x = 2;
            foreach (var tab in tabs)
            {
                int width = (int)Math.Ceiling(g.MeasureString(tab.Text ?? string.Empty, Font).Width) + 16 + (tab.Locked ? 0 : CloseSize + 4);
                tab.bounds = new Rectangle(x, 2, width, Height - 3);
                x += width + 2;
            }
        }

        private static Rectangle CloseBounds(ResultTab tab)
        {
            return new Rectangle(tab.bounds.Right - CloseSize - 5, tab.bounds.Top + (tab.bounds.Height - CloseSize) / 2, CloseSize, CloseSize);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(ThemeColors.GetControlColor());
            Layout(g);
            using (var edge = new Pen(ThemeColors.GetControlEdgeColor()))
            using (var text = new SolidBrush(ThemeColors.GetWindowTextColor()))
            using (var muted = new SolidBrush(ThemeColors.GetMutedTextColor()))
            using (var back = new SolidBrush(ThemeColors.GetWindowColor()))
            {
                g.DrawLine(edge, 0, Height - 1, Width, Height - 1);
                foreach (var tab in tabs)
                {
                    bool isSelected = ReferenceEquals(tab, selected);
                    if (isSelected) g.FillRectangle(back, tab.bounds);
                    g.DrawRectangle(edge, tab.bounds);
                    g.DrawString(tab.Text ?? string.Empty, Font, isSelected ? text : muted, tab.bounds.Left + 8, tab.bounds.Top + (tab.bounds.Height - Font.Height) / 2);
                    if (!tab.Locked)
                    {
                        var x = CloseBounds(tab);
                        g.DrawLine(edge, x.Left + 3, x.Top + 3, x.Right - 3, x.Bottom - 3);
                        g.DrawLine(edge, x.Right - 3, x.Top + 3, x.Left + 3, x.Bottom - 3);
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var tab = tabs.FirstOrDefault(t => t.bounds.Contains(e.Location));
            if (tab == null) return;
            if (!tab.Locked && (e.Button == MouseButtons.Middle || (e.Button == MouseButtons.Left && CloseBounds(tab).Contains(e.Location))))
            {
                CloseRequested?.Invoke(this, tab);
                return;
            }
            // A right click selects the tab its menu (export) acts on.
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                SelectedTab = tab;
        }
    }
}
