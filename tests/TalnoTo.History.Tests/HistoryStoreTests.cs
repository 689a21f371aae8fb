using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using TalnoTo.History;
using Xunit;

namespace TalnoTo.History.Tests
{
    public sealed class HistoryStoreTests : IDisposable
    {
        private readonly string project = Path.Combine(Path.GetTempPath(), "history-tests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(project, true); } catch (IOException) { }
        }

        private static readonly DateTime Day = new DateTime(2026, 3, 2, 9, 0, 0, DateTimeKind.Utc);

        private static HistoryRecord Run(string sql, int minutes, bool success = true, string connection = "c1", string runBy = "user", long durationMs = 10)
        {
            return new HistoryRecord
            {
                Sql = sql,
                StartUtc = Day.AddMinutes(minutes),
                EndUtc = Day.AddMinutes(minutes).AddMilliseconds(durationMs),
                DurationMs = durationMs,
                Success = success,
                Status = success ? "Completed" : "Failed",
                ConnectionId = connection,
                ConnectionName = "Conn " + connection,
                Environment = "Test",
                RunBy = runBy,
                Pc = "PC1",
                User = "ann",
                Engine = "sqlite"
            };
        }

        private static DataTable Sample()
        {
            var table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("when", typeof(DateTime));
            table.Columns.Add("amount", typeof(decimal));
            table.Columns.Add("raw", typeof(byte[]));
            table.Rows.Add(1, "one", new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), 1.25m, new byte[] { 1, 2 });
            table.Rows.Add(2, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            table.Rows.Add(3, string.Empty, DBNull.Value, -3m, new byte[0]);
            return table;
        }

        [Fact]
        public void AppendedRun_AndItsResultSet_ReadBackAfterReopening()
        {
            var store = HistoryStore.Open(project);
            Assert.Equal(0, store.Count);
            Assert.False(Directory.Exists(store.Folder));

            var draft = Run("-- Name: daily totals\nSELECT * FROM t", 0);
            draft.Statements.Add(new StatementInfo { N = 1, FirstLine = 2, LineCount = 1, Rows = 3 });
            var appended = store.Append(draft, new[] { new ResultSetInput { Name = "totals", Table = Sample(), Capped = true } });
            Assert.Equal(32, appended.Id.Length);
            Assert.Equal(HistoryStore.HashOf("-- Name: daily totals\r\nSELECT * FROM t  "), appended.SqlHash);
            Assert.Equal(1, appended.GridCount);
            Assert.True(File.Exists(Path.Combine(project, "Execution Results", "history.ezhist")));
            Assert.True(File.Exists(Path.Combine(project, "Execution Results", "results-0001.ezstore")));

            var reopened = HistoryStore.Open(project);
            var record = reopened.Get(appended.Id);
            Assert.Equal("-- Name: daily totals\nSELECT * FROM t", record.Sql);
            Assert.Equal(Day, record.StartUtc);
            Assert.Equal(DateTimeKind.Utc, record.StartUtc.Kind);
            Assert.Equal(3, record.Statements.Single().Rows);
            var set = record.Sets.Single();
            Assert.Equal(("totals", 3L, true), (set.Name, set.Rows, set.Capped));
            Assert.Equal(new[] { "id", "name", "when", "amount", "raw" }, set.Columns);
            Assert.Equal("daily totals", HistoryText.NameOf(record));

            var loaded = reopened.LoadResultSet(record, 0).Table;
            Assert.Equal(typeof(DateTime), loaded.Columns["when"].DataType);
            Assert.Equal(new object[] { 1, "one", new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), 1.25m, new byte[] { 1, 2 } }, loaded.Rows[0].ItemArray);
            Assert.Equal(DBNull.Value, loaded.Rows[1]["name"]);
            Assert.Equal(string.Empty, loaded.Rows[2]["name"]);
            var capped = reopened.LoadResultSet(record, 0, 2);
            Assert.Equal((2, 3, true), (capped.Table.Rows.Count, capped.TotalRows, capped.Truncated));
        }

        [Fact]
        public void ResultSet_WithColumnsOfUntaggedTypes_LoadsBack()
        {
            var table = new DataTable();
            table.Columns.Add("big", typeof(ulong));
            table.Columns.Add("tags", typeof(string[]));
            table.Rows.Add(5UL, new[] { "a", "b" });
            var store = HistoryStore.Open(project);
            var record = store.Append(Run("select big, tags from t", 0), new[] { new ResultSetInput { Table = table } });

            Assert.Equal(5UL, store.OpenResultSet(record, 0).ReadRows().Single()[0]);
            Assert.Equal(5UL, store.LoadResultSet(record, 0).Table.Rows[0]["big"]);
        }

