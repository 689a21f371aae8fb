using TalnoTo.History;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryHistoric;

/// <summary>
/// A connection row of the history filter: the row that filters on no connection, or one
/// connection.
/// </summary>
public sealed class ConnectionChoice
{
    /// <summary>The caption of the row that filters on no connection.</summary>
    public const string AnyText = "Any connection of the project";

    /// <summary>The connection's id, or null for the row that filters nothing.</summary>
    public string? Id { get; set; }

    /// <summary>The connection's name.</summary>
    public string? Name { get; set; }

    /// <summary>The environment of the connection, or null.</summary>
    public EnvironmentType? Environment { get; set; }

    /// <summary>Whether the connection has been removed.</summary>
    public bool Removed { get; set; }

    /// <summary>The row that filters on no connection.</summary>
    public bool IsAny => Id is null;

    /// <inheritdoc />
    public override string ToString()
    {
        if (IsAny)
            return AnyText;
        string caption = Name ?? Id!;
        if (Removed)
            return caption + "  (removed)";
        return Environment != null && Environment != EnvironmentType.None ? caption + "  (" + Environment + ")" : caption;
    }
}
