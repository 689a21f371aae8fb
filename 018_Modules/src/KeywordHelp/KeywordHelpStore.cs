/*
 * Serves keyword help entries per dialect from JSON files embedded as assembly resources, and
 * builds a lookup index for a dialect the first time it is asked for, then caches it. Find and Has
 * go through DictionaryOf, which under the shared lock either returns the cached index or loads,
 * parses and indexes the resource. When no resource exists, it caches an empty index so later
 * lookups stay null. Register and Reset replace or drop cached indexes, so after a reset the next
 * lookup reads the resources again. ShippedDialects and SeeAlsoAllowList read resource names and
 * text directly and never touch the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using App.Strings;

namespace TalnoTo.Modules.QueryExecutor.KeywordHelp
{
    public static class KeywordHelpStore
    {
        /// <summary>
        /// Guards Indexed; every read and write of that dictionary happens inside a lock on this
        /// object.
        /// </summary>
        private static readonly object Gate = new object();

        /// <summary>
        /// Cache keys match case-insensitively, so two spellings of a dialect differing only in
        /// case share one index once either is loaded.
        /// </summary>
        private static readonly Dictionary<string, DialectIndex> Indexed =
            new Dictionary<string, DialectIndex>(StringComparer.OrdinalIgnoreCase);

        public static HelpEntry Find(string dialect, string word, string context = null)
        {
            if (String.IsNullOrWhiteSpace(dialect) || String.IsNullOrWhiteSpace(word)) return null;
            DialectIndex dictionary = DictionaryOf(dialect);
            HelpEntry hit;
            // If a context is given and an entry exists for it, that entry wins over the general
            // entry for the word; otherwise the lookup falls back to the key built with a null
            // context, and returns null when neither exists.
            if (!String.IsNullOrWhiteSpace(context) && dictionary.EntriesByKey.TryGetValue((HelpEntry.KeyOf(word, context)), out hit)) return hit;
            return dictionary.EntriesByKey.TryGetValue((HelpEntry.KeyOf(word, null)), out hit) ? hit : null;
        }

        public static bool Has(string dialect, string word)
        {
            return (Find(dialect, word) != null);
        }

        public static HelpFile FileOf(string dialect)
        {
            return DictionaryOf(dialect).File;
        }

        public static IReadOnlyList<string> ShippedDialects
        {
            get
            {
                // Keeps resource names that start with the string-table prefix and end with the
                // string-table suffix, strips both and sorts the rest with the default string
                // comparer; names keep the case they were embedded with.
                return (Assembly.GetExecutingAssembly().GetManifestResourceNames().Where((name => (name.StartsWith(StringTable.vF(), StringComparison.Ordinal) && name.EndsWith(StringTable.GetString1557(), StringComparison.Ordinal)))).Select((name => (name.Substring(StringTable.vF().Length, (name.Length - StringTable.vF().Length - StringTable.GetString1557().Length))))).OrderBy((name => (name))).ToList());
            }
        }

        public static IReadOnlyList<string> SeeAlsoAllowList(string dialect)
        {
            // Unlike DictionaryOf, this resource name uses the dialect exactly as passed, without
            // lowercasing it.
            string names = Text((StringTable.vF() + (dialect) + StringTable.vf()));
            if (names == null) return (new string[0]);
            // Splitting on '\n' and then trimming also removes a trailing '\r', so both
            // line-ending styles work; blank lines and lines starting with the string-table marker
            // are dropped, e.g. "a\r\n\r\nb" yields a and b.
            return (names.Split('\n').Select(((name) => (name.Trim()))).Where(((name) => (name.Length > 0 && !name.StartsWith(StringTable.GetString808(), StringComparison.Ordinal)))).ToList());
        }

        public static void Register(string dialect, HelpFile file)
        {
            lock (Gate)
            {
                // Overwrites any index already cached or loaded for this dialect; a later Reset
                // discards it again.
                Indexed[dialect] = Index(file);
            }
        }

        public static void Reset()
        {
            lock (Gate)
            {
                // After clearing, the next lookup for any dialect reloads it from the embedded
                // resources, so registered files are dropped as well.
                Indexed.Clear();
            }
        }

        private static DialectIndex DictionaryOf(string dialect)
        {
            lock (Gate)
            {
                DialectIndex index;
                if (Indexed.TryGetValue(dialect, out index)) return index;
                // The resource name uses the lowercased dialect, while the cache key keeps the
                // caller's casing and relies on the case-insensitive dictionary.
                string json = Text((StringTable.vF() + dialect.ToLowerInvariant() + StringTable.GetString1557()));
                HelpFile file;
                if (json != null)
                {
                    file = HelpFile.Parse(json);
                }
                else
                {
                    // A dialect without a shipped resource gets an empty file; caching its index
                    // means the resource is probed only once and Find returns null for every word.
                    file = (new HelpFile { Dialect = dialect, SchemaVersion = 1 });
                }
                index = Index(file);
                Indexed[dialect] = index;
                return index;
            }
        }

        private static DialectIndex Index(HelpFile file)
        {
            DialectIndex index = (new DialectIndex { File = file });
            foreach (HelpEntry entry in file.Entries)
            {
                // Entries without a word cannot be looked up, so they are skipped.
                if (String.IsNullOrWhiteSpace(entry.Word)) continue;
                string key = HelpEntry.KeyOf(entry.Word, entry.Context);
                // When two entries produce the same key, the first one in file order is kept and
                // later ones are ignored.
                if (!index.EntriesByKey.ContainsKey(key)) index.EntriesByKey[key] = entry;
                // EntriesByWord is keyed by the trimmed, upper-cased word regardless of context,
                // and again keeps the first entry.
                string word = entry.Word.Trim().ToUpperInvariant();
                if (!index.EntriesByWord.ContainsKey(word)) index.EntriesByWord[word] = entry;
            }
            return index;
        }

        private static string Text(string resourceName)
        {
            // A missing resource yields a null stream, which callers see as null text.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                if (stream == null) return null;
                // StreamReader still detects a byte order mark at the start of the stream, so the
                // resource may be stored with or without one.
                using (StreamReader reader = new StreamReader(stream, new UTF8Encoding(false)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Pairs a parsed help file with its two lookup tables, which are filled once by Index.
        /// </summary>
        private sealed class DialectIndex
        {
            public HelpFile File;

            public readonly Dictionary<string, HelpEntry> EntriesByKey = (new Dictionary<string, HelpEntry>(StringComparer.Ordinal));

            public readonly Dictionary<string, HelpEntry> EntriesByWord = (new Dictionary<string, HelpEntry>(StringComparer.Ordinal));
        }
    }
}
