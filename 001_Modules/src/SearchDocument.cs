/*
 * Hosts a SearchView as a document tab. The constructor builds the view for the request's
 * connection and subscribes to its state changes, which reach the host as StatusChanged through
 * the UI post queue. Session bytes pass to and from the view unchanged, and each activation calls
 * the view's StartOnce. A connection change or removal retargets the view and then triggers a
 * status refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.Search
{
    public sealed class SearchDocument : IModuleDocument, IDocumentSession, IDocumentTabText
    {
        private readonly IHostServices services;
        private readonly SearchView view;
        private bool disposed;

        public SearchDocument(IHostServices services, OpenRequest request)
        {
            this.services = services;
            Connection = request.Connection;
            view = new SearchView(services, request.Connection);
            view.StateChanged += OnViewStateChanged;
        }

        public SearchView SearchView => view;

        /// <summary>
        /// Queued through services.Ui.Post rather than raised directly, so StatusChanged handlers
        /// run from the host's UI queue; once disposed, nothing more is queued.
        /// </summary>
        private void OnViewStateChanged()
        {
            if (disposed)
                return;
            services.Ui.Post(() => RaiseStatusChanged());
        }

        private void OnViewStateChanged(object sender, EventArgs e)
        {
            OnViewStateChanged();
        }

        private void RaiseStatusChanged()
        {
            // Copied to a local first so a handler removed between the null check and the call
            // cannot cause a null invocation.
            EventHandler handler = StatusChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public Control View => view;

        public ConnectionRef Connection { get; private set; }

        public string Title => "Nav+";

        public string TabText => "Nav+";

        public string StatusText => view.StatusLine;

        public event EventHandler StatusChanged;

        public bool RestoreOnStart => true;

        public IEnumerable<string> GetTooltipDetails()
        {
            yield return "Nav+";
            if (Connection != null)
                yield return "Connection: " + Connection.ConnectionName;
            // This line is reached even when Connection is null, so the null test is repeated
            // here; with no connection the tooltip holds only the title line.
            if (!String.IsNullOrEmpty(Connection == null ? null : Connection.DatabaseName))
                yield return "Database: " + Connection.DatabaseName;
        }

        public bool IsDirty => false;

        public bool CanClose(DocumentCloseReason reason)
        {
            return true;
        }

        public byte[] SaveState()
        {
            return view.SaveSession();
        }

        public void RestoreState(byte[] state)
        {
            view.RestoreSession(state);
        }

        public void Activated()
        {
            view.StartOnce();
        }

        public void Deactivated()
        {
        }

        public void OnConnectionChanged(ConnectionRef connection)
        {
            Connection = connection;
            view.Retarget(connection);
            // Raised after Retarget so the host reads StatusText from the view's new state rather
            // than the old one.
            OnViewStateChanged();
        }

        public void OnConnectionRemoved()
        {
            // After removal the tooltip shrinks to the title, and the view is retargeted to no
            // connection.
            Connection = null;
            view.Retarget(null);
            OnViewStateChanged();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            // Set before detaching, so a second Dispose returns at once and later view state
            // changes post nothing.
            disposed = true;
            view.Detach();
            view.Dispose();
        }
    }
}
