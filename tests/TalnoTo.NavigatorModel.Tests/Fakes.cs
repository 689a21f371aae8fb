using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.NavigatorModel.Tests
{
    /// <summary>The surface a NavActionRunner works for, recording what the runner calls back.</summary>
    internal sealed class Host : INavActionHost
    {
        public Host(ConnectionType type, ISqlDialect dialect)
        {
            Connection = new ConnectionRef { ConnectionId = Guid.NewGuid(), ConnectionName = "Local", Type = type, Environment = EnvironmentType.Dev };
            Fake = new Services(dialect);
        }

        public ConnectionRef Connection { get; set; }
        public Services Fake { get; }
        public IHostServices Services => Fake;
        public IWin32Window Owner => null;
        public int SelectTopRows { get; set; } = 200;
        public string Name => "Navigator";
        public int Refreshed { get; private set; }
        public string CopiedText { get; private set; }
        public Func<DeleteObjectDialog, DialogResult> DeleteDialogHook { get; set; }

        public void RefreshObjects() => Refreshed++;
        public void RunOnUi(Action action) => action();
        public void Copied(string text) => CopiedText = text;
    }

    /// <summary>The host services the runner reaches: documents, intents, toasts, log, dialect,
    /// definitions and the statements it runs.</summary>
    internal sealed class Services : IHostServices, INavigationService, IUiService, ILogService, IDatabaseService, IMetadataService
    {
        private readonly ISqlDialect dialect;

        public Services(ISqlDialect dialect) { this.dialect = dialect; }

        public readonly List<KeyValuePair<string, OpenRequest>> Opened = new List<KeyValuePair<string, OpenRequest>>();
        public readonly List<string> Toasts = new List<string>();
        public readonly List<string> Warnings = new List<string>();
        public readonly List<KeyValuePair<string, Intent>> Intents = new List<KeyValuePair<string, Intent>>();
        public readonly List<string> Executed = new List<string>();
        public readonly ManualResetEventSlim Signal = new ManualResetEventSlim();
        public bool DocumentsOpen { get; set; } = true;
        public IntentResult IntentAnswer { get; set; } = new IntentResult { Handled = true };
        public Func<ObjectRef, Task<string>> Definition { get; set; }
        public Func<IDbConnection> Connect { get; set; }
        /// <summary>A statement containing this text fails when executed on its own.</summary>
        public string Failing { get; set; }

        /// <summary>The script text of the one document opened so far.</summary>
        public string Script => (string)Opened.Single().Value.Arguments["script"];

        public string ModuleId => "test";
        public IProjectsService Projects => null;
        public INavigationService Navigation => this;
        public IEventService Events => null;
        public IApprovalService Approval => null;
        public INotesFilesService Notes => null;
        public ISettingsService Settings => null;
        public IUiService Ui => this;
        public ILogService Log => this;
        public ISkinService Skin => null;
        public IDatabaseService Database => this;
        public IMetadataService Metadata => this;
        public IEditorService Editors => null;
        public IScriptAnalysisService Analysis => null;
        public IAssistantEntry Assistant => null;

        // navigation
        public IReadOnlyList<ModuleSummary> ListModules() => new ModuleSummary[0];

        public IModuleDocument OpenDocument(string moduleId, OpenRequest request)
        {
            Opened.Add(new KeyValuePair<string, OpenRequest>(moduleId, request));
            Signal.Set();
            return DocumentsOpen ? new Document() : null;
        }

        public Task<IntentResult> RequestAsync(Intent intent) => RequestAsync(intent, null);

        public Task<IntentResult> RequestAsync(Intent intent, string moduleId)
        {
            Intents.Add(new KeyValuePair<string, Intent>(moduleId, intent));
            return Task.FromResult(IntentAnswer);
        }

        public IReadOnlyList<IntentHandlerInfo> GetHandlers(Intent intent) => new IntentHandlerInfo[0];

        // ui
        public void Post(Action action) => action();
        void IUiService.Invoke(Action action) => action();
        public void ShowMessage(string text, MessageKind kind = MessageKind.Info) => Toasts.Add(text);

        public void ShowToast(string text)
        {
            lock (Toasts) Toasts.Add(text);
            Signal.Set();
        }

        public void AskToast(string title, string text, Action onYes) { }
        public Task RefreshObjectsAsync(ConnectionRef connection) => Task.CompletedTask;
        public string ShortcutOf(string commandId) => null;
        public void ShowConnectionNotes(ConnectionRef connection) { }

        // log
        public void Info(string message) { }
        public void Warn(string message) => Warnings.Add(message);
        public void Error(string message, Exception exception = null) { }

        // database
        public ISqlDialect GetDialect(ConnectionType type) => dialect;

        public Task<IDbConnection> OpenConnectionAsync(ConnectionRef connection, CancellationToken cancellation = default)
            => Task.FromResult(Connect());

        public Task<DataTable> QueryAsync(ConnectionRef connection, string sql, CancellationToken cancellation = default)
            => throw new NotSupportedException();

        public Task<int> ExecuteAsync(ConnectionRef connection, string sql, CancellationToken cancellation = default)
        {
            Executed.Add(sql);
            if (Failing != null && sql.Contains(Failing))
                return Task.FromException<int>(new InvalidOperationException("object is in use"));
            if (Connect == null) return Task.FromResult(0);
            using (var open = Connect())
            using (var command = open.CreateCommand())
            {
                command.CommandText = sql;
                return Task.FromResult(command.ExecuteNonQuery());
            }
        }

        public void CancelCommand(ConnectionRef connection, IDbConnection open, IDbCommand command) { }
        public IDisposable ListenForMessages(ConnectionRef connection, IDbConnection open, Action<ProviderMessage> callback) => null;
        public ProviderError DescribeError(ConnectionType type, Exception exception) => null;
        public Task<ExecutionPlan> GetEstimatedPlanAsync(ConnectionRef connection, string sql, CancellationToken cancellation = default) => throw new NotSupportedException();
        public IProviderTableDesign GetTableDesign(ConnectionType type) => null;

        // metadata
        public event EventHandler<MetadataEventArgs> RefreshStarted { add { } remove { } }
        public event EventHandler<MetadataEventArgs> RefreshProgress { add { } remove { } }
        public event EventHandler<MetadataEventArgs> RefreshCompleted { add { } remove { } }
        public event EventHandler<MetadataEventArgs> Loaded { add { } remove { } }
        public event EventHandler<MetadataEventArgs> Invalidated { add { } remove { } }
        public event EventHandler<MetadataEventArgs> Failed { add { } remove { } }
        public bool IsLoaded(ConnectionRef connection) => false;
        public bool IsRefreshing(ConnectionRef connection) => false;
        public DatabaseSnapshot GetLoaded(ConnectionRef connection) => null;
        public ProviderCapabilities GetCapabilities(ConnectionRef connection) => null;
        public Task<IReadOnlyList<DbObject>> GetObjectsAsync(ConnectionRef connection, ObjectKinds kinds, string filter = null) => throw new NotSupportedException();
        public Task<DbObject> GetObjectAsync(ConnectionRef connection, ObjectRef target) => throw new NotSupportedException();
        public long DefinitionsVersion => 0;
        public Task<string> GetDefinitionAsync(ConnectionRef connection, ObjectRef target) => Definition(target);
        public Task EnsureLoadedAsync(ConnectionRef connection, MetadataScope scope) => Task.CompletedTask;
        public void CancelRefresh(ConnectionRef connection) { }
        public Task RefreshAsync(ConnectionRef connection) => Task.CompletedTask;
        public void Invalidate(ConnectionRef connection) { }

        /// <summary>Waits until a document opened or a toast came (the runner's background paths).</summary>
        public void WaitForSignal()
        {
            Xunit.Assert.True(Signal.Wait(TimeSpan.FromSeconds(10)), "nothing was opened or shown");
        }
    }

    internal sealed class Document : IModuleDocument
    {
        public string Title => "Query";
        public Control View => null;
        public ConnectionRef Connection => null;
        public bool IsDirty => false;
        public string StatusText => null;
        public event EventHandler StatusChanged { add { } remove { } }
        public bool CanClose(DocumentCloseReason reason) => true;
        public void Activated() { }
        public void Deactivated() { }
        public void OnConnectionChanged(ConnectionRef connection) { }
        public void OnConnectionRemoved() { }
        public IEnumerable<string> GetTooltipDetails() => null;
        public byte[] SaveState() => null;
        public void RestoreState(byte[] state) { }
        public void Dispose() { }
    }

    /// <summary>SQL Server's bracket quoting: [schema].[name], inner brackets doubled.</summary>
    internal sealed class BracketDialect : ISqlDialect
    {
        public string QuoteIdentifier(string name) => "[" + name.Replace("]", "]]") + "]";

        public string QuoteName(ObjectRef reference) =>
            string.Join(".", new[] { reference.Schema, reference.Name }.Where(p => !string.IsNullOrEmpty(p)).Select(QuoteIdentifier));

        public string StringLiteral(string value) => value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        public IReadOnlyCollection<string> Keywords => new string[0];
        public bool IsKeyword(string word) => false;
        public IReadOnlyList<string> ForbiddenStatements => new string[0];
        public string BatchSeparator => "GO";
        public PlanSyntax Plan => default(PlanSyntax);
        public bool IsSchemaChange(string sql) => false;
    }
}
