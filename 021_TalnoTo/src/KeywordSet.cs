using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.Editor
{
    /// <summary>
    /// A dialect's complete word material. It holds three views over the data
    /// of one keywords file:
    ///  - the color classes (the keywords file's "classes"), which color every word,
    ///  - the directive list, in the file's own order, and
    ///  - the flags list, in the file's own order.
    /// </summary>
    public sealed class KeywordSet
    {
        public string DialectId { get; }

        /// <summary>Class id → entries, in file order.</summary>
        public IReadOnlyDictionary<string, IReadOnlyList<string>> Classes { get; }

        /// <summary>Directives in file order.</summary>
        public IReadOnlyList<string> Directives { get; }

        /// <summary>Flags in file order.</summary>
        public IReadOnlyList<string> Flags { get; }

        public IReadOnlyList<string> Sources { get; set; } = Array.Empty<string>();

        /// <summary>
        /// Allow-list of the words that a derived set keeps from each class.
        /// When it is null, all words are kept.
        /// </summary>
        public IReadOnlyCollection<string> AnsiCore { get; set; }

        private readonly WordTable _classTable;
        private readonly WordTable _directiveTable;
        private readonly WordTable _flagTable;

        internal WordTable ClassTable => _classTable;

        internal WordTable DirectiveTable => _directiveTable;

        internal WordTable FlagTable => _flagTable;

        /// <summary>Every colored word, by its class id.</summary>
        public WordTable Keywords() => _classTable;

        /// <summary>Directives: comment tags, with the class of their value as the extra byte.</summary>
        public WordTable CommentTags() => _directiveTable;

        /// <summary>Flags: words colored inside comments.</summary>
        public WordTable CommentWords() => _flagTable;

        /// <summary>The word → class lookup of the color classes.</summary>
        public WordTable GetLookup() => _classTable;

        public KeywordSet(string dialectId,
                          IDictionary<string, List<string>> classes,
                          IEnumerable<string> directives,
                          IEnumerable<string> flags,
                          TokenClassRegistry registry)
        {
            DialectId   = dialectId;
            Classes     = classes.ToDictionary(p => p.Key, p => (IReadOnlyList<string>)p.Value.AsReadOnly());
            Directives  = directives.ToList();
            Flags       = flags.ToList();

            var entries = new List<WordEntry>();
            foreach (var kv in classes)
            {
                var ci = registry.Find(kv.Key);
                if (ci == null) continue;                // unknown class — its words stay plain
                foreach (var w in kv.Value)
                    entries.Add(new WordEntry(w, ci.Id, 0));
            }
            _classTable     = new WordTable(entries);
            // Assigned ids, not the defaults.
            byte directiveId = registry.IdOf(ClassIds.Directive);
            byte directiveValueId = registry.IdOf(ClassIds.DirectiveValue);
            byte flagId      = registry.IdOf(ClassIds.Flag);
            _directiveTable  = new WordTable(Directives.Select(w => new WordEntry(w, directiveId, directiveValueId)));
            _flagTable       = new WordTable(Flags.Select(w => new WordEntry(w, flagId, 0)));
        }
    }

    /// <summary>
    /// Built-in dialect registry. More sets plug in through Register().
    /// </summary>
    public static class KeywordRegistry
    {
        public const string TSql = "tsql";
        public const string Ansi = "ansi";

        private static readonly object _gate = new object();
        private static readonly Dictionary<string, KeywordSet> _sets =
            new Dictionary<string, KeywordSet>(StringComparer.OrdinalIgnoreCase);

        // The PL/SQL-only classes. The derived standard set leaves them out.
        private static readonly HashSet<string> _plsqlOnlyClasses =
            new HashSet<string>
            {
                ClassIds.OptionSession, ClassIds.KeywordDebug, ClassIds.ObjectSystem,
            };

        // The dialects that ship their own keywords file.
        private static readonly string[] _dialectFileIds =
            { TSql, "mysql", KeywordsFile.MariadbDialect, KeywordsFile.PostgresDialect, "oracle", "sqlite" };

        static KeywordRegistry()
        {
            var plsql = Load("plsql", KeywordsFile.PlSqlResourceName);
            _sets["plsql"] = plsql;
            // The standard target, derived from the PL/SQL set.
            _sets[KeywordsFile.AnsiDialect] = Derive(plsql);

            foreach (var id in _dialectFileIds)
                _sets[id] = Load(id, "editor-keywords." + id + ".json");
        }

        public static KeywordSet Get(string dialectId)
        {
            lock (_gate)
            {
                if (!string.IsNullOrEmpty(dialectId) && _sets.TryGetValue(dialectId, out var s)) return s;
                return _sets[KeywordsFile.AnsiDialect];
            }
        }

        /// <summary>
        /// All registered dialect ids, sorted.
        /// </summary>
        public static IReadOnlyList<string> DialectIds
        {
            get { lock (_gate) return _sets.Keys.OrderBy(k => k).ToList(); }
        }

        public static void Register(string dialectId, KeywordSet set)
        {
            lock (_gate) _sets[dialectId] = set;
        }

        /// <summary>
        /// Parses one embedded keywords document.
        /// </summary>
        private static KeywordSet Load(string id, string resource)
        {
            var doc = Newtonsoft.Json.Linq.JObject.Parse(ReadEmbedded(resource));
            var classes = new Dictionary<string, List<string>>();
            foreach (var p in ((Newtonsoft.Json.Linq.JObject)doc["classes"]).Properties())
                classes[p.Name] = p.Value.Select(t => (string)t).ToList();
            var set = new KeywordSet(id, classes,
                                     doc["directives"].Select(t => (string)t),
                                     doc["flags"].Select(t => (string)t),
                                     TokenClassRegistry.BuiltIn);
            if (doc["sources"] != null)
                set.Sources = doc["sources"].Select(t => (string)t["name"]).ToList();
            if (doc["ansiCore"] != null)
                set.AnsiCore = new HashSet<string>(doc["ansiCore"].Select(t => (string)t),
                                                   StringComparer.OrdinalIgnoreCase);
            return set;
        }

        /// <summary>
        /// The STANDARD target. It is derived, not written by hand. It takes
        /// every class of the PL/SQL set except the PL/SQL-only ones. When the
        /// set has an AnsiCore list, each class is cut down to those words.
        /// Directives and flags pass through whole.
        /// </summary>
        private static KeywordSet Derive(KeywordSet plsql)
        {
            var classes = new Dictionary<string, List<string>>();
            foreach (var kv in plsql.Classes)
            {
                if (_plsqlOnlyClasses.Contains(kv.Key)) continue;
                classes[kv.Key] = kv.Value.Where(w => plsql.AnsiCore == null || plsql.AnsiCore.Contains(w))
                                          .ToList();
            }

            return new KeywordSet(KeywordsFile.AnsiDialect, classes,
                                  plsql.Directives, plsql.Flags, TokenClassRegistry.BuiltIn);
        }

        internal static string ReadEmbedded(string resource)
        {
            using (var s = typeof(KeywordRegistry).Assembly.GetManifestResourceStream("TalnoTo.Resources." + resource))
            {
                if (s == null) throw new System.IO.FileNotFoundException("Missing embedded keyword resource " + resource);
                using (var r = new System.IO.StreamReader(s, System.Text.Encoding.UTF8))
                    return r.ReadToEnd();
            }
        }
    }
}
