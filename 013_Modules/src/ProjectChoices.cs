using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;
using TalnoTo.History;
using static TalnoTo.Modules.QueryHistoric.LocalizationStringsModuleQueryHistoric;

namespace TalnoTo.Modules.QueryHistoric;

/// <summary>
/// Pure helpers over the by-project picker data — the dropdown options and the initial pick — kept free of
/// controls so the narrowing is unit-testable.
/// </summary>
public static class ProjectChoices
{
    /// <summary>
    /// Distinct projects the connections are grouped under — id, with its name (the first non-empty project
    /// name among its connections, falling back to the id), sorted by name; a connection with no recorded
    /// project is left out.
    /// </summary>
    public static List<ProjectChoice> Projects(IEnumerable<ConnectionRef> connections)
    {
        // A null sequence reads as empty, and null entries are dropped. Guid.Empty marks a
        // connection with no recorded project, so it never forms a group. A project whose
        // connections all lack a name is shown by its id text.
        return (connections ?? Array.Empty<ConnectionRef>())
            .Where(c => c != null && c.ProjectId != Guid.Empty)
            .GroupBy(c => c.ProjectId)
            .Select(g => new ProjectChoice
            {
                Id = g.Key,
                Name = g.Select(c => c.ProjectName).FirstOrDefault(n => !string.IsNullOrEmpty(n)) ?? g.Key.ToString()
            })
            .OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// The project to show first — the active connection's when it is in the dropdown (so the viewer opens on
    /// your current project's runs), otherwise the first in it.
    /// </summary>
    public static ProjectChoice Initial(IList<ProjectChoice> projects, ConnectionRef active)
    {
        if (projects == null || projects.Count == 0)
        {
            return null;
        }

        if (active != null)
        {
            // The first entry with the active connection's project id wins. A list built by
            // Projects never holds Guid.Empty, so an active connection with no project falls
            // through to the first entry.
            var match = projects.FirstOrDefault(p => p.Id == active.ProjectId);
            if (match != null)
            {
                return match;
            }
        }

        return projects[0];
    }

    /// <summary>
    /// The Source dropdown for a picked project — "All connections", then the eZ-SQL+ connections in that project
    /// (from <paramref name="connections"/>), then any connection facet in the loaded history that is not already
    /// listed (<see cref="ConnectionChoice.Removed"/>). Ids are matched case-insensitively.
    /// </summary>
    public static List<ConnectionChoice> Connections(IEnumerable<ConnectionRef> connections, Guid projectId, HistoryFacets facets)
    {
        // The default choice stands for "All connections" and always stays at index 0, ahead of
        // the sorted connections.
        var choices = new List<ConnectionChoice> { new ConnectionChoice() };
        foreach (var c in (connections ?? Array.Empty<ConnectionRef>())
            .Where(c => c != null && c.ProjectId == projectId)
            .OrderBy(c => c.ConnectionName, StringComparer.CurrentCultureIgnoreCase)
            .ToList())
        {
            // The "D" form is the hyphenated lowercase guid text. The facet check below ignores
            // case, so an uppercase facet id still counts as a duplicate.
            choices.Add(new ConnectionChoice { Id = c.ConnectionId.ToString("D"), Name = c.ConnectionName, Environment = c.Environment });
        }

        if (facets != null)
        {
            foreach (var fc in facets.Connections)
            {
                // The list grows inside this loop, so a facet id repeated in the history is added
                // only once.
                if (string.IsNullOrEmpty(fc.Id) || choices.Any(c => string.Equals(c.Id, fc.Id, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                choices.Add(new ConnectionChoice { Id = fc.Id, Name = fc.Name, Removed = true });
            }
        }

        return choices;
    }

    /// <summary>
    /// The registered eZ-SQL+ connection a history record was recorded on — matched to its
    /// <see cref="HistoryRecord.ConnectionId"/> (a guid as text); null when the record carries none, its id is
    /// not a guid, or no registered connection matches it (so the caller can say so).
    /// </summary>
    public static ConnectionRef RerunTarget(HistoryRecord record, IEnumerable<ConnectionRef> connections)
    {
        if (record == null || string.IsNullOrEmpty(record.ConnectionId))
        {
            return null;
        }

        // An id that is not guid text gives null instead of throwing, the same as an unregistered
        // connection.
        if (!Guid.TryParse(record.ConnectionId, out var id))
        {
            return null;
        }

        return (connections ?? Array.Empty<ConnectionRef>()).FirstOrDefault(c => c != null && c.ConnectionId == id);
    }

    /// <summary>
    /// Known engine constants get display names, and Sqlite shows its own constant. Any other value
    /// passes through unchanged, and null becomes an empty string.
    /// </summary>
    public static string EngineName(string engine) => engine switch
    {
        Oracle => "Oracle",
        SqlServer => "SQL Server",
        PostgreSql => "PostgreSQL",
        MySql => "MySQL",
        Sqlite => Sqlite,
        _ => engine ?? string.Empty
    };
}
