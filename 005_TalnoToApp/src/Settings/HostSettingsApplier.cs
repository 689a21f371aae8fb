using System;
using System.Globalization;
using System.Threading;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using TalnoTo.App.Modules;
using TalnoTo.App.Workspace;
using TalnoTo.CommonCode;

namespace TalnoTo.App.Settings
{
    /// <summary>
    /// Puts the host's own settings into effect: the general timeouts, the condensed view, the
    /// window animations and the language, and the speed dial's cap on recent connections. Applied
    /// once at starting and again whenever one of them is changed.
    /// </summary>
    public sealed class HostSettingsApplier
    {
        private readonly HostServiceHub hub;
        private readonly ModuleSettingsService general;
        private readonly SpeedDialSettings speedDial;

        public HostSettingsApplier(HostServiceHub hub)
        {
            this.hub = hub;
            general = HostSettings.ServiceFor(hub, StartWithModule.TabGeneral, HostSettings.GeneralDefinition());
            speedDial = new SpeedDialSettings(hub);
            general.Changed += (sender, key) => Apply(key);
            speedDial.Service.Changed += (sender, key) => ApplyRecentsCap();
        }

        public void ApplyAll()
        {
            ApplyTimeouts();
            ApplyCompactMode();
            ApplyAnimations();
            ApplyLanguage();
            ApplyRecentsCap();
        }

        private void Apply(string key)
        {
            if (key == HostSettings.General.ConnectionTimeout || key == HostSettings.General.CommandTimeout)
            {
                ApplyTimeouts();
            }
            else if (key == HostSettings.General.CompactMode)
            {
                ApplyCompactMode();
            }
            else if (key == HostSettings.General.Animations)
            {
                ApplyAnimations();
            }
            else if (key == HostSettings.General.Language)
            {
                ApplyLanguage();
            }
            else if (key == null)
            {
                ApplyAll();
            }
        }

        private void ApplyTimeouts()
        {
            AppTimeouts.Connection = Read(HostSettings.General.ConnectionTimeout, AppTimeouts.Connection);
            AppTimeouts.Command = Read(HostSettings.General.CommandTimeout, AppTimeouts.Command);
        }

        private void ApplyCompactMode()
        {
            WindowsFormsSettings.CompactUIMode = Read(HostSettings.General.CompactMode, false) ? DefaultBoolean.True : DefaultBoolean.False;
        }

        private void ApplyAnimations()
        {
            WindowsFormsSettings.AnimationMode = Read(HostSettings.General.Animations, true) ? AnimationMode.EnableAll : AnimationMode.DisableAll;
        }

        private void ApplyLanguage()
        {
            if (Read(HostSettings.General.Language, Language.SettingDefault) != Language.SettingDefault)
            {
                return;
            }
            CultureInfo culture = CultureInfo.GetCultureInfo(Language.DefaultCulture);
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        private void ApplyRecentsCap()
        {
            if (hub.Projects != null)
            {
                hub.Projects.RecentsCap = Read(() => speedDial.RecentsCap, HostSettings.SpeedDial.DefaultRecents);
            }
        }

        private T Read<T>(string key, T fallback)
        {
            return Read(() => general.Get<T>(key), fallback);
        }

        private static T Read<T>(Func<T> read, T fallback)
        {
            try
            {
                return read();
            }
            catch (Exception ex)
            {
                AppLog.Warn("settings", "A setting could not be read: " + ex.Message);
                return fallback;
            }
        }
    }
}
