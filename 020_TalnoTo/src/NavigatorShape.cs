/*
 * Decides how a database node is grouped in the navigator: which group nodes appear and in what
 * order, which group each object kind belongs to, and the display text of each group. Groups reads
 * the provider's declared kinds as bit flags and asks HasDatabaseTriggers about the engine.
 * GroupOf and GroupText are plain lookups.
 */
using System.Collections.Generic;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.NavigatorModel
{
    /// <summary>
    /// The navigator grouping structure: which groups a database node shows, how object kinds map
    /// onto groups, group display texts.
    /// </summary>
    public static class NavigatorShape
    {
        /// <summary>Groups a database node shows, in order: Tables, Views, then only those of
        /// Stored procedures, Functions, Sequences, Synonyms and Types that the provider declares
        /// in its supported kinds. DatabaseTriggers follow when the platform has them.</summary>
        public static IReadOnlyList<NavGroup> Groups(ConnectionType engine, ProviderCapabilities capabilities)
        {
            // With no capabilities, only Tables and Views count as supported, so a database then
            // shows just those two groups.
            int kinds = capabilities == null
                ? (int)(ObjectKinds.Tables | ObjectKinds.Views)
                : (int)capabilities.SupportedKinds;
            // Tables and Views are always listed first, whatever flags the provider declares.
            var groups = new List<NavGroup> { NavGroup.Tables, NavGroup.Views };
            if ((kinds & (int)ObjectKinds.Procedures) != 0)
                groups.Add(NavGroup.StoredProcedures);
            // Functions is added when either scalar or table functions are declared. A single
            // group covers both.
            if ((kinds & (int)(ObjectKinds.ScalarFunctions | ObjectKinds.TableFunctions)) != 0)
                groups.Add(NavGroup.Functions);
            if ((kinds & (int)ObjectKinds.Sequences) != 0)
                groups.Add(NavGroup.Sequences);
            if ((kinds & (int)ObjectKinds.Synonyms) != 0)
                groups.Add(NavGroup.Synonyms);
            if ((kinds & (int)ObjectKinds.UserTypes) != 0)
                groups.Add(NavGroup.Types);
            // Database triggers depend only on the engine, not on the provider's flags, and always
            // come last.
            if (HasDatabaseTriggers(engine)) groups.Add(NavGroup.DatabaseTriggers);
            return groups;
        }

        /// <summary>Products whose schema has database-level triggers (MSSQL, MariaDB, MySQL).</summary>
        public static bool HasDatabaseTriggers(ConnectionType engine)
        {
            switch (engine)
            {
                case ConnectionType.MsSql:
                case ConnectionType.MariaDb:
                case ConnectionType.MySql:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The navigator group an object kind lands under.</summary>
        public static NavGroup GroupOf(ObjectKind kind)
        {
            // Scalar and table functions both land under Functions. A kind not listed here maps to
            // NavGroup.None.
            switch (kind)
            {
                case ObjectKind.Table:
                    return NavGroup.Tables;
                case ObjectKind.View:
                    return NavGroup.Views;
                case ObjectKind.StoredProcedure:
                    return NavGroup.StoredProcedures;
                case ObjectKind.ScalarFunction:
                case ObjectKind.TableFunction:
                    return NavGroup.Functions;
                case ObjectKind.Sequence:
                    return NavGroup.Sequences;
                case ObjectKind.Synonym:
                    return NavGroup.Synonyms;
                case ObjectKind.UserDefinedType:
                    return NavGroup.Types;
                default:
                    return NavGroup.None;
            }
        }

        /// <summary>
        /// DatabaseTriggers and Triggers share one text. Groups that Groups never returns, such as
        /// Columns or Keys, still have texts here, and an unknown group gives an empty string.
        /// </summary>
        public static string GroupText(NavGroup group)
        {
            switch (group)
            {
                case NavGroup.Tables: return StringTable.Text370();
                case NavGroup.Views: return StringTable.Text371();
                case NavGroup.StoredProcedures: return StringTable.Text372();
                case NavGroup.Functions: return StringTable.Text373();
                case NavGroup.Sequences: return StringTable.Text374();
                case NavGroup.Synonyms: return StringTable.Text375();
                case NavGroup.Types: return StringTable.Text376();
                case NavGroup.DatabaseTriggers: return StringTable.Text377();
                case NavGroup.SystemObjects: return StringTable.Text378();
                case NavGroup.Columns: return StringTable.Text379();
                case NavGroup.Keys: return StringTable.Text380();
                case NavGroup.Indexes: return StringTable.Text381();
                case NavGroup.Constraints: return StringTable.Text382();
                case NavGroup.Triggers: return StringTable.Text377();
                case NavGroup.Parameters: return StringTable.Text383();
                default: return string.Empty;
            }
        }
    }
}
