namespace TalnoTo.Contracts
{
    public enum AssistantAction
    {
        Explain,
        Fix,
        Optimise,
        AddComments,
        Ask
    }

    public enum AssistantRangeOrigin
    {
        Statement,
        Selection,
        Script
    }

    public enum CommandScope
    {
        Global,
        Document
    }

    public enum DocumentCloseReason
    {
        User,
        ApplicationExit,
        ConnectionRemoved,
        ModuleDisabled
    }

    public enum EditorFieldKind
    {
        Active,
        Other,
        Mirror,
        Final
    }

    public enum EditorMarkerKind
    {
        Bookmark,
        Error,
        Warning,
        CurrentStatement
    }
}
