namespace TalnoTo.App.Workspace
{
    /// <summary>
    /// The ids of the settings tabs the host owns itself; each is the owner id of a settings
    /// service, so it names the file the tab's values are stored in.
    /// </summary>
    public static class StartWithModule
    {
        /// <summary>The host's general settings (read once at starting and wherever they apply).</summary>
        public const string TabGeneral = "app.general";

        /// <summary>The speed dial's settings.</summary>
        public const string TabSpeedDial = "app.speeddial";
    }
}
