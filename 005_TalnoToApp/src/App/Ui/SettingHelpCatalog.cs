/*
 * Maps each setting key of the general, speed dial and project manager tabs to its help text. Each
 * definition builder in HostSettings passes this dictionary to SettingHelp.Apply once it has added
 * its fields. The keys come from HostSettings.General and, through the static import, from
 * HostSettings.SpeedDial and HostSettings.ProjectManager.
 */
using App.Strings;
using TalnoTo.App.Settings;
using System.Collections.Generic;
using static TalnoTo.App.Settings.HostSettings;

namespace App.Ui
{
    /// <summary>The help text of every setting, by its key.</summary>
    internal static class SettingHelpCatalog
    {
        /// <summary>
        /// Built once, when the class is first used, so the StringTable calls below run a single
        /// time and their results are kept. The index-initializer form assigns through the indexer.
        /// A repeated key therefore replaces the earlier text without an error, where Add would
        /// throw. All three definitions share this one dictionary, so a key string must be unique
        /// across the three tabs, or one tab's help is replaced by another's. As written, no two of
        /// the key constants used here have the same value.
        /// </summary>
        public static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            [HostSettings.General.Style] = "The application's skin.",
            [HostSettings.General.CompactMode] = "Puts more on the screen at once.",
            [HostSettings.General.Animations] = "Off: a divider line is drawn while a floating tab is dragged instead of the window itself, which redraws lighter; the window stays in its place until the drag is ended. The analyser's other animations are the screens' own and are unaffected.",
            [HostSettings.General.Language] = "The language of the menus and the dialogues. Apply rebuilds the screens that are open in the language that has just been chosen; a floating window that is open now keeps its language until it is closed and opened again.",
            [HostSettings.General.ConnectionTimeout] = "Seconds a new session waits for the database.",
            [HostSettings.General.CommandTimeout] = "Seconds a query may run.",
            [HostSettings.General.EditorTheme] = "The editor's colours, and the whole screen's.",
            [HostSettings.General.RememberOpenWith] = "Off: every result opens with the question asked again. On: a result grid asks once, and the first choices are taken after that - for a result grid an export is the first choice.",
            [HostSettings.General.RestoreLayout] = "The documents that were open - connections, drafts, results - open again at starting.",
            [HostSettings.General.OnStartConnection] = "For a session with connections, it decides what the application opens when it starts. With Select the last connection, the connection is asked of the project with the same name, and a tab is opened for it - the way the application has always done. With Start with none, no connection is selected, and the application opens no tab and no connection: nothing has happened yet, and the first connection your profile holds opens on its own tab from the picker, above the other screens. A session without connections is unaffected.",
            [HostSettings.General.ShowDefiner] = "Definition of an object.",
            [HostSettings.General.OfferCrashReport] = "Offer to report a fault the application did not expect.",
            [HostSettings.General.ResetLayout] = "The floating windows back in place.",
            [SpeedDial.OpenAtStartup] = "The speed dial.",
            [SpeedDial.RecentsCap] = StringTable.CachedString744(),
            [SpeedDial.Density] = StringTable.CachedString745(),
            [SpeedDial.ShowWeather] = "The weather panel.",
            [SpeedDial.Location] = "Where the weather is read.",
            [SpeedDial.WeatherApiKey] = StringTable.CachedString748(),
            [SpeedDial.TemperatureUnit] = StringTable.CachedString749(),
            [SpeedDial.TimeFormat] = StringTable.CachedString750(),
            [SpeedDial.WeatherRefreshMinutes] = StringTable.CachedString751(),
            [ProjectManager.DefaultParentFolder] = "Where a new project's folder goes.",
            [ProjectManager.KnownFolders] = StringTable.CachedString753(),
            [ProjectManager.ConfirmBeforeDelete] = "The apply ask for delete.",
            [ProjectManager.DeleteMode] = "What delete does with the folder.",
            [ProjectManager.DefaultEnvironment] = "The environment a new project has.",
            [ProjectManager.ClipboardClear] = "Empty the clipboard after a while.",
            [ProjectManager.ClipboardSeconds] = "How long before the clipboard is emptied.",
            [ProjectManager.CopyMode] = "What copy puts in the clipboard.",
            [ProjectManager.ExportConnectionStrings] = "In a file that is to leave the machine.",
            [ProjectManager.ExportFiles] = "The project's files in the export.",
            [ProjectManager.ImportExisting] = "When the file is already there."
        };
    }
}
