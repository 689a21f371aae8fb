/*
 * Decides which cells of the columns grid can be edited, colors cells that have validation issues,
 * and manages the foreign key, index, unique and check grids with their dialogs and buttons.
 * RefreshIssueDisplay rebuilds issuesByItemId, which the RowCellStyle handlers, CellHasIssue and
 * CellIssueText read, so the highlighting reflects only issues gathered at the last refresh.
 * RebuildGridRows copies model.Edited items into the bound lists only when their id sequence
 * changes. It then calls BindAllGrids, which rebinds any grid whose row count has drifted from its
 * list. The Edit methods open a modal dialog and upsert its result into the model only when the
 * user confirms with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;
using TalnoTo.Models;
using TalnoTo.SchemaModel;

namespace TalnoTo.Modules.TableDesigner;

public partial class TableDesignerView : UserControl
{
    /// <summary>
    /// A null row or one that does not exist is read-only in every column. Otherwise the first
    /// matching column decides, in the order written. Columns not listed are editable, except
    /// nullable on a primary key row. For example, an identity row makes both default and computed
    /// read-only.
    /// </summary>
    private bool IsColumnEditable(ColumnRow row, GridColumn column)
    {
        if (row is null || !row.Exists) return false;
        if (column == sizeColumn) return row.TakesSize;
        if (column == nameColumn) return model.RenameBlockedReason(row.Id) is null;
        if (column == seedIncrementColumn) return row.Identity && (model.Features.IdentitySeedAndIncrement || model.Features.IdentityStartOnly);
        if (column == generationColumn) return row.Identity && model.Features.IdentityGenerationChoice;
        if (column == unsignedColumn) return row.CanBeUnsigned;
        if (column == generatedKindColumn) return row.IsComputed && model.Features.GeneratedColumnKindChoice;
        if (column == defaultColumn) return !row.IsComputed && !row.Identity;
        if (column == computedColumn) return !row.Identity;
        if (column == descriptionColumn) return model.DescriptionsSupported;
        // Identity is offered only on non-computed rows whose type is unknown to EngineTypes or
        // allows identity, and then only when the model gives no blocking reason.
        if (column == identityColumn)
        {
            var type = EngineTypes.Find(model.Engine, row.TypeName);
            if (!row.IsComputed && (type is null || type.CanBeIdentity)) return model.IdentityBlockedReason(row.Id) is null;
            return false;
        }
        return column != nullableColumn || !row.PrimaryKey;
    }

    /// <summary>
    /// Sets Cancel when the focused cell is not editable. A focused row that is not a ColumnRow
    /// becomes null, which IsColumnEditable treats as read-only.
    /// </summary>
    private void ValidateFocusedRow(object sender, CancelEventArgs e)
    {
        var view = (GridView)sender;
        e.Cancel = !IsColumnEditable(view.GetFocusedRow() as ColumnRow, view.FocusedColumn);
    }

    /// <summary>
    /// The early return lets the issue color win, so a read-only cell with an issue shows
    /// ErrorColor rather than gray.
    /// </summary>
    private void ColorRowCell(object sender, RowCellStyleEventArgs e)
    {
        var view = (GridView)sender;
        var row = view.GetRow(e.RowHandle) as ColumnRow;
        if (row is not null && HasIssueOnColumn(row, e.Column))
        {
            e.Appearance.ForeColor = ErrorColor;
            e.Appearance.Options.UseForeColor = true;
            return;
        }
        if (row is not null && !IsColumnEditable(row, e.Column))
        {
            e.Appearance.ForeColor = SystemColors.GrayText;
            e.Appearance.Options.UseForeColor = true;
        }
    }

    private void ShowTypeText(object sender, CustomColumnDisplayTextEventArgs e)
    {
        // Only the type column is rewritten. The bounds check skips negative or out-of-range list
        // indexes and leaves the grid's own text in place.
        if (e.Column != typeColumn || e.ListSourceRowIndex < 0 || e.ListSourceRowIndex >= columnRows.Count) return;
        e.DisplayText = columnRows[e.ListSourceRowIndex].TypeText;
    }

    private void ShowToolTip(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e) => ProvideToolTip(e);

    private void HighlightIssueCell(object sender, RowCellStyleEventArgs e)
    {
        var view = (GridView)sender;
        var row = view.GetRow(e.RowHandle);
        // Only ItemRow and CheckRow carry an id. Any other row yields Guid.Empty, which never gets
        // highlighted, so the whole row of an item with issues is colored.
        var id = row is ItemRow item ? item.Id : row is CheckRow check ? check.Id : Guid.Empty;
        if (id != Guid.Empty && issuesByItemId.ContainsKey(id))
        {
            e.Appearance.ForeColor = ErrorColor;
            e.Appearance.Options.UseForeColor = true;
        }
    }

    /// <summary>
    /// Distinct removes repeated messages, for example the same text reported by both model.Issues
    /// and DatabaseIssues. Returns null when the id has no issues.
    /// </summary>
    public string? ItemIssueText(Guid id) => issuesByItemId.TryGetValue(id, out var list) ? string.Join(" ", list.Select(issue => issue.Message).Distinct()) : null;

    /// <summary>
    /// An issue counts only if ColumnsForIssue maps its code to the columnsView column with that
    /// field name.
    /// </summary>
    public bool CellHasIssue(Guid columnId, string columnName)
    {
        if (!issuesByItemId.TryGetValue(columnId, out var list)) return false;
        var column = columnsView.Columns.ColumnByFieldName(columnName);
        return list.Any(issue => ColumnsForIssue(issue).Contains(column));
    }

    public string? CellIssueText(Guid columnId, GridColumn column)
    {
        // Returns null rather than an empty string when none of the item's issues map to this
        // column, so callers can test for absence.
        if (!issuesByItemId.TryGetValue(columnId, out var list)) return null;
        var text = string.Join(" ", list.Where(issue => ColumnsForIssue(issue).Contains(column)).Select(issue => issue.Message).Distinct());
        return text.Length == 0 ? null : text;
    }

    /// <summary>
    /// Database issues are merged only if IsDatabaseIssueCode accepts their code. Issues with an
    /// ItemId feed the per-item map. The first issue without one becomes nameEdit's error text, and
    /// an empty string clears it. Each tab header turns ErrorColor when any of its items has
    /// issues; Color.Empty restores the default.
    /// </summary>
    private void RefreshIssueDisplay()
    {
        var combined = model.Issues.Concat(model.DatabaseIssues.Where(issue => IsDatabaseIssueCode(issue.Code))).ToList();
        issuesByItemId = combined.Where(issue => issue.ItemId is not null).GroupBy(issue => issue.ItemId!.Value).ToDictionary(group => group.Key, group => group.ToList());
        var first = combined.FirstOrDefault(issue => issue.ItemId is null);
        var text = first?.Message ?? string.Empty;
        if (nameEdit.ErrorText != text) nameEdit.ErrorText = text;
        foreignKeysTab.Appearance.Header.ForeColor = model.Edited.ForeignKeys.Any(HasForeignKeyIssues) ? ErrorColor : Color.Empty;
        indexesTab.Appearance.Header.ForeColor = model.Edited.Indexes.Any(HasIndexIssues) ? ErrorColor : Color.Empty;
        uniquesAndChecksTab.Appearance.Header.ForeColor = model.Edited.Uniques.Any(HasUniqueIssues) || model.Edited.Checks.Any(HasCheckIssues) ? ErrorColor : Color.Empty;
    }

    /// <summary>
    /// Binds the four lists and subscribes handlers with +=, so each call adds another
    /// subscription.
    /// </summary>
    private void WireGridEvents()
    {
        foreignKeysGrid.DataSource = foreignKeyRows;
        indexesGrid.DataSource = indexRows;
        uniquesGrid.DataSource = uniqueRows;
        checksGrid.DataSource = checkRows;
        addForeignKeyButton.Click += OnAddForeignKeyClicked;
        editForeignKeyButton.Click += OnEditForeignKeyClicked;
        deleteForeignKeyButton.Click += OnDeleteForeignKeyClicked;
        foreignKeysView.DoubleClick += OnForeignKeyDoubleClicked;
        addIndexButton.Click += OnAddIndexClicked;
        editIndexButton.Click += OnEditIndexClicked;
        deleteIndexButton.Click += OnDeleteIndexClicked;
        indexesView.DoubleClick += OnIndexDoubleClicked;
        addUniqueButton.Click += OnAddUniqueClicked;
        editUniqueButton.Click += OnEditUniqueClicked;
        deleteUniqueButton.Click += OnDeleteUniqueClicked;
        uniquesView.DoubleClick += OnUniqueDoubleClicked;
        addCheckButton.Click += OnAddCheckClicked;
        deleteCheckButton.Click += OnDeleteCheckClicked;
        foreach (var view in new[] { foreignKeysView, indexesView, uniquesView, checksView })
        {
            view.RowCellStyle += HighlightIssueCell;
            view.FocusedRowChanged += OnItemFocusedRowChanged;
        }
        detailTabs.SelectedPageChanged += OnTabPageChanged;
        checksView.InvalidRowException += OnChecksInvalidRow;
    }
    /// <summary>
    /// Returns null when nothing is focused or the focused row is neither an ItemRow nor a
    /// CheckRow.
    /// </summary>
    private Guid? GetFocusedItemId(GridView view)
    {
        var row = view.GetFocusedRow();
        if (row is ItemRow item) return item.Id;
        if (row is CheckRow check) return check.Id;
        return null;
    }
    /// <summary>
    /// Closes any open in-place editor first, then removes the item from the model by id. Does
    /// nothing when no item row is focused.
    /// </summary>
    private void RemoveFocusedItem(GridView view)
    {
        var id = GetFocusedItemId(view);
        if (id is not null) { view.CloseEditor(); model.RemoveItem(id.Value); }
    }
    /// <summary>
    /// The hook receives the dialog instance once it is shown, through ShowDialogWithHook.
    /// </summary>
    public System.Action<object>? ForeignKeyDialogHook { get => foreignKeyDialogHook; set => foreignKeyDialogHook = value; }
    /// <summary>
    /// A null id opens the dialog for a new foreign key. An id not found among the edited foreign
    /// keys returns null without showing a dialog. On OK the result is upserted and a reference
    /// check restarts; on cancel the model is untouched and null is returned.
    /// </summary>
    public ForeignKeyDesign? EditForeignKey(Guid? id)
    {
        var current = id is null ? null : model.Edited.ForeignKeys.FirstOrDefault(item => item.Id == id);
        if (id is not null && current is null) return null;
        using var dialog = new ForeignKeyDialog(model, current);
        if (!ShowDialogWithHook(dialog, ForeignKeyDialogHook is null ? null : () => ForeignKeyDialogHook(dialog))) return null;
        model.UpsertForeignKey(dialog.Result);
        RequestReferenceCheck();
        return dialog.Result;
    }
    public System.Action<object>? IndexDialogHook { get => indexDialogHook; set => indexDialogHook = value; }
    /// <summary>
    /// Same flow as EditForeignKey, but no reference check is started.
    /// </summary>
    public IndexDesign? EditIndex(Guid? id)
    {
        var current = id is null ? null : model.Edited.Indexes.FirstOrDefault(item => item.Id == id);
        if (id is not null && current is null) return null;
        using var dialog = new IndexDialog(model, current);
        if (!ShowDialogWithHook(dialog, IndexDialogHook is null ? null : () => IndexDialogHook(dialog))) return null;
        model.UpsertIndex(dialog.Result);
        return dialog.Result;
    }
    public System.Action<object>? UniqueDialogHook { get => uniqueDialogHook; set => uniqueDialogHook = value; }
    public UniqueDesign? EditUnique(Guid? id)
    {
        var current = id is null ? null : model.Edited.Uniques.FirstOrDefault(item => item.Id == id);
        if (id is not null && current is null) return null;
        using var dialog = new UniqueDialog(model, current);
        if (!ShowDialogWithHook(dialog, UniqueDialogHook is null ? null : () => UniqueDialogHook(dialog))) return null;
        model.UpsertUnique(dialog.Result);
        return dialog.Result;
    }
    /// <summary>
    /// The hook runs from the Shown event, so it acts on the dialog while the modal loop is
    /// running. The containing form is the owner, and only DialogResult.OK counts as success.
    /// </summary>
    private bool ShowDialogWithHook(Form dialog, Action? hook)
    {
        if (hook is not null) dialog.Shown += (_, _) => hook();
        return dialog.ShowDialog(FindForm()) == DialogResult.OK;
    }
    /// <summary>
    /// The loop relies on RefreshAll having put the new check into checkRows. If the id is not
    /// found, focus stays where it was, but the editor still opens on the expression column.
    /// </summary>
    public void AddCheck()
    {
        var check = model.AddCheck();
        detailTabs.SelectedTabPage = uniquesAndChecksTab;
        RefreshAll();
        for (var i = 0; i < checkRows.Count; i++) if (checkRows[i].Id == check.Id) { checksView.FocusedRowHandle = checksView.GetRowHandle(i); break; }
        checksView.FocusedColumn = checkExpressionColumn;
        checksView.ShowEditor();
    }
    /// <summary>
    /// Cancels the token of any earlier request before starting a new one, so only the latest check
    /// holds a live token.
    /// </summary>
    private void RequestReferenceCheck()
    {
        referenceCheckCancellation?.Cancel();
        referenceCheckCancellation = new CancellationTokenSource();
        model.EnsureReferencedAsync(referenceCheckCancellation.Token);
    }
    private static string JoinWithSeparator(IEnumerable<string> values) => string.Join(", ", values);
    /// <summary>
    /// Any value other than the four listed falls back to "NO ACTION".
    /// </summary>
    private static string ReferentialActionText(ReferentialAction action)
    {
        switch (action)
        {
            case ReferentialAction.Cascade: return "CASCADE";
            case ReferentialAction.SetNull: return "SET NULL";
            case ReferentialAction.SetDefault: return "SET DEFAULT";
            case ReferentialAction.Restrict: return "RESTRICT";
            default: return "NO ACTION";
        }
    }
    /// <summary>
    /// An empty or null name shows "(auto-named)" on SQL Server and "(default)" on other engines.
    /// </summary>
    private string NameOrEngineDefault(string name)
    {
        if (!string.IsNullOrEmpty(name)) return name;
        if (model.Engine != ConnectionType.SqlServer) return "(default)";
        return "(auto-named)";
    }
    /// <summary>
    /// Each signature is the item ids joined by "|", for example "A|B". Rows are replaced only when
    /// the set or order of ids changes. When the check ids are unchanged, the data is refreshed
    /// unless a cell is being edited, so an edit in progress is not disturbed.
    /// </summary>
    private void RebuildGridRows()
    {
        var foreigns = model.Edited.ForeignKeys.Select(item => new ItemRow(model, item.Id)).ToList();
        var indexes = model.Edited.Indexes.Select(item => new ItemRow(model, item.Id)).ToList();
        var uniques = model.Edited.Uniques.Select(item => new ItemRow(model, item.Id)).ToList();
        SyncItemRows(foreignKeyRows, foreigns, ref foreignKeyRowsSignature, foreignKeysView);
        SyncItemRows(indexRows, indexes, ref indexRowsSignature, indexesView);
        SyncItemRows(uniqueRows, uniques, ref uniqueRowsSignature, uniquesView);
        var checkSignature = string.Join("|", model.Edited.Checks.Select(check => check.Id));
        if (checkSignature != checkRowsSignature)
        {
            checkRowsSignature = checkSignature;
            // The finally block always unlocks the view, even if refilling the list throws.
            checksView.BeginUpdate();
            try
            {
                checkRows.Clear();
                foreach (var check in model.Edited.Checks) checkRows.Add(new CheckRow(model, check.Id));
            }
            finally { checksView.EndUpdate(); }
        }
        else if (!checksView.IsEditing) checksView.RefreshData();
        indexIncludedColumn.Visible = model.Features.IncludedColumns;
        foreignKeysTab.Text = "Foreign Keys" + FormatCountLabel(foreigns.Count);
        indexesTab.Text = "Indexes" + FormatCountLabel(indexes.Count);
        // This tab counts both kinds: 2 uniques and 1 check give "Uniques and Checks (3)".
        uniquesAndChecksTab.Text = "Uniques and Checks" + FormatCountLabel(uniques.Count + model.Edited.Checks.Count);
        UpdateButtonStates();
        BindAllGrids();
    }
    private void BindAllGrids()
    {
        ReloadGrid(foreignKeysGrid, foreignKeysView, foreignKeyRows, "design name");
        ReloadGrid(indexesGrid, indexesView, indexRows, "design columns");
        ReloadGrid(uniquesGrid, uniquesView, uniqueRows, "design unique keys");
        ReloadGrid(checksGrid, checksView, checkRows, "design checks");
    }
    /// <summary>
    /// When the view's row count differs from the list count, it logs a warning such as "lost 0 of
    /// 3 bound rows" and ignores any failure of the logger. It then clears the data source and sets
    /// it again to reattach the list.
    /// </summary>
    private void ReloadGrid<TOriginal>(GridControl control, GridView view, System.ComponentModel.BindingList<TOriginal> expected, string name)
    { if (view.RowCount == expected.Count) return; if (hostServices is not null) { try { hostServices.Log.Warn("Table designer " + name + " lost " + view.RowCount + " of " + expected.Count + " bound rows."); } catch (Exception) { } }
        control.DataSource = null; control.DataSource = expected; view.RefreshData(); }
    /// <summary>
    /// Detaches the index grid so that VerifyGridsNow goes through ReloadGrid's rebinding path.
    /// </summary>
    public void LoseIndexGridForTest() => indexesGrid.DataSource = null;
    public void VerifyGridsNow() => BindAllGrids();
    /// <summary>
    /// Zero gives an empty suffix, and 4 gives " (4)".
    /// </summary>
    private static string FormatCountLabel(int count) => count == 0 ? string.Empty : " (" + count + ")";
    /// <summary>
    /// Shared by the three item grids. The signature is passed by ref so the caller's stored field
    /// is updated.
    /// </summary>
    private static void SyncItemRows(System.ComponentModel.BindingList<ItemRow> source, List<ItemRow> next, ref string signature, GridView view)
    {
        var value = string.Join("|", next.Select(item => item.Id));
        if (value == signature) return;
        signature = value;
        view.BeginUpdate(); try { source.Clear(); foreach (var item in next) source.Add(item); } finally { view.EndUpdate(); }
    }
    /// <summary>
    /// Maps issue codes to the grid columns to mark. Unknown codes fall back to the name column, so
    /// every issue marks at least one column.
    /// </summary>
    private IEnumerable<GridColumn> ColumnsForIssue(ValidationIssue issue) => issue.Code switch
    {
        "N016" or "N017" => new[] { typeColumn, sizeColumn },
        "D007" => new[] { computedColumn },
        "N018" or "N019" => new[] { identityColumn },
        "D009" => new[] { typeColumn },
        "D003" => new[] { identityColumn, defaultColumn, computedColumn },
        "D005" => new[] { nullableColumn, primaryKeyColumn },
        "N021" => new[] { typeColumn, sizeColumn, defaultColumn, computedColumn },
        _ => new[] { nameColumn },
    };
    /// <summary>
    /// The add buttons need the Ready state. Edit and delete also need a focused row that carries
    /// an id.
    /// </summary>
    private void UpdateButtonStates()
    {
        var ready = model is not null && model.State == DesignerState.Ready;
        addForeignKeyButton.Enabled = addIndexButton.Enabled = addUniqueButton.Enabled = addCheckButton.Enabled = ready;
        editForeignKeyButton.Enabled = deleteForeignKeyButton.Enabled = ready && GetFocusedItemId(foreignKeysView) is not null;
        editIndexButton.Enabled = deleteIndexButton.Enabled = ready && GetFocusedItemId(indexesView) is not null;
        editUniqueButton.Enabled = deleteUniqueButton.Enabled = ready && GetFocusedItemId(uniquesView) is not null;
        deleteCheckButton.Enabled = ready && GetFocusedItemId(checksView) is not null;
    }
}
