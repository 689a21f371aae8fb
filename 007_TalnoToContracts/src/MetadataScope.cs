using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>What part of a connection's metadata a caller wants loaded.</summary>
    public sealed class MetadataScope
    {
        public MetadataScopeKind Kind { get; set; }

        /// <summary>The schema to load.</summary>
        public string Schema { get; set; }

        /// <summary>The object to load.</summary>
        public ObjectRef Object { get; set; }

        /// <summary>
        /// A new instance on every read, so a caller may change the returned scope without
        /// affecting anyone else.
        /// </summary>
        public static MetadataScope Database => new MetadataScope { Kind = MetadataScopeKind.Database };
    }
}
