using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraWaitForm;
using TalnoTo.Contracts;
using TalnoTo.CustomControls;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Navigator;

/// <summary>The object navigator: a tree of the connection's objects over a detail pane.
/// The connection is given at construction or via <see cref="Retarget"/>.</summary>
public class NavigatorView : XtraUserControl
{
    public const string QueryExecutorId = "ezsql.queryexecutor";
    public const string TableDesignerId = "ezsql.tabledesigner";
    public const string ObjectNameFormat = "RenleFen.ObjectName";
    /// <summary>
    /// Definitions longer than this many characters are not loaded into the source tab; ShowScript
    /// shows a note giving their length instead.
    /// </summary>
    public const int ScriptLimit = 200000;

    /// <summary>
    /// The Win32 WM_PRINTCLIENT message and its PRF_CLIENT flag, sent by ScriptEditorImage so the
    /// editor paints its client area into a bitmap's device context.
    /// </summary>
    const int WmPrintClient = 0x0318;
    const int PrfClient = 0x4;

    /// <summary>
    /// Token source of the description read in flight, or null; CancelDescriptions cancels it, and
    /// LoadDescriptions clears it only while it is still that read's own source.
    /// </summary>
    CancellationTokenSource _descriptionCts;
    /// <summary>
    /// The row objects bound to the columns grid for the object now shown; ApplyDescriptions writes
    /// into these objects in place and DescriptionOf searches them.
    /// </summary>
    List<DetailColumn> _columns;
    /// <summary>
    /// Counts reads that came back neither cancelled nor after disposal, including reads whose
    /// result is then dropped because the connection changed.
    /// </summary>
    int _descriptionReads;

