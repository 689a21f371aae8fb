using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.App.Assistant;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.Contracts;
using TalnoTo.Tests.Shared;
using Xunit;

namespace RenleFen.Tests
{
    /// <summary>
    /// The assistant end to end through the app's own classes: the controller checks Claude Code
    /// (the stand-in in stubs/claude), starts a session on the app's MCP host and sends a turn;
    /// the stand-in calls the app's tool through the host and answers with what it returned.
    /// </summary>
    public class AssistantTests
    {
        [Fact]
        public void A_turn_calls_an_app_tool_through_the_mcp_host_and_answers_with_what_it_returned()
        {
            HostServiceHub hub = NewHub();
            using (var service = new AssistantService(hub, hub.AppDataFolder))
            {
                service.Start();
                using (var controller = new AssistantController(hub, service, null, null, null))
                {
                    var turn = new Turn(controller);
                    Ready(controller);
                    Assert.True(controller.Send("Which projects are there? app.listProjects", false, false));

                    Assert.True(turn.Answered.Wait(TimeSpan.FromSeconds(60)), controller.StateMessage);
                    Assert.Single(turn.Steps);
                    Assert.Contains("Harbour ledger", turn.Answer);
                    Assert.NotNull(new AssistantSessions(hub).Get(Guid.Empty));
                }
            }
        }

        [Fact]
        public void A_conversation_that_cannot_be_resumed_starts_afresh_says_so_and_sends_the_turn_again()
        {
            HostServiceHub hub = NewHub();
            new AssistantSessions(hub).Set(Guid.Empty, "gone-" + Guid.NewGuid().ToString("N"));
            using (var service = new AssistantService(hub, hub.AppDataFolder))
            {
                service.Start();
                using (var controller = new AssistantController(hub, service, null, null, null))
                {
                    var turn = new Turn(controller);
                    Ready(controller);
                    Assert.True(controller.Send("app.listProjects", false, false));

                    Assert.True(turn.Answered.Wait(TimeSpan.FromSeconds(60)), controller.StateMessage);
                    Assert.Contains("Harbour ledger", turn.Answer);
                    Assert.Contains(turn.Notes, n => n.Contains("could not be resumed"));
                    Assert.DoesNotContain("gone-", new AssistantSessions(hub).Get(Guid.Empty));
                }
            }
        }

        [Fact]
        public void Every_kind_the_object_tool_names_is_a_filter()
        {
            foreach (string kind in "table,view,procedure,function,sequence,trigger,synonym,package".Split(','))
                Assert.NotEqual(TalnoTo.Models.ObjectKinds.None, AppToolSource.ParseObjectKinds(kind));
        }

        /// <summary>A hub with one project, the assistant on and pointed at the stand-in.</summary>
        private static HostServiceHub NewHub()
        {
            string root = StartedApp.NewTemp("renlefen-assistant");
            Environment.SetEnvironmentVariable("CLAUDE_CONFIG_DIR", Path.Combine(root, "claude"));
            var hub = new HostServiceHub
            {
                AppDataFolder = root,
                SettingsStores = new SettingsStores(),
                Projects = new ProjectService(Path.Combine(root, "projects.json")),
                Shell = new HeadlessShell(),
            };
            hub.Manager = new ModuleManager(new ModuleCatalog(new List<string>()), new ModuleLoader(hub.CreateFor));
            hub.Projects.CreateProject("Harbour ledger", null, Path.Combine(root, "harbour"), false, null);
            AssistantSettings.ServiceFor(hub).Set(AssistantSettings.Enabled, true);
            AssistantSettings.ServiceFor(hub).Set(AssistantSettings.ClaudePath, StandIn());
            return hub;
        }

        private static void Ready(AssistantController controller)
        {
            controller.Refresh();
            Assert.True(SpinWait.SpinUntil(() => controller.State == AssistantState.Ready, TimeSpan.FromSeconds(60)), controller.StateMessage);
        }

        /// <summary>stubs/claude/claude, found above the test's folder.</summary>
        internal static string StandIn()
        {
            for (var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
            {
                string script = Path.Combine(folder.FullName, "stubs", "claude", "claude");
                if (File.Exists(script)) return script;
            }

            throw new FileNotFoundException("stubs/claude/claude was not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>What the controller reported of one turn.</summary>
        private sealed class Turn
        {
            public readonly List<string> Steps = new List<string>();
            public readonly List<string> Notes = new List<string>();
            public readonly ManualResetEventSlim Answered = new ManualResetEventSlim();
            public string Answer;

            public Turn(AssistantController controller)
            {
                controller.StepStarted += (id, label) => { lock (Steps) Steps.Add(label); };
                controller.NoteAdded += text => { lock (Notes) Notes.Add(text); };
                controller.AssistantMessageCompleted += text =>
                {
                    Answer = text;
                    Answered.Set();
                };
            }
        }

        /// <summary>A shell with no window: actions run where they are asked for.</summary>
        private sealed class HeadlessShell : IShellHost
        {
            public void Invoke(Action action) => action();
            public void Post(Action action) => action();
            public IReadOnlyList<ShellTabInfo> ListTabs() => new ShellTabInfo[0];
            public bool FocusTab(string tabId) => false;
            public void ShowToast(string text) { }
            public void ShowMessage(string text, MessageKind kind) { }
            public void AskToast(string title, string text, Action onYes) { }
            public bool ConfirmChange(string title, string details, bool isRisky) => false;
            public ConnectionRef PickConnection() => null;
            public IModuleDocument OpenDocument(ModuleInfo module, OpenRequest request) => throw new NotSupportedException();
            public void SetDocumentConnection(IModuleDocument document, ConnectionRef connection) { }
            public HostIntentHandler ChooseIntentHandler(string intentText, IList<HostIntentHandler> handlers, out bool remember) => throw new NotSupportedException();
            public Task RefreshObjects(ConnectionRef connection) => Task.FromResult(0);
            public string ShortcutOf(string fullCommandId) => string.Empty;
            public void ShowConnectionNotes(ConnectionRef connection) { }
        }
    }
}
