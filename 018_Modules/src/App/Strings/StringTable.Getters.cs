/*
 * Each public getter returns one table entry by index: it reads the shared CachedStrings slot and,
 * only when that slot is null, returns the result of Decode for the same index. The 359 getters
 * cover indexes 728 through 1086, and in every one the first Decode argument equals the slot
 * index. The second and third arguments tile one shared sequence without gaps or overlaps. Each
 * getter's second argument plus its third equals the next getter's second argument, so the run
 * starts at 16747 and ends at 27930, 11183 positions in all. Callers need no set-up order beyond
 * CachedStrings and Decode being usable.
 */
using System.Resources;
using System.Runtime.CompilerServices;

namespace App.Strings
{
	internal partial class StringTable
	{
		/// <summary>
		/// The first getter here reads slot 728. CachedStrings must accept every index up to 1086,
		/// which GetString1086 reads, or the highest getters fail on their indexer.
		/// </summary>
		public static string GetString728()
		{
			// The null-coalescing operator evaluates Decode only when slot 728 is null. A non-null
			// slot returns at once and the arguments are ignored. Start 16747 plus count 4 gives
			// 16751, the start used by GetString729.
			return StringTable.CachedStrings[728] ?? StringTable.Decode(728, 16747, 4);
		}

		public static string GetString729()
		{
			// Trace of the tiling: 16751 + 35 = 16786, which is where GetString730 begins.
			// Changing this count without shifting every later start would make neighbouring
			// entries overlap or leave a gap.
			return StringTable.CachedStrings[729] ?? StringTable.Decode(729, 16751, 35);
		}

		public static string GetString730()
		{
			// The slot check and the Decode call are two separate steps, not one atomic step. Two
			// threads that both see a null slot 730 can each run Decode for the same arguments.
			return StringTable.CachedStrings[730] ?? StringTable.Decode(730, 16786, 43);
		}

		public static string GetString731()
		{
			// 16829 + 8 = 16837, the start of entry 732. Index and slot number move together, so a
			// getter that passes one index to CachedStrings and another to Decode would break the
			// pairing that every getter here keeps.
			return StringTable.CachedStrings[731] ?? StringTable.Decode(731, 16829, 8);
		}

		public static string GetString732()
		{
			return StringTable.CachedStrings[732] ?? StringTable.Decode(732, 16837, 7);
		}

		public static string GetString733()
		{
			return StringTable.CachedStrings[733] ?? StringTable.Decode(733, 16844, 8);
		}

		public static string GetString734()
		{
			// A 14-position span from 16852 ends at 16866. The first argument repeats the slot
			// index, so Decode receives the index along with the span.
			return StringTable.CachedStrings[734] ?? StringTable.Decode(734, 16852, 14);
		}

		public static string GetString735()
		{
			return StringTable.CachedStrings[735] ?? StringTable.Decode(735, 16866, 21);
		}

		public static string GetString736()
		{
			return StringTable.CachedStrings[736] ?? StringTable.Decode(736, 16887, 14);
		}

		public static string GetString737()
		{
			// Entries 735 and 737 both use 21 positions, and entries 734 and 736 both use 14.
			// Equal counts still get distinct starts, 16866 and 16901, because starts only ever
			// grow.
			return StringTable.CachedStrings[737] ?? StringTable.Decode(737, 16901, 21);
		}

		public static string GetString738()
		{
			return StringTable.CachedStrings[738] ?? StringTable.Decode(738, 16922, 9);
		}

		public static string GetString739()
		{
			return StringTable.CachedStrings[739] ?? StringTable.Decode(739, 16931, 10);
		}

		public static string GetString740()
		{
			return StringTable.CachedStrings[740] ?? StringTable.Decode(740, 16941, 4);
		}

		public static string GetString741()
		{
			// 16945 + 19 = 16964, handed on to GetString742. While slot 741 stays null, every call
			// reaches Decode again. Nothing in this getter writes the slot.
			return StringTable.CachedStrings[741] ?? StringTable.Decode(741, 16945, 19);
		}

		public static string GetString742()
		{
			// A 31-position span, 16964 to 16995. The next entry starts exactly at 16995.
			return StringTable.CachedStrings[742] ?? StringTable.Decode(742, 16964, 31);
		}

		public static string GetString743()
		{
			return StringTable.CachedStrings[743] ?? StringTable.Decode(743, 16995, 7);
		}

		public static string GetString744()
		{
			return StringTable.CachedStrings[744] ?? StringTable.Decode(744, 17002, 6);
		}

		public static string GetString745()
		{
			return StringTable.CachedStrings[745] ?? StringTable.Decode(745, 17008, 11);
		}

		public static string GetString746()
		{
			return StringTable.CachedStrings[746] ?? StringTable.Decode(746, 17019, 12);
		}

		public static string GetString747()
		{
			return StringTable.CachedStrings[747] ?? StringTable.Decode(747, 17031, 22);
		}

		public static string GetString748()
		{
			// 17053 + 9 = 17062. Entries 748 and 749 sit side by side with counts 9 and 6, ending
			// at 17068.
			return StringTable.CachedStrings[748] ?? StringTable.Decode(748, 17053, 9);
		}

		public static string GetString749()
		{
			return StringTable.CachedStrings[749] ?? StringTable.Decode(749, 17062, 6);
		}

		public static string GetString750()
		{
			return StringTable.CachedStrings[750] ?? StringTable.Decode(750, 17068, 17);
		}

		public static string GetString751()
		{
			return StringTable.CachedStrings[751] ?? StringTable.Decode(751, 17085, 7);
		}

		public static string GetString752()
		{
			// Entries 751 and 752 both cover 7 positions, 17085 to 17092 and 17092 to 17099.
			// Identical counts do not mean identical data, because the starts differ.
			return StringTable.CachedStrings[752] ?? StringTable.Decode(752, 17092, 7);
		}

		public static string GetString753()
		{
			return StringTable.CachedStrings[753] ?? StringTable.Decode(753, 17099, 16);
		}

		public static string GetString754()
		{
			return StringTable.CachedStrings[754] ?? StringTable.Decode(754, 17115, 12);
		}

		public static string GetString755()
		{
			return StringTable.CachedStrings[755] ?? StringTable.Decode(755, 17127, 16);
		}

		public static string GetString756()
		{
			return StringTable.CachedStrings[756] ?? StringTable.Decode(756, 17143, 28);
		}

		public static string GetString757()
		{
			// One of the longer spans: 68 positions from 17171 reach 17239, which GetString758
			// takes as its start.
			return StringTable.CachedStrings[757] ?? StringTable.Decode(757, 17171, 68);
		}

		public static string GetString758()
		{
			return StringTable.CachedStrings[758] ?? StringTable.Decode(758, 17239, 20);
		}

		public static string GetString759()
		{
			return StringTable.CachedStrings[759] ?? StringTable.Decode(759, 17259, 29);
		}

		public static string GetString760()
		{
			return StringTable.CachedStrings[760] ?? StringTable.Decode(760, 17288, 30);
		}

		public static string GetString761()
		{
			return StringTable.CachedStrings[761] ?? StringTable.Decode(761, 17318, 10);
		}

