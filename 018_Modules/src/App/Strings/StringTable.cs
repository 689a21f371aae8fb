// The texts of this table are the embedded resource "App.Strings.StringTable.txt" (StringTable.txt
// beside this file): one "N<TAB>text" line per entry, UTF-8, with \n, \r, \t and \\ escaped. The static
// constructor reads it into CachedStrings; Decode checks an entry's length (UTF-8 bytes; -1 means no
// check) and caches it.
using System;
using System.Globalization;
using System.Text;

namespace App.Strings
{
    internal partial class StringTable
    {
        /// <summary>
        /// The exact manifest resource name passed to Read; it also appears word for word in
        /// Decode's missing-entry message, so renaming the resource changes both the lookup and
        /// that error text.
        /// </summary>
        private const string ResourceName = "App.Strings.StringTable.txt";

        /// <summary>
        /// Raw texts indexed by entry number, filled once by the static constructor; a null slot
        /// means no line with that number was loaded, and Decode only reads from this array.
        /// </summary>
        private static readonly string[] Texts;

        /// <summary>
        /// Per-slot cache of texts that passed Decode, the same length as Texts. Null means not yet
        /// checked, so the accessors fall through to Decode. Each slot holds the very string object
        /// from Texts, so the cache saves repeating the null and byte-count checks, not memory.
        /// </summary>
        private static readonly string[] CachedStrings;

        /// <summary>
        /// Runs once, before the first accessor call. If Read throws here, the runtime raises
        /// TypeInitializationException on this use and on every later use of StringTable, so a
        /// broken resource fails every lookup, not only one.
        /// </summary>
        static StringTable()
        {
            // 4096 slots cap every usable number. The highest slot any accessor reads is 3485.
            // Keys of 4096 or more are skipped below, and an accessor literal of 4096 or more
            // would throw IndexOutOfRangeException.
            var texts = new string[4096];
            // Read receives this type's own assembly and the resource name; the loop reads each
            // result as a pair with an int Key and a string Value.
            var entries = TalnoTo.CommonCode.StringData.Read(typeof(StringTable).Assembly, ResourceName);
            // A null result leaves all 4096 slots null; initialisation still succeeds, and each
            // accessor throws from Decode only when it is first called.
            if (entries != null)
            {
                foreach (var entry in entries)
                {
                    // Keys past the end are dropped without error: key 5000 is ignored, while key
                    // 3485 fills texts[3485]. With a repeated key each pair overwrites the slot,
                    // so the pair enumerated last stays.
                    if (entry.Key < texts.Length) texts[entry.Key] = entry.Value;
                }
            }
            // The filled local becomes Texts only after the loop. CachedStrings is a separate
            // empty array of the same length, so any n that is valid for one array is valid for
            // the other.
            Texts = texts;
            CachedStrings = new string[texts.Length];
        }

        /// <summary>The text of entry <paramref name="n"/>, cached. <paramref name="offset"/> is where the
        /// first commit's packed table kept it and is not used; <paramref name="length"/> is its length in
        /// UTF-8 bytes, checked against the text (-1: no check).</summary>
        private static string Decode(int n, int offset, int length)
        {
            // n is always a literal from an accessor, and each of these is below 4096, so this
            // index stays inside the array.
            string text = Texts[n];
            // Null means no line for n was loaded. Nothing is cached on this path, so every later
            // call for n comes back here and throws again.
            if (text == null)
            {
                // The number is formatted with the invariant culture so the message reads the same
                // on every locale, e.g. "String table entry 3260 has no text in
                // App.Strings.StringTable.txt."
                throw new InvalidOperationException("String table entry " + n.ToString(CultureInfo.InvariantCulture) + " has no text in " + ResourceName + ".");
            }
            // A length of -1 skips this test; otherwise the UTF-8 byte count, not the character
            // count, must match. Example: entry 2808 expects 2, so "ab" passes, "é" (2 bytes) also
            // passes, and "éa" (3 bytes) throws.
            if (length >= 0 && Encoding.UTF8.GetByteCount(text) != length)
            {
                // GetByteCount runs a second time only on this failure path. The message carries
                // both counts, e.g. entry 2808 holding "éa" reports "should have 2 UTF-8 bytes but
                // has 3."
                throw new InvalidOperationException("String table entry " + n.ToString(CultureInfo.InvariantCulture) + " should have " + length.ToString(CultureInfo.InvariantCulture) + " UTF-8 bytes but has " + Encoding.UTF8.GetByteCount(text).ToString(CultureInfo.InvariantCulture) + ".");
            }
            // Stored only after both checks pass, so a bad entry throws on every call rather than
            // once. Two threads making the first call together both store the same reference taken
            // from Texts.
            CachedStrings[n] = text;
            // Returns the object just stored, so the first call and every cached call return the
            // same string instance.
            return text;
        }
        /// <summary>
        /// Slot 2808 must be exactly 2 UTF-8 bytes. Two ASCII characters or one accented Latin
        /// letter pass; three bytes throw, and keep throwing, since nothing is cached.
        /// </summary>
        public static string GetString2808()
        {
            return StringTable.CachedStrings[2808] ?? StringTable.Decode(2808, 87101, 2);
        }

        /// <summary>
        /// Slot 2809 must be 12 UTF-8 bytes, e.g. 12 ASCII characters, or 10 ASCII characters plus
        /// one two-byte letter. Twelve characters with one accent among them give 13 bytes and
        /// throw.
        /// </summary>
        public static string GetString2809()
        {
            return StringTable.CachedStrings[2809] ?? StringTable.Decode(2809, 87103, 12);
        }

        /// <summary>
        /// Checked for 2 bytes, like 2808; once the first call passes, later calls return the
        /// cached text without measuring it again.
        /// </summary>
        public static string GetString2810()
        {
            return StringTable.CachedStrings[2810] ?? StringTable.Decode(2810, 87115, 2);
        }

        /// <summary>
        /// Needs 4 UTF-8 bytes: four ASCII characters, two two-byte letters or a single four-byte
        /// emoji all pass.
        /// </summary>
        public static string GetString2811()
        {
            return StringTable.CachedStrings[2811] ?? StringTable.Decode(2811, 87117, 4);
        }

        /// <summary>
        /// Needs 3 bytes, so one three-byte character such as a CJK ideograph passes just as three
        /// ASCII characters do.
        /// </summary>
        public static string GetString2812()
        {
            return StringTable.CachedStrings[2812] ?? StringTable.Decode(2812, 87121, 3);
        }

        /// <summary>
        /// Checked against 4 bytes; a 4-character text with one accented letter is 5 bytes and
        /// throws on every call.
        /// </summary>
        public static string GetString2813()
        {
            return StringTable.CachedStrings[2813] ?? StringTable.Decode(2813, 87124, 4);
        }

        /// <summary>
        /// Must measure 3 UTF-8 bytes; a 2-character text passes only if one of its characters
        /// takes two bytes.
        /// </summary>
        public static string GetString2814()
        {
            return StringTable.CachedStrings[2814] ?? StringTable.Decode(2814, 87128, 3);
        }

        /// <summary>
        /// Expects 5 bytes, e.g. five ASCII characters, or three ASCII characters plus one two-byte
        /// letter.
        /// </summary>
        public static string GetString2815()
        {
            return StringTable.CachedStrings[2815] ?? StringTable.Decode(2815, 87131, 5);
        }

        /// <summary>
        /// Requires 4 bytes. The cache is filled only after the check, so a wrong length is never
        /// served from CachedStrings.
        /// </summary>
        public static string GetString2816()
        {
            return StringTable.CachedStrings[2816] ?? StringTable.Decode(2816, 87136, 4);
        }

        /// <summary>
        /// Slot 2817 expects 2 bytes; an empty line for 2817 is non-null but measures 0 bytes, so
        /// it throws.
        /// </summary>
        public static string GetString2817()
        {
            return StringTable.CachedStrings[2817] ?? StringTable.Decode(2817, 87140, 2);
        }

        /// <summary>
        /// 5 bytes expected. On a mismatch the message reports both numbers, e.g. "should have 5
        /// UTF-8 bytes but has 6".
        /// </summary>
        public static string GetString2818()
        {
            return StringTable.CachedStrings[2818] ?? StringTable.Decode(2818, 87142, 5);
        }

        /// <summary>
        /// Also checked for 5 bytes, like 2818, though each slot is tested on its own first call.
        /// </summary>
        public static string GetString2819()
        {
            return StringTable.CachedStrings[2819] ?? StringTable.Decode(2819, 87147, 5);
        }

        /// <summary>
        /// Needs 10 UTF-8 bytes, e.g. ten ASCII characters, or eight ASCII characters and one
        /// two-byte letter.
        /// </summary>
        public static string GetString2820()
        {
            return StringTable.CachedStrings[2820] ?? StringTable.Decode(2820, 87152, 10);
        }

        /// <summary>
        /// Expects 8 bytes; two four-byte characters pass as well as eight ASCII ones.
        /// </summary>
        public static string GetString2821()
        {
            return StringTable.CachedStrings[2821] ?? StringTable.Decode(2821, 87162, 8);
        }

        /// <summary>
        /// Requires 3 bytes; a surrogate-pair emoji counts as 4 bytes, so a lone emoji fails here.
        /// </summary>
        public static string GetString2822()
        {
            return StringTable.CachedStrings[2822] ?? StringTable.Decode(2822, 87170, 3);
        }

        /// <summary>
        /// 10 bytes expected; ten characters that include one accented letter measure 11 bytes and
        /// throw.
        /// </summary>
        public static string GetString2823()
        {
            return StringTable.CachedStrings[2823] ?? StringTable.Decode(2823, 87173, 10);
        }

        /// <summary>
        /// Checked for 4 bytes on the first call only; after that the cached reference is returned.
        /// </summary>
        public static string GetString2824()
        {
            return StringTable.CachedStrings[2824] ?? StringTable.Decode(2824, 87183, 4);
        }

        /// <summary>
        /// Needs exactly 10 bytes, counted on the string Read returned, not on the raw line in the
        /// resource.
        /// </summary>
        public static string GetString2825()
        {
            return StringTable.CachedStrings[2825] ?? StringTable.Decode(2825, 87187, 10);
        }

        /// <summary>
        /// Expects 5 bytes, e.g. five ASCII characters; a tab inside the text counts as one byte.
        /// </summary>
        public static string GetString2826()
        {
            return StringTable.CachedStrings[2826] ?? StringTable.Decode(2826, 87197, 5);
        }

        /// <summary>
        /// 3 bytes required: "abc" passes, and "ab" throws with "but has 2".
        /// </summary>
        public static string GetString2827()
        {
            return StringTable.CachedStrings[2827] ?? StringTable.Decode(2827, 87202, 3);
        }

        /// <summary>
        /// Needs 4 bytes; a missing line throws the no-text message before any length test runs.
        /// </summary>
        public static string GetString2828()
        {
            return StringTable.CachedStrings[2828] ?? StringTable.Decode(2828, 87205, 4);
        }

        /// <summary>
        /// Expects 11 bytes, e.g. eleven ASCII characters, or nine ASCII characters plus one
        /// two-byte letter.
        /// </summary>
        public static string GetString2829()
        {
            return StringTable.CachedStrings[2829] ?? StringTable.Decode(2829, 87209, 11);
        }

        /// <summary>
        /// Checked for 10 bytes; each line break inside the text adds one byte.
        /// </summary>
        public static string GetString2830()
        {
            return StringTable.CachedStrings[2830] ?? StringTable.Decode(2830, 87220, 10);
        }

        /// <summary>
        /// 12 bytes expected, e.g. four three-byte CJK characters or twelve ASCII ones.
        /// </summary>
        public static string GetString2831()
        {
            return StringTable.CachedStrings[2831] ?? StringTable.Decode(2831, 87230, 12);
        }

        /// <summary>
        /// Needs 9 bytes; three three-byte characters pass as well as nine ASCII ones.
        /// </summary>
        public static string GetString2832()
        {
            return StringTable.CachedStrings[2832] ?? StringTable.Decode(2832, 87242, 9);
        }

        /// <summary>
        /// Also 9 bytes; the test uses !=, so 8 and 10 bytes both fail.
        /// </summary>
        public static string GetString2833()
        {
            return StringTable.CachedStrings[2833] ?? StringTable.Decode(2833, 87251, 9);
        }

        /// <summary>
        /// Expects 7 bytes, e.g. five ASCII characters plus one two-byte letter.
        /// </summary>
        public static string GetString2834()
        {
            return StringTable.CachedStrings[2834] ?? StringTable.Decode(2834, 87260, 7);
        }

        /// <summary>
        /// Needs 10 bytes; ten ASCII characters pass, and eleven throw with "but has 11".
        /// </summary>
        public static string GetString2835()
        {
            return StringTable.CachedStrings[2835] ?? StringTable.Decode(2835, 87267, 10);
        }

        /// <summary>
        /// 11 bytes required: eleven ASCII characters, or seven ASCII characters plus two two-byte
        /// letters.
        /// </summary>
        public static string GetString2836()
        {
            return StringTable.CachedStrings[2836] ?? StringTable.Decode(2836, 87277, 11);
        }

        /// <summary>
        /// Expects 14 bytes, e.g. fourteen ASCII characters, or twelve ASCII characters plus one
        /// two-byte letter.
        /// </summary>
        public static string GetString2837()
        {
            return StringTable.CachedStrings[2837] ?? StringTable.Decode(2837, 87288, 14);
        }

        /// <summary>
        /// Along with 2841 and 2873, this needs 17 bytes, the largest checked length; sixteen ASCII
        /// characters plus one accented letter make 18 and throw.
        /// </summary>
        public static string GetString2838()
        {
            return StringTable.CachedStrings[2838] ?? StringTable.Decode(2838, 87302, 17);
        }

        /// <summary>
        /// Checked for 5 bytes; once it passes, CachedStrings[2839] short-circuits the ?? on every
        /// later call.
        /// </summary>
        public static string GetString2839()
        {
            return StringTable.CachedStrings[2839] ?? StringTable.Decode(2839, 87319, 5);
        }

        /// <summary>
        /// Needs 3 bytes, e.g. three ASCII characters or one three-byte character.
        /// </summary>
        public static string GetString2840()
        {
            return StringTable.CachedStrings[2840] ?? StringTable.Decode(2840, 87324, 3);
        }

        /// <summary>
        /// 17 bytes, like 2838; seventeen ASCII characters pass.
        /// </summary>
        public static string GetString2841()
        {
            return StringTable.CachedStrings[2841] ?? StringTable.Decode(2841, 87327, 17);
        }

        /// <summary>
        /// Expects 12 bytes; six two-byte letters pass as well as twelve ASCII characters.
        /// </summary>
        public static string GetString2842()
        {
            return StringTable.CachedStrings[2842] ?? StringTable.Decode(2842, 87344, 12);
        }

        /// <summary>
        /// 7 bytes required, e.g. seven ASCII characters, or three ASCII characters plus one
        /// four-byte character.
        /// </summary>
        public static string GetString2843()
        {
            return StringTable.CachedStrings[2843] ?? StringTable.Decode(2843, 87356, 7);
        }

        /// <summary>
        /// Also 7 bytes; a 7-character text passes only if every character is ASCII.
        /// </summary>
        public static string GetString2844()
        {
            return StringTable.CachedStrings[2844] ?? StringTable.Decode(2844, 87363, 7);
        }

        /// <summary>
        /// The third 7-byte entry in a row; each of 2843 to 2845 is measured on its own first call.
        /// </summary>
        public static string GetString2845()
        {
            return StringTable.CachedStrings[2845] ?? StringTable.Decode(2845, 87370, 7);
        }

        /// <summary>
        /// Needs 12 bytes; an eleven-character text passes only if it holds exactly one two-byte
        /// letter.
        /// </summary>
        public static string GetString2846()
        {
            return StringTable.CachedStrings[2846] ?? StringTable.Decode(2846, 87377, 12);
        }

        /// <summary>
        /// Expects 6 bytes, e.g. two three-byte characters or six ASCII ones.
        /// </summary>
        public static string GetString2847()
        {
            return StringTable.CachedStrings[2847] ?? StringTable.Decode(2847, 87389, 6);
        }

        /// <summary>
        /// 4 bytes required: "abcd" passes, and "abcde" throws with "but has 5".
        /// </summary>
        public static string GetString2848()
        {
            return StringTable.CachedStrings[2848] ?? StringTable.Decode(2848, 87395, 4);
        }

        /// <summary>
        /// Also 4 bytes; a mismatch throws out of GetString2849 to its caller.
        /// </summary>
        public static string GetString2849()
        {
            return StringTable.CachedStrings[2849] ?? StringTable.Decode(2849, 87399, 4);
        }

        /// <summary>
        /// Expects 13 bytes, e.g. thirteen ASCII characters, or eleven ASCII characters plus one
        /// two-byte letter.
        /// </summary>
        public static string GetString2850()
        {
            return StringTable.CachedStrings[2850] ?? StringTable.Decode(2850, 87403, 13);
        }

        /// <summary>
        /// Needs 14 bytes; seven two-byte letters pass as well.
        /// </summary>
        public static string GetString2851()
        {
            return StringTable.CachedStrings[2851] ?? StringTable.Decode(2851, 87416, 14);
        }

        /// <summary>
        /// 12 bytes required; eleven ASCII characters throw with "but has 11".
        /// </summary>
        public static string GetString2852()
        {
            return StringTable.CachedStrings[2852] ?? StringTable.Decode(2852, 87430, 12);
        }

        /// <summary>
        /// Expects 8 bytes, e.g. eight ASCII characters or two four-byte characters.
        /// </summary>
        public static string GetString2853()
        {
            return StringTable.CachedStrings[2853] ?? StringTable.Decode(2853, 87442, 8);
        }

        /// <summary>
        /// 7 bytes expected; six ASCII characters and one accented letter give 8 and throw.
        /// </summary>
        public static string GetString2854()
        {
            return StringTable.CachedStrings[2854] ?? StringTable.Decode(2854, 87450, 7);
        }

        /// <summary>
        /// Needs 9 bytes, e.g. seven ASCII characters plus one two-byte letter.
        /// </summary>
        public static string GetString2855()
        {
            return StringTable.CachedStrings[2855] ?? StringTable.Decode(2855, 87457, 9);
        }

        /// <summary>
        /// 14 bytes required, the same as 2857, but each slot is checked on its own.
        /// </summary>
        public static string GetString2856()
        {
            return StringTable.CachedStrings[2856] ?? StringTable.Decode(2856, 87466, 14);
        }

        /// <summary>
        /// Also 14 bytes; twelve ASCII characters plus one two-byte letter pass.
        /// </summary>
        public static string GetString2857()
        {
            return StringTable.CachedStrings[2857] ?? StringTable.Decode(2857, 87480, 14);
        }

        /// <summary>
        /// Expects 12 bytes; the check runs before caching, so the cached value is always text that
        /// was measured.
        /// </summary>
        public static string GetString2858()
        {
            return StringTable.CachedStrings[2858] ?? StringTable.Decode(2858, 87494, 12);
        }

        /// <summary>
        /// 12 bytes as well; twelve ASCII characters pass.
        /// </summary>
        public static string GetString2859()
        {
            return StringTable.CachedStrings[2859] ?? StringTable.Decode(2859, 87506, 12);
        }

        /// <summary>
        /// Needs 13 bytes, e.g. ten ASCII characters plus one three-byte character.
        /// </summary>
        public static string GetString2860()
        {
            return StringTable.CachedStrings[2860] ?? StringTable.Decode(2860, 87518, 13);
        }

        /// <summary>
        /// 10 bytes expected; nine ASCII characters throw with "but has 9".
        /// </summary>
        public static string GetString2861()
        {
            return StringTable.CachedStrings[2861] ?? StringTable.Decode(2861, 87531, 10);
        }

        /// <summary>
        /// Requires 13 bytes; thirteen ASCII characters pass.
        /// </summary>
        public static string GetString2862()
        {
            return StringTable.CachedStrings[2862] ?? StringTable.Decode(2862, 87541, 13);
        }

        /// <summary>
        /// Expects 11 bytes, e.g. eight ASCII characters plus one three-byte character.
        /// </summary>
        public static string GetString2863()
        {
            return StringTable.CachedStrings[2863] ?? StringTable.Decode(2863, 87554, 11);
        }

        /// <summary>
        /// 6 bytes needed, e.g. six ASCII characters or three two-byte letters.
        /// </summary>
        public static string GetString2864()
        {
            return StringTable.CachedStrings[2864] ?? StringTable.Decode(2864, 87565, 6);
        }

        /// <summary>
        /// Needs 7 bytes; seven ASCII characters pass, and an empty line throws with "but has 0".
        /// </summary>
        public static string GetString2865()
        {
            return StringTable.CachedStrings[2865] ?? StringTable.Decode(2865, 87571, 7);
        }

        /// <summary>
        /// 14 bytes required; ten ASCII characters plus one four-byte character pass.
        /// </summary>
        public static string GetString2866()
        {
            return StringTable.CachedStrings[2866] ?? StringTable.Decode(2866, 87578, 14);
        }

        /// <summary>
        /// Expects 10 bytes, e.g. ten ASCII characters.
        /// </summary>
        public static string GetString2867()
        {
            return StringTable.CachedStrings[2867] ?? StringTable.Decode(2867, 87592, 10);
        }

        /// <summary>
        /// 6 bytes; five ASCII characters plus one accented letter make 7 and throw.
        /// </summary>
        public static string GetString2868()
        {
            return StringTable.CachedStrings[2868] ?? StringTable.Decode(2868, 87602, 6);
        }

        /// <summary>
        /// Needs 9 bytes, e.g. six ASCII characters plus one three-byte character.
        /// </summary>
        public static string GetString2869()
        {
            return StringTable.CachedStrings[2869] ?? StringTable.Decode(2869, 87608, 9);
        }

        /// <summary>
        /// 8 bytes required, e.g. four two-byte letters.
        /// </summary>
        public static string GetString2870()
        {
            return StringTable.CachedStrings[2870] ?? StringTable.Decode(2870, 87617, 8);
        }

        /// <summary>
        /// Expects 10 bytes; the comparison is exact, not an upper bound.
        /// </summary>
        public static string GetString2871()
        {
            return StringTable.CachedStrings[2871] ?? StringTable.Decode(2871, 87625, 10);
        }

        /// <summary>
        /// 14 bytes required; fourteen ASCII characters pass.
        /// </summary>
        public static string GetString2872()
        {
            return StringTable.CachedStrings[2872] ?? StringTable.Decode(2872, 87635, 14);
        }

        /// <summary>
        /// 17 bytes, the largest checked length, shared with 2838 and 2841.
        /// </summary>
        public static string GetString2873()
        {
            return StringTable.CachedStrings[2873] ?? StringTable.Decode(2873, 87649, 17);
        }

        /// <summary>
        /// Needs 15 bytes, e.g. thirteen ASCII characters plus one two-byte letter.
        /// </summary>
        public static string GetString2874()
        {
            return StringTable.CachedStrings[2874] ?? StringTable.Decode(2874, 87666, 15);
        }

        /// <summary>
        /// Expects 11 bytes; ten ASCII characters throw with "but has 10".
        /// </summary>
        public static string GetString2875()
        {
            return StringTable.CachedStrings[2875] ?? StringTable.Decode(2875, 87681, 11);
        }

        /// <summary>
        /// 9 bytes, e.g. nine ASCII characters or three three-byte characters.
        /// </summary>
        public static string GetString2876()
        {
            return StringTable.CachedStrings[2876] ?? StringTable.Decode(2876, 87692, 9);
        }

        /// <summary>
        /// 15 bytes required; five three-byte characters pass.
        /// </summary>
        public static string GetString2877()
        {
            return StringTable.CachedStrings[2877] ?? StringTable.Decode(2877, 87701, 15);
        }

        /// <summary>
        /// Needs 11 bytes, e.g. eleven ASCII characters.
        /// </summary>
        public static string GetString2878()
        {
            return StringTable.CachedStrings[2878] ?? StringTable.Decode(2878, 87716, 11);
        }

        /// <summary>
        /// Expects 15 bytes; fifteen ASCII characters pass.
        /// </summary>
        public static string GetString2879()
        {
            return StringTable.CachedStrings[2879] ?? StringTable.Decode(2879, 87727, 15);
        }

        /// <summary>
        /// 8 bytes required; seven ASCII characters plus one accented letter make 9 and throw.
        /// </summary>
        public static string GetString2880()
        {
            return StringTable.CachedStrings[2880] ?? StringTable.Decode(2880, 87742, 8);
        }

        /// <summary>
        /// Needs 11 bytes, e.g. nine ASCII characters plus one two-byte letter.
        /// </summary>
        public static string GetString2881()
        {
            return StringTable.CachedStrings[2881] ?? StringTable.Decode(2881, 87750, 11);
        }

        /// <summary>
        /// 10 bytes; five two-byte letters pass.
        /// </summary>
        public static string GetString2882()
        {
            return StringTable.CachedStrings[2882] ?? StringTable.Decode(2882, 87761, 10);
        }

        /// <summary>
        /// Expects 12 bytes; it is checked once, then cached.
        /// </summary>
        public static string GetString2883()
        {
            return StringTable.CachedStrings[2883] ?? StringTable.Decode(2883, 87771, 12);
        }

        /// <summary>
        /// Needs 13 bytes, e.g. nine ASCII characters plus one four-byte character.
        /// </summary>
        public static string GetString2884()
        {
            return StringTable.CachedStrings[2884] ?? StringTable.Decode(2884, 87783, 13);
        }

        /// <summary>
        /// 6 bytes required; six ASCII characters pass.
        /// </summary>
        public static string GetString2885()
        {
            return StringTable.CachedStrings[2885] ?? StringTable.Decode(2885, 87796, 6);
        }

        /// <summary>
        /// Expects 10 bytes; eleven ASCII characters throw with "but has 11".
        /// </summary>
        public static string GetString2886()
        {
            return StringTable.CachedStrings[2886] ?? StringTable.Decode(2886, 87802, 10);
        }

        /// <summary>
        /// 11 bytes required, e.g. eleven ASCII characters.
        /// </summary>
        public static string GetString2887()
        {
            return StringTable.CachedStrings[2887] ?? StringTable.Decode(2887, 87812, 11);
        }

        /// <summary>
        /// Needs 14 bytes; eleven ASCII characters plus one three-byte character pass.
        /// </summary>
        public static string GetString2888()
        {
            return StringTable.CachedStrings[2888] ?? StringTable.Decode(2888, 87823, 14);
        }

        /// <summary>
        /// Expects 12 bytes, e.g. three four-byte characters.
        /// </summary>
        public static string GetString2889()
        {
            return StringTable.CachedStrings[2889] ?? StringTable.Decode(2889, 87837, 12);
        }

        /// <summary>
        /// 13 bytes required; thirteen ASCII characters pass.
        /// </summary>
        public static string GetString2890()
        {
            return StringTable.CachedStrings[2890] ?? StringTable.Decode(2890, 87849, 13);
        }

        /// <summary>
        /// Needs 11 bytes, e.g. eleven ASCII characters.
        /// </summary>
        public static string GetString2891()
        {
            return StringTable.CachedStrings[2891] ?? StringTable.Decode(2891, 87862, 11);
        }

        /// <summary>
        /// The last checked slot needs 9 bytes; every accessor after this passes -1 for both
        /// numbers.
        /// </summary>
        public static string GetString2892()
        {
            return StringTable.CachedStrings[2892] ?? StringTable.Decode(2892, 87873, 9);
        }

        // Called by the module but missing from the first commit: no length to check.
        public static string AssistantExplainSelectionCommandDescription()
        {
            return StringTable.CachedStrings[3260] ?? StringTable.Decode(3260, -1, -1);
        }

        /// <summary>
        /// Reads 3261, the middle of the 3260 to 3262 run, and caches it after the first successful
        /// call.
        /// </summary>
        public static string AssistantExplainSelectionCommandId()
        {
            return StringTable.CachedStrings[3261] ?? StringTable.Decode(3261, -1, -1);
        }

        /// <summary>
        /// Reads 3262; this group has no Shortcut slot, so Text comes straight after Id.
        /// </summary>
        public static string AssistantExplainSelectionCommandText()
        {
            return StringTable.CachedStrings[3262] ?? StringTable.Decode(3262, -1, -1);
        }

        /// <summary>
        /// Slots 3263 to 3265 hold this group as Description, Id and Text; this one reads 3263.
        /// </summary>
        public static string AssistantFixSelectionCommandDescription()
        {
            return StringTable.CachedStrings[3263] ?? StringTable.Decode(3263, -1, -1);
        }

        /// <summary>
        /// Reads 3264; once it is loaded, the ?? returns CachedStrings[3264] without calling
        /// Decode.
        /// </summary>
        public static string AssistantFixSelectionCommandId()
        {
            return StringTable.CachedStrings[3264] ?? StringTable.Decode(3264, -1, -1);
        }

        /// <summary>
        /// Slot 3265 closes its run; 3266 belongs to the Optimize group listed further down.
        /// </summary>
        public static string AssistantFixSelectionCommandText()
        {
            return StringTable.CachedStrings[3265] ?? StringTable.Decode(3265, -1, -1);
        }

        /// <summary>
        /// Reads 3269. The slots do not follow method-name order: Generate (3269 to 3271) comes
        /// after Optimize (3266 to 3268).
        /// </summary>
        public static string AssistantGenerateFromSelectionCommandDescription()
        {
            return StringTable.CachedStrings[3269] ?? StringTable.Decode(3269, -1, -1);
        }

        /// <summary>
        /// Slot 3270; renumbering this group means moving resource entries 3269 to 3271 together.
        /// </summary>
        public static string AssistantGenerateFromSelectionCommandId()
        {
            return StringTable.CachedStrings[3270] ?? StringTable.Decode(3270, -1, -1);
        }

        /// <summary>
        /// Slot 3271 closes the Generate run; 3272 starts SuggestFromSchema.
        /// </summary>
        public static string AssistantGenerateFromSelectionCommandText()
        {
            return StringTable.CachedStrings[3271] ?? StringTable.Decode(3271, -1, -1);
        }

        /// <summary>
        /// Reads 3266, which opens Optimize's Description, Id and Text run at 3266 to 3268.
        /// </summary>
        public static string AssistantOptimizeSelectionCommandDescription()
        {
            return StringTable.CachedStrings[3266] ?? StringTable.Decode(3266, -1, -1);
        }

        /// <summary>
        /// Slot 3267; a null text throws InvalidOperationException that names 3267.
        /// </summary>
        public static string AssistantOptimizeSelectionCommandId()
        {
            return StringTable.CachedStrings[3267] ?? StringTable.Decode(3267, -1, -1);
        }

        /// <summary>
        /// Slot 3268; Text comes last in each of these three-slot runs.
        /// </summary>
        public static string AssistantOptimizeSelectionCommandText()
        {
            return StringTable.CachedStrings[3268] ?? StringTable.Decode(3268, -1, -1);
        }

        /// <summary>
        /// Reads 3272, the start of 3272 to 3274 for Description, Id and Text.
        /// </summary>
        public static string AssistantSuggestFromSchemaCommandDescription()
        {
            return StringTable.CachedStrings[3272] ?? StringTable.Decode(3272, -1, -1);
        }

        /// <summary>
        /// Slot 3273, between its Description and Text slots.
        /// </summary>
        public static string AssistantSuggestFromSchemaCommandId()
        {
            return StringTable.CachedStrings[3273] ?? StringTable.Decode(3273, -1, -1);
        }

        /// <summary>
        /// Slot 3274; the next slot, 3275, belongs to OpenNotesCommandDescription.
        /// </summary>
        public static string AssistantSuggestFromSchemaCommandText()
        {
            return StringTable.CachedStrings[3274] ?? StringTable.Decode(3274, -1, -1);
        }

        /// <summary>
        /// Reads 3238; this group has four slots, Description, Id, Shortcut and Text, at 3238 to
        /// 3241.
        /// </summary>
        public static string AutocompleteAltCommandDescription()
        {
            return StringTable.CachedStrings[3238] ?? StringTable.Decode(3238, -1, -1);
        }

        /// <summary>
        /// Slot 3239, one past the group's Description.
        /// </summary>
        public static string AutocompleteAltCommandId()
        {
            return StringTable.CachedStrings[3239] ?? StringTable.Decode(3239, -1, -1);
        }

        /// <summary>
        /// Slot 3240, the Shortcut position in the 3238 to 3241 run.
        /// </summary>
        public static string AutocompleteAltCommandShortcut()
        {
            return StringTable.CachedStrings[3240] ?? StringTable.Decode(3240, -1, -1);
        }

        /// <summary>
        /// Slot 3241, the Text position, directly before QueryHelpCommandDescription at 3242.
        /// </summary>
        public static string AutocompleteAltCommandText()
        {
            return StringTable.CachedStrings[3241] ?? StringTable.Decode(3241, -1, -1);
        }

        /// <summary>
        /// Reads 3485, the highest slot in the table and far from its group's 3235 to 3237; moving
        /// that group does not move this entry.
        /// </summary>
        public static string AutocompleteCommandText()
        {
            return StringTable.CachedStrings[3485] ?? StringTable.Decode(3485, -1, -1);
        }

        /// <summary>
        /// Reads 3235; with Id at 3236 and Shortcut at 3237, this group's Text is kept apart at
        /// 3485.
        /// </summary>
        public static string AutocompleteCommandDescription()
        {
            return StringTable.CachedStrings[3235] ?? StringTable.Decode(3235, -1, -1);
        }

        /// <summary>
        /// Slot 3236, between Description 3235 and Shortcut 3237.
        /// </summary>
        public static string AutocompleteCommandId()
        {
            return StringTable.CachedStrings[3236] ?? StringTable.Decode(3236, -1, -1);
        }

        /// <summary>
        /// Slot 3237; 3238 begins the Alt group, so this group's Text cannot sit at 3238.
        /// </summary>
        public static string AutocompleteCommandShortcut()
        {
            return StringTable.CachedStrings[3237] ?? StringTable.Decode(3237, -1, -1);
        }

        /// <summary>
        /// Reads 3427, right after the fold markers at 3425 and 3426.
        /// </summary>
        public static string BlockCommentEnd()
        {
            return StringTable.CachedStrings[3427] ?? StringTable.Decode(3427, -1, -1);
        }

        /// <summary>
        /// Reads 3170; Clear takes 3170 to 3173, after Previous at 3166 to 3169.
        /// </summary>
        public static string BookmarkClearCommandDescription()
        {
            return StringTable.CachedStrings[3170] ?? StringTable.Decode(3170, -1, -1);
        }

