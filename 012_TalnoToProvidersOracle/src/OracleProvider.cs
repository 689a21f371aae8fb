/*
 * Implements the provider interfaces for Oracle: it reports capabilities, opens and tests
 * connections with timeouts, and maps OracleException to a code and line. It delegates estimated
 * plans to OraclePlan, system objects to SystemCatalog, and table reads, checks, applies and row
 * counts to OracleCatalogQueries. Each instance holds its own schema reader and dialect, while the
 * capability set is static and shared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Oracle.ManagedDataAccess.Client;
using OracleCatalog;

namespace TalnoTo.Providers.Oracle
{
    public sealed class OracleProvider : IDatabaseProvider, IProviderLogo, IProviderErrors, IProviderPlan, IProviderSystemObjects, IProviderTableDesign, IProviderRowEstimate
    {
        /// <summary>
        /// This name is both DisplayName and the Engine that OraclePlan.Build writes into every
        /// plan.
        /// </summary>
        internal const string Name = "Oracle";
        /// <summary>
        /// One shared instance is returned for every provider. The EstimatedPlan flag is matched by
        /// GetEstimatedPlanAsync and the Cancel flag by CancelCommand.
        /// </summary>
        private static readonly ProviderCapabilities capabilities = new ProviderCapabilities(false, true,
            Capability.Describe | Capability.Columns | Capability.Objects
            | Capability.Close | Capability.Cancel
            | Capability.ErrorLine
            | Capability.EstimatedPlan
            | Capability.Routines | Capability.Sequences | Capability.Synonyms | Capability.UserTypes);
        private readonly OracleSchemaReader schema = new OracleSchemaReader();
        private readonly OracleDialect dialect = new OracleDialect();
        /// <summary>
        /// Expression-bodied, so the embedded resource is read again on every access.
        /// </summary>
        public byte[] LogoPng => ResourceBytes.Read(typeof(OracleProvider).Assembly, "Assets.Brand.oracle.png");
        public Rectangle? SymbolCrop => null;
        public ConnectionType Type => ConnectionType.Oracle;
        public string DisplayName => Name;
        public ProviderCapabilities Capabilities => capabilities;
        public ISchemaReader Schema => schema;
        public ISqlDialect Dialect => dialect;
        public ConnectionEditor CreateConnectionEditor() { return new OracleEditor(); }

        public async Task<IDbConnection> OpenConnectionAsync(ProviderConnection connection, CancellationToken cancellation)
        {
            // The connect timeout is merged into the connection string before the connection
            // object is created.
            var conn = new OracleConnection(OracleConnectionString.WithTimeouts(connection.ConnectionString, connection.ConnectTimeoutSeconds));
            try
            {
                await conn.OpenAsync(cancellation).ConfigureAwait(false);
                return conn;
            }
            catch
            {
                // A connection that fails or is cancelled while opening is disposed before
                // rethrowing. The caller takes ownership only of a connection that opened
                // successfully.
                conn.Dispose();
                throw;
            }
        }

        public async Task<string> TestConnectionAsync(ProviderConnection connection, CancellationToken cancellation)
        {
            try
            {
                // Opens a throwaway connection and disposes it after building the summary. The
                // summary is made of the display name, host:port, server version, "sid" or
                // "service" with the identifier, and the ConnectionOpen text.
                using (var conn = await OpenConnectionAsync(connection, cancellation).ConfigureAwait(false))
                {
                    var fields = OracleConnectionString.Parse(connection.ConnectionString);
                    return DisplayName + " " + fields.Host + ":" + fields.Port.ToString() + " " + ((OracleConnection) conn).ServerVersion
                        + " " + (fields.IsSid ? "sid" : "service") + " " + fields.Identifier + " — " + DatabaseText.ConnectionOpen;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation and failures are reported as returned text, so this method does not
                // throw for them.
                return DatabaseText.CancelledStatus;
            }
            catch (Exception exception)
            {
                return DatabaseText.FailedPrefix + OracleProvider.FlattenMessage(exception);
            }
        }

        /// <summary>
        /// The inner message is appended only when it is non-blank and not already part of the
        /// outer one. For example, an outer "Connection failed" with an inner "timeout" yields the
        /// outer message with "timeout" between the recovery prefix and suffix.
        /// </summary>
        internal static string FlattenMessage(Exception exception)
        {
            var message = exception.Message;
            if (exception.InnerException != null && !string.IsNullOrWhiteSpace(exception.InnerException.Message)
                && !message.Contains(exception.InnerException.Message))
                message += DatabaseText.MessageRecoveryPrefix + exception.InnerException.Message + DatabaseText.MessageRecoverySuffix;
            return message;
        }

        public Task<string> GetServerVersionAsync(IDbConnection connection, CancellationToken cancellation)
        {
            // The connection must be an OracleConnection, as returned by OpenConnectionAsync; any
            // other type fails the cast.
            return Task.FromResult(DatabaseText.ServerVersionPrefix + ((OracleConnection) connection).ServerVersion);
        }

        public static void ReleaseDriverResources()
        {
            // Clears every Oracle connection pool in the process, not only the pools of one
            // connection string.
            OracleConnection.ClearAllPools();
        }

        public void CancelCommand(IDbConnection connection, IDbCommand command)
        {
            // Only OracleCommand instances are cancelled; other command types, and the connection
            // argument, are ignored.
            var oracleCommand = command as OracleCommand;
            if (oracleCommand != null) oracleCommand.Cancel();
        }

        public Task<IReadOnlyList<DbObject>> ReadSystemObjectsAsync(IDbConnection connection, CancellationToken cancellation)
        {
            return SystemCatalog.ReadAsync(connection, DatabaseText.SystemObjects, cancellation);
        }

        public Task<ExecutionPlan> GetEstimatedPlanAsync(IDbConnection connection, string sql, CancellationToken cancellation)
        {
            return OraclePlan.GetAsync(connection, sql, cancellation);
        }

        public Task<TableDefinition> ReadTableAsync(IDbConnection connection, ObjectRef table, CancellationToken cancellation)
        {
            return OracleCatalogQueries.GetTableDefinitionAsync(connection, table, cancellation);
        }

        public Task<TableCheckResult> CheckAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken cancellation)
        {
            return OracleCatalogQueries.CheckTableAsync(connection, statements, timeoutSeconds, cancellation);
        }

        public Task<ApplyResult> ApplyAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options, IProgress<ApplyProgress> progress, CancellationToken cancellation)
        {
            return OracleCatalogQueries.ApplyStatementsAsync(connection, statements, options, progress, cancellation);
        }

        public Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation)
        {
            return OracleCatalogQueries.EstimateRowsAsync(connection, table, timeoutSeconds, cancellation);
        }

        public Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation)
        {
            return OracleCatalogQueries.CountRowsAsync(connection, table, timeoutSeconds, cancellation);
        }

        public Task<CountResult> CountNullsAsync(IDbConnection connection, ObjectRef table, string column, int timeoutSeconds, CancellationToken cancellation)
        {
            return OracleCatalogQueries.CountRowsWhereAsync(connection, table, column, timeoutSeconds, cancellation);
        }

        /// <summary>
        /// Returns null for any exception that is not an OracleException, so callers can handle
        /// those in their own way. Code is the prefix plus the number padded to five digits, so 942
        /// becomes "00942" after the prefix.
        /// </summary>
        public ProviderError DescribeError(Exception exception)
        {
            var oracle = exception as OracleException;
            if (oracle == null) return null;
            var line = 0;
            if (oracle.Number == 6550)
            {
                var match = System.Text.RegularExpressions.Regex.Match(oracle.Message ?? string.Empty, @"line (\d+), column \d+");
                if (match.Success) line = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            }
            return new ProviderError
            {
                Code = DatabaseText.OracleErrorCodePrefix + oracle.Number.ToString("D5", CultureInfo.InvariantCulture),
                Message = oracle.Message,
                Severity = string.Empty,
                Line = line
            };
        }
    }
}
