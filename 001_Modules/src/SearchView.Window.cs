/*
 * Builds the result list's context menu from the navigator's menu for the object, and runs actions
 * through a NavActionRunner. ActionHost is the adapter that gives the runner this view's
 * connection, services and window. The public entry points check that the object's menu offers an
 * action before running it. Session memory writes the search text, scope, options, kind and schema
 * as UTF-8 key=value lines. The schema is held back on restore until InstallCatalog has filled the
 * schema combo and calls ApplyPendingSchema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Resources;
using DevExpress.XtraGrid.Views.Grid;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Search
{
    // Object actions (context menu, toolbar) and session memory.
    public partial class SearchView
    {
        /// <summary>
        /// Set through ActionHost.Copied when a copy action runs.
        /// </summary>
        public string LastCopied { get; private set; }

        /// <summary>
        /// Handed to the runner through ActionHost.DeleteDialogHook.
        /// </summary>
        public Func<DeleteObjectDialog, DialogResult> DeleteDialogHook { get; set; }

        internal int MenuLimit()
        {
            // Used both as the navigator menu limit and as ActionHost.SelectTopRows.
            return 1000;
        }

        // The same entries as the navigator tree's context menu for the object.
        public IReadOnlyList<NavMenuEntry> MenuEntries(SearchHit hit)
        {
            if (hit == null || activeConnection == null || hit.Object == null)
            {
                // An empty menu when there is no hit, connection or object.
                return new NavMenuEntry[0];
            }
            return NavigatorMenu.ForList(NavNode.ForObject(hit.Object), activeConnection.Type, MenuLimit());
        }

        // The result list's own context menu, built fresh from the navigator's entries.
        private void ResultsPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // Only row menus opened over a row are allowed.
            if (e.MenuType != GridMenuType.Row || e.HitInfo == null || !e.HitInfo.InRow)
            {
                e.Allow = false;           // column/group menus: rows only
                return;
            }
            rvResults.FocusedRowHandle = e.HitInfo.RowHandle;   // right-click selects the row under the pointer
            SearchHit hit = SelectedHit;
            // No menu before the catalog is ready.
            if (hit == null || !IsReady)
            {
                e.Allow = false;
                return;
            }
            e.Allow = true;
            DevExpress.Utils.Menu.DXPopupMenu menu = e.Menu;
            if (menu == null)
            {
                return;
            }
            menu.Items.Clear();            // default row menu entries are replaced
            foreach (NavMenuEntry entry in MenuEntries(hit))
            {
                // The action and the hit are captured per entry, so each item runs its own action
                // on the hit that was right-clicked.
                NavAction action = entry.Action;
                DevExpress.Utils.Menu.DXMenuItem item = new DevExpress.Utils.Menu.DXMenuItem(entry.Text, delegate
                {
                    RunAction(action, hit);
                });
                item.BeginGroup = entry.SeparatorBefore;
                // The host's shortcut is appended to the caption only when it reports one.
                string shortcut = ShortcutKeyOf(action);
                if (!string.IsNullOrEmpty(shortcut))
                {
                    item.Caption = entry.Text + StringTable.Text299() + shortcut;
                }
                menu.Items.Add(item);
            }
        }

        // Shortcut hints for the host's own commands.
        private string ShortcutKeyOf(NavAction action)
        {
            // Only these five actions map to a host command label; every other action has no
            // shortcut hint.
            string label;
            switch (action)
            {
                case NavAction.Open: label = StringTable.Text18(); break;
                case NavAction.Design: label = StringTable.Text26(); break;
                case NavAction.CopyName: label = StringTable.Text30(); break;
                case NavAction.ShowDetails: label = StringTable.Text22(); break;
                case NavAction.LocateInNavigator: label = StringTable.Text34(); break;
                default: return null;
            }
            try
            {
                return hostServices.Ui.ShortcutOf(label);
            }
            catch (Exception)
            {
                return null;               // the host can't tell — plain labels
            }
        }

        // Runs a menu entry's action when the object's menu offers it.
        public bool ClickMenuEntry(SearchHit hit, NavAction action)
        {
            // Unlike RunOnSelection, this does not require IsReady.
            if (hit == null || !MenuEntries(hit).Any(e => e.Action == action))
            {
                return false;
            }
            RunAction(action, hit);
            return true;
        }

        public bool ListHasFocus { get { return results.ContainsFocus; } }

        public void OpenSelected()
        {
            // Opens without checking the menu. RunAction does its own null checks.
            SearchHit hit = SelectedHit;
            if (hit == null)
            {
                return;
            }
            RunAction(NavAction.Open, hit);
        }

        // Runs one action on the list selection, when the object's menu offers it.
        public bool RunOnSelection(NavAction action)
        {
            SearchHit hit = SelectedHit;
            if (hit == null || !IsReady || !MenuEntries(hit).Any(e => e.Action == action))
            {
                return false;
            }
            RunAction(action, hit);
            return true;
        }

        // Whether the action may run on the selection while the list has the focus.
        public bool CanRunOnSelection(NavAction action)
        {
            SearchHit hit = SelectedHit;
            // Also requires the result list to have the focus.
            return hit != null && IsReady && ListHasFocus && MenuEntries(hit).Any(e => e.Action == action);
        }

        public bool HasSelection { get { return SelectedHit != null && IsReady; } }

        /// <summary>
        /// Created on the first RunAction and reused afterwards.
        /// </summary>
        private NavActionRunner runner;

        /// <summary>
        /// Reads the view's fields on each access, so after Retarget the same runner sees the new
        /// connection and services.
        /// </summary>
        private sealed class ActionHost : INavActionHost
        {
            private readonly SearchView view;
            public ActionHost(SearchView owner) { view = owner; }
            public ConnectionRef Connection { get { return view.activeConnection; } }
            public IHostServices Services { get { return view.hostServices; } }
            public IWin32Window Owner { get { return view; } }
            public int SelectTopRows { get { return view.MenuLimit(); } }
            public string Name { get { return StringTable.Text1(); } }
            public void RefreshObjects()        // a created/renamed/deleted object must also reach the list
            {
                // No host or no connection: there is nothing to refresh.
                if (view.activeConnection == null || view.hostServices == null)
                {
                    return;
                }
                // A fault is observed and discarded here. A successful refresh reaches the list
                // through the RefreshCompleted handler.
                view.hostServices.Metadata.RefreshAsync(view.activeConnection).ContinueWith(t => { var ignore = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
            }

            /// <summary>
            /// Goes through Ui, so it is dropped once the view is disposed or has no handle.
            /// </summary>
            public void RunOnUi(System.Action action) { view.Ui(action); }

            public void Copied(string text) { view.LastCopied = text; }

            public Func<DeleteObjectDialog, DialogResult> DeleteDialogHook { get { return view.DeleteDialogHook; } }
        }

        // Routes one action to the same NavigatorModel code the navigator tree uses.
        public void RunAction(NavAction action, SearchHit hit)
        {
            // Does nothing without a hit, an object, a connection or a host.
            if (hit == null || hit.Object == null || activeConnection == null || hostServices == null)
            {
                return;
            }
            if (runner == null)
            {
                runner = new NavActionRunner(new ActionHost(this));
            }
            // Only Open receives a line from OpenLine; every other action gets 0.
            runner.Run(action, NavNode.ForObject(hit.Object), action == NavAction.Open ? OpenLine(hit) : 0);
        }

        // ---- session memory -----------------------------------------------------------------

        private byte[] pendingSessionState;
        /// <summary>
        /// Schema from a restored session, waiting for the schema combo to list it. Non-null makes
        /// SessionPending true.
        /// </summary>
        private string pendingSearchSchema;

        public byte[] SaveSession()
        {
            // While restored state is still pending, it is returned unchanged, so saving before
            // the catalog loads keeps the schema.
            if (pendingSessionState != null)
            {
                return pendingSessionState;     // restored state not applied yet
            }
            // The version line comes first. The text line is written only when the text is
            // non-empty, and the schema line only when a schema is chosen.
            List<string> lines = new List<string> { StringTable.Text300() };
            if (txtSearch.Text.Length > 0)
            {
                lines.Add(StringTable.Text301() + SessionEscape(txtSearch.Text));
            }
            SearchIn flags = SearchInFlags;
            lines.Add(StringTable.Text302() + ((int)flags).ToString());
            // The wildcards marker is written only when regex is off, matching how MatchOptions
            // treats the two.
            lines.Add(StringTable.Text303() + (chkWholeWord.Checked ? StringTable.Text304() : string.Empty) + (chkMatchCase.Checked ? StringTable.Text305() : string.Empty) + (chkWildcards.Checked && !chkRegex.Checked ? StringTable.Text306() : string.Empty) + (chkRegex.Checked ? StringTable.Text307() : string.Empty));
            lines.Add(StringTable.Text308() + ((int)SelectedKind).ToString());
            if (SelectedSchema != null)
            {
                lines.Add(StringTable.Text309() + SessionEscape(SelectedSchema));
            }
            return System.Text.Encoding.UTF8.GetBytes(string.Join(StringTable.Text275(), lines));
        }

        public void RestoreSession(byte[] state)
        {
            // Null or empty state is ignored.
            if (state == null || state.Length == 0)
            {
                return;
            }
            // Kept pending until InstallCatalog applies the schema.
            pendingSessionState = state;
            ApplySession(state, false);
        }

        // True between restoring a session and the schema combo offering its schema.
        public bool SessionPending { get { return pendingSearchSchema != null; } }

        /// <summary>
        /// Parses key=value lines, then sets the controls with suppressEvents on, so no search
        /// runs. Without a matching version line, nothing is applied and the pending state is
        /// dropped. Any exception also drops it and logs the exception type name.
        /// </summary>
        private void ApplySession(byte[] state, bool defaults)
        {
            try
            {
                bool versionOk = false;
                string text = null;
                string schema = null;
                string options = string.Empty;
                // Default scope: bits 1, 2 and 4 tick names, columns and parameters below, and bit
                // 8 (code) stays off.
                int flags = 1 | 2 | 4;
                int kind = 0;
                foreach (string line in System.Text.Encoding.UTF8.GetString(state).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Lines with no '=' or starting with '=' are skipped.
                    int ix = line.IndexOf('=');
                    if (ix <= 0)
                    {
                        continue;
                    }
                    string key = line.Substring(0, ix);
                    string value = SessionUnescape(line.Substring(ix + 1));
                    if (key == StringTable.Text310())
                    {
                        versionOk = value == StringTable.Text315();
                    }
                    else if (key == StringTable.Text311())
                    {
                        text = value;
                    }
                    else if (key == StringTable.Text101())
                    {
                        int f;
                        if (!int.TryParse(value, out f))
                        {
                            continue;
                        }
                        // Only the four scope bits are kept; for example 31 becomes 15.
                        flags = f & 15;
                    }
                    else if (key == StringTable.Text312())
                    {
                        options = value;
                    }
                    else if (key == StringTable.Text313())
                    {
                        int m;
                        // Values outside 0 to 8, the index range of the nine kind entries, keep
                        // the default 0.
                        if (!int.TryParse(value, out m) || m < 0 || m > 8)
                        {
                            continue;
                        }
                        kind = m;
                    }
                    else if (key == StringTable.Text314())
                    {
                        schema = value;
                    }
                }
                if (!versionOk)
                {
                    pendingSessionState = null;
                    return;
                }
                suppressEvents = true;
                try
                {
                    txtSearch.Text = text ?? string.Empty;
                    chkName.Checked = (flags & 1) != 0;
                    chkColumn.Checked = (flags & 2) != 0;
                    chkParameter.Checked = (flags & 4) != 0;
                    chkCode.Checked = (flags & 8) != 0;
                    chkWholeWord.Checked = options.Contains(StringTable.Text304());
                    chkMatchCase.Checked = options.Contains(StringTable.Text305());
                    chkRegex.Checked = options.Contains(StringTable.Text307());
                    // Wildcards are ticked only when regex is not, the same rule the tick handlers
                    // keep.
                    chkWildcards.Checked = options.Contains(StringTable.Text306()) && !chkRegex.Checked;
                    cbKind.SelectedIndex = kind;
                }
                finally
                {
                    suppressEvents = false;
                }
                // The schema is not applied yet, because the combo may not list it before a
                // catalog is installed.
                pendingSearchSchema = schema;
            }
            catch (Exception ex)
            {
                pendingSessionState = null;
                try { hostServices.Log.Warn(StringTable.Text316() + ex.GetType().Name); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Ends the pending session. A schema no longer present makes ChooseSchema return false and
        /// leaves the combo as RebuildFilterLists set it.
        /// </summary>
        private void ApplyPendingSchema()
        {
            pendingSessionState = null;
            string schema = pendingSearchSchema;
            pendingSearchSchema = null;     // the schema combo now offers it
            if (schema != null)
            {
                ChooseSchema(schema);
            }
        }

        private static string SessionEscape(string s)
        {
            // Chained replacements. SessionUnescape applies the inverse replacements in reverse
            // order.
            return (s ?? string.Empty).Replace(StringTable.Text317(), StringTable.Text318()).Replace(StringTable.Text275(), StringTable.Text319()).Replace(StringTable.Text320(), StringTable.Text321()).Replace(StringTable.Text322(), StringTable.Text323());
        }

        private static string SessionUnescape(string s)
        {
            return s.Replace(StringTable.Text323(), StringTable.Text322()).Replace(StringTable.Text321(), StringTable.Text320()).Replace(StringTable.Text319(), StringTable.Text275()).Replace(StringTable.Text318(), StringTable.Text317());
        }
    }
}
