// Stand-in for ScintillaNET (not the vendor's code): the Scintilla editor control with the
// members that TalnoTo.Editor.Scintilla calls. Positions are character offsets into Text;
// DirectMessage answers the SCI_ codes the editor sends, in UTF-8 byte positions like the
// native control. The text is shown and edited in a RichTextBox (Scintilla.View.cs).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ScintillaNET
{
    /// <summary>The Scintilla source editing control.</summary>
    public partial class Scintilla : Control
    {
        private const int DwellForever = 10000000;

        private const int SCI_GETLENGTH = 2006;
        private const int SCI_GETENDSTYLED = 2028;
        private const int SCI_STARTSTYLING = 2032;
        private const int SCI_SETSTYLING = 2033;
        private const int SCI_SETSTYLINGEX = 2073;
        private const int SCI_SETLINESTATE = 2092;
        private const int SCI_GETLINESTATE = 2093;
        private const int SCI_GETLINECOUNT = 2154;
        private const int SCI_LINEFROMPOSITION = 2166;
        private const int SCI_POSITIONFROMLINE = 2167;
        private const int SCI_VISIBLEFROMDOCLINE = 2220;
        private const int SCI_DOCLINEFROMVISIBLE = 2221;
        private const int SCI_SETFOLDLEVEL = 2222;
        private const int SCI_GETFOLDLEVEL = 2223;
        private const int SCI_GETFOLDEXPANDED = 2230;
        private const int SCI_ANNOTATIONGETSTYLE = 2543;
        private const int SCI_ANNOTATIONGETLINES = 2546;
        private const int SCI_GETRANGEPOINTER = 2643;
        private const int SCI_POSITIONRELATIVECODEUNITS = 2716;

        private readonly HashSet<Keys> clearedKeys = new HashSet<Keys>();
        private bool readOnly;
        private int targetStart;
        private int targetEnd;
        private int indicatorCurrent;
        private int indicatorValue = 1;
        private int braceA = -1;
        private int braceB = -1;
        private int braceBad = -1;
        private int tabWidth = 8;
        private int indentWidth;
        private int mouseDwellTime = DwellForever;
        private BorderStyle borderStyle = BorderStyle.Fixed3D;

        public Scintilla()
        {
            Lines = new LineCollection(this);
            Margins = new MarginCollection(this);
            Markers = new MarkerCollection(this);
            Selections = new SelectionCollection(this);
            Indicators = new IndicatorCollection(this);
            Styles = new StyleCollection(this);
            EolMode = Environment.NewLine == "\r\n" ? Eol.CrLf : Eol.Lf;
            CreateView();
            StyleResetDefault();
            StyleClearAll();
        }

        // ---- events -------------------------------------------------------------------------

        /// <summary>Raised after the user typed a character.</summary>
        public event EventHandler<CharAddedEventArgs> CharAdded;

        /// <summary>Raised (when the control is idle) after the text, the selection or the scroll position changed.</summary>
        public event EventHandler<UpdateUIEventArgs> UpdateUI;

        /// <summary>Raised on a click in a sensitive margin.</summary>
        public event EventHandler<MarginClickEventArgs> MarginClick;

        /// <summary>Raised when the mouse rested for <see cref="MouseDwellTime"/> milliseconds.</summary>
        public event EventHandler<DwellEventArgs> DwellStart;

        /// <summary>Raised when the mouse moves after a dwell.</summary>
        public event EventHandler<DwellEventArgs> DwellEnd;

        /// <summary>Raised after text was inserted; the event data is a <see cref="ModificationEventArgs"/>.</summary>
        public event EventHandler<ModificationEventArgs> Insert;

        /// <summary>Raised before text is deleted.</summary>
        public event EventHandler<BeforeModificationEventArgs> BeforeDelete;

        /// <summary>Declared here because the Mono runtime's Control lacks it; never raised (no DPI changes are seen).</summary>
        public new event EventHandler DpiChangedAfterParent;

        // ---- collections --------------------------------------------------------------------

        public LineCollection Lines { get; }

        public MarginCollection Margins { get; }

        public MarkerCollection Markers { get; }

        public SelectionCollection Selections { get; }

        public IndicatorCollection Indicators { get; }

        public StyleCollection Styles { get; }

        // ---- settings that are remembered ---------------------------------------------------

        public Technology Technology { get; set; }

        public IdleStyling IdleStyling { get; set; }

        public int ScrollWidth { get; set; } = 2000;

        public bool ScrollWidthTracking { get; set; }

        public AutomaticFold AutomaticFold { get; set; }

        public Annotation AnnotationVisible { get; set; }

        public bool EndAtLastLine { get; set; } = true;

        public bool MultipleSelection { get; set; }

        /// <summary>Typing, Backspace and Delete act on every selection.</summary>
        public bool AdditionalSelectionTyping { get; set; }

        public MultiPaste MultiPaste { get; set; }

        public VirtualSpace VirtualSpaceOptions { get; set; }

        public bool AutoCIgnoreCase { get; set; }

        /// <summary>Tab inside the indentation (or over several lines) indents.</summary>
        public bool TabIndents { get; set; } = true;

        /// <summary>Backspace inside the indentation unindents.</summary>
        public bool BackspaceUnindents { get; set; }

        /// <summary>Indentation uses tabs (otherwise spaces).</summary>
        public bool UseTabs { get; set; } = true;

        public int TabWidth
        {
            get => tabWidth;
            set => tabWidth = Math.Max(1, value);
        }

        /// <summary>Columns per indentation step; 0 means <see cref="TabWidth"/>.</summary>
        public int IndentWidth
        {
            get => indentWidth;
            set => indentWidth = Math.Max(0, value);
        }

        private int IndentStep => indentWidth > 0 ? indentWidth : tabWidth;

        public Color CaretLineBackColor { get; set; } = Color.Yellow;

        public bool CaretLineVisible { get; set; }

        public int CaretWidth { get; set; } = 1;

        /// <summary>Line ending used by Enter and by pasted text.</summary>
        public Eol EolMode { get; set; }

        /// <summary>Milliseconds the mouse must rest before <see cref="DwellStart"/>; 10000000 turns dwelling off.</summary>
        public int MouseDwellTime
        {
            get => mouseDwellTime;
            set => mouseDwellTime = value <= 0 ? DwellForever : value;
        }

        public BorderStyle BorderStyle
        {
            get => borderStyle;
            set
            {
                borderStyle = value;
                view.BorderStyle = value == BorderStyle.None ? System.Windows.Forms.BorderStyle.None
                    : value == BorderStyle.FixedSingle ? System.Windows.Forms.BorderStyle.FixedSingle
                    : System.Windows.Forms.BorderStyle.Fixed3D;
            }
        }

        public void UsePopup(PopupMode mode)
        {
            // The stand-in shows no context menu of its own.
        }

        public void SetFoldFlags(FoldFlags flags)
        {
            // Fold lines are not drawn.
        }

        /// <summary>Background of the fold margin.</summary>
        public void SetFoldMarginColor(bool use, Color color)
        {
            foldMarginColor = use ? color : Color.Empty;
            MarginsChanged();
        }

        /// <summary>Makes a key do nothing.</summary>
        public void ClearCmdKey(Keys keyDefinition) => clearedKeys.Add(keyDefinition);

        // ---- text ---------------------------------------------------------------------------

        public override string Text
        {
            get => text;
            set
            {
                if (ReadOnly)
                {
                    return;
                }

                BeginUndoAction();
                try
                {
                    DeleteCore(0, text.Length);
                    InsertCore(0, value ?? string.Empty);
                }
                finally
                {
                    EndUndoAction();
                }

                SetEmptySelection(0);
            }
        }

        public int TextLength => text.Length;

        public bool ReadOnly
        {
            get => readOnly;
            set
            {
                readOnly = value;
                view.ReadOnly = value;
            }
        }

        public string GetTextRange(int position, int length)
        {
            position = ClampPosition(position);
            length = Math.Max(0, Math.Min(length, text.Length - position));
            return text.Substring(position, length);
        }

        /// <summary>The character at a position ('\0' outside the text).</summary>
        public char GetCharAt(int position) => position >= 0 && position < text.Length ? text[position] : '\0';

        /// <summary>Inserts text; -1 inserts at the caret. A caret after the position moves with the text.</summary>
        public void InsertText(int position, string text)
        {
            InsertCore(position < 0 ? CurrentPosition : position, text);
        }

        public void DeleteRange(int position, int length) => DeleteCore(position, length);

        /// <summary>Replaces the main selection and puts the caret after the new text.</summary>
        public void ReplaceSelection(string text)
        {
            int start = SelectionStart;
            int end = SelectionEnd;
            BeginUndoAction();
            try
            {
                DeleteCore(start, end - start);
                InsertCore(start, text ?? string.Empty);
            }
            finally
            {
                EndUndoAction();
            }

            SetEmptySelection(start + (ReadOnly ? 0 : (text ?? string.Empty).Length));
        }

        public int TargetStart
        {
            get => targetStart;
            set => targetStart = ClampPosition(value);
        }

        public int TargetEnd
        {
            get => targetEnd;
            set => targetEnd = ClampPosition(value);
        }

        public void SetTargetRange(int start, int end)
        {
            TargetStart = start;
            TargetEnd = end;
        }

        /// <summary>Replaces the target with <paramref name="text"/>; the target then covers the new text.</summary>
        public int ReplaceTarget(string text)
        {
            text = text ?? string.Empty;
            int start = Math.Min(targetStart, targetEnd);
            int end = Math.Max(targetStart, targetEnd);
            BeginUndoAction();
            try
            {
                DeleteCore(start, end - start);
                InsertCore(start, text);
            }
            finally
            {
                EndUndoAction();
            }

            targetStart = start;
            targetEnd = start + text.Length;
            return text.Length;
        }

        // ---- undo ---------------------------------------------------------------------------

        public void Undo() => ApplyUndo(true);

        public void Redo() => ApplyUndo(false);

        public bool CanUndo => undoIndex > 0 && !ReadOnly;

        public bool CanRedo => undoIndex < undoSteps.Count && !ReadOnly;

        /// <summary>Edits until the matching <see cref="EndUndoAction"/> undo as one.</summary>
        public void BeginUndoAction()
        {
            undoGroupDepth++;
        }

        public void EndUndoAction()
        {
            if (undoGroupDepth > 0 && --undoGroupDepth == 0)
            {
                openStep = null;
            }
        }

        public void EmptyUndoBuffer()
        {
            undoSteps.Clear();
            undoIndex = 0;
            savePoint = 0;
            openStep = null;
        }

        public void SetSavePoint()
        {
            savePoint = undoIndex;
        }

        /// <summary>True when the text differs from the last save point.</summary>
        public bool Modified => undoIndex != savePoint;

        // ---- positions and lines ------------------------------------------------------------

        public int LineFromPosition(int position) => FindLine(lineStarts, ClampPosition(position));

        /// <summary>Column of a position, tabs counting to the next tab stop.</summary>
        public int GetColumn(int position)
        {
            position = ClampPosition(position);
            int column = 0;
            for (int i = LineStart(LineFromPosition(position)); i < position; i++)
            {
                column = text[i] == '\t' ? ((column / tabWidth) + 1) * tabWidth : column + 1;
            }

            return column;
        }

        internal int GetIndentation(int line)
        {
            int column = 0;
            for (int i = LineStart(line), end = LineEnd(line, false); i < end && (text[i] == ' ' || text[i] == '\t'); i++)
            {
                column = text[i] == '\t' ? ((column / tabWidth) + 1) * tabWidth : column + 1;
            }

            return column;
        }

        internal int GetIndentPosition(int line)
        {
            int i = LineStart(line);
            for (int end = LineEnd(line, false); i < end && (text[i] == ' ' || text[i] == '\t');)
            {
                i++;
            }

            return i;
        }

        internal void SetIndentation(int line, int columns)
        {
            columns = Math.Max(0, columns);
            string indent = UseTabs ? new string('\t', columns / tabWidth) + new string(' ', columns % tabWidth) : new string(' ', columns);
            int start = LineStart(line);
            int end = GetIndentPosition(line);
            if (text.Substring(start, end - start) == indent)
            {
                return;
            }

            BeginUndoAction();
            try
            {
                DeleteCore(start, end - start);
                InsertCore(start, indent);
            }
            finally
            {
                EndUndoAction();
            }
        }

        /// <summary>Position of the brace matching the one at <paramref name="position"/> (same style only), or -1.</summary>
        public int BraceMatch(int position)
        {
            if (position < 0 || position >= text.Length)
            {
                return -1;
            }

            const string Braces = "()[]{}<>";
            int kind = Braces.IndexOf(text[position]);
            if (kind < 0)
            {
                return -1;
            }

            char open = Braces[kind & ~1];
            char close = Braces[kind | 1];
            int step = (kind & 1) == 0 ? 1 : -1;
            byte style = styles[position];
            int depth = 0;
            for (int i = position; i >= 0 && i < text.Length; i += step)
            {
                if (styles[i] != style)
                {
                    continue;
                }

                if (text[i] == open)
                {
                    depth += step;
                }
                else if (text[i] == close)
                {
                    depth -= step;
                }

                if (depth == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>Shows the brace pair in the <see cref="Style.BraceLight"/> style (-1, -1 clears).</summary>
        public void BraceHighlight(int position1, int position2)
        {
            if (braceA == position1 && braceB == position2 && braceBad < 0)
            {
                return;
            }

            InvalidateBraces();
            braceA = position1;
            braceB = position2;
            braceBad = -1;
            InvalidateBraces();
        }

        /// <summary>Shows an unmatched brace in the <see cref="Style.BraceBad"/> style.</summary>
        public void BraceBadLight(int position)
        {
            InvalidateBraces();
            braceA = braceB = -1;
            braceBad = position;
            InvalidateBraces();
        }

        private void InvalidateBraces()
        {
            foreach (int p in new[] { braceA, braceB, braceBad })
            {
                if (p >= 0 && p < text.Length)
                {
                    ScheduleIdle();
                }
            }
        }

        // ---- selections ---------------------------------------------------------------------

        internal int SelectionCount => sels.Count;

        internal int SelectionCaretAt(int index) => sels[index].Caret;

        internal int SelectionAnchorAt(int index) => sels[index].Anchor;

        /// <summary>Caret of the main selection.</summary>
        public int CurrentPosition => sels[mainSel].Caret;

        /// <summary>Anchor of the main selection.</summary>
        public int AnchorPosition => sels[mainSel].Anchor;

        public int SelectionStart => Math.Min(sels[mainSel].Caret, sels[mainSel].Anchor);

        public int SelectionEnd => Math.Max(sels[mainSel].Caret, sels[mainSel].Anchor);

        public int CurrentLine => LineFromPosition(CurrentPosition);

        /// <summary>Text of the main selection.</summary>
        public string SelectedText => text.Substring(SelectionStart, SelectionEnd - SelectionStart);

        /// <summary>Makes a single selection.</summary>
        public void SetSelection(int caret, int anchor)
        {
            sels.Clear();
            sels.Add(new Sel { Caret = ClampPosition(caret), Anchor = ClampPosition(anchor) });
            mainSel = 0;
            SelectionChangedInternally();
        }

        public void SetEmptySelection(int position) => SetSelection(position, position);

        /// <summary>Adds a selection, which becomes the main one.</summary>
        public void AddSelection(int caret, int anchor)
        {
            sels.Add(new Sel { Caret = ClampPosition(caret), Anchor = ClampPosition(anchor) });
            mainSel = sels.Count - 1;
            SelectionChangedInternally();
        }

        /// <summary>Puts the caret at a position and scrolls it into view.</summary>
        public void GotoPosition(int position)
        {
            SetEmptySelection(position);
            ScrollCaret();
        }

        /// <summary>Copies the selection, or the caret's line when nothing is selected.</summary>
        public void CopyAllowLine()
        {
            int start = SelectionStart;
            int end = SelectionEnd;
            if (start == end)
            {
                int line = CurrentLine;
                start = LineStart(line);
                end = LineEnd(line, true);
            }

            SetClipboard(text.Substring(start, end - start));
        }

        // ---- markers ------------------------------------------------------------------------

        internal uint MarkerGet(int line) => lineData[line].Markers;

        internal void MarkerAdd(int line, int marker)
        {
            if (marker >= 0 && marker < 32)
            {
                lineData[line].Markers |= 1u << marker;
                MarginsChanged();
            }
        }

        internal void MarkerDelete(int line, int marker)
        {
            lineData[line].Markers &= marker < 0 ? 0u : ~(1u << (marker & 31));
            MarginsChanged();
        }

        internal int MarkerNext(int line, uint mask)
        {
            for (int l = Math.Max(0, line); l < lineData.Count; l++)
            {
                if ((lineData[l].Markers & mask) != 0)
                {
                    return l;
                }
            }

            return -1;
        }

        /// <summary>Removes a marker from every line; -1 removes all markers.</summary>
        public void MarkerDeleteAll(int marker)
        {
            foreach (LineData data in lineData)
            {
                data.Markers &= marker < 0 ? 0u : ~(1u << (marker & 31));
            }

            MarginsChanged();
        }

        // ---- indicators ---------------------------------------------------------------------

        /// <summary>Indicator that <see cref="IndicatorFillRange"/> and <see cref="IndicatorClearRange"/> act on.</summary>
        public int IndicatorCurrent
        {
            get => indicatorCurrent;
            set => indicatorCurrent = Math.Max(0, Math.Min(31, value));
        }

        /// <summary>Value that <see cref="IndicatorFillRange"/> writes.</summary>
        public int IndicatorValue
        {
            get => indicatorValue;
            set => indicatorValue = value;
        }

        public void IndicatorFillRange(int position, int length) => SetIndicator(position, length, indicatorValue);

        public void IndicatorClearRange(int position, int length) => SetIndicator(position, length, 0);

        private void SetIndicator(int position, int length, int value)
        {
            int start = ClampPosition(position);
            int end = ClampPosition(position + Math.Max(0, length));
            if (end <= start)
            {
                return;
            }

            if (!indicatorRuns.TryGetValue(indicatorCurrent, out IndicatorRuns runs))
            {
                if (value == 0)
                {
                    return;
                }

                indicatorRuns[indicatorCurrent] = runs = new IndicatorRuns();
            }

            runs.Set(start, end, value);
            FormatsChanged();
        }

        /// <summary>Bit mask of the indicators set at a position.</summary>
        public uint IndicatorAllOnFor(int position)
        {
            uint mask = 0;
            foreach (KeyValuePair<int, IndicatorRuns> entry in indicatorRuns)
            {
                if (entry.Value.ValueAt(position) != 0)
                {
                    mask |= 1u << entry.Key;
                }
            }

            return mask;
        }

        // ---- styles -------------------------------------------------------------------------

        /// <summary>Style number of the character at a position.</summary>
        public int GetStyleAt(int position) => position >= 0 && position < styles.Count ? styles[position] : 0;

        /// <summary>Resets <see cref="Style.Default"/> to black on white.</summary>
        public void StyleResetDefault()
        {
            Styles[Style.Default].Reset(Color.Black, Color.White, false);
            StyleDefinitionChanged(Style.Default);
        }

        /// <summary>Copies <see cref="Style.Default"/> to every style and sets the fixed ones' defaults.</summary>
        public void StyleClearAll()
        {
            Style basis = Styles[Style.Default];
            for (int i = 0; i < Styles.Count; i++)
            {
                if (i != Style.Default)
                {
                    Styles[i].CopyFrom(basis);
                }
            }

            Styles[Style.LineNumber].Reset(Color.FromArgb(96, 96, 96), Color.FromArgb(232, 232, 232), false);
            Styles[Style.BraceLight].Reset(Color.Blue, basis.BackColor, true);
            Styles[Style.BraceBad].Reset(Color.Red, basis.BackColor, true);
            foreach (int fixedStyle in new[] { Style.LineNumber, Style.BraceLight, Style.BraceBad })
            {
                Styles[fixedStyle].Font = basis.Font;
                Styles[fixedStyle].SizeF = basis.SizeF;
            }

            StyleDefinitionChanged(Style.Default);
        }

        // ---- folding ------------------------------------------------------------------------

        internal int GetFoldLevel(int line) => line >= 0 && line < lineData.Count ? lineData[line].FoldLevel : FoldLevelBase;

        internal void SetFoldLevel(int line, int level)
        {
            if (line >= 0 && line < lineData.Count)
            {
                lineData[line].FoldLevel = level;
                MarginsChanged();
            }
        }

        internal int GetFoldParent(int line)
        {
            int level = GetFoldLevel(line) & FoldLevelNumberMask;
            for (int l = line - 1; l >= 0; l--)
            {
                int candidate = lineData[l].FoldLevel;
                if ((candidate & FoldLevelHeader) != 0 && (candidate & FoldLevelNumberMask) < level)
                {
                    return l;
                }
            }

            return -1;
        }

        internal void ToggleFoldAt(int line)
        {
            if (line >= 0 && line < lineData.Count && (lineData[line].FoldLevel & FoldLevelHeader) != 0)
            {
                lineData[line].Expanded = !lineData[line].Expanded;
                MarginsChanged();
            }
        }

        internal void EnsureLineVisible(int line)
        {
            for (int parent = GetFoldParent(line); parent >= 0; parent = GetFoldParent(parent))
            {
                lineData[parent].Expanded = true;
            }

            MarginsChanged();
        }

        /// <summary>Contracts, expands or toggles every fold.</summary>
        public void FoldAll(FoldAction action)
        {
            bool expand = action == FoldAction.Expand;
            if (action == FoldAction.Toggle)
            {
                expand = !lineData.Exists(d => (d.FoldLevel & FoldLevelHeader) != 0 && d.Expanded);
            }

            foreach (LineData data in lineData)
            {
                data.Expanded = expand;
            }

            MarginsChanged();
        }

        // ---- annotations --------------------------------------------------------------------

        internal string GetAnnotationText(int line) => lineData[line].Annotation;

        internal void SetAnnotationText(int line, string value)
        {
            lineData[line].Annotation = string.IsNullOrEmpty(value) ? null : value;
            MarginsChanged();
        }

        internal int GetAnnotationStyle(int line) => lineData[line].AnnotationStyle;

        internal void SetAnnotationStyle(int line, int style)
        {
            lineData[line].AnnotationStyle = style;
        }

        internal int GetAnnotationLines(int line)
        {
            string note = lineData[line].Annotation;
            if (string.IsNullOrEmpty(note))
            {
                return 0;
            }

            int lines = 1;
            foreach (char c in note)
            {
                lines += c == '\n' ? 1 : 0;
            }

            return lines;
        }

        public void AnnotationClearAll()
        {
            foreach (LineData data in lineData)
            {
                data.Annotation = null;
            }

            MarginsChanged();
        }

        // ---- native messages ----------------------------------------------------------------

        /// <summary>Sends a Scintilla message. Positions are UTF-8 byte offsets; lines are zero-based.</summary>
        public IntPtr DirectMessage(int msg, IntPtr wParam = default(IntPtr), IntPtr lParam = default(IntPtr))
        {
            int w = (int)wParam.ToInt64();
            int l = (int)lParam.ToInt64();
            switch (msg)
            {
                case SCI_GETLENGTH:
                    return new IntPtr(ByteLength);
                case SCI_GETENDSTYLED:
                    return new IntPtr(Math.Min(endStyled, ByteLength));
                case SCI_STARTSTYLING:
                    StartStyling(w);
                    return IntPtr.Zero;
                case SCI_SETSTYLING:
                    SetStyling(w, _ => (byte)l);
                    return IntPtr.Zero;
                case SCI_SETSTYLINGEX:
                    {
                        int length = Math.Max(0, Math.Min(w, ByteLength - stylingPosition));
                        var buffer = new byte[length];
                        if (length > 0 && lParam != IntPtr.Zero)
                        {
                            Marshal.Copy(lParam, buffer, 0, length);
                        }

                        SetStyling(length, offset => buffer[offset]);
                        return IntPtr.Zero;
                    }

                case SCI_SETLINESTATE:
                    if (w >= 0 && w < lineData.Count)
                    {
                        lineData[w].State = l;
                    }

                    return IntPtr.Zero;
                case SCI_GETLINESTATE:
                    return new IntPtr(w >= 0 && w < lineData.Count ? lineData[w].State : 0);
                case SCI_GETLINECOUNT:
                    return new IntPtr(LineCount);
                case SCI_LINEFROMPOSITION:
                    return new IntPtr(LineFromPosition(ByteToCharPosition(w)));
                case SCI_POSITIONFROMLINE:
                    return new IntPtr(w < 0 || w > LineCount ? -1 : CharToBytePosition(LineStart(w)));
                case SCI_VISIBLEFROMDOCLINE:
                case SCI_DOCLINEFROMVISIBLE:
                    // Folded lines stay on screen in the stand-in, so display lines are document lines.
                    return new IntPtr(Math.Max(0, Math.Min(w, LineCount - 1)));
                case SCI_SETFOLDLEVEL:
                    SetFoldLevel(w, l);
                    return IntPtr.Zero;
                case SCI_GETFOLDLEVEL:
                    return new IntPtr(GetFoldLevel(w));
                case SCI_GETFOLDEXPANDED:
                    return new IntPtr(w >= 0 && w < lineData.Count && !lineData[w].Expanded ? 0 : 1);
                case SCI_ANNOTATIONGETSTYLE:
                    return new IntPtr(w >= 0 && w < lineData.Count ? lineData[w].AnnotationStyle : 0);
                case SCI_ANNOTATIONGETLINES:
                    return new IntPtr(w >= 0 && w < lineData.Count ? GetAnnotationLines(w) : 0);
                case SCI_GETRANGEPOINTER:
                    return RangePointer(w, l);
                case SCI_POSITIONRELATIVECODEUNITS:
                    {
                        int position = ByteToCharPosition(w) + l;
                        return new IntPtr(position < 0 || position > text.Length ? 0 : CharToBytePosition(position));
                    }

                default:
                    return IntPtr.Zero;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dwellTimer.Dispose();
                foreach (Font font in fonts.Values)
                {
                    font.Dispose();
                }

                fonts.Clear();
            }

            TextChangedInternally();
            base.Dispose(disposing);
        }
    }
}
