/*
 * Shows a borderless, topmost notification window over a parent form, sized to its own text,
 * stacked with other toasts at the same spot, animated in and closed on its own when a countdown
 * ends. The caller sets properties and calls ShowToast, which measures the size, computes a target
 * location that accounts for toasts already open, places the window at an animation start point
 * and starts the animation timer. When that animation ends, the progress timer starts, counts
 * elapsed milliseconds, fades the last half second and closes the form. OnPaint lays the content
 * out with the same fonts and widths CalculateSize measured, and records link hit rectangles that
 * the mouse handlers read. On close, the toast leaves the shared stacking list, settles Result and
 * raises OnClose.
 */
using A;
using DevExpress.XtraEditors;
using TalnoTo.CustomControls.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace TalnoTo.CustomControls.Toast
{
    /// <summary>
    /// A WinForms Form drawn entirely by hand in OnPaint, with two WinForms timers driving the
    /// slide-in and the countdown.
    /// </summary>
    public class ClaudeToast : Form
    {
        #region Native Methods and Constants
        /// <summary>
        /// Class style OR'd into CreateParams so the system draws a drop shadow around the toast
        /// window.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;
        private const int WS_EX_TRANSPARENT = 0x00000020;
        private const int WS_EX_LAYERED = 0x00080000;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        /// <summary>
        /// Vertical gap in pixels added between stacked toasts with the same stacking key.
        /// </summary>
        private const int TOAST_SPACING = 8;
        #endregion

        #region Properties and Fields
        /// <summary>
        /// Shared by every instance: ShowToast adds a toast and OnFormClosed removes it, and
        /// AdjustPositionForStacking sums the heights of the other entries with the same key.
        /// Removing a toast does not move the toasts still shown.
        /// </summary>
        private static readonly List<ClaudeToast> _activeToastsForStacking = new List<ClaudeToast>();
        public string Title { get; set; } = DY.Resources.ClaudeToast_ClaudeToast_Title;
        public string Description { get; set; } = DY.Resources.ClaudeToast_ClaudeToast_Description;
        /// <summary>
        /// The getter falls back to Info when no style is set. The setter swaps the whole style
        /// config, so background, border, accent, title and text colours all change together.
        /// </summary>
        public ToastType Kind
        {
            get => _currentStyle?.Type ?? ToastType.Info;
            set => _currentStyle = ToastStyleConfig.GetStyle(value);
        }
        public VerticalPosition PosV { get; set; } = VerticalPosition.Top;
        public HorizontalPosition PosH { get; set; } = HorizontalPosition.Center;
        /// <summary>
        /// Lifetime in milliseconds, counted only after the slide-in finishes. When Duration is
        /// zero or less and Persistent is false, the toast appears at its target with no animation
        /// and no countdown, and stays until it is clicked closed.
        /// </summary>
        public int Duration { get; set; } = 3000;
        public bool ReferenceParentForPosition { get; set; } = true;
        public int MarginTop { get; set; } = 50;
        public int MarginBottom { get; set; } = 30;
        public int MarginSide { get; set; } = 20;
        public ToastAnimation Animation { get; set; } = ToastAnimation.Default;
        public bool ShowProgressBar { get; set; } = true;
        /// <summary>
        /// Percentage of time left, from 100 down to 0, written only by ProgressTimer_Tick and read
        /// by DrawProgressBar.
        /// </summary>
        public int ProgressValue { get; private set; } = 100;
        public bool IsQuestion { get; set; } = false;
        public bool DefaultResult { get; set; } = false;
        /// <summary>
        /// Set to false or true by the question buttons. Any other way of closing makes
        /// OnFormClosed copy DefaultResult into it.
        /// </summary>
        public bool Result { get; private set; } = false;
        public Image IconImage { get; set; } = null;
        public string Subtitle { get; set; } = null;
        public string MetaText { get; set; } = null;
        public string BadgeText { get; set; } = null;
        public string FooterActionText { get; set; } = null;
        public event EventHandler FooterActionClicked;
        /// <summary>
        /// A persistent toast still animates in, but the countdown never starts and the progress
        /// bar and its reserved footer space are left out.
        /// </summary>
        public bool Persistent { get; set; } = false;
        public bool DetectLinks { get; set; } = false;
        public event EventHandler<ToastLinkClickedEventArgs> LinkClicked;
        public event EventHandler OnClose;

        /// <summary>
        /// Layout metrics in pixels, shared by CalculateSize, OnPaint and the hit rectangles so
        /// that measured and drawn positions agree.
        /// </summary>
        private int _borderRadius = 12;
        private int _borderThickness = 1;
        private Color _borderColor = Color.FromArgb(40, 0, 0, 0);
        private Color _shadowColor = Color.FromArgb(30, 0, 0, 0);
        private int _padding = 16;
        private int _iconSize = 40;
        private int _progressBarHeight = 4;

        private bool _isCloseHovered;
        private bool _isQuestionNoHovered;
        private bool _isQuestionReplyHovered;
        private bool _isFooterHovered;
        private bool _isClosing;
        private Form _parentForm;

        /// <summary>
        /// Final on-screen location after stacking. Every animation ends here, and _offscreenStart
        /// is derived from it.
        /// </summary>
        private Point _targetLocation;
        private Point _offscreenStart;
        /// <summary>
        /// Milliseconds counted by the progress timer. It is reset to zero when the slide-in ends
        /// and kept across hover pauses.
        /// </summary>
        private int _elapsedTime;
        private ToastStyleConfig _currentStyle;
        /// <summary>
        /// Hit and draw rectangles are computed once in CalculateSize and then used by both
        /// painting and mouse handling.
        /// </summary>
        private Rectangle _closeButton;
        private Rectangle _questionNoButton, _questionReplyButton;
        private Rectangle _footerActionBounds;
        /// <summary>
        /// Built by StackingKey. Two toasts stack only when their keys are equal strings.
        /// </summary>
        private string _toastIdentifierKey;
        /// <summary>
        /// URL of the link under the cursor, or null. All segments with this URL are drawn in the
        /// hover colour.
        /// </summary>
        private string _hoveredLink;
        /// <summary>
        /// Cleared and refilled on every paint, so link clicks and hovers always test against the
        /// last drawn layout.
        /// </summary>
        private readonly List<LinkBounds> _linkBounds = new List<LinkBounds>();
        /// <summary>
        /// These heights come from CalculateSize. OnPaint reuses _subtitleHeight without measuring
        /// again, so CalculateSize must run after the texts change; ShowToast does this.
        /// </summary>
        private int _subtitleHeight;
        private int _metaTextHeight;
        private int _footerActionHeight;
        /// <summary>
        /// Tells an explicit answer apart from a timeout or any other close, so OnFormClosed knows
        /// whether to use DefaultResult.
        /// </summary>
        private bool _questionButtonClicked = false;
        /// <summary>
        /// Runs from 0 to 1 in steps of 0.12 per animation tick and is then eased into the opacity
        /// and offset.
        /// </summary>
        private double _animationProgress;

        /// <summary>
        /// Static, so each image is loaded once for the type and shared by all question toasts.
        /// </summary>
        private static readonly Image SIN_RESPUESTA_IMG = LoadImageSupport(DY.Resources.Icons_8_32_png);
        private static readonly Image RESPONDER_IMG = LoadImageSupport(DY.Resources.reply_24x24_png);

        /// <summary>
        /// LINK_REGEX takes http or https followed by every character up to whitespace, a double
        /// quote or an angle bracket. TOKEN_REGEX splits text into a word with its trailing
        /// whitespace, or a run of whitespace on its own. For example, "Hi  there" gives "Hi  " and
        /// "there", and "  ok" gives "  " and "ok".
        /// </summary>
        private static readonly Regex LINK_REGEX = new Regex(@"(?<link>https?:\/\/[^\s""<>]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled); private static readonly Regex TOKEN_REGEX = new Regex(@"\S+\s*|\s+", RegexOptions.Compiled);
        private static readonly char[] TRAILING_PUNCTUATION = { '.', ',', ';', ':', '!', '?', ')', ']', '}', '\'' };
        #endregion

        /// <summary>
        /// One piece of description text placed by BuildLinkLayout. X and Y are offsets from the
        /// text origin, and Url is null for plain text.
        /// </summary>
        private sealed class LinkSegment
        {
            public string Text;
            public string Url;
            public float X;
            public float Y;
            public float Width;
        }

        /// <summary>
        /// Width is the widest line reached, including trailing spaces. Height covers every line,
        /// and LineHeight is the rounded-up font height used for hit rectangles.
        /// </summary>
        private sealed class LinkLayout
        {
            public float Width;
            public float Height;
            public int LineHeight;
            public readonly List<LinkSegment> Segments = new List<LinkSegment>();
        }

        /// <summary>
        /// A link hit area in client coordinates, stored during paint.
        /// </summary>
        private struct LinkBounds
        {
            public Rectangle Bounds;
            public string Url;
        }

        #region Constructor
        /// <summary>
        /// InitializeComponent runs first because it creates the timers that the rest of the class
        /// uses.
        /// </summary>
        public ClaudeToast()
        {
            InitializeComponent();

            // All drawing happens in OnPaint into an off-screen buffer, which keeps the repeated
            // repaints during fading and sliding from flickering. ResizeRedraw repaints the whole
            // form when its size changes.
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);

            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.White;
            // A default style is set so OnPaint has colours even if Kind is never assigned.
            _currentStyle = ToastStyleConfig.GetStyle(ToastType.Info);

            // Gives the form a size from the default texts. ShowToast measures again after the
            // caller has set its own values.
            CalculateSize();
        }
        #endregion

        #region Form properties overrides
        protected override CreateParams CreateParams
        {
            get
            {
                // Read when the window handle is created, so these style bits apply from the first
                // show.
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= CS_DROPSHADOW;
                // WS_EX_NOACTIVATE keeps the toast from taking keyboard focus when it shows
                cp.ExStyle |= WS_EX_NOACTIVATE;
                return cp;
            }
        }
        #endregion

        #region Painting
        /// <summary>
        /// Paints from top to bottom: background and border, accent strip, icon, then text blocks
        /// with currentY moving down after each one, then buttons and the progress bar. It uses the
        /// same fonts and width formulas as CalculateSize, so the text fits the measured height.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            // The path fills the whole client area. UpdateFormRegion clips the window to the same
            // shape, which hides the square corners.
            Rectangle rect = new Rectangle(0, 0, Width, Height);
            using (var path = CreateRoundedRectangle(rect, _borderRadius))
            {
                using (var bgBrush = new SolidBrush(_currentStyle.BackgroundColor))
                {
                    graphics.FillPath(bgBrush, path);
                }
                using (var borderPen = new Pen(_currentStyle.BorderColor, _borderThickness))
                {
                    graphics.DrawPath(borderPen, path);
                }
            }

            // A 5-pixel accent strip down the left edge, whose left corners follow the toast's
            // rounding.
            Rectangle accentRect = new Rectangle(0, 0, 5, Height);
            using (var accentPath = CreateAccentPath(accentRect, _borderRadius))
            {
                using (var accentBrush = new SolidBrush(_currentStyle.AccentColor))
                {
                    graphics.FillPath(accentBrush, accentPath);
                }
            }

            DrawIcon(graphics);

            // Left edge of all text. With the defaults this is 16 + 40 + 16 - 5 = 67 pixels, and
            // CalculateSize and the footer bounds use the same formula.
            int textX = _padding + _iconSize + _padding - 5;
            int currentY = _padding;
            using (var titleFont = new Font("Segoe UI", 11, FontStyle.Bold))
            using (var titleBrush = new SolidBrush(_currentStyle.TitleColor))
            {
                graphics.DrawString(Title, titleFont, titleBrush, textX, currentY);
                currentY += (int)graphics.MeasureString(Title, titleFont).Height + 2;
            }

            // Link rectangles from the previous paint are discarded here, so a layout that has
            // changed never leaves stale click targets.
            _linkBounds.Clear();
            bool linksDetected = false;
            if (!string.IsNullOrEmpty(Description) && DetectLinks)
            {
                using (var descFont = new Font("Segoe UI", 9.5f, FontStyle.Regular))
                using (var linkFont = new Font(descFont, FontStyle.Underline))
                using (var descBrush = new SolidBrush(_currentStyle.TextColor))
                using (var linkBrush = new SolidBrush(GetLinkColor(false)))
                using (var hoveredBrush = new SolidBrush(GetLinkColor(true)))
                using (var format = CreateLinkStringFormat())
                {
                    // Width available for wrapping, which matches the second layout pass in
                    // CalculateSize. For a 380-pixel toast without a question: 380 - 67 - 16 - 30
                    // = 267.
                    float maxWidth = Width - textX - _padding - GetCloseButtonReservedWidth();
                    LinkLayout layout = BuildLinkLayout(graphics, descFont, linkFont, maxWidth);

                    foreach (LinkSegment segment in layout.Segments)
                    {
                        if (segment.Url == null)
                        {
                            graphics.DrawString(segment.Text, descFont, descBrush,
                                textX + segment.X, currentY + segment.Y, format);
                            continue;
                        }

                        // Hover is matched by URL rather than by segment, so every piece of a
                        // wrapped link, or repeats of the same URL, highlight together.
                        bool hovered = segment.Url == _hoveredLink;
                        SolidBrush brush = hovered ? hoveredBrush : linkBrush;
                        graphics.DrawString(segment.Text, linkFont, brush,
                            textX + segment.X, currentY + segment.Y, format);
                        // The hit rectangle width is rounded up and its height is one full line,
                        // so the rectangles of adjacent tokens of the same link meet without gaps.
                        _linkBounds.Add(new LinkBounds
                        {
                            Bounds = new Rectangle(textX + (int)segment.X, currentY + (int)segment.Y,
                                (int)Math.Ceiling(segment.Width), layout.LineHeight),
                            Url = segment.Url
                        });
                    }

                    currentY += (int)Math.Ceiling(layout.Height) + 4;
                    linksDetected = true;
                }
            }

            // Plain wrapped text is drawn when link detection is off. The clip rectangle stops
            // above the space reserved for the progress bar.
            if (!linksDetected && !string.IsNullOrEmpty(Description))
            {
                using (var descFont = new Font("Segoe UI", 9.5f, FontStyle.Regular))
                using (var descBrush = new SolidBrush(_currentStyle.TextColor))
                {
                    Rectangle descRect = new Rectangle(textX, currentY, Width - textX - _padding - GetCloseButtonReservedWidth(), Height - currentY - _padding - GetFooterReservedHeight());
                    graphics.DrawString(Description, descFont, descBrush, descRect);
                    // Measured at the rectangle's width to get the wrapped height. The advance is
                    // not limited by the clip height.
                    currentY += (int)graphics.MeasureString(Description, descFont, descRect.Width).Height + 4;
                }
            }

            if (!string.IsNullOrEmpty(Subtitle))
            {
                using (var subtitleFont = new Font("Segoe UI", 9f, FontStyle.Regular))
                using (var subtitleBrush = new SolidBrush(_currentStyle.TextColor))
                {
                    graphics.DrawString(Subtitle, subtitleFont, subtitleBrush, textX, currentY);
                    // Advances by the height CalculateSize stored, plus its 2-pixel gap.
                    currentY += _subtitleHeight;
                }
            }

            if (!string.IsNullOrEmpty(MetaText))
            {
                using (var metaFont = new Font("Segoe UI", 8.5f, FontStyle.Regular))
                using (var metaBrush = new SolidBrush(Color.FromArgb(180, _currentStyle.TextColor)))
                {
                    graphics.DrawString(MetaText, metaFont, metaBrush, textX, currentY);
                    if (!string.IsNullOrEmpty(BadgeText))
                    {
                        var metaSize = graphics.MeasureString(MetaText, metaFont);
                        var badgeSize = graphics.MeasureString(BadgeText, metaFont);
                        // The badge sits 10 pixels right of the meta text, padded 6 pixels left
                        // and right and 2 top and bottom. The radius of half its height turns the
                        // ends into full semicircles.
                        var badgeRect = new Rectangle(textX + (int)metaSize.Width + 10, currentY - 1, (int)badgeSize.Width + 12, (int)badgeSize.Height + 4);
                        using (var badgePath = CreateRoundedRectangle(badgeRect, badgeRect.Height / 2))
                        using (var badgeBackground = new SolidBrush(Color.FromArgb(45, _currentStyle.AccentColor)))
                        using (var badgeBrush = new SolidBrush(_currentStyle.AccentColor))
                        {
                            graphics.FillPath(badgeBackground, badgePath);
                            graphics.DrawString(BadgeText, metaFont, badgeBrush, badgeRect.X + 6, badgeRect.Y + 2);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(FooterActionText))
            {
                // The footer action is drawn at full accent colour when hovered and at alpha 210
                // otherwise.
                Color footerColor = _isFooterHovered ? _currentStyle.AccentColor : Color.FromArgb(210, _currentStyle.AccentColor);
                using (var footerFont = new Font("Segoe UI", 8.5f, FontStyle.Bold))
                using (var footerBrush = new SolidBrush(footerColor))
                {
                    // Placed at the bounds CalculateSize anchored to the bottom of the form, not
                    // at currentY.
                    graphics.DrawString(FooterActionText, footerFont, footerBrush, _footerActionBounds.Location);
                }
            }

            // Question toasts show the two image buttons in place of the close cross.
            // GetCloseButtonReservedWidth widens the reserve to match.
            if (IsQuestion)
                DrawQuestionButtons(graphics);
            else
                DrawCloseButton(graphics);

            // The bar is drawn only while a countdown can run. The same conditions, apart from
            // Duration, decide the footer space reserved in layout.
            if (ShowProgressBar && Duration > 0 && !Persistent)
                DrawProgressBar(graphics);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Keeps the window shape in step with any size change, including sizes set by
        /// CalculateSize.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateFormRegion();
        }
        /// <summary>
        /// Link hover is checked first on every move. In question mode any change to a button or
        /// link repaints the whole form, and the method returns early. Otherwise the close and
        /// footer changes repaint only their own rectangles, and a link change repaints everything.
        /// The cursor becomes a hand while over anything clickable.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            bool linkHoverChanged = UpdateLinkHover(e.Location);
            if (IsQuestion)
            {
                bool wasHoveredNo = _isQuestionNoHovered;
                bool wasHoveredReply = _isQuestionReplyHovered;
                _isQuestionNoHovered = _questionNoButton.Contains(e.Location);
                _isQuestionReplyHovered = _questionReplyButton.Contains(e.Location);
                if (wasHoveredNo != _isQuestionNoHovered ||
                    wasHoveredReply != _isQuestionReplyHovered ||
                    linkHoverChanged)
                {
                    Cursor = (_isQuestionNoHovered || _isQuestionReplyHovered || _hoveredLink != null) ? Cursors.Hand : Cursors.Default;
                    Invalidate();
                }
                return;
            }
            else
            {
                bool wasHovered = _isCloseHovered;
                _isCloseHovered = _closeButton.Contains(e.Location);
                if (wasHovered != _isCloseHovered)
                {
                    Cursor = (_isCloseHovered || _hoveredLink != null) ? Cursors.Hand : Cursors.Default;
                    Invalidate(_closeButton);
                }

                if (!string.IsNullOrEmpty(FooterActionText))
                {
                    bool wasFooterHovered = _isFooterHovered;
                    _isFooterHovered = _footerActionBounds.Contains(e.Location);
                    if (wasFooterHovered != _isFooterHovered)
                    {
                        Cursor = (_isCloseHovered || _isFooterHovered || _hoveredLink != null) ? Cursors.Hand : Cursors.Default;
                        Invalidate(_footerActionBounds);
                    }
                }
            }

            if (linkHoverChanged)
            {
                Cursor = (_isCloseHovered || _isFooterHovered || _hoveredLink != null) ? Cursors.Hand : Cursors.Default;
                Invalidate();
            }
        }
        /// <summary>
        /// Pauses the countdown and restores full opacity, so a toast that is already fading
        /// becomes readable again. _elapsedTime is kept, so the countdown resumes where it stopped
        /// rather than starting over.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (Duration > 0)
            {
                _progressTimer.Stop();
                Opacity = 1.0;
            }
        }
        /// <summary>
        /// Clears the hover state and resumes the countdown unless the toast is closing or
        /// persistent. The _isClosing check stops a timer from starting after CloseToast.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _isCloseHovered = false;
            _isQuestionNoHovered = false;
            _isQuestionReplyHovered = false;
            _hoveredLink = null;
            Cursor = Cursors.Default;
            if (Duration > 0 && !_isClosing && !Persistent)
                _progressTimer.Start();
            Invalidate();
        }
        /// <summary>
        /// Links are tested before buttons. A link click closes an ordinary toast, but a question
        /// toast stays open for an answer.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            string clickedLink = GetLinkAt(e.Location);
            if (clickedLink != null)
            {
                OpenLink(clickedLink);
                if (!IsQuestion)
                    CloseToast();
                return;
            }

            if (IsQuestion)
            {
                if (_questionNoButton.Contains(e.Location))
                {
                    // The flag keeps OnFormClosed from replacing this explicit answer with
                    // DefaultResult.
                    Result = false;
                    _questionButtonClicked = true;
                    CloseToast();
                }
                else if (_questionReplyButton.Contains(e.Location))
                {
                    Result = true;
                    _questionButtonClicked = true;
                    CloseToast();
                }
            }
            else
            {
                if (_closeButton.Contains(e.Location))
                    CloseToast();
                else if (!string.IsNullOrEmpty(FooterActionText) && _footerActionBounds.Contains(e.Location))
                {
                    // Raised before closing, so handlers run while the form is still open.
                    FooterActionClicked?.Invoke(this, EventArgs.Empty);
                    CloseToast();
                }
            }
        }
        /// <summary>
        /// Leaves the stacking list first, so toasts shown later no longer add this one's height.
        /// Result is settled before OnClose fires, so OnClose handlers see the final answer. Focus
        /// then goes back to the parent if it still exists.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _activeToastsForStacking.Remove(this);

            if (!_questionButtonClicked)
            {
                Result = DefaultResult;
            }

            base.OnFormClosed(e);
            OnClose?.Invoke(this, EventArgs.Empty);

            if (_parentForm != null && !_parentForm.IsDisposed)
            {
                _parentForm.Activate();
            }
        }
        #endregion

        #region Toast Animation Logic
        /// <summary>
        /// The timer fires every 16 ms and adds 0.12 each tick, so progress reaches 0.96 after 8
        /// ticks and is capped at 1.0 on the 9th, about 144 ms in all. The offset uses an ease-out
        /// cubic: at progress 0.48, t = 1 - 0.52³ ≈ 0.859, the opacity is 0.859 and a slide is
        /// still (int)(50 × 0.141) = 7 pixels from its target.
        /// </summary>
        private void AnimationTimer_Tick(object sender, EventArgs e)
        {
            _animationProgress += 0.12;
            if (_animationProgress >= 1.0)
            {
                _animationProgress = 1.0;
                _animationTimer.Stop();
                Location = _targetLocation;
                Opacity = 1.0;
                // The countdown starts only once the toast is fully in place, and elapsed time is
                // zeroed, so the whole Duration is counted after the toast is fully in place.
                if (Duration > 0 && !Persistent)
                {
                    _elapsedTime = 0;
                    _progressTimer.Start();
                }
            }
            else
            {
                double t = 1 - Math.Pow(1 - _animationProgress, 3);
                Opacity = t;

                var animationType = GetEffectiveAnimation();
                int dx = 0, dy = 0;

                switch (animationType)
                {
                    // The 50-pixel offsets here match the start points set in ShowToast, so the
                    // first tick continues from where the toast appeared.
                    case ToastAnimation.SlideDown:
                        dy = (int)(50 * (1 - t));
                        Location = new Point(_targetLocation.X, _targetLocation.Y - dy);
                        break;
                    case ToastAnimation.SlideUp:
                        dy = (int)(50 * (1 - t));
                        Location = new Point(_targetLocation.X, _targetLocation.Y + dy);
                        break;
                    case ToastAnimation.SlideLeft:
                        dx = (int)(50 * (1 - t));
                        Location = new Point(_targetLocation.X + dx, _targetLocation.Y);
                        break;
                    case ToastAnimation.SlideRight:
                        dx = (int)(50 * (1 - t));
                        Location = new Point(_targetLocation.X - dx, _targetLocation.Y);
                        break;
                    // Moves in a straight line from just outside the screen to the target, scaled
                    // by the eased t.
                    case ToastAnimation.SlideInOffscreen:
                        int newX = _offscreenStart.X + (int)((_targetLocation.X - _offscreenStart.X) * t);
                        int newY = _offscreenStart.Y + (int)((_targetLocation.Y - _offscreenStart.Y) * t);
                        Location = new Point(newX, newY);
                        break;
                    default:
                        Location = _targetLocation;
                        break;
                }
            }
        }

        /// <summary>
        /// The timer fires every 50 ms, so a 3000 ms Duration takes 60 ticks. At 1500 ms,
        /// ProgressValue = 100 - 150000 / 3000 = 50. In the last 500 ms opacity follows the time
        /// left: at 2750 ms it is 250 / 500 = 0.5. The toast closes once elapsed time reaches
        /// Duration.
        /// </summary>
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            _elapsedTime += _progressTimer.Interval;
            ProgressValue = 100 - (_elapsedTime * 100 / Duration);
            if ((Duration - _elapsedTime) < 500)
            {
                Opacity = (Duration - _elapsedTime) / 500.0;
            }
            Invalidate();
            if (_elapsedTime >= Duration)
            {
                CloseToast();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// A null parent shows nothing. Size is computed before position because centring, bottom
        /// alignment and stacking all read Width and Height. The toast joins the stacking list only
        /// after its position is computed, so it never offsets itself. Show(parent) makes the
        /// parent the owner.
        /// </summary>
        public void ShowToast(Form parent)
        {
            if (parent == null) return;
            _parentForm = parent;

            CalculateSize();
            CalculatePosition(parent);

            if (Duration > 0 || Persistent)
            {
                _activeToastsForStacking.Add(this);
                _animationProgress = 0;
                Opacity = 0;

                var anim = GetEffectiveAnimation();
                switch (anim)
                {
                    case ToastAnimation.SlideDown: Location = new Point(_targetLocation.X, _targetLocation.Y - 50); break;
                    case ToastAnimation.SlideUp: Location = new Point(_targetLocation.X, _targetLocation.Y + 50); break;
                    case ToastAnimation.SlideLeft: Location = new Point(_targetLocation.X + 50, _targetLocation.Y); break;
                    case ToastAnimation.SlideRight: Location = new Point(_targetLocation.X - 50, _targetLocation.Y); break;
                    case ToastAnimation.SlideInOffscreen: Location = _offscreenStart; break;
                    default: Location = _targetLocation; break;
                }

                Show(parent);
                _animationTimer.Start();
            }
            else
            {
                Location = _targetLocation;
                _activeToastsForStacking.Add(this);
                Show(parent);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Space kept at the bottom for the progress bar: 4 + 8 = 12 pixels when a bar can be
        /// shown, otherwise 0.
        /// </summary>
        private int GetFooterReservedHeight()
        {
            if (!ShowProgressBar || Persistent) return 0;
            return _progressBarHeight + 8;
        }

        /// <summary>
        /// Right-side reserve: 60 pixels for the two 24-pixel question buttons and their gap, 30
        /// for the close cross.
        /// </summary>
        private int GetCloseButtonReservedWidth()
        {
            return IsQuestion ? 60 : 30;
        }

        /// <summary>
        /// Every block is measured at a 350-pixel wrap width. Width = 16 + 40 + 16 + text + 16 +
        /// reserve + 16, clamped to 380–500: 200 pixels of text gives 334, raised to 380. Height =
        /// 16 + max(40, text) + 16 + footer reserve, clamped to 70 and to 150, or 260 with links. A
        /// 20-pixel title and a 17-pixel description give 20 + 21 = 41, so the height is 85.
        /// </summary>
        private void CalculateSize()
        {
            using (Graphics g = CreateGraphics())
            {
                var titleFont = new Font("Segoe UI", 11, FontStyle.Bold);
                var descFont = new Font("Segoe UI", 9.5f, FontStyle.Regular);

                // When Title or Description is null, a resource string is measured in its place,
                // and BuildLinkLayout does the same.
                var titleSize = g.MeasureString(Title ?? DY.Resources.ClaudeToast_CalculateSize, titleFont, 350);
                SizeF descSize;
                if (DetectLinks && !string.IsNullOrEmpty(Description))
                {
                    using (var linkFont = new Font(descFont, FontStyle.Underline))
                    {
                        // This first link layout at 350 pixels only supplies a width for choosing
                        // the form width. Its height is replaced below.
                        LinkLayout layout = BuildLinkLayout(g, descFont, linkFont, 350f);
                        descSize = new SizeF(layout.Width, layout.Height);
                    }
                }
                else
                {
                    descSize = g.MeasureString(Description ?? DY.Resources.ClaudeToast_CalculateSize, descFont, 350);
                }

                var subtitleFont = new Font("Segoe UI", 9f, FontStyle.Regular);
                var metaFont = new Font("Segoe UI", 8.5f, FontStyle.Regular);
                var footerFont = new Font("Segoe UI", 8.5f, FontStyle.Bold);
                var subtitleSize = string.IsNullOrEmpty(Subtitle) ? SizeF.Empty : g.MeasureString(Subtitle, subtitleFont, 350);
                var metaSize = string.IsNullOrEmpty(MetaText) ? SizeF.Empty : g.MeasureString(MetaText, metaFont, 350);
                var footerSize = string.IsNullOrEmpty(FooterActionText) ? SizeF.Empty : g.MeasureString(FooterActionText, footerFont, 350);
                _subtitleHeight = string.IsNullOrEmpty(Subtitle) ? 0 : (int)subtitleSize.Height + 2;
                _metaTextHeight = string.IsNullOrEmpty(MetaText) ? 0 : (int)metaSize.Height + 6;
                _footerActionHeight = string.IsNullOrEmpty(FooterActionText) ? 0 : (int)footerSize.Height + 8;
                var maxTextWidth = Math.Max((int)titleSize.Width, Math.Max((int)descSize.Width, Math.Max((int)subtitleSize.Width, Math.Max((int)metaSize.Width, (int)footerSize.Width))));
                subtitleFont.Dispose();
                metaFont.Dispose();
                footerFont.Dispose();

                int newWidth = _padding + _iconSize + _padding + maxTextWidth + _padding + GetCloseButtonReservedWidth() + _padding;
                newWidth = Math.Max(380, Math.Min(newWidth, 500));

                // The layout is built again at the width OnPaint will really use, so the height
                // kept here matches the wrapping that gets drawn.
                if (DetectLinks && !string.IsNullOrEmpty(Description))
                {
                    int textX = _padding + _iconSize + _padding - 5;
                    using (var linkFont = new Font(descFont, FontStyle.Underline))
                    {
                        LinkLayout layout = BuildLinkLayout(g, descFont, linkFont, newWidth - textX - _padding - GetCloseButtonReservedWidth());
                        descSize = new SizeF(descSize.Width, layout.Height);
                    }
                }

                int textHeight = (int)titleSize.Height + (string.IsNullOrEmpty(Description) ? 0 : (int)Math.Ceiling(descSize.Height) + 4) + _subtitleHeight + _metaTextHeight + _footerActionHeight;
                int newHeight = _padding + Math.Max(_iconSize, textHeight) + _padding + GetFooterReservedHeight();
                newHeight = Math.Max(70, Math.Min(newHeight, DetectLinks ? 260 : 150));
                Size = new Size(newWidth, newHeight);

                // Buttons sit in the top-right corner, 4 pixels above the padding line. At width
                // 380 the reply button's X is 380 - 16 - 24 = 340, and the no button's is 340 - 30
                // = 310.
                if (IsQuestion)
                {
                    _questionReplyButton = new Rectangle(newWidth - _padding - 24, _padding - 4, 24, 24);
                    _questionNoButton = new Rectangle(_questionReplyButton.X - 24 - 6, _padding - 4, 24, 24);
                }
                else
                {
                    _closeButton = new Rectangle(newWidth - _padding - 20, _padding - 4, 24, 24);
                }

                int footerTextX = _padding + _iconSize + _padding - 5;
                // The footer row sits just above the progress bar reserve: Y = height - 12 -
                // footer height when a bar can be shown.
                _footerActionBounds = string.IsNullOrEmpty(FooterActionText)
                    ? Rectangle.Empty
                    : new Rectangle(footerTextX, newHeight - GetFooterReservedHeight() - _footerActionHeight, newWidth - footerTextX - _padding, _footerActionHeight);
                // Called directly as well, because assigning the same Size again raises no resize
                // event.
                UpdateFormRegion();

                titleFont.Dispose();
                descFont.Dispose();
            }
        }

        /// <summary>
        /// Sets the window Region to the rounded rectangle, so the corners are not part of the
        /// window. They are not drawn, and clicks there fall through to whatever lies below.
        /// </summary>
        private void UpdateFormRegion()
        {
            using (var path = CreateRoundedRectangle(new Rectangle(0, 0, Width, Height), _borderRadius))
            {
                Region = new Region(path);
            }
        }

        /// <summary>
        /// The icon circle is centred vertically and lifted 4 pixels when a progress bar is
        /// enabled. A custom IconImage is stretched to 40×40. Otherwise a glyph for the style type
        /// is centred inside a circle tinted with the accent colour at alpha 30.
        /// </summary>
        private void DrawIcon(Graphics g)
        {
            var iconRect = new Rectangle(_padding + 5, (Height - _iconSize) / 2 - (ShowProgressBar ? 4 : 0), _iconSize, _iconSize);
            using (var iconBgBrush = new SolidBrush(Color.FromArgb(30, _currentStyle.AccentColor)))
            {
                g.FillEllipse(iconBgBrush, iconRect);
            }

            if (IconImage != null)
            {
                g.DrawImage(IconImage, iconRect);
            }
            else
            {
                using (var iconFont = new Font("Segoe UI", 18, FontStyle.Regular))
                using (var iconBrush = new SolidBrush(_currentStyle.AccentColor))
                {
                    string icon = GetIconChar(_currentStyle.Type);
                    var iconSize = g.MeasureString(icon, iconFont);
                    float iconX = iconRect.X + (iconRect.Width - iconSize.Width) / 2;
                    float iconY = iconRect.Y + (iconRect.Height - iconSize.Height) / 2;
                    g.DrawString(icon, iconFont, iconBrush, iconX, iconY);
                }
            }
        }

        /// <summary>
        /// Draws an X inset 7 pixels inside the 24-pixel button rectangle. Hovering darkens the
        /// stroke from alpha 120 to 200 and adds a faint circle behind it.
        /// </summary>
        private void DrawCloseButton(Graphics g)
        {
            Color closeColor = _isCloseHovered ? Color.FromArgb(200, _currentStyle.TextColor) : Color.FromArgb(120, _currentStyle.TextColor);
            if (_isCloseHovered)
            {
                using (var hoverBrush = new SolidBrush(Color.FromArgb(20, _currentStyle.TextColor)))
                {
                    g.FillEllipse(hoverBrush, _closeButton);
                }
            }

            using (var closePen = new Pen(closeColor, 2)
            {
                StartCap = LineCap.Round,
                EndCap = LineCap.Round
            })
            {
                int p = 7;
                g.DrawLine(closePen, _closeButton.X + p, _closeButton.Y + p, _closeButton.Right - p, _closeButton.Bottom - p);
                g.DrawLine(closePen, _closeButton.Right - p, _closeButton.Y + p, _closeButton.X + p, _closeButton.Bottom - p);
            }
        }

        private void DrawQuestionButtons(Graphics g)
        {
            DrawButtonImage(g, _questionNoButton, SIN_RESPUESTA_IMG, _isQuestionNoHovered);
            DrawButtonImage(g, _questionReplyButton, RESPONDER_IMG, _isQuestionReplyHovered);
        }
        /// <summary>
        /// Draws the hover circle and then the image scaled into the button rectangle. A null image
        /// leaves only the hover circle.
        /// </summary>
        private void DrawButtonImage(Graphics g, Rectangle rect, Image img, bool isHovered)
        {
            if (isHovered)
            {
                using (var hoverBrush = new SolidBrush(Color.FromArgb(20, _currentStyle.AccentColor)))
                {
                    g.FillEllipse(hoverBrush, rect);
                }
            }

            if (img != null)
            {
                g.DrawImage(img, rect);
            }
        }

        /// <summary>
        /// The track spans the width minus both paddings and sits 6 pixels above the bottom edge.
        /// The fill is in proportion to ProgressValue: on a 380-pixel toast the track is 348
        /// pixels, so 50 percent fills 174.
        /// </summary>
        private void DrawProgressBar(Graphics g)
        {
            int barY = Height - _progressBarHeight - 6;
            var barRect = new Rectangle(_padding, barY, Width - _padding * 2, _progressBarHeight);
            using (var path = CreateRoundedRectangle(barRect, _progressBarHeight / 2))
            using (var barBgBrush = new SolidBrush(Color.FromArgb(40, _currentStyle.AccentColor)))
            {
                g.FillPath(barBgBrush, path);
            }

            if (ProgressValue > 0)
            {
                int progressWidth = (int)(barRect.Width * ProgressValue / 100.0);
                if (progressWidth > 0)
                {
                    var progressRect = new Rectangle(barRect.X, barRect.Y, progressWidth, _progressBarHeight);
                    using (var progressPath = CreateRoundedRectangle(progressRect, _progressBarHeight / 2))
                    using (var progressBrush = new SolidBrush(_currentStyle.AccentColor))
                    {
                        g.FillPath(progressBrush, progressPath);
                    }
                }
            }
        }
        #endregion

        #region Calculations
        /// <summary>
        /// The reference box is either the parent form's bounds or the working area of the screen
        /// showing the parent. For bottom-right on a 1920×1040 working area at the origin, a 380×85
        /// toast lands at X = 1920 - 380 - 20 = 1520 and Y = 1040 - 85 - 30 = 925. The stacking
        /// shift is applied before the off-screen start is derived, so slide-ins end at the stacked
        /// spot.
        /// </summary>
        private void CalculatePosition(Form parentForm)
        {
            var screen = Screen.FromControl(parentForm);
            _toastIdentifierKey = StackingKey(parentForm, screen);
            Point refLocation;
            int refWidth, refHeight;

            if (ReferenceParentForPosition)
            {
                refLocation = parentForm.Location;
                refWidth = parentForm.Width;
                refHeight = parentForm.Height;
            }
            else
            {
                refLocation = screen.WorkingArea.Location;
                refWidth = screen.WorkingArea.Width;
                refHeight = screen.WorkingArea.Height;
            }

            switch (PosV)
            {
                case VerticalPosition.Top:
                    refLocation.Y += MarginTop;
                    break;
                case VerticalPosition.Center:
                    refLocation.Y += (refHeight - Height) / 2;
                    break;
                case VerticalPosition.Bottom:
                    refLocation.Y += refHeight - Height - MarginBottom;
                    break;
            }

            switch (PosH)
            {
                case HorizontalPosition.Left:
                    refLocation.X += MarginSide;
                    break;
                case HorizontalPosition.Center:
                    refLocation.X += (refWidth - Width) / 2;
                    break;
                case HorizontalPosition.Right:
                    refLocation.X += refWidth - Width - MarginSide;
                    break;
            }

            _targetLocation = refLocation;

            AdjustPositionForStacking();

            _offscreenStart = GetOffscreenStart(screen.Bounds);
        }

        /// <summary>
        /// Combines the parent's window handle, or the screen's device name when placement is not
        /// relative to the parent, with PosH and PosV. Toasts share a stack only when the place and
        /// both positions all match.
        /// </summary>
        private string StackingKey(Form parentForm, Screen screen)
        {
            string placeKey = ReferenceParentForPosition
                ? A.r.dT() + parentForm.Handle.ToString()
                : A.r.dU() + screen.DeviceName;

            return placeKey + A.r.dV() + PosH.ToString() + A.r.dV() + PosV.ToString();
        }

        /// <summary>
        /// Adds up the height plus 8 of each other active toast with the same key. Two toasts of 85
        /// already shown give an offset of 186. Bottom stacks grow upward; top and centre stacks
        /// grow downward.
        /// </summary>
        private void AdjustPositionForStacking()
        {
            int verticalOffset = 0;
            foreach (var other in _activeToastsForStacking)
            {
                if (other == this || other._toastIdentifierKey != _toastIdentifierKey) continue;
                verticalOffset += other.Height + TOAST_SPACING;
            }

            if (verticalOffset == 0) return;

            int newY = (PosV == VerticalPosition.Bottom) ? _targetLocation.Y - verticalOffset : _targetLocation.Y + verticalOffset;
            _targetLocation = new Point(_targetLocation.X, newY);
        }

        private class LinkReference
        {
            public string OriginalText;
            public string Url;
        }

        private static List<LinkReference> GetLinkReferences(string text)
        {
            var references = new List<LinkReference>();
            int index = 0;

            foreach (Match match in LINK_REGEX.Matches(text))
            {
                string captured = match.Value;
                string url;
                if (match.Groups["link"].Success)
                {
                    url = captured = match.Groups["link"].Value.TrimEnd(TRAILING_PUNCTUATION);
                }
                else
                {
                    captured = match.Value.TrimEnd(TRAILING_PUNCTUATION);
                    url = captured;
                }

                if (captured.Length == 0) continue;

                if (match.Index > index)
                {
                    references.Add(new LinkReference { OriginalText = text.Substring(index, match.Index - index) });
                }

                references.Add(new LinkReference { OriginalText = captured, Url = url });
                index = match.Index + captured.Length;
            }

            if (index < text.Length)
            {
                references.Add(new LinkReference { OriginalText = text.Substring(index) });
            }

            return references;
        }

        /// <summary>
        /// Clones GenericTypographic so GDI+ adds no padding around strings and the widths of
        /// adjacent tokens add up exactly. MeasureTrailingSpaces counts a token's trailing spaces
        /// in its width, and NoWrap keeps each token on one line. The caller disposes the result.
        /// </summary>
        private static StringFormat CreateLinkStringFormat()
        {
            StringFormat stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
            stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            return stringFormat;
        }

        /// <summary>
        /// Wraps Description greedily, token by token. Whitespace at the start of a line is
        /// dropped, and whitespace that would overflow starts a new line and is dropped too. A word
        /// that overflows moves to a new line unless it is already first on its line. A word wider
        /// than maxWidth is cut into the longest prefixes that fit, at least one character each,
        /// one per line. Height is y + lineHeight, so a single line is one line high.
        /// </summary>
        private LinkLayout BuildLinkLayout(Graphics g, Font textFont, Font linkFont, float maxWidth)
        {
            var layout = new LinkLayout();
            float x = 0;
            float y = 0;
            float lineHeight = textFont.GetHeight(g);
            layout.LineHeight = (int)Math.Ceiling(lineHeight);
            // Widths below 40 are raised to 40, so character breaking always has room to make
            // progress.
            maxWidth = Math.Max(maxWidth, 40);

            using (var stringFormat = CreateLinkStringFormat())
            {
                foreach (var reference in GetLinkReferences(Description ?? DY.Resources.ClaudeToast_CalculateSize))
                {
                    var font = (reference.Url == null) ? textFont : linkFont;
                    foreach (Match match in TOKEN_REGEX.Matches(reference.OriginalText))
                    {
                        string token = match.Value;
                        // A token equal to either of these two resource strings only moves to the
                        // start of the next line and draws nothing.
                        if (token == DY.Resources.ClaudeToast_BuildLinkLayout || token == DY.Resources.ClaudeToast_BuildLinkLayout_1)
                        {
                            x = 0;
                            y += lineHeight;
                            continue;
                        }

                        bool isWhiteSpace = char.IsWhiteSpace(token[0]);
                        float width = g.MeasureString(token, font, PointF.Empty, stringFormat).Width;
                        if (isWhiteSpace)
                        {
                            if (x == 0) continue;
                            if (x + width > maxWidth)
                            {
                                x = 0;
                                y += lineHeight;
                                continue;
                            }
                        }
                        else if (x > 0 && x + width > maxWidth)
                        {
                            x = 0;
                            y += lineHeight;
                        }

                        // With maxWidth 100 and a 250-pixel word, the pieces go on successive
                        // lines. After the last piece, x is left at that piece's width so the next
                        // token continues beside it.
                        if (!isWhiteSpace && width > maxWidth)
                        {
                            int offset = 0;
                            while (offset < token.Length)
                            {
                                int length = 1;
                                while (offset + length < token.Length &&
                                       g.MeasureString(token.Substring(offset, length + 1), font, PointF.Empty, stringFormat).Width <= maxWidth)
                                {
                                    length++;
                                }

                                string part = token.Substring(offset, length);
                                float partWidth = g.MeasureString(part, font, PointF.Empty, stringFormat).Width;
                                layout.Segments.Add(new LinkSegment
                                {
                                    Text = part,
                                    Url = reference.Url,
                                    X = 0,
                                    Y = y,
                                    Width = partWidth
                                });
                                layout.Width = Math.Max(layout.Width, partWidth);
                                offset += length;
                                if (offset < token.Length)
                                    y += lineHeight;
                                else
                                    x = partWidth;
                            }
                            continue;
                        }

                        layout.Segments.Add(new LinkSegment
                        {
                            Text = token,
                            Url = reference.Url,
                            X = x,
                            Y = y,
                            Width = width
                        });
                        x += width;
                        layout.Width = Math.Max(layout.Width, x);
                    }
                }
            }

            layout.Height = y + lineHeight;
            return layout;
        }

        /// <summary>
        /// Dark toasts get light blues that stand out on a dark background, and all other styles
        /// get darker blues. The hover colour is lighter on dark styles and darker on the rest.
        /// </summary>
        private Color GetLinkColor(bool hovered)
        {
            if (_currentStyle.Type == ToastType.Dark)
            {
                return hovered ? Color.FromArgb(190, 220, 255) : Color.FromArgb(120, 180, 255);
            }

            return hovered ? Color.FromArgb(0, 70, 160) : Color.FromArgb(0, 102, 204);
        }

        /// <summary>
        /// Returns the first stored rectangle that contains the point, or null, using the
        /// rectangles from the last paint.
        /// </summary>
        private string GetLinkAt(Point location)
        {
            foreach (var linkBound in _linkBounds)
            {
                var bounds = linkBound.Bounds;
                if (bounds.Contains(location)) return linkBound.Url;
            }
            return null;
        }

        /// <summary>
        /// Returns true only when the hovered URL changes, so mouse moves repaint only on a real
        /// change.
        /// </summary>
        private bool UpdateLinkHover(Point location)
        {
            string linkAtPoint = GetLinkAt(location);
            if (linkAtPoint == _hoveredLink) return false;

            _hoveredLink = linkAtPoint;
            return true;
        }

        /// <summary>
        /// LinkClicked subscribers can set Handled to stop the default behaviour. Otherwise the URL
        /// goes to the shell, and a failure is shown as a warning box titled with the URL and is
        /// not rethrown.
        /// </summary>
        private void OpenLink(string url)
        {
            var linkEventArgs = new ToastLinkClickedEventArgs(url);
            LinkClicked?.Invoke(this, linkEventArgs);
            if (linkEventArgs.Handled) return;

            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message, url, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Called only from the static image field initializers, so each image is loaded once for
        /// the type.
        /// </summary>
        private static Image LoadImageSupport(string resourceName)
        {
            return A.A.z(A.r.dW() + resourceName);
        }

        /// <summary>
        /// Dark, and any type not listed, uses the same glyph as Info.
        /// </summary>
        private string GetIconChar(ToastType type)
        {
            switch (type)
            {
                case ToastType.Success: return DY.Resources.ClaudeToast_GetIconChar;
                case ToastType.Danger: return DY.Resources.ClaudeToast_GetIconChar_1;
                case ToastType.Warning: return DY.Resources.ClaudeToast_GetIconChar_2;
                case ToastType.Info: return DY.Resources.ClaudeToast_GetIconChar_3;
                case ToastType.Primary: return DY.Resources.ClaudeToast_GetIconChar_4;
                default: return DY.Resources.ClaudeToast_GetIconChar_3;
            }
        }
        /// <summary>
        /// Adds four 90-degree arcs clockwise from the top-left and closes the figure. The -1
        /// offsets keep the right and bottom arcs on the last pixel inside the rectangle. A radius
        /// of half the height, as the badge and progress bar use, makes round ends.
        /// </summary>
        private GraphicsPath CreateRoundedRectangle(Rectangle rect, int radius)
        {
            var path = new GraphicsPath();
            int diameter = radius * 2;
            var arc = new Rectangle(rect.X, rect.Y, diameter, diameter);
            path.AddArc(arc, 180, 90);
            arc.X = rect.Right - diameter - 1;
            path.AddArc(arc, 270, 90);
            arc.Y = rect.Bottom - diameter - 1;
            path.AddArc(arc, 0, 90);
            arc.X = rect.X;
            path.AddArc(arc, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Rounds only the left corners: top-left arc, a straight right edge, then the bottom-left
        /// arc. The strip's left edge follows the toast's outer rounding.
        /// </summary>
        private GraphicsPath CreateAccentPath(Rectangle rect, int radius)
        {
            var path = new GraphicsPath();
            int diameter = radius * 2;
            var arc = new Rectangle(rect.X, rect.Y, diameter, diameter);
            path.AddArc(arc, 180, 90);
            path.AddLine(rect.Right, rect.Y, rect.Right, rect.Bottom);
            arc.Y = rect.Bottom - diameter - 1;
            path.AddArc(arc, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// An explicit animation is used as given. Default derives one from position, with the
        /// vertical edge taking priority: Top with Right gives SlideDown. Centre vertically with
        /// Left or Right slides sideways, and centre with centre fades.
        /// </summary>
        private ToastAnimation GetEffectiveAnimation()
        {
            if (Animation != ToastAnimation.Default) return Animation;

            switch (PosV)
            {
                case VerticalPosition.Top: return ToastAnimation.SlideDown;
                case VerticalPosition.Bottom: return ToastAnimation.SlideUp;
            }

            switch (PosH)
            {
                case HorizontalPosition.Left: return ToastAnimation.SlideRight;
                case HorizontalPosition.Right: return ToastAnimation.SlideLeft;
            }

            return ToastAnimation.Fade;
        }

        /// <summary>
        /// Picks a start point just outside the full screen bounds, not the working area: a side
        /// toast starts beyond its own side, and otherwise the toast starts below the bottom or
        /// above the top.
        /// </summary>
        private Point GetOffscreenStart(Rectangle screenBounds)
        {
            if (PosH == HorizontalPosition.Right) return new Point(screenBounds.Right, _targetLocation.Y);
            if (PosH == HorizontalPosition.Left) return new Point(screenBounds.Left - Width, _targetLocation.Y);
            if (PosV == VerticalPosition.Bottom) return new Point(_targetLocation.X, screenBounds.Bottom);
            return new Point(_targetLocation.X, screenBounds.Top - Height);
        }

        /// <summary>
        /// _isClosing goes up first so OnMouseLeave cannot restart the countdown, and both timers
        /// stop so no tick lands on a closing form.
        /// </summary>
        private void CloseToast()
        {
            _isClosing = true;
            _progressTimer.Stop();
            _animationTimer.Stop();
            Close();
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Both timers are owned by _toastContainer, so Dispose releases them together.
        /// </summary>
        private System.Windows.Forms.Timer _animationTimer;
        private System.Windows.Forms.Timer _progressTimer;
        private IContainer _toastContainer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && _toastContainer != null)
            {
                _toastContainer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The animation ticks every 16 ms, about 60 frames a second, and the countdown every 50
        /// ms. Creating the timers with the container ties their disposal to the form.
        /// </summary>
        private void InitializeComponent()
        {
            _toastContainer = new Container();
            _animationTimer = new System.Windows.Forms.Timer(_toastContainer);
            _progressTimer = new System.Windows.Forms.Timer(_toastContainer);
            SuspendLayout();

            _animationTimer.Interval = 16;
            _animationTimer.Tick += new EventHandler(AnimationTimer_Tick);

            _progressTimer.Interval = 50;
            _progressTimer.Tick += new EventHandler(ProgressTimer_Tick);

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(400, 90);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Name = DY.Resources.ClaudeToast_InitializeComponent_Name;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = DY.Resources.ClaudeToast_InitializeComponent_Text;
            TopMost = true;
            ResumeLayout(false);
        }
        #endregion
    }
}
