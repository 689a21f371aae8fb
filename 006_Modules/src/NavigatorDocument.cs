/*
 * Hosts one open Navigator tab. It wraps a NavigatorView and turns the view's state changes into
 * StatusChanged events posted through the host's UI service, and it answers the host's tab,
 * tooltip, close and persistence questions. A reveal target carried in an open request's arguments
 * goes to the view in two ways: at construction, and through HandleRequest for a document that is
 * already open. Saved state is UTF-8 text with one entry per line: an optional selection line
 * under a "selected=" prefix, followed by the expansion lines. RestoreState only stages these
 * entries on the view. After Dispose, state changes are no longer posted and reveal requests are
 * declined.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.Navigator
{
    /// <summary>
    /// One open Database Navigator. The document owns its own tree and
    /// selection.
    /// </summary>
    public sealed class NavigatorDocument : IModuleDocument, IDocumentSession, IDocumentTabText, IDocumentRequestHandler
    {
        private readonly IHostServices _services;
        private readonly NavigatorView _view;
        private bool _disposed;
        private ConnectionRef _connection;

        public NavigatorDocument(IHostServices services, OpenRequest request)
        {
            _services = services;
            Connection = request.Connection;

            _view = new NavigatorView(services, request.Connection);
            // Every view state change is re-raised as StatusChanged, so the host can read
            // StatusText, which comes from the view's StatusLine, again.
            _view.StateChanged += delegate { RaiseStateChanged(); };

            // The object the request was opened for, if any.
            ObjectRef target = RevealTargetOf(request);
            // A request without the reveal argument, or with a value that is not an ObjectRef,
            // opens the tree without revealing anything.
            if (target != null)
            {
                _view.RevealObject(target);
            }
        }

        /// <summary>The object an open request asks the tree to bring into
        /// view, or null - how another module names the object it was opened
        /// for.</summary>
        public static ObjectRef RevealTargetOf(OpenRequest request)
        {
            object value;
            // A missing request, a missing argument dictionary or a missing entry under the reveal
            // key all yield null instead of throwing.
            if (request == null || request.Arguments == null ||
                ! request.Arguments.TryGetValue(NavigatorModule.RevealArgument, out value))
            {
                return null;
            }

            // A value of any other type also yields null, because "as" returns null where a cast
            // would throw.
            return value as ObjectRef;
        }

        // An open request that points into this Navigator's own schema - an
        // object revealed by another module - for an already-open Navigator to
        // honour instead of opening another one.
        public bool HandleRequest(OpenRequest request)
        {
            ObjectRef target = RevealTargetOf(request);
            // The order of the checks matters. A request with no target, or one that arrives after
            // Dispose, is declined without touching the view. Otherwise the view's RevealObject
            // result decides whether this document took the request.
            return target != null && ! _disposed && _view.RevealObject(target);
        }

        public NavigatorView NavigatorView
        {
            get { return _view; }
        }

        private void RaiseStateChanged()
        {
            if (_disposed)
            {
                return;
            }

            // Raising is deferred through the UI service's Post, so handlers run from that queue
            // rather than inside the view's own callback.
            _services.Ui.Post(delegate() { OnStatusChanged(); });
        }

        private void OnStatusChanged()
        {
            // The handler is copied to a local, so a handler that unsubscribes between the null
            // check and the call cannot cause a null invocation.
            EventHandler handler = StatusChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public System.Windows.Forms.Control View
        {
            get { return _view; }
        }

        public ConnectionRef Connection
        {
            get { return _connection; }
            private set { _connection = value; }
        }

        public string Title
        {
            get { return "Database Navigator"; }
        }

        public string TabText
        {
            get { return "Database Navigator"; }
        }

        public string StatusText
        {
            get { return _view.StatusLine; }
        }

        public event EventHandler StatusChanged;

        public bool RestoreOnStart
        {
            get { return true; }
        }

        public IEnumerable<string> GetTooltipDetails()
        {
            yield return "Database Navigator";

            // After OnConnectionRemoved the connection is null, so the tooltip shows only its
            // title line.
            if (Connection != null)
            {
                yield return "Connection: " + Connection.ConnectionName;
                if (! string.IsNullOrEmpty(Connection.DatabaseName))
                {
                    yield return "Database: " + Connection.DatabaseName;
                }
            }
        }

        public bool IsDirty
        {
            get { return false; }
        }

        public bool CanClose(DocumentCloseReason reason)
        {
            return true;
        }

        /// <summary>
        /// The selection and the expanded set, so a reopened Navigator puts the
        /// user back where they were.
        /// </summary>
        public byte[] SaveState()
        {
            List<string> lines = new List<string>();
            // With no selection, no "selected=" line is written, so RestoreState stages no
            // selection.
            if (! string.IsNullOrEmpty(_view.SelectedKey))
            {
                lines.Add("selected=" + _view.SelectedKey);
            }

            lines.AddRange(_view.SaveExpansion());
            // Example: selected key K and expansion lines E1 and E2 are saved as the bytes of
            // "selected=K\nE1\nE2".
            return Encoding.UTF8.GetBytes(string.Join("\n", lines.ToArray()));
        }

        public void RestoreState(byte[] state)
        {
            if (state == null || state.Length == 0)
            {
                return;
            }

            // Empty entries are dropped, so blank lines never reach the expansion list.
            string[] lines = Encoding.UTF8.GetString(state).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> expanded = new List<string>();
            foreach (string line in lines)
            {
                // An ordinal comparison matches the prefix exactly as SaveState wrote it. Every
                // other line is taken as an expansion entry.
                if (line.StartsWith("selected=", StringComparison.Ordinal))
                {
                    _view.SetSelectionToRestore(line.Substring("selected=".Length));
                }
                else
                {
                    expanded.Add(line);
                }
            }

            // This call still runs when no expansion lines were found, and then passes an empty
            // list.
            _view.SetExpansionToRestore(expanded);
        }

        public void Activated()
        {
            _view.StartOnce();
        }

        public void Deactivated()
        {
        }

        public void OnConnectionChanged(ConnectionRef connection)
        {
            Connection = connection;
            // The view is retargeted before RaiseStateChanged, so the posted handlers run after
            // the view has switched.
            _view.Retarget(connection);
            RaiseStateChanged();
        }

        public void OnConnectionRemoved()
        {
            Connection = null;
            // Removal is handled as a retarget to null, and the document stays open with no
            // connection.
            _view.Retarget(null);
            RaiseStateChanged();
        }

        public void Dispose()
        {
            // A second call to Dispose returns here, so the view is detached and disposed only
            // once.
            if (_disposed)
            {
                return;
            }

            // This flag is set before the view is torn down, so any state change raised during
            // teardown is not posted.
            _disposed = true;
            _view.Detach();
            _view.Dispose();
        }
    }
}
