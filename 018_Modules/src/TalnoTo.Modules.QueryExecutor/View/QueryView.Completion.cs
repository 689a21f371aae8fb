using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Completion;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Autocomplete;
using TalnoTo.Modules.QueryExecutor.KeywordHelp;
using TalnoTo.Modules.QueryExecutor.Snippets;

namespace TalnoTo.Modules.QueryExecutor
{
    public partial class QueryView
    {
        private Form popup;
        private PopupListBox popupList;
        private Action<int> popupChosen;
        private TextBox helpBox;
        private bool keysHooked;

        /// <summary>The items the completion popup shows; empty when it is closed.</summary>
        public IReadOnlyList<string> PopupItems
        {
            get { return popup != null && popup.Visible ? popupList.Items.Cast<object>().Select(o => o.ToString()).ToList() : new List<string>(); }
        }

        public bool AutocompleteAvailable
        {
            get { return !IsLocked; }
        }

        public bool SnippetsAvailable
        {
            get { return !IsLocked; }
        }

        private void HookKeys()
        {
            if (keysHooked) return;
            keysHooked = true;
            editor.KeyPressing += OnEditorKey;
        }

        private void OnEditorKey(object sender, EditorKeyEventArgs e)
        {
            if (popup != null && popup.Visible)
            {
                switch (e.KeyData)
                {
                    case Keys.Down: MovePopup(1); e.Handled = true; return;
                    case Keys.Up: MovePopup(-1); e.Handled = true; return;
                    case Keys.Enter:
                    case Keys.Tab: ChoosePopup(popupList.SelectedIndex); e.Handled = true; return;
                    case Keys.Escape: ClosePopup(); e.Handled = true; return;
                }
            }
            if (OnSnippetKey(e)) return;
            if (e.KeyData == Keys.Tab && !HasSelection && ExpandSnippetAtCaret())
                e.Handled = true;
        }

        // ---- completion ---------------------------------------------------

        /// <summary>Ctrl+Space: completes the word at the caret from the script, the catalog and the keywords.</summary>
        public void TriggerAutocomplete()
        {
            Complete(CompletionTrigger.CtrlSpace);
        }

        /// <summary>Opens the completion on its own as the user types (the opening setting is not manual): after
        /// the debounce delay, for the character typed.</summary>
        private void OnTypedForCompletion(EditorTextChangedEventArgs e)
        {
            if (e == null || e.InsertedLength != 1 || e.DeletedLength != 0 || IsLocked) return;
            string text = editor.Text;
            if (e.Position < 0 || e.Position >= text.Length) return;
            AutocompleteSettings settings = AutocompleteSettings.Load(services.Settings);
            if (settings.Mode == OpeningMode.Manual) return;
            char c = text[e.Position];
            CompletionTrigger trigger;
            if (c == '.') trigger = CompletionTrigger.Dot;
            else if (c == ' ') trigger = CompletionTrigger.Space;
            else if (c == '@') trigger = CompletionTrigger.At;
            else if (c == '#') trigger = CompletionTrigger.Hash;
            else if (char.IsLetterOrDigit(c) || c == '_') trigger = CompletionTrigger.Typing;
            else { ClosePopup(); return; }
            if (typingTimer == null)
            {
                typingTimer = new System.Windows.Forms.Timer();
                typingTimer.Tick += (s, a) => { typingTimer.Stop(); if (!IsLocked && editor.CaretPosition == typedCaret) Complete(typedTrigger); };
            }
            typingTimer.Stop();
            typedTrigger = trigger;
            typedCaret = e.Position + 1;
            typingTimer.Interval = settings.DebounceMs;
            typingTimer.Start();
        }

        private System.Windows.Forms.Timer typingTimer;
        private CompletionTrigger typedTrigger;
        private int typedCaret;

