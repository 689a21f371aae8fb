/*
 * Gives modules their host services and runs what they contribute. A per-module settings service
 * routes each key to a JSON store, either in the profile's settings folder or, for
 * project-required fields, in the folder of the loaded project behind the given connection. Secret
 * text is kept protected at rest and unprotected on read. Tool calls go through lookup, connection
 * resolution, optional preparation, a session grant or an approval prompt, and then execution with
 * the owning module's services. Commands run with their failures shown as messages, and a small
 * dialog lets the user pick one connection from a list.
 */
using App.Ui;
using TalnoTo.App.Assistant;
using TalnoTo.App.Projects;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace TalnoTo.App.Modules
{
    /// <summary>
    /// Settings service scoped to one module: ordinary settings live in the profile's settings
    /// folder; project-scoped settings live in the folder of the project that owns the connection.
    /// </summary>
    public class ModuleSettingsService : ISettingsService
    {
        /// <summary>
        /// Supplies the settings stores, the loaded projects and the app data folder that the store
        /// paths are built from.
        /// </summary>
        private readonly HostServiceHub hub;

        /// <summary>
        /// The module id; Owner sanitizes it into a folder or file name.
        /// </summary>
        private readonly string ownerId;

        /// <summary>
        /// Invoked on every lookup, so fields collected after construction are still found. A null
        /// delegate or definition means no field, so every key becomes a profile-scoped setting
        /// with no default.
        /// </summary>
        private readonly Func<SettingsDefinition> definition;

        /// <summary>
        /// Backing delegate for Changed; it is raised only from the Changed events of the stores
        /// hooked below.
        /// </summary>
        private EventHandler<string> changed;

        /// <summary>
        /// Stores whose Changed event already forwards to this service. Store is called on every
        /// access, and this set keeps a store from being subscribed more than once; the lock guards
        /// it against concurrent Store calls.
        /// </summary>
        private readonly HashSet<SettingsStore> hooked = new HashSet<SettingsStore>();

        public ModuleSettingsService(HostServiceHub hub, string ownerId, Func<SettingsDefinition> definition)
        {
            this.hub = hub;
            this.ownerId = ownerId;
            this.definition = definition;
        }

        /// <summary>Scoped to a module; its settings definition is read when needed (it is collected after the services are made).</summary>
        public ModuleSettingsService(HostServiceHub hub, ModuleInfo module)
            : this(hub, module.Id, () => module.Settings)
        {
        }

        public event EventHandler<string> Changed
        {
            add
            {
                changed += value;
                // Hooks the profile store as soon as anyone listens. Project stores are hooked
                // only once a project-scoped key is first accessed, so changes there are not heard
                // before that.
                Store(null, null);
            }
            remove
            {
                changed -= value;
            }
        }

        public string OwnerId => ownerId;

        public T Get<T>(string key, ConnectionRef context = null)
        {
            SettingField field = FieldOf(key);
            JToken token;
            // Store runs outside the try, so a project-required field without a context, or with
            // an unloaded project, throws here instead of falling back to the default.
            if (Store(field, context).TryGetToken(key, out token))
            {
                try
                {
                    // Secret fields hold protected text. An empty stored value, or one that cannot
                    // be unprotected, yields an empty string converted to T, not the declared
                    // default.
                    if (field != null && field.Type == SettingFieldType.SecretText)
                    {
                        string stored = token.ToObject<string>();
                        string plain;
                        return Convert<T>(string.IsNullOrEmpty(stored) ? string.Empty : (SecretProtector.TryUnprotect(stored, out plain) ? plain : string.Empty));
                    }
                    return token.ToObject<T>();
                }
                catch (Exception)
                {
                    // A corrupt stored value falls through to the declared default.
                }
            }
            // Reached when nothing is saved or the saved token failed to convert. Without a field
            // or default the result is default(T), e.g. 0 for int or null for string.
            if (field == null || field.Default == null)
            {
                return default(T);
            }
            return Convert<T>(field.Default);
        }

        public void Set(string key, object value, ConnectionRef context = null)
        {
            SettingField field = FieldOf(key);
            if (field != null && field.Type == SettingFieldType.SecretText)
            {
                // Null becomes empty. An empty secret is stored as a plain empty string, which Get
                // returns without unprotecting; anything else is stored protected.
                string plain = Convert<string>(value ?? string.Empty);
                value = plain.Length == 0 ? string.Empty : (object)SecretProtector.Protect(plain);
            }
            Store(field, context).Set(key, value);
        }

        public void Reset(string key, ConnectionRef context = null)
        {
            // After removal, Get falls back to the declared default.
            Store(FieldOf(key), context).Remove(key);
        }

        public bool HasSavedValue(string key, ConnectionRef context = null)
        {
            return Store(FieldOf(key), context).Contains(key);
        }

        public string Validate(string key, object value)
        {
            SettingField field = FieldOf(key);
            // Keys with no declared field are not checked and yield null.
            return field == null ? null : SettingValidator.Validate(field, value);
        }

        /// <summary>
        /// Always the profile-folder store, because no field means no project scope.
        /// </summary>
        public SettingsStore AppStore => Store(null, null);

        private SettingField FieldOf(string key)
        {
            SettingsDefinition def = definition == null ? null : definition();
            // Ordinal key match; when several fields share a key, only the first counts.
            return def == null ? null : def.Fields.FirstOrDefault(f => f.Key == key);
        }

        private SettingsStore Store(SettingField field, ConnectionRef context)
        {
            SettingsStore store = hub.SettingsStores.For(Owner(field, context));
            lock (hooked)
            {
                // Add returns false for a store instance already in the set, so each instance gets
                // exactly one forwarding handler.
                if (hooked.Add(store))
                {
                    // Only the key is forwarded; OnChanged reports this service as the sender
                    // instead of the store.
                    store.Changed += (sender, changedKey) => OnChanged(changedKey);
                }
            }
            return store;
        }

        private string Owner(SettingField field, ConnectionRef context)
        {
            // Every character outside letters, digits, dot, underscore and hyphen becomes an
            // underscore, e.g. "My Module/1" becomes "My_Module_1".
            string name = Regex.Replace(ownerId, "[^A-Za-z0-9._-]", "_");
            if (field != null && field.Scope == SettingScope.ProjectRequired)
            {
                if (context == null)
                {
                    throw new InvalidOperationException("Setting '" + field.Key + "' requires a project connection in its context");
                }
                // Only an available project whose id matches the connection's project id counts;
                // the first such match is used.
                LoadedProject project = hub.Projects.Projects.FirstOrDefault(p => p.IsAvailable && p.Info.Id == context.ProjectId);
                if (project == null)
                {
                    throw new InvalidOperationException("The project for that connection is not loaded");
                }
                // E.g. <project folder>/Settings/My_Module_1/Settings.json, one file per module
                // inside each project.
                return Path.Combine(project.Folder, "Settings", name, "Settings.json");
            }
            // Every other scope, and unknown keys, land in one file per module, e.g. <settings
            // folder>/My_Module_1.json.
            return Path.Combine(ProfilePaths.SettingsFolder(hub.AppDataFolder), name + ".json");
        }

        private static T Convert<T>(object value)
        {
            // A value already of type T is returned as is; otherwise it round-trips through
            // JToken, e.g. a long default of 5 read as int gives 5. A failed conversion throws,
            // and in Get's default path nothing catches it.
            if (value is T)
            {
                return (T)value;
            }
            return JToken.FromObject(value).ToObject<T>();
        }

        private void OnChanged(string key)
        {
            // Copied to a local so a handler removed between the check and the call cannot leave a
            // null delegate to invoke.
            EventHandler<string> handler = changed;
            if (handler != null)
            {
                handler(this, key);
            }
        }
    }

    /// <summary>
    /// Runs host tools: resolves the tool, decides approval, and runs it with the module's services.
    /// </summary>
    public class ToolInvoker
    {
        private readonly HostServiceHub hub;

        /// <summary>
        /// Resolves connection ids from tool arguments and supplies the active connection as
        /// fallback.
        /// </summary>
        private readonly ProjectsAdapter projects;

        public ToolInvoker(HostServiceHub hub)
        {
            this.hub = hub;
            this.projects = new ProjectsAdapter(hub);
        }

        public Task<ToolResult> InvokeAsync(string fullName, ToolCall call, string sessionId, CancellationToken cancellation)
        {
            // Without raw arguments no session grant can match, so every tool that needs approval
            // is put to the approval service.
            return InvokeAsync(fullName, call, sessionId, cancellation, null, null);
        }

        /// <summary>
        /// Runs one tool call end to end: approval (unless the call covers an earlier
        /// "Allow this tool for this conversation" grant), execution with HostServices wired from
        /// the tool's own module, and cancellation.
        /// </summary>
        /// <param name="fullName">The tool's Module.Tool full identifier.</param>
        /// <param name="call">The parsed tool call.</param>
        /// <param name="sessionId">The conversation the call belongs to, when one is known.</param>
        /// <param name="cancellation">Cancellation for the tool's work.</param>
        /// <param name="rawArguments">The arguments exactly as the provider sent them, used to match
        /// an earlier grant for this tool.</param>
        /// <param name="notes">Optional dictionary filled with decision and outcome details.</param>
        public async Task<ToolResult> InvokeAsync(string fullName, ToolCall call, string sessionId, CancellationToken cancellation, JToken rawArguments, IDictionary<string, string> notes = null)
        {
            // Full names match ordinally, so case must agree exactly.
            HostTool ht = hub.Manager.GetTools().FirstOrDefault(t => string.Equals(t.FullName, fullName, StringComparison.Ordinal));
            if (ht == null)
            {
                return ToolResult.Error("Tool is not available: " + fullName);
            }

            // Overwrites the call's name with the tool's short name; DescribeCall and the notes
            // show this name.
            call.ToolName = ht.Tool.Name;
            ConnectionRef connection = ConnectionFor(call);
            if (notes != null)
            {
                ActivityNotes.WriteConnectionNotes(notes, connection);
            }

            bool readOnly = false;
            string targetPath = null;
            // Generic actions and skill helpers skip preparation and approval entirely and run
            // with no target and not read-only.
            if (ht.Tool.Kind != ToolKind.GenericAction && ht.Tool.Kind != ToolKind.SkillHelper)
            {
                // Inspect the proposed change before deciding: the approval prompt shows what
                // will actually be submitted (target path, exact content).
                ToolPreparation preparation = PrepareTool(ht, call);
                // A refusal stops the call before any grant is consumed or anyone is asked. A null
                // preparation, from a tool with no Prepare, carries on.
                if (preparation != null && preparation.Error != null)
                {
                    if (notes != null)
                    {
                        notes[ActivityNotes.NoteOutcome] = ActivityNotes.DecisionPreparationRefused;
                        notes[ActivityNotes.NoteScript] = preparation.Error;
                    }

                    return ToolResult.Error(preparation.Error);
                }

                string grantedTarget = null;
                if (rawArguments != null && hub.ApprovalGrants.TryConsume(fullName, rawArguments, out readOnly, out grantedTarget))
                {
                    // A grant can carry its own target; otherwise the prepared target is used, and
                    // read-only comes from the grant.
                    targetPath = grantedTarget ?? (preparation == null ? null : preparation.TargetPath);
                    if (notes != null)
                    {
                        notes[ActivityNotes.NoteDecision] = ActivityNotes.DecisionSessionGrant;
                    }
                }
                else
                {
                    // The request reuses the preparation made above, so the tool's Prepare runs
                    // only once per call.
                    ApprovalOutcome outcome = await hub.Approval.DecideAsync(BuildApprovalRequest(ht, call, connection, preparation));
                    if (notes != null)
                    {
                        notes[ActivityNotes.NoteDecision] = outcome.Decision;
                    }

                    if (!outcome.Approved)
                    {
                        if (notes != null)
                        {
                            notes[ActivityNotes.NoteOutcome] = ActivityNotes.OutcomeDeclined;
                            notes[ActivityNotes.NoteScript] = ActivityNotes.DescribeToolCall(ht, call, preparation == null ? null : preparation.TargetPath);
                        }

                        return ToolResult.Error(outcome.Message);
                    }

                    // A missing verdict counts as not read-only.
                    readOnly = outcome.Verdict != null && outcome.Verdict.IsReadOnly;
                    targetPath = preparation == null ? null : preparation.TargetPath;
                }
            }

            try
            {
                // Row reading is off (0) unless there is a connection and the policy allows it,
                // then 20 rows; a policy that throws leaves it off.
                int maxRows = 0;
                try
                {
                    if (connection != null && new AssistantPolicy(hub).RowReadingAllowed(connection.ConnectionId))
                    {
                        maxRows = 20;
                    }
                }
                catch (Exception)
                {
                    maxRows = 0;
                }

                // Services come from the tool's own module, whoever asked for the call.
                ToolContext context = new ToolContext
                {
                    Services = ht.Module.Services,
                    SessionId = sessionId,
                    OpenedBy = OpenedBy.Assistant,
                    Cancellation = cancellation,
                    MaxRows = maxRows,
                    ScriptIsReadOnly = readOnly,
                    ApprovedTarget = targetPath
                };

                if (notes != null)
                {
                    notes[ActivityNotes.NoteScript] = ActivityNotes.DescribeToolCall(ht, call, targetPath);
                }

                ToolResult result = await ht.Tool.Invoke(call, context);
                // Only calls with an approved target are logged; a null result counts as a failure
                // in the log line.
                if (targetPath != null)
                {
                    AppLog.Info("ModuleHost", "AI tool '" + fullName + "' touched '" + targetPath + "': " + ((result == null || result.IsError) ? "the request failed" : "it completed"));
                }

                return result ?? ToolResult.Error("The tool returned no result");
            }
            catch (OperationCanceledException)
            {
                return ToolResult.Error("The tool request was cancelled");
            }
            catch (Exception ex)
            {
                AppLog.Error("ModuleHost", "AI tool '" + fullName + "' failed", ex);
                // The inner exception's message is preferred because it usually names the real
                // failure behind a wrapper.
                return ToolResult.Error("Tool failed: " + (ex.InnerException ?? ex).Message);
            }
        }

        internal ApprovalRequest BuildApprovalRequest(HostTool ht, ToolCall call, ConnectionRef connection)
        {
            // Convenience overload that runs the tool's preparation itself.
            return BuildApprovalRequest(ht, call, connection, PrepareTool(ht, call));
        }

        /// <summary>
        /// Runs the tool's own inspection of the exact change it is about to make, on this thread
        /// before approval. A tool that cannot be inspected safely returns a refusal, which stops
        /// the call; a throwing inspection is treated as a refusal too, never as "no preview".
        /// </summary>
        internal ToolPreparation PrepareTool(HostTool ht, ToolCall call)
        {
            if (ht.Tool.Prepare == null)
            {
                // No Prepare means no preview; InvokeAsync treats null as permission to go on to
                // approval.
                return null;
            }

            try
            {
                // A Prepare that returns null is turned into a refusal.
                return ht.Tool.Prepare(call, ht.Module.Services) ?? ToolPreparation.Refuse("The tool did not report what it would change.");
            }
            catch (Exception ex)
            {
                AppLog.Error("ModuleHost", "Inspecting the change of tool '" + ht.FullName + "' failed", ex);
                return ToolPreparation.Refuse("The tool could not inspect this change: " + (ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// A warning for content that holds text the log scrubber would hide.
        /// </summary>
        internal static string ExposureWarning(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }

            // Any difference after scrubbing means the scrubber found something to hide.
            if (AppLog.Scrub(content) == content)
            {
                return null;
            }

            return "Parts of this content were hidden before it was shown or recorded: they look like passwords or keys. Review with care before approving.";
        }

        internal ApprovalRequest BuildApprovalRequest(HostTool ht, ToolCall call, ConnectionRef connection, ToolPreparation preparation)
        {
            // Medium when the tool has no assessor or its assessor throws; the failure is only
            // logged.
            RiskLevel risk = RiskLevel.Medium;
            try
            {
                if (ht.Tool.AssessRisk != null)
                {
                    risk = ht.Tool.AssessRisk(call);
                }
            }
            catch (Exception ex)
            {
                AppLog.Error("ModuleHost", "Tool '" + ht.FullName + "' could not assess its risk", ex);
            }

            // Show the script the tool reports for this call in the approval prompt.
            string script = null;
            try
            {
                if (ht.Tool.ScriptOf != null)
                {
                    // A null script becomes empty, while a throwing ScriptOf leaves null, so "no
                    // script reported" and "script failed" stay distinct.
                    script = ht.Tool.ScriptOf(call) ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                AppLog.Error("ModuleHost", "Producing the script of tool '" + ht.FullName + "' failed", ex);
                script = null;
            }

            // Details prefer the preparation's summary over the JSON dump of the arguments. The
            // warning prefers the tool's own warning, else checks the content for scrubbable text;
            // with no preparation there is no warning.
            return new ApprovalRequest
            {
                Title = ht.Module.DisplayName + " - " + ht.Tool.Name,
                Details = preparation != null && preparation.Summary != null ? preparation.Summary : DescribeCall(call),
                Connection = connection,
                Risk = risk,
                RequestedBy = OpenedBy.Assistant,
                Script = script,
                AlwaysAsk = ht.Tool.AlwaysAsk,
                TargetPath = preparation == null ? null : preparation.TargetPath,
                Content = preparation == null ? null : preparation.Content,
                Warning = preparation == null ? null : (preparation.Warning ?? ExposureWarning(preparation.Content))
            };
        }

        internal ConnectionRef ResolveConnectionFor(ToolCall call)
        {
            // Internal entry point to the same resolution InvokeAsync uses.
            return ConnectionFor(call);
        }

        private ConnectionRef ConnectionFor(ToolCall call)
        {
            // Falls back to the active connection when connection_id is missing, is not a Guid, or
            // names no known connection.
            string id = call.GetString("connection_id");
            Guid parsed;
            if (id != null && Guid.TryParse(id, out parsed))
            {
                ConnectionRef named = projects.Find(parsed);
                if (named != null)
                {
                    return named;
                }
            }

            return projects.ActiveConnection;
        }

        private static string DescribeCall(ToolCall call)
        {
            try
            {
                return call.ToolName + "\n" + Newtonsoft.Json.JsonConvert.SerializeObject(call.Arguments, Newtonsoft.Json.Formatting.Indented);
            }
            catch (Exception)
            {
                // When the arguments cannot be serialized, only the tool name is shown.
                return call.ToolName;
            }
        }
    }

    /// <summary>
    /// Executes host commands: shows a message instead of throwing.
    /// </summary>
    public class CommandRunner
    {
        private readonly HostServiceHub hub;

        public CommandRunner(HostServiceHub hub)
        {
            this.hub = hub;
        }

        /// <summary>Runs a command by full id; returns false when no such command exists.</summary>
        public bool Execute(string fullId, CommandContext context)
        {
            // Command ids match case-insensitively, unlike the ordinal match used for tool names.
            HostCommand command = hub.Manager.GetCommands().FirstOrDefault(c => string.Equals(c.FullId, fullId, StringComparison.OrdinalIgnoreCase));
            if (command == null)
            {
                return false;
            }

            return Execute(command, context);
        }

        public bool Execute(HostCommand command, CommandContext context)
        {
            try
            {
                // A null check means always available. An unavailable command returns false
                // silently, the same result as an unknown id.
                if (command.Command.IsAvailable != null && !command.Command.IsAvailable(context))
                {
                    return false;
                }

                // Exceptions from the availability check and from Execute both land in the handler
                // below.
                command.Command.Execute(context);
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("ModuleHost", "Module command '" + command.FullId + "' failed", ex);
                // The user sees the failure instead of an exception. The false result cannot be
                // told apart from "not available".
                hub.Shell.ShowMessage("'" + command.Command.Text + "' from " + command.Module.DisplayName + " failed: " + (ex.InnerException ?? ex).Message, MessageKind.Error);
                return false;
            }
        }
    }

    /// <summary>Small picker dialog listing connections.</summary>
    public class PickConnectionDialog : DevExpress.XtraEditors.XtraForm
    {
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.LabelControl lblPrompt;
        private DevExpress.XtraEditors.ListBoxControl lstConnections;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;

        /// <summary>
        /// Selects the entry equal to current, or the last such entry if several match. Otherwise
        /// the first entry is selected; with an empty list OK stays disabled.
        /// </summary>
        public PickConnectionDialog(System.Collections.Generic.IEnumerable<ConnectionRef> connections, ConnectionRef current)
        {
            this.InitializeComponent();
            foreach (ConnectionRef c in connections)
            {
                int index = lstConnections.Items.Add(new ConnectionItem { Connection = c });
                if (current != null && c.Equals(current))
                {
                    lstConnections.SelectedIndex = index;
                }
            }

            if (lstConnections.SelectedIndex < 0 && lstConnections.Items.Count > 0)
            {
                lstConnections.SelectedIndex = 0;
            }

            btnOk.Enabled = lstConnections.SelectedIndex >= 0;
        }

        public ConnectionRef Selected
        {
            get
            {
                // Null when nothing is selected.
                ConnectionItem row = lstConnections.SelectedItem as ConnectionItem;
                return row == null ? null : row.Connection;
            }
        }

        private void lstConnections_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            btnOk.Enabled = lstConnections.SelectedIndex >= 0;
        }

        private void lstConnections_DoubleClick(object sender, System.EventArgs e)
        {
            // Double-click accepts only what OK would accept, so an empty list cannot close with
            // OK.
            if (btnOk.Enabled)
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Wraps a connection so the list box can show it through ToString.
        /// </summary>
        private class ConnectionItem
        {
            public ConnectionRef Connection;
            public override string ToString()
            {
                // E.g. "Sales / Main  (PROD)": project, connection name, and the environment in
                // upper case.
                return Connection.ProjectName + " / " + Connection.ConnectionName + "  (" + Connection.Environment.ToString().ToUpperInvariant() + ")";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancel closes through its DialogResult and the form's CancelButton. OK sets DialogResult
        /// in its click handler, and Enter triggers it as AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPrompt = new DevExpress.XtraEditors.LabelControl();
            this.lstConnections = new DevExpress.XtraEditors.ListBoxControl();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.lstConnections)).BeginInit();
            this.SuspendLayout();
            this.lblPrompt.Location = new System.Drawing.Point(16, 16);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Text = "What is this used for?";
            this.lstConnections.Location = new System.Drawing.Point(16, 40);
            this.lstConnections.Name = "lstConnections";
            this.lstConnections.Size = new System.Drawing.Size(448, 240);
            this.lstConnections.TabIndex = 0;
            this.lstConnections.SelectedIndexChanged += new System.EventHandler(this.lstConnections_SelectedIndexChanged);
            this.lstConnections.DoubleClick += new System.EventHandler(this.lstConnections_DoubleClick);
            this.btnOk.Location = new System.Drawing.Point(294, 296);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 28);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "Use";
            this.btnOk.Click += new System.EventHandler(this.BtnOk_Click);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(384, 296);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 28);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(480, 340);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstConnections);
            this.Controls.Add(this.lblPrompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PickConnectionDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connect To";
            ((System.ComponentModel.ISupportInitialize)(this.lstConnections)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
