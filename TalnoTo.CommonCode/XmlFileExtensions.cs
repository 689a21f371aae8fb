using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace TalnoTo.CommonCode
{
    public static class XmlFileExtensions
    {
        /// <summary>
        /// Reads an object written by XmlSerializer (the configuration file of earlier versions).
        /// <paramref name="type"/> null takes the TalnoTo.Models type that the root element names.
        /// A file locked by another instance is tried <paramref name="attempts"/> times, a moment apart.
        /// </summary>
        public static object DeserializeFromXmlFile(this string path, int attempts, Type type)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    using (XmlReader reader = XmlReader.Create(path))
                    {
                        reader.MoveToContent();
                        Type target = type ?? typeof(TalnoTo.Models.Configuration).Assembly.GetType("TalnoTo.Models." + reader.LocalName, true);
                        return new XmlSerializer(target).Deserialize(reader);
                    }
                }
                catch (IOException) when (attempt < attempts && File.Exists(path))
                {
                    Thread.Sleep(200);
                }
            }
        }
    }
}
