using System.Collections.Generic;
using System.IO;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.CommonCode.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsAndSecretsSurviveSaveAndReload()
        {
            using (var temp = new TempFolder())
            {
                string path = temp.File("Settings/app.json");
                var store = new SettingsStore(path);
                store.Set("height", 240);
                store.Set("modules", new List<string> { "a", "b" });
                store.Set("stamp", "2024-05-01T10:00:00.0000000Z");
                store.Set("secret", SecretProtector.Protect("Password=s3cret"));
                store.Set("gone", true);
                store.Remove("gone");

                var reloaded = new SettingsStore(path);
                Assert.Equal(240, reloaded.Get("height", 0));
                Assert.Equal(new List<string> { "a", "b" }, reloaded.Get<List<string>>("modules", null));
                Assert.Equal("2024-05-01T10:00:00.0000000Z", reloaded.Get<string>("stamp", null));
                Assert.False(reloaded.Contains("gone"));
                Assert.True(SecretProtector.TryUnprotect(reloaded.Get<string>("secret", null), out string plain));
                Assert.Equal("Password=s3cret", plain);
            }
        }

        [Fact]
        public void ReloadReportsKeysChangedOnDisk()
        {
            using (var temp = new TempFolder())
            {
                var store = new SettingsStore(temp.File("a.json"));
                store.Set("style", "Dark");
                new SettingsStore(store.Path).Set("style", "Light");
                var changed = new List<string>();
                store.Changed += (s, key) => changed.Add(key);

                store.Reload();

                Assert.Equal(new[] { "style" }, changed);
                Assert.Equal("Light", store.Get<string>("style", null));
            }
        }

        [Fact]
        public void UnreadableFileIsSetAsideWithANotice()
        {
            using (var temp = new TempFolder())
            {
                string path = temp.File("a.json");
                File.WriteAllText(path, "{ not json");

                var store = new SettingsStore(path);

                Assert.NotNull(store.LastNotice);
                Assert.Equal("{ not json", File.ReadAllText(path + ".unreadable"));
                Assert.Equal("fallback", store.Get("style", "fallback"));
                store.Set("style", "Dark");
                Assert.Equal("Dark", new SettingsStore(path).Get<string>("style", null));
            }
        }

        [Fact]
        public void ValueThatDoesNotConvertGivesTheFallback()
        {
            using (var temp = new TempFolder())
            {
                var store = new SettingsStore(temp.File("a.json"));
                store.Set("height", "tall");
                Assert.Equal(7, store.Get("height", 7));
            }
        }

        [Fact]
        public void DamagedSecretIsNotUnprotected()
        {
            byte[] bytes = System.Convert.FromBase64String(SecretProtector.Protect("secret"));
            bytes[bytes.Length / 2] ^= 0x5A;
            string damaged = System.Convert.ToBase64String(bytes);

            Assert.False(SecretProtector.TryUnprotect(damaged, out _));
            Assert.False(SecretProtector.TryUnprotect("not base64!", out _));
            Assert.False(SecretProtector.TryUnprotect(null, out _));
        }

        [Fact]
        public void LegacyXmlConfigurationIsRead()
        {
            using (var temp = new TempFolder())
            {
                string path = temp.File("Configuration.xml");
                using (var stream = File.Create(path))
                    new System.Xml.Serialization.XmlSerializer(typeof(Configuration)).Serialize(stream,
                        new Configuration { Style = "Dark", DisabledModules = new List<string> { "ezsql.search" }, QaApprovalPolicy = ApprovalPolicy.AllowDirectly });

                var read = (Configuration)path.DeserializeFromXmlFile(1, null);

                Assert.Equal("Dark", read.Style);
                Assert.Equal(new[] { "ezsql.search" }, read.DisabledModules);
                Assert.Equal(ApprovalPolicy.AllowDirectly, read.QaApprovalPolicy);
            }
        }

        [Fact]
        public void XmlWithAnUnknownRootIsRefused()
        {
            using (var temp = new TempFolder())
            {
                string path = temp.File("other.xml");
                File.WriteAllText(path, "<Nothing />");
                Assert.ThrowsAny<System.TypeLoadException>(() => path.DeserializeFromXmlFile(1, null));
            }
        }
    }
}
