// Stand-in for ScintillaNET (not the vendor's code): how the Scintilla control shows and edits
// its document. The text lives in a RichTextBox (every line ending shown as "\n"); styles,
// indicators and brace highlights are applied to it as colours and font styles for the lines on
// screen; a strip on the left draws the margins (line numbers, markers, fold boxes) and takes
// margin clicks. Keys that edit are turned into document changes so that undo, events and
// multiple selections behave like the editor expects; caret movement is left to the RichTextBox.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ScintillaNET
{
    public partial class Scintilla
    {
        private const int WM_PAINT = 0x000F;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_REFLECT_NOTIFY = 0x2000 + 0x004E;
        private const int SCN_STYLENEEDED = 2000;

        // Mono's TextBoxBase keeps its scroll bars and its document in these fields; when they are
        // there the stand-in uses them to scroll without moving the caret and to batch formatting.
        private static readonly FieldInfo VScrollField = typeof(TextBoxBase).GetField("vscroll", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly FieldInfo HScrollField = typeof(TextBoxBase).GetField("hscroll", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly FieldInfo DocumentField = typeof(TextBoxBase).GetField("document", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly Timer dwellTimer = new Timer();
        private readonly List<Format> formats = new List<Format>();
        private readonly Dictionary<Format, int> formatIds = new Dictionary<Format, int>();
        private readonly Dictionary<Format, Font> fonts = new Dictionary<Format, Font>();
        private TextView view;
        private MarginStrip strip;
        private Color foldMarginColor = Color.Empty;
        private int viewUpdating;
        private bool viewIsAhead;
        private bool idleQueued;
        private bool indicatorsDirty;
        private static bool monoFormatUnavailable;
        private UpdateChange pendingChange;
        private int lastFirstVisible;
        private int lastXOffset;
        private bool styleRequestActive;
        private int forwardedMessage;
        private bool forwardedReached;
        private bool dwelling;
        private Point dwellPoint = new Point(-1, -1);

        private struct Format : IEquatable<Format>
        {
            public int Fore;
            public int Back;
            public FontStyle FontStyle;
            public string Family;
            public float Size;

            public bool Equals(Format other) => Fore == other.Fore && Back == other.Back && FontStyle == other.FontStyle
                && Size == other.Size && string.Equals(Family, other.Family, StringComparison.Ordinal);

            public override bool Equals(object obj) => obj is Format other && Equals(other);

            public override int GetHashCode() => (Fore * 397) ^ (Back * 31) ^ (int)FontStyle ^ (Family ?? string.Empty).GetHashCode() ^ Size.GetHashCode();
        }

        private void CreateView()
        {
            view = new TextView(this) { Dock = DockStyle.Fill };
            strip = new MarginStrip(this) { Dock = DockStyle.Left };
            Controls.Add(view);
            Controls.Add(strip);
            dwellTimer.Tick += OnDwellTimer;
            MarginsChanged();
        }

        // ---- Control members routed to the text view ----------------------------------------

        public new bool Focus() => view.Focus();

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            view.Focus();
        }

        public override bool AllowDrop
        {
            get => base.AllowDrop;
            set
            {
                base.AllowDrop = value;
                view.AllowDrop = value;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ScheduleIdle();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_REFLECT_NOTIFY && styleRequestActive)
            {
                // A style request that no subclass took: nothing to do.
                return;
            }

            if (forwardedMessage != 0 && m.Msg == forwardedMessage)
            {
                // A mouse message offered from the text view reached the end of the chain: the view handles it.
                forwardedReached = true;
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>Offers a mouse message of the text view to this control's WndProc chain (in this control's
        /// coordinates); false when an override swallowed it.</summary>
        private bool OfferMouseMessage(Message viewMessage)
        {
            long lParam = viewMessage.LParam.ToInt64();
            int x = (short)(lParam & 0xFFFF) + view.Left;
            int y = (short)((lParam >> 16) & 0xFFFF) + view.Top;
            Message m = Message.Create(IsHandleCreated ? Handle : IntPtr.Zero, viewMessage.Msg, viewMessage.WParam, new IntPtr((y << 16) | (x & 0xFFFF)));
            forwardedMessage = m.Msg;
            forwardedReached = false;
            try
            {
                WndProc(ref m);
            }
            finally
            {
                forwardedMessage = 0;
            }

            return forwardedReached;
        }

        /// <summary>Asks for the text from the end of the styled part on to be styled, as the native control
        /// does with SCN_STYLENEEDED in a reflected WM_NOTIFY (position: the byte length of the text).</summary>
        private void SendStyleNeeded()
        {
            if (styleRequestActive || endStyled >= ByteLength)
            {
                return;
            }

            IntPtr block = Marshal.AllocHGlobal(IntPtr.Size * 4);
            styleRequestActive = true;
            try
            {
                IntPtr hwnd = IsHandleCreated ? Handle : IntPtr.Zero;
                Marshal.WriteIntPtr(block, 0, hwnd);
                Marshal.WriteIntPtr(block, IntPtr.Size, IntPtr.Zero);
                Marshal.WriteIntPtr(block, IntPtr.Size * 2, IntPtr.Zero);
                Marshal.WriteInt32(block, IntPtr.Size * 2, SCN_STYLENEEDED);
                Marshal.WriteIntPtr(block, IntPtr.Size * 3, new IntPtr(ByteLength));
                Message m = Message.Create(hwnd, WM_REFLECT_NOTIFY, IntPtr.Zero, block);
                WndProc(ref m);
            }
            finally
            {
                styleRequestActive = false;
                Marshal.FreeHGlobal(block);
            }
        }

        internal void RaiseKeyDown(KeyEventArgs e) => OnKeyDown(e);

        internal void RaiseKeyUp(KeyEventArgs e) => OnKeyUp(e);

        internal void RaiseKeyPress(KeyPressEventArgs e) => OnKeyPress(e);

        internal void RaiseMouseDown(MouseEventArgs e) => OnMouseDown(ToOwner(e));

        internal void RaiseMouseUp(MouseEventArgs e) => OnMouseUp(ToOwner(e));

        internal void RaiseMouseClick(MouseEventArgs e) => OnMouseClick(ToOwner(e));

        internal void RaiseDragEnter(DragEventArgs e) => OnDragEnter(e);

        internal void RaiseDragOver(DragEventArgs e) => OnDragOver(e);

        internal void RaiseDragLeave(EventArgs e) => OnDragLeave(e);

        internal void RaiseDragDrop(DragEventArgs e) => OnDragDrop(e);

        private MouseEventArgs ToOwner(MouseEventArgs e) => new MouseEventArgs(e.Button, e.Clicks, e.X + view.Left, e.Y + view.Top, e.Delta);

        // ---- keeping the view in step with the document -------------------------------------

        private void SetViewText(string s)
        {
            if (viewIsAhead)
            {
                return;
            }

            viewUpdating++;
            try
            {
                view.Select(0, 0); // Mono's RichTextBox fails to redraw a multi-line selection over new text
                view.Text = s;
                for (int i = 0; i < appliedFormats.Count; i++)
                {
                    appliedFormats[i] = -1;
                }
            }
            finally
            {
                viewUpdating--;
            }
        }

        private void ReplaceViewRange(int viewStart, int viewEnd, string s)
        {
            if (viewIsAhead)
            {
                return;
            }

            KeepScroll(() =>
            {
                view.Select(viewStart, viewEnd - viewStart);
                view.SelectedText = s;
            });
        }

        /// <summary>Runs a change of the view's selection without feedback and without scrolling.</summary>
        private void KeepScroll(Action change)
        {
            ScrollBar v = MonoScrollBar(true);
            ScrollBar h = MonoScrollBar(false);
            int vValue = v?.Value ?? 0;
            int hValue = h?.Value ?? 0;
            viewUpdating++;
            try
            {
                change();
            }
            finally
            {
                if (v != null && v.Value != vValue)
                {
                    v.Value = Math.Max(v.Minimum, Math.Min(vValue, v.Maximum));
                }

                if (h != null && h.Value != hValue)
                {
                    h.Value = Math.Max(h.Minimum, Math.Min(hValue, h.Maximum));
                }

                viewUpdating--;
            }
        }

        /// <summary>Length of the view's selection. (Mono's SelectionLength counts a line break as two.)</summary>
        private int ViewSelectionLength => view.SelectedText.Length;

        private void SyncViewSelection(bool scroll)
        {
            Sel main = sels[mainSel];
            int start = ToView(Math.Min(main.Caret, main.Anchor));
            int end = ToView(Math.Max(main.Caret, main.Anchor));
            if (view.SelectionStart == start && ViewSelectionLength == end - start)
            {
                return;
            }

            if (scroll)
            {
                viewUpdating++;
                try
                {
                    view.Select(start, end - start);
                }
                finally
                {
                    viewUpdating--;
                }
            }
            else
            {
                KeepScroll(() => view.Select(start, end - start));
            }
        }

        private void SelectionChangedInternally()
        {
            SyncViewSelection(false);
            pendingChange |= UpdateChange.Selection;
            ScheduleIdle();
        }

        private void AfterChange()
        {
            SyncViewSelection(false);
            OnTextChanged(EventArgs.Empty);
            pendingChange |= UpdateChange.Content | UpdateChange.Selection;
            SendStyleNeeded();
            MarginsChanged();
            ScheduleIdle();
        }

        /// <summary>The user moved the caret or the selection in the view.</summary>
        private void ViewSelectionChanged()
        {
            if (viewUpdating > 0)
            {
                return;
            }

            int start = ToModel(view.SelectionStart);
            int end = ToModel(view.SelectionStart + ViewSelectionLength);
            Sel previous = sels[mainSel];
            if (start == Math.Min(previous.Caret, previous.Anchor) && end == Math.Max(previous.Caret, previous.Anchor))
            {
                // The view reports the selection it was given: nothing changed.
                return;
            }

            var sel = new Sel();
            if (start == end || previous.Anchor == start)
            {
                sel.Anchor = start;
                sel.Caret = end;
            }
            else if (previous.Anchor == end)
            {
                sel.Anchor = end;
                sel.Caret = start;
            }
            else
            {
                sel.Anchor = start;
                sel.Caret = end;
            }

            sels.Clear();
            sels.Add(sel);
            mainSel = 0;
            pendingChange |= UpdateChange.Selection;
            ScheduleIdle();
        }

        /// <summary>The view's text was changed by the RichTextBox itself: carry the change into the document.</summary>
        private void ViewTextChanged()
        {
            if (viewUpdating > 0)
            {
                return;
            }

            string current = view.Text;
            string expected = ToViewText(text);
            if (current == expected)
            {
                return;
            }

            int prefix = 0;
            int max = Math.Min(current.Length, expected.Length);
            while (prefix < max && current[prefix] == expected[prefix])
            {
                prefix++;
            }

            int suffix = 0;
            while (suffix < max - prefix && current[current.Length - 1 - suffix] == expected[expected.Length - 1 - suffix])
            {
                suffix++;
            }

            int start = ToModel(prefix);
            int end = ToModel(expected.Length - suffix);
            string inserted = current.Substring(prefix, current.Length - suffix - prefix);
            viewIsAhead = true;
            BeginUndoAction();
            try
            {
                DeleteCore(start, end - start);
                InsertCore(start, inserted);
            }
            finally
            {
                EndUndoAction();
                viewIsAhead = false;
            }

            if (view.Text != ToViewText(text))
            {
                SetViewText(ToViewText(text));
            }

            ViewSelectionChanged();
        }

        // ---- idle work: colours, margins, UpdateUI -----------------------------------------

        private void ScheduleIdle()
        {
            if (idleQueued || !IsHandleCreated || IsDisposed)
            {
                return;
            }

            idleQueued = true;
            BeginInvoke((Action)OnIdle);
        }

        private void OnIdle()
        {
            idleQueued = false;
            if (IsDisposed)
            {
                return;
            }

            int firstVisible = FirstVisibleLine;
            if (firstVisible != lastFirstVisible)
            {
                lastFirstVisible = firstVisible;
                pendingChange |= UpdateChange.VScroll;
            }

            int xOffset = XOffset;
            if (xOffset != lastXOffset)
            {
                lastXOffset = xOffset;
                pendingChange |= UpdateChange.HScroll;
            }

            RenderVisibleText();
            strip.Invalidate();
            if (indicatorsDirty)
            {
                indicatorsDirty = false;
                view.Invalidate();
            }

            if (pendingChange != UpdateChange.None)
            {
                UpdateChange change = pendingChange;
                pendingChange = UpdateChange.None;
                UpdateUI?.Invoke(this, new UpdateUIEventArgs(change));
            }
        }

        private void ViewScrolled()
        {
            ScheduleIdle();
            strip.Invalidate();
        }

        internal void FormatsChanged()
        {
            indicatorsDirty = true;
            ScheduleIdle();
        }

        internal void StyleDefinitionChanged(int index)
        {
            if (view == null)
            {
                return;
            }

            if (index == Style.Default)
            {
                Style basis = Styles[Style.Default];
                viewUpdating++;
                try
                {
                    view.BackColor = basis.BackColor;
                    view.ForeColor = basis.ForeColor;
                    view.Font = FontFor(FormatOf(basis, basis.ForeColor, basis.BackColor, FontStyle.Regular));
                }
                finally
                {
                    viewUpdating--;
                }

                for (int i = 0; i < appliedFormats.Count; i++)
                {
                    appliedFormats[i] = -1;
                }
            }

            MarginsChanged();
            ScheduleIdle();
        }

        internal void MarginsChanged()
        {
            if (strip == null)
            {
                return;
            }

            int width = 0;
            for (int i = 0; i < Margins.Count; i++)
            {
                width += Margins[i].Width;
            }

            if (strip.Width != width)
            {
                strip.Width = width;
            }

            strip.Invalidate();
        }

        private static Format FormatOf(Style style, Color fore, Color back, FontStyle fontStyle)
        {
            return new Format { Fore = fore.ToArgb(), Back = back.ToArgb(), FontStyle = fontStyle, Family = style.Font, Size = style.SizeF };
        }

        private Font FontFor(Format format)
        {
            var key = new Format { FontStyle = format.FontStyle, Family = format.Family, Size = format.Size };
            if (!fonts.TryGetValue(key, out Font font))
            {
                fonts[key] = font = new Font(format.Family, format.Size, format.FontStyle);
            }

            return font;
        }

        private static Color Blend(Color over, Color under, int alpha)
        {
            return Color.FromArgb(
                ((over.R * alpha) + (under.R * (255 - alpha))) / 255,
                ((over.G * alpha) + (under.G * (255 - alpha))) / 255,
                ((over.B * alpha) + (under.B * (255 - alpha))) / 255);
        }

        /// <summary>The look of one character: its style, then indicators, then brace highlights.</summary>
        private int DesiredFormat(int position)
        {
            Style style = Styles[styles[position]];
            Color fore = style.ForeColor;
            Color back = style.BackColor;
            FontStyle fontStyle = (style.Bold ? FontStyle.Bold : 0) | (style.Italic ? FontStyle.Italic : 0) | (style.Underline ? FontStyle.Underline : 0);
            foreach (KeyValuePair<int, IndicatorRuns> entry in indicatorRuns)
            {
                if (entry.Value.ValueAt(position) == 0)
                {
                    continue;
                }

                Indicator indicator = Indicators[entry.Key];
                switch (indicator.Style)
                {
                    case IndicatorStyle.Hidden:
                        break;
                    case IndicatorStyle.Box:
                    case IndicatorStyle.RoundBox:
                    case IndicatorStyle.StraightBox:
                    case IndicatorStyle.FullBox:
                        back = Blend(indicator.ForeColor, back, Math.Max(indicator.Alpha, 60));
                        break;
                    case IndicatorStyle.TextFore:
                        fore = indicator.ForeColor;
                        break;
                    default:
                        fontStyle |= FontStyle.Underline;
                        break;
                }
            }

            if (position == braceA || position == braceB || position == braceBad)
            {
                Style brace = Styles[position == braceBad ? Style.BraceBad : Style.BraceLight];
                fore = brace.ForeColor;
                back = brace.BackColor;
                fontStyle |= brace.Bold ? FontStyle.Bold : 0;
            }

            Format format = FormatOf(style, fore, back, fontStyle);
            if (!formatIds.TryGetValue(format, out int id))
            {
                formatIds[format] = id = formats.Count;
                formats.Add(format);
            }

            return id;
        }

        /// <summary>Applies the styles of the lines on screen to the view, only where they changed.</summary>
        private void RenderVisibleText()
        {
            if (!view.IsHandleCreated || text.Length == 0)
            {
                return;
            }

            int first = FirstVisibleLine;
            int last = Math.Min(LineCount - 1, first + (view.ClientSize.Height / Math.Max(1, LineHeightPixels)) + 1);
            int start = LineStart(first);
            int end = LineEnd(last, true);
            var runs = new List<int[]>();
            for (int i = start; i < end; i++)
            {
                int format = DesiredFormat(i);
                if (appliedFormats[i] == format)
                {
                    continue;
                }

                int[] run = runs.Count > 0 ? runs[runs.Count - 1] : null;
                if (run != null && run[1] == i && run[2] == format)
                {
                    run[1] = i + 1;
                }
                else
                {
                    runs.Add(new[] { i, i + 1, format });
                }
            }

            if (runs.Count == 0)
            {
                return;
            }

            object document = SuspendMonoDocument();
            try
            {
                if (!MonoFormatRuns(document, runs))
                {
                    int selectionStart = view.SelectionStart;
                    int selectionLength = ViewSelectionLength;
                    KeepScroll(() =>
                    {
                        foreach (int[] run in runs)
                        {
                            int viewStart = ToView(run[0]);
                            int viewEnd = ToView(run[1]);
                            if (viewEnd > viewStart)
                            {
                                Format format = formats[run[2]];
                                view.Select(viewStart, viewEnd - viewStart);
                                view.SelectionFont = FontFor(format);
                                view.SelectionColor = Color.FromArgb(format.Fore);
                                view.SelectionBackColor = format.Back == view.BackColor.ToArgb() ? view.BackColor : Color.FromArgb(format.Back);
                            }
                        }

                        view.Select(selectionStart, selectionLength);
                    });
                }

                foreach (int[] run in runs)
                {
                    for (int i = run[0]; i < run[1]; i++)
                    {
                        appliedFormats[i] = run[2];
                    }
                }
            }
            finally
            {
                MonoDocumentResume(document);
            }

            view.Invalidate();
        }

        /// <summary>Formats the runs straight through Mono's text document (line by line, without moving the
        /// selection, which is slow there); false when that document is not available.</summary>
        private bool MonoFormatRuns(object document, List<int[]> runs)
        {
            if (document == null || monoFormatUnavailable)
            {
                return false;
            }

            try
            {
                Type type = document.GetType();
                MethodInfo getLine = type.GetMethod("GetLine", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(int) }, null);
                MethodInfo formatText = type.GetMethod("FormatText", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                Type specifiedType = typeof(TextBoxBase).Assembly.GetType("System.Windows.Forms.FormatSpecified");
                if (getLine == null || formatText == null || specifiedType == null || formatText.GetParameters().Length != 8)
                {
                    monoFormatUnavailable = true;
                    return false;
                }

                object allSpecified = Enum.ToObject(specifiedType, 2 | 4 | 8);
                foreach (int[] run in runs)
                {
                    Format format = formats[run[2]];
                    for (int start = run[0]; start < run[1];)
                    {
                        int line = LineFromPosition(start);
                        int end = Math.Min(run[1], LineEnd(line, false));
                        if (end > start)
                        {
                            object lineObject = getLine.Invoke(document, new object[] { line + 1 });
                            int column = ToView(start) - viewStarts[line];
                            int endColumn = ToView(end) - viewStarts[line];
                            formatText.Invoke(document, new object[]
                            {
                                lineObject, column + 1, lineObject, endColumn + 1, FontFor(format),
                                Color.FromArgb(format.Fore), format.Back == view.BackColor.ToArgb() ? Color.Empty : Color.FromArgb(format.Back), allSpecified,
                            });
                        }

                        start = line + 1 < LineCount ? Math.Max(end + 1, LineStart(line + 1)) : run[1];
                    }
                }

                return true;
            }
            catch (Exception)
            {
                monoFormatUnavailable = true;
                return false;
            }
        }

        /// <summary>Draws the indicators of the lines on screen over the painted text: an outline for the box
        /// styles, a line for the others (a background colour alone is not painted by every RichTextBox).</summary>
        private void PaintIndicators()
        {
            if (indicatorRuns.Count == 0 || !view.IsHandleCreated || text.Length == 0)
            {
                return;
            }

            int height = LineHeightPixels;
            int first = FirstVisibleLine;
            int last = Math.Min(LineCount - 1, first + (view.ClientSize.Height / height) + 1);
            int visibleStart = LineStart(first);
            int visibleEnd = LineEnd(last, true);
            using (Graphics g = view.CreateGraphics())
            {
                foreach (KeyValuePair<int, IndicatorRuns> entry in indicatorRuns)
                {
                    Indicator indicator = Indicators[entry.Key];
                    if (indicator.Style == IndicatorStyle.Hidden || indicator.Style == IndicatorStyle.TextFore)
                    {
                        continue;
                    }

                    using (var pen = new Pen(indicator.ForeColor))
                    {
                        if (indicator.Style == IndicatorStyle.Dots)
                        {
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        }

                        foreach (int[] run in entry.Value.Runs)
                        {
                            for (int start = Math.Max(run[0], visibleStart), end = Math.Min(run[1], visibleEnd); start < end;)
                            {
                                int line = LineFromPosition(start);
                                int segmentEnd = Math.Min(end, LineEnd(line, false));
                                Point from = view.GetPositionFromCharIndex(ToView(start));
                                int x2 = segmentEnd > start ? view.GetPositionFromCharIndex(ToView(segmentEnd)).X : from.X + 4;
                                int bottom = from.Y + height - 1;
                                switch (indicator.Style)
                                {
                                    case IndicatorStyle.Box:
                                    case IndicatorStyle.RoundBox:
                                    case IndicatorStyle.StraightBox:
                                    case IndicatorStyle.FullBox:
                                        g.DrawRectangle(pen, from.X, from.Y, Math.Max(1, x2 - from.X - 1), height - 1);
                                        break;
                                    case IndicatorStyle.Squiggle:
                                        for (int x = from.X; x < x2; x += 2)
                                        {
                                            g.DrawLine(pen, x, bottom - ((x / 2) % 2), Math.Min(x + 2, x2), bottom - (((x / 2) + 1) % 2));
                                        }

                                        break;
                                    default:
                                        g.DrawLine(pen, from.X, bottom, x2, bottom);
                                        break;
                                }

                                start = line + 1 < LineCount ? Math.Max(segmentEnd + 1, LineStart(line + 1)) : end;
                            }
                        }
                    }
                }
            }
        }

        private object SuspendMonoDocument()
        {
            try
            {
                object document = DocumentField?.GetValue(view);
                if (document != null)
                {
                    document.GetType().GetMethod("SuspendRecalc", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(document, null);
                }

                return document;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void MonoDocumentResume(object document)
        {
            try
            {
                document?.GetType().GetMethod("ResumeRecalc", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(document, new object[] { true });
            }
            catch (Exception)
            {
                // The view recalculates on its next paint.
            }
        }

        private ScrollBar MonoScrollBar(bool vertical)
        {
            return view == null ? null : (vertical ? VScrollField : HScrollField)?.GetValue(view) as ScrollBar;
        }

        // ---- geometry -----------------------------------------------------------------------

        internal int LineHeightPixels
        {
            get
            {
                if (view.IsHandleCreated && LineCount > 1)
                {
                    int height = view.GetPositionFromCharIndex(viewStarts[1]).Y - view.GetPositionFromCharIndex(0).Y;
                    if (height > 0)
                    {
                        return height;
                    }
                }

                return Math.Max(1, view.Font.Height);
            }
        }

        /// <summary>First line shown at the top of the view.</summary>
        public int FirstVisibleLine
        {
            get
            {
                if (!view.IsHandleCreated)
                {
                    return 0;
                }

                return FindLine(viewStarts, view.GetCharIndexFromPosition(new Point(2, 2)));
            }

            set
            {
                int line = Math.Max(0, Math.Min(value, LineCount - 1));
                ScrollBar bar = MonoScrollBar(true);
                if (bar != null)
                {
                    int target = line * LineHeightPixels;
                    bar.Value = Math.Max(bar.Minimum, Math.Min(target, Math.Max(bar.Minimum, bar.Maximum - bar.LargeChange + 1)));
                }
                else
                {
                    viewUpdating++;
                    try
                    {
                        int start = view.SelectionStart;
                        int length = ViewSelectionLength;
                        view.Select(view.TextLength, 0);
                        view.ScrollToCaret();
                        view.Select(viewStarts[line], 0);
                        view.ScrollToCaret();
                        view.Select(start, length);
                    }
                    finally
                    {
                        viewUpdating--;
                    }
                }

                ViewScrolled();
            }
        }

        /// <summary>Horizontal scroll offset in pixels.</summary>
        public int XOffset
        {
            get => MonoScrollBar(false)?.Value ?? 0;
            set
            {
                ScrollBar bar = MonoScrollBar(false);
                if (bar != null)
                {
                    bar.Value = Math.Max(bar.Minimum, Math.Min(value, bar.Maximum));
                    ViewScrolled();
                }
            }
        }

        /// <summary>Scrolls the main caret into view.</summary>
        public void ScrollCaret()
        {
            SyncViewSelection(true);
            view.ScrollToCaret();
            ViewScrolled();
        }

        public int PointXFromPosition(int position) => view.GetPositionFromCharIndex(ToView(position)).X + view.Left;

        public int PointYFromPosition(int position) => view.GetPositionFromCharIndex(ToView(position)).Y + view.Top;

        /// <summary>The character position nearest a point in client coordinates.</summary>
        public int CharPositionFromPoint(int x, int y)
        {
            int index = view.GetCharIndexFromPosition(new Point(Math.Max(0, x - view.Left), Math.Max(0, y - view.Top)));
            return ToModel(index);
        }

        /// <summary>The character position at a point, or -1 when the point is not over text.</summary>
        public int CharPositionFromPointClose(int x, int y)
        {
            if (x < view.Left || y < view.Top || x >= view.Right || y >= view.Bottom)
            {
                return -1;
            }

            int position = CharPositionFromPoint(x, y);
            int line = LineFromPosition(position);
            int top = PointYFromPosition(LineStart(line));
            if (y < top || y >= top + LineHeightPixels || x > PointXFromPosition(LineEnd(line, false)))
            {
                return -1;
            }

            return position;
        }

        private int LineAtY(int y)
        {
            if (!view.IsHandleCreated)
            {
                return -1;
            }

            int first = FirstVisibleLine;
            int top = view.GetPositionFromCharIndex(viewStarts[first]).Y + view.Top;
            int line = first + (int)Math.Floor((y - top) / (double)LineHeightPixels);
            return line >= 0 && line < LineCount ? line : -1;
        }

        // ---- margins ------------------------------------------------------------------------

        private void MarginMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            int x = 0;
            for (int index = 0; index < Margins.Count; index++)
            {
                Margin margin = Margins[index];
                if (e.X < x || e.X >= x + margin.Width)
                {
                    x += margin.Width;
                    continue;
                }

                int line = LineAtY(e.Y);
                if (line < 0)
                {
                    return;
                }

                if ((AutomaticFold & AutomaticFold.Click) != 0 && (margin.Mask & Marker.MaskFolders) != 0)
                {
                    ToggleFoldAt(line);
                }
                else if (margin.Sensitive)
                {
                    MarginClick?.Invoke(this, new MarginClickEventArgs(ModifierKeys, LineStart(line), index));
                }

                return;
            }
        }

        private void PaintMargins(Graphics g, Size size)
        {
            Style numbers = Styles[Style.LineNumber];
            g.Clear(numbers.BackColor);
            if (!view.IsHandleCreated)
            {
                return;
            }

            int height = LineHeightPixels;
            int first = FirstVisibleLine;
            int top = view.GetPositionFromCharIndex(viewStarts[first]).Y + view.Top;
            Font font = FontFor(FormatOf(numbers, numbers.ForeColor, numbers.BackColor, FontStyle.Regular));
            int x = 0;
            for (int index = 0; index < Margins.Count; index++)
            {
                Margin margin = Margins[index];
                if (margin.Width == 0)
                {
                    continue;
                }

                bool folds = (margin.Mask & Marker.MaskFolders) != 0;
                if (margin.Type == MarginType.Symbol)
                {
                    Color back = folds && !foldMarginColor.IsEmpty ? foldMarginColor : margin.BackColor.IsEmpty ? numbers.BackColor : margin.BackColor;
                    using (var brush = new SolidBrush(back))
                    {
                        g.FillRectangle(brush, x, 0, margin.Width, size.Height);
                    }
                }

                for (int line = first, y = top; line < LineCount && y < size.Height; line++, y += height)
                {
                    var cell = new Rectangle(x, y, margin.Width, height);
                    if (margin.Type == MarginType.Number)
                    {
                        TextRenderer.DrawText(g, (line + 1).ToString(), font, new Rectangle(x, y, margin.Width - 3, height), numbers.ForeColor,
                            TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                        continue;
                    }

                    uint shown = lineData[line].Markers & margin.Mask & ~Marker.MaskFolders;
                    for (int marker = 0; shown != 0 && marker < 25; marker++)
                    {
                        if ((shown & (1u << marker)) != 0)
                        {
                            DrawMarker(g, Markers[marker], cell);
                        }
                    }

                    if (folds)
                    {
                        DrawFold(g, line, cell);
                    }
                }

                x += margin.Width;
            }
        }

        private static void DrawMarker(Graphics g, Marker marker, Rectangle cell)
        {
            int side = Math.Max(4, Math.Min(cell.Width, cell.Height) - 4);
            var box = new Rectangle(cell.X + ((cell.Width - side) / 2), cell.Y + ((cell.Height - side) / 2), side, side);
            using (var fill = new SolidBrush(marker.BackColor))
            using (var pen = new Pen(marker.ForeColor))
            {
                switch (marker.Symbol)
                {
                    case MarkerSymbol.Circle:
                        g.FillEllipse(fill, box);
                        g.DrawEllipse(pen, box);
                        break;
                    case MarkerSymbol.Arrow:
                    case MarkerSymbol.ShortArrow:
                        var points = new[] { new Point(box.Left, box.Top), new Point(box.Right, box.Top + (side / 2)), new Point(box.Left, box.Bottom) };
                        g.FillPolygon(fill, points);
                        g.DrawPolygon(pen, points);
                        break;
                    case MarkerSymbol.Empty:
                    case MarkerSymbol.Background:
                        break;
                    default:
                        g.FillRectangle(fill, box);
                        g.DrawRectangle(pen, box);
                        break;
                }
            }
        }

        private void DrawFold(Graphics g, int line, Rectangle cell)
        {
            int level = lineData[line].FoldLevel;
            int middle = cell.X + (cell.Width / 2);
            Marker marker = Markers[lineData[line].Expanded ? Marker.FolderOpen : Marker.Folder];
            using (var pen = new Pen(marker.BackColor == Color.White ? Color.Gray : marker.BackColor))
            {
                if ((level & FoldLevelHeader) != 0)
                {
                    int side = Math.Max(6, Math.Min(cell.Width, cell.Height) - 6);
                    var box = new Rectangle(middle - (side / 2), cell.Y + ((cell.Height - side) / 2), side, side);
                    g.DrawRectangle(pen, box);
                    int centre = box.Y + (side / 2);
                    g.DrawLine(pen, box.X + 2, centre, box.Right - 2, centre);
                    if (!lineData[line].Expanded)
                    {
                        g.DrawLine(pen, middle, box.Y + 2, middle, box.Bottom - 2);
                    }
                }
                else if ((level & FoldLevelNumberMask) > FoldLevelBase)
                {
                    g.DrawLine(pen, middle, cell.Y, middle, cell.Bottom);
                }
            }
        }

        // ---- mouse dwell --------------------------------------------------------------------

        private void ViewMouseMoved(Point viewPoint)
        {
            var point = new Point(viewPoint.X + view.Left, viewPoint.Y + view.Top);
            if (point == dwellPoint)
            {
                return;
            }

            dwellPoint = point;
            EndDwell();
            dwellTimer.Stop();
            if (mouseDwellTime < DwellForever)
            {
                dwellTimer.Interval = Math.Max(1, mouseDwellTime);
                dwellTimer.Start();
            }
        }

        private void ViewMouseLeft()
        {
            dwellTimer.Stop();
            dwellPoint = new Point(-1, -1);
            EndDwell();
        }

        private void OnDwellTimer(object sender, EventArgs e)
        {
            dwellTimer.Stop();
            if (dwelling || dwellPoint.X < 0)
            {
                return;
            }

            dwelling = true;
            DwellStart?.Invoke(this, new DwellEventArgs(CharPositionFromPoint(dwellPoint.X, dwellPoint.Y), dwellPoint.X, dwellPoint.Y));
        }

        private void EndDwell()
        {
            if (!dwelling)
            {
                return;
            }

            dwelling = false;
            DwellEnd?.Invoke(this, new DwellEventArgs(CharPositionFromPoint(dwellPoint.X, dwellPoint.Y), dwellPoint.X, dwellPoint.Y));
        }

        // ---- keyboard -----------------------------------------------------------------------

        private string EolString => EolMode == Eol.CrLf ? "\r\n" : EolMode == Eol.Cr ? "\r" : "\n";

        /// <summary>Runs the editing command bound to a key that the KeyDown subscribers left alone.</summary>
        private void HandleKeyDown(KeyEventArgs e)
        {
            EndDwell();
            if (clearedKeys.Contains(e.KeyData))
            {
                e.Handled = e.SuppressKeyPress = true;
                return;
            }

            switch (e.KeyData)
            {
                case Keys.Back:
                case Keys.Back | Keys.Shift:
                    Backspace();
                    break;
                case Keys.Delete:
                    DeleteForward();
                    break;
                case Keys.Enter:
                case Keys.Enter | Keys.Shift:
                    if (!ReadOnly)
                    {
                        TypeText(EolString, AdditionalSelectionTyping);
                        CharAdded?.Invoke(this, new CharAddedEventArgs(EolMode == Eol.Cr ? '\r' : '\n'));
                    }

                    break;
                case Keys.Tab:
                case Keys.Tab | Keys.Shift:
                    TabKey(e.Shift);
                    break;
                case Keys.Z | Keys.Control:
                    Undo();
                    break;
                case Keys.Y | Keys.Control:
                case Keys.Z | Keys.Control | Keys.Shift:
                    Redo();
                    break;
                case Keys.X | Keys.Control:
                case Keys.Delete | Keys.Shift:
                    Cut();
                    break;
                case Keys.C | Keys.Control:
                case Keys.Insert | Keys.Control:
                    Copy();
                    break;
                case Keys.V | Keys.Control:
                case Keys.Insert | Keys.Shift:
                    Paste();
                    break;
                case Keys.A | Keys.Control:
                    SetSelection(text.Length, 0);
                    break;
                case Keys.Escape:
                    SetSelection(CurrentPosition, AnchorPosition);
                    break;
                default:
                    return;
            }

            e.Handled = e.SuppressKeyPress = true;
        }

        /// <summary>Types a printable character into the selections and raises <see cref="CharAdded"/>.</summary>
        private void HandleKeyPress(KeyPressEventArgs e)
        {
            e.Handled = true;
            char c = e.KeyChar;
            if (c < ' ' || c == (char)127 || ReadOnly)
            {
                return;
            }

            TypeText(c.ToString(), AdditionalSelectionTyping);
            CharAdded?.Invoke(this, new CharAddedEventArgs(c));
        }

        private void KeepMainSelectionOnly()
        {
            Sel main = sels[mainSel];
            sels.Clear();
            sels.Add(main);
            mainSel = 0;
        }

        private void TypeText(string s, bool allSelections)
        {
            if (ReadOnly)
            {
                return;
            }

            if (!allSelections)
            {
                KeepMainSelectionOnly();
            }

            bool group = sels.Count > 1 || sels[0].Caret != sels[0].Anchor;
            if (group)
            {
                BeginUndoAction();
            }

            typing = true;
            try
            {
                foreach (Sel sel in sels.ToArray())
                {
                    int start = Math.Min(sel.Caret, sel.Anchor);
                    DeleteCore(start, Math.Max(sel.Caret, sel.Anchor) - start);
                    start = Math.Min(sel.Caret, sel.Anchor);
                    InsertCore(start, s);
                    sel.Caret = sel.Anchor = start + s.Length;
                }
            }
            finally
            {
                typing = false;
                if (group)
                {
                    EndUndoAction();
                }
            }

            SelectionChangedInternally();
            ScrollCaret();
        }

        private void Backspace()
        {
            if (ReadOnly)
            {
                return;
            }

            if (!AdditionalSelectionTyping)
            {
                KeepMainSelectionOnly();
            }

            BeginUndoAction();
            try
            {
                foreach (Sel sel in sels.ToArray())
                {
                    int start = Math.Min(sel.Caret, sel.Anchor);
                    int end = Math.Max(sel.Caret, sel.Anchor);
                    if (end > start)
                    {
                        DeleteCore(start, end - start);
                        continue;
                    }

                    int caret = sel.Caret;
                    if (caret == 0)
                    {
                        continue;
                    }

                    int line = LineFromPosition(caret);
                    if (BackspaceUnindents && caret > LineStart(line) && caret <= GetIndentPosition(line))
                    {
                        int column = GetColumn(caret);
                        SetIndentation(line, ((column - 1) / IndentStep) * IndentStep);
                        sel.Caret = sel.Anchor = GetIndentPosition(line);
                        continue;
                    }

                    bool pair = caret >= 2 && ((text[caret - 1] == '\n' && text[caret - 2] == '\r')
                        || (char.IsLowSurrogate(text[caret - 1]) && char.IsHighSurrogate(text[caret - 2])));
                    DeleteCore(caret - (pair ? 2 : 1), pair ? 2 : 1);
                }
            }
            finally
            {
                EndUndoAction();
            }

            SelectionChangedInternally();
            ScrollCaret();
        }

        private void DeleteForward()
        {
            if (ReadOnly)
            {
                return;
            }

            if (!AdditionalSelectionTyping)
            {
                KeepMainSelectionOnly();
            }

            BeginUndoAction();
            try
            {
                foreach (Sel sel in sels.ToArray())
                {
                    int start = Math.Min(sel.Caret, sel.Anchor);
                    int end = Math.Max(sel.Caret, sel.Anchor);
                    if (end == start && start < text.Length)
                    {
                        bool pair = start + 1 < text.Length && ((text[start] == '\r' && text[start + 1] == '\n')
                            || (char.IsHighSurrogate(text[start]) && char.IsLowSurrogate(text[start + 1])));
                        end = start + (pair ? 2 : 1);
                    }

                    DeleteCore(start, end - start);
                }
            }
            finally
            {
                EndUndoAction();
            }

            SelectionChangedInternally();
        }

        /// <summary>Tab indents the lines of a selection over several lines, otherwise inserts a tab (or
        /// spaces); Shift+Tab unindents.</summary>
        private void TabKey(bool shift)
        {
            if (ReadOnly)
            {
                return;
            }

            int start = SelectionStart;
            int end = SelectionEnd;
            int firstLine = LineFromPosition(start);
            int lastLine = LineFromPosition(end);
            if (lastLine > firstLine && end == LineStart(lastLine))
            {
                lastLine--;
            }

            if (!shift && (lastLine == firstLine || !TabIndents))
            {
                TypeText(UseTabs ? "\t" : new string(' ', IndentStep - (GetColumn(start) % IndentStep)), AdditionalSelectionTyping);
                return;
            }

            KeepMainSelectionOnly();
            BeginUndoAction();
            try
            {
                for (int line = firstLine; line <= lastLine; line++)
                {
                    int indent = GetIndentation(line);
                    if (!shift && LineEnd(line, false) == LineStart(line))
                    {
                        continue;
                    }

                    SetIndentation(line, shift ? (indent == 0 ? 0 : ((indent - 1) / IndentStep) * IndentStep) : ((indent / IndentStep) + 1) * IndentStep);
                }
            }
            finally
            {
                EndUndoAction();
            }

            SelectionChangedInternally();
        }

        private void Copy()
        {
            var parts = new List<string>();
            foreach (Sel sel in sels)
            {
                int start = Math.Min(sel.Caret, sel.Anchor);
                parts.Add(text.Substring(start, Math.Max(sel.Caret, sel.Anchor) - start));
            }

            SetClipboard(string.Join(EolString, parts));
        }

        private void Cut()
        {
            Copy();
            if (ReadOnly)
            {
                return;
            }

            BeginUndoAction();
            try
            {
                foreach (Sel sel in sels.ToArray())
                {
                    int start = Math.Min(sel.Caret, sel.Anchor);
                    DeleteCore(start, Math.Max(sel.Caret, sel.Anchor) - start);
                }
            }
            finally
            {
                EndUndoAction();
            }

            SelectionChangedInternally();
        }

        private void Paste()
        {
            string s = null;
            try
            {
                s = Clipboard.ContainsText() ? Clipboard.GetText() : null;
            }
            catch (Exception)
            {
                // No clipboard (no display): nothing to paste.
            }

            if (!string.IsNullOrEmpty(s))
            {
                TypeText(s.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", EolString), MultiPaste == MultiPaste.Each);
            }
        }

        private static void SetClipboard(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return;
            }

            try
            {
                Clipboard.SetText(s);
            }
            catch (Exception)
            {
                // No clipboard (no display).
            }
        }

        // ---- the two child controls ---------------------------------------------------------

        /// <summary>The RichTextBox that shows the text; it hands keys, mouse and drag events to the control.</summary>
        private sealed class TextView : RichTextBox
        {
            private readonly Scintilla owner;

            public TextView(Scintilla owner)
            {
                this.owner = owner;
                WordWrap = false;
                HideSelection = false;
                AcceptsTab = true;
                DetectUrls = false;
                ScrollBars = RichTextBoxScrollBars.Both;
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_LBUTTONDOWN && !owner.OfferMouseMessage(m))
                {
                    return;
                }

                base.WndProc(ref m);
                if (m.Msg == WM_PAINT)
                {
                    owner.PaintIndicators();
                }
            }

            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                owner.ScheduleIdle();
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                owner.RaiseKeyDown(e);
                if (!e.Handled)
                {
                    owner.HandleKeyDown(e);
                }

                base.OnKeyDown(e);
            }

            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                owner.RaiseKeyPress(e);
                if (!e.Handled)
                {
                    owner.HandleKeyPress(e);
                }

                base.OnKeyPress(e);
            }

            protected override void OnKeyUp(KeyEventArgs e)
            {
                owner.RaiseKeyUp(e);
                base.OnKeyUp(e);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                owner.RaiseMouseDown(e);
                base.OnMouseDown(e);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                owner.RaiseMouseUp(e);
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                owner.RaiseMouseClick(e);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                owner.ViewMouseMoved(e.Location);
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                owner.ViewMouseLeft();
            }

            protected override void OnMouseWheel(MouseEventArgs e)
            {
                base.OnMouseWheel(e);
                owner.ViewScrolled();
            }

            protected override void OnVScroll(EventArgs e)
            {
                base.OnVScroll(e);
                owner.ViewScrolled();
            }

            protected override void OnHScroll(EventArgs e)
            {
                base.OnHScroll(e);
                owner.ViewScrolled();
            }

            protected override void OnResize(EventArgs e)
            {
                base.OnResize(e);
                owner.ViewScrolled();
            }

            protected override void OnSelectionChanged(EventArgs e)
            {
                base.OnSelectionChanged(e);
                owner.ViewSelectionChanged();
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                owner.ViewTextChanged();
            }

            protected override void OnDragEnter(DragEventArgs e)
            {
                base.OnDragEnter(e);
                owner.RaiseDragEnter(e);
            }

            protected override void OnDragOver(DragEventArgs e)
            {
                base.OnDragOver(e);
                owner.RaiseDragOver(e);
            }

            protected override void OnDragLeave(EventArgs e)
            {
                base.OnDragLeave(e);
                owner.RaiseDragLeave(e);
            }

            protected override void OnDragDrop(DragEventArgs e)
            {
                base.OnDragDrop(e);
                owner.RaiseDragDrop(e);
            }
        }

        /// <summary>The strip left of the text that draws the margins and takes margin clicks.</summary>
        private sealed class MarginStrip : Control
        {
            private readonly Scintilla owner;

            public MarginStrip(Scintilla owner)
            {
                this.owner = owner;
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                owner.PaintMargins(e.Graphics, ClientSize);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                owner.MarginMouseDown(e);
            }
        }
    }
}