        [Fact]
        public void Query_FiltersSortsAndPages_AndCountsWhatMatches()
        {
            var store = HistoryStore.Open(project);
            var a = store.Append(Run("select a", 0, durationMs: 30), new[] { new ResultSetInput { Table = Sample() } });
            var b = store.Append(Run("SELECT b", 5, success: false, connection: "c2", durationMs: 90), null);
            var c = store.Append(Run("select c", 10, runBy: "assistant", durationMs: 60), null);
            var legacy = Run("select d", 15, durationMs: 5);
            legacy.RunBy = null;
            var d = store.Append(legacy, null);
            store.Annotate(c.Id, "checked", new[] { "Weekly" }, true);

            var bySlowest = store.Query(new HistoryQuery { SortBy = HistorySortColumn.Duration, Skip = 1, Take = 2 });
            Assert.Equal((4, 4), (bySlowest.MatchedCount, bySlowest.TotalCount));
            Assert.Equal(new[] { c.Id, a.Id }, bySlowest.Rows.Select(r => r.Record.Id));
            Assert.Equal(new[] { 3, 1 }, bySlowest.Rows.Select(r => r.Number));

            Assert.Equal(new[] { a.Id }, Ids(store, new HistoryQuery { HasSavedResults = true }));
            Assert.Equal(new[] { b.Id }, Ids(store, new HistoryQuery { Status = " failed ", ConnectionId = "C2" }));
            Assert.Equal(new[] { c.Id }, Ids(store, new HistoryQuery { Tags = { "weekly" }, Starred = true }));
            // A run with no runner stamp counts as the user's own.
            Assert.Equal(new[] { d.Id, b.Id, a.Id }, Ids(store, new HistoryQuery { RunBy = "user" }));
            Assert.Equal(new[] { c.Id }, Ids(store, new HistoryQuery { ExcludeRunBy = "user" }));
            Assert.Equal(new[] { b.Id, a.Id }, Ids(store, new HistoryQuery { Text = "SELECT", FromUtc = Day, ToUtc = Day.AddMinutes(10) }));

            var count = store.CountMatching(new HistoryQuery { Engine = "SQLITE" });
            Assert.Equal((4, 1, 4), (count.Records, count.ResultSets, count.Total));

            var facets = store.GetFacets();
            Assert.Same(facets, store.GetFacets());
            Assert.Equal(new[] { "assistant", "user" }, facets.RunBys);
            Assert.Equal(new[] { "Weekly" }, facets.Tags);
            Assert.Equal(new[] { ("c1", 3), ("c2", 1) }, facets.Connections.Select(f => (f.Id, f.Runs)));
            Assert.Equal(Day.AddMinutes(15), facets.LastStartUtc);
        }

        private static IEnumerable<string> Ids(HistoryStore store, HistoryQuery query)
        {
            return store.Query(query).Rows.Select(r => r.Record.Id).ToArray();
        }

        [Fact]
        public void Annotations_AndDeletions_AreJournalled_AndSurviveReopening()
        {
            var store = HistoryStore.Open(project);
            var kept = store.Append(Run("select 1", 0), null);
            var gone = store.Append(Run("select 2", 1), null);
            store.Annotate(kept.Id, "first note", new[] { "a" });
            store.Annotate(kept.Id, starred: true);
            store.Annotate(kept.Id, "second note");
            store.Delete(gone.Id);
            store.Delete("unknown");
            Assert.Throws<KeyNotFoundException>(() => store.Annotate("unknown", "x"));

            var reopened = HistoryStore.Open(project);
            var record = reopened.Records.Single();
            Assert.Equal((kept.Id, "second note", true), (record.Id, record.Note, record.Starred));
            Assert.Equal(new[] { "a" }, record.Tags);
            Assert.Null(reopened.Get(gone.Id));
        }

