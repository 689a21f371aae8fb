/*
 * A mutable struct of three ints and a string; assignment copies all four fields.
 */
namespace Completion
{
    internal struct ParseSpan
    {
        public int Start;

        public int Length;

        public string Text;

        public int Caret;
    }
}
