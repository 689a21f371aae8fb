/*
 * Plain data holders describing a keyword help entry's parameters and its example queries, with no
 * behaviour of their own.
 */
namespace TalnoTo.Modules.QueryExecutor.KeywordHelp
{
    public sealed class HelpParameter
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public bool Optional { get; set; }
        public string Text { get; set; }
    }

    public sealed class HelpExample
    {
        /// <summary>
        /// Expected values for Status; Status is a plain string, and nothing here checks it against
        /// these values.
        /// </summary>
        public const string Pending = "pending";
        public const string Verified = "verified";
        public const string NotExecuted = "not-executed";

        public string Sql { get; set; }
        public string Result { get; set; }
        public string Status { get; set; }
        public string Server { get; set; }
        public string Date { get; set; }
        public string Reason { get; set; }
    }
}
