/*
 * Hands out fixed pieces of text by decoding ranges of bytes from one shared byte array. Each
 * method passes the static encodedBytes array, a constant start offset and a constant byte count
 * to textEncoding.GetString, then returns what that call produces. The two numbers in every
 * method's name are the offset and the count that method passes. The accessors share only those
 * two static fields and keep no state, so they can be called in any order, but both fields must be
 * assigned before the first call. Nothing is cached, so each call decodes its range again.
 */
namespace App.Text {
    internal sealed partial class StringTable {
        /// <summary>
        /// Decodes the 8 bytes at indexes 139136 through 139143. GetString reads count bytes
        /// starting at index, so the last byte read is offset + count - 1, here 139136 + 8 - 1 =
        /// 139143. If encodedBytes is null, GetString throws ArgumentNullException. If the array
        /// holds fewer than offset + count bytes, 139144 here, it throws
        /// ArgumentOutOfRangeException. No accessor catches either exception, so it goes straight
        /// to the caller.
        /// </summary>
        internal static string ReadSegment_139136_8() { return textEncoding.GetString(StringTable.encodedBytes, 139136, 8); }
        /// <summary>
        /// Offsets here do not follow method order. Most 8-byte accessors down to
        /// ReadSegment_99436_8 fall between 131976 and 139136 and mostly decrease, yet this one
        /// jumps to 170832, and ten others, such as 52092 or 277924, lie far outside that band. A
        /// method's place in the file says nothing about where its bytes are, so look for
        /// neighbouring ranges by offset, not by position.
        /// </summary>
        internal static string ReadSegment_170832_8() { return textEncoding.GetString(StringTable.encodedBytes, 170832, 8); }
        /// <summary>
        /// Ends exactly where ReadSegment_138808_18 begins, since 138800 + 8 = 138808. The two
        /// ranges touch without sharing a byte, and raising this count above 8 would make the two
        /// accessors decode some of the same bytes.
        /// </summary>
        internal static string ReadSegment_138800_8() { return textEncoding.GetString(StringTable.encodedBytes, 138800, 8); }
        /// <summary>
        /// Sits between two neighbours with no gap. ReadSegment_136470_8 covers 136470 to 136477,
        /// this one covers 136478 to 136485, and ReadSegment_136486_10 covers 136486 to 136495, so
        /// the three read one unbroken run of 26 bytes. Moving any one of these offsets opens a gap
        /// or an overlap in that run.
        /// </summary>
        internal static string ReadSegment_136478_8() { return textEncoding.GetString(StringTable.encodedBytes, 136478, 8); }
        internal static string ReadSegment_138524_8() { return textEncoding.GetString(StringTable.encodedBytes, 138524, 8); }

        internal static string ReadSegment_138310_8() { return textEncoding.GetString(StringTable.encodedBytes, 138310, 8); }
        internal static string ReadSegment_138070_8() { return textEncoding.GetString(StringTable.encodedBytes, 138070, 8); }
        internal static string ReadSegment_137814_8() { return textEncoding.GetString(StringTable.encodedBytes, 137814, 8); }
        /// <summary>
        /// A method's result depends only on its two constants and the shared array. If the offset
        /// or count in a body is edited, the name has to change with it, because readers rely on
        /// the name to tell which bytes a call decodes. For example, changing this body to read 10
        /// bytes while keeping the name ReadSegment_52092_8 would leave a name that reports a range
        /// two bytes short.
        /// </summary>
        internal static string ReadSegment_52092_8() { return textEncoding.GetString(StringTable.encodedBytes, 52092, 8); }
        internal static string ReadSegment_120266_8() { return textEncoding.GetString(StringTable.encodedBytes, 120266, 8); }
        internal static string ReadSegment_137282_8() { return textEncoding.GetString(StringTable.encodedBytes, 137282, 8); }
        internal static string ReadSegment_154954_8() { return textEncoding.GetString(StringTable.encodedBytes, 154954, 8); }
        internal static string ReadSegment_137026_8() { return textEncoding.GetString(StringTable.encodedBytes, 137026, 8); }
        internal static string ReadSegment_259552_8() { return textEncoding.GetString(StringTable.encodedBytes, 259552, 8); }
        internal static string ReadSegment_243060_8() { return textEncoding.GetString(StringTable.encodedBytes, 243060, 8); }
        internal static string ReadSegment_136470_8() { return textEncoding.GetString(StringTable.encodedBytes, 136470, 8); }
        internal static string ReadSegment_277924_8() { return textEncoding.GetString(StringTable.encodedBytes, 277924, 8); }
        internal static string ReadSegment_190826_8() { return textEncoding.GetString(StringTable.encodedBytes, 190826, 8); }
        internal static string ReadSegment_136010_8() { return textEncoding.GetString(StringTable.encodedBytes, 136010, 8); }
        internal static string ReadSegment_135914_8() { return textEncoding.GetString(StringTable.encodedBytes, 135914, 8); }
        internal static string ReadSegment_135846_8() { return textEncoding.GetString(StringTable.encodedBytes, 135846, 8); }
        internal static string ReadSegment_135322_8() { return textEncoding.GetString(StringTable.encodedBytes, 135322, 8); }
        internal static string ReadSegment_135212_8() { return textEncoding.GetString(StringTable.encodedBytes, 135212, 8); }
        internal static string ReadSegment_135176_8() { return textEncoding.GetString(StringTable.encodedBytes, 135176, 8); }
        internal static string ReadSegment_135062_8() { return textEncoding.GetString(StringTable.encodedBytes, 135062, 8); }
        internal static string ReadSegment_135014_8() { return textEncoding.GetString(StringTable.encodedBytes, 135014, 8); }
        internal static string ReadSegment_134910_8() { return textEncoding.GetString(StringTable.encodedBytes, 134910, 8); }
        internal static string ReadSegment_134862_8() { return textEncoding.GetString(StringTable.encodedBytes, 134862, 8); }

