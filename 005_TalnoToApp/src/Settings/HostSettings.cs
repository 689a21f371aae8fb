/*
 * Builds the SettingsDefinition each settings tab is drawn from (general, speed dial, project
 * manager) and holds the keys and choice strings the store uses for them. Each builder adds its
 * fields in order and finishes by passing the definition to SettingHelp.Apply with
 * SettingHelpCatalog.Texts. The static readers (ShowDefiner, OfferCrashReport, RememberOpenWith,
 * StartWithNoConnection) each build a fresh general definition and a ModuleSettingsService through
 * ServiceFor, read one key, and return a fixed fallback when the hub is null or anything throws.
 * The same key constants are used by SettingHelpCatalog and by the typed wrappers in
 * ModuleDefinitions.
 */
using App.Strings;
using DevExpress.Skins;
using TalnoTo.Contracts;
using TalnoTo.Editor;
using DevExpress.XtraEditors;
using TalnoTo.App.Modules;
using App.Ui;
using TalnoTo.App.Workspace;
using System;
using System.Collections.Generic;

namespace TalnoTo.App.Settings
{
    /// <summary>
    /// The host's own settings and the definitions the shared settings window draws for the
    /// host, the speed dial and the project manager.
    /// </summary>
    public static class HostSettings
    {
        /// <summary>The keys of the host's general settings, and the two choices of what to open at starting.</summary>
        public static class General
        {
            /// <summary>
            /// These strings are the keys under which values are stored and read. Changing one
            /// means a value saved under the old string is no longer found, and its help entry in
            /// SettingHelpCatalog stops matching.
            /// </summary>
            public const string Style = "style";
            public const string CompactMode = "compactMode";
            public const string Animations = "animations";
            public const string Language = "language";
            public const string ConnectionTimeout = "connectionTimeout";
            public const string CommandTimeout = "commandTimeout";
            public const string RestoreLayout = "restoreLayout";
            public const string RememberOpenWith = "rememberOpenWith";
            public const string ShowDefiner = "showDefiner";
            public const string EditorTheme = "editorTheme";
            public const string EditorThemeButton = "editorThemeButton";
            public const string ResetLayout = "resetLayout";
            public const string OfferCrashReport = "offerCrashReport";
            /// <summary>
            /// The stored value is one of the two strings below, and StartWithNoConnection compares
            /// it by exact text. Any other value, including a missing one, counts as
            /// StartLastConnection, which is also the field's default.
            /// </summary>
            public const string OnStartConnection = "onStartConnection";
            /// <summary>"Select the last connection": the application behaves the way it always has.</summary>
            public const string StartLastConnection = "Select the last connection";
            /// <summary>"Start with none": no connection is selected at starting.</summary>
            public const string StartNoConnection = "Start with none";
        }

        /// <summary>
        /// The Personal folder with "SQLPlusSession" appended, worked out again on each call. It is
        /// the Default of the DefaultParentFolder field and the fallback ProjectManagerSettings
        /// uses when the stored folder is empty or whitespace.
        /// </summary>
        public static string DefaultProjectsFolder()
        {
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SQLPlusSession");
        }

        /// <summary>
        /// Both fallbacks, for no skins and for an exception, return the single name "DevExpress
        /// Style". That is also the Style field's Default, so the default is present among the
        /// choices in those cases.
        /// </summary>
        public static IList<string> SkinNames()
        {
            try
            {
                var names = new List<string>();
                foreach (SkinContainer skin in SkinManager.Default.Skins)
                {
                    names.Add(skin.SkinName);
                }
                return names.Count == 0 ? new List<string> { "DevExpress Style" } : names;
            }
            catch (Exception) { return new List<string> { "DevExpress Style" }; }
        }

        /// <summary>
        /// Prefers the themes the hub's editors know about, and uses the built-in set when there is
        /// no hub or no editors. Any exception gives a one-item list holding the built-in theme's
        /// name.
        /// </summary>
        public static IList<string> EditorThemeChoices()
        {
            try
            {
                if (AppHost.Hub != null && AppHost.Hub.Editors != null)
                {
                    return ThemeSelector.Choices(AppHost.Hub.Editors.AllThemes);
                }
                return ThemeSelector.Choices(BuiltInThemes.All);
            }
            catch (Exception) { return new List<string> { EditorTheme.BuiltInName }; }
        }

