using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.KeywordHelp;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    /// <summary>One row of an item document: a column or a parameter with its type, size and flags.</summary>
    public sealed class DocRow
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Size { get; set; }
        public bool PrimaryKey { get; set; }
        public bool ForeignKey { get; set; }
        public bool NotNull { get; set; }
        public bool Identity { get; set; }

        /// <summary>Where a foreign key points, or the direction of a parameter.</summary>
        public string Reference { get; set; }
    }

    /// <summary>
    /// The document shown beside a completion item, in a hover or in the help panel: what the item is
    /// (kind word, name, qualifier), a heading over its rows (columns or parameters), what it returns and a free text.
    /// </summary>
    public sealed class ItemDocument
    {
        public CompletionKind Kind { get; set; }

        /// <summary>"table", "view", "procedure", "column" …</summary>
        public string KindWord { get; set; }

        public string Name { get; set; }

        /// <summary>The schema or source the item belongs to.</summary>
        public string Qualifier { get; set; }

        /// <summary>The heading over <see cref="Rows"/>; null for none.</summary>
        public string Heading { get; set; }

        public List<DocRow> Rows { get; } = new List<DocRow>();

        /// <summary>How many rows were left out.</summary>
        public int More { get; set; }

        /// <summary>What a routine returns; null for nothing.</summary>
        public string Returns { get; set; }

        /// <summary>A free text (a description or the columns of a source).</summary>
        public string Text { get; set; }

        /// <summary>The table the document is of, for the actions on it; null for others.</summary>
        public ObjectRef Table { get; set; }

        /// <summary>The document of a keyword's help entry; a warning when the server lacks it.</summary>
        public static ItemDocument ForHelp(HelpEntry help, string serverVersion, int? compatibilityLevel)
        {
            var doc = new ItemDocument
            {
                Kind = help.IsFunction ? CompletionKind.Function : CompletionKind.Keyword,
                KindWord = string.IsNullOrEmpty(help.Kind) ? (help.IsFunction ? "function" : "keyword") : help.Kind,
                Name = help.Word,
                Qualifier = help.Category,
                Heading = help.Parameters.Count > 0 ? "Parameters" : null,
                Returns = help.Returns,
            };
            foreach (HelpParameter parameter in help.Parameters)
                doc.Rows.Add(new DocRow { Name = parameter.Name, Type = parameter.Type, Reference = parameter.Optional ? "optional" : null, Size = parameter.Text });
            var text = new StringBuilder();
            if (!string.IsNullOrEmpty(help.Summary)) text.AppendLine(help.Summary);
            foreach (string syntax in help.Syntax) text.AppendLine(syntax);
            if (!string.IsNullOrEmpty(help.Description)) text.AppendLine(help.Description);
            string warning = HelpAvailability.Check(help, serverVersion, compatibilityLevel).Message;
            if (!string.IsNullOrEmpty(warning)) text.AppendLine(warning);
            doc.Text = text.ToString().TrimEnd();
            return doc;
        }

        /// <summary>The document as plain text lines.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(KindWord).Append(' ').Append(string.IsNullOrEmpty(Qualifier) ? Name : Qualifier + "." + Name).AppendLine();
            if (!string.IsNullOrEmpty(Heading)) sb.AppendLine(Heading);
            foreach (DocRow row in Rows)
            {
                var flags = new List<string>();
                if (row.PrimaryKey) flags.Add("PK");
                if (row.ForeignKey) flags.Add("FK");
                if (row.NotNull) flags.Add("NOT NULL");
                if (row.Identity) flags.Add("IDENTITY");
                sb.Append("  ").Append(row.Name).Append(' ').Append(row.Type).Append(row.Size);
                if (flags.Count > 0) sb.Append(' ').Append(string.Join(" ", flags));
                if (!string.IsNullOrEmpty(row.Reference)) sb.Append(" → ").Append(row.Reference);
                sb.AppendLine();
            }
            if (More > 0) sb.Append("  … ").Append(More.ToString(CultureInfo.InvariantCulture)).AppendLine(" more");
            if (!string.IsNullOrEmpty(Returns)) sb.Append("Returns ").AppendLine(Returns);
            if (!string.IsNullOrEmpty(Text)) sb.AppendLine(Text);
            return sb.ToString().TrimEnd();
        }
    }
}
