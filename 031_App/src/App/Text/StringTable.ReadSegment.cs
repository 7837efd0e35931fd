/*
 * Each numbered accessor decodes a fixed window of the shared encodedBytes array with the shared
 * textEncoding and returns the resulting string. Neither field is assigned anywhere in these
 * methods, so they must be set before any accessor is first called. No accessor caches its result
 * or changes any state, so repeated calls decode the same bytes again and the calls can run in any
 * order. Many windows overlap, nest inside one another or sit end to end, so editing a region of
 * encodedBytes can change several returned strings at once.
 */
namespace App.Text {
    using System.Text;
    
    internal sealed partial class StringTable {
        
        /// <summary>
        /// Decodes the 8 bytes at indices 11576 through 11583. ReadSegment023 starts at the same
        /// index but reads 20 bytes, so editing these 8 bytes changes both results.
        /// </summary>
        internal static string ReadSegment001() {
            // Encoding.GetString(bytes, index, count) throws ArgumentNullException when
            // encodedBytes is null, and ArgumentOutOfRangeException when the index or count is
            // negative or when index plus count runs past the end of the array. Each accessor here
            // therefore throws instead of returning partial text when the array is too short.
            return textEncoding.GetString(encodedBytes, 11576, 8);
        }
        
        /// <summary>
        /// Reads indices 58832 through 58841. ReadSegment045 starts at the same index and continues
        /// to 58859, so these 10 bytes are the first part of that longer window.
        /// </summary>
        internal static string ReadSegment002() {
            return textEncoding.GetString(encodedBytes, 58832, 10);
        }
        
        /// <summary>
        /// Reads 12 bytes, indices 213364 through 213375. ReadSegment144 starts 22 bytes later, at
        /// 213398, so these two nearby windows share no bytes.
        /// </summary>
        internal static string ReadSegment003() {
            return textEncoding.GetString(encodedBytes, 213364, 12);
        }
        
        /// <summary>
        /// Reads 40 bytes, indices 11614 through 11653. ReadSegment006 starts at the same index
        /// with 42 bytes, so it covers this whole window plus two more bytes.
        /// </summary>
        internal static string ReadSegment004() {
            return textEncoding.GetString(encodedBytes, 11614, 40);
        }
        
        internal static string ReadSegment005() {
            return textEncoding.GetString(encodedBytes, 37638, 12);
        }
        
        /// <summary>
        /// Bytes 11654 and 11655 are the only ones that this window has and ReadSegment004's lacks.
        /// Shifting the start of either accessor without the other breaks their shared prefix.
        /// </summary>
        internal static string ReadSegment006() {
            return textEncoding.GetString(encodedBytes, 11614, 42);
        }
        
        /// <summary>
        /// Reads indices 211574 through 211585. ReadSegment122 starts at 211586, the next byte, so
        /// the two windows touch without overlapping. Moving either offset alone would make them
        /// overlap or leave a gap.
        /// </summary>
        internal static string ReadSegment007() {
            return textEncoding.GetString(encodedBytes, 211574, 12);
        }
        
        /// <summary>
        /// Reads 42 bytes, from 211306 up to 211347. ReadSegment348 begins 14 bytes after this
        /// window ends, at 211362.
        /// </summary>
        internal static string ReadSegment008() {
            return textEncoding.GetString(encodedBytes, 211306, 42);
        }
        
        /// <summary>
        /// Reads indices 73354 through 73375. ReadSegment131 starts 30 bytes after this window
        /// ends, at 73406.
        /// </summary>
        internal static string ReadSegment009() {
            return textEncoding.GetString(encodedBytes, 73354, 22);
        }
        
        /// <summary>
        /// Starts at 48860, the first index past ReadSegment233's window, which covers 48822
        /// through 48859. The two windows together span 60 contiguous bytes.
        /// </summary>
        internal static string ReadSegment010() {
            return textEncoding.GetString(encodedBytes, 48860, 22);
        }
        
        internal static string ReadSegment011() {
            return textEncoding.GetString(encodedBytes, 209728, 22);
        }
        
        internal static string ReadSegment012() {
            return textEncoding.GetString(encodedBytes, 88578, 28);
        }
        
        /// <summary>
        /// This accessor, ReadSegment014 and ReadSegment015 each read 14 bytes, starting at 207320,
        /// 164528 and 206794. None of these windows overlaps another.
        /// </summary>
        internal static string ReadSegment013() {
            return textEncoding.GetString(encodedBytes, 207320, 14);
        }
        
        internal static string ReadSegment014() {
            return textEncoding.GetString(encodedBytes, 164528, 14);
        }
        
        internal static string ReadSegment015() {
            return textEncoding.GetString(encodedBytes, 206794, 14);
        }
        
        /// <summary>
        /// Reads 26 bytes from 64240, through index 64265. ReadSegment017 reads the same count from
        /// an unrelated index, 133186.
        /// </summary>
        internal static string ReadSegment016() {
            return textEncoding.GetString(encodedBytes, 64240, 26);
        }
        
        internal static string ReadSegment017() {
            return textEncoding.GetString(encodedBytes, 133186, 26);
        }
        
        /// <summary>
        /// Starts at 139644, directly after ReadSegment142's 88-byte window, which covers 139556
        /// through 139643.
        /// </summary>
        internal static string ReadSegment018() {
            return textEncoding.GetString(encodedBytes, 139644, 16);
        }
        
        internal static string ReadSegment019() {
            return textEncoding.GetString(encodedBytes, 130342, 18);
        }
        
        /// <summary>
        /// Reads 137894 through 137913. ReadSegment102 starts at 137914, so its 156-byte window
        /// follows this one with no gap.
        /// </summary>
        internal static string ReadSegment020() {
            return textEncoding.GetString(encodedBytes, 137894, 20);
        }
        
        internal static string ReadSegment021() {
            return textEncoding.GetString(encodedBytes, 136130, 20);
        }
        
        internal static string ReadSegment022() {
            return textEncoding.GetString(encodedBytes, 204030, 20);
        }
        
        /// <summary>
        /// Covers 11576 through 11595: ReadSegment001's 8 bytes plus the 12 that follow. It ends 18
        /// bytes before ReadSegment004 and ReadSegment006 begin, at 11614.
        /// </summary>
        internal static string ReadSegment023() {
            return textEncoding.GetString(encodedBytes, 11576, 20);
        }
        
        internal static string ReadSegment024() {
            return textEncoding.GetString(encodedBytes, 28858, 14);
        }
        
        internal static string ReadSegment025() {
            return textEncoding.GetString(encodedBytes, 54600, 14);
        }
        
        internal static string ReadSegment026() {
            return textEncoding.GetString(encodedBytes, 5100, 12);
        }
        
        internal static string ReadSegment027() {
            return textEncoding.GetString(encodedBytes, 80666, 22);
        }
        
        internal static string ReadSegment028() {
            return textEncoding.GetString(encodedBytes, 180606, 20);
        }
        