        internal static string ReadSegment_134762_8() { return textEncoding.GetString(StringTable.encodedBytes, 134762, 8); }
        internal static string ReadSegment_134660_8() { return textEncoding.GetString(StringTable.encodedBytes, 134660, 8); }
        /// <summary>
        /// Reads 134502 to 134509 and is followed directly by ReadSegment_134510_26, which starts
        /// at 134502 + 8 = 134510 and runs to 134535. Between them, these two accessors cover 34
        /// consecutive bytes.
        /// </summary>
        internal static string ReadSegment_134502_8() { return textEncoding.GetString(StringTable.encodedBytes, 134502, 8); }
        internal static string ReadSegment_134448_8() { return textEncoding.GetString(StringTable.encodedBytes, 134448, 8); }
        internal static string ReadSegment_134114_8() { return textEncoding.GetString(StringTable.encodedBytes, 134114, 8); }
        internal static string ReadSegment_133952_8() { return textEncoding.GetString(StringTable.encodedBytes, 133952, 8); }
        internal static string ReadSegment_194970_8() { return textEncoding.GetString(StringTable.encodedBytes, 194970, 8); }
        internal static string ReadSegment_133560_8() { return textEncoding.GetString(StringTable.encodedBytes, 133560, 8); }
        internal static string ReadSegment_133344_8() { return textEncoding.GetString(StringTable.encodedBytes, 133344, 8); }
        internal static string ReadSegment_133212_8() { return textEncoding.GetString(StringTable.encodedBytes, 133212, 8); }
        internal static string ReadSegment_124764_8() { return textEncoding.GetString(StringTable.encodedBytes, 124764, 8); }
        internal static string ReadSegment_132796_8() { return textEncoding.GetString(StringTable.encodedBytes, 132796, 8); }
        internal static string ReadSegment_132502_8() { return textEncoding.GetString(StringTable.encodedBytes, 132502, 8); }
        internal static string ReadSegment_132460_8() { return textEncoding.GetString(StringTable.encodedBytes, 132460, 8); }
        internal static string ReadSegment_132116_8() { return textEncoding.GetString(StringTable.encodedBytes, 132116, 8); }
        internal static string ReadSegment_131976_8() { return textEncoding.GetString(StringTable.encodedBytes, 131976, 8); }
        internal static string ReadSegment_99436_8() { return textEncoding.GetString(StringTable.encodedBytes, 99436, 8); }
        /// <summary>
        /// From here on the counts are no longer all 8; they range from 2 to 3424. The count is the
        /// number of bytes handed to the decoder, not the length of the string that comes back. How
        /// many characters these 18 bytes turn into depends on how textEncoding maps bytes to
        /// characters.
        /// </summary>
        internal static string ReadSegment_138808_18() { return textEncoding.GetString(StringTable.encodedBytes, 138808, 18); }
        /// <summary>
        /// Covers 101282 to 101303 and sits in a chain. ReadSegment_101250_32 ends at 101250 + 32 -
        /// 1 = 101281, just before this range, and ReadSegment_101304_54 begins at 101304, just
        /// after it. The shorter ReadSegment_101250_20 stops at 101269, which leaves 12 bytes
        /// before this range that only the 32-byte read reaches.
        /// </summary>
        internal static string ReadSegment_101282_22() { return textEncoding.GetString(StringTable.encodedBytes, 101282, 22); }
        internal static string ReadSegment_162590_16() { return textEncoding.GetString(StringTable.encodedBytes, 162590, 16); }
        internal static string ReadSegment_81908_24() { return textEncoding.GetString(StringTable.encodedBytes, 81908, 24); }

