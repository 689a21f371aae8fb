using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.CommonCode;
using TalnoTo.Models;

namespace TalnoTo.App.Providers
{
    /// <summary>
    /// Provider-routed <see cref="IDatabaseService"/>: resolves the session's
    /// dialect and connection through the factory so no query/export caller
    /// hardcodes one engine.
    /// </summary>
    public class DatabaseService : IDatabaseService
    {
        private readonly ProviderCatalog providers;
        private readonly Func<ConnectionRef, ProviderConnection> resolve;
        private readonly IMetadataService metadata;

        public DatabaseService(
            ProviderCatalog providers,
            Func<ConnectionRef, ProviderConnection> resolve,
            IMetadataService metadata)
        {
            this.providers = providers;
            this.resolve = resolve;
            this.metadata = metadata;
        }

        public ISqlDialect GetDialect(ConnectionType type) => providers.Get(type).Dialect;

        /// <summary>
        /// Open the session's connection through its provider. A connect timeout
        /// bounds the open independently of the command timeout; a user cancel
        /// still propagates as <see cref="OperationCanceledException"/>.
        /// </summary>
        public async Task<IDbConnection> OpenConnectionAsync(
            ConnectionRef connection, CancellationToken cancellation = default)
        {
            var provider = providers.Get(connection.Type);
            var configured = resolve(connection);
            int seconds = configured.ConnectTimeoutSeconds;
            // The bounded source is disposed once the open completes, so the connect deadline
            // never applies to commands later run on the returned connection.
            using (var bounded = CancellationTokenSource.CreateLinkedTokenSource(cancellation))
            {
                // A connect timeout of zero or less leaves the open bounded only by the caller's
                // token.
                if (seconds > 0) bounded.CancelAfter(TimeSpan.FromSeconds(seconds));
                try
                {
                    return await provider.OpenConnectionAsync(configured, bounded.Token)
                        .ConfigureAwait(false);
                }
                catch (Exception) when (!cancellation.IsCancellationRequested
                    && bounded.IsCancellationRequested)
                {
                    // The bounded source fired but the caller did not cancel,
                    // so this is the connect timeout, not a user cancel.
                    throw new TimeoutException(StringTable.GetString2538()
                        + connection.ConnectionName + StringTable.GetString2539() + seconds + StringTable.kv());
                }
            }
        }

        public async Task<DataTable> QueryAsync(
            ConnectionRef connection, string sql, CancellationToken cancellation = default)
        {
            var table = new DataTable();
            await ExecuteCoreAsync(connection, sql, cancellation, cmd =>
            {
                // The reader is disposed before the command and connection. The returned 0 is
                // ignored by QueryAsync.
                using (var reader = cmd.ExecuteReader()) table.Load(reader);
                return 0;
            }).ConfigureAwait(false);
            return table;
        }

        public async Task<int> ExecuteAsync(
            ConnectionRef connection, string sql, CancellationToken cancellation = default)
        {
            int affected = await ExecuteCoreAsync(connection, sql, cancellation,
                cmd => cmd.ExecuteNonQuery()).ConfigureAwait(false);

            // DDL that alters a catalog table (create/alter/drop of tables,
            // views, procedures, functions, schemas/objects) invalidates the
            // session's cached metadata so explorer/Intellisense refresh.
            var provider = providers.Get(connection.Type);
            // This check runs only after a successful execute; a thrown error skips invalidation.
            // It does not depend on the affected count, which DDL does not reliably report.
            if (HasSchemaChange(provider.Dialect, sql))
            {
                metadata.Invalidate(connection);
            }
            return affected;
        }