        /// <summary>
        /// Three accessors start at 195020: this one with 18 bytes, ReadSegment031 with 22 and
        /// ReadSegment032 with 62. The shorter windows lie inside the longer ones.
        /// </summary>
        internal static string ReadSegment029() {
            return textEncoding.GetString(encodedBytes, 195020, 18);
        }
        
        internal static string ReadSegment030() {
            return textEncoding.GetString(encodedBytes, 197440, 28);
        }
        
        internal static string ReadSegment031() {
            return textEncoding.GetString(encodedBytes, 195020, 22);
        }
        
        /// <summary>
        /// At 62 bytes this is the longest of the three windows that start at 195020. It ends at
        /// index 195081 and contains the windows of ReadSegment029 and ReadSegment031.
        /// </summary>
        internal static string ReadSegment032() {
            return textEncoding.GetString(encodedBytes, 195020, 62);
        }
        
        internal static string ReadSegment033() {
            return textEncoding.GetString(encodedBytes, 196754, 28);
        }
        
        /// <summary>
        /// Reads 71280 through 71307. ReadSegment059 (22 bytes) and ReadSegment060 (68 bytes) start
        /// at the same index, so all three share their first 22 bytes.
        /// </summary>
        internal static string ReadSegment034() {
            return textEncoding.GetString(encodedBytes, 71280, 28);
        }
        
        /// <summary>
        /// Reads 62 bytes, 225976 through 226037. ReadSegment156's window ends just before 225884,
        /// so 92 bytes separate the two.
        /// </summary>
        internal static string ReadSegment035() {
            return textEncoding.GetString(encodedBytes, 225976, 62);
        }
        
        /// <summary>
        /// Reads 22 bytes from 186936. ReadSegment037 reads 32 bytes from the same start, which
        /// adds indices 186958 through 186967.
        /// </summary>
        internal static string ReadSegment036() {
            return textEncoding.GetString(encodedBytes, 186936, 22);
        }
        
        internal static string ReadSegment037() {
            return textEncoding.GetString(encodedBytes, 186936, 32);
        }
        
        /// <summary>
        /// This 12-byte window at 70216 is the head of ReadSegment039's 22-byte window.
        /// ReadSegment296 starts later, at 70288.
        /// </summary>
        internal static string ReadSegment038() {
            return textEncoding.GetString(encodedBytes, 70216, 12);
        }
        
        internal static string ReadSegment039() {
            return textEncoding.GetString(encodedBytes, 70216, 22);
        }
        
        /// <summary>
        /// Reads 3588 through 3599. ReadSegment041 extends the same start to 22 bytes, ending at
        /// index 3609.
        /// </summary>
        internal static string ReadSegment040() {
            return textEncoding.GetString(encodedBytes, 3588, 12);
        }
        
        internal static string ReadSegment041() {
            return textEncoding.GetString(encodedBytes, 3588, 22);
        }
        
        internal static string ReadSegment042() {
            return textEncoding.GetString(encodedBytes, 183350, 24);
        }
        
        internal static string ReadSegment043() {
            return textEncoding.GetString(encodedBytes, 183196, 14);
        }
        
        internal static string ReadSegment044() {
            return textEncoding.GetString(encodedBytes, 202624, 16);
        }
        
        /// <summary>
        /// Extends ReadSegment002's 10-byte window at 58832 to 28 bytes, ending at index 58859.
        /// </summary>
        internal static string ReadSegment045() {
            return textEncoding.GetString(encodedBytes, 58832, 28);
        }
        
        internal static string ReadSegment046() {
            return textEncoding.GetString(encodedBytes, 201442, 18);
        }
        
        internal static string ReadSegment047() {
            return textEncoding.GetString(encodedBytes, 157782, 20);
        }

        internal static string ReadSegment048() {
            return textEncoding.GetString(encodedBytes, 200520, 22);
        }
        
        internal static string ReadSegment049() {
            return textEncoding.GetString(encodedBytes, 258596, 22);
        }
        
        internal static string ReadSegment050() {
            return textEncoding.GetString(encodedBytes, 217648, 22);
        }
        
        internal static string ReadSegment051() {
            return textEncoding.GetString(encodedBytes, 199202, 22);
        }
        
        internal static string ReadSegment052() {
            return textEncoding.GetString(encodedBytes, 198620, 16);
        }
        
        internal static string ReadSegment053() {
            return textEncoding.GetString(encodedBytes, 219080, 22);
        }
        
        internal static string ReadSegment054() {
            return textEncoding.GetString(encodedBytes, 226856, 26);
        }
        
        /// <summary>
        /// Reads 16 bytes at 34524. ReadSegment056 reads 56 bytes from the same index, so these 16
        /// bytes are its first part.
        /// </summary>
        internal static string ReadSegment055() {
            return textEncoding.GetString(encodedBytes, 34524, 16);
        }
        
        internal static string ReadSegment056() {
            return textEncoding.GetString(encodedBytes, 34524, 56);
        }
        
        /// <summary>
        /// Reads 80 bytes, 120328 through 120407. It begins 140 bytes after ReadSegment325's
        /// 516-byte window, which ends at index 120187.
        /// </summary>
        internal static string ReadSegment057() {
            return textEncoding.GetString(encodedBytes, 120328, 80);
        }
        
        internal static string ReadSegment058() {
            return textEncoding.GetString(encodedBytes, 145626, 74);
        }
        
        internal static string ReadSegment059() {
            return textEncoding.GetString(encodedBytes, 71280, 22);
        }
        
        /// <summary>
        /// Its 68 bytes from 71280, through index 71347, contain the windows of both ReadSegment034
        /// and ReadSegment059.
        /// </summary>
        internal static string ReadSegment060() {
            return textEncoding.GetString(encodedBytes, 71280, 68);
        }

        internal static string ReadSegment061() {
            return textEncoding.GetString(encodedBytes, 146250, 26);
        }
        
        /// <summary>
        /// Reads 14 bytes at 185912, the first part of ReadSegment064's 24-byte window at the same
        /// start.
        /// </summary>
        internal static string ReadSegment062() {
            return textEncoding.GetString(encodedBytes, 185912, 14);
        }
        
        internal static string ReadSegment063() {
            return textEncoding.GetString(encodedBytes, 287908, 18);
        }
        
        internal static string ReadSegment064() {
            return textEncoding.GetString(encodedBytes, 185912, 24);
        }
        
        internal static string ReadSegment065() {
            return textEncoding.GetString(encodedBytes, 185182, 16);
        }
        
        internal static string ReadSegment066() {
            return textEncoding.GetString(encodedBytes, 184216, 16);
        }
        
        internal static string ReadSegment067() {
            return textEncoding.GetString(encodedBytes, 78236, 28);
        }
        
        internal static string ReadSegment068() {
            return textEncoding.GetString(encodedBytes, 65934, 14);
        }
        
        /// <summary>
        /// Reads 40404 through 40449. ReadSegment280's 4-byte window at 40412 lies inside it, 8
        /// bytes from its start.
        /// </summary>
        internal static string ReadSegment069() {
            return textEncoding.GetString(encodedBytes, 40404, 46);
        }
        
