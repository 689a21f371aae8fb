using System.Runtime.InteropServices;
using System.Text;

namespace Strings;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] internal class StringTable
{
    internal static byte[] EncodedData;
    internal static string[] CachedStrings;

    private static string Decode(int index, int offset, int length)
    {
        var text = Encoding.UTF8.GetString(EncodedData, offset, length);
        CachedStrings[index] = text;
        return text;
    }

    public static string Text0()
    {
        return CachedStrings[0] ?? Decode(0, 0, 1);
    }

    public static string Text1()
    {
        return CachedStrings[1] ?? Decode(1, 1, 5);
    }

    public static string Text2()
    {
        return CachedStrings[2] ?? Decode(2, 6, 7);
    }

    public static string Text3()
    {
        return CachedStrings[3] ?? Decode(3, 13, 4);
    }

    public static string Text4()
    {
        return CachedStrings[4] ?? Decode(4, 17, 10);
    }

    public static string Text5()
    {
        return CachedStrings[5] ?? Decode(5, 27, 6);
    }

    public static string Text6()
    {
        return CachedStrings[6] ?? Decode(6, 33, 6);
    }

    public static string Text7()
    {
        return CachedStrings[7] ?? Decode(7, 39, 1);
    }

    public static string Text8()
    {
        return CachedStrings[8] ?? Decode(8, 40, 9);
    }

    public static string Text9()
    {
        return CachedStrings[9] ?? Decode(9, 49, 1);
    }

    public static string Text10()
    {
        return CachedStrings[10] ?? Decode(10, 50, 1);
    }

    public static string Text11()
    {
        return CachedStrings[11] ?? Decode(11, 51, 1);
    }

    public static string Text12()
    {
        return CachedStrings[12] ?? Decode(12, 52, 2);
    }

    public static string Text13()
    {
        return CachedStrings[13] ?? Decode(13, 54, 2);
    }

    public static string Text14()
    {
        return CachedStrings[14] ?? Decode(14, 56, 2);
    }

    public static string Text15()
    {
        return CachedStrings[15] ?? Decode(15, 58, 2);
    }

    public static string Text16()
    {
        return CachedStrings[16] ?? Decode(16, 60, 1);
    }

    public static string Text17()
    {
        return CachedStrings[17] ?? Decode(17, 61, 1);
    }

    public static string Text18()
    {
        return CachedStrings[18] ?? Decode(18, 62, 2);
    }

    public static string Text19()
    {
        return CachedStrings[19] ?? Decode(19, 64, 2);
    }

    public static string Text20()
    {
        return CachedStrings[20] ?? Decode(20, 66, 2);
    }

    public static string Text21()
    {
        return CachedStrings[21] ?? Decode(21, 68, 1);
    }

    public static string Text22()
    {
        return CachedStrings[22] ?? Decode(22, 69, 1);
    }

    public static string Text23()
    {
        return CachedStrings[23] ?? Decode(23, 70, 1);
    }

    public static string Text24()
    {
        return CachedStrings[24] ?? Decode(24, 71, 1);
    }

    public static string Text25()
    {
        return CachedStrings[25] ?? Decode(25, 72, 2);
    }

    public static string Text26()
    {
        return CachedStrings[26] ?? Decode(26, 74, 1);
    }

    public static string Text27()
    {
        return CachedStrings[27] ?? Decode(27, 75, 3);
    }

    public static string Text28()
    {
        return CachedStrings[28] ?? Decode(28, 78, 3);
    }

    public static string Text29()
    {
        return CachedStrings[29] ?? Decode(29, 81, 3);
    }

    public static string Text30()
    {
        return CachedStrings[30] ?? Decode(30, 84, 3);
    }

    public static string Text31()
    {
        return CachedStrings[31] ?? Decode(31, 87, 3);
    }

    public static string Text32()
    {
        return CachedStrings[32] ?? Decode(32, 90, 3);
    }

    public static string Text33()
    {
        return CachedStrings[33] ?? Decode(33, 93, 3);
    }

    public static string Text34()
    {
        return CachedStrings[34] ?? Decode(34, 96, 3);
    }

    public static string Text35()
    {
        return CachedStrings[35] ?? Decode(35, 99, 2);
    }

    public static string Text36()
    {
        return CachedStrings[36] ?? Decode(36, 101, 2);
    }

    public static string Text37()
    {
        return CachedStrings[37] ?? Decode(37, 103, 2);
    }

    public static string Text38()
    {
        return CachedStrings[38] ?? Decode(38, 105, 2);
    }

    public static string Text39()
    {
        return CachedStrings[39] ?? Decode(39, 107, 2);
    }

    public static string Text40()
    {
        return CachedStrings[40] ?? Decode(40, 109, 2);
    }

    public static string Text41()
    {
        return CachedStrings[41] ?? Decode(41, 111, 2);
    }

    public static string Text42()
    {
        return CachedStrings[42] ?? Decode(42, 113, 2);
    }

    public static string Text43()
    {
        return CachedStrings[43] ?? Decode(43, 115, 2);
    }

    public static string Text44()
    {
        return CachedStrings[44] ?? Decode(44, 117, 2);
    }

    public static string Text45()
    {
        return CachedStrings[45] ?? Decode(45, 119, 2);
    }

    public static string Text46()
    {
        return CachedStrings[46] ?? Decode(46, 121, 2);
    }

    public static string Text47()
    {
        return CachedStrings[47] ?? Decode(47, 123, 2);
    }

    public static string Text48()
    {
        return CachedStrings[48] ?? Decode(48, 125, 2);
    }

    public static string Text49()
    {
        return CachedStrings[49] ?? Decode(49, 127, 2);
    }

    public static string Text50()
    {
        return CachedStrings[50] ?? Decode(50, 129, 2);
    }

    public static string Text51()
    {
        return CachedStrings[51] ?? Decode(51, 131, 2);
    }

    public static string Text52()
    {
        return CachedStrings[52] ?? Decode(52, 133, 2);
    }

    public static string Text53()
    {
        return CachedStrings[53] ?? Decode(53, 135, 2);
    }

    public static string Text54()
    {
        return CachedStrings[54] ?? Decode(54, 137, 2);
    }

    public static string Text55()
    {
        return CachedStrings[55] ?? Decode(55, 139, 2);
    }

    public static string Text56()
    {
        return CachedStrings[56] ?? Decode(56, 141, 2);
    }

    public static string Text57()
    {
        return CachedStrings[57] ?? Decode(57, 143, 2);
    }

    public static string Text58()
    {
        return CachedStrings[58] ?? Decode(58, 145, 2);
    }

    public static string Text59()
    {
        return CachedStrings[59] ?? Decode(59, 147, 2);
    }

    public static string Text60()
    {
        return CachedStrings[60] ?? Decode(60, 149, 2);
    }

    public static string Text61()
    {
        return CachedStrings[61] ?? Decode(61, 151, 2);
    }

    public static string Text62()
    {
        return CachedStrings[62] ?? Decode(62, 153, 2);
    }

    public static string Text63()
    {
        return CachedStrings[63] ?? Decode(63, 155, 2);
    }

    public static string Text64()
    {
        return CachedStrings[64] ?? Decode(64, 157, 1);
    }

    public static string Text65()
    {
        return CachedStrings[65] ?? Decode(65, 158, 1);
    }

    public static string Text66()
    {
        return CachedStrings[66] ?? Decode(66, 159, 1);
    }

    public static string Text67()
    {
        return CachedStrings[67] ?? Decode(67, 160, 1);
    }

    public static string Text68()
    {
        return CachedStrings[68] ?? Decode(68, 161, 1);
    }

    public static string Text69()
    {
        return CachedStrings[69] ?? Decode(69, 162, 1);
    }

    public static string Text70()
    {
        return CachedStrings[70] ?? Decode(70, 163, 1);
    }

    public static string Text71()
    {
        return CachedStrings[71] ?? Decode(71, 164, 1);
    }

    public static string Text72()
    {
        return CachedStrings[72] ?? Decode(72, 165, 1);
    }

    public static string Text73()
    {
        return CachedStrings[73] ?? Decode(73, 166, 1);
    }

    public static string Text74()
    {
        return CachedStrings[74] ?? Decode(74, 167, 1);
    }

    public static string Text75()
    {
        return CachedStrings[75] ?? Decode(75, 168, 1);
    }

    public static string Text76()
    {
        return CachedStrings[76] ?? Decode(76, 169, 1);
    }

    public static string Text77()
    {
        return CachedStrings[77] ?? Decode(77, 170, 3);
    }

    public static string Text78()
    {
        return CachedStrings[78] ?? Decode(78, 173, 9);
    }

    public static string Text79()
    {
        return CachedStrings[79] ?? Decode(79, 182, 4);
    }

    public static string Text80()
    {
        return CachedStrings[80] ?? Decode(80, 186, 6);
    }

    public static string Text81()
    {
        return CachedStrings[81] ?? Decode(81, 192, 6);
    }

    public static string Text82()
    {
        return CachedStrings[82] ?? Decode(82, 198, 6);
    }

    public static string Text83()
    {
        return CachedStrings[83] ?? Decode(83, 204, 6);
    }

    public static string Text84()
    {
        return CachedStrings[84] ?? Decode(84, 210, 6);
    }

    public static string Text85()
    {
        return CachedStrings[85] ?? Decode(85, 216, 6);
    }

    public static string Text86()
    {
        return CachedStrings[86] ?? Decode(86, 222, 4);
    }

    public static string Text87()
    {
        return CachedStrings[87] ?? Decode(87, 226, 4);
    }

    public static string Text88()
    {
        return CachedStrings[88] ?? Decode(88, 230, 5);
    }

    public static string Text89()
    {
        return CachedStrings[89] ?? Decode(89, 235, 5);
    }

    public static string Text90()
    {
        return CachedStrings[90] ?? Decode(90, 240, 5);
    }

    public static string Text91()
    {
        return CachedStrings[91] ?? Decode(91, 245, 5);
    }

    public static string Text92()
    {
        return CachedStrings[92] ?? Decode(92, 250, 5);
    }

    public static string Text93()
    {
        return CachedStrings[93] ?? Decode(93, 255, 5);
    }

    public static string Text94()
    {
        return CachedStrings[94] ?? Decode(94, 260, 7);
    }

    public static string Text95()
    {
        return CachedStrings[95] ?? Decode(95, 267, 2);
    }

    public static string Text96()
    {
        return CachedStrings[96] ?? Decode(96, 269, 3);
    }

    public static string Text97()
    {
        return CachedStrings[97] ?? Decode(97, 272, 7);
    }

    public static string Text98()
    {
        return CachedStrings[98] ?? Decode(98, 279, 4);
    }

    public static string Text99()
    {
        return CachedStrings[99] ?? Decode(99, 283, 5);
    }

    public static string Text100()
    {
        return CachedStrings[100] ?? Decode(100, 288, 5);
    }

    public static string Text101()
    {
        return CachedStrings[101] ?? Decode(101, 293, 4);
    }

    public static string Text102()
    {
        return CachedStrings[102] ?? Decode(102, 297, 8);
    }

    public static string Text103()
    {
        return CachedStrings[103] ?? Decode(103, 305, 8);
    }

    public static string Text104()
    {
        return CachedStrings[104] ?? Decode(104, 313, 4);
    }

    public static string Text105()
    {
        return CachedStrings[105] ?? Decode(105, 317, 2);
    }

    public static string Text106()
    {
        return CachedStrings[106] ?? Decode(106, 319, 5);
    }

    public static string Text107()
    {
        return CachedStrings[107] ?? Decode(107, 324, 4);
    }

    public static string Text108()
    {
        return CachedStrings[108] ?? Decode(108, 328, 3);
    }

    public static string Text109()
    {
        return CachedStrings[109] ?? Decode(109, 331, 5);
    }

    public static string Text110()
    {
        return CachedStrings[110] ?? Decode(110, 336, 7);
    }

    public static string Text111()
    {
        return CachedStrings[111] ?? Decode(111, 343, 2);
    }

    public static string Text112()
    {
        return CachedStrings[112] ?? Decode(112, 345, 2);
    }

    public static string Text113()
    {
        return CachedStrings[113] ?? Decode(113, 347, 3);
    }

    public static string Text114()
    {
        return CachedStrings[114] ?? Decode(114, 350, 3);
    }

    public static string Text115()
    {
        return CachedStrings[115] ?? Decode(115, 353, 3);
    }

    public static string Text116()
    {
        return CachedStrings[116] ?? Decode(116, 356, 4);
    }

    public static string Text117()
    {
        return CachedStrings[117] ?? Decode(117, 360, 13);
    }

    public static string Text118()
    {
        return CachedStrings[118] ?? Decode(118, 373, 5);
    }

    public static string Text119()
    {
        return CachedStrings[119] ?? Decode(119, 378, 5);
    }

    public static string Text120()
    {
        return CachedStrings[120] ?? Decode(120, 383, 5);
    }

    public static string Text121()
    {
        return CachedStrings[121] ?? Decode(121, 388, 5);
    }

    public static string Text122()
    {
        return CachedStrings[122] ?? Decode(122, 393, 7);
    }

    public static string Text123()
    {
        return CachedStrings[123] ?? Decode(123, 400, 4);
    }

    public static string Text124()
    {
        return CachedStrings[124] ?? Decode(124, 404, 5);
    }

    public static string Text125()
    {
        return CachedStrings[125] ?? Decode(125, 409, 4);
    }

    public static string Text126()
    {
        return CachedStrings[126] ?? Decode(126, 413, 6);
    }

    public static string Text127()
    {
        return CachedStrings[127] ?? Decode(127, 419, 4);
    }

