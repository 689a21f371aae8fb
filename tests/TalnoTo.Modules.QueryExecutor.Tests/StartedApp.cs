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

namespace TalnoTo.Modules.QueryExecutor.Tests
{
    /// <summary>
    /// The program behind its licence check: a profile of its own, the plug-ins of the app's build
    /// (the query executor and the SQLite provider among them) and AppHost.Startup, run once; the
    /// shell form is opened by the tests. AppHost is internal to the executable, so it is reached
    /// by reflection.
    /// </summary>
    public sealed class StartedApp
    {
        private static readonly Type Host = typeof(ShellForm).Assembly.GetType("App.Ui.AppHost", true);

        public StartedApp()
        {
            // The module's assembly from this folder first, so the plug-in's copy binds to it.
            GC.KeepAlive(typeof(QueryExecutorModule));
            Profile = NewTemp("qe-profile");
            Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, Profile);
            Plugins = NewTemp("qe-plugins");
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

        /// <summary>The history module as the app loaded it, with its real host services.</summary>
        public static ModuleInfo Query => ModuleManager.EnsureLoaded(QueryExecutorModule.ModuleId);

        /// <summary>Adds a project with a SQLite connection to <paramref name="file"/> and makes it the active one.</summary>
        public static ConnectionRef Connect(string file, string name = "sample")
        {
            ProjectInfo project = Projects.CreateProject(name + " project", string.Empty, NewTemp("qe-project"), false, null);
            var connection = new ConnectionInfo { Name = name, Type = ConnectionType.Sqlite, Database = Path.GetFileName(file) };
            Projects.AddConnection(project, connection, "Data Source=" + file);
            Projects.SetActive(project, connection);
            return Query.Services.Projects.ActiveConnection;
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
