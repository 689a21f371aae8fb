using System;
using System.Collections.Generic;
using TalnoTo.CommonCode;

namespace TalnoTo.Providers.Oracle
{
    /// <summary>
    /// The Oracle provider's texts: dictionary queries, names, patterns and messages. They live in
    /// Messages.txt (src/Resources, embedded), one "N&lt;TAB&gt;text" line per entry, N being the
    /// entry's number (its method name read as a base-52 number, digits A a B b ... Z z), with
    /// \n, \r, \t and \\ escaped; they are read once into the cache.
    /// </summary>
    internal static class Messages
    {
        private const int Count = 496;

        private static readonly string[] Cache = new string[Count];

        static Messages()
        {
            foreach (KeyValuePair<int, string> entry in StringData.Read(typeof(Messages).Assembly, "TalnoTo.Providers.Oracle.Messages.txt"))
                if (entry.Key >= 0 && entry.Key < Count)
                    Cache[entry.Key] = entry.Value;
        }

        public static string A()
        {
            return Messages.Cache[0];
        }

        public static string a()
        {
            return Messages.Cache[1];
        }

        public static string B()
        {
            return Messages.Cache[2];
        }

        public static string b()
        {
            return Messages.Cache[3];
        }

        public static string C()
        {
            return Messages.Cache[4];
        }

        public static string c()
        {
            return Messages.Cache[5];
        }

        public static string D()
        {
            return Messages.Cache[6];
        }

        public static string d()
        {
            return Messages.Cache[7];
        }

        public static string E()
        {
            return Messages.Cache[8];
        }

        public static string e()
        {
            return Messages.Cache[9];
        }

        public static string F()
        {
            return Messages.Cache[10];
        }

        public static string f()
        {
            return Messages.Cache[11];
        }

        public static string G()
        {
            return Messages.Cache[12];
        }

        public static string g()
        {
            return Messages.Cache[13];
        }

        public static string H()
        {
            return Messages.Cache[14];
        }

        public static string h()
        {
            return Messages.Cache[15];
        }

        public static string I()
        {
            return Messages.Cache[16];
        }

        public static string i()
        {
            return Messages.Cache[17];
        }

        public static string J()
        {
            return Messages.Cache[18];
        }

        public static string j()
        {
            return Messages.Cache[19];
        }

        public static string K()
        {
            return Messages.Cache[20];
        }

        public static string k()
        {
            return Messages.Cache[21];
        }

        public static string L()
        {
            return Messages.Cache[22];
        }

        public static string l()
        {
            return Messages.Cache[23];
        }

        public static string M()
        {
            return Messages.Cache[24];
        }

        public static string m()
        {
            return Messages.Cache[25];
        }

        public static string N()
        {
            return Messages.Cache[26];
        }

        public static string n()
        {
            return Messages.Cache[27];
        }

        public static string O()
        {
            return Messages.Cache[28];
        }

        public static string o()
        {
            return Messages.Cache[29];
        }

        public static string P()
        {
            return Messages.Cache[30];
        }

        public static string p()
        {
            return Messages.Cache[31];
        }

        public static string Q()
        {
            return Messages.Cache[32];
        }

        public static string q()
        {
            return Messages.Cache[33];
        }

        public static string R()
        {
            return Messages.Cache[34];
        }

        public static string r()
        {
            return Messages.Cache[35];
        }

        public static string S()
        {
            return Messages.Cache[36];
        }

        public static string s()
        {
            return Messages.Cache[37];
        }

        public static string T()
        {
            return Messages.Cache[38];
        }

        public static string t()
        {
            return Messages.Cache[39];
        }

        public static string U()
        {
            return Messages.Cache[40];
        }

        public static string u()
        {
            return Messages.Cache[41];
        }

        public static string V()
        {
            return Messages.Cache[42];
        }

        public static string v()
        {
            return Messages.Cache[43];
        }

        public static string W()
        {
            return Messages.Cache[44];
        }

        public static string w()
        {
            return Messages.Cache[45];
        }

