using System;

namespace TalnoTo.Contracts
{
    // "Alias = Member" is another caller's name for Member. Where aliases stand before their member,
    // the order is deliberate: Enum.ToString and StringEnumConverter binary-search the values in
    // declaration order, and this order makes them land on the member's own name.

    public enum AssistantAction
    {
        ExplainSelection = Explain, Explain = 0,
        Fix, FixSelection = Fix,
        Optimise, OptimizeSelection = Optimise,
        GenerateFromSelection = AddComments, AddComments = 3,
        Ask, SuggestFromSchema = Ask
    }

    public enum AssistantRangeOrigin
    {
        Statement, CursorStatement = Statement,
        Selection,
        Script, LibrarySample = Script
    }

    public enum CommandScope
    {
        Global, Shell = Global,
        Document, Module = Document, ActiveDocument = Document, OpenDocument = Document
    }

    public enum DocumentCloseReason
    {
        User,
        AppClosing = ApplicationExit, ApplicationClosing = ApplicationExit, ApplicationExit = 1,
        DocumentClosed = ConnectionRemoved, ConnectionRemoved = 2,
        ModuleDisabled
    }

    public enum EditorFieldKind
    {
        Mandatory = Active, Active = 0, Value = Active,
        Pending = Other, Other = 1,
        Mirror, ActiveMirror = Mirror,
        Final, Terminal = Final,
        Choice
    }

    public enum EditorMarkerKind
    {
        Bookmark,
        ErrorLine = Error, Error = 1,
        Warning,
        CurrentStatement,
        SearchMatch
    }

    /// <summary>Who opened a document or asked for an approval.</summary>
    public enum OpenedBy
    {
        User,
        Claude, Assistant = Claude,
        /// <summary>A report of a command that was blocked while running: nothing to approve.</summary>
        ReportBlocked
    }

    public enum MessageKind { Info, Warning, Error }

    public enum RiskLevel { Low, Medium, High }

    /// <summary>The shape of a tool's effect: reads, touches the UI, or runs SQL.</summary>
    public enum ToolKind
    {
        Query = Read, Read = 0, Information = Read, SkillHelper = Read,
        Interact, UiAction = Interact, GenericAction = Interact, WriteApply = Interact,
        Execute
    }

    /// <summary>Where a shell entry goes; every module entry is a launcher entry.</summary>
    public enum ShellLocation
    {
        Toolbar = Launcher, Sidebar = Launcher, SidebarTopSection = Launcher, Launcher = 0, ViewGroup = Launcher, AdministrationMenu = Launcher,
        TitleBar,
        StatusBar
    }

    public enum SettingFieldType
    {
        String = Text, Text = 0,
        Integer = Number, Int = Number, Number = 1,
        Bool = Boolean, Boolean = 2, Toggle = Boolean,
        Choice,
        Path,
        Font,
        Color,
        SecretText = Secret, Password = Secret, Secret = 7,
        TextArea = List, List = 8,
        Button, Action = Button
    }

    /// <summary>Where a setting's value lives: the application's settings, or the project of the
    /// connection in context.</summary>
    public enum SettingScope
    {
        Global,
        ProjectRequired, FilePerConnection = ProjectRequired
    }

    /// <summary>module.json "scope": a module that opens without a connection, or one that needs one.</summary>
    public enum ModuleScope { Library, Connection }

    public enum MetadataEventKind
    {
        RefreshStarted = Started, Started = 0,
        Progress, RefreshProgress = Progress,
        Loaded,
        Failed,
        Completed, RefreshCompleted = Completed,
        Invalidated
    }

    /// <summary>Database: the snapshot; Full: the snapshot and the system objects.</summary>
    public enum MetadataScopeKind
    {
        Database,
        Full, SystemObjects = Full, DefinitionsOnly = Full
    }

    public enum TableCheckState
    {
        Clean = Valid, Ok = Valid, Pass = Valid, Valid = 0, Ready = Valid,
        Violations = Invalid, Error = Invalid, Invalid = 1, Fail = Invalid, Failed = Invalid,
        Indeterminate = CouldNotVerify, CouldNotVerify = 2, Incomplete = CouldNotVerify, Inconclusive = CouldNotVerify, Unavailable = CouldNotVerify
    }

