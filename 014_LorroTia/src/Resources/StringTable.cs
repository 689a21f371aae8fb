using System.Collections.Generic;
using TalnoTo.CommonCode;

namespace Resources
{
    /// <summary>
    /// The PostgreSQL provider's texts: catalog SQL, names, property keys and messages. They live
    /// in StringTable.txt beside this file (embedded), one "N&lt;TAB&gt;text" line per entry with
    /// \n, \t and \\ escaped, and are read once into the cache.
    /// </summary>
    internal static class StringTable
    {
        private const int Count = 466;

        private static readonly string[] CachedStrings = new string[Count];

        static StringTable()
        {
            foreach (KeyValuePair<int, string> entry in StringData.Read(typeof(StringTable).Assembly, "Resources.StringTable.txt"))
                if (entry.Key >= 0 && entry.Key < Count)
                    CachedStrings[entry.Key] = entry.Value;
        }

        public static string StringResource1()
        {
            return StringTable.CachedStrings[1];
        }

        public static string StringResource2()
        {
            return StringTable.CachedStrings[2];
        }

        public static string StringResource3()
        {
            return StringTable.CachedStrings[3];
        }

        public static string StringResource5()
        {
            return StringTable.CachedStrings[5];
        }

        public static string StringResource6()
        {
            return StringTable.CachedStrings[6];
        }

        public static string StringResource7()
        {
            return StringTable.CachedStrings[7];
        }

        public static string StringResource24()
        {
            return StringTable.CachedStrings[24];
        }

        public static string StringResource111()
        {
            return StringTable.CachedStrings[111];
        }

        public static string StringResource165()
        {
            return StringTable.CachedStrings[165];
        }

        public static string StringResource175()
        {
            return StringTable.CachedStrings[175];
        }

        public static string StringResource186()
        {
            return StringTable.CachedStrings[186];
        }

        public static string StringResource191()
        {
            return StringTable.CachedStrings[191];
        }

        public static string StringResource192()
        {
            return StringTable.CachedStrings[192];
        }

        public static string StringResource194()
        {
            return StringTable.CachedStrings[194];
        }

        public static string StringResource195()
        {
            return StringTable.CachedStrings[195];
        }

        public static string StringResource196()
        {
            return StringTable.CachedStrings[196];
        }

        public static string StringResource197()
        {
            return StringTable.CachedStrings[197];
        }

        public static string StringResource198()
        {
            return StringTable.CachedStrings[198];
        }

        public static string StringResource199()
        {
            return StringTable.CachedStrings[199];
        }

        public static string StringResource200()
        {
            return StringTable.CachedStrings[200];
        }

        public static string StringResource201()
        {
            return StringTable.CachedStrings[201];
        }

        public static string StringResource202()
        {
            return StringTable.CachedStrings[202];
        }

        public static string StringResource203()
        {
            return StringTable.CachedStrings[203];
        }

        public static string StringResource204()
        {
            return StringTable.CachedStrings[204];
        }

        public static string StringResource205()
        {
            return StringTable.CachedStrings[205];
        }

        public static string StringResource206()
        {
            return StringTable.CachedStrings[206];
        }

        public static string StringResource207()
        {
            return StringTable.CachedStrings[207];
        }

        public static string StringResource208()
        {
            return StringTable.CachedStrings[208];
        }

        public static string StringResource209()
        {
            return StringTable.CachedStrings[209];
        }

        public static string StringResource210()
        {
            return StringTable.CachedStrings[210];
        }

        public static string StringResource211()
        {
            return StringTable.CachedStrings[211];
        }

        public static string StringResource212()
        {
            return StringTable.CachedStrings[212];
        }

        public static string StringResource213()
        {
            return StringTable.CachedStrings[213];
        }

        public static string StringResource214()
        {
            return StringTable.CachedStrings[214];
        }

        public static string StringResource215()
        {
            return StringTable.CachedStrings[215];
        }

        public static string StringResource216()
        {
            return StringTable.CachedStrings[216];
        }

