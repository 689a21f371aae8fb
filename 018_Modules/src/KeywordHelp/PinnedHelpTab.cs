/*
 * Keeps the state of a side panel of pinned help tabs, where each tab names one help entry by
 * dialect and word and has its own back history. PinnedHelpModel owns the tab list, the selected
 * index, a visibility flag and a width. Its public mutators raise Changed after they change state,
 * so a view can redraw. Pin, OpenInNewTab and Navigate resolve words through KeywordHelpStore.Find
 * and store the entry's own word rather than the typed one. ToJson and FromJson save and restore
 * tabs, selection, visibility and width but not back histories, and loading re-resolves each tab
 * and drops any that no longer resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using App.Strings;

namespace TalnoTo.Modules.QueryExecutor.KeywordHelp
{
    public sealed class PinnedHelpTab
    {
        public string Dialect { get; internal set; }

        public string Word { get; internal set; }

        /// <summary>
        /// Navigate pushes the word being left and GoBack pops the most recent one, so the last
        /// item is the next word to return to.
        /// </summary>
        public List<string> Back { get; private set; }

        public PinnedHelpTab()
        {
            Back = (new List<string>());
        }

        public bool CanGoBack
        {
            get
            {
                return (Back.Count > 0);
            }
        }
    }

    public sealed class PinnedHelpModel
    {
        /// <summary>
        /// Pin refuses new tabs beyond this count, and FromJson stops restoring tabs at it.
        /// </summary>
        public const int MaxTabs = 10;

        public const int DefaultWidth = 380;

        /// <summary>
        /// Lower bound for Width and for restored widths; there is no upper bound.
        /// </summary>
        public const int MinWidth = 220;

        private readonly List<PinnedHelpTab> _tabs = (new List<PinnedHelpTab>());

        /// <summary>
        /// -1 means no selection; it is -1 exactly when the list is empty and a valid index
        /// otherwise.
        /// </summary>
        private int _selected = -1;

        /// <summary>
        /// Raw visibility flag; Visible and ToJson report it only while at least one tab exists.
        /// </summary>
        private bool _visible;

        private int _width = 380;

        public event EventHandler Changed;

        public IReadOnlyList<PinnedHelpTab> Tabs
        {
            get
            {
                return (_tabs);
            }
        }

        public int Count
        {
            get
            {
                return (_tabs.Count);
            }
        }

        public int SelectedIndex
        {
            get
            {
                return (_selected);
            }
        }

        public PinnedHelpTab Selected
        {
            get
            {
                return ((_selected >= 0 && _selected < _tabs.Count) ? _tabs[_selected] : null);
            }
        }

        /// <summary>
        /// Erzwingt eingeklapptes Panel ohne Tabs.
        /// </summary>
        public bool Visible
        {
            get
            {
                return (_visible && _tabs.Count > 0);
            }
            set
            {
                // Asking to show an empty panel is treated as hiding it, and no event fires when
                // the effective value does not change.
                bool wanted = (value && _tabs.Count > 0);
                if (_visible == wanted) return;
                _visible = wanted;
                Raise();
            }
        }

        public int Width
        {
            get
            {
                return (_width);
            }
            set
            {
                // Only the lower bound is enforced, e.g. 100 becomes 220 while 5000 is kept.
                int clamped = (Math.Max(MinWidth, value));
                if (_width == clamped) return;
                _width = clamped;
                Raise();
            }
        }

        private void Raise()
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave a null to invoke.
            EventHandler handler = Changed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private int IndexOf(string dialect, string word)
        {
            for (int i = 0; i < _tabs.Count; i++)
            {
                // Dialect and word are both compared case-insensitively, and the word is compared
                // with the stored canonical word.
                if (String.Equals(_tabs[i].Dialect, dialect, StringComparison.OrdinalIgnoreCase) && String.Equals(_tabs[i].Word, word, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        public bool Contains(string dialect, string word)
        {
            return (IndexOf(dialect, word) >= 0);
        }

        /// <summary>
        /// Heftet das Wort an; bereits vorhandenes wird nur ausgewählt (keine Duplikate).
        /// </summary>
        public PinResult Pin(string dialect, string word)
        {
            // Blank input and words without a help entry are rejected before any state changes.
            if (String.IsNullOrWhiteSpace(dialect) || String.IsNullOrWhiteSpace(word) || KeywordHelpStore.Find(dialect, word) == null) return PinResult.NoEntry;
            int existing = IndexOf(dialect, word);
            if (existing >= 0)
            {
                // An already pinned word is reselected and shown, and Changed is raised even if
                // that tab was already selected and visible.
                _selected = existing;
                _visible = true;
                Raise();
                return PinResult.Selected;
            }
            // The limit applies only to new tabs, so re-pinning an existing word still works with
            // ten tabs open.
            if (_tabs.Count >= MaxTabs) return PinResult.Full;
            // Stores the entry's own spelling rather than the typed word, so later IndexOf checks
            // compare against it.
            string canonical = KeywordHelpStore.Find(dialect, word).Word;
            _tabs.Add((new PinnedHelpTab { Dialect = dialect, Word = canonical }));
            _selected = _tabs.Count - 1;
            _visible = true;
            Raise();
            return PinResult.Added;
        }

        /// <summary>
        /// Öffnet das Wort in einem neuen Reiter; existiert es schon, wird dessen Reiter nur
        /// ausgewählt (siehe Pin). Voll = still abgewiesen (Full).
        /// </summary>
        public PinResult OpenInNewTab(string dialect, string word)
        {
            // Behaves exactly like Pin, including returning Full without adding anything when ten
            // tabs are open.
            return (Pin(dialect, word));
        }

        public void Select(int index)
        {
            // Out-of-range indexes and reselecting the current tab are ignored without raising
            // Changed.
            if (index < 0 || index >= _tabs.Count || index == _selected) return;
            _selected = index;
            Raise();
        }

        public void Close(int index)
        {
            if (index < 0 || index >= _tabs.Count) return;
            _tabs.RemoveAt(index);
            if (_tabs.Count == 0)
            {
                _selected = -1;
                _visible = false;
            }
            else if (_selected > index)
            {
                // Removing a tab before the selected one shifts the index left so it still points
                // at the same tab, e.g. with tabs A,B,C and C selected, closing A leaves index 1,
                // still C.
                _selected--;
            }
            else if (_selected == index)
            {
                // Closing the selected tab selects the tab that slid into its place, or the new
                // last tab when the closed one was last, e.g. closing index 2 of 3 selects index
                // 1.
                _selected = Math.Min(index, (_tabs.Count - 1));
            }
            Raise();
        }

        public void UnpinAll()
        {
            // Nothing to clear, so no event is raised.
            if (_tabs.Count == 0 && !_visible) return;
            _tabs.Clear();
            _selected = -1;
            _visible = false;
            Raise();
        }

        /// <summary>
        /// Navigiert einen Reiter. Unbekanntes Wort bleibt still stehen; der alte Begriff landet
        /// im Schauverlauf.
        /// </summary>
        public bool Navigate(int index, string word)
        {
            if (index < 0 || index >= _tabs.Count) return false;
            PinnedHelpTab tab = _tabs[index];
            HelpEntry entry = KeywordHelpStore.Find(tab.Dialect, word);
            if (entry == null) return false;
            // The old word is pushed only after the new word resolves in the tab's dialect, so a
            // failed navigation leaves both word and history unchanged.
            tab.Back.Add((tab.Word));
            tab.Word = entry.Word;
            Raise();
            return true;
        }

        public bool GoBack(int index)
        {
            // An invalid index or an empty history returns false without any change.
            if (index < 0 || index >= _tabs.Count || _tabs[index].Back.Count == 0) return false;
            PinnedHelpTab tab = _tabs[index];
            tab.Word = tab.Back[(tab.Back.Count - 1)];
            tab.Back.RemoveAt((tab.Back.Count - 1));
            Raise();
            return true;
        }

        /// <summary>
        /// Ein-/Ausklappen. false, wenn keine Tabs da sind.
        /// </summary>
        public bool Toggle()
        {
            // With no tabs there is nothing to show, so the flag is left alone and false is
            // returned.
            if (_tabs.Count == 0) return false;
            _visible = !_visible;
            Raise();
            return true;
        }

        /// <summary>
        /// Dialekt+Wort bleiben die stabile Identität der Reiter.
        /// </summary>
        public string ToJson()
        {
            List<object> tabs = (new List<object>());
            foreach (PinnedHelpTab tab in _tabs)
            {
                tabs.Add((new Dictionary<string, object> { { StringTable.uV() , tab.Dialect } , { StringTable.uZ() , tab.Word } }));
            }
            // Writes format version 1, the effective visibility, the width and selected index as
            // stored, and the tabs as dialect and word pairs without their back histories; the
            // keys come from the string table.
            Dictionary<string, object> root = (new Dictionary<string, object> { { StringTable.vG() , 1 } , { StringTable.vg() , (_visible && _tabs.Count > 0) } , { StringTable.vH() , _width } , { StringTable.vh() , _selected } , { StringTable.TK() , tabs } });
            return ((new JavaScriptSerializer()).Serialize(root));
        }

        /// <summary>
        /// Falsches Format/kaputter Block → leeres Modell; nicht mehr
        /// auflösbare Einträge fallen einfach weg (kein Crash), die Auswahl wird geclamped.
        /// </summary>
        public static PinnedHelpModel FromJson(string json)
        {
            PinnedHelpModel model = (new PinnedHelpModel());
            try
            {
                // Any failure here, such as malformed JSON or a value Convert cannot turn into a
                // number or boolean, lands in the catch and yields a fresh empty model.
                Dictionary<string, object> root = ((new JavaScriptSerializer()).Deserialize<Dictionary<string, object>>(json));
                object width;
                // A missing width gives DefaultWidth, and a stored width below MinWidth is raised
                // to it.
                model._width = (root.TryGetValue(StringTable.vH() , out width) ? Math.Max(MinWidth, Convert.ToInt32(width)) : DefaultWidth);
                object tabs;
                // JavaScriptSerializer returns JSON arrays as enumerable collections and JSON
                // objects as string-keyed dictionaries, and the loop below relies on both.
                System.Collections.IEnumerable items = (root.TryGetValue(StringTable.TK() , out tabs)) ? (tabs as System.Collections.IEnumerable) : null;
                if (items != null)
                {
                    foreach (object item in (items))
                    {
                        Dictionary<string, object> d = item as Dictionary<string, object>;
                        // Items that are not objects are skipped, and once ten tabs are restored
                        // the rest are ignored.
                        if (d == null || model._tabs.Count >= MaxTabs) continue;
                        string dialect = (d.ContainsKey((StringTable.uV())) ? Convert.ToString(d[StringTable.uV()]) : null);
                        string word = (d.ContainsKey((StringTable.uZ())) ? Convert.ToString(d[StringTable.uZ()]) : null);
                        if (String.IsNullOrWhiteSpace(dialect) || String.IsNullOrWhiteSpace(word)) continue;
                        HelpEntry entry = (KeywordHelpStore.Find(dialect, word));
                        // Entries that no longer resolve are dropped, as are second tabs for the
                        // same dialect and canonical word.
                        if (entry == null || model.IndexOf(dialect, entry.Word) >= 0) continue;
                        model._tabs.Add((new PinnedHelpTab { Dialect = dialect, Word = entry.Word }));
                    }
                }
                // A missing selection defaults to the first tab.
                int selected = (root.TryGetValue(StringTable.vh() , out object selectedValue) ? Convert.ToInt32(selectedValue) : 0);
                // The saved index is only clamped into range, e.g. 7 with three restored tabs
                // becomes 2, and a negative value becomes 0.
                model._selected = (model._tabs.Count == 0 ? -1 : Math.Max(0, Math.Min((model._tabs.Count - 1), selected)));
                // The panel stays hidden unless tabs were restored and the saved flag is true; no
                // Changed event fires because the model is new.
                model._visible = (model._tabs.Count > 0 && root.TryGetValue(StringTable.vg() , out object visible) && Convert.ToBoolean(visible));
            }
            catch
            {
                return (new PinnedHelpModel());
            }
            return (model);
        }
    }
}
