using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Resources;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace TalnoTo.Modules.Search
{
    public partial class SearchView
    {
        private System.ComponentModel.IContainer components = null;
        private ImageCollection imageCollection;

        private LabelControl lblBanner;
        private SimpleButton btnBannerCancel;
        private PanelControl pnlBanner;
        private DevExpress.XtraWaitForm.ProgressPanel ppLoading;
        private LabelControl lblState;
        private SimpleButton btnCancel;
        private SimpleButton btnRetry;
        private PanelControl pnlState;
        private PanelControl pnlStateHost;
        private TalnoTo.CustomControls.WaitTextBox txtSearch;
        private SimpleButton btnSearch;
        private LabelControl lblElapsed;
        private FlowLayoutPanel flSearch;
        private LabelControl lblHint;
        private CheckEdit chkName;
        private CheckEdit chkColumn;
        private CheckEdit chkParameter;
        private CheckEdit chkCode;
        private ProgressBarControl pbCode;
        private LabelControl lblCodeProgress;
        private FlowLayoutPanel flMatch;
        private LabelControl lblMatch;
        private CheckEdit chkWholeWord;
        private CheckEdit chkMatchCase;
        private CheckEdit chkWildcards;
        private CheckEdit chkRegex;
        private LabelControl lblType;
        private ComboBoxEdit cbKind;
        private LabelControl lblSchema;
        private ComboBoxEdit cbSchema;
        private CheckEdit chkSystem;
        private FlowLayoutPanel flFoot;
        private LabelControl lblError;
        private LabelControl lblSummary;
        private FlowLayoutPanel flScope;
        private TableLayoutPanel tlControls;
        private PanelControl pnlControls;
        private DevExpress.XtraGrid.Columns.GridColumn gcIcon;
        private DevExpress.XtraGrid.Columns.GridColumn gcName;
        private DevExpress.XtraGrid.Columns.GridColumn gcSchema;
        private DevExpress.XtraGrid.Columns.GridColumn gcType;
        private DevExpress.XtraGrid.Columns.GridColumn gcMatch;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repoIcon;
        private DevExpress.XtraGrid.Views.Grid.GridView rvResults;
        private DevExpress.XtraGrid.GridControl results;
        private LabelControl lblNote;
        private LabelControl lblDetailName;
        private LabelControl lblDetailInfo;
        private PanelControl dtHead;
        private DevExpress.XtraGrid.Columns.GridColumn gcColMark;
        private DevExpress.XtraGrid.Columns.GridColumn gcColName;
        private DevExpress.XtraGrid.Columns.GridColumn gcColType;
        private DevExpress.XtraGrid.Columns.GridColumn gcColNull;
        private DevExpress.XtraGrid.Columns.GridColumn gcColPk;
        private DevExpress.XtraGrid.Columns.GridColumn gcColFk;
        private DevExpress.XtraGrid.Columns.GridColumn gcColDefault;
        private DevExpress.XtraGrid.Columns.GridColumn gcColAi;
        private DevExpress.XtraGrid.Columns.GridColumn gcColComment;
        private DevExpress.XtraGrid.Columns.GridColumn gcColMatch;
        private DevExpress.XtraGrid.Views.Grid.GridView rvColumns;
        private DevExpress.XtraGrid.GridControl dtColumns;
        private DevExpress.XtraGrid.Columns.GridColumn gcParamMark;
        private DevExpress.XtraGrid.Columns.GridColumn gcParamDir;
        private DevExpress.XtraGrid.Columns.GridColumn gcParamName;
        private DevExpress.XtraGrid.Columns.GridColumn gcParamType;
        private DevExpress.XtraGrid.Columns.GridColumn gcParamDefault;
        private DevExpress.XtraGrid.Columns.GridColumn gcParamMatch;
        private DevExpress.XtraGrid.Views.Grid.GridView rvParameters;
        private DevExpress.XtraGrid.GridControl dtParameters;
        private DevExpress.XtraTab.XtraTabPage tpColumns;
        private DevExpress.XtraTab.XtraTabPage tpParameters;
        private RichTextBox scriptView;
        private DevExpress.XtraEditors.PanelControl pcScript;
        private PanelControl pnlScriptAction;
        private SimpleButton btnFormat;
        private LabelControl lblScriptHits;
        private DevExpress.XtraTab.XtraTabPage tpScript;
        private DevExpress.XtraTab.XtraTabControl bottomTabs;
        private DevExpress.XtraEditors.SplitContainerControl scResults;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this.lblBanner = new DevExpress.XtraEditors.LabelControl();
            this.btnBannerCancel = new DevExpress.XtraEditors.SimpleButton();
            this.pnlBanner = new DevExpress.XtraEditors.PanelControl();
            this.ppLoading = new DevExpress.XtraWaitForm.ProgressPanel();
            this.lblState = new DevExpress.XtraEditors.LabelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnRetry = new DevExpress.XtraEditors.SimpleButton();
            this.pnlState = new DevExpress.XtraEditors.PanelControl();
            this.pnlStateHost = new DevExpress.XtraEditors.PanelControl();
            this.txtSearch = new TalnoTo.CustomControls.WaitTextBox();
            this.btnSearch = new DevExpress.XtraEditors.SimpleButton();
            this.lblElapsed = new DevExpress.XtraEditors.LabelControl();
            this.flSearch = new System.Windows.Forms.FlowLayoutPanel();
            this.lblHint = new DevExpress.XtraEditors.LabelControl();
            this.chkName = new DevExpress.XtraEditors.CheckEdit();
            this.chkColumn = new DevExpress.XtraEditors.CheckEdit();
            this.chkParameter = new DevExpress.XtraEditors.CheckEdit();
            this.chkCode = new DevExpress.XtraEditors.CheckEdit();
            this.pbCode = new DevExpress.XtraEditors.ProgressBarControl();
            this.lblCodeProgress = new DevExpress.XtraEditors.LabelControl();
            this.flMatch = new System.Windows.Forms.FlowLayoutPanel();
            this.lblMatch = new DevExpress.XtraEditors.LabelControl();
            this.chkWholeWord = new DevExpress.XtraEditors.CheckEdit();
            this.chkMatchCase = new DevExpress.XtraEditors.CheckEdit();
            this.chkWildcards = new DevExpress.XtraEditors.CheckEdit();
            this.chkRegex = new DevExpress.XtraEditors.CheckEdit();
            this.lblType = new DevExpress.XtraEditors.LabelControl();
            this.cbKind = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblSchema = new DevExpress.XtraEditors.LabelControl();
            this.cbSchema = new DevExpress.XtraEditors.ComboBoxEdit();
            this.chkSystem = new DevExpress.XtraEditors.CheckEdit();
            this.flFoot = new System.Windows.Forms.FlowLayoutPanel();
            this.lblError = new DevExpress.XtraEditors.LabelControl();
            this.lblSummary = new DevExpress.XtraEditors.LabelControl();
            this.flScope = new System.Windows.Forms.FlowLayoutPanel();
            this.tlControls = new System.Windows.Forms.TableLayoutPanel();
            this.pnlControls = new DevExpress.XtraEditors.PanelControl();
            this.gcIcon = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSchema = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcMatch = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repoIcon = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.rvResults = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.results = new DevExpress.XtraGrid.GridControl();
            this.lblNote = new DevExpress.XtraEditors.LabelControl();
            this.lblDetailName = new DevExpress.XtraEditors.LabelControl();
            this.lblDetailInfo = new DevExpress.XtraEditors.LabelControl();
            this.dtHead = new DevExpress.XtraEditors.PanelControl();
            this.gcColMark = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColNull = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColPk = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColFk = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColDefault = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColAi = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColComment = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcColMatch = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rvColumns = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.dtColumns = new DevExpress.XtraGrid.GridControl();
            this.gcParamMark = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcParamDir = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcParamName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcParamType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcParamDefault = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcParamMatch = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rvParameters = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.dtParameters = new DevExpress.XtraGrid.GridControl();
            this.tpColumns = new DevExpress.XtraTab.XtraTabPage();
            this.tpParameters = new DevExpress.XtraTab.XtraTabPage();
            this.scriptView = new System.Windows.Forms.RichTextBox();
            this.pcScript = new DevExpress.XtraEditors.PanelControl();
            this.pnlScriptAction = new DevExpress.XtraEditors.PanelControl();
            this.btnFormat = new DevExpress.XtraEditors.SimpleButton();
            this.lblScriptHits = new DevExpress.XtraEditors.LabelControl();
            this.tpScript = new DevExpress.XtraTab.XtraTabPage();
            this.bottomTabs = new DevExpress.XtraTab.XtraTabControl();
            this.scResults = new DevExpress.XtraEditors.SplitContainerControl();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBanner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStateHost)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkColumn.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkParameter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkWholeWord.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMatchCase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkWildcards.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkRegex.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbKind.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSchema.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSystem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlControls)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rvResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.results)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtHead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rvColumns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtColumns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rvParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtParameters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcScript)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomTabs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scResults)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            this.SuspendLayout();
            this.pnlBanner.SuspendLayout();
            this.pnlState.SuspendLayout();
            this.pnlStateHost.SuspendLayout();
            this.flSearch.SuspendLayout();
            this.flMatch.SuspendLayout();
            this.flFoot.SuspendLayout();
            this.flScope.SuspendLayout();
            this.tlControls.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.dtHead.SuspendLayout();
            this.tpColumns.SuspendLayout();
            this.tpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlScriptAction)).BeginInit();
            this.pnlScriptAction.SuspendLayout();
            this.pcScript.SuspendLayout();
            this.tpScript.SuspendLayout();
            this.scResults.SuspendLayout();
            // 
            // lblBanner
            // 
            this.lblBanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBanner.Appearance.Options.UseTextOptions = true;
            this.lblBanner.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lblBanner.Location = new System.Drawing.Point(8, 0);
            this.lblBanner.Name = StringTable.Text143();
            this.lblBanner.Size = new System.Drawing.Size(300, 28);
            this.lblBanner.TabIndex = 0;
            this.lblBanner.Text = StringTable.Text109();
            // 
            // btnBannerCancel
            // 
            this.btnBannerCancel.Name = StringTable.Text144();
            this.btnBannerCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnBannerCancel.Location = new System.Drawing.Point(900, 0);
            this.btnBannerCancel.Size = new System.Drawing.Size(90, 28);
            this.btnBannerCancel.TabIndex = 1;
            this.btnBannerCancel.Text = StringTable.Text145();
            this.btnBannerCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlBanner
            // 
            this.pnlBanner.Name = StringTable.Text146();
            this.pnlBanner.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlBanner.Location = new System.Drawing.Point(0, 0);
            this.pnlBanner.Size = new System.Drawing.Size(1000, 28);
            this.pnlBanner.TabIndex = 0;
            this.pnlBanner.Visible = false;
            this.pnlBanner.Controls.Add(this.lblBanner);
            this.pnlBanner.Controls.Add(this.btnBannerCancel);
            // 
            // ppLoading
            // 
            this.ppLoading.Name = StringTable.Text147();
            this.ppLoading.AnimationToTextDistance = 12;
            this.ppLoading.Caption = StringTable.Text148();
            this.ppLoading.Description = StringTable.Text110();
            this.ppLoading.Location = new System.Drawing.Point(0, 0);
            this.ppLoading.Size = new System.Drawing.Size(480, 70);
            this.ppLoading.TabIndex = 0;
            this.ppLoading.Visible = false;
            // 
            // lblState
            // 
            this.lblState.Name = StringTable.Text149();
            this.lblState.Appearance.Options.UseTextOptions = true;
            this.lblState.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblState.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.lblState.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lblState.Location = new System.Drawing.Point(0, 76);
            this.lblState.Size = new System.Drawing.Size(480, 60);
            this.lblState.TabIndex = 1;
            this.lblState.Text = StringTable.Text112();
            // 
            // btnCancel
            // 
            this.btnCancel.Name = StringTable.Text150();
            this.btnCancel.Location = new System.Drawing.Point(190, 142);
            this.btnCancel.Size = new System.Drawing.Size(100, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = StringTable.Text145();
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnRetry
            // 
            this.btnRetry.Name = StringTable.Text151();
            this.btnRetry.Location = new System.Drawing.Point(190, 142);
            this.btnRetry.Size = new System.Drawing.Size(100, 28);
            this.btnRetry.TabIndex = 3;
            this.btnRetry.Text = StringTable.Text152();
            this.btnRetry.Visible = false;
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            // 
            // pnlState
            // 
            this.pnlState.Name = StringTable.Text153();
            this.pnlState.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlState.Location = new System.Drawing.Point(260, 140);
            this.pnlState.Size = new System.Drawing.Size(480, 180);
            this.pnlState.TabIndex = 0;
            this.pnlState.Controls.Add(this.ppLoading);
            this.pnlState.Controls.Add(this.lblState);
            this.pnlState.Controls.Add(this.btnCancel);
            this.pnlState.Controls.Add(this.btnRetry);
            // 
            // pnlStateHost
            // 
            this.pnlStateHost.Name = StringTable.Text154();
            this.pnlStateHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlStateHost.Location = new System.Drawing.Point(0, 0);
            this.pnlStateHost.Size = new System.Drawing.Size(1000, 500);
            this.pnlStateHost.TabIndex = 3;
            this.pnlStateHost.Controls.Add(this.pnlState);
            this.pnlStateHost.SizeChanged += new System.EventHandler(this.StateHost_SizeChanged);
            // 
            // txtSearch
            // 
            this.txtSearch.Name = StringTable.Text155();
            this.txtSearch.Location = new System.Drawing.Point(3, 3);
            this.txtSearch.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.txtSearch.MinimumSize = new System.Drawing.Size(260, 24);
            this.txtSearch.Size = new System.Drawing.Size(420, 24);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.TextWaitEnded += new TalnoTo.CustomControls.OnTextWaitEnded(this.SearchBox_TextWaitEnded);
            this.txtSearch.TextSecured += new TalnoTo.CustomControls.OnTextSecured(this.SearchBox_TextSecured);
            // 
            // btnSearch
            // 
            this.btnSearch.Name = StringTable.Text156();
            this.btnSearch.Margin = new System.Windows.Forms.Padding(3, 3, 6, 3);
            this.btnSearch.Size = new System.Drawing.Size(90, 24);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = StringTable.Text157();
            this.btnSearch.Click += new System.EventHandler(this.SearchBtn_Click);
            // 
            // lblElapsed
            // 
            this.lblElapsed.Name = StringTable.Text158();
            this.lblElapsed.Margin = new System.Windows.Forms.Padding(6, 7, 3, 0);
            this.lblElapsed.Text = StringTable.Text159();
            this.lblElapsed.TabIndex = 2;
            // 
            // flSearch
            // 
            this.flSearch.Name = StringTable.Text160();
            this.flSearch.AutoSize = true;
            this.flSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flSearch.Margin = new System.Windows.Forms.Padding(0);
            this.flSearch.WrapContents = false;
            this.flSearch.TabIndex = 0;
            this.flSearch.Controls.Add(this.txtSearch);
            this.flSearch.Controls.Add(this.btnSearch);
            this.flSearch.Controls.Add(this.lblElapsed);
            // 
            // lblHint
            // 
            this.lblHint.Name = StringTable.Text161();
            this.lblHint.Margin = new System.Windows.Forms.Padding(3, 7, 6, 0);
            this.lblHint.Text = StringTable.Text162();
            this.lblHint.TabIndex = 0;
            // 
            // chkName
            // 
            this.chkName.Name = StringTable.Text163();
            this.chkName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkName.Properties.Caption = StringTable.Text164();
            this.chkName.Size = new System.Drawing.Size(100, 20);
            this.chkName.TabIndex = 1;
            this.chkName.Checked = true;
            this.chkName.CheckedChanged += new System.EventHandler(this.FiltersChanged);
            // 
            // chkColumn
            // 
            this.chkColumn.Name = StringTable.Text165();
            this.chkColumn.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkColumn.Properties.Caption = StringTable.Text166();
            this.chkColumn.Size = new System.Drawing.Size(104, 20);
            this.chkColumn.TabIndex = 2;
            this.chkColumn.Checked = true;
            this.chkColumn.CheckedChanged += new System.EventHandler(this.FiltersChanged);
            // 
            // chkParameter
            // 
            this.chkParameter.Name = StringTable.Text167();
            this.chkParameter.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkParameter.Properties.Caption = StringTable.Text168();
            this.chkParameter.Size = new System.Drawing.Size(116, 20);
            this.chkParameter.TabIndex = 3;
            this.chkParameter.Checked = true;
            this.chkParameter.CheckedChanged += new System.EventHandler(this.FiltersChanged);
            // 
            // chkCode
            // 
            this.chkCode.Name = StringTable.Text169();
            this.chkCode.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkCode.Properties.Caption = StringTable.Text170();
            this.chkCode.Size = new System.Drawing.Size(128, 20);
            this.chkCode.TabIndex = 4;
            this.chkCode.CheckedChanged += new System.EventHandler(this.FiltersChanged);
            // 
            // pbCode
            // 
            this.pbCode.Name = StringTable.Text171();
            this.pbCode.Margin = new System.Windows.Forms.Padding(12, 5, 3, 0);
            this.pbCode.Size = new System.Drawing.Size(170, 16);
            this.pbCode.TabIndex = 5;
            this.pbCode.Visible = false;
            // 
            // lblCodeProgress
            // 
            this.lblCodeProgress.Name = StringTable.Text172();
            this.lblCodeProgress.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
            this.lblCodeProgress.Text = StringTable.Text159();
            this.lblCodeProgress.TabIndex = 6;
            this.lblCodeProgress.Visible = false;
            // 
            // flMatch
            // 
            this.flMatch.Name = StringTable.Text173();
            this.flMatch.AutoSize = true;
            this.flMatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flMatch.Margin = new System.Windows.Forms.Padding(0);
            this.flMatch.WrapContents = false;
            this.flMatch.TabIndex = 1;
            this.flMatch.Controls.Add(this.lblHint);
            this.flMatch.Controls.Add(this.chkName);
            this.flMatch.Controls.Add(this.chkColumn);
            this.flMatch.Controls.Add(this.chkParameter);
            this.flMatch.Controls.Add(this.chkCode);
            this.flMatch.Controls.Add(this.pbCode);
            this.flMatch.Controls.Add(this.lblCodeProgress);
            // 
            // lblMatch
            // 
            this.lblMatch.Name = StringTable.Text174();
            this.lblMatch.Margin = new System.Windows.Forms.Padding(3, 7, 15, 0);
            this.lblMatch.Text = StringTable.Text175();
            this.lblMatch.TabIndex = 0;
            // 
            // chkWholeWord
            // 
            this.chkWholeWord.Name = StringTable.Text176();
            this.chkWholeWord.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkWholeWord.Properties.Caption = StringTable.Text177();
            this.chkWholeWord.Size = new System.Drawing.Size(90, 20);
            this.chkWholeWord.TabIndex = 1;
            this.chkWholeWord.CheckedChanged += new System.EventHandler(this.FiltersChanged);
            // 
            // chkMatchCase
            // 
            this.chkMatchCase.Name = StringTable.Text178();
            this.chkMatchCase.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkMatchCase.Properties.Caption = StringTable.Text179();
            this.chkMatchCase.Size = new System.Drawing.Size(90, 20);
            this.chkMatchCase.TabIndex = 2;
            this.chkMatchCase.CheckedChanged += new System.EventHandler(this.FiltersChanged);
            // 
            // chkWildcards
            // 
            this.chkWildcards.Name = StringTable.Text180();
            this.chkWildcards.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkWildcards.Properties.Caption = StringTable.Text181();
            this.chkWildcards.Size = new System.Drawing.Size(106, 20);
            this.chkWildcards.TabIndex = 3;
            this.chkWildcards.CheckedChanged += new System.EventHandler(this.Options_Changed);
            // 
            // chkRegex
            // 
            this.chkRegex.Name = StringTable.Text182();
            this.chkRegex.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkRegex.Properties.Caption = StringTable.Text183();
            this.chkRegex.Size = new System.Drawing.Size(126, 20);
            this.chkRegex.TabIndex = 4;
            this.chkRegex.CheckedChanged += new System.EventHandler(this.Regex_Checked);
            // 
            // lblType
            // 
            this.lblType.Name = StringTable.Text184();
            this.lblType.Margin = new System.Windows.Forms.Padding(14, 7, 3, 0);
            this.lblType.Text = StringTable.Text185();
            this.lblType.TabIndex = 5;
            // 
            // cbKind
            // 
            this.cbKind.Name = StringTable.Text186();
            this.cbKind.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.cbKind.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbKind.Size = new System.Drawing.Size(120, 20);
            this.cbKind.TabIndex = 6;
            this.cbKind.SelectedIndexChanged += new System.EventHandler(this.FiltersChanged);
            // 
            // lblSchema
            // 
            this.lblSchema.Name = StringTable.Text187();
            this.lblSchema.Margin = new System.Windows.Forms.Padding(10, 7, 3, 0);
            this.lblSchema.Text = StringTable.Text188();
            this.lblSchema.TabIndex = 7;
            // 
            // cbSchema
            // 
            this.cbSchema.Name = StringTable.Text189();
            this.cbSchema.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.cbSchema.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbSchema.Size = new System.Drawing.Size(130, 20);
            this.cbSchema.TabIndex = 8;
            this.cbSchema.SelectedIndexChanged += new System.EventHandler(this.FiltersChanged);
            // 
            // chkSystem
            // 
            this.chkSystem.Name = StringTable.Text190();
            this.chkSystem.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.chkSystem.Properties.Caption = StringTable.Text191();
            this.chkSystem.Size = new System.Drawing.Size(112, 20);
            this.chkSystem.TabIndex = 9;
            this.chkSystem.CheckedChanged += new System.EventHandler(this.SystemObjects_Changed);
            // 
            // flFoot
            // 
            this.flFoot.Name = StringTable.Text192();
            this.flFoot.AutoSize = true;
            this.flFoot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flFoot.Margin = new System.Windows.Forms.Padding(0);
            this.flFoot.WrapContents = false;
            this.flFoot.TabIndex = 2;
            this.flFoot.Controls.Add(this.lblMatch);
            this.flFoot.Controls.Add(this.chkWholeWord);
            this.flFoot.Controls.Add(this.chkMatchCase);
            this.flFoot.Controls.Add(this.chkWildcards);
            this.flFoot.Controls.Add(this.chkRegex);
            this.flFoot.Controls.Add(this.lblType);
            this.flFoot.Controls.Add(this.cbKind);
            this.flFoot.Controls.Add(this.lblSchema);
            this.flFoot.Controls.Add(this.cbSchema);
            this.flFoot.Controls.Add(this.chkSystem);
            // 
            // lblError
            // 
            this.lblError.Name = StringTable.Text193();
            this.lblError.Appearance.ForeColor = System.Drawing.Color.Firebrick;
            this.lblError.Appearance.Options.UseForeColor = true;
            this.lblError.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.lblError.Text = StringTable.Text159();
            this.lblError.TabIndex = 0;
            this.lblError.Visible = false;
            // 
            // lblSummary
            // 
            this.lblSummary.Name = StringTable.Text194();
            this.lblSummary.Appearance.Font = new System.Drawing.Font(StringTable.Text195(), 9F, System.Drawing.FontStyle.Bold);
            this.lblSummary.Appearance.Options.UseFont = true;
            this.lblSummary.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.lblSummary.Text = StringTable.Text196();
            this.lblSummary.TabIndex = 1;
            // 
            // flScope
            // 
            this.flScope.Name = StringTable.Text197();
            this.flScope.AutoSize = true;
            this.flScope.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flScope.Margin = new System.Windows.Forms.Padding(0);
            this.flScope.WrapContents = false;
            this.flScope.TabIndex = 3;
            this.flScope.Controls.Add(this.lblError);
            this.flScope.Controls.Add(this.lblSummary);
            // 
            // tlControls
            // 
            this.tlControls.Name = StringTable.Text198();
            this.tlControls.AutoSize = true;
            this.tlControls.ColumnCount = 1;
            this.tlControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlControls.RowCount = 4;
            this.tlControls.TabIndex = 0;
            this.tlControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlControls.Controls.Add(this.flSearch, 0, 0);
            this.tlControls.Controls.Add(this.flMatch, 0, 1);
            this.tlControls.Controls.Add(this.flFoot, 0, 2);
            this.tlControls.Controls.Add(this.flScope, 0, 3);
            // 
            // pnlControls
            // 
            this.pnlControls.Name = StringTable.Text199();
            this.pnlControls.AutoSize = true;
            this.pnlControls.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlControls.Location = new System.Drawing.Point(0, 28);
            this.pnlControls.Size = new System.Drawing.Size(1000, 110);
            this.pnlControls.TabIndex = 2;
            this.pnlControls.Controls.Add(this.tlControls);
            // 
            // gcIcon
            // 
            this.gcIcon.Caption = StringTable.Text200();
            this.gcIcon.FieldName = StringTable.Text201();
            this.gcIcon.Name = StringTable.Text202();
            this.gcIcon.Visible = true;
            this.gcIcon.VisibleIndex = 0;
            this.gcIcon.Width = 28;
            this.gcIcon.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.gcIcon.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcIcon.OptionsColumn.FixedWidth = true;
            this.gcIcon.OptionsFilter.AllowFilter = false;
            this.gcIcon.ColumnEdit = this.repoIcon;
            this.gcIcon.OptionsColumn.FixedWidth = true;
            // 
            // gcName
            // 
            this.gcName.Caption = StringTable.Text203();
            this.gcName.FieldName = StringTable.Text204();
            this.gcName.Name = StringTable.Text205();
            this.gcName.Visible = true;
            this.gcName.VisibleIndex = 1;
            this.gcName.Width = 280;
            // 
            // gcSchema
            // 
            this.gcSchema.Caption = StringTable.Text206();
            this.gcSchema.FieldName = StringTable.Text207();
            this.gcSchema.Name = StringTable.Text208();
            this.gcSchema.Visible = true;
            this.gcSchema.VisibleIndex = 2;
            this.gcSchema.Width = 90;
            // 
            // gcType
            // 
            this.gcType.Caption = StringTable.Text209();
            this.gcType.FieldName = StringTable.Text210();
            this.gcType.Name = StringTable.Text211();
            this.gcType.Visible = true;
            this.gcType.VisibleIndex = 3;
            this.gcType.Width = 150;
            // 
            // gcMatch
            // 
            this.gcMatch.Caption = StringTable.Text212();
            this.gcMatch.FieldName = StringTable.Text213();
            this.gcMatch.Name = StringTable.Text214();
            this.gcMatch.Visible = true;
            this.gcMatch.VisibleIndex = 4;
            this.gcMatch.Width = 420;
            // 
            // repoIcon
            // 
            this.repoIcon.AllowFocused = false;
            this.repoIcon.NullText = StringTable.Text200();
            this.repoIcon.ShowMenu = false;
            this.repoIcon.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Clip;
            this.repoIcon.PictureAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.repoIcon.Name = StringTable.Text215();
            // 
            // rvResults
            // 
            this.rvResults.GridControl = this.results;
            this.rvResults.Name = StringTable.Text216();
            this.rvResults.OptionsBehavior.Editable = false;
            this.rvResults.OptionsView.ShowGroupPanel = false;
            this.rvResults.OptionsView.ShowIndicator = false;
            this.rvResults.OptionsView.ColumnAutoWidth = true;
            this.rvResults.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.rvResults.OptionsView.ShowAutoFilterRow = false;
            this.rvResults.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { this.gcIcon, this.gcName, this.gcSchema, this.gcType, this.gcMatch });
            this.rvResults.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.FocusedRowChanged);
            this.rvResults.DoubleClick += new System.EventHandler(this.GridDoubleClick);
            this.rvResults.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.ResultsPopupMenuShowing);
            this.rvResults.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.ResultsCustomUnboundColumnData);
            this.rvResults.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridKeyDown);
            // 
            // results
            // 
            this.results.Dock = System.Windows.Forms.DockStyle.Fill;
            this.results.Location = new System.Drawing.Point(0, 0);
            this.results.MainView = this.rvResults;
            this.results.Name = StringTable.Text217();
            this.results.Size = new System.Drawing.Size(1000, 300);
            this.results.TabIndex = 0;
            this.results.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { this.repoIcon });
            this.results.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.rvResults });
            // 
            // lblNote
            // 
            this.lblNote.Name = StringTable.Text218();
            this.lblNote.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblNote.Appearance.Options.UseTextOptions = true;
            this.lblNote.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblNote.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.lblNote.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.lblNote.Size = new System.Drawing.Size(1000, 22);
            this.lblNote.TabIndex = 1;
            this.lblNote.Text = StringTable.Text159();
            this.lblNote.Visible = false;
            // 
            // lblDetailName
            // 
            this.lblDetailName.Name = StringTable.Text219();
            this.lblDetailName.Appearance.Font = new System.Drawing.Font(StringTable.Text195(), 11F, System.Drawing.FontStyle.Bold);
            this.lblDetailName.Appearance.Options.UseFont = true;
            this.lblDetailName.Location = new System.Drawing.Point(6, 4);
            this.lblDetailName.Text = StringTable.Text159();
            this.lblDetailName.TabIndex = 0;
            // 
            // lblDetailInfo
            // 
            this.lblDetailInfo.Name = StringTable.Text220();
            this.lblDetailInfo.Location = new System.Drawing.Point(6, 26);
            this.lblDetailInfo.Text = StringTable.Text221();
            this.lblDetailInfo.TabIndex = 1;
            // 
            // dtHead
            // 
            this.dtHead.Name = StringTable.Text222();
            this.dtHead.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.dtHead.Dock = System.Windows.Forms.DockStyle.Top;
            this.dtHead.Location = new System.Drawing.Point(0, 0);
            this.dtHead.Size = new System.Drawing.Size(1000, 48);
            this.dtHead.TabIndex = 1;
            this.dtHead.Controls.Add(this.lblDetailName);
            this.dtHead.Controls.Add(this.lblDetailInfo);
            // 
            // gcColMark
            // 
            this.gcColMark.Caption = StringTable.Text200();
            this.gcColMark.FieldName = StringTable.Text223();
            this.gcColMark.Name = StringTable.Text224();
            this.gcColMark.Visible = true;
            this.gcColMark.VisibleIndex = 0;
            this.gcColMark.Width = 22;
            this.gcColMark.OptionsColumn.FixedWidth = true;
            // 
            // gcColName
            // 
            this.gcColName.Caption = StringTable.Text225();
            this.gcColName.FieldName = StringTable.Text225();
            this.gcColName.Name = StringTable.Text226();
            this.gcColName.Visible = true;
            this.gcColName.VisibleIndex = 1;
            this.gcColName.Width = 200;
            // 
            // gcColType
            // 
            this.gcColType.Caption = StringTable.Text227();
            this.gcColType.FieldName = StringTable.Text227();
            this.gcColType.Name = StringTable.Text228();
            this.gcColType.Visible = true;
            this.gcColType.VisibleIndex = 2;
            this.gcColType.Width = 130;
            // 
            // gcColNull
            // 
            this.gcColNull.Caption = StringTable.Text229();
            this.gcColNull.FieldName = StringTable.Text229();
            this.gcColNull.Name = StringTable.Text230();
            this.gcColNull.Visible = true;
            this.gcColNull.VisibleIndex = 3;
            this.gcColNull.Width = 70;
            // 
            // gcColPk
            // 
            this.gcColPk.Caption = StringTable.Text231();
            this.gcColPk.FieldName = StringTable.Text231();
            this.gcColPk.Name = StringTable.Text232();
            this.gcColPk.Visible = true;
            this.gcColPk.VisibleIndex = 4;
            this.gcColPk.Width = 70;
            // 
            // gcColFk
            // 
            this.gcColFk.Caption = StringTable.Text233();
            this.gcColFk.FieldName = StringTable.Text233();
            this.gcColFk.Name = StringTable.Text234();
            this.gcColFk.Visible = true;
            this.gcColFk.VisibleIndex = 5;
            this.gcColFk.Width = 55;
            // 
            // gcColDefault
            // 
            this.gcColDefault.Caption = StringTable.Text235();
            this.gcColDefault.FieldName = StringTable.Text235();
            this.gcColDefault.Name = StringTable.Text236();
            this.gcColDefault.Visible = true;
            this.gcColDefault.VisibleIndex = 6;
            this.gcColDefault.Width = 55;
            // 
            // gcColAi
            // 
            this.gcColAi.Caption = StringTable.Text237();
            this.gcColAi.FieldName = StringTable.Text237();
            this.gcColAi.Name = StringTable.Text238();
            this.gcColAi.Visible = true;
            this.gcColAi.VisibleIndex = 7;
            this.gcColAi.Width = 75;
            // 
            // gcColComment
            // 
            this.gcColComment.Caption = StringTable.Text94();
            this.gcColComment.FieldName = StringTable.Text94();
            this.gcColComment.Name = StringTable.Text239();
            this.gcColComment.Visible = true;
            this.gcColComment.VisibleIndex = 8;
            this.gcColComment.Width = 160;
            // 
            // gcColMatch
            // 
            this.gcColMatch.Caption = StringTable.Text240();
            this.gcColMatch.FieldName = StringTable.Text240();
            this.gcColMatch.Name = StringTable.Text241();
            this.gcColMatch.Visible = true;
            this.gcColMatch.VisibleIndex = 9;
            this.gcColMatch.Width = 140;
            // 
            // rvColumns
            // 
            this.rvColumns.GridControl = this.dtColumns;
            this.rvColumns.Name = StringTable.Text242();
            this.rvColumns.OptionsBehavior.Editable = false;
            this.rvColumns.OptionsView.ShowGroupPanel = false;
            this.rvColumns.OptionsView.ShowIndicator = false;
            this.rvColumns.OptionsView.ColumnAutoWidth = true;
            this.rvColumns.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
                this.gcColMark, this.gcColName, this.gcColType, this.gcColNull, this.gcColPk, this.gcColFk, this.gcColDefault, this.gcColAi, this.gcColComment, this.gcColMatch });
            this.rvColumns.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.ColumnsRowStyle);
            // 
            // dtColumns
            // 
            this.dtColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtColumns.Location = new System.Drawing.Point(0, 0);
            this.dtColumns.MainView = this.rvColumns;
            this.dtColumns.Name = StringTable.Text243();
            this.dtColumns.Size = new System.Drawing.Size(900, 160);
            this.dtColumns.TabIndex = 0;
            this.dtColumns.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.rvColumns });
            // 
            // gcParamMark
            // 
            this.gcParamMark.Caption = StringTable.Text200();
            this.gcParamMark.FieldName = StringTable.Text223();
            this.gcParamMark.Name = StringTable.Text244();
            this.gcParamMark.Visible = true;
            this.gcParamMark.VisibleIndex = 0;
            this.gcParamMark.Width = 22;
            this.gcParamMark.OptionsColumn.FixedWidth = true;
            // 
            // gcParamDir
            // 
            this.gcParamDir.Caption = StringTable.Text87();
            this.gcParamDir.FieldName = StringTable.Text245();
            this.gcParamDir.Name = StringTable.Text246();
            this.gcParamDir.Visible = true;
            this.gcParamDir.VisibleIndex = 1;
            this.gcParamDir.Width = 40;
            this.gcParamDir.OptionsColumn.FixedWidth = true;
            // 
            // gcParamName
            // 
            this.gcParamName.Caption = StringTable.Text225();
            this.gcParamName.FieldName = StringTable.Text225();
            this.gcParamName.Name = StringTable.Text247();
            this.gcParamName.Visible = true;
            this.gcParamName.VisibleIndex = 2;
            this.gcParamName.Width = 200;
            // 
            // gcParamType
            // 
            this.gcParamType.Caption = StringTable.Text227();
            this.gcParamType.FieldName = StringTable.Text227();
            this.gcParamType.Name = StringTable.Text248();
            this.gcParamType.Visible = true;
            this.gcParamType.VisibleIndex = 3;
            this.gcParamType.Width = 140;
            // 
            // gcParamDefault
            // 
            this.gcParamDefault.Caption = StringTable.Text249();
            this.gcParamDefault.FieldName = StringTable.Text249();
            this.gcParamDefault.Name = StringTable.Text250();
            this.gcParamDefault.Visible = true;
            this.gcParamDefault.VisibleIndex = 4;
            this.gcParamDefault.Width = 80;
            // 
            // gcParamMatch
            // 
            this.gcParamMatch.Caption = StringTable.Text240();
            this.gcParamMatch.FieldName = StringTable.Text240();
            this.gcParamMatch.Name = StringTable.Text251();
            this.gcParamMatch.Visible = true;
            this.gcParamMatch.VisibleIndex = 5;
            this.gcParamMatch.Width = 160;
            // 
            // rvParameters
            // 
            this.rvParameters.GridControl = this.dtParameters;
            this.rvParameters.Name = StringTable.Text252();
            this.rvParameters.OptionsBehavior.Editable = false;
            this.rvParameters.OptionsView.ShowGroupPanel = false;
            this.rvParameters.OptionsView.ShowIndicator = false;
            this.rvParameters.OptionsView.ColumnAutoWidth = true;
            this.rvParameters.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
                this.gcParamMark, this.gcParamDir, this.gcParamName, this.gcParamType, this.gcParamDefault, this.gcParamMatch });
            this.rvParameters.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.ParametersRowStyle);
            // 
            // dtParameters
            // 
            this.dtParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtParameters.Location = new System.Drawing.Point(0, 0);
            this.dtParameters.MainView = this.rvParameters;
            this.dtParameters.Name = StringTable.Text253();
            this.dtParameters.Size = new System.Drawing.Size(900, 160);
            this.dtParameters.TabIndex = 0;
            this.dtParameters.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.rvParameters });
            // 
            // tpColumns
            // 
            this.tpColumns.Name = StringTable.Text254();
            this.tpColumns.Text = StringTable.Text255();
            this.tpColumns.Size = new System.Drawing.Size(990, 170);
            this.tpColumns.Controls.Add(this.dtColumns);
            // 
            // tpParameters
            // 
            this.tpParameters.Name = StringTable.Text256();
            this.tpParameters.Text = StringTable.Text257();
            this.tpParameters.Size = new System.Drawing.Size(990, 170);
            this.tpParameters.Controls.Add(this.dtParameters);
            // 
            // pnlScriptAction
            // 
            this.pnlScriptAction.Name = StringTable.Text258();
            this.pnlScriptAction.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlScriptAction.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlScriptAction.Size = new System.Drawing.Size(990, 30);
            this.pnlScriptAction.TabIndex = 1;
            this.pnlScriptAction.Controls.Add(this.lblScriptHits);
            this.pnlScriptAction.Controls.Add(this.btnFormat);
            // 
            // btnFormat
            // 
            this.btnFormat.Name = StringTable.Text259();
            this.btnFormat.Location = new System.Drawing.Point(4, 3);
            this.btnFormat.Size = new System.Drawing.Size(110, 24);
            this.btnFormat.TabIndex = 0;
            this.btnFormat.Text = StringTable.Text260();
            this.btnFormat.ToolTip = StringTable.Text261();
            this.btnFormat.Click += new System.EventHandler(this.btnFormat_Click);
            // 
            // lblScriptHits
            // 
            this.lblScriptHits.Name = StringTable.Text262();
            this.lblScriptHits.Location = new System.Drawing.Point(124, 8);
            this.lblScriptHits.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lblScriptHits.Size = new System.Drawing.Size(500, 16);
            this.lblScriptHits.TabIndex = 1;
            this.lblScriptHits.Text = string.Empty;
            // 
            // scriptView
            // 
            this.scriptView.Name = StringTable.Text263();
            this.scriptView.Dock = DockStyle.Fill;
            this.scriptView.ReadOnly = true;
            this.scriptView.BorderStyle = BorderStyle.None;
            this.scriptView.DetectUrls = false;
            this.scriptView.HideSelection = false;
            this.scriptView.Font = new System.Drawing.Font(StringTable.Text264(), 9.75F);
            this.scriptView.ScrollBars = RichTextBoxScrollBars.Both;
            this.scriptView.WordWrap = false;
            this.scriptView.Visible = false;
            this.scriptView.Size = new System.Drawing.Size(990, 170);
            this.scriptView.TabIndex = 0;
            // 
            // pcScript
            // 
            this.pcScript.Name = StringTable.Text265();
            this.pcScript.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcScript.Size = new System.Drawing.Size(990, 170);
            this.pcScript.TabIndex = 0;
            this.pcScript.Controls.Add(this.scriptView);
            // 
            // tpScript
            // 
            this.tpScript.Name = StringTable.Text266();
            this.tpScript.Text = StringTable.Text267();
            this.tpScript.Size = new System.Drawing.Size(990, 170);
            this.tpScript.Controls.Add(this.pcScript);
            this.tpScript.Controls.Add(this.pnlScriptAction);
            // 
            // bottomTabs
            // 
            this.bottomTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomTabs.Location = new System.Drawing.Point(0, 48);
            this.bottomTabs.Name = StringTable.Text268();
            this.bottomTabs.Size = new System.Drawing.Size(1000, 200);
            this.bottomTabs.TabIndex = 0;
            this.bottomTabs.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { this.tpColumns, this.tpParameters, this.tpScript });
            this.bottomTabs.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.BottomTabChanged);
            // 
            // scResults
            // 
            this.scResults.Name = StringTable.Text269();
            this.scResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scResults.Horizontal = false;
            this.scResults.Location = new System.Drawing.Point(0, 138);
            this.scResults.Size = new System.Drawing.Size(1000, 540);
            this.scResults.SplitterPosition = 290;
            this.scResults.TabIndex = 1;
            this.scResults.Panel1.Text = StringTable.Text270();
            this.scResults.Panel2.Text = StringTable.Text271();
            this.scResults.SplitterPositionChanged += new System.EventHandler(this.ResultsSplitMoved);
            this.scResults.Panel1.Controls.Add(this.results);
            this.scResults.Panel1.Controls.Add(this.lblNote);
            this.scResults.Panel2.Controls.Add(this.bottomTabs);
            this.scResults.Panel2.Controls.Add(this.dtHead);
            // 
            // imageCollection
            // 
            this.imageCollection.ImageSize = new System.Drawing.Size(16, 16);
            this.imageCollection.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SearchView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlStateHost);
            this.Controls.Add(this.scResults);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.pnlBanner);
            this.Name = StringTable.Text272();
            this.Size = new System.Drawing.Size(1000, 678);
            ((System.ComponentModel.ISupportInitialize)(this.scResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomTabs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcScript)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rvParameters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtColumns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rvColumns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtHead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.results)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rvResults)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repoIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlControls)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSystem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSchema.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbKind.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkRegex.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkWildcards.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMatchCase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkWholeWord.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkParameter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkColumn.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlStateHost)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBanner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            this.scResults.ResumeLayout(false);
            this.tpScript.ResumeLayout(false);
            this.pcScript.ResumeLayout(false);
            this.pnlScriptAction.ResumeLayout(false);
            this.pnlScriptAction.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlScriptAction)).EndInit();
            this.tpParameters.ResumeLayout(false);
            this.tpColumns.ResumeLayout(false);
            this.dtHead.ResumeLayout(false);
            this.pnlControls.ResumeLayout(false);
            this.tlControls.ResumeLayout(false);
            this.flScope.ResumeLayout(false);
            this.flFoot.ResumeLayout(false);
            this.flMatch.ResumeLayout(false);
            this.flSearch.ResumeLayout(false);
            this.pnlStateHost.ResumeLayout(false);
            this.pnlState.ResumeLayout(false);
            this.pnlBanner.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
