/*
 * Runs SQL batches on a Microsoft.Data.Sqlite connection for three jobs: a trial check of
 * statements, applying statements with progress reporting, and counting rows. Each public method
 * casts the IDbConnection to SqliteConnection and does the blocking work inside Task.Run.
 * Cancellation and per-statement timeouts both work through the same Interrupt helper, which
 * aborts the running native statement. The code then sorts the resulting SqliteException into a
 * cancelled, timed-out, busy or failed outcome. The SQL text comes from StringResources, so the
 * statements that open and close the transaction appear only as resource lookups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using StringTable;

namespace App.Interop
{
    internal static class DatabaseCommands
    {
        /// <summary>
        /// Matched only against the first statement of a check batch. The named group it captures
        /// becomes the table that CheckTables cleans up afterwards.
        /// </summary>
        private static readonly Regex TempTablePattern = new Regex(StringResources.GetString297(),
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Shared helper for statements whose result rows are not needed.
        /// </summary>
        private static void Execute(SqliteConnection connection, string sql, int timeoutSeconds)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                // Negative timeouts are clamped to 0 before they reach the command.
                command.CommandTimeout = timeoutSeconds > 0 ? timeoutSeconds : 0;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Used from cancellation registrations and timer callbacks. Any exception is swallowed, so
        /// these callbacks never throw.
        /// </summary>
        private static void Interrupt(SqliteConnection connection)
        {
            try
            {
                // A connection without a native handle has nothing running to interrupt, so it is
                // skipped.
                if (connection.Handle != null)
                    SQLitePCL.raw.sqlite3_interrupt(connection.Handle);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The cast happens inside the task, so a connection of another type faults the returned
        /// task with InvalidCastException rather than throwing synchronously.
        /// </summary>
        public static Task<TableCheckResult> CheckTablesAsync(IDbConnection connection,
            IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken token) =>
            Task.Run(() => CheckTables((SqliteConnection)connection, statements, timeoutSeconds, token));

        /// <summary>
        /// Runs every statement inside a transaction that is closed in the finally block whatever
        /// happens. A cancelled run, an interrupt, a busy database or a locked database yields
        /// Indeterminate. Any other SQLite error yields Violations, recording its code and the
        /// failing statement index.
        /// </summary>
        private static TableCheckResult CheckTables(SqliteConnection connection,
            IReadOnlyList<ProviderStatement> statements, int timeoutSeconds, CancellationToken token)
        {
            var result = new TableCheckResult { State = TableCheckState.Clean };
            string? tempTable = null;
            bool inTransaction = false;
            // Stays -1 when the failure comes from the transaction-opening statement, and is reset
            // to -1 after success, so StatementIndex is only a loop position when a batch
            // statement failed.
            int index = -1;
            try
            {
                if (token.IsCancellationRequested)
                {
                    return Indeterminate(StringResources.GetString284(), result);
                }

                // An empty batch skips the match, and a batch whose first statement does not match
                // leaves tempTable null, so no cleanup statement runs.
                var match = statements.Count > 0 ? TempTablePattern.Match(statements[0].Text) : null;
                if (match != null && match.Success)
                    tempTable = match.Groups[StringResources.GetString273()].Value
                        .Replace(StringResources.GetString2(), StringResources.GetString1());

                // inTransaction is set only after this statement succeeds, so the finally block
                // does not try to close a transaction that was never opened.
                Execute(connection, StringResources.GetString24(), timeoutSeconds);
                inTransaction = true;
                // The registration covers only the statement loop. Cancelling it interrupts the
                // active statement, which surfaces as the SqliteException caught below.
                using (token.Register(() => Interrupt(connection)))
                {
                    for (index = 0; index < statements.Count; index++)
                        Execute(connection, statements[index].Text, timeoutSeconds);
                }

                index = -1;
            }
            catch (SqliteException ex) when (token.IsCancellationRequested || ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_INTERRUPT)
            {
                // The filter also catches errors of any code once the token is cancelled, so a
                // cancelled run is reported as Indeterminate even if SQLite gave another error.
                return Indeterminate(StringResources.GetString284(), result);
            }
            catch (SqliteException ex)
            {
                // For example, if the second of three statements fails, ErrorNumber holds its code
                // and StatementIndex is 1.
                result.ErrorNumber = ex.SqliteErrorCode;
                result.StatementIndex = index;
                // Busy and locked errors depend on other connections rather than on the
                // statements, so the outcome stays Indeterminate; the code and index are still
                // kept.
                if (ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_BUSY || ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_LOCKED)
                    return Indeterminate(ex.Message, result);
                result.State = TableCheckState.Violations;
                result.Message = ex.Message;
            }
            catch (OperationCanceledException)
            {
                return Indeterminate(StringResources.GetString284(), result);
            }
            finally
            {
                // Runs the same resource statement that ApplyStatements uses for a roll-back, with
                // a 5-second limit. This also runs on the early-return paths in the catch blocks.
                if (inTransaction)
                    try { Execute(connection, StringResources.GetString127(), 5); } catch (Exception) { }
                if (tempTable != null)
                    try
                    {
                        // The captured name is escaped again by reversing the replacement done at
                        // capture time, then embedded in the cleanup statement. Failures are
                        // ignored.
                        Execute(connection, StringResources.GetString285()
                                            + tempTable.Replace(StringResources.GetString1(), StringResources.GetString2())
                                            + StringResources.GetString1(), 5);
                    }
                    catch (Exception)
                    {
                    }
            }

            return result;
        }

        /// <summary>
        /// Mutates and returns the same result object, so fields set earlier, such as ErrorNumber,
        /// survive.
        /// </summary>
        private static TableCheckResult Indeterminate(string message, TableCheckResult result)
        {
            result.State = TableCheckState.Indeterminate;
            result.Message = message;
            return result;
        }

        /// <summary>
        /// A null options argument is replaced with a default ApplyOptions.
        /// </summary>
        public static Task<ApplyResult> ApplyStatementsAsync(IDbConnection connection,
            IReadOnlyList<ProviderStatement> statements, ApplyOptions options, IProgress<ApplyProgress>? progress,
            CancellationToken token) =>
            Task.Run(() => ApplyStatements((SqliteConnection)connection, statements, options ?? new ApplyOptions(),
                progress, token));

        /// <summary>
        /// Splits the list into three parts. Leading OutsideTransaction statements run first on
        /// their own. The middle part runs inside one transaction with per-statement timers and is
        /// either committed or rolled back. Trailing OutsideTransaction statements run after the
        /// transaction closes.
        /// </summary>
        private static ApplyResult ApplyStatements(SqliteConnection connection,
            IReadOnlyList<ProviderStatement> statements, ApplyOptions options,
            IProgress<ApplyProgress>? progress, CancellationToken token)
        {
            var result = new ApplyResult();
            // Example with OutsideTransaction flags [T, T, F, T, F, T]: leadEnd becomes 2.
            int leadEnd = 0;
            int count = statements.Count;
            while (leadEnd < count && statements[leadEnd].OutsideTransaction) leadEnd++;

            // In the same example, tailStart stops at 5 because statement 4 is not flagged.
            // Statement 3 stays inside the transaction despite its flag, since only unbroken runs
            // at either end count. When every statement is flagged, tailStart stops at leadEnd and
            // the tail is empty.
            int tailStart = count;
            while (tailStart > leadEnd && statements[tailStart - 1].OutsideTransaction) tailStart--;

            int index = 0;
            // leadRan records whether any lead statement completed. The catch block uses it to
            // decide whether to run the tail statements after a failure.
            bool inTransaction = false, leadRan = false;
            Timer? timer = null;
            try
            {
                for (index = 0; index < leadEnd; index++)
                {
                    RunStatement(connection, statements[index], options, progress, index, statements.Count, token,
                        result);
                    leadRan = true;
                }

                // If this throws, index equals leadEnd, and that position is reported as the
                // failed statement.
                Execute(connection, StringResources.GetString24(), options.CommandTimeoutSeconds);
                inTransaction = true;
                for (index = leadEnd; index < tailStart; index++)
                {
                    RunTimedStatement(connection, statements[index], options, progress, index, statements.Count, token,
                        result, ref timer);
                }

                // In roll-back mode the middle part is undone but the lead statements, and later
                // the tail, are still executed.
                if (options.RollBack)
                {
                    Execute(connection, StringResources.GetString127(), 30);
                    result.RolledBack = true;
                }
                else
                {
                    Execute(connection, StringResources.GetString33(), 30);
                }

                // Cleared only after the commit or roll-back succeeds. A failing commit therefore
                // still triggers the roll-back in the catch block.
                inTransaction = false;
                // Counts lead plus middle statements; the example above gives 5, and 0 in
                // roll-back mode.
                result.AppliedCount = options.RollBack ? 0 : tailStart;
                for (index = tailStart; index < count; index++)
                {
                    RunStatement(connection, statements[index], options, progress, index, statements.Count, token,
                        result);
                }

                if (!options.RollBack)
                    result.AppliedCount = count;

                result.Success = true;
            }
            catch (Exception ex)
            {
                // A failure counts as partial only when it happened in the tail, after a committed
                // transaction, with no integrity violations. Only then do earlier statements count
                // as applied.
                bool partial = !inTransaction && index >= tailStart && !options.RollBack &&
                               result.Violations.Count == 0;
                if (inTransaction)
                {
                    try { Execute(connection, StringResources.GetString127(), 30); } catch (Exception) { }
                    result.RolledBack = true;
                }

                result.Success = false;
                // A failure in the commit with an empty tail leaves index equal to the count,
                // which maps to -1.
                result.FailedIndex = index < statements.Count ? index : -1;
                result.FailedText = index >= 0 && index < statements.Count ? statements[index].Text : null;
                // Example: tail failure at index 5 of 6 gives AppliedCount 5 and Remaining holds
                // only statement 5. A non-partial failure gives 0 and Remaining holds all 6.
                result.AppliedCount = partial ? index : 0;
                RecordFailure(ex, token, options, result);
                for (int i = partial ? index : 0; i < statements.Count; i++)
                    result.Remaining.Add(statements[i]);

                // After a non-partial failure where lead statements ran, every tail statement is
                // attempted once, each with a 30-second limit, ignoring errors.
                if (!partial & leadRan)
                    for (int i = tailStart; i < count; i++)
                        try
                        {
                            Execute(connection, statements[i].Text, 30);
                        }
                        catch (Exception)
                        {
                        }
            }
            finally
            {
                // Disposes any timer left by RunTimedStatement if an exception skipped its own
                // cleanup.
                if (timer != null)
                    timer.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Used for lead and tail statements. There is no timer here, so the only limit is the
        /// command timeout passed to Execute.
        /// </summary>
        private static void RunStatement(SqliteConnection connection, ProviderStatement statement,
            ApplyOptions options, IProgress<ApplyProgress>? progress, int index, int count, CancellationToken token,
            ApplyResult result)
        {
            token.ThrowIfCancellationRequested();
            if (progress != null)
                progress.Report(new ApplyProgress { Index = index, Count = count, Text = statement.Text });

            Execute(connection, statement.Text, options.CommandTimeoutSeconds);
        }

        /// <summary>
        /// The timer is passed by ref so the caller can dispose it if this method throws before its
        /// finally block runs.
        /// </summary>
        private static void RunTimedStatement(SqliteConnection connection, ProviderStatement statement,
            ApplyOptions options, IProgress<ApplyProgress>? progress, int index, int count, CancellationToken token,
            ApplyResult result, ref Timer? timer)
        {
            token.ThrowIfCancellationRequested();
            if (progress != null)
                progress.Report(new ApplyProgress { Index = index, Count = count, Text = statement.Text });

            bool timedOut = false;
            // One-shot timer: a 30-second setting fires once after 30000 ms. It sets timedOut
            // before interrupting, so the catch filter can tell a timeout from a cancellation.
            if (options.CommandTimeoutSeconds > 0)
            {
                // Disposes any timer still held from a previous statement before a new one
                // replaces it.
                timer?.Dispose();
                timer = new Timer(_ =>
                {
                    timedOut = true;
                    Interrupt(connection);
                }, null, options.CommandTimeoutSeconds * 1000, Timeout.Infinite);
            }

            try
            {
                using (token.Register(() => Interrupt(connection)))
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = statement.Text;
                    // Integrity-check statements are read as rows. Each row becomes a violation:
                    // column 0 is the table, column 1 the row id, and an optional column 2 the
                    // parent table. Null values appear in Text as the resource 287 placeholder.
                    if (statement.IsIntegrityCheck)
                    {
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                                result.Violations.Add(new IntegrityViolation
                                {
                                    Table = reader.IsDBNull(0) ? null : reader.GetString(0),
                                    RowId = reader.IsDBNull(1) ? (long?)null : reader.GetInt64(1),
                                    ParentTable = reader.FieldCount > 2 && !reader.IsDBNull(2)
                                        ? reader.GetString(2)
                                        : null,
                                    Text = StringResources.GetString286()
                                           + (reader.IsDBNull(1)
                                               ? StringResources.GetString287()
                                               : reader.GetInt64(1).ToString())
                                           + StringResources.GetString288()
                                           + (reader.IsDBNull(0)
                                               ? StringResources.GetString287()
                                               : reader.GetString(0))
                                           + StringResources.GetString289()
                                           + (reader.FieldCount > 2 && !reader.IsDBNull(2)
                                               ? reader.GetString(2)
                                               : StringResources.GetString287())
                                });
                        }

                        // Violations accumulate in the shared result across statements. Throwing
                        // makes ApplyStatements roll back, and a non-empty list also rules out a
                        // partial result.
                        if (result.Violations.Count > 0)
                            throw new InvalidOperationException(
                                result.Violations.Count + StringResources.GetString290());
                    }
                    else
                    {
                        command.ExecuteNonQuery();
                    }
                }

                return;
            }
            catch (SqliteException) when (timedOut)
            {
                // Only SqliteExceptions raised after the timer fired are converted. RecordFailure
                // then marks the result TimedOut instead of Cancelled.
                throw new TimeoutException(StringResources.GetString291() +
                                           options.CommandTimeoutSeconds + StringResources.GetString292());
            }
            finally
            {
                // Disposes the timer and nulls it, so the caller's finally block does not dispose
                // it twice.
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>
        /// Checked in order: cancellation first, then timeout, then any other error. An interrupt
        /// counts as cancellation unless its inner exception is a TimeoutException.
        /// </summary>
        private static void RecordFailure(Exception error, CancellationToken token, ApplyOptions options,
            ApplyResult result)
        {
            if (token.IsCancellationRequested || error is OperationCanceledException ||
                (error is SqliteException cancelled && cancelled.SqliteErrorCode == SQLitePCL.raw.SQLITE_INTERRUPT &&
                 !(error.InnerException is TimeoutException)))
            {
                result.Cancelled = true;
                result.ErrorMessage = StringResources.GetString293();
                return;
            }

            if (error is TimeoutException)
            {
                result.TimedOut = true;
                result.ErrorMessage = error.Message;
                return;
            }

            // Only SQLite errors carry a code; other exceptions, such as the integrity-violation
            // error, keep only their message.
            if (error is SqliteException sqliteError)
                result.ErrorNumber = sqliteError.SqliteErrorCode;
            result.ErrorMessage = error.Message;
        }

        /// <summary>
        /// The row-count SQL is the resource 346 prefix followed by the quoted object name.
        /// </summary>
        public static Task<CountResult> CountRowsAsync(IDbConnection connection, ObjectRef target, int timeoutSeconds,
            CancellationToken token) =>
            Task.Run(() => Count((SqliteConnection)connection,
                StringResources.GetString346() + QuoteName(target), timeoutSeconds, token));

        /// <summary>
        /// Runs the same exact count as CountRowsAsync and wraps it with RowEstimate.From.
        /// </summary>
        public static Task<RowEstimate> EstimateRowsAsync(IDbConnection connection, ObjectRef target,
            int timeoutSeconds, CancellationToken token) => Task.Run(() =>
        {
            var counted = Count((SqliteConnection)connection,
                StringResources.GetString346() + QuoteName(target), timeoutSeconds, token);
            return RowEstimate.From(counted, true);
        });

        /// <summary>
        /// The column name is escaped with the same replacement QuoteName applies to catalog and
        /// object names.
        /// </summary>
        public static Task<CountResult> CountFilteredRowsAsync(IDbConnection connection, ObjectRef target,
            string column, int timeoutSeconds, CancellationToken token) =>
            Task.Run(() =>
                Count((SqliteConnection)connection, StringResources.GetString346() + QuoteName(target)
                                                    + StringResources.GetString347()
                                                    + column.Replace(StringResources.GetString1(),
                                                        StringResources.GetString2())
                                                    + StringResources.GetString348(), timeoutSeconds, token));

        /// <summary>
        /// A null or empty catalog falls back to resource 253. Both parts are escaped, joined by
        /// resource 294, and wrapped in resource 1.
        /// </summary>
        private static string QuoteName(ObjectRef target)
        {
            string catalog = string.IsNullOrEmpty(target.Catalog) ? StringResources.GetString253() : target.Catalog;
            return StringResources.GetString1()
                   + catalog.Replace(StringResources.GetString1(), StringResources.GetString2())
                   + StringResources.GetString294()
                   + target.Name.Replace(StringResources.GetString1(), StringResources.GetString2())
                   + StringResources.GetString1();
        }

        /// <summary>
        /// All failures return a CountResult with a message instead of throwing. A timeout sets
        /// TimedOut; a cancellation or interrupt gets the resource 296 message.
        /// </summary>
        private static CountResult Count(SqliteConnection connection, string sql, int timeoutSeconds,
            CancellationToken token)
        {
            bool timedOut = false;
            Timer? timer = null;
            try
            {
                token.ThrowIfCancellationRequested();
                // Timeout is in seconds; 0 or less means no timer, so only cancellation can
                // interrupt the query.
                if (timeoutSeconds > 0)
                    timer = new Timer(_ =>
                    {
                        timedOut = true;
                        Interrupt(connection);
                    }, null, timeoutSeconds * 1000, Timeout.Infinite);

                using (token.Register(() => Interrupt(connection)))
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    // Convert.ToInt64 turns a null scalar into 0.
                    return new CountResult
                        { Count = Convert.ToInt64(command.ExecuteScalar()) };
                }
            }
            catch (SqliteException ex)
            {
                // timedOut is checked before the cancellation test, so a timer-driven interrupt is
                // reported as a timeout.
                if (timedOut)
                    return new CountResult
                    {
                        TimedOut = true,
                        Message = StringResources.GetString295() + timeoutSeconds + StringResources.GetString292()
                    };
                if (token.IsCancellationRequested || ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_INTERRUPT)
                    return new CountResult { Message = StringResources.GetString296() };
                return new CountResult { Message = ex.Message };
            }
            catch (OperationCanceledException)
            {
                // Reached when the token was already cancelled before the query started.
                return new CountResult { Message = StringResources.GetString296() };
            }
            finally
            {
                if (timer != null)
                    timer.Dispose();
            }
        }
    }
}
