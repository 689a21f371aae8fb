using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalnoTo.Analysis;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.Analysis.Tests
{
    public class ServiceTests
    {
        [Theory]
        [InlineData(ConnectionType.SqlServer, "tsql")]
        [InlineData(ConnectionType.PostgreSql, "postgresql")]
        [InlineData(ConnectionType.MySql, "mysql")]
        [InlineData(ConnectionType.MariaDb, "mariadb")]
        [InlineData(ConnectionType.SQLite, "sqlite")]
        [InlineData(ConnectionType.Oracle, "oracle")]
        public void DialectIdOf_NamesEachEngineByItsContractId(ConnectionType type, string id)
        {
            Assert.Equal(id, new ScriptAnalysisService(null).DialectIdOf(type));
        }

        [Fact]
        public void CreateForAConnection_UsesItsDialect_AndFollowsItsMetadataUntilDisposed()
        {
            var metadata = new FakeMetadata();
            var service = new ScriptAnalysisService(metadata);
            var connection = new ConnectionRef { ProjectId = Guid.NewGuid(), ConnectionId = Guid.NewGuid(), Type = ConnectionType.Oracle, DatabaseName = "XE" };
            var other = new ConnectionRef { ProjectId = Guid.NewGuid(), ConnectionId = Guid.NewGuid(), Type = ConnectionType.Oracle };

            var analysis = service.Create(connection, "BEGIN NULL; END;\n/\nSELECT 1 FROM dual;");
            Assert.Equal("oracle", analysis.DialectId);
            Assert.Equal(2, analysis.Batches.Count(b => !b.IsEmpty));

            int changes = 0;
            analysis.Changed += (s, e) => { changes++; Assert.False(e.TextChanged); };
            metadata.Raise(connection);
            metadata.Raise(other);
            Assert.Equal(1, changes);

            ((IDisposable)analysis).Dispose();
            metadata.Raise(connection);
            Assert.Equal(1, changes);
            Assert.Equal(0, metadata.Subscribers);
        }

        [Fact]
        public void CreateWithoutAConnection_IsGeneric()
        {
            Assert.Equal(DialectIds.Generic, new ScriptAnalysisService(null).Create((ConnectionRef)null, "SELECT 1").DialectId);
        }

        internal sealed class FakeMetadata : IMetadataService
        {
            public event EventHandler<MetadataEventArgs> RefreshStarted { add { } remove { } }
            public event EventHandler<MetadataEventArgs> RefreshProgress { add { } remove { } }
            public event EventHandler<MetadataEventArgs> RefreshCompleted;
            public event EventHandler<MetadataEventArgs> Loaded;
            public event EventHandler<MetadataEventArgs> Invalidated;
            public event EventHandler<MetadataEventArgs> Failed { add { } remove { } }

            public int Subscribers =>
                (RefreshCompleted?.GetInvocationList().Length ?? 0) + (Loaded?.GetInvocationList().Length ?? 0) + (Invalidated?.GetInvocationList().Length ?? 0);

            public void Raise(ConnectionRef connection) =>
                Loaded?.Invoke(this, new MetadataEventArgs { Connection = connection });

            public bool IsLoaded(ConnectionRef connection) => false;
            public bool IsRefreshing(ConnectionRef connection) => false;
            public DatabaseSnapshot Snapshot { get; set; }
            public DatabaseSnapshot GetLoaded(ConnectionRef connection) => Snapshot;
            public ProviderCapabilities GetCapabilities(ConnectionRef connection) => null;
            public Task<IReadOnlyList<DbObject>> GetObjectsAsync(ConnectionRef connection, ObjectKinds kinds, string filter = null) => throw new NotSupportedException();
            public Task<DbObject> GetObjectAsync(ConnectionRef connection, ObjectRef target) => throw new NotSupportedException();
            public long DefinitionsVersion => 0;
            public Task<string> GetDefinitionAsync(ConnectionRef connection, ObjectRef target) => throw new NotSupportedException();
            public Task EnsureLoadedAsync(ConnectionRef connection, MetadataScope scope) => throw new NotSupportedException();
            public void CancelRefresh(ConnectionRef connection) { }
            public Task RefreshAsync(ConnectionRef connection) => throw new NotSupportedException();
            public void Invalidate(ConnectionRef connection) { }
        }
    }
}