        internal static string ReadSegment_257982_18() { return textEncoding.GetString(StringTable.encodedBytes, 257982, 18); }
        internal static string ReadSegment_37528_10() { return textEncoding.GetString(StringTable.encodedBytes, 37528, 10); }
        internal static string ReadSegment_193986_8() { return textEncoding.GetString(StringTable.encodedBytes, 193986, 8); }
        internal static string ReadSegment_181860_6() { return textEncoding.GetString(StringTable.encodedBytes, 181860, 6); }
        internal static string ReadSegment_160004_14() { return textEncoding.GetString(StringTable.encodedBytes, 160004, 14); }
        internal static string ReadSegment_50672_6() { return textEncoding.GetString(StringTable.encodedBytes, 50672, 6); }
        /// <summary>
        /// Reads bytes 508 to 517. ReadSegment_512_4 reads 512 to 515, which lie wholly inside this
        /// range, so both accessors decode those four bytes and editing them changes both results.
        /// </summary>
        internal static string ReadSegment_508_10() { return textEncoding.GetString(StringTable.encodedBytes, 508, 10); }
        internal static string ReadSegment_114204_6() { return textEncoding.GetString(StringTable.encodedBytes, 114204, 6); }
        internal static string ReadSegment_110262_8() { return textEncoding.GetString(StringTable.encodedBytes, 110262, 8); }
        internal static string ReadSegment_58430_12() { return textEncoding.GetString(StringTable.encodedBytes, 58430, 12); }
        internal static string ReadSegment_101746_10() { return textEncoding.GetString(StringTable.encodedBytes, 101746, 10); }
        internal static string ReadSegment_93160_12() { return textEncoding.GetString(StringTable.encodedBytes, 93160, 12); }
        internal static string ReadSegment_29306_4() { return textEncoding.GetString(StringTable.encodedBytes, 29306, 4); }
        internal static string ReadSegment_33202_4() { return textEncoding.GetString(StringTable.encodedBytes, 33202, 4); }
        internal static string ReadSegment_58386_14() { return textEncoding.GetString(StringTable.encodedBytes, 58386, 14); }
        internal static string ReadSegment_188_4() { return textEncoding.GetString(StringTable.encodedBytes, 188, 4); }
        internal static string ReadSegment_76786_10() { return textEncoding.GetString(StringTable.encodedBytes, 76786, 10); }
        internal static string ReadSegment_42334_6() { return textEncoding.GetString(StringTable.encodedBytes, 42334, 6); }
        internal static string ReadSegment_33132_10() { return textEncoding.GetString(StringTable.encodedBytes, 33132, 10); }
        internal static string ReadSegment_12828_6() { return textEncoding.GetString(StringTable.encodedBytes, 12828, 6); }
        internal static string ReadSegment_219922_14() { return textEncoding.GetString(StringTable.encodedBytes, 219922, 14); }
        internal static string ReadSegment_213996_12() { return textEncoding.GetString(StringTable.encodedBytes, 213996, 12); }
        internal static string ReadSegment_198566_4() { return textEncoding.GetString(StringTable.encodedBytes, 198566, 4); }
        internal static string ReadSegment_49260_6() { return textEncoding.GetString(StringTable.encodedBytes, 49260, 6); }
        internal static string ReadSegment_55264_8() { return textEncoding.GetString(StringTable.encodedBytes, 55264, 8); }
        internal static string ReadSegment_117658_18() { return textEncoding.GetString(StringTable.encodedBytes, 117658, 18); }
        internal static string ReadSegment_134510_26() { return textEncoding.GetString(StringTable.encodedBytes, 134510, 26); }
        internal static string ReadSegment_62048_18() { return textEncoding.GetString(StringTable.encodedBytes, 62048, 18); }
        internal static string ReadSegment_123358_10() { return textEncoding.GetString(StringTable.encodedBytes, 123358, 10); }
        internal static string ReadSegment_60604_8() { return textEncoding.GetString(StringTable.encodedBytes, 60604, 8); }
        internal static string ReadSegment_58722_6() { return textEncoding.GetString(StringTable.encodedBytes, 58722, 6); }
        internal static string ReadSegment_190908_10() { return textEncoding.GetString(StringTable.encodedBytes, 190908, 10); }
        internal static string ReadSegment_119224_14() { return textEncoding.GetString(StringTable.encodedBytes, 119224, 14); }
        /// <summary>
        /// Reads 84 to 89, while ReadSegment_78_10 reads 78 to 87. The two ranges therefore share
        /// the four bytes 84 to 87, even though neither starts at the other's offset.
        /// </summary>
        internal static string ReadSegment_84_6() { return textEncoding.GetString(StringTable.encodedBytes, 84, 6); }
        internal static string ReadSegment_53046_10() { return textEncoding.GetString(StringTable.encodedBytes, 53046, 10); }
        internal static string ReadSegment_7668_6() { return textEncoding.GetString(StringTable.encodedBytes, 7668, 6); }
        internal static string ReadSegment_170190_8() { return textEncoding.GetString(StringTable.encodedBytes, 170190, 8); }
        internal static string ReadSegment_261858_8() { return textEncoding.GetString(StringTable.encodedBytes, 261858, 8); }
        internal static string ReadSegment_142228_10() { return textEncoding.GetString(StringTable.encodedBytes, 142228, 10); }
        internal static string ReadSegment_22382_12() { return textEncoding.GetString(StringTable.encodedBytes, 22382, 12); }
        internal static string ReadSegment_2270_4() { return textEncoding.GetString(StringTable.encodedBytes, 2270, 4); }
        internal static string ReadSegment_197468_14() { return textEncoding.GetString(StringTable.encodedBytes, 197468, 14); }
        /// <summary>
        /// Starts at the same index as ReadSegment_58430_12 but stops two bytes earlier, at 58439
        /// instead of 58441. Its bytes are therefore the first ten of that longer range.
        /// </summary>
        internal static string ReadSegment_58430_10() { return textEncoding.GetString(StringTable.encodedBytes, 58430, 10); }
        internal static string ReadSegment_27790_6() { return textEncoding.GetString(StringTable.encodedBytes, 27790, 6); }
        internal static string ReadSegment_115800_10() { return textEncoding.GetString(StringTable.encodedBytes, 115800, 10); }
        /// <summary>
        /// Starts two bytes after ReadSegment_7668_6, which covers 7668 to 7673, and runs from 7670
        /// to 7675, so bytes 7670 to 7673 belong to both ranges. ReadSegment_7502_78 ends at 7579
        /// and touches neither.
        /// </summary>
        internal static string ReadSegment_7670_6() { return textEncoding.GetString(StringTable.encodedBytes, 7670, 6); }
        internal static string ReadSegment_11780_14() { return textEncoding.GetString(StringTable.encodedBytes, 11780, 14); }
        internal static string ReadSegment_200884_12() { return textEncoding.GetString(StringTable.encodedBytes, 200884, 12); }
        internal static string ReadSegment_198286_10() { return textEncoding.GetString(StringTable.encodedBytes, 198286, 10); }
        internal static string ReadSegment_3808_4() { return textEncoding.GetString(StringTable.encodedBytes, 3808, 4); }
        /// <summary>
        /// Reads 11782 to 11787, which lies inside ReadSegment_11780_14 (11780 to 11793). The
        /// longer range has two bytes before this one and six bytes after it.
        /// </summary>
        internal static string ReadSegment_11782_6() { return textEncoding.GetString(StringTable.encodedBytes, 11782, 6); }
        internal static string ReadSegment_169562_8() { return textEncoding.GetString(StringTable.encodedBytes, 169562, 8); }
        internal static string ReadSegment_210736_14() { return textEncoding.GetString(StringTable.encodedBytes, 210736, 14); }
        internal static string ReadSegment_183868_8() { return textEncoding.GetString(StringTable.encodedBytes, 183868, 8); }
        internal static string ReadSegment_284762_16() { return textEncoding.GetString(StringTable.encodedBytes, 284762, 16); }
        internal static string ReadSegment_6186_12() { return textEncoding.GetString(StringTable.encodedBytes, 6186, 12); }
        internal static string ReadSegment_125284_8() { return textEncoding.GetString(StringTable.encodedBytes, 125284, 8); }
        internal static string ReadSegment_53518_14() { return textEncoding.GetString(StringTable.encodedBytes, 53518, 14); }
        internal static string ReadSegment_26452_10() { return textEncoding.GetString(StringTable.encodedBytes, 26452, 10); }
        internal static string ReadSegment_136486_10() { return textEncoding.GetString(StringTable.encodedBytes, 136486, 10); }
        internal static string ReadSegment_107762_18() { return textEncoding.GetString(StringTable.encodedBytes, 107762, 18); }
        internal static string ReadSegment_95920_18() { return textEncoding.GetString(StringTable.encodedBytes, 95920, 18); }
        internal static string ReadSegment_25890_14() { return textEncoding.GetString(StringTable.encodedBytes, 25890, 14); }
        internal static string ReadSegment_93278_20() { return textEncoding.GetString(StringTable.encodedBytes, 93278, 20); }
        internal static string ReadSegment_101884_18() { return textEncoding.GetString(StringTable.encodedBytes, 101884, 18); }
        internal static string ReadSegment_262206_12() { return textEncoding.GetString(StringTable.encodedBytes, 262206, 12); }
        internal static string ReadSegment_103712_24() { return textEncoding.GetString(StringTable.encodedBytes, 103712, 24); }
        internal static string ReadSegment_117202_22() { return textEncoding.GetString(StringTable.encodedBytes, 117202, 22); }
        internal static string ReadSegment_88458_22() { return textEncoding.GetString(StringTable.encodedBytes, 88458, 22); }
        internal static string ReadSegment_98572_24() { return textEncoding.GetString(StringTable.encodedBytes, 98572, 24); }
        /// <summary>
        /// Every offset and every count in these accessors is even, as 4590 and 28 are here. Each
        /// range therefore starts on an even index, and its last byte sits on an odd index, here
        /// 4590 + 28 - 1 = 4617.
        /// </summary>
        internal static string ReadSegment_4590_28() { return textEncoding.GetString(StringTable.encodedBytes, 4590, 28); }
        internal static string ReadSegment_124026_10() { return textEncoding.GetString(StringTable.encodedBytes, 124026, 10); }
        internal static string ReadSegment_115170_16() { return textEncoding.GetString(StringTable.encodedBytes, 115170, 16); }
        internal static string ReadSegment_42488_16() { return textEncoding.GetString(StringTable.encodedBytes, 42488, 16); }
        internal static string ReadSegment_265402_22() { return textEncoding.GetString(StringTable.encodedBytes, 265402, 22); }
        internal static string ReadSegment_276196_28() { return textEncoding.GetString(StringTable.encodedBytes, 276196, 28); }
        internal static string ReadSegment_275340_20() { return textEncoding.GetString(StringTable.encodedBytes, 275340, 20); }
        internal static string ReadSegment_189326_16() { return textEncoding.GetString(StringTable.encodedBytes, 189326, 16); }
        internal static string ReadSegment_174268_24() { return textEncoding.GetString(StringTable.encodedBytes, 174268, 24); }
        internal static string ReadSegment_15050_10() { return textEncoding.GetString(StringTable.encodedBytes, 15050, 10); }
        internal static string ReadSegment_104808_28() { return textEncoding.GetString(StringTable.encodedBytes, 104808, 28); }
        internal static string ReadSegment_212434_28() { return textEncoding.GetString(StringTable.encodedBytes, 212434, 28); }
        internal static string ReadSegment_234346_18() { return textEncoding.GetString(StringTable.encodedBytes, 234346, 18); }
        internal static string ReadSegment_179424_24() { return textEncoding.GetString(StringTable.encodedBytes, 179424, 24); }
        internal static string ReadSegment_51428_24() { return textEncoding.GetString(StringTable.encodedBytes, 51428, 24); }
        internal static string ReadSegment_17154_14() { return textEncoding.GetString(StringTable.encodedBytes, 17154, 14); }
        internal static string ReadSegment_239210_20() { return textEncoding.GetString(StringTable.encodedBytes, 239210, 20); }
        internal static string ReadSegment_15366_10() { return textEncoding.GetString(StringTable.encodedBytes, 15366, 10); }
        internal static string ReadSegment_23952_16() { return textEncoding.GetString(StringTable.encodedBytes, 23952, 16); }
        internal static string ReadSegment_79100_26() { return textEncoding.GetString(StringTable.encodedBytes, 79100, 26); }
        internal static string ReadSegment_245904_28() { return textEncoding.GetString(StringTable.encodedBytes, 245904, 28); }
        internal static string ReadSegment_70496_28() { return textEncoding.GetString(StringTable.encodedBytes, 70496, 28); }
        internal static string ReadSegment_170794_14() { return textEncoding.GetString(StringTable.encodedBytes, 170794, 14); }
        internal static string ReadSegment_38624_20() { return textEncoding.GetString(StringTable.encodedBytes, 38624, 20); }
        internal static string ReadSegment_58582_18() { return textEncoding.GetString(StringTable.encodedBytes, 58582, 18); }
        internal static string ReadSegment_224214_24() { return textEncoding.GetString(StringTable.encodedBytes, 224214, 24); }
        internal static string ReadSegment_104760_24() { return textEncoding.GetString(StringTable.encodedBytes, 104760, 24); }
        internal static string ReadSegment_103410_20() { return textEncoding.GetString(StringTable.encodedBytes, 103410, 20); }
        internal static string ReadSegment_103946_26() { return textEncoding.GetString(StringTable.encodedBytes, 103946, 26); }
        internal static string ReadSegment_105080_24() { return textEncoding.GetString(StringTable.encodedBytes, 105080, 24); }
        internal static string ReadSegment_116550_18() { return textEncoding.GetString(StringTable.encodedBytes, 116550, 18); }
        internal static string ReadSegment_49596_24() { return textEncoding.GetString(StringTable.encodedBytes, 49596, 24); }
        internal static string ReadSegment_246158_26() { return textEncoding.GetString(StringTable.encodedBytes, 246158, 26); }
        internal static string ReadSegment_70772_26() { return textEncoding.GetString(StringTable.encodedBytes, 70772, 26); }
        internal static string ReadSegment_159034_22() { return textEncoding.GetString(StringTable.encodedBytes, 159034, 22); }
        internal static string ReadSegment_235746_22() { return textEncoding.GetString(StringTable.encodedBytes, 235746, 22); }
        internal static string ReadSegment_162464_22() { return textEncoding.GetString(StringTable.encodedBytes, 162464, 22); }
        internal static string ReadSegment_252776_26() { return textEncoding.GetString(StringTable.encodedBytes, 252776, 26); }
        internal static string ReadSegment_24874_26() { return textEncoding.GetString(StringTable.encodedBytes, 24874, 26); }
        internal static string ReadSegment_25294_26() { return textEncoding.GetString(StringTable.encodedBytes, 25294, 26); }
        internal static string ReadSegment_29948_22() { return textEncoding.GetString(StringTable.encodedBytes, 29948, 22); }
        internal static string ReadSegment_31582_24() { return textEncoding.GetString(StringTable.encodedBytes, 31582, 24); }
        internal static string ReadSegment_31970_22() { return textEncoding.GetString(StringTable.encodedBytes, 31970, 22); }
        internal static string ReadSegment_12120_14() { return textEncoding.GetString(StringTable.encodedBytes, 12120, 14); }
        internal static string ReadSegment_259910_20() { return textEncoding.GetString(StringTable.encodedBytes, 259910, 20); }
        internal static string ReadSegment_174724_20() { return textEncoding.GetString(StringTable.encodedBytes, 174724, 20); }

