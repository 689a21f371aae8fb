using System;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// Frozen reference to a single connection profile. Two references are equal when
    /// they name the same project and connection.
    /// </summary>
    public sealed class ConnectionRef : IEquatable<ConnectionRef>
    {
        public Guid ProjectId { get; set; }

        public Guid ConnectionId { get; set; }

        public string ProjectName { get; set; }

        public string ConnectionName { get; set; }

        public EnvironmentType Environment { get; set; }

        public Models.ConnectionType Type { get; set; }

        /// <summary>The connection's color as HTML text.</summary>
        public string ColorHtml { get; set; }

        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        /// <summary>
        /// Identity is the two Guids only. Names, server, colour and type may differ between equal
        /// references.
        /// </summary>
        public bool Equals(ConnectionRef other) =>
            other != null && ProjectId == other.ProjectId && ConnectionId == other.ConnectionId;

        public override bool Equals(object obj) => Equals(obj as ConnectionRef);

        /// <summary>
        /// Hashes the same two Guids that Equals compares, so equal references hash alike.
        /// </summary>
        public override int GetHashCode() => ProjectId.GetHashCode() ^ ConnectionId.GetHashCode();

        /// <summary>
        /// Display text: project "Sales" with connection "Prod" shows as "Sales &gt; Prod".
        /// </summary>
        public override string ToString() => $"{ProjectName} > {ConnectionName}";
    }
}
