using System;
using System.Collections.Generic;
using TalnoTo.CommonCode;

namespace Strings
{
    /// <summary>
    /// The SQL Server provider's texts: catalog queries, names, patterns and messages. They live in
    /// StringTable.txt beside this file (embedded), one "N&lt;TAB&gt;text" line per entry with
    /// \n, \t and \\ escaped, and are read once into the cache.
    /// </summary>
    internal static class StringTable
    {
        private const int Count = 501;

        private static readonly string[] CachedStrings = new string[Count];

        static StringTable()
        {
            foreach (KeyValuePair<int, string> entry in StringData.Read(typeof(StringTable).Assembly, "Strings.StringTable.txt"))
                if (entry.Key >= 0 && entry.Key < Count)
                    CachedStrings[entry.Key] = entry.Value;
        }

        public static string CachedString0()
        {
            return StringTable.CachedStrings[0];
        }

        public static string CachedString1()
        {
            return StringTable.CachedStrings[1];
        }

        public static string CachedString2()
        {
            return StringTable.CachedStrings[2];
        }

        public static string CachedString3()
        {
            return StringTable.CachedStrings[3];
        }

        public static string CachedString4()
        {
            return StringTable.CachedStrings[4];
        }

        public static string CachedString5()
        {
            return StringTable.CachedStrings[5];
        }

        public static string CachedString6()
        {
            return StringTable.CachedStrings[6];
        }

        public static string CachedString7()
        {
            return StringTable.CachedStrings[7];
        }

        public static string CachedString8()
        {
            return StringTable.CachedStrings[8];
        }

        public static string CachedString9()
        {
            return StringTable.CachedStrings[9];
        }

        public static string CachedString10()
        {
            return StringTable.CachedStrings[10];
        }

        public static string CachedString11()
        {
            return StringTable.CachedStrings[11];
        }

        public static string CachedString12()
        {
            return StringTable.CachedStrings[12];
        }

        public static string CachedString13()
        {
            return StringTable.CachedStrings[13];
        }

        public static string CachedString14()
        {
            return StringTable.CachedStrings[14];
        }

        public static string CachedString15()
        {
            return StringTable.CachedStrings[15];
        }

        public static string CachedString16()
        {
            return StringTable.CachedStrings[16];
        }

        public static string CachedString17()
        {
            return StringTable.CachedStrings[17];
        }

        public static string CachedString18()
        {
            return StringTable.CachedStrings[18];
        }

        public static string CachedString19()
        {
            return StringTable.CachedStrings[19];
        }

        public static string CachedString20()
        {
            return StringTable.CachedStrings[20];
        }

        public static string CachedString21()
        {
            return StringTable.CachedStrings[21];
        }

        public static string CachedString22()
        {
            return StringTable.CachedStrings[22];
        }

        public static string CachedString23()
        {
            return StringTable.CachedStrings[23];
        }

        public static string CachedString24()
        {
            return StringTable.CachedStrings[24];
        }

        public static string CachedString25()
        {
            return StringTable.CachedStrings[25];
        }

        public static string CachedString26()
        {
            return StringTable.CachedStrings[26];
        }

        public static string CachedString27()
        {
            return StringTable.CachedStrings[27];
        }

        public static string CachedString28()
        {
            return StringTable.CachedStrings[28];
        }

        public static string CachedString29()
        {
            return StringTable.CachedStrings[29];
        }

        public static string CachedString30()
        {
            return StringTable.CachedStrings[30];
        }

        public static string CachedString31()
        {
            return StringTable.CachedStrings[31];
        }

        public static string CachedString32()
        {
            return StringTable.CachedStrings[32];
        }

        public static string CachedString33()
        {
            return StringTable.CachedStrings[33];
        }

        public static string CachedString34()
        {
            return StringTable.CachedStrings[34];
        }

        public static string CachedString35()
        {
            return StringTable.CachedStrings[35];
        }

        public static string CachedString36()
        {
            return StringTable.CachedStrings[36];
        }

        public static string CachedString37()
        {
            return StringTable.CachedStrings[37];
        }

        public static string CachedString38()
        {
            return StringTable.CachedStrings[38];
        }

        public static string CachedString39()
        {
            return StringTable.CachedStrings[39];
        }

        public static string CachedString40()
        {
            return StringTable.CachedStrings[40];
        }

        public static string CachedString41()
        {
            return StringTable.CachedStrings[41];
        }

        public static string CachedString42()
        {
            return StringTable.CachedStrings[42];
        }

        public static string CachedString43()
        {
            return StringTable.CachedStrings[43];
        }

        public static string CachedString44()
        {
            return StringTable.CachedStrings[44];
        }

        public static string CachedString45()
        {
            return StringTable.CachedStrings[45];
        }

        public static string CachedString46()
        {
            return StringTable.CachedStrings[46];
        }

        public static string CachedString47()
        {
            return StringTable.CachedStrings[47];
        }

        public static string CachedString48()
        {
            return StringTable.CachedStrings[48];
        }

