namespace App.Strings
{
    internal partial class StringTable
    {
        public static string GetString2808()
        {
            return StringTable.CachedStrings[2808] ?? StringTable.Decode(2808, 87101, 2);
        }

        public static string GetString2809()
        {
            return StringTable.CachedStrings[2809] ?? StringTable.Decode(2809, 87103, 12);
        }

        public static string GetString2810()
        {
            return StringTable.CachedStrings[2810] ?? StringTable.Decode(2810, 87115, 2);
        }

        public static string GetString2811()
        {
            return StringTable.CachedStrings[2811] ?? StringTable.Decode(2811, 87117, 4);
        }

        public static string GetString2812()
        {
            return StringTable.CachedStrings[2812] ?? StringTable.Decode(2812, 87121, 3);
        }

        public static string GetString2813()
        {
            return StringTable.CachedStrings[2813] ?? StringTable.Decode(2813, 87124, 4);
        }

        public static string GetString2814()
        {
            return StringTable.CachedStrings[2814] ?? StringTable.Decode(2814, 87128, 3);
        }

        public static string GetString2815()
        {
            return StringTable.CachedStrings[2815] ?? StringTable.Decode(2815, 87131, 5);
        }

        public static string GetString2816()
        {
            return StringTable.CachedStrings[2816] ?? StringTable.Decode(2816, 87136, 4);
        }

        public static string GetString2817()
        {
            return StringTable.CachedStrings[2817] ?? StringTable.Decode(2817, 87140, 2);
        }

        public static string GetString2818()
        {
            return StringTable.CachedStrings[2818] ?? StringTable.Decode(2818, 87142, 5);
        }

        public static string GetString2819()
        {
            return StringTable.CachedStrings[2819] ?? StringTable.Decode(2819, 87147, 5);
        }

        public static string GetString2820()
        {
            return StringTable.CachedStrings[2820] ?? StringTable.Decode(2820, 87152, 10);
        }

        public static string GetString2821()
        {
            return StringTable.CachedStrings[2821] ?? StringTable.Decode(2821, 87162, 8);
        }

        public static string GetString2822()
        {
            return StringTable.CachedStrings[2822] ?? StringTable.Decode(2822, 87170, 3);
        }

        public static string GetString2823()
        {
            return StringTable.CachedStrings[2823] ?? StringTable.Decode(2823, 87173, 10);
        }

        public static string GetString2824()
        {
            return StringTable.CachedStrings[2824] ?? StringTable.Decode(2824, 87183, 4);
        }

        public static string GetString2825()
        {
            return StringTable.CachedStrings[2825] ?? StringTable.Decode(2825, 87187, 10);
        }

        public static string GetString2826()
        {
            return StringTable.CachedStrings[2826] ?? StringTable.Decode(2826, 87197, 5);
        }

        public static string GetString2827()
        {
            return StringTable.CachedStrings[2827] ?? StringTable.Decode(2827, 87202, 3);
        }

        public static string GetString2828()
        {
            return StringTable.CachedStrings[2828] ?? StringTable.Decode(2828, 87205, 4);
        }

        public static string GetString2829()
        {
            return StringTable.CachedStrings[2829] ?? StringTable.Decode(2829, 87209, 11);
        }

        public static string GetString2830()
        {
            return StringTable.CachedStrings[2830] ?? StringTable.Decode(2830, 87220, 10);
        }

        public static string GetString2831()
        {
            return StringTable.CachedStrings[2831] ?? StringTable.Decode(2831, 87230, 12);
        }

        public static string GetString2832()
        {
            return StringTable.CachedStrings[2832] ?? StringTable.Decode(2832, 87242, 9);
        }

        public static string GetString2833()
        {
            return StringTable.CachedStrings[2833] ?? StringTable.Decode(2833, 87251, 9);
        }

        public static string GetString2834()
        {
            return StringTable.CachedStrings[2834] ?? StringTable.Decode(2834, 87260, 7);
        }

        public static string GetString2835()
        {
            return StringTable.CachedStrings[2835] ?? StringTable.Decode(2835, 87267, 10);
        }