    /// <summary>How many column-description reads have completed.</summary>
    public int DescriptionReads
    {
        get => _descriptionReads;
        private set => _descriptionReads = value;
    }
    /// <summary>Whether the note saying that descriptions are being read is on screen.</summary>
    public bool ReadingDescriptionsVisible => _descriptionsLabel.Visible;
    /// <summary>The description shown for the column named <paramref name="column"/> in the
    /// open column table, or null.</summary>
    public string DescriptionOf(string column)
    {
        // The name match ignores case; with no column table open (_columns null) or no such column
        // the answer is null.
        DetailColumn carrier = _columns == null ? null
            : _columns.FirstOrDefault(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase));
        return carrier == null ? null : carrier.Description;
    }

    /// <summary>
    /// Both collections are keyed by node keys of the previous pull, so ShowTree calls this when a
    /// new snapshot replaces it.
    /// </summary>
    void ClearDescriptions()
    {
        _descriptions.Clear();
        _readingDescriptions.Clear();
    }

    /// <summary>
    /// Stops any running description read and hides its note. The read's own finally block later
    /// releases _descriptionCts and, because the read was cancelled, removes its key so the table
    /// can be asked for again.
    /// </summary>
    void CancelDescriptions()
    {
        if (_descriptionCts != null) _descriptionCts.Cancel();
        _descriptionsLabel.Visible = false;
    }

    /// <summary>Reads the column descriptions of a table through the provider's table design,
    /// once per table, when the metadata carried none.</summary>
    void EnsureDescriptions(NavNode node, DbTable table, List<DetailColumn> columns)
    {
        CancelDescriptions();    // a table highlighted before this one is no longer what the tab shows
        // The rows are kept even when no read follows, so a description applied later, or
        // DescriptionOf, works against the rows on screen.
        _columns = columns;
        if (node == null || table == null || _conn == null) return;
        // Descriptions read earlier for this node key are copied onto the freshly built rows
        // without another round trip.
        if (_descriptions.TryGetValue(node.Key, out var loaded))
        {
            ApplyDescriptions(loaded);
            return;
        }
        // No read is started when the metadata already carried descriptions, or when the key is
        // still in the reading set. A key stays there after a read that failed or returned for a
        // changed connection, so each table is read at most once per snapshot unless a read was
        // cancelled.
        if (NavigatorDetails.HasDescriptions(columns)
            || _readingDescriptions.Contains(node.Key)) return;
        // A provider without a table design gives null, and the columns keep the comments the
        // metadata gave them.
        var provider = _services.Database.GetTableDesign(_conn.Type);
        if (provider == null) return;
        _readingDescriptions.Add(node.Key);
        // Started without awaiting. The task resumes on the UI context, reports only through
        // fields and the grid, and catches its own exceptions.
        LoadDescriptions(node, provider);
    }
    async Task LoadDescriptions(NavNode node, IProviderTableDesign provider)
    {
        // Each read gets a fresh source, published in _descriptionCts so that a later highlight's
        // CancelDescriptions reaches this read.
        CancellationTokenSource cts = new CancellationTokenSource();
        _descriptionCts = cts;
        _descriptionsLabel.Visible = true;
        // The connection and key are captured now, so a result arriving after Retarget or another
        // highlight can be recognised as belonging elsewhere.
        ConnectionRef conn = _conn;
        string key = node.Key;
        try
        {
            // ConfigureAwait(true) resumes on the UI thread, so the fields and controls touched
            // below need no marshalling.
            IDbConnection db = await _services.Database.OpenConnectionAsync(conn, cts.Token).ConfigureAwait(true);
            TableDefinition definition;
            try
            {
                // The database connection is disposed as soon as the definition is read, whether
                // or not the read throws.
                definition = await provider.ReadTableAsync(db, node.Ref, cts.Token).ConfigureAwait(true);
            }
            finally { if (db != null) db.Dispose(); }
            // A cancelled read or a disposed control stops here; the finally block still tidies
            // the token and the note.
            if (cts.IsCancellationRequested || IsDisposed) return;
            DescriptionReads++;
            // The keys ignore case so that grid row names match whatever case the provider
            // returns. Columns without text are left out, and even an empty dictionary is cached,
            // which stops the table from being read again.
            Dictionary<string, string> loaded = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (definition != null && definition.Table != null)
            {
                foreach (DbColumn column in definition.Table.Columns)
                {
                    if (column.Properties.TryGetValue(NavigatorSettings.Descriptions, out string text)
                        && !string.IsNullOrEmpty(text))
                    {
                        loaded[column.Name] = text;
                    }
                }
            }
            if (!ReferenceEquals(conn, _conn)) return;   // the connection changed while it read
            // The descriptions are cached under the captured key even if the user has moved on, so
            // returning to the table reuses them.
            _descriptions[key] = loaded;
            // They are applied only if the pane still shows the same table; otherwise they wait in
            // the cache for EnsureDescriptions.
            if (_detailNode != null && _detailNode.Key == key) ApplyDescriptions(loaded);
        }
        catch (Exception)
        {
            // The columns keep the comments the metadata gave them; a failed read is not retried.
        }
        finally
        {
            // Only the read that still owns _descriptionCts clears it and hides the note; a newer
            // read that has replaced it keeps its own note on screen.
            if (ReferenceEquals(_descriptionCts, cts))
            {
                _descriptionCts = null;
                if (!IsDisposed) _descriptionsLabel.Visible = false;
            }
            // a read cancelled by another highlight may be asked for again
            if (cts.IsCancellationRequested) _readingDescriptions.Remove(key);
            cts.Dispose();
        }
    }

    /// <summary>
    /// Copies each matching description onto the current rows, shows the description column only if
    /// some row now has one, and refreshes the grid so the changed objects repaint. Example: rows
    /// id and name with a loaded entry for NAME set name's description (the loaded keys ignore
    /// case) and leave id untouched. An empty dictionary changes nothing.
    /// </summary>
    void ApplyDescriptions(Dictionary<string, string> description)
    {
        if (_columns == null || description.Count == 0) return;
        foreach (var item in _columns)
        {
            if (description.TryGetValue(item.Name, out string text)) item.Description = text;
        }
        _descriptionColumn.Visible = NavigatorDetails.HasDescriptions(_columns);
        _columnsView.RefreshData();
    }

    /// <summary>
    /// Loaded descriptions per table node key, each mapping a column name to its text; node keys
    /// are compared exactly.
    /// </summary>
    readonly Dictionary<string, Dictionary<string, string>> _descriptions =
        new Dictionary<string, Dictionary<string, string>>(StringComparer.Ordinal);
    /// <summary>
    /// Node keys whose description read has been started and not cancelled; this set keeps a second
    /// read of the same table from starting.
    /// </summary>
    readonly HashSet<string> _readingDescriptions = new HashSet<string>(StringComparer.Ordinal);

    /// <summary>
    /// Null only when the designer constructor built the control; many entry points check for it
    /// and return early.
    /// </summary>
    readonly IHostServices _services;
    /// <summary>
    /// The connection on screen. Retarget replaces it, and background work compares it by reference
    /// to discard late results.
    /// </summary>
    ConnectionRef _conn;
    /// <summary>
    /// The model built by the last ShowTree; null before the first build and after Retarget.
    /// </summary>
    NavigatorTree _model;
    /// <summary>
    /// The node keys the user has open, kept across rebuilds and filter changes.
    /// </summary>
    readonly ExpansionState _expansion = new ExpansionState();
    IEnumerable<string> _pendingExpansion;     // expansion restored before a tree existed
    string _filter = string.Empty;             // the filter the tree was last built with
    /// <summary>
    /// Key of the node to highlight after a rebuild. It is set by user focus changes outside a
    /// rebuild, and by the restore, reveal and select calls.
    /// </summary>
    string _selectedKey;
    /// <summary>
    /// Message of the last failed pull that left no tree to show.
    /// </summary>
    string _stateFailure;
    bool _sync;                                // building the tree: do not save its selection
    /// <summary>
    /// Set by StartOnce; until then Retarget only updates the state panel and reads nothing.
    /// </summary>
    bool _started;
    bool _sizedOnce;                           // the splitter position has been set
    /// <summary>
    /// Italic copy of the tree font for system objects, made on first use and disposed with the
    /// control.
    /// </summary>
    Font _systemFont;
    NavigatorState _state;

    DatabaseSnapshot _countsSnapshot;          // the metadata the per-table counts belong to
    /// <summary>
    /// Exact row counts by node key; they belong to _countsSnapshot only.
    /// </summary>
    readonly Dictionary<string, long> _counts = new Dictionary<string, long>(StringComparer.Ordinal);
    /// <summary>
    /// Tables whose automatic count was already started in this snapshot, so ConsiderCount does not
    /// start it again after a failure or a stop.
    /// </summary>
    readonly HashSet<string> _countTried = new HashSet<string>(StringComparer.Ordinal);
    /// <summary>
    /// Non-null exactly while CountExactAsync runs; it serves both as the cancel handle and as the
    /// running flag the exact-count button reads.
    /// </summary>
    CancellationTokenSource _countCts;

    /// <summary>
    /// Created by the first RunAction and kept for the life of the view.
    /// </summary>
    NavActionRunner _runner;
    /// <summary>
    /// An object waiting to be highlighted; RevealPending consumes it once a tree exists.
    /// </summary>
    ObjectRef _revealPending;
    /// <summary>
    /// The node pressed with the left button, and where it was pressed, kept until the mouse moves
    /// past the system drag size or the button is released.
    /// </summary>
    NavNode _dragNode;
    Point _dragStart;
    /// <summary>
    /// The object the detail pane describes (found by SectionOf), which is not always the focused
    /// node; a focused column, for example, resolves to its table.
    /// </summary>
    NavNode _detailNode;
    /// <summary>
    /// The focused column node when the highlight is a column, so that the header describes that
    /// column rather than its table.
    /// </summary>
    NavNode _detailColumn;
    IEditor _editor;
    /// <summary>
    /// Editor creation is tried once; after a failure the plain memo serves for good.
    /// </summary>
    bool _editorTried;
    /// <summary>
    /// True while ShowNodeDetails picks a tab, so OnDetailTabChanged does not record that pick as
    /// the user's choice.
    /// </summary>
    bool _selectingTab;
    /// <summary>
    /// Definition text or error note per node key. ShowTree clears it on every build.
    /// </summary>
    readonly Dictionary<string, string> _scripts = new Dictionary<string, string>(StringComparer.Ordinal);
    /// <summary>
    /// The tab the user last chose, reused when the next object also has that tab.
    /// </summary>
    string _selectedTabName = Caption.Columns[0];

    /// <summary>
    /// Used only to send the print-client message in ScriptEditorImage.
    /// </summary>
    [DllImport("user32.dll")]
    static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>Designer constructor only.</summary>
    public NavigatorView() : this(null, null) { }

    /// <summary>
    /// The metadata and settings events are hooked only when services exist, and Detach removes
    /// them; Dispose does not. The state panel starts at NoConnection or Loading, but nothing is
    /// read here.
    /// </summary>
    public NavigatorView(IHostServices services, ConnectionRef connection)
    {
        InitializeComponent();
        NavigatorIcons.Fill(_icons);
        _refresh.ImageOptions.SvgImage = NavigatorIcons.Refresh();
        _services = services;
        _conn = connection;
        _tree.DataSource = null;   // explicit: keep the tree empty until a tree is built

        if (_services == null) return;
        _services.Metadata.RefreshStarted += OnRefreshStarted;
        _services.Metadata.RefreshProgress += OnRefreshProgress;
        _services.Metadata.RefreshCompleted += OnRefreshCompleted;
        _services.Settings.Changed += OnSettingsChanged;

        // Setting the tick raises CheckedChanged. Its handler finds the setting already equal,
        // writes nothing, and does not rebuild because no model is ready yet.
        _systemTick.Checked = Setting(NS.ShowSystemObjects, false);
        // The setting is in milliseconds and the filter box takes seconds, with negative values
        // raised to 0. Example: 250 becomes 0.25.
        _filterBox.WaitTime = Math.Max(0, Setting(NS.FilterWaitMilliseconds, 250)) / 1000f;
        ApplyState(connection == null ? NavigatorState.NoConnection : NavigatorState.Loading);
    }

    public NavigatorState State => _state;
    /// <summary>
    /// A Ready state that shows a note instead of the tree (no objects, no filter match) still
    /// counts as ready once a model exists.
    /// </summary>
    public bool IsReady => _state == NavigatorState.Ready && _model != null;

    /// <summary>Whether Refresh would do anything: there is a connection to read,
    /// somewhere to report to, and no pull already running.</summary>
    public bool CanRefresh => _conn != null && _services != null
        && _state != NavigatorState.Loading && _state != NavigatorState.Refreshing;

    /// <summary>
    /// Raised by every ApplyState call, including calls that leave the state unchanged.
    /// </summary>
    public event EventHandler StateChanged;

    /// <summary>One readable line for the whole navigator — connection, database, then the
    /// object counts once they are known — for the tool window's status strip.</summary>
    public string StatusLine
    {
        get
        {
            // While Loading, the line has no counts and ends with the reading text, even if an
            // older snapshot is loaded. Otherwise the counts and the refresh time come from the
            // loaded snapshot, when there is one.
            if (_conn == null) return Caption.NotConnected[0];
            var snapshot = _services == null ? null : _services.Metadata.GetLoaded(_conn);
            if (_state == NavigatorState.Loading)
                return NavStatus.Summary(_conn.ConnectionName, _conn.DatabaseName, null)
                    + Caption.ReadingDatabase[0];
            if (snapshot == null)
                return NavStatus.Summary(_conn.ConnectionName, _conn.DatabaseName, null);
            return NavStatus.Summary(_conn.ConnectionName, _conn.DatabaseName, snapshot)
                + Caption.Separator[0] + NavStatus.Refreshed(snapshot);
        }
    }

    /// <summary>The object tree, for tests and for anything stacked over it.</summary>
    public TreeList Tree => _tree;
    /// <summary>The data the tree is built from, for tests.</summary>
    public NavigatorTree Model => _model;

    /// <summary>The text the banner or the wait panel shows. Empty when neither carries one.</summary>
    public string StateText
    {
        get
        {
            // The visibility of the labels, not _state, decides which text is returned, and the
            // banner is checked first.
            if (_banner.Visible) return _bannerNote.Text;
            if (_stateMessage.Visible) return _stateMessage.Text;
            if (_stateReading.Visible) return _stateReading.Description;
            return string.Empty;
        }
    }

    /// <summary>Whether the centred wait panel shows the loading indicator.</summary>
    public bool LoadingPanelVisible => _loadingPanel.Visible && _stateReading.Visible;
    /// <summary>Whether the wait panel is carrying a message.</summary>
    public bool MessagePanelVisible => _loadingPanel.Visible && _stateMessage.Visible;
    /// <summary>Whether the refresh banner over the tree is on screen.</summary>
    public bool BannerVisible => _banner.Visible;
    /// <summary>Whether the wait panel or the banner offers Cancel.</summary>
    public bool CancelVisible => _loadingPanel.Visible && _stateCancel.Visible
        || _banner.Visible && _bannerCancel.Visible;
    /// <summary>Whether the wait panel offers Retry.</summary>
    public bool RetryVisible => _loadingPanel.Visible && _stateRetry.Visible;

    /// <summary>The filter's current value.</summary>
    public string FilterText => _filterBox.Text;

    /// <summary>Starts the first read. Safe to call more than once.</summary>
    public void StartOnce()
    {
        // Only the first call runs ReloadState; later reads come from events, RefreshObjects or
        // Retarget.
        if (_started) return;
        _started = true;
        ReloadState();
    }

    /// <summary>Points the navigator at another connection.</summary>
    public void Retarget(ConnectionRef connection)
    {
        _conn = connection;
        // Everything tied to the old connection's tree is dropped here. Counts, descriptions and
        // scripts are left to ShowTree, which resets them when it meets a different snapshot.
        _model = null; _selectedKey = null; _expansion.Clear();
        _pendingExpansion = null;
        _tree.DataSource = null;   // explicit: keep the tree empty until a tree is built
        // Before StartOnce only the state panel changes; the read waits for StartOnce.
        if (!_started) { ApplyState(connection == null ? NavigatorState.NoConnection : NavigatorState.Loading); return; }
        ReloadState();
    }

    /// <summary>Unhooks from the metadata and settings services (owning window closed).</summary>
    public void Detach()
    {
        // Pairs with the constructor's subscriptions; until this runs, the services' events keep a
        // reference to this control.
        if (_services == null) return;
        _services.Metadata.RefreshStarted -= OnRefreshStarted;
        _services.Metadata.RefreshProgress -= OnRefreshProgress;
        _services.Metadata.RefreshCompleted -= OnRefreshCompleted;
        _services.Settings.Changed -= OnSettingsChanged;
    }

    /// <summary>
    /// Disposes the designer container, the lazily made editor and the italic font; event handlers
    /// are left to Detach.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        if (disposing && _editor != null) { _editor.Dispose(); _editor = null; }
        if (disposing && _systemFont != null) { _systemFont.Dispose(); _systemFont = null; }
        base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        SizeTree();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        SizeTree();
    }

    /// <summary>Sets the tree's share of the width once the control has one.</summary>
    void SizeTree()
    {
        // Runs once, the first time the control is at least 200 pixels wide, and gives the tree
        // 40% of the width. Example: a width of 900 puts the splitter at 360. Later resizes never
        // move it again.
        if (_sizedOnce || Width < 200) return;
        _sizedOnce = true;
        _split.SplitterPosition = (int)(Width * 0.4);
    }

    // --- settings -----------------------------------------------------------

    internal T Setting<T>(string key, T fallback)
    {
        // A null value, or any exception (including the null reference thrown when services are
        // absent), yields the fallback.
        try { T value = _services.Settings.Get<T>(key, null); return value == null ? fallback : value; }
        catch (Exception) { return fallback; }
    }

    /// <summary>
    /// Settings may change off the UI thread, so the work is marshalled with BeginInvoke when
    /// needed. A schema-display change rebuilds a ready tree. A system-objects change only moves
    /// the tick, whose CheckedChanged handler rebuilds. A wait change updates the filter delay.
    /// </summary>
    void OnSettingsChanged(object sender, string key)
    {
        if (IsDisposed) return;
        Action apply = () =>
        {
            if (key == NS.SchemaDisplay && IsReady) { BuildAndShow(); return; }
            if (key == NS.ShowSystemObjects)
            {
                bool shown = Setting(NS.ShowSystemObjects, false);
                if (_systemTick.Checked != shown) _systemTick.Checked = shown;
            }
            else if (key == NS.FilterWaitMilliseconds)
            {
                _filterBox.WaitTime = Math.Max(0, Setting(NS.FilterWaitMilliseconds, 250)) / 1000f;
            }
        };
        if (InvokeRequired) { BeginInvoke(apply); return; }
        apply();
    }

    // --- state machine ------------------------------------------------------

    void ReloadState()
    {
        // Three cases. With no connection, the message shows. With a snapshot already loaded, the
        // tree shows at once, with the banner if a refresh is running. Otherwise the wait panel
        // shows and a load starts, unless one is already running, in which case its completion
        // event builds the tree.
        if (_conn == null) { ApplyState(NavigatorState.NoConnection); return; }
        if (_services.Metadata.GetLoaded(_conn) != null)
        {
            BuildAndShow();
            // A snapshot already loaded stays on screen while a refresh works.
            if (_services.Metadata.IsRefreshing(_conn)) ShowRefreshing(Caption.Reading[0]);
            return;
        }
        ApplyState(NavigatorState.Loading);
        if (!_services.Metadata.IsRefreshing(_conn)) StartLoad();
    }

    /// <summary>
    /// Not awaited: progress and the result arrive through the Refresh events. The continuation
    /// reads the exception only so that a failed task is observed.
    /// </summary>
    void StartLoad()
    {
        _stateReading.Description = Caption.ReadingMetadata[0];
        _services.Metadata.RefreshAsync(_conn)
            .ContinueWith(t => { _ = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
    }

    bool ForMe(MetadataEventArgs e)
    {
        // The service raises events for every connection; only ones whose ConnectionId matches the
        // current connection are handled.
        return _conn != null && e.Connection != null && e.Connection.ConnectionId == _conn.ConnectionId;
    }

    void OnRefreshStarted(object sender, MetadataEventArgs e)
    {
        if (!ForMe(e) || IsDisposed) return;
        // With a tree already on screen, a new pull shows the banner and disables the tree;
        // otherwise the centred wait panel shows.
        if (_services.Metadata.GetLoaded(_conn) != null && _model != null)
        {
            ShowRefreshing(Caption.Reading[0]);
            return;
        }
        ApplyState(NavigatorState.Loading);
    }

    void OnRefreshProgress(object sender, MetadataEventArgs e)
    {
        if (!ForMe(e) || IsDisposed) return;
        // The step text, or the default text when empty, gets the percent appended between
        // ParenOpen and PercentClose only when the percent is above 0. Example: percent 40 appends
        // 40; percent 0 appends nothing.
        string text = (string.IsNullOrEmpty(e.Step) ? Caption.ReadingDefault[0] : e.Step)
            + (e.Percent > 0 ? Caption.ParenOpen[0] + e.Percent + Caption.PercentClose[0] : string.Empty);
        // The text goes to the banner during a refresh and to the wait panel during a first load;
        // in other states it is dropped.
        if (_state == NavigatorState.Refreshing) _bannerNote.Text = Caption.RefreshingStep[0] + text;
        else if (_state == NavigatorState.Loading) _stateReading.Description = text;
    }

    void OnRefreshCompleted(object sender, MetadataEventArgs e)
    {
        if (!ForMe(e) || IsDisposed) return;
        // A successful pull rebuilds from the new snapshot.
        if (e.Success) { BuildAndShow(); return; }
        if (_services.Metadata.GetLoaded(_conn) != null && _model != null)
        {
            // The tree under the window is the last good pull; it stays.
            ApplyState(NavigatorState.Ready);
            HideRefreshNote();
            return;
        }
        // With no tree to fall back on, the failure message shows with Retry.
        _stateFailure = e.Message;
        ApplyState(NavigatorState.Failed, e.Message);
    }

    /// <summary>
    /// Sets every state-dependent control from scratch, so calls may come in any order. The tree
    /// shows in Ready and Refreshing, and is disabled while Refreshing. A Ready state with a note
    /// (no objects, no filter match) swaps the tree for the message panel, which is how empty
    /// results are shown.
    /// </summary>
    void ApplyState(NavigatorState state, string note = null)
    {
        _state = state;
        bool showTree = state == NavigatorState.Ready || state == NavigatorState.Refreshing;
        _tree.Visible = showTree;
        _loadingPanel.Visible = !showTree;
        _banner.Visible = state == NavigatorState.Refreshing;
        _tree.Enabled = state != NavigatorState.Refreshing;
        _stateReading.Visible = state == NavigatorState.Loading;
        _stateCancel.Visible = state == NavigatorState.Loading;
        _stateMessage.Visible = state == NavigatorState.NoConnection
            || state == NavigatorState.Failed
            || (state == NavigatorState.Ready && note != null);
        _stateRetry.Visible = state == NavigatorState.Failed;
        if (state == NavigatorState.NoConnection) _stateMessage.Text = Caption.NoConnection[0];
        else if (state == NavigatorState.Failed) _stateMessage.Text = Caption.ReadFailed[0] + note;
        else if (note != null) _stateMessage.Text = note;
        if (state == NavigatorState.Ready && note != null) { _tree.Visible = false; _loadingPanel.Visible = true; }

        // The group is re-centred because its visible contents may have changed, and listeners are
        // told after every control is set.
        LayoutStateGroup();
        EventHandler handler = StateChanged;
        if (handler != null) handler(this, EventArgs.Empty);
    }

    void ShowRefreshing(string text)
    {
        // ApplyState does not touch the banner text, so it is set afterwards.
        ApplyState(NavigatorState.Refreshing);
        _bannerNote.Text = text;
    }

    /// <summary>
    /// Only re-enables the tree and hides the banner; _state is not changed.
    /// </summary>
    void HideRefreshNote()
    {
        _tree.Enabled = true;
        _banner.Visible = false;
    }

    void OnLoadingPanelResized(object sender, EventArgs e) { LayoutStateGroup(); }

    /// <summary>
    /// Centres the group in the wait panel, clamped at 0 so that a panel smaller than the group
    /// pins it to the top-left. Example: a 360×538 panel and a 300×150 group give Left 30 and Top
    /// 194.
    /// </summary>
    void LayoutStateGroup()
    {
        _stateGroup.Left = Math.Max(0, (_loadingPanel.ClientSize.Width - _stateGroup.Width) / 2);
        _stateGroup.Top = Math.Max(0, (_loadingPanel.ClientSize.Height - _stateGroup.Height) / 2);
    }

    /// <summary>
    /// Both the wait panel's Cancel and the banner's Cancel come here; the completion event reports
    /// the outcome.
    /// </summary>
    void OnStateCancel(object sender, EventArgs e)
    {
        if (_conn != null && _services != null) _services.Metadata.CancelRefresh(_conn);
    }

    /// <summary>
    /// Starts a load directly, skipping the already-running check that ReloadState makes.
    /// </summary>
    void OnStateRetry(object sender, EventArgs e)
    {
        if (_conn == null) return;
        ApplyState(NavigatorState.Loading);
        StartLoad();
    }

    void OnRefreshClick(object sender, EventArgs e) { RefreshObjects(); }

    /// <summary>
    /// The setting is written only when it differs from the tick, so OnSettingsChanged moving the
    /// tick does not write it back. A settings failure is ignored, and a ready tree still rebuilds.
    /// </summary>
    void OnSystemToggle(object sender, EventArgs e)
    {
        if (_services == null) return;
        try
        {
            if (Setting(NS.ShowSystemObjects, false) != _systemTick.Checked)
                _services.Settings.Set(NS.ShowSystemObjects, _systemTick.Checked, null);
        }
        catch (Exception) { }
        if (IsReady) BuildAndShow();
    }

    // --- actions ------------------------------------------------------------

    /// <summary>Drops the cache and reloads.</summary>
    public void RefreshObjects()
    {
        // With no snapshot yet, this is a plain first load. Otherwise the UI service's refresh
        // runs and the view follows through the metadata events.
        if (!CanRefresh) return;
        if (_services.Metadata.GetLoaded(_conn) == null) { ApplyState(NavigatorState.Loading); StartLoad(); return; }
        _services.Ui.RefreshObjectsAsync(_conn)
            .ContinueWith(t => { _ = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <summary>Focuses the filter so typing searches.</summary>
    public void FocusFilter()
    {
        _filterBox.Focus();
        _filterBox.InnerEdit.SelectAll();
    }

    // --- tree ---------------------------------------------------------------

    NavOptions Options()
    {
        // Read afresh on each build, so the tick and the schema-display setting in force at that
        // moment are used.
        return new NavOptions
        {
            ShowSystemObjects = _systemTick.Checked,
            SchemaDisplay = NavigatorSettings.ToDisplay(Setting(NS.SchemaDisplay, NS.SchemaDisplayListValue)),
        };
    }

    /// <summary>Builds the tree from the loaded snapshot and shows it, keeping the expansion
    /// and the selection.</summary>
    public void BuildAndShow()
    {
        // Without services, a connection or a loaded snapshot nothing happens.
        if (_conn == null || _services == null) return;
        DatabaseSnapshot snapshot = _services.Metadata.GetLoaded(_conn);
        if (snapshot == null) return;

        if (_systemTick.Checked && snapshot.SystemObjects == null)
        {
            // The system objects are a second read, asked for only when they are turned on.
            // The connection that asked is remembered, so a result that lands after the user
            // has moved on does not fill another connection's tree.
            ConnectionRef asked = _conn;
            ShowRefreshing(Caption.ReadingSystemObjects[0]);
            _services.Metadata.EnsureLoadedAsync(asked,
                    new MetadataScope { Kind = MetadataScopeKind.SystemObjects })
                .ContinueWith(t =>
                {
                    // Runs however the load ended, and ShowTree builds with whatever snapshot is
                    // then loaded. The continuation may run on a pool thread, hence BeginInvoke
                    // once a handle exists.
                    Action rebuild = () => { if (!IsDisposed && ReferenceEquals(asked, _conn)) ShowTree(); };
                    if (IsHandleCreated) BeginInvoke(rebuild);
                    else rebuild();
                });
            return;
        }

        ShowTree();
    }

    /// <summary>
    /// The order matters. Caches reset first, then the model and expansion are rebuilt, then the
    /// tree is bound, and only then ApplyState runs, so StateChanged listeners see the finished
    /// tree.
    /// </summary>
    void ShowTree()
    {
        DatabaseSnapshot snapshot = _services.Metadata.GetLoaded(_conn);
        if (snapshot == null) return;
        // Scripts are dropped on every build, not just on a new snapshot, so the source tab reads
        // definitions again.
        _scripts.Clear();
        if (!ReferenceEquals(_countsSnapshot, snapshot))
        {
            // Fresh metadata: the counts and descriptions were read against the old pull.
            _counts.Clear();
            _countTried.Clear();
            ClearDescriptions();
            _countsSnapshot = snapshot;
        }
        _model = NavigatorTree.Build(snapshot, _conn.Type, _services.Metadata.GetCapabilities(_conn),
            Options(), _filter);
        // A filter carries its own expansion; when the filter clears, the expansion that was
        // open before it comes back.
        if (!string.IsNullOrEmpty(_filter)) _expansion.UpdateFilter(_model.AutoExpand);
        else if (_expansion.FilterActive) _expansion.EndFilter(_model);
        if (_pendingExpansion != null)
        {
            // Restored expansion applies on the first build only.
            if (Setting(NS.RestoreExpansion, true)) _expansion.Restore(_pendingExpansion, _model);
            // Cleared even when restoring is off, so no later build applies the restored keys.
            _pendingExpansion = null;
        }

        // Empty means none of the six counted object kinds has a member. This note takes
        // precedence over a filter with no match.
        bool empty = snapshot.Tables.Count + snapshot.Views.Count + snapshot.Routines.Count
                     + snapshot.Sequences.Count + snapshot.Synonyms.Count + snapshot.UserTypes.Count == 0;
        string note = null;
        if (empty) note = Caption.NoObjects[0];
        else if (!string.IsNullOrEmpty(_filter) && _model.MatchCount == 0)
            note = Caption.NoMatch[0] + _filter + Caption.NoMatchClose[0];

        // _sync keeps the expand and focus events raised while binding from overwriting the
        // remembered expansion and selection.
        _sync = true;
        try
        {
            _tree.Visible = true;
            // A new data source object makes the tree repopulate; its nodes come from
            // OnGetChildren, whose top-level case returns _model.Root.
            _tree.DataSource = new object();
            // The root always opens; below it, Expand opens only the nodes the expansion state
            // holds.
            if (_tree.Nodes.Count > 0) { var root = _tree.Nodes[0]; root.Expanded = true; Expand(root); }
            SelectKey(_selectedKey);
        }
        finally { _sync = false; }

        ApplyState(NavigatorState.Ready, note);
        HideRefreshNote();
        // With a note the message panel replaces the tree, and any pending reveal waits for a
        // later build.
        if (note != null) { _tree.Visible = false; _loadingPanel.Visible = true; return; }
        if (_revealPending != null) RevealPending();
    }

    /// <summary>Opens every node the expansion state has open, nothing else.</summary>
    void Expand(TreeListNode node)
    {
        NavNode navigator = NodeOf(node);
        if (navigator == null || !navigator.HasChildren) return;
        if (navigator.Kind != NavKind.Root && !_expansion.IsExpanded(navigator.Key)) return;
        node.Expanded = true;
        foreach (TreeListNode child in node.Nodes) Expand(child);
    }

    /// <summary>
    /// The tree's records are the NavNode objects handed out by OnGetChildren; anything else gives
    /// null.
    /// </summary>
    NavNode NodeOf(TreeListNode node) { return node == null ? null : _tree.GetDataRecordByNode(node) as NavNode; }

    /// <summary>
    /// Follows the model's ancestor chain, taking path[0] to be the root held in Nodes[0], and
    /// opens each parent while matching children by key. If a level lacks the wanted child, the
    /// walk stops and focus does not move. Example: a table under a schema gives the path root,
    /// schema, table, so two levels are searched.
    /// </summary>
    void SelectKey(string key)
    {
        if (string.IsNullOrEmpty(key) || _model == null || _tree.Nodes.Count == 0) return;
        NavNode target = _model.Find(key);
        if (target == null) return;
        // Walk down from the root, expanding as we go.
        List<NavNode> path = target.Ancestors.Concat(new[] { target }).ToList();
        TreeListNode current = _tree.Nodes[0];
        for (int i = 1; i < path.Count; i++)
        {
            current.Expanded = true;
            string wanted = path[i].Key;
            TreeListNode match = null;
            foreach (TreeListNode child in current.Nodes)
            {
                NavNode n = NodeOf(child);
                if (n != null && n.Key == wanted) { match = child; break; }
            }
            if (match == null) return;
            current = match;
        }
        _tree.FocusedNode = current;
        _tree.MakeNodeVisible(current);
    }

    // --- tree events --------------------------------------------------------

    void OnGetChildren(object sender, VirtualTreeGetChildNodesInfo e)
    {
        // A null parent means the tree wants its top level: just the model's root, or nothing
        // before a model exists.
        NavNode node = e.Node as NavNode;
        if (node == null) { e.Children = _model == null ? new object[0] : new object[] { _model.Root }; return; }
        e.Children = node.Children.Cast<object>().ToList();
    }

    void OnGetCellValue(object sender, VirtualTreeGetCellValueInfo e)
    {
        NavNode node = e.Node as NavNode;
        // The single name column shows each node's DisplayText.
        e.CellData = node == null ? string.Empty : node.DisplayText;
    }

    void OnGetSelectImage(object sender, GetSelectImageEventArgs e)
    {
        NavNode node = NodeOf(e.Node);
        e.NodeImageIndex = node == null ? -1 : NavigatorIcons.IndexOf(node);
    }

    /// <summary>
    /// System objects are drawn grey and italic; one font object is made and reused for every such
    /// cell.
    /// </summary>
    void OnNodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
    {
        NavNode node = NodeOf(e.Node);
        if (node == null || !node.IsSystem) return;
        if (_systemFont == null) _systemFont = new Font(_tree.Font, FontStyle.Italic);
        e.Appearance.Font = _systemFont;
        e.Appearance.ForeColor = Color.Gray;
    }

    /// <summary>How many times the expansion spinner has been shown.</summary>
    public int ExpandSpinnerShown { get; private set; }

    /// <summary>What the expansion spinner last said: the node being expanded and how many
    /// objects it has.</summary>
    public string ExpandSpinnerLast => _expansionSpinner.Caption + Caption.SpinnerSeparator[0] + _expansionSpinner.Description;
    /// <summary>Whether the expansion spinner is on screen now.</summary>
    public bool ExpandSpinnerVisible => _expansionSpinner.Visible;
    /// <summary>What the expansion spinner says.</summary>
    public string ExpandSpinnerText => _expansionSpinner.Caption + Caption.SpinnerSeparator[0] + _expansionSpinner.Description;

    /// <summary>The number of children from which an expansion shows the spinner.</summary>
    public static int ExpandSpinnerFrom = 1000;

    /// <summary>
    /// Only nodes with at least ExpandSpinnerFrom children show the spinner. Refresh paints it at
    /// once, before the expansion work runs on the UI thread, and OnAfterExpand hides it.
    /// </summary>
    void OnBeforeExpand(object sender, BeforeExpandEventArgs e)
    {
        NavNode node = NodeOf(e.Node);
        if (node == null || node.Children.Count < ExpandSpinnerFrom) return;
        _expansionSpinner.Caption = Caption.Expanding[0] + node.DisplayText;
        _expansionSpinner.Description = node.Children.Count.ToString(Caption.CountFormat[0]) + Caption.SpinnerObjects[0];
        _expansionSpinner.Visible = true;
        ExpandSpinnerShown++;
        _expansionSpinner.Refresh();
    }

    /// <summary>
    /// The spinner is hidden even during _sync. The root is never recorded, because ShowTree always
    /// opens it.
    /// </summary>
    void OnAfterExpand(object sender, NodeEventArgs e)
    {
        _expansionSpinner.Visible = false;
        if (_sync) return;
        NavNode node = NodeOf(e.Node);
        if (node != null && node.Kind != NavKind.Root) _expansion.Expand(node.Key);
    }

    void OnAfterCollapse(object sender, NodeEventArgs e)
    {
        if (_sync) return;
        NavNode node = NodeOf(e.Node);
        if (node != null && node.Kind != NavKind.Root) _expansion.Collapse(node.Key);
    }

    /// <summary>
    /// The details follow focus even during rebuilds, but only focus changes made by the user
    /// update the remembered key.
    /// </summary>
    void OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
        NavNode node = NodeOf(e.Node);
        if (node == null) return;
        if (!_sync) _selectedKey = node.Key;
        ShowNodeDetails(node);
    }

    // --- filter -------------------------------------------------------------

    void OnFilterWait(string text, int wait) { ApplyFilter(text); }
    /// <summary>
    /// Both the delayed and the immediate filter events end in ApplyFilter.
    /// </summary>
    void OnFilterValue(string text) { ApplyFilter(text); }

    /// <summary>Filters the tree and rebuilds it when the filter changed.</summary>
    public void ApplyFilter(string text)
    {
        // The text is trimmed and written back so that the box and the filter agree; an unchanged
        // filter causes no rebuild. Example: " ord " becomes "ord".
        text = (text ?? string.Empty).Trim();
        if (_filterBox.Text != text) _filterBox.Text = text;
        if (text == _filter) return;
        _filter = text;
        // The tree is rebuilt only in the Ready state. During loading or a refresh the stored
        // filter is picked up by the next ShowTree.
        if (IsReady || _state == NavigatorState.Ready) BuildAndShow();
    }

    /// <summary>Expands the selected node and everything under it, or collapses it.</summary>
    public void ExpandSelected(bool expand)
    {
        // With nothing focused the root is used. Expanding opens the whole subtree, while
        // collapsing closes only this node.
        TreeListNode node = _tree.FocusedNode ?? (_tree.Nodes.Count > 0 ? _tree.Nodes[0] : null);
        if (node == null) return;
        if (expand) node.ExpandAll(); else node.Expanded = false;
    }

    /// <summary>The expanded navigator nodes, for saving; empty when restoring is off.</summary>
    public IEnumerable<string> SaveExpansion()
    {
        // Saving, like SelectedKey and SetSelectionToRestore, follows the RestoreExpansion
        // setting.
        bool restore = Setting(NS.RestoreExpansion, true);
        return restore ? _expansion.Save() : new string[0];
    }

    /// <summary>Restores the expansion saved by SaveExpansion; applied on the next build.</summary>
    public void SetExpansionToRestore(IEnumerable<string> keys)
    {
        // The keys are copied to a list so the caller's sequence is read once. A ready tree
        // rebuilds at once; otherwise the first ShowTree applies them.
        _pendingExpansion = keys == null ? null : keys.ToList();
        if (IsReady && _pendingExpansion != null) BuildAndShow();
    }

    /// <summary>Whether system objects are shown in the tree.</summary>
    public bool SystemTick
    {
        get => _systemTick.Checked;
        set => _systemTick.Checked = value;
    }

    /// <summary>The highlighted node's key, for saving. <c>null</c> when remembering is off.</summary>
    public string SelectedKey => Setting(NS.RestoreExpansion, true) ? _selectedKey : null;

    /// <summary>Restores the selected node by key; applied when the tree next builds.</summary>
    public void SetSelectionToRestore(string key)
    {
        // Ignored when remembering is off. Otherwise the key is used by the SelectKey call in the
        // next build.
        if (!string.IsNullOrEmpty(key) && Setting(NS.RestoreExpansion, true)) _selectedKey = key;
    }

    /// <summary>The nodes the user has open, as their navigator keys.</summary>
    public IReadOnlyCollection<string> ExpandedKeys => _expansion.Expanded;

    /// <summary>Highlights a node by its key and closes it. Says whether a node was found.</summary>
    public bool CollapseKey(string key)
    {
        // The key must exist in the model. The remembered selection changes only through the
        // focus-change event.
        if (_model == null || _model.Find(key) == null) return false;
        SelectKey(key);
        TreeListNode focused = _tree.FocusedNode;
        if (focused != null) focused.Expanded = false;
        return focused != null;
    }

    /// <summary>Highlights a node by its key and opens it. Says whether a node was found.</summary>
    public bool ExpandKey(string key)
    {
        if (_model == null) return false;
        if (_model.Find(key) == null) return false;
        // The key is remembered before focusing, so a later rebuild keeps this node highlighted.
        _selectedKey = key; SelectKey(key);
        TreeListNode focused = _tree.FocusedNode;
        if (focused != null) focused.Expanded = true;
        return focused != null;
    }

    // --- menu and actions ---------------------------------------------------

    /// <summary>The text an action last copied, for tests.</summary>
    public string LastCopied { get; private set; }

    public void ClearLastCopiedForTests()
    {
        LastCopied = null;
    }

    internal int SelectTopRows()
    {
        // Values below 1 fall back to 1000. Example: 0 gives 1000, and 50 stays 50.
        int rows = Setting(NS.SelectTopRows, 1000);
        return rows >= 1 ? rows : 1000;
    }

    public IReadOnlyList<NavMenuEntry> MenuEntries(string key)
    {
        NavNode node = _model == null ? null : _model.Find(key);
        // Empty when the key is unknown or there is no connection.
        if (node != null && _conn != null) return NavigatorMenu.For(node, _conn.Type, SelectTopRows());
        return new NavMenuEntry[0];
    }

    public bool ClickMenuEntry(string key, NavAction action)
    {
        NavNode node = _model == null ? null : _model.Find(key);
        // Only actions the menu offers for this node can run, so callers cannot start one the menu
        // would hide.
        if (node == null || !MenuEntries(key).Any(entry => entry.Action == action)) return false;
        RunAction(action, node);
        return true;
    }

    void OnPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
    {
        TreeListHitInfo hit = _tree.CalcHitInfo(e.Point);
        NavNode node = NodeOf(hit.Node);
        // Outside a node, without a connection or before the tree is ready, no menu shows. A right
        // click focuses the node under the pointer before the menu is filled.
        if (node == null || _conn == null || !IsReady) { e.Allow = false; return; }
        _tree.FocusedNode = hit.Node;
        FillMenu(e.Menu, node);
    }

    void FillMenu(DXPopupMenu menu, NavNode node)
    {
        menu.Items.Clear();
        foreach (NavMenuEntry entry in NavigatorMenu.For(node, _conn.Type, SelectTopRows()))
        {
            NavAction action = entry.Action;
            // Each item runs its own action on the node the menu was built for.
            DXMenuItem item = new DXMenuItem(entry.Text, (s, a) => RunAction(action, node)) { BeginGroup = entry.SeparatorBefore };
            string shortcut = ShortcutText(action);
            // When the host has a key binding for the command, it is appended to the caption.
            if (!string.IsNullOrEmpty(shortcut)) item.Caption = entry.Text + Caption.ShortcutSeparator[0] + shortcut;
            menu.Items.Add(item);
        }
    }

    /// <summary>
    /// Maps an action to the host command whose shortcut is shown, with Delete and Drop sharing
    /// one. Unmapped actions, or any failure looking up the shortcut, show none.
    /// </summary>
    string ShortcutText(NavAction action)
    {
        string command;
        switch (action)
        {
            case NavAction.Open: command = Caption.OpenCommand[0]; break;
            case NavAction.SelectTop: command = Caption.SelectCommand[0]; break;
            case NavAction.Design: command = Caption.DesignCommand[0]; break;
            case NavAction.Refresh: command = Caption.RefreshCommand[0]; break;
            case NavAction.Delete:
            case NavAction.Drop: command = Caption.DeleteCommand[0]; break;
            default: return null;
        }
        try { return _services.Ui.ShortcutOf(command); }
        catch (Exception) { return null; }
    }

    void OnTreeDoubleClick(object sender, EventArgs e)
    {
        TreeListHitInfo hit = _tree.CalcHitInfo(_tree.PointToClient(Cursor.Position));
        // Double-clicks on the expand button are ignored, so opening a node does not also open its
        // script.
        if (hit.Node == null || hit.HitInfoType == HitInfoType.Button) return;
        ActivateNode(NodeOf(hit.Node));
    }

    public void ActivateNode(NavNode node)
    {
        // Only nodes that NavigatorMenu says open a script react to activation.
        if (node != null && NavigatorMenu.OpensScript(node)) RunAction(NavAction.Open, node);
    }

    public bool TreeHasFocus => _tree.ContainsFocus;

    public NavNode SelectedNode => NodeOf(_tree.FocusedNode);

    public bool RunOnSelection(NavAction action)
    {
        NavNode node = SelectedNode;
        // Needs a focused node, a connection, a ready tree and the action being offered for that
        // node.
        if (node == null || _conn == null || !IsReady || !NavigatorMenu.Has(node, _conn.Type, action)) return false;
        RunAction(action, node);
        return true;
    }

    public bool CanRunOnSelection(NavAction action)
    {
        NavNode node = SelectedNode;
        // Unlike RunOnSelection, this also requires the tree to have focus, so commands report
        // themselves available only while the tree is active.
        return node != null && _conn != null && IsReady && TreeHasFocus && NavigatorMenu.Has(node, _conn.Type, action);
    }

    /// <summary>
    /// Handed to the action runner through ActionHost.
    /// </summary>
    public Func<DeleteObjectDialog, DialogResult> DeleteDialogHook { get; set; }

    public void RunAction(NavAction action, NavNode node)
    {
        // The runner's host reads the view's fields on each access, so one runner serves every
        // later connection.
        if (_runner == null) _runner = new NavActionRunner(new ActionHost(this));
        _runner.Run(action, node, 0);
    }

    // --- exact row count ----------------------------------------------------

    /// <summary>Asks the server for the highlighted table's exact row count.</summary>
    public async Task CountExactAsync()
    {
        NavNode node = _detailNode;
        // Works on the object the pane shows, only for tables, and never while another count runs.
        if ((node == null ? null : node.Source as DbTable) == null || _conn == null || _countCts != null) return;

        // The snapshot and connection captured here decide whether the result may be stored.
        DatabaseSnapshot snapshot = _services.Metadata.GetLoaded(_conn);
        string key = node.Key;
        // The query is CountSelect followed by the table name, quoted by the connection's dialect.
        string sql = Caption.CountSelect[0] + _services.Database.GetDialect(_conn.Type).QuoteName(node.Ref);
        ConnectionRef conn = _conn;
        // Setting _countCts before the await turns the header button into a stop button through
        // UpdateExactButton.
        _countCts = new CancellationTokenSource();
        UpdateExactButton();

        try
        {
            DataTable raw = await _services.Database.QueryAsync(conn, sql, _countCts.Token)
                .ConfigureAwait(true);
            // The count is the first cell of the first row; Convert accepts whichever integer type
            // the provider returns.
            long number = Convert.ToInt64(raw.Rows[0][0]);
            // Only into the snapshot and connection the count was asked for.
            if (ReferenceEquals(snapshot, _countsSnapshot) && ReferenceEquals(conn, _conn))
                _counts[key] = number;
        }
        catch (OperationCanceledException)
        {
            // A stop can surface either as this exception or as another exception after the token
            // was cancelled; both show the same stopped message.
            _services.Ui.ShowToast(Caption.CountStopped[0]);
        }
        catch (Exception ex)
        {
            if (_countCts != null && _countCts.IsCancellationRequested)
                _services.Ui.ShowToast(Caption.CountStopped[0]);
            else
                _services.Ui.ShowToast(Caption.CountFailedPrefix[0] + node.Text + Caption.CountFailedSeparator[0] + ex.GetBaseException().Message);
        }
        finally
        {
            // Cleared before the header refresh below, so the button goes back to its count label.
            _countCts.Dispose();
            _countCts = null;
        }

        // The header is refreshed only if the pane still shows this table; FillHeader also updates
        // the button.
        if (!IsDisposed && _detailNode != null && _detailNode.Key == key) FillHeader(_detailNode);
    }

    /// <summary>Starts the exact count by itself when the row-count mode asks for it.</summary>
    void ConsiderCount(NavNode node, DbTable table)
    {
        // Nothing starts when a count is running, the table is already counted, or an automatic
        // count was tried for it in this snapshot. NavRowCount decides from the mode, the estimate
        // and the row limit, which defaults to 5,000,000.
        if (_countCts != null || _conn == null || _counts.ContainsKey(node.Key) || _countTried.Contains(node.Key)) return;
        long limit = Setting(NS.ExactCountRowLimit, 5000000);
        if (!NavRowCount.CountsByItself(CountMode(), table.RowCountEstimate, limit)) return;
        _countTried.Add(node.Key);
        // Not awaited; the count reports through the header and toasts.
        CountExactAsync();
    }

    void OnHeaderOpen(object sender, EventArgs e) { RunHeader(NavAction.Open); }
    void OnHeaderSelect(object sender, EventArgs e) { RunHeader(NavAction.SelectTop); }
    void OnHeaderDesign(object sender, EventArgs e) { RunHeader(NavAction.Design); }

    void RunHeader(NavAction action)
    {
        NavNode node = _detailNode;
        // The same checks as the menu, applied to the pane's object rather than the focused node.
        if (node == null || _conn == null || !IsReady || !NavigatorMenu.Has(node, _conn.Type, action)) return;
        RunAction(action, node);
    }

    void UpdateHeaderButtons()
    {
        NavNode node = _detailNode;
        bool ready = node != null && _conn != null && IsReady;
        // Each button is visible only when the menu would offer its action for the pane's object.
        _openButton.Visible = ready && NavigatorMenu.Has(node, _conn.Type, NavAction.Open);
        _selectButton.Visible = ready && NavigatorMenu.Has(node, _conn.Type, NavAction.SelectTop);
        _designButton.Visible = ready && NavigatorMenu.Has(node, _conn.Type, NavAction.Design);
    }

    public bool HeaderOpenVisible => _openButton.Visible;
    public bool HeaderSelectVisible => _selectButton.Visible;
    public bool HeaderDesignVisible => _designButton.Visible;

    public void PressHeader(NavAction action) { RunHeader(action); }

    void OnExactCountClick(object sender, EventArgs e)
    {
        // The one button starts a count and, while a count runs, stops it.
        if (_countCts != null)
        {
            _countCts.Cancel();
            return;
        }
        CountExactAsync();
    }

    void UpdateExactButton()
    {
        DbTable table = _detailNode == null ? null : _detailNode.Source as DbTable;
        bool counted = table != null && _counts.ContainsKey(_detailNode.Key);
        // The button shows when the mode offers counting for this table, given any cached count,
        // or while a count runs so it can be stopped. Its label follows whether a count is
        // running.
        bool offers = table != null && NavRowCount.OffersExactButton(CountMode(),
            counted ? (long?)_counts[_detailNode.Key] : null);
        _exactCount.Visible = offers || _countCts != null && table != null;
        _exactCount.Text = _countCts != null ? Caption.StopCounting[0] : Caption.CountExact[0];
    }

    public bool ExactButtonVisible => _exactCount.Visible;
    public string ExactButtonText => _exactCount.Text;
    public bool CountRunning => _countCts != null;

    public void PressExactButton() { OnExactCountClick(this, EventArgs.Empty); }

    // --- reveal and drag ----------------------------------------------------

    /// <summary>Highlights an object in the tree, now or once the tree is built.</summary>
    public bool RevealObject(ObjectRef target)
    {
        if (target == null || _conn == null || _services == null) return false;
        // The target is stored first, so a tree built later reveals it in ShowTree. The result
        // says the request was accepted, not that the object exists.
        _revealPending = target;
        // The first read starts here only once the control has a window handle.
        if (IsHandleCreated) StartOnce();
        if (IsReady) RevealPending();
        return true;
    }

    void RevealPending()
    {
        ObjectRef target = _revealPending;
        if (target == null || _model == null) return;
        // Cleared before any lookup, so the rebuild that clearing the filter causes does not
        // reveal again from inside ShowTree.
        _revealPending = null;
        NavNode node = _model.FindObject(target);
        if (node == null && !string.IsNullOrEmpty(_filter))
        {
            // The filter may hide the object: clear it and look again.
            ApplyFilter(string.Empty);
            node = _model == null ? null : _model.FindObject(target);
        }
        if (node == null)
        {
            // An object that is not in the tree is reported with a toast, and nothing else
            // changes.
            _services.Ui.ShowToast(target + Caption.NotInNavigator[0]);
            return;
        }
        _selectedKey = node.Key;
        SelectKey(node.Key);
        _tree.Focus();
        // Records the key of the last successful reveal.
        RevealedKey = node.Key;
    }

    public string RevealedKey { get; private set; }

    /// <summary>The quoted name a node drags as, or null when it has none.</summary>
    public string DragTextOf(NavNode node)
    {
        if (node == null || _conn == null || _services == null) return null;
        // Columns may drag without an object reference; every other node needs one. The name is
        // built by NavActionRunner with the connection's dialect.
        if (node.Ref == null && node.Kind != NavKind.Column) return null;
        return NavActionRunner.NameOf(node, _services.Database.GetDialect(_conn.Type));
    }

    void OnTreeMouseDown(object sender, MouseEventArgs e)
    {
        _dragNode = null;
        // A drag is armed only by a left press on a node (not on its expand button) while the
        // drag-names setting is on.
        if (e.Button != MouseButtons.Left || !Setting(NS.DragNames, true)) return;
        TreeListHitInfo hit = _tree.CalcHitInfo(e.Location);
        if (hit.Node == null || hit.HitInfoType == HitInfoType.Button) return;
        _dragNode = NodeOf(hit.Node);
        _dragStart = e.Location;
    }

    void OnTreeMouseMove(object sender, MouseEventArgs e)
    {
        // No armed node, or a move without the left button, disarms the drag.
        if (_dragNode == null || (e.Button & MouseButtons.Left) == 0)
        {
            _dragNode = null;
            return;
        }
        Size drag = SystemInformation.DragSize;
        // A move smaller than the system drag size on both axes is not yet a drag. Example: with a
        // 4×4 drag size, 3 pixels right and 2 down keeps waiting.
        if (Math.Abs(e.X - _dragStart.X) < drag.Width && Math.Abs(e.Y - _dragStart.Y) < drag.Height) return;
        NavNode node = _dragNode;
        // Disarmed before DoDragDrop, which runs until the drop ends, so later moves cannot start
        // a second drag.
        _dragNode = null;
        string text = DragTextOf(node);
        if (string.IsNullOrEmpty(text)) return;
        // The name is offered in the custom format and as Unicode text, so targets that accept
        // only text still receive it.
        DataObject data = new DataObject();
        data.SetData(Caption.DragFormat[0], text);
        data.SetData(DataFormats.UnicodeText, text);
        try
        {
            _tree.DoDragDrop(data, DragDropEffects.Copy);
        }
        catch (Exception ex)
        {
            _services.Ui.ShowToast(Caption.DragFailed[0] + ex.Message);
        }
    }

    // --- detail pane --------------------------------------------------------

    /// <summary>The object whose details a node shows, and the tab that node asks for.</summary>
    static NavNode SectionOf(NavNode node, out string chosen)
    {
        // Walks up from the node to the nearest object kind (Table through Type in enum order). A
        // trigger counts as an object only when it is the starting node, and only the starting
        // node can choose a tab. Example: a column node gives its table and the Columns tab; a
        // Keys group gives its table and the Keys tab.
        chosen = null;
        for (NavNode n = node; n != null; n = n.Parent)
        {
            NavKind kind = n.Kind;
            if (kind >= NavKind.Table && kind <= NavKind.Type) return n;
            if (kind == NavKind.Trigger && ReferenceEquals(n, node)) return n;
            if (!ReferenceEquals(n, node)) continue;
            switch (n.Kind)
            {
                case NavKind.Column: chosen = Caption.Columns[0]; break;
                case NavKind.Key: chosen = Caption.Keys[0]; break;
                case NavKind.Index: chosen = Caption.Indexes[0]; break;
                case NavKind.Check: chosen = Caption.Checks[0]; break;
                case NavKind.Parameter: chosen = Caption.Parameters[0]; break;
                case NavKind.Group: chosen = TabOfGroup(n.Group); break;
            }
        }
        return null;
    }

    /// <summary>
    /// Groups without a matching tab give null, and ShowNodeDetails then falls back to the last
    /// chosen tab.
    /// </summary>
    static string TabOfGroup(NavGroup group)
    {
        switch (group)
        {
            case NavGroup.Columns: return Caption.Columns[0];
            case NavGroup.Keys: return Caption.Keys[0];
            case NavGroup.Indexes: return Caption.Indexes[0];
            case NavGroup.Checks: return Caption.Checks[0];
            case NavGroup.Triggers: return Caption.Triggers[0];
            case NavGroup.Parameters: return Caption.Parameters[0];
            default: return null;
        }
    }

    XtraTabPage TabNamed(string name)
    {
        // Properties and Target share one page; while a synonym is shown it is named Target.
        if (name == null) return null;
        if (name == Caption.Columns[0]) return _columnsPage;
        if (name == Caption.Keys[0]) return _keysPage;
        if (name == Caption.Indexes[0]) return _indexesPage;
        if (name == Caption.Checks[0]) return _checksPage;
        if (name == Caption.Triggers[0]) return _triggersPage;
        if (name == Caption.Parameters[0]) return _parametersPage;
        if (name == Caption.Properties[0] || name == Caption.Target[0]) return _propertiesPage;
        if (name == Caption.Source[0]) return _sourcePage;
        return null;
    }

    string TabNameOf(XtraTabPage page)
    {
        // Page names carry the TabPrefix before the tab name. The properties page reports Target
        // while a synonym is shown.
        if (page == null) return null;
        if (ReferenceEquals(page, _propertiesPage) && _detailNode != null && _detailNode.Kind == NavKind.Synonym)
            return Caption.Target[0];
        return page.Name.Substring(Caption.TabPrefix[0].Length);
    }

    /// <summary>Shows a node's detail panel: the header, the tabs its object has, and the tab
    /// the node asks for or the one last chosen.</summary>
    void ShowNodeDetails(NavNode node)
    {
        string chosen = null;
        NavNode section = node == null ? null : SectionOf(node, out chosen);
        // Any running description read belongs to the previous object.
        CancelDescriptions();

        // No node, or a node above every object, shows only the label with its text.
        if (section == null)
        {
            _detailNode = null;
            _detailHeader.Visible = false;
            _detailTabs.Visible = false;
            _emptyDetail.Visible = true;
            _emptyDetail.Text = node == null ? Caption.NoSelection[0] : node.DisplayText;
            return;
        }

        _detailNode = section;
        _detailColumn = node != null && node.Kind == NavKind.Column ? node : null;
        _emptyDetail.Visible = false;
        _detailHeader.Visible = true;
        _detailTabs.Visible = true;
        // _selectingTab keeps the page hiding and the tab choice below from being recorded as the
        // user's choice in OnDetailTabChanged.
        _selectingTab = true;
        try
        {
            FillHeader(section);
            UpdateHeaderButtons();
            FillTabs(section);
            // Tabs are preferred in this order: the one the node asks for, then the user's last
            // choice if this object has it, then the first visible page. Example: after the user
            // picks Keys, clicking a column node still opens Columns, and clicking another table
            // opens Keys.
            string first = chosen ?? (_selectedTabName != null
                && TabNamed(_selectedTabName) != null
                && TabNamed(_selectedTabName).PageVisible
                ? _selectedTabName : null);
            XtraTabPage wanted = first == null ? null : TabNamed(first);
            if (wanted == null || !wanted.PageVisible)
                wanted = _detailTabs.TabPages.FirstOrDefault(p => p.PageVisible);
            if (wanted != null) _detailTabs.SelectedTabPage = wanted;
        }
        finally { _selectingTab = false; }
        // The script is loaded only when the source page is selected, either here or in
        // OnDetailTabChanged.
        if (ReferenceEquals(_detailTabs.SelectedTabPage, _sourcePage)) ShowScript();
    }

    /// <summary>
    /// A highlighted column shows schema.table.column and its summary, and hides the count button.
    /// Other objects show their title, their kind, a table's row-count text and a trigger's table.
    /// </summary>
    void FillHeader(NavNode section)
    {
        DbColumn column = _detailColumn == null ? null : _detailColumn.Source as DbColumn;
        if (column != null)
        {
            _detailTitle.Text = (string.IsNullOrEmpty(section.Schema) ? section.Name : section.Schema + Caption.Dot[0] + section.Name)
                + Caption.Dot[0] + column.Name;
            _detailInfo.Text = Caption.ColumnPrefix[0] + ColumnSummary.Of(column, section.Source);
            _exactCount.Visible = false;
            return;
        }

        string title;
        // The schema is left out of the title only for a trigger whose source object carries no
        // schema.
        if (!string.IsNullOrEmpty(section.Schema)
            && (section.Kind != NavKind.Trigger || section.Source == null || !string.IsNullOrEmpty(section.Source.Schema)))
            title = section.Schema + Caption.Dot[0] + section.Name;
        else
            title = section.Name ?? section.Text;
        _detailTitle.Text = title;

        List<string> info = new List<string> { KindText(section) };
        DbTable table = section.Source as DbTable;
        if (table != null)
        {
            long cached;
            bool counted = _counts.TryGetValue(section.Key, out cached);
            // NavRowCount gets the cached exact count when there is one; a null result means the
            // mode shows no row count.
            string rows = NavRowCount.Text(CountMode(), table.RowCountEstimate, counted ? cached : (long?)null);
            if (rows != null) info.Add(rows);
        }
        UpdateExactButton();
        // May start an automatic count, whose completion calls FillHeader again.
        if (table != null) ConsiderCount(section, table);
        DbTrigger trigger = section.Source as DbTrigger;
        if (trigger != null && !string.IsNullOrEmpty(trigger.ParentName))
            info.Add(Caption.OnTable[0] + trigger.ParentName);
        _detailInfo.Text = string.Join(Caption.Separator[0], info);
    }

    /// <summary>The row-count mode setting, decoded.</summary>
    internal RowCountMode CountMode()
    {
        // An unknown or missing value falls back to Exact.
        string value = Setting(NS.RowCountMode, NS.RowCountModeExact);
        if (value == NS.RowCountModeEstimation) return RowCountMode.Estimation;
        if (value == NS.RowCountModeNever) return RowCountMode.Never;
        if (value == NS.RowCountModeDiagram) return RowCountMode.Diagram;
        return RowCountMode.Exact;
    }

    static string KindText(NavNode node)
    {
        // Subtypes are appended between ParenOpen and ParenClose, and a view with the materialized
        // subtype gets its own label; any kind not listed shows its enum name.
        switch (node.Kind)
        {
            case NavKind.Table: return Caption.Table[0];
            case NavKind.View: return node.Subtype == Caption.MaterializedSubtype[0] ? Caption.MaterializedView[0] : Caption.View[0];
            case NavKind.Materialized: return Caption.Materialized[0];
            case NavKind.Procedure: return Caption.Procedure[0] + (node.Subtype == null ? string.Empty : Caption.ParenOpen[0] + node.Subtype + Caption.ParenClose[0]);
            case NavKind.Function:
            case NavKind.TableFunction: return Caption.Function[0] + (node.Subtype == null ? string.Empty : Caption.ParenOpen[0] + node.Subtype + Caption.ParenClose[0]);
            case NavKind.Sequence: return Caption.Sequence[0];
            case NavKind.Synonym: return Caption.Synonym[0];
            case NavKind.Type: return Caption.Type[0] + (node.Subtype == null ? string.Empty : Caption.ParenOpen[0] + node.Subtype + Caption.ParenClose[0]);
            case NavKind.Trigger: return Caption.Trigger[0];
            default: return node.Kind.ToString();
        }
    }

    /// <summary>Makes exactly the object's tabs visible and fills their grids.</summary>
    void FillTabs(NavNode section)
    {
        // All pages are hidden first. Each fill call then shows its page only if NavDetailTabs
        // allows it for this kind, binds the rows and adds the row count to the caption. Example:
        // a table with 3 indexes gets an Indexes caption followed by 3; with none, the caption is
        // just the name.
        HashSet<string> shown = new HashSet<string>(NavDetailTabs.For(section.Kind));
        foreach (XtraTabPage page in _detailTabs.TabPages) page.PageVisible = false;
        Action<string, IList, string> fill = (name, rows, caption) =>
        {
            XtraTabPage page = TabNamed(name);
            page.PageVisible = shown.Contains(name);
            if (!page.PageVisible) return;
            GridOf(name).DataSource = rows;
            page.Text = (caption ?? name)
                + (rows.Count > 0 ? Caption.ParenOpen[0] + rows.Count + Caption.ParenClose[0] : string.Empty);
        };
        // The source page has no grid. It is shown by kind, and ShowScript fills it later.
        _sourcePage.PageVisible = shown.Contains(Caption.Source[0]);

        DbTable table = section.Source as DbTable;
        DbView view = section.Source as DbView;
        DbRoutine routine = section.Source as DbRoutine;
        if (table != null)
        {
            List<DetailColumn> columns = NavigatorDetails.Columns(table.Columns, table);
            _descriptionColumn.Visible = NavigatorDetails.HasDescriptions(columns);
            fill(Caption.Columns[0], columns, null);
            // The read starts only after the columns are bound, so ApplyDescriptions writes into
            // the rows the grid shows.
            EnsureDescriptions(section, table, columns);
            fill(Caption.Keys[0], NavigatorDetails.Keys(table), null);
            fill(Caption.Indexes[0], NavigatorDetails.Indexes(table.Indexes), null);
            fill(Caption.Checks[0], NavigatorDetails.Checks(table), null);
            fill(Caption.Triggers[0], NavigatorDetails.Triggers(table.Triggers), null);
            return;
        }
        if (view != null)
        {
            List<DetailColumn> columns = NavigatorDetails.Columns(view.Columns, null);
            _descriptionColumn.Visible = NavigatorDetails.HasDescriptions(columns);
            fill(Caption.Columns[0], columns, null);
            return;
        }
        if (routine != null)
        {
            fill(Caption.Parameters[0], NavigatorDetails.Parameters(routine), null);
            if (section.Kind == NavKind.TableFunction)
            {
                List<DetailColumn> columns = NavigatorDetails.Columns(routine.ResultColumns, null);
                _descriptionColumn.Visible = NavigatorDetails.HasDescriptions(columns);
                fill(Caption.Columns[0], columns, null);
            }
            return;
        }
        if (section.Source is DbSynonym synonym)
        {
            fill(Caption.Target[0], NavigatorDetails.Target(synonym), Caption.Target[0]);
            return;
        }
        // Sequences and user types share the properties grid; objects of any other kind get no
        // grid filled.
        if (section.Source is DbSequence || section.Source is DbUserType)
            fill(Caption.Properties[0], NavigatorDetails.Properties(section.Source), Caption.Properties[0]);
    }

    DevExpress.XtraGrid.GridControl GridOf(string name)
    {
        // Properties, Target and any unknown name all map to the properties grid.
        if (name == Caption.Columns[0]) return _columnsGrid;
        if (name == Caption.Keys[0]) return _keysGrid;
        if (name == Caption.Indexes[0]) return _indexesGrid;
        if (name == Caption.Checks[0]) return _checksGrid;
        if (name == Caption.Triggers[0]) return _triggersGrid;
        if (name == Caption.Parameters[0]) return _parametersGrid;
        return _propertiesGrid;
    }

    void OnDetailTabChanged(object sender, TabPageChangedEventArgs e)
    {
        // Tabs switched while a node's details are filled are not the user's choice.
        if (_selectingTab) return;
        string name = TabNameOf(e.Page);
        // Only real user choices get this far and become the preferred tab.
        if (name != null) _selectedTabName = name;
        if (ReferenceEquals(e.Page, _sourcePage)) ShowScript();
    }

    // --- the source tab -----------------------------------------------------

    /// <summary>Shows the highlighted object's definition, read once per object and pull.</summary>
    void ShowScript()
    {
        // A cached script shows at once. Otherwise a loading line shows while the definition is
        // fetched, and the outcome (text, a too-long note, a no-script note or an error) is cached
        // under the node key. It is displayed only if the same object and the source tab are still
        // current.
        NavNode node = _detailNode;
        if (node == null || _conn == null || _services == null) return;
        string key = node.Key;
        string script;
        if (_scripts.TryGetValue(key, out script))
        {
            ShowScriptText(script);
            return;
        }
        ShowScriptText(Caption.LoadingScript[0] + node.Text + Caption.LoadingScriptEnd[0]);
        ObjectRef target = node.Ref;
        ConnectionRef conn = _conn;
        _services.Metadata.GetDefinitionAsync(conn, target).ContinueWith(t =>
        {
            string text;
            // Example: a 250,000-character definition exceeds ScriptLimit (200,000), so the note
            // with the formatted length is shown instead. Shorter text goes through
            // SqlTemplates.WithViewNote for the connection type and object kind.
            if (t.Status == TaskStatus.RanToCompletion && !string.IsNullOrWhiteSpace(t.Result))
                text = t.Result.Length > ScriptLimit
                    ? string.Concat(Caption.ScriptTooLong[0], node.Text, Caption.ScriptTooLongSize[0],
                        t.Result.Length.ToString(Caption.CountFormat[0]), Caption.ScriptTooLongEnd[0])
                    : SqlTemplates.WithViewNote(conn.Type, target.Kind, t.Result);
            else if (t.Status == TaskStatus.RanToCompletion)
                text = Caption.NoScript[0] + node.Text + Caption.Dot[0];
            else
                text = Caption.ScriptFailed[0] + node.Text + Caption.ScriptFailedSeparator[0]
                    + (t.Exception == null ? Caption.ScriptCancelled[0] : t.Exception.GetBaseException().Message);
            Action show = () =>
            {
                // Results for another connection are dropped. Otherwise the text is cached even if
                // the user has moved to another node.
                if (IsDisposed || !ReferenceEquals(conn, _conn)) return;
                _scripts[key] = text;
                if (_detailNode != null && _detailNode.Key == key && ReferenceEquals(_detailTabs.SelectedTabPage, _sourcePage))
                    ShowScriptText(text);
            };
            // The continuation may run on a pool thread, so the UI work is marshalled once a
            // handle exists.
            if (IsHandleCreated) BeginInvoke(show);
            else show();
        });
    }

    /// <summary>Shows the script as plain text instead of in the editor.</summary>
    public bool PlainScriptForPictures { get; set; }

    static string NormalizeLineBreaks(string text)
    {
        // Replaces WindowsBreak with LineBreak, then every lone '\r' with '\n', then every
        // LineBreak with Environment.NewLine, so that mixed endings look alike in the memo.
        return text.Replace(Caption.WindowsBreak[0], Caption.LineBreak[0]).Replace('\r', '\n')
            .Replace(Caption.LineBreak[0], Environment.NewLine);
    }

    void ShowScriptText(string text)
    {
        // PlainScriptForPictures forces the memo and hides the editor.
        if (PlainScriptForPictures)
        {
            if (_editor != null) _editor.Control.Visible = false;
            _sourceMemo.Visible = true;
            _sourceMemo.Text = NormalizeLineBreaks(text);
            return;
        }
        // Undoes an earlier plain-text display once the flag is off again.
        if (_editor != null && !_editor.Control.Visible)
        {
            _editor.Control.Visible = true;
            _sourceMemo.Visible = false;
        }
        // The editor is created once, from the dialect id of the connection type, and docked into
        // the source panel. A failure is logged, with logging errors ignored, and the memo takes
        // over.
        if (!_editorTried)
        {
            _editorTried = true;
            try
            {
                if (_services.Editors != null)
                {
                    _editor = _services.Editors.CreateEditor(_services.Analysis.DialectIdOf(_conn.Type));
                    _editor.Control.Dock = DockStyle.Fill;
                    _sourcePanel.Controls.Add(_editor.Control);
                    _editor.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                _editor = null;
                try { _services.Log.Warn(Caption.EditorFailed[0] + ex.Message); }
                catch (Exception) { }
            }
            _sourceMemo.Visible = _editor == null;
        }
        if (_editor != null)
        {
            // The editor stays read-only except for the moment its text is set.
            _editor.ReadOnly = false;
            _editor.Text = text;
            _editor.ReadOnly = true;
            return;
        }
        _sourceMemo.Text = NormalizeLineBreaks(text);
    }

    /// <summary>
    /// Reads whichever of the editor or the memo ShowScriptText last wrote to.
    /// </summary>
    public string ScriptText => _editor == null || PlainScriptForPictures ? _sourceMemo.Text : _editor.Text;

    public bool ScriptUsesEditor => _editor != null && _editor.ReadOnly;

    /// <summary>A picture of the script editor's client area and where it is on screen.</summary>
    public Bitmap ScriptEditorImage(out Rectangle screenBounds)
    {
        screenBounds = Rectangle.Empty;
        // Returns null unless the editor exists, has a handle and is visible.
        if (_editor == null || !_editor.Control.IsHandleCreated || !_editor.Control.Visible) return null;
        Control control = _editor.Control;
        control.Refresh();
        // Refresh plus DoEvents lets pending paints finish before the capture.
        Application.DoEvents();
        screenBounds = control.RectangleToScreen(control.ClientRectangle);
        Bitmap image = new Bitmap(control.ClientSize.Width, control.ClientSize.Height);
        using (Graphics graphics = Graphics.FromImage(image))
        {
            IntPtr hdc = graphics.GetHdc();
            try
            {
                // Asks the editor to paint its client area into the bitmap's device context; the
                // caller owns the returned bitmap.
                SendMessage(control.Handle, WmPrintClient, hdc, (IntPtr)PrfClient);
            }
            finally
            {
                // The device context is released even if SendMessage throws, before the Graphics
                // is disposed.
                graphics.ReleaseHdc(hdc);
            }
        }
        return image;
    }

    public string ScriptEditorInfo
    {
        get
        {
            // A diagnostic line giving the editor's bounds, handle state, visibility, parent
            // visibility and text length.
            if (_editor != null)
                return _editor.Control.Bounds + Caption.InfoHandle[0] + _editor.Control.IsHandleCreated
                    + Caption.InfoVisible[0] + _editor.Control.Visible
                    + Caption.InfoParent[0] + _editor.Control.Parent.Visible
                    + Caption.InfoLength[0] + _editor.TextLength;
            return Caption.NoEditor[0];
        }
    }

    // --- detail pane, for tests ---------------------------------------------

    public string DetailsTitle => _detailTitle.Text;
    public string DetailsInfo => _detailInfo.Text;
    public bool DetailsVisible => _detailTabs.Visible && _detailHeader.Visible;

    /// <summary>
    /// Lists the visible pages in tab order, naming the properties page Target while a synonym is
    /// shown.
    /// </summary>
    public IList<string> DetailTabNames =>
        _detailTabs.TabPages.Where(p => p.PageVisible).Select(p => TabNameOf(p)).ToList();

    public string DetailTabCaption(string name)
    {
        XtraTabPage page = TabNamed(name);
        return page != null ? page.Text : null;
    }

    public int DetailRowCount(string name)
    {
        // Gives 0 when the grid has no list bound.
        IList rows = GridOf(name).DataSource as IList;
        return rows != null ? rows.Count : 0;
    }

    public IList DetailRows(string name) { return GridOf(name).DataSource as IList; }

    public bool DescriptionColumnVisible => _descriptionColumn.Visible;

    public void SelectDetailTab(string name)
    {
        XtraTabPage page = TabNamed(name);
        // Hidden or unknown tabs are ignored. A real change goes through OnDetailTabChanged and
        // becomes the preferred tab.
        if (page != null && page.PageVisible) _detailTabs.SelectedTabPage = page;
    }

    public string SelectedDetailTab => TabNameOf(_detailTabs.SelectedTabPage);

    public bool SelectNode(string key)
    {
        if (_model == null || _model.Find(key) == null) return false;
        _selectedKey = key;
        SelectKey(key);
        // The pane is filled directly as well, because SelectKey moves focus only when it reaches
        // the node, and focus that does not change raises no event.
        ShowNodeDetails(_model.Find(key));
        return true;
    }

    /// <summary>What the action runner sees of the navigator.</summary>
    sealed class ActionHost : INavActionHost
    {
        /// <summary>
        /// Each member reads the view when it is called, so the runner always sees the current
        /// connection, services and settings.
        /// </summary>
        readonly NavigatorView _view;

        public ActionHost(NavigatorView view) { _view = view; }

        public ConnectionRef Connection => _view._conn;
        public IHostServices Services => _view._services;
        public IWin32Window Owner => _view;
        public int SelectTopRows => _view.SelectTopRows();
        public string Name => Caption.HostName[0];

        public void RefreshObjects() { _view.RefreshObjects(); }

        /// <summary>
        /// Dropped after disposal. Otherwise the action is marshalled to the UI thread once a
        /// handle exists, or run inline before that.
        /// </summary>
        public void RunOnUi(Action action)
        {
            if (_view.IsDisposed) return;
            if (_view.IsHandleCreated) { _view.BeginInvoke(action); return; }
            action();
        }

        /// <summary>
        /// Stores the copied text in LastCopied.
        /// </summary>
        public void Copied(string text) { _view.LastCopied = text; }

        public Func<DeleteObjectDialog, DialogResult> DeleteDialogHook => _view.DeleteDialogHook;
    }

    // --- designer -----------------------------------------------------------

    IContainer components;
    SplitContainerControl _split;
    PanelControl _treePanel;
    TreeList _tree;
    DevExpress.XtraTreeList.Columns.TreeListColumn _nameColumn;
    PanelControl _loadingPanel;
    PanelControl _stateGroup;
    /// <summary>
    /// The first progress panel sits in the centred state group during a first load; the second is
    /// docked under the tree during large expansions.
    /// </summary>
    ProgressPanel _stateReading;
    ProgressPanel _expansionSpinner;
    LabelControl _stateMessage;
    SimpleButton _stateCancel;
    SimpleButton _stateRetry;
    /// <summary>
    /// Docked above the tree while a refresh runs, with its own Cancel button.
    /// </summary>
    PanelControl _banner;
    LabelControl _bannerNote;
    SimpleButton _bannerCancel;
    PanelControl _filterPanel;
    /// <summary>
    /// Both of its text events run ApplyFilter.
    /// </summary>
    WaitTextBox _filterBox;
    SimpleButton _refresh;
    CheckEdit _systemTick;
    PanelControl _detailHeader;
    LabelControl _detailTitle;
    LabelControl _detailInfo;
    SimpleButton _exactCount;
    SimpleButton _openButton;
    SimpleButton _selectButton;
    SimpleButton _designButton;
    LabelControl _descriptionsLabel;
    XtraTabControl _detailTabs;
    XtraTabPage _columnsPage;
    DevExpress.XtraGrid.GridControl _columnsGrid;
    DevExpress.XtraGrid.Views.Grid.GridView _columnsView;
    GridColumn _columnsCol0;
    GridColumn _columnsCol1;
    GridColumn _columnsCol2;
    GridColumn _columnsCol3;
    GridColumn _columnsCol4;
    GridColumn _columnsCol5;
    GridColumn _columnsCol6;
    /// <summary>
    /// Hidden by default; FillTabs and ApplyDescriptions show it only when some row has a
    /// description.
    /// </summary>
    GridColumn _descriptionColumn;
    XtraTabPage _keysPage;
    DevExpress.XtraGrid.GridControl _keysGrid;
    DevExpress.XtraGrid.Views.Grid.GridView _keysView;
    GridColumn _keysCol0;
    GridColumn _keysCol1;
    GridColumn _keysCol2;
    GridColumn _keysCol3;
    GridColumn _keysCol4;
    GridColumn _keysCol5;
    XtraTabPage _indexesPage;
    DevExpress.XtraGrid.GridControl _indexesGrid;
    DevExpress.XtraGrid.Views.Grid.GridView _indexesView;
    GridColumn _indexesCol0;
    GridColumn _indexesCol1;
    GridColumn _indexesCol2;
    GridColumn _indexesCol3;
    GridColumn _indexesCol4;
    GridColumn _indexesCol5;
    XtraTabPage _checksPage;
    DevExpress.XtraGrid.GridControl _checksGrid;
    DevExpress.XtraGrid.Views.Grid.GridView _checksView;
    GridColumn _checksCol0;
    GridColumn _checksCol1;
    XtraTabPage _triggersPage;
    DevExpress.XtraGrid.GridControl _triggersGrid;
    DevExpress.XtraGrid.Views.Grid.GridView _triggersView;
    GridColumn _triggersCol0;
    GridColumn _triggersCol1;
    GridColumn _triggersCol2;
    GridColumn _triggersCol3;
    XtraTabPage _parametersPage;
    DevExpress.XtraGrid.GridControl _parametersGrid;
    DevExpress.XtraGrid.Views.Grid.GridView _parametersView;
    GridColumn _parametersCol0;
    GridColumn _parametersCol1;
    GridColumn _parametersCol2;
    GridColumn _parametersCol3;
    GridColumn _parametersCol4;
    XtraTabPage _propertiesPage;
    DevExpress.XtraGrid.GridControl _propertiesGrid;
    DevExpress.XtraGrid.Views.Grid.GridView _propertiesView;
    GridColumn _propertiesCol0;
    GridColumn _propertiesCol1;
    XtraTabPage _sourcePage;
    PanelControl _sourcePanel;
    MemoEdit _sourceMemo;
    LabelControl _emptyDetail;
    DevExpress.Utils.SvgImageCollection _icons;
    DevExpress.Utils.ToolTipController _toolTips;

    /// <summary>
    /// Creates every control, then places them. The left split holds the filter bar, banner, tree,
    /// loading panel and spinner; the right holds the header, the tabs and the empty-detail label.
    /// It also wires each event handler used above. The grid columns bind by field name to the row
    /// objects that the NavigatorDetails lists carry, and the source memo starts hidden until
    /// ShowScriptText needs it.
    /// </summary>
    void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        _split = new SplitContainerControl();
        _treePanel = new PanelControl();
        _tree = new TreeList();
        _nameColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        _loadingPanel = new PanelControl();
        _stateGroup = new PanelControl();
        _stateReading = new ProgressPanel();
        _expansionSpinner = new ProgressPanel();
        _stateMessage = new LabelControl();
        _stateCancel = new SimpleButton();
        _stateRetry = new SimpleButton();
        _banner = new PanelControl();
        _bannerNote = new LabelControl();
        _bannerCancel = new SimpleButton();
        _filterPanel = new PanelControl();
        _filterBox = new WaitTextBox();
        _refresh = new SimpleButton();
        _systemTick = new CheckEdit();
        _detailHeader = new PanelControl();
        _detailTitle = new LabelControl();
        _detailInfo = new LabelControl();
        _exactCount = new SimpleButton();
        _openButton = new SimpleButton();
        _selectButton = new SimpleButton();
        _designButton = new SimpleButton();
        _descriptionsLabel = new LabelControl();
        _detailTabs = new XtraTabControl();
        _columnsPage = new XtraTabPage();
        _columnsGrid = new DevExpress.XtraGrid.GridControl();
        _columnsView = new DevExpress.XtraGrid.Views.Grid.GridView();
        _columnsCol0 = new GridColumn();
        _columnsCol1 = new GridColumn();
        _columnsCol2 = new GridColumn();
        _columnsCol3 = new GridColumn();
        _columnsCol4 = new GridColumn();
        _columnsCol5 = new GridColumn();
        _columnsCol6 = new GridColumn();
        _descriptionColumn = new GridColumn();
        _keysPage = new XtraTabPage();
        _keysGrid = new DevExpress.XtraGrid.GridControl();
        _keysView = new DevExpress.XtraGrid.Views.Grid.GridView();
        _keysCol0 = new GridColumn();
        _keysCol1 = new GridColumn();
        _keysCol2 = new GridColumn();
        _keysCol3 = new GridColumn();
        _keysCol4 = new GridColumn();
        _keysCol5 = new GridColumn();
        _indexesPage = new XtraTabPage();
        _indexesGrid = new DevExpress.XtraGrid.GridControl();
        _indexesView = new DevExpress.XtraGrid.Views.Grid.GridView();
        _indexesCol0 = new GridColumn();
        _indexesCol1 = new GridColumn();
        _indexesCol2 = new GridColumn();
        _indexesCol3 = new GridColumn();
        _indexesCol4 = new GridColumn();
        _indexesCol5 = new GridColumn();
        _checksPage = new XtraTabPage();
        _checksGrid = new DevExpress.XtraGrid.GridControl();
        _checksView = new DevExpress.XtraGrid.Views.Grid.GridView();
        _checksCol0 = new GridColumn();
        _checksCol1 = new GridColumn();
        _triggersPage = new XtraTabPage();
        _triggersGrid = new DevExpress.XtraGrid.GridControl();
        _triggersView = new DevExpress.XtraGrid.Views.Grid.GridView();
        _triggersCol0 = new GridColumn();
        _triggersCol1 = new GridColumn();
        _triggersCol2 = new GridColumn();
        _triggersCol3 = new GridColumn();
        _parametersPage = new XtraTabPage();
        _parametersGrid = new DevExpress.XtraGrid.GridControl();
        _parametersView = new DevExpress.XtraGrid.Views.Grid.GridView();
        _parametersCol0 = new GridColumn();
        _parametersCol1 = new GridColumn();
        _parametersCol2 = new GridColumn();
        _parametersCol3 = new GridColumn();
        _parametersCol4 = new GridColumn();
        _propertiesPage = new XtraTabPage();
        _propertiesGrid = new DevExpress.XtraGrid.GridControl();
        _propertiesView = new DevExpress.XtraGrid.Views.Grid.GridView();
        _propertiesCol0 = new GridColumn();
        _propertiesCol1 = new GridColumn();
        _sourcePage = new XtraTabPage();
        _sourcePanel = new PanelControl();
        _sourceMemo = new MemoEdit();
        _emptyDetail = new LabelControl();
        _icons = new DevExpress.Utils.SvgImageCollection(components);
        _toolTips = new DevExpress.Utils.ToolTipController(components);
        ((ISupportInitialize)_split).BeginInit();
        _split.SuspendLayout();
        ((ISupportInitialize)_treePanel).BeginInit();
        _treePanel.SuspendLayout();
        ((ISupportInitialize)_tree).BeginInit();
        ((ISupportInitialize)_loadingPanel).BeginInit();
        _loadingPanel.SuspendLayout();
        ((ISupportInitialize)_stateGroup).BeginInit();
        _stateGroup.SuspendLayout();
        ((ISupportInitialize)_banner).BeginInit();
        _banner.SuspendLayout();
        ((ISupportInitialize)_filterPanel).BeginInit();
        _filterPanel.SuspendLayout();
        ((ISupportInitialize)_systemTick.Properties).BeginInit();
        ((ISupportInitialize)_icons).BeginInit();
        ((ISupportInitialize)_columnsGrid).BeginInit();
        ((ISupportInitialize)_columnsView).BeginInit();
        ((ISupportInitialize)_keysGrid).BeginInit();
        ((ISupportInitialize)_keysView).BeginInit();
        ((ISupportInitialize)_indexesGrid).BeginInit();
        ((ISupportInitialize)_indexesView).BeginInit();
        ((ISupportInitialize)_checksGrid).BeginInit();
        ((ISupportInitialize)_checksView).BeginInit();
        ((ISupportInitialize)_triggersGrid).BeginInit();
        ((ISupportInitialize)_triggersView).BeginInit();
        ((ISupportInitialize)_parametersGrid).BeginInit();
        ((ISupportInitialize)_parametersView).BeginInit();
        ((ISupportInitialize)_propertiesGrid).BeginInit();
        ((ISupportInitialize)_propertiesView).BeginInit();
        ((ISupportInitialize)_detailHeader).BeginInit();
        _detailHeader.SuspendLayout();
        ((ISupportInitialize)_detailTabs).BeginInit();
        _detailTabs.SuspendLayout();
        ((ISupportInitialize)_sourcePanel).BeginInit();
        _sourcePanel.SuspendLayout();
        ((ISupportInitialize)_sourceMemo.Properties).BeginInit();
        SuspendLayout();
        //
        // _split
        //
        _split.Dock = DockStyle.Fill;
        _split.Horizontal = true;
        _split.Location = new Point(0, 0);
        _split.Name = Caption.SplitName[0];
        _split.Panel1.Controls.Add(_treePanel);
        _split.Panel1.Text = Caption.SplitPanel1Text[0];
        _split.Panel2.Controls.Add(_emptyDetail);
        _split.Panel2.Controls.Add(_detailTabs);
        _split.Panel2.Controls.Add(_detailHeader);
        _split.Panel2.Text = Caption.SplitPanel2Text[0];
        _split.Size = new Size(900, 600);
        _split.SplitterPosition = 360;
        _split.TabIndex = 0;
        //
        // _treePanel
        //
        _treePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        _treePanel.Controls.Add(_tree);
        _treePanel.Controls.Add(_expansionSpinner);
        _treePanel.Controls.Add(_loadingPanel);
        _treePanel.Controls.Add(_banner);
        _treePanel.Controls.Add(_filterPanel);
        _treePanel.Dock = DockStyle.Fill;
        _treePanel.Location = new Point(0, 0);
        _treePanel.Name = Caption.TreePanelName[0];
        _treePanel.Size = new Size(360, 600);
        _treePanel.TabIndex = 0;
        //
        // _expansionSpinner
        //
        _expansionSpinner.AnimationToTextDistance = 10;
        _expansionSpinner.Caption = Caption.SpinnerCaption[0];
        _expansionSpinner.Description = Caption.SpinnerDescription[0];
        _expansionSpinner.Dock = DockStyle.Bottom;
        _expansionSpinner.Location = new Point(0, 556);
        _expansionSpinner.Name = Caption.SpinnerName[0];
        _expansionSpinner.Size = new Size(360, 44);
        _expansionSpinner.TabIndex = 4;
        _expansionSpinner.Text = Caption.SpinnerName[0];
        _expansionSpinner.Visible = false;
        //
        // _tree
        //
        _tree.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { _nameColumn });
        _tree.Dock = DockStyle.Fill;
        _tree.Location = new Point(0, 62);
        _tree.Name = Caption.TreeName[0];
        _tree.OptionsBehavior.AutoPopulateColumns = false;
        _tree.OptionsBehavior.Editable = false;
        _tree.OptionsView.ShowColumns = false;
        _tree.OptionsView.ShowHorzLines = false;
        _tree.OptionsView.ShowIndicator = false;
        _tree.OptionsView.ShowVertLines = false;
        _tree.OptionsSelection.EnableAppearanceFocusedCell = false;
        _tree.SelectImageList = _icons;
        _tree.Size = new Size(360, 538);
        _tree.TabIndex = 1;
        _tree.ToolTipController = _toolTips;
        _tree.BeforeExpand += OnBeforeExpand;
        _tree.AfterExpand += OnAfterExpand;
        _tree.AfterCollapse += OnAfterCollapse;
        _tree.FocusedNodeChanged += OnFocusedNodeChanged;
        _tree.GetSelectImage += OnGetSelectImage;
        _tree.NodeCellStyle += OnNodeCellStyle;
        _tree.DoubleClick += OnTreeDoubleClick;
        _tree.MouseDown += OnTreeMouseDown;
        _tree.MouseMove += OnTreeMouseMove;
        _tree.PopupMenuShowing += OnPopupMenuShowing;
        _tree.VirtualTreeGetChildNodes += OnGetChildren;
        _tree.VirtualTreeGetCellValue += OnGetCellValue;
        //
        // _nameColumn
        //
        _nameColumn.Caption = Caption.NameHeader[0];
        _nameColumn.FieldName = Caption.TreeColumnField[0];
        _nameColumn.Name = Caption.TreeColumnName[0];
        _nameColumn.Visible = true;
        _nameColumn.VisibleIndex = 0;
        //
        // _loadingPanel
        //
        _loadingPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        _loadingPanel.Controls.Add(_stateGroup);
        _loadingPanel.Dock = DockStyle.Fill;
        _loadingPanel.Location = new Point(0, 62);
        _loadingPanel.Name = Caption.LoadingPanelName[0];
        _loadingPanel.Size = new Size(360, 538);
        _loadingPanel.TabIndex = 2;
        _loadingPanel.Visible = false;
        _loadingPanel.Resize += OnLoadingPanelResized;
        //
        // _stateGroup
        //
        _stateGroup.Anchor = AnchorStyles.None;
        _stateGroup.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        _stateGroup.Controls.Add(_stateReading);
        _stateGroup.Controls.Add(_stateMessage);
        _stateGroup.Controls.Add(_stateCancel);
        _stateGroup.Controls.Add(_stateRetry);
        _stateGroup.Location = new Point(30, 190);
        _stateGroup.Name = Caption.StateGroupName[0];
        _stateGroup.Size = new Size(300, 150);
        _stateGroup.TabIndex = 0;
        //
        // _stateReading
        //
        _stateReading.AnimationToTextDistance = 12;
        _stateReading.Caption = Caption.StateReadingCaption[0];
        _stateReading.Description = Caption.ReadingMetadata[0];
        _stateReading.Location = new Point(0, 0);
        _stateReading.Name = Caption.StateReadingName[0];
        _stateReading.Size = new Size(300, 70);
        _stateReading.TabIndex = 0;
        _stateReading.Text = Caption.StateReadingName[0];
        //
        // _stateMessage
        //
        _stateMessage.Appearance.Options.UseTextOptions = true;
        _stateMessage.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        _stateMessage.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
        _stateMessage.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        _stateMessage.AutoSizeMode = LabelAutoSizeMode.None;
        _stateMessage.Location = new Point(0, 0);
        _stateMessage.Name = Caption.StateMessageName[0];
        _stateMessage.Size = new Size(300, 70);
        _stateMessage.TabIndex = 1;
        _stateMessage.Text = Caption.StateMessageText[0];
        _stateMessage.Visible = false;
        //
        // _stateCancel
        //
        _stateCancel.Location = new Point(110, 90);
        _stateCancel.Name = Caption.StateCancelName[0];
        _stateCancel.Size = new Size(80, 26);
        _stateCancel.TabIndex = 2;
        _stateCancel.Text = Caption.Cancel[0];
        _stateCancel.Click += OnStateCancel;
        //
        // _stateRetry
        //
        _stateRetry.Location = new Point(110, 90);
        _stateRetry.Name = Caption.StateRetryName[0];
        _stateRetry.Size = new Size(80, 26);
        _stateRetry.TabIndex = 3;
        _stateRetry.Text = Caption.Retry[0];
        _stateRetry.Visible = false;
        _stateRetry.Click += OnStateRetry;
        //
        // _banner
        //
        _banner.Controls.Add(_bannerNote);
        _banner.Controls.Add(_bannerCancel);
        _banner.Dock = DockStyle.Top;
        _banner.Location = new Point(0, 34);
        _banner.Name = Caption.BannerName[0];
        _banner.Size = new Size(360, 28);
        _banner.TabIndex = 3;
        _banner.Visible = false;
        //
        // _bannerNote
        //
        _bannerNote.Appearance.Options.UseTextOptions = true;
        _bannerNote.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
        _bannerNote.AutoSizeMode = LabelAutoSizeMode.None;
        _bannerNote.Dock = DockStyle.Fill;
        _bannerNote.Location = new Point(2, 2);
        _bannerNote.Name = Caption.BannerNoteName[0];
        _bannerNote.Padding = new Padding(6, 0, 0, 0);
        _bannerNote.Size = new Size(276, 24);
        _bannerNote.TabIndex = 0;
        _bannerNote.Text = Caption.Reading[0];
        //
        // _bannerCancel
        //
        _bannerCancel.Dock = DockStyle.Right;
        _bannerCancel.Location = new Point(278, 2);
        _bannerCancel.Name = Caption.BannerCancelName[0];
        _bannerCancel.Size = new Size(80, 24);
        _bannerCancel.TabIndex = 1;
        _bannerCancel.Text = Caption.Cancel[0];
        _bannerCancel.Click += OnStateCancel;
        //
        // _filterPanel
        //
        _filterPanel.Controls.Add(_filterBox);
        _filterPanel.Controls.Add(_refresh);
        _filterPanel.Controls.Add(_systemTick);
        _filterPanel.Dock = DockStyle.Top;
        _filterPanel.Location = new Point(0, 0);
        _filterPanel.Name = Caption.FilterPanelName[0];
        _filterPanel.Size = new Size(360, 34);
        _filterPanel.TabIndex = 4;
        //
        // _filterBox
        //
        _filterBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _filterBox.Location = new Point(6, 5);
        _filterBox.Name = Caption.FilterBoxName[0];
        _filterBox.Size = new Size(244, 24);
        _filterBox.TabIndex = 0;
        _filterBox.TextWaitEnded += OnFilterWait;
        _filterBox.TextSecured += OnFilterValue;
        //
        // _refresh
        //
        _refresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _refresh.ImageOptions.SvgImageSize = new Size(16, 16);
        _refresh.Location = new Point(256, 5);
        _refresh.Name = Caption.RefreshName[0];
        _refresh.Size = new Size(28, 24);
        _refresh.TabIndex = 1;
        _refresh.ToolTip = Caption.RefreshTip[0];
        _refresh.Click += OnRefreshClick;
        //
        // _systemTick
        //
        _systemTick.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _systemTick.Location = new Point(296, 7);
        _systemTick.Name = Caption.SystemTickName[0];
        _systemTick.Properties.Caption = Caption.SystemTickCaption[0];
        _systemTick.Size = new Size(60, 20);
        _systemTick.TabIndex = 2;
        _systemTick.ToolTip = Caption.SystemTickTip[0];
        _systemTick.CheckedChanged += OnSystemToggle;
        //
        // _emptyDetail
        //
        _emptyDetail.Appearance.Options.UseTextOptions = true;
        _emptyDetail.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        _emptyDetail.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
        _emptyDetail.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        _emptyDetail.AutoSizeMode = LabelAutoSizeMode.None;
        _emptyDetail.Dock = DockStyle.Fill;
        _emptyDetail.Location = new Point(0, 0);
        _emptyDetail.Name = Caption.EmptyDetailName[0];
        _emptyDetail.Size = new Size(530, 600);
        _emptyDetail.TabIndex = 0;
        _emptyDetail.Text = Caption.NoSelection[0];
        //
        // _detailHeader
        //
        _detailHeader.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        _detailHeader.Controls.Add(_detailTitle);
        _detailHeader.Controls.Add(_detailInfo);
        _detailHeader.Controls.Add(_exactCount);
        _detailHeader.Controls.Add(_openButton);
        _detailHeader.Controls.Add(_selectButton);
        _detailHeader.Controls.Add(_designButton);
        _detailHeader.Controls.Add(_descriptionsLabel);
        _detailHeader.Dock = DockStyle.Top;
        _detailHeader.Location = new Point(0, 0);
        _detailHeader.Name = Caption.DetailHeaderName[0];
        _detailHeader.Size = new Size(530, 86);
        _detailHeader.TabIndex = 1;
        _detailHeader.Visible = false;
        //
        // _detailTitle
        //
        _detailTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _detailTitle.Appearance.Font = new Font(Caption.TitleFont[0], 11f, FontStyle.Bold);
        _detailTitle.Appearance.Options.UseFont = true;
        _detailTitle.AutoSizeMode = LabelAutoSizeMode.None;
        _detailTitle.Location = new Point(10, 6);
        _detailTitle.Name = Caption.DetailTitleName[0];
        _detailTitle.Size = new Size(510, 22);
        _detailTitle.TabIndex = 0;
        _detailTitle.Text = Caption.NameHeader[0];
        //
        // _exactCount
        //
        _exactCount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _exactCount.Location = new Point(420, 28);
        _exactCount.Name = Caption.ExactCountName[0];
        _exactCount.Size = new Size(100, 22);
        _exactCount.TabIndex = 2;
        _exactCount.Text = Caption.CountExact[0];
        _exactCount.ToolTip = Caption.ExactCountTip[0];
        _exactCount.Visible = false;
        _exactCount.Click += OnExactCountClick;
        //
        // _openButton
        //
        _openButton.Location = new Point(10, 56);
        _openButton.Name = Caption.OpenName[0];
        _openButton.Size = new Size(96, 24);
        _openButton.TabIndex = 3;
        _openButton.Text = Caption.Open[0];
        _openButton.ToolTip = Caption.OpenTip[0];
        _openButton.Visible = false;
        _openButton.Click += OnHeaderOpen;
        //
        // _selectButton
        //
        _selectButton.Location = new Point(112, 56);
        _selectButton.Name = Caption.SelectName[0];
        _selectButton.Size = new Size(96, 24);
        _selectButton.TabIndex = 4;
        _selectButton.Text = Caption.Select[0];
        _selectButton.ToolTip = Caption.SelectTip[0];
        _selectButton.Visible = false;
        _selectButton.Click += OnHeaderSelect;
        //
        // _designButton
        //
        _designButton.Location = new Point(214, 56);
        _designButton.Name = Caption.DesignName[0];
        _designButton.Size = new Size(150, 24);
        _designButton.TabIndex = 5;
        _designButton.Text = Caption.Design[0];
        _designButton.ToolTip = Caption.DesignTip[0];
        _designButton.Visible = false;
        _designButton.Click += OnHeaderDesign;
        //
        // _descriptionsLabel
        //
        _descriptionsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _descriptionsLabel.AutoSizeMode = LabelAutoSizeMode.None;
        _descriptionsLabel.Location = new Point(380, 60);
        _descriptionsLabel.Name = Caption.DescriptionsLabelName[0];
        _descriptionsLabel.Size = new Size(140, 16);
        _descriptionsLabel.TabIndex = 6;
        _descriptionsLabel.Text = Caption.DescriptionsLabelText[0];
        _descriptionsLabel.Visible = false;
        //
        // _detailInfo
        //
        _detailInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _detailInfo.AutoSizeMode = LabelAutoSizeMode.None;
        _detailInfo.Location = new Point(10, 30);
        _detailInfo.Name = Caption.DetailInfoName[0];
        _detailInfo.Size = new Size(400, 16);
        _detailInfo.TabIndex = 1;
        _detailInfo.Text = Caption.KindHeader[0];
        //
        // _detailTabs
        //
        _detailTabs.Dock = DockStyle.Fill;
        _detailTabs.Location = new Point(0, 86);
        _detailTabs.Name = Caption.DetailTabsName[0];
        _detailTabs.SelectedTabPage = _columnsPage;
        _detailTabs.Size = new Size(530, 546);
        _detailTabs.TabIndex = 2;
        _detailTabs.Visible = false;
        _detailTabs.TabPages.AddRange(new XtraTabPage[] { _columnsPage, _keysPage, _indexesPage, _checksPage, _triggersPage, _parametersPage, _propertiesPage, _sourcePage });
        _detailTabs.SelectedPageChanged += OnDetailTabChanged;
        //
        // _columnsPage
        //
        _columnsPage.Controls.Add(_columnsGrid);
        _columnsPage.Name = Caption.ColumnsPageName[0];
        _columnsPage.Size = new Size(528, 521);
        _columnsPage.Text = Caption.Columns[0];
        //
        // _columnsGrid
        //
        _columnsGrid.Dock = DockStyle.Fill;
        _columnsGrid.Location = new Point(0, 0);
        _columnsGrid.MainView = _columnsView;
        _columnsGrid.Name = Caption.ColumnsGridName[0];
        _columnsGrid.Size = new Size(528, 521);
        _columnsGrid.TabIndex = 0;
        _columnsGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _columnsView });
        //
        // _columnsView
        //
        _columnsView.Columns.AddRange(new GridColumn[] { _columnsCol0, _columnsCol1, _columnsCol2, _columnsCol3, _columnsCol4, _columnsCol5, _columnsCol6, _descriptionColumn });
        _columnsView.GridControl = _columnsGrid;
        _columnsView.Name = Caption.ColumnsViewName[0];
        _columnsView.OptionsBehavior.Editable = false;
        _columnsView.OptionsView.ColumnAutoWidth = false;
        _columnsView.OptionsView.ShowGroupPanel = false;
        _columnsView.OptionsView.ShowIndicator = false;
        _columnsCol0.Caption = Caption.NameHeader[0];
        _columnsCol0.FieldName = Caption.NameHeader[0];
        _columnsCol0.Name = Caption.ColumnsCol0Name[0];
        _columnsCol0.Visible = true;
        _columnsCol0.VisibleIndex = 0;
        _columnsCol0.Width = 140;
        _columnsCol1.Caption = Caption.Type[0];
        _columnsCol1.FieldName = Caption.Type[0];
        _columnsCol1.Name = Caption.ColumnsCol1Name[0];
        _columnsCol1.Visible = true;
        _columnsCol1.VisibleIndex = 1;
        _columnsCol1.Width = 110;
        _columnsCol2.Caption = Caption.ColumnsCol2[0];
        _columnsCol2.FieldName = Caption.ColumnsCol2[0];
        _columnsCol2.Name = Caption.ColumnsCol2Name[0];
        _columnsCol2.Visible = true;
        _columnsCol2.VisibleIndex = 2;
        _columnsCol2.Width = 70;
        _columnsCol3.Caption = Caption.ColumnsCol3[0];
        _columnsCol3.FieldName = Caption.ColumnsCol3Field[0];
        _columnsCol3.Name = Caption.ColumnsCol3Name[0];
        _columnsCol3.Visible = true;
        _columnsCol3.VisibleIndex = 3;
        _columnsCol3.Width = 40;
        _columnsCol4.Caption = Caption.ColumnsCol4[0];
        _columnsCol4.FieldName = Caption.ColumnsCol4Field[0];
        _columnsCol4.Name = Caption.ColumnsCol4Name[0];
        _columnsCol4.Visible = true;
        _columnsCol4.VisibleIndex = 4;
        _columnsCol4.Width = 150;
        _columnsCol5.Caption = Caption.ColumnsCol5[0];
        _columnsCol5.FieldName = Caption.ColumnsCol5[0];
        _columnsCol5.Name = Caption.ColumnsCol5Name[0];
        _columnsCol5.Visible = true;
        _columnsCol5.VisibleIndex = 5;
        _columnsCol5.Width = 100;
        _columnsCol6.Caption = Caption.ColumnsCol6[0];
        _columnsCol6.FieldName = Caption.ColumnsCol6[0];
        _columnsCol6.Name = Caption.ColumnsCol6Name[0];
        _columnsCol6.Visible = true;
        _columnsCol6.VisibleIndex = 6;
        _columnsCol6.Width = 70;
        _descriptionColumn.Caption = Caption.Description[0];
        _descriptionColumn.FieldName = Caption.Description[0];
        _descriptionColumn.Name = Caption.DescriptionColumnName[0];
        _descriptionColumn.Visible = false;
        _descriptionColumn.Width = 160;
        //
        // _keysPage
        //
        _keysPage.Controls.Add(_keysGrid);
        _keysPage.Name = Caption.KeysPageName[0];
        _keysPage.Size = new Size(528, 521);
        _keysPage.Text = Caption.Keys[0];
        _keysGrid.Dock = DockStyle.Fill;
        _keysGrid.Location = new Point(0, 0);
        _keysGrid.MainView = _keysView;
        _keysGrid.Name = Caption.KeysGridName[0];
        _keysGrid.Size = new Size(528, 521);
        _keysGrid.TabIndex = 0;
        _keysGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _keysView });
        _keysView.Columns.AddRange(new GridColumn[] { _keysCol0, _keysCol1, _keysCol2, _keysCol3, _keysCol4, _keysCol5 });
        _keysView.GridControl = _keysGrid;
        _keysView.Name = Caption.KeysViewName[0];
        _keysView.OptionsBehavior.Editable = false;
        _keysView.OptionsView.ColumnAutoWidth = false;
        _keysView.OptionsView.ShowGroupPanel = false;
        _keysView.OptionsView.ShowIndicator = false;
        _keysCol0.Caption = Caption.NameHeader[0];
        _keysCol0.FieldName = Caption.NameHeader[0];
        _keysCol0.Name = Caption.KeysCol0Name[0];
        _keysCol0.Visible = true;
        _keysCol0.VisibleIndex = 0;
        _keysCol0.Width = 150;
        _keysCol1.Caption = Caption.KindHeader[0];
        _keysCol1.FieldName = Caption.KindHeader[0];
        _keysCol1.Name = Caption.KeysCol1Name[0];
        _keysCol1.Visible = true;
        _keysCol1.VisibleIndex = 1;
        _keysCol1.Width = 90;
        _keysCol2.Caption = Caption.Columns[0];
        _keysCol2.FieldName = Caption.Columns[0];
        _keysCol2.Name = Caption.KeysCol2Name[0];
        _keysCol2.Visible = true;
        _keysCol2.VisibleIndex = 2;
        _keysCol2.Width = 150;
        _keysCol3.Caption = Caption.KeysCol3[0];
        _keysCol3.FieldName = Caption.KeysCol3[0];
        _keysCol3.Name = Caption.KeysCol3Name[0];
        _keysCol3.Visible = true;
        _keysCol3.VisibleIndex = 3;
        _keysCol3.Width = 170;
        _keysCol4.Caption = Caption.KeysCol4[0];
        _keysCol4.FieldName = Caption.KeysCol4Field[0];
        _keysCol4.Name = Caption.KeysCol4Name[0];
        _keysCol4.Visible = true;
        _keysCol4.VisibleIndex = 4;
        _keysCol4.Width = 80;
        _keysCol5.Caption = Caption.KeysCol5[0];
        _keysCol5.FieldName = Caption.KeysCol5Field[0];
        _keysCol5.Name = Caption.KeysCol5Name[0];
        _keysCol5.Visible = true;
        _keysCol5.VisibleIndex = 5;
        _keysCol5.Width = 80;
        //
        // _indexesPage
        //
        _indexesPage.Controls.Add(_indexesGrid);
        _indexesPage.Name = Caption.IndexesPageName[0];
        _indexesPage.Size = new Size(528, 521);
        _indexesPage.Text = Caption.Indexes[0];
        _indexesGrid.Dock = DockStyle.Fill;
        _indexesGrid.Location = new Point(0, 0);
        _indexesGrid.MainView = _indexesView;
        _indexesGrid.Name = Caption.IndexesGridName[0];
        _indexesGrid.Size = new Size(528, 521);
        _indexesGrid.TabIndex = 0;
        _indexesGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _indexesView });
        _indexesView.Columns.AddRange(new GridColumn[] { _indexesCol0, _indexesCol1, _indexesCol2, _indexesCol3, _indexesCol4, _indexesCol5 });
        _indexesView.GridControl = _indexesGrid;
        _indexesView.Name = Caption.IndexesViewName[0];
        _indexesView.OptionsBehavior.Editable = false;
        _indexesView.OptionsView.ColumnAutoWidth = false;
        _indexesView.OptionsView.ShowGroupPanel = false;
        _indexesView.OptionsView.ShowIndicator = false;
        _indexesCol0.Caption = Caption.NameHeader[0];
        _indexesCol0.FieldName = Caption.NameHeader[0];
        _indexesCol0.Name = Caption.IndexesCol0Name[0];
        _indexesCol0.Visible = true;
        _indexesCol0.VisibleIndex = 0;
        _indexesCol0.Width = 150;
        _indexesCol1.Caption = Caption.IndexesCol1[0];
        _indexesCol1.FieldName = Caption.IndexesCol1[0];
        _indexesCol1.Name = Caption.IndexesCol1Name[0];
        _indexesCol1.Visible = true;
        _indexesCol1.VisibleIndex = 1;
        _indexesCol1.Width = 60;
        _indexesCol2.Caption = Caption.Columns[0];
        _indexesCol2.FieldName = Caption.Columns[0];
        _indexesCol2.Name = Caption.IndexesCol2Name[0];
        _indexesCol2.Visible = true;
        _indexesCol2.VisibleIndex = 2;
        _indexesCol2.Width = 160;
        _indexesCol3.Caption = Caption.IndexesCol3[0];
        _indexesCol3.FieldName = Caption.IndexesCol3[0];
        _indexesCol3.Name = Caption.IndexesCol3Name[0];
        _indexesCol3.Visible = true;
        _indexesCol3.VisibleIndex = 3;
        _indexesCol3.Width = 120;
        _indexesCol4.Caption = Caption.IndexesCol4[0];
        _indexesCol4.FieldName = Caption.IndexesCol4[0];
        _indexesCol4.Name = Caption.IndexesCol4Name[0];
        _indexesCol4.Visible = true;
        _indexesCol4.VisibleIndex = 4;
        _indexesCol4.Width = 140;
        _indexesCol5.Caption = Caption.IndexesCol5[0];
        _indexesCol5.FieldName = Caption.IndexesCol5[0];
        _indexesCol5.Name = Caption.IndexesCol5Name[0];
        _indexesCol5.Visible = true;
        _indexesCol5.VisibleIndex = 5;
        _indexesCol5.Width = 80;
        //
        // _checksPage
        //
        _checksPage.Controls.Add(_checksGrid);
        _checksPage.Name = Caption.ChecksPageName[0];
        _checksPage.Size = new Size(528, 521);
        _checksPage.Text = Caption.Checks[0];
        _checksGrid.Dock = DockStyle.Fill;
        _checksGrid.Location = new Point(0, 0);
        _checksGrid.MainView = _checksView;
        _checksGrid.Name = Caption.ChecksGridName[0];
        _checksGrid.Size = new Size(528, 521);
        _checksGrid.TabIndex = 0;
        _checksGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _checksView });
        _checksView.Columns.AddRange(new GridColumn[] { _checksCol0, _checksCol1 });
        _checksView.GridControl = _checksGrid;
        _checksView.Name = Caption.ChecksViewName[0];
        _checksView.OptionsBehavior.Editable = false;
        _checksView.OptionsView.ColumnAutoWidth = false;
        _checksView.OptionsView.ShowGroupPanel = false;
        _checksView.OptionsView.ShowIndicator = false;
        _checksCol0.Caption = Caption.NameHeader[0];
        _checksCol0.FieldName = Caption.NameHeader[0];
        _checksCol0.Name = Caption.ChecksCol0Name[0];
        _checksCol0.Visible = true;
        _checksCol0.VisibleIndex = 0;
        _checksCol0.Width = 160;
        _checksCol1.Caption = Caption.ChecksCol1[0];
        _checksCol1.FieldName = Caption.ChecksCol1[0];
        _checksCol1.Name = Caption.ChecksCol1Name[0];
        _checksCol1.Visible = true;
        _checksCol1.VisibleIndex = 1;
        _checksCol1.Width = 360;
        //
        // _triggersPage
        //
        _triggersPage.Controls.Add(_triggersGrid);
        _triggersPage.Name = Caption.TriggersPageName[0];
        _triggersPage.Size = new Size(528, 521);
        _triggersPage.Text = Caption.Triggers[0];
        _triggersGrid.Dock = DockStyle.Fill;
        _triggersGrid.Location = new Point(0, 0);
        _triggersGrid.MainView = _triggersView;
        _triggersGrid.Name = Caption.TriggersGridName[0];
        _triggersGrid.Size = new Size(528, 521);
        _triggersGrid.TabIndex = 0;
        _triggersGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _triggersView });
        _triggersView.Columns.AddRange(new GridColumn[] { _triggersCol0, _triggersCol1, _triggersCol2, _triggersCol3 });
        _triggersView.GridControl = _triggersGrid;
        _triggersView.Name = Caption.TriggersViewName[0];
        _triggersView.OptionsBehavior.Editable = false;
        _triggersView.OptionsView.ColumnAutoWidth = false;
        _triggersView.OptionsView.ShowGroupPanel = false;
        _triggersView.OptionsView.ShowIndicator = false;
        _triggersCol0.Caption = Caption.NameHeader[0];
        _triggersCol0.FieldName = Caption.NameHeader[0];
        _triggersCol0.Name = Caption.TriggersCol0Name[0];
        _triggersCol0.Visible = true;
        _triggersCol0.VisibleIndex = 0;
        _triggersCol0.Width = 160;
        _triggersCol1.Caption = Caption.TriggersCol1[0];
        _triggersCol1.FieldName = Caption.TriggersCol1[0];
        _triggersCol1.Name = Caption.TriggersCol1Name[0];
        _triggersCol1.Visible = true;
        _triggersCol1.VisibleIndex = 1;
        _triggersCol1.Width = 80;
        _triggersCol2.Caption = Caption.TriggersCol2[0];
        _triggersCol2.FieldName = Caption.TriggersCol2[0];
        _triggersCol2.Name = Caption.TriggersCol2Name[0];
        _triggersCol2.Visible = true;
        _triggersCol2.VisibleIndex = 2;
        _triggersCol2.Width = 140;
        _triggersCol3.Caption = Caption.TriggersCol3[0];
        _triggersCol3.FieldName = Caption.TriggersCol3[0];
        _triggersCol3.Name = Caption.TriggersCol3Name[0];
        _triggersCol3.Visible = true;
        _triggersCol3.VisibleIndex = 3;
        _triggersCol3.Width = 80;
        //
        // _parametersPage
        //
        _parametersPage.Controls.Add(_parametersGrid);
        _parametersPage.Name = Caption.ParametersPageName[0];
        _parametersPage.Size = new Size(528, 521);
        _parametersPage.Text = Caption.Parameters[0];
        _parametersGrid.Dock = DockStyle.Fill;
        _parametersGrid.Location = new Point(0, 0);
        _parametersGrid.MainView = _parametersView;
        _parametersGrid.Name = Caption.ParametersGridName[0];
        _parametersGrid.Size = new Size(528, 521);
        _parametersGrid.TabIndex = 0;
        _parametersGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _parametersView });
        _parametersView.Columns.AddRange(new GridColumn[] { _parametersCol0, _parametersCol1, _parametersCol2, _parametersCol3, _parametersCol4 });
        _parametersView.GridControl = _parametersGrid;
        _parametersView.Name = Caption.ParametersViewName[0];
        _parametersView.OptionsBehavior.Editable = false;
        _parametersView.OptionsView.ColumnAutoWidth = false;
        _parametersView.OptionsView.ShowGroupPanel = false;
        _parametersView.OptionsView.ShowIndicator = false;
        _parametersCol0.Caption = Caption.ParametersCol0[0];
        _parametersCol0.FieldName = Caption.ParametersCol0Field[0];
        _parametersCol0.Name = Caption.ParametersCol0Name[0];
        _parametersCol0.Visible = true;
        _parametersCol0.VisibleIndex = 0;
        _parametersCol0.Width = 40;
        _parametersCol1.Caption = Caption.NameHeader[0];
        _parametersCol1.FieldName = Caption.NameHeader[0];
        _parametersCol1.Name = Caption.ParametersCol1Name[0];
        _parametersCol1.Visible = true;
        _parametersCol1.VisibleIndex = 1;
        _parametersCol1.Width = 150;
        _parametersCol2.Caption = Caption.ParametersCol2[0];
        _parametersCol2.FieldName = Caption.ParametersCol2[0];
        _parametersCol2.Name = Caption.ParametersCol2Name[0];
        _parametersCol2.Visible = true;
        _parametersCol2.VisibleIndex = 2;
        _parametersCol2.Width = 80;
        _parametersCol3.Caption = Caption.Type[0];
        _parametersCol3.FieldName = Caption.Type[0];
        _parametersCol3.Name = Caption.ParametersCol3Name[0];
        _parametersCol3.Visible = true;
        _parametersCol3.VisibleIndex = 3;
        _parametersCol3.Width = 130;
        _parametersCol4.Caption = Caption.ColumnsCol5[0];
        _parametersCol4.FieldName = Caption.ColumnsCol5[0];
        _parametersCol4.Name = Caption.ParametersCol4Name[0];
        _parametersCol4.Visible = true;
        _parametersCol4.VisibleIndex = 4;
        _parametersCol4.Width = 120;
        //
        // _propertiesPage
        //
        _propertiesPage.Controls.Add(_propertiesGrid);
        _propertiesPage.Name = Caption.PropertiesPageName[0];
        _propertiesPage.Size = new Size(528, 521);
        _propertiesPage.Text = Caption.Properties[0];
        _propertiesGrid.Dock = DockStyle.Fill;
        _propertiesGrid.Location = new Point(0, 0);
        _propertiesGrid.MainView = _propertiesView;
        _propertiesGrid.Name = Caption.PropertiesGridName[0];
        _propertiesGrid.Size = new Size(528, 521);
        _propertiesGrid.TabIndex = 0;
        _propertiesGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _propertiesView });
        _propertiesView.Columns.AddRange(new GridColumn[] { _propertiesCol0, _propertiesCol1 });
        _propertiesView.GridControl = _propertiesGrid;
        _propertiesView.Name = Caption.PropertiesViewName[0];
        _propertiesView.OptionsBehavior.Editable = false;
        _propertiesView.OptionsView.ColumnAutoWidth = false;
        _propertiesView.OptionsView.ShowGroupPanel = false;
        _propertiesView.OptionsView.ShowIndicator = false;
        _propertiesCol0.Caption = Caption.NameHeader[0];
        _propertiesCol0.FieldName = Caption.NameHeader[0];
        _propertiesCol0.Name = Caption.PropertiesCol0Name[0];
        _propertiesCol0.Visible = true;
        _propertiesCol0.VisibleIndex = 0;
        _propertiesCol0.Width = 160;
        _propertiesCol1.Caption = Caption.PropertiesCol1[0];
        _propertiesCol1.FieldName = Caption.PropertiesCol1[0];
        _propertiesCol1.Name = Caption.PropertiesCol1Name[0];
        _propertiesCol1.Visible = true;
        _propertiesCol1.VisibleIndex = 1;
        _propertiesCol1.Width = 360;
        //
        // _sourcePage
        //
        _sourcePage.Controls.Add(_sourcePanel);
        _sourcePage.Name = Caption.SourcePageName[0];
        _sourcePage.Size = new Size(528, 521);
        _sourcePage.Text = Caption.Source[0];
        _sourcePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        _sourcePanel.Controls.Add(_sourceMemo);
        _sourcePanel.Dock = DockStyle.Fill;
        _sourcePanel.Location = new Point(0, 0);
        _sourcePanel.Name = Caption.SourcePanelName[0];
        _sourcePanel.Size = new Size(528, 521);
        _sourcePanel.TabIndex = 0;
        _sourceMemo.Dock = DockStyle.Fill;
        _sourceMemo.Location = new Point(0, 0);
        _sourceMemo.Name = Caption.SourceMemoName[0];
        _sourceMemo.Properties.ReadOnly = true;
        _sourceMemo.Properties.ScrollBars = ScrollBars.Both;
        _sourceMemo.Properties.WordWrap = false;
        _sourceMemo.Size = new Size(528, 521);
        _sourceMemo.TabIndex = 0;
        _sourceMemo.Visible = false;
        //
        // NavigatorView
        //
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(_split);
        Name = Caption.ViewName[0];
        Size = new Size(900, 600);
        ((ISupportInitialize)_split).EndInit();
        _split.ResumeLayout(false);
        ((ISupportInitialize)_treePanel).EndInit();
        _treePanel.ResumeLayout(false);
        ((ISupportInitialize)_tree).EndInit();
        ((ISupportInitialize)_loadingPanel).EndInit();
        _loadingPanel.ResumeLayout(false);
        ((ISupportInitialize)_stateGroup).EndInit();
        _stateGroup.ResumeLayout(false);
        ((ISupportInitialize)_banner).EndInit();
        _banner.ResumeLayout(false);
        ((ISupportInitialize)_filterPanel).EndInit();
        _filterPanel.ResumeLayout(false);
        ((ISupportInitialize)_systemTick.Properties).EndInit();
        ((ISupportInitialize)_icons).EndInit();
        ((ISupportInitialize)_columnsGrid).EndInit();
        ((ISupportInitialize)_columnsView).EndInit();
        ((ISupportInitialize)_keysGrid).EndInit();
        ((ISupportInitialize)_keysView).EndInit();
        ((ISupportInitialize)_indexesGrid).EndInit();
        ((ISupportInitialize)_indexesView).EndInit();
        ((ISupportInitialize)_checksGrid).EndInit();
        ((ISupportInitialize)_checksView).EndInit();
        ((ISupportInitialize)_triggersGrid).EndInit();
        ((ISupportInitialize)_triggersView).EndInit();
        ((ISupportInitialize)_parametersGrid).EndInit();
        ((ISupportInitialize)_parametersView).EndInit();
        ((ISupportInitialize)_propertiesGrid).EndInit();
        ((ISupportInitialize)_propertiesView).EndInit();
        ((ISupportInitialize)_detailHeader).EndInit();
        _detailHeader.ResumeLayout(false);
        ((ISupportInitialize)_detailTabs).EndInit();
        _detailTabs.ResumeLayout(false);
        ((ISupportInitialize)_sourcePanel).EndInit();
        _sourcePanel.ResumeLayout(false);
        ((ISupportInitialize)_sourceMemo.Properties).EndInit();
        ResumeLayout(false);
    }
}
