// Stand-in for Oracle.ManagedDataAccess.Client.OracleCommand (not the vendor's driver). Its connection
// never opens, so running it fails as a real command on a closed connection does.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection _parameters = new OracleParameterCollection();

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <summary>Binds parameters by name rather than by position.</summary>
        public bool BindByName { get; set; }

        /// <summary>How much of a LONG column is fetched with the row (-1: all of it).</summary>
        public int InitialLONGFetchSize { get; set; }

        /// <summary>The fetch buffer, in bytes.</summary>
        public long FetchSize { get; set; }

        protected override DbConnection DbConnection { get; set; }

        protected override DbParameterCollection DbParameterCollection => _parameters;

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override int ExecuteNonQuery() => throw NotOpen();

        public override object ExecuteScalar() => throw NotOpen();

        public override void Prepare() => throw NotOpen();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw NotOpen();

        protected override DbParameter CreateDbParameter() => new OracleParameter();

        private static InvalidOperationException NotOpen() =>
            new InvalidOperationException("Connection must be open for this operation");
    }
}
