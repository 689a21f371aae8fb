using System;

namespace TalnoTo.History;

/// <summary>
/// A saved-results file belongs to another Windows user or to another project,
/// or it cannot be read at all. The message is meant to be shown to the person.
/// </summary>
public sealed class HistoryAccessException : Exception
{
    public HistoryAccessException(string message) : base(message) { }

    public HistoryAccessException(string message, Exception inner) : base(message, inner) { }
}
