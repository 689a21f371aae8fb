namespace TalnoTo.Modules.Navigator
{
    /// <summary>Where the navigator stands: no connection, reading its first metadata,
    /// showing a tree, showing a tree while a refresh reads, or a failed first read.</summary>
    public enum NavigatorState
    {
        NoConnection,
        Loading,
        Ready,
        Refreshing,
        Failed
    }
}
