using System;
using System.Collections.Generic;
using TalnoTo.CommonCode;

namespace Localization
{
    /// <summary>
    /// The MySQL provider's texts: keywords, type names, catalog queries, names and messages. They
    /// live in StringTable.txt beside this file (embedded), one "N&lt;TAB&gt;text" line per entry
    /// with \n, \t and \\ escaped, and are read once into the cache.
    /// </summary>
    internal static class StringTable
    {
        private const int Count = 539;

        private static readonly string[] CachedStrings = new string[Count];

        static StringTable()
        {
            foreach (KeyValuePair<int, string> entry in StringData.Read(typeof(StringTable).Assembly, "Localization.StringTable.txt"))
                if (entry.Key >= 0 && entry.Key < Count)
                    CachedStrings[entry.Key] = entry.Value;
        }

        public static string Text1()
        {
            return StringTable.CachedStrings[1];
        }

        public static string Text2()
        {
            return StringTable.CachedStrings[2];
        }

        public static string Text4()
        {
            return StringTable.CachedStrings[4];
        }

        public static string Text7()
        {
            return StringTable.CachedStrings[7];
        }

        public static string Text8()
        {
            return StringTable.CachedStrings[8];
        }

        public static string Text9()
        {
            return StringTable.CachedStrings[9];
        }

        public static string Text11()
        {
            return StringTable.CachedStrings[11];
        }

        public static string Text12()
        {
            return StringTable.CachedStrings[12];
        }

        public static string Text13()
        {
            return StringTable.CachedStrings[13];
        }

        public static string Text14()
        {
            return StringTable.CachedStrings[14];
        }

        public static string Text15()
        {
            return StringTable.CachedStrings[15];
        }

        public static string Text16()
        {
            return StringTable.CachedStrings[16];
        }

        public static string Text17()
        {
            return StringTable.CachedStrings[17];
        }

        public static string Text18()
        {
            return StringTable.CachedStrings[18];
        }

        public static string Text19()
        {
            return StringTable.CachedStrings[19];
        }

        public static string Text20()
        {
            return StringTable.CachedStrings[20];
        }

        public static string Text21()
        {
            return StringTable.CachedStrings[21];
        }

        public static string Text22()
        {
            return StringTable.CachedStrings[22];
        }

        public static string Text23()
        {
            return StringTable.CachedStrings[23];
        }

        public static string Text24()
        {
            return StringTable.CachedStrings[24];
        }

        public static string Text25()
        {
            return StringTable.CachedStrings[25];
        }

        public static string Text26()
        {
            return StringTable.CachedStrings[26];
        }

        public static string Text27()
        {
            return StringTable.CachedStrings[27];
        }

        public static string Text28()
        {
            return StringTable.CachedStrings[28];
        }

        public static string Text29()
        {
            return StringTable.CachedStrings[29];
        }

        public static string Text30()
        {
            return StringTable.CachedStrings[30];
        }

        public static string Text31()
        {
            return StringTable.CachedStrings[31];
        }

        public static string Text32()
        {
            return StringTable.CachedStrings[32];
        }

        public static string Text33()
        {
            return StringTable.CachedStrings[33];
        }

        public static string Text34()
        {
            return StringTable.CachedStrings[34];
        }

        public static string Text35()
        {
            return StringTable.CachedStrings[35];
        }

        public static string Text36()
        {
            return StringTable.CachedStrings[36];
        }

        public static string Text37()
        {
            return StringTable.CachedStrings[37];
        }

        public static string Text38()
        {
            return StringTable.CachedStrings[38];
        }

        public static string Text39()
        {
            return StringTable.CachedStrings[39];
        }

        public static string Text40()
        {
            return StringTable.CachedStrings[40];
        }

        public static string Text41()
        {
            return StringTable.CachedStrings[41];
        }

        public static string Text42()
        {
            return StringTable.CachedStrings[42];
        }

        public static string Text43()
        {
            return StringTable.CachedStrings[43];
        }

        public static string Text44()
        {
            return StringTable.CachedStrings[44];
        }

        public static string Text45()
        {
            return StringTable.CachedStrings[45];
        }

