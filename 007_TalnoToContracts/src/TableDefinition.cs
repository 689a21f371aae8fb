using System;
using System.Collections.Generic;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>A foreign key pointing at the table being defined.</summary>
    public sealed class ForeignKeyReference
    {
        public string Name { get; set; }

        public string ChildSchema { get; set; }

        public string ChildTable { get; set; }

        /// <summary>
        /// Both column lists are created with the object and have no setter, so they are never
        /// null.
        /// </summary>
        public List<string> ChildColumns { get; } = new List<string>();

        public List<string> ParentColumns { get; } = new List<string>();

        public ReferentialAction OnDelete { get; set; }

        public ReferentialAction OnUpdate { get; set; }
    }

    /// <summary>
    /// A table's shape: the model, the foreign keys that reference it, its dependent
    /// views, and the server's version.
    /// </summary>
    public sealed class TableDefinition
    {
        public DbTable Table { get; set; }

        /// <summary>The server's version as text; may be empty.</summary>
        public string ServerVersion { get; set; }

        /// <summary>A parsed server version.</summary>
        public Version Version { get; set; }

        /// <summary>
        /// Created with the definition and never null. The same holds for DependentViews and Notes:
        /// fill them rather than assign them.
        /// </summary>
        public List<ForeignKeyReference> IncomingForeignKeys { get; } = new List<ForeignKeyReference>();

        /// <summary>
        /// Names of dependent views.
        /// </summary>
        public List<string> DependentViews { get; } = new List<string>();

        /// <summary>Anything a reader should know about this definition.</summary>
        public List<string> Notes { get; } = new List<string>();
    }
}
