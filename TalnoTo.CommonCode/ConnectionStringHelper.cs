using System.Text.RegularExpressions;

namespace TalnoTo.CommonCode
{
    public static class ConnectionStringHelper
    {
        public const string Mask = "********";

        // A password entry of a key=value connection string, its value quoted or up to the next ';'.
        private static readonly Regex PasswordEntry = new Regex(
            @"(?<head>(^|;)\s*(password|pwd|pass)\s*=\s*)(?<value>""([^""]|"""")*""|'([^']|'')*'|[^;]*)",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>The connection string with the value of every password key replaced by a mask.</summary>
        public static string MaskPassword(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return connectionString;
            return PasswordEntry.Replace(connectionString, "${head}" + Mask);
        }
    }
}