        public static string CachedString49()
        {
            return StringTable.CachedStrings[49];
        }

        public static string CachedString50()
        {
            return StringTable.CachedStrings[50];
        }

        public static string CachedString51()
        {
            return StringTable.CachedStrings[51];
        }

        public static string CachedString52()
        {
            return StringTable.CachedStrings[52];
        }

        public static string CachedString53()
        {
            return StringTable.CachedStrings[53];
        }

        public static string CachedString54()
        {
            return StringTable.CachedStrings[54];
        }

        public static string CachedString55()
        {
            return StringTable.CachedStrings[55];
        }

        public static string CachedString56()
        {
            return StringTable.CachedStrings[56];
        }

        public static string CachedString57()
        {
            return StringTable.CachedStrings[57];
        }

        public static string CachedString58()
        {
            return StringTable.CachedStrings[58];
        }

        public static string CachedString59()
        {
            return StringTable.CachedStrings[59];
        }

        public static string CachedString60()
        {
            return StringTable.CachedStrings[60];
        }

        public static string CachedString61()
        {
            return StringTable.CachedStrings[61];
        }

        public static string CachedString62()
        {
            return StringTable.CachedStrings[62];
        }

        public static string CachedString63()
        {
            return StringTable.CachedStrings[63];
        }

        public static string CachedString64()
        {
            return StringTable.CachedStrings[64];
        }

        public static string CachedString65()
        {
            return StringTable.CachedStrings[65];
        }

        public static string CachedString66()
        {
            return StringTable.CachedStrings[66];
        }

        public static string CachedString67()
        {
            return StringTable.CachedStrings[67];
        }

        public static string CachedString68()
        {
            return StringTable.CachedStrings[68];
        }

        public static string CachedString69()
        {
            return StringTable.CachedStrings[69];
        }

        public static string CachedString70()
        {
            return StringTable.CachedStrings[70];
        }

        public static string CachedString71()
        {
            return StringTable.CachedStrings[71];
        }

        public static string CachedString72()
        {
            return StringTable.CachedStrings[72];
        }

        public static string CachedString73()
        {
            return StringTable.CachedStrings[73];
        }

        public static string CachedString74()
        {
            return StringTable.CachedStrings[74];
        }

        public static string CachedString75()
        {
            return StringTable.CachedStrings[75];
        }

        public static string CachedString76()
        {
            return StringTable.CachedStrings[76];
        }

        public static string CachedString77()
        {
            return StringTable.CachedStrings[77];
        }

        public static string CachedString78()
        {
            return StringTable.CachedStrings[78];
        }

        public static string CachedString79()
        {
            return StringTable.CachedStrings[79];
        }

        public static string CachedString80()
        {
            return StringTable.CachedStrings[80];
        }

        public static string CachedString81()
        {
            return StringTable.CachedStrings[81];
        }

        public static string CachedString82()
        {
            return StringTable.CachedStrings[82];
        }

        public static string CachedString83()
        {
            return StringTable.CachedStrings[83];
        }

        public static string CachedString84()
        {
            return StringTable.CachedStrings[84];
        }

        public static string CachedString85()
        {
            return StringTable.CachedStrings[85];
        }

        public static string CachedString86()
        {
            return StringTable.CachedStrings[86];
        }

        public static string CachedString87()
        {
            return StringTable.CachedStrings[87];
        }

        public static string CachedString88()
        {
            return StringTable.CachedStrings[88];
        }

        public static string CachedString89()
        {
            return StringTable.CachedStrings[89];
        }

        public static string CachedString90()
        {
            return StringTable.CachedStrings[90];
        }

        public static string CachedString91()
        {
            return StringTable.CachedStrings[91];
        }

        public static string CachedString92()
        {
            return StringTable.CachedStrings[92];
        }

        public static string CachedString93()
        {
            return StringTable.CachedStrings[93];
        }

        public static string CachedString94()
        {
            return StringTable.CachedStrings[94];
        }

        public static string CachedString95()
        {
            return StringTable.CachedStrings[95];
        }

        public static string CachedString96()
        {
            return StringTable.CachedStrings[96];
        }

        public static string CachedString97()
        {
            return StringTable.CachedStrings[97];
        }

        public static string CachedString98()
        {
            return StringTable.CachedStrings[98];
        }

        public static string CachedString99()
        {
            return StringTable.CachedStrings[99];
        }

        public static string CachedString100()
        {
            return StringTable.CachedStrings[100];
        }

        public static string CachedString101()
        {
            return StringTable.CachedStrings[101];
        }

        public static string CachedString102()
        {
            return StringTable.CachedStrings[102];
        }

        public static string CachedString103()
        {
            return StringTable.CachedStrings[103];
        }

        public static string CachedString104()
        {
            return StringTable.CachedStrings[104];
        }

        public static string CachedString105()
        {
            return StringTable.CachedStrings[105];
        }

        public static string CachedString106()
        {
            return StringTable.CachedStrings[106];
        }

