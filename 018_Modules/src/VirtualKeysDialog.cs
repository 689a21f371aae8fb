using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace TalnoTo.Modules.QueryExecutor;

/// <summary>
/// Edits a connection store's virtual foreign keys (the joins autocomplete offers where the database
/// declares none): the keys of the chosen connection in a list, a row to add one, Remove, and Save.
/// </summary>
public class VirtualKeysDialog : DevExpress.XtraEditors.XtraForm
{
    private readonly IHostServices services;
    private readonly List<ConnectionRef> stores;
    private readonly ComboBox storeCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 420 };
    private readonly ListView keysList = new ListView { View = View.Details, FullRowSelect = true, HideSelection = false };
    private readonly TextBox fromTable = new TextBox(), fromColumns = new TextBox(), toTable = new TextBox(), toColumns = new TextBox();
    private readonly Label messageLabel = new Label { AutoSize = false, ForeColor = Color.Firebrick };
    private VirtualForeignKeys keys = new VirtualForeignKeys();
    private ConnectionRef selected;

    public VirtualKeysDialog(IHostServices services, ConnectionRef preferred = null)
    {
        this.services = services;
        Text = "Virtual foreign keys";
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(720, 460);
        MinimizeBox = false;
        ShowInTaskbar = false;

        storeCombo.SetBounds(12, 12, 560, 24);
        keysList.SetBounds(12, 44, 696, 250);
        keysList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
        keysList.Columns.Add("From table", 170);
        keysList.Columns.Add("From columns", 170);
        keysList.Columns.Add("To table", 170);
        keysList.Columns.Add("To columns", 170);
        Controls.Add(storeCombo);
        Controls.Add(keysList);

        int x = 12;
        foreach (var pair in new[] { Tuple.Create("From table", fromTable), Tuple.Create("From columns", fromColumns), Tuple.Create("To table", toTable), Tuple.Create("To columns", toColumns) })
        {
            Controls.Add(new Label { Text = pair.Item1, Left = x, Top = 304, Width = 166, Anchor = AnchorStyles.Left | AnchorStyles.Bottom });
            pair.Item2.SetBounds(x, 324, 166, 24);
            pair.Item2.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            Controls.Add(pair.Item2);
            x += 174;
        }
        var add = new Button { Text = "Add", Left = 12, Top = 358, Width = 90, Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
        var remove = new Button { Text = "Remove", Left = 110, Top = 358, Width = 90, Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
        messageLabel.SetBounds(210, 358, 498, 40);
        messageLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
        var save = new Button { Text = "Save", Left = 536, Top = 420, Width = 80, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        var close = new Button { Text = "Close", Left = 628, Top = 420, Width = 80, DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
        Controls.AddRange(new Control[] { add, remove, messageLabel, save, close });
        CancelButton = close;

        add.Click += (s, e) => AddKey();
        remove.Click += (s, e) => RemoveSelected();
        save.Click += (s, e) => { if (Save()) messageLabel.Text = "Saved."; };
        storeCombo.SelectedIndexChanged += (s, e) => Reload();

        stores = StoreEditors.Connections(services?.Projects);
        foreach (var store in stores) storeCombo.Items.Add(StoreEditors.Label(store));
        if (stores.Count > 0)
            storeCombo.SelectedIndex = preferred == null ? 0 : Math.Max(0, stores.FindIndex(s => s.ConnectionId == preferred.ConnectionId));
    }

    /// <summary>The keys of the chosen connection as they are in the dialog.</summary>
    internal IReadOnlyList<VirtualForeignKey> Keys => keys.Keys;

    internal string StatusText => messageLabel.Text;

    private string StorePath(ConnectionRef connection) => StoreFiles.VirtualKeys(services.Notes.GetModuleFolder(connection.ProjectId), connection.ConnectionId);

    private void Reload()
    {
        selected = storeCombo.SelectedIndex >= 0 ? stores[storeCombo.SelectedIndex] : null;
        keys = selected == null ? new VirtualForeignKeys() : VirtualForeignKeys.Load(StorePath(selected));
        messageLabel.Text = string.Empty;
        Fill();
    }

    private void Fill()
    {
        keysList.BeginUpdate();
        keysList.Items.Clear();
        foreach (VirtualForeignKey key in keys.Keys)
        {
            var row = new LinkRow { Key = key };
            var item = new ListViewItem(new[] { row.FromTable, row.FromColumns, row.ToTable, row.ToColumns }) { Tag = key };
            keysList.Items.Add(item);
        }
        keysList.EndUpdate();
    }

    /// <summary>Adds the typed key, or says what is wrong with it.</summary>
    internal bool AddKey(string from, string fromCols, string to, string toCols)
    {
        string problem = StoreEditors.LinkProblem(from, fromCols, to, toCols, keys.Keys);
        if (problem != null)
        {
            messageLabel.Text = problem;
            return false;
        }
        keys.Add(new VirtualForeignKey { FromTable = from.Trim(), FromColumns = StoreEditors.SplitColumns(fromCols), ToTable = to.Trim(), ToColumns = StoreEditors.SplitColumns(toCols) });
        messageLabel.Text = string.Empty;
        Fill();
        return true;
    }

    private void AddKey()
    {
        if (AddKey(fromTable.Text, fromColumns.Text, toTable.Text, toColumns.Text))
            fromTable.Text = fromColumns.Text = toTable.Text = toColumns.Text = string.Empty;
    }

    private void RemoveSelected()
    {
        foreach (ListViewItem item in keysList.SelectedItems)
            keys.Remove((VirtualForeignKey)item.Tag);
        Fill();
    }

    /// <summary>Writes the keys to the connection's store and tells the open editors.</summary>
    internal bool Save()
    {
        if (selected == null) return false;
        if (!keys.Save(StorePath(selected)))
        {
            messageLabel.Text = "The virtual keys could not be saved.";
            return false;
        }
        StoreEditors.RaiseSaved(selected.ConnectionId);
        return true;
    }
}
