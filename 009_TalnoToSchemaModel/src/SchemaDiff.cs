using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.SchemaModel;
public sealed class SchemaDiff
{
    public SchemaDiff(IReadOnlyList<SchemaChange> changes)
    {
        Changes = changes;
    }

    public IReadOnlyList<SchemaChange> Changes { get; private set; }

    /// <summary>No changes at all.</summary>
    public bool IsEmpty => Changes.Count == 0;

    public bool Has(ChangeKind kind)
    {
        return Changes.Any(c => c.Kind == kind);
    }

    /// <summary>Changes of the named kinds, in order. Saves callers a
    /// <c>Changes.Where(c =&gt; kinds.Contains(c.Kind))</c>.</summary>
    public IEnumerable<SchemaChange> Of(params ChangeKind[] kinds)
    {
        // Called with no kinds, this yields nothing, not every change.
        return Changes.Where(c => kinds.Contains(c.Kind));
    }

    /// <summary>Every column change about one column, by its ID.</summary>
    public IEnumerable<SchemaChange> ForColumn(Guid id)
    {
        // Relies on ChangeKind's numeric order: every column kind must lie between ColumnAdded and
        // ColumnOptionsChanged, or ForColumn skips it.
        return Changes.Where(c => c.ItemId == id && c.Kind >= ChangeKind.ColumnAdded && c.Kind <= ChangeKind.ColumnOptionsChanged);
    }
}