        /// <summary>
        /// All four callbacks are optional. The readers below call this with none, which gives a
        /// definition whose Action fields do nothing and whose theme label carries no current
        /// theme. currentTheme is called once, while the label is built, so the label shows the
        /// theme current at that moment.
        /// </summary>
        public static SettingsDefinition GeneralDefinition(
            Action resetLayout = null, Action<string> notify = null,
            Action openThemeDialog = null, Func<string> currentTheme = null)
        {
            // Connection timeout is bounded to 1..600 seconds with default 15. Query timeout is
            // bounded to 0..86400 (24 × 60 × 60, one day) with default 30; per the field's help, 0
            // means no limit.
            const int TimeoutMinimum = 1, TimeoutMaximum = 600;
            const int CommandMinimum = 0, CommandMaximum = 86400, CommandDefault = 30;
            // The collection initializer calls Fields.Add, so these three fields come first in the
            // list, followed by the later Adds in order.
            var definition = new SettingsDefinition
            {
                Fields =
                {
                    new SettingField { Key = General.Style, Label = "Style", Type = SettingFieldType.Choice, Group = "Appearance", Default = "DevExpress Style", Choices = SkinNames(), HelpText = "The DevExpress skin the whole application uses. Applies at once." },
                    new SettingField { Key = General.CompactMode, Label = "Condensed view", Type = SettingFieldType.Bool, Group = "Appearance", Default = false, HelpText = "Tighter layout." },
                    new SettingField { Key = General.Animations, Label = "Show the window while it moves", Type = SettingFieldType.Bool, Group = "Appearance", Default = true, HelpText = "On: a floating tab shows its real content while it is dragged. Off: a divider line is drawn instead, which redraws lighter. The window stays in its place until you let go, either way." }
                }
            };
            definition.Fields.Add(new SettingField { Key = General.Language, Label = Language.SettingLabel, Type = SettingFieldType.Choice, Group = "Appearance", Default = Language.SettingDefault, Choices = new List<string> { Language.SettingDefault }, HelpText = Language.SettingHelp });
            definition.Fields.Add(new SettingField { Key = General.ConnectionTimeout, Label = "Connection timeout", Type = SettingFieldType.Integer, Group = "Connections", Default = 15, Min = TimeoutMinimum, Max = TimeoutMaximum, HelpText = "Seconds a new session waits for the database to answer. Use Host > Reconnect to apply a change to a live session." });
            definition.Fields.Add(new SettingField { Key = General.CommandTimeout, Label = "Query timeout", Type = SettingFieldType.Integer, Group = "Connections", Default = CommandDefault, Min = CommandMinimum, Max = CommandMaximum, HelpText = "Seconds a query may run before it stops; 0 waits as long as necessary." });
            definition.Fields.Add(new SettingField { Key = General.ShowDefiner, Label = "Show the Definer tab", Type = SettingFieldType.Bool, Group = "Inspector", Default = false });
            // With currentTheme null the label is "Editor theme (edit)". Otherwise
            // StringTable.Text9() and the current theme's name go in between. A null
            // openThemeDialog is replaced by an empty action, so Click is never null.
            definition.Fields.Add(new SettingField { Key = General.EditorTheme, Label = "Editor theme" + (currentTheme != null ? StringTable.Text9() + currentTheme() : string.Empty) + " (edit)", Type = SettingFieldType.Action, Group = "Editor", Click = openThemeDialog ?? (() => { }), HelpText = "The colours of the SQL editor. The whole set - the application, the editors, and what has been chosen - changes with it. Built-in themes, and your own: copy one from your settings folder, edit its colours, select it." });
            definition.Fields.Add(new SettingField { Key = General.RememberOpenWith, Label = "Remember the choice between the spreadsheet program and the grid", Type = SettingFieldType.Bool, Group = "Open with", Default = true, HelpText = "Off: every result opens asking which program to use. On: the first time each result grid offers the choice, and the answer is used after that - for a result grid that is where a download goes; Ask each time and The grid stay where they are. Host > Open the results with... changes it." });
            definition.Fields.Add(new SettingField { Key = General.RestoreLayout, Label = "Reopen the documents that were open at closing", Type = SettingFieldType.Bool, Group = "At startup", Default = true });
            // Its choices are the two General start strings, and the first of them is the default.
            definition.Fields.Add(new SettingField
            {
                Key = General.OnStartConnection,
                Label = "On starting, for a session with connections",
                Type = SettingFieldType.Choice,
                Group = "At startup",
                Default = General.StartLastConnection,
                Choices = new List<string> { General.StartLastConnection, General.StartNoConnection }
            });
            // Like the theme field, a null resetLayout becomes an empty action.
            definition.Fields.Add(new SettingField { Key = General.ResetLayout, Label = "Layout of the floating windows: back to the default", Type = SettingFieldType.Action, Group = "At startup", Click = resetLayout ?? (() => { }) });
            definition.Fields.Add(new SettingField { Key = General.OfferCrashReport, Label = "Offer to send a report when an unexpected error happens", Type = SettingFieldType.Bool, Group = "Help", Default = true });
            // Runs after the last Add, so it sees every field above. It is given the same catalog
            // as the other two builders.
            SettingHelp.Apply(definition, SettingHelpCatalog.Texts);
            return definition;
        }

