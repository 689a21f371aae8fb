namespace TalnoTo.Modules.QueryExecutor.Formatting
{
    // The formatter's enums, missing in the first commit, written from SqlLexer, the two
    // SqlFormatter files and 018's ConnectionFormatSettings.

    /// <summary>Keyword case of the formatted text: Keep leaves every word as typed.</summary>
    public enum FormatCase
    {
        Keep,
        Preserve = Keep,
        Upper,
        Lower
    }
}

namespace SqlFormatting
{
    /// <summary>The kind of a lexed SQL token. Raw is the unterminated rest of the text
    /// (an open string, quoted name or block comment); Command a whole client line (GO,
    /// DELIMITER, a lone '/').</summary>
    internal enum FKind
    {
        Word,
        Number,
        String,
        Quoted,
        Variable,
        Operator,
        Punct,
        LineComment,
        BlockComment,
        Terminator,
        Command,
        Raw
    }
}
