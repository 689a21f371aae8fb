/*
 * Holds four fixed name lists that sort the query editor's commands and menu items into those
 * frozen during a run and those left usable, and answers two lookups against them. The lists are
 * built from StringTable once, when the class is first used. Lookups use exact, case-sensitive
 * string equality, so a name must match its entry character for character. A name in no list
 * counts as usable, because both methods only test whether a name is in a locked list.
 */
using System;
using System.Linq;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// The classification of the query-editor commands and menu items: which ones a run
    /// freezes and which remain usable while it is in flight. Every method is a pure read.
    /// </summary>
    public static class RunLock
    {
        /// <summary>Commands a run freezes.</summary>
        public static readonly string[] LockedCommands = new[]
        {
            StringTable.Text9(), StringTable.GetString897(), StringTable.GetString901(), StringTable.GetString905(),
            StringTable.GetString908(), StringTable.GetString919(), StringTable.Text22(), StringTable.Text25(),
            StringTable.GetString1084(), StringTable.GetString1085(), StringTable.GetString1103(), StringTable.GetString1104(),
            StringTable.GetString1096(), StringTable.GetString1097(), StringTable.GetString1106(), StringTable.GetString1088(),
            StringTable.GetString1112(), StringTable.GetString1107(), StringTable.GetString1086(), StringTable.GetString2116(),
            StringTable.GetString1110(), StringTable.GetString1113(), StringTable.GetString1111(), StringTable.GetString1114(),
            StringTable.Text41(),
        };

        /// <summary>Commands a run leaves alone.</summary>
        public static readonly string[] AllowedCommands = new[]
        {
            StringTable.Text12(), StringTable.GetString915(), StringTable.GetString922(), StringTable.GetString1115(),
            StringTable.Text30(), StringTable.GetString1094(), StringTable.GetString1098(), StringTable.GetString1095(),
            StringTable.GetString1083(), StringTable.GetString1092(), StringTable.GetString1099(), StringTable.GetString1117(),
            StringTable.GetString1108(), StringTable.GetString1089(), StringTable.GetString1090(), StringTable.GetString1100(),
            StringTable.GetString1118(), StringTable.GetString1093(), StringTable.GetString1087(), StringTable.GetString1109(),
            StringTable.GetString1091(), StringTable.GetString2117(), StringTable.GetString1105(), StringTable.GetString1119(),
            StringTable.GetString1101(), StringTable.GetString1116(), StringTable.GetString1120(), StringTable.GetString1102(),
        };

        /// <summary>Menu items a run disables.</summary>
        public static readonly string[] LockedItems = new[]
        {
            StringTable.Text344(), StringTable.Text347(), StringTable.Text349(), StringTable.Text351(),
            StringTable.Text353(), StringTable.Text355(), StringTable.Text358(), StringTable.LoadString369(),
            StringTable.LoadString372(), StringTable.LoadString375(), StringTable.LoadString378(), StringTable.LoadString381(),
            StringTable.LoadString384(), StringTable.LoadString386(), StringTable.LoadString405(), StringTable.LoadString408(),
            StringTable.LoadString411(), StringTable.LoadString423(), StringTable.LoadString426(), StringTable.LoadString489(),
            StringTable.LoadString492(), StringTable.LoadString498(), StringTable.LoadString503(), StringTable.LoadString506(),
            StringTable.LoadString513(), StringTable.LoadString514(), StringTable.LoadString512(), StringTable.LoadString516(),
            StringTable.LoadString518(), StringTable.LoadString520(), StringTable.LoadString521(), StringTable.LoadString522(),
            StringTable.LoadString540(), StringTable.LoadString546(), StringTable.LoadString564(), StringTable.LoadString566(),
            StringTable.LoadString567(), StringTable.LoadString568(), StringTable.LoadString569(), StringTable.LoadString570(),
            StringTable.LoadString571(),
        };

        /// <summary>Menu items a run leaves alone.</summary>
        public static readonly string[] AllowedItems = new[]
        {
            StringTable.Text361(), StringTable.LoadString364(), StringTable.LoadString414(), StringTable.LoadString417(),
            StringTable.LoadString420(), StringTable.LoadString365(), StringTable.LoadString429(), StringTable.LoadString389(),
            StringTable.LoadString392(), StringTable.LoadString395(), StringTable.LoadString398(), StringTable.LoadString400(),
            StringTable.LoadString402(), StringTable.LoadString432(), StringTable.LoadString434(), StringTable.LoadString436(),
            StringTable.LoadString438(), StringTable.LoadString466(), StringTable.LoadString469(), StringTable.LoadString440(),
            StringTable.LoadString443(), StringTable.LoadString445(), StringTable.LoadString447(), StringTable.LoadString449(),
            StringTable.LoadString451(), StringTable.LoadString452(), StringTable.LoadString453(), StringTable.LoadString454(),
            StringTable.LoadString459(), StringTable.LoadString461(), StringTable.LoadString463(), StringTable.GetString1887(),
            StringTable.GetString1888(), StringTable.GetString1889(), StringTable.GetString1891(), StringTable.GetString1893(),
            StringTable.GetString1895(), StringTable.LoadString548(), StringTable.LoadString551(), StringTable.LoadString554(),
            StringTable.LoadString557(), StringTable.LoadString560(), StringTable.LoadString563(), StringTable.LoadString495(),
            StringTable.LoadString501(), StringTable.LoadString537(), StringTable.LoadString543(), StringTable.LoadString504(),
            StringTable.LoadString508(), StringTable.LoadString510(), StringTable.LoadString524(), StringTable.LoadString526(),
            StringTable.LoadString528(), StringTable.LoadString530(), StringTable.LoadString532(), StringTable.LoadString534(),
        };

        /// <summary><c>true</c> when the item is disabled by a run.</summary>
        public static bool IsItemLocked(string itemName, bool running)
        {
            // Returns false whenever no run is in progress, without looking at the list. During a
            // run an item is disabled only if its name exactly equals an entry in LockedItems, so
            // a null or differently cased name stays enabled. For example, a name in LockedItems
            // gives false with running false and true with running true.
            return running && LockedItems.Contains(itemName);
        }

        /// <summary>Whether a command may run now: everything while idle, only unlocked commands during a run.</summary>
        public static bool IsCommandAvailable(string commandId, bool running)
        {
            // Works like IsItemLocked with the answer inverted. While idle, any id, null included,
            // is available. During a run only ids missing from LockedCommands pass, so the answer
            // depends on that list alone.
            return !running || !LockedCommands.Contains(commandId);
        }
    }
}
