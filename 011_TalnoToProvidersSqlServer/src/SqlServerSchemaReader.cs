using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Providers.SqlServer
{
    /// <summary>Extracts a <see cref="DatabaseSnapshot" /> from a SQL Server connection by reading the catalog views; load and definition logic are partial classes on this type.</summary>
    public sealed partial class SqlServerSchemaReader : ISchemaReader
    {
        /// <summary>SQL Server load stages in order, for progress reporting.</summary>
        public IReadOnlyList<SchemaStep> Steps
        {
            get { return LoadSteps; }
        }


        /// <summary>Snapshots the connection on a background thread, observing <paramref name="cancellation" />.</summary>
        public Task<DatabaseSnapshot> ReadAsync(IDbConnection connection, IProgress<SchemaProgress>? progress, CancellationToken cancellation)
        {
            // The token passed to Task.Run cancels the task without running LoadSnapshot if
            // cancellation is already requested. The ! only silences the nullable warning, so a
            // null progress still reaches LoadSnapshot.
            return Task.Run(() => LoadSnapshot(connection, progress!, cancellation), cancellation);
        }
    }
}
