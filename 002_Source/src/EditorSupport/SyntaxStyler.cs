/*
 * Styles a Scintilla document in increments whenever the control asks for styling. The editor
 * subclass reads the reflected style-needed notification and passes the requested position to its
 * registered listeners. The styler then fetches the raw document bytes through direct messages and
 * hands them to a tokenizer, which fills a style buffer and per-line end states; both are written
 * back into the control. Styling runs past the requested position in chunks of up to 256 lines
 * while newly computed line states still differ from the stored ones, up to 4 MiB per call. An
 * optional span provider can replace bytes inside given character spans with a fixed value before
 * lexing, and a static helper scales the margins and caret for DPI.
 */
using System;
using System.Diagnostics;
using System.Text;

using ScintillaNET;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using TalnoTo.Editor;
using TalnoTo.Contracts;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EditorSupport
{
    /// <summary>
    /// Takes part in styling only while its listener is registered: the constructor adds it and
    /// DetachHandler removes it.
    /// </summary>
    internal sealed class SyntaxStyler
    {
        /// <summary>
        /// Scintilla message numbers, sent through DirectMessage and not through the wrapper's
        /// properties.
        /// </summary>
        const int SCI_GETLENGTH = 2006;
        const int SCI_GETENDSTYLED = 2028;
        const int SCI_STARTSTYLING = 2032;
        const int SCI_SETSTYLINGEX = 2073;
        const int SCI_SETLINESTATE = 2092;
        const int SCI_GETLINESTATE = 2093;
        const int SCI_GETLINECOUNT = 2154;
        const int SCI_LINEFROMPOSITION = 2166;
        const int SCI_POSITIONFROMLINE = 2167;
        const int SCI_GETRANGEPOINTER = 2643;
        /// <summary>
        /// 4 * 1024 * 1024; once this many bytes have been lexed in one call, the loop stops even
        /// if line states still differ, and the rest is left for a later call.
        /// </summary>
        const int MaxBytesPerPass = 4194304;

        /// <summary>
        /// Byte written over the text inside provider spans before that text reaches the tokenizer.
        /// </summary>
        const byte OverlayStyle = 120;

        readonly ScintillaEditor2 editor;
        ILexicalTokenizer tokenizer;

        /// <summary>
        /// Receives the chunk start, its length and the whole reusable style buffer, which may be
        /// longer than the length. It runs before the styles are applied.
        /// </summary>
        public Action<int, int, byte[]> BufferCallback;
        /// <summary>
        /// When null, the document bytes are lexed in place and no copy is made.
        /// </summary>
        public Func<string, IReadOnlyList<ClassSpan>> SpanProvider;

        public SyntaxStyler(ScintillaEditor2 editor, ILexicalTokenizer tokenizer)
        {
            this.editor = editor;
            this.tokenizer = tokenizer;
            this.editor.AddStyleNeededListener(StyleToPosition);
        }

        public ILexicalTokenizer Tokenizer
        {
            get { return tokenizer; }
            set { tokenizer = value; }
        }

        public long ProcessedBytes { get; private set; } = 0;
        public double ElapsedMilliseconds { get; private set; } = 0;
        public int ChunkCount { get; private set; } = 0;

        public void DetachHandler()
        {
            editor.RemoveStyleNeededListener(StyleToPosition);
        }

        public void ResetCounters()
        {
            ProcessedBytes = 0;
            ElapsedMilliseconds = 0;
            ChunkCount = 0;
        }

        /// <summary>
        /// Reusable scratch buffers. They grow to the larger of the needed size and double their
        /// current size, and they never shrink.
        /// </summary>
        byte[] LexingRangeBuffer = new byte[1024 * 64];
        int[] LexingLineBuffer = new int[1024 * 4];

        int directMessage(int native_message, int param1 = 0, int param2 = 0)
        {
            return (int)editor.DirectMessage(native_message, new IntPtr(param1), new IntPtr(param2));
        }

        int getStartPositionFromLine(int line) => directMessage(SCI_POSITIONFROMLINE, line);

        public void StyleWholeDocument()
        {
            StyleToPosition(directMessage(SCI_GETLENGTH));
        }

        /// <summary>
        /// Relexes whole lines: it starts at the first line that holds the end-styled position and
        /// seeds the tokenizer with the state stored on the line before it.
        /// </summary>
        void StyleToPosition(int position)
        {
            var timer = Stopwatch.GetTimestamp();
            var document_length = directMessage(SCI_GETLENGTH);
            var line_count = directMessage(SCI_GETLINECOUNT);
            var firstLine = directMessage(SCI_LINEFROMPOSITION,
                                          directMessage(SCI_GETENDSTYLED));
            var start = getStartPositionFromLine(firstLine);

            var end = Math.Min(position, document_length);

            if (end <= start)
                return;

            int end_line = directMessage(SCI_LINEFROMPOSITION, end);

            end = end_line + 1 < line_count ? getStartPositionFromLine(end_line + 1) : document_length;

            // Line state of the previous line, or 0 at the top of the document.
            int endDocStyle = firstLine > 0 ? directMessage(SCI_GETLINESTATE, firstLine - 1) : 0;

            long bytesLexed = 0;
            do
            {

                int range_length = end - start;
                if (LexingRangeBuffer.Length < range_length)
                    LexingRangeBuffer = new byte[Math.Max(range_length, LexingRangeBuffer.Length * 2)];

                int change_length = directMessage(SCI_LINEFROMPOSITION,
                                                  end) - firstLine + 2;
                if (LexingLineBuffer.Length < change_length)
                    LexingLineBuffer = new int[Math.Max(change_length, LexingLineBuffer.Length * 2)];

                LexResult lexResult;
                unsafe
                {
                    // Pointer into the control's own text storage; it is only read, and only
                    // within this call.
                    var range = editor.DirectMessage(SCI_GETRANGEPOINTER, new IntPtr(start), new IntPtr(range_length));
                    fixed (byte* pinned_buffer = LexingRangeBuffer)
                    {
                        fixed (int* line_positions = LexingLineBuffer)
                        {
                            // Returns null when no overlay applies, and the tokenizer then reads
                            // the document bytes directly.
                            var docBytes = SpanProvider == null ? null : CopyUtf8Bytes((byte*)range, range_length);
                            if (docBytes == null)
                            {
                                lexResult = tokenizer.Lex((byte*)range, range_length,
                                                          pinned_buffer, endDocStyle,
                                                          line_positions, LexingLineBuffer.Length);
                            }
                            else
                            {
                                fixed (byte* overlay = docBytes)
                                {
                                    lexResult = tokenizer.Lex(overlay, range_length,
                                                              pinned_buffer, endDocStyle,
                                                              line_positions, LexingLineBuffer.Length);
                                }
                            }
                            BufferCallback?.Invoke(start, range_length, LexingRangeBuffer);
                            // SETSTYLINGEX writes range_length style bytes from the pinned buffer,
                            // starting at the position set by STARTSTYLING.
                            editor.DirectMessage(SCI_STARTSTYLING, new IntPtr(start));
                            editor.DirectMessage(SCI_SETSTYLINGEX, new IntPtr(range_length), new IntPtr(pinned_buffer));
                        }
                    }
                }

                var finalLine = firstLine + lexResult.Lines - 1;
                // Reads the old stored state of the last lexed line before the loop below
                // overwrites it, so the two values can be compared.
                var finalStyle = lexResult.Lines > 0 ? directMessage(SCI_GETLINESTATE, finalLine) : -1;

                for (var i = 0; i < lexResult.Lines; ++i)
                {
                    directMessage(SCI_SETLINESTATE, firstLine + i, LexingLineBuffer[i]);
                }

                // With zero lines lexed, the seed state carries over unchanged.
                var lastLineEndStyle = lexResult.Lines > 0 ? LexingLineBuffer[lexResult.Lines - 1] : endDocStyle;

                ProcessedBytes += range_length;
                ++ChunkCount;
                bytesLexed += range_length;

                // Stop once the line state matches what was stored before, the document ends, or enough bytes were lexed.
                if (lexResult.Lines <= 0 ||
                    lastLineEndStyle == finalStyle ||
                    end >= document_length ||
                    bytesLexed >= MaxBytesPerPass)
                    break;


                // The next chunk begins on the line after the last one lexed, at the old end
                // position, and is seeded with that line's new state.
                firstLine = finalLine + 1;

                start = end;

                endDocStyle = lastLineEndStyle;

                var final_line_to_check = Math.Min(line_count - 1, firstLine + 255);
                end = final_line_to_check + 1 < line_count ? getStartPositionFromLine(final_line_to_check + 1) : document_length;

            } while (end > start);
            // Converts Stopwatch ticks to milliseconds and adds them to the running total, which
            // ResetCounters clears.
            var elapsed = (Stopwatch.GetTimestamp() - timer) * 1000.0 / Stopwatch.Frequency;
            ElapsedMilliseconds += elapsed;
        }

        /// <summary>
        /// Decodes the range as UTF-8, asks the provider for character spans, maps them to byte
        /// offsets and overwrites those bytes in a copy. It returns null when the provider throws,
        /// returns no spans, or the decoded text does not map back to exactly length bytes.
        /// </summary>
        private unsafe byte[] CopyUtf8Bytes(byte* range, int length)
        {
            var raw = new byte[length];
            Marshal.Copy(new IntPtr(range), raw, 0, length);
            var doc = Encoding.UTF8.GetString(raw);

            IReadOnlyList<ClassSpan> spans;
            try
            {
                spans = SpanProvider(doc);
            }
            catch (Exception)
            {
                return null;
            }

            if (spans == null || spans.Count == 0)
                return null;

            // Maps each UTF-16 index to its UTF-8 byte offset. For example, "aé€" gives 0, 1 and
            // 3, with a total of 6. A surrogate pair counts as 4 bytes, and its low half gets the
            // offset after the pair.
            var charToByte = new int[doc.Length + 1];
            int offset = 0;
            for (int i = 0; i < doc.Length; ++i)
            {
                charToByte[i] = offset;
                char c = doc[i];
                if (c < 0x80)
                    ++offset;
                else if (c < 0x800)
                    offset += 2;
                else if (char.IsHighSurrogate(c) && i + 1 < doc.Length && char.IsLowSurrogate(doc[i + 1]))
                {
                    offset += 4;
                    charToByte[i + 1] = offset;
                    ++i;
                }
                else
                    offset += 3;
            }
            charToByte[doc.Length] = offset;

            // A mismatch means decoding did not round-trip, for example when the range held bytes
            // that are not valid UTF-8. Spans could not then be placed on bytes, so no overlay is
            // used.
            if (offset != length)
                return null;

            foreach (var span in spans)
            {
                // Spans that are empty or start outside the text are skipped, and their ends are
                // clamped to the text length.
                if (span.Length <= 0 || span.Start < 0 || span.Start >= doc.Length)
                    continue;
                var byteStart = charToByte[span.Start];
                var byteEnd = charToByte[Math.Min(doc.Length, span.Start + span.Length)];
                for (int b = byteStart; b < byteEnd; ++b)
                {
                    var v = raw[b];
                    // CR and LF bytes are left unchanged, so line breaks inside a span are still
                    // present in the overlay.
                    if (v != (byte)'\n' && v != (byte)'\r')
                        raw[b] = OverlayStyle;
                }
            }
            return raw;
        }
    }

    internal static class EditorLayout
    {
        public const int DefaultDpi = 96;
        public const int LineNumberBaseWidth = 52;
        public const int SymbolMarginBaseWidth = 18;
        public const int FoldMarginBaseWidth = 20;
        public const int CaretBaseWidth = 2;

        /// <summary>
        /// Adding 48, half of 96, rounds to the nearest pixel. For example, 18 at 120 dpi gives
        /// (2160 + 48) / 96 = 23.
        /// </summary>
        public static int ScaleForDpi(int baseWidth, int dpi)
            => (baseWidth * dpi + 48) / DefaultDpi;

        public static void ApplyMarginLayout(Scintilla scintilla, int dpi,
            bool showLineNumbers, bool showSymbols, bool showFolding, float fontSize = 0f)
        {
            // Fonts larger than 10 points widen the line-number margin in proportion; for example,
            // 14 points gives ceil(52 * 1.4) = 73 before DPI scaling.
            int lineNumberWidth = fontSize > 10f
                ? (int)Math.Ceiling((double)(LineNumberBaseWidth * fontSize / 10f))
                : LineNumberBaseWidth;
            // Margins 0, 1 and 2 hold line numbers, symbols and folding; a hidden margin gets
            // width 0.
            scintilla.Margins[0].Width = showLineNumbers ? ScaleForDpi(lineNumberWidth, dpi) : 0;
            scintilla.Margins[1].Width = showSymbols ? ScaleForDpi(SymbolMarginBaseWidth, dpi) : 0;
            scintilla.Margins[2].Width = showFolding ? ScaleForDpi(FoldMarginBaseWidth, dpi) : 0;
            scintilla.CaretWidth = ScaleForDpi(CaretBaseWidth, dpi);
        }
    }

    internal sealed class ScintillaEditor2 : Scintilla
    {
        const int WM_NOTIFY = 78;
        const int WM_REFLECT = 0x2000;
        const int SCN_STYLENEEDED = 2000;
        const int WM_LBUTTONDOWN = 513;
        const int MK_CONTROL = 8;

        public Func<Point, bool> ClickInterceptor;
        /// <summary>
        /// Multicast delegate that is changed only through the compare-exchange loops below.
        /// </summary>
        Action<int> styleNeededListeners;

        /// <summary>
        /// Retries until no other thread has replaced the delegate between the read and the swap,
        /// so concurrent adds or removes are not lost.
        /// </summary>
        public void AddStyleNeededListener(Action<int> action)
        {
            Action<int> oldValue, read;
            do
            {
                oldValue = styleNeededListeners;
                read = (Action<int>)Delegate.Combine(oldValue, action);
            } while (oldValue != Interlocked.CompareExchange(ref styleNeededListeners, read, oldValue));
        }

        public void RemoveStyleNeededListener(Action<int> action)
        {
            Action<int> oldValue, read;
            do
            {
                oldValue = styleNeededListeners;
                read = (Action<int>)Delegate.Remove(oldValue, action);
            } while (oldValue != Interlocked.CompareExchange(ref styleNeededListeners, read, oldValue));
        }

        protected override void WndProc(ref Message m)
        {
            // Handles only a left press with Ctrl held. lParam holds signed 16-bit client x and y
            // in its low and high words, and an interceptor returning true consumes the click.
            if (m.Msg == WM_LBUTTONDOWN && ClickInterceptor != null && (((int)((long)m.WParam)) & MK_CONTROL) != 0)
            {
                var _lParam = (long)m.LParam;
                var point = new Point((short)(_lParam & 0xFFFF), (short)((_lParam >> 16) & 0xFFFF));
                if (ClickInterceptor(point))
                    return;
            }
            // Checks the notification code, which sits after the two pointer-sized header fields,
            // before marshalling the whole structure.
            if (m.Msg == WM_REFLECT + WM_NOTIFY && m.LParam != IntPtr.Zero && styleNeededListeners != null &&
                Marshal.ReadInt32(m.LParam, IntPtr.Size * 2) == SCN_STYLENEEDED)
            {
                var notification = (LineNotification)Marshal.PtrToStructure(m.LParam, typeof(LineNotification));
                // Listeners run before the base control handles the notification.
                styleNeededListeners((int)notification.Position);
            }
            base.WndProc(ref m);
        }

        private struct NotifyHeader
        {
            public IntPtr HwndFrom;
            public IntPtr IdFrom;
            public int Code;
        }

        /// <summary>
        /// Matches only the leading fields of Scintilla's notification structure: the header
        /// followed by the position.
        /// </summary>
        private struct LineNotification
        {
            public NotifyHeader Header;
            public IntPtr Position;
        }
    }
}