        public static string CachedString107()
        {
            return StringTable.CachedStrings[107];
        }

        public static string CachedString108()
        {
            return StringTable.CachedStrings[108];
        }

        public static string CachedString109()
        {
            return StringTable.CachedStrings[109];
        }

        public static string CachedString110()
        {
            return StringTable.CachedStrings[110];
        }

        public static string CachedString111()
        {
            return StringTable.CachedStrings[111];
        }

        public static string CachedString112()
        {
            return StringTable.CachedStrings[112];
        }

        public static string CachedString113()
        {
            return StringTable.CachedStrings[113];
        }

        public static string CachedString114()
        {
            return StringTable.CachedStrings[114];
        }

        public static string CachedString115()
        {
            return StringTable.CachedStrings[115];
        }

        public static string CachedString116()
        {
            return StringTable.CachedStrings[116];
        }

        public static string CachedString117()
        {
            return StringTable.CachedStrings[117];
        }

        public static string CachedString118()
        {
            return StringTable.CachedStrings[118];
        }

        public static string CachedString119()
        {
            return StringTable.CachedStrings[119];
        }

        public static string CachedString120()
        {
            return StringTable.CachedStrings[120];
        }

        public static string CachedString121()
        {
            return StringTable.CachedStrings[121];
        }

        public static string CachedString122()
        {
            return StringTable.CachedStrings[122];
        }

        public static string CachedString123()
        {
            return StringTable.CachedStrings[123];
        }

        public static string CachedString124()
        {
            return StringTable.CachedStrings[124];
        }

        public static string CachedString125()
        {
            return StringTable.CachedStrings[125];
        }

        public static string CachedString126()
        {
            return StringTable.CachedStrings[126];
        }

        public static string CachedString127()
        {
            return StringTable.CachedStrings[127];
        }

        public static string CachedString128()
        {
            return StringTable.CachedStrings[128];
        }

        public static string CachedString129()
        {
            return StringTable.CachedStrings[129];
        }

        public static string CachedString130()
        {
            return StringTable.CachedStrings[130];
        }

        public static string CachedString131()
        {
            return StringTable.CachedStrings[131];
        }

        public static string CachedString132()
        {
            return StringTable.CachedStrings[132];
        }

        public static string CachedString133()
        {
            return StringTable.CachedStrings[133];
        }

        public static string CachedString134()
        {
            return StringTable.CachedStrings[134];
        }

        public static string CachedString135()
        {
            return StringTable.CachedStrings[135];
        }

        public static string CachedString136()
        {
            return StringTable.CachedStrings[136];
        }

        public static string CachedString137()
        {
            return StringTable.CachedStrings[137];
        }

        public static string CachedString138()
        {
            return StringTable.CachedStrings[138];
        }

        public static string CachedString139()
        {
            return StringTable.CachedStrings[139];
        }

        public static string CachedString140()
        {
            return StringTable.CachedStrings[140];
        }

        public static string CachedString141()
        {
            return StringTable.CachedStrings[141];
        }

        public static string CachedString142()
        {
            return StringTable.CachedStrings[142];
        }

        public static string CachedString143()
        {
            return StringTable.CachedStrings[143];
        }

        public static string CachedString144()
        {
            return StringTable.CachedStrings[144];
        }

        public static string CachedString145()
        {
            return StringTable.CachedStrings[145];
        }

        public static string CachedString146()
        {
            return StringTable.CachedStrings[146];
        }

        public static string CachedString147()
        {
            return StringTable.CachedStrings[147];
        }

        public static string CachedString148()
        {
            return StringTable.CachedStrings[148];
        }

        public static string CachedString149()
        {
            return StringTable.CachedStrings[149];
        }

        public static string CachedString150()
        {
            return StringTable.CachedStrings[150];
        }

        public static string CachedString151()
        {
            return StringTable.CachedStrings[151];
        }

        public static string CachedString152()
        {
            return StringTable.CachedStrings[152];
        }

        public static string CachedString153()
        {
            return StringTable.CachedStrings[153];
        }

        public static string CachedString154()
        {
            return StringTable.CachedStrings[154];
        }

        public static string CachedString155()
        {
            return StringTable.CachedStrings[155];
        }

        public static string CachedString156()
        {
            return StringTable.CachedStrings[156];
        }

        public static string CachedString157()
        {
            return StringTable.CachedStrings[157];
        }

        public static string CachedString158()
        {
            return StringTable.CachedStrings[158];
        }

        public static string CachedString159()
        {
            return StringTable.CachedStrings[159];
        }

        public static string CachedString160()
        {
            return StringTable.CachedStrings[160];
        }

        public static string CachedString161()
        {
            return StringTable.CachedStrings[161];
        }

        public static string CachedString162()
        {
            return StringTable.CachedStrings[162];
        }

        public static string CachedString163()
        {
            return StringTable.CachedStrings[163];
        }

        public static string CachedString164()
        {
            return StringTable.CachedStrings[164];
        }

