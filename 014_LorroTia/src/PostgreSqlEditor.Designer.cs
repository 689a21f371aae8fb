using DevExpress.XtraEditors;
namespace TalnoTo.Providers.PostgreSql
{
    partial class PostgreSqlEditor
    {
        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblHost = new DevExpress.XtraEditors.LabelControl();
            this.txtHost = new DevExpress.XtraEditors.TextEdit();
            this.lblPort = new DevExpress.XtraEditors.LabelControl();
            this.spnPort = new DevExpress.XtraEditors.SpinEdit();
            this.lblDatabase = new DevExpress.XtraEditors.LabelControl();
            this.cboDatabase = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lblUser = new DevExpress.XtraEditors.LabelControl();
            this.txtUser = new DevExpress.XtraEditors.TextEdit();
            this.lblPassword = new DevExpress.XtraEditors.LabelControl();
            this.txtPassword = new DevExpress.XtraEditors.TextEdit();
            this.btnRefreshDb = new DevExpress.XtraEditors.SimpleButton();
            this.lblDbStatus = new DevExpress.XtraEditors.LabelControl();
            this.lblAccess = new DevExpress.XtraEditors.LabelControl();
            this.cboAccess = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.txtHost.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboDatabase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboAccess.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHost
            // 
            this.lblHost.Location = new System.Drawing.Point(0, 7);
            this.lblHost.Name = "lblHost";
            this.lblHost.Text = "Host name";
            // 
            // txtHost
            // 
            this.txtHost.Location = new System.Drawing.Point(140, 4);
            this.txtHost.Name = "txtHost";
            this.txtHost.Properties.NullValuePrompt = "Host name or address, or localhost";
            this.txtHost.Properties.NullValuePromptShowForEmptyValue = true;
            this.txtHost.Size = new System.Drawing.Size(340, 20);
            this.txtHost.TabIndex = 0;
            this.txtHost.EditValueChanged += new System.EventHandler(this.OnServerFieldEdited);
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(0, 37);
            this.lblPort.Name = "lblPort";
            this.lblPort.Text = "Port";
            // 
            // spnPort
            // 
            this.spnPort.Location = new System.Drawing.Point(140, 34);
            this.spnPort.Name = "spnPort";
            this.spnPort.EditValue = new decimal(new int[] { 5432, 0, 0, 0 });
            this.spnPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.spnPort.Properties.IsFloatValue = false;
            this.spnPort.Properties.Mask.EditMask = "D";
            this.spnPort.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            this.spnPort.Size = new System.Drawing.Size(110, 20);
            this.spnPort.TabIndex = 1;
            this.spnPort.EditValueChanged += new System.EventHandler(this.OnServerFieldEdited);
            // 
            // lblDatabase
            // 
            this.lblDatabase.Location = new System.Drawing.Point(0, 67);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Text = "Database";
            // 
            // cboDatabase
            // 
            this.cboDatabase.Location = new System.Drawing.Point(140, 64);
            this.cboDatabase.Name = "cboDatabase";
            this.cboDatabase.Properties.NullValuePrompt = "Pick one or refresh the server's databases...";
            this.cboDatabase.Properties.NullValuePromptShowForEmptyValue = true;
            this.cboDatabase.Size = new System.Drawing.Size(250, 20);
            this.cboDatabase.TabIndex = 2;
            this.cboDatabase.EditValueChanged += new System.EventHandler(this.OnFieldChanged);
            // 
            // lblUser
            // 
            this.lblUser.Location = new System.Drawing.Point(0, 97);
            this.lblUser.Name = "lblUser";
            this.lblUser.Text = "Role name";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(140, 94);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(340, 20);
            this.txtUser.TabIndex = 4;
            this.txtUser.EditValueChanged += new System.EventHandler(this.OnServerFieldEdited);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(0, 127);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(140, 124);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Properties.UseSystemPasswordChar = true;
            this.txtPassword.Size = new System.Drawing.Size(340, 20);
            this.txtPassword.TabIndex = 5;
            this.txtPassword.EditValueChanged += new System.EventHandler(this.OnServerFieldEdited);
            // 
            // btnRefreshDb
            // 
            this.btnRefreshDb.Location = new System.Drawing.Point(396, 62);
            this.btnRefreshDb.Name = "btnRefreshDb";
            this.btnRefreshDb.Size = new System.Drawing.Size(84, 23);
            this.btnRefreshDb.TabIndex = 3;
            this.btnRefreshDb.Text = "Load databases";
            this.btnRefreshDb.ToolTip = "Connects with the host, credentials and optional port and lists its user databases, then connects to the one you pick when saving";
            this.btnRefreshDb.Click += new System.EventHandler(this.OnRefreshDatabases);
            // 
            // lblDbStatus
            // 
            this.lblDbStatus.Appearance.ForeColor = System.Drawing.Color.Gray;
            this.lblDbStatus.Appearance.Options.UseForeColor = true;
            this.lblDbStatus.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.lblDbStatus.Location = new System.Drawing.Point(0, 186);
            this.lblDbStatus.Name = "lblDbStatus";
            this.lblDbStatus.Size = new System.Drawing.Size(480, 13);
            this.lblDbStatus.TabIndex = 7;
            this.lblDbStatus.Text = "Type target details, refresh the databases, then pick one to save";
            // 
            // lblAccess
            // 
            this.lblAccess.Location = new System.Drawing.Point(0, 157);
            this.lblAccess.Name = "lblAccess";
            this.lblAccess.Text = "Open mode";
            // 
            // cboAccess
            // 
            this.cboAccess.Location = new System.Drawing.Point(140, 154);
            this.cboAccess.Name = "cboAccess";
            this.cboAccess.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.cboAccess.Properties.Items.AddRange(new object[] { "any", "read-write", "read-only", "primary", "standby", "prefer-primary", "prefer-standby" });
            this.cboAccess.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cboAccess.Size = new System.Drawing.Size(340, 20);
            this.cboAccess.TabIndex = 6;
            this.cboAccess.SelectedIndexChanged += new System.EventHandler(this.OnFieldChanged);
            // 
            // PostgreSqlEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblDbStatus);
            this.Controls.Add(this.btnRefreshDb);
            this.Controls.Add(this.cboAccess);
            this.Controls.Add(this.lblAccess);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.cboDatabase);
            this.Controls.Add(this.lblDatabase);
            this.Controls.Add(this.spnPort);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.txtHost);
            this.Controls.Add(this.lblHost);
            this.Name = "PostgreSqlEditor";
            this.Size = new System.Drawing.Size(490, 206);
            ((System.ComponentModel.ISupportInitialize)(this.txtHost.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spnPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboDatabase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboAccess.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl lblHost;
        private DevExpress.XtraEditors.TextEdit txtHost;
        private DevExpress.XtraEditors.LabelControl lblPort;
        private DevExpress.XtraEditors.SpinEdit spnPort;
        private DevExpress.XtraEditors.LabelControl lblUser;
        private DevExpress.XtraEditors.TextEdit txtUser;
        private DevExpress.XtraEditors.LabelControl lblPassword;
        private DevExpress.XtraEditors.TextEdit txtPassword;
        private DevExpress.XtraEditors.LabelControl lblDatabase;
        private DevExpress.XtraEditors.ComboBoxEdit cboDatabase;
        private DevExpress.XtraEditors.SimpleButton btnRefreshDb;
        private DevExpress.XtraEditors.LabelControl lblDbStatus;
        private DevExpress.XtraEditors.LabelControl lblAccess;
        private DevExpress.XtraEditors.ComboBoxEdit cboAccess;
    }
}
