using System;

namespace TalnoTo.Modules.QueryHistoric;

/// <summary>
/// A project row of the history filter.
/// </summary>
public sealed class ProjectChoice
{
    /// <summary>The project id.</summary>
    public Guid Id { get; set; }

    /// <summary>The project name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <inheritdoc />
    public override string ToString() => Name;
}
