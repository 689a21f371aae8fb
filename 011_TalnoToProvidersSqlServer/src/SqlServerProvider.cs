/*
 * Connects the application to Microsoft SQL Server through the provider interfaces it implements.
 * Connections come from OpenConnectionAsync as SqlConnection objects, and the other session
 * methods cast the IDbConnection they receive back to SqlConnection or SqlCommand, so they expect
 * connections made by this class. Table design, checking, applying, row estimates and counts are
 * passed straight to SchemaQueries, plans to SqlServerPlan and system objects to SystemCatalog.
 * Server messages reach callers through an InfoMessage subscription that is returned as a
 * disposable, and SqlException errors are turned into a ProviderError chain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using TalnoTo.CommonCode;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using System.Data.SqlClient;
using SqlSchemaInspector;
using Strings;

namespace TalnoTo.Providers.SqlServer
{
    /// <summary>
    /// Microsoft SQL Server provider.
    /// </summary>
    public sealed class SqlServerProvider : IDatabaseProvider, IProviderLogo, IProviderMessages,
                                            IProviderErrors, IProviderPlan, IProviderSystemObjects,
                                            IProviderTableDesign, IProviderRowEstimate
    {
        /// <summary>
        /// Built once and shared by every instance; the two leading flags are passed as true and
        /// their meaning is set by ProviderCapabilities.
        /// </summary>
        private static readonly ProviderCapabilities Caps =
            new ProviderCapabilities(true, true,
                Capability.Coloring | Capability.Intellisense | Capability.Messages
                | Capability.Plan | Capability.ErrorPositioning | Capability.Spooling
                | Capability.Routines | Capability.Sequences | Capability.Synonyms | Capability.UserTypes);

        /// <summary>
        /// The property body runs on each read, so the embedded resource is read again every time
        /// the logo is requested.
        /// </summary>
        public byte[] LogoPng => ResourceBytes.Read(typeof(SqlServerProvider).Assembly, StringTable.CachedString311());

        /// <summary>The central symbol's area within the logo.</summary>
        public Rectangle? SymbolCrop => new Rectangle(90, 18, 140, 138);
        /// <summary>
        /// One reader and one dialect per provider instance; the Schema and Dialect properties hand
        /// out these same objects to all callers.
        /// </summary>
        private readonly SqlServerSchemaReader schemaReader = new SqlServerSchemaReader();
        private readonly SqlServerDialect dialect = new SqlServerDialect();

        /// <summary>Reads one table's full design; see SchemaQueries.</summary>
        public Task<TableDefinition> ReadTableAsync(IDbConnection connection, ObjectRef table,
            CancellationToken cancellation) =>
            SchemaQueries.GetTableDefinitionAsync(connection, table, cancellation);

        /// <summary>Verifies the statements; see SchemaQueries.</summary>
        public Task<TableCheckResult> CheckAsync(IDbConnection connection,
            IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken cancellation) =>
            SchemaQueries.CheckTableAsync(connection, statements, timeoutSeconds, cancellation);

        /// <summary>Runs the statements; see SchemaQueries.</summary>
        public Task<ApplyResult> ApplyAsync(IDbConnection connection,
            IReadOnlyList<ProviderStatement> statements, ApplyOptions options,
            System.IProgress<ApplyProgress> progress, CancellationToken cancellation) =>
            SchemaQueries.ApplyStatementsAsync(connection, statements, options, progress, cancellation);

        /// <summary>Estimates rows; see SchemaQueries.</summary>
        public Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef table,
            int timeoutSeconds, CancellationToken cancellation) =>
            SchemaQueries.GetRowEstimateAsync(connection, table, timeoutSeconds, cancellation);

        /// <summary>Counts rows; see SchemaQueries.</summary>
        public Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef table,
            int timeoutSeconds, CancellationToken cancellation) =>
            SchemaQueries.CountRowsAsync(connection, table, timeoutSeconds, cancellation);

        /// <summary>Counts NULLs; see SchemaQueries.</summary>
        public Task<CountResult> CountNullsAsync(IDbConnection connection, ObjectRef table,
            string column, int timeoutSeconds, CancellationToken cancellation) =>
            SchemaQueries.CountFilteredRowsAsync(connection, table, column, timeoutSeconds, cancellation);

        public ConnectionType Type => ConnectionType.SqlServer;
        public string DisplayName => "SQL Server";
        public ProviderCapabilities Capabilities => Caps;
        public ISchemaReader Schema => schemaReader;
        public ISqlDialect Dialect => dialect;
        public ConnectionEditor CreateConnectionEditor() => new SqlServerEditor();

        /// <summary>Opens one session.</summary>
        public async Task<IDbConnection> OpenConnectionAsync(ProviderConnection connection,
                                                             CancellationToken cancellation)
        {
            // The builder parses the stored string first, so a malformed connection string fails
            // here, before any SqlConnection exists.
            var builder = new SqlConnectionStringBuilder(connection.ConnectionString);
            // Only a positive timeout overrides the string; zero or a negative value keeps
            // whatever the connection string or driver default says.
            if (connection.ConnectTimeoutSeconds > 0) builder.ConnectTimeout = connection.ConnectTimeoutSeconds;

            var native = new SqlConnection(builder.ConnectionString);
            try
            {
                // On success the caller owns the open connection and must dispose it.
                await native.OpenAsync(cancellation).ConfigureAwait(false);
                return native;
            }
            catch
            {
                // A failed or canceled open would otherwise leave the unopened SqlConnection
                // undisposed; the bare throw rethrows the original exception with its stack.
                native.Dispose();
                throw;
            }
        }

        /// <summary>Opens and reads server name, version, and current database.</summary>
        public async Task<string> TestConnectionAsync(ProviderConnection connection, CancellationToken cancellation)
        {
            try
            {
                // The session is disposed as soon as the three properties have been read, because
                // it is only needed for the test.
                using (var native = await OpenConnectionAsync(connection, cancellation).ConfigureAwait(false))
                {
                    var sql = (SqlConnection)native;
                    return "Connected to " + sql.DataSource + " (" + sql.ServerVersion + "), database "
                           + sql.Database + ".";
                }
            }
            catch (OperationCanceledException)
            {
                // OperationCanceledException also catches TaskCanceledException, so a canceled
                // token gives this fixed text instead of an exception.
                return "Canceled";
            }
            catch (System.Exception ex)
            {
                // Every other failure, including a malformed connection string or a login error,
                // comes back as text, so a caller of this method sees no exceptions.
                return "Failed: " + ex.Message;
            }
        }

        /// <summary>Reads @@VERSION for the session.</summary>
        public async Task<string> GetServerVersionAsync(IDbConnection connection, CancellationToken cancellation)
        {
            // The casts throw InvalidCastException for any connection not opened by this provider.
            using (IDbCommand command = ((SqlConnection)connection).CreateCommand())
            {
                command.CommandText = "SELECT @@VERSION";
                var value = await ((SqlCommand)command).ExecuteScalarAsync(cancellation)
                                                       .ConfigureAwait(false);
                // Convert.ToString gives an empty string for null or DBNull, so an empty result
                // still reads as "SQL Server " with nothing after it.
                return "SQL Server " + Convert.ToString(value);
            }
        }

        /// <summary>Cancels server-side execution (Query Cancel semantics).</summary>
        public void CancelCommand(IDbConnection connection, IDbCommand command)
        {
            // Commands of any other type are ignored without error.
            if (command is SqlCommand sql) sql.Cancel();
        }

        /// <summary>Lists the engine's own tables and views (sys.system_objects) with their columns.</summary>
        public Task<IReadOnlyList<DbObject>> ReadSystemObjectsAsync(IDbConnection connection,
            CancellationToken cancellation)
        {
            return SystemCatalog.ReadAsync(connection, StringTable.CachedString313(), cancellation);
        }

        /// <summary>PRINT and informational messages raised by the session.</summary>
        public IDisposable ListenForMessages(IDbConnection connection, System.Action<ProviderMessage> callback)
        {
            // No handler is attached for a connection of another type; the returned
            // ActionDisposable carries no action.
            if (!(connection is SqlConnection sql)) return new ActionDisposable(null);
            SqlInfoMessageEventHandler handler = delegate (object sender, SqlInfoMessageEventArgs args)
            {
                // One InfoMessage event can carry several SqlError entries, and each becomes its
                // own message; a PRINT arrives with class 0 and so is not a warning, while class
                // 11 and above is.
                foreach (SqlError error in args.Errors)
                    callback(new ProviderMessage
                    {
                        Text = error.Message,
                        IsWarning = error.Class > 10
                    });
            };
            sql.InfoMessage += handler;
            // Disposing removes the same handler instance; until then the closure stays attached
            // to the connection and keeps calling the callback.
            return new ActionDisposable(delegate { sql.InfoMessage -= handler; });
        }

        /// <summary>Maps a SqlException to a provider error with 1-based line info.</summary>
        public ProviderError DescribeError(System.Exception exception)
        {
            // Returns null for non-SQL exceptions so the caller can fall back to its own handling.
            if (!(exception is SqlException ex)) return null;

            // The SqlErrorCollection is copied into a List so FindAll can filter it.
            var all = new List<SqlError>();
            foreach (SqlError error in ex.Errors) all.Add(error);

            // Report the errors above class 10; fall back to the full list.
            var reported = all.FindAll(delegate (SqlError e) { return e.Class > 10; });
            // For example, classes 0 and 16 report only the class 16 error, while a batch with
            // only class 0 entries reports all of them.
            if (reported.Count == 0) reported = all;
            // Reached only when the exception holds no SqlError entries, so the exception's own
            // number, class, state and line are used.
            if (reported.Count == 0)
                return new ProviderError
                {
                    Code = ex.Number.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Message = ex.Message,
                    Severity = "Class " + ex.Class + ", state " + ex.State,
                    Line = ex.LineNumber   // SqlException carries the batch line directly
                };

            // The first reported error is the primary one; each later error is added to its
            // Additional list in server order.
            var first = Describe(reported[0]);
            for (int i = 1; i < reported.Count; i++) first.Additional.Add(Describe(reported[i]));
            return first;
        }

        /// <summary>
        /// Number is formatted with the invariant culture so a code such as 1205 never gains a
        /// group separator; LineNumber is the line within the batch as reported by the server.
        /// </summary>
        private static ProviderError Describe(SqlError error)
        {
            return new ProviderError
            {
                Code = error.Number.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Message = error.Message,
                Severity = "Class " + error.Class + ", state " + error.State,
                Line = error.LineNumber
            };
        }

        /// <summary>Returns the graphical SHOWPLAN XML for the statement.</summary>
        public Task<ExecutionPlan> GetEstimatedPlanAsync(IDbConnection connection, string sql,
                                                         CancellationToken cancellation)
        {
            // The plan is fetched by SqlServerPlan on the caller's connection.
            return SqlServerPlan.GetAsync(connection, sql, cancellation);
        }
    }
}
