/*
 * Drives the detail area's Script tab for the focused hit. LoadDetailScript takes the definition
 * from the definition cache or fetches it asynchronously, and tags each load with detailSeq so
 * that ShowDetailScript drops results that arrive after the selection moved. ShowScript records
 * the displayed text in scriptSource and puts it in the host editor, which is created on first
 * use, or in the RichTextBox when no editor exists or PlainScriptForPictures is set.
 * UpdateMatchNav searches scriptSource to rebuild hitRanges, and ApplyHighlights and Navigate mark
 * and select those ranges in whichever control is visible. ResetScriptState must run before a new
 * object's script loads, so that ranges and format state from the previous object are not carried
 * over.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Resources;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Formatting;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Search
{
    // Script tab: shows the object's SQL in the host editor (or a RichTextBox fallback),
    // highlights and navigates the matches, and formats the script on request.
    public partial class SearchView
    {
        /// <summary>
        /// Host-provided editor. It stays null until ShowScript first tries to create one, and
        /// stays null if that attempt threw.
        /// </summary>
        private IEditor editor;
        /// <summary>
        /// Set on the first creation attempt, so a host whose editor creation throws is asked only
        /// once for the life of the view.
        /// </summary>
        private bool editorTried;
        /// <summary>
        /// Dialect id captured when the editor was created; later connection changes do not update
        /// it.
        /// </summary>
        private string dialect;
        /// <summary>
        /// The hit whose details are on screen. RenderResults, OpenLine and ToggleFormat compare
        /// against it by reference.
        /// </summary>
        private SearchHit detailShown;
        /// <summary>
        /// Code-hit count of detailShown when its details were built. RenderResults rebuilds the
        /// details when a code-search merge changes this count.
        /// </summary>
        private int detailMatchCount;
        /// <summary>
        /// Incremented for every definition load and by ClearDetails. An asynchronous result that
        /// carries an older number is discarded.
        /// </summary>
        private long detailSeq;
        /// <summary>
        /// Cache key of the object whose script is loaded. A matching key lets LoadDetailScript
        /// skip the reload and only recompute matches.
        /// </summary>
        private string detailCacheKey;
        /// <summary>
        /// The definition exactly as fetched. It is null while a placeholder or error message is
        /// shown, which keeps those messages out of match search and formatting.
        /// </summary>
        private string scriptRawText;
        /// <summary>
        /// Text currently displayed, with its original line breaks. hitRanges index into this
        /// string, not into the RichTextBox text.
        /// </summary>
        private string scriptSource;
        private bool scriptFormatted;
        /// <summary>
        /// When set, this message replaces the match count in the hits label.
        /// </summary>
        private string formatFailure;
        /// <summary>
        /// Each rebuild replaces the list rather than clearing it, so a list already returned
        /// through ScriptHits keeps its contents.
        /// </summary>
        private List<CodeRange> hitRanges = new List<CodeRange>();
        /// <summary>
        /// Index into hitRanges of the selected match, or -1 when none is selected.
        /// </summary>
        private int hitCurrent = -1;

        private bool IsDarkTheme
        {
            get
            {
                try
                {
                    // A missing host, missing editor service, or any exception counts as a light
                    // theme.
                    return hostServices != null && hostServices.Editors != null && hostServices.Editors.IsDarkTheme;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        // When set, the script is always shown in the plain RichTextBox.
        public bool PlainScriptForPictures { get; set; }

        public string ScriptText
        {
            get
            {
                // When the editor is absent or hidden, the text comes from the RichTextBox and
                // gets the same first replacement that Display applies. Otherwise the editor's
                // text is returned unchanged.
                if (editor == null || !editor.Control.Visible)
                {
                    return scriptView.Text.Replace(StringTable.Text274(), StringTable.Text275());
                }
                return editor.Text;
            }
        }

        public bool ScriptUsesEditor { get { return editor != null && editor.Control.Visible; } }

        public int ScriptCaretLine { get { return editor == null ? 0 : editor.CaretLine; } }

        public IReadOnlyList<CodeRange> ScriptHits { get { return hitRanges; } }

        public int ScriptHitIndex { get { return hitCurrent; } }

        public bool ScriptHitsActive { get { return bottomTabs.SelectedTabPage == tpScript && hitRanges.Count > 0; } }

        public bool ScriptFormatted { get { return scriptFormatted; } }

        public string FormatButtonText { get { return btnFormat.Text; } }

        public bool FormatButtonVisible { get { return btnFormat.Visible; } }

        public bool FormatButtonEnabled { get { return btnFormat.Enabled; } }

        public string HitsText { get { return lblScriptHits.Text; } }

        public string RawScriptText { get { return scriptRawText; } }

        /// <summary>
        /// Clears the loaded text, format state and matches for a new object. The Format button is
        /// shown only for kinds that FormatApplicable accepts, and stays disabled until
        /// ShowDetailScript displays a real definition. A null hit hides the button.
        /// </summary>
        private void ResetScriptState(SearchHit h)
        {
            scriptRawText = null;
            scriptSource = null;
            scriptFormatted = false;
            formatFailure = null;
            hitRanges = new List<CodeRange>();
            hitCurrent = -1;
            btnFormat.Text = StringTable.Text260();
            btnFormat.Visible = h != null && FormatApplicable(h.Kind);
            btnFormat.Enabled = false;
        }

        private static bool FormatApplicable(SearchKind kind)
        {
            // Only these four kinds carry code that can be formatted; tables and any other kind
            // leave the Format button hidden.
            return kind == SearchKind.Views || kind == SearchKind.Procedures || kind == SearchKind.Functions || kind == SearchKind.Triggers;
        }

        // Text as shown in the RichTextBox.
        private static string Display(string text)
        {
            // Null becomes empty. After the string replacement, any remaining '\r' becomes '\n',
            // so every line break in the box is one character wide.
            return (text ?? string.Empty).Replace(StringTable.Text274(), StringTable.Text275()).Replace('\r', '\n');
        }

        // Dialect id of the connection — null = leave plain.
        private string DialectOfConnection()
        {
            try
            {
                // Returns null without a connection, and also when the host throws.
                return activeConnection == null ? null : hostServices.Analysis.DialectIdOf(activeConnection.Type);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Steps in order: plain mode short-circuits to the RichTextBox; an editor hidden by an
        /// earlier plain-mode call is shown again; the editor is created once; then the text goes
        /// into the editor or the fallback.
        /// </summary>
        private void ShowScript(string text)
        {
            // Recorded before any branch, so ShownIndex and UpdateMatchNav always see the text
            // that is actually shown.
            scriptSource = text ?? string.Empty;
            if (PlainScriptForPictures)
            {
                if (editor != null)
                {
                    editor.Control.Visible = false;
                }
                scriptView.Visible = true;
                ShowRichText(scriptSource);
                return;
            }
            if (editor != null && !editor.Control.Visible)
            {
                editor.Control.Visible = true;
                scriptView.Visible = false;
            }
            if (editor == null && !editorTried)
            {
                // Set before the attempt, so an exception below still counts as tried.
                editorTried = true;
                dialect = DialectOfConnection();
                try
                {
                    if (hostServices != null && hostServices.Editors != null)
                    {
                        editor = hostServices.Editors.CreateEditor(dialect);
                        editor.Control.Dock = DockStyle.Fill;
                        pcScript.Controls.Add(editor.Control);
                        editor.ReadOnly = true;
                    }
                }
                catch (Exception e)
                {
                    // Any failure during creation leaves the view on the RichTextBox fallback. The
                    // warning is logged on a best-effort basis.
                    editor = null;
                    try
                    {
                        hostServices.Log.Warn(StringTable.Text276() + e.Message);
                    }
                    catch (Exception) { }
                }
                // The RichTextBox is shown only when no editor could be made.
                scriptView.Visible = editor == null;
            }
            if (editor != null)
            {
                // The editor is kept read-only, so read-only is lifted briefly just for the text
                // assignment.
                editor.ReadOnly = false;
                editor.Text = scriptSource;
                editor.ReadOnly = true;
            }
            else
            {
                ShowRichText(scriptSource);
            }
        }

        private void ShowRichText(string text)
        {
            bool dark = IsDarkTheme;     // keep the fallback readable in a dark theme
            scriptView.BackColor = dark ? Color.FromArgb(30, 30, 30) : Color.White;
            scriptView.ForeColor = dark ? Color.FromArgb(220, 220, 220) : Color.FromArgb(30, 30, 30);
            scriptView.Text = Display(text);
        }

        /// <summary>
        /// Marks every match by selecting its converted range and setting the selection colours,
        /// then collapses the selection to the start. Ranges that fall past the shown text are
        /// skipped.
        /// </summary>
        private void RefreshRichTextHits()     // only when the RichTextBox is visible
        {
            if (!scriptView.Visible)
            {
                return;
            }
            bool dark = IsDarkTheme;
            Color back = dark ? Color.FromArgb(120, 100, 20) : Color.FromArgb(255, 235, 120);
            Color fore = dark ? Color.White : Color.Black;
            string shown = scriptView.Text;
            foreach (CodeRange range in hitRanges)
            {
                int at = ShownIndex(range.Start);
                // Guards against ranges computed for text longer than what the box shows.
                if (at >= 0 && at + range.Length <= shown.Length)
                {
                    scriptView.Select(at, range.Length);
                    scriptView.SelectionBackColor = back;
                    scriptView.SelectionColor = fore;
                }
            }
            // Collapses the selection so the last highlighted match does not stay selected.
            scriptView.Select(0, 0);
        }

        // Source index → RichTextBox index: each preceding CRLF counts as one character there.
        private int ShownIndex(int index)
        {
            // With no recorded source, there is nothing to convert.
            if (scriptSource == null)
            {
                return index;
            }
            int shown = 0;
            // Counts the CRLF pairs before index. Example: source "a\r\nb" with index 3 ('b')
            // finds one pair at i=1 and returns 2, which is the 'b' in "a\nb". The bound Length-1
            // keeps the lookahead at i+1 inside the string.
            for (int i = 0; i < index && i < scriptSource.Length - 1; i++)
            {
                if (scriptSource[i] == '\r' && scriptSource[i + 1] == '\n')
                {
                    shown++;
                }
            }
            return index - shown;
        }

        /// <summary>
        /// Removes and disposes the editor and swallows any exception. editorTried stays true, so
        /// ShowScript does not create another editor afterwards.
        /// </summary>
        private void DisposeEditor()
        {
            if (editor == null)
            {
                return;
            }
            try
            {
                pcScript.Controls.Remove(editor.Control);
                ((IDisposable)editor).Dispose();
            }
            catch (Exception) { }
            editor = null;
        }

        /// <summary>
        /// No hit or no connection leaves the tab as it is. A matching cache key only recomputes
        /// matches; otherwise the state is reset and the script is shown from the cache at once, or
        /// a placeholder is shown while the definition is fetched.
        /// </summary>
        private void LoadDetailScript(SearchHit h)
        {
            if (h == null || activeConnection == null)
            {
                return;
            }
            // Runs first, so a changed definitions version clears both the cache and
            // detailCacheKey, and the key check below then forces a reload.
            SyncDefinitionsVersion();
            string key = SearchResults.KeyOf(h.Object);
            if (detailCacheKey == key)
            {
                UpdateMatchNav(false);                // an already loaded script
                return;
            }
            detailCacheKey = key;
            long seq = ++detailSeq;                  // discard definitions that finish after switching objects
            ResetScriptState(h);
            string cached;
            if (definitionCache.TryGet(key, out cached))
            {
                ShowDetailScript(seq, h, cached, null);
                return;
            }
            // The placeholder leaves scriptRawText null, so UpdateMatchNav finds nothing in it and
            // Format stays disabled.
            ShowScript(StringTable.Text277() + h.Display + StringTable.Text278());
            UpdateMatchNav(false);
            // Captured so the fetch targets the connection that was active when the load started.
            ConnectionRef c = activeConnection;
            hostServices.Metadata.GetDefinitionAsync(c, h.Ref).ContinueWith(t =>
            {
                // The continuation runs on a worker thread. A canceled task has no exception and
                // gets a fixed message; a faulted task reports its innermost exception's message.
                string text = t.Status == TaskStatus.RanToCompletion ? t.Result : null;
                string error = t.Status == TaskStatus.RanToCompletion ? null : t.Exception == null ? StringTable.Text335() : t.Exception.GetBaseException().Message;
                if (error == null)
                {
                    // Only successful fetches are cached, including empty text. The cache is
                    // written from the worker thread.
                    definitionCache.Put(key, text);
                }
                // Marshalled to the UI thread. Ui drops the call once the view is disposed.
                Ui(delegate
                {
                    ShowDetailScript(seq, h, text, error);
                });
            });
        }

        /// <summary>
        /// Shows one of three things: an error line, a "no definition" line whose wording differs
        /// for tables, or the definition itself, which is then kept as scriptRawText.
        /// </summary>
        private void ShowDetailScript(long seq, SearchHit h, string text, string error)
        {
            if (seq != detailSeq || IsDisposed)
            {
                return;                          // a different object was selected in the meantime
            }
            if (error != null)
            {
                ShowScript(StringTable.Text279() + h.Display + StringTable.Text280() + error);
            }
            else if (string.IsNullOrWhiteSpace(text))
            {
                ShowScript(StringTable.Text281() + h.Display + (h.Kind == SearchKind.Tables ? StringTable.Text283() : StringTable.Text282()));
            }
            else
            {
                scriptRawText = text;
                ShowScript(text);
                // Enables Format only when ResetScriptState left the button visible for this kind.
                btnFormat.Enabled = btnFormat.Visible;
            }
            UpdateMatchNav(true);     // jump to the first match once loaded
        }

        // The matcher for the script highlights, or null when code isn't searched.
        private TextMatcher CodeHighlights()
        {
            // Returns null when Code is not ticked. An invalid pattern makes Create return null,
            // and an empty matcher is also treated as no matcher.
            if ((SearchInFlags & SearchIn.Code) == 0)
            {
                return null;
            }
            string bad;
            TextMatcher matcher = TextMatcher.Create(txtSearch.Text, MatchOptions, false, out bad);
            return matcher == null || matcher.IsEmpty ? null : matcher;
        }

        /// <summary>
        /// Rebuilds the matches from scratch, repaints them, optionally selects the first one, and
        /// sets the hits label. The label shows, in order of precedence: a format failure, a regex
        /// timeout, nothing when there are no hits, the count alone when no match is selected, or
        /// the selected position and the count.
        /// </summary>
        private void UpdateMatchNav(bool firstMatchSelected = false)
        {
            hitRanges = new List<CodeRange>();
            hitCurrent = -1;
            // Placeholder and error texts have scriptRawText null and scriptFormatted false, so
            // they are never searched.
            string shown = scriptFormatted || scriptRawText != null ? scriptSource : null;    // only a loaded script is searched
            TextMatcher code = shown == null ? null : CodeHighlights();
            bool badRegex = false;
            if (code != null)
            {
                try
                {
                    hitRanges = CodeLines.Ranges(shown, code, 0);
                }
                catch (RegexMatchTimeoutException)
                {
                    badRegex = true;
                }
            }
            ApplyHighlights();
            if (hitRanges.Count > 0 & firstMatchSelected)
            {
                Navigate(0);
            }
            // When firstMatchSelected is true and there are hits, Navigate has already set
            // hitCurrent to 0, so the label reads as position 1 of the count.
            lblScriptHits.Text = !string.IsNullOrEmpty(formatFailure) ? formatFailure : badRegex ? StringTable.Text290() : hitRanges.Count == 0 ? string.Empty : hitCurrent < 0 ? hitRanges.Count.ToString(StringTable.Text106()) + (hitRanges.Count == 1 ? StringTable.Text288() : StringTable.Text287()) + StringTable.Text289() : StringTable.Text284() + (hitCurrent + 1).ToString() + StringTable.Text285() + hitRanges.Count.ToString(StringTable.Text106()) + StringTable.Text286();
            RaiseStateChanged();
        }

        private void ApplyHighlights()
        {
            // The editor takes source indices directly, with no ShownIndex conversion. Its
            // failures are logged and never thrown.
            if (editor != null && editor.Control.Visible)
            {
                try
                {
                    if (hitRanges.Count == 0)
                    {
                        editor.ClearSearchHighlights();
                    }
                    else
                    {
                        editor.SetSearchHighlights(hitRanges.Select(r => new EditorSelection(r.Start, r.Start + r.Length)).ToList());
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        hostServices.Log.Warn(StringTable.Text291() + e.Message);
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                RefreshRichTextHits();
            }
        }

        /// <summary>
        /// Indices out of range are ignored. hitCurrent is set before the control calls, so it
        /// holds even if selecting or scrolling throws.
        /// </summary>
        private void Navigate(int index)
        {
            if (index < 0 || index >= hitRanges.Count)
            {
                return;
            }
            hitCurrent = index;
            CodeRange range = hitRanges[index];
            try
            {
                if (editor != null && editor.Control.Visible)
                {
                    editor.Select(range.Start, range.Length);
                    editor.ScrollToCaret();
                }
                else if (scriptView.Visible)
                {
                    // The RichTextBox needs the start converted through ShownIndex. The length is
                    // passed unchanged.
                    scriptView.Select(ShownIndex(range.Start), range.Length);
                    scriptView.ScrollToCaret();
                }
            }
            catch (Exception) { }
        }

        // F3 / shift+F3 on the script tab (wrapping around the ends).
        public void StepMatch(int direction)
        {
            if (hitRanges.Count == 0)
            {
                return;
            }
            // With no current match, forward goes to the first match and backward to the last.
            // Otherwise the index wraps around: with 3 hits, 2 plus 1 gives (2+1+3)%3=0, and 0
            // minus 1 gives (0-1+3)%3=2. Adding Count keeps the sum non-negative.
            int next = hitCurrent < 0 ? direction > 0 ? 0 : hitRanges.Count - 1 : (hitCurrent + direction + hitRanges.Count) % hitRanges.Count;
            Navigate(next);
            // Only the label is updated here; RaiseStateChanged is not called.
            lblScriptHits.Text = StringTable.Text284() + (next + 1).ToString() + StringTable.Text285() + hitRanges.Count.ToString(StringTable.Text106()) + StringTable.Text286();
        }

        // The line to open at: the current match, the first one, or none.
        public int OpenLine(SearchHit hit)
        {
            if (hit == null)
            {
                return 0;
            }
            // Uses the selected match's line only when the script is unformatted and the hit is
            // the one on screen. Otherwise it uses the first code hit's line from the search, or
            // 0.
            if (!scriptFormatted && hitCurrent >= 0 && hitCurrent < hitRanges.Count && ReferenceEquals(hit, detailShown))
            {
                return hitRanges[hitCurrent].Line;
            }
            return hit.Code.Count > 0 ? hit.Code[0].Line : 0;
        }

        private void btnFormat_Click(object sender, EventArgs e)
        {
            ToggleFormat();
        }

        // The script tab's Format button: formats the loaded source or restores it.
        public void ToggleFormat()
        {
            // Needs a loaded definition and a shown object. Placeholders and errors do nothing.
            if (scriptRawText == null || detailShown == null)
            {
                return;
            }
            if (scriptFormatted)
            {
                // Restores the raw text and clears any format notice.
                scriptFormatted = false;
                formatFailure = null;
                btnFormat.Text = StringTable.Text260();
                ShowScript(scriptRawText);
                UpdateMatchNav(true);
                return;
            }
            SqlFormatResult result;
            try
            {
                // Always formats the raw text, using the connection's dialect or a fallback id,
                // with spaces and a width of 4.
                result = SqlFormatter.Format(scriptRawText, DialectOfConnection() ?? StringTable.Text292(), new SqlFormatOptions { UseTabs = false, TabWidth = 4 }, 0);
            }
            catch (Exception x)
            {
                // The exception message is shown in the hits label, and only the exception type
                // name is logged. The raw script stays on screen.
                formatFailure = StringTable.Text293() + x.Message;
                try
                {
                    hostServices.Log.Warn(StringTable.Text294() + x.GetType().Name);
                }
                catch (Exception) { }
                UpdateMatchNav(false);
                return;
            }
            // A null result, Safe false, or empty text counts as a failure and leaves the raw
            // script shown.
            if (result == null || !result.Safe || string.IsNullOrEmpty(result.Text))
            {
                formatFailure = StringTable.Text295();
                UpdateMatchNav(false);
                return;
            }
            scriptFormatted = true;
            // A partly formatted result still counts as formatted, but shows a notice in place of
            // the match count.
            formatFailure = result.PartlyLeftAlone ? StringTable.Text296() : null;
            btnFormat.Text = StringTable.Text297();
            ShowScript(result.Text);
            UpdateMatchNav(true);
        }
    }
}