        public static string CachedString165()
        {
            return StringTable.CachedStrings[165];
        }

        public static string CachedString166()
        {
            return StringTable.CachedStrings[166];
        }

        public static string CachedString167()
        {
            return StringTable.CachedStrings[167];
        }

        public static string CachedString168()
        {
            return StringTable.CachedStrings[168];
        }

        public static string CachedString169()
        {
            return StringTable.CachedStrings[169];
        }

        public static string CachedString170()
        {
            return StringTable.CachedStrings[170];
        }

        public static string CachedString171()
        {
            return StringTable.CachedStrings[171];
        }

        public static string CachedString172()
        {
            return StringTable.CachedStrings[172];
        }

        public static string CachedString173()
        {
            return StringTable.CachedStrings[173];
        }

        public static string CachedString174()
        {
            return StringTable.CachedStrings[174];
        }

        public static string CachedString175()
        {
            return StringTable.CachedStrings[175];
        }

        public static string CachedString176()
        {
            return StringTable.CachedStrings[176];
        }

        public static string CachedString177()
        {
            return StringTable.CachedStrings[177];
        }

        public static string CachedString178()
        {
            return StringTable.CachedStrings[178];
        }

        public static string CachedString179()
        {
            return StringTable.CachedStrings[179];
        }

        public static string CachedString180()
        {
            return StringTable.CachedStrings[180];
        }

        public static string CachedString181()
        {
            return StringTable.CachedStrings[181];
        }

        public static string CachedString182()
        {
            return StringTable.CachedStrings[182];
        }

        public static string CachedString183()
        {
            return StringTable.CachedStrings[183];
        }

        public static string CachedString184()
        {
            return StringTable.CachedStrings[184];
        }

        public static string CachedString185()
        {
            return StringTable.CachedStrings[185];
        }

        public static string CachedString186()
        {
            return StringTable.CachedStrings[186];
        }

        public static string CachedString187()
        {
            return StringTable.CachedStrings[187];
        }

        public static string CachedString188()
        {
            return StringTable.CachedStrings[188];
        }

        public static string CachedString189()
        {
            return StringTable.CachedStrings[189];
        }

        public static string CachedString190()
        {
            return StringTable.CachedStrings[190];
        }

        public static string CachedString191()
        {
            return StringTable.CachedStrings[191];
        }

        public static string CachedString192()
        {
            return StringTable.CachedStrings[192];
        }

        public static string CachedString193()
        {
            return StringTable.CachedStrings[193];
        }

        public static string CachedString194()
        {
            return StringTable.CachedStrings[194];
        }

        public static string CachedString195()
        {
            return StringTable.CachedStrings[195];
        }

        public static string CachedString206()
        {
            return StringTable.CachedStrings[206];
        }

        public static string CachedString207()
        {
            return StringTable.CachedStrings[207];
        }

        public static string CachedString208()
        {
            return StringTable.CachedStrings[208];
        }

        public static string CachedString209()
        {
            return StringTable.CachedStrings[209];
        }

        public static string CachedString210()
        {
            return StringTable.CachedStrings[210];
        }

        public static string CachedString211()
        {
            return StringTable.CachedStrings[211];
        }

        public static string CachedString212()
        {
            return StringTable.CachedStrings[212];
        }

        public static string CachedString213()
        {
            return StringTable.CachedStrings[213];
        }

        public static string CachedString214()
        {
            return StringTable.CachedStrings[214];
        }

        public static string CachedString215()
        {
            return StringTable.CachedStrings[215];
        }

        public static string CachedString216()
        {
            return StringTable.CachedStrings[216];
        }

        public static string CachedString217()
        {
            return StringTable.CachedStrings[217];
        }

        public static string CachedString218()
        {
            return StringTable.CachedStrings[218];
        }

        public static string CachedString219()
        {
            return StringTable.CachedStrings[219];
        }

        public static string CachedString220()
        {
            return StringTable.CachedStrings[220];
        }

        public static string CachedString221()
        {
            return StringTable.CachedStrings[221];
        }

        public static string CachedString222()
        {
            return StringTable.CachedStrings[222];
        }

        public static string CachedString223()
        {
            return StringTable.CachedStrings[223];
        }

        public static string CachedString224()
        {
            return StringTable.CachedStrings[224];
        }

        public static string CachedString225()
        {
            return StringTable.CachedStrings[225];
        }

        public static string CachedString226()
        {
            return StringTable.CachedStrings[226];
        }

        public static string CachedString227()
        {
            return StringTable.CachedStrings[227];
        }

        public static string CachedString228()
        {
            return StringTable.CachedStrings[228];
        }

        public static string CachedString229()
        {
            return StringTable.CachedStrings[229];
        }

        public static string CachedString230()
        {
            return StringTable.CachedStrings[230];
        }

        public static string CachedString231()
        {
            return StringTable.CachedStrings[231];
        }

        public static string CachedString232()
        {
            return StringTable.CachedStrings[232];
        }

