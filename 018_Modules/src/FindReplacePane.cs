/*
 * A search-and-replace bar that turns clicks, checkbox changes and Enter/Escape keys into events
 * for a host editor, which does the actual searching. The host reads Options, ReplaceText and
 * InSelection when an event arrives and writes results back through StatusText. The shared
 * _ignoring flag lets the Set methods change controls from code without raising OptionsChanged.
 * The Click methods and ToggleInSelection go through the real controls, so they raise the same
 * events a user would.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace TalnoTo.Modules.QueryExecutor
{
    public partial class FindReplacePane : UserControl
    {
        /// <summary>
        /// The bool gives the direction: true for next, false for previous. Its sender is null,
        /// unlike the other events here.
        /// </summary>
        public event EventHandler<bool> FindRequested;
        public event EventHandler FindAllRequested;
        public event EventHandler ReplaceRequested;
        public event EventHandler ReplaceAllRequested;
        public event EventHandler CloseRequested;
        public event EventHandler OptionsChanged;
        public event EventHandler SelectionOptionChanged;

        /// <summary>True while we programmatically set flags, so we don't fire events.</summary>
        private bool _ignoring;

        public FindReplacePane()
        {
            InitializeComponent();

            findEdit.EditValueChanged += (s, e) => RaiseOptionsChanged();
            matchCaseCheck.CheckedChanged += (s, e) => RaiseOptionsChanged();
            wholeWordCheck.CheckedChanged += (s, e) => RaiseOptionsChanged();
            regexCheck.CheckedChanged += (s, e) => RaiseOptionsChanged();
            // SelectionOptionChanged is raised without checking _ignoring, so SetInSelection still
            // raises it while OptionsChanged stays quiet.
            inSelectionCheck.CheckedChanged += (s, e) =>
            {
                SelectionOptionChanged?.Invoke(this, EventArgs.Empty);
                RaiseOptionsChanged();
            };

            nextButton.Click += (s, e) => FindRequested?.Invoke(null, true);
            prevButton.Click += (s, e) => FindRequested?.Invoke(null, false);
            findAllButton.Click += (s, e) => FindAllRequested?.Invoke(this, EventArgs.Empty);
            replaceButton.Click += (s, e) => ReplaceRequested?.Invoke(this, EventArgs.Empty);
            replaceAllButton.Click += (s, e) => ReplaceAllRequested?.Invoke(this, EventArgs.Empty);
            closeButton.Click += (s, e) => CloseRequested?.Invoke(this, EventArgs.Empty);

            findEdit.KeyDown += OnEditKeyDown;
            replaceEdit.KeyDown += OnEditKeyDown;
        }

        private void RaiseOptionsChanged()
        {
            if (_ignoring) return;
            OptionsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnEditKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Handled and SuppressKeyPress keep Escape from going on to the text box as a
                // KeyPress.
                e.Handled = e.SuppressKeyPress = true;
                CloseRequested?.Invoke(this, EventArgs.Empty);
            }
            else if (e.KeyCode == Keys.Return)
            {
                e.Handled = e.SuppressKeyPress = true;
                // Enter in the replace box replaces once. In the find box it searches forward, or
                // backward with Shift held, because !e.Shift is passed as the direction.
                if (sender == replaceEdit)
                    ReplaceRequested?.Invoke(this, EventArgs.Empty);
                else
                    FindRequested?.Invoke(null, !e.Shift);
            }
        }

        /// <summary>
        /// Built fresh from the controls on each read; the in-selection flag is not part of it and
        /// is read through InSelection.
        /// </summary>
        public FindOptions Options => new FindOptions
        {
            Text = findEdit.Text,
            MatchCase = matchCaseCheck.Checked,
            WholeWord = wholeWordCheck.Checked,
            UseRegex = regexCheck.Checked
        };

        public string ReplaceText
        {
            // Null is turned into an empty string so callers can use the result directly.
            get => replaceEdit.Text ?? string.Empty;
            set => replaceEdit.Text = value;
        }

        public bool InSelection => inSelectionCheck.Checked;

        public string StatusText
        {
            get => statusLabel.Text;
            set => statusLabel.Text = value ?? string.Empty;
        }

        public void SetFindText(string text)
        {
            // The text change raises no OptionsChanged, so a host can fill the box from code
            // without its own OptionsChanged handler running; the finally clause clears the flag
            // even if setting the text throws.
            _ignoring = true;
            try { findEdit.Text = text ?? string.Empty; }
            finally { _ignoring = false; }
        }

        public void SetInSelection(bool on)
        {
            _ignoring = true;
            try { inSelectionCheck.Checked = on; }
            finally { _ignoring = false; }
        }

        public bool ReplaceEnabled
        {
            get => replaceButton.Enabled;
            // The getter reads only replaceButton, so it agrees with the other two controls only
            // while they are set through this setter.
            set { replaceButton.Enabled = replaceAllButton.Enabled = replaceEdit.Enabled = value; }
        }

        /// <summary>Focus the find box with its text selected.</summary>
        public void FocusFind()
        {
            findEdit.Focus();
            findEdit.SelectAll();
        }

        /// <summary>Type into the find box.</summary>
        public void TypeFind(string text) => findEdit.Text = text;

        /// <summary>Set the three option checkboxes at once.</summary>
        public void SetOptions(bool matchCase, bool wholeWord, bool regex)
        {
            _ignoring = true;
            // Each checkbox change is silenced, then a single OptionsChanged follows, so setting
            // all three raises one event rather than up to three.
            try { matchCaseCheck.Checked = matchCase; wholeWordCheck.Checked = wholeWord; regexCheck.Checked = regex; }
            finally { _ignoring = false; }
            RaiseOptionsChanged();
        }

        /// <summary>
        /// PerformClick runs the same Click handlers as a user click, so the matching Requested
        /// event is raised.
        /// </summary>
        public void ClickNext() => nextButton.PerformClick();
        public void ClickPrevious() => prevButton.PerformClick();
        public void ClickFindAll() => findAllButton.PerformClick();
        public void ClickReplace() => replaceButton.PerformClick();
        public void ClickReplaceAll() => replaceAllButton.PerformClick();
        public void ClickClose() => closeButton.PerformClick();
        /// <summary>
        /// There is no _ignoring guard here, so both SelectionOptionChanged and OptionsChanged are
        /// raised.
        /// </summary>
        public void ToggleInSelection() => inSelectionCheck.Checked = !inSelectionCheck.Checked;

        /// <summary>True when the find box has keyboard focus.</summary>
        public bool FindFocused => findEdit.ContainsFocus;

        /// <summary>True when the replace box has keyboard focus.</summary>
        public bool ReplaceFocused => replaceEdit.ContainsFocus;

        /// <summary>Focus the replace box.</summary>
        public void FocusReplace() => replaceEdit.Focus();
    }
}
