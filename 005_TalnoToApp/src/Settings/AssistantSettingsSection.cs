/*
 * Presents the assistant settings as a WinForms user control and saves each edit as soon as it is
 * made. Bind must run before the page is used: it stores the hub and services, derives the
 * settings service and the policy from the hub, fills the help buttons, loads the editors and
 * starts the first Claude probe. While LoadUi runs, the _loading flag is set so the change
 * handlers, which write to the settings service or AssistantPolicy, ignore the values it assigns.
 * The Claude probe runs on a worker task and returns through BeginInvoke, or through a locked
 * pending slot if the handle does not exist yet, and a generation counter keeps only the newest
 * result. Switching a change combo to direct execution, or checking row reading for a Global
 * connection, first goes through the replaceable Question confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using App.Ui;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using TalnoTo.App.Assistant;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Settings
{
    // Assistant settings for the Ask-AI integration: Claude CLI location and readiness check,
    // the switch that lets Claude Code work with the application, per-environment statement approvals, per-connection row reading, log
    // size and font, and the MCP client configuration. Checkboxes and spin editors persist through
    // the module's settings service; the approval combos are edited through AssistantPolicy.
    public class AssistantSettingsSection : UserControl
    {
        /// <summary>
        /// Set by Bind. Until then it is null, which makes OnReminderChanged and OnHowToInstall
        /// return early.
        /// </summary>
        private HostServiceHub _hub;
        private AssistantService _service;
        private ClaudeLocator _locator;
        /// <summary>
        /// Derived from the hub in Bind. Every Get and Set uses a key from the StringTable key set
        /// that GetHelpButtonsByKey also uses.
        /// </summary>
        private ModuleSettingsService _settings;
        /// <summary>
        /// Null until Bind runs. The combo and row handlers check for null so that events raised
        /// before binding do nothing.
        /// </summary>
        private AssistantPolicy _policy;
        /// <summary>
        /// Set only for the length of a programmatic update, meaning LoadUi or the combo revert in
        /// OnChangeChanged. While it is set, every handler that writes settings or policy returns
        /// early.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Raised once per CheckClaude call. ApplyStatus drops any result whose captured number no
        /// longer equals this value.
        /// </summary>
        private int _generation;

        // Last probed readiness, for consumers that show the Claude status elsewhere.
        public ClaudeStatus LastStatus { get; private set; }

        /// <summary>
        /// Raised by ApplyStatus, on the UI thread, after LastStatus and the status label have been
        /// updated for the newest probe.
        /// </summary>
        public event EventHandler StatusShown;

        /// <summary>
        /// Filled by LoadRows with connections in the same sorted order as the list items.
        /// </summary>
        private readonly List<ConnectionRef> _rows = new List<ConnectionRef>();

        // Replaceable by the host; defaults to a local Yes/No dialog.
        public Func<string, string, bool> Question;

        // The background readiness check completes on a thread; its result is marshalled to the
        // UI thread and ignored once stale (a newer probe is in flight or the section was disposed).
        // The result is parked under a lock until the handle exists (BeginInvoke throws
        // InvalidOperationException before show), and delivered when the handle is created.
        private readonly object _gate = new object();
        /// <summary>
        /// Holds at most one parked result as (generation, status). A later probe that also
        /// finishes before the handle exists overwrites it.
        /// </summary>
        private Tuple<int, ClaudeStatus> _pending;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.GroupControl _grpDetect;
        private DevExpress.XtraEditors.CheckEdit _chkEnabled;
        private DevExpress.XtraEditors.CheckEdit _chkReminder;
        private DevExpress.XtraEditors.SimpleButton _btnHowToInstall;
        /// <summary>
        /// This and the other SettingHelpButton fields get their title and text from
        /// BindHelpButtons, not from the designer.
        /// </summary>
        private SettingHelpButton _helpEnabled;
        private DevExpress.XtraEditors.LabelControl _lblIntro;
        private DevExpress.XtraEditors.GroupControl _grpPaths;
        private DevExpress.XtraEditors.LabelControl _lblClaudePath;
        private DevExpress.XtraEditors.ButtonEdit _txtClaudePath;
        private SettingHelpButton _helpClaudePath;
        private DevExpress.XtraEditors.SimpleButton _btnFind;
        private SettingHelpButton _helpReminder;
        private DevExpress.XtraEditors.SimpleButton _btnInstallClaude;
        private DevExpress.XtraEditors.LabelControl _lblClaudeStatus;
        private DevExpress.XtraEditors.GroupControl _grpEnvironments;
        private DevExpress.XtraEditors.LabelControl _lblSectionPermissions;
        private DevExpress.XtraEditors.LabelControl _lblColumnChange;
        private DevExpress.XtraEditors.LabelControl _lblEnvGlobal;
        private DevExpress.XtraEditors.ComboBoxEdit _cboReadGlobal;
        private SettingHelpButton _helpReadGlobal;
        private DevExpress.XtraEditors.ComboBoxEdit _cboDmlGlobal;
        private SettingHelpButton _helpDmlGlobal;
        private DevExpress.XtraEditors.LabelControl _lblEnvProd;
        private DevExpress.XtraEditors.ComboBoxEdit _cboReadProd;
        private SettingHelpButton _helpReadProd;
        private DevExpress.XtraEditors.ComboBoxEdit _cboDmlProd;
        private SettingHelpButton _helpDmlProd;
        private DevExpress.XtraEditors.LabelControl _lblEnvTest;
        private DevExpress.XtraEditors.ComboBoxEdit _cboReadTest;
        private SettingHelpButton _helpReadTest;
        private DevExpress.XtraEditors.ComboBoxEdit _cboDmlTest;
        private SettingHelpButton _helpDmlTest;
        private DevExpress.XtraEditors.LabelControl _lblRowHint;
        private DevExpress.XtraEditors.GroupControl _grpRows;
        private DevExpress.XtraEditors.LabelControl _lblRowBlurb;
        private DevExpress.XtraEditors.CheckedListBoxControl _lstRows;
        private DevExpress.XtraEditors.LabelControl _lblNoRows;
        private SettingHelpButton _helpRowReading;
        private DevExpress.XtraEditors.GroupControl _grpLog;
        private DevExpress.XtraEditors.GroupControl _grpFont;
        private DevExpress.XtraEditors.LabelControl _lblFontCaption;
        private DevExpress.XtraEditors.SpinEdit _numLogFont;
        private SettingHelpButton _helpLogFont;
        private DevExpress.XtraEditors.LabelControl _lblCapCaption;
        private DevExpress.XtraEditors.SpinEdit _numRetentionMonths;
        private SettingHelpButton _helpLogCap;
        private DevExpress.XtraEditors.GroupControl _grpMcp;
        private DevExpress.XtraEditors.SimpleButton _btnRevealMcpConfig;
        private SettingHelpButton _helpMcp;
        private DevExpress.XtraEditors.MemoEdit _txtMcpFacts;
        private DevExpress.XtraEditors.SimpleButton _btnCopyMcpConfig;

        /// <summary>
        /// The read combos list the direct caption (Text341) first, and the change combos list the
        /// Ask caption (Text342) first. ModeText and the handlers compare against these same two
        /// captions. Adding items does not select one, so selection is left to LoadUi.
        /// </summary>
        public AssistantSettingsSection()
        {
            InitializeComponent();
            Question = Ask;
            // A probe that finished before the control had a window is delivered here, once the
            // handle exists.
            HandleCreated += delegate { DeliverPending(); };
            _cboReadGlobal.Properties.Items.AddRange(new object[] { StringTable.Text341(), StringTable.Text342() });
            _cboReadProd.Properties.Items.AddRange(new object[] { StringTable.Text341(), StringTable.Text342() });
            _cboReadTest.Properties.Items.AddRange(new object[] { StringTable.Text341(), StringTable.Text342() });
            _cboDmlGlobal.Properties.Items.AddRange(new object[] { StringTable.Text342(), StringTable.Text341() });
            _cboDmlProd.Properties.Items.AddRange(new object[] { StringTable.Text342(), StringTable.Text341() });
            _cboDmlTest.Properties.Items.AddRange(new object[] { StringTable.Text342(), StringTable.Text341() });
        }

        /// <summary>
        /// Order matters. LoadUi needs _settings and _policy, and CheckClaude reads the path box
        /// that LoadUi has just filled, so it probes the saved path. A null locator is replaced
        /// with a default ClaudeLocator.
        /// </summary>
        public void Bind(HostServiceHub hub, AssistantService service, ClaudeLocator locator)
        {
            _hub = hub;
            _service = service;
            _locator = locator ?? new ClaudeLocator();
            _settings = AssistantSettings.ServiceFor(hub);
            _policy = new AssistantPolicy(hub);
            BindHelpButtons();
            LoadUi();
            CheckClaude();
        }

        // Each button carries its setting's label and help text, composed from the settings definition.
        private void BindHelpButtons()
        {
            // Single throws if a key from GetHelpButtonsByKey has no matching field in the
            // definition, or has more than one.
            var definition = AssistantSettings.Definition();
            foreach (var pair in GetHelpButtonsByKey())
            {
                var field = definition.Fields.Single(f => f.Key == pair.Key);
                pair.Value.HelpTitle = field.Label;
                pair.Value.HelpText = SettingHelp.Compose(field);
            }
        }

        /// <summary>
        /// Maps each settings key to its help button, 13 pairs in all. The collection initializer
        /// throws if two StringTable keys turn out equal. The same keys are used for persistence
        /// elsewhere: Text343 for enabled, Text344 for the Claude path, Text353 for retention and
        /// Text354 for font size.
        /// </summary>
        internal Dictionary<string, SettingHelpButton> GetHelpButtonsByKey()
        {
            return new Dictionary<string, SettingHelpButton>
            {
                { StringTable.Text343(), _helpEnabled },
                { StringTable.Text344(), _helpClaudePath },
                { StringTable.Text345(), _helpReminder },
                { StringTable.Text346(), _helpReadGlobal },
                { StringTable.Text347(), _helpDmlGlobal },
                { StringTable.Text348(), _helpReadProd },
                { StringTable.Text349(), _helpDmlProd },
                { StringTable.Text350(), _helpReadTest },
                { StringTable.Text351(), _helpDmlTest },
                { StringTable.Text352(), _helpRowReading },
                { StringTable.Text353(), _helpLogCap },
                { StringTable.Text354(), _helpLogFont },
                { StringTable.Text355(), _helpMcp }
            };
        }

        /// <summary>
        /// Copies the stored settings and policy into the editors. The finally block clears
        /// _loading even if a read throws, so later user edits are still saved.
        /// </summary>
        private void LoadUi()
        {
            _loading = true;
            try
            {
                _chkEnabled.Checked = _settings.Get<bool>(StringTable.Text343());
                _chkReminder.Checked = ClaudeHelp.ReminderOn(_hub);
                _txtClaudePath.Text = _settings.Get<string>(StringTable.Text344()) ?? string.Empty;
                // The Prod row reads and writes EnvironmentType.QA, and the Test row uses
                // EnvironmentType.Dev, the same mapping EnvOf applies.
                _cboReadGlobal.SelectedItem = ModeText(_policy.Select(EnvironmentType.Global) == StatementPolicy.Ask);
                _cboReadProd.SelectedItem = ModeText(_policy.Select(EnvironmentType.QA) == StatementPolicy.Ask);
                _cboReadTest.SelectedItem = ModeText(_policy.Select(EnvironmentType.Dev) == StatementPolicy.Ask);
                _cboDmlGlobal.SelectedItem = ModeText(_policy.Change(EnvironmentType.Global) == StatementPolicy.Ask);
                _cboDmlProd.SelectedItem = ModeText(_policy.Change(EnvironmentType.QA) == StatementPolicy.Ask);
                _cboDmlTest.SelectedItem = ModeText(_policy.Change(EnvironmentType.Dev) == StatementPolicy.Ask);
                // A stored value outside the spin editor range is clamped before assignment. For
                // example, 0 becomes 1 and 48 becomes 36.
                _numRetentionMonths.Value = Math.Max(1, Math.Min(36, _settings.Get<int>(StringTable.Text353())));
                // LogFontSize already turns failures and non-positive values into 10. This then
                // clamps to 8–20, so 4 becomes 8 and 30 becomes 20.
                _numLogFont.Value = Math.Max(8, Math.Min(20, LogFontSize()));
                LoadRows();
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// Maps the policy to a caption: Ask gives Text342 and Direct gives Text341. The combo
        /// handlers compare SelectedItem against these same strings.
        /// </summary>
        private static string ModeText(bool ask)
        {
            return ask ? StringTable.Text342() : StringTable.Text341();
        }

        /// <summary>
        /// Rebuilds the row-reading list from scratch. Sorting is case-insensitive by project, then
        /// by connection name.
        /// </summary>
        private void LoadRows()
        {
            _rows.Clear();
            _lstRows.Items.Clear();
            try
            {
                IEnumerable<ConnectionRef> connections = new ProjectsAdapter(_hub).GetConnections()
                    .OrderBy(c => c.ProjectName, StringComparer.OrdinalIgnoreCase)
                    .ThenBy(c => c.ConnectionName, StringComparer.OrdinalIgnoreCase);
                foreach (var connection in connections)
                {
                    _rows.Add(connection);
                    // Example caption for a QA connection in project "Sales", connection "Main",
                    // database "Orders": "[QA] Sales › Main (Orders)". The parenthesised part is
                    // left out when DatabaseName is null or empty.
                    var caption = "[" + connection.Environment.ToString().ToUpperInvariant() + "] "
                        + connection.ProjectName + " \u203A " + connection.ConnectionName
                        + (string.IsNullOrEmpty(connection.DatabaseName) ? string.Empty : " (" + connection.DatabaseName + ")");
                    // The item's Value is the ConnectionRef itself, which both check handlers cast
                    // back to read the connection id and environment.
                    _lstRows.Items.Add(new CheckedListBoxItem(connection, caption,
                        _policy.RowReadingAllowed(connection.ConnectionId) ? CheckState.Checked : CheckState.Unchecked));
                }
            }
            catch (Exception ex)
            {
                // Items added before the failure stay in the list. The no-rows label below is
                // shown only if the list ended up empty.
                AppLog.Warn("Settings", "Ask-AI settings: connections could not be listed: " + ex.Message);
            }
            _lblNoRows.Visible = _lstRows.Items.Count == 0;
        }

        // Re-check the Claude CLI, using the path box as the location hint. Detection (which spawns
        // `claude`) runs off the UI thread; the result lands on it.
        public void CheckClaude()
        {
            // The generation and the path hint are captured on the UI thread before the task
            // starts. The worker therefore never reads the text box, and an older probe cannot
            // overwrite a newer one.
            var generation = ++_generation;
            var hint = _txtClaudePath.Text;
            _lblClaudeStatus.Text = StringTable.Text362();
            // The button is disabled until ApplyStatus accepts a result for this generation. If a
            // newer probe is started, it stays disabled until that probe reports.
            _btnFind.Enabled = false;
            // Copied to a local so the running task keeps the locator it started with, even if
            // Bind is called again.
            var locator = _locator;
            System.Threading.Tasks.Task.Run(delegate ()
            {
                ClaudeStatus status;
                try
                {
                    status = locator.Check(hint);
                }
                catch (Exception ex)
                {
                    // Any exception from Check becomes an Unknown status, so the label and the
                    // find button always get a result.
                    status = new ClaudeStatus { State = ClaudeState.Unknown, Message = StringTable.GetString2555() + ex.Message };
                }
                // Park under the lock if the handle does not exist yet (BeginInvoke would throw);
                // a disposed section is dropped.
                lock (_gate)
                {
                    if (IsDisposed)
                    {
                        return;
                    }
                    if (!IsHandleCreated)
                    {
                        _pending = Tuple.Create(generation, status);
                        return;
                    }
                }
                // BeginInvoke queues ApplyStatus on the UI thread. The stale-generation check
                // happens there, against the current _generation.
                try { BeginInvoke((Action) delegate () { ApplyStatus(generation, status); }); }
                catch (InvalidOperationException) { /* disposed while the probe ran */ }
            });
        }

        // Show the latest pending completion once the control has a handle.
        private void DeliverPending()
        {
            // The slot is emptied under the same lock the worker uses to park a result, so each
            // parked result is applied at most once. ApplyStatus then runs outside the lock.
            Tuple<int, ClaudeStatus> pending;
            lock (_gate)
            {
                pending = _pending;
                _pending = null;
            }
            if (pending != null)
            {
                ApplyStatus(pending.Item1, pending.Item2);
            }
        }

        /// <summary>
        /// Runs on the UI thread. Only the newest generation updates LastStatus, re-enables the
        /// find button and raises StatusShown.
        /// </summary>
        private void ApplyStatus(int generation, ClaudeStatus status)
        {
            if (generation != _generation)
            {
                return; // a newer probe is in flight
            }
            LastStatus = status;
            _btnFind.Enabled = true;
            // The prefix is chosen by state, and any other state, including Unknown, gets Text363.
            var prefix = status.State == ClaudeState.Ready ? StringTable.StringEntry366()
                : status.State == ClaudeState.NotInstalled ? StringTable.StringEntry365()
                : status.State == ClaudeState.NotSignedIn ? StringTable.StringEntry364()
                : StringTable.Text363();
            // Example: with Version "1.0" and Path "C:\bin\claude.exe", the message is followed by
            // " (1.0 — C:\bin\claude.exe)". The path is shown only when a version is present.
            _lblClaudeStatus.Text = prefix + status.Message
                + (status.Version == null ? string.Empty : " (" + status.Version + (status.Path == null ? string.Empty : " \u2014 " + status.Path) + ")");
            // The copy-install-command button is visible only while the newest probe reports
            // NotInstalled.
            _btnInstallClaude.Visible = status.State == ClaudeState.NotInstalled;
            // The handler list is copied to a local before the null check and the call.
            var changed = StatusShown;
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
        }

        private void OnRecheckClaude(object sender, EventArgs e)
        {
            CheckClaude();
        }

        private void OnReminderChanged(object sender, EventArgs e)
        {
            // Needs only the hub, because the reminder is stored through ClaudeHelp and not
            // through _settings.
            if (_loading || _hub == null)
            {
                return;
            }
            ClaudeHelp.SetReminder(_hub, _chkReminder.Checked);
        }

        private void OnHowToInstall(object sender, EventArgs e)
        {
            if (_hub == null)
            {
                return;
            }
            // Passes the last known problem state to the help dialog. It falls back to
            // NotInstalled when no probe has finished or Claude was Ready. The callback re-runs
            // the probe after the dialog.
            var current = ((LastStatus != null && LastStatus.State != ClaudeState.Ready)
                ? LastStatus.State : ClaudeState.NotInstalled);
            ClaudeHelp.Show(FindForm(), _hub, _locator, current, delegate () { CheckClaude(); });
        }

        private void OnCopyInstallCommand(object sender, EventArgs e)
        {
            Copy(StringTable.StringEntry367());
        }

        private void OnBrowseClaude(object sender, EventArgs e)
        {
            OpenFileToPath(StringTable.StringEntry368(),
                StringTable.StringEntry369(), _txtClaudePath);
        }

        // Browse for a path into the given box, then save it; the install check re-runs when it changed.
        private void OpenFileToPath(string title, string filter, TextEdit box)
        {
            using (var dialog = new OpenFileDialog { Title = title, Filter = filter, CheckFileExists = true })
            {
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    box.Text = dialog.FileName;
                }
            }
            // Runs even when the dialog is cancelled. SavePaths does nothing if the trimmed text
            // still equals the stored value.
            SavePaths();
        }

        private void OnPathLeave(object sender, EventArgs e)
        {
            SavePaths();
        }

        // Persist the Claude path when it changes, then re-check.
        private void SavePaths()
        {
            if (_loading || _settings == null)
            {
                return;
            }
            // Only the trimmed value is stored, and the text box keeps what was typed. A stored
            // null counts as empty, so clearing a box that was never saved writes nothing and
            // starts no probe.
            var newClaude = (_txtClaudePath.Text ?? string.Empty).Trim();
            if (newClaude == (_settings.Get<string>(StringTable.Text344()) ?? string.Empty))
            {
                return;
            }
            // Saves first, then re-probes, so the new path is both persisted and used as the hint.
            _settings.Set(StringTable.Text344(), newClaude);
            CheckClaude();
        }

        private void OnEnabledChanged(object sender, EventArgs e)
        {
            if (_loading || _settings == null)
            {
                return;
            }
            // The setting is persisted before Apply runs. If Apply throws, the saved value stays,
            // and the user gets a warning toast instead of an unhandled exception.
            _settings.Set(StringTable.Text343(), _chkEnabled.Checked);
            try
            {
                if (_service != null)
                {
                    _service.Apply(_chkEnabled.Checked);
                }
            }
            catch (Exception ex)
            {
                AppLog.Error("Settings", "Ask-AI auto-fix could not be applied", ex);
                Toasts.Warning(FindForm(), StringTable.StringEntry371() + ex.Message, StringTable.StringEntry372());
            }
            // Refreshes the MCP block, because enabling or disabling can change whether the
            // service's host is running.
            UpdateMcpPanel();
        }

        private void OnSelectChanged(object sender, EventArgs e)
        {
            if (_loading || _policy == null)
            {
                return;
            }
            var combo = (ComboBoxEdit) sender;
            // Any selection other than the Ask caption, including a null selection, is saved as
            // Direct.
            _policy.SetSelect(EnvOf(combo), combo.SelectedItem as string == StringTable.Text342() ? StatementPolicy.Ask : StatementPolicy.Direct);
        }

        // Switching a change combo to direct execution asks for confirmation; a refusal (or a
        // policy that rejects the change) reverts the combo to Ask.
        private void OnChangeChanged(object sender, EventArgs e)
        {
            if (_loading || _policy == null)
            {
                return;
            }
            var combo = (ComboBoxEdit) sender;
            var env = EnvOf(combo);
            // Every selection except the direct caption sets Ask at once, with no prompt. Only the
            // move to direct execution is confirmed.
            if ((string) combo.SelectedItem != StringTable.Text341())
            {
                _policy.SetChange(env, StatementPolicy.Ask, false);
                return;
            }
            var place = env == EnvironmentType.QA ? StringTable.StringEntry374() : env == EnvironmentType.Global ? StringTable.StringEntry375() : StringTable.StringEntry373();
            // The Global environment adds an extra sentence to the prompt. Because of
            // short-circuit evaluation, SetChange(Direct, true) is only attempted after the user
            // answers yes.
            if (!Question(StringTable.StringEntry376(),
                StringTable.StringEntry377() + place + StringTable.StringEntry378() + (env == EnvironmentType.Global ? StringTable.StringEntry379() : string.Empty)
                + StringTable.StringEntry380())
                || !_policy.SetChange(env, StatementPolicy.Direct, true))
            {
                // _loading is raised so the revert to the Ask caption does not re-enter this
                // handler and prompt again. The policy is then set to Ask explicitly.
                _loading = true;
                try
                {
                    combo.SelectedItem = StringTable.Text342();
                }
                finally
                {
                    _loading = false;
                }
                _policy.SetChange(env, StatementPolicy.Ask, false);
            }
        }

        /// <summary>
        /// Any control other than the Global or Prod combos, the Test combos included, maps to Dev.
        /// </summary>
        private EnvironmentType EnvOf(Control control)
        {
            if (control == _cboReadGlobal || control == _cboDmlGlobal)
            {
                return EnvironmentType.Global;
            }
            if (control == _cboReadProd || control == _cboDmlProd)
            {
                return EnvironmentType.QA;
            }
            return EnvironmentType.Dev;
        }

        private void OnRowChecking(object sender, ItemCheckingEventArgs e)
        {
            // Only the move to Checked is screened. Unchecking goes straight to OnRowChecked.
            if (_loading || _policy == null || e.NewValue != CheckState.Checked)
            {
                return;
            }
            var connection = (ConnectionRef) ((CheckedListBoxItem) _lstRows.Items[e.Index]).Value;
            // Only connections in the Global environment need confirmation before row reading is
            // allowed.
            if (connection.Environment != EnvironmentType.Global)
            {
                return;
            }
            if (!Question(StringTable.StringEntry381(), StringTable.StringEntry382() + connection.ConnectionName + StringTable.StringEntry383()))
            {
                // Cancelling keeps the item in its current state.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Persists the new check state for the connection behind the item. Items are matched by
        /// index to the list built in LoadRows.
        /// </summary>
        private void OnRowChecked(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            if (_loading || _policy == null)
            {
                return;
            }
            var connection = (ConnectionRef) ((CheckedListBoxItem) _lstRows.Items[e.Index]).Value;
            _policy.SetRowReading(connection.ConnectionId, e.State == CheckState.Checked);
        }

        /// <summary>
        /// Returns the stored log font size, or 10 when the read throws or the stored value is zero
        /// or negative. LoadUi clamps the result.
        /// </summary>
        private int LogFontSize()
        {
            var saved = 10;
            try
            {
                saved = _settings.Get<int>(StringTable.Text354());
            }
            catch (Exception)
            {
                // keep the default
            }
            return saved > 0 ? saved : 10;
        }

        private void OnLogFontChanged(object sender, EventArgs e)
        {
            if (_loading || _settings == null)
            {
                return;
            }
            // The value is saved and applied to Theme at once. The cast drops nothing, because the
            // editor accepts whole numbers only.
            _settings.Set(StringTable.Text354(), (int) _numLogFont.Value);
            Theme.SetFontSize((float) _numLogFont.Value);
        }

        private void OnLogCapChanged(object sender, EventArgs e)
        {
            if (_loading || _settings == null)
            {
                return;
            }
            // Saved as a whole number of months. The editor's 1–36 bounds match the clamp in
            // LoadUi.
            _settings.Set(StringTable.Text353(), (int) _numRetentionMonths.Value);
        }

        // The MCP facts block stays hidden until the reveal button is pressed.
        private void OnRevealMcpConfig(object sender, EventArgs e)
        {
            // Made visible before UpdateMcpPanel is called, because that method returns without
            // doing anything while the memo is hidden.
            _txtMcpFacts.Visible = true;
            _btnCopyMcpConfig.Visible = true;
            UpdateMcpPanel();
        }

        // Fills the visible MCP facts text with the client configuration (URL, token and the
        // connection value hint) while the host runs, or with the inactive notice otherwise.
        private void UpdateMcpPanel()
        {
            if (!_txtMcpFacts.Visible)
            {
                return;
            }
            var host = _service == null ? null : _service.Host;
            // The last argument is the connection value hint written into the generated client
            // configuration. The same literal is used by OnCopyMcpConfig.
            _txtMcpFacts.Text = (host == null || !host.IsRunning)
                ? StringTable.StringEntry386()
                : StringTable.StringEntry384() + TalnoTo.Mcp.McpDiscovery.BuildClientConfig(host.Url, host.Token, "name:ENVIRONMENT\\Project\\Connection");
            // Copying is possible only while a host exists and reports IsRunning.
            _btnCopyMcpConfig.Enabled = host != null && host.IsRunning;
        }

        private void OnCopyMcpConfig(object sender, EventArgs e)
        {
            var host = _service == null ? null : _service.Host;
            // Checked again at click time, because the host may have stopped since the panel was
            // filled.
            if (host != null && host.IsRunning)
            {
                Copy(TalnoTo.Mcp.McpDiscovery.BuildClientConfig(host.Url, host.Token, "name:ENVIRONMENT\\Project\\Connection"));
            }
        }

        private void Copy(string text)
        {
            try
            {
                // Clipboard access can throw, for example when another process holds the
                // clipboard. The failure is only logged.
                Clipboard.SetText(text);
            }
            catch (Exception ex)
            {
                AppLog.Warn("Settings", "Ask-AI copy to clipboard failed: " + ex.Message);
            }
        }

        private bool Ask(string title, string body)
        {
            // Button2, No, is the default, so pressing Enter declines the confirmation.
            return XtraMessageBox.Show(FindForm(), body, title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The groups are stacked top to bottom: detection, paths, environments,
        /// rows, log, MCP, font. All change handlers are wired here, so they also fire while LoadUi
        /// fills the editors, which is why the _loading guard exists. The path box saves on
        /// Validated and browses from its ellipsis button.
        /// </summary>
        private void InitializeComponent()
        {
            this._grpDetect = new DevExpress.XtraEditors.GroupControl();
            this._chkEnabled = new DevExpress.XtraEditors.CheckEdit();
            this._chkReminder = new DevExpress.XtraEditors.CheckEdit();
            this._btnHowToInstall = new DevExpress.XtraEditors.SimpleButton();
            this._helpEnabled = new SettingHelpButton();
            this._lblIntro = new DevExpress.XtraEditors.LabelControl();
            this._grpPaths = new DevExpress.XtraEditors.GroupControl();
            this._lblClaudePath = new DevExpress.XtraEditors.LabelControl();
            this._txtClaudePath = new DevExpress.XtraEditors.ButtonEdit();
            this._helpClaudePath = new SettingHelpButton();
            this._btnFind = new DevExpress.XtraEditors.SimpleButton();
            this._helpReminder = new SettingHelpButton();
            this._btnInstallClaude = new DevExpress.XtraEditors.SimpleButton();
            this._lblClaudeStatus = new DevExpress.XtraEditors.LabelControl();
            this._grpEnvironments = new DevExpress.XtraEditors.GroupControl();
            this._lblSectionPermissions = new DevExpress.XtraEditors.LabelControl();
            this._lblColumnChange = new DevExpress.XtraEditors.LabelControl();
            this._lblEnvGlobal = new DevExpress.XtraEditors.LabelControl();
            this._cboReadGlobal = new DevExpress.XtraEditors.ComboBoxEdit();
            this._helpReadGlobal = new SettingHelpButton();
            this._cboDmlGlobal = new DevExpress.XtraEditors.ComboBoxEdit();
            this._helpDmlGlobal = new SettingHelpButton();
            this._lblEnvProd = new DevExpress.XtraEditors.LabelControl();
            this._cboReadProd = new DevExpress.XtraEditors.ComboBoxEdit();
            this._helpReadProd = new SettingHelpButton();
            this._cboDmlProd = new DevExpress.XtraEditors.ComboBoxEdit();
            this._helpDmlProd = new SettingHelpButton();
            this._lblEnvTest = new DevExpress.XtraEditors.LabelControl();
            this._cboReadTest = new DevExpress.XtraEditors.ComboBoxEdit();
            this._helpReadTest = new SettingHelpButton();
            this._cboDmlTest = new DevExpress.XtraEditors.ComboBoxEdit();
            this._helpDmlTest = new SettingHelpButton();
            this._lblRowHint = new DevExpress.XtraEditors.LabelControl();
            this._grpRows = new DevExpress.XtraEditors.GroupControl();
            this._lblRowBlurb = new DevExpress.XtraEditors.LabelControl();
            this._lstRows = new DevExpress.XtraEditors.CheckedListBoxControl();
            this._lblNoRows = new DevExpress.XtraEditors.LabelControl();
            this._helpRowReading = new SettingHelpButton();
            this._grpLog = new DevExpress.XtraEditors.GroupControl();
            this._lblCapCaption = new DevExpress.XtraEditors.LabelControl();
            this._numRetentionMonths = new DevExpress.XtraEditors.SpinEdit();
            this._helpLogCap = new SettingHelpButton();
            this._grpMcp = new DevExpress.XtraEditors.GroupControl();
            this._grpFont = new DevExpress.XtraEditors.GroupControl();
            this._lblFontCaption = new DevExpress.XtraEditors.LabelControl();
            this._numLogFont = new DevExpress.XtraEditors.SpinEdit();
            this._helpLogFont = new SettingHelpButton();
            this._btnRevealMcpConfig = new DevExpress.XtraEditors.SimpleButton();
            this._helpMcp = new SettingHelpButton();
            this._txtMcpFacts = new DevExpress.XtraEditors.MemoEdit();
            this._btnCopyMcpConfig = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this._grpDetect)).BeginInit();
            this._grpDetect.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._chkEnabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._chkReminder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpPaths)).BeginInit();
            this._grpPaths.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtClaudePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpEnvironments)).BeginInit();
            this._grpEnvironments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cboReadGlobal.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboDmlGlobal.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboReadProd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboDmlProd.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboReadTest.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboDmlTest.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpRows)).BeginInit();
            this._grpRows.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._lstRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpLog)).BeginInit();
            this._grpLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numRetentionMonths.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpMcp)).BeginInit();
            this._grpMcp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtMcpFacts.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _grpDetect
            // 
            this._grpDetect.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._grpDetect.Controls.Add(this._chkEnabled);
            this._grpDetect.Controls.Add(this._helpEnabled);
            this._grpDetect.Controls.Add(this._lblIntro);
            this._grpDetect.Controls.Add(this._chkReminder);
            this._grpDetect.Controls.Add(this._btnHowToInstall);
            this._grpDetect.Location = new System.Drawing.Point(12, 12);
            this._grpDetect.Name = "_grpDetect";
            this._grpDetect.Size = new System.Drawing.Size(846, 132);
            this._grpDetect.TabIndex = 0;
            this._grpDetect.Text = StringTable.StringEntry372();
            // 
            // _chkEnabled
            // 
            this._chkEnabled.Location = new System.Drawing.Point(12, 35);
            this._chkEnabled.Name = "_chkAutoFix";
            this._chkEnabled.Properties.Caption = StringTable.StringEntry390();
            this._chkEnabled.Size = new System.Drawing.Size(500, 20);
            this._chkEnabled.TabIndex = 0;
            this._chkEnabled.ToolTip = StringTable.StringEntry391();
            this._chkEnabled.CheckedChanged += new System.EventHandler(this.OnEnabledChanged);
            // 
            // _helpEnabled
            // 
            this._helpEnabled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._helpEnabled.Location = new System.Drawing.Point(812, 31);
            this._helpEnabled.Name = "_helpAutoFix";
            this._helpEnabled.Size = new System.Drawing.Size(24, 24);
            this._helpEnabled.TabIndex = 1;
            this._helpEnabled.TabStop = false;
            this._helpEnabled.Text = StringTable.StringEntry399();
            // 
            // _lblIntro
            // 
            this._lblIntro.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this._lblIntro.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._lblIntro.Location = new System.Drawing.Point(12, 62);
            this._lblIntro.Name = "_lblAutoFix";
            this._lblIntro.Size = new System.Drawing.Size(820, 30);
            this._lblIntro.TabIndex = 2;
            this._lblIntro.Text = StringTable.StringEntry401();
            // 
            // _chkReminder
            // 
            this._chkReminder.Location = new System.Drawing.Point(12, 100);
            this._chkReminder.Name = "_chkReminder";
            this._chkReminder.Properties.Caption = StringTable.StringEntry393();
            this._chkReminder.Size = new System.Drawing.Size(500, 20);
            this._chkReminder.TabIndex = 3;
            this._chkReminder.ToolTip = StringTable.StringEntry394();
            this._chkReminder.CheckedChanged += new System.EventHandler(this.OnReminderChanged);
            // 
            // _btnHowToInstall
            // 
            this._btnHowToInstall.Location = new System.Drawing.Point(530, 97);
            this._btnHowToInstall.Name = StringTable.StringEntry395();
            this._btnHowToInstall.Size = new System.Drawing.Size(170, 26);
            this._btnHowToInstall.TabIndex = 4;
            this._btnHowToInstall.Text = StringTable.StringEntry396();
            this._btnHowToInstall.ToolTip = StringTable.StringEntry397();
            this._btnHowToInstall.Click += new System.EventHandler(this.OnHowToInstall);
            // 
            // _grpPaths
            // 
            this._grpPaths.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._grpPaths.Controls.Add(this._lblClaudePath);
            this._grpPaths.Controls.Add(this._txtClaudePath);
            this._grpPaths.Controls.Add(this._helpClaudePath);
            this._grpPaths.Controls.Add(this._btnFind);
            this._grpPaths.Controls.Add(this._helpReminder);
            this._grpPaths.Controls.Add(this._btnInstallClaude);
            this._grpPaths.Controls.Add(this._lblClaudeStatus);
            this._grpPaths.Location = new System.Drawing.Point(12, 154);
            this._grpPaths.Name = "_grpPaths";
            this._grpPaths.Size = new System.Drawing.Size(846, 164);
            this._grpPaths.TabIndex = 1;
            this._grpPaths.Text = StringTable.StringEntry403();
            // 
            // _lblClaudePath
            // 
            this._lblClaudePath.Location = new System.Drawing.Point(12, 38);
            this._lblClaudePath.Name = "_lblClaudePath";
            this._lblClaudePath.TabIndex = 0;
            this._lblClaudePath.Text = StringTable.StringEntry405();
            // 
            // _txtClaudePath
            // 
            this._txtClaudePath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._txtClaudePath.Location = new System.Drawing.Point(230, 35);
            this._txtClaudePath.Name = "_txtClaudePath";
            this._txtClaudePath.Properties.Buttons.Clear();
            this._txtClaudePath.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis));
            this._txtClaudePath.Size = new System.Drawing.Size(570, 20);
            this._txtClaudePath.TabIndex = 1;
            this._txtClaudePath.ToolTip = StringTable.StringEntry407();
            this._txtClaudePath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnBrowseClaude);
            this._txtClaudePath.Validated += new System.EventHandler(this.OnPathLeave);
            // 
            // _helpClaudePath
            // 
            this._helpClaudePath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._helpClaudePath.Location = new System.Drawing.Point(812, 33);
            this._helpClaudePath.Name = "_helpClaudePath";
            this._helpClaudePath.Size = new System.Drawing.Size(24, 24);
            this._helpClaudePath.TabIndex = 2;
            this._helpClaudePath.TabStop = false;
            this._helpClaudePath.Text = StringTable.StringEntry399();
            // 
            // _btnFind
            // 
            this._btnFind.Location = new System.Drawing.Point(230, 68);
            this._btnFind.Name = StringTable.StringEntry409();
            this._btnFind.Size = new System.Drawing.Size(130, 26);
            this._btnFind.TabIndex = 3;
            this._btnFind.Text = StringTable.StringEntry410();
            this._btnFind.ToolTip = StringTable.StringEntry411();
            this._btnFind.Click += new System.EventHandler(this.OnRecheckClaude);
            // 
            // _helpReminder
            // 
            this._helpReminder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._helpReminder.Location = new System.Drawing.Point(812, 69);
            this._helpReminder.Name = "_helpReminder";
            this._helpReminder.Size = new System.Drawing.Size(24, 24);
            this._helpReminder.TabIndex = 4;
            this._helpReminder.TabStop = false;
            this._helpReminder.Text = StringTable.StringEntry399();
            // 
            // _btnInstallClaude
            // 
            this._btnInstallClaude.Location = new System.Drawing.Point(372, 68);
            this._btnInstallClaude.Name = "_btnInstallClaude";
            this._btnInstallClaude.Size = new System.Drawing.Size(230, 26);
            this._btnInstallClaude.TabIndex = 5;
            this._btnInstallClaude.Text = StringTable.StringEntry414();
            this._btnInstallClaude.ToolTip = StringTable.StringEntry415();
            this._btnInstallClaude.Visible = false;
            this._btnInstallClaude.Click += new System.EventHandler(this.OnCopyInstallCommand);
            // 
            // _lblClaudeStatus
            // 
            this._lblClaudeStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._lblClaudeStatus.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this._lblClaudeStatus.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._lblClaudeStatus.Location = new System.Drawing.Point(12, 104);
            this._lblClaudeStatus.Name = "_lblClaudeStatus";
            this._lblClaudeStatus.Size = new System.Drawing.Size(820, 52);
            this._lblClaudeStatus.TabIndex = 6;
            this._lblClaudeStatus.Text = StringTable.Text362();
            // 
            // _grpEnvironments
            // 
            this._grpEnvironments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._grpEnvironments.Controls.Add(this._lblSectionPermissions);
            this._grpEnvironments.Controls.Add(this._lblColumnChange);
            this._grpEnvironments.Controls.Add(this._lblEnvGlobal);
            this._grpEnvironments.Controls.Add(this._cboReadGlobal);
            this._grpEnvironments.Controls.Add(this._helpReadGlobal);
            this._grpEnvironments.Controls.Add(this._cboDmlGlobal);
            this._grpEnvironments.Controls.Add(this._helpDmlGlobal);
            this._grpEnvironments.Controls.Add(this._lblEnvProd);
            this._grpEnvironments.Controls.Add(this._cboReadProd);
            this._grpEnvironments.Controls.Add(this._helpReadProd);
            this._grpEnvironments.Controls.Add(this._cboDmlProd);
            this._grpEnvironments.Controls.Add(this._helpDmlProd);
            this._grpEnvironments.Controls.Add(this._lblEnvTest);
            this._grpEnvironments.Controls.Add(this._cboReadTest);
            this._grpEnvironments.Controls.Add(this._helpReadTest);
            this._grpEnvironments.Controls.Add(this._cboDmlTest);
            this._grpEnvironments.Controls.Add(this._helpDmlTest);
            this._grpEnvironments.Controls.Add(this._lblRowHint);
            this._grpEnvironments.Location = new System.Drawing.Point(12, 328);
            this._grpEnvironments.Name = "_grpEnvironments";
            this._grpEnvironments.Size = new System.Drawing.Size(846, 204);
            this._grpEnvironments.TabIndex = 2;
            this._grpEnvironments.Text = StringTable.StringEntry418();
            // 
            // _lblSectionPermissions
            // 
            this._lblSectionPermissions.Location = new System.Drawing.Point(110, 36);
            this._lblSectionPermissions.Name = "_lblSectionPermissions";
            this._lblSectionPermissions.TabIndex = 0;
            this._lblSectionPermissions.Text = StringTable.StringEntry420();
            // 
            // _lblColumnChange
            // 
            this._lblColumnChange.Location = new System.Drawing.Point(460, 36);
            this._lblColumnChange.Name = StringTable.StringEntry421();
            this._lblColumnChange.TabIndex = 1;
            this._lblColumnChange.Text = StringTable.StringEntry422();
            // 
            // _lblEnvGlobal
            // 
            this._lblEnvGlobal.Location = new System.Drawing.Point(12, 68);
            this._lblEnvGlobal.Name = StringTable.StringEntry423();
            this._lblEnvGlobal.TabIndex = 2;
            this._lblEnvGlobal.Text = StringTable.StringEntry424();
            // 
            // _cboReadGlobal
            // 
            this._cboReadGlobal.Location = new System.Drawing.Point(110, 65);
            this._cboReadGlobal.Name = "_cboReadGlobal";
            this._cboReadGlobal.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cboReadGlobal.Size = new System.Drawing.Size(200, 20);
            this._cboReadGlobal.TabIndex = 3;
            this._cboReadGlobal.ToolTip = StringTable.StringEntry426();
            this._cboReadGlobal.SelectedIndexChanged += new System.EventHandler(this.OnSelectChanged);
            // 
            // _helpReadGlobal
            // 
            this._helpReadGlobal.Location = new System.Drawing.Point(316, 63);
            this._helpReadGlobal.Name = "_helpReadGlobal";
            this._helpReadGlobal.Size = new System.Drawing.Size(24, 24);
            this._helpReadGlobal.TabIndex = 4;
            this._helpReadGlobal.TabStop = false;
            this._helpReadGlobal.Text = StringTable.StringEntry399();
            // 
            // _cboDmlGlobal
            // 
            this._cboDmlGlobal.Location = new System.Drawing.Point(460, 65);
            this._cboDmlGlobal.Name = StringTable.StringEntry428();
            this._cboDmlGlobal.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cboDmlGlobal.Size = new System.Drawing.Size(200, 20);
            this._cboDmlGlobal.TabIndex = 5;
            this._cboDmlGlobal.ToolTip = StringTable.StringEntry429();
            this._cboDmlGlobal.SelectedIndexChanged += new System.EventHandler(this.OnChangeChanged);
            // 
            // _helpDmlGlobal
            // 
            this._helpDmlGlobal.Location = new System.Drawing.Point(666, 63);
            this._helpDmlGlobal.Name = StringTable.StringEntry430();
            this._helpDmlGlobal.Size = new System.Drawing.Size(24, 24);
            this._helpDmlGlobal.TabIndex = 6;
            this._helpDmlGlobal.TabStop = false;
            this._helpDmlGlobal.Text = StringTable.StringEntry399();
            // 
            // _lblEnvProd
            // 
            this._lblEnvProd.Location = new System.Drawing.Point(12, 102);
            this._lblEnvProd.Name = StringTable.StringEntry431();
            this._lblEnvProd.TabIndex = 7;
            this._lblEnvProd.Text = StringTable.StringEntry374();
            // 
            // _cboReadProd
            // 
            this._cboReadProd.Location = new System.Drawing.Point(110, 99);
            this._cboReadProd.Name = "_cboReadProd";
            this._cboReadProd.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cboReadProd.Size = new System.Drawing.Size(200, 20);
            this._cboReadProd.TabIndex = 8;
            this._cboReadProd.ToolTip = StringTable.StringEntry433();
            this._cboReadProd.SelectedIndexChanged += new System.EventHandler(this.OnSelectChanged);
            // 
            // _helpReadProd
            // 
            this._helpReadProd.Location = new System.Drawing.Point(316, 97);
            this._helpReadProd.Name = "_helpReadProd";
            this._helpReadProd.Size = new System.Drawing.Size(24, 24);
            this._helpReadProd.TabIndex = 9;
            this._helpReadProd.TabStop = false;
            this._helpReadProd.Text = StringTable.StringEntry399();
            // 
            // _cboDmlProd
            // 
            this._cboDmlProd.Location = new System.Drawing.Point(460, 99);
            this._cboDmlProd.Name = StringTable.StringEntry435();
            this._cboDmlProd.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cboDmlProd.Size = new System.Drawing.Size(200, 20);
            this._cboDmlProd.TabIndex = 10;
            this._cboDmlProd.ToolTip = StringTable.StringEntry436();
            this._cboDmlProd.SelectedIndexChanged += new System.EventHandler(this.OnChangeChanged);
            // 
            // _helpDmlProd
            // 
            this._helpDmlProd.Location = new System.Drawing.Point(666, 97);
            this._helpDmlProd.Name = StringTable.StringEntry437();
            this._helpDmlProd.Size = new System.Drawing.Size(24, 24);
            this._helpDmlProd.TabIndex = 11;
            this._helpDmlProd.TabStop = false;
            this._helpDmlProd.Text = StringTable.StringEntry399();
            // 
            // _lblEnvTest
            // 
            this._lblEnvTest.Location = new System.Drawing.Point(12, 136);
            this._lblEnvTest.Name = StringTable.StringEntry438();
            this._lblEnvTest.TabIndex = 12;
            this._lblEnvTest.Text = StringTable.StringEntry439();
            // 
            // _cboReadTest
            // 
            this._cboReadTest.Location = new System.Drawing.Point(110, 133);
            this._cboReadTest.Name = "_cboReadTest";
            this._cboReadTest.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cboReadTest.Size = new System.Drawing.Size(200, 20);
            this._cboReadTest.TabIndex = 13;
            this._cboReadTest.ToolTip = StringTable.StringEntry441();
            this._cboReadTest.SelectedIndexChanged += new System.EventHandler(this.OnSelectChanged);
            // 
            // _helpReadTest
            // 
            this._helpReadTest.Location = new System.Drawing.Point(316, 131);
            this._helpReadTest.Name = "_helpReadTest";
            this._helpReadTest.Size = new System.Drawing.Size(24, 24);
            this._helpReadTest.TabIndex = 14;
            this._helpReadTest.TabStop = false;
            this._helpReadTest.Text = StringTable.StringEntry399();
            // 
            // _cboDmlTest
            // 
            this._cboDmlTest.Location = new System.Drawing.Point(460, 133);
            this._cboDmlTest.Name = StringTable.StringEntry443();
            this._cboDmlTest.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._cboDmlTest.Size = new System.Drawing.Size(200, 20);
            this._cboDmlTest.TabIndex = 15;
            this._cboDmlTest.ToolTip = StringTable.StringEntry444();
            this._cboDmlTest.SelectedIndexChanged += new System.EventHandler(this.OnChangeChanged);
            // 
            // _helpDmlTest
            // 
            this._helpDmlTest.Location = new System.Drawing.Point(666, 131);
            this._helpDmlTest.Name = StringTable.StringEntry445();
            this._helpDmlTest.Size = new System.Drawing.Size(24, 24);
            this._helpDmlTest.TabIndex = 16;
            this._helpDmlTest.TabStop = false;
            this._helpDmlTest.Text = StringTable.StringEntry399();
            // 
            // _lblRowHint
            // 
            this._lblRowHint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._lblRowHint.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this._lblRowHint.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._lblRowHint.Location = new System.Drawing.Point(12, 166);
            this._lblRowHint.Name = StringTable.StringEntry446();
            this._lblRowHint.Size = new System.Drawing.Size(820, 34);
            this._lblRowHint.TabIndex = 17;
            this._lblRowHint.Text = StringTable.StringEntry447();
            // 
            // _grpRows
            // 
            this._grpRows.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._grpRows.Controls.Add(this._lblRowBlurb);
            this._grpRows.Controls.Add(this._lstRows);
            this._grpRows.Controls.Add(this._lblNoRows);
            this._grpRows.Controls.Add(this._helpRowReading);
            this._grpRows.Location = new System.Drawing.Point(12, 542);
            this._grpRows.Name = "_grpRows";
            this._grpRows.Size = new System.Drawing.Size(846, 236);
            this._grpRows.TabIndex = 3;
            this._grpRows.Text = StringTable.StringEntry449();
            // 
            // _lblRowBlurb
            // 
            this._lblRowBlurb.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._lblRowBlurb.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this._lblRowBlurb.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this._lblRowBlurb.Location = new System.Drawing.Point(12, 34);
            this._lblRowBlurb.Name = "_lblRowBlurb";
            this._lblRowBlurb.Size = new System.Drawing.Size(780, 48);
            this._lblRowBlurb.TabIndex = 0;
            this._lblRowBlurb.Text = StringTable.StringEntry451();
            // 
            // _lstRows
            // 
            this._lstRows.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._lstRows.Location = new System.Drawing.Point(12, 90);
            this._lstRows.Name = "_lstRows";
            this._lstRows.Size = new System.Drawing.Size(820, 136);
            this._lstRows.TabIndex = 1;
            this._lstRows.ToolTip = StringTable.StringEntry453();
            this._lstRows.ItemChecking += new DevExpress.XtraEditors.Controls.ItemCheckingEventHandler(this.OnRowChecking);
            this._lstRows.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.OnRowChecked);
            // 
            // _lblNoRows
            // 
            this._lblNoRows.Location = new System.Drawing.Point(24, 100);
            this._lblNoRows.Name = "_lblNoRows";
            this._lblNoRows.TabIndex = 2;
            this._lblNoRows.Text = StringTable.StringEntry455();
            this._lblNoRows.Visible = false;
            // 
            // _helpRowReading
            // 
            this._helpRowReading.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._helpRowReading.Location = new System.Drawing.Point(812, 31);
            this._helpRowReading.Name = "_helpRowReading";
            this._helpRowReading.Size = new System.Drawing.Size(24, 24);
            this._helpRowReading.TabIndex = 3;
            this._helpRowReading.TabStop = false;
            this._helpRowReading.Text = StringTable.StringEntry399();
            // 
            // _grpLog
            // 
            this._grpLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._grpLog.Controls.Add(this._lblCapCaption);
            this._grpLog.Controls.Add(this._numRetentionMonths);
            this._grpLog.Controls.Add(this._helpLogCap);
            this._grpLog.Location = new System.Drawing.Point(12, 788);
            this._grpLog.Name = "_grpLog";
            this._grpLog.Size = new System.Drawing.Size(846, 72);
            this._grpLog.TabIndex = 4;
            this._grpLog.Text = StringTable.StringEntry458();
            // 
            // _lblCapCaption
            // 
            this._lblCapCaption.Location = new System.Drawing.Point(12, 40);
            this._lblCapCaption.Name = "_lblCapCaption";
            this._lblCapCaption.TabIndex = 0;
            this._lblCapCaption.Text = StringTable.StringEntry460();
            // 
            // _numRetentionMonths
            // 
            this._numRetentionMonths.EditValue = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this._numRetentionMonths.Location = new System.Drawing.Point(230, 37);
            this._numRetentionMonths.Name = "_numRowReading";
            this._numRetentionMonths.Properties.IsFloatValue = false;
            this._numRetentionMonths.Properties.Mask.EditMask = "N0";
            this._numRetentionMonths.Properties.MaxValue = new decimal(new int[] {
            36,
            0,
            0,
            0});
            this._numRetentionMonths.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numRetentionMonths.Size = new System.Drawing.Size(80, 20);
            this._numRetentionMonths.TabIndex = 1;
            this._numRetentionMonths.ToolTip = StringTable.StringEntry463();
            this._numRetentionMonths.EditValueChanged += new System.EventHandler(this.OnLogCapChanged);
            // 
            // _helpLogCap
            // 
            this._helpLogCap.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._helpLogCap.Location = new System.Drawing.Point(812, 35);
            this._helpLogCap.Name = "_helpLogCap";
            this._helpLogCap.Size = new System.Drawing.Size(24, 24);
            this._helpLogCap.TabIndex = 2;
            this._helpLogCap.TabStop = false;
            this._helpLogCap.Text = StringTable.StringEntry399();
            // 
            // _grpFont
            // 
            this._grpFont.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._grpFont.Controls.Add(this._lblFontCaption);
            this._grpFont.Controls.Add(this._numLogFont);
            this._grpFont.Controls.Add(this._helpLogFont);
            this._grpFont.Location = new System.Drawing.Point(12, 1094);
            this._grpFont.Name = "_grpFont";
            this._grpFont.Size = new System.Drawing.Size(846, 72);
            this._grpFont.TabIndex = 6;
            this._grpFont.Text = StringTable.StringEntry466();
            // 
            // _lblFontCaption
            // 
            this._lblFontCaption.Location = new System.Drawing.Point(12, 40);
            this._lblFontCaption.Name = "_lblFontCaption";
            this._lblFontCaption.TabIndex = 0;
            this._lblFontCaption.Text = StringTable.StringEntry468();
            // 
            // _numLogFont
            // 
            this._numLogFont.EditValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._numLogFont.Location = new System.Drawing.Point(230, 37);
            this._numLogFont.Name = "_numLogFont";
            this._numLogFont.Properties.IsFloatValue = false;
            this._numLogFont.Properties.Mask.EditMask = "N0";
            this._numLogFont.Properties.MaxValue = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this._numLogFont.Properties.MinValue = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this._numLogFont.Size = new System.Drawing.Size(80, 20);
            this._numLogFont.TabIndex = 1;
            this._numLogFont.ToolTip = StringTable.StringEntry470();
            this._numLogFont.EditValueChanged += new System.EventHandler(this.OnLogFontChanged);
            // 
            // _helpLogFont
            // 
            this._helpLogFont.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._helpLogFont.Location = new System.Drawing.Point(812, 35);
            this._helpLogFont.Name = "_helpLogFont";
            this._helpLogFont.Size = new System.Drawing.Size(24, 24);
            this._helpLogFont.TabIndex = 2;
            this._helpLogFont.TabStop = false;
            this._helpLogFont.Text = StringTable.StringEntry399();
            // 
            // _grpMcp
            // 
            this._grpMcp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this._grpMcp.Controls.Add(this._btnRevealMcpConfig);
            this._grpMcp.Controls.Add(this._helpMcp);
            this._grpMcp.Controls.Add(this._txtMcpFacts);
            this._grpMcp.Controls.Add(this._btnCopyMcpConfig);
            this._grpMcp.Location = new System.Drawing.Point(12, 870);
            this._grpMcp.Name = StringTable.StringEntry472();
            this._grpMcp.Size = new System.Drawing.Size(846, 214);
            this._grpMcp.TabIndex = 5;
            this._grpMcp.Text = StringTable.StringEntry473();
            // 
            // _btnRevealMcpConfig
            // 
            this._btnRevealMcpConfig.Location = new System.Drawing.Point(12, 34);
            this._btnRevealMcpConfig.Name = StringTable.StringEntry474();
            this._btnRevealMcpConfig.Size = new System.Drawing.Size(230, 26);
            this._btnRevealMcpConfig.TabIndex = 0;
            this._btnRevealMcpConfig.Text = StringTable.StringEntry475();
            this._btnRevealMcpConfig.ToolTip = StringTable.StringEntry476();
            this._btnRevealMcpConfig.Click += new System.EventHandler(this.OnRevealMcpConfig);
            // 
            // _helpMcp
            // 
            this._helpMcp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this._helpMcp.Location = new System.Drawing.Point(812, 33);
            this._helpMcp.Name = StringTable.StringEntry477();
            this._helpMcp.Size = new System.Drawing.Size(24, 24);
            this._helpMcp.TabIndex = 1;
            this._helpMcp.TabStop = false;
            this._helpMcp.Text = StringTable.StringEntry399();
            // 
            // _txtMcpFacts
            // 
            this._txtMcpFacts.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._txtMcpFacts.Location = new System.Drawing.Point(12, 70);
            this._txtMcpFacts.Name = StringTable.StringEntry478();
            this._txtMcpFacts.Properties.ReadOnly = true;
            this._txtMcpFacts.Size = new System.Drawing.Size(820, 98);
            this._txtMcpFacts.TabIndex = 2;
            this._txtMcpFacts.ToolTip = StringTable.StringEntry479();
            this._txtMcpFacts.Visible = false;
            // 
            // _btnCopyMcpConfig
            // 
            this._btnCopyMcpConfig.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._btnCopyMcpConfig.Location = new System.Drawing.Point(12, 178);
            this._btnCopyMcpConfig.Name = StringTable.StringEntry480();
            this._btnCopyMcpConfig.Size = new System.Drawing.Size(230, 26);
            this._btnCopyMcpConfig.TabIndex = 3;
            this._btnCopyMcpConfig.Text = StringTable.StringEntry481();
            this._btnCopyMcpConfig.ToolTip = StringTable.StringEntry482();
            this._btnCopyMcpConfig.Visible = false;
            this._btnCopyMcpConfig.Click += new System.EventHandler(this.OnCopyMcpConfig);
            // 
            // AssistantSettingsSection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Controls.Add(this._grpFont);
            this.Controls.Add(this._grpMcp);
            this.Controls.Add(this._grpLog);
            this.Controls.Add(this._grpRows);
            this.Controls.Add(this._grpEnvironments);
            this.Controls.Add(this._grpPaths);
            this.Controls.Add(this._grpDetect);
            this.Name = "AssistantSettingsSection";
            this.Size = new System.Drawing.Size(870, 1176);
            ((System.ComponentModel.ISupportInitialize)(this._grpDetect)).EndInit();
            this._grpDetect.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._chkEnabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._chkReminder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpPaths)).EndInit();
            this._grpPaths.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._txtClaudePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpEnvironments)).EndInit();
            this._grpEnvironments.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._cboReadGlobal.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboDmlGlobal.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboReadProd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboDmlProd.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboReadTest.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cboDmlTest.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpRows)).EndInit();
            this._grpRows.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._lstRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpLog)).EndInit();
            this._grpLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._numRetentionMonths.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grpMcp)).EndInit();
            this._grpMcp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._txtMcpFacts.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
