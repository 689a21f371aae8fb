/*
 * Wraps a ScintillaNET control as the host's IEditor. Text, selection, undo, bookmarks, markers,
 * folds, squiggles, annotations and highlights map onto Scintilla calls, and some of those calls
 * are raw messages that work in UTF-8 byte positions. Syntax colouring runs through a
 * SyntaxStyler, whose buffer callback writes the semantic spans held here. SetSemanticSpans
 * replaces those spans and asks for a restyle from the first changed line, and insert and delete
 * notifications shift or drop them between refreshes. Key, character and mouse handlers add
 * bracket jumps, line copy and cut, block indentation, auto-closed pairs, auto-indent and
 * in-editor drag moves, and forward events to the host. Option and theme changes reapply font,
 * colours and margin layout; the service is attached at construction and detached on dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EditorSupport;
using TalnoTo.Contracts;
using ScintillaNET;

namespace TalnoTo.Editor.Scintilla
{
    /// <summary>
    /// <see cref="IEditor"/> implemented on <see cref="ScintillaNET.Scintilla"/> 5, in direct mode.
    /// </summary>
    public sealed class ScintillaEditor : UserControl, IEditor
    {
        /// <summary>
        /// Scintilla message numbers sent through DirectMessage. ScintillaNET's wrappers take
        /// character positions, but these messages take and return UTF-8 byte positions, which is
        /// why CharacterToBytePosition and the byte fields of SemanticSpan exist.
        /// </summary>
        private const int SCI_GETLENGTH = 2006;
        private const int SCI_DOCLINEFROMVISIBLE = 2221;
        private const int SCI_VISIBLEFROMDOCLINE = 2220;
        private const int SCI_ANNOTATIONGETLINES = 2546;
        private const int SCI_ANNOTATIONGETSTYLE = 2543;
        /// <summary>
        /// Dwell time written when dwell is turned off; MouseDwellMilliseconds reports any stored
        /// value at or above it as 0.
        /// </summary>
        private const int DwellDisabledMilliseconds = 10000000;
        private const int SCI_GETENDSTYLED = 2028;
        private const int SCI_STARTSTYLING = 2032;
        private const int SCI_SETSTYLING = 2033;
        private const int SCI_POSITIONFROMLINE = 2167;
        private const int SCI_POSITIONRELATIVECODEUNITS = 2716;
        /// <summary>
        /// Fold level encoding used by SetFoldRegions: a line's level is this base plus its nesting
        /// depth, with the header flag added on lines that open a region.
        /// </summary>
        private const int SC_FOLDLEVELBASE = 1024;
        private const int SC_FOLDLEVELHEADERFLAG = 8192;
        private const int SCI_SETFOLDLEVEL = 2222;
        private const int SCI_GETFOLDLEVEL = 2223;
        private const int SCI_GETFOLDEXPANDED = 2230;
        /// <summary>
        /// Span count above which ShiftMappingsForEdit drops every semantic span instead of
        /// shifting them one by one.
        /// </summary>
        private const int MaxSemanticMappings = 400000;

        /// <summary>Selections of at most this many lines are left to Scintilla's own Tab indentation.</summary>
        internal const int LargeSelectionLines = 64;

        /// <summary>
        /// Data format that a drag from outside the editor must carry for CanAcceptTextDrag to
        /// accept its text; drags without it are refused.
        /// </summary>
        public const string ObjectNameFormat = "RenleFen.ObjectName";

        /// <summary>
        /// Bit of DragEventArgs.KeyState that is set while Ctrl is held; AllowedDropEffect turns it
        /// into a copy instead of a move.
        /// </summary>
        private const int MK_CONTROL = 8;
        /// <summary>
        /// Scintilla margin indexes for line numbers, bookmark symbols and fold symbols, in that
        /// order.
        /// </summary>
        private const int LineNumberMargin = 0;
        private const int BookmarkMargin = 1;
        private const int FoldMargin = 2;
        /// <summary>
        /// Marker 0 is the bookmark; ToMarkerNumber uses 1 to 3 for the other kinds, all inside the
        /// bookmark margin's mask of 15.
        /// </summary>
        internal const int MarkerBookmark = 0;
        /// <summary>
        /// Indicator numbers selected through IndicatorCurrent before a fill or clear; each overlay
        /// kind has its own number, so clearing one kind leaves the others intact.
        /// </summary>
        internal const int IndicatorError = 8;
        internal const int IndicatorWarning = 9;
        internal const int IndicatorSuggestion = 10;
        internal const int IndicatorHint = 11;
        internal const int IndicatorAutoClose = 12;
        internal const int IndicatorSearchMatch = 13;
        internal const int IndicatorSnippetMandatory = 14;
        internal const int IndicatorSnippetOptional = 15;
        internal const int IndicatorSnippetChoice = 16;
        /// <summary>
        /// Annotation styles, one per SquiggleKind; the annotation methods read a line's style back
        /// to tell which kind owns its note.
        /// </summary>
        internal const int StyleAnnotationError = 240;
        internal const int StyleAnnotationWarning = 241;
        internal const int StyleAnnotationHint = 242;
        internal const int StyleAnnotationSuggestion = 243;

        /// <summary>
        /// The wrapped control; every editor operation is forwarded to it.
        /// </summary>
        private readonly ScintillaEditor2 _scintilla;
        private readonly ScintillaEditorService _service;
        private readonly SyntaxStyler _styler;
        /// <summary>
        /// Never empty: the constructor and the DialectId setter substitute the common dialect.
        /// </summary>
        private string _dialectId;
        private bool _disposed;
        /// <summary>
        /// Drag-move state. It is armed on a left press over a single non-empty selection, whose
        /// bounds are captured in the two fields below, and disarmed on mouse up, drag leave or
        /// drop.
        /// </summary>
        private bool _dragMoveArmed;
        private int _dragMoveStart;
        private int _dragMoveEnd;
        /// <summary>
        /// Semantic spans sorted by Start, each with its UTF-8 byte range; FillStyleBuffer reads
        /// them and ShiftMappingsForEdit keeps them aligned across edits.
        /// </summary>
        private List<SemanticSpan> _semanticMappings = new List<SemanticSpan>();
        /// <summary>
        /// Time of the last span shift, and a count of shifts that came less than 200000 ticks (20
        /// ms) apart, used to detect bursts of edits.
        /// </summary>
        private long _lastSemanticRemapTicks;
        private int _semanticRemapBurst;
        private EditorTheme _editorTheme;
        /// <summary>
        /// Font family and size last passed to EditorStyler, so that ApplyOptions restyles only
        /// when either one changes.
        /// </summary>
        private string _appliedFont;
        private float _appliedSize;

        // Mono's WinForms has no Control.DeviceDpi and no DpiChangedAfterParent (.NET 4.7): the DPI is
        // read from the screen, and the editor's own DPI event is one that never fires there.
        private new int DeviceDpi { get { using (Graphics g = _scintilla.CreateGraphics()) { return (int)Math.Round(g.DpiX); } } }

        /// <summary>
        /// Subscribed in the constructor alongside Scintilla's own DPI event; nothing in this class
        /// raises it.
        /// </summary>
        private new event EventHandler DpiChangedAfterParent;

        /// <summary>Create with a default service (used by tests).</summary>
        public ScintillaEditor()
            : this(ScintillaEditorService.Shared, null)
        {
        }

        /// <summary>
        /// Builds the Scintilla control and wires every handler before options are applied, so the
        /// first ApplyFontAndTheme and ApplyOptions run on a fully configured control. A null or
        /// empty dialect falls back to the common dialect.
        /// </summary>
        internal ScintillaEditor(ScintillaEditorService service, string dialectId)
        {
            _service = service;
            _dialectId = string.IsNullOrEmpty(dialectId) ? CommonDialectClassifier.DialectId : dialectId;
            // Layout is suspended while the docked child is added, then resumed without forcing a
            // layout pass.
            SuspendLayout();
            _scintilla = new ScintillaEditor2
            {
                Dock = DockStyle.Fill,
                Name = ScintillaMacros.ScintillaName,
                BorderStyle = ScintillaNET.BorderStyle.None,
            };
            Controls.Add(_scintilla);
            ResumeLayout(false);
            _scintilla.Technology = Technology.DirectWrite;
            _scintilla.UseTabs = true;
            _scintilla.IdleStyling = IdleStyling.All;
            // The horizontal scroll width starts at one pixel and, with tracking on, grows as
            // wider lines are drawn.
            _scintilla.ScrollWidth = 1;
            _scintilla.ScrollWidthTracking = true;
            _scintilla.Margins[LineNumberMargin].Type = ScintillaNET.MarginType.Number;
            _scintilla.Margins[BookmarkMargin].Type = ScintillaNET.MarginType.Symbol;
            // Markers 0-3: the bookmark and the three other marker kinds.
            _scintilla.Margins[BookmarkMargin].Mask = 15u;
            _scintilla.Margins[BookmarkMargin].Sensitive = true;
            _scintilla.Margins[FoldMargin].Type = ScintillaNET.MarginType.Symbol;
            // The fold margin shows only Scintilla's folder markers; with AutomaticFold, Scintilla
            // draws the folds and toggles them on margin clicks.
            _scintilla.Margins[FoldMargin].Mask = Marker.MaskFolders;
            _scintilla.Margins[FoldMargin].Sensitive = true;
            _scintilla.AutomaticFold = AutomaticFold.Show | AutomaticFold.Click;
            _scintilla.Markers[Marker.Folder].Symbol = MarkerSymbol.BoxPlus;
            _scintilla.Markers[Marker.FolderOpen].Symbol = MarkerSymbol.BoxMinus;
            _scintilla.Markers[Marker.FolderEnd].Symbol = MarkerSymbol.BoxPlusConnected;
            _scintilla.Markers[Marker.FolderOpenMid].Symbol = MarkerSymbol.BoxMinusConnected;
            _scintilla.Markers[Marker.FolderMidTail].Symbol = MarkerSymbol.TCorner;
            _scintilla.Markers[Marker.FolderSub].Symbol = MarkerSymbol.VLine;
            _scintilla.Markers[Marker.FolderTail].Symbol = MarkerSymbol.LCorner;
            _scintilla.AnnotationVisible = Annotation.Boxed;
            _scintilla.SetFoldFlags(FoldFlags.LineAfterContracted);
            _scintilla.TabIndents = true;
            _scintilla.BackspaceUnindents = true;
            _scintilla.EndAtLastLine = false;
            _scintilla.MultipleSelection = true;
            _scintilla.AdditionalSelectionTyping = true;
            _scintilla.MultiPaste = MultiPaste.Each;
            _scintilla.VirtualSpaceOptions = VirtualSpace.RectangularSelection;
            _scintilla.AutoCIgnoreCase = true;
            // The styler colours text with the dialect's tokenizer. It is given FillStyleBuffer as
            // its buffer callback, which writes semantic style ids into a byte buffer for a
            // requested range.
            _styler = new SyntaxStyler(_scintilla, service.GetTokenizer(_dialectId));
            _styler.BufferCallback = FillStyleBuffer;
            _scintilla.DwellStart += OnScintillaDwellStart;
            _scintilla.DwellEnd += OnScintillaDwellEnd;
            _scintilla.ClickInterceptor = OnCtrlClick;
            _scintilla.AllowDrop = true;
            _scintilla.MouseDown += OnScintillaMouseDownForDrag;
            // Any mouse release disarms a pending drag move, so a click inside the selection
            // without a drag leaves no stale state behind.
            _scintilla.MouseUp += (sender, e) => _dragMoveArmed = false;
            _scintilla.DragEnter += OnScintillaDragEnter;
            // DragOver shares the DragEnter handler, so the drop effect and the caret follow the
            // pointer for the whole drag.
            _scintilla.DragOver += OnScintillaDragEnter;
            _scintilla.DragLeave += OnScintillaDragLeave;
            _scintilla.DragDrop += OnScintillaDragDrop;

            // Options starts at its defaults; any later change reapplies them through
            // OnOptionsChanged.
            Options = new EditorOptions();
            Options.Changed += OnOptionsChanged;
            _scintilla.CharAdded += OnScintillaCharAdded;
            _scintilla.UpdateUI += OnScintillaUpdateUI;
            _scintilla.KeyDown += OnScintillaKeyDown;
            ConfigureKeyBindings();
            _scintilla.MouseClick += OnScintillaMouseClick;
            _scintilla.MarginClick += OnScintillaMarginClick;
            // Scintilla's own context menu is off; right clicks are reported through
            // ContextMenuRequested instead.
            _scintilla.UsePopup(PopupMode.Never);
            _scintilla.MouseUp += (_, e) =>
            {
                if (e.Button == MouseButtons.Right)
                {
                    // The menu position is the character nearest the click, or the caret when the
                    // click is too far from any text for CharPositionFromPointClose to return one.
                    ContextMenuRequested?.Invoke(
                        this,
                        new EditorContextMenuEventArgs
                        {
                            ScreenPoint = _scintilla.PointToScreen(e.Location),
                            Position = _scintilla.CharPositionFromPointClose(e.X, e.Y) < 0
                                ? _scintilla.CurrentPosition
                                : _scintilla.CharPositionFromPointClose(e.X, e.Y),
                        });
                }
            };
            // Insertions are handled after they happen and deletions before, so the deleted text
            // is still there to be measured.
            _scintilla.Insert += OnTextInserted;
            _scintilla.BeforeDelete += OnTextDeleted;
            // Both DPI events lead to ApplyOptions, which lays out the margins again for the
            // current DPI.
            _scintilla.DpiChangedAfterParent += OnScintillaDpiChanged;
            DpiChangedAfterParent += OnEditorDpiChanged;
            // ApplyFontAndTheme records the font and size it applies, so the ApplyOptions call
            // that follows finds them unchanged and only sets the remaining options.
            ApplyFontAndTheme();
            ApplyOptions();
            service.Attach(this);
        }

        /// <summary>Converts a character position to Scintilla's UTF-8 byte position.</summary>
        private int CharacterToBytePosition(int position)
        {
            // Position 0 and negative positions map to byte 0. Otherwise the line's first byte is
            // found, and Scintilla advances from it by the number of UTF-16 code units between the
            // line start and the position. For example, in a line starting at byte 40 with the
            // text "é=", a character offset of 2 gives 40 + 2 + 1 = 43.
            if (position <= 0)
            {
                return 0;
            }

            int line = _scintilla.LineFromPosition(position);
            int lineStart = _scintilla.Lines[line].Position;
            int lineByteStart = (int)_scintilla.DirectMessage(SCI_POSITIONFROMLINE, (IntPtr)line);
            return (int)_scintilla.DirectMessage(SCI_POSITIONRELATIVECODEUNITS, (IntPtr)lineByteStart, (IntPtr)(position - lineStart));
        }

        /// <summary>The hosting control.</summary>
        public Control Control => this;

        /// <summary>The current text.</summary>
        public override string Text
        {
            get
            {
                return _scintilla.Text;
            }

            set
            {
                // Scintilla refuses text changes while read-only, so the flag is lifted for the
                // assignment and restored afterwards; null loads as an empty document.
                bool wasReadOnly = _scintilla.ReadOnly;
                _scintilla.ReadOnly = false;
                _scintilla.Text = value ?? string.Empty;
                // A freshly loaded document has no edit history and is not modified.
                _scintilla.EmptyUndoBuffer();
                _scintilla.SetSavePoint();
                _scintilla.ReadOnly = wasReadOnly;
            }
        }

        /// <summary>Length of the text.</summary>
        public int TextLength => _scintilla.TextLength;

        /// <summary>Whether edits are rejected.</summary>
        public bool ReadOnly
        {
            get
            {
                return _scintilla.ReadOnly;
            }

            set
            {
                _scintilla.ReadOnly = value;
            }
        }

        /// <summary>
        /// True when a drag move is armed, the editor accepts edits and the captured range is
        /// non-empty; it does not look at Scintilla's current selection.
        /// </summary>
        private bool HasSelection() => _dragMoveArmed && !_scintilla.ReadOnly && _dragMoveEnd > _dragMoveStart;

        /// <summary>
        /// Text from outside the editor is accepted only when the editor is writable and the
        /// payload carries both the ObjectNameFormat marker and Unicode text; file drops are
        /// refused even when they also carry text.
        /// </summary>
        private bool CanAcceptTextDrag(DragEventArgs drag)
        {
            return !_scintilla.ReadOnly
                && drag.Data != null
                && drag.Data.GetDataPresent(ObjectNameFormat)
                && drag.Data.GetDataPresent(DataFormats.UnicodeText)
                && !drag.Data.GetDataPresent(DataFormats.FileDrop);
        }

        /// <summary>
        /// A drop on no character, or inside the captured range with both ends included, is
        /// refused. Otherwise Ctrl picks copy and its absence picks move, and the drag source must
        /// allow that choice; a copy-only source with Ctrl up yields None.
        /// </summary>
        private DragDropEffects AllowedDropEffect(DragEventArgs drag, int position)
        {
            if (position < 0 || (position >= _dragMoveStart && position <= _dragMoveEnd))
            {
                return DragDropEffects.None;
            }

            DragDropEffects preferred = (drag.KeyState & MK_CONTROL) != 0
                ? DragDropEffects.Copy
                : DragDropEffects.Move;
            bool allowed = (drag.AllowedEffect & preferred) != 0;
            if (!allowed)
            {
                return DragDropEffects.None;
            }

            return preferred;
        }

        /// <summary>
        /// Handles both DragEnter and DragOver. An armed drag move is judged by AllowedDropEffect,
        /// while a drag from outside may only copy. In both cases the caret follows the hovered
        /// character as a drop cue.
        /// </summary>
        private void OnScintillaDragEnter(object sender, DragEventArgs drag)
        {
            if (_dragMoveArmed)
            {
                if (!HasSelection())
                {
                    drag.Effect = DragDropEffects.None;
                    return;
                }

                int movePosition = HoveredPosition(drag);
                drag.Effect = AllowedDropEffect(drag, movePosition);
                if (movePosition >= 0)
                {
                    _scintilla.GotoPosition(movePosition);
                }

                return;
            }

            if (!CanAcceptTextDrag(drag))
            {
                drag.Effect = DragDropEffects.None;
                return;
            }

            drag.Effect = (drag.AllowedEffect & DragDropEffects.Copy) != 0
                ? DragDropEffects.Copy
                : DragDropEffects.None;
            int position = HoveredPosition(drag);
            if (position >= 0)
            {
                _scintilla.GotoPosition(position);
            }
        }

        /// <summary>
        /// Puts the captured range back as the selection, with the caret at its end, and disarms
        /// the move.
        /// </summary>
        private void RestoreCapturedSelection()
        {
            if (HasSelection())
            {
                _scintilla.SetSelection(_dragMoveEnd, _dragMoveStart);
            }

            _dragMoveArmed = false;
        }

        private void OnScintillaDragLeave(object sender, EventArgs e)
        {
            RestoreCapturedSelection();
        }

        /// <summary>
        /// An armed move completes through CompleteMove. Otherwise, accepted outside text is
        /// inserted at the hovered character, or at the caret when there is no character under the
        /// point, as one undo step with the caret after it. Empty text is refused.
        /// </summary>
        private void OnScintillaDragDrop(object sender, DragEventArgs drag)
        {
            if (_dragMoveArmed)
            {
                CompleteMove(drag);
                return;
            }

            if (!CanAcceptTextDrag(drag) || !(drag.Data.GetData(DataFormats.UnicodeText) is string text) || text.Length == 0)
            {
                drag.Effect = DragDropEffects.None;
                return;
            }

            int position = HoveredPosition(drag);
            if (position < 0)
            {
                position = _scintilla.CurrentPosition;
            }

            _scintilla.BeginUndoAction();
            try
            {
                _scintilla.InsertText(position, text);
                _scintilla.SetEmptySelection(position + text.Length);
            }
            finally
            {
                _scintilla.EndUndoAction();
            }

            drag.Effect = DragDropEffects.Copy;
            _scintilla.Focus();
        }

        /// <summary>
        /// Disarms first, then checks the drop. With no captured range, a refused effect or a range
        /// reaching past the current text, the original selection is restored and nothing is
        /// edited.
        /// </summary>
        private void CompleteMove(DragEventArgs drag)
        {
            bool hadSelection = HasSelection();
            int start = _dragMoveStart;
            int end = _dragMoveEnd;
            _dragMoveArmed = false;
            int destination = HoveredPosition(drag);
            DragDropEffects effect = hadSelection
                ? AllowedDropEffect(drag, destination)
                : DragDropEffects.None;
            int length = end - start;

            if (effect == DragDropEffects.None || length <= 0 || end > _scintilla.TextLength)
            {
                if (hadSelection)
                {
                    _scintilla.SetSelection(end, start);
                }

                drag.Effect = DragDropEffects.None;
                return;
            }

            // The copy and the delete form a single undo action. On a move the source is removed
            // first, so a destination after it shifts left by the moved length. For example,
            // moving 10..15 to 30 deletes five characters, inserts at 25 and selects 25..30.
            string text = _scintilla.GetTextRange(start, length);
            _scintilla.BeginUndoAction();
            try
            {
                int insertionPosition = destination;
                if (effect == DragDropEffects.Move)
                {
                    _scintilla.DeleteRange(start, length);
                    if (insertionPosition > end)
                    {
                        insertionPosition -= length;
                    }
                }

                _scintilla.InsertText(insertionPosition, text);
                _scintilla.SetSelection(insertionPosition + text.Length, insertionPosition);
            }
            finally
            {
                _scintilla.EndUndoAction();
            }

            // The effect is reported as Copy for moves as well, because the deletion has already
            // been done here.
            drag.Effect = DragDropEffects.Copy;
            _scintilla.Focus();
        }

        /// <summary>
        /// Drag coordinates arrive in screen space and are converted to client space before the hit
        /// test.
        /// </summary>
        private int HoveredPosition(DragEventArgs drag)
        {
            Point client = _scintilla.PointToClient(new Point(drag.X, drag.Y));
            return _scintilla.CharPositionFromPoint(client.X, client.Y);
        }

        /// <summary>True when the text has been modified since the last save / load.</summary>
        public bool IsModified => _scintilla.Modified;

        /// <summary>Marks the current text as saved.</summary>
        public void MarkSaved()
        {
            _scintilla.SetSavePoint();
        }

        /// <summary>Number of lines in the text.</summary>
        public int LineCount => _scintilla.Lines.Count;

        /// <summary>Gets the text of the specified zero-based line, including any terminating line ending.</summary>
        public string GetLineText(int line) => _scintilla.Lines[line].Text;

        /// <summary>Gets the position of the start of the specified zero-based line.</summary>
        public int GetLineStart(int line) => _scintilla.Lines[line].Position;

        /// <summary>Gets the zero-based line containing the position.</summary>
        public int GetLineFromPosition(int position) => _scintilla.LineFromPosition(position);

        /// <summary>Gets the text of the specified range.</summary>
        public string GetText(int start, int length) => _scintilla.GetTextRange(start, length);

        /// <summary>Inserts text at the specified position.</summary>
        public void Insert(int position, string text) => _scintilla.InsertText(position, text);

        /// <summary>Replaces a range of text.</summary>
        public void Replace(int start, int length, string text)
        {
            // The target covers start to start + length; a null replacement deletes the range.
            _scintilla.TargetStart = start;
            _scintilla.TargetEnd = start + length;
            _scintilla.ReplaceTarget(text ?? string.Empty);
        }

        /// <summary>Deletes a range of text.</summary>
        public void Delete(int start, int length) => _scintilla.DeleteRange(start, length);

        /// <summary>Reverts the most recent edit.</summary>
        public void Undo() => _scintilla.Undo();

        /// <summary>Reapplies the most recently undone edit.</summary>
        public void Redo() => _scintilla.Redo();

        /// <summary>True when there is an edit to undo.</summary>
        public bool CanUndo => _scintilla.CanUndo;

        /// <summary>True when there is an edit to redo.</summary>
        public bool CanRedo => _scintilla.CanRedo;

        /// <summary>Starts an undo group; edits until the matching EndUndoGroup revert as one command.</summary>
        public void BeginUndoGroup() => _scintilla.BeginUndoAction();

        /// <summary>Ends the undo group started by BeginUndoGroup.</summary>
        public void EndUndoGroup() => _scintilla.EndUndoAction();

        /// <summary>Current caret position.</summary>
        public int CaretPosition
        {
            get
            {
                return _scintilla.CurrentPosition;
            }

            set
            {
                // Setting the caret collapses the selection, including any extra selections, to
                // that position.
                _scintilla.SetEmptySelection(value);
            }
        }

        /// <summary>1-based caret line.</summary>
        public int CaretLine => _scintilla.CurrentLine + 1;

        /// <summary>1-based caret column.</summary>
        public int CaretColumn => _scintilla.GetColumn(_scintilla.CurrentPosition) + 1;

        /// <summary>The primary selection range.</summary>
        public EditorSelection Selection
        {
            get
            {
                // Scintilla's SetSelection takes the caret first and the anchor second; the getter
                // reads anchor then caret, and the setter passes End as the caret and Start as the
                // anchor.
                return new EditorSelection(_scintilla.AnchorPosition, _scintilla.CurrentPosition);
            }

            set
            {
                _scintilla.SetSelection(value.End, value.Start);
            }
        }

        /// <summary>The selected text, or an empty string.</summary>
        public string SelectedText => _scintilla.SelectedText;

        /// <summary>Selects a range as the primary selection.</summary>
        public void Select(int start, int length) => _scintilla.SetSelection(start + length, start);

        /// <summary>Goes to the specified zero-based line and makes it visible.</summary>
        public void GoToLine(int line)
        {
            TraceLog.Write("ScintillaEditor.GoToLine");
            // The line is clamped into range and revealed if it is folded away, and the caret
            // moves to its start before being scrolled into view.
            line = Math.Max(0, Math.Min(line, _scintilla.Lines.Count - 1));
            _scintilla.Lines[line].EnsureVisible();
            _scintilla.GotoPosition(_scintilla.Lines[line].Position);
            _scintilla.ScrollCaret();
        }

        /// <summary>Scrolls the view so the caret is visible.</summary>
        public void ScrollToCaret()
        {
            TraceLog.Write("ScintillaEditor.ScrollToCaret");
            _scintilla.ScrollCaret();
        }

        /// <summary>Zero-based visible line at the top of the viewport.</summary>
        public int FirstVisibleLine
        {
            get => _scintilla.FirstVisibleLine;
            set => _scintilla.FirstVisibleLine = Math.Max(0, Math.Min(value, _scintilla.Lines.Count - 1));
        }

        /// <summary>Raised when the view scrolls vertically.</summary>
        public event EventHandler ViewScrolled;

        /// <summary>Raised on a mouse click in the text area.</summary>
        public event MouseEventHandler TextAreaClick;

        void IEditor.Focus() => _scintilla.Focus();

        /// <summary>All selections: one entry when there is a single cursor.</summary>
        public IReadOnlyList<EditorSelection> Selections
        {
            get
            {
                // Each Scintilla selection becomes one anchor-and-caret entry, in Scintilla's
                // selection order.
                var selections = new List<EditorSelection>();
                for (int i = 0; i < _scintilla.Selections.Count; i++)
                {
                    selections.Add(new EditorSelection(_scintilla.Selections[i].Anchor, _scintilla.Selections[i].Caret));
                }

                return selections;
            }
        }

        /// <summary>Replaces the selections with the given collection.</summary>
        public void SetSelections(IEnumerable<EditorSelection> selections)
        {
            // The first entry replaces all existing selections and each later entry is added to
            // them; an empty sequence leaves the selections unchanged.
            bool first = true;
            foreach (EditorSelection s in selections)
            {
                if (first)
                {
                    _scintilla.SetSelection(s.End, s.Start);
                    first = false;
                }
                else
                {
                    _scintilla.AddSelection(s.End, s.Start);
                }
            }
        }

        /// <summary>Adds a selection range.</summary>
        public void AddSelection(int start, int length) => _scintilla.AddSelection(start + length, start);

        /// <summary>Position of the bracket matching the one at or just before the position (-1 when none).</summary>
        /// <remarks>
        /// A bracket inside a comment or a literal is ignored, so it never pairs with an unrelated one.
        /// </remarks>
        public int FindMatchingBracket(int position)
        {
            // Looks at the character at the position and then the one before it, so a caret just
            // after a closing bracket still finds its partner. The first bracket outside comments
            // and literals that has a match wins.
            foreach (var pos in new[] { position, position - 1 })
            {
                if (pos < 0 || pos >= _scintilla.TextLength)
                {
                    continue;
                }

                char brace = _scintilla.GetCharAt(pos);
                if (EditorOptions.BraceCharacters.IndexOf(brace) < 0 || IsInCommentOrString(pos))
                {
                    continue;
                }

                int match = _scintilla.BraceMatch(pos);
                if (match >= 0)
                {
                    return match;
                }
            }

            return -1;
        }

        /// <summary>Zero-based lines carrying the user's bookmark (marker 0), in ascending order.</summary>
        public IReadOnlyList<int> Bookmarks
        {
            get
            {
                var lines = new List<int>();
                for (int line = _scintilla.Lines[0].MarkerNext(1u << MarkerBookmark); line >= 0 && !lines.Contains(line); line = line + 1 < _scintilla.Lines.Count ? _scintilla.Lines[line + 1].MarkerNext(1u << MarkerBookmark) : -1)
                {
                    lines.Add(line);
                }

                return lines;
            }
        }

        /// <summary>Toggles the bookmark on the specified zero-based line.</summary>
        public void ToggleBookmark(int line)
        {
            // Bit 0 of the line's marker mask decides between deleting and adding the bookmark.
            if ((_scintilla.Lines[line].MarkerGet() & (1u << MarkerBookmark)) != 0)
            {
                _scintilla.Lines[line].MarkerDelete(MarkerBookmark);
                return;
            }

            _scintilla.Lines[line].MarkerAdd(MarkerBookmark);
        }

        /// <summary>Removes all bookmarks.</summary>
        public void ClearBookmarks()
        {
            _scintilla.MarkerDeleteAll(MarkerBookmark);
        }

        /// <summary>The bookmark line after the given line (wrapping), or -1.</summary>
        public int NextBookmark(int line)
        {
            IReadOnlyList<int> bookmarks = Bookmarks;
            if (bookmarks.Count == 0)
            {
                return -1;
            }

            foreach (int l in bookmarks)
            {
                if (l > line)
                {
                    return l;
                }
            }

            return bookmarks[0];
        }

        /// <summary>The bookmark line before the given line (wrapping), or -1.</summary>
        public int PreviousBookmark(int line)
        {
            IReadOnlyList<int> bookmarks = Bookmarks;
            if (bookmarks.Count == 0)
            {
                return -1;
            }

            for (int i = bookmarks.Count - 1; i >= 0; i--)
            {
                if (bookmarks[i] < line)
                {
                    return bookmarks[i];
                }
            }

            return bookmarks[bookmarks.Count - 1];
        }

        /// <summary>Adds a marker of the given kind to a zero-based line.</summary>
        public void SetMarker(int line, EditorMarkerKind kind)
        {
            TraceLog.Write("ScintillaEditor.SetMarker");
            _scintilla.Lines[line].MarkerAdd(ToMarkerNumber(kind));
        }

        /// <summary>Removes markers of the given kind.</summary>
        public void ClearMarkers(EditorMarkerKind kind)
        {
            TraceLog.Write("ScintillaEditor.ClearMarkers");
            _scintilla.MarkerDeleteAll(ToMarkerNumber(kind));
        }

        /// <summary>
        /// Maps three kinds to markers 1 to 3; every other kind maps to marker 0, the bookmark
        /// marker.
        /// </summary>
        private static int ToMarkerNumber(EditorMarkerKind kind)
        {
            switch (kind)
            {
                case EditorMarkerKind.SearchMatch: return 1;
                case EditorMarkerKind.ErrorLine: return 2;
                case EditorMarkerKind.CurrentStatement: return 3;
                default: return MarkerBookmark;
            }
        }

        /// <summary>Sets the fold levels from the given regions; only changed levels are written.</summary>
        public void SetFoldRegions(IEnumerable<FoldRegion> regions)
        {
            TraceLog.Write(ResourceStrings.SetFoldRegionsTrace());
            int lineCount = _scintilla.Lines.Count;
            int[] depth = new int[lineCount + 1];
            bool[] header = new bool[lineCount + 1];
            foreach (FoldRegion region in regions ?? Enumerable.Empty<FoldRegion>())
            {
                if (region.StartLine >= 0 && region.EndLine > region.StartLine && region.EndLine < lineCount)
                {
                    header[region.StartLine] = true;
                    for (int line = region.StartLine + 1; line <= region.EndLine; line++)
                    {
                        depth[line]++;
                    }
                }
            }

            for (int line = 0; line < lineCount; line++)
            {
                int level = SC_FOLDLEVELBASE + depth[line] + (header[line] ? SC_FOLDLEVELHEADERFLAG : 0);
                if ((int)_scintilla.DirectMessage(SCI_GETFOLDLEVEL, (IntPtr)line) != level)
                {
                    _scintilla.DirectMessage(SCI_SETFOLDLEVEL, (IntPtr)line, (IntPtr)level);
                }
            }
        }

        /// <summary>Toggles the fold on the specified zero-based line.</summary>
        public void ToggleFold(int line)
        {
            _scintilla.Lines[line].ToggleFold();
        }

        /// <summary>The fold header line of the given line (itself when it is a header), or -1.</summary>
        public int GetFoldHeader(int line)
        {
            // A header line answers with itself; any other line in range asks Scintilla for its
            // fold parent, which is -1 at top level.
            if (line < 0 || line >= _scintilla.Lines.Count)
            {
                return -1;
            }

            if (((int)_scintilla.Lines[line].FoldLevelFlags & SC_FOLDLEVELHEADERFLAG) != 0)
            {
                return line;
            }

            return _scintilla.Lines[line].FoldParent;
        }

        /// <summary>True when the line is a fold header whose fold is collapsed.</summary>
        public bool IsFoldCollapsed(int line)
        {
            if (line < 0 || line >= _scintilla.Lines.Count)
            {
                return false;
            }

            // Reads the level and the expanded flag by raw message: a fold is collapsed when the
            // header flag is set and Scintilla reports it as not expanded.
            return ((int)_scintilla.DirectMessage(SCI_GETFOLDLEVEL, (IntPtr)line) & SC_FOLDLEVELHEADERFLAG) != 0
                && (int)_scintilla.DirectMessage(SCI_GETFOLDEXPANDED, (IntPtr)line) == 0;
        }

        /// <summary>Collapses or expands the fold headed by the given line.</summary>
        public void SetFoldCollapsed(int line, bool collapsed)
        {
            // Non-header and out-of-range lines are ignored, and the fold is toggled only when its
            // state differs, so repeated calls change nothing.
            if (line < 0 || line >= _scintilla.Lines.Count || ((int)_scintilla.Lines[line].FoldLevelFlags & SC_FOLDLEVELHEADERFLAG) == 0)
            {
                return;
            }

            if (IsFoldCollapsed(line) != collapsed)
            {
                _scintilla.Lines[line].ToggleFold();
            }
        }

        /// <summary>Zero-based lines carrying the given marker kind, in ascending line order.</summary>
        public IReadOnlyList<int> GetMarkerLines(EditorMarkerKind kind)
        {
            var lines = new List<int>();
            uint mask = 1u << ToMarkerNumber(kind);
            // The same MarkerNext walk as Bookmarks, for one kind's marker bit; it starts at -1
            // when the document reports no lines.
            for (int line = _scintilla.Lines.Count == 0 ? -1 : _scintilla.Lines[0].MarkerNext(mask); line >= 0; line = line + 1 < _scintilla.Lines.Count ? _scintilla.Lines[line + 1].MarkerNext(mask) : -1)
            {
                lines.Add(line);
            }

            return lines;
        }

        /// <summary>Collapses every fold.</summary>
        public void CollapseAllFolds() => _scintilla.FoldAll(FoldAction.Contract);

        /// <summary>Expands every fold.</summary>
        public void ExpandAllFolds() => _scintilla.FoldAll(FoldAction.Expand);

        /// <summary>
        /// Unlisted kinds fall back to the error indicator, matching the error style that the
        /// annotation methods choose for them.
        /// </summary>
        private static int ToIndicatorNumber(SquiggleKind kind)
        {
            switch (kind)
            {
                case SquiggleKind.Warning: return IndicatorWarning;
                case SquiggleKind.InfoSuggestion: return IndicatorSuggestion;
                case SquiggleKind.Hint: return IndicatorHint;
                default: return IndicatorError;
            }
        }

        /// <summary>Draws a squiggle (indicator) under the given range.</summary>
        public void AddSquiggle(int start, int length, SquiggleKind kind)
        {
            TraceLog.Write("ScintillaEditor.AddSquiggle");
            // Indicator fills and clears apply to whichever indicator IndicatorCurrent selects, so
            // it is set before each one.
            _scintilla.IndicatorCurrent = ToIndicatorNumber(kind);
            _scintilla.IndicatorFillRange(start, length);
        }

        /// <summary>Removes the squiggles of the given kind.</summary>
        public void ClearSquiggles(SquiggleKind kind)
        {
            TraceLog.Write("ScintillaEditor.ClearSquiggles");
            _scintilla.IndicatorCurrent = ToIndicatorNumber(kind);
            // Clearing the whole text for the kind's indicator removes every squiggle of that kind
            // and none of any other kind.
            _scintilla.IndicatorClearRange(0, _scintilla.TextLength);
        }

        /// <summary>Sets annotation text on the given zero-based line.</summary>
        public void SetAnnotation(int line, string text, SquiggleKind kind)
        {
            TraceLog.Write("ScintillaEditor.SetAnnotation");
            if (kind == SquiggleKind.InfoSuggestion && !string.IsNullOrEmpty(_scintilla.Lines[line].AnnotationText)
                && _scintilla.Lines[line].AnnotationStyle != StyleAnnotationSuggestion)
            {
                // A suggestion never displaces an advisory hint or a real diagnostic.
                return;
            }

            // Any other kind overwrites the line's note, and the style records which kind now owns
            // it, with error for unlisted kinds.
            _scintilla.Lines[line].AnnotationText = text;
            _scintilla.Lines[line].AnnotationStyle = kind == SquiggleKind.InfoSuggestion ? StyleAnnotationSuggestion
                : kind == SquiggleKind.Hint ? StyleAnnotationHint
                : kind == SquiggleKind.Warning ? StyleAnnotationWarning : StyleAnnotationError;
        }

        /// <summary>Removes every annotation the editor has set.</summary>
        public void ClearAnnotations()
        {
            TraceLog.Write("ScintillaEditor.ClearAnnotations");
            _scintilla.AnnotationClearAll();
        }

        /// <summary>Removes the annotations of the given kind.</summary>
        public void ClearAnnotations(SquiggleKind kind)
        {
            TraceLog.Write("ScintillaEditor.ClearAnnotations(kind)");
            // Only notes whose style matches the kind are removed; notes of other kinds stay.
            int ownStyle = kind == SquiggleKind.InfoSuggestion ? StyleAnnotationSuggestion
                : kind == SquiggleKind.Hint ? StyleAnnotationHint
                : kind == SquiggleKind.Warning ? StyleAnnotationWarning : StyleAnnotationError;
            for (int line = 0, lines = _scintilla.Lines.Count; line < lines; line++)
            {
                Line entry = _scintilla.Lines[line];
                if (entry.AnnotationLines > 0 && entry.AnnotationStyle == ownStyle)
                {
                    entry.AnnotationText = null;
                }
            }
        }

        /// <summary>Replaces the annotations of one kind across every line (diffing in place).</summary>
        public void SetAnnotations(IDictionary<int, string> notes, SquiggleKind kind)
        {
            TraceLog.Write("ScintillaEditor.SetAnnotations");
            // Walks every line once. A line with no note gets this kind's note if one is given,
            // and a line that already holds this kind's note is cleared or rewritten. Lines held
            // by another kind stay as they are. Notes keyed to lines past the end are ignored,
            // null or empty notes count as none, and text is written only when it differs.
            int ownStyle = kind == SquiggleKind.InfoSuggestion ? StyleAnnotationSuggestion
                : kind == SquiggleKind.Hint ? StyleAnnotationHint
                : kind == SquiggleKind.Warning ? StyleAnnotationWarning : StyleAnnotationError;
            for (int line = 0, lines = _scintilla.Lines.Count; line < lines; line++)
            {
                bool isBoxed = (int)_scintilla.DirectMessage(SCI_ANNOTATIONGETLINES, (IntPtr)line) > 0;
                bool hasNote = notes.TryGetValue(line, out string note) && !string.IsNullOrEmpty(note);
                if (!isBoxed)
                {
                    if (hasNote)
                    {
                        _scintilla.Lines[line].AnnotationText = note;
                        _scintilla.Lines[line].AnnotationStyle = ownStyle;
                    }
                }
                else if ((int)_scintilla.DirectMessage(SCI_ANNOTATIONGETSTYLE, (IntPtr)line) == ownStyle)
                {
                    // Only lines of this kind are owned: another kind's note on the same line is never displaced.
                    if (!hasNote)
                    {
                        _scintilla.Lines[line].AnnotationText = null;
                    }
                    else if (_scintilla.Lines[line].AnnotationText != note)
                    {
                        _scintilla.Lines[line].AnnotationText = note;
                    }
                }
            }
        }

        /// <summary>Text of the annotation under the given zero-based line, or null when there is none.</summary>
        public string GetAnnotationAt(int line)
        {
            return line < 0 || line >= _scintilla.Lines.Count ? null : _scintilla.Lines[line].AnnotationText;
        }

        /// <summary>Paints a transient search-match highlight over the given ranges.</summary>
        public void SetSearchHighlights(IEnumerable<EditorSelection> ranges)
        {
            // Earlier highlights are cleared first, and empty ranges are skipped.
            ClearSearchHighlights();
            _scintilla.IndicatorCurrent = IndicatorSearchMatch;
            foreach (var r in ranges)
            {
                if (r.Length > 0)
                {
                    _scintilla.IndicatorFillRange(r.Min, r.Length);
                }
            }
        }

        /// <summary>Removes the search-match highlights.</summary>
        public void ClearSearchHighlights()
        {
            _scintilla.IndicatorCurrent = IndicatorSearchMatch;
            _scintilla.IndicatorClearRange(0, _scintilla.TextLength);
        }

        /// <summary>Paints the mandatory / optional / choice placeholder indicators over the given ranges.</summary>
        public void SetSnippetFields(IEnumerable<EditorFieldRange> ranges)
        {
            // All three placeholder indicators are cleared on every call, so passing null or an
            // empty set removes every field.
            foreach (int indicator in new[] { IndicatorSnippetMandatory, IndicatorSnippetOptional, IndicatorSnippetChoice })
            {
                _scintilla.IndicatorCurrent = indicator;
                _scintilla.IndicatorClearRange(0, _scintilla.TextLength);
            }

            if (ranges == null)
            {
                return;
            }

            foreach (EditorFieldRange r in ranges)
            {
                // Terminal and empty fields get no indicator; kinds other than mandatory and
                // choice are painted as optional.
                if (r.Length > 0 && r.Kind != EditorFieldKind.Terminal)
                {
                    _scintilla.IndicatorCurrent = r.Kind == EditorFieldKind.Mandatory ? IndicatorSnippetMandatory
                        : r.Kind == EditorFieldKind.Choice ? IndicatorSnippetChoice : IndicatorSnippetOptional;
                    _scintilla.IndicatorFillRange(r.Start, r.Length);
                }
            }
        }

        /// <summary>Colours the given spans from a dialect's semantic class spans.</summary>
        public void ApplyClassSpans(IEnumerable<ClassSpan> spans)
        {
            // Styles each span at once with raw styling messages, after converting its character
            // bounds to bytes; unknown class names and empty spans are skipped. These spans are
            // not added to the semantic span list that FillStyleBuffer reads.
            TokenClassRegistry registry = _service.Registry;
            foreach (ClassSpan span in spans)
            {
                TokenClassInfo info = registry.Find(span.ClassName);
                if (info != null && span.Length > 0)
                {
                    int start = CharacterToBytePosition(span.Start);
                    int end = CharacterToBytePosition(span.Start + span.Length);
                    _scintilla.DirectMessage(SCI_STARTSTYLING, (IntPtr)start);
                    _scintilla.DirectMessage(SCI_SETSTYLING, (IntPtr)(end - start), (IntPtr)info.Id);
                }
            }
        }

        /// <summary>Number of semantic spans currently held (tests, diagnostics).</summary>
        public int SemanticSpanCount => _semanticMappings.Count;

        /// <summary>
        /// Sets the semantic colouring from a dialect's class spans. Only the part of the document
        /// from the first changed span's line onwards is restyled.
        /// </summary>
        public void SetSemanticSpans(IEnumerable<ClassSpan> spans)
        {
            TraceLog.Write("ScintillaEditor.SetSemanticSpans");
            TokenClassRegistry registry = _service.Registry;
            // Keeps only spans with a known class that lie wholly inside the current text, then
            // sorts them by start, as the binary searches in FillStyleBuffer and
            // ShiftMappingsForEdit require.
            var mappings = new List<SemanticSpan>();
            int textLength = _scintilla.TextLength;
            foreach (ClassSpan span in spans)
            {
                TokenClassInfo info = registry.Find(span.ClassName);
                if (info != null && span.Length > 0 && span.Start >= 0 && span.Start + span.Length <= textLength)
                {
                    mappings.Add(new SemanticSpan { Start = span.Start, Length = span.Length, StyleId = info.Id });
                }
            }

            mappings.Sort((a, b) => a.Start.CompareTo(b.Start));
            if (mappings.Count > 0)
            {
                // Byte positions are computed in one pass over the current text before the spans
                // are compared.
                FillBytePositions(mappings, _scintilla.Text);
            }

            List<SemanticSpan> previous = _semanticMappings;
            // Counts the leading spans that are equal in start, length and style. For example, old
            // starts 0, 5, 10 and new starts 0, 5, 12 give common 2 and a first change at 10.
            int common = 0;
            while (common < previous.Count && common < mappings.Count && previous[common].Equals(mappings[common]))
            {
                common++;
            }

            _semanticMappings = mappings;
            // Identical lists still replace the held list, but they trigger no restyle.
            if (common == previous.Count && common == mappings.Count)
            {
                return;
            }

            int firstChanged = int.MaxValue;
            if (common < previous.Count)
            {
                firstChanged = previous[common].Start;
            }

            if (common < mappings.Count)
            {
                firstChanged = Math.Min(firstChanged, mappings[common].Start);
            }

            // The first changed character is clamped to the text length. Styling then restarts at
            // the first byte of its line, or earlier when Scintilla has not yet styled that far.
            firstChanged = Math.Min(firstChanged, textLength);
            int lineByteStart = (int)_scintilla.DirectMessage(SCI_POSITIONFROMLINE, (IntPtr)_scintilla.LineFromPosition(firstChanged));
            int endStyled = (int)_scintilla.DirectMessage(SCI_GETENDSTYLED);
            _scintilla.DirectMessage(SCI_STARTSTYLING, (IntPtr)Math.Min(lineByteStart, endStyled));
            _styler.StyleWholeDocument();
        }

        /// <summary>
        /// Maps each span's character range to UTF-8 byte positions in one forward pass over <paramref name="text"/>.
        /// </summary>
        private static void FillBytePositions(List<SemanticSpan> mappings, string text)
        {
            // Keeps a running character and byte cursor, so each span only counts the text since
            // the previous span. For example, in "é=x" a span at 2 with length 1 gets byte start
            // 3, since é takes 2 bytes, and byte length 1. Overlapping spans start counting where
            // the previous span ended.
            int textCharPosition = 0;
            int textBytePosition = 0;
            for (int index = 0; index < mappings.Count; index++)
            {
                SemanticSpan m = mappings[index];
                textBytePosition += CountUtf8Bytes(text, textCharPosition, Math.Max(textCharPosition, m.Start));
                textCharPosition = Math.Max(textCharPosition, m.Start);
                m.ByteStart = textBytePosition;
                int utf8Length = CountUtf8Bytes(text, textCharPosition, m.Start + m.Length);
                m.ByteLength = utf8Length;
                mappings[index] = m;
                textBytePosition += utf8Length;
                textCharPosition = m.Start + m.Length;
            }
        }

        /// <summary>
        /// Counts the UTF-8 bytes encoding the text from <paramref name="start"/> to
        /// <paramref name="end"/>, with lone surrogates counted at U+FFFD's 3 bytes.
        /// </summary>
        private static int CountUtf8Bytes(string text, int start, int end)
        {
            // Characters below 0x80 take 1 byte and below 0x800 take 2; a valid surrogate pair
            // takes 4 and consumes both chars, and anything else takes 3. The end is clamped to
            // the text length.
            int utf8Length = 0;
            for (int i = start; i < end && i < text.Length; i++)
            {
                char c = text[i];
                if (c < 0x80)
                {
                    utf8Length += 1;
                }
                else if (c < 0x800)
                {
                    utf8Length += 2;
                }
                else if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    utf8Length += 4;
                    i++;
                }
                else
                {
                    utf8Length += 3;
                }
            }

            return utf8Length;
        }

        /// <summary>Writes the semantic style of every span overlapping the byte range into <paramref name="buffer"/>.</summary>
        private void FillStyleBuffer(int byteStart, int byteLength, byte[] buffer)
        {
            // Index 0 of the buffer is byteStart. A binary search finds the first span that ends
            // after byteStart, and spans are written until one starts at or past the range end,
            // each clipped to the range. For example, for range 100..110 a span at bytes 95..103
            // fills buffer indexes 0 to 2. Bytes outside every span are not written.
            if (_semanticMappings.Count == 0)
            {
                return;
            }

            int byteEnd = byteStart + byteLength;
            int low = 0;
            int high = _semanticMappings.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (_semanticMappings[middle].ByteStart + _semanticMappings[middle].ByteLength <= byteStart)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }

            for (int index = low; index < _semanticMappings.Count; index++)
            {
                SemanticSpan span = _semanticMappings[index];
                if (span.ByteStart >= byteEnd)
                {
                    break;
                }

                int from = Math.Max(span.ByteStart, byteStart);
                for (int to = Math.Min(span.ByteStart + span.ByteLength, byteEnd), position = from; position < to; position++)
                {
                    buffer[position - byteStart] = (byte)span.StyleId;
                }
            }
        }

        /// <summary>
        /// Shifts the held spans across one edit. Spans the edit touches are dropped; bursts of
        /// edits or very large span lists drop all spans until the next refresh.
        /// </summary>
        private void ShiftMappingsForEdit(int position, int insertedLength, int deletedLength, int byteLength)
        {
            if (_semanticMappings.Count == 0)
            {
                return;
            }

            // Edits less than 200000 ticks (20 ms) apart grow the burst count. After more than 32
            // such edits in a row, or with too many spans, all spans are dropped and semantic
            // colouring waits for the next SetSemanticSpans.
            long now = DateTime.UtcNow.Ticks;
            _semanticRemapBurst = now - _lastSemanticRemapTicks < 200000L ? _semanticRemapBurst + 1 : 0;
            _lastSemanticRemapTicks = now;
            if (_semanticRemapBurst > 32 || _semanticMappings.Count > MaxSemanticMappings)
            {
                _semanticMappings = new List<SemanticSpan>();
                return;
            }

            List<SemanticSpan> spans = _semanticMappings;
            // Binary search for the first span that ends after the edit position; spans wholly
            // before it are never affected.
            int low = 0;
            int high = spans.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (spans[middle].Start + spans[middle].Length <= position)
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }

            bool removed = false;
            for (int index = low; index < spans.Count; index++)
            {
                SemanticSpan span = spans[index];
                int end = span.Start + span.Length;
                // An insertion at or before a span's start moves the span right, and one strictly
                // inside it removes it. A deletion ending at or before a span's start moves it
                // left, and one overlapping it removes it. Removal is marked with length -1 and
                // swept afterwards. For example, inserting 3 characters at 10 moves a span at 10
                // to 13 but drops a span covering 8..12.
                if (insertedLength > 0)
                {
                    if (position <= span.Start)
                    {
                        span.Start += insertedLength;
                        span.ByteStart += byteLength;
                    }
                    else if (position < end)
                    {
                        span.Length = -1;
                        removed = true;
                    }
                }
                else if (deletedLength > 0)
                {
                    if (position + deletedLength <= span.Start)
                    {
                        span.Start -= deletedLength;
                        span.ByteStart -= byteLength;
                    }
                    else if (position < end)
                    {
                        span.Length = -1;
                        removed = true;
                    }
                }

                spans[index] = span;
            }

            if (removed)
            {
                spans.RemoveAll(s => s.Length < 0);
            }
        }

        /// <summary>Zero-based document line at the top of the viewport.</summary>
        public int TopLine
        {
            get
            {
                // Scintilla counts visible lines, which differ from document lines when lines wrap
                // or are folded; the raw messages convert between the two.
                return (int)_scintilla.DirectMessage(SCI_DOCLINEFROMVISIBLE, (IntPtr)_scintilla.FirstVisibleLine);
            }

            set
            {
                int line = Math.Max(0, Math.Min(value, _scintilla.Lines.Count - 1));
                int visibleLine = (int)_scintilla.DirectMessage(SCI_VISIBLEFROMDOCLINE, (IntPtr)line);
                if (_scintilla.FirstVisibleLine != visibleLine)
                {
                    _scintilla.FirstVisibleLine = visibleLine;
                }
            }
        }

        /// <summary>Runs <paramref name="change"/> and then restores the top document line and horizontal offset.</summary>
        public void KeepView(Action change)
        {
            TraceLog.Write(ResourceStrings.KeepViewTrace());
            int firstVisible = _scintilla.FirstVisibleLine;
            int topLine = (int)_scintilla.DirectMessage(SCI_DOCLINEFROMVISIBLE, (IntPtr)firstVisible);
            int wrapOffset = firstVisible - (int)_scintilla.DirectMessage(SCI_VISIBLEFROMDOCLINE, (IntPtr)topLine);
            int xOffset = _scintilla.XOffset;
            try
            {
                change();
            }
            finally
            {
                // Runs in finally, so the view is restored even when the change throws; topLine is
                // clamped in case the change removed lines.
                int visibleTop = (int)_scintilla.DirectMessage(SCI_VISIBLEFROMDOCLINE, (IntPtr)Math.Min(topLine, _scintilla.Lines.Count - 1));
                int visibleNext = topLine + 1 < _scintilla.Lines.Count
                    ? (int)_scintilla.DirectMessage(SCI_VISIBLEFROMDOCLINE, (IntPtr)(topLine + 1))
                    : visibleTop + 1;
                int target = visibleTop + Math.Max(0, Math.Min(wrapOffset, visibleNext - visibleTop - 1));
                if (_scintilla.FirstVisibleLine != target)
                {
                    _scintilla.FirstVisibleLine = target;
                }

                if (_scintilla.XOffset != xOffset)
                {
                    _scintilla.XOffset = xOffset;
                }
            }
        }

        /// <summary>Name of the token class styled at the position, or null.</summary>
        public string GetClassAt(int position)
        {
            // Reads the style byte at the position and looks it up by id; an id the registry does
            // not know gives null.
            TokenClassInfo info = _service.Registry.ById(_scintilla.GetStyleAt(position));
            if (info != null)
            {
                return info.Name;
            }

            return null;
        }

        /// <summary>True when the position is styled as a comment or a literal.</summary>
        private bool IsInCommentOrString(int position)
        {
            // A position counts as a comment or literal when its style's class name is one of the
            // four names from ResourceStrings; unknown style ids do not count.
            TokenClassInfo info = _service.Registry.ById(_scintilla.GetStyleAt(position));
            string name = info == null ? null : info.Name;
            return name == ResourceStrings.CommentClassName()
                || name == ResourceStrings.LineCommentClassName()
                || name == ResourceStrings.StringClassName()
                || name == ResourceStrings.QuotedClassName();
        }

        /// <summary>Raised before a key is handled; set Handled to suppress it.</summary>
        public event EventHandler<EditorKeyEventArgs> KeyPressing;

        /// <summary>Raised on a Ctrl+click in the text.</summary>
        public event EventHandler<EditorCtrlClickEventArgs> CtrlClicking;

        /// <summary>Raised when the mouse rests over the text.</summary>
        public event EventHandler<EditorDwellEventArgs> MouseDwell;

        /// <summary>Raised when the mouse moves after a dwell.</summary>
        public event EventHandler MouseDwellEnd;

        private void RaiseDwell(int position, Point screenPoint)
        {
            // Nothing is raised without a subscriber or when the position is negative, as when the
            // mouse rests outside any text.
            EventHandler<EditorDwellEventArgs> handler = MouseDwell;
            if (handler == null || position < 0)
            {
                return;
            }

            handler(this, new EditorDwellEventArgs { Position = position, ScreenPoint = screenPoint });
        }

        private void RaiseDwellEnd()
        {
            MouseDwellEnd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raises <see cref="MouseDwell"/> as if the mouse rested at the position.</summary>
        public void SimulateDwell(int position, Point screen)
        {
            RaiseDwell(position, screen);
        }

        /// <summary>Raises <see cref="MouseDwellEnd"/>.</summary>
        public void SimulateDwellEnd()
        {
            RaiseDwellEnd();
        }

        /// <summary>Dwell delay in milliseconds; 0 turns dwell events off.</summary>
        public int MouseDwellMilliseconds
        {
            get
            {
                // Any stored value at or above the off value reads back as 0.
                if (_scintilla.MouseDwellTime < DwellDisabledMilliseconds)
                {
                    return _scintilla.MouseDwellTime;
                }

                return 0;
            }

            set
            {
                // Zero and negative values turn dwell off by storing the off value.
                _scintilla.MouseDwellTime = value <= 0 ? DwellDisabledMilliseconds : value;
            }
        }

        /// <summary>Raised after text is inserted or before text is deleted.</summary>
        public new event EventHandler<EditorTextChangedEventArgs> TextChanged;

        /// <summary>Raised when the selection changes.</summary>
        public event EventHandler SelectionChanged;

        /// <summary>Raised on a click in a sensitive margin.</summary>
        public event EventHandler<EditorMarginClickEventArgs> MarginClick;

        /// <summary>Raised on a right click in the text.</summary>
        public event EventHandler<EditorContextMenuEventArgs> ContextMenuRequested;

        /// <summary>Screen point just below the line of the position, for popups.</summary>
        public Point GetPopupAnchor(int position)
        {
            // The point is the position's left edge, moved down by the height of its line and
            // converted to screen coordinates.
            int x = _scintilla.PointXFromPosition(position);
            int y = _scintilla.PointYFromPosition(position) + _scintilla.Lines[_scintilla.LineFromPosition(position)].Height;
            return _scintilla.PointToScreen(new Point(x, y));
        }

        /// <summary>Height of the caret line in pixels.</summary>
        public int LineHeight => _scintilla.Lines[_scintilla.CurrentLine].Height;

        /// <summary>Intercepts bracket jumps, line copy/cut, Tab indentation and auto-closed pair deletion.</summary>
        private void OnScintillaKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPressing subscribers see each key first and can swallow it. The checks below run
            // in order, and the first one that handles the key stops further processing.
            var args = new EditorKeyEventArgs { KeyData = e.KeyData };
            KeyPressing?.Invoke(this, args);
            if (args.Handled)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }

            // Ctrl+] jumps to the matching bracket when brace matching is on; the key is swallowed
            // even when there is no match.
            if (e.KeyData == (Keys.OemCloseBrackets | Keys.Control) && Options.BraceMatching)
            {
                int match = FindMatchingBracket(CaretPosition);
                if (match >= 0)
                {
                    CaretPosition = match;
                    _scintilla.ScrollCaret();
                }

                e.Handled = e.SuppressKeyPress = true;
                return;
            }

            // With no selection and one caret, Ctrl+C copies the whole current line, and Ctrl+X
            // copies it and deletes it with its line ending; Ctrl+X is left to Scintilla when the
            // editor is read-only.
            if (_scintilla.SelectionEnd == _scintilla.SelectionStart && _scintilla.Selections.Count == 1)
            {
                if (e.KeyData == (Keys.C | Keys.Control))
                {
                    _scintilla.CopyAllowLine();
                    e.Handled = e.SuppressKeyPress = true;
                    return;
                }
                else if (e.KeyData == (Keys.X | Keys.Control) && !_scintilla.ReadOnly)
                {
                    _scintilla.CopyAllowLine();
                    _scintilla.DeleteRange(_scintilla.Lines[_scintilla.CurrentLine].Position, _scintilla.Lines[_scintilla.CurrentLine].Length);
                    e.Handled = e.SuppressKeyPress = true;
                    return;
                }
            }

            // Without SmartTab, Tab over a selection replaces the selection with one tab character
            // instead of indenting the block.
            if (e.KeyData == Keys.Tab
                && !Options.SmartTab
                && _scintilla.SelectionEnd > _scintilla.SelectionStart)
            {
                _scintilla.ReplaceSelection("\t");
                e.Handled = e.SuppressKeyPress = true;
                return;
            }

            // Tab with SmartTab on, and Shift+Tab in all cases, try the block indenter first; when
            // it declines, Scintilla handles the key.
            if ((e.KeyData == Keys.Tab && Options.SmartTab)
                || e.KeyData == (Keys.Tab | Keys.Shift))
            {
                if (IndentSelectedLines(e.KeyData == Keys.Tab))
                {
                    e.Handled = e.SuppressKeyPress = true;
                    return;
                }
            }

            if (e.KeyData == Keys.Back
                && Options.AutoClosePairs
                && _scintilla.Selections.Count == 1
                && _scintilla.SelectionEnd == _scintilla.SelectionStart)
            {
                // Backspace between an opening character and its auto-inserted partner removes both.
                int caret = _scintilla.CurrentPosition;
                // Both characters are removed in one undo step only when the character at the
                // caret carries the auto-close indicator and is the partner of the one before it.
                // For example, "()" with the caret between the brackets and an auto-inserted ")"
                // becomes empty.
                if (caret > 0
                    && caret < _scintilla.TextLength
                    && IsAutoInserted(caret)
                    && ClosingCounterpart(_scintilla.GetCharAt(caret - 1)) == _scintilla.GetCharAt(caret))
                {
                    _scintilla.BeginUndoAction();
                    _scintilla.DeleteRange(caret, 1);
                    _scintilla.DeleteRange(caret - 1, 1);
                    _scintilla.EndUndoAction();
                    e.Handled = e.SuppressKeyPress = true;
                }
            }
        }

        /// <summary>Toggles a bookmark on a bookmark-margin click and reports the click.</summary>
        private void OnScintillaMarginClick(object sender, MarginClickEventArgs e)
        {
            // A click in the bookmark margin toggles the clicked line's bookmark; every margin
            // click, bookmark margin or not, is then reported to MarginClick.
            int line = _scintilla.LineFromPosition(e.Position);
            if (e.Margin == BookmarkMargin)
            {
                ToggleBookmark(line);
            }

            MarginClick?.Invoke(this, new EditorMarginClickEventArgs
            {
                Line = line,
                Margin = e.Margin,
            });
        }

        /// <summary>
        /// Indents or outdents every line of a large single selection by one unit of
        /// <see cref="EditorOptions.TabWidth"/> in one replacement, keeping bookmarks.
        /// Returns false when the editor should handle the key itself.
        /// </summary>
        internal bool IndentSelectedLines(bool indent)
        {
            // Declines when the editor is read-only, has several selections, or the selection
            // covers 64 lines or fewer, leaving those to Scintilla. A selection that ends exactly
            // at a line start does not include that line.
            if (_scintilla.ReadOnly || _scintilla.Selections.Count != 1)
            {
                return false;
            }

            int positionStart = _scintilla.SelectionStart;
            int positionEnd = _scintilla.SelectionEnd;
            int lineStart = _scintilla.LineFromPosition(positionStart);
            int lineEnd = _scintilla.LineFromPosition(positionEnd);
            if (lineEnd > lineStart && _scintilla.Lines[lineEnd].Position == positionEnd)
            {
                // A selection ending at the start of a line does not include that line.
                lineEnd--;
            }

            if (lineEnd - lineStart + 1 <= LargeSelectionLines)
            {
                return false;
            }

            // The whole lines are rebuilt into one string and replaced with a single target
            // replacement inside an undo action.
            int indentWidth = Math.Max(1, Options.TabWidth);
            int formatStart = _scintilla.Lines[lineStart].Position;
            int formatEnd = _scintilla.Lines[lineEnd].Position + _scintilla.Lines[lineEnd].Length;
            var formatted = new StringBuilder(formatEnd - formatStart + ((lineEnd - lineStart + 1) * indentWidth));

            int difference = 0;
            for (int lineIndex = lineStart; lineIndex <= lineEnd; lineIndex++)
            {
                string lineText = _scintilla.Lines[lineIndex].Text;
                int contentEnd = lineText.Length;
                while (contentEnd > 0 && (lineText[contentEnd - 1] == '\r' || lineText[contentEnd - 1] == '\n'))
                {
                    contentEnd--;
                }

                // Leading whitespace is measured in columns, with a tab advancing to the next
                // multiple of the width. For example, with width 4, a line of a tab, two spaces
                // and x has 6 columns; indenting gives 10, written as two tabs and two spaces with
                // UseTabs or as ten spaces without; outdenting gives 2.
                int indentEnd = 0;
                int indentColumns = 0;
                while (indentEnd < contentEnd && (lineText[indentEnd] == ' ' || lineText[indentEnd] == '\t'))
                {
                    indentColumns = lineText[indentEnd] == '\t'
                        ? ((indentColumns / indentWidth) + 1) * indentWidth
                        : indentColumns + 1;
                    indentEnd++;
                }

                string lineFormatted = lineText;
                // Indenting skips lines with nothing before the line ending, and outdenting skips
                // lines with no indentation; both keep the line ending as it was.
                if (indent ? contentEnd > 0 : indentColumns > 0)
                {
                    int columns = indent
                        ? indentColumns + indentWidth
                        : Math.Max(0, indentColumns - indentWidth);
                    lineFormatted = (Options.UseTabs ? new string('\t', columns / indentWidth) + new string(' ', columns % indentWidth) : new string(' ', columns))
                        + lineText.Substring(indentEnd);
                }

                // Only the first line's length change is kept, so the selection start can move
                // with its text.
                if (lineIndex == lineStart)
                {
                    difference = lineFormatted.Length - lineText.Length;
                }

                formatted.Append(lineFormatted);
            }

            string replacement = formatted.ToString();
            int lineCount = _scintilla.Lines.Count;
            // Bookmarks on the affected lines are captured before the replacement. Afterwards they
            // are re-added to any of those lines that lost one, but only when the line count is
            // unchanged, so line numbers still match.
            List<int> bookmarkedLines = Bookmarks.Where(line => line >= lineStart && line <= lineEnd).ToList();
            _scintilla.BeginUndoAction();
            try
            {
                _scintilla.SetTargetRange(formatStart, formatEnd);
                _scintilla.ReplaceTarget(replacement);
            }
            finally
            {
                _scintilla.EndUndoAction();
            }

            if (_scintilla.Lines.Count == lineCount)
            {
                foreach (int line in bookmarkedLines)
                {
                    if (!Bookmarks.Contains(line))
                    {
                        ToggleBookmark(line);
                    }
                }
            }

            // The selection start shifts by the first line's change but never moves before the
            // block start. An end beyond the block shifts by the total change; otherwise it is
            // clamped inside the rewritten block.
            int lengthDelta = replacement.Length - (formatEnd - formatStart);
            int selectionStart = Math.Max(formatStart, positionStart + difference);
            int selectionEnd = positionEnd > formatEnd
                ? positionEnd + lengthDelta
                : Math.Max(selectionStart, Math.Min(positionEnd + lengthDelta, formatStart + replacement.Length));
            _scintilla.SetSelection(selectionEnd, selectionStart);
            return true;
        }

        /// <summary>Shifts the semantic spans across an insertion and reports it.</summary>
        private void OnTextInserted(object sender, ModificationEventArgs e)
        {
            // The byte length is the UTF-8 count of the inserted text, matching the byte positions
            // held in the spans; spans are shifted before listeners hear of the change.
            ShiftMappingsForEdit(e.Position, e.Text == null ? 0 : e.Text.Length, 0, e.Text == null ? 0 : Encoding.UTF8.GetByteCount(e.Text));
            if (TextChanged == null)
            {
                return;
            }

            TextChanged(this, new EditorTextChangedEventArgs
            {
                Position = e.Position,
                InsertedLength = e.Text == null ? 0 : e.Text.Length,
            });
        }

        /// <summary>Shifts the semantic spans across a deletion and reports it.</summary>
        private void OnTextDeleted(object sender, BeforeModificationEventArgs e)
        {
            // Runs before Scintilla removes the text, while the text is still there for its length
            // and byte count.
            ShiftMappingsForEdit(e.Position, 0, e.Text == null ? 0 : e.Text.Length, e.Text == null ? 0 : Encoding.UTF8.GetByteCount(e.Text));
            if (TextChanged == null)
            {
                return;
            }

            TextChanged(this, new EditorTextChangedEventArgs { Position = e.Position, DeletedLength = e.Text == null ? 0 : e.Text.Length });
        }

        /// <summary>The matching closing character for an opening one, or '\0'.</summary>
        private static char ClosingCounterpart(char typed)
        {
            // Quotes pair with themselves, so OnScintillaCharAdded treats them as both opening and
            // closing characters.
            switch (typed)
            {
                case '(': return ')';
                case '[': return ']';
                case '\'': return '\'';
                case '"': return '"';
                default: return '\0';
            }
        }

        /// <summary>Unbinds the stock commands whose result fights the editor.</summary>
        private void ConfigureKeyBindings()
        {
            // Clears Scintilla's default bindings for these Ctrl and Ctrl+Shift key combinations,
            // so Scintilla no longer runs its stock commands for them.
            foreach (Keys removedKey in new[]
            {
                Keys.L | Keys.Control,
                Keys.L | Keys.Shift | Keys.Control,
                Keys.T | Keys.Control,
                Keys.T | Keys.Shift | Keys.Control,
                Keys.D | Keys.Control,
                Keys.U | Keys.Control,
                Keys.U | Keys.Shift | Keys.Control,
                Keys.Add | Keys.Control,
                Keys.Subtract | Keys.Control,
                Keys.Divide | Keys.Control,
            })
            {
                _scintilla.ClearCmdKey(removedKey);
            }
        }

        /// <summary>True when the character at the position was inserted as an auto-closed partner.</summary>
        private bool IsAutoInserted(int position)
        {
            // Tests the auto-close indicator's bit in the mask of indicators set at the position;
            // positions out of range never count as auto-inserted.
            return position >= 0 && position < _scintilla.TextLength && (_scintilla.IndicatorAllOnFor(position) & (1u << IndicatorAutoClose)) != 0;
        }

        /// <summary>Auto-indents new lines and inserts or types over auto-closed partners.</summary>
        private void OnScintillaCharAdded(object sender, CharAddedEventArgs e)
        {
            // CharAdded fires after the character is in the text, so the caret sits just after it.
            // A carriage return triggers auto-indent only in CR-only end-of-line mode, so a CR LF
            // pair indents once, on its line feed.
            char typed = (char)e.Char;
            if (typed == '\n' || typed == '\r')
            {
                if (typed == '\n' || _scintilla.EolMode == Eol.Cr)
                {
                    AutoIndentNewLine();
                }

                return;
            }

            // Pair handling needs the option on and a single caret.
            if (!Options.AutoClosePairs || _scintilla.Selections.Count != 1)
            {
                return;
            }

            int caret = _scintilla.CurrentPosition;
            char closing = ClosingCounterpart(typed);
            bool isClosing = typed == ')' || typed == ']' || typed == '\'' || typed == '"';
            // Typing a closing character right before its auto-inserted twin deletes the twin, so
            // the net effect is typing over it. Quotes reach this check before they can open a new
            // pair.
            if (isClosing && caret < _scintilla.TextLength && _scintilla.GetCharAt(caret) == typed && IsAutoInserted(caret))
            {
                _scintilla.DeleteRange(caret, 1);
                return;
            }

            if (closing == '\0')
            {
                return;
            }

            int typedPosition = caret - 1;
            // Quotes are not paired inside a comment or literal, nor after a letter, digit or
            // underscore, as with an apostrophe inside a word. Other opening characters are not
            // paired when the character before them is in a comment or literal.
            if (typed == '\'' || typed == '"')
            {
                if (IsInCommentOrString(Math.Max(0, typedPosition - 1)))
                {
                    return;
                }

                if (typedPosition > 0 && IsWordCharacter(_scintilla.GetCharAt(typedPosition - 1)))
                {
                    return;
                }
            }
            else if (typedPosition > 0 && IsInCommentOrString(typedPosition - 1))
            {
                return;
            }

            // No partner is added when a word character follows the caret.
            if (caret < _scintilla.TextLength && IsWordCharacter(_scintilla.GetCharAt(caret)))
            {
                return;
            }

            // The partner goes in at the caret, which stays before it, and is marked with the
            // auto-close indicator so that later typing or Backspace can recognise it.
            _scintilla.InsertText(caret, closing.ToString());
            _scintilla.IndicatorCurrent = IndicatorAutoClose;
            _scintilla.IndicatorValue = 1;
            _scintilla.IndicatorFillRange(caret, 1);
        }

        private static bool IsWordCharacter(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        /// <summary>Gives a new line the indentation of the line above it.</summary>
        private void AutoIndentNewLine()
        {
            // Requires AutoIndent; the first line and lines after an unindented line are left
            // alone. For example, after a line indented 8 columns the new line gets 8 columns and
            // the caret moves past them.
            if (!Options.AutoIndent)
            {
                return;
            }

            int line = _scintilla.CurrentLine;
            if (line == 0)
            {
                return;
            }

            int indentation = _scintilla.Lines[line - 1].Indentation;
            if (indentation <= 0)
            {
                return;
            }

            _scintilla.Lines[line].Indentation = indentation;
            _scintilla.SetEmptySelection(_scintilla.Lines[line].IndentPosition);
        }

        /// <summary>Reports selection and scroll changes and highlights the bracket pair at the caret.</summary>
        private void OnScintillaUpdateUI(object sender, UpdateUIEventArgs e)
        {
            // Selection and vertical scroll changes are forwarded first; brace highlighting runs
            // on every update.
            if ((e.Change & UpdateChange.Selection) != 0)
            {
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }

            if ((e.Change & UpdateChange.VScroll) != 0)
            {
                if (TraceLog.Enabled)
                {
                    TraceLog.WriteScroll(_scintilla.FirstVisibleLine, _scintilla.CurrentLine + 1, _scintilla.Lines.Count);
                }

                ViewScrolled?.Invoke(this, EventArgs.Empty);
            }

            if (!Options.BraceMatching)
            {
                _scintilla.BraceHighlight(-1, -1);
                return;
            }

            int caret = _scintilla.CurrentPosition;
            // Checks the character at the caret and then the one before it. The first bracket
            // outside comments and literals is highlighted together with its match, or marked as
            // unmatched when it has none; with no bracket found, highlighting is cleared.
            foreach (int pos in new[] { caret, caret - 1 })
            {
                if (pos < 0 || pos >= _scintilla.TextLength)
                {
                    continue;
                }

                char brace = _scintilla.GetCharAt(pos);
                if (EditorOptions.BraceCharacters.IndexOf(brace) >= 0 && !IsInCommentOrString(pos))
                {
                    int match = _scintilla.BraceMatch(pos);
                    if (match >= 0)
                    {
                        _scintilla.BraceHighlight(pos, match);
                        return;
                    }

                    _scintilla.BraceBadLight(pos);
                    return;
                }
            }

            _scintilla.BraceHighlight(-1, -1);
        }

        /// <summary>The editor options; changes are applied immediately.</summary>
        public EditorOptions Options { get; }

        /// <summary>The dialect used for lexing; empty selects the common dialect.</summary>
        public string DialectId
        {
            get
            {
                return _dialectId;
            }

            set
            {
                // An empty value selects the common dialect, and an unchanged value skips the
                // relex.
                string dialectId = string.IsNullOrEmpty(value) ? CommonDialectClassifier.DialectId : value;
                if (dialectId == _dialectId)
                {
                    return;
                }

                _dialectId = dialectId;
                _styler.Tokenizer = _service.GetTokenizer(dialectId);
                Relex();
            }
        }

        /// <summary>Sets the provider of extra class spans per line text and relexes.</summary>
        public void SetLexerMask(Func<string, IReadOnlyList<ClassSpan>> finder)
        {
            // The span finder is handed to the styler, and the whole document is then relexed so
            // its spans take effect.
            _styler.SpanProvider = finder;
            Relex();
        }

        /// <summary>Clears all styling and restyles the whole document.</summary>
        public void Relex()
        {
            // Resets every style byte to 0 from the start of the document, then restarts styling
            // at 0 and restyles all text with the current dialect's tokenizer.
            _styler.Tokenizer = _service.GetTokenizer(_dialectId);
            _scintilla.DirectMessage(SCI_STARTSTYLING, (IntPtr)0);
            _scintilla.DirectMessage(SCI_SETSTYLING, _scintilla.DirectMessage(SCI_GETLENGTH), (IntPtr)0);
            _scintilla.DirectMessage(SCI_STARTSTYLING, (IntPtr)0);
            _styler.StyleWholeDocument();
        }

        private void ApplyOptions()
        {
            // Tab and indent widths are kept at 1 or more. Font and theme are reapplied only when
            // the family or size changed since the last apply, while the margins are laid out
            // again on every call for the current DPI.
            _scintilla.UseTabs = Options.UseTabs;
            _scintilla.TabWidth = Math.Max(1, Options.TabWidth);
            _scintilla.IndentWidth = Math.Max(1, Options.TabWidth);
            _scintilla.CaretLineBackColor = Options.HighlightCurrentLine ? EffectiveTheme.ChromeColor(ResourceStrings.CaretLineColorKey()) : Color.Transparent;
            _scintilla.CaretLineVisible = Options.HighlightCurrentLine;
            _scintilla.MultipleSelection = Options.MultiCaret;
            _scintilla.AdditionalSelectionTyping = Options.MultiCaret;
            _scintilla.VirtualSpaceOptions = Options.MultiCaret ? VirtualSpace.RectangularSelection : VirtualSpace.None;
            if (!string.Equals(_appliedFont, Options.FontFamily, StringComparison.Ordinal) || _appliedSize != Options.FontSize)
            {
                ApplyFontAndTheme();
            }

            EditorLayout.ApplyMarginLayout(_scintilla, DeviceDpi, Options.ShowLineNumbers, Options.ShowBookmarkMargin, Options.ShowFoldMargin, Options.FontSize);
            if (!Options.BraceMatching)
            {
                _scintilla.BraceHighlight(-1, -1);
            }
        }

        /// <summary>A theme used instead of the service's theme, or null.</summary>
        public EditorTheme ThemeOverride
        {
            get
            {
                return _editorTheme;
            }

            set
            {
                // Setting null falls back to the service's theme; in every case colours are
                // reapplied and the document is relexed.
                _editorTheme = value;
                ApplyFontAndTheme();
                Relex();
            }
        }

        private EditorTheme EffectiveTheme => _editorTheme ?? _service.Theme;

        internal void ApplyFontAndTheme()
        {
            // Records the applied font and size so ApplyOptions can tell when they change, then
            // applies the styles, the caret line colour and the margins.
            _appliedFont = Options.FontFamily;
            _appliedSize = Options.FontSize;
            EditorStyler.Apply(_scintilla, EffectiveTheme, _service.Registry, Options.FontFamily, Options.FontSize);
            _scintilla.CaretLineBackColor = Options.HighlightCurrentLine ? EffectiveTheme.ChromeColor(ResourceStrings.CaretLineColorKey()) : Color.Transparent;
            _scintilla.CaretLineVisible = Options.HighlightCurrentLine;
            EditorLayout.ApplyMarginLayout(_scintilla, DeviceDpi, Options.ShowLineNumbers, Options.ShowBookmarkMargin, Options.ShowFoldMargin, Options.FontSize);
        }

        internal ScintillaNET.Scintilla GetScintilla()
        {
            return _scintilla;
        }

        internal SyntaxStyler GetLexerBinding()
        {
            return _styler;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes the detach from the service and the styler run once, even if Dispose
            // is called again.
            if (disposing && !_disposed)
            {
                _disposed = true;
                _service.Detach(this);
                _styler.DetachHandler();
            }

            base.Dispose(disposing);
        }

        private void OnScintillaDwellStart(object sender, DwellEventArgs e)
        {
            // Dwell coordinates are client coordinates and are converted to screen coordinates for
            // the event.
            RaiseDwell(e.Position, _scintilla.PointToScreen(new Point(e.X, e.Y)));
        }

        private void OnScintillaDwellEnd(object sender, DwellEventArgs e)
        {
            RaiseDwellEnd();
        }

        /// <summary>Handles a Ctrl+click; Alt leaves the click to Scintilla.</summary>
        private bool OnCtrlClick(Point point)
        {
            // Alt-clicks return false and all others return true, even when there is no
            // CtrlClicking subscriber or no character close to the point, in which cases no event
            // is raised.
            if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                return false;
            }

            EventHandler<EditorCtrlClickEventArgs> handler = CtrlClicking;
            int position = handler == null ? -1 : _scintilla.CharPositionFromPointClose(point.X, point.Y);
            if (position >= 0)
            {
                handler(this, new EditorCtrlClickEventArgs { Position = position });
            }

            return true;
        }

        private void OnScintillaMouseDownForDrag(object sender, MouseEventArgs e)
        {
            // Arms only on a left press while there is one non-empty selection, and captures its
            // bounds; any other press disarms.
            _dragMoveArmed = e.Button == MouseButtons.Left && _scintilla.SelectionEnd > _scintilla.SelectionStart && _scintilla.Selections.Count == 1;
            if (_dragMoveArmed)
            {
                _dragMoveStart = _scintilla.SelectionStart;
                _dragMoveEnd = _scintilla.SelectionEnd;
            }
        }

        private void OnOptionsChanged(object sender, EventArgs e)
        {
            ApplyOptions();
        }

        private void OnScintillaMouseClick(object sender, MouseEventArgs e)
        {
            TextAreaClick?.Invoke(this, e);
        }

        private void OnScintillaDpiChanged(object sender, EventArgs e)
        {
            ApplyOptions();
        }

        private void OnEditorDpiChanged(object sender, EventArgs e)
        {
            ApplyOptions();
        }

        /// <summary>
        /// Character range, UTF-8 byte range and style id of one semantic span. Equality ignores
        /// the byte fields, so SetSemanticSpans compares spans only by what they colour.
        /// </summary>
        private struct SemanticSpan : IEquatable<SemanticSpan>
        {
            public int Start;
            public int Length;
            public int ByteStart;
            public int ByteLength;
            public int StyleId;

            public bool Equals(SemanticSpan other)
            {
                return Start == other.Start && Length == other.Length && StyleId == other.StyleId;
            }

            public override bool Equals(object obj)
            {
                return obj is SemanticSpan && Equals((SemanticSpan)obj);
            }

            public override int GetHashCode()
            {
                return Start * 397 ^ Length * 31 ^ StyleId;
            }
        }
    }
}
