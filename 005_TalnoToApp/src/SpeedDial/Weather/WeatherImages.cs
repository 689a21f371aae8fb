/*
 * Loads a card icon from the assembly's embedded bytes on first request and keeps it in a
 * process-wide dictionary, so later calls with the same name return the same Image instance.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using App.Strings;

namespace TalnoTo.App.SpeedDial.Weather
{
    /// <summary>
    /// The card's icons, loaded from the assembly's resources and cached by name.
    /// </summary>
    public static class WeatherImages
    {
        private static readonly Dictionary<string, Image> Cache = new Dictionary<string, Image>();

        public static Image Get(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // The whole lookup and load run under the lock, so two callers asking for the same new
            // name at once load it only once.
            lock (Cache)
            {
                Image cached;
                if (Cache.TryGetValue(name, out cached)) return cached;
                var bytes = CommonCode.ResourceBytes.Read(typeof(WeatherImages).Assembly, StringTable.Text277() + name + StringTable.Text278());
                if (bytes != null)
                {
                    using (var stream = new MemoryStream(bytes))
                    using (var source = Image.FromStream(stream))
                        cached = new Bitmap(source); // detach from the stream before it closes
                }
                // A null result for a missing resource is cached too, so that resource is not read
                // again on later calls.
                Cache[name] = cached;
                return cached;
            }
        }
    }
}
