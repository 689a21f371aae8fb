using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// Named engine options of a table, column or item, as text. Keys ignore case; setting a
    /// value to null removes the option.
    /// </summary>
    public sealed class OptionBag : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public int Count
        {
            get { return values.Count; }
        }

        public string Get(string key)
        {
            string value;
            return key != null && values.TryGetValue(key, out value) ? value : null;
        }

        public void Set(string key, string value)
        {
            if (value == null)
                values.Remove(key);
            else
                values[key] = value;
        }

        /// <summary>The option read as a flag: "true"/"false", "1"/"0", "yes"/"no"; otherwise the fallback.</summary>
        public bool GetBool(string key, bool fallback)
        {
            var text = Get(key);
            if (text == null)
                return fallback;
            text = text.Trim();
            if (text == "1" || text.Equals("yes", StringComparison.OrdinalIgnoreCase))
                return true;
            if (text == "0" || text.Equals("no", StringComparison.OrdinalIgnoreCase))
                return false;
            bool flag;
            return bool.TryParse(text, out flag) ? flag : fallback;
        }

        public void SetBool(string key, bool? value)
        {
            Set(key, value.HasValue ? (value.Value ? "true" : "false") : null);
        }

        /// <summary>The same keys with the same values.</summary>
        public bool SameAs(OptionBag other)
        {
            if (other == null)
                return values.Count == 0;
            return values.Count == other.values.Count
                && values.All(pair => string.Equals(other.Get(pair.Key), pair.Value, StringComparison.Ordinal));
        }

        internal void CopyFrom(OptionBag other)
        {
            foreach (var pair in other.values)
                values[pair.Key] = pair.Value;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
