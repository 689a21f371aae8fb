using System;
using TalnoTo.Models;

namespace TalnoTo.Models
{
    /// <summary>Environment type: production, QA or development.</summary>
    public enum EnvironmentType
    {
        Prod,
        QA,
        Dev
    }

    /// <summary>Kind of a note.</summary>
    public enum NoteType
    {
        Comment,
        ToDo,
        Advice,
        Warning
    }
}
