/*
 * Builds database object names of the form "PK_", "IX_", "UQ_", "FK_" or "CK_" followed by cleaned
 * table and column names, and cleans names typed in an editor before they are stored. The public
 * methods gather the taken names into a case-insensitive set, choose the name parts from the table
 * and its columns, and hand them to the private Make overloads. One overload cleans the parts and
 * counts a "_2", "_3"… suffix upward until the name is free. The other truncates to
 * LocalValidator.NameLimit for the engine and applies Oracle upper-casing. ColumnsNamedIn finds
 * the columns a check expression mentions, so a check on one column gets a name that includes that
 * column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TalnoTo.Models;
namespace TalnoTo.SchemaModel
{
    /// <summary>Suggests constraint and index names that fit the engine's name limit and avoid taken names.</summary>
    public static class NameSuggester
    {
        /// <summary>
        /// PrimaryKey, Index and Unique differ only in the prefix and in whether columns join the
        /// table in the name, and a null column list counts as none. For example, Index("Orders",
        /// ["CustomerId"]) gives "IX_Orders_CustomerId", or "IX_Orders_CustomerId_2" when the first
        /// is taken.
        /// </summary>
        public static string PrimaryKey(string table, ConnectionType engine, IEnumerable<string> taken)
            => Make("PK", new[] { table }, engine, taken);

        public static string Index(string table, IEnumerable<string> keyColumns, ConnectionType engine, IEnumerable<string> taken)
            => Make("IX", new[] { table }.Concat(keyColumns ?? Enumerable.Empty<string>()), engine, taken);

        public static string Unique(string table, IEnumerable<string> columns, ConnectionType engine, IEnumerable<string> taken)
            => Make("UQ", new[] { table }.Concat(columns ?? Enumerable.Empty<string>()), engine, taken);

        public static string ForeignKey(string table, string referencedTable, IEnumerable<string> columns, ConnectionType engine, IEnumerable<string> taken)
        {
            HashSet<string> used = new HashSet<string>(
                (taken ?? Enumerable.Empty<string>()).Where(delegate (string n) { return !String.IsNullOrEmpty(n); }),
                StringComparer.OrdinalIgnoreCase);
            // The two-table name is checked only once. When it is taken, the fallback adds the
            // columns and then counts suffixes, so a taken "FK_Orders_Customers" leads to
            // "FK_Orders_Customers_CustomerId".
            string shortName = Make("FK_" + Sanitize(new[] { table, referencedTable }), engine, 0);
            if (!used.Contains(shortName))
            {
                return shortName;
            }
            // The two-table root collides — fall back to including the FK's columns.
            return Make("FK", new[] { table, referencedTable }.Concat(columns ?? Enumerable.Empty<string>()), engine, used);
        }

        public static string Check(string table, IEnumerable<string> tableColumns, string expression, ConnectionType engine, IEnumerable<string> taken)
        {
            HashSet<string> used = new HashSet<string>(
                (taken ?? Enumerable.Empty<string>()).Where(delegate (string n) { return !String.IsNullOrEmpty(n); }),
                StringComparer.OrdinalIgnoreCase);
            // When the expression names no column or several columns, the name uses the table
            // alone plus a running number.
            List<string> onColumns = ColumnsNamedIn(expression, tableColumns);
            if (onColumns.Count == 1)
            {
                return Make("CK", new[] { table, onColumns[0] }, engine, used);
            }
            int number = 1;
            while (true)
            {
                // Number 1 is written into the name itself, while 2 and up go through the suffix
                // path that survives truncation. The sequence is "CK_Orders_1", "CK_Orders_2" and
                // so on, until one is free.
                string candidate = number >= 2 ? Make("CK_" + Sanitize(new[] { table }), engine, number) : Make("CK_" + Sanitize(new[] { table }) + "_" + number.ToString(), engine, 0);
                if (!used.Contains(candidate))
                {
                    return candidate;
                }
                number = number + 1;
            }
        }

        /// <summary>The table's columns the expression names, in expression order, word-bounded.</summary>
        public static List<string> ColumnsNamedIn(string expression, IEnumerable<string> tableColumns)
        {
            List<Tuple<int, string>> hits = new List<Tuple<int, string>>();
            if (String.IsNullOrWhiteSpace(expression) || tableColumns == null)
            {
                return new List<string>();
            }
            // Text inside double quotes is replaced by a space before searching, so a column that
            // appears only inside quotes is not counted. The space keeps the word boundaries
            // around the removed text.
            string quoteless = Regex.Replace(expression, @"""[^""]*""", " ");
            // Columns are de-duplicated case-insensitively, keeping the first spelling given. Each
            // column is searched once, so its first occurrence sets its position.
            foreach (string column in tableColumns.Where(delegate (string c) { return !String.IsNullOrEmpty(c); }).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                // The lookarounds reject a letter, digit or underscore on either side, so the
                // column "Qty" does not match inside "MaxQty".
                Match m = Regex.Match(quoteless, @"(?<![\w])" + Regex.Escape(column) + @"(?![\w])", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    hits.Add(Tuple.Create(m.Index, column));
                }
            }
            // For example, "Price > 0 AND Qty < Price" with columns [Qty, Price] gives [Price,
            // Qty].
            return hits.OrderBy(delegate (Tuple<int, string> h) { return h.Item1; }).Select(delegate (Tuple<int, string> h) { return h.Item2; }).ToList();
        }

        private static string Make(string root, IEnumerable<string> parts, ConnectionType engine, IEnumerable<string> taken)
        {
            // Null and empty taken names are ignored, and matching ignores case, so a taken
            // "pk_orders" blocks "PK_Orders".
            HashSet<string> used = new HashSet<string>((taken ?? Enumerable.Empty<string>()).Where(delegate (string n) { return !String.IsNullOrEmpty(n); }), StringComparer.OrdinalIgnoreCase);
            string baseName = root + "_" + Sanitize(parts);
            string candidate = Make(baseName, engine, 0);
            int number = 2;
            // Suffixes start at 2, with the unsuffixed name acting as the first, and the loop
            // stops at the first free candidate.
            while (used.Contains(candidate))
            {
                candidate = Make(baseName, engine, number);
                number = number + 1;
            }
            return candidate;
        }

        /// <summary>Underscore-joined sanitised parts; empties dropped; empty falls back to "OBJ".</summary>
        private static string Sanitize(IEnumerable<string> parts)
        {
            // For example, ["Orders", " ", "Line Items"] becomes "Orders_Line_Items".
            string joined = String.Join("_", (parts ?? Enumerable.Empty<string>()).Select(Sanitize).Where(delegate (string p) { return p.Length > 0; }));
            return joined.Length > 0 ? joined : "OBJ";
        }

        private static string Sanitize(string identifier)
        {
            if (String.IsNullOrWhiteSpace(identifier))
            {
                return String.Empty;
            }
            StringBuilder cleaned = new StringBuilder();
            string text = identifier.Trim();
            for (int i = 0; i < text.Length; i = i + 1)
            {
                char c = text[i];
                // Char.IsLetterOrDigit accepts Unicode letters, so accented letters survive. Every
                // other character, spaces and hyphens included, becomes an underscore.
                cleaned.Append(Char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            }
            // Runs of underscores collapse to one and underscores at either end are removed, so "
            // a--b " becomes "a_b". An input made only of symbols becomes empty and is dropped by
            // the joining overload.
            string result = Regex.Replace(cleaned.ToString(), "_+", "_").Trim('_');
            return result;
        }

        private static string Make(string root, ConnectionType engine, int number)
        {
            int limit = LocalValidator.NameLimit(engine);
            string suffix = number >= 2 ? "_" + number.ToString() : String.Empty;
            // Truncate the ROOT before appending the clash suffix, so "_5" cannot be cut off and collide again.
            int keep = Math.Max(1, limit - suffix.Length);
            // With a limit of 30 and number 12, the suffix is "_12" and keep is 27. A 40-character
            // root is cut to 27 characters and loses any trailing underscores, so adding "_12"
            // gives at most 30.
            string truncated = root.Length > keep ? root.Substring(0, keep).TrimEnd('_') : root;
            string result = truncated + suffix;
            // On Oracle, a name without mixed case after its prefix is upper-cased, matching how
            // Oracle folds unquoted identifiers.
            if (engine == ConnectionType.Oracle)
            {
                int firstUnderscore = result.IndexOf('_');
                string upTo = firstUnderscore >= 0 ? result.Substring(firstUnderscore + 1) : result;
                // The text after the first underscore is tested, and text that is digits only or a
                // single case counts as not mixed. So "PK_orders" becomes "PK_ORDERS" while
                // "PK_Orders" is left alone.
                if (upTo == upTo.ToLowerInvariant() || upTo == upTo.ToUpperInvariant())
                {
                    result = result.ToUpperInvariant();
                }
            }
            return result;
        }

        /// <summary>An editor's typed name, reduced to the apply model's form before it is stored.
        /// On Oracle an unquoted all-lower-case name is folded to upper-case, as Oracle folds unquoted
        /// identifiers; a quoted typed name ("dst") loses its quotes and keeps its case. Names for other
        /// engines are only trimmed.</summary>
        public static string FoldTyped(ConnectionType engine, string typed)
        {
            string trimmed = (typed ?? string.Empty).Trim();
            if (engine != ConnectionType.Oracle || trimmed.Length == 0)
            {
                return trimmed;
            }
            // Requiring a length of at least 3 means a bare pair of quotes is not stripped and
            // stays as typed.
            if (trimmed.Length >= 3 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"')
            {
                return trimmed.Substring(1, trimmed.Length - 2);
            }
            // An unquoted name in mixed case or upper case is returned as trimmed. Text with no
            // letters equals its lower-case form and passes through upper-casing unchanged.
            if (trimmed == trimmed.ToLowerInvariant())
            {
                return trimmed.ToUpperInvariant();
            }
            return trimmed;
        }
    }
}
