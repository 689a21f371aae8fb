/*
 * Builds a static, read-only table of display rows whose every cell is fetched from StringTable
 * when the class is first initialised; no key parsing or binding logic lives here.
 */
using System.Windows.Forms;
using App.Strings;

namespace TalnoTo.App.Shell
{
    /// <summary>
    /// Rows for the read-only list of shell keys that no module can rebind.
    /// </summary>
    public static class ShellFixedKeys
    {
        /// <summary>
        /// Eleven rows of four strings each, and each row reads its cells in the same column order.
        /// The first six rows share one first-column value and the last five share another, and one
        /// second-column string appears in two rows. Readonly fixes only the array reference, so
        /// callers can still overwrite individual elements.
        /// </summary>
        public static readonly string[][] Rows = new[]
        {
            new[] { StringTable.CachedString1055(), StringTable.CachedString1056(), StringTable.CachedString1057(), StringTable.CachedString1055() },
            new[] { StringTable.CachedString1055(), StringTable.CachedString1058(), StringTable.CachedString1059(), StringTable.CachedString1060() },
            new[] { StringTable.CachedString1055(), StringTable.CachedString1061(), StringTable.CachedString1062(), StringTable.CachedString1063() },
            new[] { StringTable.CachedString1055(), StringTable.CachedString1064(), StringTable.CachedString1065(), StringTable.CachedString1063() },
            new[] { StringTable.CachedString1055(), StringTable.CachedString1066(), StringTable.CachedString1067(), StringTable.CachedString1063() },
            new[] { StringTable.CachedString1055(), StringTable.CachedString1068(), StringTable.CachedString1069(), StringTable.CachedString1063() },
            new[] { StringTable.Text170(), StringTable.CachedString1070(), StringTable.CachedString1071(), StringTable.Text170() },
            new[] { StringTable.Text170(), StringTable.CachedString1072(), StringTable.CachedString1073(), StringTable.Text170() },
            new[] { StringTable.Text170(), StringTable.CachedString1074(), StringTable.CachedString1075(), StringTable.Text170() },
            new[] { StringTable.Text170(), StringTable.CachedString1064(), StringTable.CachedString1076(), StringTable.Text170() },
            new[] { StringTable.Text170(), StringTable.CachedString1077(), StringTable.CachedString1078(), StringTable.Text170() }
        };
    }
}