		public static string GetString762()
		{
			return StringTable.CachedStrings[762] ?? StringTable.Decode(762, 17328, 29);
		}

		public static string GetString763()
		{
			return StringTable.CachedStrings[763] ?? StringTable.Decode(763, 17357, 10);
		}

		public static string GetString764()
		{
			// 17367 + 62 = 17429. Entry 765 then takes 43 positions from there.
			return StringTable.CachedStrings[764] ?? StringTable.Decode(764, 17367, 62);
		}

		public static string GetString765()
		{
			return StringTable.CachedStrings[765] ?? StringTable.Decode(765, 17429, 43);
		}

		public static string GetString766()
		{
			return StringTable.CachedStrings[766] ?? StringTable.Decode(766, 17472, 28);
		}

		public static string GetString767()
		{
			return StringTable.CachedStrings[767] ?? StringTable.Decode(767, 17500, 8);
		}

		public static string GetString768()
		{
			return StringTable.CachedStrings[768] ?? StringTable.Decode(768, 17508, 7);
		}

		public static string GetString769()
		{
			return StringTable.CachedStrings[769] ?? StringTable.Decode(769, 17515, 6);
		}

		public static string GetString770()
		{
			return StringTable.CachedStrings[770] ?? StringTable.Decode(770, 17521, 27);
		}

		public static string GetString771()
		{
			// Three long entries run in a row. 96 from 17548 ends at 17644, 116 from there ends at
			// 17760, and 76 more ends at 17836.
			return StringTable.CachedStrings[771] ?? StringTable.Decode(771, 17548, 96);
		}

		public static string GetString772()
		{
			// The 116-position span starts where entry 771 ended, so moving either boundary shifts
			// the other.
			return StringTable.CachedStrings[772] ?? StringTable.Decode(772, 17644, 116);
		}

		public static string GetString773()
		{
			return StringTable.CachedStrings[773] ?? StringTable.Decode(773, 17760, 76);
		}

		public static string GetString774()
		{
			return StringTable.CachedStrings[774] ?? StringTable.Decode(774, 17836, 32);
		}

		public static string GetString775()
		{
			// A 2-position span, 17868 to 17870. Short counts follow the same start-plus-count
			// rule as long ones.
			return StringTable.CachedStrings[775] ?? StringTable.Decode(775, 17868, 2);
		}

		public static string GetString776()
		{
			// 17870 + 55 = 17925, the start passed by GetString777.
			return StringTable.CachedStrings[776] ?? StringTable.Decode(776, 17870, 55);
		}

		public static string GetString777()
		{
			return StringTable.CachedStrings[777] ?? StringTable.Decode(777, 17925, 5);
		}

		public static string GetString778()
		{
			return StringTable.CachedStrings[778] ?? StringTable.Decode(778, 17930, 17);
		}

		public static string GetString779()
		{
			return StringTable.CachedStrings[779] ?? StringTable.Decode(779, 17947, 21);
		}

		public static string GetString780()
		{
			return StringTable.CachedStrings[780] ?? StringTable.Decode(780, 17968, 10);
		}

		public static string GetString781()
		{
			return StringTable.CachedStrings[781] ?? StringTable.Decode(781, 17978, 11);
		}

		public static string GetString782()
		{
			return StringTable.CachedStrings[782] ?? StringTable.Decode(782, 17989, 12);
		}

		public static string GetString783()
		{
			// 18001 + 47 = 18048. Entry 784 continues from 18048 with 14 positions.
			return StringTable.CachedStrings[783] ?? StringTable.Decode(783, 18001, 47);
		}

		public static string GetString784()
		{
			return StringTable.CachedStrings[784] ?? StringTable.Decode(784, 18048, 14);
		}

		public static string GetString785()
		{
			return StringTable.CachedStrings[785] ?? StringTable.Decode(785, 18062, 12);
		}

		public static string GetString786()
		{
			return StringTable.CachedStrings[786] ?? StringTable.Decode(786, 18074, 16);
		}

		public static string GetString787()
		{
			return StringTable.CachedStrings[787] ?? StringTable.Decode(787, 18090, 8);
		}

		public static string GetString788()
		{
			return StringTable.CachedStrings[788] ?? StringTable.Decode(788, 18098, 14);
		}

		public static string GetString789()
		{
			return StringTable.CachedStrings[789] ?? StringTable.Decode(789, 18112, 6);
		}

		public static string GetString790()
		{
			return StringTable.CachedStrings[790] ?? StringTable.Decode(790, 18118, 43);
		}

		public static string GetString791()
		{
			return StringTable.CachedStrings[791] ?? StringTable.Decode(791, 18161, 7);
		}

		public static string GetString792()
		{
			// An 82-position span from 18168 ends at 18250, where GetString793 starts.
			return StringTable.CachedStrings[792] ?? StringTable.Decode(792, 18168, 82);
		}

		public static string GetString793()
		{
			return StringTable.CachedStrings[793] ?? StringTable.Decode(793, 18250, 9);
		}

		public static string GetString794()
		{
			return StringTable.CachedStrings[794] ?? StringTable.Decode(794, 18259, 7);
		}

		public static string GetString795()
		{
			return StringTable.CachedStrings[795] ?? StringTable.Decode(795, 18266, 6);
		}

		public static string GetString796()
		{
			return StringTable.CachedStrings[796] ?? StringTable.Decode(796, 18272, 7);
		}

		public static string GetString797()
		{
			return StringTable.CachedStrings[797] ?? StringTable.Decode(797, 18279, 16);
		}

		public static string GetString798()
		{
			return StringTable.CachedStrings[798] ?? StringTable.Decode(798, 18295, 15);
		}

		public static string GetString799()
		{
			return StringTable.CachedStrings[799] ?? StringTable.Decode(799, 18310, 29);
		}

		public static string GetString800()
		{
			return StringTable.CachedStrings[800] ?? StringTable.Decode(800, 18339, 8);
		}

		public static string GetString801()
		{
			return StringTable.CachedStrings[801] ?? StringTable.Decode(801, 18347, 5);
		}

		public static string GetString802()
		{
			return StringTable.CachedStrings[802] ?? StringTable.Decode(802, 18352, 6);
		}

		public static string GetString803()
		{
			return StringTable.CachedStrings[803] ?? StringTable.Decode(803, 18358, 5);
		}

		public static string GetString804()
		{
			return StringTable.CachedStrings[804] ?? StringTable.Decode(804, 18363, 28);
		}

		public static string GetString805()
		{
			// 109 positions from 18391 end at 18500. Entry 806 then uses 68 more, up to 18568.
			return StringTable.CachedStrings[805] ?? StringTable.Decode(805, 18391, 109);
		}

		public static string GetString806()
		{
			return StringTable.CachedStrings[806] ?? StringTable.Decode(806, 18500, 68);
		}

		public static string GetString807()
		{
			return StringTable.CachedStrings[807] ?? StringTable.Decode(807, 18568, 19);
		}

