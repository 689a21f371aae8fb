using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TalnoTo.SchemaModel
{
    /// <summary>The design item a database error refers to.</summary>
    public sealed class CheckTarget
    {
        public Guid? ItemId { get; set; }
        public string FoundBy { get; set; }
    }

    /// <summary>
    /// Maps a database error back onto the design item it concerns, and replaces the engine's
    /// own table name in an error message with the table's name.
    /// </summary>
    public static class CheckErrorMapper
    {
        public static string Humanize(string message, string tableName)
        {
            if (string.IsNullOrEmpty(message)) return message;
            return Regex.Replace(message, @"~\s*([A-Za-z_][A-Za-z0-9_]*)", tableName ?? "this table");
        }

        /// <summary>
        /// Which table item an error points at - or none, which is a valid answer: not every
        /// error names a design item.
        /// Pass 1 is statement + line number, then the statement alone; pass 2 looks for the names
        /// the engine writes into its own message.
        /// </summary>
        public static CheckTarget Map(TableDesign table, CheckScript script, int statementIndex, int lineNumber, string message)
        {
            if (script != null && lineNumber > 0)
            {
                var hit = script.Lines.FirstOrDefault(l => l.StatementIndex == statementIndex && l.Line == lineNumber && l.ItemId != null);
                if (hit != null) return new CheckTarget { ItemId = hit.ItemId, FoundBy = "line" };
            }
            if (script != null && statementIndex > 0)
            {
                var hit = script.Lines.FirstOrDefault(l => l.StatementIndex == statementIndex && l.ItemId != null);
                if (hit != null) return new CheckTarget { ItemId = hit.ItemId, FoundBy = "line" };
            }
            if (!string.IsNullOrEmpty(message))
            {
                var names = new List<string>();
                foreach (Match m in QuotedColumn.Matches(message))
                    names.Add(m.Groups.Cast<Group>().Skip(1).First(g => g.Success).Value.Trim('"'));
                foreach (Match m in ConstraintName.Matches(message))
                    names.Add(m.Groups[1].Value);
                foreach (var name in names)
                {
                    var bare = name.Contains(".") ? name.Substring(name.LastIndexOf('.') + 1) : name;
                    var column = table.Columns.FirstOrDefault(c => string.Equals(c.Name, bare, StringComparison.OrdinalIgnoreCase));
                    if (column != null) return new CheckTarget { ItemId = column.Id, FoundBy = "column" };
                    var byName = LocalValidator.AllItems(table).FirstOrDefault(item =>
                        !string.IsNullOrEmpty(item.Name) && string.Equals(item.Name, bare, StringComparison.OrdinalIgnoreCase));
                    if (byName != null) return new CheckTarget { ItemId = byName.Id, FoundBy = "column" };
                }
                foreach (var name in names.ToList())
                    foreach (Match q in Regex.Matches(name, @"(\w+)\.\w+"))
                        if (!names.Contains(q.Value)) names.Add(q.Value);
                foreach (var name in names)
                {
                    var bare = name.Contains(".") ? name.Substring(name.LastIndexOf('.') + 1) : name;
                    if (bare.Length < 2) continue;
                    var exact = new Regex(@"(^|\W)" + Regex.Escape(bare) + @"($|\W)", RegexOptions.IgnoreCase);
                    var check = table.Checks.FirstOrDefault(c => c.Expression != null && exact.IsMatch(c.Expression));
                    if (check != null) return new CheckTarget { ItemId = check.Id, FoundBy = "text" };
                    var column = table.Columns.FirstOrDefault(c => c.ComputedExpression != null && exact.IsMatch(c.ComputedExpression));
                    if (column != null) return new CheckTarget { ItemId = column.Id, FoundBy = "text" };
                    var def = table.Columns.FirstOrDefault(c => c.DefaultValue != null && exact.IsMatch(c.DefaultValue));
                    if (def != null) return new CheckTarget { ItemId = def.Id, FoundBy = "text" };
                    var indexFilter = table.Indexes.FirstOrDefault(i => i.Filter != null && exact.IsMatch(i.Filter));
                    if (indexFilter != null) return new CheckTarget { ItemId = indexFilter.Id, FoundBy = "text" };
                }
            }
            return new CheckTarget();
        }

        // Engine error detail almost always quotes the column it refers to: 'column "Streaks" of
        // relation "#t" contains null values'.
        static readonly Regex QuotedColumn = new Regex(
            @"\b(?:column|columns|relation)\s+(""[^""]+""(?:\s*,\s*""[^""]+"")*)|\(into\s+column\s+""([^""]+)""\)",
            RegexOptions.Compiled);
        static readonly Regex ConstraintName = new Regex(@"\b(?:constraint|index)\s+[""']([^""']+)[""']",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
