namespace TalnoTo.Modules.QueryHistoric
{
    partial class SavedResultGrid
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            gridControl = new global::DevExpress.XtraGrid.GridControl();
            gridView = new global::DevExpress.XtraGrid.Views.Grid.GridView();
            ((global::System.ComponentModel.ISupportInitialize)(gridControl)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(gridView)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            this.gridControl.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Location = new global::System.Drawing.Point(0, 0);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.Size = new global::System.Drawing.Size(600, 300);
            this.gridControl.TabIndex = 0;
            this.gridControl.ViewCollection.AddRange(new global::DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsBehavior.ReadOnly = true;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsSelection.MultiSelectMode = global::DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowAutoFilterRow = true;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = true;
            this.gridView.CustomDrawRowIndicator += new global::DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventHandler(this.OnRowIndicator);
            // 
            // SavedResultGrid
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gridControl);
            this.Name = "SavedResultGrid";
            this.Size = new global::System.Drawing.Size(600, 300);
            ((global::System.ComponentModel.ISupportInitialize)(gridControl)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(gridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private global::DevExpress.XtraGrid.GridControl gridControl;
        private global::DevExpress.XtraGrid.Views.Grid.GridView gridView;
    }
}
