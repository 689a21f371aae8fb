/*
 * Turns snippet template text into a tree of nodes, checks it, and answers queries about its slots
 * and cycles. Parse folds newlines, then scans character by character: recognised {...} tags and
 * #variable# names become nodes, and everything else collects into literal text nodes. Build nests
 * the cycle and separator tags using paired stacks, and Diagnose records warnings and sets each
 * cycle's Slot and SlotKind. Slots, CycleOrdinals, ColumnSlots and HasFields all traverse the tree
 * through Walk. CycleOrdinals and ColumnSlots read the Slot values that Diagnose set, so they are
 * only meaningful on a template returned by Parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalnoTo.Modules.QueryExecutor.Snippets {

    /// <summary>
    /// The text and node specification of a snippet: its scalar fields and its cycles.
    /// Immutable apart from what the diagnostics pass records in Warnings.
    /// </summary>
    public sealed class SnippetTemplate {

        /// <summary>Variables a snippet body may use.</summary>
        public static readonly string[] VariableNames = { "selection", "left_selection", "right_selection", "column", "table", "alias",
                                                          "view", "index", "schema", "database", "proc", "function", "owner", "object",
                                                          "column_type", "column_comment", "table_comment", "data_type", "current_uid" };

        /// <summary>
        /// Null until CycleOrdinals first runs; after that it is kept for the life of the template.
        /// cycleCycles is filled in the same pass and holds the cycles in walk order, which
        /// ColumnSlots reads.
        /// </summary>
        private Dictionary<CycleNode, int> cycleOrdinals;
        private List<CycleNode> cycleCycles;

        /// <summary>The template's nodes in source order.</summary>
        public List<SnippetNode> Nodes { get; private set; }

        /// <summary>Problems found while parsing, worded for a person binding the entry.</summary>
        public List<string> Warnings { get; private set; }

        /// <summary>
        /// True when the name is one of the recognised snippet variables -
        /// the syntax also uses #...# for column-name slots like #column1#,
        /// which are not variables and stay as written.
        /// </summary>
        public static bool IsVariableName(string name) {
            // A linear, case-insensitive scan of VariableNames; a null name matches nothing and
            // gives false.
            return VariableNames.Any(v => string.Equals(v, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Maps a slot kind word onto the enum; the words are a small closed set.</summary>
        internal static bool TryParseKind(string word, out SnippetObjectKind kind) {
            // Matches the word against each enum member's name, ignoring case; a word that matches
            // no member leaves kind as Any and returns false.
            foreach (SnippetObjectKind value in Enum.GetValues(typeof(SnippetObjectKind))) {
                if (string.Equals(value.ToString(), word, StringComparison.OrdinalIgnoreCase)) {
                    kind = value;
                    return true;
                }
            }
            kind = SnippetObjectKind.Any;
            return false;
        }

        /// <summary>
        /// The first character must be a letter or underscore, and the rest letters, digits or
        /// underscores; char.IsLetter also admits non-ASCII letters. "col_1" passes, while "1col",
        /// "a.b" and "" fail.
        /// </summary>
        internal static bool IsIdentifier(string s) {
            if (string.IsNullOrEmpty(s) || (!char.IsLetter(s[0]) && s[0] != '_')) {
                return false;
            }
            foreach (char c in s) {
                if (!char.IsLetterOrDigit(c) && c != '_') {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Folds CRLF and lone CR into LF once, at the top; the literal, indentation and selection
        /// logic then assumes LF alone.
        /// </summary>
        public static string NormaliseNewLines(string text) {
            // CRLF must be replaced before lone CR, or "\r\n" would become two LFs. For example
            // "a\r\nb\rc" becomes "a\nb\nc". Null gives an empty string.
            return string.IsNullOrEmpty(text) ? string.Empty : text.Replace("\r\n", "\n").Replace('\r', '\n');
        }

        /// <summary>
        /// Reads a template: {...} becomes a node, #variable# becomes a variable,
        /// and anything that is not a recognised variable or a valid slot stays as written.
        /// </summary>
        public static SnippetTemplate Parse(string script) {
            script = NormaliseNewLines(script);
            List<SnippetNode> all = new List<SnippetNode>();
            List<string> warnings = new List<string>();
            StringBuilder current = new StringBuilder();
            // Closes the pending literal run before a node is added, so text and nodes stay in
            // source order; an empty run adds no node.
            Action Flush = () => {
                if (current.Length > 0) {
                    all.Add(new TextNode { Text = current.ToString() });
                    current.Clear();
                }
            };

            for (int idx = 0; idx < script.Length; idx++) {
                char ch = script[idx];
                if (ch == '{') {
                    // Only the first '}' after the '{' counts. When there is none, or the body is
                    // not a recognised shape, only the '{' is kept as text and scanning resumes at
                    // the next character. So "{x {cursor}}" yields the text "{x ", a cursor node
                    // and the text "}".
                    int close = script.IndexOf('}', idx + 1);
                    SnippetNode bracketed = close > 0 ? ParseBracketed(script.Substring(idx + 1, close - idx - 1), warnings) : null;
                    if (bracketed != null) {
                        Flush();
                        all.Add(bracketed);
                        // The loop's increment then moves past the closing brace.
                        idx = close;
                    } else {
                        current.Append(ch);
                    }
                } else if (ch == '#') {
                    int close = script.IndexOf('#', idx + 1);
                    // An empty name ("##") is never a variable. When the name is not a variable,
                    // only the first '#' is appended, so the closing '#' can open the next pair:
                    // "#column1#table#" yields the text "#column1" followed by the variable table.
                    if (close > idx + 1) {
                        string name = script.Substring(idx + 1, close - idx - 1);
                        if (IsVariableName(name)) {
                            Flush();    // same boundary as {...} above
                            // store the canonical spelling, VariableNames holds the only valid spellings
                            all.Add(new VariableNode { Name = Array.Find(VariableNames,
                                v => string.Equals(v, name, StringComparison.OrdinalIgnoreCase)) });
                            idx = close;
                            continue;
                        }
                    }
                    current.Append(ch);
                } else {
                    current.Append(ch);
                }
            }
            Flush();

            // One warnings list is shared by Build and Diagnose and exposed as Warnings. Diagnose
            // runs only after Nodes has been assigned, because it reads and annotates the finished
            // tree.
            SnippetTemplate template = new SnippetTemplate { Warnings = warnings, Nodes = Build(all, warnings) };
            template.Diagnose(warnings);
            return template;
        }

        /// <summary>
        /// Exists only between the scan and Build. Build replaces every instance with a block node
        /// or a literal text node, so none remain in Nodes.
        /// </summary>
        private sealed class KeywordNode : SnippetNode {
            public string Tag;      // already trimmed and lower-cased
            public string Raw;      // original text, shown when the tag is misplaced
        }

        /// <summary>Reads one {...} tag body, or null when it is not a recognised shape.</summary>
        private static SnippetNode ParseBracketed(string body, List<string> warnings) {
            // Keywords are matched after trimming and lower-casing, so "{ Cycle }" is a cycle tag.
            // Raw keeps the original braces and spacing.
            string bare = body.Trim();
            string lower = bare.ToLowerInvariant();
            if (lower == "cursor") {
                return new CursorNode();
            }
            if (lower == "cycle" || lower == "end-cycle" || lower == "separator" || lower == "end-separator") {
                return new KeywordNode { Tag = lower, Raw = "{" + body + "}" };
            }

            // No colon, or a colon in first place, means the body is not a field or slot and stays
            // literal. The keyword is the trimmed text before the first colon.
            int colon = bare.IndexOf(':');
            if (colon <= 0) {
                return null;
            }
            string keyword = bare.Substring(0, colon).Trim();
            string rest = bare.Substring(colon + 1);

            if (string.Equals(keyword, "text", StringComparison.OrdinalIgnoreCase)) {
                // The name runs up to the first '='; the default is everything after it, untrimmed
                // and possibly containing more '='. "{text: w = a=b}" gives name "w" and default "
                // a=b". With no '=' the default is null, unlike "{text:w=}", which gives "".
                int equals = rest.IndexOf('=');
                string name = (equals < 0 ? rest : rest.Substring(0, equals)).Trim();
                if (!IsIdentifier(name)) {
                    return null;
                }
                return new TextFieldNode { Name = name, Default = equals < 0 ? null : rest.Substring(equals + 1) };
            }

            if (string.Equals(keyword, "choice", StringComparison.OrdinalIgnoreCase)) {
                int equals = rest.IndexOf('=');
                if (equals < 0) {
                    return null;
                }
                string name = rest.Substring(0, equals).Trim();
                if (!IsIdentifier(name)) {
                    return null;
                }
                ChoiceFieldNode choice = new ChoiceFieldNode { Name = name };
                // Options are split on '|' and trimmed, and empty options are kept.
                // "{choice:d=asc| desc |}" gives "asc", "desc" and "". The tag is rejected only
                // when every option is empty, as in "{choice:d=|}".
                foreach (string option in rest.Substring(equals + 1).Split('|')) {
                    choice.Options.Add(option.Trim());
                }
                if (choice.Options.Count == 0 || choice.Options.All(o => o.Length == 0)) {
                    return null;
                }
                return choice;
            }

            SnippetObjectKind kind;
            // Any keyword other than text or choice must name an object kind; otherwise the whole
            // tag stays literal.
            if (!TryParseKind(keyword, out kind)) {
                return null;
            }
            string target = rest.Trim();
            int dot = target.IndexOf('.');
            // A dot after the first character makes a property reference to a slot. Only type,
            // name and full_name are accepted: type sets Type, name sets PlainName, and full_name
            // leaves both false. "{table:t.full_name}" gives a ChildNode for slot "t" with both
            // flags off.
            if (dot > 0) {
                string slot = target.Substring(0, dot).Trim();
                string property = target.Substring(dot + 1).Trim();
                bool type = string.Equals(property, "type", StringComparison.OrdinalIgnoreCase);
                bool plain = string.Equals(property, "name", StringComparison.OrdinalIgnoreCase);
                if (!IsIdentifier(slot) || (!type && !plain
                    && !string.Equals(property, "full_name", StringComparison.OrdinalIgnoreCase))) {
                    return null;
                }
                return new ChildNode { Kind = kind, Slot = slot, Type = type, PlainName = plain, Raw = "{" + body + "}" };
            }

            // A trailing '?' marks the slot as aliased, and spaces before it are trimmed: "{table:
            // t ?}" gives slot "t" with Alias set. A '?' anywhere else fails the identifier check.
            bool alias = target.EndsWith("?", StringComparison.Ordinal);
            string slotName = alias ? target.Substring(0, target.Length - 1).Trim() : target;
            if (!IsIdentifier(slotName)) {
                return null;
            }
            return new SlotNode { Kind = kind, Name = slotName, Alias = alias };
        }

        /// <summary>Folds the flat tag stream into a tree, recording warnings for unbalanced blocks.</summary>
        private static List<SnippetNode> Build(List<SnippetNode> flat, List<string> warnings) {
            // containers holds the list to return to when a block closes, and blocks holds the
            // open block nodes. Each is pushed and popped together with the other, so their counts
            // stay equal. current is the list that receives the next node.
            List<SnippetNode> root = new List<SnippetNode>();
            Stack<List<SnippetNode>> containers = new Stack<List<SnippetNode>>();
            Stack<SnippetNode> blocks = new Stack<SnippetNode>();
            List<SnippetNode> current = root;

            foreach (SnippetNode item in flat) {
                KeywordNode tag = item as KeywordNode;
                if (tag == null) {
                    current.Add(item);
                    continue;
                }
                switch (tag.Tag) {
                    case "cycle":
                        CycleNode cycle = new CycleNode();
                        current.Add(cycle);
                        containers.Push(current);
                        blocks.Push(cycle);
                        current = cycle.Body;
                        break;
                    case "separator":
                        // A separator is accepted only when the innermost open block is a cycle,
                        // so a separator inside a separator is kept as literal text with a
                        // warning.
                        if (blocks.Count == 0 || !(blocks.Peek() is CycleNode)) {
                            warnings.Add("{separator} used outside a cycle, shown as written");
                            current.Add(new TextNode { Text = tag.Raw });
                            break;
                        }
                        SeparatorNode separator = new SeparatorNode();
                        current.Add(separator);
                        containers.Push(current);
                        blocks.Push(separator);
                        current = separator.Body;
                        break;
                    case "end-separator":
                        if (blocks.Count == 0 || !(blocks.Peek() is SeparatorNode)) {
                            warnings.Add("{end-separator} without a separator, shown as written");
                            current.Add(new TextNode { Text = tag.Raw });
                            break;
                        }
                        blocks.Pop();
                        current = containers.Pop();
                        break;
                    default:    // end-cycle
                        // Any separators still open are closed first, with a warning for each. So
                        // "{cycle}a{separator}, {end-cycle}" closes both blocks and reports
                        // "{separator} not closed".
                        while (blocks.Count > 0 && blocks.Peek() is SeparatorNode) {
                            warnings.Add("{separator} not closed");
                            blocks.Pop();
                            current = containers.Pop();
                        }
                        if (blocks.Count == 0 || !(blocks.Peek() is CycleNode)) {
                            warnings.Add("{end-cycle} without {cycle}, shown as written");
                            current.Add(new TextNode { Text = tag.Raw });
                            break;
                        }
                        blocks.Pop();
                        current = containers.Pop();
                        break;
                }
            }
            // blocks still open at end of text
            while (blocks.Count > 0) {
                // Blocks left open at the end of the text are closed in place with a warning;
                // their contents stay in the tree.
                warnings.Add(blocks.Peek() is CycleNode ? "{cycle} not closed" : "{separator} not closed");
                blocks.Pop();
                current = containers.Pop();
            }
            return root;
        }

        /// <summary>Checks slot kinds against their uses and records warnings for anything left unbound.</summary>
        private void Diagnose(List<string> warnings) {
            // a slot's kind is set by its first plain mention (any nesting depth).
            Dictionary<string, SnippetObjectKind> slotKinds = new Dictionary<string, SnippetObjectKind>(StringComparer.OrdinalIgnoreCase);
            // A slot's kind comes from its first plain mention in walk order, matched without
            // regard to case; later mentions with another kind do not change it.
            CollectSlots(Nodes, slotKinds);

            // Counts cursor nodes at every depth, including inside cycles and separators.
            int cursors = CountCursors(Nodes);
            if (cursors > 1) {
                warnings.Add("Only {cursor} is used");
            }

            // each cycle's iterating slot = the slot named by its first property chain ({table.name} ...)
            Diagnose(Nodes, slotKinds, warnings, new List<string>());

            // a field fills one value however many places the body names it, so its kind must agree
            Dictionary<string, string> fieldKinds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Descends into cycle bodies but not separator bodies, so only fields outside
            // separators are compared here.
            CheckFields(Nodes, fieldKinds, warnings);
        }

        private static void CollectSlots(IEnumerable<SnippetNode> nodes, Dictionary<string, SnippetObjectKind> kinds) {
            foreach (SnippetNode node in nodes) {
                SlotNode slot = node as SlotNode;
                if (slot != null && !kinds.ContainsKey(slot.Name)) {
                    kinds[slot.Name] = slot.Kind;
                }
                CycleNode cycle = node as CycleNode;
                if (cycle != null) {
                    CollectSlots(cycle.Body, kinds);
                }
                SeparatorNode separator = node as SeparatorNode;
                if (separator != null) {
                    CollectSlots(separator.Body, kinds);
                }
            }
        }

        private static int CountCursors(IEnumerable<SnippetNode> nodes) {
            int n = 0;
            foreach (SnippetNode node in nodes) {
                if (node is CursorNode) {
                    n++;
                }
                CycleNode cycle = node as CycleNode;
                if (cycle != null) {
                    n += CountCursors(cycle.Body);
                }
                SeparatorNode separator = node as SeparatorNode;
                if (separator != null) {
                    n += CountCursors(separator.Body);
                }
            }
            return n;
        }

        /// <summary>
        /// Depth-first and in source order, including nested cycles and separators. In
        /// "{cycle}{cycle}{column:c.name}{end-cycle}{table:t.name}{end-cycle}", the outer cycle
        /// finds c first, not t.
        /// </summary>
        private static ChildNode FirstChild(IEnumerable<SnippetNode> nodes) {
            foreach (SnippetNode node in nodes) {
                ChildNode child = node as ChildNode;
                if (child != null) {
                    return child;
                }
                CycleNode cycle = node as CycleNode;
                if (cycle != null) {
                    ChildNode found = FirstChild(cycle.Body);
                    if (found != null) {
                        return found;
                    }
                }
                SeparatorNode separator = node as SeparatorNode;
                if (separator != null) {
                    ChildNode found = FirstChild(separator.Body);
                    if (found != null) {
                        return found;
                    }
                }
            }
            return null;
        }

        // active holds the slots iterated by the enclosing cycles
        private static void Diagnose(List<SnippetNode> nodes, Dictionary<string, SnippetObjectKind> slotKinds,
                                     List<string> warnings, List<string> active) {
            foreach (SnippetNode node in nodes) {
                CycleNode cycle = node as CycleNode;
                if (cycle != null) {
                    // A cycle with no property reference keeps its Slot unassigned here, and
                    // CycleOrdinals skips cycles whose Slot is null. For a defined slot, SlotKind
                    // comes from the slot's plain mention; otherwise it comes from the child's own
                    // kind, with a warning.
                    ChildNode child = FirstChild(cycle.Body);
                    if (child == null) {
                        warnings.Add("A {cycle} names no object in its body");
                    } else {
                        cycle.Slot = child.Slot;
                        cycle.SlotKind = slotKinds.ContainsKey(child.Slot) ? slotKinds[child.Slot] : child.Kind;
                        if (!slotKinds.ContainsKey(child.Slot)) {
                            warnings.Add("The cycled object " + child.Slot + " is not defined");
                        }
                    }
                    // active works as a stack across the recursion: each cycle's slot is pushed
                    // for its body and removed afterwards, so siblings do not see it.
                    active.Add(cycle.Slot);
                    Diagnose(cycle.Body, slotKinds, warnings, active);
                    active.RemoveAt(active.Count - 1);
                    continue;
                }
                ChildNode standalone = node as ChildNode;
                // A property reference is accepted when any enclosing cycle iterates its slot, not
                // only the nearest one; the comparison ignores case.
                if (standalone != null && !active.Any(a => string.Equals(a, standalone.Slot, StringComparison.OrdinalIgnoreCase))) {
                    warnings.Add(standalone.Raw + " is not inside a cycle over " + standalone.Slot + ", shown as written");
                }
                SeparatorNode separator = node as SeparatorNode;
                if (separator != null) {
                    Diagnose(separator.Body, slotKinds, warnings, active);
                }
            }
        }

        private static void CheckFields(IEnumerable<SnippetNode> nodes, Dictionary<string, string> fieldKinds, List<string> warnings) {
            foreach (SnippetNode node in nodes) {
                TextFieldNode text = node as TextFieldNode;
                if (text != null) {
                    Register(fieldKinds, text.Name, "text", warnings);
                }
                ChoiceFieldNode choice = node as ChoiceFieldNode;
                if (choice != null) {
                    Register(fieldKinds, choice.Name, "choice", warnings);
                }
                SlotNode slot = node as SlotNode;
                if (slot != null) {
                    Register(fieldKinds, slot.Name, "slot", warnings);
                }
                CycleNode cycle = node as CycleNode;
                if (cycle != null) {
                    CheckFields(cycle.Body, fieldKinds, warnings);
                }
            }
        }

        /// <summary>
        /// The first use of a name fixes its kind. Repeats of the same kind are silent, and each
        /// later use of a different kind adds a warning: "{text:t}" followed by "{table:t}" reports
        /// t as both a text and a slot.
        /// </summary>
        private static void Register(Dictionary<string, string> fieldKinds, string name, string kind, List<string> warnings) {
            string known;
            if (!fieldKinds.TryGetValue(name, out known)) {
                fieldKinds[name] = kind;
            } else if (known != kind) {
                warnings.Add("The name " + name + " is used as both a " + known + " and a " + kind + ", each array slot shows separately");
            }
        }

        /// <summary>The distinct slots, in first-appearance order.</summary>
        public List<SlotNode> Slots() {
            // Returns fresh copies, so raising Alias here never changes the template's own nodes.
            // The first mention's Kind is kept, and names are compared without regard to case.
            Dictionary<string, SlotNode> found = new Dictionary<string, SlotNode>(StringComparer.OrdinalIgnoreCase);
            List<SlotNode> ordered = new List<SlotNode>();
            Walk(Nodes, node => {
                SlotNode slot = node as SlotNode;
                if (slot == null) {
                    return;
                }
                SlotNode known;
                if (!found.TryGetValue(slot.Name, out known)) {
                    known = new SlotNode { Kind = slot.Kind, Name = slot.Name, Alias = slot.Alias };
                    found[slot.Name] = known;
                    ordered.Add(known);
                } else if (slot.Alias) {
                    known.Alias = true;     // a later alias mention counts for the whole slot
                }
            });
            return ordered;
        }

        /// <summary>Every cycle node with a slot, numbered per slot in source order.</summary>
        public Dictionary<CycleNode, int> CycleOrdinals() {
            // Walk visits an outer cycle before the cycles inside it, so the numbering follows the
            // source position of each {cycle}. Cycles over t, c and t get 0, 0 and 1.
            if (cycleOrdinals != null) {
                return cycleOrdinals;
            }
            Dictionary<CycleNode, int> ordinals = new Dictionary<CycleNode, int>();
            List<CycleNode> allCycles = new List<CycleNode>();
            Dictionary<string, int> nextPerSlot = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            Walk(Nodes, node => {
                CycleNode cycle = node as CycleNode;
                if (cycle == null || cycle.Slot == null) {
                    return;
                }
                int next;
                // TryGetValue leaves next at 0 for a slot not seen yet, so each slot's numbering
                // starts at 0.
                nextPerSlot.TryGetValue(cycle.Slot, out next);
                ordinals[cycle] = next;
                nextPerSlot[cycle.Slot] = next + 1;
                allCycles.Add(cycle);
            });
            cycleCycles = allCycles;
            return cycleOrdinals = ordinals;
        }

        /// <summary>The (slot, cycle count) pairs, one per distinct cycled slot.</summary>
        public List<KeyValuePair<string, int>> ColumnSlots() {
            Dictionary<string, int> counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // keep first-appearance order for a stable column layout
            List<string> order = new List<string>();
            // Called to make sure cycleCycles is filled; its return value is not needed here.
            // Cycles over t, c and t give (t, 2) then (c, 1).
            CycleOrdinals();
            foreach (CycleNode cycle in cycleCycles) {
                if (!counts.ContainsKey(cycle.Slot)) {
                    counts[cycle.Slot] = 0;
                    order.Add(cycle.Slot);
                }
                counts[cycle.Slot]++;
            }
            return order.Select(slot => new KeyValuePair<string, int>(slot, counts[slot])).ToList();
        }

        public static string ColumnKey(string slot, int ordinal) {
            // Separates the slot and ordinal with the BEL control character, which cycle slots
            // cannot contain because they pass IsIdentifier. This keeps keys such as slot "a1"
            // ordinal 2 and slot "a" ordinal 12 distinct.
            return slot + "\u0007" + ordinal;
        }

        /// <summary>
        /// Pre-order: each node is visited before the body of the cycle or separator it heads, and
        /// all other nodes are visited as leaves.
        /// </summary>
        public static void Walk(IEnumerable<SnippetNode> nodes, Action<SnippetNode> visit) {
            foreach (SnippetNode node in nodes) {
                visit(node);
                CycleNode cycle = node as CycleNode;
                if (cycle != null) {
                    Walk(cycle.Body, visit);
                }
                SeparatorNode separator = node as SeparatorNode;
                if (separator != null) {
                    Walk(separator.Body, visit);
                }
            }
        }

        public bool HasFields {
            get {
                bool found = false;
                Walk(Nodes, node => {
                    // True when a slot, text field or choice field appears at any depth; property
                    // references, variables and cursors do not count. The walk does not stop at
                    // the first match.
                    if (node is SlotNode || node is TextFieldNode || node is ChoiceFieldNode) {
                        found = true;
                    }
                });
                return found;
            }
        }
    }
}
