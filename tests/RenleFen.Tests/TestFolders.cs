using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace RenleFen.Tests
{
    internal static class TestFolders
    {
        /// <summary>A new empty folder under the temp folder.</summary>
        public static string NewTemp(string prefix)
        {
            string folder = Path.Combine(Path.GetTempPath(), prefix + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The plugins folder of the app's build with the same configuration as the tests.</summary>
        public static string BuiltPlugins()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            string configuration = Path.GetFileName(bin);
            string repo = Path.GetFullPath(Path.Combine(bin, "..", "..", "..", ".."));
            return Path.Combine(repo, "005_TalnoToApp", "bin", configuration, "plugins");
        }

        /// <summary>Writes plugins/&lt;folder&gt;/module.json.</summary>
        public static string WriteManifest(string plugins, string folder, JObject manifest)
        {
            string dir = Path.Combine(plugins, folder);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "module.json"), manifest.ToString());
            return dir;
        }

        /// <summary>A manifest that passes validation, for the module id given.</summary>
        public static JObject Manifest(string id, params string[] capabilities)
        {
            return new JObject
            {
                ["id"] = id,
                ["name"] = id,
                ["version"] = "1.0.0",
                ["contractVersion"] = "1.39",
                ["entry"] = "Missing.dll",
                ["entryType"] = "Missing.Type",
                ["capabilities"] = new JArray(capabilities),
            };
        }

        public static void CopyTree(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                CopyTree(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }
}
