using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Models;
using BatchKind = TalnoTo.Contracts.ScriptBatchKind;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Executa o SQL lote a lote numa thread própria. O andamento, o resultado de cada lote e o desfecho
    /// chegam por eventos.
    /// </summary>
    public sealed class QueryRunner
    {
        private readonly IDatabaseService database;
        private readonly IScriptAnalysisService analysisService;
        private readonly ConnectionRef connection;

        private Thread thread;
        private volatile IDbConnection dbConnection;
        private volatile IDbCommand dbCommand;
        private volatile bool cancelRequested; // cancelamento cooperativo
        private volatile bool forceStopped;    // parada forçada
        private int outcomeSent;               // 0/1 — o desfecho sai uma única vez
        private int running;                   // 0/1 — execução em curso

        private Action<RunMessage> messageAdded;    // MessageAdded
        private Action<DataTable> firstResultReady; // FirstResultReady
        private Action<ResultSetData> resultReady;  // ResultReady
        private string runDescription;              // RunDescription
        private int maxRows = QuerySettings.MaxRowsInGrid; // MaxRows

        public QueryRunner(IDatabaseService database, IScriptAnalysisService analysis, ConnectionRef connection)
        {
            this.database = database;
            analysisService = analysis;
            this.connection = connection;
        }

        /// <summary>Uma linha ao relatório. Pode vir de qualquer thread.</summary>
        public event Action<RunMessage> MessageAdded
        {
            add { var handler = messageAdded; Action<RunMessage> observed; do { observed = handler; var updated = (Action<RunMessage>)Delegate.Combine(observed, value); handler = Interlocked.CompareExchange(ref messageAdded, updated, observed); } while (handler != observed); }
            remove { var handler = messageAdded; Action<RunMessage> observed; do { observed = handler; var updated = (Action<RunMessage>)Delegate.Remove(observed, value); handler = Interlocked.CompareExchange(ref messageAdded, updated, observed); } while (handler != observed); }
        }

        /// <summary>O primeiro resultado que veio com colunas — manda-se para a grade enquanto o resto segue.</summary>
        public event Action<DataTable> FirstResultReady
        {
            add { var handler = firstResultReady; Action<DataTable> observed; do { observed = handler; var updated = (Action<DataTable>)Delegate.Combine(observed, value); handler = Interlocked.CompareExchange(ref firstResultReady, updated, observed); } while (handler != observed); }
            remove { var handler = firstResultReady; Action<DataTable> observed; do { observed = handler; var updated = (Action<DataTable>)Delegate.Remove(observed, value); handler = Interlocked.CompareExchange(ref firstResultReady, updated, observed); } while (handler != observed); }
        }

        /// <summary>Todo resultado, na ordem em que o lote roda; o primeiro chega também por <see cref="FirstResultReady"/>.</summary>
        public event Action<ResultSetData> ResultReady
        {
            add { var handler = resultReady; Action<ResultSetData> observed; do { observed = handler; var updated = (Action<ResultSetData>)Delegate.Combine(observed, value); handler = Interlocked.CompareExchange(ref resultReady, updated, observed); } while (handler != observed); }
            remove { var handler = resultReady; Action<ResultSetData> observed; do { observed = handler; var updated = (Action<ResultSetData>)Delegate.Remove(observed, value); handler = Interlocked.CompareExchange(ref resultReady, updated, observed); } while (handler != observed); }
        }

        /// <summary>Quantas linhas no máximo guardar de cada resultado; 0 é sem limite.</summary>
        public int MaxRows
        {
            get { return maxRows; }
            set { maxRows = value; }
        }

        /// <summary>O que pôs a execução em marcha — vai à primeira linha do relatório.</summary>
        public string RunDescription
        {
            get { return runDescription; }
            set { runDescription = value; }
        }

        /// <summary>O desfecho da execução — sucesso, erro, cancelamento ou parada forçada. Sai uma única vez.</summary>
        public event Action<RunOutcome> Finished
        {
            add { var handler = finished; Action<RunOutcome> observed; do { observed = handler; var updated = (Action<RunOutcome>)Delegate.Combine(observed, value); handler = Interlocked.CompareExchange(ref finished, updated, observed); } while (handler != observed); }
            remove { var handler = finished; Action<RunOutcome> observed; do { observed = handler; var updated = (Action<RunOutcome>)Delegate.Remove(observed, value); handler = Interlocked.CompareExchange(ref finished, updated, observed); } while (handler != observed); }
        }

        private Action<RunOutcome> finished;              // Finished

        /// <summary>
        /// A conexão em que a execução andou, qualquer que seja o desfecho.
        /// </summary>
        public IDbConnection LastConnection
        {
            get { return lastConnection; }
            private set { lastConnection = value; }
        }

        private IDbConnection lastConnection;

        /// <summary>
        /// A sessão cuja conexão aberta a execução aproveita; sem ela, ou com ela fechada, a execução abre a própria
        /// conexão.
        /// </summary>
        public QuerySession Session
        {
            get { return session; }
            set { session = value; }
        }

        private QuerySession session;

        public bool IsRunning
        {
            get { return Volatile.Read(ref running) == 1; }
        }

        /// <summary>Começa a executar o fragmento recebido; retorna na hora. O desfecho chega por <see cref="Finished"/>.</summary>
        public void Start(string text, int baseLine)
        {
            if (Interlocked.Exchange(ref running, 1) == 1)
                throw new InvalidOperationException(StringTable.GetString856());

            cancelRequested = false;
            forceStopped = false;
            Volatile.Write(ref outcomeSent, 0);

            thread = new Thread(() => Run(text, baseLine)) { IsBackground = true, Name = StringTable.GetString857() };
            thread.Start();
        }

        /// <summary>
        /// Quando não há sessão, a conexão que a própria execução abre é rebaixada para somente leitura antes de rodar.
        /// </summary>
        public bool ReadOnlySession
        {
            get { return readOnlySession; }
            set { readOnlySession = value; }
        }

        private bool readOnlySession;

        /// <summary>A declaração que rebaixa a sessão para somente leitura; null onde o tipo de conexão não tem uma.</summary>
        public static string ReadOnlyStatement(ConnectionType type)
        {
            switch (type)
            {
                case ConnectionType.SqlServer: return StringTable.GetString858();
                case ConnectionType.MariaDB:
                case ConnectionType.MySQL:    return StringTable.GetString859();
                case ConnectionType.Oracle:    return StringTable.GetString860();
                default: return null;
            }
        }

        private void MakeReadOnly(IDbConnection target)
        {
            var sql = ReadOnlyStatement(connection.Type);
            if (sql == null) return;
            try
            {
                using (var command = target.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
                Report(RunMessageKind.Info, StringTable.GetString861());
            }
            catch (Exception ex)
            {
                // Sem o rebaixamento a execução segue.
                Report(RunMessageKind.Warning, StringTable.GetString862() + ex.Message + StringTable.GetString863());
            }
        }

        /// <summary>
        /// Cancelamento cooperativo — pede ao servidor que pare. A execução encerra com <see cref="RunStatus.Cancelled"/>
        /// assim que o provedor devolver a exceção. Para quando a consulta não reage a isso é <see cref="ForceStop"/>.
        /// </summary>
        public void Stop()
        {
            if (!IsRunning) return;
            cancelRequested = true;
            var command = dbCommand;
            var current = dbConnection;
            if (command != null && current != null)
            {
                try { database.CancelCommand(connection, current, command); }
                catch (Exception) { /* o cancelamento do provedor é melhor esforço; a thread encerra do mesmo jeito */ }
            }
        }

        /// <summary>
        /// Encerra a execução de qualquer jeito: emite o desfecho na hora, cancela o comando, fecha a conexão e aborta
        /// a thread da execução.
        /// </summary>
        public void ForceStop()
        {
            if (!IsRunning) return;
            forceStopped = true;
            cancelRequested = true;

            var runaway = thread;
            var current = dbConnection;
            var command = dbCommand;
            Report(new RunMessage { Time = DateTime.Now, Kind = RunMessageKind.Warning, Text = StringTable.GetString864() });

            // O outcome sai antes de a conexão ser fechada: o desfecho — que libera o botão — não pode esperar o
            // provedor terminar de fechar a conexão.
            Finish(new RunOutcome { Status = RunStatus.Forced });

            Task.Run(() =>
            {
                // A conexão pode estar bloqueada num recebimento de rede; por isso o cancelamento e o fechamento
                // ficam fora do caminho que libera o botão.
                try
                {
                    if (current != null && command != null)
                        database.CancelCommand(connection, current, command);
                }
                catch (Exception) { }
                try { if (current != null) current.Close(); } catch (Exception) { }
                try { if (runaway != null && runaway.IsAlive) runaway.Abort(); } catch (Exception) { }
            });
        }

        private void Report(RunMessage message)
        {
            var handler = messageAdded;
            if (handler != null && Volatile.Read(ref outcomeSent) == 0)
                handler(message);
        }

        private void Report(RunMessageKind kind, string text, int line = -1)
        {
            Report(new RunMessage { Time = DateTime.Now, Kind = kind, Text = text, Line = line });
        }

        private void Finish(RunOutcome outcome)
        {
            if (Interlocked.Exchange(ref outcomeSent, 1) == 1) return;
            Volatile.Write(ref running, 0);
            var handler = finished;
            if (handler != null) handler(outcome);
        }

        /// <summary>O fluxo todo da execução; roda numa thread própria e conversa com a interface por eventos.</summary>
        private void Run(string text, int baseLine)
        {
            var total = Stopwatch.StartNew();
            var outcome = new RunOutcome();
            var rowsPerSet = new List<int>();
            var cappedPerSet = new List<bool>();
            IDisposable subscription = null;

            try
            {
                Report(RunMessageKind.Info, StringTable.GetString865() + (connection.DatabaseName ?? string.Empty) + StringTable.GetString866() + connection.ConnectionName
                    + (string.IsNullOrEmpty(RunDescription) ? string.Empty : StringTable.Text242() + RunDescription));

                // Com erros de sintaxe a execução é recusada antes de ir ao servidor.
                var analysis = analysisService.Create(analysisService.DialectIdOf(connection.Type), text);
                var syntax = analysis.GetDiagnostics(ScriptDiagnosticKinds.Syntax).ToArray();
                if (syntax.Length > 0)
                {
                    foreach (var diagnostic in syntax)
                        Report(RunMessageKind.Error, StringTable.GetString819() + diagnostic.Message, diagnostic.Line + baseLine);
                    Report(RunMessageKind.Info, StringTable.GetString867());
                    outcome.Status = RunStatus.Refused;
                    outcome.ErrorLine = syntax[0].Line + baseLine;
                    outcome.ErrorMessage = syntax[0].Message;
                    return;
                }

                // Os lotes a executar, sem os vazios e os de objeto.
                var batches = analysis.Batches.Where(b => !b.IsEmpty && b.Kind != BatchKind.Object).ToArray();
                var planOf = analysis.GetResultPlan().ToDictionary(p => p.BatchIndex);
                if (batches.Length == 0)
                {
                    Report(RunMessageKind.Info, StringTable.GetString868());
                    outcome.Status = RunStatus.Completed;
                    return;
                }

                try
                {
                    var session = Session;
                    if (session != null && session.IsOpen)
                        dbConnection = session.Connection;
                    else
                    {
                        var sessionLost = session != null && session.WasLost;
                        if (session != null) session.Release(session.Connection);
                        dbConnection = database.OpenConnectionAsync(connection, CancellationToken.None).GetAwaiter().GetResult();
                        if (session != null)
                            Report(sessionLost ? RunMessageKind.Warning : RunMessageKind.Info, sessionLost ? StringTable.GetString870() : StringTable.GetString869());
                    }
                }
                catch (Exception ex)
                {
                    Report(RunMessageKind.Error, StringTable.GetString871() + ex.Message);
                    outcome.Status = RunStatus.Failed;
                    outcome.ErrorMessage = ex.Message;
                    return;
                }

                if (ReadOnlySession && Session == null) MakeReadOnly(dbConnection);

                subscription = database.ListenForMessages(connection, dbConnection, msg => OnProviderMessage(msg));

                var statementNumber = 0;
                var stopAll = false;
                foreach (var batch in batches)
                {
                    for (int repeat = 0; repeat < Math.Max(1, batch.RepeatCount) && !stopAll && !cancelRequested; repeat++)
                    {
                        statementNumber++;
                        stopAll = !RunBatch(text, batch, planOf.ContainsKey(batch.Index) ? planOf[batch.Index] : null, statementNumber, baseLine, rowsPerSet, cappedPerSet, outcome);
                    }
                    if (stopAll || cancelRequested) break;
                }

                outcome.Status = cancelRequested ? RunStatus.Cancelled : stopAll ? RunStatus.Failed : RunStatus.Completed;
                if (outcome.Status == RunStatus.Cancelled)
                    Report(RunMessageKind.Warning, StringTable.GetString872() + QueryStatus.FormatClock(total.Elapsed));
                else if (outcome.Status == RunStatus.Completed)
                    Report(RunMessageKind.Success, StringTable.GetString873() + QueryStatus.FormatClock(total.Elapsed) + StringTable.Text242() + rowsPerSet.Count + (rowsPerSet.Count == 1 ? StringTable.GetString875() : StringTable.GetString874()));
                else
                    Report(RunMessageKind.Info, StringTable.GetString876() + QueryStatus.FormatClock(total.Elapsed) + StringTable.GetString877());
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                Report(RunMessageKind.Error, StringTable.GetString819() + ex.Message);
                outcome.Status = RunStatus.Failed;
                outcome.ErrorMessage = ex.Message;
            }
            finally
            {
                try { if (subscription != null) subscription.Dispose(); } catch (Exception) { }

                var usedConnection = dbConnection;
                LastConnection = usedConnection;
                dbConnection = null;
                dbCommand = null;

                // A conexão volta para a sessão quando a execução terminou sem parada forçada e ela segue aberta;
                // senão é solta da sessão e descartada.
                var runSession = Session;
                if (runSession != null && !forceStopped && usedConnection != null && IsUsable(usedConnection))
                    runSession.Keep(usedConnection);
                else
                {
                    if (runSession != null) runSession.Release(usedConnection);
                    if (usedConnection != null)
                    {
                        try { usedConnection.Dispose(); } catch (Exception) { }
                    }
                }

                outcome.Elapsed = total.Elapsed;
                outcome.RowsPerSet = rowsPerSet.ToArray();
                outcome.CappedPerSet = cappedPerSet.ToArray();
                Finish(outcome);
            }
        }

        private static bool IsUsable(IDbConnection c)
        {
            try { return c.State == ConnectionState.Open; }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Roda um lote. Devolve falso quando não dá para seguir com o próximo (a declaração
        /// falhou); em cancelamento devolve verdadeiro e o laço da execução é que segura o resto.
        /// </summary>
        private bool RunBatch(string text, ScriptBatch batch, BatchResultPlan plan, int number, int baseLine, List<int> rowsPerSet, List<bool> cappedPerSet, RunOutcome outcome)
        {
            var stopwatch = Stopwatch.StartNew();
            var sql = text.Substring(batch.Start, batch.ContentEnd - batch.Start);
            try
            {
                using (var command = dbConnection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.CommandTimeout = 0; // sem limite: a duração fica no relatório e o cancelamento é pelo usuário
                    dbCommand = command;

                    var resultSets = 0;
                    long rows = 0;
                    int recordsAffected;

                    using (var reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                resultSets++;
                                var isFirst = rowsPerSet.Count == 0;
                                int fetched;
                                bool capped;
                                var table = ReadTable(reader, MaxRows, out fetched, out capped);

                                var index = rowsPerSet.Count;
                                rowsPerSet.Add(fetched);
                                cappedPerSet.Add(capped);
                                rows += fetched;

                                if (capped)
                                {
                                    outcome.Capped = true;
                                    Report(RunMessageKind.Warning, StringTable.GetString878() + MaxRows.ToString(StringTable.Text293()) + StringTable.GetString879() + (index + 1) + StringTable.GetString880());
                                }

                                if (isFirst) { var ev = firstResultReady; if (ev != null) ev(table); }
                                var ready = resultReady;
                                if (ready != null)
                                    ready(new ResultSetData
                                    {
                                        Index = index, Table = table, Rows = fetched, Capped = capped,
                                        Sql = ScriptTarget.SqlOfResult(text, batch, plan, resultSets - 1),
                                        BatchIndex = batch.Index, Name = plan == null ? null : plan.NameOf(resultSets - 1)
                                    });
                            }
                        } while (reader.NextResult());

                        recordsAffected = reader.RecordsAffected;
                    }

                    dbCommand = null;

                    Report(RunMessageKind.Success, MessageFormat.FormatStatement(batch, number, baseLine, MessageFormat.FormatResult(resultSets, rows, recordsAffected), stopwatch.Elapsed));
                    outcome.Statements.Add(new RunStatement { Number = number, FirstLine = batch.FirstLine + baseLine, LineCount = batch.LineCount, DurationMs = (long)stopwatch.Elapsed.TotalMilliseconds, Rows = rows, Affected = recordsAffected < 0 ? -1 : recordsAffected });
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Cancelado: o provedor devolve a exceção da consulta abortada, e isso não conta como erro de SQL.
                if (cancelRequested || forceStopped) return true;

                var info = database.DescribeError(connection.Type, ex);

                var errLine = info != null ? (info.Line > 0 ? info.Line : info.Position > 0 ? MessageFormat.LineOfPosition(sql, info.Position) : 0) : 0;
                var scriptErrLine = info != null ? MessageFormat.ScriptLineOf(batch, errLine, baseLine) : -1;
                var errSql = errLine > 0 ? (sql ?? string.Empty).Split('\n') is var lines && errLine <= lines.Length ? lines[errLine - 1] : null : null;
                var hint = MessageFormat.SemicolonHint(connection.Type, info != null ? info.Message : ex.Message, errSql);
                Report(RunMessageKind.Error, MessageFormat.FormatError(info, scriptErrLine >= 0 ? scriptErrLine + 1 : 0, ex.Message) + hint, scriptErrLine);

                outcome.ErrorLine = scriptErrLine;
                outcome.ErrorMessage = info != null ? info.Message : ex.Message;
                if (scriptErrLine >= 0) { outcome.ErrorLines.Add(scriptErrLine); outcome.ErrorTexts.Add(outcome.ErrorMessage); }
                outcome.Statements.Add(new RunStatement { Number = number, FirstLine = batch.FirstLine + baseLine, LineCount = batch.LineCount, DurationMs = (long)stopwatch.Elapsed.TotalMilliseconds, Ok = false, Error = outcome.ErrorMessage, ErrorLine = scriptErrLine });

                if (info != null)
                    foreach (var add in info.Additional)
                    {
                        var addLine = MessageFormat.ScriptLineOf(batch, add.Line > 0 ? add.Line : add.Position > 0 ? MessageFormat.LineOfPosition(sql, add.Position) : 0, baseLine);
                        Report(RunMessageKind.Error, MessageFormat.FormatError(add, addLine >= 0 ? addLine + 1 : 0, add.Message), addLine);
                        if (addLine >= 0) { outcome.ErrorLines.Add(addLine); outcome.ErrorTexts.Add(add.Message); }
                    }

                return false;
            }
        }

        /// <summary>Monta a tabela a partir do reader; o reader já está pronto para o <c>Read</c> do primeiro registro.</summary>
        private static DataTable ReadTable(IDataReader reader, int limit, out int fetched, out bool capped)
        {
            DataTable table = null;
            var fieldCount = reader.FieldCount;
            table = new DataTable();

            var names = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < fieldCount; i++)
            {
                var raw = reader.GetName(i);
                if (string.IsNullOrEmpty(raw)) raw = StringTable.GetString881() + (i + 1);
                var name = raw;
                // Nomes repetidos recebem um sufixo numerado, a partir de 2.
                for (int n = 2; !names.Add(name); n++) name = raw + StringTable.GetString882() + n;
                table.Columns.Add(name, reader.GetFieldType(i) ?? typeof(object));
            }

            // BeginLoadData suspende a validação, o índice e as notificações enquanto as linhas entram.
            table.BeginLoadData();
            fetched = 0;
            capped = false;
            var values = new object[fieldCount];
            while (reader.Read())
            {
                if (limit > 0 && fetched >= limit) { capped = true; break; }
                reader.GetValues(values);
                for (int i = 0; i < fieldCount; i++)
                    if (values[i] is DBNull) values[i] = DBNull.Value;
                table.Rows.Add(values);
                fetched++;
            }
            if (table != null) table.EndLoadData();
            return table;
        }

        private void OnProviderMessage(ProviderMessage message)
        {
            Report(message.IsWarning ? RunMessageKind.Warning : RunMessageKind.Print, message.Text);
        }
    }
}
