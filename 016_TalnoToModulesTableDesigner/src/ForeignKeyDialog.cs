/*
 * Edits one foreign key of the table held by a TableDesignerModel, either a new key or one seeded
 * from an existing ForeignKeyDesign. The constructor fills this table's column list and the two
 * action combos, then wires the events. Once the form is shown, LoadTablesAsync fills the
 * referenced-table combo, and each change of that combo runs LoadReferenced to fetch the target's
 * columns. Check changes rerun RefreshPairs for the positional preview and SuggestName for the
 * proposed name. Accept validates the choices, builds Result and closes with OK, and the public
 * members besides Result let a caller drive and inspect the dialog without clicks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using TalnoTo.Contracts;
using TalnoTo.CustomControls;
using TalnoTo.Models;
using TalnoTo.SchemaModel;
using TextBinding;

namespace TalnoTo.Modules.TableDesigner;

/// <summary>
/// Foreign-key modal: pick this table's columns (multi-checked, in order), the
/// referenced table + its columns (loaded from the model, same order), the
/// two ON actions, and the name. The referenced columns map positionally to the
/// chosen columns; OK rejects a missing or unloaded target, no checked column,
/// and a count mismatch.
/// </summary>
public class ForeignKeyDialog : XtraForm
{
    /// <summary>
    /// These two arrays run in parallel: a combo's SelectedIndex indexes both, so label i must
    /// describe action i and both must keep the same length and order.
    /// </summary>
    private static readonly string[] _fkActionLabels = { OptionCatalog.UiStrings.Td_FkAction_NoAction(), OptionCatalog.UiStrings.Td_FkAction_Cascade(), OptionCatalog.UiStrings.Td_FkAction_SetNull(), OptionCatalog.UiStrings.Td_FkAction_SetDefault(), OptionCatalog.UiStrings.Td_FkAction_Restrict() };
    private static readonly ReferentialAction[] _fkActions = { ReferentialAction.NoAction, ReferentialAction.Cascade, ReferentialAction.SetNull, ReferentialAction.SetDefault, ReferentialAction.Restrict };

    private readonly TableDesignerModel? _model;
    private readonly ForeignKeyDesign? _existing;
    /// <summary>
    /// Holds the known tables in the same order as the referenced-table combo items, so a combo
    /// index picks its ObjectRef here; it is empty until LoadTablesAsync succeeds.
    /// </summary>
    private readonly List<ObjectRef> _refTables = new();
    /// <summary>
    /// Cancelled when the form closes, so a pending ReadReferencedAsync call receives a cancelled
    /// token.
    /// </summary>
    private readonly CancellationTokenSource _cts = new();
    private IContainer? components;
    private DevExpress.XtraEditors.LabelControl? _lblName;
    private DevExpress.XtraEditors.TextEdit? _txtName;
    private DevExpress.XtraEditors.LabelControl? _lblMyColumns;
    private DevExpress.XtraEditors.CheckedListBoxControl? _lstMyColumns;
    private DevExpress.XtraEditors.LabelControl? _lblRefTable;
    private DevExpress.XtraEditors.ComboBoxEdit? _cboReferencedTable;
    private DevExpress.XtraEditors.LabelControl? _lblRefColumns;
    private DevExpress.XtraEditors.CheckedListBoxControl? _lstReferencedColumns;
    private DevExpress.XtraEditors.LabelControl? _lblPairs;
    private DevExpress.XtraEditors.LabelControl? _lblOnDelete;
    private DevExpress.XtraEditors.ComboBoxEdit? _cboOnDelete;
    private DevExpress.XtraEditors.LabelControl? _lblOnUpdate;
    private DevExpress.XtraEditors.ComboBoxEdit? _cboOnUpdate;
    private DevExpress.XtraEditors.LabelControl? _lblStatus;
    private DevExpress.XtraEditors.SimpleButton? _btnOk;
    private DevExpress.XtraEditors.SimpleButton? _btnCancel;
    /// <summary>
    /// The loaded target design; null while a load runs, after a failed load, or when the target
    /// was not found, which is what makes Accept refuse.
    /// </summary>
    private TableDesign? _refDesign;
    private TextEditBinder? _nameBinder;
    private bool _loadingRef;
    /// <summary>
    /// Counts referenced-table loads; only the load whose number still matches may update the list,
    /// status and loading flag.
    /// </summary>
    private int _refLoadVersion;
    /// <summary>
    /// Referenced column names to check in the next successful load; set by Fill or for an existing
    /// key, then consumed.
    /// </summary>
    private List<string>? _pendingReferencedColumns;

    /// <summary>Parameterless constructor; shows the layout without a model.</summary>
    public ForeignKeyDialog() : this(null, null) { }

    /// <summary>
    /// With a null model only the layout and title are set; the binder, combo items, column list
    /// and all event handlers stay unset.
    /// </summary>
    public ForeignKeyDialog(TableDesignerModel? model, ForeignKeyDesign? existing)
    {
        InitializeComponent();
        _model = model;
        _existing = existing;
        Text = existing is null ? OptionCatalog.UiStrings.Td_Fk_Title_Create() : OptionCatalog.UiStrings.Td_Fk_Title_Edit();

        if (model is null) return;
        _nameBinder = new TextEditBinder(_txtName!);
        foreach (var label in _fkActionLabels)
        {
            _cboOnDelete!.Properties.Items.Add(label);
            _cboOnUpdate!.Properties.Items.Add(label);
        }
        // Index 0 is NoAction, the default for a new key.
        _cboOnDelete!.SelectedIndex = 0;
        _cboOnUpdate!.SelectedIndex = 0;

        // Each item's value is the column Guid that GetMyColumns reads back; items follow the
        // edited table's column order, and the columns of an existing key start checked.
        foreach (var column in model.Edited.Columns)
            _lstMyColumns!.Items.Add(column.Id, column.Name, existing is not null && existing.ColumnIds.Contains(column.Id) ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked, true);

        if (existing is not null)
        {
            _txtName!.EditValue = existing.Name;
            // An action missing from _fkActions gives IndexOf -1, which Math.Max turns into index
            // 0, NoAction.
            _cboOnDelete!.SelectedIndex = Math.Max(0, Array.IndexOf(_fkActions, existing.OnDelete));
            _cboOnUpdate!.SelectedIndex = Math.Max(0, Array.IndexOf(_fkActions, existing.OnUpdate));
        }

        // The refresh is queued with BeginInvoke so it runs after the check change has been
        // applied, and GetMyColumns and GetRefColumns then see the new state.
        _lstMyColumns!.ItemCheck += (_, _) => BeginInvoke(new Action(() => { RefreshPairs(); SuggestName(); }));
        _lstReferencedColumns!.ItemCheck += (_, _) => BeginInvoke(new Action(RefreshPairs));
        _cboReferencedTable!.SelectedIndexChanged += (_, _) => { LoadReferenced(); SuggestName(); };
        _btnOk!.Click += (_, _) => Accept();
        Shown += async (_, _) => await LoadTablesAsync();
        FormClosed += (_, _) => _cts.Cancel();
        RefreshPairs();
        SuggestName();
    }

    private void SuggestName()
    {
        // Clears the suggestion when no valid table is selected, including before tables load;
        // otherwise the model proposes a name from the target name, the checked column ids in list
        // order and the existing key's id.
        if (_nameBinder is null || _model is null) return;
        var index = _cboReferencedTable!.SelectedIndex;
        if (index < 0 || index >= _refTables.Count)
        {
            _nameBinder.SetEditValue(null);
            return;
        }
        _nameBinder.SetEditValue(_model.SuggestForeignKeyName(_refTables[index].Name, GetMyColumns().Select(column => column.Id), _existing?.Id));
    }

    public ForeignKeyDesign? Result { get; private set; }

    /// <summary>
    /// Matches this table's columns by display text ignoring case. It stores refColumns as pending
    /// before selecting refTable by exact combo text, because that selection starts LoadReferenced,
    /// which checks the pending names. An unmatched refTable leaves the current selection as it
    /// was.
    /// </summary>
    public void Fill(string? name, IEnumerable<string> columns, string? refTable, IEnumerable<string>? refColumns, ReferentialAction onDelete, ReferentialAction onUpdate)
    {
        if (name is not null) _txtName!.EditValue = name;
        for (var i = 0; i < _lstMyColumns!.ItemCount; i++)
            _lstMyColumns.SetItemChecked(i, columns.Contains(_lstMyColumns.GetItemText(i), StringComparer.OrdinalIgnoreCase));
        _pendingReferencedColumns = refColumns?.ToList();
        var index = _cboReferencedTable!.Properties.Items.IndexOf(refTable);
        if (index >= 0) _cboReferencedTable.SelectedIndex = index;
        _cboOnDelete!.SelectedIndex = Array.IndexOf(_fkActions, onDelete);
        _cboOnUpdate!.SelectedIndex = Array.IndexOf(_fkActions, onUpdate);
    }

    public string NameText => _nameBinder!.ReadText();
    public bool NameIsTheirs => _nameBinder!.IsSuppressed();
    /// <summary>Set the editor text exactly as typed - no trim (test seam).</summary>
    public void TypeName(string text) => _txtName!.EditValue = text;
    public bool TablesLoaded => _cboReferencedTable!.Properties.Items.Count > 0;
    public bool TargetLoaded => !_loadingRef && _refDesign is not null;
    public string StatusText => _lblStatus!.Text;
    public string PairsText => _lblPairs!.Text;
    /// <summary>Run OK logic and report whether the dialog accepted (test seam).</summary>
    public bool PressOk() { Accept(); return DialogResult == DialogResult.OK; }

    private async Task LoadTablesAsync()
    {
        try
        {
            // If the model call throws, the combo is left untouched and the message goes to the
            // status label.
            var tables = await _model!.KnownTablesAsync();
            _refTables.Clear();
            _refTables.AddRange(tables);
            _cboReferencedTable!.Properties.Items.Clear();
            foreach (var table in _refTables)
                _cboReferencedTable.Properties.Items.Add(string.IsNullOrEmpty(table.Schema) ? table.Name : (table.Schema + "." + table.Name));
            if (_existing is not null)
            {
                var target = string.IsNullOrEmpty(_existing.ReferencedSchema) ? _existing.ReferencedTable : (_existing.ReferencedSchema + "." + _existing.ReferencedTable);
                var index = _cboReferencedTable.Properties.Items.IndexOf(target);
                // Pending columns are set before SelectedIndex so the load started by the index
                // change checks the existing key's referenced columns; a target that is not listed
                // leaves nothing selected.
                if (index >= 0)
                {
                    _pendingReferencedColumns = _existing.ReferencedColumns.ToList();
                    _cboReferencedTable.SelectedIndex = index;
                }
            }
        }
        catch (Exception ex)
        {
            _lblStatus!.Text = OptionCatalog.UiStrings.Td_Fk_TablesLoadFailed() + ex.Message;
        }
    }

    /// <summary>
    /// Each call bumps the version, and after the await a call whose version is no longer current
    /// returns without touching state. For example, choosing A then B quickly gives versions 1 and
    /// 2; if A's read ends last, 1 differs from 2 and its result is dropped.
    /// </summary>
    private async void LoadReferenced()
    {
        var index = _cboReferencedTable!.SelectedIndex;
        if (index < 0 || index >= _refTables.Count) return;
        var target = _refTables[index];
        var version = ++_refLoadVersion;
        _loadingRef = true;
        _refDesign = null;
        _lstReferencedColumns!.Items.Clear();
        _lblStatus!.Text = OptionCatalog.UiStrings.Td_Fk_LoadingColumns() + target + OptionCatalog.UiStrings.Td_Fk_Ellipsis();
        try
        {
            // A target equal to the edited table (name and schema ignoring case, null schema as
            // empty) uses the in-memory edited design instead of reading through the model.
            var design = string.Equals(target.Name, _model!.Edited.Name, StringComparison.OrdinalIgnoreCase)
                         && string.Equals(target.Schema ?? string.Empty, _model.Edited.Schema ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                ? _model.Edited
                : await _model.ReadReferencedAsync(target.Schema, target.Name, _cts.Token);
            if (IsDisposed || version != _refLoadVersion) return;
            _refDesign = design;
            // _refDesign stays null here, so Accept still refuses, and the pending names are kept
            // for a later load.
            if (design is null)
            {
                _lblStatus.Text = OptionCatalog.UiStrings.Td_Fk_CatalogueMissing() + target + OptionCatalog.UiStrings.Td_Fk_NotFound();
                return;
            }
            foreach (var column in design.Columns)
            {
                // Pending names are checked ignoring case. Without them, a column starts checked
                // only when the target has a single-column primary key, this is that column, and
                // exactly one of this table's columns is checked.
                var isPreselected = _pendingReferencedColumns is not null ? _pendingReferencedColumns.Contains(column.Name, StringComparer.OrdinalIgnoreCase)
                    : design.PrimaryKey is not null && design.PrimaryKey.ColumnIds.Count == 1 && design.PrimaryKey.ColumnIds[0] == column.Id && Checked == 1;
                _lstReferencedColumns!.Items.Add(column.Name, isPreselected ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked, true);
            }
            // Pending names serve one successful load, so later table changes fall back to the
            // primary-key default.
            _pendingReferencedColumns = null;
            _lblStatus.Text = string.Empty;
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            if (version == _refLoadVersion) _lblStatus.Text = ex.Message;
        }
        finally
        {
            // Only the current load clears the loading flag and refreshes the preview, so a stale
            // load cannot mark a newer one as finished.
            if (version == _refLoadVersion)
            {
                _loadingRef = false;
                RefreshPairs();
            }
        }
    }

    private int Checked => _lstMyColumns!.CheckedItems.Count;

    /// <summary>
    /// Returns the checked columns in list order, which is table column order, by looking up each
    /// item's Guid in the edited design; that order is the pairing order.
    /// </summary>
    private List<ColumnDesign> GetMyColumns()
    {
        var result = new List<ColumnDesign>();
        for (var i = 0; i < _lstMyColumns!.ItemCount; i++)
            if (_lstMyColumns.GetItemChecked(i))
                result.Add(_model!.Edited.ColumnById((Guid)_lstMyColumns.GetItemValue(i))!);
        return result;
    }

    private List<string> GetRefColumns()
    {
        var result = new List<string>();
        for (var i = 0; i < _lstReferencedColumns!.ItemCount; i++)
            if (_lstReferencedColumns.GetItemChecked(i)) result.Add(_lstReferencedColumns.GetItemText(i));
        return result;
    }

    /// <summary>
    /// Pairs the i-th checked column with the i-th checked referenced column, and a dash fills the
    /// shorter side. Only three pairs show, plus a suffix when there are more. For example, mine
    /// [A, B] and refs [X] give two pairs, the second with a dash on the referenced side.
    /// </summary>
    private void RefreshPairs()
    {
        var mine = GetMyColumns();
        var refs = GetRefColumns();
        if (mine.Count == 0 || refs.Count == 0) { _lblPairs!.Text = OptionCatalog.UiStrings.Td_Fk_Preview_Empty(); return; }
        var target = _cboReferencedTable!.SelectedItem is null ? OptionCatalog.UiStrings.Td_Fk_Preview_Unset() : Convert.ToString(_cboReferencedTable.SelectedItem)!;
        var pairs = new List<string>();
        for (var i = 0; i < Math.Max(mine.Count, refs.Count); i++)
            pairs.Add((i < mine.Count ? mine[i].Name : OptionCatalog.UiStrings.Dlg_Common_Dash()) + OptionCatalog.UiStrings.Td_Fk_Preview_Arrow() + target + "." + (i < refs.Count ? refs[i] : OptionCatalog.UiStrings.Dlg_Common_Dash()));
        _lblPairs!.Text = string.Join(OptionCatalog.UiStrings.Td_Fk_PairSep(), pairs.Take(3)) + (pairs.Count > 3 ? OptionCatalog.UiStrings.Td_Fk_MorePairsSuffix() : string.Empty);
    }

    /// <summary>
    /// Checks run in this order: a valid table selection, a loaded target, at least one checked
    /// column, and equal counts. The first failure goes to the status label and the dialog stays
    /// open; since each load clears _refDesign first, OK is refused while columns are loading.
    /// </summary>
    private void Accept()
    {
        var mine = GetMyColumns();
        var refs = GetRefColumns();
        if (_cboReferencedTable!.SelectedIndex < 0 || _cboReferencedTable.SelectedIndex >= _refTables.Count) { _lblStatus!.Text = OptionCatalog.UiStrings.Td_Fk_ChooseReferenced(); return; }
        if (_refDesign is null) { _lblStatus!.Text = OptionCatalog.UiStrings.Td_Fk_TargetLoadFirst(); return; }
        if (mine.Count == 0) { _lblStatus!.Text = OptionCatalog.UiStrings.Td_Fk_NoColumnChecked(); return; }
        if (refs.Count != mine.Count) { _lblStatus!.Text = OptionCatalog.UiStrings.Td_Fk_CountMismatch_Pre() + refs.Count + OptionCatalog.UiStrings.Td_Fk_CountMismatch_Mid() + mine.Count + OptionCatalog.UiStrings.Td_Fk_CountMismatch_Post(); return; }
        var target = _refTables[_cboReferencedTable.SelectedIndex];
        var result = new ForeignKeyDesign
        {
            Id = _existing is not null ? _existing.Id : Guid.NewGuid(),
            Name = _nameBinder!.ReadText(),
            ReferencedSchema = target.Schema,
            ReferencedTable = target.Name,
            OnDelete = _fkActions[Math.Max(0, _cboOnDelete!.SelectedIndex)],
            OnUpdate = _fkActions[Math.Max(0, _cboOnUpdate!.SelectedIndex)],
        };
        // Both lists are filled in their list orders, so position i of ColumnIds and
        // ReferencedColumns forms one pair.
        result.ColumnIds.AddRange(mine.Select(column => column.Id));
        result.ReferencedColumns.AddRange(refs);
        Result = result;
        // PressOk reads this DialogResult right after Accept returns.
        DialogResult = DialogResult.OK;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The BeginInit/EndInit pairs and SuspendLayout/ResumeLayout bracket the setup so the editors
    /// take their properties as one batch. The three combos disable text entry, so only listed
    /// items can be picked, and Cancel's DialogResult together with CancelButton closes the form as
    /// Cancel with no handler.
    /// </summary>
    private void InitializeComponent()
    {
        _lblName = new DevExpress.XtraEditors.LabelControl();
        _txtName = new DevExpress.XtraEditors.TextEdit();
        _lblMyColumns = new DevExpress.XtraEditors.LabelControl();
        _lstMyColumns = new DevExpress.XtraEditors.CheckedListBoxControl();
        _lblRefTable = new DevExpress.XtraEditors.LabelControl();
        _cboReferencedTable = new DevExpress.XtraEditors.ComboBoxEdit();
        _lblRefColumns = new DevExpress.XtraEditors.LabelControl();
        _lstReferencedColumns = new DevExpress.XtraEditors.CheckedListBoxControl();
        _lblPairs = new DevExpress.XtraEditors.LabelControl();
        _lblOnDelete = new DevExpress.XtraEditors.LabelControl();
        _cboOnDelete = new DevExpress.XtraEditors.ComboBoxEdit();
        _lblOnUpdate = new DevExpress.XtraEditors.LabelControl();
        _cboOnUpdate = new DevExpress.XtraEditors.ComboBoxEdit();
        _lblStatus = new DevExpress.XtraEditors.LabelControl();
        _btnOk = new DevExpress.XtraEditors.SimpleButton();
        _btnCancel = new DevExpress.XtraEditors.SimpleButton();

        ((System.ComponentModel.ISupportInitialize)(_txtName.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_lstMyColumns)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_cboReferencedTable.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_lstReferencedColumns)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_cboOnDelete.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_cboOnUpdate.Properties)).BeginInit();
        SuspendLayout();

        _lblName.Location = new System.Drawing.Point(16, 18);
        _lblName.Name = OptionCatalog.UiStrings.Dlg_Common_Label_Name_Name();
        _lblName.Size = new System.Drawing.Size(88, 13);
        _lblName.TabIndex = 0;
        _lblName.Text = OptionCatalog.UiStrings.Dlg_Common_Label_Name();
        _txtName.Location = new System.Drawing.Point(140, 15);
        _txtName.Name = OptionCatalog.UiStrings.Td_Sub_Name_Name();
        _txtName.Properties.NullValuePrompt = OptionCatalog.UiStrings.Td_Fk_NamePrompt();
        _txtName.Properties.NullValuePromptShowForEmptyValue = true;
        _txtName.Size = new System.Drawing.Size(364, 20);
        _txtName.TabIndex = 1;
        _lblMyColumns.Location = new System.Drawing.Point(16, 52);
        _lblMyColumns.Name = OptionCatalog.UiStrings.Td_Fk_Label_MyColumns_Name();
        _lblMyColumns.Size = new System.Drawing.Size(117, 13);
        _lblMyColumns.TabIndex = 2;
        _lblMyColumns.Text = OptionCatalog.UiStrings.Td_Fk_Label_MyColumns();
        _lstMyColumns.CheckOnClick = true;
        _lstMyColumns.Location = new System.Drawing.Point(16, 72);
        _lstMyColumns.Name = OptionCatalog.UiStrings.Td_Fk_List_MyColumns_Name();
        _lstMyColumns.Size = new System.Drawing.Size(236, 150);
        _lstMyColumns.TabIndex = 3;
        _lblRefTable.Location = new System.Drawing.Point(268, 52);
        _lblRefTable.Name = OptionCatalog.UiStrings.Td_Fk_Label_RefTable_Name();
        _lblRefTable.Size = new System.Drawing.Size(90, 13);
        _lblRefTable.TabIndex = 4;
        _lblRefTable.Text = OptionCatalog.UiStrings.Td_Fk_Label_RefTable();
        _cboReferencedTable.Location = new System.Drawing.Point(268, 72);
        _cboReferencedTable.Name = OptionCatalog.UiStrings.Td_Fk_Combo_RefTable_Name();
        _cboReferencedTable.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        _cboReferencedTable.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
        _cboReferencedTable.Size = new System.Drawing.Size(236, 20);
        _cboReferencedTable.TabIndex = 5;
        _lblRefColumns.Location = new System.Drawing.Point(268, 102);
        _lblRefColumns.Name = OptionCatalog.UiStrings.Td_Fk_Label_RefColumns_Name();
        _lblRefColumns.Size = new System.Drawing.Size(113, 13);
        _lblRefColumns.TabIndex = 6;
        _lblRefColumns.Text = OptionCatalog.UiStrings.Td_Fk_Label_RefColumns();
        _lstReferencedColumns.CheckOnClick = true;
        _lstReferencedColumns.Location = new System.Drawing.Point(268, 122);
        _lstReferencedColumns.Name = OptionCatalog.UiStrings.Td_Fk_List_RefColumns_Name();
        _lstReferencedColumns.Size = new System.Drawing.Size(236, 100);
        _lstReferencedColumns.TabIndex = 7;
        _lblPairs.Appearance.Options.UseTextOptions = true;
        _lblPairs.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        _lblPairs.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
        _lblPairs.Location = new System.Drawing.Point(16, 232);
        _lblPairs.Name = OptionCatalog.UiStrings.Td_Fk_Label_Pairs_Name();
        _lblPairs.Size = new System.Drawing.Size(488, 44);
        _lblPairs.TabIndex = 8;
        _lblOnDelete.Location = new System.Drawing.Point(16, 292);
        _lblOnDelete.Name = OptionCatalog.UiStrings.Td_Fk_Label_OnDelete_Name();
        _lblOnDelete.Size = new System.Drawing.Size(88, 13);
        _lblOnDelete.TabIndex = 9;
        _lblOnDelete.Text = OptionCatalog.UiStrings.Td_Fk_Label_OnDelete();
        _cboOnDelete.Location = new System.Drawing.Point(140, 289);
        _cboOnDelete.Name = OptionCatalog.UiStrings.Td_Fk_Combo_OnDelete_Name();
        _cboOnDelete.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        _cboOnDelete.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
        _cboOnDelete.Size = new System.Drawing.Size(160, 20);
        _cboOnDelete.TabIndex = 10;
        _lblOnUpdate.Location = new System.Drawing.Point(16, 322);
        _lblOnUpdate.Name = OptionCatalog.UiStrings.Td_Fk_Label_OnUpdate_Name();
        _lblOnUpdate.Size = new System.Drawing.Size(110, 13);
        _lblOnUpdate.TabIndex = 11;
        _lblOnUpdate.Text = OptionCatalog.UiStrings.Td_Fk_Label_OnUpdate();
        _cboOnUpdate.Location = new System.Drawing.Point(140, 319);
        _cboOnUpdate.Name = OptionCatalog.UiStrings.Td_Fk_Combo_OnUpdate_Name();
        _cboOnUpdate.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        _cboOnUpdate.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
        _cboOnUpdate.Size = new System.Drawing.Size(160, 20);
        _cboOnUpdate.TabIndex = 12;
        _lblStatus.Appearance.ForeColor = System.Drawing.Color.FromArgb(192, 57, 43);
        _lblStatus.Appearance.Options.UseForeColor = true;
        _lblStatus.Appearance.Options.UseTextOptions = true;
        _lblStatus.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        _lblStatus.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
        _lblStatus.Location = new System.Drawing.Point(16, 352);
        _lblStatus.Name = OptionCatalog.UiStrings.Td_AddTable_Dlg_Label_Status_Name();
        _lblStatus.Size = new System.Drawing.Size(488, 32);
        _lblStatus.TabIndex = 13;
        _btnOk.Location = new System.Drawing.Point(334, 396);
        _btnOk.Name = OptionCatalog.UiStrings.Td_Def_Button_OK_Name();
        _btnOk.Size = new System.Drawing.Size(80, 28);
        _btnOk.TabIndex = 14;
        _btnOk.Text = OptionCatalog.UiStrings.Dlg_Common_OK();
        _btnCancel.DialogResult = DialogResult.Cancel;
        _btnCancel.Location = new System.Drawing.Point(424, 396);
        _btnCancel.Name = OptionCatalog.UiStrings.Td_Sub_Cancel_Name();
        _btnCancel.Size = new System.Drawing.Size(80, 28);
        _btnCancel.TabIndex = 15;
        _btnCancel.Text = OptionCatalog.UiStrings.Cm_Dlg_Button_Cancel();

        AcceptButton = _btnOk;
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        CancelButton = _btnCancel;
        ClientSize = new System.Drawing.Size(522, 440);
        Controls.Add(_btnCancel);
        Controls.Add(_btnOk);
        Controls.Add(_lblStatus);
        Controls.Add(_cboOnUpdate);
        Controls.Add(_lblOnUpdate);
        Controls.Add(_cboOnDelete);
        Controls.Add(_lblOnDelete);
        Controls.Add(_lblPairs);
        Controls.Add(_lstReferencedColumns);
        Controls.Add(_lblRefColumns);
        Controls.Add(_cboReferencedTable);
        Controls.Add(_lblRefTable);
        Controls.Add(_lstMyColumns);
        Controls.Add(_lblMyColumns);
        Controls.Add(_txtName);
        Controls.Add(_lblName);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = OptionCatalog.UiStrings.Td_Fk_Dlg_Name();
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = OptionCatalog.UiStrings.Td_Fk_Dlg_Text();
        ((System.ComponentModel.ISupportInitialize)(_txtName.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_lstMyColumns)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_cboReferencedTable.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_lstReferencedColumns)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_cboOnDelete.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_cboOnUpdate.Properties)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
