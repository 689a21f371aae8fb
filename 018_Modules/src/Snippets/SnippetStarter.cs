using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>
    /// The starter pack, embedded in the assembly.
    /// </summary>
    public static class SnippetStarter
    {
        private const string Prefix = ".Snippets.Starter.";

        public static IEnumerable<Snippet> Load()
        {
            Assembly assembly = typeof(SnippetStarter).Assembly;
            // Ordered so seeding is repeatable; that order decides which snippet gets the "_2"
            // name when names collide.
            foreach (var name in assembly.GetManifestResourceNames()
                         .Where(c => c.IndexOf(Prefix, StringComparison.Ordinal) >= 0 && c.EndsWith(SnippetXml.FileExtension, StringComparison.OrdinalIgnoreCase))
                         .OrderBy(c => c, StringComparer.OrdinalIgnoreCase))
            {
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name), Encoding.UTF8))
                {
                    // A malformed resource throws out of the enumeration, and SeedIfNew stops
                    // there.
                    yield return SnippetXml.FromText(reader.ReadToEnd());
                }
            }
        }

        /// <summary>Installs the pack only when the snippet folder does not exist yet, so
        /// nothing the user already has is overwritten.</summary>
        public static int SeedIfNew(SnippetStore store)
        {
            // Any existing folder, even an empty one, means the user already has a snippet folder,
            // so nothing is seeded.
            if (Directory.Exists(store.Folder)) return 0;
            int added = 0;
            foreach (var snippet in Load())
            {
                store.Save(snippet, null);
                added++;
            }
            return added;
        }
    }
}
