using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor
{
    public partial class QueryView
    {
        private Action assistantContextChanged;

        /// <summary>Adds a listener for changes of text, selection and errors (IAssistantLink.ContextChanged).</summary>
        public void AssistantContextChanged(Action handler)
        {
            assistantContextChanged += handler;
        }

        public void AssistantContextChangedRemove(Action handler)
        {
            assistantContextChanged -= handler;
        }

        private void RaiseAssistantContext()
        {
            assistantContextChanged?.Invoke();
        }

        /// <summary>The first error of the last run with its line; null when it had none.</summary>
        public string AssistantLastError()
        {
            RunOutcome outcome = lastOutcome;
            if (outcome == null || string.IsNullOrEmpty(outcome.ErrorMessage)) return null;
            return outcome.ErrorLine >= 0
                ? "Line " + (outcome.ErrorLine + 1).ToString(CultureInfo.InvariantCulture) + ": " + outcome.ErrorMessage
                : outcome.ErrorMessage;
        }

        /// <summary>The last run in a few lines: outcome, time, statements and rows; null before the first run.</summary>
        public string AssistantRunSummary()
        {
            RunOutcome outcome = lastOutcome;
            if (outcome == null) return null;
            var sb = new StringBuilder();
            sb.Append("Status: ").Append(outcome.Status).Append(", elapsed ").Append(QueryStatus.FormatShort(outcome.Elapsed)).AppendLine();
            foreach (RunStatement statement in outcome.Statements)
            {
                sb.Append("Statement ").Append(statement.Number).Append(" (line ").Append(statement.FirstLine + 1).Append("): ");
                if (statement.Ok)
                    sb.Append(statement.Rows).Append(" rows").Append(statement.Affected >= 0 ? ", " + statement.Affected + " affected" : string.Empty);
                else
                    sb.Append("error: ").Append(statement.Error);
                sb.Append(", ").Append(statement.DurationMs).Append(" ms").AppendLine();
            }
            for (int i = 0; i < outcome.RowsPerSet.Length; i++)
                sb.Append("Result set ").Append(i + 1).Append(": ").Append(outcome.RowsPerSet[i]).Append(" rows").Append(i < outcome.CappedPerSet.Length && outcome.CappedPerSet[i] ? " (capped)" : string.Empty).AppendLine();
            return sb.ToString().TrimEnd();
        }

        public bool AssistantHasErrors()
        {
            return lastOutcome != null && (lastOutcome.Status == RunStatus.Failed || lastOutcome.Status == RunStatus.Refused || lastOutcome.ErrorLines.Count > 0);
        }

        /// <summary>The selection, or else the statement at the caret, as the range an answer replaces; null for none.</summary>
        public AssistantRange AssistantCurrentRange()
        {
            if (HasSelection)
            {
                EditorSelection selection = editor.Selection;
                return new AssistantRange { Start = selection.Start, Length = selection.End - selection.Start, Text = editor.SelectedText, Origin = AssistantRangeOrigin.Selection, StartLine = editor.GetLineFromPosition(selection.Start) };
            }
            RunRange range = RunRanges.FindForRewrite(services.Analysis.Create(DialectId, editor.Text), editor.CaretPosition);
            if (range == null || range.Length <= 0)
            {
                if (editor.TextLength == 0) return null;
                return new AssistantRange { Start = 0, Length = editor.TextLength, Text = editor.Text, Origin = AssistantRangeOrigin.Script, StartLine = 0 };
            }
            return new AssistantRange { Start = range.Start, Length = range.Length, Text = editor.GetText(range.Start, range.Length), Origin = AssistantRangeOrigin.Statement, StartLine = editor.GetLineFromPosition(range.Start) };
        }

        /// <summary>Whether the range still holds the text it was captured with.</summary>
        public bool AssistantCanApply(AssistantRange range, out string problem)
        {
            problem = null;
            if (range == null) { problem = "There is no range to replace."; return false; }
            if (IsLocked) { problem = "A query is running in this window."; return false; }
            if (range.Start < 0 || range.Start + range.Length > editor.TextLength || editor.GetText(range.Start, range.Length) != range.Text)
            {
                problem = "The text changed since the question was asked.";
                return false;
            }
            return true;
        }

        /// <summary>Replaces the range with the answer (one undo step) and selects it.</summary>
        public bool AssistantTryReplaceRange(AssistantRange range, string newText, out string problem)
        {
            if (!AssistantCanApply(range, out problem)) return false;
            newText = newText ?? string.Empty;
            editor.BeginUndoGroup();
            try { editor.Replace(range.Start, range.Length, newText); }
            finally { editor.EndUndoGroup(); }
            editor.Select(range.Start, newText.Length);
            return true;
        }

        /// <summary>Hands the action with the current range (and the last error) to the assistant.</summary>
        public bool AssistantAsk(AssistantAction action)
        {
            AssistantRange range = AssistantCurrentRange();
            var request = new AssistantRequest
            {
                Action = action,
                Document = owner,
                Range = range,
                Sql = range?.Text ?? editor.Text,
            };
            if (lastOutcome != null && !string.IsNullOrEmpty(lastOutcome.ErrorMessage))
            {
                request.ErrorText = lastOutcome.ErrorMessage;
                if (lastOutcome.ErrorLine >= 0) request.ErrorLine = lastOutcome.ErrorLine + 1;
            }
            return services.Assistant.Request(request);
        }

        /// <summary>The editor's assistant commands: ask, and show the assistant's panel when it took the request.</summary>
        public void RunAssistantAction(AssistantAction action)
        {
            if (AssistantAsk(action))
                services.Assistant.ShowPanel();
            else
                services.Ui.ShowToast("The assistant is not available.");
        }

        public bool CanRunEditorActions()
        {
            return !IsLocked && services.Assistant != null && services.Assistant.IsEnabled && editor.TextLength > 0;
        }

        // ---- notes and objects -------------------------------------------

        public bool IsNotesAvailable()
        {
            return Connection != null;
        }

        /// <summary>Ctrl+Q: the connection's notes.</summary>
        public void OpenNotes()
        {
            if (Connection != null) services.Ui.ShowConnectionNotes(Connection);
        }

        public bool CanRefreshObjects
        {
            get { return Connection != null && !IsLocked; }
        }

        /// <summary>Reloads the connection's objects (for autocomplete and the navigator).</summary>
        public async void RefreshObjects()
        {
            ConnectionRef connection = Connection;
            if (connection == null) return;
            try { await services.Ui.RefreshObjectsAsync(connection); }
            catch (Exception ex) { services.Ui.ShowToast("The objects could not be refreshed: " + ex.Message); }
        }
    }
}