		public static string GetString808()
		{
			// The smallest non-zero count appears here. 1 position at 18587 ends at 18588, and
			// entry 809 takes 2 positions from 18588 to 18590.
			return StringTable.CachedStrings[808] ?? StringTable.Decode(808, 18587, 1);
		}

		public static string GetString809()
		{
			return StringTable.CachedStrings[809] ?? StringTable.Decode(809, 18588, 2);
		}

		public static string GetString810()
		{
			// 18590 + 44 = 18634. The two 8-position entries 811 and 812 follow it.
			return StringTable.CachedStrings[810] ?? StringTable.Decode(810, 18590, 44);
		}

		public static string GetString811()
		{
			return StringTable.CachedStrings[811] ?? StringTable.Decode(811, 18634, 8);
		}

		public static string GetString812()
		{
			return StringTable.CachedStrings[812] ?? StringTable.Decode(812, 18642, 8);
		}

		public static string GetString813()
		{
			return StringTable.CachedStrings[813] ?? StringTable.Decode(813, 18650, 37);
		}

		public static string GetString814()
		{
			// Five entries in a row, 814 through 818, each cover 9 positions. Their starts step
			// evenly by 9, from 18687 to 18723, and the run ends at 18732.
			return StringTable.CachedStrings[814] ?? StringTable.Decode(814, 18687, 9);
		}

		public static string GetString815()
		{
			return StringTable.CachedStrings[815] ?? StringTable.Decode(815, 18696, 9);
		}

		public static string GetString816()
		{
			return StringTable.CachedStrings[816] ?? StringTable.Decode(816, 18705, 9);
		}

		public static string GetString817()
		{
			return StringTable.CachedStrings[817] ?? StringTable.Decode(817, 18714, 9);
		}

		public static string GetString818()
		{
			return StringTable.CachedStrings[818] ?? StringTable.Decode(818, 18723, 9);
		}

		public static string GetString819()
		{
			// Entries 819 and 820 each take 4 positions, 18732 to 18736 and 18736 to 18740.
			return StringTable.CachedStrings[819] ?? StringTable.Decode(819, 18732, 4);
		}

		public static string GetString820()
		{
			return StringTable.CachedStrings[820] ?? StringTable.Decode(820, 18736, 4);
		}

		public static string GetString821()
		{
			return StringTable.CachedStrings[821] ?? StringTable.Decode(821, 18740, 5);
		}

		public static string GetString822()
		{
			return StringTable.CachedStrings[822] ?? StringTable.Decode(822, 18745, 10);
		}

		public static string GetString823()
		{
			return StringTable.CachedStrings[823] ?? StringTable.Decode(823, 18755, 6);
		}

		public static string GetString824()
		{
			// Another 1-position span, 18761 to 18762. Entries 838, 841, 882 and 934 also use a
			// count of 1.
			return StringTable.CachedStrings[824] ?? StringTable.Decode(824, 18761, 1);
		}

		public static string GetString825()
		{
			return StringTable.CachedStrings[825] ?? StringTable.Decode(825, 18762, 6);
		}

		public static string GetString826()
		{
			return StringTable.CachedStrings[826] ?? StringTable.Decode(826, 18768, 5);
		}

		public static string GetString827()
		{
			return StringTable.CachedStrings[827] ?? StringTable.Decode(827, 18773, 15);
		}

		public static string GetString828()
		{
			return StringTable.CachedStrings[828] ?? StringTable.Decode(828, 18788, 14);
		}

		public static string GetString829()
		{
			return StringTable.CachedStrings[829] ?? StringTable.Decode(829, 18802, 5);
		}

		public static string GetString830()
		{
			return StringTable.CachedStrings[830] ?? StringTable.Decode(830, 18807, 4);
		}

		public static string GetString831()
		{
			return StringTable.CachedStrings[831] ?? StringTable.Decode(831, 18811, 9);
		}

		public static string GetString832()
		{
			// A 3-position span, 18820 to 18823. The next getter passes 18823.
			return StringTable.CachedStrings[832] ?? StringTable.Decode(832, 18820, 3);
		}

		public static string GetString833()
		{
			return StringTable.CachedStrings[833] ?? StringTable.Decode(833, 18823, 6);
		}

		public static string GetString834()
		{
			return StringTable.CachedStrings[834] ?? StringTable.Decode(834, 18829, 5);
		}

		public static string GetString835()
		{
			return StringTable.CachedStrings[835] ?? StringTable.Decode(835, 18834, 7);
		}

		public static string GetString836()
		{
			// 18841 + 2 = 18843, which GetString837 uses as its start.
			return StringTable.CachedStrings[836] ?? StringTable.Decode(836, 18841, 2);
		}

		public static string GetString837()
		{
			return StringTable.CachedStrings[837] ?? StringTable.Decode(837, 18843, 10);
		}

		public static string GetString838()
		{
			// 18853 + 1 = 18854. Very short spans sit between longer ones without any padding.
			return StringTable.CachedStrings[838] ?? StringTable.Decode(838, 18853, 1);
		}

		public static string GetString839()
		{
			return StringTable.CachedStrings[839] ?? StringTable.Decode(839, 18854, 5);
		}

		public static string GetString840()
		{
			return StringTable.CachedStrings[840] ?? StringTable.Decode(840, 18859, 4);
		}

		public static string GetString841()
		{
			return StringTable.CachedStrings[841] ?? StringTable.Decode(841, 18863, 1);
		}

		public static string GetString842()
		{
			return StringTable.CachedStrings[842] ?? StringTable.Decode(842, 18864, 4);
		}

		public static string GetString843()
		{
			return StringTable.CachedStrings[843] ?? StringTable.Decode(843, 18868, 6);
		}

		public static string GetString844()
		{
			return StringTable.CachedStrings[844] ?? StringTable.Decode(844, 18874, 5);
		}

		public static string GetString845()
		{
			return StringTable.CachedStrings[845] ?? StringTable.Decode(845, 18879, 7);
		}

		public static string GetString846()
		{
			return StringTable.CachedStrings[846] ?? StringTable.Decode(846, 18886, 10);
		}

		public static string GetString847()
		{
			return StringTable.CachedStrings[847] ?? StringTable.Decode(847, 18896, 8);
		}

		public static string GetString848()
		{
			// A 126-position span from 18904 reaches 19030. GetString1058 later uses the same
			// count of 126 at a different start.
			return StringTable.CachedStrings[848] ?? StringTable.Decode(848, 18904, 126);
		}

		public static string GetString849()
		{
			// 19030 + 145 = 19175. Entries 850 and 851 then take 10 positions each, ending at
			// 19195.
			return StringTable.CachedStrings[849] ?? StringTable.Decode(849, 19030, 145);
		}

		public static string GetString850()
		{
			return StringTable.CachedStrings[850] ?? StringTable.Decode(850, 19175, 10);
		}

		public static string GetString851()
		{
			return StringTable.CachedStrings[851] ?? StringTable.Decode(851, 19185, 10);
		}

		public static string GetString852()
		{
			return StringTable.CachedStrings[852] ?? StringTable.Decode(852, 19195, 4);
		}

		public static string GetString853()
		{
			return StringTable.CachedStrings[853] ?? StringTable.Decode(853, 19199, 4);
		}