        public static string X()
        {
            return Messages.Cache[46];
        }

        public static string x()
        {
            return Messages.Cache[47];
        }

        public static string Y()
        {
            return Messages.Cache[48];
        }

        public static string y()
        {
            return Messages.Cache[49];
        }

        public static string Z()
        {
            return Messages.Cache[50];
        }

        public static string z()
        {
            return Messages.Cache[51];
        }

        public static string aA()
        {
            return Messages.Cache[52];
        }

        public static string aa()
        {
            return Messages.Cache[53];
        }

        public static string aB()
        {
            return Messages.Cache[54];
        }

        public static string ab()
        {
            return Messages.Cache[55];
        }

        public static string aC()
        {
            return Messages.Cache[56];
        }

        public static string ac()
        {
            return Messages.Cache[57];
        }

        public static string aD()
        {
            return Messages.Cache[58];
        }

        public static string ad()
        {
            return Messages.Cache[59];
        }

        public static string aE()
        {
            return Messages.Cache[60];
        }

        public static string ae()
        {
            return Messages.Cache[61];
        }

        public static string aF()
        {
            return Messages.Cache[62];
        }

        public static string af()
        {
            return Messages.Cache[63];
        }

        public static string aG()
        {
            return Messages.Cache[64];
        }

        public static string ag()
        {
            return Messages.Cache[65];
        }

        public static string aH()
        {
            return Messages.Cache[66];
        }

        public static string ah()
        {
            return Messages.Cache[67];
        }

        public static string aI()
        {
            return Messages.Cache[68];
        }

        public static string ai()
        {
            return Messages.Cache[69];
        }

        public static string aJ()
        {
            return Messages.Cache[70];
        }

        public static string aj()
        {
            return Messages.Cache[71];
        }

        public static string aK()
        {
            return Messages.Cache[72];
        }

        public static string ak()
        {
            return Messages.Cache[73];
        }

        public static string aL()
        {
            return Messages.Cache[74];
        }

        public static string al()
        {
            return Messages.Cache[75];
        }

        public static string aM()
        {
            return Messages.Cache[76];
        }

        public static string am()
        {
            return Messages.Cache[77];
        }

        public static string aN()
        {
            return Messages.Cache[78];
        }

        public static string an()
        {
            return Messages.Cache[79];
        }

        public static string aO()
        {
            return Messages.Cache[80];
        }

        public static string ao()
        {
            return Messages.Cache[81];
        }

        public static string aP()
        {
            return Messages.Cache[82];
        }

        public static string ap()
        {
            return Messages.Cache[83];
        }

        public static string aQ()
        {
            return Messages.Cache[84];
        }

        public static string aq()
        {
            return Messages.Cache[85];
        }

        public static string aR()
        {
            return Messages.Cache[86];
        }

        public static string ar()
        {
            return Messages.Cache[87];
        }

        public static string aS()
        {
            return Messages.Cache[88];
        }

        public static string @as()
        {
            return Messages.Cache[89];
        }

        public static string aT()
        {
            return Messages.Cache[90];
        }

        public static string at()
        {
            return Messages.Cache[91];
        }

        public static string aU()
        {
            return Messages.Cache[92];
        }

        public static string au()
        {
            return Messages.Cache[93];
        }

        public static string aV()
        {
            return Messages.Cache[94];
        }

        public static string av()
        {
            return Messages.Cache[95];
        }

        public static string aW()
        {
            return Messages.Cache[96];
        }

        public static string aw()
        {
            return Messages.Cache[97];
        }

        public static string aX()
        {
            return Messages.Cache[98];
        }

        public static string ax()
        {
            return Messages.Cache[99];
        }

        public static string aY()
        {
            return Messages.Cache[100];
        }

        public static string ay()
        {
            return Messages.Cache[101];
        }

        public static string aZ()
        {
            return Messages.Cache[102];
        }

        public static string az()
        {
            return Messages.Cache[103];
        }

        public static string BA()
        {
            return Messages.Cache[104];
        }

