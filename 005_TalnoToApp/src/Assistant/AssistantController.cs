using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Strings;
using TalnoTo.App.Modules;
using TalnoTo.Mcp;
using TalnoTo.Models;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// Single owner of the assistant lifecycle. The panel talks only to this class and to
    /// <see cref="AssistantSettings"/>; it never holds a <see cref="ClaudeLocator"/>,
    /// <see cref="AssistantSession"/> or <see cref="AssistantService"/> directly.
    /// Every method is UI-thread. Both seams are injectable so the whole class is testable
    /// without Dev Express, Scintilla, a live MCP host or a real Claude install.
    /// </summary>
    public sealed class AssistantController : IDisposable
    {
        private readonly HostServiceHub hub;
        private readonly AssistantService service;
        private readonly ClaudeLocator locator;
        private readonly Func<bool, bool, AssistantContext> contextProvider;
        private readonly Action<Action> post;
        private readonly AssistantSessions sessions;
        private readonly AssistantStateMachine machine = new AssistantStateMachine(AssistantState.Off);

        private AssistantSession session;
        private ClaudeStatus lastCheck;
        private Guid sessionProject = Guid.Empty;
        // A project change that lands while a turn is still draining waits here.
        private bool projectChangedWhileBusy;
        // A user turn went out and has not produced a result yet; an Ended / Error meanwhile
        // means the turn was lost.
        private bool turnInFlight;

        // A user turn went through since the conversation was last cleared.
        private bool promptSent;
        private bool disposing;
        // Text of the last user turn, handed back to the panel when that turn is lost.
        private string pendingPrompt;
        private int refreshToken;
        private readonly ApprovalBroker approvals;
        private readonly Action<ApprovalCardModel> approvalAdded;
        private readonly Action<ApprovalCardModel> approvalResolvedHandler;
        private readonly IDisposable activeConnectionSubscription;

        public event Action<AssistantState, string> StateChanged;
        public event Action<string> UserMessageAdded;
        public event Action<string> TextDelta;
        public event Action<string> AssistantMessageCompleted;
        public event Action<string, string> StepStarted;
        public event Action<string, bool> StepFinished;
        public event Action<string> NoteAdded;

        public event Action ConversationCleared;

        // A turn that was cut off and never finished - the panel restores its input.
        public event Action<string> TurnLost;

        public IReadOnlyList<ApprovalCardModel> PendingApprovals => approvals.Pending;

        public AssistantController(
            HostServiceHub hub,
            AssistantService service,
            ClaudeLocator locator,
            Func<bool, bool, AssistantContext> contextProvider,
            Action<Action> post)
        {
            this.hub = hub;
            this.service = service;
            this.locator = locator ?? new ClaudeLocator();
            this.contextProvider = contextProvider ?? ((script, schema) => new AssistantContext { IncludeScript = script, IncludeSchema = schema });
            this.post = post ?? (a => a());
            sessions = new AssistantSessions(hub);
            approvals = hub.ApprovalBroker;
            approvalAdded = OnCardAdded;
            approvalResolvedHandler = OnCardResolved;
            approvals.CardAdded += approvalAdded;
            approvals.CardResolved += approvalResolvedHandler;
            try
            {
                activeConnectionSubscription = hub.Events.Subscribe<TalnoTo.Contracts.ActiveConnectionChangedEvent>(OnActiveConnectionChanged);
            }
            catch (Exception)
            {
                activeConnectionSubscription = null;
            }
        }

        /// <summary>
        /// Attach a surface to the broker; dispose the token when the surface closes.
        /// </summary>
        public IDisposable AttachApprovalSurface()
        {
            return approvals.AttachSurface();
        }

        public bool ResolveApproval(Guid id, bool approved)
        {
            return approvals.Resolve(id, approved);
        }

        private void NotifySink(Action<ApprovalCardModel> handler, ApprovalCardModel card)
        {
            if (handler == null)
            {
                return;
            }
            try
            {
                handler.Invoke(card);
            }
            catch (Exception ex)
            {
                AppLog.Error(StringTable.Text360(), StringTable.GetString1410(), ex);
            }
        }

        public AssistantState State
        {
            get { return machine.State; }
        }

        public string StateMessage
        {
            get;
            private set;
        }

        /// <summary>The last doctor result, for the panel's status line.</summary>
        public ClaudeStatus LastCheck
        {
            get { return lastCheck; }
        }

        public AssistantSession Session
        {
            get { return session; }
        }

        /// <summary>
        /// Entering the panel (or fixing the connection situation). A live session is left
        /// alone - the working directory is fixed at spawn.
        /// </summary>
        public void Refresh()
        {
            if (disposing)
            {
                return;
            }

            if (!AssistantSettings.IsEnabled(hub))
            {
                approvals.CancelAll();
                StopLocked();
                SetState(AssistantState.Off, null);
                return;
            }

            // A live session uses the path it was launched with; probing PATH again would only
            // restart claude when the install moved, which is not something Enter should do.
            if (session != null && (State == AssistantState.Idle || State == AssistantState.Running
                                    || State == AssistantState.Starting || State == AssistantState.Stopping))
            {
                return;
            }

            MoveTo(AssistantState.Checking, StringTable.Text362());
            int token = ++refreshToken;
            string config;
            try
            {
                config = AssistantSettings.ServiceFor(hub).Get<string>(StringTable.Text344(), null);
            }
            catch (Exception)
            {
                config = null;
            }
            Task.Run(() =>
                {
                    ClaudeStatus status;
                    try
                    {
                        status = locator.Check(config);
                    }
                    catch (Exception e)
                    {
                        status = new ClaudeStatus { State = ClaudeState.Unknown, Message = StringTable.GetString2555() + e.Message };
                    }

                    post(() => ApplyCheck(token, status));
                });
        }

        private void ApplyCheck(int token, ClaudeStatus status)
        {
            if (disposing || token != refreshToken || State != AssistantState.Checking)
            {
                return;
            }

            lastCheck = status;
            switch (status.State)
            {
                case ClaudeState.NotInstalled:
                    MoveTo(AssistantState.NotInstalled, status.Message);
                    break;
                case ClaudeState.NotSignedIn:
                    MoveTo(AssistantState.NotSignedIn, status.Message);
                    break;
                case ClaudeState.Unknown:
                    MoveTo(AssistantState.Unknown, status.Message);
                    break;
                default:
                    MoveTo(AssistantState.Ready, status.Message);
                    break;
            }
        }

        /// <summary>
        /// One turn. The checkboxes reach the prompt only here, so toggling them mid-reply does
        /// nothing.
        /// </summary>
        public bool Send(string text, bool includeScript, bool includeSchema, string display = null, bool scriptInMessage = false)
        {
            if (disposing || string.IsNullOrWhiteSpace(text) || !AssistantStateMachine.AcceptsMessages(State))
            {
                return false;
            }
            if (session == null && !StartSessionLocked())
            {
                return false;
            }

            AssistantContext context = contextProvider(includeScript, includeSchema);
            if (context != null)
            {
                context.ScriptIsInTheMessage = scriptInMessage;
            }

            string note = AssistantPrompts.CutNote(context);
            if (!session.Send(AssistantPrompts.UserTurn(context, text.Trim())))
            {
                // The lifecycle events will already have set the state; this is only a guard
                // against a session torn down elsewhere.
                return false;
            }

            promptSent = true;
            pendingPrompt = text.Trim();
            turnInFlight = true;
            Raise(UserMessageAdded, string.IsNullOrWhiteSpace(display) ? text.Trim() : display.Trim());
            if (note.Length > 0)
            {
                // The embedded cut belongs in the same transcript the user reads.
                Raise(NoteAdded, note);
            }
            return true;
        }

        public void Stop()
        {
            approvals.CancelAll();
            if (session != null)
            {
                session.Interrupt();
            }
        }

        public void Restart()
        {
            if (disposing)
            {
                return;
            }

            if (session != null)
            {
                session.Restart();
                return;
            }

            Refresh();
        }

        /// <summary>
        /// Forgets the session memory of the active project and nothing else.
        /// </summary>
        public void NewConversation()
        {
            approvals.CancelAll();
            StopLocked();
            sessions.Remove(CurrentProjectId());
            promptSent = false;
            Raise(ConversationCleared);
            if (State != AssistantState.Off && !AssistantStateMachine.AcceptsMessages(State))
            {
                // A running session is stopped; the next turn spawns fresh with no --resume.
                Refresh();
                return;
            }
            if (State == AssistantState.Idle || State == AssistantState.Starting)
            {
                SetState(AssistantState.Ready, lastCheck == null ? null : lastCheck.Message);
            }
        }

        /// <summary>
        /// Called by the shell right after a project has already been activated.
        /// </summary>
        public void OnProjectChanged()
        {
            if (disposing)
            {
                return;
            }
            approvals.CancelAll();
            if (session == null)
            {
                // Never launched: just make sure the next launch starts a fresh thread.
                return;
            }
            if (State == AssistantState.Running || State == AssistantState.Stopping)
            {
                projectChangedWhileBusy = true;
                return;
            }
            DropSessionLocked();
        }

        /// <summary>Drop the session.</summary>
        private void DropSessionLocked()
        {
            StopLocked();
            promptSent = false;
            Raise(ConversationCleared);
            SetState(AssistantState.Ready, lastCheck == null ? null : lastCheck.Message);
        }

        private Guid CurrentProjectId()
        {
            if (hub.Projects == null || hub.Projects.ActiveProject == null)
            {
                return Guid.Empty;
            }
            return hub.Projects.ActiveProject.Id;
        }

        // --- internals ---

        /// <summary>
        /// Launches a session for the active project, resuming its stored thread when there is one.
        /// </summary>
        private bool StartSessionLocked()
        {
            McpHost mcp = service == null ? null : service.Host;
            if (mcp == null || !mcp.IsRunning || lastCheck == null || string.IsNullOrEmpty(lastCheck.Path))
            {
                SetState(AssistantState.Error, StringTable.GetString1583());
                return false;
            }

            ProjectInfo project = hub.Projects == null ? null : hub.Projects.ActiveProject;
            Guid projectId = CurrentProjectId();
            string resumeId = sessions.Get(projectId);
            AssistantSessionOptions options = new AssistantSessionOptions
            {
                ClaudePath = lastCheck.Path,
                WorkingFolder = AssistantSessions.WorkingFolderFor(hub, project == null ? null : project.FolderPath),
                TempFolder = System.IO.Path.Combine(hub.AppDataFolder, StringTable.GetString1584()),
                McpConfigJson = McpDiscovery.BuildClientConfig(mcp.Url, mcp.Token, StringTable.StringEntry385()),
                SystemPrompt = AssistantPrompts.SystemPrompt(),
                AllowedTools = CurrentAllowedTools(),
                ResumeId = resumeId
            };

            AssistantSession launched = new AssistantSession(options);
            launched.EventReceived += ev => post(() => OnSessionEvent(launched, ev));
            launched.StateChanged += (state, message) => post(() => OnSessionState(launched, state, message));
            // The stored thread could not be resumed: forget it and say so.
            launched.ResumeLost += () => post(() =>
                {
                    sessions.Remove(projectId);
                    Raise(NoteAdded, StringTable.GetString2587());
                });
            session = launched;
            sessionProject = projectId;
            projectChangedWhileBusy = false;
            if (resumeId != null && !promptSent)
            {
                Raise(NoteAdded, StringTable.GetString1585());
            }
            session.Start();
            return true;
        }

        private IReadOnlyList<string> CurrentAllowedTools()
        {
            return ListAllowedTools(service == null ? null : service.Registry);
        }

        /// <summary>
        /// The allowed tool list for a new session: registry tools of the two exposed kinds,
        /// prefixed and sorted.
        /// </summary>
        internal static IReadOnlyList<string> ListAllowedTools(TalnoTo.Mcp.McpToolRegistry registry)
        {
            if (registry == null)
            {
                return new string[0];
            }

            return registry.Snapshot()
                .Where(t => t.Name != StringTable.GetString1414()
                            && (t.EffectiveKind == TalnoTo.Contracts.ToolKind.Read
                                || t.EffectiveKind == TalnoTo.Contracts.ToolKind.WriteApply))
                .Select(t => StringTable.GetString2060() + t.Name)
                .OrderBy(n => n, StringComparer.Ordinal)
                .ToList();
        }

        private void StopLocked()
        {
            AssistantSession old = session;
            session = null;
            projectChangedWhileBusy = false;
            turnInFlight = false;
            if (old != null)
            {
                old.Dispose();
            }
        }

        private void OnSessionState(AssistantSession source, AssistantState state, string message)
        {
            if (disposing || !ReferenceEquals(source, session))
            {
                // Late event from a dispose that raced a send - never reanimate the panel.
                return;
            }
            if (state == AssistantState.Off)
            {
                return;
            }

            // An Ended / Error while a turn is in flight means the turn did not survive.
            if (state == AssistantState.Ended || state == AssistantState.Error)
            {
                if (turnInFlight)
                {
                    turnInFlight = false;
                    SetState(state, message);
                    Raise(TurnLost, pendingPrompt);
                    return;
                }
            }

            SetState(state, message);
            if (state == AssistantState.Idle && projectChangedWhileBusy)
            {
                DropSessionLocked();
            }
        }

        private void OnSessionEvent(AssistantSession source, AssistantEvent ev)
        {
            if (disposing || !ReferenceEquals(source, session))
            {
                return;
            }
            switch (ev.Kind)
            {
                case AssistantEventKind.Init:
                    if (!string.IsNullOrEmpty(ev.SessionId))
                    {
                        sessions.Set(sessionProject, ev.SessionId);
                    }
                    break;
                case AssistantEventKind.TextDelta:
                    Raise(TextDelta, ev.Text);
                    break;
                case AssistantEventKind.AssistantMessage:
                    if (!string.IsNullOrEmpty(ev.Text))
                    {
                        Raise(AssistantMessageCompleted, ev.Text);
                    }
                    break;
                case AssistantEventKind.ToolUse:
                    if (StepStarted != null)
                    {
                        StepStarted(ev.ToolUseId, StepLabels.For(ev.ToolName, ev.ToolInput));
                    }
                    break;
                case AssistantEventKind.ToolResult:
                    if (StepFinished != null)
                    {
                        StepFinished(ev.ToolUseId, ev.IsError);
                    }
                    break;
                case AssistantEventKind.TurnResult:
                    turnInFlight = false;
                    if (ev.IsError)
                    {
                        Raise(NoteAdded,
                            ev.Subtype == StringTable.GetString1586()
                                ? StringTable.GetString1588()
                                : StringTable.GetString1587() + (string.IsNullOrWhiteSpace(ev.Text)
                                    ? StringTable.Text306()
                                    : StringTable.Text9() + Shorten(ev.Text)));
                    }
                    break;

                // The turn went out and not one further line came back: claude stopped
                // before it answered anything. Spelled out rather than left blank.
                case AssistantEventKind.Hung:
                    Raise(NoteAdded, StringTable.GetString1589());
                    break;

                case AssistantEventKind.ControlResponse:
                case AssistantEventKind.Ignored:
                case AssistantEventKind.Garbage:
                case AssistantEventKind.LineTooLong:
                    break;
            }
        }

        private static string Shorten(string text)
        {
            text = text.Replace(StringTable.GetString1406(), StringTable.Text26()).Replace(StringTable.GetString1407(), StringTable.Text26()).Trim();
            return text.Length <= 200 ? text : text.Substring(0, 200) + StringTable.StringEntry647();
        }

        private void MoveTo(AssistantState state, string message)
        {
            if (!machine.TryMove(state))
            {
                return;
            }
            StateMessage = message;
            Raise(StateChanged, state, message);
        }

        private void SetState(AssistantState state, string message)
        {
            machine.Set(state);
            StateMessage = message;
            Raise(StateChanged, machine.State, message);
        }

        private void Raise(Action handler)
        {
            if (handler != null)
            {
                handler();
            }
        }

        private void Raise<T>(Action<T> handler, T value)
        {
            if (handler != null)
            {
                handler(value);
            }
        }

        private void Raise(Action<AssistantState, string> handler, AssistantState state, string message)
        {
            if (handler != null)
            {
                handler(state, message);
            }
        }

        public void Dispose()
        {
            if (disposing)
            {
                return;
            }
            disposing = true;
            approvals.CancelAll();
            StopLocked();
            approvals.CardAdded -= approvalAdded;
            approvals.CardResolved -= approvalResolvedHandler;
            if (activeConnectionSubscription != null)
            {
                activeConnectionSubscription.Dispose();
            }
        }
        private void OnCardAdded(ApprovalCardModel card)
        {
            post(() => NotifySink(ApprovalRequested, card));
        }

        private void OnCardResolved(ApprovalCardModel card)
        {
            post(() => NotifySink(ApprovalResolved, card));
        }

        private void OnActiveConnectionChanged(TalnoTo.Contracts.ActiveConnectionChangedEvent e)
        {
            approvals.CancelAll();
        }

        public event Action<ApprovalCardModel> ApprovalRequested;
        public event Action<ApprovalCardModel> ApprovalResolved;
    }
}
