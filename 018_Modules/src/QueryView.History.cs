using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;
using TalnoTo.History;

namespace TalnoTo.Modules.QueryExecutor
{
    public partial class QueryView
    {
        /// <summary>The setting that saves the result sets with each history record.</summary>
        private bool SaveResults()
        {
            try { return services.Settings.Get<bool>(QuerySettings.SaveResultsDefaultKey, Connection); }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Appends the run to the history of the connection's project (its folder's "Execution Results"): the
        /// SQL, the connection, the outcome per statement, the errors and, when saving results is on, the sets.
        /// A history that cannot be written is reported in the log; the run stands.
        /// </summary>
        partial void RecordHistory(RunOutcome outcome)
        {
            ConnectionRef connection = Connection;
            if (connection == null || lastRunText == null) return;
            string folder;
            try { folder = services.Notes.GetProjectFolder(connection.ProjectId); }
            catch (Exception) { folder = null; }
            if (string.IsNullOrEmpty(folder)) return;

            DateTime end = DateTime.UtcNow;
            var record = new HistoryRecord
            {
                ProjectId = connection.ProjectId.ToString(),
                ProjectName = connection.ProjectName,
                ConnectionId = connection.ConnectionId.ToString(),
                ConnectionName = connection.ConnectionName,
                Engine = DialectId,
                Environment = connection.Environment.ToString(),
                Server = connection.ServerName,
                Database = connection.DatabaseName,
                Tab = owner.Title,
                ScriptFile = filePath,
                RunBy = runner != null && runner.RunDescription == "assistant" ? "assistant" : "user",
                StartUtc = end - outcome.Elapsed,
                EndUtc = end,
                DurationMs = (long)outcome.Elapsed.TotalMilliseconds,
                Status = outcome.Status.ToString(),
                Success = outcome.Status == RunStatus.Completed,
                RecordsRead = outcome.RowsPerSet.Sum(r => (long)r),
                RecordsAffected = outcome.Statements.Where(s => s.Affected > 0).Sum(s => s.Affected),
                GridCount = outcome.RowsPerSet.Length,
                StatementCount = outcome.Statements.Count,
                Sql = lastRunText,
                Pc = Environment.MachineName,
                User = Environment.UserName,
            };
            foreach (RunStatement s in outcome.Statements)
                record.Statements.Add(new StatementInfo { N = s.Number, FirstLine = s.FirstLine, LineCount = s.LineCount, Ok = s.Ok, DurationMs = s.DurationMs, Affected = s.Affected, Rows = s.Rows, Error = s.Error, ErrorLine = s.ErrorLine });
            // The history keeps a line of the run's SQL, 1-based (0: none); the run reports editor lines, 0-based.
            Func<int, int> historyLine = line => line >= lastRunBaseLine ? line - lastRunBaseLine + 1 : 0;
            for (int i = 0; i < outcome.ErrorTexts.Count; i++)
                record.Errors.Add(new ErrorEntry { Line = i < outcome.ErrorLines.Count ? historyLine(outcome.ErrorLines[i]) : 0, Message = outcome.ErrorTexts[i] });
            // Without a line from the provider, the line the window marked: the failed statement's first.
            if (record.Errors.Count == 0 && !string.IsNullOrEmpty(outcome.ErrorMessage) && outcome.Status != RunStatus.Completed)
                record.Errors.Add(new ErrorEntry { Line = historyLine(outcome.ErrorLine >= 0 ? outcome.ErrorLine : errorLines.DefaultIfEmpty(-1).Min()), Message = outcome.ErrorMessage });

            var sets = new List<ResultSetInput>();
            if (SaveResults())
                foreach (ResultSetData set in lastSets)
                    sets.Add(new ResultSetInput { Name = set.Name, Table = set.Table, Capped = set.Capped });

            try
            {
                HistoryStore.Open(folder).Append(record, sets);
            }
            catch (Exception ex)
            {
                try { services.Log.Warn("The run could not be added to the history: " + ex.Message); } catch (Exception) { }
            }
        }
    }
}
