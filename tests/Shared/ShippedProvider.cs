using System;
using System.IO;
using Newtonsoft.Json.Linq;
using TalnoTo.Contracts;
using Xunit;

namespace TalnoTo.Tests.Shared
{
    /// <summary>A provider plug-in as the build ships it into the app's plugins/ folder, where the host reads it.</summary>
    internal static class ShippedProvider
    {
        /// <summary>
        /// The folder of plug-in <paramref name="id"/> in the app output of the tests' own configuration,
        /// after checking what the host checks in its module.json (the id, the databaseProvider
        /// capability, a compatible contract) and that the folder carries no copy of the host's contract.
        /// </summary>
        public static string Folder(Type test, string id, out JObject manifest)
        {
            string output = Path.GetDirectoryName(test.Assembly.Location);
            string configuration = Path.GetFileName(output);
            string root = Path.GetFullPath(Path.Combine(output, "..", "..", "..", ".."));
            string folder = Path.Combine(root, "005_TalnoToApp", "bin", configuration, "plugins", id);
            manifest = JObject.Parse(File.ReadAllText(Path.Combine(folder, "module.json")));
            Assert.Equal(Path.GetFileName(folder), (string)manifest["id"]);
            Assert.Contains("databaseProvider", manifest["capabilities"].Values<string>());
            Assert.True(ContractInfo.IsCompatible(Version.Parse((string)manifest["contractVersion"])));
            Assert.False(File.Exists(Path.Combine(folder, "TalnoTo.Contracts.dll")));
            return folder;
        }
    }
}