        public static string Text46()
        {
            return StringTable.CachedStrings[46];
        }

        public static string Text47()
        {
            return StringTable.CachedStrings[47];
        }

        public static string Text48()
        {
            return StringTable.CachedStrings[48];
        }

        public static string Text49()
        {
            return StringTable.CachedStrings[49];
        }

        public static string Text50()
        {
            return StringTable.CachedStrings[50];
        }

        public static string Text51()
        {
            return StringTable.CachedStrings[51];
        }

        public static string Text52()
        {
            return StringTable.CachedStrings[52];
        }

        public static string Text53()
        {
            return StringTable.CachedStrings[53];
        }

        public static string Text54()
        {
            return StringTable.CachedStrings[54];
        }

        public static string Text55()
        {
            return StringTable.CachedStrings[55];
        }

        public static string Text56()
        {
            return StringTable.CachedStrings[56];
        }

        public static string Text57()
        {
            return StringTable.CachedStrings[57];
        }

        public static string Text58()
        {
            return StringTable.CachedStrings[58];
        }

        public static string Text59()
        {
            return StringTable.CachedStrings[59];
        }

        public static string Text60()
        {
            return StringTable.CachedStrings[60];
        }

        public static string Text61()
        {
            return StringTable.CachedStrings[61];
        }

        public static string Text62()
        {
            return StringTable.CachedStrings[62];
        }

        public static string Text63()
        {
            return StringTable.CachedStrings[63];
        }

        public static string Text64()
        {
            return StringTable.CachedStrings[64];
        }

        public static string Text65()
        {
            return StringTable.CachedStrings[65];
        }

        public static string Text66()
        {
            return StringTable.CachedStrings[66];
        }

        public static string Text67()
        {
            return StringTable.CachedStrings[67];
        }

        public static string Text68()
        {
            return StringTable.CachedStrings[68];
        }

        public static string Text69()
        {
            return StringTable.CachedStrings[69];
        }

        public static string Text70()
        {
            return StringTable.CachedStrings[70];
        }

        public static string Text71()
        {
            return StringTable.CachedStrings[71];
        }

        public static string Text72()
        {
            return StringTable.CachedStrings[72];
        }

        public static string Text73()
        {
            return StringTable.CachedStrings[73];
        }

        public static string Text74()
        {
            return StringTable.CachedStrings[74];
        }

        public static string Text75()
        {
            return StringTable.CachedStrings[75];
        }

        public static string Text76()
        {
            return StringTable.CachedStrings[76];
        }

        public static string Text77()
        {
            return StringTable.CachedStrings[77];
        }

        public static string Text78()
        {
            return StringTable.CachedStrings[78];
        }

        public static string Text79()
        {
            return StringTable.CachedStrings[79];
        }

        public static string Text80()
        {
            return StringTable.CachedStrings[80];
        }

        public static string Text81()
        {
            return StringTable.CachedStrings[81];
        }

        public static string Text82()
        {
            return StringTable.CachedStrings[82];
        }

        public static string Text83()
        {
            return StringTable.CachedStrings[83];
        }

        public static string Text84()
        {
            return StringTable.CachedStrings[84];
        }

        public static string Text85()
        {
            return StringTable.CachedStrings[85];
        }

        public static string Text86()
        {
            return StringTable.CachedStrings[86];
        }

        public static string Text87()
        {
            return StringTable.CachedStrings[87];
        }

        public static string Text88()
        {
            return StringTable.CachedStrings[88];
        }

        public static string Text89()
        {
            return StringTable.CachedStrings[89];
        }

        public static string Text90()
        {
            return StringTable.CachedStrings[90];
        }

        public static string Text91()
        {
            return StringTable.CachedStrings[91];
        }

        public static string Text92()
        {
            return StringTable.CachedStrings[92];
        }

        public static string Text93()
        {
            return StringTable.CachedStrings[93];
        }

        public static string Text94()
        {
            return StringTable.CachedStrings[94];
        }

        public static string Text95()
        {
            return StringTable.CachedStrings[95];
        }

        public static string Text96()
        {
            return StringTable.CachedStrings[96];
        }

        public static string Text97()
        {
            return StringTable.CachedStrings[97];
        }