    public static string Text128()
    {
        return CachedStrings[128] ?? Decode(128, 423, 3);
    }

    public static string Text129()
    {
        return CachedStrings[129] ?? Decode(129, 426, 2);
    }

    public static string Text130()
    {
        return CachedStrings[130] ?? Decode(130, 428, 7);
    }

    public static string Text131()
    {
        return CachedStrings[131] ?? Decode(131, 435, 4);
    }

    public static string Text132()
    {
        return CachedStrings[132] ?? Decode(132, 439, 8);
    }

    public static string Text133()
    {
        return CachedStrings[133] ?? Decode(133, 447, 7);
    }

    public static string Text134()
    {
        return CachedStrings[134] ?? Decode(134, 454, 11);
    }

    public static string Text135()
    {
        return CachedStrings[135] ?? Decode(135, 465, 13);
    }

    public static string Text136()
    {
        return CachedStrings[136] ?? Decode(136, 478, 4);
    }

    public static string Text137()
    {
        return CachedStrings[137] ?? Decode(137, 482, 18);
    }

    public static string Text138()
    {
        return CachedStrings[138] ?? Decode(138, 500, 4);
    }

    public static string Text139()
    {
        return CachedStrings[139] ?? Decode(139, 504, 9);
    }

    public static string Text140()
    {
        return CachedStrings[140] ?? Decode(140, 513, 2);
    }

    public static string Text141()
    {
        return CachedStrings[141] ?? Decode(141, 515, 3);
    }

    public static string Text142()
    {
        return CachedStrings[142] ?? Decode(142, 518, 12);
    }

    public static string Text143()
    {
        return CachedStrings[143] ?? Decode(143, 530, 8);
    }

    public static string Text144()
    {
        return CachedStrings[144] ?? Decode(144, 538, 3);
    }

    public static string Text145()
    {
        return CachedStrings[145] ?? Decode(145, 541, 6);
    }

    public static string Text146()
    {
        return CachedStrings[146] ?? Decode(146, 547, 11);
    }

    public static string Text147()
    {
        return CachedStrings[147] ?? Decode(147, 558, 19);
    }

    public static string Text148()
    {
        return CachedStrings[148] ?? Decode(148, 577, 12);
    }

    public static string Text149()
    {
        return CachedStrings[149] ?? Decode(149, 589, 13);
    }

    public static string Text150()
    {
        return CachedStrings[150] ?? Decode(150, 602, 3);
    }

    public static string Text151()
    {
        return CachedStrings[151] ?? Decode(151, 605, 7);
    }

    public static string Text152()
    {
        return CachedStrings[152] ?? Decode(152, 612, 4);
    }

    public static string Text153()
    {
        return CachedStrings[153] ?? Decode(153, 616, 4);
    }

    public static string Text154()
    {
        return CachedStrings[154] ?? Decode(154, 620, 5);
    }

    public static string Text155()
    {
        return CachedStrings[155] ?? Decode(155, 625, 6);
    }

    public static string Text156()
    {
        return CachedStrings[156] ?? Decode(156, 631, 7);
    }

    public static string Text157()
    {
        return CachedStrings[157] ?? Decode(157, 638, 5);
    }

    public static string Text158()
    {
        return CachedStrings[158] ?? Decode(158, 643, 5);
    }

    public static string Text159()
    {
        return CachedStrings[159] ?? Decode(159, 648, 9);
    }

    public static string Text160()
    {
        return CachedStrings[160] ?? Decode(160, 657, 5);
    }

    public static string Text161()
    {
        return CachedStrings[161] ?? Decode(161, 662, 9);
    }

    public static string Text162()
    {
        return CachedStrings[162] ?? Decode(162, 671, 6);
    }

    public static string Text163()
    {
        return CachedStrings[163] ?? Decode(163, 677, 5);
    }

    public static string Text164()
    {
        return CachedStrings[164] ?? Decode(164, 682, 5);
    }

    public static string Text165()
    {
        return CachedStrings[165] ?? Decode(165, 687, 9);
    }

    public static string Text166()
    {
        return CachedStrings[166] ?? Decode(166, 696, 8);
    }

    public static string Text167()
    {
        return CachedStrings[167] ?? Decode(167, 704, 6);
    }

    public static string Text168()
    {
        return CachedStrings[168] ?? Decode(168, 710, 9);
    }

    public static string Text169()
    {
        return CachedStrings[169] ?? Decode(169, 719, 6);
    }

    public static string Text170()
    {
        return CachedStrings[170] ?? Decode(170, 725, 7);
    }

    public static string Text171()
    {
        return CachedStrings[171] ?? Decode(171, 732, 5);
    }

    public static string Text172()
    {
        return CachedStrings[172] ?? Decode(172, 737, 6);
    }

    public static string Text173()
    {
        return CachedStrings[173] ?? Decode(173, 743, 6);
    }

    public static string Text174()
    {
        return CachedStrings[174] ?? Decode(174, 749, 6);
    }

    public static string Text175()
    {
        return CachedStrings[175] ?? Decode(175, 755, 4);
    }

    public static string Text176()
    {
        return CachedStrings[176] ?? Decode(176, 759, 8);
    }

    public static string Text177()
    {
        return CachedStrings[177] ?? Decode(177, 767, 138);
    }

    public static string Text178()
    {
        return CachedStrings[178] ?? Decode(178, 905, 6);
    }

    public static string Text179()
    {
        return CachedStrings[179] ?? Decode(179, 911, 12);
    }

    public static string Text180()
    {
        return CachedStrings[180] ?? Decode(180, 923, 7);
    }

    public static string Text181()
    {
        return CachedStrings[181] ?? Decode(181, 930, 9);
    }

    public static string Text182()
    {
        return CachedStrings[182] ?? Decode(182, 939, 7);
    }

    public static string Text183()
    {
        return CachedStrings[183] ?? Decode(183, 946, 4);
    }

    public static string Text184()
    {
        return CachedStrings[184] ?? Decode(184, 950, 7);
    }

    public static string Text185()
    {
        return CachedStrings[185] ?? Decode(185, 957, 5);
    }

    public static string Text186()
    {
        return CachedStrings[186] ?? Decode(186, 962, 7);
    }

    public static string Text187()
    {
        return CachedStrings[187] ?? Decode(187, 969, 15);
    }

    public static string Text188()
    {
        return CachedStrings[188] ?? Decode(188, 984, 4);
    }

    public static string Text189()
    {
        return CachedStrings[189] ?? Decode(189, 988, 4);
    }

    public static string Text190()
    {
        return CachedStrings[190] ?? Decode(190, 992, 9);
    }

    public static string Text191()
    {
        return CachedStrings[191] ?? Decode(191, 1001, 4);
    }

    public static string Text192()
    {
        return CachedStrings[192] ?? Decode(192, 1005, 8);
    }

    public static string Text193()
    {
        return CachedStrings[193] ?? Decode(193, 1013, 7);
    }

    public static string Text194()
    {
        return CachedStrings[194] ?? Decode(194, 1020, 5);
    }

    public static string Text195()
    {
        return CachedStrings[195] ?? Decode(195, 1025, 8);
    }

    public static string Text196()
    {
        return CachedStrings[196] ?? Decode(196, 1033, 6);
    }

    public static string Text197()
    {
        return CachedStrings[197] ?? Decode(197, 1039, 8);
    }

    public static string Text198()
    {
        return CachedStrings[198] ?? Decode(198, 1047, 4);
    }

    public static string Text199()
    {
        return CachedStrings[199] ?? Decode(199, 1051, 7);
    }

    public static string Text200()
    {
        return CachedStrings[200] ?? Decode(200, 1058, 2);
    }

    public static string Text201()
    {
        return CachedStrings[201] ?? Decode(201, 1060, 7);
    }

    public static string Text202()
    {
        return CachedStrings[202] ?? Decode(202, 1067, 8);
    }

    public static string Text203()
    {
        return CachedStrings[203] ?? Decode(203, 1075, 6);
    }

    public static string Text204()
    {
        return CachedStrings[204] ?? Decode(204, 1081, 5);
    }

    public static string Text205()
    {
        return CachedStrings[205] ?? Decode(205, 1086, 7);
    }

    public static string Text206()
    {
        return CachedStrings[206] ?? Decode(206, 1093, 6);
    }

    public static string Text207()
    {
        return CachedStrings[207] ?? Decode(207, 1099, 21);
    }

    public static string Text208()
    {
        return CachedStrings[208] ?? Decode(208, 1120, 11);
    }

    public static string Text209()
    {
        return CachedStrings[209] ?? Decode(209, 1131, 4);
    }

    public static string Text210()
    {
        return CachedStrings[210] ?? Decode(210, 1135, 4);
    }

    public static string Text211()
    {
        return CachedStrings[211] ?? Decode(211, 1139, 11);
    }

    public static string Text212()
    {
        return CachedStrings[212] ?? Decode(212, 1150, 8);
    }

    public static string Text213()
    {
        return CachedStrings[213] ?? Decode(213, 1158, 9);
    }

    public static string Text214()
    {
        return CachedStrings[214] ?? Decode(214, 1167, 9);
    }

    public static string Text215()
    {
        return CachedStrings[215] ?? Decode(215, 1176, 3);
    }

    public static string Text216()
    {
        return CachedStrings[216] ?? Decode(216, 1179, 5);
    }

    public static string Text217()
    {
        return CachedStrings[217] ?? Decode(217, 1184, 6);
    }

    public static string Text218()
    {
        return CachedStrings[218] ?? Decode(218, 1190, 6);
    }

    public static string Text219()
    {
        return CachedStrings[219] ?? Decode(219, 1196, 10);
    }

    public static string Text220()
    {
        return CachedStrings[220] ?? Decode(220, 1206, 13);
    }

    public static string Text221()
    {
        return CachedStrings[221] ?? Decode(221, 1219, 7);
    }

    public static string Text222()
    {
        return CachedStrings[222] ?? Decode(222, 1226, 1110);
    }

    public static string Text223()
    {
        return CachedStrings[223] ?? Decode(223, 2336, 63);
    }

    public static string Text224()
    {
        return CachedStrings[224] ?? Decode(224, 2399, 18);
    }

    public static string Text225()
    {
        return CachedStrings[225] ?? Decode(225, 2417, 143);
    }

    public static string Text226()
    {
        return CachedStrings[226] ?? Decode(226, 2560, 41);
    }

    public static string Text227()
    {
        return CachedStrings[227] ?? Decode(227, 2601, 19);
    }

    public static string Text228()
    {
        return CachedStrings[228] ?? Decode(228, 2620, 25);
    }

    public static string Text229()
    {
        return CachedStrings[229] ?? Decode(229, 2645, 309);
    }

    public static string Text230()
    {
        return CachedStrings[230] ?? Decode(230, 2954, 471);
    }

    public static string Text231()
    {
        return CachedStrings[231] ?? Decode(231, 3425, 154);
    }

    public static string Text232()
    {
        return CachedStrings[232] ?? Decode(232, 3579, 223);
    }

    public static string Text233()
    {
        return CachedStrings[233] ?? Decode(233, 3802, 116);
    }

    public static string Text234()
    {
        return CachedStrings[234] ?? Decode(234, 3918, 72);
    }

    public static string Text235()
    {
        return CachedStrings[235] ?? Decode(235, 3990, 525);
    }

    public static string Text236()
    {
        return CachedStrings[236] ?? Decode(236, 4515, 257);
    }

    public static string Text237()
    {
        return CachedStrings[237] ?? Decode(237, 4772, 60);
    }

    public static string Text238()
    {
        return CachedStrings[238] ?? Decode(238, 4832, 154);
    }

    public static string Text239()
    {
        return CachedStrings[239] ?? Decode(239, 4986, 62);
    }

    public static string Text240()
    {
        return CachedStrings[240] ?? Decode(240, 5048, 26);
    }

    public static string Text241()
    {
        return CachedStrings[241] ?? Decode(241, 5074, 2);
    }

    public static string Text242()
    {
        return CachedStrings[242] ?? Decode(242, 5076, 4);
    }

    public static string Text243()
    {
        return CachedStrings[243] ?? Decode(243, 5080, 8);
    }

    public static string Text244()
    {
        return CachedStrings[244] ?? Decode(244, 5088, 12);
    }

    public static string Text245()
    {
        return CachedStrings[245] ?? Decode(245, 5100, 11);
    }

    public static string Text246()
    {
        return CachedStrings[246] ?? Decode(246, 5111, 42);
    }

    public static string Text247()
    {
        return CachedStrings[247] ?? Decode(247, 5153, 20);
    }

    public static string Text248()
    {
        return CachedStrings[248] ?? Decode(248, 5173, 38);
    }

    public static string Text249()
    {
        return CachedStrings[249] ?? Decode(249, 5211, 18);
    }

    public static string Text250()
    {
        return CachedStrings[250] ?? Decode(250, 5229, 4);
    }

    public static string Text251()
    {
        return CachedStrings[251] ?? Decode(251, 5233, 54);
    }

    public static string Text252()
    {
        return CachedStrings[252] ?? Decode(252, 5287, 37);
    }

    public static string Text253()
    {
        return CachedStrings[253] ?? Decode(253, 5324, 42);
    }

    public static string Text254()
    {
        return CachedStrings[254] ?? Decode(254, 5366, 11);
    }

    public static string Text255()
    {
        return CachedStrings[255] ?? Decode(255, 5377, 6);
    }

    public static string Text256()
    {
        return CachedStrings[256] ?? Decode(256, 5383, 5);
    }

    public static string Text257()
    {
        return CachedStrings[257] ?? Decode(257, 5388, 8);
    }