        /// <summary>
        /// ReadSegment069 through ReadSegment074 all use a count of 46 with separate starts. This
        /// one reads 39424 through 39469, 22 bytes after ReadSegment247's window ends.
        /// </summary>
        internal static string ReadSegment070() {
            return textEncoding.GetString(encodedBytes, 39424, 46);
        }
        
        internal static string ReadSegment071() {
            return textEncoding.GetString(encodedBytes, 37872, 46);
        }
        
        internal static string ReadSegment072() {
            return textEncoding.GetString(encodedBytes, 66868, 46);
        }
        
        internal static string ReadSegment073() {
            return textEncoding.GetString(encodedBytes, 36402, 46);
        }
        
        internal static string ReadSegment074() {
            return textEncoding.GetString(encodedBytes, 273082, 46);
        }
        
        /// <summary>
        /// Reads 40 bytes from 31790. ReadSegment187's 20-byte window ends 68 bytes before it, at
        /// index 31721.
        /// </summary>
        internal static string ReadSegment075() {
            return textEncoding.GetString(encodedBytes, 31790, 40);
        }
        
        /// <summary>
        /// ReadSegment076 through ReadSegment080 each read 18 bytes. Their starts are 228800,
        /// 34286, 239942, 227336 and 266830, so none of them overlaps another.
        /// </summary>
        internal static string ReadSegment076() {
            return textEncoding.GetString(encodedBytes, 228800, 18);
        }
        
        internal static string ReadSegment077() {
            return textEncoding.GetString(encodedBytes, 34286, 18);
        }
        
        internal static string ReadSegment078() {
            return textEncoding.GetString(encodedBytes, 239942, 18);
        }
        
        internal static string ReadSegment079() {
            return textEncoding.GetString(encodedBytes, 227336, 18);
        }
        
        internal static string ReadSegment080() {
            return textEncoding.GetString(encodedBytes, 266830, 18);
        }
        
        internal static string ReadSegment081() {
            return textEncoding.GetString(encodedBytes, 188496, 16);
        }
        
        internal static string ReadSegment082() {
            return textEncoding.GetString(encodedBytes, 120700, 20);
        }
        
        internal static string ReadSegment083() {
            return textEncoding.GetString(encodedBytes, 37332, 22);
        }
        
        /// <summary>
        /// Reads only 6 bytes, 17608 through 17613.
        /// </summary>
        internal static string ReadSegment084() {
            return textEncoding.GetString(encodedBytes, 17608, 6);
        }
        
        internal static string ReadSegment085() {
            return textEncoding.GetString(encodedBytes, 217862, 30);
        }
        
        /// <summary>
        /// Reads 4 bytes, 228434 through 228437. No accessor here uses a count below 4.
        /// </summary>
        internal static string ReadSegment086() {
            return textEncoding.GetString(encodedBytes, 228434, 4);
        }
        
        /// <summary>
        /// Reads 212 bytes from 99800, through index 100011, which makes it one of the larger
        /// windows.
        /// </summary>
        internal static string ReadSegment087() {
            return textEncoding.GetString(encodedBytes, 99800, 212);
        }
        
        internal static string ReadSegment088() {
            return textEncoding.GetString(encodedBytes, 96614, 216);
        }
        
        internal static string ReadSegment089() {
            return textEncoding.GetString(encodedBytes, 92944, 216);
        }
        
        /// <summary>
        /// Reads 220 bytes, 89234 through 89453. Its result is decoded on every call; nothing is
        /// kept between calls.
        /// </summary>
        internal static string ReadSegment090() {
            return textEncoding.GetString(encodedBytes, 89234, 220);
        }
        
        internal static string ReadSegment091() {
            return textEncoding.GetString(encodedBytes, 218002, 180);
        }
        
        internal static string ReadSegment092() {
            return textEncoding.GetString(encodedBytes, 110848, 188);
        }
        
        internal static string ReadSegment093() {
            return textEncoding.GetString(encodedBytes, 165854, 188);
        }
        
        internal static string ReadSegment094() {
            return textEncoding.GetString(encodedBytes, 104080, 188);
        }
        
        internal static string ReadSegment095() {
            return textEncoding.GetString(encodedBytes, 124884, 180);
        }
        
        internal static string ReadSegment096() {
            return textEncoding.GetString(encodedBytes, 284526, 180);
        }
        
        internal static string ReadSegment097() {
            return textEncoding.GetString(encodedBytes, 118838, 180);
        }
        
        internal static string ReadSegment098() {
            return textEncoding.GetString(encodedBytes, 245202, 184);
        }
        
        /// <summary>
        /// Reads 148 bytes from 201040, through index 201187. ReadSegment046 starts 254 bytes
        /// later, at 201442.
        /// </summary>
        internal static string ReadSegment099() {
            return textEncoding.GetString(encodedBytes, 201040, 148);
        }
        
        internal static string ReadSegment100() {
            return textEncoding.GetString(encodedBytes, 45708, 156);
        }
        
        internal static string ReadSegment101() {
            return textEncoding.GetString(encodedBytes, 131014, 156);
        }
        
        internal static string ReadSegment102() {
            return textEncoding.GetString(encodedBytes, 137914, 156);
        }
        
        /// <summary>
        /// Reads 145394 through 145525. ReadSegment058's 74-byte window starts 100 bytes further
        /// on, at 145626.
        /// </summary>
        internal static string ReadSegment103() {
            return textEncoding.GetString(encodedBytes, 145394, 132);
        }
        
        internal static string ReadSegment104() {
            return textEncoding.GetString(encodedBytes, 143570, 140);
        }
        
        internal static string ReadSegment105() {
            return textEncoding.GetString(encodedBytes, 140978, 136);
        }
        
        internal static string ReadSegment106() {
            return textEncoding.GetString(encodedBytes, 138532, 140);
        }
        
        /// <summary>
        /// Most accessors from here to ReadSegment118 read 120 bytes, and a few read 124. Each
        /// window has its own start, so resizing one leaves the others unchanged.
        /// </summary>
        internal static string ReadSegment107() {
            return textEncoding.GetString(encodedBytes, 237724, 120);
        }
        
        internal static string ReadSegment108() {
            return textEncoding.GetString(encodedBytes, 200194, 120);
        }
        
        internal static string ReadSegment109() {
            return textEncoding.GetString(encodedBytes, 148728, 120);
        }
        
        internal static string ReadSegment110() {
            return textEncoding.GetString(encodedBytes, 147152, 124);
        }
        
        internal static string ReadSegment111() {
            return textEncoding.GetString(encodedBytes, 234030, 120);
        }
        
        internal static string ReadSegment112() {
            return textEncoding.GetString(encodedBytes, 159110, 120);
        }
        
        internal static string ReadSegment113() {
            return textEncoding.GetString(encodedBytes, 75078, 120);
        }
        
        internal static string ReadSegment114() {
            return textEncoding.GetString(encodedBytes, 154508, 124);
        }
        
