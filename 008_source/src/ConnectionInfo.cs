/*
 * Describes one saved database connection: its engine, environment, display color, database and
 * stored connection string. Only HasConnectionString is computed; the other members are plain
 * settable values.
 */
using Newtonsoft.Json;
using System;

namespace TalnoTo.Models
{
    public class ConnectionInfo
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public ConnectionType Type { get; set; }
        public EnvironmentType Environment { get; set; } = EnvironmentType.Dev;
        public string Color { get; set; } = "#2B6CD9";
        public string Database { get; set; }
        public string EncryptedConnectionString { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// JsonIgnore keeps this derived flag out of the JSON, because it is recomputed from
        /// EncryptedConnectionString.
        /// </summary>
        [JsonIgnore]
        public bool HasConnectionString => !string.IsNullOrEmpty(EncryptedConnectionString);
    }
}
