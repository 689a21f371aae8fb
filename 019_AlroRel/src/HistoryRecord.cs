/*
 * Plain data classes for one saved execution, its statements, its errors and its saved result
 * sets, written and read as JSON through Newtonsoft. Each set's Data points at a byte range in a
 * store. ResultSetInput carries a live DataTable in, and CompactResult reports before-and-after
 * counts. Collections start empty so callers can add without null checks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalnoTo.History;

/// <summary>The result of one statement.</summary>
public sealed class StatementInfo
{
    public int N { get; set; }
    public int FirstLine { get; set; }
    public int LineCount { get; set; }
    /// <summary>
    /// Starts true, so a statement counts as succeeded unless something sets it false.
    /// </summary>
    public bool Ok { get; set; } = true;
    public long DurationMs { get; set; }
    /// <summary>
    /// Defaults to -1 rather than 0, so a count never filled in stays distinct from zero rows
    /// affected.
    /// </summary>
    public long Affected { get; set; } = -1;
    public long Rows { get; set; }
    public string? Error { get; set; }
    public int ErrorLine { get; set; } = -1;
}

public sealed class ErrorEntry
{
    public int Line { get; set; }
    public string? Message { get; set; }
}

public sealed class StoreRef
{
    /// <summary>
    /// Store number, start offset and byte count of one blob. Offset is a long, while a single blob
    /// is limited to an int length.
    /// </summary>
    public int Store { get; set; }
    public long Offset { get; set; }
    public int Length { get; set; }
}

public sealed class SavedSetInfo
{
    public int Index { get; set; }
    public string? Name { get; set; }
    public List<string> Columns { get; set; } = new();
    public List<string> Types { get; set; } = new();
    public long Rows { get; set; }
    public bool Capped { get; set; }
    /// <summary>
    /// Null when the set has no stored bytes to point to.
    /// </summary>
    public StoreRef? Data { get; set; }
}

/// <summary>What is written in the history file for one execution.</summary>
public sealed class HistoryRecord
{
    /// <summary>
    /// Starts at 1 for every new record; a reader can compare it to tell record layouts apart.
    /// </summary>
    public int Schema { get; set; } = 1;

    public string? Id { get; set; }
    public DateTime SavedUtc { get; set; }
    public string? AppVersion { get; set; }
    public string? ModuleVersion { get; set; }
    public string? Pc { get; set; }
    public string? User { get; set; }

    public string? ProjectId { get; set; }
    public string? ProjectName { get; set; }
    public string? ConnectionId { get; set; }
    public string? ConnectionName { get; set; }
    public string? SelectionPath { get; set; }
    public string? Engine { get; set; }
    public string? Environment { get; set; }
    public string? Server { get; set; }
    public string? Database { get; set; }

    public string? Tab { get; set; }
    public string? ScriptFile { get; set; }
    /// <summary>
    /// New records default to the text "user" until the caller sets who ran them.
    /// </summary>
    public string RunBy { get; set; } = "user";
    public DateTime StartUtc { get; set; }
    public DateTime EndUtc { get; set; }
    public long DurationMs { get; set; }
    public string? Status { get; set; }
    public bool Success { get; set; }
    public long RecordsRead { get; set; }
    public long RecordsAffected { get; set; }
    public int GridCount { get; set; }
    public int StatementCount { get; set; }
    public List<StatementInfo> Statements { get; set; } = new();
    public List<ErrorEntry> Errors { get; set; } = new();

    public string? Sql { get; set; }
    public string? SqlHash { get; set; }

    public List<SavedSetInfo> Sets { get; set; } = new();
    public string? Note { get; set; }
    public bool Starred { get; set; }
    public List<string> Tags { get; set; } = new();

    /// <summary>
    /// Computed from the lists and not written to JSON; the null-conditional returns 0 if
    /// deserialization left a list null.
    /// </summary>
    [JsonIgnore] public int ResultsSaved => Sets?.Count ?? 0;
    [JsonIgnore] public int ErrorCount => Errors?.Count ?? 0;
}

public sealed class ResultSetInput
{
    public string? Name { get; set; }
    /// <summary>
    /// Only an input to saving; it is not part of the serialized record.
    /// </summary>
    public System.Data.DataTable Table { get; set; } = null!;
    public bool Capped { get; set; }
}

public sealed class CompactResult
{
    /// <summary>
    /// Kept and removed record counts sit beside byte and store totals taken before and after the
    /// run.
    /// </summary>
    public int RecordsKept { get; set; }
    public int RecordsRemoved { get; set; }
    public long BytesBefore { get; set; }
    public long BytesAfter { get; set; }
    public int StoresBefore { get; set; }
    public int StoresAfter { get; set; }
}
