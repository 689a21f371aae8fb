using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TalnoTo.App;
using TalnoTo.App.Assistant;
using TalnoTo.Contracts;
using TalnoTo.Editor.Scintilla;

namespace App.Ui
{
    /// <summary>
    /// The assistant's side panel. It talks only to its <see cref="AssistantController"/>: the
    /// header (state, new conversation, activity, text size, settings, close), the line that says
    /// what is wrong and how to fix it, the context of the active document (connection, and the
    /// script and schema chips that go with a message), the conversation, the approval cards the
    /// assistant waits on, the action tiles of an empty conversation and the message box.
    /// Everything the shell knows comes in through the Set… sources and handlers.
    /// </summary>
    internal sealed class AssistantPanel : UserControl
    {
        private const string ClaudeCodeName = "Claude Code";

        private AssistantController controller;
        private ScintillaEditorService editors;
        private Func<string> dialectId;
        private Action openSettings;
        private IDisposable approvalSurface;

        private Func<IAssistantActions> actionsSource;
        private Action<string> openScript;
        private Action<string> toast;
        private Func<Tuple<List<ActivityLine>, List<string>>> activitySource;
        private Func<AssistantContextInfo> contextSource;
        private Func<AssistantAction, bool> actionHandler;
        private Func<bool> helpShownReader;
        private Action helpShownWriter;
        private Action<int> saveInputHeight;
        private Action<Size> savePreviewSize;
        private Size? previewSize;

        // Where the next answer's code goes, and how the next message is worded (an Ask).
        private IModuleDocument proposalDocument;
        private AssistantRange proposalRange;
        private Func<string, string> composer;
        private CollapsibleMessage pendingAction;
        private bool helpShownThisRun;

        private readonly Dictionary<Guid, Control> cards = new Dictionary<Guid, Control>();
        private readonly Timer contextTimer;
        private readonly ToolTip tips = new ToolTip();
        private Action fixAction;

        private readonly Panel header;
        private readonly Label titleLabel;
        private readonly Label stateLabel;
        private readonly FlowLayoutPanel headerButtons;
        private readonly Button closeButton;
        private readonly Button settingsButton;
        private readonly Button largerButton;
        private readonly Button smallerButton;
        private readonly Button activityButton;
        private readonly Button helpButton;
        private readonly Button newButton;
        private readonly Panel problemPanel;
        private readonly Label problemLabel;
        private readonly LinkLabel fixLink;
        private readonly FlowLayoutPanel contextPanel;
        private readonly Label connectionLabel;
        private readonly StrikeToggle scriptToggle;
        private readonly StrikeToggle schemaToggle;
        private readonly FlowLayoutPanel tilesPanel;
        private readonly ChatControl transcript;
        private readonly ActivityBrowser activity;
        private readonly FlowLayoutPanel approvalsPanel;
        private readonly Splitter inputSplitter;
        private readonly Panel inputPanel;
        private readonly TextBox inputBox;
        private readonly Button sendButton;
        private readonly Button stopButton;

        public AssistantPanel()
        {
            Name = "assistantPanel";
            AccessibleName = "Assistant";

            header = new Panel { Dock = DockStyle.Top, Name = "header" };
            titleLabel = new Label { Text = "Assistant", AutoSize = true, Location = new Point(8, 8), Name = "titleLabel" };
            stateLabel = new Label { AutoSize = true, Location = new Point(8, 28), Name = "stateLabel" };
            headerButtons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.RightToLeft, WrapContents = false, AutoSize = true, Name = "headerButtons" };
            closeButton = HeaderButton("\u00D7", "Hide the assistant", "closeButton", (s, e) => CloseRequested?.Invoke());
            settingsButton = HeaderButton("\u2699", "Assistant settings", "settingsButton", (s, e) => openSettings?.Invoke());
            largerButton = HeaderButton("A+", "Larger text", "largerButton", (s, e) => ChangeTextSize(1));
            smallerButton = HeaderButton("A\u2212", "Smaller text", "smallerButton", (s, e) => ChangeTextSize(-1));
            activityButton = HeaderButton("Activity", "What the assistant's tools did", "activityButton", (s, e) => ShowActivity(!activity.Visible));
            helpButton = HeaderButton("?", "What the assistant can do", "helpButton", (s, e) => ShowHelp());
            newButton = HeaderButton("New", "Start a new conversation", "newButton", (s, e) => NewConversation());
            headerButtons.Controls.AddRange(new Control[] { closeButton, settingsButton, largerButton, smallerButton, activityButton, helpButton, newButton });
            header.Controls.Add(headerButtons);
            header.Controls.Add(titleLabel);
            header.Controls.Add(stateLabel);

