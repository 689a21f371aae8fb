namespace TalnoTo.App.Assistant;

/// <summary>Which of the support program's messages this is.</summary>
public enum AssistantEventKind
{
    /// <summary>Start-up information sent when the helper is ready.</summary>
    Init,

    /// <summary>A small changed text while a reply is still forming.</summary>
    TextDelta,

    /// <summary>A full assistant message that may contain reasoning, text, or tools.</summary>
    AssistantMessage,

    /// <summary>A request to use one of Claude's tools.</summary>
    ToolUse,

    /// <summary>The result returned for an earlier tool request.</summary>
    ToolResult,

    /// <summary>The final answer at the end of a turn.</summary>
    TurnResult,

    /// <summary>An answer to one of our requests.</summary>
    ControlResponse,

    /// <summary>A message the chat ignores.</summary>
    Ignored,

    /// <summary>A line the program could not read.</summary>
    Garbage,

    /// <summary>A line was too long to accept safely.</summary>
    LineTooLong,

    /// <summary>A read took longer than allowed.</summary>
    Hung,
}
