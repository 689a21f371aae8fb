using System;
using System.Windows.Forms;
using TalnoTo.App.Assistant;

namespace App.Ui {
    internal sealed partial class ActivityBrowser : UserControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.actionsPanel = new global::DevExpress.XtraEditors.PanelControl();
            this.hideButton = new global::DevExpress.XtraEditors.SimpleButton();
            this.titleLabel = new global::DevExpress.XtraEditors.LabelControl();
            this.copyAllButton = new global::DevExpress.XtraEditors.SimpleButton();
            this.copyButton = new global::DevExpress.XtraEditors.SimpleButton();
            this.filterPanel = new global::DevExpress.XtraEditors.PanelControl();
            this.txtFind = new global::TalnoTo.CustomControls.WaitTextBox();
            this.cmbSource = new global::DevExpress.XtraEditors.ComboBoxEdit();
            this.lblCount = new global::System.Windows.Forms.Label();

            this.split = new global::DevExpress.XtraEditors.SplitContainerControl();
            this.grid = new global::DevExpress.XtraGrid.GridControl();
            this.view = new global::DevExpress.XtraGrid.Views.Grid.GridView();
            this.colWhen = new global::DevExpress.XtraGrid.Columns.GridColumn();
            this.colSource = new global::DevExpress.XtraGrid.Columns.GridColumn();
            this.colTool = new global::DevExpress.XtraGrid.Columns.GridColumn();
            this.colKind = new global::DevExpress.XtraGrid.Columns.GridColumn();
            this.colConnection = new global::DevExpress.XtraGrid.Columns.GridColumn();
            this.colOutcome = new global::DevExpress.XtraGrid.Columns.GridColumn();
            this.colApproval = new global::DevExpress.XtraGrid.Columns.GridColumn();
            this.colDuration = new global::DevExpress.XtraGrid.Columns.GridColumn();
            this.colMessage = new global::DevExpress.XtraGrid.Columns.GridColumn();

            this.panlDetails = new global::DevExpress.XtraEditors.PanelControl();
            this.gridTable = new global::System.Windows.Forms.TableLayoutPanel();
            this.lblWhen = new global::System.Windows.Forms.Label();
            this.txtWhen = new global::DevExpress.XtraEditors.TextEdit();
            this.lblSource = new global::System.Windows.Forms.Label();
            this.txtSource = new global::DevExpress.XtraEditors.TextEdit();
            this.lblKind = new global::System.Windows.Forms.Label();
            this.txtKind = new global::DevExpress.XtraEditors.TextEdit();
            this.lblOutcome = new global::System.Windows.Forms.Label();
            this.txtOutcome = new global::DevExpress.XtraEditors.TextEdit();
            this.lblApproval = new global::System.Windows.Forms.Label();
            this.txtApproval = new global::DevExpress.XtraEditors.TextEdit();
            this.lblDuration = new global::System.Windows.Forms.Label();
            this.txtDuration = new global::DevExpress.XtraEditors.TextEdit();
            this.lblConnection = new global::System.Windows.Forms.Label();
            this.txtConnection = new global::DevExpress.XtraEditors.TextEdit();
            this.lblProjectLabel = new global::System.Windows.Forms.Label();
            this.txtProject = new global::DevExpress.XtraEditors.TextEdit();
            this.lblToolLabel = new global::System.Windows.Forms.Label();
            this.txtTool = new global::DevExpress.XtraEditors.TextEdit();
            this.txtSql = new global::DevExpress.XtraEditors.MemoEdit();