        public static string StringResource217()
        {
            return StringTable.CachedStrings[217];
        }

        public static string StringResource218()
        {
            return StringTable.CachedStrings[218];
        }

        public static string StringResource219()
        {
            return StringTable.CachedStrings[219];
        }

        public static string StringResource220()
        {
            return StringTable.CachedStrings[220];
        }

        public static string StringResource221()
        {
            return StringTable.CachedStrings[221];
        }

        public static string StringResource222()
        {
            return StringTable.CachedStrings[222];
        }

        public static string StringResource223()
        {
            return StringTable.CachedStrings[223];
        }

        public static string StringResource224()
        {
            return StringTable.CachedStrings[224];
        }

        public static string StringResource225()
        {
            return StringTable.CachedStrings[225];
        }

        public static string StringResource226()
        {
            return StringTable.CachedStrings[226];
        }

        public static string StringResource227()
        {
            return StringTable.CachedStrings[227];
        }

        public static string StringResource228()
        {
            return StringTable.CachedStrings[228];
        }

        public static string StringResource229()
        {
            return StringTable.CachedStrings[229];
        }

        public static string StringResource230()
        {
            return StringTable.CachedStrings[230];
        }

        public static string StringResource231()
        {
            return StringTable.CachedStrings[231];
        }

        public static string StringResource232()
        {
            return StringTable.CachedStrings[232];
        }

        public static string StringResource233()
        {
            return StringTable.CachedStrings[233];
        }

        public static string StringResource234()
        {
            return StringTable.CachedStrings[234];
        }

        public static string StringResource235()
        {
            return StringTable.CachedStrings[235];
        }

        public static string StringResource236()
        {
            return StringTable.CachedStrings[236];
        }

        public static string StringResource237()
        {
            return StringTable.CachedStrings[237];
        }

        public static string StringResource238()
        {
            return StringTable.CachedStrings[238];
        }

        public static string StringResource239()
        {
            return StringTable.CachedStrings[239];
        }

        public static string StringResource240()
        {
            return StringTable.CachedStrings[240];
        }

        public static string StringResource241()
        {
            return StringTable.CachedStrings[241];
        }

        public static string StringResource242()
        {
            return StringTable.CachedStrings[242];
        }

        public static string StringResource243()
        {
            return StringTable.CachedStrings[243];
        }

        public static string StringResource244()
        {
            return StringTable.CachedStrings[244];
        }

        public static string StringResource245()
        {
            return StringTable.CachedStrings[245];
        }

        public static string StringResource246()
        {
            return StringTable.CachedStrings[246];
        }

        public static string StringResource247()
        {
            return StringTable.CachedStrings[247];
        }

        public static string StringResource248()
        {
            return StringTable.CachedStrings[248];
        }

        public static string StringResource249()
        {
            return StringTable.CachedStrings[249];
        }

        public static string StringResource250()
        {
            return StringTable.CachedStrings[250];
        }

        public static string StringResource251()
        {
            return StringTable.CachedStrings[251];
        }

        public static string StringResource252()
        {
            return StringTable.CachedStrings[252];
        }

        public static string StringResource253()
        {
            return StringTable.CachedStrings[253];
        }

        public static string StringResource254()
        {
            return StringTable.CachedStrings[254];
        }

        public static string StringResource255()
        {
            return StringTable.CachedStrings[255];
        }

        public static string StringResource256()
        {
            return StringTable.CachedStrings[256];
        }

        public static string StringResource257()
        {
            return StringTable.CachedStrings[257];
        }

        public static string StringResource258()
        {
            return StringTable.CachedStrings[258];
        }

        public static string StringResource259()
        {
            return StringTable.CachedStrings[259];
        }

        public static string StringResource260()
        {
            return StringTable.CachedStrings[260];
        }

        public static string StringResource261()
        {
            return StringTable.CachedStrings[261];
        }

        public static string StringResource262()
        {
            return StringTable.CachedStrings[262];
        }

        public static string StringResource263()
        {
            return StringTable.CachedStrings[263];
        }

