using System;
using System.Linq;
using System.Text;

namespace TalnoTo.CommonCode
{
    /// <summary>
    /// Turns a name (a connection name) into a folder name that is valid on Windows and Unix alike,
    /// so two names that land in the same folder can be told apart before it happens.
    /// </summary>
    public static class FolderNameRule
    {
        // Windows' set, which includes both path separators.
        private static readonly char[] Invalid = "<>:\"/\\|?*".ToCharArray();

        private static readonly string[] Reserved =
        {
            "CON", "PRN", "AUX", "NUL", "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "COM7", "COM8", "COM9",
            "LPT1", "LPT2", "LPT3", "LPT4", "LPT5", "LPT6", "LPT7", "LPT8", "LPT9"
        };

        public static string Sanitize(string name)
        {
            StringBuilder text = new StringBuilder();
            foreach (char c in (name ?? string.Empty).Trim())
                text.Append(c < 32 || Invalid.Contains(c) ? '_' : c);
            string result = text.ToString().TrimEnd('.', ' ');
            if (result.Length == 0)
                return "_";
            string stem = result.Split('.')[0];
            return Reserved.Contains(stem, StringComparer.OrdinalIgnoreCase) ? "_" + result : result;
        }

        /// <summary>True when both names give the same folder (case does not count: Windows folders ignore it).</summary>
        public static bool SameFolder(string a, string b)
        {
            return string.Equals(Sanitize(a), Sanitize(b), StringComparison.OrdinalIgnoreCase);
        }
    }
}
