namespace TalnoTo.App.Shell
{
    /// <summary>Font families of the shell's own controls.</summary>
    public static class UiFonts
    {
        public const string Default = "Segoe UI";
    }
}
