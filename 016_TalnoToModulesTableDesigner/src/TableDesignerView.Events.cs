/*
 * Connects the designer's UI events to the model and to background work. Most handlers pass
 * straight to operations elsewhere in the class, and field edits are ignored while isPopulating is
 * set, so filling the controls from the model doesn't come back as edits. Reload, refresh and
 * apply tasks finish off the UI thread, so their outcomes are posted with BeginInvoke, and apply
 * progress goes through ApplyProgressForwarder the same way. The nested row classes adapt design
 * items for the grids: ItemRow copies values once when it is built, while CheckRow reads and
 * writes the model by id on every access.
 */
namespace TalnoTo.Modules.TableDesigner
{
    public partial class TableDesignerView : System.Windows.Forms.UserControl
    {
        private static readonly System.Drawing.Color SuccessColor = System.Drawing.Color.FromArgb(39, 150, 90);
        private static readonly System.Drawing.Color ErrorColor = System.Drawing.Color.FromArgb(192, 57, 43);
        private static readonly System.Drawing.Color WarningColor = System.Drawing.Color.FromArgb(196, 120, 20);
        /// <summary>
        /// A model change doesn't reload at once; it asks ScheduleReload to do it.
        /// </summary>
        private void RefreshFromModel(object sender, System.EventArgs e) { ScheduleReload(); }
        private void RaiseCloseRequested(object sender, System.EventArgs e)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call can't cause a NullReferenceException; listeners
            // always get this control as sender, whatever triggered the close.
            var handler = closeRequestedHandler;
            if (handler != null) handler(this, System.EventArgs.Empty);
        }
        /// <summary>
        /// This only signals the token and does nothing if no load source has been created.
        /// </summary>
        private void CancelLoad(object sender, System.EventArgs e) { if (loadCancellation != null) loadCancellation.Cancel(); }
        private void OnRefreshClicked(object sender, System.EventArgs e) { StartRefresh(); }
        /// <summary>
        /// While isPopulating is set, the editors are being filled from the model, and without this
        /// guard those values would be written back as user edits. Convert.ToString turns a null
        /// EditValue into an empty string.
        /// </summary>
        private void OnTableNameChanged(object sender, System.EventArgs e) { if (!isPopulating) model.SetTableName(System.Convert.ToString(nameEdit.EditValue)); }
        private void OnSchemaChanged(object sender, System.EventArgs e) { if (!isPopulating) model.SetSchema(System.Convert.ToString(schemaCombo.EditValue)); }
        private void OnDescriptionChanged(object sender, System.EventArgs e) { if (!isPopulating) model.SetTableDescription(System.Convert.ToString(descriptionEdit.EditValue)); }
        private void OnAddColumnClicked(object sender, System.EventArgs e) { AddColumn(); }
        private void OnDeleteColumnClicked(object sender, System.EventArgs e) { DeleteSelectedColumn(); }
        private void OnUndoDeleteClicked(object sender, System.EventArgs e) { UndoDelete(); }
        /// <summary>
        /// MoveSelected takes a signed offset: -1 moves the focused column one place up, 1 moves it
        /// one place down.
        /// </summary>
        private void OnMoveUpClicked(object sender, System.EventArgs e) { MoveSelected(-1); }
        private void OnMoveDownClicked(object sender, System.EventArgs e) { MoveSelected(1); }
        private void OnColumnsInvalidRow(object sender, DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventArgs e)
        {
            // NoAction suppresses the grid's own error message for the invalid row, so the error
            // text is shown only as a toast.
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.NoAction;
            ShowToast(e.ErrorText);
        }
        private void OnColumnsFocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e) { UpdateCommandState(); }
        /// <summary>
        /// PostEditor writes the open cell editor's value into the row's data source without
        /// closing the editor. It is skipped while populating or when no cell is being edited.
        /// </summary>
        private void CommitColumnsEdit(object sender, System.EventArgs e) { if (!isPopulating && columnsView.IsEditing) columnsView.PostEditor(); }
        /// <summary>
        /// This is the same commit, wired to the validation event.
        /// </summary>
        private void CommitColumnsEditOnValidate(object sender, System.EventArgs e) { if (!isPopulating && columnsView.IsEditing) columnsView.PostEditor(); }
        private void ResetLoadState()
        {
            isReloading = false;
            // The reload flag is cleared first, then every part of the view is redrawn from the
            // model.
            RefreshAll();
        }
        private void CloseAndRefreshColumns()
        {
            // CloseEditor posts and hides any open cell editor before RefreshData rereads the
            // rows, so no editor stays open over rows that are being replaced.
            columnsView.CloseEditor();
            columnsView.RefreshData();
        }
        /// <summary>
        /// A null id asks EditForeignKey for a new item, while edit and double click pass the
        /// focused row's id. Indexes and unique keys below use the same null-for-new pattern.
        /// </summary>
        private void OnAddForeignKeyClicked(object sender, System.EventArgs e) { EditForeignKey(null); }
        private void OnEditForeignKeyClicked(object sender, System.EventArgs e) { EditForeignKey(GetFocusedItemId(foreignKeysView)); }
        private void OnDeleteForeignKeyClicked(object sender, System.EventArgs e) { RemoveFocusedItem(foreignKeysView); }
        private void OnForeignKeyDoubleClicked(object sender, System.EventArgs e) { EditForeignKey(GetFocusedItemId(foreignKeysView)); }
        private void OnAddIndexClicked(object sender, System.EventArgs e) { EditIndex(null); }
        private void OnEditIndexClicked(object sender, System.EventArgs e) { EditIndex(GetFocusedItemId(indexesView)); }
        private void OnDeleteIndexClicked(object sender, System.EventArgs e) { RemoveFocusedItem(indexesView); }
        private void OnIndexDoubleClicked(object sender, System.EventArgs e) { EditIndex(GetFocusedItemId(indexesView)); }
        private void OnAddUniqueClicked(object sender, System.EventArgs e) { EditUnique(null); }
        private void OnEditUniqueClicked(object sender, System.EventArgs e) { EditUnique(GetFocusedItemId(uniquesView)); }
        private void OnDeleteUniqueClicked(object sender, System.EventArgs e) { RemoveFocusedItem(uniquesView); }
        private void OnUniqueDoubleClicked(object sender, System.EventArgs e) { EditUnique(GetFocusedItemId(uniquesView)); }
        private void OnAddCheckClicked(object sender, System.EventArgs e) { AddCheck(); }
        private void OnDeleteCheckClicked(object sender, System.EventArgs e) { RemoveFocusedItem(checksView); }
        private void OnItemFocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e) { UpdateButtonStates(); }
        private void OnTabPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            // Rebinding is skipped when there is no model or its state is anything but Ready.
            if (model != null && model.State == DesignerState.Ready) BindAllGrids();
        }
        private void OnChecksInvalidRow(object sender, DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventArgs e)
        {
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.NoAction;
            ShowToast(e.ErrorText);
        }
        /// <summary>
        /// All four checks share issuesByItemId, which is keyed by the design item's Guid, so an
        /// item is flagged whenever any issue is recorded under its id.
        /// </summary>
        private bool HasForeignKeyIssues(TalnoTo.SchemaModel.ForeignKeyDesign item) { return issuesByItemId.ContainsKey(item.Id); }
        private bool HasIndexIssues(TalnoTo.SchemaModel.IndexDesign item) { return issuesByItemId.ContainsKey(item.Id); }
        private bool HasUniqueIssues(TalnoTo.SchemaModel.UniqueDesign item) { return issuesByItemId.ContainsKey(item.Id); }
        private bool HasCheckIssues(TalnoTo.SchemaModel.CheckDesign item) { return issuesByItemId.ContainsKey(item.Id); }
        private void OnOpenInQueryExecutorClicked(object sender, System.EventArgs e) { OpenScriptInQueryExecutor(); }
        private void OnApplyClicked(object sender, System.EventArgs e) { ShowApplyDialog(); }
        private void OnReloadClicked(object sender, System.EventArgs e) { StartReloadKeepingEdits(); }
        private void OnStopApplyClicked(object sender, System.EventArgs e)
        {
            // This only signals the apply token and does nothing when no apply source exists.
            if (applyCancellation != null) applyCancellation.Cancel();
        }
        private void OnUnderstoodChanged(object sender, System.EventArgs e) { UpdateApplyControls(); }
        private void OnCheckTimerTick(object sender, System.EventArgs e) { ScheduleCheck(); }
        private void OnSettingChanged(object sender, string key)
        {
            // When the key matches this catalog entry, the interval is reread with a default of
            // 400 and raised to at least 100, so a stored 20 becomes 100 and a stored 650 stays
            // 650. The IsDisposed test drops notifications that arrive after the control is gone.
            if (key == OptionCatalog.UiStrings.ay() && !IsDisposed) checkTimer.Interval = System.Math.Max(100, TalnoTo.Modules.TableDesigner.TableDesignerDocument.ReadSettingOrDefault<int>(hostServices, OptionCatalog.UiStrings.ay(), 400));
        }
        private void ReleaseResources(object sender, System.EventArgs e)
        {
            if (applyCancellation != null) applyCancellation.Cancel();
            // The timer is stopped before the check token is cancelled, so a further tick can't
            // schedule a new check during cleanup.
            checkTimer.Stop();
            if (checkCancellation != null) checkCancellation.Cancel();
            if (editor != null) editor.Dispose();
        }
        private string FormatRiskLine(TalnoTo.SchemaModel.RiskItem risk) { return OptionCatalog.UiStrings.el() + model.RiskLine(risk); }
        private void PostReloadOutcome(System.Threading.Tasks.Task<string> task)
        {
            // BeginInvoke needs a live window handle, so an outcome that arrives after disposal or
            // before the handle exists is dropped. The catch absorbs the exception BeginInvoke
            // throws if the handle is destroyed between the test and the call.
            if (IsDisposed || !IsHandleCreated) return;
            try { BeginInvoke((System.Action)delegate { OnReloadCompleted(task); }); }
            catch (System.Exception) { }
        }
        private void PostRefreshOutcome(System.Threading.Tasks.Task<string> task)
        {
            if (IsDisposed || !IsHandleCreated) return;
            try { BeginInvoke((System.Action)delegate { OnReloadCompleted(task); }); }
            catch (System.Exception) { }
        }
        private string BuildRiskLine(TalnoTo.SchemaModel.RiskItem risk) { return OptionCatalog.UiStrings.el() + model.RiskLine(risk); }
        private void ShowApplyProgress(TalnoTo.Contracts.ApplyProgress progress)
        {
            // Index is shown plus one and capped at Count: index 0 of 5 displays 1, and index 5 of
            // 5 still displays 5. Any step text is passed through OneLine with a limit of 90.
            // Updates are ignored once applying is false or the control is disposed.
            if (applying && !IsDisposed)
                validityLabel.Text = OptionCatalog.UiStrings.eM() + System.Math.Min(progress.Index + 1, progress.Count) + OptionCatalog.UiStrings.em() + progress.Count + (string.IsNullOrEmpty(progress.Text) ? OptionCatalog.UiStrings.cO() : OptionCatalog.UiStrings.eN() + OneLine(progress.Text, 90) + OptionCatalog.UiStrings.cO());
        }
        private void PostApplyOutcome(System.Threading.Tasks.Task<ApplyOutcome> task)
        {
            if (IsDisposed || !IsHandleCreated) return;
            // This uses the same marshalling as the reload posts: OnApplyCompleted runs on the UI
            // thread, or the outcome is dropped when there is no live handle.
            try { BeginInvoke((System.Action)delegate { OnApplyCompleted(task); }); }
            catch (System.Exception) { }
        }
        /// <summary>
        /// This is a flat display row shared by the foreign key, index and unique grids. Properties
        /// that don't apply to an item's kind stay null, or false for Unique.
        /// </summary>
        public sealed class ItemRow
        {
            public ItemRow() { }
            // The grids build their rows from the design item with this id (a foreign key, an index or a unique key).
            public ItemRow(TableDesignerModel model, System.Guid id)
            {
                Id = id;
                var design = model.Edited;
                var engine = model.Engine;
                // All three lists are searched, and if an id appears in more than one, the first
                // branch wins: foreign key, then index, then unique key. An id found in none
                // leaves only Id set.
                var foreignKey = System.Linq.Enumerable.FirstOrDefault(design.ForeignKeys, item => item.Id == id);
                var index = System.Linq.Enumerable.FirstOrDefault(design.Indexes, item => item.Id == id);
                var unique = System.Linq.Enumerable.FirstOrDefault(design.Uniques, item => item.Id == id);
                if (foreignKey != null)
                {
                    Name = foreignKey.Name;
                    Columns = model.ColumnNames(foreignKey.ColumnIds);
                    // For example, schema sales, table Orders and columns Id and Region give
                    // "sales.Orders (Id, Region)"; an empty schema gives "Orders (Id, Region)".
                    Reference = (string.IsNullOrEmpty(foreignKey.ReferencedSchema) ? string.Empty : foreignKey.ReferencedSchema + ".") + foreignKey.ReferencedTable
                        + " (" + string.Join(", ", foreignKey.ReferencedColumns) + ")";
                    OnDelete = ReferentialActionText(foreignKey.OnDelete);
                    OnUpdate = ReferentialActionText(foreignKey.OnUpdate);
                    Options = TalnoTo.SchemaModel.ItemOptionsText.Of(foreignKey, engine);
                }
                else if (index != null)
                {
                    Name = index.Name;
                    // Each key column is named in order, with " DESC" added when it is descending,
                    // for example "Name, CreatedAt DESC".
                    Columns = string.Join(", ", System.Linq.Enumerable.Select(index.Columns, c => design.ColumnName(c.ColumnId) + (c.Descending ? " DESC" : string.Empty)));
                    Unique = index.IsUnique;
                    Included = model.ColumnNames(index.IncludedColumnIds);
                    Filter = index.Filter;
                    Options = TalnoTo.SchemaModel.ItemOptionsText.Of(index, engine);
                }
                else if (unique != null)
                {
                    Name = unique.Name;
                    Columns = model.ColumnNames(unique.ColumnIds);
                    Options = TalnoTo.SchemaModel.ItemOptionsText.Of(unique, engine);
                }
            }
            public System.Guid Id { get; set; }
            public string Name { get; set; }
            public string Columns { get; set; }
            public string Reference { get; set; }
            public string OnDelete { get; set; }
            public string OnUpdate { get; set; }
            public bool Unique { get; set; }
            public string Included { get; set; }
            public string Filter { get; set; }
            public string Options { get; set; }
        }
        public sealed class CheckRow
        {
            /// <summary>
            /// Only the model and the id are kept, so each property read looks the check up again
            /// in the current edited design. A check that can't be found reads as empty strings,
            /// and writes to it are ignored.
            /// </summary>
            private readonly TalnoTo.Modules.TableDesigner.TableDesignerModel model;
            public CheckRow(TableDesignerModel model, System.Guid id) { this.model = model; Id = id; }
            public System.Guid Id { get; private set; }
            private TalnoTo.SchemaModel.CheckDesign FindCheck()
            {
                return model.Edited == null ? null : System.Linq.Enumerable.FirstOrDefault(model.Edited.Checks, item => item.Id == Id);
            }
            public string Name
            {
                get { var check = FindCheck(); return check == null ? string.Empty : check.Name ?? string.Empty; }
                // The trimmed new value is compared with the current one, so posting the same text
                // again, or the same text with spaces around it, calls nothing. On a real change,
                // the untrimmed value goes to the model together with the check's current
                // expression.
                set { var check = FindCheck(); if (check != null && (value ?? string.Empty).Trim() != Name) model.SetCheck(Id, value, check.Expression); }
            }
            public string Options
            {
                get { var check = FindCheck(); return check == null ? string.Empty : TalnoTo.SchemaModel.ItemOptionsText.Of(check, model.Engine); }
            }
            public string Expression
            {
                get { var check = FindCheck(); return check == null ? string.Empty : check.Expression ?? string.Empty; }
                // The expression uses the same change test but has its own model call, which
                // leaves the name alone.
                set { var check = FindCheck(); if (check != null && (value ?? string.Empty).Trim() != Expression) model.SetCheckExpression(Id, value); }
            }
        }
        private struct GridPair
        {
            public readonly DevExpress.XtraGrid.GridControl Grid;
            public readonly DevExpress.XtraGrid.Views.Grid.GridView View;
            public GridPair(DevExpress.XtraGrid.GridControl grid, DevExpress.XtraGrid.Views.Grid.GridView view) { Grid = grid; View = view; }
        }
        private sealed class ApplyProgressForwarder : System.IProgress<TalnoTo.Contracts.ApplyProgress>
        {
            private readonly System.Action<TalnoTo.Contracts.ApplyProgress> callback;
            private readonly System.Windows.Forms.Control target;
            public ApplyProgressForwarder(System.Action<TalnoTo.Contracts.ApplyProgress> callback, System.Windows.Forms.Control target) { this.callback = callback; this.target = target; }
            /// <summary>
            /// Report may be called from the apply task's thread. When the target needs
            /// marshalling, the callback is queued with BeginInvoke; otherwise it runs directly.
            /// Reports for a disposed or handle-less control are dropped, and any exception,
            /// including one thrown by the callback on the direct path, is swallowed and doesn't
            /// reach the caller.
            /// </summary>
            public void Report(TalnoTo.Contracts.ApplyProgress value)
            {
                try
                {
                    if (target.IsDisposed || !target.IsHandleCreated) return;
                    if (target.InvokeRequired) target.BeginInvoke(callback, value);
                    else callback(value);
                }
                catch (System.Exception) { }
            }
        }
    }
}
