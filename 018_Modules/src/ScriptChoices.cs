/*
 * Turns column metadata into per-column option rows for generated INSERT or UPDATE scripts, checks
 * those rows, converts them into mode dictionaries and keeps them in a session memory. A typical
 * pass starts with Recall, which returns a copy of the stored choices or null. That copy goes to
 * InsertRows or UpdateRows, which keep a stored choice only when it is still one of InsertTexts or
 * UpdateTexts. After the user edits the rows, CanAccept and RowProblem validate them, InsertModes,
 * InsertSpecifics and UpdateModes convert them, and Remember stores them again. The only shared
 * state is the static RecalledChoices dictionary, guarded by a lock on itself and compared
 * case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>Builds, checks and remembers the per-column choices for generated INSERT and UPDATE scripts.</summary>
    public static class ScriptChoices
    {
        #region Constants

        /// <summary><c>\u0001specific:</c>-prefixed key that stores the typed literal alongside the chosen mode.</summary>
        private const string SpecificKeyPrefix = "\x0001specific:";

        public const string UseValue = "Grid value";

        public const string Specific = "Specific";

        public const string Skip = "Skip";

        public const string Set = "Set";

        public const string Ignore = "Ignore";

        public const string Key = "Key";

        /// <summary>
        /// AllColumns holds the same text as Key, so the two compare equal.
        /// </summary>
        public const string AllColumns = Key;

        #endregion

        #region Public Methods

        /// <summary>Builds the INSERT option rows, taking a remembered choice where it is still one of the offered ones.</summary>
        public static List<ScriptOptionRow> InsertRows(IList<ScriptColumnInfo> columns, IDictionary<string, string> remembered)
            => columns.Select(c => new ScriptOptionRow
            {
                Column = c.Name, Type = c.NativeType ?? string.Empty,
                Choice = Lookup(remembered, c.Name, InsertTexts) ?? (c.IsGenerated ? StringTable.sF() : StringTable.sf()),
                Specific = Lookup(remembered, c.Name),
                Note = c.IsIdentity ? StringTable.aAU() : c.IsComputed ? StringTable.aAt() : c.IsRowVersion ? StringTable.aAT() : string.Empty
            }).ToList();

        /// <summary>
        /// Works like InsertRows, but a primary-key column defaults to the choice that UpdateModes
        /// maps to Key, and other columns default to the choice that maps to Set. No Specific value
        /// is read. A generated column that is neither identity nor computed gets the note
        /// InsertRows gives row-version columns.
        /// </summary>
        public static List<ScriptOptionRow> UpdateRows(IList<ScriptColumnInfo> columns, IDictionary<string, string> remembered)
            => columns.Select(c => new ScriptOptionRow
            {
                Column = c.Name, Type = c.NativeType ?? string.Empty,
                Choice = Lookup(remembered, c.Name, UpdateTexts) ?? (c.IsPrimaryKey ? StringTable.sH() : StringTable.sg()),
                Note = c.IsPrimaryKey ? StringTable.aAu() : c.IsGenerated ? c.IsIdentity ? StringTable.aAU() : c.IsComputed ? StringTable.aAt() : StringTable.aAT() : string.Empty
            }).ToList();

        /// <summary>
        /// For UPDATE, acceptance needs the all-columns flag or at least one row on the Key choice.
        /// For example, with every row on Set and the flag false, the result is false. For INSERT,
        /// every row must pass RowProblem.
        /// </summary>
        public static bool CanAccept(bool update, IEnumerable<ScriptOptionRow> rows, bool allColumnsInWhere)
            => update
                ? allColumnsInWhere || rows.Any(r => r.Choice == StringTable.sH())
                : !rows.Any(r => RowProblem(false, r) != null);

        /// <summary>
        /// Only an INSERT row on the Specific choice with null, empty or whitespace text gets a
        /// message. Every UPDATE row returns null.
        /// </summary>
        public static string RowProblem(bool update, ScriptOptionRow row)
            => !update && row.Choice == StringTable.sA() && string.IsNullOrWhiteSpace(row.Specific)
                ? StringTable.sa()
                : null;

        /// <summary>Maps each row's column to its insert mode.</summary>
        public static Dictionary<string, InsertColumnMode> InsertModes(IEnumerable<ScriptOptionRow> rows)
            => rows.ToDictionary(r => r.Column,
                r => r.Choice == StringTable.sF() ? InsertColumnMode.Skip
                    : r.Choice == StringTable.sA() ? InsertColumnMode.Specific
                    : InsertColumnMode.Value,
                StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Only rows on the Specific choice are included, and a null Specific becomes an empty
        /// string. Two rows whose column names differ only by case make ToDictionary throw.
        /// </summary>
        public static Dictionary<string, string> InsertSpecifics(IEnumerable<ScriptOptionRow> rows)
            => rows.Where(r => r.Choice == StringTable.sA())
                   .ToDictionary(r => r.Column, r => r.Specific ?? string.Empty, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Any choice other than the Ignore or Key texts, including an unknown one, maps to Set.
        /// </summary>
        public static Dictionary<string, UpdateColumnMode> UpdateModes(IEnumerable<ScriptOptionRow> rows)
            => rows.ToDictionary(r => r.Column,
                r => r.Choice == StringTable.sG() ? UpdateColumnMode.Ignore
                    : r.Choice == StringTable.sH() ? UpdateColumnMode.Key
                    : UpdateColumnMode.Set,
                StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Private Methods

        /// <summary>Reads the remembered specific value of a column.</summary>
        private static string Lookup(IDictionary<string, string> remembered, string column)
            => remembered != null && remembered.TryGetValue(StringTable.Sz() + column, out var value)
                ? value
                : string.Empty;

        /// <summary>
        /// Returns the remembered choice only when it matches an allowed text exactly, with an
        /// ordinal and case-sensitive comparison. Otherwise it returns null, and the caller uses
        /// its default.
        /// </summary>
        private static string Lookup(IDictionary<string, string> remembered, string column, string[] allowed)
        {
            // Recall returns null when nothing was stored, so a null dictionary means no
            // remembered choices.
            if (remembered == null)
                return null;
            return remembered.TryGetValue(column, out var choice) && System.Array.Exists(allowed, a => string.Equals(a, choice, StringComparison.Ordinal))
                ? choice
                : null;
        }

        /// <summary>Session memory, in memory only, per connection, table and script kind.</summary>
        private static readonly Dictionary<string, Dictionary<string, string>> RecalledChoices =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Key of the session memory for a connection, table and script kind.</summary>
        private static string MemoryKey(Guid connection, string table, bool update)
            => connection.ToString(StringTable.Text231()) + StringTable.LoadString708() + (table ?? string.Empty).Trim() + StringTable.LoadString708() + (update ? StringTable.se() : StringTable.sE());

        /// <summary>
        /// Returns a copy, so callers can change the choices without altering the session memory.
        /// It returns null when nothing is stored under the key.
        /// </summary>
        public static Dictionary<string, string> Recall(Guid connection, string table, bool update)
        {
            // Recall, Remember and ForgetAll take the same lock, so access to the static
            // dictionary does not interleave across threads.
            lock (RecalledChoices)
                return RecalledChoices.TryGetValue(MemoryKey(connection, table, update), out var remembered)
                    ? new Dictionary<string, string>(remembered, StringComparer.OrdinalIgnoreCase)
                    : null;
        }

        /// <summary>
        /// Replaces everything stored for the key rather than merging with earlier choices.
        /// </summary>
        public static void Remember(Guid connection, string table, bool update, IEnumerable<ScriptOptionRow> rows)
        {
            lock (RecalledChoices)
            {
                var remembered = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var row in rows)
                {
                    // The choice is stored under the plain column name, and the typed value under
                    // a prefixed name, so both fit in one dictionary.
                    remembered[row.Column] = row.Choice;
                    // An empty Specific is not stored, so the one-argument Lookup later returns an
                    // empty string for that column.
                    if (!string.IsNullOrEmpty(row.Specific))
                        remembered[StringTable.Sz() + row.Column] = row.Specific;
                }
                RecalledChoices[MemoryKey(connection, table, update)] = remembered;
            }
        }

        /// <summary>Forgets every remembered choice.</summary>
        public static void ForgetAll()
        {
            lock (RecalledChoices)
                RecalledChoices.Clear();
        }

        /// <summary>Choices offered for INSERT scripts.</summary>
        public static readonly string[] InsertTexts = new[] { StringTable.sF(), StringTable.sf(), StringTable.sA() };

        /// <summary>Choices offered for UPDATE scripts.</summary>
        public static readonly string[] UpdateTexts = new[] { StringTable.sG(), StringTable.sg(), StringTable.sH() };
        
        /// <summary>Hint shown above the choices for the script kind and connection type.</summary>
        public static string Hint(bool update, ConnectionType type, bool keyKnown)
        {
            // For UPDATE, only keyKnown picks the hint, and the connection type is not used.
            if (update)
                return keyKnown ? StringTable.sb() : StringTable.sB();

            var hint = StringTable.sC();
            // The INSERT hint gets extra text appended only for SQL Server connections.
            if (type == ConnectionType.SqlServer)
                hint += StringTable.sc();
            return hint;
        }

        /// <summary>Note for a row with a specific value on a SQL Server connection.</summary>
        public static string RowNote(bool update, ConnectionType type, ScriptOptionRow row)
            => !update && type == ConnectionType.SqlServer && row.Choice == StringTable.sA()
                && string.Equals((row.Specific ?? string.Empty).Trim(), StringTable.sD(), StringComparison.OrdinalIgnoreCase)
                ? StringTable.sd()
                : null;

        #endregion
    }

    public sealed class ScriptTableContext
    {
        public IList<ScriptOptionRow> Rows { get; set; }
        public bool KeyKnown { get; set; }
    }
}
