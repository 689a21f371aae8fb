using TalnoTo.Analysis;
using TalnoTo.Contracts;

namespace Batching
{
    /// <summary>
    /// The entry point of the statement parser, which <see cref="ScriptDocument"/> calls once per batch.
    /// The parser itself is not written yet (a later issue brings it); until then a batch parses to
    /// its root node alone: no statements, references or declarations. Offsets are relative to the
    /// batch start, as <see cref="ScriptCloner2"/> expects.
    /// </summary>
    internal sealed class ScriptParser
    {
        private readonly ScriptToken[] tokens;

        public ScriptParser(string text, int start, ScriptToken[] tokens, string dialectId, RangeWindow window)
        {
            this.tokens = tokens ?? new ScriptToken[0];
        }

        public ParseState b()
        {
            int end = tokens.Length == 0 ? 0 : tokens[tokens.Length - 1].End;
            return new ParseState
            {
                RootNode = new ScriptNode { Kind = ScriptNodeKind.Root, Start = 0, End = end },
                TokenCount = tokens.Length
            };
        }
    }
}
