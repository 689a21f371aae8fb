using System;

namespace TalnoTo.SchemaModel
{
    /// <summary>Names the designer makes up for itself.</summary>
    internal static class Naming
    {
        /// <summary>A fresh throw-away name for an item of a check copy; never the same twice.</summary>
        public static string TransientItemName()
        {
            return "ez_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }
    }
}