        internal static string ReadSegment115() {
            return textEncoding.GetString(encodedBytes, 146060, 120);
        }
        
        internal static string ReadSegment116() {
            return textEncoding.GetString(encodedBytes, 244552, 120);
        }
        
        internal static string ReadSegment117() {
            return textEncoding.GetString(encodedBytes, 33696, 120);
        }
        
        internal static string ReadSegment118() {
            return textEncoding.GetString(encodedBytes, 163782, 124);
        }
        
        /// <summary>
        /// Reads 100 bytes, 10828 through 10927. It ends 648 bytes before ReadSegment001's window
        /// at 11576.
        /// </summary>
        internal static string ReadSegment119() {
            return textEncoding.GetString(encodedBytes, 10828, 100);
        }
        
        internal static string ReadSegment120() {
            return textEncoding.GetString(encodedBytes, 241152, 108);
        }
        
        internal static string ReadSegment121() {
            return textEncoding.GetString(encodedBytes, 172058, 108);
        }
        
        internal static string ReadSegment122() {
            return textEncoding.GetString(encodedBytes, 211586, 96);
        }
        
        internal static string ReadSegment123() {
            return textEncoding.GetString(encodedBytes, 181326, 96);
        }
        
        internal static string ReadSegment124() {
            return textEncoding.GetString(encodedBytes, 143024, 96);
        }
        
        internal static string ReadSegment125() {
            return textEncoding.GetString(encodedBytes, 177126, 100);
        }
        
        internal static string ReadSegment126() {
            return textEncoding.GetString(encodedBytes, 4494, 96);
        }
        
        internal static string ReadSegment127() {
            return textEncoding.GetString(encodedBytes, 133746, 96);
        }
        
        internal static string ReadSegment128() {
            return textEncoding.GetString(encodedBytes, 259942, 96);
        }
        
        internal static string ReadSegment129() {
            return textEncoding.GetString(encodedBytes, 184530, 100);
        }
        
        internal static string ReadSegment130() {
            return textEncoding.GetString(encodedBytes, 237420, 96);
        }
        
        internal static string ReadSegment131() {
            return textEncoding.GetString(encodedBytes, 73406, 96);
        }
        
        internal static string ReadSegment132() {
            return textEncoding.GetString(encodedBytes, 196440, 96);
        }
        
        /// <summary>
        /// Reads 124036 through 124135. ReadSegment324's 256-byte window ends at 123999, so 36
        /// bytes lie between them.
        /// </summary>
        internal static string ReadSegment133() {
            return textEncoding.GetString(encodedBytes, 124036, 100);
        }
        
        internal static string ReadSegment134() {
            return textEncoding.GetString(encodedBytes, 147300, 80);
        }
        
        internal static string ReadSegment135() {
            return textEncoding.GetString(encodedBytes, 277526, 84);
        }
        
        internal static string ReadSegment136() {
            return textEncoding.GetString(encodedBytes, 202002, 92);
        }
        
        internal static string ReadSegment137() {
            return textEncoding.GetString(encodedBytes, 199986, 92);
        }
        
        internal static string ReadSegment138() {
            return textEncoding.GetString(encodedBytes, 198408, 92);
        }
        
        internal static string ReadSegment139() {
            return textEncoding.GetString(encodedBytes, 288932, 84);
        }
        
        internal static string ReadSegment140() {
            return textEncoding.GetString(encodedBytes, 208256, 84);
        }
        
        internal static string ReadSegment141() {
            return textEncoding.GetString(encodedBytes, 206992, 84);
        }
        
        /// <summary>
        /// Covers 139556 through 139643. ReadSegment018 begins at the very next index, 139644.
        /// </summary>
        internal static string ReadSegment142() {
            return textEncoding.GetString(encodedBytes, 139556, 88);
        }
        
        internal static string ReadSegment143() {
            return textEncoding.GetString(encodedBytes, 214658, 84);
        }
        
        internal static string ReadSegment144() {
            return textEncoding.GetString(encodedBytes, 213398, 84);
        }
        
        internal static string ReadSegment145() {
            return textEncoding.GetString(encodedBytes, 82906, 84);
        }
        
        internal static string ReadSegment146() {
            return textEncoding.GetString(encodedBytes, 210874, 88);
        }
        
        internal static string ReadSegment147() {
            return textEncoding.GetString(encodedBytes, 222720, 84);
        }
        
        internal static string ReadSegment148() {
            return textEncoding.GetString(encodedBytes, 221190, 84);
        }
        
        internal static string ReadSegment149() {
            return textEncoding.GetString(encodedBytes, 148070, 84);
        }
        
        /// <summary>
        /// Reads 297078 through 297165. No other window here ends further into the array, so
        /// encodedBytes must hold at least 297166 bytes or this call throws.
        /// </summary>
        internal static string ReadSegment150() {
            return textEncoding.GetString(encodedBytes, 297078, 88);
        }
        
        internal static string ReadSegment151() {
            return textEncoding.GetString(encodedBytes, 141600, 80);
        }
        
        /// <summary>
        /// Reads 156 bytes, 50770 through 50925. ReadSegment260 begins 112 bytes after it, at
        /// 51038.
        /// </summary>
        internal static string ReadSegment152() {
            return textEncoding.GetString(encodedBytes, 50770, 156);
        }
        
        internal static string ReadSegment153() {
            return textEncoding.GetString(encodedBytes, 14536, 128);
        }
        
        internal static string ReadSegment154() {
            return textEncoding.GetString(encodedBytes, 230464, 128);
        }
        
        /// <summary>
        /// Reads 132 bytes, 227900 through 228031. ReadSegment317 starts at 228032, directly after
        /// this window.
        /// </summary>
        internal static string ReadSegment155() {
            return textEncoding.GetString(encodedBytes, 227900, 132);
        }
        
        internal static string ReadSegment156() {
            return textEncoding.GetString(encodedBytes, 225756, 128);
        }
        
        internal static string ReadSegment157() {
            return textEncoding.GetString(encodedBytes, 223890, 80);
        }
        
        internal static string ReadSegment158() {
            return textEncoding.GetString(encodedBytes, 131334, 144);
        }
        
        internal static string ReadSegment159() {
            return textEncoding.GetString(encodedBytes, 173462, 120);
        }
        
        internal static string ReadSegment160() {
            return textEncoding.GetString(encodedBytes, 243236, 120);
        }
        
        internal static string ReadSegment161() {
            return textEncoding.GetString(encodedBytes, 240648, 124);
        }
        
        internal static string ReadSegment162() {
            return textEncoding.GetString(encodedBytes, 238708, 120);
        }
        
        /// <summary>
        /// Like ReadSegment167, ReadSegment171, ReadSegment177, ReadSegment181 and ReadSegment185,
        /// this accessor ends a run of longer windows with an 80-byte window.
        /// </summary>
        internal static string ReadSegment163() {
            return textEncoding.GetString(encodedBytes, 236216, 80);
        }
        
        internal static string ReadSegment164() {
            return textEncoding.GetString(encodedBytes, 250500, 120);
        }
        
