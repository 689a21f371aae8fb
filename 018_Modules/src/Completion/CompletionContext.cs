/*
 * Carries completion state as plain mutable fields with no logic. The collections, Context and
 * Prefix start non-null, while Columns, Reason, Clause and Alias start null and the offsets start
 * at zero.
 */
using System;
using System.Collections.Generic;

namespace Completion
{
    internal sealed class CompletionContext
    {
        public string Reason;
        public int ReplaceStart;
        public int WordEnd;
        public string Clause;
        public bool AfterOperand;
        public List<string> Columns;
        public int StartOffset;
        public int EndOffset;
        public string Alias;
        public bool IsAliasing;
        public bool IsFunctionCall;
        public bool IsTableContext;
        public string Context = "<separator>";
        public string Prefix = string.Empty;
        public List<string> QualifierParts = new List<string>();
        public List<string> RoutineParts = new List<string>();
        /// <summary>
        /// Names compare case-insensitively, so adding one again in another case is ignored.
        /// </summary>
        public HashSet<string> NamedArguments = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public List<string> Candidates = new List<string>();
    }
}
