namespace TalnoTo.App.Assistant;

/// <summary>Who a conversation turn belongs to.</summary>
internal enum TurnKind
{
    User,
    Assistant,
    /// <summary>
    /// Note turns belong to neither the user nor the assistant.
    /// </summary>
    Note,
}