        public static string GetString2836()
        {
            return StringTable.CachedStrings[2836] ?? StringTable.Decode(2836, 87277, 11);
        }

        public static string GetString2837()
        {
            return StringTable.CachedStrings[2837] ?? StringTable.Decode(2837, 87288, 14);
        }

        public static string GetString2838()
        {
            return StringTable.CachedStrings[2838] ?? StringTable.Decode(2838, 87302, 17);
        }

        public static string GetString2839()
        {
            return StringTable.CachedStrings[2839] ?? StringTable.Decode(2839, 87319, 5);
        }

        public static string GetString2840()
        {
            return StringTable.CachedStrings[2840] ?? StringTable.Decode(2840, 87324, 3);
        }

        public static string GetString2841()
        {
            return StringTable.CachedStrings[2841] ?? StringTable.Decode(2841, 87327, 17);
        }

        public static string GetString2842()
        {
            return StringTable.CachedStrings[2842] ?? StringTable.Decode(2842, 87344, 12);
        }

        public static string GetString2843()
        {
            return StringTable.CachedStrings[2843] ?? StringTable.Decode(2843, 87356, 7);
        }

        public static string GetString2844()
        {
            return StringTable.CachedStrings[2844] ?? StringTable.Decode(2844, 87363, 7);
        }

        public static string GetString2845()
        {
            return StringTable.CachedStrings[2845] ?? StringTable.Decode(2845, 87370, 7);
        }

        public static string GetString2846()
        {
            return StringTable.CachedStrings[2846] ?? StringTable.Decode(2846, 87377, 12);
        }

        public static string GetString2847()
        {
            return StringTable.CachedStrings[2847] ?? StringTable.Decode(2847, 87389, 6);
        }

        public static string GetString2848()
        {
            return StringTable.CachedStrings[2848] ?? StringTable.Decode(2848, 87395, 4);
        }

        public static string GetString2849()
        {
            return StringTable.CachedStrings[2849] ?? StringTable.Decode(2849, 87399, 4);
        }

        public static string GetString2850()
        {
            return StringTable.CachedStrings[2850] ?? StringTable.Decode(2850, 87403, 13);
        }

        public static string GetString2851()
        {
            return StringTable.CachedStrings[2851] ?? StringTable.Decode(2851, 87416, 14);
        }

        public static string GetString2852()
        {
            return StringTable.CachedStrings[2852] ?? StringTable.Decode(2852, 87430, 12);
        }

        public static string GetString2853()
        {
            return StringTable.CachedStrings[2853] ?? StringTable.Decode(2853, 87442, 8);
        }

        public static string GetString2854()
        {
            return StringTable.CachedStrings[2854] ?? StringTable.Decode(2854, 87450, 7);
        }

        public static string GetString2855()
        {
            return StringTable.CachedStrings[2855] ?? StringTable.Decode(2855, 87457, 9);
        }

        public static string GetString2856()
        {
            return StringTable.CachedStrings[2856] ?? StringTable.Decode(2856, 87466, 14);
        }

        public static string GetString2857()
        {
            return StringTable.CachedStrings[2857] ?? StringTable.Decode(2857, 87480, 14);
        }

        public static string GetString2858()
        {
            return StringTable.CachedStrings[2858] ?? StringTable.Decode(2858, 87494, 12);
        }

        public static string GetString2859()
        {
            return StringTable.CachedStrings[2859] ?? StringTable.Decode(2859, 87506, 12);
        }

        public static string GetString2860()
        {
            return StringTable.CachedStrings[2860] ?? StringTable.Decode(2860, 87518, 13);
        }

        public static string GetString2861()
        {
            return StringTable.CachedStrings[2861] ?? StringTable.Decode(2861, 87531, 10);
        }

        public static string GetString2862()
        {
            return StringTable.CachedStrings[2862] ?? StringTable.Decode(2862, 87541, 13);
        }

        public static string GetString2863()
        {
            return StringTable.CachedStrings[2863] ?? StringTable.Decode(2863, 87554, 11);
        }

        public static string GetString2864()
        {
            return StringTable.CachedStrings[2864] ?? StringTable.Decode(2864, 87565, 6);
        }