        [Fact]
        public void AnotherWritersAppends_AreFollowedByRefresh()
        {
            var reader = HistoryStore.Open(project);
            var writer = HistoryStore.Open(project);
            var written = new List<string>();
            Action<string> listener = folder => written.Add(folder);
            HistoryStore.Written += listener;
            try
            {
                writer.Append(Run("select 1", 0), null);
                writer.Append(Run("select 2", 1), null);
            }
            finally
            {
                HistoryStore.Written -= listener;
            }
            Assert.Equal(new[] { writer.Folder, writer.Folder }, written);
            Assert.Equal(2, reader.Refresh());
            var mine = reader.Append(Run("select 3", 2), null);
            writer.Delete(mine.Id);
            Assert.Equal(-1, reader.Refresh());
            Assert.Equal(new[] { "select 1", "select 2" }, reader.Records.Select(r => r.Sql));
        }

        [Fact]
        public void DeleteMatchingAndCompact_ReclaimTheSpace_AndKeepTheRestReadable()
        {
            var store = HistoryStore.Open(project);
            store.StoreLimitBytes = 1;
            var old = store.Append(Run("select old", 0), new[] { new ResultSetInput { Table = Sample() } });
            var recent = store.Append(Run("select recent", 60 * 24 * 40), new[] { new ResultSetInput { Table = Sample() } });
            store.Annotate(recent.Id, "keep me");
            // Every blob got a store of its own under a one-byte limit.
            Assert.Equal(new[] { 1, 2 }, new[] { old.Sets[0].Data.Store, recent.Sets[0].Data.Store });

            Assert.Equal(1, store.DeleteMatching(new HistoryQuery { ToUtc = Day.AddDays(30) }));
            int storesBefore;
            long bytesBefore = store.SizeOnDisk(out storesBefore);
            var progress = new List<double>();
            var result = store.Compact(progress.Add, default(System.Threading.CancellationToken));
            Assert.Equal((1, 1, 2, 1, bytesBefore), (result.RecordsKept, result.RecordsRemoved, result.StoresBefore, result.StoresAfter, result.BytesBefore));
            Assert.True(result.BytesAfter < result.BytesBefore);
            Assert.Equal(1.0, progress.Last());

            var reopened = HistoryStore.Open(project);
            var record = reopened.Records.Single();
            Assert.Equal(("select recent", "keep me", 3), (record.Sql, record.Note, record.Sets[0].Data.Store));
            Assert.Equal(3, reopened.LoadResultSet(record, 0).Table.Rows.Count);
            Assert.Equal(new[] { "results-0003.ezstore" }, Directory.GetFiles(reopened.Folder, "*.ezstore").Select(Path.GetFileName));
        }

        [Fact]
        public void Summarize_CountsPerDayConnectionAndRunner_AndFindsReruns()
        {
            var store = HistoryStore.Open(project);
            store.Append(Run("select 1", 0, durationMs: 100), null);
            store.Append(Run("select 1", 5, success: false, durationMs: 300), null);
            store.Append(Run("select 2", 60 * 24 * 2, connection: "c2", runBy: "assistant", durationMs: 50), null);

            var summary = store.Summarize(new HistoryQuery(), 2, TimeSpan.Zero);
            Assert.Equal((3, 1), (summary.Total, summary.Failed));
            Assert.Equal(new[] { (Day.Date, 2, 1), (Day.Date.AddDays(1), 0, 0), (Day.Date.AddDays(2), 1, 0) },
                summary.PerDay.Select(d => (d.Day, d.Runs, d.Failed)));
            Assert.Equal(new[] { ("Conn c1", 2, 1), ("Conn c2", 1, 0) }, summary.ByConnection.Select(g => (g.Name, g.Runs, g.Failed)));
            Assert.Equal(new[] { "user", "assistant" }, summary.ByRunBy.Select(g => g.Name));
            Assert.Equal(new[] { 300L, 100L }, summary.Slowest.Select(r => r.DurationMs));
            var rerun = summary.MostRerun.Single();
            Assert.Equal(("select 1", 2, 400L, Day.AddMinutes(5)), (rerun.Name, rerun.Runs, rerun.TotalMs, rerun.LastStartUtc));
        }