    public static string Text258()
    {
        return CachedStrings[258] ?? Decode(258, 5396, 58);
    }

    public static string Text259()
    {
        return CachedStrings[259] ?? Decode(259, 5454, 11);
    }

    public static string Text260()
    {
        return CachedStrings[260] ?? Decode(260, 5465, 15);
    }

    public static string Text261()
    {
        return CachedStrings[261] ?? Decode(261, 5480, 11);
    }

    public static string Text262()
    {
        return CachedStrings[262] ?? Decode(262, 5491, 10);
    }

    public static string Text263()
    {
        return CachedStrings[263] ?? Decode(263, 5501, 13);
    }

    public static string Text264()
    {
        return CachedStrings[264] ?? Decode(264, 5514, 11);
    }

    public static string Text265()
    {
        return CachedStrings[265] ?? Decode(265, 5525, 10);
    }

    public static string Text266()
    {
        return CachedStrings[266] ?? Decode(266, 5535, 13);
    }

    public static string Text267()
    {
        return CachedStrings[267] ?? Decode(267, 5548, 14);
    }

    public static string Text268()
    {
        return CachedStrings[268] ?? Decode(268, 5562, 5);
    }

    public static string Text269()
    {
        return CachedStrings[269] ?? Decode(269, 5567, 8);
    }

    public static string Text270()
    {
        return CachedStrings[270] ?? Decode(270, 5575, 6);
    }

    public static string Text271()
    {
        return CachedStrings[271] ?? Decode(271, 5581, 9);
    }

    public static string Text272()
    {
        return CachedStrings[272] ?? Decode(272, 5590, 7);
    }

    public static string Text273()
    {
        return CachedStrings[273] ?? Decode(273, 5597, 10);
    }

    public static string Text274()
    {
        return CachedStrings[274] ?? Decode(274, 5607, 17);
    }

    public static string Text275()
    {
        return CachedStrings[275] ?? Decode(275, 5624, 17);
    }

    public static string Text276()
    {
        return CachedStrings[276] ?? Decode(276, 5641, 10);
    }

    public static string Text277()
    {
        return CachedStrings[277] ?? Decode(277, 5651, 124);
    }

    public static string Text278()
    {
        return CachedStrings[278] ?? Decode(278, 5775, 9);
    }

    public static string Text279()
    {
        return CachedStrings[279] ?? Decode(279, 5784, 7);
    }

    public static string Text280()
    {
        return CachedStrings[280] ?? Decode(280, 5791, 7);
    }

    public static string Text281()
    {
        return CachedStrings[281] ?? Decode(281, 5798, 24);
    }

    public static string Text282()
    {
        return CachedStrings[282] ?? Decode(282, 5822, 9);
    }

    public static string Text283()
    {
        return CachedStrings[283] ?? Decode(283, 5831, 9);
    }

    public static string Text284()
    {
        return CachedStrings[284] ?? Decode(284, 5840, 6);
    }

    public static string Text285()
    {
        return CachedStrings[285] ?? Decode(285, 5846, 70);
    }

    public static string Text286()
    {
        return CachedStrings[286] ?? Decode(286, 5916, 9);
    }

    public static string Text287()
    {
        return CachedStrings[287] ?? Decode(287, 5925, 2);
    }

    public static string Text288()
    {
        return CachedStrings[288] ?? Decode(288, 5927, 9);
    }

    public static string Text289()
    {
        return CachedStrings[289] ?? Decode(289, 5936, 18);
    }

    public static string Text290()
    {
        return CachedStrings[290] ?? Decode(290, 5954, 13);
    }

    public static string Text291()
    {
        return CachedStrings[291] ?? Decode(291, 5967, 4);
    }

    public static string Text292()
    {
        return CachedStrings[292] ?? Decode(292, 5971, 9);
    }

    public static string Text293()
    {
        return CachedStrings[293] ?? Decode(293, 5980, 6);
    }

    public static string Text294()
    {
        return CachedStrings[294] ?? Decode(294, 5986, 12);
    }

    public static string Text295()
    {
        return CachedStrings[295] ?? Decode(295, 5998, 9);
    }

    public static string Text296()
    {
        return CachedStrings[296] ?? Decode(296, 6007, 6);
    }

    public static string Text297()
    {
        return CachedStrings[297] ?? Decode(297, 6013, 2);
    }

    public static string Text298()
    {
        return CachedStrings[298] ?? Decode(298, 6015, 3);
    }

    public static string Text299()
    {
        return CachedStrings[299] ?? Decode(299, 6018, 5);
    }

    public static string Text300()
    {
        return CachedStrings[300] ?? Decode(300, 6023, 2);
    }

    public static string Text301()
    {
        return CachedStrings[301] ?? Decode(301, 6025, 1);
    }

    public static string Text302()
    {
        return CachedStrings[302] ?? Decode(302, 6026, 6);
    }

    public static string Text303()
    {
        return CachedStrings[303] ?? Decode(303, 6032, 8);
    }

    public static string Text304()
    {
        return CachedStrings[304] ?? Decode(304, 6040, 11);
    }

    public static string Text305()
    {
        return CachedStrings[305] ?? Decode(305, 6051, 5);
    }

    public static string Text306()
    {
        return CachedStrings[306] ?? Decode(306, 6056, 15);
    }

    public static string Text307()
    {
        return CachedStrings[307] ?? Decode(307, 6071, 2);
    }

    public static string Text308()
    {
        return CachedStrings[308] ?? Decode(308, 6073, 19);
    }

    public static string Text309()
    {
        return CachedStrings[309] ?? Decode(309, 6092, 31);
    }

    public static string Text310()
    {
        return CachedStrings[310] ?? Decode(310, 6123, 9);
    }

    public static string Text311()
    {
        return CachedStrings[311] ?? Decode(311, 6132, 8);
    }

    public static string Text312()
    {
        return CachedStrings[312] ?? Decode(312, 6140, 4);
    }

    public static string Text313()
    {
        return CachedStrings[313] ?? Decode(313, 6144, 1);
    }

    public static string Text314()
    {
        return CachedStrings[314] ?? Decode(314, 6145, 20);
    }

    public static string Text315()
    {
        return CachedStrings[315] ?? Decode(315, 6165, 8);
    }

    public static string Text316()
    {
        return CachedStrings[316] ?? Decode(316, 6173, 9);
    }

    public static string Text317()
    {
        return CachedStrings[317] ?? Decode(317, 6182, 52);
    }

    public static string Text318()
    {
        return CachedStrings[318] ?? Decode(318, 6234, 10);
    }

    public static string Text319()
    {
        return CachedStrings[319] ?? Decode(319, 6244, 10);
    }

    public static string Text320()
    {
        return CachedStrings[320] ?? Decode(320, 6254, 4);
    }

    public static string Text321()
    {
        return CachedStrings[321] ?? Decode(321, 6258, 19);
    }

    public static string Text322()
    {
        return CachedStrings[322] ?? Decode(322, 6277, 14);
    }

    public static string Text323()
    {
        return CachedStrings[323] ?? Decode(323, 6291, 6);
    }

    public static string Text324()
    {
        return CachedStrings[324] ?? Decode(324, 6297, 7);
    }

    public static string Text325()
    {
        return CachedStrings[325] ?? Decode(325, 6304, 6);
    }

    public static string Text326()
    {
        return CachedStrings[326] ?? Decode(326, 6310, 3);
    }

    public static string Text327()
    {
        return CachedStrings[327] ?? Decode(327, 6313, 4);
    }

    public static string Text328()
    {
        return CachedStrings[328] ?? Decode(328, 6317, 8);
    }

    public static string Text329()
    {
        return CachedStrings[329] ?? Decode(329, 6325, 19);
    }

    public static string Text330()
    {
        return CachedStrings[330] ?? Decode(330, 6344, 14);
    }

    public static string Text331()
    {
        return CachedStrings[331] ?? Decode(331, 6358, 4);
    }

    public static string Text332()
    {
        return CachedStrings[332] ?? Decode(332, 6362, 47);
    }

    public static string Text333()
    {
        return CachedStrings[333] ?? Decode(333, 6409, 14);
    }

    public static string Text334()
    {
        return CachedStrings[334] ?? Decode(334, 6423, 6);
    }

    public static string Text335()
    {
        return CachedStrings[335] ?? Decode(335, 6429, 42);
    }

    public static string Text336()
    {
        return CachedStrings[336] ?? Decode(336, 6471, 16);
    }

    public static string Text337()
    {
        return CachedStrings[337] ?? Decode(337, 6487, 15);
    }

    public static string Text338()
    {
        return CachedStrings[338] ?? Decode(338, 6502, 67);
    }

    public static string Text339()
    {
        return CachedStrings[339] ?? Decode(339, 6569, 1);
    }

    public static string Text340()
    {
        return CachedStrings[340] ?? Decode(340, 6570, 2);
    }

    public static string Text341()
    {
        return CachedStrings[341] ?? Decode(341, 6572, 11);
    }

    public static string Text342()
    {
        return CachedStrings[342] ?? Decode(342, 6583, 5);
    }

    public static string Text343()
    {
        return CachedStrings[343] ?? Decode(343, 6588, 15);
    }

    public static string Text344()
    {
        return CachedStrings[344] ?? Decode(344, 6603, 11);
    }

    public static string Text345()
    {
        return CachedStrings[345] ?? Decode(345, 6614, 7);
    }

    public static string Text346()
    {
        return CachedStrings[346] ?? Decode(346, 6621, 9);
    }

    public static string Text347()
    {
        return CachedStrings[347] ?? Decode(347, 6630, 12);
    }

    public static string Text348()
    {
        return CachedStrings[348] ?? Decode(348, 6642, 26);
    }

    public static string Text349()
    {
        return CachedStrings[349] ?? Decode(349, 6668, 11);
    }

    public static string Text350()
    {
        return CachedStrings[350] ?? Decode(350, 6679, 22);
    }

    public static string Text351()
    {
        return CachedStrings[351] ?? Decode(351, 6701, 16);
    }

    public static string Text352()
    {
        return CachedStrings[352] ?? Decode(352, 6717, 16);
    }

    public static string Text353()
    {
        return CachedStrings[353] ?? Decode(353, 6733, 16);
    }

    public static string Text354()
    {
        return CachedStrings[354] ?? Decode(354, 6749, 16);
    }

    public static string Text355()
    {
        return CachedStrings[355] ?? Decode(355, 6765, 16);
    }

    public static string Text356()
    {
        return CachedStrings[356] ?? Decode(356, 6781, 15);
    }

    public static string Text357()
    {
        return CachedStrings[357] ?? Decode(357, 6796, 16);
    }

    public static string Text358()
    {
        return CachedStrings[358] ?? Decode(358, 6812, 15);
    }

    public static string Text359()
    {
        return CachedStrings[359] ?? Decode(359, 6827, 17);
    }

    public static string Text360()
    {
        return CachedStrings[360] ?? Decode(360, 6844, 16);
    }

    public static string Text361()
    {
        return CachedStrings[361] ?? Decode(361, 6860, 17);
    }

    public static string Text362()
    {
        return CachedStrings[362] ?? Decode(362, 6877, 12);
    }

    public static string Text363()
    {
        return CachedStrings[363] ?? Decode(363, 6889, 11);
    }

    public static string Text364()
    {
        return CachedStrings[364] ?? Decode(364, 6900, 16);
    }

    public static string Text365()
    {
        return CachedStrings[365] ?? Decode(365, 6916, 15);
    }

    public static string Text366()
    {
        return CachedStrings[366] ?? Decode(366, 6931, 14);
    }

    public static string Text367()
    {
        return CachedStrings[367] ?? Decode(367, 6945, 15);
    }

    public static string Text368()
    {
        return CachedStrings[368] ?? Decode(368, 6960, 14);
    }

    public static string Text369()
    {
        return CachedStrings[369] ?? Decode(369, 6974, 11);
    }

    public static string Text370()
    {
        return CachedStrings[370] ?? Decode(370, 6985, 6);
    }

    public static string Text371()
    {
        return CachedStrings[371] ?? Decode(371, 6991, 5);
    }

    public static string Text372()
    {
        return CachedStrings[372] ?? Decode(372, 6996, 10);
    }

    public static string Text373()
    {
        return CachedStrings[373] ?? Decode(373, 7006, 9);
    }

    public static string Text374()
    {
        return CachedStrings[374] ?? Decode(374, 7015, 9);
    }

    public static string Text375()
    {
        return CachedStrings[375] ?? Decode(375, 7024, 8);
    }

    public static string Text376()
    {
        return CachedStrings[376] ?? Decode(376, 7032, 5);
    }

    public static string Text377()
    {
        return CachedStrings[377] ?? Decode(377, 7037, 8);
    }

    public static string Text378()
    {
        return CachedStrings[378] ?? Decode(378, 7045, 14);
    }

    public static string Text379()
    {
        return CachedStrings[379] ?? Decode(379, 7059, 7);
    }

    public static string Text380()
    {
        return CachedStrings[380] ?? Decode(380, 7066, 4);
    }

    public static string Text381()
    {
        return CachedStrings[381] ?? Decode(381, 7070, 7);
    }

    public static string Text382()
    {
        return CachedStrings[382] ?? Decode(382, 7077, 11);
    }

    public static string Text383()
    {
        return CachedStrings[383] ?? Decode(383, 7088, 10);
    }

    public static string Text384()
    {
        return CachedStrings[384] ?? Decode(384, 7098, 8);
    }

    public static string Text385()
    {
        return CachedStrings[385] ?? Decode(385, 7106, 1);
    }

    public static string Text386()
    {
        return CachedStrings[386] ?? Decode(386, 7107, 8);
    }