        /// <summary>Whether the Definer tab is wanted now.</summary>
        public static bool ShowDefiner(HostServiceHub hub)
        {
            // Unlike the readers below, it has no null-hub check. A null hub, or any exception
            // while the service is built or read, ends in the catch and returns false.
            try { return ServiceFor(hub, StartWithModule.TabGeneral, GeneralDefinition()).Get<bool>(General.ShowDefiner); } catch (Exception) { return false; }
        }

        /// <summary>Whether a report is to be offered when an unexpected error happens; on when
        /// there is no hub.</summary>
        public static bool OfferCrashReport(HostServiceHub hub)
        {
            // A missing hub answers true before any definition or service is built.
            if (hub == null) return true;
            try { return ServiceFor(hub, StartWithModule.TabGeneral, GeneralDefinition()).Get<bool>(General.OfferCrashReport); }
            catch (Exception) { return true; }
        }

        /// <summary>Speed dial's settings: a description the shared window draws, for a service
        /// of the speed dial's own.</summary>
        public static SettingsDefinition SpeedDialDefinition()
        {
            // Takes no callbacks because none of its fields is an Action. Bounds and defaults come
            // from the SpeedDial constants: recent connections 10..30 with default 15, weather
            // refresh 15..30 minutes with default 30.
            var definition = new SettingsDefinition
            {
                Fields =
                {
                    new SettingField
                    {
                        Key = SpeedDial.OpenAtStartup, Label = "Open the dial where there is nothing else to open",
                        Type = SettingFieldType.Bool, Group = "Start", Default = true
                    },
                    new SettingField
                    {
                        Key = SpeedDial.RecentsCap, Label = "Recent connections to show",
                        Type = SettingFieldType.Integer, Group = "Start", Default = SpeedDial.DefaultRecents,
                        Min = SpeedDial.MinRecents, Max = SpeedDial.MaxRecents,
                        HelpText = "How many of the dial's recent connections are listed; the rest are one Show more away. Your last ten connections are in the list beside the dial either way."
                    },
                    new SettingField
                    {
                        Key = SpeedDial.Density, Label = "Density",
                        Type = SettingFieldType.Choice, Group = "Start", Default = SpeedDial.DensityCards,
                        Choices = new List<string> { SpeedDial.DensityCards, SpeedDial.DensityCompact }
                    },
                    new SettingField
                    {
                        Key = SpeedDial.ShowWeather, Label = "Show the weather",
                        Type = SettingFieldType.Bool, Group = "Weather", Default = true,
                        HelpText = "A weather panel under the clock. A desktop gadget, and it needs an internet connection to take part."
                    },
                    new SettingField
                    {
                        Key = SpeedDial.Location, Label = "Location",
                        Type = SettingFieldType.String, Group = "Weather",
                        Default = string.Empty,
                        HelpText = "A city, a postcode or a place name. Leave it empty and the panel pins its place from your connection's address, as the old gadget did. A place that will not be found says so."
                    }
                }
            };
            // Stored under weatherApiKey with an empty default. SpeedDialSettings trims it when
            // reading.
            definition.Fields.Add(new SettingField
            {
                Key = SpeedDial.WeatherApiKey, Label = "Your own WeatherAPI.com key",
                Type = SettingFieldType.Password, Group = "Weather",
                Default = string.Empty,
                HelpText = "Free at weatherapi.com. The old gadget's keys, both of them, are the last resort; a free key of your own is dialled first and keeps the dial steady when a shared one is used up."
            });
            // The two unit strings are also the stored values. SpeedDialSettings treats anything
            // other than exactly Fahrenheit as Celsius.
            definition.Fields.Add(new SettingField
            {
                Key = SpeedDial.TemperatureUnit, Label = "Temperature in",
                Type = SettingFieldType.Choice, Group = "Weather", Default = SpeedDial.Celsius,
                Choices = new List<string> { SpeedDial.Celsius, SpeedDial.Fahrenheit },
                HelpText = StringTable.StringEntry687()
            });
            definition.Fields.Add(new SettingField
            {
                Key = SpeedDial.TimeFormat, Label = "Clock format",
                Type = SettingFieldType.Choice, Group = "Weather", Default = SpeedDial.TimeSystem,
                Choices = new List<string> { SpeedDial.TimeSystem, SpeedDial.Time12, SpeedDial.Time24 }
            });
            definition.Fields.Add(new SettingField
            {
                Key = SpeedDial.WeatherRefreshMinutes, Label = "Update the weather every",
                Type = SettingFieldType.Integer, Group = "Weather", Default = SpeedDial.DefaultRefresh,
                Min = SpeedDial.MinRefresh, Max = SpeedDial.MaxRefresh,
                HelpText = "Minutes between the weather services being asked. And once after a wake-up, if that is overdue."
            });
            // Same catalog as the general tab; the keys do not overlap, so each tab gets only its
            // own texts.
            SettingHelp.Apply(definition, SettingHelpCatalog.Texts);
            return definition;
        }