        internal static string ReadSegment_175372_20() { return textEncoding.GetString(StringTable.encodedBytes, 175372, 20); }
        internal static string ReadSegment_175750_20() { return textEncoding.GetString(StringTable.encodedBytes, 175750, 20); }
        internal static string ReadSegment_153178_24() { return textEncoding.GetString(StringTable.encodedBytes, 153178, 24); }
        internal static string ReadSegment_156472_24() { return textEncoding.GetString(StringTable.encodedBytes, 156472, 24); }
        internal static string ReadSegment_157338_24() { return textEncoding.GetString(StringTable.encodedBytes, 157338, 24); }
        internal static string ReadSegment_236492_28() { return textEncoding.GetString(StringTable.encodedBytes, 236492, 28); }
        internal static string ReadSegment_22280_28() { return textEncoding.GetString(StringTable.encodedBytes, 22280, 28); }
        internal static string ReadSegment_23032_28() { return textEncoding.GetString(StringTable.encodedBytes, 23032, 28); }
        internal static string ReadSegment_26580_24() { return textEncoding.GetString(StringTable.encodedBytes, 26580, 24); }
        internal static string ReadSegment_28424_26() { return textEncoding.GetString(StringTable.encodedBytes, 28424, 26); }
        internal static string ReadSegment_28766_24() { return textEncoding.GetString(StringTable.encodedBytes, 28766, 24); }
        internal static string ReadSegment_161758_14() { return textEncoding.GetString(StringTable.encodedBytes, 161758, 14); }
        internal static string ReadSegment_69130_10() { return textEncoding.GetString(StringTable.encodedBytes, 69130, 10); }
        internal static string ReadSegment_174090_32() { return textEncoding.GetString(StringTable.encodedBytes, 174090, 32); }
        internal static string ReadSegment_185046_32() { return textEncoding.GetString(StringTable.encodedBytes, 185046, 32); }
        internal static string ReadSegment_160482_20() { return textEncoding.GetString(StringTable.encodedBytes, 160482, 20); }
        internal static string ReadSegment_160028_20() { return textEncoding.GetString(StringTable.encodedBytes, 160028, 20); }
        /// <summary>
        /// At 2 bytes this is among the shortest reads, along with ReadSegment_3426_2,
        /// ReadSegment_3434_2 and ReadSegment_21210_2 below. Between 3426_2 and 3434_2, the six
        /// bytes 3428 to 3433 fall in no accessor's range, so the shared array holds bytes these
        /// accessors never decode.
        /// </summary>
        internal static string ReadSegment_1050_2() { return textEncoding.GetString(StringTable.encodedBytes, 1050, 2); }
        internal static string ReadSegment_3426_2() { return textEncoding.GetString(StringTable.encodedBytes, 3426, 2); }
        internal static string ReadSegment_3434_2() { return textEncoding.GetString(StringTable.encodedBytes, 3434, 2); }
        internal static string ReadSegment_294338_24() { return textEncoding.GetString(StringTable.encodedBytes, 294338, 24); }
        internal static string ReadSegment_21210_2() { return textEncoding.GetString(StringTable.encodedBytes, 21210, 2); }
        /// <summary>
        /// Reads 74 bytes, 138840 to 138913. ReadSegment_138808_18 ends at 138825, which leaves 14
        /// bytes between the two ranges that neither one decodes.
        /// </summary>
        internal static string ReadSegment_138840_74() { return textEncoding.GetString(StringTable.encodedBytes, 138840, 74); }
        internal static string ReadSegment_137484_28() { return textEncoding.GetString(StringTable.encodedBytes, 137484, 28); }
        internal static string ReadSegment_137152_20() { return textEncoding.GetString(StringTable.encodedBytes, 137152, 20); }
        internal static string ReadSegment_293824_32() { return textEncoding.GetString(StringTable.encodedBytes, 293824, 32); }
        internal static string ReadSegment_131248_44() { return textEncoding.GetString(StringTable.encodedBytes, 131248, 44); }
        internal static string ReadSegment_130490_38() { return textEncoding.GetString(StringTable.encodedBytes, 130490, 38); }
        internal static string ReadSegment_293340_32() { return textEncoding.GetString(StringTable.encodedBytes, 293340, 32); }
        internal static string ReadSegment_292880_20() { return textEncoding.GetString(StringTable.encodedBytes, 292880, 20); }
        internal static string ReadSegment_23796_34() { return textEncoding.GetString(StringTable.encodedBytes, 23796, 34); }
        internal static string ReadSegment_292140_22() { return textEncoding.GetString(StringTable.encodedBytes, 292140, 22); }
        internal static string ReadSegment_127250_16() { return textEncoding.GetString(StringTable.encodedBytes, 127250, 16); }
        internal static string ReadSegment_125084_8() { return textEncoding.GetString(StringTable.encodedBytes, 125084, 8); }
        internal static string ReadSegment_128536_26() { return textEncoding.GetString(StringTable.encodedBytes, 128536, 26); }
        /// <summary>
        /// Reads 23804 to 23827, which lies inside ReadSegment_23796_34 (23796 to 23829). The
        /// longer range has eight bytes before this one and two after it, so any edit in between
        /// changes both strings.
        /// </summary>
        internal static string ReadSegment_23804_24() { return textEncoding.GetString(StringTable.encodedBytes, 23804, 24); }
        internal static string ReadSegment_129762_24() { return textEncoding.GetString(StringTable.encodedBytes, 129762, 24); }
        internal static string ReadSegment_266792_22() { return textEncoding.GetString(StringTable.encodedBytes, 266792, 22); }
        /// <summary>
        /// Shares its start with ReadSegment_127250_16 and reads 127250 to 127263, the first 14 of
        /// that range's 16 bytes. The other accessor goes on to 127265.
        /// </summary>
        internal static string ReadSegment_127250_14() { return textEncoding.GetString(StringTable.encodedBytes, 127250, 14); }
        internal static string ReadSegment_294992_44() { return textEncoding.GetString(StringTable.encodedBytes, 294992, 44); }
        internal static string ReadSegment_287838_24() { return textEncoding.GetString(StringTable.encodedBytes, 287838, 24); }
        /// <summary>
        /// Ends at 296040 + 24 - 1 = 296063, the highest index any accessor here reads.
        /// encodedBytes must therefore hold at least 296064 bytes for every method to return
        /// instead of throwing ArgumentOutOfRangeException. Raising an offset or count past that
        /// end needs an array at least as long as the new end.
        /// </summary>
        internal static string ReadSegment_296040_24() { return textEncoding.GetString(StringTable.encodedBytes, 296040, 24); }
        internal static string ReadSegment_3706_14() { return textEncoding.GetString(StringTable.encodedBytes, 3706, 14); }
        internal static string ReadSegment_201952_10() { return textEncoding.GetString(StringTable.encodedBytes, 201952, 10); }
        /// <summary>
        /// Covers 3710 to 3719, so it ends on the same byte as ReadSegment_3706_14, which runs from
        /// 3706 to 3719. ReadSegment_3706_4 reads 3706 to 3709, the four bytes just before this
        /// range. Together the two shorter accessors split the longer one's 14 bytes between them,
        /// with no gap and no overlap.
        /// </summary>
        internal static string ReadSegment_3710_10() { return textEncoding.GetString(StringTable.encodedBytes, 3710, 10); }
        internal static string ReadSegment_295152_10() { return textEncoding.GetString(StringTable.encodedBytes, 295152, 10); }
        /// <summary>
        /// Starts at index 0, the first byte of encodedBytes, and reads bytes 0 to 17. The next
        /// lowest range, ReadSegment_78_10, begins at 78, so no other accessor here shares a byte
        /// with this one.
        /// </summary>
        internal static string ReadSegment_0_18() { return textEncoding.GetString(StringTable.encodedBytes, 0, 18); }
        internal static string ReadSegment_8016_38() { return textEncoding.GetString(StringTable.encodedBytes, 8016, 38); }
        internal static string ReadSegment_7502_78() { return textEncoding.GetString(StringTable.encodedBytes, 7502, 78); }
        internal static string ReadSegment_66992_20() { return textEncoding.GetString(StringTable.encodedBytes, 66992, 20); }
        internal static string ReadSegment_69682_12() { return textEncoding.GetString(StringTable.encodedBytes, 69682, 12); }
        internal static string ReadSegment_70182_14() { return textEncoding.GetString(StringTable.encodedBytes, 70182, 14); }
        internal static string ReadSegment_67060_6() { return textEncoding.GetString(StringTable.encodedBytes, 67060, 6); }
        internal static string ReadSegment_16002_16() { return textEncoding.GetString(StringTable.encodedBytes, 16002, 16); }
        internal static string ReadSegment_67378_14() { return textEncoding.GetString(StringTable.encodedBytes, 67378, 14); }
        internal static string ReadSegment_6068_14() { return textEncoding.GetString(StringTable.encodedBytes, 6068, 14); }
        internal static string ReadSegment_10598_14() { return textEncoding.GetString(StringTable.encodedBytes, 10598, 14); }
        internal static string ReadSegment_68102_18() { return textEncoding.GetString(StringTable.encodedBytes, 68102, 18); }
        internal static string ReadSegment_68762_20() { return textEncoding.GetString(StringTable.encodedBytes, 68762, 20); }
        internal static string ReadSegment_69350_20() { return textEncoding.GetString(StringTable.encodedBytes, 69350, 20); }
        internal static string ReadSegment_13744_4() { return textEncoding.GetString(StringTable.encodedBytes, 13744, 4); }
        internal static string ReadSegment_210096_64() { return textEncoding.GetString(StringTable.encodedBytes, 210096, 64); }
        internal static string ReadSegment_3604_4() { return textEncoding.GetString(StringTable.encodedBytes, 3604, 4); }
        internal static string ReadSegment_71212_6() { return textEncoding.GetString(StringTable.encodedBytes, 71212, 6); }
        internal static string ReadSegment_36168_14() { return textEncoding.GetString(StringTable.encodedBytes, 36168, 14); }
        /// <summary>
        /// Reads 18844 to 18859. ReadSegment_18836_6 just below stops at 18841, so the two bytes
        /// 18842 and 18843 lie between them. Both ranges fall inside ReadSegment_18836_2080.
        /// </summary>
        internal static string ReadSegment_18844_16() { return textEncoding.GetString(StringTable.encodedBytes, 18844, 16); }
        internal static string ReadSegment_18836_6() { return textEncoding.GetString(StringTable.encodedBytes, 18836, 6); }
        internal static string ReadSegment_59448_6() { return textEncoding.GetString(StringTable.encodedBytes, 59448, 6); }
        internal static string ReadSegment_61132_20() { return textEncoding.GetString(StringTable.encodedBytes, 61132, 20); }
        internal static string ReadSegment_78_10() { return textEncoding.GetString(StringTable.encodedBytes, 78, 10); }
        /// <summary>
        /// One of the longest reads, 1334 bytes from 59234 to 60567. ReadSegment_59448_6 lies
        /// wholly inside it at 59448 to 59453, so those six bytes are decoded both on their own and
        /// as part of this string. ReadSegment_60604_8 starts 36 bytes after this range ends.
        /// </summary>
        internal static string ReadSegment_59234_1334() { return textEncoding.GetString(StringTable.encodedBytes, 59234, 1334); }
        /// <summary>
        /// Reads 846 bytes, 35106 to 35951. No other accessor here starts or ends inside that span,
        /// so this is the only method whose result depends on those bytes.
        /// </summary>
        internal static string ReadSegment_35106_846() { return textEncoding.GetString(StringTable.encodedBytes, 35106, 846); }
        internal static string ReadSegment_21340_18() { return textEncoding.GetString(StringTable.encodedBytes, 21340, 18); }
        /// <summary>
        /// Reads 2080 bytes, 18836 to 20915, from the same start as ReadSegment_18836_6, and
        /// ReadSegment_18844_16 also lies inside it. An edit to bytes 18836 to 18841 or 18844 to
        /// 18859 therefore changes this result and one of the shorter ones as well.
        /// </summary>
        internal static string ReadSegment_18836_2080() { return textEncoding.GetString(StringTable.encodedBytes, 18836, 2080); }
        internal static string ReadSegment_79778_6() { return textEncoding.GetString(StringTable.encodedBytes, 79778, 6); }

