using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TalnoTo.CommonCode
{
    public static class ResourceBytes
    {
        /// <summary>
        /// The bytes of an embedded resource, named in full or by its end ("Assets.logo.png");
        /// null when the assembly has no such resource.
        /// </summary>
        public static byte[] Read(Assembly assembly, string name)
        {
            string found = assembly.GetManifestResourceNames().FirstOrDefault(n => n == name)
                ?? assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + name, StringComparison.OrdinalIgnoreCase));
            if (found == null)
                return null;
            using (Stream stream = assembly.GetManifestResourceStream(found))
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
