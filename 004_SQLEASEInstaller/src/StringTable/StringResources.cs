using System;
using System.Collections.Generic;
using TalnoTo.CommonCode;

namespace StringTable
{
    /// <summary>
    /// The SQLite provider's texts: SQL, names, patterns and messages. They live in
    /// StringResources.txt beside this file (embedded), one "N&lt;TAB&gt;text" line per entry with
    /// \n, \t and \\ escaped, and are read once into the cache.
    /// </summary>
    internal static class StringResources
    {
        private const int Count = 349;

        private static readonly string[] CachedStrings = new string[Count];

        static StringResources()
        {
            foreach (KeyValuePair<int, string> entry in StringData.Read(typeof(StringResources).Assembly, "StringTable.StringResources.txt"))
                if (entry.Key >= 0 && entry.Key < Count)
                    CachedStrings[entry.Key] = entry.Value;
        }

        public static string GetString0()
        {
            return StringResources.CachedStrings[0];
        }

        public static string GetString1()
        {
            return StringResources.CachedStrings[1];
        }

        public static string GetString2()
        {
            return StringResources.CachedStrings[2];
        }

        public static string GetString3()
        {
            return StringResources.CachedStrings[3];
        }

        public static string GetString4()
        {
            return StringResources.CachedStrings[4];
        }

        public static string GetString5()
        {
            return StringResources.CachedStrings[5];
        }

        public static string GetString6()
        {
            return StringResources.CachedStrings[6];
        }

        public static string GetString7()
        {
            return StringResources.CachedStrings[7];
        }

        public static string GetString8()
        {
            return StringResources.CachedStrings[8];
        }

        public static string GetString9()
        {
            return StringResources.CachedStrings[9];
        }

        public static string GetString10()
        {
            return StringResources.CachedStrings[10];
        }

        public static string GetString11()
        {
            return StringResources.CachedStrings[11];
        }

        public static string GetString12()
        {
            return StringResources.CachedStrings[12];
        }

        public static string GetString13()
        {
            return StringResources.CachedStrings[13];
        }

        public static string GetString14()
        {
            return StringResources.CachedStrings[14];
        }

        public static string GetString15()
        {
            return StringResources.CachedStrings[15];
        }

        public static string GetString16()
        {
            return StringResources.CachedStrings[16];
        }

        public static string GetString17()
        {
            return StringResources.CachedStrings[17];
        }

        public static string GetString18()
        {
            return StringResources.CachedStrings[18];
        }

        public static string GetString19()
        {
            return StringResources.CachedStrings[19];
        }

        public static string GetString20()
        {
            return StringResources.CachedStrings[20];
        }

        public static string GetString21()
        {
            return StringResources.CachedStrings[21];
        }

        public static string GetString22()
        {
            return StringResources.CachedStrings[22];
        }

        public static string GetString23()
        {
            return StringResources.CachedStrings[23];
        }

        public static string GetString24()
        {
            return StringResources.CachedStrings[24];
        }

        public static string GetString25()
        {
            return StringResources.CachedStrings[25];
        }

        public static string GetString26()
        {
            return StringResources.CachedStrings[26];
        }

        public static string GetString27()
        {
            return StringResources.CachedStrings[27];
        }

        public static string GetString28()
        {
            return StringResources.CachedStrings[28];
        }

        public static string GetString29()
        {
            return StringResources.CachedStrings[29];
        }

        public static string GetString30()
        {
            return StringResources.CachedStrings[30];
        }

        public static string GetString31()
        {
            return StringResources.CachedStrings[31];
        }

        public static string GetString32()
        {
            return StringResources.CachedStrings[32];
        }

        public static string GetString33()
        {
            return StringResources.CachedStrings[33];
        }

        public static string GetString34()
        {
            return StringResources.CachedStrings[34];
        }

        public static string GetString35()
        {
            return StringResources.CachedStrings[35];
        }

        public static string GetString36()
        {
            return StringResources.CachedStrings[36];
        }

        public static string GetString37()
        {
            return StringResources.CachedStrings[37];
        }

        public static string GetString38()
        {
            return StringResources.CachedStrings[38];
        }

        public static string GetString39()
        {
            return StringResources.CachedStrings[39];
        }

        public static string GetString40()
        {
            return StringResources.CachedStrings[40];
        }

