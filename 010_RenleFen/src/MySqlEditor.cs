using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Providers.MySql
{
/// <summary>
/// The connection fields of a MySQL or MariaDB profile: server, port, user, password and the
/// database, which can be picked from the server's list.
/// </summary>
public class MySqlEditor : TalnoTo.Contracts.ConnectionEditor
{
    private const int DefaultPort = 3306;

    private readonly ConnectionType type;

    /// <summary>An editor for one of the two connection types the provider serves.</summary>
    public MySqlEditor(ConnectionType type)
    {
        this.type = type;
        InitializeComponent();
        ApplyDefaults();
    }

    // ----- ConnectionEditor -----

    /// <inheritdoc />
    public override ConnectionType EngineType
    {
        get { return type; }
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

    private int Port
    {
        get { return (int)_portEdit.Value; }
    }

    private string ServerName
    {
        get { return (_serverEdit.Text ?? string.Empty).Trim(); }
    }

    private string UserName
    {
        get { return (_userEdit.Text ?? string.Empty).Trim(); }
    }

    /// <inheritdoc />
    public override string DatabaseName
    {
        get { return (_databaseCombo.Text ?? string.Empty).Trim(); }
    }

    private async void ListDatabasesClick(object sender, EventArgs e)
    {
        string validationMessage = ValidateServerForListing();
        if (validationMessage != null)
        {
            SetStatus(validationMessage);
            return;
        }

        SetDiscovering(true, "Listing the databases on " + ServerName + "…");
        try
        {
            string connectionString = BuildConnectionString();
            List<string> databases = await Task.Run(() => MySqlDiscovery.ListDatabases(connectionString));
            string currentDatabase = _databaseCombo.Text;

            _databaseCombo.Properties.Items.Clear();
            _databaseCombo.Properties.Items.AddRange(databases.ToArray());
            _databaseCombo.Text = databases.Any(database => database.Equals(currentDatabase, StringComparison.Ordinal))
                ? currentDatabase : string.Empty;

            SetStatus(databases.Count == 0 ? "No databases of yours on " + ServerName + "." : databases.Count + " database(s) found.");
            // Do not pick a database automatically: drop the list down so the user sees the choice.
            if (databases.Count > 0 && DatabaseName.Length == 0)
                _databaseCombo.ShowPopup();
        }
        catch (Exception exception)
        {
            SetStatus("Could not list the databases: " + MySqlProvider.FlattenExceptionMessage(exception));
        }
        finally
        {
            SetDiscovering(false, null);
        }
    }

    private void DatabaseListingInvalidated(object sender, EventArgs e)
    {
        _databaseCombo.Properties.Items.Clear();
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
        builder["Server"] = ServerName;
        builder["Port"] = Port;
        builder["User ID"] = UserName;
        builder["Password"] = _passwordEdit.Text;
        builder["Database"] = DatabaseName;
        return builder.ConnectionString;
    }

    /// <inheritdoc />
    public override void LoadConnectionString(string connectionString)
    {
        DbConnectionStringBuilder builder = Parse(connectionString);
        _serverEdit.Text = Get(builder, "Server", "Host", "Data Source", "DataSource", "Address", "Addr", "Network Address");
        _portEdit.Value = Math.Max(_portEdit.Minimum, Math.Min(_portEdit.Maximum, GetInt(builder, DefaultPort, "Port")));
        _userEdit.Text = Get(builder, "User ID", "UserID", "Uid", "User", "User Name", "Username");
        _passwordEdit.Text = Get(builder, "Password", "Pwd");
        _databaseCombo.Properties.Items.Clear();
        _databaseCombo.Text = Get(builder, "Database", "Initial Catalog");
    }

    /// <inheritdoc />
    public override string ValidateFields()
    {
        string validationMessage = ValidateServerForListing();
        if (validationMessage != null)
            return validationMessage;
        if (DatabaseName.Length == 0)
            return "Choose a database.";
        return null;
    }

    /// <inheritdoc />
    public override void ApplyDefaults()
    {
        _portEdit.Value = DefaultPort;
    }

    /// <inheritdoc />
    public override async Task<string> TestConnectionAsync()
    {
        string validationMessage = ValidateFields();
        if (validationMessage != null)
            return validationMessage;

        var connection = new ProviderConnection
        {
            ConnectionString = BuildConnectionString(),
            ConnectTimeoutSeconds = AppTimeouts.Connection,
            CommandTimeoutSeconds = AppTimeouts.Command
        };
        using (var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(Math.Max(1, AppTimeouts.Connection) + 5)))
        {
            return await new MySqlProvider(type).TestConnectionAsync(connection, timeoutCts.Token);
        }
    }

    // ----- Internals -----

    private string ValidateServerForListing()
    {
        if (ServerName.Length == 0)
            return "Enter the server name or address.";
        if (UserName.Length == 0)
            return "Enter the user name.";
        return null;
    }

    private void SetDiscovering(bool discovering, string status)
    {
        _listDatabasesButton.Enabled = !discovering;
        if (status != null)
            SetStatus(status);
    }

    private void SetStatus(string text)
    {
        _statusLabel.Text = text;
    }

    /// <summary>Releases the designer components.</summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    #region Designer generated code

    private void InitializeComponent()
    {
        _serverLabel = new DevExpress.XtraEditors.LabelControl();
        _serverEdit = new DevExpress.XtraEditors.TextEdit();
        _portLabel = new DevExpress.XtraEditors.LabelControl();
        _portEdit = new DevExpress.XtraEditors.SpinEdit();
        _userLabel = new DevExpress.XtraEditors.LabelControl();
        _userEdit = new DevExpress.XtraEditors.TextEdit();
        _passwordLabel = new DevExpress.XtraEditors.LabelControl();
        _passwordEdit = new DevExpress.XtraEditors.TextEdit();
        _databaseLabel = new DevExpress.XtraEditors.LabelControl();
        _databaseCombo = new DevExpress.XtraEditors.ComboBoxEdit();
        _listDatabasesButton = new DevExpress.XtraEditors.SimpleButton();
        _statusLabel = new DevExpress.XtraEditors.LabelControl();
        ((System.ComponentModel.ISupportInitialize)(_databaseCombo.Properties)).BeginInit();
        SuspendLayout();
        //
        // _serverLabel
        //
        _serverLabel.Location = new System.Drawing.Point(0, 7);
        _serverLabel.Name = "_serverLabel";
        _serverLabel.Text = "Server:";
        //
        // _serverEdit
        //
        _serverEdit.Location = new System.Drawing.Point(140, 4);
        _serverEdit.Name = "_serverEdit";
        _serverEdit.Properties.NullValuePrompt = "Host name or IP address";
        _serverEdit.Size = new System.Drawing.Size(340, 20);
        _serverEdit.TabIndex = 0;
        _serverEdit.EditValueChanged += new System.EventHandler(this.DatabaseListingInvalidated);
        //
        // _portLabel
        //
        _portLabel.Location = new System.Drawing.Point(0, 37);
        _portLabel.Name = "_portLabel";
        _portLabel.Text = "Port:";
        //
        // _portEdit
        //
        _portEdit.Location = new System.Drawing.Point(140, 34);
        _portEdit.Name = "_portEdit";
        _portEdit.Properties.IsFloatValue = false;
        _portEdit.Properties.Mask.EditMask = "d";
        _portEdit.Properties.MinValue = 1;
        _portEdit.Properties.MaxValue = 65535;
        _portEdit.Size = new System.Drawing.Size(110, 20);
        _portEdit.TabIndex = 1;
        _portEdit.EditValueChanged += new System.EventHandler(this.DatabaseListingInvalidated);
        //
        // _userLabel
        //
        _userLabel.Location = new System.Drawing.Point(0, 67);
        _userLabel.Name = "_userLabel";
        _userLabel.Text = "User:";
        //
        // _userEdit
        //
        _userEdit.Location = new System.Drawing.Point(140, 64);
        _userEdit.Name = "_userEdit";
        _userEdit.Size = new System.Drawing.Size(340, 20);
        _userEdit.TabIndex = 2;
        _userEdit.EditValueChanged += new System.EventHandler(this.DatabaseListingInvalidated);
        //
        // _passwordLabel
        //
        _passwordLabel.Location = new System.Drawing.Point(0, 97);
        _passwordLabel.Name = "_passwordLabel";
        _passwordLabel.Text = "Password:";
        //
        // _passwordEdit
        //
        _passwordEdit.Location = new System.Drawing.Point(140, 94);
        _passwordEdit.Name = "_passwordEdit";
        _passwordEdit.Properties.UseSystemPasswordChar = true;
        _passwordEdit.Size = new System.Drawing.Size(340, 20);
        _passwordEdit.TabIndex = 3;
        _passwordEdit.EditValueChanged += new System.EventHandler(this.DatabaseListingInvalidated);
        //
        // _databaseLabel
        //
        _databaseLabel.Location = new System.Drawing.Point(0, 132);
        _databaseLabel.Name = "_databaseLabel";
        _databaseLabel.Text = "Database:";
        //
        // _databaseCombo
        //
        _databaseCombo.Location = new System.Drawing.Point(140, 129);
        _databaseCombo.Name = "_databaseCombo";
        _databaseCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        _databaseCombo.Properties.NullValuePrompt = "Type a name or list the server's databases";
        _databaseCombo.Properties.NullValuePromptShowForEmptyValue = true;
        _databaseCombo.Size = new System.Drawing.Size(250, 20);
        _databaseCombo.TabIndex = 4;
        _databaseCombo.EditValueChanged += new System.EventHandler(this.DatabaseSelectionChanged);
        //
        // _listDatabasesButton
        //
        _listDatabasesButton.Location = new System.Drawing.Point(396, 128);
        _listDatabasesButton.Name = "_listDatabasesButton";
        _listDatabasesButton.Size = new System.Drawing.Size(84, 22);
        _listDatabasesButton.TabIndex = 5;
        _listDatabasesButton.Text = "List";
        _listDatabasesButton.ToolTip = "List the databases this user can see on the server";
        _listDatabasesButton.Click += new System.EventHandler(this.ListDatabasesClick);
        //
        // _statusLabel
        //
        _statusLabel.Appearance.ForeColor = System.Drawing.Color.DimGray;
        _statusLabel.Appearance.Options.UseForeColor = true;
        _statusLabel.Appearance.Options.UseTextOptions = true;
        _statusLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        _statusLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
        _statusLabel.Location = new System.Drawing.Point(0, 166);
        _statusLabel.Name = "_statusLabel";
        _statusLabel.Size = new System.Drawing.Size(480, 32);
        _statusLabel.Text = string.Empty;
        //
        // MySqlEditor
        //
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        Controls.Add(_statusLabel);
        Controls.Add(_listDatabasesButton);
        Controls.Add(_databaseCombo);
        Controls.Add(_databaseLabel);
        Controls.Add(_passwordEdit);
        Controls.Add(_passwordLabel);
        Controls.Add(_userEdit);
        Controls.Add(_userLabel);
        Controls.Add(_portEdit);
        Controls.Add(_portLabel);
        Controls.Add(_serverEdit);
        Controls.Add(_serverLabel);
        Name = "MySqlEditor";
        Size = new System.Drawing.Size(490, 204);
        ((System.ComponentModel.ISupportInitialize)(_databaseCombo.Properties)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.LabelControl _serverLabel;
    private DevExpress.XtraEditors.TextEdit _serverEdit;
    private DevExpress.XtraEditors.LabelControl _portLabel;
    private DevExpress.XtraEditors.SpinEdit _portEdit;
    private DevExpress.XtraEditors.LabelControl _userLabel;
    private DevExpress.XtraEditors.TextEdit _userEdit;
    private DevExpress.XtraEditors.LabelControl _passwordLabel;
    private DevExpress.XtraEditors.TextEdit _passwordEdit;
    private DevExpress.XtraEditors.LabelControl _databaseLabel;
    private DevExpress.XtraEditors.ComboBoxEdit _databaseCombo;
    private DevExpress.XtraEditors.SimpleButton _listDatabasesButton;
    private DevExpress.XtraEditors.LabelControl _statusLabel;
}
}