        public static string Ba()
        {
            return Messages.Cache[105];
        }

        public static string BB()
        {
            return Messages.Cache[106];
        }

        public static string Bb()
        {
            return Messages.Cache[107];
        }

        public static string BC()
        {
            return Messages.Cache[108];
        }

        public static string Bc()
        {
            return Messages.Cache[109];
        }

        public static string BD()
        {
            return Messages.Cache[110];
        }

        public static string Bd()
        {
            return Messages.Cache[111];
        }

        public static string BE()
        {
            return Messages.Cache[112];
        }

        public static string Be()
        {
            return Messages.Cache[113];
        }

        public static string BF()
        {
            return Messages.Cache[114];
        }

        public static string Bf()
        {
            return Messages.Cache[115];
        }

        public static string BG()
        {
            return Messages.Cache[116];
        }

        public static string Bg()
        {
            return Messages.Cache[117];
        }

        public static string BH()
        {
            return Messages.Cache[118];
        }

        public static string Bh()
        {
            return Messages.Cache[119];
        }

        public static string BI()
        {
            return Messages.Cache[120];
        }

        public static string Bi()
        {
            return Messages.Cache[121];
        }

        public static string BJ()
        {
            return Messages.Cache[122];
        }

        public static string Bj()
        {
            return Messages.Cache[123];
        }

        public static string BK()
        {
            return Messages.Cache[124];
        }

        public static string Bk()
        {
            return Messages.Cache[125];
        }

        public static string BL()
        {
            return Messages.Cache[126];
        }

        public static string Bl()
        {
            return Messages.Cache[127];
        }

        public static string BM()
        {
            return Messages.Cache[128];
        }

        public static string Bm()
        {
            return Messages.Cache[129];
        }

        public static string BN()
        {
            return Messages.Cache[130];
        }

        public static string Bn()
        {
            return Messages.Cache[131];
        }

        public static string BO()
        {
            return Messages.Cache[132];
        }

        public static string Bo()
        {
            return Messages.Cache[133];
        }

        public static string BP()
        {
            return Messages.Cache[134];
        }

        public static string Bp()
        {
            return Messages.Cache[135];
        }

        public static string BQ()
        {
            return Messages.Cache[136];
        }

        public static string Bq()
        {
            return Messages.Cache[137];
        }

        public static string BR()
        {
            return Messages.Cache[138];
        }

        public static string Br()
        {
            return Messages.Cache[139];
        }

        public static string BS()
        {
            return Messages.Cache[140];
        }

        public static string Bs()
        {
            return Messages.Cache[141];
        }

        public static string BT()
        {
            return Messages.Cache[142];
        }

        public static string Bt()
        {
            return Messages.Cache[143];
        }

        public static string BU()
        {
            return Messages.Cache[144];
        }

        public static string Bu()
        {
            return Messages.Cache[145];
        }

        public static string BV()
        {
            return Messages.Cache[146];
        }

        public static string Bv()
        {
            return Messages.Cache[147];
        }

        public static string BW()
        {
            return Messages.Cache[148];
        }

        public static string Bw()
        {
            return Messages.Cache[149];
        }

        public static string BX()
        {
            return Messages.Cache[150];
        }

        public static string Bx()
        {
            return Messages.Cache[151];
        }

        public static string BY()
        {
            return Messages.Cache[152];
        }

        public static string By()
        {
            return Messages.Cache[153];
        }

        public static string BZ()
        {
            return Messages.Cache[154];
        }

        public static string Bz()
        {
            return Messages.Cache[155];
        }

        public static string bA()
        {
            return Messages.Cache[156];
        }

        public static string ba()
        {
            return Messages.Cache[157];
        }

        public static string bB()
        {
            return Messages.Cache[158];
        }

        public static string bb()
        {
            return Messages.Cache[159];
        }

        public static string bC()
        {
            return Messages.Cache[160];
        }

        public static string bc()
        {
            return Messages.Cache[161];
        }

        public static string bD()
        {
            return Messages.Cache[162];
        }

