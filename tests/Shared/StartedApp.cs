using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TalnoTo.App;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Tests.Shared
{
    /// <summary>
    /// The program behind its licence check: a profile of its own, a plugins folder holding the
    /// plug-ins of the app's build (all, or those named) and the tests' own, and AppHost.Startup,
    /// run once; the shell form is opened by the tests. AppHost is internal to the executable, so
    /// it is reached by reflection. Each test project says in its own part of this class (or where
    /// it makes one) what it starts: its temp-folder prefix, its module and its plug-ins.
    /// </summary>
    public sealed partial class StartedApp : IDisposable
    {
        private static readonly Type Host = typeof(ShellForm).Assembly.GetType("App.Ui.AppHost", true);

        private static string prefix;
        private static string moduleId;

        /// <param name="prefix">Names the temp folders (prefix-profile, prefix-plugins, prefix-project).</param>
        /// <param name="module">The module's entry type: its assembly from the tests' folder first, so the plug-in's copy binds to it.</param>
        /// <param name="id">The module under test, whose services <see cref="Connect"/> answers from.</param>
        /// <param name="plugins">The plug-in folders of the build to copy; all of them when null.</param>
        /// <param name="more">Adds the tests' own plug-ins to the plugins folder before the start.</param>
        internal StartedApp(string prefix, Type module, string id, IEnumerable<string> plugins = null, Action<string> more = null)
        {
            GC.KeepAlive(module);
            StartedApp.prefix = prefix;
            moduleId = id;
            Profile = NewTemp(prefix + "-profile");
            Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, Profile);
            Plugins = NewTemp(prefix + "-plugins");
            string built = BuiltPlugins();
            Built = plugins?.ToList() ?? (Directory.Exists(built) ? Directory.GetDirectories(built).Select(Path.GetFileName).ToList() : new List<string>());
            foreach (string folder in Built)
                CopyTree(Path.Combine(built, folder), Path.Combine(Plugins, folder));
            more?.Invoke(Plugins);
            UiThread.Run(() =>
            {
                Call("InitializeSkins");
                Call("Startup", Plugins, false);
            });
        }

        public string Profile { get; }

        /// <summary>Closes and disposes the forms the tests left open (<see cref="UiThread.Stop"/> ends the thread with the test domain).</summary>
        public void Dispose() => UiThread.CloseForms();

        public string Plugins { get; }

        /// <summary>The plug-in folders of the app's build that were copied.</summary>
        public List<string> Built { get; }

        public static ModuleManager ModuleManager => (ModuleManager)Get("ModuleManager");

        public static ProjectService Projects => (ProjectService)Get("Projects");

        public static HostServiceHub Hub => (HostServiceHub)Get("Hub");

        public static CommandRunner CommandRunner => (CommandRunner)Get("CommandRunner");

        /// <summary>The module under test as the app loaded it, with its real host services.</summary>
        private static ModuleInfo Module => ModuleManager.EnsureLoaded(moduleId);

        /// <summary>Adds a project with a SQLite connection to <paramref name="file"/> and makes it the active one.</summary>
        public static ConnectionRef Connect(string file, string name = "sample")
        {
            ProjectInfo project = Projects.CreateProject(name + " project", string.Empty, NewTemp(prefix + "-project"), false, null);
            var connection = new ConnectionInfo { Name = name, Type = ConnectionType.Sqlite, Database = Path.GetFileName(file) };
            Projects.AddConnection(project, connection, "Data Source=" + file);
            Projects.SetActive(project, connection);
            return Module.Services.Projects.ActiveConnection;
        }

        /// <summary>A new empty folder under the temp folder.</summary>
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
