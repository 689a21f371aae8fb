/*
 * Keeps one folder of snippet files in step with an in-memory map from file name to parsed
 * snippet. Load rebuilds the map from disk and records each unreadable file in Problems instead of
 * stopping. Save derives a file name from the snippet's name, adds a numeric suffix when that name
 * is taken, writes through a temporary file, and drops the old file when a rename moves the
 * snippet. The import methods all funnel through Save. Lookups such as All, FindByShortcut and
 * ForDialect read only the map, so they reflect disk only after Load or this store's own writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>
    /// One folder of snippets: each snippet is one file. A bad file costs nothing but itself.
    /// </summary>
    public sealed class SnippetStore
    {
        private readonly string _folder;
        /// <summary>
        /// Keys are bare file names without the folder, compared ignoring case, so "A.xml" and
        /// "a.xml" are one entry.
        /// </summary>
        private readonly Dictionary<string, Snippet> _byFile = new Dictionary<string, Snippet>(StringComparer.OrdinalIgnoreCase);

        public SnippetStore(string folder)
        {
            _folder = folder;
            Problems = new List<string>();
        }

        /// <summary>The folder the store reads and writes.</summary>
        public string Folder => _folder;

        /// <summary>Files that could not be loaded, named, with why.</summary>
        public List<string> Problems { get; private set; }

        /// <summary>Read-only so no caller can mutate the store behind its back.</summary>
        public IReadOnlyList<Snippet> All => _byFile.Values.OrderBy(c => c.Name, StringComparer.OrdinalIgnoreCase).ToList();

        /// <summary>
        /// Matches by reference, so only the instance the store holds is found; an equal copy
        /// returns null.
        /// </summary>
        public string FileOf(Snippet snippet)
        {
            foreach (var pair in _byFile)
            {
                if (ReferenceEquals(pair.Value, snippet)) return pair.Key;
            }

            return null;
        }

        public void Load()
        {
            _byFile.Clear();
            // Problems is replaced rather than cleared, so a list a caller kept from an earlier
            // load keeps its old entries.
            Problems = new List<string>();
            // A missing folder leaves the store empty and reports no problem.
            if (!Directory.Exists(_folder)) return;
            foreach (var file in Directory.GetFiles(_folder, "*" + SnippetXml.FileExtension).OrderBy(c => c, StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    _byFile[Path.GetFileName(file)] = SnippetXml.FromText(File.ReadAllText(file, Encoding.UTF8));
                }
                catch (Exception ex)
                {
                    // A file that fails to read or parse is skipped; the remaining files still
                    // load.
                    Problems.Add(Path.GetFileName(file) + ": " + ex.Message);
                }
            }
        }

        public Snippet FindByShortcut(string word, string dialectId)
        {
            if (string.IsNullOrEmpty(word)) return null;
            // When shortcuts collide, the first snippet in All's name order wins.
            return All.FirstOrDefault(c => string.Equals(c.Shortcut, word, StringComparison.OrdinalIgnoreCase) && c.UsableIn(dialectId));
        }

        public List<Snippet> ForDialect(string dialectId) => All.Where(c => c.UsableIn(dialectId)).ToList();

        /// <summary>Shortcuts held by more than one snippet - the collision to warn about.</summary>
        public List<string> DuplicateShortcuts()
        {
            // Grouping ignores case, so "sel" and "SEL" count as one duplicate, reported in the
            // spelling of the first snippet in the group.
            return All.Where(c => !string.IsNullOrEmpty(c.Shortcut))
                      .GroupBy(c => c.Shortcut, StringComparer.OrdinalIgnoreCase)
                      .Where(c => c.Count() > 1)
                      .Select(c => c.Key)
                      .ToList();
        }

        /// <summary>A file name for a snippet, sanitized to what an operating system accepts.</summary>
        public static string FileNameFor(string name)
        {
            var builder = new StringBuilder();
            foreach (char c in (name ?? string.Empty).Trim())
            {
                // Dots are replaced too, so a name cannot add its own extension; "a.b/c" becomes
                // "a_b_c".
                builder.Append(Array.IndexOf(Path.GetInvalidFileNameChars(), c) >= 0 || c == '.' ? '_' : c);
            }

            // An empty or blank name becomes "snippet". The name is cut to 80 characters before
            // the extension is added.
            string value = builder.Length == 0 ? "snippet" : builder.ToString();
            if (value.Length > 80) value = value.Substring(0, 80);
            return value + SnippetXml.FileExtension;
        }

        /// <summary>Writes through a temporary file and renames while saving, so switching between snippets never destroys data.</summary>
        public string Save(Snippet snippet, string previousFile)
        {
            Directory.CreateDirectory(_folder);
            string file = FileNameFor(snippet.Name);
            string canonical = file;
            // If the new name maps to the previous file ignoring case, the previous spelling is
            // kept, so a case-only rename writes back to the same file.
            if (previousFile != null && string.Equals(FileNameFor(snippet.Name), previousFile, StringComparison.OrdinalIgnoreCase)) canonical = previousFile;

            int suffix = 2;
            // The snippet's own previous file never counts as taken. For example, if "Select" is
            // held by another snippet, the loop tries "Select_2", then "Select_3", always built
            // from the original stem.
            while ((_byFile.ContainsKey(canonical) && !string.Equals(canonical, previousFile, StringComparison.OrdinalIgnoreCase)) ||
                   (File.Exists(Path.Combine(_folder, canonical)) && !string.Equals(canonical, previousFile, StringComparison.OrdinalIgnoreCase)))
            {
                canonical = Path.GetFileNameWithoutExtension(file) + "_" + (suffix++) + SnippetXml.FileExtension;
            }

            string path = Path.Combine(_folder, canonical);
            string temporary = path + ".tmp";
            // Writing to a temporary file first means a failed write leaves the existing file
            // untouched.
            File.WriteAllText(temporary, SnippetXml.ToText(snippet), new UTF8Encoding(false));
            // The existing target is deleted first because File.Move does not overwrite.
            if (File.Exists(path)) File.Delete(path);
            File.Move(temporary, path);
            // After a rename, the old file and its map entry are removed so the snippet is not
            // listed twice.
            if (previousFile != null && !string.Equals(previousFile, canonical, StringComparison.OrdinalIgnoreCase))
            {
                string oldPath = Path.Combine(_folder, previousFile);
                if (File.Exists(oldPath)) File.Delete(oldPath);
                _byFile.Remove(previousFile);
            }

            _byFile[canonical] = snippet;
            return canonical;
        }

        public void Delete(string file)
        {
            string path = Path.Combine(_folder, file);
            if (File.Exists(path)) File.Delete(path);
            // The map entry is removed even when the file was already gone.
            _byFile.Remove(file);
        }

        /// <summary>Copies the files of an old snippet folder, converting as it goes - the user loses nothing they typed.</summary>
        public int ImportOldFolder(string oldFolder, IList<string> problems)
        {
            int imported = 0;
            if (!Directory.Exists(oldFolder)) return 0;
            foreach (var file in Directory.GetFiles(oldFolder, "*.*").OrderBy(c => c, StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    var snippet = OldSnippetConverter.ConvertFile(file);
                    // Passing a null previous file means an import never overwrites; a clash gets
                    // a suffix.
                    Save(snippet, null);
                    imported++;
                }
                catch (Exception ex)
                {
                    // The problems list may be null; a failure skips only that file.
                    if (problems != null) problems.Add(Path.GetFileName(file) + ": " + ex.Message);
                }
            }
            return imported;
        }

        /// <summary>Reads a file the user exported, in either tool's format.</summary>
        public static List<Snippet> ReadFile(string path, IList<string> problems)
        {
            try
            {
                string text = File.ReadAllText(path, Encoding.UTF8);
                // The old format yields exactly one snippet; any other file may hold several.
                if (string.Equals(Path.GetExtension(path), ".autotext", StringComparison.OrdinalIgnoreCase)) return new List<Snippet> { OldSnippetConverter.Convert(text) };
                return SnippetXml.FromAnyText(text);
            }
            catch (Exception ex)
            {
                // A failure gives an empty list, so ImportFile then saves nothing for that file.
                if (problems != null) problems.Add(Path.GetFileName(path) + ": " + ex.Message);
                return new List<Snippet>();
            }
        }

        /// <summary>Imports one file. With <paramref name="replace"/> a snippet of the same
        /// name is replaced, otherwise a copy of it is added alongside.</summary>
        public int ImportFile(string path, bool replace, IList<string> problems)
        {
            var snippets = ReadFile(path, problems);
            int count = 0;
            foreach (var snippet in snippets)
            {
                // With replace set, the first file holding a snippet of the same name is
                // overwritten. Otherwise the previous file is null, so Save adds a suffixed copy.
                string previous = replace
                    ? _byFile.Where(c => string.Equals(c.Value.Name, snippet.Name, StringComparison.OrdinalIgnoreCase)).Select(c => c.Key).FirstOrDefault()
                    : null;
                Save(snippet, previous);
                count++;
            }
            return count;
        }

        public void ExportTo(string path, IEnumerable<Snippet> snippets)
        {
            // Overwrites the target and writes UTF-8 without a byte-order mark, as Save does.
            File.WriteAllText(path, SnippetXml.ToCollectionText(snippets), new UTF8Encoding(false));
        }
    }
}