        public static string bd()
        {
            return Messages.Cache[163];
        }

        public static string bE()
        {
            return Messages.Cache[164];
        }

        public static string be()
        {
            return Messages.Cache[165];
        }

        public static string bF()
        {
            return Messages.Cache[166];
        }

        public static string bf()
        {
            return Messages.Cache[167];
        }

        public static string bG()
        {
            return Messages.Cache[168];
        }

        public static string bj()
        {
            return Messages.Cache[175];
        }

        public static string bM()
        {
            return Messages.Cache[180];
        }

        public static string bn()
        {
            return Messages.Cache[183];
        }

        public static string bO()
        {
            return Messages.Cache[184];
        }

        public static string bo()
        {
            return Messages.Cache[185];
        }

        public static string bR()
        {
            return Messages.Cache[190];
        }

        public static string br()
        {
            return Messages.Cache[191];
        }

        public static string bS()
        {
            return Messages.Cache[192];
        }

        public static string bs()
        {
            return Messages.Cache[193];
        }

        public static string bT()
        {
            return Messages.Cache[194];
        }

        public static string bt()
        {
            return Messages.Cache[195];
        }

        public static string bU()
        {
            return Messages.Cache[196];
        }

        public static string bu()
        {
            return Messages.Cache[197];
        }

        public static string bV()
        {
            return Messages.Cache[198];
        }

        public static string bv()
        {
            return Messages.Cache[199];
        }

        public static string bW()
        {
            return Messages.Cache[200];
        }

        public static string bw()
        {
            return Messages.Cache[201];
        }

        public static string bX()
        {
            return Messages.Cache[202];
        }

        public static string bx()
        {
            return Messages.Cache[203];
        }

        public static string bY()
        {
            return Messages.Cache[204];
        }

        public static string by()
        {
            return Messages.Cache[205];
        }

        public static string bZ()
        {
            return Messages.Cache[206];
        }

        public static string bz()
        {
            return Messages.Cache[207];
        }

        public static string CA()
        {
            return Messages.Cache[208];
        }

        public static string Ca()
        {
            return Messages.Cache[209];
        }

        public static string CB()
        {
            return Messages.Cache[210];
        }

        public static string Cb()
        {
            return Messages.Cache[211];
        }

        public static string CC()
        {
            return Messages.Cache[212];
        }

        public static string Cc()
        {
            return Messages.Cache[213];
        }

        public static string CD()
        {
            return Messages.Cache[214];
        }

        public static string Cd()
        {
            return Messages.Cache[215];
        }

        public static string CE()
        {
            return Messages.Cache[216];
        }

        public static string Ce()
        {
            return Messages.Cache[217];
        }

        public static string CF()
        {
            return Messages.Cache[218];
        }

        public static string Cf()
        {
            return Messages.Cache[219];
        }

        public static string CG()
        {
            return Messages.Cache[220];
        }

        public static string Cg()
        {
            return Messages.Cache[221];
        }

        public static string CH()
        {
            return Messages.Cache[222];
        }

        public static string Ch()
        {
            return Messages.Cache[223];
        }

        public static string CI()
        {
            return Messages.Cache[224];
        }

        public static string Ci()
        {
            return Messages.Cache[225];
        }

        public static string CJ()
        {
            return Messages.Cache[226];
        }

        public static string Cj()
        {
            return Messages.Cache[227];
        }

        public static string CK()
        {
            return Messages.Cache[228];
        }

        public static string Ck()
        {
            return Messages.Cache[229];
        }

        public static string CL()
        {
            return Messages.Cache[230];
        }

        public static string Cl()
        {
            return Messages.Cache[231];
        }

        public static string CM()
        {
            return Messages.Cache[232];
        }

        public static string Cm()
        {
            return Messages.Cache[233];
        }

        public static string CN()
        {
            return Messages.Cache[234];
        }

        public static string Cn()
        {
            return Messages.Cache[235];
        }

        public static string CO()
        {
            return Messages.Cache[236];
        }

        public static string Co()
        {
            return Messages.Cache[237];
        }

