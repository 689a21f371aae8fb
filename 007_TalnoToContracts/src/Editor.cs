using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TalnoTo.Contracts
{
    /// <summary>The host's code editors, as modules get them.</summary>
    public interface IEditorService
    {
        /// <summary>A new editor that lexes the dialect; null or empty selects the common dialect.</summary>
        IEditor CreateEditor(string dialectId);

        /// <summary>Whether the editors draw on a dark theme.</summary>
        bool IsDarkTheme { get; }

        /// <summary>The name of the editors' theme.</summary>
        string ThemeName { get; }
    }

    /// <summary>
    /// A code editor. Positions are character indexes into the text; lines are zero-based except
    /// <see cref="CaretLine"/> and <see cref="CaretColumn"/>, which count from one.
    /// </summary>
    public interface IEditor : IDisposable
    {
        /// <summary>The hosting control.</summary>
        Control Control { get; }

        /// <summary>The current text; setting it starts a fresh, unmodified document.</summary>
        string Text { get; set; }

        int TextLength { get; }

        /// <summary>Whether edits are rejected.</summary>
        bool ReadOnly { get; set; }

        bool IsModified { get; }

        /// <summary>Marks the current text as saved.</summary>
        void MarkSaved();

        int LineCount { get; }

        string GetLineText(int line);

        int GetLineStart(int line);

        int GetLineFromPosition(int position);

        string GetText(int start, int length);

        void Insert(int position, string text);

        void Replace(int start, int length, string text);

        void Delete(int start, int length);

        void Undo();

        void Redo();

        bool CanUndo { get; }

        bool CanRedo { get; }

        void BeginUndoGroup();

        void EndUndoGroup();

        int CaretPosition { get; set; }

        /// <summary>One-based line of the caret.</summary>
        int CaretLine { get; }

        /// <summary>One-based column of the caret.</summary>
        int CaretColumn { get; }

        EditorSelection Selection { get; set; }

        string SelectedText { get; }

        void Select(int start, int length);

        void GoToLine(int line);

        void ScrollToCaret();

        int FirstVisibleLine { get; set; }

        /// <summary>Raised when the view scrolls.</summary>
        event EventHandler ViewScrolled;

        /// <summary>Raised on a click in the text area.</summary>
        event MouseEventHandler TextAreaClick;

        void Focus();

        IReadOnlyList<EditorSelection> Selections { get; }

        void SetSelections(IEnumerable<EditorSelection> selections);

        void AddSelection(int start, int length);

        /// <summary>The position of the bracket matching the one at the position, or -1.</summary>
        int FindMatchingBracket(int position);

        IReadOnlyList<int> Bookmarks { get; }

        void ToggleBookmark(int line);

        void ClearBookmarks();

        int NextBookmark(int line);

        int PreviousBookmark(int line);

        void SetMarker(int line, EditorMarkerKind kind);

        void ClearMarkers(EditorMarkerKind kind);

        IReadOnlyList<int> GetMarkerLines(EditorMarkerKind kind);

        void SetFoldRegions(IEnumerable<FoldRegion> regions);

        void ToggleFold(int line);

        int GetFoldHeader(int line);

        bool IsFoldCollapsed(int line);

        void SetFoldCollapsed(int line, bool collapsed);

        void CollapseAllFolds();

        void ExpandAllFolds();

        void AddSquiggle(int start, int length, SquiggleKind kind);

        void ClearSquiggles(SquiggleKind kind);

        void SetAnnotation(int line, string text, SquiggleKind kind);

        /// <summary>Removes every annotation the editor has set.</summary>
        void ClearAnnotations();

        void ClearAnnotations(SquiggleKind kind);

        void SetAnnotations(IDictionary<int, string> notes, SquiggleKind kind);

        string GetAnnotationAt(int line);

        void SetSearchHighlights(IEnumerable<EditorSelection> ranges);

        void ClearSearchHighlights();

        void SetSnippetFields(IEnumerable<EditorFieldRange> ranges);

        void ApplyClassSpans(IEnumerable<ClassSpan> spans);

        int SemanticSpanCount { get; }

        void SetSemanticSpans(IEnumerable<ClassSpan> spans);

        /// <summary>Zero-based document line at the top of the viewport.</summary>
        int TopLine { get; set; }

        /// <summary>Runs the change, then restores the top line and the horizontal offset.</summary>
        void KeepView(Action change);

        /// <summary>Name of the token class styled at the position, or null.</summary>
        string GetClassAt(int position);

        /// <summary>Raised before a key is handled; set Handled to suppress it.</summary>
        event EventHandler<EditorKeyEventArgs> KeyPressing;

        /// <summary>Raised on a Ctrl+click in the text.</summary>
        event EventHandler<EditorCtrlClickEventArgs> CtrlClicking;

        /// <summary>Raised when the mouse rests over the text.</summary>
        event EventHandler<EditorDwellEventArgs> MouseDwell;

        /// <summary>Raised when the mouse moves after a dwell.</summary>
        event EventHandler MouseDwellEnd;

        /// <summary>Raises <see cref="MouseDwell"/> as if the mouse rested at the position.</summary>
        void SimulateDwell(int position, Point screen);

        /// <summary>Raises <see cref="MouseDwellEnd"/>.</summary>
        void SimulateDwellEnd();

        /// <summary>Dwell delay in milliseconds; 0 turns dwell events off.</summary>
        int MouseDwellMilliseconds { get; set; }

        /// <summary>Raised after text is inserted or before text is deleted.</summary>
        event EventHandler<EditorTextChangedEventArgs> TextChanged;

        event EventHandler SelectionChanged;

        /// <summary>Raised on a click in a sensitive margin.</summary>
        event EventHandler<EditorMarginClickEventArgs> MarginClick;

        /// <summary>Raised on a right click in the text.</summary>
        event EventHandler<EditorContextMenuEventArgs> ContextMenuRequested;

        /// <summary>Screen point just below the line of the position, for popups.</summary>
        Point GetPopupAnchor(int position);

        /// <summary>Height of the caret line in pixels.</summary>
        int LineHeight { get; }

        /// <summary>The editor options; changes are applied when they raise <see cref="EditorOptions.Changed"/>.</summary>
        EditorOptions Options { get; }

        /// <summary>The dialect used for lexing; empty selects the common dialect.</summary>
        string DialectId { get; set; }

        /// <summary>Sets the provider of extra class spans per line text and relexes.</summary>
        void SetLexerMask(Func<string, IReadOnlyList<ClassSpan>> finder);

        /// <summary>Clears all styling and restyles the whole document.</summary>
        void Relex();
    }
}
