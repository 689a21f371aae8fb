/*
 * Plain data and event-argument types for the script editor: options, selection, field, fold and
 * styling spans, and arguments for key, text-change, dwell, Ctrl-click, context-menu and
 * margin-click events. Setting an EditorOptions property raises nothing, so a caller changes any
 * number of options and then calls NotifyChanged once to publish them all through Changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalnoTo.Contracts
{
    /// <summary>The editor's options.</summary>
    public sealed class EditorOptions
    {
        /// <summary>The characters that brace matching pairs.</summary>
        public const string BraceCharacters = "()[]{}";

        public event EventHandler Changed;

        /// <summary>
        /// The null-conditional call makes this a no-op when nothing has subscribed.
        /// </summary>
        public void NotifyChanged() => Changed?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Defaults: tabs four columns wide, 10-point Consolas, with every editing aid and margin
        /// switched on.
        /// </summary>
        public bool UseTabs { get; set; } = true;
        public int TabWidth { get; set; } = 4;
        public bool AutoClosePairs { get; set; } = true;
        public bool AutoIndent { get; set; } = true;
        public bool SmartTab { get; set; } = true;
        public bool BraceMatching { get; set; } = true;
        public bool HighlightCurrentLine { get; set; } = true;
        public bool MultiCaret { get; set; } = true;
        public string FontFamily { get; set; } = "Consolas";
        public float FontSize { get; set; } = 10f;
        public bool ShowLineNumbers { get; set; } = true;
        public bool ShowBookmarkMargin { get; set; } = true;
        public bool ShowFoldMargin { get; set; } = true;
    }

    /// <summary>A selection, as a range from <see cref="Start"/> to <see cref="End"/> in either order.</summary>
    public struct EditorSelection
    {
        /// <summary>
        /// Stores both ends as given, without ordering them; a selection made backwards keeps End
        /// before Start.
        /// </summary>
        public EditorSelection(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start;
        public int End;
        /// <summary>
        /// These read the two ends in either order. For Start 10 and End 4, Length is 6, Min is 4
        /// and Max is 10.
        /// </summary>
        public int Length => Math.Abs(End - Start);
        public int Min => Math.Min(Start, End);
        public int Max => Math.Max(Start, End);
    }

    /// <summary>A region of the text read as <see cref="Kind"/>.</summary>
    public struct EditorFieldRange
    {
        /// <summary>
        /// Kind says how this span of text is read; Start and Length place it in the text.
        /// </summary>
        public EditorFieldRange(int start, int length, EditorFieldKind kind)
        {
            Start = start;
            Length = length;
            Kind = kind;
        }

        public int Start;
        public int Length;
        public EditorFieldKind Kind;
    }

    /// <summary>A foldable region between two lines.</summary>
    public struct FoldRegion
    {
        /// <summary>
        /// Only the two line numbers are stored; nothing here checks that StartLine comes before
        /// EndLine.
        /// </summary>
        public FoldRegion(int startLine, int endLine)
        {
            StartLine = startLine;
            EndLine = endLine;
        }

        public int StartLine;
        public int EndLine;
    }

    /// <summary>
    /// A contiguous span of one styling class.
    /// </summary>
    public struct ClassSpan
    {
        /// <summary>
        /// Spans carry only the class name as text, so styling looks the name up rather than
        /// holding a style object.
        /// </summary>
        public ClassSpan(int start, int length, string className)
        {
            Start = start;
            Length = length;
            ClassName = className;
        }

        /// <summary>Character index into the document.</summary>
        public int Start;

        public int Length;

        public string ClassName;
    }

    public class EditorKeyEventArgs : EventArgs
    {
        public Keys KeyData { get; set; }
        /// <summary>
        /// Each modifier flag is tested against the full KeyData bits, so Control, Shift and Alt
        /// can all be true at once.
        /// </summary>
        public bool Control => (KeyData & Keys.Control) == Keys.Control;
        public bool Shift => (KeyData & Keys.Shift) == Keys.Shift;
        public bool Alt => (KeyData & Keys.Alt) == Keys.Alt;
        /// <summary>
        /// Masks off the modifier bits, so Ctrl+Shift+S gives Keys.S here.
        /// </summary>
        public Keys KeyCode => KeyData & Keys.KeyCode;
        public bool Handled { get; set; }
    }

    public class EditorTextChangedEventArgs : EventArgs
    {
        public int Position { get; set; }
        /// <summary>
        /// Inserted and deleted lengths are kept apart, so one event can describe a replacement at
        /// Position.
        /// </summary>
        public int InsertedLength { get; set; }
        public int DeletedLength { get; set; }
    }

    public class EditorDwellEventArgs : EventArgs
    {
        public int Position { get; set; }
        /// <summary>
        /// Dwell and context-menu events carry a screen point as well as a text position, so a
        /// popup can be placed without converting coordinates.
        /// </summary>
        public Point ScreenPoint { get; set; }
    }

    public class EditorCtrlClickEventArgs : EventArgs
    {
        public int Position { get; set; }
        public bool Handled { get; set; }
    }

    public class EditorContextMenuEventArgs : EventArgs
    {
        public Point ScreenPoint { get; set; }
        public int Position { get; set; }
    }

    public class EditorMarginClickEventArgs : EventArgs
    {
        public int Line { get; set; }
        /// <summary>
        /// The margin is identified by an int, next to the line that was clicked.
        /// </summary>
        public int Margin { get; set; }
    }
}
