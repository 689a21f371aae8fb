/*
 * Turns a set of database objects into DROP rows and runs them, recording the outcome on each row.
 * Rows builds one DeleteRow per target holding its generated statement, or null when SqlTemplates
 * has none for that object. Script and AllRunnable only read those rows and never touch the
 * database. RunAsync chooses a single-transaction runner or a one-by-one runner from the engine
 * type, and writes Status and Message back onto the same row objects the caller passed in. Both
 * runners and Script skip rows whose Statement is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.NavigatorModel
{
    /// <summary>
    /// DB 객체 삭제. SQL(DROP) 생성과 실행을 UI 비종속으로 둔다: <see cref="Rows"/>(행 + 생성된 DROP),
    /// <see cref="Script"/>(내보낼 .sql), <see cref="RunAsync"/>(실행 — 트랜잭션 가능한 엔진은 원자적).
    /// </summary>
    public static class ObjectDeleter
    {
        // [Pure] 대상 객체들에 대한 행 생성 — DB 미호출 — DROP 이 따옴표 묶여 생성됨.
        public static BindingList<DeleteRow> Rows(ConnectionType type,
                                                  IEnumerable<DbObject> targets,
                                                  Func<ObjectRef, string> quoteName,
                                                  Func<string, string> quoteIdentifier)
        {
            BindingList<DeleteRow> rows = new BindingList<DeleteRow>();
            foreach (DbObject target in targets)
            {
                // A null statement marks the object type as not droppable; the row is still added
                // so the target stays visible with an Unsupported status.
                string statement = SqlTemplates.DropStatement(type, target, quoteName, quoteIdentifier);
                rows.Add(new DeleteRow
                {
                    ObjectName = target.Name,
                    ObjectType = SqlTemplates.KindWord(target),
                    Owner = string.IsNullOrEmpty(target.Schema) ? string.Empty : target.Schema,
                    Status = statement == null ? "Unsupported" : "Ready",
                    Message = statement == null ? "This object type cannot be deleted." : string.Empty,
                    Statement = statement
                });
            }
            return rows;
        }

        // [Pure] 그리드 행(생성된 DROP 순서 = 훑은 객체 순서)으로 내보낼/내장될 스크립트 — 실행되지 않음.
        public static string Script(IEnumerable<DeleteRow> rows)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- renleFen object delete");
            foreach (DeleteRow row in rows.Where(d => d.Statement != null))
            {
                builder.Append(row.Statement).AppendLine(Strings.StringTable.Text7());
            }
            // TrimEnd strips the trailing whitespace after the last statement, including the final
            // line break added by AppendLine.
            return builder.ToString().TrimEnd();
        }

        // [Pure] 지원되는 대상 모두 DROP 생성됨?(트랜잭션이 원자성을 보장할 수 있는 정도).
        public static bool AllRunnable(IEnumerable<DeleteRow> rows) =>
            rows.Any() && rows.All(d => d.Statement != null);

        // [Pure] 실행 동작의 엔진 의존 안내 문구.
        public static string EngineNote(ConnectionType type)
        {
            // The same DropIsTransactional check picks RunAsync's runner, so the note describes
            // the path that will actually run.
            if (SqlTemplates.DropIsTransactional(type))
            {
                return "Runs in one transaction — " +
                       "rows stay uncommitted until Commit; Rollback undoes them. Any failure rolls back everything.";
            }
            return
                "Oracle DDL auto-commits; statements run one by one after the impact check. " +
                "A failure stops the run (earlier rows stay committed).";
        }

        // 대상들 삭제 실행(행 상태 갱신). 엔진이 트랜잭션 DROP 을 지원하면 단일 트랜잭션으로 — 부분 성공 없음.
        // 그렇지 않으면 순차적 — Oracle 에서 DROP은 DDL 이므로 묵시적 커밋과 함께 자동 커밋됨; 첫 실패에서 멈춤.
        // 호출자의 UI 컨텍스트에서 호출: 느린 실행은 여기(내부 Task.Run 포함)에서 작업 스레드를 생성함.
        // 모든 행이 삭제 완료되면 true 반환.
        public static Task<bool> RunAsync(IDatabaseService database,
                                          ConnectionRef connection,
                                          ConnectionType type,
                                          IList<DeleteRow> rows,
                                          CancellationToken cancellation) =>
            SqlTemplates.DropIsTransactional(type)
                ? DropTransactionalAsync(database, connection, rows, cancellation)
                : DropSequentialAsync(database, connection, rows, cancellation);

        /// <summary>
        /// Opens its own connection and runs every statement inside one transaction. It commits
        /// only if all statements succeed; otherwise it rolls back and reports each row's fate.
        /// </summary>
        private static async Task<bool> DropTransactionalAsync(IDatabaseService database,
                                                               ConnectionRef connection,
                                                               IList<DeleteRow> rows,
                                                               CancellationToken cancellation)
        {
            IDbConnection conn = null;
            IDbTransaction transaction = null;
            // Points at the row whose statement is running, so the catch block can tell the
            // failing row apart from the rest.
            DeleteRow current = null;
            try
            {
                conn = await database.OpenConnectionAsync(connection, cancellation).ConfigureAwait(false);
                transaction = conn.BeginTransaction();
                foreach (DeleteRow deleteRow in rows.Where(d => d.Statement != null))
                {
                    string statement = deleteRow.Statement;
                    current = deleteRow;
                    // Task.Run moves the blocking ExecuteNonQuery off the caller's thread.
                    // Cancelling the token before the task starts throws here while current still
                    // points at that row, so that row is marked Error.
                    await Task.Run(() =>
                    {
                        using (IDbCommand command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = statement;
                            command.ExecuteNonQuery();
                        }
                    }, cancellation).ConfigureAwait(false);
                    // Cleared after each success so that a failure in Commit is not blamed on the
                    // last row.
                    current = null;
                }
                transaction.Commit();

                // Rows are marked Done only after Commit succeeds, so a row never shows Done for
                // work that was rolled back.
                foreach (DeleteRow deleteRow in rows.Where(d => d.Statement != null))
                {
                    deleteRow.Status = "Done";
                    deleteRow.Message = string.Empty;
                }
                return true;
            }
            catch (Exception exception)
            {
                // A failing Rollback is swallowed so the row statuses below are still written with
                // the original exception's message.
                try { if (transaction != null) transaction.Rollback(); } catch (Exception) { /* best effort */ }
                foreach (DeleteRow deleteRow in rows.Where(d => d.Statement != null))
                {
                    // Example with three rows where the second fails: row 2 becomes Error with the
                    // base message, and rows 1 and 3 become Rolled back with the "later row
                    // failed" text. If open, BeginTransaction or Commit failed instead, current is
                    // null and every row gets the base message appended.
                    if (ReferenceEquals(deleteRow, current))
                    {
                        deleteRow.Status = "Error";
                        deleteRow.Message = exception.GetBaseException().Message;
                    }
                    else
                    {
                        deleteRow.Status = "Rolled back";
                        deleteRow.Message = "Not applied — the batch was rolled back"
                                            + (current != null ? " because a later row failed." : ": " + exception.GetBaseException().Message);
                    }
                }
                return false;
            }
            finally
            {
                // Each Dispose is guarded on its own, so a failure disposing the transaction still
                // lets the connection be disposed.
                try { if (transaction != null) transaction.Dispose(); } catch (Exception) { }
                try { if (conn != null) conn.Dispose(); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs each statement through its own database.ExecuteAsync call. After the first failure,
        /// every later row is marked Skipped without running, and rows already Done keep that
        /// status.
        /// </summary>
        private static async Task<bool> DropSequentialAsync(IDatabaseService database,
                                                            ConnectionRef connection,
                                                            IList<DeleteRow> rows,
                                                            CancellationToken cancellation)
        {
            bool allOk = true;
            foreach (DeleteRow deleteRow in rows.Where(d => d.Statement != null))
            {
                if (!allOk)
                {
                    deleteRow.Status = "Skipped";
                    deleteRow.Message = "Not run — an earlier statement failed.";
                    continue;
                }
                try
                {
                    await database.ExecuteAsync(connection, deleteRow.Statement, cancellation).ConfigureAwait(false);
                    deleteRow.Status = "Done";
                    deleteRow.Message = string.Empty;
                }
                catch (Exception exception)
                {
                    deleteRow.Status = "Error";
                    deleteRow.Message = exception.GetBaseException().Message;
                    allOk = false;
                }
            }
            // Rows without a statement keep their earlier status (Unsupported when built by Rows),
            // so any such row makes the result false even when every DROP that ran succeeded.
            return allOk && rows.All(d => d.Status == "Done");
        }
    }
}
