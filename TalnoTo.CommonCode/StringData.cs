using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace TalnoTo.CommonCode
{
    /// <summary>
    /// Reads a string table's texts: an embedded UTF-8 resource of "N&lt;TAB&gt;text" lines with
    /// \n, \r, \t and \\ escaped.
    /// </summary>
    public static class StringData
    {
        /// <summary>
        /// The entries of the resource (number → unescaped text; a later line for the same number
        /// wins); lines without a number and a tab are skipped. Null when the assembly has no such resource.
        /// </summary>
        public static Dictionary<int, string> Read(Assembly assembly, string resourceName)
        {
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    return null;
                Dictionary<int, string> entries = new Dictionary<int, string>();
                using (StreamReader reader = new StreamReader(stream, new UTF8Encoding(false)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0 && int.TryParse(line.Substring(0, tab), NumberStyles.None, CultureInfo.InvariantCulture, out int number))
                            entries[number] = Unescape(line.Substring(tab + 1));
                    }
                }
                return entries;
            }
        }

        private static string Unescape(string text)
        {
            if (text.IndexOf('\\') < 0)
                return text;
            StringBuilder builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    builder.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next == 'r' ? '\r' : next);
                }
                else
                    builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