        public static string Text98()
        {
            return StringTable.CachedStrings[98];
        }

        public static string Text99()
        {
            return StringTable.CachedStrings[99];
        }

        public static string Text100()
        {
            return StringTable.CachedStrings[100];
        }

        public static string Text101()
        {
            return StringTable.CachedStrings[101];
        }

        public static string Text102()
        {
            return StringTable.CachedStrings[102];
        }

        public static string Text103()
        {
            return StringTable.CachedStrings[103];
        }

        public static string Text104()
        {
            return StringTable.CachedStrings[104];
        }

        public static string Text105()
        {
            return StringTable.CachedStrings[105];
        }

        public static string Text106()
        {
            return StringTable.CachedStrings[106];
        }

        public static string Text107()
        {
            return StringTable.CachedStrings[107];
        }

        public static string Text108()
        {
            return StringTable.CachedStrings[108];
        }

        public static string Text109()
        {
            return StringTable.CachedStrings[109];
        }

        public static string Text110()
        {
            return StringTable.CachedStrings[110];
        }

        public static string Text111()
        {
            return StringTable.CachedStrings[111];
        }

        public static string Text112()
        {
            return StringTable.CachedStrings[112];
        }

        public static string Text113()
        {
            return StringTable.CachedStrings[113];
        }

        public static string Text114()
        {
            return StringTable.CachedStrings[114];
        }

        public static string Text115()
        {
            return StringTable.CachedStrings[115];
        }

        public static string Text116()
        {
            return StringTable.CachedStrings[116];
        }

        public static string Text117()
        {
            return StringTable.CachedStrings[117];
        }

        public static string Text118()
        {
            return StringTable.CachedStrings[118];
        }

        public static string Text119()
        {
            return StringTable.CachedStrings[119];
        }

        public static string Text120()
        {
            return StringTable.CachedStrings[120];
        }

        public static string Text121()
        {
            return StringTable.CachedStrings[121];
        }

        public static string Text122()
        {
            return StringTable.CachedStrings[122];
        }

        public static string Text123()
        {
            return StringTable.CachedStrings[123];
        }

        public static string Text124()
        {
            return StringTable.CachedStrings[124];
        }

        public static string Text125()
        {
            return StringTable.CachedStrings[125];
        }

        public static string Text126()
        {
            return StringTable.CachedStrings[126];
        }

        public static string Text127()
        {
            return StringTable.CachedStrings[127];
        }

        public static string Text128()
        {
            return StringTable.CachedStrings[128];
        }

        public static string Text129()
        {
            return StringTable.CachedStrings[129];
        }

        public static string Text130()
        {
            return StringTable.CachedStrings[130];
        }

        public static string Text131()
        {
            return StringTable.CachedStrings[131];
        }

        public static string Text132()
        {
            return StringTable.CachedStrings[132];
        }

        public static string Text133()
        {
            return StringTable.CachedStrings[133];
        }

        public static string Text134()
        {
            return StringTable.CachedStrings[134];
        }

        public static string Text135()
        {
            return StringTable.CachedStrings[135];
        }

        public static string Text136()
        {
            return StringTable.CachedStrings[136];
        }

        public static string Text137()
        {
            return StringTable.CachedStrings[137];
        }

        public static string Text138()
        {
            return StringTable.CachedStrings[138];
        }

        public static string Text139()
        {
            return StringTable.CachedStrings[139];
        }

        public static string Text140()
        {
            return StringTable.CachedStrings[140];
        }

        public static string Text141()
        {
            return StringTable.CachedStrings[141];
        }

        public static string Text142()
        {
            return StringTable.CachedStrings[142];
        }

        public static string Text143()
        {
            return StringTable.CachedStrings[143];
        }

        public static string Text144()
        {
            return StringTable.CachedStrings[144];
        }

        public static string Text145()
        {
            return StringTable.CachedStrings[145];
        }

        public static string Text146()
        {
            return StringTable.CachedStrings[146];
        }

        public static string Text147()
        {
            return StringTable.CachedStrings[147];
        }

        public static string Text148()
        {
            return StringTable.CachedStrings[148];
        }

