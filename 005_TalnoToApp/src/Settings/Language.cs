namespace TalnoTo.App.Settings
{
    /// <summary>The texts of the language setting. English is the only language the program has.</summary>
    public static class Language
    {
        public const string SettingLabel = "Language";

        public const string SettingDefault = "English";

        public const string SettingHelp = "The language of the menus and the dialogues.";

        /// <summary>The culture of each language the setting offers.</summary>
        public const string DefaultCulture = "en";
    }
}