        internal static string ReadSegment165() {
            return textEncoding.GetString(encodedBytes, 157500, 124);
        }
        
        internal static string ReadSegment166() {
            return textEncoding.GetString(encodedBytes, 246782, 120);
        }
        
        internal static string ReadSegment167() {
            return textEncoding.GetString(encodedBytes, 244956, 80);
        }
        
        internal static string ReadSegment168() {
            return textEncoding.GetString(encodedBytes, 258720, 120);
        }
        
        internal static string ReadSegment169() {
            return textEncoding.GetString(encodedBytes, 256336, 124);
        }
        
        internal static string ReadSegment170() {
            return textEncoding.GetString(encodedBytes, 253500, 120);
        }
        
        internal static string ReadSegment171() {
            return textEncoding.GetString(encodedBytes, 174918, 80);
        }
        
        internal static string ReadSegment172() {
            return textEncoding.GetString(encodedBytes, 286898, 116);
        }
        
        internal static string ReadSegment173() {
            return textEncoding.GetString(encodedBytes, 192566, 96);
        }
        
        internal static string ReadSegment174() {
            return textEncoding.GetString(encodedBytes, 194096, 96);
        }
        
        internal static string ReadSegment175() {
            return textEncoding.GetString(encodedBytes, 266208, 100);
        }
        
        internal static string ReadSegment176() {
            return textEncoding.GetString(encodedBytes, 264830, 96);
        }
        
        internal static string ReadSegment177() {
            return textEncoding.GetString(encodedBytes, 262936, 80);
        }
        
        internal static string ReadSegment178() {
            return textEncoding.GetString(encodedBytes, 273316, 96);
        }
        
        internal static string ReadSegment179() {
            return textEncoding.GetString(encodedBytes, 272070, 100);
        }
        
        internal static string ReadSegment180() {
            return textEncoding.GetString(encodedBytes, 208432, 96);
        }
        
        internal static string ReadSegment181() {
            return textEncoding.GetString(encodedBytes, 39532, 80);
        }
        
        internal static string ReadSegment182() {
            return textEncoding.GetString(encodedBytes, 282760, 96);
        }
        
        internal static string ReadSegment183() {
            return textEncoding.GetString(encodedBytes, 277788, 100);
        }
        
        internal static string ReadSegment184() {
            return textEncoding.GetString(encodedBytes, 268722, 96);
        }
        
        internal static string ReadSegment185() {
            return textEncoding.GetString(encodedBytes, 274680, 80);
        }
        
        /// <summary>
        /// ReadSegment186 through ReadSegment208 all read 20 bytes. Their starts, such as 86096,
        /// 31702 and 109662 here, are all at least 20 apart, so no two of these windows overlap.
        /// </summary>
        internal static string ReadSegment186() {
            return textEncoding.GetString(encodedBytes, 86096, 20);
        }
        
        internal static string ReadSegment187() {
            return textEncoding.GetString(encodedBytes, 31702, 20);
        }
        
        internal static string ReadSegment188() {
            return textEncoding.GetString(encodedBytes, 109662, 20);
        }
        
        internal static string ReadSegment189() {
            return textEncoding.GetString(encodedBytes, 84486, 20);
        }
        
        internal static string ReadSegment190() {
            return textEncoding.GetString(encodedBytes, 83922, 20);
        }
        
        internal static string ReadSegment191() {
            return textEncoding.GetString(encodedBytes, 83544, 20);
        }
        
        internal static string ReadSegment192() {
            return textEncoding.GetString(encodedBytes, 138380, 20);
        }
        
        internal static string ReadSegment193() {
            return textEncoding.GetString(encodedBytes, 83090, 20);
        }
        
        internal static string ReadSegment194() {
            return textEncoding.GetString(encodedBytes, 82682, 20);
        }
        
        internal static string ReadSegment195() {
            return textEncoding.GetString(encodedBytes, 82420, 20);
        }
        
        internal static string ReadSegment196() {
            return textEncoding.GetString(encodedBytes, 82090, 20);
        }
        
        internal static string ReadSegment197() {
            return textEncoding.GetString(encodedBytes, 113156, 20);
        }
        
        internal static string ReadSegment198() {
            return textEncoding.GetString(encodedBytes, 81442, 20);
        }
        
        internal static string ReadSegment199() {
            return textEncoding.GetString(encodedBytes, 81002, 20);
        }

        internal static string ReadSegment200() {
            return textEncoding.GetString(encodedBytes, 80722, 20);
        }
        
        internal static string ReadSegment201() {
            return textEncoding.GetString(encodedBytes, 133152, 20);
        }
        
        internal static string ReadSegment202() {
            return textEncoding.GetString(encodedBytes, 56398, 20);
        }
        
        internal static string ReadSegment203() {
            return textEncoding.GetString(encodedBytes, 79954, 20);
        }
        
        /// <summary>
        /// Starts at 79620, the index right after ReadSegment256's window, which covers 79574
        /// through 79619.
        /// </summary>
        internal static string ReadSegment204() {
            return textEncoding.GetString(encodedBytes, 79620, 20);
        }
        
        internal static string ReadSegment205() {
            return textEncoding.GetString(encodedBytes, 101422, 20);
        }
        
        /// <summary>
        /// Starts at 78958. ReadSegment273's 10-byte window ends at 78957, so the two meet without
        /// sharing a byte.
        /// </summary>
        internal static string ReadSegment206() {
            return textEncoding.GetString(encodedBytes, 78958, 20);
        }
        
        internal static string ReadSegment207() {
            return textEncoding.GetString(encodedBytes, 78782, 20);
        }
        
        internal static string ReadSegment208() {
            return textEncoding.GetString(encodedBytes, 78210, 20);
        }
        
        /// <summary>
        /// ReadSegment209 through ReadSegment212 each read 14 bytes, from 22790, 16640, 21860 and
        /// 21562.
        /// </summary>
        internal static string ReadSegment209() {
            return textEncoding.GetString(encodedBytes, 22790, 14);
        }
        
        internal static string ReadSegment210() {
            return textEncoding.GetString(encodedBytes, 16640, 14);
        }
        
        internal static string ReadSegment211() {
            return textEncoding.GetString(encodedBytes, 21860, 14);
        }
        
        internal static string ReadSegment212() {
            return textEncoding.GetString(encodedBytes, 21562, 14);
        }
        
        internal static string ReadSegment213() {
            return textEncoding.GetString(encodedBytes, 187310, 16);
        }
        
        internal static string ReadSegment214() {
            return textEncoding.GetString(encodedBytes, 23390, 16);
        }
        
        internal static string ReadSegment215() {
            return textEncoding.GetString(encodedBytes, 8916, 16);
        }
        
        internal static string ReadSegment216() {
            return textEncoding.GetString(encodedBytes, 240144, 16);
        }
        
        internal static string ReadSegment217() {
            return textEncoding.GetString(encodedBytes, 8294, 18);
        }
        