        public static string Text149()
        {
            return StringTable.CachedStrings[149];
        }

        public static string Text150()
        {
            return StringTable.CachedStrings[150];
        }

        public static string Text151()
        {
            return StringTable.CachedStrings[151];
        }

        public static string Text152()
        {
            return StringTable.CachedStrings[152];
        }

        public static string Text153()
        {
            return StringTable.CachedStrings[153];
        }

        public static string Text154()
        {
            return StringTable.CachedStrings[154];
        }

        public static string Text155()
        {
            return StringTable.CachedStrings[155];
        }

        public static string Text156()
        {
            return StringTable.CachedStrings[156];
        }

        public static string Text157()
        {
            return StringTable.CachedStrings[157];
        }

        public static string Text158()
        {
            return StringTable.CachedStrings[158];
        }

        public static string Text159()
        {
            return StringTable.CachedStrings[159];
        }

        public static string Text160()
        {
            return StringTable.CachedStrings[160];
        }

        public static string Text161()
        {
            return StringTable.CachedStrings[161];
        }

        public static string Text162()
        {
            return StringTable.CachedStrings[162];
        }

        public static string Text163()
        {
            return StringTable.CachedStrings[163];
        }

        public static string Text164()
        {
            return StringTable.CachedStrings[164];
        }

        public static string Text165()
        {
            return StringTable.CachedStrings[165];
        }

        public static string Text166()
        {
            return StringTable.CachedStrings[166];
        }

        public static string Text167()
        {
            return StringTable.CachedStrings[167];
        }

        public static string Text168()
        {
            return StringTable.CachedStrings[168];
        }

        public static string Text169()
        {
            return StringTable.CachedStrings[169];
        }

        public static string Text170()
        {
            return StringTable.CachedStrings[170];
        }

        public static string Text171()
        {
            return StringTable.CachedStrings[171];
        }

        public static string Text172()
        {
            return StringTable.CachedStrings[172];
        }

        public static string Text173()
        {
            return StringTable.CachedStrings[173];
        }

        public static string Text174()
        {
            return StringTable.CachedStrings[174];
        }

        public static string Text175()
        {
            return StringTable.CachedStrings[175];
        }

        public static string Text176()
        {
            return StringTable.CachedStrings[176];
        }

        public static string Text177()
        {
            return StringTable.CachedStrings[177];
        }

        public static string Text178()
        {
            return StringTable.CachedStrings[178];
        }

        public static string Text179()
        {
            return StringTable.CachedStrings[179];
        }

        public static string Text180()
        {
            return StringTable.CachedStrings[180];
        }

        public static string Text181()
        {
            return StringTable.CachedStrings[181];
        }

        public static string Text182()
        {
            return StringTable.CachedStrings[182];
        }

        public static string Text183()
        {
            return StringTable.CachedStrings[183];
        }

        public static string Text184()
        {
            return StringTable.CachedStrings[184];
        }

        public static string Text185()
        {
            return StringTable.CachedStrings[185];
        }

        public static string Text186()
        {
            return StringTable.CachedStrings[186];
        }

        public static string Text187()
        {
            return StringTable.CachedStrings[187];
        }

        public static string Text188()
        {
            return StringTable.CachedStrings[188];
        }

        public static string Text189()
        {
            return StringTable.CachedStrings[189];
        }

        public static string Text190()
        {
            return StringTable.CachedStrings[190];
        }

        public static string Text191()
        {
            return StringTable.CachedStrings[191];
        }

        public static string Text192()
        {
            return StringTable.CachedStrings[192];
        }

        public static string Text193()
        {
            return StringTable.CachedStrings[193];
        }

        public static string Text194()
        {
            return StringTable.CachedStrings[194];
        }

        public static string Text195()
        {
            return StringTable.CachedStrings[195];
        }

        public static string Text196()
        {
            return StringTable.CachedStrings[196];
        }

        public static string Text197()
        {
            return StringTable.CachedStrings[197];
        }

        public static string Text198()
        {
            return StringTable.CachedStrings[198];
        }

        public static string Text199()
        {
            return StringTable.CachedStrings[199];
        }

        public static string Text200()
        {
            return StringTable.CachedStrings[200];
        }