        public static string CP()
        {
            return Messages.Cache[238];
        }

        public static string Cp()
        {
            return Messages.Cache[239];
        }

        public static string CQ()
        {
            return Messages.Cache[240];
        }

        public static string Cq()
        {
            return Messages.Cache[241];
        }

        public static string CR()
        {
            return Messages.Cache[242];
        }

        public static string Cr()
        {
            return Messages.Cache[243];
        }

        public static string CS()
        {
            return Messages.Cache[244];
        }

        public static string Cs()
        {
            return Messages.Cache[245];
        }

        public static string CT()
        {
            return Messages.Cache[246];
        }

        public static string Ct()
        {
            return Messages.Cache[247];
        }

        public static string CU()
        {
            return Messages.Cache[248];
        }

        public static string Cu()
        {
            return Messages.Cache[249];
        }

        public static string CV()
        {
            return Messages.Cache[250];
        }

        public static string Cv()
        {
            return Messages.Cache[251];
        }

        public static string CW()
        {
            return Messages.Cache[252];
        }

        public static string Cw()
        {
            return Messages.Cache[253];
        }

        public static string CX()
        {
            return Messages.Cache[254];
        }

        public static string Cx()
        {
            return Messages.Cache[255];
        }

        public static string CY()
        {
            return Messages.Cache[256];
        }

        public static string Cy()
        {
            return Messages.Cache[257];
        }

        public static string CZ()
        {
            return Messages.Cache[258];
        }

        public static string Cz()
        {
            return Messages.Cache[259];
        }

        public static string cA()
        {
            return Messages.Cache[260];
        }

        public static string ca()
        {
            return Messages.Cache[261];
        }

        public static string cB()
        {
            return Messages.Cache[262];
        }

        public static string cb()
        {
            return Messages.Cache[263];
        }

        public static string cC()
        {
            return Messages.Cache[264];
        }

        public static string cc()
        {
            return Messages.Cache[265];
        }

        public static string cD()
        {
            return Messages.Cache[266];
        }

        public static string cd()
        {
            return Messages.Cache[267];
        }

        public static string cE()
        {
            return Messages.Cache[268];
        }

        public static string ce()
        {
            return Messages.Cache[269];
        }

        public static string cF()
        {
            return Messages.Cache[270];
        }

        public static string cf()
        {
            return Messages.Cache[271];
        }

        public static string cG()
        {
            return Messages.Cache[272];
        }

        public static string cg()
        {
            return Messages.Cache[273];
        }

        public static string cH()
        {
            return Messages.Cache[274];
        }

        public static string ch()
        {
            return Messages.Cache[275];
        }

        public static string cI()
        {
            return Messages.Cache[276];
        }

        public static string ci()
        {
            return Messages.Cache[277];
        }

        public static string cJ()
        {
            return Messages.Cache[278];
        }

        public static string cj()
        {
            return Messages.Cache[279];
        }

        public static string cK()
        {
            return Messages.Cache[280];
        }

        public static string ck()
        {
            return Messages.Cache[281];
        }

        public static string cL()
        {
            return Messages.Cache[282];
        }

        public static string cl()
        {
            return Messages.Cache[283];
        }

        public static string cM()
        {
            return Messages.Cache[284];
        }

        public static string cm()
        {
            return Messages.Cache[285];
        }

        public static string cN()
        {
            return Messages.Cache[286];
        }

        public static string cn()
        {
            return Messages.Cache[287];
        }

        public static string cO()
        {
            return Messages.Cache[288];
        }

        public static string co()
        {
            return Messages.Cache[289];
        }

        public static string cP()
        {
            return Messages.Cache[290];
        }

        public static string cp()
        {
            return Messages.Cache[291];
        }

        public static string cQ()
        {
            return Messages.Cache[292];
        }

        public static string cq()
        {
            return Messages.Cache[293];
        }

        public static string cR()
        {
            return Messages.Cache[294];
        }

        public static string cr()
        {
            return Messages.Cache[295];
        }

