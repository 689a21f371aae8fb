/*
 * Acts as the SQLite database provider, opening connections through Microsoft.Data.Sqlite, testing
 * them, reading the engine version, listing a fixed catalog of system objects and turning
 * SqliteException into provider errors. Table reads, checks, applies and row counts go to a shared
 * schema reader and to DatabaseCommands helpers. Blocking calls run inside Task.Run so callers can
 * await them. The constructor loads the native SQLite runtime before any connection is opened.
 * TestConnectionAsync opens a connection with OpenConnectionAsync and then passes it to
 * GetServerVersionAsync.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Interop;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Microsoft.Data.Sqlite;
namespace TalnoTo.Providers.SQLite;
public sealed class SqliteProvider : IDatabaseProvider, IProviderLogo, IProviderErrors, IProviderPlan, IProviderSystemObjects, IProviderTableDesign, IProviderRowEstimate
{
    public byte[] LogoPng => ResourceBytes.Read(typeof(SqliteProvider).Assembly, StringTable.StringResources.GetString193());
    public Rectangle? SymbolCrop => null;
    /// <summary>
    /// A single static capability set that every instance shares.
    /// </summary>
    static readonly ProviderCapabilities capabilities = new ProviderCapabilities(true, false, Capability.Completion | Capability.Guard | Capability.Script);
    /// <summary>
    /// The Schema property and ReadTableAsync both use this one reader instance.
    /// </summary>
    readonly SqliteSchemaReader schemaReader = new SqliteSchemaReader();
    readonly SqliteDialect dialect = new SqliteDialect();
    /// <summary>
    /// Runs before any instance member can be used, so the native library is loaded before the
    /// first connection opens.
    /// </summary>
    public SqliteProvider() => SqliteRuntime.EnsureNativeLoaded();
    /// <summary>
    /// The reader is synchronous, so Task.Run moves it off the caller's thread, and the token is
    /// also passed into the reader itself.
    /// </summary>
    public Task<TableDefinition> ReadTableAsync(IDbConnection connection, ObjectRef table, CancellationToken cancellation) => Task.Run<TableDefinition>(() => schemaReader.ReadTableDefinition(connection, table, cancellation), cancellation);
    public Task<TableCheckResult> CheckAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken cancellation) => DatabaseCommands.CheckTablesAsync(connection, statements, timeoutSeconds, cancellation);
    public Task<ApplyResult> ApplyAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options, IProgress<ApplyProgress> progress, CancellationToken cancellation) => DatabaseCommands.ApplyStatementsAsync(connection, statements, options, progress, cancellation);
    public Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation) => DatabaseCommands.EstimateRowsAsync(connection, table, timeoutSeconds, cancellation);
    public Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation) => DatabaseCommands.CountRowsAsync(connection, table, timeoutSeconds, cancellation);
    /// <summary>
    /// Counting nulls uses the filtered-row count for the given column.
    /// </summary>
    public Task<CountResult> CountNullsAsync(IDbConnection connection, ObjectRef table, string column, int timeoutSeconds, CancellationToken cancellation) => DatabaseCommands.CountFilteredRowsAsync(connection, table, column, timeoutSeconds, cancellation);
    public ConnectionType Type => ConnectionType.SQLite;
    public string DisplayName => StringTable.StringResources.GetString173();
    public ProviderCapabilities Capabilities => capabilities;
    public ISchemaReader Schema => schemaReader;
    public ISqlDialect Dialect => dialect;
    public ConnectionEditor CreateConnectionEditor() => new SqliteEditor();
    public Task<IDbConnection> OpenConnectionAsync(ProviderConnection connection, CancellationToken cancellation) => Task.Run<IDbConnection>(() =>
    {
        // Cancellation is checked before any parsing or file access takes place.
        cancellation.ThrowIfCancellationRequested();
        SqliteConnectionStringBuilder sqliteConnectionStringBuilder = new SqliteConnectionStringBuilder(connection.ConnectionString);
        // A database counts as in-memory when its data source matches a string-table name
        // (case-insensitive) or its mode is Memory, and such a database has no file to check.
        bool inMemory = string.Equals(sqliteConnectionStringBuilder.DataSource, StringTable.StringResources.GetString159(), StringComparison.OrdinalIgnoreCase) || sqliteConnectionStringBuilder.Mode == SqliteOpenMode.Memory;
        // Unless the lowercased connection string contains a string-table marker, a missing file
        // throws here; for example, a data source pointing at an absent file fails before SQLite
        // is ever asked to open it.
        if (!inMemory && !connection.ConnectionString.ToLowerInvariant().Contains(StringTable.StringResources.GetString317()) && !File.Exists(sqliteConnectionStringBuilder.DataSource)) throw new FileNotFoundException(StringTable.StringResources.GetString318() + sqliteConnectionStringBuilder.DataSource + StringTable.StringResources.GetString319());
        // Under the same conditions, ReadWrite mode replaces the builder's default, so Open will
        // not create a new database file.
        if (!inMemory && !connection.ConnectionString.ToLowerInvariant().Contains(StringTable.StringResources.GetString317())) sqliteConnectionStringBuilder.Mode = SqliteOpenMode.ReadWrite;
        // A zero or negative timeout leaves the builder's default timeout unchanged.
        if (connection.CommandTimeoutSeconds > 0) sqliteConnectionStringBuilder.DefaultTimeout = connection.CommandTimeoutSeconds;
        // Pooling is turned off unless the connection string contains another marker, so disposing
        // the connection does not hand it back to a pool.
        if (!connection.ConnectionString.ToLowerInvariant().Contains(StringTable.StringResources.GetString320())) sqliteConnectionStringBuilder.Pooling = false;
        SqliteConnection sqliteConnection = new SqliteConnection(sqliteConnectionStringBuilder.ConnectionString);
        try
        {
            // On success the caller owns the open connection and is responsible for disposing it.
            sqliteConnection.Open();
            return sqliteConnection;
        }
        catch
        {
            // If Open fails, the connection is disposed before the exception is rethrown to the
            // awaiting caller.
            sqliteConnection.Dispose();
            throw;
        }
    }, cancellation);
    public async Task<string> TestConnectionAsync(ProviderConnection connection, CancellationToken cancellation)
    {
        // Every failure is turned into a returned message, so this method never lets an exception
        // escape.
        try
        {
            using IDbConnection db = await OpenConnectionAsync(connection, cancellation).ConfigureAwait(false);
            // The version is read on the same connection, and the using declaration disposes that
            // connection afterwards.
            string version = await GetServerVersionAsync(db, cancellation).ConfigureAwait(false);
            return string.Concat(StringTable.StringResources.GetString321(), version, StringTable.StringResources.GetString4());
        }
        catch (OperationCanceledException)
        {
            // Cancellation gets its own fixed message, separate from the message built for other
            // errors.
            return StringTable.StringResources.GetString322();
        }
        catch (Exception ex)
        {
            return string.Concat(StringTable.StringResources.GetString323(), ex.Message);
        }
    }
    public Task<string> GetServerVersionAsync(IDbConnection connection, CancellationToken cancellation) => Task.Run<string>(() =>
    {
        using IDbCommand dbCommand = connection.CreateCommand();
        dbCommand.CommandText = StringTable.StringResources.GetString207();
        // Convert.ToString turns a null scalar into an empty string, so the result is then just
        // the prefix.
        return StringTable.StringResources.GetString206() + Convert.ToString(dbCommand.ExecuteScalar());
    }, cancellation);
    public void CancelCommand(IDbConnection connection, IDbCommand command)
    {
        // The call only happens when the connection is a SqliteConnection with a handle;
        // sqlite3_interrupt stops whatever statement is running on that handle.
        if (connection is SqliteConnection { Handle: not null } sqliteConnection) SQLitePCL.raw.sqlite3_interrupt(sqliteConnection.Handle);
    }
    public Task<IReadOnlyList<DbObject>> ReadSystemObjectsAsync(IDbConnection connection, CancellationToken cancellation)
    {
        List<SystemColumnRow> rows = new List<SystemColumnRow>();
        // Each of these four tables gets the same five columns, which gives 20 rows.
        string[] tables = new string[4] { StringTable.StringResources.GetString194(), StringTable.StringResources.GetString195(), StringTable.StringResources.GetString196(), StringTable.StringResources.GetString197() };
        foreach (string table in tables)
        {
            // The ordinal restarts for each table, so columns are numbered 1 to 5 within every
            // table.
            int ordinal = 0;
            string[] columns = new string[5] { StringTable.StringResources.GetString198(), StringTable.StringResources.GetString0(), StringTable.StringResources.GetString199(), StringTable.StringResources.GetString200(), StringTable.StringResources.GetString201() };
            foreach (string column in columns)
            {
                rows.Add(new SystemColumnRow
                {
                    Name = table,
                    Column = column,
                    NativeType = ((!(column == StringTable.StringResources.GetString200())) ? StringTable.StringResources.GetString202() : StringTable.StringResources.GetString203()),
                    Ordinal = ++ordinal
                });
            }
        }
        // A fifth object with two columns, numbered 1 and 2, brings the total to 22 rows.
        rows.Add(new SystemColumnRow
        {
            Name = StringTable.StringResources.GetString204(),
            Column = StringTable.StringResources.GetString0(),
            NativeType = StringTable.StringResources.GetString202(),
            Ordinal = 1
        });
        rows.Add(new SystemColumnRow
        {
            Name = StringTable.StringResources.GetString204(),
            Column = StringTable.StringResources.GetString205(),
            NativeType = StringTable.StringResources.GetString203(),
            Ordinal = 2
        });
        // The catalog is built without running any query and is returned as a completed task.
        return Task.FromResult<IReadOnlyList<DbObject>>(SystemCatalog.Build(rows));
    }
    public Task<ExecutionPlan> GetEstimatedPlanAsync(IDbConnection connection, string sql, CancellationToken cancellation) => SqlitePlan.GetAsync(connection, sql, cancellation);
    /// <summary>
    /// Exceptions that are not SqliteException map to null, and for SQLite errors the code is the
    /// numeric SQLite error code as text, with an empty severity.
    /// </summary>
    public ProviderError? DescribeError(Exception exception) => exception is not SqliteException ex ? null : new ProviderError
    {
        Code = ex.SqliteErrorCode.ToString(),
        Message = ex.Message,
        Severity = string.Empty
    };
}
