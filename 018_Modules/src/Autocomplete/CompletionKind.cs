/*
 * Public enums for completion kinds, triggers, ordering and opening modes, an internal token enum,
 * and an interface that reports a rank for a key. Every enum counts from zero, and alias members
 * such as Identifier share their target's value.
 */
namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    public enum CompletionKind
    {
        Keyword,
        Function,
        DataType,
        Schema,
        Table,
        View,
        Column,
        Procedure,
        Cte,
        Variable,
        TempTable,
        Join,
        ExpandStar,
        TableFunction,
        Snippet
    }

    public enum CompletionTrigger
    {
        CtrlSpace,
        Dot,
        Space,
        At,
        Hash,
        Typing
    }

    public interface IRecentItems
    {
        bool TryGetRank(string key, out int rank);
    }

    public enum OnOrder
    {
        NewTableFirst,
        /// <summary>
        /// Equal to NewTableFirst (0), so ExistingTableFirst gets 1.
        /// </summary>
        SelfFirst = NewTableFirst,
        ExistingTableFirst
    }

    public enum OpeningMode
    {
        Manual,
        Automatic,
        Both
    }

    internal enum TokenKind
    {
        Word,
        Identifier = Word,
        Number,
        String,
        Quoted,
        Variable,
        Temp,
        Punct,
        Operator,
        Comment
    }
}
