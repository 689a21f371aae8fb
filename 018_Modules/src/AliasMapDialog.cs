/*
 * Lets the user pick a saved connection, shows one grid row per table built from that connection's
 * alias sidecar and its already-loaded metadata, and writes the edited custom aliases back to the
 * sidecar. The constructor fills the connection combo and then calls ReloadSelection once; later
 * combo changes reload through OnStoreChanged. ReloadSelection replaces selected, rows and the
 * editors' enabled state together. Saving goes through CommitToStore, which checks every custom
 * alias before writing and then raises the saved notification for the connection. The internal
 * members call the same handlers the buttons and combo use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace TalnoTo.Modules.QueryExecutor;

/// <summary>
/// Alias cleanup: edits a connection store's alias sidecar (<c>Data\aliases_&lt;connection&gt;.txt</c> in the module folder).
/// For every table of the store's loaded metadata the user sees the generated short
/// name and can type a custom one.
/// </summary>
public partial class AliasMapDialog : DevExpress.XtraEditors.XtraForm
{
    private readonly IHostServices services;
    private List<ConnectionRef> stores = new();
    private ConnectionRef? selected;
    private BindingList<AliasRow> rows = new();
    /// <summary>
    /// True while the constructor fills the combo, so SelectedIndexChanged does not reload halfway
    /// through setup; the constructor reloads once afterwards.
    /// </summary>
    private bool suppressSelection;

    public AliasMapDialog(IHostServices services, ConnectionRef? preferred = null)
    {
        InitializeComponent();
        this.services = services;
        suppressSelection = true;
        try
        {
            stores = StoreEditors.Connections(services?.Projects);
            foreach (var store in stores)
                storeCombo.Properties.Items.Add(StoreEditors.Label(store));
            // A preferred connection missing from the list makes FindIndex return -1, which
            // Math.Max turns into 0. For example, with three stores and an absent id, the first
            // store is selected.
            var idx = preferred is null
                ? 0
                : Math.Max(0, stores.FindIndex(s => s.ConnectionId == preferred.ConnectionId));
            // With no stores the combo stays at -1, so ReloadSelection leaves selected null and
            // disables the editors.
            if (stores.Count > 0)
                storeCombo.SelectedIndex = idx;
        }
        finally
        {
            suppressSelection = false;
        }
        ReloadSelection();
    }

    /// <summary>The rows loaded for the selected store.</summary>
    internal IList<AliasRow> Rows => rows;

    internal string StatusText => messageLabel.Text;
    internal int ConnectionCount => stores.Count;
    internal ConnectionRef? CurrentConnection => selected;
    internal void SelectConnection(int index) => storeCombo.SelectedIndex = index;

    /// <summary>
    /// Matches the table name case-insensitively, as OnAddTable does; an unknown table is ignored.
    /// </summary>
    internal void SetCustomAlias(string table, string alias)
    {
        var row = rows.FirstOrDefault(r => string.Equals(r.Table, table, StringComparison.OrdinalIgnoreCase));
        if (row != null)
            row.Custom = alias;
    }

    internal void SetTableName(string text) { tableEdit.Text = text; OnAddTable(this, EventArgs.Empty); }
    internal void ResetCustomAliases() => OnClearCustom(this, EventArgs.Empty);
    /// <summary>
    /// Runs the full check-and-save path, so true means the sidecar was written and the saved
    /// notification raised.
    /// </summary>
    internal bool IsValid() => CommitToStore();

    private void OnStoreChanged(object? sender, EventArgs e)
    {
        if (!suppressSelection)
            ReloadSelection();
    }

    /// <summary>Where the store's alias sidecar lives (the module folder).</summary>
    private string SidecarPath(ConnectionRef connection) => StoreFiles.Aliases(
        services.Notes.GetModuleFolder(connection.ProjectId), connection.ConnectionId);

    /// <summary>Loads the selected store's sidecar + metadata into the grid.</summary>
    private void ReloadSelection()
    {
        // Any index outside the stores list, such as -1 when nothing is chosen, counts as no
        // connection.
        selected = storeCombo.SelectedIndex >= 0 && storeCombo.SelectedIndex < stores.Count
            ? stores[storeCombo.SelectedIndex]
            : null;
        messageLabel.Text = string.Empty;
        var enabled = selected is not null;
        gridControl.Enabled = addButton.Enabled = clearButton.Enabled = okButton.Enabled = tableEdit.Enabled = enabled;
        if (selected is null)
        {
            rows = new BindingList<AliasRow>();
            gridControl.DataSource = rows;
            messageLabel.Text = StringTable.Text156();
            return;
        }
        var map = AliasMap.Load(SidecarPath(selected));
        var tables = new List<DbTable>();
        var noMetadata = string.Empty;
        try
        {
            // Only an already-loaded snapshot: enumerating every store's object metadata
            // just to open this dialog is not acceptable here.
            var snapshot = services.Metadata is not null && services.Metadata.IsLoaded(selected)
                ? services.Metadata.GetLoaded(selected)
                : null;
            if (snapshot is not null)
                tables = snapshot.Tables;
            else
                noMetadata = StringTable.Text157();
        }
        catch (Exception)
        {
            // metadata unavailable - the user can still add table rows manually
        }
        // If the metadata lookup throws, tables stays empty and noMetadata stays empty, so the
        // rows come from the sidecar alone and no message is shown.
        rows = new BindingList<AliasRow>(StoreEditors.BuildAliasRows(map, tables));
        gridControl.DataSource = rows;
        // Clears the red colour CommitToStore sets, so the metadata note is not shown as an error.
        messageLabel.Appearance.ForeColor = Color.Empty;
        messageLabel.Text = noMetadata;
    }

    private void OnAddTable(object? sender, EventArgs e)
    {
        // A blank or whitespace-only name does nothing. A table that already exists
        // (case-insensitive match) is focused instead of added again.
        var name = (tableEdit.Text ?? string.Empty).Trim();
        if (name.Length == 0)
            return;
        var existing = rows.FirstOrDefault(r => string.Equals(r.Table, name, StringComparison.OrdinalIgnoreCase));
        if (existing is null)
        {
            rows.Add(new AliasRow { Table = name, Generated = StoreEditors.Generated(name), Custom = string.Empty });
            existing = rows.Last();
        }
        tableEdit.Text = string.Empty;
        // FindRow maps the row object to its handle in the view; a negative handle leaves focus
        // where it was.
        var idx = gridView.FindRow(existing);
        if (idx >= 0)
        {
            gridView.FocusedRowHandle = idx;
            gridView.FocusedColumn = aliasColumn;
        }
    }

    private void OnClearCustom(object? sender, EventArgs e)
    {
        foreach (var row in rows)
            row.Custom = string.Empty;
        // Refreshes the grid so the emptied Custom cells are shown.
        gridControl.RefreshDataSource();
    }

    /// <summary>Persists the edited rows to the selected store's sidecar; false shows the error.</summary>
    private bool CommitToStore()
    {
        if (selected is null)
            return false;
        // Closes any open cell editor so a value still being typed is posted to its row before the
        // checks run.
        gridView.CloseEditor();
        foreach (var row in rows)
        {
            // The first row whose custom alias AliasProblem rejects stops the save and is named in
            // the message; nothing is written.
            var problem = StoreEditors.AliasProblem(row.Custom);
            if (problem is null)
                continue;
            messageLabel.Appearance.ForeColor = Color.FromArgb(0xCC, 0x33, 0x33);
            messageLabel.Text = row.Table + StringTable.Text158() + problem;
            return false;
        }
        var map = StoreEditors.ToAliasMap(rows);
        // A failed write leaves the dialog open with an error, and the saved notification is not
        // raised.
        if (!map.Save(SidecarPath(selected)))
        {
            messageLabel.Appearance.ForeColor = Color.FromArgb(0xCC, 0x33, 0x33);
            messageLabel.Text = StringTable.Text159();
            return false;
        }
        StoreEditors.RaiseSaved(selected.ConnectionId);
        return true;
    }

    private void OnSave(object? sender, EventArgs e)
    {
        // On failure the dialog stays open showing the message; only a successful commit sets OK
        // and closes.
        if (!CommitToStore())
            return;
        DialogResult = DialogResult.OK;
        Close();
    }
}
