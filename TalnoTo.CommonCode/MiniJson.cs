using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.CommonCode
{
    /// <summary>
    /// JSON as plain values (execution plans): an object is a <see cref="JsonObject"/>, an array a
    /// List&lt;object&gt;, a number a long or double, then string, bool and null.
    /// </summary>
    public static class MiniJson
    {
        /// <summary>The document's value; null for null or empty text. Malformed text throws a <see cref="JsonReaderException"/>.</summary>
        public static object Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return null;
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return ToValue(JToken.ReadFrom(reader));
        }

        private static object ToValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return new JsonObject(((JObject)token).Properties().Select(p => new KeyValuePair<string, object>(p.Name, ToValue(p.Value))).ToList());
                case JTokenType.Array:
                    return token.Select(ToValue).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }

        /// <summary>A scalar as text (numbers in invariant form, true/false); null for null, objects and arrays.</summary>
        public static string AsString(object value)
        {
            switch (value)
            {
                case null:
                case JsonObject _:
                case List<object> _:
                    return null;
                case bool flag:
                    return flag ? "true" : "false";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>A parsed JSON object; keeps its members in document order.</summary>
    public class JsonObject
    {
        internal JsonObject(IReadOnlyList<KeyValuePair<string, object>> items)
        {
            Items = items;
        }

        public IReadOnlyList<KeyValuePair<string, object>> Items { get; }

        public bool Has(string key) => Items.Any(i => i.Key == key);

        private object Get(string key) => Items.FirstOrDefault(i => i.Key == key).Value;

        public JsonObject GetObject(string key) => Get(key) as JsonObject;

        public List<object> GetArray(string key) => Get(key) as List<object>;

        /// <summary>A number, or a string holding one (MySQL writes costs as strings); else null.</summary>
        public double? GetNumber(string key)
        {
            object value = Get(key);
            if (value is long || value is double)
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double parsed;
            return value is string text && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed) ? parsed : (double?)null;
        }

        /// <summary>A scalar as text, or the items of an array of scalars joined by ", " (a sort key list); else null.</summary>
        public string GetString(string key)
        {
            object value = Get(key);
            List<object> list = value as List<object>;
            if (list != null)
                return list.All(i => !(i is JsonObject) && !(i is List<object>)) ? string.Join(", ", list.Select(MiniJson.AsString)) : null;
            return MiniJson.AsString(value);
        }
    }
}
