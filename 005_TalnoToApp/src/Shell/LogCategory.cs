namespace TalnoTo.App.Shell
{
    /// <summary>Log sources used by the shell.</summary>
    public static class LogCategory
    {
        public const string Startup = "Startup";
    }
}
