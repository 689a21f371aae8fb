using System;
using System.IO;

namespace TalnoTo.CommonCode
{
    /// <summary>
    /// The profile folder that holds the user's settings, logs and registries, and the files in it.
    /// The environment variable RENLEFEN_PROFILE, when set, replaces the default folder.
    /// </summary>
    public static class ProfilePaths
    {
        public const string OverrideVariable = "RENLEFEN_PROFILE";

        /// <summary>True when RENLEFEN_PROFILE chooses the root.</summary>
        public static bool IsOverridden => !string.IsNullOrWhiteSpace(Environment.GetEnvironmentVariable(OverrideVariable));

        /// <summary>The profile root, without touching the disk.</summary>
        public static string ResolveRoot()
        {
            string root = Environment.GetEnvironmentVariable(OverrideVariable);
            if (string.IsNullOrWhiteSpace(root))
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenleFen");
            return Path.GetFullPath(Environment.ExpandEnvironmentVariables(root.Trim().Trim('"')));
        }

        /// <summary>The profile root, created and checked for writing; throws <see cref="ProfileFolderException"/> when it cannot be used.</summary>
        public static string EnsureRoot()
        {
            string root = null;
            try
            {
                root = ResolveRoot();
                Directory.CreateDirectory(root);
                string probe = Path.Combine(root, ".write-test-" + Guid.NewGuid().ToString("N"));
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return root;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                throw new ProfileFolderException("The settings folder '" + (root ?? Environment.GetEnvironmentVariable(OverrideVariable)) + "' cannot be used: " + ex.Message
                    + (IsOverridden ? " Check the " + OverrideVariable + " environment variable." : string.Empty), ex);
            }
        }

        /// <summary>The configuration file of earlier versions (XML), migrated into the settings store.</summary>
        public static string ConfigurationFile(string root) => Path.Combine(root, "Configuration.xml");

        public static string SessionFile(string root) => Path.Combine(root, "session.json");

        public static string LogsFolder(string root) => Path.Combine(root, "Logs");

        public static string KeyBindingsFile(string root) => Path.Combine(root, "keybindings.json");

        public static string ProjectsRegistryFile(string root) => Path.Combine(root, "projects.json");

        public static string UserKeywordsFile(string root) => Path.Combine(root, "keywords.user.json");

        public static string EditorThemesFolder(string root) => Path.Combine(root, "EditorThemes");

        /// <summary>The folder of the settings stores (one JSON file per owner).</summary>
        public static string SettingsFolder(string root) => Path.Combine(root, "Settings");
    }

    /// <summary>The profile folder cannot be created or written; the message is meant for the user.</summary>
    public class ProfileFolderException : Exception
    {
        public ProfileFolderException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
