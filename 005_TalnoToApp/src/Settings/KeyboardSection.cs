using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;
using TalnoTo.App.Shell;
using TalnoTo.CustomControls;

namespace TalnoTo.App.Settings
{
    /// <summary>
    /// The "Keyboard" section of the settings window: lists every command that
    /// can carry a shortcut, shows its current key and -- for user shortcuts --
    /// lets it be reassigned or reset.
    /// </summary>
    public partial class KeyboardSection : XtraUserControl
    {
        private List<KeyboardRow> _rows = new List<KeyboardRow>();
        private KeyBindingStore _store;
        private Func<IList<KeyboardRow>> _provideRows;
        private Func<IList<KeyBindingCommand>> _provideCommands;

        private readonly List<Keys> _recorded = new List<Keys>();
        private bool _suppressRecordedKeyChange;

        /// <summary>Creates the section.</summary>
        public KeyboardSection()
        {
            InitializeComponent();

            _txtFilter.TextWaitEnded += OnFilterTextWaitEnded;
            _txtFilter.TextSecured += OnFilterSecured;
            Disposed += OnDisposed;
        }

        /// <summary>
        /// Binds the section to the store it edits, the rows it shows and the
        /// commands used to spot conflicts. Safe to call again: the previous
        /// binding is dropped first.
        /// </summary>
        public void Bind(KeyBindingStore store, Func<IList<KeyboardRow>> rows, Func<IList<KeyBindingCommand>> commands)
        {
            if (_store != null) _store.Changed -= OnStoreChanged;

            _store = store;
            _provideRows = rows;
            _provideCommands = commands;

            if (_store != null) _store.Changed += OnStoreChanged;

            ReloadRows();
        }

        /// <summary>The introduction shown at the top of the section.</summary>
        public string Intro
        {
            get { return _lblIntro.Text; }
            set { _lblIntro.Text = value; }
        }

        /// <summary>The rows the grid shows, in display order.</summary>
        internal IList<KeyboardRow> GetGridRows()
        {
            return _grid.DataSource as IList<KeyboardRow> ?? new List<KeyboardRow>();
        }

        /// <summary>The message line: a conflict or the result of the last change.</summary>
        internal string GetStatusText()
        {
            return _lblMessage.Text;
        }

        /// <summary>The current filter text.</summary>
        internal string GetSearchText()
        {
            return _txtFilter.Text;
        }

        /// <summary>Sets the filter text and reapplies the filter.</summary>
        internal void SetSearchText(string value)
        {
            _txtFilter.Text = value;
            Recompute();
        }

        /// <summary>The key combination recorded for the selected shortcut.</summary>
        internal string GetKeyText()
        {
            return _txtRecordedKey.Text;
        }

        /// <summary>Sets the key combination recorded for the selected shortcut.</summary>
        internal void SetKeyText(string value)
        {
            _txtRecordedKey.Text = value;
        }

        /// <summary>Whether the assign button is enabled.</summary>
        internal bool IsSetEnabled()
        {
            return _btnAssign.Enabled;
        }

        /// <summary>Whether the reset button is enabled.</summary>
        internal bool IsResetEnabled()
        {
            return _btnReset.Enabled;
        }

        /// <summary>Whether the clear button is enabled.</summary>
        internal bool IsClearEnabled()
        {
            return _btnClear.Enabled;
        }

        /// <summary>Whether the reset-all button is enabled.</summary>
        internal bool IsResetAllEnabled()
        {
            return _btnResetAll.Enabled;
        }

        /// <summary>
        /// Focuses the shown row with the given id. Returns false when no shown
        /// row carries it.
        /// </summary>
        internal bool FocusRowById(string fullId)
        {
            for (int i = 0; i < GetGridRows().Count; i++)
            {
                if (string.Equals(GetGridRows()[i].FullId, fullId, StringComparison.OrdinalIgnoreCase))
                {
                    _view.FocusedRowHandle = i;
                    RefreshSelection();
                    return true;
                }
            }

            return false;
        }

        /// <summary>Acts as if the "Assign" button was clicked.</summary>
        internal void TriggerApply()
        {
            OnAssignClick(this, EventArgs.Empty);
        }

        /// <summary>Acts as if the "Clear" button was clicked.</summary>
        internal void TriggerClear()
        {
            OnClearClick(this, EventArgs.Empty);
        }

        /// <summary>Acts as if the "Reset" button was clicked.</summary>
        internal void TriggerReset()
        {
            OnResetClick(this, EventArgs.Empty);
        }

        /// <summary>Acts as if the "Reset all to default" button was clicked.</summary>
        internal void TriggerResetAll()
        {
            OnResetAllClick(this, EventArgs.Empty);
        }

        /// <summary>Passes a key press to the recording text box.</summary>
        internal void SendKeyDown(Keys keyData)
        {
            KeyEventArgs e = new KeyEventArgs(keyData);
            OnRecordedKeyDown(_txtRecordedKey, e);
        }