        public static string GetString41()
        {
            return StringResources.CachedStrings[41];
        }

        public static string GetString42()
        {
            return StringResources.CachedStrings[42];
        }

        public static string GetString43()
        {
            return StringResources.CachedStrings[43];
        }

        public static string GetString44()
        {
            return StringResources.CachedStrings[44];
        }

        public static string GetString45()
        {
            return StringResources.CachedStrings[45];
        }

        public static string GetString46()
        {
            return StringResources.CachedStrings[46];
        }

        public static string GetString47()
        {
            return StringResources.CachedStrings[47];
        }

        public static string GetString48()
        {
            return StringResources.CachedStrings[48];
        }

        public static string GetString49()
        {
            return StringResources.CachedStrings[49];
        }

        public static string GetString50()
        {
            return StringResources.CachedStrings[50];
        }

        public static string GetString51()
        {
            return StringResources.CachedStrings[51];
        }

        public static string GetString52()
        {
            return StringResources.CachedStrings[52];
        }

        public static string GetString53()
        {
            return StringResources.CachedStrings[53];
        }

        public static string GetString54()
        {
            return StringResources.CachedStrings[54];
        }

        public static string GetString55()
        {
            return StringResources.CachedStrings[55];
        }

        public static string GetString56()
        {
            return StringResources.CachedStrings[56];
        }

        public static string GetString57()
        {
            return StringResources.CachedStrings[57];
        }

        public static string GetString58()
        {
            return StringResources.CachedStrings[58];
        }

        public static string GetString59()
        {
            return StringResources.CachedStrings[59];
        }

        public static string GetString60()
        {
            return StringResources.CachedStrings[60];
        }

        public static string GetString61()
        {
            return StringResources.CachedStrings[61];
        }

        public static string GetString62()
        {
            return StringResources.CachedStrings[62];
        }

        public static string GetString63()
        {
            return StringResources.CachedStrings[63];
        }

        public static string GetString64()
        {
            return StringResources.CachedStrings[64];
        }

        public static string GetString65()
        {
            return StringResources.CachedStrings[65];
        }

        public static string GetString66()
        {
            return StringResources.CachedStrings[66];
        }

        public static string GetString67()
        {
            return StringResources.CachedStrings[67];
        }

        public static string GetString68()
        {
            return StringResources.CachedStrings[68];
        }

        public static string GetString69()
        {
            return StringResources.CachedStrings[69];
        }

        public static string GetString70()
        {
            return StringResources.CachedStrings[70];
        }

        public static string GetString71()
        {
            return StringResources.CachedStrings[71];
        }

        public static string GetString72()
        {
            return StringResources.CachedStrings[72];
        }

        public static string GetString73()
        {
            return StringResources.CachedStrings[73];
        }

        public static string GetString74()
        {
            return StringResources.CachedStrings[74];
        }

        public static string GetString75()
        {
            return StringResources.CachedStrings[75];
        }

        public static string GetString76()
        {
            return StringResources.CachedStrings[76];
        }

        public static string GetString77()
        {
            return StringResources.CachedStrings[77];
        }

        public static string GetString78()
        {
            return StringResources.CachedStrings[78];
        }

        public static string GetString79()
        {
            return StringResources.CachedStrings[79];
        }

        public static string GetString80()
        {
            return StringResources.CachedStrings[80];
        }

        public static string GetString81()
        {
            return StringResources.CachedStrings[81];
        }

        public static string GetString82()
        {
            return StringResources.CachedStrings[82];
        }

        public static string GetString83()
        {
            return StringResources.CachedStrings[83];
        }

        public static string GetString84()
        {
            return StringResources.CachedStrings[84];
        }

        public static string GetString85()
        {
            return StringResources.CachedStrings[85];
        }

        public static string GetString86()
        {
            return StringResources.CachedStrings[86];
        }

        public static string GetString87()
        {
            return StringResources.CachedStrings[87];
        }

        public static string GetString88()
        {
            return StringResources.CachedStrings[88];
        }

        public static string GetString89()
        {
            return StringResources.CachedStrings[89];
        }

        public static string GetString90()
        {
            return StringResources.CachedStrings[90];
        }

        public static string GetString91()
        {
            return StringResources.CachedStrings[91];
        }