    public static string Text387()
    {
        return CachedStrings[387] ?? Decode(387, 7115, 10);
    }

    public static string Text388()
    {
        return CachedStrings[388] ?? Decode(388, 7125, 13);
    }

    public static string Text389()
    {
        return CachedStrings[389] ?? Decode(389, 7138, 8);
    }

    public static string Text390()
    {
        return CachedStrings[390] ?? Decode(390, 7146, 7);
    }

    public static string Text391()
    {
        return CachedStrings[391] ?? Decode(391, 7153, 6);
    }

    public static string Text392()
    {
        return CachedStrings[392] ?? Decode(392, 7159, 1);
    }

    public static string Text393()
    {
        return CachedStrings[393] ?? Decode(393, 7160, 7);
    }

    public static string Text394()
    {
        return CachedStrings[394] ?? Decode(394, 7167, 5);
    }

    public static string Text395()
    {
        return CachedStrings[395] ?? Decode(395, 7172, 6);
    }

    public static string Text396()
    {
        return CachedStrings[396] ?? Decode(396, 7178, 17);
    }

    public static string Text397()
    {
        return CachedStrings[397] ?? Decode(397, 7195, 4);
    }

    public static string Text398()
    {
        return CachedStrings[398] ?? Decode(398, 7199, 8);
    }

    public static string Text399()
    {
        return CachedStrings[399] ?? Decode(399, 7207, 2);
    }

    public static string Text400()
    {
        return CachedStrings[400] ?? Decode(400, 7209, 8);
    }

    public static string Text401()
    {
        return CachedStrings[401] ?? Decode(401, 7217, 4);
    }

    public static string Text402()
    {
        return CachedStrings[402] ?? Decode(402, 7221, 8);
    }

    public static string Text403()
    {
        return CachedStrings[403] ?? Decode(403, 7229, 8);
    }

    public static string Text404()
    {
        return CachedStrings[404] ?? Decode(404, 7237, 7);
    }

    public static string Text405()
    {
        return CachedStrings[405] ?? Decode(405, 7244, 6);
    }

    public static string Text406()
    {
        return CachedStrings[406] ?? Decode(406, 7250, 11);
    }

    public static string Text407()
    {
        return CachedStrings[407] ?? Decode(407, 7261, 9);
    }

    public static string Text408()
    {
        return CachedStrings[408] ?? Decode(408, 7270, 6);
    }

    public static string Text409()
    {
        return CachedStrings[409] ?? Decode(409, 7276, 6);
    }

    public static string Text410()
    {
        return CachedStrings[410] ?? Decode(410, 7282, 8);
    }

    public static string Text411()
    {
        return CachedStrings[411] ?? Decode(411, 7290, 8);
    }

    public static string Text412()
    {
        return CachedStrings[412] ?? Decode(412, 7298, 10);
    }

    public static string Text413()
    {
        return CachedStrings[413] ?? Decode(413, 7308, 9);
    }

    public static string Text414()
    {
        return CachedStrings[414] ?? Decode(414, 7317, 10);
    }

    public static string Text415()
    {
        return CachedStrings[415] ?? Decode(415, 7327, 1);
    }

    public static string Text416()
    {
        return CachedStrings[416] ?? Decode(416, 7328, 1);
    }

    public static string Text417()
    {
        return CachedStrings[417] ?? Decode(417, 7329, 3);
    }

    public static string Text418()
    {
        return CachedStrings[418] ?? Decode(418, 7332, 3);
    }

    public static string Text419()
    {
        return CachedStrings[419] ?? Decode(419, 7335, 6);
    }

    public static string Text420()
    {
        return CachedStrings[420] ?? Decode(420, 7341, 4);
    }

    public static string Text421()
    {
        return CachedStrings[421] ?? Decode(421, 7345, 10);
    }

    public static string Text422()
    {
        return CachedStrings[422] ?? Decode(422, 7355, 6);
    }

    public static string Text423()
    {
        return CachedStrings[423] ?? Decode(423, 7361, 9);
    }

    public static string Text424()
    {
        return CachedStrings[424] ?? Decode(424, 7370, 8);
    }

    public static string Text425()
    {
        return CachedStrings[425] ?? Decode(425, 7378, 6);
    }

    public static string Text426()
    {
        return CachedStrings[426] ?? Decode(426, 7384, 5);
    }

    public static string Text427()
    {
        return CachedStrings[427] ?? Decode(427, 7389, 11);
    }

    public static string Text428()
    {
        return CachedStrings[428] ?? Decode(428, 7400, 10);
    }

    public static string Text429()
    {
        return CachedStrings[429] ?? Decode(429, 7410, 19);
    }

    public static string Text430()
    {
        return CachedStrings[430] ?? Decode(430, 7429, 5);
    }

    public static string Text431()
    {
        return CachedStrings[431] ?? Decode(431, 7434, 19);
    }

    public static string Text432()
    {
        return CachedStrings[432] ?? Decode(432, 7453, 5);
    }

    public static string Text433()
    {
        return CachedStrings[433] ?? Decode(433, 7458, 13);
    }

    public static string Text434()
    {
        return CachedStrings[434] ?? Decode(434, 7471, 51);
    }

    public static string Text435()
    {
        return CachedStrings[435] ?? Decode(435, 7522, 78);
    }

    public static string Text436()
    {
        return CachedStrings[436] ?? Decode(436, 7600, 164);
    }

    public static string Text437()
    {
        return CachedStrings[437] ?? Decode(437, 7764, 72);
    }

    public static string Text438()
    {
        return CachedStrings[438] ?? Decode(438, 7836, 4);
    }

    public static string Text439()
    {
        return CachedStrings[439] ?? Decode(439, 7840, 2);
    }

    public static string Text440()
    {
        return CachedStrings[440] ?? Decode(440, 7842, 21);
    }

    public static string Text441()
    {
        return CachedStrings[441] ?? Decode(441, 7863, 18);
    }

    public static string Text442()
    {
        return CachedStrings[442] ?? Decode(442, 7881, 52);
    }

    public static string Text443()
    {
        return CachedStrings[443] ?? Decode(443, 7933, 21);
    }

    public static string Text444()
    {
        return CachedStrings[444] ?? Decode(444, 7954, 20);
    }

    public static string Text445()
    {
        return CachedStrings[445] ?? Decode(445, 7974, 13);
    }

    public static string Text446()
    {
        return CachedStrings[446] ?? Decode(446, 7987, 34);
    }

    public static string Text447()
    {
        return CachedStrings[447] ?? Decode(447, 8021, 7);
    }

    public static string Text448()
    {
        return CachedStrings[448] ?? Decode(448, 8028, 28);
    }

    public static string Text449()
    {
        return CachedStrings[449] ?? Decode(449, 8056, 6);
    }

    public static string Text450()
    {
        return CachedStrings[450] ?? Decode(450, 8062, 11);
    }

    public static string Text451()
    {
        return CachedStrings[451] ?? Decode(451, 8073, 21);
    }

    public static string Text452()
    {
        return CachedStrings[452] ?? Decode(452, 8094, 25);
    }

