/*
 * Shows a text read-only in either a supplied IEditor or, when none is given, a plain RichTextBox,
 * with a title bar above and a row of buttons below. The panel's height follows the number of
 * visible lines, capped at MaxVisibleLines, so short texts get a short panel. The copy button is
 * available from the start; the action and run buttons stay hidden until Configure supplies
 * callbacks. After that, RefreshState rechecks the action's availability each time the pointer
 * enters the panel or its button row, keeping the action button's enabled state, caption and
 * tooltip in step with the pending reason and with whether the action has already succeeded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.Contracts;

namespace App.Ui
{
    // Read-only view of a statement under a title bar, with an optional one-time action button,
    // a run button and a copy button below it. Grows with the text up to a fixed number of lines.
    internal sealed class ExpandableEditorPanel : UserControl
    {
        /// <summary>
        /// Cap on how many lines the panel grows to; HasManyLines reports text longer than this.
        /// </summary>
        private const int MaxVisibleLines = 12;

        private readonly IEditor _editor;
        private ToolTip _toolTip;
        /// <summary>
        /// Configure callbacks; they stay null until Configure runs, and RefreshState does nothing
        /// while _tryAction is null.
        /// </summary>
        private Func<string> _pendingReason;
        private Func<bool> _tryAction;
        private Action _runAction;
        /// <summary>
        /// Set once the action succeeds and never cleared, which makes the action one-time.
        /// </summary>
        private bool _actionDone;
        private readonly string _sqlText;
        /// <summary>
        /// Why the action is unavailable, or null when it can run; recomputed by RefreshState.
        /// </summary>
        private string _pendingText;
        private System.ComponentModel.IContainer components;
        private Label _titleLabel;
        private Panel _editorHost;
        private Panel _buttonPanel;
        private Button _copyButton;
        private Button _runButton;
        private Button _actionButton;
        private int _visibleLines = 1;
        private int _lineCount = 1;

        public ExpandableEditorPanel() : this(null, StringTable.DefaultEditorText())
        {
        }

        public ExpandableEditorPanel(IEditor editor, string sqlText)
        {
            InitializeComponent();
            _editor = editor;
            // The left margin indents the panel by one item height; SetWidth subtracts it again.
            Margin = new Padding(Theme.GetItemHeight(), 0, 0, Theme.Scale(8));
            _actionButton.FlatAppearance.BorderSize = 1;
            _runButton.FlatAppearance.BorderSize = 1;
            _copyButton.FlatAppearance.BorderSize = 1;
            // Action and run stay hidden until Configure; only copy shows by default.
            _actionButton.Visible = _runButton.Visible = false;

            Control view;
            int lines;
            if (editor != null)
            {
                // The editor is writable only for the text assignment, then locked again so the
                // user cannot change the text.
                editor.ReadOnly = false;
                editor.Text = sqlText;
                editor.ReadOnly = true;
                view = editor.Control;
                lines = editor.LineCount;
            }
            else
            {
                // The fallback viewer gets a known name so ApplyLayout can find it again to
                // reapply the code font.
                view = new RichTextBox
                {
                    ReadOnly = true,
                    BorderStyle = BorderStyle.None,
                    Font = new Font(StringTable.CachedString978(), 9f),
                    Text = sqlText ?? string.Empty,
                    ScrollBars = RichTextBoxScrollBars.None,
                    Name = StringTable.FallbackViewerName()
                };
                // Lines are counted by splitting on newline characters: a text with two of them
                // counts as 3 lines even if the last is empty, and the minimum is 1.
                lines = Math.Max(1, (sqlText ?? string.Empty).Split(new[] { '\n' }).Length);
            }
            view.Dock = DockStyle.Fill;
            view.AccessibleName = StringTable.EditorAccessibleName();
            _editorHost.Controls.Add(view);

            _sqlText = sqlText ?? string.Empty;
            _lineCount = lines;
            // Visible lines are clamped to 1..12: a 20-line text shows 12 and makes HasManyLines
            // true, while a 3-line text shows 3.
            _visibleLines = Math.Max(1, Math.Min(MaxVisibleLines, lines));
            ApplyLayout();
            ApplyColors();
        }

        public bool HasManyLines()
        {
            return _lineCount > MaxVisibleLines;
        }

        public void ApplyLayout()
        {
            _titleLabel.Font = Theme.GetSmallFont();
            foreach (Button button in new[] { _actionButton, _runButton, _copyButton })
            {
                button.Font = Theme.GetSmallFont();
                // Each button is one text line plus Scale(10) tall, and as wide as its caption
                // plus Scale(24).
                button.Height = Theme.GetLineHeight(button.Font) + Theme.Scale(10);
            }
            _actionButton.Width = TextRenderer.MeasureText(_actionButton.Text, _actionButton.Font).Width + Theme.Scale(24);
            _runButton.Width = TextRenderer.MeasureText(_runButton.Text, _runButton.Font).Width + Theme.Scale(24);
            _copyButton.Width = TextRenderer.MeasureText(_copyButton.Text, _copyButton.Font).Width + Theme.Scale(24);
            _titleLabel.Height = Theme.GetLineHeight(_titleLabel.Font) + Theme.Scale(6);
            // The button row is one button height plus Scale(5) to hold its top and bottom
            // padding.
            _buttonPanel.Height = _actionButton.Height + Theme.Scale(5);

            if (_editor != null)
            {
                // Editor text is half a point smaller than the theme font; the line-height
                // estimate below assumes the same size.
                _editor.Options.FontSize = Theme.GetFontSize() - 0.5f;
            }
            // Find with false searches only the host's direct children, where the fallback viewer
            // was added.
            foreach (Control control in _editorHost.Controls.Find(StringTable.FallbackViewerName(), false))
            {
                control.Font = Theme.GetCodeFont();
            }

            // The editor's line height is estimated as 1.9 times font size times scale, rounded
            // up: at size 9 and scale 1 that is ceil(8.5 x 1.9) = 17.
            int lineHeight = _editor != null
                ? (int)Math.Ceiling((Theme.GetFontSize() - 0.5f) * 1.9f * Theme.GetScale())
                : Theme.GetLineHeight(Theme.GetCodeFont());
            // Height stacks the title, the visible lines, Scale(14) of slack and the button row: 3
            // lines of 17 with a 20 title and 29 row give 20 + 51 + 14 + 29 = 114 when Scale
            // leaves 14 unchanged.
            Height = _titleLabel.Height + _visibleLines * lineHeight + Theme.Scale(14) + _buttonPanel.Height;
        }

        public string GetTitle()
        {
            return _titleLabel.Text;
        }

        public void SetTitle(string title)
        {
            // A null title falls back to the default title.
            _titleLabel.Text = title ?? StringTable.DefaultPanelTitle();
        }

        public void ApplyColors()
        {
            Color background, foreground, accent;
            ThemeColors.LoadBaseColors(out background, out foreground, out accent);
            _titleLabel.BackColor = ThemeColors.Blend(background, foreground, 0.08);
            _titleLabel.ForeColor = ThemeColors.FindContrastingBlend(_titleLabel.BackColor, foreground);
            _buttonPanel.BackColor = background;
            _editorHost.BackColor = background;
            foreach (Button button in new[] { _actionButton, _runButton, _copyButton })
            {
                button.BackColor = ThemeColors.Blend(background, foreground, 0.08);
                // Disabled buttons get a dimmer 55% blend, which is why RefreshState calls
                // ApplyColors after changing Enabled.
                button.ForeColor = button.Enabled ? foreground : ThemeColors.Blend(background, foreground, 0.55);
                button.FlatAppearance.BorderColor = ThemeColors.Blend(background, foreground, 0.35);
            }
            BackColor = background;
        }

        public IEditor GetEditor()
        {
            return _editor;
        }

        /// <summary>
        /// Without an editor the text given at construction is returned; otherwise the editor's
        /// current text.
        /// </summary>
        public string GetText()
        {
            if (_editor == null)
            {
                return _sqlText;
            }
            return _editor.Text;
        }

        public Panel GetButtonPanel()
        {
            return _buttonPanel;
        }

        internal Button GetActionButton()
        {
            // Visible reports actual on-screen visibility, so this returns null before Configure
            // and also while the panel itself is hidden.
            if (!_actionButton.Visible)
            {
                return null;
            }
            return _actionButton;
        }

        internal Button GetRunButton()
        {
            if (!_runButton.Visible)
            {
                return null;
            }
            return _runButton;
        }

        internal Button GetCopyButton()
        {
            return _copyButton;
        }

        public string GetPendingText()
        {
            return _pendingText;
        }

        private void SetPendingText(string text)
        {
            _pendingText = text;
        }

        // pendingReason returns why the action is unavailable (null when it is available);
        // tryAction performs it and returns true once it has been done, after which it stays done.
        public void Configure(Func<string> pendingReason, Func<bool> tryAction, Action runAction)
        {
            _pendingReason = pendingReason;
            _tryAction = tryAction;
            _runAction = runAction;
            // ShowAlways lets the tips appear even when the form is not the active window.
            _toolTip = new ToolTip { ShowAlways = true };
            _actionButton.Visible = _runButton.Visible = true;
            // Entering the panel or its button row re-runs RefreshState, so availability is
            // rechecked whenever the pointer nears the action button.
            MouseEnter += Panel_MouseEnter;
            _buttonPanel.MouseEnter += ButtonPanel_MouseEnter;
            ApplyColors();
            RefreshState();
        }

        public void RefreshState()
        {
            if (_tryAction == null)
            {
                return;
            }
            // Once done, the fixed already-done reason keeps the button disabled; otherwise the
            // callback's reason decides, and a missing callback yields null, which enables it.
            SetPendingText(_actionDone ? StringTable.AlreadyDoneReason() : _pendingReason == null ? null : _pendingReason());
            _actionButton.Enabled = GetPendingText() == null;
            _actionButton.Text = _actionDone ? StringTable.ActionDoneText() : StringTable.ActionButtonText();
            string tip = GetPendingText() ?? StringTable.ActionButtonTip();
            // The tip is also attached to the button panel because a disabled button receives no
            // mouse events and would show no tooltip of its own.
            _toolTip.SetToolTip(_buttonPanel, tip);
            _toolTip.SetToolTip(_actionButton, tip);
            ApplyColors();
        }

        private void ActionButton_Click(object sender, EventArgs e)
        {
            // The guard repeats RefreshState's conditions in case the state changed since the last
            // refresh.
            if (_actionDone || GetPendingText() != null || _tryAction == null)
            {
                return;
            }
            // Only a true result marks the action done; on false the state is refreshed anyway so
            // a new pending reason can show.
            if (_tryAction())
            {
                _actionDone = true;
            }
            RefreshState();
        }

        private void RunButton_Click(object sender, EventArgs e)
        {
            if (_runAction != null)
            {
                _runAction();
            }
        }

        private void CopyButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from the clipboard call is swallowed, so a failed copy leaves the
                // panel unchanged.
                Clipboard.SetText(GetText());
            }
            catch (Exception)
            {
            }
        }

        public void SetWidth(int width)
        {
            // Width is what remains after the left margin, but at least 60.
            Width = Math.Max(60, width - Margin.Left);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_editor != null)
                {
                    try
                    {
                        // The editor is disposed only if it implements IDisposable, and any
                        // exception there is swallowed so the rest of disposal still runs.
                        IDisposable disposable = _editor as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // The tooltip exists only after Configure, hence the null check.
                if (_toolTip != null)
                {
                    _toolTip.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _titleLabel = new Label();
            _editorHost = new Panel();
            _buttonPanel = new Panel();
            _copyButton = new Button();
            _runButton = new Button();
            _actionButton = new Button();
            _buttonPanel.SuspendLayout();
            SuspendLayout();

            _titleLabel.Dock = DockStyle.Top;
            _titleLabel.Font = new Font(StringTable.Text136(), 8.5f);
            _titleLabel.Location = new Point(0, 0);
            _titleLabel.Name = StringTable.TitleLabelName();
            _titleLabel.Padding = new Padding(8, 0, 0, 0);
            _titleLabel.Size = new Size(300, 20);
            _titleLabel.TabIndex = 0;
            _titleLabel.Text = StringTable.DefaultPanelTitle();
            _titleLabel.TextAlign = ContentAlignment.MiddleLeft;

            _editorHost.Dock = DockStyle.Fill;
            _editorHost.Location = new Point(0, 20);
            _editorHost.Name = StringTable.EditorHostName();
            _editorHost.Size = new Size(300, 60);
            _editorHost.TabIndex = 1;

            _buttonPanel.Controls.Add(_copyButton);
            _buttonPanel.Controls.Add(_runButton);
            _buttonPanel.Controls.Add(_actionButton);
            _buttonPanel.Dock = DockStyle.Bottom;
            _buttonPanel.Location = new Point(0, 80);
            _buttonPanel.Name = StringTable.ButtonPanelName();
            _buttonPanel.Padding = new Padding(0, 3, 0, 1);
            _buttonPanel.Size = new Size(300, 28);
            _buttonPanel.TabIndex = 2;

            _copyButton.AccessibleName = StringTable.CopyButtonAccessibleName();
            _copyButton.Dock = DockStyle.Left;
            _copyButton.FlatStyle = FlatStyle.Flat;
            _copyButton.Location = new Point(216, 3);
            _copyButton.Name = StringTable.CopyButtonName();
            _copyButton.Size = new Size(60, 24);
            _copyButton.TabIndex = 2;
            _copyButton.Text = StringTable.StringEntry592();
            _copyButton.Click += CopyButton_Click;

            _runButton.AccessibleName = StringTable.RunButtonAccessibleName();
            _runButton.Dock = DockStyle.Left;
            _runButton.FlatStyle = FlatStyle.Flat;
            _runButton.Location = new Point(104, 3);
            _runButton.Name = StringTable.RunButtonName();
            _runButton.Size = new Size(112, 24);
            _runButton.TabIndex = 1;
            _runButton.Text = StringTable.RunButtonText();
            _runButton.Click += RunButton_Click;

            _actionButton.AccessibleName = StringTable.ActionButtonAccessibleName();
            _actionButton.Dock = DockStyle.Left;
            _actionButton.FlatStyle = FlatStyle.Flat;
            _actionButton.Location = new Point(0, 3);
            _actionButton.Name = StringTable.ActionButtonName();
            _actionButton.Size = new Size(104, 24);
            _actionButton.TabIndex = 0;
            _actionButton.Text = StringTable.ActionButtonText();
            _actionButton.Click += ActionButton_Click;

            AccessibleName = StringTable.EditorPanelAccessibleName();
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(_editorHost);
            Controls.Add(_buttonPanel);
            Controls.Add(_titleLabel);
            Name = StringTable.EditorPanelName();
            Size = new Size(300, 108);
            _buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void Panel_MouseEnter(object sender, EventArgs e)
        {
            RefreshState();
        }

        private void ButtonPanel_MouseEnter(object sender, EventArgs e)
        {
            RefreshState();
        }
    }
}
