using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace TalnoTo.CommonCode
{
    /// <summary>Reads and writes one object as a JSON file.</summary>
    public static class JsonFile
    {
        /// <summary>The object in the file; null when the file is empty.</summary>
        public static T Read<T>(string path)
        {
            // Date-like strings stay strings; typed DateTime members still convert.
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path, Encoding.UTF8), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        /// <summary>Writes the object through a temporary file, so a failed write never leaves half a file.</summary>
        public static void Write(string path, object value)
        {
            string full = Path.GetFullPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            string temp = full + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(value, Formatting.Indented), new UTF8Encoding(false));
            if (File.Exists(full))
                File.Replace(temp, full, null);
            else
                File.Move(temp, full);
        }
    }
}