        public static string GetString2865()
        {
            return StringTable.CachedStrings[2865] ?? StringTable.Decode(2865, 87571, 7);
        }

        public static string GetString2866()
        {
            return StringTable.CachedStrings[2866] ?? StringTable.Decode(2866, 87578, 14);
        }

        public static string GetString2867()
        {
            return StringTable.CachedStrings[2867] ?? StringTable.Decode(2867, 87592, 10);
        }

        public static string GetString2868()
        {
            return StringTable.CachedStrings[2868] ?? StringTable.Decode(2868, 87602, 6);
        }

        public static string GetString2869()
        {
            return StringTable.CachedStrings[2869] ?? StringTable.Decode(2869, 87608, 9);
        }

        public static string GetString2870()
        {
            return StringTable.CachedStrings[2870] ?? StringTable.Decode(2870, 87617, 8);
        }

        public static string GetString2871()
        {
            return StringTable.CachedStrings[2871] ?? StringTable.Decode(2871, 87625, 10);
        }

        public static string GetString2872()
        {
            return StringTable.CachedStrings[2872] ?? StringTable.Decode(2872, 87635, 14);
        }

        public static string GetString2873()
        {
            return StringTable.CachedStrings[2873] ?? StringTable.Decode(2873, 87649, 17);
        }

        public static string GetString2874()
        {
            return StringTable.CachedStrings[2874] ?? StringTable.Decode(2874, 87666, 15);
        }

        public static string GetString2875()
        {
            return StringTable.CachedStrings[2875] ?? StringTable.Decode(2875, 87681, 11);
        }

        public static string GetString2876()
        {
            return StringTable.CachedStrings[2876] ?? StringTable.Decode(2876, 87692, 9);
        }

        public static string GetString2877()
        {
            return StringTable.CachedStrings[2877] ?? StringTable.Decode(2877, 87701, 15);
        }

        public static string GetString2878()
        {
            return StringTable.CachedStrings[2878] ?? StringTable.Decode(2878, 87716, 11);
        }

        public static string GetString2879()
        {
            return StringTable.CachedStrings[2879] ?? StringTable.Decode(2879, 87727, 15);
        }

        public static string GetString2880()
        {
            return StringTable.CachedStrings[2880] ?? StringTable.Decode(2880, 87742, 8);
        }

        public static string GetString2881()
        {
            return StringTable.CachedStrings[2881] ?? StringTable.Decode(2881, 87750, 11);
        }

        public static string GetString2882()
        {
            return StringTable.CachedStrings[2882] ?? StringTable.Decode(2882, 87761, 10);
        }

        public static string GetString2883()
        {
            return StringTable.CachedStrings[2883] ?? StringTable.Decode(2883, 87771, 12);
        }

        public static string GetString2884()
        {
            return StringTable.CachedStrings[2884] ?? StringTable.Decode(2884, 87783, 13);
        }

        public static string GetString2885()
        {
            return StringTable.CachedStrings[2885] ?? StringTable.Decode(2885, 87796, 6);
        }

        public static string GetString2886()
        {
            return StringTable.CachedStrings[2886] ?? StringTable.Decode(2886, 87802, 10);
        }

        public static string GetString2887()
        {
            return StringTable.CachedStrings[2887] ?? StringTable.Decode(2887, 87812, 11);
        }

        public static string GetString2888()
        {
            return StringTable.CachedStrings[2888] ?? StringTable.Decode(2888, 87823, 14);
        }

        public static string GetString2889()
        {
            return StringTable.CachedStrings[2889] ?? StringTable.Decode(2889, 87837, 12);
        }

        public static string GetString2890()
        {
            return StringTable.CachedStrings[2890] ?? StringTable.Decode(2890, 87849, 13);
        }

        public static string GetString2891()
        {
            return StringTable.CachedStrings[2891] ?? StringTable.Decode(2891, 87862, 11);
        }

        public static string GetString2892()
        {
            return StringTable.CachedStrings[2892] ?? StringTable.Decode(2892, 87873, 9);
        }
    }
}