        /// <summary>
        /// Slot 3171; it is cached once loaded, and later calls skip Decode.
        /// </summary>
        public static string BookmarkClearCommandId()
        {
            return StringTable.CachedStrings[3171] ?? StringTable.Decode(3171, -1, -1);
        }

        /// <summary>
        /// Slot 3172, the Shortcut position of the Clear run.
        /// </summary>
        public static string BookmarkClearCommandShortcut()
        {
            return StringTable.CachedStrings[3172] ?? StringTable.Decode(3172, -1, -1);
        }

        /// <summary>
        /// Slot 3173 closes the bookmark slots; 3174 starts FileOpen.
        /// </summary>
        public static string BookmarkClearCommandText()
        {
            return StringTable.CachedStrings[3173] ?? StringTable.Decode(3173, -1, -1);
        }

        /// <summary>
        /// Reads 3162; Next sits at 3162 to 3165, between Toggle at 3158 and Previous at 3166.
        /// </summary>
        public static string BookmarkNextCommandDescription()
        {
            return StringTable.CachedStrings[3162] ?? StringTable.Decode(3162, -1, -1);
        }

        /// <summary>
        /// Slot 3163, one above Next's Description.
        /// </summary>
        public static string BookmarkNextCommandId()
        {
            return StringTable.CachedStrings[3163] ?? StringTable.Decode(3163, -1, -1);
        }

        /// <summary>
        /// Slot 3164; a missing line throws here on every call.
        /// </summary>
        public static string BookmarkNextCommandShortcut()
        {
            return StringTable.CachedStrings[3164] ?? StringTable.Decode(3164, -1, -1);
        }

        /// <summary>
        /// Slot 3165, the Text position of Next.
        /// </summary>
        public static string BookmarkNextCommandText()
        {
            return StringTable.CachedStrings[3165] ?? StringTable.Decode(3165, -1, -1);
        }

        /// <summary>
        /// Reads 3166; Previous fills 3166 to 3169 as Description, Id, Shortcut and Text.
        /// </summary>
        public static string BookmarkPreviousCommandDescription()
        {
            return StringTable.CachedStrings[3166] ?? StringTable.Decode(3166, -1, -1);
        }

        /// <summary>
        /// Slot 3167, the Id position of Previous.
        /// </summary>
        public static string BookmarkPreviousCommandId()
        {
            return StringTable.CachedStrings[3167] ?? StringTable.Decode(3167, -1, -1);
        }

        /// <summary>
        /// Slot 3168; it is cached after the first successful call.
        /// </summary>
        public static string BookmarkPreviousCommandShortcut()
        {
            return StringTable.CachedStrings[3168] ?? StringTable.Decode(3168, -1, -1);
        }

        /// <summary>
        /// Slot 3169, last of Previous and just before Clear at 3170.
        /// </summary>
        public static string BookmarkPreviousCommandText()
        {
            return StringTable.CachedStrings[3169] ?? StringTable.Decode(3169, -1, -1);
        }

        /// <summary>
        /// Reads 3158. The four bookmark groups run Toggle, Next, Previous and Clear in steps of
        /// four slots: 3158, 3162, 3166, 3170.
        /// </summary>
        public static string BookmarkToggleCommandDescription()
        {
            return StringTable.CachedStrings[3158] ?? StringTable.Decode(3158, -1, -1);
        }

        /// <summary>
        /// Slot 3159, Toggle's Id position.
        /// </summary>
        public static string BookmarkToggleCommandId()
        {
            return StringTable.CachedStrings[3159] ?? StringTable.Decode(3159, -1, -1);
        }

        /// <summary>
        /// Slot 3160, Toggle's Shortcut position.
        /// </summary>
        public static string BookmarkToggleCommandShortcut()
        {
            return StringTable.CachedStrings[3160] ?? StringTable.Decode(3160, -1, -1);
        }

        /// <summary>
        /// Slot 3161 ends Toggle; Next's Description follows at 3162.
        /// </summary>
        public static string BookmarkToggleCommandText()
        {
            return StringTable.CachedStrings[3161] ?? StringTable.Decode(3161, -1, -1);
        }

        /// <summary>
        /// Reads 3045. The *Default slots run from 3043 to 3052 as KeywordCase, Commas,
        /// BreakPerClause, Indent, JoinOnOwnLine, KeepBlankLines, CompactLists, CompactMaxItems,
        /// CompactMaxChars and Generated.
        /// </summary>
        public static string BreakPerClauseDefault()
        {
            return StringTable.CachedStrings[3045] ?? StringTable.Decode(3045, -1, -1);
        }

        /// <summary>
        /// Reads 3430; the close-button texts fill 3430 to 3434.
        /// </summary>
        public static string CloseAllButtonName()
        {
            return StringTable.CachedStrings[3430] ?? StringTable.Decode(3430, -1, -1);
        }

        /// <summary>
        /// Slot 3431, between the name at 3430 and the tooltip at 3432.
        /// </summary>
        public static string CloseAllButtonText()
        {
            return StringTable.CachedStrings[3431] ?? StringTable.Decode(3431, -1, -1);
        }

        /// <summary>
        /// Slot 3432, the third of the five close-button slots.
        /// </summary>
        public static string CloseAllButtonToolTip()
        {
            return StringTable.CachedStrings[3432] ?? StringTable.Decode(3432, -1, -1);
        }

        /// <summary>
        /// Slot 3433; a missing line throws each time this is called.
        /// </summary>
        public static string CloseButtonName()
        {
            return StringTable.CachedStrings[3433] ?? StringTable.Decode(3433, -1, -1);
        }

        /// <summary>
        /// Slot 3434 is the last close-button slot, just before DocumentPanelName at 3435.
        /// </summary>
        public static string CloseButtonToolTip()
        {
            return StringTable.CachedStrings[3434] ?? StringTable.Decode(3434, -1, -1);
        }

        /// <summary>
        /// Reads 3022, between KeywordLowerCase at 3021 and IndentTabs at 3023.
        /// </summary>
        public static string CommaStartOfLine()
        {
            return StringTable.CachedStrings[3022] ?? StringTable.Decode(3022, -1, -1);
        }

        /// <summary>
        /// Slot 3044, the second *Default slot; the run begins at 3043.
        /// </summary>
        public static string CommasDefault()
        {
            return StringTable.CachedStrings[3044] ?? StringTable.Decode(3044, -1, -1);
        }

        /// <summary>
        /// Reads 3142; this group has Description, Shortcut and Text at 3142 to 3144 and no Id
        /// slot.
        /// </summary>
        public static string CommentLinesCommandDescription()
        {
            return StringTable.CachedStrings[3142] ?? StringTable.Decode(3142, -1, -1);
        }

        /// <summary>
        /// Slot 3143, the Shortcut position, directly after Description.
        /// </summary>
        public static string CommentLinesCommandShortcut()
        {
            return StringTable.CachedStrings[3143] ?? StringTable.Decode(3143, -1, -1);
        }

        /// <summary>
        /// Slot 3144; the uncomment group continues at 3145.
        /// </summary>
        public static string CommentLinesCommandText()
        {
            return StringTable.CachedStrings[3144] ?? StringTable.Decode(3144, -1, -1);
        }

        /// <summary>
        /// Slot 3049. CompactMaxItems is 3050 and CompactMaxChars 3051, the reverse of name order.
        /// </summary>
        public static string CompactListsDefault()
        {
            return StringTable.CachedStrings[3049] ?? StringTable.Decode(3049, -1, -1);
        }

        /// <summary>
        /// Reads 3051, one above CompactMaxItemsDefault's 3050.
        /// </summary>
        public static string CompactMaxCharsDefault()
        {
            return StringTable.CachedStrings[3051] ?? StringTable.Decode(3051, -1, -1);
        }

        /// <summary>
        /// Reads 3050, between CompactLists at 3049 and CompactMaxChars at 3051.
        /// </summary>
        public static string CompactMaxItemsDefault()
        {
            return StringTable.CachedStrings[3050] ?? StringTable.Decode(3050, -1, -1);
        }

        /// <summary>
        /// Reads 2907, directly after EqualityOperator at 2906.
        /// </summary>
        public static string ConditionJoiner()
        {
            return StringTable.CachedStrings[2907] ?? StringTable.Decode(2907, -1, -1);
        }

        /// <summary>
        /// Reads 3115, after StatementAtCaretLabel at 3114 and before NoConnectionToRun at 3116.
        /// </summary>
        public static string CreateFileName()
        {
            return StringTable.CachedStrings[3115] ?? StringTable.Decode(3115, -1, -1);
        }

        /// <summary>
        /// Reads 3212; DeleteLine fills 3212 to 3215 after DuplicateLine at 3208 to 3211.
        /// </summary>
        public static string DeleteLineCommandDescription()
        {
            return StringTable.CachedStrings[3212] ?? StringTable.Decode(3212, -1, -1);
        }

        /// <summary>
        /// Slot 3213, DeleteLine's Id position.
        /// </summary>
        public static string DeleteLineCommandId()
        {
            return StringTable.CachedStrings[3213] ?? StringTable.Decode(3213, -1, -1);
        }

        /// <summary>
        /// Slot 3214; it is cached after the first call that passes Decode.
        /// </summary>
        public static string DeleteLineCommandShortcut()
        {
            return StringTable.CachedStrings[3214] ?? StringTable.Decode(3214, -1, -1);
        }

        /// <summary>
        /// Slot 3215; MoveLineUp begins at 3216.
        /// </summary>
        public static string DeleteLineCommandText()
        {
            return StringTable.CachedStrings[3215] ?? StringTable.Decode(3215, -1, -1);
        }

        /// <summary>
        /// Reads 3419, the slot after HelpLine30 at 3418.
        /// </summary>
        public static string DialogName()
        {
            return StringTable.CachedStrings[3419] ?? StringTable.Decode(3419, -1, -1);
        }

        /// <summary>
        /// Reads 3092, between NoConnectionToOpen at 3091 and QueryOpenedOn at 3093.
        /// </summary>
        public static string DocumentNotOpened()
        {
            return StringTable.CachedStrings[3092] ?? StringTable.Decode(3092, -1, -1);
        }

        /// <summary>
        /// Reads 3435, directly after the close-button run that ends at 3434.
        /// </summary>
        public static string DocumentPanelName()
        {
            return StringTable.CachedStrings[3435] ?? StringTable.Decode(3435, -1, -1);
        }

        /// <summary>
        /// Reads 3208; DuplicateLine has four slots, 3208 to 3211, in Description, Id, Shortcut,
        /// Text order.
        /// </summary>
        public static string DuplicateLineCommandDescription()
        {
            return StringTable.CachedStrings[3208] ?? StringTable.Decode(3208, -1, -1);
        }

        /// <summary>
        /// Slot 3209, DuplicateLine's Id position.
        /// </summary>
        public static string DuplicateLineCommandId()
        {
            return StringTable.CachedStrings[3209] ?? StringTable.Decode(3209, -1, -1);
        }

        /// <summary>
        /// Slot 3210; a null text for 3210 throws on each call.
        /// </summary>
        public static string DuplicateLineCommandShortcut()
        {
            return StringTable.CachedStrings[3210] ?? StringTable.Decode(3210, -1, -1);
        }

        /// <summary>
        /// Slot 3211, just before DeleteLine's block at 3212.
        /// </summary>
        public static string DuplicateLineCommandText()
        {
            return StringTable.CachedStrings[3211] ?? StringTable.Decode(3211, -1, -1);
        }

        /// <summary>
        /// Reads 2906, one below ConditionJoiner at 2907.
        /// </summary>
        public static string EqualityOperator()
        {
            return StringTable.CachedStrings[2906] ?? StringTable.Decode(2906, -1, -1);
        }

        /// <summary>
        /// Reads 3200; ErrorNext fills 3200 to 3203 and ErrorPrevious 3204 to 3207.
        /// </summary>
        public static string ErrorNextCommandDescription()
        {
            return StringTable.CachedStrings[3200] ?? StringTable.Decode(3200, -1, -1);
        }

        /// <summary>
        /// Slot 3201, ErrorNext's Id position.
        /// </summary>
        public static string ErrorNextCommandId()
        {
            return StringTable.CachedStrings[3201] ?? StringTable.Decode(3201, -1, -1);
        }

        /// <summary>
        /// Slot 3202; it is cached once Decode succeeds.
        /// </summary>
        public static string ErrorNextCommandShortcut()
        {
            return StringTable.CachedStrings[3202] ?? StringTable.Decode(3202, -1, -1);
        }

        /// <summary>
        /// Slot 3203 closes ErrorNext.
        /// </summary>
        public static string ErrorNextCommandText()
        {
            return StringTable.CachedStrings[3203] ?? StringTable.Decode(3203, -1, -1);
        }

        /// <summary>
        /// Reads 3204, four above ErrorNext's Description at 3200.
        /// </summary>
        public static string ErrorPreviousCommandDescription()
        {
            return StringTable.CachedStrings[3204] ?? StringTable.Decode(3204, -1, -1);
        }

        /// <summary>
        /// Slot 3205, ErrorPrevious's Id position.
        /// </summary>
        public static string ErrorPreviousCommandId()
        {
            return StringTable.CachedStrings[3205] ?? StringTable.Decode(3205, -1, -1);
        }

        public static string ErrorPreviousCommandShortcut()
        {
            return StringTable.CachedStrings[3206] ?? StringTable.Decode(3206, -1, -1);
        }

        /// <summary>
        /// Slot 3207, last before DuplicateLine at 3208.
        /// </summary>
        public static string ErrorPreviousCommandText()
        {
            return StringTable.CachedStrings[3207] ?? StringTable.Decode(3207, -1, -1);
        }

        /// <summary>
        /// Reads 3174; FileOpen fills 3174 to 3177, and FileSave follows at 3178 to 3181.
        /// </summary>
        public static string FileOpenCommandDescription()
        {
            return StringTable.CachedStrings[3174] ?? StringTable.Decode(3174, -1, -1);
        }

        /// <summary>
        /// Slot 3175, FileOpen's Id position.
        /// </summary>
        public static string FileOpenCommandId()
        {
            return StringTable.CachedStrings[3175] ?? StringTable.Decode(3175, -1, -1);
        }

        /// <summary>
        /// Slot 3176, FileOpen's Shortcut position.
        /// </summary>
        public static string FileOpenCommandShortcut()
        {
            return StringTable.CachedStrings[3176] ?? StringTable.Decode(3176, -1, -1);
        }

        /// <summary>
        /// Slot 3177 closes FileOpen.
        /// </summary>
        public static string FileOpenCommandText()
        {
            return StringTable.CachedStrings[3177] ?? StringTable.Decode(3177, -1, -1);
        }

        /// <summary>
        /// Reads 3178, four above FileOpen's Description.
        /// </summary>
        public static string FileSaveCommandDescription()
        {
            return StringTable.CachedStrings[3178] ?? StringTable.Decode(3178, -1, -1);
        }

        /// <summary>
        /// Slot 3179, FileSave's Id position.
        /// </summary>
        public static string FileSaveCommandId()
        {
            return StringTable.CachedStrings[3179] ?? StringTable.Decode(3179, -1, -1);
        }

        /// <summary>
        /// Slot 3180; it is cached after its first successful read.
        /// </summary>
        public static string FileSaveCommandShortcut()
        {
            return StringTable.CachedStrings[3180] ?? StringTable.Decode(3180, -1, -1);
        }

        /// <summary>
        /// Slot 3181; FoldLevelOne starts at 3182.
        /// </summary>
        public static string FileSaveCommandText()
        {
            return StringTable.CachedStrings[3181] ?? StringTable.Decode(3181, -1, -1);
        }

        /// <summary>
        /// Reads 3124. Find has Description, Shortcut and Text at 3124 to 3126 without an Id slot,
        /// unlike FindNext after it.
        /// </summary>
        public static string FindCommandDescription()
        {
            return StringTable.CachedStrings[3124] ?? StringTable.Decode(3124, -1, -1);
        }

        /// <summary>
        /// Slot 3125, directly after Find's Description.
        /// </summary>
        public static string FindCommandShortcut()
        {
            return StringTable.CachedStrings[3125] ?? StringTable.Decode(3125, -1, -1);
        }

        /// <summary>
        /// Slot 3126; FindNext begins at 3127.
        /// </summary>
        public static string FindCommandText()
        {
            return StringTable.CachedStrings[3126] ?? StringTable.Decode(3126, -1, -1);
        }

        /// <summary>
        /// Reads 3127; FindNext, FindPrevious and FindWord each take four slots, starting at 3127,
        /// 3131 and 3135.
        /// </summary>
        public static string FindNextCommandDescription()
        {
            return StringTable.CachedStrings[3127] ?? StringTable.Decode(3127, -1, -1);
        }

        /// <summary>
        /// Slot 3128, FindNext's Id position.
        /// </summary>
        public static string FindNextCommandId()
        {
            return StringTable.CachedStrings[3128] ?? StringTable.Decode(3128, -1, -1);
        }

        /// <summary>
        /// Slot 3129; a missing line throws on each call.
        /// </summary>
        public static string FindNextCommandShortcut()
        {
            return StringTable.CachedStrings[3129] ?? StringTable.Decode(3129, -1, -1);
        }

        /// <summary>
        /// Slot 3130 closes FindNext.
        /// </summary>
        public static string FindNextCommandText()
        {
            return StringTable.CachedStrings[3130] ?? StringTable.Decode(3130, -1, -1);
        }

        /// <summary>
        /// Reads 3131, the Description of FindPrevious.
        /// </summary>
        public static string FindPreviousCommandDescription()
        {
            return StringTable.CachedStrings[3131] ?? StringTable.Decode(3131, -1, -1);
        }

        /// <summary>
        /// Slot 3132, FindPrevious's Id position.
        /// </summary>
        public static string FindPreviousCommandId()
        {
            return StringTable.CachedStrings[3132] ?? StringTable.Decode(3132, -1, -1);
        }

        /// <summary>
        /// Slot 3133, FindPrevious's Shortcut position.
        /// </summary>
        public static string FindPreviousCommandShortcut()
        {
            return StringTable.CachedStrings[3133] ?? StringTable.Decode(3133, -1, -1);
        }

        /// <summary>
        /// Slot 3134; FindWord follows at 3135.
        /// </summary>
        public static string FindPreviousCommandText()
        {
            return StringTable.CachedStrings[3134] ?? StringTable.Decode(3134, -1, -1);
        }

        /// <summary>
        /// Reads 3135, FindWord's Description.
        /// </summary>
        public static string FindWordCommandDescription()
        {
            return StringTable.CachedStrings[3135] ?? StringTable.Decode(3135, -1, -1);
        }

        /// <summary>
        /// Slot 3136, FindWord's Id position.
        /// </summary>
        public static string FindWordCommandId()
        {
            return StringTable.CachedStrings[3136] ?? StringTable.Decode(3136, -1, -1);
        }

        /// <summary>
        /// Slot 3137; it is cached after the first successful call.
        /// </summary>
        public static string FindWordCommandShortcut()
        {
            return StringTable.CachedStrings[3137] ?? StringTable.Decode(3137, -1, -1);
        }

        /// <summary>
        /// Slot 3138; GotoLine follows at 3139.
        /// </summary>
        public static string FindWordCommandText()
        {
            return StringTable.CachedStrings[3138] ?? StringTable.Decode(3138, -1, -1);
        }

        /// <summary>
        /// Reads 3426, one above FoldEndMarker's 3425, so Begin follows End in slot order.
        /// </summary>
        public static string FoldBeginMarker()
        {
            return StringTable.CachedStrings[3426] ?? StringTable.Decode(3426, -1, -1);
        }

        /// <summary>
        /// Reads 3425, the lower of the two fold-marker slots.
        /// </summary>
        public static string FoldEndMarker()
        {
            return StringTable.CachedStrings[3425] ?? StringTable.Decode(3425, -1, -1);
        }

        /// <summary>
        /// Reads 3197; level four has Description, Id and Text at 3197 to 3199 and no Shortcut.
        /// </summary>
        public static string FoldLevelFourCommandDescription()
        {
            return StringTable.CachedStrings[3197] ?? StringTable.Decode(3197, -1, -1);
        }

        /// <summary>
        /// Slot 3198, level four's Id position.
        /// </summary>
        public static string FoldLevelFourCommandId()
        {
            return StringTable.CachedStrings[3198] ?? StringTable.Decode(3198, -1, -1);
        }

        /// <summary>
        /// Slot 3199; ErrorNext begins at 3200.
        /// </summary>
        public static string FoldLevelFourCommandText()
        {
            return StringTable.CachedStrings[3199] ?? StringTable.Decode(3199, -1, -1);
        }

        /// <summary>
        /// Reads 3182; level one has four slots, 3182 to 3185, including a Shortcut.
        /// </summary>
        public static string FoldLevelOneCommandDescription()
        {
            return StringTable.CachedStrings[3182] ?? StringTable.Decode(3182, -1, -1);
        }

        /// <summary>
        /// Slot 3183, level one's Id position.
        /// </summary>
        public static string FoldLevelOneCommandId()
        {
            return StringTable.CachedStrings[3183] ?? StringTable.Decode(3183, -1, -1);
        }

        /// <summary>
        /// Slot 3184, level one's Shortcut position.
        /// </summary>
        public static string FoldLevelOneCommandShortcut()
        {
            return StringTable.CachedStrings[3184] ?? StringTable.Decode(3184, -1, -1);
        }

        /// <summary>
        /// Slot 3185; level two starts at 3186.
        /// </summary>
        public static string FoldLevelOneCommandText()
        {
            return StringTable.CachedStrings[3185] ?? StringTable.Decode(3185, -1, -1);
        }

        /// <summary>
        /// Reads 3194; level three has Description, Id and Text at 3194 to 3196 and no Shortcut.
        /// </summary>
        public static string FoldLevelThreeCommandDescription()
        {
            return StringTable.CachedStrings[3194] ?? StringTable.Decode(3194, -1, -1);
        }

        /// <summary>
        /// Slot 3195, level three's Id position.
        /// </summary>
        public static string FoldLevelThreeCommandId()
        {
            return StringTable.CachedStrings[3195] ?? StringTable.Decode(3195, -1, -1);
        }

        /// <summary>
        /// Slot 3196; level four follows at 3197.
        /// </summary>
        public static string FoldLevelThreeCommandText()
        {
            return StringTable.CachedStrings[3196] ?? StringTable.Decode(3196, -1, -1);
        }

        /// <summary>
        /// Reads 3186; level two takes 3186 to 3189, and UnfoldAll then sits at 3190 to 3193,
        /// before level three.
        /// </summary>
        public static string FoldLevelTwoCommandDescription()
        {
            return StringTable.CachedStrings[3186] ?? StringTable.Decode(3186, -1, -1);
        }

        /// <summary>
        /// Slot 3187, level two's Id position.
        /// </summary>
        public static string FoldLevelTwoCommandId()
        {
            return StringTable.CachedStrings[3187] ?? StringTable.Decode(3187, -1, -1);
        }

        /// <summary>
        /// Slot 3188; it is cached after the first successful call.
        /// </summary>
        public static string FoldLevelTwoCommandShortcut()
        {
            return StringTable.CachedStrings[3188] ?? StringTable.Decode(3188, -1, -1);
        }

        /// <summary>
        /// Slot 3189 closes level two.
        /// </summary>
        public static string FoldLevelTwoCommandText()
        {
            return StringTable.CachedStrings[3189] ?? StringTable.Decode(3189, -1, -1);
        }

        /// <summary>
        /// Reads 2893, the first slot after the length-checked range; VirtualKeyLabel (2894) and
        /// IdColumnName (2895) follow.
        /// </summary>
        public static string ForeignKeyLabel()
        {
            return StringTable.CachedStrings[2893] ?? StringTable.Decode(2893, -1, -1);
        }

        /// <summary>
        /// Reads 3231; FormatSql takes 3231 to 3234, right after MatchingBracket.
        /// </summary>
        public static string FormatSqlCommandDescription()
        {
            return StringTable.CachedStrings[3231] ?? StringTable.Decode(3231, -1, -1);
        }

        /// <summary>
        /// Slot 3232, FormatSql's Id position.
        /// </summary>
        public static string FormatSqlCommandId()
        {
            return StringTable.CachedStrings[3232] ?? StringTable.Decode(3232, -1, -1);
        }

        /// <summary>
        /// Slot 3233, FormatSql's Shortcut position.
        /// </summary>
        public static string FormatSqlCommandShortcut()
        {
            return StringTable.CachedStrings[3233] ?? StringTable.Decode(3233, -1, -1);
        }

        /// <summary>
        /// Slot 3234; AutocompleteCommandDescription follows at 3235.
        /// </summary>
        public static string FormatSqlCommandText()
        {
            return StringTable.CachedStrings[3234] ?? StringTable.Decode(3234, -1, -1);
        }

        /// <summary>
        /// Reads 3052, the last of the *Default slots that begin at 3043.
        /// </summary>
        public static string GeneratedDefault()
        {
            return StringTable.CachedStrings[3052] ?? StringTable.Decode(3052, -1, -1);
        }

        /// <summary>
        /// Each GetStringN reads slot N, so this one reads 1087, the start of a gap-free run up to
        /// 1163.
        /// </summary>
        public static string GetString1087()
        {
            return StringTable.CachedStrings[1087] ?? StringTable.Decode(1087, -1, -1);
        }

        public static string GetString1088()
        {
            return StringTable.CachedStrings[1088] ?? StringTable.Decode(1088, -1, -1);
        }

        public static string GetString1089()
        {
            return StringTable.CachedStrings[1089] ?? StringTable.Decode(1089, -1, -1);
        }

        public static string GetString1090()
        {
            return StringTable.CachedStrings[1090] ?? StringTable.Decode(1090, -1, -1);
        }

        public static string GetString1091()
        {
            return StringTable.CachedStrings[1091] ?? StringTable.Decode(1091, -1, -1);
        }

        public static string GetString1092()
        {
            return StringTable.CachedStrings[1092] ?? StringTable.Decode(1092, -1, -1);
        }

        public static string GetString1093()
        {
            return StringTable.CachedStrings[1093] ?? StringTable.Decode(1093, -1, -1);
        }

        public static string GetString1094()
        {
            return StringTable.CachedStrings[1094] ?? StringTable.Decode(1094, -1, -1);
        }

        public static string GetString1095()
        {
            return StringTable.CachedStrings[1095] ?? StringTable.Decode(1095, -1, -1);
        }

        public static string GetString1096()
        {
            return StringTable.CachedStrings[1096] ?? StringTable.Decode(1096, -1, -1);
        }

        public static string GetString1097()
        {
            return StringTable.CachedStrings[1097] ?? StringTable.Decode(1097, -1, -1);
        }

        public static string GetString1098()
        {
            return StringTable.CachedStrings[1098] ?? StringTable.Decode(1098, -1, -1);
        }

        public static string GetString1099()
        {
            return StringTable.CachedStrings[1099] ?? StringTable.Decode(1099, -1, -1);
        }

        /// <summary>
        /// Slot 1100. Like its neighbours it throws only when called, so a number that is never
        /// called needs no resource line.
        /// </summary>
        public static string GetString1100()
        {
            return StringTable.CachedStrings[1100] ?? StringTable.Decode(1100, -1, -1);
        }

        public static string GetString1101()
        {
            return StringTable.CachedStrings[1101] ?? StringTable.Decode(1101, -1, -1);
        }

        public static string GetString1102()
        {
            return StringTable.CachedStrings[1102] ?? StringTable.Decode(1102, -1, -1);
        }

        public static string GetString1103()
        {
            return StringTable.CachedStrings[1103] ?? StringTable.Decode(1103, -1, -1);
        }

        public static string GetString1104()
        {
            return StringTable.CachedStrings[1104] ?? StringTable.Decode(1104, -1, -1);
        }

        public static string GetString1105()
        {
            return StringTable.CachedStrings[1105] ?? StringTable.Decode(1105, -1, -1);
        }

        public static string GetString1106()
        {
            return StringTable.CachedStrings[1106] ?? StringTable.Decode(1106, -1, -1);
        }

        public static string GetString1107()
        {
            return StringTable.CachedStrings[1107] ?? StringTable.Decode(1107, -1, -1);
        }

        public static string GetString1108()
        {
            return StringTable.CachedStrings[1108] ?? StringTable.Decode(1108, -1, -1);
        }

        public static string GetString1109()
        {
            return StringTable.CachedStrings[1109] ?? StringTable.Decode(1109, -1, -1);
        }

        public static string GetString1110()
        {
            return StringTable.CachedStrings[1110] ?? StringTable.Decode(1110, -1, -1);
        }

        public static string GetString1111()
        {
            return StringTable.CachedStrings[1111] ?? StringTable.Decode(1111, -1, -1);
        }

        public static string GetString1112()
        {
            return StringTable.CachedStrings[1112] ?? StringTable.Decode(1112, -1, -1);
        }

        public static string GetString1113()
        {
            return StringTable.CachedStrings[1113] ?? StringTable.Decode(1113, -1, -1);
        }

        public static string GetString1114()
        {
            return StringTable.CachedStrings[1114] ?? StringTable.Decode(1114, -1, -1);
        }

        public static string GetString1115()
        {
            return StringTable.CachedStrings[1115] ?? StringTable.Decode(1115, -1, -1);
        }

        public static string GetString1116()
        {
            return StringTable.CachedStrings[1116] ?? StringTable.Decode(1116, -1, -1);
        }

        public static string GetString1117()
        {
            return StringTable.CachedStrings[1117] ?? StringTable.Decode(1117, -1, -1);
        }

        public static string GetString1118()
        {
            return StringTable.CachedStrings[1118] ?? StringTable.Decode(1118, -1, -1);
        }

        public static string GetString1119()
        {
            return StringTable.CachedStrings[1119] ?? StringTable.Decode(1119, -1, -1);
        }

        public static string GetString1120()
        {
            return StringTable.CachedStrings[1120] ?? StringTable.Decode(1120, -1, -1);
        }

        /// <summary>
        /// Slot 1121, cached in CachedStrings[1121] after the first successful call.
        /// </summary>
        public static string GetString1121()
        {
            return StringTable.CachedStrings[1121] ?? StringTable.Decode(1121, -1, -1);
        }

        public static string GetString1122()
        {
            return StringTable.CachedStrings[1122] ?? StringTable.Decode(1122, -1, -1);
        }

        public static string GetString1123()
        {
            return StringTable.CachedStrings[1123] ?? StringTable.Decode(1123, -1, -1);
        }

        public static string GetString1124()
        {
            return StringTable.CachedStrings[1124] ?? StringTable.Decode(1124, -1, -1);
        }

        public static string GetString1125()
        {
            return StringTable.CachedStrings[1125] ?? StringTable.Decode(1125, -1, -1);
        }

        public static string GetString1126()
        {
            return StringTable.CachedStrings[1126] ?? StringTable.Decode(1126, -1, -1);
        }

        public static string GetString1127()
        {
            return StringTable.CachedStrings[1127] ?? StringTable.Decode(1127, -1, -1);
        }

        public static string GetString1128()
        {
            return StringTable.CachedStrings[1128] ?? StringTable.Decode(1128, -1, -1);
        }

        public static string GetString1129()
        {
            return StringTable.CachedStrings[1129] ?? StringTable.Decode(1129, -1, -1);
        }

        public static string GetString1130()
        {
            return StringTable.CachedStrings[1130] ?? StringTable.Decode(1130, -1, -1);
        }

        public static string GetString1131()
        {
            return StringTable.CachedStrings[1131] ?? StringTable.Decode(1131, -1, -1);
        }

        public static string GetString1132()
        {
            return StringTable.CachedStrings[1132] ?? StringTable.Decode(1132, -1, -1);
        }

        public static string GetString1133()
        {
            return StringTable.CachedStrings[1133] ?? StringTable.Decode(1133, -1, -1);
        }

        public static string GetString1134()
        {
            return StringTable.CachedStrings[1134] ?? StringTable.Decode(1134, -1, -1);
        }

        public static string GetString1135()
        {
            return StringTable.CachedStrings[1135] ?? StringTable.Decode(1135, -1, -1);
        }

        public static string GetString1136()
        {
            return StringTable.CachedStrings[1136] ?? StringTable.Decode(1136, -1, -1);
        }

        public static string GetString1137()
        {
            return StringTable.CachedStrings[1137] ?? StringTable.Decode(1137, -1, -1);
        }

        public static string GetString1138()
        {
            return StringTable.CachedStrings[1138] ?? StringTable.Decode(1138, -1, -1);
        }

        public static string GetString1139()
        {
            return StringTable.CachedStrings[1139] ?? StringTable.Decode(1139, -1, -1);
        }

        public static string GetString1140()
        {
            return StringTable.CachedStrings[1140] ?? StringTable.Decode(1140, -1, -1);
        }

        public static string GetString1141()
        {
            return StringTable.CachedStrings[1141] ?? StringTable.Decode(1141, -1, -1);
        }

        public static string GetString1142()
        {
            return StringTable.CachedStrings[1142] ?? StringTable.Decode(1142, -1, -1);
        }

        public static string GetString1143()
        {
            return StringTable.CachedStrings[1143] ?? StringTable.Decode(1143, -1, -1);
        }

        public static string GetString1144()
        {
            return StringTable.CachedStrings[1144] ?? StringTable.Decode(1144, -1, -1);
        }

        public static string GetString1145()
        {
            return StringTable.CachedStrings[1145] ?? StringTable.Decode(1145, -1, -1);
        }

        public static string GetString1146()
        {
            return StringTable.CachedStrings[1146] ?? StringTable.Decode(1146, -1, -1);
        }

        public static string GetString1147()
        {
            return StringTable.CachedStrings[1147] ?? StringTable.Decode(1147, -1, -1);
        }

        public static string GetString1148()
        {
            return StringTable.CachedStrings[1148] ?? StringTable.Decode(1148, -1, -1);
        }

        public static string GetString1149()
        {
            return StringTable.CachedStrings[1149] ?? StringTable.Decode(1149, -1, -1);
        }

        public static string GetString1150()
        {
            return StringTable.CachedStrings[1150] ?? StringTable.Decode(1150, -1, -1);
        }

        public static string GetString1151()
        {
            return StringTable.CachedStrings[1151] ?? StringTable.Decode(1151, -1, -1);
        }

        public static string GetString1152()
        {
            return StringTable.CachedStrings[1152] ?? StringTable.Decode(1152, -1, -1);
        }

        public static string GetString1153()
        {
            return StringTable.CachedStrings[1153] ?? StringTable.Decode(1153, -1, -1);
        }

        public static string GetString1154()
        {
            return StringTable.CachedStrings[1154] ?? StringTable.Decode(1154, -1, -1);
        }

