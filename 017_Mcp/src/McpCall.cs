using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.Mcp
{
    /// <summary>One tools/call request: the tool's name, its arguments, and the audit notes the
    /// tool writes while it runs (keys in <see cref="McpAuditKey"/>).</summary>
    public sealed class McpCall
    {
        public string Name { get; set; }

        public JObject Arguments { get; set; } = new JObject();

        public IDictionary<string, string> Notes { get; } = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>The argument as text; null when it is missing or JSON null.</summary>
        public string GetString(string key)
        {
            JToken value = Arguments == null ? null : Arguments[key];
            if (value == null || value.Type == JTokenType.Null) return null;
            return value is JValue plain
                ? Convert.ToString(plain.Value, CultureInfo.InvariantCulture)
                : value.ToString(Formatting.None);
        }
    }
}