        /// <summary>Records a key press as the recording text box would.</summary>
        internal bool ProcessKey(Keys keyData)
        {
            return RecordKey(keyData);
        }

        /// <summary>
        /// Whether a row is a user shortcut whose key differs from its default.
        /// </summary>
        private bool IsOverridden(KeyboardRow row)
        {
            return !row.Fixed && _store.IsOverridden(row.FullId);
        }

        /// <summary>
        /// Re-reads the rows from the command catalogue and recomputes everything.
        /// Call this once the shortcut-enabled command list is complete.
        /// </summary>
        public void ReloadRows()
        {
            if (_provideRows == null) return;
            _rows = _provideRows().ToList();
            ApplyConflicts();
            Recompute();
        }

        /// <summary>
        /// Flags the rows that share a key with another shortcut.
        /// </summary>
        private void ApplyConflicts()
        {
            if (_store == null || _provideCommands == null) return;

            foreach (KeyBindingConflict conflict in _store.FindConflicts(_provideCommands()))
            {
                foreach (KeyboardRow row in _rows.Where(r => !r.Fixed &&
                    (string.Equals(r.FullId, conflict.FirstId, StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(r.FullId, conflict.SecondId, StringComparison.OrdinalIgnoreCase))))
                {
                    row.State = StringTable.StringEntry510();
                }
            }
        }

        /// <summary>
        /// Reapplies the filter and redraws the grid.
        /// </summary>
        private void Recompute()
        {
            string selectedId = SelectedRow == null ? null : SelectedRow.FullId;
            string needle = (_txtFilter.Text ?? string.Empty).Trim();

            List<KeyboardRow> shown = needle.Length == 0
                ? _rows
                : _rows.Where(r =>
                    Contains(r.Command, needle) ||
                    Contains(r.Where, needle) ||
                    Contains(r.DefaultKey, needle) ||
                    Contains(r.CurrentKey, needle) ||
                    Contains(r.State, needle)).ToList();

            _grid.DataSource = shown;

            // Keep the selection where it was while the filter moves it.
            if (selectedId != null)
            {
                int index = shown.FindIndex(r => string.Equals(r.FullId, selectedId, StringComparison.OrdinalIgnoreCase));
                if (index >= 0) _view.FocusedRowHandle = index;
            }

            RefreshSelection();
        }

        /// <summary>True when s is not null and contains needle, ignoring case.</summary>
        private static bool Contains(string s, string needle)
        {
            return s != null && s.IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>The row under the grid's focus, or <c>null</c>.</summary>
        private KeyboardRow SelectedRow
        {
            get { return _view.GetFocusedRow() as KeyboardRow; }
        }

        /// <summary>
        /// Drops any half-recorded sequence, shows the selected row's current key
        /// and refreshes the buttons.
        /// </summary>
        private void RefreshSelection()
        {
            KeyboardRow row = SelectedRow;
            _recorded.Clear();

            SetRecordedKeys(row == null || row.Fixed ? string.Empty : row.CurrentKey);
            RefreshButtons();
        }

        /// <summary>
        /// Sets the recorded-key text box without treating it as an edit.
        /// </summary>
        private void SetRecordedKeys(string text)
        {
            _suppressRecordedKeyChange = true;
            try
            {
                _txtRecordedKey.Text = text ?? string.Empty;
            }
            finally
            {
                _suppressRecordedKeyChange = false;
            }
        }

        /// <summary>
        /// Refreshes the enabled state of the recorded-key text box and the
        /// buttons for the selected row.
        /// </summary>
        private void RefreshButtons()
        {
            KeyboardRow row = SelectedRow;
            bool usable = row != null && !row.Fixed && _store != null;

            _txtRecordedKey.Enabled = usable;
            _btnAssign.Enabled = usable && !string.Equals(
                (_txtRecordedKey.Text ?? string.Empty).Trim(), row.CurrentKey ?? string.Empty, StringComparison.OrdinalIgnoreCase);
            _btnClear.Enabled = usable && !string.IsNullOrEmpty(row.CurrentKey);
            _btnReset.Enabled = usable && _store.IsOverridden(row.FullId);
            _btnResetAll.Enabled = _store != null && _rows.Any(IsOverridden);
        }

        /// <summary>
        /// Shows a message on the section. <paramref name="error"/> paints it in
        /// the "conflict" colour.
        /// </summary>
        private void ShowMessage(string text, bool error)
        {
            _lblMessage.Appearance.ForeColor = error ? System.Drawing.Color.FromArgb(0xCC, 0x33, 0x33) : System.Drawing.Color.Empty;
            _lblMessage.Appearance.Options.UseForeColor = error;
            _lblMessage.Text = text ?? string.Empty;
        }

        /// <summary>
        /// Handles the grid selection moving to another row.
        /// </summary>
        private void OnFocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            ShowMessage(string.Empty, false);
            RefreshSelection();
        }

        /// <summary>
        /// Handles the filter box's <see cref="WaitTextBox.TextWaitEnded"/>.
        /// </summary>
        private void OnFilterTextWaitEnded(string text, int keyCount)
        {
            Recompute();
        }

        /// <summary>
        /// Handles the filter box's <see cref="WaitTextBox.TextSecured"/>.
        /// </summary>
        private void OnFilterSecured(string keyChar)
        {
            Recompute();
        }

        /// <summary>
        /// Handles the store changing from anywhere.
        /// </summary>
        private void OnStoreChanged(object sender, EventArgs e)
        {
            if (IsDisposed) return;
            if (InvokeRequired) { BeginInvoke(new Action(ReloadRows)); return; }
            ReloadRows();
        }

        /// <summary>
        /// Handles the recorded-key text changing other than through recording.
        /// </summary>
        private void OnRecordedKeyChanged(object sender, EventArgs e)
        {
            if (_suppressRecordedKeyChange) return;

            _recorded.Clear();

            RefreshButtons();
        }

        /// <summary>
        /// Handles keys down inside the recording text box: collect them into the
        /// recorded sequence.
        /// </summary>
        private void OnRecordedKeyDown(object sender, KeyEventArgs e)
        {
            if (!RecordKey(e.KeyData)) return;

            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Ensures keys such as Escape, Return and Delete are collected for
        /// recording instead of being taken by another control while the key
        /// text box owns the focus.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (_txtRecordedKey.Enabled && _txtRecordedKey.ContainsFocus && RecordKey(keyData))
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Records one key press if it belongs to a shortcut. Returns true when
        /// the key is consumed by recording (or ignored as a lone modifier).
        /// </summary>
        private bool RecordKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            bool ctrl = (keyData & Keys.Control) == Keys.Control;
            bool alt = (keyData & Keys.Alt) == Keys.Alt;

            // Plain Tab keeps moving the focus; keep it out of the recording.
            if (key == Keys.Tab && !ctrl && !alt) return false;

            // Alt+F4 is left to Windows to close the dialog.
            if (key == Keys.F4 && alt && !ctrl) return false;

            // Lone modifiers are ignored.
            if (key == Keys.ControlKey || key == Keys.ShiftKey || key == Keys.Menu ||
                key == Keys.LWin    || key == Keys.RWin   || key == Keys.None)
            {
                return true;
            }

            // A recorded sequence holds at most two keys; a further press starts a new one.
            if (_recorded.Count >= 2) _recorded.Clear();

            _recorded.Add(keyData);

            SetRecordedKeys(ShortcutParser.Format(_recorded));
            RefreshButtons();
            return true;
        }

        /// <summary>
        /// Handles the "Assign" button.
        /// </summary>
        private void OnAssignClick(object sender, EventArgs e)
        {
            KeyboardRow row = SelectedRow;
            if (row == null || row.Fixed || _store == null) return;

            Assign(row, (GetKeyText() ?? string.Empty).Trim(), StringTable.StringEntry511());
        }

        /// <summary>
        /// Handles the "Clear" button, clearing the chosen shortcut.
        /// </summary>
        private void OnClearClick(object sender, EventArgs e)
        {
            KeyboardRow row = SelectedRow;
            if (row == null || row.Fixed || _store == null) return;

            Assign(row, string.Empty, StringTable.StringEntry512());
        }

        /// <summary>
        /// Applies a key to the store and refreshes the grid.
        /// </summary>
        /// <param name="row">The view row presented in the UI.</param>
        /// <param name="keys">The chosen key for the shortcut; empty clears it.</param>
        /// <param name="assignedText">The wording used in the message when a key is set.</param>
        private void Assign(KeyboardRow row, string keys, string assignedText)
        {
            string conflict = _store.Set(row.FullId, keys, _provideCommands());

            if (conflict != null)
            {
                ShowMessage(conflict, true);
                return;
            }

            ReloadRows();

            KeyboardRow after = _rows.FirstOrDefault(r => string.Equals(r.FullId, row.FullId, StringComparison.OrdinalIgnoreCase));
            ShowMessage(row.Command + (keys.Length == 0 ? StringTable.StringEntry513() : StringTable.Text26() + assignedText + StringTable.Text26() + (after != null ? after.CurrentKey : keys) + StringTable.Text306()), false);
        }

        /// <summary>
        /// Handles the "Reset" button.
        /// </summary>
        private void OnResetClick(object sender, EventArgs e)
        {
            KeyboardRow row = SelectedRow;
            if (row == null || row.Fixed || _store == null) return;

            _store.Reset(row.FullId);
            ReloadRows();
            ShowMessage(row.Command + StringTable.StringEntry514(), false);
        }

        /// <summary>
        /// Handles the "Reset all to default" button.
        /// </summary>
        private void OnResetAllClick(object sender, EventArgs e)
        {
            if (_store == null) return;

            _store.ResetMany(_rows.Where(r => !r.Fixed).Select(r => r.FullId));
            ReloadRows();
            ShowMessage(StringTable.StringEntry515(), false);
        }

        /// <summary>
        /// Disconnects from the store when the control is disposed.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            if (_store != null) { _store.Changed -= OnStoreChanged; _store = null; }
        }
    }
}
