using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Strings;

namespace TalnoTo.App.Shell
{
    /// <summary>
    /// One command's default shortcut as seen by the conflict analysis: where it lives
    /// and which shortcut its module ships. The current override is not here; the store
    /// looks it up itself.
    /// </summary>
    public sealed class KeyBindingCommand
    {
        public string FullId { get; set; }

        public string ModuleId { get; set; }

        /// <summary>Active everywhere, so it can conflict with every module.</summary>
        public bool Global { get; set; }

        public string Default { get; set; }
    }

    public sealed class KeyBindingConflict
    {
        public string FirstId { get; set; }

        public string SecondId { get; set; }

        public string Shortcut { get; set; }

        public string Reason { get; set; }

        public override string ToString()
        {
            return Reason;
        }
    }

    /// <summary>
    /// The user's own shortcut assignments, on top of the bindings the modules declare,
    /// persisted as JSON in the file given to the constructor.
    ///
    /// Only deviations from a command's default are stored, which is what lets a command
    /// follow its module when the module moves it: a command not listed here simply
    /// does not exist in the file.
    ///
    /// Value grammar lives in ShortcutParser; key conflicts in FindConflicts.
    /// </summary>
    public sealed class KeyBindingStore
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _overrides = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string _loadWarning;

        public KeyBindingStore(string path)
        {
            _path = path;
            Load();
        }

        public string Path
        {
            get { return _path; }
        }

        /// <summary>
        /// Why the override file could not be read or written; null after a load or save
        /// that succeeded.
        /// </summary>
        public string LoadWarning
        {
            get { return _loadWarning; }
            private set { _loadWarning = value; }
        }

        public event EventHandler Changed;

        /// <summary>
        /// The current overrides, exactly as stored.
        /// </summary>
        public IReadOnlyDictionary<string, string> Overrides
        {
            get { return _overrides; }
        }

        public bool IsOverridden(string fullId)
        {
            return fullId != null && _overrides.ContainsKey(fullId);
        }

        /// <summary>The shortcut a command answers to right now; defaultShortcut when it
        /// has not been assigned.</summary>
        public string Effective(string fullId, string defaultShortcut)
        {
            string shortcut;
            return fullId != null && _overrides.TryGetValue(fullId, out shortcut)
                ? shortcut
                : (defaultShortcut ?? string.Empty);
        }

        /// <summary>
        /// Assigns a shortcut to fullId, or clears it when the string is empty. Refuses an
        /// unknown command, an unparseable value, a one-key binding on the palette key and
        /// a shortcut that clashes with another command. A value equal to the command's
        /// default drops the override rather than storing the default.
        /// </summary>
        /// <returns>null on success, otherwise why nothing changed.</returns>
        public string Set(string fullId, string shortcut, IEnumerable<KeyBindingCommand> commands)
        {
            if (string.IsNullOrEmpty(fullId))
            {
                return StringTable.CachedString1079();
            }

            List<KeyBindingCommand> all = (commands ?? Enumerable.Empty<KeyBindingCommand>()).ToList();
            KeyBindingCommand command = all.FirstOrDefault(delegate (KeyBindingCommand c) { return string.Equals(c.FullId, fullId, StringComparison.OrdinalIgnoreCase); });
            if (command == null)
            {
                return StringTable.CachedString1080() + fullId + StringTable.CachedString1081();
            }

            string canonical = Canonical(shortcut);
            if (canonical == null)
            {
                return StringTable.Text168() + shortcut + StringTable.CachedString1082();
            }

            if (canonical.Length > 0)
            {
                Keys[] chord;
                ShortcutParser.TryParseChord(canonical, out chord);
                if (chord.Length == 1 && chord[0] == ShortcutResolver.PaletteKey)
                {
                    return StringTable.CachedString1083();
                }

                KeyBindingConflict clash = FindConflict(command, canonical, all);
                if (clash != null)
                {
                    return clash.Reason;
                }
            }

            if (string.Equals(canonical, Canonical(command.Default) ?? string.Empty, StringComparison.Ordinal))
            {
                _overrides.Remove(command.FullId);
            }
            else
            {
                _overrides[command.FullId] = canonical;
            }

            Save();
            RaiseChanged();
            return null;
        }