        /// <summary>
        /// Reads 7302 through 7327. The 4-byte windows of ReadSegment308 (7308), ReadSegment307
        /// (7316) and ReadSegment309 (7324) lie inside it. ReadSegment314 starts at 7332, outside
        /// it.
        /// </summary>
        internal static string ReadSegment218() {
            return textEncoding.GetString(encodedBytes, 7302, 26);
        }
        
        /// <summary>
        /// Reads 132 through 135. ReadSegment221 covers 128 through 131, ReadSegment299 covers both
        /// windows as 128 through 135, and ReadSegment312 covers 132 through 137.
        /// </summary>
        internal static string ReadSegment219() {
            return textEncoding.GetString(encodedBytes, 132, 4);
        }
        
        internal static string ReadSegment220() {
            return textEncoding.GetString(encodedBytes, 18968, 6);
        }
        
        /// <summary>
        /// Reads 128 through 131. No accessor starts lower than index 128, so the bytes below it
        /// are never read here.
        /// </summary>
        internal static string ReadSegment221() {
            return textEncoding.GetString(encodedBytes, 128, 4);
        }
        
        internal static string ReadSegment222() {
            return textEncoding.GetString(encodedBytes, 70798, 16);
        }
        
        internal static string ReadSegment223() {
            return textEncoding.GetString(encodedBytes, 53162, 12);
        }
        
        internal static string ReadSegment224() {
            return textEncoding.GetString(encodedBytes, 117114, 18);
        }
        
        internal static string ReadSegment225() {
            return textEncoding.GetString(encodedBytes, 36524, 6);
        }
        
        /// <summary>
        /// Reads 34 bytes from 197282, through index 197315. ReadSegment030 starts 124 bytes later,
        /// at 197440.
        /// </summary>
        internal static string ReadSegment226() {
            return textEncoding.GetString(encodedBytes, 197282, 34);
        }
        
        internal static string ReadSegment227() {
            return textEncoding.GetString(encodedBytes, 203996, 34);
        }
        
        internal static string ReadSegment228() {
            return textEncoding.GetString(encodedBytes, 38554, 24);
        }
        
        internal static string ReadSegment229() {
            return textEncoding.GetString(encodedBytes, 25240, 8);
        }
        
        /// <summary>
        /// Reads 50296 through 50349. ReadSegment252 reads 50310 through 50349, so the two share
        /// their last 40 bytes.
        /// </summary>
        internal static string ReadSegment230() {
            return textEncoding.GetString(encodedBytes, 50296, 54);
        }
        
        internal static string ReadSegment231() {
            return textEncoding.GetString(encodedBytes, 54360, 34);
        }
        
        internal static string ReadSegment232() {
            return textEncoding.GetString(encodedBytes, 49368, 42);
        }
        
        /// <summary>
        /// Reads 48822 through 48859. ReadSegment010 continues from 48860 with no gap.
        /// </summary>
        internal static string ReadSegment233() {
            return textEncoding.GetString(encodedBytes, 48822, 38);
        }
        
        internal static string ReadSegment234() {
            return textEncoding.GetString(encodedBytes, 48176, 30);
        }
        
        internal static string ReadSegment235() {
            return textEncoding.GetString(encodedBytes, 69370, 52);
        }
        
        internal static string ReadSegment236() {
            return textEncoding.GetString(encodedBytes, 46372, 22);
        }
        
        /// <summary>
        /// Reads 4 bytes, 19062 through 19065.
        /// </summary>
        internal static string ReadSegment237() {
            return textEncoding.GetString(encodedBytes, 19062, 4);
        }
        
        /// <summary>
        /// ReadSegment238 through ReadSegment246 each read 34 bytes, from widely spaced starts such
        /// as 45594, 295118 and 44534. None of these nine windows overlaps another.
        /// </summary>
        internal static string ReadSegment238() {
            return textEncoding.GetString(encodedBytes, 45594, 34);
        }
        
        internal static string ReadSegment239() {
            return textEncoding.GetString(encodedBytes, 295118, 34);
        }
        
        internal static string ReadSegment240() {
            return textEncoding.GetString(encodedBytes, 44534, 34);
        }
        
        internal static string ReadSegment241() {
            return textEncoding.GetString(encodedBytes, 169670, 34);
        }
        
        internal static string ReadSegment242() {
            return textEncoding.GetString(encodedBytes, 42370, 34);
        }
        
        internal static string ReadSegment243() {
            return textEncoding.GetString(encodedBytes, 41838, 34);
        }
        
        internal static string ReadSegment244() {
            return textEncoding.GetString(encodedBytes, 277162, 34);
        }
        
        internal static string ReadSegment245() {
            return textEncoding.GetString(encodedBytes, 274460, 34);
        }
        
        internal static string ReadSegment246() {
            return textEncoding.GetString(encodedBytes, 92160, 34);
        }
        
        /// <summary>
        /// Reads 39358 through 39401. ReadSegment261 ends at 39357, directly before this window
        /// begins.
        /// </summary>
        internal static string ReadSegment247() {
            return textEncoding.GetString(encodedBytes, 39358, 44);
        }
        
        /// <summary>
        /// Reads 53128 through 53175. ReadSegment223's window, 53162 through 53173, lies inside it.
        /// </summary>
        internal static string ReadSegment248() {
            return textEncoding.GetString(encodedBytes, 53128, 48);
        }
        
        internal static string ReadSegment249() {
            return textEncoding.GetString(encodedBytes, 52452, 16);
        }
        
        internal static string ReadSegment250() {
            return textEncoding.GetString(encodedBytes, 62936, 46);
        }
        
        internal static string ReadSegment251() {
            return textEncoding.GetString(encodedBytes, 148028, 22);
        }
        
        internal static string ReadSegment252() {
            return textEncoding.GetString(encodedBytes, 50310, 40);
        }
        
        /// <summary>
        /// Starts at 239960, the first index past ReadSegment078's window, which covers 239942
        /// through 239959.
        /// </summary>
        internal static string ReadSegment253() {
            return textEncoding.GetString(encodedBytes, 239960, 14);
        }
        
        internal static string ReadSegment254() {
            return textEncoding.GetString(encodedBytes, 237562, 18);
        }
        
        internal static string ReadSegment255() {
            return textEncoding.GetString(encodedBytes, 196842, 26);
        }
        
        /// <summary>
        /// Reads 46 bytes, 79574 through 79619, and ends right where ReadSegment204 begins.
        /// </summary>
        internal static string ReadSegment256() {
            return textEncoding.GetString(encodedBytes, 79574, 46);
        }
        
        internal static string ReadSegment257() {
            return textEncoding.GetString(encodedBytes, 276582, 46);
        }
        
        internal static string ReadSegment258() {
            return textEncoding.GetString(encodedBytes, 97358, 60);
        }
        
        internal static string ReadSegment259() {
            return textEncoding.GetString(encodedBytes, 267340, 54);
        }
        
        internal static string ReadSegment260() {
            return textEncoding.GetString(encodedBytes, 51038, 26);
        }
        
