/*
 * Exposes two MySqlProvider instances, one for MySQL and one for MariaDB, and each read of
 * Providers builds fresh instances.
 */
using TalnoTo.Models;

namespace TalnoTo.Providers.MySql;

public sealed class MySqlProviderSet : TalnoTo.Contracts.IDatabaseProviderSet
{
    public System.Collections.Generic.IEnumerable<TalnoTo.Contracts.IDatabaseProvider> Providers => new TalnoTo.Contracts.IDatabaseProvider[]
    {
        new MySqlProvider(TalnoTo.Models.ConnectionType.MySql),
        new MySqlProvider(TalnoTo.Models.ConnectionType.MariaDb)
    };
}
