using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Strings;

namespace TalnoTo.App.Shell
{
    /// <summary>
    /// Resolves a physical keystroke — plain or prefix — to a command invocation.
    /// Pure and UI-free: the shell host forwards keys, runs the returned command
    /// and restarts the chord timer.
    ///
    /// A binding holds either one key or a chord of two keys. A key that starts a
    /// chord waits for the second key; a one-key binding fires when its key arrives
    /// on its own.
    /// </summary>
    public sealed class ShortcutResolver
    {
        /// <summary>Opens the command palette when no chord claims it.</summary>
        public static readonly Keys PaletteKey = Keys.Control | Keys.K;

        public const int ChordTimeoutMilliseconds = 1000;

        private readonly List<ShortcutBinding> _bindings = new List<ShortcutBinding>();
        private readonly List<string> _warnings = new List<string>();
        private Keys? _prefix;

        public bool IsPending
        {
            get { return _prefix.HasValue; }
        }

        public Keys? PendingPrefix
        {
            get { return _prefix; }
        }

        /// <summary>Problems found while analysing the registered shortcuts.</summary>
        public IReadOnlyList<string> Warnings
        {
            get { return _warnings; }
        }

        public void SetBindings(IEnumerable<ShortcutBinding> bindings)
        {
            _bindings.Clear();
            _warnings.Clear();
            _prefix = null;

            List<ShortcutBinding> all = bindings
                .Where(delegate (ShortcutBinding b) { return b != null; })
                .ToList();

            HashSet<Keys> chordPrefixes = new HashSet<Keys>(all
                .Where(delegate (ShortcutBinding b) { return b.Sequence != null && b.Sequence.Length == 2; })
                .Select(delegate (ShortcutBinding b) { return b.Sequence[0]; }));

            foreach (ShortcutBinding binding in all)
            {
                string id = binding.Id ?? StringTable.CachedString1050();

                if (binding.Sequence == null || binding.Sequence.Length == 0 || binding.Sequence.Length > 2)
                {
                    _warnings.Add(id + StringTable.CachedString1051());
                    continue;
                }

                if (binding.Sequence.Length == 1 && binding.Sequence[0] == PaletteKey)
                {
                    _warnings.Add(id + StringTable.CachedString1052());
                    continue;
                }

                if (binding.Sequence.Length == 1 && chordPrefixes.Contains(binding.Sequence[0]))
                {
                    _warnings.Add(id + StringTable.CachedString1053());
                    continue;
                }

                ShortcutBinding twin = _bindings.FirstOrDefault(delegate (ShortcutBinding b)
                {
                    return b.Sequence.SequenceEqual(binding.Sequence)
                        && string.Equals(b.ScopeKey, binding.ScopeKey, StringComparison.Ordinal);
                });

                if (twin != null)
                {
                    _warnings.Add(
                        id + StringTable.CachedString1054() + twin.Id
                        + StringTable.Text306()
                    );
                    continue;
                }

                _bindings.Add(binding);
            }
        }

        /// <summary>
        /// Feeds one key press and reports what it means. Call for each WM_KEYDOWN the
        /// host wants dispatched; the host owns the chord timer – start it when
        /// Pending is returned, cancel it on Run/Cancel.
        /// </summary>
        public KeyResolution Press(Keys key)
        {
            if (IsModifierOnly(key))
            {
                return KeyResolution.Of(KeyOutcome.NotHandled);
            }

            if (_prefix.HasValue)
            {
                Keys prefix = _prefix.Value;
                _prefix = null;

                if ((key & Keys.KeyCode) == Keys.Escape)
                {
                    return KeyResolution.Of(KeyOutcome.Cancelled);
                }

                ShortcutBinding chord = _bindings.Where(delegate (ShortcutBinding b)
                        {
                            return b.Sequence.Length == 2
                                && b.Sequence[0] == prefix
                                && Same(b.Sequence[1], key)
                                && b.CanFire();
                        })
                    .OrderBy(delegate (ShortcutBinding b) { return b.ScopeKey == null ? 1 : 0; })
                    .FirstOrDefault();

                if (chord == null)
                {
                    return KeyResolution.Of(KeyOutcome.Cancelled);
                }

                return KeyResolution.Of(KeyOutcome.Run, chord);
            }

            bool isPrefix = _bindings.Any(delegate (ShortcutBinding b)
            {
                return b.Sequence.Length == 2 && b.Sequence[0] == key && b.CanFire();
            });

            if (isPrefix)
            {
                _prefix = key;
                return KeyResolution.Of(KeyOutcome.Pending);
            }

            if (key == PaletteKey)
            {
                return KeyResolution.Of(KeyOutcome.OpenPalette);
            }

            ShortcutBinding simple = _bindings
                .Where(delegate (ShortcutBinding b)
                {
                    return b.Sequence.Length == 1 && b.Sequence[0] == key && b.CanFire();
                })
                .OrderBy(delegate (ShortcutBinding b) { return b.ScopeKey == null ? 1 : 0; })
                .FirstOrDefault();

            if (simple == null)
            {
                return KeyResolution.Of(KeyOutcome.NotHandled);
            }

            return KeyResolution.Of(KeyOutcome.Run, simple);
        }

        /// <summary>
        /// The chord timer elapsed; a pending prefix is dropped, or the palette opens when
        /// the prefix was the palette key.
        /// </summary>
        public KeyResolution Timeout()
        {
            if (!_prefix.HasValue)
            {
                return KeyResolution.Of(KeyOutcome.NotHandled);
            }

            Keys prefix = _prefix.Value;
            _prefix = null;
            return KeyResolution.Of(prefix == PaletteKey ? KeyOutcome.OpenPalette : KeyOutcome.Cancelled);
        }

        public void Cancel()
        {
            _prefix = null;
        }

        /// <summary>
        /// Whether an actually pressed key satisfies a stored one. A stored key without
        /// modifiers also matches the same key pressed with Ctrl still held down.
        /// </summary>
        private static bool Same(Keys stored, Keys pressed)
        {
            if (stored == pressed)
            {
                return true;
            }

            return (stored & Keys.Modifiers) == Keys.None && pressed == (stored | Keys.Control);
        }

        private static bool IsModifierOnly(Keys key)
        {
            Keys code = key & Keys.KeyCode;
            return code == Keys.ControlKey || code == Keys.ShiftKey || code == Keys.Menu
                || code == Keys.LWin || code == Keys.RWin
                || code == Keys.LControlKey || code == Keys.RControlKey
                || code == Keys.LShiftKey || code == Keys.RShiftKey
                || code == Keys.LMenu || code == Keys.RMenu;
        }
    }
}
