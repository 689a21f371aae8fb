using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Completion;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Snippets;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// The QUERY window: the SQL editor on top, the results below it (one grid tab per result
    /// set, the message report and the estimated plan), a splitter between them, and the connection line.
    /// <see cref="QueryDocument"/> wraps it for the shell; the module's commands act on it.
    /// </summary>
    public partial class QueryView : UserControl
    {
        private readonly IHostServices services;
        private readonly QueryDocument owner;
        private readonly IEditor editor;
        private readonly Label connectionLabel;
        private readonly Panel editorHost;
        private readonly SplitterBar splitter;
        private readonly Panel resultsPanel;
        private readonly ResultsTabStrip resultTabs;
        private readonly Panel resultHost;
        private readonly ListView messages;
        private readonly ResultTab messagesTab;
        private readonly List<Action> pending = new List<Action>();

        private string filePath;
        private string fileBaseline = string.Empty;
        private int resultsHeight = QuerySettings.DefaultResultsHeight;
        private string statusText = string.Empty;

        public QueryView(IHostServices services, QueryDocument owner)
        {
            this.services = services;
            this.owner = owner;
            Dock = DockStyle.Fill;

            connectionLabel = new Label { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(6, 0, 0, 0), AutoEllipsis = true };

            editor = services.Editors.CreateEditor(DialectId);
            editor.Control.Dock = DockStyle.Fill;
            try { EditorSettings.Apply(services.Settings, editor.Options); } catch (Exception) { }
            editorHost = new Panel { Dock = DockStyle.Fill };
            editorHost.Controls.Add(editor.Control);

            resultTabs = new ResultsTabStrip { Dock = DockStyle.Top };
            resultHost = new Panel { Dock = DockStyle.Fill };
            messages = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable, HideSelection = false };
            messages.Columns.Add("Time", 90);
            messages.Columns.Add("Message", 900);
            messages.DoubleClick += (s, e) => GoToMessageLine();
            messagesTab = resultTabs.Add(new ResultTab { Key = MessagesKey, Text = "Messages", Locked = true, Tag = messages });
            resultTabs.SelectedTabChanged += (s, e) => ShowSelectedResult();
            resultTabs.CloseRequested += (s, tab) => CloseResultTab(tab);
            resultTabs.ContextMenuStrip = ExportMenu();

            resultsPanel = new Panel { Dock = DockStyle.Bottom, Height = ReadResultsHeight() };
            resultsPanel.Controls.Add(resultHost);
            resultsPanel.Controls.Add(resultTabs);

            splitter = new SplitterBar { Dock = DockStyle.Bottom };
            splitter.Dragged += (s, e) => { resultsPanel.Height = Math.Max(40, Math.Min(Height - 80, resultsPanel.Height - e.Delta)); resultsHeight = resultsPanel.Height; };
            splitter.ToggleRequested += (s, e) => ToggleResults();

            Controls.Add(editorHost);
            Controls.Add(splitter);
            Controls.Add(resultsPanel);
            Controls.Add(connectionLabel);

            resultTabs.SelectedTab = messagesTab;

            editor.TextChanged += (s, e) => OnTextChanged();
            editor.TextChanged += (s, e) => OnTypedForCompletion(e);
            editor.TextChanged += (s, e) => OnSnippetTextChanged(e);
            editor.SelectionChanged += (s, e) => { UpdateStatus(); RaiseAssistantContext(); };
            try { services.Settings.Changed += OnSettingChanged; } catch (Exception) { }
            HookKeys();

            ShowConnection();
            UpdateStatus();
        }

        private const string MessagesKey = "messages";
        private const string PlanKey = "plan";

        /// <summary>The editor of the window.</summary>
        public IEditor Editor
        {
            get { return editor; }
        }

        /// <summary>The status line text (cursor, rows, elapsed).</summary>
        public string StatusTextValue
        {
            get { return statusText; }
        }

        /// <summary>Status line, run state or connection changed.</summary>
        public event EventHandler StatusChanged;

        /// <summary>The editor text changed.</summary>
        public event EventHandler ContentChanged;

        /// <summary>True when text is selected in the editor.</summary>
        public bool HasSelection
        {
            get { return editor.Selection.End > editor.Selection.Start; }
        }

        private ConnectionRef Connection
        {
            get { return owner.Connection; }
        }

        private string DialectId
        {
            get
            {
                ConnectionRef connection = owner.Connection;
                if (connection == null) return string.Empty;
                try { return services.Analysis.DialectIdOf(connection.Type) ?? string.Empty; }
                catch (Exception) { return string.Empty; }
            }
        }

        /// <summary>Runs the action once the window is shown (at once when it already is).</summary>
        public void Post(Action action)
        {
            lock (pending)
            {
                if (IsDisposed) return;
                if (!IsHandleCreated)
                {
                    pending.Add(action);
                    return;
                }
            }
            BeginInvoke(action);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Action[] actions;
            lock (pending)
            {
                actions = pending.ToArray();
                pending.Clear();
            }
            if (actions.Length > 0)
                BeginInvoke(new Action(() => { foreach (var action in actions) action(); }));
        }

        /// <summary>Shows the document's connection in the connection line and lexes its dialect.</summary>
        public void ShowConnection()
        {
            ConnectionRef connection = Connection;
            if (connection == null)
            {
                connectionLabel.Text = "No connection";
                connectionLabel.BackColor = ThemeColors.GetControlColor();
            }
            else
            {
                connectionLabel.Text = connection.ProjectName + " > " + connection.ConnectionName
                    + (string.IsNullOrEmpty(connection.DatabaseName) ? string.Empty : "  (" + connection.DatabaseName + ")")
                    + "  [" + connection.Environment + "]";
                Color color = ThemeColors.GetControlColor();
                if (!string.IsNullOrEmpty(connection.ColorHtml))
                {
                    try { color = ColorTranslator.FromHtml(connection.ColorHtml); } catch (Exception) { }
                }
                connectionLabel.BackColor = color;
                connectionLabel.ForeColor = color.GetBrightness() < 0.5f ? Color.White : Color.Black;
            }
            try { editor.DialectId = DialectId; } catch (Exception) { }
            // The catalog the completion and the hover read is loaded as the window opens on its connection.
            if (connection != null && !services.Metadata.IsLoaded(connection))
                services.Metadata.EnsureLoadedAsync(connection, new MetadataScope { Kind = MetadataScopeKind.Full });
            session?.Close();
            RaiseStatus();
        }

        private void OnTextChanged()
        {
            ClearErrorMarks();
            UpdateStatus();
            ContentChanged?.Invoke(this, EventArgs.Empty);
            RaiseAssistantContext();
        }

        private void OnSettingChanged(object sender, string key)
        {
            if (key != null && EditorSettings.IsEditorKey(key))
            {
                try { EditorSettings.Apply(services.Settings, editor.Options); } catch (Exception) { }
            }
            if (key == HoverSettings.HoverInfo || key == HoverSettings.HoverDelayMs) ApplyHoverSettings();
        }

        private void UpdateStatus()
        {
            string rows = lastOutcome == null ? null : RowsText(lastOutcome);
            statusText = QueryStatus.Format(editor.CaretLine, editor.CaretColumn, rows, selectionSummary, running ? runClock.Elapsed : lastOutcome?.Elapsed);
            RaiseStatus();
        }

        private void RaiseStatus()
        {
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        // ---- results area -------------------------------------------------

        private int ReadResultsHeight()
        {
            try
            {
                int saved = services.Settings.Get<int>(App.Strings.StringTable.GetString1042());
                if (saved > 0) resultsHeight = saved;
            }
            catch (Exception) { }
            return resultsHeight;
        }

        /// <summary>Shows or hides the results area (Ctrl+W).</summary>
        public void ToggleResults()
        {
            resultsPanel.Visible = !resultsPanel.Visible;
            splitter.ResultsVisible = resultsPanel.Visible;
        }

        /// <summary>Fits the results area into the window again (after a restore or a resize).</summary>
        public void Refit()
        {
            int max = Math.Max(40, Height - 80);
            if (Height > 0 && resultsPanel.Height > max) resultsPanel.Height = max;
            else if (resultsPanel.Height != resultsHeight && resultsHeight <= max) resultsPanel.Height = resultsHeight;
        }

        private void ShowResultsArea()
        {
            if (!resultsPanel.Visible) ToggleResults();
        }

        private void ShowSelectedResult()
        {
            ResultTab tab = resultTabs.SelectedTab;
            resultHost.SuspendLayout();
            resultHost.Controls.Clear();
            if (tab != null && tab.Tag is Control control)
            {
                control.Dock = DockStyle.Fill;
                resultHost.Controls.Add(control);
            }
            resultHost.ResumeLayout();
            selectionSummary = null;
            UpdateStatus();
        }

        private void CloseResultTab(ResultTab tab)
        {
            resultTabs.Remove(tab);
            (tab.Tag as Control)?.Dispose();
        }

        /// <summary>The result grids shown, in tab order.</summary>
        public IReadOnlyList<ResultGrid> ResultGrids
        {
            get
            {
                var grids = new List<ResultGrid>();
                foreach (var tab in resultTabs.Tabs)
                    if (tab.Tag is ResultGrid grid) grids.Add(grid);
                return grids;
            }
        }

        /// <summary>The lines of the message report, oldest first.</summary>
        public IReadOnlyList<string> MessageLines
        {
            get
            {
                var lines = new List<string>();
                foreach (ListViewItem item in messages.Items)
                    lines.Add(item.SubItems[1].Text);
                return lines;
            }
        }

        private void AddMessage(RunMessage message)
        {
            var item = new ListViewItem(message.Time.ToString("HH:mm:ss.fff"));
            item.SubItems.Add(message.Text ?? string.Empty);
            item.Tag = message;
            switch (message.Kind)
            {
                case RunMessageKind.Error: item.ForeColor = Color.Firebrick; break;
                case RunMessageKind.Warning: item.ForeColor = Color.DarkOrange; break;
                case RunMessageKind.Success: item.ForeColor = Color.ForestGreen; break;
                case RunMessageKind.Print: item.ForeColor = ThemeColors.GetMutedTextColor(); break;
            }
            messages.Items.Add(item);
            item.EnsureVisible();
        }

        private void GoToMessageLine()
        {
            if (messages.SelectedItems.Count == 0) return;
            var message = messages.SelectedItems[0].Tag as RunMessage;
            if (message == null || message.Line < 0) return;
            editor.GoToLine(message.Line);
            editor.Focus();
        }

        // ---- files --------------------------------------------------------

        /// <summary>The file the window shows; null when it shows none.</summary>
        public string FilePath
        {
            get { return filePath; }
        }

        /// <summary>The text differs from the file's as opened or last saved.</summary>
        public bool FileIsDirty
        {
            get { return filePath != null && editor.Text != fileBaseline; }
        }

        /// <summary>Opens a script file into the editor; a null path asks for one.</summary>
        public void OpenFile(string path)
        {
            if (path == null)
            {
                using (var dialog = new OpenFileDialog { Filter = "SQL scripts (*.sql)|*.sql|All files (*.*)|*.*" })
                {
                    if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                    path = dialog.FileName;
                }
            }
            string text;
            try
            {
                text = File.ReadAllText(path, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                services.Ui.ShowMessage("The file could not be opened: " + ex.Message, MessageKind.Error);
                return;
            }
            editor.Text = text;
            filePath = path;
            fileBaseline = text;
            owner.FileChanged(path, text);
        }

        /// <summary>Saves the text to its file; asks for a file when there is none or <paramref name="saveAs"/>.</summary>
        public bool SaveFile(bool saveAs)
        {
            string path = filePath;
            if (path == null || saveAs)
            {
                using (var dialog = new SaveFileDialog { Filter = "SQL scripts (*.sql)|*.sql|All files (*.*)|*.*", DefaultExt = "sql", FileName = path == null ? owner.Title : Path.GetFileName(path) })
                {
                    if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return false;
                    path = dialog.FileName;
                }
            }
            string text = editor.Text;
            bool trim = false;
            try { trim = services.Settings.Get<bool>(QuerySettings.TrimTrailingWhitespaceOnSave); } catch (Exception) { }
            if (trim)
            {
                string[] lines = text.Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    bool cr = lines[i].EndsWith("\r", StringComparison.Ordinal);
                    lines[i] = lines[i].TrimEnd(' ', '\t', '\r') + (cr ? "\r" : string.Empty);
                }
                string trimmed = string.Join("\n", lines);
                if (trimmed != text)
                {
                    int caret = editor.CaretPosition;
                    editor.KeepView(() => editor.Replace(0, editor.TextLength, trimmed));
                    editor.CaretPosition = Math.Min(caret, trimmed.Length);
                    text = trimmed;
                }
            }
            try
            {
                File.WriteAllText(path, text, new UTF8Encoding(false));
            }
            catch (Exception ex)
            {
                services.Ui.ShowMessage("The file could not be saved: " + ex.Message, MessageKind.Error);
                return false;
            }
            filePath = path;
            fileBaseline = text;
            editor.MarkSaved();
            owner.FileChanged(path, text);
            return true;
        }

        /// <summary>Asks before the window closes: a run in progress is stopped, unsaved file changes saved or dropped.</summary>
        public bool ConfirmClose()
        {
            if (running)
            {
                if (MessageBox.Show(FindForm(), "A query is running. Stop it and close the window?", owner.Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    return false;
                RequestForceStop();
            }
            if (FileIsDirty)
            {
                DialogResult answer = MessageBox.Show(FindForm(), "Save the changes to " + Path.GetFileName(filePath) + "?", owner.Title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel) return false;
                if (answer == DialogResult.Yes) return SaveFile(false);
            }
            return true;
        }

        // ---- session state --------------------------------------------------

        private const int StateVersion = 1;

        /// <summary>The window kept with the session: text, file, caret and the results height.</summary>
        public byte[] SaveState()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                writer.Write(StateVersion);
                writer.Write(filePath ?? string.Empty);
                writer.Write(editor.Text ?? string.Empty);
                writer.Write(fileBaseline ?? string.Empty);
                writer.Write(editor.CaretPosition);
                writer.Write(resultsHeight);
                writer.Write(resultsPanel.Visible);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>Puts back a state that <see cref="SaveState"/> returned; anything unreadable is left alone.</summary>
        public void RestoreState(byte[] state)
        {
            if (state == null || state.Length == 0) return;
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(state), Encoding.UTF8))
                {
                    if (reader.ReadInt32() != StateVersion) return;
                    string path = reader.ReadString();
                    string text = reader.ReadString();
                    string baseline = reader.ReadString();
                    int caret = reader.ReadInt32();
                    int height = reader.ReadInt32();
                    bool visible = reader.ReadBoolean();
                    editor.Text = text;
                    filePath = path.Length == 0 ? null : path;
                    fileBaseline = baseline;
                    editor.CaretPosition = Math.Max(0, Math.Min(caret, text.Length));
                    if (height > 0) { resultsHeight = height; resultsPanel.Height = height; }
                    if (resultsPanel.Visible != visible) ToggleResults();
                    if (filePath != null) owner.FileChanged(filePath, fileBaseline);
                }
            }
            catch (Exception)
            {
                // A state of an older or damaged form is not restored.
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try { services.Settings.Changed -= OnSettingChanged; } catch (Exception) { }
                if (runner != null && runner.IsRunning) runner.ForceStop();
                session?.Dispose();
                editor.Dispose();
            }
            base.Dispose(disposing);
        }

        // ---- snippet manager hosting ---------------------------------------

        /// <summary>Where the view hosts its own windows; null shows them as dialogs.</summary>
        private Action<Form> hostWindow;

        /// <summary>A snippet manager on the snippet, owned by this window (read-only while a run is in progress).</summary>
        internal SnippetManagerDialog NewSnippetManager(Snippet snippet, bool locked)
        {
            return new SnippetManagerDialog(services, this, Connection, locked, snippet);
        }

        /// <summary>The host of the view's own windows; null when they are shown as dialogs.</summary>
        internal Action<Form> HostWindow()
        {
            return hostWindow;
        }
    }
}
