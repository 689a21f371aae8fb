/*
 * Backs the table designer's lower half: the tooltips that show a cell's problem, the script
 * preview, the validity and risk text, a delayed background check of the script, the apply flow,
 * reloads and handing the script to the query executor. It also exposes read-only accessors and
 * Click methods that read or drive what the grids and buttons show on screen. The flags applying,
 * checking and reloading keep these flows from overlapping. checkedVersion and outcomeVersion are
 * compared with model.ChangeVersion to decide whether a check result or an apply outcome still
 * describes the current edits. RefreshState is the common redraw step: it runs after checks, and
 * ScheduleCheck and CheckNowAsync run when the check timer has restarted for a new version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using TalnoTo.Contracts;
using TalnoTo.CustomControls;
using TalnoTo.Models;
using TalnoTo.SchemaModel;

namespace TalnoTo.Modules.TableDesigner
{
    public partial class TableDesignerView : UserControl
    {
        // ---- a cell's problem, when there is one -----------------------

        private bool HasIssueOnColumn(ColumnRow row, GridColumn column)
        {
            // A null row, or a row with no entry in issuesByItemId, has no problem. Otherwise the
            // cell is marked when any of the row's issues belongs to this column, as BelongsToCell
            // decides.
            if (row == null || !issuesByItemId.ContainsKey(row.Id)) return false;
            return issuesByItemId[row.Id].Any(issue => BelongsToCell(issue, column));
        }

        // show the problem an issue holds for this cell as its tooltip
        private void ProvideToolTip(ToolTipControllerGetActiveObjectInfoEventArgs args)
        {
            // Pairs each grid control with its view, so the control the tooltip controller reports
            // can be matched to the view that can hit-test the mouse position.
            var grids = new[]
            {
                new { Control = columnsGrid, View = columnsView },
                new { Control = foreignKeysGrid, View = foreignKeysView },
                new { Control = indexesGrid, View = indexesView },
                new { Control = uniquesGrid, View = uniquesView },
                new { Control = checksGrid, View = checksView }
            };

            foreach (var grid in grids)
            {
                // Matching is by object identity. A control that is not one of the five grids
                // finds no entry and gets no tooltip.
                if (!ReferenceEquals(args.SelectedControl, grid.Control)) continue;

                var hit = grid.View.CalcHitInfo(args.ControlMousePosition);
                // Headers, empty space and other non-cell areas end the search with no tooltip.
                // The method returns here because only one grid can match.
                if (!hit.InRowCell) return;

                var item = grid.View.GetRow(hit.RowHandle);
                String text = null;

                // On the columns grid the description column shows why descriptions are
                // unavailable, and the identity column shows its blocked reason. Any other cell
                // shows its own issue. Item and check rows show the item-level issue whatever
                // column is hovered.
                if (item is ColumnRow r)
                {
                    if (ReferenceEquals(hit.Column, descriptionColumn) && !model.DescriptionsSupported)
                        text = model.DescriptionsUnavailableReason;
                    else if (ReferenceEquals(hit.Column, identityColumn) && model.IdentityBlockedReason(r.Id) != null)
                        text = model.IdentityBlockedReason(r.Id);
                    else text = CellIssueText(r.Id, hit.Column);
                }
                else if (item is ItemRow i) text = ItemIssueText(i.Id);
                else if (item is CheckRow c) text = ItemIssueText(c.Id);

                // The object key joins the column name and the row handle, for example "colType"
                // and 3 give "colType3". Each cell therefore counts as a separate tooltip object.
                // A null text leaves args.Info unset, so no tooltip appears.
                if (text != null) args.Info = new ToolTipControlInfo(hit.Column.Name + hit.RowHandle, text);

                return;
            }
        }

        // switch to the tab by its yaml name ("foreign_keys", "indexes", "uk_check")
        public void SelectTab(String which)
        {
            if (which == "foreign_keys") foreignKeysTab.Parent = foreignKeysTab.Parent;
            // Any other value, including null or an unknown name, falls back to the description
            // tab.
            if (which == "foreign_keys") detailTabs.SelectedTabPage = foreignKeysTab;
            else if (which == "indexes") detailTabs.SelectedTabPage = indexesTab;
            else if (which == "uk_check") detailTabs.SelectedTabPage = uniquesAndChecksTab;
            else detailTabs.SelectedTabPage = descriptionTab;
        }

        // close the cell editor so everything typed so far becomes the row
        public void CommitEditor()
        {
            // The editor is closed first so the typed value reaches the row, and RefreshData then
            // redraws the grid from the updated rows.
            columnsView.CloseEditor();
            columnsView.RefreshData();
        }

        // one piece of the columns grid as it is on screen
        public String ColumnCellText(int rowIndex, String fieldName)
        {
            // rowIndex is a visible position turned into a row handle, so under sorting it names
            // the row shown at that place. The text is the formatted display text, not the raw
            // value.
            return columnsView.GetRowCellDisplayText(columnsView.GetRowHandle(rowIndex), columnsView.Columns.ColumnByFieldName(fieldName));
        }

        // whether the column is shown
        public Boolean ColumnIsVisible(String fieldName)
        {
            // An unknown field name yields a null column and reads as hidden instead of throwing.
            GridColumn column = columnsView.Columns.ColumnByFieldName(fieldName);
            return column != null && column.Visible;
        }

        /// <summary>
        /// Whether a cell can be edited is decided per row by IsColumnEditable. A row that is not a
        /// ColumnRow is passed as null.
        /// </summary>
        public Boolean ColumnCellEnabled(int rowIndex, String fieldName)
        {
            GridColumn column = columnsView.Columns.ColumnByFieldName(fieldName);
            return IsColumnEditable(columnsView.GetRow(columnsView.GetRowHandle(rowIndex)) as ColumnRow, column);
        }

        // the reason the identity setting is blocked for a row; null when nothing's off
        public String ColumnIdentityReason(int rowIndex)
        {
            // Unlike the accessors around it, this indexes columnRows directly, so rowIndex is a
            // list position and not a view position.
            return model.IdentityBlockedReason(columnRows[rowIndex].Id);
        }

        // one checkbox on the columns grid as it is on screen
        public Boolean ColumnCellChecked(int rowIndex, String fieldName)
        {
            Object value = columnsView.GetRowCellValue(columnsView.GetRowHandle(rowIndex), fieldName);
            // A null or non-Boolean value reads as unchecked.
            return value is Boolean && (Boolean)value;
        }

        // move the cursor to one row of the columns grid by view position
        public void SelectColumnRow(Int32 rowIndex)
        {
            // Focus moves by row handle, and the command state is recomputed right away for the
            // newly focused row.
            columnsView.FocusedRowHandle = columnsView.GetRowHandle(rowIndex);
            UpdateCommandState();
        }

        // the columns grid's first row; `null` before the grid has filled
        public ColumnRow FirstRow => columnRows.Count > 0 ? columnRows[0] : null;

        /// <summary>
        /// These report the buttons' current Enabled flags as the last state update left them.
        /// </summary>
        public Boolean MoveUpEnabled => moveUpButton.Enabled;
        public Boolean MoveDownEnabled => moveDownButton.Enabled;

        // the table name box's tooltip text
        public String TableNameToolTipText => nameEdit.ToolTip;

        // one piece of the foreign keys, indexes, unique constraints or extra checks grid as it is on screen
        public String ItemCellText(String grid, Int32 rowIndex, String fieldName)
        {
            // Any grid name other than the three listed, including a misspelt one, reads the
            // checks grid.
            GridView view = grid == "ForeignKeys" ? foreignKeysView
                : grid == "Indexes" ? indexesView
                : grid == "Uniques" ? uniquesView
                : checksView;
            return view.GetRowCellDisplayText(view.GetRowHandle(rowIndex), view.Columns.ColumnByFieldName(fieldName));
        }

        // the columns tab's note — empty while it is hidden
        public String ColumnNoteText => columnNoteLabel.Visible ? columnNoteLabel.Text : String.Empty;

        public String OpenInQueryExecutorText => openInQueryExecutorButton.Text;

        public String ForeignKeysTabText => foreignKeysTab.Text;

        public String IndexesTabText => indexesTab.Text;

        public String UniqueCheckTabText => uniquesAndChecksTab.Text;

        /// <summary>
        /// These count the backing lists, which can differ from what a filtered grid shows.
        /// </summary>
        public Int32 ForeignKeyRowCount => foreignKeyRows.Count;
        public Int32 IndexRowCount => indexRows.Count;

        // the grid's shown rows
        public Int32 IndexGridRowCount => indexesView.RowCount;

        // the first cell's text the grid shows right now
        public String IndexGridFirstCell => indexesView.RowCount == 0 ? null : indexesView.GetRowCellDisplayText(0, indexesView.VisibleColumns[0]);

        public Int32 UniqueRowCount => uniqueRows.Count;
        public Int32 CheckRowCount => checkRows.Count;

        // the table name box's red line
        public String TableNameErrorText => nameEdit.ErrorText;

        public Boolean DescriptionEditorEnabled => descriptionEdit.Enabled;

        public String DescriptionNote => descriptionStatusLabel.Text;

        /// <summary>
        /// Exposes the same list object to callers, typed as read-only.
        /// </summary>
        public IReadOnlyList<CheckRow> CheckRows => checkRows;

        // seams for the apply dialog and the hand-over to the query executor
        public Action<Object> ApplyDialogHook { get; set; }
        /// <summary>
        /// When set, these hooks take over: ApplyDialogHook is handed the open dialog, and
        /// OpenInQueryExecutorHook receives the script instead of it being handed to host
        /// navigation.
        /// </summary>
        public Action<String> OpenInQueryExecutorHook { get; set; }

        private void InitializeHandlers()
        {
            openInQueryExecutorButton.Click += OnOpenInQueryExecutorClicked;
            applyButton.Click += OnApplyClicked;
            reloadButton.Click += OnReloadClicked;
            stopApplyButton.Click += OnStopApplyClicked;
            understoodCheck.CheckedChanged += OnUnderstoodChanged;
            // The check delay comes from settings, defaults to 400 ms and is never below 100 ms. A
            // stored 50 gives 100, and a stored 700 stays 700.
            checkTimer.Interval = Math.Max(100, TableDesignerDocument.ReadSettingOrDefault<int>(hostServices, TableDesignerSettings.ScriptDelayKey, 400));
            checkTimer.Tick += OnCheckTimerTick;
            // Subscribes to settings changes only when a host is present.
            if (hostServices != null) hostServices.Settings.Changed += OnSettingChanged;
            // ReleaseResources runs when the control is disposed.
            Disposed += ReleaseResources;
            // Without host editor services no editor is created. editor then stays null, and
            // ScriptText falls back to shownScript.
            if (hostServices != null && hostServices.Editors != null)
            {
                // the engine's own highlighting family
                String family = hostServices.Analysis != null ? hostServices.Analysis.DialectIdOf(model.Engine) : null;
                editor = hostServices.Editors.CreateEditor(family);
                // The preview is read-only, so the script can only come from the model.
                editor.ReadOnly = true;
                editor.Control.Dock = DockStyle.Fill;
                scriptPanel.Controls.Add(editor.Control);
            }
        }

        private void RefreshState()
        {
            // Outside the Ready state, pending checks are stopped and nothing else is redrawn.
            if (model.State != DesignerState.Ready)
            {
                checkTimer.Stop();
                return;
            }

            ScriptInfo script = model.Script;
            // With no statements, the preview shows a placeholder built from script.Empty or its
            // fallback text.
            String shown = script.HasStatements ? script.Text
                : "Script.No routine" + (script.Empty ?? "Script.Not rebuilt");
            // The editor text is only replaced when the shown text really changed, so unchanged
            // refreshes leave the editor as it is.
            if (shown != shownScript)
            {
                shownScript = shown;
                // The editor is unlocked only for the assignment and locked again straight after.
                if (editor != null) { editor.ReadOnly = false; editor.Text = shown; editor.ReadOnly = true; }
            }

            UpdateValidityDisplay(script);
            UpdateRiskDisplay(script);

            // The hand-over button is usable when the script has statements or the model holds a
            // script to hand over.
            openInQueryExecutorButton.Enabled = script.HasStatements || !String.IsNullOrEmpty(model.ScriptToHandOver);
            // The outcome counts only while it belongs to the current ChangeVersion and left part
            // of the script unrun. In that case the button label changes.
            Boolean partial = model.LastApply != null && outcomeVersion == model.ChangeVersion
                && !String.IsNullOrEmpty(model.LastApply.RemainingScript);
            openInQueryExecutorButton.Text = partial ? "Button.Open in query executor_Omitted" : "Button.Open in query executor";
            UpdateApplyControls();

            // A version not yet checked cancels any running check and restarts the timer. Stop
            // followed by Start restarts the countdown, so each new edit pushes the check back by
            // the full interval.
            if (model.ChangeVersion != checkedVersion)
            {
                if (checking && checkCancellation != null) checkCancellation.Cancel();
                checkTimer.Stop();
                checkTimer.Start();
            }
        }

        /// <summary>
        /// Precedence: a running apply keeps its progress text, then a reload note for the current
        /// version, then the last apply outcome for the current version, and only then the validity
        /// state.
        /// </summary>
        private void UpdateValidityDisplay(ScriptInfo script)
        {
            String text;
            Color color = Color.Empty;

            if (applying)
            {
                // ValidityText mirrors whatever the label already shows.
                ValidityText = validityLabel.Text;
                return;                                              // the progress text stays until the action ends
            }

            // The reload note is shown only while its version equals ChangeVersion. Once the
            // version moves on, the note stops being shown.
            if (!String.IsNullOrEmpty(model.ReloadNote) && model.ReloadNoteVersion == model.ChangeVersion)
            {
                text = "Validity.Applied" + model.ReloadNote;
                ValidityText = text;
                if (validityLabel.Text != text) validityLabel.Text = text;
                validityLabel.Appearance.ForeColor = SuccessColor;
                validityLabel.Appearance.Options.UseForeColor = true;
                return;
            }

            if (model.LastApply != null && outcomeVersion == model.ChangeVersion)
            {
                ApplyOutcome last = model.LastApply;
                // Applied and TriedAndUndone both get the success wording and colour. A leftover
                // remaining script adds a note about the unrun share.
                text = (last.Kind == ApplyKind.Applied || last.Kind == ApplyKind.TriedAndUndone
                        ? "Validity.Applied"
                        : "Validity.Validation failed")
                    + last.Message
                    + (String.IsNullOrEmpty(last.RemainingScript) ? String.Empty : "Validity.At the operation a share remains_With the apply the operation is looked at the next time the dialog is opened");
                ValidityText = text;
                if (validityLabel.Text != text) validityLabel.Text = text;
                validityLabel.Appearance.ForeColor = last.Kind == ApplyKind.Applied || last.Kind == ApplyKind.TriedAndUndone ? SuccessColor : ErrorColor;
                validityLabel.Appearance.Options.UseForeColor = true;
                return;
            }

            switch (model.Validity)
            {
                case ValidityState.NoChanges:
                    text = script.Empty ?? "Validity.Nothing changed";
                    break;
                case ValidityState.LocalErrors:
                    // Refused issues are cut down to distinct messages. At most three are shown,
                    // each flattened to 200 characters. With five distinct messages, three are
                    // shown followed by a count of 2.
                    var refused = model.Issues.Where(IsRefused).Select(i => i.Message).Distinct().ToList();
                    text = "Validity.An entry is still missing_Notes" + (refused.Count == 0 ? String.Empty
                        : String.Join(" ", refused.Take(3).Select(x => OneLine(x, 200)))
                          + (refused.Count > 3 ? "Validity.Further open notes" + (refused.Count - 3) + "Validity.Further open notes_Ending" : String.Empty) + " ") + "Validity.The statement exists but is missing the designer's kind of operation";
                    color = ErrorColor;
                    break;
                case ValidityState.Pending:
                    text = script.HasStatements ? "Validity.Checked as soon as you pause"
                        : script.Empty ?? "Validity.Nothing changed";
                    break;
                case ValidityState.Checking:
                    text = "Validity.The analysis checks the statement";
                    break;
                case ValidityState.Skipped:
                    text = "Validity.Won't be checked";
                    color = WarningColor;
                    break;
                case ValidityState.Valid:
                    // Validity notes, when there are any, follow the pass text, separated by
                    // spaces.
                    text = "Validity.Validation passed" + (model.ValidityNotes.Count > 0
                        ? " " + String.Join(" ", model.ValidityNotes) : String.Empty);
                    color = SuccessColor;
                    break;
                case ValidityState.Invalid:
                    text = "Validity.Validation failed" + model.ValidityMessage;
                    color = ErrorColor;
                    break;
                // Any state not listed, CouldNotVerify included, lands here with the warning
                // colour.
                default:        // CouldNotVerify carries its reason too
                    text = "Validity.Could not verify" + model.ValidityMessage;
                    color = WarningColor;
                    break;
            }

            ValidityText = text;
            if (validityLabel.Text != text) validityLabel.Text = text;
            validityLabel.Appearance.ForeColor = color;
            // Color.Empty stands for "no colour", so the label falls back to its default colour.
            validityLabel.Appearance.Options.UseForeColor = color != Color.Empty;

            // Valid, pending and checking states share one fixed tooltip. All others show the
            // model's validity message.
            var toolTip = (model.Validity == ValidityState.Valid || model.Validity == ValidityState.Pending
                || model.Validity == ValidityState.Checking) ? "Validity.Every field is the server's call" : model.ValidityMessage;
            if (validityLabel.ToolTip != toolTip) validityLabel.ToolTip = toolTip;
        }

        // every risk in its own words, under the script — and the box ticked back off when
        // a fresh statement set arrives, so a changed definition has to be understood again
        private void UpdateRiskDisplay(ScriptInfo script)
        {
            // One line per risk, formatted by FormatRiskLine.
            String text = String.Join("\n", script.Risks.Select(FormatRiskLine));
            RiskText = text;
            if (risksLabel.Text != text) risksLabel.Text = text;

            // The tick is cleared only when the risk text changes. A refresh with identical risks
            // keeps the user's confirmation.
            if (text != lastRiskText) { lastRiskText = text; understoodCheck.Checked = false; }
            // The box appears only when at least one risk needs understanding.
            understoodCheck.Visible = script.Risks.Any(r => r.NeedsUnderstanding);
        }

        // ---- deferred check --------------------------------------------

        private void ScheduleCheck()
        {
            checkTimer.Stop();
            // Does nothing outside Ready or when the current version has already been checked.
            if (model.State != DesignerState.Ready || model.ChangeVersion == checkedVersion) return;
            // While a check runs, the timer is restarted to try again later instead of running two
            // checks at once.
            if (checking) { checkTimer.Start(); return; }     // behind the running check
            StartCheck();
        }

        /// <summary>
        /// Lets synchronous callers start a check without awaiting it.
        /// </summary>
        private async void StartCheck()
        {
            await CheckNowAsync();
        }

        public async Task CheckNowAsync()
        {
            checkTimer.Stop();
            // Repeats the guard because this method is also public and can be called directly.
            if (model.State != DesignerState.Ready || model.ChangeVersion == checkedVersion) return;

            checking = true;
            // A fresh token source for each check. RefreshState cancels it when the version
            // changes during the check.
            checkCancellation = new CancellationTokenSource();

            try
            {
                await RunCheckAsync();
            }
            catch (OperationCanceledException) { }
            finally
            {
                // The flag is cleared before RefreshState, so a version that changed during the
                // check restarts the timer there.
                checking = false;
                RefreshState();                                      // whatever became current in the meantime
            }
        }

        public Boolean ApplyAllowed
        {
            get
            {
                // Apply needs Ready, no apply in progress and model.CanApply.
                if (model.State != DesignerState.Ready || applying || !model.CanApply) return false;
                // Only Valid, CouldNotVerify and Skipped pass. Errors, pending and checking states
                // block apply.
                switch (model.Validity)
                {
                    case ValidityState.Valid:
                    case ValidityState.CouldNotVerify:
                    case ValidityState.Skipped: break;                  // too big / not checkable: allowed, with the note
                    default: return false;                              // errors / not yet checked / checking
                }
                // Any risk that needs understanding also requires the tick.
                if (model.Script.Risks.Any(r => r.NeedsUnderstanding) && !understoodCheck.Checked) return false;
                return true;
            }
        }

        // the single reason the apply button is off
        private String GetApplyBlockedReason()
        {
            // The first matching rule wins. With local errors and an unticked risk, the
            // local-errors reason is shown.
            if (model == null || model.State != DesignerState.Ready) return "Validity.No connection";
            if (applying) return "Validity.Apply is running";
            if (model.HasLocalErrors) return "Validity.Apply locked_An entry is still missing";
            if (!model.Script.HasStatements) return "Apply.Nothing to apply";
            switch (model.Validity)
            {
                case ValidityState.Invalid: return "Apply.Check found problems" + model.ValidityMessage;
                case ValidityState.Pending:
                case ValidityState.Checking: return "Retire.CheckingDelay";
            }
            if (model.Script.Risks.Any(r => r.NeedsUnderstanding) && !understoodCheck.Checked) return "Button.Understood";
            return "Apply.No matters";
        }

        /// <summary>
        /// Called after every state change so the buttons follow the flags and the model.
        /// </summary>
        private void UpdateApplyControls()
        {
            applyButton.Enabled = ApplyAllowed;
            // The tooltip is either the ready text or the single blocking reason.
            applyButton.ToolTip = applyButton.Enabled ? "ApplyReady" : GetApplyBlockedReason();
            // Stop and Apply swap places while an apply runs.
            stopApplyButton.Visible = applying;
            applyButton.Visible = !applying;

            ReloadOffer offer = model == null ? ReloadOffer.None : model.ReloadOffered;
            // A null model gives ReloadOffer.None, which ends the check before ChangeVersion is
            // read. The button also needs an outcome for the current version.
            Boolean showReload = !applying && offer != ReloadOffer.None && outcomeVersion == model.ChangeVersion;
            reloadButton.Visible = showReload;
            if (showReload)
            {
                // A Continue offer and any other offer get different labels and tips.
                reloadButton.Text = offer == ReloadOffer.Continue ? "Button.Report new column" : "Button.Read cells";
                reloadButton.ToolTip = offer == ReloadOffer.Continue ? "ReloadContinueTip" : "ReloadFitTip";
            }
        }

        // ---- apply -----------------------------------------------------

        private void StartReloadKeepingEdits()
        {
            // The reloading flag keeps a second click from starting another reload.
            if (reloading || model == null || model.ReloadOffered == ReloadOffer.None) return;
            reloading = true;
            reloadButton.Enabled = false;

            // With TaskScheduler.Default, PostReloadOutcome receives the finished task on a
            // thread-pool thread, whether it succeeded, failed or was cancelled.
            model.ReloadKeepingEditsAsync(CancellationToken.None).ContinueWith(new Action<Task<string>>(PostReloadOutcome), TaskScheduler.Default);
        }

        // read the table back; a new object has nothing to read
        private void StartRefresh()
        {
            if (reloading || applying || model == null || model.State != DesignerState.Ready) return;
            // A new object has nothing on the server to read, so only a toast is shown and no
            // flags change.
            if (model.IsNew)
            {
                if (hostServices != null) hostServices.Ui.ShowToast("ReloadJustCreated");
                return;
            }

            reloading = true;
            reloadButton.Enabled = false;
            refreshButton.Enabled = false;

            // Same continuation pattern as the reload, but it ends in PostRefreshOutcome.
            model.ReloadKeepingEditsAsync(CancellationToken.None).ContinueWith(new Action<Task<string>>(PostRefreshOutcome), TaskScheduler.Default);
        }

        public void ClickRefresh() => StartRefresh();

        private void OnReloadCompleted(Task<string> task)
        {
            // Flags and buttons are reset before the disposal check, so the state is cleared even
            // when the control is gone.
            reloading = false;
            reloadButton.Enabled = true;
            refreshButton.Enabled = true;
            if (IsDisposed) return;
            // A success gives the task's own message. Failure gives the base exception's message,
            // and a cancellation without an exception gives "ReloadFailed".
            var message = task.Status == TaskStatus.RanToCompletion ? task.Result
                : (task.Exception == null ? "ReloadFailed" : task.Exception.GetBaseException().Message);
            // Long messages are cut to 197 characters plus "...", 200 in total. An empty message
            // shows no toast.
            if (hostServices != null && !String.IsNullOrEmpty(message)) hostServices.Ui.ShowToast(message.Length > 200 ? message.Substring(0, 197) + "..." : message);
            RefreshAll();
        }

        public Boolean ReloadButtonVisible => reloadButton.Visible;
        public String ReloadButtonText => reloadButton.Text;

        public void ClickReload() => StartReloadKeepingEdits();

        public Boolean Reloading => reloading;

        private Boolean IsProductionConnection => connection != null && connection.Environment == EnvironmentType.Production;

        /// <summary>
        /// ApplyAllowed is checked again because ClickApply can call this directly.
        /// </summary>
        private void ShowApplyDialog()
        {
            if (!ApplyAllowed) return;

            ScriptInfo script = model.Script;
            // For connection "A" and database "B" the target reads "A (B)". With no database name
            // it is just "A".
            String target = connection == null ? "(no connection)"
                : connection.ConnectionName + (String.IsNullOrEmpty(connection.DatabaseName) ? String.Empty : " (" + connection.DatabaseName + ")");
            // Retyping the name is asked only on production connections, and only while the
            // setting, default true, stays on.
            Boolean retypeName = IsProductionConnection && TableDesignerDocument.ReadSettingOrDefault<bool>(hostServices, TableDesignerSettings.ConfirmProdKey, true);

            // Line endings are first collapsed to LF and then expanded to CRLF, so existing CRLF
            // pairs do not become "\r\r\n".
            ApplyDialogInfo info = new ApplyDialogInfo
            {
                Script = script.Text.Replace("\r\n", "\n").Replace("\n", "\r\n"),
                Intro = String.Concat(
                    "About to run ",
                    script.Statements.Count.ToString(),
                    script.Statements.Count == 1 ? " statement" : " statements",
                    " on ",
                    target,
                    script.RebuildReason != null ? ". The table will be rebuilt" : String.Empty,
                    model.Features.RunsInOneTransaction ? ", all in one transaction." : ", not in one transaction."),
                Risks = String.Join("\n", script.Risks.Select(BuildRiskLine)),
                NeedsNotCheckedTick = model.Validity == ValidityState.CouldNotVerify,
                RetypeName = retypeName ? connection.ConnectionName : null,
                Warning = model.Features.NoRollbackWarning,
                DryRunAllowed = model.Features.CanDryRun,
                DryRunReason = model.Features.DryRunReason
            };

            Boolean dryRun;
            using (ApplyDialog dialog = new ApplyDialog(info))
            {
                // A cancelled dialog ends the method before any state changes. The hook, when set,
                // receives the open dialog.
                if (!ShowDialogWithHook(dialog, ApplyDialogHook != null ? () => ApplyDialogHook(dialog) : (Action)null)) return;
                // The dry-run choice is read before the dialog is disposed.
                dryRun = dialog.DryRun;
            }

            // The flag, the token source and the disabled editing panel stay in place until
            // OnApplyCompleted.
            applying = true;
            applyCancellation = new CancellationTokenSource();
            outerSplit.Panel1.Enabled = false;
            validityLabel.Text = "Applying...";
            // Turning UseForeColor off drops the previous result colour while progress is shown.
            validityLabel.Appearance.Options.UseForeColor = false;
            UpdateApplyControls();

            var forwarder = new ApplyProgressForwarder(ShowApplyProgress, this);
            // The continuation runs on a thread-pool thread, and PostApplyOutcome receives the
            // task in every final state.
            model.ApplyAsync(forwarder, applyCancellation.Token, dryRun).ContinueWith(new Action<Task<ApplyOutcome>>(PostApplyOutcome), TaskScheduler.Default);
        }

        /// <summary>
        /// Splits on CR, LF and tab, trims the pieces, drops empty ones and joins them with single
        /// spaces. With max 10, "abcdefghijkl" becomes "abcdefg...", which is 10 characters.
        /// </summary>
        public static String OneLine(String text, Int32 max)
        {
            String line = String.Join(" ", (text ?? String.Empty).Split(new[] { '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(part => part.Trim())
                .Where(part => part.Length != 0));
            if (line.Length > max) return line.Substring(0, max - 3).TrimEnd() + "...";
            return line;
        }

        private void OnApplyCompleted(Task<ApplyOutcome> task)
        {
            // The flag is cleared before the disposal check, so a disposed control is not left
            // marked as applying.
            applying = false;
            if (IsDisposed) return;
            outerSplit.Panel1.Enabled = true;

            ApplyOutcome outcome;
            // A faulted task becomes a Failed outcome with the base exception's message. A
            // cancelled task, which carries no exception, gets the cancellation text.
            if (task.Status != TaskStatus.RanToCompletion)
            {
                outcome = new ApplyOutcome
                {
                    Kind = ApplyKind.Failed,
                    Message = task.Exception == null ? "Apply was cancelled." : task.Exception.GetBaseException().Message
                };
            }
            else outcome = task.Result;

            // Stamping the current version ties the outcome to these edits. The outcome and the
            // reload offer disappear once ChangeVersion moves on.
            outcomeVersion = model.ChangeVersion;
            if (hostServices != null)
            {
                hostServices.Ui.ShowToast(outcome.Message);
                // Only an Applied result clears the host's cached metadata and refreshes the
                // object list. Errors there are swallowed so the outcome is still shown.
                if (outcome.Kind == ApplyKind.Applied && connection != null)
                {
                    try
                    {
                        hostServices.Metadata.Invalidate(connection);
                        hostServices.Ui.RefreshObjectsAsync(connection);
                    }
                    catch (Exception) { }
                }
            }
            LastOutcome = outcome;
            RefreshAll();
        }

        public ApplyOutcome LastOutcome { get; private set; }

        public void ClickApply() => ShowApplyDialog();

        public Boolean ApplyButtonEnabled => applyButton.Enabled;

        // the hard-to-undo operation's confirmation box
        public Boolean RiskTickVisible => understoodCheck.Visible;
        public Boolean RiskTickEnabled => understoodCheck.Enabled;

        /// <summary>
        /// Setting Checked raises CheckedChanged, so OnUnderstoodChanged runs just as for a click.
        /// </summary>
        public void TickUnderstand(Boolean on) { understoodCheck.Checked = on; }

        public Boolean Applying => applying;

        // hand the script over to the query executor
        private void OpenScriptInQueryExecutor()
        {
            string handed = model.ScriptToHandOver;

            // An empty or whitespace-only script is not handed over.
            if (string.IsNullOrWhiteSpace(handed)) return;

            // The hook, when set, replaces navigation entirely.
            if (OpenInQueryExecutorHook != null) OpenInQueryExecutorHook(handed);
            else if (hostServices != null) hostServices.Navigation.OpenDocument("ezsql.queryexecutor", new OpenRequest { Connection = connection, Arguments = { ["script"] = handed } });
        }

        /// <summary>
        /// Without an editor, the last text the preview would have shown is returned.
        /// </summary>
        public String ScriptText => editor == null ? shownScript : editor.Text;
        public String ValidityText { get; private set; }
        public String RiskText { get; private set; }

        // the script editor's geometry and theme state
        public String ScriptEditorInfo => editor == null ? "none" :
            editor.Control.Bounds.ToString() + "|handle=" + editor.Control.IsHandleCreated
            + "|visible=" + editor.Control.Visible + "|bg=" + editor.Control.BackColor
            + "|dark=" + hostServices.Editors.IsDarkTheme + "|theme=" + hostServices.Editors.ThemeName
            + "|mode=" + editor.LineCount;

        // the pixels of the editor window alone
        public System.Drawing.Bitmap ScriptEditorImage(out System.Drawing.Rectangle screenBounds)
        {
            // Returns null with empty bounds when there is no editor or its window handle does not
            // exist yet.
            screenBounds = System.Drawing.Rectangle.Empty;
            if (editor == null || !editor.Control.IsHandleCreated) return null;

            System.Windows.Forms.Control control = editor.Control;
            // Bounds are the client area in screen coordinates, matching the bitmap's size.
            screenBounds = control.RectangleToScreen(control.ClientRectangle);
            var image = new System.Drawing.Bitmap(control.ClientSize.Width, control.ClientSize.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
            {
                // The window draws into the bitmap's device context, which is always released in
                // finally, even if drawing throws.
                IntPtr dc = graphics.GetHdc();
                try { SendMessage(control.Handle, 792, dc, (IntPtr)4); }   // WM_PRINT with PRF_CLIENT
                finally { graphics.ReleaseHdc(dc); }
            }
            // The caller owns the bitmap and must dispose it.
            return image;
        }

        public Boolean OpenInQueryExecutorEnabled => openInQueryExecutorButton.Enabled;

        public void ClickOpenInQueryExecutor() => OpenScriptInQueryExecutor();

        protected override void Dispose(Boolean disposing)
        {
            // Only a managed dispose releases the components container.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
