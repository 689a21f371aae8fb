using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace TalnoTo.Modules.TableDesigner
{
    public partial class IndexDialog
    {
        private System.ComponentModel.IContainer components = null;

        private LabelControl _nameLabel;
        private TextEdit _nameEdit;
        private CheckEdit _unique;
        private LabelControl _kindLabel;
        private ComboBoxEdit _kind;
        private LabelControl _columnsLabel;
        private GridControl _grid;
        private GridView _gridView;
        private GridColumn _nameColumn;
        private GridColumn _keyColumn;
        private GridColumn _descendingColumn;
        private GridColumn _includeColumn;
        private GridColumn _prefixColumn;
        private RepositoryItemTextEdit _prefixEditor;
        private RepositoryItemCheckEdit _checkEditor;
        private RepositoryItemCheckEdit _featureEditor;
        private SimpleButton _upButton;
        private LabelControl _featureNote;
        private LabelControl _statusLabel;
        private SimpleButton _downButton;
        private SimpleButton _helpButton;
        private LabelControl _filterLabel;
        private TextEdit _filterEdit;
        private SimpleButton _okButton;
        private SimpleButton _cancelButton;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            this._nameLabel = new DevExpress.XtraEditors.LabelControl();
            this._nameEdit = new DevExpress.XtraEditors.TextEdit();
            this._unique = new DevExpress.XtraEditors.CheckEdit();
            this._kindLabel = new DevExpress.XtraEditors.LabelControl();
            this._kind = new DevExpress.XtraEditors.ComboBoxEdit();
            this._columnsLabel = new DevExpress.XtraEditors.LabelControl();
            this._grid = new DevExpress.XtraGrid.GridControl();
            this._gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this._nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._keyColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._descendingColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._includeColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._prefixColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this._prefixEditor = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this._checkEditor = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this._featureEditor = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this._upButton = new DevExpress.XtraEditors.SimpleButton();
            this._featureNote = new DevExpress.XtraEditors.LabelControl();
            this._downButton = new DevExpress.XtraEditors.SimpleButton();
            this._helpButton = new DevExpress.XtraEditors.SimpleButton();
            this._filterLabel = new DevExpress.XtraEditors.LabelControl();
            this._filterEdit = new DevExpress.XtraEditors.TextEdit();
            this._statusLabel = new DevExpress.XtraEditors.LabelControl();
            this._okButton = new DevExpress.XtraEditors.SimpleButton();
            this._cancelButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this._nameEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._unique.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._kind.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._featureEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._prefixEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._filterEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            this._nameLabel.Location = new System.Drawing.Point(16, 18);
            this._nameLabel.Name = "_nameLabel";
            this._nameLabel.Size = new System.Drawing.Size(61, 13);
            this._nameLabel.TabIndex = 0;
            this._nameLabel.Text = "Index name:";
            // 
            // _nameEdit
            // 
            this._nameEdit.Location = new System.Drawing.Point(110, 15);
            this._nameEdit.Name = "_nameEdit";
            this._nameEdit.Properties.NullValuePrompt = "For example IX_EMPLOYEE_LASTNAME";
            this._nameEdit.Properties.NullValuePromptShowForEmptyValue = true;
            this._nameEdit.Size = new System.Drawing.Size(394, 20);
            this._nameEdit.TabIndex = 1;
            // 
            // _unique
            // 
            this._unique.Location = new System.Drawing.Point(108, 46);
            this._unique.Name = "_unique";
            this._unique.Properties.Caption = "Unique: each key value may occur only once";
            this._unique.Size = new System.Drawing.Size(290, 20);
            this._unique.TabIndex = 2;
            // 
            // _kindLabel
            // 
            this._kindLabel.Location = new System.Drawing.Point(16, 78);
            this._kindLabel.Name = "_kindLabel";
            this._kindLabel.Size = new System.Drawing.Size(30, 13);
            this._kindLabel.TabIndex = 3;
            this._kindLabel.Text = "Kind:";
            // 
            // _kind
            // 
            this._kind.Location = new System.Drawing.Point(110, 75);
            this._kind.Name = "_kind";
            this._kind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._kind.Properties.Items.AddRange(new object[] { "(server default)", "Clustered", "Nonclustered" });
            this._kind.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._kind.Size = new System.Drawing.Size(160, 20);
            this._kind.TabIndex = 4;
            // 
            // _columnsLabel
            // 
            this._columnsLabel.Location = new System.Drawing.Point(16, 110);
            this._columnsLabel.Name = "_columnsLabel";
            this._columnsLabel.Size = new System.Drawing.Size(390, 13);
            this._columnsLabel.TabIndex = 5;
            this._columnsLabel.Text = "Columns: tick Key for the key columns, tick Include for the INCLUDE columns";
            // 
            // _grid
            // 
            this._grid.Location = new System.Drawing.Point(16, 130);
            this._grid.MainView = this._gridView;
            this._grid.Name = "_grid";
            this._grid.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._checkEditor,
            this._featureEditor,
            this._prefixEditor});
            this._grid.Size = new System.Drawing.Size(420, 180);
            this._grid.TabIndex = 6;
            this._grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridView});
            // 
            // _gridView
            // 
            this._gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this._nameColumn,
            this._keyColumn,
            this._descendingColumn,
            this._includeColumn,
            this._prefixColumn});
            this._gridView.GridControl = this._grid;
            this._gridView.Name = "_gridView";
            this._gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDown;
            this._gridView.OptionsView.ShowGroupPanel = false;
            // 
            // _nameColumn
            // 
            this._nameColumn.Caption = "Column";
            this._nameColumn.Width = 88;
            this._nameColumn.FieldName = "Name";
            this._nameColumn.Name = "_nameColumn";
            this._nameColumn.OptionsColumn.AllowEdit = false;
            this._nameColumn.Visible = true;
            this._nameColumn.VisibleIndex = 0;
            this._nameColumn.Width = 190;
            // 
            // _keyColumn
            // 
            this._keyColumn.Caption = "Key";
            this._keyColumn.ToolTip = "Part of the index's sort order and of what it searches - \'Speed\' in the toolbar";
            this._keyColumn.ColumnEdit = this._checkEditor;
            this._keyColumn.FieldName = "Key";
            this._keyColumn.Name = "_keyColumn";
            this._keyColumn.Visible = true;
            this._keyColumn.VisibleIndex = 1;
            this._keyColumn.Width = 90;
            // 
            // _descendingColumn
            // 
            this._descendingColumn.Caption = "Descending";
            this._descendingColumn.ToolTip = "Sort this column newest first";
            this._descendingColumn.ColumnEdit = this._checkEditor;
            this._descendingColumn.FieldName = "Descending";
            this._descendingColumn.Name = "_descendingColumn";
            this._descendingColumn.Visible = true;
            this._descendingColumn.VisibleIndex = 2;
            this._descendingColumn.Width = 92;
            // 
            // _includeColumn
            // 
            this._includeColumn.Caption = "Include";
            this._includeColumn.ToolTip = "Stored next to the key, so a query can be answered from the index itself (INCLUDE)";
            this._includeColumn.ColumnEdit = this._checkEditor;
            this._includeColumn.FieldName = "Include";
            this._includeColumn.Name = "_includeColumn";
            this._includeColumn.Visible = true;
            this._includeColumn.VisibleIndex = 3;
            this._includeColumn.Width = 150;
            // 
            // _prefixColumn
            // 
            this._prefixColumn.Caption = "Prefix";
            this._prefixColumn.ToolTip = "How many characters of this column the index keeps - empty keeps all of them";
            this._prefixColumn.ColumnEdit = this._prefixEditor;
            this._prefixColumn.FieldName = "Prefix";
            this._prefixColumn.Name = "_prefixColumn";
            this._prefixColumn.Visible = false;
            this._prefixColumn.VisibleIndex = 4;
            this._prefixColumn.Width = 90;
            // 
            // _prefixEditor
            // 
            this._prefixEditor.AutoHeight = false;
            this._prefixEditor.Mask.EditMask = "\\d*";
            this._prefixEditor.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this._prefixEditor.Name = "_prefixEditor";
            // 
            // _checkEditor
            // 
            this._checkEditor.AutoHeight = false;
            this._checkEditor.Name = "_checkEditor";
            // 
            // _featureEditor
            // 
            this._featureEditor.AutoHeight = false;
            this._featureEditor.Name = "_featureEditor";
            this._featureEditor.ReadOnly = true;
            // 
            // _upButton
            // 
            this._upButton.Location = new System.Drawing.Point(444, 130);
            this._upButton.Name = "_upButton";
            this._upButton.Size = new System.Drawing.Size(60, 28);
            this._upButton.TabIndex = 7;
            this._upButton.Text = "Up";
            // 
            // _downButton
            // 
            this._downButton.Location = new System.Drawing.Point(444, 164);
            this._downButton.Name = "_downButton";
            this._downButton.Size = new System.Drawing.Size(60, 28);
            this._downButton.TabIndex = 8;
            this._downButton.Text = "Down";
            // 
            // _helpButton
            // 
            this._helpButton.Location = new System.Drawing.Point(410, 104);
            this._helpButton.Name = "_helpButton";
            this._helpButton.Size = new System.Drawing.Size(26, 22);
            this._helpButton.TabIndex = 14;
            this._helpButton.Text = "?";
            // 
            // _featureNote
            // 
            this._featureNote.Appearance.ForeColor = Color.Gray;
            this._featureNote.Appearance.Options.UseForeColor = true;
            this._featureNote.Appearance.Options.UseTextOptions = true;
            this._featureNote.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._featureNote.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this._featureNote.Location = new System.Drawing.Point(16, 316);
            this._featureNote.Name = "_featureNote";
            this._featureNote.Size = new System.Drawing.Size(488, 58);
            this._featureNote.TabIndex = 15;
            // 
            // _filterLabel
            // 
            this._filterLabel.Location = new System.Drawing.Point(16, 384);
            this._filterLabel.Name = "_filterLabel";
            this._filterLabel.Size = new System.Drawing.Size(76, 13);
            this._filterLabel.TabIndex = 9;
            this._filterLabel.Text = "Filter / WHERE:";
            // 
            // _filterEdit
            // 
            this._filterEdit.Location = new System.Drawing.Point(110, 381);
            this._filterEdit.Name = "_filterEdit";
            this._filterEdit.Properties.NullValuePrompt = "No filtering - every row is indexed (Postgre\'s partial index)";
            this._filterEdit.Properties.NullValuePromptShowForEmptyValue = true;
            this._filterEdit.Size = new System.Drawing.Size(394, 20);
            this._filterEdit.TabIndex = 10;
            // 
            // _statusLabel
            // 
            this._statusLabel.Appearance.ForeColor = Color.FromArgb(192, 57, 43);
            this._statusLabel.Appearance.Options.UseForeColor = true;
            this._statusLabel.Appearance.Options.UseTextOptions = true;
            this._statusLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._statusLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this._statusLabel.Location = new System.Drawing.Point(16, 410);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new System.Drawing.Size(488, 32);
            this._statusLabel.TabIndex = 11;
            // 
            // _okButton
            // 
            this._okButton.Location = new System.Drawing.Point(334, 452);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(80, 28);
            this._okButton.TabIndex = 12;
            this._okButton.Text = "OK";
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(424, 452);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(80, 28);
            this._cancelButton.TabIndex = 13;
            this._cancelButton.Text = "Cancel";

            // 
            // IndexDialog
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(522, 496);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._featureNote);
            this.Controls.Add(this._helpButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._statusLabel);
            this.Controls.Add(this._filterEdit);
            this.Controls.Add(this._filterLabel);
            this.Controls.Add(this._downButton);
            this.Controls.Add(this._upButton);
            this.Controls.Add(this._grid);
            this.Controls.Add(this._columnsLabel);
            this.Controls.Add(this._kind);
            this.Controls.Add(this._kindLabel);
            this.Controls.Add(this._unique);
            this.Controls.Add(this._nameEdit);
            this.Controls.Add(this._nameLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IndexDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Index";
            ((System.ComponentModel.ISupportInitialize)(this._nameEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._unique.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._kind.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._featureEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._prefixEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._filterEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
