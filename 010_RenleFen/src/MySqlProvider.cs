/*
 * Serves both MySQL and MariaDB from one class: the connection type fixed at construction picks
 * the logo, crop box, display name and the Sequences capability, and is handed to the schema
 * reader, dialect, connection editor and table reader. Connections are opened from the stored
 * connection string after the timeouts are applied, and the caller owns what is returned. Table
 * design, row counts, plans and system objects are passed on to static helpers along with the
 * caller's connection. Several members cast the connection to MySqlConnection, so they expect one
 * opened by OpenConnectionAsync.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Errors;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using MySqlConnector;

namespace TalnoTo.Providers.MySql;

/// <summary>MySQL / MariaDB provider — one class serving both connection types.</summary>
public sealed class MySqlProvider : IDatabaseProvider, IProviderLogo, IProviderMessages, IProviderErrors, IProviderPlan, IProviderSystemObjects, IProviderTableDesign, IProviderRowEstimate
{
    /// <summary>Boxes that crop each logo to just its glyph; MariaDB's artwork gets its own box.</summary>
    private static readonly Rectangle MySqlSymbolCrop = new Rectangle(146, 36, 110, 100);
    private static readonly Rectangle MariaDBSymbolCrop = new Rectangle(14, 28, 236, 160);

    /// <summary>
    /// Fixed for the instance's lifetime; every type-dependent member reads it rather than storing
    /// its own copy.
    /// </summary>
    private readonly ConnectionType _type;
    /// <summary>
    /// Built once per instance and returned by Schema, so all callers share the same reader for
    /// this connection type.
    /// </summary>
    private readonly MySqlSchemaReader _schema;
    private readonly MySqlDialect _dialect;

    /// <inheritdoc />
    public byte[] LogoPng => _type == ConnectionType.MariaDB
        ? ResourceBytes.Read(typeof(MySqlProvider).Assembly, "TalnoTo.Providers.MySql.Resources.MariaDB.png")
        : ResourceBytes.Read(typeof(MySqlProvider).Assembly, "TalnoTo.Providers.MySql.Resources.MySQL.png");

    /// <inheritdoc />
    public Rectangle? SymbolCrop => _type == ConnectionType.MariaDB ? MariaDBSymbolCrop : MySqlSymbolCrop;

    /// <summary>Binds a provider instance to one of the two connection types served.</summary>
    public MySqlProvider(ConnectionType type)
    {
        // Any other connection type is rejected here, so the rest of the class can treat "not
        // MariaDB" as meaning MySQL.
        if (type != ConnectionType.MySql && type != ConnectionType.MariaDB)
        {
            throw new ArgumentException("The MySQL provider serves only the MySql and MariaDB connection types.", nameof(type));
        }

        _type = type;
        _schema = new MySqlSchemaReader(type);
        _dialect = new MySqlDialect(type);
    }

    /// <inheritdoc />
    public ProviderCapabilities Capabilities => new ProviderCapabilities(true, false,
        Capability.TextGeneration | Capability.Validation | Capability.StatementAnalysis | Capability.StoredProcedures | Capability.ScalarFunctions
            | (_type == ConnectionType.MariaDB ? Capability.Sequences : Capability.None));

    /// <inheritdoc />
    public ConnectionType Type => _type;

    /// <inheritdoc />
    public string DisplayName => _type == ConnectionType.MariaDB ? "MariaDB" : "MySQL";

    /// <inheritdoc />
    public ISchemaReader Schema => _schema;

    /// <inheritdoc />
    public ISqlDialect Dialect => _dialect;

    /// <inheritdoc />
    public ConnectionEditor CreateConnectionEditor() => new MySqlEditor(_type);

    /// <summary>
    /// Applies the connection's timeouts to the stored connection string.
    /// <c>ConnectionTimeout</c> is set only when <paramref name="connectTimeoutSeconds"/> is positive;
    /// <c>DefaultCommandTimeout</c> is set from <paramref name="commandTimeoutSeconds"/>, never below zero.
    /// </summary>
    internal static string BuildConnectionString(string connectionString, int connectTimeoutSeconds, int commandTimeoutSeconds)
    {
        // Parsing the stored string keeps all of its other settings; only the two timeouts are
        // overwritten.
        MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(connectionString);
        // A zero or negative connect timeout leaves whatever the stored string already set.
        if (connectTimeoutSeconds > 0)
        {
            builder.ConnectionTimeout = (uint) connectTimeoutSeconds;
        }

        // Clamped because the property is unsigned; for example, -5 becomes 0 instead of wrapping
        // to a huge value in the cast.
        builder.DefaultCommandTimeout = (uint) Math.Max(0, commandTimeoutSeconds);
        return builder.ConnectionString;
    }

    /// <inheritdoc />
    public async Task<IDbConnection> OpenConnectionAsync(ProviderConnection connection, CancellationToken cancellation)
    {
        MySqlConnection open = new MySqlConnection(BuildConnectionString(connection.ConnectionString,
            connection.ConnectTimeoutSeconds, connection.CommandTimeoutSeconds));
        try
        {
            // ConfigureAwait(false) avoids resuming on the caller's context, since nothing after
            // the await needs it.
            await open.OpenAsync(cancellation).ConfigureAwait(false);
            // Ownership passes to the caller, who must dispose the connection.
            return open;
        }
        catch
        {
            // A failed or cancelled open still disposes the connection object before the exception
            // is rethrown unchanged.
            open.Dispose();
            throw;
        }
    }

    /// <inheritdoc cref="IDatabaseProvider.TestConnectionAsync" />
    public async Task<string> TestConnectionAsync(ProviderConnection connection, CancellationToken cancellation)
    {
        try
        {
            // The connection is only used to read server details and is disposed before the
            // message is returned.
            using (IDbConnection open = await OpenConnectionAsync(connection, cancellation).ConfigureAwait(false))
            {
                // The cast holds because OpenConnectionAsync only ever creates MySqlConnection.
                MySqlConnection mySqlConnection = (MySqlConnection) open;
                return $"Connected to {mySqlConnection.DataSource} ({DisplayName} {mySqlConnection.ServerVersion}, database \"{mySqlConnection.Database}\").";
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation gets its own message so it is not reported as a connection failure.
            return "Test cancelled.";
        }
        catch (Exception exception)
        {
            // Every other failure becomes text rather than an exception, so callers of the test
            // only ever receive a message.
            return "Could not connect: " + FlattenExceptionMessage(exception);
        }
    }

    /// <summary>Appends the inner exception's message in parentheses unless the outer message already contains it.</summary>
    internal static string FlattenExceptionMessage(Exception exception)
    {
        string message = exception.Message;
        // The inner message is added only when the outer one does not already contain it; for
        // example, outer "Unable to connect" with inner "Host not found" gives "Unable to connect
        // (Host not found)".
        if (exception.InnerException != null && !message.Contains(exception.InnerException.Message))
        {
            // Only one level of inner exception is flattened; deeper causes are not included.
            message += " (" + exception.InnerException.Message + ")";
        }

        return message;
    }

    /// <inheritdoc />
    public Task<string> GetServerVersionAsync(IDbConnection connection, CancellationToken cancellation)
        => Task.FromResult(DisplayName + " " + ((MySqlConnection) connection).ServerVersion);

    /// <inheritdoc />
    public void CancelCommand(IDbConnection connection, IDbCommand command)
    {
        // Commands of any other type are ignored without error.
        if (command is MySqlCommand mySqlCommand)
        {
            mySqlCommand.Cancel();
        }
    }

    /// <summary>Reads the system objects of MySQL's <c>mysql</c> catalog.</summary>
    public Task<IReadOnlyList<DbObject>> ReadSystemObjectsAsync(IDbConnection connection, CancellationToken cancellation)
        => SystemCatalog.ReadAsync(connection, SystemObjectsQuery, cancellation);

    /// <summary>The <c>mysql</c> catalog's tables and views with their columns, as <see cref="SystemCatalog"/> reads them.</summary>
    private const string SystemObjectsQuery = "SELECT c.TABLE_SCHEMA, c.TABLE_NAME, CASE WHEN t.TABLE_TYPE LIKE '%VIEW' THEN 'V' ELSE 'T' END,"
        + " c.COLUMN_NAME, c.COLUMN_TYPE, c.ORDINAL_POSITION FROM information_schema.COLUMNS c JOIN information_schema.TABLES t"
        + " ON t.TABLE_SCHEMA = c.TABLE_SCHEMA AND t.TABLE_NAME = c.TABLE_NAME WHERE c.TABLE_SCHEMA = 'mysql' ORDER BY c.TABLE_NAME, c.ORDINAL_POSITION";

    /// <inheritdoc />
    public Task<ExecutionPlan> GetEstimatedPlanAsync(IDbConnection connection, string sql, CancellationToken cancellation)
        => MySqlPlan.GetAsync(connection, sql, DisplayName, cancellation);

    /// <inheritdoc />
    public IDisposable ListenForMessages(IDbConnection connection, Action<ProviderMessage> callback)
    {
        if (connection is not MySqlConnection mySqlConnection)
        {
            // Returning a disposable even here lets callers always dispose the result without
            // checking the connection type.
            return new ActionDisposable(null);
        }

        // Declared as a local function so that the same delegate can be detached when the listener
        // is disposed.
        void Handler(object? sender, MySqlInfoMessageEventArgs args)
        {
            // One event can carry several server notes, and each is forwarded as its own message.
            foreach (MySqlError error in args.Errors)
            {
                // Only a level equal to "Warning", in any case, is flagged as a warning; every
                // other level is passed on unflagged.
                callback(new ProviderMessage { Text = error.Message, IsWarning = string.Equals(error.Level, "Warning", StringComparison.OrdinalIgnoreCase) });
            }
        }

        mySqlConnection.InfoMessage += Handler;
        // Disposing detaches the handler, so the callback stops receiving messages from this
        // connection.
        return new ActionDisposable(() => mySqlConnection.InfoMessage -= Handler);
    }

    /// <inheritdoc />
    public Task<TableDefinition> ReadTableAsync(IDbConnection connection, ObjectRef table, CancellationToken cancellation)
        => SchemaQueries.ReadTableAsync(connection, table, _type == ConnectionType.MariaDB, cancellation);

    /// <inheritdoc />
    public Task<TableCheckResult> CheckAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken cancellation)
        => SchemaQueries.CheckAsync(connection, statements, timeoutSeconds, cancellation);

    /// <inheritdoc />
    public Task<ApplyResult> ApplyAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options, IProgress<ApplyProgress>? progress, CancellationToken cancellation)
        => SchemaQueries.ApplyAsync(connection, statements, options, progress, cancellation);

    /// <inheritdoc />
    public Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation)
        => SchemaQueries.EstimateRowsAsync(connection, table, timeoutSeconds, cancellation);

    /// <inheritdoc />
    public Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation)
        => SchemaQueries.CountRowsAsync(connection, table, timeoutSeconds, cancellation);

    /// <inheritdoc />
    public Task<CountResult> CountNullsAsync(IDbConnection connection, ObjectRef table, string column, int timeoutSeconds, CancellationToken cancellation)
        => SchemaQueries.CountNullsAsync(connection, table, column, timeoutSeconds, cancellation);

    /// <inheritdoc />
    public ProviderError? DescribeError(Exception exception)
    {
        // Errors from other sources yield null, which tells the caller that this provider has no
        // details for them.
        if (exception is not MySqlException mySqlException)
        {
            return null;
        }

        Match position = Regex.Match(mySqlException.Message ?? string.Empty, @"[Ll]ine (\d+)");
        // Code holds the server's numeric error number as invariant-culture text, and Line falls
        // back to 0 when no line was found.
        return new ProviderError
        {
            Code = mySqlException.Number.ToString(CultureInfo.InvariantCulture),
            Message = mySqlException.Message,
            Severity = string.Empty,
            Line = position.Success ? int.Parse(position.Groups[1].Value, CultureInfo.InvariantCulture) : 0
        };
    }
}
