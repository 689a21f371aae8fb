/*
 * Keeps one schema snapshot per connection id and answers object lists, single-object lookups and
 * DDL text from it, loading the snapshot on demand. RefreshAsync starts at most one background
 * load per connection. LoadSchemaAsync opens a connection, reads the schema with progress reports,
 * stores the snapshot under _gate, and records or clears a failure message before raising events
 * through RaiseOnUi. Lookups go through EnsureSnapshotAsync, which refreshes when nothing is
 * cached and throws with the last failure message if there is still no snapshot. System schemas
 * are read separately, once per snapshot and only for a Full scope, and Invalidate drops the
 * cached snapshot so the next lookup reloads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using App.Strings;
using TalnoTo.CommonCode;
using TalnoTo.CustomControls;
using TalnoTo.Models;
using TalnoTo.Contracts;

namespace TalnoTo.App.Providers
{
    /// <summary>
    /// Host service implementing <see cref="IMetadataService"/>: caches schema snapshots
    /// per connection, runs refresh off the UI thread, marshals events to the UI
    /// dispatcher, and answers object/definition lookups from the cache.
    /// </summary>
    public class MetadataService : IMetadataService
    {
        /// <summary>
        /// Maps a connection's Type to its IDatabaseProvider, which supplies connection opening,
        /// schema reading, the dialect and capabilities.
        /// </summary>
        private readonly ProviderCatalog _providers;
        /// <summary>
        /// Turns a ConnectionRef into the ProviderConnection used to open the database; the schema
        /// and system reads set its CommandTimeoutSeconds to 120 before opening.
        /// </summary>
        private readonly Func<ConnectionRef, ProviderConnection> _resolve;
        /// <summary>
        /// Hands an action to the UI dispatcher; when null, RaiseOnUi runs handlers directly on the
        /// calling thread.
        /// </summary>
        private readonly Action<Action> _post;
        /// <summary>
        /// Refresh state keyed by connection id; RefreshAsync creates entries and nothing here
        /// removes them, so Invalidate clears only the snapshot.
        /// </summary>
        private readonly Dictionary<Guid, RefreshState> _state = new Dictionary<Guid, RefreshState>();
        /// <summary>
        /// Single lock for _state, _systemLoads, _errors, the RefreshState fields and the
        /// assignment of a snapshot's SystemObjects.
        /// </summary>
        private readonly object _gate = new object();
        // Connections whose built-in schemas (information_schema, mysql, performance_schema,
        // …) are being read in the background.
        private readonly Dictionary<Guid, Task> _systemLoads = new Dictionary<Guid, Task>();
        // Last reported failure reason per connection, used when a lazy load fails.
        private readonly Dictionary<Guid, string> _errors = new Dictionary<Guid, string>();

        /// <summary>
        /// Shared between RefreshAsync, which sets the task and cancellation source, and the
        /// background LoadSchemaAsync, which holds the same instance and writes the snapshot under
        /// _gate.
        /// </summary>
        private sealed class RefreshState
        {
            /// <summary>
            /// Null until the first successful load and again after Invalidate; a failed refresh
            /// leaves the previous snapshot in place.
            /// </summary>
            public DatabaseSnapshot snapshot;
            /// <summary>
            /// Once this task has finished for any reason, the next RefreshAsync starts a new one.
            /// </summary>
            public Task refreshTask;
            /// <summary>
            /// A fresh source is created each time a refresh starts, so CancelRefresh affects only
            /// the current run.
            /// </summary>
            public CancellationTokenSource refreshCancellation;
        }

        /// <summary>
        /// Adapts an <see cref="Action{T}"/> into the <see cref="IProgress{T}"/> the
        /// provider's schema reader takes — a tiny pass-through.
        /// </summary>
        private sealed class ProgressAdapter : IProgress<SchemaProgress>
        {
            private readonly Action<SchemaProgress> _action;
            public ProgressAdapter(Action<SchemaProgress> action) { _action = action; }
            public void Report(SchemaProgress value) => _action(value);
        }

        public MetadataService(ProviderCatalog providers, Func<ConnectionRef, ProviderConnection> resolve, Action<Action> post)
        {
            _providers = providers;
            _resolve = resolve;
            _post = post;
        }

        /// <summary>
        /// Every run raises RefreshStarted first. On success it then raises Loaded and
        /// RefreshCompleted; on failure it raises Failed and RefreshCompleted, so RefreshCompleted
        /// follows every run.
        /// </summary>
        public event EventHandler<MetadataEventArgs> RefreshStarted;
        public event EventHandler<MetadataEventArgs> RefreshProgress;
        public event EventHandler<MetadataEventArgs> RefreshCompleted;
        public event EventHandler<MetadataEventArgs> Loaded;
        public event EventHandler<MetadataEventArgs> Invalidated;
        public event EventHandler<MetadataEventArgs> Failed;

        // Invoked on the loop thread; RaiseOnUi marshals to the dispatcher.
        private void RaiseOnUi(EventHandler<MetadataEventArgs> h, MetadataEventArgs e)
        {
            // The delegate is captured when the event is raised, so handlers that subscribe before
            // the posted action runs are not called.
            if (h == null) return;
            Action go = () =>
            {
                // Each handler is invoked separately so a throwing subscriber is logged and the
                // rest still run.
                foreach (EventHandler<MetadataEventArgs> d in h.GetInvocationList())
                {
                    try { d(this, e); }
                    catch (Exception ex) { AppLog.Error(StringTable.GetString2542(), StringTable.GetString2543(), ex); }
                }
            };
            if (_post != null) _post(go); else go();
        }

        /// <summary>
        /// With the defaults, the event is unsuccessful, at zero percent and carries no text.
        /// </summary>
        private MetadataEventArgs Args(ConnectionRef c, MetadataEventKind kind, int percent = 0,
            string step = null, string message = null, bool success = false, Exception error = null,
            bool firstLoad = false)
        {
            return new MetadataEventArgs { Connection = c, Kind = kind, Percent = percent,
                Step = step, Message = message, Success = success, Error = error, FirstLoad = firstLoad };
        }

        /// <summary>
        /// True whenever a snapshot is cached, even while a refresh is in flight.
        /// </summary>
        public bool IsLoaded(ConnectionRef connection)
        {
            lock (_gate) { RefreshState s; return _state.TryGetValue(connection.ConnectionId, out s) && s.snapshot != null; }
        }

        public bool IsRefreshing(ConnectionRef connection)
        {
            lock (_gate)
            {
                RefreshState s;
                // False for a connection that was never refreshed and for one whose last task has
                // finished, faulted or been cancelled.
                return _state.TryGetValue(connection.ConnectionId, out s) && s.refreshTask != null && !s.refreshTask.IsCompleted;
            }
        }

        public DatabaseSnapshot GetLoaded(ConnectionRef connection)
        {
            lock (_gate) { RefreshState s; return _state.TryGetValue(connection.ConnectionId, out s) ? s.snapshot : null; }
        }

        /// <summary>
        /// Needs no snapshot, because capabilities come straight from the provider for the
        /// connection type.
        /// </summary>
        public ProviderCapabilities GetCapabilities(ConnectionRef connection)
        {
            return _providers.Get(connection.Type).Capabilities;
        }

        public async Task<IReadOnlyList<DbObject>> GetObjectsAsync(ConnectionRef connection, ObjectKinds kinds, string filter = null)
        {
            // May start a full schema load and throws MetadataLoadException if that load fails.
            DatabaseSnapshot snap = await EnsureSnapshotAsync(connection).ConfigureAwait(false);
            IEnumerable<DbObject> objs = snap.Objects(kinds);
            // Case-insensitive substring match in the current culture; for example, "ord" matches
            // "Orders" and "vw_order_items". Objects with a null Name are dropped only when a
            // filter is given.
            if (!string.IsNullOrEmpty(filter))
                objs = System.Linq.Enumerable.Where(objs, o => o.Name != null
                    && o.Name.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0);
            // The list is materialized, so the caller gets a fixed result instead of a lazy query
            // over the snapshot.
            return objs.ToList();
        }

        public async Task<DbObject> GetObjectAsync(ConnectionRef connection, ObjectRef target)
        {
            // Answered from the snapshot alone once it is loaded, with no further database query.
            return (await EnsureSnapshotAsync(connection).ConfigureAwait(false)).Find(target);
        }

        /// <summary>Global definer-display flag, a delegate so the app can wire it late; null ⇒ off.</summary>
        public Func<bool> ShowDefiner { get; set; }

        /// <summary>Version stamp of the definer-display flag: 1 when on, otherwise 0.</summary>
        public long DefinitionsVersion => (ShowDefiner != null && ShowDefiner()) ? 1 : 0;

        public async Task<string> GetDefinitionAsync(ConnectionRef connection, ObjectRef target)
        {
            string ddl = await BuildDefinitionAsync(connection, target).ConfigureAwait(false);
            // Definer-bearing objects: optionally strip the definer clause, then add the header note.
            if (ddl != null && target != null
                && (target.Kind == ObjectKind.View || target.Kind == ObjectKind.Procedure
                    || target.Kind == ObjectKind.Function || target.Kind == ObjectKind.Package
                    || target.Kind == ObjectKind.Trigger))
            {
                // Only connection types flagged by DefinitionNotes get definer handling; DDL for
                // other types is returned unchanged.
                if (DefinitionNotes.HasDefiner(connection.Type))
                {
                    bool stripped = false;
                    // A null flag counts as off.
                    if (ShowDefiner == null || !ShowDefiner())  // flag off ⇒ strip the definer clause
                        ddl = DefinitionNotes.StripDefiner(ddl, out stripped);
                    // Annotation runs only when the first line lacks the string-table marker text;
                    // text after the first newline is not searched.
                    if (ddl.Split('\n')[0].IndexOf(StringTable.GetString2544(), StringComparison.Ordinal) < 0)
                        ddl = DefinitionNotes.Annotate(ddl, StringTable.GetString2545());
                }
            }
            return ddl;
        }

        private async Task<string> BuildDefinitionAsync(ConnectionRef connection, ObjectRef target)
        {
            // Reads the cache only if it is already loaded; unlike GetObjectAsync, this never
            // starts a schema load.
            DatabaseSnapshot snap = GetLoaded(connection);
            DbObject cached = snap == null ? null : snap.Find(target);

            // Cached definitions of views, routines and triggers skip the database query, while a
            // null Definition falls through to the provider.
            if (cached is DbView v && v.Definition != null)
                return v.Definition;
            if (cached is DbRoutine r && r.Definition != null)
                return r.Definition;
            if (cached is DbTrigger tr && tr.Definition != null)
                return tr.Definition;

            IDatabaseProvider provider = _providers.Get(connection.Type);
            // Opens a new connection on each call and disposes it with the using block;
            // CancellationToken.None means the call runs until the provider returns or throws.
            using (IDbConnection conn = await
                   provider.OpenConnectionAsync(_resolve(connection), CancellationToken.None).ConfigureAwait(false))
            {
                string def = await provider.Schema.GetDefinitionAsync(conn, target, CancellationToken.None).ConfigureAwait(false);
                DbTable t = cached as DbTable;
                // A table with no server-side definition gets DDL generated from its cached
                // metadata; if the table isn't cached, the null or blank result is returned as it
                // is.
                if (string.IsNullOrWhiteSpace(def) && t != null)
                    def = TableDdl.Build(t, connection.Type, provider.Dialect);
                return def;
            }
        }

        /// <summary>
        /// Loads metadata if not already loaded; a Full scope also loads the system schemas.
        /// </summary>
        public async Task EnsureLoadedAsync(ConnectionRef connection, MetadataScope scope)
        {
            // The main snapshot is ensured first because system objects are attached to that
            // snapshot instance.
            DatabaseSnapshot snap = await EnsureSnapshotAsync(connection).ConfigureAwait(false);
            // A null scope behaves like any scope other than Full.
            if (scope != null && scope.Kind == MetadataScopeKind.Full)
                await EnsureSystemLoadAsync(connection, snap).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the built-in (SYSTEM) schemas into <see cref="DatabaseSnapshot.SystemObjects"/>, once
        /// per snapshot. A failure is logged and simply leaves the system schemas empty. Concurrent
        /// callers for the same connection share one pass.
        /// </summary>
        private Task EnsureSystemLoadAsync(ConnectionRef connection, DatabaseSnapshot snap)
        {
            lock (_gate)
            {
                // Any list, including the empty one left by a failed attempt, counts as loaded, so
                // no retry happens until the snapshot is replaced.
                if (snap.SystemObjects != null) return Task.FromResult(0);
                Task running;
                // Loads are keyed by connection, not by snapshot, so a running load for an older
                // snapshot is returned to callers of a newer one.
                if (_systemLoads.TryGetValue(connection.ConnectionId, out running) && !running.IsCompleted)
                    return running;
                // Task.Run with an async lambda unwraps to the inner task, so callers await the
                // whole read.
                Task t = Task.Run(() => LoadSystemObjectsAsync(connection, snap));
                _systemLoads[connection.ConnectionId] = t;
                return t;
            }
        }

        private async Task LoadSystemObjectsAsync(ConnectionRef connection, DatabaseSnapshot snap)
        {
            // Stays empty when the provider lacks IProviderSystemObjects, so such providers end
            // with an empty list instead of null.
            List<DbObject> list = new List<DbObject>();
            try
            {
                IDatabaseProvider provider = _providers.Get(connection.Type);
                IProviderSystemObjects sys = provider as IProviderSystemObjects;
                if (sys != null)
                {
                    ProviderConnection pc = _resolve(connection);
                    pc.CommandTimeoutSeconds = 120;     // reading the catalogues can be slow
                    // One token bounds both opening the connection and reading the catalogues, 120
                    // seconds in total.
                    using (CancellationTokenSource cts =
                        new CancellationTokenSource(TimeSpan.FromSeconds(Math.Max(5, 120))))
                    using (IDbConnection conn = await provider.OpenConnectionAsync(pc, cts.Token).ConfigureAwait(false))
                    {
                        IReadOnlyList<DbObject> sysObjs =
                            await sys.ReadSystemObjectsAsync(conn, cts.Token).ConfigureAwait(false);
                        list.AddRange(sysObjs);
                    }
                }
            }
            catch (Exception ex)
            {
                // Partial results are discarded, so a failure always yields an empty list.
                list.Clear();
                AppLog.Warn(StringTable.GetString2542(), StringTable.GetString2553() +
                    connection.ConnectionName + StringTable.GetString2554() + ExMsg(ex));
            }
            // The first assignment wins; a list stored meanwhile by another load is kept.
            lock (_gate) { if (snap.SystemObjects == null) snap.SystemObjects = list; }
        }

        /// <summary>
        /// Concurrent callers that find no snapshot all join the same refresh task through
        /// RefreshAsync.
        /// </summary>
        private async Task<DatabaseSnapshot> EnsureSnapshotAsync(ConnectionRef connection)
        {
            DatabaseSnapshot existing = GetLoaded(connection);
            if (existing != null) return existing;
            // LoadSchemaAsync catches its own exceptions, so this await completes normally even
            // when loading fails, and the result is judged by reading the snapshot again.
            await RefreshAsync(connection).ConfigureAwait(false);
            existing = GetLoaded(connection);
            // The reason comes from _errors, which LoadSchemaAsync writes in its catch; the
            // fallback string covers a missing reason.
            if (existing == null) throw new MetadataLoadException(LastError(connection) ?? StringTable.GetString2546(), null);
            return existing;
        }

        /// <summary>
        /// Last reported load failure reason for a connection, or null.
        /// </summary>
        private string LastError(ConnectionRef connection)
        {
            lock (_gate) { string m; return _errors.TryGetValue(connection.ConnectionId, out m) ? m : null; }
        }

        public void CancelRefresh(ConnectionRef connection)
        {
            lock (_gate)
            {
                RefreshState s;
                // Cancellation is cooperative, and the run ends in LoadSchemaAsync's catch, which
                // reports the fixed cancellation message.
                if (_state.TryGetValue(connection.ConnectionId, out s) && s.refreshCancellation != null) s.refreshCancellation.Cancel();
            }
        }

        public Task RefreshAsync(ConnectionRef connection)
        {
            if (connection == null) throw new ArgumentNullException(StringTable.Text284());
            RefreshState data;
            lock (_gate)
            {
                if (!_state.TryGetValue(connection.ConnectionId, out data))
                    _state[connection.ConnectionId] = data = new RefreshState();
                // A caller arriving during an active refresh gets the same task, so the
                // cancellation source is never replaced mid-run.
                if (data.refreshTask != null && !data.refreshTask.IsCompleted) return data.refreshTask;
                data.refreshCancellation = new CancellationTokenSource();
                data.refreshTask = Task.Run(() => LoadSchemaAsync(connection, data, data.refreshCancellation.Token));
                return data.refreshTask;
            }
        }

        private async Task LoadSchemaAsync(ConnectionRef connection, RefreshState data, CancellationToken ct)
        {
            // Shared with the progress callback and the catch block, so failure events report the
            // last percent reached.
            int lastPct = 0;
            // Decided once at the start, so refreshing an existing snapshot reports false
            // throughout.
            bool firstLoad = data.snapshot == null;
            RaiseOnUi(RefreshStarted, Args(connection, MetadataEventKind.Started, 0, StringTable.GetString2547(), null, false, null, firstLoad));
            try
            {
                IDatabaseProvider provider = _providers.Get(connection.Type);
                ProviderConnection pc = _resolve(connection);
                pc.CommandTimeoutSeconds = 120;
                ProgressAdapter progress = new ProgressAdapter(p =>
                {
                    // Drops reports that do not increase; for example, 10, 30, 25, 30, 40 raises
                    // events for 10, 30 and 40, and a report of 0 never raises one.
                    if (p.Percent <= lastPct) return;
                    lastPct = p.Percent;
                    RaiseOnUi(RefreshProgress, Args(connection, MetadataEventKind.Progress, p.Percent, p.Step, null, false, null, firstLoad));
                });

                DatabaseSnapshot snap;
                // Connecting is bounded by the connection timeout; the schema read itself
                // runs on the refresh token only.
                using (CancellationTokenSource budget = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    // The budget is at least one second even when AppTimeouts.Connection is zero
                    // or negative, and its expiry cancels only the open.
                    budget.CancelAfter(TimeSpan.FromSeconds(Math.Max(1, AppTimeouts.Connection)));
                    using (IDbConnection conn = await provider.OpenConnectionAsync(pc, budget.Token).ConfigureAwait(false))
                    {
                        // Disarms the timer once connected so a long read isn't cut off; the read
                        // itself uses ct, not budget.
                        budget.CancelAfter(Timeout.InfiniteTimeSpan);
                        snap = await provider.Schema.ReadAsync(conn, progress, ct).ConfigureAwait(false);
                        // When the schema reader did not fill in the server version, it is queried
                        // separately on the same open connection.
                        if (string.IsNullOrEmpty(snap.ServerVersion))
                        {
                            snap.ServerVersion = await provider.GetServerVersionAsync(conn, ct).ConfigureAwait(false);
                        }
                    }
                }

                lock (_gate)
                {
                    // The new snapshot carries whatever SystemObjects ReadAsync set;
                    // EnsureSystemLoadAsync fills the list only while it is null.
                    data.snapshot = snap;
                    // Clears the stale reason so EnsureSnapshotAsync cannot report an old failure
                    // after a success.
                    _errors.Remove(connection.ConnectionId);
                }
                string msg = snap.Tables.Count + StringTable.GetString2548() + snap.Views.Count + StringTable.GetString2549() + snap.Routines.Count + StringTable.GetString2550();
                RaiseOnUi(Loaded, Args(connection, MetadataEventKind.Loaded, 100, null, msg, true, null, firstLoad));
                RaiseOnUi(RefreshCompleted, Args(connection, MetadataEventKind.Completed, 100, null, msg, true, null, firstLoad));
            }
            catch (Exception ex)
            {
                // A CancelRefresh cancellation reports a fixed string, while a connection-timeout
                // cancel leaves ct unset and reports the exception text.
                string msg = ct.IsCancellationRequested ? StringTable.GetString2551() : ExMsg(ex);
                lock (_gate) { _errors[connection.ConnectionId] = msg; }
                AppLog.Warn(StringTable.GetString2542(), StringTable.GetString2552() + connection.ConnectionName + StringTable.wl() + msg);
                RaiseOnUi(Failed, Args(connection, MetadataEventKind.Failed, lastPct, null, msg, false, ex, firstLoad));
                RaiseOnUi(RefreshCompleted, Args(connection, MetadataEventKind.Completed, lastPct, null, msg, false, ex, firstLoad));
            }
        }

        /// <summary>
        /// Unwraps only AggregateException and TargetInvocationException layers; for example, an
        /// AggregateException wrapping a TargetInvocationException wrapping an IOException yields
        /// the IOException message, and any other wrapper stops the unwrapping.
        /// </summary>
        private static string ExMsg(Exception ex)
        {
            Exception e = ex;
            while (e.InnerException != null && (e is AggregateException || e is TargetInvocationException)) e = e.InnerException;
            return e.Message;
        }

        /// <summary>
        /// Drops the cached snapshot without cancelling a running refresh, which stores its own
        /// snapshot when it completes.
        /// </summary>
        public void Invalidate(ConnectionRef connection)
        {
            bool had;
            lock (_gate)
            {
                RefreshState s;
                had = _state.TryGetValue(connection.ConnectionId, out s) && s.snapshot != null;
                if (s != null) s.snapshot = null;
            }
            // Raised only when a snapshot was actually cleared, so repeated calls are silent.
            if (had) RaiseOnUi(Invalidated, Args(connection, MetadataEventKind.Invalidated, 0, null, StringTable.Text285()));
        }
    }
}
