using System.IO;
using Newtonsoft.Json.Linq;
using RenleFen.Tests;

namespace TalnoTo.Tests.Shared
{
    /// <summary>The app as the shell tests start it: every plug-in of the build plus the tests' sample module.</summary>
    public sealed partial class StartedApp
    {
        public StartedApp() : this("renlefen", null, null, more: AddSample) { }

        private static void AddSample(string plugins)
        {
            JObject manifest = TestFolders.Manifest(SampleModule.ModuleId, "documents", "commands", "settings");
            manifest["entry"] = "RenleFen.Tests.dll";
            manifest["entryType"] = typeof(SampleModule).FullName;
            string folder = TestFolders.WriteManifest(plugins, SampleModule.ModuleId, manifest);
            File.Copy(typeof(SampleModule).Assembly.Location, Path.Combine(folder, "RenleFen.Tests.dll"));
        }
    }
}