        public static string StringResource264()
        {
            return StringTable.CachedStrings[264];
        }

        public static string StringResource265()
        {
            return StringTable.CachedStrings[265];
        }

        public static string StringResource266()
        {
            return StringTable.CachedStrings[266];
        }

        public static string StringResource267()
        {
            return StringTable.CachedStrings[267];
        }

        public static string StringResource268()
        {
            return StringTable.CachedStrings[268];
        }

        public static string StringResource269()
        {
            return StringTable.CachedStrings[269];
        }

        public static string StringResource270()
        {
            return StringTable.CachedStrings[270];
        }

        public static string StringResource271()
        {
            return StringTable.CachedStrings[271];
        }

        public static string StringResource272()
        {
            return StringTable.CachedStrings[272];
        }

        public static string StringResource273()
        {
            return StringTable.CachedStrings[273];
        }

        public static string StringResource274()
        {
            return StringTable.CachedStrings[274];
        }

        public static string StringResource275()
        {
            return StringTable.CachedStrings[275];
        }

        public static string StringResource276()
        {
            return StringTable.CachedStrings[276];
        }

        public static string StringResource277()
        {
            return StringTable.CachedStrings[277];
        }

        public static string StringResource278()
        {
            return StringTable.CachedStrings[278];
        }

        public static string StringResource279()
        {
            return StringTable.CachedStrings[279];
        }

        public static string StringResource280()
        {
            return StringTable.CachedStrings[280];
        }

        public static string StringResource281()
        {
            return StringTable.CachedStrings[281];
        }

        public static string StringResource282()
        {
            return StringTable.CachedStrings[282];
        }

        public static string StringResource283()
        {
            return StringTable.CachedStrings[283];
        }

        public static string StringResource284()
        {
            return StringTable.CachedStrings[284];
        }

        public static string StringResource285()
        {
            return StringTable.CachedStrings[285];
        }

        public static string StringResource286()
        {
            return StringTable.CachedStrings[286];
        }

        public static string StringResource287()
        {
            return StringTable.CachedStrings[287];
        }

        public static string StringResource288()
        {
            return StringTable.CachedStrings[288];
        }

        public static string StringResource289()
        {
            return StringTable.CachedStrings[289];
        }

        public static string StringResource290()
        {
            return StringTable.CachedStrings[290];
        }

        public static string StringResource291()
        {
            return StringTable.CachedStrings[291];
        }

        public static string StringResource292()
        {
            return StringTable.CachedStrings[292];
        }

        public static string StringResource293()
        {
            return StringTable.CachedStrings[293];
        }

        public static string StringResource294()
        {
            return StringTable.CachedStrings[294];
        }

        public static string StringResource295()
        {
            return StringTable.CachedStrings[295];
        }

        public static string StringResource296()
        {
            return StringTable.CachedStrings[296];
        }

        public static string StringResource297()
        {
            return StringTable.CachedStrings[297];
        }

        public static string StringResource298()
        {
            return StringTable.CachedStrings[298];
        }

        public static string StringResource299()
        {
            return StringTable.CachedStrings[299];
        }

        public static string StringResource300()
        {
            return StringTable.CachedStrings[300];
        }

        public static string StringResource301()
        {
            return StringTable.CachedStrings[301];
        }

        public static string StringResource302()
        {
            return StringTable.CachedStrings[302];
        }

        public static string StringResource303()
        {
            return StringTable.CachedStrings[303];
        }

        public static string StringResource304()
        {
            return StringTable.CachedStrings[304];
        }

        public static string StringResource305()
        {
            return StringTable.CachedStrings[305];
        }

        public static string StringResource306()
        {
            return StringTable.CachedStrings[306];
        }

        public static string StringResource307()
        {
            return StringTable.CachedStrings[307];
        }

        public static string StringResource308()
        {
            return StringTable.CachedStrings[308];
        }

        public static string StringResource309()
        {
            return StringTable.CachedStrings[309];
        }

        public static string StringResource310()
        {
            return StringTable.CachedStrings[310];
        }

