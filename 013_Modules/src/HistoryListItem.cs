using System;
using System.Globalization;
using TalnoTo.History;

namespace TalnoTo.Modules.QueryHistoric;

/// <summary>
/// One execution in the history list: its number, its record and what the list shows of it.
/// </summary>
public sealed class HistoryListItem
{
    /// <summary>The cached value of <see cref="Name"/>.</summary>
    private string? name;

    /// <summary>Takes the number and the record from a history row.</summary>
    public HistoryListItem(HistoryRow row)
    {
        Number = row.Number;
        Record = row.Record;
    }

    /// <summary>The recorded execution.</summary>
    public TalnoTo.History.HistoryRecord Record { get; private set; }

    /// <summary>The number of the execution.</summary>
    public int Number { get; private set; }

    /// <summary>When it ran, local clock.</summary>
    public DateTime Execution => DateTime.SpecifyKind(Record.StartUtc, DateTimeKind.Utc).ToLocalTime();

    /// <summary>The name shown for the execution.</summary>
    public string Name => name ??= TalnoTo.History.HistoryText.NameOf(Record);

    /// <summary>The connection it was run through.</summary>
    public string? Connection => Record.ConnectionName;
    /// <summary>The instance.</summary>
    public string? Server => Record.Server;
    /// <summary>The database.</summary>
    public string? Db => Record.Database;
    /// <summary>The engine.</summary>
    public string Engine => ProjectChoices.EngineName(Record.Engine);
    /// <summary>The environment.</summary>
    public string? Environment => Record.Environment;
    /// <summary>Whether it did not error.</summary>
    public bool Correct => Record.Success;
    /// <summary>How long it took, milliseconds.</summary>
    public long Lapse => Record.DurationMs;
    /// <summary>The records read.</summary>
    public long Read => Record.RecordsRead;
    /// <summary>The records affected.</summary>
    public long Affected => Record.RecordsAffected;
    /// <summary>The grids it produced.</summary>
    public int Grids => Record.GridCount;
    /// <summary>The statements it had.</summary>
    public int Statements => Record.StatementCount;
    /// <summary>The machine.</summary>
    public string? Machine => Record.Pc;
    /// <summary>The Windows user.</summary>
    public string? User => Record.User;
    /// <summary>Who ran it; the console when not recorded.</summary>
    public string RunBy => string.IsNullOrEmpty(Record.RunBy) ? "Console" : Record.RunBy;

    /// <summary>The results it kept, 0 when it kept none.</summary>
    public int SavedResults => Record.ResultsSaved;

    /// <summary>Starred.</summary>
    public bool Starred => Record.Starred;
    /// <summary>The tab it was run from.</summary>
    public string Tab => string.IsNullOrEmpty(Record.ScriptFile) ? Record.Tab : Record.Tab + " • " + Record.ScriptFile;
    /// <summary>The version of the program.</summary>
    public string AppVersion => Record.AppVersion;
    /// <summary>The tags, joined into one text.</summary>
    public string Tags => Record.Tags is null ? string.Empty : string.Join(" ", Record.Tags);
    /// <summary>The note put on it.</summary>
    public string? Note => Record.Note;

    /// <inheritdoc />
    public override string ToString() => Number.ToString(CultureInfo.InvariantCulture) + " – " + Name;
}
