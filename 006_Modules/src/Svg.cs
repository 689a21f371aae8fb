namespace TalnoTo.Modules.Navigator
{
    /// <summary>The navigator's icons as SVG text, one per node kind (see
    /// <see cref="NavigatorIcons"/>).</summary>
    internal static class Svg
    {
        private const string Open = "<svg xmlns='http://www.w3.org/2000/svg' viewBox='0 0 16 16'>";
        private const string Close = "</svg>";

        public const string Connection = Open + "<rect x='2' y='3' width='12' height='8' rx='1' fill='none' stroke='#4A6FA5'/><path d='M5 14h6M8 11v3' stroke='#4A6FA5'/>" + Close;
        public const string Database = Open + "<ellipse cx='8' cy='4' rx='5' ry='2' fill='#6C8EBF'/><path d='M3 4v8c0 1.1 2.2 2 5 2s5-.9 5-2V4' fill='#6C8EBF'/>" + Close;
        public const string Schema = Open + "<rect x='2' y='2' width='12' height='12' rx='2' fill='none' stroke='#8A6FB0'/><path d='M5 6h6M5 10h6' stroke='#8A6FB0'/>" + Close;
        public const string Folder = Open + "<path d='M1 4h5l1 1h8v8H1z' fill='#E8C15A'/>" + Close;
        public const string Table = Open + "<rect x='1' y='2' width='14' height='12' fill='#FFFFFF' stroke='#3C7BC4'/><path d='M1 6h14M1 10h14M6 2v12' stroke='#3C7BC4'/>" + Close;
        public const string External = Open + "<rect x='1' y='2' width='14' height='12' fill='#FFFFFF' stroke='#7F8C8D'/><path d='M1 6h14M6 2v12M9 11l4-4M10 7h3v3' stroke='#7F8C8D'/>" + Close;
        public const string View = Open + "<rect x='1' y='2' width='14' height='12' fill='#FFFFFF' stroke='#2E9E6E'/><circle cx='8' cy='8' r='2.5' fill='#2E9E6E'/>" + Close;
        public const string Sequence = Open + "<path d='M2 12h3V9h3V6h3V3h3' fill='none' stroke='#C0632B'/>" + Close;
        public const string Synonym = Open + "<path d='M2 6h10l-3-3M14 10H4l3 3' fill='none' stroke='#7F8C8D'/>" + Close;
        public const string Package = Open + "<rect x='2' y='4' width='12' height='10' fill='#D9A55B'/><path d='M2 4l2-2h8l2 2' fill='#E8C15A'/>" + Close;
        public const string Procedure = Open + "<path d='M3 3h10v10H3z' fill='none' stroke='#A0522D'/><path d='M6 6l3 2-3 2z' fill='#A0522D'/>" + Close;
        public const string Function = Open + "<path d='M10 3c-2 0-2 1-2.5 3L6 13c-.4 1-1 1-2 1M5 7h5' fill='none' stroke='#6A5ACD'/>" + Close;
        public const string Trigger = Open + "<path d='M9 1L3 9h4l-1 6 6-8H8z' fill='#E0A800'/>" + Close;
        public const string Index = Open + "<path d='M3 3h10M3 6h7M3 9h10M3 12h5' stroke='#3C7BC4'/>" + Close;
        public const string Column = Open + "<rect x='5' y='1' width='6' height='14' fill='#FFFFFF' stroke='#3C7BC4'/><path d='M5 5h6' stroke='#3C7BC4'/>" + Close;
        public const string Parameter = Open + "<path d='M4 3L1 8l3 5M12 3l3 5-3 5' fill='none' stroke='#6A5ACD'/><circle cx='8' cy='8' r='1.5' fill='#6A5ACD'/>" + Close;
        public const string Refresh = Open + "<path d='M13 8a5 5 0 1 1-1.5-3.5M13 2v3h-3' fill='none' stroke='#3C7BC4' stroke-width='1.5'/>" + Close;
    }
}