            problemPanel = new Panel { Dock = DockStyle.Top, Visible = false, Name = "problemPanel" };
            problemLabel = new Label { Dock = DockStyle.Fill, Name = "problemLabel", TextAlign = ContentAlignment.MiddleLeft };
            fixLink = new LinkLabel { Dock = DockStyle.Right, AutoSize = true, Name = "fixLink", TextAlign = ContentAlignment.MiddleRight };
            fixLink.LinkClicked += (s, e) => FixProblem();
            problemPanel.Controls.Add(problemLabel);
            problemPanel.Controls.Add(fixLink);

            contextPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true, Name = "contextPanel", Padding = new Padding(4, 2, 4, 2) };
            connectionLabel = new Label { AutoSize = true, Name = "connectionLabel", Margin = new Padding(4, 6, 8, 2) };
            scriptToggle = new StrikeToggle { Name = "scriptToggle" };
            scriptToggle.SetTipText("the script (or its selection) in the message");
            scriptToggle.SetText("Script");
            schemaToggle = new StrikeToggle { Name = "schemaToggle" };
            schemaToggle.SetTipText("the database's structure, which the assistant may look up");
            schemaToggle.SetText("Schema");
            contextPanel.Controls.AddRange(new Control[] { connectionLabel, scriptToggle, schemaToggle });

            tilesPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Name = "tilesPanel", Padding = new Padding(8, 4, 8, 4) };
            AddTile(AssistantAction.Explain, "\uE946", "Explain", "What the statement at the caret does");
            AddTile(AssistantAction.Fix, "\uE90F", "Fix", "Fix the last error of the script");
            AddTile(AssistantAction.Optimise, "\uE9D9", "Optimise", "Make the statement faster");
            AddTile(AssistantAction.AddComments, "\uE70F", "Add comments", "Explain the statement in comments");

            transcript = new ChatControl { Dock = DockStyle.Fill };
            transcript.CodePanelFactory = BuildCodePanel;
            activity = new ActivityBrowser { Dock = DockStyle.Fill, Visible = false };
            activity.CloseRequested += () => ShowActivity(false);

            approvalsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, Name = "approvalsPanel" };

            inputSplitter = new Splitter { Dock = DockStyle.Bottom, Height = 4, Name = "inputSplitter", MinExtra = 120, MinSize = 48 };
            inputSplitter.SplitterMoved += (s, e) => saveInputHeight?.Invoke(inputPanel.Height);
            inputPanel = new Panel { Dock = DockStyle.Bottom, Height = 90, Name = "inputPanel", Padding = new Padding(6) };
            inputBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Name = "inputBox", AccessibleName = "Message to the assistant" };
            inputBox.KeyDown += OnInputKeyDown;
            inputBox.TextChanged += (s, e) => UpdateButtons();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, AutoSize = true, Name = "inputButtons" };
            sendButton = new Button { Text = "Send", Name = "sendButton", AccessibleName = "Send the message", FlatStyle = FlatStyle.Flat, AutoSize = true };
            sendButton.Click += (s, e) => SendInput();
            stopButton = new Button { Text = "Stop", Name = "stopButton", AccessibleName = "Stop the answer", FlatStyle = FlatStyle.Flat, AutoSize = true, Visible = false };
            stopButton.Click += (s, e) => controller?.Stop();
            buttons.Controls.Add(sendButton);
            buttons.Controls.Add(stopButton);
            inputPanel.Controls.Add(inputBox);
            inputPanel.Controls.Add(buttons);

            // Docked last-added-first: the fill goes in first, the edges after it.
            Controls.Add(transcript);
            Controls.Add(activity);
            Controls.Add(tilesPanel);
            Controls.Add(approvalsPanel);
            Controls.Add(inputSplitter);
            Controls.Add(inputPanel);
            Controls.Add(contextPanel);
            Controls.Add(problemPanel);
            Controls.Add(header);

            contextTimer = new Timer { Interval = 300 };
            contextTimer.Tick += (s, e) =>
            {
                contextTimer.Stop();
                RefreshContext();
            };

            Theme.SizeChanged += OnThemeSizeChanged;
            ApplyFonts();
            ApplyColors();
            ShowState(AssistantState.Off, null);
        }

        /// <summary>The user asked to hide the panel.</summary>
        public event Action CloseRequested;

        /// <summary>The user asked how to fix what keeps Claude Code from working.</summary>
        public event EventHandler HowToFixRequested;

        /// <summary>The user changed the text size with the panel's buttons (points).</summary>
        public event Action<int> TextSizeChangedByUser;

        /// <summary>An approval card arrived; the shell makes sure the user sees it.</summary>
        public event Action<ApprovalCardModel> ApprovalNeedsAttention;

        public ChatControl Transcript => transcript;

        /// <summary>Whether a message takes the database's structure along.</summary>
        public bool IncludesSchema => schemaToggle.GetChecked();

        /// <summary>Whether a message takes the script (or its selection) along.</summary>
        public bool IncludesScript => scriptToggle.GetChecked();

        internal TextBox InputBox => inputBox;

        internal Button SendButton => sendButton;

        internal IReadOnlyList<Control> ApprovalCards => approvalsPanel.Controls.Cast<Control>().ToList();

        public void Bind(AssistantController assistant, ScintillaEditorService editorService, Func<string> dialect, Action settings)
        {
            controller = assistant;
            editors = editorService;
            dialectId = dialect;
            openSettings = settings;

            controller.StateChanged += (state, message) => ShowState(state, message);
            controller.UserMessageAdded += OnUserMessage;
            controller.TextDelta += text => transcript.AppendDelta(text);
            controller.AssistantMessageCompleted += OnAssistantMessage;
            controller.StepStarted += (id, label) => transcript.StartStep(id, label);
            controller.StepFinished += (id, failed) => transcript.FinishStep(id, failed);
            controller.NoteAdded += text => transcript.AddNote(text);
            controller.ConversationCleared += OnConversationCleared;
            controller.TurnLost += OnTurnLost;
            controller.ApprovalRequested += AddCard;
            controller.ApprovalResolved += RemoveCard;

            approvalSurface = controller.AttachApprovalSurface();
            foreach (ApprovalCardModel card in controller.PendingApprovals) AddCard(card);
            ShowState(controller.State, controller.StateMessage);
        }

        public void RememberInputHeightWith(Action<int> save, int loaded)
        {
            saveInputHeight = save;
            if (loaded > 0) inputPanel.Height = Math.Max(inputSplitter.MinSize, Math.Min(600, loaded));
        }

        public void RememberPreviewSizeWith(Action<Size> save, Size? saved)
        {
            savePreviewSize = save;
            previewSize = saved;
        }

        public void SetActionsSource(Func<IAssistantActions> source) => actionsSource = source;

        public void SetOpenScriptHandler(Action<string> handler) => openScript = handler;

        public void SetToastHandler(Action<string> handler) => toast = handler;

        public void SetActivitySource(Func<Tuple<List<ActivityLine>, List<string>>> source) => activitySource = source;

        public void SetContextSource(Func<AssistantContextInfo> source) => contextSource = source;

        public void SetActionHandler(Func<AssistantAction, bool> handler) => actionHandler = handler;

        public void SetHelpShownReader(Func<bool> reader) => helpShownReader = reader;

        public void SetHelpShownWriter(Action writer) => helpShownWriter = writer;

        /// <summary>The panel was opened: check Claude Code again, follow the active document,
        /// explain the assistant once, and put the caret in the message box.</summary>
        public void Activate()
        {
            controller?.Refresh();
            RefreshContext();
            if (!helpShownThisRun && helpShownReader != null && !helpShownReader())
            {
                ShowHelp();
                helpShownWriter?.Invoke();
            }

            if (activity.Visible) LoadActivity();
            if (inputBox.CanFocus) inputBox.Focus();
        }

        /// <summary>
        /// The next answer's code applies to this document and range. With a composer, the next
        /// message is a question about that code: the composer turns what the user types into the
        /// prompt. A null document forgets both.
        /// </summary>
        public void PrepareProposal(IModuleDocument document, AssistantRange range, Func<string, string> compose = null)
        {
            proposalDocument = document;
            proposalRange = document == null ? null : range;
            composer = document == null ? null : compose;
            if (composer != null)
            {
                inputBox.Focus();
                ShowProblem("Type your question about the " + (range != null && range.Origin == AssistantRangeOrigin.Selection ? "selected SQL" : "statement") + " and send it.", null, null);
            }
        }

        /// <summary>
        /// An action goes out: the statement it is about is shown with the message. Without a
        /// statement the action shown last is taken back (its message could not be sent).
        /// </summary>
        public void BeginAction(AssistantAction action, AssistantRange range, string sql, string title, bool isFix)
        {
            if (pendingAction != null)
            {
                transcript.RemoveItem(pendingAction);
                pendingAction.Dispose();
                pendingAction = null;
            }

            if (sql == null) return;
            pendingAction = new CollapsibleMessage(AssistantPrompts.Source(title, action, range, sql), sql, isFix);
        }

        /// <summary>A change a module proposes: the note, and the new SQL ready to apply to the range.</summary>
        public void ShowProposal(IModuleDocument document, AssistantRange range, string newSql, string note)
        {
            if (!string.IsNullOrWhiteSpace(note)) transcript.AddNote(note);
            IAssistantActions target = document as IAssistantActions;
            transcript.AddItem(CodePanel(newSql, () => target, () => range, "Proposed change"));
        }

        /// <summary>Follows the active document after a short pause (typing, moving the caret).</summary>
        public void ScheduleContextRefresh()
        {
            contextTimer.Stop();
            contextTimer.Start();
        }

        public void RefreshContext()
        {
            AssistantContextInfo info = null;
            try
            {
                info = contextSource == null ? null : contextSource();
            }
            catch (Exception ex)
            {
                AppLog.Warn("Assistant", "Reading the assistant's context failed: " + ex.Message);
            }

            info = info ?? new AssistantContextInfo();
            connectionLabel.Text = info.HasConnection ? info.ConnectionText : "No connection";
            connectionLabel.ForeColor = info.HasConnection ? info.EnvironmentColor : ThemeColors.SecondaryText;
            bool hasScript = !string.IsNullOrEmpty(info.ScriptTitle) || info.Target != null;
            scriptToggle.Visible = hasScript;
            if (hasScript) scriptToggle.SetText(AssistantPrompts.ChipText(info.Selection, info.Statement));
            foreach (ClickableTile tile in tilesPanel.Controls.OfType<ClickableTile>())
            {
                AssistantAction action = (AssistantAction)tile.Tag;
                tile.SetEnabled(action == AssistantAction.Fix ? info.HasError : info.Target != null);
            }

            UpdateTiles();
        }

        // --- controller events ---

        private void ShowState(AssistantState state, string message)
        {
            stateLabel.Text = StateText(state);
            bool busy = state == AssistantState.Running || state == AssistantState.Stopping;
            stopButton.Visible = busy;
            stopButton.Enabled = state == AssistantState.Running;
            switch (state)
            {
                case AssistantState.Off:
                    ShowProblem("The assistant is off.", "Turn it on", () => openSettings?.Invoke());
                    break;
                case AssistantState.NotInstalled:
                case AssistantState.NotSignedIn:
                case AssistantState.Unknown:
                    ShowProblem(message ?? StateText(state), "How to fix", () => HowToFixRequested?.Invoke(this, EventArgs.Empty));
                    break;
                case AssistantState.Ended:
                case AssistantState.Error:
                    ShowProblem(message ?? StateText(state), "Restart", () => controller?.Restart());
                    break;
                default:
                    if (composer == null) ShowProblem(null, null, null);
                    break;
            }

            UpdateButtons();
        }

        private static string StateText(AssistantState state)
        {
            switch (state)
            {
                case AssistantState.Off: return "Off";
                case AssistantState.Checking: return "Checking " + ClaudeCodeName + "…";
                case AssistantState.NotInstalled: return ClaudeCodeName + " is not installed";
                case AssistantState.NotSignedIn: return ClaudeCodeName + " is not signed in";
                case AssistantState.Unknown: return ClaudeCodeName + " could not be checked";
                case AssistantState.Ready: return "Ready";
                case AssistantState.Starting: return "Starting " + ClaudeCodeName + "…";
                case AssistantState.Idle: return "Ready";
                case AssistantState.Running: return "Working…";
                case AssistantState.Stopping: return "Stopping…";
                case AssistantState.Ended: return "The conversation ended";
                default: return "Something went wrong";
            }
        }

        private void OnUserMessage(string text)
        {
            transcript.AddUser(text);
            if (pendingAction != null)
            {
                transcript.AddItem(pendingAction);
                pendingAction = null;
            }

            UpdateTiles();
        }

        private void OnAssistantMessage(string text)
        {
            transcript.CompleteAssistant(text);
            UpdateTiles();
        }

        private void OnConversationCleared()
        {
            transcript.Clear();
            PrepareProposal(null, null);
            UpdateTiles();
        }

        private void OnTurnLost(string text)
        {
            if (!string.IsNullOrEmpty(text) && inputBox.TextLength == 0)
            {
                inputBox.Text = text;
                inputBox.SelectionStart = inputBox.TextLength;
            }
        }

        // --- sending ---

        private void OnInputKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !e.Shift)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                SendInput();
            }
        }

        private bool SendInput()
        {
            string text = inputBox.Text.Trim();
            if (controller == null || text.Length == 0) return false;

            bool sent = composer != null
                ? controller.Send(composer(text), false, IncludesSchema, text, true)
                : controller.Send(text, IncludesScript, IncludesSchema);
            if (!sent)
            {
                toast?.Invoke("The assistant cannot take a message now: " + (controller.StateMessage ?? StateText(controller.State)));
                return false;
            }

            inputBox.Clear();
            if (composer != null)
            {
                composer = null;
                ShowProblem(null, null, null);
            }

            return true;
        }

        private void NewConversation()
        {
            controller?.NewConversation();
            inputBox.Focus();
        }

        private void UpdateButtons()
        {
            AssistantState state = controller == null ? AssistantState.Off : controller.State;
            sendButton.Enabled = AssistantStateMachine.AcceptsMessages(state) && inputBox.Text.Trim().Length > 0;
            newButton.Enabled = controller != null;
        }

        // --- tiles ---

        private void AddTile(AssistantAction action, string icon, string title, string subtitle)
        {
            var tile = new ClickableTile { Tag = action, Name = "tile" + action };
            tile.SetIconText(icon);
            tile.SetTitle(title);
            tile.SetSubtitle(subtitle);
            tile.AddClicked(() => RunAction(action));
            tilesPanel.Controls.Add(tile);
        }

        private void RunAction(AssistantAction action)
        {
            if (actionHandler == null) return;
            try
            {
                actionHandler(action);
            }
            catch (Exception ex)
            {
                AppLog.Error("Assistant", "The action " + action + " failed", ex);
                toast?.Invoke("The action failed: " + ex.Message);
            }
        }

        // The tiles are offered while the conversation is empty.
        private void UpdateTiles()
        {
            tilesPanel.Visible = transcript.IsEmpty && !activity.Visible;
        }

        // --- code and proposals ---

        private Control BuildCodePanel(string language, string code)
        {
            bool sql = string.IsNullOrEmpty(language) || language.Equals("sql", StringComparison.OrdinalIgnoreCase);
            if (!sql) return null;
            IModuleDocument document = proposalDocument;
            AssistantRange range = proposalRange;
            return CodePanel(code,
                () => document as IAssistantActions ?? (actionsSource == null ? null : actionsSource()),
                () => range ?? CaptureRange(document as IAssistantActions ?? (actionsSource == null ? null : actionsSource())),
                null);
        }

        private static AssistantRange CaptureRange(IAssistantActions actions)
        {
            try
            {
                return actions == null ? null : actions.CaptureRange();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private ExpandableEditorPanel CodePanel(string code, Func<IAssistantActions> target, Func<AssistantRange> range, string title)
        {
            var panel = new ExpandableEditorPanel(CreateEditor(), code ?? string.Empty);
            if (title != null) panel.SetTitle(title);
            panel.Configure(
                () =>
                {
                    IAssistantActions actions = target();
                    if (actions == null) return "Open a script to apply this statement to.";
                    AssistantRange where = range();
                    if (where == null) return "Put the caret on a statement, or select one, to apply this to.";
                    return actions.CanReplace(where, out string problem) ? null : problem;
                },
                () =>
                {
                    IAssistantActions actions = target();
                    AssistantRange where = range();
                    if (actions == null || where == null) return false;
                    if (actions.TryReplace(where, panel.GetText(), out string problem)) return true;
                    toast?.Invoke(problem ?? "The statement could not be applied.");
                    return false;
                },
                () => openScript?.Invoke(panel.GetText()));
            return panel;
        }

        private IEditor CreateEditor()
        {
            try
            {
                return editors == null ? null : editors.CreateEditor(dialectId == null ? null : dialectId());
            }
            catch (Exception ex)
            {
                AppLog.Warn("Assistant", "An editor for the assistant could not be made: " + ex.Message);
                return null;
            }
        }

        // --- approvals ---

        private void AddCard(ApprovalCardModel card)
        {
            if (card == null || cards.ContainsKey(card.Id)) return;
            var panel = new Panel { Name = "approvalCard", Padding = new Padding(8), Margin = new Padding(6, 4, 6, 4), BorderStyle = BorderStyle.FixedSingle, Tag = card };
            var text = new Label
            {
                Dock = DockStyle.Fill,
                Name = "approvalText",
                Text = (string.IsNullOrEmpty(card.Title) ? "Approve this?" : card.Title) + Environment.NewLine
                       + card.ConnectionText + Environment.NewLine + card.Excerpt,
            };
            var row = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Name = "approvalButtons" };
            var approve = new Button { Text = "Approve", Name = "approveButton", AutoSize = true, FlatStyle = FlatStyle.Flat };
            approve.Click += (s, e) => controller?.ResolveApproval(card.Id, true);
            var reject = new Button { Text = "Reject", Name = "rejectButton", AutoSize = true, FlatStyle = FlatStyle.Flat };
            reject.Click += (s, e) => controller?.ResolveApproval(card.Id, false);
            var review = new Button { Text = "Review…", Name = "reviewButton", AutoSize = true, FlatStyle = FlatStyle.Flat };
            review.Click += (s, e) => Review(card);
            row.Controls.AddRange(new Control[] { approve, reject, review });
            panel.Controls.Add(text);
            panel.Controls.Add(row);
            if (card.Environment == TalnoTo.Models.EnvironmentType.Prod) panel.BackColor = ThemeColors.Blend(ThemeColors.BaseBackground, ThemeColors.ErrorAccent, 0.12);
            cards[card.Id] = panel;
            approvalsPanel.Controls.Add(panel);
            LayoutCards();
            ApprovalNeedsAttention?.Invoke(card);
        }

        private void RemoveCard(ApprovalCardModel card)
        {
            if (card == null || !cards.TryGetValue(card.Id, out Control panel)) return;
            cards.Remove(card.Id);
            approvalsPanel.Controls.Remove(panel);
            panel.Dispose();
            if (card.State == ApprovalState.NoAnswer) transcript.AddNote("An approval request got no answer in time: " + card.Title);
        }

        private void Review(ApprovalCardModel card)
        {
            using (var dialog = new ApprovalPreviewDialog())
            {
                dialog.Setup(card, CreateEditor());
                dialog.RememberSizeWith(size =>
                {
                    previewSize = size;
                    savePreviewSize?.Invoke(size);
                }, previewSize);
                dialog.ShowDialog(FindForm());
                if (dialog.Choice == PreviewChoice.Accept) controller?.ResolveApproval(card.Id, true);
                else if (dialog.Choice == PreviewChoice.Reject) controller?.ResolveApproval(card.Id, false);
            }
        }

        private void LayoutCards()
        {
            int width = Math.Max(160, ClientSize.Width - Theme.Scale(12));
            foreach (Control panel in approvalsPanel.Controls)
            {
                panel.Width = width;
                panel.Height = Theme.GetLineHeight(Theme.GetSmallFont()) * 3 + Theme.GetRowHeight() + Theme.Scale(28);
            }
        }

        // --- activity and help ---

        private void ShowActivity(bool show)
        {
            activity.Visible = show;
            transcript.Visible = !show;
            if (show) LoadActivity();
            UpdateTiles();
        }

        private void LoadActivity()
        {
            try
            {
                Tuple<List<ActivityLine>, List<string>> read = activitySource == null ? null : activitySource();
                activity.LoadActivities(read == null ? new List<ActivityLine>() : read.Item1, read == null ? new List<string>() : read.Item2);
            }
            catch (Exception ex)
            {
                AppLog.Warn("Assistant", "Reading the activity failed: " + ex.Message);
            }
        }

        private void ShowHelp()
        {
            helpShownThisRun = true;
            string text = "What the assistant can do:" + Environment.NewLine + string.Join(Environment.NewLine,
                AssistantInteractions.All.Select(i => "\u2022 " + i.Name + " (" + i.Where + "): " + i.What));
            transcript.AddNote(text);
        }

        // --- the problem line ---

        private void ShowProblem(string text, string link, Action fix)
        {
            fixAction = fix;
            problemPanel.Visible = !string.IsNullOrEmpty(text);
            problemLabel.Text = text ?? string.Empty;
            fixLink.Text = link ?? string.Empty;
            fixLink.Visible = link != null;
        }

        private void FixProblem()
        {
            fixAction?.Invoke();
        }

        // --- looks ---

        private Button HeaderButton(string text, string tip, string name, EventHandler click)
        {
            var button = new Button { Text = text, Name = name, AccessibleName = tip, FlatStyle = FlatStyle.Flat, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(1) };
            button.FlatAppearance.BorderSize = 0;
            button.Click += click;
            tips.SetToolTip(button, tip);
            return button;
        }

        private void ChangeTextSize(int step)
        {
            int size = (int)Math.Round(Theme.GetFontSize()) + step;
            size = (int)Math.Max(Theme.MinFontSize, Math.Min(Theme.MaxFontSize, size));
            Theme.SetFontSize(size);
            TextSizeChangedByUser?.Invoke(size);
        }

        private void ApplyFonts()
        {
            titleLabel.Font = Theme.GetBoldFont();
            stateLabel.Font = Theme.GetSmallFont();
            foreach (Control control in headerButtons.Controls) control.Font = Theme.GetSmallFont();
            problemLabel.Font = fixLink.Font = connectionLabel.Font = Theme.GetSmallFont();
            inputBox.Font = Theme.GetBodyFont();
            sendButton.Font = stopButton.Font = Theme.GetSmallFont();
            scriptToggle.ApplyFonts();
            schemaToggle.ApplyFonts();
            foreach (ClickableTile tile in tilesPanel.Controls.OfType<ClickableTile>()) tile.ApplyFonts();
            activity.ApplyFonts();
            header.Height = Theme.GetLineHeight(titleLabel.Font) + Theme.GetLineHeight(stateLabel.Font) + Theme.Scale(14);
            stateLabel.Top = titleLabel.Bottom + Theme.Scale(2);
            problemPanel.Height = Theme.GetRowHeight() + Theme.Scale(4);
            LayoutTiles();
            LayoutCards();
        }

        private void LayoutTiles()
        {
            int width = Math.Max(120, ClientSize.Width - tilesPanel.Padding.Horizontal - Theme.Scale(8));
            foreach (ClickableTile tile in tilesPanel.Controls.OfType<ClickableTile>()) tile.ApplyWidth(width);
        }

        private void ApplyColors()
        {
            ThemeColors.LoadBaseColors(out Color background, out Color foreground, out Color accent);
            BackColor = background;
            foreach (Control part in new Control[] { header, headerButtons, problemPanel, contextPanel, tilesPanel, approvalsPanel, inputPanel })
            {
                part.BackColor = background;
                part.ForeColor = foreground;
            }

            stateLabel.ForeColor = ThemeColors.SecondaryText;
            problemLabel.ForeColor = ThemeColors.ReadableError;
            fixLink.LinkColor = ThemeColors.MakeAccentReadable(accent);
            transcript.ApplyColors();
            activity.ApplyColors();
        }

        private void OnThemeSizeChanged()
        {
            if (IsDisposed) return;
            if (InvokeRequired)
            {
                BeginInvoke(new Action(ApplyFonts));
                return;
            }

            ApplyFonts();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (tilesPanel == null) return;
            LayoutTiles();
            LayoutCards();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Theme.SizeChanged -= OnThemeSizeChanged;
                contextTimer.Dispose();
                tips.Dispose();
                approvalSurface?.Dispose();
                approvalSurface = null;
            }

            base.Dispose(disposing);
        }
    }
}
