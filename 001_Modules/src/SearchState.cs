namespace TalnoTo.Modules.Search
{
    // The Search view's pane states (SearchView.SetState): no connection, the catalog loading,
    // searchable, searchable while a reload runs, and the load failed.
    public enum SearchState
    {
        NoConnection,
        Loading,
        Ready,
        Refreshing,
        Failed
    }
}
