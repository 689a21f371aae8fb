/*
 * Defines the data passed through autocompletion: a CompletionRequest bundles the text, caret,
 * dialect, schema snapshot, word lists, options and history sources, and a CompletionResult
 * returns the CompletionItem list with the span to replace. Two small stores persist between
 * sessions. RecentItems keeps keys most recent first with a rank lookup, and VirtualForeignKeys
 * holds table-to-table column links that Add screens. Both load from and save to UTF-8 text files
 * with one entry per line, and they report failure by returning empty data or false rather than
 * throwing.
 */
namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    using App.Strings;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using TalnoTo.Contracts;
    using TalnoTo.Models;

    public sealed class CompletionItem
    {
        public string Text { get; set; }

        public string InsertText { get; set; }

        public CompletionKind Kind { get; set; }

        /// <summary>Second column in the list: a type, a return type, a schema name.</summary>
        public string Detail { get; set; }

        public string Documentation { get; set; }

        public Func<ItemDocument> DocumentFactory { get; set; }

        public string Warning { get; set; }

        public int CaretOffset { get; set; } = -1;

        public string Key { get; set; }

        public int Group { get; set; }

        public int Tier { get; set; }

        public int Rank { get; set; }

        public bool IsRecent { get; set; }

        /// <summary>
        /// Defaults to int.MaxValue, above any rank RecentItems.TryGetRank can return, since those
        /// ranks are list positions counted from 0.
        /// </summary>
        public int RecentRank { get; set; } = int.MaxValue;

        /// <summary>
        /// The span of text this item replaces, or null to replace the typed word.
        /// </summary>
        public int? ReplaceStart { get; set; }

        public int? ReplaceLength { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public sealed class CompletionWords
    {
        public IReadOnlyList<string> Keywords { get; set; } = new string[0];

        public IReadOnlyList<string> Functions { get; set; } = new string[0];

        public IReadOnlyList<string> DataTypes { get; set; } = new string[0];
    }

    public sealed class CompletionOptions
    {
        private int minLetters =2;

        public OpeningMode Mode { get; set; }

        public int MinLetters
        {
            get { return minLetters; }
            set { minLetters = value; }
        }

        public bool OverForWindowFunctions { get; set; } = true;

        public bool AutoParentheses { get; set; } = true;

        public OnOrder JoinOnOrder { get; set; }

        public bool SuggestAlias { get; set; } = true;

        /// <summary>How many suggestions to build before stopping.</summary>
        public int MaxItems { get; set; } = 1000;

        public int StarPerLine { get; set; }
    }

    public sealed class SnippetHint
    {
        public string Name { get; set; }

        public string Shortcut { get; set; }

        public string Description { get; set; }
    }

    public sealed class CompletionRequest
    {
        private string dialect =StringTable.GetString740();

        /// <summary>
        /// Words and Options start as empty lists and default options, so they are non-null unless
        /// a caller assigns null.
        /// </summary>
        private CompletionWords words = new CompletionWords();

        private CompletionOptions options = new CompletionOptions();

        public string Text { get; set; }

        public int Caret { get; set; }

        /// <summary>The connection's dialect name.</summary>
        public string Dialect
        {
            get { return dialect; }
            set { dialect = value; }
        }

        public CompletionTrigger Trigger { get; set; }

        public int Widen { get; set; }

        public DatabaseSnapshot Snapshot { get; set; }

        public IReadOnlyList<DbObject> SystemObjects { get; set; }

        public IScriptAnalysis Analysis { get; set; }

        public Func<string, IScriptAnalysis> Reanalyze { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares Words, Options, Snapshot, Recent
        /// and every other reference with this request, and only Analysis differs, so changing
        /// Options through either request affects both.
        /// </summary>
        internal CompletionRequest WithAnalysis(IScriptAnalysis analysis)
        {
            CompletionRequest d = (CompletionRequest)MemberwiseClone();
            d.Analysis = analysis;
            return d;
        }

        public CompletionWords Words
        {
            get { return words; }
            set { words = value; }
        }

        public CompletionOptions Options
        {
            get { return options; }
            set { options = value; }
        }

        public string DefaultSchema { get; set; }

        public IRecentItems Recent { get; set; }

        public VirtualForeignKeys VirtualKeys { get; set; }

        public AliasMap Aliases { get; set; }

        public IReadOnlyList<SnippetHint> Snippets { get; set; }

        public CancellationToken Cancellation { get; set; }
    }

    public sealed class CompletionResult
    {
        /// <summary>
        /// One shared instance with an empty item list and a reason taken from the string table.
        /// </summary>
        public static readonly CompletionResult None = new CompletionResult { Reason = StringTable.GetString1763() };

        private IReadOnlyList<CompletionItem> items = new CompletionItem[0];

        private string prefix = string.Empty;

        private string context = string.Empty;

        private string reason = string.Empty;

        /// <summary>
        /// Compares by ordinal rules ignoring case, so names that differ only in letter case count
        /// as one entry.
        /// </summary>
        private HashSet<string> scopeNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public IReadOnlyList<CompletionItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>Where the word being completed starts.</summary>
        public int ReplaceStart { get; set; }

        public int ReplaceLength { get; set; }

        /// <summary>Where the identifier under the caret ends.</summary>
        public int WordEnd { get; set; }

        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }

        public string Context
        {
            get { return context; }
            set { context = value; }
        }

        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }

        public bool CanWiden { get; set; }

        public bool Truncated { get; set; }

        public int TotalCount { get; set; }

        public HashSet<string> ScopeNames
        {
            get { return scopeNames; }
            set { scopeNames = value; }
        }

        public bool IsEmpty
        {
            get { return Items.Count == 0; }
        }
    }

    public sealed class RecentItems : IRecentItems
    {
        public const int DefaultCapacity = 500;
        /// <summary>
        /// keys holds the most recent key first. ranks maps each key to its index in keys and is
        /// rebuilt after every change. Record, TryGetRank and Save lock keys so they see both
        /// collections consistently.
        /// </summary>
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, int> ranks = new Dictionary<string, int>(StringComparer.Ordinal);

        public RecentItems(int capacity = DefaultCapacity)
        {
            // A capacity below 1 is raised to 1, so the list can always hold the latest key.
            Capacity = Math.Max(1, capacity);
        }

        public int Capacity { get; private set; }

        public int Count
        {
            get { return keys.Count; }
        }

        public IReadOnlyList<string> Keys
        {
            get { return keys; }
        }

        public void Record(string key)
        {
            // Keys that are empty or that contain a line break are ignored, since Save and Load
            // store one key per line and such a key would not read back as itself.
            if (string.IsNullOrEmpty(key) || key.IndexOfAny(new[] { '\r', '\n' }) >= 0)
            {
                return;
            }
            lock (keys)
            {
                // Removing first moves an existing key to the front instead of duplicating it;
                // e.g. with keys [a, b, c] and capacity 3, recording b gives [b, a, c], and
                // recording d then gives [d, b, a].
                keys.Remove(key);
                keys.Insert(0, key);
                if (keys.Count > Capacity)
                {
                    keys.RemoveRange(Capacity, keys.Count - Capacity);
                }
                // Moving a key to the front shifts every later rank, so the whole map is rebuilt,
                // in time linear in Count.
                RebuildRanks();
            }
        }

        public bool TryGetRank(string key, out int rank)
        {
            lock (keys)
            {
                // A null key is looked up as the empty string, which Record never stores, so it
                // returns false with rank 0.
                return ranks.TryGetValue(key ?? string.Empty, out rank);
            }
        }

        private void RebuildRanks()
        {
            ranks.Clear();
            for (int i = 0; i < keys.Count; i++)
            {
                ranks[keys[i]] = i;
            }
        }

        /// <summary>
        /// Reads lines in file order as most recent first, skipping empty lines and repeats and
        /// ignoring lines once capacity is reached; a missing file gives an empty list, and any
        /// exception discards what was read.
        /// </summary>
        public static RecentItems Load(string path, int capacity = DefaultCapacity)
        {
            RecentItems history = new RecentItems(capacity);
            try
            {
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                    {
                        // No lock is taken here because the new instance is not yet visible to any
                        // other caller.
                        if (line.Length > 0 && !history.keys.Contains(line) && history.keys.Count < history.Capacity)
                        {
                            history.keys.Add(line);
                        }
                    }
                }
                history.RebuildRanks();
            }
            catch (Exception)
            {
                history.keys.Clear();
                history.RebuildRanks();
            }
            return history;
        }

        public bool Save(string path)
        {
            try
            {
                string directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                string[] snapshot;
                // Copying under the lock lets the slower file write run without blocking Record.
                lock (keys)
                {
                    snapshot = keys.ToArray();
                }
                File.WriteAllLines(path, snapshot, new UTF8Encoding(false));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Add accepts a key only when both table names are present and the two column lists have the
    /// same non-zero length.
    /// </summary>
    public sealed class VirtualForeignKey
    {
        public string FromTable { get; set; }

        public List<string> FromColumns { get; set; } = new List<string>();

        public string ToTable { get; set; }

        public List<string> ToColumns { get; set; } = new List<string>();

        public override string ToString()
        {
            return FromTable + StringTable.GetString824() + string.Join(StringTable.Text191(), FromColumns) + StringTable.wE() + ToTable + StringTable.GetString824() + string.Join(StringTable.Text191(), ToColumns) + StringTable.Text244();
        }
    }

    public sealed class VirtualForeignKeys
    {
        private readonly List<VirtualForeignKey> entries = new List<VirtualForeignKey>();

        public IReadOnlyList<VirtualForeignKey> Keys
        {
            get { return entries; }
        }

        public void Add(VirtualForeignKey key)
        {
            // Rejected keys are dropped without an error, and Add does not check for duplicates.
            if (key == null || string.IsNullOrWhiteSpace(key.FromTable) || string.IsNullOrWhiteSpace(key.ToTable)
                || key.FromColumns.Count == 0 || key.FromColumns.Count != key.ToColumns.Count)
            {
                return;
            }
            entries.Add(key);
        }

        /// <summary>
        /// VirtualForeignKey does not override Equals, so only the same instance is removed, not an
        /// equal-looking copy.
        /// </summary>
        public bool Remove(VirtualForeignKey key)
        {
            return entries.Remove(key);
        }

        /// <summary>
        /// Each line needs exactly four '|'-separated fields: from-table, from-columns, to-table
        /// and to-columns. Other lines are skipped. E.g. 'Orders|CustomerId|Customers|Id' yields
        /// one key, while 'a|x,y|b|p' is built and then rejected by Add because the column counts
        /// differ.
        /// </summary>
        public static VirtualForeignKeys Parse(IEnumerable<string> lines)
        {
            VirtualForeignKeys link = new VirtualForeignKeys();
            foreach (string line in lines)
            {
                string[] fields = line.Split(new[] { '|' });
                if (fields.Length == 4)
                {
                    link.Add(new VirtualForeignKey
                    {
                        FromTable = fields[0].Trim(),
                        FromColumns = Columns(fields[1]),
                        ToTable = fields[2].Trim(),
                        ToColumns = Columns(fields[3])
                    });
                }
            }
            return link;
        }

        private static List<string> Columns(string text)
        {
            // Splits on commas, trims each part and drops empty parts, so 'a, ,b,' gives [a, b].
            return text.Split(new[] { ',' }).Select(c => c.Trim()).Where(c => c.Length > 0).ToList();
        }

        public static VirtualForeignKeys Load(string path)
        {
            try
            {
                // Read or parse failures give an empty set rather than an exception.
                return File.Exists(path) ? Parse(File.ReadAllLines(path, Encoding.UTF8)) : new VirtualForeignKeys();
            }
            catch (Exception)
            {
                return new VirtualForeignKeys();
            }
        }

        /// <summary>
        /// Creates the target directory first, and returns false on any failure instead of
        /// throwing.
        /// </summary>
        public bool Save(string path)
        {
            try
            {
                string directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                // Writes one line per entry in the order from-table, from-columns, to-table,
                // to-columns, with separators taken from the string table.
                File.WriteAllLines(path, entries.Select(k => k.FromTable + StringTable.LoadString708() + string.Join(StringTable.LoadString663(), k.FromColumns)
                    + StringTable.LoadString708() + k.ToTable + StringTable.LoadString708() + string.Join(StringTable.LoadString663(), k.ToColumns)), new UTF8Encoding(false));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