		public static string GetString854()
		{
			return StringTable.CachedStrings[854] ?? StringTable.Decode(854, 19203, 6);
		}

		public static string GetString855()
		{
			return StringTable.CachedStrings[855] ?? StringTable.Decode(855, 19209, 11);
		}

		public static string GetString856()
		{
			return StringTable.CachedStrings[856] ?? StringTable.Decode(856, 19220, 23);
		}

		public static string GetString857()
		{
			return StringTable.CachedStrings[857] ?? StringTable.Decode(857, 19243, 9);
		}

		public static string GetString858()
		{
			// 19252 + 52 = 19304. Entry 859 continues for 33, to 19337.
			return StringTable.CachedStrings[858] ?? StringTable.Decode(858, 19252, 52);
		}

		public static string GetString859()
		{
			return StringTable.CachedStrings[859] ?? StringTable.Decode(859, 19304, 33);
		}

		public static string GetString860()
		{
			return StringTable.CachedStrings[860] ?? StringTable.Decode(860, 19337, 22);
		}

		public static string GetString861()
		{
			return StringTable.CachedStrings[861] ?? StringTable.Decode(861, 19359, 40);
		}

		public static string GetString862()
		{
			return StringTable.CachedStrings[862] ?? StringTable.Decode(862, 19399, 51);
		}

		public static string GetString863()
		{
			// 56 positions from 19450 end at 19506, the start of entry 864.
			return StringTable.CachedStrings[863] ?? StringTable.Decode(863, 19450, 56);
		}

		public static string GetString864()
		{
			return StringTable.CachedStrings[864] ?? StringTable.Decode(864, 19506, 42);
		}

		public static string GetString865()
		{
			return StringTable.CachedStrings[865] ?? StringTable.Decode(865, 19548, 12);
		}

		public static string GetString866()
		{
			return StringTable.CachedStrings[866] ?? StringTable.Decode(866, 19560, 4);
		}

		public static string GetString867()
		{
			return StringTable.CachedStrings[867] ?? StringTable.Decode(867, 19564, 16);
		}

		public static string GetString868()
		{
			return StringTable.CachedStrings[868] ?? StringTable.Decode(868, 19580, 15);
		}

		public static string GetString869()
		{
			return StringTable.CachedStrings[869] ?? StringTable.Decode(869, 19595, 65);
		}

		public static string GetString870()
		{
			// A 122-position span from 19660 ends at 19782, where GetString871 begins.
			return StringTable.CachedStrings[870] ?? StringTable.Decode(870, 19660, 122);
		}

		public static string GetString871()
		{
			return StringTable.CachedStrings[871] ?? StringTable.Decode(871, 19782, 26);
		}

		public static string GetString872()
		{
			return StringTable.CachedStrings[872] ?? StringTable.Decode(872, 19808, 19);
		}

		public static string GetString873()
		{
			// Entries 872 and 873 both cover 19 positions, 19808 to 19827 and 19827 to 19846.
			return StringTable.CachedStrings[873] ?? StringTable.Decode(873, 19827, 19);
		}

		public static string GetString874()
		{
			return StringTable.CachedStrings[874] ?? StringTable.Decode(874, 19846, 12);
		}

		public static string GetString875()
		{
			return StringTable.CachedStrings[875] ?? StringTable.Decode(875, 19858, 11);
		}

		public static string GetString876()
		{
			return StringTable.CachedStrings[876] ?? StringTable.Decode(876, 19869, 30);
		}

		public static string GetString877()
		{
			return StringTable.CachedStrings[877] ?? StringTable.Decode(877, 19899, 34);
		}

		public static string GetString878()
		{
			return StringTable.CachedStrings[878] ?? StringTable.Decode(878, 19933, 18);
		}

		public static string GetString879()
		{
			return StringTable.CachedStrings[879] ?? StringTable.Decode(879, 19951, 16);
		}

		public static string GetString880()
		{
			return StringTable.CachedStrings[880] ?? StringTable.Decode(880, 19967, 25);
		}

		public static string GetString881()
		{
			return StringTable.CachedStrings[881] ?? StringTable.Decode(881, 19992, 6);
		}

		public static string GetString882()
		{
			// 19998 + 1 = 19999. The following entry passes 19999 and runs 14 positions.
			return StringTable.CachedStrings[882] ?? StringTable.Decode(882, 19998, 1);
		}

		public static string GetString883()
		{
			return StringTable.CachedStrings[883] ?? StringTable.Decode(883, 19999, 14);
		}

		public static string GetString884()
		{
			return StringTable.CachedStrings[884] ?? StringTable.Decode(884, 20013, 57);
		}

		public static string GetString885()
		{
			return StringTable.CachedStrings[885] ?? StringTable.Decode(885, 20070, 8);
		}

		public static string GetString886()
		{
			// 212 positions, from 20078 to 20290. Entry 947 uses the same count at 22300.
			return StringTable.CachedStrings[886] ?? StringTable.Decode(886, 20078, 212);
		}

		public static string GetString887()
		{
			return StringTable.CachedStrings[887] ?? StringTable.Decode(887, 20290, 22);
		}

		public static string GetString888()
		{
			return StringTable.CachedStrings[888] ?? StringTable.Decode(888, 20312, 14);
		}

		public static string GetString889()
		{
			return StringTable.CachedStrings[889] ?? StringTable.Decode(889, 20326, 9);
		}

		public static string GetString890()
		{
			return StringTable.CachedStrings[890] ?? StringTable.Decode(890, 20335, 9);
		}

		public static string GetString891()
		{
			return StringTable.CachedStrings[891] ?? StringTable.Decode(891, 20344, 36);
		}

		public static string GetString892()
		{
			return StringTable.CachedStrings[892] ?? StringTable.Decode(892, 20380, 7);
		}

		public static string GetString893()
		{
			return StringTable.CachedStrings[893] ?? StringTable.Decode(893, 20387, 17);
		}

		public static string GetString894()
		{
			return StringTable.CachedStrings[894] ?? StringTable.Decode(894, 20404, 10);
		}

		public static string GetString895()
		{
			return StringTable.CachedStrings[895] ?? StringTable.Decode(895, 20414, 51);
		}

		public static string GetString896()
		{
			// 20465 + 2 = 20467, handed to GetString897.
			return StringTable.CachedStrings[896] ?? StringTable.Decode(896, 20465, 2);
		}

		public static string GetString897()
		{
			return StringTable.CachedStrings[897] ?? StringTable.Decode(897, 20467, 11);
		}

		public static string GetString898()
		{
			return StringTable.CachedStrings[898] ?? StringTable.Decode(898, 20478, 28);
		}

		public static string GetString899()
		{
			return StringTable.CachedStrings[899] ?? StringTable.Decode(899, 20506, 35);
		}

		public static string GetString900()
		{
			return StringTable.CachedStrings[900] ?? StringTable.Decode(900, 20541, 10);
		}

		public static string GetString901()
		{
			return StringTable.CachedStrings[901] ?? StringTable.Decode(901, 20551, 16);
		}

