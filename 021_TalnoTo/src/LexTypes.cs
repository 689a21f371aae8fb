namespace TalnoTo.Editor
{
    /// <summary>
    /// A byte-oriented lexer: classifies <paramref name="length"/> UTF-8 bytes of
    /// <paramref name="text"/>, writing one style-class id per byte into
    /// <paramref name="styles"/> and the packed state at the end of each line into
    /// <paramref name="lineStates"/> (at most <paramref name="lineCapacity"/> entries).
    /// </summary>
    public interface ILexicalTokenizer
    {
        unsafe LexResult Lex(byte* text, int length, byte* styles, int startState, int* lineStates, int lineCapacity);
    }

    /// <summary>The outcome of one lex pass: the packed state after the last byte
    /// (see <see cref="LexState"/>) and how many line-end states were written.</summary>
    public struct LexResult
    {
        public int EndState;
        public int Lines;
    }

    /// <summary>The kind of a token the tokenizer reports to a <see cref="LexTokenBuffer"/>.
    /// Names that callers use for the same kind are equal-valued aliases.</summary>
    public enum LexTokenKind : byte
    {
        Whitespace = 0,
        Identifier = 1,
        Word = Identifier,
        Keyword = Identifier,
        Number = 2,
        String = 3,
        StringLiteral = String,
        QuotedIdentifier = 4,
        Comment = 5,
        BlockComment = Comment,
        LineComment = 6,
        Variable = 7,
        TempObject = 8,
        Operator = 9,
        Punctuation = 10,
        Comma = Punctuation,
        OpenParen = Punctuation,
        CloseParen = Punctuation,
    }

    /// <summary>Where a user keyword applies: in code, in comment text ("properties"), or both.
    /// <c>AnyCode</c> is the spelling the keywords file defaults to.</summary>
    public enum UserScope
    {
        InCode = 0,
        AnyCode = InCode,
        InProperties = 1,
        Anywhere = 2,
    }

    /// <summary>A fully resolved style: every member concrete (see <see cref="EditorTheme.Resolve"/>).</summary>
    public sealed class ResolvedStyle
    {
        public System.Drawing.Color Fore { get; set; }
        public System.Drawing.Color Back { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
    }
}
