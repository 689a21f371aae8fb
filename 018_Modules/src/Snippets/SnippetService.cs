using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>What saving a snippet would do, computed before anything is written.</summary>
    public sealed class SnippetProposal
    {
        /// <summary>Nothing saves while <see cref="CanSave"/> is false - a malformed snippet
        /// must never half-save.</summary>
        public bool CanSave => Errors.Count == 0;
        public List<string> Errors = new List<string>();
        public List<string> Warnings = new List<string>();

        /// <summary>Each language rendered against sample input, for the editor's preview.</summary>
        public Dictionary<string, string> Previews = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Everything the screen does, without any UI: this class can list, validate, expand,
    /// save and delete snippets.
    /// </summary>
    public sealed class SnippetService
    {
        private readonly SnippetStore _store;

        public SnippetService(SnippetStore store)
        {
            _store = store;
        }

        public SnippetStore Store => _store;

        /// <summary>
        /// A null dialect lists every snippet; otherwise only those usable in that dialect.
        /// </summary>
        public List<Snippet> List(string dialectId, string search)
        {
            IEnumerable<Snippet> snippets = dialectId == null ? (IEnumerable<Snippet>)_store.All : _store.ForDialect(dialectId);
            if (!string.IsNullOrWhiteSpace(search))
            {
                string needle = search.Trim();
                // The search is trimmed and case-insensitive, and matches name, shortcut or
                // description; null fields never match.
                snippets = snippets.Where(c => Contains(c.Name, needle) || Contains(c.Shortcut, needle) || Contains(c.Description, needle));
            }

            return snippets.ToList();
        }

        private static bool Contains(string value, string needle) => value != null && value.IndexOf(needle, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>Finds a snippet by its shortcut first, then by name.</summary>
        public Snippet Get(string shortcutOrName)
        {
            if (string.IsNullOrWhiteSpace(shortcutOrName)) return null;
            string value = shortcutOrName.Trim();
            // A shortcut match always wins over a name match, wherever the name match sits in the
            // ordering.
            return _store.All.FirstOrDefault(c => string.Equals(c.Shortcut, value, StringComparison.OrdinalIgnoreCase))
                ?? _store.All.FirstOrDefault(c => string.Equals(c.Name, value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Expands the snippet named by shortcut or name for the given dialect.</summary>
        public SnippetExpansion Expand(string shortcutOrName, string dialectId, SnippetExpansionInput input)
        {
            var snippet = Get(shortcutOrName);
            // Null when neither a shortcut nor a name matches.
            return snippet == null ? null : SnippetExpander.Expand(snippet, dialectId, input);
        }

        /// <summary>Validate before saving, and say what the save would change.</summary>
        public SnippetProposal Propose(Snippet snippet, string previousFile)
        {
            var result = new SnippetProposal();
            if (snippet == null || string.IsNullOrWhiteSpace(snippet.Name))
            {
                result.Errors.Add("A snippet needs a name.");
                // Returns early because the checks below would dereference a null snippet.
                return result;
            }

            if (string.IsNullOrWhiteSpace(snippet.Shortcut))
            {
                result.Errors.Add("A snippet needs a shortcut - the word that triggers it.");
            }
            else if (snippet.Shortcut.Any(c => !SnippetTrigger.IsWordChar(c)))
            {
                result.Errors.Add("A shortcut is letters, digits and underscore only, as one word.");
            }

            if (snippet.Languages.Count == 0) result.Errors.Add("Write the snippet in at least one language.");
            foreach (var language in snippet.Languages)
            {
                if (SnippetLanguages.DialectOf(language.Id) == null) result.Errors.Add("'" + language.Id + "' is not a language this tool knows.");
                // A SQL version may stay empty when the SQL*Plus version has a script.
                bool shared = SnippetLanguages.DialectOf(language.Id) == SnippetLanguages.Sql
                    && snippet.Languages.Any(c => c.IsSqlPlus && !string.IsNullOrEmpty(c.Script));
                if (string.IsNullOrEmpty(language.Script) && !shared) result.Errors.Add("The " + language.Id + " version of this snippet is empty.");
            }

            // Language ids are compared case-insensitively, so "SQL" and "sql" count as the same
            // version written twice.
            foreach (var duplicated in snippet.Languages.GroupBy(c => c.Id, StringComparer.OrdinalIgnoreCase).Where(c => c.Count() > 1))
            {
                result.Errors.Add("The " + duplicated.Key + " version of this snippet is written twice.");
            }

            // Previews are only rendered when there are no errors, so a broken snippet never
            // reaches the expander.
            if (result.Errors.Count > 0) return result;

            // Every language has to at least *render* before anything is written.
            foreach (var language in snippet.Languages)
            {
                var template = SnippetTemplate.Parse(language.Script);
                foreach (string warning in template.Warnings) result.Warnings.Add(language.Id + ": " + warning);

                // The sample input uses the current time, user and machine, so previews differ
                // from run to run.
                var input = new SnippetExpansionInput
                {
                    NewLine = Environment.NewLine,
                    Variables = SnippetVariables.Basic(DateTime.Now, Environment.UserName, Environment.MachineName)
                };
                var expansion = SnippetExpander.Expand(template, input);
                // A negative CursorOffset means the snippet has no cursor; otherwise the preview
                // shows it as "|".
                result.Previews[language.Id] = expansion.CursorOffset < 0
                    ? expansion.Text
                    : expansion.Text.Insert(expansion.CursorOffset, "|");
            }

            // One shortcut must not silently shadow another, in the same language.
            foreach (var other in _store.All)
            {
                // Editing a snippet must not collide with its own file. A null previousFile means
                // a new snippet, so nothing is skipped.
                if (string.Equals(_store.FileOf(other), previousFile, StringComparison.OrdinalIgnoreCase) && previousFile != null) continue;
                if (!string.Equals(other.Shortcut, snippet.Shortcut, StringComparison.OrdinalIgnoreCase)) continue;
                // Languages are compared by dialect rather than by id, so two ids of one dialect
                // with the same shortcut count as a collision.
                if (other.Languages.Any(c => snippet.Languages.Any(d => string.Equals(SnippetLanguages.DialectOf(c.Id), SnippetLanguages.DialectOf(d.Id), StringComparison.OrdinalIgnoreCase))))
                {
                    result.Warnings.Add("The shortcut '" + snippet.Shortcut + "' already works for '" + other.Name + "'.");
                }
            }

            return result;
        }

        /// <summary>Persists a proposal, or fails before writing - nothing half-saves.</summary>
        public string Save(Snippet snippet, string previousFile)
        {
            var proposal = Propose(snippet, previousFile);
            // Only errors block a save; warnings such as shortcut collisions never do.
            if (!proposal.CanSave) throw new InvalidOperationException(string.Join(Environment.NewLine, proposal.Errors));
            return _store.Save(snippet, previousFile);
        }

        public bool Delete(string shortcutOrName)
        {
            var snippet = Get(shortcutOrName);
            string file = snippet == null ? null : _store.FileOf(snippet);
            // False when no snippet matches, or when the match has no file in the store.
            if (file == null) return false;
            _store.Delete(file);
            return true;
        }
    }
}