        public static string GetString1155()
        {
            return StringTable.CachedStrings[1155] ?? StringTable.Decode(1155, -1, -1);
        }

        public static string GetString1156()
        {
            return StringTable.CachedStrings[1156] ?? StringTable.Decode(1156, -1, -1);
        }

        public static string GetString1157()
        {
            return StringTable.CachedStrings[1157] ?? StringTable.Decode(1157, -1, -1);
        }

        public static string GetString1158()
        {
            return StringTable.CachedStrings[1158] ?? StringTable.Decode(1158, -1, -1);
        }

        public static string GetString1159()
        {
            return StringTable.CachedStrings[1159] ?? StringTable.Decode(1159, -1, -1);
        }

        public static string GetString1160()
        {
            return StringTable.CachedStrings[1160] ?? StringTable.Decode(1160, -1, -1);
        }

        public static string GetString1161()
        {
            return StringTable.CachedStrings[1161] ?? StringTable.Decode(1161, -1, -1);
        }

        public static string GetString1162()
        {
            return StringTable.CachedStrings[1162] ?? StringTable.Decode(1162, -1, -1);
        }

        /// <summary>
        /// Slot 1163 ends the run; the next accessor jumps to 1190.
        /// </summary>
        public static string GetString1163()
        {
            return StringTable.CachedStrings[1163] ?? StringTable.Decode(1163, -1, -1);
        }

        /// <summary>
        /// A lone slot, 1190; 1208, 1238, 1244 and 1251 follow with gaps between them.
        /// </summary>
        public static string GetString1190()
        {
            return StringTable.CachedStrings[1190] ?? StringTable.Decode(1190, -1, -1);
        }

        public static string GetString1208()
        {
            return StringTable.CachedStrings[1208] ?? StringTable.Decode(1208, -1, -1);
        }

        public static string GetString1238()
        {
            return StringTable.CachedStrings[1238] ?? StringTable.Decode(1238, -1, -1);
        }

        public static string GetString1244()
        {
            return StringTable.CachedStrings[1244] ?? StringTable.Decode(1244, -1, -1);
        }

        /// <summary>
        /// Slot 1251, the last lone slot before the run that starts at 1432.
        /// </summary>
        public static string GetString1251()
        {
            return StringTable.CachedStrings[1251] ?? StringTable.Decode(1251, -1, -1);
        }

        /// <summary>
        /// Slot 1432 opens a gap-free run through 1512.
        /// </summary>
        public static string GetString1432()
        {
            return StringTable.CachedStrings[1432] ?? StringTable.Decode(1432, -1, -1);
        }

        public static string GetString1433()
        {
            return StringTable.CachedStrings[1433] ?? StringTable.Decode(1433, -1, -1);
        }

        public static string GetString1434()
        {
            return StringTable.CachedStrings[1434] ?? StringTable.Decode(1434, -1, -1);
        }

        public static string GetString1435()
        {
            return StringTable.CachedStrings[1435] ?? StringTable.Decode(1435, -1, -1);
        }

        public static string GetString1436()
        {
            return StringTable.CachedStrings[1436] ?? StringTable.Decode(1436, -1, -1);
        }

        public static string GetString1437()
        {
            return StringTable.CachedStrings[1437] ?? StringTable.Decode(1437, -1, -1);
        }

        public static string GetString1438()
        {
            return StringTable.CachedStrings[1438] ?? StringTable.Decode(1438, -1, -1);
        }

        public static string GetString1439()
        {
            return StringTable.CachedStrings[1439] ?? StringTable.Decode(1439, -1, -1);
        }

        public static string GetString1440()
        {
            return StringTable.CachedStrings[1440] ?? StringTable.Decode(1440, -1, -1);
        }

        public static string GetString1441()
        {
            return StringTable.CachedStrings[1441] ?? StringTable.Decode(1441, -1, -1);
        }

        public static string GetString1442()
        {
            return StringTable.CachedStrings[1442] ?? StringTable.Decode(1442, -1, -1);
        }

        public static string GetString1443()
        {
            return StringTable.CachedStrings[1443] ?? StringTable.Decode(1443, -1, -1);
        }

        public static string GetString1444()
        {
            return StringTable.CachedStrings[1444] ?? StringTable.Decode(1444, -1, -1);
        }

        public static string GetString1445()
        {
            return StringTable.CachedStrings[1445] ?? StringTable.Decode(1445, -1, -1);
        }

        public static string GetString1446()
        {
            return StringTable.CachedStrings[1446] ?? StringTable.Decode(1446, -1, -1);
        }

        public static string GetString1447()
        {
            return StringTable.CachedStrings[1447] ?? StringTable.Decode(1447, -1, -1);
        }

        public static string GetString1448()
        {
            return StringTable.CachedStrings[1448] ?? StringTable.Decode(1448, -1, -1);
        }

        public static string GetString1449()
        {
            return StringTable.CachedStrings[1449] ?? StringTable.Decode(1449, -1, -1);
        }

        public static string GetString1450()
        {
            return StringTable.CachedStrings[1450] ?? StringTable.Decode(1450, -1, -1);
        }

        public static string GetString1451()
        {
            return StringTable.CachedStrings[1451] ?? StringTable.Decode(1451, -1, -1);
        }

        public static string GetString1452()
        {
            return StringTable.CachedStrings[1452] ?? StringTable.Decode(1452, -1, -1);
        }

        public static string GetString1453()
        {
            return StringTable.CachedStrings[1453] ?? StringTable.Decode(1453, -1, -1);
        }

        public static string GetString1454()
        {
            return StringTable.CachedStrings[1454] ?? StringTable.Decode(1454, -1, -1);
        }

        public static string GetString1455()
        {
            return StringTable.CachedStrings[1455] ?? StringTable.Decode(1455, -1, -1);
        }

        public static string GetString1456()
        {
            return StringTable.CachedStrings[1456] ?? StringTable.Decode(1456, -1, -1);
        }

        public static string GetString1457()
        {
            return StringTable.CachedStrings[1457] ?? StringTable.Decode(1457, -1, -1);
        }

        public static string GetString1458()
        {
            return StringTable.CachedStrings[1458] ?? StringTable.Decode(1458, -1, -1);
        }

        public static string GetString1459()
        {
            return StringTable.CachedStrings[1459] ?? StringTable.Decode(1459, -1, -1);
        }

        public static string GetString1460()
        {
            return StringTable.CachedStrings[1460] ?? StringTable.Decode(1460, -1, -1);
        }

        public static string GetString1461()
        {
            return StringTable.CachedStrings[1461] ?? StringTable.Decode(1461, -1, -1);
        }

        public static string GetString1462()
        {
            return StringTable.CachedStrings[1462] ?? StringTable.Decode(1462, -1, -1);
        }

        public static string GetString1463()
        {
            return StringTable.CachedStrings[1463] ?? StringTable.Decode(1463, -1, -1);
        }

        public static string GetString1464()
        {
            return StringTable.CachedStrings[1464] ?? StringTable.Decode(1464, -1, -1);
        }

        public static string GetString1465()
        {
            return StringTable.CachedStrings[1465] ?? StringTable.Decode(1465, -1, -1);
        }

        public static string GetString1466()
        {
            return StringTable.CachedStrings[1466] ?? StringTable.Decode(1466, -1, -1);
        }

        public static string GetString1467()
        {
            return StringTable.CachedStrings[1467] ?? StringTable.Decode(1467, -1, -1);
        }

        public static string GetString1468()
        {
            return StringTable.CachedStrings[1468] ?? StringTable.Decode(1468, -1, -1);
        }

        public static string GetString1469()
        {
            return StringTable.CachedStrings[1469] ?? StringTable.Decode(1469, -1, -1);
        }

        public static string GetString1470()
        {
            return StringTable.CachedStrings[1470] ?? StringTable.Decode(1470, -1, -1);
        }

        public static string GetString1471()
        {
            return StringTable.CachedStrings[1471] ?? StringTable.Decode(1471, -1, -1);
        }

        /// <summary>
        /// Slot 1472, midway through the 1432 to 1512 run.
        /// </summary>
        public static string GetString1472()
        {
            return StringTable.CachedStrings[1472] ?? StringTable.Decode(1472, -1, -1);
        }

        public static string GetString1473()
        {
            return StringTable.CachedStrings[1473] ?? StringTable.Decode(1473, -1, -1);
        }

        public static string GetString1474()
        {
            return StringTable.CachedStrings[1474] ?? StringTable.Decode(1474, -1, -1);
        }

        public static string GetString1475()
        {
            return StringTable.CachedStrings[1475] ?? StringTable.Decode(1475, -1, -1);
        }

        public static string GetString1476()
        {
            return StringTable.CachedStrings[1476] ?? StringTable.Decode(1476, -1, -1);
        }

        public static string GetString1477()
        {
            return StringTable.CachedStrings[1477] ?? StringTable.Decode(1477, -1, -1);
        }

        public static string GetString1478()
        {
            return StringTable.CachedStrings[1478] ?? StringTable.Decode(1478, -1, -1);
        }

        public static string GetString1479()
        {
            return StringTable.CachedStrings[1479] ?? StringTable.Decode(1479, -1, -1);
        }

        public static string GetString1480()
        {
            return StringTable.CachedStrings[1480] ?? StringTable.Decode(1480, -1, -1);
        }

        public static string GetString1481()
        {
            return StringTable.CachedStrings[1481] ?? StringTable.Decode(1481, -1, -1);
        }

        public static string GetString1482()
        {
            return StringTable.CachedStrings[1482] ?? StringTable.Decode(1482, -1, -1);
        }

        public static string GetString1483()
        {
            return StringTable.CachedStrings[1483] ?? StringTable.Decode(1483, -1, -1);
        }

        public static string GetString1484()
        {
            return StringTable.CachedStrings[1484] ?? StringTable.Decode(1484, -1, -1);
        }

        public static string GetString1485()
        {
            return StringTable.CachedStrings[1485] ?? StringTable.Decode(1485, -1, -1);
        }

        public static string GetString1486()
        {
            return StringTable.CachedStrings[1486] ?? StringTable.Decode(1486, -1, -1);
        }

        public static string GetString1487()
        {
            return StringTable.CachedStrings[1487] ?? StringTable.Decode(1487, -1, -1);
        }

        public static string GetString1488()
        {
            return StringTable.CachedStrings[1488] ?? StringTable.Decode(1488, -1, -1);
        }

        public static string GetString1489()
        {
            return StringTable.CachedStrings[1489] ?? StringTable.Decode(1489, -1, -1);
        }

        public static string GetString1490()
        {
            return StringTable.CachedStrings[1490] ?? StringTable.Decode(1490, -1, -1);
        }

        public static string GetString1491()
        {
            return StringTable.CachedStrings[1491] ?? StringTable.Decode(1491, -1, -1);
        }

        public static string GetString1492()
        {
            return StringTable.CachedStrings[1492] ?? StringTable.Decode(1492, -1, -1);
        }

        public static string GetString1493()
        {
            return StringTable.CachedStrings[1493] ?? StringTable.Decode(1493, -1, -1);
        }

        public static string GetString1494()
        {
            return StringTable.CachedStrings[1494] ?? StringTable.Decode(1494, -1, -1);
        }

        public static string GetString1495()
        {
            return StringTable.CachedStrings[1495] ?? StringTable.Decode(1495, -1, -1);
        }

        public static string GetString1496()
        {
            return StringTable.CachedStrings[1496] ?? StringTable.Decode(1496, -1, -1);
        }

        public static string GetString1497()
        {
            return StringTable.CachedStrings[1497] ?? StringTable.Decode(1497, -1, -1);
        }

        public static string GetString1498()
        {
            return StringTable.CachedStrings[1498] ?? StringTable.Decode(1498, -1, -1);
        }

        public static string GetString1499()
        {
            return StringTable.CachedStrings[1499] ?? StringTable.Decode(1499, -1, -1);
        }

        public static string GetString1500()
        {
            return StringTable.CachedStrings[1500] ?? StringTable.Decode(1500, -1, -1);
        }

        public static string GetString1501()
        {
            return StringTable.CachedStrings[1501] ?? StringTable.Decode(1501, -1, -1);
        }

        public static string GetString1502()
        {
            return StringTable.CachedStrings[1502] ?? StringTable.Decode(1502, -1, -1);
        }

        public static string GetString1503()
        {
            return StringTable.CachedStrings[1503] ?? StringTable.Decode(1503, -1, -1);
        }

        public static string GetString1504()
        {
            return StringTable.CachedStrings[1504] ?? StringTable.Decode(1504, -1, -1);
        }

        public static string GetString1505()
        {
            return StringTable.CachedStrings[1505] ?? StringTable.Decode(1505, -1, -1);
        }

        public static string GetString1506()
        {
            return StringTable.CachedStrings[1506] ?? StringTable.Decode(1506, -1, -1);
        }

        public static string GetString1507()
        {
            return StringTable.CachedStrings[1507] ?? StringTable.Decode(1507, -1, -1);
        }

        public static string GetString1508()
        {
            return StringTable.CachedStrings[1508] ?? StringTable.Decode(1508, -1, -1);
        }

        public static string GetString1509()
        {
            return StringTable.CachedStrings[1509] ?? StringTable.Decode(1509, -1, -1);
        }

        public static string GetString1510()
        {
            return StringTable.CachedStrings[1510] ?? StringTable.Decode(1510, -1, -1);
        }

        public static string GetString1511()
        {
            return StringTable.CachedStrings[1511] ?? StringTable.Decode(1511, -1, -1);
        }

        /// <summary>
        /// Slot 1512 ends that run; 1515, 1522 and 1557 come next, each alone.
        /// </summary>
        public static string GetString1512()
        {
            return StringTable.CachedStrings[1512] ?? StringTable.Decode(1512, -1, -1);
        }

        public static string GetString1515()
        {
            return StringTable.CachedStrings[1515] ?? StringTable.Decode(1515, -1, -1);
        }

        public static string GetString1522()
        {
            return StringTable.CachedStrings[1522] ?? StringTable.Decode(1522, -1, -1);
        }

        public static string GetString1557()
        {
            return StringTable.CachedStrings[1557] ?? StringTable.Decode(1557, -1, -1);
        }

        /// <summary>
        /// Slot 1583 opens the twelve-slot run 1583 to 1594.
        /// </summary>
        public static string GetString1583()
        {
            return StringTable.CachedStrings[1583] ?? StringTable.Decode(1583, -1, -1);
        }

        public static string GetString1584()
        {
            return StringTable.CachedStrings[1584] ?? StringTable.Decode(1584, -1, -1);
        }

        public static string GetString1585()
        {
            return StringTable.CachedStrings[1585] ?? StringTable.Decode(1585, -1, -1);
        }

        public static string GetString1586()
        {
            return StringTable.CachedStrings[1586] ?? StringTable.Decode(1586, -1, -1);
        }

        public static string GetString1587()
        {
            return StringTable.CachedStrings[1587] ?? StringTable.Decode(1587, -1, -1);
        }

        public static string GetString1588()
        {
            return StringTable.CachedStrings[1588] ?? StringTable.Decode(1588, -1, -1);
        }

        public static string GetString1589()
        {
            return StringTable.CachedStrings[1589] ?? StringTable.Decode(1589, -1, -1);
        }

        public static string GetString1590()
        {
            return StringTable.CachedStrings[1590] ?? StringTable.Decode(1590, -1, -1);
        }

        public static string GetString1591()
        {
            return StringTable.CachedStrings[1591] ?? StringTable.Decode(1591, -1, -1);
        }

        public static string GetString1592()
        {
            return StringTable.CachedStrings[1592] ?? StringTable.Decode(1592, -1, -1);
        }

        public static string GetString1593()
        {
            return StringTable.CachedStrings[1593] ?? StringTable.Decode(1593, -1, -1);
        }

        public static string GetString1594()
        {
            return StringTable.CachedStrings[1594] ?? StringTable.Decode(1594, -1, -1);
        }

        /// <summary>
        /// A lone slot, 1597, before the long run that starts at 1653.
        /// </summary>
        public static string GetString1597()
        {
            return StringTable.CachedStrings[1597] ?? StringTable.Decode(1597, -1, -1);
        }

        /// <summary>
        /// Slot 1653 opens 1653 to 1722, seventy consecutive slots.
        /// </summary>
        public static string GetString1653()
        {
            return StringTable.CachedStrings[1653] ?? StringTable.Decode(1653, -1, -1);
        }

        public static string GetString1654()
        {
            return StringTable.CachedStrings[1654] ?? StringTable.Decode(1654, -1, -1);
        }

        public static string GetString1655()
        {
            return StringTable.CachedStrings[1655] ?? StringTable.Decode(1655, -1, -1);
        }

        public static string GetString1656()
        {
            return StringTable.CachedStrings[1656] ?? StringTable.Decode(1656, -1, -1);
        }

        public static string GetString1657()
        {
            return StringTable.CachedStrings[1657] ?? StringTable.Decode(1657, -1, -1);
        }

        public static string GetString1658()
        {
            return StringTable.CachedStrings[1658] ?? StringTable.Decode(1658, -1, -1);
        }

        public static string GetString1659()
        {
            return StringTable.CachedStrings[1659] ?? StringTable.Decode(1659, -1, -1);
        }

        public static string GetString1660()
        {
            return StringTable.CachedStrings[1660] ?? StringTable.Decode(1660, -1, -1);
        }

        public static string GetString1661()
        {
            return StringTable.CachedStrings[1661] ?? StringTable.Decode(1661, -1, -1);
        }

        public static string GetString1662()
        {
            return StringTable.CachedStrings[1662] ?? StringTable.Decode(1662, -1, -1);
        }

        public static string GetString1663()
        {
            return StringTable.CachedStrings[1663] ?? StringTable.Decode(1663, -1, -1);
        }

        public static string GetString1664()
        {
            return StringTable.CachedStrings[1664] ?? StringTable.Decode(1664, -1, -1);
        }

        public static string GetString1665()
        {
            return StringTable.CachedStrings[1665] ?? StringTable.Decode(1665, -1, -1);
        }

        public static string GetString1666()
        {
            return StringTable.CachedStrings[1666] ?? StringTable.Decode(1666, -1, -1);
        }

        public static string GetString1667()
        {
            return StringTable.CachedStrings[1667] ?? StringTable.Decode(1667, -1, -1);
        }

        public static string GetString1668()
        {
            return StringTable.CachedStrings[1668] ?? StringTable.Decode(1668, -1, -1);
        }

        public static string GetString1669()
        {
            return StringTable.CachedStrings[1669] ?? StringTable.Decode(1669, -1, -1);
        }

        public static string GetString1670()
        {
            return StringTable.CachedStrings[1670] ?? StringTable.Decode(1670, -1, -1);
        }

        public static string GetString1671()
        {
            return StringTable.CachedStrings[1671] ?? StringTable.Decode(1671, -1, -1);
        }

        public static string GetString1672()
        {
            return StringTable.CachedStrings[1672] ?? StringTable.Decode(1672, -1, -1);
        }

        public static string GetString1673()
        {
            return StringTable.CachedStrings[1673] ?? StringTable.Decode(1673, -1, -1);
        }

        public static string GetString1674()
        {
            return StringTable.CachedStrings[1674] ?? StringTable.Decode(1674, -1, -1);
        }

        public static string GetString1675()
        {
            return StringTable.CachedStrings[1675] ?? StringTable.Decode(1675, -1, -1);
        }

        public static string GetString1676()
        {
            return StringTable.CachedStrings[1676] ?? StringTable.Decode(1676, -1, -1);
        }

        public static string GetString1677()
        {
            return StringTable.CachedStrings[1677] ?? StringTable.Decode(1677, -1, -1);
        }

        public static string GetString1678()
        {
            return StringTable.CachedStrings[1678] ?? StringTable.Decode(1678, -1, -1);
        }

        public static string GetString1679()
        {
            return StringTable.CachedStrings[1679] ?? StringTable.Decode(1679, -1, -1);
        }

        public static string GetString1680()
        {
            return StringTable.CachedStrings[1680] ?? StringTable.Decode(1680, -1, -1);
        }

        public static string GetString1681()
        {
            return StringTable.CachedStrings[1681] ?? StringTable.Decode(1681, -1, -1);
        }

        public static string GetString1682()
        {
            return StringTable.CachedStrings[1682] ?? StringTable.Decode(1682, -1, -1);
        }

        public static string GetString1683()
        {
            return StringTable.CachedStrings[1683] ?? StringTable.Decode(1683, -1, -1);
        }

        public static string GetString1684()
        {
            return StringTable.CachedStrings[1684] ?? StringTable.Decode(1684, -1, -1);
        }

        public static string GetString1685()
        {
            return StringTable.CachedStrings[1685] ?? StringTable.Decode(1685, -1, -1);
        }

        public static string GetString1686()
        {
            return StringTable.CachedStrings[1686] ?? StringTable.Decode(1686, -1, -1);
        }

        public static string GetString1687()
        {
            return StringTable.CachedStrings[1687] ?? StringTable.Decode(1687, -1, -1);
        }

        public static string GetString1688()
        {
            return StringTable.CachedStrings[1688] ?? StringTable.Decode(1688, -1, -1);
        }

        public static string GetString1689()
        {
            return StringTable.CachedStrings[1689] ?? StringTable.Decode(1689, -1, -1);
        }

        public static string GetString1690()
        {
            return StringTable.CachedStrings[1690] ?? StringTable.Decode(1690, -1, -1);
        }

        public static string GetString1691()
        {
            return StringTable.CachedStrings[1691] ?? StringTable.Decode(1691, -1, -1);
        }

        public static string GetString1692()
        {
            return StringTable.CachedStrings[1692] ?? StringTable.Decode(1692, -1, -1);
        }

        public static string GetString1693()
        {
            return StringTable.CachedStrings[1693] ?? StringTable.Decode(1693, -1, -1);
        }

        public static string GetString1694()
        {
            return StringTable.CachedStrings[1694] ?? StringTable.Decode(1694, -1, -1);
        }

        public static string GetString1695()
        {
            return StringTable.CachedStrings[1695] ?? StringTable.Decode(1695, -1, -1);
        }

        public static string GetString1696()
        {
            return StringTable.CachedStrings[1696] ?? StringTable.Decode(1696, -1, -1);
        }

        public static string GetString1697()
        {
            return StringTable.CachedStrings[1697] ?? StringTable.Decode(1697, -1, -1);
        }

        public static string GetString1698()
        {
            return StringTable.CachedStrings[1698] ?? StringTable.Decode(1698, -1, -1);
        }

        public static string GetString1699()
        {
            return StringTable.CachedStrings[1699] ?? StringTable.Decode(1699, -1, -1);
        }

        public static string GetString1700()
        {
            return StringTable.CachedStrings[1700] ?? StringTable.Decode(1700, -1, -1);
        }

        public static string GetString1701()
        {
            return StringTable.CachedStrings[1701] ?? StringTable.Decode(1701, -1, -1);
        }

        public static string GetString1702()
        {
            return StringTable.CachedStrings[1702] ?? StringTable.Decode(1702, -1, -1);
        }

        public static string GetString1703()
        {
            return StringTable.CachedStrings[1703] ?? StringTable.Decode(1703, -1, -1);
        }

        public static string GetString1704()
        {
            return StringTable.CachedStrings[1704] ?? StringTable.Decode(1704, -1, -1);
        }

        public static string GetString1705()
        {
            return StringTable.CachedStrings[1705] ?? StringTable.Decode(1705, -1, -1);
        }

        public static string GetString1706()
        {
            return StringTable.CachedStrings[1706] ?? StringTable.Decode(1706, -1, -1);
        }

        public static string GetString1707()
        {
            return StringTable.CachedStrings[1707] ?? StringTable.Decode(1707, -1, -1);
        }

        public static string GetString1708()
        {
            return StringTable.CachedStrings[1708] ?? StringTable.Decode(1708, -1, -1);
        }

        public static string GetString1709()
        {
            return StringTable.CachedStrings[1709] ?? StringTable.Decode(1709, -1, -1);
        }

        public static string GetString1710()
        {
            return StringTable.CachedStrings[1710] ?? StringTable.Decode(1710, -1, -1);
        }

        public static string GetString1711()
        {
            return StringTable.CachedStrings[1711] ?? StringTable.Decode(1711, -1, -1);
        }

        public static string GetString1712()
        {
            return StringTable.CachedStrings[1712] ?? StringTable.Decode(1712, -1, -1);
        }

        public static string GetString1713()
        {
            return StringTable.CachedStrings[1713] ?? StringTable.Decode(1713, -1, -1);
        }

        public static string GetString1714()
        {
            return StringTable.CachedStrings[1714] ?? StringTable.Decode(1714, -1, -1);
        }

        public static string GetString1715()
        {
            return StringTable.CachedStrings[1715] ?? StringTable.Decode(1715, -1, -1);
        }

        public static string GetString1716()
        {
            return StringTable.CachedStrings[1716] ?? StringTable.Decode(1716, -1, -1);
        }

        public static string GetString1717()
        {
            return StringTable.CachedStrings[1717] ?? StringTable.Decode(1717, -1, -1);
        }

        public static string GetString1718()
        {
            return StringTable.CachedStrings[1718] ?? StringTable.Decode(1718, -1, -1);
        }

        public static string GetString1719()
        {
            return StringTable.CachedStrings[1719] ?? StringTable.Decode(1719, -1, -1);
        }

        public static string GetString1720()
        {
            return StringTable.CachedStrings[1720] ?? StringTable.Decode(1720, -1, -1);
        }

        public static string GetString1721()
        {
            return StringTable.CachedStrings[1721] ?? StringTable.Decode(1721, -1, -1);
        }

        /// <summary>
        /// Slot 1722 ends that run; the next starts at 1737.
        /// </summary>
        public static string GetString1722()
        {
            return StringTable.CachedStrings[1722] ?? StringTable.Decode(1722, -1, -1);
        }

        /// <summary>
        /// Slot 1737 opens 1737 to 1799, 63 consecutive slots.
        /// </summary>
        public static string GetString1737()
        {
            return StringTable.CachedStrings[1737] ?? StringTable.Decode(1737, -1, -1);
        }

        public static string GetString1738()
        {
            return StringTable.CachedStrings[1738] ?? StringTable.Decode(1738, -1, -1);
        }

        public static string GetString1739()
        {
            return StringTable.CachedStrings[1739] ?? StringTable.Decode(1739, -1, -1);
        }

        public static string GetString1740()
        {
            return StringTable.CachedStrings[1740] ?? StringTable.Decode(1740, -1, -1);
        }

        public static string GetString1741()
        {
            return StringTable.CachedStrings[1741] ?? StringTable.Decode(1741, -1, -1);
        }

        public static string GetString1742()
        {
            return StringTable.CachedStrings[1742] ?? StringTable.Decode(1742, -1, -1);
        }

        public static string GetString1743()
        {
            return StringTable.CachedStrings[1743] ?? StringTable.Decode(1743, -1, -1);
        }

        public static string GetString1744()
        {
            return StringTable.CachedStrings[1744] ?? StringTable.Decode(1744, -1, -1);
        }

        public static string GetString1745()
        {
            return StringTable.CachedStrings[1745] ?? StringTable.Decode(1745, -1, -1);
        }

        public static string GetString1746()
        {
            return StringTable.CachedStrings[1746] ?? StringTable.Decode(1746, -1, -1);
        }

        public static string GetString1747()
        {
            return StringTable.CachedStrings[1747] ?? StringTable.Decode(1747, -1, -1);
        }

        public static string GetString1748()
        {
            return StringTable.CachedStrings[1748] ?? StringTable.Decode(1748, -1, -1);
        }

        public static string GetString1749()
        {
            return StringTable.CachedStrings[1749] ?? StringTable.Decode(1749, -1, -1);
        }

        public static string GetString1750()
        {
            return StringTable.CachedStrings[1750] ?? StringTable.Decode(1750, -1, -1);
        }

        public static string GetString1751()
        {
            return StringTable.CachedStrings[1751] ?? StringTable.Decode(1751, -1, -1);
        }

        public static string GetString1752()
        {
            return StringTable.CachedStrings[1752] ?? StringTable.Decode(1752, -1, -1);
        }

        public static string GetString1753()
        {
            return StringTable.CachedStrings[1753] ?? StringTable.Decode(1753, -1, -1);
        }

        public static string GetString1754()
        {
            return StringTable.CachedStrings[1754] ?? StringTable.Decode(1754, -1, -1);
        }

        public static string GetString1755()
        {
            return StringTable.CachedStrings[1755] ?? StringTable.Decode(1755, -1, -1);
        }

        public static string GetString1756()
        {
            return StringTable.CachedStrings[1756] ?? StringTable.Decode(1756, -1, -1);
        }

        public static string GetString1757()
        {
            return StringTable.CachedStrings[1757] ?? StringTable.Decode(1757, -1, -1);
        }

        public static string GetString1758()
        {
            return StringTable.CachedStrings[1758] ?? StringTable.Decode(1758, -1, -1);
        }

        public static string GetString1759()
        {
            return StringTable.CachedStrings[1759] ?? StringTable.Decode(1759, -1, -1);
        }

        public static string GetString1760()
        {
            return StringTable.CachedStrings[1760] ?? StringTable.Decode(1760, -1, -1);
        }

        public static string GetString1761()
        {
            return StringTable.CachedStrings[1761] ?? StringTable.Decode(1761, -1, -1);
        }

        public static string GetString1762()
        {
            return StringTable.CachedStrings[1762] ?? StringTable.Decode(1762, -1, -1);
        }

        public static string GetString1763()
        {
            return StringTable.CachedStrings[1763] ?? StringTable.Decode(1763, -1, -1);
        }

        public static string GetString1764()
        {
            return StringTable.CachedStrings[1764] ?? StringTable.Decode(1764, -1, -1);
        }

        public static string GetString1765()
        {
            return StringTable.CachedStrings[1765] ?? StringTable.Decode(1765, -1, -1);
        }

        public static string GetString1766()
        {
            return StringTable.CachedStrings[1766] ?? StringTable.Decode(1766, -1, -1);
        }

        public static string GetString1767()
        {
            return StringTable.CachedStrings[1767] ?? StringTable.Decode(1767, -1, -1);
        }

        public static string GetString1768()
        {
            return StringTable.CachedStrings[1768] ?? StringTable.Decode(1768, -1, -1);
        }

        public static string GetString1769()
        {
            return StringTable.CachedStrings[1769] ?? StringTable.Decode(1769, -1, -1);
        }

        public static string GetString1770()
        {
            return StringTable.CachedStrings[1770] ?? StringTable.Decode(1770, -1, -1);
        }

        public static string GetString1771()
        {
            return StringTable.CachedStrings[1771] ?? StringTable.Decode(1771, -1, -1);
        }

        public static string GetString1772()
        {
            return StringTable.CachedStrings[1772] ?? StringTable.Decode(1772, -1, -1);
        }

        public static string GetString1773()
        {
            return StringTable.CachedStrings[1773] ?? StringTable.Decode(1773, -1, -1);
        }

        public static string GetString1774()
        {
            return StringTable.CachedStrings[1774] ?? StringTable.Decode(1774, -1, -1);
        }

        public static string GetString1775()
        {
            return StringTable.CachedStrings[1775] ?? StringTable.Decode(1775, -1, -1);
        }

        public static string GetString1776()
        {
            return StringTable.CachedStrings[1776] ?? StringTable.Decode(1776, -1, -1);
        }

        public static string GetString1777()
        {
            return StringTable.CachedStrings[1777] ?? StringTable.Decode(1777, -1, -1);
        }

        public static string GetString1778()
        {
            return StringTable.CachedStrings[1778] ?? StringTable.Decode(1778, -1, -1);
        }

        public static string GetString1779()
        {
            return StringTable.CachedStrings[1779] ?? StringTable.Decode(1779, -1, -1);
        }

        public static string GetString1780()
        {
            return StringTable.CachedStrings[1780] ?? StringTable.Decode(1780, -1, -1);
        }

        public static string GetString1781()
        {
            return StringTable.CachedStrings[1781] ?? StringTable.Decode(1781, -1, -1);
        }

        public static string GetString1782()
        {
            return StringTable.CachedStrings[1782] ?? StringTable.Decode(1782, -1, -1);
        }

        public static string GetString1783()
        {
            return StringTable.CachedStrings[1783] ?? StringTable.Decode(1783, -1, -1);
        }

        public static string GetString1784()
        {
            return StringTable.CachedStrings[1784] ?? StringTable.Decode(1784, -1, -1);
        }

        public static string GetString1785()
        {
            return StringTable.CachedStrings[1785] ?? StringTable.Decode(1785, -1, -1);
        }

        public static string GetString1786()
        {
            return StringTable.CachedStrings[1786] ?? StringTable.Decode(1786, -1, -1);
        }

        public static string GetString1787()
        {
            return StringTable.CachedStrings[1787] ?? StringTable.Decode(1787, -1, -1);
        }

        public static string GetString1788()
        {
            return StringTable.CachedStrings[1788] ?? StringTable.Decode(1788, -1, -1);
        }

        public static string GetString1789()
        {
            return StringTable.CachedStrings[1789] ?? StringTable.Decode(1789, -1, -1);
        }

        public static string GetString1790()
        {
            return StringTable.CachedStrings[1790] ?? StringTable.Decode(1790, -1, -1);
        }

        public static string GetString1791()
        {
            return StringTable.CachedStrings[1791] ?? StringTable.Decode(1791, -1, -1);
        }

        public static string GetString1792()
        {
            return StringTable.CachedStrings[1792] ?? StringTable.Decode(1792, -1, -1);
        }

        public static string GetString1793()
        {
            return StringTable.CachedStrings[1793] ?? StringTable.Decode(1793, -1, -1);
        }

        public static string GetString1794()
        {
            return StringTable.CachedStrings[1794] ?? StringTable.Decode(1794, -1, -1);
        }

        public static string GetString1795()
        {
            return StringTable.CachedStrings[1795] ?? StringTable.Decode(1795, -1, -1);
        }

        public static string GetString1796()
        {
            return StringTable.CachedStrings[1796] ?? StringTable.Decode(1796, -1, -1);
        }

        public static string GetString1797()
        {
            return StringTable.CachedStrings[1797] ?? StringTable.Decode(1797, -1, -1);
        }

        public static string GetString1798()
        {
            return StringTable.CachedStrings[1798] ?? StringTable.Decode(1798, -1, -1);
        }

        /// <summary>
        /// Slot 1799 ends that run; 1806 stands alone next.
        /// </summary>
        public static string GetString1799()
        {
            return StringTable.CachedStrings[1799] ?? StringTable.Decode(1799, -1, -1);
        }

