/*
 * Deletes history entries for one or all projects, optionally narrowed to one connection and to
 * entries before a chosen day, and compacts the history stores on disk. The constructor starts a
 * background scan that opens a HistoryStore per project that has a history file. When the scan
 * ends, the UI thread fills the project combo, sets _loaded, and starts a size readout and a
 * count. Each filter change starts a new background count, and only the newest result is applied;
 * that result sizes the delete button. Deletion and compaction run on worker tasks over the stores
 * selected at the time and report back through RunOnUi, while _deleting and _compacting keep them
 * apart and lock the filters. Public properties and the Choose, DeleteNow, StartCompact and
 * WaitIdle methods let the dialog be driven without user input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TalnoTo.Contracts;
using TalnoTo.History;

namespace TalnoTo.Modules.QueryHistoric
{
    // The "Manage history" dialog: deletes history entries of the chosen project and connection (everything or
    // older than a day) and compacts the history files on disk.
    public class ManageHistoryDialog : DevExpress.XtraEditors.XtraForm
    {
        public const string AllProjectsText = "All projects";
        public const string AnyConnectionText = "Any connection";

        private readonly IHostServices _services;

        /// <summary>
        /// Stores opened by the scan, in combo order: combo item i (i &gt;= 1) is _projects[i - 1].
        /// The scan thread fills this list and the UI thread reads it, so both go through the lock.
        /// </summary>
        private readonly List<ProjectHistory> _projects = new List<ProjectHistory>();
        /// <summary>
        /// Names of projects whose store failed to open; the scan thread adds to it under its own
        /// lock.
        /// </summary>
        private readonly List<string> _skippedProjects = new List<string>();
        /// <summary>
        /// Kept parallel to comboConnection's items. Index 0 is an empty placeholder standing for
        /// the "(any connection)" item, so a combo index can be used on this list directly.
        /// </summary>
        private List<ConnectionChoice> _connectionChoices = new List<ConnectionChoice> { new ConnectionChoice() };
        /// <summary>
        /// Set on the UI thread once the scan results are in the combo; until then counts, deletion
        /// and compaction are refused.
        /// </summary>
        private bool _loaded;
        private bool _counting;
        private bool _suppressEvents;
        private bool _deleting;
        private bool _compacting;
        /// <summary>
        /// Incremented for each count started; a finished count is applied only if the value it
        /// captured is still the latest.
        /// </summary>
        private long _countGeneration;
        /// <summary>
        /// Results of the last applied count: _wouldDelete sizes the delete button and gates
        /// DeleteNow, it and _resultSets feed Question, and _onDisk is shown as the history total.
        /// </summary>
        private int _wouldDelete;
        private int _resultSets;
        private int _onDisk;
        /// <summary>
        /// Source of the running compaction, or null; RequestCancel cancels it and
        /// OnCompactFinished disposes it.
        /// </summary>
        private CancellationTokenSource _compactCancellation;
        private Task _scanTask = Task.FromResult(0);
        private Task _countTask = Task.FromResult(0);
        private Task _workTask = Task.FromResult(0);
        private Func<string, bool> _confirm;
        private string _lastQuestion;
        /// <summary>
        /// Captured on the constructing thread so RunOnUi can post back before the window handle
        /// exists.
        /// </summary>
        private readonly SynchronizationContext _uiContext;

        private IContainer components;
        private LabelControl labelTitle;
        private LabelControl labelProject;
        private ComboBoxEdit comboProject;
        private LabelControl labelConnection;
        private ComboBoxEdit comboConnection;
        private CheckEdit checkEverything;
        private CheckEdit checkOlderThan;
        private DateEdit dateOlderThan;
        private LabelControl labelMessage;
        private LabelControl labelHint;
        private LabelControl labelDeleteResult;
        private MarqueeProgressBarControl progressDelete;
        private SimpleButton buttonDelete;
        private LabelControl labelSeparator;
        private LabelControl labelCompactTitle;
        private LabelControl labelCompactInfo;
        private LabelControl labelCompactResult;
        private ProgressBarControl progressCompact;
        private SimpleButton buttonCompact;
        private SimpleButton buttonCancelCompact;
        private SimpleButton buttonClose;

        public ManageHistoryDialog(IHostServices services)
        {
            _services = services;
            InitializeComponent();
            _uiContext = SynchronizationContext.Current;

            // Setting SelectedIndex raises SelectedIndexChanged, which would otherwise run
            // OnFilterChanged on a half-built dialog; the finally clears the flag even if a setter
            // throws.
            _suppressEvents = true;
            try
            {
                // Preset to 30 days back; it only takes effect once "Older than" is checked.
                dateOlderThan.DateTime = DateTime.Today.AddDays(-30);
                dateOlderThan.Enabled = false;
                comboProject.Properties.Items.Add("(all projects)");
                comboProject.SelectedIndex = 0;
                comboConnection.Properties.Items.Add("(any connection)");
                comboConnection.SelectedIndex = 0;
                comboConnection.Enabled = false;
            }
            finally
            {
                _suppressEvents = false;
            }

            // With _loaded still false, this disables the filters, delete and compact until the
            // scan ends.
            UpdateControls();

            // The history files are opened off the dialog thread, the lists are filled back on it.
            _scanTask = Task.Run(() => ScanProjects()).ContinueWith(t => RunOnUi(OnScanFinished));
        }

        // Opens the history file of every project that has one; a project whose file could not be opened is
        // skipped, named in the status line and logged.
        private void ScanProjects()
        {
            IReadOnlyList<ConnectionRef> connections = _services.Projects.GetConnections();
            List<ProjectHistory> found = new List<ProjectHistory>();

            foreach (ProjectChoice choice in ProjectChoices.Projects(connections))
            {
                string folder;
                // A project whose folder lookup throws, or that has no folder, is left out without
                // being reported as skipped.
                try
                {
                    folder = _services.Notes.GetProjectFolder(choice.Id);
                }
                catch (Exception)
                {
                    continue;
                }

                // Only a project whose folder holds the history file under HistoryStore.FolderName
                // is opened; the rest are skipped silently.
                if (string.IsNullOrEmpty(folder) || !File.Exists(Path.Combine(folder, HistoryStore.FolderName, HistoryStore.HistoryFileName)))
                {
                    continue;
                }

                // The entry is added before the store is opened; if Open throws, Store stays null
                // and the filter at the end drops the entry.
                found.Add(new ProjectHistory { Id = choice.Id, Name = choice.Name, Store = null });
                ProjectHistory entry = found[found.Count - 1];
                try
                {
                    // Opened without a progress callback and without a way to cancel.
                    entry.Store = HistoryStore.Open(folder, (Action<double>)null, default(CancellationToken));
                }
                catch (Exception inner)
                {
                    lock (_skippedProjects)
                    {
                        _skippedProjects.Add(choice.Name);
                    }
                    try
                    {
                        // Only the exception type name goes to the log, not its message.
                        _services.Log.Warn("HistoryScan" + inner.GetType().Name);
                    }
                    catch (Exception)
                    {
                        // Logging must never take the dialog down.
                    }
                }
            }

            // The list is replaced in one step under the lock, so SelectedProjects sees either the
            // old list or the complete new one.
            lock (_projects)
            {
                _projects.Clear();
                _projects.AddRange(found.Where(h => h.Store != null));
            }
        }

        /// <summary>
        /// Runs on the UI thread after the scan, whether it succeeded or faulted. It rebuilds the
        /// project combo with the all-projects item first. _loaded must be set before the calls
        /// below, since RefreshCount returns early without it and FillConnections enables the
        /// connection combo only when it is set.
        /// </summary>
        private void OnScanFinished()
        {
            // The dialog may have been closed while the scan ran.
            if (IsDisposed)
            {
                return;
            }

            _suppressEvents = true;
            try
            {
                comboProject.Properties.Items.Clear();
                comboProject.Properties.Items.Add("(all projects)");
                foreach (ProjectHistory h in _projects)
                {
                    comboProject.Properties.Items.Add(h.Name);
                }

                comboProject.SelectedIndex = 0;
            }
            finally
            {
                _suppressEvents = false;
            }

            _loaded = true;
            FillConnections();
            RefreshSizeInfo();
            RefreshCount();
        }

        /// <summary>
        /// Item texts as shown, including the leading all-projects item; ChooseProject searches
        /// these.
        /// </summary>
        public IList<string> ProjectTexts
        {
            get { return comboProject.Properties.Items.Cast<object>().Select(item => item.ToString()).ToList(); }
        }

        public IList<string> ConnectionTexts
        {
            get { return comboConnection.Properties.Items.Cast<object>().Select(item => item.ToString()).ToList(); }
        }

        public bool Ready
        {
            get { return _loaded; }
        }

        /// <summary>
        /// Returns a copy taken under the lock the scan thread writes with.
        /// </summary>
        public IList<string> SkippedProjects
        {
            get { lock (_skippedProjects) { return _skippedProjects.ToList(); } }
        }

        /// <summary>
        /// Index 0, or -1 with nothing selected, means every opened store; a higher index maps to
        /// _projects[index - 1], and an index past the end gives an empty array. Each call returns
        /// a new collection, so callers hold a snapshot.
        /// </summary>
        private IList<ProjectHistory> SelectedProjects
        {
            get
            {
                lock (_projects)
                {
                    int index = comboProject.SelectedIndex;
                    if (index <= 0)
                    {
                        return _projects.ToList();
                    }

                    return index - 1 < _projects.Count ? new ProjectHistory[] { _projects[index - 1] } : new ProjectHistory[0];
                }
            }
        }

        private bool AllProjectsSelected
        {
            get { return comboProject.SelectedIndex <= 0; }
        }

        /// <summary>
        /// Null unless a single project and a real connection (index &gt; 0) are chosen. For
        /// example, a single project with connection index 3 gives _connectionChoices[3].Id.
        /// </summary>
        private string SelectedConnectionId
        {
            get
            {
                int index = comboConnection.SelectedIndex;
                if (!AllProjectsSelected && index > 0 && index < _connectionChoices.Count)
                {
                    return _connectionChoices[index].Id;
                }

                return null;
            }
        }

        /// <summary>
        /// Falls back to the Id when the choice has no name; only Question uses this text.
        /// </summary>
        private string SelectedConnectionName
        {
            get
            {
                int index = comboConnection.SelectedIndex;
                string name;
                if (!AllProjectsSelected && index > 0 && index < _connectionChoices.Count)
                {
                    name = _connectionChoices[index].Name;
                    if (name == null)
                    {
                        return _connectionChoices[index].Id;
                    }
                }
                else
                {
                    name = "(any connection)";
                }

                return name;
            }
        }

        /// <summary>
        /// Null when "Everything" is chosen or the date box is empty; otherwise the chosen day with
        /// its time part dropped.
        /// </summary>
        private DateTime? OlderThanDay
        {
            get
            {
                if (!checkOlderThan.Checked || dateOlderThan.EditValue == null)
                {
                    return null;
                }

                return dateOlderThan.DateTime.Date;
            }
        }

        /// <summary>
        /// The cutoff is midnight at the start of the chosen local day, converted to UTC. In a zone
        /// at UTC+2, for example, the chosen day starts at 22:00 UTC on the previous day. Without a
        /// cutoff, ToUtc is left unset.
        /// </summary>
        private HistoryQuery BuildQuery()
        {
            HistoryQuery query = new HistoryQuery { ConnectionId = SelectedConnectionId };
            if (OlderThanDay.HasValue)
            {
                query.ToUtc = DateTime.SpecifyKind(OlderThanDay.Value, DateTimeKind.Local).ToUniversalTime();
            }

            return query;
        }

        // Connections are only offered when exactly one project is chosen.
        private void FillConnections()
        {
            _suppressEvents = true;
            try
            {
                IList<ProjectHistory> selected = SelectedProjects;
                List<ConnectionChoice> choices;
                if (!AllProjectsSelected && selected.Count == 1)
                {
                    // Store is non-null here because the scan dropped the entries without one.
                    choices = ProjectChoices.Connections(_services.Projects.GetConnections(), selected[0].Id, selected[0].Store.GetFacets());
                }
                else
                {
                    choices = new List<ConnectionChoice>();
                    choices.Add(new ConnectionChoice());
                }

                _connectionChoices = choices;
                comboConnection.Properties.Items.Clear();
                comboConnection.Properties.Items.Add("(any connection)");
                for (int i = 1; i < _connectionChoices.Count; i++)
                {
                    // Shows the name, or the Id if there is none, plus " (removed)" for choices
                    // flagged Removed.
                    comboConnection.Properties.Items.Add((_connectionChoices[i].Name ?? _connectionChoices[i].Id) + (_connectionChoices[i].Removed ? " (removed)" : string.Empty));
                }

                comboConnection.SelectedIndex = 0;
                // Enabled only once loaded, with a single project and at least one real
                // connection.
                comboConnection.Enabled = _loaded && !AllProjectsSelected && _connectionChoices.Count > 1;
            }
            finally
            {
                _suppressEvents = false;
            }
        }

        /// <summary>
        /// Shared by both combos and both radio checks. A project change rebuilds the connection
        /// list first, so the count uses the reset connection. Toggling the radio pair fires
        /// CheckedChanged on both checks and so starts two counts; the generation check keeps only
        /// the second.
        /// </summary>
        private void OnFilterChanged(object sender, EventArgs e)
        {
            if (_suppressEvents || IsDisposed)
            {
                return;
            }

            if (sender == comboProject)
            {
                FillConnections();
            }

            // The date box follows the "Older than" radio.
            dateOlderThan.Enabled = checkOlderThan.Checked;
            labelDeleteResult.Text = string.Empty;
            RefreshCount();
        }

        /// <summary>
        /// A date edit leaves the connection list alone and only clears the last result and
        /// recounts.
        /// </summary>
        private void OnDateChanged(object sender, EventArgs e)
        {
            if (_suppressEvents || IsDisposed)
            {
                return;
            }

            labelDeleteResult.Text = string.Empty;
            RefreshCount();
        }

        /// <summary>
        /// Matches the shown texts ignoring case, then sets SelectedIndex, which fires
        /// OnFilterChanged like a user choice. Returns false and changes nothing when no text
        /// matches.
        /// </summary>
        public bool ChooseProject(string name)
        {
            int index = ProjectTexts.ToList().FindIndex(text => string.Equals(text, name, StringComparison.CurrentCultureIgnoreCase));
            if (index < 0)
            {
                return false;
            }

            comboProject.SelectedIndex = index;
            return true;
        }

        /// <summary>
        /// Works like ChooseProject over the connection texts, which include any " (removed)"
        /// suffix.
        /// </summary>
        public bool ChooseConnection(string name)
        {
            int index = ConnectionTexts.ToList().FindIndex(text => string.Equals(text, name, StringComparison.CurrentCultureIgnoreCase));
            if (index < 0)
            {
                return false;
            }

            comboConnection.SelectedIndex = index;
            return true;
        }

        public void ChooseEverything()
        {
            checkEverything.Checked = true;
        }

        /// <summary>
        /// Checking the radio starts one count; a changed date starts another through
        /// OnDateChanged, and only the later one is applied.
        /// </summary>
        public void ChooseOlderThan(DateTime day)
        {
            checkOlderThan.Checked = true;
            dateOlderThan.DateTime = day;
        }

        public string MessageText
        {
            get { return labelMessage.Text; }
        }

        public int WouldDelete
        {
            get { return _wouldDelete; }
        }

        public int OnDisk
        {
            get { return _onDisk; }
        }

        public string DeleteButtonText
        {
            get { return buttonDelete.Text; }
        }

        public bool DeleteEnabled
        {
            get { return buttonDelete.Enabled; }
        }

        public string DeleteResultText
        {
            get { return labelDeleteResult.Text; }
        }

        /// <summary>
        /// For example, 1 gives "1 entry" and 1234 gives "1,234 entries" under an English culture.
        /// </summary>
        private static string EntriesText(int value)
        {
            return value.ToString("N0", CultureInfo.CurrentCulture) + (value == 1 ? " entry" : " entries");
        }

        // Counts off the dialog thread what a deletion would take out; only the newest count is shown.
        private void RefreshCount()
        {
            if (!_loaded || IsDisposed)
            {
                return;
            }

            // The generation, targets and query are all taken on the UI thread before the task
            // starts, so the worker reads no controls.
            long checkGeneration = Interlocked.Increment(ref _countGeneration);
            IList<ProjectHistory> targets = SelectedProjects;
            HistoryQuery query = BuildQuery();
            bool noDate = checkOlderThan.Checked && dateOlderThan.EditValue == null;

            labelMessage.Text = "Counting the deletable entries ...";
            _counting = true;
            // Disabled at once, so no deletion can start from an outdated count while the new one
            // runs.
            buttonDelete.Enabled = false;

            _countTask = Task.Run(() =>
            {
                int total = 0;
                int records = 0;
                int resultSets = 0;
                foreach (ProjectHistory target in targets)
                {
                    HistoryStore store = target.Store;
                    HistoryQuery q = noDate ? new HistoryQuery { ConnectionId = AnyConnectionText } : query;
                    HistoryMatchCount count = store.CountMatching(q);
                    total += count.Total;
                    records += count.Records;
                    resultSets += count.ResultSets;
                }

                return new int[] { total, records, resultSets };
            }).ContinueWith(t => RunOnUi(() =>
            {
                // A count overtaken by a newer RefreshCount, or finishing after the dialog closed,
                // is dropped without touching _counting, which the newest count clears.
                if (checkGeneration != Interlocked.Read(ref _countGeneration) || IsDisposed)
                {
                    return;
                }

                _counting = false;
                // On failure the previous numbers stay and UpdateControls is not called, so the
                // delete button stays disabled.
                if (t.IsFaulted)
                {
                    labelMessage.Text = "Counting failed: " + t.Exception.GetBaseException().Message;
                    return;
                }

                // Each figure is summed over the targets; for example, two stores with Records 10
                // and 5 give _wouldDelete 15.
                _onDisk = t.Result[0];
                _wouldDelete = t.Result[1];
                _resultSets = t.Result[2];
                labelMessage.Text = "In the history: " + EntriesText(_onDisk) + " (to delete: " + EntriesText(_wouldDelete) + ")";
                if (_skippedProjects.Count > 0)
                {
                    labelMessage.Text += " — " + string.Join(", ", SkippedProjects) + " could not be counted/deleted.";
                }

                UpdateControls();
            }));
        }

        /// <summary>
        /// Recomputes every enabled and visible state from the flags. Before the scan ends, and
        /// while a deletion or compaction runs, the filters, delete and compact are locked.
        /// </summary>
        private void UpdateControls()
        {
            bool busy = _deleting || _compacting || !_loaded;
            buttonDelete.Enabled = !busy && _wouldDelete > 0;
            buttonDelete.Text = "Delete " + EntriesText(_wouldDelete) + " ...";
            comboProject.Enabled = !busy;
            comboConnection.Enabled = !busy && !AllProjectsSelected && _connectionChoices.Count > 1;
            checkEverything.Enabled = checkOlderThan.Enabled = !busy;
            dateOlderThan.Enabled = !busy && checkOlderThan.Checked;
            buttonCompact.Enabled = !busy;
            buttonCancelCompact.Visible = _compacting;
            progressCompact.Visible = _compacting;
            progressDelete.Visible = _deleting;
        }

        // Replaces the confirmation message box when set.
        public Func<string, bool> Confirm
        {
            get { return _confirm; }
            set { _confirm = value; }
        }

        public string LastQuestion
        {
            get { return _lastQuestion; }
            private set { _lastQuestion = value; }
        }

        /// <summary>
        /// Built from the last applied count, not a fresh one. For example, project P, any
        /// connection, _wouldDelete 1 and _resultSets 1 give "Delete 1 entry in 1 result set of P,
        /// (any connection)?".
        /// </summary>
        public string Question()
        {
            string project = AllProjectsSelected ? "(all projects)" : SelectedProjects.Count == 1 ? SelectedProjects[0].Name : "(all projects)";
            string olderThan = OlderThanDay.HasValue ? " older than " + OlderThanDay.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : string.Empty;
            return "Delete " + EntriesText(_wouldDelete) + " in " + _resultSets.ToString("N0", CultureInfo.CurrentCulture) + " " + (_resultSets == 1 ? "result set" : "result sets") + " of " + project + ", " + SelectedConnectionName + olderThan + "?";
        }

        private void OnDeleteClick(object sender, EventArgs e)
        {
            DeleteNow();
        }

        /// <summary>
        /// Asks through Confirm when it is set, otherwise through a Yes/No box with No as the
        /// default. LastQuestion is stored before asking, even if the answer is no.
        /// </summary>
        public void DeleteNow()
        {
            if (!_loaded || _deleting || _compacting || _wouldDelete <= 0)
            {
                return;
            }

            string question = Question();
            LastQuestion = question;
            Func<string, bool> confirm = Confirm;
            if (!(confirm != null ? confirm(question) : XtraMessageBox.Show(this, question, "Delete entries", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes))
            {
                return;
            }

            // Targets and query come from the selection current after the answer. The worker sums
            // DeleteMatching over each store, and its result is the deleted count shown below.
            IList<ProjectHistory> targets = SelectedProjects;
            HistoryQuery query = BuildQuery();
            _deleting = true;
            labelDeleteResult.Text = "Deleting ...";
            UpdateControls();
            _workTask = Task.Run(() => targets.Sum(target => target.Store.DeleteMatching(query))).ContinueWith(t => RunOnUi(() =>
            {
                _deleting = false;
                if (IsDisposed)
                {
                    return;
                }

                // Whatever the outcome, the count and size info are re-read afterwards.
                if (t.IsFaulted)
                {
                    try
                    {
                        _services.Log.Warn("Deleting history entries failed: " + t.Exception.GetBaseException().GetType().Name);
                    }
                    catch (Exception)
                    {
                        // Logging must never take the dialog down.
                    }

                    labelDeleteResult.Text = "Deleting failed: " + t.Exception.GetBaseException().Message;
                }
                else
                {
                    labelDeleteResult.Text = "Deleted " + EntriesText(t.Result) + ".";
                }

                UpdateControls();
                RefreshCount();
                RefreshSizeInfo();
            }));
        }

        /// <summary>
        /// Uses 1024-based units with the current culture's separator: 1023 gives "1023 B", 1536
        /// gives "1.5 KB", 1048576 gives "1.0 MB", and gigabytes get two decimals.
        /// </summary>
        public static string SizeText(long bytes)
        {
            if (bytes < 1024L)
            {
                return bytes.ToString() + " B";
            }

            if (bytes < 1048576L)
            {
                return (bytes / 1024d).ToString("0.0", CultureInfo.CurrentCulture) + " KB";
            }

            if (bytes < 1073741824L)
            {
                return (bytes / 1048576d).ToString("0.0", CultureInfo.CurrentCulture) + " MB";
            }

            return (bytes / 1073741824d).ToString("0.00", CultureInfo.CurrentCulture) + " GB";
        }

        public string InfoText
        {
            get { return labelCompactInfo.Text; }
        }

        public string ResultText
        {
            get { return labelCompactResult.Text; }
        }

        public bool CompactRunning
        {
            get { return _compacting; }
        }

        public bool CancelVisible
        {
            get { return buttonCancelCompact.Visible; }
        }

        public bool ProgressVisible
        {
            get { return progressCompact.Visible; }
        }

        public int ProgressPosition
        {
            get { return progressCompact.Position; }
        }

        public bool StartEnabled
        {
            get { return buttonCompact.Enabled; }
        }

        /// <summary>
        /// Runs on the UI thread over the current selection. Each store counts as its main file
        /// plus the extra files SizeOnDisk reports, so stores with 2 and 0 extra files give 4
        /// files.
        /// </summary>
        private void RefreshSizeInfo()
        {
            long bytes = 0L;
            int files = 0;
            int extraFiles = 0;
            foreach (ProjectHistory project in SelectedProjects)
            {
                bytes += project.Store.SizeOnDisk(out extraFiles);
                files += extraFiles + 1;
            }

            labelCompactInfo.Text = "History size on disk: " + SizeText(bytes) + " in " + files.ToString() + (files == 1 ? " file." : " files.");
        }

        private void OnCompactClick(object sender, EventArgs e)
        {
            StartCompact();
        }

        private void OnCancelCompactClick(object sender, EventArgs e)
        {
            RequestCancel();
        }

        /// <summary>
        /// Refused until loaded and while a deletion or compaction runs. The stores are compacted
        /// one after another on a worker, and their results are summed into one CompactResult.
        /// </summary>
        public void StartCompact()
        {
            if (!_loaded || _compacting || _deleting)
            {
                return;
            }

            IList<ProjectHistory> targets = SelectedProjects;
            // A fresh source for each run; the continuation receives this instance, so it disposes
            // the source of its own run.
            CancellationTokenSource cancellation = new CancellationTokenSource();
            _compactCancellation = cancellation;
            _compacting = true;
            progressCompact.Position = 0;
            labelCompactResult.Text = "Compacting ...";
            UpdateControls();

            // Progress is marshalled to the UI thread and ignored once _compacting is cleared.
            Action<double> report = fraction => RunOnUi(() =>
            {
                if (_compacting)
                {
                    progressCompact.Position = (int)Math.Min(100d, fraction * 100d);
                }
            });

            _workTask = Task.Run(() =>
            {
                long before = 0L;
                long after = 0L;
                int kept = 0;
                int removed = 0;
                for (int index = 0; index < targets.Count; index++)
                {
                    int current = index;
                    // Each store gets an equal share of the bar. With 4 stores, store index 1 at
                    // 0.5 gives (1 + 0.5) / 4 = 0.375, which shows as 37 after the int cast.
                    CompactResult result = targets[index].Store.Compact(progress => report((current + progress) / targets.Count), cancellation.Token);
                    before += result.BytesBefore;
                    after += result.BytesAfter;
                    kept += result.RecordsKept;
                    removed += result.RecordsRemoved;
                }

                return new CompactResult { BytesBefore = before, BytesAfter = after, RecordsKept = kept, RecordsRemoved = removed };
            }).ContinueWith(t => RunOnUi(() => OnCompactFinished(t, cancellation)));
        }

        /// <summary>
        /// Reads the field once, so a clear in OnCompactFinished cannot null it between the check
        /// and the call; does nothing when no compaction runs.
        /// </summary>
        public void RequestCancel()
        {
            CancellationTokenSource cancellation = _compactCancellation;
            if (cancellation != null)
            {
                cancellation.Cancel();
            }
        }

        /// <summary>
        /// Runs on the UI thread. The source is disposed first, and the field is cleared only if it
        /// still refers to this source.
        /// </summary>
        private void OnCompactFinished(Task<CompactResult> task, CancellationTokenSource cancellation)
        {
            cancellation.Dispose();
            if (_compactCancellation == cancellation)
            {
                _compactCancellation = null;
            }

            _compacting = false;
            if (IsDisposed)
            {
                return;
            }

            UpdateControls();
            // Cancellation may arrive as a cancelled task or as a fault wrapping
            // OperationCanceledException; both are reported as cancelled.
            if (task.IsCanceled || task.IsFaulted && task.Exception.GetBaseException() is OperationCanceledException)
            {
                labelCompactResult.Text = "Compaction cancelled.";
                return;
            }

            if (task.IsFaulted)
            {
                labelCompactResult.Text = "Compaction failed: " + task.Exception.GetBaseException().Message;
                return;
            }

            CompactResult result = task.Result;
            // The freed amount is clamped at zero, so a larger after size shows 0 B freed.
            labelCompactResult.Text = "Deleted " + SizeText(result.BytesBefore) + " → " + SizeText(result.BytesAfter) + " (freed " + SizeText(Math.Max(0L, result.BytesBefore - result.BytesAfter)) + "; " + result.RecordsKept.ToString("N0") + " records kept" + (result.RecordsRemoved > 0 ? ", " + result.RecordsRemoved.ToString("N0") + " removed)" : ")");
            RefreshSizeInfo();
            RefreshCount();
        }

        /// <summary>
        /// Closing asks a running compaction to stop but does not wait for it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            RequestCancel();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Every worker continuation goes through here. With a window handle, the action is queued
        /// with BeginInvoke; before the handle exists, it is posted to the context captured in the
        /// constructor; with neither, it runs inline on the calling thread. A disposed dialog drops
        /// the action.
        /// </summary>
        private void RunOnUi(Action action)
        {
            if (IsDisposed)
            {
                return;
            }

            if (IsHandleCreated)
            {
                BeginInvoke(action);
                return;
            }

            if (_uiContext != null)
            {
                _uiContext.Post(state => action(), null);
                return;
            }

            action();
        }

        // Pumps messages until the scan, the count, a deletion and a compaction are all finished, or the time is up.
        public void WaitIdle(int seconds = 60)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < until)
            {
                Application.DoEvents();
                // The extra pump after a short sleep picks up work queued by a finishing step,
                // such as the RefreshCount that a deletion or compaction starts, before the dialog
                // counts as idle.
                if (_scanTask.IsCompleted && _loaded && !_counting && !_deleting && !_compacting)
                {
                    Thread.Sleep(15);
                    Application.DoEvents();
                    if (!_counting && !_deleting && !_compacting)
                    {
                        break;
                    }
                }

                Thread.Sleep(10);
            }

            Application.DoEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The two checks share RadioGroupIndex 1, so they act as one radio pair, with "Everything"
        /// checked at first. The combos and checks route to OnFilterChanged and the date box to
        /// OnDateChanged. buttonClose is the CancelButton, so Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            labelTitle = new LabelControl();
            labelProject = new LabelControl();
            comboProject = new ComboBoxEdit();
            labelConnection = new LabelControl();
            comboConnection = new ComboBoxEdit();
            checkEverything = new CheckEdit();
            checkOlderThan = new CheckEdit();
            dateOlderThan = new DateEdit();
            labelMessage = new LabelControl();
            labelHint = new LabelControl();
            labelDeleteResult = new LabelControl();
            progressDelete = new MarqueeProgressBarControl();
            buttonDelete = new SimpleButton();
            labelSeparator = new LabelControl();
            labelCompactTitle = new LabelControl();
            labelCompactInfo = new LabelControl();
            labelCompactResult = new LabelControl();
            progressCompact = new ProgressBarControl();
            buttonCompact = new SimpleButton();
            buttonCancelCompact = new SimpleButton();
            buttonClose = new SimpleButton();
            ((ISupportInitialize)(comboProject.Properties)).BeginInit();
            ((ISupportInitialize)(comboConnection.Properties)).BeginInit();
            ((ISupportInitialize)(checkEverything.Properties)).BeginInit();
            ((ISupportInitialize)(checkOlderThan.Properties)).BeginInit();
            ((ISupportInitialize)(dateOlderThan.Properties.CalendarTimeProperties)).BeginInit();
            ((ISupportInitialize)(dateOlderThan.Properties)).BeginInit();
            ((ISupportInitialize)(progressDelete.Properties)).BeginInit();
            ((ISupportInitialize)(progressCompact.Properties)).BeginInit();
            SuspendLayout();
            //
            // labelTitle
            //
            labelTitle.Appearance.FontStyleDelta = FontStyle.Bold;
            labelTitle.Appearance.Options.UseFont = true;
            labelTitle.Location = new Point(14, 12);
            labelTitle.Name = "labelTitle";
            labelTitle.Size = new Size(90, 13);
            labelTitle.TabIndex = 0;
            labelTitle.Text = "Delete entries";
            //
            // labelProject
            //
            labelProject.Location = new Point(14, 44);
            labelProject.Name = "labelProject";
            labelProject.Size = new Size(37, 13);
            labelProject.TabIndex = 1;
            labelProject.Text = "Project:";
            //
            // comboProject
            //
            comboProject.Location = new Point(66, 40);
            comboProject.Name = "comboProject";
            comboProject.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboProject.Size = new Size(200, 20);
            comboProject.TabIndex = 2;
            comboProject.ToolTip = "The project whose history entries are deleted.";
            comboProject.SelectedIndexChanged += new EventHandler(OnFilterChanged);
            //
            // labelConnection
            //
            labelConnection.Location = new Point(284, 44);
            labelConnection.Name = "labelConnection";
            labelConnection.Size = new Size(55, 13);
            labelConnection.TabIndex = 3;
            labelConnection.Text = "Connection:";
            //
            // comboConnection
            //
            comboConnection.Location = new Point(350, 40);
            comboConnection.Name = "comboConnection";
            comboConnection.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboConnection.Size = new Size(196, 20);
            comboConnection.TabIndex = 4;
            comboConnection.ToolTip = "Only entries of this connection; choose a single project first.";
            comboConnection.SelectedIndexChanged += new EventHandler(OnFilterChanged);
            //
            // checkEverything
            //
            checkEverything.EditValue = true;
            checkEverything.Location = new Point(12, 70);
            checkEverything.Name = "checkEverything";
            checkEverything.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkEverything.Properties.Caption = "Everything";
            checkEverything.Properties.RadioGroupIndex = 1;
            checkEverything.Size = new Size(534, 20);
            checkEverything.TabIndex = 5;
            checkEverything.CheckedChanged += new EventHandler(OnFilterChanged);
            //
            // checkOlderThan
            //
            checkOlderThan.Location = new Point(12, 96);
            checkOlderThan.Name = "checkOlderThan";
            checkOlderThan.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkOlderThan.Properties.Caption = "Older than";
            checkOlderThan.Properties.RadioGroupIndex = 1;
            checkOlderThan.Size = new Size(112, 20);
            checkOlderThan.TabIndex = 6;
            checkOlderThan.TabStop = false;
            checkOlderThan.CheckedChanged += new EventHandler(OnFilterChanged);
            //
            // dateOlderThan
            //
            dateOlderThan.EditValue = null;
            dateOlderThan.Location = new Point(130, 96);
            dateOlderThan.Name = "dateOlderThan";
            dateOlderThan.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateOlderThan.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateOlderThan.Properties.DisplayFormat.FormatString = "yyyy-MM-dd";
            dateOlderThan.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            dateOlderThan.Properties.EditFormat.FormatString = "yyyy-MM-dd";
            dateOlderThan.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            dateOlderThan.Properties.Mask.EditMask = "yyyy-MM-dd";
            dateOlderThan.Properties.Mask.UseMaskAsDisplayFormat = true;
            dateOlderThan.Size = new Size(120, 20);
            dateOlderThan.TabIndex = 7;
            dateOlderThan.ToolTip = "Entries from before this day are deleted.";
            dateOlderThan.EditValueChanged += new EventHandler(OnDateChanged);
            //
            // labelMessage
            //
            labelMessage.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            labelMessage.Appearance.Options.UseTextOptions = true;
            labelMessage.AutoSizeMode = LabelAutoSizeMode.None;
            labelMessage.Location = new Point(14, 128);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new Size(532, 34);
            labelMessage.TabIndex = 8;
            labelMessage.Text = "Reading the history ...";
            //
            // labelHint
            //
            labelHint.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            labelHint.Appearance.Options.UseTextOptions = true;
            labelHint.AutoSizeMode = LabelAutoSizeMode.None;
            labelHint.Location = new Point(14, 164);
            labelHint.Name = "labelHint";
            labelHint.Size = new Size(532, 32);
            labelHint.TabIndex = 9;
            labelHint.Text = "Deleting entries does not shrink the history files; compact them below to free the disk space.";
            //
            // labelDeleteResult
            //
            labelDeleteResult.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            labelDeleteResult.Appearance.Options.UseTextOptions = true;
            labelDeleteResult.AutoSizeMode = LabelAutoSizeMode.None;
            labelDeleteResult.Location = new Point(14, 200);
            labelDeleteResult.Name = "labelDeleteResult";
            labelDeleteResult.Size = new Size(532, 32);
            labelDeleteResult.TabIndex = 10;
            labelDeleteResult.Text = string.Empty;
            //
            // progressDelete
            //
            progressDelete.EditValue = 0;
            progressDelete.Location = new Point(14, 240);
            progressDelete.Name = "progressDelete";
            progressDelete.Size = new Size(360, 18);
            progressDelete.TabIndex = 11;
            progressDelete.Visible = false;
            //
            // buttonDelete
            //
            buttonDelete.Enabled = false;
            buttonDelete.Location = new Point(386, 236);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new Size(160, 26);
            buttonDelete.TabIndex = 12;
            buttonDelete.Text = "Delete";
            buttonDelete.ToolTip = "Deletes the matching history entries.";
            buttonDelete.Click += new EventHandler(OnDeleteClick);
            //
            // labelSeparator
            //
            labelSeparator.AutoSizeMode = LabelAutoSizeMode.None;
            labelSeparator.LineLocation = LineLocation.Bottom;
            labelSeparator.LineVisible = true;
            labelSeparator.Location = new Point(14, 270);
            labelSeparator.Name = "labelSeparator";
            labelSeparator.Size = new Size(532, 10);
            labelSeparator.TabIndex = 13;
            labelSeparator.Text = string.Empty;
            //
            // labelCompactTitle
            //
            labelCompactTitle.Appearance.FontStyleDelta = FontStyle.Bold;
            labelCompactTitle.Appearance.Options.UseFont = true;
            labelCompactTitle.Location = new Point(14, 288);
            labelCompactTitle.Name = "labelCompactTitle";
            labelCompactTitle.Size = new Size(40, 13);
            labelCompactTitle.TabIndex = 14;
            labelCompactTitle.Text = "Compact";
            //
            // labelCompactInfo
            //
            labelCompactInfo.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            labelCompactInfo.Appearance.Options.UseTextOptions = true;
            labelCompactInfo.AutoSizeMode = LabelAutoSizeMode.None;
            labelCompactInfo.Location = new Point(14, 310);
            labelCompactInfo.Name = "labelCompactInfo";
            labelCompactInfo.Size = new Size(532, 62);
            labelCompactInfo.TabIndex = 15;
            labelCompactInfo.Text = "Reading the history size ...";
            //
            // labelCompactResult
            //
            labelCompactResult.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            labelCompactResult.Appearance.Options.UseTextOptions = true;
            labelCompactResult.AutoSizeMode = LabelAutoSizeMode.None;
            labelCompactResult.Location = new Point(14, 376);
            labelCompactResult.Name = "labelCompactResult";
            labelCompactResult.Size = new Size(532, 34);
            labelCompactResult.TabIndex = 16;
            labelCompactResult.Text = string.Empty;
            //
            // progressCompact
            //
            progressCompact.Location = new Point(14, 414);
            progressCompact.Name = "progressCompact";
            progressCompact.Properties.Maximum = 100;
            progressCompact.Properties.ShowTitle = true;
            progressCompact.Size = new Size(532, 18);
            progressCompact.TabIndex = 17;
            progressCompact.Visible = false;
            //
            // buttonCompact
            //
            buttonCompact.Location = new Point(270, 442);
            buttonCompact.Name = "buttonCompact";
            buttonCompact.Size = new Size(96, 26);
            buttonCompact.TabIndex = 18;
            buttonCompact.Text = "Compact";
            buttonCompact.Click += new EventHandler(OnCompactClick);
            //
            // buttonCancelCompact
            //
            buttonCancelCompact.Location = new Point(372, 442);
            buttonCancelCompact.Name = "buttonCancelCompact";
            buttonCancelCompact.Size = new Size(84, 26);
            buttonCancelCompact.TabIndex = 19;
            buttonCancelCompact.Text = "Cancel";
            buttonCancelCompact.ToolTip = "Stops the compaction.";
            buttonCancelCompact.Visible = false;
            buttonCancelCompact.Click += new EventHandler(OnCancelCompactClick);
            //
            // buttonClose
            //
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new Point(462, 442);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(84, 26);
            buttonClose.TabIndex = 20;
            buttonClose.Text = "Close";
            //
            // ManageHistoryDialog
            //
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonClose;
            ClientSize = new Size(560, 482);
            Controls.Add(buttonClose);
            Controls.Add(buttonCancelCompact);
            Controls.Add(buttonCompact);
            Controls.Add(progressCompact);
            Controls.Add(labelCompactResult);
            Controls.Add(labelCompactInfo);
            Controls.Add(labelCompactTitle);
            Controls.Add(labelSeparator);
            Controls.Add(buttonDelete);
            Controls.Add(progressDelete);
            Controls.Add(labelDeleteResult);
            Controls.Add(labelHint);
            Controls.Add(labelMessage);
            Controls.Add(dateOlderThan);
            Controls.Add(checkOlderThan);
            Controls.Add(checkEverything);
            Controls.Add(comboConnection);
            Controls.Add(labelConnection);
            Controls.Add(comboProject);
            Controls.Add(labelProject);
            Controls.Add(labelTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ManageHistoryDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Manage history";
            ((ISupportInitialize)(comboProject.Properties)).EndInit();
            ((ISupportInitialize)(comboConnection.Properties)).EndInit();
            ((ISupportInitialize)(checkEverything.Properties)).EndInit();
            ((ISupportInitialize)(checkOlderThan.Properties)).EndInit();
            ((ISupportInitialize)(dateOlderThan.Properties.CalendarTimeProperties)).EndInit();
            ((ISupportInitialize)(dateOlderThan.Properties)).EndInit();
            ((ISupportInitialize)(progressDelete.Properties)).EndInit();
            ((ISupportInitialize)(progressCompact.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// One opened history store per project, as ScanProjects found it; Id is the key for the
        /// connection lookups in FillConnections.
        /// </summary>
        private sealed class ProjectHistory
        {
            public Guid Id;
            public string Name;
            public HistoryStore Store;
        }
    }
}
