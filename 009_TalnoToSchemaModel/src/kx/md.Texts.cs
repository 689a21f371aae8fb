// The texts of this table are the embedded resource "kx.md.txt" (md.txt beside this file): one
// "N<TAB>text" line per entry, UTF-8, with \n, \t and \\ escaped. The static constructor reads them into
// the cache; an entry declared with an offset and a length has a text of exactly that many UTF-8 bytes.
namespace kx
{
    internal partial class md
    {
        private const int EntryCount = 1138;

        static md()
        {
            aix = new string[EntryCount];
            aiw = new byte[0];
            foreach (var entry in global::TalnoTo.CommonCode.StringData.Read(typeof(md).Assembly, "kx.md.txt"))
                if (entry.Key < EntryCount)
                    aix[entry.Key] = entry.Value;
        }

        // Called by the generators but missing from the first commit: no offset or length of their own.
        public static string dI()
        {
            return aix[380] ?? aiy(380, -1, -1);
        }
        public static string dj()
        {
            return aix[383] ?? aiy(383, -1, -1);
        }
        public static string dK()
        {
            return aix[384] ?? aiy(384, -1, -1);
        }
        public static string dM()
        {
            return aix[388] ?? aiy(388, -1, -1);
        }
        public static string dr()
        {
            return aix[399] ?? aiy(399, -1, -1);
        }
        public static string dU()
        {
            return aix[404] ?? aiy(404, -1, -1);
        }
        public static string EF()
        {
            return aix[426] ?? aiy(426, -1, -1);
        }
        public static string EG()
        {
            return aix[428] ?? aiy(428, -1, -1);
        }
        public static string EH()
        {
            return aix[430] ?? aiy(430, -1, -1);
        }
        public static string ed()
        {
            return aix[475] ?? aiy(475, -1, -1);
        }
        public static string eh()
        {
            return aix[483] ?? aiy(483, -1, -1);
        }
        public static string eI()
        {
            return aix[484] ?? aiy(484, -1, -1);
        }
        public static string ei()
        {
            return aix[485] ?? aiy(485, -1, -1);
        }
        public static string eJ()
        {
            return aix[486] ?? aiy(486, -1, -1);
        }
        public static string ej()
        {
            return aix[487] ?? aiy(487, -1, -1);
        }
        public static string eK()
        {
            return aix[488] ?? aiy(488, -1, -1);
        }
        public static string ek()
        {
            return aix[489] ?? aiy(489, -1, -1);
        }
        public static string eL()
        {
            return aix[490] ?? aiy(490, -1, -1);
        }
        public static string el()
        {
            return aix[491] ?? aiy(491, -1, -1);
        }
        public static string eM()
        {
            return aix[492] ?? aiy(492, -1, -1);
        }
        public static string eP()
        {
            return aix[498] ?? aiy(498, -1, -1);
        }
        public static string ep()
        {
            return aix[499] ?? aiy(499, -1, -1);
        }
        public static string eQ()
        {
            return aix[500] ?? aiy(500, -1, -1);
        }
        public static string eq()
        {
            return aix[501] ?? aiy(501, -1, -1);
        }
        public static string eR()
        {
            return aix[502] ?? aiy(502, -1, -1);
        }
        public static string er()
        {
            return aix[503] ?? aiy(503, -1, -1);
        }
        public static string eS()
        {
            return aix[504] ?? aiy(504, -1, -1);
        }
        public static string es()
        {
            return aix[505] ?? aiy(505, -1, -1);
        }
        public static string eT()
        {
            return aix[506] ?? aiy(506, -1, -1);
        }
        public static string et()
        {
            return aix[507] ?? aiy(507, -1, -1);
        }
        public static string eU()
        {
            return aix[508] ?? aiy(508, -1, -1);
        }
        public static string eu()
        {
            return aix[509] ?? aiy(509, -1, -1);
        }
        public static string eV()
        {
            return aix[510] ?? aiy(510, -1, -1);
        }
        public static string ev()
        {
            return aix[511] ?? aiy(511, -1, -1);
        }
        public static string eW()
        {
            return aix[512] ?? aiy(512, -1, -1);
        }
        public static string ew()
        {
            return aix[513] ?? aiy(513, -1, -1);
        }
        public static string eX()
        {
            return aix[514] ?? aiy(514, -1, -1);
        }
        public static string ex()
        {
            return aix[515] ?? aiy(515, -1, -1);
        }
        public static string eY()
        {
            return aix[516] ?? aiy(516, -1, -1);
        }
        public static string ey()
        {
            return aix[517] ?? aiy(517, -1, -1);
        }
        public static string eZ()
        {
            return aix[518] ?? aiy(518, -1, -1);
        }
        public static string ez()
        {
            return aix[519] ?? aiy(519, -1, -1);
        }
        public static string FA()
        {
            return aix[520] ?? aiy(520, -1, -1);
        }
        public static string Fa()
        {
            return aix[521] ?? aiy(521, -1, -1);
        }
        public static string FB()
        {
            return aix[522] ?? aiy(522, -1, -1);
        }
        public static string Fb()
        {
            return aix[523] ?? aiy(523, -1, -1);
        }
        public static string FC()
        {
            return aix[524] ?? aiy(524, -1, -1);
        }
        public static string Fc()
        {
            return aix[525] ?? aiy(525, -1, -1);
        }
        public static string FD()
        {
            return aix[526] ?? aiy(526, -1, -1);
        }
        public static string Fd()
        {
            return aix[527] ?? aiy(527, -1, -1);
        }
        public static string FE()
        {
            return aix[528] ?? aiy(528, -1, -1);
        }
        public static string Fe()
        {
            return aix[529] ?? aiy(529, -1, -1);
        }
        public static string FF()
        {
            return aix[530] ?? aiy(530, -1, -1);
        }
        public static string Ff()
        {
            return aix[531] ?? aiy(531, -1, -1);
        }
        public static string FG()
        {
            return aix[532] ?? aiy(532, -1, -1);
        }
        public static string Fg()
        {
            return aix[533] ?? aiy(533, -1, -1);
        }
        public static string FH()
        {
            return aix[534] ?? aiy(534, -1, -1);
        }
        public static string Fh()
        {
            return aix[535] ?? aiy(535, -1, -1);
        }
        public static string FI()
        {
            return aix[536] ?? aiy(536, -1, -1);
        }
        public static string Fi()
        {
            return aix[537] ?? aiy(537, -1, -1);
        }
        public static string FJ()
        {
            return aix[538] ?? aiy(538, -1, -1);
        }
        public static string Fj()
        {
            return aix[539] ?? aiy(539, -1, -1);
        }
        public static string FK()
        {
            return aix[540] ?? aiy(540, -1, -1);
        }
        public static string Fk()
        {
            return aix[541] ?? aiy(541, -1, -1);
        }
        public static string FL()
        {
            return aix[542] ?? aiy(542, -1, -1);
        }
        public static string Fl()
        {
            return aix[543] ?? aiy(543, -1, -1);
        }
        public static string FM()
        {
            return aix[544] ?? aiy(544, -1, -1);
        }
        public static string Fm()
        {
            return aix[545] ?? aiy(545, -1, -1);
        }
        public static string FN()
        {
            return aix[546] ?? aiy(546, -1, -1);
        }
        public static string Fn()
        {
            return aix[547] ?? aiy(547, -1, -1);
        }
        public static string FO()
        {
            return aix[548] ?? aiy(548, -1, -1);
        }
        public static string Fo()
        {
            return aix[549] ?? aiy(549, -1, -1);
        }
        public static string FP()
        {
            return aix[550] ?? aiy(550, -1, -1);
        }
        public static string Fp()
        {
            return aix[551] ?? aiy(551, -1, -1);
        }
        public static string FQ()
        {
            return aix[552] ?? aiy(552, -1, -1);
        }
        public static string Fq()
        {
            return aix[553] ?? aiy(553, -1, -1);
        }
        public static string FR()
        {
            return aix[554] ?? aiy(554, -1, -1);
        }
        public static string Fr()
        {
            return aix[555] ?? aiy(555, -1, -1);
        }
        public static string FS()
        {
            return aix[556] ?? aiy(556, -1, -1);
        }
        public static string Fs()
        {
            return aix[557] ?? aiy(557, -1, -1);
        }
        public static string FT()
        {
            return aix[558] ?? aiy(558, -1, -1);
        }
        public static string Ft()
        {
            return aix[559] ?? aiy(559, -1, -1);
        }
        public static string FU()
        {
            return aix[560] ?? aiy(560, -1, -1);
        }
        public static string Fu()
        {
            return aix[561] ?? aiy(561, -1, -1);
        }
        public static string FV()
        {
            return aix[562] ?? aiy(562, -1, -1);
        }
        public static string Fv()
        {
            return aix[563] ?? aiy(563, -1, -1);
        }
        public static string FW()
        {
            return aix[564] ?? aiy(564, -1, -1);
        }
        public static string Fw()
        {
            return aix[565] ?? aiy(565, -1, -1);
        }
        public static string FX()
        {
            return aix[566] ?? aiy(566, -1, -1);
        }
        public static string Fx()
        {
            return aix[567] ?? aiy(567, -1, -1);
        }
        public static string FY()
        {
            return aix[568] ?? aiy(568, -1, -1);
        }
        public static string Fy()
        {
            return aix[569] ?? aiy(569, -1, -1);
        }
        public static string FZ()
        {
            return aix[570] ?? aiy(570, -1, -1);
        }
        public static string Fz()
        {
            return aix[571] ?? aiy(571, -1, -1);
        }
        public static string fA()
        {
            return aix[572] ?? aiy(572, -1, -1);
        }
        public static string fa()
        {
            return aix[573] ?? aiy(573, -1, -1);
        }
        public static string fB()
        {
            return aix[574] ?? aiy(574, -1, -1);
        }
        public static string fb()
        {
            return aix[575] ?? aiy(575, -1, -1);
        }
        public static string fC()
        {
            return aix[576] ?? aiy(576, -1, -1);
        }
        public static string fc()
        {
            return aix[577] ?? aiy(577, -1, -1);
        }
        public static string fD()
        {
            return aix[578] ?? aiy(578, -1, -1);
        }
        public static string fd()
        {
            return aix[579] ?? aiy(579, -1, -1);
        }
        public static string fE()
        {
            return aix[580] ?? aiy(580, -1, -1);
        }
        public static string fe()
        {
            return aix[581] ?? aiy(581, -1, -1);
        }
        public static string fF()
        {
            return aix[582] ?? aiy(582, -1, -1);
        }
        public static string ff()
        {
            return aix[583] ?? aiy(583, -1, -1);
        }
        public static string fG()
        {
            return aix[584] ?? aiy(584, -1, -1);
        }
        public static string fg()
        {
            return aix[585] ?? aiy(585, -1, -1);
        }
        public static string fH()
        {
            return aix[586] ?? aiy(586, -1, -1);
        }
        public static string fh()
        {
            return aix[587] ?? aiy(587, -1, -1);
        }
        public static string fI()
        {
            return aix[588] ?? aiy(588, -1, -1);
        }
        public static string fi()
        {
            return aix[589] ?? aiy(589, -1, -1);
        }
        public static string fJ()
        {
            return aix[590] ?? aiy(590, -1, -1);
        }
        public static string fj()
        {
            return aix[591] ?? aiy(591, -1, -1);
        }
        public static string fK()
        {
            return aix[592] ?? aiy(592, -1, -1);
        }
        public static string fk()
        {
            return aix[593] ?? aiy(593, -1, -1);
        }
        public static string fL()
        {
            return aix[594] ?? aiy(594, -1, -1);
        }
        public static string fl()
        {
            return aix[595] ?? aiy(595, -1, -1);
        }
        public static string fM()
        {
            return aix[596] ?? aiy(596, -1, -1);
        }
        public static string fm()
        {
            return aix[597] ?? aiy(597, -1, -1);
        }
        public static string fN()
        {
            return aix[598] ?? aiy(598, -1, -1);
        }
        public static string fn()
        {
            return aix[599] ?? aiy(599, -1, -1);
        }
        public static string fO()
        {
            return aix[600] ?? aiy(600, -1, -1);
        }
        public static string fo()
        {
            return aix[601] ?? aiy(601, -1, -1);
        }
        public static string fP()
        {
            return aix[602] ?? aiy(602, -1, -1);
        }
        public static string fp()
        {
            return aix[603] ?? aiy(603, -1, -1);
        }
        public static string fQ()
        {
            return aix[604] ?? aiy(604, -1, -1);
        }
        public static string fq()
        {
            return aix[605] ?? aiy(605, -1, -1);
        }
        public static string fR()
        {
            return aix[606] ?? aiy(606, -1, -1);
        }
        public static string fr()
        {
            return aix[607] ?? aiy(607, -1, -1);
        }
        public static string fS()
        {
            return aix[608] ?? aiy(608, -1, -1);
        }
        public static string fs()
        {
            return aix[609] ?? aiy(609, -1, -1);
        }
        public static string fT()
        {
            return aix[610] ?? aiy(610, -1, -1);
        }
        public static string ft()
        {
            return aix[611] ?? aiy(611, -1, -1);
        }
        public static string fU()
        {
            return aix[612] ?? aiy(612, -1, -1);
        }
        public static string fu()
        {
            return aix[613] ?? aiy(613, -1, -1);
        }
        public static string fV()
        {
            return aix[614] ?? aiy(614, -1, -1);
        }
        public static string fv()
        {
            return aix[615] ?? aiy(615, -1, -1);
        }
        public static string fW()
        {
            return aix[616] ?? aiy(616, -1, -1);
        }
        public static string fw()
        {
            return aix[617] ?? aiy(617, -1, -1);
        }
        public static string fX()
        {
            return aix[618] ?? aiy(618, -1, -1);
        }
        public static string fx()
        {
            return aix[619] ?? aiy(619, -1, -1);
        }
        public static string fY()
        {
            return aix[620] ?? aiy(620, -1, -1);
        }
        public static string fy()
        {
            return aix[621] ?? aiy(621, -1, -1);
        }
        public static string fZ()
        {
            return aix[622] ?? aiy(622, -1, -1);
        }
        public static string fz()
        {
            return aix[623] ?? aiy(623, -1, -1);
        }
        public static string GA()
        {
            return aix[624] ?? aiy(624, -1, -1);
        }
        public static string Ga()
        {
            return aix[625] ?? aiy(625, -1, -1);
        }
        public static string GB()
        {
            return aix[626] ?? aiy(626, -1, -1);
        }
        public static string Gb()
        {
            return aix[627] ?? aiy(627, -1, -1);
        }
        public static string GC()
        {
            return aix[628] ?? aiy(628, -1, -1);
        }
        public static string Gc()
        {
            return aix[629] ?? aiy(629, -1, -1);
        }
        public static string GD()
        {
            return aix[630] ?? aiy(630, -1, -1);
        }
        public static string Gd()
        {
            return aix[631] ?? aiy(631, -1, -1);
        }
        public static string GE()
        {
            return aix[632] ?? aiy(632, -1, -1);
        }
        public static string Ge()
        {
            return aix[633] ?? aiy(633, -1, -1);
        }
        public static string GF()
        {
            return aix[634] ?? aiy(634, -1, -1);
        }
        public static string Gf()
        {
            return aix[635] ?? aiy(635, -1, -1);
        }
        public static string GG()
        {
            return aix[636] ?? aiy(636, -1, -1);
        }
        public static string Gg()
        {
            return aix[637] ?? aiy(637, -1, -1);
        }
        public static string GH()
        {
            return aix[638] ?? aiy(638, -1, -1);
        }
        public static string Gh()
        {
            return aix[639] ?? aiy(639, -1, -1);
        }
        public static string GI()
        {
            return aix[640] ?? aiy(640, -1, -1);
        }
        public static string Gi()
        {
            return aix[641] ?? aiy(641, -1, -1);
        }
        public static string GJ()
        {
            return aix[642] ?? aiy(642, -1, -1);
        }
        public static string Gj()
        {
            return aix[643] ?? aiy(643, -1, -1);
        }
        public static string GK()
        {
            return aix[644] ?? aiy(644, -1, -1);
        }
        public static string Gk()
        {
            return aix[645] ?? aiy(645, -1, -1);
        }
        public static string GL()
        {
            return aix[646] ?? aiy(646, -1, -1);
        }
        public static string Gl()
        {
            return aix[647] ?? aiy(647, -1, -1);
        }
        public static string GM()
        {
            return aix[648] ?? aiy(648, -1, -1);
        }
        public static string Gm()
        {
            return aix[649] ?? aiy(649, -1, -1);
        }
        public static string GN()
        {
            return aix[650] ?? aiy(650, -1, -1);
        }
        public static string Gn()
        {
            return aix[651] ?? aiy(651, -1, -1);
        }
        public static string GO()
        {
            return aix[652] ?? aiy(652, -1, -1);
        }
        public static string Go()
        {
            return aix[653] ?? aiy(653, -1, -1);
        }
        public static string GP()
        {
            return aix[654] ?? aiy(654, -1, -1);
        }
        public static string Gp()
        {
            return aix[655] ?? aiy(655, -1, -1);
        }
        public static string GQ()
        {
            return aix[656] ?? aiy(656, -1, -1);
        }
        public static string Gq()
        {
            return aix[657] ?? aiy(657, -1, -1);
        }
        public static string GR()
        {
            return aix[658] ?? aiy(658, -1, -1);
        }
        public static string Gr()
        {
            return aix[659] ?? aiy(659, -1, -1);
        }
        public static string GS()
        {
            return aix[660] ?? aiy(660, -1, -1);
        }
        public static string Gs()
        {
            return aix[661] ?? aiy(661, -1, -1);
        }
        public static string GT()
        {
            return aix[662] ?? aiy(662, -1, -1);
        }
        public static string Gt()
        {
            return aix[663] ?? aiy(663, -1, -1);
        }
        public static string GU()
        {
            return aix[664] ?? aiy(664, -1, -1);
        }
        public static string Gu()
        {
            return aix[665] ?? aiy(665, -1, -1);
        }
        public static string GV()
        {
            return aix[666] ?? aiy(666, -1, -1);
        }
        public static string Gv()
        {
            return aix[667] ?? aiy(667, -1, -1);
        }
        public static string GW()
        {
            return aix[668] ?? aiy(668, -1, -1);
        }
        public static string Gw()
        {
            return aix[669] ?? aiy(669, -1, -1);
        }
        public static string GX()
        {
            return aix[670] ?? aiy(670, -1, -1);
        }
        public static string Gx()
        {
            return aix[671] ?? aiy(671, -1, -1);
        }
        public static string GY()
        {
            return aix[672] ?? aiy(672, -1, -1);
        }
        public static string Gy()
        {
            return aix[673] ?? aiy(673, -1, -1);
        }
        public static string GZ()
        {
            return aix[674] ?? aiy(674, -1, -1);
        }
        public static string Gz()
        {
            return aix[675] ?? aiy(675, -1, -1);
        }
        public static string gA()
        {
            return aix[676] ?? aiy(676, -1, -1);
        }
        public static string ga()
        {
            return aix[677] ?? aiy(677, -1, -1);
        }
        public static string gB()
        {
            return aix[678] ?? aiy(678, -1, -1);
        }
        public static string gb()
        {
            return aix[679] ?? aiy(679, -1, -1);
        }
        public static string gC()
        {
            return aix[680] ?? aiy(680, -1, -1);
        }
        public static string gc()
        {
            return aix[681] ?? aiy(681, -1, -1);
        }
        public static string gD()
        {
            return aix[682] ?? aiy(682, -1, -1);
        }
        public static string gd()
        {
            return aix[683] ?? aiy(683, -1, -1);
        }
        public static string gE()
        {
            return aix[684] ?? aiy(684, -1, -1);
        }
        public static string ge()
        {
            return aix[685] ?? aiy(685, -1, -1);
        }
        public static string gF()
        {
            return aix[686] ?? aiy(686, -1, -1);
        }
        public static string gf()
        {
            return aix[687] ?? aiy(687, -1, -1);
        }
        public static string gG()
        {
            return aix[688] ?? aiy(688, -1, -1);
        }
        public static string gg()
        {
            return aix[689] ?? aiy(689, -1, -1);
        }
        public static string gH()
        {
            return aix[690] ?? aiy(690, -1, -1);
        }
        public static string gh()
        {
            return aix[691] ?? aiy(691, -1, -1);
        }
        public static string gI()
        {
            return aix[692] ?? aiy(692, -1, -1);
        }
        public static string gi()
        {
            return aix[693] ?? aiy(693, -1, -1);
        }
        public static string gJ()
        {
            return aix[694] ?? aiy(694, -1, -1);
        }
        public static string gj()
        {
            return aix[695] ?? aiy(695, -1, -1);
        }
        public static string gK()
        {
            return aix[696] ?? aiy(696, -1, -1);
        }
        public static string gk()
        {
            return aix[697] ?? aiy(697, -1, -1);
        }
        public static string gL()
        {
            return aix[698] ?? aiy(698, -1, -1);
        }
        public static string gl()
        {
            return aix[699] ?? aiy(699, -1, -1);
        }
        public static string gM()
        {
            return aix[700] ?? aiy(700, -1, -1);
        }
        public static string gm()
        {
            return aix[701] ?? aiy(701, -1, -1);
        }
        public static string gN()
        {
            return aix[702] ?? aiy(702, -1, -1);
        }
        public static string gn()
        {
            return aix[703] ?? aiy(703, -1, -1);
        }
        public static string gO()
        {
            return aix[704] ?? aiy(704, -1, -1);
        }
        public static string go()
        {
            return aix[705] ?? aiy(705, -1, -1);
        }
        public static string gP()
        {
            return aix[706] ?? aiy(706, -1, -1);
        }
        public static string gp()
        {
            return aix[707] ?? aiy(707, -1, -1);
        }
        public static string gQ()
        {
            return aix[708] ?? aiy(708, -1, -1);
        }
        public static string gq()
        {
            return aix[709] ?? aiy(709, -1, -1);
        }
        public static string gR()
        {
            return aix[710] ?? aiy(710, -1, -1);
        }
        public static string gr()
        {
            return aix[711] ?? aiy(711, -1, -1);
        }
        public static string gS()
        {
            return aix[712] ?? aiy(712, -1, -1);
        }
        public static string gs()
        {
            return aix[713] ?? aiy(713, -1, -1);
        }
        public static string gT()
        {
            return aix[714] ?? aiy(714, -1, -1);
        }
        public static string gt()
        {
            return aix[715] ?? aiy(715, -1, -1);
        }
        public static string gU()
        {
            return aix[716] ?? aiy(716, -1, -1);
        }
        public static string gu()
        {
            return aix[717] ?? aiy(717, -1, -1);
        }
        public static string gV()
        {
            return aix[718] ?? aiy(718, -1, -1);
        }
        public static string gv()
        {
            return aix[719] ?? aiy(719, -1, -1);
        }
        public static string gW()
        {
            return aix[720] ?? aiy(720, -1, -1);
        }
        public static string gw()
        {
            return aix[721] ?? aiy(721, -1, -1);
        }
        public static string gX()
        {
            return aix[722] ?? aiy(722, -1, -1);
        }
        public static string gx()
        {
            return aix[723] ?? aiy(723, -1, -1);
        }
        public static string gY()
        {
            return aix[724] ?? aiy(724, -1, -1);
        }
        public static string gy()
        {
            return aix[725] ?? aiy(725, -1, -1);
        }
        public static string gZ()
        {
            return aix[726] ?? aiy(726, -1, -1);
        }
        public static string gz()
        {
            return aix[727] ?? aiy(727, -1, -1);
        }
        public static string HA()
        {
            return aix[728] ?? aiy(728, -1, -1);
        }
        public static string Ha()
        {
            return aix[729] ?? aiy(729, -1, -1);
        }
        public static string HB()
        {
            return aix[730] ?? aiy(730, -1, -1);
        }
        public static string Hb()
        {
            return aix[731] ?? aiy(731, -1, -1);
        }
        public static string HC()
        {
            return aix[732] ?? aiy(732, -1, -1);
        }
        public static string Hc()
        {
            return aix[733] ?? aiy(733, -1, -1);
        }
        public static string HD()
        {
            return aix[734] ?? aiy(734, -1, -1);
        }
        public static string Hd()
        {
            return aix[735] ?? aiy(735, -1, -1);
        }
        public static string HE()
        {
            return aix[736] ?? aiy(736, -1, -1);
        }
        public static string He()
        {
            return aix[737] ?? aiy(737, -1, -1);
        }
        public static string HF()
        {
            return aix[738] ?? aiy(738, -1, -1);
        }
        public static string Hf()
        {
            return aix[739] ?? aiy(739, -1, -1);
        }
        public static string HG()
        {
            return aix[740] ?? aiy(740, -1, -1);
        }
        public static string Hg()
        {
            return aix[741] ?? aiy(741, -1, -1);
        }
        public static string HH()
        {
            return aix[742] ?? aiy(742, -1, -1);
        }
        public static string Hh()
        {
            return aix[743] ?? aiy(743, -1, -1);
        }
        public static string HI()
        {
            return aix[744] ?? aiy(744, -1, -1);
        }
        public static string Hi()
        {
            return aix[745] ?? aiy(745, -1, -1);
        }
        public static string HJ()
        {
            return aix[746] ?? aiy(746, -1, -1);
        }
        public static string Hj()
        {
            return aix[747] ?? aiy(747, -1, -1);
        }
        public static string HK()
        {
            return aix[748] ?? aiy(748, -1, -1);
        }
        public static string Hk()
        {
            return aix[749] ?? aiy(749, -1, -1);
        }
        public static string HL()
        {
            return aix[750] ?? aiy(750, -1, -1);
        }
        public static string Hl()
        {
            return aix[751] ?? aiy(751, -1, -1);
        }
        public static string HM()
        {
            return aix[752] ?? aiy(752, -1, -1);
        }
        public static string Hm()
        {
            return aix[753] ?? aiy(753, -1, -1);
        }
        public static string HN()
        {
            return aix[754] ?? aiy(754, -1, -1);
        }
        public static string Hn()
        {
            return aix[755] ?? aiy(755, -1, -1);
        }
        public static string HO()
        {
            return aix[756] ?? aiy(756, -1, -1);
        }
        public static string Ho()
        {
            return aix[757] ?? aiy(757, -1, -1);
        }
        public static string HP()
        {
            return aix[758] ?? aiy(758, -1, -1);
        }
        public static string Hp()
        {
            return aix[759] ?? aiy(759, -1, -1);
        }
        public static string HQ()
        {
            return aix[760] ?? aiy(760, -1, -1);
        }
        public static string Hq()
        {
            return aix[761] ?? aiy(761, -1, -1);
        }
        public static string HR()
        {
            return aix[762] ?? aiy(762, -1, -1);
        }
        public static string Hr()
        {
            return aix[763] ?? aiy(763, -1, -1);
        }
        public static string HS()
        {
            return aix[764] ?? aiy(764, -1, -1);
        }
        public static string Hs()
        {
            return aix[765] ?? aiy(765, -1, -1);
        }
        public static string HT()
        {
            return aix[766] ?? aiy(766, -1, -1);
        }
        public static string Ht()
        {
            return aix[767] ?? aiy(767, -1, -1);
        }
        public static string HU()
        {
            return aix[768] ?? aiy(768, -1, -1);
        }
        public static string Hu()
        {
            return aix[769] ?? aiy(769, -1, -1);
        }
        public static string HV()
        {
            return aix[770] ?? aiy(770, -1, -1);
        }
        public static string Hv()
        {
            return aix[771] ?? aiy(771, -1, -1);
        }
        public static string Hw()
        {
            return aix[773] ?? aiy(773, -1, -1);
        }
        public static string hl()
        {
            return aix[803] ?? aiy(803, -1, -1);
        }
        public static string hV()
        {
            return aix[822] ?? aiy(822, -1, -1);
        }
        public static string hy()
        {
            return aix[829] ?? aiy(829, -1, -1);
        }
        public static string hz()
        {
            return aix[831] ?? aiy(831, -1, -1);
        }
        public static string IC()
        {
            return aix[836] ?? aiy(836, -1, -1);
        }
        public static string Ih()
        {
            return aix[847] ?? aiy(847, -1, -1);
        }
        public static string IK()
        {
            return aix[852] ?? aiy(852, -1, -1);
        }
        public static string Ip()
        {
            return aix[863] ?? aiy(863, -1, -1);
        }
        public static string Iq()
        {
            return aix[865] ?? aiy(865, -1, -1);
        }
        public static string IV()
        {
            return aix[874] ?? aiy(874, -1, -1);
        }
        public static string Iv()
        {
            return aix[875] ?? aiy(875, -1, -1);
        }
        public static string Iw()
        {
            return aix[877] ?? aiy(877, -1, -1);
        }
        public static string ii()
        {
            return aix[901] ?? aiy(901, -1, -1);
        }
        public static string im()
        {
            return aix[909] ?? aiy(909, -1, -1);
        }
        public static string iN()
        {
            return aix[910] ?? aiy(910, -1, -1);
        }
        public static string iO()
        {
            return aix[912] ?? aiy(912, -1, -1);
        }
        public static string it()
        {
            return aix[923] ?? aiy(923, -1, -1);
        }
        public static string iu()
        {
            return aix[925] ?? aiy(925, -1, -1);
        }
        public static string iv()
        {
            return aix[927] ?? aiy(927, -1, -1);
        }
        public static string iW()
        {
            return aix[928] ?? aiy(928, -1, -1);
        }
        public static string JC()
        {
            return aix[940] ?? aiy(940, -1, -1);
        }
        public static string JR()
        {
            return aix[970] ?? aiy(970, -1, -1);
        }
        public static string JS()
        {
            return aix[972] ?? aiy(972, -1, -1);
        }
        public static string Jx()
        {
            return aix[983] ?? aiy(983, -1, -1);
        }
        public static string JY()
        {
            return aix[984] ?? aiy(984, -1, -1);
        }
        public static string jA()
        {
            return aix[988] ?? aiy(988, -1, -1);
        }
        public static string jh()
        {
            return aix[1003] ?? aiy(1003, -1, -1);
        }
        public static string jL()
        {
            return aix[1010] ?? aiy(1010, -1, -1);
        }
        public static string jn()
        {
            return aix[1015] ?? aiy(1015, -1, -1);
        }
        public static string jQ()
        {
            return aix[1020] ?? aiy(1020, -1, -1);
        }
        public static string jq()
        {
            return aix[1021] ?? aiy(1021, -1, -1);
        }
        public static string jR()
        {
            return aix[1022] ?? aiy(1022, -1, -1);
        }
        public static string jr()
        {
            return aix[1023] ?? aiy(1023, -1, -1);
        }
        public static string jS()
        {
            return aix[1024] ?? aiy(1024, -1, -1);
        }
        public static string js()
        {
            return aix[1025] ?? aiy(1025, -1, -1);
        }
        public static string jT()
        {
            return aix[1026] ?? aiy(1026, -1, -1);
        }
        public static string jt()
        {
            return aix[1027] ?? aiy(1027, -1, -1);
        }
        public static string jU()
        {
            return aix[1028] ?? aiy(1028, -1, -1);
        }
        public static string ju()
        {
            return aix[1029] ?? aiy(1029, -1, -1);
        }
        public static string jV()
        {
            return aix[1030] ?? aiy(1030, -1, -1);
        }
        public static string jv()
        {
            return aix[1031] ?? aiy(1031, -1, -1);
        }
        public static string jW()
        {
            return aix[1032] ?? aiy(1032, -1, -1);
        }
        public static string jw()
        {
            return aix[1033] ?? aiy(1033, -1, -1);
        }
        public static string jX()
        {
            return aix[1034] ?? aiy(1034, -1, -1);
        }
        public static string jx()
        {
            return aix[1035] ?? aiy(1035, -1, -1);
        }
        public static string jY()
        {
            return aix[1036] ?? aiy(1036, -1, -1);
        }
        public static string jy()
        {
            return aix[1037] ?? aiy(1037, -1, -1);
        }
        public static string jZ()
        {
            return aix[1038] ?? aiy(1038, -1, -1);
        }
        public static string jz()
        {
            return aix[1039] ?? aiy(1039, -1, -1);
        }
        public static string KA()
        {
            return aix[1040] ?? aiy(1040, -1, -1);
        }
        public static string Ka()
        {
            return aix[1041] ?? aiy(1041, -1, -1);
        }
        public static string KB()
        {
            return aix[1042] ?? aiy(1042, -1, -1);
        }
        public static string Kb()
        {
            return aix[1043] ?? aiy(1043, -1, -1);
        }
        public static string KC()
        {
            return aix[1044] ?? aiy(1044, -1, -1);
        }
        public static string Kc()
        {
            return aix[1045] ?? aiy(1045, -1, -1);
        }
        public static string KD()
        {
            return aix[1046] ?? aiy(1046, -1, -1);
        }
        public static string Kd()
        {
            return aix[1047] ?? aiy(1047, -1, -1);
        }
        public static string KE()
        {
            return aix[1048] ?? aiy(1048, -1, -1);
        }
        public static string Ke()
        {
            return aix[1049] ?? aiy(1049, -1, -1);
        }
        public static string KF()
        {
            return aix[1050] ?? aiy(1050, -1, -1);
        }
        public static string Kf()
        {
            return aix[1051] ?? aiy(1051, -1, -1);
        }
        public static string KG()
        {
            return aix[1052] ?? aiy(1052, -1, -1);
        }
        public static string Kg()
        {
            return aix[1053] ?? aiy(1053, -1, -1);
        }
        public static string KH()
        {
            return aix[1054] ?? aiy(1054, -1, -1);
        }
        public static string Kh()
        {
            return aix[1055] ?? aiy(1055, -1, -1);
        }
        public static string KI()
        {
            return aix[1056] ?? aiy(1056, -1, -1);
        }
        public static string Ki()
        {
            return aix[1057] ?? aiy(1057, -1, -1);
        }
        public static string KJ()
        {
            return aix[1058] ?? aiy(1058, -1, -1);
        }
        public static string Kj()
        {
            return aix[1059] ?? aiy(1059, -1, -1);
        }
        public static string KK()
        {
            return aix[1060] ?? aiy(1060, -1, -1);
        }
        public static string Kk()
        {
            return aix[1061] ?? aiy(1061, -1, -1);
        }
        public static string KL()
        {
            return aix[1062] ?? aiy(1062, -1, -1);
        }
        public static string Kl()
        {
            return aix[1063] ?? aiy(1063, -1, -1);
        }
        public static string KM()
        {
            return aix[1064] ?? aiy(1064, -1, -1);
        }
        public static string Km()
        {
            return aix[1065] ?? aiy(1065, -1, -1);
        }
        public static string KN()
        {
            return aix[1066] ?? aiy(1066, -1, -1);
        }
        public static string Kn()
        {
            return aix[1067] ?? aiy(1067, -1, -1);
        }
        public static string KO()
        {
            return aix[1068] ?? aiy(1068, -1, -1);
        }
        public static string Ko()
        {
            return aix[1069] ?? aiy(1069, -1, -1);
        }
        public static string KP()
        {
            return aix[1070] ?? aiy(1070, -1, -1);
        }
        public static string Kp()
        {
            return aix[1071] ?? aiy(1071, -1, -1);
        }
        public static string KQ()
        {
            return aix[1072] ?? aiy(1072, -1, -1);
        }
        public static string Kq()
        {
            return aix[1073] ?? aiy(1073, -1, -1);
        }
        public static string KR()
        {
            return aix[1074] ?? aiy(1074, -1, -1);
        }
        public static string Kr()
        {
            return aix[1075] ?? aiy(1075, -1, -1);
        }
        public static string KS()
        {
            return aix[1076] ?? aiy(1076, -1, -1);
        }
        public static string Ks()
        {
            return aix[1077] ?? aiy(1077, -1, -1);
        }
        public static string KT()
        {
            return aix[1078] ?? aiy(1078, -1, -1);
        }
        public static string Kt()
        {
            return aix[1079] ?? aiy(1079, -1, -1);
        }
        public static string KU()
        {
            return aix[1080] ?? aiy(1080, -1, -1);
        }
        public static string Ku()
        {
            return aix[1081] ?? aiy(1081, -1, -1);
        }
        public static string KV()
        {
            return aix[1082] ?? aiy(1082, -1, -1);
        }
        public static string Kv()
        {
            return aix[1083] ?? aiy(1083, -1, -1);
        }
        public static string KW()
        {
            return aix[1084] ?? aiy(1084, -1, -1);
        }
        public static string Kw()
        {
            return aix[1085] ?? aiy(1085, -1, -1);
        }
        public static string KX()
        {
            return aix[1086] ?? aiy(1086, -1, -1);
        }
        public static string Kx()
        {
            return aix[1087] ?? aiy(1087, -1, -1);
        }
        public static string KY()
        {
            return aix[1088] ?? aiy(1088, -1, -1);
        }
        public static string Ky()
        {
            return aix[1089] ?? aiy(1089, -1, -1);
        }
        public static string KZ()
        {
            return aix[1090] ?? aiy(1090, -1, -1);
        }
        public static string Kz()
        {
            return aix[1091] ?? aiy(1091, -1, -1);
        }
        public static string kA()
        {
            return aix[1092] ?? aiy(1092, -1, -1);
        }
        public static string ka()
        {
            return aix[1093] ?? aiy(1093, -1, -1);
        }
        public static string kB()
        {
            return aix[1094] ?? aiy(1094, -1, -1);
        }
        public static string kb()
        {
            return aix[1095] ?? aiy(1095, -1, -1);
        }
        public static string kC()
        {
            return aix[1096] ?? aiy(1096, -1, -1);
        }
        public static string kc()
        {
            return aix[1097] ?? aiy(1097, -1, -1);
        }
        public static string kD()
        {
            return aix[1098] ?? aiy(1098, -1, -1);
        }
        public static string kd()
        {
            return aix[1099] ?? aiy(1099, -1, -1);
        }
        public static string kE()
        {
            return aix[1100] ?? aiy(1100, -1, -1);
        }
        public static string ke()
        {
            return aix[1101] ?? aiy(1101, -1, -1);
        }
        public static string kF()
        {
            return aix[1102] ?? aiy(1102, -1, -1);
        }
        public static string kf()
        {
            return aix[1103] ?? aiy(1103, -1, -1);
        }
        public static string kG()
        {
            return aix[1104] ?? aiy(1104, -1, -1);
        }
        public static string kg()
        {
            return aix[1105] ?? aiy(1105, -1, -1);
        }
        public static string kH()
        {
            return aix[1106] ?? aiy(1106, -1, -1);
        }
        public static string kh()
        {
            return aix[1107] ?? aiy(1107, -1, -1);
        }
        public static string kI()
        {
            return aix[1108] ?? aiy(1108, -1, -1);
        }
        public static string ki()
        {
            return aix[1109] ?? aiy(1109, -1, -1);
        }
        public static string kJ()
        {
            return aix[1110] ?? aiy(1110, -1, -1);
        }
        public static string kj()
        {
            return aix[1111] ?? aiy(1111, -1, -1);
        }
        public static string kK()
        {
            return aix[1112] ?? aiy(1112, -1, -1);
        }
        public static string kk()
        {
            return aix[1113] ?? aiy(1113, -1, -1);
        }
        public static string kL()
        {
            return aix[1114] ?? aiy(1114, -1, -1);
        }
        public static string kl()
        {
            return aix[1115] ?? aiy(1115, -1, -1);
        }
        public static string kM()
        {
            return aix[1116] ?? aiy(1116, -1, -1);
        }
        public static string km()
        {
            return aix[1117] ?? aiy(1117, -1, -1);
        }
        public static string kN()
        {
            return aix[1118] ?? aiy(1118, -1, -1);
        }
        public static string kn()
        {
            return aix[1119] ?? aiy(1119, -1, -1);
        }
        public static string kO()
        {
            return aix[1120] ?? aiy(1120, -1, -1);
        }
        public static string ko()
        {
            return aix[1121] ?? aiy(1121, -1, -1);
        }
        public static string kP()
        {
            return aix[1122] ?? aiy(1122, -1, -1);
        }
        public static string kp()
        {
            return aix[1123] ?? aiy(1123, -1, -1);
        }
        public static string kQ()
        {
            return aix[1124] ?? aiy(1124, -1, -1);
        }
        public static string kq()
        {
            return aix[1125] ?? aiy(1125, -1, -1);
        }
        public static string kR()
        {
            return aix[1126] ?? aiy(1126, -1, -1);
        }
        public static string kr()
        {
            return aix[1127] ?? aiy(1127, -1, -1);
        }
        public static string kS()
        {
            return aix[1128] ?? aiy(1128, -1, -1);
        }
        public static string ks()
        {
            return aix[1129] ?? aiy(1129, -1, -1);
        }
        public static string kT()
        {
            return aix[1130] ?? aiy(1130, -1, -1);
        }
        public static string kt()
        {
            return aix[1131] ?? aiy(1131, -1, -1);
        }
        public static string kU()
        {
            return aix[1132] ?? aiy(1132, -1, -1);
        }
        public static string ku()
        {
            return aix[1133] ?? aiy(1133, -1, -1);
        }
        public static string kV()
        {
            return aix[1134] ?? aiy(1134, -1, -1);
        }
        public static string kv()
        {
            return aix[1135] ?? aiy(1135, -1, -1);
        }
        public static string kW()
        {
            return aix[1136] ?? aiy(1136, -1, -1);
        }
        public static string kw()
        {
            return aix[1137] ?? aiy(1137, -1, -1);
        }
    }
}
