/*
 * Loads user theme JSON files from a folder and imports AvalonEdit .xshd files as new user themes.
 * ImportXshd converts the file, writes the theme as JSON under a file name made by SafeFileName,
 * then passes any extra words to UserKeywordsWriter. The writer merges them into the user keywords
 * JSON and skips words already present. ImportResult carries either the saved theme and its path,
 * or an error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TalnoTo.Editor
{
    /// <summary>
    /// Stores user themes. Loading handles each file on its own, so one
    /// malformed theme does not disable the other themes.
    /// </summary>
    public static class ThemeStore
    {
        /// <summary>
        /// Returns an empty list when the folder is missing. Files are read in case-insensitive
        /// name order, so the theme order is stable.
        /// </summary>
        public static IReadOnlyList<EditorTheme> LoadUserThemes(string folder,
                                                                IList<string> problems = null)
        {
            var list = new List<EditorTheme>();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return list;

            foreach (var file in Directory.GetFiles(folder, "*.json")
                                          .OrderBy(p => p, StringComparer.OrdinalIgnoreCase))
            {
                // Any exception from one file skips just that file. It is recorded as "file.json:
                // message" when a problems list is given, and silently dropped otherwise.
                try { list.Add(EditorTheme.Load(file)); }
                catch (Exception ex)
                {
                    if (problems != null) problems.Add(Path.GetFileName(file) + ": " + ex.Message);
                }
            }
            return list;
        }

        /// <summary>
        /// Converts an AvalonEdit .xshd file into a stored user theme. It also
        /// adds the words the theme defines to the user keywords file.
        /// </summary>
        public static ImportResult ImportXshd(string xshdPath,
                                              string themesFolder,
                                              string keywordsFile)
        {
            var name = Path.GetFileNameWithoutExtension(xshdPath);
            var conversion = XshdConverter.Convert(File.ReadAllText(xshdPath), name);
            var result = new ImportResult { Conversion = conversion };

            // With no theme, only the Error message is set, and nothing is written to disk.
            if (conversion.Theme == null)
            {
                result.Error = "\"" + Path.GetFileName(xshdPath) + "\" has no user styles (" +
                               conversion.NotATheme + "). A full syntax highlighting set (languages\\*.xshd) " +
                               "carries colors but no styles to adopt.";
                return result;
            }

            var theme = conversion.Theme;
            // Only built-in names are checked. An existing user theme file with the same safe name
            // is overwritten by the write below.
            if (BuiltInThemes.Find(theme.Name) != null) theme.Name += " (imported)";
            theme.IsBuiltIn = false;

            Directory.CreateDirectory(themesFolder);
            var dest = Path.Combine(themesFolder, ThemeStore.SafeFileName(theme.Name) + ".json");
            File.WriteAllText(dest, theme.ToJson());
            result.Theme = theme;
            result.File = dest;

            // WordsAdded stays 0 when there are no extra words or no keywords file path.
            if (conversion.ExtraWords.Count > 0 && !string.IsNullOrEmpty(keywordsFile))
                result.WordsAdded = UserKeywordsWriter.AddWords(keywordsFile, conversion.ExtraWords);

            return result;
        }

        /// <summary>
        /// Replaces invalid file-name characters and spaces with '_'. For example, "Dark Blue
        /// (imported)" becomes "Dark_Blue_(imported)".
        /// </summary>
        public static string SafeFileName(string name)
        {
            foreach (var c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            return name.Replace(' ', '_');
        }
    }

    public sealed class ImportResult
    {
        public EditorTheme Theme { get; set; }
        public XshdConversion Conversion { get; set; }
        public string File { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// Words the theme brings along that were added to the user keywords file.
        /// </summary>
        public int WordsAdded { get; set; }
    }

    /// <summary>
    /// Adds imported theme words to the user keywords file (JSON).
    /// </summary>
    public static class UserKeywordsWriter
    {
        /// <summary>Returns how many words were actually added (duplicates excluded).</summary>
        public static int AddWords(string file, IEnumerable<KeyValuePair<string, string>> classWords)
        {
            var doc = File.Exists(file)
                ? Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))
                : new Newtonsoft.Json.Linq.JObject();
            // A missing or non-array "entries" value starts a fresh array, which is then stored
            // back at the end.
            var words = doc["entries"] as Newtonsoft.Json.Linq.JArray ?? new Newtonsoft.Json.Linq.JArray();

            var added = 0;
            foreach (var cw in classWords)
            {
                // A pair is a duplicate when its text matches ignoring case and its class matches
                // exactly. The Key is the class and the Value is the word. Repeats inside
                // classWords are caught too, because words grows as entries are added.
                if (words.Any(w => string.Equals((string)w["text"], cw.Value, StringComparison.OrdinalIgnoreCase) &&
                                   (string)w["class"] == cw.Key)) continue;   // already present

                words.Add(new Newtonsoft.Json.Linq.JObject
                {
                    ["text"]      = cw.Value,
                    ["comment"]   = "imported theme",
                    ["class"]     = cw.Key,
                    ["languages"] = new Newtonsoft.Json.Linq.JArray("plsql"),
                });
                added++;
            }

            doc["entries"] = words;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The whole document is rewritten in indented form even when no word was added.
            File.WriteAllText(file, doc.ToString(Newtonsoft.Json.Formatting.Indented));
            return added;
        }
    }
}
