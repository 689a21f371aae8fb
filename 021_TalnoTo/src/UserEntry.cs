using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalnoTo.Editor
{
    /// <summary>
    /// One word of the user file: its text, scope, class and, for a directive, the class of its value.
    /// </summary>
    public sealed class UserEntry
    {
        private string _text;
        private UserScope _scope;
        private byte _classId;
        private byte _valueClassId;
        private bool _isDirective;
        private List<string> _languages = new List<string>();

        public string Text { get { return _text; } set { _text = value; } }
        public UserScope Scope { get { return _scope; } set { _scope = value; } }
        public byte ClassId { get { return _classId; } set { _classId = value; } }
        public byte ValueClassId { get { return _valueClassId; } set { _valueClassId = value; } }
        public bool IsDirective { get { return _isDirective; } set { _isDirective = value; } }
        public List<string> Languages { get { return _languages; } set { _languages = value; } }
    }

    /// <summary>
    /// One word of a word list: the text, the class it takes, and an extra byte stored alongside it.
    /// </summary>
    public struct WordEntry
    {
        public string Word;
        public byte Class;
        public byte Extra;

        public WordEntry(string word, byte cls, byte extra)
        {
            Word = word;
            Class = cls;
            Extra = extra;
        }
    }

    /// <summary>
    /// The open-addressed hash table the word scanners look words up in. An immutable value once built.
    /// </summary>
    public sealed class WordTable
    {
        public static readonly WordTable Empty = new WordTable(new KeyValuePair<string, byte>[0]);

        private readonly byte[][] _keys;
        private readonly byte[] _classes;
        private readonly byte[] _extras;
        private readonly uint _mask;

        private int _count;
        private int _maxLength;

        public int Count
        {
            get { return _count; }
            private set { _count = value; }
        }

        /// <summary>The length of the longest word in the table.</summary>
        public int MaxLength
        {
            get { return _maxLength; }
            private set { _maxLength = value; }
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// Builds a table. Words are stored and matched case-insensitively. Entries with an empty word or a
        /// zero class are ignored; a word given twice keeps its last class.
        /// </summary>
        public WordTable(IEnumerable<WordEntry> entries)
        {
            List<WordEntry> list = new List<WordEntry>(entries);

            int capacity = 16;
            while (capacity < list.Count * 4) capacity <<= 1;

            _keys = new byte[capacity][];
            _classes = new byte[capacity];
            _extras = new byte[capacity];
            _mask = (uint)capacity - 1;

            foreach (WordEntry entry in list)
            {
                if (string.IsNullOrEmpty(entry.Word) || entry.Class == 0) continue;

                byte[] word = Encoding.UTF8.GetBytes(entry.Word);
                for (int k = 0; k < word.Length; k++) if (word[k] >= 'A' && word[k] <= 'Z') word[k] += 32;
                uint index = Fnv(word) & _mask;
                bool stored = false;

                while (_keys[index] != null)
                {
                    if (Same(_keys[index], word))
                    {
                        _classes[index] = entry.Class;
                        _extras[index] = entry.Extra;
                        stored = true;
                        break;
                    }
                    index = (index + 1) & _mask;
                }

                if (!stored)
                {
                    _keys[index] = word;
                    _classes[index] = entry.Class;
                    _extras[index] = entry.Extra;
                    Count++;
                    if (word.Length > MaxLength) MaxLength = word.Length;
                }
            }
        }

        /// <summary>Builds a table from words paired with their classes.</summary>
        public WordTable(IEnumerable<KeyValuePair<string, byte>> entries)
            : this(AsEntries(entries))
        {
        }

        private static IEnumerable<WordEntry> AsEntries(IEnumerable<KeyValuePair<string, byte>> entries)
        {
            foreach (KeyValuePair<string, byte> entry in entries)
            {
                yield return new WordEntry(entry.Key, entry.Value, 0);
            }
        }

        /// <summary>32-bit FNV-1a.</summary>
        private static uint Fnv(byte[] b)
        {
            uint h = 2166136261u;
            foreach (byte c in b) h = (h ^ c) * 16777619u;
            return h;
        }

        private static bool Same(byte[] a, byte[] b)
        {
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
            return true;
        }

        /// <summary>
        /// Looks the bytes up without allocating: lowercases them a byte at a time and hashes as it goes.
        /// Returns <c>0</c> for no match.
        /// </summary>
        public unsafe byte Lookup(byte* p, int length)
        {
            byte extra;
            return Lookup(p, length, out extra);
        }

        /// <param name="extra">The extra byte stored with the word, or <c>0</c> for no match.</param>
        public unsafe byte Lookup(byte* p, int length, out byte extra)
        {
            extra = 0;
            if (Count == 0 || length > MaxLength || length == 0) return 0;

            uint hash = 2166136261u;
            for (int n = 0; n < length; n++)
            {
                byte c = p[n];
                if (c >= 'A' && c <= 'Z') c += 32;
                hash = (hash ^ c) * 16777619u;
            }
            uint index = hash & _mask;
            byte[] key;
            while ((key = _keys[index]) != null)
            {
                if (key.Length == length)
                {
                    int i = 0;
                    while (i < length)
                    {
                        byte b = p[i];
                        if (b >= 'A' && b <= 'Z') b += 32;
                        if (b != key[i]) break;
                        i++;
                    }
                    if (i == length)
                    {
                        extra = _extras[index];
                        return _classes[index];
                    }
                }
                index = (index + 1) & _mask;
            }
            return 0;
        }

        public unsafe byte Lookup(string word, out byte extra)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(word);
            fixed (byte* p = bytes) return Lookup(p, bytes.Length, out extra);
        }

        public byte Lookup(string word)
        {
            byte extra;
            return Lookup(word, out extra);
        }
    }

    /// <summary>
    /// The three user tables a <see cref="UserKeywordOverrides"/> produces — the two word scopes and the
    /// directives.
    /// </summary>
    public sealed class UserTables
    {
        public static readonly UserTables Empty = new UserTables(WordTable.Empty, WordTable.Empty, WordTable.Empty);

        private readonly WordTable _inCode;
        private readonly WordTable _inProperties;
        private readonly WordTable _directives;

        /// <summary>Words for the code scope.</summary>
        internal WordTable InCode { get { return _inCode; } }

        /// <summary>Words for the properties column.</summary>
        internal WordTable InProperties { get { return _inProperties; } }

        /// <summary>Directives and the classes of their values.</summary>
        internal WordTable Directives { get { return _directives; } }

        /// <summary>Words in code: identifiers that take a user class.</summary>
        public WordTable Identifiers() { return _inCode; }

        /// <summary>Directives: comment tags with the class of their value.</summary>
        public WordTable CommentTags() { return _directives; }

        /// <summary>Words colored inside comments.</summary>
        public WordTable CommentWords() { return _inProperties; }

        internal UserTables(WordTable inCode, WordTable inProperties, WordTable directives)
        {
            _inCode = inCode;
            _inProperties = inProperties;
            _directives = directives;
        }
    }
}
