using System.Collections.Generic;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>One text replacement in an expanded snippet.</summary>
    public struct SnippetTextChange
    {
        /// <summary>
        /// Replace Length characters starting at Start with Text.
        /// </summary>
        public int Start;
        public int Length;
        public string Text;

        public SnippetTextChange(int start, int length, string text)
        {
            Start = start;
            Length = length;
            Text = text;
        }
    }

    /// <summary>One place in an expanded snippet the caret can go.</summary>
    public sealed class SnippetStop
    {
        public string Name;
        public SnippetFieldKind Kind;
        public SnippetObjectKind ObjectKind;
        public int Start;
        public int Length;

        /// <summary>End of the stop's range.</summary>
        public int End => Start + Length;
        public List<string> Options = new List<string>();

        /// <summary>Ranges (element 0 start, element 1 length) kept equal to this one while
        /// the caret is here: a name written three times is one stop typed three times.</summary>
        public List<int[]> Mirrors = new List<int[]>();
    }
}
