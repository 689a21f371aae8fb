using DevExpress.Utils.Svg;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// What activating an entry actually does. Only one of the target fields matters per Kind.
    /// </summary>
    public enum EntryActionKind
    {
        /// <summary>Open a new module document.</summary>
        OpenDocument,

        /// <summary>Run a registered shell command by id.</summary>
        Command, RunCommand = Command,

        /// <summary>Hand an intent to the dispatcher.</summary>
        Intent
    }

    /// <summary>
    /// One activation behind an entry: a row of a drop-down's menu, or the whole entry when it
    /// is a plain button. Exactly one target field is meaningful per Kind.
    /// </summary>
    public sealed class EntryAction
    {
        public EntryActionKind Kind { get; set; }

        /// <summary>
        /// The arguments a newly opened document is given, for Kind == OpenDocument. Null
        /// opens a document with no arguments at all.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, object> OpenArguments { get; set; }

        /// <summary>Kind == Command: the id of a command the module registers (<see cref="ModuleCommand"/>).</summary>
        public string CommandId { get; set; }

        /// <summary>Kind == Intent: what to hand the dispatcher.</summary>
        public Intent Intent { get; set; }

        public static EntryAction Open()
        {
            return new EntryAction { Kind = EntryActionKind.OpenDocument };
        }

        public static EntryAction Command(string commandId)
        {
            return new EntryAction { Kind = EntryActionKind.Command, CommandId = commandId };
        }
    }

    /// <summary>One row of a drop-down menu, or a separator between rows.</summary>
    public sealed class EntryItem
    {
        public string Text { get; set; }
        public SvgImage Icon { get; set; }
        public string Tooltip { get; set; }
        public EntryAction Action { get; set; }

        /// <summary>True when this item is a line in the menu rather than a row of it.</summary>
        public bool IsSeparator { get; set; }

        /// <summary>Nested rows, drawn as a submenu.</summary>
        public System.Collections.Generic.IList<EntryItem> Items { get; set; }

        public static EntryItem Separator()
        {
            return new EntryItem { IsSeparator = true };
        }
    }

    /// <summary>One entry a module places in the shell.</summary>
    public sealed class ShellEntryDescriptor
    {
        public string Id { get; set; }
        public ShellLocation Location { get; set; }
        public EntryPresentation Presentation { get; set; }
        public EntryAlignment Alignment { get; set; }
        public int Order { get; set; }
        public string Text { get; set; }
        public SvgImage Icon { get; set; }
        public string Tooltip { get; set; }
        public EntryAction Action { get; set; }
        public System.Collections.Generic.IList<EntryItem> Items { get; set; }
        public EntryVisibility Visibility { get; set; }
        public System.Func<bool> IsVisible { get; set; }
        public System.Func<bool> IsEnabled { get; set; }
        public System.Func<string> GetLabelText { get; set; }
        public EntryDisplayMode Display { get; set; } = EntryDisplayMode.TextAndIcon;
    }

    /// <summary>How a shell entry is drawn: a button, a button with a drop-down arrow, or a label.</summary>
    public enum EntryPresentation { LargeButton = Button, MenuItem = Button, MostRecentyUsedChild = Button, CollapsibleEntries = Button, Button = 0, Single = Button, DropDown, Menu = DropDown, Label }

    /// <summary>Whether an entry addresses the focused window or the application as a whole.</summary>
    public enum EntryVisibility
    {
        /// <summary>Draw whenever an owner module is there at all.</summary>
        Always,

        /// <summary>Only while the focused module window is this one.</summary>
        WhenModuleFocused
    }

    /// <summary>
    /// How much of an entry to draw: text, icon, or both.
    /// </summary>
    public enum EntryDisplayMode { TextOnly, Text = TextOnly, IconOnly, Icon = IconOnly, TextAndIcon }

    /// <summary>
    /// How an entry packs into its group.
    /// </summary>
    public enum EntryAlignment
    {
        /// <summary>From the left, with the group's other left-packed entries.</summary>
        Left,

        /// <summary>From the right.</summary>
        Right
    }
}
