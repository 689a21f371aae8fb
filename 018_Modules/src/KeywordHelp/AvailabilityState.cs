/*
 * Two public enums; each first member is zero, so the defaults are Unknown and Added.
 */
namespace TalnoTo.Modules.QueryExecutor.KeywordHelp
{
    public enum AvailabilityState
    {
        Unknown,
        Available,
        NotAvailable
    }

    public enum PinResult
    {
        Added,
        Selected,
        Full,
        NoEntry
    }
}
