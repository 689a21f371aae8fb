using System.Threading.Tasks;

namespace TalnoTo.App.ReportSending;

/// <summary>
/// One way of delivering a report: it receives the exact JSON line the sender
/// wrote and reports whether the message was accepted. This is the only seam
/// between the sender and the delivery mechanism.
/// </summary>
public interface IReportTransport
{
    /// <summary>
    /// One call per report line; whether it was accepted comes back in the result.
    /// </summary>
    Task<ReportSendResult> SendAsync(string json);
}