        public static string Text201()
        {
            return StringTable.CachedStrings[201];
        }

        public static string Text202()
        {
            return StringTable.CachedStrings[202];
        }

        public static string Text203()
        {
            return StringTable.CachedStrings[203];
        }

        public static string Text204()
        {
            return StringTable.CachedStrings[204];
        }

        public static string Text205()
        {
            return StringTable.CachedStrings[205];
        }

        public static string Text206()
        {
            return StringTable.CachedStrings[206];
        }

        public static string Text207()
        {
            return StringTable.CachedStrings[207];
        }

        public static string Text208()
        {
            return StringTable.CachedStrings[208];
        }

        public static string Text209()
        {
            return StringTable.CachedStrings[209];
        }

        public static string Text210()
        {
            return StringTable.CachedStrings[210];
        }

        public static string Text211()
        {
            return StringTable.CachedStrings[211];
        }

        public static string Text212()
        {
            return StringTable.CachedStrings[212];
        }

        public static string Text213()
        {
            return StringTable.CachedStrings[213];
        }

        public static string Text214()
        {
            return StringTable.CachedStrings[214];
        }

        public static string Text215()
        {
            return StringTable.CachedStrings[215];
        }

        public static string Text216()
        {
            return StringTable.CachedStrings[216];
        }

        public static string Text217()
        {
            return StringTable.CachedStrings[217];
        }

        public static string Text218()
        {
            return StringTable.CachedStrings[218];
        }

        public static string Text219()
        {
            return StringTable.CachedStrings[219];
        }

        public static string Text220()
        {
            return StringTable.CachedStrings[220];
        }

        public static string Text221()
        {
            return StringTable.CachedStrings[221];
        }

        public static string Text222()
        {
            return StringTable.CachedStrings[222];
        }

        public static string Text223()
        {
            return StringTable.CachedStrings[223];
        }

        public static string Text224()
        {
            return StringTable.CachedStrings[224];
        }

        public static string Text225()
        {
            return StringTable.CachedStrings[225];
        }

        public static string Text226()
        {
            return StringTable.CachedStrings[226];
        }

        public static string Text227()
        {
            return StringTable.CachedStrings[227];
        }

        public static string Text228()
        {
            return StringTable.CachedStrings[228];
        }

        public static string Text229()
        {
            return StringTable.CachedStrings[229];
        }

        public static string Text233()
        {
            return StringTable.CachedStrings[233];
        }

        public static string Text277()
        {
            return StringTable.CachedStrings[277];
        }

        public static string Text281()
        {
            return StringTable.CachedStrings[281];
        }

        public static string Text290()
        {
            return StringTable.CachedStrings[290];
        }

        public static string Text295()
        {
            return StringTable.CachedStrings[295];
        }

        public static string Text305()
        {
            return StringTable.CachedStrings[305];
        }

        public static string Text309()
        {
            return StringTable.CachedStrings[309];
        }

        public static string Text317()
        {
            return StringTable.CachedStrings[317];
        }

        public static string Text320()
        {
            return StringTable.CachedStrings[320];
        }

        public static string Text321()
        {
            return StringTable.CachedStrings[321];
        }

        public static string Text327()
        {
            return StringTable.CachedStrings[327];
        }

        public static string Text329()
        {
            return StringTable.CachedStrings[329];
        }

        public static string Text332()
        {
            return StringTable.CachedStrings[332];
        }

        public static string Text339()
        {
            return StringTable.CachedStrings[339];
        }

        public static string Text340()
        {
            return StringTable.CachedStrings[340];
        }

        public static string Text343()
        {
            return StringTable.CachedStrings[343];
        }

        public static string Text344()
        {
            return StringTable.CachedStrings[344];
        }

        public static string Text345()
        {
            return StringTable.CachedStrings[345];
        }

        public static string Text346()
        {
            return StringTable.CachedStrings[346];
        }

        public static string Text347()
        {
            return StringTable.CachedStrings[347];
        }

        public static string Text348()
        {
            return StringTable.CachedStrings[348];
        }

        public static string Text349()
        {
            return StringTable.CachedStrings[349];
        }

