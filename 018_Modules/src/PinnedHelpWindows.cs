using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using Completion;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using TalnoTo.History;
using TalnoTo.Modules.QueryExecutor.Autocomplete;
using TalnoTo.NavigatorModel.QueryBoxModel;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// TalnoTo's horizontal tab strip. It carries no state of its own beyond presentation —
    /// the [PinnedHelpModel] owns the tab list and the selection; this just lays out the tabs'
    /// titles, reports clicks, and shows/hides each tab's close X.
    /// </summary>
    public class PinnedHelpTabStrip : Control
    {
        private readonly List<string> _titles = new List<string>();
        private readonly List<Rectangle> _bounds = new List<Rectangle>();
        private readonly List<Rectangle> _closeBounds = new List<Rectangle>();
        private int _selected = -1;
        private int _hotClose = -1;

        /// <summary>Per-tab dialect logo (null = none), resolved by the host panel's
        /// [IEngineLogoSource], and the hover tip (keyword + engine) for each tab.</summary>
        private readonly List<Image> _logos = new List<Image>();
        private readonly List<string> _tips = new List<string>();
        private readonly ToolTip _toolTip = new ToolTip();
        private int _shownTip = -1;

        public PinnedHelpTabStrip()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            Height = 28;
        }

        /// <summary>A tab header was left-clicked.</summary>
        public event EventHandler<int> TabSelected;

        /// <summary>A tab's own close X (or a middle-click on it) was used — the standard's
        /// "close only that one window".</summary>
        public event EventHandler<int> TabCloseRequested;

        public int Count { get { return _titles.Count; } }

        public int SelectedIndex { get { return _selected; } }

        /// <summary>Replaces the whole strip (host sync).</summary>
        public void SetTabs(IList<string> titles, int selected)
        {
            SetTabs(titles, selected, null, null);
        }

        /// <summary>
        /// Replaces the whole strip with engine logos and hover tips. The tip is built by
        /// <see cref="ComposeTip"/> from the keyword and its engine name. Null entries
        /// mean no logo / no tip; the lists are optional.
        /// </summary>
        public void SetTabs(IList<string> titles, int selected, IList<Image> logos, IList<string> tips)
        {
            _titles.Clear();
            _titles.AddRange(titles);
            _logos.Clear();
            _tips.Clear();
            for (int i = 0; i < _titles.Count; i++)
            {
                _logos.Add(logos != null && i < logos.Count ? logos[i] : null);
                _tips.Add(tips != null && i < tips.Count ? tips[i] : null);
            }
            _selected = selected;
            _hotClose = -1;
            Invalidate();
        }

        /// <summary>The tip for a tab: the keyword name, followed by the engine name when one is
        /// given: "keyword · MSSQL".</summary>
        public static string ComposeTip(string word, string engineName)
        {
            return string.IsNullOrEmpty(engineName) ? word : word + " · " + engineName;
        }

        /// <summary>The hover tip for a tab — null when out of range or when the tab has no tip.
        /// Exposed so tests can assert on tab content.</summary>
        public string TipAt(int index)
        {
            return index >= 0 && index < _tips.Count ? _tips[index] : null;
        }

        /// <summary>Whether a tab carries a dialect logo — tests assert on icons.</summary>
        public bool HasLogo(int index) { return index >= 0 && index < _logos.Count && _logos[index] != null; }

        /// <summary>The edge length of the tab logo, DPI-scaled.</summary>
        public int LogoSize { get { return Dpi(16); } }

        /// <summary>A tab's logo rectangle: vertically centred in the tab's left padding. Empty
        /// for an out-of-range index.</summary>
        public Rectangle LogoBounds(int index)
        {
            EnsureLayout();
            if (index < 0 || index >= _bounds.Count) return Rectangle.Empty;
            Rectangle tab = _bounds[index];
            return new Rectangle(tab.Left + Dpi(6), tab.Top + (tab.Height - LogoSize) / 2, LogoSize, LogoSize);
        }

        /// <summary>Scales a pixel length by the monitor's DPI — the layout and the logo bounds
        /// always route through this, so both scale together.</summary>
        private int Dpi(int px)
        {
            return (int)Math.Round(px * DeviceDpi / 96.0);
        }

        // Mono's WinForms has no Control.DeviceDpi (.NET 4.7): the DPI is read from the control's graphics.
        private new int DeviceDpi { get { using (Graphics g = CreateGraphics()) { return (int)Math.Round(g.DpiX); } } }

        /// <summary>Tab rectangles, in order. Exposed so the host and tests can locate a tab.</summary>
        public IList<Rectangle> TabBounds { get { EnsureLayout(); return _bounds.AsReadOnly(); } }

        /// <summary>Close-X rectangles, parallel to <see cref="TabBounds"/>.</summary>
        public IList<Rectangle> CloseBounds { get { EnsureLayout(); return _closeBounds.AsReadOnly(); } }

        /// <summary>
        /// Lays the tabs out left to right. Each tab takes its title's width plus a close X and
        /// padding; when everything would overflow the strip, tabs shrink proportionally (down to
        /// a readable minimum) so every one stays visible and closable.
        /// </summary>
        private void EnsureLayout()
        {
            _bounds.Clear();
            _closeBounds.Clear();
            if (_titles.Count == 0) return;

            int padX = Dpi(2);
            int pad = Dpi(10);
            int close = Dpi(14);
            int margin = Dpi(3);
            int h = Height - margin;

            List<int> desired = new List<int>();
            int total = 0;
            using (Graphics g = CreateGraphics())
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                foreach (string title in _titles)
                {
                    // Reserves Dpi(20) for an engine logo.
                    int width = TextRenderer.MeasureText(g, title, bold, new Size(int.MaxValue, h),
                        TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding).Width + pad * 2 + close + Dpi(20);
                    desired.Add(width);
                    total += width + padX;
                }
            }

            int available = Math.Max(Dpi(60), Width - Dpi(4));
            double scale = total > available ? (double)available / total : 1.0;
            int x = Dpi(2);
            int minW = Math.Min(Dpi(56), Math.Max(1, available / desired.Count - padX));
            for (int i = 0; i < desired.Count; i++)
            {
                int w = Math.Max(minW, (int)(desired[i] * scale));
                w = Math.Min(w, Dpi(2) + available - x - (desired.Count - 1 - i) * (minW + padX));
                Rectangle tab = new Rectangle(x, margin, w, h);
                _bounds.Add(tab);
                _closeBounds.Add(new Rectangle(tab.Right - close - Dpi(4), tab.Top + (tab.Height - close) / 2, close, close));
                x += w + padX;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(ThemeColors.GetControlColor());
            EnsureLayout();

            using (Pen border = new Pen(ThemeColors.GetControlEdgeColor()))
                g.DrawLine(border, 0, Height - 1, Width, Height - 1);

            for (int i = 0; i < _bounds.Count; i++)
            {
                Rectangle tab = _bounds[i];
                bool selected = i == _selected;

                // The active tab sits on the content's editor-like background and reads as attached
                // to it; inactive tabs keep the shaded control colour, so selection is unmistakable.
                using (SolidBrush fill = new SolidBrush(selected ? ThemeColors.GetWindowColor() : ThemeColors.GetControlShadeColor()))
                    g.FillRectangle(fill, tab);
                using (Pen outline = new Pen(ThemeColors.GetControlEdgeColor()))
                {
                    g.DrawLine(outline, tab.Left, tab.Top, tab.Left, tab.Bottom);
                    g.DrawLine(outline, tab.Left, tab.Top, tab.Right, tab.Top);
                    g.DrawLine(outline, tab.Right, tab.Top, tab.Right, tab.Bottom);
                }
                if (selected)
                    using (SolidBrush stripe = new SolidBrush(ThemeColors.GetHighlightColor()))
                        g.FillRectangle(stripe, tab.Left, tab.Top, tab.Width, Dpi(2));

                // The active tab is open at the bottom, continuing into the help content below.
                if (selected)
                    using (SolidBrush openEnd = new SolidBrush(ThemeColors.GetWindowColor()))
                        g.FillRectangle(openEnd, tab.Left + 1, tab.Bottom - 1, tab.Width - 1, 2);

                int textLeft = Dpi(8);
                if (_logos[i] != null)
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(_logos[i], LogoBounds(i));
                    textLeft = Dpi(6) + LogoSize + Dpi(4);
                }

                // Title (bold on the active tab — the standard's tab emphasis).
                Rectangle textBounds = new Rectangle(tab.Left + textLeft, tab.Top,
                    Math.Max(0, _closeBounds[i].Left - tab.Left - textLeft - Dpi(2)), tab.Height);
                using (Font titleFont = new Font(Font, selected ? FontStyle.Bold : FontStyle.Regular))
                    TextRenderer.DrawText(g, _titles[i], titleFont, textBounds,
                        ThemeColors.GetWindowTextColor(),
                        TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine
                        | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);

                // Close X, highlighted while hovered.
                Rectangle closeBounds = _closeBounds[i];
                if (i == _hotClose)
                    using (SolidBrush hot = new SolidBrush(ThemeColors.GetControlEdgeColor()))
                        g.FillRectangle(hot, closeBounds);
                TextRenderer.DrawText(g, "\u2715", Font, closeBounds,
                    i == _hotClose ? ThemeColors.GetWindowTextColor() : ThemeColors.GetMutedTextColor(),
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine
                    | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }
        }

        private int TabAt(Point p)
        {
            EnsureLayout();
            for (int i = 0; i < _bounds.Count; i++)
                if (_bounds[i].Contains(p)) return i;
            return -1;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int hot = -1;
            for (int i = 0; i < _closeBounds.Count; i++)
                if (_closeBounds[i].Contains(e.Location)) hot = i;
            if (hot != _hotClose)
            {
                _hotClose = hot;
                Invalidate();
            }

            int over = TabAt(e.Location);
            if (over != _shownTip)
            {
                _shownTip = over;
                string tip = TipAt(over);
                if (string.IsNullOrEmpty(tip))
                    _toolTip.Hide(this);
                else
                    _toolTip.Show(tip, this, e.X + Dpi(12), Height + Dpi(2), 4000);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _toolTip.Dispose();
            base.Dispose(disposing);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_hotClose != -1)
            {
                _hotClose = -1;
                Invalidate();
            }
            if (_shownTip != -1)
            {
                _shownTip = -1;
                _toolTip.Hide(this);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int index = TabAt(e.Location);
            if (index < 0) return;

            // Middle-click or the tab's own X closes it; any other click selects it.
            if (e.Button == MouseButtons.Middle
                || (e.Button == MouseButtons.Left && _closeBounds[index].Contains(e.Location)))
            {
                if (TabCloseRequested != null) TabCloseRequested(this, index);
            }
            else if (e.Button == MouseButtons.Left && TabSelected != null)
            {
                TabSelected(this, index);
            }
        }
    }

    /// <summary>
    /// The content half of the pinned window: a horizontal TalnoTo tab strip on top (one
    /// independent keyword tab per word, each its own standalone window) and the help card below.
    /// Back navigates within the selected tab.
    /// </summary>
    public class PinnedHelpPanel : UserControl
    {
        private KeywordHelp.PinnedHelpModel _model;
        private string _lastContentKey;

        private System.ComponentModel.IContainer components;
        private Panel _toolbar;
        private Label _toolbarLabel;
        private SimpleButton _btnClose;
        private SimpleButton _btnCloseAll;
        private PinnedHelpTabStrip _tabStrip;
        private DocumentPanel _doc;

        public PinnedHelpPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Supplies the card's "… provided by …" credit: the selected tab's dialect and the
        /// server it is opened against (null = no filtering/credit).
        /// </summary>
        public Func<KeyValuePair<string, int?>> ServerInfo { get; set; }

        /// <summary>The dialect-logo source handed to <see cref="DocumentPanel.HeaderLogo"/>;
        /// null = no logos (title-only headers).</summary>
        public TalnoTo.Contracts.IEngineLogoSource Logos { get; set; }

        /// <summary>The logo for a dialect, or null when there is no logo source or it fails.</summary>
        private System.Drawing.Image LogoFor(string dialect, int size)
        {
            try
            {
                return Logos == null ? null : Logos.GetLogo(dialect, size, ThemeColors.IsDarkTheme());
            }
            catch
            {
                return null;
            }
        }

        /// <summary>The engine label shown in a tab's tip.</summary>
        private string TipEngine(string dialect)
        {
            try
            {
                return Logos == null ? ThemeKeyResolver.ResolveKey(dialect) : Logos.EngineName(dialect);
            }
            catch
            {
                return ThemeKeyResolver.ResolveKey(dialect);
            }
        }

        /// <summary>
        /// Fires when the user applies a query-insert card action (⌄ / ↓). The code is already on
        /// the clipboard by the time this fires; the host inserts it into the active editor.
        /// </summary>
        public event EventHandler<string> InsertRequested;

        /// <summary>A short message for the host to show: the tab limit was reached, or the
        /// result of a copy action.</summary>
        public event EventHandler<string> Notice;

        /// <summary>The model this panel documents. Bind once; <see cref="RefreshView"/> tracks it.</summary>
        public KeywordHelp.PinnedHelpModel Model
        {
            get { return _model; }
            set
            {
                if (ReferenceEquals(_model, value)) return;
                if (_model != null) _model.Changed -= OnModelChanged;
                _model = value;
                if (_model != null) _model.Changed += OnModelChanged;
                RefreshView();
            }
        }

        private void OnModelChanged(object sender, EventArgs e)
        {
            if (IsDisposed) return;
            if (InvokeRequired)
                BeginInvoke(new Action(RefreshView));
            else
                RefreshView();
        }

        /// <summary>
        /// Paints the tab strip and the content for the selected tab. The content is only reloaded
        /// when the (selected key, back stack, filter) fingerprint actually changes, so re-paints
        /// never reset the scroll position.
        /// </summary>
        public void RefreshView()
        {
            ApplyColors();

            if (_model == null)
            {
                _lastContentKey = null;
                _tabStrip.SetTabs(new string[0], -1);
                _doc.ShowDocument(null, string.Empty);
                return;
            }

            // Each tab's own-dialect logo (null = none) and its "keyword · Engine" hover tip.
            var tabLogos = new List<System.Drawing.Image>();
            var tabTips = new List<string>();
            foreach (var t in _model.Tabs)
            {
                tabLogos.Add(LogoFor(t.Dialect, _tabStrip.LogoSize));
                tabTips.Add(PinnedHelpTabStrip.ComposeTip(t.Word, TipEngine(t.Dialect)));
            }
            _tabStrip.SetTabs(_model.Tabs.Select(t => t.Word).ToList(), _model.SelectedIndex, tabLogos, tabTips);

            // The selected tab's own dialect logo leads the content header.
            var selected = _model.Selected;
            _doc.HeaderLogo = selected == null ? null : LogoFor(selected.Dialect, _doc.HeaderLogoSize);

            var entry = selected == null
                ? null
                : KeywordHelp.KeywordHelpStore.Find(selected.Dialect, selected.Word, null);
            if (entry == null)
            {
                _lastContentKey = null;
                _doc.CanGoBackExternal = false;
                _doc.ShowDocument(null, string.Empty);
                return;
            }

            var info = ServerInfo != null ? ServerInfo() : new KeyValuePair<string, int?>(null, null);
            string key = _model.SelectedIndex + "\u0001" + selected.Dialect + "\u0001"
                + selected.Word + "\u0001" + selected.Back.Count + "\u0001"
                + info.Key + "\u0001" + info.Value + "\u0001" + ThemeColors.IsDarkTheme();
            if (key == _lastContentKey) return;
            _lastContentKey = key;
            _doc.CanGoBackExternal = selected.CanGoBack;
            _doc.ShowDocument(Autocomplete.ItemDocument.ForHelp(entry, info.Key, info.Value), entry.Summary);

            // The window opens at the document's top.
            _doc.ScrollHelp(-1000000);
        }

        private void ApplyColors()
        {
            BackColor = ThemeColors.GetWindowColor();
            _toolbar.BackColor = ThemeColors.GetControlColor();
            _toolbarLabel.BackColor = ThemeColors.GetControlColor();
            _toolbarLabel.ForeColor = ThemeColors.GetWindowTextColor();
            _doc.BackColor = ThemeColors.GetWindowColor();
            _doc.ForeColor = ThemeColors.GetWindowTextColor();
        }

        // --- window/tab event wiring ----------------------------------------

        private void OnTabSelected(object sender, int index)
        {
            if (_model != null) _model.Select(index);
        }

        private void OnTabCloseRequested(object sender, int index)
        {
            if (_model != null) _model.Close(index);
        }

        private void OnCloseAll(object sender, EventArgs e)
        {
            if (_model != null) _model.UnpinAll();
        }

        private void OnCloseWindow(object sender, EventArgs e)
        {
            if (_model != null) _model.Visible = false;
        }

        private void OnBackRequested(object sender, EventArgs e)
        {
            if (_model != null) _model.GoBack(_model.SelectedIndex);
        }

        private void OnSeeAlsoRequested(object sender, DocumentPanel.SeeAlsoEventArgs e)
        {
            if (_model == null || _model.Selected == null) return;
            if (e.NewTab)
            {
                if (_model.OpenInNewTab(_model.Selected.Dialect, e.Word) == KeywordHelp.PinResult.Full)
                    Notify(FullMessage);
            }
            else
            {
                _model.Navigate(_model.SelectedIndex, e.Word);
            }
        }

        private void OnCardAction(object sender, DocumentPanel.CardActionEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Text)) return;
            if (e.Action == DocumentPanel.CardActionEventArgs.Insert)
            {
                if (InsertRequested != null) InsertRequested(this, e.Text);
                return;
            }
            try
            {
                Clipboard.SetText(e.Text);
                Notify(e.Action == DocumentPanel.CardActionEventArgs.Strict
                    ? TalnoTo.Translations.T.M0189_StrictCopied
                    : TalnoTo.Translations.T.M0190_LooseCopied);
            }
            catch (Exception)
            {
                Notify(TalnoTo.Translations.T.M0191_CopyFailed);
            }
        }

        private void Notify(string message)
        {
            if (Notice != null) Notice(this, message);
        }

        /// <summary>
        /// The refusal message when the tab limit is reached.
        /// </summary>
        public static string FullMessage
        {
            get { return TalnoTo.Translations.T.M0192_MaxHelpTabsReached(10) + TalnoTo.Translations.T.M0193_CloseATabFirstNo8212NoNewWindowIsOpened1; }
        }

        internal DocumentPanel GetDocumentPanel()
        {
            return _doc;
        }

        /// <summary>Opens a word's help as if its SeeAlso link had been clicked.</summary>
        internal void ShowHelpFor(string word, bool newTab)
        {
            OnSeeAlsoRequested(_doc, new DocumentPanel.SeeAlsoEventArgs { Word = word, NewTab = newTab });
        }

        internal PinnedHelpTabStrip GetTabStrip()
        {
            return _tabStrip;
        }

        internal Control GetHeaderPanel()
        {
            return _toolbar;
        }

        internal Control GetClearAllButton()
        {
            return _btnCloseAll;
        }

        internal Control GetCloseButton()
        {
            return _btnClose;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _model != null)
            {
                _model.Changed -= OnModelChanged;
                _model = null;
            }
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _toolbar = new Panel();
            _toolbarLabel = new Label();
            _btnClose = new SimpleButton();
            _btnCloseAll = new SimpleButton();
            _tabStrip = new PinnedHelpTabStrip();
            _doc = new DocumentPanel();
            _toolbar.SuspendLayout();
            SuspendLayout();

            // _toolbar
            _toolbar.Controls.Add(_toolbarLabel);
            _toolbar.Controls.Add(_btnCloseAll);
            _toolbar.Controls.Add(_btnClose);
            _toolbar.Dock = DockStyle.Top;
            _toolbar.Name = StringTable.ToolbarName();
            _toolbar.Padding = new Padding(0, 3, 4, 3);
            _toolbar.Size = new Size(380, 30);
            _toolbar.TabIndex = 0;

            // _toolbarLabel
            _toolbarLabel.AutoSize = false;
            _toolbarLabel.Dock = DockStyle.Fill;
            _toolbarLabel.Font = new Font(StringTable.LoadString472(), 9f, FontStyle.Bold);
            _toolbarLabel.Name = StringTable.ToolbarLabelName();
            _toolbarLabel.Padding = new Padding(8, 0, 0, 0);
            _toolbarLabel.Text = StringTable.LoadString415();
            _toolbarLabel.TextAlign = ContentAlignment.MiddleLeft;

            // _btnCloseAll
            _btnCloseAll.Dock = DockStyle.Right;
            _btnCloseAll.Name = StringTable.CloseAllButtonName();
            _btnCloseAll.Size = new Size(80, 30);
            _btnCloseAll.TabStop = false;
            _btnCloseAll.Text = StringTable.CloseAllButtonText();
            _btnCloseAll.ToolTip = StringTable.CloseAllButtonToolTip();
            _btnCloseAll.Click += OnCloseAll;

            // _btnClose
            _btnClose.Dock = DockStyle.Right;
            _btnClose.Name = StringTable.CloseButtonName();
            _btnClose.Size = new Size(32, 30);
            _btnClose.TabStop = false;
            _btnClose.Text = "\u2715";
            _btnClose.ToolTip = StringTable.CloseButtonToolTip();
            _btnClose.Click += OnCloseWindow;

            // _tabStrip
            _tabStrip.Dock = DockStyle.Top;
            _tabStrip.Name = StringTable.LoadString581();
            _tabStrip.Size = new Size(380, 28);
            _tabStrip.TabIndex = 1;
            _tabStrip.TabSelected += OnTabSelected;
            _tabStrip.TabCloseRequested += OnTabCloseRequested;

            // _doc
            _doc.Dock = DockStyle.Fill;
            _doc.Name = StringTable.DocumentPanelName();
            _doc.TabIndex = 2;
            _doc.PanelMode = true;
            _doc.SeeAlsoRequested += OnSeeAlsoRequested;
            _doc.BackRequested += OnBackRequested;
            _doc.CardAction += OnCardAction;

            // PinnedHelpPanel
            Controls.Add(_doc);
            Controls.Add(_tabStrip);
            Controls.Add(_toolbar);
            Name = StringTable.PanelName();
            Size = new Size(380, 420);
            _toolbar.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