        public static string CachedString233()
        {
            return StringTable.CachedStrings[233];
        }

        public static string CachedString234()
        {
            return StringTable.CachedStrings[234];
        }

        public static string CachedString235()
        {
            return StringTable.CachedStrings[235];
        }

        public static string CachedString236()
        {
            return StringTable.CachedStrings[236];
        }

        public static string CachedString237()
        {
            return StringTable.CachedStrings[237];
        }

        public static string CachedString238()
        {
            return StringTable.CachedStrings[238];
        }

        public static string CachedString239()
        {
            return StringTable.CachedStrings[239];
        }

        public static string CachedString240()
        {
            return StringTable.CachedStrings[240];
        }

        public static string CachedString241()
        {
            return StringTable.CachedStrings[241];
        }

        public static string CachedString242()
        {
            return StringTable.CachedStrings[242];
        }

        public static string CachedString243()
        {
            return StringTable.CachedStrings[243];
        }

        public static string CachedString244()
        {
            return StringTable.CachedStrings[244];
        }

        public static string CachedString245()
        {
            return StringTable.CachedStrings[245];
        }

        public static string CachedString246()
        {
            return StringTable.CachedStrings[246];
        }

        public static string CachedString247()
        {
            return StringTable.CachedStrings[247];
        }

        public static string CachedString248()
        {
            return StringTable.CachedStrings[248];
        }

        public static string CachedString249()
        {
            return StringTable.CachedStrings[249];
        }

        public static string CachedString250()
        {
            return StringTable.CachedStrings[250];
        }

        public static string CachedString251()
        {
            return StringTable.CachedStrings[251];
        }

        public static string CachedString252()
        {
            return StringTable.CachedStrings[252];
        }

        public static string CachedString253()
        {
            return StringTable.CachedStrings[253];
        }

        public static string CachedString254()
        {
            return StringTable.CachedStrings[254];
        }

        public static string CachedString255()
        {
            return StringTable.CachedStrings[255];
        }

        public static string CachedString256()
        {
            return StringTable.CachedStrings[256];
        }

        public static string CachedString257()
        {
            return StringTable.CachedStrings[257];
        }

        public static string CachedString258()
        {
            return StringTable.CachedStrings[258];
        }

        public static string CachedString259()
        {
            return StringTable.CachedStrings[259];
        }

        public static string CachedString260()
        {
            return StringTable.CachedStrings[260];
        }

        public static string CachedString261()
        {
            return StringTable.CachedStrings[261];
        }

        public static string CachedString262()
        {
            return StringTable.CachedStrings[262];
        }

        public static string CachedString263()
        {
            return StringTable.CachedStrings[263];
        }

        public static string CachedString264()
        {
            return StringTable.CachedStrings[264];
        }

        public static string CachedString265()
        {
            return StringTable.CachedStrings[265];
        }

        public static string CachedString266()
        {
            return StringTable.CachedStrings[266];
        }

        public static string CachedString267()
        {
            return StringTable.CachedStrings[267];
        }

        public static string CachedString268()
        {
            return StringTable.CachedStrings[268];
        }

        public static string CachedString269()
        {
            return StringTable.CachedStrings[269];
        }

        public static string CachedString270()
        {
            return StringTable.CachedStrings[270];
        }

        public static string CachedString271()
        {
            return StringTable.CachedStrings[271];
        }

        public static string CachedString272()
        {
            return StringTable.CachedStrings[272];
        }

        public static string CachedString273()
        {
            return StringTable.CachedStrings[273];
        }

        public static string CachedString274()
        {
            return StringTable.CachedStrings[274];
        }

        public static string CachedString275()
        {
            return StringTable.CachedStrings[275];
        }

        public static string CachedString276()
        {
            return StringTable.CachedStrings[276];
        }

        public static string CachedString277()
        {
            return StringTable.CachedStrings[277];
        }

        public static string CachedString278()
        {
            return StringTable.CachedStrings[278];
        }

        public static string CachedString279()
        {
            return StringTable.CachedStrings[279];
        }

        public static string CachedString280()
        {
            return StringTable.CachedStrings[280];
        }

        public static string CachedString281()
        {
            return StringTable.CachedStrings[281];
        }

        public static string CachedString282()
        {
            return StringTable.CachedStrings[282];
        }

        public static string CachedString283()
        {
            return StringTable.CachedStrings[283];
        }

        public static string CachedString284()
        {
            return StringTable.CachedStrings[284];
        }

        public static string CachedString285()
        {
            return StringTable.CachedStrings[285];
        }

        public static string CachedString286()
        {
            return StringTable.CachedStrings[286];
        }

        public static string CachedString287()
        {
            return StringTable.CachedStrings[287];
        }

        public static string CachedString288()
        {
            return StringTable.CachedStrings[288];
        }

        public static string CachedString289()
        {
            return StringTable.CachedStrings[289];
        }

        public static string CachedString290()
        {
            return StringTable.CachedStrings[290];
        }