        private void Complete(CompletionTrigger trigger)
        {
            HookKeys();
            ConnectionRef connection = Connection;
            string text = editor.Text;
            int caret = editor.CaretPosition;
            var request = new CompletionRequest
            {
                Text = text,
                Caret = caret,
                Trigger = trigger,
                Dialect = string.IsNullOrEmpty(DialectId) ? new CompletionRequest().Dialect : DialectId,
                Snapshot = connection == null ? null : services.Metadata.GetLoaded(connection),
                Analysis = connection == null ? services.Analysis.Create(DialectId, text) : services.Analysis.Create(connection, text),
                Reanalyze = changed => connection == null ? services.Analysis.Create(DialectId, changed) : services.Analysis.Create(connection, changed),
                Snippets = SnippetHints(),
                Options = AutocompleteSettings.Load(services.Settings).ToCompletionOptions(),
                Cancellation = CancellationToken.None,
            };
            if (connection != null)
            {
                // The connection store's virtual keys and aliases (the settings page edits them).
                try
                {
                    string folder = services.Notes.GetModuleFolder(connection.ProjectId);
                    request.VirtualKeys = VirtualForeignKeys.Load(StoreFiles.VirtualKeys(folder, connection.ConnectionId));
                    request.Aliases = AliasMap.Load(StoreFiles.Aliases(folder, connection.ConnectionId));
                }
                catch (Exception) { }
            }
            if (connection != null && request.Snapshot == null)
            {
                // The catalog is loaded for the next time; this time completes from the script and the keywords.
                try { services.Metadata.EnsureLoadedAsync(connection, new MetadataScope { Kind = MetadataScopeKind.Full }); } catch (Exception) { }
            }
            CompletionResult result;
            try { result = CompletionEngine.Complete(request); }
            catch (Exception ex) { services.Log.Warn("Autocomplete: " + ex.Message); return; }
            if (result.Items.Count == 0)
            {
                ClosePopup();
                return;
            }
            var items = result.Items;
            ShowPopup(items.Select(i => i.Text).ToList(), caret, index =>
            {
                CompletionItem item = items[index];
                string insert = item.InsertText ?? item.Text;
                editor.Replace(result.ReplaceStart, result.ReplaceLength, insert);
                editor.CaretPosition = result.ReplaceStart + (item.CaretOffset >= 0 ? item.CaretOffset : insert.Length);
            });
        }

        private IReadOnlyList<SnippetHint> SnippetHints()
        {
            try
            {
                return SnippetCatalog.Service().List(DialectId, null).Select(s => new SnippetHint { Name = s.Name, Shortcut = s.Shortcut, Description = s.Description }).ToList();
            }
            catch (Exception)
            {
                return new SnippetHint[0];
            }
        }

        private void ShowPopup(IList<string> texts, int position, Action<int> chosen)
        {
            if (popup == null)
            {
                popupList = new PopupListBox { Dock = DockStyle.Fill, IntegralHeight = false };
                popupList.RowDouble += index => ChoosePopup(index);
                popup = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Size = new Size(320, 200), TopMost = true };
                popup.Controls.Add(popupList);
            }
            popupList.BeginUpdate();
            popupList.Items.Clear();
            foreach (string text in texts) popupList.Items.Add(text);
            popupList.EndUpdate();
            popupList.SelectedIndex = 0;
            popupChosen = chosen;
            Point anchor;
            try { anchor = editor.GetPopupAnchor(position); }
            catch (Exception) { anchor = editor.Control.PointToScreen(Point.Empty); }
            popup.Location = anchor;
            popup.Height = Math.Min(200, Math.Max(40, texts.Count * popupList.ItemHeight + 4));
            if (!popup.Visible) popup.Show(FindForm());
            editor.Focus();
        }

        private void MovePopup(int delta)
        {
            int index = Math.Max(0, Math.Min(popupList.Items.Count - 1, popupList.SelectedIndex + delta));
            popupList.SelectedIndex = index;
        }

        private void ChoosePopup(int index)
        {
            Action<int> chosen = popupChosen;
            ClosePopup();
            if (chosen != null && index >= 0) chosen(index);
        }

        /// <summary>Chooses the popup item of that text (as a click would).</summary>
        public bool ChoosePopupItem(string text)
        {
            if (popup == null || !popup.Visible) return false;
            int index = popupList.Items.IndexOf(text);
            if (index < 0) return false;
            ChoosePopup(index);
            return true;
        }

        private void ClosePopup()
        {
            popupChosen = null;
            if (popup != null && popup.Visible) popup.Hide();
        }

        // ---- snippets -----------------------------------------------------

        private void InsertSnippet(Snippet snippet, int start, int length)
        {
            StartSnippet(snippet, start, length);
        }

