using System;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// A document whose script the assistant may read: what the assistant panel shows and
    /// what it sends along with a question.
    /// </summary>
    public interface IAssistantContext
    {
        string ScriptTitle { get; }

        string GetScriptText();

        /// <summary>The selected text; null when nothing is selected.</summary>
        string GetSelection();

        /// <summary>The statement at the caret; null when there is none. Never throws.</summary>
        string GetStatementAtCaret();
    }

    /// <summary>
    /// A document the assistant may act on: it reads the last error and run, and applies an
    /// answer to a captured range of the text.
    /// </summary>
    public interface IAssistantActions
    {
        /// <summary>The last error the document reported; null for none.</summary>
        string GetLastError();

        /// <summary>A summary of the last run; null for none.</summary>
        string GetLastRunSummary();

        /// <summary>The range an answer would replace (selection or statement); null for none.</summary>
        AssistantRange CaptureRange();

        /// <summary>Whether the range may still be replaced; the reason when not.</summary>
        bool CanReplace(AssistantRange range, out string problem);

        /// <summary>Replaces the range with the new text; the reason when it could not.</summary>
        bool TryReplace(AssistantRange range, string newText, out string problem);
    }

    /// <summary>
    /// A document whose assistant actions the shell's assistant panel offers: the panel
    /// follows its context and hands it the chosen action.
    /// </summary>
    public interface IAssistantLink
    {
        /// <summary>Raised when the context (text, selection, errors) changed.</summary>
        event Action ContextChanged;

        /// <summary>Runs the action on the document; false when it could not.</summary>
        bool Ask(AssistantAction action);

        /// <summary>True while the document has an error to explain or fix.</summary>
        bool HasError { get; }
    }

    /// <summary>
    /// The host's assistant as modules reach it (<see cref="IHostServices.Assistant"/>): hand it
    /// a request, show a proposed change, show its panel. The host attaches the handlers;
    /// without one, or while the assistant is off, each call does nothing.
    /// </summary>
    public interface IAssistantEntry
    {
        /// <summary>Takes a request; returns whether it was taken.</summary>
        Func<AssistantRequest, bool> RequestHandler { get; set; }

        /// <summary>Shows a proposal: the document, the range, the new text and a note.</summary>
        Action<IModuleDocument, AssistantRange, string, string> ProposalHandler { get; set; }

        /// <summary>Shows the assistant panel.</summary>
        Action ShowHandler { get; set; }

        bool IsEnabled { get; }

        event EventHandler EnabledChanged;

        /// <summary>False when the assistant is off or did not take the request.</summary>
        bool Request(AssistantRequest request);

        /// <summary>Shows a proposed replacement of the range for the user to accept.</summary>
        void ShowProposal(IModuleDocument document, AssistantRange range, string newSql, string note);

        void ShowPanel();
    }
}