        /// <summary>
        /// The largest count in the file: 3424 bytes, ending at 278648 + 3424 - 1 = 282071. As with
        /// every accessor here, the whole range is decoded again on each call. A caller that needs
        /// this text many times can keep the returned string instead of calling again.
        /// </summary>
        internal static string ReadSegment_278648_3424() { return textEncoding.GetString(StringTable.encodedBytes, 278648, 3424); }
        internal static string ReadSegment_127330_34() { return textEncoding.GetString(StringTable.encodedBytes, 127330, 34); }
        internal static string ReadSegment_76952_108() { return textEncoding.GetString(StringTable.encodedBytes, 76952, 108); }
        internal static string ReadSegment_2754_4() { return textEncoding.GetString(StringTable.encodedBytes, 2754, 4); }
        internal static string ReadSegment_932_4() { return textEncoding.GetString(StringTable.encodedBytes, 932, 4); }
        internal static string ReadSegment_3588_4() { return textEncoding.GetString(StringTable.encodedBytes, 3588, 4); }
        internal static string ReadSegment_135072_4() { return textEncoding.GetString(StringTable.encodedBytes, 135072, 4); }
        internal static string ReadSegment_43710_4() { return textEncoding.GetString(StringTable.encodedBytes, 43710, 4); }
        internal static string ReadSegment_14966_4() { return textEncoding.GetString(StringTable.encodedBytes, 14966, 4); }
        internal static string ReadSegment_14886_64() { return textEncoding.GetString(StringTable.encodedBytes, 14886, 64); }
        internal static string ReadSegment_13782_30() { return textEncoding.GetString(StringTable.encodedBytes, 13782, 30); }
        internal static string ReadSegment_13782_16() { return textEncoding.GetString(StringTable.encodedBytes, 13782, 16); }
        internal static string ReadSegment_214314_14() { return textEncoding.GetString(StringTable.encodedBytes, 214314, 14); }
        internal static string ReadSegment_214008_16() { return textEncoding.GetString(StringTable.encodedBytes, 214008, 16); }
        internal static string ReadSegment_210266_14() { return textEncoding.GetString(StringTable.encodedBytes, 210266, 14); }
        /// <summary>
        /// Shares its start with ReadSegment_210266_14 but reads only 210266 to 210271, the first
        /// six of that range's 14 bytes. ReadSegment_210096_64 ends at 210159, well before either.
        /// </summary>
        internal static string ReadSegment_210266_6() { return textEncoding.GetString(StringTable.encodedBytes, 210266, 6); }
        internal static string ReadSegment_8068_20() { return textEncoding.GetString(StringTable.encodedBytes, 8068, 20); }
        internal static string ReadSegment_184322_84() { return textEncoding.GetString(StringTable.encodedBytes, 184322, 84); }
        internal static string ReadSegment_210642_14() { return textEncoding.GetString(StringTable.encodedBytes, 210642, 14); }
        internal static string ReadSegment_626_4() { return textEncoding.GetString(StringTable.encodedBytes, 626, 4); }
        internal static string ReadSegment_922_4() { return textEncoding.GetString(StringTable.encodedBytes, 922, 4); }
        internal static string ReadSegment_56028_8() { return textEncoding.GetString(StringTable.encodedBytes, 56028, 8); }
        internal static string ReadSegment_1522_2() { return textEncoding.GetString(StringTable.encodedBytes, 1522, 2); }
        internal static string ReadSegment_94_2() { return textEncoding.GetString(StringTable.encodedBytes, 94, 2); }
        internal static string ReadSegment_3420_4() { return textEncoding.GetString(StringTable.encodedBytes, 3420, 4); }
        internal static string ReadSegment_61376_6() { return textEncoding.GetString(StringTable.encodedBytes, 61376, 6); }
        internal static string ReadSegment_136_2() { return textEncoding.GetString(StringTable.encodedBytes, 136, 2); }
        internal static string ReadSegment_38410_4() { return textEncoding.GetString(StringTable.encodedBytes, 38410, 4); }
        internal static string ReadSegment_27962_4() { return textEncoding.GetString(StringTable.encodedBytes, 27962, 4); }
        internal static string ReadSegment_17586_6() { return textEncoding.GetString(StringTable.encodedBytes, 17586, 6); }
        internal static string ReadSegment_40496_8() { return textEncoding.GetString(StringTable.encodedBytes, 40496, 8); }
        internal static string ReadSegment_3706_4() { return textEncoding.GetString(StringTable.encodedBytes, 3706, 4); }
        internal static string ReadSegment_62612_6() { return textEncoding.GetString(StringTable.encodedBytes, 62612, 6); }
        /// <summary>
        /// Shares its start with ReadSegment_62612_6 and reads two more bytes: 62612 to 62619,
        /// against 62612 to 62617. The pair at 62368 just below repeats the same 6- and 8-byte
        /// pattern, with the longer read reaching 62375.
        /// </summary>
        internal static string ReadSegment_62612_8() { return textEncoding.GetString(StringTable.encodedBytes, 62612, 8); }
        internal static string ReadSegment_8156_4() { return textEncoding.GetString(StringTable.encodedBytes, 8156, 4); }
        internal static string ReadSegment_62368_6() { return textEncoding.GetString(StringTable.encodedBytes, 62368, 6); }
        internal static string ReadSegment_62368_8() { return textEncoding.GetString(StringTable.encodedBytes, 62368, 8); }
        internal static string ReadSegment_44146_8() { return textEncoding.GetString(StringTable.encodedBytes, 44146, 8); }
        internal static string ReadSegment_27236_4() { return textEncoding.GetString(StringTable.encodedBytes, 27236, 4); }
        internal static string ReadSegment_44180_4() { return textEncoding.GetString(StringTable.encodedBytes, 44180, 4); }
        internal static string ReadSegment_21620_4() { return textEncoding.GetString(StringTable.encodedBytes, 21620, 4); }
        internal static string ReadSegment_512_4() { return textEncoding.GetString(StringTable.encodedBytes, 512, 4); }
        internal static string ReadSegment_154_4() { return textEncoding.GetString(StringTable.encodedBytes, 154, 4); }
        internal static string ReadSegment_61940_4() { return textEncoding.GetString(StringTable.encodedBytes, 61940, 4); }
        internal static string ReadSegment_4282_4() { return textEncoding.GetString(StringTable.encodedBytes, 4282, 4); }
        internal static string ReadSegment_61646_8() { return textEncoding.GetString(StringTable.encodedBytes, 61646, 8); }
        internal static string ReadSegment_65636_156() { return textEncoding.GetString(StringTable.encodedBytes, 65636, 156); }
        internal static string ReadSegment_1580_2() { return textEncoding.GetString(StringTable.encodedBytes, 1580, 2); }
        internal static string ReadSegment_63104_6() { return textEncoding.GetString(StringTable.encodedBytes, 63104, 6); }
        internal static string ReadSegment_63006_8() { return textEncoding.GetString(StringTable.encodedBytes, 63006, 8); }
        internal static string ReadSegment_71452_126() { return textEncoding.GetString(StringTable.encodedBytes, 71452, 126); }
        /// <summary>
        /// Reads 212 bytes, 69758 to 69969. This fits between ReadSegment_69682_12, which ends at
        /// 69693, and ReadSegment_70182_14, which starts at 70182, without touching either.
        /// </summary>
        internal static string ReadSegment_69758_212() { return textEncoding.GetString(StringTable.encodedBytes, 69758, 212); }
        internal static string ReadSegment_262022_56() { return textEncoding.GetString(StringTable.encodedBytes, 262022, 56); }

