using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TalnoTo.App.Modules;
using TalnoTo.App;
using TalnoTo.App.Projects;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.Search.Tests
{
    /// <summary>
    /// The program behind its licence check: a profile of its own, the plug-ins of the app's build
    /// (the Search module and the SQLite provider among them) and AppHost.Startup, run once; the
    /// shell form is opened by the tests. AppHost is internal to the executable, so it is reached
    /// by reflection.
    /// </summary>
    public sealed class StartedApp
    {
        private static readonly Type Host = typeof(ShellForm).Assembly.GetType("App.Ui.AppHost", true);

        public StartedApp()
        {
            // The module's assembly from this folder first, so the plug-in's copy binds to it.
            GC.KeepAlive(typeof(SearchModule));
            Profile = NewTemp("search-profile");
            Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, Profile);
            Plugins = NewTemp("search-plugins");
            foreach (string folder in Directory.GetDirectories(BuiltPlugins()))
                CopyTree(folder, Path.Combine(Plugins, Path.GetFileName(folder)));
            UiThread.Run(() =>
            {
                Call("InitializeSkins");
                Call("Startup", Plugins, false);
            });
        }

        public string Profile { get; }

        public string Plugins { get; }

        public static ModuleManager ModuleManager => (ModuleManager)Get("ModuleManager");

        public static ProjectService Projects => (ProjectService)Get("Projects");

        public static HostServiceHub Hub => (HostServiceHub)Get("Hub");

        public static CommandRunner CommandRunner => (CommandRunner)Get("CommandRunner");

        /// <summary>The search module as the app loaded it, with its real host services.</summary>
        public static ModuleInfo Search => ModuleManager.EnsureLoaded(SearchModule.ModuleId);

        /// <summary>Adds a project with a SQLite connection to <paramref name="file"/> and makes it the active one.</summary>
        public static ConnectionRef Connect(string file, string name = "sample")
        {
            ProjectInfo project = Projects.CreateProject(name + " project", string.Empty, NewTemp("search-project"), false, null);
            var connection = new ConnectionInfo { Name = name, Type = ConnectionType.Sqlite, Database = Path.GetFileName(file) };
            Projects.AddConnection(project, connection, "Data Source=" + file);
            Projects.SetActive(project, connection);
            return Search.Services.Projects.ActiveConnection;
        }

        public static string NewTemp(string prefix)
        {
            string folder = Path.Combine(Path.GetTempPath(), prefix + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static object Get(string property) =>
            Host.GetProperty(property, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);

        private static void Call(string method, params object[] arguments) =>
            Host.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, arguments);

        /// <summary>The plugins folder of the app's build with the same configuration as the tests.</summary>
        private static string BuiltPlugins()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string repo = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", ".."));
            return Path.Combine(repo, "005_TalnoToApp", "bin", Path.GetFileName(bin), "plugins");
        }

        private static void CopyTree(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                CopyTree(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
