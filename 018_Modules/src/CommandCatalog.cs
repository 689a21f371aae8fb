using System.Collections.Generic;
using App.Strings;

namespace TalnoTo.Modules.QueryExecutor
{
    public static class CommandCatalog
    {
        public static readonly string[] Areas = new string[]
        {
            StringTable.GetString1121(), StringTable.GetString1122(), StringTable.GetString1123(), StringTable.GetString940(), StringTable.LoadString535(), StringTable.GetString1124(), StringTable.LoadString393(),
            StringTable.GetString1125(), StringTable.GetString1126(), StringTable.GetString1127(), StringTable.LoadString412(), StringTable.LoadString424(), StringTable.GetString1082()
        };

        public static readonly Dictionary<string, string> UnavailableUntil = new Dictionary<string, string>();

        public static string StatusOf(string commandId) =>
            UnavailableUntil.TryGetValue(commandId, out var date) ? StringTable.GetString1081() + date : StringTable.GetString1080();

        public static string AreaOf(string commandId)
        {
            if (UnavailableUntil.ContainsKey(commandId)) return StringTable.GetString1082();
            if (commandId == null) return StringTable.GetString1121();

            if (commandId == StringTable.Text9() || commandId == StringTable.Text12() || commandId == StringTable.GetString915()
                || commandId == StringTable.GetString897() || commandId == StringTable.GetString901() || commandId == StringTable.GetString905()
                || commandId == StringTable.GetString919() || commandId == StringTable.GetString908())
                return StringTable.GetString1121();
            if (commandId == StringTable.Text30() || commandId == StringTable.GetString1083() || commandId == StringTable.GetString1091()
                || commandId == StringTable.GetString1094() || commandId == StringTable.GetString1095() || commandId == StringTable.GetString1098())
                return StringTable.GetString1122();
            if (commandId == StringTable.Text22() || commandId == StringTable.GetString1084() || commandId == StringTable.GetString1085()
                || commandId == StringTable.Text25() || commandId == StringTable.GetString1103() || commandId == StringTable.GetString1104())
                return StringTable.GetString1123();
            if (commandId == StringTable.GetString1110() || commandId == StringTable.GetString1113() || commandId == StringTable.GetString1115())
                return StringTable.GetString940();
            if (commandId == StringTable.GetString1105() || commandId == StringTable.GetString1111() || commandId == StringTable.GetString1114())
                return StringTable.LoadString535();
            if (commandId == StringTable.GetString1086() || commandId == StringTable.GetString1088() || commandId == StringTable.GetString1106()
                || commandId == StringTable.GetString1107() || commandId == StringTable.GetString1112())
                return StringTable.GetString1124();
            if (commandId == StringTable.GetString1092() || commandId == StringTable.GetString1099() || commandId == StringTable.GetString1108()
                || commandId == StringTable.GetString1117())
                return StringTable.LoadString393();
            if (commandId == StringTable.GetString1089() || commandId == StringTable.GetString1090() || commandId == StringTable.GetString1093()
                || commandId == StringTable.GetString1100() || commandId == StringTable.GetString1118())
                return StringTable.GetString1125();
            if (commandId == StringTable.GetString1087() || commandId == StringTable.GetString1109())
                return StringTable.GetString1126();
            if (commandId == StringTable.GetString1096() || commandId == StringTable.GetString1097())
                return StringTable.GetString1127();
            if (commandId == StringTable.GetString922())
                return StringTable.LoadString412();
            if (commandId == StringTable.GetString1101() || commandId == StringTable.GetString1102() || commandId == StringTable.GetString1116()
                || commandId == StringTable.GetString1119() || commandId == StringTable.GetString1120())
                return StringTable.LoadString424();
            return StringTable.GetString1121();
        }

        public static readonly string[][] FixedKeys = new string[][]
        {
            new string[]{StringTable.GetString1123(), StringTable.GetString1128(), StringTable.GetString1129(), StringTable.GetString1130()}, new string[]{StringTable.GetString1123(), StringTable.GetString1131(), StringTable.GetString1132(), StringTable.GetString1130()},
            new string[]{StringTable.GetString1123(), StringTable.LoadString483(), StringTable.GetString1133(), StringTable.GetString1130()}, new string[]{StringTable.GetString1123(), StringTable.LoadString484(), StringTable.GetString1134(), StringTable.GetString1130()},
            new string[]{StringTable.GetString1123(), StringTable.LoadString485(), StringTable.LoadString505(), StringTable.GetString1130()}, new string[]{StringTable.GetString1123(), StringTable.LoadString486(), StringTable.LoadString507(), StringTable.GetString1130()},
            new string[]{StringTable.GetString1123(), StringTable.GetString1135(), StringTable.GetString1136(), StringTable.GetString1130()}, new string[]{StringTable.GetString1123(), StringTable.GetString1137(), StringTable.GetString1138(), StringTable.GetString1130()},
            new string[]{StringTable.GetString1123(), StringTable.GetString1139(), StringTable.GetString1140(), StringTable.GetString1130()}, new string[]{StringTable.GetString940(), StringTable.GetString1141(), StringTable.GetString1142(), StringTable.GetString1143()},
            new string[]{StringTable.GetString940(), StringTable.LoadString607(), StringTable.GetString1144(), StringTable.GetString1143()}, new string[]{StringTable.GetString940(), StringTable.GetString1145(), StringTable.GetString1146(), StringTable.GetString1143()},
            new string[]{StringTable.GetString940(), StringTable.LoadString603(), StringTable.GetString1147(), StringTable.GetString1143()}, new string[]{StringTable.GetString940(), StringTable.GetString1148(), StringTable.GetString1149(), StringTable.GetString1143()},
            new string[]{StringTable.GetString940(), StringTable.GetString1150(), StringTable.GetString1151(), StringTable.GetString1130()}, new string[]{StringTable.GetString1122(), StringTable.GetString1152(), StringTable.GetString1153(), StringTable.GetString1130()},
            new string[]{StringTable.GetString1122(), StringTable.GetString1154(), StringTable.GetString1155(), StringTable.GetString1156()}, new string[]{StringTable.GetString1122(), StringTable.GetString1135(), StringTable.GetString1157(), StringTable.GetString1156()},
            new string[]{StringTable.GetString1122(), StringTable.LoadString603(), StringTable.GetString1158(), StringTable.GetString1159()}, new string[]{StringTable.GetString1122(), StringTable.LoadString607(), StringTable.GetString1160(), StringTable.GetString1161()},
            new string[]{StringTable.LoadString412(), StringTable.LoadString484(), StringTable.GetString1162(), StringTable.GetString1163()},
        };
    }
}
