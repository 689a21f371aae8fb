namespace TalnoTo.App.Assistant;

/// <summary>Who a chat bubble belongs to.</summary>
internal enum BubbleKind
{
    User,
    Assistant,
    Note,
    Error = Note,
}
