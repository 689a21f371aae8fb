/*
 * Switches automatic database lookups off for a while once three of the last five recorded queries
 * ran over, and back on when Allowed is called at or after RetryAt. A trip that recurs within five
 * queries of a retry lengthens the pause through Delays, and Reset returns to the initial state.
 */
namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Decides, for automatic popups only, whether the database should be used
    /// right now.
    /// </summary>
    public sealed class AutoBudget
    {
        private readonly Queue<bool> history = new Queue<bool>();
        /// <summary>
        /// int.MaxValue means no retry since construction or Reset, so Record never increments it
        /// and a trip then uses the first delay.
        /// </summary>
        private int total = int.MaxValue;

        public static readonly TimeSpan[] Delays = { TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(60), TimeSpan.FromMinutes(5) };

        private int index;

        public bool Off
        {
            get;
            private set;
        }

        public DateTime RetryAt
        {
            get;
            private set;
        }

        public TimeSpan LastDelay { get { return Delays[index]; } }

        /// <summary>May an automatic popup run now?</summary>
        public bool Allowed(DateTime now)
        {
            if (!Off)
            {
                return true;
            }
            if (now < RetryAt)
            {
                return false;
            }
            // Counting restarts at zero here so Record can spot a trip that comes within five
            // queries of this retry.
            Off = false;
            history.Clear();
            total = 0;
            return true;
        }

        /// <summary>Record one query and return true if this call stopped auto-querying.</summary>
        public bool Record(bool over, DateTime now)
        {
            if (total < int.MaxValue)
            {
                total++;
            }
            // Once more than five queries have passed since a retry, a query that did not run
            // over, with no overs in the window, drops the escalation back to the first delay.
            if (total > 5 && !Off && index != 0 && !over
                && history.Count(c => c) == 0)
            {
                index = 0;
            }
            history.Enqueue(over);
            while (history.Count > 5)
            {
                history.Dequeue();
            }
            if (Off || history.Count < 3 || history.Count(c => c) < 3)
            {
                return false;
            }
            // Example: after a 20-second pause, three overs in the next three queries leave total
            // at 3, so index goes to 1 and the pause to 60 seconds.
            index = total <= 5 ? Math.Min(index + 1, Delays.Length - 1) : 0;
            Off = true;
            RetryAt = now + Delays[index];
            return true;
        }

        public void Reset()
        {
            Off = false;
            index = 0;
            total = int.MaxValue;
            history.Clear();
        }
    }
}
