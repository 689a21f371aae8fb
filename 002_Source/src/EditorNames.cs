namespace TalnoTo.Editor.Scintilla
{
    /// <summary>Names the editor gives its controls.</summary>
    internal static class ScintillaMacros
    {
        public const string ScintillaName = "scintilla";
    }

    /// <summary>The common (standard SQL) dialect, lexed when an editor is given none.</summary>
    public static class CommonDialectClassifier
    {
        public const string DialectId = KeywordsFile.AnsiDialect;
    }

    /// <summary>Class names, theme keys and trace texts the editor uses.</summary>
    internal static class ResourceStrings
    {
        public static string CommentClassName() => TokenClassRegistry.CommentBlock;

        public static string LineCommentClassName() => TokenClassRegistry.CommentLine;

        public static string StringClassName() => TokenClassRegistry.String;

        public static string QuotedClassName() => TokenClassRegistry.IdentifierQuoted;

        /// <summary>The chrome color of the caret line.</summary>
        public static string CaretLineColorKey() => EditorTheme.CurrentLine;

        public static string SetFoldRegionsTrace() => "ScintillaEditor.SetFoldRegions";

        public static string KeepViewTrace() => "ScintillaEditor.KeepView";
    }
}