        public static string StringResource311()
        {
            return StringTable.CachedStrings[311];
        }

        public static string StringResource312()
        {
            return StringTable.CachedStrings[312];
        }

        public static string StringResource313()
        {
            return StringTable.CachedStrings[313];
        }

        public static string StringResource314()
        {
            return StringTable.CachedStrings[314];
        }

        public static string StringResource315()
        {
            return StringTable.CachedStrings[315];
        }

        public static string StringResource316()
        {
            return StringTable.CachedStrings[316];
        }

        public static string StringResource317()
        {
            return StringTable.CachedStrings[317];
        }

        public static string StringResource318()
        {
            return StringTable.CachedStrings[318];
        }

        public static string StringResource319()
        {
            return StringTable.CachedStrings[319];
        }

        public static string StringResource320()
        {
            return StringTable.CachedStrings[320];
        }

        public static string StringResource321()
        {
            return StringTable.CachedStrings[321];
        }

        public static string StringResource322()
        {
            return StringTable.CachedStrings[322];
        }

        public static string StringResource323()
        {
            return StringTable.CachedStrings[323];
        }

        public static string StringResource324()
        {
            return StringTable.CachedStrings[324];
        }

        public static string StringResource325()
        {
            return StringTable.CachedStrings[325];
        }

        public static string StringResource326()
        {
            return StringTable.CachedStrings[326];
        }

        public static string StringResource327()
        {
            return StringTable.CachedStrings[327];
        }

        public static string StringResource328()
        {
            return StringTable.CachedStrings[328];
        }

        public static string StringResource329()
        {
            return StringTable.CachedStrings[329];
        }

        public static string StringResource330()
        {
            return StringTable.CachedStrings[330];
        }

        public static string StringResource331()
        {
            return StringTable.CachedStrings[331];
        }

        public static string StringResource332()
        {
            return StringTable.CachedStrings[332];
        }

        public static string StringResource333()
        {
            return StringTable.CachedStrings[333];
        }

        public static string StringResource334()
        {
            return StringTable.CachedStrings[334];
        }

        public static string StringResource335()
        {
            return StringTable.CachedStrings[335];
        }

        public static string StringResource336()
        {
            return StringTable.CachedStrings[336];
        }

        public static string StringResource337()
        {
            return StringTable.CachedStrings[337];
        }

        public static string StringResource338()
        {
            return StringTable.CachedStrings[338];
        }

        public static string StringResource339()
        {
            return StringTable.CachedStrings[339];
        }

        public static string StringResource340()
        {
            return StringTable.CachedStrings[340];
        }

        public static string StringResource341()
        {
            return StringTable.CachedStrings[341];
        }

        public static string StringResource342()
        {
            return StringTable.CachedStrings[342];
        }

        public static string StringResource343()
        {
            return StringTable.CachedStrings[343];
        }

        public static string StringResource344()
        {
            return StringTable.CachedStrings[344];
        }

        public static string StringResource345()
        {
            return StringTable.CachedStrings[345];
        }

        public static string StringResource346()
        {
            return StringTable.CachedStrings[346];
        }

        public static string StringResource347()
        {
            return StringTable.CachedStrings[347];
        }

        public static string StringResource348()
        {
            return StringTable.CachedStrings[348];
        }

        public static string StringResource349()
        {
            return StringTable.CachedStrings[349];
        }

        public static string StringResource350()
        {
            return StringTable.CachedStrings[350];
        }

        public static string StringResource351()
        {
            return StringTable.CachedStrings[351];
        }

        public static string StringResource352()
        {
            return StringTable.CachedStrings[352];
        }

        public static string StringResource353()
        {
            return StringTable.CachedStrings[353];
        }

        public static string StringResource354()
        {
            return StringTable.CachedStrings[354];
        }

        public static string StringResource355()
        {
            return StringTable.CachedStrings[355];
        }

        public static string StringResource356()
        {
            return StringTable.CachedStrings[356];
        }

        public static string StringResource357()
        {
            return StringTable.CachedStrings[357];
        }