        public static string GetString92()
        {
            return StringResources.CachedStrings[92];
        }

        public static string GetString93()
        {
            return StringResources.CachedStrings[93];
        }

        public static string GetString94()
        {
            return StringResources.CachedStrings[94];
        }

        public static string GetString95()
        {
            return StringResources.CachedStrings[95];
        }

        public static string GetString96()
        {
            return StringResources.CachedStrings[96];
        }

        public static string GetString97()
        {
            return StringResources.CachedStrings[97];
        }

        public static string GetString98()
        {
            return StringResources.CachedStrings[98];
        }

        public static string GetString99()
        {
            return StringResources.CachedStrings[99];
        }

        public static string GetString100()
        {
            return StringResources.CachedStrings[100];
        }

        public static string GetString101()
        {
            return StringResources.CachedStrings[101];
        }

        public static string GetString102()
        {
            return StringResources.CachedStrings[102];
        }

        public static string GetString103()
        {
            return StringResources.CachedStrings[103];
        }

        public static string GetString104()
        {
            return StringResources.CachedStrings[104];
        }

        public static string GetString105()
        {
            return StringResources.CachedStrings[105];
        }

        public static string GetString106()
        {
            return StringResources.CachedStrings[106];
        }

        public static string GetString107()
        {
            return StringResources.CachedStrings[107];
        }

        public static string GetString108()
        {
            return StringResources.CachedStrings[108];
        }

        public static string GetString109()
        {
            return StringResources.CachedStrings[109];
        }

        public static string GetString110()
        {
            return StringResources.CachedStrings[110];
        }

        public static string GetString111()
        {
            return StringResources.CachedStrings[111];
        }

        public static string GetString112()
        {
            return StringResources.CachedStrings[112];
        }

        public static string GetString113()
        {
            return StringResources.CachedStrings[113];
        }

        public static string GetString114()
        {
            return StringResources.CachedStrings[114];
        }

        public static string GetString115()
        {
            return StringResources.CachedStrings[115];
        }

        public static string GetString116()
        {
            return StringResources.CachedStrings[116];
        }

        public static string GetString117()
        {
            return StringResources.CachedStrings[117];
        }

        public static string GetString118()
        {
            return StringResources.CachedStrings[118];
        }

        public static string GetString119()
        {
            return StringResources.CachedStrings[119];
        }

        public static string GetString120()
        {
            return StringResources.CachedStrings[120];
        }

        public static string GetString121()
        {
            return StringResources.CachedStrings[121];
        }

        public static string GetString122()
        {
            return StringResources.CachedStrings[122];
        }

        public static string GetString123()
        {
            return StringResources.CachedStrings[123];
        }

        public static string GetString124()
        {
            return StringResources.CachedStrings[124];
        }

        public static string GetString125()
        {
            return StringResources.CachedStrings[125];
        }

        public static string GetString126()
        {
            return StringResources.CachedStrings[126];
        }

        public static string GetString127()
        {
            return StringResources.CachedStrings[127];
        }

        public static string GetString128()
        {
            return StringResources.CachedStrings[128];
        }

        public static string GetString129()
        {
            return StringResources.CachedStrings[129];
        }

        public static string GetString130()
        {
            return StringResources.CachedStrings[130];
        }

        public static string GetString131()
        {
            return StringResources.CachedStrings[131];
        }

        public static string GetString132()
        {
            return StringResources.CachedStrings[132];
        }

        public static string GetString133()
        {
            return StringResources.CachedStrings[133];
        }

        public static string GetString134()
        {
            return StringResources.CachedStrings[134];
        }

        public static string GetString135()
        {
            return StringResources.CachedStrings[135];
        }

        public static string GetString136()
        {
            return StringResources.CachedStrings[136];
        }

        public static string GetString137()
        {
            return StringResources.CachedStrings[137];
        }

        public static string GetString138()
        {
            return StringResources.CachedStrings[138];
        }

        public static string GetString139()
        {
            return StringResources.CachedStrings[139];
        }

        public static string GetString140()
        {
            return StringResources.CachedStrings[140];
        }

        public static string GetString141()
        {
            return StringResources.CachedStrings[141];
        }

        public static string GetString142()
        {
            return StringResources.CachedStrings[142];
        }

        public static string GetString143()
        {
            return StringResources.CachedStrings[143];
        }

