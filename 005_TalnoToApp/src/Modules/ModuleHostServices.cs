/*
 * Builds the set of host services a loaded module receives, each bound to one shared
 * HostServiceHub. ProjectsAdapter lists connections from available projects and re-raises the
 * hub's active-project change. NavigationService loads modules and routes intents to matching
 * handlers, settling ties through a remembered config choice or a shell dialog. EventService is a
 * type-keyed publish/subscribe bus. NotesFilesService resolves note and file folders from the open
 * projects. Calls that need the shell go through Shell.Invoke, and their result is read once
 * Invoke returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.App.Projects;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Modules
{
    /// <summary>
    /// The host implementation of every module host service. Carries the owning module's id (so
    /// services that need context - notes, settings, UI, the log - are scoped to it) and a <see
    /// cref="HostServiceHub"/> that gives plain access to the host's open projects and the shell.
    /// </summary>
    public class ModuleHostServices : IHostServices, IEngineLogoSource
    {
        /// <summary>
        /// Notes, Settings, Ui and Log are bound to this module's id. Events, Approval, Database,
        /// Metadata, Editors, Analysis and the assistant entry are the hub's own instances, handed
        /// over unchanged. Log and Skin are built without the hub.
        /// </summary>
        public ModuleHostServices(HostServiceHub hub, ModuleInfo module)
        {
            ModuleId = module.Id;
            Projects = new ProjectsAdapter(hub);
            Navigation = new NavigationService(hub);
            Events = hub.Events;
            Approval = hub.Approval;
            Notes = new NotesFilesService(hub, module.Id);
            Settings = new ModuleSettingsService(hub, module);
            Ui = new UiService(hub, module.Id);
            Log = new ModuleLogService(module.Id);
            Skin = new SkinService();
            Database = hub.Database;
            Metadata = hub.Metadata;
            Editors = hub.Editors;
            Analysis = hub.Analysis;
            Assistant = hub.AssistantEntry;
        }

        public string ModuleId { get; private set; }
        public IProjectsService Projects { get; private set; }
        public INavigationService Navigation { get; private set; }
        public IEventService Events { get; private set; }
        public IApprovalService Approval { get; private set; }
        public INotesFilesService Notes { get; private set; }
        public ISettingsService Settings { get; private set; }
        public IUiService Ui { get; private set; }
        public ILogService Log { get; private set; }
        public ISkinService Skin { get; private set; }
        public IDatabaseService Database { get; private set; }
        public IMetadataService Metadata { get; private set; }
        public IEditorService Editors { get; private set; }
        public IScriptAnalysisService Analysis { get; private set; }
        public IAssistantEntry Assistant { get; private set; }

        // IEngineLogoSource.

        private static ConnectionType? DialectFromId(string dialectId)
        {
            // A null id is treated as empty, and matching ignores case. For example, "TSQL" maps
            // to SqlServer, while "db2" or null map to null.
            switch ((dialectId ?? string.Empty).ToLowerInvariant())
            {
                case "sqlite": return ConnectionType.Sqlite;
                case "tsql": return ConnectionType.SqlServer;
                case "mariadb": return ConnectionType.MariaDb;
                case "oracle": return ConnectionType.Oracle;
                case "mysql": return ConnectionType.MySql;
                case "postgresql": return ConnectionType.PostgreSql;
                default: return null;
            }
        }

        /// <summary>
        /// An unrecognised dialect yields a null image. For a known dialect, darkSurface selects
        /// Black as the colour argument passed to EngineLogos.Get, otherwise White.
        /// </summary>
        public System.Drawing.Image GetLogo(string dialectId, int size, bool darkSurface)
        {
            ConnectionType? type = DialectFromId(dialectId);
            return type.HasValue ? EngineLogos.Get(type.Value, size, darkSurface ? System.Drawing.Color.Black : System.Drawing.Color.White) : null;
        }

        /// <summary>
        /// Falls back to the caller's own id when the dialect is unknown, so EngineName("db2")
        /// returns "db2".
        /// </summary>
        public string EngineName(string dialectId)
        {
            ConnectionType? type = DialectFromId(dialectId);
            return type.HasValue ? ConnectionTypeNames.Display(type.Value) : dialectId;
        }
    }

    /// <summary>
    /// <see cref="IProjectsService"/> backed by the host's open projects:
    /// enumerating projects and connections, resolving a connection ref, prompting the picker
    /// dialog, and applying a connection to a host tab.
    /// </summary>
    public class ProjectsAdapter : IProjectsService
    {
        private readonly HostServiceHub _hub;

        public ProjectsAdapter(HostServiceHub hub)
        {
            _hub = hub;
            // Every ActiveChanged raised by the hub's project set is re-raised as
            // ActiveConnectionChanged, with this adapter as sender.
            hub.Projects.ActiveChanged += OnActiveChanged;
        }

        public event EventHandler ActiveConnectionChanged;

        /// <summary>
        /// Builds a new list on each call, ordered by project and then by connection within the
        /// project. Projects whose IsAvailable is false contribute nothing.
        /// </summary>
        public IReadOnlyList<ConnectionRef> GetConnections()
        {
            var list = new List<ConnectionRef>();
            foreach (var p in _hub.Projects.Projects.Where(pr => pr.IsAvailable))
            {
                foreach (ConnectionInfo c in p.Info.Connections)
                    list.Add(ConnectionRefFactory.Create(_hub.Projects, p.Info, c));
            }
            return list;
        }

        public ConnectionRef ActiveConnection
        {
            // Recomputed on every read from the hub's current active project and connection, so no
            // value is cached between reads.
            get { return ConnectionRefFactory.Create(_hub.Projects, _hub.Projects.ActiveProject, _hub.Projects.ActiveConnection); }
        }

        public ConnectionRef Find(Guid connectionId)
        {
            // A linear scan over a freshly built connection list. It returns null when no
            // available project holds the id.
            return GetConnections().FirstOrDefault(c => c.ConnectionId == connectionId);
        }

        public System.Threading.Tasks.Task<ConnectionRef> PickAsync()
        {
            // The shell's connection picker runs on the host UI thread.
            ConnectionRef result = null;
            // The task is built from whatever result holds once Invoke returns, so the returned
            // task is already complete. It is null when the picker yields no connection.
            _hub.Shell.Invoke(new Action(delegate { result = _hub.Shell.PickConnection(); }));
            return System.Threading.Tasks.Task.FromResult(result);
        }

        public void SetConnection(IModuleDocument document, ConnectionRef connection)
        {
            _hub.Shell.SetDocumentConnection(document, connection);
        }

        private void OnActiveChanged(object sender, EventArgs e)
        {
            // Copying the delegate to a local first means the null check and the call see the same
            // handler list.
            EventHandler h = ActiveConnectionChanged;
            if (h != null) h(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// <see cref="INavigationService"/> backed by the host's module catalog and its shell:
    /// lists modules, opens documents in a module (loading it when needed) and routes intents to
    /// the modules that handle them.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly HostServiceHub _hub;

        public NavigationService(HostServiceHub hub)
        {
            _hub = hub;
        }

        public IReadOnlyList<ModuleSummary> ListModules()
        {
            return _hub.Manager.Modules.Select(m => m.ToSummary()).ToList();
        }

        public IModuleDocument OpenDocument(string moduleId, OpenRequest request)
        {
            // EnsureLoaded may load the module on demand. Anything other than a Loaded module, or
            // an unknown id, is logged as a warning and returns null instead of throwing.
            ModuleInfo info = _hub.Manager.EnsureLoaded(moduleId);
            if (info == null || info.State != ModuleState.Loaded)
            {
                AppLog.Warn("ModuleNavigation", "Cannot open a document in '" + moduleId + "': " + (info != null ? info.State.ToString() : "unknown module") + ".");
                return null;
            }
            // A null request is replaced by a default OpenRequest, so the shell always receives
            // one.
            return _hub.Shell.OpenDocument(info, request ?? new OpenRequest());
        }

        public System.Threading.Tasks.Task<IntentResult> RequestAsync(Intent intent)
        {
            IntentResult result = null;
            // With no owner id, Execute considers handlers from every module.
            _hub.Shell.Invoke(new Action(delegate { result = Execute(intent, null); }));
            return System.Threading.Tasks.Task.FromResult(result);
        }

        public System.Threading.Tasks.Task<IntentResult> RequestAsync(Intent intent, string moduleId)
        {
            IntentResult result = null;
            // The owner id limits matching to handlers of that module, compared without regard to
            // case.
            _hub.Shell.Invoke(new Action(delegate { result = Execute(intent, moduleId); }));
            return System.Threading.Tasks.Task.FromResult(result);
        }

        public IReadOnlyList<IntentHandlerInfo> GetHandlers(Intent intent)
        {
            var list = new List<IntentHandlerInfo>();
            // A null intent returns an empty list rather than throwing.
            if (intent == null) return list;
            foreach (HostIntentHandler h in _hub.Manager.GetIntentHandlers())
            {
                IntentHandlerDescriptor d = h.Descriptor;
                // Intent ids match without regard to case. An empty ObjectKinds list accepts any
                // target, including none. Otherwise the intent needs a target whose Kind is
                // listed.
                if (!string.Equals(d.IntentId, intent.Id, StringComparison.OrdinalIgnoreCase)) continue;
                if (d.ObjectKinds.Count > 0 && (intent.Target == null || !d.ObjectKinds.Contains(intent.Target.Kind))) continue;
                // A descriptor without actions yields one entry with a null Action. A descriptor
                // with actions "open" and "edit" at priority 5 yields two entries, both at
                // priority 5.
                if (d.Actions.Count == 0)
                    list.Add(new IntentHandlerInfo { ModuleId = h.Module.Id, ModuleName = h.Module.DisplayName, Label = d.Label, Action = null, Priority = d.Priority });
                else foreach (string a in d.Actions)
                    list.Add(new IntentHandlerInfo { ModuleId = h.Module.Id, ModuleName = h.Module.DisplayName, Label = d.Label, Action = a, Priority = d.Priority });
            }
            // Sorted by priority, highest first, then by label in current-culture order ignoring
            // case.
            return list.OrderByDescending(c => c.Priority).ThenBy(c => c.Label, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        private IntentResult Execute(Intent intent, string ownerModuleId)
        {
            // Matching here relies on Descriptor.Handles, not on the id and kind rules GetHandlers
            // applies.
            List<HostIntentHandler> matches = _hub.Manager.GetIntentHandlers().Where(h => h.Descriptor.Handles(intent) && (ownerModuleId == null || string.Equals(h.Module.Id, ownerModuleId, StringComparison.OrdinalIgnoreCase))).ToList();
            // The message names the target, or the intent id when there is no target, and then the
            // action or the id. For an id "view" with no target or action, the message reads "No
            // module handles view -> view.".
            if (matches.Count == 0)
                return new IntentResult { Message = "No module handles " + (intent.Target != null ? intent.Target.ToString() : intent.Id) + " -> " + (intent.Action ?? intent.Id) + "." };

            // A single match skips the choice dialog. A null pick returns an IntentResult with
            // only default values, so Handled is false and no message is set.
            HostIntentHandler chosen = matches.Count == 1 ? matches[0] : PickHandler(intent, matches);
            if (chosen == null) return new IntentResult();

            var descriptor = chosen.Descriptor;
            OpenRequest request = null;
            // An exception from the descriptor is logged and then handled like a null request, so
            // a faulty module produces a refusal message instead of propagating.
            try { request = descriptor.ToOpenRequest(intent); }
            catch (Exception ex) { AppLog.Error("ModuleNavigation", "Module '" + chosen.Module.Id + "' could not map the intent to an open request.", ex); }
            if (request == null)
                return new IntentResult { Message = "Module '" + chosen.Module.DisplayName + "' did not accept the request.", ModuleId = chosen.Module.Id };

            // The intent's connection fills in only when the module left Connection unset.
            // OpenedBy is always overwritten from the intent.
            if (request.Connection == null) request.Connection = intent.Connection;
            request.OpenedBy = intent.OpenedBy;
            IModuleDocument doc = _hub.Shell.OpenDocument(chosen.Module, request);
            // Handled is true only when the shell actually returned a document. The refusal
            // message appears only when it did not.
            return new IntentResult { Handled = doc != null, ModuleId = chosen.Module.Id, Document = doc, Message = doc == null ? "Module '" + chosen.Module.DisplayName + "' did not accept the request." : null };
        }

        /// <summary>Asks the user which module should handle an ambiguous intent, remembering the choice when enabled.</summary>
        private HostIntentHandler PickHandler(Intent intent, List<HostIntentHandler> matches)
        {
            // Stored choices have the form "key|moduleId". The key itself contains '|', so an
            // entry looks like "open|table||mymodule".
            string key = IntentKey(intent);
            bool remember = Settings.HostSettings.RememberOpenWith(_hub);
            // The lookup runs only when the remember setting is on. The first stored entry
            // starting with key plus '|' wins, and the module id is the text after that prefix.
            string stickyId = !remember ? null : _hub.Config.IntentChoices.Where(c => c.StartsWith(key + "|", StringComparison.OrdinalIgnoreCase)).Select(c => c.Substring(key.Length + 1)).FirstOrDefault();
            // A remembered module that no longer handles this intent is ignored, and the dialog is
            // shown instead.
            HostIntentHandler pick = stickyId == null ? null : matches.FirstOrDefault(c => string.Equals(c.Module.Id, stickyId, StringComparison.OrdinalIgnoreCase));
            if (pick != null) return pick;

            bool remembered;
            pick = _hub.Shell.ChooseIntentHandler(intent.Target != null ? intent.Target.ToString() : intent.Id, matches, out remembered);
            // Saved only when the user picked a handler, ticked remember, and the setting is on.
            // Earlier entries for the key are removed first, so at most one remains. The config is
            // written only if a SaveConfig callback is set.
            if (pick != null && remembered && remember)
            {
                _hub.Config.IntentChoices.RemoveAll(c => c.StartsWith(key + "|", StringComparison.OrdinalIgnoreCase));
                _hub.Config.IntentChoices.Add(key + "|" + pick.Module.Id);
                if (_hub.SaveConfig != null) _hub.SaveConfig();
            }
            return pick;
        }

        public static string IntentKey(Intent intent)
        {
            // Lowercased so that lookups ignore case. An intent "Open" targeting a kind that
            // prints as "Table" with no action gives "open|table|".
            return (intent.Id + "|" + (intent.Target != null ? intent.Target.Kind.ToString() : string.Empty) + "|" + (intent.Action ?? string.Empty)).ToLowerInvariant();
        }
    }

    /// <summary>
    /// <see cref="IEventService"/>: an in-process event bus (type-keyed subscriptions, delivery on
    /// whatever thread publishes).
    /// </summary>
    public class EventService : IEventService
    {
        /// <summary>
        /// Keyed by the compile-time T of Subscribe and Publish, so a handler receives only events
        /// published with exactly that type argument, not derived or base types.
        /// </summary>
        private readonly Dictionary<Type, List<Delegate>> _subscribers = new Dictionary<Type, List<Delegate>>();
        /// <summary>
        /// Guards both the dictionary and every handler list inside it.
        /// </summary>
        private readonly object _gate = new object();

        public IDisposable Subscribe<T>(Action<T> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            lock (_gate)
            {
                List<Delegate> list;
                if (!_subscribers.TryGetValue(typeof(T), out list))
                {
                    list = new List<Delegate>();
                    _subscribers[typeof(T)] = list;
                }
                // Subscribing the same handler twice adds it twice, so it runs twice per event.
                list.Add(handler);
            }
            // Disposal removes one occurrence of the handler. The list for T stays in the
            // dictionary even when it becomes empty.
            return new Subscription(delegate
            {
                lock (_gate)
                {
                    List<Delegate> list;
                    if (_subscribers.TryGetValue(typeof(T), out list)) list.Remove(handler);
                }
            });
        }

        public void Publish<T>(T eventData)
        {
            List<Delegate> snapshot;
            lock (_gate)
            {
                List<Delegate> list;
                if (!_subscribers.TryGetValue(typeof(T), out list)) return;
                // Handlers run on a copy taken under the lock, so a handler may subscribe or
                // unsubscribe during delivery. Handlers are called without holding the gate.
                snapshot = list.ToList();
            }
            foreach (var d in snapshot)
            {
                // A failing handler is logged, and the remaining handlers still receive the event.
                try { ((Action<T>)d)(eventData); }
                catch (Exception ex) { AppLog.Error("ModuleEvent", "A '" + typeof(T).Name + "' handler failed.", ex); }
            }
        }

        private sealed class Subscription : IDisposable
        {
            private Action _drop;
            public Subscription(Action drop) { _drop = drop; }
            /// <summary>
            /// Clears the callback before running it, so a second Dispose does nothing.
            /// </summary>
            public void Dispose() { var d = _drop; _drop = null; if (d != null) d(); }
        }
    }

    /// <summary>
    /// <see cref="INotesFilesService"/>: notes and files of the host's open projects. The project
    /// and module folders are created on request, so a returned path always exists.
    /// </summary>
    public class NotesFilesService : INotesFilesService
    {
        private readonly HostServiceHub _hub;
        private readonly string _moduleId;

        public NotesFilesService(HostServiceHub hub, string moduleId)
        {
            _hub = hub;
            _moduleId = moduleId;
        }

        private ProjectInfo FindProject(Guid projectId)
        {
            // Only projects whose IsAvailable is true count. Any other id throws instead of
            // returning null.
            LoadedProject lp = _hub.Projects.Projects.FirstOrDefault(p => p.IsAvailable && p.Info.Id == projectId);
            if (lp == null) throw new InvalidOperationException("The project is not open.");
            return lp.Info;
        }

        private string NotesFolder(NoteOwner owner)
        {
            ProjectInfo project = FindProject(owner.ProjectId);
            // A null folder from the notes store becomes an exception, so callers never receive a
            // null path.
            string folder = _hub.Projects.Notes.FolderOf(project, owner);
            if (folder == null) throw new InvalidOperationException("Notes are scoped to a connection of this project, and that connection is not open.");
            return folder;
        }

        public IReadOnlyList<Note> GetProjectNotes(Guid projectId)
        {
            return _hub.Projects.Notes.List(NotesFolder(NoteOwner.Project(projectId)));
        }

        public IReadOnlyList<Note> GetConnectionNotes(Guid projectId, Guid connectionId)
        {
            return _hub.Projects.Notes.List(NotesFolder(NoteOwner.Connection(projectId, connectionId)));
        }

        public Note SaveNote(NoteOwner owner, Note note)
        {
            if (owner == null) throw new ArgumentNullException("owner");
            if (note == null) throw new ArgumentNullException("note");
            // Returns whatever the notes store's Save returns for the resolved folder.
            return _hub.Projects.Notes.Save(NotesFolder(owner), note);
        }

        public bool DeleteNote(NoteOwner owner, string noteId)
        {
            if (owner == null) throw new ArgumentNullException("owner");
            return _hub.Projects.Notes.Delete(NotesFolder(owner), noteId);
        }

        public string GetProjectFolder(Guid projectId)
        {
            string folder = FindProject(projectId).FolderPath;
            // CreateDirectory does nothing when the folder already exists, so repeated calls are
            // harmless.
            System.IO.Directory.CreateDirectory(folder);
            return folder;
        }

        public string GetModuleFolder(Guid projectId)
        {
            // Every character outside letters, digits, '.', '_' and '-' becomes '_'. A module id
            // "my mod/v2" therefore lands in "<project folder>/Modules/my_mod_v2".
            string folder = System.IO.Path.Combine(FindProject(projectId).FolderPath, "Modules", System.Text.RegularExpressions.Regex.Replace(_moduleId, @"[^A-Za-z0-9._-]", "_"));
            System.IO.Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
