namespace TalnoTo.Modules.Navigator
{
    /// <summary>The texts of the detail grids' rows (<see cref="NavigatorDetails"/>) and the
    /// metadata property keys they read.</summary>
    internal static class AT
    {
        internal static class data
        {
            internal static class format
            {
                public static string commaSpace() { return ", "; }
                public static string schemaSeparator() { return "."; }
            }

            internal static class strings
            {
                // Property keys the providers write into the metadata.
                public static string Description() { return "description"; }
                public static string Method() { return "index_method"; }

                public static string Yes() { return "YES"; }
                public static string No() { return "NO"; }
                public static string YesHumanReadable() { return "Yes"; }
                public static string NoHumanReadable() { return "No"; }
                public static string PrimaryKey() { return "Primary key"; }
                public static string ForeignKey() { return "Foreign key"; }
                public static string Unique() { return "Unique"; }
                public static string ReferencesSeparator() { return " ("; }
                public static string ReferencesSuffix() { return ")"; }
                public static string Cascade() { return "Cascade"; }
                public static string SetNull() { return "Set null"; }
                public static string SetDefault() { return "Set default"; }
                public static string NoActionDelete() { return "No action"; }
                public static string None() { return "Restrict"; }
                public static string InsteadOfTiming() { return "Instead of"; }
                public static string Enabled() { return "Enabled"; }
                public static string Disabled() { return "Disabled"; }
                public static string ReturnValueLabel() { return "(return value)"; }
                public static string InOutDirection() { return "In/Out"; }
                public static string DataType() { return "Data type"; }
                public static string Start() { return "Start"; }
                public static string Increment() { return "Increment"; }
                public static string Minimum() { return "Minimum"; }
                public static string Maximum() { return "Maximum"; }
                public static string Cycle() { return "Cycle"; }
                public static string CacheSize() { return "Cache"; }
                public static string OwnedBy() { return "Owned by"; }
                public static string Column() { return "Column"; }
                public static string Kind() { return "Kind"; }
                public static string Base() { return "Base type"; }
                public static string Nullable() { return "Nullable"; }
                public static string Members() { return "Members"; }
                public static string Server() { return "Server"; }
                public static string Database() { return "Database"; }
                public static string Schema() { return "Schema"; }
                public static string Object() { return "Object"; }
                public static string Public() { return "Public"; }
            }
        }
    }
}
