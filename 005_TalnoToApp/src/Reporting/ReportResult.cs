/*
 * Holds a finished report's JSON, signature, byte count and shortened flag.
 */
namespace TalnoTo.App.Reporting
{
    public sealed class ReportResult
    {
        public string Json { get; set; }
        public string Signature { get; set; }
        public int Bytes { get; set; }
        public bool Shortened { get; set; }
    }
}