    /// <summary>Sql: sent to the server; Command: a client command (DELIMITER, directives...); Empty:
    /// blank or comments only.</summary>
    public enum ScriptBatchKind
    {
        GoSeparated = Sql, Delimited = Sql, Sql = 0,
        Utility = Command, DelimiterCommand = Command, Command = 1, CompilerDirective = Command, Directive = Command, Separator = Command, Object = Command,
        Empty, BlankOrComment = Empty
    }

    /// <summary>
    /// The kinds between <see cref="Source"/> and <see cref="Reference"/> are parts of a statement,
    /// not statements (see ScriptNode.IsStatement); keep new statement kinds out of that range.
    /// </summary>
    public enum ScriptNodeKind
    {
        Batch = Root, Root = 0,

        Source,
        Select = QueryExpression, QueryExpression = 2, CteBody = QueryExpression,
        Cte = CommonTableExpression, CommonTableExpression = 3,
        Unit,
        Reference,

        Statement,
        SelectStatement, Query = SelectStatement,
        InsertStatement,
        Update,
        Delete,
        Values,
        Show,
        Describe,
        Declare,
        Set,
        Cursor,
        Utility,
        ClientStatement,
        DirectiveStatement,
        UnsupportedStatement,
        Transaction,
        ProductionTable,
        NamedUnit,
        BlockStatement = Block, Block = 24,
        BeginEnd,
        IfStatement = If, If = 26, Conditional = If,
        ElseClause,
        While, WhileStatement = While,
        Loop,
        TryCatch,
        Case,
        CreateProcedure,
        CreateFunction,
        CreateTrigger,
        CreateView
    }

    /// <summary>Named: a relation of the catalog; Table, View: one the script itself creates (#temp, CREATE TEMP TABLE, CREATE VIEW).</summary>
    public enum ScriptSourceKind { Named, Table, View, Cte, Subquery, FunctionSource, Cursor }

    public enum ScriptDeclarationKind
    {
        Unknown,
        Variable,
        TableVariable,
        Cursor,
        Table, TempTable = Table,
        View,
        Function,
        Trigger,
        Sequence
    }

    public enum ScriptReferenceKind
    {
        Unqualified,
        Qualified,
        QualifiedHomonym,
        Function,
        DotQualifiedFunction,
        Routine,
        DotQualifiedRoutine
    }

    public enum ScriptResolutionKind
    {
        None,
        Unresolved, Unknown = Unresolved,
        Ambiguous,
        System,
        Catalog,
        Schema,
        Table,
        View,
        Synonym,
        Object = Relation, Relation = 9,
        DeclaredTable,
        DeclaredView,
        Cte,
        Subquery,
        QueryAlias, Alias = QueryAlias,
        Column,
        ColumnAlias,
        Variable = RoutineVariable, RoutineVariable = 17,
        FunctionInput, Parameter = FunctionInput,
        FunctionContext,
        TriggerPseudoColumn,
        SequencePseudoColumn,
        Routine,
        Function,
        Package,
        Meta,
        SqlKeyword,
        PlSqlKeyword,
        Constant,
        RowVarField,
        LocalState,
        DateFormat,
        NumberFormat,
        FormatModel,
        CommentWord
    }

    public enum ScriptSeverity { Error, Warning, Info }

    [Flags]
    public enum ScriptDiagnosticKinds
    {
        None = 0,
        Syntax = 1,
        Client = 2,
        Semantic = 4,
        All = Syntax | Client | Semantic
    }

    public enum SquiggleKind { Error, Warning, InfoSuggestion, Hint }

    /// <summary>The dialect ids the analysis and the editor use, and the default schemas callers
    /// read beside them.</summary>
    public static class SqlDialectIdentifiers
    {
        public const string SqlServer = "tsql";
        public const string Oracle = "oracle";
        public const string Postgres = "postgresql";
        public const string MySql = "mysql";
        public const string MariaDb = "mariadb";
        public const string Sqlite = "sqlite";

        /// <summary>The schema an unqualified name resolves to on SQL Server.</summary>
        public const string SqlServerDefaultSchema = "dbo";

        /// <summary>The schema an unqualified name resolves to on PostgreSQL.</summary>
        public const string PostgresDefaultSchema = "public";
    }
}
