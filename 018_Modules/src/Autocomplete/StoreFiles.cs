/*
 * Builds the per-connection store paths; the three methods differ only in the kind prefix.
 */
using System;
using System.IO;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    /// <summary>Locations of the per-connection autocomplete stores:
    /// &lt;module&gt;\Data\&lt;kind&gt;_&lt;connection-guid&gt;.txt, kinds: recent, virtkeys, aliases.</summary>
    public static class StoreFiles
    {
        public static string Recent(string moduleFolder, Guid connectionId)
        {
            // Format "N" writes the Guid as 32 hex digits without hyphens, so the file is recent_
            // followed by those digits and .txt. The Data folder is not created here.
            return Path.Combine(moduleFolder, "Data", "recent_" + connectionId.ToString("N") + ".txt");
        }

        public static string VirtualKeys(string moduleFolder, Guid connectionId)
        {
            return Path.Combine(moduleFolder, "Data", "virtkeys_" + connectionId.ToString("N") + ".txt");
        }

        public static string Aliases(string moduleFolder, Guid connectionId)
        {
            return Path.Combine(moduleFolder, "Data", "aliases_" + connectionId.ToString("N") + ".txt");
        }
    }
}