        /// <summary>Tab after a snippet's shortcut expands it (when the setting allows).</summary>
        private bool ExpandSnippetAtCaret()
        {
            bool withTab = true;
            try { withTab = services.Settings.Get<bool>(QuerySettings.SnippetsExpandWithTab); } catch (Exception) { }
            if (!withTab) return false;
            if (!SnippetTrigger.TryFindWord(editor.Text, editor.CaretPosition, out int start, out string word)) return false;
            Snippet snippet;
            try { snippet = SnippetCatalog.Service().Get(word); }
            catch (Exception) { return false; }
            if (snippet == null || !string.Equals(snippet.Shortcut, word, StringComparison.OrdinalIgnoreCase)) return false;
            InsertSnippet(snippet, start, editor.CaretPosition - start);
            return true;
        }

        /// <summary>Ctrl+K,X: the snippets of the dialect in a list; the one chosen is expanded at the caret.</summary>
        public void ShowSnippetList()
        {
            HookKeys();
            List<Snippet> snippets;
            try { snippets = SnippetCatalog.Service().List(DialectId, null); }
            catch (Exception ex) { services.Ui.ShowToast("The snippets could not be read: " + ex.Message); return; }
            if (snippets.Count == 0) { services.Ui.ShowToast("There are no snippets for this dialect."); return; }
            int caret = editor.CaretPosition;
            EditorSelection selection = editor.Selection;
            ShowPopup(snippets.Select(s => string.IsNullOrEmpty(s.Shortcut) ? s.Name : s.Shortcut + " — " + s.Name).ToList(), caret,
                index => InsertSnippet(snippets[index], selection.Start, selection.End - selection.Start));
        }

        public void OpenSnippetManager()
        {
            SnippetManagerLauncher.OpenSnippetManager(services, this, null);
        }

        /// <summary>Opens the snippet manager on a new snippet holding the selection.</summary>
        public void SaveSelectionAsSnippet()
        {
            if (!HasSelection) return;
            var snippet = new Snippet { Name = "New snippet", Description = string.Empty };
            snippet.Languages.Add(new SnippetLanguage { Id = string.IsNullOrEmpty(DialectId) ? SnippetLanguages.Sql : DialectId, Script = editor.SelectedText });
            SnippetManagerLauncher.OpenSnippetManager(services, this, snippet);
        }

        // ---- help and definitions -----------------------------------------

        /// <summary>F1: shows or hides the help beside the editor for the keyword at the caret.</summary>
        public void ToggleHelpPanel()
        {
            if (helpBox == null)
            {
                helpBox = new TextBox { Dock = DockStyle.Right, Width = 320, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Visible = false };
                editorHost.Controls.Add(helpBox);
                editor.Control.BringToFront();
                editor.SelectionChanged += (s, e) => { if (helpBox.Visible) UpdateHelp(); };
            }
            helpBox.Visible = !helpBox.Visible;
            if (helpBox.Visible) UpdateHelp();
        }

        /// <summary>The help text shown; null when the help is hidden.</summary>
        public string HelpText
        {
            get { return helpBox != null && helpBox.Visible ? helpBox.Text : null; }
        }

        private void UpdateHelp()
        {
            string word = WordAtCaret();
            HelpEntry entry = string.IsNullOrEmpty(word) ? null : KeywordHelpStore.Find(string.IsNullOrEmpty(DialectId) ? new CompletionRequest().Dialect : DialectId, word, null);
            helpBox.Text = entry == null
                ? (string.IsNullOrEmpty(word) ? "Put the caret on a keyword to see its help." : "No help for " + word + ".")
                : ItemDocument.ForHelp(entry, null, null).ToString().Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        /// <summary>F12: opens the definition of the object at the caret in a new query window.</summary>
        public void GoToDefinition()
        {
            ConnectionRef connection = Connection;
            if (connection == null) return;
            ScriptResolution resolution;
            try { resolution = services.Analysis.Create(connection, editor.Text).ResolveAt(editor.CaretPosition); }
            catch (Exception) { resolution = null; }
            DbObject target = resolution?.DbObject;
            if (target == null)
            {
                services.Ui.ShowToast("There is no database object at the cursor.");
                return;
            }
            var request = new OpenRequest { Connection = connection };
            request.Arguments[App.Strings.StringTable.GetString850()] = target.ToRef();
            request.Arguments[App.Strings.StringTable.GetString851()] = App.Strings.StringTable.GetString795();
            services.Navigation.OpenDocument(QueryExecutorModule.ModuleId, request);
        }
    }
}
