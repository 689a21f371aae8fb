/*
 * Finds the connection named by a ConnectionRef among the projects held by the ProjectService and
 * reads its connection string from the project store. It returns both in a ProviderConnection with
 * the app-wide connect and command timeouts, and throws instead of returning null when any step
 * fails.
 */
using System;
using System.Linq;
using TalnoTo.App.Projects;
using TalnoTo.Contracts;
using TalnoTo.Models;
using App.Strings;

namespace TalnoTo.App.Providers
{
    /// <summary>
    /// Resolves a <c>ConnectionRef</c> to a connection string on the app side.
    /// </summary>
    public class ConnectionResolver
    {
        private readonly ProjectService projects;

        public ConnectionResolver(ProjectService projects)
        {
            this.projects = projects;
        }

        public ProviderConnection Resolve(ConnectionRef reference)
        {
            if (reference == null) throw new ArgumentNullException(StringTable.Text279());
            ConnectionInfo info = null;
            // Every available project with a matching id is visited and info is overwritten each
            // time, so with several matches the last project's lookup decides, even when it finds
            // nothing.
            foreach (var project in projects.Projects.Where(p => p.IsAvailable && p.Info.Id == reference.ProjectId))
                info = project.Info.Connections.FirstOrDefault(c => c.Id == reference.ConnectionId);
            if (info == null)
                throw new InvalidOperationException(StringTable.Text280() + reference.ConnectionName + StringTable.Text281());
            string connectionString;
            // A connection found in the project can still fail here when the store holds no string
            // for it; that case gets its own message.
            if (!projects.Store.TryGetConnectionString(info, out connectionString))
                throw new InvalidOperationException(StringTable.Text282() + reference.ConnectionName + StringTable.Text283());

            return new ProviderConnection
            {
                Reference = reference,
                ConnectionString = connectionString,
                ConnectTimeoutSeconds = CommonCode.AppTimeouts.Connection,
                CommandTimeoutSeconds = CommonCode.AppTimeouts.Command,
            };
        }
    }
}
