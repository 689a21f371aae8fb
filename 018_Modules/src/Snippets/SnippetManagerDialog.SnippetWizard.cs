/*
 * Drives a step-by-step wizard that fills in a snippet template's object slots, column cycles and
 * fields, and builds expander input from an editor's state. SnippetWizardModel walks the template
 * once to derive ordered steps, then keeps answers in dictionaries keyed by slot name, step key or
 * field name. Next, Back and GoTo move the current step through Steps, which is recomputed on
 * every read because columns steps hide when their object has fewer than two children. Preview and
 * Final copy the base input, add the answers and call SnippetExpander.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor.Autocomplete;
using TalnoTo.Modules.QueryExecutor.Snippets;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>
    /// The GUI is only an interpretation layer.  Every routine here is public
    /// on the model and usable without any UI: stepping, skipping,
    /// remembering, cycles and the preview.
    /// </summary>
    public sealed class SnippetWizardModel
    {
        private readonly SnippetTemplate _template;
        private readonly SnippetExpansionInput _base;
        private readonly ISnippetObjectSource _source;
        private readonly List<WizardStep> _steps = new List<WizardStep>();
        /// <summary>
        /// Chosen object per slot name, ignoring case. A slot without a choice has no entry.
        /// </summary>
        private readonly Dictionary<string, SnippetObject> _objects
            = new Dictionary<string, SnippetObject>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Explicit column selections per step Key. A step without an entry selects all columns of
        /// its object.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _selections
            = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Per step Key, whether the step shares the previous use's columns. A missing entry counts
        /// as on.
        /// </summary>
        private readonly Dictionary<string, bool> _same
            = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Text and choice answers per field name, so steps with the same name share one answer. A
        /// missing entry means the step's default is used.
        /// </summary>
        private readonly Dictionary<string, string> _texts
            = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Steps completed with Next. GoTo jumps only to these or to the current step, and Choose
        /// removes columns steps from this set when their object changes.
        /// </summary>
        private readonly HashSet<WizardStep> _done = new HashSet<WizardStep>();
        private WizardStep _current;

        public SnippetWizardModel(SnippetTemplate template, SnippetExpansionInput baseInput, ISnippetObjectSource source)
        {
            _template = template;
            _base = baseInput ?? new SnippetExpansionInput();
            _source = source;
            // Steps must be built before the current step is picked. With no walkable step,
            // Current stays null and CanNext is false.
            BuildSteps();
            _current = Steps.FirstOrDefault();
        }

        private void BuildSteps()
        {
            // How often each object's columns are cycled through.
            var used = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            // The first pass counts cycles per slot. For example, a slot cycled in two places
            // gives Cycles = 2 to both of its columns steps.
            SnippetTemplate.Walk(_template.Nodes, node =>
            {
                if (node is CycleNode n && n.Slot != null)
                {
                    used.TryGetValue(n.Slot, out int count);
                    used[n.Slot] = count + 1;
                }
            });

            // The first default given for a text field is what its step offers.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var examples = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // The second pass keeps only the first non-null default per text field name.
            SnippetTemplate.Walk(_template.Nodes, node =>
            {
                if (node is TextFieldNode text && text.Default != null && !examples.ContainsKey(text.Name))
                {
                    examples[text.Name] = text.Default;
                }
            });

            var cycles = _template.CycleOrdinals();
            // The third pass creates steps in template order. It adds an object step the first
            // time a slot appears, a columns step for every cycle, and one step per field name.
            // Because seen is shared by text and choice fields, a name used by both kinds gets
            // only the first kind's step.
            SnippetTemplate.Walk(_template.Nodes, node =>
            {
                if (node is SlotNode slot)
                {
                    AddObject(slot.Name, slot.Kind);
                }
                if (node is CycleNode cycle && cycle.Slot != null)
                {
                    AddObject(cycle.Slot, cycle.SlotKind);
                    // A cycle missing from the ordinals map gets ordinal 0.
                    cycles.TryGetValue(cycle, out int ordinal);
                    _steps.Add(new WizardStep
                    {
                        Kind = WizardStepKind.Columns, Name = cycle.Slot, Ordinal = ordinal,
                        Cycles = used[cycle.Slot], ObjectKind = cycle.SlotKind
                    });
                }
                if (node is TextFieldNode text && seen.Add(text.Name))
                {
                    _steps.Add(new WizardStep
                    {
                        Kind = WizardStepKind.Text, Name = text.Name,
                        Default = examples.TryGetValue(text.Name, out string d) ? d : string.Empty
                    });
                }
                if (node is ChoiceFieldNode pick && seen.Add(pick.Name))
                {
                    var step = new WizardStep { Kind = WizardStepKind.Choice, Name = pick.Name };
                    // Empty options are dropped and the first remaining one becomes the default.
                    // With no options the default is empty, and IsValid then accepts any text.
                    step.Options.AddRange(pick.Options.Where(option => option.Length > 0));
                    step.Default = step.Options.FirstOrDefault() ?? string.Empty;
                    _steps.Add(step);
                }
            });
        }

        private void AddObject(string name, SnippetObjectKind kind)
        {
            // Object steps are unique per slot name, ignoring case, so the kind recorded is the
            // one from the first occurrence.
            if (_steps.Any(s => s.Kind == WizardStepKind.Object
                && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            _steps.Add(new WizardStep { Kind = WizardStepKind.Object, Name = name, ObjectKind = kind });
        }

        /// <summary>Walkable steps only.  A columns step is left out when the
        /// object chosen for it offers fewer than two columns to pick from.</summary>
        public IReadOnlyList<WizardStep> Steps
        {
            // A new list is built on each read, but it holds the same step instances, so reference
            // comparisons with Current still hold across reads.
            get { return _steps.Where(s => !(s.Kind == WizardStepKind.Columns && Duplicates(s))).ToList(); }
        }

        /// <summary>A columns step whose chosen object has fewer than two
        /// children leaves nothing to choose.</summary>
        private bool Duplicates(WizardStep step)
        {
            if (step.Kind != WizardStepKind.Columns)
            {
                return false;
            }

            // While no object is chosen, the step stays visible; it hides only once the choice
            // shows there is nothing to pick.
            return _objects.TryGetValue(step.Name, out SnippetObject chosen)
                && chosen.ChildrenFor(step.ObjectKind).Count < 2;
        }

        public WizardStep Current { get { return _current; } }
        public bool Finished { get; private set; }

        public int NumberOf(WizardStep step)
        {
            // One-based position among walkable steps. A hidden step gets -1 + 1 = 0.
            return Steps.ToList().IndexOf(step) + 1;
        }

        public bool IsLast
        {
            get
            {
                var steps = Steps;
                // This is also true when no step is walkable.
                return steps.Count == 0 || ReferenceEquals(steps[steps.Count - 1], _current);
            }
        }

        public int Count { get { return Steps.Count; } }

        public bool IsDone(WizardStep step) { return _done.Contains(step); }

        public bool CanBack
        {
            get
            {
                var steps = Steps.ToList();
                return steps.IndexOf(_current) > 0;
            }
        }

        public bool CanNext { get { return _current != null && IsValid(_current); } }

        public bool Next()
        {
            if (!CanNext)
            {
                return false;
            }

            // The step is marked done before moving on. On the last step Finished is set, and the
            // current step stays put.
            _done.Add(_current);
            var steps = Steps.ToList();
            int index = steps.IndexOf(_current);

            if (index + 1 >= steps.Count)
            {
                Finished = true;
                return true;
            }

            _current = steps[index + 1];
            return true;
        }

        public bool Back()
        {
            var steps = Steps.ToList();
            int index = steps.IndexOf(_current);
            // Returns false at the first step, and also when the current step has become hidden
            // (index -1).
            if (index <= 0)
            {
                return false;
            }

            // Clears Finished, so a finished wizard can be walked back and changed.
            Finished = false;
            _current = steps[index - 1];
            return true;
        }

        public bool GoTo(WizardStep step)
        {
            // Hidden steps are refused. Otherwise only the current step or a step completed with
            // Next can be jumped to.
            if (step == null || !Steps.Contains(step))
            {
                return false;
            }

            if (!ReferenceEquals(step, _current) && !_done.Contains(step))
            {
                return false;
            }

            Finished = false;
            _current = step;
            return true;
        }

        public IReadOnlyList<SnippetObject> Candidates(WizardStep step)
        {
            // Without a source there are no candidates, so an object step can never become valid.
            return _source != null ? _source.ObjectsOf(step.ObjectKind) : new List<SnippetObject>();
        }

        public SnippetObject ObjectOf(string slot)
        {
            return _objects.TryGetValue(slot, out SnippetObject found) ? found : null;
        }

        public void Choose(string slot, SnippetObject chosen)
        {
            var current = ObjectOf(slot);
            // Two objects count as the same when their ToString text matches ignoring case and
            // their kinds are equal. This lets a fresh instance of the same object keep earlier
            // answers.
            bool unchanged = current != null && chosen != null
                && string.Equals(current.ToString(), chosen.ToString(), StringComparison.OrdinalIgnoreCase)
                && current.Kind == chosen.Kind;

            if (chosen == null)
            {
                // A null choice never counts as unchanged, so clearing a slot also resets its
                // columns steps.
                _objects.Remove(slot);
            }
            else
            {
                _objects[slot] = chosen;
            }

            // Choosing again is how a user corrects themselves, so everything
            // that depended on the old object's fields is reset and its page
            // unread.  Setting the same object back changes nothing and must
            // not cost anything already selected.
            if (unchanged)
            {
                return;
            }

            // Each columns step for this slot loses its explicit selection and its sharing switch,
            // and is no longer done. Selection then falls back to all columns of the new object.
            var stale = _steps.Where(s => s.Kind == WizardStepKind.Columns
                && string.Equals(s.Name, slot, StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var step in stale)
            {
                _selections.Remove(step.Key);
                _same.Remove(step.Key);
                _done.Remove(step);
            }
        }

        public IReadOnlyList<SnippetChild> ColumnsOf(WizardStep step)
        {
            var chosen = ObjectOf(step.Name);
            return chosen != null ? chosen.ChildrenFor(step.ObjectKind) : new List<SnippetChild>();
        }

        /// <summary>"Same columns" exists on every use after the first of an
        /// object.  It shares the previous use's selection.</summary>
        public bool HasUsePrevious(WizardStep step)
        {
            // Ordinal 0 is the first use. A later use needs a columns step for the same slot whose
            // ordinal is exactly one less.
            return step.Kind == WizardStepKind.Columns && step.Ordinal >= 1 && Previous(step) != null;
        }

        private WizardStep Previous(WizardStep step)
        {
            return _steps.FirstOrDefault(s => s.Kind == WizardStepKind.Columns
                && string.Equals(s.Name, step.Name, StringComparison.OrdinalIgnoreCase)
                && s.Ordinal == step.Ordinal - 1);
        }

        public bool UsePrevious(WizardStep step)
        {
            if (!HasUsePrevious(step))
            {
                return false;
            }

            // Defaults to on: without an explicit setting, a later use shares the previous
            // selection.
            return !_same.TryGetValue(step.Key, out bool on) || on;
        }

        public void SetUsePrevious(WizardStep step, bool on)
        {
            if (HasUsePrevious(step))
            {
                _same[step.Key] = on;
            }
        }

        public HashSet<string> Selection(WizardStep step)
        {
            // Follows the sharing chain backwards. For example, use 2 sharing with use 1, which
            // shares with use 0, returns use 0's set. Previous is known to exist here because
            // HasUsePrevious checked it.
            if (UsePrevious(step))
            {
                return Selection(Previous(step));
            }

            // Always returns a new set, so callers may change it. With no explicit selection,
            // every column of the chosen object is selected, or none if nothing is chosen.
            return _selections.TryGetValue(step.Key, out var chosen)
                ? new HashSet<string>(chosen, StringComparer.OrdinalIgnoreCase)
                : new HashSet<string>(ColumnsOf(step).Select(c => c.Name), StringComparer.OrdinalIgnoreCase);
        }

        public void SetSelection(WizardStep step, IEnumerable<string> names)
        {
            _selections[step.Key] = new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
        }

        public void Toggle(WizardStep step, string name)
        {
            // Works on the copy that Selection returns, and stores the result as this step's own
            // explicit selection.
            var selected = Selection(step);
            if (!selected.Remove(name))
            {
                selected.Add(name);
            }
            SetSelection(step, selected);
        }

        public void SelectAll(WizardStep step, bool all)
        {
            // Both cases are stored as explicit selections. An empty selection makes the step
            // invalid.
            SetSelection(step, all ? ColumnsOf(step).Select(c => c.Name) : new string[0]);
        }

        /// <summary>The columns the previous use of this object has selected,
        /// in the object's own order.</summary>
        public string PreviousSummary(WizardStep step)
        {
            var earlier = Previous(step);
            // Empty when there is no earlier use. Names follow ColumnsOf order rather than set
            // order, and are joined with a separator from StringTable.
            return earlier == null
                ? string.Empty
                : string.Join(StringTable.Text191(), ColumnsOf(earlier).Select(c => c.Name)
                    .Where(n => Selection(earlier).Contains(n)));
        }

        public string TextOf(WizardStep step)
        {
            // Answers are looked up by field name, so text and choice steps with one name share
            // them. An unanswered step shows its default.
            return _texts.TryGetValue(step.Name, out string text) ? text : step.Default;
        }

        /// <summary>
        /// Null is stored as empty, so once an answer is set the step never falls back to its
        /// default.
        /// </summary>
        public void SetText(WizardStep step, string value) { _texts[step.Name] = value ?? string.Empty; }

        public bool IsValid(WizardStep step)
        {
            switch (step.Kind)
            {
                case WizardStepKind.Object:
                    return ObjectOf(step.Name) != null;
                case WizardStepKind.Columns:
                    return ObjectOf(step.Name) != null && Selection(step).Count > 0;
                case WizardStepKind.Choice:
                    // A choice step without options accepts any text. Otherwise the answer must
                    // equal one of the options.
                    return step.Options.Count == 0 || step.Options.Contains(TextOf(step));
                default:
                    // Text steps are always valid, including empty text.
                    return true;
            }
        }

        /// <summary>
        /// Only walkable steps are checked, so hidden columns steps never block completion.
        /// </summary>
        public bool AllValid { get { return Steps.All(IsValid); } }

        private SnippetExpansionInput Clone(bool showPlaceholders)
        {
            // The base input is copied so it is never changed. Variables and Values are copied
            // entry by entry, while Aliases and the other values are assigned directly.
            var input = new SnippetExpansionInput
            {
                Dialect = _base.Dialect, NewLine = _base.NewLine, Indentation = _base.Indentation,
                Selection = _base.Selection, Aliases = _base.Aliases, ShowPlaceholders = showPlaceholders
            };
            foreach (var pair in _base.Variables) input.Variables[pair.Key] = pair.Value;
            foreach (var pair in _base.Values) input.Values[pair.Key] = pair.Value;
            return input;
        }

        private bool Reached(WizardStep step, List<WizardStep> walked)
        {
            // A step counts as reached when it is done, or when it sits at or before the current
            // step. For example, with A, B, C and C current, A and B count even if not done. A
            // step missing from walked has index -1 and also counts, so callers test membership
            // first.
            return _done.Contains(step) || walked.IndexOf(step) <= walked.IndexOf(_current);
        }

        /// <summary>Expands the snippet with the wizard's current answers,
        /// leaving every unanswered or skipped slot as its own «placeholder»
        /// so the result is visibly incomplete rather than silently expanded.</summary>
        public WizardPreview Preview()
        {
            var walked = Steps.ToList();
            var input = Clone(showPlaceholders: true);
            var skipped = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Loops over all steps, hidden ones included, so hidden columns steps still add their
            // columns.
            foreach (var step in _steps)
            {
                // A hidden columns step has no page of its own. It is applied once its object step
                // is walkable, reached and chosen, and it uses all of the object's columns (at
                // most one).
                bool missing = Duplicates(step);
                bool going = missing ? DependsOn(step.Name, walked) : walked.Contains(step) && Reached(step, walked);
                switch (step.Kind)
                {
                    case WizardStepKind.Object:
                        if (going && ObjectOf(step.Name) != null) input.Objects[step.Name] = ObjectOf(step.Name);
                        break;
                    case WizardStepKind.Columns:
                        if (going && ObjectOf(step.Name) != null)
                            input.ColumnChoices[step.Key] = missing
                                ? new HashSet<string>(ColumnsOf(step).Select(c => c.Name), StringComparer.OrdinalIgnoreCase)
                                : Selection(step);
                        break;
                    default:
                        // Fields not yet reached stay out of Values and are remembered, so their
                        // spans are shown as pending.
                        if (going) input.Values[step.Name] = TextOf(step);
                        else skipped.Add(step.Name);
                        break;
                }
            }

            var expansion = SnippetExpander.Expand(_template, input);
            var result = new WizardPreview { Text = expansion.Text, CursorOffset = expansion.CursorOffset };
            foreach (var part in expansion.Parts)
            {
                // Each expansion part becomes a span. It is Current when it belongs to the current
                // step, Pending when the expander left it pending or it is a skipped field, and
                // Answered otherwise.
                bool current = _current != null && Represents(part, _current);
                result.Spans.Add(new WizardSpan
                {
                    Start = part.Start, Length = part.Length,
                    State = current ? WizardPartState.Current
                        : (part.Pending || (part.Kind == SnippetPartKind.Field && skipped.Contains(part.Name))
                            ? WizardPartState.Pending : WizardPartState.Answered)
                });
            }
            // Finds «…» pairs and records each as start and length. For example, "a «x» b" gives
            // [2, 3]. An unclosed « ends the scan, and a « inside a pair is skipped with it.
            for (int i = 0; i < result.Text.Length; i++)
            {
                if (result.Text[i] == '«')
                {
                    int end = result.Text.IndexOf('»', i + 1);
                    if (end < 0) break;
                    result.Placeholders.Add(new[] { i, end - i + 1 });
                    i = end;
                }
            }
            return result;
        }

        private bool DependsOn(string field, List<WizardStep> walked)
        {
            var step = _steps.FirstOrDefault(s => s.Kind == WizardStepKind.Object
                && string.Equals(s.Name, field, StringComparison.OrdinalIgnoreCase));
            // True only when the slot's object step is walkable, reached, and has an object
            // chosen.
            return step != null && walked.Contains(step) && Reached(step, walked) && ObjectOf(field) != null;
        }

        private static bool Represents(SnippetExpansionPart part, WizardStep step)
        {
            switch (step.Kind)
            {
                case WizardStepKind.Object:
                    return part.Kind == SnippetPartKind.Slot
                        && string.Equals(part.Name, step.Name, StringComparison.OrdinalIgnoreCase);

                case WizardStepKind.Columns:
                    // Columns parts must also match the cycle ordinal, so only the current use of
                    // a repeated object is highlighted.
                    return part.Kind == SnippetPartKind.Cycle && part.Ordinal == step.Ordinal
                        && string.Equals(part.Name, step.Name, StringComparison.OrdinalIgnoreCase);

                default:
                    return part.Kind == SnippetPartKind.Field
                        && string.Equals(part.Name, step.Name, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The expansion with every answer given, without placeholders.</summary>
        public SnippetExpansion Final()
        {
            var input = Clone(showPlaceholders: false);
            // Unlike Preview, every answer is used whether or not its step was reached. Hidden
            // columns steps add no column choice.
            foreach (var step in _steps)
            {
                switch (step.Kind)
                {
                    case WizardStepKind.Object:
                        if (ObjectOf(step.Name) != null) input.Objects[step.Name] = ObjectOf(step.Name);
                        break;
                    case WizardStepKind.Columns:
                        if (ObjectOf(step.Name) != null && !Duplicates(step)) input.ColumnChoices[step.Key] = Selection(step);
                        break;
                    default:
                        // Fields nobody answered get their step default.
                        input.Values[step.Name] = TextOf(step);
                        break;
                }
            }
            return SnippetExpander.Expand(_template, input);
        }

        public static string KindsText(SnippetObjectKind kind)
        {
            switch (kind)
            {
                case SnippetObjectKind.Table: return StringTable.WQ();
                case SnippetObjectKind.View: return StringTable.Wq();
                case SnippetObjectKind.StoredProcedure: return StringTable.WR();
                case SnippetObjectKind.ScalarFunction: return StringTable.Wr();
                case SnippetObjectKind.TableFunction: return StringTable.WS();
                case SnippetObjectKind.ObjectWithFields: return StringTable.Ws();
                case SnippetObjectKind.ObjectWithParameters: return StringTable.WT();
                // Any kind without its own case gets a general text; the same holds in
                // KindDescription.
                default: return StringTable.Wt();
            }
        }

        public static string KindDescription(SnippetObjectKind kind)
        {
            switch (kind)
            {
                case SnippetObjectKind.Table: return StringTable.WU();
                case SnippetObjectKind.View: return StringTable.Wu();
                case SnippetObjectKind.StoredProcedure: return StringTable.WV();
                case SnippetObjectKind.ScalarFunction: return StringTable.Wv();
                case SnippetObjectKind.TableFunction: return StringTable.WW();
                case SnippetObjectKind.ObjectWithFields: return StringTable.Ww();
                case SnippetObjectKind.ObjectWithParameters: return StringTable.WX();
                default: return StringTable.Wx();
            }
        }

        public string ChipText(WizardStep step)
        {
            int number = NumberOf(step);
            switch (step.Kind)
            {
                case WizardStepKind.Object:
                    var chosen = ObjectOf(step.Name);
                    // The chosen object's name replaces the slot name only once the step is done.
                    return number + StringTable.Text311() + (chosen != null && _done.Contains(step) ? chosen.Name : step.Name);
                case WizardStepKind.Columns:
                    // Names the use out of the total only when the object is cycled more than
                    // once. Ordinal is zero-based, so one is added; for example, the second of
                    // three uses shows 2 and 3.
                    return number + StringTable.WY() + step.Name + (step.Cycles > 1 ? StringTable.LoadString616() + (step.Ordinal + 1) + StringTable.LoadString617() + step.Cycles + StringTable.Text244() : string.Empty);
                default:
                    return number + StringTable.Text311() + step.Name;
            }
        }

    }

public static class SnippetInputs
{
    /// <summary>The document's own line ending, so inserted text matches the file.</summary>
    public static string NewLineOf(string text)
    {
        // Decided by the first '\n' alone. One StringTable value is returned both for text without
        // a line break and when the first break is preceded by '\r'; the other is returned for a
        // bare '\n'. A null text never reaches the indexer.
        int index = (text ?? string.Empty).IndexOf('\n');
        if (index < 0)
        {
            return StringTable.GetString775();
        }
        return index > 0 && text[index - 1] == '\r' ? StringTable.GetString775() : StringTable.Text331();
    }

    /// <summary>Builds the expander's whole input from the editor's state:
    /// aliases, indentation, the selected text, and the variables taken from
    /// the session's connection.</summary>
    public static SnippetExpansionInput Create(Snippet snippet, TalnoTo.Contracts.ConnectionRef connection,
        string dialect, string text, int insertAt, string selection, AliasMap aliases)
    {
        // Indentation is set only for snippets marked Indented, and stays null otherwise.
        var input = new SnippetExpansionInput
        {
            Dialect = dialect,
            NewLine = NewLineOf(text),
            Indentation = snippet != null && snippet.Indented ? SnippetTrigger.IndentationOf(text, insertAt) : null,
            Selection = selection ?? string.Empty,
            Aliases = aliases,
            Variables = SnippetVariables.Basic(DateTime.Now, Environment.UserName, Environment.MachineName)
        };
        input.Variables[StringTable.mz()] = dialect ?? string.Empty;
        // These variables are set to empty here, so their keys exist even when no connection is
        // given.
        input.Variables[StringTable.mu()] = string.Empty;
        input.Variables[StringTable.mv()] = string.Empty;
        // The dialect's own default schema, so it is set outside a connection
        // as well as within one.
        input.Variables[StringTable.mX()] = DialectTraits.DefaultSchemaOf(dialect ?? string.Empty) ?? string.Empty;
        // With a connection, null names become empty strings. One variable joins the project and
        // connection names with a separator.
        if (connection != null)
        {
            input.Variables[StringTable.mR()] = connection.ServerName ?? string.Empty;
            input.Variables[StringTable.mS()] = connection.DatabaseName ?? string.Empty;
            input.Variables[StringTable.mT()] = connection.ConnectionName ?? string.Empty;
            input.Variables[StringTable.mp()] = (connection.ProjectName ?? string.Empty) + StringTable.Text246() + (connection.ConnectionName ?? string.Empty);
            input.Variables[StringTable.Na()] = connection.Environment.ToString();
            input.Variables[StringTable.my()] = connection.Type.ToString();
        }
        return input;
    }
}

}
