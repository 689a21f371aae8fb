/*
 * Plain data holder pairing a line number with a message.
 */
namespace TalnoTo.Modules.QueryHistoric
{
    public sealed class ErrorRow
    {
        public int Line { get; set; }

        public string Message { get; set; }
    }
}