        internal static string ReadSegment_129830_70() { return textEncoding.GetString(StringTable.encodedBytes, 129830, 70); }
        internal static string ReadSegment_211052_50() { return textEncoding.GetString(StringTable.encodedBytes, 211052, 50); }
        internal static string ReadSegment_72658_52() { return textEncoding.GetString(StringTable.encodedBytes, 72658, 52); }
        internal static string ReadSegment_123546_110() { return textEncoding.GetString(StringTable.encodedBytes, 123546, 110); }
        internal static string ReadSegment_125434_90() { return textEncoding.GetString(StringTable.encodedBytes, 125434, 90); }
        internal static string ReadSegment_121784_100() { return textEncoding.GetString(StringTable.encodedBytes, 121784, 100); }
        internal static string ReadSegment_120470_82() { return textEncoding.GetString(StringTable.encodedBytes, 120470, 82); }
        internal static string ReadSegment_119042_72() { return textEncoding.GetString(StringTable.encodedBytes, 119042, 72); }
        internal static string ReadSegment_39316_4() { return textEncoding.GetString(StringTable.encodedBytes, 39316, 4); }
        internal static string ReadSegment_101942_50() { return textEncoding.GetString(StringTable.encodedBytes, 101942, 50); }
        internal static string ReadSegment_101304_54() { return textEncoding.GetString(StringTable.encodedBytes, 101304, 54); }
        internal static string ReadSegment_89970_20() { return textEncoding.GetString(StringTable.encodedBytes, 89970, 20); }
        internal static string ReadSegment_75252_22() { return textEncoding.GetString(StringTable.encodedBytes, 75252, 22); }
        internal static string ReadSegment_74670_26() { return textEncoding.GetString(StringTable.encodedBytes, 74670, 26); }
        internal static string ReadSegment_74278_22() { return textEncoding.GetString(StringTable.encodedBytes, 74278, 22); }
        internal static string ReadSegment_73786_8() { return textEncoding.GetString(StringTable.encodedBytes, 73786, 8); }
        /// <summary>
        /// Covers 73784 to 73797, and ReadSegment_73786_8 just above reads 73786 to 73793 inside
        /// it. That leaves two bytes of this range before the shorter one and four bytes after it.
        /// </summary>
        internal static string ReadSegment_73784_14() { return textEncoding.GetString(StringTable.encodedBytes, 73784, 14); }
        internal static string ReadSegment_73396_10() { return textEncoding.GetString(StringTable.encodedBytes, 73396, 10); }
        internal static string ReadSegment_73112_12() { return textEncoding.GetString(StringTable.encodedBytes, 73112, 12); }
        /// <summary>
        /// Covers 73110 to 73127. ReadSegment_73112_12 above reads 73112 to 73123 inside it,
        /// starting two bytes in and stopping four bytes short of the end. This is the same shape
        /// as the 73784 and 73786 pair.
        /// </summary>
        internal static string ReadSegment_73110_18() { return textEncoding.GetString(StringTable.encodedBytes, 73110, 18); }
        internal static string ReadSegment_72846_14() { return textEncoding.GetString(StringTable.encodedBytes, 72846, 14); }
        internal static string ReadSegment_77700_44() { return textEncoding.GetString(StringTable.encodedBytes, 77700, 44); }
        internal static string ReadSegment_79454_112() { return textEncoding.GetString(StringTable.encodedBytes, 79454, 112); }
        internal static string ReadSegment_80428_58() { return textEncoding.GetString(StringTable.encodedBytes, 80428, 58); }
        /// <summary>
        /// Reads 72848 to 72859 and ends on the same byte as ReadSegment_72846_14, which covers
        /// 72846 to 72859. This range is that one minus its first two bytes.
        /// </summary>
        internal static string ReadSegment_72848_12() { return textEncoding.GetString(StringTable.encodedBytes, 72848, 12); }
        internal static string ReadSegment_91238_14() { return textEncoding.GetString(StringTable.encodedBytes, 91238, 14); }
        internal static string ReadSegment_144756_10() { return textEncoding.GetString(StringTable.encodedBytes, 144756, 10); }
        /// <summary>
        /// Starts at 74300, the byte right after ReadSegment_74278_22 ends at 74278 + 22 - 1 =
        /// 74299. In the same way, ReadSegment_74696_10 below starts right after
        /// ReadSegment_74670_26 ends at 74695, so each pair reads one continuous stretch.
        /// </summary>
        internal static string ReadSegment_74300_10() { return textEncoding.GetString(StringTable.encodedBytes, 74300, 10); }
        internal static string ReadSegment_74696_10() { return textEncoding.GetString(StringTable.encodedBytes, 74696, 10); }