        public static string GetString1806()
        {
            return StringTable.CachedStrings[1806] ?? StringTable.Decode(1806, -1, -1);
        }

        /// <summary>
        /// Slots 1887 to 1889 are consecutive; 1891, 1893 and 1895 then follow in steps of two.
        /// </summary>
        public static string GetString1887()
        {
            return StringTable.CachedStrings[1887] ?? StringTable.Decode(1887, -1, -1);
        }

        public static string GetString1888()
        {
            return StringTable.CachedStrings[1888] ?? StringTable.Decode(1888, -1, -1);
        }

        public static string GetString1889()
        {
            return StringTable.CachedStrings[1889] ?? StringTable.Decode(1889, -1, -1);
        }

        public static string GetString1891()
        {
            return StringTable.CachedStrings[1891] ?? StringTable.Decode(1891, -1, -1);
        }

        public static string GetString1893()
        {
            return StringTable.CachedStrings[1893] ?? StringTable.Decode(1893, -1, -1);
        }

        public static string GetString1895()
        {
            return StringTable.CachedStrings[1895] ?? StringTable.Decode(1895, -1, -1);
        }

        public static string GetString1933()
        {
            return StringTable.CachedStrings[1933] ?? StringTable.Decode(1933, -1, -1);
        }

        public static string GetString1960()
        {
            return StringTable.CachedStrings[1960] ?? StringTable.Decode(1960, -1, -1);
        }

        /// <summary>
        /// Slot 2060 opens 2060 to 2117, 58 consecutive slots.
        /// </summary>
        public static string GetString2060()
        {
            return StringTable.CachedStrings[2060] ?? StringTable.Decode(2060, -1, -1);
        }

        public static string GetString2061()
        {
            return StringTable.CachedStrings[2061] ?? StringTable.Decode(2061, -1, -1);
        }

        public static string GetString2062()
        {
            return StringTable.CachedStrings[2062] ?? StringTable.Decode(2062, -1, -1);
        }

        public static string GetString2063()
        {
            return StringTable.CachedStrings[2063] ?? StringTable.Decode(2063, -1, -1);
        }

        public static string GetString2064()
        {
            return StringTable.CachedStrings[2064] ?? StringTable.Decode(2064, -1, -1);
        }

        public static string GetString2065()
        {
            return StringTable.CachedStrings[2065] ?? StringTable.Decode(2065, -1, -1);
        }

        public static string GetString2066()
        {
            return StringTable.CachedStrings[2066] ?? StringTable.Decode(2066, -1, -1);
        }

        public static string GetString2067()
        {
            return StringTable.CachedStrings[2067] ?? StringTable.Decode(2067, -1, -1);
        }

        public static string GetString2068()
        {
            return StringTable.CachedStrings[2068] ?? StringTable.Decode(2068, -1, -1);
        }

        public static string GetString2069()
        {
            return StringTable.CachedStrings[2069] ?? StringTable.Decode(2069, -1, -1);
        }

        public static string GetString2070()
        {
            return StringTable.CachedStrings[2070] ?? StringTable.Decode(2070, -1, -1);
        }

        public static string GetString2071()
        {
            return StringTable.CachedStrings[2071] ?? StringTable.Decode(2071, -1, -1);
        }

        public static string GetString2072()
        {
            return StringTable.CachedStrings[2072] ?? StringTable.Decode(2072, -1, -1);
        }

        public static string GetString2073()
        {
            return StringTable.CachedStrings[2073] ?? StringTable.Decode(2073, -1, -1);
        }

        public static string GetString2074()
        {
            return StringTable.CachedStrings[2074] ?? StringTable.Decode(2074, -1, -1);
        }

        public static string GetString2075()
        {
            return StringTable.CachedStrings[2075] ?? StringTable.Decode(2075, -1, -1);
        }

        public static string GetString2076()
        {
            return StringTable.CachedStrings[2076] ?? StringTable.Decode(2076, -1, -1);
        }

        public static string GetString2077()
        {
            return StringTable.CachedStrings[2077] ?? StringTable.Decode(2077, -1, -1);
        }

        public static string GetString2078()
        {
            return StringTable.CachedStrings[2078] ?? StringTable.Decode(2078, -1, -1);
        }

        public static string GetString2079()
        {
            return StringTable.CachedStrings[2079] ?? StringTable.Decode(2079, -1, -1);
        }

        public static string GetString2080()
        {
            return StringTable.CachedStrings[2080] ?? StringTable.Decode(2080, -1, -1);
        }

        public static string GetString2081()
        {
            return StringTable.CachedStrings[2081] ?? StringTable.Decode(2081, -1, -1);
        }

        public static string GetString2082()
        {
            return StringTable.CachedStrings[2082] ?? StringTable.Decode(2082, -1, -1);
        }

        public static string GetString2083()
        {
            return StringTable.CachedStrings[2083] ?? StringTable.Decode(2083, -1, -1);
        }

        public static string GetString2084()
        {
            return StringTable.CachedStrings[2084] ?? StringTable.Decode(2084, -1, -1);
        }

        public static string GetString2085()
        {
            return StringTable.CachedStrings[2085] ?? StringTable.Decode(2085, -1, -1);
        }

        public static string GetString2086()
        {
            return StringTable.CachedStrings[2086] ?? StringTable.Decode(2086, -1, -1);
        }

        public static string GetString2087()
        {
            return StringTable.CachedStrings[2087] ?? StringTable.Decode(2087, -1, -1);
        }

        public static string GetString2088()
        {
            return StringTable.CachedStrings[2088] ?? StringTable.Decode(2088, -1, -1);
        }

        public static string GetString2089()
        {
            return StringTable.CachedStrings[2089] ?? StringTable.Decode(2089, -1, -1);
        }

        public static string GetString2090()
        {
            return StringTable.CachedStrings[2090] ?? StringTable.Decode(2090, -1, -1);
        }

        public static string GetString2091()
        {
            return StringTable.CachedStrings[2091] ?? StringTable.Decode(2091, -1, -1);
        }

        public static string GetString2092()
        {
            return StringTable.CachedStrings[2092] ?? StringTable.Decode(2092, -1, -1);
        }

        public static string GetString2093()
        {
            return StringTable.CachedStrings[2093] ?? StringTable.Decode(2093, -1, -1);
        }

        public static string GetString2094()
        {
            return StringTable.CachedStrings[2094] ?? StringTable.Decode(2094, -1, -1);
        }

        public static string GetString2095()
        {
            return StringTable.CachedStrings[2095] ?? StringTable.Decode(2095, -1, -1);
        }

        public static string GetString2096()
        {
            return StringTable.CachedStrings[2096] ?? StringTable.Decode(2096, -1, -1);
        }

        public static string GetString2097()
        {
            return StringTable.CachedStrings[2097] ?? StringTable.Decode(2097, -1, -1);
        }

        public static string GetString2098()
        {
            return StringTable.CachedStrings[2098] ?? StringTable.Decode(2098, -1, -1);
        }

        public static string GetString2099()
        {
            return StringTable.CachedStrings[2099] ?? StringTable.Decode(2099, -1, -1);
        }

        public static string GetString2100()
        {
            return StringTable.CachedStrings[2100] ?? StringTable.Decode(2100, -1, -1);
        }

        public static string GetString2101()
        {
            return StringTable.CachedStrings[2101] ?? StringTable.Decode(2101, -1, -1);
        }

        public static string GetString2102()
        {
            return StringTable.CachedStrings[2102] ?? StringTable.Decode(2102, -1, -1);
        }

        public static string GetString2103()
        {
            return StringTable.CachedStrings[2103] ?? StringTable.Decode(2103, -1, -1);
        }

        public static string GetString2104()
        {
            return StringTable.CachedStrings[2104] ?? StringTable.Decode(2104, -1, -1);
        }

        public static string GetString2105()
        {
            return StringTable.CachedStrings[2105] ?? StringTable.Decode(2105, -1, -1);
        }

        public static string GetString2106()
        {
            return StringTable.CachedStrings[2106] ?? StringTable.Decode(2106, -1, -1);
        }

        public static string GetString2107()
        {
            return StringTable.CachedStrings[2107] ?? StringTable.Decode(2107, -1, -1);
        }

        public static string GetString2108()
        {
            return StringTable.CachedStrings[2108] ?? StringTable.Decode(2108, -1, -1);
        }

        public static string GetString2109()
        {
            return StringTable.CachedStrings[2109] ?? StringTable.Decode(2109, -1, -1);
        }

        public static string GetString2110()
        {
            return StringTable.CachedStrings[2110] ?? StringTable.Decode(2110, -1, -1);
        }

        public static string GetString2111()
        {
            return StringTable.CachedStrings[2111] ?? StringTable.Decode(2111, -1, -1);
        }

        public static string GetString2112()
        {
            return StringTable.CachedStrings[2112] ?? StringTable.Decode(2112, -1, -1);
        }

        public static string GetString2113()
        {
            return StringTable.CachedStrings[2113] ?? StringTable.Decode(2113, -1, -1);
        }

        public static string GetString2114()
        {
            return StringTable.CachedStrings[2114] ?? StringTable.Decode(2114, -1, -1);
        }

        public static string GetString2115()
        {
            return StringTable.CachedStrings[2115] ?? StringTable.Decode(2115, -1, -1);
        }

        public static string GetString2116()
        {
            return StringTable.CachedStrings[2116] ?? StringTable.Decode(2116, -1, -1);
        }

        /// <summary>
        /// Slot 2117 ends that run; 2127 and 2171 are single slots after it.
        /// </summary>
        public static string GetString2117()
        {
            return StringTable.CachedStrings[2117] ?? StringTable.Decode(2117, -1, -1);
        }

        public static string GetString2127()
        {
            return StringTable.CachedStrings[2127] ?? StringTable.Decode(2127, -1, -1);
        }

        public static string GetString2171()
        {
            return StringTable.CachedStrings[2171] ?? StringTable.Decode(2171, -1, -1);
        }

        public static string GetString2311()
        {
            return StringTable.CachedStrings[2311] ?? StringTable.Decode(2311, -1, -1);
        }

        public static string GetString2432()
        {
            return StringTable.CachedStrings[2432] ?? StringTable.Decode(2432, -1, -1);
        }

        public static string GetString2443()
        {
            return StringTable.CachedStrings[2443] ?? StringTable.Decode(2443, -1, -1);
        }

        public static string GetString2454()
        {
            return StringTable.CachedStrings[2454] ?? StringTable.Decode(2454, -1, -1);
        }

        public static string GetString2462()
        {
            return StringTable.CachedStrings[2462] ?? StringTable.Decode(2462, -1, -1);
        }

        public static string GetString2464()
        {
            return StringTable.CachedStrings[2464] ?? StringTable.Decode(2464, -1, -1);
        }

        public static string GetString2471()
        {
            return StringTable.CachedStrings[2471] ?? StringTable.Decode(2471, -1, -1);
        }

        public static string GetString2474()
        {
            return StringTable.CachedStrings[2474] ?? StringTable.Decode(2474, -1, -1);
        }

        public static string GetString2477()
        {
            return StringTable.CachedStrings[2477] ?? StringTable.Decode(2477, -1, -1);
        }

        public static string GetString2490()
        {
            return StringTable.CachedStrings[2490] ?? StringTable.Decode(2490, -1, -1);
        }

        /// <summary>
        /// Slot 2499 opens an eleven-slot run up to 2509.
        /// </summary>
        public static string GetString2499()
        {
            return StringTable.CachedStrings[2499] ?? StringTable.Decode(2499, -1, -1);
        }

        public static string GetString2500()
        {
            return StringTable.CachedStrings[2500] ?? StringTable.Decode(2500, -1, -1);
        }

        public static string GetString2501()
        {
            return StringTable.CachedStrings[2501] ?? StringTable.Decode(2501, -1, -1);
        }

        public static string GetString2502()
        {
            return StringTable.CachedStrings[2502] ?? StringTable.Decode(2502, -1, -1);
        }

        public static string GetString2503()
        {
            return StringTable.CachedStrings[2503] ?? StringTable.Decode(2503, -1, -1);
        }

        public static string GetString2504()
        {
            return StringTable.CachedStrings[2504] ?? StringTable.Decode(2504, -1, -1);
        }

        public static string GetString2505()
        {
            return StringTable.CachedStrings[2505] ?? StringTable.Decode(2505, -1, -1);
        }

        public static string GetString2506()
        {
            return StringTable.CachedStrings[2506] ?? StringTable.Decode(2506, -1, -1);
        }

        public static string GetString2507()
        {
            return StringTable.CachedStrings[2507] ?? StringTable.Decode(2507, -1, -1);
        }

        public static string GetString2508()
        {
            return StringTable.CachedStrings[2508] ?? StringTable.Decode(2508, -1, -1);
        }

        public static string GetString2509()
        {
            return StringTable.CachedStrings[2509] ?? StringTable.Decode(2509, -1, -1);
        }

        public static string GetString2515()
        {
            return StringTable.CachedStrings[2515] ?? StringTable.Decode(2515, -1, -1);
        }

        public static string GetString2519()
        {
            return StringTable.CachedStrings[2519] ?? StringTable.Decode(2519, -1, -1);
        }

        public static string GetString2520()
        {
            return StringTable.CachedStrings[2520] ?? StringTable.Decode(2520, -1, -1);
        }

        public static string GetString2521()
        {
            return StringTable.CachedStrings[2521] ?? StringTable.Decode(2521, -1, -1);
        }

        public static string GetString2523()
        {
            return StringTable.CachedStrings[2523] ?? StringTable.Decode(2523, -1, -1);
        }

        public static string GetString2542()
        {
            return StringTable.CachedStrings[2542] ?? StringTable.Decode(2542, -1, -1);
        }

        public static string GetString2556()
        {
            return StringTable.CachedStrings[2556] ?? StringTable.Decode(2556, -1, -1);
        }

        public static string GetString2573()
        {
            return StringTable.CachedStrings[2573] ?? StringTable.Decode(2573, -1, -1);
        }

        /// <summary>
        /// Slot 2772 opens 2772 to 2807, 36 slots that end just below the length-checked range.
        /// </summary>
        public static string GetString2772()
        {
            return StringTable.CachedStrings[2772] ?? StringTable.Decode(2772, -1, -1);
        }

        public static string GetString2773()
        {
            return StringTable.CachedStrings[2773] ?? StringTable.Decode(2773, -1, -1);
        }

        public static string GetString2774()
        {
            return StringTable.CachedStrings[2774] ?? StringTable.Decode(2774, -1, -1);
        }

        public static string GetString2775()
        {
            return StringTable.CachedStrings[2775] ?? StringTable.Decode(2775, -1, -1);
        }

        public static string GetString2776()
        {
            return StringTable.CachedStrings[2776] ?? StringTable.Decode(2776, -1, -1);
        }

        public static string GetString2777()
        {
            return StringTable.CachedStrings[2777] ?? StringTable.Decode(2777, -1, -1);
        }

        public static string GetString2778()
        {
            return StringTable.CachedStrings[2778] ?? StringTable.Decode(2778, -1, -1);
        }

        public static string GetString2779()
        {
            return StringTable.CachedStrings[2779] ?? StringTable.Decode(2779, -1, -1);
        }

        public static string GetString2780()
        {
            return StringTable.CachedStrings[2780] ?? StringTable.Decode(2780, -1, -1);
        }

        public static string GetString2781()
        {
            return StringTable.CachedStrings[2781] ?? StringTable.Decode(2781, -1, -1);
        }

        public static string GetString2782()
        {
            return StringTable.CachedStrings[2782] ?? StringTable.Decode(2782, -1, -1);
        }

        public static string GetString2783()
        {
            return StringTable.CachedStrings[2783] ?? StringTable.Decode(2783, -1, -1);
        }

        public static string GetString2784()
        {
            return StringTable.CachedStrings[2784] ?? StringTable.Decode(2784, -1, -1);
        }

        public static string GetString2785()
        {
            return StringTable.CachedStrings[2785] ?? StringTable.Decode(2785, -1, -1);
        }

        public static string GetString2786()
        {
            return StringTable.CachedStrings[2786] ?? StringTable.Decode(2786, -1, -1);
        }

        public static string GetString2787()
        {
            return StringTable.CachedStrings[2787] ?? StringTable.Decode(2787, -1, -1);
        }

        public static string GetString2788()
        {
            return StringTable.CachedStrings[2788] ?? StringTable.Decode(2788, -1, -1);
        }

        public static string GetString2789()
        {
            return StringTable.CachedStrings[2789] ?? StringTable.Decode(2789, -1, -1);
        }

        public static string GetString2790()
        {
            return StringTable.CachedStrings[2790] ?? StringTable.Decode(2790, -1, -1);
        }

        public static string GetString2791()
        {
            return StringTable.CachedStrings[2791] ?? StringTable.Decode(2791, -1, -1);
        }

        public static string GetString2792()
        {
            return StringTable.CachedStrings[2792] ?? StringTable.Decode(2792, -1, -1);
        }

        public static string GetString2793()
        {
            return StringTable.CachedStrings[2793] ?? StringTable.Decode(2793, -1, -1);
        }

        public static string GetString2794()
        {
            return StringTable.CachedStrings[2794] ?? StringTable.Decode(2794, -1, -1);
        }

        public static string GetString2795()
        {
            return StringTable.CachedStrings[2795] ?? StringTable.Decode(2795, -1, -1);
        }

        public static string GetString2796()
        {
            return StringTable.CachedStrings[2796] ?? StringTable.Decode(2796, -1, -1);
        }

        public static string GetString2797()
        {
            return StringTable.CachedStrings[2797] ?? StringTable.Decode(2797, -1, -1);
        }

        public static string GetString2798()
        {
            return StringTable.CachedStrings[2798] ?? StringTable.Decode(2798, -1, -1);
        }

        public static string GetString2799()
        {
            return StringTable.CachedStrings[2799] ?? StringTable.Decode(2799, -1, -1);
        }

        public static string GetString2800()
        {
            return StringTable.CachedStrings[2800] ?? StringTable.Decode(2800, -1, -1);
        }

        public static string GetString2801()
        {
            return StringTable.CachedStrings[2801] ?? StringTable.Decode(2801, -1, -1);
        }

        public static string GetString2802()
        {
            return StringTable.CachedStrings[2802] ?? StringTable.Decode(2802, -1, -1);
        }

        public static string GetString2803()
        {
            return StringTable.CachedStrings[2803] ?? StringTable.Decode(2803, -1, -1);
        }

        public static string GetString2804()
        {
            return StringTable.CachedStrings[2804] ?? StringTable.Decode(2804, -1, -1);
        }

        public static string GetString2805()
        {
            return StringTable.CachedStrings[2805] ?? StringTable.Decode(2805, -1, -1);
        }

        public static string GetString2806()
        {
            return StringTable.CachedStrings[2806] ?? StringTable.Decode(2806, -1, -1);
        }

        /// <summary>
        /// Slot 2807, the last unchecked slot before 2808, where byte-length checks begin.
        /// </summary>
        public static string GetString2807()
        {
            return StringTable.CachedStrings[2807] ?? StringTable.Decode(2807, -1, -1);
        }

        /// <summary>
        /// Reads 3256; GoDefinition takes 3256 to 3259, directly before the Assistant groups at
        /// 3260.
        /// </summary>
        public static string GoDefinitionCommandDescription()
        {
            return StringTable.CachedStrings[3256] ?? StringTable.Decode(3256, -1, -1);
        }

        /// <summary>
        /// Slot 3257, GoDefinition's Id position.
        /// </summary>
        public static string GoDefinitionCommandId()
        {
            return StringTable.CachedStrings[3257] ?? StringTable.Decode(3257, -1, -1);
        }

        /// <summary>
        /// Slot 3258, GoDefinition's Shortcut position.
        /// </summary>
        public static string GoDefinitionCommandShortcut()
        {
            return StringTable.CachedStrings[3258] ?? StringTable.Decode(3258, -1, -1);
        }

        /// <summary>
        /// Slot 3259; the first Assistant slot follows at 3260.
        /// </summary>
        public static string GoDefinitionCommandText()
        {
            return StringTable.CachedStrings[3259] ?? StringTable.Decode(3259, -1, -1);
        }

        /// <summary>
        /// Reads 3139; GotoLine has Description, Shortcut and Text at 3139 to 3141 and no Id.
        /// </summary>
        public static string GotoLineCommandDescription()
        {
            return StringTable.CachedStrings[3139] ?? StringTable.Decode(3139, -1, -1);
        }

        /// <summary>
        /// Slot 3140, directly after GotoLine's Description.
        /// </summary>
        public static string GotoLineCommandShortcut()
        {
            return StringTable.CachedStrings[3140] ?? StringTable.Decode(3140, -1, -1);
        }

        /// <summary>
        /// Slot 3141; CommentLines begins at 3142.
        /// </summary>
        public static string GotoLineCommandText()
        {
            return StringTable.CachedStrings[3141] ?? StringTable.Decode(3141, -1, -1);
        }

        /// <summary>
        /// HelpLineK reads slot 3388 + K, so HelpLine01 reads 3389 and HelpLine30 reads 3418;
        /// adding a line in the middle shifts every later slot.
        /// </summary>
        public static string HelpLine01()
        {
            return StringTable.CachedStrings[3389] ?? StringTable.Decode(3389, -1, -1);
        }

        /// <summary>
        /// 3388 + 2 = 3390.
        /// </summary>
        public static string HelpLine02()
        {
            return StringTable.CachedStrings[3390] ?? StringTable.Decode(3390, -1, -1);
        }

        /// <summary>
        /// 3388 + 3 = 3391.
        /// </summary>
        public static string HelpLine03()
        {
            return StringTable.CachedStrings[3391] ?? StringTable.Decode(3391, -1, -1);
        }

        /// <summary>
        /// 3388 + 4 = 3392.
        /// </summary>
        public static string HelpLine04()
        {
            return StringTable.CachedStrings[3392] ?? StringTable.Decode(3392, -1, -1);
        }

        /// <summary>
        /// 3388 + 5 = 3393.
        /// </summary>
        public static string HelpLine05()
        {
            return StringTable.CachedStrings[3393] ?? StringTable.Decode(3393, -1, -1);
        }

        /// <summary>
        /// 3388 + 6 = 3394.
        /// </summary>
        public static string HelpLine06()
        {
            return StringTable.CachedStrings[3394] ?? StringTable.Decode(3394, -1, -1);
        }

        /// <summary>
        /// 3388 + 7 = 3395.
        /// </summary>
        public static string HelpLine07()
        {
            return StringTable.CachedStrings[3395] ?? StringTable.Decode(3395, -1, -1);
        }

        /// <summary>
        /// 3388 + 8 = 3396.
        /// </summary>
        public static string HelpLine08()
        {
            return StringTable.CachedStrings[3396] ?? StringTable.Decode(3396, -1, -1);
        }

        /// <summary>
        /// 3388 + 9 = 3397.
        /// </summary>
        public static string HelpLine09()
        {
            return StringTable.CachedStrings[3397] ?? StringTable.Decode(3397, -1, -1);
        }

        /// <summary>
        /// 3388 + 10 = 3398.
        /// </summary>
        public static string HelpLine10()
        {
            return StringTable.CachedStrings[3398] ?? StringTable.Decode(3398, -1, -1);
        }

        /// <summary>
        /// 3388 + 11 = 3399.
        /// </summary>
        public static string HelpLine11()
        {
            return StringTable.CachedStrings[3399] ?? StringTable.Decode(3399, -1, -1);
        }

        /// <summary>
        /// 3388 + 12 = 3400.
        /// </summary>
        public static string HelpLine12()
        {
            return StringTable.CachedStrings[3400] ?? StringTable.Decode(3400, -1, -1);
        }

        /// <summary>
        /// 3388 + 13 = 3401.
        /// </summary>
        public static string HelpLine13()
        {
            return StringTable.CachedStrings[3401] ?? StringTable.Decode(3401, -1, -1);
        }

        /// <summary>
        /// 3388 + 14 = 3402.
        /// </summary>
        public static string HelpLine14()
        {
            return StringTable.CachedStrings[3402] ?? StringTable.Decode(3402, -1, -1);
        }

        /// <summary>
        /// 3388 + 15 = 3403.
        /// </summary>
        public static string HelpLine15()
        {
            return StringTable.CachedStrings[3403] ?? StringTable.Decode(3403, -1, -1);
        }

        /// <summary>
        /// 3388 + 16 = 3404.
        /// </summary>
        public static string HelpLine16()
        {
            return StringTable.CachedStrings[3404] ?? StringTable.Decode(3404, -1, -1);
        }

        /// <summary>
        /// 3388 + 17 = 3405.
        /// </summary>
        public static string HelpLine17()
        {
            return StringTable.CachedStrings[3405] ?? StringTable.Decode(3405, -1, -1);
        }

        /// <summary>
        /// 3388 + 18 = 3406.
        /// </summary>
        public static string HelpLine18()
        {
            return StringTable.CachedStrings[3406] ?? StringTable.Decode(3406, -1, -1);
        }

        /// <summary>
        /// 3388 + 19 = 3407.
        /// </summary>
        public static string HelpLine19()
        {
            return StringTable.CachedStrings[3407] ?? StringTable.Decode(3407, -1, -1);
        }

        /// <summary>
        /// 3388 + 20 = 3408.
        /// </summary>
        public static string HelpLine20()
        {
            return StringTable.CachedStrings[3408] ?? StringTable.Decode(3408, -1, -1);
        }

        /// <summary>
        /// 3388 + 21 = 3409.
        /// </summary>
        public static string HelpLine21()
        {
            return StringTable.CachedStrings[3409] ?? StringTable.Decode(3409, -1, -1);
        }

        /// <summary>
        /// 3388 + 22 = 3410.
        /// </summary>
        public static string HelpLine22()
        {
            return StringTable.CachedStrings[3410] ?? StringTable.Decode(3410, -1, -1);
        }

        /// <summary>
        /// 3388 + 23 = 3411.
        /// </summary>
        public static string HelpLine23()
        {
            return StringTable.CachedStrings[3411] ?? StringTable.Decode(3411, -1, -1);
        }

        /// <summary>
        /// 3388 + 24 = 3412.
        /// </summary>
        public static string HelpLine24()
        {
            return StringTable.CachedStrings[3412] ?? StringTable.Decode(3412, -1, -1);
        }

        /// <summary>
        /// 3388 + 25 = 3413.
        /// </summary>
        public static string HelpLine25()
        {
            return StringTable.CachedStrings[3413] ?? StringTable.Decode(3413, -1, -1);
        }

        /// <summary>
        /// 3388 + 26 = 3414.
        /// </summary>
        public static string HelpLine26()
        {
            return StringTable.CachedStrings[3414] ?? StringTable.Decode(3414, -1, -1);
        }

        /// <summary>
        /// 3388 + 27 = 3415.
        /// </summary>
        public static string HelpLine27()
        {
            return StringTable.CachedStrings[3415] ?? StringTable.Decode(3415, -1, -1);
        }

        /// <summary>
        /// 3388 + 28 = 3416.
        /// </summary>
        public static string HelpLine28()
        {
            return StringTable.CachedStrings[3416] ?? StringTable.Decode(3416, -1, -1);
        }

        /// <summary>
        /// 3388 + 29 = 3417.
        /// </summary>
        public static string HelpLine29()
        {
            return StringTable.CachedStrings[3417] ?? StringTable.Decode(3417, -1, -1);
        }

        /// <summary>
        /// 3388 + 30 = 3418, the last help slot; DialogName follows at 3419.
        /// </summary>
        public static string HelpLine30()
        {
            return StringTable.CachedStrings[3418] ?? StringTable.Decode(3418, -1, -1);
        }

        /// <summary>
        /// Reads 2895, after ForeignKeyLabel at 2893 and VirtualKeyLabel at 2894.
        /// </summary>
        public static string IdColumnName()
        {
            return StringTable.CachedStrings[2895] ?? StringTable.Decode(2895, -1, -1);
        }

        /// <summary>
        /// Reads 3046, the fourth *Default slot.
        /// </summary>
        public static string IndentDefault()
        {
            return StringTable.CachedStrings[3046] ?? StringTable.Decode(3046, -1, -1);
        }

        /// <summary>
        /// Reads 3025; the indent texts run Tabs 3023, TwoSpaces 3024, FourSpaces 3025.
        /// </summary>
        public static string IndentFourSpaces()
        {
            return StringTable.CachedStrings[3025] ?? StringTable.Decode(3025, -1, -1);
        }

        /// <summary>
        /// Reads 3023, the first of the three indent slots.
        /// </summary>
        public static string IndentTabs()
        {
            return StringTable.CachedStrings[3023] ?? StringTable.Decode(3023, -1, -1);
        }

        /// <summary>
        /// Reads 3024, between IndentTabs and IndentFourSpaces.
        /// </summary>
        public static string IndentTwoSpaces()
        {
            return StringTable.CachedStrings[3024] ?? StringTable.Decode(3024, -1, -1);
        }

        /// <summary>
        /// Reads 3224; JoinLines has Description, Shortcut and Text at 3224 to 3226 and no Id.
        /// </summary>
        public static string JoinLinesCommandDescription()
        {
            return StringTable.CachedStrings[3224] ?? StringTable.Decode(3224, -1, -1);
        }

        /// <summary>
        /// Slot 3225, directly after JoinLines' Description.
        /// </summary>
        public static string JoinLinesCommandShortcut()
        {
            return StringTable.CachedStrings[3225] ?? StringTable.Decode(3225, -1, -1);
        }

        /// <summary>
        /// Slot 3226; MatchingBracket begins at 3227.
        /// </summary>
        public static string JoinLinesCommandText()
        {
            return StringTable.CachedStrings[3226] ?? StringTable.Decode(3226, -1, -1);
        }

        /// <summary>
        /// Reads 3047, the fifth *Default slot.
        /// </summary>
        public static string JoinOnOwnLineDefault()
        {
            return StringTable.CachedStrings[3047] ?? StringTable.Decode(3047, -1, -1);
        }

        /// <summary>
        /// Reads 3048, between JoinOnOwnLine at 3047 and CompactLists at 3049.
        /// </summary>
        public static string KeepBlankLinesDefault()
        {
            return StringTable.CachedStrings[3048] ?? StringTable.Decode(3048, -1, -1);
        }

        /// <summary>
        /// Reads 2896. The KeySuffix numbers skip 3, but their slots do not: 2, 4, 5 and 6 map to
        /// 2896, 2897, 2898 and 2899.
        /// </summary>
        public static string KeySuffix2()
        {
            return StringTable.CachedStrings[2896] ?? StringTable.Decode(2896, -1, -1);
        }

        /// <summary>
        /// KeySuffix4 reads 2897, only one above KeySuffix2.
        /// </summary>
        public static string KeySuffix4()
        {
            return StringTable.CachedStrings[2897] ?? StringTable.Decode(2897, -1, -1);
        }

        /// <summary>
        /// KeySuffix5 reads 2898.
        /// </summary>
        public static string KeySuffix5()
        {
            return StringTable.CachedStrings[2898] ?? StringTable.Decode(2898, -1, -1);
        }

        /// <summary>
        /// KeySuffix6 reads 2899; SharedKeyLabel follows at 2900.
        /// </summary>
        public static string KeySuffix6()
        {
            return StringTable.CachedStrings[2899] ?? StringTable.Decode(2899, -1, -1);
        }

        /// <summary>
        /// Reads 3043, the first *Default slot.
        /// </summary>
        public static string KeywordCaseDefault()
        {
            return StringTable.CachedStrings[3043] ?? StringTable.Decode(3043, -1, -1);
        }

        /// <summary>
        /// Reads 3021; CommaStartOfLine follows at 3022.
        /// </summary>
        public static string KeywordLowerCase()
        {
            return StringTable.CachedStrings[3021] ?? StringTable.Decode(3021, -1, -1);
        }

        /// <summary>
        /// Reads 3156; the keyword-lowercase group has only Description and Id, at 3156 and 3157.
        /// </summary>
        public static string KeywordLowercaseCommandDescription()
        {
            return StringTable.CachedStrings[3156] ?? StringTable.Decode(3156, -1, -1);
        }

        /// <summary>
        /// Slot 3157; BookmarkToggle begins at 3158.
        /// </summary>
        public static string KeywordLowercaseCommandId()
        {
            return StringTable.CachedStrings[3157] ?? StringTable.Decode(3157, -1, -1);
        }

        /// <summary>
        /// Reads 3153; the keyword-uppercase group has Description, Id and Text at 3153 to 3155.
        /// </summary>
        public static string KeywordUppercaseCommandDescription()
        {
            return StringTable.CachedStrings[3153] ?? StringTable.Decode(3153, -1, -1);
        }

        /// <summary>
        /// Slot 3154, the Id position.
        /// </summary>
        public static string KeywordUppercaseCommandId()
        {
            return StringTable.CachedStrings[3154] ?? StringTable.Decode(3154, -1, -1);
        }

        /// <summary>
        /// Slot 3155, directly before the keyword-lowercase Description at 3156.
        /// </summary>
        public static string KeywordUppercaseCommandText()
        {
            return StringTable.CachedStrings[3155] ?? StringTable.Decode(3155, -1, -1);
        }

        /// <summary>
        /// Reads slot 3437 and caches it after the first successful call.
        /// </summary>
        public static string LL()
        {
            return StringTable.CachedStrings[3437] ?? StringTable.Decode(3437, -1, -1);
        }

        /// <summary>
        /// Reads slot 3009; a missing line makes every call throw.
        /// </summary>
        public static string LW()
        {
            return StringTable.CachedStrings[3009] ?? StringTable.Decode(3009, -1, -1);
        }

        /// <summary>
        /// Each LoadStringN reads slot N, so this one reads 364. The numbers up to 727 skip many
        /// values, and the skipped numbers have no accessor here.
        /// </summary>
        public static string LoadString364()
        {
            return StringTable.CachedStrings[364] ?? StringTable.Decode(364, -1, -1);
        }

        /// <summary>
        /// Slot 365, consecutive with 364.
        /// </summary>
        public static string LoadString365()
        {
            return StringTable.CachedStrings[365] ?? StringTable.Decode(365, -1, -1);
        }

        /// <summary>
        /// Slot 369; 366 to 368 have no accessor here.
        /// </summary>
        public static string LoadString369()
        {
            return StringTable.CachedStrings[369] ?? StringTable.Decode(369, -1, -1);
        }

        /// <summary>
        /// Slot 372.
        /// </summary>
        public static string LoadString372()
        {
            return StringTable.CachedStrings[372] ?? StringTable.Decode(372, -1, -1);
        }

        public static string LoadString375()
        {
            return StringTable.CachedStrings[375] ?? StringTable.Decode(375, -1, -1);
        }

