// Stand-in for Oracle.ManagedDataAccess.Client.OracleException (not the vendor's driver): the error
// the stand-in raises, with the ORA number the provider reads.
using System;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleException : DbException
    {
        internal OracleException(int number, string message)
            : base("ORA-" + number.ToString("D5") + ": " + message, number)
        {
            Number = number;
        }

        /// <summary>The ORA error number.</summary>
        public int Number { get; }
    }
}