        public static string Text350()
        {
            return StringTable.CachedStrings[350];
        }

        public static string Text351()
        {
            return StringTable.CachedStrings[351];
        }

        public static string Text352()
        {
            return StringTable.CachedStrings[352];
        }

        public static string Text353()
        {
            return StringTable.CachedStrings[353];
        }

        public static string Text354()
        {
            return StringTable.CachedStrings[354];
        }

        public static string Text355()
        {
            return StringTable.CachedStrings[355];
        }

        public static string Text356()
        {
            return StringTable.CachedStrings[356];
        }

        public static string Text357()
        {
            return StringTable.CachedStrings[357];
        }

        public static string Text358()
        {
            return StringTable.CachedStrings[358];
        }

        public static string Text359()
        {
            return StringTable.CachedStrings[359];
        }

        public static string Text360()
        {
            return StringTable.CachedStrings[360];
        }

        public static string Text361()
        {
            return StringTable.CachedStrings[361];
        }

        public static string Text362()
        {
            return StringTable.CachedStrings[362];
        }

        public static string Text363()
        {
            return StringTable.CachedStrings[363];
        }

        public static string Text364()
        {
            return StringTable.CachedStrings[364];
        }

        public static string Text365()
        {
            return StringTable.CachedStrings[365];
        }

        public static string Text366()
        {
            return StringTable.CachedStrings[366];
        }

        public static string Text367()
        {
            return StringTable.CachedStrings[367];
        }

        public static string Text368()
        {
            return StringTable.CachedStrings[368];
        }

        public static string Text369()
        {
            return StringTable.CachedStrings[369];
        }

        public static string Text370()
        {
            return StringTable.CachedStrings[370];
        }

        public static string Text371()
        {
            return StringTable.CachedStrings[371];
        }

        public static string Text372()
        {
            return StringTable.CachedStrings[372];
        }

        public static string Text373()
        {
            return StringTable.CachedStrings[373];
        }

        public static string Text374()
        {
            return StringTable.CachedStrings[374];
        }

        public static string Text375()
        {
            return StringTable.CachedStrings[375];
        }

        public static string Text376()
        {
            return StringTable.CachedStrings[376];
        }

        public static string Text377()
        {
            return StringTable.CachedStrings[377];
        }

        public static string Text378()
        {
            return StringTable.CachedStrings[378];
        }

        public static string Text379()
        {
            return StringTable.CachedStrings[379];
        }

        public static string Text380()
        {
            return StringTable.CachedStrings[380];
        }

        public static string Text381()
        {
            return StringTable.CachedStrings[381];
        }

        public static string Text382()
        {
            return StringTable.CachedStrings[382];
        }

        public static string Text383()
        {
            return StringTable.CachedStrings[383];
        }

        public static string Text384()
        {
            return StringTable.CachedStrings[384];
        }

        public static string Text385()
        {
            return StringTable.CachedStrings[385];
        }

        public static string Text386()
        {
            return StringTable.CachedStrings[386];
        }

        public static string Text387()
        {
            return StringTable.CachedStrings[387];
        }

        public static string Text388()
        {
            return StringTable.CachedStrings[388];
        }

        public static string Text389()
        {
            return StringTable.CachedStrings[389];
        }

        public static string Text390()
        {
            return StringTable.CachedStrings[390];
        }

        public static string Text391()
        {
            return StringTable.CachedStrings[391];
        }

        public static string Text392()
        {
            return StringTable.CachedStrings[392];
        }

        public static string Text393()
        {
            return StringTable.CachedStrings[393];
        }

        public static string Text394()
        {
            return StringTable.CachedStrings[394];
        }

        public static string Text395()
        {
            return StringTable.CachedStrings[395];
        }

        public static string Text396()
        {
            return StringTable.CachedStrings[396];
        }

        public static string Text397()
        {
            return StringTable.CachedStrings[397];
        }

        public static string Text398()
        {
            return StringTable.CachedStrings[398];
        }

        public static string Text399()
        {
            return StringTable.CachedStrings[399];
        }

        public static string Text400()
        {
            return StringTable.CachedStrings[400];
        }

        public static string Text401()
        {
            return StringTable.CachedStrings[401];
        }

