/*
 * Windows Forms editor on DevExpress controls that maps host, port, identifier kind, identifier,
 * user and password to and from an Oracle connection string. BuildConnectionString and
 * LoadConnectionString pass the fields through OracleConnectionFields to
 * OracleConnectionString.Build and Parse, so the round trip rests on those two. Every control's
 * change event routes to HandleFieldChanged, which raises RaiseFieldsEdited, including changes
 * made by code such as loading or applying defaults. TestConnectionAsync validates first, then
 * builds a connection and hands it to a fresh OracleProvider under a bounded cancellation token.
 */
namespace TalnoTo.Providers.Oracle
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using DevExpress.XtraEditors;
    using TalnoTo.Contracts;
    using TalnoTo.Models;

    /// <summary>
    /// Oracle connection editor: host, port, service-name/SID choice, user, password.
    /// </summary>
    public class OracleEditor : ConnectionEditor
    {
        /// <summary>Creates the editor for Oracle.</summary>
        public OracleEditor()
        {
            this.InitializeComponent();
            // Index 0 selects the service-name form; the change event is already wired by
            // InitializeComponent, so this assignment also raises RaiseFieldsEdited.
            this.comboIdentifierKind.SelectedIndex = 0;
        }

        /// <summary>The engine kind (Oracle).</summary>
        public override ConnectionType EngineType
        {
            get { return ConnectionType.Oracle; }
        }

        /// <summary>The proposed profile name (the identifier).</summary>
        public override string SuggestedName
        {
            get { return this.textIdentifier.Text.Trim(); }
        }

        /// <summary>Oracle supports the test connection.</summary>
        public override bool SupportsTest
        {
            get { return true; }
        }

        private bool UseSid()
        {
            // Index 1 is the second combo item, whose text comes from the same accessor that Parse
            // compares against to set IsSid.
            return this.comboIdentifierKind.SelectedIndex == 1;
        }

        private void HandleFieldChanged(object sender, EventArgs e)
        {
            this.RaiseFieldsEdited();
        }

        /// <summary>Runs a test connection through the Oracle provider.</summary>
        /// <returns>The provider's result, or the validation problem.</returns>
        public override async Task<string> TestConnectionAsync()
        {
            // A validation failure returns its message without opening any connection.
            var invalid = this.ValidateFields();
            if (invalid != null) return invalid;

            var connection = new ProviderConnection
            {
                ConnectionString = this.BuildConnectionString(),
                ConnectTimeoutSeconds = TalnoTo.CommonCode.AppTimeouts.Connection,
                CommandTimeoutSeconds = TalnoTo.CommonCode.AppTimeouts.Command
            };
            // The token cancels at the app connection timeout, floored at one second, plus five
            // seconds, e.g. a timeout of 0 gives 6 seconds and 30 gives 35, so it fires after the
            // timeout carried in the connection.
            using (var cancel = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(Math.Max(1, TalnoTo.CommonCode.AppTimeouts.Connection) + 5)))
                return await new OracleProvider().TestConnectionAsync(connection, cancel.Token);
        }

        /// <summary>Assembles the Oracle connection string.</summary>
        public override string BuildConnectionString()
        {
            // Raw control text is passed on; Build trims host, identifier and user but keeps the
            // password exactly as typed.
            var fields = new OracleConnectionFields
            {
                Host = this.textHost.Text,
                Port = (int)this.numericPort.Value,
                Identifier = this.textIdentifier.Text,
                IsSid = this.UseSid(),
                User = this.textUser.Text,
                Password = this.textPassword.Text
            };
            return OracleConnectionString.Build(fields);
        }

        /// <summary>Fills the fields from a connection string.</summary>
        public override void LoadConnectionString(string connectionString)
        {
            var fields = OracleConnectionString.Parse(connectionString);
            this.textHost.Text = fields.Host;
            // When neither pattern matches, Parse leaves Port at DefaultPort, so an empty or
            // unrecognized string still loads 1521.
            this.numericPort.Value = fields.Port;
            this.textIdentifier.Text = fields.Identifier;
            // Mirrors UseSid: SID maps to index 1, and anything else maps to the service-name
            // entry.
            this.comboIdentifierKind.SelectedIndex = fields.IsSid ? 1 : 0;
            this.textUser.Text = fields.User;
            this.textPassword.Text = fields.Password;
        }

        /// <summary>Validates that host, identifier and user are present.</summary>
        /// <returns>Null when valid; otherwise the first problem.</returns>
        public override string ValidateFields()
        {
            // Checks run in the order host, identifier, user and return the first failure;
            // whitespace-only text counts as empty, and the password may be blank.
            if (this.textHost.Text.Trim().Length == 0) return Messages.Bu();
            if (this.textIdentifier.Text.Trim().Length == 0) return Messages.BV();
            if (this.textUser.Text.Trim().Length == 0) return Messages.Bv();
            return null;
        }

        /// <summary>Applies Oracle defaults.</summary>
        public override void ApplyDefaults()
        {
            // Resets only port and identifier kind; host, identifier, user and password keep their
            // current text.
            this.numericPort.Value = OracleConnectionString.DefaultPort;
            this.comboIdentifierKind.SelectedIndex = 0;
        }

        #region Designer-generated layout

        private LabelControl labelHost;
        private DevExpress.XtraEditors.TextEdit textHost;
        private LabelControl labelPort;
        private SpinEdit numericPort;
        private LabelControl labelIdentifier;
        private ComboBoxEdit comboIdentifierKind;
        private LabelControl labelIdentifierValue;
        private DevExpress.XtraEditors.TextEdit textIdentifier;
        private LabelControl labelUser;
        private DevExpress.XtraEditors.TextEdit textUser;
        private LabelControl labelPassword;
        private DevExpress.XtraEditors.TextEdit textPassword;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null) this.components.Dispose();
            base.Dispose(disposing);
        }

        private IContainer components;

        /// <summary>
        /// Each editor's Properties is bracketed by BeginInit and EndInit, and layout is suspended,
        /// so the property changes apply as one batch. The port spinner is whole-number only with a
        /// 65535 upper bound, so the int cast in BuildConnectionString gets a whole number no
        /// higher than that.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelHost = new LabelControl();
            this.textHost = new DevExpress.XtraEditors.TextEdit();
            this.labelPort = new LabelControl();
            this.numericPort = new SpinEdit();
            this.labelIdentifier = new LabelControl();
            this.comboIdentifierKind = new ComboBoxEdit();
            this.labelIdentifierValue = new LabelControl();
            this.textIdentifier = new DevExpress.XtraEditors.TextEdit();
            this.labelUser = new LabelControl();
            this.textUser = new DevExpress.XtraEditors.TextEdit();
            this.labelPassword = new LabelControl();
            this.textPassword = new DevExpress.XtraEditors.TextEdit();
            ((ISupportInitialize)(this.textHost.Properties)).BeginInit();
            ((ISupportInitialize)(this.numericPort.Properties)).BeginInit();
            ((ISupportInitialize)(this.comboIdentifierKind.Properties)).BeginInit();
            ((ISupportInitialize)(this.textIdentifier.Properties)).BeginInit();
            ((ISupportInitialize)(this.textUser.Properties)).BeginInit();
            ((ISupportInitialize)(this.textPassword.Properties)).BeginInit();
            this.SuspendLayout();

            this.labelHost.Location = new System.Drawing.Point(0, 7);
            this.labelHost.Name = Messages.BW();
            this.labelHost.Text = Messages.Bq();
            this.textHost.Location = new System.Drawing.Point(140, 4);
            this.textHost.Name = Messages.Bw();
            this.textHost.Properties.NullValuePrompt = Messages.BX();
            this.textHost.Properties.NullValuePromptShowForEmptyValue = true;
            this.textHost.Size = new System.Drawing.Size(340, 20);
            this.textHost.TabIndex = 0;
            this.textHost.EditValueChanged += new EventHandler(this.HandleFieldChanged);

            this.labelPort.Location = new System.Drawing.Point(0, 37);
            this.labelPort.Name = Messages.Bx();
            this.labelPort.Text = Messages.BY();
            this.numericPort.Location = new System.Drawing.Point(140, 34);
            this.numericPort.Name = Messages.By();
            this.numericPort.EditValue = new decimal(new int[] { 1521, 0, 0, 0 });
            this.numericPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.numericPort.Properties.IsFloatValue = false;
            this.numericPort.Properties.Mask.EditMask = Messages.BZ();
            this.numericPort.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericPort.Size = new System.Drawing.Size(110, 20);
            this.numericPort.TabIndex = 1;
            this.numericPort.EditValueChanged += new EventHandler(this.HandleFieldChanged);

            this.labelIdentifier.Location = new System.Drawing.Point(0, 67);
            this.labelIdentifier.Name = Messages.Bz();
            this.labelIdentifier.Text = Messages.bA();
            this.comboIdentifierKind.Location = new System.Drawing.Point(140, 64);
            this.comboIdentifierKind.Name = Messages.ba();
            this.comboIdentifierKind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.comboIdentifierKind.Properties.Items.AddRange(new object[] { Messages.bB(), Messages.BT() });
            this.comboIdentifierKind.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboIdentifierKind.Size = new System.Drawing.Size(340, 20);
            this.comboIdentifierKind.TabIndex = 2;
            this.comboIdentifierKind.SelectedIndexChanged += new EventHandler(this.HandleFieldChanged);

            this.labelIdentifierValue.Location = new System.Drawing.Point(0, 97);
            this.labelIdentifierValue.Name = Messages.bb();
            this.labelIdentifierValue.Text = Messages.bC();
            this.textIdentifier.Location = new System.Drawing.Point(140, 94);
            this.textIdentifier.Name = Messages.bc();
            this.textIdentifier.Properties.NullValuePrompt = Messages.bD();
            this.textIdentifier.Properties.NullValuePromptShowForEmptyValue = true;
            this.textIdentifier.Size = new System.Drawing.Size(340, 20);
            this.textIdentifier.TabIndex = 3;
            this.textIdentifier.EditValueChanged += new EventHandler(this.HandleFieldChanged);

            this.labelUser.Location = new System.Drawing.Point(0, 127);
            this.labelUser.Name = Messages.bd();
            this.labelUser.Text = Messages.bE();
            this.textUser.Location = new System.Drawing.Point(140, 124);
            this.textUser.Name = Messages.be();
            this.textUser.Size = new System.Drawing.Size(340, 20);
            this.textUser.TabIndex = 4;
            this.textUser.EditValueChanged += new EventHandler(this.HandleFieldChanged);

            this.labelPassword.Location = new System.Drawing.Point(0, 157);
            this.labelPassword.Name = Messages.bF();
            this.labelPassword.Text = Messages.Bn();
            this.textPassword.Location = new System.Drawing.Point(140, 154);
            this.textPassword.Name = Messages.bf();
            this.textPassword.Properties.UseSystemPasswordChar = true;
            this.textPassword.Size = new System.Drawing.Size(340, 20);
            this.textPassword.TabIndex = 5;
            this.textPassword.EditValueChanged += new EventHandler(this.HandleFieldChanged);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.textPassword);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textUser);
            this.Controls.Add(this.labelUser);
            this.Controls.Add(this.textIdentifier);
            this.Controls.Add(this.labelIdentifierValue);
            this.Controls.Add(this.comboIdentifierKind);
            this.Controls.Add(this.labelIdentifier);
            this.Controls.Add(this.numericPort);
            this.Controls.Add(this.labelPort);
            this.Controls.Add(this.textHost);
            this.Controls.Add(this.labelHost);
            this.Name = Messages.bG();
            this.Size = new System.Drawing.Size(490, 200);
            ((ISupportInitialize)(this.textHost.Properties)).EndInit();
            ((ISupportInitialize)(this.numericPort.Properties)).EndInit();
            ((ISupportInitialize)(this.comboIdentifierKind.Properties)).EndInit();
            ((ISupportInitialize)(this.textIdentifier.Properties)).EndInit();
            ((ISupportInitialize)(this.textUser.Properties)).EndInit();
            ((ISupportInitialize)(this.textPassword.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