        public static string cS()
        {
            return Messages.Cache[296];
        }

        public static string cs()
        {
            return Messages.Cache[297];
        }

        public static string cT()
        {
            return Messages.Cache[298];
        }

        public static string ct()
        {
            return Messages.Cache[299];
        }

        public static string cU()
        {
            return Messages.Cache[300];
        }

        public static string cu()
        {
            return Messages.Cache[301];
        }

        public static string cV()
        {
            return Messages.Cache[302];
        }

        public static string cv()
        {
            return Messages.Cache[303];
        }

        public static string cW()
        {
            return Messages.Cache[304];
        }

        public static string cw()
        {
            return Messages.Cache[305];
        }

        public static string cX()
        {
            return Messages.Cache[306];
        }

        public static string cx()
        {
            return Messages.Cache[307];
        }

        public static string cY()
        {
            return Messages.Cache[308];
        }

        public static string cy()
        {
            return Messages.Cache[309];
        }

        public static string cZ()
        {
            return Messages.Cache[310];
        }

        public static string cz()
        {
            return Messages.Cache[311];
        }

        public static string DA()
        {
            return Messages.Cache[312];
        }

        public static string Da()
        {
            return Messages.Cache[313];
        }

        public static string DB()
        {
            return Messages.Cache[314];
        }

        public static string Db()
        {
            return Messages.Cache[315];
        }

        public static string DC()
        {
            return Messages.Cache[316];
        }

        public static string Dc()
        {
            return Messages.Cache[317];
        }

        public static string DD()
        {
            return Messages.Cache[318];
        }

        public static string Dd()
        {
            return Messages.Cache[319];
        }

        public static string DE()
        {
            return Messages.Cache[320];
        }

        public static string De()
        {
            return Messages.Cache[321];
        }

        public static string DF()
        {
            return Messages.Cache[322];
        }

        public static string Df()
        {
            return Messages.Cache[323];
        }

        public static string DG()
        {
            return Messages.Cache[324];
        }

        public static string Dg()
        {
            return Messages.Cache[325];
        }

        public static string DH()
        {
            return Messages.Cache[326];
        }

        public static string Dh()
        {
            return Messages.Cache[327];
        }

        public static string DI()
        {
            return Messages.Cache[328];
        }

        public static string Di()
        {
            return Messages.Cache[329];
        }

        public static string DJ()
        {
            return Messages.Cache[330];
        }

        public static string Dj()
        {
            return Messages.Cache[331];
        }

        public static string DK()
        {
            return Messages.Cache[332];
        }

        public static string Dk()
        {
            return Messages.Cache[333];
        }

        public static string DL()
        {
            return Messages.Cache[334];
        }

        public static string Dl()
        {
            return Messages.Cache[335];
        }

        public static string DM()
        {
            return Messages.Cache[336];
        }

        public static string Dm()
        {
            return Messages.Cache[337];
        }

        public static string DN()
        {
            return Messages.Cache[338];
        }

        public static string Dn()
        {
            return Messages.Cache[339];
        }

        public static string DO()
        {
            return Messages.Cache[340];
        }

        public static string Do()
        {
            return Messages.Cache[341];
        }

        public static string DP()
        {
            return Messages.Cache[342];
        }

        public static string Dp()
        {
            return Messages.Cache[343];
        }

        public static string DQ()
        {
            return Messages.Cache[344];
        }

        public static string Dq()
        {
            return Messages.Cache[345];
        }

        public static string DR()
        {
            return Messages.Cache[346];
        }

        public static string Dr()
        {
            return Messages.Cache[347];
        }

        public static string DS()
        {
            return Messages.Cache[348];
        }

        public static string Ds()
        {
            return Messages.Cache[349];
        }

        public static string DT()
        {
            return Messages.Cache[350];
        }

        public static string Dt()
        {
            return Messages.Cache[351];
        }

        public static string DU()
        {
            return Messages.Cache[352];
        }

        public static string Du()
        {
            return Messages.Cache[353];
        }

        public static string DV()
        {
            return Messages.Cache[354];
        }

