namespace Resources
{
    /// <summary>Words and texts of the script document: its default dialect, the delimiter, the batch
    /// separator, comment markers and the parse trace line.</summary>
    internal static class Keywords
    {
        // ScriptToken.ToString: "Kind@start+length".
        public static string e() => "@";
        public static string F() => "+";

        public static string f() => ";";
        public static string i() => "GO";
        public static string R() => "END";

        /// <summary>The dialect of a document created without one.</summary>
        public static string v() => TalnoTo.Analysis.DialectIds.SqlServer;

        public static string W() => "--";
        public static string aj() => "/*";
        public static string aK() => "*/";
        public static string aJ() => "WITH";

        // Parse trace line.
        public static string aF() => "parse: parsed=";
        public static string af() => " reused=";
        public static string aG() => " shifted=";
        public static string ag() => " ";
        public static string aH() => "[no window] ";
        public static string ah() => "[verbose] ";
        public static string aI() => "full=";
        public static string ai() => " windowLexes=";
    }
}
