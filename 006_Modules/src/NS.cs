namespace TalnoTo.Modules.Navigator
{
    /// <summary>
    /// The navigator's setting keys and choice values as the view reads them back: the keys and
    /// choices its settings page (<see cref="NavigatorSettings"/>) declares.
    /// </summary>
    internal static class NS
    {
        public const string SchemaDisplay = NavigatorSettings.SchemaDisplayKey;
        public const string SchemaDisplayListValue = NavigatorSettings.Auto;
        public const string ShowSystemObjects = NavigatorSettings.ShowSystemKey;
        public const string FilterWaitMilliseconds = NavigatorSettings.FilterDelayKey;
        public const string RestoreExpansion = NavigatorSettings.RestoreExpandedKey;
        public const string SelectTopRows = NavigatorSettings.SelectTopKey;
        public const string DragNames = NavigatorSettings.DragNameKey;
        public const string ExactCountRowLimit = NavigatorSettings.AutoCountBelowKey;
        public const string RowCountMode = NavigatorSettings.RowCountKey;
        public const string RowCountModeNever = NavigatorSettings.Off;
        public const string RowCountModeEstimation = NavigatorSettings.Approximate;
        public const string RowCountModeExact = NavigatorSettings.ExactOnDemand;
        public const string RowCountModeDiagram = NavigatorSettings.Automatic;
    }
}