        public static string Dv()
        {
            return Messages.Cache[355];
        }

        public static string DW()
        {
            return Messages.Cache[356];
        }

        public static string Dw()
        {
            return Messages.Cache[357];
        }

        public static string DX()
        {
            return Messages.Cache[358];
        }

        public static string Dx()
        {
            return Messages.Cache[359];
        }

        public static string DY()
        {
            return Messages.Cache[360];
        }

        public static string Dy()
        {
            return Messages.Cache[361];
        }

        public static string DZ()
        {
            return Messages.Cache[362];
        }

        public static string Dz()
        {
            return Messages.Cache[363];
        }

        public static string dA()
        {
            return Messages.Cache[364];
        }

        public static string da()
        {
            return Messages.Cache[365];
        }

        public static string dB()
        {
            return Messages.Cache[366];
        }

        public static string db()
        {
            return Messages.Cache[367];
        }

        public static string dC()
        {
            return Messages.Cache[368];
        }

        public static string dc()
        {
            return Messages.Cache[369];
        }

        public static string dD()
        {
            return Messages.Cache[370];
        }

        public static string dd()
        {
            return Messages.Cache[371];
        }

        public static string dE()
        {
            return Messages.Cache[372];
        }

        public static string de()
        {
            return Messages.Cache[373];
        }

        public static string dF()
        {
            return Messages.Cache[374];
        }

        public static string df()
        {
            return Messages.Cache[375];
        }

        public static string dG()
        {
            return Messages.Cache[376];
        }

        public static string dg()
        {
            return Messages.Cache[377];
        }

        public static string dH()
        {
            return Messages.Cache[378];
        }

        public static string dh()
        {
            return Messages.Cache[379];
        }

        public static string dI()
        {
            return Messages.Cache[380];
        }

        public static string di()
        {
            return Messages.Cache[381];
        }

        public static string dJ()
        {
            return Messages.Cache[382];
        }

        public static string dj()
        {
            return Messages.Cache[383];
        }

        public static string dK()
        {
            return Messages.Cache[384];
        }

        public static string dk()
        {
            return Messages.Cache[385];
        }

        public static string dL()
        {
            return Messages.Cache[386];
        }

        public static string dl()
        {
            return Messages.Cache[387];
        }

        public static string dM()
        {
            return Messages.Cache[388];
        }

        public static string dm()
        {
            return Messages.Cache[389];
        }

        public static string dN()
        {
            return Messages.Cache[390];
        }

        public static string dn()
        {
            return Messages.Cache[391];
        }

        public static string dO()
        {
            return Messages.Cache[392];
        }

        public static string @do()
        {
            return Messages.Cache[393];
        }

        public static string dP()
        {
            return Messages.Cache[394];
        }

        public static string dp()
        {
            return Messages.Cache[395];
        }

        public static string dQ()
        {
            return Messages.Cache[396];
        }

        public static string dq()
        {
            return Messages.Cache[397];
        }

        public static string dR()
        {
            return Messages.Cache[398];
        }

        public static string dr()
        {
            return Messages.Cache[399];
        }

        public static string dS()
        {
            return Messages.Cache[400];
        }

        public static string ds()
        {
            return Messages.Cache[401];
        }

        public static string dT()
        {
            return Messages.Cache[402];
        }

        public static string dt()
        {
            return Messages.Cache[403];
        }

        public static string dU()
        {
            return Messages.Cache[404];
        }

        public static string du()
        {
            return Messages.Cache[405];
        }

        public static string dV()
        {
            return Messages.Cache[406];
        }

        public static string dv()
        {
            return Messages.Cache[407];
        }

        public static string dW()
        {
            return Messages.Cache[408];
        }

        public static string dw()
        {
            return Messages.Cache[409];
        }

        public static string dX()
        {
            return Messages.Cache[410];
        }

        public static string dx()
        {
            return Messages.Cache[411];
        }

        public static string dY()
        {
            return Messages.Cache[412];
        }

        public static string dy()
        {
            return Messages.Cache[413];
        }