        public static string LoadString378()
        {
            return StringTable.CachedStrings[378] ?? StringTable.Decode(378, -1, -1);
        }

        /// <summary>
        /// Slot 381, then 383 to 387 follow with only 388 skipped before 389.
        /// </summary>
        public static string LoadString381()
        {
            return StringTable.CachedStrings[381] ?? StringTable.Decode(381, -1, -1);
        }

        public static string LoadString383()
        {
            return StringTable.CachedStrings[383] ?? StringTable.Decode(383, -1, -1);
        }

        public static string LoadString384()
        {
            return StringTable.CachedStrings[384] ?? StringTable.Decode(384, -1, -1);
        }

        public static string LoadString385()
        {
            return StringTable.CachedStrings[385] ?? StringTable.Decode(385, -1, -1);
        }

        public static string LoadString386()
        {
            return StringTable.CachedStrings[386] ?? StringTable.Decode(386, -1, -1);
        }

        public static string LoadString387()
        {
            return StringTable.CachedStrings[387] ?? StringTable.Decode(387, -1, -1);
        }

        public static string LoadString389()
        {
            return StringTable.CachedStrings[389] ?? StringTable.Decode(389, -1, -1);
        }

        public static string LoadString392()
        {
            return StringTable.CachedStrings[392] ?? StringTable.Decode(392, -1, -1);
        }

        public static string LoadString393()
        {
            return StringTable.CachedStrings[393] ?? StringTable.Decode(393, -1, -1);
        }

        public static string LoadString395()
        {
            return StringTable.CachedStrings[395] ?? StringTable.Decode(395, -1, -1);
        }

        public static string LoadString398()
        {
            return StringTable.CachedStrings[398] ?? StringTable.Decode(398, -1, -1);
        }

        public static string LoadString400()
        {
            return StringTable.CachedStrings[400] ?? StringTable.Decode(400, -1, -1);
        }

        public static string LoadString402()
        {
            return StringTable.CachedStrings[402] ?? StringTable.Decode(402, -1, -1);
        }

        public static string LoadString405()
        {
            return StringTable.CachedStrings[405] ?? StringTable.Decode(405, -1, -1);
        }

        public static string LoadString408()
        {
            return StringTable.CachedStrings[408] ?? StringTable.Decode(408, -1, -1);
        }

        public static string LoadString411()
        {
            return StringTable.CachedStrings[411] ?? StringTable.Decode(411, -1, -1);
        }

        public static string LoadString412()
        {
            return StringTable.CachedStrings[412] ?? StringTable.Decode(412, -1, -1);
        }

        public static string LoadString414()
        {
            return StringTable.CachedStrings[414] ?? StringTable.Decode(414, -1, -1);
        }

        public static string LoadString415()
        {
            return StringTable.CachedStrings[415] ?? StringTable.Decode(415, -1, -1);
        }

        public static string LoadString417()
        {
            return StringTable.CachedStrings[417] ?? StringTable.Decode(417, -1, -1);
        }

        public static string LoadString420()
        {
            return StringTable.CachedStrings[420] ?? StringTable.Decode(420, -1, -1);
        }

        public static string LoadString423()
        {
            return StringTable.CachedStrings[423] ?? StringTable.Decode(423, -1, -1);
        }

        public static string LoadString424()
        {
            return StringTable.CachedStrings[424] ?? StringTable.Decode(424, -1, -1);
        }

        public static string LoadString426()
        {
            return StringTable.CachedStrings[426] ?? StringTable.Decode(426, -1, -1);
        }

        public static string LoadString429()
        {
            return StringTable.CachedStrings[429] ?? StringTable.Decode(429, -1, -1);
        }

        public static string LoadString431()
        {
            return StringTable.CachedStrings[431] ?? StringTable.Decode(431, -1, -1);
        }

        public static string LoadString432()
        {
            return StringTable.CachedStrings[432] ?? StringTable.Decode(432, -1, -1);
        }

        public static string LoadString434()
        {
            return StringTable.CachedStrings[434] ?? StringTable.Decode(434, -1, -1);
        }

        public static string LoadString436()
        {
            return StringTable.CachedStrings[436] ?? StringTable.Decode(436, -1, -1);
        }

        public static string LoadString438()
        {
            return StringTable.CachedStrings[438] ?? StringTable.Decode(438, -1, -1);
        }

        public static string LoadString440()
        {
            return StringTable.CachedStrings[440] ?? StringTable.Decode(440, -1, -1);
        }

        public static string LoadString443()
        {
            return StringTable.CachedStrings[443] ?? StringTable.Decode(443, -1, -1);
        }

        public static string LoadString445()
        {
            return StringTable.CachedStrings[445] ?? StringTable.Decode(445, -1, -1);
        }

        public static string LoadString446()
        {
            return StringTable.CachedStrings[446] ?? StringTable.Decode(446, -1, -1);
        }

        public static string LoadString447()
        {
            return StringTable.CachedStrings[447] ?? StringTable.Decode(447, -1, -1);
        }

        /// <summary>
        /// Slot 448, inside the consecutive 445 to 449 stretch.
        /// </summary>
        public static string LoadString448()
        {
            return StringTable.CachedStrings[448] ?? StringTable.Decode(448, -1, -1);
        }

        public static string LoadString449()
        {
            return StringTable.CachedStrings[449] ?? StringTable.Decode(449, -1, -1);
        }

        public static string LoadString451()
        {
            return StringTable.CachedStrings[451] ?? StringTable.Decode(451, -1, -1);
        }

        public static string LoadString452()
        {
            return StringTable.CachedStrings[452] ?? StringTable.Decode(452, -1, -1);
        }

        public static string LoadString453()
        {
            return StringTable.CachedStrings[453] ?? StringTable.Decode(453, -1, -1);
        }

        public static string LoadString454()
        {
            return StringTable.CachedStrings[454] ?? StringTable.Decode(454, -1, -1);
        }

        public static string LoadString459()
        {
            return StringTable.CachedStrings[459] ?? StringTable.Decode(459, -1, -1);
        }

        public static string LoadString461()
        {
            return StringTable.CachedStrings[461] ?? StringTable.Decode(461, -1, -1);
        }

        public static string LoadString463()
        {
            return StringTable.CachedStrings[463] ?? StringTable.Decode(463, -1, -1);
        }

        public static string LoadString466()
        {
            return StringTable.CachedStrings[466] ?? StringTable.Decode(466, -1, -1);
        }

        public static string LoadString469()
        {
            return StringTable.CachedStrings[469] ?? StringTable.Decode(469, -1, -1);
        }

        /// <summary>
        /// Slot 472; the next LoadString number is 481.
        /// </summary>
        public static string LoadString472()
        {
            return StringTable.CachedStrings[472] ?? StringTable.Decode(472, -1, -1);
        }

        public static string LoadString481()
        {
            return StringTable.CachedStrings[481] ?? StringTable.Decode(481, -1, -1);
        }

        public static string LoadString483()
        {
            return StringTable.CachedStrings[483] ?? StringTable.Decode(483, -1, -1);
        }

        public static string LoadString484()
        {
            return StringTable.CachedStrings[484] ?? StringTable.Decode(484, -1, -1);
        }

        public static string LoadString485()
        {
            return StringTable.CachedStrings[485] ?? StringTable.Decode(485, -1, -1);
        }

        public static string LoadString486()
        {
            return StringTable.CachedStrings[486] ?? StringTable.Decode(486, -1, -1);
        }

        public static string LoadString489()
        {
            return StringTable.CachedStrings[489] ?? StringTable.Decode(489, -1, -1);
        }

        public static string LoadString490()
        {
            return StringTable.CachedStrings[490] ?? StringTable.Decode(490, -1, -1);
        }

        public static string LoadString492()
        {
            return StringTable.CachedStrings[492] ?? StringTable.Decode(492, -1, -1);
        }

        public static string LoadString495()
        {
            return StringTable.CachedStrings[495] ?? StringTable.Decode(495, -1, -1);
        }

        public static string LoadString498()
        {
            return StringTable.CachedStrings[498] ?? StringTable.Decode(498, -1, -1);
        }

        public static string LoadString501()
        {
            return StringTable.CachedStrings[501] ?? StringTable.Decode(501, -1, -1);
        }

        public static string LoadString503()
        {
            return StringTable.CachedStrings[503] ?? StringTable.Decode(503, -1, -1);
        }

        public static string LoadString504()
        {
            return StringTable.CachedStrings[504] ?? StringTable.Decode(504, -1, -1);
        }

        /// <summary>
        /// Slot 505, in the consecutive 503 to 508 stretch.
        /// </summary>
        public static string LoadString505()
        {
            return StringTable.CachedStrings[505] ?? StringTable.Decode(505, -1, -1);
        }

        public static string LoadString506()
        {
            return StringTable.CachedStrings[506] ?? StringTable.Decode(506, -1, -1);
        }

        public static string LoadString507()
        {
            return StringTable.CachedStrings[507] ?? StringTable.Decode(507, -1, -1);
        }

        public static string LoadString508()
        {
            return StringTable.CachedStrings[508] ?? StringTable.Decode(508, -1, -1);
        }

        public static string LoadString510()
        {
            return StringTable.CachedStrings[510] ?? StringTable.Decode(510, -1, -1);
        }

        public static string LoadString512()
        {
            return StringTable.CachedStrings[512] ?? StringTable.Decode(512, -1, -1);
        }

        public static string LoadString513()
        {
            return StringTable.CachedStrings[513] ?? StringTable.Decode(513, -1, -1);
        }

        public static string LoadString514()
        {
            return StringTable.CachedStrings[514] ?? StringTable.Decode(514, -1, -1);
        }

        public static string LoadString516()
        {
            return StringTable.CachedStrings[516] ?? StringTable.Decode(516, -1, -1);
        }

        public static string LoadString518()
        {
            return StringTable.CachedStrings[518] ?? StringTable.Decode(518, -1, -1);
        }

        public static string LoadString519()
        {
            return StringTable.CachedStrings[519] ?? StringTable.Decode(519, -1, -1);
        }

        public static string LoadString520()
        {
            return StringTable.CachedStrings[520] ?? StringTable.Decode(520, -1, -1);
        }

        /// <summary>
        /// Slot 521, in the consecutive 518 to 522 stretch.
        /// </summary>
        public static string LoadString521()
        {
            return StringTable.CachedStrings[521] ?? StringTable.Decode(521, -1, -1);
        }

        public static string LoadString522()
        {
            return StringTable.CachedStrings[522] ?? StringTable.Decode(522, -1, -1);
        }

        public static string LoadString524()
        {
            return StringTable.CachedStrings[524] ?? StringTable.Decode(524, -1, -1);
        }

        public static string LoadString526()
        {
            return StringTable.CachedStrings[526] ?? StringTable.Decode(526, -1, -1);
        }

        public static string LoadString528()
        {
            return StringTable.CachedStrings[528] ?? StringTable.Decode(528, -1, -1);
        }

        public static string LoadString530()
        {
            return StringTable.CachedStrings[530] ?? StringTable.Decode(530, -1, -1);
        }

        public static string LoadString532()
        {
            return StringTable.CachedStrings[532] ?? StringTable.Decode(532, -1, -1);
        }

        public static string LoadString534()
        {
            return StringTable.CachedStrings[534] ?? StringTable.Decode(534, -1, -1);
        }

        public static string LoadString535()
        {
            return StringTable.CachedStrings[535] ?? StringTable.Decode(535, -1, -1);
        }

        public static string LoadString537()
        {
            return StringTable.CachedStrings[537] ?? StringTable.Decode(537, -1, -1);
        }

        public static string LoadString540()
        {
            return StringTable.CachedStrings[540] ?? StringTable.Decode(540, -1, -1);
        }

        public static string LoadString541()
        {
            return StringTable.CachedStrings[541] ?? StringTable.Decode(541, -1, -1);
        }

        public static string LoadString543()
        {
            return StringTable.CachedStrings[543] ?? StringTable.Decode(543, -1, -1);
        }

        public static string LoadString546()
        {
            return StringTable.CachedStrings[546] ?? StringTable.Decode(546, -1, -1);
        }

        public static string LoadString548()
        {
            return StringTable.CachedStrings[548] ?? StringTable.Decode(548, -1, -1);
        }

        public static string LoadString551()
        {
            return StringTable.CachedStrings[551] ?? StringTable.Decode(551, -1, -1);
        }

        public static string LoadString554()
        {
            return StringTable.CachedStrings[554] ?? StringTable.Decode(554, -1, -1);
        }

        public static string LoadString557()
        {
            return StringTable.CachedStrings[557] ?? StringTable.Decode(557, -1, -1);
        }

        public static string LoadString560()
        {
            return StringTable.CachedStrings[560] ?? StringTable.Decode(560, -1, -1);
        }

        public static string LoadString563()
        {
            return StringTable.CachedStrings[563] ?? StringTable.Decode(563, -1, -1);
        }

        public static string LoadString564()
        {
            return StringTable.CachedStrings[564] ?? StringTable.Decode(564, -1, -1);
        }

        public static string LoadString566()
        {
            return StringTable.CachedStrings[566] ?? StringTable.Decode(566, -1, -1);
        }

        public static string LoadString567()
        {
            return StringTable.CachedStrings[567] ?? StringTable.Decode(567, -1, -1);
        }

        /// <summary>
        /// Slot 568, within 566 to 571, the longest consecutive LoadString stretch.
        /// </summary>
        public static string LoadString568()
        {
            return StringTable.CachedStrings[568] ?? StringTable.Decode(568, -1, -1);
        }

        public static string LoadString569()
        {
            return StringTable.CachedStrings[569] ?? StringTable.Decode(569, -1, -1);
        }

        public static string LoadString570()
        {
            return StringTable.CachedStrings[570] ?? StringTable.Decode(570, -1, -1);
        }

        public static string LoadString571()
        {
            return StringTable.CachedStrings[571] ?? StringTable.Decode(571, -1, -1);
        }

        /// <summary>
        /// Slot 581, alone between 571 and 599.
        /// </summary>
        public static string LoadString581()
        {
            return StringTable.CachedStrings[581] ?? StringTable.Decode(581, -1, -1);
        }

        public static string LoadString599()
        {
            return StringTable.CachedStrings[599] ?? StringTable.Decode(599, -1, -1);
        }

        public static string LoadString603()
        {
            return StringTable.CachedStrings[603] ?? StringTable.Decode(603, -1, -1);
        }

        public static string LoadString604()
        {
            return StringTable.CachedStrings[604] ?? StringTable.Decode(604, -1, -1);
        }

        public static string LoadString607()
        {
            return StringTable.CachedStrings[607] ?? StringTable.Decode(607, -1, -1);
        }

        public static string LoadString608()
        {
            return StringTable.CachedStrings[608] ?? StringTable.Decode(608, -1, -1);
        }

        public static string LoadString609()
        {
            return StringTable.CachedStrings[609] ?? StringTable.Decode(609, -1, -1);
        }

        /// <summary>
        /// Slot 610, in the consecutive 607 to 611 stretch.
        /// </summary>
        public static string LoadString610()
        {
            return StringTable.CachedStrings[610] ?? StringTable.Decode(610, -1, -1);
        }

        public static string LoadString611()
        {
            return StringTable.CachedStrings[611] ?? StringTable.Decode(611, -1, -1);
        }

        public static string LoadString616()
        {
            return StringTable.CachedStrings[616] ?? StringTable.Decode(616, -1, -1);
        }

        public static string LoadString617()
        {
            return StringTable.CachedStrings[617] ?? StringTable.Decode(617, -1, -1);
        }

        public static string LoadString619()
        {
            return StringTable.CachedStrings[619] ?? StringTable.Decode(619, -1, -1);
        }

        public static string LoadString620()
        {
            return StringTable.CachedStrings[620] ?? StringTable.Decode(620, -1, -1);
        }

        /// <summary>
        /// Slot 636, the start of 636 to 639.
        /// </summary>
        public static string LoadString636()
        {
            return StringTable.CachedStrings[636] ?? StringTable.Decode(636, -1, -1);
        }

        public static string LoadString637()
        {
            return StringTable.CachedStrings[637] ?? StringTable.Decode(637, -1, -1);
        }

        public static string LoadString638()
        {
            return StringTable.CachedStrings[638] ?? StringTable.Decode(638, -1, -1);
        }

        public static string LoadString639()
        {
            return StringTable.CachedStrings[639] ?? StringTable.Decode(639, -1, -1);
        }

        public static string LoadString642()
        {
            return StringTable.CachedStrings[642] ?? StringTable.Decode(642, -1, -1);
        }

        public static string LoadString643()
        {
            return StringTable.CachedStrings[643] ?? StringTable.Decode(643, -1, -1);
        }

        public static string LoadString656()
        {
            return StringTable.CachedStrings[656] ?? StringTable.Decode(656, -1, -1);
        }

        public static string LoadString657()
        {
            return StringTable.CachedStrings[657] ?? StringTable.Decode(657, -1, -1);
        }

        public static string LoadString659()
        {
            return StringTable.CachedStrings[659] ?? StringTable.Decode(659, -1, -1);
        }

        public static string LoadString661()
        {
            return StringTable.CachedStrings[661] ?? StringTable.Decode(661, -1, -1);
        }

        public static string LoadString663()
        {
            return StringTable.CachedStrings[663] ?? StringTable.Decode(663, -1, -1);
        }

        public static string LoadString665()
        {
            return StringTable.CachedStrings[665] ?? StringTable.Decode(665, -1, -1);
        }

        public static string LoadString666()
        {
            return StringTable.CachedStrings[666] ?? StringTable.Decode(666, -1, -1);
        }

        /// <summary>
        /// Slot 667, within 665 to 672, eight consecutive slots.
        /// </summary>
        public static string LoadString667()
        {
            return StringTable.CachedStrings[667] ?? StringTable.Decode(667, -1, -1);
        }

        public static string LoadString668()
        {
            return StringTable.CachedStrings[668] ?? StringTable.Decode(668, -1, -1);
        }

        public static string LoadString669()
        {
            return StringTable.CachedStrings[669] ?? StringTable.Decode(669, -1, -1);
        }

        public static string LoadString670()
        {
            return StringTable.CachedStrings[670] ?? StringTable.Decode(670, -1, -1);
        }

        public static string LoadString671()
        {
            return StringTable.CachedStrings[671] ?? StringTable.Decode(671, -1, -1);
        }

        public static string LoadString672()
        {
            return StringTable.CachedStrings[672] ?? StringTable.Decode(672, -1, -1);
        }

        public static string LoadString679()
        {
            return StringTable.CachedStrings[679] ?? StringTable.Decode(679, -1, -1);
        }

        public static string LoadString682()
        {
            return StringTable.CachedStrings[682] ?? StringTable.Decode(682, -1, -1);
        }

        public static string LoadString689()
        {
            return StringTable.CachedStrings[689] ?? StringTable.Decode(689, -1, -1);
        }

        public static string LoadString695()
        {
            return StringTable.CachedStrings[695] ?? StringTable.Decode(695, -1, -1);
        }

        public static string LoadString706()
        {
            return StringTable.CachedStrings[706] ?? StringTable.Decode(706, -1, -1);
        }

        public static string LoadString708()
        {
            return StringTable.CachedStrings[708] ?? StringTable.Decode(708, -1, -1);
        }

        public static string LoadString710()
        {
            return StringTable.CachedStrings[710] ?? StringTable.Decode(710, -1, -1);
        }

        public static string LoadString721()
        {
            return StringTable.CachedStrings[721] ?? StringTable.Decode(721, -1, -1);
        }

        public static string LoadString722()
        {
            return StringTable.CachedStrings[722] ?? StringTable.Decode(722, -1, -1);
        }

        /// <summary>
        /// Slot 727, the highest LoadString slot.
        /// </summary>
        public static string LoadString727()
        {
            return StringTable.CachedStrings[727] ?? StringTable.Decode(727, -1, -1);
        }

        /// <summary>
        /// Reads 3151; lowercase has Description and Shortcut at 3151 and 3152, with no Text
        /// accessor here.
        /// </summary>
        public static string LowercaseCommandDescription()
        {
            return StringTable.CachedStrings[3151] ?? StringTable.Decode(3151, -1, -1);
        }

        /// <summary>
        /// Slot 3152; the keyword-uppercase group begins at 3153.
        /// </summary>
        public static string LowercaseCommandShortcut()
        {
            return StringTable.CachedStrings[3152] ?? StringTable.Decode(3152, -1, -1);
        }

        /// <summary>
        /// Reads slot 3314, between the accessors for 3313 and 3315.
        /// </summary>
        public static string MU()
        {
            return StringTable.CachedStrings[3314] ?? StringTable.Decode(3314, -1, -1);
        }

        /// <summary>
        /// Reads 3420, right after DialogName at 3419 and before the word-boundary slots at 3421
        /// and 3422.
        /// </summary>
        public static string MatchRangeSeparator()
        {
            return StringTable.CachedStrings[3420] ?? StringTable.Decode(3420, -1, -1);
        }

        /// <summary>
        /// Reads 3227; MatchingBracket takes 3227 to 3230.
        /// </summary>
        public static string MatchingBracketCommandDescription()
        {
            return StringTable.CachedStrings[3227] ?? StringTable.Decode(3227, -1, -1);
        }

        /// <summary>
        /// Slot 3228, the Id position.
        /// </summary>
        public static string MatchingBracketCommandId()
        {
            return StringTable.CachedStrings[3228] ?? StringTable.Decode(3228, -1, -1);
        }

        /// <summary>
        /// Slot 3229, the Shortcut position.
        /// </summary>
        public static string MatchingBracketCommandShortcut()
        {
            return StringTable.CachedStrings[3229] ?? StringTable.Decode(3229, -1, -1);
        }

        /// <summary>
        /// Slot 3230; FormatSql follows at 3231.
        /// </summary>
        public static string MatchingBracketCommandText()
        {
            return StringTable.CachedStrings[3230] ?? StringTable.Decode(3230, -1, -1);
        }

        /// <summary>
        /// Reads slot 3332, cached after the first successful call.
        /// </summary>
        public static string Mb()
        {
            return StringTable.CachedStrings[3332] ?? StringTable.Decode(3332, -1, -1);
        }

        /// <summary>
        /// Reads 3220; MoveLineDown takes 3220 to 3223, after MoveLineUp at 3216 to 3219.
        /// </summary>
        public static string MoveLineDownCommandDescription()
        {
            return StringTable.CachedStrings[3220] ?? StringTable.Decode(3220, -1, -1);
        }

        /// <summary>
        /// Slot 3221, MoveLineDown's Id position.
        /// </summary>
        public static string MoveLineDownCommandId()
        {
            return StringTable.CachedStrings[3221] ?? StringTable.Decode(3221, -1, -1);
        }

        /// <summary>
        /// Slot 3222, MoveLineDown's Shortcut position.
        /// </summary>
        public static string MoveLineDownCommandShortcut()
        {
            return StringTable.CachedStrings[3222] ?? StringTable.Decode(3222, -1, -1);
        }

        /// <summary>
        /// Slot 3223; JoinLines begins at 3224.
        /// </summary>
        public static string MoveLineDownCommandText()
        {
            return StringTable.CachedStrings[3223] ?? StringTable.Decode(3223, -1, -1);
        }

        /// <summary>
        /// Reads 3216, MoveLineUp's Description, right after DeleteLine ends at 3215.
        /// </summary>
        public static string MoveLineUpCommandDescription()
        {
            return StringTable.CachedStrings[3216] ?? StringTable.Decode(3216, -1, -1);
        }

        /// <summary>
        /// Slot 3217, MoveLineUp's Id position.
        /// </summary>
        public static string MoveLineUpCommandId()
        {
            return StringTable.CachedStrings[3217] ?? StringTable.Decode(3217, -1, -1);
        }

        /// <summary>
        /// Slot 3218; it is cached once loaded.
        /// </summary>
        public static string MoveLineUpCommandShortcut()
        {
            return StringTable.CachedStrings[3218] ?? StringTable.Decode(3218, -1, -1);
        }

        /// <summary>
        /// Slot 3219, the last before MoveLineDown.
        /// </summary>
        public static string MoveLineUpCommandText()
        {
            return StringTable.CachedStrings[3219] ?? StringTable.Decode(3219, -1, -1);
        }

        /// <summary>
        /// Reads slot 3365; a missing line throws on every call.
        /// </summary>
        public static string Na()
        {
            return StringTable.CachedStrings[3365] ?? StringTable.Decode(3365, -1, -1);
        }

        /// <summary>
        /// Reads 3091, after QueryTextMissing at 3090.
        /// </summary>
        public static string NoConnectionToOpen()
        {
            return StringTable.CachedStrings[3091] ?? StringTable.Decode(3091, -1, -1);
        }

        /// <summary>
        /// Reads 3116, after CreateFileName at 3115 and before SampleRowsLabel at 3117.
        /// </summary>
        public static string NoConnectionToRun()
        {
            return StringTable.CachedStrings[3116] ?? StringTable.Decode(3116, -1, -1);
        }

        /// <summary>
        /// Reads 3105, after ReadLastError's three slots at 3102 to 3104.
        /// </summary>
        public static string NoLastError()
        {
            return StringTable.CachedStrings[3105] ?? StringTable.Decode(3105, -1, -1);
        }

        /// <summary>
        /// Reads 3081, after ProposalReasonKey at 3080.
        /// </summary>
        public static string NoRangeCaptured()
        {
            return StringTable.CachedStrings[3081] ?? StringTable.Decode(3081, -1, -1);
        }

        /// <summary>
        /// Reads 3109, after ReadRunSummary's slots at 3106 to 3108.
        /// </summary>
        public static string NoRunSummary()
        {
            return StringTable.CachedStrings[3109] ?? StringTable.Decode(3109, -1, -1);
        }

        /// <summary>
        /// Reads 3275; OpenNotes has Description, Shortcut and Text at 3275 to 3277 and no Id.
        /// </summary>
        public static string OpenNotesCommandDescription()
        {
            return StringTable.CachedStrings[3275] ?? StringTable.Decode(3275, -1, -1);
        }

        /// <summary>
        /// Slot 3276, directly after OpenNotes' Description.
        /// </summary>
        public static string OpenNotesCommandShortcut()
        {
            return StringTable.CachedStrings[3276] ?? StringTable.Decode(3276, -1, -1);
        }

        /// <summary>
        /// Slot 3277; the next slot, 3278, is read by yA.
        /// </summary>
        public static string OpenNotesCommandText()
        {
            return StringTable.CachedStrings[3277] ?? StringTable.Decode(3277, -1, -1);
        }

        /// <summary>
        /// Reads 3088. OpenQuery's slots run Name 3086, Example 3087, Description 3088, Schema
        /// 3089, not in name order.
        /// </summary>
        public static string OpenQueryDescription()
        {
            return StringTable.CachedStrings[3088] ?? StringTable.Decode(3088, -1, -1);
        }

        /// <summary>
        /// Reads 3087, between the Name and Description slots.
        /// </summary>
        public static string OpenQueryExample()
        {
            return StringTable.CachedStrings[3087] ?? StringTable.Decode(3087, -1, -1);
        }

        /// <summary>
        /// Reads 3086, the first OpenQuery slot.
        /// </summary>
        public static string OpenQueryName()
        {
            return StringTable.CachedStrings[3086] ?? StringTable.Decode(3086, -1, -1);
        }

        /// <summary>
        /// Reads 3089; QueryTextMissing follows at 3090.
        /// </summary>
        public static string OpenQuerySchema()
        {
            return StringTable.CachedStrings[3089] ?? StringTable.Decode(3089, -1, -1);
        }

        /// <summary>
        /// Reads 3436, after DocumentPanelName at 3435.
        /// </summary>
        public static string PanelName()
        {
            return StringTable.CachedStrings[3436] ?? StringTable.Decode(3436, -1, -1);
        }

        /// <summary>
        /// Reads 2901. SingularEndingA at 2902 sits between the A and B plural slots, so B to D are
        /// 2903 to 2905.
        /// </summary>
        public static string PluralEndingA()
        {
            return StringTable.CachedStrings[2901] ?? StringTable.Decode(2901, -1, -1);
        }

        /// <summary>
        /// Reads 2903, one past SingularEndingA.
        /// </summary>
        public static string PluralEndingB()
        {
            return StringTable.CachedStrings[2903] ?? StringTable.Decode(2903, -1, -1);
        }

        /// <summary>
        /// Reads 2904.
        /// </summary>
        public static string PluralEndingC()
        {
            return StringTable.CachedStrings[2904] ?? StringTable.Decode(2904, -1, -1);
        }

        /// <summary>
        /// Reads 2905; EqualityOperator follows at 2906.
        /// </summary>
        public static string PluralEndingD()
        {
            return StringTable.CachedStrings[2905] ?? StringTable.Decode(2905, -1, -1);
        }

        /// <summary>
        /// Reads 3080, after ProposalTextMissing at 3079.
        /// </summary>
        public static string ProposalReasonKey()
        {
            return StringTable.CachedStrings[3080] ?? StringTable.Decode(3080, -1, -1);
        }

        /// <summary>
        /// Reads 3084, which comes before ProposalShownStart's 3085 in slot order.
        /// </summary>
        public static string ProposalShownEnd()
        {
            return StringTable.CachedStrings[3084] ?? StringTable.Decode(3084, -1, -1);
        }

        /// <summary>
        /// Reads 3085; OpenQueryName follows at 3086.
        /// </summary>
        public static string ProposalShownStart()
        {
            return StringTable.CachedStrings[3085] ?? StringTable.Decode(3085, -1, -1);
        }

        /// <summary>
        /// Reads 3079, after ProposeEdit's four slots at 3075 to 3078.
        /// </summary>
        public static string ProposalTextMissing()
        {
            return StringTable.CachedStrings[3079] ?? StringTable.Decode(3079, -1, -1);
        }

        /// <summary>
        /// Reads 3077. ProposeEdit runs Name 3075, Example 3076, Description 3077, Schema 3078, the
        /// same layout as OpenQuery.
        /// </summary>
        public static string ProposeEditDescription()
        {
            return StringTable.CachedStrings[3077] ?? StringTable.Decode(3077, -1, -1);
        }

        /// <summary>
        /// Reads 3076, between the Name and Description slots.
        /// </summary>
        public static string ProposeEditExample()
        {
            return StringTable.CachedStrings[3076] ?? StringTable.Decode(3076, -1, -1);
        }

        /// <summary>
        /// Reads 3075, right after ReplaceTo2 at 3074.
        /// </summary>
        public static string ProposeEditName()
        {
            return StringTable.CachedStrings[3075] ?? StringTable.Decode(3075, -1, -1);
        }

        /// <summary>
        /// Reads 3078, the last ProposeEdit slot.
        /// </summary>
        public static string ProposeEditSchema()
        {
            return StringTable.CachedStrings[3078] ?? StringTable.Decode(3078, -1, -1);
        }

        /// <summary>
        /// Reads 3242; QueryHelp takes 3242 to 3245.
        /// </summary>
        public static string QueryHelpCommandDescription()
        {
            return StringTable.CachedStrings[3242] ?? StringTable.Decode(3242, -1, -1);
        }

        /// <summary>
        /// Slot 3243, QueryHelp's Id position.
        /// </summary>
        public static string QueryHelpCommandId()
        {
            return StringTable.CachedStrings[3243] ?? StringTable.Decode(3243, -1, -1);
        }

        /// <summary>
        /// Slot 3244, QueryHelp's Shortcut position.
        /// </summary>
        public static string QueryHelpCommandShortcut()
        {
            return StringTable.CachedStrings[3244] ?? StringTable.Decode(3244, -1, -1);
        }

        /// <summary>
        /// Slot 3245; SnippetInsert starts at 3246.
        /// </summary>
        public static string QueryHelpCommandText()
        {
            return StringTable.CachedStrings[3245] ?? StringTable.Decode(3245, -1, -1);
        }

        /// <summary>
        /// Reads 3093, right after DocumentNotOpened at 3092.
        /// </summary>
        public static string QueryOpenedOn()
        {
            return StringTable.CachedStrings[3093] ?? StringTable.Decode(3093, -1, -1);
        }

        /// <summary>
        /// Reads 3094; ReadScriptName follows at 3095.
        /// </summary>
        public static string QueryOpenedStart()
        {
            return StringTable.CachedStrings[3094] ?? StringTable.Decode(3094, -1, -1);
        }

        /// <summary>
        /// Reads 3090, after OpenQuery's slots that end at 3089.
        /// </summary>
        public static string QueryTextMissing()
        {
            return StringTable.CachedStrings[3090] ?? StringTable.Decode(3090, -1, -1);
        }

        /// <summary>
        /// Reads slot 3470; Rx reads the next one, 3471.
        /// </summary>
        public static string RY()
        {
            return StringTable.CachedStrings[3470] ?? StringTable.Decode(3470, -1, -1);
        }

        /// <summary>
        /// Reads 3104. ReadLastError runs Name 3102, Example 3103, Description 3104.
        /// </summary>
        public static string ReadLastErrorDescription()
        {
            return StringTable.CachedStrings[3104] ?? StringTable.Decode(3104, -1, -1);
        }

        /// <summary>
        /// Reads 3103, the middle ReadLastError slot.
        /// </summary>
        public static string ReadLastErrorExample()
        {
            return StringTable.CachedStrings[3103] ?? StringTable.Decode(3103, -1, -1);
        }

        /// <summary>
        /// Reads 3102, the first ReadLastError slot.
        /// </summary>
        public static string ReadLastErrorName()
        {
            return StringTable.CachedStrings[3102] ?? StringTable.Decode(3102, -1, -1);
        }

        /// <summary>
        /// Reads 3108. ReadRunSummary runs Name 3106, Example 3107, Description 3108.
        /// </summary>
        public static string ReadRunSummaryDescription()
        {
            return StringTable.CachedStrings[3108] ?? StringTable.Decode(3108, -1, -1);
        }

        /// <summary>
        /// Reads 3107, the middle ReadRunSummary slot.
        /// </summary>
        public static string ReadRunSummaryExample()
        {
            return StringTable.CachedStrings[3107] ?? StringTable.Decode(3107, -1, -1);
        }

        /// <summary>
        /// Reads 3106, right after NoLastError at 3105.
        /// </summary>
        public static string ReadRunSummaryName()
        {
            return StringTable.CachedStrings[3106] ?? StringTable.Decode(3106, -1, -1);
        }

        /// <summary>
        /// Reads 3097; ReadScript has four slots, Name 3095, Example 3096, Description 3097,
        /// DescriptionEnd 3098.
        /// </summary>
        public static string ReadScriptDescription()
        {
            return StringTable.CachedStrings[3097] ?? StringTable.Decode(3097, -1, -1);
        }

