/*
 * Maps snippet language ids to dialect ids and back through two index-aligned tables, where Ids[i]
 * belongs to Dialect[i]. DialectOf also accepts a dialect id itself and a few aliases and returns
 * null for anything unknown, while IdOf returns its input unchanged when no dialect matches.
 */
using System;
using App.Strings;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    public static class SnippetLanguages
    {
        /// <summary>
        /// Must keep the same length and order as Dialect, since both methods use one index into
        /// the two arrays.
        /// </summary>
        public static readonly string[] Ids = (new[] { StringTable.lS() , StringTable.lT() , StringTable.lU() , StringTable.lV() , StringTable.lW() , StringTable.lX() });

        /// <summary>The dialect whose SQL version may stay empty when its SQL*Plus version has a script.</summary>
        public static readonly string Sql = StringTable.UX();

        private static readonly string[] Dialect = (new[] { StringTable.GetString740() , StringTable.Uw() , StringTable.Rx() , StringTable.RY() , StringTable.UX() , StringTable.Ux() });

        public static string DialectOf(string languageId)
        {
            if (String.IsNullOrWhiteSpace(languageId)) return null;
            string trimmed = languageId.Trim();
            for (int index = 0; index < Ids.Length; index++)
            {
                // Either the language id or the dialect id at the same position may match,
                // ignoring case, and the table's own spelling of the dialect is returned.
                if (String.Equals(Ids[index], trimmed, StringComparison.OrdinalIgnoreCase) || String.Equals(Dialect[index], trimmed, StringComparison.OrdinalIgnoreCase)) return Dialect[index];
            }
            // Three extra aliases all map to the first dialect in the table.
            if (trimmed.Equals(StringTable.vI(), StringComparison.OrdinalIgnoreCase) || trimmed.Equals(StringTable.vi(), StringComparison.OrdinalIgnoreCase) || trimmed.Equals(StringTable.tP(), StringComparison.OrdinalIgnoreCase)) return StringTable.GetString740();
            // The SQL*Plus id maps to the Sql dialect, so SQL*Plus scripts count as versions of
            // that dialect.
            return trimmed.Equals(StringTable.vJ(), StringComparison.OrdinalIgnoreCase) ? (StringTable.UX()) : null;
        }

        public static string IdOf(string dialectId)
        {
            for (int index = 0; index < Dialect.Length; index++)
            {
                if (String.Equals(Dialect[index], dialectId, StringComparison.OrdinalIgnoreCase)) return Ids[index];
            }
            // Unknown dialect ids, including null, pass through unchanged.
            return dialectId;
        }
    }
}
