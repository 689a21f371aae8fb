using System.Text.RegularExpressions;

namespace TalnoTo.Mcp
{
    /// <summary>Blanks out what looks like a credential: passwords and keys in connection strings,
    /// JSON, SQL and URLs, and bearer tokens.</summary>
    public static class McpScrubber
    {
        public const string Mask = "***";

        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Compiled;
        private const string Secret = @"(?:password|passwd|pwd|secret|client[_-]?secret|api[_-]?key|access[_-]?key|(?:access|auth|refresh)?[_-]?token)";

        private static readonly Regex Assignment = new Regex(@"(?<k>\b" + Secret + @"\s*=\s*)(?:""[^""]*""|'[^']*'|[^;\s,&""']+)", Options);
        private static readonly Regex JsonMember = new Regex(@"(?<k>""" + Secret + @"""\s*:\s*)""(?:[^""\\]|\\.)*""", Options);
        private static readonly Regex Bearer = new Regex(@"(?<k>\bBearer\s+)[A-Za-z0-9\-._~+/]+=*", Options);
        private static readonly Regex UrlPassword = new Regex(@"(?<k>\b[a-z][a-z0-9+.\-]*://[^:/@\s]+:)[^@/\s]+(?=@)", Options);
        private static readonly Regex SqlPassword = new Regex(@"(?<k>\b(?:IDENTIFIED\s+BY|PASSWORD)(?:\s+|\s*\(\s*))'(?:[^']|'')*'", Options);
        private static readonly Regex ApiKey = new Regex(@"\bsk-[A-Za-z0-9_\-]{20,}", Options);

        public static string Scrub(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            text = JsonMember.Replace(text, "${k}\"" + Mask + "\"");
            text = Assignment.Replace(text, "${k}" + Mask);
            text = Bearer.Replace(text, "${k}" + Mask);
            text = UrlPassword.Replace(text, "${k}" + Mask);
            text = SqlPassword.Replace(text, "${k}'" + Mask + "'");
            return ApiKey.Replace(text, Mask);
        }
    }
}
