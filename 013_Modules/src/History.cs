using System;
using System.Collections.Generic;
using System.Globalization;
using TalnoTo.History;

namespace TalnoTo.Modules.QueryHistoric;

/// <summary>
/// A row of an execution's detail card: up to four captions and their values, in field order.
/// </summary>
public sealed class ExecutionDataRow
{
    /// <summary>The caption.</summary>
    public string? Caption1 { get; set; }
    /// <summary>The value.</summary>
    public string? Value1 { get; set; }
    /// <summary>The caption.</summary>
    public string? Caption2 { get; set; }
    /// <summary>The value.</summary>
    public string? Value2 { get; set; }
    /// <summary>The caption.</summary>
    public string? Caption3 { get; set; }
    /// <summary>The value.</summary>
    public string? Value3 { get; set; }
    /// <summary>The caption.</summary>
    public string? Caption4 { get; set; }
    /// <summary>The value.</summary>
    public string? Value4 { get; set; }
}

/// <summary>
/// What an execution's detail card shows: one field per pair, the caption and the value, in the
/// order of the recorded execution.
/// </summary>
public static class ExecutionData
{
    /// <summary>
    /// The recorded execution as its detail card's captions and values.
    /// Missing values become empty texts.
    /// </summary>
    public static List<KeyValuePair<string, string>> Fields(HistoryRecord r)
    {
        List<KeyValuePair<string, string>> rows = new();
        void add(string caption, string? value) => rows.Add(new KeyValuePair<string, string>(caption, value ?? string.Empty));
        // The order of these calls is the card's reading order: each run of four fields fills one
        // row, left to right.
        add("File", r.SelectionPath);
        add("Kind", r.ConnectionName);
        add("Server", r.Server);
        add("Database", r.Database);
        add("Engine", ProjectChoices.EngineName(r.Engine));
        add("Environment", r.Environment);
        add("Result", r.Status);
        // An empty or missing launcher is shown as "Console".
        add("Launched", string.IsNullOrEmpty(r.RunBy) ? "Console" : r.RunBy);
        // Forces the stored value to UTC, so a time read back as Local or Unspecified is still
        // shifted to local time.
        Func<DateTime, string> local = b => DateTime.SpecifyKind(b, DateTimeKind.Utc)
            .ToLocalTime()
            .ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.CurrentCulture);
        // Groups digits by the current culture, e.g. 1234567 becomes "1,234,567" in en-US.
        Func<long, string> thousands = b => b.ToString("N0", CultureInfo.CurrentCulture);
        add("Start", local(r.StartUtc));
        add("End", local(r.EndUtc));
        add("Lapse", thousands(r.DurationMs) + " ms");
        add("Read", thousands(r.RecordsRead));
        add("Affected", thousands(r.RecordsAffected));
        add("Statements", thousands(r.StatementCount));
        add("Grids", thousands(r.GridCount));
        add("Errors", thousands(r.ErrorCount));
        // The separator is always shown, even when the machine, the user or both are empty.
        add("Machine", (r.Pc ?? string.Empty) + " • " + (r.User ?? string.Empty));
        add("Tab", string.IsNullOrEmpty(r.ScriptFile) ? r.Tab : r.Tab + " • " + r.ScriptFile);
        add("Program version", r.AppVersion);
        add("Saved", local(r.SavedUtc));
        return rows;
    }

    /// <summary>The fields of a recorded execution, four to a row; none when there is no record.</summary>
    public static List<ExecutionDataRow> Rows(HistoryRecord? record)
    {
        List<ExecutionDataRow> rows = new();
        if (record is null)
        {
            return rows;
        }

        List<KeyValuePair<string, string>> fields = Fields(record);
        // Twenty fields make five full rows; a twenty-first would start a sixth row holding only
        // Caption1.
        for (int i = 0; i < fields.Count; i += 4)
        {
            ExecutionDataRow row = new()
            {
                Caption1 = fields[i].Key,
                Value1 = fields[i].Value,
            };
            // In a short last row, the unused captions and values stay null.
            if (i + 1 < fields.Count)
            {
                row.Caption2 = fields[i + 1].Key;
                row.Value2 = fields[i + 1].Value;
            }
            if (i + 2 < fields.Count)
            {
                row.Caption3 = fields[i + 2].Key;
                row.Value3 = fields[i + 2].Value;
            }
            if (i + 3 < fields.Count)
            {
                row.Caption4 = fields[i + 3].Key;
                row.Value4 = fields[i + 3].Value;
            }
            rows.Add(row);
        }
        return rows;
    }
}
