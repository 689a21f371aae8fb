using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>Turns a project's connection into the reference the modules and services see.</summary>
    public static class ConnectionRefFactory
    {
        /// <summary>The reference of a connection, or null when there is no project or no connection.</summary>
        public static ConnectionRef Create(ProjectService service, ProjectInfo project, ConnectionInfo connection)
        {
            if (project == null || connection == null)
            {
                return null;
            }
            string plain = null;
            if (service == null || !service.Store.TryGetConnectionString(connection, out plain))
            {
                plain = null;
            }
            return new ConnectionRef
            {
                ProjectId = project.Id,
                ConnectionId = connection.Id,
                ProjectName = project.Name,
                ConnectionName = connection.Name,
                Environment = connection.Environment,
                Type = connection.Type,
                ColorHtml = connection.Color,
                ServerName = plain == null ? null : ConnectionStringReader.ServerOf(plain, connection.Type),
                DatabaseName = !string.IsNullOrEmpty(connection.Database) || plain == null ? connection.Database : ConnectionStringReader.DatabaseOf(plain, connection.Type),
            };
        }

        /// <summary>The database a connection works in: its own field, or else what its connection string names.</summary>
        public static string DatabaseOf(ProjectStore store, ConnectionInfo connection)
        {
            if (connection == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(connection.Database))
            {
                return connection.Database;
            }
            string plain;
            return store != null && store.TryGetConnectionString(connection, out plain) ? ConnectionStringReader.DatabaseOf(plain, connection.Type) : null;
        }
    }
}
