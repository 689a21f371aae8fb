/*
 * Public enums plus a static class of string constants. CommandIds holds command ids written in
 * lowercase with underscores, and shortcut strings such as "F5" or two-part forms like "Ctrl+K,
 * C". Every enum counts from zero, so a default value is its first member, and reordering members
 * changes any number already stored or compared.
 */
namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// default(ChipState) is Pending, since Pending is 0; Current is 1 and Done is 2.
    /// </summary>
    public enum ChipState
    {
        Pending,
        Current,
        Done
    }

    /// <summary>
    /// All members are const, so their values are compiled into every caller; changing one needs
    /// every assembly that uses it rebuilt.
    /// </summary>
    public static class CommandIds
    {
        /// <summary>
        /// Each id from Run to ShowPlan has a matching constant named with a Shortcut suffix,
        /// declared after this block, e.g. Run with RunShortcut = "F5".
        /// </summary>
        public const string Run = "run";

        public const string Stop = "stop";

        public const string ForceStop = "force_stop";

        public const string RefreshObjects = "refresh_objects";

        public const string ToggleResults = "toggle_results";

        public const string PinnedHelp = "toggle_pinned_help";

        public const string RunCurrent = "run_current";

        public const string RunUpToCursor = "run_up_to_cursor";

        public const string RunFromCursor = "run_from_cursor";

        public const string ShowPlan = "show_plan";

        public const string RunCurrentShortcut = "Ctrl+Enter";

        public const string RunUpToCursorShortcut = "";

        public const string RunFromCursorShortcut = "";

        public const string ShowPlanShortcut = "Ctrl+Alt+L";

        public const string RunShortcut = "F5";

        public const string StopShortcut = "Shift+F5";

        public const string ForceStopShortcut = "Ctrl+F5";

        public const string RefreshObjectsShortcut = "";

        public const string ToggleResultsShortcut = "Ctrl+W";

        public const string PinnedHelpShortcut = "F1";

        /// <summary>
        /// The second block of ids runs from Find to AssistantAsk; its shortcut constants start at
        /// FindShortcut, after AssistantAsk.
        /// </summary>
        public const string Find = "find";

        public const string FindNext = "find_next";

        public const string FindPrevious = "find_previous";

        public const string FindWord = "find_word";

        public const string GoToLine = "go_to_line";

        public const string Comment = "comment";

        public const string Uncomment = "uncomment";

        public const string UpperCase = "upper_case";

        public const string LowerCase = "lower_case";

        public const string UpperKeywords = "upper_keywords";

        public const string LowerKeywords = "lower_keywords";

        public const string BookmarkToggle = "bookmark_toggle";

        public const string BookmarkNext = "bookmark_next";

        public const string BookmarkPrevious = "bookmark_previous";

        public const string BookmarkClear = "bookmark_clear";

        public const string OpenFile = "open_file";

        public const string SaveFile = "save_file";

        public const string FoldExpand = "fold_expand";

        public const string FoldToggle = "fold_toggle";

        public const string FoldCollapse = "fold_collapse";

        public const string FoldCollapseAll = "fold_collapse_all";

        public const string FoldExpandAll = "fold_expand_all";

        public const string NextError = "next_error";

        public const string PreviousError = "previous_error";

        public const string DuplicateLine = "duplicate_line";

        public const string DeleteLine = "delete_line";

        public const string MoveLineUp = "move_line_up";

        public const string MoveLineDown = "move_line_down";

        public const string JoinLines = "join_lines";

        public const string MatchingBracket = "matching_bracket";

        public const string FormatSql = "format_sql";

        public const string Autocomplete = "autocomplete";

        public const string AutocompleteAlternate = "autocomplete_alternate";

        public const string SnippetList = "snippet_list";

        public const string SnippetManage = "snippet_manage";

        public const string SnippetSaveSelection = "snippet_save_selection";

        public const string GoToDefinition = "go_to_definition";

        public const string Notes = "notes";

        public const string AssistantExplain = "assistant_explain";

        public const string AssistantFix = "assistant_fix";

        public const string AssistantOptimise = "assistant_optimise";

        public const string AssistantComment = "assistant_comment";

        public const string AssistantAsk = "assistant_ask";

        public const string FindShortcut = "Ctrl+F";

        public const string FindNextShortcut = "F3";

        public const string FindPreviousShortcut = "Shift+F3";

        public const string FindWordShortcut = "Ctrl+F3";

        public const string GoToLineShortcut = "Ctrl+G";

        /// <summary>
        /// A two-part value, "Ctrl+K" then "C", split by a comma and a space; UncommentShortcut,
        /// FormatSqlShortcut and the three Fold shortcuts have the same form.
        /// </summary>
        public const string CommentShortcut = "Ctrl+K, C";

        public const string UncommentShortcut = "Ctrl+K, U";

        public const string UpperCaseShortcut = "Ctrl+Shift+U";

        public const string LowerCaseShortcut = "Ctrl+Shift+L";

        public const string BookmarkToggleShortcut = "F6";

        public const string BookmarkNextShortcut = "Ctrl+F6";

        public const string BookmarkPreviousShortcut = "Shift+F6";

        public const string BookmarkClearShortcut = "Ctrl+Shift+F6";

        public const string OpenFileShortcut = "Ctrl+L";

        public const string SaveFileShortcut = "Ctrl+S";

        public const string FoldExpandShortcut = "Ctrl+O, E";

        public const string FoldToggleShortcut = "Ctrl+O, T";

        public const string FoldCollapseShortcut = "Ctrl+O, C";

        public const string NextErrorShortcut = "F8";

        public const string PreviousErrorShortcut = "Shift+F8";

        public const string DuplicateLineShortcut = "Ctrl+D";

        public const string DeleteLineShortcut = "Ctrl+Shift+K";

        public const string MoveLineUpShortcut = "Alt+Up";

        public const string MoveLineDownShortcut = "Alt+Down";

        public const string JoinLinesShortcut = "Ctrl+J";

        public const string MatchingBracketShortcut = "Ctrl+]";

        public const string FormatSqlShortcut = "Ctrl+K, F";

        public const string AutocompleteShortcut = "Ctrl+Space";

        public const string AutocompleteAlternateShortcut = "Ctrl+.";

        public const string SnippetListShortcut = "Ctrl+Shift+S";

        public const string GoToDefinitionShortcut = "F2";

        public const string NotesShortcut = "Ctrl+Q";
    }

    /// <summary>
    /// default(CopyMode) is Cells (0); Rows is 2.
    /// </summary>
    public enum CopyMode
    {
        Cells,
        CellsWithHeaders,
        Rows
    }

    /// <summary>
    /// Style1 is declared equal to Default, so both are 0 and Simple is 1; once stored, Style1 and
    /// Default cannot be told apart.
    /// </summary>
    public enum ExcelStyle
    {
        Default,
        Style1 = Default,
        Simple
    }

    /// <summary>
    /// Excel is 0 and therefore the default; Csv is 1 and Pipe 2.
    /// </summary>
    public enum ExportFormat
    {
        Excel,
        Csv,
        Pipe
    }

    /// <summary>
    /// An unset InsertColumnMode reads as Value (0).
    /// </summary>
    public enum InsertColumnMode
    {
        Value,
        Skip,
        Specific
    }

    /// <summary>
    /// An unset RunMessageKind reads as Info (0); Print is 4.
    /// </summary>
    public enum RunMessageKind
    {
        Info,
        Success,
        Warning,
        Error,
        Print
    }

    /// <summary>
    /// An unset RunMode reads as Current (0).
    /// </summary>
    public enum RunMode
    {
        Current,
        UpToCursor,
        FromCursor
    }

    /// <summary>
    /// default(RunStatus) reads as Completed, since Completed is 0, so a status that was never set
    /// looks like a success; Refused is 4.
    /// </summary>
    public enum RunStatus
    {
        Completed,
        Failed,
        Cancelled,
        Forced,
        Refused
    }

    /// <summary>
    /// An unset ScriptKind reads as Insert (0).
    /// </summary>
    public enum ScriptKind
    {
        Insert,
        Update,
        NewTable
    }

    /// <summary>
    /// An unset UpdateColumnMode reads as Set (0).
    /// </summary>
    public enum UpdateColumnMode
    {
        Set,
        Ignore,
        Key
    }

    /// <summary>
    /// ByHeaders is 0 and the default; None comes last, at 4, so it is not the default.
    /// </summary>
    public enum WidthMode
    {
        ByHeaders,
        ByFirst10Rows,
        ByFirst100Rows,
        ByAllRows,
        None
    }
}
