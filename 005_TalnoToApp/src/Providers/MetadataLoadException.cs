using System;

namespace TalnoTo.App.Providers
{
    /// <summary>
    /// Thrown when a catalog metadata load or refresh fails.
    /// </summary>
    public class MetadataLoadException : Exception
    {
        /// <summary>
        /// The underlying failure stays available as InnerException.
        /// </summary>
        public MetadataLoadException(string message, Exception inner)
            : base(message, inner) { }
    }
}
