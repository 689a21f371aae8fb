/*
 * Plain holder of three settable strings: Table, Generated and Custom.
 */
namespace TalnoTo.Modules.QueryExecutor
{
    public sealed class AliasRow
    {
        public string Table { get; set; }
        public string Generated { get; set; }
        public string Custom { get; set; }
    }
}
