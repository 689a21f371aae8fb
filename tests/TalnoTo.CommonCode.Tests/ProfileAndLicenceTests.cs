using System;
using System.IO;
using CidToolbox.LicenseClient;
using Xunit;

namespace TalnoTo.CommonCode.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void ProfileRootFollowsTheVariable()
        {
            using (var temp = new TempFolder())
            {
                string root = temp.File("profile");
                Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, "\"" + root + "\"");
                try
                {
                    Assert.True(ProfilePaths.IsOverridden);
                    Assert.Equal(root, ProfilePaths.ResolveRoot());
                    Assert.Equal(root, ProfilePaths.EnsureRoot());
                    Assert.True(Directory.Exists(root));
                }
                finally
                {
                    Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, null);
                }
                Assert.False(ProfilePaths.IsOverridden);
                Assert.NotEqual(root, ProfilePaths.ResolveRoot());
            }
        }

        [Fact]
        public void UnusableProfileRootIsReported()
        {
            using (var temp = new TempFolder())
            {
                string file = temp.File("a-file");
                File.WriteAllText(file, string.Empty);
                Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, file);
                try
                {
                    var error = Assert.Throws<ProfileFolderException>(() => ProfilePaths.EnsureRoot());
                    Assert.Contains(ProfilePaths.OverrideVariable, error.Message);
                }
                finally
                {
                    Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, null);
                }
            }
        }
    }

    public class LicenceTests
    {
        [Fact]
        public void LicenceGateRefuses()
        {
            LicenseGate.Configure(new LicenseGateOptions { ProductCode = "RenleFen", ProductName = "RenleFen", Endpoint = "https://licensing.example", DaysOffline = 30 });
            TextWriter error = Console.Error;
            var captured = new StringWriter();
            Console.SetError(captured);
            try
            {
                Assert.False(LicenseGate.Passes(new[] { "--license", "anything" }));
            }
            finally
            {
                Console.SetError(error);
            }
            Assert.Contains("RenleFen has no licence", captured.ToString());
        }
    }
}
