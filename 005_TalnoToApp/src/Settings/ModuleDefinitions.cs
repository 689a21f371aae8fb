/*
 * Two typed views over the settings services of the speed dial tab and the project manager tab.
 * Each instance builds its service once in the constructor and reads the store again on every
 * property access. Integers are clamped to their bounds, strings are trimmed or defaulted, and
 * choices are matched by exact text against the HostSettings constants. ProjectManagerSettings
 * also accepts a missing hub and any failing read, and answers with per-property fallbacks.
 * SpeedDialSettings does neither, so a null hub or a failing Get goes straight to its caller.
 */
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.App.Modules;
using App.Ui;
using TalnoTo.App.Workspace;
using TalnoTo.App.SpeedDial.Weather;
using System;

namespace TalnoTo.App.Settings
{
    /// <summary>A strongly typed view of the speed dial's settings, over its tab's service.</summary>
    public sealed class SpeedDialSettings : IWeatherSettings
    {
        private readonly ModuleSettingsService _service;

        public SpeedDialSettings(HostServiceHub hub)
        {
            // The definition is built once here, and the service returns that same object on every
            // read.
            _service = HostSettings.ServiceFor(hub, StartWithModule.TabSpeedDial, HostSettings.SpeedDialDefinition());
        }

        public ModuleSettingsService Service { get { return _service; } }

        public bool OpenAtStartup { get { return _service.Get<bool>(HostSettings.SpeedDial.OpenAtStartup); } }
        public bool ShowWeather { get { return _service.Get<bool>(HostSettings.SpeedDial.ShowWeather); } }
        /// <summary>
        /// A null becomes an empty string, and surrounding spaces are dropped.
        /// </summary>
        public string Location { get { return (_service.Get<string>(HostSettings.SpeedDial.Location) ?? string.Empty).Trim(); } }
        /// <summary>
        /// Only an exact "°F" gives true; any other or missing value counts as Celsius.
        /// </summary>
        public bool UseFahrenheit { get { return _service.Get<string>(HostSettings.SpeedDial.TemperatureUnit) == HostSettings.SpeedDial.Fahrenheit; } }
        /// <summary>
        /// A null falls back to the system setting. Any other unknown string is returned as it is.
        /// </summary>
        public string TimeFormat { get { return _service.Get<string>(HostSettings.SpeedDial.TimeFormat) ?? HostSettings.SpeedDial.TimeSystem; } }
        /// <summary>
        /// Clamped to 15..30 whatever is stored: a stored 5 gives 15, and a stored 45 gives 30.
        /// </summary>
        public int WeatherRefreshMinutes { get { return Math.Max(HostSettings.SpeedDial.MinRefresh, Math.Min(HostSettings.SpeedDial.MaxRefresh, _service.Get<int>(HostSettings.SpeedDial.WeatherRefreshMinutes))); } }
        public string WeatherApiKey { get { return (_service.Get<string>(HostSettings.SpeedDial.WeatherApiKey) ?? string.Empty).Trim(); } }
        /// <summary>
        /// Clamped to 10..30: a stored 40 gives 30, and a stored 0 gives 10.
        /// </summary>
        public int RecentsCap { get { return Math.Max(HostSettings.SpeedDial.MinRecents, Math.Min(HostSettings.SpeedDial.MaxRecents, _service.Get<int>(HostSettings.SpeedDial.RecentsCap))); } }
        public bool CompactDensity { get { return _service.Get<string>(HostSettings.SpeedDial.Density) == HostSettings.SpeedDial.DensityCompact; } }
    }

    /// <summary>
    /// The project manager's settings, read from its tab's service; without a hub every value is
    /// its fallback.
    /// </summary>
    public sealed class ProjectManagerSettings
    {
        private readonly ModuleSettingsService _service;

        public ProjectManagerSettings(HostServiceHub hub)
        {
            // With no hub the service stays null, and every property then answers its fallback
            // through Read. The tab id comes from a StringTable entry.
            _service = hub == null ? null
                : HostSettings.ServiceFor(hub, StringTable.CachedString729(), HostSettings.ProjectManagerDefinition());
        }

        /// <summary>The settings for the running application's hub.</summary>
        public static ProjectManagerSettings Current
        {
            // Each access builds a new instance, and with it a new definition and service.
            get { return new ProjectManagerSettings(AppHost.Hub); }
        }

        /// <summary>
        /// A null service, or any exception from Get, returns the given fallback instead of
        /// throwing.
        /// </summary>
        private T Read<T>(string key, T fallback)
        {
            if (_service == null) return fallback;
            try { return _service.Get<T>(key); } catch (Exception) { return fallback; }
        }

        public string DefaultParentFolder
        {
            get
            {
                var value = Read<string>(HostSettings.ProjectManager.DefaultParentFolder, null);
                // An empty or whitespace value is treated like a missing one.
                return string.IsNullOrWhiteSpace(value) ? HostSettings.DefaultProjectsFolder() : value;
            }
        }

        public bool ConfirmBeforeDelete { get { return Read(HostSettings.ProjectManager.ConfirmBeforeDelete, true); } }
        /// <summary>
        /// Only an exact DeleteWithFolder match gives true; a missing value means list-only.
        /// </summary>
        public bool DeleteFolderToo { get { return Read<string>(HostSettings.ProjectManager.DeleteMode, null) == HostSettings.ProjectManager.DeleteWithFolder; } }

        public Models.EnvironmentType DefaultEnvironment
        {
            get
            {
                Models.EnvironmentType t;
                // Its fallback string is used only when there is no service or the read fails. A
                // string that is not an EnvironmentType name, ignoring case, gives Dev.
                return Enum.TryParse(Read<string>(HostSettings.ProjectManager.DefaultEnvironment, StringTable.StringEntry439()), true, out t) ? t : Models.EnvironmentType.Dev;
            }
        }

        public bool ClearClipboard { get { return Read(HostSettings.ProjectManager.ClipboardClear, true); } }
        /// <summary>
        /// Clamped to 5..600, the same bounds as in ProjectManagerDefinition: a stored 2 gives 5,
        /// and a stored 900 gives 600.
        /// </summary>
        public int ClipboardSeconds { get { return Math.Max(5, Math.Min(600, Read(HostSettings.ProjectManager.ClipboardSeconds, Projects.ProjectManagerDefaults.ClipboardClearSeconds))); } }
        public bool CopyWithPasswordByDefault { get { return Read<string>(HostSettings.ProjectManager.CopyMode, null) == HostSettings.ProjectManager.CopyWithPassword; } }
        public bool ExportIncludesConnectionStrings { get { return Read<string>(HostSettings.ProjectManager.ExportConnectionStrings, null) == HostSettings.ProjectManager.ExportInclude; } }
        public bool ExportIncludesFiles { get { return Read(HostSettings.ProjectManager.ExportFiles, true); } }
        /// <summary>
        /// A missing value means ask. Any other string is returned as it is.
        /// </summary>
        public string ImportExisting { get { return Read<string>(HostSettings.ProjectManager.ImportExisting, null) ?? HostSettings.ProjectManager.ImportAsk; } }
    }
}
