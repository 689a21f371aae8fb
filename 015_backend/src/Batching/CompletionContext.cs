using System.Collections.Generic;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace Batching
{
    internal sealed class CompletionContext
    {
        public ScriptSource Source;
        public DbObject Target;
        public bool IsQualified;
        public bool IsTemporary;
        public bool IsAliased;
        public IReadOnlyList<string> Names;
        public IReadOnlyList<DbColumn> Columns;
        public ScriptDeclaration Declaration;
        public IReadOnlyList<DbObject> Dependents;
    }
}
