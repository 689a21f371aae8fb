/*
 * Plain field-only holder with no methods, grouping a script source, a target database object with
 * three flags, names, columns, a declaration and candidate objects.
 */
using System.Collections.Generic;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace Batching
{
    internal sealed class CompletionContext
    {
        public ScriptSource Source;
        public DbObject Target;
        public bool IsUnknown;
        public bool IsSystem;
        public bool IsExternal;
        public IReadOnlyList<string> Names;
        public IReadOnlyList<DbColumn> Columns;
        public ScriptDeclaration Declaration;
        public IReadOnlyList<DbObject> Candidates;
    }
}
