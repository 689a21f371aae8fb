/*
 * Provides the PostgreSQL connection editor control. It maps the host, port, database, role,
 * password and open-mode fields to a connection string and parses one back into those fields.
 * Editing the host, port, role or password empties the database list, since the list belongs to
 * the old server. The Load databases button fills the list on a worker thread, and suppressClear
 * keeps those edits from emptying it while a load is running. TestConnectionAsync validates the
 * fields and then hands a ProviderConnection to PostgreSqlProvider under a timeout token.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Npgsql;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Providers.PostgreSql
{
    public partial class PostgreSqlEditor : ConnectionEditor
    {
        // Suppresses the refresh's clear handler while a refresh repopulates the list.
        private bool suppressClear;

        public PostgreSqlEditor()
        {
            InitializeComponent();
            // Index 0 is "any", the first open mode the designer adds.
            cboAccess.SelectedIndex = 0;
        }

        public override ConnectionType EngineType { get { return ConnectionType.PostgreSql; } }

        /// <summary>
        /// Returns the trimmed database text, or an empty string when no database has been chosen.
        /// </summary>
        public override string SuggestedName { get { return cboDatabase.Text.Trim(); } }

        // Npgsql (ADO.NET): wired up, so Test performs a real connection.
        public override bool SupportsTest { get { return true; } }

        private void OnFieldChanged(object sender, EventArgs e)
        {
            RaiseFieldsEdited();
        }

        /// <summary>
        /// Handles the host, port, role and password editors. Clearing the items leaves any typed
        /// database text in place.
        /// </summary>
        private void OnServerFieldEdited(object sender, EventArgs e)
        {
            if (!suppressClear)
            {
                cboDatabase.Properties.Items.Clear(); // server/credentials changed: the list is stale until refreshed
            }
            RaiseFieldsEdited();
        }

        /// <summary>
        /// The database is not required here because discovery connects to the maintenance database
        /// instead. Only host and role are checked.
        /// </summary>
        private async void OnRefreshDatabases(object sender, EventArgs e)
        {
            if (txtHost.Text.Trim().Length == 0)
            {
                lblDbStatus.Text = UiText.AdminHostRequired;
                return;
            }
            if (txtUser.Text.Trim().Length == 0)
            {
                lblDbStatus.Text = UiText.AdminUserRequired;
                return;
            }

            // The flag is set and the button disabled before the await, and finally restores both
            // whether the listing succeeds or throws.
            suppressClear = true;
            btnRefreshDb.Enabled = false;
            lblDbStatus.Text = UiText.AdminConnecting + txtHost.Text.Trim() + "...";
            // The connection string is built on the UI thread, so the worker never reads controls.
            string connectionString = BuildConnectionString();

            try
            {
                List<string> databases = await Task.Run(delegate { return PostgreSqlDiscovery.ListDatabases(connectionString); });
                // Keeps the earlier choice only if the new list contains it, ignoring case. Typed
                // "Sales" survives a list holding "sales", with the typed casing kept, and any
                // other text is cleared.
                string selected = cboDatabase.Text;
                cboDatabase.Properties.Items.Clear();
                cboDatabase.Properties.Items.AddRange(databases.ToArray());
                cboDatabase.Text = databases.Any(delegate(string db) { return db.Equals(selected, StringComparison.OrdinalIgnoreCase); }) ? selected : string.Empty;
                // A list of 3 databases gives "3" followed by AdminDatabasesFound.
                lblDbStatus.Text = databases.Count == 0 ? UiText.AdminNoUserDatabases
                    : databases.Count.ToString() + UiText.AdminDatabasesFound;
                // The drop-down opens only when there are names and no earlier choice was kept.
                if (databases.Count > 0 && cboDatabase.Text.Length == 0)
                {
                    cboDatabase.ShowPopup();
                }
            }
            catch (Exception ex)
            {
                // Catches every failure, including the short connect or command timeout used for
                // listing, and reports it in the status label.
                lblDbStatus.Text = UiText.AdminCouldNotListDatabases + PostgreSqlProvider.FormatExceptionMessage(ex);
            }
            finally
            {
                suppressClear = false;
                btnRefreshDb.Enabled = true;
            }
        }

        public override async Task<string> TestConnectionAsync()
        {
            string validation = ValidateFields();
            if (validation != null)
            {
                return validation;
            }

            ProviderConnection providerConnection = new ProviderConnection
            {
                ConnectionString = BuildConnectionString(),
                ConnectTimeoutSeconds = AppTimeouts.Connection,
                CommandTimeoutSeconds = AppTimeouts.Command
            };
            // The token fires after the connect timeout plus 5 seconds, with a floor of 1 for the
            // timeout. A timeout of 15 gives 20 seconds, and 0 or less gives 6.
            CancellationTokenSource testCts = new CancellationTokenSource(
                TimeSpan.FromSeconds(Math.Max(1, AppTimeouts.Connection) + 5));
            try
            {
                return await new PostgreSqlProvider().TestConnectionAsync(providerConnection, testCts.Token);
            }
            finally
            {
                // Disposed only after the awaited test has finished.
                testCts.Dispose();
            }
        }

        /// <summary>
        /// The password is not trimmed, so surrounding spaces are kept. The port decimal is cast to
        /// int.
        /// </summary>
        public override string BuildConnectionString()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder[ConnKey.Host] = txtHost.Text.Trim();
            // Casting the SpinEdit decimal drops any fraction.
            builder[ConnKey.Port] = ((int)spnPort.Value).ToString();
            builder[ConnKey.Database] = cboDatabase.Text.Trim();
            builder[ConnKey.User] = txtUser.Text.Trim();
            builder[ConnKey.Password] = txtPassword.Text;
            // Stores the open-mode text, such as read-only, under the ReadOnly key.
            builder[ConnKey.ReadOnly] = cboAccess.Text;
            return builder.ConnectionString;
        }

        public override void LoadConnectionString(string connectionString)
        {
            DbConnectionStringBuilder builder = Parse(connectionString);
            txtHost.Text = Get(builder, ConnKey.Host, ConnKeyAlias.Server);
            // NpgsqlConnection.DefaultPort, 5432, is passed to GetInt as the fallback port.
            spnPort.Value = GetInt(builder, NpgsqlConnection.DefaultPort, ConnKey.Port);
            cboDatabase.Text = Get(builder, ConnKey.Database, ConnKeyAlias.Initial);
            txtUser.Text = Get(builder, ConnKey.User, ConnKeyAlias.UserId, ConnKeyAlias.UserIdSpaced, ConnKeyAlias.Uid, ConnKeyAlias.Username, ConnKeyAlias.UserNameSpaced);
            txtPassword.Text = Get(builder, ConnKey.Password, ConnKeyAlias.Pwd, ConnKeyAlias.Pass);
            // A missing or unrecognised mode gives -1, which falls back to index 0, "any".
            int accessIndex = cboAccess.Properties.Items.IndexOf(Get(builder, ConnKey.ReadOnly, ConnKeyAlias.ApplicationIntent));
            cboAccess.SelectedIndex = accessIndex >= 0 ? accessIndex : 0;
        }

        /// <summary>
        /// Returns the first failing message, checking host, database and role in that order. Null
        /// means the fields are valid.
        /// </summary>
        public override string ValidateFields()
        {
            if (txtHost.Text.Trim().Length == 0) return UiText.ValidateHostRequired;
            if (cboDatabase.Text.Trim().Length == 0) return UiText.ValidateDatabaseRequired;
            if (txtUser.Text.Trim().Length == 0) return UiText.ValidateUserRequired;
            return null;
        }

        public override void ApplyDefaults()
        {
            spnPort.Value = NpgsqlConnection.DefaultPort;
            cboAccess.SelectedIndex = 0;
        }
    }
}