        public static string GetString144()
        {
            return StringResources.CachedStrings[144];
        }

        public static string GetString145()
        {
            return StringResources.CachedStrings[145];
        }

        public static string GetString146()
        {
            return StringResources.CachedStrings[146];
        }

        public static string GetString147()
        {
            return StringResources.CachedStrings[147];
        }

        public static string GetString148()
        {
            return StringResources.CachedStrings[148];
        }

        public static string GetString149()
        {
            return StringResources.CachedStrings[149];
        }

        public static string GetString150()
        {
            return StringResources.CachedStrings[150];
        }

        public static string GetString151()
        {
            return StringResources.CachedStrings[151];
        }

        public static string GetString152()
        {
            return StringResources.CachedStrings[152];
        }

        public static string GetString153()
        {
            return StringResources.CachedStrings[153];
        }

        public static string GetString154()
        {
            return StringResources.CachedStrings[154];
        }

        public static string GetString155()
        {
            return StringResources.CachedStrings[155];
        }

        public static string GetString156()
        {
            return StringResources.CachedStrings[156];
        }

        public static string GetString157()
        {
            return StringResources.CachedStrings[157];
        }

        public static string GetString158()
        {
            return StringResources.CachedStrings[158];
        }

        public static string GetString159()
        {
            return StringResources.CachedStrings[159];
        }

        public static string GetString160()
        {
            return StringResources.CachedStrings[160];
        }

        public static string GetString161()
        {
            return StringResources.CachedStrings[161];
        }

        public static string GetString162()
        {
            return StringResources.CachedStrings[162];
        }

        public static string GetString163()
        {
            return StringResources.CachedStrings[163];
        }

        public static string GetString164()
        {
            return StringResources.CachedStrings[164];
        }

        public static string GetString165()
        {
            return StringResources.CachedStrings[165];
        }

        public static string GetString166()
        {
            return StringResources.CachedStrings[166];
        }

        public static string GetString167()
        {
            return StringResources.CachedStrings[167];
        }

        public static string GetString168()
        {
            return StringResources.CachedStrings[168];
        }

        public static string GetString169()
        {
            return StringResources.CachedStrings[169];
        }

        public static string GetString170()
        {
            return StringResources.CachedStrings[170];
        }

        public static string GetString171()
        {
            return StringResources.CachedStrings[171];
        }

        public static string GetString172()
        {
            return StringResources.CachedStrings[172];
        }

        public static string GetString173()
        {
            return StringResources.CachedStrings[173];
        }

        public static string GetString174()
        {
            return StringResources.CachedStrings[174];
        }

        public static string GetString175()
        {
            return StringResources.CachedStrings[175];
        }

        public static string GetString176()
        {
            return StringResources.CachedStrings[176];
        }

        public static string GetString177()
        {
            return StringResources.CachedStrings[177];
        }

        public static string GetString178()
        {
            return StringResources.CachedStrings[178];
        }

        public static string GetString179()
        {
            return StringResources.CachedStrings[179];
        }

        public static string GetString180()
        {
            return StringResources.CachedStrings[180];
        }

        public static string GetString181()
        {
            return StringResources.CachedStrings[181];
        }

        public static string GetString182()
        {
            return StringResources.CachedStrings[182];
        }

        public static string GetString183()
        {
            return StringResources.CachedStrings[183];
        }

        public static string GetString184()
        {
            return StringResources.CachedStrings[184];
        }

        public static string GetString185()
        {
            return StringResources.CachedStrings[185];
        }

        public static string GetString186()
        {
            return StringResources.CachedStrings[186];
        }

        public static string GetString187()
        {
            return StringResources.CachedStrings[187];
        }

        public static string GetString188()
        {
            return StringResources.CachedStrings[188];
        }

        public static string GetString189()
        {
            return StringResources.CachedStrings[189];
        }

        public static string GetString190()
        {
            return StringResources.CachedStrings[190];
        }

        public static string GetString191()
        {
            return StringResources.CachedStrings[191];
        }

        public static string GetString192()
        {
            return StringResources.CachedStrings[192];
        }

        public static string GetString193()
        {
            return StringResources.CachedStrings[193];
        }

        public static string GetString194()
        {
            return StringResources.CachedStrings[194];
        }

