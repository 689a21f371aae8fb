using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    public partial class QueryView
    {
        /// <summary>How long a run started by the assistant may take.</summary>
        public static readonly TimeSpan AssistantTimeout = TimeSpan.FromMinutes(2);

        private QueryRunner runner;
        private QuerySession session;
        private bool running;
        private bool planning;
        private readonly Stopwatch runClock = new Stopwatch();
        private RunOutcome lastOutcome;
        private string lastRunText;
        private int lastRunBaseLine;
        private string selectionSummary;
        private readonly List<int> errorLines = new List<int>();
        private readonly List<ResultSetData> lastSets = new List<ResultSetData>();

        /// <summary>True while a run or a plan request is in progress: the locked commands are off.</summary>
        public bool IsLocked
        {
            get { return running || planning; }
        }

        public bool RunEnabled
        {
            get { return !IsLocked && Connection != null && editor.TextLength > 0; }
        }

        public bool StopEnabled
        {
            get { return running; }
        }

        public bool PlanEnabled
        {
            get { return RunEnabled; }
        }

        /// <summary>The outcome of the last run; null before the first.</summary>
        public RunOutcome LastOutcome
        {
            get { return lastOutcome; }
        }

        /// <summary>Raised on the UI thread when a run ended.</summary>
        public event EventHandler<RunOutcome> RunFinished;

        /// <summary>F5: runs the selection, or the whole script when nothing is selected.</summary>
        public void RequestRun()
        {
            if (HasSelection)
            {
                EditorSelection selection = editor.Selection;
                StartRun(selection.Start, selection.End, "selection");
            }
            else
            {
                RunCurrent();
            }
        }

        /// <summary>Runs the whole text of the window; before the window is shown, once it is (after the text it is given).</summary>
        public void RunCurrent()
        {
            if (!IsHandleCreated)
            {
                Post(RunCurrent);
                return;
            }
            StartRun(0, editor.TextLength, null);
        }

        /// <summary>Runs the range the mode names around the caret: the statement, up to or from the cursor.</summary>
        public void StartRunRange(RunMode mode)
        {
            RunRange range = FindRange(mode);
            if (range == null || range.Length <= 0)
            {
                services.Ui.ShowToast(mode == RunMode.Current ? "There is no statement at the cursor." : "There is nothing to run.");
                return;
            }
            StartRun(range.Start, range.End, mode == RunMode.Current ? "statement at the cursor" : mode == RunMode.UpToCursor ? "up to the cursor" : "from the cursor");
        }

        /// <summary>The text a run of the mode would execute; null when there is none.</summary>
        public string TextOfRunRange(RunMode mode)
        {
            RunRange range = FindRange(mode);
            return range == null || range.Length <= 0 ? null : editor.GetText(range.Start, range.Length);
        }

        private RunRange FindRange(RunMode mode)
        {
            IScriptAnalysis analysis = services.Analysis.Create(DialectId, editor.Text);
            return RunRanges.Find(analysis, mode, editor.CaretPosition);
        }

        /// <summary>Starts running the text between the positions; false when the run cannot start.</summary>
        private bool StartRun(int start, int end, string description, Action<QueryRunner> prepare = null)
        {
            ConnectionRef connection = Connection;
            if (connection == null)
            {
                services.Ui.ShowMessage("Choose a connection for this query window first.", MessageKind.Warning);
                return false;
            }
            if (IsLocked) return false;
            string text = editor.GetText(start, end - start);
            if (RunRanges.IsBlankOrComment(text))
            {
                services.Ui.ShowToast("There is nothing to run.");
                return false;
            }
            int baseLine = editor.GetLineFromPosition(start);

            if (prepare == null && !ConfirmDangerous(text, baseLine)) return false;
            if (prepare == null && UppercaseKeywordsOnRun())
            {
                // The keywords of the run range are written in upper case first (the range keeps its length).
                EditorSelection kept = editor.Selection;
                editor.Select(start, end - start);
                ChangeKeywordCase(true);
                editor.Select(kept.Start, kept.End - kept.Start);
                text = editor.GetText(start, end - start);
            }

            var run = new QueryRunner(services.Database, services.Analysis, connection)
            {
                MaxRows = MaxRows(),
                RunDescription = description,
                Session = KeepConnection() ? (session ?? (session = new QuerySession())) : null,
            };
            prepare?.Invoke(run);
            runner = run;

            ClearErrorMarks();
            ClearResultTabs();
            messages.Items.Clear();
            lastSets.Clear();
            lastOutcome = null;
            lastRunText = text;
            lastRunBaseLine = baseLine;
            running = true;
            runClock.Restart();
            ShowResultsArea();
            resultTabs.SelectedTab = messagesTab;

            run.MessageAdded += message => UiPost(() => AddMessage(message));
            run.ResultReady += set => UiPost(() => AddResult(set));
            run.Finished += outcome => UiPost(() => OnFinished(run, outcome));
            UpdateStatus();
            run.Start(text, baseLine);
            return true;
        }

        /// <summary>Hands a runner event to the UI thread (queued until the window is shown); dropped once the window is gone.</summary>
        private void UiPost(Action action)
        {
            try { Post(action); }
            catch (Exception) { }
        }

        private int MaxRows()
        {
            try { return QuerySettings.EffectiveMaxRows(services.Settings.Get<int>(QuerySettings.MaxRowsSetting, Connection)); }
            catch (Exception) { return QuerySettings.MaxRowsInGrid; }
        }

        private bool UppercaseKeywordsOnRun()
        {
            try { return services.Settings.Get<bool>(QuerySettings.UppercaseKeywordsOnRun, Connection); }
            catch (Exception) { return false; }
        }

        private bool KeepConnection()
        {
            try { return services.Settings.Get<string>(QuerySettings.ConnectionLifetimeKey, Connection) == QuerySettings.LifetimeKeep; }
            catch (Exception) { return false; }
        }

        /// <summary>Asks before statements that change every row of a table (UPDATE/DELETE without WHERE and the like).</summary>
        private bool ConfirmDangerous(string text, int baseLine)
        {
            bool warn = true;
            try { warn = services.Settings.Get<bool>(QuerySettings.DangerousExecutionWarning, Connection); } catch (Exception) { }
            if (!warn) return true;
            List<DangerousStatement> found;
            try { found = DangerousStatements.Find(services.Analysis.Create(DialectId, text)); }
            catch (Exception) { return true; }
            if (found == null || found.Count == 0) return true;
            return MessageBox.Show(FindForm(), DangerousStatements.Message(found, baseLine), owner.Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }

        private void AddResult(ResultSetData set)
        {
            lastSets.Add(set);
            var grid = new ResultGrid();
            grid.SourceSql = set.Sql;
            grid.Bind(set.Table, GridOptions());
            grid.GenerateScriptRequested += OnGenerateScript;
            grid.SelectionSummaryChanged += (s, summary) => { selectionSummary = SummaryText(summary); UpdateStatus(); };
            var taken = resultTabs.Tabs.Select(t => t.Text).ToList();
            string name = ResultNaming.Unique(set.Name ?? ("Result " + (set.Index + 1).ToString(CultureInfo.InvariantCulture)), taken);
            var tab = resultTabs.Add(new ResultTab { Key = "result" + set.Index.ToString(CultureInfo.InvariantCulture), Text = name + " (" + set.Rows.ToString(CultureInfo.InvariantCulture) + (set.Capped ? "+" : string.Empty) + ")", Tag = grid });
            if (resultTabs.SelectedTab == messagesTab && lastSets.Count == 1)
                resultTabs.SelectedTab = tab;
        }

        private ResultGridOptions GridOptions()
        {
            var options = new ResultGridOptions();
            try { options.FriendlyNames = services.Settings.Get<bool>(QuerySettings.FriendlyColumnNames, Connection); } catch (Exception) { }
            try { options.CopyWithHeaders = services.Settings.Get<bool>(QuerySettings.GridCopyWithHeaders, Connection); } catch (Exception) { }
            try { options.BestFit = services.Settings.Get<bool>(QuerySettings.BestFitColumns, Connection); } catch (Exception) { }
            return options;
        }

        private static string SummaryText(SelectionSummary summary)
        {
            if (summary == null || summary.Cells <= 1) return null;
            string text = summary.Cells.ToString(CultureInfo.InvariantCulture) + " cells";
            if (summary.Sum.HasValue) text += ", sum " + summary.Sum.Value.ToString(CultureInfo.InvariantCulture);
            if (summary.Column != null) text += " (" + summary.Column + ")";
            return text;
        }

        private void ClearResultTabs()
        {
            foreach (var tab in resultTabs.Tabs.ToList())
            {
                if (tab == messagesTab || tab.Locked) continue;
                resultTabs.Remove(tab);
                (tab.Tag as Control)?.Dispose();
            }
        }

        private void OnFinished(QueryRunner run, RunOutcome outcome)
        {
            if (!ReferenceEquals(run, runner)) return;
            running = false;
            runClock.Stop();
            lastOutcome = outcome;
            errorLines.Clear();
            foreach (int line in outcome.ErrorLines.Distinct().OrderBy(l => l)) errorLines.Add(line);
            if (outcome.ErrorLine >= 0 && !errorLines.Contains(outcome.ErrorLine)) errorLines.Add(outcome.ErrorLine);
            // An error the provider gave no line for marks the line the failed statement starts on.
            IReadOnlyList<ScriptBatch> batches = null;
            foreach (RunStatement failed in outcome.Statements.Where(st => !st.Ok && st.ErrorLine < 0))
            {
                if (batches == null) batches = services.Analysis.Create(DialectId, lastRunText).Batches;
                ScriptBatch batch = batches.FirstOrDefault(b => !b.IsEmpty && b.FirstLine + lastRunBaseLine == failed.FirstLine && b.LineCount == failed.LineCount);
                if (batch == null) continue;
                int position = batch.Start;
                while (position < batch.ContentEnd && char.IsWhiteSpace(lastRunText[position])) position++;
                int line = lastRunBaseLine + RunRanges.LineOf(lastRunText, position);
                if (!errorLines.Contains(line)) errorLines.Add(line);
            }
            foreach (int line in errorLines)
            {
                try { editor.SetMarker(line, EditorMarkerKind.Error); } catch (Exception) { }
            }
            if (outcome.Status == RunStatus.Failed || outcome.Status == RunStatus.Refused)
                resultTabs.SelectedTab = messagesTab;
            RecordHistory(outcome);
            UpdateStatus();
            RunFinished?.Invoke(this, outcome);
            RaiseAssistantContext();
        }

        /// <summary>Records the run in the project's execution history (QueryView.History.cs).</summary>
        partial void RecordHistory(RunOutcome outcome);

        private static string RowsText(RunOutcome outcome)
        {
            if (outcome.RowsPerSet.Length == 0) return null;
            return string.Join(" / ", outcome.RowsPerSet.Select(r => r.ToString(CultureInfo.InvariantCulture))) + (outcome.Capped ? "+" : string.Empty) + " rows";
        }

        private void ClearErrorMarks()
        {
            if (errorLines.Count == 0) return;
            errorLines.Clear();
            try { editor.ClearMarkers(EditorMarkerKind.Error); } catch (Exception) { }
        }

        /// <summary>Shift+F5: asks the server to cancel the running statement.</summary>
        public void RequestStop()
        {
            runner?.Stop();
        }

        /// <summary>Ctrl+F5: ends the run at once, closing its connection.</summary>
        public void RequestForceStop()
        {
            runner?.ForceStop();
        }

        /// <summary>Moves the caret to the next (or previous) line the last run reported an error on.</summary>
        public void GoToError(bool next)
        {
            if (errorLines.Count == 0) return;
            int current = editor.CaretLine - 1;
            int target = next
                ? errorLines.Where(l => l > current).DefaultIfEmpty(errorLines.Min()).Min()
                : errorLines.Where(l => l < current).DefaultIfEmpty(errorLines.Max()).Max();
            editor.GoToLine(target);
        }

        // ---- estimated plan -------------------------------------------------

        /// <summary>Ctrl+Alt+L: asks the provider for the estimated plan of the selection or the script and shows it.</summary>
        public async void ShowEstimatedPlan()
        {
            ConnectionRef connection = Connection;
            if (connection == null || IsLocked) return;
            string sql = HasSelection ? editor.SelectedText : editor.Text;
            if (RunRanges.IsBlankOrComment(sql)) return;
            planning = true;
            RaiseStatus();
            ShowResultsArea();
            try
            {
                ExecutionPlan plan = await services.Database.GetEstimatedPlanAsync(connection, sql, CancellationToken.None);
                ShowPlan(plan);
            }
            catch (Exception ex)
            {
                AddMessage(new RunMessage { Time = DateTime.Now, Kind = RunMessageKind.Error, Text = "Estimated plan: " + ex.Message });
                resultTabs.SelectedTab = messagesTab;
            }
            finally
            {
                planning = false;
                RaiseStatus();
            }
        }

        private void ShowPlan(ExecutionPlan plan)
        {
            var text = new StringBuilder();
            if (plan == null)
            {
                text.Append("The provider gave no plan.");
            }
            else
            {
                if (!string.IsNullOrEmpty(plan.Engine)) text.Append(plan.Engine).Append("\r\n");
                if (!string.IsNullOrEmpty(plan.CostUnit)) text.Append("Cost: ").Append(plan.CostUnit).Append("\r\n");
                if (plan.StatementCount > 1) text.Append("The plan is of the first of ").Append(plan.StatementCount).Append(" statements.\r\n");
                text.Append("\r\n").Append(plan.ToTreeText().Replace("\n", "\r\n").Replace("\r\r", "\r"));
                if (!string.IsNullOrEmpty(plan.Raw))
                    text.Append("\r\n\r\n").Append(PlanRawFormat.Pretty(plan.Raw, plan.RawFormat).Replace("\r\n", "\n").Replace("\n", "\r\n"));
                if (!string.IsNullOrEmpty(plan.Note))
                    AddMessage(new RunMessage { Time = DateTime.Now, Kind = RunMessageKind.Info, Text = plan.Note });
            }
            ResultTab tab = resultTabs.Find(PlanKey);
            if (tab == null)
            {
                var box = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9f) };
                tab = resultTabs.Add(new ResultTab { Key = PlanKey, Text = "Estimated plan", Tag = box });
            }
            ((TextBox)tab.Tag).Text = text.ToString();
            resultTabs.SelectedTab = tab;
            ShowSelectedResult();
        }

        /// <summary>The plan shown; null when none is.</summary>
        public string PlanText
        {
            get { return (resultTabs.Find(PlanKey)?.Tag as TextBox)?.Text; }
        }

        // ---- object arguments -----------------------------------------------

        /// <summary>The query that describes an object: its columns (or its definition for code objects).</summary>
        public string DescribeQuery(ObjectRef target)
        {
            ConnectionRef connection = Connection;
            string name = QuoteName(target);
            switch (connection == null ? ConnectionType.SQLite : connection.Type)
            {
                case ConnectionType.SQLite:
                    return "PRAGMA table_info(" + Quote(target.Name, '"', '"') + ");";
                case ConnectionType.SqlServer:
                    return "EXEC sp_columns @table_name = N'" + target.Name.Replace("'", "''") + "'" + (string.IsNullOrEmpty(target.Schema) ? string.Empty : ", @table_owner = N'" + target.Schema.Replace("'", "''") + "'") + ";";
                case ConnectionType.MySQL:
                case ConnectionType.MariaDB:
                    return "DESCRIBE " + name + ";";
                case ConnectionType.Oracle:
                    return "SELECT column_name, data_type, data_length, nullable FROM all_tab_columns WHERE table_name = '" + target.Name.Replace("'", "''") + "'" + (string.IsNullOrEmpty(target.Schema) ? string.Empty : " AND owner = '" + target.Schema.Replace("'", "''") + "'") + " ORDER BY column_id";
                default:
                    return "SELECT column_name, data_type, character_maximum_length, is_nullable, column_default FROM information_schema.columns WHERE table_name = '" + target.Name.Replace("'", "''") + "'" + (string.IsNullOrEmpty(target.Schema) ? string.Empty : " AND table_schema = '" + target.Schema.Replace("'", "''") + "'") + " ORDER BY ordinal_position;";
            }
        }

        private string QuoteName(ObjectRef target)
        {
            ConnectionType type = Connection == null ? ConnectionType.SQLite : Connection.Type;
            char open = type == ConnectionType.SqlServer ? '[' : type == ConnectionType.MySQL || type == ConnectionType.MariaDB ? '`' : '"';
            char close = open == '[' ? ']' : open;
            return (string.IsNullOrEmpty(target.Schema) ? string.Empty : Quote(target.Schema, open, close) + ".") + Quote(target.Name, open, close);
        }

        private static string Quote(string name, char open, char close)
        {
            return open + (name ?? string.Empty).Replace(close.ToString(), new string(close, 2)) + close;
        }

        /// <summary>
        /// Loads the object's definition (its script) into the editor, hands the text to <paramref name="adopt"/> as
        /// the unchanged state and puts the caret on <paramref name="line"/> (1-based; 0 leaves it at the top).
        /// </summary>
        public async void LoadDefinition(ObjectRef target, Action<string> adopt, int line)
        {
            ConnectionRef connection = Connection;
            if (connection == null) return;
            string definition;
            try
            {
                definition = await services.Metadata.GetDefinitionAsync(connection, target);
            }
            catch (Exception ex)
            {
                services.Ui.ShowMessage("The definition of " + target + " could not be read: " + ex.Message, MessageKind.Error);
                return;
            }
            if (IsDisposed) return;
            definition = definition ?? string.Empty;
            editor.Text = definition;
            adopt?.Invoke(definition);
            if (line > 0) editor.GoToLine(Math.Min(line, editor.LineCount) - 1);
        }

        // ---- assistant runs -------------------------------------------------

        /// <summary>
        /// Runs SQL for the assistant in this window: the result sets are shown as for any run and summed up
        /// (columns, row counts and up to <paramref name="sampleRows"/> rows each) for the tool's answer.
        /// </summary>
        public Task<AssistantRunResult> RunForAssistant(string sql, TimeSpan timeout, int sampleRows, bool readOnly, CancellationToken cancellation)
        {
            var result = new AssistantRunResult();
            var done = new TaskCompletionSource<AssistantRunResult>();
            if (IsLocked)
            {
                result.Status = RunStatus.Refused;
                result.Error = "Another run is in progress in this window.";
                done.SetResult(result);
                return done.Task;
            }
            if (editor.Text != sql) editor.Text = sql;
            var clock = Stopwatch.StartNew();
            QueryRunner started = null;
            bool ok = StartRun(0, editor.TextLength, "assistant", run =>
            {
                started = run;
                run.ReadOnlySession = readOnly;
                if (readOnly) run.Session = null;
                run.ResultReady += set =>
                {
                    var summary = new AssistantResultSet
                    {
                        Columns = set.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray(),
                        Rows = set.Rows,
                        Capped = set.Capped,
                    };
                    foreach (DataRow row in set.Table.Rows.Cast<DataRow>().Take(Math.Max(0, sampleRows)))
                        summary.Sample.Add(row.ItemArray.Select(v => v == null || v is DBNull ? null : Convert.ToString(v, CultureInfo.InvariantCulture)).ToArray());
                    lock (result) result.Sets.Add(summary);
                };
                run.Finished += outcome =>
                {
                    result.Status = outcome.Status;
                    result.ElapsedMs = (long)outcome.Elapsed.TotalMilliseconds;
                    result.Statements.AddRange(outcome.Statements);
                    result.Error = outcome.ErrorMessage;
                    done.TrySetResult(result);
                };
            });
            if (!ok)
            {
                result.Status = RunStatus.Refused;
                result.Error = Connection == null ? "The query window has no connection." : "There is nothing to run.";
                done.TrySetResult(result);
                return done.Task;
            }
            Task.Delay(timeout, cancellation).ContinueWith(t =>
            {
                if (done.Task.IsCompleted) return;
                result.TimedOut = !t.IsCanceled;
                result.Status = t.IsCanceled ? RunStatus.Cancelled : RunStatus.Forced;
                result.ElapsedMs = clock.ElapsedMilliseconds;
                started?.ForceStop();
                done.TrySetResult(result);
            }, TaskScheduler.Default);
            return done.Task;
        }
    }
}
