namespace TalnoTo.CommonCode
{
    /// <summary>File names shared by the host and the modules.</summary>
    public static class Names
    {
        /// <summary>Extension of a project's own database files (History/history.db); they are not exported with the project.</summary>
        public const string ProjectDbExtension = ".db";
    }

    /// <summary>Search patterns for Directory.GetFiles.</summary>
    public static class Wildcard
    {
        public const string All = "*";
    }
}
