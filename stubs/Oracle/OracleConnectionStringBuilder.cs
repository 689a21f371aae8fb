// Stand-in for Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder (not the vendor's
// driver): the connection string's keywords, with the connect timeout as a typed property.
using System;
using System.Data.Common;
using System.Globalization;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        private const string ConnectionTimeoutKey = "Connection Timeout";

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString ?? string.Empty;
        }

        /// <summary>Seconds to wait for a connection to open (the driver's default is 15).</summary>
        public int ConnectionTimeout
        {
            get
            {
                return TryGetValue(ConnectionTimeoutKey, out object value)
                    ? Convert.ToInt32(value, CultureInfo.InvariantCulture)
                    : 15;
            }
            set { this[ConnectionTimeoutKey] = value; }
        }
    }
}
