namespace TalnoTo.App.Shell
{
    /// <summary>Texts of the shell's launcher and session store.</summary>
    public static class Messages
    {
        public const string LauncherEmpty = "No modules are installed. Plug-ins go into the plugins folder beside the program.";

        public const string LauncherGroupOther = "Other";

        public const string SessionLoadFailed = "The saved session could not be read: ";

        public const string SessionSaveFailed = "The session could not be saved.";
    }
}
