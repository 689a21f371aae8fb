using System.Collections.Generic;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    // Body nodes of a parsed snippet template.

    public abstract class SnippetNode { }

    /// <summary>Literal run.</summary>
    public sealed class TextNode : SnippetNode { public string Text; }

    /// <summary>{variable} — a named variable.</summary>
    public sealed class VariableNode : SnippetNode { public string Name; }

    /// <summary>{cursor} — caret park.</summary>
    public sealed class CursorNode : SnippetNode { }

    /// <summary>{slot:...} — the picked object, optionally with an alias.</summary>
    public sealed class SlotNode : SnippetNode
    {
        /// <summary>
        /// Uses the same enum that SnapshotObjectSource.Accepts takes as its slot argument when
        /// filtering candidate objects.
        /// </summary>
        public SnippetObjectKind Kind;
        public string Name;
        /// <summary>
        /// When true, the picked object is written with an alias.
        /// </summary>
        public bool Alias;
    }

    /// <summary>{child:...} — a child of the picked object, optionally with its type.</summary>
    public sealed class ChildNode : SnippetNode { public SnippetObjectKind Kind; public string Slot; public bool Type; public bool PlainName; public string Raw; }

    /// <summary>{field:...} — free text value with an optional default.</summary>
    public sealed class TextFieldNode : SnippetNode { public string Name; public string Default; }

    /// <summary>{choice:...} — value picked from a list of options.</summary>
    public sealed class ChoiceFieldNode : SnippetNode { public string Name; public List<string> Options = new List<string>(); }

    /// <summary>{separator} — written between the instances of a cycle body.</summary>
    public sealed class SeparatorNode : SnippetNode { public List<SnippetNode> Body = new List<SnippetNode>(); }

    /// <summary>{for each:...} — repeats its body per instance of the slot's object.</summary>
    public sealed class CycleNode : SnippetNode
    {
        /// <summary>
        /// Names the slot whose picked object supplies the instances to iterate.
        /// </summary>
        public string Slot;
        public SnippetObjectKind SlotKind;
        /// <summary>
        /// Written once per instance. A SeparatorNode body goes between instances, not after the
        /// last one.
        /// </summary>
        public List<SnippetNode> Body = new List<SnippetNode>();
    }
}
