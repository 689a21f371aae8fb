/*
 * Keeps one project's run history as a journal of sealed frames, with result-set blobs in rolling
 * store files, and serves filtered, sorted and summarized views over the loaded records. Open
 * reads the whole journal, locates frames with Frame.Walk, opens and parses them in parallel, then
 * applies them in journal order so later frames override earlier ones and tombstones remove ids.
 * Every write takes the in-process lock and then a named cross-process mutex, refreshes to pick up
 * other writers' frames, cuts bytes past the last accepted frame, appends, and updates the
 * in-memory list and index. Queries run on an array snapshot taken under the lock, stamped with a
 * version counter that each change bumps; Compact rewrites the kept records and their blobs into
 * new files and swaps them in.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalnoTo.History
{
    /// <summary>
    /// Durable execution history for one project: an append-only journal of runs (<c>history.ezhist</c>)
    /// plus result-set blobs in rolling store files (<c>results-NNNN.ezstore</c>).
    /// </summary>
    public sealed class HistoryStore
    {
        /// <summary>
        /// How long AcquireWriter blocks on the named mutex before it gives up and throws
        /// HistoryAccessException.
        /// </summary>
        static readonly TimeSpan WriterWait = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Shared settings for journal JSON: camelCase names, null members omitted, UTC dates, no
        /// indentation. Annotation, deletion and executed frames are written with them, and
        /// Compact's record clone also goes through them. Executed frames are read back with
        /// RecordJson.Read instead.
        /// </summary>
        static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            Formatting = Formatting.None
        };

        /// <summary>The history folder name, directly under the project folder.</summary>
        public const string FolderName = "Execution Results";

        /// <summary>The journal file name.</summary>
        public const string HistoryFileName = "history.ezhist";

        /// <summary>The longest day series a summary returns.</summary>
        public const int SummaryMaxDays = 366;

        /// <summary>
        /// The first byte of each opened frame payload; ParseFrame switches on it. These values are
        /// stored in the journal, so existing files depend on them.
        /// </summary>
        const byte KindExecuted = 1;
        const byte KindAnnotated = 2;
        const byte KindDeleted = 3;
        /// <summary>
        /// Record count from which filtering and name resolution split the work across cores in
        /// 2048-item ranges; smaller inputs use a plain loop.
        /// </summary>
        const int ParallelFrom = 8192;

        /// <summary>
        /// The "Execution Results" folder under the project folder; the journal and every
        /// results-NNNN.ezstore file live directly in it.
        /// </summary>
        readonly string _folder;
        readonly string _historyPath;
        /// <summary>
        /// Guards every field below; all public members that touch records or file positions take
        /// it.
        /// </summary>
        readonly object _gate = new object();
        /// <summary>
        /// Loaded records in journal order; the index of a record here is its 1-based Number minus
        /// one in query rows.
        /// </summary>
        readonly List<HistoryRecord> _records = new List<HistoryRecord>();
        /// <summary>
        /// Id lookup kept in step with _records; each add, replace and removal updates both.
        /// </summary>
        readonly Dictionary<string, HistoryRecord> _byId = new Dictionary<string, HistoryRecord>(StringComparer.Ordinal);
        /// <summary>
        /// First SQL text seen for each sql_hash; later records with the same hash are pointed at
        /// that one string.
        /// </summary>
        readonly Dictionary<string, string> _sqlByHash = new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>
        /// Intern table used by Share; it is emptied only by Load.
        /// </summary>
        readonly Dictionary<string, string> _shared = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// Key unwrapped from the journal header; null until a journal is loaded or created, and
        /// OpenResultSet refuses to read without it.
        /// </summary>
        ProjectKey _key;
        FileHeader _header;
        /// <summary>
        /// Absolute journal offset just past the last accepted frame. Refresh reads from here and
        /// appends write here, so any bytes beyond it are treated as not belonging to the history.
        /// </summary>
        long _readPos;
        /// <summary>
        /// Distinct ids absorbed from executed frames since the last Load or Compact. Deletes do
        /// not decrement it, so Compact can report deleted runs as removed.
        /// </summary>
        int _executedSeen;
        /// <summary>
        /// Change stamp; written only through Bump and read through Version, both with Interlocked.
        /// </summary>
        long _version;
        /// <summary>
        /// Facets from the last GetFacets call, reused while their Version equals the current one.
        /// </summary>
        HistoryFacets _facets;
        // Phase timings of the last load, read by profilers; not part of the format.
        internal double LoadReadMs;
        /// <summary>
        /// Written by every Absorb, including refreshes, so after a Refresh these describe the
        /// refresh rather than the initial load.
        /// </summary>
        internal double LoadWalkMs;
        internal double LoadParseMs;
        internal double LoadApplyMs;
        /// <summary>
        /// Static totals shared by all stores and threads, added to with Interlocked and never
        /// reset here.
        /// </summary>
        internal static long CryptoTicks;
        internal static long JsonTicks;

        /// <summary>When non-zero, result stores roll to a new file once a store exceeds this many
        /// bytes (a single blob larger than the limit still gets a store of its own).</summary>
        public long StoreLimitBytes { get; set; } = 268435456L;

        /// <summary>
        /// Only computes paths; Open is the entry point because it also loads.
        /// </summary>
        HistoryStore(string projectFolder)
        {
            _folder = Path.Combine(projectFolder, FolderName);
            _historyPath = Path.Combine(_folder, HistoryFileName);
        }

        /// <summary>The history folder (...\Execution Results).</summary>
        public string Folder { get { return _folder; } }
        /// <summary>The journal path (...\Execution Results\history.ezhist).</summary>
        public string HistoryPath { get { return _historyPath; } }
        /// <summary>Frames the loader refused (torn write or damage); see DamagedAt.</summary>
        public int RejectedFrames { get; private set; }
        /// <summary>Offset of the first damaged frame, or -1 when the journal is intact.</summary>
        public long DamagedAt { get { return _damagedAt; } }
        /// <summary>
        /// Set by Absorb at the first damaged frame and cleared by Load, Compact, journal creation
        /// or the journal's disappearance; while it is set, every write path throws.
        /// </summary>
        long _damagedAt = -1;

        /// <summary>The loaded records in journal order. Never null.</summary>
        public IReadOnlyList<HistoryRecord> Records { get { lock (_gate) { return _records.ToList(); } } }
        /// <summary>The number of loaded records.</summary>
        public int Count { get { lock (_gate) { return _records.Count; } } }
        /// <summary>Gets the loaded record with the given id, or null.</summary>
        public HistoryRecord Get(string id) { lock (_gate) { HistoryRecord r; return id != null && _byId.TryGetValue(id, out r) ? r : null; } }

        /// <summary>Opens (and loads) the history of a project. The folder and files are created on
        /// the first append. Loading uses every CPU and accepts damage frame by frame.</summary>
        public static HistoryStore Open(string projectFolder, Action<double> progress = null, CancellationToken cancellation = default(CancellationToken))
        {
            // The store is usable even when the journal file does not exist; it is then empty
            // until the first write creates the files.
            var store = new HistoryStore(projectFolder);
            store.Load(progress, cancellation);
            return store;
        }

        /// <summary>
        /// Load takes _gate itself, but the lock is reentrant, so RefreshLocked and
        /// EnsureFilesLocked can call it while already holding the lock.
        /// </summary>
        void Load(Action<double> progress, CancellationToken cancellation)
        {
            lock (_gate)
            {
                // Bumped before anything is read, so any version stamp or cached facets taken
                // before the reload become stale even when the file turns out to be missing.
                Bump();
                _records.Clear();
                _byId.Clear();
                _sqlByHash.Clear();
                _shared.Clear();
                _executedSeen = 0;
                RejectedFrames = 0;
                _damagedAt = -1;
                _key = null;
                _header = null;
                // No journal: the empty state above stands, with _header null, which is what
                // EnsureFilesLocked and RefreshLocked test to know nothing was loaded.
                if (!File.Exists(_historyPath))
                {
                    if (progress != null) progress(1.0);
                    return;
                }
                var total = Stopwatch.StartNew();
                // The whole journal is held in memory at once; the parallel parse needs random
                // access to every frame.
                byte[] data = ReadAll(_historyPath);
                LoadReadMs = total.Elapsed.TotalMilliseconds;
                // Reads and checks the header at the start of the buffer; its length is where the
                // first frame begins.
                _header = FileHeader.Read(data, FileHeader.HistoryMagic, HistoryFileName);
                _key = ProjectKey.Unwrap(_header.WrappedKey);
                // Provisional position; Absorb replaces it with the offset where walking stopped.
                _readPos = _header.Length;
                Absorb(data, _header.Length, 0, progress, cancellation);
                if (progress != null) progress(1.0);
            }
        }

        /// <summary>
        /// Reads with sharing that lets other processes keep writing or even delete the file. The
        /// length is taken once when the stream opens: bytes appended later are left for the next
        /// Refresh, and a short read trims the array to what arrived.
        /// </summary>
        static byte[] ReadAll(string path)
        {
            using (var source = new FileStream(path, FileMode.Open, FileAccess.Read,
                FileShare.ReadWrite | FileShare.Delete))
            {
                var bytes = new byte[source.Length];
                int read = 0;
                while (read < bytes.Length)
                {
                    int n = source.Read(bytes, read, bytes.Length - read);
                    if (n <= 0)
                        break;
                    read += n;
                }
                if (read < bytes.Length)
                    Array.Resize(ref bytes, read);
                return bytes;
            }
        }

        // Walks the frames in data[from..] and absorbs them. baseOffset shifts the reported
        // offsets (and DamagedAt) so they are absolute in the journal file.
        void Absorb(byte[] data, long from, long baseOffset, Action<double> progress, CancellationToken cancellation)
        {
            // Phase 1 walks the frame boundaries sequentially, phase 2 opens and parses frames in
            // parallel, phase 3 applies them in order; the stopwatch times each phase.
            var walked = Stopwatch.StartNew();
            var frames = new List<long>();
            long end;
            bool damaged;
            // Each frame is packed into one long: the offset within data in the high 32 bits and
            // the payload length in the low 32. For example offset 100 with payload 40 becomes
            // (100 << 32) | 40, and the parse loop splits it back the same way.
            Frame.Walk(data, from, (offset, payload) => frames.Add(((long)offset << 32) | (uint)payload), out end, out damaged);
            LoadWalkMs = walked.Elapsed.TotalMilliseconds;
            walked.Restart();
            var parsed = new Parsed[frames.Count];
            int done = 0;
            // Copied once so every worker uses the same key without touching the field.
            var key = _key;
            // Decryption and JSON parsing are CPU bound; they run on all cores.
            var previousMode = GCSettings.LatencyMode;
            // For large batches the GC is asked for sustained low latency during the parse; the
            // finally restores the previous mode even when cancellation or an exception escapes.
            if (frames.Count > 2000)
                GCSettings.LatencyMode = GCLatencyMode.SustainedLowLatency;
            try
            {
                // Each worker writes only its own slot of parsed, so no locking is needed. A
                // cancelled token stops the loop and the resulting exception leaves Load before
                // anything is applied.
                if (frames.Count > 0)
                    Parallel.For(0, frames.Count,
                        new ParallelOptions { CancellationToken = cancellation, MaxDegreeOfParallelism = Math.Max(1, Environment.ProcessorCount) },
                        () => 0,
                        (i, state, local) =>
                        {
                            long packed = frames[i];
                            int frameOffset = (int)(packed >> 32);
                            int payloadLength = (int)packed;
                            parsed[i] = ParseFrame(key, data, frameOffset, payloadLength);
                            int n = Interlocked.Increment(ref done);
                            // Progress is reported on every 1024th frame and capped at 0.99; Load
                            // reports 1.0 only after the apply phase finishes.
                            if (progress != null && (n & 1023) == 0)
                                progress(Math.Min(0.99, (double)n / frames.Count));
                            return local;
                        },
                        local => { });
            }
            finally { GCSettings.LatencyMode = previousMode; }
            LoadParseMs = walked.Elapsed.TotalMilliseconds;
            walked.Restart();
            // Application is sequential (and cheap): frame order is journal order and therefore
            // last-write-wins.
            var deleted = new HashSet<string>(StringComparer.Ordinal);
            // parsed is indexed in walk order, so this loop sees frames in journal order whatever
            // order the workers finished in.
            foreach (var one in parsed)
            {
                // Frames that failed to open or parse are counted and skipped; the remaining
                // frames are still applied.
                if (one == null || one.Bad) { RejectedFrames++; continue; }
                switch (one.Kind)
                {
                    case KindExecuted:
                        ApplyExecuted((HistoryRecord)one.Value);
                        break;
                    case KindAnnotated:
                        ApplyAnnotation((Annotation)one.Value);
                        break;
                    case KindDeleted:
                        // Tombstones are gathered and applied once after the loop, so a deleted id
                        // is removed from this batch even if its executed frame comes after the
                        // tombstone, and the list is scanned once instead of once per delete.
                        deleted.Add(((Deletion)one.Value).Id);
                        break;
                }
            }
            if (deleted.Count > 0)
            {
                // Removes from both the list and the index, keeping them in step.
                _records.RemoveAll(r => deleted.Contains(r.Id));
                foreach (var id in deleted) _byId.Remove(id);
                Bump();
            }
            LoadApplyMs = walked.Elapsed.TotalMilliseconds;
            // Next Refresh starts here. When the walk stopped at damage this is the damaged frame,
            // so the unreadable bytes are never absorbed.
            _readPos = baseOffset + end;
            // Only the first damage offset is kept; a later refresh cannot move it while it is
            // set.
            if (damaged && _damagedAt < 0)
                _damagedAt = baseOffset + end;
        }

        /// <summary>
        /// Returns a Parsed for one frame and never throws for a frame that cannot be opened or
        /// whose JSON is invalid. Crypto and JSON time go into the static tick counters.
        /// </summary>
        static Parsed ParseFrame(ProjectKey key, byte[] data, int offset, int payload)
        {
            byte[] plain;
            int plainLength;
            long crypto = Stopwatch.GetTimestamp();
            bool opened = Frame.TryOpenInPlace(key, data, offset, payload, out plain, out plainLength);
            long afterCrypto = Stopwatch.GetTimestamp();
            Interlocked.Add(ref CryptoTicks, afterCrypto - crypto);
            // A payload needs at least the kind byte plus one byte of JSON; anything shorter is
            // rejected like a frame that failed to open.
            if (!opened || plainLength < 2)
                return new Parsed { Bad = true };
            try
            {
                // Only annotation and deletion frames are decoded to a string; executed records
                // are parsed straight from the bytes after the kind byte.
                string text = plain[0] == KindExecuted ? null : Encoding.UTF8.GetString(plain, 1, plainLength - 1);
                switch (plain[0])
                {
                    case KindExecuted:
                        {
                            var parsed = new Parsed { Kind = KindExecuted, Value = RecordJson.Read(plain, 1, plainLength - 1) };
                            // The interning of each record's strings happens in ApplyExecuted, as
                            // does the sql_hash dictionary; parse time is JSON only.
                            Interlocked.Add(ref JsonTicks, Stopwatch.GetTimestamp() - afterCrypto);
                            return parsed;
                        }
                    case KindAnnotated:
                        return new Parsed { Kind = KindAnnotated, Value = JsonConvert.DeserializeObject<Annotation>(text, Json) };
                    case KindDeleted:
                        return new Parsed { Kind = KindDeleted, Value = JsonConvert.DeserializeObject<Deletion>(text, Json) };
                    // An unknown kind byte counts as a rejected frame.
                    default:
                        return new Parsed { Bad = true };
                }
            }
            catch (JsonException) { return new Parsed { Bad = true }; }
        }

        /// <summary>
        /// Adds or replaces one record in memory; called by loading and by every write path, always
        /// under _gate.
        /// </summary>
        void ApplyExecuted(HistoryRecord record)
        {
            // A record without an id cannot be indexed and is dropped silently.
            if (record == null || string.IsNullOrEmpty(record.Id))
                return;
            // The agent writes the full SQL with a sql_hash; repeats of the same statement share
            // one string here (their JSON was equal byte by byte, so nothing is lost), and the
            // other repeated strings of a column are interned too.
            if (!string.IsNullOrEmpty(record.SqlHash) && record.Sql != null)
            {
                string seen;
                // With hashes h1, h1, h2 the second h1 record gets the first record's SQL string
                // instance and h2 adds a new entry.
                if (_sqlByHash.TryGetValue(record.SqlHash, out seen))
                    record.Sql = seen;
                else
                    _sqlByHash[record.SqlHash] = record.Sql;
            }
            // Interning replaces field values on the record object itself, including on the draft
            // passed to Append.
            record.Pc = Share(record.Pc);
            record.User = Share(record.User);
            record.ProjectId = Share(record.ProjectId);
            record.ProjectName = Share(record.ProjectName);
            record.ConnectionId = Share(record.ConnectionId);
            record.ConnectionName = Share(record.ConnectionName);
            record.SelectionPath = Share(record.SelectionPath);
            record.Engine = Share(record.Engine);
            record.Environment = Share(record.Environment);
            record.Server = Share(record.Server);
            record.Database = Share(record.Database);
            record.Tab = Share(record.Tab);
            record.Status = Share(record.Status);
            record.AppVersion = Share(record.AppVersion);
            record.ModuleVersion = Share(record.ModuleVersion);
            record.ScriptFile = Share(record.ScriptFile);
            record.SqlHash = Share(record.SqlHash);
            HistoryRecord previous;
            // An id already present is replaced: the old object leaves the list and the new one
            // goes to the end, so its position and Number change. Only a new id counts toward
            // _executedSeen.
            if (_byId.TryGetValue(record.Id, out previous))
                _records.Remove(previous);
            else
                _executedSeen++;
            _records.Add(record);
            _byId[record.Id] = record;
            Bump();
        }

        /// <summary>
        /// Returns the first instance stored for an equal string; null and empty pass through
        /// unchanged and are never stored.
        /// </summary>
        string Share(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            string shared;
            if (_shared.TryGetValue(value, out shared))
                return shared;
            _shared[value] = value;
            return value;
        }

        /// <summary>
        /// Merges an annotation into its record in memory. An annotation for an unknown id, such as
        /// one for a deleted run or for a run whose frame was rejected, is ignored.
        /// </summary>
        void ApplyAnnotation(Annotation a)
        {
            HistoryRecord record;
            if (a == null || a.Id == null || !_byId.TryGetValue(a.Id, out record))
                return;
            // Bumped before the fields change, so readers that compare versions see the annotation
            // as a change.
            Bump();
            // A null member leaves that field as it was, so a note-only annotation keeps the tags.
            // An empty string or empty list is not null and replaces the value.
            if (a.Note != null) record.Note = a.Note;
            if (a.Tags != null) record.Tags = a.Tags;
            if (a.Starred.HasValue) record.Starred = a.Starred.Value;
        }

        /// <summary>
        /// Adds what another writer (this or another process) appended since the last load, so a open
        /// window follows the live file without reloading everything.
        /// </summary>
        public int Refresh()
        {
            // Returns the net change in record count, which can be negative after tombstones or a
            // reload that shrank the history.
            lock (_gate) { int before = _records.Count; RefreshLocked(); return _records.Count - before; }
        }

        void RefreshLocked()
        {
            // A missing journal while a header is loaded means the history was removed; all state
            // is dropped, including the damage flag, so the next write creates a fresh journal.
            if (!File.Exists(_historyPath))
            {
                // Deleted under us (a Clear): a previously loaded history is now empty.
                if (_header != null) { _records.Clear(); _byId.Clear(); _header = null; _key = null; _readPos = 0; _damagedAt = -1; Bump(); }
                return;
            }
            // Length read before deciding, so a file that grows right after this is picked up by a
            // later refresh.
            long length = new FileInfo(_historyPath).Length;
            // A full reload happens when nothing was loaded, when the file is shorter than what
            // was already consumed, or when the header id differs, as after another process
            // compacted.
            if (_header == null || length < _readPos || HeaderChanged())
            {
                Load(null, CancellationToken.None);
                return;
            }
            // Nothing new since the last read.
            if (length == _readPos)
                return;
            // Only the unread tail is read; Absorb gets _readPos as baseOffset so damage offsets
            // and the new read position stay absolute in the file.
            byte[] data = ReadFrom(_historyPath, _readPos);
            Absorb(data, 0, _readPos, null, CancellationToken.None);
        }

        /// <summary>
        /// Reads the first 28 bytes and compares bytes 12 to 27, read as a Guid, with the loaded
        /// header id. A file shorter than 28 bytes counts as changed, which forces a reload.
        /// </summary>
        bool HeaderChanged()
        {
            using (var f = new FileStream(_historyPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                var buffer = new byte[28];
                if (f.Read(buffer, 0, 28) < 28)
                    return true;
                var id = new Guid(buffer.Skip(12).Take(16).ToArray());
                return id != _header.Id;
            }
        }

        /// <summary>
        /// Reads from position to the end of the file; a position past the end gives an empty array
        /// because of the Math.Max.
        /// </summary>
        static byte[] ReadFrom(string path, long position)
        {
            using (var f = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                f.Seek(position, SeekOrigin.Begin);
                var bytes = new byte[Math.Max(0, f.Length - position)];
                int read = 0;
                while (read < bytes.Length)
                {
                    int n = f.Read(bytes, read, bytes.Length - read);
                    if (n <= 0) break;
                    read += n;
                }
                if (read < bytes.Length) Array.Resize(ref bytes, read);
                return bytes;
            }
        }

        // One writer per history file at a time (single writer per file; other instances wait
        // briefly for it). The mutex is named from the path's hash.
        Mutex AcquireWriter()
        {
            // The mutex name comes from SHA-1 of the lower-cased journal path, so two spellings of
            // the path that differ only in case share one mutex. The Local prefix limits the name
            // to the current session.
            string name;
            using (var hash = SHA1.Create())
                name = @"Local\RenleFen2.History." + Hex(hash.ComputeHash(Encoding.UTF8.GetBytes(_historyPath.ToLowerInvariant())));
            var mutex = new Mutex(false, name);
            bool owned;
            // AbandonedMutexException means the previous owner exited while holding the mutex;
            // ownership still passes to this thread, so it is treated as acquired, and the refresh
            // that follows deals with whatever that writer left.
            try { owned = mutex.WaitOne(WriterWait); }
            catch (AbandonedMutexException) { owned = true; }
            // On timeout the handle is disposed before throwing; no state has changed at that
            // point.
            if (!owned) { mutex.Dispose(); throw new HistoryAccessException("Another instance of the application is saving results of this project at this moment; try again in a moment."); }
            return mutex;
        }

        /// <summary>
        /// Two uppercase hex digits per byte, for example bytes 0x0A 0xFF give "0AFF".
        /// </summary>
        static string Hex(byte[] bytes)
        {
            var s = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) s.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return s.ToString();
        }

        // Under the writer mutex: make sure the journal exists with a key, and pull anything a
        // previous (or simultaneous) writer appended.
        void EnsureFilesLocked()
        {
            // Fast path: a loaded header and an existing file mean there is nothing to create.
            if (_header != null && File.Exists(_historyPath))
                return;
            Directory.CreateDirectory(_folder);
            // The journal was created by someone else after this store loaded it as absent, so it
            // is loaded instead of overwritten.
            if (File.Exists(_historyPath))
            {
                Load(null, CancellationToken.None);
                return;
            }
            // A new journal gets a fresh key and header id; result stores created later copy this
            // wrapped key into their own headers.
            _key = ProjectKey.Create();
            _header = new FileHeader { Magic = FileHeader.HistoryMagic, Id = Guid.NewGuid(), WrappedKey = _key.Wrap() };
            var bytes = _header.ToBytes();
            // CreateNew throws if the file appeared in the meantime instead of overwriting it.
            // Flush(true) puts the header on disk before any frame is appended.
            using (var f = new FileStream(_historyPath, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
            {
                f.Write(bytes, 0, bytes.Length);
                f.Flush(true);
            }
            // The read position starts right after the header, where the first frame will go.
            _readPos = bytes.Length;
            _damagedAt = -1;
            _records.Clear();
            _byId.Clear();
        }

        // Appends a frame at the tracked end of the journal; when another writer has appended, a
        // torn (unreadable) last frame is cut off first so the new frame is not lost behind it.
        void PrepareToAppendLocked()
        {
            // Order matters: the file must exist first, then the refresh brings in every frame
            // another writer appended, so _readPos is the true end of valid frames before anything
            // is written.
            EnsureFilesLocked();
            RefreshLocked();
            // A journal with a known damaged frame is never appended to; Compact is what clears
            // _damagedAt.
            if (_damagedAt >= 0)
                throw new HistoryAccessException("The history file is damaged at offset " + _damagedAt + "; nothing is added to it. Compact the history (it keeps everything that can be read) or restore it from a backup.");
            // Bytes past _readPos that the refresh did not flag as damage are cut off so the next
            // frame lands directly after the last accepted one.
            if (new FileInfo(_historyPath).Length > _readPos)
            {
                using (var f = new FileStream(_historyPath, FileMode.Open, FileAccess.Write, FileShare.Read))
                {
                    f.SetLength(_readPos);
                    f.Flush(true);
                }
            }
        }

        /// <summary>
        /// Writes at _readPos rather than at the file's end, so it relies on PrepareToAppendLocked
        /// having run under the same mutex. The frame is flushed to disk before the read position
        /// moves and before the caller updates memory.
        /// </summary>
        void AppendFrameLocked(byte[] frame)
        {
            using (var f = new FileStream(_historyPath, FileMode.Open, FileAccess.Write, FileShare.Read))
            {
                f.Seek(_readPos, SeekOrigin.Begin);
                f.Write(frame, 0, frame.Length);
                f.Flush(true);
            }
            _readPos += frame.Length;
        }

        /// <summary>
        /// Builds a frame's plaintext as the kind byte followed by the UTF-8 JSON of value, then
        /// seals it. A deletion of id "abc" becomes byte 3 followed by the bytes of {"id":"abc"}.
        /// </summary>
        static byte[] Event(ProjectKey key, byte kind, object value)
        {
            var raw = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, Json));
            var plain = new byte[raw.Length + 1];
            plain[0] = kind;
            Buffer.BlockCopy(raw, 0, plain, 1, raw.Length);
            return Frame.Seal(key, plain);
        }

        /// <summary>
        /// Numbers are padded to four digits, so store 7 is results-0007.ezstore.
        /// </summary>
        string StorePath(int number) { return Path.Combine(_folder, "results-" + number.ToString("D4", CultureInfo.InvariantCulture) + ".ezstore"); }

        /// <summary>
        /// Highest store number on disk, or 0 when there is none. Only names with exactly four
        /// digits after "results-" count, and NumberStyles.None rejects signs and spaces.
        /// </summary>
        int LatestStoreNumber()
        {
            int latest = 0;
            foreach (var file in Directory.GetFiles(_folder, "results-*.ezstore"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                int number;
                if (name.Length == "results-".Length + 4 && int.TryParse(name.Substring("results-".Length), NumberStyles.None, CultureInfo.InvariantCulture, out number) && number > latest)
                    latest = number;
            }
            return latest;
        }

        // Appends one sealed blob to a store file, rolling to the next file when the current one
        // would grow past the limit. storeNumber is updated in place.
        StoreRef AppendToStoreLocked(byte[] frame, ref int storeNumber)
        {
            // 0 means no store has been chosen for this write yet; it starts at the latest
            // existing store, or 1 for an empty folder.
            if (storeNumber == 0)
                storeNumber = Math.Max(1, LatestStoreNumber());
            string path = StorePath(storeNumber);
            // Size of a store file that holds only its header; used to tell an empty store from
            // one that already has blobs.
            int headerSize = 32 + _header.WrappedKey.Length;
            while (true)
            {
                // A store file is created on demand with its own header id and the journal's
                // wrapped key.
                if (!File.Exists(path))
                {
                    var header = new FileHeader { Magic = FileHeader.StoreMagic, Id = Guid.NewGuid(), WrappedKey = _header.WrappedKey };
                    var bytes = header.ToBytes();
                    using (var f = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
                    {
                        f.Write(bytes, 0, bytes.Length);
                        f.Flush(true);
                    }
                }
                long size = new FileInfo(path).Length;
                // The blob stays in this store if the store is still empty or the blob fits under
                // the limit. With a 256 MiB limit, a store at 200 MiB and a 100 MiB blob, 300 MiB
                // is over the limit, so the loop moves to the next number; a 300 MiB blob into an
                // empty store stays there.
                if (size <= headerSize || size + frame.Length <= StoreLimitBytes)
                    break;
                // The caller's storeNumber moves with the roll, so the next blob of the same run
                // starts from the new store.
                storeNumber++;
                path = StorePath(storeNumber);
            }
            long offset;
            using (var f = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.Read))
            {
                // The blob's offset is the file length at the moment of writing; together with the
                // store number and length it is all a reader needs to find it.
                offset = new FileInfo(path).Length;
                f.Seek(offset, SeekOrigin.Begin);
                f.Write(frame, 0, frame.Length);
                f.Flush(true);
            }
            return new StoreRef { Store = storeNumber, Offset = offset, Length = frame.Length };
        }

        /// <summary>
        /// Appends one run with its result sets: the blobs first, then the journal record. The
        /// passed record is filled in and returned as appended (with its new id and sql_hash).
        /// </summary>
        public HistoryRecord Append(HistoryRecord draft, IReadOnlyList<ResultSetInput> sets)
        {
            // The event is raised only after the core has returned and released the lock, so
            // handlers may query the store.
            var record = AppendCore(draft, sets);
            RaiseWritten(_folder);
            return record;
        }

        /// <summary>Raised after a local write lands (Append, Annotate, Delete, Compact) with the
        /// history folder. An in-process change feed: a listener reacts at once instead of on the
        /// next timer tick. Synchronous on the writer's thread — a handler must return quickly
        /// (signal, never load). Writes by another process are not raised.</summary>
        public static event Action<string> Written;

        internal static void RaiseWritten(string folder)
        {
            // Copied to a local so handlers added or removed during the loop do not affect this
            // raise.
            var handlers = Written;
            if (handlers == null) return;
            foreach (Action<string> handler in handlers.GetInvocationList())
            {
                // Each handler is called separately, so one that throws does not stop the others.
                try { handler(folder); }
                catch (Exception) { /* one bad listener must never take the write path down */ }
            }
        }

        /// <summary>
        /// Result blobs are written and flushed before the journal frame that points at them. If
        /// the run stops in between, the blobs are left unreferenced and the next Compact does not
        /// copy them.
        /// </summary>
        HistoryRecord AppendCore(HistoryRecord draft, IReadOnlyList<ResultSetInput> sets)
        {
            if (draft == null) throw new ArgumentNullException("draft");
            lock (_gate)
            {
                using (var writer = AcquireWriter())
                {
                    try
                    {
                        PrepareToAppendLocked();
                        // Id, save time and sql_hash are always assigned here; any values the
                        // caller set are overwritten.
                        draft.Id = Guid.NewGuid().ToString("N");
                        draft.SavedUtc = DateTime.UtcNow;
                        draft.SqlHash = HashOf(draft.Sql);
                        // Any Sets the caller set are replaced with one entry per input; with sets
                        // null the run is saved with an empty list.
                        draft.Sets = new List<SavedSetInfo>();
                        int storeNumber = 0;
                        if (sets != null)
                            for (int i = 0; i < sets.Count; i++)
                            {
                                var input = sets[i];
                                // Index is the position in sets, so it matches the index
                                // OpenResultSet and LoadResultSet expect.
                                var info = new SavedSetInfo
                                {
                                    Index = i,
                                    Name = input.Name,
                                    Rows = input.Table == null ? 0 : input.Table.Rows.Count,
                                    Capped = input.Capped
                                };
                                // An input without a table still gets an entry, with 0 rows and no
                                // Data; OpenResultSet refuses to open such an entry.
                                if (input.Table != null)
                                {
                                    foreach (DataColumn column in input.Table.Columns)
                                    {
                                        info.Columns.Add(column.ColumnName);
                                        info.Types.Add(column.DataType.FullName);
                                    }
                                    // The table is encoded, sealed with the journal key and
                                    // appended as one blob; storeNumber is shared by all sets of
                                    // this run.
                                    info.Data = AppendToStoreLocked(Frame.Seal(_key, ResultBlob.Encode(input.Table)), ref storeNumber);
                                }
                                draft.Sets.Add(info);
                            }
                        // Zero is taken to mean not given, so the counts default to the saved sets
                        // and the statements list.
                        if (draft.GridCount == 0) draft.GridCount = draft.Sets.Count;
                        if (draft.StatementCount == 0 && draft.Statements != null) draft.StatementCount = draft.Statements.Count;
                        AppendFrameLocked(Event(_key, KindExecuted, draft));
                        // The draft object itself becomes the loaded record, so later changes the
                        // caller makes to it show up in memory without being journaled.
                        ApplyExecuted(draft);
                        return draft;
                    }
                    finally { writer.ReleaseMutex(); }
                }
            }
        }

        /// <summary>
        /// Appends many run records in one go, under a single writer lock and one file open.
        /// Each record's id, saved_utc and sql_hash are assigned here, exactly as Append does.
        /// </summary>
        internal void BulkAppend(IEnumerable<HistoryRecord> drafts)
        {
            // Unlike Append there are no result sets and no Written event; drafts are enumerated
            // while both the lock and the mutex are held.
            lock (_gate)
            {
                using (var writer = AcquireWriter())
                {
                    try
                    {
                        PrepareToAppendLocked();
                        using (var f = new FileStream(_historyPath, FileMode.Open, FileAccess.Write, FileShare.Read))
                        {
                            f.Seek(_readPos, SeekOrigin.Begin);
                            foreach (var record in drafts)
                            {
                                // Each record gets its own id, timestamp and hash, so SavedUtc can
                                // differ slightly between records of one batch.
                                record.Id = Guid.NewGuid().ToString("N");
                                record.SavedUtc = DateTime.UtcNow;
                                record.SqlHash = HashOf(record.Sql);
                                var frame = Event(_key, KindExecuted, record);
                                f.Write(frame, 0, frame.Length);
                                // The read position and memory advance frame by frame, so the
                                // records applied always match what has been written to the
                                // stream.
                                _readPos += frame.Length;
                                ApplyExecuted(record);
                            }
                            f.Flush(true);
                        }
                    }
                    finally { writer.ReleaseMutex(); }
                }
            }
        }

        /// <summary>Adds an annotation to a run, optionally replacing the lists.</summary>
        public void Annotate(string id, string note = null, IEnumerable<string> tags = null, bool? starred = null)
        {
            // Written is raised only when AnnotateCore returns normally.
            AnnotateCore(id, note, tags, starred);
            RaiseWritten(_folder);
        }

        void AnnotateCore(string id, string note, IEnumerable<string> tags, bool? starred)
        {
            lock (_gate)
            {
                using (var writer = AcquireWriter())
                {
                    try
                    {
                        PrepareToAppendLocked();
                        // Unlike Delete, an unknown id is an error here; the check runs after the
                        // refresh, so ids appended by other writers are found.
                        if (!_byId.ContainsKey(id))
                            throw new KeyNotFoundException("No record with the id " + id + ".");
                        // Tags are copied into a list so the frame does not depend on the caller's
                        // enumerable later.
                        var annotation = new Annotation { Id = id, Note = note, Tags = tags == null ? null : tags.ToList(), Starred = starred };
                        AppendFrameLocked(Event(_key, KindAnnotated, annotation));
                        ApplyAnnotation(annotation);
                    }
                    finally { writer.ReleaseMutex(); }
                }
            }
        }

        /// <summary>
        /// Removes a run from the journal: a tombstone frame is appended and the record stops
        /// appearing in queries and in every reader. A no-op for an unknown id.
        /// </summary>
        public void Delete(string id)
        {
            // Written is raised even when the id was unknown and nothing was written.
            DeleteCore(id);
            RaiseWritten(_folder);
        }

        void DeleteCore(string id)
        {
            lock (_gate)
            {
                using (var writer = AcquireWriter())
                {
                    try
                    {
                        PrepareToAppendLocked();
                        HistoryRecord record;
                        // Unknown ids return without writing; the finally still releases the
                        // mutex.
                        if (!_byId.TryGetValue(id, out record))
                            return;
                        // The tombstone is on disk before the record leaves memory, matching the
                        // order the loader uses.
                        AppendFrameLocked(Event(_key, KindDeleted, new Deletion { Id = id }));
                        _records.Remove(record);
                        _byId.Remove(id);
                        Bump();
                    }
                    finally { writer.ReleaseMutex(); }
                }
            }
        }

        /// <summary>Hex SHA-256 of the comparison form of a SQL text.</summary>
        public static string HashOf(string sql)
        {
            // SQL is compared after turning CRLF into LF and trimming, so "SELECT 1\r\n" and "
            // SELECT 1" hash alike; null hashes like an empty string. The result is 64 uppercase
            // hex characters.
            var normalized = (sql ?? string.Empty).Replace("\r\n", "\n").Trim();
            using (var sha = SHA256.Create())
                return Hex(sha.ComputeHash(Encoding.UTF8.GetBytes(normalized)));
        }

        /// <summary>
        /// Opens one saved result set for reading: header, column names, every row (streamed).
        /// </summary>
        public ResultSetReader OpenResultSet(HistoryRecord record, int index)
        {
            // The record must have a Data pointer at index; entries saved without a table fail
            // here.
            if (record == null) throw new ArgumentNullException("record");
            if (index < 0 || index >= record.Sets.Count || record.Sets[index].Data == null)
                throw new ArgumentOutOfRangeException("index", "The record has no saved result set " + index + ".");
            var reference = record.Sets[index].Data;
            ProjectKey key;
            // Only the key is read under the lock; the blob is read afterwards without holding it.
            lock (_gate) { key = _key; }
            if (key == null)
                throw new HistoryAccessException("The history of this project has no key.");
            // Copy the one blob out, then open it.
            var copy = new byte[reference.Length];
            using (var f = new FileStream(StorePath(reference.Store), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                f.Seek(reference.Offset, SeekOrigin.Begin);
                int read = 0;
                while (read < copy.Length)
                {
                    int n = f.Read(copy, read, copy.Length - read);
                    if (n <= 0) break;
                    read += n;
                }
                // A short read means the store no longer holds the recorded bytes; this is
                // reported instead of opening a partial frame.
                if (read < copy.Length)
                    throw new HistoryAccessException("The results store " + Path.GetFileName(StorePath(reference.Store)) + " is shorter than the record says.");
            }
            byte[] plain;
            // A frame that fails to open is reported as an integrity failure rather than decoded.
            if (!Frame.TryOpen(key, copy, 0, copy.Length - 4, out plain))
                throw new HistoryAccessException("The saved result set failed its integrity check (the store was changed or damaged).");
            return ResultBlob.Decode(plain);
        }

        /// <summary>
        /// Rewrites the journal and the result stores so only the loaded records remain, dropping
        /// deleted runs, superseded annotation frames, torn-tail bytes and unreferenced blobs.
        /// Result blobs are copied verbatim (never decrypted). The store size limit applies while
        /// rewriting. Safe on a partly damaged file: what cannot be read is left out.
        /// </summary>
        public CompactResult Compact() { return Compact(null, default(CancellationToken)); }

        /// <summary>Bytes the history occupies on disk (journal plus result stores) and how many
        /// store files there are.</summary>
        public long SizeOnDisk(out int stores)
        {
            // Counts the journal and every results-*.ezstore file in the folder, including store
            // files no record points to.
            lock (_gate) { return TotalBytes(out stores); }
        }

        /// <summary>
        /// Compact with progress (the records written over the records being kept) and
        /// cancellation: the rewrite polls between records, and a cancel rolls back — the new
        /// files are discarded and the original history stays untouched.
        /// </summary>
        public CompactResult Compact(Action<double> progress, CancellationToken cancellation)
        {
            // Written is raised only when CompactCore returns; a cancelled or failed compaction
            // throws first.
            var result = CompactCore(progress, cancellation);
            RaiseWritten(_folder);
            return result;
        }

        /// <summary>
        /// Holding the lock and the mutex for the whole rewrite keeps other writers in this and
        /// other processes out until the swap is done.
        /// </summary>
        CompactResult CompactCore(Action<double> progress, CancellationToken cancellation)
        {
            lock (_gate)
            {
                using (var writer = AcquireWriter())
                {
                    try
                    {
                        // Creates the journal if needed, then absorbs other writers' frames, so
                        // the kept set includes everything readable on disk.
                        EnsureFilesLocked();
                        RefreshLocked(); // pull another writer's concurrent appends first
                        var result = new CompactResult();
                        int storeCount;
                        result.BytesBefore = TotalBytes(out storeCount);
                        result.StoresBefore = storeCount;

                        // Store numbers must not collide with the stores being kept (a blob is read by
                        // its recorded store number), so new rolls continue above the existing ones.
                        int newStore = LatestStoreNumber() + 1;
                        // New stores start above every existing number; with stores 0001 to 0003
                        // on disk the rewrite writes to 0004 and up, and on success 0001 to 0003
                        // are deleted.
                        int store = newStore;
                        // The new journal is built beside the old one and only replaces it once
                        // fully written and flushed.
                        string newHistory = _historyPath + ".new";
                        // The new header keeps the wrapped key, so blobs copied verbatim still
                        // open with the same key, but gets a new id; HeaderChanged in other
                        // processes sees that id and reloads.
                        var newHeader = new FileHeader { Magic = FileHeader.HistoryMagic, Id = Guid.NewGuid(), WrappedKey = _header.WrappedKey };
                        // Source stores opened so far, keyed by store number, so each one is
                        // opened at most once per compaction.
                        var sources = new Dictionary<int, FileStream>();
                        var keptList = new List<HistoryRecord>();
                        try
                        {
                            using (var outf = new FileStream(newHistory, FileMode.Create, FileAccess.Write, FileShare.None))
                            {
                                var headerBytes = newHeader.ToBytes();
                                outf.Write(headerBytes, 0, headerBytes.Length);
                                // Each surviving record is rewritten with every saved set it references (its
                                // blob copied to the new store, the pointer updated, its journal frame
                                // added). Blobs of dropped records are simply never copied.
                                int done = 0;
                                // Only loaded records are written, so deleted runs, rejected
                                // frames and bytes after damage are left out. Annotations survive
                                // because they are already merged into the records.
                                foreach (var record in _records)
                                {
                                    cancellation.ThrowIfCancellationRequested();
                                    // Progress is the fraction of records started before this one,
                                    // from 0 up to (n-1)/n; 1.0 is reported after the loop.
                                    if (progress != null) progress(_records.Count == 0 ? 1.0 : (double)done / _records.Count);
                                    done++;
                                    // A deep copy through JSON gets the new blob pointers, so if
                                    // the compaction fails the loaded records keep pointing at the
                                    // old stores.
                                    var kept = JsonConvert.DeserializeObject<HistoryRecord>(JsonConvert.SerializeObject(record, Json), Json);
                                    foreach (var info in kept.Sets)
                                    {
                                        if (info.Data == null) continue;
                                        FileStream source;
                                        if (!sources.TryGetValue(info.Data.Store, out source))
                                            sources[info.Data.Store] = source = new FileStream(StorePath(info.Data.Store), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                                        var chunk = new byte[info.Data.Length];
                                        // Source blobs are read at their recorded offset and
                                        // length, the same way OpenResultSet reads them.
                                        source.Seek(info.Data.Offset, SeekOrigin.Begin);
                                        int chunkRead = 0;
                                        while (chunkRead < chunk.Length)
                                        {
                                            int n = source.Read(chunk, chunkRead, chunk.Length - chunkRead);
                                            if (n <= 0) break;
                                            chunkRead += n;
                                        }
                                        if (chunkRead < chunk.Length)
                                            throw new HistoryAccessException("A results store is shorter than its record says; Compact stopped and changed nothing.");
                                        // The sealed bytes are appended unchanged into the new
                                        // store sequence, which rolls under StoreLimitBytes like a
                                        // normal write.
                                        info.Data = AppendToStoreLocked(chunk, ref store);
                                    }
                                    // Each kept record becomes one executed frame; no annotation
                                    // or deletion frames are written.
                                    var frame = Event(_key, KindExecuted, kept);
                                    outf.Write(frame, 0, frame.Length);
                                    keptList.Add(kept);
                                }
                                outf.Flush(true);
                            }
                        }
                        catch (Exception)
                        {
                            // On any failure, including cancellation, the new journal and every
                            // store numbered from newStore up are deleted, then the exception is
                            // rethrown; the old journal and stores were only read.
                            foreach (var source in sources.Values) source.Dispose();
                            sources.Clear();
                            try { File.Delete(newHistory); } catch (Exception) { }
                            // Stores rolled so far belong to the discarded new epoch; the originals are intact.
                            foreach (var file in Directory.GetFiles(_folder, "results-*.ezstore"))
                            {
                                string name = Path.GetFileNameWithoutExtension(file);
                                int number;
                                if (name.Length == "results-".Length + 4 && int.TryParse(name.Substring("results-".Length), NumberStyles.None, CultureInfo.InvariantCulture, out number) && number >= newStore)
                                    try { File.Delete(file); } catch (IOException) { }
                            }
                            throw;
                        }
                        finally
                        {
                            // Also runs after the catch above has disposed the streams; disposing
                            // a FileStream twice is harmless.
                            foreach (var source in sources.Values) source.Dispose();
                        }

                        if (progress != null) progress(1.0);
                        result.RecordsKept = keptList.Count;
                        // Executed ids seen minus records kept; with 10 runs absorbed and 3
                        // deleted, 7 are kept and 3 reported removed. Math.Max keeps the count
                        // from going negative.
                        result.RecordsRemoved = Math.Max(0, _executedSeen - keptList.Count);
                        _executedSeen = keptList.Count;
                        // Swap the finished files in; the session continues on the compacted history.
                        File.Replace(newHistory, _historyPath, null);
                        foreach (var file in Directory.GetFiles(_folder, "results-*.ezstore"))
                        {
                            string name = Path.GetFileNameWithoutExtension(file);
                            int number;
                            if (name.Length == "results-".Length + 4 && int.TryParse(name.Substring("results-".Length), NumberStyles.None, CultureInfo.InvariantCulture, out number) && number < newStore)
                                try { File.Delete(file); } catch (IOException) { }
                        }
                        // Memory now holds the clones with the new pointers, in the same order as
                        // before.
                        _header = newHeader;
                        _damagedAt = -1;
                        _records.Clear();
                        _byId.Clear();
                        foreach (var record in keptList)
                        {
                            _records.Add(record);
                            _byId[record.Id] = record;
                        }
                        Bump();
                        // The read position is the new journal's length, since it holds exactly
                        // the frames just written.
                        _readPos = new FileInfo(_historyPath).Length;
                        result.BytesAfter = TotalBytes(out storeCount);
                        result.StoresAfter = storeCount;
                        return result;
                    }
                    finally { writer.ReleaseMutex(); }
                }
            }
        }

        /// <summary>
        /// Called with _gate held; a missing folder or journal counts as zero bytes.
        /// </summary>
        long TotalBytes(out int stores)
        {
            long bytes = File.Exists(_historyPath) ? new FileInfo(_historyPath).Length : 0;
            stores = 0;
            if (Directory.Exists(_folder))
                foreach (var file in Directory.GetFiles(_folder, "results-*.ezstore"))
                {
                    bytes += new FileInfo(file).Length;
                    stores++;
                }
            return bytes;
        }

        // -- queries ------------------------------------------------------------------------------

        /// <summary>Bumped on every change to the loaded set of records; used as a cheap stamp.</summary>
        public long Version { get { return Interlocked.Read(ref _version); } }
        /// <summary>
        /// Every change to the loaded set goes through here, including annotations, so Version
        /// alone tells whether cached results are stale.
        /// </summary>
        void Bump() { Interlocked.Increment(ref _version); }

        /// <summary>
        /// The copy and the version are taken under one lock so they always describe the same
        /// state; the records themselves are shared, not copied.
        /// </summary>
        HistoryRecord[] Snapshot(out long version)
        {
            lock (_gate)
            {
                version = Version;
                return _records.ToArray();
            }
        }

        /// <summary>
        /// One filtered, sorted page over a snapshot of the loaded records.
        /// </summary>
        public HistoryPage Query(HistoryQuery query)
        {
            // A null query means no filters and default sorting.
            if (query == null) query = new HistoryQuery();
            long version;
            var all = Snapshot(out version);
            int[] hits = MatchingIndexes(all, query);
            Sort(all, hits, query);
            // Skip below zero counts as zero and Take of zero or less means everything. With 25
            // hits, skip 20 and take 10 give 5 rows.
            int skip = Math.Max(0, query.Skip);
            int take = query.Take <= 0 ? hits.Length : query.Take;
            var rows = new List<HistoryRow>(Math.Min(take, Math.Max(0, hits.Length - skip)));
            for (int i = skip; i < hits.Length && rows.Count < take; i++)
                rows.Add(new HistoryRow { Number = hits[i] + 1, Record = all[hits[i]] });
            return new HistoryPage { Rows = rows, MatchedCount = hits.Length, TotalCount = all.Length, Version = version };
        }

        // Compiling the filter runs once per query, not once per record.
        static int[] MatchingIndexes(HistoryRecord[] all, HistoryQuery q)
        {
            // Filters are precomputed once into a closure, which is then shared by the workers as
            // a read-only predicate.
            var match = Matcher(q);
            // The filter runs on all cores on big histories (a pure read per chunk), then the
            // matching records are collected in their original order on one thread.
            var flags = new bool[all.Length];
            // Each index is written by exactly one worker, so the flag array needs no locking.
            if (all.Length < ParallelFrom)
                for (int i = 0; i < all.Length; i++) flags[i] = match(all[i]);
            else
                Parallel.ForEach(Partitioner.Create(0, all.Length, 2048), range =>
                {
                    for (int i = range.Item1; i < range.Item2; i++) flags[i] = match(all[i]);
                });
            // Two passes size the result exactly and keep matches in snapshot order.
            int count = 0;
            for (int i = 0; i < flags.Length; i++) if (flags[i]) count++;
            var hits = new int[count];
            int k = 0;
            for (int i = 0; i < flags.Length; i++) if (flags[i]) hits[k++] = i;
            return hits;
        }

        /// <summary>
        /// Blank filter values are cleaned to null and then ignored, so a filter of only spaces
        /// matches everything.
        /// </summary>
        static Func<HistoryRecord, bool> Matcher(HistoryQuery q)
        {
            var tags = (q.Tags ?? new List<string>()).Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()).ToList();
            string text = string.IsNullOrEmpty(q.Text) ? null : q.Text;
            var from = q.FromUtc; var to = q.ToUtc;
            var status = Clean(q.Status); var machine = Clean(q.Machine); var user = Clean(q.User); var runBy = Clean(q.RunBy);
            // ExcludeRunBy is used only when RunBy is not set.
            var excludeRunBy = runBy == null ? Clean(q.ExcludeRunBy) : null;
            var connection = Clean(q.ConnectionId); var environment = Clean(q.Environment);
            var engine = Clean(q.Engine); var hash = Clean(q.SqlHash);
            var hasResults = q.HasSavedResults; var starred = q.Starred;
            return r =>
            {
                // FromUtc is inclusive and ToUtc exclusive, so from midnight to the next midnight
                // covers exactly one day.
                if (from.HasValue && r.StartUtc < from.Value) return false;
                if (to.HasValue && r.StartUtc >= to.Value) return false;
                if (status != null && !Same(r.Status, status)) return false;
                if (machine != null && !Same(r.Pc, machine)) return false;
                if (user != null && !Same(r.User, user)) return false;
                // Unstamped rows (legacy CSV and similar) count as the user's own.
                if (runBy != null && !Same(string.IsNullOrEmpty(r.RunBy) ? "user" : r.RunBy, runBy)) return false;
                if (excludeRunBy != null && Same(string.IsNullOrEmpty(r.RunBy) ? "user" : r.RunBy, excludeRunBy)) return false;
                // Connection id and sql_hash use plain case-insensitive equality, so a null record
                // value never matches a set filter.
                if (connection != null && !string.Equals(r.ConnectionId, connection, StringComparison.OrdinalIgnoreCase)) return false;
                if (environment != null && !Same(r.Environment, environment)) return false;
                if (engine != null && !Same(r.Engine, engine)) return false;
                if (hash != null && !string.Equals(r.SqlHash, hash, StringComparison.OrdinalIgnoreCase)) return false;
                // A record has saved results when ResultsSaved is above zero.
                if (hasResults.HasValue && (r.ResultsSaved > 0) != hasResults.Value) return false;
                if (starred.HasValue && r.Starred != starred.Value) return false;
                // Each requested tag must be on the record, compared without case; for example
                // tags a and b match only records carrying both.
                for (int i = 0; i < tags.Count; i++)
                    if (r.Tags == null || !r.Tags.Any(x => string.Equals(x, tags[i], StringComparison.OrdinalIgnoreCase)))
                        return false;
                if (text != null)
                {
                    // Text is searched in the SQL only.
                    if (r.Sql == null || r.Sql.IndexOf(text, StringComparison.OrdinalIgnoreCase) < 0)
                        return false;
                }
                return true;
            };
        }

        /// <summary>
        /// Turns blank input into null and trims the rest.
        /// </summary>
        static string Clean(string value) { return string.IsNullOrWhiteSpace(value) ? null : value.Trim(); }
        /// <summary>
        /// A null record value compares as empty; since filters are cleaned first, a missing field
        /// never matches a set filter.
        /// </summary>
        static bool Same(string a, string b) { return string.Equals(a ?? "", b, StringComparison.OrdinalIgnoreCase); }

        // Names are resolved once per record (in parallel on big slices), never per comparison.
        static string[] Names(HistoryRecord[] all, int[] hits)
        {
            // HistoryText.NameOf is called once per hit and its result cached, so the sort
            // compares precomputed strings.
            var names = new string[hits.Length];
            if (hits.Length < ParallelFrom)
                for (int i = 0; i < names.Length; i++) names[i] = HistoryText.NameOf(all[hits[i]]);
            else
                Parallel.ForEach(Partitioner.Create(0, names.Length, 2048), range =>
                {
                    for (int i = range.Item1; i < range.Item2; i++) names[i] = HistoryText.NameOf(all[hits[i]]);
                });
            return names;
        }

        static void Sort(HistoryRecord[] all, int[] hits, HistoryQuery q)
        {
            // Zero or one hit is already sorted.
            if (hits.Length < 2) return;
            bool descending = q.Descending;
            // The key column is computed once per record, never per comparison; ties keep the
            // running order.
            long[] numbers = null;
            string[] texts = null;
            // Exactly one key array is filled; numbers are compared numerically and texts
            // ordinally ignoring case.
            switch (q.SortBy)
            {
                // The number column's key is the snapshot index, which is journal order.
                case HistorySortColumn.Number: numbers = hits.Select(i => (long)i).ToArray(); break;
                case HistorySortColumn.Start: numbers = hits.Select(i => all[i].StartUtc.Ticks).ToArray(); break;
                // Booleans become 0 and 1, so ascending puts false first.
                case HistorySortColumn.Success: numbers = hits.Select(i => (long)(all[i].Success ? 1 : 0)).ToArray(); break;
                case HistorySortColumn.Duration: numbers = hits.Select(i => all[i].DurationMs).ToArray(); break;
                case HistorySortColumn.SavedResults: numbers = hits.Select(i => (long)all[i].ResultsSaved).ToArray(); break;
                case HistorySortColumn.Starred: numbers = hits.Select(i => (long)(all[i].Starred ? 1 : 0)).ToArray(); break;
                case HistorySortColumn.RecordsRead: numbers = hits.Select(i => all[i].RecordsRead).ToArray(); break;
                case HistorySortColumn.RecordsAffected: numbers = hits.Select(i => all[i].RecordsAffected).ToArray(); break;
                case HistorySortColumn.GridCount: numbers = hits.Select(i => (long)all[i].GridCount).ToArray(); break;
                case HistorySortColumn.Statements: numbers = hits.Select(i => (long)all[i].StatementCount).ToArray(); break;
                case HistorySortColumn.Name: texts = Names(all, hits); break;
                // Missing text values become empty strings, which sort before any other text in
                // ascending order.
                case HistorySortColumn.Connection: texts = hits.Select(i => all[i].ConnectionName ?? "").ToArray(); break;
                case HistorySortColumn.Server: texts = hits.Select(i => all[i].Server ?? "").ToArray(); break;
                case HistorySortColumn.Database: texts = hits.Select(i => all[i].Database ?? "").ToArray(); break;
                case HistorySortColumn.Engine: texts = hits.Select(i => all[i].Engine ?? "").ToArray(); break;
                case HistorySortColumn.Environment: texts = hits.Select(i => all[i].Environment ?? "").ToArray(); break;
                case HistorySortColumn.Machine: texts = hits.Select(i => all[i].Pc ?? "").ToArray(); break;
                case HistorySortColumn.User: texts = hits.Select(i => all[i].User ?? "").ToArray(); break;
                case HistorySortColumn.RunBy: texts = hits.Select(i => all[i].RunBy ?? "").ToArray(); break;
                case HistorySortColumn.Tab: texts = hits.Select(i => all[i].Tab ?? "").ToArray(); break;
                // Tags are joined as stored with commas, so their order on the record affects the
                // sort.
                case HistorySortColumn.Tags: texts = hits.Select(i => all[i].Tags == null ? "" : string.Join(",", all[i].Tags)).ToArray(); break;
                case HistorySortColumn.Note: texts = hits.Select(i => all[i].Note ?? "").ToArray(); break;
            }
            // Positions into hits are sorted rather than the hits themselves, so the key arrays
            // stay aligned with the original positions.
            var order = new int[hits.Length];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Comparison<int> compare = (a, b) =>
            {
                int c = numbers != null ? numbers[a].CompareTo(numbers[b]) : string.Compare(texts[a], texts[b], StringComparison.OrdinalIgnoreCase);
                // Ties fall back to the snapshot index, which makes the order total. In descending
                // order the tie-breaker is reversed too, so equal keys come newest journal
                // position first.
                if (c == 0) c = hits[a].CompareTo(hits[b]);
                return descending ? -c : c;
            };
            Array.Sort(order, compare); // ties are broken by the record number
            var sorted = new int[hits.Length];
            for (int i = 0; i < order.Length; i++) sorted[i] = hits[order[i]];
            // The sorted indexes are written back into the caller's array.
            Array.Copy(sorted, hits, hits.Length);
        }

        /// <summary>Distinct values in the loaded history, for the filter boxes.</summary>
        public HistoryFacets GetFacets()
        {
            long version;
            lock (_gate)
            {
                version = Version;
                // Cache hit: returned without walking the records.
                if (_facets != null && _facets.Version == version) return _facets;
            }
            // An unchanged snapshot means an unchanged aggregate, so the full pass runs at most
            // once per change.
            var all = Snapshot(out version);
            // Sets compare without case, so "Prod" and "prod" appear once, as whichever spelling
            // came first in journal order.
            var machines = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var users = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var tags = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var environments = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var engines = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var statuses = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var runBys = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            var connections = new Dictionary<string, ConnectionFacet>(StringComparer.OrdinalIgnoreCase);
            DateTime? first = null, last = null;
            foreach (var r in all)
            {
                if (!string.IsNullOrEmpty(r.Pc)) machines.Add(r.Pc);
                if (!string.IsNullOrEmpty(r.User)) users.Add(r.User);
                if (r.Tags != null)
                    foreach (var t in r.Tags)
                        if (!string.IsNullOrWhiteSpace(t)) tags.Add(t);
                if (!string.IsNullOrEmpty(r.Environment)) environments.Add(r.Environment);
                if (!string.IsNullOrEmpty(r.Engine)) engines.Add(r.Engine);
                if (!string.IsNullOrEmpty(r.Status)) statuses.Add(r.Status);
                // An empty RunBy counts as "user", as in the filter, so a non-empty history always
                // lists at least one value.
                runBys.Add(string.IsNullOrEmpty(r.RunBy) ? "user" : r.RunBy);
                // Connections are grouped by id, with a missing id grouped under the empty string;
                // the last non-empty name and environment in journal order win.
                var id = r.ConnectionId ?? string.Empty;
                ConnectionFacet facet;
                if (!connections.TryGetValue(id, out facet))
                    connections[id] = facet = new ConnectionFacet { Id = r.ConnectionId, Environment = r.Environment };
                facet.Runs++;
                if (!string.IsNullOrEmpty(r.ConnectionName)) facet.Name = r.ConnectionName;
                if (!string.IsNullOrEmpty(r.Environment)) facet.Environment = r.Environment;
                if (!first.HasValue || r.StartUtc < first.Value) first = r.StartUtc;
                if (!last.HasValue || r.StartUtc > last.Value) last = r.StartUtc;
            }
            var facets = new HistoryFacets
            {
                Machines = machines.ToList(), Users = users.ToList(), Tags = tags.ToList(),
                Environments = environments.ToList(), Engines = engines.ToList(), Statuses = statuses.ToList(),
                RunBys = runBys.ToList(), Connections = connections.Values.OrderBy(c => c.Name ?? "", StringComparer.OrdinalIgnoreCase).ToList(),
                FirstStartUtc = first, LastStartUtc = last, Version = version
            };
            // The facets carry the version of the snapshot they were built from, so if records
            // changed meanwhile the next call sees a mismatch and rebuilds.
            lock (_gate) _facets = facets;
            return facets;
        }

        /// <summary>
        /// Day-bucketed counts over the filtered set, with the counts per group.
        /// The day offset converts UTC timestamps to the user's day; when null the local day
        /// is used.
        /// </summary>
        public HistorySummary Summarize(HistoryQuery query, int top = 10, TimeSpan? dayOffset = null)
        {
            if (query == null) query = new HistoryQuery();
            long version;
            var all = Snapshot(out version);
            // Matching goes through FiltersOnly, so all hits of the filter are counted.
            int[] hits = MatchingIndexes(all, query.FiltersOnly());
            var summary = new HistorySummary { Total = hits.Length, Version = version };
            // With an offset of +2 hours, 23:30 UTC on one day falls on the next day; without an
            // offset the machine's local time zone decides the day.
            Func<DateTime, DateTime> day = utc => dayOffset.HasValue ? (utc + dayOffset.Value).Date : utc.ToLocalTime().Date;
            var perDay = new Dictionary<DateTime, DayCount>();
            var byConnection = new Dictionary<string, GroupCount>(StringComparer.OrdinalIgnoreCase);
            var byEnvironment = new Dictionary<string, GroupCount>(StringComparer.OrdinalIgnoreCase);
            var byRunBy = new Dictionary<string, GroupCount>(StringComparer.OrdinalIgnoreCase);
            var reruns = new Dictionary<string, RerunInfo>(StringComparer.Ordinal);
            var rerunSample = new Dictionary<string, HistoryRecord>(StringComparer.Ordinal);
            DateTime? firstDay = null, lastDay = null;
            foreach (var i in hits)
            {
                var r = all[i];
                // A run counts as failed when Success is false.
                bool failed = !r.Success;
                if (failed) summary.Failed++;
                var d = day(r.StartUtc);
                DayCount dc;
                if (!perDay.TryGetValue(d, out dc)) perDay[d] = dc = new DayCount { Day = d };
                dc.Runs++;
                if (failed) dc.Failed++;
                if (!firstDay.HasValue || d < firstDay.Value) firstDay = d;
                if (!lastDay.HasValue || d > lastDay.Value) lastDay = d;
                // Connection groups are keyed by id and named by the latest non-empty connection
                // name; runs without an environment go under "(none)".
                Tally(byConnection, r.ConnectionId ?? string.Empty, r.ConnectionName, failed);
                Tally(byEnvironment, r.Environment ?? string.Empty, string.IsNullOrEmpty(r.Environment) ? "(none)" : r.Environment, failed);
                var runBy = string.IsNullOrEmpty(r.RunBy) ? "user" : r.RunBy; // legacy rows: the user's own
                Tally(byRunBy, runBy, runBy, failed);
                if (!string.IsNullOrEmpty(r.SqlHash))
                {
                    RerunInfo rr;
                    // Reruns are grouped by sql_hash; records without a hash are not counted as
                    // reruns.
                    if (!reruns.TryGetValue(r.SqlHash, out rr)) reruns[r.SqlHash] = rr = new RerunInfo { SqlHash = r.SqlHash, LastStartUtc = r.StartUtc };
                    rr.Runs++;
                    rr.TotalMs += r.DurationMs;
                    // The latest run of each statement is kept as its sample; with equal start
                    // times the later one in snapshot order wins.
                    if (r.StartUtc >= rr.LastStartUtc) { rr.LastStartUtc = r.StartUtc; rerunSample[r.SqlHash] = r; }
                }
            }
            // Contiguous day range: the selection's local days when present, the hits' otherwise.
            if (firstDay.HasValue)
            {
                // The day range covers the selection bounds when given, widened to include every
                // hit. ToUtc is exclusive, so a tick is removed first: a bound at midnight ends on
                // the previous day.
                var start = query.FromUtc.HasValue ? day(query.FromUtc.Value) : firstDay.Value;
                var end = query.ToUtc.HasValue ? day(query.ToUtc.Value.AddTicks(-1)) : lastDay.Value;
                if (start > firstDay.Value) start = firstDay.Value;
                if (end < lastDay.Value) end = lastDay.Value;
                // Ranges of 366 days or more keep the latest 366; for example a 400-day span keeps
                // its last 366 days.
                if ((end - start).TotalDays >= SummaryMaxDays)
                    start = end.AddDays(-(SummaryMaxDays - 1));
                // Days without runs are filled with empty counts, so the series has no gaps.
                for (var d = start; d <= end; d = d.AddDays(1))
                {
                    DayCount dc;
                    summary.PerDay.Add(perDay.TryGetValue(d, out dc) ? dc : new DayCount { Day = d });
                }
            }
            // Groups are ordered by run count, highest first, then by name without case.
            summary.ByConnection = byConnection.Values.OrderByDescending(g => g.Runs).ThenBy(g => g.Name, StringComparer.OrdinalIgnoreCase).ToList();
            summary.ByEnvironment = byEnvironment.Values.OrderByDescending(g => g.Runs).ThenBy(g => g.Name, StringComparer.OrdinalIgnoreCase).ToList();
            summary.ByRunBy = byRunBy.Values.OrderByDescending(g => g.Runs).ThenBy(g => g.Name, StringComparer.OrdinalIgnoreCase).ToList();
            // A negative top is treated as zero and gives an empty list.
            summary.Slowest = hits.Select(i => all[i]).OrderByDescending(r => r.DurationMs).Take(Math.Max(0, top)).ToList();
            // Only statements run more than once are listed, the most run first, ties broken by
            // the larger total duration.
            summary.MostRerun = reruns.Values.Where(r => r.Runs > 1).OrderByDescending(r => r.Runs).ThenByDescending(r => r.TotalMs).Take(Math.Max(0, top)).ToList();
            foreach (var rerun in summary.MostRerun)
            {
                HistoryRecord sample;
                // Named from the latest run of that statement.
                rerun.Name = rerunSample.TryGetValue(rerun.SqlHash, out sample) ? HistoryText.NameOf(sample) : string.Empty;
            }
            return summary;
        }

        /// <summary>
        /// Creates the group on first use; a later non-empty name replaces the stored one, so the
        /// last name in journal order is shown.
        /// </summary>
        static void Tally(Dictionary<string, GroupCount> groups, string key, string name, bool failed)
        {
            GroupCount g;
            if (!groups.TryGetValue(key, out g)) groups[key] = g = new GroupCount { Key = key, Name = name };
            if (!string.IsNullOrEmpty(name)) g.Name = name;
            g.Runs++;
            if (failed) g.Failed++;
        }

        /// <summary>
        /// Reads one saved result set fully, up to maxRows rows.
        /// </summary>
        public LoadedResultSet LoadResultSet(HistoryRecord record, int index, int maxRows = 100000)
        {
            // Column names and types come from the saved blob, not from the record's Columns and
            // Types lists.
            var reader = OpenResultSet(record, index);
            var table = new DataTable();
            for (int i = 0; i < reader.ColumnNames.Count; i++)
                table.Columns.Add(reader.ColumnNames[i], reader.ColumnTypes[i]);
            // maxRows of zero or less means no limit.
            int cap = maxRows <= 0 ? int.MaxValue : maxRows;
            int loaded = 0;
            table.BeginLoadData();
            foreach (var values in reader.ReadRows())
            {
                // The check comes before the add, so at most cap rows are loaded and the remaining
                // rows are not read.
                if (loaded >= cap) break;
                table.Rows.Add(values);
                loaded++;
            }
            table.EndLoadData();
            // Truncated compares the loaded rows with the row count the blob reports.
            return new LoadedResultSet { Table = table, TotalRows = reader.RowCount, Truncated = loaded < reader.RowCount };
        }

        /// <summary>
        /// Deletes the given runs through journal tombstones: hidden from every reader at once,
        /// disk reclaimed at a later compaction. Unknown ids are skipped; the count of actually
        /// removed records is returned.
        /// </summary>
        public int Delete(IEnumerable<string> ids)
        {
            // Written is raised only when at least one record was removed.
            int removed = DeleteCore(ids);
            if (removed > 0) RaiseWritten(Folder);
            return removed;
        }

        /// <summary>How many saved runs currently match a filter.</summary>
        public HistoryMatchCount CountMatching(HistoryQuery query)
        {
            long version;
            var all = Snapshot(out version);
            int[] hits = MatchingIndexes(all, query ?? new HistoryQuery());
            int sets = 0;
            // Sums ResultsSaved of the matching runs, which is the number shown as saved result
            // sets.
            for (int i = 0; i < hits.Length; i++)
                sets += all[hits[i]].ResultsSaved;
            return new HistoryMatchCount { Records = hits.Length, ResultSets = sets, Total = all.Length };
        }

        /// <summary>Deletes every saved run that matches a filter; the removed count.</summary>
        public int DeleteMatching(HistoryQuery query)
        {
            long version;
            var all = Snapshot(out version);
            // The ids come from a snapshot; runs added after it are not deleted, and ids deleted
            // in the meantime are skipped by DeleteCore.
            int[] hits = MatchingIndexes(all, query ?? new HistoryQuery());
            return Delete(hits.Select(i => all[i].Id).ToList());
        }

        int DeleteCore(IEnumerable<string> ids)
        {
            if (ids == null) return 0;
            // Null ids are dropped and duplicates collapse, so each id gets at most one tombstone.
            var wanted = new HashSet<string>(ids.Where(x => x != null), StringComparer.Ordinal);
            if (wanted.Count == 0) return 0;
            lock (_gate)
            {
                using (var writer = AcquireWriter())
                {
                    try
                    {
                        PrepareToAppendLocked();
                        // Checked after the refresh, so ids that another writer already deleted
                        // are skipped and not counted.
                        var present = wanted.Where(id => _byId.ContainsKey(id)).ToList();
                        if (present.Count == 0) return 0;
                        // All tombstones go through one stream and one flush, followed by a single
                        // Bump.
                        using (var f = new FileStream(_historyPath, FileMode.Open, FileAccess.Write, FileShare.Read))
                        {
                            f.Seek(_readPos, SeekOrigin.Begin);
                            foreach (var id in present)
                            {
                                var frame = Event(_key, KindDeleted, new Deletion { Id = id });
                                f.Write(frame, 0, frame.Length);
                                _readPos += frame.Length;
                            }
                            f.Flush(true);
                        }
                        var gone = new HashSet<string>(present, StringComparer.Ordinal);
                        _records.RemoveAll(r => gone.Contains(r.Id));
                        foreach (var id in present) _byId.Remove(id);
                        Bump();
                        return present.Count;
                    }
                    finally { writer.ReleaseMutex(); }
                }
            }
        }

        // Journal parts that travel between the read side and Application
        sealed class Parsed { public byte Kind; public object Value; public bool Bad; }
        /// <summary>
        /// Members left null are not written, because of NullValueHandling.Ignore, and mean
        /// "unchanged" when applied.
        /// </summary>
        sealed class Annotation { public string Id { get; set; } public string Note { get; set; } public List<string> Tags { get; set; } public bool? Starred { get; set; } }
        /// <summary>
        /// The whole body of a tombstone frame is the id of the run it removes.
        /// </summary>
        sealed class Deletion { public string Id { get; set; } }
    }
}
