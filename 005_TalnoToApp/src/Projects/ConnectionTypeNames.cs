/*
 * Maps connection types and environments to short display text, taking the known database types'
 * names from StringTable and falling back to the enum's own name for anything else.
 */
using App.Strings;

namespace TalnoTo.App.Projects
{
    /// <summary>Generic names for a connection type and environment.</summary>
    public static class ConnectionTypeNames
    {
        public static string Display(TalnoTo.Models.ConnectionType type)
        {
            switch (type)
            {
                case TalnoTo.Models.ConnectionType.Oracle:     return StringTable.LK();
                case TalnoTo.Models.ConnectionType.Sqlite:     return StringTable.StringEntry490();
                case TalnoTo.Models.ConnectionType.MySql:      return StringTable.StringEntry493();
                case TalnoTo.Models.ConnectionType.MariaDb:    return StringTable.StringEntry496();
                case TalnoTo.Models.ConnectionType.PostgreSql: return StringTable.StringEntry499();
                case TalnoTo.Models.ConnectionType.SqlServer:  return StringTable.GetString2402();
                // Any value without a case, including an undefined integer cast to the enum, shows
                // its ToString text, so the result is never empty for such input.
                default:                                            return type.ToString();
            }
        }

        /// <summary>
        /// Only Oracle gets a separate short form from StringTable.Lk; every other type reuses
        /// Display, so changing a case there changes Short as well.
        /// </summary>
        public static string Short(TalnoTo.Models.ConnectionType type) => type == TalnoTo.Models.ConnectionType.Oracle ? StringTable.Lk() : Display(type);

        /// <summary>Short environment badge.</summary>
        public static string Badge(TalnoTo.Models.EnvironmentType environment) => environment == TalnoTo.Models.EnvironmentType.Test ? StringTable.StringEntry374() : environment.ToString().ToUpperInvariant();
    }
}