        /// <summary>
        /// Reads 36 bytes, 39322 through 39357, which ends where ReadSegment247's window starts.
        /// </summary>
        internal static string ReadSegment261() {
            return textEncoding.GetString(encodedBytes, 39322, 36);
        }
        
        internal static string ReadSegment262() {
            return textEncoding.GetString(encodedBytes, 116266, 36);
        }
        
        internal static string ReadSegment263() {
            return textEncoding.GetString(encodedBytes, 233770, 46);
        }
        
        internal static string ReadSegment264() {
            return textEncoding.GetString(encodedBytes, 48258, 40);
        }
        
        internal static string ReadSegment265() {
            return textEncoding.GetString(encodedBytes, 295162, 42);
        }
        
        internal static string ReadSegment266() {
            return textEncoding.GetString(encodedBytes, 75454, 6);
        }
        
        /// <summary>
        /// Reads 38124 through 38147. ReadSegment269 starts 8 bytes later with 8 fewer bytes, so it
        /// reads exactly the last 16 bytes of this window.
        /// </summary>
        internal static string ReadSegment267() {
            return textEncoding.GetString(encodedBytes, 38124, 24);
        }
        
        internal static string ReadSegment268() {
            return textEncoding.GetString(encodedBytes, 86594, 24);
        }
        
        internal static string ReadSegment269() {
            return textEncoding.GetString(encodedBytes, 38132, 16);
        }
        
        /// <summary>
        /// Same layout as ReadSegment267: this window covers 79770 through 79793, and
        /// ReadSegment271 covers its last 16 bytes, 79778 through 79793.
        /// </summary>
        internal static string ReadSegment270() {
            return textEncoding.GetString(encodedBytes, 79770, 24);
        }
        
        internal static string ReadSegment271() {
            return textEncoding.GetString(encodedBytes, 79778, 16);
        }
        
        internal static string ReadSegment272() {
            return textEncoding.GetString(encodedBytes, 79184, 20);
        }
        
        /// <summary>
        /// Reads 78948 through 78957, between ReadSegment274's window (which ends at 78845) and
        /// ReadSegment206's window, which starts at 78958.
        /// </summary>
        internal static string ReadSegment273() {
            return textEncoding.GetString(encodedBytes, 78948, 10);
        }

        internal static string ReadSegment274() {
            return textEncoding.GetString(encodedBytes, 78832, 14);
        }
        
        internal static string ReadSegment275() {
            return textEncoding.GetString(encodedBytes, 211114, 14);
        }
        
        internal static string ReadSegment276() {
            return textEncoding.GetString(encodedBytes, 154998, 34);
        }
        
        internal static string ReadSegment277() {
            return textEncoding.GetString(encodedBytes, 49216, 16);
        }
        
        internal static string ReadSegment278() {
            return textEncoding.GetString(encodedBytes, 77362, 16);
        }
        
        internal static string ReadSegment279() {
            return textEncoding.GetString(encodedBytes, 282394, 34);
        }
        
        /// <summary>
        /// Reads 4 bytes at 40412, inside ReadSegment069's 46-byte window, from offset 8 to offset
        /// 11 of that window.
        /// </summary>
        internal static string ReadSegment280() {
            return textEncoding.GetString(encodedBytes, 40412, 4);
        }
        
        internal static string ReadSegment281() {
            return textEncoding.GetString(encodedBytes, 18166, 34);
        }
        
        internal static string ReadSegment282() {
            return textEncoding.GetString(encodedBytes, 75546, 30);
        }
        
        internal static string ReadSegment283() {
            return textEncoding.GetString(encodedBytes, 106712, 20);
        }
        
        internal static string ReadSegment284() {
            return textEncoding.GetString(encodedBytes, 33304, 22);
        }
        
        internal static string ReadSegment285() {
            return textEncoding.GetString(encodedBytes, 207838, 32);
        }
        
        internal static string ReadSegment286() {
            return textEncoding.GetString(encodedBytes, 73542, 28);
        }
        
        internal static string ReadSegment287() {
            return textEncoding.GetString(encodedBytes, 284862, 20);
        }
        
        internal static string ReadSegment288() {
            return textEncoding.GetString(encodedBytes, 72860, 20);
        }
        
        internal static string ReadSegment289() {
            return textEncoding.GetString(encodedBytes, 72642, 16);
        }
        
        internal static string ReadSegment290() {
            return textEncoding.GetString(encodedBytes, 72438, 32);
        }
        
        internal static string ReadSegment291() {
            return textEncoding.GetString(encodedBytes, 71578, 16);
        }
        
        internal static string ReadSegment292() {
            return textEncoding.GetString(encodedBytes, 10032, 6);
        }
        
        internal static string ReadSegment293() {
            return textEncoding.GetString(encodedBytes, 71074, 30);
        }
        
        internal static string ReadSegment294() {
            return textEncoding.GetString(encodedBytes, 208766, 18);
        }
        
        internal static string ReadSegment295() {
            return textEncoding.GetString(encodedBytes, 108054, 36);
        }
        
        internal static string ReadSegment296() {
            return textEncoding.GetString(encodedBytes, 70288, 40);
        }
        
        internal static string ReadSegment297() {
            return textEncoding.GetString(encodedBytes, 69276, 20);
        }
        
        internal static string ReadSegment298() {
            return textEncoding.GetString(encodedBytes, 83312, 16);
        }
        
        /// <summary>
        /// Its range, 128 through 135, is exactly ReadSegment221's window followed by
        /// ReadSegment219's window.
        /// </summary>
        internal static string ReadSegment299() {
            return textEncoding.GetString(encodedBytes, 128, 8);
        }
        
        internal static string ReadSegment300() {
            return textEncoding.GetString(encodedBytes, 18796, 8);
        }
        
        internal static string ReadSegment301() {
            return textEncoding.GetString(encodedBytes, 16916, 8);
        }
        
        /// <summary>
        /// Reads 32674 through 32681. ReadSegment316 reads 32678 through 32683 and so shares this
        /// window's last 4 bytes. ReadSegment305 then starts at 32684.
        /// </summary>
        internal static string ReadSegment302() {
            return textEncoding.GetString(encodedBytes, 32674, 8);
        }
        
        /// <summary>
        /// Reads 1864 through 1867, directly after ReadSegment311's window at 1860 through 1863.
        /// </summary>
        internal static string ReadSegment303() {
            return textEncoding.GetString(encodedBytes, 1864, 4);
        }
        
        internal static string ReadSegment304() {
            return textEncoding.GetString(encodedBytes, 4668, 4);
        }
        
        internal static string ReadSegment305() {
            return textEncoding.GetString(encodedBytes, 32684, 8);
        }
        
        internal static string ReadSegment306() {
            return textEncoding.GetString(encodedBytes, 84088, 12);
        }
        
        internal static string ReadSegment307() {
            return textEncoding.GetString(encodedBytes, 7316, 4);
        }
        
        internal static string ReadSegment308() {
            return textEncoding.GetString(encodedBytes, 7308, 4);
        }
        
