/*
 * Connects PostgreSQL to the application's provider interfaces through Npgsql. Connections are
 * opened from a connection string rewritten with the configured timeouts. Several members cast or
 * convert the IDbConnection back to NpgsqlConnection, so they expect connections made by
 * OpenConnectionAsync. Plan, system-object, table-design and row-count work is passed on to
 * PostgreSqlPlan, SystemCatalog and PostgreSqlSchema.SchemaReader. The provider itself holds a
 * schema reader and a dialect per instance, plus capability flags shared by all instances. Server
 * errors and notices are translated from Npgsql types into ProviderError and ProviderMessage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Npgsql;

namespace TalnoTo.Providers.PostgreSql
{
    public sealed class PostgreSqlProvider : IDatabaseProvider, IProviderLogo, IProviderMessages, IProviderErrors, IProviderPlan, IProviderSystemObjects, IProviderTableDesign, IProviderRowEstimate
    {
        public byte[] LogoPng
        {
            // ResourceBytes.Read is called on every get, and nothing is cached in this class.
            get { return ResourceBytes.Read(typeof(PostgreSqlProvider).Assembly, "TalnoTo.Providers.PostgreSql.Assets.elephant.png"); }
        }

        public Rectangle? SymbolCrop
        {
            get { return null; }
        }

        public ConnectionType Type
        {
            get { return ConnectionType.PostgreSql; }
        }

        public string DisplayName
        {
            get { return "PostgreSQL"; }
        }

        /// <summary>
        /// Each provider instance gets its own reader and dialect, while the capabilities below are
        /// static and shared by every instance.
        /// </summary>
        private readonly PostgreSqlSchemaReader schema = new PostgreSqlSchemaReader();
        private readonly PostgreSqlDialect dialect = new PostgreSqlDialect();
        private static readonly ProviderCapabilities capabilities = new ProviderCapabilities(true, true, Capability.ResultStreaming | Capability.Explain | Capability.Transactions | Capability.DdlObjectTypes | Capability.Locks | Capability.Sequences | Capability.Routines | Capability.Partitions | Capability.Triggers | Capability.Inheritance | Capability.EditData);

        public ProviderCapabilities Capabilities
        {
            get { return capabilities; }
        }

        public ISchemaReader Schema
        {
            get { return schema; }
        }

        public ISqlDialect Dialect
        {
            get { return dialect; }
        }

        public ConnectionEditor CreateConnectionEditor()
        {
            return new PostgreSqlEditor();
        }

        internal static string BuildConnectionString(string connectionString, int connectTimeoutSeconds, int commandTimeoutSeconds)
        {
            // The given string is parsed first, so its own settings survive unless overridden
            // below.
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(connectionString);
            // A timeout of zero or less keeps whatever Timeout the string already had. The command
            // timeout is always written. For example, ("Host=db", 15, 30) gives Timeout 15 and
            // Command Timeout 30, and a command timeout of -5 becomes 0.
            if (connectTimeoutSeconds > 0) builder.Timeout = connectTimeoutSeconds;
            builder.CommandTimeout = Math.Max(0, commandTimeoutSeconds);
            return builder.ConnectionString;
        }

        public async Task<IDbConnection> OpenConnectionAsync(ProviderConnection connection, CancellationToken cancellation)
        {
            // The connection is created outside the try so that the catch can dispose it.
            NpgsqlConnection result = new NpgsqlConnection(BuildConnectionString(connection.ConnectionString, connection.ConnectTimeoutSeconds, connection.CommandTimeoutSeconds));
            try
            {
                await result.OpenAsync(cancellation).ConfigureAwait(false);
                return result;
            }
            catch
            {
                // If opening fails or is cancelled, the unopened connection is disposed before the
                // exception is rethrown, so the caller never gets a half-built connection.
                result.Dispose();
                throw;
            }
        }

        public async Task<String> TestConnectionAsync(ProviderConnection connection, CancellationToken cancellation)
        {
            try
            {
                // The test connection is disposed as soon as the message has been built.
                using (IDbConnection opened = await OpenConnectionAsync(connection, cancellation).ConfigureAwait(false))
                {
                    NpgsqlConnection npgsql = (NpgsqlConnection)opened;
                    // The cast holds because OpenConnectionAsync always returns an
                    // NpgsqlConnection.
                    return "Connected to " + npgsql.Host + ":" + npgsql.Port + " - PostgreSQL " + npgsql.PostgreSqlVersion + ", database " + npgsql.Database + ".";
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported as text, not thrown. This catch must stay before the
                // general one, which would otherwise also catch it and report it as a failure.
                return "The connection test was cancelled.";
            }
            catch (Exception ex)
            {
                return "Connection failed: " + PostgreSqlProvider.FormatExceptionMessage(ex);
            }
        }

        internal static string FormatExceptionMessage(Exception exception)
        {
            // The walk goes down the inner exceptions only while the current one is an
            // NpgsqlException, not a PostgresException, and has a blank message.
            Exception current = exception;
            while (current.InnerException != null && current is NpgsqlException && !(current is PostgresException) && string.IsNullOrWhiteSpace(current.Message))
                current = current.InnerException;
            string message = current.Message;
            // Only the outer exception's direct inner message is added, and only if it is not
            // already part of the text. For example, "Failed to connect" with an inner "Connection
            // refused" gives "Failed to connect (Connection refused)". After a walk to that inner
            // exception, the text already contains it, so nothing is added.
            if (exception.InnerException != null && !message.Contains(exception.InnerException.Message))
                message = message + " (" + exception.InnerException.Message + ")";
            return message;
        }

        public Task<string> GetServerVersionAsync(IDbConnection connection, CancellationToken cancellation)
        {
            // No server round trip is made: the version is read from the open connection and the
            // token is not checked. A connection of any other type fails the cast.
            return Task.FromResult("PostgreSQL " + ((NpgsqlConnection)connection).PostgreSqlVersion);
        }

        public void CancelCommand(IDbConnection connection, IDbCommand command)
        {
            // Commands that are not NpgsqlCommand are ignored without error.
            NpgsqlCommand npgsql = command as NpgsqlCommand;
            if (npgsql != null) npgsql.Cancel();
        }

        public Task<IReadOnlyList<DbObject>> ReadSystemObjectsAsync(IDbConnection connection, CancellationToken cancellation)
        {
            // Runs the dialect's system-object query through SystemCatalog.
            return SystemCatalog.ReadAsync(connection, PostgreSqlDialect.SystemObjectsQuery, cancellation);
        }

        public Task<ExecutionPlan> GetEstimatedPlanAsync(IDbConnection connection, string sql, CancellationToken cancellation)
        {
            return PostgreSqlPlan.GetAsync(connection, sql, cancellation);
        }

        public IDisposable ListenForMessages(IDbConnection connection, Action<ProviderMessage> callback)
        {
            NpgsqlConnection npgsql = connection as NpgsqlConnection;
            // A connection of another type gets an ActionDisposable built with null and no
            // subscription, so no callbacks ever arrive.
            if (npgsql == null) return new ActionDisposable(null);
            NoticeEventHandler handler = delegate(object sender, NpgsqlNoticeEventArgs args)
            {
                // Only a severity equal to "WARNING", ignoring case, sets IsWarning; every other
                // severity is reported as a plain message.
                callback(new ProviderMessage { Text = args.Notice.MessageText, IsWarning = string.Equals(args.Notice.Severity, "WARNING", StringComparison.OrdinalIgnoreCase) });
            };
            npgsql.Notice += handler;
            // The caller must dispose the result to unsubscribe. The lambda removes the same
            // handler instance that was added.
            return new ActionDisposable(() => npgsql.Notice -= handler);
        }

        public Task<TableDefinition> ReadTableAsync(IDbConnection connection, ObjectRef table, CancellationToken cancellation)
        {
            // global:: makes the name resolve from the root namespace, not against names inside
            // TalnoTo.Providers.PostgreSql.
            return global::PostgreSqlSchema.SchemaReader.GetTableDefinitionAsync(connection, table, cancellation);
        }

        public Task<TableCheckResult> CheckAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken cancellation)
        {
            return global::PostgreSqlSchema.SchemaReader.CheckStatementsAsync(connection, statements, timeoutSeconds, cancellation);
        }

        public Task<ApplyResult> ApplyAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options, IProgress<ApplyProgress> progress, CancellationToken cancellation)
        {
            return global::PostgreSqlSchema.SchemaReader.ApplyStatementsAsync(connection, statements, options, progress, cancellation);
        }

        public Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation)
        {
            return global::PostgreSqlSchema.SchemaReader.GetRowEstimateAsync(connection, table, timeoutSeconds, cancellation);
        }

        public Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation)
        {
            return global::PostgreSqlSchema.SchemaReader.CountRowsAsync(connection, table, timeoutSeconds, cancellation);
        }

        public Task<CountResult> CountNullsAsync(IDbConnection connection, ObjectRef table, string column, int timeoutSeconds, CancellationToken cancellation)
        {
            // The column is passed to CountFilteredRowsAsync, which decides which rows are
            // counted.
            return global::PostgreSqlSchema.SchemaReader.CountFilteredRowsAsync(connection, table, column, timeoutSeconds, cancellation);
        }

        public ProviderError DescribeError(Exception exception)
        {
            PostgresException postgres = exception as PostgresException;
            // Only server-reported PostgresException errors are described; any other exception,
            // null included, gives null.
            if (postgres == null) return null;
            return new ProviderError { Code = postgres.SqlState, Message = postgres.MessageText, Severity = postgres.Severity, Position = postgres.Position };
        }
    }
}
