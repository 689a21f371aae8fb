using System;
using System.Collections.Generic;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace TalnoTo.Modules.QueryExecutor.Snippets {
    /// <summary>Range of characters within the expanded text.</summary>
    public struct SnippetRange {
        /// <summary>
        /// This is a struct, so Ranges[i] yields a copy; to move a range, assign a new SnippetRange
        /// back into the list slot.
        /// </summary>
        public int Start;
        public int Length;

        public SnippetRange(int start, int length) {
            Start = start;
            Length = length;
        }
        /// <summary>
        /// End is exclusive: Start 4 with Length 3 gives 7, one past the last character covered.
        /// </summary>
        public int End { get { return Start + Length; } }
    }

    /// <summary>One field of an expanded snippet, with its kind, its options and the ranges it fills.</summary>
    public sealed class SnippetFieldInfo {
        public SnippetFieldKind Kind;
        public string Name;
        public string Value;
        public SnippetObjectKind ObjectKind;
        public List<string> Options = new List<string>();          // Choice
        public List<SnippetRange> Ranges = new List<SnippetRange>();
    }

    /// <summary>What an expansion needs besides the template.</summary>
    public sealed class SnippetExpansionInput {
        public string Indentation;
        public AliasMap Aliases;
        public bool ShowPlaceholders;
        public string Dialect = App.Strings.StringTable.GetString740();
        /// <summary>
        /// The default is two characters, and offsets into Text count both characters of every line
        /// break.
        /// </summary>
        public string NewLine = "\r\n";
        /// <summary>
        /// Keys in these lookups ignore case, so "Id" and "ID" share one entry and a later
        /// assignment replaces the earlier one.
        /// </summary>
        public IDictionary<string, string> Variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Selection = string.Empty;
        public IDictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public IDictionary<string, SnippetObject> Objects = new Dictionary<string, SnippetObject>(StringComparer.OrdinalIgnoreCase);
        public IDictionary<string, HashSet<string>> ColumnChoices = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>A span of one conceptual line of the expanded text, and what it is.</summary>
    public sealed class SnippetExpansionPart {
        public SnippetPartKind Kind;
        public string Name;
        public int Ordinal;
        public int Start;
        public int Length;
        public bool Pending;
    }

    /// <summary>What a snippet produced, and where the cursor belongs.</summary>
    public sealed class SnippetExpansion {
        public string Text = string.Empty;
        public int CursorOffset = -1;                   // -1 when the cursor should not move
        public List<SnippetFieldInfo> Fields = new List<SnippetFieldInfo>();
        /// <summary>Alias root for each expanded cycle slot.</summary>
        public Dictionary<string, string> SlotAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Conceptual lines of the expanded text. Offsets index Text.</summary>
        public List<SnippetExpansionPart> Parts = new List<SnippetExpansionPart>();
    }
}