        /// <summary>
        /// Reads 3098, directly after the Description slot.
        /// </summary>
        public static string ReadScriptDescriptionEnd()
        {
            return StringTable.CachedStrings[3098] ?? StringTable.Decode(3098, -1, -1);
        }

        /// <summary>
        /// Reads 3096, between the Name and Description slots.
        /// </summary>
        public static string ReadScriptExample()
        {
            return StringTable.CachedStrings[3096] ?? StringTable.Decode(3096, -1, -1);
        }

        /// <summary>
        /// Reads 3095, right after QueryOpenedStart at 3094.
        /// </summary>
        public static string ReadScriptName()
        {
            return StringTable.CachedStrings[3095] ?? StringTable.Decode(3095, -1, -1);
        }

        /// <summary>
        /// Reads 3101; ReadSelection runs Name 3099, Example 3100, Description 3101.
        /// </summary>
        public static string ReadSelectionDescription()
        {
            return StringTable.CachedStrings[3101] ?? StringTable.Decode(3101, -1, -1);
        }

        /// <summary>
        /// Reads 3100, the middle ReadSelection slot.
        /// </summary>
        public static string ReadSelectionExample()
        {
            return StringTable.CachedStrings[3100] ?? StringTable.Decode(3100, -1, -1);
        }

        /// <summary>
        /// Reads 3099, after ReadScript's last slot at 3098.
        /// </summary>
        public static string ReadSelectionName()
        {
            return StringTable.CachedStrings[3099] ?? StringTable.Decode(3099, -1, -1);
        }

        /// <summary>
        /// Reads 3071. The replace slots alternate From and To: From1 3071, To1 3072, From2 3073,
        /// To2 3074.
        /// </summary>
        public static string ReplaceFrom1()
        {
            return StringTable.CachedStrings[3071] ?? StringTable.Decode(3071, -1, -1);
        }

        /// <summary>
        /// Reads 3073, after ReplaceTo1's 3072.
        /// </summary>
        public static string ReplaceFrom2()
        {
            return StringTable.CachedStrings[3073] ?? StringTable.Decode(3073, -1, -1);
        }

        /// <summary>
        /// Reads 3424, after SearchTimedOutMessage at 3423 and before FoldEndMarker at 3425.
        /// </summary>
        public static string ReplaceTimedOutMessage()
        {
            return StringTable.CachedStrings[3424] ?? StringTable.Decode(3424, -1, -1);
        }

        /// <summary>
        /// Reads 3072, between ReplaceFrom1 and ReplaceFrom2.
        /// </summary>
        public static string ReplaceTo1()
        {
            return StringTable.CachedStrings[3072] ?? StringTable.Decode(3072, -1, -1);
        }

        /// <summary>
        /// Reads 3074; ProposeEditName follows at 3075.
        /// </summary>
        public static string ReplaceTo2()
        {
            return StringTable.CachedStrings[3074] ?? StringTable.Decode(3074, -1, -1);
        }

        /// <summary>
        /// Reads slot 3471, one above the slot RY reads.
        /// </summary>
        public static string Rx()
        {
            return StringTable.CachedStrings[3471] ?? StringTable.Decode(3471, -1, -1);
        }

        /// <summary>
        /// Reads slot 2962 and caches it after the first call.
        /// </summary>
        public static string SO()
        {
            return StringTable.CachedStrings[2962] ?? StringTable.Decode(2962, -1, -1);
        }

        /// <summary>
        /// Reads slot 2944; a missing line throws each time.
        /// </summary>
        public static string SP()
        {
            return StringTable.CachedStrings[2944] ?? StringTable.Decode(2944, -1, -1);
        }

        /// <summary>
        /// Reads 3027. Sample 1 has only Name 3026 and Description 3027; samples 2 to 6 each take
        /// three slots, Name, Dialect and Description, starting at 3028 + 3 × (k − 2).
        /// </summary>
        public static string SampleDescription1()
        {
            return StringTable.CachedStrings[3027] ?? StringTable.Decode(3027, -1, -1);
        }

        /// <summary>
        /// Sample 2 starts at 3028, so its Description is 3028 + 2 = 3030.
        /// </summary>
        public static string SampleDescription2()
        {
            return StringTable.CachedStrings[3030] ?? StringTable.Decode(3030, -1, -1);
        }

        /// <summary>
        /// Sample 3 starts at 3031, so its Description is 3033.
        /// </summary>
        public static string SampleDescription3()
        {
            return StringTable.CachedStrings[3033] ?? StringTable.Decode(3033, -1, -1);
        }

        /// <summary>
        /// Sample 4 starts at 3034, so its Description is 3036.
        /// </summary>
        public static string SampleDescription4()
        {
            return StringTable.CachedStrings[3036] ?? StringTable.Decode(3036, -1, -1);
        }

        /// <summary>
        /// Sample 5 starts at 3037, so its Description is 3039.
        /// </summary>
        public static string SampleDescription5()
        {
            return StringTable.CachedStrings[3039] ?? StringTable.Decode(3039, -1, -1);
        }

        /// <summary>
        /// Sample 6 starts at 3040, so its Description is 3042, the last sample slot before
        /// KeywordCaseDefault at 3043.
        /// </summary>
        public static string SampleDescription6()
        {
            return StringTable.CachedStrings[3042] ?? StringTable.Decode(3042, -1, -1);
        }

        /// <summary>
        /// Sample 2's Dialect is 3028 + 1 = 3029.
        /// </summary>
        public static string SampleDialect2()
        {
            return StringTable.CachedStrings[3029] ?? StringTable.Decode(3029, -1, -1);
        }

        /// <summary>
        /// Sample 3's Dialect is 3031 + 1 = 3032.
        /// </summary>
        public static string SampleDialect3()
        {
            return StringTable.CachedStrings[3032] ?? StringTable.Decode(3032, -1, -1);
        }

        /// <summary>
        /// Sample 4's Dialect is 3034 + 1 = 3035.
        /// </summary>
        public static string SampleDialect4()
        {
            return StringTable.CachedStrings[3035] ?? StringTable.Decode(3035, -1, -1);
        }

        /// <summary>
        /// Sample 5's Dialect is 3037 + 1 = 3038.
        /// </summary>
        public static string SampleDialect5()
        {
            return StringTable.CachedStrings[3038] ?? StringTable.Decode(3038, -1, -1);
        }

        /// <summary>
        /// Sample 6's Dialect is 3040 + 1 = 3041.
        /// </summary>
        public static string SampleDialect6()
        {
            return StringTable.CachedStrings[3041] ?? StringTable.Decode(3041, -1, -1);
        }

        /// <summary>
        /// Reads 3026, the first sample slot, right after IndentFourSpaces at 3025.
        /// </summary>
        public static string SampleName1()
        {
            return StringTable.CachedStrings[3026] ?? StringTable.Decode(3026, -1, -1);
        }

        /// <summary>
        /// 3028 + 3 × 0 = 3028.
        /// </summary>
        public static string SampleName2()
        {
            return StringTable.CachedStrings[3028] ?? StringTable.Decode(3028, -1, -1);
        }

        /// <summary>
        /// 3028 + 3 × 1 = 3031.
        /// </summary>
        public static string SampleName3()
        {
            return StringTable.CachedStrings[3031] ?? StringTable.Decode(3031, -1, -1);
        }

        /// <summary>
        /// 3028 + 3 × 2 = 3034.
        /// </summary>
        public static string SampleName4()
        {
            return StringTable.CachedStrings[3034] ?? StringTable.Decode(3034, -1, -1);
        }

        /// <summary>
        /// 3028 + 3 × 3 = 3037.
        /// </summary>
        public static string SampleName5()
        {
            return StringTable.CachedStrings[3037] ?? StringTable.Decode(3037, -1, -1);
        }

        /// <summary>
        /// 3028 + 3 × 4 = 3040.
        /// </summary>
        public static string SampleName6()
        {
            return StringTable.CachedStrings[3040] ?? StringTable.Decode(3040, -1, -1);
        }

        /// <summary>
        /// Reads 3123, the last of the statement labels at 3118 to 3123, just before
        /// FindCommandDescription at 3124.
        /// </summary>
        public static string SampleRowStart()
        {
            return StringTable.CachedStrings[3123] ?? StringTable.Decode(3123, -1, -1);
        }

        /// <summary>
        /// Reads 3117; the Statement labels follow at 3118 to 3122.
        /// </summary>
        public static string SampleRowsLabel()
        {
            return StringTable.CachedStrings[3117] ?? StringTable.Decode(3117, -1, -1);
        }

        /// <summary>
        /// Reads 3110, after NoRunSummary at 3109.
        /// </summary>
        public static string ScriptTextLabel()
        {
            return StringTable.CachedStrings[3110] ?? StringTable.Decode(3110, -1, -1);
        }

        /// <summary>
        /// Reads 3111, between ScriptTextLabel and ScriptTruncatedLabel.
        /// </summary>
        public static string ScriptTitleStart()
        {
            return StringTable.CachedStrings[3111] ?? StringTable.Decode(3111, -1, -1);
        }

        /// <summary>
        /// Reads 3112; SelectionLabel follows at 3113.
        /// </summary>
        public static string ScriptTruncatedLabel()
        {
            return StringTable.CachedStrings[3112] ?? StringTable.Decode(3112, -1, -1);
        }

        /// <summary>
        /// Reads 3423; ReplaceTimedOutMessage follows at 3424.
        /// </summary>
        public static string SearchTimedOutMessage()
        {
            return StringTable.CachedStrings[3423] ?? StringTable.Decode(3423, -1, -1);
        }

        /// <summary>
        /// Reads 3113, after the three script slots at 3110 to 3112.
        /// </summary>
        public static string SelectionLabel()
        {
            return StringTable.CachedStrings[3113] ?? StringTable.Decode(3113, -1, -1);
        }

        /// <summary>
        /// Reads 3082, after NoRangeCaptured at 3081.
        /// </summary>
        public static string SelectionTarget()
        {
            return StringTable.CachedStrings[3082] ?? StringTable.Decode(3082, -1, -1);
        }

        /// <summary>
        /// Reads 2900, right after KeySuffix6 at 2899.
        /// </summary>
        public static string SharedKeyLabel()
        {
            return StringTable.CachedStrings[2900] ?? StringTable.Decode(2900, -1, -1);
        }

        /// <summary>
        /// Reads 2902, between PluralEndingA at 2901 and PluralEndingB at 2903.
        /// </summary>
        public static string SingularEndingA()
        {
            return StringTable.CachedStrings[2902] ?? StringTable.Decode(2902, -1, -1);
        }

        /// <summary>
        /// Reads 3250; SnippetAdd has Description, Id and Text at 3250 to 3252 and no Shortcut.
        /// </summary>
        public static string SnippetAddCommandDescription()
        {
            return StringTable.CachedStrings[3250] ?? StringTable.Decode(3250, -1, -1);
        }

        /// <summary>
        /// Slot 3251, SnippetAdd's Id position.
        /// </summary>
        public static string SnippetAddCommandId()
        {
            return StringTable.CachedStrings[3251] ?? StringTable.Decode(3251, -1, -1);
        }

        /// <summary>
        /// Slot 3252; SnippetSave begins at 3253.
        /// </summary>
        public static string SnippetAddCommandText()
        {
            return StringTable.CachedStrings[3252] ?? StringTable.Decode(3252, -1, -1);
        }

        /// <summary>
        /// Reads 3246; SnippetInsert takes four slots, 3246 to 3249, before SnippetAdd.
        /// </summary>
        public static string SnippetInsertCommandDescription()
        {
            return StringTable.CachedStrings[3246] ?? StringTable.Decode(3246, -1, -1);
        }

        /// <summary>
        /// Slot 3247, SnippetInsert's Id position.
        /// </summary>
        public static string SnippetInsertCommandId()
        {
            return StringTable.CachedStrings[3247] ?? StringTable.Decode(3247, -1, -1);
        }

        /// <summary>
        /// Slot 3248, SnippetInsert's Shortcut position.
        /// </summary>
        public static string SnippetInsertCommandShortcut()
        {
            return StringTable.CachedStrings[3248] ?? StringTable.Decode(3248, -1, -1);
        }

        /// <summary>
        /// Slot 3249; SnippetAdd follows at 3250.
        /// </summary>
        public static string SnippetInsertCommandText()
        {
            return StringTable.CachedStrings[3249] ?? StringTable.Decode(3249, -1, -1);
        }

        /// <summary>
        /// Reads 3253; SnippetSave takes 3253 to 3255 without a Shortcut.
        /// </summary>
        public static string SnippetSaveCommandDescription()
        {
            return StringTable.CachedStrings[3253] ?? StringTable.Decode(3253, -1, -1);
        }

        /// <summary>
        /// Slot 3254, SnippetSave's Id position.
        /// </summary>
        public static string SnippetSaveCommandId()
        {
            return StringTable.CachedStrings[3254] ?? StringTable.Decode(3254, -1, -1);
        }

        /// <summary>
        /// Slot 3255; GoDefinition begins at 3256.
        /// </summary>
        public static string SnippetSaveCommandText()
        {
            return StringTable.CachedStrings[3255] ?? StringTable.Decode(3255, -1, -1);
        }

        /// <summary>
        /// Reads slot 2908, cached once Decode succeeds.
        /// </summary>
        public static string So()
        {
            return StringTable.CachedStrings[2908] ?? StringTable.Decode(2908, -1, -1);
        }

        /// <summary>
        /// Reads 3457; the splitter labels take 3457 to 3459 in Hide, Results, Show order.
        /// </summary>
        public static string SplitterHideLabel()
        {
            return StringTable.CachedStrings[3457] ?? StringTable.Decode(3457, -1, -1);
        }

        /// <summary>
        /// Reads 3458, the middle splitter slot.
        /// </summary>
        public static string SplitterResultsLabel()
        {
            return StringTable.CachedStrings[3458] ?? StringTable.Decode(3458, -1, -1);
        }

        /// <summary>
        /// Reads 3459; UiFontFamily follows at 3460.
        /// </summary>
        public static string SplitterShowLabel()
        {
            return StringTable.CachedStrings[3459] ?? StringTable.Decode(3459, -1, -1);
        }

        /// <summary>
        /// Reads 3118. The Statement labels take 3118 to 3122 in Affected, Duration, Number, Ok,
        /// Rows order, while AtCaret sits apart at 3114 and Target at 3083.
        /// </summary>
        public static string StatementAffectedLabel()
        {
            return StringTable.CachedStrings[3118] ?? StringTable.Decode(3118, -1, -1);
        }

        /// <summary>
        /// Reads 3114, away from the other Statement labels, between SelectionLabel at 3113 and
        /// CreateFileName at 3115.
        /// </summary>
        public static string StatementAtCaretLabel()
        {
            return StringTable.CachedStrings[3114] ?? StringTable.Decode(3114, -1, -1);
        }

        /// <summary>
        /// Reads 3119.
        /// </summary>
        public static string StatementDurationLabel()
        {
            return StringTable.CachedStrings[3119] ?? StringTable.Decode(3119, -1, -1);
        }

        /// <summary>
        /// Reads 3120.
        /// </summary>
        public static string StatementNumberLabel()
        {
            return StringTable.CachedStrings[3120] ?? StringTable.Decode(3120, -1, -1);
        }

        /// <summary>
        /// Reads 3121.
        /// </summary>
        public static string StatementOkLabel()
        {
            return StringTable.CachedStrings[3121] ?? StringTable.Decode(3121, -1, -1);
        }

        /// <summary>
        /// Reads 3122; SampleRowStart follows at 3123.
        /// </summary>
        public static string StatementRowsLabel()
        {
            return StringTable.CachedStrings[3122] ?? StringTable.Decode(3122, -1, -1);
        }

        /// <summary>
        /// Reads 3083, directly after SelectionTarget at 3082.
        /// </summary>
        public static string StatementTarget()
        {
            return StringTable.CachedStrings[3083] ?? StringTable.Decode(3083, -1, -1);
        }

        /// <summary>
        /// Reads slot 3064; a missing line throws on every call.
        /// </summary>
        public static string Sz()
        {
            return StringTable.CachedStrings[3064] ?? StringTable.Decode(3064, -1, -1);
        }

        /// <summary>
        /// Reads slot 3465, cached after the first successful call.
        /// </summary>
        public static string TK()
        {
            return StringTable.CachedStrings[3465] ?? StringTable.Decode(3465, -1, -1);
        }

        /// <summary>
        /// Reads slot 3451.
        /// </summary>
        public static string TM()
        {
            return StringTable.CachedStrings[3451] ?? StringTable.Decode(3451, -1, -1);
        }

        /// <summary>
        /// Each TextN reads slot N. The methods are listed in name order, Text1, Text10, Text100,
        /// not number order, and slot 0 has no accessor.
        /// </summary>
        public static string Text1()
        {
            return StringTable.CachedStrings[1] ?? StringTable.Decode(1, -1, -1);
        }

        /// <summary>
        /// Slot 10, listed right after Text1 because names sort as text.
        /// </summary>
        public static string Text10()
        {
            return StringTable.CachedStrings[10] ?? StringTable.Decode(10, -1, -1);
        }

        /// <summary>
        /// Slot 100, listed third, though 2 to 99 are smaller numbers.
        /// </summary>
        public static string Text100()
        {
            return StringTable.CachedStrings[100] ?? StringTable.Decode(100, -1, -1);
        }

        public static string Text101()
        {
            return StringTable.CachedStrings[101] ?? StringTable.Decode(101, -1, -1);
        }

        public static string Text102()
        {
            return StringTable.CachedStrings[102] ?? StringTable.Decode(102, -1, -1);
        }

        public static string Text103()
        {
            return StringTable.CachedStrings[103] ?? StringTable.Decode(103, -1, -1);
        }

        public static string Text104()
        {
            return StringTable.CachedStrings[104] ?? StringTable.Decode(104, -1, -1);
        }

        public static string Text105()
        {
            return StringTable.CachedStrings[105] ?? StringTable.Decode(105, -1, -1);
        }

        public static string Text106()
        {
            return StringTable.CachedStrings[106] ?? StringTable.Decode(106, -1, -1);
        }

        public static string Text107()
        {
            return StringTable.CachedStrings[107] ?? StringTable.Decode(107, -1, -1);
        }

        public static string Text108()
        {
            return StringTable.CachedStrings[108] ?? StringTable.Decode(108, -1, -1);
        }

        public static string Text109()
        {
            return StringTable.CachedStrings[109] ?? StringTable.Decode(109, -1, -1);
        }

        public static string Text11()
        {
            return StringTable.CachedStrings[11] ?? StringTable.Decode(11, -1, -1);
        }

        public static string Text110()
        {
            return StringTable.CachedStrings[110] ?? StringTable.Decode(110, -1, -1);
        }

        public static string Text111()
        {
            return StringTable.CachedStrings[111] ?? StringTable.Decode(111, -1, -1);
        }

        public static string Text112()
        {
            return StringTable.CachedStrings[112] ?? StringTable.Decode(112, -1, -1);
        }

        public static string Text113()
        {
            return StringTable.CachedStrings[113] ?? StringTable.Decode(113, -1, -1);
        }

        public static string Text114()
        {
            return StringTable.CachedStrings[114] ?? StringTable.Decode(114, -1, -1);
        }

        public static string Text115()
        {
            return StringTable.CachedStrings[115] ?? StringTable.Decode(115, -1, -1);
        }

        /// <summary>
        /// Slot 116; no Text117 exists, so the next number in this run is 118.
        /// </summary>
        public static string Text116()
        {
            return StringTable.CachedStrings[116] ?? StringTable.Decode(116, -1, -1);
        }

        public static string Text118()
        {
            return StringTable.CachedStrings[118] ?? StringTable.Decode(118, -1, -1);
        }

        public static string Text119()
        {
            return StringTable.CachedStrings[119] ?? StringTable.Decode(119, -1, -1);
        }

        public static string Text12()
        {
            return StringTable.CachedStrings[12] ?? StringTable.Decode(12, -1, -1);
        }

        public static string Text120()
        {
            return StringTable.CachedStrings[120] ?? StringTable.Decode(120, -1, -1);
        }

        public static string Text121()
        {
            return StringTable.CachedStrings[121] ?? StringTable.Decode(121, -1, -1);
        }

        public static string Text122()
        {
            return StringTable.CachedStrings[122] ?? StringTable.Decode(122, -1, -1);
        }

        public static string Text123()
        {
            return StringTable.CachedStrings[123] ?? StringTable.Decode(123, -1, -1);
        }

        public static string Text124()
        {
            return StringTable.CachedStrings[124] ?? StringTable.Decode(124, -1, -1);
        }

        public static string Text125()
        {
            return StringTable.CachedStrings[125] ?? StringTable.Decode(125, -1, -1);
        }

        public static string Text126()
        {
            return StringTable.CachedStrings[126] ?? StringTable.Decode(126, -1, -1);
        }

        /// <summary>
        /// Slot 13, listed among the 120s because of name order.
        /// </summary>
        public static string Text13()
        {
            return StringTable.CachedStrings[13] ?? StringTable.Decode(13, -1, -1);
        }

        /// <summary>
        /// Slot 137; 127 to 136 have no Text accessor.
        /// </summary>
        public static string Text137()
        {
            return StringTable.CachedStrings[137] ?? StringTable.Decode(137, -1, -1);
        }

        public static string Text138()
        {
            return StringTable.CachedStrings[138] ?? StringTable.Decode(138, -1, -1);
        }

        public static string Text14()
        {
            return StringTable.CachedStrings[14] ?? StringTable.Decode(14, -1, -1);
        }

        public static string Text140()
        {
            return StringTable.CachedStrings[140] ?? StringTable.Decode(140, -1, -1);
        }

        public static string Text141()
        {
            return StringTable.CachedStrings[141] ?? StringTable.Decode(141, -1, -1);
        }

        public static string Text142()
        {
            return StringTable.CachedStrings[142] ?? StringTable.Decode(142, -1, -1);
        }

        public static string Text143()
        {
            return StringTable.CachedStrings[143] ?? StringTable.Decode(143, -1, -1);
        }

        public static string Text144()
        {
            return StringTable.CachedStrings[144] ?? StringTable.Decode(144, -1, -1);
        }

        public static string Text145()
        {
            return StringTable.CachedStrings[145] ?? StringTable.Decode(145, -1, -1);
        }

        public static string Text146()
        {
            return StringTable.CachedStrings[146] ?? StringTable.Decode(146, -1, -1);
        }

        public static string Text147()
        {
            return StringTable.CachedStrings[147] ?? StringTable.Decode(147, -1, -1);
        }

        public static string Text148()
        {
            return StringTable.CachedStrings[148] ?? StringTable.Decode(148, -1, -1);
        }

        public static string Text149()
        {
            return StringTable.CachedStrings[149] ?? StringTable.Decode(149, -1, -1);
        }

        public static string Text15()
        {
            return StringTable.CachedStrings[15] ?? StringTable.Decode(15, -1, -1);
        }

        /// <summary>
        /// Slot 150, within the consecutive 140 to 159 run.
        /// </summary>
        public static string Text150()
        {
            return StringTable.CachedStrings[150] ?? StringTable.Decode(150, -1, -1);
        }

        public static string Text151()
        {
            return StringTable.CachedStrings[151] ?? StringTable.Decode(151, -1, -1);
        }

        public static string Text152()
        {
            return StringTable.CachedStrings[152] ?? StringTable.Decode(152, -1, -1);
        }

        public static string Text153()
        {
            return StringTable.CachedStrings[153] ?? StringTable.Decode(153, -1, -1);
        }

        public static string Text154()
        {
            return StringTable.CachedStrings[154] ?? StringTable.Decode(154, -1, -1);
        }

        public static string Text155()
        {
            return StringTable.CachedStrings[155] ?? StringTable.Decode(155, -1, -1);
        }

        public static string Text156()
        {
            return StringTable.CachedStrings[156] ?? StringTable.Decode(156, -1, -1);
        }

        public static string Text157()
        {
            return StringTable.CachedStrings[157] ?? StringTable.Decode(157, -1, -1);
        }

        public static string Text158()
        {
            return StringTable.CachedStrings[158] ?? StringTable.Decode(158, -1, -1);
        }

        public static string Text159()
        {
            return StringTable.CachedStrings[159] ?? StringTable.Decode(159, -1, -1);
        }

        public static string Text16()
        {
            return StringTable.CachedStrings[16] ?? StringTable.Decode(16, -1, -1);
        }

        /// <summary>
        /// Slot 166, paired with 167 after a gap from 159.
        /// </summary>
        public static string Text166()
        {
            return StringTable.CachedStrings[166] ?? StringTable.Decode(166, -1, -1);
        }

        public static string Text167()
        {
            return StringTable.CachedStrings[167] ?? StringTable.Decode(167, -1, -1);
        }

        public static string Text17()
        {
            return StringTable.CachedStrings[17] ?? StringTable.Decode(17, -1, -1);
        }

        public static string Text18()
        {
            return StringTable.CachedStrings[18] ?? StringTable.Decode(18, -1, -1);
        }

        /// <summary>
        /// Slot 185, the start of 185 to 188.
        /// </summary>
        public static string Text185()
        {
            return StringTable.CachedStrings[185] ?? StringTable.Decode(185, -1, -1);
        }

        public static string Text186()
        {
            return StringTable.CachedStrings[186] ?? StringTable.Decode(186, -1, -1);
        }

        public static string Text187()
        {
            return StringTable.CachedStrings[187] ?? StringTable.Decode(187, -1, -1);
        }

        public static string Text188()
        {
            return StringTable.CachedStrings[188] ?? StringTable.Decode(188, -1, -1);
        }

        public static string Text19()
        {
            return StringTable.CachedStrings[19] ?? StringTable.Decode(19, -1, -1);
        }

        /// <summary>
        /// Slot 191, alone before the 200s.
        /// </summary>
        public static string Text191()
        {
            return StringTable.CachedStrings[191] ?? StringTable.Decode(191, -1, -1);
        }

        public static string Text2()
        {
            return StringTable.CachedStrings[2] ?? StringTable.Decode(2, -1, -1);
        }

        public static string Text20()
        {
            return StringTable.CachedStrings[20] ?? StringTable.Decode(20, -1, -1);
        }

        public static string Text21()
        {
            return StringTable.CachedStrings[21] ?? StringTable.Decode(21, -1, -1);
        }

        public static string Text22()
        {
            return StringTable.CachedStrings[22] ?? StringTable.Decode(22, -1, -1);
        }

        /// <summary>
        /// Slot 228, the first Text slot above 200.
        /// </summary>
        public static string Text228()
        {
            return StringTable.CachedStrings[228] ?? StringTable.Decode(228, -1, -1);
        }

        public static string Text23()
        {
            return StringTable.CachedStrings[23] ?? StringTable.Decode(23, -1, -1);
        }

        public static string Text231()
        {
            return StringTable.CachedStrings[231] ?? StringTable.Decode(231, -1, -1);
        }

        public static string Text237()
        {
            return StringTable.CachedStrings[237] ?? StringTable.Decode(237, -1, -1);
        }

        public static string Text24()
        {
            return StringTable.CachedStrings[24] ?? StringTable.Decode(24, -1, -1);
        }

        /// <summary>
        /// Slot 242, the start of 242 to 244, with 246 and 247 after it.
        /// </summary>
        public static string Text242()
        {
            return StringTable.CachedStrings[242] ?? StringTable.Decode(242, -1, -1);
        }

        public static string Text243()
        {
            return StringTable.CachedStrings[243] ?? StringTable.Decode(243, -1, -1);
        }

        public static string Text244()
        {
            return StringTable.CachedStrings[244] ?? StringTable.Decode(244, -1, -1);
        }

        public static string Text246()
        {
            return StringTable.CachedStrings[246] ?? StringTable.Decode(246, -1, -1);
        }

        public static string Text247()
        {
            return StringTable.CachedStrings[247] ?? StringTable.Decode(247, -1, -1);
        }

        public static string Text25()
        {
            return StringTable.CachedStrings[25] ?? StringTable.Decode(25, -1, -1);
        }

        /// <summary>
        /// Slot 257, alone.
        /// </summary>
        public static string Text257()
        {
            return StringTable.CachedStrings[257] ?? StringTable.Decode(257, -1, -1);
        }

        public static string Text26()
        {
            return StringTable.CachedStrings[26] ?? StringTable.Decode(26, -1, -1);
        }

        public static string Text261()
        {
            return StringTable.CachedStrings[261] ?? StringTable.Decode(261, -1, -1);
        }

        public static string Text262()
        {
            return StringTable.CachedStrings[262] ?? StringTable.Decode(262, -1, -1);
        }

        /// <summary>
        /// Slot 264, the start of 264 to 269.
        /// </summary>
        public static string Text264()
        {
            return StringTable.CachedStrings[264] ?? StringTable.Decode(264, -1, -1);
        }

        public static string Text265()
        {
            return StringTable.CachedStrings[265] ?? StringTable.Decode(265, -1, -1);
        }

        public static string Text266()
        {
            return StringTable.CachedStrings[266] ?? StringTable.Decode(266, -1, -1);
        }

        public static string Text267()
        {
            return StringTable.CachedStrings[267] ?? StringTable.Decode(267, -1, -1);
        }

        public static string Text268()
        {
            return StringTable.CachedStrings[268] ?? StringTable.Decode(268, -1, -1);
        }

        public static string Text269()
        {
            return StringTable.CachedStrings[269] ?? StringTable.Decode(269, -1, -1);
        }

        public static string Text27()
        {
            return StringTable.CachedStrings[27] ?? StringTable.Decode(27, -1, -1);
        }

        /// <summary>
        /// Slot 274, the start of 274 to 279.
        /// </summary>
        public static string Text274()
        {
            return StringTable.CachedStrings[274] ?? StringTable.Decode(274, -1, -1);
        }

        public static string Text275()
        {
            return StringTable.CachedStrings[275] ?? StringTable.Decode(275, -1, -1);
        }

        public static string Text276()
        {
            return StringTable.CachedStrings[276] ?? StringTable.Decode(276, -1, -1);
        }

        public static string Text277()
        {
            return StringTable.CachedStrings[277] ?? StringTable.Decode(277, -1, -1);
        }

        public static string Text278()
        {
            return StringTable.CachedStrings[278] ?? StringTable.Decode(278, -1, -1);
        }

        public static string Text279()
        {
            return StringTable.CachedStrings[279] ?? StringTable.Decode(279, -1, -1);
        }

        public static string Text28()
        {
            return StringTable.CachedStrings[28] ?? StringTable.Decode(28, -1, -1);
        }

        public static string Text286()
        {
            return StringTable.CachedStrings[286] ?? StringTable.Decode(286, -1, -1);
        }

        public static string Text29()
        {
            return StringTable.CachedStrings[29] ?? StringTable.Decode(29, -1, -1);
        }

        public static string Text293()
        {
            return StringTable.CachedStrings[293] ?? StringTable.Decode(293, -1, -1);
        }

        public static string Text3()
        {
            return StringTable.CachedStrings[3] ?? StringTable.Decode(3, -1, -1);
        }

        public static string Text30()
        {
            return StringTable.CachedStrings[30] ?? StringTable.Decode(30, -1, -1);
        }

        public static string Text31()
        {
            return StringTable.CachedStrings[31] ?? StringTable.Decode(31, -1, -1);
        }

        /// <summary>
        /// Slot 311, followed by 320 and 321.
        /// </summary>
        public static string Text311()
        {
            return StringTable.CachedStrings[311] ?? StringTable.Decode(311, -1, -1);
        }

        public static string Text32()
        {
            return StringTable.CachedStrings[32] ?? StringTable.Decode(32, -1, -1);
        }

        public static string Text320()
        {
            return StringTable.CachedStrings[320] ?? StringTable.Decode(320, -1, -1);
        }

        public static string Text321()
        {
            return StringTable.CachedStrings[321] ?? StringTable.Decode(321, -1, -1);
        }

        public static string Text33()
        {
            return StringTable.CachedStrings[33] ?? StringTable.Decode(33, -1, -1);
        }

        /// <summary>
        /// Slot 331; from here the Text slots above 300 are sparse.
        /// </summary>
        public static string Text331()
        {
            return StringTable.CachedStrings[331] ?? StringTable.Decode(331, -1, -1);
        }

        public static string Text337()
        {
            return StringTable.CachedStrings[337] ?? StringTable.Decode(337, -1, -1);
        }

        public static string Text34()
        {
            return StringTable.CachedStrings[34] ?? StringTable.Decode(34, -1, -1);
        }

        public static string Text344()
        {
            return StringTable.CachedStrings[344] ?? StringTable.Decode(344, -1, -1);
        }

        public static string Text347()
        {
            return StringTable.CachedStrings[347] ?? StringTable.Decode(347, -1, -1);
        }

        public static string Text349()
        {
            return StringTable.CachedStrings[349] ?? StringTable.Decode(349, -1, -1);
        }

        public static string Text35()
        {
            return StringTable.CachedStrings[35] ?? StringTable.Decode(35, -1, -1);
        }

        public static string Text351()
        {
            return StringTable.CachedStrings[351] ?? StringTable.Decode(351, -1, -1);
        }

        public static string Text353()
        {
            return StringTable.CachedStrings[353] ?? StringTable.Decode(353, -1, -1);
        }

        public static string Text355()
        {
            return StringTable.CachedStrings[355] ?? StringTable.Decode(355, -1, -1);
        }

        public static string Text358()
        {
            return StringTable.CachedStrings[358] ?? StringTable.Decode(358, -1, -1);
        }

        public static string Text36()
        {
            return StringTable.CachedStrings[36] ?? StringTable.Decode(36, -1, -1);
        }

        /// <summary>
        /// Slot 361, the highest Text slot; LoadString numbers begin at 364.
        /// </summary>
        public static string Text361()
        {
            return StringTable.CachedStrings[361] ?? StringTable.Decode(361, -1, -1);
        }

        public static string Text37()
        {
            return StringTable.CachedStrings[37] ?? StringTable.Decode(37, -1, -1);
        }

        public static string Text38()
        {
            return StringTable.CachedStrings[38] ?? StringTable.Decode(38, -1, -1);
        }

        public static string Text39()
        {
            return StringTable.CachedStrings[39] ?? StringTable.Decode(39, -1, -1);
        }

        /// <summary>
        /// Slot 4. Text1 to Text116 (without 117) fill one gap-free range apart from that.
        /// </summary>
        public static string Text4()
        {
            return StringTable.CachedStrings[4] ?? StringTable.Decode(4, -1, -1);
        }

        public static string Text40()
        {
            return StringTable.CachedStrings[40] ?? StringTable.Decode(40, -1, -1);
        }

