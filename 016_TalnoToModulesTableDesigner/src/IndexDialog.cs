/*
 * Edits one table index in a grid of candidate columns and, on OK, builds a new IndexDesign from
 * it. The constructor fills the row list with the index's key columns, then its included columns,
 * then every other column of the table, and only then wires the grid events. A cell edit goes
 * through SyncRow, which keeps Key and Include apart and clears sort order and prefix off non-key
 * rows, then re-suggests the name from the key columns in row order. Editable decides which cells
 * are locked, and three grid handlers use it to cancel editors, swap in a read-only check box and
 * grey cells. OK checks the key and prefixes, copies the untouched options, and sets Result only
 * when nothing is wrong.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.Utils;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using TalnoTo.CustomControls;
using TalnoTo.Models;
using TalnoTo.SchemaModel;

using TextBinding;

namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>One index: its name, its columns, a few flags and its filter.</summary>
    public partial class IndexDialog : XtraForm
    {
        /// <summary>
        /// Null when the parameterless constructor is used; the constructor then stops right after
        /// binding the grid.
        /// </summary>
        private readonly TableDesignerModel _model;
        /// <summary>
        /// Null when adding a new index. When editing, its Id is kept on OK and passed to
        /// SuggestIndexName.
        /// </summary>
        private readonly IndexDesign _existing;
        /// <summary>
        /// Row order is meaningful: the key rows' order becomes the index's column order and drives
        /// the suggested name. Up, Down and Fill reorder it.
        /// </summary>
        private readonly BindingList<IndexColumnRow> _rows = new BindingList<IndexColumnRow>();
        /// <summary>
        /// Created only after the model checks in the constructor, so RefreshSuggestion does
        /// nothing until then.
        /// </summary>
        private TextEditBinder _name;
        /// <summary>
        /// These start as true and are overwritten from the engine's features when a model is
        /// given.
        /// </summary>
        private bool _includeSupported = true;
        /// <summary>
        /// Null when included columns are supported; otherwise the engine's reason, or a generic
        /// text when the engine gives none.
        /// </summary>
        private string _includeReason;
        private bool _descendingSupported = true;
        /// <summary>
        /// Taken from the engine as is, so it can be non-null even when descending indexes are
        /// supported, and it is then added to the note.
        /// </summary>
        private string _descendingReason;

        public const string KeyHelp = "Key column: part of the index's sort order and of what it searches. "
            + "The order of the key columns matters (use Up and Down). Descending applies only to key "
            + "columns.";
        public const string IncludeHelp = "Include: stored next to the key in the index (INCLUDE), so a "
            + "query can be answered from the index without reading the table. An included column is not "
            + "sorted and is not part of the key.";

        /// <summary>
        /// Stays null until OnOkClick succeeds.
        /// </summary>
        private IndexDesign _result;

        public IndexDialog() : this(null, null) { }

        public IndexDialog(TableDesignerModel model, IndexDesign existing)
        {
            InitializeComponent();

            _model = model;
            _existing = existing;

            // The title follows whether an existing index was passed. With the parameterless
            // constructor that is always the "add" title.
            Text = existing == null ? OptionCatalog.UiStrings.AddIndex() : OptionCatalog.UiStrings.EditIndex();

            // Bound before any row is added, so the BindingList's additions show up in the grid as
            // they happen.
            _grid.DataSource = _rows;

            if (model == null)
            {
                return;
            }

            EngineFeatures features = model.Features;
            // The Clustered / Nonclustered choice and the "clustered" option are handled only for
            // this connection type.
            bool sqlServer = model.Engine == ConnectionType.SQLEXPRESS;
            _includeSupported = features.IncludedColumns;
            _includeReason = features.IncludedColumns
                ? null
                : features.IncludedColumnsReason ?? OptionCatalog.UiStrings.NotAvailableHere();

            if (!features.IncludedColumns)
            {
                _includeColumn.ToolTip = _includeReason;
            }

            _descendingSupported = features.DescendingIndexes;
            _descendingReason = features.DescendingIndexesReason;

            // The prefix column is hidden where the engine has no index prefix lengths. Editable
            // still allows it on key rows.
            _prefixColumn.Visible = features.IndexPrefixLength;

            // The reasons are joined with a leading space each, but the prefix note is appended
            // with no separator. Example: engine note, then " " plus the include reason, then the
            // prefix note.
            _featureNote.Text = OptionCatalog.UiStrings.EngineNote()
                + (_includeReason == null ? string.Empty : " " + _includeReason)
                + (_descendingReason == null ? string.Empty : " " + _descendingReason)
                + (features.IndexPrefixLength
                    ? OptionCatalog.UiStrings.PrefixNote()
                    : string.Empty);

            _helpButton.ToolTip = OptionCatalog.UiStrings.Help();

            _name = new TextEditBinder(_nameEdit);

            // Clustered or not is only offered on SQL Server.
            _kindLabel.Visible = _kind.Visible = sqlServer;
            // Item 0 is "(server default)". It is selected even when the combo is hidden.
            _kind.SelectedIndex = 0;

            if (existing != null)
            {
                _nameEdit.EditValue = existing.Name;
                _unique.Checked = existing.IsUnique;
                _filterEdit.EditValue = existing.Filter;

                string kind = existing.Options.Get("clustered");
                // A missing "clustered" option selects 0. If present, true selects 1 (Clustered)
                // and anything else selects 2 (Nonclustered).
                _kind.SelectedIndex = kind == null
                    ? 0
                    : (existing.Options.GetBool("clustered", false) ? 1 : 2);
            }

            // (1) Everything already in this index.
            HashSet<Guid> keptIds = new HashSet<Guid>();

            if (existing != null)
            {
                // Key columns come first, in the index's stored order, each with its own
                // Descending flag and prefix.
                foreach (IndexColumnDesign column in existing.Columns)
                {
                    AddRow(column.ColumnId, true, column.Descending, false, column.Prefix);
                    keptIds.Add(column.ColumnId);
                }

                // Included columns follow as non-key rows. keptIds stops them being added again in
                // the next loop.
                foreach (Guid includedId in existing.IncludedColumnIds)
                {
                    AddRow(includedId, false, false, true);
                    keptIds.Add(includedId);
                }
            }

            // (2) Then every other column of the table, in the table's own order.
            foreach (ColumnDesign column in model.Edited.Columns.Where(
                column => !keptIds.Contains(column.Id)))
            {
                // Columns that are neither key nor included start unticked. AddRow skips any id
                // the edited table no longer has.
                AddRow(column.Id, false, false, false);
            }

            // Wired only after the initial rows exist. RefreshSuggestion then proposes a name from
            // the loaded key columns.
            _gridView.CellValueChanged += OnCellValueChanged;
            _gridView.ShowingEditor += OnShowingEditor;
            _gridView.CustomRowCellEdit += OnCustomRowCellEdit;
            _gridView.RowCellStyle += OnRowCellStyle;
            RefreshSuggestion();

            _upButton.Click += OnUpClick;
            _downButton.Click += OnDownClick;
            _okButton.Click += OnOkClick;
        }

        /// <summary>Whether <paramref name="column"/> can be edited on <paramref name="row"/>.</summary>
        private bool Editable(GridColumn column, IndexColumnRow row)
        {
            if (column == _descendingColumn)
            {
                // Descending needs both a key row and an engine that supports it.
                return row.Key && _descendingSupported;
            }

            if (column == _prefixColumn)
            {
                // A prefix only makes sense on a key row.
                return row.Key;
            }

            // Include is locked when unsupported. The Key column is always editable; the name
            // column is made read-only by its own column options.
            return column != _includeColumn || _includeSupported;
        }

        /// <summary>The index's name, suggested from its own key columns.</summary>
        private void RefreshSuggestion()
        {
            if (_name == null || _model == null)
            {
                return;
            }

            // Key column ids in current row order, so moving a row can change the suggested name.
            List<Guid> key = _rows.Where(row => row.Key).Select(row => row.ColumnId).ToList();
            // No key columns gives a null suggestion.
            string name = key.Count == 0 ? null : _model.SuggestIndexName(key, _existing == null ? null : (Guid?) _existing.Id);

            _name.SetEditValue(name);
        }

        /// <summary>
        /// A column id unknown to the edited table adds no row. A null prefix becomes an empty
        /// string, and 10 becomes "10".
        /// </summary>
        private void AddRow(Guid columnId, bool key, bool descending, bool include, int? prefix = null)
        {
            ColumnDesign column = _model.Edited.ColumnById(columnId);

            if (column == null)
            {
                return;
            }

            _rows.Add(new IndexColumnRow
            {
                ColumnId = columnId,
                Name = column.Name,
                Key = key,
                Descending = descending,
                Include = include,
                Prefix = prefix.HasValue ? prefix.Value.ToString() : string.Empty
            });
        }

        public IndexDesign Result
        {
            get { return _result; }
            private set { _result = value; }
        }

        /// <summary>The rows exactly as the user left them - for the automation tests to read.</summary>
        public IReadOnlyList<IndexColumnRow> Rows
        {
            // The live list, not a copy, so later edits show through it.
            get { return _rows; }
        }

        /// <summary>The line under the column list - for the automation tests to read.</summary>
        public string StatusText
        {
            get { return _statusLabel.Text; }
        }

        /// <summary>The index's name, as the user left it (suggested or their own).</summary>
        public string NameText
        {
            get { return _name.ReadText(); }
        }

        /// <summary>Whether the name no longer follows the suggestion.</summary>
        public bool NameIsTheirs
        {
            get { return _name.IsSuppressed(); }
        }

        /// <summary>Type a name by hand - an automation test's keyboard.</summary>
        public void TypeName(string text)
        {
            _nameEdit.EditValue = text;
        }

        /// <summary>Make one column a key column, or take it back out - an automation test's click on
        /// the check box.</summary>
        public void SetKey(string column, bool on)
        {
            // First throws InvalidOperationException when no row's name matches, ignoring case.
            IndexColumnRow row = _rows.First(
                candidate => string.Equals(candidate.Name, column, StringComparison.OrdinalIgnoreCase));

            row.Key = on;
            // Goes through SyncRow as a Key edit, so turning Key on clears Include, and turning it
            // off clears Descending and Prefix.
            SyncRow(false, _gridView.GetRowHandle(_rows.IndexOf(row)));
        }

        /// <summary>The note under the column list - an automation test's view of it.</summary>
        public string HelpText
        {
            get { return _featureNote.Text; }
        }

        /// <summary>The help button's own tool tip - an automation test's view of it.</summary>
        public string HelpButtonTip
        {
            get { return _helpButton.ToolTip; }
        }

        public string KeyCaption
        {
            get { return _keyColumn.Caption; }
        }

        public string IncludeCaption
        {
            get { return _includeColumn.Caption; }
        }

        /// <summary>Why "Include" is not available - an automation test's view of it.</summary>
        public string IncludeReason
        {
            // Null when included columns are supported.
            get { return _includeReason; }
        }

        /// <summary>Whether a column's check box is editable right now - an automation test's view of
        /// it.</summary>
        public bool CellEditable(string column, string which)
        {
            IndexColumnRow row = _rows.First(
                candidate => string.Equals(candidate.Name, column, StringComparison.OrdinalIgnoreCase));

            // Only "Descending" and "Include" pick those columns; any other value checks the Key
            // column.
            return Editable(which == "Descending" ? _descendingColumn : which == "Include" ? _includeColumn : _keyColumn, row);
        }

        /// <summary>Fill the form exactly as if the user had typed it all in - the automation tests' way
        /// of building an index (the grid's keyboard is not something a test drives).</summary>
        public void Fill(string name, bool unique, IEnumerable<string> keyColumns,
            IEnumerable<string> descending, IEnumerable<string> included, string filter)
        {
            // A null name leaves the field alone, so the suggested name stays in place.
            if (name != null)
            {
                _nameEdit.EditValue = name;
            }

            _unique.Checked = unique;
            _filterEdit.EditValue = filter;

            // keyColumns must not be null; descending and included may be.
            List<string> keys = keyColumns.ToList();
            List<string> desc = (descending ?? new string[0]).ToList();
            List<string> inc = (included ?? new string[0]).ToList();

            // The flags are set directly, without SyncRow's rules, and every row is overwritten,
            // including rows not named in any list.
            foreach (IndexColumnRow row in _rows)
            {
                row.Key = keys.Contains(row.Name, StringComparer.OrdinalIgnoreCase);
                row.Descending = desc.Contains(row.Name, StringComparer.OrdinalIgnoreCase);
                row.Include = inc.Contains(row.Name, StringComparer.OrdinalIgnoreCase);
            }

            // The key columns first, in the order they were given.
            List<IndexColumnRow> keyed = keys.Select(keyName => RowNamed(keyName)).ToList();

            // The key rows are removed and reinserted at the top in the given order; the other
            // rows keep their relative order. Example: rows A, B, C, D with keys [C, A] become C,
            // A, B, D.
            foreach (IndexColumnRow row in keyed)
            {
                _rows.Remove(row);
            }

            for (int index = 0; index < keyed.Count; index++)
            {
                _rows.Insert(index, keyed[index]);
            }

            // The rows raise no change notifications, so the grid must be told to re-read them.
            _gridView.RefreshData();
            RefreshSuggestion();
        }

        /// <summary>Press OK, as an automation test would - the dialog only closes when nothing is
        /// wrong, so the caller must check the result.</summary>
        public bool PressOk()
        {
            // The handler is called directly. Whether it succeeded is only visible through
            // DialogResult, because a failed check leaves just a status message.
            OnOkClick(this, EventArgs.Empty);
            return DialogResult == DialogResult.OK;
        }

        /// <summary>A ticked "Include" takes the row out of the key, a ticked "Key" takes it out of the
        /// included columns, and a row that is not a key column loses its sort order and prefix.</summary>
        private void SyncRow(bool includeChanged, int rowHandle)
        {
            IndexColumnRow row = _gridView.GetRow(rowHandle) as IndexColumnRow;

            if (row == null)
            {
                return;
            }

            // Example: ticking Include on a key row clears Key, and the block below then clears
            // Descending and Prefix as well.
            if (includeChanged && row.Include)
            {
                row.Key = false;
            }
            else if (!includeChanged && row.Key)
            {
                // Any edit other than Include, including Descending or Prefix, clears Include on a
                // key row.
                row.Include = false;
            }

            if (!row.Key)
            {
                row.Descending = false;
                row.Prefix = string.Empty;
            }

            // Needed because the row properties changed in code, not through the grid's editor.
            _gridView.RefreshData();
            RefreshSuggestion();
        }

        private void OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Only the Include column counts as an Include change.
            SyncRow(e.Column == _includeColumn, e.RowHandle);
        }

        private void OnShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IndexColumnRow row = _gridView.GetFocusedRow() as IndexColumnRow;

            // Uses the focused cell, since that is the one about to open an editor.
            if (row != null && !Editable(_gridView.FocusedColumn, row))
            {
                e.Cancel = true;
            }
        }

        /// <summary>A check box that cannot be edited gets a read-only editor.</summary>
        private void OnCustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            IndexColumnRow row = _gridView.GetRow(e.RowHandle) as IndexColumnRow;

            // Only the two check-box columns get the read-only editor. A locked prefix cell relies
            // on OnShowingEditor and the grey style.
            if (row != null
                && (e.Column == _descendingColumn || e.Column == _includeColumn)
                && !Editable(e.Column, row))
            {
                e.RepositoryItem = _featureEditor;
            }
        }

        private void OnRowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            IndexColumnRow row = _gridView.GetRow(e.RowHandle) as IndexColumnRow;

            // Only locked Descending, Include and Prefix cells are restyled.
            if (row == null
                || (e.Column != _descendingColumn && e.Column != _includeColumn && e.Column != _prefixColumn)
                || Editable(e.Column, row))
            {
                return;
            }

            // Grey the cell out by darkening the row's own background.
            Color background = e.Appearance.BackColor.IsEmpty
                ? _gridView.PaintAppearance.Row.BackColor
                : e.Appearance.BackColor;

            // Falls back to the system window colour when neither the cell nor the row has a
            // colour.
            if (background.IsEmpty)
            {
                background = SystemColors.Window;
            }

            // Each channel becomes 85% of itself plus 19.2, using integer division. White 255
            // gives (21675 + 1920) / 100 = 235, and black 0 gives 19, so light rows darken and
            // dark rows lighten slightly.
            e.Appearance.BackColor = Color.FromArgb((background.R * 85 + 1920) / 100, (background.G * 85 + 1920) / 100, (background.B * 85 + 1920) / 100);
            e.Appearance.Options.UseBackColor = true;
        }

        private void OnUpClick(object sender, EventArgs e)
        {
            Move(-1);
        }

        private void OnDownClick(object sender, EventArgs e)
        {
            Move(1);
        }

        /// <summary>Move the focused row up or down by one.</summary>
        private void Move(int direction)
        {
            IndexColumnRow row = _gridView.GetFocusedRow() as IndexColumnRow;

            if (row == null)
            {
                return;
            }

            int from = _rows.IndexOf(row);
            int to = from + direction;

            // Up on the first row or Down on the last does nothing.
            if (to < 0 || to >= _rows.Count)
            {
                return;
            }

            _rows.RemoveAt(from);
            _rows.Insert(to, row);
            _gridView.RefreshData();
            // Focus follows the moved row, so repeated clicks keep moving the same row.
            _gridView.FocusedRowHandle = _gridView.GetRowHandle(to);
            // Moving a key row changes the key order and so the suggested name.
            RefreshSuggestion();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // Key rows in grid order give the index's column order.
            List<IndexColumnRow> key = _rows.Where(row => row.Key).ToList();

            if (key.Count == 0)
            {
                // The dialog stays open and Result stays unchanged.
                _statusLabel.Text = OptionCatalog.UiStrings.AddKeyColumn();
                return;
            }

            // Editing keeps the existing Id. The filter is stored trimmed, and blank or whitespace
            // becomes null.
            IndexDesign index = new IndexDesign
            {
                Id = _existing == null ? Guid.NewGuid() : _existing.Id,
                Name = _name.ReadText(),
                IsUnique = _unique.Checked,
                Filter = string.IsNullOrWhiteSpace(Convert.ToString(_filterEdit.EditValue))
                    ? null
                    : Convert.ToString(_filterEdit.EditValue).Trim()
            };

            foreach (IndexColumnRow row in key)
            {
                int prefix = 0;
                string text = (row.Prefix ?? string.Empty).Trim();

                // An empty prefix means the whole column. Any other text must parse as an integer
                // of at least 1: " 12 " gives 12, while "0" or "abc" stop OK with a message naming
                // the row.
                if (text.Length > 0 && (!int.TryParse(text, out prefix) || prefix < 1))
                {
                    _statusLabel.Text = OptionCatalog.UiStrings.PrefixNumber() + row.Name + ".";
                    return;
                }

                // Descending is dropped where unsupported, and a prefix is kept only where the
                // engine supports prefix lengths.
                index.Columns.Add(new IndexColumnDesign
                {
                    ColumnId = row.ColumnId,
                    Descending = row.Descending && _descendingSupported,
                    Prefix = text.Length > 0 && _model.Features.IndexPrefixLength ? (int?) prefix : null
                });
            }

            // Keep the options the form does not show itself.
            if (_existing != null)
            {
                foreach (KeyValuePair<string, string> pair in _existing.Options)
                {
                    // "clustered" is skipped here because it is rewritten from the Kind combo
                    // below.
                    if (pair.Key != "clustered")
                    {
                        index.Options.Set(pair.Key, pair.Value);
                    }
                }
            }

            if (_includeSupported)
            {
                // Included columns are kept in row order and are dropped entirely when the engine
                // lacks them.
                index.IncludedColumnIds.AddRange(_rows.Where(row => row.Include).Select(row => row.ColumnId));
            }

            if (_model.Engine == ConnectionType.SQLEXPRESS)
            {
                // Selection 0 writes no "clustered" option, which leaves the choice to the server
                // default.
                if (_kind.SelectedIndex == 1)
                {
                    index.Options.SetBool("clustered", true);
                }
                else if (_kind.SelectedIndex == 2)
                {
                    index.Options.SetBool("clustered", false);
                }
            }

            // Result is set before closing, so a caller reading it after DialogResult.OK always
            // finds the new design.
            Result = index;
            DialogResult = DialogResult.OK;
            Close();
        }

        private IndexColumnRow RowNamed(string name)
        {
            // Throws InvalidOperationException for a name no row has.
            return _rows.First(
                row => string.Equals(row.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A grid row. Its plain properties raise no change events, which is why the code calls
        /// RefreshData after changing them.
        /// </summary>
        public sealed class IndexColumnRow
        {
            public Guid ColumnId { get; set; }

            public string Name { get; set; }

            public bool Key { get; set; }

            public bool Descending { get; set; }

            public bool Include { get; set; }

            /// <summary>The prefix length, as typed. Empty means the whole column.</summary>
            public string Prefix { get; set; }
        }
    }
}
