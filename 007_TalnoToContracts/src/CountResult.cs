using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>One statement's answer in a count pass: how many rows, or why there is no answer.</summary>
    public sealed class CountResult
    {
        /// <summary>The row count, or null where the provider could not produce one.</summary>
        public long? Count { get; set; }

        /// <summary>True where the count ran out of time.</summary>
        public bool TimedOut { get; set; }

        /// <summary>How a null result should be explained to the user.</summary>
        public string Message { get; set; }
    }

    /// <summary>A table's row count: how many it has, or why none could be given.</summary>
    public sealed class RowEstimate
    {
        /// <summary>
        /// A null result gives an estimate with no count and no message.
        /// </summary>
        public static RowEstimate From(CountResult result, bool exact)
        {
            if (result == null)
                return new RowEstimate();
            // A negative count is treated like a missing one. Where the result has no Message, a
            // stock text stands in.
            if (result.Count == null || result.Count.Value < 0)
                return new RowEstimate { TimedOut = result.TimedOut, Message = result.Message ?? "The database keeps no row count for this table yet." };
            // TimedOut and Message are dropped once a count exists. IsExact is false whenever
            // Count is null.
            return new RowEstimate { Count = result.Count, IsExact = exact };
        }

        /// <summary>Null where no count was produced.</summary>
        public long? Count { get; set; }

        /// <summary>True where Count is exact rather than an estimate.</summary>
        public bool IsExact { get; set; }

        /// <summary>True where producing the count ran out of time.</summary>
        public bool TimedOut { get; set; }

        public string Message { get; set; }
    }
}
