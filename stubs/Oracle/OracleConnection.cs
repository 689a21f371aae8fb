// Stand-in for Oracle.ManagedDataAccess.Client.OracleConnection (not the vendor's driver). No Oracle
// server can be had here: Open always fails with ORA-12541 saying so, and the connection stays closed.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        /// <summary>TNS:no listener, the error a client gets where no server answers.</summary>
        internal const int NoListener = 12541;

        private string _connectionString;

        public OracleConnection(string connectionString)
        {
            _connectionString = connectionString ?? string.Empty;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value ?? string.Empty; }
        }

        public override string DataSource
        {
            get
            {
                var builder = new OracleConnectionStringBuilder(_connectionString);
                return builder.TryGetValue("Data Source", out object value) ? Convert.ToString(value) : string.Empty;
            }
        }

        public override string Database => string.Empty;

        public override ConnectionState State => ConnectionState.Closed;

        /// <summary>Only an open connection knows its server's version, and this one never opens.</summary>
        public override string ServerVersion
        {
            get { throw new InvalidOperationException("Connection must be open for this operation"); }
        }

        public override void Open()
        {
            throw new OracleException(NoListener,
                "TNS:no listener. No Oracle server can be reached from this build: its Oracle driver is a stand-in that cannot connect (data source '"
                + DataSource + "').");
        }

        public override void Close()
        {
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new InvalidOperationException("Connection must be open for this operation");
        }

        public new OracleCommand CreateCommand()
        {
            return new OracleCommand { Connection = this };
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new InvalidOperationException("Connection must be open for this operation");
        }

        /// <summary>There is no pool behind the stand-in: nothing to clear.</summary>
        public static void ClearAllPools()
        {
        }
    }
}