        public static string StringResource358()
        {
            return StringTable.CachedStrings[358];
        }

        public static string StringResource359()
        {
            return StringTable.CachedStrings[359];
        }

        public static string StringResource360()
        {
            return StringTable.CachedStrings[360];
        }

        public static string StringResource361()
        {
            return StringTable.CachedStrings[361];
        }

        public static string StringResource362()
        {
            return StringTable.CachedStrings[362];
        }

        public static string StringResource363()
        {
            return StringTable.CachedStrings[363];
        }

        public static string StringResource364()
        {
            return StringTable.CachedStrings[364];
        }

        public static string StringResource365()
        {
            return StringTable.CachedStrings[365];
        }

        public static string StringResource366()
        {
            return StringTable.CachedStrings[366];
        }

        public static string StringResource367()
        {
            return StringTable.CachedStrings[367];
        }

        public static string StringResource368()
        {
            return StringTable.CachedStrings[368];
        }

        public static string StringResource369()
        {
            return StringTable.CachedStrings[369];
        }

        public static string StringResource370()
        {
            return StringTable.CachedStrings[370];
        }

        public static string StringResource371()
        {
            return StringTable.CachedStrings[371];
        }

        public static string StringResource372()
        {
            return StringTable.CachedStrings[372];
        }

        public static string StringResource373()
        {
            return StringTable.CachedStrings[373];
        }

        public static string StringResource374()
        {
            return StringTable.CachedStrings[374];
        }

        public static string StringResource375()
        {
            return StringTable.CachedStrings[375];
        }

        public static string StringResource376()
        {
            return StringTable.CachedStrings[376];
        }

        public static string StringResource377()
        {
            return StringTable.CachedStrings[377];
        }

        public static string StringResource378()
        {
            return StringTable.CachedStrings[378];
        }

        public static string StringResource379()
        {
            return StringTable.CachedStrings[379];
        }

        public static string StringResource380()
        {
            return StringTable.CachedStrings[380];
        }

        public static string StringResource381()
        {
            return StringTable.CachedStrings[381];
        }

        public static string StringResource382()
        {
            return StringTable.CachedStrings[382];
        }

        public static string StringResource383()
        {
            return StringTable.CachedStrings[383];
        }

        public static string StringResource384()
        {
            return StringTable.CachedStrings[384];
        }

        public static string StringResource385()
        {
            return StringTable.CachedStrings[385];
        }

        public static string StringResource386()
        {
            return StringTable.CachedStrings[386];
        }

        public static string StringResource387()
        {
            return StringTable.CachedStrings[387];
        }

        public static string StringResource388()
        {
            return StringTable.CachedStrings[388];
        }

        public static string StringResource389()
        {
            return StringTable.CachedStrings[389];
        }

        public static string StringResource390()
        {
            return StringTable.CachedStrings[390];
        }

        public static string StringResource391()
        {
            return StringTable.CachedStrings[391];
        }

        public static string StringResource392()
        {
            return StringTable.CachedStrings[392];
        }

        public static string StringResource393()
        {
            return StringTable.CachedStrings[393];
        }

        public static string StringResource394()
        {
            return StringTable.CachedStrings[394];
        }

        public static string StringResource395()
        {
            return StringTable.CachedStrings[395];
        }

        public static string StringResource396()
        {
            return StringTable.CachedStrings[396];
        }

        public static string StringResource397()
        {
            return StringTable.CachedStrings[397];
        }

        public static string StringResource398()
        {
            return StringTable.CachedStrings[398];
        }

        public static string StringResource399()
        {
            return StringTable.CachedStrings[399];
        }

        public static string StringResource400()
        {
            return StringTable.CachedStrings[400];
        }

        public static string StringResource401()
        {
            return StringTable.CachedStrings[401];
        }

        public static string StringResource402()
        {
            return StringTable.CachedStrings[402];
        }

        public static string StringResource403()
        {
            return StringTable.CachedStrings[403];
        }

