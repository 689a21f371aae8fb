/*
 * Wraps a QueryView control as a host document and hands each document and assistant request on to
 * that view. The constructor builds the view, registers the document with ActiveDocumentRegistry
 * and fills the editor from the request's arguments: a file to open, a given text (optionally run
 * at once) or an ObjectRef whose describe query or definition is loaded. For editor text not tied
 * to a file, dirty state is a comparison against _baseline, which is updated on file notifications
 * and when a loaded definition arrives. Status and content events from the view are raised again
 * as this document's StatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Strings;
using Completion;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>Document object of a QUERY window: wraps the QueryView UserControl.</summary>
    public class QueryDocument : IModuleDocument, IDisposable, IDocumentFile, IDocumentSession,
        IAssistantContext, IAssistantActions, IAssistantLink
    {
        private readonly IHostServices _services;
        private readonly int _number;
        private readonly QueryView _view;
        private ConnectionRef _connection;
        /// <summary>
        /// IsDirty reads this only while FilePath is null; once a file is attached, the view's own
        /// file dirty flag decides instead.
        /// </summary>
        private string _baseline = string.Empty;   // DB text, or last-saved text for a file

        public QueryDocument(IHostServices services, OpenRequest request, int number)
        {
            _services = services;
            _number = number;
            // Assigned before QueryView is created, so the view already sees the connection when
            // it receives this document.
            Connection = request.Connection;
            _view = new QueryView(services, this);
            // Dispose removes this registration again.
            ActiveDocumentRegistry.Register(this);

            string initialFile = request.GetArgument(StringTable.Text337());
            if (!string.IsNullOrEmpty(initialFile))
                _view.Post(() => _view.OpenFile(initialFile));

            string initialText = request.GetArgument(StringTable.Text321());
            if (!string.IsNullOrEmpty(initialText))
            {
                _view.Editor.Text = initialText;
                // Setting the baseline to the same text keeps a freshly seeded window from
                // counting as dirty.
                _baseline = initialText;
                if (request.GetArgument(StringTable.Text9()) == StringTable.LoadString672())
                    _view.RunCurrent();
            }

            // This argument is read from the Arguments dictionary because it holds an object,
            // while GetArgument is used for string values; a null dictionary simply yields null.
            object okArg = request.Arguments != null && request.Arguments.ContainsKey(StringTable.GetString850())
                ? request.Arguments[StringTable.GetString850()] : null;
            // Any value that is not an ObjectRef gives null here, so no object-based seeding
            // happens.
            var seedObject = okArg as ObjectRef;
            if (seedObject != null)
            {
                if (request.GetArgument(StringTable.GetString851()) == StringTable.GetString852())
                {
                    // The describe text becomes the baseline at once, while placing it in the
                    // editor is posted to the view.
                    string describeText = _view.DescribeQuery(seedObject);
                    _baseline = describeText;
                    _view.Post(() => _view.Editor.Text = describeText);
                    _view.RunCurrent();
                }
                else
                {
                    // This composed text is only a provisional baseline; LoadDefinition later
                    // replaces it through AdoptBaseline with the text it loads.
                    string sqlText = StringTable.GetString799() + seedObject + StringTable.LoadString682();
                    _baseline = sqlText;
                    // A missing or non-numeric line argument falls back to 0, for example "12"
                    // gives 12 and "abc" gives 0.
                    if (!int.TryParse(request.GetArgument(StringTable.GetString853()), out int line))
                        line = 0;
                    _view.Post(() => _view.LoadDefinition(seedObject, AdoptBaseline, line));
                }
            }

            // Both view events go through RaiseStatus, so listeners cannot tell a status change
            // from a content change.
            _view.StatusChanged += (s, e) => RaiseStatus();
            _view.ContentChanged += (s, e) => RaiseStatus();
        }

        public Control View => _view;

        /// <summary>Current connection of the window (report connection changes to it).</summary>
        public ConnectionRef Connection { get => _connection; private set => _connection = value; }

        public string Title => StringTable.GetString854() + _number;

        public string StatusText => _view.StatusTextValue;

        public event EventHandler StatusChanged;

        /// <summary>Status bar tooltip: number, file path if any, connection if any.</summary>
        public IEnumerable<string> GetTooltipDetails()
        {
            yield return StringTable.GetString854() + _number;
            if (!string.IsNullOrEmpty(FilePath))
                yield return "Datei: " + FilePath;
            if (Connection != null)
                yield return Connection.ProjectName + StringTable.Text151() + Connection.ConnectionName;
            if (Connection != null && !string.IsNullOrEmpty(Connection.DatabaseName))
                yield return "DB: " + Connection.DatabaseName;
        }

        /// <summary>Dirty state: since DB load / last save.</summary>
        public bool IsDirty
        {
            get
            {
                // Never fully initialized ⇒ no content ⇒ no questions.
                if (_view.Editor == null)
                    return false;
                // With no file, editor text "SELECT 1 " against baseline "SELECT 1" counts as
                // dirty, since any difference in characters matters.
                return FilePath == null
                    ? _view.Editor.Text != _baseline       // DB text
                    : _view.FileIsDirty;                   // File content
            }
        }

        public string FilePath => _view.FilePath;

        /// <summary>Notification from QueryView: file saved or opened ⇒ adopt baseline.</summary>
        public void FileChanged(string path, string text)
        {
            // The path is not used; only the text becomes the new baseline.
            _baseline = text;
            RaiseStatus();
        }


        public bool CanClose(DocumentCloseReason reason)
        {
            // The close reason is ignored; the view alone decides.
            return _view.ConfirmClose();
        }

        /// <summary>Restore on start: global setting, default ON on errors.</summary>
        public bool RestoreOnStart
        {
            get
            {
                // Any exception from reading the setting turns into true, so the window is
                // restored by default.
                try { return _services.Settings.Get<bool>(StringTable.GetString855(), null); }
                catch (Exception) { return true; }
            }
        }

        public byte[] SaveState() { return _view.SaveState(); }
        /// <summary>
        /// Refit runs after the state is applied to the view.
        /// </summary>
        public void RestoreState(byte[] state) { _view.RestoreState(state); _view.Refit(); }
        public void Activated() { ActiveDocumentRegistry.SetExplicit(this); }
        public void Deactivated() { }

        /// <summary>Sync the selected connection (GUI): display + target connection.</summary>
        public void OnConnectionChanged(ConnectionRef connection)
        {
            Connection = connection;
            _view.ShowConnection();
        }

        /// <summary>The connection was removed from the Navigator – detach the document.</summary>
        public void OnConnectionRemoved()
        {
            // With no connection, GetStatementAtCaret returns null until a new connection is set.
            Connection = null;
            _view.ShowConnection();
        }

        public void Dispose()
        {
            ActiveDocumentRegistry.Unregister(this);
            _view.Dispose();
        }

        // ---- Assistant: IAssistantContext ------------------

        public string ScriptTitle { get { return Title; } }

        public string GetScriptText()
        {
            // Returns an empty string rather than null when the editor does not exist.
            return _view.Editor != null ? _view.Editor.Text : "";
        }

        public string GetSelection()
        {
            string selection = _view.Editor == null ? null : _view.Editor.SelectedText;
            // A selection that is empty or only whitespace is reported as null.
            return string.IsNullOrWhiteSpace(selection) ? null : selection;
        }

        public string GetStatementAtCaret()
        {
            try
            {
                // Any exception from working out the run range is swallowed and reported as null.
                return Connection == null ? null : _view.TextOfRunRange(RunMode.Current);
            }
            catch (Exception)
            {
                // HostContext: "only anchor return null, never throw".
                return null;
            }
        }

        public string GetLastError()
        {
            return _view.AssistantLastError();
        }

        public string GetLastRunSummary()
        {
            return _view.AssistantRunSummary();
        }

        // ---- Assistant: Range-basierte Antwort-Anwendung -----------

        public AssistantRange CaptureRange()
        {
            return _view.AssistantCurrentRange();
        }

        public bool CanReplace(AssistantRange range, out string problem)
        {
            return _view.AssistantCanApply(range, out problem);
        }

        public bool TryReplace(AssistantRange range, string newText, out string problem)
        {
            return _view.AssistantTryReplaceRange(range, newText, out problem);
        }

        public event Action ContextChanged
        {
            // Handlers are stored by the view, not by this document, so removing one must also go
            // through the view.
            add { _view.AssistantContextChanged(value); }
            remove { _view.AssistantContextChangedRemove(value); }
        }

        public bool Ask(AssistantAction action)
        {
            return _view.AssistantAsk(action);
        }

        public bool HasError
        {
            get { return _view.AssistantHasErrors(); }
        }

        /// <summary>Internal access to the QueryView (for Suche/Ersetzen).</summary>
        public QueryView QueryView
        {
            get { return _view; }
        }

        private void RaiseStatus()
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            var h = StatusChanged;
            if (h != null) h(this, EventArgs.Empty);
        }

        /// <summary>Adopt the loaded text as baseline and signal a status update.</summary>
        private void AdoptBaseline(string text)
        {
            // Passed to LoadDefinition as the callback that receives the loaded definition text.
            _baseline = text;
            RaiseStatus();
        }
    }
}
