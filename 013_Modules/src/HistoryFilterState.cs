using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.History;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryHistoric;

/// <summary>
/// The filter of the query history: date range, text, column filters, the starred and saved
/// results pills and the tags. Pure so the behaviour is testable.
/// </summary>
public sealed class HistoryFilterState
{
    /// <summary>The text to search for.</summary>
    public string? Text { get; set; }

    /// <summary>Today, the last 7 days, the last 30 days or a custom range.</summary>
    public DateRange Range { get; set; } = DateRange.Last30Days;

    /// <summary>The range the pill shows when nothing else is set.</summary>
    public DateRange DefaultRange { get; set; } = DateRange.Last30Days;

    /// <summary>
    /// A run-by value the rows must not have, or null.
    /// </summary>
    public string? ExcludeRunBy { get; set; }

    /// <summary>The start of a custom range, local time, shown inclusive.</summary>
    public DateTime? CustomFrom { get; set; }
    /// <summary>The end of a custom range, local time, shown inclusive.</summary>
    public DateTime? CustomTo { get; set; }

    /// <summary>The status to narrow to.</summary>
    public string? Status { get; set; }

    /// <summary>The machine column.</summary>
    public string? Machine { get; set; }

    /// <summary>The Windows user column.</summary>
    public string? User { get; set; }

    /// <summary>The run-by column.</summary>
    public string? RunBy { get; set; }

    /// <summary>The environment column.</summary>
    public string? Environment { get; set; }

    /// <summary>Only rows that kept a results file.</summary>
    public bool SavedResultsOnly { get; set; }

    /// <summary>Only starred rows.</summary>
    public bool StarredOnly { get; set; }

    /// <summary>The tags to narrow to.</summary>
    public List<string> Tags { get; set; } = new();

    /// <summary>The connection to narrow to, or null for any.</summary>
    public string? ConnectionId { get; set; }

    /// <summary>True when no narrowing is set.</summary>
    public bool IsDefault =>
        string.IsNullOrEmpty(Text) && Range == DefaultRange && string.IsNullOrEmpty(Status)
        && string.IsNullOrEmpty(Machine) && string.IsNullOrEmpty(User)
        && string.IsNullOrEmpty(RunBy) && string.IsNullOrEmpty(Environment)
        && !SavedResultsOnly && !StarredOnly && (Tags is null || Tags.Count == 0);

    /// <summary>
    /// Builds the query, with the dates turned to UTC. <paramref name="nowLocal"/> is the
    /// local wall clock, and <paramref name="toUtc"/> reads it in the zone it was measured.
    /// </summary>
    public HistoryQuery ToQuery(DateTime nowLocal, Func<DateTime, DateTime> toUtc)
    {
        var query = new HistoryQuery
        {
            Text = string.IsNullOrEmpty(Text) ? null : Text,
            Status = Narrow(Status),
            Machine = Narrow(Machine),
            User = Narrow(User),
            RunBy = Narrow(RunBy),
            Environment = Narrow(Environment),
            ExcludeRunBy = Narrow(ExcludeRunBy),
            ConnectionId = Narrow(ConnectionId),
            HasSavedResults = SavedResultsOnly ? true : null,
            Starred = StarredOnly ? true : null,
            Tags = (Tags ?? new List<string>()).Where(t => !string.IsNullOrWhiteSpace(t)).ToList(),
            SortBy = HistorySortColumn.Start,
            Descending = true,
        };

        DateTime localToday = DateTime.SpecifyKind(nowLocal.Date, DateTimeKind.Unspecified);
        switch (Range)
        {
            case DateRange.Today:
                query.FromUtc = toUtc(localToday);
                break;
            case DateRange.Last7Days:
                query.FromUtc = toUtc(localToday.AddDays(-6));
                break;
            case DateRange.Last30Days:
                query.FromUtc = toUtc(localToday.AddDays(-29));
                break;
            case DateRange.Custom:
                // Both ends are inclusive, so the end is the chosen day through its last
                // minute: the next day, midnight, is handed to the store as an exclusive end.
                if (CustomFrom is DateTime from)
                    query.FromUtc = toUtc(DateTime.SpecifyKind(from.Date, DateTimeKind.Unspecified));
                if (CustomTo is DateTime to)
                    query.ToUtc = toUtc(DateTime.SpecifyKind(to.Date.AddDays(1), DateTimeKind.Unspecified));
                break;
        }

        return query;
    }

    private static string? Narrow(string? e)
        => string.IsNullOrWhiteSpace(e) ? null : e;

    /// <summary>The caption of a range on the pill.</summary>
    public static string RangeText(DateRange range) => range switch
    {
        DateRange.Today => "Today",
        DateRange.Last7Days => "7 days",
        DateRange.Last30Days => "30 days",
        DateRange.Custom => "Custom",
        DateRange.AllTime => "All time",
        _ => "Last 30 days",
    };

    /// <summary>The range of a pill caption.</summary>
    public static DateRange RangeOf(string? text)
    {
        foreach (DateRange r in Enum.GetValues(typeof(DateRange)))
            if (RangeText(r) == text)
                return r;
        return DateRange.Last30Days;
    }
}