        public static string GetString195()
        {
            return StringResources.CachedStrings[195];
        }

        public static string GetString196()
        {
            return StringResources.CachedStrings[196];
        }

        public static string GetString197()
        {
            return StringResources.CachedStrings[197];
        }

        public static string GetString198()
        {
            return StringResources.CachedStrings[198];
        }

        public static string GetString199()
        {
            return StringResources.CachedStrings[199];
        }

        public static string GetString200()
        {
            return StringResources.CachedStrings[200];
        }

        public static string GetString201()
        {
            return StringResources.CachedStrings[201];
        }

        public static string GetString202()
        {
            return StringResources.CachedStrings[202];
        }

        public static string GetString203()
        {
            return StringResources.CachedStrings[203];
        }

        public static string GetString204()
        {
            return StringResources.CachedStrings[204];
        }

        public static string GetString205()
        {
            return StringResources.CachedStrings[205];
        }

        public static string GetString206()
        {
            return StringResources.CachedStrings[206];
        }

        public static string GetString207()
        {
            return StringResources.CachedStrings[207];
        }

        public static string GetString208()
        {
            return StringResources.CachedStrings[208];
        }

        public static string GetString209()
        {
            return StringResources.CachedStrings[209];
        }

        public static string GetString210()
        {
            return StringResources.CachedStrings[210];
        }

        public static string GetString211()
        {
            return StringResources.CachedStrings[211];
        }

        public static string GetString212()
        {
            return StringResources.CachedStrings[212];
        }

        public static string GetString213()
        {
            return StringResources.CachedStrings[213];
        }

        public static string GetString214()
        {
            return StringResources.CachedStrings[214];
        }

        public static string GetString215()
        {
            return StringResources.CachedStrings[215];
        }

        public static string GetString216()
        {
            return StringResources.CachedStrings[216];
        }

        public static string GetString217()
        {
            return StringResources.CachedStrings[217];
        }

        public static string GetString218()
        {
            return StringResources.CachedStrings[218];
        }

        public static string GetString219()
        {
            return StringResources.CachedStrings[219];
        }

        public static string GetString220()
        {
            return StringResources.CachedStrings[220];
        }

        public static string GetString221()
        {
            return StringResources.CachedStrings[221];
        }

        public static string GetString222()
        {
            return StringResources.CachedStrings[222];
        }

        public static string GetString223()
        {
            return StringResources.CachedStrings[223];
        }

        public static string GetString224()
        {
            return StringResources.CachedStrings[224];
        }

        public static string GetString225()
        {
            return StringResources.CachedStrings[225];
        }

        public static string GetString226()
        {
            return StringResources.CachedStrings[226];
        }

        public static string GetString227()
        {
            return StringResources.CachedStrings[227];
        }

        public static string GetString228()
        {
            return StringResources.CachedStrings[228];
        }

        public static string GetString229()
        {
            return StringResources.CachedStrings[229];
        }

        public static string GetString230()
        {
            return StringResources.CachedStrings[230];
        }

        public static string GetString231()
        {
            return StringResources.CachedStrings[231];
        }

        public static string GetString232()
        {
            return StringResources.CachedStrings[232];
        }

        public static string GetString233()
        {
            return StringResources.CachedStrings[233];
        }

        public static string GetString234()
        {
            return StringResources.CachedStrings[234];
        }

        public static string GetString235()
        {
            return StringResources.CachedStrings[235];
        }

        public static string GetString236()
        {
            return StringResources.CachedStrings[236];
        }

        public static string GetString237()
        {
            return StringResources.CachedStrings[237];
        }

        public static string GetString238()
        {
            return StringResources.CachedStrings[238];
        }

        public static string GetString239()
        {
            return StringResources.CachedStrings[239];
        }

        public static string GetString240()
        {
            return StringResources.CachedStrings[240];
        }

        public static string GetString241()
        {
            return StringResources.CachedStrings[241];
        }

        public static string GetString242()
        {
            return StringResources.CachedStrings[242];
        }

        public static string GetString243()
        {
            return StringResources.CachedStrings[243];
        }

        public static string GetString244()
        {
            return StringResources.CachedStrings[244];
        }

        public static string GetString245()
        {
            return StringResources.CachedStrings[245];
        }