        /// <summary>
        /// Open a dedicated connection, create a command with the configured
        /// timeout and linked cancellation, run the body, and tear both down.
        /// </summary>
        private async Task<int> ExecuteCoreAsync(
            ConnectionRef connection,
            string sql,
            CancellationToken cancellation,
            Func<IDbCommand, int> body)
        {
            var provider = providers.Get(connection.Type);
            // Each call opens its own connection and disposes it when the body returns, so the
            // body must fully consume any results before returning.
            using (var open = await OpenConnectionAsync(connection, cancellation).ConfigureAwait(false))
            using (var command = open.CreateCommand())
            {
                int timeoutSeconds = AppTimeouts.Command;
                command.CommandText = sql;
                // Provider command timeout is a watchdog above the linked
                // cancellation: a normal user cancel still surfaces as
                // OperationCanceledException, while execution exceeding the
                // configured timeout surfaces as a timeout.
                command.CommandTimeout = timeoutSeconds > 0 ? timeoutSeconds + 5 : 0;

                bool notCancelled = false;
                using (var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellation))
                {
                    // The deadline and the caller's cancel both interrupt the
                    // in-flight command through the provider.
                    if (timeoutSeconds > 0)
                        linked.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                    using (linked.Token.Register(() =>
                    {
                        notCancelled = !cancellation.IsCancellationRequested;
                        // An interrupt failure is swallowed so it does not escape into whichever
                        // thread triggered the cancel. The check after the body still reports it
                        // as a cancel or timeout.
                        try
                        {
                            provider.CancelCommand(open, command);
                        }
                        catch (Exception)
                        {
                        }
                    }))
                    {
                        try
                        {
                            // Driver I/O is synchronous: block a worker, never the UI
                            // message loop. The registered cancel unblocks a blocked
                            // command when the deadline or the caller's cancel fires.
                            int result = await Task.Run(() => body(command), CancellationToken.None)
                                .ConfigureAwait(false);
                            // The body can return after the cancel fired if the interrupt did not
                            // take effect in time. Its result is then discarded, and the caller's
                            // cancel is checked before the deadline so a user cancel wins when
                            // both happened.
                            if (linked.IsCancellationRequested)
                            {
                                if (cancellation.IsCancellationRequested)
                                    throw new OperationCanceledException(cancellation);
                                throw new TimeoutException(
                                    StringTable.GetString2540() + timeoutSeconds + StringTable.GetString2541());
                            }
                            return result;
                        }
                        catch (Exception) when (linked.IsCancellationRequested)
                        {
                            if (cancellation.IsCancellationRequested)
                            {
                                throw new OperationCanceledException(cancellation);
                            }
                            throw new TimeoutException(
                                StringTable.GetString2540() + timeoutSeconds + StringTable.GetString2541());
                        }
                        finally
                        {
                            GC.KeepAlive(notCancelled);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Interrupt a session's in-flight command through the connection's
        /// provider.
        /// </summary>
        public void CancelCommand(ConnectionRef connection, IDbConnection open, IDbCommand command)
        {
            providers.Get(connection.Type).CancelCommand(open, command);
        }

        /// <summary>
        /// Subscribe to provider server messages for the session. Providers that
        /// surface no messages return a no-op disposable.
        /// </summary>
        public IDisposable ListenForMessages(
            ConnectionRef connection, IDbConnection open, Action<ProviderMessage> callback)
        {
            if (providers.Get(connection.Type) is IProviderMessages messages)
                return messages.ListenForMessages(open, callback);
            return new ActionDisposable(null);
        }

        /// <summary>
        /// Map a thrown error into a clear message for the connection's provider.
        /// Returns null when the provider has no provider-aware mapping, so the
        /// caller keeps its existing handling.
        /// </summary>
        public ProviderError DescribeError(ConnectionType type, Exception exception)
        {
            return providers.Get(type) is IProviderErrors errors
                ? errors.DescribeError(exception) : null;
        }

        /// <summary>
        /// Ask the provider for an engine-labeled estimated execution plan of the
        /// batch. The connection is opened and closed here.
        /// </summary>
        public async Task<ExecutionPlan> GetEstimatedPlanAsync(
            ConnectionRef connection, string sql, CancellationToken cancellation = default)
        {
            var provider = providers.Get(connection.Type);
            // An unsupported provider is rejected before any connection is opened.
            if (!(provider is IProviderPlan plans))
                throw new NotSupportedException(StringTable.ll()
                    + provider.DisplayName + StringTable.GetString2537());
            using (var open = await OpenConnectionAsync(connection, cancellation).ConfigureAwait(false))
            {
                var plan = await plans.GetEstimatedPlanAsync(open, sql, cancellation)
                    .ConfigureAwait(false);
                // Only fields the provider left null are filled; values the provider set are kept.
                if (plan.Engine == null) plan.Engine = provider.DisplayName;
                if (plan.Sql == null) plan.Sql = sql;
                return plan;
            }
        }

        /// <summary>
        /// The provider-layer table-design surface, or null when the provider
        /// does not implement <see cref="IProviderTableDesign"/>.
        /// </summary>
        public IProviderTableDesign GetTableDesign(ConnectionType type)
        {
            return providers.Get(type) as IProviderTableDesign;
        }

        /// <summary>
        /// True when the batch/statement text contains a DDL statement that
        /// changes a catalog table backing Intellisense/Explorer metadata.
        /// </summary>
        internal static bool HasSchemaChange(ISqlDialect dialect, string sql)
        {
            foreach (var batch in SqlText.SplitBatches(sql, dialect.BatchSeparator))
            {
                foreach (var statement in batch.Split(';'))
                {
                    // The first statement the dialect reports as a schema change ends the scan.
                    if (dialect.IsSchemaChange(statement)) return true;
                }
            }
            return false;
        }
    }
}
