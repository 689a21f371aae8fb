/*
 * Sorts a batch of statements into read-only and changing ones and builds one localized summary
 * from the results for each statement. RiskVerdict collects StatementRisk entries, and Reason
 * picks a message for one of four cases: empty, all read-only, a single change, or a mixed batch.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.Analysis
{
    public sealed class StatementRisk
    {
        public bool   IsReadOnly { get; set; }
        public string Verb       { get; set; }
        public string Reason     { get; set; }
        public string Text       { get; set; }
    }

    public sealed class RiskVerdict
    {
        /// <summary>
        /// The empty default lets Count and the LINQ calls work before a list is assigned.
        /// </summary>
        public IReadOnlyList<StatementRisk> Statements { get; set; } = new StatementRisk[0];

        /// <summary>True when there are no statements to run.</summary>
        public bool NothingToRun { get { return Statements.Count == 0; } }

        public string Reason
        {
            get
            {
                if (NothingToRun)            return Localization.DialectIds.RiskRunNothing();
                if (IsReadOnly)              return Statements.Count == 1
                                                    ? Localization.DialectIds.RiskReadOnlyOne()
                                                    : Statements.Count + Localization.DialectIds.RiskReadOnlyMany();

                // This line is reached only when some statement changes data, because the
                // IsReadOnly check returned earlier otherwise, so First finds a match.
                var first = Statements.First(s => !s.IsReadOnly);
                if (Statements.Count == 1)   return first.Reason;
                // This counts the read-only statements. For example, 3 statements with 2 changes
                // gives others = 1.
                int others = Statements.Count - ChangeCount;
                return Statements.Count + Localization.DialectIds.RiskStmts()
                     + (others == 1 ? Localization.DialectIds.RiskCountAlso1()
                        : others == 0 ? Localization.DialectIds.RiskCountAlsoNone()
                                    : others + Localization.DialectIds.RiskCountAlso1Many())
                     + Localization.DialectIds.RiskReadOnly()
                     + first.Reason;
            }
        }

        /// <summary>
        /// An empty batch counts as not read-only, so Reason relies on checking NothingToRun first.
        /// </summary>
        public bool IsReadOnly => Statements.Count > 0 && Statements.All(b => b.IsReadOnly);
        public int  ChangeCount => Statements.Count(b => !b.IsReadOnly);
    }
}
