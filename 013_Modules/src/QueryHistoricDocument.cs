/*
 * Wraps a HistoryView as a host document that belongs to no connection, so connection changes and
 * removal are ignored. Whenever the view raises StateChanged, the document posts a StatusChanged
 * event to the UI through the host services, and subscribers then re-read StatusText from the
 * view's status line. Session state is an opaque byte array that the view produces and consumes,
 * and the host is told to restore it on start. The document is never dirty and never refuses to
 * close, and Dispose stops further status notifications before disposing the view.
 */
using System;
using System.Collections.Generic;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryHistoric
{
    public sealed class QueryHistoricDocument : IModuleDocument, IDisposable, IDocumentTabText, IDocumentSession
    {
        readonly IHostServices services;
        readonly HistoryView view;
        bool disposed;

        public QueryHistoricDocument(IHostServices services, OpenRequest request)
        {
            this.services = services;
            view = new HistoryView(services);
            // The event arguments are dropped, so subscribers learn only that the status may have
            // changed.
            view.StateChanged += (_, __) => RaiseStatusChanged();
        }

        public event EventHandler StatusChanged;

        void RaiseStatusChanged()
        {
            // Once disposed, no further notifications are queued to the UI.
            if (disposed)
            {
                return;
            }
            services.Ui.Post(() =>
            {
                // Copying the handler first means a subscriber removed between the null check and
                // the call cannot cause a null reference.
                var handler = StatusChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
        }

        public HistoryView HistoryView
        {
            get { return view; }
        }

        public global::System.Windows.Forms.Control View
        {
            get { return view; }
        }

        // Global/history: not tied to a connection.
        public ConnectionRef Connection
        {
            get { return null; }
        }

        public string Title
        {
            get { return L.HistoryTitle; }
        }

        public string TabText
        {
            get { return L.HistoryTitle; }
        }

        public string StatusText
        {
            get { return view.StatusLine; }
        }

        public IEnumerable<string> GetTooltipDetails()
        {
            yield return L.HistoryTitle;
            if (view.ProjectName != null)
            {
                yield return L.HistoryTooltipProject + view.ProjectName;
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

        public byte[] SaveState()
        {
            return view.SaveSession();
        }

        public void RestoreState(byte[] state)
        {
            view.RestoreSession(state);
        }

        public bool RestoreOnStart
        {
            get { return true; }
        }

        public void Activated()
        {
            view.Activate();
        }

        public void Deactivated()
        {
        }

        public void OnConnectionChanged(ConnectionRef connection)
        {
            // Connectionless: nothing to switch.
        }

        public void OnConnectionRemoved()
        {
        }

        public void Dispose()
        {
            // A second call returns here, so the view is disposed only once.
            if (disposed)
            {
                return;
            }
            disposed = true;
            view.Dispose();
        }
    }
}
