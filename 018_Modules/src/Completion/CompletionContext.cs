using System;
using System.Collections.Generic;

namespace Completion
{
    internal sealed class CompletionContext
    {
        public string Text;
        public int TokenIndex;
        public int CursorOffset;
        public string Qualifier;
        public bool IsQuoted;
        public List<string> Columns;
        public int StartOffset;
        public int EndOffset;
        public string Alias;
        public bool IsAliasing;
        public bool IsFunctionCall;
        public bool IsTableContext;
        public string Separator = "<separator>";
        public string Dialect = string.Empty;
        public List<string> Tables = new List<string>();
        public List<string> Aliases = new List<string>();
        public HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public List<string> Candidates = new List<string>();
    }
}
