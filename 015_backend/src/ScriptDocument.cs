/*
 * Keeps one script buffer split into delimiter-separated batches of tokens, and parses each batch
 * only when it is first asked for. SetText lexes the whole text. ApplyChange splices the string
 * and adjusts the line index, then takes one of two paths: it either re-lexes a small token window
 * inside one batch, or rebuilds the overlapped batches, widening the range until the lexer ends on
 * a stable boundary. Either way, later batches shift by the length delta. A rebuilt batch drops
 * its parse but may carry a RangeWindow describing the edit, which ParseBatch hands to
 * ScriptParser for reuse. Tree, reference, declaration and node queries go through GetBinding,
 * which caches a cloned binding per batch keyed by Version.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Batching;
using TalnoTo.Contracts;
using TalnoTo.Editor;

namespace TalnoTo.Analysis
{
    /// <summary>
    /// Incremental model of one dialect's buffer.  Edits re-lex only the affected
    /// batches; batch parses are published lazily under the document lock.
    /// </summary>
    public sealed class ScriptDocument
    {
        /// <summary>
        /// Size in bytes above which Tokenize reallocates its UTF-8 scratch buffers when a lex
        /// needs less than an eighth of them.
        /// </summary>
        private const int MaxRetainedBufferSize = 1048576;

        /// <summary>
        /// Created once from the dialect and user overrides, and shared by reference with every
        /// fork.
        /// </summary>
        private readonly TSqlLexicalTokenizer _tokenizer;
        private readonly LexicalRules _rules;

        /// <summary>
        /// Line start table, kept in step with _text by Build on full replacement and by
        /// ReplaceRange on edits.
        /// </summary>
        private readonly LineIndex _lines;
        // Reused tokenizer output buffer.
        private readonly LexTokenBuffer _tokenBuffer = new LexTokenBuffer();
        /// <summary>
        /// Batches in ascending Start order, which the binary searches rely on; token and
        /// diagnostic positions inside each batch are relative to its Start.
        /// </summary>
        private readonly System.Collections.Generic.List<BatchSegment> _batches = new System.Collections.Generic.List<BatchSegment>();
        // Reused UTF-8 scratch for the lex path.
        private byte[] _utf8Buffer = new byte[1024];
        // Overflow scratch for the lexer.
        private byte[] _utf8Overflow = new byte[1024];
        /// <summary>
        /// Always a complete string; edits build a new string with Splice and swap it in.
        /// </summary>
        private string _text = string.Empty;
        /// Lock + published state
        private readonly object _syncRoot = new object();

        /// <param name="dialectId">Dialect identifier; null or empty selects the default. Determines keyword set.</param>
        public ScriptDocument(string dialectId, UserKeywordOverrides user = null)
        {
            _lines = new LineIndex();
            // A null or empty id falls back to Resources.Keywords.v(); any other id is lowercased
            // invariantly, so ids differing only in case select the same keywords.
            DialectId = string.IsNullOrEmpty(dialectId) ? Resources.Keywords.v() : dialectId.ToLowerInvariant();
            _tokenizer = new TSqlLexicalTokenizer(DialectId, user);
            _rules = _tokenizer.Rules;
            Stats = new ScriptStats();
            // Lexes the empty text so a new document already has its initial batch list and
            // Version 1.
            SetText(string.Empty);
        }

        /// <summary>
        /// Used only by Fork, which holds the source's lock while this runs; the line index and
        /// each batch are cloned so later edits on either side stay separate.
        /// </summary>
        private ScriptDocument(ScriptDocument source)
        {
            // fork sharing the immutable tokenizer.
            DialectId = source.DialectId;
            _tokenizer = source._tokenizer;
            _rules = source._rules;
            Stats = new ScriptStats(); // per-view counters (not shared)
            _text = source._text;
            Version = source.Version;
            _lines = source._lines.Clone();
            foreach (BatchSegment b in source._batches)
            {
                _batches.Add(b.Clone());
            }
        }

        /// <summary>
        /// Deep in-memory fork. Changes after the fork do not affect the parent
        /// and vice versa. The tokenizer (immutable per dialect) is shared by reference.
        /// </summary>
        public ScriptDocument Fork()
        {
            // Holding the lock keeps an edit from landing between the parse loop and the copy.
            lock (_syncRoot)
            {
                // Pay down parse debt first: the parent parses every parseable
                // batch before the copy is taken.
                for (int i = 0; i < _batches.Count; i++)
                {
                    BatchSegment b = _batches[i];
                    // Empty-kind and comment-only batches are not parsed, matching ParseAll and
                    // GetDeclarations.
                    if (b.Kind != ScriptBatchKind.Empty && !b.IsEmpty)
                    {
                        ParseBatch(i);
                    }
                }
                return new ScriptDocument(this);
            }
        }

        // ===================== view-facing accessors =====================
        /// The buffer's single lock: lexical mutation and lazy parse publication.
        public object SyncRoot { get { return _syncRoot; } }
        public string DialectId { get; private set; }
        /// <summary>Monotonic document version; advances on every SetText/ApplyChange.</summary>
        public int Version { get; private set; }
        public ScriptStats Stats { get; private set; }
        public string Text { get { return _text; } }
        public int BatchCount { get { return _batches.Count; } }
        public int LineCount { get { return _lines.LineCount(); } }

        // ===================== internal =====================
        /// Exposed for the sibling analysis types.
        internal TSqlLexicalTokenizer GetTokenizer() { return _tokenizer; }
        internal LexicalRules GetLexicalRules() { return _rules; }
        /// <summary>
        /// Returns the live list rather than a copy, so it reflects later edits.
        /// </summary>
        internal IReadOnlyList<BatchSegment> GetBatchView() { return _batches; }

        // ===================== full replacement =====================
        /// Replaces the whole text (initial load or external rewrite).
        public void SetText(string text)
        {
            lock (_syncRoot)
            {
                ReplaceText(text);
            }
        }

        private void ReplaceText(string text)
        {
            // Null is stored as an empty string, so Text and the splice code never see null.
            _text = text ?? string.Empty;
            // Any replacement, even with identical text, advances Version, so every cached binding
            // is rebuilt on its next query.
            Version++;
            _lines.Build(_text);
            _batches.Clear();
            string delimiter;
            // The whole text is lexed from 0, with the Resources.Keywords.f() delimiter in force
            // before the first batch; this overload passes isLast true, so it never returns null.
            List<BatchSegment> built = BuildBatches(0, _text.Length, Resources.Keywords.f(), out delimiter);
            _batches.AddRange(built);
            Stats.BatchesRebuilt += built.Count;
        }

        // ===================== incremental edits =====================
        /// Applies a single change; the line index adjusts in place.
        public void ApplyChange(int offset, int removedLength, string inserted)
        {
            lock (_syncRoot)
            {
                ApplyChangeLocked(offset, removedLength, inserted);
            }
        }

        private void ApplyChangeLocked(int offset, int removedLength, string inserted)
        {
            inserted = inserted ?? string.Empty;
            string old = _text;
            // Example: with an old length of 10, offset 8 and removed 3 throws, while offset 8 and
            // removed 2 is accepted.
            if (offset < 0 || removedLength < 0 || offset + removedLength > old.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            // A change that removes and inserts nothing returns before Version moves, so cached
            // bindings stay valid.
            if (removedLength == 0 && inserted.Length == 0)
            {
                return;
            }
            int delta = inserted.Length - removedLength;
            string newText = Splice(old, offset, removedLength, inserted);
            // The line index adjusts against the old text, so it must run before _text is swapped.
            _lines.ReplaceRange(old, offset, removedLength, inserted);
            _text = newText;
            Version++;
            // Locate the overlapped batches.
            int startIndex = FindBatchIndex(Math.Max(offset - 1, 0));
            // The end probe is the first old character after the removed range, clamped to the old
            // text's last index; endIndex never falls below startIndex.
            int endIndex = Math.Max(
                startIndex,
                FindBatchIndex(Math.Min(offset + removedLength, Math.Max(old.Length - 1, 0))));
            // Fast path: re-lex a window inside a single batch.
            if (!FileTrace.IsVerbose &&
                startIndex == endIndex &&
                TryRelexWindow(startIndex, offset, removedLength, inserted, delta,
                    inserted.IndexOfAny(new[] { '\n', '\r' }) >= 0 ||
                    old.IndexOf('\n', offset, removedLength) >= 0 ||
                    old.IndexOf('\r', offset, removedLength) >= 0, old))
            {
                // batches after the edited one move by the same delta.
                if (delta != 0)
                {
                    // Reached only when not tracing verbosely, both probes hit one batch, and the
                    // window relex succeeded; the flag passed in is true when the inserted or
                    // removed text holds a line break. Later batches keep their batch-relative
                    // tokens, so only their three bounds move.
                    for (int i = startIndex + 1; i < _batches.Count; i++)
                    {
                        BatchSegment b = _batches[i];
                        b.Start += delta; b.End += delta; b.EndWithinLimit += delta;
                    }
                }
                return;
            }
            // Otherwise widen to full-batch boundaries until the re-tokenized
            // range ends exactly at a lexical boundary.
            int newFrom;
            int newTo;
            List<BatchSegment> built;
            // Each pass lexes from the first overlapped batch's start to the last overlapped
            // batch's old end moved by delta. A null result absorbs the next batch and repeats.
            // The loop ends because once endIndex reaches the final batch, isLast is true and a
            // list is returned.
            while (true)
            {
                newFrom = _batches[startIndex].Start;
                newTo = _batches[endIndex].EndWithinLimit + delta;
                string delimiter;
                // Restarting with PreviousDelimiter splits with the delimiter in force at that
                // point; the last batch's Delimiter is what the rebuilt range must end with.
                built = BuildBatches(newFrom, newTo, _batches[startIndex].PreviousDelimiter, out delimiter,
                    _batches[endIndex].Delimiter, endIndex == _batches.Count - 1);
                if (built != null)
                {
                    break;
                }
                endIndex++;
            }
            // Only a one-for-one rebuild of a non-empty batch keeps a reuse window, with the edit
            // offset taken relative to the old batch's Start; splits, merges and empty results
            // parse fully.
            if (startIndex == endIndex && built.Count == 1 && built[0].Kind != ScriptBatchKind.Empty && !built[0].IsEmpty)
            {
                built[0].Window = CreateWindow(_batches[startIndex], offset - _batches[startIndex].Start, removedLength, inserted.Length);
            }
            // Old segments are replaced wholesale, dropping their parse results and cached
            // bindings.
            _batches.RemoveRange(startIndex, endIndex - startIndex + 1);
            _batches.InsertRange(startIndex, built);
            int next = startIndex + built.Count;
            if (delta != 0)
            {
                // Batches after the rebuilt range are still in old coordinates here, so only their
                // bounds shift by delta.
                for (int i = next; i < _batches.Count; i++)
                {
                    BatchSegment b = _batches[i];
                    b.Start += delta; b.End += delta; b.EndWithinLimit += delta;
                }
            }
            Stats.BatchesRebuilt += built.Count;
        }

        /// <summary>
        /// Describes an edit relative to the old batch for ScriptParser's reuse. If the batch has a
        /// parse, the window points at it: relative offset 40, removed 5 and inserted 2 give Begin
        /// 40, Floor 45, Delta -3. If the batch was edited again before being parsed, the pending
        /// window is shifted so it still refers to that parse. With neither, or under verbose
        /// tracing, null forces a full parse.
        /// </summary>
        private static RangeWindow CreateWindow(BatchSegment batch, int relativeOffset, int removedLength, int insertedLength)
        {
            if (FileTrace.IsVerbose)
            {
                return null;
            }
            if (batch.Origin != null)
            {
                RangeWindow window = new RangeWindow();
                window.Source = batch.Origin;
                window.Begin = relativeOffset;
                window.Floor = relativeOffset + removedLength;
                window.Delta = insertedLength - removedLength;
                return window;
            }
            if (batch.Window != null)
            {
                return batch.Window.Shift(relativeOffset, removedLength, insertedLength);
            }
            return null;
        }

        /// <summary>
        /// Builds the result in one allocation by copying three UTF-16 pieces into a new string:
        /// the prefix, the inserted text, then the tail. Sizes are doubled because each char is two
        /// bytes. Example: "abcdef" with offset 2, removed 2 and inserted "XYZ" gives length 7 and
        /// "abXYZef".
        /// </summary>
        private static unsafe string Splice(string text, int offset, int removedLength, string inserted)
        {
            int length = text.Length - removedLength + inserted.Length;
            string result = new string('\0', length);
            fixed (char* target = result)
            {
                fixed (char* source = text)
                {
                    fixed (char* insert = inserted)
                    {
                        Buffer.MemoryCopy(source, target, length * 2L, offset * 2L);
                        Buffer.MemoryCopy(insert, target + offset, (length - offset) * 2L, inserted.Length * 2L);
                        // Chars after the removed range; zero when the edit reaches the end of the
                        // old text.
                        int tail = text.Length - offset - removedLength;
                        Buffer.MemoryCopy(source + offset + removedLength, target + offset + inserted.Length,
                            (length - offset - inserted.Length) * 2L, tail * 2L);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Binary search for the last batch whose Start is at or before offset; rounding the
        /// midpoint up makes low = mid always progress. An offset before every batch yields 0, as
        /// does an empty list.
        /// </summary>
        private int FindBatchIndex(int offset)
        {
            int low = 0;
            int high = _batches.Count - 1;
            while (low < high)
            {
                int mid = (low + high + 1) >> 1;
                if (_batches[mid].Start <= offset)
                {
                    low = mid;
                }
                else
                {
                    high = mid - 1;
                }
            }
            return low;
        }

        private List<BatchSegment> BuildBatches(int from, int to, string previousDelimiter, out string delimiter)
        {
            return BuildBatches(from, to, previousDelimiter, out delimiter, null, true);
        }

        // Returns null when the rebuilt range does not end on a stable boundary.
        private List<BatchSegment> BuildBatches(int from, int to, string previousDelimiter, out string delimiter, string expectedDelimiter, bool isLast)
        {
            // Lexes from..to, splits it with the delimiter in force at from, and reports the last
            // batch's delimiter. A non-final range counts as stable only if four things hold: the
            // lexer ended in state 0, the last batch is terminated, it ends exactly at to, and its
            // delimiter equals the replaced batch's. Otherwise the method returns null and the
            // caller widens.
            LexResult lex;
            ScriptToken[] tokens = Tokenize(from, to - from, out lex);
            Stats.LexPasses++;
            List<BatchSegment> built = BatchSplitter.Split(_text, from, to, tokens, tokens.Length, _lines, _rules, previousDelimiter);
            delimiter = built[built.Count - 1].Delimiter;
            if (isLast)
            {
                return built;
            }
            BatchSegment last = built[built.Count - 1];
            bool stable = lex.EndState == 0 && last.IsTerminated && last.EndWithinLimit == to &&
                string.Equals(delimiter, expectedDelimiter, StringComparison.Ordinal);
            return stable ? built : null;
        }

        /// <summary>
        /// Encodes the range into the reused UTF-8 buffer, lexes it, and converts byte spans back
        /// to char offsets relative to start.
        /// </summary>
        private ScriptToken[] Tokenize(int start, int length, out LexResult result)
        {
            int byteCount = Encoding.UTF8.GetByteCount(_text.Substring(start, length));
            // Grows when the range plus one byte does not fit, and shrinks when the buffer exceeds
            // MaxRetainedBufferSize and the range needs under an eighth of it; && binds before ||.
            // Example: a 4,194,304-byte buffer and a 100,000-byte range (800,000 is smaller)
            // reallocate to 101,024. The overflow buffer is resized alongside.
            if (_utf8Buffer.Length < byteCount + 1 || _utf8Buffer.Length > MaxRetainedBufferSize && byteCount * 8 < _utf8Buffer.Length)
            {
                _utf8Buffer = new byte[byteCount + 1024];
                _utf8Overflow = new byte[byteCount + 1024];
            }
            Encoding.UTF8.GetBytes(_text, start, length, _utf8Buffer, 0);
            _tokenBuffer.Clear();
            result = _tokenizer.Scan(_utf8Buffer, byteCount, _utf8Overflow, 0, _tokenBuffer, null);
            Stats.TokenizedBytes += byteCount;
            // byte offsets map to char offsets when the range holds multi-byte text.
            int[] charAt = null;
            // Equal byte and char counts mean every char took one byte, so offsets already agree
            // and no map is built.
            if (byteCount != length)
            {
                charAt = new int[byteCount + 1];
                int chars = 0;
                // Each entry is the char count reached before that byte's sequence completes. A
                // lead byte adds one; continuation bytes (10xxxxxx) add nothing; a lead byte of
                // 0xF0 or more adds two, because it encodes a surrogate pair. Example: "aé" is 61
                // C3 A9, giving 0, 1, 2, 2, so a token over bytes 1..3 spans chars 1..2.
                for (int i = 0; i < byteCount; i++)
                {
                    charAt[i] = chars;
                    byte value = _utf8Buffer[i];
                    if ((value & 0xC0) != 0x80)
                    {
                        chars += value >= 0xF0 ? 2 : 1;
                    }
                }
                // The extra entry maps a token that ends at the final byte.
                charAt[byteCount] = chars;
            }
            int count = _tokenBuffer.Count;
            ScriptToken[] tokens = new ScriptToken[count];
            for (int i = 0; i < count; i++)
            {
                int tokenStart = _tokenBuffer.Start(i);
                int tokenEnd = tokenStart + _tokenBuffer.Length(i);
                if (charAt != null)
                {
                    tokenStart = charAt[tokenStart];
                    tokenEnd = charAt[tokenEnd];
                }
                tokens[i] = new ScriptToken
                {
                    Start = tokenStart,
                    Length = tokenEnd - tokenStart,
                    Kind = _tokenBuffer.Kind(i),
                    ClassId = _tokenBuffer.ClassId(i)
                };
            }
            _tokenBuffer.Trim();
            return tokens;
        }

        /// <summary>
        /// Re-lexes a few tokens around an edit inside one standard-dialect SQL batch and splices
        /// them into its token array, keeping batch boundaries. It returns false before touching
        /// _batches whenever the edit could change how the text splits into batches, or the window
        /// does not meet its neighbours cleanly.
        /// </summary>
        private bool TryRelexWindow(int batchIndex, int offset, int removedLength, string inserted, int delta, bool touchesNewline, string oldText)
        {
            if (!BatchSplitter.IsStandardDialect(_rules))
            {
                return false;
            }
            BatchSegment batch = _batches[batchIndex];
            ScriptToken[] tokens = batch.Tokens;
            int count = tokens.Length;
            // Batches of other kinds, those under 8 tokens, and those with diagnostics take the
            // full rebuild.
            if (batch.Kind != ScriptBatchKind.Sql || count < 8 || batch.Diagnostics != null)
            {
                return false;
            }
            // The edit must start after the batch's first character; in a terminated batch it must
            // also stop before End, while an unterminated batch accepts reaching End.
            bool open = !batch.IsTerminated;
            if (offset <= batch.Start || (open ? offset + removedLength > batch.End : offset + removedLength >= batch.End))
            {
                return false;
            }
            int relative = offset - batch.Start;
            // A line-break edit in a batch holding any word from the Resources.Keywords.i() set
            // falls back; the old text is searched because the batch's tokens still describe it.
            if (touchesNewline && ContainsTerminatorWord(batch, oldText))
            {
                return false;
            }
            // first and last hold the edit's start and end in old batch-relative terms, and one
            // neighbour is added on each side; an edit inside token 5 gives window tokens 4 to 6.
            int first = FindTokenIndex(tokens, relative);
            int last = FindTokenIndex(tokens, relative + removedLength);
            int from = Math.Max(0, first - 1);
            int to = Math.Min(count - 1, last + 1);
            // For a terminated batch the window may not include the final token.
            if (from < 0 || to >= count - 1 && !open)
            {
                return false;
            }
            int windowStart = tokens[from].Start;
            int windowEnd = tokens[to].End;
            // In an unterminated batch, a window that takes in the last token stretches to the
            // batch End to cover any trailing text.
            bool reachesEnd = open && !(to < count - 1);
            if (reachesEnd)
            {
                windowEnd = Math.Max(windowEnd, batch.End - batch.Start);
            }
            if (relative < windowStart || relative + removedLength > windowEnd)
            {
                return false;
            }
            // Window length in the new text is the old span plus delta; old window 12..30 with 3
            // inserted and 1 removed gives 18 + 2 = 20.
            int windowLength = windowEnd - windowStart + delta;
            if (windowLength <= 0)
            {
                return false;
            }
            // The absolute start is the same in old and new text because windowStart lies at or
            // before the edit.
            int absoluteStart = batch.Start + windowStart;
            if (absoluteStart + windowLength > _text.Length)
            {
                return false;
            }
            LexResult lex;
            ScriptToken[] relexed = Tokenize(absoluteStart, windowLength, out lex);
            // The relexed tokens must begin exactly at the window's first char.
            if (relexed.Length == 0 || relexed[0].Start != 0)
            {
                return false;
            }
            // Unless the window reaches the batch end, it must close in lexer state 0, with a
            // word, number, operator, comma or parenthesis ending flush at the window end, so the
            // unchanged suffix tokens follow it.
            if (!reachesEnd)
            {
                if (lex.EndState != 0 || relexed[relexed.Length - 1].End != windowLength)
                {
                    return false;
                }
                LexTokenKind lastKind = relexed[relexed.Length - 1].Kind;
                if (lastKind != LexTokenKind.Word && lastKind != LexTokenKind.Number &&
                    lastKind != LexTokenKind.Operator && lastKind != LexTokenKind.Comma &&
                    lastKind != LexTokenKind.OpenParen && lastKind != LexTokenKind.CloseParen)
                {
                    return false;
                }
            }
            // Any relexed word from the Resources.Keywords.i() set sends the edit to the full
            // rebuild.
            for (int i = 0; i < relexed.Length; i++)
            {
                if (relexed[i].Kind == LexTokenKind.Word &&
                    BatchSplitter.MatchesWordAt(_text, absoluteStart + relexed[i].Start, relexed[i].Length, Resources.Keywords.i()))
                {
                    return false;
                }
            }
            // The result holds the prefix before from, then relexed tokens moved from
            // window-relative to batch-relative, then tokens after to moved by delta. Example: 20
            // tokens with window 4..6 relexed into 4 tokens gives 4 + 4 + 13 = 21.
            ScriptToken[] merged = new ScriptToken[from + relexed.Length + (count - 1 - to)];
            Array.Copy(tokens, 0, merged, 0, from);
            for (int i = 0; i < relexed.Length; i++)
            {
                ScriptToken token = relexed[i];
                token.Start += windowStart;
                merged[from + i] = token;
            }
            for (int i = to + 1; i < count; i++)
            {
                ScriptToken token = tokens[i];
                token.Start += delta;
                merged[from + relexed.Length + (i - to - 1)] = token;
            }
            // The replacement keeps bounds moved by delta, kind and delimiters, but has no parse
            // result or cached binding, so the next query reparses it.
            BatchSegment rebuilt = new BatchSegment
            {
                Start = batch.Start,
                End = batch.End + delta,
                EndWithinLimit = batch.EndWithinLimit + delta,
                Kind = batch.Kind,
                RepeatCount = batch.RepeatCount,
                CommandName = batch.CommandName,
                IsTerminated = batch.IsTerminated,
                PreviousDelimiter = batch.PreviousDelimiter,
                Delimiter = batch.Delimiter,
                Tokens = merged,
                Diagnostics = batch.Diagnostics
            };
            // A batch counts as empty when every token is a comment, including when it has none.
            rebuilt.IsEmpty = true;
            for (int i = 0; i < merged.Length; i++)
            {
                if (!merged[i].IsComment)
                {
                    rebuilt.IsEmpty = false;
                    break;
                }
            }
            rebuilt.Window = CreateWindow(batch, relative, removedLength, inserted.Length);
            _batches[batchIndex] = rebuilt;
            Stats.BatchesRebuilt++;
            Stats.WindowLexes++;
            return true;
        }

        /// <summary>
        /// Same rounded-up search as FindBatchIndex over batch-relative token Starts; an offset in
        /// a gap between tokens resolves to the token before it.
        /// </summary>
        private static int FindTokenIndex(ScriptToken[] tokens, int offset)
        {
            int low = 0;
            int high = tokens.Length - 1;
            while (low < high)
            {
                int mid = (low + high + 1) >> 1;
                if (tokens[mid].Start <= offset)
                {
                    low = mid;
                }
                else
                {
                    high = mid - 1;
                }
            }
            return low;
        }

        private static bool ContainsTerminatorWord(BatchSegment batch, string text)
        {
            // Checks every token against the text passed in, making offsets absolute with
            // batch.Start.
            foreach (ScriptToken token in batch.Tokens)
            {
                if (token.Kind == LexTokenKind.Word &&
                    BatchSplitter.MatchesWordAt(text, batch.Start + token.Start, token.Length, Resources.Keywords.i()))
                {
                    return true;
                }
            }
            return false;
        }

        // ===================== batch and line queries =====================
        public int BatchIndexAt(int offset)
        {
            // Negative offsets clamp to 0; offsets past the end resolve to the last batch.
            if (offset < 0)
            {
                offset = 0;
            }
            int low = 0;
            int high = _batches.Count - 1;
            while (low < high)
            {
                int mid = (low + high + 1) >> 1;
                if (_batches[mid].Start <= offset)
                {
                    low = mid;
                }
                else
                {
                    high = mid - 1;
                }
            }
            return low;
        }

        public ScriptBatch BatchAt(int offset)
        {
            return ToBatch(BatchIndexAt(offset));
        }

        public ScriptBatch GetBatch(int index)
        {
            return ToBatch(index);
        }

        public IReadOnlyList<ScriptBatch> GetBatches()
        {
            // Builds fresh ScriptBatch snapshots, so later edits do not change the returned
            // entries.
            List<ScriptBatch> result = new List<ScriptBatch>(_batches.Count);
            for (int i = 0; i < _batches.Count; i++)
            {
                result.Add(ToBatch(i));
            }
            return result;
        }

        public int LineOf(int offset)
        {
            return _lines.LineOf(offset);
        }

        public int LineStart(int line)
        {
            return _lines.LineStart(line);
        }

        public IReadOnlyList<ScriptDiagnostic> GetDiagnostics()
        {
            // Diagnostics are stored batch-relative; each copy gets an absolute Start and its line
            // from the line index.
            List<ScriptDiagnostic> result = new List<ScriptDiagnostic>();
            foreach (BatchSegment batch in _batches)
            {
                if (batch.Diagnostics != null)
                {
                    foreach (ScriptDiagnostic diagnostic in batch.Diagnostics)
                    {
                        result.Add(new ScriptDiagnostic
                        {
                            Code = diagnostic.Code,
                            Severity = diagnostic.Severity,
                            Message = diagnostic.Message,
                            Start = batch.Start + diagnostic.Start,
                            Length = diagnostic.Length,
                            Line = _lines.LineOf(batch.Start + diagnostic.Start)
                        });
                    }
                }
            }
            return result;
        }

        // ===================== lazy parse =====================
        internal ParseState ParseBatch(int index)
        {
            // Reentrant: Fork, GetBinding and ParseAll call this while already holding the lock. A
            // segment is parsed once and keeps its Origin until an edit replaces it. Any pending
            // edit window goes to ScriptParser and is then cleared, because it described the edit
            // against the previous parse.
            lock (_syncRoot)
            {
                BatchSegment batch = _batches[index];
                if (batch.Origin == null)
                {
                    RangeWindow window = batch.Window;
                    batch.Origin = new ScriptParser(_text, batch.Start, batch.Tokens, DialectId, window).Parse();
                    batch.Window = null;
                    Stats.BatchesParsed++;
                    Stats.StatementsParsed += batch.Origin.StatementsParsed;
                    Stats.StatementsReused += batch.Origin.StatementsReused;
                    Stats.StatementsShifted += batch.Origin.StatementsShifted;
                    // FullParses counts parses that had a window, or ran under verbose tracing,
                    // yet reused or shifted no statements.
                    if (window != null || FileTrace.IsVerbose)
                    {
                        if (batch.Origin.StatementsReused + batch.Origin.StatementsShifted == 0)
                        {
                            Stats.FullParses++;
                        }
                    }
                    // The trace line is assembled from Resources.Keywords fragments and the
                    // per-parse and running counters.
                    if (FileTrace.IsEnabled)
                    {
                        FileTrace.Log(string.Concat(new string[]
                        {
                            Resources.Keywords.aF(),
                            batch.Origin.StatementsParsed.ToString(),
                            Resources.Keywords.af(),
                            batch.Origin.StatementsReused.ToString(),
                            Resources.Keywords.aG(),
                            batch.Origin.StatementsShifted.ToString(),
                            Resources.Keywords.ag(),
                            window == null ? Resources.Keywords.aH() : string.Empty,
                            FileTrace.IsVerbose ? Resources.Keywords.ah() : string.Empty,
                            Resources.Keywords.aI(),
                            Stats.FullParses.ToString(),
                            Resources.Keywords.ai(),
                            Stats.WindowLexes.ToString()
                        }));
                    }
                }
                return batch.Origin;
            }
        }

        internal ScriptBatch2 GetBinding(int index)
        {
            lock (_syncRoot)
            {
                BatchSegment batch = _batches[index];
                // A cached binding is reused only if it was built at the current Version for the
                // batch's current Start. Every edit bumps Version, so after any edit each batch's
                // next query reclones its binding from the stored parse; unchanged batches are not
                // reparsed.
                if (batch.Output != null && batch.Output.Version == Version && batch.Output.Offset == batch.Start)
                {
                    return batch.Output;
                }
                ParseState state = ParseBatch(index);
                batch.Output = ScriptCloner2.CloneBatch(state, index, batch.Start, Version);
                return batch.Output;
            }
        }

        public Task ParseInBackgroundAsync()
        {
            // ParseAll locks one batch at a time, so edits can proceed while this runs.
            return Task.Run(() => ParseAll());
        }

        public ScriptNode GetTree(int batchIndex)
        {
            return GetBinding(batchIndex).Root;
        }

        public IReadOnlyList<ScriptReference> GetReferences(int batchIndex)
        {
            return GetBinding(batchIndex).References;
        }

        public IReadOnlyList<ScriptDeclaration> GetDeclarations()
        {
            // One lock hold covers every non-empty batch, parsing on demand, so the result
            // reflects a single Version.
            lock (_syncRoot)
            {
                List<ScriptDeclaration> result = new List<ScriptDeclaration>();
                for (int i = 0; i < _batches.Count; i++)
                {
                    if (_batches[i].Kind != ScriptBatchKind.Empty && !_batches[i].IsEmpty)
                    {
                        result.AddRange(GetBinding(i).Declarations);
                    }
                }
                return result;
            }
        }

        // ===================== node lookup =====================
        public ScriptNode NodeAt(int offset)
        {
            lock (_syncRoot)
            {
                int index = BatchIndexAt(offset);
                BatchSegment batch = _batches[index];
                // Empty batches return their root without descending.
                if (batch.Kind == ScriptBatchKind.Empty || batch.IsEmpty)
                {
                    return GetBinding(index).Root;
                }
                ScriptNode node = GetBinding(index).Root;
                while (true)
                {
                    ScriptNode child = null;
                    foreach (ScriptNode candidate in node.Children)
                    {
                        // Node ranges are half-open here, so the first child with Start <= offset
                        // < End wins.
                        if (candidate.Start <= offset && offset < candidate.End)
                        {
                            child = candidate;
                            break;
                        }
                    }
                    // When no child contains offset, the last non-empty child ending exactly there
                    // is chosen, so a caret right after a token still lands in it.
                    if (child is null)
                    {
                        foreach (ScriptNode candidate in node.Children)
                        {
                            if (candidate.End == offset && candidate.End > candidate.Start)
                            {
                                child = candidate;
                            }
                        }
                    }
                    if (child is null)
                    {
                        return node;
                    }
                    node = child;
                }
            }
        }

        public ScriptNode StatementAt(int offset)
        {
            // Climbs from the deepest node to the nearest statement. A compound statement yields
            // null unless the caret is on its header, a block directly under if or else maps to
            // the enclosing IfStatement, and select or insert may be narrowed by
            // ExpandQueryStatement.
            lock (_syncRoot)
            {
                ScriptNode node = NodeAt(offset);
                while (!(node is null) && !node.IsStatement)
                {
                    node = node.Parent;
                }
                if (node is null)
                {
                    return null;
                }
                if (node.IsCompound && !IsOnCompoundHeader(node, offset))
                {
                    return null;
                }
                if (node.Kind == ScriptNodeKind.Block && !(node.Parent is null))
                {
                    if (node.Parent.Kind == ScriptNodeKind.IfStatement || node.Parent.Kind == ScriptNodeKind.ElseClause)
                    {
                        ScriptNode owner = node.Parent;
                        while (!(owner is null) && owner.Kind != ScriptNodeKind.IfStatement)
                        {
                            owner = owner.Parent;
                        }
                        if (!(owner is null))
                        {
                            return owner;
                        }
                    }
                }
                return ExpandQueryStatement(node, offset) ?? node;
            }
        }

        /// <summary>
        /// Builds a detached Statement node from the first QueryExpression or CommonTableExpression
        /// child to the last QueryExpression child. It returns null when the kind differs, no
        /// QueryExpression child exists, or offset falls outside the span (both ends inclusive).
        /// The node shares Children and Parent, but no parent lists it.
        /// </summary>
        private ScriptNode ExpandQueryStatement(ScriptNode statement, int offset)
        {
            if (statement.Kind != ScriptNodeKind.SelectStatement && statement.Kind != ScriptNodeKind.InsertStatement)
            {
                return null;
            }
            ScriptNode first = null;
            ScriptNode last = null;
            foreach (ScriptNode child in statement.Children)
            {
                if (child.Kind == ScriptNodeKind.QueryExpression || child.Kind == ScriptNodeKind.CommonTableExpression)
                {
                    if (first is null)
                    {
                        first = child;
                    }
                    if (child.Kind == ScriptNodeKind.QueryExpression)
                    {
                        last = child;
                    }
                }
            }
            if (first is null || last is null)
            {
                return null;
            }
            int start = first.Start;
            // For a leading common table expression, start moves back over whitespace to include a
            // four-char word matching Resources.Keywords.aJ() ignoring case, when it fits inside
            // the statement.
            if (first.Kind == ScriptNodeKind.CommonTableExpression)
            {
                int scan = start;
                while (scan > statement.Start && char.IsWhiteSpace(_text[scan - 1]))
                {
                    scan--;
                }
                if (scan - 4 >= statement.Start &&
                    string.Compare(_text, scan - 4, Resources.Keywords.aJ(), 0, 4, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    start = scan - 4;
                }
            }
            int end = last.End;
            // Trailing text after the last query that trims to Resources.Keywords.f() is folded
            // in, extending end to the statement end.
            if (statement.End > end && _text.Substring(end, statement.End - end).Trim() == Resources.Keywords.f())
            {
                end = statement.End;
            }
            if (offset < start || offset > end)
            {
                return null;
            }
            return new ScriptNode
            {
                Kind = ScriptNodeKind.Statement,
                Start = start,
                End = end,
                Parent = statement.Parent,
                BatchIndex = statement.BatchIndex,
                Version = statement.Version,
                Children = statement.Children
            };
        }

        /// <summary>
        /// Blank or comment-only lines never count as a header, blocks defer to IsOnBlockKeyword,
        /// and compound kinds other than if and while always count. For if and while, the header is
        /// everything before the first statement child, plus offsets from an ElseClause's Start
        /// through Start + 5.
        /// </summary>
        private bool IsOnCompoundHeader(ScriptNode node, int offset)
        {
            if (IsBlankOrCommentLine(offset))
            {
                return false;
            }
            ScriptNodeKind kind = node.Kind;
            if (kind == ScriptNodeKind.Block)
            {
                return IsOnBlockKeyword(node, offset);
            }
            if (kind != ScriptNodeKind.IfStatement && kind != ScriptNodeKind.WhileStatement)
            {
                return true;
            }
            ScriptNode body = null;
            foreach (ScriptNode child in node.Children)
            {
                if (child.IsStatement)
                {
                    body = child;
                    break;
                }
            }
            // Without a statement child yet, the whole node counts as header.
            if (body is null || offset < body.Start)
            {
                return true;
            }
            foreach (ScriptNode child in node.Children)
            {
                if (child.Kind == ScriptNodeKind.ElseClause && offset >= child.Start && offset <= child.Start + 5)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsBlankOrCommentLine(int offset)
        {
            // Clamping to 0..Length lets an end-of-text caret work; line bounds stop at either \n
            // or \r.
            offset = Math.Max(0, Math.Min(offset, _text.Length));
            int lineStart = offset;
            while (lineStart > 0 && _text[lineStart - 1] != '\n' && _text[lineStart - 1] != '\r')
            {
                lineStart--;
            }
            int lineEnd = offset;
            while (lineEnd < _text.Length && _text[lineEnd] != '\n' && _text[lineEnd] != '\r')
            {
                lineEnd++;
            }
            string line = _text.Substring(lineStart, lineEnd - lineStart).Trim();
            // Blank, starting with the Resources.Keywords.W() marker, or both starting with aj()
            // and ending with aK() counts as a blank or comment line.
            return line.Length == 0 ||
                line.StartsWith(Resources.Keywords.W(), StringComparison.Ordinal) ||
                line.StartsWith(Resources.Keywords.aj(), StringComparison.Ordinal) && line.EndsWith(Resources.Keywords.aK(), StringComparison.Ordinal);
        }

        private bool IsOnBlockKeyword(ScriptNode node, int offset)
        {
            // The caret counts if it is on or just after the block's leading letter run. It also
            // counts on the closing word: once trailing semicolons and whitespace are stripped,
            // the last three chars must match Resources.Keywords.R() ignoring case, and any offset
            // from there to node.End then qualifies.
            int wordEnd = node.Start;
            while (wordEnd < node.End && char.IsLetter(_text[wordEnd]))
            {
                wordEnd++;
            }
            if (offset >= node.Start && offset <= wordEnd)
            {
                return true;
            }
            int end = node.End;
            while (end > node.Start && (_text[end - 1] == ';' || char.IsWhiteSpace(_text[end - 1])))
            {
                end--;
            }
            return end - 3 >= node.Start &&
                string.Compare(_text, end - 3, Resources.Keywords.R(), 0, 3, StringComparison.OrdinalIgnoreCase) == 0 &&
                offset >= end - 3 && offset <= node.End;
        }

        private ScriptBatch ToBatch(int index)
        {
            BatchSegment batch = _batches[index];
            // Lines run from Start's line through the line of the last char before End, and a
            // zero-length batch reports 0; End becomes ContentEnd and EndWithinLimit becomes End.
            int firstLine = _lines.LineOf(batch.Start);
            int lineCount = batch.End > batch.Start ? _lines.LineOf(batch.End - 1) - firstLine + 1 : 0;
            return new ScriptBatch
            {
                Index = index,
                Kind = batch.Kind,
                Start = batch.Start,
                ContentEnd = batch.End,
                End = batch.EndWithinLimit,
                FirstLine = firstLine,
                LineCount = lineCount,
                RepeatCount = batch.RepeatCount,
                IsEmpty = batch.IsEmpty,
                Command = batch.CommandName
            };
        }

        private void ParseAll()
        {
            // Walks batches by index with a separate lock hold for each, so edits can run in
            // between; a batch that shifts past the index meanwhile is still parsed on demand by
            // ParseBatch.
            int index = 0;
            while (true)
            {
                lock (_syncRoot)
                {
                    if (index >= _batches.Count)
                    {
                        break;
                    }
                    BatchSegment batch = _batches[index];
                    if (batch.Origin == null && batch.Kind != ScriptBatchKind.Empty && !batch.IsEmpty)
                    {
                        ParseBatch(index);
                    }
                }
                index++;
            }
        }
    }
}
