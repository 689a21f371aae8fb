/*
 * Shows a project's query execution history in a filterable grid with a detail area, backed by a
 * HistoryStore that is opened, refreshed, queried, annotated and summarised on pool threads.
 * StartOnce picks a project and LoadProject opens its store. CompleteLoad fills the filter and
 * connection combos, then applies a restored session or calls RunQuery; CompleteQuery binds the
 * rows, sets the list state through ShowState and focuses a row, which drives ShowItem to fill the
 * notes, data, errors and script panes. Each background result returns through AfterUiPump and is
 * dropped when its generation counter or captured store no longer matches, so only the latest
 * request takes effect. The initialising, showingNotes and layoutRestoring flags mute control
 * event handlers while the code changes controls itself, and grid layout and splitter positions
 * are saved to host settings after a debounce timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraWaitForm;
using TalnoTo.Contracts;
using TalnoTo.CustomControls;
using TalnoTo.History;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryHistoric
{
    public class HistoryView : UserControl
    {
        /// <summary>
        /// Window message passed to SendMessage by ScriptEditorImage to make the editor control
        /// paint itself into a bitmap's device context; PrfClient, given as lParam, limits that
        /// paint to the client area.
        /// </summary>
        const int WmPrint = 792;
        const int PrfClient = 4;

        /// <summary>
        /// Win32 SendMessage import; its only use is ScriptEditorImage, which must have the painted
        /// image before it returns.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Static, so it is shared by every HistoryView instance: ResetStoredLayout raises it once
        /// and each subscribed view resets its own layout. Instances subscribe in SubscribeSettings
        /// and must unsubscribe in Dispose, or the static event keeps them reachable.
        /// </summary>
        static event Action StoredLayoutReset;

        /// <summary>
        /// The designed grid layout and splitter positions, captured in the constructor before
        /// RestoreLayout applies stored values, so ResetLayout can return to the layout built by
        /// InitializeComponent; null when capture failed.
        /// </summary>
        byte[] defaultGridLayout;
        int defaultMainSplit;
        int defaultScriptSplit;
        /// <summary>
        /// Parsed by RestoreSession and held until a store finishes loading, because the connection
        /// and filter combos only have their items after CompleteLoad. ApplyPendingSession consumes
        /// it exactly once.
        /// </summary>
        PendingSession pendingSession;
        /// <summary>
        /// The raw bytes given to RestoreSession. While the session is still pending, SaveSession
        /// returns them unchanged, so a save that happens before the store has loaded does not
        /// replace the restored session with empty controls.
        /// </summary>
        byte[] pendingSessionState;

        readonly IHostServices host;
        /// <summary>
        /// Null while a project is loading, after a failed load, or before the first load.
        /// Background continuations capture the store they started with and compare it against this
        /// field to discard answers from a store that has been replaced.
        /// </summary>
        HistoryStore store;
        /// <summary>
        /// Index-aligned with projectCombo's items, which FillProjectCombo adds from this list in
        /// order.
        /// </summary>
        List<ProjectChoice> projects = new List<ProjectChoice>();
        ProjectChoice project;
        /// <summary>
        /// Index-aligned with connectionCombo's items; SelectedConnection maps the combo's
        /// SelectedIndex back into this list, so the two must always be rebuilt together in
        /// FillConnectionCombo.
        /// </summary>
        List<ConnectionChoice> connections = new List<ConnectionChoice>();
        HistoryViewState currentState;
        string stateText = string.Empty;
        bool started;
        /// <summary>
        /// Plain flag set around programmatic control changes inside try/finally; the combo, search
        /// and filter handlers return early while it is true, so filling or restoring controls does
        /// not start a query for each control touched.
        /// </summary>
        bool initialising;
        /// <summary>
        /// Both are bumped with Interlocked for each new request; completions compare the value
        /// they captured and discard themselves when it has moved on. LoadProject bumps
        /// queryGeneration too, so queries against the old store are dropped.
        /// </summary>
        long queryGeneration;
        long loadGeneration;

        /// <summary>
        /// Owns images, toolTips and layoutTimer, which are created with it in InitializeComponent;
        /// Dispose disposes it and so them.
        /// </summary>
        System.ComponentModel.IContainer components;
        LabelControl projectLabel;
        ComboBoxEdit projectCombo;
        LabelControl connectionLabel;
        ComboBoxEdit connectionCombo;
        SimpleButton summaryButton;
        PanelControl notesPanel;
        CheckEdit notesStarCheck;
        LabelControl notesTagsLabel;
        TextEdit notesTagsEdit;
        LabelControl noteLabel;
        MemoEdit noteEdit;
        SimpleButton saveNotesButton;
        SummaryPanel summaryPanel;
        SimpleButton refreshButton;
        PanelControl topPanel;
        WaitTextBox searchBox;
        ComboBoxEdit rangeCombo;
        DateEdit dateFromEdit;
        DateEdit dateToEdit;
        ComboBoxEdit statusCombo;
        ComboBoxEdit machineCombo;
        ComboBoxEdit userCombo;
        ComboBoxEdit runByCombo;
        ComboBoxEdit environmentCombo;
        CheckEdit savedSetCheck;
        CheckEdit starCheck;
        CheckedComboBoxEdit tagsEdit;
        SimpleButton clearFiltersButton;
        SimpleButton columnsButton;
        TableLayoutPanel filterTable;
        XtraScrollableControl filterScroller;
        GridColumn numberColumn;
        GridColumn startedColumn;
        GridColumn sqlColumn;
        GridColumn targetColumn;
        GridColumn statusColumn;
        GridColumn rowsColumn;
        GridColumn durationColumn;
        GridColumn starColumn;
        GridColumn machineColumn;
        GridColumn userColumn;
        GridColumn runByColumn;
        GridColumn environmentColumn;
        GridColumn setCountColumn;
        GridColumn savedRowsColumn;
        GridColumn engineColumn;
        GridColumn databaseColumn;
        GridColumn applicationColumn;
        GridColumn sessionColumn;
        GridColumn blankColumn;
        GridColumn finishedColumn;
        GridColumn errorCountColumn;
        GridColumn tagsColumn;
        GridColumn noteColumn;
        GridControl historyGrid;
        RepositoryItemImageComboBox statusImageCombo;
        RepositoryItemImageComboBox starImageCombo;
        ImageCollection images;
        ToolTipController toolTips;
        GridView historyGridView;
        LabelControl countLabel;
        ProgressPanel loadingPanel;
        LabelControl stateLabel;
        SimpleButton stateButton;
        PanelControl stateInner;
        PanelControl statePanel;
        SimpleButton openButton;
        SimpleButton rerunButton;
        SimpleButton copyButton;
        PanelControl scriptButtonsPanel;
        PanelControl scriptPanel;
        MemoEdit scriptMemo;
        LabelControl errorsLabel;
        GridColumn errorLineColumn;
        GridColumn errorMessageColumn;
        GridControl errorsGrid;
        GridView errorsView;
        SplitContainerControl scriptSplit;
        GridColumn dataLabel1Column;
        GridColumn dataValue1Column;
        GridColumn dataLabel2Column;
        GridColumn dataValue2Column;
        GridColumn dataLabel3Column;
        GridColumn dataValue3Column;
        GridColumn dataLabel4Column;
        GridColumn dataValue4Column;
        GridControl dataGrid;
        GridView dataView;
        SimpleButton savedResultsButton;
        PanelControl dataButtonsPanel;
        PanelControl dataPanel;
        SplitContainerControl mainSplit;
        /// <summary>
        /// Debounce timer: OnLayoutChanged restarts it on every layout change and its tick saves
        /// once, so a drag that fires many events writes settings only once.
        /// </summary>
        System.Windows.Forms.Timer layoutTimer;

        /// <summary>
        /// One-shot request consumed by the next CompleteQuery, which then keeps the same record at
        /// the top of the grid instead of scrolling back to row 0. Set by refreshes and
        /// annotations, which requery the same list.
        /// </summary>
        bool keepScrollPosition;
        /// <summary>
        /// Coalesce HistoryStore.Written notifications: while reloading is true a refresh is
        /// running, and further notifications only set pendingOutsideChange, which triggers one
        /// more refresh when the running one finishes.
        /// </summary>
        bool reloading;
        bool pendingOutsideChange;

        /// <summary>
        /// Item 0 of each filter combo. FilterValue treats index 0 as "no filter" and returns null,
        /// so these texts never reach a query.
        /// </summary>
        const string AnyStatus = "Status: any";
        const string AnyMachine = "Machine: any";
        const string AnyUser = "User: any";
        const string AnyRunBy = "Run by: any";
        const string AnyEnvironment = "Environment: any";

        /// <summary>
        /// The grid's data source. It is replaced, never changed in place, each time a query
        /// completes or the list is cleared, and the new list is then rebound.
        /// </summary>
        List<HistoryListItem> items = new List<HistoryListItem>();
        int matchedCount;
        int totalCount;
        bool queryBusy;
        /// <summary>
        /// Appended by CountLine to the count text; RebuildFilterDomains sets it when the store
        /// reports a damaged journal (DamagedAt &gt;= 0) and clears it otherwise.
        /// </summary>
        string damagedNote = string.Empty;

        /// <summary>
        /// Static hook shared by all instances: when set, RunQuery calls it on the pool thread
        /// instead of HistoryStore.Query. RunQuery reads it once per query, so changing it
        /// mid-flight does not affect a query already started.
        /// </summary>
        public static Func<HistoryStore, HistoryQuery, HistoryPage> QueryRunner { get; set; }

        /// <summary>
        /// Document id passed to host.Navigation.OpenDocument by OpenInEditor.
        /// </summary>
        public const string QueryExecutorId = "ezsql.queryexecutor";
        IEditor scriptEditor;
        /// <summary>
        /// Records that editor creation was already attempted for scriptEditorKey, so a creation
        /// that failed or produced no editor is not retried on every row change while the dialect
        /// stays the same.
        /// </summary>
        bool scriptEditorHosted;
        string scriptEditorKey;
        /// <summary>
        /// The record currently in the detail area. ShowItem compares by reference and skips
        /// rebuilding the panes when the same record is shown again.
        /// </summary>
        HistoryRecord shownRecord;
        List<ErrorRow> errorRows = new List<ErrorRow>();
        List<SetRow> setRows = new List<SetRow>();

        public const string GridLayoutKey = "layout.grid";
        public const string MainSplitKey = "layout.splitMain";
        public const string ScriptSplitKey = "layout.splitErrors";

        /// <summary>
        /// True while the code applies a layout itself; OnLayoutChanged ignores events raised
        /// meanwhile, so restoring does not mark the layout dirty or start the save timer.
        /// </summary>
        bool layoutRestoring;
        bool layoutDirty;
        /// <summary>
        /// MigrateGridLayout writes GridLayoutVersion under this key and does nothing on later
        /// starts once the stored value is at least 2.
        /// </summary>
        const string GridVersionKey = "layout.gridVersion";
        const int GridLayoutVersion = 2;

        /// <summary>
        /// True while ShowNotes fills the note editors, so their change handlers neither enable
        /// Save nor write the star back to the store.
        /// </summary>
        bool showingNotes;
        /// <summary>
        /// Number of Annotate writes still running; incremented before the task starts and
        /// decremented on the UI thread when it ends, read through PendingEdits.
        /// </summary>
        int pendingEdits;
        bool summaryOpen;
        /// <summary>
        /// Bumped for each summary request and by CloseSummary; a summary answer carrying an older
        /// value is not shown.
        /// </summary>
        long summaryGeneration;

        public HistoryView(IHostServices services)
        {
            // The order below matters. CaptureDefaultLayout must run before RestoreLayout so the
            // defaults are the designed layout; MigrateGridLayout adjusts the layout RestoreLayout
            // applied; ApplyDefaultRange needs the range items InitialiseToolbar adds. No store is
            // opened here: that waits for StartOnce.
            host = services;
            InitializeComponent();
            LoadImages();
            // Delay before the search box raises TextWaitEnded, which reruns the query, so typing
            // does not query on every keystroke.
            searchBox.WaitTime = 0.35f;
            searchBox.InnerEdit.Properties.NullValuePrompt = HistoryText.SearchPrompt;
            searchBox.InnerEdit.Properties.NullValuePromptShowForEmptyValue = true;
            InitialiseToolbar();
            CaptureDefaultLayout();
            RestoreLayout();
            MigrateGridLayout();
            ApplyDefaultRange();
            SubscribeSettings();
        }

        protected override void Dispose(bool disposing)
        {
            // The store-written event is static, so a view that is not detached here would stay
            // reachable and keep reacting to writes. SaveLayoutNow flushes a change still waiting
            // on the debounce timer, which will not tick after disposal.
            if (disposing)
            {
                HistoryStore.Written -= OnStoreWritten;
                UnsubscribeSettings();
                SaveLayoutNow();
                DisposeScriptEditor();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        // ---- Settings ----

        internal T Setting<T>(string key, T fallback)
        {
            // Any exception from the settings service yields the fallback. The null test only
            // catches reference-type results: for value types such as bool or int, whatever Get
            // returns is used as is.
            try
            {
                T value = host.Settings.Get<T>(key, null);
                return value == null ? fallback : value;
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        public DateRange DefaultRange
        {
            // Read from settings on every access, so a changed default range takes effect at the
            // next clear or restore without restarting the view.
            get { return QueryHistoricSettings.ToRange(Setting<string>(HistoryText.DefaultRangeKey, HistoryText.DefaultRangeFallback)); }
        }

        public bool ShowAssistantRuns
        {
            get { return Setting<bool>(HistoryText.ShowAssistantRunsKey, true); }
        }

        public int MaxSavedRows
        {
            // Has a floor of 1000: a stored 500 gives 1000, 250000 gives 250000. Read when a
            // saved-results dialog is created and passed to LoadResultSet as the row limit.
            get { return Math.Max(1000, Setting<int>(HistoryText.MaxSavedRowsKey, 100000)); }
        }

        void CaptureDefaultLayout()
        {
            // On any failure defaultGridLayout stays null and ResetLayout then does nothing; the
            // splitter defaults are only taken when the grid layout was saved.
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    historyGridView.SaveLayoutToStream(stream);
                    defaultGridLayout = stream.ToArray();
                }
                defaultMainSplit = mainSplit.SplitterPosition;
                defaultScriptSplit = scriptSplit.SplitterPosition;
            }
            catch (Exception)
            {
                defaultGridLayout = null;
            }
        }

        void ApplyDefaultRange()
        {
            // IndexOf returns -1 when the range text is not an item, which clears the selection.
            // The flag stops OnToolbarFilterChanged from querying before any store exists.
            initialising = true;
            try
            {
                rangeCombo.SelectedIndex = rangeCombo.Properties.Items.IndexOf(HistoryFilterState.RangeText(DefaultRange));
            }
            finally
            {
                initialising = false;
            }
        }

        void SubscribeSettings()
        {
            host.Settings.Changed += OnSettingChanged;
            StoredLayoutReset += OnStoredLayoutReset;
        }

        void UnsubscribeSettings()
        {
            host.Settings.Changed -= OnSettingChanged;
            StoredLayoutReset -= OnStoredLayoutReset;
        }

        void OnSettingChanged(object sender, string key)
        {
            // The settings service may raise this on another thread, so the work is marshalled
            // with BeginInvoke. Only the assistant-runs key reruns the query, because FilterState
            // turns it into ExcludeRunBy; other settings are read lazily when next needed.
            if (IsDisposed)
                return;
            Action apply = delegate
            {
                if (IsDisposed)
                    return;
                if (key == HistoryText.ShowAssistantRunsKey && store != null)
                    RunQuery();
            };
            if (InvokeRequired)
            {
                BeginInvoke(apply);
                return;
            }
            apply();
        }

        /// <summary>Forgets the stored grid layout and splitter positions, and puts every open
        /// history view back to its designed layout.</summary>
        internal static void ResetStoredLayout(IHostServices host)
        {
            // Writes empty or zero values instead of deleting keys: RestoreLayout treats an empty
            // layout string as "none" and splitter values of 40 or less as unset. Write failures
            // are swallowed, and the event is still raised so open views reset anyway. The
            // delegate is copied to a local first so an unsubscription between the test and the
            // call cannot leave it null.
            try
            {
                host.Settings.Set(GridLayoutKey, string.Empty, null);
                host.Settings.Set(MainSplitKey, 0, null);
                host.Settings.Set(ScriptSplitKey, 0, null);
            }
            catch (Exception)
            {
            }
            Action reset = StoredLayoutReset;
            if (reset != null)
                reset();
        }

        void OnStoredLayoutReset()
        {
            // May be raised from any thread by ResetStoredLayout, so the reset is marshalled to
            // this control's thread when needed.
            if (IsDisposed)
                return;
            Action reset = ResetLayout;
            if (InvokeRequired)
            {
                BeginInvoke(reset);
                return;
            }
            reset();
        }

        public void ResetLayout()
        {
            // Nothing happens when the designed layout could not be captured. layoutRestoring
            // keeps the restore from triggering a debounced save; the layout is then marked dirty
            // and saved at once, so settings hold the designed values rather than the blanks
            // ResetStoredLayout wrote.
            if (defaultGridLayout == null)
                return;
            layoutRestoring = true;
            try
            {
                using (MemoryStream stream = new MemoryStream(defaultGridLayout))
                    historyGridView.RestoreLayoutFromStream(stream);
                mainSplit.SplitterPosition = defaultMainSplit;
                scriptSplit.SplitterPosition = defaultScriptSplit;
            }
            finally
            {
                layoutRestoring = false;
            }
            layoutDirty = true;
            SaveLayoutNow();
        }

        // ---- Session ----

        public byte[] SaveSession()
        {
            // Builds one line per setting with a prefix from HistoryText; optional filters are
            // written only when set, the range always is, and each checked tag gets its own line.
            // User-typed values pass through Escape so line breaks inside them cannot split a
            // line. RestoreSession only adopts data containing the version key with the
            // SessionTrue value, so the header must carry that for a round trip.
            if (pendingSession != null && pendingSessionState != null)
                return pendingSessionState;

            List<string> lines = new List<string> { HistoryText.SessionHeader };
            // The project id is written without Escape because it is formatted with GuidFormat,
            // and RestoreSession parses it back with the same format.
            if (project != null)
                lines.Add(HistoryText.SessionProjectPrefix + project.Id.ToString(HistoryText.GuidFormat));
            ConnectionChoice connection = SelectedConnection;
            if (connection != null && !connection.IsAny && !string.IsNullOrEmpty(connection.Id))
                lines.Add(HistoryText.SessionConnectionPrefix + Escape(connection.Id));
            HistoryFilterState filter = FilterState;
            if (!string.IsNullOrEmpty(filter.Text))
                lines.Add(HistoryText.SessionTextPrefix + Escape(filter.Text));
            lines.Add(HistoryText.SessionRangePrefix + filter.Range.ToString());
            if (filter.CustomFrom.HasValue)
                lines.Add(HistoryText.SessionFromPrefix + filter.CustomFrom.Value.ToString(HistoryText.SessionDateFormat, CultureInfo.InvariantCulture));
            if (filter.CustomTo.HasValue)
                lines.Add(HistoryText.SessionToPrefix + filter.CustomTo.Value.ToString(HistoryText.SessionDateFormat, CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(filter.Status))
                lines.Add(HistoryText.SessionStatusPrefix + Escape(filter.Status));
            if (!string.IsNullOrEmpty(filter.Machine))
                lines.Add(HistoryText.SessionMachinePrefix + Escape(filter.Machine));
            if (!string.IsNullOrEmpty(filter.User))
                lines.Add(HistoryText.SessionUserPrefix + Escape(filter.User));
            if (!string.IsNullOrEmpty(filter.RunBy))
                lines.Add(HistoryText.SessionRunByPrefix + Escape(filter.RunBy));
            if (!string.IsNullOrEmpty(filter.Environment))
                lines.Add(HistoryText.SessionEnvironmentPrefix + Escape(filter.Environment));
            if (filter.SavedResultsOnly)
                lines.Add(HistoryText.SessionSavedLine);
            if (filter.StarredOnly)
                lines.Add(HistoryText.SessionStarredLine);
            foreach (string tag in filter.Tags ?? new List<string>())
                lines.Add(HistoryText.SessionTagPrefix + Escape(tag));
            // RestoreSession splits on '\n' and drops empty entries, which is why every free-text
            // value was escaped first.
            return Encoding.UTF8.GetBytes(string.Join(HistoryText.LineBreak, lines));
        }

        public void RestoreSession(byte[] state)
        {
            // Null or empty input leaves any earlier pending session untouched.
            if (state == null || state.Length == 0)
                return;
            try
            {
                PendingSession session = new PendingSession();
                // Range starts at the default so a session without a range line gets the current
                // default range rather than the first enum value.
                session.Filter.Range = DefaultRange;
                session.Filter.DefaultRange = DefaultRange;
                bool versionKnown = false;
                // Each line splits at its first '=': "x=a=b" gives key "x" and value "a=b". Lines
                // with no '=' or an empty key are skipped, as are unknown keys. An unparseable
                // GUID, range or date leaves that field at its default instead of failing the
                // whole session.
                foreach (string line in Encoding.UTF8.GetString(state).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = line.IndexOf('=');
                    if (equals <= 0)
                        continue;
                    string key = line.Substring(0, equals);
                    string value = Unescape(line.Substring(equals + 1));
                    Guid id;
                    DateRange range;
                    DateTime date;
                    if (key == HistoryText.SessionVersionKey)
                        versionKnown = value == HistoryText.SessionTrue;
                    else if (key == HistoryText.SessionProjectKey)
                    {
                        if (Guid.TryParseExact(value, HistoryText.GuidFormat, out id))
                            session.ProjectId = id;
                    }
                    else if (key == HistoryText.SessionConnectionKey)
                        session.ConnectionId = value;
                    else if (key == HistoryText.SessionTextKey)
                        session.Filter.Text = value;
                    else if (key == HistoryText.SessionRangeKey)
                    {
                        if (Enum.TryParse(value, out range))
                            session.Filter.Range = range;
                    }
                    else if (key == HistoryText.SessionFromKey)
                    {
                        if (DateTime.TryParseExact(value, HistoryText.SessionDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                            session.Filter.CustomFrom = date;
                    }
                    else if (key == HistoryText.SessionToKey)
                    {
                        if (DateTime.TryParseExact(value, HistoryText.SessionDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                            session.Filter.CustomTo = date;
                    }
                    else if (key == HistoryText.SessionStatusKey)
                        session.Filter.Status = value;
                    else if (key == HistoryText.SessionMachineKey)
                        session.Filter.Machine = value;
                    else if (key == HistoryText.SessionUserKey)
                        session.Filter.User = value;
                    else if (key == HistoryText.SessionRunByKey)
                        session.Filter.RunBy = value;
                    else if (key == HistoryText.SessionEnvironmentKey)
                        session.Filter.Environment = value;
                    else if (key == HistoryText.SessionSavedKey)
                        session.Filter.SavedResultsOnly = value == HistoryText.SessionTrue;
                    else if (key == HistoryText.SessionStarredKey)
                        session.Filter.StarredOnly = value == HistoryText.SessionTrue;
                    else if (key == HistoryText.SessionTagKey)
                        session.Filter.Tags.Add(value);
                }
                // A session without the version line set to SessionTrue is parsed but discarded,
                // leaving no pending session.
                if (versionKnown)
                {
                    pendingSession = session;
                    pendingSessionState = state;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Only the exception type name is logged, not its message.
                    host.Log.Warn(HistoryText.SessionRestoreFailed + ex.GetType().Name);
                }
                catch (Exception)
                {
                }
            }
        }

        public bool SessionPending { get { return pendingSession != null; } }

        ProjectChoice SessionProject()
        {
            // Lets StartOnce prefer the session's project. Returns null when the session has no
            // project id or that project is no longer listed, and StartOnce then falls back to
            // ProjectChoices.Initial.
            PendingSession session = pendingSession;
            if (session != null && session.ProjectId.HasValue)
                return projects.FirstOrDefault(p => p.Id == session.ProjectId.Value);
            return null;
        }

        bool ApplyPendingSession()
        {
            // pendingSession is cleared before anything is applied, so the session is used exactly
            // once and SaveSession goes back to describing live controls.
            PendingSession session = pendingSession;
            pendingSession = null;
            if (session == null)
                return false;
            // The connection is chosen under initialising so OnConnectionComboChanged does not
            // query; ApplyFilterState then runs the single query. An unknown connection id leaves
            // the combo on the index FillConnectionCombo chose. Returning true tells CompleteLoad
            // not to query a second time.
            initialising = true;
            try
            {
                ChooseConnection(session.ConnectionId);
            }
            finally
            {
                initialising = false;
            }
            FireStateChanged();
            ApplyFilterState(session.Filter);
            return true;
        }

        static string Escape(string text)
        {
            // The escape mark itself is replaced first, so marks introduced by the later
            // replacements are not escaped twice; Unescape undoes the steps in the reverse order,
            // escape mark last.
            return (text ?? string.Empty)
                .Replace(HistoryText.EscapeMark, HistoryText.EscapedEscapeMark)
                .Replace(HistoryText.LineBreak, HistoryText.EscapedLineBreak)
                .Replace(HistoryText.ReturnMark, HistoryText.EscapedReturnMark)
                .Replace(HistoryText.SeparatorMark, HistoryText.EscapedSeparatorMark);
        }

        static string Unescape(string text)
        {
            return text
                .Replace(HistoryText.EscapedSeparatorMark, HistoryText.SeparatorMark)
                .Replace(HistoryText.EscapedReturnMark, HistoryText.ReturnMark)
                .Replace(HistoryText.EscapedLineBreak, HistoryText.LineBreak)
                .Replace(HistoryText.EscapedEscapeMark, HistoryText.EscapeMark);
        }

        public event EventHandler StateChanged;

        public HistoryViewState State { get { return currentState; } }
        public string StateText { get { return stateText; } }
        public bool StatePanelVisible { get { return statePanel.Visible; } }
        public bool LoadingPanelVisible { get { return statePanel.Visible && loadingPanel.Visible; } }
        public string LoadingText { get { return loadingPanel.Description; } }

        /// <summary>The Retry/Clear button, or null when the panel shows no button.</summary>
        public string StateButtonText { get { return stateButton.Visible ? stateButton.Text : null; } }

        public string ProjectName { get { return project == null ? null : project.Name; } }

        public Guid? ProjectId { get { return project == null ? (Guid?)null : project.Id; } }

        public HistoryStore Store { get { return store; } }

        public string StatusLine
        {
            // Reads like "Project · Connection<suffix> · 1,234<entries suffix>", where the middle
            // dots come from the literal separators. The entry count is left out while no store is
            // loaded and after a failure.
            get
            {
                if (project == null)
                    return HistoryText.NoProject;
                ConnectionChoice c = SelectedConnection;
                string connectionName = c != null && !c.IsAny ? (c.Name ?? c.Id) : HistoryText.AnyConnection;
                string line = project.Name + "  \u00b7  " + connectionName + HistoryText.ConnectionSuffix;
                if (this.store != null && currentState != HistoryViewState.Failed)
                    line += "  \u00b7  " + this.store.Count.ToString("N0") + HistoryText.EntriesSuffix;
                return line;
            }
        }

        // ---- The list: one status machine, one place control is switched ----

        void ShowState(HistoryViewState next, string reason)
        {
            // The only place list-state visibility is set. The overlay panel covers the grid for
            // Loading, Empty, NoMatch and Failed; Ready hides it. Loading shows only the progress
            // panel, Empty only the label, NoMatch the label with a Clear filters button, and
            // Failed the label with Retry. StateChanged is raised on every call, even when the
            // state is unchanged.
            currentState = next;
            stateText = reason ?? string.Empty;

            bool panel = next == HistoryViewState.Loading || next == HistoryViewState.Empty
                || next == HistoryViewState.NoMatch || next == HistoryViewState.Failed;
            statePanel.Visible = panel;
            loadingPanel.Visible = next == HistoryViewState.Loading;
            stateLabel.Visible = panel && next != HistoryViewState.Loading;
            stateLabel.Text = stateText;

            stateButton.Visible = next == HistoryViewState.Failed || next == HistoryViewState.NoMatch;
            stateButton.Text = next == HistoryViewState.NoMatch ? HistoryText.ClearFilters : HistoryText.Retry;
            if (next == HistoryViewState.Loading)
                loadingPanel.Description = string.IsNullOrEmpty(reason) ? HistoryText.Reading : reason;
            PositionStatePanel();
            FireStateChanged();
        }
        void PositionStatePanel()
        {
            // Centres stateInner, 10 px above the middle and clamped at 0 when the panel is
            // smaller: a 700x260 panel with a 480x140 inner panel gives Left 110 and Top 50.
            stateInner.Left = Math.Max(0, (statePanel.ClientSize.Width - stateInner.Width) / 2);
            stateInner.Top = Math.Max(0, (statePanel.ClientSize.Height - stateInner.Height) / 2 - 10);
            stateLabel.Width = stateInner.Width;
            loadingPanel.Width = stateInner.Width;
            stateButton.Left = (stateInner.Width - stateButton.Width) / 2;
            stateButton.Top = stateLabel.Bottom + 6;
        }
        void OnStatePanelResized(object sender, EventArgs e) { PositionStatePanel(); }
        void FireStateChanged()
        {
            // The handler is copied to a local so an unsubscription between the null test and the
            // call cannot cause a null call.
            EventHandler h = StateChanged;
            if (h != null)
                h(this, EventArgs.Empty);
        }

        void AfterUiPump(Action run)
        {
            // Background continuations call this to get back to the UI thread. With a window
            // handle the work is queued through BeginInvoke, which also defers it when already on
            // the UI thread; without a handle it runs at once on the calling thread. After
            // disposal nothing runs.
            if (IsDisposed)
                return;
            if (IsHandleCreated)
            {
                BeginInvoke(run);
                return;
            }
            run();
        }

        /// <summary>stateButton only exits an ordinary state: Retry after a failure, or
        /// clearing the filters from "0 match". There is no button on Loading/Empty.</summary>
        void OnStateButtonClick(object sender, EventArgs e)
        {
            // Retry reloads the whole project store through ReloadStore, not just the last query.
            if (currentState == HistoryViewState.NoMatch)
                ClearFilters();
            else if (currentState == HistoryViewState.Failed)
                ReloadStore();
        }

        /// <summary>
        /// Builds the control tree: the top bar with project, connection, Summary and Refresh; a
        /// horizontally scrolling strip whose 14-column filter table has a minimum width of 1150;
        /// and a vertical split with the history grid, state overlay and count label above, and the
        /// data, notes and errors/script panes below. summaryPanel fills the same area, hidden. The
        /// grid is not editable, so stars are toggled in OnHistoryMouseDown. The status and star
        /// image combos map true/false to image indexes 0/1 and 2/3, which match the order in
        /// LoadImages.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            projectLabel = new LabelControl();
            projectCombo = new ComboBoxEdit();
            connectionLabel = new LabelControl();
            connectionCombo = new ComboBoxEdit();
            summaryButton = new SimpleButton();
            notesPanel = new PanelControl();
            notesStarCheck = new CheckEdit();
            notesTagsLabel = new LabelControl();
            notesTagsEdit = new TextEdit();
            noteLabel = new LabelControl();
            noteEdit = new MemoEdit();
            saveNotesButton = new SimpleButton();
            summaryPanel = new SummaryPanel();
            refreshButton = new SimpleButton();
            topPanel = new PanelControl();
            searchBox = new WaitTextBox();
            rangeCombo = new ComboBoxEdit();
            dateFromEdit = new DateEdit();
            dateToEdit = new DateEdit();
            statusCombo = new ComboBoxEdit();
            machineCombo = new ComboBoxEdit();
            userCombo = new ComboBoxEdit();
            runByCombo = new ComboBoxEdit();
            environmentCombo = new ComboBoxEdit();
            savedSetCheck = new CheckEdit();
            starCheck = new CheckEdit();
            tagsEdit = new CheckedComboBoxEdit();
            clearFiltersButton = new SimpleButton();
            columnsButton = new SimpleButton();
            filterTable = new TableLayoutPanel();
            filterScroller = new XtraScrollableControl();
            numberColumn = new GridColumn();
            startedColumn = new GridColumn();
            sqlColumn = new GridColumn();
            targetColumn = new GridColumn();
            statusColumn = new GridColumn();
            rowsColumn = new GridColumn();
            durationColumn = new GridColumn();
            starColumn = new GridColumn();
            machineColumn = new GridColumn();
            userColumn = new GridColumn();
            runByColumn = new GridColumn();
            environmentColumn = new GridColumn();
            setCountColumn = new GridColumn();
            savedRowsColumn = new GridColumn();
            engineColumn = new GridColumn();
            databaseColumn = new GridColumn();
            applicationColumn = new GridColumn();
            sessionColumn = new GridColumn();
            blankColumn = new GridColumn();
            finishedColumn = new GridColumn();
            errorCountColumn = new GridColumn();
            tagsColumn = new GridColumn();
            noteColumn = new GridColumn();
            historyGrid = new GridControl();
            statusImageCombo = new RepositoryItemImageComboBox();
            starImageCombo = new RepositoryItemImageComboBox();
            images = new ImageCollection(components);
            toolTips = new ToolTipController(components);
            historyGridView = new GridView();
            countLabel = new LabelControl();
            loadingPanel = new ProgressPanel();
            stateLabel = new LabelControl();
            stateButton = new SimpleButton();
            stateInner = new PanelControl();
            statePanel = new PanelControl();
            openButton = new SimpleButton();
            rerunButton = new SimpleButton();
            copyButton = new SimpleButton();
            scriptButtonsPanel = new PanelControl();
            scriptPanel = new PanelControl();
            scriptMemo = new MemoEdit();
            errorsLabel = new LabelControl();
            errorLineColumn = new GridColumn();
            errorMessageColumn = new GridColumn();
            errorsGrid = new GridControl();
            errorsView = new GridView();
            scriptSplit = new SplitContainerControl();
            dataLabel1Column = new GridColumn();
            dataValue1Column = new GridColumn();
            dataLabel2Column = new GridColumn();
            dataValue2Column = new GridColumn();
            dataLabel3Column = new GridColumn();
            dataValue3Column = new GridColumn();
            dataLabel4Column = new GridColumn();
            dataValue4Column = new GridColumn();
            dataGrid = new GridControl();
            dataView = new GridView();
            savedResultsButton = new SimpleButton();
            dataButtonsPanel = new PanelControl();
            dataPanel = new PanelControl();
            mainSplit = new SplitContainerControl();
            layoutTimer = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)(projectCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(connectionCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(topPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(notesPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(notesStarCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(notesTagsEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(noteEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(rangeCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dateFromEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dateToEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(statusCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(machineCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(userCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(runByCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(environmentCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(savedSetCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(starCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(tagsEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(historyGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(statusImageCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(starImageCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(images)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(historyGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(stateInner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(statePanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(scriptButtonsPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(scriptPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(scriptMemo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(errorsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(errorsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(scriptSplit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dataView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dataButtonsPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dataPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(mainSplit)).BeginInit();
            topPanel.SuspendLayout();
            notesPanel.SuspendLayout();
            filterTable.SuspendLayout();
            filterScroller.SuspendLayout();
            stateInner.SuspendLayout();
            statePanel.SuspendLayout();
            scriptButtonsPanel.SuspendLayout();
            scriptPanel.SuspendLayout();
            scriptSplit.SuspendLayout();
            dataButtonsPanel.SuspendLayout();
            dataPanel.SuspendLayout();
            mainSplit.SuspendLayout();
            SuspendLayout();
            //
            // projectLabel
            //
            projectLabel.Location = new Point(8, 13);
            projectLabel.Name = HistoryText.ProjectLabelName;
            projectLabel.Size = new Size(44, 16);
            projectLabel.TabIndex = 0;
            projectLabel.Text = HistoryText.ProjectLabelText;
            //
            // projectCombo
            //
            projectCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            projectCombo.Location = new Point(58, 9);
            projectCombo.Name = HistoryText.ProjectComboName;
            projectCombo.Properties.TextEditStyle = TextEditStyles.Standard;
            projectCombo.Size = new Size(230, 20);
            projectCombo.TabIndex = 1;
            projectCombo.SelectedIndexChanged += OnProjectComboChanged;
            projectCombo.KeyDown += OnProjectComboKeyDown;
            projectCombo.Leave += OnProjectComboLeave;
            projectCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // connectionLabel
            //
            connectionLabel.Location = new Point(304, 13);
            connectionLabel.Name = HistoryText.ConnectionLabelName;
            connectionLabel.Size = new Size(64, 16);
            connectionLabel.TabIndex = 0;
            connectionLabel.Text = HistoryText.ConnectionLabelText;
            //
            // connectionCombo
            //
            connectionCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            connectionCombo.Location = new Point(374, 9);
            connectionCombo.Name = HistoryText.ConnectionComboName;
            connectionCombo.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            connectionCombo.Size = new Size(220, 20);
            connectionCombo.TabIndex = 3;
            connectionCombo.SelectedIndexChanged += OnConnectionComboChanged;
            connectionCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // summaryButton
            //
            summaryButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            summaryButton.Location = new Point(776, 8);
            summaryButton.Name = HistoryText.SummaryButtonName;
            summaryButton.Size = new Size(100, 24);
            summaryButton.TabIndex = 5;
            summaryButton.Text = HistoryText.SummaryButtonText;
            summaryButton.ToolTip = HistoryText.SummaryButtonTip;
            summaryButton.Click += OnSummaryClick;
            //
            // refreshButton
            //
            refreshButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            refreshButton.Location = new Point(886, 8);
            refreshButton.Name = HistoryText.RefreshButtonName;
            refreshButton.Size = new Size(100, 24);
            refreshButton.TabIndex = 4;
            refreshButton.Text = HistoryText.RefreshButtonText;
            refreshButton.ToolTip = HistoryText.RefreshButtonTip;
            refreshButton.Click += OnRefreshClick;
            //
            // topPanel
            //
            topPanel.BorderStyle = BorderStyles.NoBorder;
            topPanel.Dock = DockStyle.Top;
            topPanel.Location = new Point(0, 0);
            topPanel.Name = HistoryText.TopPanelName;
            topPanel.Size = new Size(1000, 40);
            topPanel.TabIndex = 1;
            topPanel.Controls.Add(projectLabel);
            topPanel.Controls.Add(projectCombo);
            topPanel.Controls.Add(connectionLabel);
            topPanel.Controls.Add(connectionCombo);
            topPanel.Controls.Add(summaryButton);
            topPanel.Controls.Add(refreshButton);
            //
            // searchBox
            //
            searchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            searchBox.Location = new Point(3, 3);
            searchBox.MinimumSize = new Size(100, 24);
            searchBox.Name = HistoryText.SearchBoxName;
            searchBox.Size = new Size(226, 24);
            searchBox.TabIndex = 0;
            searchBox.TextWaitEnded += OnSearchWaitEnded;
            searchBox.TextSecured += OnSearchTextSecured;
            //
            // rangeCombo
            //
            rangeCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            rangeCombo.Location = new Point(238, 7);
            rangeCombo.Name = HistoryText.RangeComboName;
            rangeCombo.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            rangeCombo.Size = new Size(120, 20);
            rangeCombo.TabIndex = 1;
            rangeCombo.SelectedIndexChanged += OnToolbarFilterChanged;
            rangeCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // dateFromEdit
            //
            dateFromEdit.Location = new Point(424, 40);
            dateFromEdit.Name = HistoryText.DateFromName;
            dateFromEdit.Properties.NullValuePrompt = HistoryText.DateFromPrompt;
            dateFromEdit.Size = new Size(100, 20);
            dateFromEdit.TabIndex = 2;
            dateFromEdit.Visible = false;
            dateFromEdit.EditValueChanged += OnToolbarFilterChanged;
            dateFromEdit.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // dateToEdit
            //
            dateToEdit.Location = new Point(540, 40);
            dateToEdit.Name = HistoryText.DateToName;
            dateToEdit.Properties.NullValuePrompt = HistoryText.DateToPrompt;
            dateToEdit.Size = new Size(100, 20);
            dateToEdit.TabIndex = 3;
            dateToEdit.Visible = false;
            dateToEdit.EditValueChanged += OnToolbarFilterChanged;
            dateToEdit.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // statusCombo
            //
            statusCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            statusCombo.Location = new Point(384, 7);
            statusCombo.Name = HistoryText.StatusComboName;
            statusCombo.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            statusCombo.Size = new Size(92, 20);
            statusCombo.TabIndex = 4;
            statusCombo.SelectedIndexChanged += OnToolbarFilterChanged;
            statusCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // machineCombo
            //
            machineCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            machineCombo.Location = new Point(500, 7);
            machineCombo.Name = HistoryText.MachineComboName;
            machineCombo.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            machineCombo.Size = new Size(92, 20);
            machineCombo.TabIndex = 5;
            machineCombo.SelectedIndexChanged += OnToolbarFilterChanged;
            machineCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // userCombo
            //
            userCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            userCombo.Location = new Point(616, 7);
            userCombo.Name = HistoryText.UserComboName;
            userCombo.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            userCombo.Size = new Size(86, 20);
            userCombo.TabIndex = 6;
            userCombo.SelectedIndexChanged += OnToolbarFilterChanged;
            userCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // runByCombo
            //
            runByCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            runByCombo.Location = new Point(732, 7);
            runByCombo.Name = HistoryText.RunByComboName;
            runByCombo.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            runByCombo.Size = new Size(88, 20);
            runByCombo.TabIndex = 7;
            //
            // environmentCombo
            //
            environmentCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            environmentCombo.Location = new Point(848, 7);
            environmentCombo.Name = HistoryText.EnvironmentComboName;
            environmentCombo.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            environmentCombo.Size = new Size(108, 20);
            environmentCombo.TabIndex = 8;
            environmentCombo.SelectedIndexChanged += OnToolbarFilterChanged;
            environmentCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            runByCombo.SelectedIndexChanged += OnToolbarFilterChanged;
            runByCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // savedSetCheck
            //
            savedSetCheck.Location = new Point(6, 40);
            savedSetCheck.Name = HistoryText.SavedSetCheckName;
            savedSetCheck.Properties.Caption = HistoryText.SavedSetCheckText;
            savedSetCheck.Size = new Size(100, 20);
            savedSetCheck.TabIndex = 8;
            savedSetCheck.CheckedChanged += OnToolbarFilterChanged;
            //
            // starCheck
            //
            starCheck.Location = new Point(112, 40);
            starCheck.Name = HistoryText.StarCheckName;
            starCheck.Properties.Caption = HistoryText.StarCheckText;
            starCheck.Size = new Size(75, 20);
            starCheck.TabIndex = 9;
            starCheck.CheckedChanged += OnToolbarFilterChanged;
            //
            // tagsEdit
            //
            tagsEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            tagsEdit.Location = new Point(198, 40);
            tagsEdit.Name = HistoryText.TagsEditName;
            tagsEdit.Properties.NullValuePrompt = HistoryText.TagsText;
            tagsEdit.Properties.NullValuePromptShowForEmptyValue = true;
            tagsEdit.Size = new Size(120, 20);
            tagsEdit.TabIndex = 10;
            tagsEdit.EditValueChanged += OnToolbarFilterChanged;
            tagsEdit.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            //
            // clearFiltersButton
            //
            clearFiltersButton.Location = new Point(354, 38);
            clearFiltersButton.Name = HistoryText.ClearFiltersButtonName;
            clearFiltersButton.Size = new Size(55, 24);
            clearFiltersButton.TabIndex = 11;
            clearFiltersButton.Text = HistoryText.ClearFiltersButtonText;
            clearFiltersButton.ToolTip = HistoryText.ClearFiltersButtonTip;
            clearFiltersButton.Click += OnClearFiltersClick;
            //
            // columnsButton
            //
            columnsButton.Location = new Point(886, 38);
            columnsButton.Name = HistoryText.ColumnsButtonName;
            columnsButton.Size = new Size(90, 24);
            columnsButton.TabIndex = 12;
            columnsButton.Text = HistoryText.ColumnsButtonText;
            columnsButton.ToolTip = HistoryText.ColumnsButtonTip;
            columnsButton.Click += OnColumnsClick;
            //
            // filterTable
            //
            filterTable.Dock = DockStyle.Fill;
            filterTable.Location = new Point(0, 0);
            filterTable.MinimumSize = new Size(1150, 0);
            filterTable.Name = HistoryText.FilterTableName;
            filterTable.Padding = new Padding(3, 0, 3, 0);
            filterTable.Size = new Size(1150, 32);
            filterTable.TabIndex = 0;
            filterTable.ColumnCount = 14;
            filterTable.RowCount = 1;
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            filterTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            filterTable.Controls.Add(searchBox, 0, 0);
            filterTable.Controls.Add(rangeCombo, 1, 0);
            filterTable.Controls.Add(dateFromEdit, 2, 0);
            filterTable.Controls.Add(dateToEdit, 3, 0);
            filterTable.Controls.Add(statusCombo, 4, 0);
            filterTable.Controls.Add(machineCombo, 5, 0);
            filterTable.Controls.Add(userCombo, 6, 0);
            filterTable.Controls.Add(runByCombo, 7, 0);
            filterTable.Controls.Add(environmentCombo, 8, 0);
            filterTable.Controls.Add(savedSetCheck, 9, 0);
            filterTable.Controls.Add(starCheck, 10, 0);
            filterTable.Controls.Add(tagsEdit, 11, 0);
            filterTable.Controls.Add(clearFiltersButton, 12, 0);
            filterTable.Controls.Add(columnsButton, 13, 0);
            //
            // filterScroller
            //
            filterScroller.AutoScroll = true;
            filterScroller.Dock = DockStyle.Top;
            filterScroller.Location = new Point(0, 0);
            filterScroller.Name = HistoryText.FilterScrollerName;
            filterScroller.Size = new Size(1000, 36);
            filterScroller.TabIndex = 0;
            filterScroller.Controls.Add(filterTable);
            //
            // history columns
            //
            numberColumn.Caption = HistoryText.NumberCaption;
            numberColumn.FieldName = HistoryText.NumberField;
            numberColumn.Name = HistoryText.NumberColumnName;
            numberColumn.Visible = true;
            numberColumn.VisibleIndex = 0;
            numberColumn.Width = 60;
            numberColumn.DisplayFormat.FormatType = FormatType.Numeric;
            numberColumn.DisplayFormat.FormatString = "N0";
            startedColumn.Caption = HistoryText.StartedCaption;
            startedColumn.FieldName = HistoryText.WhenText;
            startedColumn.Name = HistoryText.StartedColumnName;
            startedColumn.SortOrder = ColumnSortOrder.Descending;
            startedColumn.Visible = true;
            startedColumn.VisibleIndex = 2;
            startedColumn.Width = 140;
            startedColumn.DisplayFormat.FormatType = FormatType.DateTime;
            startedColumn.DisplayFormat.FormatString = HistoryText.StartedFormat;
            sqlColumn.Caption = HistoryText.SqlCaption;
            sqlColumn.FieldName = HistoryText.SqlField;
            sqlColumn.Name = HistoryText.SqlColumnName;
            sqlColumn.Visible = true;
            sqlColumn.VisibleIndex = 3;
            sqlColumn.Width = 320;
            targetColumn.Caption = HistoryText.TargetField;
            targetColumn.FieldName = HistoryText.TargetField;
            targetColumn.Name = HistoryText.TargetColumnName;
            targetColumn.Visible = true;
            targetColumn.VisibleIndex = 4;
            targetColumn.Width = 120;
            statusColumn.Caption = HistoryText.WhenText;
            statusColumn.ColumnEdit = statusImageCombo;
            statusColumn.ToolTip = HistoryText.StatusColumnTip;
            statusColumn.FieldName = HistoryText.StatusField;
            statusColumn.Name = HistoryText.StatusColumnName;
            statusColumn.Visible = true;
            statusColumn.VisibleIndex = 1;
            statusColumn.Width = 72;
            rowsColumn.Caption = HistoryText.RowsCaption;
            rowsColumn.FieldName = HistoryText.RowsField;
            rowsColumn.Name = HistoryText.RowsColumnName;
            rowsColumn.Visible = true;
            rowsColumn.VisibleIndex = 5;
            rowsColumn.Width = 80;
            rowsColumn.DisplayFormat.FormatType = FormatType.Numeric;
            rowsColumn.DisplayFormat.FormatString = "N0";
            durationColumn.Caption = HistoryText.DurationCaption;
            durationColumn.FieldName = HistoryText.DurationField;
            durationColumn.Name = HistoryText.DurationColumnName;
            durationColumn.Visible = true;
            durationColumn.VisibleIndex = 6;
            durationColumn.Width = 90;
            starColumn.Caption = HistoryText.StarCaption;
            starColumn.ColumnEdit = starImageCombo;
            starColumn.ToolTip = HistoryText.StarColumnTip;
            starColumn.FieldName = HistoryText.StarField;
            starColumn.Name = HistoryText.StarColumnName;
            starColumn.Visible = true;
            starColumn.VisibleIndex = 7;
            starColumn.Width = 36;
            machineColumn.Caption = HistoryText.MachineField;
            machineColumn.FieldName = HistoryText.MachineField;
            machineColumn.Name = HistoryText.MachineColumnName;
            machineColumn.Visible = false;
            machineColumn.Width = 110;
            userColumn.Caption = HistoryText.UserField;
            userColumn.FieldName = HistoryText.UserField;
            userColumn.Name = HistoryText.UserColumnName;
            userColumn.Visible = false;
            userColumn.Width = 90;
            runByColumn.Caption = HistoryText.RunByField;
            runByColumn.FieldName = HistoryText.RunByField;
            runByColumn.Name = HistoryText.RunByColumnName;
            runByColumn.Visible = false;
            runByColumn.Width = 90;
            environmentColumn.Caption = HistoryText.EnvironmentField;
            environmentColumn.FieldName = HistoryText.EnvironmentField;
            environmentColumn.Name = HistoryText.EnvironmentColumnName;
            environmentColumn.Visible = false;
            environmentColumn.Width = 90;
            setCountColumn.Caption = HistoryText.SetCountCaption;
            setCountColumn.FieldName = HistoryText.SetCountField;
            setCountColumn.Name = HistoryText.SetCountColumnName;
            setCountColumn.Visible = false;
            setCountColumn.Width = 90;
            setCountColumn.DisplayFormat.FormatType = FormatType.Numeric;
            setCountColumn.DisplayFormat.FormatString = "N0";
            savedRowsColumn.Caption = HistoryText.SavedRowsCaption;
            savedRowsColumn.FieldName = HistoryText.SavedRowsField;
            savedRowsColumn.Name = HistoryText.SavedRowsColumnName;
            savedRowsColumn.Visible = false;
            savedRowsColumn.Width = 100;
            savedRowsColumn.DisplayFormat.FormatType = FormatType.Numeric;
            savedRowsColumn.DisplayFormat.FormatString = "N0";
            engineColumn.Caption = HistoryText.EngineCaption;
            engineColumn.FieldName = HistoryText.EngineField;
            engineColumn.Name = HistoryText.EngineColumnName;
            engineColumn.Visible = false;
            engineColumn.Width = 70;
            databaseColumn.Caption = HistoryText.DatabaseField;
            databaseColumn.FieldName = HistoryText.DatabaseField;
            databaseColumn.Name = HistoryText.DatabaseColumnName;
            databaseColumn.Visible = false;
            databaseColumn.Width = 80;
            applicationColumn.Caption = HistoryText.ApplicationField;
            applicationColumn.FieldName = HistoryText.ApplicationField;
            applicationColumn.Name = HistoryText.ApplicationColumnName;
            applicationColumn.Visible = false;
            applicationColumn.Width = 90;
            sessionColumn.Caption = HistoryText.SessionField;
            sessionColumn.FieldName = HistoryText.SessionField;
            sessionColumn.Name = HistoryText.SessionColumnName;
            sessionColumn.Visible = false;
            sessionColumn.Width = 90;
            blankColumn.Caption = HistoryText.BlankCaption;
            blankColumn.FieldName = HistoryText.BlankField;
            blankColumn.Name = HistoryText.BlankColumnName;
            blankColumn.Visible = false;
            blankColumn.Width = 70;
            finishedColumn.Caption = HistoryText.FinishedCaption;
            finishedColumn.FieldName = HistoryText.FinishedField;
            finishedColumn.Name = HistoryText.FinishedColumnName;
            finishedColumn.Visible = false;
            finishedColumn.Width = 130;
            errorCountColumn.Caption = HistoryText.ErrorCountCaption;
            errorCountColumn.FieldName = HistoryText.ErrorCountField;
            errorCountColumn.Name = HistoryText.ErrorCountColumnName;
            errorCountColumn.Visible = false;
            errorCountColumn.Width = 80;
            tagsColumn.Caption = HistoryText.TagsText;
            tagsColumn.FieldName = HistoryText.TagsText;
            tagsColumn.Name = HistoryText.TagsColumnName;
            tagsColumn.Visible = false;
            tagsColumn.Width = 110;
            noteColumn.Caption = HistoryText.NoteField;
            noteColumn.FieldName = HistoryText.NoteField;
            noteColumn.Name = HistoryText.NoteColumnName;
            noteColumn.Visible = false;
            noteColumn.Width = 200;
            //
            // images, toolTips
            //
            images.ImageSize = new Size(16, 16);
            toolTips.AutoPopDelay = 6000;
            toolTips.GetActiveObjectInfo += OnToolTipInfo;
            //
            // statusImageCombo
            //
            statusImageCombo.AutoHeight = false;
            statusImageCombo.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            statusImageCombo.GlyphAlignment = HorzAlignment.Center;
            statusImageCombo.Items.AddRange(new ImageComboBoxItem[] { new ImageComboBoxItem(HistoryText.ImageItemText, true, 0), new ImageComboBoxItem(HistoryText.ImageItemText, false, 1) });
            statusImageCombo.Name = HistoryText.StatusImageComboName;
            statusImageCombo.SmallImages = images;
            //
            // starImageCombo
            //
            starImageCombo.AutoHeight = false;
            starImageCombo.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            starImageCombo.GlyphAlignment = HorzAlignment.Center;
            starImageCombo.Items.AddRange(new ImageComboBoxItem[] { new ImageComboBoxItem(HistoryText.ImageItemText, true, 2), new ImageComboBoxItem(HistoryText.ImageItemText, false, 3) });
            starImageCombo.Name = HistoryText.StarImageComboName;
            starImageCombo.SmallImages = images;
            //
            // historyGrid
            //
            historyGrid.Dock = DockStyle.Fill;
            historyGrid.Location = new Point(0, 0);
            historyGrid.MainView = historyGridView;
            historyGrid.Name = HistoryText.HistoryGridName;
            historyGrid.Size = new Size(700, 260);
            historyGrid.TabIndex = 0;
            historyGrid.ToolTipController = toolTips;
            historyGrid.RepositoryItems.AddRange(new RepositoryItem[] { statusImageCombo, starImageCombo });
            historyGrid.ViewCollection.AddRange(new BaseView[] { historyGridView });
            //
            // historyGridView
            //
            historyGridView.GridControl = historyGrid;
            historyGridView.Name = HistoryText.HistoryViewName;
            historyGridView.OptionsBehavior.Editable = false;
            historyGridView.OptionsView.ColumnAutoWidth = false;
            historyGridView.OptionsView.ShowGroupPanel = false;
            historyGridView.OptionsView.ShowIndicator = false;
            historyGridView.OptionsCustomization.AllowGroup = false;
            historyGridView.OptionsView.ShowAutoFilterRow = true;
            historyGridView.OptionsSelection.MultiSelect = false;
            historyGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            historyGridView.OptionsDetail.EnableMasterViewMode = false;
            historyGridView.MouseDown += OnHistoryMouseDown;
            historyGridView.Columns.AddRange(new GridColumn[] {
                numberColumn, startedColumn, sqlColumn, targetColumn, statusColumn, rowsColumn, durationColumn, starColumn,
                machineColumn, userColumn, runByColumn, environmentColumn, setCountColumn, savedRowsColumn, engineColumn,
                databaseColumn, applicationColumn, sessionColumn, blankColumn, finishedColumn, errorCountColumn, tagsColumn, noteColumn });
            historyGridView.FocusedRowChanged += OnHistoryFocusedRowChanged;
            historyGridView.ColumnPositionChanged += OnLayoutChanged;
            historyGridView.ColumnWidthChanged += OnColumnWidthChanged;
            historyGridView.EndSorting += OnLayoutChanged;
            historyGridView.DoubleClick += OnHistoryDoubleClick;
            //
            // countLabel
            //
            countLabel.Dock = DockStyle.Bottom;
            countLabel.Name = HistoryText.CountLabelName;
            countLabel.TabIndex = 1;
            countLabel.Text = HistoryText.CountLabelText;
            countLabel.AutoSizeMode = LabelAutoSizeMode.None;
            countLabel.Size = new Size(700, 20);
            countLabel.Appearance.Options.UseTextOptions = true;
            countLabel.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            countLabel.Padding = new Padding(6, 0, 0, 0);
            //
            // loadingPanel
            //
            loadingPanel.AnimationToTextDistance = 12;
            loadingPanel.Caption = HistoryText.LoadingCaption;
            loadingPanel.Description = HistoryText.Reading;
            loadingPanel.Location = new Point(0, 0);
            loadingPanel.Name = HistoryText.LoadingPanelName;
            loadingPanel.Size = new Size(480, 70);
            loadingPanel.TabIndex = 0;
            loadingPanel.Text = HistoryText.LoadingPanelName;
            //
            // stateLabel
            //
            stateLabel.Appearance.Options.UseTextOptions = true;
            stateLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            stateLabel.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            stateLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
            stateLabel.AutoSizeMode = LabelAutoSizeMode.None;
            stateLabel.Location = new Point(0, 0);
            stateLabel.Name = HistoryText.StateLabelName;
            stateLabel.Size = new Size(480, 90);
            stateLabel.TabIndex = 1;
            stateLabel.Text = HistoryText.StateLabelText;
            //
            // stateButton
            //
            stateButton.Location = new Point(130, 100);
            stateButton.Name = HistoryText.StateButtonName;
            stateButton.Size = new Size(100, 26);
            stateButton.TabIndex = 2;
            stateButton.Text = HistoryText.Retry;
            stateButton.Click += OnStateButtonClick;
            //
            // stateInner
            //
            stateInner.BorderStyle = BorderStyles.NoBorder;
            stateInner.Location = new Point(30, 60);
            stateInner.Name = HistoryText.StateInnerName;
            stateInner.Size = new Size(480, 140);
            stateInner.TabIndex = 0;
            stateInner.Controls.Add(loadingPanel);
            stateInner.Controls.Add(stateLabel);
            stateInner.Controls.Add(stateButton);
            //
            // statePanel
            //
            statePanel.BorderStyle = BorderStyles.NoBorder;
            statePanel.Dock = DockStyle.Fill;
            statePanel.Location = new Point(0, 0);
            statePanel.Name = HistoryText.StatePanelName;
            statePanel.Size = new Size(700, 260);
            statePanel.TabIndex = 2;
            statePanel.Visible = false;
            statePanel.Controls.Add(stateInner);
            statePanel.SizeChanged += OnStatePanelResized;
            //
            // openButton
            //
            openButton.Location = new Point(4, 5);
            openButton.Name = HistoryText.OpenButtonName;
            openButton.Size = new Size(150, 26);
            openButton.TabIndex = 0;
            openButton.Text = HistoryText.OpenButtonText;
            openButton.ToolTip = HistoryText.OpenButtonTip;
            openButton.Enabled = false;
            openButton.Click += OnOpenClick;
            //
            // rerunButton
            //
            rerunButton.Location = new Point(160, 5);
            rerunButton.Name = HistoryText.RerunButtonName;
            rerunButton.Size = new Size(170, 26);
            rerunButton.TabIndex = 1;
            rerunButton.Text = HistoryText.RerunButtonText;
            rerunButton.ToolTip = HistoryText.RerunButtonTip;
            rerunButton.Enabled = false;
            rerunButton.Click += OnRerunClick;
            //
            // copyButton
            //
            copyButton.Location = new Point(336, 5);
            copyButton.Name = HistoryText.CopyButtonName;
            copyButton.Size = new Size(90, 26);
            copyButton.TabIndex = 2;
            copyButton.Text = HistoryText.CopyButtonText;
            copyButton.ToolTip = HistoryText.CopyButtonTip;
            copyButton.Enabled = false;
            copyButton.Click += OnCopyClick;
            //
            // scriptButtonsPanel
            //
            scriptButtonsPanel.BorderStyle = BorderStyles.NoBorder;
            scriptButtonsPanel.Dock = DockStyle.Bottom;
            scriptButtonsPanel.Location = new Point(0, 200);
            scriptButtonsPanel.Name = HistoryText.ScriptButtonsPanelName;
            scriptButtonsPanel.Size = new Size(430, 36);
            scriptButtonsPanel.TabIndex = 2;
            scriptButtonsPanel.Controls.Add(openButton);
            scriptButtonsPanel.Controls.Add(rerunButton);
            scriptButtonsPanel.Controls.Add(copyButton);
            //
            // scriptPanel
            //
            scriptPanel.BorderStyle = BorderStyles.NoBorder;
            scriptPanel.Dock = DockStyle.Fill;
            scriptPanel.Location = new Point(0, 0);
            scriptPanel.Name = HistoryText.ScriptPanelName;
            scriptPanel.Size = new Size(430, 200);
            scriptPanel.TabIndex = 0;
            scriptPanel.Controls.Add(scriptMemo);
            //
            // scriptMemo
            //
            scriptMemo.Dock = DockStyle.Fill;
            scriptMemo.Location = new Point(0, 0);
            scriptMemo.Name = HistoryText.ScriptMemoName;
            scriptMemo.Properties.ReadOnly = true;
            scriptMemo.Properties.ScrollBars = ScrollBars.Both;
            scriptMemo.Properties.WordWrap = false;
            scriptMemo.Size = new Size(430, 200);
            scriptMemo.TabIndex = 0;
            scriptMemo.Visible = false;
            //
            // errorsLabel
            //
            errorsLabel.Appearance.Font = new Font(HistoryText.GridFontName, 9f, FontStyle.Bold);
            errorsLabel.Appearance.Options.UseFont = true;
            errorsLabel.Appearance.Options.UseTextOptions = true;
            errorsLabel.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            errorsLabel.AutoSizeMode = LabelAutoSizeMode.None;
            errorsLabel.Dock = DockStyle.Top;
            errorsLabel.Location = new Point(0, 0);
            errorsLabel.Name = HistoryText.ErrorsLabelName;
            errorsLabel.Padding = new Padding(6, 0, 0, 0);
            errorsLabel.Size = new Size(300, 24);
            errorsLabel.TabIndex = 1;
            errorsLabel.Text = HistoryText.ErrorsHeader;
            //
            // error columns
            //
            errorLineColumn.Caption = HistoryText.ErrorLineField;
            errorLineColumn.FieldName = HistoryText.ErrorLineField;
            errorLineColumn.Name = HistoryText.ErrorLineColumnName;
            errorLineColumn.Visible = true;
            errorLineColumn.VisibleIndex = 0;
            errorLineColumn.Width = 50;
            errorMessageColumn.Caption = HistoryText.ErrorMessageField;
            errorMessageColumn.FieldName = HistoryText.ErrorMessageField;
            errorMessageColumn.Name = HistoryText.ErrorMessageColumnName;
            errorMessageColumn.Visible = true;
            errorMessageColumn.VisibleIndex = 1;
            errorMessageColumn.Width = 600;
            //
            // errorsGrid
            //
            errorsGrid.Dock = DockStyle.Fill;
            errorsGrid.Location = new Point(0, 0);
            errorsGrid.MainView = errorsView;
            errorsGrid.Name = HistoryText.ErrorsGridName;
            errorsGrid.Size = new Size(300, 236);
            errorsGrid.TabIndex = 0;
            errorsGrid.ViewCollection.AddRange(new BaseView[] { errorsView });
            //
            // errorsView
            //
            errorsView.GridControl = errorsGrid;
            errorsView.Name = HistoryText.ErrorsViewName;
            errorsView.OptionsBehavior.Editable = false;
            errorsView.OptionsView.ColumnAutoWidth = false;
            errorsView.OptionsView.ShowGroupPanel = false;
            errorsView.OptionsView.ShowIndicator = false;
            errorsView.OptionsCustomization.AllowGroup = false;
            errorsView.Columns.AddRange(new GridColumn[] { errorLineColumn, errorMessageColumn });
            errorsView.FocusedRowChanged += OnErrorFocusedRowChanged;
            errorsView.DoubleClick += OnErrorDoubleClick;
            //
            // scriptSplit
            //
            scriptSplit.Dock = DockStyle.Fill;
            scriptSplit.FixedPanel = SplitFixedPanel.Panel1;
            scriptSplit.Horizontal = true;
            scriptSplit.Location = new Point(0, 0);
            scriptSplit.Name = HistoryText.ScriptSplitName;
            scriptSplit.Size = new Size(1000, 236);
            scriptSplit.SplitterPosition = 300;
            scriptSplit.TabIndex = 0;
            scriptSplit.Panel1.Controls.Add(errorsGrid);
            scriptSplit.Panel1.Controls.Add(errorsLabel);
            scriptSplit.Panel1.Text = HistoryText.PanelOneText;
            scriptSplit.Panel2.Controls.Add(scriptPanel);
            scriptSplit.Panel2.Controls.Add(scriptButtonsPanel);
            scriptSplit.Panel2.Text = HistoryText.PanelTwoText;
            scriptSplit.SplitterPositionChanged += OnLayoutChanged;
            //
            // data columns
            //
            dataLabel1Column.Caption = HistoryText.DataLabelCaption;
            dataLabel1Column.FieldName = HistoryText.DataLabel1Field;
            dataLabel1Column.Name = HistoryText.DataLabel1ColumnName;
            dataLabel1Column.Visible = true;
            dataLabel1Column.VisibleIndex = 0;
            dataLabel1Column.Width = 110;
            dataLabel1Column.AppearanceCell.Font = new Font(HistoryText.GridFontName, 8.25f, FontStyle.Bold);
            dataLabel1Column.AppearanceCell.Options.UseFont = true;
            dataValue1Column.Caption = HistoryText.DataValueCaption;
            dataValue1Column.FieldName = HistoryText.DataValue1Field;
            dataValue1Column.Name = HistoryText.DataValue1ColumnName;
            dataValue1Column.Visible = true;
            dataValue1Column.VisibleIndex = 1;
            dataValue1Column.Width = 200;
            dataLabel2Column.Caption = HistoryText.DataLabelCaption;
            dataLabel2Column.FieldName = HistoryText.DataLabel2Field;
            dataLabel2Column.Name = HistoryText.DataLabel2ColumnName;
            dataLabel2Column.Visible = true;
            dataLabel2Column.VisibleIndex = 2;
            dataLabel2Column.Width = 110;
            dataLabel2Column.AppearanceCell.Font = new Font(HistoryText.GridFontName, 8.25f, FontStyle.Bold);
            dataLabel2Column.AppearanceCell.Options.UseFont = true;
            dataValue2Column.Caption = HistoryText.DataValueCaption;
            dataValue2Column.FieldName = HistoryText.DataValue2Field;
            dataValue2Column.Name = HistoryText.DataValue2ColumnName;
            dataValue2Column.Visible = true;
            dataValue2Column.VisibleIndex = 3;
            dataValue2Column.Width = 200;
            dataLabel3Column.Caption = HistoryText.DataLabelCaption;
            dataLabel3Column.FieldName = HistoryText.DataLabel3Field;
            dataLabel3Column.Name = HistoryText.DataLabel3ColumnName;
            dataLabel3Column.Visible = true;
            dataLabel3Column.VisibleIndex = 4;
            dataLabel3Column.Width = 110;
            dataLabel3Column.AppearanceCell.Font = new Font(HistoryText.GridFontName, 8.25f, FontStyle.Bold);
            dataLabel3Column.AppearanceCell.Options.UseFont = true;
            dataValue3Column.Caption = HistoryText.DataValueCaption;
            dataValue3Column.FieldName = HistoryText.DataValue3Field;
            dataValue3Column.Name = HistoryText.DataValue3ColumnName;
            dataValue3Column.Visible = true;
            dataValue3Column.VisibleIndex = 5;
            dataValue3Column.Width = 200;
            dataLabel4Column.Caption = HistoryText.DataLabelCaption;
            dataLabel4Column.FieldName = HistoryText.DataLabel4Field;
            dataLabel4Column.Name = HistoryText.DataLabel4ColumnName;
            dataLabel4Column.Visible = true;
            dataLabel4Column.VisibleIndex = 6;
            dataLabel4Column.Width = 110;
            dataLabel4Column.AppearanceCell.Font = new Font(HistoryText.GridFontName, 8.25f, FontStyle.Bold);
            dataLabel4Column.AppearanceCell.Options.UseFont = true;
            dataValue4Column.Caption = HistoryText.DataValueCaption;
            dataValue4Column.FieldName = HistoryText.DataValue4Field;
            dataValue4Column.Name = HistoryText.DataValue4ColumnName;
            dataValue4Column.Visible = true;
            dataValue4Column.VisibleIndex = 7;
            dataValue4Column.Width = 200;
            //
            // dataGrid
            //
            dataGrid.Dock = DockStyle.Fill;
            dataGrid.Location = new Point(0, 0);
            dataGrid.MainView = dataView;
            dataGrid.Name = HistoryText.DataGridName;
            dataGrid.Size = new Size(560, 112);
            dataGrid.TabIndex = 0;
            dataGrid.ViewCollection.AddRange(new BaseView[] { dataView });
            //
            // dataView
            //
            dataView.GridControl = dataGrid;
            dataView.Name = HistoryText.DataViewName;
            dataView.OptionsBehavior.Editable = false;
            dataView.OptionsView.ColumnAutoWidth = true;
            dataView.OptionsView.ShowColumnHeaders = false;
            dataView.OptionsView.ShowGroupPanel = false;
            dataView.OptionsView.ShowIndicator = false;
            dataView.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
            dataView.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            dataView.OptionsSelection.EnableAppearanceFocusedCell = false;
            dataView.OptionsSelection.EnableAppearanceFocusedRow = false;
            dataView.Columns.AddRange(new GridColumn[] { dataLabel1Column, dataValue1Column, dataLabel2Column, dataValue2Column, dataLabel3Column, dataValue3Column, dataLabel4Column, dataValue4Column });
            //
            // savedResultsButton
            //
            savedResultsButton.Location = new Point(6, 8);
            savedResultsButton.Name = HistoryText.SavedResultsButtonName;
            savedResultsButton.Size = new Size(138, 26);
            savedResultsButton.TabIndex = 0;
            savedResultsButton.Text = HistoryText.SavedResultsButtonText;
            savedResultsButton.ToolTip = HistoryText.SavedResultsButtonTip;
            savedResultsButton.Enabled = false;
            savedResultsButton.Click += OnSavedResultsClick;
            //
            // notesStarCheck
            //
            notesStarCheck.Location = new Point(6, 5);
            notesStarCheck.Name = HistoryText.NotesStarName;
            notesStarCheck.Properties.Caption = HistoryText.NotesStarText;
            notesStarCheck.Size = new Size(80, 20);
            notesStarCheck.TabIndex = 0;
            notesStarCheck.ToolTip = HistoryText.NotesStarTip;
            notesStarCheck.Enabled = false;
            notesStarCheck.CheckedChanged += OnNotesStarChanged;
            //
            // notesTagsLabel
            //
            notesTagsLabel.Location = new Point(96, 8);
            notesTagsLabel.Name = HistoryText.NotesTagsLabelName;
            notesTagsLabel.Size = new Size(28, 13);
            notesTagsLabel.TabIndex = 1;
            notesTagsLabel.Text = HistoryText.NotesTagsLabelText;
            //
            // notesTagsEdit
            //
            notesTagsEdit.Location = new Point(130, 5);
            notesTagsEdit.Name = HistoryText.NotesTagsName;
            notesTagsEdit.Properties.NullValuePrompt = HistoryText.NotesTagsPrompt;
            notesTagsEdit.Properties.NullValuePromptShowForEmptyValue = true;
            notesTagsEdit.Size = new Size(200, 20);
            notesTagsEdit.TabIndex = 2;
            notesTagsEdit.ToolTip = HistoryText.NotesTagsTip;
            notesTagsEdit.Enabled = false;
            notesTagsEdit.EditValueChanged += OnNotesEdited;
            //
            // noteLabel
            //
            noteLabel.Location = new Point(344, 8);
            noteLabel.Name = HistoryText.NoteLabelName;
            noteLabel.Size = new Size(27, 13);
            noteLabel.TabIndex = 3;
            noteLabel.Text = HistoryText.NoteLabelText;
            //
            // noteEdit
            //
            noteEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            noteEdit.Location = new Point(378, 5);
            noteEdit.Name = HistoryText.NoteEditName;
            noteEdit.Properties.NullValuePrompt = HistoryText.NoteEditPrompt;
            noteEdit.Properties.NullValuePromptShowForEmptyValue = true;
            noteEdit.Size = new Size(240, 46);
            noteEdit.TabIndex = 4;
            noteEdit.Enabled = false;
            noteEdit.EditValueChanged += OnNotesEdited;
            //
            // saveNotesButton
            //
            saveNotesButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            saveNotesButton.Location = new Point(626, 5);
            saveNotesButton.Name = HistoryText.SaveNotesButtonName;
            saveNotesButton.Size = new Size(76, 24);
            saveNotesButton.TabIndex = 5;
            saveNotesButton.Text = HistoryText.SaveNotesButtonText;
            saveNotesButton.ToolTip = HistoryText.SaveNotesButtonTip;
            saveNotesButton.Enabled = false;
            saveNotesButton.Click += OnSaveNotesClick;
            //
            // notesPanel
            //
            notesPanel.BorderStyle = BorderStyles.NoBorder;
            notesPanel.Dock = DockStyle.Top;
            notesPanel.Location = new Point(0, 112);
            notesPanel.Name = HistoryText.NotesPanelName;
            notesPanel.Size = new Size(710, 56);
            notesPanel.TabIndex = 2;
            notesPanel.Controls.Add(notesStarCheck);
            notesPanel.Controls.Add(notesTagsLabel);
            notesPanel.Controls.Add(notesTagsEdit);
            notesPanel.Controls.Add(noteLabel);
            notesPanel.Controls.Add(noteEdit);
            notesPanel.Controls.Add(saveNotesButton);
            //
            // dataButtonsPanel
            //
            dataButtonsPanel.BorderStyle = BorderStyles.NoBorder;
            dataButtonsPanel.Dock = DockStyle.Right;
            dataButtonsPanel.Location = new Point(560, 0);
            dataButtonsPanel.Name = HistoryText.DataButtonsPanelName;
            dataButtonsPanel.Size = new Size(150, 112);
            dataButtonsPanel.TabIndex = 1;
            dataButtonsPanel.Controls.Add(savedResultsButton);
            //
            // dataPanel
            //
            dataPanel.BorderStyle = BorderStyles.NoBorder;
            dataPanel.Dock = DockStyle.Top;
            dataPanel.Location = new Point(0, 0);
            dataPanel.Name = HistoryText.DataPanelName;
            dataPanel.Size = new Size(710, 112);
            dataPanel.TabIndex = 1;
            dataPanel.Controls.Add(dataGrid);
            dataPanel.Controls.Add(dataButtonsPanel);
            //
            // mainSplit
            //
            mainSplit.Dock = DockStyle.Fill;
            mainSplit.Horizontal = false;
            mainSplit.Location = new Point(0, 76);
            mainSplit.Name = HistoryText.MainSplitName;
            mainSplit.Size = new Size(1000, 590);
            mainSplit.SplitterPosition = 270;
            mainSplit.TabIndex = 1;
            mainSplit.Panel1.Controls.Add(statePanel);
            mainSplit.Panel1.Controls.Add(historyGrid);
            mainSplit.Panel1.Controls.Add(countLabel);
            mainSplit.Panel1.Text = HistoryText.PanelOneText;
            mainSplit.Panel2.Controls.Add(scriptSplit);
            mainSplit.Panel2.Controls.Add(notesPanel);
            mainSplit.Panel2.Controls.Add(dataPanel);
            mainSplit.Panel2.Text = HistoryText.PanelTwoText;
            mainSplit.SplitterPositionChanged += OnLayoutChanged;
            //
            // summaryPanel
            //
            summaryPanel.Dock = DockStyle.Fill;
            summaryPanel.Location = new Point(0, 76);
            summaryPanel.Name = HistoryText.SummaryPanelName;
            summaryPanel.Size = new Size(1000, 590);
            summaryPanel.TabIndex = 4;
            summaryPanel.Visible = false;
            summaryPanel.BackClicked += OnSummaryBack;
            summaryPanel.ShowFailedClicked += OnSummaryShowFailed;
            summaryPanel.DaySelected += OnSummaryDay;
            summaryPanel.ConnectionChosen += OnSummaryConnection;
            summaryPanel.RunByChosen += OnSummaryRunBy;
            summaryPanel.EnvironmentChosen += OnSummaryEnvironment;
            summaryPanel.ExecutionChosen += OnSummaryExecution;
            summaryPanel.QueryChosen += OnSummaryQuery;
            //
            // layoutTimer
            //
            layoutTimer.Interval = 700;
            layoutTimer.Tick += OnLayoutTimerTick;
            //
            // HistoryView
            //
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(summaryPanel);
            Controls.Add(mainSplit);
            Controls.Add(filterScroller);
            Controls.Add(topPanel);
            Name = HistoryText.ViewName;
            Size = new Size(1000, 673);
            ((System.ComponentModel.ISupportInitialize)(mainSplit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dataPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dataButtonsPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dataView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(scriptSplit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(errorsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(errorsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(scriptMemo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(scriptPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(scriptButtonsPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(statePanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(stateInner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(historyGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(statusImageCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(starImageCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(images)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(historyGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(tagsEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(starCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(savedSetCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(runByCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(environmentCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(userCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(machineCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(statusCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dateToEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dateFromEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(rangeCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(topPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(notesPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(notesStarCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(notesTagsEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(noteEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(connectionCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(projectCombo.Properties)).EndInit();
            mainSplit.ResumeLayout(false);
            dataPanel.ResumeLayout(false);
            dataButtonsPanel.ResumeLayout(false);
            scriptSplit.ResumeLayout(false);
            scriptPanel.ResumeLayout(false);
            scriptButtonsPanel.ResumeLayout(false);
            statePanel.ResumeLayout(false);
            stateInner.ResumeLayout(false);
            filterScroller.ResumeLayout(false);
            filterTable.ResumeLayout(false);
            topPanel.ResumeLayout(false);
            notesPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        // ---- Projects and connections ----

        public void StartOnce()
        {
            // Runs only on the first call. It subscribes to store writes, lists the host's
            // projects, and selects the restored session's project or else ProjectChoices.Initial
            // for the active connection. With no project at all the list shows Empty and no store
            // is opened.
            if (started || IsDisposed)
                return;
            started = true;
            HistoryStore.Written += OnStoreWritten;
            projects = ProjectChoices.Projects(host.Projects.GetConnections());
            FillProjectCombo();
            ProjectChoice first = SessionProject() ?? ProjectChoices.Initial(projects, host.Projects.ActiveConnection);
            if (first == null)
            {
                project = null;
                ShowState(HistoryViewState.Empty, HistoryText.NoProjects);
                return;
            }
            SelectProject(first);
        }

        void FillProjectCombo()
        {
            // Adds only the names, in the order of projects; OnProjectComboChanged then matches
            // the combo text back to a project by name.
            initialising = true;
            try
            {
                projectCombo.Properties.Items.Clear();
                foreach (ProjectChoice choice in projects)
                    projectCombo.Properties.Items.Add(choice.Name);
            }
            finally
            {
                initialising = false;
            }
        }

        public void SelectProject(ProjectChoice project)
        {
            // Always reloads, even for the project already shown; ChooseProject is the caller that
            // skips reloading for the same project. The combo text is set under initialising so
            // OnProjectComboChanged does not re-enter ChooseProject.
            if (project == null || IsDisposed)
                return;
            this.project = project;
            initialising = true;
            try
            {
                projectCombo.Text = project.Name;
            }
            finally
            {
                initialising = false;
            }
            LoadProject();
        }

        public bool ChooseProject(string name)
        {
            // Matches the trimmed text case-insensitively in the current culture, and the first
            // match wins when names repeat. For the project already shown only the combo text is
            // normalised, so typing "sales " shows "Sales" without reloading. Unknown names return
            // false and change nothing.
            ProjectChoice match = projects.FirstOrDefault(p => string.Equals(p.Name, (name ?? string.Empty).Trim(), StringComparison.CurrentCultureIgnoreCase));
            if (match == null)
                return false;
            if (project != null && project.Id == match.Id)
            {
                initialising = true;
                try
                {
                    projectCombo.Text = match.Name;
                }
                finally
                {
                    initialising = false;
                }
                return true;
            }
            SelectProject(match);
            return true;
        }

        void OnProjectComboChanged(object sender, EventArgs e)
        {
            if (initialising)
                return;
            ChooseProject(projectCombo.Text);
        }

        void OnProjectComboKeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits typed text at once; the key is marked handled so the editor does not
            // act on it too, and an unknown name puts the current project's name back.
            if (e.KeyCode != Keys.Return)
                return;
            e.Handled = true;
            if (!ChooseProject(projectCombo.Text))
                RestoreProjectText();
        }

        void OnProjectComboLeave(object sender, EventArgs e)
        {
            // Leaving the combo commits or reverts typed text the same way as Enter, unless the
            // text is being set by code.
            if (initialising)
                return;
            if (!ChooseProject(projectCombo.Text))
                RestoreProjectText();
        }

        void RestoreProjectText()
        {
            initialising = true;
            try
            {
                projectCombo.Text = project == null ? string.Empty : project.Name;
            }
            finally
            {
                initialising = false;
            }
        }

        void ReloadStore()
        {
            // Does nothing without a project, for example after StartOnce found none.
            if (project != null)
                LoadProject();
        }

        void LoadProject()
        {
            ProjectChoice loading = project;
            // Both counters are bumped, so a load or query still running for the previous store is
            // discarded when it returns. The store is cleared first so RunQuery and the other
            // store users do nothing until the new one arrives.
            long generation = Interlocked.Increment(ref loadGeneration);
            Interlocked.Increment(ref queryGeneration);
            store = null;
            ClearList();
            string folder;
            try
            {
                folder = host.Notes.GetProjectFolder(loading.Id);
            }
            catch (Exception ex)
            {
                // A folder lookup failure shows Failed at once, without starting a load; the state
                // button then retries through ReloadStore.
                ShowState(HistoryViewState.Failed, HistoryText.ProjectFolderFailed + ex.Message);
                return;
            }
            ShowState(HistoryViewState.Loading, HistoryText.Reading);
            // Progress arrives on the opening thread and is marshalled; it updates the text only
            // while this load is current and the view still shows Loading. A fraction of 0.427
            // shows "42" plus the suffix, because the cast truncates.
            Action<double> progress = delegate(double fraction)
            {
                AfterUiPump(delegate
                {
                    if (generation == Interlocked.Read(ref loadGeneration) && currentState == HistoryViewState.Loading)
                        loadingPanel.Description = ((int)(fraction * 100d)).ToString() + HistoryText.PercentSuffix;
                });
            };
            // The open gets no cancellation token, so a superseded open runs to completion and its
            // result is then ignored by the generation check in CompleteLoad.
            Task.Run(() => HistoryStore.Open(folder, progress, default(CancellationToken)))
                .ContinueWith(t => AfterUiPump(() => CompleteLoad(generation, loading, t)));
        }

        void CompleteLoad(long generation, ProjectChoice loaded, Task<HistoryStore> task)
        {
            // A newer LoadProject has started, or the view is gone: this result is dropped, and
            // any store it opened is not kept.
            if (generation != Interlocked.Read(ref loadGeneration) || IsDisposed)
                return;
            if (task.IsFaulted)
            {
                // Only the exception type is logged; the message is shown to the user.
                // HistoryAccessException gets its own prefix and closing suffix, and every other
                // error gets the generic load-failed prefix.
                Exception error = task.Exception.GetBaseException();
                try
                {
                    host.Log.Warn(HistoryText.LoadFailedLog + error.GetType().Name);
                }
                catch (Exception)
                {
                }
                if (error is HistoryAccessException)
                {
                    ShowState(HistoryViewState.Failed, HistoryText.AccessFailedPrefix + error.Message + HistoryText.ClosingSuffix);
                    return;
                }
                ShowState(HistoryViewState.Failed, HistoryText.LoadFailedPrefix + error.Message);
                return;
            }
            // The filter domains and connection list are rebuilt before the session or query runs,
            // because both read their values back from those combos.
            store = task.Result;
            RebuildFilterDomains();
            FillConnectionCombo();
            if (ApplyPendingSession())
                return;
            RunQuery();
        }

        void FillConnectionCombo()
        {
            if (project == null)
                return;
            // The previous selection is read before connections is replaced, since
            // SelectedConnection indexes into the old list. It is kept by case-insensitive id when
            // it is still offered, otherwise index 0 is selected. The store's facets, or null
            // while there is none, are passed to ProjectChoices.Connections.
            string keep = SelectedConnection == null ? null : SelectedConnection.Id;
            connections = ProjectChoices.Connections(host.Projects.GetConnections(), project.Id, store == null ? null : store.GetFacets());
            initialising = true;
            try
            {
                connectionCombo.Properties.Items.Clear();
                foreach (ConnectionChoice choice in connections)
                    connectionCombo.Properties.Items.Add(choice.ToString());
                int index = keep == null ? 0 : connections.FindIndex(c => string.Equals(c.Id, keep, StringComparison.OrdinalIgnoreCase));
                connectionCombo.SelectedIndex = index < 0 ? 0 : index;
            }
            finally
            {
                initialising = false;
            }
        }

        public ConnectionChoice SelectedConnection
        {
            get
            {
                // Null when nothing is selected or when the index falls outside the current list.
                int index = connectionCombo.SelectedIndex;
                if (index < 0 || index >= connections.Count)
                    return null;
                return connections[index];
            }
        }

        public IList<string> ConnectionTexts
        {
            get { return connectionCombo.Properties.Items.Cast<object>().Select(o => o.ToString()).ToList(); }
        }

        public IList<string> EnvironmentTexts
        {
            get { return environmentCombo.Properties.Items.Cast<object>().Select(o => o.ToString()).ToList(); }
        }

        public IList<string> ProjectTexts
        {
            get { return projectCombo.Properties.Items.Cast<object>().Select(o => o.ToString()).ToList(); }
        }

        public bool ChooseConnection(string id)
        {
            // A null id selects index 0, the first entry; an id not in the list returns false and
            // leaves the selection alone. This method does not set initialising, so a real change
            // fires OnConnectionComboChanged and requeries unless the caller has set the flag.
            int index = id == null ? 0 : connections.FindIndex(c => string.Equals(c.Id, id, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                return false;
            connectionCombo.SelectedIndex = index;
            return true;
        }

        void OnConnectionComboChanged(object sender, EventArgs e)
        {
            if (initialising)
                return;
            // StateChanged goes first so listeners see the new connection, for example in
            // StatusLine, before the query answer arrives.
            FireStateChanged();
            RunQuery();
        }

        public void RefreshHistory()
        {
            // Without a store this falls back to a full project reload. Otherwise the store is
            // refreshed on a pool thread and, if it is still the current store, the filters and
            // connections are rebuilt and the list is requeried with the scroll position kept. The
            // continuation does this whether Refresh succeeded or threw.
            HistoryStore s = store;
            if (s == null)
            {
                ReloadStore();
                return;
            }
            Task.Run(() => s.Refresh()).ContinueWith(t => AfterUiPump(delegate
            {
                if (s != store || IsDisposed)
                    return;
                keepScrollPosition = true;
                RebuildFilterDomains();
                FillConnectionCombo();
                RunQuery();
            }));
        }

        void OnRefreshClick(object sender, EventArgs e)
        {
            RefreshHistory();
        }

        /// <summary>Called when this history module becomes the selected tab.</summary>
        public void Activate()
        {
            // While the first load is still running (store is null) a later activation does
            // nothing.
            if (!started)
            {
                StartOnce();
                return;
            }
            if (store != null)
                RefreshHistory();
        }

        void OnStoreWritten(string folder)
        {
            // The event is static and reports writes to any folder from any thread, so only writes
            // to this view's store folder, compared case-insensitively, are acted on.
            HistoryStore s = store;
            if (s == null || IsDisposed
                || !String.Equals(s.Folder, folder, StringComparison.OrdinalIgnoreCase))
                return;
            AfterUiPump(AdoptOutsideChange);
        }

        void AdoptOutsideChange()
        {
            if (IsDisposed || store == null)
                return;
            // Three writes during one refresh lead to a single follow-up refresh, not three,
            // because extra notifications only set the flag.
            if (reloading)
            {
                pendingOutsideChange = true;
                return;
            }
            reloading = true;
            HistoryStore s = store;
            Task.Run(() => s.Refresh()).ContinueWith(t => AfterUiPump(delegate
            {
                // Cleared before the stale check, so a store switch during the refresh does not
                // leave reloading stuck at true and block later notifications.
                reloading = false;
                if (s != store || IsDisposed)
                    return;
                keepScrollPosition = true;
                RebuildFilterDomains();
                FillConnectionCombo();
                RunQuery();
                if (pendingOutsideChange)
                {
                    pendingOutsideChange = false;
                    AdoptOutsideChange();
                }
            }));
        }

        /// <summary>Whether a reader is allowed to query now at all.</summary>
        public bool CanRefresh { get { return project != null; } }

        /// <summary>Count of superseded query answers this module has thrown away.</summary>
        public int DroppedAnswers { get; private set; }

        // ---- The filter toolbar ----

        void InitialiseToolbar()
        {
            initialising = true;
            try
            {
                // The five items are added in this order, so index 2 is Last30Days; the
                // constructor then replaces it with the configured default through
                // ApplyDefaultRange. The filter combos hold only their "any" entry until a store
                // supplies values.
                rangeCombo.Properties.Items.Clear();
                foreach (DateRange range in new[] { DateRange.Today, DateRange.Last7Days, DateRange.Last30Days, DateRange.Custom, DateRange.AllTime })
                    rangeCombo.Properties.Items.Add(HistoryFilterState.RangeText(range));
                rangeCombo.SelectedIndex = 2;

                ResetFilterCombo(statusCombo, AnyStatus, new string[0], null);
                ResetFilterCombo(machineCombo, AnyMachine, new string[0], null);
                ResetFilterCombo(userCombo, AnyUser, new string[0], null);
                ResetFilterCombo(runByCombo, AnyRunBy, new string[0], null);
                ResetFilterCombo(environmentCombo, AnyEnvironment, new string[0], null);
            }
            finally
            {
                initialising = false;
            }
        }

        static void ResetFilterCombo(ComboBoxEdit combo, string anyText, IEnumerable<string> domain, string keepValue)
        {
            // The kept value survives a rebuild only if it is still in the new domain: "Failed"
            // stays selected when the new values include it, and otherwise the combo falls back to
            // "any" at index 0.
            combo.Properties.Items.Clear();
            combo.Properties.Items.Add(anyText);
            foreach (string value in domain)
                combo.Properties.Items.Add(value);
            int index = keepValue == null ? 0 : combo.Properties.Items.IndexOf(keepValue);
            combo.SelectedIndex = index < 0 ? 0 : index;
        }

        static string FilterValue(ComboBoxEdit combo)
        {
            // Index 0 ("any") and -1 (no selection) both mean no filter and give null.
            return combo.SelectedIndex <= 0 ? null : combo.Text;
        }

        void RebuildFilterDomains()
        {
            if (store == null)
                return;
            HistoryFacets f = store.GetFacets();
            // Checked tags are captured before the items are cleared, then re-checked by
            // case-insensitive name; checked tags missing from the new facets are dropped from the
            // filter.
            HashSet<string> kept = new HashSet<string>(
                tagsEdit.Properties.Items.Cast<CheckedListBoxItem>()
                    .Where(delegate(CheckedListBoxItem i) { return i.CheckState == CheckState.Checked; })
                    .Select(delegate(CheckedListBoxItem i) { return i.Value as string ?? i.Description; }),
                StringComparer.OrdinalIgnoreCase);

            initialising = true;
            try
            {
                // Each FilterValue argument is read before ResetFilterCombo clears that combo,
                // which is what lets the current selection carry over.
                ResetFilterCombo(statusCombo, AnyStatus, f.Statuses, FilterValue(statusCombo));
                ResetFilterCombo(machineCombo, AnyMachine, f.Machines, FilterValue(machineCombo));
                ResetFilterCombo(userCombo, AnyUser, f.Users, FilterValue(userCombo));
                ResetFilterCombo(runByCombo, AnyRunBy, f.RunBys, FilterValue(runByCombo));
                ResetFilterCombo(environmentCombo, AnyEnvironment, f.Environments, FilterValue(environmentCombo));

                tagsEdit.Properties.Items.Clear();
                foreach (string tag in f.Tags)
                    tagsEdit.Properties.Items.Add(new CheckedListBoxItem(tag, kept.Contains(tag)));
            }
            finally
            {
                initialising = false;
            }
            damagedNote = store.DamagedAt >= 0 ? HistoryText.JournalDamagedStatusNote : string.Empty;
        }

        public HistoryFilterState FilterState
        {
            get
            {
                // Builds a new snapshot on every read; changing it does not touch the controls, so
                // the summary drill-downs change a copy and then pass it to ApplyFilterState.
                HistoryFilterState state = new HistoryFilterState
                {
                    Text = searchBox.Text,
                    Status = FilterValue(statusCombo),
                    Machine = FilterValue(machineCombo),
                    User = FilterValue(userCombo),
                    RunBy = FilterValue(runByCombo),
                    Environment = FilterValue(environmentCombo),
                    SavedResultsOnly = savedSetCheck.Checked,
                    StarredOnly = starCheck.Checked,
                    DefaultRange = DefaultRange
                };
                // When assistant runs are hidden by the setting, the assistant's runner name is
                // excluded from the query.
                state.ExcludeRunBy = ShowAssistantRuns ? null : HistoryText.AssistantRunner;
                state.Range = HistoryFilterState.RangeOf(rangeCombo.Text);
                // The "as" casts give null for anything that is not a DateTime, such as an empty
                // date edit.
                state.CustomFrom = dateFromEdit.EditValue as DateTime?;
                state.CustomTo = dateToEdit.EditValue as DateTime?;
                state.Tags = tagsEdit.Properties.Items.Cast<CheckedListBoxItem>()
                    .Where(delegate(CheckedListBoxItem i) { return i.CheckState == CheckState.Checked; })
                    .Select(delegate(CheckedListBoxItem i) { return i.Value as string ?? i.Description; })
                    .ToList();
                ConnectionChoice connection = SelectedConnection;
                state.ConnectionId = connection == null ? null : connection.Id;
                return state;
            }
        }

        /// <summary>Puts a filter back into the toolbar controls, then applies it.</summary>
        public void ApplyFilterState(HistoryFilterState s)
        {
            // Every control is set under initialising so no handler queries part-way through; a
            // single RunQuery follows. A range, status or other value that is not in its combo
            // falls back to the first entry, and tags not in the list are ignored. The state's
            // ConnectionId is not applied here, so the connection combo keeps its selection.
            initialising = true;
            try
            {
                searchBox.Text = s.Text ?? string.Empty;
                rangeCombo.SelectedIndex = rangeCombo.Properties.Items.IndexOf(HistoryFilterState.RangeText(s.Range));
                dateFromEdit.EditValue = s.CustomFrom;
                dateToEdit.EditValue = s.CustomTo;
                SetFilterComboValue(statusCombo, s.Status);
                SetFilterComboValue(machineCombo, s.Machine);
                SetFilterComboValue(userCombo, s.User);
                SetFilterComboValue(runByCombo, s.RunBy);
                SetFilterComboValue(environmentCombo, s.Environment);
                savedSetCheck.Checked = s.SavedResultsOnly;
                starCheck.Checked = s.StarredOnly;

                HashSet<string> tags = new HashSet<string>(s.Tags ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
                foreach (CheckedListBoxItem item in tagsEdit.Properties.Items)
                    item.CheckState = tags.Contains(item.Value as string ?? item.Description) ? CheckState.Checked : CheckState.Unchecked;
                // The items' check states were changed directly, so the editor's own value and
                // text are refreshed to match them.
                tagsEdit.RefreshEditValue();

                // The date editors are shown only for a custom range, the same rule
                // OnToolbarFilterChanged applies.
                dateFromEdit.Visible = dateToEdit.Visible = s.Range == DateRange.Custom;
            }
            finally
            {
                initialising = false;
            }
            RunQuery();
        }

        static void SetFilterComboValue(ComboBoxEdit combo, string value)
        {
            int index = string.IsNullOrEmpty(value) ? 0 : combo.Properties.Items.IndexOf(value);
            combo.SelectedIndex = index < 0 ? 0 : index;
        }

        public void ApplyQuickFilter(string text, string range, int customFromDaysAgo, int customToDaysAgo, bool savedResultsOnly)
        {
            // Builds a fresh state, so every filter not given here is cleared. Range keywords are
            // case-insensitive, and anything else, including null, gives Last30Days. For "custom"
            // the day counts go back from today: 7 and 1 give a range from seven days ago to
            // yesterday.
            HistoryFilterState state = new HistoryFilterState { Text = text, SavedResultsOnly = savedResultsOnly };
            string r = (range ?? string.Empty).ToLowerInvariant();
            if (r == "today")
                state.Range = DateRange.Today;
            else if (r == "7daysago")
                state.Range = DateRange.Last7Days;
            else if (r == "alltime")
                state.Range = DateRange.AllTime;
            else if (r == "custom")
            {
                state.Range = DateRange.Custom;
                state.CustomFrom = DateTime.Today.AddDays(-customFromDaysAgo);
                state.CustomTo = DateTime.Today.AddDays(-customToDaysAgo);
            }
            else
                state.Range = DateRange.Last30Days;
            ApplyFilterState(state);
        }

        /// <summary>Selects the environment combo's entry. Returns false when there is no
        /// entry by that name.</summary>
        public bool ChooseEnvironment(string name)
        {
            // An empty name selects "any". The change is not under initialising, so it fires
            // OnToolbarFilterChanged and reruns the query.
            int index = string.IsNullOrEmpty(name) ? 0 : environmentCombo.Properties.Items.IndexOf(name);
            if (index < 0) return false;
            environmentCombo.SelectedIndex = index;
            return true;
        }

        public void ClearFilters()
        {
            // Resets to the configured default range with every other filter empty; the connection
            // selection is left alone, since ApplyFilterState does not apply it.
            ApplyFilterState(new HistoryFilterState { Range = DefaultRange, DefaultRange = DefaultRange });
        }

        void OnClearFiltersClick(object sender, EventArgs e)
        {
            ClearFilters();
        }

        void OnToolbarFilterChanged(object sender, EventArgs e)
        {
            if (initialising)
                return;
            // The date editors are shown only while the range combo says Custom, and are hidden
            // again for every other range.
            bool custom = HistoryFilterState.RangeOf(rangeCombo.Text) == DateRange.Custom;
            dateFromEdit.Visible = dateToEdit.Visible = custom;
            RunQuery();
        }

        void OnSearchWaitEnded(string text, int length)
        {
            // Fires after the typing pause; the secured-text handler below covers the box's other
            // completion event, and both are ignored while code sets the text.
            if (!initialising)
                RunQuery();
        }

        void OnSearchTextSecured(string text)
        {
            if (!initialising)
                RunQuery();
        }

        public IDictionary<string, Rectangle> FilterBounds
        {
            get
            {
                // Keyed by control name, in this control's client coordinates; hidden controls,
                // such as the date editors outside a custom range, are left out.
                Dictionary<string, Rectangle> bounds = new Dictionary<string, Rectangle>();
                foreach (Control control in filterTable.Controls)
                {
                    if (control.Visible)
                        bounds[control.Name] = RectangleToClient(control.Parent.RectangleToScreen(control.Bounds));
                }
                return bounds;
            }
        }

        /// <summary>
        /// True once the view is narrower than the filter table's 1150-pixel minimum width, so the
        /// strip scrolls horizontally.
        /// </summary>
        public bool FilterLineScrolls { get { return filterTable.Width > filterScroller.ClientSize.Width; } }

        public int FilterLineHeight { get { return filterScroller.Height; } }

        public string TagsHint { get { return tagsEdit.Properties.NullValuePrompt; } }

        public void FocusSearch()
        {
            searchBox.InnerEdit.Focus();
        }

        public void SetSearchText(string text)
        {
            // The text is set under initialising so the search box's own events do not query as
            // well; exactly one query follows.
            initialising = true;
            try
            {
                searchBox.Text = text ?? string.Empty;
            }
            finally
            {
                initialising = false;
            }
            RunQuery();
        }

        // ---- The history list ----

        public bool QueryBusy { get { return queryBusy; } }
        public int RowCount { get { return items.Count; } }
        public int MatchedCount { get { return matchedCount; } }
        public int TotalCount { get { return totalCount; } }
        public IReadOnlyList<HistoryListItem> Items { get { return items; } }
        public string CountText { get { return countLabel.Text; } }

        void ClearList()
        {
            // A new empty list is bound and the detail panes are cleared, so a previous project's
            // rows and record cannot be seen while the next store loads.
            items = new List<HistoryListItem>();
            matchedCount = totalCount = 0;
            historyGrid.DataSource = items;
            countLabel.Text = string.Empty;
            ShowItem(null);
        }

        static DateTime LocalToUtc(DateTime value)
        {
            // Treats the value as local wall-clock time whatever its Kind, and converts it with
            // the local zone's rules; passed to ToQuery for the date bounds.
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), TimeZoneInfo.Local);
        }

        public void RunQuery()
        {
            HistoryStore s = store;
            if (s == null || IsDisposed)
                return;
            // The filter is captured here on the UI thread; only the query itself runs on the
            // pool. The count label keeps the previous counts with a counting suffix until the
            // answer arrives.
            long generation = Interlocked.Increment(ref queryGeneration);
            HistoryQuery query = FilterState.ToQuery(DateTime.Now, LocalToUtc);
            queryBusy = true;
            countLabel.Text = CountLine() + HistoryText.CountingSuffix;
            Func<HistoryStore, HistoryQuery, HistoryPage> runner = QueryRunner;
            Task.Run(() => runner == null ? s.Query(query) : runner(s, query))
                .ContinueWith(t => AfterUiPump(() => CompleteQuery(generation, s, t)));
        }

        void CompleteQuery(long generation, HistoryStore queried, Task<HistoryPage> task)
        {
            if (IsDisposed)
                return;
            // A newer query was started, or the store was replaced, after this one began: its
            // answer is counted in DroppedAnswers and not shown. queryBusy stays true in that
            // case, because the newer query is still running.
            if (generation != Interlocked.Read(ref queryGeneration) || queried != store)
            {
                DroppedAnswers++;
                return;
            }
            queryBusy = false;
            if (task.IsFaulted)
            {
                ShowState(HistoryViewState.Failed, HistoryText.QueryFailedPrefix + task.Exception.GetBaseException().Message);
                return;
            }
            HistoryPage page = task.Result;
            // The focused record and, when keepScrollPosition was requested, the record at the top
            // of the view are remembered by id before the data source is replaced, since row
            // handles change with the new list.
            string keepId = SelectedItem == null ? null : SelectedItem.Record.Id;
            bool keepScroll = keepScrollPosition;
            keepScrollPosition = false;
            string topId = null;
            int top = historyGridView.TopRowIndex;
            if (keepScroll && top > 0)
            {
                HistoryListItem topItem = historyGridView.GetRow(historyGridView.GetVisibleRowHandle(top)) as HistoryListItem;
                if (topItem != null)
                    topId = topItem.Record.Id;
            }
            items = page.Rows.Select(row => new HistoryListItem(row)).ToList();
            matchedCount = page.MatchedCount;
            totalCount = page.TotalCount;
            historyGrid.DataSource = items;
            // An empty store shows Empty; a store with rows but no matches shows NoMatch, which
            // offers Clear filters; otherwise the grid is shown.
            if (totalCount == 0)
                ShowState(HistoryViewState.Empty, HistoryText.NoHistory);
            else if (matchedCount == 0)
                ShowState(HistoryViewState.NoMatch, HistoryText.NoMatch);
            else
                ShowState(HistoryViewState.Ready, null);
            countLabel.Text = CountLine();
            FocusRecord(keepId);
            // The old top record is found in the new list: if it was at index 5 and is now at 7,
            // the top row becomes 7. A top row of 0 needs no lookup, and a top record missing from
            // the list leaves the top row unchanged.
            if (keepScroll)
            {
                int index = topId == null ? 0 : items.FindIndex(i => i.Record.Id == topId);
                if (index >= 0 && index < historyGridView.RowCount)
                    historyGridView.TopRowIndex = index;
            }
            FireStateChanged();
            // An open summary is reloaded so it always reflects the same filter as the list.
            if (summaryOpen)
                LoadSummary();
        }

        string CountLine()
        {
            // Example: 1234 total and 56 matching gives "1,234" with the entries suffix, then " ·
            // 56" with the matching suffix, then the damaged-journal note if any. The singular
            // suffix is used only when the total is exactly 1.
            if (store == null)
                return string.Empty;
            string line = totalCount.ToString("N0") + (totalCount == 1 ? HistoryText.EntrySuffix : HistoryText.EntriesSuffix);
            if (matchedCount != totalCount)
                line += "  \u00b7  " + matchedCount.ToString("N0") + HistoryText.MatchingSuffix;
            return line + damagedNote;
        }

        void FocusRecord(string id)
        {
            if (items.Count == 0)
            {
                ShowItem(null);
                return;
            }
            // An id that is missing, or not in the new list, focuses the first data row. When the
            // handle changes, the grid's FocusedRowChanged event shows the item; when it stays the
            // same no event fires, so ShowItem is called directly to refresh the panes.
            int index = id == null ? -1 : items.FindIndex(i => i.Record.Id == id);
            int handle = historyGridView.GetRowHandle(index < 0 ? 0 : index);
            if (historyGridView.FocusedRowHandle != handle)
            {
                historyGridView.FocusedRowHandle = handle;
                return;
            }
            ShowItem(SelectedItem);
        }

        public HistoryListItem SelectedItem
        {
            get { return historyGridView.GetFocusedRow() as HistoryListItem; }
        }

        public void SelectRow(int visibleIndex)
        {
            // Takes a visible index, which follows the grid's current sort, not the position in
            // items.
            historyGridView.FocusedRowHandle = historyGridView.GetVisibleRowHandle(visibleIndex);
        }

        public HistoryRecord ShownRecord { get { return shownRecord; } }

        public bool PlainScriptForPictures { get; set; }

        void OnHistoryFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            ShowItem(SelectedItem);
        }

        void OnHistoryDoubleClick(object sender, EventArgs e)
        {
            // Only double-clicks on a data row open the query; clicks on headers or the
            // auto-filter row do not.
            if (historyGridView.CalcHitInfo(historyGridView.GridControl.PointToClient(Cursor.Position)).InRow)
                OpenInQueryExecutor();
        }

        // ---- The detail area ----

        void ShowItem(HistoryListItem item)
        {
            // Returns early only when the same non-null record is shown again; a null item always
            // clears every pane. The panes are filled in order: notes, data grid, errors, saved
            // sets, script, then action buttons.
            HistoryRecord record = item == null ? null : item.Record;
            if (record == shownRecord && record != null)
                return;
            shownRecord = record;
            ShowNotes(record);
            dataGrid.DataSource = ExecutionData.Rows(record);
            errorRows = record == null
                ? new List<ErrorRow>()
                : record.Errors.Select(e => new ErrorRow { Line = e.Line, Message = e.Message }).ToList();
            errorsGrid.DataSource = errorRows;
            errorsLabel.Text = errorRows.Count == 0 ? HistoryText.ErrorsHeader : HistoryText.ErrorsPrefix + errorRows.Count.ToString() + HistoryText.ClosingSuffix;
            // Set numbers are 1-based: index 0 shows as number 1, and an unnamed set gets the
            // prefix with "1". A null column list shows the unknown-columns text instead of a
            // count.
            setRows = record == null
                ? new List<SetRow>()
                : record.Sets.Select(s => new SetRow
                {
                    Number = s.Index + 1,
                    Name = string.IsNullOrEmpty(s.Name) ? HistoryText.SetNamePrefix + (s.Index + 1).ToString() : s.Name,
                    Rows = s.Rows,
                    ColumnsText = s.Columns == null ? HistoryText.UnknownColumns : s.Columns.Count.ToString(),
                    Capped = s.Capped ? HistoryText.CappedText : string.Empty
                }).ToList();
            savedResultsButton.Text = HistoryText.SavedResultsPrefix + setRows.Count.ToString() + HistoryText.SavedResultsSuffix;
            ShowScript(record);
            UpdateActionButtons();
            FireStateChanged();
        }

        void UpdateActionButtons()
        {
            bool shown = shownRecord != null;
            openButton.Enabled = shown;
            copyButton.Enabled = shown;
            rerunButton.Enabled = shown;
            // The rerun label names the connection RerunTarget finds for the record; when none
            // matches, it names the record's stored connection with a "missing" suffix, and Rerun
            // will then ask for a connection.
            ConnectionRef target = shown ? ProjectChoices.RerunTarget(shownRecord, host.Projects.GetConnections()) : null;
            rerunButton.Text = !shown
                ? HistoryText.RerunButtonText
                : target != null
                    ? HistoryText.RerunOnPrefix + target.ConnectionName
                    : HistoryText.RerunOnPrefix + (shownRecord.ConnectionName ?? HistoryText.UnknownConnection) + HistoryText.ConnectionMissingSuffix;
            savedResultsButton.Enabled = shown && setRows.Count > 0;
        }

        public string RerunButtonText { get { return rerunButton.Text; } }
        public bool OpenButtonEnabled { get { return openButton.Enabled; } }
        public bool RerunButtonEnabled { get { return rerunButton.Enabled; } }
        public bool CopyButtonEnabled { get { return copyButton.Enabled; } }

        public IReadOnlyList<ExecutionDataRow> DataRows
        {
            // Empty when the data grid's source is not a list of execution data rows.
            get { return dataGrid.DataSource as List<ExecutionDataRow> ?? new List<ExecutionDataRow>(); }
        }

        public IReadOnlyList<ErrorRow> ErrorRows { get { return errorRows; } }
        public IReadOnlyList<SetRow> SetRows { get { return setRows; } }
        public string ErrorsHeaderText { get { return errorsLabel.Text; } }
        public bool SavedResultsButtonEnabled { get { return savedResultsButton.Enabled; } }
        public string SavedResultsButtonText { get { return savedResultsButton.Text; } }
        public bool SummaryButtonEnabled { get { return summaryButton.Enabled; } }
        public string SummaryButtonTip { get { return summaryButton.ToolTip; } }

        static string ToMemoText(string sql)
        {
            // Turns HistoryText.CrLf and any lone '\r' into HistoryText.LineBreak, then LineBreak
            // into Environment.NewLine, so the memo receives a single line-break form.
            return (sql ?? string.Empty).Replace(HistoryText.CrLf, HistoryText.LineBreak).Replace('\r', '\n').Replace(HistoryText.LineBreak, Environment.NewLine);
        }

        void ShowScript(HistoryRecord record)
        {
            string sql = record != null ? record.Sql ?? string.Empty : string.Empty;
            // For pictures the plain memo is shown and the editor is only hidden, not disposed.
            if (PlainScriptForPictures)
            {
                if (scriptEditor != null)
                    scriptEditor.Control.Visible = false;
                scriptMemo.Visible = true;
                scriptMemo.Text = ToMemoText(sql);
                return;
            }
            // A known dialect that differs from the current editor's causes the editor to be
            // disposed and rebuilt; an unknown dialect keeps whatever editor exists.
            string dialect = DialectOf(record);
            if (scriptEditor != null && scriptEditorKey != dialect && dialect != null)
                DisposeScriptEditor();
            if (scriptEditor != null && !scriptEditor.Control.Visible)
            {
                scriptEditor.Control.Visible = true;
                scriptMemo.Visible = false;
            }
            // An editor is created at most once per dialect: scriptEditorHosted stops repeated
            // attempts after a failure or when host.Editors is null, and the memo is shown in that
            // case.
            if (scriptEditor == null && (!scriptEditorHosted || scriptEditorKey != dialect))
            {
                scriptEditorHosted = true;
                scriptEditorKey = dialect;
                try
                {
                    if (host.Editors != null)
                    {
                        scriptEditor = host.Editors.CreateEditor(dialect);
                        scriptEditor.Control.Dock = DockStyle.Fill;
                        scriptPanel.Controls.Add(scriptEditor.Control);
                        scriptEditor.ReadOnly = true;
                    }
                }
                catch (Exception ex)
                {
                    scriptEditor = null;
                    try
                    {
                        host.Log.Warn(HistoryText.EditorFailed + ex.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
                scriptMemo.Visible = scriptEditor == null;
            }
            if (scriptEditor != null)
            {
                // The editor is kept read-only; the flag is lifted only around the Text assignment
                // and then restored.
                scriptEditor.ReadOnly = false;
                scriptEditor.Text = sql;
                scriptEditor.ReadOnly = true;
                return;
            }
            scriptMemo.Text = ToMemoText(sql);
        }

        string DialectOf(HistoryRecord record)
        {
            ConnectionType engine;
            // The engine name is parsed case-insensitively; a missing record, an unknown engine or
            // a failing lookup returns the current key, so the current editor is kept.
            if (record == null || !Enum.TryParse(record.Engine, true, out engine))
                return scriptEditorKey;
            try
            {
                return host.Analysis.DialectIdOf(engine);
            }
            catch (Exception)
            {
                return scriptEditorKey;
            }
        }

        void DisposeScriptEditor()
        {
            if (scriptEditor == null)
                return;
            try
            {
                // Removal and disposal failures are swallowed. Clearing scriptEditorHosted
                // afterwards lets the next ShowScript create a new editor.
                scriptPanel.Controls.Remove(scriptEditor.Control);
                ((IDisposable)scriptEditor).Dispose();
            }
            catch (Exception)
            {
            }
            scriptEditor = null;
            scriptEditorHosted = false;
        }

        public string ScriptText
        {
            get
            {
                // Reads the memo whenever no editor is in use or picture mode is on, matching what
                // ShowScript displays.
                if (scriptEditor == null || PlainScriptForPictures)
                    return scriptMemo.Text;
                return scriptEditor.Text;
            }
        }

        /// <summary>
        /// True only while an editor exists and is read-only, which is its state outside
        /// ShowScript's brief Text assignment.
        /// </summary>
        public bool ScriptUsesEditor { get { return scriptEditor != null && scriptEditor.ReadOnly; } }

        public Bitmap ScriptEditorImage(out Rectangle screenBounds)
        {
            screenBounds = Rectangle.Empty;
            // Returns null unless an editor exists, has a window handle and is visible. The caller
            // owns the returned bitmap.
            if (scriptEditor == null || !scriptEditor.Control.IsHandleCreated || !scriptEditor.Control.Visible)
                return null;
            Control control = scriptEditor.Control;
            // Refresh and DoEvents let pending paint messages run first, so the printed image
            // shows the current text.
            control.Refresh();
            Application.DoEvents();
            screenBounds = control.RectangleToScreen(control.ClientRectangle);
            // Sized to the client area; a client area of zero width or height makes the Bitmap
            // constructor throw.
            Bitmap image = new Bitmap(control.ClientSize.Width, control.ClientSize.Height);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                IntPtr hdc = graphics.GetHdc();
                try
                {
                    SendMessage(control.Handle, WmPrint, hdc, (IntPtr)PrfClient);
                }
                finally
                {
                    graphics.ReleaseHdc(hdc);
                }
            }
            return image;
        }

        /// <summary>
        /// One less than the editor's CaretLine; -1 when no editor is in use.
        /// </summary>
        public int ScriptCaretLine { get { return scriptEditor != null ? scriptEditor.CaretLine - 1 : -1; } }

        public string ScriptSelection { get { return scriptEditor != null ? scriptEditor.SelectedText : null; } }

        void OnErrorFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
        }

        void OnErrorDoubleClick(object sender, EventArgs e)
        {
            // Only double-clicks on an error row jump to its line.
            if (errorsView.CalcHitInfo(errorsGrid.PointToClient(Cursor.Position)).InRow)
                JumpToError(errorsView.GetFocusedRow() as ErrorRow);
        }

        public void ActivateError(int index)
        {
            // Indexes outside errorRows are ignored; the index is turned into a row handle before
            // focusing.
            if (index < 0 || index >= errorRows.Count)
                return;
            errorsView.FocusedRowHandle = errorsView.GetRowHandle(index);
            JumpToError(errorsView.GetFocusedRow() as ErrorRow);
        }

        public Rectangle ErrorsGridBounds
        {
            get { return RectangleToClient(errorsGrid.Parent.RectangleToScreen(errorsGrid.Bounds)); }
        }

        public Rectangle ScriptBounds
        {
            get { return RectangleToClient(scriptPanel.Parent.RectangleToScreen(scriptPanel.Bounds)); }
        }

        public Rectangle SplitterBounds
        {
            get { return RectangleToClient(scriptSplit.RectangleToScreen(scriptSplit.ClientRectangle)); }
        }

        public void JumpToError(ErrorRow error)
        {
            if (error == null || error.Line <= 0 || scriptEditor == null)
                return;
            int line = Math.Max(0, error.Line - 1);
            scriptEditor.GoToLine(line);
            int start = scriptEditor.GetLineStart(line);
            scriptEditor.Select(start, scriptEditor.GetLineText(line).Length);
        }

        public void JumpToErrorNumber(int index)
        {
            JumpToError(index >= 0 && index < errorRows.Count ? errorRows[index] : null);
        }

        void OnOpenClick(object sender, EventArgs e) { OpenInQueryExecutor(); }
        void OnRerunClick(object sender, EventArgs e) { Rerun(); }
        void OnCopyClick(object sender, EventArgs e) { CopySql(); }
        void OnSavedResultsClick(object sender, EventArgs e) { OpenSavedResults(); }

        public SavedResultsDialog CreateSavedResultsDialog()
        {
            // Returns null when there is no record, no store or no saved set. The record and store
            // are captured now, so the dialog keeps reading them even after the list moves on.
            HistoryRecord record = shownRecord;
            HistoryStore s = store;
            if (record == null || s == null || record.Sets.Count == 0)
                return null;
            int maxRows = MaxSavedRows;
            // A static switch on the writer, set from settings each time a dialog is created.
            SavedResultWriter.IncludeHeader = Setting<bool>(HistoryText.IncludeHeaderKey, true);
            return new SavedResultsDialog(record, index => s.LoadResultSet(record, index, maxRows))
            {
                SetOpener = index => s.OpenResultSet(record, index),
                AskToOpen = (title, text, open) =>
                {
                    // Failures of the host UI inside the dialog's callbacks are swallowed, so they
                    // cannot bring down the dialog.
                    try
                    {
                        host.Ui.AskToast(title, text, open);
                    }
                    catch (Exception)
                    {
                    }
                },
                ShowError = message =>
                {
                    try
                    {
                        host.Ui.ShowMessage(message, MessageKind.Error);
                    }
                    catch (Exception)
                    {
                    }
                }
            };
        }

        public void OpenSavedResults()
        {
            // The using block disposes the dialog after the modal loop; a null dialog is allowed
            // here and the method just returns.
            using (SavedResultsDialog dialog = CreateSavedResultsDialog())
            {
                if (dialog == null)
                    return;
                dialog.ShowDialog(FindForm());
            }
        }

        /// <summary>The exact text last put on the clipboard.</summary>
        public string LastCopied { get; private set; }

        public bool CopySql()
        {
            // LastCopied is set before the clipboard call, so it holds the text even when copying
            // fails. Clipboard.SetText throws for empty text, so an empty SQL string also ends in
            // the failure toast and false.
            if (shownRecord == null)
                return false;
            LastCopied = shownRecord.Sql ?? string.Empty;
            try
            {
                Clipboard.SetText(LastCopied);
            }
            catch (Exception)
            {
                host.Ui.ShowToast(HistoryText.CopyFailed);
                return false;
            }
            return true;
        }

        public async void OpenInQueryExecutor()
        {
            // Prefers the connection selected in the filter when it is a real entry that has not
            // been removed and still exists in the host, matched by GUID text; otherwise the user
            // is asked to pick one. A cancelled pick opens nothing.
            if (shownRecord == null)
                return;
            ConnectionRef target = null;
            ConnectionChoice chosen = SelectedConnection;
            if (chosen != null && !chosen.IsAny && !chosen.Removed)
                target = host.Projects.GetConnections().FirstOrDefault(c => string.Equals(c.ConnectionId.ToString(HistoryText.GuidFormat), chosen.Id, StringComparison.OrdinalIgnoreCase));
            if (target == null)
                target = await PickConnection(null);
            if (target != null)
                OpenInEditor(shownRecord.Sql, target);
        }

        public async void Rerun()
        {
            // The record is captured first, so a row change while the picker is open does not
            // change what is rerun. The target comes from the record's own connection, and a
            // picker follows when that is gone.
            HistoryRecord record = shownRecord;
            if (record == null)
                return;
            ConnectionRef target = ProjectChoices.RerunTarget(record, host.Projects.GetConnections());
            if (target == null)
                target = await PickConnection(record);
            if (target != null)
                OpenInEditor(record.Sql, target);
        }

        async Task<ConnectionRef> PickConnection(HistoryRecord record)
        {
            // With a record, a toast first names its original connection so the user knows what to
            // pick.
            if (record != null)
                host.Ui.ShowToast(HistoryText.PickConnectionPrefix + (record.ConnectionName ?? HistoryText.UnknownConnectionName) + HistoryText.PickConnectionSuffix);
            return await host.Projects.PickAsync();
        }

        void OpenInEditor(string sql, ConnectionRef connection)
        {
            // The SQL travels as a named argument; a null result from navigation means nothing
            // opened, and a toast says so.
            OpenRequest request = new OpenRequest { Connection = connection };
            request.Arguments[HistoryText.SqlArgument] = sql ?? string.Empty;
            if (host.Navigation.OpenDocument(QueryExecutorId, request) == null)
                host.Ui.ShowToast(HistoryText.OpenFailed);
        }

        public bool CanOpenInEditor { get { return shownRecord != null; } }

        public bool ListHasFocus { get { return historyGrid.ContainsFocus; } }

        public void ShowHistoryTab()
        {
            historyGrid.Focus();
        }

        // ---- Layout persistence ----

        void OnLayoutChanged(object sender, EventArgs e)
        {
            // Debounced: every change restarts the 700 ms timer, so a column drag raising many
            // events saves once, 700 ms after the last.
            if (layoutRestoring || IsDisposed)
                return;
            layoutDirty = true;
            layoutTimer.Stop();
            layoutTimer.Start();
        }

        void OnColumnWidthChanged(object sender, ColumnEventArgs e)
        {
            OnLayoutChanged(sender, e);
        }

        void OnLayoutTimerTick(object sender, EventArgs e)
        {
            layoutTimer.Stop();
            SaveLayoutNow();
        }

        public void SaveLayoutNow()
        {
            // The dirty flag is cleared before writing, so a failed write is only logged and is
            // retried at the next layout change, not on a loop. The grid layout is stored as
            // Base64 text.
            if (!layoutDirty || host == null)
                return;
            layoutDirty = false;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    historyGridView.SaveLayoutToStream(stream);
                    host.Settings.Set(GridLayoutKey, Convert.ToBase64String(stream.ToArray()), null);
                }
                host.Settings.Set(MainSplitKey, mainSplit.SplitterPosition, null);
                host.Settings.Set(ScriptSplitKey, scriptSplit.SplitterPosition, null);
            }
            catch (Exception ex)
            {
                try
                {
                    host.Log.Warn(HistoryText.LayoutSaveFailed + ex.Message);
                }
                catch (Exception)
                {
                }
            }
        }

        void RestoreLayout()
        {
            // A stored splitter value of 40 or less is ignored, which covers both never-saved
            // settings and the zeros ResetStoredLayout writes. A damaged Base64 layout is caught
            // and logged, keeping the designed layout.
            layoutRestoring = true;
            try
            {
                string saved = host.Settings.Get<string>(GridLayoutKey, null);
                if (!string.IsNullOrEmpty(saved))
                {
                    using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(saved)))
                        historyGridView.RestoreLayoutFromStream(stream);
                }
                int main = host.Settings.Get<int>(MainSplitKey, null);
                int script = host.Settings.Get<int>(ScriptSplitKey, null);
                if (main > 40)
                    mainSplit.SplitterPosition = main;
                if (script > 40)
                    scriptSplit.SplitterPosition = script;
            }
            catch (Exception ex)
            {
                try
                {
                    host.Log.Warn(HistoryText.LayoutRestoreFailed + ex.Message);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                layoutRestoring = false;
            }
        }

        void OnColumnsClick(object sender, EventArgs e)
        {
            ToggleColumnChooser();
        }

        public void ToggleColumnChooser()
        {
            // Closes the chooser if it is open, otherwise opens it.
            if (historyGridView.CustomizationForm != null)
            {
                historyGridView.DestroyCustomization();
                return;
            }
            historyGridView.ColumnsCustomization();
        }

        public bool ColumnChooserOpen { get { return historyGridView.CustomizationForm != null; } }

        public bool ColumnVisible(string fieldName)
        {
            // False both for hidden columns and for field names the grid does not have.
            return historyGridView.Columns[fieldName] != null && historyGridView.Columns[fieldName].Visible;
        }

        public void SetColumnVisible(string fieldName, bool visible)
        {
            GridColumn column = historyGridView.Columns[fieldName];
            if (column == null)
                return;
            // Changes made from code raise no grid event here, so the layout is marked dirty
            // through OnLayoutChanged directly; MoveColumnTo, SetColumnWidth and SortBy do the
            // same.
            column.Visible = visible;
            OnLayoutChanged(this, EventArgs.Empty);
        }

        public IList<string> VisibleColumns
        {
            get
            {
                List<GridColumn> columns = new List<GridColumn>();
                foreach (GridColumn column in historyGridView.VisibleColumns)
                    columns.Add(column);
                return columns.ConvertAll(c => c.FieldName);
            }
        }

        public int MainSplitterPosition
        {
            get { return mainSplit.SplitterPosition; }
            set { mainSplit.SplitterPosition = value; }
        }

        public int ScriptSplitterPosition
        {
            get { return scriptSplit.SplitterPosition; }
            set { scriptSplit.SplitterPosition = value; }
        }

        public void MoveColumnTo(string fieldName, int visibleIndex)
        {
            GridColumn column = historyGridView.Columns[fieldName];
            if (column != null)
            {
                column.VisibleIndex = visibleIndex;
                OnLayoutChanged(this, EventArgs.Empty);
            }
        }

        public void SetColumnWidth(string fieldName, int width)
        {
            GridColumn column = historyGridView.Columns[fieldName];
            if (column != null)
            {
                column.Width = width;
                OnLayoutChanged(this, EventArgs.Empty);
            }
        }

        public int ColumnWidth(string fieldName)
        {
            return historyGridView.Columns[fieldName].Width;
        }

        public void SortBy(string fieldName, bool descending)
        {
            // Clears every sort first, so exactly one column is sorted afterwards.
            historyGridView.ClearSorting();
            historyGridView.Columns[fieldName].SortOrder = descending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            OnLayoutChanged(this, EventArgs.Empty);
        }

        public string SortedField
        {
            get
            {
                // The first sorted column, or null when the grid is unsorted.
                foreach (GridColumn column in historyGridView.SortedColumns)
                    return column.FieldName;
                return null;
            }
        }

        public bool SortedDescending
        {
            get
            {
                foreach (GridColumn column in historyGridView.SortedColumns)
                    return column.SortOrder == ColumnSortOrder.Descending;
                return false;
            }
        }

        void LoadImages()
        {
            // The order fixes the image indexes 0 to 3 that the status and star image combos refer
            // to in InitializeComponent.
            images.AddImage(Properties.Resources.StatusOk);
            images.AddImage(Properties.Resources.StatusFailed);
            images.AddImage(Properties.Resources.StarOn);
            images.AddImage(Properties.Resources.StarOff);
        }

        void MigrateGridLayout()
        {
            // Captions are reassigned on every start, after RestoreLayout, so they come from
            // HistoryText rather than from whatever the stored layout applied.
            startedColumn.Caption = HistoryText.StartedCaption;
            statusColumn.Caption = HistoryText.WhenText;
            starColumn.Caption = HistoryText.StarCaption;
            bool migrated;
            try
            {
                // A failed settings read counts as not migrated, so the migration runs.
                migrated = host.Settings.Get<int>(GridVersionKey, null) >= GridLayoutVersion;
            }
            catch (Exception)
            {
                migrated = false;
            }
            if (migrated)
                return;
            bool hadLayout;
            try
            {
                hadLayout = !string.IsNullOrEmpty(host.Settings.Get<string>(GridLayoutKey, null));
            }
            catch (Exception)
            {
                hadLayout = false;
            }
            layoutRestoring = true;
            try
            {
                // Only a stored layout is changed: the status column moves to position 1 and the
                // start-time column to 2, or to 1 when status is hidden. The version is written
                // even without a stored layout, so a new install never migrates.
                if (hadLayout)
                {
                    if (statusColumn.Visible)
                        statusColumn.VisibleIndex = 1;
                    if (startedColumn.Visible)
                        startedColumn.VisibleIndex = statusColumn.Visible ? 2 : 1;
                }
                try
                {
                    host.Settings.Set(GridVersionKey, GridLayoutVersion, null);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                layoutRestoring = false;
            }
            // layoutRestoring muted the change events above, so the migrated layout is scheduled
            // for saving through the timer here.
            if (hadLayout)
            {
                layoutDirty = true;
                layoutTimer.Stop();
                layoutTimer.Start();
            }
        }

        internal static string StatusTooltip(HistoryListItem item)
        {
            // The record's own status text wins; without one the Correct flag chooses between the
            // failed and correct texts.
            if (item == null)
                return string.Empty;
            string status = item.Record.Status;
            if (!string.IsNullOrEmpty(status))
                return status;
            if (!item.Correct)
                return HistoryText.FailedStatus;
            return HistoryText.CorrectStatus;
        }

        void OnToolTipInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Tooltips exist only for the status and star cells. The object key combines the row
            // handle and a suffix, so each cell counts as a new tooltip target when the mouse
            // moves between rows.
            if (e.SelectedControl != historyGrid)
                return;
            GridHitInfo hit = historyGridView.CalcHitInfo(e.ControlMousePosition);
            if (!hit.InRowCell || hit.RowHandle < 0)
                return;
            HistoryListItem item = historyGridView.GetRow(hit.RowHandle) as HistoryListItem;
            if (item == null)
                return;
            if (hit.Column == statusColumn)
            {
                e.Info = new ToolTipControlInfo(hit.RowHandle.ToString() + HistoryText.StatusTipSuffix, StatusTooltip(item));
                return;
            }
            if (hit.Column == starColumn)
                e.Info = new ToolTipControlInfo(hit.RowHandle.ToString() + HistoryText.StarTipSuffix, item.Starred ? HistoryText.UnstarTip : HistoryText.StarTipText);
        }

        void OnHistoryMouseDown(object sender, MouseEventArgs e)
        {
            // The grid is not editable, so a left press on a star cell toggles it directly. A
            // negative row handle, such as the auto-filter row's, is ignored.
            if (e.Button != MouseButtons.Left)
                return;
            GridHitInfo hit = historyGridView.CalcHitInfo(e.Location);
            if (!hit.InRowCell || hit.Column != starColumn || hit.RowHandle < 0)
                return;
            HistoryListItem item = historyGridView.GetRow(hit.RowHandle) as HistoryListItem;
            if (item != null)
                ToggleStarOf(item);
        }

        public void ToggleStarOf(HistoryListItem item)
        {
            // Passes null note and tags with the flipped star flag of the record.
            if (item == null)
                return;
            Annotate(item.Record, null, null, !item.Record.Starred);
        }

        public ManageHistoryDialog CreateManageDialog()
        {
            return new ManageHistoryDialog(host);
        }

        public HistoryListItem ItemAt(int visibleIndex)
        {
            return historyGridView.GetRow(historyGridView.GetVisibleRowHandle(visibleIndex)) as HistoryListItem;
        }

        public string StatusTooltipOf(HistoryListItem item)
        {
            return StatusTooltip(item);
        }

        public IList<string> VisibleCaptions
        {
            get
            {
                List<string> captions = new List<string>();
                foreach (GridColumn column in historyGridView.VisibleColumns)
                    captions.Add(column.Caption);
                return captions;
            }
        }

        // ---- Notes, tags and stars ----

        public int PendingEdits { get { return Volatile.Read(ref pendingEdits); } }
        public bool StarChecked { get { return notesStarCheck.Checked; } }
        public string TagsText { get { return notesTagsEdit.Text; } }
        public string NoteText { get { return noteEdit.Text; } }

        public IList<string> TagTexts
        {
            get { return tagsEdit.Properties.Items.Cast<CheckedListBoxItem>().Select(i => i.Value as string ?? i.Description).ToList(); }
        }

        public bool NotesEditable { get { return noteEdit.Enabled; } }
        public bool SaveNotesEnabled { get { return saveNotesButton.Enabled; } }

        void ShowNotes(HistoryRecord record)
        {
            // The editors are filled under showingNotes so their change events neither enable Save
            // nor write the star back. With no record every editor is cleared and disabled, and
            // Save always starts disabled.
            showingNotes = true;
            try
            {
                bool hasRecord = record != null;
                notesStarCheck.Enabled = notesTagsEdit.Enabled = noteEdit.Enabled = hasRecord;
                notesStarCheck.Checked = hasRecord && record.Starred;
                notesTagsEdit.Text = hasRecord ? string.Join(HistoryText.TagSeparator, record.Tags ?? new List<string>()) : string.Empty;
                noteEdit.Text = hasRecord ? record.Note ?? string.Empty : string.Empty;
                saveNotesButton.Enabled = false;
            }
            finally
            {
                showingNotes = false;
            }
        }

        void OnNotesEdited(object sender, EventArgs e)
        {
            // Tag and note edits only enable Save; nothing is written until SaveNotes.
            if (showingNotes || shownRecord == null)
                return;
            saveNotesButton.Enabled = true;
        }

        void OnNotesStarChanged(object sender, EventArgs e)
        {
            // Unlike tags and note, a star change is written to the store immediately.
            if (showingNotes || shownRecord == null)
                return;
            Annotate(shownRecord, null, null, notesStarCheck.Checked);
        }

        void OnSaveNotesClick(object sender, EventArgs e)
        {
            SaveNotes();
        }

        public void SaveNotes()
        {
            // The note is trimmed and the tags are parsed with ParseTags before writing; the star
            // is passed as null.
            if (shownRecord == null)
                return;
            Annotate(shownRecord, (noteEdit.Text ?? string.Empty).Trim(), ParseTags(notesTagsEdit.Text), null);
        }

        public void TypeNotes(string tags, string note)
        {
            // Not under showingNotes, so it enables Save just as typing does.
            notesTagsEdit.Text = tags ?? string.Empty;
            noteEdit.Text = note ?? string.Empty;
        }

        public static List<string> ParseTags(string text)
        {
            // Splits on commas and semicolons, trims, drops blanks and keeps the first spelling of
            // case-insensitive duplicates: "sql, Prod;prod,, x " gives sql, Prod and x.
            List<string> tags = new List<string>();
            foreach (string part in (text ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string tag = part.Trim();
                if (tag.Length > 0 && !tags.Any(t => string.Equals(t, tag, StringComparison.CurrentCultureIgnoreCase)))
                    tags.Add(tag);
            }
            return tags;
        }

        void Annotate(HistoryRecord record, string note, List<string> tags, bool? starred)
        {
            // Does nothing without a store or record. The id is captured so the write targets this
            // record even if the selection moves on.
            HistoryStore s = store;
            if (s == null || record == null)
                return;
            string id = record.Id;
            Interlocked.Increment(ref pendingEdits);
            // Save is disabled straight away when the record being written is the one shown, so a
            // second click cannot queue the same edit twice.
            if (shownRecord != null && shownRecord.Id == id)
                saveNotesButton.Enabled = false;
            Task.Run(() => { s.Annotate(id, note, tags, starred); }).ContinueWith(t => AfterUiPump(delegate
            {
                // Decremented before the disposal and store checks, so PendingEdits returns to
                // zero even for writes whose results are ignored.
                Interlocked.Decrement(ref pendingEdits);
                if (IsDisposed || s != store)
                    return;
                if (t.IsFaulted)
                {
                    string message = HistoryText.AnnotateFailedPrefix + t.Exception.GetBaseException().Message;
                    try
                    {
                        host.Log.Warn(HistoryText.AnnotateFailedLog + t.Exception.GetBaseException().GetType().Name);
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        host.Ui.ShowMessage(message, MessageKind.Error);
                    }
                    catch (Exception)
                    {
                    }
                    // After a failure the notes are refilled from the record in memory, which
                    // discards the edits that did not save.
                    ShowNotes(shownRecord);
                    return;
                }
                // On success the tag domain may have grown, so the filters are rebuilt, and the
                // list is requeried with scroll kept so the new star or tags show.
                keepScrollPosition = true;
                RebuildFilterDomains();
                RunQuery();
                if (shownRecord != null && shownRecord.Id == id)
                    ShowNotes(shownRecord);
            }));
        }

        // ---- Summary ----

        public bool SummaryOpen { get { return summaryOpen; } }

        public SummaryPanel Summary { get { return summaryPanel; } }

        public int SummariesShown { get; private set; }

        void OnSummaryClick(object sender, EventArgs e)
        {
            ShowSummary();
        }

        public void ShowSummary()
        {
            // Needs a loaded store; a second call while open does nothing.
            if (store == null || summaryOpen || IsDisposed)
                return;
            summaryOpen = true;
            mainSplit.Visible = false;
            summaryPanel.Visible = true;
            FireStateChanged();
            LoadSummary();
        }

        public void CloseSummary()
        {
            if (!summaryOpen)
                return;
            summaryOpen = false;
            // Bumping the generation makes any summary still being computed discard itself when it
            // returns.
            Interlocked.Increment(ref summaryGeneration);
            summaryPanel.Visible = false;
            mainSplit.Visible = true;
            FireStateChanged();
            historyGrid.Focus();
        }

        void LoadSummary()
        {
            HistoryStore s = store;
            if (s == null || !summaryOpen)
                return;
            // Uses the same filter as the list and captures the scope text now, so it describes
            // the filter the summary was built from. Failures are only logged, and the panel keeps
            // its previous content.
            long generation = Interlocked.Increment(ref summaryGeneration);
            HistoryQuery query = FilterState.ToQuery(DateTime.Now, LocalToUtc);
            string scope = SummaryScope();
            Task.Run(() => s.Summarize(query, 10, default(TimeSpan?))).ContinueWith(t => AfterUiPump(delegate
            {
                if (IsDisposed || generation != Interlocked.Read(ref summaryGeneration) || s != store || !summaryOpen)
                    return;
                if (t.IsFaulted)
                {
                    try
                    {
                        host.Log.Warn(HistoryText.SummaryFailedLog + t.Exception.GetBaseException().GetType().Name);
                    }
                    catch (Exception)
                    {
                    }
                    return;
                }
                summaryPanel.ShowSummary(t.Result, scope);
                SummariesShown++;
            }));
        }

        string SummaryScope()
        {
            // Joins the range text, the chosen connection's name (or id) when it is not "any", and
            // FilteredNote when any other filter is set, using middle-dot separators.
            HistoryFilterState filter = FilterState;
            List<string> parts = new List<string> { rangeCombo.Text };
            ConnectionChoice connection = SelectedConnection;
            if (connection != null && !connection.IsAny)
                parts.Add(connection.Name ?? connection.Id);
            if (!string.IsNullOrEmpty(filter.Text) || !string.IsNullOrEmpty(filter.Status) || !string.IsNullOrEmpty(filter.Machine)
                || !string.IsNullOrEmpty(filter.User) || !string.IsNullOrEmpty(filter.RunBy) || !string.IsNullOrEmpty(filter.Environment)
                || filter.SavedResultsOnly || filter.StarredOnly || filter.Tags != null && filter.Tags.Count > 0)
                parts.Add(HistoryText.FilteredNote);
            return string.Join("  \u00b7  ", parts);
        }

        void OnSummaryBack()
        {
            CloseSummary();
        }

        void OnSummaryShowFailed()
        {
            // Every drill-down below copies the current filter, changes one field, and closes the
            // summary before ApplyFilterState; with summaryOpen already false, the query's
            // completion does not reload the summary.
            HistoryFilterState filter = FilterState;
            filter.Status = HistoryText.FailedStatus;
            CloseSummary();
            ApplyFilterState(filter);
        }

        void OnSummaryDay(DateTime day)
        {
            HistoryFilterState filter = FilterState;
            // A custom range with the same day as start and end shows that single day.
            filter.Range = DateRange.Custom;
            filter.CustomFrom = filter.CustomTo = day.Date;
            CloseSummary();
            ApplyFilterState(filter);
        }

        void OnSummaryConnection(string id)
        {
            CloseSummary();
            // ChooseConnection is not under initialising here, so a changed selection requeries
            // through OnConnectionComboChanged; an unknown id leaves the selection and the list
            // unchanged.
            ChooseConnection(id);
        }

        void OnSummaryRunBy(string runBy)
        {
            HistoryFilterState filter = FilterState;
            filter.RunBy = runBy;
            CloseSummary();
            ApplyFilterState(filter);
        }

        void OnSummaryEnvironment(string environment)
        {
            HistoryFilterState filter = FilterState;
            filter.Environment = string.IsNullOrEmpty(environment) ? null : environment;
            CloseSummary();
            ApplyFilterState(filter);
        }

        void OnSummaryExecution(string id)
        {
            CloseSummary();
            // Focuses that execution when it is in the current list, otherwise the first row.
            FocusRecord(id);
        }

        void OnSummaryQuery(string text)
        {
            HistoryFilterState filter = FilterState;
            filter.Text = text;
            CloseSummary();
            ApplyFilterState(filter);
        }

        /// <summary>
        /// Holds what RestoreSession parsed until CompleteLoad can apply it; its Filter starts
        /// empty, with its range set by RestoreSession.
        /// </summary>
        sealed class PendingSession
        {
            public Guid? ProjectId;
            public string ConnectionId;
            public HistoryFilterState Filter = new HistoryFilterState();
        }
    }
}