        public static string CachedString291()
        {
            return StringTable.CachedStrings[291];
        }

        public static string CachedString292()
        {
            return StringTable.CachedStrings[292];
        }

        public static string CachedString293()
        {
            return StringTable.CachedStrings[293];
        }

        public static string CachedString294()
        {
            return StringTable.CachedStrings[294];
        }

        public static string CachedString295()
        {
            return StringTable.CachedStrings[295];
        }

        public static string CachedString296()
        {
            return StringTable.CachedStrings[296];
        }

        public static string CachedString297()
        {
            return StringTable.CachedStrings[297];
        }

        public static string CachedString298()
        {
            return StringTable.CachedStrings[298];
        }

        public static string CachedString299()
        {
            return StringTable.CachedStrings[299];
        }

        public static string CachedString300()
        {
            return StringTable.CachedStrings[300];
        }

        public static string CachedString301()
        {
            return StringTable.CachedStrings[301];
        }

        public static string CachedString302()
        {
            return StringTable.CachedStrings[302];
        }

        public static string CachedString303()
        {
            return StringTable.CachedStrings[303];
        }

        public static string CachedString304()
        {
            return StringTable.CachedStrings[304];
        }

        public static string CachedString305()
        {
            return StringTable.CachedStrings[305];
        }

        public static string CachedString306()
        {
            return StringTable.CachedStrings[306];
        }

        public static string CachedString307()
        {
            return StringTable.CachedStrings[307];
        }

        public static string CachedString308()
        {
            return StringTable.CachedStrings[308];
        }

        public static string CachedString309()
        {
            return StringTable.CachedStrings[309];
        }

        public static string CachedString310()
        {
            return StringTable.CachedStrings[310];
        }

        public static string CachedString311()
        {
            return StringTable.CachedStrings[311];
        }

        public static string CachedString313()
        {
            return StringTable.CachedStrings[313];
        }

        public static string CachedString316()
        {
            return StringTable.CachedStrings[316];
        }

        public static string CachedString317()
        {
            return StringTable.CachedStrings[317];
        }

        public static string CachedString318()
        {
            return StringTable.CachedStrings[318];
        }

        public static string CachedString319()
        {
            return StringTable.CachedStrings[319];
        }

        public static string CachedString320()
        {
            return StringTable.CachedStrings[320];
        }

        public static string CachedString321()
        {
            return StringTable.CachedStrings[321];
        }

        public static string CachedString322()
        {
            return StringTable.CachedStrings[322];
        }

        public static string CachedString323()
        {
            return StringTable.CachedStrings[323];
        }

        public static string CachedString324()
        {
            return StringTable.CachedStrings[324];
        }

        public static string CachedString325()
        {
            return StringTable.CachedStrings[325];
        }

        public static string CachedString326()
        {
            return StringTable.CachedStrings[326];
        }

        public static string CachedString327()
        {
            return StringTable.CachedStrings[327];
        }

        public static string CachedString328()
        {
            return StringTable.CachedStrings[328];
        }

        public static string CachedString329()
        {
            return StringTable.CachedStrings[329];
        }

        public static string CachedString330()
        {
            return StringTable.CachedStrings[330];
        }

        public static string CachedString331()
        {
            return StringTable.CachedStrings[331];
        }

        public static string CachedString332()
        {
            return StringTable.CachedStrings[332];
        }

        public static string CachedString333()
        {
            return StringTable.CachedStrings[333];
        }

        public static string CachedString334()
        {
            return StringTable.CachedStrings[334];
        }

        public static string CachedString335()
        {
            return StringTable.CachedStrings[335];
        }

        public static string CachedString336()
        {
            return StringTable.CachedStrings[336];
        }

        public static string CachedString337()
        {
            return StringTable.CachedStrings[337];
        }

        public static string CachedString338()
        {
            return StringTable.CachedStrings[338];
        }

        public static string CachedString339()
        {
            return StringTable.CachedStrings[339];
        }

        public static string CachedString340()
        {
            return StringTable.CachedStrings[340];
        }

        public static string CachedString341()
        {
            return StringTable.CachedStrings[341];
        }

        public static string CachedString342()
        {
            return StringTable.CachedStrings[342];
        }

        public static string CachedString343()
        {
            return StringTable.CachedStrings[343];
        }

        public static string CachedString344()
        {
            return StringTable.CachedStrings[344];
        }

        public static string CachedString345()
        {
            return StringTable.CachedStrings[345];
        }

        public static string CachedString346()
        {
            return StringTable.CachedStrings[346];
        }

        public static string CachedString347()
        {
            return StringTable.CachedStrings[347];
        }

        public static string CachedString348()
        {
            return StringTable.CachedStrings[348];
        }

        public static string CachedString349()
        {
            return StringTable.CachedStrings[349];
        }

        public static string CachedString350()
        {
            return StringTable.CachedStrings[350];
        }

        public static string CachedString351()
        {
            return StringTable.CachedStrings[351];
        }

