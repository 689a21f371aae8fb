using System;
using System.Data;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// The open connection a query window keeps between runs ("Keep open while the tab is open"):
    /// a run borrows it while it is open, hands it back when it ends and lets it go after a forced stop.
    /// </summary>
    public sealed class QuerySession : IDisposable
    {
        private IDbConnection connection;

        /// <summary>The connection kept; null when none.</summary>
        public IDbConnection Connection
        {
            get { return connection; }
        }

        /// <summary>True while the kept connection is open.</summary>
        public bool IsOpen
        {
            get { return connection != null && StateOf(connection) == ConnectionState.Open; }
        }

        /// <summary>True when a connection was kept but is no longer open (the server or network dropped it).</summary>
        public bool WasLost
        {
            get { return connection != null && StateOf(connection) != ConnectionState.Open; }
        }

        /// <summary>Keeps the connection a run ended with.</summary>
        internal void Keep(IDbConnection target)
        {
            if (connection != null && !ReferenceEquals(connection, target)) Release(connection);
            connection = target;
        }

        /// <summary>Lets the connection go when it is the one kept (it is closed and disposed).</summary>
        internal void Release(IDbConnection target)
        {
            if (target == null || !ReferenceEquals(connection, target)) return;
            connection = null;
            try { target.Dispose(); } catch (Exception) { }
        }

        /// <summary>Closes the kept connection.</summary>
        public void Close()
        {
            Release(connection);
        }

        public void Dispose()
        {
            Close();
        }

        private static ConnectionState StateOf(IDbConnection c)
        {
            try { return c.State; }
            catch (Exception) { return ConnectionState.Broken; }
        }
    }
}
