/*
 * Provides a DevExpress form control for editing a SQL Server connection: server, optional port,
 * authentication mode, login and password, database, and two encryption check boxes.
 * BuildConnectionString turns the fields into a connection string through
 * DbConnectionStringBuilder, and LoadConnectionString fills them back from one. Server and
 * database discovery run on background tasks through Task.Run. SetDiscovering disables both
 * discovery buttons while a task runs and re-enables them in a finally block. Any change to the
 * server, port, authentication or credentials clears the cached database list and raises
 * RaiseFieldsEdited. ValidateServerForListing holds the checks shared by database listing,
 * ValidateFields and TestConnectionAsync.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.Providers.SqlServer
{
public class SqlServerEditor : TalnoTo.Contracts.ConnectionEditor
{
/// <summary>
/// Holds the last value passed to SetDiscovering.
/// </summary>
private bool discovering;

    /// <inheritdoc />
    public SqlServerEditor()
    {
        InitializeComponent();
        // Index 0 is Windows authentication, which UpdateAuthenticationControls turns into
        // disabled login and password fields.
        _authenticationCombo.SelectedIndex = 0;
        UpdateAuthenticationControls();
    }

    // ----- ConnectionEditor -----

    /// <inheritdoc />
    public override ConnectionType EngineType
    {
        get { return ConnectionType.SqlServer; }
    }

    /// <inheritdoc />
    public override string SuggestedName
    {
        get { return DatabaseName; }
    }

    /// <inheritdoc />
    public override bool SupportsTest
    {
        get { return true; }
    }

    /// <summary>
    /// Returns 0 when the spin edit is empty (null or DBNull), and 0 means no port.
    /// BuildConnectionString then writes the server name alone.
    /// </summary>
    private int Port
    {
        get
        {
            return _portEdit.EditValue != null && !ReferenceEquals(_portEdit.EditValue, DBNull.Value)
                ? (int)_portEdit.Value : 0;
        }
    }

    /// <summary>
    /// Index 0 means Windows authentication and index 1 means SQL login; LoadConnectionString sets
    /// exactly these two values.
    /// </summary>
    private bool UsesWindowsAuthentication
    {
        get { return _authenticationCombo.SelectedIndex == 0; }
    }

    private string ServerName
    {
        get { return (_serverCombo.Text ?? string.Empty).Trim(); }
    }

    /// <inheritdoc />
    public override string DatabaseName
    {
        get { return (_databaseCombo.Text ?? string.Empty).Trim(); }
    }

    /// <summary>Searches for server instances: local ones first, then the full search off the UI thread.</summary>
    private async void FindServersClick(object sender, EventArgs e)
    {
        // Local instances are found synchronously, so the list fills at once while the slower full
        // search runs in the background.
        List<string> locals = SqlServerDiscovery.FindLocalInstances();
        FillServerList(locals);
        SetDiscovering(true, locals.Count + StringTable.CachedString472());

        try
        {
            // After the await, execution is back on the UI thread, so the combo box can be filled
            // directly; the finally block re-enables the buttons whatever the outcome.
            List<string> all = await Task.Run(() => SqlServerDiscovery.FindServers());
            FillServerList(all);
            SetStatus(all.Count == 0 ? StringTable.CachedString474() : all.Count + StringTable.CachedString473());
        }
        finally
        {
            SetDiscovering(false, null);
        }
    }

    private void ServerTextChanged(object sender, EventArgs e)
    {
        OnDatabaseListingInvalidated();
        RaiseFieldsEdited();
        // With Windows authentication, ValidateServerForListing passes as soon as a server name
        // exists, so databases are listed without a button click.
        if (UsesWindowsAuthentication && ServerName.Length > 0)
            ListDatabasesClick(sender, e);
    }

    private async void ListDatabasesClick(object sender, EventArgs e)
    {
        // An empty server, or SQL login with an empty login, shows the message in the status label
        // and lists nothing.
        string validationMessage = ValidateServerForListing();
        if (validationMessage != null)
        {
            SetStatus(validationMessage);
            return;
        }

        SetDiscovering(true, StringTable.CachedString475() + ServerName + StringTable.CachedString476());
        try
        {
            // The control values are read here on the UI thread and go into the background task
            // only as the finished string.
            string connectionString = SqlServerDiscovery.BuildListingConnectionString(
                ServerName, Port, UsesWindowsAuthentication, _loginEdit.Text.Trim(), _passwordEdit.Text,
                _encryptCheck.Checked, _trustCertificateCheck.Checked);
            List<string> databases = await Task.Run(() => SqlServerDiscovery.ListDatabases(connectionString));
            // The typed database is kept only if the new list contains it, compared
            // case-insensitively: "sales" stays when "Sales" is listed and is cleared otherwise.
            string currentDatabase = _databaseCombo.Text;

            _databaseCombo.Properties.Items.Clear();
            _databaseCombo.Properties.Items.AddRange(databases.ToArray());
            _databaseCombo.Text = databases.Any(database => database.Equals(currentDatabase, StringComparison.OrdinalIgnoreCase))
                ? currentDatabase : string.Empty;

            SetStatus(databases.Count == 0 ? StringTable.CachedString478() + ServerName + StringTable.CachedString5() : databases.Count + StringTable.CachedString477());
            // Do not pick a database automatically: drop the list down so the user sees the choice.
            if (databases.Count > 0 && DatabaseName.Length == 0)
                _databaseCombo.ShowPopup();
        }
        catch (Exception exception)
        {
            // Any listing failure is reported in the status label rather than thrown.
            SetStatus(StringTable.CachedString479() + exception.Message);
        }
        finally
        {
            SetDiscovering(false, null);
        }
    }

    private void DatabaseListingFieldChanged(object sender, EventArgs e)
    {
        UpdateAuthenticationControls();
        OnDatabaseListingInvalidated();
        RaiseFieldsEdited();
    }

    private void DatabaseListingInvalidated(object sender, EventArgs e)
    {
        OnDatabaseListingInvalidated();
        RaiseFieldsEdited();
    }

    private void DatabaseSelectionChanged(object sender, EventArgs e)
    {
        RaiseFieldsEdited();
    }

    /// <inheritdoc />
    public override string BuildConnectionString()
    {
        var builder = new DbConnectionStringBuilder();
        // The port is appended only when above 0; for example, server "db01" with port 1433
        // becomes "db01" plus the separator plus "1433".
        builder[StringTable.CachedString206()] = (Port > 0 ? ServerName + StringTable.CachedString207() + Port : ServerName);
        builder[StringTable.CachedString208()] = DatabaseName;

        if (UsesWindowsAuthentication)
        {
            builder[StringTable.CachedString210()] = StringTable.CachedString211();
        }
        else
        {
            builder[StringTable.CachedString212()] = _loginEdit.Text.Trim();
            builder[StringTable.CachedString213()] = _passwordEdit.Text;
        }

        builder[StringTable.CachedString214()] = _encryptCheck.Checked ? StringTable.CachedString211() : StringTable.CachedString215();
        builder[StringTable.CachedString216()] = _trustCertificateCheck.Checked ? StringTable.CachedString211() : StringTable.CachedString215();
        return builder.ConnectionString;
    }

    /// <inheritdoc />
    public override void LoadConnectionString(string connectionString)
    {
        DbConnectionStringBuilder builder = Parse(connectionString);

        string rawServer = Get(builder, StringTable.CachedString206(), StringTable.CachedString217(), StringTable.CachedString218(), StringTable.CachedString219(), StringTable.CachedString220());
        int port = 0;
        // The port is split off after the last comma. "host\inst,1433" gives server "host\inst"
        // and port 1433. ",1433" (comma at index 0) and "a,b" (not a number) stay whole with port
        // 0.
        int comma = rawServer.LastIndexOf(',');
        if (comma > 0 && int.TryParse(rawServer.Substring(comma + 1), out port))
            rawServer = rawServer.Substring(0, comma);
        _serverCombo.Text = rawServer;

        // A port of 0 is stored as null so the spin edit shows its empty prompt again.
        _portEdit.EditValue = port > 0 ? (object)port : null;
        // When the key is absent, GetBool's default of false selects SQL login (index 1).
        _authenticationCombo.SelectedIndex = GetBool(builder, false, StringTable.CachedString210(), StringTable.CachedString221()) ? 0 : 1;
        _loginEdit.Text = Get(builder, StringTable.CachedString212(), StringTable.CachedString222(), StringTable.CachedString223());
        _passwordEdit.Text = Get(builder, StringTable.CachedString213(), StringTable.CachedString224());
        // When absent, encryption defaults to on and certificate trust to off, unlike
        // ApplyDefaults, which turns both on.
        _encryptCheck.Checked = GetBool(builder, true, StringTable.CachedString214());
        _trustCertificateCheck.Checked = GetBool(builder, false, StringTable.CachedString216());

        // The loaded server may differ, so any previously listed databases are dropped before the
        // database text is set.
        _databaseCombo.Properties.Items.Clear();
        _databaseCombo.Text = Get(builder, StringTable.CachedString208(), StringTable.CachedString225());
        // Called explicitly because SelectedIndexChanged does not fire when the index was already
        // the same.
        UpdateAuthenticationControls();
    }

    /// <inheritdoc />
    public override string ValidateFields()
    {
        string validationMessage = ValidateServerForListing();
        if (validationMessage != null)
            return validationMessage;

        if (DatabaseName.Length == 0)
            return StringTable.CachedString226();
        // Rejects one specific database name from StringTable, compared case-insensitively.
        if (DatabaseName.Equals(StringTable.CachedString209(), StringComparison.OrdinalIgnoreCase))
            return StringTable.CachedString227();
        return null;
    }

    /// <inheritdoc />
    public override void ApplyDefaults()
    {
        // Resets only authentication, port and the encryption flags; server, database and
        // credentials keep their text.
        _authenticationCombo.SelectedIndex = 0;
        _portEdit.EditValue = null;
        _encryptCheck.Checked = true;
        _trustCertificateCheck.Checked = true;
        UpdateAuthenticationControls();
    }

    /// <inheritdoc />
    public override async Task<string> TestConnectionAsync()
    {
        // Invalid fields return their message without any connection attempt.
        string validationMessage = ValidateFields();
        if (validationMessage != null)
            return validationMessage;

        var connection = new ProviderConnection
        {
            ConnectionString = BuildConnectionString(),
            ConnectTimeoutSeconds = AppTimeouts.Connection,
            CommandTimeoutSeconds = AppTimeouts.Command
        };
        // The overall limit is the connection timeout plus 5 seconds, never below 6: a 15-second
        // connection timeout gives 20 seconds, and 0 gives 6.
        using (var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(Math.Max(1, AppTimeouts.Connection) + 5)))
        {
            return await new SqlServerProvider().TestConnectionAsync(connection, timeoutCts.Token);
        }
    }

    // ----- Internals -----

    private string ValidateServerForListing()
    {
        // Checks the server first, then the login for SQL login only; an empty password is
        // accepted.
        if (ServerName.Length == 0)
            return StringTable.CachedString228();
        if (!UsesWindowsAuthentication && _loginEdit.Text.Trim().Length == 0)
            return StringTable.CachedString229();
        return null;
    }

    /// <summary>Updates the server list in the combo box, preserving the text already typed by the user.</summary>
    private void FillServerList(List<string> servers)
    {
        // The typed text is saved before the items are replaced and restored afterwards, so typing
        // is not lost.
        string currentText = _serverCombo.Text;
        _serverCombo.Properties.Items.Clear();
        _serverCombo.Properties.Items.AddRange(servers.ToArray());
        _serverCombo.Text = currentText;
    }

    /// <summary>Drop the cached database list - actual for a specific "server + authentication" combination.</summary>
    private void OnDatabaseListingInvalidated()
    {
        // Called from every server, port, authentication, login and password change, because a
        // listed set of databases holds only for the settings that produced it.
        _databaseCombo.Properties.Items.Clear();
    }

    private void SetDiscovering(bool discovering, string status)
    {
        // The parameter shares the field's name, so the field is written through this.
        this.discovering = discovering;
        _findServersButton.Enabled = !discovering;
        _listDatabasesButton.Enabled = !discovering;
        // A null status leaves the label alone, so a result message set before the finally block
        // stays visible.
        if (status != null)
            SetStatus(status);
    }

    private void SetStatus(string text)
    {
        _statusLabel.Text = text;
    }

    private void UpdateAuthenticationControls()
    {
        // The login and password controls and their labels are enabled only for SQL login.
        bool usesSqlLogin = !UsesWindowsAuthentication;
        _loginEdit.Enabled = usesSqlLogin;
        _passwordEdit.Enabled = usesSqlLogin;
        _loginLabel.Enabled = usesSqlLogin;
        _passwordLabel.Enabled = usesSqlLogin;
    }

    /// <summary>Releases the designer components.</summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    #region Designer generated code

    /// <summary>
    /// Choosing a server item runs ServerTextChanged, while edits to the server, port, login and
    /// password only clear the database list; database and check box changes raise
    /// RaiseFieldsEdited and keep the list. The port is limited to 0 through 65535.
    /// </summary>
    private void InitializeComponent()
    {
        _serverLabel = new DevExpress.XtraEditors.LabelControl();
        _serverCombo = new DevExpress.XtraEditors.ComboBoxEdit();
        _findServersButton = new DevExpress.XtraEditors.SimpleButton();
        _portLabel = new DevExpress.XtraEditors.LabelControl();
        _portEdit = new DevExpress.XtraEditors.SpinEdit();
        _authenticationLabel = new DevExpress.XtraEditors.LabelControl();
        _authenticationCombo = new DevExpress.XtraEditors.ComboBoxEdit();
        _loginLabel = new DevExpress.XtraEditors.LabelControl();
        _loginEdit = new DevExpress.XtraEditors.TextEdit();
        _passwordLabel = new DevExpress.XtraEditors.LabelControl();
        _passwordEdit = new DevExpress.XtraEditors.TextEdit();
        _databaseLabel = new DevExpress.XtraEditors.LabelControl();
        _databaseCombo = new DevExpress.XtraEditors.ComboBoxEdit();
        _listDatabasesButton = new DevExpress.XtraEditors.SimpleButton();
        _encryptCheck = new DevExpress.XtraEditors.CheckEdit();
        _trustCertificateCheck = new DevExpress.XtraEditors.CheckEdit();
        _statusLabel = new DevExpress.XtraEditors.LabelControl();
        ((System.ComponentModel.ISupportInitialize)(_serverCombo.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_portEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_authenticationCombo.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_loginEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_passwordEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_databaseCombo.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_encryptCheck.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(_trustCertificateCheck.Properties)).BeginInit();
        SuspendLayout();
        // 
        // _serverLabel
        // 
        _serverLabel.Location = new System.Drawing.Point(0, 7);
        _serverLabel.Name = StringTable.CachedString230();
        _serverLabel.Text = StringTable.CachedString217();
        // 
        // _serverCombo
        // 
        _serverCombo.Location = new System.Drawing.Point(140, 4);
        _serverCombo.Name = StringTable.CachedString231();
        _serverCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        _serverCombo.Properties.NullValuePrompt = StringTable.CachedString232();
        _serverCombo.Properties.NullValuePromptShowForEmptyValue = true;
        _serverCombo.Size = new System.Drawing.Size(250, 20);
        _serverCombo.TabIndex = 0;
        _serverCombo.SelectedIndexChanged += new System.EventHandler(this.ServerTextChanged);
        _serverCombo.EditValueChanged += new System.EventHandler(this.DatabaseListingInvalidated);
        // 
        // _findServersButton
        // 
        _findServersButton.Location = new System.Drawing.Point(396, 3);
        _findServersButton.Name = StringTable.CachedString233();
        _findServersButton.Size = new System.Drawing.Size(84, 22);
        _findServersButton.TabIndex = 1;
        _findServersButton.Text = StringTable.CachedString234();
        _findServersButton.ToolTip = StringTable.CachedString235();
        _findServersButton.Click += new System.EventHandler(this.FindServersClick);
        // 
        // _portLabel
        // 
        _portLabel.Location = new System.Drawing.Point(0, 37);
        _portLabel.Name = StringTable.CachedString236();
        _portLabel.Text = StringTable.CachedString237();
        // 
        // _portEdit
        // 
        _portEdit.EditValue = null;
        _portEdit.Location = new System.Drawing.Point(140, 34);
        _portEdit.Name = StringTable.CachedString238();
        _portEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        _portEdit.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
        _portEdit.Properties.IsFloatValue = false;
        _portEdit.Properties.Mask.EditMask = StringTable.CachedString239();
        _portEdit.Properties.MaxValue = new decimal(new int[] { 65535, 0, 0, 0 });
        _portEdit.Properties.NullValuePrompt = StringTable.CachedString240();
        _portEdit.Size = new System.Drawing.Size(110, 20);
        _portEdit.TabIndex = 2;
        _portEdit.EditValueChanged += new System.EventHandler(this.DatabaseListingInvalidated);
        // 
        // _authenticationLabel
        // 
        _authenticationLabel.Location = new System.Drawing.Point(0, 67);
        _authenticationLabel.Name = StringTable.CachedString241();
        _authenticationLabel.Text = StringTable.CachedString242();
        // 
        // _authenticationCombo
        // 
        _authenticationCombo.Location = new System.Drawing.Point(140, 64);
        _authenticationCombo.Name = StringTable.CachedString243();
        _authenticationCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        _authenticationCombo.Properties.Items.AddRange(new object[] {
            StringTable.CachedString244(),
            StringTable.CachedString245()});
        _authenticationCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        _authenticationCombo.Size = new System.Drawing.Size(340, 20);
        _authenticationCombo.TabIndex = 3;
        _authenticationCombo.SelectedIndexChanged += new System.EventHandler(this.DatabaseListingFieldChanged);
        // 
        // _loginLabel
        // 
        _loginLabel.Location = new System.Drawing.Point(0, 97);
        _loginLabel.Name = StringTable.CachedString246();
        _loginLabel.Text = StringTable.CachedString247();
        // 
        // _loginEdit
        // 
        _loginEdit.Location = new System.Drawing.Point(140, 94);
        _loginEdit.Name = StringTable.CachedString248();
        _loginEdit.Size = new System.Drawing.Size(340, 20);
        _loginEdit.TabIndex = 4;
        _loginEdit.EditValueChanged += new System.EventHandler(this.DatabaseListingInvalidated);
        // 
        // _passwordLabel
        // 
        _passwordLabel.Location = new System.Drawing.Point(0, 127);
        _passwordLabel.Name = StringTable.CachedString249();
        _passwordLabel.Text = StringTable.CachedString213();
        // 
        // _passwordEdit
        // 
        _passwordEdit.Location = new System.Drawing.Point(140, 124);
        _passwordEdit.Name = StringTable.CachedString250();
        _passwordEdit.Properties.UseSystemPasswordChar = true;
        _passwordEdit.Size = new System.Drawing.Size(340, 20);
        _passwordEdit.TabIndex = 5;
        _passwordEdit.EditValueChanged += new System.EventHandler(this.DatabaseListingInvalidated);
        // 
        // _databaseLabel
        // 
        _databaseLabel.Location = new System.Drawing.Point(0, 162);
        _databaseLabel.Name = StringTable.CachedString251();
        _databaseLabel.Text = StringTable.CachedString225();
        // 
        // _databaseCombo
        // 
        _databaseCombo.Location = new System.Drawing.Point(140, 159);
        _databaseCombo.Name = StringTable.CachedString252();
        _databaseCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        _databaseCombo.Properties.NullValuePrompt = StringTable.CachedString253();
        _databaseCombo.Properties.NullValuePromptShowForEmptyValue = true;
        _databaseCombo.Size = new System.Drawing.Size(250, 20);
        _databaseCombo.TabIndex = 6;
        _databaseCombo.EditValueChanged += new System.EventHandler(this.DatabaseSelectionChanged);
        // 
        // _listDatabasesButton
        // 
        _listDatabasesButton.Location = new System.Drawing.Point(396, 158);
        _listDatabasesButton.Name = StringTable.CachedString254();
        _listDatabasesButton.Size = new System.Drawing.Size(84, 22);
        _listDatabasesButton.TabIndex = 7;
        _listDatabasesButton.Text = StringTable.CachedString255();
        _listDatabasesButton.ToolTip = StringTable.CachedString256();
        _listDatabasesButton.Click += new System.EventHandler(this.ListDatabasesClick);
        // 
        // _encryptCheck
        // 
        _encryptCheck.Location = new System.Drawing.Point(136, 192);
        _encryptCheck.Name = StringTable.CachedString257();
        _encryptCheck.Properties.Caption = StringTable.CachedString258();
        _encryptCheck.Size = new System.Drawing.Size(200, 20);
        _encryptCheck.TabIndex = 8;
        _encryptCheck.CheckedChanged += new System.EventHandler(this.DatabaseSelectionChanged);
        // 
        // _trustCertificateCheck
        // 
        _trustCertificateCheck.Location = new System.Drawing.Point(136, 216);
        _trustCertificateCheck.Name = StringTable.CachedString259();
        _trustCertificateCheck.Properties.Caption = StringTable.CachedString260();
        _trustCertificateCheck.Size = new System.Drawing.Size(200, 20);
        _trustCertificateCheck.TabIndex = 9;
        _trustCertificateCheck.CheckedChanged += new System.EventHandler(this.DatabaseSelectionChanged);
        // 
        // _statusLabel
        // 
        _statusLabel.Appearance.ForeColor = System.Drawing.Color.DimGray;
        _statusLabel.Appearance.Options.UseForeColor = true;
        _statusLabel.Appearance.Options.UseTextOptions = true;
        _statusLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        _statusLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
        _statusLabel.Location = new System.Drawing.Point(0, 246);
        _statusLabel.Name = StringTable.CachedString261();
        _statusLabel.Size = new System.Drawing.Size(480, 32);
        _statusLabel.Text = StringTable.CachedString262();
        // 
        // SqlServerEditor
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        Controls.Add(_statusLabel);
        Controls.Add(_trustCertificateCheck);
        Controls.Add(_encryptCheck);
        Controls.Add(_listDatabasesButton);
        Controls.Add(_databaseCombo);
        Controls.Add(_databaseLabel);
        Controls.Add(_passwordEdit);
        Controls.Add(_passwordLabel);
        Controls.Add(_loginEdit);
        Controls.Add(_loginLabel);
        Controls.Add(_authenticationCombo);
        Controls.Add(_authenticationLabel);
        Controls.Add(_portEdit);
        Controls.Add(_portLabel);
        Controls.Add(_findServersButton);
        Controls.Add(_serverCombo);
        Controls.Add(_serverLabel);
        Name = StringTable.CachedString263();
        Size = new System.Drawing.Size(490, 284);
        ((System.ComponentModel.ISupportInitialize)(_serverCombo.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_portEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_authenticationCombo.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_loginEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_passwordEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_databaseCombo.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_encryptCheck.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(_trustCertificateCheck.Properties)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

# endregion

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.LabelControl _serverLabel;
    private DevExpress.XtraEditors.ComboBoxEdit _serverCombo;
    private DevExpress.XtraEditors.SimpleButton _findServersButton;
    private DevExpress.XtraEditors.LabelControl _portLabel;
    private DevExpress.XtraEditors.SpinEdit _portEdit;
    private DevExpress.XtraEditors.LabelControl _authenticationLabel;
    private DevExpress.XtraEditors.ComboBoxEdit _authenticationCombo;
    private DevExpress.XtraEditors.LabelControl _loginLabel;
    private DevExpress.XtraEditors.TextEdit _loginEdit;
    private DevExpress.XtraEditors.LabelControl _passwordLabel;
    private DevExpress.XtraEditors.TextEdit _passwordEdit;
    private DevExpress.XtraEditors.LabelControl _databaseLabel;
    private DevExpress.XtraEditors.ComboBoxEdit _databaseCombo;
    private DevExpress.XtraEditors.SimpleButton _listDatabasesButton;
    private DevExpress.XtraEditors.CheckEdit _encryptCheck;
    private DevExpress.XtraEditors.CheckEdit _trustCertificateCheck;
    private DevExpress.XtraEditors.LabelControl _statusLabel;
}
}
