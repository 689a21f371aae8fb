using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TalnoTo.Editor
{
    /// <summary>
    /// User word classifications: extra keywords, overrides and directives, declared in one
    /// keywords.user.json file.
    /// </summary>
    public sealed class UserKeywordOverrides
    {
        /// <summary>
        /// Also named in the problem message Load reports when the file cannot be read or parsed.
        /// </summary>
        public const string FileName = "keywords.user.json";

        private readonly TokenClassRegistry _registry;
        private readonly IReadOnlyList<UserEntry> _entries;
        private readonly IReadOnlyList<string> _problems;

        public TokenClassRegistry Registry { get { return _registry; } }
        public IReadOnlyList<UserEntry> Entries { get { return _entries; } }
        public IReadOnlyList<string> Problems { get { return _problems; } }

        /// <summary>
        /// Only entries count, so a file declaring just custom classes, or only producing problems,
        /// is still empty.
        /// </summary>
        public bool IsEmpty { get { return Entries.Count == 0; } }

        private UserKeywordOverrides(TokenClassRegistry registry, List<UserEntry> entries, List<string> problems)
        {
            _registry = registry;
            _entries = entries;
            _problems = problems;
        }

        /// <summary>
        /// Shared instance for the no-file case, with the built-in registry, no entries and no
        /// problems.
        /// </summary>
        public static readonly UserKeywordOverrides None = new UserKeywordOverrides(
            TokenClassRegistry.BuiltIn, new List<UserEntry>(), new List<string>());

        /// <summary>
        /// Reads the given file. A missing file is normal and just means no extra words; a file that
        /// cannot be read or parsed yields no entries plus a problem.
        /// </summary>
        public static UserKeywordOverrides Load(string path)
        {
            // A null or empty path is treated the same as a missing file, and no problem is
            // recorded.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return None;
            }

            // This catch also covers malformed JSON and wrongly typed values, which Parse itself
            // lets throw.
            try
            {
                return Parse(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                // On failure custom classes are dropped too, so the built-in registry is returned.
                return new UserKeywordOverrides(TokenClassRegistry.BuiltIn, new List<UserEntry>(), new List<string>
                {
                    "Could not read " + FileName + ": " + ex.Message,
                });
            }
        }

        /// <summary>
        /// Parses the file format:
        /// { "customClasses": [ { "name", "displayName", "inherits" } ],
        ///   "entries":      [ { "text", "class", "scope", "languages": [...] } ] }
        ///
        /// An entry without text, with an unknown class or with an unknown scope is reported and skipped.
        /// </summary>
        public static UserKeywordOverrides Parse(string json)
        {
            List<string> problems = new List<string>();
            // Throws on malformed JSON or a root that is not an object, so callers other than Load
            // must handle that.
            JObject doc = JObject.Parse(json);

            List<CustomClassDefinition> custom = new List<CustomClassDefinition>();
            // A missing key casts to null and falls back to an empty array; a value that is not an
            // array throws.
            foreach (JToken item in (JArray)doc["customClasses"] ?? new JArray())
            {
                custom.Add(new CustomClassDefinition
                {
                    Name = (string)item["name"],
                    DisplayName = (string)item["displayName"],
                    Inherits = (string)item["inherits"],
                });
            }
            // Custom classes are registered before entries are read so that entries can name them.
            TokenClassRegistry registry = TokenClassRegistry.BuiltIn.WithCustom(custom);

            List<UserEntry> entries = new List<UserEntry>();
            foreach (JToken item in (JArray)doc["entries"] ?? new JArray())
            {
                string text = (string)item["text"];
                string className = (string)item["class"];
                // Text is checked first so that later problem messages can quote it.
                if (string.IsNullOrWhiteSpace(text))
                {
                    problems.Add("An entry has no text and was ignored.");
                    continue;
                }

                TokenClassInfo cls = registry.Find(className);
                if (cls == null)
                {
                    problems.Add("'" + text + "' names an unknown class '" + className + "' and was ignored.");
                    continue;
                }

                UserScope scope;
                // A missing scope is parsed as "AnyCode"; matching ignores case.
                if (!Enum.TryParse((string)item["scope"] ?? "AnyCode", true, out scope))
                {
                    problems.Add("'" + text + "' has an unknown scope and was ignored.");
                    continue;
                }

                // "directive": true makes this a directive instead of an ordinary keyword; its text
                // loses a trailing colon. "valueClass" names the class of the directive's value and
                // defaults to Identifier.
                bool isDirective = item["directive"] != null && (bool)item["directive"];
                string valueName = (string)item["valueClass"];
                // A missing or unknown value class silently becomes Identifier, with no problem
                // recorded.
                TokenClassInfo valueClass = registry.Find(valueName) ?? registry.Find("Identifier");

                // "languages" limits where a word applies. Empty, or "*", means every language.
                List<string> languages = new List<string>();
                foreach (JToken language in (JArray)item["languages"] ?? new JArray())
                {
                    languages.Add((string)language);
                }

                // All trailing colons are trimmed, so a directive written "include::" is stored as
                // "include". Non-directives always get value class 0.
                entries.Add(new UserEntry
                {
                    Text = isDirective ? text.TrimEnd(':').Trim() : text.Trim(),
                    Scope = scope,
                    ClassId = cls.Id,
                    ValueClassId = isDirective ? valueClass.Id : (byte)0,
                    IsDirective = isDirective,
                    Languages = languages,
                });
            }

            return new UserKeywordOverrides(registry, entries, problems);
        }

        /// <summary>
        /// Produces the three user tables for a language: words for the code scope, words for the
        /// properties column, and directives.
        /// </summary>
        public UserTables TablesFor(string dialectId)
        {
            // Language applies: no line in "languages", or "*".
            Func<UserEntry, bool> ApplyIn = entry =>
                entry.Languages.Count == 0 || entry.Languages.Any(language =>
                    language == "*" || string.Equals(language, dialectId, StringComparison.OrdinalIgnoreCase));

            // Anywhere entries appear in both the code and the properties tables.
            IEnumerable<WordEntry> inCode = Entries
                .Where(entry => !entry.IsDirective && ApplyIn(entry)
                             && (entry.Scope == UserScope.InCode || entry.Scope == UserScope.Anywhere))
                .Select(entry => new WordEntry(entry.Text, entry.ClassId, 0));

            IEnumerable<WordEntry> properties = Entries
                .Where(entry => !entry.IsDirective && ApplyIn(entry)
                             && (entry.Scope == UserScope.InProperties || entry.Scope == UserScope.Anywhere))
                .Select(entry => new WordEntry(entry.Text, entry.ClassId, 0));

            // A directive carries the class of its value as the extra byte.
            Func<UserEntry, bool> directiveEntry = entry => entry.IsDirective && ApplyIn(entry);
            // Directives are filtered by language only, never by scope.
            IEnumerable<WordEntry> directives = Entries
                .Where(directiveEntry)
                .Select(entry => new WordEntry(entry.Text, entry.ClassId, entry.ValueClassId));

            return new UserTables(
                new WordTable(inCode),
                new WordTable(properties),
                new WordTable(directives));
        }
    }
}
