using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App.Strings;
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
        private bool keysHooked;
        private CompletionSession completion;
        private readonly AutoBudget budget = new AutoBudget();
        private ToolTip parameterTip;

        /// <summary>The items chosen from the completion popup, most recent first; they lead the next lists.</summary>
        private static readonly RecentItems Recent = new RecentItems();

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
            editor.MouseDwell += OnEditorDwell;
            editor.MouseDwellEnd += (s, e) => HideHover(false);
            ApplyHoverSettings();
        }

        // ---- hover ----------------------------------------------------------

        private Form hoverCard;
        private DocumentPanel hoverDocument;
        private Point hoverPoint;
        private DateTime hoverShown;

        /// <summary>The title of the hover card shown; null when none is.</summary>
        public string HoverText { get; private set; }

        /// <summary>The hover settings' switch and delay set the editor's dwell (a delay of 0 turns it off).</summary>
        private void ApplyHoverSettings()
        {
            HoverSettings hover = HoverSettings.Load(services.Settings);
            editor.MouseDwellMilliseconds = hover.ShowInfo ? hover.DelayMs : 0;
        }

        /// <summary>The mouse rests on a name: its hover card (what the name is, from the script and the catalog).</summary>
        private void OnEditorDwell(object sender, EditorDwellEventArgs e)
        {
            if (!HoverSettings.Load(services.Settings).ShowInfo || (popup != null && popup.Visible)) return;
            ConnectionRef connection = Connection;
            string text = editor.Text;
            CompletionEntry entry;
            try { entry = HoverDocumentBuilder.BuildDocumentAt(Analyze(connection, text), e.Position); }
            catch (Exception) { entry = null; }
            if (entry == null || entry.Document == null) { HideHover(true); return; }
            if (hoverCard == null)
            {
                hoverDocument = new DocumentPanel { Dock = DockStyle.Fill, BackColor = ThemeColors.GetWindowColor(), ForeColor = ThemeColors.GetWindowTextColor() };
                hoverCard = new Form { FormBorderStyle = FormBorderStyle.FixedSingle, ControlBox = false, Text = string.Empty, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Size = new Size(380, 220), TopMost = true };
                hoverCard.Controls.Add(hoverDocument);
            }
            HoverText = entry.Title;
            hoverDocument.ShowDocument(entry.Document, entry.Title);
            hoverPoint = e.ScreenPoint;
            hoverShown = DateTime.UtcNow;
            hoverCard.Location = new Point(e.ScreenPoint.X, e.ScreenPoint.Y + editor.LineHeight);
            if (!hoverCard.Visible) hoverCard.Show(FindForm());
            editor.Focus();
        }

        /// <summary>Hides the card, unless (on a mouse move) the mouse is still within the hover area.</summary>
        private void HideHover(bool always)
        {
            if (hoverCard == null || !hoverCard.Visible) { HoverText = null; return; }
            if (!always && HoverGeometry.IsWithinHoverArea(Cursor.Position, hoverPoint, hoverCard.Bounds, (int)(DateTime.UtcNow - hoverShown).TotalMilliseconds)) return;
            HoverText = null;
            hoverCard.Hide();
        }

        /// <summary>The dialect completion works in: the window's, or the request's default without one.</summary>
        private string CompletionDialect => string.IsNullOrEmpty(DialectId) ? new CompletionRequest().Dialect : DialectId;

        /// <summary>The text analysed for the connection (names resolved against its catalog), or for the window's dialect without one.</summary>
        private IScriptAnalysis Analyze(ConnectionRef connection, string text) =>
            connection == null ? services.Analysis.Create(DialectId, text) : services.Analysis.Create(connection, text);

        private void OnEditorKey(object sender, EditorKeyEventArgs e)
        {
            if (popup != null && popup.Visible)
            {
                switch (e.KeyData)
                {
                    case Keys.Down: MovePopup(1); e.Handled = true; return;
                    case Keys.PageDown: MovePopup(8); e.Handled = true; return;
                    case Keys.PageUp: MovePopup(-8); e.Handled = true; return;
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
            string text = editor.Text;
            bool wordChar = e != null && e.InsertedLength == 1 && e.Position >= 0 && e.Position < text.Length && (char.IsLetterOrDigit(text[e.Position]) || text[e.Position] == '_');
            if (completion != null && popup != null && popup.Visible)
            {
                // The open list follows the word being typed (or erased); another character closes it.
                if (wordChar || (e != null && e.DeletedLength > 0)) { BeginInvoke(new Action(FilterCompletion)); return; }
                ClosePopup();
            }
            if (e == null || e.InsertedLength != 1 || e.DeletedLength != 0 || IsLocked) return;
            if (e.Position < 0 || e.Position >= text.Length) return;
            AutocompleteSettings settings = AutocompleteSettings.Load(services.Settings);
            if ((text[e.Position] == '(' || text[e.Position] == ',') && settings.ParameterTip) BeginInvoke(new Action(ShowParameterInfo));
            else if (text[e.Position] == ')') HideParameterInfo();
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
            AutocompleteSettings settings = AutocompleteSettings.Load(services.Settings);
            // An automatic popup leaves the catalog out while the budget is spent (ctrl+space always reads it).
            bool automatic = trigger != CompletionTrigger.CtrlSpace;
            bool catalog = !automatic || budget.Allowed(DateTime.UtcNow);
            var request = new CompletionRequest
            {
                Text = text,
                Caret = caret,
                Trigger = trigger,
                Dialect = CompletionDialect,
                Snapshot = connection == null || !catalog ? null : services.Metadata.GetLoaded(connection),
                Analysis = Analyze(connection, text),
                Reanalyze = changed => Analyze(connection, changed),
                Snippets = settings.ShowSnippets ? SnippetHints() : null,
                Options = settings.ToCompletionOptions(),
                Recent = Recent,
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
            if (connection != null && catalog && request.Snapshot == null)
            {
                // The catalog is loaded for the next time; this time completes from the script and the keywords.
                try { services.Metadata.EnsureLoadedAsync(connection, new MetadataScope { Kind = MetadataScopeKind.Full }); } catch (Exception) { }
            }
            CompletionResult result;
            DateTime started = DateTime.UtcNow;
            try { result = CompletionEngine.Complete(request); }
            catch (Exception ex) { services.Log.Warn("Autocomplete: " + ex.Message); return; }
            if (automatic && request.Snapshot != null)
                budget.Record((DateTime.UtcNow - started).TotalMilliseconds > settings.BudgetMs, DateTime.UtcNow);
            var session = new CompletionSession(request, result);
            if (session.Items.Count == 0)
            {
                ClosePopup();
                return;
            }
            completion = session;
            ShowPopup(session.Items.Cast<object>().ToList(), caret, index => Accept(session, index, settings.ReplaceWholeWord));
        }

        /// <summary>Inserts the item of the session's list and remembers it for the next lists.</summary>
        private void Accept(CompletionSession session, int index, bool wholeWord)
        {
            if (index < 0 || index >= session.Items.Count) return;
            CompletionItem item = session.Items[index];
            ParseSpan span = CompletionSession.BuildReplaceRange(item, session.ReplaceStart, editor.Text, editor.CaretPosition, wholeWord);
            editor.Replace(span.Start, span.Length, span.Text);
            editor.CaretPosition = span.Caret;
            Recent.Record(item.Key);
            if (span.Text.EndsWith("(", StringComparison.Ordinal) || span.Text.EndsWith("()", StringComparison.Ordinal)) ShowParameterInfo();
        }

        /// <summary>While the popup is open, the word typed since it opened filters its list.</summary>
        private void FilterCompletion()
        {
            CompletionSession session = completion;
            if (session == null || popup == null || !popup.Visible) return;
            int caret = editor.CaretPosition;
            string text = editor.Text;
            string typed = caret >= session.ReplaceStart && caret <= text.Length ? text.Substring(session.ReplaceStart, caret - session.ReplaceStart) : null;
            if (typed == null || typed.Any(ch => !char.IsLetterOrDigit(ch) && ch != '_' && ch != '$') || session.PrefixDiverged(typed))
            {
                ClosePopup();
                return;
            }
            session.ApplyFilter(typed);
            if (session.Items.Count == 0) { ClosePopup(); return; }
            FillPopup(session.Items.Cast<object>().ToList());
        }

        // ---- parameter info -----------------------------------------------

        /// <summary>On ( and , inside a call: the routine's signature with the parameter being filled.</summary>
        private void ShowParameterInfo()
        {
            ConnectionRef connection = Connection;
            if (connection == null || IsLocked) return;
            string text = editor.Text;
            var request = new CompletionRequest
            {
                Text = text,
                Caret = editor.CaretPosition,
                Dialect = CompletionDialect,
                Snapshot = services.Metadata.GetLoaded(connection),
                Analysis = services.Analysis.Create(connection, text),
            };
            ParameterInfoResult info;
            try { info = ParameterInfoProvider.Get(request); }
            catch (Exception) { info = null; }
            if (info == null) { HideParameterInfo(); return; }
            string tip = info.Routine + "(" + string.Join(", ", info.Parameters.Select((p, i) => i == info.Index ? "[" + p + "]" : p)) + ")";
            ParameterTipText = tip;
            if (parameterTip == null) parameterTip = new ToolTip();
            Point anchor;
            try { anchor = editor.Control.PointToClient(editor.GetPopupAnchor(editor.CaretPosition)); }
            catch (Exception) { anchor = Point.Empty; }
            parameterTip.Show(tip, editor.Control, anchor.X, anchor.Y, 8000);
        }

        private void HideParameterInfo()
        {
            ParameterTipText = null;
            if (parameterTip != null) parameterTip.Hide(editor.Control);
        }

        /// <summary>The parameter tip shown (the parameter being filled in brackets); null when none is.</summary>
        public string ParameterTipText { get; private set; }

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

        private void ShowPopup(IList<object> texts, int position, Action<int> chosen)
        {
            if (popup == null)
            {
                popupList = new PopupListBox { Dock = DockStyle.Fill, IntegralHeight = false, DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 20 };
                popupList.RowDouble += index => ChoosePopup(index);
                popupList.RowDown += index => popupList.SelectedIndex = index;
                popupList.DrawItem += DrawPopupItem;
                popup = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, Size = new Size(320, 200), TopMost = true };
                popup.Controls.Add(popupList);
            }
            FillPopup(texts);
            popupChosen = chosen;
            Point anchor;
            try { anchor = editor.GetPopupAnchor(position); }
            catch (Exception) { anchor = editor.Control.PointToScreen(Point.Empty); }
            popup.Location = anchor;
            if (!popup.Visible) popup.Show(FindForm());
            editor.Focus();
        }

        private void FillPopup(IList<object> items)
        {
            popupList.BeginUpdate();
            popupList.Items.Clear();
            foreach (object item in items) popupList.Items.Add(item);
            popupList.EndUpdate();
            popupList.SelectedIndex = 0;
            popup.Height = Math.Min(200, Math.Max(40, items.Count * popupList.ItemHeight + 4));
        }

        /// <summary>A completion row: the kind's icon, the text and, on the right, its detail.</summary>
        private void DrawPopupItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            e.DrawBackground();
            object row = popupList.Items[e.Index];
            var item = row as CompletionItem;
            Color fore = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : popupList.ForeColor;
            int x = e.Bounds.Left + 2;
            if (item != null)
            {
                Bitmap icon = IconLoader.GetIcon(IconKey(item.Kind));
                e.Graphics.DrawImage(icon, x, e.Bounds.Top + (e.Bounds.Height - icon.Height) / 2, icon.Width, icon.Height);
                x += icon.Width + 4;
                if (!string.IsNullOrEmpty(item.Detail))
                    TextRenderer.DrawText(e.Graphics, item.Detail, e.Font, new Rectangle(x, e.Bounds.Top, e.Bounds.Right - x - 4, e.Bounds.Height), SystemColors.GrayText,
                        TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            TextRenderer.DrawText(e.Graphics, row.ToString(), e.Font, new Rectangle(x, e.Bounds.Top, e.Bounds.Right - x, e.Bounds.Height), fore,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }

        /// <summary>The icon of a completion kind (the IconLoader's names).</summary>
        private static string IconKey(CompletionKind kind)
        {
            switch (kind)
            {
                case CompletionKind.Function: return StringTable.Text14();
                case CompletionKind.DataType: return StringTable.Text18();
                case CompletionKind.Schema: return StringTable.Text28();
                case CompletionKind.Table: return StringTable.Text33();
                case CompletionKind.View: return StringTable.Text35();
                case CompletionKind.Column: return StringTable.Text37();
                case CompletionKind.Procedure: return StringTable.Text44();
                case CompletionKind.Cte: return StringTable.Text49();
                case CompletionKind.Variable: return StringTable.Text53();
                case CompletionKind.TempTable: return StringTable.Text55();
                case CompletionKind.Join: return StringTable.Text57();
                case CompletionKind.ExpandStar: return StringTable.Text60();
                case CompletionKind.TableFunction: return StringTable.Text63();
                case CompletionKind.Snippet: return StringTable.Text65();
                default: return StringTable.Text67();
            }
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
            int index = popupList.Items.Cast<object>().Select(o => o.ToString()).ToList().IndexOf(text);
            if (index < 0) return false;
            ChoosePopup(index);
            return true;
        }

        private void ClosePopup()
        {
            popupChosen = null;
            completion = null;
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
            completion = null;
            ShowPopup(snippets.Select(s => (object)(string.IsNullOrEmpty(s.Shortcut) ? s.Name : s.Shortcut + " — " + s.Name)).ToList(), caret,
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

        private PinnedHelpPanel helpPanel;
        private PinnedHelpModel helpModel;

        /// <summary>F1: shows the help panel beside the editor with the keyword at the caret pinned into a tab
        /// (a keyword already pinned is selected), or hides it.</summary>
        public void ToggleHelpPanel()
        {
            if (helpPanel == null)
            {
                // The pinned tabs are remembered in the pinnedHelpRemember setting.
                string saved = null;
                try { saved = services.Settings.Get<string>(QuerySettings.PinnedHelpRememberKey); } catch (Exception) { }
                helpModel = string.IsNullOrEmpty(saved) ? new PinnedHelpModel() : PinnedHelpModel.FromJson(saved);
                helpPanel = new PinnedHelpPanel { Dock = DockStyle.Right, Width = helpModel.Width, Visible = false, Logos = services as IEngineLogoSource };
                helpPanel.InsertRequested += (s, text) => { editor.Replace(editor.CaretPosition, 0, text); editor.Focus(); };
                helpPanel.Notice += (s, text) => services.Ui.ShowToast(text);
                helpPanel.Model = helpModel;
                helpModel.Changed += (s, e) =>
                {
                    helpPanel.Visible = helpModel.Visible;
                    try { services.Settings.Set(QuerySettings.PinnedHelpRememberKey, helpModel.ToJson()); } catch (Exception) { }
                };
                editorHost.Controls.Add(helpPanel);
                editor.Control.BringToFront();
            }
            if (helpPanel.Visible)
            {
                helpModel.Visible = false;
                helpPanel.Visible = false;
                return;
            }
            string word = WordAtCaret();
            string dialect = CompletionDialect;
            PinResult result = string.IsNullOrEmpty(word) ? PinResult.NoEntry : helpModel.Pin(dialect, word);
            if (result == PinResult.Full) services.Ui.ShowToast(PinnedHelpPanel.FullMessage);
            else if (result == PinResult.NoEntry)
            {
                // No keyword at the caret: the pinned tabs are shown again, if there are any.
                helpModel.Visible = true;
                if (!helpModel.Visible) services.Ui.ShowToast(string.IsNullOrEmpty(word) ? "Put the caret on a keyword to see its help." : "No help for " + word + ".");
            }
            helpPanel.Visible = helpModel.Visible;
        }

        /// <summary>The help shown: the selected tab's keyword help as text; null when the help is hidden.</summary>
        public string HelpText
        {
            get
            {
                if (helpPanel == null || !helpPanel.Visible || helpModel.Selected == null) return null;
                HelpEntry entry = KeywordHelpStore.Find(helpModel.Selected.Dialect, helpModel.Selected.Word, null);
                return entry == null ? null : ItemDocument.ForHelp(entry, null, null).ToString();
            }
        }

        /// <summary>The words of the pinned help tabs, in order.</summary>
        public IReadOnlyList<string> HelpTabs
        {
            get { return helpModel == null ? new List<string>() : helpModel.Tabs.Select(t => t.Word).ToList(); }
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