        public static string GetString246()
        {
            return StringResources.CachedStrings[246];
        }

        public static string GetString247()
        {
            return StringResources.CachedStrings[247];
        }

        public static string GetString248()
        {
            return StringResources.CachedStrings[248];
        }

        public static string GetString249()
        {
            return StringResources.CachedStrings[249];
        }

        public static string GetString250()
        {
            return StringResources.CachedStrings[250];
        }

        public static string GetString251()
        {
            return StringResources.CachedStrings[251];
        }

        public static string GetString252()
        {
            return StringResources.CachedStrings[252];
        }

        public static string GetString253()
        {
            return StringResources.CachedStrings[253];
        }

        public static string GetString254()
        {
            return StringResources.CachedStrings[254];
        }

        public static string GetString255()
        {
            return StringResources.CachedStrings[255];
        }

        public static string GetString256()
        {
            return StringResources.CachedStrings[256];
        }

        public static string GetString257()
        {
            return StringResources.CachedStrings[257];
        }

        public static string GetString258()
        {
            return StringResources.CachedStrings[258];
        }

        public static string GetString259()
        {
            return StringResources.CachedStrings[259];
        }

        public static string GetString260()
        {
            return StringResources.CachedStrings[260];
        }

        public static string GetString261()
        {
            return StringResources.CachedStrings[261];
        }

        public static string GetString262()
        {
            return StringResources.CachedStrings[262];
        }

        public static string GetString263()
        {
            return StringResources.CachedStrings[263];
        }

        public static string GetString264()
        {
            return StringResources.CachedStrings[264];
        }

        public static string GetString265()
        {
            return StringResources.CachedStrings[265];
        }

        public static string GetString266()
        {
            return StringResources.CachedStrings[266];
        }

        public static string GetString267()
        {
            return StringResources.CachedStrings[267];
        }

        public static string GetString268()
        {
            return StringResources.CachedStrings[268];
        }

        public static string GetString269()
        {
            return StringResources.CachedStrings[269];
        }

        public static string GetString270()
        {
            return StringResources.CachedStrings[270];
        }

        public static string GetString271()
        {
            return StringResources.CachedStrings[271];
        }

        public static string GetString272()
        {
            return StringResources.CachedStrings[272];
        }

        public static string GetString273()
        {
            return StringResources.CachedStrings[273];
        }

        public static string GetString274()
        {
            return StringResources.CachedStrings[274];
        }

        public static string GetString275()
        {
            return StringResources.CachedStrings[275];
        }

        public static string GetString276()
        {
            return StringResources.CachedStrings[276];
        }

        public static string GetString277()
        {
            return StringResources.CachedStrings[277];
        }

        public static string GetString278()
        {
            return StringResources.CachedStrings[278];
        }

        public static string GetString279()
        {
            return StringResources.CachedStrings[279];
        }

        public static string GetString280()
        {
            return StringResources.CachedStrings[280];
        }

        public static string GetString281()
        {
            return StringResources.CachedStrings[281];
        }

        public static string GetString282()
        {
            return StringResources.CachedStrings[282];
        }

        public static string GetString283()
        {
            return StringResources.CachedStrings[283];
        }

        public static string GetString284()
        {
            return StringResources.CachedStrings[284];
        }

        public static string GetString285()
        {
            return StringResources.CachedStrings[285];
        }

        public static string GetString286()
        {
            return StringResources.CachedStrings[286];
        }

        public static string GetString287()
        {
            return StringResources.CachedStrings[287];
        }

        public static string GetString288()
        {
            return StringResources.CachedStrings[288];
        }

        public static string GetString289()
        {
            return StringResources.CachedStrings[289];
        }

        public static string GetString290()
        {
            return StringResources.CachedStrings[290];
        }

        public static string GetString291()
        {
            return StringResources.CachedStrings[291];
        }

        public static string GetString292()
        {
            return StringResources.CachedStrings[292];
        }

        public static string GetString293()
        {
            return StringResources.CachedStrings[293];
        }

        public static string GetString294()
        {
            return StringResources.CachedStrings[294];
        }

        public static string GetString295()
        {
            return StringResources.CachedStrings[295];
        }

        public static string GetString296()
        {
            return StringResources.CachedStrings[296];
        }

        public static string GetString297()
        {
            return StringResources.CachedStrings[297];
        }

