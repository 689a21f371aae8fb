using System;

namespace TalnoTo.Contracts
{
    /// <summary>A change in one connection's catalog metadata.</summary>
    public sealed class MetadataEventArgs : EventArgs
    {
        public ConnectionRef Connection { get; set; }

        /// <summary>
        /// Guid.Empty where Connection is null. ConnectionName gives null in that case.
        /// </summary>
        public Guid ConnectionId => Connection?.ConnectionId ?? Guid.Empty;

        /// <summary>The name the connection had when the event was published.</summary>
        public string ConnectionName => Connection?.ConnectionName;

        public MetadataEventKind Kind { get; set; }

        /// <summary>Whole-load percentage for a progress event, 0..100.</summary>
        public int Percent { get; set; }

        /// <summary>The stage in progress, for a progress event.</summary>
        public string Step { get; set; }

        public bool Success { get; set; }

        public string Message { get; set; }

        public Exception Error { get; set; }

        /// <summary>True on the load that first brings a connection's metadata into being.</summary>
        public bool FirstLoad { get; set; }
    }
}
