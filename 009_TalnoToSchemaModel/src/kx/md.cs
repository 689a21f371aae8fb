/*
 * Serves a fixed table of 365 strings from one shared UTF-8 byte buffer, decoding each string on
 * first use and caching it. Each public accessor is tied to one slot index and one byte range. On
 * each call it returns the string already in aix for that slot if the slot is non-null. Otherwise
 * it passes the index, offset and length to aiy, which decodes that range of aiw, stores the
 * result in the slot and returns it. Both static arrays are shared state that must be assigned
 * before any accessor runs: aiw must hold at least 7328 bytes and aix at least 365 slots, since
 * the ranges run end to end in slot order from byte 0 to byte 7328.
 */
namespace kx
{
    [global::System.Runtime.InteropServices.StructLayout(
        global::System.Runtime.InteropServices.LayoutKind.Auto,
        CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    internal partial class md
    {
        /// <summary>
        /// Packed UTF-8 bytes for every slot; only aiy reads them. The ranges lie back to back in
        /// index order, with no gaps or overlaps, ending with dA's 5 bytes at 7323, so the buffer
        /// must be at least 7323 + 5 = 7328 bytes long. With a shorter buffer, the first accessor
        /// whose range runs past the end throws ArgumentOutOfRangeException from GetString.
        /// Changing the contents after a slot is cached does not refresh that slot, because its
        /// accessor never reads the buffer again once the slot is filled.
        /// </summary>
        internal static byte[] aiw;
        /// <summary>
        /// Cache of decoded strings, one slot per accessor, indexed 0 through 364, so it needs at
        /// least 365 elements. A null slot means the string is not yet decoded, and setting a slot
        /// back to null forces a fresh decode on the next call. Any non-null value is returned as
        /// is, so a string written into a slot directly replaces what the bytes would decode to.
        /// Concurrent first calls for one slot may each decode and store. Both store equal text,
        /// and the last write wins.
        /// </summary>
        internal static string[] aix;

        /// <summary>
        /// Decodes length bytes of aiw starting at offset, stores the string in aix[index] and
        /// returns it, so later calls for that index stop at the accessor's null check. length
        /// counts bytes, not characters, so a range holding multi-byte UTF-8 sequences yields fewer
        /// chars than its length. The method checks no bounds itself. GetString throws
        /// ArgumentNullException for a null aiw and ArgumentOutOfRangeException when offset +
        /// length runs past its end. The array store throws if index is outside aix. In either case
        /// the slot stays empty and the next call tries again.
        /// </summary>
        private static string aiy(int index, int offset, int length)
        {
            string value = global::System.Text.Encoding.UTF8.GetString(aiw, offset, length);
            // Storing the result is what lets each accessor's ?? return early later. Without it
            // every call would decode again, giving equal text as a new string instance each time.
            aix[index] = value;
            return value;
        }
        /// <summary>
        /// Slot 0 covers bytes 0 to 22 (offset 0, length 23). Only the first call, or a call after
        /// the slot is reset to null, reaches aiy.
        /// </summary>
        public static string A()
        {
            return aix[0] ?? aiy(0, 0, 23);
        }
        /// <summary>
        /// C# is case sensitive, so a() and A() are separate accessors. a() reads slot 1, bytes 23
        /// to 44, starting exactly where A()'s 0 + 23 ends.
        /// </summary>
        public static string a()
        {
            return aix[1] ?? aiy(1, 23, 22);
        }
        /// <summary>
        /// Slot 2 starts at offset 45 = 23 + 22 from a() and is 9 bytes long. Every offset is an
        /// absolute number, so changing any length above means editing this offset and each later
        /// one by the same amount.
        /// </summary>
        public static string B()
        {
            return aix[2] ?? aiy(2, 45, 9);
        }
        /// <summary>
        /// Slot 3 starts at 54 = 45 + 9 and is 4 bytes long, so it covers bytes 54 to 57.
        /// </summary>
        public static string b()
        {
            return aix[3] ?? aiy(3, 54, 4);
        }
        /// <summary>
        /// Slot 4 spans only byte 58. It decodes to one ASCII character if that byte is below 0x80;
        /// otherwise UTF8's default fallback gives the replacement character.
        /// </summary>
        public static string C()
        {
            return aix[4] ?? aiy(4, 58, 1);
        }
        /// <summary>
        /// Slot 5 covers bytes 59 to 62, right after C()'s single byte at 58.
        /// </summary>
        public static string c()
        {
            return aix[5] ?? aiy(5, 59, 4);
        }
        public static string D()
        {
            return aix[6] ?? aiy(6, 63, 22);
        }
        /// <summary>
        /// Slot 7 starts at 85 = 63 + 22 from D() and runs 17 bytes, ending at byte 101.
        /// </summary>
        public static string d()
        {
            return aix[7] ?? aiy(7, 85, 17);
        }
        public static string E()
        {
            return aix[8] ?? aiy(8, 102, 16);
        }
        public static string e()
        {
            return aix[9] ?? aiy(9, 118, 4);
        }
        /// <summary>
        /// F() and f() hold 42 and 148 bytes, from 122 and from 164 = 122 + 42. f()'s range ends at
        /// 312, where G() begins.
        /// </summary>
        public static string F()
        {
            return aix[10] ?? aiy(10, 122, 42);
        }
        public static string f()
        {
            return aix[11] ?? aiy(11, 164, 148);
        }
        /// <summary>
        /// Slots 12 to 14 are short ranges of 1, 2 and 5 bytes placed back to back at 312 (= 164 +
        /// 148), 313 and 315.
        /// </summary>
        public static string G()
        {
            return aix[12] ?? aiy(12, 312, 1);
        }
        public static string g()
        {
            return aix[13] ?? aiy(13, 313, 2);
        }
        public static string H()
        {
            return aix[14] ?? aiy(14, 315, 5);
        }
        public static string h()
        {
            return aix[15] ?? aiy(15, 320, 16);
        }
        public static string I()
        {
            return aix[16] ?? aiy(16, 336, 20);
        }
        public static string i()
        {
            return aix[17] ?? aiy(17, 356, 23);
        }
        public static string J()
        {
            return aix[18] ?? aiy(18, 379, 5);
        }
        public static string j()
        {
            return aix[19] ?? aiy(19, 384, 21);
        }
        /// <summary>
        /// Slot 20 starts at 405 = 384 + 21 from j() and is 8 bytes long.
        /// </summary>
        public static string K()
        {
            return aix[20] ?? aiy(20, 405, 8);
        }
        public static string k()
        {
            return aix[21] ?? aiy(21, 413, 15);
        }
        public static string L()
        {
            return aix[22] ?? aiy(22, 428, 5);
        }
        public static string l()
        {
            return aix[23] ?? aiy(23, 433, 12);
        }
        /// <summary>
        /// Slot 24 is 2 bytes at 445, so it decodes to two ASCII characters or to one two-byte
        /// UTF-8 character.
        /// </summary>
        public static string M()
        {
            return aix[24] ?? aiy(24, 445, 2);
        }
        public static string m()
        {
            return aix[25] ?? aiy(25, 447, 42);
        }
        public static string N()
        {
            return aix[26] ?? aiy(26, 489, 40);
        }
        public static string n()
        {
            return aix[27] ?? aiy(27, 529, 5);
        }
        public static string O()
        {
            return aix[28] ?? aiy(28, 534, 7);
        }
        public static string o()
        {
            return aix[29] ?? aiy(29, 541, 2);
        }
        public static string P()
        {
            return aix[30] ?? aiy(30, 543, 15);
        }
        public static string p()
        {
            return aix[31] ?? aiy(31, 558, 3);
        }
        /// <summary>
        /// Slot 32 starts at 561 = 558 + 3 from p() and runs 37 bytes, to byte 597.
        /// </summary>
        public static string Q()
        {
            return aix[32] ?? aiy(32, 561, 37);
        }
        public static string q()
        {
            return aix[33] ?? aiy(33, 598, 5);
        }
        public static string R()
        {
            return aix[34] ?? aiy(34, 603, 34);
        }
        public static string r()
        {
            return aix[35] ?? aiy(35, 637, 7);
        }
        public static string S()
        {
            return aix[36] ?? aiy(36, 644, 7);
        }
        public static string s()
        {
            return aix[37] ?? aiy(37, 651, 31);
        }
        public static string T()
        {
            return aix[38] ?? aiy(38, 682, 40);
        }
        public static string t()
        {
            return aix[39] ?? aiy(39, 722, 3);
        }
        public static string U()
        {
            return aix[40] ?? aiy(40, 725, 7);
        }
        /// <summary>
        /// u() through x() are seven 4-byte ranges in slots 41 to 47, at 732, 736, 740, 744, 748,
        /// 752 and 756. Each offset is the previous one plus 4.
        /// </summary>
        public static string u()
        {
            return aix[41] ?? aiy(41, 732, 4);
        }
        public static string V()
        {
            return aix[42] ?? aiy(42, 736, 4);
        }
        public static string v()
        {
            return aix[43] ?? aiy(43, 740, 4);
        }
        public static string W()
        {
            return aix[44] ?? aiy(44, 744, 4);
        }
        public static string w()
        {
            return aix[45] ?? aiy(45, 748, 4);
        }
        public static string X()
        {
            return aix[46] ?? aiy(46, 752, 4);
        }
        public static string x()
        {
            return aix[47] ?? aiy(47, 756, 4);
        }
        /// <summary>
        /// Slot 48 starts at 760 = 756 + 4, right after that run of 4-byte ranges, and is 7 bytes
        /// long.
        /// </summary>
        public static string Y()
        {
            return aix[48] ?? aiy(48, 760, 7);
        }
        public static string y()
        {
            return aix[49] ?? aiy(49, 767, 15);
        }
        public static string Z()
        {
            return aix[50] ?? aiy(50, 782, 11);
        }
        public static string z()
        {
            return aix[51] ?? aiy(51, 793, 22);
        }
        public static string aA()
        {
            return aix[52] ?? aiy(52, 815, 16);
        }
        public static string aa()
        {
            return aix[53] ?? aiy(53, 831, 1);
        }
        /// <summary>
        /// Slot 54 starts at 832 = 831 + 1 from aa()'s single byte and is 5 bytes long.
        /// </summary>
        public static string aB()
        {
            return aix[54] ?? aiy(54, 832, 5);
        }
        public static string ab()
        {
            return aix[55] ?? aiy(55, 837, 3);
        }
        public static string aC()
        {
            return aix[56] ?? aiy(56, 840, 1);
        }
        public static string ac()
        {
            return aix[57] ?? aiy(57, 841, 12);
        }
        public static string aD()
        {
            return aix[58] ?? aiy(58, 853, 7);
        }
        public static string ad()
        {
            return aix[59] ?? aiy(59, 860, 1);
        }
        public static string aE()
        {
            return aix[60] ?? aiy(60, 861, 6);
        }
        public static string ae()
        {
            return aix[61] ?? aiy(61, 867, 6);
        }
        public static string aF()
        {
            return aix[62] ?? aiy(62, 873, 4);
        }
        public static string af()
        {
            return aix[63] ?? aiy(63, 877, 7);
        }
        public static string aG()
        {
            return aix[64] ?? aiy(64, 884, 8);
        }
        public static string ag()
        {
            return aix[65] ?? aiy(65, 892, 11);
        }
        public static string aH()
        {
            return aix[66] ?? aiy(66, 903, 8);
        }
        public static string ah()
        {
            return aix[67] ?? aiy(67, 911, 9);
        }
        /// <summary>
        /// Slot 68 covers 24 bytes from 920 and ends at 944, where ai() starts.
        /// </summary>
        public static string aI()
        {
            return aix[68] ?? aiy(68, 920, 24);
        }
        public static string ai()
        {
            return aix[69] ?? aiy(69, 944, 11);
        }
        public static string aJ()
        {
            return aix[70] ?? aiy(70, 955, 1);
        }
        public static string aj()
        {
            return aix[71] ?? aiy(71, 956, 23);
        }
        public static string aK()
        {
            return aix[72] ?? aiy(72, 979, 19);
        }
        public static string ak()
        {
            return aix[73] ?? aiy(73, 998, 16);
        }
        public static string aL()
        {
            return aix[74] ?? aiy(74, 1014, 15);
        }
        public static string al()
        {
            return aix[75] ?? aiy(75, 1029, 13);
        }
        public static string aM()
        {
            return aix[76] ?? aiy(76, 1042, 18);
        }
        public static string am()
        {
            return aix[77] ?? aiy(77, 1060, 20);
        }
        /// <summary>
        /// Slot 78 starts at 1080 = 1060 + 20 from am() and is 19 bytes long.
        /// </summary>
        public static string aN()
        {
            return aix[78] ?? aiy(78, 1080, 19);
        }
        public static string an()
        {
            return aix[79] ?? aiy(79, 1099, 13);
        }
        public static string aO()
        {
            return aix[80] ?? aiy(80, 1112, 17);
        }
        public static string ao()
        {
            return aix[81] ?? aiy(81, 1129, 19);
        }
        public static string aP()
        {
            return aix[82] ?? aiy(82, 1148, 13);
        }
        public static string ap()
        {
            return aix[83] ?? aiy(83, 1161, 17);
        }
        public static string aQ()
        {
            return aix[84] ?? aiy(84, 1178, 9);
        }
        public static string aq()
        {
            return aix[85] ?? aiy(85, 1187, 11);
        }
        public static string aR()
        {
            return aix[86] ?? aiy(86, 1198, 4);
        }
        public static string ar()
        {
            return aix[87] ?? aiy(87, 1202, 1);
        }
        public static string aS()
        {
            return aix[88] ?? aiy(88, 1203, 18);
        }
        /// <summary>
        /// The @ prefix lets the keyword as serve as a method name, and callers must also write
        /// md.@as(). It reads slot 89, bytes 1221 to 1234.
        /// </summary>
        public static string @as()
        {
            return aix[89] ?? aiy(89, 1221, 14);
        }
        public static string aT()
        {
            return aix[90] ?? aiy(90, 1235, 7);
        }
        public static string at()
        {
            return aix[91] ?? aiy(91, 1242, 1);
        }
        public static string aU()
        {
            return aix[92] ?? aiy(92, 1243, 7);
        }
        public static string au()
        {
            return aix[93] ?? aiy(93, 1250, 9);
        }
        public static string aV()
        {
            return aix[94] ?? aiy(94, 1259, 10);
        }
        /// <summary>
        /// Slot 95 starts at 1269 = 1259 + 10 from aV() and runs 18 bytes, to 1286.
        /// </summary>
        public static string av()
        {
            return aix[95] ?? aiy(95, 1269, 18);
        }
        public static string aW()
        {
            return aix[96] ?? aiy(96, 1287, 12);
        }
        public static string aw()
        {
            return aix[97] ?? aiy(97, 1299, 12);
        }
        public static string aX()
        {
            return aix[98] ?? aiy(98, 1311, 16);
        }
        public static string ax()
        {
            return aix[99] ?? aiy(99, 1327, 16);
        }
        public static string aY()
        {
            return aix[100] ?? aiy(100, 1343, 3);
        }
        /// <summary>
        /// Slot 101 reads 106 bytes from 1346 = 1343 + 3 and ends at 1452, where aZ() starts.
        /// </summary>
        public static string ay()
        {
            return aix[101] ?? aiy(101, 1346, 106);
        }
        public static string aZ()
        {
            return aix[102] ?? aiy(102, 1452, 10);
        }
        public static string az()
        {
            return aix[103] ?? aiy(103, 1462, 6);
        }
        /// <summary>
        /// The index keeps rising by one per declaration as the names continue their
        /// upper-then-lower pattern. BA() is slot 104: 5 bytes at 1468 = 1462 + 6.
        /// </summary>
        public static string BA()
        {
            return aix[104] ?? aiy(104, 1468, 5);
        }
        public static string Ba()
        {
            return aix[105] ?? aiy(105, 1473, 7);
        }
        public static string BB()
        {
            return aix[106] ?? aiy(106, 1480, 10);
        }
        public static string Bb()
        {
            return aix[107] ?? aiy(107, 1490, 6);
        }
        public static string BC()
        {
            return aix[108] ?? aiy(108, 1496, 5);
        }
        public static string Bc()
        {
            return aix[109] ?? aiy(109, 1501, 10);
        }
        /// <summary>
        /// Slots 110 to 113 are long ranges of 69, 125, 103 and 61 bytes starting at 1511. Together
        /// they span 358 bytes and end at 1869.
        /// </summary>
        public static string BD()
        {
            return aix[110] ?? aiy(110, 1511, 69);
        }
        public static string Bd()
        {
            return aix[111] ?? aiy(111, 1580, 125);
        }
        public static string BE()
        {
            return aix[112] ?? aiy(112, 1705, 103);
        }
        public static string Be()
        {
            return aix[113] ?? aiy(113, 1808, 61);
        }
        public static string BF()
        {
            return aix[114] ?? aiy(114, 1869, 2);
        }
        public static string Bf()
        {
            return aix[115] ?? aiy(115, 1871, 62);
        }
        public static string BG()
        {
            return aix[116] ?? aiy(116, 1933, 84);
        }
        /// <summary>
        /// Slot 117 holds 124 bytes starting at 2017 = 1933 + 84 from BG().
        /// </summary>
        public static string Bg()
        {
            return aix[117] ?? aiy(117, 2017, 124);
        }
        public static string BH()
        {
            return aix[118] ?? aiy(118, 2141, 63);
        }
        public static string Bh()
        {
            return aix[119] ?? aiy(119, 2204, 24);
        }
        public static string BI()
        {
            return aix[120] ?? aiy(120, 2228, 9);
        }
        public static string Bi()
        {
            return aix[121] ?? aiy(121, 2237, 14);
        }
        public static string BJ()
        {
            return aix[122] ?? aiy(122, 2251, 26);
        }
        public static string Bj()
        {
            return aix[123] ?? aiy(123, 2277, 58);
        }
        public static string BK()
        {
            return aix[124] ?? aiy(124, 2335, 12);
        }
        public static string Bk()
        {
            return aix[125] ?? aiy(125, 2347, 14);
        }
        public static string BL()
        {
            return aix[126] ?? aiy(126, 2361, 17);
        }
        public static string Bl()
        {
            return aix[127] ?? aiy(127, 2378, 47);
        }
        public static string BM()
        {
            return aix[128] ?? aiy(128, 2425, 12);
        }
        public static string Bm()
        {
            return aix[129] ?? aiy(129, 2437, 23);
        }
        public static string BN()
        {
            return aix[130] ?? aiy(130, 2460, 11);
        }
        public static string Bn()
        {
            return aix[131] ?? aiy(131, 2471, 14);
        }
        /// <summary>
        /// BO() and Bo() take 95 and 88 bytes, from 2485 and from 2580 = 2485 + 95.
        /// </summary>
        public static string BO()
        {
            return aix[132] ?? aiy(132, 2485, 95);
        }
        public static string Bo()
        {
            return aix[133] ?? aiy(133, 2580, 88);
        }
        public static string BP()
        {
            return aix[134] ?? aiy(134, 2668, 2);
        }
        public static string Bp()
        {
            return aix[135] ?? aiy(135, 2670, 101);
        }
        /// <summary>
        /// BQ() and Bq() take 99 and 96 bytes, from 2771 = 2670 + 101 and from 2870.
        /// </summary>
        public static string BQ()
        {
            return aix[136] ?? aiy(136, 2771, 99);
        }
        public static string Bq()
        {
            return aix[137] ?? aiy(137, 2870, 96);
        }
        public static string BR()
        {
            return aix[138] ?? aiy(138, 2966, 57);
        }
        public static string Br()
        {
            return aix[139] ?? aiy(139, 3023, 51);
        }
        public static string BS()
        {
            return aix[140] ?? aiy(140, 3074, 69);
        }
        /// <summary>
        /// Slot 141 is the longest range in the table, 178 bytes from 3143 to 3320. aiy decodes it
        /// in one GetString call like any other, and its char count can be below 178 if it holds
        /// multi-byte sequences.
        /// </summary>
        public static string Bs()
        {
            return aix[141] ?? aiy(141, 3143, 178);
        }
        public static string BT()
        {
            return aix[142] ?? aiy(142, 3321, 101);
        }
        public static string Bt()
        {
            return aix[143] ?? aiy(143, 3422, 99);
        }
        /// <summary>
        /// Offset 3521 = 3422 + 99 from Bt(). This 1-byte range sits between longer ones, so a
        /// length change in Bt() would shift it and every later offset.
        /// </summary>
        public static string BU()
        {
            return aix[144] ?? aiy(144, 3521, 1);
        }
        public static string Bu()
        {
            return aix[145] ?? aiy(145, 3522, 5);
        }
        public static string BV()
        {
            return aix[146] ?? aiy(146, 3527, 12);
        }
        public static string Bv()
        {
            return aix[147] ?? aiy(147, 3539, 3);
        }
        public static string BW()
        {
            return aix[148] ?? aiy(148, 3542, 6);
        }
        public static string Bw()
        {
            return aix[149] ?? aiy(149, 3548, 8);
        }
        public static string BX()
        {
            return aix[150] ?? aiy(150, 3556, 7);
        }
        public static string Bx()
        {
            return aix[151] ?? aiy(151, 3563, 3);
        }
        /// <summary>
        /// Slot 152 starts at 3566 = 3563 + 3 from Bx() and runs 22 bytes.
        /// </summary>
        public static string BY()
        {
            return aix[152] ?? aiy(152, 3566, 22);
        }
        public static string By()
        {
            return aix[153] ?? aiy(153, 3588, 5);
        }
        public static string BZ()
        {
            return aix[154] ?? aiy(154, 3593, 10);
        }
        public static string Bz()
        {
            return aix[155] ?? aiy(155, 3603, 5);
        }
        /// <summary>
        /// bA(), ba() and bB() read three 4-byte ranges at 3608, 3612 and 3616. bb() then starts at
        /// 3620 with 8 bytes.
        /// </summary>
        public static string bA()
        {
            return aix[156] ?? aiy(156, 3608, 4);
        }
        public static string ba()
        {
            return aix[157] ?? aiy(157, 3612, 4);
        }
        public static string bB()
        {
            return aix[158] ?? aiy(158, 3616, 4);
        }
        public static string bb()
        {
            return aix[159] ?? aiy(159, 3620, 8);
        }
        public static string bC()
        {
            return aix[160] ?? aiy(160, 3628, 9);
        }
        public static string bc()
        {
            return aix[161] ?? aiy(161, 3637, 14);
        }
        public static string bD()
        {
            return aix[162] ?? aiy(162, 3651, 13);
        }
        public static string bd()
        {
            return aix[163] ?? aiy(163, 3664, 4);
        }
        public static string bE()
        {
            return aix[164] ?? aiy(164, 3668, 7);
        }
        public static string be()
        {
            return aix[165] ?? aiy(165, 3675, 28);
        }
        public static string bF()
        {
            return aix[166] ?? aiy(166, 3703, 5);
        }
        public static string bf()
        {
            return aix[167] ?? aiy(167, 3708, 8);
        }
        public static string bG()
        {
            return aix[168] ?? aiy(168, 3716, 5);
        }
        public static string bg()
        {
            return aix[169] ?? aiy(169, 3721, 29);
        }
        /// <summary>
        /// Slot 170 starts at 3750 = 3721 + 29 from bg() and is 6 bytes long.
        /// </summary>
        public static string bH()
        {
            return aix[170] ?? aiy(170, 3750, 6);
        }
        public static string bh()
        {
            return aix[171] ?? aiy(171, 3756, 9);
        }
        public static string bI()
        {
            return aix[172] ?? aiy(172, 3765, 5);
        }
        public static string bi()
        {
            return aix[173] ?? aiy(173, 3770, 30);
        }
        public static string bJ()
        {
            return aix[174] ?? aiy(174, 3800, 16);
        }
        public static string bj()
        {
            return aix[175] ?? aiy(175, 3816, 3);
        }
        public static string bK()
        {
            return aix[176] ?? aiy(176, 3819, 11);
        }
        public static string bk()
        {
            return aix[177] ?? aiy(177, 3830, 11);
        }
        public static string bL()
        {
            return aix[178] ?? aiy(178, 3841, 9);
        }
        public static string bl()
        {
            return aix[179] ?? aiy(179, 3850, 8);
        }
        public static string bM()
        {
            return aix[180] ?? aiy(180, 3858, 10);
        }
        public static string bm()
        {
            return aix[181] ?? aiy(181, 3868, 42);
        }
        public static string bN()
        {
            return aix[182] ?? aiy(182, 3910, 9);
        }
        public static string bn()
        {
            return aix[183] ?? aiy(183, 3919, 22);
        }
        /// <summary>
        /// Slot 184 holds 55 bytes from 3941 = 3919 + 22 from bn().
        /// </summary>
        public static string bO()
        {
            return aix[184] ?? aiy(184, 3941, 55);
        }
        public static string bo()
        {
            return aix[185] ?? aiy(185, 3996, 6);
        }
        public static string bP()
        {
            return aix[186] ?? aiy(186, 4002, 8);
        }
        public static string bp()
        {
            return aix[187] ?? aiy(187, 4010, 7);
        }
        public static string bQ()
        {
            return aix[188] ?? aiy(188, 4017, 7);
        }
        public static string bq()
        {
            return aix[189] ?? aiy(189, 4024, 7);
        }
        public static string bR()
        {
            return aix[190] ?? aiy(190, 4031, 8);
        }
        public static string br()
        {
            return aix[191] ?? aiy(191, 4039, 5);
        }
        public static string bS()
        {
            return aix[192] ?? aiy(192, 4044, 5);
        }
        public static string bs()
        {
            return aix[193] ?? aiy(193, 4049, 6);
        }
        public static string bT()
        {
            return aix[194] ?? aiy(194, 4055, 7);
        }
        public static string bt()
        {
            return aix[195] ?? aiy(195, 4062, 4);
        }
        public static string bU()
        {
            return aix[196] ?? aiy(196, 4066, 8);
        }
        public static string bu()
        {
            return aix[197] ?? aiy(197, 4074, 9);
        }
        public static string bV()
        {
            return aix[198] ?? aiy(198, 4083, 4);
        }
        public static string bv()
        {
            return aix[199] ?? aiy(199, 4087, 7);
        }
        /// <summary>
        /// Slot 200 starts at 4094 = 4087 + 7 and is 16 bytes long. No accessor checks its range
        /// against what the bytes hold, so a wrong offset shows up only as wrong text, unless the
        /// range passes the end of the buffer.
        /// </summary>
        public static string bW()
        {
            return aix[200] ?? aiy(200, 4094, 16);
        }
        public static string bw()
        {
            return aix[201] ?? aiy(201, 4110, 7);
        }
        public static string bX()
        {
            return aix[202] ?? aiy(202, 4117, 5);
        }
        public static string bx()
        {
            return aix[203] ?? aiy(203, 4122, 6);
        }
        public static string bY()
        {
            return aix[204] ?? aiy(204, 4128, 11);
        }
        public static string by()
        {
            return aix[205] ?? aiy(205, 4139, 8);
        }
        public static string bZ()
        {
            return aix[206] ?? aiy(206, 4147, 4);
        }
        public static string bz()
        {
            return aix[207] ?? aiy(207, 4151, 4);
        }
        /// <summary>
        /// Slot 208 follows bZ() and bz(), 4 bytes each at 4147 and 4151, and spans 61 bytes from
        /// 4155 = 4151 + 4.
        /// </summary>
        public static string CA()
        {
            return aix[208] ?? aiy(208, 4155, 61);
        }
        public static string Ca()
        {
            return aix[209] ?? aiy(209, 4216, 5);
        }
        public static string CB()
        {
            return aix[210] ?? aiy(210, 4221, 4);
        }
        public static string Cb()
        {
            return aix[211] ?? aiy(211, 4225, 4);
        }
        public static string CC()
        {
            return aix[212] ?? aiy(212, 4229, 7);
        }
        public static string Cc()
        {
            return aix[213] ?? aiy(213, 4236, 6);
        }
        public static string CD()
        {
            return aix[214] ?? aiy(214, 4242, 6);
        }
        public static string Cd()
        {
            return aix[215] ?? aiy(215, 4248, 12);
        }
        public static string CE()
        {
            return aix[216] ?? aiy(216, 4260, 13);
        }
        public static string Ce()
        {
            return aix[217] ?? aiy(217, 4273, 8);
        }
        public static string CF()
        {
            return aix[218] ?? aiy(218, 4281, 9);
        }
        public static string Cf()
        {
            return aix[219] ?? aiy(219, 4290, 5);
        }
        public static string CG()
        {
            return aix[220] ?? aiy(220, 4295, 3);
        }
        public static string Cg()
        {
            return aix[221] ?? aiy(221, 4298, 24);
        }
        /// <summary>
        /// Slot 222 starts at 4322 = 4298 + 24 from Cg() and runs 30 bytes, to 4351.
        /// </summary>
        public static string CH()
        {
            return aix[222] ?? aiy(222, 4322, 30);
        }
        public static string Ch()
        {
            return aix[223] ?? aiy(223, 4352, 22);
        }
        public static string CI()
        {
            return aix[224] ?? aiy(224, 4374, 22);
        }
        public static string Ci()
        {
            return aix[225] ?? aiy(225, 4396, 5);
        }
        public static string CJ()
        {
            return aix[226] ?? aiy(226, 4401, 7);
        }
        public static string Cj()
        {
            return aix[227] ?? aiy(227, 4408, 4);
        }
        public static string CK()
        {
            return aix[228] ?? aiy(228, 4412, 29);
        }
        public static string Ck()
        {
            return aix[229] ?? aiy(229, 4441, 32);
        }
        public static string CL()
        {
            return aix[230] ?? aiy(230, 4473, 9);
        }
        public static string Cl()
        {
            return aix[231] ?? aiy(231, 4482, 6);
        }
        public static string CM()
        {
            return aix[232] ?? aiy(232, 4488, 8);
        }
        public static string Cm()
        {
            return aix[233] ?? aiy(233, 4496, 58);
        }
        public static string CN()
        {
            return aix[234] ?? aiy(234, 4554, 10);
        }
        public static string Cn()
        {
            return aix[235] ?? aiy(235, 4564, 8);
        }
        public static string CO()
        {
            return aix[236] ?? aiy(236, 4572, 8);
        }
        public static string Co()
        {
            return aix[237] ?? aiy(237, 4580, 4);
        }
        public static string CP()
        {
            return aix[238] ?? aiy(238, 4584, 10);
        }
        public static string Cp()
        {
            return aix[239] ?? aiy(239, 4594, 8);
        }
        public static string CQ()
        {
            return aix[240] ?? aiy(240, 4602, 4);
        }
        public static string Cq()
        {
            return aix[241] ?? aiy(241, 4606, 4);
        }
        public static string CR()
        {
            return aix[242] ?? aiy(242, 4610, 3);
        }
        public static string Cr()
        {
            return aix[243] ?? aiy(243, 4613, 5);
        }
        public static string CS()
        {
            return aix[244] ?? aiy(244, 4618, 8);
        }
        public static string Cs()
        {
            return aix[245] ?? aiy(245, 4626, 7);
        }
        public static string CT()
        {
            return aix[246] ?? aiy(246, 4633, 6);
        }
        public static string Ct()
        {
            return aix[247] ?? aiy(247, 4639, 7);
        }
        /// <summary>
        /// Slot 248 covers 7 bytes at 4646 = 4639 + 7 from Ct().
        /// </summary>
        public static string CU()
        {
            return aix[248] ?? aiy(248, 4646, 7);
        }
        public static string Cu()
        {
            return aix[249] ?? aiy(249, 4653, 12);
        }
        public static string CV()
        {
            return aix[250] ?? aiy(250, 4665, 9);
        }
        public static string Cv()
        {
            return aix[251] ?? aiy(251, 4674, 12);
        }
        public static string CW()
        {
            return aix[252] ?? aiy(252, 4686, 5);
        }
        public static string Cw()
        {
            return aix[253] ?? aiy(253, 4691, 18);
        }
        public static string CX()
        {
            return aix[254] ?? aiy(254, 4709, 10);
        }
        public static string Cx()
        {
            return aix[255] ?? aiy(255, 4719, 29);
        }
        public static string CY()
        {
            return aix[256] ?? aiy(256, 4748, 18);
        }
        public static string Cy()
        {
            return aix[257] ?? aiy(257, 4766, 15);
        }
        public static string CZ()
        {
            return aix[258] ?? aiy(258, 4781, 8);
        }
        public static string Cz()
        {
            return aix[259] ?? aiy(259, 4789, 17);
        }
        public static string cA()
        {
            return aix[260] ?? aiy(260, 4806, 13);
        }
        /// <summary>
        /// ca(), cB() and cb() take 2, 1 and 2 bytes at 4819, 4821 and 4822. Each accessor carries
        /// its own absolute offset, so an off-by-one here would make neighbouring ranges overlap
        /// rather than shift the ones after it.
        /// </summary>
        public static string ca()
        {
            return aix[261] ?? aiy(261, 4819, 2);
        }
        public static string cB()
        {
            return aix[262] ?? aiy(262, 4821, 1);
        }
        public static string cb()
        {
            return aix[263] ?? aiy(263, 4822, 2);
        }
        public static string cC()
        {
            return aix[264] ?? aiy(264, 4824, 5);
        }
        public static string cc()
        {
            return aix[265] ?? aiy(265, 4829, 23);
        }
        public static string cD()
        {
            return aix[266] ?? aiy(266, 4852, 5);
        }
        public static string cd()
        {
            return aix[267] ?? aiy(267, 4857, 30);
        }
        /// <summary>
        /// Slot 268 starts at 4887 = 4857 + 30 from cd() and holds 38 bytes.
        /// </summary>
        public static string cE()
        {
            return aix[268] ?? aiy(268, 4887, 38);
        }
        public static string ce()
        {
            return aix[269] ?? aiy(269, 4925, 5);
        }
        public static string cF()
        {
            return aix[270] ?? aiy(270, 4930, 36);
        }
        public static string cf()
        {
            return aix[271] ?? aiy(271, 4966, 5);
        }
        public static string cG()
        {
            return aix[272] ?? aiy(272, 4971, 21);
        }
        public static string cg()
        {
            return aix[273] ?? aiy(273, 4992, 17);
        }
        public static string cH()
        {
            return aix[274] ?? aiy(274, 5009, 17);
        }
        public static string ch()
        {
            return aix[275] ?? aiy(275, 5026, 5);
        }
        public static string cI()
        {
            return aix[276] ?? aiy(276, 5031, 16);
        }
        public static string ci()
        {
            return aix[277] ?? aiy(277, 5047, 5);
        }
        public static string cJ()
        {
            return aix[278] ?? aiy(278, 5052, 56);
        }
        public static string cj()
        {
            return aix[279] ?? aiy(279, 5108, 5);
        }
        public static string cK()
        {
            return aix[280] ?? aiy(280, 5113, 21);
        }
        public static string ck()
        {
            return aix[281] ?? aiy(281, 5134, 20);
        }
        public static string cL()
        {
            return aix[282] ?? aiy(282, 5154, 30);
        }
        public static string cl()
        {
            return aix[283] ?? aiy(283, 5184, 5);
        }
        public static string cM()
        {
            return aix[284] ?? aiy(284, 5189, 19);
        }
        /// <summary>
        /// Slot 285 holds 103 bytes from 5208 = 5189 + 19, ending at 5310.
        /// </summary>
        public static string cm()
        {
            return aix[285] ?? aiy(285, 5208, 103);
        }
        public static string cN()
        {
            return aix[286] ?? aiy(286, 5311, 5);
        }
        public static string cn()
        {
            return aix[287] ?? aiy(287, 5316, 36);
        }
        public static string cO()
        {
            return aix[288] ?? aiy(288, 5352, 24);
        }
        public static string co()
        {
            return aix[289] ?? aiy(289, 5376, 5);
        }
        public static string cP()
        {
            return aix[290] ?? aiy(290, 5381, 19);
        }
        public static string cp()
        {
            return aix[291] ?? aiy(291, 5400, 24);
        }
        public static string cQ()
        {
            return aix[292] ?? aiy(292, 5424, 5);
        }
        public static string cq()
        {
            return aix[293] ?? aiy(293, 5429, 31);
        }
        public static string cR()
        {
            return aix[294] ?? aiy(294, 5460, 15);
        }
        public static string cr()
        {
            return aix[295] ?? aiy(295, 5475, 5);
        }
        public static string cS()
        {
            return aix[296] ?? aiy(296, 5480, 24);
        }
        public static string cs()
        {
            return aix[297] ?? aiy(297, 5504, 19);
        }
        public static string cT()
        {
            return aix[298] ?? aiy(298, 5523, 5);
        }
        public static string ct()
        {
            return aix[299] ?? aiy(299, 5528, 40);
        }
        /// <summary>
        /// Slot 300 starts at 5568 = 5528 + 40 from ct() and is 9 bytes long.
        /// </summary>
        public static string cU()
        {
            return aix[300] ?? aiy(300, 5568, 9);
        }
        public static string cu()
        {
            return aix[301] ?? aiy(301, 5577, 5);
        }
        public static string cV()
        {
            return aix[302] ?? aiy(302, 5582, 26);
        }
        public static string cv()
        {
            return aix[303] ?? aiy(303, 5608, 42);
        }
        public static string cW()
        {
            return aix[304] ?? aiy(304, 5650, 35);
        }
        public static string cw()
        {
            return aix[305] ?? aiy(305, 5685, 22);
        }
        public static string cX()
        {
            return aix[306] ?? aiy(306, 5707, 40);
        }
        public static string cx()
        {
            return aix[307] ?? aiy(307, 5747, 5);
        }
        public static string cY()
        {
            return aix[308] ?? aiy(308, 5752, 29);
        }
        public static string cy()
        {
            return aix[309] ?? aiy(309, 5781, 5);
        }
        public static string cZ()
        {
            return aix[310] ?? aiy(310, 5786, 38);
        }
        public static string cz()
        {
            return aix[311] ?? aiy(311, 5824, 40);
        }
        public static string DA()
        {
            return aix[312] ?? aiy(312, 5864, 5);
        }
        /// <summary>
        /// Slot 313 holds 117 bytes from 5869 = 5864 + 5 from DA(). It is the longest range among
        /// slots 265 to 364.
        /// </summary>
        public static string Da()
        {
            return aix[313] ?? aiy(313, 5869, 117);
        }
        public static string DB()
        {
            return aix[314] ?? aiy(314, 5986, 5);
        }
        public static string Db()
        {
            return aix[315] ?? aiy(315, 5991, 10);
        }
        public static string DC()
        {
            return aix[316] ?? aiy(316, 6001, 55);
        }
        public static string Dc()
        {
            return aix[317] ?? aiy(317, 6056, 5);
        }
        public static string DD()
        {
            return aix[318] ?? aiy(318, 6061, 20);
        }
        public static string Dd()
        {
            return aix[319] ?? aiy(319, 6081, 76);
        }
        /// <summary>
        /// Slot 320 holds 87 bytes from 6157 = 6081 + 76 from Dd().
        /// </summary>
        public static string DE()
        {
            return aix[320] ?? aiy(320, 6157, 87);
        }
        public static string De()
        {
            return aix[321] ?? aiy(321, 6244, 74);
        }
        public static string DF()
        {
            return aix[322] ?? aiy(322, 6318, 71);
        }
        public static string Df()
        {
            return aix[323] ?? aiy(323, 6389, 48);
        }
        public static string DG()
        {
            return aix[324] ?? aiy(324, 6437, 5);
        }
        public static string Dg()
        {
            return aix[325] ?? aiy(325, 6442, 21);
        }
        public static string DH()
        {
            return aix[326] ?? aiy(326, 6463, 19);
        }
        public static string Dh()
        {
            return aix[327] ?? aiy(327, 6482, 16);
        }
        public static string DI()
        {
            return aix[328] ?? aiy(328, 6498, 34);
        }
        public static string Di()
        {
            return aix[329] ?? aiy(329, 6532, 5);
        }
        /// <summary>
        /// Slot 330 starts at 6537 = 6532 + 5 and runs 47 bytes, to 6583.
        /// </summary>
        public static string DJ()
        {
            return aix[330] ?? aiy(330, 6537, 47);
        }
        public static string Dj()
        {
            return aix[331] ?? aiy(331, 6584, 30);
        }
        public static string DK()
        {
            return aix[332] ?? aiy(332, 6614, 24);
        }
        public static string Dk()
        {
            return aix[333] ?? aiy(333, 6638, 41);
        }
        public static string DL()
        {
            return aix[334] ?? aiy(334, 6679, 44);
        }
        public static string Dl()
        {
            return aix[335] ?? aiy(335, 6723, 26);
        }
        public static string DM()
        {
            return aix[336] ?? aiy(336, 6749, 10);
        }
        public static string Dm()
        {
            return aix[337] ?? aiy(337, 6759, 5);
        }
        public static string DN()
        {
            return aix[338] ?? aiy(338, 6764, 46);
        }
        public static string Dn()
        {
            return aix[339] ?? aiy(339, 6810, 5);
        }
        public static string DO()
        {
            return aix[340] ?? aiy(340, 6815, 12);
        }
        public static string Do()
        {
            return aix[341] ?? aiy(341, 6827, 14);
        }
        public static string DP()
        {
            return aix[342] ?? aiy(342, 6841, 10);
        }
        public static string Dp()
        {
            return aix[343] ?? aiy(343, 6851, 6);
        }
        /// <summary>
        /// Slot 344 holds 65 bytes from 6857 = 6851 + 6 from Dp().
        /// </summary>
        public static string DQ()
        {
            return aix[344] ?? aiy(344, 6857, 65);
        }
        public static string Dq()
        {
            return aix[345] ?? aiy(345, 6922, 5);
        }
        public static string DR()
        {
            return aix[346] ?? aiy(346, 6927, 31);
        }
        public static string Dr()
        {
            return aix[347] ?? aiy(347, 6958, 15);
        }
        public static string DS()
        {
            return aix[348] ?? aiy(348, 6973, 11);
        }
        public static string Ds()
        {
            return aix[349] ?? aiy(349, 6984, 18);
        }
        /// <summary>
        /// Slot 350 starts at 7002 = 6984 + 18 from Ds() and holds 44 bytes.
        /// </summary>
        public static string DT()
        {
            return aix[350] ?? aiy(350, 7002, 44);
        }
        public static string Dt()
        {
            return aix[351] ?? aiy(351, 7046, 35);
        }
        public static string DU()
        {
            return aix[352] ?? aiy(352, 7081, 19);
        }
        public static string Du()
        {
            return aix[353] ?? aiy(353, 7100, 20);
        }
        public static string DV()
        {
            return aix[354] ?? aiy(354, 7120, 9);
        }
        public static string Dv()
        {
            return aix[355] ?? aiy(355, 7129, 28);
        }
        public static string DW()
        {
            return aix[356] ?? aiy(356, 7157, 18);
        }
        public static string Dw()
        {
            return aix[357] ?? aiy(357, 7175, 12);
        }
        public static string DX()
        {
            return aix[358] ?? aiy(358, 7187, 14);
        }
        public static string Dx()
        {
            return aix[359] ?? aiy(359, 7201, 30);
        }
        /// <summary>
        /// Slot 360 starts at 7231 = 7201 + 30 from Dx() and is 33 bytes long.
        /// </summary>
        public static string DY()
        {
            return aix[360] ?? aiy(360, 7231, 33);
        }
        public static string Dy()
        {
            return aix[361] ?? aiy(361, 7264, 20);
        }
        public static string DZ()
        {
            return aix[362] ?? aiy(362, 7284, 27);
        }
        /// <summary>
        /// Slot 363 starts at 7311 = 7284 + 27 and runs 12 bytes. It ends at 7323, where dA()
        /// begins.
        /// </summary>
        public static string Dz()
        {
            return aix[363] ?? aiy(363, 7311, 12);
        }
        /// <summary>
        /// The last slot, 364, reads 5 bytes from 7323. That sets the minimum sizes: aiw needs 7323
        /// + 5 = 7328 bytes and aix needs 364 + 1 = 365 slots. A new string would need a new
        /// accessor with index 365 and offset 7328, and both arrays would have to grow to match.
        /// </summary>
        public static string dA()
        {
            return aix[364] ?? aiy(364, 7323, 5);
        }
    }
}