        /// <summary>The project manager's settings, for a service of its own.</summary>
        public static SettingsDefinition ProjectManagerDefinition(Action openProjectManager = null)
        {
            // The same 5 and 600 are repeated in ProjectManagerSettings.ClipboardSeconds, which
            // clamps the stored value, so the two pairs must be changed together.
            const int clipboardMinimum = 5, clipboardMaximum = 600;
            var definition = new SettingsDefinition
            {
                Fields =
                {
                    new SettingField
                    {
                        // Labels, groups and help text come from StringTable entries. The default
                        // folder is the Personal-folder path from DefaultProjectsFolder.
                        Key = ProjectManager.DefaultParentFolder, Label = StringTable.StringEntry695(),
                        Type = SettingFieldType.Path, Group = StringTable.StringEntry696(), PathIsFolder = true,
                        Default = DefaultProjectsFolder(), HelpText = StringTable.StringEntry697()
                    }
                }
            };
            // A null openProjectManager becomes an empty action, so Click is never null.
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.KnownFolders, Label = StringTable.StringEntry699(),
                Type = SettingFieldType.Action, Group = StringTable.StringEntry696(),
                Click = openProjectManager ?? (() => { })
            });
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.ConfirmBeforeDelete, Label = StringTable.StringEntry701(),
                Type = SettingFieldType.Bool, Group = StringTable.StringEntry696(), Default = true
            });
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.DeleteMode, Label = StringTable.StringEntry703(),
                Type = SettingFieldType.Choice, Group = StringTable.StringEntry696(), Default = ProjectManager.DeleteListOnly,
                Choices = new List<string> { ProjectManager.DeleteListOnly, ProjectManager.DeleteWithFolder }
            });
            // The default and the choices are StringTable entries. ProjectManagerSettings parses
            // the stored string as a Models.EnvironmentType name, ignoring case, and falls back to
            // Dev. So a choice takes effect only when its text is such a name.
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.DefaultEnvironment, Label = StringTable.StringEntry707(),
                Type = SettingFieldType.Choice, Group = StringTable.StringEntry708(), Default = StringTable.StringEntry439(),
                Choices = new List<string> { StringTable.StringEntry424(), StringTable.StringEntry374(), StringTable.StringEntry439() }
            });
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.ClipboardClear, Label = StringTable.StringEntry710(),
                Type = SettingFieldType.Bool, Group = StringTable.StringEntry711(), Default = true
            });
            // Only the default comes from ProjectManagerDefaults; the bounds are the local 5..600.
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.ClipboardSeconds, Label = StringTable.StringEntry713(),
                Type = SettingFieldType.Integer, Group = StringTable.StringEntry711(), Default = Projects.ProjectManagerDefaults.ClipboardClearSeconds,
                Min = clipboardMinimum, Max = clipboardMaximum
            });
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.CopyMode, Label = StringTable.StringEntry715(),
                Type = SettingFieldType.Choice, Group = StringTable.StringEntry711(), Default = ProjectManager.CopyWithoutPassword,
                Choices = new List<string> { ProjectManager.CopyWithoutPassword, ProjectManager.CopyWithPassword }
            });
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.ExportConnectionStrings, Label = StringTable.StringEntry719(),
                Type = SettingFieldType.Choice, Group = StringTable.StringEntry720(), Default = ProjectManager.ExportExclude,
                Choices = new List<string> { ProjectManager.ExportExclude, ProjectManager.ExportInclude }
            });
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.ExportFiles, Label = StringTable.StringEntry724(),
                Type = SettingFieldType.Bool, Group = StringTable.StringEntry720(), Default = true
            });
            definition.Fields.Add(new SettingField
            {
                Key = ProjectManager.ImportExisting, Label = StringTable.StringEntry726(),
                Type = SettingFieldType.Choice, Group = StringTable.StringEntry720(), Default = ProjectManager.ImportAsk,
                Choices = new List<string> { ProjectManager.ImportAsk, ProjectManager.ImportReplace, ProjectManager.ImportCopy }
            });
            // Applies the shared help catalog once every project manager field is in place.
            SettingHelp.Apply(definition, SettingHelpCatalog.Texts);
            return definition;
        }

        /// <summary>Whether the choice of program for a result is remembered; on when there is no hub.</summary>
        public static bool RememberOpenWith(HostServiceHub hub)
        {
            // Same pattern as OfferCrashReport: no hub, or any exception, answers true.
            if (hub == null) return true;
            try { return ServiceFor(hub, StartWithModule.TabGeneral, GeneralDefinition()).Get<bool>(General.RememberOpenWith); }
            catch (Exception) { return true; }
        }

        /// <summary>Whether the application starts without selecting a connection.</summary>
        public static bool StartWithNoConnection(HostServiceHub hub)
        {
            // Here the fallback is false, so without a hub, or on error, a connection is selected
            // at starting.
            if (hub == null) return false;
            try { return ServiceFor(hub, StartWithModule.TabGeneral, GeneralDefinition()).Get<string>(General.OnStartConnection) == General.StartNoConnection; }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Creates a new service on every call. The lambda returns the same definition object each
        /// time it is asked. Each reader above therefore also rebuilds the whole general
        /// definition, including a walk over the installed skins, on every call.
        /// </summary>
        public static ModuleSettingsService ServiceFor(HostServiceHub hub, string tabId, SettingsDefinition definition)
        {
            return new ModuleSettingsService(hub, tabId, () => definition);
        }

        /// <summary>
        /// The first group holds the store keys. The second holds choice strings that are stored as
        /// values and compared by exact text in ProjectManagerSettings.
        /// </summary>
        public static class ProjectManager
        {
            public const string DefaultParentFolder = "defaultParentFolder";
            public const string KnownFolders = "knownFolders";
            public const string ConfirmBeforeDelete = "confirmBeforeDelete";
            public const string DeleteMode = "deleteMode";
            public const string DefaultEnvironment = "defaultEnvironment";
            public const string ClipboardClear = "clipboardClear";
            public const string ClipboardSeconds = "clipboardSeconds";
            public const string CopyMode = "copyMode";
            public const string ExportConnectionStrings = "exportConnectionStrings";
            public const string ExportFiles = "exportFiles";
            public const string ImportExisting = "importExisting";
            public const string DeleteListOnly = "Remove from the list only";
            public const string DeleteWithFolder = "Also delete its folder";
            public const string CopyWithoutPassword = "Without the password";
            public const string CopyWithPassword = "With the password";
            public const string ExportExclude = "Leave them out";
            public const string ExportInclude = "Include, protected by a passphrase";
            public const string ImportAsk = "Ask me";
            public const string ImportReplace = "Replace the existing project";
            public const string ImportCopy = "Import as a copy";
        }

        /// <summary>
        /// The Min and Max values bound the integer fields here and are applied again as clamps in
        /// SpeedDialSettings. DefaultRefresh equals MaxRefresh, so the default refresh is the
        /// longest one allowed.
        /// </summary>
        public static class SpeedDial
        {
            public const string OpenAtStartup = "openAtStartup";
            public const string ShowWeather = "showWeather";
            public const string Location = "location";
            public const string TemperatureUnit = "temperatureUnit";
            public const string TimeFormat = "timeFormat";
            public const string WeatherRefreshMinutes = "weatherRefreshMinutes";
            public const string WeatherApiKey = "weatherApiKey";
            public const string RecentsCap = "recentsCap";
            public const string Density = "density";
            public const string Celsius = "°C";
            public const string Fahrenheit = "°F";
            public const string TimeSystem = "System setting";
            public const string Time12 = "12 hours";
            public const string Time24 = "24 hours";
            public const string DensityCards = "Cards";
            public const string DensityCompact = "Compact";
            public const int MinRecents = 10;
            public const int MaxRecents = 30;
            public const int DefaultRecents = 15;
            public const int MinRefresh = 15;
            public const int MaxRefresh = 30;
            public const int DefaultRefresh = 30;
        }
    }
}
