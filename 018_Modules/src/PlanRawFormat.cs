using System;
using System.Text;
using System.Xml.Linq;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>Pretty-printers for saved-plan XML and JSON.</summary>
    public static class PlanRawFormat
    {
        /// <summary>Pretty-prints by <paramref name="format"/> (xml / json); returns the
        /// raw text unchanged when it is empty or won't parse.</summary>
        public static String Pretty(String raw, String format)
        {
            // A null input comes back as an empty string, so callers always get a non-null result.
            if (String.IsNullOrEmpty(raw)) return raw ?? String.Empty;
            // Any parse error is swallowed and the raw text is returned, as is any format other
            // than xml or json.
            try
            {
                if (String.Equals(format, "xml", StringComparison.OrdinalIgnoreCase))
                    return XDocument.Parse(raw).ToString();   // indented XML
                if (String.Equals(format, "json", StringComparison.OrdinalIgnoreCase))
                    return Json(raw);
            }
            catch (Exception)
            {
                // fall through to the raw text
            }
            return raw;
        }

        /// <summary>A small string-aware JSON indenter. Tracks strings (with backslash
        /// escapes) so braces in values are left alone, and keeps empty containers
        /// ({} []) on one line.</summary>
        public static String Json(String json)
        {
            StringBuilder sb = new StringBuilder(json.Length * 2);
            Int32 depth = 0;
            Boolean inString = false;

            for (Int32 i = 0; i < json.Length; i++)
            {
                Char c = json[i];

                if (inString)
                {
                    sb.Append(c);
                    if (c == '\\' && i + 1 < json.Length)
                    {
                        // An escaped quote is copied here without ending the string, so "a\"b"
                        // stays one value. A backslash that ends the input is copied alone.
                        sb.Append(json[++i]);   // copy escaped char verbatim
                    }
                    else if (c == '"')
                    {
                        inString = false;
                    }
                    continue;
                }

                switch (c)
                {
                    case '"':
                        inString = true;
                        sb.Append(c);
                        break;
                    case '{':
                    case '[':
                        // Skips whitespace, so "[ ]" and "{ }" come out as "[]" and "{}". Setting
                        // i to the closer keeps the close case from seeing it, and depth does not
                        // change.
                        Int32 next = i + 1;     // keep empty containers compact
                        while (next < json.Length && Char.IsWhiteSpace(json[next])) next++;
                        if (next < json.Length && (json[next] == '}' || json[next] == ']'))
                        {
                            sb.Append(c).Append(json[next]);
                            i = next;
                        }
                        else
                        {
                            sb.Append(c);
                            depth++;
                            AppendIndent(sb, depth);
                        }
                        break;
                    case '}':
                    case ']':
                        // Clamped at zero so a stray closer cannot produce a negative count for
                        // Append(' ', n), which would throw.
                        depth = Math.Max(0, depth - 1);
                        AppendIndent(sb, depth);
                        sb.Append(c);
                        break;
                    case ',':
                        sb.Append(c);
                        AppendIndent(sb, depth);
                        break;
                    case ':':
                        sb.Append(": ");
                        break;
                    default:
                        // Only whitespace outside strings reaches here. Whitespace inside strings
                        // is kept by the branch above.
                        if (!Char.IsWhiteSpace(c)) sb.Append(c);   // drop the original whitespace
                        break;
                }
            }

            return sb.ToString();
        }

        private static void AppendIndent(StringBuilder sb, Int32 depth)
        {
            // Two spaces per level, so depth 3 gives six spaces.
            sb.Append(Environment.NewLine).Append(' ', depth * 2);
        }
    }
}
