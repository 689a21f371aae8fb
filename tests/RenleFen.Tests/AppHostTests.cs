using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using App.Ui;
using TalnoTo.CommonCode;
using TalnoTo.Tests.Shared;
using Xunit;

namespace RenleFen.Tests
{
    public class AppHostTests
    {
        private static int RunMain(params string[] args)
        {
            MethodInfo main = typeof(AppHost).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            return (int)main.Invoke(null, new object[] { args });
        }

        private static T WithProfile<T>(string value, Func<T> body)
        {
            string before = Environment.GetEnvironmentVariable(ProfilePaths.OverrideVariable);
            Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, value);
            try
            {
                return body();
            }
            finally
            {
                Environment.SetEnvironmentVariable(ProfilePaths.OverrideVariable, before);
            }
        }

        [Fact]
        public void WriteRoot_WritesTheResolvedProfileRootAndEndsWithZero()
        {
            string profile = StartedApp.NewTemp("renlefen-profile");
            string output = Path.Combine(StartedApp.NewTemp("renlefen-out"), "root.txt");

            int code = WithProfile(profile, () => RunMain("--write-root", output));

            Assert.Equal(0, code);
            Assert.Equal(Path.GetFullPath(profile), File.ReadAllText(output));
        }

        [Fact]
        public void WriteRoot_WritesTheErrorAndEndsWithOneWhenTheRootCannotBeResolved()
        {
            string output = Path.Combine(StartedApp.NewTemp("renlefen-out"), "root.txt");

            int code = WithProfile("\"\"", () => RunMain("--write-root", output));

            Assert.Equal(1, code);
            Assert.StartsWith("ERROR: ", File.ReadAllText(output));
        }

        [Fact]
        public void LicenceCheckRefusesAndTheProgramEndsAfterIt()
        {
            Assert.False(LicenseSetup.CheckLicense(new[] { "--license", "anything" }));

            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenleFen.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables[ProfilePaths.OverrideVariable] = StartedApp.NewTemp("renlefen-profile");
            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000), "RenleFen.exe did not end after the licence check");
                Assert.Equal(0, process.ExitCode);
                Assert.Contains("RenleFen has no licence", error);
            }
        }
    }
}
