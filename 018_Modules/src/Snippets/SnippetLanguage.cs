/*
 * Holds user snippets, each with scripts for several languages, and picks the script that applies
 * to a given dialect. LanguageFor maps each language id to a dialect through
 * SnippetLanguages.DialectOf and compares the result with the trimmed, lowercased dialect id;
 * ScriptFor and UsableIn build on it. Clone on both types copies a snippet together with its
 * language entries, so the copy's list can be edited without affecting the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    public sealed class SnippetLanguage
    {
        public string Id { get; set; }

        public string Script { get; set; }

        /// <summary>The SQL*Plus version of a snippet (its own language id).</summary>
        public bool IsSqlPlus => String.Equals(Id, StringTable.vJ(), StringComparison.OrdinalIgnoreCase);

        public SnippetLanguage Clone()
        {
            return (new SnippetLanguage { Id = Id , Script = Script });
        }
    }

    public sealed class Snippet
    {
        public string Name { get; set; } = string.Empty;

        public string Shortcut { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public bool Indented { get; set; }

        public bool AskColumns { get; set; } = true;

        public bool UseWizard { get; set; }

        public List<SnippetLanguage> Languages { get; } = (new List<SnippetLanguage>());

        public string ScriptFor(string dialectId)
        {
            SnippetLanguage language = (LanguageFor(dialectId));
            return (language == null ? null : language.Script);
        }

        public SnippetLanguage LanguageFor(string dialectId)
        {
            string wanted = (dialectId == null ? null : dialectId.Trim().ToLowerInvariant());
            // Null, empty or blank dialect ids yield no language.
            if ((String.IsNullOrEmpty(wanted))) return null;
            // A language with a script is preferred over an empty one for the same dialect;
            // because SQL*Plus ids map to the Sql dialect, an empty SQL version next to a filled
            // SQL*Plus version resolves to the SQL*Plus one.
            SnippetLanguage own = (Languages.FirstOrDefault((l => (SnippetLanguages.DialectOf(l.Id) == wanted) && !String.IsNullOrEmpty(l.Script))) ?? Languages.FirstOrDefault((l => (SnippetLanguages.DialectOf(l.Id) == wanted))));
            // A matching language that has no script counts as unusable and also blocks the
            // fallback below.
            if (own != null) return ((String.IsNullOrEmpty(own.Script))) ? null : own;
            // Only when no language maps to the wanted dialect and that dialect is
            // StringTable.RY() does the first language mapped to StringTable.Rx() stand in.
            return ((wanted == StringTable.RY())) ? Languages.FirstOrDefault((l => (SnippetLanguages.DialectOf(l.Id) == StringTable.Rx()))) : null;
        }

        public bool UsableIn(string dialectId)
        {
            return ((LanguageFor(dialectId) != null));
        }

        public Snippet Clone()
        {
            // Scalar settings are copied here; languages are cloned one by one below so the two
            // snippets do not share entries.
            Snippet copy = (new Snippet { Name = Name , Shortcut = Shortcut , Description = Description , Indented = Indented , AskColumns = AskColumns , UseWizard = UseWizard });
            foreach (SnippetLanguage language in (Languages))
            {
                copy.Languages.Add((language.Clone()));
            }
            return (copy);
        }

        public override string ToString()
        {
            return (Name + StringTable.Text243() + (Shortcut) + StringTable.Text244());
        }
    }
}