        public static string Text402()
        {
            return StringTable.CachedStrings[402];
        }

        public static string Text403()
        {
            return StringTable.CachedStrings[403];
        }

        public static string Text404()
        {
            return StringTable.CachedStrings[404];
        }

        public static string Text405()
        {
            return StringTable.CachedStrings[405];
        }

        public static string Text406()
        {
            return StringTable.CachedStrings[406];
        }

        public static string Text407()
        {
            return StringTable.CachedStrings[407];
        }

        public static string Text408()
        {
            return StringTable.CachedStrings[408];
        }

        public static string Text409()
        {
            return StringTable.CachedStrings[409];
        }

        public static string Text410()
        {
            return StringTable.CachedStrings[410];
        }

        public static string Text411()
        {
            return StringTable.CachedStrings[411];
        }

        public static string Text412()
        {
            return StringTable.CachedStrings[412];
        }

        public static string Text413()
        {
            return StringTable.CachedStrings[413];
        }

        public static string Text414()
        {
            return StringTable.CachedStrings[414];
        }

        public static string Text415()
        {
            return StringTable.CachedStrings[415];
        }

        public static string Text440()
        {
            return StringTable.CachedStrings[440];
        }

        public static string Text443()
        {
            return StringTable.CachedStrings[443];
        }

        public static string Text444()
        {
            return StringTable.CachedStrings[444];
        }

        public static string Text467()
        {
            return StringTable.CachedStrings[467];
        }

        public static string Text468()
        {
            return StringTable.CachedStrings[468];
        }

        public static string Text469()
        {
            return StringTable.CachedStrings[469];
        }

        public static string Text470()
        {
            return StringTable.CachedStrings[470];
        }

        public static string Text471()
        {
            return StringTable.CachedStrings[471];
        }

        public static string Text472()
        {
            return StringTable.CachedStrings[472];
        }

        public static string Text473()
        {
            return StringTable.CachedStrings[473];
        }

        public static string Text474()
        {
            return StringTable.CachedStrings[474];
        }

        public static string Text475()
        {
            return StringTable.CachedStrings[475];
        }

        public static string Text476()
        {
            return StringTable.CachedStrings[476];
        }

        public static string Text477()
        {
            return StringTable.CachedStrings[477];
        }

        public static string Text478()
        {
            return StringTable.CachedStrings[478];
        }

        public static string Text479()
        {
            return StringTable.CachedStrings[479];
        }

        public static string Text480()
        {
            return StringTable.CachedStrings[480];
        }

        public static string Text481()
        {
            return StringTable.CachedStrings[481];
        }

        public static string Text482()
        {
            return StringTable.CachedStrings[482];
        }

        public static string Text483()
        {
            return StringTable.CachedStrings[483];
        }

        public static string Text484()
        {
            return StringTable.CachedStrings[484];
        }

        public static string Text485()
        {
            return StringTable.CachedStrings[485];
        }

        public static string Text486()
        {
            return StringTable.CachedStrings[486];
        }

        public static string Text487()
        {
            return StringTable.CachedStrings[487];
        }

        public static string Text488()
        {
            return StringTable.CachedStrings[488];
        }

        public static string Text489()
        {
            return StringTable.CachedStrings[489];
        }

        public static string Text514()
        {
            return StringTable.CachedStrings[514];
        }

        public static string Text515()
        {
            return StringTable.CachedStrings[515];
        }

        public static string Text516()
        {
            return StringTable.CachedStrings[516];
        }

        public static string Text517()
        {
            return StringTable.CachedStrings[517];
        }

        public static string Text518()
        {
            return StringTable.CachedStrings[518];
        }

        public static string Text519()
        {
            return StringTable.CachedStrings[519];
        }

        public static string Text534()
        {
            return StringTable.CachedStrings[534];
        }

        public static string Text535()
        {
            return StringTable.CachedStrings[535];
        }

        public static string Text536()
        {
            return StringTable.CachedStrings[536];
        }

        public static string Text537()
        {
            return StringTable.CachedStrings[537];
        }

        public static string Text538()
        {
            return StringTable.CachedStrings[538];
        }
    }
}
