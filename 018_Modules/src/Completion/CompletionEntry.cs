using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace Completion
{
    /// <summary>What a hover shows for the name under the mouse: its document, a one-line title and detail,
    /// and the table it is of (for the actions on it).</summary>
    internal sealed class CompletionEntry
    {
        public ItemDocument Document { get; set; }

        public string Title { get; set; }

        public string Detail { get; set; }

        public ObjectRef Table { get; set; }
    }
}
