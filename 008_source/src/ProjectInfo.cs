using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace TalnoTo.Models
{
    public class ProjectInfo
    {
        public const int CurrentSchemaVersion = 2;

        /// <summary>
        /// Starts at the current version, so a file that lacks this field loads as version 2.
        /// </summary>
        public int SchemaVersion { get; set; } = CurrentSchemaVersion;
        /// <summary>
        /// Each new instance gets a fresh Guid. Deserializing replaces it when the file has one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>File name (relative to the project folder) of the project image.</summary>
        public string IconFile { get; set; }

        public bool IsFavorite { get; set; }

        public List<ConnectionInfo> Connections { get; set; } = new List<ConnectionInfo>();

        /// <summary>Runtime only: folder the project was loaded from.</summary>
        [JsonIgnore]
        public string FolderPath { get; set; }

        [JsonIgnore]
        public ConnectionInfo DefaultConnection
        {
            get
            {
                // If several connections are flagged, the first one wins. If none is flagged, this
                // is null.
                return Connections.FirstOrDefault(c => c.IsDefault);
            }
        }

        /// <summary>Marks a given connection as the default one (only one at a time).</summary>
        public void SetDefaultConnection(ConnectionInfo connection)
        {
            // Matching is by reference. Passing null, or an object not in the list, clears every
            // default.
            foreach (ConnectionInfo c in Connections)
                c.IsDefault = (Object.ReferenceEquals(c, connection));
        }
    }
}
