// ClaudeToast imports TalnoTo.CustomControls.Dialogs and 013 (TopSlowQueriesForm.cs,
// AnalyzeHistoryFrequencyForm.cs) imports TalnoTo.CustomControls.Tables, but no file names a type
// of either; these markers only make the two namespaces exist for those using lines.
namespace TalnoTo.CustomControls.Dialogs
{
    internal static class NamespaceMarker { }
}

namespace TalnoTo.CustomControls.Tables
{
    internal static class NamespaceMarker { }
}
