/*
 * Holds one parse's results in public fields with no logic: the root node, error details,
 * counters, references, declarations and block records.
 */
using TalnoTo.Contracts;
using System;
using System.Collections.Generic;

namespace Batching
{
    internal sealed class ParseState
    {
        public ScriptNode RootNode;
        public int ErrorCount;
        public Exception Error;
        public string ErrorMessage;
        public int Offset;
        public List<ScriptReference> References = new List<ScriptReference>();
        /// <summary>
        /// Starts null, unlike References and Declarations, so it must be assigned or null-checked
        /// before use; BlocksByIndex and Messages behave the same way.
        /// </summary>
        public List<OffsetRecord> Blocks;
        public Dictionary<int, OffsetRecord> BlocksByIndex;
        public int StatementsParsed;
        public int StatementsReused;
        public int StatementsShifted;
        public int TokenCount;
        public List<string> Messages;

        public List<ScriptDeclaration> Declarations = new List<ScriptDeclaration>();
    }
}
