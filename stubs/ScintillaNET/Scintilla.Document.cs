// Stand-in for ScintillaNET (not the vendor's code): the document behind the Scintilla control.
// Text is kept as a string with character (UTF-16) positions; lines, per-line data (markers,
// line state, fold level, annotation), per-character styles, indicator ranges, the undo history
// and the UTF-8 byte view that DirectMessage works in are kept beside it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ScintillaNET
{
    public partial class Scintilla
    {
        private const int FoldLevelBase = 0x400;
        private const int FoldLevelNumberMask = 0xFFF;
        private const int FoldLevelHeader = 0x2000;

        private string text = string.Empty;
        private readonly List<int> lineStarts = new List<int> { 0 };
        private readonly List<int> viewStarts = new List<int> { 0 };
        private readonly List<LineData> lineData = new List<LineData> { new LineData() };
        private readonly List<byte> styles = new List<byte>();
        private readonly List<int> appliedFormats = new List<int>();
        private readonly Dictionary<int, IndicatorRuns> indicatorRuns = new Dictionary<int, IndicatorRuns>();
        private readonly List<Sel> sels = new List<Sel> { new Sel() };
        private int mainSel;

        private int[] charToByte;
        private IntPtr utf8Buffer = IntPtr.Zero;

        private int stylingPosition;
        private int endStyled;

        private readonly List<UndoStep> undoSteps = new List<UndoStep>();
        private int undoIndex;
        private int savePoint;
        private int undoGroupDepth;
        private UndoStep openStep;
        private bool undoSuspended;
        private bool typing;

        private sealed class LineData
        {
            public uint Markers;
            public int State;
            public int FoldLevel = FoldLevelBase;
            public bool Expanded = true;
            public string Annotation;
            public int AnnotationStyle;
        }

        private sealed class Sel
        {
            public int Caret;
            public int Anchor;
        }

        private sealed class UndoAction
        {
            public bool Insert;
            public int Position;
            public string Text;
        }

        private sealed class UndoStep
        {
            public readonly List<UndoAction> Actions = new List<UndoAction>();
            public bool Typing;
        }

        /// <summary>Non-overlapping runs [Start, End) with a non-zero value, in order.</summary>
        private sealed class IndicatorRuns
        {
            public readonly List<int[]> Runs = new List<int[]>();

            public int ValueAt(int position)
            {
                int low = 0, high = Runs.Count - 1;
                while (low <= high)
                {
                    int middle = (low + high) / 2;
                    int[] run = Runs[middle];
                    if (position < run[0])
                    {
                        high = middle - 1;
                    }
                    else if (position >= run[1])
                    {
                        low = middle + 1;
                    }
                    else
                    {
                        return run[2];
                    }
                }

                return 0;
            }

            public void Set(int start, int end, int value)
            {
                if (end <= start)
                {
                    return;
                }

                var result = new List<int[]>(Runs.Count + 2);
                foreach (int[] run in Runs)
                {
                    if (run[1] <= start || run[0] >= end)
                    {
                        result.Add(run);
                        continue;
                    }

                    if (run[0] < start)
                    {
                        result.Add(new[] { run[0], start, run[2] });
                    }

                    if (run[1] > end)
                    {
                        result.Add(new[] { end, run[1], run[2] });
                    }
                }

                if (value != 0)
                {
                    result.Add(new[] { start, end, value });
                }

                result.Sort((a, b) => a[0].CompareTo(b[0]));
                Runs.Clear();
                foreach (int[] run in result)
                {
                    int[] last = Runs.Count > 0 ? Runs[Runs.Count - 1] : null;
                    if (last != null && last[1] == run[0] && last[2] == run[2])
                    {
                        last[1] = run[1];
                    }
                    else
                    {
                        Runs.Add(run);
                    }
                }
            }

            /// <summary>Text inserted inside a run extends it; text inserted at its edges does not.</summary>
            public void Inserted(int position, int length)
            {
                foreach (int[] run in Runs)
                {
                    if (run[0] >= position)
                    {
                        run[0] += length;
                        run[1] += length;
                    }
                    else if (run[1] > position)
                    {
                        run[1] += length;
                    }
                }
            }

            public void Deleted(int position, int length)
            {
                int end = position + length;
                foreach (int[] run in Runs)
                {
                    run[0] = run[0] <= position ? run[0] : Math.Max(position, run[0] - length);
                    run[1] = run[1] <= position ? run[1] : Math.Max(position, run[1] - length);
                }

                Runs.RemoveAll(r => r[1] <= r[0]);
                for (int i = Runs.Count - 1; i > 0; i--)
                {
                    if (Runs[i - 1][1] == Runs[i][0] && Runs[i - 1][2] == Runs[i][2])
                    {
                        Runs[i - 1][1] = Runs[i][1];
                        Runs.RemoveAt(i);
                    }
                }
            }
        }

        // ---- lines -------------------------------------------------------------------------

        internal int LineCount => lineStarts.Count;

        private void RebuildLines()
        {
            lineStarts.Clear();
            viewStarts.Clear();
            lineStarts.Add(0);
            viewStarts.Add(0);
            int crlf = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\r')
                {
                    if (i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                        crlf++;
                    }
                }
                else if (c != '\n')
                {
                    continue;
                }

                lineStarts.Add(i + 1);
                viewStarts.Add(i + 1 - crlf);
            }
        }

        private static int FindLine(List<int> starts, int position)
        {
            int low = 0, high = starts.Count - 1;
            while (low < high)
            {
                int middle = (low + high + 1) / 2;
                if (starts[middle] <= position)
                {
                    low = middle;
                }
                else
                {
                    high = middle - 1;
                }
            }

            return low;
        }

        internal int LineStart(int line)
        {
            if (line < 0)
            {
                return 0;
            }

            return line < lineStarts.Count ? lineStarts[line] : text.Length;
        }

        /// <summary>End of a line, with or without its line ending.</summary>
        internal int LineEnd(int line, bool withEol)
        {
            if (line < 0)
            {
                return 0;
            }

            if (line + 1 >= lineStarts.Count)
            {
                return text.Length;
            }

            int end = lineStarts[line + 1];
            if (!withEol)
            {
                if (end > 0 && text[end - 1] == '\n')
                {
                    end--;
                }

                if (end > lineStarts[line] && text[end - 1] == '\r')
                {
                    end--;
                }
            }

            return end;
        }

        private int ClampPosition(int position) => Math.Max(0, Math.Min(position, text.Length));

        /// <summary>The view holds the text with every line ending as a single "\n".</summary>
        private int ToView(int position)
        {
            position = ClampPosition(position);
            int line = FindLine(lineStarts, position);
            int column = Math.Min(position - lineStarts[line], LineEnd(line, false) - lineStarts[line]);
            return viewStarts[line] + column;
        }

        private int ToModel(int viewPosition)
        {
            viewPosition = Math.Max(0, viewPosition);
            int line = FindLine(viewStarts, viewPosition);
            int column = Math.Min(viewPosition - viewStarts[line], LineEnd(line, false) - lineStarts[line]);
            return lineStarts[line] + column;
        }

        private static string ToViewText(string s)
        {
            return s.IndexOf('\r') < 0 ? s : s.Replace("\r\n", "\n").Replace('\r', '\n');
        }

        // ---- UTF-8 byte positions (DirectMessage) -------------------------------------------

        private int[] CharToByteMap()
        {
            if (charToByte != null)
            {
                return charToByte;
            }

            var map = new int[text.Length + 1];
            int offset = 0;
            for (int i = 0; i < text.Length; i++)
            {
                map[i] = offset;
                char c = text[i];
                if (c < 0x80)
                {
                    offset += 1;
                }
                else if (c < 0x800)
                {
                    offset += 2;
                }
                else if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    offset += 4;
                    map[++i] = offset;
                }
                else
                {
                    offset += 3;
                }
            }

            map[text.Length] = offset;
            return charToByte = map;
        }

        private int ByteLength => CharToByteMap()[text.Length];

        private int CharToBytePosition(int position) => CharToByteMap()[ClampPosition(position)];

        /// <summary>The character holding byte <paramref name="bytePosition"/> (the next one for a low surrogate).</summary>
        private int ByteToCharPosition(int bytePosition)
        {
            int[] map = CharToByteMap();
            if (bytePosition <= 0)
            {
                return 0;
            }

            if (bytePosition >= map[text.Length])
            {
                return text.Length;
            }

            int low = 0, high = text.Length;
            while (low < high)
            {
                int middle = (low + high + 1) / 2;
                if (map[middle] <= bytePosition)
                {
                    low = middle;
                }
                else
                {
                    high = middle - 1;
                }
            }

            return low;
        }

        private IntPtr RangePointer(int byteStart, int byteLength)
        {
            if (utf8Buffer == IntPtr.Zero)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                utf8Buffer = Marshal.AllocHGlobal(bytes.Length + 1);
                Marshal.Copy(bytes, 0, utf8Buffer, bytes.Length);
                Marshal.WriteByte(utf8Buffer, bytes.Length, 0);
            }

            byteStart = Math.Max(0, Math.Min(byteStart, ByteLength));
            return new IntPtr(utf8Buffer.ToInt64() + byteStart);
        }

        private void TextChangedInternally()
        {
            charToByte = null;
            if (utf8Buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(utf8Buffer);
                utf8Buffer = IntPtr.Zero;
            }
        }

        // ---- styles -------------------------------------------------------------------------

        private void StartStyling(int bytePosition)
        {
            stylingPosition = Math.Max(0, Math.Min(bytePosition, ByteLength));
            endStyled = stylingPosition;
        }

        /// <summary>Gives every character whose first byte is in [stylingPosition, +length) the style <paramref name="styleOf"/> returns for that byte offset.</summary>
        private void SetStyling(int byteLength, Func<int, byte> styleOf)
        {
            int[] map = CharToByteMap();
            int end = Math.Min(stylingPosition + Math.Max(0, byteLength), map[text.Length]);
            int first = ByteToCharPosition(stylingPosition);
            int c = first;
            for (; c < text.Length && map[c] < end; c++)
            {
                if (map[c] >= stylingPosition)
                {
                    styles[c] = styleOf(map[c] - stylingPosition);
                }
            }

            stylingPosition = end;
            endStyled = end;
            if (c > first)
            {
                ScheduleIdle();
            }
        }

        // ---- modifications ------------------------------------------------------------------

        private void InsertCore(int position, string s)
        {
            if (string.IsNullOrEmpty(s) || ReadOnly)
            {
                return;
            }

            position = ClampPosition(position);
            int oldLine = FindLine(lineStarts, position);
            bool atLineStart = position == lineStarts[oldLine];
            int oldLineCount = LineCount;
            int extendedStart = position > 0 && text[position - 1] == '\r' ? position - 1 : position;
            int extendedEnd = position < text.Length && text[position] == '\n' ? position + 1 : position;
            int viewStart = ToView(extendedStart);
            int viewEnd = ToView(extendedEnd);
            bool wasEmpty = text.Length == 0;
            endStyled = Math.Min(endStyled, CharToBytePosition(position));

            text = text.Insert(position, s);
            styles.InsertRange(position, new byte[s.Length]);
            var unknown = new int[s.Length];
            for (int i = 0; i < unknown.Length; i++)
            {
                unknown[i] = -1;
            }

            appliedFormats.InsertRange(position, unknown);
            foreach (IndicatorRuns runs in indicatorRuns.Values)
            {
                runs.Inserted(position, s.Length);
            }

            TextChangedInternally();
            RebuildLines();
            int added = LineCount - oldLineCount;
            if (added > 0)
            {
                int at = atLineStart ? oldLine : oldLine + 1;
                int level = FoldLevelBase | (lineData[oldLine].FoldLevel & FoldLevelNumberMask);
                for (int i = 0; i < added; i++)
                {
                    lineData.Insert(at, new LineData { FoldLevel = level });
                }
            }

            foreach (Sel sel in sels)
            {
                sel.Caret = sel.Caret > position ? sel.Caret + s.Length : sel.Caret;
                sel.Anchor = sel.Anchor > position ? sel.Anchor + s.Length : sel.Anchor;
            }

            braceA = braceB = braceBad = -1;
            Record(true, position, s);
            if (wasEmpty)
            {
                SetViewText(ToViewText(text));
            }
            else
            {
                ReplaceViewRange(viewStart, viewEnd, ToViewText(text.Substring(extendedStart, extendedEnd + s.Length - extendedStart)));
            }

            Insert?.Invoke(this, new ModificationEventArgs(position, s));
            AfterChange();
        }

        private void DeleteCore(int position, int length)
        {
            position = ClampPosition(position);
            length = Math.Min(length, text.Length - position);
            if (length <= 0 || ReadOnly)
            {
                return;
            }

            string removed = text.Substring(position, length);
            BeforeDelete?.Invoke(this, new BeforeModificationEventArgs(position, removed));
            int end = position + length;
            int oldLine = FindLine(lineStarts, position);
            bool atLineStart = position == lineStarts[oldLine];
            int oldLineCount = LineCount;
            int extendedStart = position > 0 && text[position - 1] == '\r' ? position - 1 : position;
            int extendedEnd = end < text.Length && text[end] == '\n' ? end + 1 : end;
            int viewStart = ToView(extendedStart);
            int viewEnd = ToView(extendedEnd);
            bool all = length == text.Length;
            endStyled = Math.Min(endStyled, CharToBytePosition(position));

            text = text.Remove(position, length);
            styles.RemoveRange(position, length);
            appliedFormats.RemoveRange(position, length);
            foreach (IndicatorRuns runs in indicatorRuns.Values)
            {
                runs.Deleted(position, length);
            }

            TextChangedInternally();
            RebuildLines();
            int removedLines = oldLineCount - LineCount;
            if (removedLines > 0)
            {
                if (atLineStart)
                {
                    lineData.RemoveRange(oldLine, removedLines);
                }
                else
                {
                    for (int i = 1; i <= removedLines; i++)
                    {
                        lineData[oldLine].Markers |= lineData[oldLine + i].Markers;
                    }

                    lineData.RemoveRange(oldLine + 1, removedLines);
                }
            }

            foreach (Sel sel in sels)
            {
                sel.Caret = sel.Caret >= end ? sel.Caret - length : Math.Min(sel.Caret, position);
                sel.Anchor = sel.Anchor >= end ? sel.Anchor - length : Math.Min(sel.Anchor, position);
            }

            braceA = braceB = braceBad = -1;
            Record(false, position, removed);
            if (all)
            {
                SetViewText(string.Empty);
            }
            else
            {
                ReplaceViewRange(viewStart, viewEnd, ToViewText(text.Substring(extendedStart, extendedEnd - length - extendedStart)));
            }

            AfterChange();
        }

        // ---- undo ---------------------------------------------------------------------------

        private void Record(bool insert, int position, string s)
        {
            if (undoSuspended)
            {
                return;
            }

            if (undoIndex < undoSteps.Count)
            {
                undoSteps.RemoveRange(undoIndex, undoSteps.Count - undoIndex);
                if (savePoint > undoIndex)
                {
                    savePoint = -1;
                }
            }

            if (undoGroupDepth > 0 && openStep != null)
            {
                openStep.Actions.Add(new UndoAction { Insert = insert, Position = position, Text = s });
                return;
            }

            UndoStep last = undoIndex > 0 ? undoSteps[undoIndex - 1] : null;
            if (typing && undoGroupDepth == 0 && insert && last != null && last.Typing && savePoint != undoIndex
                && last.Actions.Count == 1 && last.Actions[0].Insert
                && last.Actions[0].Position + last.Actions[0].Text.Length == position
                && s.IndexOf('\n') < 0 && s.IndexOf('\r') < 0)
            {
                last.Actions[0].Text += s;
                return;
            }

            var step = new UndoStep { Typing = typing && undoGroupDepth == 0 };
            step.Actions.Add(new UndoAction { Insert = insert, Position = position, Text = s });
            undoSteps.Add(step);
            undoIndex++;
            if (undoGroupDepth > 0)
            {
                openStep = step;
            }
        }

        private void ApplyUndo(bool undo)
        {
            if (ReadOnly || (undo ? undoIndex == 0 : undoIndex >= undoSteps.Count))
            {
                return;
            }

            UndoStep step = undo ? undoSteps[undoIndex - 1] : undoSteps[undoIndex];
            int caret = 0;
            undoSuspended = true;
            try
            {
                if (undo)
                {
                    for (int i = step.Actions.Count - 1; i >= 0; i--)
                    {
                        UndoAction a = step.Actions[i];
                        if (a.Insert)
                        {
                            DeleteCore(a.Position, a.Text.Length);
                            caret = a.Position;
                        }
                        else
                        {
                            InsertCore(a.Position, a.Text);
                            caret = a.Position + a.Text.Length;
                        }
                    }
                }
                else
                {
                    foreach (UndoAction a in step.Actions)
                    {
                        if (a.Insert)
                        {
                            InsertCore(a.Position, a.Text);
                            caret = a.Position + a.Text.Length;
                        }
                        else
                        {
                            DeleteCore(a.Position, a.Text.Length);
                            caret = a.Position;
                        }
                    }
                }
            }
            finally
            {
                undoSuspended = false;
            }

            undoIndex += undo ? -1 : 1;
            SetEmptySelection(caret);
            ScrollCaret();
        }
    }
}