    static StringTable()
    {
        CachedStrings = new string[453];
        EncodedData = new byte[]
        {
            138, 198, 209, 218, 223, 195, 193, 204, 208, 202, 193, 197, 196, 211, 215, 212, 214, 203, 215, 202, 202,
            216, 206, 216, 193, 194, 220, 222, 196, 214, 215, 217, 239, 248, 249, 229, 231, 251, 233, 182, 198, 198,
            204, 200, 203, 206, 208, 192, 200, 180, 233, 200, 240, 238, 210, 204, 220, 226, 254, 192, 211, 242, 164,
            237, 199, 198, 199, 195, 181, 178, 151, 144, 165, 172, 199, 221, 219, 217, 201, 219, 196, 218, 134, 211,
            221, 193, 194, 193, 206, 206, 206, 207, 203, 217, 218, 219, 182, 183, 231, 245, 243, 241, 241, 241, 252,
            226, 253, 189, 186, 253, 254, 255, 231, 230, 229, 242, 227, 242, 225, 247, 239, 252, 237, 244, 235, 241,
            233, 169, 23, 117, 21, 15, 8, 2, 18, 109, 28, 31, 96, 0, 88, 89, 14, 25, 6, 5, 6, 69, 17, 28, 2, 2, 78, 12,
            22, 60, 60, 61, 29, 10, 32, 38, 35, 119, 47, 79, 47, 33, 44, 43, 69, 79, 66, 66, 92, 70, 95, 75, 76, 80,
            81, 81, 75, 84, 70, 91, 67, 84, 90, 82, 87, 65, 35, 37, 59, 44, 60, 59, 57, 61, 38, 34, 52, 36, 34, 34, 40,
            32, 46, 62, 59, 43, 59, 62, 40, 56, 55, 63, 35, 52, 63, 49, 56, 58, 5, 27, 13, 5, 29, 10, 1, 8, 16, 4, 5,
            0, 10, 19, 1, 23, 13, 19, 17, 21, 27, 29, 25, 26, 27, 29, 22, 20, 2, 20, 28, 16, 230, 248, 225, 239, 234,
            234, 239, 225, 227, 241, 229, 232, 224, 225, 235, 247, 244, 244, 251, 241, 251, 252, 247, 243, 247, 235,
            228, 225, 228, 254, 251, 231, 204, 194, 218, 218, 218, 195, 205, 222, 214, 194, 194, 210, 201, 203, 209,
            209, 223, 201, 221, 213, 223, 203, 213, 203, 215, 218, 222, 197, 217, 211, 219, 198, 162, 170, 186, 172,
            164, 188, 163, 163, 186, 174, 172, 178, 178, 166, 182, 177, 185, 180, 182, 183, 187, 188, 168, 191, 171,
            188, 190, 190, 176, 177, 167, 176, 158, 128, 141, 144, 132, 128, 133, 131, 145, 151, 146, 128, 143, 128,
            140, 145, 133, 145, 151, 144, 144, 156, 142, 146, 129, 128, 159, 132, 130, 146, 134, 148, 122, 123, 100,
            112, 103, 97, 98, 104, 112, 109, 97, 117, 115, 117, 101, 105, 118, 126, 126, 109, 108, 118, 123, 117, 102,
            117, 101, 125, 122, 11, 126, 122, 67, 69, 54, 74, 79, 92, 73, 76, 76, 71, 79, 83, 68, 66, 80, 82, 95, 94,
            86, 90, 95, 76, 72, 73, 64, 74, 79, 82, 87, 68, 64, 86, 37, 37, 62, 44, 60, 59, 56, 63, 59, 60, 35, 46, 40,
            49, 33, 55, 46, 44, 48, 60, 48, 95, 57, 49, 33, 54, 80, 52, 56, 51, 35, 61, 15, 5, 28, 1, 11, 1, 108, 26,
            10, 6, 14, 97, 3, 11, 23, 0, 122, 30, 22, 29, 10, 23, 25, 19, 0, 22, 19, 4, 4, 4, 29, 3, 239, 234, 251,
            231, 225, 251, 225, 236, 246, 230, 242, 232, 231, 235, 237, 255, 255, 255, 252, 240, 237, 235, 245, 243,
            241, 231, 241, 253, 250, 226, 250, 252, 219, 222, 205, 205, 199, 220, 216, 196, 204, 192, 212, 211, 201,
            208, 215, 212, 214, 196, 219, 216, 210, 220, 195, 219, 221, 198, 222, 213, 201, 197, 219, 194, 185, 184,
            185, 165, 177, 161, 163, 178, 161, 162, 163, 169, 163, 175, 173, 162, 178, 164, 168, 171, 183, 176, 174,
            180, 166, 170, 164, 190, 166, 167, 177, 167, 137, 142, 134, 157, 154, 134, 137, 158, 132, 145, 143, 140,
            145, 143, 129, 151, 159, 147, 153, 143, 151, 145, 155, 140, 135, 146, 156, 152, 144, 142, 147, 135, 101,
            126, 120, 102, 124, 107, 105, 127, 114, 98, 114, 117, 111, 115, 109, 106, 116, 110, 118, 112, 113, 113,
            117, 115, 102, 118, 98, 98, 115, 116, 96, 112, 82, 72, 77, 89, 90, 66, 69, 67, 87, 80, 85, 82, 79, 73, 67,
            65, 79, 75, 84, 80, 93, 94, 72, 88, 81, 92, 94, 87, 90, 94, 87, 65, 60, 42, 36, 60, 43, 60, 62, 40, 54, 54,
            50, 47, 47, 41, 35, 42, 47, 47, 40, 44, 42, 49, 51, 62, 43, 48, 60, 52, 58, 62, 57, 60, 30, 4, 14, 15, 29,
            10, 24, 2, 18, 23, 9, 14, 8, 16, 13, 11, 30, 20, 15, 21, 17, 28, 23, 14, 27, 17, 28, 24, 24, 16, 7, 105,
            224, 228, 225, 231, 144, 143, 251, 229, 231, 241, 229, 129, 225, 245, 235, 240, 234, 155, 240, 248, 232,
            246, 242, 250, 146, 252, 226, 245, 243, 229, 148, 224, 196, 194, 199, 199, 174, 198, 194, 217, 199, 209,
            211, 196, 197, 211, 164, 192, 194, 216, 221, 201, 202, 191, 209, 212, 220, 198, 195, 177, 218, 222, 217,
            220, 190, 203, 167, 175, 168, 188, 169, 185, 194, 165, 165, 181, 165, 175, 196, 163, 181, 169, 216, 182,
            174, 171, 181, 178, 188, 211, 162, 180, 162, 162, 166, 187, 131, 133, 143, 233, 129, 154, 152, 157, 151,
            151, 224, 150, 143, 137, 128, 138, 141, 251, 137, 140, 159, 147, 149, 155, 139, 243, 131, 148, 130, 247,
            157, 155, 126, 100, 8, 122, 107, 99, 105, 110, 118, 106, 103, 111, 105, 117, 97, 105, 117, 108, 103, 105,
            108, 118, 115, 111, 123, 103, 105, 117, 115, 123, 117, 108, 79, 79, 71, 95, 75, 93, 91, 95, 75, 87, 69, 69,
            67, 65, 69, 80, 86, 79, 93, 65, 91, 92, 89, 69, 87, 80, 69, 69, 83, 67, 85, 87, 38, 46, 38, 38, 58, 39,
            37, 35, 37, 52, 40, 36, 52, 34, 68, 55, 63, 47, 45, 43, 48, 54, 50, 58, 61, 61, 60, 40, 32, 62, 49, 34, 26,
            25, 7, 10, 11, 11, 25, 31, 7, 19, 18, 14, 5, 1, 17, 11, 25, 15, 17, 22, 16, 11, 14, 20, 21, 20, 21, 3, 31,
            25, 16, 16, 242, 248, 237, 248, 251, 234, 226, 238, 231, 240, 227, 233, 227, 234, 229, 225, 251, 239, 249,
            251, 255, 236, 249, 233, 235, 227, 245, 225, 247, 244, 255, 244, 205, 206, 193, 218, 220, 202, 216, 216,
            208, 205, 211, 205, 199, 201, 195, 208, 219, 220, 221, 219, 219, 217, 211, 207, 215, 210, 214, 197, 211,
            197, 221, 219, 185, 191, 173, 168, 170, 189, 169, 185, 183, 177, 174, 160, 181, 199, 166, 160, 189, 178,
            182, 217, 169, 182, 168, 181, 210, 161, 181, 165, 163, 165, 186, 166, 158, 153, 137, 135, 157, 142, 143,
            153, 139, 140, 142, 149, 148, 134, 138, 146, 149, 137, 147, 157, 151, 140, 136, 143, 155, 145, 133, 133,
            147, 147, 144, 144, 108, 110, 122, 123, 107, 107, 101, 96, 111, 102, 100, 104, 103, 115, 97, 96, 98, 120,
            116, 108, 109, 118, 106, 120, 102, 97, 105, 114, 119, 99, 119, 125, 75, 95, 71, 68, 71, 76, 94, 72, 82, 70,
            65, 85, 82, 79, 65, 75, 58, 89, 93, 94, 87, 81, 88, 82, 50, 95, 95, 94, 70, 55, 86, 80, 45, 34, 38, 37, 33,
            32, 60, 77, 38, 44, 51, 36, 42, 34, 39, 49, 90, 61, 42, 54, 51, 95, 43, 53, 55, 33, 53, 81, 49, 37, 59, 32,
            26, 107, 7, 27, 10, 10, 30, 109, 0, 26, 96, 9, 7, 17, 13, 11, 29, 123, 18, 22, 23, 17, 124, 20, 28, 29, 21,
            3, 118, 27, 17, 19, 254, 139, 250, 224, 233, 231, 248, 141, 228, 246, 236, 237, 134, 232, 241, 241, 255,
            233, 152, 250, 236, 240, 239, 238, 146, 253, 241, 229, 227, 229, 245, 249, 170, 196, 198, 169, 207, 220,
            172, 204, 204, 199, 160, 206, 212, 167, 202, 202, 206, 187, 209, 215, 190, 214, 207, 189, 220, 198, 220,
            221, 182, 219, 221, 222, 175, 203, 161, 165, 167, 164, 169, 205, 160, 166, 180, 182, 163, 162, 170, 197,
            191, 163, 177, 170, 170, 172, 220, 190, 179, 160, 181, 209, 161, 191, 177, 187, 234, 159, 128, 140, 128,
            239, 137, 129, 145, 134, 224, 132, 136, 131, 206, 144, 148, 146, 151, 151, 254, 158, 144, 145, 242, 151,
            153, 130, 130, 158, 154, 150, 126, 11, 97, 103, 125, 106, 126, 121, 2, 106, 110, 117, 105, 7, 114, 100,
            118, 110, 125, 106, 30, 106, 108, 121, 115, 103, 117, 17, 101, 114, 96, 21, 78, 78, 68, 76, 90, 74, 44, 78,
            80, 70, 65, 85, 67, 39, 69, 73, 78, 94, 74, 57, 90, 77, 83, 77, 50, 71, 81, 83, 90, 82, 52, 67, 35, 46, 63,
            73, 39, 33, 40, 40, 58, 67, 48, 51, 41, 36, 33, 33, 47, 41, 61, 89, 46, 45, 51, 62, 82, 53, 37, 63, 53, 35,
            61, 58, 4, 107, 28, 27, 7, 8, 11, 8, 16, 99, 2, 4, 1, 14, 10, 101, 19, 29, 120, 28, 18, 12, 25, 20, 20,
            115, 21, 29, 5, 30, 18, 117, 253, 227, 225, 229, 235, 143, 254, 232, 246, 246, 242, 239, 134, 245, 225,
            241, 239, 233, 246, 234, 158, 251, 249, 254, 254, 242, 226, 244, 150, 242, 236, 240, 201, 171, 205, 209,
            203, 204, 217, 217, 199, 163, 215, 200, 210, 207, 164, 209, 213, 203, 184, 216, 205, 220, 188, 217, 215,
            192, 211, 177, 218, 222, 217, 220, 190, 203, 167, 175, 168, 188, 169, 185, 232, 165, 165, 181, 165, 175,
            196, 171, 191, 163, 172, 217, 184, 182, 174, 174, 166, 211, 162, 190, 161, 164, 212, 167, 133, 156, 232,
            134, 128, 131, 149, 237, 132, 140, 146, 225, 147, 148, 141, 139, 157, 251, 145, 151, 138, 154, 142, 142,
            151, 144, 132, 241, 147, 143, 151, 144, 122, 127, 8, 100, 103, 97, 121, 126, 2, 108, 118, 100, 116, 7, 116,
            100, 104, 111, 113, 109, 119, 112, 114, 29, 98, 97, 121, 124, 119, 101, 109, 21, 65, 78, 81, 41, 72, 64,
            94, 72, 75, 68, 78, 33, 84, 66, 66, 64, 72, 94, 86, 90, 91, 76, 60, 89, 87, 85, 81, 68, 90, 67, 52, 86, 37,
            37, 59, 61, 60, 46, 37, 35, 54, 67, 53, 47, 47, 54, 49, 32, 90, 56, 48, 60, 61, 52, 92, 41, 32, 38, 62, 50,
            55, 35, 49, 85, 9, 4, 5, 4, 7, 27, 108, 31, 13, 15, 12, 3, 7, 4, 15, 101, 14, 9, 25, 23, 13, 30, 31, 9, 27,
            28, 30, 113, 2, 5, 21, 27, 138, 255, 250, 240, 142, 236, 237, 249, 225, 235, 128, 237, 233, 232, 244, 133,
            254, 244, 178, 248, 238, 239, 240, 228, 146, 255, 241, 229, 243, 229, 245, 249, 170, 217, 205, 202, 219,
            221, 223, 196, 212, 198, 160, 204, 195, 213, 195, 192, 186, 214, 217, 205, 221, 215, 217, 217, 178, 220,
            197, 197, 198, 194, 192, 181, 184, 174, 188, 188, 188, 161, 165, 163, 165, 195, 183, 168, 168, 163, 171,
            178, 218, 190, 171, 186, 191, 175, 185, 221, 179, 189, 169, 209, 165, 184, 185, 176, 234, 136, 137, 154,
            154, 239, 143, 130, 140, 149, 133, 147, 146, 231, 144, 151, 143, 158, 248, 159, 159, 147, 143, 152, 242,
            131, 153, 135, 153, 131, 244, 128, 100, 123, 97, 127, 97, 123, 12, 98, 114, 102, 110, 1, 101, 107, 107,
            118, 127, 27, 124, 124, 127, 115, 112, 114, 113, 114, 100, 116, 22, 116, 97, 103, 89, 68, 90, 41, 94, 93,
            69, 67, 86, 35, 84, 73, 84, 72, 83, 37, 72, 90, 81, 74, 91, 77, 78, 82, 64, 51, 87, 94, 66, 88, 52, 66, 43,
            34, 60, 47, 33, 61, 76, 63, 39, 51, 44, 32, 37, 34, 68, 49, 63, 54, 40, 54, 44, 62, 46, 36, 82, 39, 53, 60,
            38, 125, 49, 45, 9, 14, 24, 29, 7, 0, 2, 109, 17, 2, 22, 4, 22, 8, 13, 11, 14, 123, 31, 11, 31, 17, 8, 125,
            0, 22, 6, 30, 29, 18, 116, 17, 235, 255, 233, 235, 239, 252, 233, 141, 241, 224, 232, 228, 235, 230, 132,
            228, 254, 255, 152, 250, 241, 243, 233, 240, 252, 147, 226, 244, 248, 246, 249, 240, 170, 223, 199, 131,
            193, 223, 216, 196, 205, 205, 160, 212, 200, 197, 203, 208, 212, 223, 221, 221, 190, 207, 206, 216, 209,
            214, 212, 216, 216, 208, 180, 211, 165, 167, 164, 166, 185, 166, 162, 170, 194, 160, 181, 179, 180, 162,
            170, 177, 218, 180, 190, 191, 222, 182, 184, 184, 188, 167, 185, 165, 175, 215, 183, 186, 132, 159, 129,
            135, 155, 138, 236, 143, 144, 134, 129, 138, 230, 151, 129, 151, 153, 158, 150, 141, 254, 139, 149, 152,
            129, 243, 147, 144, 154, 155, 244, 153, 107, 101, 111, 124, 111, 104, 105, 13, 109, 119, 104, 100, 116,
            116, 4, 118, 127, 107, 121, 107, 127, 107, 115, 111, 18, 114, 101, 101, 121, 104, 125, 123, 73, 89, 77, 68,
            75, 65, 88, 45, 67, 86, 84, 78, 79, 73, 71, 87, 95, 86, 93, 87, 74, 63, 95, 72, 64, 65, 85, 95, 66, 72, 64,
            92, 39, 46, 59, 61, 47, 34, 60, 77, 33, 54, 50, 51, 35, 41, 48, 58, 62, 58, 44, 60, 94, 60, 41, 47, 32, 54,
            62, 37, 41, 35, 61, 56, 15, 65, 11, 6, 0, 1, 9, 14, 22, 99, 16, 19, 15, 8, 22, 101, 9, 18, 26, 21, 23, 17,
            27, 14, 114, 0, 4, 16, 4, 3, 116, 27, 229, 232, 241, 234, 226, 234, 140, 236, 228, 247, 229, 243, 134, 229,
            225, 227, 245, 233, 253, 153, 247, 241, 239, 233, 247, 242, 244, 145, 243, 246, 247, 253, 222, 206, 208,
            221, 174, 203, 205, 217, 199, 163, 212, 200, 203, 194, 164, 209, 211, 214, 221, 202, 202, 222, 209, 205,
            178, 217, 195, 222, 216, 183, 222, 198, 165, 165, 170, 201, 187, 186, 165, 169, 194, 170, 174, 181, 163,
            181, 178, 164, 182, 219, 160, 180, 178, 223, 165, 184, 179, 161, 208, 184, 184, 178, 160, 177, 159, 155,
            132, 128, 141, 142, 152, 136, 226, 128, 143, 143, 128, 139, 141, 134, 142, 149, 151, 154, 145, 138, 146,
            137, 242, 139, 145, 146, 130, 136, 149, 151, 101, 121, 124, 9, 111, 97, 127, 100, 125, 109, 117, 109, 106,
            116, 4, 100, 116, 104, 113, 102, 105, 126, 110, 115, 123, 125, 119, 98, 22, 118, 122, 102, 67, 84, 88, 72,
            74, 75, 69, 67, 69, 35, 81, 84, 73, 83, 65, 65, 69, 82, 92, 92, 80, 75, 85, 91, 91, 86, 66, 49, 87, 69, 93,
            65, 34, 42, 42, 38, 60, 59, 76, 36, 38, 38, 46, 53, 47, 51, 61, 58, 51, 53, 43, 60, 44, 43, 92, 47, 61, 36,
            51, 62, 35, 57, 32, 85, 14, 10, 28, 12, 8, 0, 30, 0, 3, 23, 96, 13, 7, 9, 3, 16, 27, 28, 29, 121, 18, 16,
            31, 22, 13, 7, 25, 28, 19, 24, 1, 1, 227, 236, 230, 230, 252, 234, 140, 225, 237, 244, 255, 241, 244, 238,
            235, 247, 243, 239, 225, 153, 250, 250, 240, 252, 235, 246, 244, 145, 254, 254, 243, 253, 213, 219, 218,
            192, 193, 221, 197, 217, 219, 202, 199, 207, 201, 213, 193, 165, 214, 212, 207, 198, 206, 205, 213, 210,
            192, 218, 196, 200, 223, 208, 218, 218, 184, 174, 200, 165, 161, 184, 179, 189, 176, 170, 175, 179, 175,
            179, 189, 197, 171, 174, 177, 186, 181, 182, 178, 169, 210, 186, 190, 165, 179, 176, 177, 167, 234, 137,
            129, 142, 135, 129, 152, 237, 145, 142, 129, 141, 138, 142, 138, 145, 250, 143, 145, 151, 135, 150, 146,
            137, 242, 145, 153, 133, 246, 147, 145, 150, 99, 102, 105, 101, 14, 97, 121, 96, 103, 113, 105, 98, 6, 97,
            104, 106, 123, 111, 24, 107, 123, 126, 112, 29, 118, 124, 101, 115, 122, 114, 20, 120, 69, 69, 77, 80, 46,
            92, 65, 76, 78, 79, 77, 78, 72, 66, 93, 37, 89, 83, 89, 75, 62, 73, 93, 79, 81, 91, 81, 67, 54, 89, 87, 93,
            43, 57, 72, 39, 56, 46, 62, 46, 42, 34, 50, 65, 48, 38, 54, 38, 50, 58, 42, 75, 94, 49, 42, 60, 32, 48, 56,
            48, 36, 69, 84, 55, 3, 5, 9, 27, 23, 111, 26, 12, 16, 1, 9, 15, 7, 21, 29, 79, 30, 26, 12, 28, 10, 22, 17,
            24, 114, 23, 17, 5, 19, 3, 29, 24, 239, 153, 136, 250, 227, 238, 224, 225, 230, 226, 244, 228, 242, 238,
            233, 224, 154, 238, 246, 240, 239, 234, 249, 244, 246, 246, 254, 229, 255, 241, 253, 240, 216, 171, 203,
            197, 193, 205, 172, 195, 193, 207, 207, 195, 166, 197, 200, 202, 216, 187, 218, 214, 209, 211, 217, 220,
            220, 179, 195, 212, 196, 222, 213, 217, 202, 169, 161, 174, 189, 170, 190, 164, 163, 175, 192, 163, 191,
            179, 161, 164, 218, 175, 177, 180, 187, 172, 168, 188, 191, 163, 164, 171, 214, 186, 177, 177, 131, 158,
            133, 128, 128, 155, 236, 129, 141, 141, 135, 149, 131, 159, 144, 229, 151, 158, 156, 144, 139, 146, 136,
            152, 138, 135, 240, 133, 159, 153, 141, 129, 111, 115, 124, 9, 96, 122, 97, 111, 103, 113, 99, 110, 115,
            105, 112, 5, 105, 110, 117, 25, 127, 105, 123, 29, 127, 122, 126, 17, 123, 118, 108, 21, 73, 68, 73, 69,
            75, 92, 79, 72, 34, 74, 83, 79, 83, 75, 72, 37, 84, 78, 84, 85, 87, 89, 60, 84, 84, 93, 69, 93, 90, 55, 90,
            67, 38, 75, 38, 63, 34, 93, 76, 33, 39, 45, 64, 45, 35, 41, 35, 49, 50, 91, 43, 44, 60, 44, 40, 47, 59, 61,
            55, 81, 37, 34, 54, 38, 30, 25, 104, 28, 30, 31, 9, 31, 98, 15, 15, 22, 3, 21, 100, 17, 8, 18, 21, 121, 18,
            11, 14, 20, 31, 115, 2, 5, 4, 30, 25, 117, 248, 228, 253, 231, 234, 143, 234, 225, 237, 236, 242, 129, 229,
            226, 237, 233, 243, 245, 255, 153, 253, 250, 245, 241, 146, 242, 242, 226, 150, 240, 241, 225, 206, 202,
            220, 204, 132, 220, 213, 222, 198, 194, 212, 196, 210, 206, 201, 192, 186, 213, 215, 206, 190, 220, 201,
            207, 192, 214, 222, 197, 201, 195, 221, 216, 175, 184, 188, 168, 163, 191, 204, 169, 163, 183, 165, 160,
            162, 163, 196, 161, 187, 175, 189, 189, 183, 185, 186, 221, 182, 178, 164, 180, 166, 182, 166, 161, 234,
            146, 141, 136, 156, 239, 129, 130, 140, 151, 136, 225, 130, 134, 157, 229, 136, 148, 143, 134, 144, 138,
            145, 159, 151, 129, 240, 131, 151, 153, 159, 245, 110, 110, 102, 122, 107, 112, 126, 108, 108, 104, 0, 111,
            114, 110, 104, 96, 26, 119, 121, 126, 30, 115, 121, 124, 118, 19, 118, 120, 100, 100, 96, 106, 92, 74, 68,
            92, 75, 47, 64, 76, 81, 87, 95, 87, 71, 75, 81, 64, 58, 72, 76, 75, 87, 81, 91, 66, 83, 84, 87, 49, 81, 69,
            91, 64, 58, 52, 43, 38, 32, 44, 45, 57, 66, 32, 47, 47, 37, 38, 48, 69, 51, 50, 62, 89, 61, 55, 61, 47, 59,
            61, 52, 52, 46, 87, 36, 58, 29, 14, 26, 105, 29, 30, 30, 25, 72, 13, 5, 22, 15, 3, 100, 17, 21, 4, 27, 17,
            31, 13, 124, 9, 29, 12, 20, 16, 2, 18, 116, 1, 229, 244, 230, 252, 227, 237, 233, 255, 130, 240, 249, 242,
            226, 230, 240, 224, 154, 254, 234, 235, 241, 237, 227, 243, 231, 254, 242, 244, 228, 151, 241, 231, 216,
            196, 218, 214, 195, 202, 223, 222, 195, 196, 197, 161, 195, 213, 214, 202, 200, 196, 212, 208, 208, 218,
            188, 216, 192, 193, 223, 195, 201, 196, 209, 195, 175, 185, 161, 189, 183, 207, 169, 191, 176, 172, 178,
            190, 181, 179, 165, 177, 191, 219, 189, 171, 172, 176, 174, 162, 162, 161, 191, 178, 179, 179, 161, 167,
            143, 152, 141, 133, 139, 140, 152, 237, 132, 145, 143, 140, 230, 144, 140, 128, 136, 158, 248, 158, 140,
            144, 137, 141, 242, 155, 145, 135, 159, 153, 147, 245, 101, 121, 108, 108, 124, 15, 121, 99, 107, 108, 110,
            1, 111, 105, 112, 96, 104, 104, 125, 122, 106, 31, 121, 101, 113, 118, 96, 101, 22, 122, 125, 123, 95, 88,
            40, 69, 71, 66, 69, 89, 34, 76, 70, 71, 85, 66, 80, 37, 92, 94, 76, 90, 86, 63, 90, 82, 64, 51, 89, 95, 66,
            88, 52, 90, 58, 63, 33, 38, 32, 79, 62, 40, 54, 54, 50, 47, 47, 41, 35, 69, 53, 46, 44, 41, 43, 43, 92, 42,
            59, 61, 52, 62, 33, 87, 37, 32, 11, 7, 1, 15, 23, 111, 25, 30, 11, 13, 7, 97, 17, 15, 1, 11, 122, 8, 29,
            13, 126, 9, 29, 17, 7, 22, 3, 2, 19, 27, 17, 22, 254, 139, 225, 231, 253, 234, 254, 249, 130, 246, 240,
            229, 231, 243, 225, 133, 254, 254, 244, 252, 234, 250, 156, 240, 247, 225, 247, 244, 150, 243, 241, 246,
            198, 202, 218, 204, 174, 220, 201, 217, 162, 198, 216, 196, 197, 167, 193, 221, 223, 216, 205, 205, 219,
            191, 213, 219, 178, 196, 216, 216, 218, 210, 180, 215, 175, 172, 161, 167, 206, 189, 169, 185, 183, 177,
            174, 193, 182, 181, 173, 171, 174, 219, 187, 171, 187, 190, 168, 184, 210, 183, 162, 190, 166, 215, 181,
            185, 158, 142, 154, 233, 154, 157, 153, 131, 129, 130, 148, 132, 230, 136, 148, 128, 148, 251, 155, 149,
            145, 140, 153, 253, 148, 150, 132, 146, 158, 247, 144, 144, 107, 103, 100, 102, 109, 110, 120, 104, 40,
            100, 111, 117, 105, 7, 112, 109, 104, 116, 111, 25, 108, 126, 117, 110, 119, 97, 98, 126, 100, 23, 119,
            122, 71, 70, 65, 93, 46, 93, 67, 65, 78, 65, 65, 66, 77, 39, 81, 86, 95, 59, 95, 75, 95, 81, 72, 61, 64,
            86, 70, 94, 93, 82, 52, 66, 43, 34, 60, 47, 33, 61, 76, 46, 35, 47, 44, 65, 37, 40, 42, 49, 51, 53, 45, 60,
            94, 61, 46, 56, 51, 56, 36, 48, 52, 59, 49, 85, 28, 2, 13, 30, 110, 6, 2, 9, 7, 27, 96, 5, 7, 19, 5, 7, 27,
            8, 29, 121, 13, 28, 20, 24, 31, 18, 112, 18, 25, 27, 1, 24, 228, 139, 248, 251, 225, 236, 233, 233, 247,
            241, 229, 129, 246, 245, 235, 230, 154, 253, 237, 247, 253, 235, 245, 242, 252, 147, 228, 227, 255, 240,
            243, 240, 216, 171, 219, 204, 223, 218, 201, 195, 193, 198, 160, 213, 223, 215, 193, 165, 217, 212, 214,
            202, 202, 205, 221, 212, 220, 199, 176, 212, 206, 195, 209, 219, 185, 162, 167, 167, 206, 186, 191, 168,
            176, 195, 178, 174, 170, 162, 166, 160, 189, 178, 182, 217, 186, 186, 191, 177, 179, 161, 181, 209, 191,
            177, 212, 162, 130, 130, 132, 140, 238, 138, 148, 136, 129, 227, 133, 153, 131, 132, 145, 145, 159, 251,
            136, 139, 151, 145, 136, 253, 128, 150, 132, 132, 132, 153, 244, 134, 111, 127, 8, 106, 97, 98, 97, 100,
            118, 3, 114, 110, 106, 107, 102, 100, 121, 112, 24, 108, 109, 122, 125, 115, 118, 19, 127, 99, 22, 121,
            123, 97, 42, 66, 70, 41, 71, 92, 44, 65, 75, 72, 69, 33, 79, 75, 77, 78, 95, 59, 90, 92, 74, 72, 89, 88,
            92, 51, 95, 95, 54, 86, 71, 53, 40, 50, 72, 58, 43, 35, 41, 46, 54, 67, 38, 51, 41, 42, 68, 50, 50, 62, 42,
            60, 94, 53, 51, 52, 60, 83, 35, 52, 34, 87, 61, 59, 30, 4, 104, 31, 15, 3, 25, 8, 17, 99, 20, 9, 3, 9, 100,
            0, 22, 8, 29, 121, 9, 23, 25, 19, 114, 16, 17, 2, 19, 119, 1, 27, 227, 228, 230, 137, 239, 227, 224, 141,
            230, 234, 243, 245, 239, 233, 231, 241, 154, 239, 247, 233, 158, 254, 242, 228, 146, 224, 255, 252, 243,
            151, 241, 237, 195, 216, 220, 218, 174, 199, 205, 219, 203, 205, 199, 161, 193, 213, 203, 208, 202, 187,
            215, 203, 218, 218, 206, 151, 197, 218, 196, 217, 182, 216, 194, 208, 184, 203, 189, 186, 167, 161, 171,
            205, 171, 165, 192, 182, 174, 174, 168, 160, 218, 169, 189, 173, 171, 173, 178, 221, 162, 161, 185, 191,
            162, 215, 177, 173, 143, 136, 232, 140, 150, 138, 143, 152, 150, 134, 224, 133, 131, 132, 136, 132, 136,
            158, 248, 141, 145, 255, 154, 146, 128, 243, 148, 158, 246, 155, 155, 154, 122, 11, 106, 108, 105, 102,
            98, 13, 107, 109, 110, 100, 116, 7, 104, 96, 124, 111, 24, 107, 119, 120, 116, 105, 18, 117, 101, 125, 122,
            23, 119, 103, 69, 88, 91, 41, 65, 90, 88, 72, 80, 35, 78, 64, 82, 82, 86, 68, 86, 59, 81, 87, 77, 90, 78,
            73, 50, 70, 64, 85, 87, 67, 81, 53, 46, 46, 36, 44, 58, 42, 76, 46, 48, 38, 33, 53, 35, 71, 37, 41, 46, 62,
            42, 89, 58, 45, 51, 45, 82, 39, 34, 36, 56, 52, 53, 33, 15, 107, 7, 25, 11, 1, 108, 14, 14, 12, 19, 4, 102,
            1, 1, 17, 25, 19, 120, 24, 14, 15, 16, 4, 114, 31, 17, 5, 19, 5, 21, 25, 138, 238, 251, 234, 239, 255, 233,
            141, 239, 230, 242, 230, 227, 173, 235, 227, 252, 232, 253, 237, 158, 243, 245, 240, 251, 231, 144, 227,
            243, 227, 225, 231, 196, 216, 168, 219, 203, 201, 201, 223, 199, 205, 195, 196, 213, 167, 199, 202, 212,
            200, 204, 203, 223, 214, 210, 201, 178, 213, 223, 195, 211, 222, 211, 219, 202, 187, 186, 160, 163, 174,
            190, 180, 194, 182, 174, 168, 183, 178, 161, 197, 185, 179, 189, 186, 181, 223, 184, 184, 180, 178, 165,
            189, 162, 215, 189, 187, 158, 142, 154, 154, 139, 140, 152, 237, 135, 155, 131, 132, 150, 147, 228, 136,
            147, 149, 141, 138, 254, 154, 144, 142, 151, 154, 150, 241, 147, 155, 135, 156, 108, 11, 109, 113, 109,
            106, 124, 121, 107, 108, 110, 1, 103, 97, 112, 96, 104, 27, 122, 124, 120, 112, 110, 120, 18, 122, 126, 98,
            98, 114, 117, 113, 42, 68, 78, 64, 64, 47, 77, 94, 34, 85, 65, 77, 83, 66, 87, 37, 92, 73, 87, 84, 62, 85,
            83, 84, 92, 51, 95, 95, 54, 86, 90, 81, 74, 36, 58, 73, 32, 32, 56, 77, 39, 59, 41, 50, 50, 52, 68, 42, 44,
            62, 42, 89, 41, 55, 57, 47, 55, 83, 35, 52, 58, 50, 55, 33, 106, 28, 0, 12, 0, 111, 24, 5, 7, 13, 96, 4,
            10, 20, 1, 101, 25, 26, 11, 28, 126, 10, 15, 20, 28, 20, 112, 2, 19, 3, 116, 2, 227, 255, 224, 137, 251,
            225, 229, 226, 236, 131, 225, 237, 234, 135, 229, 235, 227, 155, 235, 246, 243, 250, 156, 255, 247, 231,
            231, 244, 243, 249, 148, 249, 195, 192, 205, 169, 199, 220, 172, 223, 199, 215, 213, 211, 200, 167, 214,
            192, 206, 206, 202, 215, 205, 149, 213, 219, 178, 196, 216, 216, 218, 210, 180, 217, 171, 191, 173, 187,
            175, 163, 204, 172, 178, 179, 172, 184, 198, 174, 170, 177, 181, 219, 172, 184, 188, 179, 185, 221, 180,
            188, 162, 209, 179, 175, 183, 176, 154, 159, 232, 128, 128, 155, 137, 159, 145, 134, 131, 149, 230, 143,
            133, 147, 147, 149, 159, 249, 156, 134, 252, 137, 157, 131, 240, 133, 153, 247, 145, 153, 121, 98, 110, 9,
            107, 99, 127, 104, 107, 101, 0, 101, 111, 116, 112, 108, 116, 120, 108, 25, 117, 122, 101, 29, 103, 125,
            121, 96, 99, 114, 20, 118, 66, 78, 75, 66, 71, 65, 66, 72, 80, 35, 76, 68, 64, 83, 36, 87, 83, 92, 80, 77,
            62, 89, 73, 81, 94, 51, 83, 67, 89, 68, 71, 53, 36, 42, 60, 60, 60, 46, 32, 77, 45, 54, 52, 36, 52, 71, 46,
            42, 51, 53, 88, 42, 42, 45, 61, 52, 53, 59, 36, 46, 60, 56, 61, 59, 118, 1, 7, 0, 0, 113, 108, 2, 12, 99,
            21, 18, 15, 9, 3, 101, 13, 19, 29, 11, 27, 127, 27, 15, 29, 6, 0, 113, 30, 22, 2, 28, 228, 236, 136, 230,
            252, 235, 233, 255, 130, 246, 238, 232, 233, 233, 132, 236, 244, 239, 253, 235, 237, 250, 255, 233, 146,
            246, 232, 242, 243, 231, 224, 149, 199, 194, 198, 220, 221, 175, 192, 196, 207, 202, 212, 161, 201, 193,
            194, 214, 223, 207, 184, 223, 219, 203, 223, 213, 178, 213, 223, 195, 182, 216, 196, 193, 163, 164, 166,
            201, 188, 170, 184, 184, 176, 173, 169, 175, 161, 199, 171, 176, 174, 171, 173, 173, 222, 168, 181, 179,
            182, 188, 167, 209, 167, 162, 181, 185, 131, 141, 145, 233, 157, 138, 152, 237, 148, 130, 140, 148, 131,
            148, 228, 140, 148, 143, 151, 249, 141, 154, 144, 152, 145, 135, 145, 130, 246, 158, 135, 245, 104, 110,
            111, 96, 96, 15, 126, 104, 118, 118, 114, 111, 117, 7, 104, 100, 116, 124, 109, 120, 121, 122, 28, 106,
            123, 103, 120, 17, 116, 114, 114, 122, 88, 78, 40, 72, 72, 91, 73, 95, 34, 74, 78, 82, 82, 66, 69, 65, 58,
            94, 64, 92, 93, 74, 72, 88, 113, 124, 116, 116, 54, 100, 113, 116, 24, 8, 0, 73, 29, 27, 3, 29, 18, 6, 4,
            65, 7, 1, 16, 0, 8, 91, 54, 73, 94, 16, 26, 93, 82, 28, 18, 27, 19, 20, 0, 6, 106, 47, 45, 47, 39, 33, 37,
            57, 43, 44, 46, 50, 102, 35, 33, 35, 51, 53, 49, 45, 55, 48, 50, 125, 60, 60, 36, 113, 55, 33, 53, 60, 198,
            202, 202, 197, 203, 143, 132, 200, 204, 192, 210, 216, 214, 211, 193, 193, 154, 212, 202, 153, 208, 208,
            200, 157, 192, 214, 209, 213, 215, 213, 216, 208, 163, 171, 252, 230, 225, 175, 224, 236, 240, 228, 229,
            161, 242, 232, 164, 246, 255, 250, 234, 250, 246, 191, 239, 246, 251, 227, 224, 244, 242, 173, 180, 225,
            130, 142, 200, 140, 150, 159, 158, 136, 145, 144, 137, 142, 136, 199, 144, 138, 149, 144, 216, 141, 145,
            144, 220, 145, 157, 157, 151, 209, 149, 152, 129, 153, 174, 235, 166, 166, 186, 239, 174, 168, 226, 177,
            165, 160, 162, 231, 6, 114, 250, 143, 176, 176, 173, 255, 181, 174, 242, 178, 240, 129, 132, 152, 144, 245,
            73, 68, 70, 71, 75, 76, 88, 68, 77, 77, 14, 1, 114, 72, 4, 70, 85, 85, 94, 80, 76, 82, 16, 29, 70, 74, 64,
            84, 22, 94, 64, 70, 42, 101, 105, 100, 107, 53, 44, 89, 106, 102, 114, 100, 38, 110, 119, 37, 116, 116,
            108, 113, 119, 113, 123, 61, 102, 123, 113, 101, 54, 116, 117, 123, 74, 9, 13, 73, 10, 10, 0, 8, 22, 6, 4,
            79, 50, 30, 20, 0, 90, 15, 16, 28, 94, 28, 19, 19, 28, 22, 19, 5, 31, 24, 26, 85, 36, 42, 37, 44, 110, 42,
            52, 44, 33, 55, 44, 56, 102, 38, 55, 101, 41, 51, 55, 46, 48, 113, 24, 56, 62, 54, 36, 56, 56, 48, 122,
            123, 132, 232, 201, 199, 205, 202, 192, 238, 206, 204, 211, 196, 202, 197, 200, 236, 212, 207, 202, 214,
            255, 205, 217, 157, 203, 220, 197, 145, 197, 194, 198, 208, 170, 242, 231, 252, 174, 248, 237, 227, 246,
            163, 244, 238, 166, 247, 225, 247, 247, 250, 246, 252, 240, 235, 240, 228, 178, 247, 245, 253, 243, 227,
            241, 181, 158, 131, 141, 154, 139, 207, 131, 143, 136, 134, 131, 149, 149, 216, 131, 151, 147, 159, 183,
            155, 148, 154, 159, 137, 129, 148, 130, 152, 146, 161, 157, 144, 189, 132, 170, 163, 171, 172, 184, 190,
            141, 161, 170, 164, 165, 179, 228, 171, 187, 182, 189, 150, 188, 181, 185, 190, 166, 157, 177, 188, 179,
            180, 187, 185, 101, 73, 66, 76, 77, 91, 98, 76, 79, 70, 111, 67, 76, 66, 71, 81, 26, 79, 65, 73, 91, 112,
            94, 87, 87, 80, 68, 101, 79, 71, 81, 86, 101, 103, 71, 107, 100, 106, 111, 121, 86, 122, 112, 100, 73, 112,
            106, 96, 104, 59, 55, 57, 109, 124, 116, 120, 127, 114, 95, 102, 120, 114, 102, 118, 5, 7, 39, 30, 0, 10,
            30, 62, 22, 2, 20, 20, 21, 4, 11, 9, 41, 15, 25, 13, 11, 12, 49, 24, 1, 0, 17, 22, 19, 20, 27, 25, 7, 46,
            59, 58, 47, 40, 41, 63, 39, 51, 47, 50, 47, 51, 43, 55, 35, 22, 61, 42, 45, 62, 59, 56, 1, 54, 55, 62, 51,
            119, 1, 28, 138, 248, 205, 196, 199, 205, 195, 193, 198, 207, 194, 205, 241, 198, 214, 203, 211, 213, 223,
            237, 214, 214, 207, 157, 209, 210, 222, 223, 217, 195, 148, 215, 239, 171, 253, 231, 234, 224, 226, 232,
            172, 163, 197, 247, 227, 245, 253, 241, 242, 242, 246, 254, 190, 235, 244, 252, 230, 179, 244, 244, 230,
            242, 250, 241, 153, 203, 135, 135, 206, 155, 132, 136, 194, 140, 130, 139, 131, 132, 144, 197, 210, 159,
            153, 141, 159, 211, 220, 141, 151, 129, 157, 152, 133, 132, 157, 154, 164, 184, 228, 233, 161, 187, 164,
            168, 176, 227, 175, 163, 172, 162, 167, 177, 169, 251, 172, 177, 191, 171, 252, 168, 161, 182, 240, 184,
            162, 254, 244, 188, 89, 11, 68, 70, 93, 91, 12, 90, 75, 87, 72, 1, 79, 83, 10, 73, 88, 87, 125, 87, 89, 86,
            82, 88, 94, 81, 92, 97, 68, 88, 80, 65, 114, 127, 88, 123, 97, 107, 88, 116, 114, 102, 32, 117, 110, 98,
            36, 102, 117, 117, 118, 124, 125, 107, 117, 114, 124, 51, 126, 112, 123, 114, 120, 119, 6, 56, 28, 8, 26,
            26, 31, 15, 22, 13, 51, 2, 20, 14, 20, 17, 41, 24, 10, 16, 14, 11, 51, 13, 23, 29, 3, 81, 2, 31, 17, 85,
            14, 25, 7, 25, 110, 60, 56, 44, 54, 38, 45, 36, 40, 51, 55, 101, 51, 53, 120, 56, 126, 49, 57, 42, 114, 2,
            37, 52, 36, 46, 116, 16, 210, 206, 203, 220, 218, 192, 222, 141, 214, 194, 194, 143, 134, 233, 203, 209,
            210, 210, 214, 222, 158, 214, 207, 157, 192, 198, 222, 159, 212, 195, 218, 241, 239, 231, 237, 253, 235,
            192, 199, 239, 246, 237, 195, 224, 232, 228, 225, 233, 222, 254, 244, 252, 234, 250, 211, 255, 248, 246,
            243, 229, 210, 254, 245, 249, 133, 140, 172, 140, 130, 138, 152, 136, 194, 140, 130, 139, 131, 132, 144,
            139, 155, 150, 157, 154, 145, 147, 137, 144, 156, 128, 208, 217, 149, 152, 152, 128, 167, 165, 184, 168,
            188, 174, 161, 168, 182, 166, 178, 178, 230, 239, 180, 164, 168, 186, 181, 188, 170, 186, 174, 190, 189,
            183, 181, 241, 254, 251, 244, 245, 2, 0, 68, 64, 64, 74, 12, 23, 2, 95, 78, 64, 75, 66, 87, 5, 89, 84, 84,
            76, 83, 81, 79, 29, 66, 82, 66, 80, 91, 82, 64, 80, 120, 120, 40, 106, 97, 107, 105, 45, 77, 97, 106, 100,
            101, 115, 119, 37, 124, 116, 109, 119, 122, 37, 60, 61, 58, 51, 210, 166, 54, 120, 122, 121, 19, 75, 28, 1,
            11, 79, 10, 4, 16, 16, 20, 65, 70, 6, 22, 0, 90, 23, 17, 10, 10, 26, 24, 71, 82, 1, 21, 23, 31, 25, 17, 85,
            51, 36, 61, 59, 110, 60, 41, 44, 48, 32, 40, 17, 52, 40, 39, 32, 62, 46, 42, 60, 24, 42, 50, 62, 38, 58,
            63, 63, 2, 46, 36, 48, 142, 139, 203, 198, 219, 195, 200, 141, 204, 204, 212, 129, 194, 200, 132, 209, 210,
            218, 204, 131, 158, 159, 221, 222, 198, 218, 223, 223, 150, 151, 210, 212, 227, 231, 237, 237, 180, 175,
            216, 229, 231, 163, 227, 237, 239, 247, 230, 234, 251, 233, 252, 185, 247, 236, 188, 255, 231, 224, 233,
            171, 182, 227, 252, 240, 202, 133, 137, 132, 139, 207, 143, 130, 151, 143, 132, 193, 136, 136, 144, 197,
            152, 158, 216, 154, 145, 143, 149, 152, 150, 221, 159, 129, 147, 153, 187, 151, 160, 174, 171, 189, 161,
            191, 169, 163, 131, 160, 180, 168, 169, 169, 168, 172, 180, 190, 189, 163, 173, 174, 176, 243, 163, 166,
            181, 163, 175, 178, 172, 176, 73, 94, 92, 70, 92, 126, 89, 72, 80, 90, 0, 100, 94, 66, 71, 80, 78, 84, 74,
            125, 91, 83, 89, 73, 87, 119, 85, 93, 83, 67, 81, 81, 121, 104, 122, 96, 126, 123, 126, 120, 108, 119, 114,
            116, 99, 105, 97, 114, 78, 122, 122, 117, 123, 122, 102, 110, 99, 127, 62, 101, 119, 117, 120, 112, 14, 14,
            27, 0, 9, 1, 9, 31, 54, 2, 2, 13, 3, 71, 32, 0, 9, 18, 31, 23, 27, 13, 40, 21, 23, 83, 80, 24, 5, 87, 26,
            26, 62, 107, 41, 63, 47, 38, 32, 44, 32, 47, 37, 97, 110, 46, 55, 101, 46, 51, 61, 121, 51, 48, 56, 40, 62,
            54, 112, 34, 33, 62, 32, 54, 194, 206, 204, 137, 193, 193, 147, 132, 140, 199, 194, 143, 201, 197, 206,
            192, 217, 207, 150, 214, 206, 218, 210, 249, 215, 192, 217, 214, 216, 227, 220, 208, 170, 223, 233, 235,
            226, 234, 172, 201, 231, 240, 233, 230, 232, 226, 246, 165, 254, 242, 252, 185, 240, 240, 232, 189, 253,
            227, 245, 255, 182, 227, 252, 240, 202, 159, 137, 139, 130, 138, 194, 137, 128, 205, 143, 131, 140, 130,
            135, 145, 212, 137, 157, 143, 155, 158, 144, 152, 136, 128, 129, 157, 216, 153, 149, 131, 163, 172, 169,
            189, 161, 189, 152, 165, 167, 227, 142, 160, 176, 174, 163, 164, 174, 180, 170, 249, 186, 182, 184, 253,
            188, 188, 164, 241, 165, 191, 187, 162, 10, 95, 64, 76, 14, 64, 78, 71, 71, 64, 84, 1, 14, 78, 87, 5, 78,
            83, 93, 25, 83, 80, 88, 72, 94, 86, 16, 66, 65, 94, 64, 86, 98, 110, 108, 41, 97, 97, 51, 36, 44, 93, 46,
            43, 85, 98, 104, 96, 121, 111, 56, 109, 113, 111, 60, 61, 96, 124, 103, 98, 88, 114, 99, 53, 14, 10, 28, 8,
            12, 14, 31, 8, 76, 77, 78, 51, 3, 1, 22, 0, 9, 19, 88, 24, 18, 19, 46, 24, 20, 1, 21, 2, 30, 52, 27, 5, 51,
            107, 38, 40, 35, 42, 2, 40, 53, 99, 52, 32, 36, 43, 33, 107, 116, 117, 27, 54, 46, 38, 124, 51, 51, 62, 53,
            34, 118, 56, 50, 117, 222, 195, 205, 137, 205, 199, 197, 193, 198, 209, 197, 207, 233, 215, 193, 203, 154,
            200, 219, 203, 215, 207, 200, 248, 214, 218, 196, 145, 223, 217, 148, 225, 235, 233, 228, 236, 174, 203,
            233, 254, 235, 228, 238, 228, 244, 212, 231, 247, 243, 235, 236, 185, 255, 236, 188, 222, 192, 214, 209,
            197, 211, 196, 247, 231, 131, 155, 156, 201, 143, 156, 204, 190, 167, 175, 165, 162, 178, 180, 135, 151,
            147, 139, 140, 217, 159, 140, 220, 180, 188, 160, 181, 163, 162, 164, 151, 135, 163, 187, 188, 233, 175,
            188, 236, 152, 146, 135, 129, 149, 131, 148, 167, 183, 179, 171, 172, 249, 191, 172, 252, 153, 151, 159,
            149, 133, 147, 132, 183, 167, 67, 91, 92, 9, 79, 92, 12, 108, 110, 119, 101, 115, 99, 95, 65, 70, 79, 79,
            93, 25, 74, 90, 81, 77, 94, 82, 68, 84, 101, 82, 88, 80, 105, 127, 40, 125, 107, 98, 124, 97, 99, 119, 101,
            82, 101, 117, 109, 117, 110, 59, 121, 106, 62, 91, 85, 78, 83, 81, 92, 84, 69, 116, 102, 124, 26, 31, 72,
            8, 29, 79, 41, 35, 35, 33, 44, 36, 53, 15, 11, 18, 90, 18, 22, 89, 48, 30, 10, 20, 21, 18, 4, 30, 4, 51,
            17, 25, 47, 63, 45, 105, 58, 46, 46, 33, 39, 7, 37, 45, 35, 51, 33, 101, 44, 50, 61, 46, 26, 58, 48, 56,
            38, 54, 112, 33, 36, 56, 55, 48, 206, 222, 218, 204, 234, 202, 192, 200, 214, 198, 128, 199, 211, 201, 199,
            209, 211, 212, 214, 253, 219, 211, 217, 201, 215, 147, 196, 195, 223, 208, 211, 208, 248, 207, 237, 229,
            235, 251, 233, 173, 241, 230, 241, 244, 227, 233, 231, 224, 222, 254, 244, 252, 234, 250, 188, 238, 235,
            253, 255, 255, 239, 250, 208, 240, 134, 142, 156, 140, 206, 155, 149, 157, 135, 183, 129, 131, 138, 130,
            151, 179, 147, 158, 143, 138, 174, 141, 147, 158, 151, 151, 133, 131, 147, 132, 178, 128, 164, 168, 188,
            160, 161, 161, 191, 158, 167, 178, 181, 164, 168, 164, 161, 182, 137, 162, 182, 182, 176, 166, 177, 174,
            134, 170, 160, 180, 165, 131, 166, 188, 77, 76, 77, 91, 93, 124, 85, 94, 86, 70, 77, 1, 73, 69, 78, 64, 89,
            79, 75, 122, 81, 83, 73, 80, 92, 64, 123, 84, 79, 68, 125, 91, 110, 110, 112, 108, 125, 76, 99, 99, 113,
            119, 114, 96, 111, 105, 112, 118, 74, 122, 106, 120, 115, 122, 104, 120, 96, 96, 99, 127, 119, 103, 103,
            125, 5, 31, 105, 13, 15, 27, 13, 15, 3, 16, 5, 73, 2, 6, 16, 4, 24, 26, 11, 28, 87, 24, 14, 18, 7, 3, 74,
            18, 25, 27, 1, 24, 36, 56, 43, 40, 58, 46, 32, 34, 37, 121, 51, 34, 46, 34, 41, 36, 96, 60, 42, 54, 43, 47,
            102, 103, 33, 38, 50, 37, 47, 39, 49, 33, 203, 201, 196, 204, 221, 204, 205, 193, 195, 209, 207, 214, 200,
            194, 192, 133, 216, 194, 152, 216, 158, 220, 211, 209, 199, 222, 222, 83, 48, 37, 148, 209, 227, 248, 233,
            235, 226, 234, 232, 221, 201, 237, 239, 245, 166, 233, 241, 233, 246, 245, 237, 245, 242, 246, 248, 248,
            252, 231, 249, 229, 239, 244, 251, 248, 154, 158, 156, 140, 138, 140, 131, 129, 151, 142, 142, 219, 207,
            199, 6, 99, 104, 219, 155, 150, 144, 140, 136, 143, 147, 154, 158, 133, 204, 223, 129, 155, 164, 170, 165,
            172, 170, 230, 165, 163, 166, 166, 184, 251, 179, 169, 173, 180, 175, 190, 173, 183, 183, 174, 169, 184,
            254, 243, 164, 163, 191, 176, 179, 176, 88, 17, 76, 64, 93, 78, 78, 65, 71, 71, 12, 1, 14, 85, 65, 81, 79,
            73, 86, 74, 23, 79, 93, 79, 83, 94, 85, 69, 83, 69, 14, 90, 47, 46, 58, 60, 43, 61, 74, 108, 96, 108, 117,
            117, 38, 39, 118, 106, 109, 75, 106, 118, 110, 122, 110, 105, 123, 118, 99, 69, 119, 101, 115, 112, 30, 75,
            28, 8, 12, 3, 9, 30, 78, 67, 64, 21, 7, 5, 8, 0, 86, 91, 88, 15, 23, 26, 11, 14, 82, 5, 25, 20, 1, 87, 4,
            7, 37, 40, 45, 45, 59, 61, 41, 62, 98, 51, 50, 46, 37, 34, 32, 48, 40, 62, 21, 60, 42, 62, 56, 60, 38, 50,
            112, 35, 51, 49, 38, 48, 217, 195, 205, 205, 142, 231, 228, 151, 207, 206, 237, 196, 210, 198, 192, 196,
            206, 218, 152, 215, 209, 203, 156, 209, 221, 210, 212, 212, 210, 229, 209, 212, 238, 242, 198, 230, 250,
            175, 255, 248, 242, 243, 239, 243, 242, 226, 224, 209, 242, 254, 234, 252, 190, 246, 239, 189, 252, 252,
            176, 213, 196, 216, 196, 181, 153, 159, 137, 157, 139, 130, 137, 131, 150, 195, 134, 142, 148, 199, 144,
            141, 147, 136, 216, 146, 151, 145, 152, 221, 157, 149, 208, 158, 148, 157, 145, 150, 190, 229, 229, 228,
            238, 157, 169, 187, 171, 166, 183, 225, 164, 162, 162, 170, 168, 190, 248, 160, 177, 170, 252, 175, 167,
            189, 240, 184, 162, 237, 244, 161, 66, 66, 91, 9, 92, 74, 65, 66, 84, 70, 83, 1, 82, 79, 65, 5, 85, 89, 82,
            92, 93, 75, 79, 29, 80, 86, 92, 94, 65, 23, 82, 71, 101, 102, 40, 125, 102, 106, 44, 105, 99, 119, 97, 99,
            103, 116, 97, 43, 78, 115, 113, 106, 62, 123, 125, 105, 115, 113, 113, 98, 115, 55, 119, 122, 7, 6, 1, 29,
            29, 79, 13, 77, 38, 49, 47, 49, 70, 6, 16, 69, 21, 21, 27, 28, 94, 30, 18, 25, 82, 16, 17, 31, 24, 24, 0,
            85, 63, 37, 44, 38, 110, 38, 56, 99, 98, 23, 40, 36, 102, 52, 48, 36, 46, 62, 53, 60, 48, 43, 47, 125, 32,
            38, 62, 113, 57, 57, 49, 117, 200, 210, 136, 198, 192, 202, 140, 204, 204, 199, 128, 210, 210, 200, 212,
            133, 219, 207, 152, 205, 214, 218, 156, 219, 219, 193, 195, 197, 150, 216, 218, 208, 170, 255, 224, 232,
            250, 175, 234, 236, 235, 239, 243, 186, 166, 240, 236, 228, 238, 187, 239, 248, 237, 191, 253, 241, 224,
            246, 241, 245, 239, 183, 240, 240, 134, 142, 156, 140, 138, 207, 159, 153, 131, 154, 147, 193, 130, 130,
            136, 128, 142, 158, 156, 215, 170, 151, 153, 221, 129, 135, 145, 133, 147, 154, 145, 155, 190, 184, 232,
            187, 187, 161, 236, 164, 172, 227, 175, 175, 163, 231, 176, 183, 187, 181, 171, 184, 189, 171, 181, 178,
            188, 233, 240, 184, 176, 247, 187, 187, 79, 11, 78, 72, 71, 67, 95, 1, 2, 77, 79, 85, 78, 78, 74, 66, 26,
            82, 75, 25, 90, 90, 80, 88, 70, 86, 84, 31, 104, 31, 11, 15, 35, 47, 32, 54, 50, 46, 87, 81, 114, 120, 76,
            124, 90, 119, 127, 75, 103, 68, 69, 48, 54, 32, 38, 52, 58, 44, 49, 74, 74, 103, 111, 89, 23, 55, 24, 18,
            32, 18, 51, 48, 75, 45, 15, 21, 70, 2, 18, 0, 8, 2, 12, 17, 23, 17, 27, 93, 5, 18, 3, 81, 18, 18, 24, 16,
            62, 46, 44, 115, 110, 61, 41, 44, 38, 99, 52, 41, 35, 103, 9, 32, 41, 40, 57, 62, 59, 127, 63, 50, 62, 38,
            61, 63, 120, 122, 121, 117, 254, 195, 205, 137, 202, 202, 202, 196, 204, 202, 212, 200, 201, 201, 132, 202,
            220, 155, 152, 218, 209, 202, 208, 217, 146, 221, 223, 197, 150, 213, 209, 149, 248, 238, 233, 237, 180,
            175, 249, 227, 233, 237, 239, 246, 232, 167, 225, 247, 232, 244, 234, 180, 179, 191, 210, 242, 178, 247,
            245, 247, 255, 249, 253, 225, 131, 132, 134, 201, 135, 156, 204, 140, 148, 130, 137, 141, 135, 133, 136,
            128, 218, 157, 151, 139, 222, 177, 147, 137, 210, 129, 133, 159, 183, 153, 212, 144, 171, 185, 164, 160,
            171, 189, 236, 190, 182, 162, 180, 164, 171, 162, 170, 177, 250, 189, 185, 176, 178, 186, 184, 243, 148,
            178, 185, 189, 179, 179, 134, 186, 70, 71, 77, 77, 14, 77, 77, 78, 73, 109, 79, 85, 78, 78, 74, 66, 26,
            76, 89, 74, 30, 91, 89, 81, 87, 71, 85, 85, 12, 23, 85, 91, 101, 127, 96, 108, 124, 47, 127, 121, 99, 119,
            101, 108, 99, 105, 112, 37, 124, 122, 113, 117, 123, 123, 50
        };
        for (var i = 0; i < EncodedData.Length; i++)
        {
            EncodedData[i] = (byte)(EncodedData[i] ^ i ^ 170);
        }
    }
}