        public static string GetString298()
        {
            return StringResources.CachedStrings[298];
        }

        public static string GetString299()
        {
            return StringResources.CachedStrings[299];
        }

        public static string GetString300()
        {
            return StringResources.CachedStrings[300];
        }

        public static string GetString301()
        {
            return StringResources.CachedStrings[301];
        }

        public static string GetString302()
        {
            return StringResources.CachedStrings[302];
        }

        public static string GetString303()
        {
            return StringResources.CachedStrings[303];
        }

        public static string GetString304()
        {
            return StringResources.CachedStrings[304];
        }

        public static string GetString305()
        {
            return StringResources.CachedStrings[305];
        }

        public static string GetString306()
        {
            return StringResources.CachedStrings[306];
        }

        public static string GetString307()
        {
            return StringResources.CachedStrings[307];
        }

        public static string GetString308()
        {
            return StringResources.CachedStrings[308];
        }

        public static string GetString309()
        {
            return StringResources.CachedStrings[309];
        }

        public static string GetString310()
        {
            return StringResources.CachedStrings[310];
        }

        public static string GetString311()
        {
            return StringResources.CachedStrings[311];
        }

        public static string GetString312()
        {
            return StringResources.CachedStrings[312];
        }

        public static string GetString313()
        {
            return StringResources.CachedStrings[313];
        }

        public static string GetString314()
        {
            return StringResources.CachedStrings[314];
        }

        public static string GetString315()
        {
            return StringResources.CachedStrings[315];
        }

        public static string GetString316()
        {
            return StringResources.CachedStrings[316];
        }

        public static string GetString317()
        {
            return StringResources.CachedStrings[317];
        }

        public static string GetString318()
        {
            return StringResources.CachedStrings[318];
        }

        public static string GetString319()
        {
            return StringResources.CachedStrings[319];
        }

        public static string GetString320()
        {
            return StringResources.CachedStrings[320];
        }

        public static string GetString321()
        {
            return StringResources.CachedStrings[321];
        }

        public static string GetString322()
        {
            return StringResources.CachedStrings[322];
        }

        public static string GetString323()
        {
            return StringResources.CachedStrings[323];
        }

        public static string GetString324()
        {
            return StringResources.CachedStrings[324];
        }

        public static string GetString325()
        {
            return StringResources.CachedStrings[325];
        }

        public static string GetString326()
        {
            return StringResources.CachedStrings[326];
        }

        public static string GetString327()
        {
            return StringResources.CachedStrings[327];
        }

        public static string GetString328()
        {
            return StringResources.CachedStrings[328];
        }

        public static string GetString329()
        {
            return StringResources.CachedStrings[329];
        }

        public static string GetString330()
        {
            return StringResources.CachedStrings[330];
        }

        public static string GetString331()
        {
            return StringResources.CachedStrings[331];
        }

        public static string GetString332()
        {
            return StringResources.CachedStrings[332];
        }

        public static string GetString333()
        {
            return StringResources.CachedStrings[333];
        }

        public static string GetString334()
        {
            return StringResources.CachedStrings[334];
        }

        public static string GetString335()
        {
            return StringResources.CachedStrings[335];
        }

        public static string GetString336()
        {
            return StringResources.CachedStrings[336];
        }

        public static string GetString337()
        {
            return StringResources.CachedStrings[337];
        }

        public static string GetString338()
        {
            return StringResources.CachedStrings[338];
        }

        public static string GetString339()
        {
            return StringResources.CachedStrings[339];
        }

        public static string GetString340()
        {
            return StringResources.CachedStrings[340];
        }

        public static string GetString341()
        {
            return StringResources.CachedStrings[341];
        }

        public static string GetString342()
        {
            return StringResources.CachedStrings[342];
        }

        public static string GetString343()
        {
            return StringResources.CachedStrings[343];
        }

        public static string GetString344()
        {
            return StringResources.CachedStrings[344];
        }

        public static string GetString345()
        {
            return StringResources.CachedStrings[345];
        }

        public static string GetString346()
        {
            return StringResources.CachedStrings[346];
        }

        public static string GetString347()
        {
            return StringResources.CachedStrings[347];
        }

        public static string GetString348()
        {
            return StringResources.CachedStrings[348];
        }
    }
}
