/*
 * Builds and holds the process-wide service graph for the desktop host, then runs the shell form.
 * Main can first take a helper exit that writes the profile root to a file. Otherwise it sets DPI,
 * crash and accessibility hooks, visual styles and skins, checks the license, and calls Startup.
 * Startup resolves the profile folder, loads settings and projects, and creates the hub and its
 * services through CreateServices. The results are stored in static properties that the rest of
 * the app reads. Startup may run more than once, so the two flags keep the skin registration and
 * the style-change hook from being repeated.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.UserSkins;
using DevExpress.Skins;
using DevExpress.XtraBars.ToolbarForm;
using TalnoTo.App;
using TalnoTo.App.Assistant;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.App.Providers;
using TalnoTo.App.Settings;
using TalnoTo.App.Shell;
using TalnoTo.Contracts;
using TalnoTo.CommonCode;
using TalnoTo.Editor;
using TalnoTo.Editor.Scintilla;
using TalnoTo.Models;

namespace App.Ui
{
    internal static class AppHost
    {
        /// <summary>
        /// Set on the first HookStyleChanged call, so a repeated Startup does not add a second
        /// StyleChanged handler.
        /// </summary>
        private static bool styleHooked;
        /// <summary>
        /// Set by the first InitializeSkins call; later calls return at once, so skins are
        /// registered once per process.
        /// </summary>
        private static bool skinsInitialized;

        /// <summary>
        /// Set by InitializeProfile; every profile file path and the log folder are derived from
        /// it.
        /// </summary>
        public static string ProfileRoot { get; private set; }

        public static string ConfigFile { get; private set; }

        public static string SessionFile { get; private set; }

        public static TalnoTo.Models.Configuration Configuration { get; private set; }

        public static SettingsStores SettingsStores { get; private set; }

        public static KeyBindingStore KeyBindings { get; private set; }

        public static HostSettingsApplier SettingsApplier { get; private set; }

        public static ProjectService Projects { get; private set; }

        public static HostServiceHub Hub { get; private set; }

        public static ModuleManager ModuleManager { get; private set; }

        public static ProviderCatalog ProviderCatalog { get; private set; }

        /// <summary>
        /// Forwards to Hub, as Database does, so reading either before CreateServices has run
        /// throws NullReferenceException.
        /// </summary>
        public static MetadataService Metadata
        {
            get { return Hub.Metadata; }
        }

        public static DatabaseService Database
        {
            get { return Hub.Database; }
        }

        public static ToolInvoker ToolInvoker { get; private set; }

        public static CommandRunner CommandRunner { get; private set; }

        public static AssistantService Assistant { get; private set; }

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length >= 2 && args[0] == "--write-root")
            {
                try
                {
                    System.IO.File.WriteAllText(args[1], TalnoTo.CommonCode.ProfilePaths.ResolveRoot());
                    return 0;
                }
                catch (Exception ex)
                {
                    System.IO.File.WriteAllText(args[1], "ERROR: " + ex.Message);
                    return 1;
                }
            }

            // Per-monitor DPI awareness is enabled unless the HighDpiMode app setting equals
            // DpiUnaware, ignoring case. A missing setting also enables it, and any exception from
            // the call is ignored.
            if (!string.Equals(ConfigurationManager.AppSettings["HighDpiMode"], "DpiUnaware", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    DevExpress.XtraEditors.WindowsFormsSettings.SetPerMonitorDpiAware();
                }
                catch (Exception)
                {
                }
            }

            AccessibilityNamer.Install();
            CrashHandler.Install();
            Application.EnableVisualStyles();
            // WinForms accepts SetCompatibleTextRenderingDefault only before the first window is
            // created, so it stays ahead of the license check and startup.
            Application.SetCompatibleTextRenderingDefault(false);
            InitializeSkins();
            // A failed license check ends the process with exit code 0 without building any
            // services.
            if (!LicenseSetup.CheckLicense(args))
            {
                return 0;
            }

            try
            {
                // Only ProfileFolderException is handled here: it is shown in a message box and
                // exits with code 2. Other startup exceptions propagate.
                Startup(null, true);
            }
            catch (TalnoTo.CommonCode.ProfileFolderException ex)
            {
                MessageBox.Show(ex.Message, "RenleFen", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return 2;
            }

            // Blocks until the shell form closes; afterwards assistant sessions are killed and any
            // error from that is ignored.
            Application.Run(new ShellForm());
            try
            {
                AssistantSession.KillAll();
            }
            catch (Exception)
            {
            }

            return 0;
        }

        internal static void InitializeSkins()
        {
            if (skinsInitialized)
            {
                return;
            }

            skinsInitialized = true;
            BonusSkins.Register();
            SkinManager.EnableFormSkins();
        }

        /// <summary>
        /// Order matters. The profile root comes first because every path and the log depend on it.
        /// SettingsStores must exist before LoadConfiguration reads through it, and Projects must
        /// exist before CreateServices puts it on the hub. A non-null pluginsFolderOverride
        /// replaces the default plugins folder, and each run replaces all static services.
        /// </summary>
        internal static void Startup(string pluginsFolderOverride, bool applySavedSkin)
        {
            InitializeProfile();
            SettingsStores = new SettingsStores();
            KeyBindings = new KeyBindingStore(TalnoTo.CommonCode.ProfilePaths.KeyBindingsFile(ProfileRoot));
            if (KeyBindings.LoadWarning != null)
            {
                TalnoTo.App.AppLog.Warn("settings", KeyBindings.LoadWarning);
            }

            LoadConfiguration();
            Projects = new ProjectService(TalnoTo.CommonCode.ProfilePaths.ProjectsRegistryFile(ProfileRoot));
            CreateServices(pluginsFolderOverride);
            // Runs after CreateServices because the setting is read through Hub.
            if (HostSettings.StartWithNoConnection(Hub))
            {
                Projects.ClearActiveConnection(false);
            }

            if (applySavedSkin)
            {
                ApplySavedSkin();
            }

            // Applied last, once Hub.Editors exists, so editors match the skin that ApplySavedSkin
            // may just have set.
            ApplyEditorLightness();
        }

        private static void HookStyleChanged()
        {
            if (styleHooked)
            {
                return;
            }

            styleHooked = true;
            // The handler reads Hub when the event fires, so after a repeated Startup the single
            // handler reaches the newest editor service.
            UserLookAndFeel.Default.StyleChanged += delegate { ApplyEditorLightness(); };
        }

        private static void ApplyEditorLightness()
        {
            // Returns quietly while the hub or its editor service has not been built.
            if (Hub == null || Hub.Editors == null)
            {
                return;
            }

            Hub.Editors.ApplySkinLightness(ThemeDetector.IsDarkTheme());
        }

        private static void CreateServices(string pluginsFolderOverride)
        {
            // SaveConfig reads the Configuration property when invoked, so it saves whichever
            // configuration is current then, not the one present at construction.
            Hub = new HostServiceHub
            {
                Projects = Projects,
                Config = Configuration,
                SaveConfig = delegate { SaveSettings(Configuration); },
                AppDataFolder = ProfileRoot,
                SettingsStores = SettingsStores
            };
            Hub.Approval = new ApprovalService(Hub);
            Hub.Editors = new ScintillaEditorService(TalnoTo.CommonCode.ProfilePaths.UserKeywordsFile(ProfileRoot), TalnoTo.CommonCode.ProfilePaths.EditorThemesFolder(ProfileRoot));
            ScintillaEditorService.Shared = Hub.Editors;
            HookStyleChanged();
            // Without an override, plug-ins are searched in a plugins folder beside the
            // executable.
            string pluginsFolder = pluginsFolderOverride ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins");
            ModuleCatalog moduleCatalog = new ModuleCatalog(Configuration.DisabledModules);
            moduleCatalog.Discover(pluginsFolder);
            // Modules loaded later get their hub through Hub.CreateFor.
            ModuleLoader moduleLoader = new ModuleLoader(Hub.CreateFor);
            ProviderCatalog providerCatalog = new ProviderCatalog();
            providerCatalog.Discover(pluginsFolder, moduleLoader);
            ConnectionResolver connectionResolver = new ConnectionResolver(Projects);
            Hub.Providers = providerCatalog;
            // Once Hub.Shell is set, metadata callbacks are posted through the shell; before that
            // they run inline on the calling thread.
            Hub.Metadata = new MetadataService(providerCatalog, connectionResolver.Resolve, delegate(Action action) { if (Hub.Shell != null) { Hub.Shell.Post(action); } else { action.Invoke(); } });
            Hub.Metadata.ShowDefiner = () => TalnoTo.App.Settings.HostSettings.ShowDefiner(Hub);
            // MetadataService is created first because DatabaseService and ScriptAnalysisService
            // both take it.
            Hub.Database = new DatabaseService(providerCatalog, connectionResolver.Resolve, Hub.Metadata);
            Hub.Analysis = new TalnoTo.Analysis.ScriptAnalysisService(Hub.Metadata);
            ProviderCatalog = providerCatalog;
            EngineLogos.UseCatalog(providerCatalog);
            SettingsApplier = new HostSettingsApplier(Hub);
            // Settings are applied only after the providers, metadata, database and editor
            // services exist on the hub.
            SettingsApplier.ApplyAll();
            ModuleManager = new ModuleManager(moduleCatalog, moduleLoader);
            Hub.Manager = ModuleManager;
            ToolInvoker = new ToolInvoker(Hub);
            CommandRunner = new CommandRunner(Hub);
            // The assistant from a previous Startup is disposed before being replaced.
            if (Assistant != null)
            {
                Assistant.Dispose();
            }

            Assistant = new AssistantService(Hub, ProfileRoot);
            TalnoTo.App.AppLog.Info("plugins", moduleCatalog.Modules.Count + " plug-in(s) configured");
        }

        private static void InitializeProfile()
        {
            ProfileRoot = TalnoTo.CommonCode.ProfilePaths.EnsureRoot();
            ConfigFile = TalnoTo.CommonCode.ProfilePaths.ConfigurationFile(ProfileRoot);
            SessionFile = TalnoTo.CommonCode.ProfilePaths.SessionFile(ProfileRoot);
            TalnoTo.App.AppLog.Initialize(TalnoTo.CommonCode.ProfilePaths.LogsFolder(ProfileRoot));
            TalnoTo.App.AppLog.Info("app", "RenleFen - settings in " + ProfileRoot + (TalnoTo.CommonCode.ProfilePaths.IsOverridden ? " (RENLEFEN_PROFILE)" : string.Empty));
        }

        private static void LoadConfiguration()
        {
            // The loaded configuration is saved straight back through the same stores before
            // anything else uses it.
            Configuration = TalnoTo.App.Settings.ConfigurationStorage.Load(SettingsStores, ProfileRoot);
            SaveSettings(Configuration);
        }

        internal static void SaveSettings(TalnoTo.Models.Configuration configuration)
        {
            TalnoTo.App.Settings.ConfigurationStorage.Save(SettingsStores, ProfileRoot, configuration);
        }

        private static void ApplySavedSkin()
        {
            // With no saved Style, the current skin is kept; Palette is used only together with a
            // Style.
            if (Configuration == null || string.IsNullOrEmpty(Configuration.Style))
            {
                return;
            }

            if (!string.IsNullOrEmpty(Configuration.Palette))
            {
                UserLookAndFeel.Default.SetSkinStyle(Configuration.Style, Configuration.Palette);
                return;
            }

            UserLookAndFeel.Default.SetSkinStyle(Configuration.Style);
        }
    }
}