		public static string GetString902()
		{
			return StringTable.CachedStrings[902] ?? StringTable.Decode(902, 20567, 23);
		}

		public static string GetString903()
		{
			// 20590 + 72 = 20662. That end point is also where entry 904 starts.
			return StringTable.CachedStrings[903] ?? StringTable.Decode(903, 20590, 72);
		}

		public static string GetString904()
		{
			// This is the only zero count among these getters. The start 20662 does not advance,
			// so GetString905 also passes 20662. Two entries can share a start only when the
			// earlier one covers nothing.
			return StringTable.CachedStrings[904] ?? StringTable.Decode(904, 20662, 0);
		}

		public static string GetString905()
		{
			// The 15-position span starts at 20662, the same start as entry 904, because entry 904
			// covers nothing.
			return StringTable.CachedStrings[905] ?? StringTable.Decode(905, 20662, 15);
		}

		public static string GetString906()
		{
			return StringTable.CachedStrings[906] ?? StringTable.Decode(906, 20677, 29);
		}

		public static string GetString907()
		{
			return StringTable.CachedStrings[907] ?? StringTable.Decode(907, 20706, 70);
		}

		public static string GetString908()
		{
			return StringTable.CachedStrings[908] ?? StringTable.Decode(908, 20776, 9);
		}

		public static string GetString909()
		{
			return StringTable.CachedStrings[909] ?? StringTable.Decode(909, 20785, 36);
		}

		public static string GetString910()
		{
			// 20821 + 98 = 20919. Entry 911 continues with 10 positions.
			return StringTable.CachedStrings[910] ?? StringTable.Decode(910, 20821, 98);
		}

		public static string GetString911()
		{
			return StringTable.CachedStrings[911] ?? StringTable.Decode(911, 20919, 10);
		}

		public static string GetString912()
		{
			return StringTable.CachedStrings[912] ?? StringTable.Decode(912, 20929, 11);
		}

		public static string GetString913()
		{
			return StringTable.CachedStrings[913] ?? StringTable.Decode(913, 20940, 44);
		}

		public static string GetString914()
		{
			return StringTable.CachedStrings[914] ?? StringTable.Decode(914, 20984, 8);
		}

		public static string GetString915()
		{
			return StringTable.CachedStrings[915] ?? StringTable.Decode(915, 20992, 10);
		}

		public static string GetString916()
		{
			return StringTable.CachedStrings[916] ?? StringTable.Decode(916, 21002, 17);
		}

		public static string GetString917()
		{
			return StringTable.CachedStrings[917] ?? StringTable.Decode(917, 21019, 49);
		}

		public static string GetString918()
		{
			return StringTable.CachedStrings[918] ?? StringTable.Decode(918, 21068, 7);
		}

		public static string GetString919()
		{
			return StringTable.CachedStrings[919] ?? StringTable.Decode(919, 21075, 15);
		}

		public static string GetString920()
		{
			return StringTable.CachedStrings[920] ?? StringTable.Decode(920, 21090, 22);
		}

		public static string GetString921()
		{
			return StringTable.CachedStrings[921] ?? StringTable.Decode(921, 21112, 47);
		}

		public static string GetString922()
		{
			return StringTable.CachedStrings[922] ?? StringTable.Decode(922, 21159, 14);
		}

		public static string GetString923()
		{
			return StringTable.CachedStrings[923] ?? StringTable.Decode(923, 21173, 31);
		}

		public static string GetString924()
		{
			return StringTable.CachedStrings[924] ?? StringTable.Decode(924, 21204, 6);
		}

		public static string GetString925()
		{
			return StringTable.CachedStrings[925] ?? StringTable.Decode(925, 21210, 52);
		}

		public static string GetString926()
		{
			return StringTable.CachedStrings[926] ?? StringTable.Decode(926, 21262, 59);
		}

		public static string GetString927()
		{
			return StringTable.CachedStrings[927] ?? StringTable.Decode(927, 21321, 33);
		}

		public static string GetString928()
		{
			return StringTable.CachedStrings[928] ?? StringTable.Decode(928, 21354, 20);
		}

		public static string GetString929()
		{
			// 194 positions from 21374 end at 21568. GetString930 starts there.
			return StringTable.CachedStrings[929] ?? StringTable.Decode(929, 21374, 194);
		}

		public static string GetString930()
		{
			return StringTable.CachedStrings[930] ?? StringTable.Decode(930, 21568, 33);
		}

		public static string GetString931()
		{
			// 21601 + 94 = 21695, followed by spans of 19 and 20 that end at 21734.
			return StringTable.CachedStrings[931] ?? StringTable.Decode(931, 21601, 94);
		}

		public static string GetString932()
		{
			return StringTable.CachedStrings[932] ?? StringTable.Decode(932, 21695, 19);
		}

		public static string GetString933()
		{
			return StringTable.CachedStrings[933] ?? StringTable.Decode(933, 21714, 20);
		}

		public static string GetString934()
		{
			// A single position, 21734 to 21735. Entry 935 then takes 42.
			return StringTable.CachedStrings[934] ?? StringTable.Decode(934, 21734, 1);
		}

		public static string GetString935()
		{
			return StringTable.CachedStrings[935] ?? StringTable.Decode(935, 21735, 42);
		}

		public static string GetString936()
		{
			return StringTable.CachedStrings[936] ?? StringTable.Decode(936, 21777, 48);
		}

		public static string GetString937()
		{
			return StringTable.CachedStrings[937] ?? StringTable.Decode(937, 21825, 34);
		}

		public static string GetString938()
		{
			// 226 positions from 21859 end at 22085, the start of entry 939.
			return StringTable.CachedStrings[938] ?? StringTable.Decode(938, 21859, 226);
		}

		public static string GetString939()
		{
			return StringTable.CachedStrings[939] ?? StringTable.Decode(939, 22085, 35);
		}

		public static string GetString940()
		{
			return StringTable.CachedStrings[940] ?? StringTable.Decode(940, 22120, 12);
		}

		public static string GetString941()
		{
			return StringTable.CachedStrings[941] ?? StringTable.Decode(941, 22132, 69);
		}

		public static string GetString942()
		{
			return StringTable.CachedStrings[942] ?? StringTable.Decode(942, 22201, 19);
		}

		public static string GetString943()
		{
			return StringTable.CachedStrings[943] ?? StringTable.Decode(943, 22220, 32);
		}

		public static string GetString944()
		{
			return StringTable.CachedStrings[944] ?? StringTable.Decode(944, 22252, 19);
		}

		public static string GetString945()
		{
			return StringTable.CachedStrings[945] ?? StringTable.Decode(945, 22271, 9);
		}

		public static string GetString946()
		{
			return StringTable.CachedStrings[946] ?? StringTable.Decode(946, 22280, 20);
		}

		public static string GetString947()
		{
			// 22300 + 212 = 22512. This count matches the one used by entry 886.
			return StringTable.CachedStrings[947] ?? StringTable.Decode(947, 22300, 212);
		}

		public static string GetString948()
		{
			return StringTable.CachedStrings[948] ?? StringTable.Decode(948, 22512, 22);
		}