        [Fact]
        public void ATornTail_IsSkipped_ButForeignBytes_StopFurtherWrites()
        {
            var store = HistoryStore.Open(project);
            store.Append(Run("select 1", 0), null);
            var journal = store.HistoryPath;
            using (var f = new FileStream(journal, FileMode.Append))
                f.Write(new byte[] { 80, 0, 0, 0, 1, 2, 3 }, 0, 7);
            var torn = HistoryStore.Open(project);
            Assert.Equal((1, -1L), (torn.Count, torn.DamagedAt));
            // The next writer cuts the torn frame off before appending.
            torn.Append(Run("select 2", 1), null);
            Assert.Equal(2, HistoryStore.Open(project).Count);

            long length = new FileInfo(journal).Length;
            using (var f = new FileStream(journal, FileMode.Append))
                f.Write(Enumerable.Repeat((byte)0xFF, 200).ToArray(), 0, 200);
            var damaged = HistoryStore.Open(project);
            Assert.Equal((2, length), (damaged.Count, damaged.DamagedAt));
            var error = Assert.Throws<HistoryAccessException>(() => damaged.Append(Run("select 3", 2), null));
            Assert.Contains("damaged at offset " + length, error.Message);
            // Compact keeps what can be read and clears the damage.
            damaged.Compact();
            Assert.Equal(-1, HistoryStore.Open(project).DamagedAt);
        }

        [Fact]
        public void AfterADamagedJournalIsDeleted_NewRunsAreAppendedAgain()
        {
            var store = HistoryStore.Open(project);
            store.Append(Run("select 1", 0), null);
            using (var f = new FileStream(store.HistoryPath, FileMode.Append))
                f.Write(Enumerable.Repeat((byte)0xFF, 200).ToArray(), 0, 200);
            var damaged = HistoryStore.Open(project);
            Assert.True(damaged.DamagedAt >= 0);

            File.Delete(damaged.HistoryPath);
            damaged.Append(Run("select 2", 1), null);
            Assert.Equal(new[] { "select 2" }, HistoryStore.Open(project).Records.Select(r => r.Sql));
        }

        [Fact]
        public void AChangedFrame_IsRejected_AndAChangedBlob_FailsItsIntegrityCheck()
        {
            var store = HistoryStore.Open(project);
            var record = store.Append(Run("select 1", 0), new[] { new ResultSetInput { Table = Sample() } });
            store.Append(Run("select 2", 1), null);

            var bytes = File.ReadAllBytes(store.HistoryPath);
            bytes[bytes.Length - 40] ^= 1;
            File.WriteAllBytes(store.HistoryPath, bytes);
            var reopened = HistoryStore.Open(project);
            Assert.Equal((1, 1), (reopened.Count, reopened.RejectedFrames));

            var storePath = Path.Combine(store.Folder, "results-0001.ezstore");
            var blob = File.ReadAllBytes(storePath);
            blob[record.Sets[0].Data.Offset + 30] ^= 1;
            File.WriteAllBytes(storePath, blob);
            Assert.Throws<HistoryAccessException>(() => reopened.OpenResultSet(reopened.Get(record.Id), 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => reopened.OpenResultSet(reopened.Get(record.Id), 1));
        }

        [Fact]
        public void AFileThatIsNotAHistory_IsRefusedWithAMessage()
        {
            Directory.CreateDirectory(Path.Combine(project, HistoryStore.FolderName));
            var path = Path.Combine(project, HistoryStore.FolderName, HistoryStore.HistoryFileName);
            File.WriteAllText(path, "this is some other file, long enough to have a header");
            var error = Assert.Throws<HistoryAccessException>(() => HistoryStore.Open(project));
            Assert.Equal("history.ezhist is not a saved-results file of this application.", error.Message);

            var header = new byte[40];
            System.Text.Encoding.ASCII.GetBytes("EZHIST1\0").CopyTo(header, 0);
            BitConverter.GetBytes(2).CopyTo(header, 8);
            File.WriteAllBytes(path, header);
            Assert.Contains("format version 2", Assert.Throws<HistoryAccessException>(() => HistoryStore.Open(project)).Message);
        }

        [Fact]
        public void NameOf_PrefersTheNameLine_ElseTheFirstLineOfText()
        {
            Assert.Equal("monthly", HistoryText.NameOf(new HistoryRecord { Sql = "\n  --name:  monthly \nselect 1" }));
            Assert.Equal("select 1", HistoryText.NameOf(new HistoryRecord { Sql = "\r\n   select 1   \r\nfrom t" }));
            Assert.Equal(160, HistoryText.NameOf(new HistoryRecord { Sql = new string('x', 500) }).Length);
            Assert.Equal(string.Empty, HistoryText.NameOf(null));
        }
    }
}