        public static string Text41()
        {
            return StringTable.CachedStrings[41] ?? StringTable.Decode(41, -1, -1);
        }

        public static string Text42()
        {
            return StringTable.CachedStrings[42] ?? StringTable.Decode(42, -1, -1);
        }

        public static string Text43()
        {
            return StringTable.CachedStrings[43] ?? StringTable.Decode(43, -1, -1);
        }

        public static string Text44()
        {
            return StringTable.CachedStrings[44] ?? StringTable.Decode(44, -1, -1);
        }

        public static string Text45()
        {
            return StringTable.CachedStrings[45] ?? StringTable.Decode(45, -1, -1);
        }

        public static string Text46()
        {
            return StringTable.CachedStrings[46] ?? StringTable.Decode(46, -1, -1);
        }

        public static string Text47()
        {
            return StringTable.CachedStrings[47] ?? StringTable.Decode(47, -1, -1);
        }

        public static string Text48()
        {
            return StringTable.CachedStrings[48] ?? StringTable.Decode(48, -1, -1);
        }

        public static string Text49()
        {
            return StringTable.CachedStrings[49] ?? StringTable.Decode(49, -1, -1);
        }

        public static string Text5()
        {
            return StringTable.CachedStrings[5] ?? StringTable.Decode(5, -1, -1);
        }

        public static string Text50()
        {
            return StringTable.CachedStrings[50] ?? StringTable.Decode(50, -1, -1);
        }

        public static string Text51()
        {
            return StringTable.CachedStrings[51] ?? StringTable.Decode(51, -1, -1);
        }

        public static string Text52()
        {
            return StringTable.CachedStrings[52] ?? StringTable.Decode(52, -1, -1);
        }

        public static string Text53()
        {
            return StringTable.CachedStrings[53] ?? StringTable.Decode(53, -1, -1);
        }

        public static string Text54()
        {
            return StringTable.CachedStrings[54] ?? StringTable.Decode(54, -1, -1);
        }

        public static string Text55()
        {
            return StringTable.CachedStrings[55] ?? StringTable.Decode(55, -1, -1);
        }

        public static string Text56()
        {
            return StringTable.CachedStrings[56] ?? StringTable.Decode(56, -1, -1);
        }

        public static string Text57()
        {
            return StringTable.CachedStrings[57] ?? StringTable.Decode(57, -1, -1);
        }

        public static string Text58()
        {
            return StringTable.CachedStrings[58] ?? StringTable.Decode(58, -1, -1);
        }

        public static string Text59()
        {
            return StringTable.CachedStrings[59] ?? StringTable.Decode(59, -1, -1);
        }

        /// <summary>
        /// Slot 6, listed among the 60s by name order.
        /// </summary>
        public static string Text6()
        {
            return StringTable.CachedStrings[6] ?? StringTable.Decode(6, -1, -1);
        }

        public static string Text60()
        {
            return StringTable.CachedStrings[60] ?? StringTable.Decode(60, -1, -1);
        }

        public static string Text61()
        {
            return StringTable.CachedStrings[61] ?? StringTable.Decode(61, -1, -1);
        }

        public static string Text62()
        {
            return StringTable.CachedStrings[62] ?? StringTable.Decode(62, -1, -1);
        }

        public static string Text63()
        {
            return StringTable.CachedStrings[63] ?? StringTable.Decode(63, -1, -1);
        }

        public static string Text64()
        {
            return StringTable.CachedStrings[64] ?? StringTable.Decode(64, -1, -1);
        }

        public static string Text65()
        {
            return StringTable.CachedStrings[65] ?? StringTable.Decode(65, -1, -1);
        }

        public static string Text66()
        {
            return StringTable.CachedStrings[66] ?? StringTable.Decode(66, -1, -1);
        }

        public static string Text67()
        {
            return StringTable.CachedStrings[67] ?? StringTable.Decode(67, -1, -1);
        }

        public static string Text68()
        {
            return StringTable.CachedStrings[68] ?? StringTable.Decode(68, -1, -1);
        }

        public static string Text69()
        {
            return StringTable.CachedStrings[69] ?? StringTable.Decode(69, -1, -1);
        }

        public static string Text7()
        {
            return StringTable.CachedStrings[7] ?? StringTable.Decode(7, -1, -1);
        }

        public static string Text70()
        {
            return StringTable.CachedStrings[70] ?? StringTable.Decode(70, -1, -1);
        }

        public static string Text71()
        {
            return StringTable.CachedStrings[71] ?? StringTable.Decode(71, -1, -1);
        }

        public static string Text72()
        {
            return StringTable.CachedStrings[72] ?? StringTable.Decode(72, -1, -1);
        }

        public static string Text73()
        {
            return StringTable.CachedStrings[73] ?? StringTable.Decode(73, -1, -1);
        }

        public static string Text74()
        {
            return StringTable.CachedStrings[74] ?? StringTable.Decode(74, -1, -1);
        }

        public static string Text75()
        {
            return StringTable.CachedStrings[75] ?? StringTable.Decode(75, -1, -1);
        }

        public static string Text76()
        {
            return StringTable.CachedStrings[76] ?? StringTable.Decode(76, -1, -1);
        }

        public static string Text77()
        {
            return StringTable.CachedStrings[77] ?? StringTable.Decode(77, -1, -1);
        }

        public static string Text78()
        {
            return StringTable.CachedStrings[78] ?? StringTable.Decode(78, -1, -1);
        }

        public static string Text79()
        {
            return StringTable.CachedStrings[79] ?? StringTable.Decode(79, -1, -1);
        }

        /// <summary>
        /// Slot 8; a missing line for 8 throws on each call.
        /// </summary>
        public static string Text8()
        {
            return StringTable.CachedStrings[8] ?? StringTable.Decode(8, -1, -1);
        }

        public static string Text80()
        {
            return StringTable.CachedStrings[80] ?? StringTable.Decode(80, -1, -1);
        }

        public static string Text81()
        {
            return StringTable.CachedStrings[81] ?? StringTable.Decode(81, -1, -1);
        }

        public static string Text82()
        {
            return StringTable.CachedStrings[82] ?? StringTable.Decode(82, -1, -1);
        }

        public static string Text83()
        {
            return StringTable.CachedStrings[83] ?? StringTable.Decode(83, -1, -1);
        }

        public static string Text84()
        {
            return StringTable.CachedStrings[84] ?? StringTable.Decode(84, -1, -1);
        }

        public static string Text85()
        {
            return StringTable.CachedStrings[85] ?? StringTable.Decode(85, -1, -1);
        }

        public static string Text86()
        {
            return StringTable.CachedStrings[86] ?? StringTable.Decode(86, -1, -1);
        }

        public static string Text87()
        {
            return StringTable.CachedStrings[87] ?? StringTable.Decode(87, -1, -1);
        }

        public static string Text88()
        {
            return StringTable.CachedStrings[88] ?? StringTable.Decode(88, -1, -1);
        }

        public static string Text89()
        {
            return StringTable.CachedStrings[89] ?? StringTable.Decode(89, -1, -1);
        }

        public static string Text9()
        {
            return StringTable.CachedStrings[9] ?? StringTable.Decode(9, -1, -1);
        }

        public static string Text90()
        {
            return StringTable.CachedStrings[90] ?? StringTable.Decode(90, -1, -1);
        }

        public static string Text91()
        {
            return StringTable.CachedStrings[91] ?? StringTable.Decode(91, -1, -1);
        }

        public static string Text92()
        {
            return StringTable.CachedStrings[92] ?? StringTable.Decode(92, -1, -1);
        }

        public static string Text93()
        {
            return StringTable.CachedStrings[93] ?? StringTable.Decode(93, -1, -1);
        }

        public static string Text94()
        {
            return StringTable.CachedStrings[94] ?? StringTable.Decode(94, -1, -1);
        }

        public static string Text95()
        {
            return StringTable.CachedStrings[95] ?? StringTable.Decode(95, -1, -1);
        }

        public static string Text96()
        {
            return StringTable.CachedStrings[96] ?? StringTable.Decode(96, -1, -1);
        }

        public static string Text97()
        {
            return StringTable.CachedStrings[97] ?? StringTable.Decode(97, -1, -1);
        }

        public static string Text98()
        {
            return StringTable.CachedStrings[98] ?? StringTable.Decode(98, -1, -1);
        }

        /// <summary>
        /// Slot 99, listed last by name order.
        /// </summary>
        public static string Text99()
        {
            return StringTable.CachedStrings[99] ?? StringTable.Decode(99, -1, -1);
        }

        /// <summary>
        /// Reads 3429, one above ToolbarName's 3428.
        /// </summary>
        public static string ToolbarLabelName()
        {
            return StringTable.CachedStrings[3429] ?? StringTable.Decode(3429, -1, -1);
        }

        /// <summary>
        /// Reads 3428, directly after BlockCommentEnd at 3427.
        /// </summary>
        public static string ToolbarName()
        {
            return StringTable.CachedStrings[3428] ?? StringTable.Decode(3428, -1, -1);
        }

        /// <summary>
        /// Reads slot 3478; the accessors for 3479 and 3480 follow.
        /// </summary>
        public static string UX()
        {
            return StringTable.CachedStrings[3478] ?? StringTable.Decode(3478, -1, -1);
        }

        /// <summary>
        /// Reads 3460, after the splitter slots that end at 3459.
        /// </summary>
        public static string UiFontFamily()
        {
            return StringTable.CachedStrings[3460] ?? StringTable.Decode(3460, -1, -1);
        }

        /// <summary>
        /// Reads 3145; UncommentLines has Description, Shortcut and Text at 3145 to 3147 and no Id.
        /// </summary>
        public static string UncommentLinesCommandDescription()
        {
            return StringTable.CachedStrings[3145] ?? StringTable.Decode(3145, -1, -1);
        }

        /// <summary>
        /// Slot 3146, right after UncommentLines' Description.
        /// </summary>
        public static string UncommentLinesCommandShortcut()
        {
            return StringTable.CachedStrings[3146] ?? StringTable.Decode(3146, -1, -1);
        }

        /// <summary>
        /// Slot 3147; Uppercase begins at 3148.
        /// </summary>
        public static string UncommentLinesCommandText()
        {
            return StringTable.CachedStrings[3147] ?? StringTable.Decode(3147, -1, -1);
        }

        /// <summary>
        /// Reads 3190; UnfoldAll takes 3190 to 3193, between fold levels two and three.
        /// </summary>
        public static string UnfoldAllCommandDescription()
        {
            return StringTable.CachedStrings[3190] ?? StringTable.Decode(3190, -1, -1);
        }

        /// <summary>
        /// Slot 3191, UnfoldAll's Id position.
        /// </summary>
        public static string UnfoldAllCommandId()
        {
            return StringTable.CachedStrings[3191] ?? StringTable.Decode(3191, -1, -1);
        }

        /// <summary>
        /// Slot 3192, UnfoldAll's Shortcut position.
        /// </summary>
        public static string UnfoldAllCommandShortcut()
        {
            return StringTable.CachedStrings[3192] ?? StringTable.Decode(3192, -1, -1);
        }

        /// <summary>
        /// Slot 3193; FoldLevelThree begins at 3194.
        /// </summary>
        public static string UnfoldAllCommandText()
        {
            return StringTable.CachedStrings[3193] ?? StringTable.Decode(3193, -1, -1);
        }

        /// <summary>
        /// Reads 3148; Uppercase has Description, Shortcut and Text at 3148 to 3150.
        /// </summary>
        public static string UppercaseCommandDescription()
        {
            return StringTable.CachedStrings[3148] ?? StringTable.Decode(3148, -1, -1);
        }

        /// <summary>
        /// Slot 3149, right after Uppercase's Description.
        /// </summary>
        public static string UppercaseCommandShortcut()
        {
            return StringTable.CachedStrings[3149] ?? StringTable.Decode(3149, -1, -1);
        }

        /// <summary>
        /// Slot 3150; LowercaseCommandDescription follows at 3151.
        /// </summary>
        public static string UppercaseCommandText()
        {
            return StringTable.CachedStrings[3150] ?? StringTable.Decode(3150, -1, -1);
        }

        /// <summary>
        /// Reads slot 3479.
        /// </summary>
        public static string Uw()
        {
            return StringTable.CachedStrings[3479] ?? StringTable.Decode(3479, -1, -1);
        }

        /// <summary>
        /// Reads slot 3480, cached once loaded.
        /// </summary>
        public static string Ux()
        {
            return StringTable.CachedStrings[3480] ?? StringTable.Decode(3480, -1, -1);
        }

        /// <summary>
        /// Reads slot 3291.
        /// </summary>
        public static string Vg()
        {
            return StringTable.CachedStrings[3291] ?? StringTable.Decode(3291, -1, -1);
        }

        /// <summary>
        /// Reads 2894, between ForeignKeyLabel at 2893 and IdColumnName at 2895.
        /// </summary>
        public static string VirtualKeyLabel()
        {
            return StringTable.CachedStrings[2894] ?? StringTable.Decode(2894, -1, -1);
        }

        /// <summary>
        /// Reads slot 3440; Wm reads the next, 3441.
        /// </summary>
        public static string WM()
        {
            return StringTable.CachedStrings[3440] ?? StringTable.Decode(3440, -1, -1);
        }

        /// <summary>
        /// Reads slot 3442.
        /// </summary>
        public static string WN()
        {
            return StringTable.CachedStrings[3442] ?? StringTable.Decode(3442, -1, -1);
        }

        /// <summary>
        /// Reads slot 3449; Wo reads 3450.
        /// </summary>
        public static string WO()
        {
            return StringTable.CachedStrings[3449] ?? StringTable.Decode(3449, -1, -1);
        }

        /// <summary>
        /// Reads slot 3455; Wp reads 3456.
        /// </summary>
        public static string WP()
        {
            return StringTable.CachedStrings[3455] ?? StringTable.Decode(3455, -1, -1);
        }

        /// <summary>
        /// Reads slot 3340. From here to WY, each upper-case pair reads an even slot from 3340 to
        /// 3356, and its lower-case twin reads the odd slot after it.
        /// </summary>
        public static string WQ()
        {
            return StringTable.CachedStrings[3340] ?? StringTable.Decode(3340, -1, -1);
        }

        /// <summary>
        /// Reads 3342; Wr reads 3343.
        /// </summary>
        public static string WR()
        {
            return StringTable.CachedStrings[3342] ?? StringTable.Decode(3342, -1, -1);
        }

        /// <summary>
        /// Reads 3344; Ws reads 3345.
        /// </summary>
        public static string WS()
        {
            return StringTable.CachedStrings[3344] ?? StringTable.Decode(3344, -1, -1);
        }

        /// <summary>
        /// Reads 3346; Wt reads 3347.
        /// </summary>
        public static string WT()
        {
            return StringTable.CachedStrings[3346] ?? StringTable.Decode(3346, -1, -1);
        }

        /// <summary>
        /// Reads 3348; Wu reads 3349.
        /// </summary>
        public static string WU()
        {
            return StringTable.CachedStrings[3348] ?? StringTable.Decode(3348, -1, -1);
        }

        /// <summary>
        /// Reads 3350; Wv reads 3351.
        /// </summary>
        public static string WV()
        {
            return StringTable.CachedStrings[3350] ?? StringTable.Decode(3350, -1, -1);
        }

        /// <summary>
        /// Reads 3352; Ww reads 3353.
        /// </summary>
        public static string WW()
        {
            return StringTable.CachedStrings[3352] ?? StringTable.Decode(3352, -1, -1);
        }

        /// <summary>
        /// Reads 3354; Wx reads 3355.
        /// </summary>
        public static string WX()
        {
            return StringTable.CachedStrings[3354] ?? StringTable.Decode(3354, -1, -1);
        }

        /// <summary>
        /// Reads 3356; the slot after it, 3357, is read by mz.
        /// </summary>
        public static string WY()
        {
            return StringTable.CachedStrings[3356] ?? StringTable.Decode(3356, -1, -1);
        }

        /// <summary>
        /// Reads slot 3328; Wy and Wz read 3329 and 3330.
        /// </summary>
        public static string WZ()
        {
            return StringTable.CachedStrings[3328] ?? StringTable.Decode(3328, -1, -1);
        }

        /// <summary>
        /// Reads slot 3441.
        /// </summary>
        public static string Wm()
        {
            return StringTable.CachedStrings[3441] ?? StringTable.Decode(3441, -1, -1);
        }

        /// <summary>
        /// Reads slot 3444, skipping 3443, which vj reads.
        /// </summary>
        public static string Wn()
        {
            return StringTable.CachedStrings[3444] ?? StringTable.Decode(3444, -1, -1);
        }

        /// <summary>
        /// Reads slot 3450.
        /// </summary>
        public static string Wo()
        {
            return StringTable.CachedStrings[3450] ?? StringTable.Decode(3450, -1, -1);
        }

        /// <summary>
        /// Reads 3421, directly after MatchRangeSeparator at 3420.
        /// </summary>
        public static string WordBoundaryPrefix()
        {
            return StringTable.CachedStrings[3421] ?? StringTable.Decode(3421, -1, -1);
        }

        /// <summary>
        /// Reads 3422; SearchTimedOutMessage follows at 3423.
        /// </summary>
        public static string WordBoundarySuffix()
        {
            return StringTable.CachedStrings[3422] ?? StringTable.Decode(3422, -1, -1);
        }

        /// <summary>
        /// Reads slot 3456; SplitterHideLabel follows at 3457.
        /// </summary>
        public static string Wp()
        {
            return StringTable.CachedStrings[3456] ?? StringTable.Decode(3456, -1, -1);
        }

        /// <summary>
        /// Reads slot 3341, one above WQ.
        /// </summary>
        public static string Wq()
        {
            return StringTable.CachedStrings[3341] ?? StringTable.Decode(3341, -1, -1);
        }

        /// <summary>
        /// Reads slot 3343.
        /// </summary>
        public static string Wr()
        {
            return StringTable.CachedStrings[3343] ?? StringTable.Decode(3343, -1, -1);
        }

        /// <summary>
        /// Reads slot 3345.
        /// </summary>
        public static string Ws()
        {
            return StringTable.CachedStrings[3345] ?? StringTable.Decode(3345, -1, -1);
        }

        /// <summary>
        /// Reads slot 3347.
        /// </summary>
        public static string Wt()
        {
            return StringTable.CachedStrings[3347] ?? StringTable.Decode(3347, -1, -1);
        }

        /// <summary>
        /// Reads slot 3349.
        /// </summary>
        public static string Wu()
        {
            return StringTable.CachedStrings[3349] ?? StringTable.Decode(3349, -1, -1);
        }

        /// <summary>
        /// Reads slot 3351.
        /// </summary>
        public static string Wv()
        {
            return StringTable.CachedStrings[3351] ?? StringTable.Decode(3351, -1, -1);
        }

        /// <summary>
        /// Reads slot 3353.
        /// </summary>
        public static string Ww()
        {
            return StringTable.CachedStrings[3353] ?? StringTable.Decode(3353, -1, -1);
        }

        /// <summary>
        /// Reads slot 3355.
        /// </summary>
        public static string Wx()
        {
            return StringTable.CachedStrings[3355] ?? StringTable.Decode(3355, -1, -1);
        }

        /// <summary>
        /// Reads slot 3329, one above WZ's 3328.
        /// </summary>
        public static string Wy()
        {
            return StringTable.CachedStrings[3329] ?? StringTable.Decode(3329, -1, -1);
        }

        /// <summary>
        /// Reads slot 3330; tV reads 3331.
        /// </summary>
        public static string Wz()
        {
            return StringTable.CachedStrings[3330] ?? StringTable.Decode(3330, -1, -1);
        }

        /// <summary>
        /// Reads slot 2951; Xb reads 2952.
        /// </summary>
        public static string XB()
        {
            return StringTable.CachedStrings[2951] ?? StringTable.Decode(2951, -1, -1);
        }

        /// <summary>
        /// Reads slot 3367; XW reads 3368.
        /// </summary>
        public static string XC()
        {
            return StringTable.CachedStrings[3367] ?? StringTable.Decode(3367, -1, -1);
        }

        /// <summary>
        /// Reads slot 2963.
        /// </summary>
        public static string XE()
        {
            return StringTable.CachedStrings[2963] ?? StringTable.Decode(2963, -1, -1);
        }

        /// <summary>
        /// Reads slot 2974; XR reads 2975.
        /// </summary>
        public static string XF()
        {
            return StringTable.CachedStrings[2974] ?? StringTable.Decode(2974, -1, -1);
        }

        /// <summary>
        /// Reads slot 2965.
        /// </summary>
        public static string XH()
        {
            return StringTable.CachedStrings[2965] ?? StringTable.Decode(2965, -1, -1);
        }

        /// <summary>
        /// Reads slot 2995.
        /// </summary>
        public static string XI()
        {
            return StringTable.CachedStrings[2995] ?? StringTable.Decode(2995, -1, -1);
        }

        /// <summary>
        /// Reads slot 2960.
        /// </summary>
        public static string XJ()
        {
            return StringTable.CachedStrings[2960] ?? StringTable.Decode(2960, -1, -1);
        }

        /// <summary>
        /// Reads slot 2957.
        /// </summary>
        public static string XK()
        {
            return StringTable.CachedStrings[2957] ?? StringTable.Decode(2957, -1, -1);
        }

        /// <summary>
        /// Reads slot 3371.
        /// </summary>
        public static string XM()
        {
            return StringTable.CachedStrings[3371] ?? StringTable.Decode(3371, -1, -1);
        }

        /// <summary>
        /// Reads slot 2947.
        /// </summary>
        public static string XN()
        {
            return StringTable.CachedStrings[2947] ?? StringTable.Decode(2947, -1, -1);
        }

        /// <summary>
        /// Reads slot 2955.
        /// </summary>
        public static string XP()
        {
            return StringTable.CachedStrings[2955] ?? StringTable.Decode(2955, -1, -1);
        }

        /// <summary>
        /// Reads slot 2968.
        /// </summary>
        public static string XQ()
        {
            return StringTable.CachedStrings[2968] ?? StringTable.Decode(2968, -1, -1);
        }

        /// <summary>
        /// Reads slot 2975.
        /// </summary>
        public static string XR()
        {
            return StringTable.CachedStrings[2975] ?? StringTable.Decode(2975, -1, -1);
        }

        /// <summary>
        /// Reads slot 3368.
        /// </summary>
        public static string XW()
        {
            return StringTable.CachedStrings[3368] ?? StringTable.Decode(3368, -1, -1);
        }

        /// <summary>
        /// Reads slot 2952; Xj reads 2953.
        /// </summary>
        public static string Xb()
        {
            return StringTable.CachedStrings[2952] ?? StringTable.Decode(2952, -1, -1);
        }

        /// <summary>
        /// Reads slot 2972.
        /// </summary>
        public static string Xc()
        {
            return StringTable.CachedStrings[2972] ?? StringTable.Decode(2972, -1, -1);
        }

        /// <summary>
        /// Reads slot 2945; Xg reads 2946.
        /// </summary>
        public static string Xd()
        {
            return StringTable.CachedStrings[2945] ?? StringTable.Decode(2945, -1, -1);
        }

        /// <summary>
        /// Reads slot 2909, directly after So's 2908.
        /// </summary>
        public static string Xe()
        {
            return StringTable.CachedStrings[2909] ?? StringTable.Decode(2909, -1, -1);
        }

        /// <summary>
        /// Reads slot 2910.
        /// </summary>
        public static string Xf()
        {
            return StringTable.CachedStrings[2910] ?? StringTable.Decode(2910, -1, -1);
        }

        /// <summary>
        /// Reads slot 2946.
        /// </summary>
        public static string Xg()
        {
            return StringTable.CachedStrings[2946] ?? StringTable.Decode(2946, -1, -1);
        }

        /// <summary>
        /// Reads slot 2976.
        /// </summary>
        public static string Xh()
        {
            return StringTable.CachedStrings[2976] ?? StringTable.Decode(2976, -1, -1);
        }

        /// <summary>
        /// Reads slot 2948.
        /// </summary>
        public static string Xi()
        {
            return StringTable.CachedStrings[2948] ?? StringTable.Decode(2948, -1, -1);
        }

        /// <summary>
        /// Reads slot 2953.
        /// </summary>
        public static string Xj()
        {
            return StringTable.CachedStrings[2953] ?? StringTable.Decode(2953, -1, -1);
        }

        /// <summary>
        /// Reads slot 3373.
        /// </summary>
        public static string Xn()
        {
            return StringTable.CachedStrings[3373] ?? StringTable.Decode(3373, -1, -1);
        }

        /// <summary>
        /// Reads slot 2956.
        /// </summary>
        public static string Xo()
        {
            return StringTable.CachedStrings[2956] ?? StringTable.Decode(2956, -1, -1);
        }

        /// <summary>
        /// Reads slot 2911; wZ reads 2912.
        /// </summary>
        public static string Xp()
        {
            return StringTable.CachedStrings[2911] ?? StringTable.Decode(2911, -1, -1);
        }

        /// <summary>
        /// Reads slot 2954.
        /// </summary>
        public static string Xs()
        {
            return StringTable.CachedStrings[2954] ?? StringTable.Decode(2954, -1, -1);
        }

        /// <summary>
        /// Reads slot 2926.
        /// </summary>
        public static string Xu()
        {
            return StringTable.CachedStrings[2926] ?? StringTable.Decode(2926, -1, -1);
        }

        /// <summary>
        /// Reads slot 2966.
        /// </summary>
        public static string Xv()
        {
            return StringTable.CachedStrings[2966] ?? StringTable.Decode(2966, -1, -1);
        }

        /// <summary>
        /// Reads slot 2958.
        /// </summary>
        public static string Xw()
        {
            return StringTable.CachedStrings[2958] ?? StringTable.Decode(2958, -1, -1);
        }

        /// <summary>
        /// Reads slot 2981.
        /// </summary>
        public static string Xz()
        {
            return StringTable.CachedStrings[2981] ?? StringTable.Decode(2981, -1, -1);
        }

        /// <summary>
        /// Reads slot 2998.
        /// </summary>
        public static string YA()
        {
            return StringTable.CachedStrings[2998] ?? StringTable.Decode(2998, -1, -1);
        }

        /// <summary>
        /// Reads slot 3005.
        /// </summary>
        public static string YB()
        {
            return StringTable.CachedStrings[3005] ?? StringTable.Decode(3005, -1, -1);
        }

        /// <summary>
        /// Reads slot 3008; LW reads 3009.
        /// </summary>
        public static string YC()
        {
            return StringTable.CachedStrings[3008] ?? StringTable.Decode(3008, -1, -1);
        }

        /// <summary>
        /// Reads slot 3011.
        /// </summary>
        public static string YD()
        {
            return StringTable.CachedStrings[3011] ?? StringTable.Decode(3011, -1, -1);
        }

        /// <summary>
        /// Reads slot 3014.
        /// </summary>
        public static string YE()
        {
            return StringTable.CachedStrings[3014] ?? StringTable.Decode(3014, -1, -1);
        }

        /// <summary>
        /// Reads slot 3016.
        /// </summary>
        public static string YF()
        {
            return StringTable.CachedStrings[3016] ?? StringTable.Decode(3016, -1, -1);
        }

        /// <summary>
        /// Reads slot 3018; Yg reads 3019.
        /// </summary>
        public static string YG()
        {
            return StringTable.CachedStrings[3018] ?? StringTable.Decode(3018, -1, -1);
        }

        /// <summary>
        /// Reads slot 3370.
        /// </summary>
        public static string YH()
        {
            return StringTable.CachedStrings[3370] ?? StringTable.Decode(3370, -1, -1);
        }

        /// <summary>
        /// Reads slot 3375.
        /// </summary>
        public static string YI()
        {
            return StringTable.CachedStrings[3375] ?? StringTable.Decode(3375, -1, -1);
        }

        /// <summary>
        /// Reads slot 3438; Yn reads 3439.
        /// </summary>
        public static string YN()
        {
            return StringTable.CachedStrings[3438] ?? StringTable.Decode(3438, -1, -1);
        }

        /// <summary>
        /// Reads slot 3004.
        /// </summary>
        public static string Ya()
        {
            return StringTable.CachedStrings[3004] ?? StringTable.Decode(3004, -1, -1);
        }

        /// <summary>
        /// Reads slot 3006.
        /// </summary>
        public static string Yb()
        {
            return StringTable.CachedStrings[3006] ?? StringTable.Decode(3006, -1, -1);
        }

        /// <summary>
        /// Reads slot 3010.
        /// </summary>
        public static string Yc()
        {
            return StringTable.CachedStrings[3010] ?? StringTable.Decode(3010, -1, -1);
        }

        /// <summary>
        /// Reads slot 3013.
        /// </summary>
        public static string Yd()
        {
            return StringTable.CachedStrings[3013] ?? StringTable.Decode(3013, -1, -1);
        }

        /// <summary>
        /// Reads slot 3015.
        /// </summary>
        public static string Ye()
        {
            return StringTable.CachedStrings[3015] ?? StringTable.Decode(3015, -1, -1);
        }

        /// <summary>
        /// Reads slot 3017.
        /// </summary>
        public static string Yf()
        {
            return StringTable.CachedStrings[3017] ?? StringTable.Decode(3017, -1, -1);
        }

        /// <summary>
        /// Reads slot 3019; wE reads 3020.
        /// </summary>
        public static string Yg()
        {
            return StringTable.CachedStrings[3019] ?? StringTable.Decode(3019, -1, -1);
        }

        /// <summary>
        /// Reads slot 3374.
        /// </summary>
        public static string Yh()
        {
            return StringTable.CachedStrings[3374] ?? StringTable.Decode(3374, -1, -1);
        }

        /// <summary>
        /// Reads slot 3376.
        /// </summary>
        public static string Yi()
        {
            return StringTable.CachedStrings[3376] ?? StringTable.Decode(3376, -1, -1);
        }

        /// <summary>
        /// Reads slot 3439, one below WM's 3440.
        /// </summary>
        public static string Yn()
        {
            return StringTable.CachedStrings[3439] ?? StringTable.Decode(3439, -1, -1);
        }

        /// <summary>
        /// Reads slot 3055, after the slots sF and sf read at 3053 and 3054.
        /// </summary>
        public static string aAT()
        {
            return StringTable.CachedStrings[3055] ?? StringTable.Decode(3055, -1, -1);
        }

        /// <summary>
        /// Reads slot 3056.
        /// </summary>
        public static string aAU()
        {
            return StringTable.CachedStrings[3056] ?? StringTable.Decode(3056, -1, -1);
        }

        /// <summary>
        /// Reads slot 3057.
        /// </summary>
        public static string aAt()
        {
            return StringTable.CachedStrings[3057] ?? StringTable.Decode(3057, -1, -1);
        }

        /// <summary>
        /// Reads slot 3060.
        /// </summary>
        public static string aAu()
        {
            return StringTable.CachedStrings[3060] ?? StringTable.Decode(3060, -1, -1);
        }

        /// <summary>
        /// Reads slot 3381. The aa* accessors together cover 3378 to 3388 without gaps.
        /// </summary>
        public static string aaB()
        {
            return StringTable.CachedStrings[3381] ?? StringTable.Decode(3381, -1, -1);
        }

        /// <summary>
        /// Reads slot 3383.
        /// </summary>
        public static string aaC()
        {
            return StringTable.CachedStrings[3383] ?? StringTable.Decode(3383, -1, -1);
        }

        /// <summary>
        /// Reads slot 3378, the lowest of the aa* slots.
        /// </summary>
        public static string aaD()
        {
            return StringTable.CachedStrings[3378] ?? StringTable.Decode(3378, -1, -1);
        }

        /// <summary>
        /// Reads slot 3385.
        /// </summary>
        public static string aaE()
        {
            return StringTable.CachedStrings[3385] ?? StringTable.Decode(3385, -1, -1);
        }

        /// <summary>
        /// Reads slot 3387.
        /// </summary>
        public static string aaF()
        {
            return StringTable.CachedStrings[3387] ?? StringTable.Decode(3387, -1, -1);
        }

        /// <summary>
        /// Reads slot 3380.
        /// </summary>
        public static string aaa()
        {
            return StringTable.CachedStrings[3380] ?? StringTable.Decode(3380, -1, -1);
        }

        /// <summary>
        /// Reads slot 3382.
        /// </summary>
        public static string aab()
        {
            return StringTable.CachedStrings[3382] ?? StringTable.Decode(3382, -1, -1);
        }

        /// <summary>
        /// Reads slot 3384.
        /// </summary>
        public static string aac()
        {
            return StringTable.CachedStrings[3384] ?? StringTable.Decode(3384, -1, -1);
        }

        /// <summary>
        /// Reads slot 3379.
        /// </summary>
        public static string aad()
        {
            return StringTable.CachedStrings[3379] ?? StringTable.Decode(3379, -1, -1);
        }

        /// <summary>
        /// Reads slot 3386.
        /// </summary>
        public static string aae()
        {
            return StringTable.CachedStrings[3386] ?? StringTable.Decode(3386, -1, -1);
        }

        /// <summary>
        /// Reads slot 3388, the highest aa* slot; HelpLine01 follows at 3389.
        /// </summary>
        public static string aaf()
        {
            return StringTable.CachedStrings[3388] ?? StringTable.Decode(3388, -1, -1);
        }

        /// <summary>
        /// Reads slot 3472; lS to lX read 3472 to 3477 in order.
        /// </summary>
        public static string lS()
        {
            return StringTable.CachedStrings[3472] ?? StringTable.Decode(3472, -1, -1);
        }

        /// <summary>
        /// Reads slot 3473.
        /// </summary>
        public static string lT()
        {
            return StringTable.CachedStrings[3473] ?? StringTable.Decode(3473, -1, -1);
        }

        /// <summary>
        /// Reads slot 3474.
        /// </summary>
        public static string lU()
        {
            return StringTable.CachedStrings[3474] ?? StringTable.Decode(3474, -1, -1);
        }

        /// <summary>
        /// Reads slot 3475.
        /// </summary>
        public static string lV()
        {
            return StringTable.CachedStrings[3475] ?? StringTable.Decode(3475, -1, -1);
        }

        /// <summary>
        /// Reads slot 3476.
        /// </summary>
        public static string lW()
        {
            return StringTable.CachedStrings[3476] ?? StringTable.Decode(3476, -1, -1);
        }

        /// <summary>
        /// Reads slot 3477; UX reads 3478.
        /// </summary>
        public static string lX()
        {
            return StringTable.CachedStrings[3477] ?? StringTable.Decode(3477, -1, -1);
        }