            this.emptyNote = new global::System.Windows.Forms.Label();
            ((global::System.ComponentModel.ISupportInitialize)(this.actionsPanel)).BeginInit();
            this.actionsPanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.filterPanel)).BeginInit();
            this.filterPanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.cmbSource.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.split)).BeginInit();
            this.split.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.view)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.panlDetails)).BeginInit();
            this.panlDetails.SuspendLayout();
            this.gridTable.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtWhen.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtSource.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtKind.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtOutcome.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtApproval.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtDuration.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtConnection.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtProject.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtTool.Properties)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtSql.Properties)).BeginInit();
            this.SuspendLayout();

            // actionsPanel
            this.actionsPanel.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.actionsPanel.Controls.Add(this.hideButton);
            this.actionsPanel.Controls.Add(this.titleLabel);
            this.actionsPanel.Controls.Add(this.copyAllButton);
            this.actionsPanel.Controls.Add(this.copyButton);
            this.actionsPanel.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.actionsPanel.Location = new System.Drawing.Point(0, 0);
            this.actionsPanel.Name = "actionsPanel";
            this.actionsPanel.Size = new System.Drawing.Size(360, 36);
            this.actionsPanel.TabIndex = 0;

            // hideButton
            this.hideButton.AccessibleName = AssistantLocalization.ActivityHideActionsButtonAccessibleName;
            this.hideButton.ButtonStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.hideButton.Location = new System.Drawing.Point(8, 5);
            this.hideButton.Name = "hideButton";
            this.hideButton.Size = new System.Drawing.Size(28, 26);
            this.hideButton.TabIndex = 0;
            this.hideButton.Text = AssistantLocalization.HideActionsButtonText;
            this.hideButton.ToolTip = AssistantLocalization.ActivityHideDetailsTooltip;
            this.hideButton.Click += new System.EventHandler(this.hideDetailsButton_Click);

            // titleLabel
            this.titleLabel.Appearance.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            this.titleLabel.Appearance.Options.UseFont = true;
            this.titleLabel.Location = new System.Drawing.Point(44, 9);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.TabIndex = 1;
            this.titleLabel.Text = AssistantLocalization.ActivityTitle;

            // copyAllButton
            this.copyAllButton.AccessibleName = AssistantLocalization.ActivityCopyAllAccessibleName;
            this.copyAllButton.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right;
            this.copyAllButton.Location = new System.Drawing.Point(262, 5);
            this.copyAllButton.Name = "copyAllButton";
            this.copyAllButton.Size = new System.Drawing.Size(90, 26);
            this.copyAllButton.TabIndex = 3;
            this.copyAllButton.Text = AssistantLocalization.ActivityCopyAllButtonText;
            this.copyAllButton.ToolTip = AssistantLocalization.ActivityCopyAllToolTip;
            this.copyAllButton.Click += new System.EventHandler(this.CopyAllRowsButton_Click);

            // copyButton
            this.copyButton.AccessibleName = AssistantLocalization.ActivityCopyAccessibleName;
            this.copyButton.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right;
            this.copyButton.Location = new System.Drawing.Point(200, 5);
            this.copyButton.Name = "copyButton";
            this.copyButton.Size = new System.Drawing.Size(56, 26);
            this.copyButton.TabIndex = 2;
            this.copyButton.Text = AssistantLocalization.ActivityCopyButtonText;
            this.copyButton.ToolTip = AssistantLocalization.ActivityCopyToolTip;
            this.copyButton.Click += new System.EventHandler(this.CopySelectedRow_Click);

            // filterPanel
            this.filterPanel.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.filterPanel.Controls.Add(this.txtFind);
            this.filterPanel.Controls.Add(this.cmbSource);
            this.filterPanel.Controls.Add(this.lblCount);
            this.filterPanel.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.filterPanel.Location = new System.Drawing.Point(0, 36);
            this.filterPanel.Name = "filterPanel";
            this.filterPanel.Size = new System.Drawing.Size(360, 58);
            this.filterPanel.TabIndex = 1;

            // txtFind (wait-text box): filters the rows once typing pauses.
            // cmbSource (source selector): filters the rows on selection, fed by
            // LoadActivities' list.
            this.txtFind.InnerEdit.AccessibleName = AssistantLocalization.ActivityFindBoxAccessibleName;
            this.txtFind.Location = new System.Drawing.Point(8, 4);
            this.txtFind.Name = "txtFind";
            this.txtFind.InnerEdit.Properties.NullValuePrompt = AssistantLocalization.ActivityFindPlaceholder;
            this.txtFind.InnerEdit.Properties.NullValuePromptShowForEmptyValue = true;
            this.txtFind.Size = new System.Drawing.Size(200, 20);
            this.txtFind.TabIndex = 0;
            this.txtFind.InnerEdit.ToolTip = AssistantLocalization.ActivityFindBoxToolTip;
            this.txtFind.KeyDowned += new global::System.Windows.Forms.KeyEventHandler(this.WaitTextBox_KeyDown);

            this.cmbSource.AccessibleName = AssistantLocalization.ActivitySourceSelectorAccessibleName;
            this.cmbSource.Location = new System.Drawing.Point(214, 4);
            this.cmbSource.Name = "cmbSource";
            this.cmbSource.Properties.TextEditStyle = global::DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cmbSource.Size = new System.Drawing.Size(138, 20);
            this.cmbSource.TabIndex = 1;
            this.cmbSource.ToolTip = AssistantLocalization.ActivitySourceSelectorToolTip;
            this.cmbSource.SelectedIndexChanged += new System.EventHandler(this.cmbSource_SelectedIndexChanged);

            // lblCount
            this.lblCount.Font = new System.Drawing.Font("Consolas", 8F);
            this.lblCount.Location = new System.Drawing.Point(8, 32);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(344, 20);
            this.lblCount.TabIndex = 2;
            this.lblCount.Text = AssistantLocalization.ActivityEmptyCount;

            // split: list on top, detail panel below, draggable between them.
            this.split.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.split.FixedPanel = global::DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.split.Horizontal = false;
            this.split.Location = new System.Drawing.Point(0, 94);
            this.split.Name = "split";
            // split.Panel1
            this.split.Panel1.Controls.Add(this.grid);
            this.split.Panel1.Text = AssistantLocalization.ActivityListContainerName;
            this.split.Panel2.Controls.Add(this.panlDetails);
            this.split.Panel2.Text = AssistantLocalization.ActivityDetailContainerName;
            this.split.Size = new System.Drawing.Size(360, 304);
            this.split.SplitterPosition = 190;
            this.split.TabIndex = 2;
            this.split.SplitterPositionChanged += new global::System.EventHandler(this.Split_SplitterPositionChanged);

            // grid
            this.grid.AccessibleName = AssistantLocalization.ActivityListToolLogAccessibleName;
            this.grid.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.MainView = this.view;
            this.grid.Name = "grid";
            this.grid.Size = new System.Drawing.Size(360, 110);
            this.grid.TabIndex = 0;
            this.grid.ViewCollection.AddRange(new global::DevExpress.XtraGrid.Views.Base.BaseView[] { this.view });

            // view
            this.view.Columns.AddRange(new global::DevExpress.XtraGrid.Columns.GridColumn[] {
                this.colWhen, this.colSource, this.colTool, this.colKind, this.colConnection, this.colOutcome, this.colApproval, this.colDuration, this.colMessage });
            this.view.GridControl = this.grid;
            this.view.Name = "view";
            this.view.OptionsBehavior.Editable = false;
            this.view.OptionsCustomization.AllowGroup = false;
            this.view.OptionsCustomization.AllowQuickHideColumns = false;
            this.view.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.view.OptionsView.ColumnAutoWidth = false;
            this.view.OptionsView.ShowGroupPanel = false;
            this.view.OptionsView.ShowIndicator = false;
            this.view.FocusedRowChanged += new global::DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.GridView_FocusedRowChanged);
            this.view.RowStyle += new global::DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.GridView_RowStyle);

            // col When: sorts the grid, newest first.
            this.colWhen.Caption = AssistantLocalization.ActivityWhenLabel;
            this.colWhen.DisplayFormat.FormatString = AssistantLocalization.ActivityTimeDisplayFormat;
            this.colWhen.DisplayFormat.FormatType = global::DevExpress.Utils.FormatType.DateTime;
            this.colWhen.FieldName = AssistantLocalization.ActivityWhenLabel;
            this.colWhen.Name = "_colWhen";
            this.colWhen.SortOrder = global::DevExpress.Data.ColumnSortOrder.Descending;
            this.colWhen.Visible = true;
            this.colWhen.VisibleIndex = 0;
            this.colWhen.Width = 130;

            // col Source
            this.colSource.Caption = AssistantLocalization.ActivitySourceLabel;
            this.colSource.FieldName = AssistantLocalization.ActivitySourceLabel;
            this.colSource.Name = "_colSource";
            this.colSource.Visible = true;
            this.colSource.VisibleIndex = 1;
            this.colSource.Width = 90;

            // col Tool
            this.colTool.Caption = AssistantLocalization.ActivityToolLabel;
            this.colTool.FieldName = AssistantLocalization.ActivityToolLabel;
            this.colTool.Name = "_colTool";
            this.colTool.Visible = true;
            this.colTool.VisibleIndex = 2;
            this.colTool.Width = 160;

            // col Kind
            this.colKind.Caption = AssistantLocalization.ActivityKindLabel;
            this.colKind.FieldName = AssistantLocalization.ActivityKindLabel;
            this.colKind.Name = "_colKind";
            this.colKind.Visible = true;
            this.colKind.VisibleIndex = 3;
            this.colKind.Width = 70;

            // col Connection
            this.colConnection.Caption = AssistantLocalization.ActivityConnectionLabel;
            this.colConnection.FieldName = AssistantLocalization.ActivityConnectionLabel;
            this.colConnection.Name = "_colConnection";
            this.colConnection.Visible = true;
            this.colConnection.VisibleIndex = 4;
            this.colConnection.Width = 140;

            // col Outcome
            this.colOutcome.Caption = AssistantLocalization.ActivityOutcomeLabel;
            this.colOutcome.FieldName = AssistantLocalization.ActivityOutcomeLabel;
            this.colOutcome.Name = "_colOutcome";
            this.colOutcome.Visible = true;
            this.colOutcome.VisibleIndex = 5;
            this.colOutcome.Width = 80;

            // col Approval
            this.colApproval.Caption = AssistantLocalization.ActivityApprovalLabel;
            this.colApproval.FieldName = AssistantLocalization.ActivityApprovalLabel;
            this.colApproval.Name = "_colApproval";
            this.colApproval.Visible = true;
            this.colApproval.VisibleIndex = 6;
            this.colApproval.Width = 110;

            // col Duration
            this.colDuration.Caption = AssistantLocalization.ActivityDurationLabel;
            this.colDuration.DisplayFormat.FormatString = AssistantLocalization.ActivityDurationMsFormat;
            this.colDuration.DisplayFormat.FormatType = global::DevExpress.Utils.FormatType.Numeric;
            this.colDuration.FieldName = AssistantLocalization.ActivityDurationCamel;
            this.colDuration.Name = "_colDuration";
            this.colDuration.Visible = true;
            this.colDuration.VisibleIndex = 7;
            this.colDuration.Width = 90;

            // col Message
            this.colMessage.Caption = AssistantLocalization.ActivityMessageLabel;
            this.colMessage.FieldName = AssistantLocalization.ActivityMessageHeader;
            this.colMessage.Name = "_colMessage";
            this.colMessage.Visible = true;
            this.colMessage.VisibleIndex = 8;
            this.colMessage.Width = 300;

            // panlDetails
            this.panlDetails.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panlDetails.Controls.Add(this.txtSql);
            this.panlDetails.Controls.Add(this.gridTable);
            this.panlDetails.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.panlDetails.Location = new System.Drawing.Point(0, 0);
            this.panlDetails.Name = "panlDetails";
            this.panlDetails.Size = new System.Drawing.Size(360, 190);
            this.panlDetails.TabIndex = 0;

            // gridTable
            this.gridTable.AutoSize = false;
            this.gridTable.ColumnCount = 4;
            this.gridTable.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 60F));
            this.gridTable.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.gridTable.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 60F));
            this.gridTable.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.gridTable.Controls.Add(this.lblWhen, 0, 0);
            this.gridTable.Controls.Add(this.txtWhen, 1, 0);
            this.gridTable.Controls.Add(this.lblSource, 2, 0);
            this.gridTable.Controls.Add(this.txtSource, 3, 0);
            this.gridTable.Controls.Add(this.lblKind, 0, 1);
            this.gridTable.Controls.Add(this.txtKind, 1, 1);
            this.gridTable.Controls.Add(this.lblOutcome, 2, 1);
            this.gridTable.Controls.Add(this.txtOutcome, 3, 1);
            this.gridTable.Controls.Add(this.lblApproval, 0, 2);
            this.gridTable.Controls.Add(this.txtApproval, 1, 2);
            this.gridTable.Controls.Add(this.lblDuration, 2, 2);
            this.gridTable.Controls.Add(this.txtDuration, 3, 2);
            this.gridTable.Controls.Add(this.lblConnection, 0, 3);
            this.gridTable.Controls.Add(this.txtConnection, 1, 3);
            this.gridTable.Controls.Add(this.lblProjectLabel, 0, 4);
            this.gridTable.Controls.Add(this.txtProject, 1, 4);
            this.gridTable.Controls.Add(this.lblToolLabel, 0, 5);
            this.gridTable.Controls.Add(this.txtTool, 1, 5);
            this.gridTable.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.gridTable.Location = new System.Drawing.Point(0, 0);
            this.gridTable.Name = "gridTable";
            this.gridTable.Padding = new global::System.Windows.Forms.Padding(6, 4, 6, 2);
            this.gridTable.RowCount = 6;
            this.gridTable.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.gridTable.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.gridTable.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.gridTable.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.gridTable.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.gridTable.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.gridTable.Size = new System.Drawing.Size(360, 140);
            this.gridTable.TabIndex = 0;

            // lblWhen / txtWhen ([0,0] / [1,0])
            this.lblWhen.Name = "lblWhen";
            this.lblWhen.Text = AssistantLocalization.ActivityWhenLabel;
            this.lblWhen.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtWhen.AccessibleName = AssistantLocalization.ActivityWhenLabel;
            this.txtWhen.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtWhen.Name = "txtWhen";
            this.txtWhen.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtWhen.Properties.ReadOnly = true;
            this.txtWhen.TabIndex = 1;

            // lblSource / txtSource ([2,0] / [3,0])
            this.lblSource.Name = "lblSource";
            this.lblSource.Text = AssistantLocalization.ActivitySourceLabel;
            this.lblSource.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtSource.AccessibleName = AssistantLocalization.ActivitySourceLabel;
            this.txtSource.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtSource.Name = "txtSource";
            this.txtSource.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtSource.Properties.ReadOnly = true;
            this.txtSource.TabIndex = 3;

            // lblKind / txtKind ([0,1] / [1,1])
            this.lblKind.Name = "lblKind";
            this.lblKind.Text = AssistantLocalization.ActivityKindLabel;
            this.lblKind.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtKind.AccessibleName = AssistantLocalization.ActivityKindLabel;
            this.txtKind.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtKind.Name = "txtKind";
            this.txtKind.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtKind.Properties.ReadOnly = true;
            this.txtKind.TabIndex = 5;

            // lblOutcome / txtOutcome ([2,1] / [3,1])
            this.lblOutcome.Name = "lblOutcome";
            this.lblOutcome.Text = AssistantLocalization.ActivityOutcomeLabel;
            this.lblOutcome.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtOutcome.AccessibleName = AssistantLocalization.ActivityOutcomeLabel;
            this.txtOutcome.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtOutcome.Name = "txtOutcome";
            this.txtOutcome.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtOutcome.Properties.ReadOnly = true;
            this.txtOutcome.TabIndex = 7;

            // lblApproval / txtApproval ([0,2] / [1,2])
            this.lblApproval.Name = "lblApproval";
            this.lblApproval.Text = AssistantLocalization.ActivityApprovalLabel;
            this.lblApproval.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtApproval.AccessibleName = AssistantLocalization.ActivityApprovalLabel;
            this.txtApproval.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtApproval.Name = "txtApproval";
            this.txtApproval.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtApproval.Properties.ReadOnly = true;
            this.txtApproval.TabIndex = 9;

            // lblDuration / txtDuration ([2,2] / [3,2])
            this.lblDuration.Name = "lblDuration";
            this.lblDuration.Text = AssistantLocalization.ActivityDurationDetailLabel;
            this.lblDuration.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtDuration.AccessibleName = AssistantLocalization.ActivityDurationDetailLabel;
            this.txtDuration.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtDuration.Name = "txtDuration";
            this.txtDuration.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtDuration.Properties.ReadOnly = true;
            this.txtDuration.TabIndex = 11;

            // lblConnection / txtConnection ([0,3] / [1,3])
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Text = AssistantLocalization.ActivityConnectionLabel;
            this.lblConnection.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtConnection.AccessibleName = AssistantLocalization.ActivityConnectionLabel;
            this.txtConnection.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtConnection.Name = "txtConnection";
            this.txtConnection.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtConnection.Properties.ReadOnly = true;
            this.txtConnection.TabIndex = 13;

            // lblProjectLabel / txtProject ([0,4] / [1,4])
            this.lblProjectLabel.Name = "lblProjectLabel";
            this.lblProjectLabel.Text = AssistantLocalization.ActivityProjectLabel;
            this.lblProjectLabel.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtProject.AccessibleName = AssistantLocalization.ActivityProjectLabel;
            this.txtProject.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtProject.Name = "txtProject";
            this.txtProject.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtProject.Properties.ReadOnly = true;
            this.txtProject.TabIndex = 15;

            // lblToolLabel / txtTool ([0,5] / [1,5])
            this.lblToolLabel.Name = "lblToolLabel";
            this.lblToolLabel.Text = AssistantLocalization.ActivityToolLabel;
            this.lblToolLabel.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtTool.AccessibleName = AssistantLocalization.ActivityToolAccessibleName;
            this.txtTool.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtTool.Name = "txtTool";
            this.txtTool.Properties.BorderStyle = global::DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.txtTool.Properties.ReadOnly = true;
            this.txtTool.TabIndex = 17;

            // txtSql
            this.txtSql.AccessibleName = AssistantLocalization.ActivitySqlRanAccessibleName;
            this.txtSql.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.txtSql.Location = new System.Drawing.Point(0, 140);
            this.txtSql.Name = "txtSql";
            this.txtSql.Properties.Appearance.Font = new System.Drawing.Font("Cascadia Mono", 9F);
            this.txtSql.Properties.Appearance.Options.UseFont = true;
            this.txtSql.Properties.ReadOnly = true;
            this.txtSql.Properties.ScrollBars = global::System.Windows.Forms.ScrollBars.Vertical;
            this.txtSql.Properties.WordWrap = true;
            this.txtSql.Size = new System.Drawing.Size(360, 50);
            this.txtSql.TabIndex = 1;
            this.txtSql.ToolTip = AssistantLocalization.ActivitySqlRanToolTip;

            // emptyNote (shown instead of the grid when there is no activity yet)
            this.emptyNote.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.emptyNote.Name = "emptyNote";
            this.emptyNote.Padding = new global::System.Windows.Forms.Padding(12, 20, 12, 0);
            this.emptyNote.TabIndex = 3;
            this.emptyNote.Text = AssistantLocalization.ActivityEmptyLogText;
            this.emptyNote.Visible = false;

            // ActivityBrowser
            this.AccessibleName = AssistantLocalization.ActivityTitle;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.emptyNote);
            this.Controls.Add(this.split);
            this.Controls.Add(this.filterPanel);
            this.Controls.Add(this.actionsPanel);
            this.Name = AssistantLocalization.ActivityTabText;
            this.Size = new System.Drawing.Size(360, 398);

            ((global::System.ComponentModel.ISupportInitialize)(this.actionsPanel)).EndInit();
            this.actionsPanel.ResumeLayout(false);
            this.actionsPanel.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.filterPanel)).EndInit();
            this.filterPanel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.cmbSource.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.view)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.split)).EndInit();
            this.split.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.panlDetails)).EndInit();
            this.panlDetails.ResumeLayout(false);
            this.gridTable.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.txtWhen.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtSource.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtKind.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtOutcome.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtApproval.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtDuration.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtConnection.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtProject.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtTool.Properties)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.txtSql.Properties)).EndInit();
            this.ResumeLayout(false);
        }
        private global::DevExpress.XtraEditors.PanelControl actionsPanel;
        private global::DevExpress.XtraEditors.SimpleButton hideButton;
        private global::DevExpress.XtraEditors.LabelControl titleLabel;
        private global::DevExpress.XtraEditors.SimpleButton copyAllButton;
        private global::DevExpress.XtraEditors.SimpleButton copyButton;
        private global::DevExpress.XtraEditors.PanelControl filterPanel;
        private global::TalnoTo.CustomControls.WaitTextBox txtFind;
        private global::DevExpress.XtraEditors.ComboBoxEdit cmbSource;
        private global::System.Windows.Forms.Label lblCount;
        private global::DevExpress.XtraEditors.SplitContainerControl split;
        private global::DevExpress.XtraGrid.GridControl grid;
        private global::DevExpress.XtraGrid.Views.Grid.GridView view;
        private global::DevExpress.XtraGrid.Columns.GridColumn colWhen;
        private global::DevExpress.XtraGrid.Columns.GridColumn colSource;
        private global::DevExpress.XtraGrid.Columns.GridColumn colTool;
        private global::DevExpress.XtraGrid.Columns.GridColumn colKind;
        private global::DevExpress.XtraGrid.Columns.GridColumn colConnection;
        private global::DevExpress.XtraGrid.Columns.GridColumn colOutcome;
        private global::DevExpress.XtraGrid.Columns.GridColumn colApproval;
        private global::DevExpress.XtraGrid.Columns.GridColumn colDuration;
        private global::DevExpress.XtraGrid.Columns.GridColumn colMessage;
        private global::DevExpress.XtraEditors.PanelControl panlDetails;
        private global::System.Windows.Forms.TableLayoutPanel gridTable;
        private global::System.Windows.Forms.Label lblWhen;
        private global::DevExpress.XtraEditors.TextEdit txtWhen;
        private global::System.Windows.Forms.Label lblSource;
        private global::DevExpress.XtraEditors.TextEdit txtSource;
        private global::System.Windows.Forms.Label lblKind;
        private global::DevExpress.XtraEditors.TextEdit txtKind;
        private global::System.Windows.Forms.Label lblOutcome;
        private global::DevExpress.XtraEditors.TextEdit txtOutcome;
        private global::System.Windows.Forms.Label lblApproval;
        private global::DevExpress.XtraEditors.TextEdit txtApproval;
        private global::System.Windows.Forms.Label lblDuration;
        private global::DevExpress.XtraEditors.TextEdit txtDuration;
        private global::System.Windows.Forms.Label lblConnection;
        private global::DevExpress.XtraEditors.TextEdit txtConnection;
        private global::System.Windows.Forms.Label lblProjectLabel;
        private global::DevExpress.XtraEditors.TextEdit txtProject;
        private global::System.Windows.Forms.Label lblToolLabel;
        private global::DevExpress.XtraEditors.TextEdit txtTool;
        private global::DevExpress.XtraEditors.MemoEdit txtSql;

        // Shown instead of the grid when there is no activity yet, so the tab
        // says why instead of looking broken.
        private global::System.Windows.Forms.Label emptyNote;

    }
}
