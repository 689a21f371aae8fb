/*
 * Shows a saved query run as one tab per result set, loads each set's rows in the background the
 * first time its tab is selected, and exports one set or all sets to Excel, CSV or pipe-delimited
 * files. The constructor builds the tabs from the record, and OnShown and tab changes call
 * LoadSelected, which runs the loader off the UI thread and marshals the grid binding and note
 * back. Export runs the prompts on the UI thread, writes files through SavedResultWriter on a pool
 * thread, and hands the outcome to Finish on the UI thread. The exporting flag and the
 * exportCancel source tie the buttons, cancel and progress display to the one export that may run
 * at a time. Public callbacks and Wait methods let tests replace every dialog and wait for
 * background work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraTab;
using TalnoTo.History;
using DevExpress.XtraEditors;

namespace TalnoTo.Modules.QueryHistoric
{
    /// <summary>Shows the result tabs of a saved run and exports them.</summary>
    public class SavedResultsDialog : XtraForm
    {
        /// <summary>Warning about sensitive data in saved results.</summary>
        public const string SensitiveWarning =
            "Saved results can contain sensitive data.";
        /// <summary>
        /// Tab slots in the order the constructor added them, sorted by set index; SelectedInfo and
        /// the test surface look tabs up here.
        /// </summary>
        private readonly List<TabInfo> tabs = new List<TabInfo>();
        /// <summary>
        /// Every load task started by LoadSelected, kept so WaitLoaded can wait on them; guarded by
        /// a lock because WaitLoaded may snapshot it from another thread.
        /// </summary>
        private readonly List<Task> loads = new List<Task>();
        /// <summary>
        /// Starts as an already completed task so ExportTask and WaitExport have something to check
        /// before any export runs.
        /// </summary>
        private Task pending = Task.FromResult(0);
        /// <summary>
        /// Cancellation source of the running export, or null; Finish clears it only when it still
        /// belongs to the export that finished.
        /// </summary>
        private CancellationTokenSource exportCancel;
        /// <summary>
        /// True from the moment an export target is chosen until Finish runs; it gates
        /// UpdateButtons, progress updates and a second Export call.
        /// </summary>
        private bool exporting;
        /// <summary>
        /// Replaced only by a successful export, so a failed or cancelled export leaves the
        /// previous list in place.
        /// </summary>
        private readonly List<string> lastExportFiles = new List<string>();
        public const int MaxRows = 100000;
        private readonly HistoryRecord record;
        private readonly Func<int, LoadedResultSet> loader;
        /// <summary>
        /// A null record gives a dialog with no tabs, so UpdateButtons leaves both export buttons
        /// disabled.
        /// </summary>
        public SavedResultsDialog(HistoryRecord record, Func<int, LoadedResultSet> loader)
        {
            this.record = record;
            this.loader = loader;
            InitializeComponent();
            // An empty name falls back to the unnamed caption in the title and to a short id in
            // ScriptName.
            string name = record == null ? string.Empty : TalnoTo.History.HistoryText.NameOf(record);
            // StartUtc is marked as UTC before conversion so ToLocalTime shifts it even when the
            // stored Kind is Unspecified.
            string date = record == null ? string.Empty
                : DateTime.SpecifyKind(record.StartUtc, DateTimeKind.Utc).ToLocalTime()
                    .ToString(AppText.QueryHistoryDateFormat, CultureInfo.CurrentCulture);
            Text = AppText.SavedResultsTitlePrefix
                   + (string.IsNullOrEmpty(name) ? AppText.SavedResultsUnnamed : Truncate(name, 60))
                   + AppText.SavedResultsTitleSeparator + date;
            // With no name, the file base is at most the first 8 characters of the id, or of the
            // placeholder when the id is null; Substring length is capped by Math.Min so a shorter
            // id is used whole.
            ScriptName = record == null
                ? null
                : (string.IsNullOrEmpty(name)
                    ? (record.Id ?? AppText.SavedResultsIdPlaceholder).Substring(0,
                        Math.Min(8, (record.Id ?? AppText.SavedResultsIdPlaceholder).Length))
                    : name);
            if (record == null)
            {
                UpdateButtons();
                return;
            }
            // Tabs are created in set index order, so tab positions and set indexes can differ
            // whenever indexes are not contiguous from zero.
            foreach (var info in record.Sets.OrderBy(s => s.Index))
            {
                string setName = string.IsNullOrEmpty(info.Name)
                    ? string.Empty : AppText.SavedResultsSetSeparator + info.Name;
                // The caption carries the saved row count from the record, not the count the
                // loader later returns.
                var page = new XtraTabPage
                {
                    Text = AppText.SavedResultsStatementPrefix + (info.Index + 1) + setName
                           + AppText.SavedResultsStatementRowsOpen
                           + info.Rows.ToString(AppText.SavedResultsRowCountFormat,
                                CultureInfo.CurrentCulture)
                           + AppText.SavedResultsStatementRowsClose
                };
                // Grids start empty; rows are bound only when LoadSelected finishes for that tab.
                var grid = new SavedResultGrid { Dock = DockStyle.Fill };
                page.Controls.Add(grid);
                tabPages.TabPages.Add(page);
                tabs.Add(new TabInfo { Page = page, Grid = grid, Info = info });
            }
            UpdateNote();
            UpdateButtons();
        }
        /// <summary>
        /// Flattens line breaks into the space marker, then clips: a 70-character name with max 60
        /// keeps the first 59 characters followed by the ellipsis text; a name of 60 or fewer stays
        /// whole.
        /// </summary>
        private static string Truncate(string s, int max)
        {
            s = (s ?? string.Empty)
                .Replace(AppText.SavedResultsCrLfMarker, AppText.SavedResultsSpaceMarker)
                .Replace(AppText.SavedResultsLfMarker, AppText.SavedResultsSpaceMarker);
            return s.Length <= max ? s : s.Substring(0, max - 1) + AppText.SavedResultsEllipsis;
        }
        /// <summary>
        /// Loads the tab selected when the dialog first appears; later tabs load as the user
        /// switches to them.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadSelected();
        }
        /// <summary>
        /// Loading first sets the tab's loading note, and UpdateNote then shows the newly selected
        /// tab's note.
        /// </summary>
        private void tabPages_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            LoadSelected();
            UpdateNote();
        }
        /// <summary>The tab currently showing its grid, or null if no slot matches.</summary>
        private TabInfo SelectedInfo()
        {
            // Matching is by page reference, so a null SelectedTabPage or a page not created by
            // the constructor yields null.
            return tabs.FirstOrDefault(t => t.Page == tabPages.SelectedTabPage);
        }
        /// <summary>Loads the set of the selected tab in the background, once.</summary>
        public void LoadSelected()
        {
            // Loaded is set before the task starts so repeated selections never start a second
            // load; it stays true after a failure, so a failed tab is not retried.
            TabInfo tab = SelectedInfo();
            if (tab == null || tab.Loaded) return;
            tab.Loaded = true;
            tab.Note = AppText.SavedResultsLoading;
            UpdateNote();
            // The loader runs on a pool thread and the continuation also runs off the UI thread,
            // so all control access is wrapped in apply and marshalled.
            Task next = Task.Run(() => loader(tab.Info.Index)).ContinueWith(done =>
            {
                var apply = new Action(() =>
                {
                    // The dialog may close while a load is running; a disposed form is left
                    // untouched.
                    if (IsDisposed) return;
                    if (done.IsFaulted)
                    {
                        // The failure message is kept on the tab and shown as its note instead of
                        // being thrown.
                        tab.Error = done.Exception.GetBaseException().Message;
                        tab.Note = AppText.SavedResultsLoadFailed + tab.Error;
                    }
                    else
                    {
                        LoadedResultSet set = done.Result;
                        tab.Grid.Bind(set.Table);
                        // A truncated set shows rows bound and total rows, joined by the row
                        // separator; otherwise the total with singular wording only when it is
                        // exactly 1.
                        tab.Note = set.Truncated
                            ? AppText.SavedResultsTruncatedPrefix
                                + set.Table.Rows.Count.ToString(AppText.SavedResultsRowCountFormat,
                                    CultureInfo.CurrentCulture)
                                + AppText.SavedResultsRowSeparator
                                + set.TotalRows.ToString(AppText.SavedResultsRowCountFormat,
                                    CultureInfo.CurrentCulture)
                                + AppText.SavedResultsTruncatedSuffix
                            : set.TotalRows.ToString(AppText.SavedResultsRowCountFormat,
                                    CultureInfo.CurrentCulture)
                              + (set.TotalRows == 1
                                    ? AppText.SavedResultsRowSingular
                                    : AppText.SavedResultsRowPlural);
                    }
                    // UpdateNote shows the note only if this tab is still selected; otherwise it
                    // is seen when the user returns to it.
                    UpdateNote();
                });
                // Before the window handle exists BeginInvoke cannot be used, so the update runs
                // directly on the continuation's thread.
                if (IsHandleCreated) BeginInvoke(apply); else apply();
            });
            // Added after the task is started; WaitLoaded only sees loads that had reached this
            // line.
            lock (loads) { loads.Add(next); }
        }
        /// <summary>Waits for every queued reopen to finish, for tests.</summary>
        public void WaitLoaded()
        {
            // Faults are swallowed because LoadSelected already turns them into tab notes.
            Task[] pending;
            lock (loads) { pending = loads.ToArray(); }
            try { Task.WaitAll(pending); } catch (AggregateException) { }
            // The continuations post their updates with BeginInvoke, so messages are pumped for up
            // to about one second (50 rounds of 20 ms) until no started tab still shows the
            // loading note.
            for (int spin = 0; spin < 50; spin++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
                if (tabs.All(t => !t.Loaded || t.Note != AppText.SavedResultsLoading)) break;
            }
        }
        /// <summary>Note of the current tab.</summary>
        private void UpdateNote()
        {
            TabInfo tab = SelectedInfo();
            // Shows the default note when no tab is selected or the selected tab has no note yet.
            noteLabel.Text = tab == null ? AppText.SavedResultsDefaultNote : (tab.Note ?? AppText.SavedResultsDefaultNote);
        }
        // ---- test surface ----
        /// <summary>Number of set tabs.</summary>
        public int TabCount { get { return tabs.Count; } }
        /// <summary>Caption of a tab.</summary>
        public string TabTitle(int index) { return tabs[index].Page.Text; }
        /// <summary>Note under the tab buttons.</summary>
        public string NoteText { get { return noteLabel.Text; } }
        /// <summary>Index of the active tab.</summary>
        public int SelectedTab
        {
            // Returns -1 when the selected page is not one of the tab slots.
            get { return tabs.FindIndex(t => t.Page == tabPages.SelectedTabPage); }
            // Setting the page raises SelectedPageChanged, which starts that tab's load like a
            // user click would.
            set { tabPages.SelectedTabPage = tabs[value].Page; }
        }
        /// <summary>Number of rows in a tab grid.</summary>
        public int GridRows(int index) { return tabs[index].Grid.RowCount; }
        /// <summary>Number of columns in a tab grid.</summary>
        public int GridColumns(int index) { return tabs[index].Grid.ColumnCount; }
        /// <summary>Text of one grid cell.</summary>
        public string GridCell(int index, int row, int column) { return tabs[index].Grid.CellText(row, column); }
        /// <summary>Whether a tab grid is read-only.</summary>
        public bool GridIsReadOnly(int index) { return tabs[index].Grid.ReadOnlyGrid; }
        /// <summary>Whether a tab grid shows its filter row.</summary>
        public bool GridHasFilterRow(int index) { return tabs[index].Grid.FilterRowVisible; }
        /// <summary>Whether the This Result button is enabled.</summary>
        public bool ExportThisEnabled { get { return exportThis.Enabled; } }
        /// <summary>Whether the All Results button is enabled.</summary>
        public bool ExportAllEnabled { get { return exportAll.Enabled; } }
        /// <summary>Whether Close is enabled.</summary>
        public bool CloseEnabled { get { return closeButton.Enabled; } }
        /// <summary>Warning line.</summary>
        public string WarningText { get { return warningLabel.Text; } }
        /// <summary>Grid slots in tab order.</summary>
        private sealed class TabInfo
        {
            public XtraTabPage Page;
            public SavedResultGrid Grid;
            public SavedSetInfo Info;
            /// <summary>
            /// Means the load has been started, not that rows are bound; the note tells the two
            /// apart.
            /// </summary>
            public bool Loaded;
            public string Note;
            public string Error;
        }
        /// <summary>
        /// The components container owns the bar manager and popup menus; tab pages and grids go
        /// with the control tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>Opens a set by slot index.</summary>
        public Func<int, ResultSetReader> SetOpener { get; set; }
        /// <summary>Script name for file names, or a row id.</summary>
        public string ScriptName { get; set; }
        /// <summary>Save path and file type prompt; null shows a save dialog outright.</summary>
        public Func<string, string, string> FilePrompt { get; set; }
        /// <summary>Destination folder prompt; null shows the system folder browser outright.</summary>
        public Func<string> FolderPrompt { get; set; }
        /// <summary>Confirmation warning before an export starts; null asks through a message box.</summary>
        public Action<string, string, Action> AskToOpen { get; set; }
        /// <summary>Error notification; null shows a message box after a failed export.</summary>
        public Action<string> ShowError { get; set; }
        /// <summary>Opens an exported file or folder with its default handler; null runs Process.Start.</summary>
        public Action<string> TargetLauncher { get; set; }
        /// <summary>Full paths of the files the last export wrote.</summary>
        public List<string> LastExportFiles
        {
            get { return lastExportFiles; }
        }
        /// <summary>True while an export is running.</summary>
        public bool Exporting
        {
            get { return exporting; }
        }
        /// <summary>Task of the last export.</summary>
        public Task ExportTask
        {
            get { return pending; }
        }
        private void UpdateButtons()
        {
            // Export buttons need at least one tab and no export in progress; cancel and progress
            // are shown only during an export, and Close stays available throughout.
            bool idle = tabs.Count > 0 && !exporting;
            exportThis.Enabled = idle;
            exportAll.Enabled = idle;
            cancel.Visible = exporting;
            progress.Visible = exporting;
            closeButton.Enabled = true;
        }
        private void exportThis_Click(object sender, EventArgs e)
        {
            // The format menu opens just below the button's bottom-left corner.
            popupThis.ShowPopup(exportThis.PointToScreen(new Point(0, exportThis.Height)));
        }
        private void exportAll_Click(object sender, EventArgs e)
        {
            popupAll.ShowPopup(
                exportAll.PointToScreen(new Point(0, exportAll.Height)));
        }
        private void thisExcel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExportThis(SavedExportFormat.Excel);
        }
        private void thisCsv_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExportThis(SavedExportFormat.Csv);
        }
        private void thisPipe_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExportThis(SavedExportFormat.Pipe);
        }
        private void allExcel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExportAll(SavedExportFormat.Excel);
        }
        private void allCsv_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExportAll(SavedExportFormat.Csv);
        }
        private void allPipe_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExportAll(SavedExportFormat.Pipe);
        }
        private void cancel_Click(object sender, EventArgs e)
        {
            RequestCancelExport();
        }
        /// <summary>Cancels a running export; files finished stay on disk.</summary>
        public void RequestCancelExport()
        {
            // Read once into a local so the null check and Cancel use the same source even if
            // Finish clears the field in between.
            CancellationTokenSource source = exportCancel;
            if (source != null) source.Cancel();
        }
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closing requests cancellation but does not wait; Finish later finds the form
            // disposed and returns after resetting its state.
            RequestCancelExport();
            base.OnFormClosing(e);
        }
        /// <summary>Exports only the current set.</summary>
        public void ExportThis(SavedExportFormat format)
        {
            Export(format, false);
        }
        /// <summary>Exports every set into one workbook or one folder.</summary>
        public void ExportAll(SavedExportFormat format)
        {
            Export(format, true);
        }
        /// <summary>Confirms the sensitive-data warning; via callback, or a message box when none set.</summary>
        private bool PromptWarning()
        {
            // The callback, when set, replaces the message box entirely; only OK proceeds.
            Func<bool> prompt = WarningPrompt;
            if (prompt != null) return prompt();
            return XtraMessageBox.Show(this, AppText.SavedResultsWarning,
                AppText.MsgTitleSmartSqlPlus,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }
        /// <summary>Picks the export path; via callback, or the save dialog when none set.</summary>
        private string PromptFile(string defaultName, SavedExportFormat format)
        {
            // The extension comes from the writer so the prompt and the written file agree; the
            // callback receives it with its leading dot.
            Func<string, string, string> prompt = FilePrompt;
            string extension = SavedResultWriter.Extension(format);
            if (prompt != null) return prompt(defaultName, extension);
            saveDialog.FileName = defaultName;
            // The save dialog expects DefaultExt without a dot.
            saveDialog.DefaultExt = extension.TrimStart('.');
            saveDialog.Filter = format == SavedExportFormat.Excel ? AppText.SavedResultsFilterExcel
                : format == SavedExportFormat.Csv ? AppText.SavedResultsFilterCsv : AppText.SavedResultsFilterPipe;
            // Cancelling the dialog returns null, which makes Export stop before any state
            // changes.
            return saveDialog.ShowDialog(this) == DialogResult.OK ? saveDialog.FileName : null;
        }
        /// <summary>Picks the destination folder; via callback, or the folder browser when none set.</summary>
        private string PromptFolder()
        {
            Func<string> prompt = FolderPrompt;
            if (prompt != null) return prompt();
            return folderDialog.ShowDialog(this) == DialogResult.OK
                ? folderDialog.SelectedPath : null;
        }
        private void Export(SavedExportFormat format, bool all)
        {
            // Silently ignored while exporting, without an opener, or with no tabs.
            if (exporting || SetOpener == null || tabs.Count == 0) return;
            if (!PromptWarning()) return;
            string baseName = string.IsNullOrWhiteSpace(ScriptName) ? AppText.SavedResultsDefaultExportBase : ScriptName;
            // For a single export the selected tab is used, or the first tab when none is
            // selected.
            List<TabInfo> chosen = all ? tabs.ToList() : new List<TabInfo> { SelectedInfo() ?? tabs[0] };
            var exportSets = new List<SavedExportSet>();
            foreach (TabInfo tab in chosen)
            {
                // Copied into a local per iteration so each Open delegate opens its own set index.
                int index = tab.Info.Index;
                exportSets.Add(new SavedExportSet
                {
                    Name = string.IsNullOrEmpty(tab.Info.Name)
                        ? AppText.SavedResultsStatementPrefix + (index + 1) : tab.Info.Name,
                    Open = () => SetOpener(index)
                });
            }
            // Clamped to at least 1 so the progress division below cannot divide by zero when the
            // saved counts sum to 0.
            long totalRows = Math.Max(1L, chosen.Sum(t => t.Info.Rows));
            // Excel puts all sets into one workbook file; CSV and pipe exports of all sets write
            // one file per set into a chosen folder.
            bool inFolder = all && format != SavedExportFormat.Excel;
            string target;
            if (inFolder)
                target = PromptFolder();
            else
            {
                // A workbook name is the cleaned script name plus the workbook suffix; a single
                // set is named from the base, its 1-based statement number and its set name.
                string defaultName = all
                    ? SavedResultWriter.SafeFileName(baseName) + SavedResultsFileNaming.WorkbookSuffix
                    : SavedResultWriter.ResultFileName(baseName, chosen[0].Info.Index + 1,
                        exportSets[0].Name);
                target = PromptFile(defaultName, format);
            }
            // Nothing has been changed yet, so a cancelled prompt needs no cleanup.
            if (target == null) return;
            // A new source per export; Finish disposes it, and exportCancel points at it only
            // while it is current.
            var cancel = new CancellationTokenSource();
            exportCancel = cancel;
            exporting = true;
            progress.Properties.Maximum = 100;
            progress.Position = 0;
            UpdateButtons();
            noteLabel.Text = AppText.SavedResultsExportInProgress;
            CancellationToken token = cancel.Token;
            // The writer calls this from the pool thread; the value is scaled against totalRows,
            // so 250 with 1,000 rows shows 25, and anything past 1,000 stays at 100.
            Action<long> onBytes = bytes =>
            {
                BeginOnUi(() =>
                {
                    // Updates that arrive after Finish has reset exporting are dropped so the
                    // hidden bar is not moved.
                    if (exporting) progress.Position = (int)Math.Min(100L, bytes * 100L / totalRows);
                });
            };
            Task next = Task.Run(() =>
            {
                var files = new List<string>();
                long rows;
                if (inFolder)
                {
                    files.AddRange(SavedResultWriter.ExportFolder(target, baseName, exportSets,
                        format, token, onBytes));
                    // Folder exports report the saved row counts from the record rather than a
                    // count from the writer.
                    rows = chosen.Sum(t => t.Info.Rows);
                }
                else if (format == SavedExportFormat.Excel)
                {
                    // Workbook and single-file exports report the row count the writer returns.
                    rows = SavedResultWriter.ExportWorkbook(target, exportSets, token, onBytes);
                    files.Add(target);
                }
                else
                {
                    rows = SavedResultWriter.ExportText(target, exportSets[0], format, token, onBytes);
                    files.Add(target);
                }
                return Tuple.Create(files, rows);
            }).ContinueWith(done => BeginOnUi(() => Finish(done, target, inFolder, chosen.Count, cancel)));
            // The continuation completes once Finish is queued, not run, which is why WaitExport
            // also checks exporting.
            pending = next;
        }
        private void Finish(Task<Tuple<List<string>, long>> done, string target,
            bool inFolder, int setCount, CancellationTokenSource cancel)
        {
            // State is reset before the disposed check so a form closed mid-export does not stay
            // marked as exporting.
            cancel.Dispose();
            // Clears the field only if no newer source has replaced it.
            if (ReferenceEquals(exportCancel, cancel)) exportCancel = null;
            exporting = false;
            if (IsDisposed) return;
            UpdateButtons();
            // Restores the tab note first; the branches below then overwrite the label with the
            // export outcome.
            UpdateNote();
            // Treats both a canceled task and a fault whose base exception is
            // OperationCanceledException as a user cancel; files already written are left on disk.
            if (done.IsCanceled || (done.IsFaulted
                && done.Exception.GetBaseException() is OperationCanceledException))
            {
                noteLabel.Text = AppText.SavedResultsExportCancelled;
                return;
            }
            if (done.IsFaulted)
            {
                string message = done.Exception.GetBaseException().Message;
                noteLabel.Text = AppText.SavedResultsExportFailed;
                Action<string> errorBox = ShowError;
                string errorText = AppText.SavedResultsExportFailedMessage + message;
                // The error goes to ShowError when set, otherwise to a message box owned by this
                // dialog.
                if (errorBox != null) errorBox(errorText);
                else XtraMessageBox.Show(this, errorText,
                    AppText.MsgTitleSmartSqlPlus,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            lastExportFiles.Clear();
            lastExportFiles.AddRange(done.Result.Item1);
            // Folder exports describe the folder and how many files were written; single-file
            // exports use the file path itself.
            string savedTarget = inFolder
                ? AppText.SavedResultsFilesPrefix + target + AppText.SavedResultsStatementRowsOpen
                  + done.Result.Item1.Count.ToString()
                  + AppText.SavedResultsFilesSuffix
                : target;
            // The note gives the row total from the export task and the number of sets chosen,
            // with singular wording only for one set.
            noteLabel.Text = AppText.SavedResultsExportedPrefix
                + done.Result.Item2.ToString(AppText.SavedResultsRowCountFormat, CultureInfo.CurrentCulture)
                + AppText.SavedResultsRowSeparator + setCount.ToString()
                + (setCount == 1 ? AppText.SavedResultsSetSingular : AppText.SavedResultsSetPlural);
            Action<string, string, Action> ask = AskToOpen;
            // When AskToOpen is null, the dialog asks nothing and leaves the file or folder
            // unopened.
            if (ask != null)
                ask(AppText.SavedResultsExportDone,
                    AppText.SavedResultsExportSought + savedTarget
                    + AppText.SavedResultsExportSpoted
                    + (inFolder ? AppText.SavedResultsOpenThatFolder : AppText.SavedResultsOpenThatFile)
                    + AppText.SavedResultsOpenNow,
                    () => OpenTarget(target));
        }
        /// <summary>Opens an exported file or folder, or reports the launch failure.</summary>
        private void OpenTarget(string target)
        {
            try
            {
                // Checks both a file and a folder, since the target can be either depending on the
                // export mode.
                if (!File.Exists(target) && !Directory.Exists(target))
                    throw new FileNotFoundException(AppText.SavedResultsMissingFile + target);
                if (TargetLauncher != null) TargetLauncher(target);
                else Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // Launch failures are reported only through ShowError; when it is null the failure
                // is dropped.
                Action<string> errorBox = ShowError;
                if (errorBox != null)
                    errorBox(AppText.SavedResultsOpenFailed + ex.Message);
            }
        }
        private void BeginOnUi(Action action)
        {
            // Work posted after the form is disposed is dropped, since BeginInvoke would fail on a
            // disposed control.
            if (IsDisposed) return;
            if (IsHandleCreated) BeginInvoke(action);
            else action();
        }
        /// <summary>Waits for the last export, pumping messages between polls.</summary>
        public void WaitExport(int seconds = 60)
        {
            // Polls against a deadline, 60 seconds by default, pumping messages so the posted
            // Finish can run on this thread.
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                Application.DoEvents();
                // Both conditions are needed because pending completes before the posted Finish
                // resets exporting.
                if (pending.IsCompleted && !exporting) break;
                Thread.Sleep(10);
            }
            // One last pump lets any update still queued reach the controls before the caller
            // reads them.
            Application.DoEvents();
        }
        /// <summary>Whether the cancel control is visible.</summary>
        public bool CancelButtonVisible { get { return cancel.Visible; } }
        /// <summary>Whether the progress bar is visible.</summary>
        public bool ProgressVisible { get { return progress.Visible; } }

        /// <summary>Confirmation warning before an export starts; null asks through a message box.</summary>
        public Func<bool> WarningPrompt { get; set; }

        /// <summary>
        /// Designer-created controls; popupThis and popupAll hold the three format items for the
        /// single and all exports, and the two file dialogs are used only when the prompt callbacks
        /// are null.
        /// </summary>
        private IContainer components;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.PopupMenu popupThis;
        private DevExpress.XtraBars.BarButtonItem thisExcel;
        private DevExpress.XtraBars.BarButtonItem thisCsv;
        private DevExpress.XtraBars.BarButtonItem thisPipe;
        private DevExpress.XtraBars.PopupMenu popupAll;
        private DevExpress.XtraBars.BarButtonItem allExcel;
        private DevExpress.XtraBars.BarButtonItem allCsv;
        private DevExpress.XtraBars.BarButtonItem allPipe;
        private SaveFileDialog saveDialog;
        private FolderBrowserDialog folderDialog;
        private XtraTabControl tabPages;
        private PanelControl bottomPanel;
        private LabelControl noteLabel;
        private SimpleButton exportThis;
        private SimpleButton exportAll;
        private ProgressBarControl progress;
        private SimpleButton cancel;
        private LabelControl warningLabel;
        private SimpleButton closeButton;

        /// <summary>
        /// Builds the bottom panel, the two format popups and the tab control; the constructor
        /// calls it before adding tabs, and Close acts as the form's CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(SavedResultsDialog));
            barManager = new DevExpress.XtraBars.BarManager(components);
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            popupThis = new DevExpress.XtraBars.PopupMenu(components);
            thisExcel = new DevExpress.XtraBars.BarButtonItem();
            thisCsv = new DevExpress.XtraBars.BarButtonItem();
            thisPipe = new DevExpress.XtraBars.BarButtonItem();
            popupAll = new DevExpress.XtraBars.PopupMenu(components);
            allExcel = new DevExpress.XtraBars.BarButtonItem();
            allCsv = new DevExpress.XtraBars.BarButtonItem();
            allPipe = new DevExpress.XtraBars.BarButtonItem();
            saveDialog = new SaveFileDialog();
            folderDialog = new FolderBrowserDialog();
            tabPages = new XtraTabControl();
            bottomPanel = new PanelControl();
            noteLabel = new LabelControl();
            exportThis = new SimpleButton();
            exportAll = new SimpleButton();
            progress = new ProgressBarControl();
            cancel = new SimpleButton();
            warningLabel = new LabelControl();
            closeButton = new SimpleButton();
            ((ISupportInitialize)barManager).BeginInit();
            ((ISupportInitialize)popupThis).BeginInit();
            ((ISupportInitialize)popupAll).BeginInit();
            ((ISupportInitialize)tabPages).BeginInit();
            ((ISupportInitialize)bottomPanel).BeginInit();
            ((ISupportInitialize)progress.Properties).BeginInit();
            bottomPanel.SuspendLayout();
            SuspendLayout();
            // barManager
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.Form = this;
            barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[]
            {
                thisExcel, thisCsv, thisPipe, allExcel, allCsv, allPipe
            });
            barManager.MaxItemId = 6;
            // barDockControlTop
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Location = new Point(0, 0);
            barDockControlTop.Manager = barManager;
            barDockControlTop.Size = new Size(900, 0);
            // barDockControlBottom
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = DockStyle.Bottom;
            barDockControlBottom.Location = new Point(0, 568);
            barDockControlBottom.Manager = barManager;
            barDockControlBottom.Size = new Size(900, 0);
            // barDockControlLeft
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = DockStyle.Left;
            barDockControlLeft.Location = new Point(0, 0);
            barDockControlLeft.Manager = barManager;
            barDockControlLeft.Size = new Size(0, 568);
            // barDockControlRight
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = DockStyle.Right;
            barDockControlRight.Location = new Point(900, 0);
            barDockControlRight.Manager = barManager;
            barDockControlRight.Size = new Size(0, 568);
            // popupThis
            popupThis.ItemLinks.Add(thisExcel);
            popupThis.ItemLinks.Add(thisCsv);
            popupThis.ItemLinks.Add(thisPipe);
            popupThis.Manager = barManager;
            popupThis.Name = "popupThis";
            // popupAll
            popupAll.ItemLinks.Add(allExcel);
            popupAll.ItemLinks.Add(allCsv);
            popupAll.ItemLinks.Add(allPipe);
            popupAll.Manager = barManager;
            popupAll.Name = "popupAll";
            // thisExcel
            thisExcel.Caption = AppText.SavedResultsMenuThisExcel;
            thisExcel.Id = 0;
            thisExcel.Name = "thisExcel";
            thisExcel.ItemClick += thisExcel_ItemClick;
            // thisCsv
            thisCsv.Caption = AppText.SavedResultsMenuThisCsv;
            thisCsv.Id = 1;
            thisCsv.Name = "thisCsv";
            thisCsv.ItemClick += thisCsv_ItemClick;
            // thisPipe
            thisPipe.Caption = AppText.SavedResultsMenuThisPipe;
            thisPipe.Id = 2;
            thisPipe.Name = "thisPipe";
            thisPipe.ItemClick += thisPipe_ItemClick;
            // allExcel
            allExcel.Caption = AppText.SavedResultsMenuAllExcel;
            allExcel.Id = 3;
            allExcel.Name = "allExcel";
            allExcel.ItemClick += allExcel_ItemClick;
            // allCsv
            allCsv.Caption = AppText.SavedResultsMenuAllCsv;
            allCsv.Id = 4;
            allCsv.Name = "allCsv";
            allCsv.ItemClick += allCsv_ItemClick;
            // allPipe
            allPipe.Caption = AppText.SavedResultsMenuAllPipe;
            allPipe.Id = 5;
            allPipe.Name = "allPipe";
            allPipe.ItemClick += allPipe_ItemClick;
            // saveDialog
            saveDialog.OverwritePrompt = true;
            saveDialog.Title = AppText.SavedResultsSaveTitle;
            // folderDialog
            folderDialog.Description = AppText.SavedResultsFolderDescription;
            // tabPages
            tabPages.Dock = DockStyle.Fill;
            tabPages.Location = new Point(0, 0);
            tabPages.Name = "tabPages";
            tabPages.Size = new Size(900, 472);
            tabPages.TabIndex = 0;
            tabPages.SelectedPageChanged += tabPages_SelectedPageChanged;
            // bottomPanel
            bottomPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            bottomPanel.Controls.Add(noteLabel);
            bottomPanel.Controls.Add(exportThis);
            bottomPanel.Controls.Add(exportAll);
            bottomPanel.Controls.Add(progress);
            bottomPanel.Controls.Add(cancel);
            bottomPanel.Controls.Add(warningLabel);
            bottomPanel.Controls.Add(closeButton);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Location = new Point(0, 472);
            bottomPanel.Name = "bottomPanel";
            bottomPanel.Size = new Size(900, 96);
            bottomPanel.TabIndex = 1;
            // noteLabel
            noteLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            noteLabel.AutoSizeMode = LabelAutoSizeMode.None;
            noteLabel.Location = new Point(10, 8);
            noteLabel.Name = "noteLabel";
            noteLabel.Size = new Size(880, 16);
            noteLabel.TabIndex = 0;
            noteLabel.Text = AppText.SavedResultsInitialNote;
            // exportThis
            exportThis.Location = new Point(10, 32);
            exportThis.Name = "exportThis";
            exportThis.Size = new Size(150, 26);
            exportThis.TabIndex = 1;
            exportThis.Text = AppText.SavedResultsExportThisText;
            exportThis.ToolTip = AppText.SavedResultsExportThisTip;
            exportThis.Click += exportThis_Click;
            // exportAll
            exportAll.Location = new Point(166, 32);
            exportAll.Name = "exportAll";
            exportAll.Size = new Size(150, 26);
            exportAll.TabIndex = 2;
            exportAll.Text = AppText.SavedResultsExportAllText;
            exportAll.ToolTip = AppText.SavedResultsExportAllTip;
            exportAll.Click += exportAll_Click;
            // progress
            progress.Location = new Point(330, 35);
            progress.Name = "progress";
            progress.Properties.ShowTitle = true;
            progress.Properties.PercentView = true;
            progress.Size = new Size(280, 20);
            progress.TabIndex = 3;
            progress.Visible = false;
            // cancel
            cancel.Location = new Point(618, 32);
            cancel.Name = "cancel";
            cancel.Size = new Size(100, 26);
            cancel.TabIndex = 4;
            cancel.Text = AppText.SavedResultsCancelText;
            cancel.Visible = false;
            cancel.Click += cancel_Click;
            // warningLabel
            warningLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            warningLabel.AutoSizeMode = LabelAutoSizeMode.None;
            warningLabel.Location = new Point(10, 68);
            warningLabel.Name = "warningLabel";
            warningLabel.Size = new Size(880, 16);
            warningLabel.TabIndex = 5;
            warningLabel.Text = AppText.SavedResultsWarningLine;
            // closeButton
            closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.Location = new Point(790, 32);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(100, 26);
            closeButton.TabIndex = 6;
            closeButton.Text = AppText.SavedResultsCloseText;
            // SavedResultsDialog
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = closeButton;
            ClientSize = new Size(900, 568);
            Controls.Add(tabPages);
            Controls.Add(bottomPanel);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            FormBorderStyle = FormBorderStyle.Sizable;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = true;
            MinimizeBox = false;
            MinimumSize = new Size(520, 340);
            Name = "SavedResultsDialog";
            ShowIcon = true;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = AppText.SavedResultsFormTitle;
            ((ISupportInitialize)barManager).EndInit();
            ((ISupportInitialize)popupThis).EndInit();
            ((ISupportInitialize)popupAll).EndInit();
            ((ISupportInitialize)tabPages).EndInit();
            ((ISupportInitialize)bottomPanel).EndInit();
            ((ISupportInitialize)progress.Properties).EndInit();
            bottomPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
