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
        public List<ScriptReference> References;
        public List<OffsetRecord> Blocks;
        public Dictionary<int, OffsetRecord> BlocksByIndex;
        public int LineNumber;
        public int ColumnNumber;
        public int Depth;
        public List<string> Messages;

        public List<ScriptReference> PendingReferences = new List<ScriptReference>();

        public List<ScriptDeclaration> Declarations = new List<ScriptDeclaration>();
    }
}
