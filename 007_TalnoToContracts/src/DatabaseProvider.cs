using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// One database engine as the host sees it: which connection type it serves, how to open
    /// and test a connection, its schema reader and its SQL dialect.
    ///
    /// Optional capabilities are separate add-on interfaces that the host tests for with
    /// <c>is</c>/<c>as</c>: <see cref="IProviderLogo"/>, <see cref="IProviderMessages"/>,
    /// <see cref="IProviderErrors"/>, <see cref="IProviderPlan"/>,
    /// <see cref="IProviderSystemObjects"/>, <see cref="IProviderTableDesign"/> and
    /// <see cref="IProviderRowEstimate"/>.
    /// </summary>
    public interface IDatabaseProvider
    {
        /// <summary>The connection type this provider serves; the first provider to claim a type keeps it.</summary>
        ConnectionType Type { get; }

        /// <summary>The engine's name as shown to the user, e.g. "PostgreSQL".</summary>
        string DisplayName { get; }

        ProviderCapabilities Capabilities { get; }

        ISchemaReader Schema { get; }

        ISqlDialect Dialect { get; }

        /// <summary>A new control for the connection profile's per-engine fields.</summary>
        ConnectionEditor CreateConnectionEditor();

        /// <summary>Opens one session. The caller owns and disposes the connection.</summary>
        Task<IDbConnection> OpenConnectionAsync(ProviderConnection connection, CancellationToken cancellation);

        /// <summary>
        /// Opens a session and closes it again; the answer is a line for the user, either
        /// what the connection reached or why it failed. Never throws for a failed connect.
        /// </summary>
        Task<string> TestConnectionAsync(ProviderConnection connection, CancellationToken cancellation);

        /// <summary>The engine name and version of the server behind an open connection.</summary>
        Task<string> GetServerVersionAsync(IDbConnection connection, CancellationToken cancellation);

        /// <summary>Interrupts the command running on the connection, where the engine can.</summary>
        void CancelCommand(IDbConnection connection, IDbCommand command);
    }

    /// <summary>
    /// A provider module's entry type that serves several connection types, e.g. one assembly
    /// for MySQL and MariaDB. A module whose entry type implements <see cref="IDatabaseProvider"/>
    /// directly serves one.
    /// </summary>
    public interface IDatabaseProviderSet
    {
        IEnumerable<IDatabaseProvider> Providers { get; }
    }

    /// <summary>Reads the structure of a database into a <see cref="DatabaseSnapshot"/>.</summary>
    public interface ISchemaReader
    {
        /// <summary>The stages of <see cref="ReadAsync"/> in order, with their weights, for progress reporting.</summary>
        IReadOnlyList<SchemaStep> Steps { get; }

        Task<DatabaseSnapshot> ReadAsync(IDbConnection connection, IProgress<SchemaProgress> progress, CancellationToken cancellation);

        /// <summary>The stored definition (CREATE text) of an object, or null where the engine keeps none.</summary>
        Task<string> GetDefinitionAsync(IDbConnection connection, ObjectRef target, CancellationToken cancellation);
    }

    /// <summary>An engine's SQL spelling: quoting, literals, keywords and statement classes.</summary>
    public interface ISqlDialect
    {
        /// <summary>One identifier in the engine's quotes, inner quotes doubled.</summary>
        string QuoteIdentifier(string name);

        /// <summary>An object's name, qualified as far as the engine takes it, each part quoted.</summary>
        string QuoteName(ObjectRef reference);

        /// <summary>A string literal; null gives the NULL literal.</summary>
        string StringLiteral(string value);

        IReadOnlyCollection<string> Keywords { get; }

        /// <summary>True where the word is a reserved keyword (case-insensitive).</summary>
        bool IsKeyword(string word);

        /// <summary>Statement heads that the host refuses to run.</summary>
        IReadOnlyList<string> ForbiddenStatements { get; }

        /// <summary>The word on its own line that separates batches (GO), or null where the engine has none.</summary>
        string BatchSeparator { get; }

        /// <summary>How to capture an execution plan.</summary>
        PlanSyntax Plan { get; }

        /// <summary>True where the statement changes the schema, so cached metadata is out of date.</summary>
        bool IsSchemaChange(string sql);
    }

    /// <summary>A provider's engine logo.</summary>
    public interface IProviderLogo
    {
        /// <summary>The logo as PNG bytes, or null for the generic icon.</summary>
        byte[] LogoPng { get; }

        /// <summary>The area of the logo that holds just the symbol, or null where the whole PNG is the symbol.</summary>
        Rectangle? SymbolCrop { get; }
    }

    /// <summary>A provider that passes on the server's informational messages (PRINT, NOTICE, warnings).</summary>
    public interface IProviderMessages
    {
        /// <summary>Calls back for each message on the connection until the result is disposed.</summary>
        IDisposable ListenForMessages(IDbConnection connection, Action<ProviderMessage> callback);
    }

    /// <summary>A provider that reads its driver's exceptions.</summary>
    public interface IProviderErrors
    {
        /// <summary>The engine's code, text and position of the error, or null where the exception is not the engine's.</summary>
        ProviderError DescribeError(Exception exception);
    }

    /// <summary>A provider that gives estimated execution plans.</summary>
    public interface IProviderPlan
    {
        Task<ExecutionPlan> GetEstimatedPlanAsync(IDbConnection connection, string sql, CancellationToken cancellation);
    }

    /// <summary>A provider that reads the engine's own (system) objects.</summary>
    public interface IProviderSystemObjects
    {
        Task<IReadOnlyList<DbObject>> ReadSystemObjectsAsync(IDbConnection connection, CancellationToken cancellation);
    }

    /// <summary>The table designer's access to a database: read, check and apply a table's design.</summary>
    public interface IProviderTableDesign
    {
        Task<TableDefinition> ReadTableAsync(IDbConnection connection, ObjectRef table, CancellationToken cancellation);

        /// <summary>Tries the statements against the server without keeping their effect.</summary>
        Task<TableCheckResult> CheckAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken cancellation);

        Task<ApplyResult> ApplyAsync(IDbConnection connection, IReadOnlyList<ProviderStatement> statements, ApplyOptions options, IProgress<ApplyProgress> progress, CancellationToken cancellation);

        Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation);

        /// <summary>How many rows hold NULL in the column.</summary>
        Task<CountResult> CountNullsAsync(IDbConnection connection, ObjectRef table, string column, int timeoutSeconds, CancellationToken cancellation);
    }

    /// <summary>A provider that can tell a table's row count from the catalog, without counting.</summary>
    public interface IProviderRowEstimate
    {
        Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef table, int timeoutSeconds, CancellationToken cancellation);
    }
}
