using System;
using TalnoTo.Models;

namespace TalnoTo.Models
{
    // "Alias = Member" is another caller's name for Member. Where aliases stand before their member,
    // the order is deliberate: Enum.ToString and StringEnumConverter binary-search the values in
    // declaration order, and this order makes them land on the member's own name.

    /// <summary>Environment type: production, QA or development.</summary>
    public enum EnvironmentType
    {
        Production = Prod, Prod = 0, Global = Prod,
        Qa = QA, QA = 1, Test = QA, UAT = QA,
        Dev = 2, Development = Dev,
        None
    }

    /// <summary>Kind of a note.</summary>
    public enum NoteType
    {
        Comment,
        ToDo,
        Advice, Sql = Advice,
        Warning
    }
}