		public static string GetString949()
		{
			return StringTable.CachedStrings[949] ?? StringTable.Decode(949, 22534, 47);
		}

		public static string GetString950()
		{
			// Entries 950 and 953 both take 70 positions, at 22581 and 22709. Between them sit 22
			// and 36 positions, which fill the gap exactly.
			return StringTable.CachedStrings[950] ?? StringTable.Decode(950, 22581, 70);
		}

		public static string GetString951()
		{
			return StringTable.CachedStrings[951] ?? StringTable.Decode(951, 22651, 22);
		}

		public static string GetString952()
		{
			return StringTable.CachedStrings[952] ?? StringTable.Decode(952, 22673, 36);
		}

		public static string GetString953()
		{
			return StringTable.CachedStrings[953] ?? StringTable.Decode(953, 22709, 70);
		}

		public static string GetString954()
		{
			return StringTable.CachedStrings[954] ?? StringTable.Decode(954, 22779, 20);
		}

		public static string GetString955()
		{
			return StringTable.CachedStrings[955] ?? StringTable.Decode(955, 22799, 30);
		}

		public static string GetString956()
		{
			// 22829 + 202 = 23031, which GetString957 uses as its start.
			return StringTable.CachedStrings[956] ?? StringTable.Decode(956, 22829, 202);
		}

		public static string GetString957()
		{
			return StringTable.CachedStrings[957] ?? StringTable.Decode(957, 23031, 15);
		}

		public static string GetString958()
		{
			return StringTable.CachedStrings[958] ?? StringTable.Decode(958, 23046, 21);
		}

		public static string GetString959()
		{
			return StringTable.CachedStrings[959] ?? StringTable.Decode(959, 23067, 22);
		}

		public static string GetString960()
		{
			return StringTable.CachedStrings[960] ?? StringTable.Decode(960, 23089, 20);
		}

		public static string GetString961()
		{
			// 157 positions from 23109 end at 23266, the start of entry 962.
			return StringTable.CachedStrings[961] ?? StringTable.Decode(961, 23109, 157);
		}

		public static string GetString962()
		{
			return StringTable.CachedStrings[962] ?? StringTable.Decode(962, 23266, 23);
		}

		public static string GetString963()
		{
			return StringTable.CachedStrings[963] ?? StringTable.Decode(963, 23289, 49);
		}

		public static string GetString964()
		{
			return StringTable.CachedStrings[964] ?? StringTable.Decode(964, 23338, 69);
		}

		public static string GetString965()
		{
			return StringTable.CachedStrings[965] ?? StringTable.Decode(965, 23407, 23);
		}

		public static string GetString966()
		{
			return StringTable.CachedStrings[966] ?? StringTable.Decode(966, 23430, 31);
		}

		public static string GetString967()
		{
			return StringTable.CachedStrings[967] ?? StringTable.Decode(967, 23461, 4);
		}

		public static string GetString968()
		{
			// The largest count among these getters: 279 positions from 23465 end at 23744.
			// GetString969 starts at 23744.
			return StringTable.CachedStrings[968] ?? StringTable.Decode(968, 23465, 279);
		}

		public static string GetString969()
		{
			return StringTable.CachedStrings[969] ?? StringTable.Decode(969, 23744, 16);
		}

		public static string GetString970()
		{
			return StringTable.CachedStrings[970] ?? StringTable.Decode(970, 23760, 45);
		}

		public static string GetString971()
		{
			// 23805 + 95 = 23900. Entry 972 follows with 23 positions.
			return StringTable.CachedStrings[971] ?? StringTable.Decode(971, 23805, 95);
		}

		public static string GetString972()
		{
			return StringTable.CachedStrings[972] ?? StringTable.Decode(972, 23900, 23);
		}

		public static string GetString973()
		{
			return StringTable.CachedStrings[973] ?? StringTable.Decode(973, 23923, 42);
		}

		public static string GetString974()
		{
			return StringTable.CachedStrings[974] ?? StringTable.Decode(974, 23965, 73);
		}

		public static string GetString975()
		{
			return StringTable.CachedStrings[975] ?? StringTable.Decode(975, 24038, 19);
		}

		public static string GetString976()
		{
			return StringTable.CachedStrings[976] ?? StringTable.Decode(976, 24057, 39);
		}

		public static string GetString977()
		{
			return StringTable.CachedStrings[977] ?? StringTable.Decode(977, 24096, 15);
		}

		public static string GetString978()
		{
			return StringTable.CachedStrings[978] ?? StringTable.Decode(978, 24111, 20);
		}

		public static string GetString979()
		{
			return StringTable.CachedStrings[979] ?? StringTable.Decode(979, 24131, 99);
		}

		public static string GetString980()
		{
			return StringTable.CachedStrings[980] ?? StringTable.Decode(980, 24230, 17);
		}

		public static string GetString981()
		{
			return StringTable.CachedStrings[981] ?? StringTable.Decode(981, 24247, 37);
		}

		public static string GetString982()
		{
			// 107 positions from 24284 end at 24391, where GetString983 starts.
			return StringTable.CachedStrings[982] ?? StringTable.Decode(982, 24284, 107);
		}

		public static string GetString983()
		{
			return StringTable.CachedStrings[983] ?? StringTable.Decode(983, 24391, 31);
		}

		public static string GetString984()
		{
			return StringTable.CachedStrings[984] ?? StringTable.Decode(984, 24422, 51);
		}

		public static string GetString985()
		{
			return StringTable.CachedStrings[985] ?? StringTable.Decode(985, 24473, 24);
		}

		public static string GetString986()
		{
			return StringTable.CachedStrings[986] ?? StringTable.Decode(986, 24497, 36);
		}

		public static string GetString987()
		{
			return StringTable.CachedStrings[987] ?? StringTable.Decode(987, 24533, 25);
		}

		public static string GetString988()
		{
			return StringTable.CachedStrings[988] ?? StringTable.Decode(988, 24558, 33);
		}

		public static string GetString989()
		{
			// 24591 + 105 = 24696. Entry 990 continues with 30 positions.
			return StringTable.CachedStrings[989] ?? StringTable.Decode(989, 24591, 105);
		}

		public static string GetString990()
		{
			return StringTable.CachedStrings[990] ?? StringTable.Decode(990, 24696, 30);
		}

		public static string GetString991()
		{
			return StringTable.CachedStrings[991] ?? StringTable.Decode(991, 24726, 38);
		}

		public static string GetString992()
		{
			// 136 positions from 24764 end at 24900. The following two entries, 24 and 27
			// positions, reach 24951.
			return StringTable.CachedStrings[992] ?? StringTable.Decode(992, 24764, 136);
		}

		public static string GetString993()
		{
			return StringTable.CachedStrings[993] ?? StringTable.Decode(993, 24900, 24);
		}

		public static string GetString994()
		{
			return StringTable.CachedStrings[994] ?? StringTable.Decode(994, 24924, 27);
		}

		public static string GetString995()
		{
			// 24951 + 121 = 25072, the start of entry 996.
			return StringTable.CachedStrings[995] ?? StringTable.Decode(995, 24951, 121);
		}

