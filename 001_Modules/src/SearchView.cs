/*
 * The Search module's main flow. The constructor hooks the host's metadata and settings events,
 * and SetState switches between the no-connection, loading, refreshing, ready and failed panels. A
 * loaded catalog snapshot is installed by InstallCatalog, which then runs RunSearch. RunSearch
 * searches the catalog synchronously and can start an asynchronous code scan: worker threads park
 * hits through Debounce, MergeTick merges them on the UI thread, and searchVersion makes results
 * of superseded searches be discarded. Controls are changed in code with suppressEvents set, so
 * their handlers do not start searches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Resources;
using DevExpress.XtraEditors;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Search
{
    // The Search module's UI: searches the loaded database metadata (names, columns,
    // parameters and object code), lists the matches and shows the selected object's details.
    public partial class SearchView : XtraUserControl
    {
        public const string QueryExecutorId = "ezsql.queryexecutor";

        public const string TableDesignerId = "ezsql.tabledesigner";
        public const string NavigatorId = "ezsql.navigator";

        /// <summary>
        /// Null when the parameterless constructor is used. Most operations return early or fall
        /// back without it.
        /// </summary>
        private readonly IHostServices hostServices;
        private ConnectionRef activeConnection;
        /// <summary>
        /// Null until InstallCatalog gets one. IsReady requires it.
        /// </summary>
        private DatabaseSnapshot snapshot;
        private SearchState currentState = SearchState.NoConnection;
        /// <summary>
        /// Guards StartOnce. Before it runs, Retarget only updates the state.
        /// </summary>
        private bool started;
        /// <summary>
        /// While true, control event handlers return without searching or saving.
        /// </summary>
        private bool suppressEvents;
        private SearchResults searchResults = new SearchResults();
        private List<ResultRow> rows = new List<ResultRow>();
        /// <summary>
        /// Incremented atomically by each RunSearch and read with Interlocked from callbacks, so
        /// scan results compare against the latest search.
        /// </summary>
        private long searchVersion;                                // search version guard
        /// <summary>
        /// Non-null exactly while a scan is considered running. CodeRunning and CanCancel report
        /// this.
        /// </summary>
        private CancellationTokenSource codeCancellation;          // running code search
        /// <summary>
        /// Default 64 MB until the constructor sizes it from settings when a host is present.
        /// </summary>
        private DefinitionCache definitionCache = new DefinitionCache(64L * 1024 * 1024);
        private long definitionsVersion;                           // metadata version the cache was built at
        /// <summary>
        /// Guards pendingHits, mergeScheduled and pendingVersion, which are shared between scan
        /// workers and the UI thread.
        /// </summary>
        private readonly object pendingLock = new object();
        private List<KeyValuePair<DbObject, List<CodeLineHit>>> pendingHits = new List<KeyValuePair<DbObject, List<CodeLineHit>>>();
        /// <summary>
        /// True while a MergeTick is queued on the UI thread.
        /// </summary>
        private bool mergeScheduled;
        private long pendingVersion;                               // search version of the parked hits
        /// <summary>
        /// Summary of the last finished scan. It is reset to null by every search.
        /// </summary>
        private CodeSearchSummary lastCodeSummary;
        private string lastError;                                  // last error text
        /// <summary>
        /// Reset when the connection changes or a refresh succeeds, so system definitions are
        /// fetched again.
        /// </summary>
        private bool definitionsLoaded;                            // definitions already downloaded
        // Object type combo entries, in SearchKind order (kind = index).
        private static readonly string[] KindNames =
        {
            StringTable.Text324(),
            StringTable.Text325(),
            StringTable.Text326(),
            StringTable.Text327(),
            StringTable.Text328(),
            StringTable.Text329(),
            StringTable.Text330(),
            StringTable.Text331(),
            StringTable.Text332(),
        };

        /// <summary>
        /// Fills the combos but wires no host, no events and no loading.
        /// </summary>
        public SearchView() : this(null, null)
        {
        }

        public SearchView(IHostServices services, ConnectionRef connection)
        {
            InitializeComponent();
            hostServices = services;
            activeConnection = connection;

            // Runs before the host check, so the combos are filled in both constructors.
            BuildKindList();
            txtSearch.InnerEdit.Properties.NullValuePrompt = StringTable.Text102();
            txtSearch.InnerEdit.Properties.NullValuePromptShowForEmptyValue = true;

            if (hostServices == null)
            {
                // Without a host, nothing below is wired.
                return;
            }

            definitionCache = new DefinitionCache(CacheBudget());
            // The setting is in milliseconds, with a minimum of 200: 600 gives 0.6 s, and 100 is
            // raised to 200, giving 0.2 s.
            txtSearch.WaitTime = Math.Max(200, ReadSetting(StringTable.Text46(), 600)) / 1000f;
            // Every edit cancels a running scan at once; the new search waits for the text box
            // delay.
            txtSearch.InnerEdit.TextChanged += FilterBox_TextChanged;
            // Restoring the tick must not write the setting back or start a search.
            suppressEvents = true;
            try
            {
                chkSystem.Checked = ReadSetting(StringTable.Text49(), false);
            }
            finally
            {
                suppressEvents = false;
            }

            // Removed again in Detach.
            hostServices.Metadata.RefreshStarted += OnRefreshStarted;
            hostServices.Metadata.RefreshProgress += OnRefreshProgress;
            hostServices.Metadata.RefreshCompleted += OnRefreshCompleted;
            hostServices.Settings.Changed += OnSettingsChanged;

            // Only the state is set here; loading starts in StartOnce.
            SetState(connection == null ? SearchState.NoConnection : SearchState.Loading, null);
            RestoreSplitterPosition();
        }

        public SearchState State { get { return currentState; } }

        public bool IsReady { get { return currentState == SearchState.Ready && snapshot != null; } }

        public ConnectionRef Connection { get { return activeConnection; } }

        // Raised when the state, the status texts or the results summary change.
        public event EventHandler StateChanged;

        // Connection / database and the match count — shared by the information bar and the status bar.
        public string StatusLine
        {
            get
            {
                // Without a connection, only the fixed no-connection text is returned.
                if (activeConnection == null)
                {
                    return StringTable.Text103();
                }
                string where = activeConnection.ConnectionName + (string.IsNullOrEmpty(activeConnection.DatabaseName) ? string.Empty : StringTable.Text104() + activeConnection.DatabaseName);
                if (currentState == SearchState.Loading)
                {
                    return where + StringTable.Text105();
                }
                // The match count is appended only when the catalog is ready and the search text
                // is not blank.
                if (IsReady && txtSearch.Text.Trim().Length > 0)
                {
                    where = where + StringTable.Text104() + searchResults.Count.ToString(StringTable.Text106()) + (searchResults.Count == 1 ? StringTable.Text108() : StringTable.Text107());
                }
                return where;
            }
        }

        // ---- test seams ---------------------------------------------------------------------

        public string StateText
        {
            get
            {
                // Precedence: banner first, then the message label, then the loading description.
                if (pnlBanner.Visible)
                {
                    return lblBanner.Text;
                }
                if (lblState.Visible)
                {
                    return lblState.Text;
                }
                if (ppLoading.Visible)
                {
                    return ppLoading.Description;
                }
                return string.Empty;
            }
        }

        public bool LoadingPanelVisible { get { return pnlStateHost.Visible && ppLoading.Visible; } }

        public bool MessagePanelVisible { get { return pnlStateHost.Visible && lblState.Visible; } }

        public bool BannerVisible { get { return pnlBanner.Visible; } }

        public bool RetryVisible { get { return pnlStateHost.Visible && btnRetry.Visible; } }

        public bool SearchScreenVisible { get { return scResults.Visible && pnlControls.Visible; } }

        // ---- tiny helpers ---------------------------------------------------------------------

        internal T ReadSetting<T>(string key, T fallback)
        {
            try
            {
                // A missing host, a failing read, or a null value all return the fallback.
                T v = hostServices.Settings.Get<T>(key, null);
                return v == null ? fallback : v;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        // Control.Invoke/BeginInvoke throw until the handle exists, and throw
        // ObjectDisposedException after the window closed; events from the metadata
        // service and the code-search progress arrive from worker threads, so every
        // cross-thread delivery goes through here.
        private void Ui(Action action)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // Before the handle exists, the call is dropped.
                if (!IsHandleCreated)
                {
                    return;
                }
                try
                {
                    BeginInvoke(action);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
            else
            {
                // Calls made on the UI thread run at once instead of being queued.
                action();
            }
        }

        private void RaiseStateChanged()
        {
            // Copied to a local, so a handler removed between the check and the call cannot make
            // it null.
            EventHandler h = StateChanged;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        // ---- lifecycle ---------------------------------------------------------------------

        public void StartOnce()
        {
            // Runs only once, and never after disposal.
            if (started || IsDisposed)
            {
                return;
            }
            started = true;
            LoadCatalog();
        }

        /// <summary>
        /// In order: stop the scan, switch the connection, and drop the snapshot, the definitions
        /// and the results. Before StartOnce, only the state is updated.
        /// </summary>
        public void Retarget(ConnectionRef connection)
        {
            CancelCode();
            activeConnection = connection;
            snapshot = null;
            definitionsLoaded = false;
            definitionCache.Clear();
            ClearResults();
            if (!started)
            {
                SetState(connection == null ? SearchState.NoConnection : SearchState.Loading, null);
                return;
            }
            LoadCatalog();
        }

        public void Detach()
        {
            // The scan is cancelled even without a host. The event unsubscriptions mirror the
            // constructor.
            CancelCode();
            if (hostServices == null)
            {
                return;
            }
            hostServices.Metadata.RefreshStarted -= OnRefreshStarted;
            hostServices.Metadata.RefreshProgress -= OnRefreshProgress;
            hostServices.Metadata.RefreshCompleted -= OnRefreshCompleted;
            hostServices.Settings.Changed -= OnSettingsChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancels the scan, saves the splitter if the user moved it, and disposes the
                // editor before the components.
                CancelCode();
                SaveSplitterPosition();
                DisposeEditor();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the state panel centred when the view is resized.
            CenterTransient();
        }

        // ---- load ---------------------------------------------------------------------

        private void LoadCatalog()
        {
            // An already loaded snapshot is installed at once, with the banner if a refresh is
            // still running. Otherwise the view waits in Loading and starts a refresh only if none
            // is running; RefreshCompleted installs the result.
            if (activeConnection == null)
            {
                SetState(SearchState.NoConnection, null);
                return;
            }
            if (hostServices.Metadata.GetLoaded(activeConnection) != null)
            {
                InstallCatalog();
                if (hostServices.Metadata.IsRefreshing(activeConnection))
                {
                    ShowRefreshing(StringTable.Text109());
                }
                return;
            }

            SetState(SearchState.Loading, null);
            if (!hostServices.Metadata.IsRefreshing(activeConnection))
            {
                StartRefresh();
            }
        }

        // Errors are reported via RefreshCompleted, which is already handled — the
        // task-level exception is only observed here.
        private void StartRefresh()
        {
            // Resets the loading description before the refresh reports progress.
            ppLoading.Description = StringTable.Text110();
            hostServices.Metadata.RefreshAsync(activeConnection).ContinueWith(t => { var ignore = t.Exception; },
                TaskContinuationOptions.OnlyOnFaulted);
        }

        private bool IsOurs(MetadataEventArgs e)
        {
            // Events for other connections are ignored; connections are compared by id.
            return activeConnection != null && e.Connection != null && e.Connection.ConnectionId == activeConnection.ConnectionId;
        }

        private void OnRefreshStarted(object sender, MetadataEventArgs e)
        {
            if (!IsOurs(e) || IsDisposed)
            {
                return;
            }
            // The event can arrive on a worker thread, so the state change is marshalled.
            Ui(ShowRefreshStarted);
        }

        private void OnRefreshProgress(object sender, MetadataEventArgs e)
        {
            if (!IsOurs(e) || IsDisposed)
            {
                return;
            }
            Ui(delegate
            {
                // The step text, or a default, plus the percentage when it is above 0. It goes to
                // the banner while refreshing and to the loading panel while loading; other states
                // ignore it.
                string text = (string.IsNullOrEmpty(e.Step) ? StringTable.Text336() : e.Step) + (e.Percent > 0 ? StringTable.Text337() + e.Percent.ToString() + StringTable.Text338() : string.Empty);
                if (currentState == SearchState.Refreshing)
                {
                    lblBanner.Text = StringTable.Text339() + text;
                }
                else if (currentState == SearchState.Loading)
                {
                    ppLoading.Description = text;
                }
            });
        }

        private void OnRefreshCompleted(object sender, MetadataEventArgs e)
        {
            if (!IsOurs(e) || IsDisposed)
            {
                return;
            }
            Ui(delegate
            {
                if (e.Success)
                {
                    // A successful refresh invalidates cached definitions and the
                    // system-definitions flag before reinstalling.
                    definitionCache.Clear();
                    definitionsLoaded = false;
                    InstallCatalog();
                }
                else if (snapshot != null)
                {
                    // Keep the old catalog searchable.
                    SetState(SearchState.Ready, null);
                }
                else
                {
                    // Only a failure with no earlier catalog leaves the search screen.
                    lastError = e.Message;
                    SetState(SearchState.Failed, e.Message);
                }
            });
        }

        private void InstallCatalog()
        {
            // If the service has no snapshot yet, the view goes back to Loading.
            snapshot = hostServices.Metadata.GetLoaded(activeConnection);
            if (snapshot == null)
            {
                SetState(SearchState.Loading, null);
                return;
            }
            // The schema list is rebuilt before the pending schema is applied, so the schema can
            // be found in the combo.
            RebuildFilterLists();
            if (pendingSessionState != null)
            {
                ApplyPendingSchema();
            }
            SetState(SearchState.Ready, null);

            // With system objects ticked, their definitions are made available before the first
            // search.
            if (chkSystem.Checked)
            {
                EnsureDefinitions(() => RunSearch(false));
            }
            else
            {
                RunSearch(false);
            }
        }

        // Loads the system-object definitions once (when the snapshot lacks them) before
        // running the given action.
        private void EnsureDefinitions(Action then)
        {
            // Runs the action at once when there is nothing to fetch. A snapshot that already has
            // system objects is marked loaded.
            if (snapshot == null || definitionsLoaded || snapshot.SystemObjects != null)
            {
                definitionsLoaded = true;
                then();
                return;
            }
            ConnectionRef c = activeConnection;
            lblSummary.Text = StringTable.Text111();
            // The continuation runs whether the load succeeded or not, and then runs the action in
            // either case.
            hostServices.Metadata.EnsureLoadedAsync(c, new MetadataScope { Kind = MetadataScopeKind.DefinitionsOnly }).ContinueWith(delegate
            {
                Ui(delegate
                {
                    // A connection switch during the load makes the result be dropped.
                    if (c != activeConnection)
                    {
                        return;
                    }
                    definitionsLoaded = true;
                    // Keeps the old snapshot if the service returns none.
                    snapshot = hostServices.Metadata.GetLoaded(c) ?? snapshot;
                    then();
                });
            });
        }

        // Pane states. The result area is hidden while the state panel shows.
        private void SetState(SearchState state, string message)
        {
            // Ready shows the search screen enabled. Refreshing shows it disabled, under the
            // banner. Loading shows the progress panel with Cancel. NoConnection and Failed show
            // the message, and Failed also shows Retry.
            currentState = state;
            bool show = state == SearchState.Ready || state == SearchState.Refreshing;
            scResults.Visible = show;
            pnlControls.Visible = show;
            pnlControls.Enabled = state == SearchState.Ready;
            pnlStateHost.Visible = !show;

            pnlBanner.Visible = state == SearchState.Refreshing;
            scResults.Enabled = state == SearchState.Ready;
            ppLoading.Visible = state == SearchState.Loading;
            btnCancel.Visible = state == SearchState.Loading;
            lblState.Visible = state == SearchState.NoConnection || state == SearchState.Failed;
            btnRetry.Visible = state == SearchState.Failed;
            if (state == SearchState.NoConnection)
            {
                lblState.Text = StringTable.Text112();
            }
            else if (state == SearchState.Failed)
            {
                // The failure text is prefixed to the message from the failed refresh.
                lblState.Text = StringTable.Text113() + message;
            }

            // Re-centres the state panel, then notifies listeners.
            CenterTransient();
            RaiseStateChanged();
        }

        // Keep the (possibly stale) catalog searchable while a reload is in flight.
        private void ShowRefreshing(string bannerText)
        {
            SetState(SearchState.Refreshing, null);
            // The banner text is set after SetState has made the banner visible.
            lblBanner.Text = bannerText;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (activeConnection != null && hostServices != null)
            {
                // The outcome of the cancel arrives through RefreshCompleted.
                hostServices.Metadata.CancelRefresh(activeConnection);
            }
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            if (activeConnection == null)
            {
                return;
            }
            // Shows the loading panel before starting a new refresh.
            SetState(SearchState.Loading, null);
            StartRefresh();
        }

        // Centers the state panel horizontally and vertically in its host.
        private void CenterTransient()
        {
            // Example: a 1000x500 host and a 480x180 panel give left 260 and top 160. Both values
            // are clamped at 0 when the host is smaller than the panel.
            pnlState.Left = Math.Max(0, (pnlStateHost.ClientSize.Width - pnlState.Width) / 2);
            pnlState.Top = Math.Max(0, (pnlStateHost.ClientSize.Height - pnlState.Height) / 2);
        }

        private void StateHost_SizeChanged(object sender, EventArgs e) { CenterTransient(); }

        // ---- query building ---------------------------------------------------------------------

        private void BuildKindList()
        {
            suppressEvents = true;
            try
            {
                // Kind entries follow SearchKind order, so index 0 is SearchKind value 0.
                cbKind.Properties.Items.Clear();
                foreach (string name in KindNames)
                {
                    cbKind.Properties.Items.Add(name);
                }
                cbKind.SelectedIndex = 0;
                // Until a catalog is installed, the schema combo offers only the all-schemas
                // entry.
                cbSchema.Properties.Items.Clear();
                cbSchema.Properties.Items.Add(StringTable.Text114());
                cbSchema.SelectedIndex = 0;
            }
            finally
            {
                suppressEvents = false;
            }
        }

        private void RebuildFilterLists()
        {
            // Remembered by text, so the same schema stays selected after the list is rebuilt. If
            // it is gone, the selection falls back to all schemas.
            string lastSchema = SelectedSchema;

            suppressEvents = true;
            try
            {
                cbSchema.Properties.Items.Clear();
                cbSchema.Properties.Items.Add(StringTable.Text114());
                foreach (string schema in MetadataSearch.Schemas(snapshot))
                {
                    cbSchema.Properties.Items.Add(schema);
                }
                int back = lastSchema == null ? 0 : cbSchema.Properties.Items.IndexOf(lastSchema);
                cbSchema.SelectedIndex = back < 0 ? 0 : back;
            }
            finally
            {
                suppressEvents = false;
            }
        }

        // Schema combo value: null = all schemas.
        public string SelectedSchema
        {
            // Index 0 is the all-schemas entry and maps to null.
            get { return cbSchema.SelectedIndex <= 0 ? null : cbSchema.Text; }
        }

        public SearchKind SelectedKind
        {
            // The combo index is cast directly to SearchKind; no selection (-1) maps to Any.
            get { return cbKind.SelectedIndex >= 0 ? (SearchKind)cbKind.SelectedIndex : SearchKind.Any; }
        }

        // Items of the schema combo — the test seam for its choices.
        public IList<string> SchemaTexts { get { return cbSchema.Properties.Items.Cast<object>().Select(i => i.ToString()).ToList(); } }

        // Same for the object-type combo.
        public IList<string> KindBoxTexts { get { return cbKind.Properties.Items.Cast<object>().Select(i => i.ToString()).ToList(); } }

        public SearchIn SearchInFlags
        {
            get
            {
                // Zero when nothing is ticked; RunSearch then clears the results.
                SearchIn n = 0;
                if (chkName.Checked) n |= SearchIn.Name;
                if (chkColumn.Checked) n |= SearchIn.Column;
                if (chkParameter.Checked) n |= SearchIn.Parameter;
                if (chkCode.Checked) n |= SearchIn.Code;
                return n;
            }
        }

        public SearchOptions MatchOptions
        {
            get
            {
                // Wildcards is off whenever regex is on. The regex timeout is read in seconds,
                // with a default of 2 and a minimum of 1.
                return new SearchOptions
                {
                    WholeWord = chkWholeWord.Checked,
                    MatchCase = chkMatchCase.Checked,
                    Wildcards = chkWildcards.Checked && !chkRegex.Checked,
                    Regex = chkRegex.Checked,
                    RegexTimeout = System.TimeSpan.FromSeconds(Math.Max(1, ReadSetting(StringTable.Text69(), 2))),
                };
            }
        }

        private ObjectSearchRequest BuildRequest()
        {
            // MaxResults comes from settings, defaults to 5000, and is never below 100.
            return new ObjectSearchRequest
            {
                Text = txtSearch.Text,
                Options = MatchOptions,
                In = SearchInFlags,
                Kind = SelectedKind,
                Schema = SelectedSchema,
                IncludeSystem = chkSystem.Checked,
                MaxResults = Math.Max(100, ReadSetting(StringTable.Text52(), 5000)),
            };
        }

        private void Options_Changed(object sender, EventArgs e)
        {
            if (suppressEvents)
            {
                return;
            }
            // Ticking wildcards unticks regex with events suppressed, so Regex_Checked does not
            // start a second search.
            if (chkWildcards.Checked && chkRegex.Checked)
            {
                suppressEvents = true;
                try
                {
                    chkRegex.Checked = false;
                }
                finally
                {
                    suppressEvents = false;
                }
            }
            FiltersChanged(sender, e);
        }

        private void Regex_Checked(object sender, EventArgs e)
        {
            if (suppressEvents)
            {
                return;
            }
            // The mirror of Options_Changed: ticking regex unticks wildcards, and only one search
            // runs.
            if (chkRegex.Checked && chkWildcards.Checked)
            {
                suppressEvents = true;
                try
                {
                    chkWildcards.Checked = false;
                }
                finally
                {
                    suppressEvents = false;
                }
            }
            FiltersChanged(sender, e);
        }

        // The system-objects tick saves the setting immediately — it is the setting.
        private void SystemObjects_Changed(object sender, EventArgs e)
        {
            if (suppressEvents || hostServices == null)
            {
                return;
            }
            try
            {
                // Written only when the value differs, so a tick change that came from
                // OnSettingsChanged does not write the setting back.
                if (ReadSetting(StringTable.Text49(), false) != chkSystem.Checked)
                {
                    hostServices.Settings.Set(StringTable.Text49(), chkSystem.Checked, null);
                }
            }
            catch (Exception)
            {
            }
            // Before the catalog is ready, only the setting is stored.
            if (!IsReady)
            {
                return;
            }
            if (chkSystem.Checked)
            {
                EnsureDefinitions(() => RunSearch(true));
            }
            else
            {
                RunSearch(true);
            }
        }

        private void FiltersChanged(object sender, EventArgs e)
        {
            if (suppressEvents)
            {
                return;
            }
            if (IsReady)
            {
                RunSearch(true);
            }
            else
            {
                // When no catalog is ready, listeners are still told, so status texts can update.
                RaiseStateChanged();
            }
        }

        // A setting changed in the options.
        private void OnSettingsChanged(object sender, string key)
        {
            // May be raised on any thread, so the handling is marshalled. Only three keys are
            // handled.
            if (IsDisposed)
            {
                return;
            }
            Ui(delegate
            {
                if (key == StringTable.Text46())
                {
                    txtSearch.WaitTime = Math.Max(200, ReadSetting(StringTable.Text46(), 600)) / 1000f;
                }
                else if (key == StringTable.Text49())
                {
                    bool v = ReadSetting(StringTable.Text49(), false);
                    if (chkSystem.Checked != v)
                    {
                        chkSystem.Checked = v;          // triggers SystemObjects_Changed → a search
                    }
                }
                else if (key == StringTable.Text67())
                {
                    // Replaces the cache and drops its entries. A running scan keeps the instance
                    // it was given.
                    definitionCache = new DefinitionCache(CacheBudget());
                }
            });
        }

        // Drops the cached definitions when the metadata definitions version changed.
        private void SyncDefinitionsVersion()
        {
            // A failing host leaves the cache as it is.
            long version;
            try
            {
                version = hostServices.Metadata.DefinitionsVersion;
            }
            catch (Exception)
            {
                return;
            }
            if (version == definitionsVersion)
            {
                return;
            }
            definitionsVersion = version;
            definitionCache.Clear();
            // Cleared so the shown script reloads from the new definitions.
            detailCacheKey = null;
        }

        // Size of the definition cache in bytes.
        private long CacheBudget()
        {
            // The setting is in megabytes, with a minimum of 1: the default 64 gives 67,108,864
            // bytes.
            return Math.Max(1, ReadSetting(StringTable.Text67(), 64)) * 1048576L;
        }

        // ---- search box ---------------------------------------------------------------------

        private void SearchBox_TextWaitEnded(string text, int delay)
        {
            // Both text-box events run a full search, code scan included.
            if (!suppressEvents)
            {
                RunSearch(true);
            }
        }

        private void SearchBox_TextSecured(string text)
        {
            if (!suppressEvents)
            {
                RunSearch(true);
            }
        }

        private void FilterBox_TextChanged(object sender, EventArgs e)
        {
            // Any edit stops a running scan at once, before the wait delay ends.
            if (!suppressEvents)
            {
                CancelCode();
            }
        }

        private void ShowRefreshStarted()
        {
            // With a catalog, it stays searchable under the banner; without one, the loading panel
            // shows.
            if (snapshot != null)
            {
                ShowRefreshing(StringTable.Text109());
            }
            else
            {
                SetState(SearchState.Loading, null);
            }
        }

        // ---- text search -------------------------------------------------------------------

        private void SearchBtn_Click(object sender, EventArgs e)
        {
            SearchNow();
        }

        public void SearchNow()
        {
            RunSearch(true);
        }

        public long LastSearchMs { get; private set; }

        // Recomputes the results from the catalog. includeCode = also start the
        // asynchronous code scan. The catalog scan is synchronous.
        public void RunSearch(bool includeCode)
        {
            // Each call cancels the running scan and takes a new version. Blank text lists all
            // objects; no ticked scope clears the results; a bad pattern shows an error; otherwise
            // the catalog hits are rendered and a code scan starts or a notice explains why it did
            // not.
            if (!IsReady || IsDisposed)
            {
                return;
            }
            CancelCode();
            long version = Interlocked.Increment(ref searchVersion);
            // Cleared so NoMatchSummary mentions code only for a scan of this search.
            lastCodeSummary = null;
            SetError(null);

            if (txtSearch.Text.Trim().Length == 0)
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                searchResults = MetadataSearch.ListAll(snapshot, BuildRequest());   // list every object
                sw.Stop();
                LastSearchMs = sw.ElapsedMilliseconds;
                lblElapsed.Text = StringTable.Text115() + LastSearchMs.ToString() + StringTable.Text116();
                RenderResults();
                // The notice shows only when the list hit MaxResults.
                Notice(searchResults.Truncated ? StringTable.Text117() + searchResults.MaxResults.ToString(StringTable.Text106()) + StringTable.Text118() : null);
                lblSummary.Text = searchResults.Count == 0 ? StringTable.Text122() : StringTable.Text119() + searchResults.Count.ToString(StringTable.Text106()) + (searchResults.Truncated ? StringTable.Text120() : string.Empty) + StringTable.Text121();
                RaiseStateChanged();
                return;
            }

            SearchIn flags = SearchInFlags;
            // Nothing ticked: no results and a prompt in the summary.
            if (flags == 0)
            {
                ClearResults();
                lblSummary.Text = StringTable.Text123();
                Notice(null);
                return;
            }

            ObjectSearchRequest request = BuildRequest();
            var timer = System.Diagnostics.Stopwatch.StartNew();
            string bad;
            int badAt;
            SearchResults results = MetadataSearch.Run(snapshot, request, out bad, out badAt);
            timer.Stop();

            // The pattern error is shown and the list is emptied. The elapsed label is left
            // unchanged.
            if (bad != null)
            {
                ClearResults();
                SetError(StringTable.Text124() + bad);
                lblSummary.Text = string.Empty;
                Notice(null);
                RaiseStateChanged();
                return;
            }

            LastSearchMs = timer.ElapsedMilliseconds;
            lblElapsed.Text = StringTable.Text115() + LastSearchMs.ToString() + StringTable.Text116();

            searchResults = results;
            RenderResults();
            // A search from catalog installation (includeCode false) shows a notice instead of
            // starting a scan.
            if ((flags & SearchIn.Code) != 0)
            {
                if (includeCode)
                {
                    StartCodeSearch(request, version);
                }
                else
                {
                    Notice(StringTable.Text125());
                }
            }
            else
            {
                Notice(searchResults.Truncated ? StringTable.Text126() + searchResults.MaxResults.ToString(StringTable.Text106()) + StringTable.Text127() : null);
            }
            UpdateSummary();
        }

        /// <summary>
        /// Resets the results, the grid, the summary and the detail area.
        /// </summary>
        private void ClearResults()
        {
            searchResults = new SearchResults();
            RenderResults();
            lblSummary.Text = string.Empty;
            ClearDetails();
        }

        private void SetError(string message)
        {
            lblError.Text = message ?? string.Empty;
            lblError.Visible = !string.IsNullOrEmpty(message);
        }

        private void Notice(string text)
        {
            lblNote.Text = text ?? string.Empty;
            lblNote.Visible = !string.IsNullOrEmpty(text);
        }

        private void UpdateSummary()
        {
            // For blank text, the list-all summary written by RunSearch stays.
            if (txtSearch.Text.Trim().Length == 0)
            {
                return;
            }
            lblSummary.Text = searchResults.Count == 0 ? NoMatchSummary() : searchResults.Summary();
            RaiseStateChanged();
        }

        // No matches: names the fields that were searched.
        private string NoMatchSummary()
        {
            // Code is listed only if a scan finished or is running. Example: with names and code
            // ticked but no scan started, only names are listed.
            List<string> what = new List<string>();
            SearchIn f = SearchInFlags;
            if ((f & SearchIn.Name) != 0) what.Add(StringTable.Text128());
            if ((f & SearchIn.Column) != 0) what.Add(StringTable.Text129());
            if ((f & SearchIn.Parameter) != 0) what.Add(StringTable.Text130());
            if ((f & SearchIn.Code) != 0 && (lastCodeSummary != null || codeCancellation != null)) what.Add(StringTable.Text131());
            if (what.Count == 0)
            {
                return StringTable.Text132();
            }
            return StringTable.Text133() + string.Join(StringTable.Text134(), what) + StringTable.Text135();
        }

        // ---- asynchronous code search --------------------------------------------------

        public bool CodeRunning { get { return codeCancellation != null; } }

        public string CodeProgressText { get { return lblCodeProgress.Text; } }

        public bool CodeProgressVisible { get { return pbCode.Visible; } }

        public string NoteText { get { return lblNote.Visible ? lblNote.Text : string.Empty; } }

        public CodeSearchSummary LastCodeSummary { get { return lastCodeSummary; } }

        public DefinitionCache Cache { get { return definitionCache; } }

        private List<DbObject> CodeUniverse()
        {
            // Four per-kind settings, each true by default, decide which kinds are scanned.
            bool includeKindThree = ReadSetting(StringTable.Text54(), true);
            bool includeKindFour = ReadSetting(StringTable.Text57(), true);
            bool includeKindTwo = ReadSetting(StringTable.Text59(), true);
            bool includeKindFive = ReadSetting(StringTable.Text61(), true);
            return MetadataSearch.Universe(snapshot, SelectedKind, SelectedSchema, false)
                .Where(o =>
                {
                    switch (MetadataSearch.KindOf(o))
                    {
                        case SearchKind.Procedures: return includeKindThree;
                        case SearchKind.Functions: return includeKindFour;
                        case SearchKind.Views: return includeKindTwo;
                        case SearchKind.Triggers: return includeKindFive;
                        // Kinds other than these four, tables included, are never scanned.
                        default: return false;
                    }
                }).ToList();
        }

        private void StartCodeSearch(ObjectSearchRequest request, long version)
        {
            string bad;
            TextMatcher matcher = TextMatcher.Create(request.Text, request.Options, false, out bad);
            // An invalid or empty pattern starts no scan; the catalog search has already reported
            // it.
            if (matcher == null || matcher.IsEmpty)
            {
                return;
            }
            // Runs first, so stale definitions are dropped before the scan reads the cache.
            SyncDefinitionsVersion();
            List<DbObject> jobs = CodeUniverse();
            if (jobs.Count == 0)
            {
                Notice(StringTable.Text136());  // everything filtered away
                return;
            }
            ConnectionRef c = activeConnection;
            var options = new CodeSearchOptions
            {
                Parallel = Math.Max(1, Math.Min(16, ReadSetting(StringTable.Text63(), 4))),
                MaxDefinitionChars = (int)Math.Min(int.MaxValue, Math.Max(16, ReadSetting(StringTable.Text65(), 1024)) * 1024L),
            };
            // Each scan has its own source; Finish disposes it.
            var source = new CancellationTokenSource();
            codeCancellation = source;
            Notice(null);
            Progress(0, jobs.Count);
            RaiseStateChanged();

            Func<DbObject, CancellationToken, Task<string>> fetch = delegate (DbObject o, CancellationToken token)
            {
                // Uses the connection captured when the scan started.
                return hostServices.Metadata.GetDefinitionAsync(c, o.ToRef());
            };
            Action<int, int> showProgress = delegate (int i, int total)
            {
                Ui(delegate
                {
                    // Progress from a superseded or cancelled scan is dropped.
                    if (version != Interlocked.Read(ref searchVersion) || source.IsCancellationRequested)
                    {
                        return;
                    }
                    Progress(i, total);
                });
            };
            // The hits of one object arrive on a worker thread; they are only collected here
            // and merged on the UI thread, so a fast search doesn't redraw the list per hit.
            Action<DbObject, List<CodeLineHit>> addHits = delegate (DbObject o, List<CodeLineHit> h)
            {
                Debounce(version, o, h);
            };

            // The scan runs off the UI thread. The continuation runs on any outcome and hands off
            // to Finish on the UI thread.
            Task.Run(delegate
            {
                return CodeSearcher.RunAsync(jobs, matcher, fetch, definitionCache, options, showProgress, addHits, source.Token);
            }).ContinueWith(t =>
            {
                Ui(delegate
                {
                    Finish(version, source, t);
                });
            });
        }

        private void Progress(int i, int total)
        {
            lblCodeProgress.Visible = pbCode.Visible = true;
            // Example: 3 of 12 gives 25%. With a total of 0 the label shows 100%, while the bar's
            // maximum stays 1.
            pbCode.Properties.Maximum = Math.Max(1, total);
            pbCode.Position = Math.Min(i, Math.Max(1, total));
            lblCodeProgress.Text = (total == 0 ? 100 : i * 100 / total).ToString() + StringTable.Text137() + total.ToString(StringTable.Text106()) + StringTable.Text138();
        }

        // Worker-thread side: park the hits. Only when nothing is parked yet is a UI
        // merge scheduled, so there is at most one scheduled merge at a time.
        private void Debounce(long version, DbObject o, List<CodeLineHit> hits)
        {
            lock (pendingLock)
            {
                // Hits from a newer search discard what was parked for an older one. Hits that
                // arrive late from an older search are dropped.
                if (version != pendingVersion)
                {
                    if (version < pendingVersion)
                    {
                        return;                         // hits of a superseded search
                    }
                    pendingHits = new List<KeyValuePair<DbObject, List<CodeLineHit>>>();
                    pendingVersion = version;
                }
                pendingHits.Add(new KeyValuePair<DbObject, List<CodeLineHit>>(o, hits));
                if (mergeScheduled)
                {
                    return;
                }
                mergeScheduled = true;
            }
            // Called outside the lock, so the lock is not held while the call is marshalled.
            Ui(delegate
            {
                MergeTick(version);
            });
        }

        // UI thread only: merge everything parked and keep the sorted order.
        private void MergeTick(long version)
        {
            List<KeyValuePair<DbObject, List<CodeLineHit>>> batch;
            lock (pendingLock)
            {
                batch = pendingHits;
                pendingHits = new List<KeyValuePair<DbObject, List<CodeLineHit>>>();   // fresh list — the worker may fill it now
                mergeScheduled = false;
                // The version is taken from the parked list, not from the argument.
                version = pendingVersion;               // the search the parked hits belong to
            }
            if (IsDisposed || version != Interlocked.Read(ref searchVersion))   // a newer search started
            {
                return;
            }
            foreach (KeyValuePair<DbObject, List<CodeLineHit>> e in batch)
            {
                // Each parked batch is added, then the results are sorted once.
                searchResults.AddCode(e.Key, e.Value);
            }
            searchResults.Sort();
            RenderResults();
            UpdateSummary();
        }

        // UI thread: search-version guarded (a newer search supersedes a running one).
        private void Finish(long version, CancellationTokenSource source, Task<CodeSearchSummary> t)
        {
            // Cleared only if no newer scan has replaced it. The source is disposed even when this
            // scan was superseded.
            if (ReferenceEquals(codeCancellation, source))
            {
                codeCancellation = null;                // the running scan ended
            }
            source.Dispose();
            if (IsDisposed)
            {
                return;
            }
            if (version != Interlocked.Read(ref searchVersion))
            {
                return;               // superseded by a newer search
            }
            // Flushes hits still parked before the progress is hidden.
            MergeTick(version);               // any hits still parked
            pbCode.Visible = lblCodeProgress.Visible = false;
            if (t.IsFaulted)
            {
                // A faulted scan shows a notice and logs only the exception type name.
                Notice(StringTable.Text139());
                try
                {
                    hostServices.Log.Warn(StringTable.Text140() + t.Exception.GetBaseException().GetType().Name);
                }
                catch (Exception) { }
                RaiseStateChanged();
                return;
            }
            lastCodeSummary = t.Result;
            string note = lastCodeSummary.Note;
            // The truncation text is appended to the scan's own note, joined by a separator only
            // when the note is non-empty.
            if (searchResults.Truncated)
            {
                note = (note.Length > 0 ? note + StringTable.Text104() : string.Empty) + StringTable.Text141() + searchResults.MaxResults.ToString(StringTable.Text106()) + StringTable.Text142();
            }
            Notice(string.IsNullOrEmpty(note) ? null : note);
            UpdateSummary();
            RaiseStateChanged();
        }

        public void CancelCode()
        {
            CancellationTokenSource running = codeCancellation;
            if (running == null)
            {
                return;
            }
            try
            {
                // A source that is already disposed is ignored.
                running.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
            // Cleared at once, so the Finish of this scan does not reset a newer field.
            codeCancellation = null;
            pbCode.Visible = lblCodeProgress.Visible = false;
        }

        // Headless/test helpers: drive the view without real widget input.
        public bool CanCancel { get { return codeCancellation != null; } }

        public void SetSearchText(string text)
        {
            suppressEvents = true;
            try
            {
                // Changes the text without searching or cancelling a scan.
                txtSearch.Text = text ?? string.Empty;
            }
            finally
            {
                suppressEvents = false;
            }
        }

        public string SearchText
        {
            get { return txtSearch.Text; }
        }

        // "Live" input: sets the text like typing, so the box's own events fire.
        public void TypeText(string text)
        {
            // Not suppressed, so the box's change and wait events fire as if typed.
            txtSearch.Text = text ?? string.Empty;
        }

        public void SetSearchIn(bool names, bool columns, bool parameters, bool code)
        {
            suppressEvents = true;
            try
            {
                chkName.Checked = names;
                chkColumn.Checked = columns;
                chkParameter.Checked = parameters;
                chkCode.Checked = code;
            }
            finally
            {
                suppressEvents = false;
            }
        }

        public void SetMatch(bool word, bool matchCase, bool wildcards, bool regex)
        {
            suppressEvents = true;
            try
            {
                chkWholeWord.Checked = word;
                chkMatchCase.Checked = matchCase;
                // Wildcards is forced off when regex is on.
                chkWildcards.Checked = wildcards && !regex;
                chkRegex.Checked = regex;
            }
            finally
            {
                suppressEvents = false;
            }
        }

        public bool ChooseKind(SearchKind kind)
        {
            suppressEvents = true;
            try
            {
                // No range check is made here, and true is always returned.
                cbKind.SelectedIndex = (int)kind;
            }
            finally
            {
                suppressEvents = false;
            }
            return true;
        }

        public bool ChooseSchema(string schema)
        {
            // Null or empty selects all schemas. A schema the combo does not list returns false
            // and changes nothing.
            int i = string.IsNullOrEmpty(schema) ? 0 : cbSchema.Properties.Items.IndexOf(schema);
            if (i < 0)
            {
                return false;
            }
            suppressEvents = true;
            try
            {
                cbSchema.SelectedIndex = i;
            }
            finally
            {
                suppressEvents = false;
            }
            return true;
        }

        public bool SystemTick { get { return chkSystem.Checked; } }

        /// <summary>
        /// Not suppressed, so the setting is saved and a search runs as with a real click.
        /// </summary>
        public void SetSystemTick(bool on) { chkSystem.Checked = on; }

        public bool WildcardsTick { get { return chkWildcards.Checked; } }

        // The two Click setters mimic a real click: CheckedChanged runs the regular
        // handlers, which keep wildcards and regular expressions mutually exclusive.
        public void ClickRegexTick(bool on) { chkRegex.Checked = on; }

        public void ClickWildcardsTick(bool on) { chkWildcards.Checked = on; }

        public bool RegexTick { get { return chkRegex.Checked; } }

        public string SummaryText { get { return lblSummary.Text; } }

        public string ErrorText { get { return lblError.Visible ? lblError.Text : string.Empty; } }

        public string LastSearchText { get { return lblElapsed.Text; } }

        public void FocusSearch()
        {
            txtSearch.Focus();
            txtSearch.InnerEdit.SelectAll();
        }

        public bool SearchBoxHasFocus { get { return txtSearch.ContainsFocus; } }

        // The WaitTextBox delay in seconds (text change -> search).
        public float WaitSeconds { get { return txtSearch.WaitTime; } }

        public int SplitterPosition
        {
            get { return scResults.SplitterPosition; }
            set { scResults.SplitterPosition = value; }
        }

        // Visible controls: name → bounds in this view's coordinates.
        public IDictionary<string, Rectangle> Bounds2
        {
            get
            {
                Dictionary<string, Rectangle> r = new Dictionary<string, Rectangle>();
                Control[] all = { txtSearch, btnSearch, lblElapsed, chkName, chkColumn, chkParameter, chkCode,
                                  pbCode, chkWholeWord, chkMatchCase, chkWildcards, chkRegex,
                                  cbKind, cbSchema, chkSystem, results, bottomTabs };
                // Only visible controls are included, keyed by their Name. Each rectangle goes
                // through screen coordinates into this view's client coordinates.
                foreach (Control c in all.Where(c => c.Visible))
                {
                    r[c.Name] = RectangleToClient(c.Parent.RectangleToScreen(c.Bounds));
                }
                return r;
            }
        }
    }
}
