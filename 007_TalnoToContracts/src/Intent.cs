using System;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// A request to open or reveal a database object. Modules exchange these by value.
    /// </summary>
    public sealed class Intent
    {
        /// <summary>
        /// Standard values for Id.
        /// </summary>
        public const string OpenObject = "db.object.open";
        public const string RevealObject = "db.object.reveal";

        public string Id { get; set; }

        /// <summary>Identifies the database.</summary>
        public ConnectionRef Connection { get; set; }

        public ObjectRef Target { get; set; }

        public string Action { get; set; }

        public OpenedBy OpenedBy { get; set; }

        /// <summary>
        /// For object-initializer use. Every member starts unset.
        /// </summary>
        public Intent()
        {
        }

        /// <summary>
        /// OpenedBy keeps its default value here.
        /// </summary>
        public Intent(string id, ConnectionRef connection, ObjectRef target, string action)
        {
            Id = id;
            Connection = connection;
            Target = target;
            Action = action;
        }
    }
}
