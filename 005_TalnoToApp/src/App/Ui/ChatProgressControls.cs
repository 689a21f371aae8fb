/*
 * Defines two custom-drawn WinForms controls that take their colors and fonts from the shared
 * theme: a clickable tile and a pill-shaped on/off toggle. Each control builds its child labels in
 * InitializeComponent. It then wires those labels to forward clicks (and, on the tile, hover) to
 * the control itself, because the labels cover most of its surface. Both expose ApplyFonts and
 * ApplyColors so a caller can re-theme them; ApplyFonts also redoes the layout, since every size
 * is derived from font line heights. Activation by mouse, Enter or Space always goes through one
 * method, Activate or Toggle, which invokes the registered Action handlers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Strings;

namespace App.Ui
{
    // A focusable tile with an icon, a title and a subtitle that raises Clicked on click,
    // Enter or Space while enabled.
    internal sealed class ClickableTile : UserControl
    {
        /// <summary>
        /// True while the pointer is over the tile or one of its labels and the tile is enabled;
        /// ApplyColors uses it to choose the stronger fill.
        /// </summary>
        private bool _hovered;
        /// <summary>
        /// Multicast handler list built by AddClicked and RemoveClicked and invoked by Activate.
        /// </summary>
        private Action _clicked;
        private System.ComponentModel.IContainer components;
        private Label _iconLabel;
        private Label _titleLabel;
        private Label _subtitleLabel;
        private bool _isEnabled = true;
        /// <summary>
        /// Last width applied by ApplyWidth after clamping; ApplyFonts reuses it when re-laying out
        /// for new fonts.
        /// </summary>
        private int _tileWidth = 300;

        public ClickableTile()
        {
            InitializeComponent();
            Name = StringTable.TileName();
            // The labels fill most of the tile and would otherwise take the clicks and hover for
            // themselves, so each forwards them to the tile's own handlers.
            foreach (Control label in new Control[] { _iconLabel, _titleLabel, _subtitleLabel })
            {
                label.Click += Label_Click;
                label.MouseEnter += Label_MouseEnter;
                label.MouseLeave += Label_MouseLeave;
                label.Cursor = Cursors.Hand;
            }
            // Theme fonts replace the designer fonts, and ApplyWidth then sizes everything from
            // their line heights.
            ApplyFonts();
            ApplyColors();
        }

        public void AddClicked(Action handler)
        {
            _clicked += handler;
        }

        public void RemoveClicked(Action handler)
        {
            _clicked -= handler;
        }

        public string GetTitle()
        {
            return _titleLabel.Text;
        }

        public void SetTitle(string title)
        {
            _titleLabel.Text = title;
            // The title doubles as the accessible name and the subtitle as the accessible
            // description, so screen readers announce the push button with that text.
            AccessibleName = title;
        }

        public string GetSubtitle()
        {
            return _subtitleLabel.Text;
        }

        public void SetSubtitle(string subtitle)
        {
            _subtitleLabel.Text = subtitle;
            AccessibleDescription = subtitle;
        }

        public string GetIconText()
        {
            return _iconLabel.Text;
        }

        public void SetIconText(string iconText)
        {
            _iconLabel.Text = iconText;
        }

        public bool GetEnabled()
        {
            return _isEnabled;
        }

        public void SetEnabled(bool enabled)
        {
            _isEnabled = enabled;
            Cursor = enabled ? Cursors.Hand : Cursors.Default;
            ApplyColors();
        }

        public void Activate()
        {
            // A disabled tile ignores clicks and keys; no handler is raised.
            if (!_isEnabled)
            {
                return;
            }
            // Copying the delegate to a local before the null check means a handler removed in
            // between cannot turn the call into a null dereference.
            Action handler = _clicked;
            if (handler != null)
            {
                handler();
            }
        }

        private void SetHover(bool hovered)
        {
            // Hover is never shown on a disabled tile, so its fill stays at the resting shade.
            _hovered = hovered && _isEnabled;
            ApplyColors();
        }

        public void ApplyColors()
        {
            Color background, foreground, accent;
            ThemeColors.LoadBaseColors(out background, out foreground, out accent);
            // Fill is the background moved 6% toward the foreground, or 14% while hovered, so
            // hover reads as a stronger tint in light and dark themes alike.
            Color fill = ThemeColors.Blend(background, foreground, _hovered ? 0.14 : 0.06);
            BackColor = fill;
            foreach (Label label in new[] { _iconLabel, _titleLabel, _subtitleLabel })
            {
                label.BackColor = fill;
            }
            // Disabled text is dimmed by blending from the fill toward the foreground: 50% for the
            // title, 45% for the icon and subtitle.
            _titleLabel.ForeColor = _isEnabled ? foreground : ThemeColors.Blend(fill, foreground, 0.5);
            // The subtitle normally gets a contrast-checked blend; the disabled branch below
            // overrides it.
            _subtitleLabel.ForeColor = ThemeColors.FindContrastingBlend(fill, foreground);
            if (!_isEnabled)
            {
                _subtitleLabel.ForeColor = ThemeColors.Blend(fill, foreground, 0.45);
            }
            _iconLabel.ForeColor = _isEnabled ? foreground : ThemeColors.Blend(fill, foreground, 0.45);
            // Invalidate makes OnPaint redraw the border, whose shade also comes from the theme.
            Invalidate();
        }

        public void ApplyFonts()
        {
            _iconLabel.Font = Theme.GetFont(1.5f, FontStyle.Regular, StringTable.IconFontFamily());
            _titleLabel.Font = Theme.GetBoldFont();
            _subtitleLabel.Font = Theme.GetSmallFont();
            ApplyWidth(_tileWidth);
        }

        public void ApplyWidth(int width)
        {
            // Widths under 120 are raised to 120.
            _tileWidth = Math.Max(120, width);
            int titleHeight = Theme.GetLineHeight(_titleLabel.Font) + Theme.Scale(2);
            int subtitleHeight = Theme.GetLineHeight(_subtitleLabel.Font) + Theme.Scale(2);
            // Height fits one title line and one subtitle line plus Scale(14) of padding, but
            // never drops below Scale(46).
            int height = Math.Max(Theme.Scale(46), titleHeight + subtitleHeight + Theme.Scale(14));
            int iconSize = Math.Max(Theme.Scale(28), Theme.GetLineHeight(_iconLabel.Font) + Theme.Scale(2));
            Size = new Size(_tileWidth, height);
            // The icon is a square centered vertically; if Scale returns its argument, a 46-high
            // tile with a 28 icon places it at y = (46 - 28) / 2 = 9.
            _iconLabel.SetBounds(Theme.Scale(8), (height - iconSize) / 2, iconSize, iconSize);
            // Text starts right of the icon: with Scale as identity and a 28 icon that is 8 + 28 +
            // 6 = 42, leaving 300 - 42 - 8 = 250 for a 300-wide tile, and never less than 40.
            int textLeft = Theme.Scale(8) + iconSize + Theme.Scale(6);
            _titleLabel.SetBounds(textLeft, Theme.Scale(6), Math.Max(40, _tileWidth - textLeft - Theme.Scale(8)), titleHeight);
            _subtitleLabel.SetBounds(textLeft, Theme.Scale(6) + titleHeight, Math.Max(40, _tileWidth - textLeft - Theme.Scale(8)), subtitleHeight);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Return and Space are claimed as input keys so they reach OnKeyDown instead of being
            // processed as dialog keys by the form.
            switch (keyData)
            {
                case Keys.Return:
                case Keys.Space:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
            {
                e.Handled = true;
                Activate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            SetHover(true);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHover(false);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Activate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color background, foreground, accent;
            ThemeColors.LoadBaseColors(out background, out foreground, out accent);
            // The one-pixel border is 70% toward the foreground when focused and 18% otherwise,
            // giving a visible focus cue.
            using (Pen pen = new Pen(ThemeColors.Blend(background, foreground, Focused ? 0.7 : 0.18)))
            {
                // DrawRectangle covers width + 1 pixels, hence Width - 1 and Height - 1 to keep
                // the border inside the control.
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Repaint so the border switches between its focused and unfocused shades.
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _iconLabel = new Label();
            _titleLabel = new Label();
            _subtitleLabel = new Label();
            SuspendLayout();

            _iconLabel.Font = new Font(StringTable.IconFontFamily(), 11f);
            _iconLabel.Location = new Point(8, 8);
            _iconLabel.Name = StringTable.IconLabelName();
            _iconLabel.Size = new Size(28, 30);
            _iconLabel.TabIndex = 0;
            _iconLabel.Text = StringTable.DefaultTileIcon();
            _iconLabel.TextAlign = ContentAlignment.MiddleCenter;

            _titleLabel.AutoEllipsis = true;
            _titleLabel.Font = new Font(StringTable.Text53(), 9.5f, FontStyle.Bold);
            _titleLabel.Location = new Point(42, 6);
            _titleLabel.Name = StringTable.Text54();
            _titleLabel.Size = new Size(250, 18);
            _titleLabel.TabIndex = 1;
            _titleLabel.Text = StringTable.DefaultTileTitle();

            _subtitleLabel.AutoEllipsis = true;
            _subtitleLabel.Font = new Font(StringTable.Text136(), 8.5f);
            _subtitleLabel.Location = new Point(42, 24);
            _subtitleLabel.Name = StringTable.SubtitleLabelName();
            _subtitleLabel.Size = new Size(250, 16);
            _subtitleLabel.TabIndex = 2;
            _subtitleLabel.Text = StringTable.DefaultTileSubtitle();

            AccessibleRole = AccessibleRole.PushButton;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(_subtitleLabel);
            Controls.Add(_titleLabel);
            Controls.Add(_iconLabel);
            Cursor = Cursors.Hand;
            Name = StringTable.TileDesignerName();
            Size = new Size(300, 46);
            TabStop = true;
            ResumeLayout(false);
        }

        private void Label_Click(object sender, EventArgs e)
        {
            Activate();
        }

        private void Label_MouseEnter(object sender, EventArgs e)
        {
            SetHover(true);
        }

        private void Label_MouseLeave(object sender, EventArgs e)
        {
            SetHover(false);
        }
    }

    // A pill-shaped on/off toggle; when off, its text is struck through.
    internal sealed class StrikeToggle : UserControl
    {
        /// <summary>
        /// The regular font comes from the theme; the strikeout variant is created by this control,
        /// and only that one is disposed here.
        /// </summary>
        private Font _normalFont;
        private Font _struckFont;
        /// <summary>
        /// Handlers invoked by Toggle after every flip, whether from mouse, keyboard or code.
        /// </summary>
        private Action _toggled;
        private System.ComponentModel.IContainer components;
        private Label _textLabel;
        private Label _markLabel;
        private ToolTip _toolTip;
        /// <summary>
        /// Starts checked, so the text is initially shown without strikeout.
        /// </summary>
        private bool _checked = true;
        /// <summary>
        /// Pill fill painted by OnPaint and recomputed by ApplyColors.
        /// </summary>
        private Color _fillColor = Color.LightGray;
        private string _tipText = StringTable.DefaultToggleTip();

        public StrikeToggle()
        {
            InitializeComponent();
            // Transparent labels let the pill painted in OnPaint show through behind the text and
            // mark.
            _textLabel.BackColor = Color.Transparent;
            _markLabel.BackColor = Color.Transparent;
            foreach (Control label in new Control[] { _textLabel, _markLabel })
            {
                label.Click += Label_Click;
                label.Cursor = Cursors.Hand;
            }
            ApplyFonts();
            ApplyColors();
        }

        public void AddToggled(Action handler)
        {
            _toggled += handler;
        }

        public void RemoveToggled(Action handler)
        {
            _toggled -= handler;
        }

        public string GetText()
        {
            return _textLabel.Text;
        }

        public void SetText(string text)
        {
            // A null text shows as empty but goes unchanged into the accessible name; layout is
            // redone because the control's width follows the text.
            _textLabel.Text = text ?? string.Empty;
            AccessibleName = text;
            UpdateLayout();
            UpdateToolTip();
        }

        public bool GetChecked()
        {
            return _checked;
        }

        public void SetChecked(bool value)
        {
            // Setting the current value does nothing, so no recolor or tooltip refresh happens.
            if (_checked == value)
            {
                return;
            }
            _checked = value;
            ApplyColors();
            UpdateToolTip();
        }

        public string GetTipText()
        {
            return _tipText;
        }

        public void SetTipText(string tipText)
        {
            // The new tip is not shown until the next UpdateToolTip, which runs on SetText or a
            // change of checked state.
            _tipText = tipText;
        }

        private void UpdateToolTip()
        {
            // The tip wraps the tip text in a prefix and suffix chosen by the checked state, and
            // is reused as the accessible description.
            string tip = _checked
                ? StringTable.CheckedTipPrefix() + GetTipText() + StringTable.CheckedTipSuffix()
                : StringTable.UncheckedTipPrefix() + GetTipText() + StringTable.UncheckedTipSuffix();
            // Set on the control and both labels, since each shows only its own tooltip and the
            // labels cover most of the surface.
            _toolTip.SetToolTip(this, tip);
            _toolTip.SetToolTip(_textLabel, tip);
            _toolTip.SetToolTip(_markLabel, tip);
            AccessibleDescription = tip;
        }

        public void Toggle()
        {
            // The state flips first, so handlers that read GetChecked see the new value.
            SetChecked(!_checked);
            Action handler = _toggled;
            if (handler != null)
            {
                handler();
            }
        }

        public void ApplyFonts()
        {
            _normalFont = Theme.GetSmallFont();
            // Built from the theme's small font on each call so the struck text matches the
            // current size.
            _struckFont = new Font(Theme.GetSmallFont(), FontStyle.Strikeout);
            _textLabel.Font = _checked ? _normalFont : _struckFont;
            _markLabel.Font = Theme.GetFont(-2.5f, FontStyle.Regular, StringTable.Text140());
            UpdateLayout();
        }

        private void UpdateLayout()
        {
            // Layout is measured with the regular font; before ApplyFonts has set it there is
            // nothing to measure.
            if (_normalFont == null)
            {
                return;
            }
            int height = Theme.GetLineHeight(_normalFont) + Theme.Scale(8);
            // Text is measured with the regular font even while struck through, so the control
            // keeps the same width in both states.
            Size textSize = TextRenderer.MeasureText(_textLabel.Text, _normalFont, new Size(536870911, height), TextFormatFlags.SingleLine | TextFormatFlags.NoPadding);
            int markSize = Theme.GetLineHeight(_markLabel.Font) + Theme.Scale(2);
            // The text label sits Scale(10) from the left and Scale(4) from the top, with Scale(4)
            // of extra width beyond the measured text.
            _textLabel.SetBounds(Theme.Scale(10), Theme.Scale(4), textSize.Width + Theme.Scale(4), height - Theme.Scale(8));
            // The mark follows the text after a Scale(2) gap, centered vertically, and the control
            // ends Scale(8) past the mark.
            _markLabel.SetBounds(_textLabel.Right + Theme.Scale(2), (height - markSize) / 2, markSize, markSize);
            Size = new Size(_markLabel.Right + Theme.Scale(8), height);
            Invalidate();
        }

        public void ApplyColors()
        {
            Color background, foreground, accent;
            ThemeColors.LoadBaseColors(out background, out foreground, out accent);
            // Checked fill is the background 12% toward the foreground and unchecked only 4%, so
            // off reads as nearly flat.
            _fillColor = ThemeColors.Blend(background, foreground, _checked ? 0.12 : 0.04);
            // The control's own background stays the plain theme background, so the corners
            // outside the pill match the surroundings.
            BackColor = background;
            // Checked text uses the full foreground; unchecked text uses a contrast-checked blend
            // against the fill.
            Color textColor = _checked ? foreground : ThemeColors.FindContrastingBlend(_fillColor, foreground);
            _textLabel.ForeColor = textColor;
            _markLabel.ForeColor = textColor;
            _textLabel.Font = _checked ? _normalFont : _struckFont;
            _markLabel.Text = _checked ? StringTable.CheckedMark() : StringTable.CachedString1039();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // End caps are circles as tall as the control: for a 120 by 22 toggle the diameter is
            // 21, the left arc sits in a box at x 0 and the right one at x 98.
            int diameter = Height - 1;
            using (GraphicsPath path = new GraphicsPath())
            using (SolidBrush brush = new SolidBrush(_fillColor))
            {
                // The left arc sweeps from the bottom (90 degrees) round to the top, the right arc
                // from the top (270 degrees) round to the bottom; the path joins them with
                // straight top and bottom edges.
                path.AddArc(0, 0, diameter, diameter, 90f, 180f);
                path.AddArc(Width - 1 - diameter, 0, diameter, diameter, 270f, 180f);
                path.CloseFigure();
                e.Graphics.FillPath(brush, path);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:
                case Keys.Space:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Space)
            {
                e.Handled = true;
                Toggle();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Toggle();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Only the strikeout font is disposed; the regular font belongs to the theme.
                if (_struckFont != null)
                {
                    _struckFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _textLabel = new Label();
            _markLabel = new Label();
            _toolTip = new ToolTip(components);
            SuspendLayout();

            _textLabel.Font = new Font(StringTable.Text136(), 8.25f);
            _textLabel.Location = new Point(8, 3);
            _textLabel.Name = StringTable.ToggleTextLabelName();
            _textLabel.Size = new Size(90, 16);
            _textLabel.TabIndex = 0;
            _textLabel.Text = StringTable.DefaultToggleText();
            _textLabel.TextAlign = ContentAlignment.MiddleLeft;

            _markLabel.Font = new Font(StringTable.Text140(), 7.5f);
            _markLabel.Location = new Point(100, 3);
            _markLabel.Name = StringTable.MarkLabelName();
            _markLabel.Size = new Size(16, 16);
            _markLabel.TabIndex = 1;
            _markLabel.Text = StringTable.CheckedMark();
            _markLabel.TextAlign = ContentAlignment.MiddleCenter;

            AccessibleRole = AccessibleRole.CheckButton;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(_markLabel);
            Controls.Add(_textLabel);
            Cursor = Cursors.Hand;
            Name = StringTable.ToggleName();
            Size = new Size(120, 22);
            TabStop = true;
            ResumeLayout(false);
        }

        private void Label_Click(object sender, EventArgs e)
        {
            // Clicks on either label toggle exactly as clicks on the control do.
            Toggle();
        }
    }
}
