using System;

namespace TalnoTo.Models
{
    /// <summary>Whom a note belongs to: a project, or one of that project's connections.</summary>
    public sealed class NoteOwner
    {
        public Guid ProjectId { get; set; }
        public Guid? ConnectionId { get; set; }

        /// <summary>
        /// A note with no connection id belongs to the project itself.
        /// </summary>
        public bool IsProject => !ConnectionId.HasValue;

        public static NoteOwner Project(Guid projectId) => new NoteOwner { ProjectId = projectId };
        /// <summary>
        /// Connection notes still carry their project id.
        /// </summary>
        public static NoteOwner Connection(Guid projectId, Guid connectionId) => new NoteOwner { ProjectId = projectId, ConnectionId = connectionId };
    }
}