        internal static string ReadSegment309() {
            return textEncoding.GetString(encodedBytes, 7324, 4);
        }
        
        internal static string ReadSegment310() {
            return textEncoding.GetString(encodedBytes, 4644, 4);
        }
        
        internal static string ReadSegment311() {
            return textEncoding.GetString(encodedBytes, 1860, 4);
        }
        
        /// <summary>
        /// Reads 132 through 137. It contains ReadSegment219's 4 bytes and the 2 bytes after them.
        /// </summary>
        internal static string ReadSegment312() {
            return textEncoding.GetString(encodedBytes, 132, 6);
        }
        
        internal static string ReadSegment313() {
            return textEncoding.GetString(encodedBytes, 5770, 6);
        }

        internal static string ReadSegment314() {
            return textEncoding.GetString(encodedBytes, 7332, 6);
        }
        
        internal static string ReadSegment315() {
            return textEncoding.GetString(encodedBytes, 21996, 6);
        }
        
        internal static string ReadSegment316() {
            return textEncoding.GetString(encodedBytes, 32678, 6);
        }
        
        /// <summary>
        /// Reads 256 bytes, 228032 through 228287, which starts directly after ReadSegment155's
        /// window.
        /// </summary>
        internal static string ReadSegment317() {
            return textEncoding.GetString(encodedBytes, 228032, 256);
        }
        
        internal static string ReadSegment318() {
            return textEncoding.GetString(encodedBytes, 108126, 256);
        }
        
        internal static string ReadSegment319() {
            return textEncoding.GetString(encodedBytes, 103430, 256);
        }
        
        /// <summary>
        /// At 516 bytes, 98662 through 99177, this ties with ReadSegment325 as the largest count
        /// used here.
        /// </summary>
        internal static string ReadSegment320() {
            return textEncoding.GetString(encodedBytes, 98662, 516);
        }
        
        internal static string ReadSegment321() {
            return textEncoding.GetString(encodedBytes, 22406, 256);
        }
        
        /// <summary>
        /// Reads 4 bytes at 604, in the middle of a run whose other windows are 256 or 516 bytes
        /// long.
        /// </summary>
        internal static string ReadSegment322() {
            return textEncoding.GetString(encodedBytes, 604, 4);
        }
        
        internal static string ReadSegment323() {
            return textEncoding.GetString(encodedBytes, 128906, 256);
        }
        
        internal static string ReadSegment324() {
            return textEncoding.GetString(encodedBytes, 123744, 256);
        }
        
        internal static string ReadSegment325() {
            return textEncoding.GetString(encodedBytes, 119672, 516);
        }
        
        /// <summary>
        /// ReadSegment326 through ReadSegment333 mostly read 192 bytes. ReadSegment329 and
        /// ReadSegment333 read 388 bytes each, and ReadSegment332 reads 190.
        /// </summary>
        internal static string ReadSegment326() {
            return textEncoding.GetString(encodedBytes, 166198, 192);
        }
        
        internal static string ReadSegment327() {
            return textEncoding.GetString(encodedBytes, 42504, 192);
        }
        
        internal static string ReadSegment328() {
            return textEncoding.GetString(encodedBytes, 55684, 192);
        }
        
        internal static string ReadSegment329() {
            return textEncoding.GetString(encodedBytes, 139838, 388);
        }
        
        internal static string ReadSegment330() {
            return textEncoding.GetString(encodedBytes, 149146, 192);
        }
        
        internal static string ReadSegment331() {
            return textEncoding.GetString(encodedBytes, 127036, 192);
        }
        
        /// <summary>
        /// Reads 190 bytes from 158538, through index 158727.
        /// </summary>
        internal static string ReadSegment332() {
            return textEncoding.GetString(encodedBytes, 158538, 190);
        }
        
        internal static string ReadSegment333() {
            return textEncoding.GetString(encodedBytes, 155094, 388);
        }
        
        /// <summary>
        /// ReadSegment334 through ReadSegment341 mostly read 160 bytes. ReadSegment337 and
        /// ReadSegment341 read 324 bytes each.
        /// </summary>
        internal static string ReadSegment334() {
            return textEncoding.GetString(encodedBytes, 169800, 160);
        }
        
        internal static string ReadSegment335() {
            return textEncoding.GetString(encodedBytes, 176618, 160);
        }
        
        internal static string ReadSegment336() {
            return textEncoding.GetString(encodedBytes, 109962, 160);
        }
        
        internal static string ReadSegment337() {
            return textEncoding.GetString(encodedBytes, 171504, 324);
        }
        
        internal static string ReadSegment338() {
            return textEncoding.GetString(encodedBytes, 43986, 160);
        }

        internal static string ReadSegment339() {
            return textEncoding.GetString(encodedBytes, 190422, 160);
        }
        
        internal static string ReadSegment340() {
            return textEncoding.GetString(encodedBytes, 215448, 160);
        }
        
        internal static string ReadSegment341() {
            return textEncoding.GetString(encodedBytes, 186176, 324);
        }
        
        /// <summary>
        /// ReadSegment342 through ReadSegment349 mostly read 128 bytes. ReadSegment345 and
        /// ReadSegment349 read 260 bytes each.
        /// </summary>
        internal static string ReadSegment342() {
            return textEncoding.GetString(encodedBytes, 215302, 128);
        }
        
        internal static string ReadSegment343() {
            return textEncoding.GetString(encodedBytes, 202986, 128);
        }
        
        internal static string ReadSegment344() {
            return textEncoding.GetString(encodedBytes, 51200, 128);
        }
        
        internal static string ReadSegment345() {
            return textEncoding.GetString(encodedBytes, 192090, 260);
        }
        
        internal static string ReadSegment346() {
            return textEncoding.GetString(encodedBytes, 132916, 128);
        }
        
        internal static string ReadSegment347() {
            return textEncoding.GetString(encodedBytes, 85640, 128);
        }
        
        internal static string ReadSegment348() {
            return textEncoding.GetString(encodedBytes, 211362, 128);
        }
        
        internal static string ReadSegment349() {
            return textEncoding.GetString(encodedBytes, 290922, 260);
        }
        
        /// <summary>
        /// ReadSegment350 through ReadSegment354 mostly read 112 bytes. ReadSegment353 reads 228
        /// bytes.
        /// </summary>
        internal static string ReadSegment350() {
            return textEncoding.GetString(encodedBytes, 234700, 112);
        }
        
        internal static string ReadSegment351() {
            return textEncoding.GetString(encodedBytes, 223612, 112);
        }
        
        internal static string ReadSegment352() {
            return textEncoding.GetString(encodedBytes, 221960, 112);
        }
        
        internal static string ReadSegment353() {
            return textEncoding.GetString(encodedBytes, 219658, 228);
        }
        
        /// <summary>
        /// Reads 112 bytes, 178354 through 178465. Like every accessor here, it returns a freshly
        /// decoded string on each call.
        /// </summary>
        internal static string ReadSegment354() {
            return textEncoding.GetString(encodedBytes, 178354, 112);
        }
    }
}
