using System.IO;
using Newtonsoft.Json.Linq;

namespace RenleFen.Tests
{
    internal static class TestFolders
    {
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
    }
}
