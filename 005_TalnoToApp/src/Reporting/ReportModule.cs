/*
 * Settable holders that ReportBuilder reads when building a report; it checks or clamps each value
 * it writes. Entries in SensitiveTexts are masked as keywords in all scrubbed text. ReportModule
 * pairs a module ID with its version.
 */
using System.Collections.Generic;

namespace TalnoTo.App.Reporting
{
    public sealed class ReportModule
    {
        public string Id { get; set; }
        public string Version { get; set; }
    }

    public sealed class ReportContext
    {
        public string ProductCode { get; set; }
        public string AppVersion { get; set; }
        public string BuildId { get; set; }
        public string InstallId { get; set; }
        public string Windows { get; set; }
        public string Framework { get; set; }
        public int Dpi { get; set; }
        public int Monitors { get; set; }
        public string Locale { get; set; }
        public IList<string> EngineKinds { get; set; }
        public IList<ReportModule> Modules { get; set; }
        public IList<string> SensitiveTexts { get; set; }
    }
}
