/*
 * Holds what a provider needs for a new connection: the profile reference, connection string, and
 * connect and command timeouts.
 */
namespace TalnoTo.Contracts
{
    /// <summary>A new connection from a provider.</summary>
    public sealed class ProviderConnection
    {
        public ConnectionRef Reference { get; set; }

        public string ConnectionString { get; set; }

        public int ConnectTimeoutSeconds { get; set; }

        public int CommandTimeoutSeconds { get; set; }
    }
}