		public static string GetString996()
		{
			return StringTable.CachedStrings[996] ?? StringTable.Decode(996, 25072, 14);
		}

		public static string GetString997()
		{
			return StringTable.CachedStrings[997] ?? StringTable.Decode(997, 25086, 12);
		}

		public static string GetString998()
		{
			return StringTable.CachedStrings[998] ?? StringTable.Decode(998, 25098, 17);
		}

		public static string GetString999()
		{
			// Entries 999 and 1000 both use 23 positions, from 25115 to 25138 and from 25138 to
			// 25161.
			return StringTable.CachedStrings[999] ?? StringTable.Decode(999, 25115, 23);
		}

		public static string GetString1000()
		{
			return StringTable.CachedStrings[1000] ?? StringTable.Decode(1000, 25138, 23);
		}

		public static string GetString1001()
		{
			return StringTable.CachedStrings[1001] ?? StringTable.Decode(1001, 25161, 25);
		}

		public static string GetString1002()
		{
			// 25186 + 142 = 25328, where GetString1003 starts.
			return StringTable.CachedStrings[1002] ?? StringTable.Decode(1002, 25186, 142);
		}

		public static string GetString1003()
		{
			return StringTable.CachedStrings[1003] ?? StringTable.Decode(1003, 25328, 26);
		}

		public static string GetString1004()
		{
			return StringTable.CachedStrings[1004] ?? StringTable.Decode(1004, 25354, 14);
		}

		public static string GetString1005()
		{
			return StringTable.CachedStrings[1005] ?? StringTable.Decode(1005, 25368, 19);
		}

		public static string GetString1006()
		{
			return StringTable.CachedStrings[1006] ?? StringTable.Decode(1006, 25387, 21);
		}

		public static string GetString1007()
		{
			return StringTable.CachedStrings[1007] ?? StringTable.Decode(1007, 25408, 10);
		}

		public static string GetString1008()
		{
			return StringTable.CachedStrings[1008] ?? StringTable.Decode(1008, 25418, 18);
		}

		public static string GetString1009()
		{
			return StringTable.CachedStrings[1009] ?? StringTable.Decode(1009, 25436, 20);
		}

		public static string GetString1010()
		{
			return StringTable.CachedStrings[1010] ?? StringTable.Decode(1010, 25456, 21);
		}

		public static string GetString1011()
		{
			return StringTable.CachedStrings[1011] ?? StringTable.Decode(1011, 25477, 97);
		}

		public static string GetString1012()
		{
			return StringTable.CachedStrings[1012] ?? StringTable.Decode(1012, 25574, 19);
		}

		public static string GetString1013()
		{
			return StringTable.CachedStrings[1013] ?? StringTable.Decode(1013, 25593, 21);
		}

		public static string GetString1014()
		{
			// 112 positions from 25614 end at 25726. Entry 1015 then takes 11.
			return StringTable.CachedStrings[1014] ?? StringTable.Decode(1014, 25614, 112);
		}

		public static string GetString1015()
		{
			return StringTable.CachedStrings[1015] ?? StringTable.Decode(1015, 25726, 11);
		}

		public static string GetString1016()
		{
			return StringTable.CachedStrings[1016] ?? StringTable.Decode(1016, 25737, 31);
		}

		public static string GetString1017()
		{
			// 25768 + 86 = 25854, which GetString1018 uses as its start.
			return StringTable.CachedStrings[1017] ?? StringTable.Decode(1017, 25768, 86);
		}

		public static string GetString1018()
		{
			return StringTable.CachedStrings[1018] ?? StringTable.Decode(1018, 25854, 14);
		}

		public static string GetString1019()
		{
			return StringTable.CachedStrings[1019] ?? StringTable.Decode(1019, 25868, 19);
		}

		public static string GetString1020()
		{
			return StringTable.CachedStrings[1020] ?? StringTable.Decode(1020, 25887, 66);
		}

		public static string GetString1021()
		{
			return StringTable.CachedStrings[1021] ?? StringTable.Decode(1021, 25953, 13);
		}

		public static string GetString1022()
		{
			return StringTable.CachedStrings[1022] ?? StringTable.Decode(1022, 25966, 18);
		}

		public static string GetString1023()
		{
			return StringTable.CachedStrings[1023] ?? StringTable.Decode(1023, 25984, 53);
		}

		public static string GetString1024()
		{
			return StringTable.CachedStrings[1024] ?? StringTable.Decode(1024, 26037, 12);
		}

		public static string GetString1025()
		{
			return StringTable.CachedStrings[1025] ?? StringTable.Decode(1025, 26049, 17);
		}

		public static string GetString1026()
		{
			return StringTable.CachedStrings[1026] ?? StringTable.Decode(1026, 26066, 52);
		}

		public static string GetString1027()
		{
			return StringTable.CachedStrings[1027] ?? StringTable.Decode(1027, 26118, 14);
		}

		public static string GetString1028()
		{
			return StringTable.CachedStrings[1028] ?? StringTable.Decode(1028, 26132, 19);
		}

		public static string GetString1029()
		{
			// 80 positions from 26151 end at 26231, where entry 1030 begins.
			return StringTable.CachedStrings[1029] ?? StringTable.Decode(1029, 26151, 80);
		}

		public static string GetString1030()
		{
			return StringTable.CachedStrings[1030] ?? StringTable.Decode(1030, 26231, 15);
		}

		public static string GetString1031()
		{
			return StringTable.CachedStrings[1031] ?? StringTable.Decode(1031, 26246, 29);
		}

		public static string GetString1032()
		{
			return StringTable.CachedStrings[1032] ?? StringTable.Decode(1032, 26275, 65);
		}

		public static string GetString1033()
		{
			return StringTable.CachedStrings[1033] ?? StringTable.Decode(1033, 26340, 16);
		}

		public static string GetString1034()
		{
			return StringTable.CachedStrings[1034] ?? StringTable.Decode(1034, 26356, 21);
		}

		public static string GetString1035()
		{
			return StringTable.CachedStrings[1035] ?? StringTable.Decode(1035, 26377, 56);
		}

		public static string GetString1036()
		{
			return StringTable.CachedStrings[1036] ?? StringTable.Decode(1036, 26433, 18);
		}

		public static string GetString1037()
		{
			return StringTable.CachedStrings[1037] ?? StringTable.Decode(1037, 26451, 28);
		}

		public static string GetString1038()
		{
			// 26479 + 65 = 26544. Entries 1032 and 1038 share the count 65 at different starts.
			return StringTable.CachedStrings[1038] ?? StringTable.Decode(1038, 26479, 65);
		}

		public static string GetString1039()
		{
			return StringTable.CachedStrings[1039] ?? StringTable.Decode(1039, 26544, 22);
		}

		public static string GetString1040()
		{
			return StringTable.CachedStrings[1040] ?? StringTable.Decode(1040, 26566, 39);
		}

		public static string GetString1041()
		{
			return StringTable.CachedStrings[1041] ?? StringTable.Decode(1041, 26605, 69);
		}

