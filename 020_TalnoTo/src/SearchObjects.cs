using System;
using System.Collections.Generic;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.NavigatorModel
{
    /// <summary>One search: the text, how to match it, what to match in, and where.</summary>
    public sealed class ObjectSearchRequest
    {
        public string Text { get; set; }
        public SearchOptions Options { get; set; } = new SearchOptions();
        /// <summary>
        /// By default the search covers names, columns and parameters but not code, which must be
        /// added to the flags explicitly.
        /// </summary>
        public SearchIn In { get; set; } = SearchIn.Names | SearchIn.Columns | SearchIn.Parameters;
        public SearchKind Kind { get; set; }
        public string Schema { get; set; }
        public bool IncludeSystem { get; set; }
        /// <summary>Stop after this many hits.</summary>
        public int MaxResults { get; set; } = 5000;
    }

    /// <summary>One result row: the object, where each needle matched, and the first matching
    /// line for a code hit. Display is what the grid shows.</summary>
    public sealed class SearchHit
    {
        public DbObject Object { get; set; }
        public ObjectRef Ref { get; set; }
        public SearchKind Kind { get; set; }
        public string KindText { get; set; }
        public string Display { get; set; }
        public bool IsSystem { get; set; }
        /// <summary>The object's own name matched the text (the "Name" badge) - independent of Columns/Code.</summary>
        public bool InName { get; set; }
        public List<string> Columns { get; } = new List<string>();
        public List<string> Parameters { get; } = new List<string>();
        public List<CodeLineHit> Code { get; } = new List<CodeLineHit>();

        /// <summary>The badges that matched, in order: Name, Column, Parameter, Code.</summary>
        public string MatchedIn
        {
            get
            {
                var parts = new List<string>();
                if (InName) parts.Add(StringTable.Text291());
                // A single column gets its own label with no count; two or more use the counted
                // form.
                if (Columns.Count > 0) parts.Add(Columns.Count == 1 ? StringTable.Text293() : StringTable.Text292() + Columns.Count.ToString() + StringTable.Text65());
                if (Parameters.Count > 0) parts.Add(Parameters.Count == 1 ? StringTable.Text295() : StringTable.Text294() + Parameters.Count.ToString() + StringTable.Text65());
                // Unlike columns and parameters, code always shows its count, even for one line.
                if (Code.Count > 0) parts.Add(StringTable.Text296() + Code.Count.ToString() + StringTable.Text65());
                // Returns an empty string when nothing matched, since the list is then empty.
                return string.Join(StringTable.Text297(), parts);
            }
        }

        /// <summary>The matched fragment for the Match column and the preview tooltip - the object's
        /// name when the name matched; otherwise the column name, then the parameter name, then the
        /// first matching line of code.</summary>
        public string MatchText
        {
            get
            {
                // A name match wins even when columns, parameters or code also matched.
                if (InName) return Object == null ? null : Object.Name;
                // Shows the first column and how many others matched, e.g. three columns gives the
                // first name plus 2.
                if (Columns.Count > 0) return Columns[0] + (Columns.Count > 1 ? StringTable.Text298() + (Columns.Count - 1).ToString() + StringTable.Text65() : string.Empty);
                if (Parameters.Count > 0) return Parameters[0] + (Parameters.Count > 1 ? StringTable.Text298() + (Parameters.Count - 1).ToString() + StringTable.Text65() : string.Empty);
                // Trim drops the line's indentation so the fragment starts at its text.
                if (Code.Count > 0) return StringTable.Text299() + Code[0].Line.ToString() + StringTable.Text300() + Code[0].Text.Trim();
                return null;
            }
        }
    }
}
