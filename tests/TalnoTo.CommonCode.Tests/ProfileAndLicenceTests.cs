using System;
using System.IO;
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
}
