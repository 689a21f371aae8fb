using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalnoTo.Contracts;

namespace TalnoTo.App.Modules;

/// <summary>
/// The application-owned side of the host–module boundary.
///
/// Every member names what a module may ask, not how the host holds it: the
/// document, the connection, the object explorer and the status line are shared, so
/// they appear here; nothing of the editor's own surface — its widget, its
/// Find/Replace bar, its column layout — does.
/// </summary>
public interface IShellHost
{
    /// <summary>
    /// The shared document: its connection and the text a run will execute. The
    /// host owns it; a module asks for it so the document always means what the host
    /// says it means.
    /// </summary>
    IModuleDocument OpenDocument(ModuleInfo module, OpenRequest request);

    /// <summary>The document changed connection; drive the workspace's display.</summary>
    void SetDocumentConnection(IModuleDocument document, ConnectionRef connection);

    /// <summary>
    /// The shared connection dialog, if one is registered. <c>null</c> when the host
    /// has no such dialog — a headless test host, say.
    /// </summary>
    ConnectionRef PickConnection();

    /// <summary>
    /// Chooses which module handles an AI intent. <paramref name="handlers"/> are the
    /// live versions of every loaded module subscribed to
    /// <c>ai.intent.&lt;intentText&gt;</c>. <paramref name="remember"/> is true
    /// only when the user ticked the box.
    /// </summary>
    HostIntentHandler ChooseIntentHandler(
        string intentText, IList<HostIntentHandler> handlers, out bool remember);

    /// <summary>
    /// A confirmation before something that changes data or files.
    /// </summary>
    bool ConfirmChange(string title, string details, bool isRisky);

    /// <summary>Shows text in the shared message window.</summary>
    void ShowMessage(string text, MessageKind kind);

    /// <summary>A status-line notification; the next one replaces it.</summary>
    void ShowToast(string text);

    /// <summary>
    /// A notification that carries a Yes/No question. The answer arrives as a
    /// callback, not a return.
    /// </summary>
    void AskToast(string title, string text, Action onYes);

    /// <summary>
    /// Reloads the Object Explorer from the catalog, after the assistant ran a
    /// statement that may have changed it.
    /// </summary>
    Task RefreshObjects(ConnectionRef connection);

    /// <summary>
    /// The key the user has given <paramref name="fullCommandId"/>. Empty when
    /// nothing is chosen.
    /// </summary>
    string ShortcutOf(string fullCommandId);

    /// <summary>
    /// The open connection's remarks, shown in the scrollable view — between the
    /// menus and the tabs, so they are always there.
    /// </summary>
    void ShowConnectionNotes(ConnectionRef connection);

    /// <summary>
    /// The documents the shell has open, in tab order.
    /// </summary>
    IReadOnlyList<ShellTabInfo> ListTabs();

    /// <summary>
    /// Selects the tab a query is under, so running it is running what the user is
    /// looking at.
    /// </summary>
    bool FocusTab(string tabId);

    /// <summary>
    /// Runs an action on the application's own thread, once.
    /// </summary>
    void Post(Action action);

    /// <summary>As <see cref="Post"/>, but waits for the action before returning.</summary>
    void Invoke(Action action);
}