        public static string CachedString352()
        {
            return StringTable.CachedStrings[352];
        }

        public static string CachedString353()
        {
            return StringTable.CachedStrings[353];
        }

        public static string CachedString354()
        {
            return StringTable.CachedStrings[354];
        }

        public static string CachedString355()
        {
            return StringTable.CachedStrings[355];
        }

        public static string CachedString356()
        {
            return StringTable.CachedStrings[356];
        }

        public static string CachedString357()
        {
            return StringTable.CachedStrings[357];
        }

        public static string CachedString358()
        {
            return StringTable.CachedStrings[358];
        }

        public static string CachedString359()
        {
            return StringTable.CachedStrings[359];
        }

        public static string CachedString360()
        {
            return StringTable.CachedStrings[360];
        }

        public static string CachedString361()
        {
            return StringTable.CachedStrings[361];
        }

        public static string CachedString362()
        {
            return StringTable.CachedStrings[362];
        }

        public static string CachedString363()
        {
            return StringTable.CachedStrings[363];
        }

        public static string CachedString364()
        {
            return StringTable.CachedStrings[364];
        }

        public static string CachedString365()
        {
            return StringTable.CachedStrings[365];
        }

        public static string CachedString366()
        {
            return StringTable.CachedStrings[366];
        }

        public static string CachedString367()
        {
            return StringTable.CachedStrings[367];
        }

        public static string CachedString368()
        {
            return StringTable.CachedStrings[368];
        }

        public static string CachedString369()
        {
            return StringTable.CachedStrings[369];
        }

        public static string CachedString370()
        {
            return StringTable.CachedStrings[370];
        }

        public static string CachedString371()
        {
            return StringTable.CachedStrings[371];
        }

        public static string CachedString372()
        {
            return StringTable.CachedStrings[372];
        }

        public static string CachedString373()
        {
            return StringTable.CachedStrings[373];
        }

        public static string CachedString374()
        {
            return StringTable.CachedStrings[374];
        }

        public static string CachedString375()
        {
            return StringTable.CachedStrings[375];
        }

        public static string CachedString376()
        {
            return StringTable.CachedStrings[376];
        }

        public static string CachedString377()
        {
            return StringTable.CachedStrings[377];
        }

        public static string CachedString378()
        {
            return StringTable.CachedStrings[378];
        }

        public static string CachedString379()
        {
            return StringTable.CachedStrings[379];
        }

        public static string CachedString380()
        {
            return StringTable.CachedStrings[380];
        }

        public static string CachedString381()
        {
            return StringTable.CachedStrings[381];
        }

        public static string CachedString382()
        {
            return StringTable.CachedStrings[382];
        }

        public static string CachedString383()
        {
            return StringTable.CachedStrings[383];
        }

        public static string CachedString384()
        {
            return StringTable.CachedStrings[384];
        }

        public static string CachedString385()
        {
            return StringTable.CachedStrings[385];
        }

        public static string CachedString386()
        {
            return StringTable.CachedStrings[386];
        }

        public static string CachedString387()
        {
            return StringTable.CachedStrings[387];
        }

        public static string CachedString388()
        {
            return StringTable.CachedStrings[388];
        }

        public static string CachedString389()
        {
            return StringTable.CachedStrings[389];
        }

        public static string CachedString390()
        {
            return StringTable.CachedStrings[390];
        }

        public static string CachedString391()
        {
            return StringTable.CachedStrings[391];
        }

        public static string CachedString392()
        {
            return StringTable.CachedStrings[392];
        }

        public static string CachedString393()
        {
            return StringTable.CachedStrings[393];
        }

        public static string CachedString394()
        {
            return StringTable.CachedStrings[394];
        }

        public static string CachedString395()
        {
            return StringTable.CachedStrings[395];
        }

        public static string CachedString396()
        {
            return StringTable.CachedStrings[396];
        }

        public static string CachedString397()
        {
            return StringTable.CachedStrings[397];
        }

        public static string CachedString398()
        {
            return StringTable.CachedStrings[398];
        }

        public static string CachedString399()
        {
            return StringTable.CachedStrings[399];
        }

        public static string CachedString400()
        {
            return StringTable.CachedStrings[400];
        }

        public static string CachedString401()
        {
            return StringTable.CachedStrings[401];
        }

        public static string CachedString402()
        {
            return StringTable.CachedStrings[402];
        }

        public static string CachedString403()
        {
            return StringTable.CachedStrings[403];
        }

        public static string CachedString404()
        {
            return StringTable.CachedStrings[404];
        }

        public static string CachedString405()
        {
            return StringTable.CachedStrings[405];
        }

        public static string CachedString406()
        {
            return StringTable.CachedStrings[406];
        }

        public static string CachedString407()
        {
            return StringTable.CachedStrings[407];
        }

        public static string CachedString408()
        {
            return StringTable.CachedStrings[408];
        }

        public static string CachedString409()
        {
            return StringTable.CachedStrings[409];
        }

