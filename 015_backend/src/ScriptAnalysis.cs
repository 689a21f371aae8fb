using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Batching;
using TalnoTo.Contracts;
using TalnoTo.Editor;
using TalnoTo.Models;

namespace TalnoTo.Analysis
{
    /// <summary>
    /// Implementation of <see cref="IScriptAnalysis"/> that owns a document, a parse cache
    /// (owned by the document) and a resolution layer.
    ///
    /// Parsing, resolution and diagnostics are serialized by <see cref="ScriptDocument.SyncRoot"/>.
    ///
    /// <see cref="Fork"/> creates a second instance of the class over a fork of the <see cref="ScriptDocument"/>
    /// with the same catalog delegate.
    /// </summary>
    public sealed class ScriptAnalysis : IScriptAnalysis, IDisposable
    {
        private readonly ScriptDocument _document;
        private readonly Func<INameCatalog> _catalog;
        private readonly Action _onDispose;
        private ScriptResolver _resolver;

        /// <summary>
        /// Root analysis model (independent of metadata or still without a connection):
        /// creates document, dictionary and resolver with an empty catalog.
        /// </summary>
        public ScriptAnalysis(string dialectId, Func<INameCatalog> catalog = null,
            Action onDispose = null, UserKeywordOverrides user = null)
        {
            _document = new ScriptDocument(dialectId, user);
            _catalog = catalog ?? (() => EmptyNameCatalog.Instance);
            _onDispose = onDispose;
        }

        // For Fork: takes the forked document and the existing catalog delegate.
        private ScriptAnalysis(ScriptDocument document, Func<INameCatalog> catalog)
        {
            _document = document;
            _catalog = catalog;
        }

        // --- Fork ---
        public IScriptAnalysis Fork()
        {
            return new ScriptAnalysis(_document.Fork(), _catalog);
        }

        // --- Document ---
        public ScriptDocument Document
        {
            get { return _document; }
        }

        public string DialectId
        {
            get { return _document.DialectId; }
        }

        public int Version
        {
            get { lock (_document.SyncRoot) return _document.Version; }
        }

        public string Text
        {
            get { lock (_document.SyncRoot) return _document.Text; }
        }

        public event EventHandler<ScriptAnalysisChangedEventArgs> Changed;

        /// <summary>
        /// Called by ScriptAnalysisService after IMetadataService's Invalidated/Loaded/RefreshCompleted events.
        /// Resets the cached resolver (which depends on catalog data) and lets subscribers
        /// immediately recompute semantic diagnostics with the new schema.
        /// </summary>
        public void NotifyMetadataChanged()
        {
            int version;
            lock (_document.SyncRoot)
            {
                _resolver = null;
                version = _document.Version;
            }

            var h = Changed;
            if (h != null)
                h(this, new ScriptAnalysisChangedEventArgs { Version = version, TextChanged = false });
        }

        public void SetText(string text)
        {
            lock (_document.SyncRoot)
            {
                _document.SetText(text);
                _resolver = null;
            }
        }

        public void ApplyChange(int offset, int removedLength, string inserted)
        {
            lock (_document.SyncRoot)
            {
                _document.ApplyChange(offset, removedLength, inserted);
                _resolver = null;
            }
        }

        // --- Queries ---
        public IReadOnlyList<ScriptBatch> Batches
        {
            get { lock (_document.SyncRoot) return _document.GetBatches(); }
        }

        public ScriptBatch BatchAt(int offset)
        {
            lock (_document.SyncRoot) return _document.BatchAt(offset);
        }

        public ScriptNode GetTree(int batchIndex)
        {
            lock (_document.SyncRoot) return _document.GetTree(batchIndex);
        }

        public ScriptNode NodeAt(int offset)
        {
            lock (_document.SyncRoot) return _document.NodeAt(offset);
        }

        public ScriptNode StatementAt(int offset)
        {
            lock (_document.SyncRoot) return _document.StatementAt(offset);
        }

        public IReadOnlyList<ScriptReference> GetReferences(int batchIndex)
        {
            lock (_document.SyncRoot) return _document.GetReferences(batchIndex);
        }

        public IReadOnlyList<ScriptDeclaration> GetDeclarations()
        {
            lock (_document.SyncRoot) return _document.GetDeclarations();
        }

        // --- Resolution ---
        private ScriptResolver Resolver()
        {
            INameCatalog cat = _catalog() ?? EmptyNameCatalog.Instance;
            if (_resolver == null || _resolver.Version != _document.Version || !ReferenceEquals(_resolver.NameCatalog, cat))
                _resolver = new ScriptResolver(_document, cat);
            return _resolver;
        }

        public ScriptResolution ResolveAt(int offset)
        {
            lock (_document.SyncRoot) return Resolver().ResolveAt(offset);
        }

        public ScriptResolution Resolve(ScriptReference reference, int partIndex = -1)
        {
            lock (_document.SyncRoot) return Resolver().Resolve(reference, partIndex);
        }

        public IReadOnlyList<ScriptColumn> ColumnsVisibleAt(int offset)
        {
            lock (_document.SyncRoot) return Resolver().GetColumnsAt(offset);
        }

        public IReadOnlyList<ScriptSource> SourcesVisibleAt(int offset)
        {
            lock (_document.SyncRoot) return Resolver().GetSourcesAt(offset);
        }