        internal static string ReadSegment_88740_20() { return textEncoding.GetString(StringTable.encodedBytes, 88740, 20); }
        internal static string ReadSegment_88280_20() { return textEncoding.GetString(StringTable.encodedBytes, 88280, 20); }
        internal static string ReadSegment_87946_18() { return textEncoding.GetString(StringTable.encodedBytes, 87946, 18); }
        internal static string ReadSegment_87626_18() { return textEncoding.GetString(StringTable.encodedBytes, 87626, 18); }
        internal static string ReadSegment_87216_16() { return textEncoding.GetString(StringTable.encodedBytes, 87216, 16); }
        internal static string ReadSegment_86684_18() { return textEncoding.GetString(StringTable.encodedBytes, 86684, 18); }
        internal static string ReadSegment_86522_18() { return textEncoding.GetString(StringTable.encodedBytes, 86522, 18); }
        internal static string ReadSegment_76516_18() { return textEncoding.GetString(StringTable.encodedBytes, 76516, 18); }
        internal static string ReadSegment_144214_110() { return textEncoding.GetString(StringTable.encodedBytes, 144214, 110); }
        internal static string ReadSegment_140878_100() { return textEncoding.GetString(StringTable.encodedBytes, 140878, 100); }
        internal static string ReadSegment_134202_120() { return textEncoding.GetString(StringTable.encodedBytes, 134202, 120); }
        /// <summary>
        /// Begins at 130528, right after ReadSegment_130490_38 ends at 130490 + 38 - 1 = 130527.
        /// The two together cover 150 consecutive bytes, from 130490 to 130639.
        /// </summary>
        internal static string ReadSegment_130528_112() { return textEncoding.GetString(StringTable.encodedBytes, 130528, 112); }
        internal static string ReadSegment_167566_124() { return textEncoding.GetString(StringTable.encodedBytes, 167566, 124); }
        internal static string ReadSegment_123084_94() { return textEncoding.GetString(StringTable.encodedBytes, 123084, 94); }
        internal static string ReadSegment_120848_100() { return textEncoding.GetString(StringTable.encodedBytes, 120848, 100); }
        internal static string ReadSegment_237156_128() { return textEncoding.GetString(StringTable.encodedBytes, 237156, 128); }
        internal static string ReadSegment_207882_106() { return textEncoding.GetString(StringTable.encodedBytes, 207882, 106); }
        internal static string ReadSegment_118014_120() { return textEncoding.GetString(StringTable.encodedBytes, 118014, 120); }
        internal static string ReadSegment_105846_18() { return textEncoding.GetString(StringTable.encodedBytes, 105846, 18); }
        internal static string ReadSegment_109648_14() { return textEncoding.GetString(StringTable.encodedBytes, 109648, 14); }
        internal static string ReadSegment_107850_28() { return textEncoding.GetString(StringTable.encodedBytes, 107850, 28); }
        internal static string ReadSegment_106676_20() { return textEncoding.GetString(StringTable.encodedBytes, 106676, 20); }
        internal static string ReadSegment_108508_24() { return textEncoding.GetString(StringTable.encodedBytes, 108508, 24); }
        internal static string ReadSegment_107850_42() { return textEncoding.GetString(StringTable.encodedBytes, 107850, 42); }
        internal static string ReadSegment_106676_32() { return textEncoding.GetString(StringTable.encodedBytes, 106676, 32); }
        /// <summary>
        /// The third accessor starting at 106676. Counts of 20, 32 and 36 end at 106695, 106707 and
        /// 106711, so each longer read contains all the bytes of the shorter ones, and the three
        /// differ only in how far they run.
        /// </summary>
        internal static string ReadSegment_106676_36() { return textEncoding.GetString(StringTable.encodedBytes, 106676, 36); }
        internal static string ReadSegment_105846_34() { return textEncoding.GetString(StringTable.encodedBytes, 105846, 34); }
        internal static string ReadSegment_104990_24() { return textEncoding.GetString(StringTable.encodedBytes, 104990, 24); }
        internal static string ReadSegment_104990_28() { return textEncoding.GetString(StringTable.encodedBytes, 104990, 28); }
        internal static string ReadSegment_104032_22() { return textEncoding.GetString(StringTable.encodedBytes, 104032, 22); }
        internal static string ReadSegment_103176_34() { return textEncoding.GetString(StringTable.encodedBytes, 103176, 34); }
        internal static string ReadSegment_101250_20() { return textEncoding.GetString(StringTable.encodedBytes, 101250, 20); }
        internal static string ReadSegment_100640_36() { return textEncoding.GetString(StringTable.encodedBytes, 100640, 36); }
        /// <summary>
        /// Starts at 101756, directly after ReadSegment_101746_10 ends at 101755, and runs to
        /// 101799. ReadSegment_101884_18 further on begins 84 bytes after this range ends.
        /// </summary>
        internal static string ReadSegment_101756_44() { return textEncoding.GetString(StringTable.encodedBytes, 101756, 44); }
        internal static string ReadSegment_101250_32() { return textEncoding.GetString(StringTable.encodedBytes, 101250, 32); }
        internal static string ReadSegment_100640_48() { return textEncoding.GetString(StringTable.encodedBytes, 100640, 48); }
        internal static string ReadSegment_99542_56() { return textEncoding.GetString(StringTable.encodedBytes, 99542, 56); }
        internal static string ReadSegment_98092_24() { return textEncoding.GetString(StringTable.encodedBytes, 98092, 24); }
        internal static string ReadSegment_97710_40() { return textEncoding.GetString(StringTable.encodedBytes, 97710, 40); }
        internal static string ReadSegment_96566_48() { return textEncoding.GetString(StringTable.encodedBytes, 96566, 48); }
        internal static string ReadSegment_95302_28() { return textEncoding.GetString(StringTable.encodedBytes, 95302, 28); }
        /// <summary>
        /// Begins at 93172, right after ReadSegment_93160_12 ends at 93160 + 12 - 1 = 93171, and
        /// stops at 93195. ReadSegment_93172_38 starts at the same byte and runs on to 93209, so it
        /// contains this whole range.
        /// </summary>
        internal static string ReadSegment_93172_24() { return textEncoding.GetString(StringTable.encodedBytes, 93172, 24); }
        internal static string ReadSegment_92398_30() { return textEncoding.GetString(StringTable.encodedBytes, 92398, 30); }
        internal static string ReadSegment_93906_38() { return textEncoding.GetString(StringTable.encodedBytes, 93906, 38); }
        internal static string ReadSegment_93172_38() { return textEncoding.GetString(StringTable.encodedBytes, 93172, 38); }

