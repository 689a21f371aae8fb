/*
 * A WinForms control that edits one table definition held by a TableDesignerModel and mirrors that
 * model into DevExpress grids, editors and panels. When a model is supplied, the constructor wires
 * the UI events and subscribes to model.Changed; RefreshAll then picks the visible panel in
 * ApplyState and, only in the Ready state, copies the model into the header, description and
 * columns grid in SyncEditorValues. Column commands call the model, then RefreshAll, then restore
 * focus by column Id, because rows may be rebuilt. Work that needs a window handle is queued until
 * OnHandleCreated and then posted with BeginInvoke.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.SchemaModel;

namespace TalnoTo.Modules.TableDesigner
{
    public partial class TableDesignerView : UserControl
    {
        private readonly IHostServices hostServices;
        private readonly TableDesignerModel model;
        private readonly ConnectionRef connection;
        /// <summary>
        /// A private copy of the list passed to SetKnownTables; its non-empty schema names fill the
        /// schema combo. It stays null until that call.
        /// </summary>
        private List<ObjectRef> knownTables;
        /// <summary>
        /// One ColumnRow per model column Id, bound as the columns grid data source; after
        /// SyncEditorValues its Id order matches model.Edited.Columns.
        /// </summary>
        private readonly BindingList<ColumnRow> columnRows = new BindingList<ColumnRow>();
        /// <summary>
        /// Actions handed to WhenReady before the handle exists; OnHandleCreated posts them in
        /// order and then empties the list.
        /// </summary>
        private readonly List<Action> pendingActions = new List<Action>();
        /// <summary>
        /// reloadOnHandle defers a RefreshAll until the handle exists, isReloading lets only one
        /// ResetLoadState be posted, isPopulating spans SyncEditorValues, initialized is cleared
        /// outside Ready so the reference check runs once per entry into Ready, and splitterSized
        /// keeps the splitter proportions from being applied more than once.
        /// </summary>
        private bool reloadOnHandle, isReloading, isPopulating, initialized, splitterSized;
        private DesignerState? lastState;
        /// <summary>
        /// Token source for the latest OpenTable load; the previous source is cancelled before it
        /// is replaced.
        /// </summary>
        private System.Threading.CancellationTokenSource loadCancellation;
        /// <summary>
        /// Backing delegate for CloseRequested; it changes only through the compare-exchange loops
        /// in the event accessors.
        /// </summary>
        private EventHandler closeRequestedHandler;
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        private Dictionary<Guid, List<ValidationIssue>> issuesByItemId = new Dictionary<Guid, List<ValidationIssue>>();
        private TableDesignerShell shell;
        private string foreignKeyRowsSignature, indexRowsSignature, uniqueRowsSignature, checkRowsSignature;
        private int checkedVersion = -1;
        private int outcomeVersion = -1;
        private string lastRiskText = string.Empty;
        private readonly BindingList<ItemRow> foreignKeyRows = new BindingList<ItemRow>();
        private readonly BindingList<ItemRow> indexRows = new BindingList<ItemRow>();
        private readonly BindingList<ItemRow> uniqueRows = new BindingList<ItemRow>();
        private readonly BindingList<CheckRow> checkRows = new BindingList<CheckRow>();
        private System.Threading.CancellationTokenSource referenceCheckCancellation; private Action<object> foreignKeyDialogHook;
        private Action<object> indexDialogHook;
        private Action<object> uniqueDialogHook;
        private IEditor editor;
        private bool checking;
        private System.Threading.CancellationTokenSource checkCancellation;
        private string shownScript;
        private bool applying;
        private System.Threading.CancellationTokenSource applyCancellation;
        private Action<object> continuation;
        private Action<string> statusReporter;
        private bool reloading;
        private ApplyOutcome applyOutcome;
        private string lastError;
        private string lastMessage;

        private IContainer components;
        private PanelControl loadingPanel;
        private LabelControl stateLabel;
        private SimpleButton retryButton;
        private SimpleButton cancelButton;
        private PanelControl readyPanel;
        private SplitContainerControl outerSplit;
        private SplitContainerControl innerSplit;
        private GridControl columnsGrid;
        private GridView columnsView;
        private GridColumn nameColumn;
        private GridColumn typeColumn;
        private GridColumn sizeColumn;
        private GridColumn nullableColumn;
        private GridColumn primaryKeyColumn;
        private GridColumn identityColumn;
        private GridColumn seedIncrementColumn;
        private GridColumn generationColumn;
        private GridColumn unsignedColumn;
        private LabelControl columnNoteLabel;
        private GridColumn defaultColumn;
        private GridColumn computedColumn;
        private GridColumn generatedKindColumn;
        private GridColumn descriptionColumn;
        private RepositoryItemComboBox typeEditor;
        private RepositoryItemTextEdit textEditor;
        private RepositoryItemCheckEdit checkEditor;
        private PanelControl columnNotePanel;
        private SimpleButton addColumnButton;
        private SimpleButton deleteColumnButton;
        private SimpleButton moveUpButton;
        private SimpleButton moveDownButton;
        private SimpleButton undoDeleteButton;
        private XtraTabControl detailTabs;
        private XtraTabPage foreignKeysTab;
        private XtraTabPage indexesTab;
        private XtraTabPage uniquesAndChecksTab;
        private XtraTabPage descriptionTab;
        private LabelControl captionLabel;
        private MemoEdit descriptionEdit;
        private LabelControl descriptionStatusLabel;
        private System.Windows.Forms.Timer checkTimer;
        private PanelControl footerPanel;
        private LabelControl scriptLabel;
        private PanelControl scriptPanel;
        private LabelControl validityLabel;
        private LabelControl risksLabel;
        private CheckEdit understoodCheck;
        private SimpleButton openInQueryExecutorButton;
        private SimpleButton reloadButton;
        private SimpleButton applyButton;
        private SimpleButton stopApplyButton;
        private PanelControl headerPanel;
        private LabelControl schemaLabel;
        private ComboBoxEdit schemaCombo;
        private LabelControl nameLabel;
        private TextEdit nameEdit;
        private SimpleButton refreshButton;
        private GridControl foreignKeysGrid;
        private GridView foreignKeysView;
        private GridColumn foreignKeyNameColumn;
        private GridColumn foreignKeyColumnsColumn;
        private GridColumn foreignKeyReferenceColumn;
        private GridColumn foreignKeyOnDeleteColumn;
        private GridColumn foreignKeyOnUpdateColumn;
        private GridColumn foreignKeyOptionsColumn;
        private PanelControl foreignKeysPanel;
        private SimpleButton addForeignKeyButton;
        private SimpleButton editForeignKeyButton;
        private SimpleButton deleteForeignKeyButton;
        private GridControl indexesGrid;
        private GridView indexesView;
        private GridColumn indexNameColumn;
        private GridColumn indexUniqueColumn;
        private GridColumn indexColumnsColumn;
        private GridColumn indexIncludedColumn;
        private GridColumn indexFilterColumn;
        private GridColumn indexOptionsColumn;
        private PanelControl indexesPanel;
        private SimpleButton addIndexButton;
        private SimpleButton editIndexButton;
        private SimpleButton deleteIndexButton;
        private SplitContainerControl lowerSplit;
        private GridControl uniquesGrid;
        private GridView uniquesView;
        private GridColumn uniqueNameColumn;
        private GridColumn uniqueColumnsColumn;
        private GridColumn uniqueOptionsColumn;
        private PanelControl uniquesPanel;
        private SimpleButton addUniqueButton;
        private SimpleButton editUniqueButton;
        private SimpleButton deleteUniqueButton;
        private GridControl checksGrid;
        private GridView checksView;
        private GridColumn checkNameColumn;
        private GridColumn checkExpressionColumn;
        private GridColumn checkOptionsColumn;
        private PanelControl checksPanel;
        private SimpleButton addCheckButton;
        private SimpleButton deleteCheckButton;
        private ToolTipController toolTips;

        /// <summary>
        /// With a null model the main constructor stops right after binding the grid, so none of
        /// the handlers are attached and RefreshAll does nothing.
        /// </summary>
        public TableDesignerView() : this(null, null, null) { }
        public TableDesignerView(IHostServices services, TableDesignerModel model, ConnectionRef connection)
        {
            // InitializeComponent must run first, because every following line touches controls
            // that it creates.
            InitializeComponent(); hostServices = services; this.model = model; this.connection = connection;
            columnsGrid.DataSource = columnRows;
            // Without a model only the grid binding is set up; no events are subscribed and no
            // refresh happens.
            if (this.model == null) {
                return;
            }
            this.model.Changed += RefreshFromModel;
            retryButton.Click += RaiseCloseRequested;
            cancelButton.Click += CancelLoad;
            refreshButton.Click += OnRefreshClicked;
            nameEdit.EditValueChanged += OnTableNameChanged;
            schemaCombo.EditValueChanged += OnSchemaChanged;
            descriptionEdit.EditValueChanged += OnDescriptionChanged;
            addColumnButton.Click += OnAddColumnClicked;
            deleteColumnButton.Click += OnDeleteColumnClicked;
            undoDeleteButton.Click += OnUndoDeleteClicked;
            moveUpButton.Click += OnMoveUpClicked;
            moveDownButton.Click += OnMoveDownClicked;
            columnsView.InvalidRowException += OnColumnsInvalidRow;
            columnsView.ShowingEditor += ValidateFocusedRow;
            columnsView.RowCellStyle += ColorRowCell;
            columnsView.CustomColumnDisplayText += ShowTypeText;
            columnsView.FocusedRowChanged += OnColumnsFocusedRowChanged;
            typeEditor.EditValueChanged += CommitColumnsEdit;
            checkEditor.EditValueChanged += CommitColumnsEditOnValidate;
            toolTips.GetActiveObjectInfo += ShowToolTip;
            retryButton.Text = OptionCatalog.UiStrings.CC();
            WireGridEvents();
            InitializeHandlers();
            // RefreshAll runs only after every handler is attached, so the first display of the
            // model state goes through the same paths as later changes.
            RefreshAll();
        }
        public event EventHandler CloseRequested
        {
            // The add accessor reads the current delegate, builds the combined one, and stores it
            // only if the field still holds what was read; otherwise it retries with the newer
            // value. Concurrent subscriptions therefore cannot overwrite each other, and no lock
            // is needed.
            add { var original = closeRequestedHandler; EventHandler current; do { current = original; var combined = (EventHandler)Delegate.Combine(current, value); original = System.Threading.Interlocked.CompareExchange(ref closeRequestedHandler, combined, current); } while (original != current); }
            // The remove accessor uses the same retry loop with Delegate.Remove, so a removal that
            // races with an add is not lost.
            remove { var original = closeRequestedHandler; EventHandler current; do { current = original; var reduced = (EventHandler)Delegate.Remove(current, value); original = System.Threading.Interlocked.CompareExchange(ref closeRequestedHandler, reduced, current); } while (original != current); }
        }
        /// <summary>
        /// The list is copied, so later changes the caller makes to its own list have no effect
        /// here. A reload is scheduled only when the model is Ready and the handle exists;
        /// otherwise the stored list is used at the next SyncEditorValues.
        /// </summary>
        public void SetKnownTables(IReadOnlyList<ObjectRef> tables)
        {
            this.knownTables = tables == null ? null : tables.ToList();
            if (model != null && model.State == DesignerState.Ready && IsHandleCreated)
            {
                ScheduleReload();
            }
        }
        /// <summary>
        /// Even when the handle exists, the action is posted rather than run inline, so it always
        /// runs after the current message finishes.
        /// </summary>
        public void WhenReady(Action action)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(action);
            }
            else
            {
                pendingActions.Add(action);
            }
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            // The base handler runs first so the handle is fully set up before anything is posted
            // to it.
            base.OnHandleCreated(e);
            // A deferred reload is posted ahead of the queued actions, so those actions run after
            // the control shows the current model state.
            if (reloadOnHandle)
            {
                reloadOnHandle = false;
                BeginInvoke(new Action(RefreshAll));
            }
            // The loop walks a snapshot and clears the list afterwards, so each queued action is
            // posted exactly once.
            foreach (var action in pendingActions.ToList())
            {
                BeginInvoke(action);
            }
            pendingActions.Clear();
        }
        /// <summary>
        /// True only while the model is Ready, focus is inside the columns grid and no cell editor
        /// is open, so column shortcut keys do not compete with text typed into a cell.
        /// </summary>
        public bool ColumnKeysActive => model != null && model.State == DesignerState.Ready
            && columnsGrid.ContainsFocus && !columnsView.IsEditing;
        public int GridRowCount => columnsView.RowCount;
        /// <summary>
        /// Null when the grid has no focused data row, for example when it is empty.
        /// </summary>
        public ColumnRow SelectedRow => columnsView.GetFocusedRow() as ColumnRow;
        /// <summary>
        /// Needs the model passed to the constructor. Cancelling the previous token first leaves
        /// only the newest load with a live token.
        /// </summary>
        public void OpenTable(ObjectRef table)
        {
            if (loadCancellation != null)
            {
                loadCancellation.Cancel();
            }
            loadCancellation = new System.Threading.CancellationTokenSource();
            var token = loadCancellation.Token;
            model.LoadAsync(table, token);
        }
        public void StartNew() { model.StartNew(); }
        internal TableDesignerShell GetShell()
        {
            return shell;
        }
        internal void SetShell(TableDesignerShell value)
        {
            shell = value;
        }
        /// <summary>
        /// Returns an empty list rather than null when no shell is attached.
        /// </summary>
        public IReadOnlyList<string> ShownTableNames => GetShell() == null ? new List<string>() : GetShell().ShownTableNames;

        public void SearchTables(string text)
        {
            if (GetShell() != null)
            {
                GetShell().SearchTables(text);
            }
        }
        /// <summary>
        /// Returns false when there is no shell or no table is selected in its list; otherwise it
        /// opens the selected table and returns true.
        /// </summary>
        public bool OpenSelectedTable()
        {
            if (GetShell() == null)
            {
                return false;
            }
            var selected = GetShell().SelectedListTable();
            if (selected == null)
            {
                return false;
            }
            OpenTable(selected);
            return true;
        }

        /// <summary>
        /// Without a handle this only sets reloadOnHandle, and OnHandleCreated later runs
        /// RefreshAll instead of ResetLoadState. With a handle, isReloading stays set after
        /// posting, so repeated calls queue at most one ResetLoadState until the flag is cleared.
        /// </summary>
        private void ScheduleReload()
        {
            if (!IsHandleCreated)
            {
                reloadOnHandle = true;
                return;
            }
            if (isReloading)
            {
                return;
            }
            isReloading = true;
            BeginInvoke(new Action(ResetLoadState));
        }
        private void RefreshAll()
        {
            // Posted calls can arrive after the control is disposed, and they must not touch its
            // controls.
            if (model == null || IsDisposed)
            {
                return;
            }
            // If a cell is being edited and the model's column Id order no longer matches the grid
            // rows, the editor is closed before the rows are rebuilt. For example, after a column
            // is deleted in the model the Id sequences differ and the editor closes; if only a
            // value changed, they still match and the editor stays open.
            if (columnsView.IsEditing && model.State == DesignerState.Ready)
            {
                var ids = columnRows.Select(x => x.Id).SequenceEqual(model.Edited.Columns.Select(x => x.Id));
                if (!ids)
                {
                    columnsView.CloseEditor();
                }
            }
            // Layout is suspended across the whole update and resumed in the finally block, so a
            // failing sync cannot leave layout suspended.
            SuspendLayout();
            try
            {
                ApplyState();
                if (model.State == DesignerState.Ready)
                {
                    SyncEditorValues();
                }
            }
            finally
            {
                ResumeLayout(true);
            }
        }
        /// <summary>
        /// Records the state, and whenever the model is not Ready it clears initialized, so the
        /// next transition into Ready triggers a reference check again.
        /// </summary>
        private void ApplyState()
        {
            var state = model.State;
            lastState = state;
            if (state != DesignerState.Ready)
            {
                initialized = false;
            }
            // Outside Ready the editor is closed and the pending row edit is cancelled before the
            // rows are cleared, so no stale column rows or half-finished edits stay bound to the
            // grid.
            if (state != DesignerState.Ready && columnRows.Count > 0)
            {
                columnsView.CloseEditor();
                columnsView.CancelUpdateCurrentRow();
                columnRows.Clear();
            }
            // The Picker state shows the loading panel with both buttons hidden and returns early,
            // skipping the Loading and Failed branches below.
            var picker = state == DesignerState.Picker;
            loadingPanel.Visible = state == DesignerState.Loading || state == DesignerState.Failed || picker;
            if (picker)
            {
                stateLabel.Text = OptionCatalog.UiStrings.Cc();
                cancelButton.Visible = false;
                retryButton.Visible = false;
                loadingPanel.BringToFront();
                return;
            }
            // Ready brings the editing panel forward. Loading and Failed bring the loading panel
            // forward; Loading shows the cancel button, and Failed shows the model's message and
            // the retry button.
            if (state == DesignerState.Ready)
            {
                readyPanel.BringToFront();
            }
            else
            {
                loadingPanel.BringToFront();
            }
            if (state == DesignerState.Loading)
            {
                stateLabel.Text = OptionCatalog.UiStrings.u();
                cancelButton.Visible = true;
                retryButton.Visible = false;
            }
            if (state == DesignerState.Failed)
            {
                stateLabel.Text = model.StateMessage;
                cancelButton.Visible = false;
                retryButton.Visible = true;
            }
        }
        /// <summary>
        /// Falls back to a fixed UI string when no connection was supplied.
        /// </summary>
        private string GetConnectionName() => connection == null ? OptionCatalog.UiStrings.CD() : connection.ConnectionName;
        private void SyncEditorValues()
        {
            // isPopulating stays true for the whole copy and is reset in finally, even if a step
            // throws.
            isPopulating = true;
            try
            {
                // The schema label and combo are shown only for engines that have schemas; for
                // other engines the schema block is skipped entirely.
                var edited = model.Edited; var schemas = TableDesignerModel.HasSchemas(model.Engine);
                schemaLabel.Visible = schemaCombo.Visible = schemas;
                if (schemas)
                {
                    // A case-insensitive sorted set removes duplicates that differ only in case
                    // and keeps the first spelling added. For example, known schemas "dbo", "DBO"
                    // and "sales" plus an edited schema "Sales" give {"dbo", "sales"}.
                    var values = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                    if (knownTables != null)
                    {
                        foreach (var sn in knownTables)
                        {
                            if (!string.IsNullOrEmpty(sn.Schema))
                            {
                                values.Add(sn.Schema);
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(edited.Schema)) values.Add(edited.Schema);
                    // The items are replaced only when the count or the exact sequence differs, so
                    // a routine refresh does not reset the dropdown list.
                    if (schemaCombo.Properties.Items.Count != values.Count || !schemaCombo.Properties.Items.Cast<object>().Select(Convert.ToString).SequenceEqual(values))
                    {
                        schemaCombo.Properties.Items.Clear();
                        schemaCombo.Properties.Items.AddRange(values.ToArray());
                    }
                    // A focused editor is never overwritten, so refreshes cannot clobber text the
                    // user is typing. A null model value is compared as an empty string, so a null
                    // value against an empty editor does not cause a write.
                    if (!schemaCombo.ContainsFocus && Convert.ToString(schemaCombo.EditValue) != (edited.Schema ?? string.Empty)) schemaCombo.EditValue = edited.Schema;
                }
                if (!nameEdit.ContainsFocus && Convert.ToString(nameEdit.EditValue) != (edited.Name ?? string.Empty))
                {
                    nameEdit.EditValue = edited.Name;
                }
                // The proportions are applied once, and only after the splits are large enough;
                // until then they are retried on each sync. For example, an outer width of 1000
                // puts the outer splitter at 600, and an inner height of 500 puts the inner
                // splitter at 310.
                if (!splitterSized && outerSplit.Width > 400 && innerSplit.Height > 200)
                {
                    outerSplit.SplitterPosition = (int)(outerSplit.Width * .6);
                    innerSplit.SplitterPosition = (int)(innerSplit.Height * .62);
                    splitterSized = true;
                }
                // The type list is rebuilt only when its count differs from model.Types.
                if (typeEditor.Items.Count != model.Types.Count)
                {
                    typeEditor.Items.Clear();
                    typeEditor.Items.AddRange(model.Types.Select(x => x.DisplayName).ToArray());
                }
                var features = model.Features;
                // The seed/increment column is shown when either identity feature is supported,
                // and its caption is updated only while it is visible.
                seedIncrementColumn.Visible = features.IdentitySeedAndIncrement || features.IdentityStartOnly;
                if (seedIncrementColumn.Visible)
                {
                    seedIncrementColumn.Caption = features.IdentityHeader;
                }
                seedIncrementColumn.ToolTip = features.IdentityStartOnly ? OptionCatalog.UiStrings.CE() : OptionCatalog.UiStrings.Cd();
                generationColumn.Visible = features.IdentityGenerationChoice;
                nameEdit.ToolTip = features.NamesNote == null ? OptionCatalog.UiStrings.Ce() : OptionCatalog.UiStrings.CF() + features.NamesNote;
                nameColumn.ToolTip = features.NamesNote ?? OptionCatalog.UiStrings.Cf();
                unsignedColumn.Visible = features.Unsigned;
                generatedKindColumn.ToolTip = features.GeneratedColumnKindChoice ? OptionCatalog.UiStrings.CG() : features.GeneratedColumnKindNote;
                descriptionColumn.ToolTip = model.DescriptionsUnavailableReason ?? OptionCatalog.UiStrings.Cg();
                descriptionEdit.Enabled = model.DescriptionsSupported;
                descriptionStatusLabel.Text = model.DescriptionsUnavailableReason ?? string.Empty;
                if (!descriptionEdit.ContainsFocus && Convert.ToString(descriptionEdit.EditValue) != (edited.Description ?? string.Empty))
                {
                    descriptionEdit.EditValue = edited.Description;
                }
                // Rows are rebuilt only when the column Id sequence changes. List notifications
                // are switched off during the rebuild and replaced by a single ResetBindings, and
                // the previous selection is restored by Id because row handles change.
                var ids = edited.Columns.Select(x => x.Id).ToList();
                if (!columnRows.Select(x => x.Id).SequenceEqual(ids))
                {
                    var selected = SelectedRow?.Id;
                    columnsView.BeginUpdate();
                    try
                    {
                        columnRows.RaiseListChangedEvents = false;
                        columnRows.Clear();
                        foreach (var id in ids)
                        {
                            columnRows.Add(new ColumnRow(model, id, ShowToast));
                        }
                        columnRows.RaiseListChangedEvents = true;
                        columnRows.ResetBindings();
                    }
                    finally
                    {
                        columnsView.EndUpdate();
                    }
                    if (selected.HasValue)
                    {
                        FocusRowById(selected.Value);
                    }
                }
                else if (columnsView.IsEditing)
                {
                    // If the Ids match but a cell is being edited, the listed columns get a posted
                    // close-and-refresh, so the editor closes after the current event finishes.
                    // Any other column is only repainted and keeps its editor open.
                    var column = columnsView.FocusedColumn;
                    if (column == typeColumn || column == nullableColumn || column == primaryKeyColumn || column == identityColumn || column == generatedKindColumn || column == generationColumn || column == unsignedColumn)
                    {
                        BeginInvoke(new Action(CloseAndRefreshColumns));
                    }
                    else
                    {
                        columnsView.Invalidate();
                    }
                }
                else
                {
                    // With no editor open, RefreshData re-reads the values of the existing rows
                    // without rebuilding them.
                    columnsView.RefreshData();
                }
                RebuildGridRows();
                RefreshIssueDisplay();
                UpdateCommandState();
                RefreshState();
                // The reference check runs once after each entry into Ready, because ApplyState
                // clears initialized whenever the state is anything else.
                if (!initialized)
                {
                    initialized = true;
                    RequestReferenceCheck();
                }
            }
            finally
            {
                isPopulating = false;
            }
        }
        /// <summary>
        /// The list index is converted to a grid row handle. If no row has the Id, focus is left
        /// unchanged.
        /// </summary>
        private void FocusRowById(Guid id)
        {
            for (int i = 0; i < columnRows.Count; i++)
            {
                if (columnRows[i].Id == id)
                {
                    columnsView.FocusedRowHandle = columnsView.GetRowHandle(i);
                    return;
                }
            }
        }
        private void UpdateCommandState()
        {
            var hasTarget = model != null && model.State == DesignerState.Ready;
            var selected = SelectedRow;
            // The position is found by Id in the bound list. For example, with three rows and the
            // last one selected, the index is 2, so move up is enabled and move down is disabled.
            var index = selected == null ? -1 : columnRows.ToList().FindIndex(x => x.Id == selected.Id);
            addColumnButton.Enabled = hasTarget; deleteColumnButton.Enabled = hasTarget && selected != null;
            // Moving is allowed for new tables or when the engine supports it; otherwise both
            // buttons show the model's reason as their tooltip.
            var canMove = hasTarget && (model.IsNew || model.Features.CanMoveColumns);
            moveUpButton.Enabled = canMove && index > 0; moveDownButton.Enabled = canMove && index >= 0 && index < columnRows.Count - 1;
            var disabledReason = hasTarget && !canMove ? model.Features.MoveColumnsReason : null;
            moveUpButton.ToolTip = disabledReason ?? OptionCatalog.UiStrings.CH(); moveDownButton.ToolTip = disabledReason ?? OptionCatalog.UiStrings.Ch();
            var message = hasTarget ? model.ColumnNote : string.Empty;
            columnNoteLabel.Text = message; columnNoteLabel.Visible = message.Length > 0;
            // The note panel is 64 pixels high when there is a note and 34 when there is not.
            columnNotePanel.Height = message.Length > 0 ? 64 : 34;
            undoDeleteButton.Enabled = hasTarget && model.CanUndoDelete;
        }
        /// <summary>
        /// Does nothing when no host services were supplied.
        /// </summary>
        private void ShowToast(string text) { if (hostServices != null) hostServices.Ui.ShowToast(text); }
        public void AddColumn()
        {
            var row = model.AddColumn(null);
            // The model creates the column, RefreshAll builds its row, and the name cell then
            // opens for editing.
            RefreshAll(); FocusRowById(row.Id); columnsView.FocusedColumn = nameColumn; columnsView.ShowEditor();
        }
        public void DeleteSelectedColumn()
        {
            var row = SelectedRow;
            if (row == null)
            {
                return;
            }
            // The open editor is closed before the model removes the column, so the pending edit
            // ends first.
            columnsView.CloseEditor();
            var handle = columnsView.FocusedRowHandle;
            model.DeleteColumn(row.Id);
            RefreshAll();
            if (columnRows.Count > 0)
            {
                // Focus stays at the same handle, clamped to the last row. For example, deleting
                // handle 4 of five rows leaves four rows, and focus moves to min(4, 3) = 3.
                columnsView.FocusedRowHandle = Math.Min(handle, columnRows.Count - 1);
            }
            UpdateCommandState();
        }
        public void UndoDelete()
        {
            // A null result means there is nothing to restore, and the view is left unchanged.
            var row = model.UndoDelete();
            if (row == null)
            {
                return;
            }
            RefreshAll();
            FocusRowById(row.Id);
        }
        /// <summary>
        /// Only the sign of delta is used: a negative value moves the column up, and zero or a
        /// positive value moves it down by one position. Focus then follows the column by Id.
        /// </summary>
        public void MoveSelected(int delta)
        {
            var row = SelectedRow;
            if (row == null)
            {
                return;
            }
            columnsView.CloseEditor();
            var id = row.Id;
            if (delta < 0)
            {
                model.MoveUp(id);
            }
            else
            {
                model.MoveDown(id);
            }
            RefreshAll(); FocusRowById(id);
        }
    }
}
