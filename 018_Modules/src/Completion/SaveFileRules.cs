using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Completion
{
    /// <summary>Where a script file the assistant creates goes, and under which name.</summary>
    internal sealed class SavePlan
    {
        /// <summary>Why the file cannot be created; null when it can.</summary>
        public string Error { get; set; }

        public string Path { get; set; }

        public string FileName { get; set; }

        /// <summary>The name that was asked for, as asked.</summary>
        public string RequestedName { get; set; }

        /// <summary>The asked name was taken and a free one was chosen.</summary>
        public bool Renamed { get; set; }
    }

    /// <summary>
    /// The rules for a new script file: it goes into the project folder's Scripts/&lt;connection&gt;/ (or a
    /// sub-folder of it that stays inside), ends in .sql, never replaces a file, and is written as UTF-8.
    /// </summary>
    internal static class SaveFileRules
    {
        public const string ScriptsFolder = "Scripts";
        public const string Extension = ".sql";

        /// <summary>UTF-8 without a byte-order mark.</summary>
        public static readonly Encoding Utf8 = new UTF8Encoding(false);

        public static SavePlan Plan(string projectFolder, string connectionName, string fileName, string subFolder, string content)
        {
            var plan = new SavePlan { RequestedName = fileName };
            if (string.IsNullOrEmpty(projectFolder))
                return Fail(plan, "The project has no folder to save the file in.");
            if (string.IsNullOrWhiteSpace(fileName))
                return Fail(plan, "The file name is missing.");
            if (content == null)
                return Fail(plan, "The file content is missing.");

            string root = System.IO.Path.GetFullPath(System.IO.Path.Combine(projectFolder, ScriptsFolder, Clean(connectionName ?? "default")));
            string folder = root;
            if (!string.IsNullOrWhiteSpace(subFolder))
            {
                folder = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, subFolder.Trim()));
                if (!folder.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    return Fail(plan, "The folder must stay inside the connection's script folder.");
            }

            string name = Clean(System.IO.Path.GetFileName(fileName.Trim()));
            if (!name.EndsWith(Extension, StringComparison.OrdinalIgnoreCase))
                name += Extension;
            string stem = name.Substring(0, name.Length - Extension.Length);
            string chosen = name;
            for (int n = 2; File.Exists(System.IO.Path.Combine(folder, chosen)); n++)
                chosen = stem + " (" + n + ")" + Extension;

            plan.FileName = chosen;
            plan.Renamed = !string.Equals(chosen, fileName.Trim(), StringComparison.OrdinalIgnoreCase) && !string.Equals(chosen, name, StringComparison.OrdinalIgnoreCase);
            plan.Path = System.IO.Path.Combine(folder, chosen);
            return plan;
        }

        private static string Clean(string name)
        {
            char[] invalid = System.IO.Path.GetInvalidFileNameChars().Concat(new[] { ':', '*', '?', '"', '<', '>', '|', '\\', '/' }).ToArray();
            var sb = new StringBuilder();
            foreach (char c in name)
                sb.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
            string cleaned = sb.ToString().Trim().TrimEnd('.');
            return cleaned.Length == 0 ? "script" : cleaned;
        }

        private static SavePlan Fail(SavePlan plan, string error)
        {
            plan.Error = error;
            return plan;
        }
    }
}
