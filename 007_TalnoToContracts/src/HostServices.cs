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
    /// Everything the host offers one module. Each module gets its own instance, scoped to its id
    /// (notes, settings, UI shortcuts and the log are the module's own).
    /// </summary>
    public interface IHostServices
    {
        string ModuleId { get; }
        IProjectsService Projects { get; }
        INavigationService Navigation { get; }
        IEventService Events { get; }
        IApprovalService Approval { get; }
        INotesFilesService Notes { get; }
        ISettingsService Settings { get; }
        IUiService Ui { get; }
        ILogService Log { get; }
        ISkinService Skin { get; }
        IDatabaseService Database { get; }
        IMetadataService Metadata { get; }
        IEditorService Editors { get; }
        IScriptAnalysisService Analysis { get; }
        IAssistantEntry Assistant { get; }
    }

    /// <summary>The host's open projects and their connections.</summary>
    public interface IProjectsService
    {
        event EventHandler ActiveConnectionChanged;

        IReadOnlyList<ConnectionRef> GetConnections();

        ConnectionRef ActiveConnection { get; }

        ConnectionRef Find(Guid connectionId);

        /// <summary>Lets the user pick a connection; null when cancelled.</summary>
        Task<ConnectionRef> PickAsync();

        void SetConnection(IModuleDocument document, ConnectionRef connection);
    }

    /// <summary>Modules, documents and intents.</summary>
    public interface INavigationService
    {
        IReadOnlyList<ModuleSummary> ListModules();

        IModuleDocument OpenDocument(string moduleId, OpenRequest request);

        Task<IntentResult> RequestAsync(Intent intent);

        Task<IntentResult> RequestAsync(Intent intent, string moduleId);

        IReadOnlyList<IntentHandlerInfo> GetHandlers(Intent intent);
    }

    /// <summary>An in-process event bus keyed by the event's type.</summary>
    public interface IEventService
    {
        IDisposable Subscribe<T>(Action<T> handler);

        void Publish<T>(T eventData);
    }

    /// <summary>Notes and files of the open projects.</summary>
    public interface INotesFilesService
    {
        IReadOnlyList<Note> GetProjectNotes(Guid projectId);

        IReadOnlyList<Note> GetConnectionNotes(Guid projectId, Guid connectionId);

        Note SaveNote(NoteOwner owner, Note note);

        bool DeleteNote(NoteOwner owner, string noteId);

        string GetProjectFolder(Guid projectId);

        string GetModuleFolder(Guid projectId);
    }

    /// <summary>The module's own settings.</summary>
    public interface ISettingsService
    {
        /// <summary>Raised with the key of a setting that changed.</summary>
        event EventHandler<string> Changed;

        string OwnerId { get; }

        T Get<T>(string key, ConnectionRef context = null);

        void Set(string key, object value, ConnectionRef context = null);

        void Reset(string key, ConnectionRef context = null);

        bool HasSavedValue(string key, ConnectionRef context = null);

        /// <summary>Null when the value is acceptable, otherwise the reason.</summary>
        string Validate(string key, object value);
    }

    /// <summary>The shell's UI thread and its messages.</summary>
    public interface IUiService
    {
        void Post(Action action);

        void Invoke(Action action);

        void ShowMessage(string text, MessageKind kind = MessageKind.Info);

        void ShowToast(string text);

        void AskToast(string title, string text, Action onYes);

        Task RefreshObjectsAsync(ConnectionRef connection);

        string ShortcutOf(string commandId);

        void ShowConnectionNotes(ConnectionRef connection);
    }

    /// <summary>The application log, with the module as the source.</summary>
    public interface ILogService
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message, Exception exception = null);
    }

    /// <summary>The application's skin.</summary>
    public interface ISkinService
    {
        string SkinName { get; }

        string PaletteName { get; }

        event EventHandler Changed;
    }

    /// <summary>Cached catalog metadata per connection.</summary>
    public interface IMetadataService
    {
        event EventHandler<MetadataEventArgs> RefreshStarted;
        event EventHandler<MetadataEventArgs> RefreshProgress;
        event EventHandler<MetadataEventArgs> RefreshCompleted;
        event EventHandler<MetadataEventArgs> Loaded;
        event EventHandler<MetadataEventArgs> Invalidated;
        event EventHandler<MetadataEventArgs> Failed;

        bool IsLoaded(ConnectionRef connection);

        bool IsRefreshing(ConnectionRef connection);

        /// <summary>The loaded snapshot, or null; never loads.</summary>
        DatabaseSnapshot GetLoaded(ConnectionRef connection);

        ProviderCapabilities GetCapabilities(ConnectionRef connection);

        Task<IReadOnlyList<DbObject>> GetObjectsAsync(ConnectionRef connection, ObjectKinds kinds, string filter = null);

        Task<DbObject> GetObjectAsync(ConnectionRef connection, ObjectRef target);

        /// <summary>Changes whenever definitions would read differently.</summary>
        long DefinitionsVersion { get; }

        Task<string> GetDefinitionAsync(ConnectionRef connection, ObjectRef target);

        Task EnsureLoadedAsync(ConnectionRef connection, MetadataScope scope);

        void CancelRefresh(ConnectionRef connection);

        Task RefreshAsync(ConnectionRef connection);

        void Invalidate(ConnectionRef connection);
    }

    /// <summary>Connections, queries and commands, routed through the connection's provider.</summary>
    public interface IDatabaseService
    {
        ISqlDialect GetDialect(ConnectionType type);

        Task<IDbConnection> OpenConnectionAsync(ConnectionRef connection, CancellationToken cancellation = default);

        Task<DataTable> QueryAsync(ConnectionRef connection, string sql, CancellationToken cancellation = default);

        Task<int> ExecuteAsync(ConnectionRef connection, string sql, CancellationToken cancellation = default);

        void CancelCommand(ConnectionRef connection, IDbConnection open, IDbCommand command);

        IDisposable ListenForMessages(ConnectionRef connection, IDbConnection open, Action<ProviderMessage> callback);

        /// <summary>Null when the provider has no mapping for the error.</summary>
        ProviderError DescribeError(ConnectionType type, Exception exception);

        Task<ExecutionPlan> GetEstimatedPlanAsync(ConnectionRef connection, string sql, CancellationToken cancellation = default);

        /// <summary>Null when the provider does not design tables.</summary>
        IProviderTableDesign GetTableDesign(ConnectionType type);
    }

    /// <summary>Engine logos and names by dialect id, for modules that show them.</summary>
    public interface IEngineLogoSource
    {
        Image GetLogo(string dialectId, int size, bool darkSurface);

        string EngineName(string dialectId);
    }
}