		public static string GetString1042()
		{
			return StringTable.CachedStrings[1042] ?? StringTable.Decode(1042, 26674, 15);
		}

		public static string GetString1043()
		{
			return StringTable.CachedStrings[1043] ?? StringTable.Decode(1043, 26689, 45);
		}

		public static string GetString1044()
		{
			// 60 positions from 26734 end at 26794, the start of entry 1045.
			return StringTable.CachedStrings[1044] ?? StringTable.Decode(1044, 26734, 60);
		}

		public static string GetString1045()
		{
			return StringTable.CachedStrings[1045] ?? StringTable.Decode(1045, 26794, 18);
		}

		public static string GetString1046()
		{
			return StringTable.CachedStrings[1046] ?? StringTable.Decode(1046, 26812, 46);
		}

		public static string GetString1047()
		{
			return StringTable.CachedStrings[1047] ?? StringTable.Decode(1047, 26858, 17);
		}

		public static string GetString1048()
		{
			return StringTable.CachedStrings[1048] ?? StringTable.Decode(1048, 26875, 9);
		}

		public static string GetString1049()
		{
			return StringTable.CachedStrings[1049] ?? StringTable.Decode(1049, 26884, 47);
		}

		public static string GetString1050()
		{
			// 26931 + 75 = 27006. Entry 1051 continues with 12 positions.
			return StringTable.CachedStrings[1050] ?? StringTable.Decode(1050, 26931, 75);
		}

		public static string GetString1051()
		{
			return StringTable.CachedStrings[1051] ?? StringTable.Decode(1051, 27006, 12);
		}

		public static string GetString1052()
		{
			return StringTable.CachedStrings[1052] ?? StringTable.Decode(1052, 27018, 46);
		}

		public static string GetString1053()
		{
			return StringTable.CachedStrings[1053] ?? StringTable.Decode(1053, 27064, 63);
		}

		public static string GetString1054()
		{
			return StringTable.CachedStrings[1054] ?? StringTable.Decode(1054, 27127, 27);
		}

		public static string GetString1055()
		{
			return StringTable.CachedStrings[1055] ?? StringTable.Decode(1055, 27154, 18);
		}

		public static string GetString1056()
		{
			return StringTable.CachedStrings[1056] ?? StringTable.Decode(1056, 27172, 58);
		}

		public static string GetString1057()
		{
			return StringTable.CachedStrings[1057] ?? StringTable.Decode(1057, 27230, 25);
		}

		public static string GetString1058()
		{
			// 27255 + 126 = 27381, the same count as entry 848.
			return StringTable.CachedStrings[1058] ?? StringTable.Decode(1058, 27255, 126);
		}

		public static string GetString1059()
		{
			return StringTable.CachedStrings[1059] ?? StringTable.Decode(1059, 27381, 14);
		}

		public static string GetString1060()
		{
			return StringTable.CachedStrings[1060] ?? StringTable.Decode(1060, 27395, 5);
		}

		public static string GetString1061()
		{
			// 70 positions from 27400 end at 27470, where GetString1062 starts.
			return StringTable.CachedStrings[1061] ?? StringTable.Decode(1061, 27400, 70);
		}

		public static string GetString1062()
		{
			return StringTable.CachedStrings[1062] ?? StringTable.Decode(1062, 27470, 21);
		}

		public static string GetString1063()
		{
			return StringTable.CachedStrings[1063] ?? StringTable.Decode(1063, 27491, 32);
		}

		public static string GetString1064()
		{
			return StringTable.CachedStrings[1064] ?? StringTable.Decode(1064, 27523, 59);
		}

		public static string GetString1065()
		{
			return StringTable.CachedStrings[1065] ?? StringTable.Decode(1065, 27582, 19);
		}

		public static string GetString1066()
		{
			return StringTable.CachedStrings[1066] ?? StringTable.Decode(1066, 27601, 6);
		}

		public static string GetString1067()
		{
			return StringTable.CachedStrings[1067] ?? StringTable.Decode(1067, 27607, 31);
		}

		public static string GetString1068()
		{
			return StringTable.CachedStrings[1068] ?? StringTable.Decode(1068, 27638, 10);
		}

		public static string GetString1069()
		{
			return StringTable.CachedStrings[1069] ?? StringTable.Decode(1069, 27648, 13);
		}

		public static string GetString1070()
		{
			return StringTable.CachedStrings[1070] ?? StringTable.Decode(1070, 27661, 14);
		}

		public static string GetString1071()
		{
			return StringTable.CachedStrings[1071] ?? StringTable.Decode(1071, 27675, 8);
		}

		public static string GetString1072()
		{
			return StringTable.CachedStrings[1072] ?? StringTable.Decode(1072, 27683, 4);
		}

		public static string GetString1073()
		{
			return StringTable.CachedStrings[1073] ?? StringTable.Decode(1073, 27687, 28);
		}

		public static string GetString1074()
		{
			// 27715 + 67 = 27782. Entry 1075 then takes 3 positions, to 27785.
			return StringTable.CachedStrings[1074] ?? StringTable.Decode(1074, 27715, 67);
		}

		public static string GetString1075()
		{
			// A 3-position span, 27782 to 27785, passed on to GetString1076.
			return StringTable.CachedStrings[1075] ?? StringTable.Decode(1075, 27782, 3);
		}

		public static string GetString1076()
		{
			return StringTable.CachedStrings[1076] ?? StringTable.Decode(1076, 27785, 6);
		}

		public static string GetString1077()
		{
			return StringTable.CachedStrings[1077] ?? StringTable.Decode(1077, 27791, 17);
		}

		public static string GetString1078()
		{
			return StringTable.CachedStrings[1078] ?? StringTable.Decode(1078, 27808, 5);
		}

		public static string GetString1079()
		{
			return StringTable.CachedStrings[1079] ?? StringTable.Decode(1079, 27813, 28);
		}

		public static string GetString1080()
		{
			return StringTable.CachedStrings[1080] ?? StringTable.Decode(1080, 27841, 6);
		}

		public static string GetString1081()
		{
			return StringTable.CachedStrings[1081] ?? StringTable.Decode(1081, 27847, 15);
		}

		public static string GetString1082()
		{
			return StringTable.CachedStrings[1082] ?? StringTable.Decode(1082, 27862, 28);
		}

		public static string GetString1083()
		{
			// Entries 1083 through 1086 each cover 10 positions, with starts stepping 27890,
			// 27900, 27910 and 27920.
			return StringTable.CachedStrings[1083] ?? StringTable.Decode(1083, 27890, 10);
		}

		public static string GetString1084()
		{
			return StringTable.CachedStrings[1084] ?? StringTable.Decode(1084, 27900, 10);
		}

		public static string GetString1085()
		{
			return StringTable.CachedStrings[1085] ?? StringTable.Decode(1085, 27910, 10);
		}

		public static string GetString1086()
		{
			// This is the last getter, with the highest slot index, 1086. Its span ends at 27920 +
			// 10 = 27930, the end of the whole run. A new entry added after it would start at
			// 27930.
			return StringTable.CachedStrings[1086] ?? StringTable.Decode(1086, 27920, 10);
		}
	}
}
