using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TalnoTo.App.Assistant;

namespace App.Ui
{
    /// <summary>
    /// The assistant's conversation, one scrolling column: the user's turns, the assistant's
    /// replies (prose in bubbles, each fenced code block in a panel of its own), notes, and the
    /// steps (tool calls) a reply took, which fold into one line once the reply is in.
    /// Ctrl + mouse wheel changes the text size.
    /// </summary>
    internal sealed class ChatControl : UserControl
    {
        // A step's line: running, done, failed (see ToggleLabel).
        public const string RunningPrefix = "\u2026 ";
        public const string DonePrefix = "\u2713 ";
        public const string FailedPrefix = "\u2717 ";
        public const string FailedSuffix = " (failed)";
        public const string RunningAccessible = "Running: ";
        public const string DoneAccessible = "Done: ";
        public const string FailedAccessible = "Failed: ";

        private readonly FlowLayoutPanel column;
        private readonly Dictionary<string, ToggleLabel> steps = new Dictionary<string, ToggleLabel>(StringComparer.Ordinal);
        private ChatBubble streaming;
        private CollapsibleSection stepSection;
        private Action<int> textSizeHandler;

        public ChatControl()
        {
            Name = "chatControl";
            AccessibleName = "Conversation with the assistant";
            column = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false,
                AutoScroll = true,
                Name = "transcript",
                Padding = new Padding(0, 0, 0, 6),
            };
            column.MouseWheel += OnWheel;
            Controls.Add(column);
            Theme.SizeChanged += OnThemeSizeChanged;
            ApplyColors();
        }

        /// <summary>Builds the panel of a fenced code block (language, code); null shows it read-only.</summary>
        internal Func<string, string, Control> CodePanelFactory { get; set; }

        /// <summary>True while the conversation shows nothing.</summary>
        internal bool IsEmpty => column.Controls.Count == 0;

        /// <summary>What the column shows, top to bottom.</summary>
        internal IReadOnlyList<Control> Items => column.Controls.Cast<Control>().ToList();

        /// <summary>The text size of the conversation, in points.</summary>
        public void SetTextSize(int size)
        {
            Theme.SetFontSize(size);
        }

        /// <summary>Called with the new size when the user changes it here (Ctrl + wheel).</summary>
        public void SetTextSizeHandler(Action<int> handler)
        {
            textSizeHandler = handler;
        }

        internal void AddUser(string text)
        {
            EndStreaming();
            CloseSteps();
            var bubble = new ChatBubble(TurnKind.User, null) { Text = text ?? string.Empty };
            Add(bubble);
        }

        internal void AddNote(string text)
        {
            EndStreaming();
            Add(new ChatBubble(TurnKind.Note, null) { Text = text ?? string.Empty });
        }

        /// <summary>A piece of a reply that is still forming.</summary>
        internal void AppendDelta(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            if (streaming == null)
            {
                CloseSteps();
                streaming = new ChatBubble(TurnKind.Assistant, null);
                Add(streaming);
            }

            streaming.AppendText(text);
            streaming.LayoutBubble(ItemWidth());
            ScrollToEnd();
        }

        /// <summary>A whole reply: it replaces the text that formed while it came, prose in
        /// bubbles and each code block in its panel.</summary>
        internal void CompleteAssistant(string text)
        {
            if (streaming != null)
            {
                column.Controls.Remove(streaming);
                streaming.Dispose();
                streaming = null;
            }

            CloseSteps();
            bool first = true;
            foreach (ChatBlock block in ChatBlocks.Split(text))
            {
                if (block.IsCode)
                {
                    Control panel = CodePanelFactory == null ? null : CodePanelFactory(block.Language, block.Text);
                    Add(panel ?? new ExpandableEditorPanel(null, block.Text));
                }
                else
                {
                    Add(new ChatBubble(TurnKind.Assistant, null) { Text = block.Text, ShowTail = first });
                }

                first = false;
            }
        }

        /// <summary>A tool call started; its line stays under the reply it belongs to.</summary>
        internal void StartStep(string id, string label)
        {
            EndStreaming();
            if (stepSection == null)
            {
                stepSection = new CollapsibleSection();
                Add(stepSection);
            }

            ToggleLabel line = stepSection.AddItem(label);
            line.MouseWheel += OnWheel;
            if (!string.IsNullOrEmpty(id)) steps[id] = line;
            column.PerformLayout();
            ScrollToEnd();
        }