        /// <summary>
        /// Reads slot 3361.
        /// </summary>
        public static string mR()
        {
            return StringTable.CachedStrings[3361] ?? StringTable.Decode(3361, -1, -1);
        }

        /// <summary>
        /// Reads slot 3362.
        /// </summary>
        public static string mS()
        {
            return StringTable.CachedStrings[3362] ?? StringTable.Decode(3362, -1, -1);
        }

        /// <summary>
        /// Reads slot 3363.
        /// </summary>
        public static string mT()
        {
            return StringTable.CachedStrings[3363] ?? StringTable.Decode(3363, -1, -1);
        }

        /// <summary>
        /// Reads slot 3360.
        /// </summary>
        public static string mX()
        {
            return StringTable.CachedStrings[3360] ?? StringTable.Decode(3360, -1, -1);
        }

        /// <summary>
        /// Reads slot 3364; Na reads 3365.
        /// </summary>
        public static string mp()
        {
            return StringTable.CachedStrings[3364] ?? StringTable.Decode(3364, -1, -1);
        }

        /// <summary>
        /// Reads slot 3358.
        /// </summary>
        public static string mu()
        {
            return StringTable.CachedStrings[3358] ?? StringTable.Decode(3358, -1, -1);
        }

        /// <summary>
        /// Reads slot 3359.
        /// </summary>
        public static string mv()
        {
            return StringTable.CachedStrings[3359] ?? StringTable.Decode(3359, -1, -1);
        }

        /// <summary>
        /// Reads slot 3366.
        /// </summary>
        public static string my()
        {
            return StringTable.CachedStrings[3366] ?? StringTable.Decode(3366, -1, -1);
        }

        /// <summary>
        /// Reads slot 3357, the lowest of the m* slots.
        /// </summary>
        public static string mz()
        {
            return StringTable.CachedStrings[3357] ?? StringTable.Decode(3357, -1, -1);
        }

        /// <summary>
        /// Reads slot 3292.
        /// </summary>
        public static string rB()
        {
            return StringTable.CachedStrings[3292] ?? StringTable.Decode(3292, -1, -1);
        }

        /// <summary>
        /// Reads slot 3297. From rd on, lower-case r* accessors read even slots 3296 to 3312 and
        /// upper-case ones the odd slots 3297 to 3313.
        /// </summary>
        public static string rE()
        {
            return StringTable.CachedStrings[3297] ?? StringTable.Decode(3297, -1, -1);
        }

        /// <summary>
        /// Reads slot 3299.
        /// </summary>
        public static string rF()
        {
            return StringTable.CachedStrings[3299] ?? StringTable.Decode(3299, -1, -1);
        }

        /// <summary>
        /// Reads slot 3301.
        /// </summary>
        public static string rG()
        {
            return StringTable.CachedStrings[3301] ?? StringTable.Decode(3301, -1, -1);
        }

        /// <summary>
        /// Reads slot 3303.
        /// </summary>
        public static string rH()
        {
            return StringTable.CachedStrings[3303] ?? StringTable.Decode(3303, -1, -1);
        }

        /// <summary>
        /// Reads slot 3305.
        /// </summary>
        public static string rI()
        {
            return StringTable.CachedStrings[3305] ?? StringTable.Decode(3305, -1, -1);
        }

        /// <summary>
        /// Reads slot 3307.
        /// </summary>
        public static string rJ()
        {
            return StringTable.CachedStrings[3307] ?? StringTable.Decode(3307, -1, -1);
        }

        /// <summary>
        /// Reads slot 3309.
        /// </summary>
        public static string rK()
        {
            return StringTable.CachedStrings[3309] ?? StringTable.Decode(3309, -1, -1);
        }

        /// <summary>
        /// Reads slot 3311.
        /// </summary>
        public static string rL()
        {
            return StringTable.CachedStrings[3311] ?? StringTable.Decode(3311, -1, -1);
        }

        /// <summary>
        /// Reads slot 3313; MU reads 3314.
        /// </summary>
        public static string rM()
        {
            return StringTable.CachedStrings[3313] ?? StringTable.Decode(3313, -1, -1);
        }

        /// <summary>
        /// Reads slot 3316. Past MU's 3314 the pattern flips: upper-case r* accessors read even
        /// slots 3316 to 3326.
        /// </summary>
        public static string rN()
        {
            return StringTable.CachedStrings[3316] ?? StringTable.Decode(3316, -1, -1);
        }

        /// <summary>
        /// Reads slot 3318.
        /// </summary>
        public static string rO()
        {
            return StringTable.CachedStrings[3318] ?? StringTable.Decode(3318, -1, -1);
        }

        /// <summary>
        /// Reads slot 3320.
        /// </summary>
        public static string rP()
        {
            return StringTable.CachedStrings[3320] ?? StringTable.Decode(3320, -1, -1);
        }

        /// <summary>
        /// Reads slot 3322.
        /// </summary>
        public static string rQ()
        {
            return StringTable.CachedStrings[3322] ?? StringTable.Decode(3322, -1, -1);
        }

        /// <summary>
        /// Reads slot 3324.
        /// </summary>
        public static string rR()
        {
            return StringTable.CachedStrings[3324] ?? StringTable.Decode(3324, -1, -1);
        }

        /// <summary>
        /// Reads slot 3326.
        /// </summary>
        public static string rS()
        {
            return StringTable.CachedStrings[3326] ?? StringTable.Decode(3326, -1, -1);
        }

        /// <summary>
        /// Reads slot 3296.
        /// </summary>
        public static string rd()
        {
            return StringTable.CachedStrings[3296] ?? StringTable.Decode(3296, -1, -1);
        }

        /// <summary>
        /// Reads slot 3298.
        /// </summary>
        public static string re()
        {
            return StringTable.CachedStrings[3298] ?? StringTable.Decode(3298, -1, -1);
        }

        /// <summary>
        /// Reads slot 3300.
        /// </summary>
        public static string rf()
        {
            return StringTable.CachedStrings[3300] ?? StringTable.Decode(3300, -1, -1);
        }

        /// <summary>
        /// Reads slot 3302.
        /// </summary>
        public static string rg()
        {
            return StringTable.CachedStrings[3302] ?? StringTable.Decode(3302, -1, -1);
        }

        /// <summary>
        /// Reads slot 3304.
        /// </summary>
        public static string rh()
        {
            return StringTable.CachedStrings[3304] ?? StringTable.Decode(3304, -1, -1);
        }

        /// <summary>
        /// Reads slot 3306.
        /// </summary>
        public static string ri()
        {
            return StringTable.CachedStrings[3306] ?? StringTable.Decode(3306, -1, -1);
        }

        /// <summary>
        /// Reads slot 3308.
        /// </summary>
        public static string rj()
        {
            return StringTable.CachedStrings[3308] ?? StringTable.Decode(3308, -1, -1);
        }

        /// <summary>
        /// Reads slot 3310.
        /// </summary>
        public static string rk()
        {
            return StringTable.CachedStrings[3310] ?? StringTable.Decode(3310, -1, -1);
        }

        /// <summary>
        /// Reads slot 3312.
        /// </summary>
        public static string rl()
        {
            return StringTable.CachedStrings[3312] ?? StringTable.Decode(3312, -1, -1);
        }

        /// <summary>
        /// Reads slot 3315.
        /// </summary>
        public static string rm()
        {
            return StringTable.CachedStrings[3315] ?? StringTable.Decode(3315, -1, -1);
        }

        /// <summary>
        /// Reads slot 3317.
        /// </summary>
        public static string rn()
        {
            return StringTable.CachedStrings[3317] ?? StringTable.Decode(3317, -1, -1);
        }

        /// <summary>
        /// Reads slot 3319.
        /// </summary>
        public static string ro()
        {
            return StringTable.CachedStrings[3319] ?? StringTable.Decode(3319, -1, -1);
        }

        /// <summary>
        /// Reads slot 3321.
        /// </summary>
        public static string rp()
        {
            return StringTable.CachedStrings[3321] ?? StringTable.Decode(3321, -1, -1);
        }

        /// <summary>
        /// Reads slot 3323.
        /// </summary>
        public static string rq()
        {
            return StringTable.CachedStrings[3323] ?? StringTable.Decode(3323, -1, -1);
        }

        /// <summary>
        /// Reads slot 3325.
        /// </summary>
        public static string rr()
        {
            return StringTable.CachedStrings[3325] ?? StringTable.Decode(3325, -1, -1);
        }

        /// <summary>
        /// Reads slot 3327; WZ reads 3328.
        /// </summary>
        public static string rs()
        {
            return StringTable.CachedStrings[3327] ?? StringTable.Decode(3327, -1, -1);
        }

        /// <summary>
        /// Reads slot 3061.
        /// </summary>
        public static string sA()
        {
            return StringTable.CachedStrings[3061] ?? StringTable.Decode(3061, -1, -1);
        }

        /// <summary>
        /// Reads slot 3065.
        /// </summary>
        public static string sB()
        {
            return StringTable.CachedStrings[3065] ?? StringTable.Decode(3065, -1, -1);
        }

        /// <summary>
        /// Reads slot 3067.
        /// </summary>
        public static string sC()
        {
            return StringTable.CachedStrings[3067] ?? StringTable.Decode(3067, -1, -1);
        }

        /// <summary>
        /// Reads slot 3069; sd reads 3070.
        /// </summary>
        public static string sD()
        {
            return StringTable.CachedStrings[3069] ?? StringTable.Decode(3069, -1, -1);
        }

        /// <summary>
        /// Reads slot 2987.
        /// </summary>
        public static string sE()
        {
            return StringTable.CachedStrings[2987] ?? StringTable.Decode(2987, -1, -1);
        }

        /// <summary>
        /// Reads slot 3053, directly after GeneratedDefault at 3052.
        /// </summary>
        public static string sF()
        {
            return StringTable.CachedStrings[3053] ?? StringTable.Decode(3053, -1, -1);
        }

        /// <summary>
        /// Reads slot 3063; Sz reads 3064.
        /// </summary>
        public static string sG()
        {
            return StringTable.CachedStrings[3063] ?? StringTable.Decode(3063, -1, -1);
        }

        /// <summary>
        /// Reads slot 3058.
        /// </summary>
        public static string sH()
        {
            return StringTable.CachedStrings[3058] ?? StringTable.Decode(3058, -1, -1);
        }

        /// <summary>
        /// Reads slot 3062.
        /// </summary>
        public static string sa()
        {
            return StringTable.CachedStrings[3062] ?? StringTable.Decode(3062, -1, -1);
        }

        /// <summary>
        /// Reads slot 3066.
        /// </summary>
        public static string sb()
        {
            return StringTable.CachedStrings[3066] ?? StringTable.Decode(3066, -1, -1);
        }

        /// <summary>
        /// Reads slot 3068.
        /// </summary>
        public static string sc()
        {
            return StringTable.CachedStrings[3068] ?? StringTable.Decode(3068, -1, -1);
        }

        /// <summary>
        /// Reads slot 3070; ReplaceFrom1 follows at 3071.
        /// </summary>
        public static string sd()
        {
            return StringTable.CachedStrings[3070] ?? StringTable.Decode(3070, -1, -1);
        }

        /// <summary>
        /// Reads slot 2933.
        /// </summary>
        public static string se()
        {
            return StringTable.CachedStrings[2933] ?? StringTable.Decode(2933, -1, -1);
        }

        /// <summary>
        /// Reads slot 3054.
        /// </summary>
        public static string sf()
        {
            return StringTable.CachedStrings[3054] ?? StringTable.Decode(3054, -1, -1);
        }

        /// <summary>
        /// Reads slot 3059.
        /// </summary>
        public static string sg()
        {
            return StringTable.CachedStrings[3059] ?? StringTable.Decode(3059, -1, -1);
        }

        /// <summary>
        /// Reads slot 3481.
        /// </summary>
        public static string tP()
        {
            return StringTable.CachedStrings[3481] ?? StringTable.Decode(3481, -1, -1);
        }

        /// <summary>
        /// Reads slot 3331; Mb reads 3332.
        /// </summary>
        public static string tV()
        {
            return StringTable.CachedStrings[3331] ?? StringTable.Decode(3331, -1, -1);
        }

        /// <summary>
        /// Reads slot 3463.
        /// </summary>
        public static string uV()
        {
            return StringTable.CachedStrings[3463] ?? StringTable.Decode(3463, -1, -1);
        }

        /// <summary>
        /// Reads slot 3464; TK reads 3465.
        /// </summary>
        public static string uZ()
        {
            return StringTable.CachedStrings[3464] ?? StringTable.Decode(3464, -1, -1);
        }

        /// <summary>
        /// Reads slot 3007.
        /// </summary>
        public static string ut()
        {
            return StringTable.CachedStrings[3007] ?? StringTable.Decode(3007, -1, -1);
        }

        /// <summary>
        /// Reads slot 3461, directly after UiFontFamily at 3460.
        /// </summary>
        public static string vF()
        {
            return StringTable.CachedStrings[3461] ?? StringTable.Decode(3461, -1, -1);
        }

        /// <summary>
        /// Reads slot 3466.
        /// </summary>
        public static string vG()
        {
            return StringTable.CachedStrings[3466] ?? StringTable.Decode(3466, -1, -1);
        }

        /// <summary>
        /// Reads slot 3467.
        /// </summary>
        public static string vH()
        {
            return StringTable.CachedStrings[3467] ?? StringTable.Decode(3467, -1, -1);
        }

        /// <summary>
        /// Reads slot 3482.
        /// </summary>
        public static string vI()
        {
            return StringTable.CachedStrings[3482] ?? StringTable.Decode(3482, -1, -1);
        }

        /// <summary>
        /// Reads slot 3484, just below AutocompleteCommandText's 3485.
        /// </summary>
        public static string vJ()
        {
            return StringTable.CachedStrings[3484] ?? StringTable.Decode(3484, -1, -1);
        }

        /// <summary>
        /// Reads slot 3445.
        /// </summary>
        public static string vK()
        {
            return StringTable.CachedStrings[3445] ?? StringTable.Decode(3445, -1, -1);
        }

        /// <summary>
        /// Reads slot 3446.
        /// </summary>
        public static string vL()
        {
            return StringTable.CachedStrings[3446] ?? StringTable.Decode(3446, -1, -1);
        }

        /// <summary>
        /// Reads slot 3452.
        /// </summary>
        public static string vM()
        {
            return StringTable.CachedStrings[3452] ?? StringTable.Decode(3452, -1, -1);
        }

        /// <summary>
        /// Reads slot 3453.
        /// </summary>
        public static string vN()
        {
            return StringTable.CachedStrings[3453] ?? StringTable.Decode(3453, -1, -1);
        }

        /// <summary>
        /// Reads slot 3462.
        /// </summary>
        public static string vf()
        {
            return StringTable.CachedStrings[3462] ?? StringTable.Decode(3462, -1, -1);
        }

        /// <summary>
        /// Reads slot 3468.
        /// </summary>
        public static string vg()
        {
            return StringTable.CachedStrings[3468] ?? StringTable.Decode(3468, -1, -1);
        }

        /// <summary>
        /// Reads slot 3469; RY reads 3470.
        /// </summary>
        public static string vh()
        {
            return StringTable.CachedStrings[3469] ?? StringTable.Decode(3469, -1, -1);
        }

        /// <summary>
        /// Reads slot 3483.
        /// </summary>
        public static string vi()
        {
            return StringTable.CachedStrings[3483] ?? StringTable.Decode(3483, -1, -1);
        }

        /// <summary>
        /// Reads slot 3443.
        /// </summary>
        public static string vj()
        {
            return StringTable.CachedStrings[3443] ?? StringTable.Decode(3443, -1, -1);
        }

        /// <summary>
        /// Reads slot 3447.
        /// </summary>
        public static string vk()
        {
            return StringTable.CachedStrings[3447] ?? StringTable.Decode(3447, -1, -1);
        }

        /// <summary>
        /// Reads slot 3448.
        /// </summary>
        public static string vl()
        {
            return StringTable.CachedStrings[3448] ?? StringTable.Decode(3448, -1, -1);
        }

        /// <summary>
        /// Reads slot 3454.
        /// </summary>
        public static string vm()
        {
            return StringTable.CachedStrings[3454] ?? StringTable.Decode(3454, -1, -1);
        }

        /// <summary>
        /// Reads slot 3333. wA, wB, wa, wb, wC, wc and wD together cover 3333 to 3339.
        /// </summary>
        public static string wA()
        {
            return StringTable.CachedStrings[3333] ?? StringTable.Decode(3333, -1, -1);
        }

        /// <summary>
        /// Reads slot 3334.
        /// </summary>
        public static string wB()
        {
            return StringTable.CachedStrings[3334] ?? StringTable.Decode(3334, -1, -1);
        }

        /// <summary>
        /// Reads slot 3337.
        /// </summary>
        public static string wC()
        {
            return StringTable.CachedStrings[3337] ?? StringTable.Decode(3337, -1, -1);
        }

        /// <summary>
        /// Reads slot 3339; WQ reads 3340.
        /// </summary>
        public static string wD()
        {
            return StringTable.CachedStrings[3339] ?? StringTable.Decode(3339, -1, -1);
        }

        /// <summary>
        /// Reads slot 3020; KeywordLowerCase follows at 3021.
        /// </summary>
        public static string wE()
        {
            return StringTable.CachedStrings[3020] ?? StringTable.Decode(3020, -1, -1);
        }

        /// <summary>
        /// Reads slot 2977.
        /// </summary>
        public static string wK()
        {
            return StringTable.CachedStrings[2977] ?? StringTable.Decode(2977, -1, -1);
        }

        /// <summary>
        /// Reads slot 2961.
        /// </summary>
        public static string wL()
        {
            return StringTable.CachedStrings[2961] ?? StringTable.Decode(2961, -1, -1);
        }

        /// <summary>
        /// Reads slot 2922.
        /// </summary>
        public static string wM()
        {
            return StringTable.CachedStrings[2922] ?? StringTable.Decode(2922, -1, -1);
        }

        /// <summary>
        /// Reads slot 3369.
        /// </summary>
        public static string wN()
        {
            return StringTable.CachedStrings[3369] ?? StringTable.Decode(3369, -1, -1);
        }

        /// <summary>
        /// Reads slot 2973.
        /// </summary>
        public static string wO()
        {
            return StringTable.CachedStrings[2973] ?? StringTable.Decode(2973, -1, -1);
        }

        /// <summary>
        /// Reads slot 3372.
        /// </summary>
        public static string wQ()
        {
            return StringTable.CachedStrings[3372] ?? StringTable.Decode(3372, -1, -1);
        }

        /// <summary>
        /// Reads slot 3000.
        /// </summary>
        public static string wR()
        {
            return StringTable.CachedStrings[3000] ?? StringTable.Decode(3000, -1, -1);
        }

        /// <summary>
        /// Reads slot 2999.
        /// </summary>
        public static string wT()
        {
            return StringTable.CachedStrings[2999] ?? StringTable.Decode(2999, -1, -1);
        }

        /// <summary>
        /// Reads slot 2980.
        /// </summary>
        public static string wU()
        {
            return StringTable.CachedStrings[2980] ?? StringTable.Decode(2980, -1, -1);
        }

        /// <summary>
        /// Reads slot 2969.
        /// </summary>
        public static string wV()
        {
            return StringTable.CachedStrings[2969] ?? StringTable.Decode(2969, -1, -1);
        }

        /// <summary>
        /// Reads slot 2939.
        /// </summary>
        public static string wW()
        {
            return StringTable.CachedStrings[2939] ?? StringTable.Decode(2939, -1, -1);
        }

        /// <summary>
        /// Reads slot 2964.
        /// </summary>
        public static string wX()
        {
            return StringTable.CachedStrings[2964] ?? StringTable.Decode(2964, -1, -1);
        }

        /// <summary>
        /// Reads slot 2912.
        /// </summary>
        public static string wZ()
        {
            return StringTable.CachedStrings[2912] ?? StringTable.Decode(2912, -1, -1);
        }

        /// <summary>
        /// Reads slot 3335.
        /// </summary>
        public static string wa()
        {
            return StringTable.CachedStrings[3335] ?? StringTable.Decode(3335, -1, -1);
        }

        /// <summary>
        /// Reads slot 3336.
        /// </summary>
        public static string wb()
        {
            return StringTable.CachedStrings[3336] ?? StringTable.Decode(3336, -1, -1);
        }

        /// <summary>
        /// Reads slot 3338.
        /// </summary>
        public static string wc()
        {
            return StringTable.CachedStrings[3338] ?? StringTable.Decode(3338, -1, -1);
        }

        /// <summary>
        /// Reads slot 3295.
        /// </summary>
        public static string wd()
        {
            return StringTable.CachedStrings[3295] ?? StringTable.Decode(3295, -1, -1);
        }

        /// <summary>
        /// Reads slot 2915.
        /// </summary>
        public static string wg()
        {
            return StringTable.CachedStrings[2915] ?? StringTable.Decode(2915, -1, -1);
        }

        /// <summary>
        /// Reads slot 3001.
        /// </summary>
        public static string wk()
        {
            return StringTable.CachedStrings[3001] ?? StringTable.Decode(3001, -1, -1);
        }

        /// <summary>
        /// Reads slot 2978.
        /// </summary>
        public static string wm()
        {
            return StringTable.CachedStrings[2978] ?? StringTable.Decode(2978, -1, -1);
        }

        /// <summary>
        /// Reads slot 2979.
        /// </summary>
        public static string wn()
        {
            return StringTable.CachedStrings[2979] ?? StringTable.Decode(2979, -1, -1);
        }

        /// <summary>
        /// Reads slot 2967.
        /// </summary>
        public static string wo()
        {
            return StringTable.CachedStrings[2967] ?? StringTable.Decode(2967, -1, -1);
        }

        /// <summary>
        /// Reads slot 2949.
        /// </summary>
        public static string wr()
        {
            return StringTable.CachedStrings[2949] ?? StringTable.Decode(2949, -1, -1);
        }

        /// <summary>
        /// Reads slot 2971.
        /// </summary>
        public static string wt()
        {
            return StringTable.CachedStrings[2971] ?? StringTable.Decode(2971, -1, -1);
        }

        /// <summary>
        /// Reads slot 3002.
        /// </summary>
        public static string wu()
        {
            return StringTable.CachedStrings[3002] ?? StringTable.Decode(3002, -1, -1);
        }

        /// <summary>
        /// Reads slot 3377; aaD reads 3378.
        /// </summary>
        public static string wv()
        {
            return StringTable.CachedStrings[3377] ?? StringTable.Decode(3377, -1, -1);
        }

        /// <summary>
        /// Reads slot 2940.
        /// </summary>
        public static string ww()
        {
            return StringTable.CachedStrings[2940] ?? StringTable.Decode(2940, -1, -1);
        }

        /// <summary>
        /// Reads slot 2996.
        /// </summary>
        public static string wx()
        {
            return StringTable.CachedStrings[2996] ?? StringTable.Decode(2996, -1, -1);
        }

        /// <summary>
        /// Reads slot 2950.
        /// </summary>
        public static string wz()
        {
            return StringTable.CachedStrings[2950] ?? StringTable.Decode(2950, -1, -1);
        }

        /// <summary>
        /// Reads slot 3012.
        /// </summary>
        public static string xF()
        {
            return StringTable.CachedStrings[3012] ?? StringTable.Decode(3012, -1, -1);
        }

        /// <summary>
        /// Reads slot 2917. From xf at 2916, the x* accessors alternate lower and upper case
        /// through 2921.
        /// </summary>
        public static string xG()
        {
            return StringTable.CachedStrings[2917] ?? StringTable.Decode(2917, -1, -1);
        }

        /// <summary>
        /// Reads slot 2919.
        /// </summary>
        public static string xH()
        {
            return StringTable.CachedStrings[2919] ?? StringTable.Decode(2919, -1, -1);
        }

        /// <summary>
        /// Reads slot 2921.
        /// </summary>
        public static string xI()
        {
            return StringTable.CachedStrings[2921] ?? StringTable.Decode(2921, -1, -1);
        }

        /// <summary>
        /// Reads slot 2924.
        /// </summary>
        public static string xJ()
        {
            return StringTable.CachedStrings[2924] ?? StringTable.Decode(2924, -1, -1);
        }

        /// <summary>
        /// Reads slot 2927.
        /// </summary>
        public static string xK()
        {
            return StringTable.CachedStrings[2927] ?? StringTable.Decode(2927, -1, -1);
        }

        /// <summary>
        /// Reads slot 2929.
        /// </summary>
        public static string xL()
        {
            return StringTable.CachedStrings[2929] ?? StringTable.Decode(2929, -1, -1);
        }

        /// <summary>
        /// Reads slot 2931.
        /// </summary>
        public static string xM()
        {
            return StringTable.CachedStrings[2931] ?? StringTable.Decode(2931, -1, -1);
        }

        /// <summary>
        /// Reads slot 2934.
        /// </summary>
        public static string xN()
        {
            return StringTable.CachedStrings[2934] ?? StringTable.Decode(2934, -1, -1);
        }

        /// <summary>
        /// Reads slot 2936.
        /// </summary>
        public static string xO()
        {
            return StringTable.CachedStrings[2936] ?? StringTable.Decode(2936, -1, -1);
        }

        /// <summary>
        /// Reads slot 2938.
        /// </summary>
        public static string xP()
        {
            return StringTable.CachedStrings[2938] ?? StringTable.Decode(2938, -1, -1);
        }

        /// <summary>
        /// Reads slot 2942.
        /// </summary>
        public static string xQ()
        {
            return StringTable.CachedStrings[2942] ?? StringTable.Decode(2942, -1, -1);
        }

        /// <summary>
        /// Reads slot 2959.
        /// </summary>
        public static string xR()
        {
            return StringTable.CachedStrings[2959] ?? StringTable.Decode(2959, -1, -1);
        }

        /// <summary>
        /// Reads slot 2970.
        /// </summary>
        public static string xS()
        {
            return StringTable.CachedStrings[2970] ?? StringTable.Decode(2970, -1, -1);
        }

        /// <summary>
        /// Reads slot 2990.
        /// </summary>
        public static string xT()
        {
            return StringTable.CachedStrings[2990] ?? StringTable.Decode(2990, -1, -1);
        }

        /// <summary>
        /// Reads slot 2991.
        /// </summary>
        public static string xU()
        {
            return StringTable.CachedStrings[2991] ?? StringTable.Decode(2991, -1, -1);
        }

        /// <summary>
        /// Reads slot 3003.
        /// </summary>
        public static string xV()
        {
            return StringTable.CachedStrings[3003] ?? StringTable.Decode(3003, -1, -1);
        }

        /// <summary>
        /// Reads slot 2983.
        /// </summary>
        public static string xW()
        {
            return StringTable.CachedStrings[2983] ?? StringTable.Decode(2983, -1, -1);
        }

        /// <summary>
        /// Reads slot 2985.
        /// </summary>
        public static string xX()
        {
            return StringTable.CachedStrings[2985] ?? StringTable.Decode(2985, -1, -1);
        }

        /// <summary>
        /// Reads slot 2989.
        /// </summary>
        public static string xY()
        {
            return StringTable.CachedStrings[2989] ?? StringTable.Decode(2989, -1, -1);
        }

        /// <summary>
        /// Reads slot 2993.
        /// </summary>
        public static string xZ()
        {
            return StringTable.CachedStrings[2993] ?? StringTable.Decode(2993, -1, -1);
        }

        /// <summary>
        /// Reads slot 2916.
        /// </summary>
        public static string xf()
        {
            return StringTable.CachedStrings[2916] ?? StringTable.Decode(2916, -1, -1);
        }

        /// <summary>
        /// Reads slot 2918.
        /// </summary>
        public static string xg()
        {
            return StringTable.CachedStrings[2918] ?? StringTable.Decode(2918, -1, -1);
        }

        /// <summary>
        /// Reads slot 2920.
        /// </summary>
        public static string xh()
        {
            return StringTable.CachedStrings[2920] ?? StringTable.Decode(2920, -1, -1);
        }

        /// <summary>
        /// Reads slot 2923.
        /// </summary>
        public static string xi()
        {
            return StringTable.CachedStrings[2923] ?? StringTable.Decode(2923, -1, -1);
        }

        /// <summary>
        /// Reads slot 2925.
        /// </summary>
        public static string xj()
        {
            return StringTable.CachedStrings[2925] ?? StringTable.Decode(2925, -1, -1);
        }

        /// <summary>
        /// Reads slot 2928.
        /// </summary>
        public static string xk()
        {
            return StringTable.CachedStrings[2928] ?? StringTable.Decode(2928, -1, -1);
        }

        /// <summary>
        /// Reads slot 2930.
        /// </summary>
        public static string xl()
        {
            return StringTable.CachedStrings[2930] ?? StringTable.Decode(2930, -1, -1);
        }

        /// <summary>
        /// Reads slot 2932.
        /// </summary>
        public static string xm()
        {
            return StringTable.CachedStrings[2932] ?? StringTable.Decode(2932, -1, -1);
        }

        /// <summary>
        /// Reads slot 2935.
        /// </summary>
        public static string xn()
        {
            return StringTable.CachedStrings[2935] ?? StringTable.Decode(2935, -1, -1);
        }

        /// <summary>
        /// Reads slot 2937.
        /// </summary>
        public static string xo()
        {
            return StringTable.CachedStrings[2937] ?? StringTable.Decode(2937, -1, -1);
        }

        /// <summary>
        /// Reads slot 2941.
        /// </summary>
        public static string xp()
        {
            return StringTable.CachedStrings[2941] ?? StringTable.Decode(2941, -1, -1);
        }

        /// <summary>
        /// Reads slot 2943; SP reads 2944.
        /// </summary>
        public static string xq()
        {
            return StringTable.CachedStrings[2943] ?? StringTable.Decode(2943, -1, -1);
        }

        /// <summary>
        /// Reads slot 2913.
        /// </summary>
        public static string xr()
        {
            return StringTable.CachedStrings[2913] ?? StringTable.Decode(2913, -1, -1);
        }

        /// <summary>
        /// Reads slot 2914.
        /// </summary>
        public static string xs()
        {
            return StringTable.CachedStrings[2914] ?? StringTable.Decode(2914, -1, -1);
        }

        /// <summary>
        /// Reads slot 2988.
        /// </summary>
        public static string xt()
        {
            return StringTable.CachedStrings[2988] ?? StringTable.Decode(2988, -1, -1);
        }

        /// <summary>
        /// Reads slot 2994.
        /// </summary>
        public static string xu()
        {
            return StringTable.CachedStrings[2994] ?? StringTable.Decode(2994, -1, -1);
        }

        /// <summary>
        /// Reads slot 2982.
        /// </summary>
        public static string xv()
        {
            return StringTable.CachedStrings[2982] ?? StringTable.Decode(2982, -1, -1);
        }

        /// <summary>
        /// Reads slot 2984.
        /// </summary>
        public static string xw()
        {
            return StringTable.CachedStrings[2984] ?? StringTable.Decode(2984, -1, -1);
        }

        /// <summary>
        /// Reads slot 2986.
        /// </summary>
        public static string xx()
        {
            return StringTable.CachedStrings[2986] ?? StringTable.Decode(2986, -1, -1);
        }

        /// <summary>
        /// Reads slot 2992.
        /// </summary>
        public static string xy()
        {
            return StringTable.CachedStrings[2992] ?? StringTable.Decode(2992, -1, -1);
        }

        /// <summary>
        /// Reads slot 2997.
        /// </summary>
        public static string xz()
        {
            return StringTable.CachedStrings[2997] ?? StringTable.Decode(2997, -1, -1);
        }

        /// <summary>
        /// Reads slot 3278, directly after OpenNotesCommandText at 3277.
        /// </summary>
        public static string yA()
        {
            return StringTable.CachedStrings[3278] ?? StringTable.Decode(3278, -1, -1);
        }

        /// <summary>
        /// Reads slot 3279.
        /// </summary>
        public static string yC()
        {
            return StringTable.CachedStrings[3279] ?? StringTable.Decode(3279, -1, -1);
        }

        /// <summary>
        /// Reads slot 3280.
        /// </summary>
        public static string yF()
        {
            return StringTable.CachedStrings[3280] ?? StringTable.Decode(3280, -1, -1);
        }

        /// <summary>
        /// Reads slot 3281.
        /// </summary>
        public static string yG()
        {
            return StringTable.CachedStrings[3281] ?? StringTable.Decode(3281, -1, -1);
        }

        /// <summary>
        /// Reads slot 3283.
        /// </summary>
        public static string yH()
        {
            return StringTable.CachedStrings[3283] ?? StringTable.Decode(3283, -1, -1);
        }

        /// <summary>
        /// Reads slot 3285.
        /// </summary>
        public static string yI()
        {
            return StringTable.CachedStrings[3285] ?? StringTable.Decode(3285, -1, -1);
        }

        /// <summary>
        /// Reads slot 3287.
        /// </summary>
        public static string yJ()
        {
            return StringTable.CachedStrings[3287] ?? StringTable.Decode(3287, -1, -1);
        }

        /// <summary>
        /// Reads slot 3289.
        /// </summary>
        public static string yK()
        {
            return StringTable.CachedStrings[3289] ?? StringTable.Decode(3289, -1, -1);
        }

        /// <summary>
        /// Reads slot 3282.
        /// </summary>
        public static string yf()
        {
            return StringTable.CachedStrings[3282] ?? StringTable.Decode(3282, -1, -1);
        }

        /// <summary>
        /// Reads slot 3284.
        /// </summary>
        public static string yg()
        {
            return StringTable.CachedStrings[3284] ?? StringTable.Decode(3284, -1, -1);
        }

        /// <summary>
        /// Reads slot 3286.
        /// </summary>
        public static string yh()
        {
            return StringTable.CachedStrings[3286] ?? StringTable.Decode(3286, -1, -1);
        }

        /// <summary>
        /// Reads slot 3288.
        /// </summary>
        public static string yi()
        {
            return StringTable.CachedStrings[3288] ?? StringTable.Decode(3288, -1, -1);
        }

        /// <summary>
        /// Reads slot 3290; Vg reads 3291.
        /// </summary>
        public static string yj()
        {
            return StringTable.CachedStrings[3290] ?? StringTable.Decode(3290, -1, -1);
        }

        /// <summary>
        /// Reads slot 3294.
        /// </summary>
        public static string yl()
        {
            return StringTable.CachedStrings[3294] ?? StringTable.Decode(3294, -1, -1);
        }

        /// <summary>
        /// Reads slot 3293, one below yl's 3294.
        /// </summary>
        public static string ym()
        {
            return StringTable.CachedStrings[3293] ?? StringTable.Decode(3293, -1, -1);
        }
    }
}
