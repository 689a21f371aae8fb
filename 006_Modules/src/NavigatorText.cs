namespace TalnoTo.Modules.Navigator
{
    /// <summary>The words of a column's one-line summary (<see cref="ColumnSummary"/>).</summary>
    internal static class NavigatorText
    {
        public static string UnknownType() { return "unknown type"; }
        public static string NullabilityNull() { return "null"; }
        public static string NullabilityNotNull() { return "not null"; }
        public static string Identity() { return "identity"; }
        public static string Computed() { return "computed"; }
        public static string Default() { return "default "; }
        public static string PrimaryKey() { return "primary key"; }
        public static string ForeignKey() { return "references "; }
        public static string Dot() { return "."; }
        public static string Check() { return "check "; }
        public static string Index() { return "index"; }
        public static string IndexSingle() { return " "; }
        public static string IndexMany() { return "es "; }
        public static string IndexSeparator() { return ", "; }
        public static string ColumnSummarySeparator() { return ", "; }
    }
}