        /// <summary>Drops fullId's assignment, putting it back on its command default.</summary>
        public void Reset(string fullId)
        {
            if (fullId == null || !_overrides.Remove(fullId))
            {
                return;
            }

            Save();
            RaiseChanged();
        }

        /// <summary>
        /// Drops several assignments with one rewrite of the file.
        /// </summary>
        public void ResetMany(IEnumerable<string> fullIds)
        {
            bool changed = false;
            foreach (string fullId in (fullIds ?? Enumerable.Empty<string>()).ToList())
            {
                if (fullId != null && _overrides.Remove(fullId))
                {
                    changed = true;
                }
            }

            if (!changed)
            {
                return;
            }

            Save();
            RaiseChanged();
        }

        /// <summary>
        /// Clears every assignment and persists the result at once.
        /// </summary>
        public void ResetAll()
        {
            if (_overrides.Count == 0)
            {
                return;
            }

            _overrides.Clear();
            Save();
            RaiseChanged();
        }

        /// <summary>
        /// Every pair of commands whose effective shortcuts would clash: the same chord on
        /// two commands sharing a scope, or one command's one-key sequence while another's
        /// begins with that key. Entries with an empty shortcut have nothing to clash with
        /// and are skipped.
        /// </summary>
        public IList<KeyBindingConflict> FindConflicts(IEnumerable<KeyBindingCommand> commands)
        {
            List<KeyBindingCommand> all = (commands ?? Enumerable.Empty<KeyBindingCommand>()).ToList();
            List<KeyBindingConflict> result = new List<KeyBindingConflict>();
            for (int i = 0; i < all.Count; i++)
            {
                string a = Canonical(Effective(all[i].FullId, all[i].Default));
                if (string.IsNullOrEmpty(a))
                {
                    continue;
                }

                for (int j = i + 1; j < all.Count; j++)
                {
                    KeyBindingConflict clash = Conflict(all[i], a, all[j], Canonical(Effective(all[j].FullId, all[j].Default)));
                    if (clash != null)
                    {
                        result.Add(clash);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Renders a free-text shortcut as ShortcutParser would produce it, or null when it
        /// names no shortcut. Empty is not a chord but is valid — it is how a command is
        /// left with none at all.
        /// </summary>
        public static string Canonical(string shortcut)
        {
            if (string.IsNullOrWhiteSpace(shortcut))
            {
                return string.Empty;
            }

            Keys[] chord;
            return ShortcutParser.TryParseChord(shortcut, out chord) ? ShortcutParser.Format(chord) : null;
        }

        /// <summary>
        /// The other command, if any, that candidate would steal from.
        /// </summary>
        private KeyBindingConflict FindConflict(KeyBindingCommand self, string candidate, List<KeyBindingCommand> all)
        {
            foreach (KeyBindingCommand other in all)
            {
                if (string.Equals(other.FullId, self.FullId, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                string otherShortcut = Canonical(Effective(other.FullId, other.Default));
                KeyBindingConflict clash = Conflict(self, candidate, other, otherShortcut);
                if (clash != null)
                {
                    return clash;
                }
            }

            return null;
        }

        private static bool SameScope(KeyBindingCommand a, KeyBindingCommand b)
        {
            return a.Global || b.Global || string.Equals(a.ModuleId, b.ModuleId, StringComparison.OrdinalIgnoreCase);
        }

        private static KeyBindingConflict Conflict(
            KeyBindingCommand a, string shortcutA, KeyBindingCommand b, string shortcutB
        )
        {
            if (string.IsNullOrEmpty(shortcutA) || string.IsNullOrEmpty(shortcutB) || !SameScope(a, b))
            {
                return null;
            }

            Keys[] chordA;
            Keys[] chordB;
            if (!ShortcutParser.TryParseChord(shortcutA, out chordA) || !ShortcutParser.TryParseChord(shortcutB, out chordB))
            {
                return null;
            }

            if (chordA.SequenceEqual(chordB))
            {
                return new KeyBindingConflict
                {
                    FirstId = a.FullId,
                    SecondId = b.FullId,
                    Shortcut = shortcutA,
                    Reason = shortcutA + StringTable.CachedString1084() + b.FullId + StringTable.Text306(),
                };
            }

            // One binding's whole chord is the start of the other's: while the chord waits
            // for its second key the one-key binding can never fire. shortcutA is 1 key here.
            if (chordA.Length == 1 && chordB.Length == 2 && chordA[0] == chordB[0])
            {
                return new KeyBindingConflict
                {
                    FirstId = a.FullId,
                    SecondId = b.FullId,
                    Shortcut = shortcutA,
                    Reason = shortcutA + StringTable.CachedString1085() + shortcutB + StringTable.Text123() + b.FullId + StringTable.CachedString1086(),
                };
            }

            if (chordB.Length == 1 && chordA.Length == 2 && chordB[0] == chordA[0])
            {
                return new KeyBindingConflict
                {
                    FirstId = a.FullId,
                    SecondId = b.FullId,
                    Shortcut = shortcutB,
                    Reason = shortcutB + StringTable.Text123() + b.FullId + StringTable.CachedString1087() + shortcutA + StringTable.Text306(),
                };
            }

            return null;
        }

        private void Load()
        {
            _overrides.Clear();
            LoadWarning = null;
            if (!File.Exists(_path))
            {
                return;
            }

            try
            {
                JObject root = JObject.Parse(File.ReadAllText(_path));
                JObject commands = root[StringTable.CachedString1088()] as JObject;
                if (commands == null)
                {
                    LoadWarning = StringTable.CachedString1089();
                    return;
                }

                List<string> skipped = new List<string>();
                foreach (JProperty entry in commands.Properties())
                {
                    string text = entry.Value.Type == JTokenType.String ? (string) entry.Value : null;
                    string canonical = text == null ? null : Canonical(text);
                    if (canonical == null)
                    {
                        skipped.Add(entry.Name);
                        continue;
                    }

                    _overrides[entry.Name] = canonical;
                }

                if (skipped.Count > 0)
                {
                    LoadWarning = StringTable.CachedString1090() + string.Join(StringTable.Text247(), skipped) + StringTable.Text306();
                }
            }
            catch (Exception ex)
            {
                _overrides.Clear();
                LoadWarning = StringTable.CachedString1091() + ex.Message + StringTable.CachedString1092();
            }
        }

        private void Save()
        {
            try
            {
                string folder = System.IO.Path.GetDirectoryName(_path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                JObject commands = new JObject();
                foreach (KeyValuePair<string, string> pair in _overrides.OrderBy(delegate (KeyValuePair<string, string> p) { return p.Key; }, StringComparer.OrdinalIgnoreCase))
                {
                    commands[pair.Key] = pair.Value;
                }

                JObject root = new JObject
                {
                    { StringTable.CachedString876(), 1 },
                    { StringTable.CachedString1088(), commands },
                };

                // Temp, then swap: a crash mid-write must not leave the file truncated.
                string temp = _path + StringTable.CachedString1093();
                File.WriteAllText(temp, root.ToString(Formatting.Indented));
                if (File.Exists(_path))
                {
                    File.Replace(temp, _path, null);
                }
                else
                {
                    File.Move(temp, _path);
                }

                LoadWarning = null;
            }
            catch (Exception ex)
            {
                // The override map has still changed; only persisting it failed.
                LoadWarning = StringTable.CachedString1094() + ex.Message + StringTable.CachedString1095();
            }
        }

        private void RaiseChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