        internal static string ReadSegment_92398_42() { return textEncoding.GetString(StringTable.encodedBytes, 92398, 42); }
        internal static string ReadSegment_91908_50() { return textEncoding.GetString(StringTable.encodedBytes, 91908, 50); }
        /// <summary>
        /// Covers 91222 to 91251. ReadSegment_91238_14 reads 91238 to 91251, so the shorter range
        /// is the last 14 bytes of this one and both end on the same byte.
        /// </summary>
        internal static string ReadSegment_91222_30() { return textEncoding.GetString(StringTable.encodedBytes, 91222, 30); }
        internal static string ReadSegment_90428_34() { return textEncoding.GetString(StringTable.encodedBytes, 90428, 34); }
        internal static string ReadSegment_89970_42() { return textEncoding.GetString(StringTable.encodedBytes, 89970, 42); }
        internal static string ReadSegment_142392_66() { return textEncoding.GetString(StringTable.encodedBytes, 142392, 66); }
        /// <summary>
        /// Reads 139082 to 139135, ending one byte before ReadSegment_139136_8 begins. Together the
        /// two read 62 bytes in a row, from 139082 to 139143, with no overlap.
        /// </summary>
        internal static string ReadSegment_139082_54() { return textEncoding.GetString(StringTable.encodedBytes, 139082, 54); }
        internal static string ReadSegment_138134_114() { return textEncoding.GetString(StringTable.encodedBytes, 138134, 114); }
        internal static string ReadSegment_136150_138() { return textEncoding.GetString(StringTable.encodedBytes, 136150, 138); }
        /// <summary>
        /// Reads 86 bytes, 131872 to 131957. ReadSegment_131976_8 starts 18 bytes later, so unlike
        /// the chained ranges above, this one is followed by a gap that no accessor here covers.
        /// </summary>
        internal static string ReadSegment_131872_86() { return textEncoding.GetString(StringTable.encodedBytes, 131872, 86); }
    }
}
