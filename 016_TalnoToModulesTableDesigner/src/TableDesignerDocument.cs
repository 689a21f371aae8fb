/*
 * Hosts a set of independent table-designer tabs inside one shell, giving each tab its own
 * backend, model and view built from the host services and the current connection. The constructor
 * wires shell events and metadata events, starts loading the table list and then handles the
 * opening request. The loaded list is kept in `objects` and pushed to the shell and to every tab
 * view, and overlapping reloads are merged into a single follow-up load. Status notifications are
 * posted to the UI thread. Restorable tabs are saved as text lines and reopened once, on the first
 * activation after a restore. After disposal, posted callbacks and finished awaits check the
 * `disposed` flag and stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;
using DevExpress.XtraEditors;
using TalnoTo.Contracts;
using SWF=System.Windows.Forms;

namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>
    /// Table-design document: a <see cref="TableDesignerShell"/> of multiple independent
    /// designer tabs. On the left is the table list ("New" tab, open, refresh). On the
    /// right is a stack of designer tabs, each with its own model and view. The document
    /// owns the host wiring: the backend, persistence of restorable tabs, a list reload
    /// after a metadata refresh or a successful create, and the close-unsaved prompt
    /// (one per dirty tab).
    /// </summary>
    public sealed class TableDesignerDocument : IModuleDocument, IDocumentSession, IDocumentTabText,
        IDocumentRequestHandler
    {
        private readonly IHostServices services;
        private readonly TableDesignerShell shell;
        /// <summary>
        /// True while a list load is awaiting; works with `reloadPending` so overlapping reload
        /// requests run one at a time.
        /// </summary>
        private bool loadingList;
        /// <summary>
        /// Parsed restore entries whose first element is "new" or "open"; filled by RestoreState
        /// and set to null once Activated consumes them.
        /// </summary>
        private List<string[]> pendingState;
        /// <summary>
        /// Makes sure the restored tabs are opened at most once.
        /// </summary>
        private bool enumerated;
        private bool disposed;
        /// <summary>
        /// Kept as a field so Dispose can unsubscribe the same delegate instance that was
        /// subscribed.
        /// </summary>
        private readonly EventHandler<MetadataEventArgs> metadataHandler;
        private bool reloadPending;
        private Func<string, SWF.DialogResult> closeQuestionHook;
        private List<ObjectRef> objects = new List<ObjectRef>();
        /// <summary>
        /// Numbers new-table tabs starting at 1: the first new tab gets 1, the second 2, and a
        /// number is not reused after its tab closes.
        /// </summary>
        private int newCounter = 1;
        private EventHandler statusChanged;
        /// <summary>
        /// Index into the restored tab list that should be selected, where -1 means none.
        /// </summary>
        private int pendingActiveTab = -1;
        private bool acceptsRequests = true;

        public TableDesignerDocument(IHostServices services, OpenRequest request)
        {
            this.services = services;
            Connection = request.Connection;
            shell = new TableDesignerShell();
            shell.OpenRequested += (s, r) => OpenTable(r);
            shell.NewRequested += (s, e) => NewTable();
            shell.TabCloseRequested += (s, t) => CloseTab(t);
            shell.ActiveTabChanged += (s, e) => NotifyStateChanged();
            metadataHandler = OnMetadataRefreshCompletedEvent;
            // Subscription failures are swallowed so the document is still built, just without
            // automatic list reloads.
            try
            {
                services.Metadata.RefreshCompleted += metadataHandler;
                services.Metadata.Loaded += metadataHandler;
            }
            catch (Exception) { }
            // Fire-and-forget: the constructor goes on before the list arrives, so tabs opened by
            // the request start with the current list and get the loaded one later from
            // ReloadListAsync.
            ReloadListAsync();
            HandleRequest(request);
        }

        // ---- host wiring --------------------------------------------------------

        internal static T ReadSettingOrDefault<T>(IHostServices h, string key, T fallback)
        {
            // A missing reference-type setting (null) or any exception from the settings store
            // gives back the fallback.
            try { T v = h.Settings.Get<T>(key, null); return v == null ? fallback : v; }
            catch (Exception) { return fallback; }
        }

        private DesignerBackend CreateBackend()
        {
            var conn = Connection;
            // With no connection the provider is null as well.
            var ds = conn == null ? null : services.Database.GetTableDesign(conn.Type);
            return new DesignerBackend
            {
                Connection = conn,
                Provider = ds,
                OpenConnection = ct => services.Database.OpenConnectionAsync(conn, ct),
                Log = m => { try { services.Log.Info(m); } catch (Exception) { } },
                QuoteAll = () => ReadSettingOrDefault(services, TableDesignerSettings.QuoteAllKey, true),
                ValidateOnDatabase = () =>
                    ReadSettingOrDefault(services, TableDesignerSettings.ValidateKey, true),
                ValidateTimeoutSeconds = () =>
                    ReadSettingOrDefault(services, TableDesignerSettings.ValidateTimeoutKey, 15),
                ApplyTimeoutSeconds = () =>
                    ReadSettingOrDefault(services, TableDesignerSettings.ApplyTimeoutKey, 30),
                RowCountThreshold = () =>
                    ReadSettingOrDefault(services, TableDesignerSettings.RowCountSkipKey, 5000000),
                DefaultSchema = () => conn != null && conn.Type == ConnectionType.SqlServer
                    ? ReadSettingOrDefault(services, TableDesignerSettings.DefaultSchemaSqlServerKey, "dbo")
                    : TableDesignerModel.DefaultSchemaOf(conn == null ? ConnectionType.SqlServer : conn.Type),
                ListTables = async () =>
                {
                    // ConfigureAwait(false) is acceptable here because the continuation only
                    // builds and sorts a list and touches no UI.
                    var objs = await services.Metadata.GetObjectsAsync(conn, ObjectKinds.Tables).ConfigureAwait(false);
                    var refs = objs.Select(o => o.ToRef()).ToList();
                    // Case-insensitive order by schema, then name, the same order the document
                    // list uses.
                    return refs.OrderBy(o => o.Schema, StringComparer.OrdinalIgnoreCase)
                        .ThenBy(o => o.Name, StringComparer.OrdinalIgnoreCase).ToList();
                },
            };
        }

        private async void ReloadListAsync()
        {
            if (Connection == null) return;
            // Merges overlapping requests: any number of calls made during a load set one flag,
            // and the finally block runs exactly one more load.
            if (loadingList) { reloadPending = true; return; }
            loadingList = true;
            shell.SetListStatus("Loading tables...");
            try
            {
                // ConfigureAwait(true) resumes on the captured context, which the shell and view
                // updates below need.
                var objs = await services.Metadata.GetObjectsAsync(Connection, ObjectKinds.Tables).ConfigureAwait(true);
                objects = objs.Select(o => o.ToRef())
                    .OrderBy(o => o.Schema, StringComparer.OrdinalIgnoreCase)
                    .ThenBy(o => o.Name, StringComparer.OrdinalIgnoreCase).ToList();
                // The document may have been disposed during the await, so the shell is no longer
                // touched.
                if (disposed) return;
                shell.SetTables(objects);
                foreach (var t in shell.Tabs) t.View.SetKnownTables(objects);
            }
            catch (Exception ex)
            {
                // On failure the previous `objects` list stays as it was and only the status text
                // changes.
                if (!disposed) shell.SetListStatus("Could not load tables: " + ex.Message);
            }
            finally
            {
                loadingList = false;
                // The follow-up load starts only after `loadingList` is cleared, so it is not
                // merged into itself.
                if (reloadPending && !disposed) { reloadPending = false; ReloadListAsync(); }
            }
        }

        // ---- Designer shell API (tab multiplexing over the single-tab document) --

        /// <summary>The shell holding every designer tab.</summary>
        public TableDesignerShell Shell { get { return shell; } }

        public IReadOnlyList<TableDesignerTab> Tabs { get { return shell.Tabs; } }

        public TableDesignerTab ActiveTab { get { return shell.ActiveTab; } }

        public TableDesignerModel ActiveModel { get { var t = shell.ActiveTab; return t == null ? null : t.Model; } }

        public TableDesignerView ActiveView { get { var t = shell.ActiveTab; return t == null ? null : t.View; } }

        /// <summary>Active tab's model (a new tab is opened when none exists) — compatibility accessor.</summary>
        public TableDesignerModel Model { get { return ActiveOrNew().Model; } }

        /// <summary>Active tab's view (a new tab is opened when none exists) — compatibility accessor.</summary>
        public TableDesignerView DesignerView { get { return ActiveOrNew().View; } }

        private TableDesignerTab ActiveOrNew()
        {
            // With no active tab this opens a plain tab: no table is opened, StartNew is not
            // called and NewNumber is 0.
            return shell.ActiveTab ?? OpenTableInternal(null, false);
        }

        /// <summary>
        /// Open an existing table in its own designer tab, or select the tab that
        /// already shows it.
        /// </summary>
        public TableDesignerTab OpenTable(ObjectRef table)
        {
            if (table == null) return null;
            // A table that is already open is selected instead of being opened twice.
            var existing = shell.FindTab(table);
            if (existing != null) { shell.SelectTab(existing); return existing; }
            return OpenTableInternal(table, false);
        }

        /// <summary>New-table task — always a dedicated tab.</summary>
        public TableDesignerTab NewTable()
        {
            return OpenTableInternal(null, true);
        }

        private TableDesignerTab OpenTableInternal(ObjectRef open, bool isNew)
        {
            var backend = CreateBackend();
            var model = new TableDesignerModel(backend);
            var view = new TableDesignerView(services, model, Connection);
            view.SetKnownTables(objects);
            view.SetShell(shell);
            var tab = new TableDesignerTab { Model = model, View = view, Requested = open };
            tab.NewNumber = isNew ? newCounter++ : 0;
            // The handler captures this tab, so each model reports changes for its own tab.
            model.Changed += (s, e) => OnDesignerModelChanged(tab);
            // A close asked for by the view removes the tab directly, without the unsaved-changes
            // prompt.
            view.CloseRequested += (s, e) => RemoveTab(tab);
            shell.AddTab(tab);
            // Opening or starting is deferred until the view reports that it is ready.
            if (open != null) view.WhenReady(() => view.OpenTable(open));
            else if (isNew) view.WhenReady(() => view.StartNew());
            NotifyStateChanged();
            return tab;
        }

        private void OnDesignerModelChanged(TableDesignerTab tab)
        {
            if (disposed) return;
            // Handled on the UI thread; `disposed` is checked again inside because disposal can
            // happen between posting and running.
            services.Ui.Post(() =>
            {
                if (disposed) return;
                var nowNew = tab.Model.State == DesignerState.Ready && tab.Model.IsNew;
                // A create is detected as a change from new to existing: if WasNew was true and
                // the model is now Ready with IsNew false, created is true and WasNew becomes
                // false, so the list reloads once.
                var created = tab.WasNew && tab.Model.State == DesignerState.Ready && !tab.Model.IsNew;
                tab.WasNew = nowNew;
                // A successful create reloads the table list.
                if (created) ReloadListAsync();
                shell.RefreshMarks();
                NotifyStateChanged();
            });
        }

        // ---- tab close (explicit per-tab) ---------------------------------------

        private void RemoveTab(TableDesignerTab tab)
        {
            // The tab leaves the shell before its view is disposed.
            shell.RemoveTab(tab);
            tab.View.Dispose();
            NotifyStateChanged();
        }

        public bool CloseTab(TableDesignerTab tab)
        {
            // Returns false for a null tab or when the prompt does not allow the close.
            if (tab == null || !ConfirmTabClose(tab)) return false;
            RemoveTab(tab);
            return true;
        }

        /// <summary>Per-tab close-unsaved confirmation hook (non-breaking seam).</summary>
        public Func<string, SWF.DialogResult> CloseQuestionHook { get { return closeQuestionHook; } set { closeQuestionHook = value; } }
        private bool ConfirmTabClose(TableDesignerTab t)
        {
            // A clean tab closes without any prompt.
            if (!t.IsDirty) return true;
            // Yes applies its design and keeps it open; No closes the tab;
            // no edits → silent close.
            var question = "\"" + t.BaseTitle + "\" has unsaved changes.\nSave them before closing?";
            // When set, the hook replaces the message box; the box defaults to its third button,
            // Cancel.
            var answer = closeQuestionHook != null
                ? closeQuestionHook(question)
                : XtraMessageBox.Show(shell.FindForm(), question, "Table",
                    SWF.MessageBoxButtons.YesNoCancel, SWF.MessageBoxIcon.Warning, SWF.MessageBoxDefaultButton.Button3);
            // Yes starts an apply (or shows why it cannot apply yet) but keeps the tab open;
            // Cancel also keeps it open.
            if (answer == SWF.DialogResult.Yes)
            {
                shell.SelectTab(t); // so the result is visible
                if (t.View.ApplyAllowed) t.View.ClickApply();
                else services.Ui.ShowToast("Cannot apply yet: " + ((t.Model.Script.Empty ?? t.Model.ValidityMessage) ?? "waiting") + ".");
            }
            // Only No allows the close.
            return answer == SWF.DialogResult.No;
        }

        // ---- request protocol (tab handler) --------------------------------------

        /// <summary>Whether the document takes open requests.</summary>
        public bool AcceptsRequests
        {
            get { return acceptsRequests; }
            set { acceptsRequests = value; }
        }

        public bool HandleRequest(OpenRequest request)
        {
            // A request that names neither a table nor a new table still returns true without
            // opening anything.
            if (request == null || !AcceptsRequests) return false;
            // A table → own design tab; a new-table task → a new tab.
            var target = request.Arguments != null && request.Arguments.ContainsKey("Table")
                ? request.Arguments["Table"] as ObjectRef : null;
            if (target != null) OpenTable(target);
            else if (request.GetArgument("newTable") == "true") NewTable();
            return true;
        }

        public SWF.Control View { get { return shell; } }

        public ConnectionRef Connection { get; private set; }

        public string Title { get { return "Table"; } }

        public string TabText
        {
            get
            {
                // The dot marker appears when any tab has unsaved edits.
                var stack = shell.Tabs.Any(t => t.IsDirty);
                return stack ? "\u25CF Table" : "Table";
            }
        }

        /// <summary>Active tab's status line, plus the count of other designers and how many of them are edited.</summary>
        public string StatusText
        {
            get
            {
                var active = shell.ActiveTab;
                if (active == null) return "Table designer";
                var others = shell.Tabs.Count - 1;
                // For example, three tabs with one of the two inactive tabs dirty give " ·
                // Designers: 2 others (1 edited)"; the active tab's own dirtiness is not counted.
                var others2 = shell.Tabs.Count(t => t != active && t.IsDirty);
                var extra = others == 0 ? string.Empty
                    : " · Designers: " + (others) + ((others) == 1 ? " other" : " others") +
                        (others2 > 0 ? " (" + Convert.ToString(others2) + " edited)" : string.Empty);
                return active.Model.StatusLine + extra;
            }
        }

        public event EventHandler StatusChanged { add { statusChanged += value; } remove { statusChanged -= value; } }

        private void NotifyStateChanged()
        {
            if (disposed) return;
            // Posted, so subscribers always run on the UI thread after the current work finishes.
            services.Ui.Post(() => RaiseStatusChanged());
        }

        private void RaiseStatusChanged()
        {
            // Copied to a local so an unsubscribe between the check and the call cannot cause a
            // null call.
            var handler = statusChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Lines for the document tab's tooltip: the title, each designer tab and the
        /// connection's database.
        /// </summary>
        public IEnumerable<string> GetTooltipDetails()
        {
            yield return "Table";
            foreach (var t in shell.Tabs)
                yield return t.Title;
            if (Connection != null && !string.IsNullOrEmpty(Connection.DatabaseName))
                yield return "Connection: " + Connection.DatabaseName;
        }

        public bool IsDirty { get { return shell.Tabs.Any(t => t.IsDirty); } }

        public bool CanClose(DocumentCloseReason reason)
        {
            // Closing the document or the application skips the prompts; other reasons prompt for
            // each dirty tab in turn and stop at the first one that does not allow the close.
            if (reason == DocumentCloseReason.DocumentClosed || reason == DocumentCloseReason.ApplicationClosing) return true;
            // A snapshot, so the tabs are not enumerated while the prompts run.
            foreach (var dirty in shell.Tabs.Where(t => t.IsDirty).ToList())
                if (!ConfirmTabClose(dirty)) return false;
            return true;
        }

        // ---- persistence: restorable designer tabs, not in-flight edits ----------

        /// <summary>Persist the restorable designer tabs.</summary>
        public bool RestoreOnStart { get { return true; } }

        public byte[] SaveState()
        {
            // Format is "v2", then "active\t<index>", then one line per tab, e.g.
            // "v2\nactive\t1\nnew\nopen\tdbo\tOrders".
            var lines = new List<string> { "v2" };
            int active = -1, pos = 0;
            foreach (var t in shell.Tabs)
            {
                var target = t.Table;
                if (t.IsNewTable)
                    lines.Add("new");
                else if (target != null)
                    lines.Add("open\t" + (target.Schema ?? string.Empty) + "\t" + target.Name);
                else
                    continue;
                if (t == shell.ActiveTab) active = pos;
                pos++;
            }
            // Nothing restorable gives an empty array, which RestoreState ignores.
            if (pos == 0) return new byte[0];
            // Inserted after the loop because the active index is only known once every tab has
            // been visited.
            lines.Insert(1, "active\t" + Convert.ToString(active));
            return System.Text.Encoding.UTF8.GetBytes(string.Join("\n", lines));
        }

        public void RestoreState(byte[] state)
        {
            if (state == null || state.Length == 0) return;
            var raw = System.Text.Encoding.UTF8.GetString(state).Split('\n');
            pendingState = new List<string[]>();
            if (raw[0] == "v2")
            {
                foreach (var line in raw.Skip(1))
                {
                    var p = line.Split('\t');
                    // An active value that is not a valid integer is ignored and leaves
                    // pendingActiveTab unchanged.
                    if (p[0] == "active" && p.Length >= 2) { int a; if (int.TryParse(p[1], out a)) pendingActiveTab = a; }
                    else if (p[0] == "open" && p.Length >= 3) pendingState.Add(p);
                    else if (p[0] == "new") pendingState.Add(p);
                }
            }
            // v1 (previous minor): the target alone reopens a single tab; else a new table.
            else if (raw[0] == "new") pendingState.Add(new[] { "new" });
            else if (raw[0] == "at" && raw.Length >= 3) pendingState.Add(new[] { "open", raw[1], raw[2] });
        }

        public void Activated()
        {
            // `enumerated` is set only when entries are pending, so an activation with nothing
            // pending does not use up the one-time restore.
            if (enumerated) return;
            if (pendingState == null || pendingState.Count == 0) return;
            enumerated = true;
            // Restored tabs open once, on the first activation.
            var created = new List<TableDesignerTab>();
            foreach (var p in pendingState)
                created.Add(p[0] == "new"
                    ? NewTable()
                    : OpenTable(new ObjectRef(ObjectKind.Table, p[1].Length == 0 ? null : p[1], p[2])));
            pendingState = null;
            if (pendingActiveTab >= 0 && pendingActiveTab < created.Count && created[pendingActiveTab] != null)
                shell.SelectTab(created[pendingActiveTab]);
        }

        public void Deactivated() { }

        // ---- connection changes / removal ----------------------------------------

        public void OnConnectionChanged(ConnectionRef connection)
        {
            // Only the list reloads; open tabs keep backends that captured the previous connection
            // when they were created.
            Connection = connection;
            ReloadListAsync();
        }

        /// <summary>
        /// The list and the open tabs stay as they are; later reloads return early while the
        /// connection is null.
        /// </summary>
        public void OnConnectionRemoved() { Connection = null; }

        public void Dispose()
        {
            // Set first so awaits and posted callbacks that are still pending stop touching the
            // shell.
            disposed = true;
            try { services.Metadata.RefreshCompleted -= metadataHandler; services.Metadata.Loaded -= metadataHandler; } catch (Exception) { }
            // A snapshot, since disposing views may change the shell's tab list; each view's
            // teardown error is caught so the rest are still disposed.
            foreach (var t in shell.Tabs.ToList())
            {
                try { t.View.Dispose(); }
                catch (Exception) { } // teardown errors are tolerated
            }
            shell.Dispose();
        }

        private void OnMetadataRefreshCompletedEvent(object sender, MetadataEventArgs e)
        {
            // Events for other connections, or arriving while no connection is set, are ignored.
            if (Connection == null || e == null || e.ConnectionId != Connection.ConnectionId) return;
            // Reload as a posted operation, not inside the event delivery.
            services.Ui.Post(() =>
            {
                if (!disposed) ReloadListAsync();
            });
        }
    }
}
