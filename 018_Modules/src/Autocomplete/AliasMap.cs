/*
 * Keeps a case-insensitive map from a table key to an alias and round-trips it through a text file
 * of key=value lines. Load fills a fresh map through Set, so file lines get the same trimming and
 * blank-value rules as direct calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    /// <summary>Persistent table↔alias associations (key "table" or "schema.table" → alias).</summary>
    public sealed class AliasMap
    {
        private readonly Dictionary<string, string> _aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public IReadOnlyDictionary<string, string> Entries => _aliases;

        public void Set(string table, string alias)
        {
            if (string.IsNullOrWhiteSpace(table)) return;
            // A blank alias deletes the entry instead of storing an empty one.
            if (string.IsNullOrWhiteSpace(alias)) _aliases.Remove(table.Trim());
            else _aliases[table.Trim()] = alias.Trim();
        }

        public string Get(string schema, string table)
        {
            // The schema-qualified key wins: with "dbo.orders"→"o1" and "orders"→"o",
            // Get("dbo","orders") gives "o1" and Get(null,"orders") gives "o".
            if (!string.IsNullOrEmpty(schema) && _aliases.TryGetValue(schema + "." + table, out var a)) return a;
            return _aliases.TryGetValue(table, out a) ? a : null;
        }

        public static AliasMap Load(string path)
        {
            var m = new AliasMap();
            try
            {
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                    {
                        int i = line.IndexOf('=');
                        // Splits at the first '=', so a value may itself contain '='; i > 0 skips
                        // lines with no '=' or an empty key.
                        if (i > 0) m.Set(line.Substring(0, i), line.Substring(i + 1));
                    }
            }
            catch (Exception) { }
            return m;
        }

        public bool Save(string path)
        {
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                // Keys are written sorted, in UTF-8 without a byte-order mark; any I/O failure
                // yields false.
                File.WriteAllLines(path, _aliases.OrderBy(c => c.Key, StringComparer.OrdinalIgnoreCase).Select(c => c.Key + "=" + c.Value), new UTF8Encoding(false));
                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
