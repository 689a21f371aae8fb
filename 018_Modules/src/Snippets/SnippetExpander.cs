/*
 * Turns a snippet template into finished text, together with the cursor offset, the editable
 * fields and their ranges, the aliases chosen for slots, and a list of the output's parts. The
 * Snippet overload picks the script for a dialect, parses it and hands off to the template
 * overload. The template overload gathers the alias slots and the text-field defaults first, then
 * walks the nodes through ExpandNode, which dispatches on node type. ExpandNode writes everything
 * through ExpansionOutput.AppendText so that line endings and indentation are handled in one
 * place. One ExpansionState is shared across the whole walk. Cycles push a CycleBinding onto its
 * stack so that child nodes inside a cycle's body resolve to the current column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    // Expands a SnippetTemplate into text.
    public static class SnippetExpander
    {
        public const char PlaceholderOpen = '\u00AB';   // «
        public const char PlaceholderClose = '\u00BB';   // »

        public static SnippetExpansion Expand(SnippetTemplate template, SnippetExpansionInput input)
        {
            // A null input is replaced by an empty one, because later steps read its members
            // without null checks.
            input = input ?? new SnippetExpansionInput();
            var state = new ExpansionState();
            state.Input = input;
            // AppendText writes this string for every LF, so it decides the line ending of the
            // whole output.
            state.Output.NewLine = input.NewLine ?? Environment.NewLine;
            state.Output.Indentation = input.Indentation;
            // ExpandNode looks up each cycle's ordinal here to build the per-cycle column-choice
            // key; a cycle with no entry uses 0.
            state.CycleOrdinals = template.CycleOrdinals();

            // Alias slots are collected before any output is written, so a column reference inside
            // a cycle gets its alias prefix even when the aliased slot appears later in the
            // template.
            foreach (SlotNode slot in template.Slots())
            {
                if (slot.Alias)
                    state.AliasSlots.Add(slot.Name);
            }

            // Text fields written as ${name:default} supply their default when the caller did not.
            SnippetTemplate.Walk(template.Nodes, node =>
            {
                var field = node as TextFieldNode;
                // The ContainsKey check makes the first default for a name win; a later
                // ${name:other} does not replace it.
                if (field != null && field.Default != null && !state.Defaults.ContainsKey(field.Name))
                    state.Defaults[field.Name] = field.Default;
            });

            // Top-level nodes get cycle index -1, so a separator outside any cycle writes nothing.
            ExpandNodes(template.Nodes, state, false);

            return new SnippetExpansion
            {
                Text = state.Output.Text.ToString(),
                CursorOffset = state.Output.CursorOffset,
                Fields = state.Output.Fields,
                SlotAliases = state.SlotAliases,
                Parts = state.Output.Parts
            };
        }

        public static SnippetExpansion Expand(Snippet snippet, string dialect, SnippetExpansionInput input)
        {
            // Returns null when the snippet has no script for this dialect.
            string script = snippet.ScriptFor(dialect);
            if (script == null) return null;
            input = input ?? new SnippetExpansionInput();
            // This changes the caller's input object, not a copy of it.
            input.Dialect = dialect;
            // Clearing the indentation means new lines in a non-indented snippet start at column
            // zero.
            if (!snippet.Indented) input.Indentation = null;
            return Expand(SnippetTemplate.Parse(script), input);
        }

        // Text placed between an object name and its alias.
        internal static string SelectDialectValue(string dialect)
        {
            return string.Equals(dialect, "SqlServer", StringComparison.OrdinalIgnoreCase) ? " AS " : " AS ";
        }

        // Suggested alias, remembered for the whole expansion so every reference to a
        // slot uses the same alias.
        private static string AliasFor(ExpansionState state, string slot, SnippetObject inserted)
        {
            // On the first call for a slot, the suggester receives the caller's aliases and every
            // alias already assigned in this expansion. Later calls for the same slot return the
            // cached alias without asking again.
            string assigned;
            if (state.SlotAliases.TryGetValue(slot, out assigned)) return assigned;
            assigned = AliasSuggester.Suggest(inserted.Schema, inserted.Name, state.Input.Aliases,
                state.SlotAliases.Values.ToList());
            state.SlotAliases[slot] = assigned;
            return assigned;
        }

        /// <summary>
        /// Created fresh for each Expand call and shared by every recursive ExpandNode call within
        /// it.
        /// </summary>
        private sealed class ExpansionState
        {
            /// <summary>
            /// Names of slots marked Alias anywhere in the template, compared case-insensitively.
            /// </summary>
            public readonly HashSet<string> AliasSlots = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Slot name to chosen alias; it is handed back to the caller as SlotAliases.
            /// </summary>
            public readonly Dictionary<string, string> SlotAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public readonly ExpansionOutput Output = new ExpansionOutput();
            public Dictionary<string, string> Defaults { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public SnippetExpansionInput Input;
            /// <summary>
            /// Bindings for the cycles currently open, innermost last.
            /// </summary>
            public readonly List<CycleBinding> CycleStack = new List<CycleBinding>();
            public Dictionary<CycleNode, int> CycleOrdinals;
        }

        private sealed class ExpansionOutput
        {
            public string NewLine;
            public string Indentation;
            public readonly StringBuilder Text = new StringBuilder();
            /// <summary>
            /// -1 means no cursor has been placed yet.
            /// </summary>
            public int CursorOffset = -1;
            public readonly List<SnippetFieldInfo> Fields = new List<SnippetFieldInfo>();
            /// <summary>
            /// Because lookup ignores case, ${Name} and ${name} share one field, and each
            /// occurrence adds a range to it.
            /// </summary>
            public readonly Dictionary<string, SnippetFieldInfo> FieldsByName = new Dictionary<string, SnippetFieldInfo>(StringComparer.OrdinalIgnoreCase);
            public readonly List<SnippetExpansionPart> Parts = new List<SnippetExpansionPart>();
            /// <summary>
            /// Counts how many times each slot has appeared so far, so each slot part can be
            /// numbered.
            /// </summary>
            public readonly Dictionary<string, int> SlotOrdinals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

            // Single place that turns template line endings into the document's, so cycles,
            // variables and field defaults cannot leave a bare LF that strands a line.
            public void AppendText(string text)
            {
                // CR is dropped and LF is replaced by NewLine followed by Indentation. For
                // example, "a\r\nb" with NewLine "\r\n" and Indentation "  " becomes "a\r\n  b".
                if (string.IsNullOrEmpty(text)) return;
                string nl = NewLine;
                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    if (ch == '\n')
                    {
                        Text.Append(nl);
                        if (!string.IsNullOrEmpty(Indentation)) Text.Append(Indentation);
                    }
                    else if (ch != '\r')
                        Text.Append(ch);
                }
            }
        }

        private static void ExpandNodes(List<SnippetNode> nodes, ExpansionState state, bool literal)
        {
            // A cycle index of -1 marks a node as lying outside any cycle.
            foreach (SnippetNode node in nodes) ExpandNode(node, state, literal, -1, -1);
        }

        private static void ExpandNode(SnippetNode node, ExpansionState state, bool literal,
            int cycleIndex, int cycleCount)
        {
            ExpansionOutput output = state.Output;
            var text = node as TextNode;
            if (text != null)
            {
                output.AppendText(text.Text);
                return;
            }

            var variable = node as VariableNode;
            if (variable != null)
            {
                string value;
                // SELECTION is matched in any case and reads Input.Selection; an unknown variable
                // writes nothing.
                if (string.Equals(variable.Name, "SELECTION", StringComparison.OrdinalIgnoreCase))
                    value = state.Input.Selection;
                else if (!state.Input.Variables.TryGetValue(variable.Name, out value))
                    value = string.Empty;
                output.AppendText(value);
                return;
            }

            if (node is CursorNode)
            {
                // Only the first cursor node counts; any later ones are ignored.
                if (output.CursorOffset < 0) output.CursorOffset = output.Text.Length;
                return;
            }

            var slot = node as SlotNode;
            if (slot != null)
            {
                int ordinal;
                // On a slot's first occurrence TryGetValue leaves ordinal at 0, so parts are
                // numbered 0, 1, 2 in order of appearance.
                output.SlotOrdinals.TryGetValue(slot.Name, out ordinal);
                output.SlotOrdinals[slot.Name] = ordinal + 1;
                int start = output.Text.Length;
                SnippetObject inserted;
                if (state.Input.Objects.TryGetValue(slot.Name, out inserted) && inserted != null)
                {
                    string name = inserted.FullName(state.Input.Dialect);
                    // With an alias slot the text is the full name, then the separator from
                    // SelectDialectValue, then the alias from AliasFor. Every occurrence of the
                    // slot therefore reuses the same alias.
                    output.AppendText(slot.Alias ? name + SelectDialectValue(state.Input.Dialect) + AliasFor(state, slot.Name, inserted) : name);
                    output.Parts.Add(new SnippetExpansionPart { Kind = SnippetPartKind.Slot, Name = slot.Name, Ordinal = ordinal, Start = start, Length = output.Text.Length - start });
                }
                else
                {
                    // Not chosen yet: the slot becomes an object field holding the given
                    // value, or else its own name.
                    SnippetFieldInfo field = GetField(output, slot.Name, SnippetFieldKind.Object);
                    field.ObjectKind = slot.Kind;
                    string value;
                    // Unlike text fields, this assignment runs on every occurrence of the slot. A
                    // null entry in Values falls back to the slot's name.
                    field.Value = state.Input.Values.TryGetValue(slot.Name, out value) && value != null ? value : slot.Name;
                    AppendField(output, field, field.Value);
                    output.Parts.Add(new SnippetExpansionPart { Kind = SnippetPartKind.Slot, Name = slot.Name, Ordinal = ordinal, Start = start, Length = output.Text.Length - start, Pending = true });
                }
                return;
            }

            var textField = node as TextFieldNode;
            if (textField != null)
            {
                SnippetFieldInfo field = GetField(output, textField.Name, SnippetFieldKind.Text);
                // Only the first occurrence decides the value, which comes from Values, then the
                // template default, then empty. Later occurrences repeat that value, so all ranges
                // of the field show the same text.
                if (field.Value == null)
                {
                    string value;
                    field.Value = state.Input.Values.TryGetValue(textField.Name, out value) ? value
                        : state.Defaults.TryGetValue(textField.Name, out string d2) ? d2 : string.Empty;
                }
                int start = output.Text.Length;
                AppendField(output, field, field.Value);
                output.Parts.Add(new SnippetExpansionPart { Kind = SnippetPartKind.Field, Name = textField.Name, Start = start, Length = output.Text.Length - start });
                return;
            }

            var choice = node as ChoiceFieldNode;
            if (choice != null)
            {
                SnippetFieldInfo field = GetField(output, choice.Name, SnippetFieldKind.Choice);
                // Options are copied only once, from the first occurrence of the choice.
                if (field.Options.Count == 0) field.Options.AddRange(choice.Options);
                if (field.Value == null)
                {
                    string pick;
                    field.Value = state.Input.Values.TryGetValue(choice.Name, out pick) ? pick
                        : choice.Options.FirstOrDefault(o => o.Length > 0) ?? string.Empty;
                }
                int start = output.Text.Length;
                AppendField(output, field, field.Value);
                output.Parts.Add(new SnippetExpansionPart { Kind = SnippetPartKind.Field, Name = choice.Name, Start = start, Length = output.Text.Length - start });
                return;
            }

            var cycle = node as CycleNode;
            if (cycle != null)
            {
                int start = output.Text.Length;
                int index = 0;
                if (state.CycleOrdinals != null) state.CycleOrdinals.TryGetValue(cycle, out index);
                SnippetObject inserted = null;
                bool hasTarget = cycle.Slot != null && state.Input.Objects.TryGetValue(cycle.Slot, out inserted) && inserted != null;
                HashSet<string> chosen = null;
                // The per-cycle key (slot plus ordinal) is tried before the slot-wide key, so one
                // cycle can have its own column set.
                bool chosenAny = hasTarget && (state.Input.ColumnChoices.TryGetValue(SnippetTemplate.ColumnKey(cycle.Slot, index), out chosen)
                    || state.Input.ColumnChoices.TryGetValue(cycle.Slot, out chosen));
                // In placeholder mode, a missing object or a missing column choice writes the slot
                // name (or "columns") between the guillemets as a pending part.
                if (state.Input.ShowPlaceholders && (!hasTarget || !chosenAny))
                {
                    output.AppendText(PlaceholderOpen + (cycle.Slot ?? "columns") + PlaceholderClose);
                    output.Parts.Add(new SnippetExpansionPart { Kind = SnippetPartKind.Cycle, Name = cycle.Slot, Ordinal = index, Start = start, Length = output.Text.Length - start, Pending = true });
                    return;
                }
                // Outside placeholder mode, a cycle with no object writes nothing and adds no
                // part.
                if (!hasTarget) return;
                // Once per column of the object, limited to the chosen ones when there is a choice.
                List<SnippetChild> children = inserted.ChildrenFor(cycle.SlotKind);
                // Filtering keeps the order returned by ChildrenFor, not the order of the chosen
                // set.
                if (chosen != null)
                    children = children.Where(c => chosen.Contains(c.Name)).ToList();
                for (int i = 0; i < children.Count; i++)
                {
                    // Pushed before the body is expanded and popped after it, so a ChildNode sees
                    // only the column of this iteration.
                    state.CycleStack.Add(new CycleBinding { SlotName = cycle.Slot, Child = children[i] });
                    foreach (SnippetNode child in cycle.Body)
                        ExpandNode(child, state, true, i, children.Count);
                    state.CycleStack.RemoveAt(state.CycleStack.Count - 1);
                }
                output.Parts.Add(new SnippetExpansionPart { Kind = SnippetPartKind.Cycle, Name = cycle.Slot, Ordinal = index, Start = start, Length = output.Text.Length - start });
                return;
            }

            var separator = node as SeparatorNode;
            if (separator != null)
            {
                // Separators appear only between items; with 3 columns they follow items 0 and 1
                // but not item 2.
                if (cycleIndex >= 0 && cycleIndex < cycleCount - 1)
                    foreach (SnippetNode child in separator.Body)
                        ExpandNode(child, state, literal, cycleIndex, cycleCount);
                return;
            }

            var childNode = node as ChildNode;
            if (childNode != null)
            {
                CycleBinding context = null;
                // Searching from the top of the stack lets an inner cycle over the same slot
                // shadow an outer one.
                for (int i = state.CycleStack.Count - 1; i >= 0; i--)
                {
                    if (string.Equals(state.CycleStack[i].SlotName, childNode.Slot, StringComparison.OrdinalIgnoreCase))
                    {
                        context = state.CycleStack[i];
                        break;
                    }
                }
                // Outside any matching cycle, the reference is written back unchanged as its raw
                // text.
                if (context == null) { output.AppendText(childNode.Raw); return; }
                if (childNode.Type) { output.AppendText(context.Child.TypeText ?? string.Empty); return; }
                if (childNode.PlainName) { output.AppendText(context.Child.Name); return; }
                // Parameter names are written as they are; other names are quoted for the dialect.
                string ident = context.Child.IsParameter ? context.Child.Name
                    : DialectTraits.Quote(state.Input.Dialect, context.Child.Name);
                if (state.AliasSlots.Contains(childNode.Slot))
                {
                    SnippetObject slotObject = state.Input.Objects[childNode.Slot];
                    // The alias comes from AliasFor, so it matches the alias written where the
                    // slot itself was expanded.
                    ident = AliasFor(state, childNode.Slot, slotObject) + "." + ident;
                }
                output.AppendText(ident);
            }
        }

        /// <summary>
        /// The kind is set only when the field is created; a later lookup under another kind
        /// returns the existing field unchanged.
        /// </summary>
        private static SnippetFieldInfo GetField(ExpansionOutput output, string name, SnippetFieldKind kind)
        {
            SnippetFieldInfo field;
            if (output.FieldsByName.TryGetValue(name, out field)) return field;
            field = new SnippetFieldInfo { Kind = kind, Name = name };
            output.FieldsByName[name] = field;
            output.Fields.Add(field);
            return field;
        }

        private static void AppendField(ExpansionOutput output, SnippetFieldInfo field, string value)
        {
            int start = output.Text.Length;
            output.AppendText(value);
            // A range is recorded even for an empty value, with length 0, so every occurrence
            // stays locatable.
            field.Ranges.Add(new SnippetRange(start, output.Text.Length - start));
        }

        private sealed class CycleBinding
        {
            public string SlotName;
            public SnippetChild Child;
        }
    }
}
