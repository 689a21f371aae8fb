/*
 * Draws a rounded, keyboard-focusable card for one connection and raises CardClicked or
 * RefreshClicked from mouse and key input. Hosts set Connection, LastUsedText and the mode flags,
 * and OnPaint lays the card out from them, scaling every pixel measure by DpiScale. A refresh is
 * in progress whenever RefreshPercent is zero or more: the round button then shows the percentage
 * and a progress bar, and refresh clicks are ignored. Fonts are cached and rebuilt only when the
 * DPI read from the control's graphics changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Strings;
using App.Ui;
using TalnoTo.App.Projects;
using TalnoTo.Models;

namespace TalnoTo.App.SpeedDial
{
    /// <summary>Clickable connection card with refresh and compact modes.</summary>
    public class ConnectionCardControl : Control
    {
        private bool hover;
        private bool refreshHover;
        private bool selected;
        private bool compact;
        /// <summary>
        /// Fonts owned by the card; EnsureFonts creates them and Dispose releases them.
        /// </summary>
        private Font nameFont; private Font metaFont; private Font badgeFont; private Font iconFont;
        /// <summary>
        /// DPI the cached fonts were built for; EnsureFonts compares it with the current DPI to
        /// decide whether to rebuild them.
        /// </summary>
        private int lastDpi;
        private ProjectInfo project;
        private ConnectionInfo connection;
        private string lastUsedText;
        /// <summary>
        /// -1 means no refresh is running, so IsRefreshing is false until a host sets a value of 0
        /// or more.
        /// </summary>
        private int refreshPercent = -1;
        private string refreshStep;
        public event EventHandler CardClicked;
        public event EventHandler RefreshClicked;

        public ConnectionCardControl()
        {
            // Double buffering with all painting in WM_PAINT avoids flicker, ResizeRedraw repaints
            // on every resize, and Selectable with TabStop lets the card take focus and keys.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = true;
        }

        /// <summary>
        /// Like LastUsedText and RefreshStep, setting this does not call Invalidate, so the change
        /// shows only on the next repaint.
        /// </summary>
        public ProjectInfo Project { get => project; set => project = value; }
        /// <summary>
        /// Exposes the card to accessibility tools as a push button named after the connection, and
        /// clears the name when the connection is null.
        /// </summary>
        public ConnectionInfo Connection { get => connection; set { connection = value; AccessibleRole = AccessibleRole.PushButton; AccessibleName = value == null ? null : value.Name; } }
        public string LastUsedText { get => lastUsedText; set => lastUsedText = value; }
        public bool IsSelected { get => selected; set { if (selected != value) { selected = value; Invalidate(); } } }
        public bool Compact { get => compact; set { if (compact != value) { compact = value; Invalidate(); } } }
        /// <summary>
        /// Setting -1 ends refresh mode; any value of 0 or more shows the percentage and the bar,
        /// which is clamped to 0..100 when drawn.
        /// </summary>
        public int RefreshPercent { get => refreshPercent; set { if (refreshPercent != value) { refreshPercent = value; Invalidate(); } } }
        public string RefreshStep { get => refreshStep; set => refreshStep = value; }
        public bool IsRefreshing => refreshPercent >= 0;
        // Mono's WinForms has no Control.DeviceDpi (.NET 4.7): the DPI is read from the control's graphics.
        private new int DeviceDpi { get { using (Graphics g = CreateGraphics()) { return (int)Math.Round(g.DpiX); } } }
        /// <summary>
        /// Ratio to the 96 DPI baseline, so at 144 DPI it is 1.5 and every pixel measure grows by
        /// half.
        /// </summary>
        private float DpiScale { get { return DeviceDpi / 96f; } }
        /// <summary>
        /// At 96 DPI this is 100 pixels, or 38 in compact mode; at 144 DPI it is 150 and 57.
        /// </summary>
        public int PreferredCardHeight { get { return (int)((compact ? 38 : 100) * DpiScale); } }
        public Rectangle RefreshButtonBounds
        {
            // A square of side 26*scale, 10*scale from the right edge; at 96 DPI on a 300-wide
            // card it is (264, 10, 26, 26), or (264, 6, 26, 26) in compact mode.
            get { int c = (int)(26 * DpiScale); return new Rectangle(Width - c - (int)(10 * DpiScale), (int)((compact ? 6 : 10) * DpiScale), c, c); }
        }

        private void EnsureFonts()
        {
            // Each DeviceDpi read creates a Graphics, so this check costs one graphics object per
            // paint.
            if (nameFont != null && lastDpi == DeviceDpi) return;
            // Old fonts are disposed before new ones replace them, so a DPI change does not leak
            // font handles.
            foreach (var f in new Font[] { nameFont, metaFont, badgeFont, iconFont }) { if (f != null) f.Dispose(); }
            lastDpi = DeviceDpi;
            nameFont = new Font(StringTable.Text53(), 10f);
            metaFont = new Font(StringTable.Text136(), 8.5f);
            badgeFont = new Font(StringTable.Text136(), 7f, FontStyle.Bold);
            iconFont = new Font(StringTable.Text140(), 11f);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            EnsureFonts();
            Graphics g = e.Graphics;
            float scale = DpiScale;
            g.Clear(ColorPalette.ControlBackground);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle card = new Rectangle(0, 0, Width - 1, Height - 1);
            // Color.Gray is the fallback handed over when there is no connection or its colour
            // cannot be used.
            Color dot = ColorPalette.ParseEnvironmentColor(Connection == null ? null : Connection.Color, Color.Gray);
            using (GraphicsPath path = ColorPalette.CreateRoundedRectPath(card, (int)(10 * scale)))
            {
                using (SolidBrush brush = new SolidBrush(hover ? ColorPalette.Blend(ColorPalette.HighlightBackground, ColorPalette.WindowBackground, 0.07) : ColorPalette.WindowBackground)) g.FillPath(brush, path);
                using (Pen border = new Pen(selected ? ColorPalette.HighlightForeground : ColorPalette.WindowSubtleBorder, selected ? 2 : 1)) g.DrawPath(border, path);
                if (Focused && ShowFocusCues)
                {
                    using (GraphicsPath focusPath = ColorPalette.CreateRoundedRectPath(new Rectangle((int)(4 * scale), (int)(4 * scale), Width - 1 - (int)(8 * scale), Height - 1 - (int)(8 * scale)), (int)(7 * scale)))
                    using (Pen focus = new Pen(ColorPalette.HighlightBackground, Math.Max(1f, 1.5f * scale)) { DashStyle = DashStyle.Dash })
                        g.DrawPath(focus, focusPath);
                }
                // The accent strip is clipped to the rounded path so its left corners follow the
                // card's curve; the previous clip is restored afterwards so later drawing is not
                // confined to it.
                Region oldClip = g.Clip;
                g.SetClip(path, CombineMode.Intersect);
                using (SolidBrush brush = new SolidBrush(dot)) g.FillRectangle(brush, 0, 0, (int)(6 * scale), Height);
                g.Clip = oldClip;
            }
            // Without a connection only the empty card and accent strip are drawn, with no text
            // and no refresh button.
            if (Connection == null) return;
            int iconSize = (int)(18 * scale);
            int refreshLeft = RefreshButtonBounds.Left;
            int textTop = (int)((compact ? 4 : 10) * scale);
            int rowHeight = (int)((compact ? 28 : 22) * scale);
            Size nameSize = TextRenderer.MeasureText(g, Connection.Name, nameFont, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            int badgeWidth = Connection.IsDefault ? (int)(54 * scale) : 0;
            int badgeGap = (int)(52 * scale);
            // The name gets the space left after the icon, gaps, default badge and, in compact
            // mode, another 190*scale for the last-used text, but never less than 40*scale. At
            // scale 1 with refreshLeft 264 and a default connection: 264-18-52-54-16 = 124, so a
            // 200-pixel name is cut to 124; in compact mode that becomes -66 and is raised to 40.
            int nameWidth = Math.Max((int)(40 * scale), Math.Min(nameSize.Width, refreshLeft - iconSize - badgeGap - badgeWidth - (int)(16 * scale) - (compact ? (int)(190 * scale) : 0)));
            ColorPalette.DrawTruncatedText(g, Connection.Name, nameFont, ColorPalette.WindowForeground, new Rectangle(iconSize, textTop, nameWidth, rowHeight), true);
            int badgeX = iconSize + nameWidth + (int)(6 * scale);
            // The value DrawBadge returns plus a 6*scale gap moves badgeX on, so the default label
            // begins after the environment badge.
            badgeX += ColorPalette.DrawBadge(g, badgeFont, ConnectionTypeNames.Badge(Connection.Environment), ColorPalette.EnvironmentAccent(Connection.Environment), badgeX, textTop + (rowHeight - (int)(14 * scale)) / 2, scale) + (int)(6 * scale);
            if (Connection.IsDefault) ColorPalette.DrawTruncatedText(g, StringTable.Text141(), metaFont, ColorPalette.WarningAccentOnWindow, new Rectangle(badgeX, textTop, badgeWidth + (int)(10 * scale), rowHeight), false);
            if (compact)
            {
                // Compact mode shows an empty string when LastUsedText is null, while full mode
                // uses a fallback string.
                int compactIcon = (int)(18 * scale); string lastUsed = LastUsedText ?? string.Empty;
                Size lastSize = TextRenderer.MeasureText(g, lastUsed, metaFont, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding);
                // The last-used text is right-aligned 14*scale before the refresh button, and the
                // engine logo is placed 8*scale to its left.
                int lastLeft = refreshLeft - lastSize.Width - (int)(14 * scale);
                ColorPalette.DrawTruncatedText(g, lastUsed, metaFont, ColorPalette.WindowForegroundAdjusted, new Rectangle(lastLeft, textTop, lastSize.Width + 4, rowHeight), false);
                g.DrawImage(EngineLogos.Get(Connection.Type, compactIcon), new Rectangle(lastLeft - compactIcon - (int)(8 * scale), textTop + (rowHeight - compactIcon) / 2, compactIcon, compactIcon));
            }
            else
            {
                int icon = (int)(24 * scale); int bottom = textTop + rowHeight + (int)(4 * scale);
                g.DrawImage(EngineLogos.Get(Connection.Type, icon), new Rectangle(iconSize, bottom, icon, icon));
                // The database name is appended only when it is set and the engine is not Oracle.
                string engine = ConnectionTypeNames.Display(Connection.Type) + (string.IsNullOrEmpty(Connection.Database) || Connection.Type == ConnectionType.Oracle ? string.Empty : StringTable.Text139() + Connection.Database);
                ColorPalette.DrawTruncatedText(g, engine, metaFont, ColorPalette.WindowForeground, new Rectangle(iconSize + icon + (int)(8 * scale), bottom, refreshLeft - iconSize - icon - (int)(20 * scale), icon), true);
                ColorPalette.DrawTruncatedText(g, StringTable.Text142() + (LastUsedText ?? StringTable.Text143()), metaFont, ColorPalette.WindowForegroundAdjusted, new Rectangle(iconSize, bottom + icon + (int)(4 * scale), refreshLeft - iconSize, (int)(18 * scale)), true);
            }
            PaintRefreshArea(g, scale, dot);
        }

        private void PaintRefreshArea(Graphics g, float scale, Color dot)
        {
            Rectangle r = RefreshButtonBounds; bool refreshing = IsRefreshing;
            // The hover tint is skipped while refreshing, since clicks are ignored then.
            if (refreshHover && !refreshing) using (SolidBrush b = new SolidBrush(ColorPalette.HighlightTint)) g.FillEllipse(b, r);
            using (Pen p = new Pen(ColorPalette.WindowMutedText)) g.DrawEllipse(p, r);
            // While refreshing, the button face shows the percentage in the small badge font
            // instead of the icon glyph.
            TextRenderer.DrawText(g, refreshing ? RefreshPercent + StringTable.Text145() : StringTable.Text144(), refreshing ? badgeFont : iconFont, r, refreshing ? ColorPalette.WindowForegroundAdjusted : ColorPalette.WindowForeground, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            if (!refreshing) return;
            int barHeight = (int)(4 * scale);
            // The bar spans the card width less 12*scale on each side; on a 300-wide card at scale
            // 1, 50% gives 138 of 276 pixels, and 150 is clamped to the full 276.
            int barWidth = (int)((Width - (int)(24 * scale)) * Math.Max(0, Math.Min(100, RefreshPercent)) / 100.0);
            using (SolidBrush b = new SolidBrush(ColorPalette.WindowFaintTint)) g.FillRectangle(b, (int)(12 * scale), Height - barHeight - (int)(6 * scale), Width - (int)(24 * scale), barHeight);
            using (SolidBrush b = new SolidBrush(ColorPalette.HighlightBackground)) g.FillRectangle(b, (int)(12 * scale), Height - barHeight - (int)(6 * scale), barWidth, barHeight);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            bool inRefresh = RefreshButtonBounds.Contains(e.Location);
            // A repaint is needed only on first entry or when the pointer crosses the refresh
            // button's edge, so most moves do not repaint.
            if (inRefresh != refreshHover || !hover) { refreshHover = inRefresh; hover = true; Invalidate(); }
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hover = refreshHover = false;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            // Focus is taken before dispatching so the card shows its focus cue and receives keys
            // afterwards.
            Focus();
            // A press inside the refresh button raises only RefreshClicked, never CardClicked as
            // well.
            if (RefreshButtonBounds.Contains(e.Location)) { ClickRefresh(); return; }
            ClickCard();
        }

        public void ClickCard()
        {
            if (CardClicked != null) CardClicked(this, EventArgs.Empty);
        }

        public void ClickRefresh()
        {
            // Ignored while a refresh is in progress, so repeated clicks or F5 presses cannot
            // start a second one.
            if (!IsRefreshing && RefreshClicked != null) RefreshClicked(this, EventArgs.Empty);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Marking Return and Space as input keys sends them to OnKeyDown instead of letting
            // the form's dialog-key handling take them.
            return (keyData & Keys.KeyCode) == Keys.Return || (keyData & Keys.KeyCode) == Keys.Space || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
            {
                ClickCard();
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.F5)
            {
                ClickRefresh();
                // F5 is marked handled even when ClickRefresh does nothing because a refresh is
                // already running.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focus changes repaint the card so the dashed focus outline drawn in OnPaint appears or
        /// disappears.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void Dispose(bool disposing)
        {
            // Fonts are disposed only on explicit disposal; on finalization they are left alone.
            if (disposing) { foreach (var f in new Font[] { nameFont, metaFont, badgeFont, iconFont }) { if (f != null) f.Dispose(); } }
            base.Dispose(disposing);
        }
    }
}
