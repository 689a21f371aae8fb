using System.ComponentModel;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using TalnoTo.App;
using TalnoTo.CustomControls;

namespace TalnoTo.App.Settings
{
    partial class KeyboardSection
    {
        private IContainer components = null;
        private LabelControl _lblIntro;
        private LabelControl _lblFilter;
        private WaitTextBox _txtFilter;
        private GridControl _grid;
        private GridView _view;
        private GridColumn _colCommand;
        private GridColumn _colWhere;
        private GridColumn _colDefault;
        private GridColumn _colCurrent;
        private GridColumn _colState;
        private LabelControl _lblKeyLabel;
        private TextEdit _txtRecordedKey;
        private SimpleButton _btnAssign;
        private SimpleButton _btnClear;
        private SimpleButton _btnReset;
        private SimpleButton _btnResetAll;
        private LabelControl _lblMessage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._lblIntro = new LabelControl();
            this._lblFilter = new LabelControl();
            this._txtFilter = new WaitTextBox();
            this._grid = new GridControl();
            this._view = new GridView();
            this._colCommand = new GridColumn();
            this._colWhere = new GridColumn();
            this._colDefault = new GridColumn();
            this._colCurrent = new GridColumn();
            this._colState = new GridColumn();
            this._lblKeyLabel = new LabelControl();
            this._txtRecordedKey = new TextEdit();
            this._btnAssign = new SimpleButton();
            this._btnClear = new SimpleButton();
            this._btnReset = new SimpleButton();
            this._btnResetAll = new SimpleButton();
            this._lblMessage = new LabelControl();

            ((ISupportInitialize)(this._grid)).BeginInit();
            ((ISupportInitialize)(this._view)).BeginInit();
            ((ISupportInitialize)(this._txtRecordedKey.Properties)).BeginInit();
            this.SuspendLayout();

            // Intro
            this._lblIntro.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._lblIntro.Appearance.Options.UseTextOptions = true;
            this._lblIntro.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._lblIntro.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this._lblIntro.Location = new System.Drawing.Point(4, 4);
            this._lblIntro.Name = StringTable.StringEntry516();
            this._lblIntro.Size = new System.Drawing.Size(842, 34);
            this._lblIntro.TabIndex = 0;
            this._lblIntro.Text = StringTable.StringEntry517();

            // Filter
            this._lblFilter.Location = new System.Drawing.Point(4, 46);
            this._lblFilter.Name = StringTable.StringEntry518();
            this._lblFilter.Size = new System.Drawing.Size(26, 13);
            this._lblFilter.TabIndex = 1;
            this._lblFilter.Text = StringTable.StringEntry519();

            this._txtFilter.Location = new System.Drawing.Point(40, 43);
            this._txtFilter.Name = StringTable.Text201();
            this._txtFilter.Size = new System.Drawing.Size(260, 20);
            this._txtFilter.TabIndex = 2;
            this._txtFilter.InnerEdit.ToolTip = StringTable.StringEntry520();

            // Grid
            this._grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._grid.Location = new System.Drawing.Point(4, 70);
            this._grid.MainView = this._view;
            this._grid.Name = StringTable.StringEntry521();
            this._grid.Size = new System.Drawing.Size(842, 190);
            this._grid.TabIndex = 3;
            this._grid.ViewCollection.AddRange(new BaseView[] { this._view });
            this._view.Columns.AddRange(new GridColumn[] { this._colCommand, this._colWhere, this._colDefault, this._colCurrent, this._colState });
            this._view.GridControl = this._grid;
            this._view.Name = StringTable.StringEntry522();
            this._view.OptionsBehavior.Editable = false;
            this._view.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._view.OptionsView.ShowGroupPanel = false;
            this._view.OptionsView.ShowIndicator = false;
            this._view.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.OnFocusedRowChanged);

            this._colCommand.Caption = StringTable.StringEntry523();
            this._colCommand.FieldName = StringTable.StringEntry523();
            this._colCommand.Name = StringTable.StringEntry524();
            this._colCommand.Visible = true;
            this._colCommand.VisibleIndex = 0;
            this._colCommand.Width = 260;

            this._colWhere.Caption = StringTable.StringEntry525();
            this._colWhere.FieldName = StringTable.StringEntry526();
            this._colWhere.Name = StringTable.StringEntry527();
            this._colWhere.Visible = true;
            this._colWhere.VisibleIndex = 1;
            this._colWhere.Width = 170;

            this._colDefault.Caption = StringTable.StringEntry528();
            this._colDefault.FieldName = StringTable.StringEntry529();
            this._colDefault.Name = StringTable.StringEntry530();
            this._colDefault.Visible = true;
            this._colDefault.VisibleIndex = 2;
            this._colDefault.Width = 130;

