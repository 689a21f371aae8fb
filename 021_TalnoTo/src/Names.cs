namespace TalnoTo.Editor
{
    /// <summary>Dialect ids the editor knows (the ids of Contracts SqlDialectIdentifiers).</summary>
    public static class Dialect
    {
        public const string TSQL = "tsql";
    }

    /// <summary>Keyword file names and the dialect ids that own one.</summary>
    public static class KeywordsFile
    {
        /// <summary>The standard (common) dialect, derived from the PL/SQL set.</summary>
        public const string AnsiDialect = "ansi";
        public const string MariadbDialect = "mariadb";
        public const string PostgresDialect = "postgresql";
        public const string PlSqlResourceName = "editor-keywords.plsql.json";
    }

    /// <summary>The token classes the tokenizer writes (names in <see cref="TokenClassRegistry"/>).</summary>
    public static class Token
    {
        public const string WhiteSpace = TokenClassRegistry.Default;
        public const string DashComment = TokenClassRegistry.CommentLine;
        public const string Comment = TokenClassRegistry.CommentBlock;
        public const string String = TokenClassRegistry.String;
        public const string Number = TokenClassRegistry.Number;
        /// <summary>A word that no keyword list knows: a plain identifier.</summary>
        public const string Identifier = TokenClassRegistry.Identifier;
        public const string QuotedIdentifier = TokenClassRegistry.IdentifierQuoted;
        public const string Variable = TokenClassRegistry.Variable;
        public const string TempObject = TokenClassRegistry.VariableTemp;
        public const string Operator = TokenClassRegistry.Operator;
        public const string Comparison = TokenClassRegistry.OperatorComparison;
        public const string Punctuation = TokenClassRegistry.Punctuation;
        /// <summary>"-- tag:" at the start of a line comment.</summary>
        public const string CommentTag = TokenClassRegistry.DirectiveName;
        /// <summary>The rest of the line after a comment tag.</summary>
        public const string CommentTagValue = TokenClassRegistry.DirectiveValue;
        /// <summary>A flagged word inside a line comment.</summary>
        public const string CommentWord = TokenClassRegistry.FlagUser;
    }

    /// <summary>Class ids a keyword set refers to (names in <see cref="TokenClassRegistry"/>).</summary>
    public static class ClassIds
    {
        /// <summary>The class of a directive (a comment tag).</summary>
        public const string Directive = TokenClassRegistry.DirectiveName;
        /// <summary>The class of a directive's value.</summary>
        public const string DirectiveValue = TokenClassRegistry.DirectiveValue;
        /// <summary>The class of the keyword file's flags (words inside comments).</summary>
        public const string Flag = TokenClassRegistry.FlagUser;

        // The PL/SQL-only classes, which the derived standard set leaves out.
        public const string OptionSession = TokenClassRegistry.OptionSession;
        public const string KeywordDebug = TokenClassRegistry.KeywordDebug;
        public const string ObjectSystem = TokenClassRegistry.ObjectSystem;
    }

    /// <summary>Class keys of a keywords file that the analysis reads.</summary>
    public static class KeywordClasses
    {
        public const string AggregateFunction = TokenClassRegistry.FunctionAggregate;
        public const string AnalyticOrOlap = "Function.Analytic";
        public const string BuiltinFunctionPrefix = "Function.";
        public const string Constants = "Constant";
        public const string DateTimeFunction = "Function.DateTime";
        public const string ConversionFunction = "Function.Conversion";
        public const string PseudoColumn = "PseudoColumn";
    }

    /// <summary>Names the .xshd converter uses: the xshd default element and the native classes
    /// it styles (names in <see cref="TokenClassRegistry"/>).</summary>
    public static class Cl
    {
        public const string Default = TokenClassRegistry.Default;
        public const string Identifier = TokenClassRegistry.Identifier;
        public const string ObjectColumn = TokenClassRegistry.ObjectColumn;
        public const string ObjectTable = TokenClassRegistry.ObjectTable;
        public const string FlagUser = TokenClassRegistry.FlagUser;

        // Classes that no xshd color maps to, given a hue rotation of the default foreground.
        public const string KeywordAction = TokenClassRegistry.KeywordAction;
        public const string KeywordDestructive = TokenClassRegistry.KeywordDestructive;
        public const string KeywordTransaction = TokenClassRegistry.KeywordTransaction;
        public const string KeywordJoin = TokenClassRegistry.KeywordJoin;
        public const string KeywordAlias = TokenClassRegistry.KeywordAlias;
        public const string KeywordObject = TokenClassRegistry.KeywordObject;
        public const string KeywordFlowControl = TokenClassRegistry.KeywordFlowControl;
        public const string KeywordDeclarative = TokenClassRegistry.KeywordDeclarative;
        public const string KeywordCursor = TokenClassRegistry.KeywordCursor;
        public const string FunctionAggregate = TokenClassRegistry.FunctionAggregate;
        public const string DataType = TokenClassRegistry.DataType;
    }

    /// <summary>The JSON keys of a theme file (see <see cref="EditorTheme.Parse"/>).</summary>
    public static class ChromeThemeKeys
    {
        public const string Name = "name";
        public const string Author = "author";
        public const string Description = "description";
        public const string Appearance = "appearance";

        public static class AppearanceValues
        {
            public const string Dark = "dark";
            public const string Light = "light";
        }

        public static class Sections
        {
            public const string Chrome = "chrome";
            public const string Styles = "styles";
        }

        public static class StyleProperty
        {
            public const string fore = "fore";
            public const string back = "back";
            public const string bold = "bold";
            public const string italic = "italic";
            public const string underline = "underline";
            public const string derived = "derived";
        }
    }

    /// <summary>User-visible texts of the editor assembly.</summary>
    public static class LocalizedStrings
    {
        public const string DefaultThemeName = "Untitled theme";
    }
}