        public static string dZ()
        {
            return Messages.Cache[414];
        }

        public static string dz()
        {
            return Messages.Cache[415];
        }

        public static string EA()
        {
            return Messages.Cache[416];
        }

        public static string Ea()
        {
            return Messages.Cache[417];
        }

        public static string EB()
        {
            return Messages.Cache[418];
        }

        public static string Eb()
        {
            return Messages.Cache[419];
        }

        public static string EC()
        {
            return Messages.Cache[420];
        }

        public static string Ec()
        {
            return Messages.Cache[421];
        }

        public static string ED()
        {
            return Messages.Cache[422];
        }

        public static string Ed()
        {
            return Messages.Cache[423];
        }

        public static string EE()
        {
            return Messages.Cache[424];
        }

        public static string Ee()
        {
            return Messages.Cache[425];
        }

        public static string EF()
        {
            return Messages.Cache[426];
        }

        public static string Ef()
        {
            return Messages.Cache[427];
        }

        public static string EG()
        {
            return Messages.Cache[428];
        }

        public static string Eg()
        {
            return Messages.Cache[429];
        }

        public static string Ei()
        {
            return Messages.Cache[433];
        }

        public static string EK()
        {
            return Messages.Cache[436];
        }

        public static string El()
        {
            return Messages.Cache[439];
        }

        public static string Eu()
        {
            return Messages.Cache[457];
        }

        public static string EV()
        {
            return Messages.Cache[458];
        }

        public static string Ev()
        {
            return Messages.Cache[459];
        }

        public static string EW()
        {
            return Messages.Cache[460];
        }

        public static string Ew()
        {
            return Messages.Cache[461];
        }

        public static string EX()
        {
            return Messages.Cache[462];
        }

        public static string Ex()
        {
            return Messages.Cache[463];
        }

        public static string EY()
        {
            return Messages.Cache[464];
        }

        public static string Ey()
        {
            return Messages.Cache[465];
        }

        public static string EZ()
        {
            return Messages.Cache[466];
        }

        public static string Ez()
        {
            return Messages.Cache[467];
        }

        public static string eA()
        {
            return Messages.Cache[468];
        }

        public static string ea()
        {
            return Messages.Cache[469];
        }

        public static string eB()
        {
            return Messages.Cache[470];
        }

        public static string eb()
        {
            return Messages.Cache[471];
        }

        public static string eC()
        {
            return Messages.Cache[472];
        }

        public static string ec()
        {
            return Messages.Cache[473];
        }

        public static string eD()
        {
            return Messages.Cache[474];
        }

        public static string ed()
        {
            return Messages.Cache[475];
        }

        public static string eE()
        {
            return Messages.Cache[476];
        }

        public static string ee()
        {
            return Messages.Cache[477];
        }

        public static string eF()
        {
            return Messages.Cache[478];
        }

        public static string ef()
        {
            return Messages.Cache[479];
        }

        public static string eG()
        {
            return Messages.Cache[480];
        }

        public static string eg()
        {
            return Messages.Cache[481];
        }

        public static string eH()
        {
            return Messages.Cache[482];
        }

        public static string eh()
        {
            return Messages.Cache[483];
        }

        public static string eI()
        {
            return Messages.Cache[484];
        }

        public static string ei()
        {
            return Messages.Cache[485];
        }

        public static string eJ()
        {
            return Messages.Cache[486];
        }

        public static string ej()
        {
            return Messages.Cache[487];
        }

        public static string eK()
        {
            return Messages.Cache[488];
        }

        public static string ek()
        {
            return Messages.Cache[489];
        }

        public static string eL()
        {
            return Messages.Cache[490];
        }

        public static string el()
        {
            return Messages.Cache[491];
        }

        public static string eM()
        {
            return Messages.Cache[492];
        }

        public static string em()
        {
            return Messages.Cache[493];
        }

        public static string eN()
        {
            return Messages.Cache[494];
        }

        public static string en()
        {
            return Messages.Cache[495];
        }
    }
}
