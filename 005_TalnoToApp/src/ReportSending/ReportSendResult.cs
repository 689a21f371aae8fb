namespace TalnoTo.App.ReportSending
{
    /// <summary>Outcome of sending one report. ReferenceId is
    /// returned only when the server accepted the submission.</summary>
    public sealed class ReportSendResult
    {
        /// <summary>
        /// Test Ok first; ReferenceId carries nothing on failure.
        /// </summary>
        public bool Ok { get; set; }
        public string ReferenceId { get; set; }
        public string Error { get; set; }
    }
}