            this._colCurrent.Caption = StringTable.StringEntry531();
            this._colCurrent.FieldName = StringTable.StringEntry532();
            this._colCurrent.Name = StringTable.StringEntry533();
            this._colCurrent.Visible = true;
            this._colCurrent.VisibleIndex = 3;
            this._colCurrent.Width = 130;

            this._colState.Caption = StringTable.StringEntry534();
            this._colState.FieldName = StringTable.StringEntry534();
            this._colState.Name = StringTable.StringEntry535();
            this._colState.Visible = true;
            this._colState.VisibleIndex = 4;
            this._colState.Width = 130;

            // Assign row
            this._lblKeyLabel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this._lblKeyLabel.Location = new System.Drawing.Point(4, 273);
            this._lblKeyLabel.Name = StringTable.StringEntry536();
            this._lblKeyLabel.Size = new System.Drawing.Size(60, 13);
            this._lblKeyLabel.TabIndex = 4;
            this._lblKeyLabel.Text = StringTable.StringEntry537();

            this._txtRecordedKey.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this._txtRecordedKey.Location = new System.Drawing.Point(76, 270);
            this._txtRecordedKey.Name = StringTable.StringEntry538();
            this._txtRecordedKey.Size = new System.Drawing.Size(220, 20);
            this._txtRecordedKey.TabIndex = 5;
            this._txtRecordedKey.Properties.ReadOnly = true;
            this._txtRecordedKey.ToolTip = StringTable.StringEntry539();
            this._txtRecordedKey.EditValueChanged += new System.EventHandler(this.OnRecordedKeyChanged);
            this._txtRecordedKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnRecordedKeyDown);

            this._btnAssign.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this._btnAssign.Location = new System.Drawing.Point(304, 268);
            this._btnAssign.Name = StringTable.StringEntry540();
            this._btnAssign.Size = new System.Drawing.Size(70, 24);
            this._btnAssign.TabIndex = 6;
            this._btnAssign.Text = StringTable.StringEntry541();
            this._btnAssign.ToolTip = StringTable.StringEntry542();
            this._btnAssign.Click += new System.EventHandler(this.OnAssignClick);

            this._btnClear.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this._btnClear.Location = new System.Drawing.Point(380, 268);
            this._btnClear.Name = StringTable.StringEntry543();
            this._btnClear.Size = new System.Drawing.Size(80, 24);
            this._btnClear.TabIndex = 7;
            this._btnClear.Text = StringTable.StringEntry544();
            this._btnClear.ToolTip = StringTable.StringEntry545();
            this._btnClear.Click += new System.EventHandler(this.OnClearClick);

            this._btnReset.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this._btnReset.Location = new System.Drawing.Point(466, 268);
            this._btnReset.Name = StringTable.StringEntry546();
            this._btnReset.Size = new System.Drawing.Size(110, 24);
            this._btnReset.TabIndex = 8;
            this._btnReset.Text = StringTable.StringEntry528();
            this._btnReset.ToolTip = StringTable.StringEntry547();
            this._btnReset.Click += new System.EventHandler(this.OnResetClick);

            this._btnResetAll.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this._btnResetAll.Location = new System.Drawing.Point(582, 268);
            this._btnResetAll.Name = StringTable.StringEntry548();
            this._btnResetAll.Size = new System.Drawing.Size(150, 24);
            this._btnResetAll.TabIndex = 9;
            this._btnResetAll.Text = StringTable.StringEntry549();
            this._btnResetAll.ToolTip = StringTable.StringEntry550();
            this._btnResetAll.Click += new System.EventHandler(this.OnResetAllClick);

            // Message
            this._lblMessage.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this._lblMessage.Appearance.Options.UseTextOptions = true;
            this._lblMessage.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._lblMessage.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this._lblMessage.Location = new System.Drawing.Point(4, 298);
            this._lblMessage.Name = StringTable.StringEntry551();
            this._lblMessage.Size = new System.Drawing.Size(842, 30);
            this._lblMessage.TabIndex = 10;

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this._lblMessage);
            this.Controls.Add(this._btnResetAll);
            this.Controls.Add(this._btnReset);
            this.Controls.Add(this._btnClear);
            this.Controls.Add(this._btnAssign);
            this.Controls.Add(this._txtRecordedKey);
            this.Controls.Add(this._lblKeyLabel);
            this.Controls.Add(this._grid);
            this.Controls.Add(this._txtFilter);
            this.Controls.Add(this._lblFilter);
            this.Controls.Add(this._lblIntro);
            this.Name = StringTable.StringEntry552();
            this.Size = new System.Drawing.Size(850, 332);

            ((ISupportInitialize)(this._grid)).EndInit();
            ((ISupportInitialize)(this._view)).EndInit();
            ((ISupportInitialize)(this._txtRecordedKey.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
