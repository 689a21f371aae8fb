namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>The defaults of the generated scripts.</summary>
    internal static class ScriptOptions
    {
        /// <summary>The table a script names while no table name is typed.</summary>
        public const string DefaultTable = "new_table";
    }
}
