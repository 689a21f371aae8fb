namespace Completion
{
    internal struct ParseSpan
    {
        public int StartOffset;

        public int EndOffset;

        public string DictionaryName;

        public int Line;
    }
}