        public static string StringResource404()
        {
            return StringTable.CachedStrings[404];
        }

        public static string StringResource405()
        {
            return StringTable.CachedStrings[405];
        }

        public static string StringResource406()
        {
            return StringTable.CachedStrings[406];
        }

        public static string StringResource407()
        {
            return StringTable.CachedStrings[407];
        }

        public static string StringResource408()
        {
            return StringTable.CachedStrings[408];
        }

        public static string StringResource409()
        {
            return StringTable.CachedStrings[409];
        }

        public static string StringResource410()
        {
            return StringTable.CachedStrings[410];
        }

        public static string StringResource411()
        {
            return StringTable.CachedStrings[411];
        }

        public static string StringResource412()
        {
            return StringTable.CachedStrings[412];
        }

        public static string StringResource413()
        {
            return StringTable.CachedStrings[413];
        }

        public static string StringResource414()
        {
            return StringTable.CachedStrings[414];
        }

        public static string StringResource415()
        {
            return StringTable.CachedStrings[415];
        }

        public static string StringResource416()
        {
            return StringTable.CachedStrings[416];
        }

        public static string StringResource417()
        {
            return StringTable.CachedStrings[417];
        }

        public static string StringResource418()
        {
            return StringTable.CachedStrings[418];
        }

        public static string StringResource419()
        {
            return StringTable.CachedStrings[419];
        }

        public static string StringResource420()
        {
            return StringTable.CachedStrings[420];
        }

        public static string StringResource421()
        {
            return StringTable.CachedStrings[421];
        }

        public static string StringResource422()
        {
            return StringTable.CachedStrings[422];
        }

        public static string StringResource423()
        {
            return StringTable.CachedStrings[423];
        }

        public static string StringResource424()
        {
            return StringTable.CachedStrings[424];
        }

        public static string StringResource425()
        {
            return StringTable.CachedStrings[425];
        }

        public static string StringResource426()
        {
            return StringTable.CachedStrings[426];
        }

        public static string StringResource427()
        {
            return StringTable.CachedStrings[427];
        }

        public static string StringResource428()
        {
            return StringTable.CachedStrings[428];
        }

        public static string StringResource429()
        {
            return StringTable.CachedStrings[429];
        }

        public static string StringResource430()
        {
            return StringTable.CachedStrings[430];
        }

        public static string StringResource431()
        {
            return StringTable.CachedStrings[431];
        }

        public static string StringResource432()
        {
            return StringTable.CachedStrings[432];
        }

        public static string StringResource433()
        {
            return StringTable.CachedStrings[433];
        }

        public static string StringResource434()
        {
            return StringTable.CachedStrings[434];
        }

        public static string StringResource435()
        {
            return StringTable.CachedStrings[435];
        }

        public static string StringResource436()
        {
            return StringTable.CachedStrings[436];
        }

        public static string StringResource452()
        {
            return StringTable.CachedStrings[452];
        }

        public static string StringResource453()
        {
            return StringTable.CachedStrings[453];
        }

        public static string StringResource454()
        {
            return StringTable.CachedStrings[454];
        }

        public static string StringResource455()
        {
            return StringTable.CachedStrings[455];
        }

        public static string StringResource456()
        {
            return StringTable.CachedStrings[456];
        }

        public static string StringResource457()
        {
            return StringTable.CachedStrings[457];
        }

        public static string StringResource458()
        {
            return StringTable.CachedStrings[458];
        }

        public static string StringResource459()
        {
            return StringTable.CachedStrings[459];
        }

        public static string StringResource460()
        {
            return StringTable.CachedStrings[460];
        }

        public static string StringResource461()
        {
            return StringTable.CachedStrings[461];
        }

        public static string StringResource462()
        {
            return StringTable.CachedStrings[462];
        }

        public static string StringResource463()
        {
            return StringTable.CachedStrings[463];
        }

        public static string StringResource464()
        {
            return StringTable.CachedStrings[464];
        }

        public static string StringResource465()
        {
            return StringTable.CachedStrings[465];
        }
    }
}
