using System;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// The contract version a module was built against. A module is compatible when its
    /// Major matches and its Minor is not newer than the host's.
    /// </summary>
    public static class ContractInfo
    {
        public const int Major = 1;

        public const int Minor = 39;

        /// <summary>The contract the host presents.</summary>
        public static readonly Version Current = new Version(Major, Minor);

        public static bool IsCompatible(Version moduleContract)
        {
            if (moduleContract == null)
                return false;
            return moduleContract.Major == Major && moduleContract.Minor <= Minor;
        }
    }
}