        internal void FinishStep(string id, bool failed)
        {
            if (id != null && steps.TryGetValue(id, out ToggleLabel line)) line.ApplyState(failed);
        }

        /// <summary>Any other item: the statement an action is about, a proposal.</summary>
        internal void AddItem(Control item)
        {
            EndStreaming();
            CloseSteps();
            Add(item);
        }

        internal void RemoveItem(Control item)
        {
            if (item == null || !column.Controls.Contains(item)) return;
            column.Controls.Remove(item);
        }

        internal void Clear()
        {
            streaming = null;
            stepSection = null;
            steps.Clear();
            List<Control> items = column.Controls.Cast<Control>().ToList();
            column.Controls.Clear();
            foreach (Control item in items) item.Dispose();
        }

        /// <summary>The conversation as plain text, one item a paragraph.</summary>
        internal string TranscriptText()
        {
            var text = new StringBuilder();
            foreach (Control item in column.Controls)
            {
                if (item is ChatBubble bubble) text.AppendLine((bubble.IsUserTurn ? "> " : string.Empty) + bubble.Text);
                else if (item is ExpandableEditorPanel code) text.AppendLine(code.GetText());
                else if (item is CollapsibleMessage message) text.AppendLine(message.GetTitle()).AppendLine(message.GetBodyText());
                else if (item is CollapsibleSection section) text.AppendLine(string.Join(Environment.NewLine, section.Items.Select(i => i.Text)));
                text.AppendLine();
            }

            return text.ToString().TrimEnd();
        }

        private void Add(Control item)
        {
            item.MouseWheel += OnWheel;
            column.Controls.Add(item);
            Fit(item, ItemWidth());
            ScrollToEnd();
        }

        private void EndStreaming()
        {
            streaming = null;
        }

        // The steps so far fold into their summary line; the next call opens a new group.
        private void CloseSteps()
        {
            if (stepSection == null) return;
            stepSection.ShowHeader();
            stepSection = null;
            column.PerformLayout();
        }

        private int ItemWidth()
        {
            return Math.Max(160, column.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - Theme.Scale(4));
        }

        private static void Fit(Control item, int width)
        {
            if (item is ChatBubble bubble) bubble.LayoutBubble(width);
            else if (item is CollapsibleSection section) section.SetWidth(width);
            else if (item is CollapsibleMessage message) message.SetWidth(width);
            else if (item is ExpandableEditorPanel code) code.SetWidth(width);
            else item.Width = Math.Max(60, width - item.Margin.Horizontal);
        }

        private void ScrollToEnd()
        {
            if (column.Controls.Count == 0) return;
            column.ScrollControlIntoView(column.Controls[column.Controls.Count - 1]);
        }

        private void Relayout()
        {
            int width = ItemWidth();
            column.SuspendLayout();
            foreach (Control item in column.Controls) Fit(item, width);
            column.ResumeLayout(true);
        }

        public void ApplyFonts()
        {
            foreach (Control item in column.Controls)
            {
                if (item is ChatBubble bubble) bubble.ApplyFonts();
                else if (item is CollapsibleSection section) section.ApplyFontToItems();
                else if (item is CollapsibleMessage message) message.ApplyFonts();
                else if (item is ExpandableEditorPanel code) code.ApplyLayout();
            }

            Relayout();
        }

        public void ApplyColors()
        {
            ThemeColors.LoadBaseColors(out Color background, out Color foreground, out Color accent);
            BackColor = background;
            column.BackColor = background;
            foreach (Control item in column.Controls)
            {
                if (item is ChatBubble bubble) bubble.ApplyColors();
                else if (item is CollapsibleSection section) section.ApplyColors();
                else if (item is CollapsibleMessage message) message.ApplyColors();
                else if (item is ExpandableEditorPanel code) code.ApplyColors();
            }
        }

        private void OnWheel(object sender, MouseEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) == 0 || e.Delta == 0) return;
            if (e is HandledMouseEventArgs handled) handled.Handled = true;
            int size = (int)Math.Round(Theme.GetFontSize()) + (e.Delta > 0 ? 1 : -1);
            size = (int)Math.Max(Theme.MinFontSize, Math.Min(Theme.MaxFontSize, size));
            SetTextSize(size);
            textSizeHandler?.Invoke(size);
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
            if (column != null) Relayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Theme.SizeChanged -= OnThemeSizeChanged;
            base.Dispose(disposing);
        }
    }
}
