using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TalnoTo.CommonCode
{
    /// <summary>
    /// Key/value settings kept in one JSON file. Every change is written at once. A file that
    /// cannot be read is set aside (".unreadable") and reported through <see cref="Notice"/>.
    /// </summary>
    public class SettingsStore
    {
        private readonly object gate = new object();
        private JObject values = new JObject();

        public SettingsStore(string path)
        {
            Path = path;
            lock (gate)
                Load();
        }

        /// <summary>The settings file.</summary>
        public string Path { get; }

        /// <summary>Raised with the key whose value changed (by a set, a removal or a reload).</summary>
        public event EventHandler<string> Changed;

        /// <summary>Raised with a sentence for the user when the file could not be read.</summary>
        public event EventHandler<string> Notice;

        /// <summary>The last sentence reported through <see cref="Notice"/>, or null.</summary>
        public string LastNotice { get; private set; }

        /// <summary>The stored value, or <paramref name="fallback"/> when none is stored or it does not convert.</summary>
        public T Get<T>(string key, T fallback)
        {
            JToken token;
            if (!TryGetToken(key, out token))
                return fallback;
            try
            {
                return token.ToObject<T>();
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        public bool TryGetToken(string key, out JToken token)
        {
            lock (gate)
            {
                JToken found;
                token = values.TryGetValue(key, out found) ? found.DeepClone() : null;
                return token != null;
            }
        }

        public bool Contains(string key)
        {
            lock (gate)
                return values.ContainsKey(key);
        }

        public void Set(string key, object value)
        {
            JToken token = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            lock (gate)
            {
                JToken old;
                if (values.TryGetValue(key, out old) && JToken.DeepEquals(old, token))
                    return;
                values[key] = token;
                Save();
            }
            Changed?.Invoke(this, key);
        }

        public void Remove(string key)
        {
            lock (gate)
            {
                if (!values.Remove(key))
                    return;
                Save();
            }
            Changed?.Invoke(this, key);
        }

        /// <summary>Reads the file again; keys whose value differs raise <see cref="Changed"/>.</summary>
        public void Reload()
        {
            List<string> changed;
            string notice;
            lock (gate)
            {
                JObject before = values;
                notice = Load();
                changed = before.Properties().Select(p => p.Name).Union(values.Properties().Select(p => p.Name))
                    .Where(k => !JToken.DeepEquals(before[k], values[k])).ToList();
            }
            if (notice != null)
                Notice?.Invoke(this, notice);
            foreach (string key in changed)
                Changed?.Invoke(this, key);
        }

        // Missing file: no values. Unreadable file: set aside; the values in memory stay and are written
        // in its place. Returns the sentence for the user, or null. Called under the gate.
        private string Load()
        {
            if (!File.Exists(Path))
            {
                values = new JObject();
                return null;
            }
            try
            {
                values = JsonFile.Read<JObject>(Path) ?? new JObject();
                return null;
            }
            catch (Newtonsoft.Json.JsonException ex)
            {
                string aside = Path + ".unreadable";
                if (File.Exists(aside))
                    File.Delete(aside);
                File.Move(Path, aside);
                Save();
                LastNotice = "The settings file '" + Path + "' could not be read (" + ex.Message + "); it was kept as '" + aside + "' and the settings in use were written in its place.";
                return LastNotice;
            }
        }

        private void Save()
        {
            JsonFile.Write(Path, values);
        }
    }
}
