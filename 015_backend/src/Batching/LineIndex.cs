namespace Batching
{
    /// <summary>
    /// 텍스트의 줄 시작 위치 목록 — 텍스트 위치와 줄 번호를 서로 바꾼다.
    /// </summary>
    internal sealed class LineIndex
    {
        /// <summary>
        /// Starts as one empty line at offset 0. Slot 0 is never rewritten, so LineStart(0) is
        /// always 0.
        /// </summary>
        private int[] lineStarts = new int[1];
        private int lineCount = 1;
        private int textLength;
        public int LineCount() => lineCount;

        /// <summary>
        /// Copies into a fresh array, so later edits to one index do not change the other.
        /// </summary>
        public LineIndex Clone()
        {
            LineIndex copy = new LineIndex();
            copy.lineCount = this.lineCount;
            copy.textLength = this.textLength;
            copy.lineStarts = new int[this.lineStarts.Length];
            System.Array.Copy(this.lineStarts, copy.lineStarts, this.lineStarts.Length);
            return copy;
        }

        public int TextLength() => this.textLength;

        /// <summary>
        /// 텍스트 줄 시작 위치 목록을 만든다('\n' 기준).
        /// </summary>
        /// <param name="text">텍스트.</param>
        public void Build(string text)
        {
            int count = 1;
            int i;
            for (i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    count++;
                }
            }
            // Holds at least 16 slots, and entries past lineCount are spare. For "ab\ncd" the
            // starts are {0, 3}.
            int[] array = new int[System.Math.Max(count, 16)];
            int next = 1;
            for (i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    array[next++] = i + 1;
                }
            }
            this.lineStarts = array;
            this.lineCount = count;
            textLength = text.Length;
        }

        /// <summary>
        /// 텍스트의 한 범위를 다른 문자열로 바꾼 만큼 줄 시작 위치 목록을 갱신한다. 개행이 오가지 않는 편집은 뒤 줄 위치만 옮긴다.
        /// </summary>
        /// <param name="text">바꾸기 전 텍스트.</param>
        /// <param name="start">편집 시작 위치.</param>
        /// <param name="length">바뀌는 범위의 길이.</param>
        /// <param name="replacement">대체 텍스트.</param>
        public void ReplaceRange(string text, int start, int length, string replacement)
        {
            int removedBreaks = 0;
            int i;
            // text must be the pre-edit text this index describes, and start + length must not
            // exceed its length.
            for (i = start; i < start + length; i++)
            {
                if (text[i] == '\n')
                {
                    removedBreaks++;
                }
            }
            int addedBreaks = 0;
            for (i = 0; i < replacement.Length; i++)
            {
                if (replacement[i] == '\n')
                {
                    addedBreaks++;
                }
            }
            int delta = replacement.Length - length;
            if (removedBreaks == 0 && addedBreaks == 0)
            {
                // The line count is unchanged, so only starts after the edited line move. For
                // starts {0, 3, 6}, inserting two characters at offset 3 gives {0, 3, 8}.
                for (i = this.LineOf(start) + 1; i < lineCount; i++)
                {
                    this.lineStarts[i] += delta;
                }
                this.textLength += delta;
                return;
            }
            int firstAfter = this.LineOf(start) + 1;
            int removed = 0;
            // Old starts in (start, start + length] are dropped. A start equal to start + length
            // follows a removed '\n', so it is included.
            while (firstAfter + removed < lineCount && lineStarts[firstAfter + removed] <= start + length)
            {
                removed++;
            }
            int newCount = lineCount - removed + addedBreaks;
            int[] array = new int[System.Math.Max(newCount, 16)];
            System.Array.Copy(this.lineStarts, 0, array, 0, firstAfter);
            int next = firstAfter;
            for (i = 0; i < replacement.Length; i++)
            {
                if (replacement[i] == '\n')
                {
                    // New starts are placed relative to start in the edited text.
                    array[next++] = start + i + 1;
                }
            }
            for (i = firstAfter + removed; i < lineCount; i++)
            {
                // Lines after the replaced range keep their order and shift by the length change.
                array[next++] = lineStarts[i] + delta;
            }
            this.lineStarts = array;
            this.lineCount = newCount;
            this.textLength += delta;
        }

        /// <summary>
        /// 지정한 위치가 속한 줄의 번호를 찾는다(0부터, 이진 찾기).
        /// </summary>
        /// <param name="offset">텍스트 위치.</param>
        /// <returns>줄 번호(0부터).</returns>
        public int LineOf(int offset)
        {
            int low = 0;
            int high = this.lineCount - 1;
            while (low < high)
            {
                // Rounds up so that low = middle always makes progress. The result is the last
                // line whose start is at or before offset, and 0 for negative offsets.
                int middle = low + high + 1 >> 1;
                if (this.lineStarts[middle] <= offset)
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

        /// <summary>
        /// 주어진 번호의 줄 첫 글자의 텍스트에서의 위치.
        /// </summary>
        /// <param name="line">줄 번호(0부터).</param>
        /// <returns>줄 첫 글자의 위치.</returns>
        public int LineStart(int line) => this.lineStarts[line];

        /// <summary>
        /// 주어진 번호의 줄 끝의 텍스트에서의 위치(개행 제외).
        /// </summary>
        /// <param name="line">줄 번호(0부터).</param>
        /// <returns>줄 끝의 위치.</returns>
        public int LineEnd(int line) => (line + 1 >= lineCount) ? this.textLength :
            (this.lineStarts[line + 1] - 1);

        /// <summary>
        /// 주어진 번호의 다음 줄의 시작 위치(마지막 줄이면 텍스트 길이).
        /// </summary>
        /// <param name="line">줄 번호(0부터).</param>
        /// <returns>다음 줄의 시작 위치.</returns>
        public int NextLineStart(int line) => (line + 1 >= lineCount) ? this.textLength : this.lineStarts[line + 1];
    }
}
