using App.Strings;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace TalnoTo.Modules.QueryExecutor;

/// <summary>One grid row of the virtual foreign key map dialog.</summary>
public sealed class LinkRow
{
    /// <summary>
    /// Must be assigned before any other property is read, since every getter dereferences it.
    /// </summary>
    public VirtualForeignKey Key { get; set; } = null!;

    public string FromTable => Key.FromTable;

    public string FromColumns => string.Join(StringTable.Text191(), Key.FromColumns);

    public string ToTable => Key.ToTable;

    public string ToColumns => string.Join(StringTable.Text191(), Key.ToColumns);
}
