using System;

namespace TalnoTo.SchemaModel;
public sealed class SchemaChange
{
    public ChangeKind Kind { get; set; }
    /// <summary>
    /// A null ID never equals a Guid, so SchemaDiff.ForColumn never returns this change.
    /// </summary>
    public Guid? ItemId { get; set; }

    /// <summary>The thing on the original side, or null for an addition.</summary>
    public object? Before { get; set; }

    /// <summary>The thing on the edited side, or null for a removal.</summary>
    public object? After { get; set; }

    /// <summary>Set on changes that differ only in the name.</summary>
    public bool IsRenameOnly { get; set; }

    /// <summary>One line, for tests and logs.</summary>
    public string Summary { get; set; } = "";

    public override string ToString()
    {
        return Kind + " — " + Summary;
    }
}
