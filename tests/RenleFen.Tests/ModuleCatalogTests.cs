using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TalnoTo.App.Modules;
using TalnoTo.App.Providers;
using TalnoTo.Tests.Shared;
using Xunit;

namespace RenleFen.Tests
{
    public class ModuleCatalogTests
    {
        private static ModuleCatalog Discover(string plugins, params string[] disabled)
        {
            var catalog = new ModuleCatalog(disabled);
            catalog.Discover(plugins);
            return catalog;
        }

        [Fact]
        public void Discover_ReadsEachPluginFolderWithAModuleJson()
        {
            string plugins = StartedApp.NewTemp("renlefen-plugins");
            TestFolders.WriteManifest(plugins, "one.module", TestFolders.Manifest("one.module", "documents"));
            Directory.CreateDirectory(Path.Combine(plugins, "no.manifest"));

            ModuleCatalog catalog = Discover(plugins);

            ModuleInfo only = Assert.Single(catalog.Modules);
            Assert.Equal("one.module", only.Id);
            Assert.Equal(ModuleState.Discovered, only.State);
        }

        [Fact]
        public void Discover_FailsManifestsThatDoNotValidate()
        {
            string plugins = StartedApp.NewTemp("renlefen-plugins");
            JObject noEntry = TestFolders.Manifest("no.entry");
            noEntry.Remove("entry");
            TestFolders.WriteManifest(plugins, "no.entry", noEntry);
            JObject badVersion = TestFolders.Manifest("bad.version");
            badVersion["version"] = "one";
            TestFolders.WriteManifest(plugins, "bad.version", badVersion);
            TestFolders.WriteManifest(plugins, "other.folder", TestFolders.Manifest("the.id"));
            Directory.CreateDirectory(Path.Combine(plugins, "broken.json"));
            File.WriteAllText(Path.Combine(plugins, "broken.json", "module.json"), "{ not json");

            ModuleCatalog catalog = Discover(plugins);

            Assert.Equal(4, catalog.Modules.Count);
            Assert.All(catalog.Modules, m => Assert.Equal(ModuleState.Failed, m.State));
            Assert.All(catalog.Modules, m => Assert.False(string.IsNullOrEmpty(m.Error)));
            Assert.Contains("other.folder", catalog.Modules.Single(m => m.Id == "the.id").Error);
        }

        [Fact]
        public void Discover_TakesContractsOfTheSameMajorUpToTheHostsMinor()
        {
            string plugins = StartedApp.NewTemp("renlefen-plugins");
            JObject older = TestFolders.Manifest("older.minor");
            older["contractVersion"] = "1.2";
            TestFolders.WriteManifest(plugins, "older.minor", older);
            JObject newer = TestFolders.Manifest("newer.minor");
            newer["contractVersion"] = "1.99";
            TestFolders.WriteManifest(plugins, "newer.minor", newer);
            JObject major = TestFolders.Manifest("other.major");
            major["contractVersion"] = "2.0";
            TestFolders.WriteManifest(plugins, "other.major", major);

            ModuleCatalog catalog = Discover(plugins);

            Assert.Equal(ModuleState.Discovered, catalog.Find("older.minor").State);
            Assert.Equal(ModuleState.Incompatible, catalog.Find("newer.minor").State);
            Assert.Equal(ModuleState.Incompatible, catalog.Find("other.major").State);
        }

        [Fact]
        public void Discover_MarksTheModulesOfTheDisabledListWhateverTheirCase()
        {
            string plugins = StartedApp.NewTemp("renlefen-plugins");
            TestFolders.WriteManifest(plugins, "kept.on", TestFolders.Manifest("kept.on"));
            TestFolders.WriteManifest(plugins, "turned.off", TestFolders.Manifest("turned.off"));

            ModuleCatalog catalog = Discover(plugins, "TURNED.OFF");

            Assert.Equal(ModuleState.Discovered, catalog.Find("kept.on").State);
            Assert.Equal(ModuleState.Disabled, catalog.Find("turned.off").State);
        }

        [Fact]
        public void Discover_KeepsOneOfTwoModulesWithTheSameIdAndFailsTheOther()
        {
            string plugins = StartedApp.NewTemp("renlefen-plugins");
            TestFolders.WriteManifest(plugins, "twice.here", TestFolders.Manifest("twice.here"));
            TestFolders.WriteManifest(plugins, "TWICE.HERE", TestFolders.Manifest("TWICE.HERE"));

            ModuleCatalog catalog = Discover(plugins);

            Assert.Equal(2, catalog.Modules.Count);
            Assert.Single(catalog.Modules, m => m.State == ModuleState.Discovered);
            ModuleInfo loser = Assert.Single(catalog.Modules, m => m.State == ModuleState.Failed);
            Assert.Contains(loser.Id, loser.Error);
        }

        [Fact]
        public void Discover_SortsByOrderAndPutsManifestsWithoutOrderLast()
        {
            string plugins = StartedApp.NewTemp("renlefen-plugins");
            JObject second = TestFolders.Manifest("b.second");
            second["order"] = 20;
            TestFolders.WriteManifest(plugins, "b.second", second);
            TestFolders.WriteManifest(plugins, "a.unordered", TestFolders.Manifest("a.unordered"));
            JObject first = TestFolders.Manifest("c.first");
            first["order"] = 10;
            TestFolders.WriteManifest(plugins, "c.first", first);

            ModuleCatalog catalog = Discover(plugins);

            Assert.Equal(new[] { "c.first", "b.second", "a.unordered" }, catalog.Modules.Select(m => m.Id));
        }

        [Fact]
        public void ProvidersAreLeftToTheProviderCatalogWhichReadsTheirModuleJson()
        {
            string plugins = StartedApp.NewTemp("renlefen-plugins");
            TestFolders.WriteManifest(plugins, "some.module", TestFolders.Manifest("some.module", "documents"));
            TestFolders.WriteManifest(plugins, "some.provider", TestFolders.Manifest("some.provider", "databaseProvider"));

            ModuleCatalog modules = Discover(plugins);
            var providers = new ProviderCatalog();
            providers.Discover(plugins, new ModuleLoader(info => null));

            Assert.Equal("some.module", Assert.Single(modules.Modules).Id);
            ModuleInfo provider = Assert.Single(providers.Plugins);
            Assert.Equal("some.provider", provider.Id);
            Assert.Equal(ModuleState.Failed, provider.State);
            Assert.Contains("Missing.dll", provider.Error);
        }
    }
}