        public IReadOnlyList<ScriptCte> CtesVisibleAt(int offset)
        {
            lock (_document.SyncRoot) return Resolver().GetCtesAt(offset);
        }

        public IReadOnlyList<ScriptDiagnostic> GetDiagnostics(ScriptDiagnosticKinds kinds = ScriptDiagnosticKinds.All)
        {
            lock (_document.SyncRoot)
            {
                var list = new List<ScriptDiagnostic>();
                if ((kinds & ScriptDiagnosticKinds.Syntax) != 0)
                    list.AddRange(_document.GetDiagnostics());
                if ((kinds & ScriptDiagnosticKinds.Client) != 0)
                    list.AddRange(DiagnosticChecker.GetDiagnostics(_document));
                if ((kinds & ScriptDiagnosticKinds.Semantic) != 0)
                    list.AddRange(Resolver().GetDiagnostics());
                list.Sort((a, b) => a.Start.CompareTo(b.Start));
                return list;
            }
        }

        // --- Result plan ---
        public IReadOnlyList<BatchResultPlan> GetResultPlan()
        {
            lock (_document.SyncRoot)
                return BatchResultPlanner.BuildBatchResults(_document);
        }

        /// <summary>
        /// Starts parsing the document in the background.
        /// </summary>
        public Task PrepareAsync()
        {
            return _document.ParseInBackgroundAsync();
        }

        public void Dispose()
        {
            if (_onDispose != null)
                _onDispose();
        }
    }

    /// <summary>
    /// Factory for <see cref="IScriptAnalysis"/> instances: binds a dialect (by connection type)
    /// to an <see cref="IMetadataService"/> catalog and subscribes to its metadata events.
    /// </summary>
    public sealed class ScriptAnalysisService : IScriptAnalysisService
    {
        private readonly IMetadataService _metadata;

        public ScriptAnalysisService(IMetadataService metadata)
        {
            _metadata = metadata;
        }

        public string DialectIdOf(ConnectionType type)
        {
            switch (type)
            {
                case ConnectionType.SqlServer: return DialectIds.SqlServer;
                case ConnectionType.PostgreSql: return DialectIds.PostgreSql;
                case ConnectionType.MySql: return DialectIds.MySql;
                case ConnectionType.SQLite: return DialectIds.SQLite;
                case ConnectionType.MariaDb: return DialectIds.MariaDb;
                case ConnectionType.Oracle: return DialectIds.Oracle;
                default: return DialectIds.Generic;
            }
        }

        /// <summary>
        /// Root model without a connection (empty catalog);
        /// SetText(text) is performed if the text is not empty.
        /// </summary>
        public IScriptAnalysis Create(string dialectId, string text = "")
        {
            var a = new ScriptAnalysis(dialectId);
            if (!string.IsNullOrEmpty(text))
                a.SetText(text);
            return a;
        }

        /// <summary>
        /// Model tied to a metadata connection (<see cref="ConnectionRef"/> is the metadata key):
        /// name catalog = loaded snapshot for the connection
        /// or <see cref="EmptyNameCatalog.Instance"/> if not loaded; subscribes to Loaded/Invalidated/
        /// RefreshCompleted events (<see cref="IMetadataService.Loaded"/>) for Changed notification.
        /// Disposing the returned model unsubscribes from these events.
        /// </summary>
        public IScriptAnalysis Create(ConnectionRef connection, string text = "")
        {
            if (connection == null)
                return Create(DialectIds.Generic, text);

            string dialect = DialectIdOf(connection.Type);
            DatabaseSnapshot cachedSnapshot = null;
            INameCatalog cachedCatalog = null;

            Func<INameCatalog> catalog = () =>
            {
                DatabaseSnapshot snap = _metadata == null ? null
                    : _metadata.GetLoaded(connection);
                if (snap == null)
                    return EmptyNameCatalog.Instance;

                if (!ReferenceEquals(snap, cachedSnapshot) || cachedCatalog == null)
                {
                    TalnoTo.Models.ProviderCapabilities caps = null;
                    try { caps = _metadata.GetCapabilities(connection); } catch { caps = null; }
                    cachedCatalog = new SnapshotNameCatalog(snap, caps, dialect, connection.DatabaseName);
                    cachedSnapshot = snap;
                }
                return cachedCatalog;
            };

            EventHandler<MetadataEventArgs> onChange = null;
            var analysis = new ScriptAnalysis(dialect, catalog, onDispose: () =>
                {
                    if (_metadata == null || onChange == null)
                        return;
                    _metadata.Loaded -= onChange;
                    _metadata.Invalidated -= onChange;
                    _metadata.RefreshCompleted -= onChange;
                },
                user: null);

            if (_metadata != null)
            {
                onChange = delegate (object sender, MetadataEventArgs e)
                {
                    if (e == null || e.Connection == null || e.Connection.Equals(connection))
                        analysis.NotifyMetadataChanged();
                };
                _metadata.Loaded += onChange;
                _metadata.Invalidated += onChange;
                _metadata.RefreshCompleted += onChange;
            }

            if (!string.IsNullOrEmpty(text))
                analysis.SetText(text);

            return analysis;
        }
    }
}
