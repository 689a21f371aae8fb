#nullable disable

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;

namespace TalnoTo.Modules.QueryExecutor;

partial class AliasMapDialog
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private LabelControl labelStore = null!;
    private ComboBoxEdit storeCombo = null!;
    private LabelControl labelTip = null!;
    private DevExpress.XtraGrid.GridControl gridControl = null!;
    private GridView gridView = null!;
    private DevExpress.XtraGrid.Columns.GridColumn tableColumn = null!;
    private DevExpress.XtraGrid.Columns.GridColumn generatedColumn = null!;
    private DevExpress.XtraGrid.Columns.GridColumn aliasColumn = null!;
    private LabelControl labelAdd = null!;
    private TextEdit tableEdit = null!;
    private SimpleButton addButton = null!;
    private SimpleButton clearButton = null!;
    private LabelControl messageLabel = null!;
    private SimpleButton okButton = null!;
    private SimpleButton cancelButton = null!;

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
        labelStore = new LabelControl();
        storeCombo = new ComboBoxEdit();
        labelTip = new LabelControl();
        gridControl = new DevExpress.XtraGrid.GridControl();
        gridView = new GridView();
        tableColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        generatedColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        aliasColumn = new DevExpress.XtraGrid.Columns.GridColumn();
        labelAdd = new LabelControl();
        tableEdit = new TextEdit();
        addButton = new SimpleButton();
        clearButton = new SimpleButton();
        messageLabel = new LabelControl();
        okButton = new SimpleButton();
        cancelButton = new SimpleButton();
        ((System.ComponentModel.ISupportInitialize)storeCombo.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)gridControl).BeginInit();
        ((System.ComponentModel.ISupportInitialize)gridView).BeginInit();
        ((System.ComponentModel.ISupportInitialize)tableEdit.Properties).BeginInit();
        SuspendLayout();
        // 
        // labelStore
        // 
        labelStore.Location = new System.Drawing.Point(12, 17);
        labelStore.Name = "labelStore";
        labelStore.Size = new System.Drawing.Size(60, 13);
        labelStore.TabIndex = 0;
        labelStore.Text = "Connection:";
        // 
        // storeCombo
        // 
        storeCombo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        storeCombo.Location = new System.Drawing.Point(84, 14);
        storeCombo.Name = "storeCombo";
        storeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        storeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        storeCombo.Size = new System.Drawing.Size(664, 20);
        storeCombo.TabIndex = 0;
        storeCombo.ToolTip = "Saved connection whose alias sidecar (*.aliases.json) is edited (F26)";
        storeCombo.SelectedIndexChanged += OnStoreChanged;
        // 
        // labelTip
        // 
        labelTip.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        labelTip.Appearance.Options.UseTextOptions = true;
        labelTip.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        labelTip.AutoSizeMode = LabelAutoSizeMode.None;
        labelTip.Location = new System.Drawing.Point(12, 44);
        labelTip.Name = "labelTip";
        labelTip.Size = new System.Drawing.Size(736, 46);
        labelTip.TabIndex = 2;
        labelTip.Text = "Enter a short name per table (empty = use the generated one). Qualified references in typed queries are expanded and the expansion is bound to the table - if its primary definition is renamed, the binding no longer applies.";
        // 
        // gridControl
        // 
        gridControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        gridControl.Location = new System.Drawing.Point(12, 96);
        gridControl.MainView = gridView;
        gridControl.Name = "gridControl";
        gridControl.Size = new System.Drawing.Size(736, 290);
        gridControl.TabIndex = 1;
        gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView });
        // 
        // gridView
        // 
        gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { tableColumn, generatedColumn, aliasColumn });
        gridView.GridControl = gridControl;
        gridView.Name = "gridView";
        gridView.OptionsFind.AlwaysVisible = true;
        gridView.OptionsView.ShowGroupPanel = false;
        gridView.OptionsView.ShowIndicator = false;
        // 
        // tableColumn
        // 
        tableColumn.Caption = "Table";
        tableColumn.FieldName = "Table";
        tableColumn.Name = "tableColumn";
        tableColumn.OptionsColumn.AllowEdit = false;
        tableColumn.Visible = true;
        tableColumn.VisibleIndex = 0;
        tableColumn.Width = 360;
        // 
        // generatedColumn
        // 
        generatedColumn.Caption = "Generated";
        generatedColumn.FieldName = "Generated";
        generatedColumn.Name = "generatedColumn";
        generatedColumn.OptionsColumn.AllowEdit = false;
        generatedColumn.Visible = true;
        generatedColumn.VisibleIndex = 1;
        generatedColumn.Width = 160;
        // 
        // aliasColumn
        // 
        aliasColumn.Caption = "Custom alias";
        aliasColumn.FieldName = "Custom";
        aliasColumn.Name = "aliasColumn";
        aliasColumn.Visible = true;
        aliasColumn.VisibleIndex = 2;
        aliasColumn.Width = 160;
        // 
        // labelAdd
        // 
        labelAdd.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        labelAdd.Location = new System.Drawing.Point(12, 399);
        labelAdd.Name = "labelAdd";
        labelAdd.Size = new System.Drawing.Size(150, 13);
        labelAdd.TabIndex = 4;
        labelAdd.Text = "Add table without a definition:";
        // 
        // tableEdit
        // 
        tableEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        tableEdit.Location = new System.Drawing.Point(168, 396);
        tableEdit.Name = "tableEdit";
        tableEdit.Size = new System.Drawing.Size(220, 20);
        tableEdit.TabIndex = 2;
        tableEdit.ToolTip = "Schema.Table not known from the stored metadata";
        // 
        // addButton
        // 
        addButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        addButton.Location = new System.Drawing.Point(396, 394);
        addButton.Name = "addButton";
        addButton.Size = new System.Drawing.Size(70, 24);
        addButton.TabIndex = 3;
        addButton.Text = "Add";
        addButton.Click += OnAddTable;
        // 
        // clearButton
        // 
        clearButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        clearButton.Location = new System.Drawing.Point(608, 394);
        clearButton.Name = "clearButton";
        clearButton.Size = new System.Drawing.Size(140, 24);
        clearButton.TabIndex = 6;
        clearButton.Text = "Clear custom aliases";
        clearButton.ToolTip = "Remove every custom alias - every table falls back to its generated short name";
        clearButton.Click += OnClearCustom;
        // 
        // messageLabel
        // 
        messageLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        messageLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(204, 51, 51);
        messageLabel.Appearance.Options.UseForeColor = true;
        messageLabel.Appearance.Options.UseTextOptions = true;
        messageLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        messageLabel.AutoSizeMode = LabelAutoSizeMode.None;
        messageLabel.Location = new System.Drawing.Point(12, 426);
        messageLabel.Name = "messageLabel";
        messageLabel.Size = new System.Drawing.Size(560, 30);
        messageLabel.TabIndex = 8;
        // 
        // okButton
        // 
        okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        okButton.Location = new System.Drawing.Point(592, 430);
        okButton.Name = "okButton";
        okButton.Size = new System.Drawing.Size(75, 26);
        okButton.TabIndex = 4;
        okButton.Text = "Save";
        okButton.Click += OnSave;
        // 
        // cancelButton
        // 
        cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        cancelButton.Location = new System.Drawing.Point(673, 430);
        cancelButton.Name = "cancelButton";
        cancelButton.Size = new System.Drawing.Size(75, 26);
        cancelButton.TabIndex = 5;
        cancelButton.Text = "Cancel";
        // 
        // AliasMapDialog
        // 
        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        CancelButton = cancelButton;
        ClientSize = new System.Drawing.Size(760, 468);
        Controls.Add(cancelButton);
        Controls.Add(okButton);
        Controls.Add(messageLabel);
        Controls.Add(clearButton);
        Controls.Add(addButton);
        Controls.Add(tableEdit);
        Controls.Add(labelAdd);
        Controls.Add(gridControl);
        Controls.Add(labelTip);
        Controls.Add(storeCombo);
        Controls.Add(labelStore);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        MinimizeBox = false;
        MaximizeBox = false;
        MinimumSize = new System.Drawing.Size(640, 400);
        Name = "AliasMapDialog";
        ShowInTaskbar = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = "Clean up table aliases";
        ((System.ComponentModel.ISupportInitialize)storeCombo.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)gridControl).EndInit();
        ((System.ComponentModel.ISupportInitialize)gridView).EndInit();
        ((System.ComponentModel.ISupportInitialize)tableEdit.Properties).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