        public static string CachedString410()
        {
            return StringTable.CachedStrings[410];
        }

        public static string CachedString411()
        {
            return StringTable.CachedStrings[411];
        }

        public static string CachedString412()
        {
            return StringTable.CachedStrings[412];
        }

        public static string CachedString413()
        {
            return StringTable.CachedStrings[413];
        }

        public static string CachedString414()
        {
            return StringTable.CachedStrings[414];
        }

        public static string CachedString415()
        {
            return StringTable.CachedStrings[415];
        }

        public static string CachedString416()
        {
            return StringTable.CachedStrings[416];
        }

        public static string CachedString417()
        {
            return StringTable.CachedStrings[417];
        }

        public static string CachedString418()
        {
            return StringTable.CachedStrings[418];
        }

        public static string CachedString419()
        {
            return StringTable.CachedStrings[419];
        }

        public static string CachedString420()
        {
            return StringTable.CachedStrings[420];
        }

        public static string CachedString421()
        {
            return StringTable.CachedStrings[421];
        }

        public static string CachedString422()
        {
            return StringTable.CachedStrings[422];
        }

        public static string CachedString423()
        {
            return StringTable.CachedStrings[423];
        }

        public static string CachedString424()
        {
            return StringTable.CachedStrings[424];
        }

        public static string CachedString425()
        {
            return StringTable.CachedStrings[425];
        }

        public static string CachedString426()
        {
            return StringTable.CachedStrings[426];
        }

        public static string CachedString427()
        {
            return StringTable.CachedStrings[427];
        }

        public static string CachedString428()
        {
            return StringTable.CachedStrings[428];
        }

        public static string CachedString429()
        {
            return StringTable.CachedStrings[429];
        }

        public static string CachedString430()
        {
            return StringTable.CachedStrings[430];
        }

        public static string CachedString431()
        {
            return StringTable.CachedStrings[431];
        }

        public static string CachedString432()
        {
            return StringTable.CachedStrings[432];
        }

        public static string CachedString433()
        {
            return StringTable.CachedStrings[433];
        }

        public static string CachedString434()
        {
            return StringTable.CachedStrings[434];
        }

        public static string CachedString435()
        {
            return StringTable.CachedStrings[435];
        }

        public static string CachedString436()
        {
            return StringTable.CachedStrings[436];
        }

        public static string CachedString437()
        {
            return StringTable.CachedStrings[437];
        }

        public static string CachedString438()
        {
            return StringTable.CachedStrings[438];
        }

        public static string CachedString439()
        {
            return StringTable.CachedStrings[439];
        }

        public static string CachedString459()
        {
            return StringTable.CachedStrings[459];
        }

        public static string CachedString465()
        {
            return StringTable.CachedStrings[465];
        }

        public static string CachedString472()
        {
            return StringTable.CachedStrings[472];
        }

        public static string CachedString473()
        {
            return StringTable.CachedStrings[473];
        }

        public static string CachedString474()
        {
            return StringTable.CachedStrings[474];
        }

        public static string CachedString475()
        {
            return StringTable.CachedStrings[475];
        }

        public static string CachedString476()
        {
            return StringTable.CachedStrings[476];
        }

        public static string CachedString477()
        {
            return StringTable.CachedStrings[477];
        }

        public static string CachedString478()
        {
            return StringTable.CachedStrings[478];
        }

        public static string CachedString479()
        {
            return StringTable.CachedStrings[479];
        }

        public static string CachedString480()
        {
            return StringTable.CachedStrings[480];
        }

        public static string CachedString481()
        {
            return StringTable.CachedStrings[481];
        }

        public static string CachedString482()
        {
            return StringTable.CachedStrings[482];
        }

        public static string CachedString483()
        {
            return StringTable.CachedStrings[483];
        }

        public static string CachedString484()
        {
            return StringTable.CachedStrings[484];
        }

        public static string CachedString485()
        {
            return StringTable.CachedStrings[485];
        }

        public static string CachedString486()
        {
            return StringTable.CachedStrings[486];
        }

        public static string CachedString487()
        {
            return StringTable.CachedStrings[487];
        }

        public static string CachedString491()
        {
            return StringTable.CachedStrings[491];
        }

        public static string CachedString492()
        {
            return StringTable.CachedStrings[492];
        }

        public static string CachedString493()
        {
            return StringTable.CachedStrings[493];
        }

        public static string CachedString494()
        {
            return StringTable.CachedStrings[494];
        }

        public static string CachedString495()
        {
            return StringTable.CachedStrings[495];
        }

        public static string CachedString496()
        {
            return StringTable.CachedStrings[496];
        }

        public static string CachedString497()
        {
            return StringTable.CachedStrings[497];
        }

        public static string CachedString498()
        {
            return StringTable.CachedStrings[498];
        }

        public static string CachedString499()
        {
            return StringTable.CachedStrings[499];
        }

        public static string CachedString500()
        {
            return StringTable.CachedStrings[500];
        }
    }
}
