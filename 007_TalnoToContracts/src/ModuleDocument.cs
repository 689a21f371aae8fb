using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// One open document of a module: a tab in the shell. The shell docks <see cref="View"/>,
    /// shows the title, status and tooltip, tells the document when it is activated, when its
    /// connection changes or goes away, asks it before closing, saves and restores its state
    /// with the session, and disposes it when the tab closes.
    /// </summary>
    public interface IModuleDocument : IDisposable
    {
        string Title { get; }

        /// <summary>The control shown in the tab.</summary>
        Control View { get; }

        /// <summary>The connection the document works on; null when it has none.</summary>
        ConnectionRef Connection { get; }

        /// <summary>True while the document holds changes that closing would lose.</summary>
        bool IsDirty { get; }

        /// <summary>The line shown in the shell's status bar while the document is active.</summary>
        string StatusText { get; }

        /// <summary>Raised when the title, status, dirty state or connection shown may have changed.</summary>
        event EventHandler StatusChanged;

        /// <summary>False to keep the document open (the user cancelled).</summary>
        bool CanClose(DocumentCloseReason reason);

        void Activated();

        void Deactivated();

        /// <summary>The document is pointed at another connection.</summary>
        void OnConnectionChanged(ConnectionRef connection);

        /// <summary>The document's connection was removed from its project.</summary>
        void OnConnectionRemoved();

        /// <summary>Lines for the tab's tooltip; null for none.</summary>
        IEnumerable<string> GetTooltipDetails();

        /// <summary>The state kept with the session; null or empty for none.</summary>
        byte[] SaveState();

        /// <summary>Puts back a state that <see cref="SaveState"/> returned.</summary>
        void RestoreState(byte[] state);
    }

    /// <summary>
    /// A document that says whether the session reopens it on the next start. A document
    /// without it is always reopened.
    /// </summary>
    public interface IDocumentSession
    {
        bool RestoreOnStart { get; }
    }

    /// <summary>A document whose tab shows its own text rather than the connection's project.</summary>
    public interface IDocumentTabText
    {
        /// <summary>The tab caption; null or empty leaves the shell's caption.</summary>
        string TabText { get; }
    }

    /// <summary>
    /// An open document that may take an open request for its connection itself, instead of
    /// the shell opening another document of the module.
    /// </summary>
    public interface IDocumentRequestHandler
    {
        /// <summary>True when the document took the request.</summary>
        bool HandleRequest(OpenRequest request);
    }

    /// <summary>A document that shows a file; the tab is then captioned with the file's name.</summary>
    public interface IDocumentFile
    {
        /// <summary>The file's path; null or empty when the document has no file.</summary>
        string FilePath { get; }
    }
}
