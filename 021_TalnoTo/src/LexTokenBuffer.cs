/*
 * Stores lexer tokens as four parallel arrays, so slot i of each array describes one token: its
 * start, its length, its kind as a byte and its class id. Add appends and doubles every array
 * together when they are full. Clear only resets the count, so capacity is reused across passes,
 * and Trim shrinks that capacity after an unusually large pass.
 */
using System;

namespace TalnoTo.Editor
{
    /// <summary>
    /// Token data in structure-of-arrays form. It uses four parallel growable
    /// arrays instead of a list of token structs.
    /// </summary>
    public sealed class LexTokenBuffer
    {
        private int[] _starts = new int[256];
        private int[] _lengths = new int[256];
        private byte[] _kinds = new byte[256];
        private byte[] _classes = new byte[256];

        public int Count { get; private set; }

        public int Start(int i) { return _starts[i]; }
        public int Length(int i) { return _lengths[i]; }
        public LexTokenKind Kind(int i) { return (LexTokenKind)_kinds[i]; }
        public byte ClassId(int i) { return _classes[i]; }

        public void Clear()
        {
            // The arrays keep their capacity and old contents; slots at or beyond Count are simply
            // ignored and later overwritten.
            Count = 0;
        }

        /// <summary>Drop oversized capacity after a large edit.</summary>
        public void Trim()
        {
            // Shrinks only when capacity exceeds 65536 and less than an eighth is in use. With
            // capacity 131072 and Count 10000, 80000 < 131072, so all four arrays become 20000
            // long; the floor of 256 keeps the doubling in Add from starting at zero.
            if (_starts.Length <= 65536 || Count * 8 >= _starts.Length) return;
            var size = Math.Max(256, Count * 2);
            Array.Resize(ref _starts, size);
            Array.Resize(ref _lengths, size);
            Array.Resize(ref _kinds, size);
            Array.Resize(ref _classes, size);
        }

        internal void Append(int start, int end, LexTokenKind kind, byte classId)
        {
            Add(start, end, kind, classId);
        }

        internal void Add(int start, int end, LexTokenKind kind, byte classId)
        {
            // Empty or reversed ranges are dropped without error, so callers may pass zero-width
            // spans freely.
            if (end <= start) return;
            if (Count == _starts.Length)
            {
                // Count equals the array length here, which is at least 256, so doubling always
                // grows the arrays.
                var size = Count * 2;
                Array.Resize(ref _starts, size);
                Array.Resize(ref _lengths, size);
                Array.Resize(ref _kinds, size);
                Array.Resize(ref _classes, size);
            }
            _starts[Count] = start;
            _lengths[Count] = end - start;
            _kinds[Count] = (byte)kind;
            _classes[Count] = classId;
            Count++;
        }
    }
}
