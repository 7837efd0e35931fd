/*
 * Each method returns a fixed piece of text by decoding one slice of the class's shared
 * encodedBytes array with its textEncoding field. Every accessor is a static method with no
 * parameters, and its start offset and byte count are literals, so its result depends only on
 * those two fields. Nothing here writes state or caches a value, so each call runs
 * Encoding.GetString again. Several accessors read the same or touching bytes, so editing the
 * array, an offset or a count can change or break more than one returned string.
 */
namespace App.Text {

    internal sealed partial class StringTable {

        /// <summary>
        /// Encoding.GetString(bytes, index, count) decodes count bytes starting at index, so this
        /// reads bytes 117676 through 117711 (117676 + 36 - 1). It throws ArgumentNullException if
        /// encodedBytes is null. It throws ArgumentOutOfRangeException if the array holds fewer
        /// than 117712 bytes.
        /// </summary>
        internal static string DecodeText0012() {
            return textEncoding.GetString(encodedBytes, 117676, 36);
        }
        /// <summary>
        /// The second argument is a byte offset, not a character index. This call covers bytes
        /// 17070 to 17075, and the number of characters those six bytes produce depends on
        /// textEncoding.
        /// </summary>
        internal static string DecodeText0022() {
            return textEncoding.GetString(encodedBytes, 17070, 6);
        }
        /// <summary>
        /// Reads bytes 49556 to 49563. Nothing links the offset to the method name, so renaming or
        /// reordering these methods never moves the data; only the two literals choose the slice.
        /// </summary>
        internal static string DecodeText0032() {
            return textEncoding.GetString(encodedBytes, 49556, 8);
        }
        internal static string DecodeText0042() {
            return textEncoding.GetString(encodedBytes, 49670, 6);
        }
        internal static string DecodeText005() {
            return textEncoding.GetString(encodedBytes, 26278, 10);
        }
        /// <summary>
        /// Every offset and every byte count in this class is even; here the count is 12. If
        /// textEncoding uses two-byte units such as UTF-16, an odd count would leave half a
        /// character at the end, and the default replacement fallback would emit U+FFFD for it.
        /// </summary>
        internal static string DecodeText0062() {
            return textEncoding.GetString(encodedBytes, 49330, 12);
        }
        /// <summary>
        /// Covers bytes 262664 to 262677, which is 262664 + 14 - 1.
        /// </summary>
        internal static string DecodeText0072() {
            return textEncoding.GetString(encodedBytes, 262664, 14);
        }
        /// <summary>
        /// Reads 28 bytes, from 62584 through 62611. The decoded string is never null, because
        /// GetString returns an empty or filled string rather than null for a valid range.
        /// </summary>
        internal static string DecodeText0082() {
            return textEncoding.GetString(encodedBytes, 62584, 28);
        }
        internal static string DecodeText0092() {
            return textEncoding.GetString(encodedBytes, 63074, 30);
        }
        /// <summary>
        /// Covers bytes 265146 to 265217. The next accessor starts at 266036, so bytes between
        /// these two slices are read by neither.
        /// </summary>
        internal static string DecodeText0102() {
            return textEncoding.GetString(encodedBytes, 265146, 72);
        }
        /// <summary>
        /// Reads 74 bytes from 266036, ending at 266109. The order of calls makes no difference,
        /// because none of these methods changes either field.
        /// </summary>
        internal static string DecodeText0112() {
            return textEncoding.GetString(encodedBytes, 266036, 74);
        }
        internal static string DecodeText0122() {
            return textEncoding.GetString(encodedBytes, 267110, 88);
        }
        internal static string DecodeText0132() {
            return textEncoding.GetString(encodedBytes, 267938, 72);
        }
        internal static string DecodeText0142() {
            return textEncoding.GetString(encodedBytes, 19060, 6);
        }
        /// <summary>
        /// Reads bytes 4654 to 4659. DecodeText0172 starts at 4662, so bytes 4660 and 4661 lie
        /// between the two slices and neither method reads them.
        /// </summary>
        internal static string DecodeText0152() {
            return textEncoding.GetString(encodedBytes, 4654, 6);
        }
        internal static string DecodeText0162() {
            return textEncoding.GetString(encodedBytes, 11524, 6);
        }
        /// <summary>
        /// Covers 4662 through 4667, two bytes after the end of DecodeText0152's slice.
        /// </summary>
        internal static string DecodeText0172() {
            return textEncoding.GetString(encodedBytes, 4662, 6);
        }
        internal static string DecodeText0182() {
            return textEncoding.GetString(encodedBytes, 16260, 6);
        }
        internal static string DecodeText0192() {
            return textEncoding.GetString(encodedBytes, 7314, 6);
        }
        internal static string DecodeText0202() {
            return textEncoding.GetString(encodedBytes, 19168, 6);
        }
        internal static string DecodeText0212() {
            return textEncoding.GetString(encodedBytes, 13136, 6);
        }
        /// <summary>
        /// Reads 86 bytes from 130650, ending at 130735.
        /// </summary>
        internal static string DecodeText0222() {
            return textEncoding.GetString(encodedBytes, 130650, 86);
        }
        /// <summary>
        /// Covers bytes 269798 to 269811. DecodeText3152 begins at 269812, the very next byte, so
        /// raising this count past 14 would make the two decoded strings share bytes.
        /// </summary>
        internal static string DecodeText0232() {
            return textEncoding.GetString(encodedBytes, 269798, 14);
        }
        internal static string DecodeText0242() {
            return textEncoding.GetString(encodedBytes, 269610, 20);
        }
        internal static string DecodeText0252() {
            return textEncoding.GetString(encodedBytes, 106296, 130);
        }
        /// <summary>
        /// One of the larger slices, from 2024 through 2133 (2024 + 110 - 1).
        /// </summary>
        internal static string DecodeText0262() {
            return textEncoding.GetString(encodedBytes, 2024, 110);
        }
        /// <summary>
        /// Covers bytes 265528 to 265669. This starts after DecodeText0102's slice ends at 265217,
        /// so the two do not overlap.
        /// </summary>
        internal static string DecodeText0274() {
            return textEncoding.GetString(encodedBytes, 265528, 142);
        }
        /// <summary>
        /// Reads 146 bytes, 282872 through 283017.
        /// </summary>
        internal static string DecodeText0282() {
            return textEncoding.GetString(encodedBytes, 282872, 146);
        }
        internal static string DecodeText0292() {
            return textEncoding.GetString(encodedBytes, 276914, 140);
        }
        internal static string DecodeText0302() {
            return textEncoding.GetString(encodedBytes, 274774, 76);
        }
        internal static string DecodeText0312() {
            return textEncoding.GetString(encodedBytes, 273480, 92);
        }
        /// <summary>
        /// Covers 296094 to 296185, close to the top of the array as used by this class.
        /// </summary>
        internal static string DecodeText0322() {
            return textEncoding.GetString(encodedBytes, 296094, 92);
        }
        internal static string DecodeText0332() {
            return textEncoding.GetString(encodedBytes, 217564, 84);
        }
        internal static string DecodeText0342() {
            return textEncoding.GetString(encodedBytes, 98504, 10);
        }
        internal static string DecodeText0352() {
            return textEncoding.GetString(encodedBytes, 223424, 86);
        }
        internal static string DecodeText0362() {
            return textEncoding.GetString(encodedBytes, 128724, 70);
        }
        internal static string DecodeText0372() {
            return textEncoding.GetString(encodedBytes, 289872, 104);
        }
        internal static string DecodeText0382() {
            return textEncoding.GetString(encodedBytes, 101342, 16);
        }
        internal static string DecodeText0392() {
            return textEncoding.GetString(encodedBytes, 292646, 84);
        }
        internal static string DecodeText0402() {
            return textEncoding.GetString(encodedBytes, 294738, 86);
        }
        /// <summary>
        /// Reads bytes 4756 to 4801. DecodeText1182 reads 4776 to 4783, which lies wholly inside
        /// this slice, so changing those eight bytes alters both results.
        /// </summary>
        internal static string DecodeText0412() {
            return textEncoding.GetString(encodedBytes, 4756, 46);
        }
        internal static string DecodeText0422() {
            return textEncoding.GetString(encodedBytes, 43270, 32);
        }
        /// <summary>
        /// The lowest offset in the class: it reads bytes 18 to 77. None of these accessors reads
        /// bytes 0 to 17.
        /// </summary>
        internal static string DecodeText0432() {
            return textEncoding.GetString(encodedBytes, 18, 60);
        }
        /// <summary>
        /// Reads 296636 through 296669, the highest end index of any accessor here. For this call
        /// to succeed, encodedBytes must hold at least 296670 bytes; with a shorter array only this
        /// accessor and any others ending past the new length would throw.
        /// </summary>
        internal static string DecodeText0442() {
            return textEncoding.GetString(encodedBytes, 296636, 34);
        }
        internal static string DecodeText0452() {
            return textEncoding.GetString(encodedBytes, 29970, 40);
        }
        internal static string DecodeText0462() {
            return textEncoding.GetString(encodedBytes, 293298, 42);
        }
        internal static string DecodeText0472() {
            return textEncoding.GetString(encodedBytes, 291210, 40);
        }
        internal static string DecodeText0482() {
            return textEncoding.GetString(encodedBytes, 288220, 56);
        }
        internal static string DecodeText0492() {
            return textEncoding.GetString(encodedBytes, 51024, 14);
        }
        /// <summary>
        /// Reads 100 bytes from 178790, ending at 178889.
        /// </summary>
        internal static string DecodeText0502() {
            return textEncoding.GetString(encodedBytes, 178790, 100);
        }
        internal static string DecodeText0512() {
            return textEncoding.GetString(encodedBytes, 22804, 14);
        }
        internal static string DecodeText0522() {
            // Covers bytes 260922 to 260999 (260922 + 78 - 1).
            return textEncoding.GetString(encodedBytes, 260922, 78);
        }
        internal static string DecodeText0532() {
            return textEncoding.GetString(encodedBytes, 57274, 38);
        }
        internal static string DecodeText0542() {
            return textEncoding.GetString(encodedBytes, 134822, 40);
        }
        internal static string DecodeText0552() {
            return textEncoding.GetString(encodedBytes, 58620, 44);
        }
        internal static string DecodeText0562() {
            return textEncoding.GetString(encodedBytes, 60724, 38);
        }
        internal static string DecodeText0572() {
            return textEncoding.GetString(encodedBytes, 61274, 34);
        }
        /// <summary>
        /// Reads 64 bytes, from 16518 through 16581.
        /// </summary>
        internal static string DecodeText0582() {
            return textEncoding.GetString(encodedBytes, 16518, 64);
        }
        internal static string DecodeText0594() {
            return textEncoding.GetString(encodedBytes, 5736, 10);
        }
        internal static string DecodeText0602() {
            return textEncoding.GetString(encodedBytes, 48118, 12);
        }
        internal static string DecodeText0612() {
            return textEncoding.GetString(encodedBytes, 62126, 58);
        }
        internal static string DecodeText0622() {
            return textEncoding.GetString(encodedBytes, 63456, 50);
        }
        /// <summary>
        /// Covers bytes 64516 to 64565. DecodeText1612 reads 64546 to 64557, thirty bytes into this
        /// slice, so both strings depend on those twelve bytes.
        /// </summary>
        internal static string DecodeText0632() {
            return textEncoding.GetString(encodedBytes, 64516, 50);
        }
        internal static string DecodeText0642() {
            return textEncoding.GetString(encodedBytes, 63704, 8);
        }
        internal static string DecodeText0652() {
            return textEncoding.GetString(encodedBytes, 64906, 20);
        }
        /// <summary>
        /// Reads 146284 to 146293. DecodeText3292 ends at 146283, immediately before this slice
        /// begins.
        /// </summary>
        internal static string DecodeText0662() {
            return textEncoding.GetString(encodedBytes, 146284, 10);
        }
        internal static string DecodeText0672() {
            return textEncoding.GetString(encodedBytes, 230668, 88);
        }
        /// <summary>
        /// Reads bytes 150610 to 150703. It starts right after DecodeText2962's slice, which ends
        /// at 150609.
        /// </summary>
        internal static string DecodeText0682() {
            return textEncoding.GetString(encodedBytes, 150610, 94);
        }
        internal static string DecodeText0692() {
            return textEncoding.GetString(encodedBytes, 148616, 92);
        }
        internal static string DecodeText0702() {
            return textEncoding.GetString(encodedBytes, 2964, 6);
        }
        internal static string DecodeText0712() {
            return textEncoding.GetString(encodedBytes, 150934, 8);
        }
        internal static string DecodeText0722() {
            return textEncoding.GetString(encodedBytes, 151312, 8);
        }
        /// <summary>
        /// A four-byte read, covering bytes 2716 through 2719.
        /// </summary>
        internal static string DecodeText0732() {
            return textEncoding.GetString(encodedBytes, 2716, 4);
        }
        internal static string DecodeText0742() {
            return textEncoding.GetString(encodedBytes, 151616, 30);
        }
        internal static string DecodeText0752() {
            return textEncoding.GetString(encodedBytes, 36022, 10);
        }
        internal static string DecodeText0762() {
            return textEncoding.GetString(encodedBytes, 80538, 4);
        }
        /// <summary>
        /// Covers 152728 to 152819. DecodeText2752 starts at 152820, the next byte, so the two
        /// slices touch without overlapping.
        /// </summary>
        internal static string DecodeText0772() {
            return textEncoding.GetString(encodedBytes, 152728, 92);
        }
        internal static string DecodeText0782() {
            return textEncoding.GetString(encodedBytes, 80396, 16);
        }
        internal static string DecodeText0792() {
            return textEncoding.GetString(encodedBytes, 243942, 44);
        }
        internal static string DecodeText0802() {
            return textEncoding.GetString(encodedBytes, 243190, 46);
        }
        internal static string DecodeText0812() {
            return textEncoding.GetString(encodedBytes, 242488, 40);
        }
        internal static string DecodeText0822() {
            return textEncoding.GetString(encodedBytes, 241104, 48);
        }
        internal static string DecodeText0832() {
            return textEncoding.GetString(encodedBytes, 240220, 54);
        }
        internal static string DecodeText0842() {
            return textEncoding.GetString(encodedBytes, 239572, 36);
        }
        internal static string DecodeText0852() {
            return textEncoding.GetString(encodedBytes, 44224, 58);
        }
        internal static string DecodeText0862() {
            return textEncoding.GetString(encodedBytes, 237304, 46);
        }
        internal static string DecodeText0872() {
            return textEncoding.GetString(encodedBytes, 236520, 54);
        }
        internal static string DecodeText0882() {
            return textEncoding.GetString(encodedBytes, 235572, 86);
        }
        internal static string DecodeText0892() {
            return textEncoding.GetString(encodedBytes, 234220, 54);
        }
        internal static string DecodeText0902() {
            return textEncoding.GetString(encodedBytes, 233492, 42);
        }
        /// <summary>
        /// The second largest count in the class: bytes 232494 through 232669 (232494 + 176 - 1).
        /// </summary>
        internal static string DecodeText0912() {
            return textEncoding.GetString(encodedBytes, 232494, 176);
        }
        internal static string DecodeText0922() {
            return textEncoding.GetString(encodedBytes, 225350, 94);
        }
        internal static string DecodeText0932() {
            return textEncoding.GetString(encodedBytes, 226652, 78);
        }
        /// <summary>
        /// Reads 228494 to 228589. It starts immediately after DecodeText1032's slice, which ends
        /// at 228493.
        /// </summary>
        internal static string DecodeText0942() {
            return textEncoding.GetString(encodedBytes, 228494, 96);
        }
        internal static string DecodeText0952() {
            return textEncoding.GetString(encodedBytes, 231394, 26);
        }
        internal static string DecodeText0962() {
            return textEncoding.GetString(encodedBytes, 231692, 28);
        }
        internal static string DecodeText0972() {
            return textEncoding.GetString(encodedBytes, 230222, 30);
        }
        internal static string DecodeText0982() {
            return textEncoding.GetString(encodedBytes, 230842, 22);
        }
        internal static string DecodeText0992() {
            return textEncoding.GetString(encodedBytes, 231084, 18);
        }
        /// <summary>
        /// Covers bytes 229694 to 229721. DecodeText1122 ends at 229641, so a gap separates the
        /// two.
        /// </summary>
        internal static string DecodeText1002() {
            return textEncoding.GetString(encodedBytes, 229694, 28);
        }
        internal static string DecodeText1012() {
            return textEncoding.GetString(encodedBytes, 218352, 18);
        }
        internal static string DecodeText1022() {
            return textEncoding.GetString(encodedBytes, 228970, 22);
        }
        /// <summary>
        /// Reads bytes 228476 to 228493. It ends on the byte just before DecodeText0942 begins, so
        /// lengthening it would run into that method's bytes.
        /// </summary>
        internal static string DecodeText1032() {
            return textEncoding.GetString(encodedBytes, 228476, 18);
        }
        internal static string DecodeText1042() {
            return textEncoding.GetString(encodedBytes, 55052, 10);
        }
        /// <summary>
        /// Covers 70994 through 70999. DecodeText1062 begins at 71000, so these two six-byte slices
        /// sit back to back.
        /// </summary>
        internal static string DecodeText1052() {
            return textEncoding.GetString(encodedBytes, 70994, 6);
        }
        /// <summary>
        /// Reads bytes 71000 to 71005, immediately following DecodeText1052's slice.
        /// </summary>
        internal static string DecodeText1062() {
            return textEncoding.GetString(encodedBytes, 71000, 6);
        }
        internal static string DecodeText1072() {
            return textEncoding.GetString(encodedBytes, 42924, 6);
        }
        internal static string DecodeText1082() {
            return textEncoding.GetString(encodedBytes, 70666, 6);
        }
        internal static string DecodeText1092() {
            return textEncoding.GetString(encodedBytes, 3254, 4);
        }
        internal static string DecodeText1102() {
            return textEncoding.GetString(encodedBytes, 24536, 6);
        }
        internal static string DecodeText1112() {
            return textEncoding.GetString(encodedBytes, 17104, 4);
        }
        /// <summary>
        /// Covers bytes 229578 to 229641 (229578 + 64 - 1).
        /// </summary>
        internal static string DecodeText1122() {
            return textEncoding.GetString(encodedBytes, 229578, 64);
        }
        internal static string DecodeText1132() {
            return textEncoding.GetString(encodedBytes, 119460, 34);
        }
        internal static string DecodeText1142() {
            return textEncoding.GetString(encodedBytes, 120622, 44);
        }
        internal static string DecodeText1152() {
            return textEncoding.GetString(encodedBytes, 178224, 28);
        }
        /// <summary>
        /// Reads 121414 through 121439. DecodeText1602 reads 121430 to 121439 and ends on the same
        /// byte, so it covers the last ten bytes of this slice.
        /// </summary>
        internal static string DecodeText1162() {
            return textEncoding.GetString(encodedBytes, 121414, 26);
        }
        internal static string DecodeText1172() {
            return textEncoding.GetString(encodedBytes, 122210, 48);
        }
        /// <summary>
        /// Reads bytes 4776 to 4783, which fall inside DecodeText0412's range of 4756 to 4801,
        /// twenty bytes from its start.
        /// </summary>
        internal static string DecodeText1182() {
            return textEncoding.GetString(encodedBytes, 4776, 8);
        }
        internal static string DecodeText1192() {
            return textEncoding.GetString(encodedBytes, 123420, 16);
        }
        internal static string DecodeText1202() {
            return textEncoding.GetString(encodedBytes, 123258, 16);
        }
        /// <summary>
        /// Covers 151372 to 151385. DecodeText2912 starts at 151386, directly after it.
        /// </summary>
        internal static string DecodeText1212() {
            return textEncoding.GetString(encodedBytes, 151372, 14);
        }
        internal static string DecodeText1222() {
            return textEncoding.GetString(encodedBytes, 122862, 22);
        }
        internal static string DecodeText1232() {
            return textEncoding.GetString(encodedBytes, 10334, 12);
        }
        internal static string DecodeText1242() {
            return textEncoding.GetString(encodedBytes, 48004, 18);
        }
        internal static string DecodeText1252() {
            return textEncoding.GetString(encodedBytes, 2478, 6);
        }
        internal static string DecodeText1262() {
            return textEncoding.GetString(encodedBytes, 4946, 12);
        }
        internal static string DecodeText1272() {
            return textEncoding.GetString(encodedBytes, 127692, 6);
        }
        internal static string DecodeText1282() {
            return textEncoding.GetString(encodedBytes, 110548, 40);
        }
        internal static string DecodeText1292() {
            return textEncoding.GetString(encodedBytes, 111972, 14);
        }
        internal static string DecodeText1302() {
            return textEncoding.GetString(encodedBytes, 322, 6);
        }
        internal static string DecodeText1312() {
            return textEncoding.GetString(encodedBytes, 10684, 4);
        }
        /// <summary>
        /// Among the smallest reads in the class: just bytes 3600 and 3601. DecodeText2042 and
        /// DecodeText2152 also read two bytes each.
        /// </summary>
        internal static string DecodeText1322() {
            return textEncoding.GetString(encodedBytes, 3600, 2);
        }
        internal static string DecodeText1332() {
            return textEncoding.GetString(encodedBytes, 84086, 4);
        }
        internal static string DecodeText1342() {
            return textEncoding.GetString(encodedBytes, 31452, 10);
        }
        internal static string DecodeText1352() {
            return textEncoding.GetString(encodedBytes, 16836, 6);
        }
        /// <summary>
        /// Reads bytes 183938 to 183945. These lie inside DecodeText1372's range of 183898 to
        /// 183947, forty bytes in, and stop two bytes short of its end.
        /// </summary>
        internal static string DecodeText1362() {
            return textEncoding.GetString(encodedBytes, 183938, 8);
        }
        /// <summary>
        /// Covers 183898 through 183947. It contains DecodeText1362's whole slice, so editing bytes
        /// 183938 to 183945 changes both results.
        /// </summary>
        internal static string DecodeText1372() {
            return textEncoding.GetString(encodedBytes, 183898, 50);
        }
        internal static string DecodeText1382() {
            return textEncoding.GetString(encodedBytes, 3190, 6);
        }
        internal static string DecodeText1392() {
            return textEncoding.GetString(encodedBytes, 128890, 16);
        }
        internal static string DecodeText1402() {
            return textEncoding.GetString(encodedBytes, 200116, 8);
        }
        internal static string DecodeText1412() {
            return textEncoding.GetString(encodedBytes, 224540, 12);
        }
        internal static string DecodeText1422() {
            return textEncoding.GetString(encodedBytes, 162818, 6);
        }
        internal static string DecodeText1432() {
            return textEncoding.GetString(encodedBytes, 196594, 16);
        }
        internal static string DecodeText1442() {
            return textEncoding.GetString(encodedBytes, 128032, 16);
        }
        internal static string DecodeText1452() {
            return textEncoding.GetString(encodedBytes, 165150, 14);
        }
        internal static string DecodeText1462() {
            return textEncoding.GetString(encodedBytes, 248712, 12);
        }
        /// <summary>
        /// Reads 30 bytes from 131984, ending at 131013 + 971, that is 132013.
        /// </summary>
        internal static string DecodeText1472() {
            return textEncoding.GetString(encodedBytes, 131984, 30);
        }
        internal static string DecodeText1482() {
            return textEncoding.GetString(encodedBytes, 23530, 4);
        }
        internal static string DecodeText1492() {
            return textEncoding.GetString(encodedBytes, 8594, 12);
        }
        /// <summary>
        /// Covers bytes 133842 to 133935.
        /// </summary>
        internal static string DecodeText1502() {
            return textEncoding.GetString(encodedBytes, 133842, 94);
        }
        internal static string DecodeText1512() {
            return textEncoding.GetString(encodedBytes, 32784, 10);
        }
        internal static string DecodeText1522() {
            return textEncoding.GetString(encodedBytes, 5354, 10);
        }
        internal static string DecodeText1532() {
            return textEncoding.GetString(encodedBytes, 12450, 10);
        }
        internal static string DecodeText1542() {
            return textEncoding.GetString(encodedBytes, 125326, 8);
        }
        internal static string DecodeText1552() {
            return textEncoding.GetString(encodedBytes, 29008, 8);
        }
        internal static string DecodeText1562() {
            return textEncoding.GetString(encodedBytes, 53448, 8);
        }
        internal static string DecodeText1572() {
            return textEncoding.GetString(encodedBytes, 161918, 18);
        }
        /// <summary>
        /// Reads 161378 to 161393. It begins right after DecodeText2192's slice, which ends at
        /// 161377.
        /// </summary>
        internal static string DecodeText1582() {
            return textEncoding.GetString(encodedBytes, 161378, 16);
        }
        internal static string DecodeText1592() {
            return textEncoding.GetString(encodedBytes, 162084, 18);
        }
        /// <summary>
        /// Reads bytes 121430 to 121439, the closing ten bytes of DecodeText1162's slice.
        /// </summary>
        internal static string DecodeText1602() {
            return textEncoding.GetString(encodedBytes, 121430, 10);
        }
        /// <summary>
        /// Covers 64546 through 64557, which lie inside DecodeText0632's range of 64516 to 64565.
        /// </summary>
        internal static string DecodeText1612() {
            return textEncoding.GetString(encodedBytes, 64546, 12);
        }
        internal static string DecodeText1622() {
            return textEncoding.GetString(encodedBytes, 220702, 8);
        }
        internal static string DecodeText1632() {
            return textEncoding.GetString(encodedBytes, 220294, 20);
        }
        internal static string DecodeText1642() {
            return textEncoding.GetString(encodedBytes, 41544, 8);
        }
        internal static string DecodeText1652() {
            return textEncoding.GetString(encodedBytes, 220588, 16);
        }
        internal static string DecodeText1662() {
            return textEncoding.GetString(encodedBytes, 45316, 18);
        }
        internal static string DecodeText1672() {
            return textEncoding.GetString(encodedBytes, 219060, 20);
        }
        internal static string DecodeText1682() {
            return textEncoding.GetString(encodedBytes, 219636, 22);
        }
        internal static string DecodeText1692() {
            return textEncoding.GetString(encodedBytes, 118798, 14);
        }
        /// <summary>
        /// Reads 118210 to 118241. DecodeText1942 ends at 118209, so the two slices are adjacent.
        /// </summary>
        internal static string DecodeText1702() {
            return textEncoding.GetString(encodedBytes, 118210, 32);
        }
        internal static string DecodeText1712() {
            return textEncoding.GetString(encodedBytes, 117884, 26);
        }
        internal static string DecodeText1722() {
            return textEncoding.GetString(encodedBytes, 117302, 26);
        }
        internal static string DecodeText1732() {
            return textEncoding.GetString(encodedBytes, 117014, 34);
        }
        internal static string DecodeText1742() {
            return textEncoding.GetString(encodedBytes, 116492, 32);
        }
        internal static string DecodeText1752() {
            return textEncoding.GetString(encodedBytes, 115820, 34);
        }
        internal static string DecodeText1762() {
            return textEncoding.GetString(encodedBytes, 115464, 12);
        }
        internal static string DecodeText1772() {
            return textEncoding.GetString(encodedBytes, 115306, 12);
        }
        internal static string DecodeText1782() {
            return textEncoding.GetString(encodedBytes, 115142, 28);
        }
        /// <summary>
        /// Reads 106 bytes, 114722 through 114827.
        /// </summary>
        internal static string DecodeText1792() {
            return textEncoding.GetString(encodedBytes, 114722, 106);
        }
        /// <summary>
        /// Covers bytes 113462 to 113625 (113462 + 164 - 1), one of the longer reads in the class.
        /// </summary>
        internal static string DecodeText1802() {
            return textEncoding.GetString(encodedBytes, 113462, 164);
        }
        internal static string DecodeText1812() {
            return textEncoding.GetString(encodedBytes, 111074, 100);
        }
        internal static string DecodeText1822() {
            return textEncoding.GetString(encodedBytes, 109426, 30);
        }
        /// <summary>
        /// Reads 136 bytes from 108724, ending at 108859.
        /// </summary>
        internal static string DecodeText1832() {
            return textEncoding.GetString(encodedBytes, 108724, 136);
        }
        internal static string DecodeText1842() {
            return textEncoding.GetString(encodedBytes, 106178, 96);
        }
        internal static string DecodeText1852() {
            return textEncoding.GetString(encodedBytes, 234, 4);
        }
        internal static string DecodeText186() {
            return textEncoding.GetString(encodedBytes, 7664, 4);
        }
        /// <summary>
        /// The largest count in the class: bytes 104268 through 104645 (104268 + 378 - 1). Its cost
        /// of decoding is paid on every call, because the result is not stored here.
        /// </summary>
        internal static string DecodeText1872() {
            return textEncoding.GetString(encodedBytes, 104268, 378);
        }
        internal static string DecodeText1882() {
            return textEncoding.GetString(encodedBytes, 92244, 12);
        }
        internal static string DecodeText1892() {
            return textEncoding.GetString(encodedBytes, 119036, 6);
        }
        internal static string DecodeText1902() {
            return textEncoding.GetString(encodedBytes, 240604, 24);
        }
        internal static string DecodeText1912() {
            return textEncoding.GetString(encodedBytes, 428, 6);
        }
        internal static string DecodeText1922() {
            return textEncoding.GetString(encodedBytes, 206694, 54);
        }
        internal static string DecodeText1932() {
            return textEncoding.GetString(encodedBytes, 135116, 38);
        }
        /// <summary>
        /// Reads bytes 118206 to 118209, ending on the byte just before DecodeText1702 starts at
        /// 118210.
        /// </summary>
        internal static string DecodeText1942() {
            return textEncoding.GetString(encodedBytes, 118206, 4);
        }
        internal static string DecodeText1952() {
            return textEncoding.GetString(encodedBytes, 136038, 38);
        }
        internal static string DecodeText1962() {
            return textEncoding.GetString(encodedBytes, 71212, 4);
        }
        internal static string DecodeText1972() {
            // Covers bytes 115554 to 115619. The slices of DecodeText1762 and DecodeText1752 lie
            // on either side of it and do not overlap it.
            return textEncoding.GetString(encodedBytes, 115554, 66);
        }
        internal static string DecodeText1982() {
            return textEncoding.GetString(encodedBytes, 137094, 58);
        }
        internal static string DecodeText1992() {
            return textEncoding.GetString(encodedBytes, 3420, 6);
        }
        internal static string DecodeText2002() {
            return textEncoding.GetString(encodedBytes, 139160, 36);
        }
        internal static string DecodeText2012() {
            return textEncoding.GetString(encodedBytes, 256768, 76);
        }
        internal static string DecodeText2022() {
            return textEncoding.GetString(encodedBytes, 114108, 4);
        }
        internal static string DecodeText2032() {
            return textEncoding.GetString(encodedBytes, 33132, 6);
        }
        internal static string DecodeText2042() {
            return textEncoding.GetString(encodedBytes, 616, 2);
        }
        internal static string DecodeText2052() {
            return textEncoding.GetString(encodedBytes, 57268, 6);
        }
        internal static string DecodeText2062() {
            return textEncoding.GetString(encodedBytes, 167020, 12);
        }
        internal static string DecodeText2072() {
            return textEncoding.GetString(encodedBytes, 141300, 32);
        }
        internal static string DecodeText2082() {
            return textEncoding.GetString(encodedBytes, 142120, 28);
        }
        /// <summary>
        /// Reads 142910 through 142945. DecodeText3542 begins at 142946, the next byte.
        /// </summary>
        internal static string DecodeText2092() {
            return textEncoding.GetString(encodedBytes, 142910, 36);
        }
        internal static string DecodeText2102() {
            return textEncoding.GetString(encodedBytes, 126872, 8);
        }
        internal static string DecodeText2112() {
            return textEncoding.GetString(encodedBytes, 167798, 10);
        }
        /// <summary>
        /// The second longest read after DecodeText1872: bytes 183430 to 183681. It ends before
        /// DecodeText1372's slice at 183898.
        /// </summary>
        internal static string DecodeText2122() {
            return textEncoding.GetString(encodedBytes, 183430, 252);
        }
        internal static string DecodeText2132() {
            return textEncoding.GetString(encodedBytes, 1020, 16);
        }
        internal static string DecodeText2142() {
            return textEncoding.GetString(encodedBytes, 80746, 6);
        }
        internal static string DecodeText2152() {
            return textEncoding.GetString(encodedBytes, 590, 2);
        }
        internal static string DecodeText2162() {
            return textEncoding.GetString(encodedBytes, 186148, 10);
        }
        /// <summary>
        /// Reads bytes 11352 to 11355. DecodeText2302 reads 11352 to 11357, and DecodeText3662
        /// reads 11352 to 11359. All three start at the same byte, so changing the first four bytes
        /// changes all three results.
        /// </summary>
        internal static string DecodeText2172() {
            return textEncoding.GetString(encodedBytes, 11352, 4);
        }
        /// <summary>
        /// Starts at 36850 and reads four bytes. DecodeText2362 starts at the same offset with six,
        /// so the two share bytes 36850 to 36853.
        /// </summary>
        internal static string DecodeText218() {
            return textEncoding.GetString(encodedBytes, 36850, 4);
        }
        /// <summary>
        /// Covers 161370 to 161377. DecodeText1582 starts at 161378, so extending this count would
        /// overlap it.
        /// </summary>
        internal static string DecodeText2192() {
            return textEncoding.GetString(encodedBytes, 161370, 8);
        }
        /// <summary>
        /// Reads bytes 154768 to 154771. DecodeText2602 uses the same start with six bytes, so
        /// these four bytes feed both results.
        /// </summary>
        internal static string DecodeText2202() {
            return textEncoding.GetString(encodedBytes, 154768, 4);
        }
        /// <summary>
        /// Starts at 13068 with four bytes. DecodeText2702 starts at the same offset with six, so
        /// the two slices share their first four bytes.
        /// </summary>
        internal static string DecodeText2212() {
            return textEncoding.GetString(encodedBytes, 13068, 4);
        }
        /// <summary>
        /// Shares offset 4978 with DecodeText2762. This call reads four bytes and that one reads
        /// six.
        /// </summary>
        internal static string DecodeText2222() {
            return textEncoding.GetString(encodedBytes, 4978, 4);
        }
        internal static string DecodeText2232() {
            return textEncoding.GetString(encodedBytes, 160530, 8);
        }
        internal static string DecodeText2242() {
            return textEncoding.GetString(encodedBytes, 160294, 8);
        }
        internal static string DecodeText2252() {
            return textEncoding.GetString(encodedBytes, 160134, 8);
        }
        /// <summary>
        /// Reads 145578 to 145583. DecodeText3342 starts at the same byte and reads eight bytes,
        /// ending at 145585, just before DecodeText3332 begins.
        /// </summary>
        internal static string DecodeText2262() {
            return textEncoding.GetString(encodedBytes, 145578, 6);
        }
        internal static string DecodeText2272() {
            return textEncoding.GetString(encodedBytes, 56894, 6);
        }
        /// <summary>
        /// Covers 142864 to 142869. DecodeText3552 reads from the same offset with a count of
        /// eight, so the first six bytes are shared.
        /// </summary>
        internal static string DecodeText2282() {
            return textEncoding.GetString(encodedBytes, 142864, 6);
        }
        /// <summary>
        /// Reads bytes 65948 to 65953. DecodeText3632 starts at the same offset with eight bytes.
        /// </summary>
        internal static string DecodeText2292() {
            return textEncoding.GetString(encodedBytes, 65948, 6);
        }
        /// <summary>
        /// The middle of three accessors that start at 11352; this one reads six bytes.
        /// </summary>
        internal static string DecodeText2302() {
            return textEncoding.GetString(encodedBytes, 11352, 6);
        }
        internal static string DecodeText2312() {
            return textEncoding.GetString(encodedBytes, 52092, 6);
        }
        internal static string DecodeText2322() {
            return textEncoding.GetString(encodedBytes, 158784, 8);
        }
        internal static string DecodeText2332() {
            return textEncoding.GetString(encodedBytes, 135062, 6);
        }
        internal static string DecodeText2342() {
            return textEncoding.GetString(encodedBytes, 124764, 6);
        }
        internal static string DecodeText2352() {
            return textEncoding.GetString(encodedBytes, 99436, 6);
        }
        internal static string DecodeText2362() {
            return textEncoding.GetString(encodedBytes, 36850, 6);
        }
        internal static string DecodeText2372() {
            return textEncoding.GetString(encodedBytes, 158008, 6);
        }
        /// <summary>
        /// Covers 157996 to 158001. DecodeText3022 follows at 158002 to 158007, and DecodeText2372
        /// follows at 158008, so three slices run back to back with no gap.
        /// </summary>
        internal static string DecodeText2382() {
            return textEncoding.GetString(encodedBytes, 157996, 6);
        }
        internal static string DecodeText2392() {
            return textEncoding.GetString(encodedBytes, 157844, 6);
        }
        internal static string DecodeText2403() {
            return textEncoding.GetString(encodedBytes, 157816, 6);
        }
        internal static string DecodeText2412() {
            return textEncoding.GetString(encodedBytes, 105972, 6);
        }
        internal static string DecodeText2422() {
            return textEncoding.GetString(encodedBytes, 157688, 6);
        }
        internal static string DecodeText2432() {
            return textEncoding.GetString(encodedBytes, 157642, 6);
        }
        internal static string DecodeText2442() {
            return textEncoding.GetString(encodedBytes, 157494, 6);
        }
        /// <summary>
        /// Reads bytes 22324 to 22327. DecodeText2862 starts at the same offset with six bytes.
        /// </summary>
        internal static string DecodeText2452() {
            return textEncoding.GetString(encodedBytes, 22324, 4);
        }
        internal static string DecodeText2462() {
            return textEncoding.GetString(encodedBytes, 127034, 4);
        }
        /// <summary>
        /// Starts at 147122 with four bytes. DecodeText3222 reads six bytes from the same byte.
        /// </summary>
        internal static string DecodeText2472() {
            return textEncoding.GetString(encodedBytes, 147122, 4);
        }
        /// <summary>
        /// Reads 39536 to 39539. DecodeText3162 shares this start and reads two bytes further.
        /// </summary>
        internal static string DecodeText2482() {
            return textEncoding.GetString(encodedBytes, 39536, 4);
        }
        internal static string DecodeText2492() {
            return textEncoding.GetString(encodedBytes, 80862, 6);
        }
        internal static string DecodeText2502() {
            return textEncoding.GetString(encodedBytes, 156594, 6);
        }
        internal static string DecodeText2512() {
            return textEncoding.GetString(encodedBytes, 243254, 6);
        }
        internal static string DecodeText2522() {
            return textEncoding.GetString(encodedBytes, 155828, 6);
        }
        /// <summary>
        /// Covers bytes 230662 to 230667. DecodeText0672 begins at 230668, immediately after it.
        /// </summary>
        internal static string DecodeText2532() {
            return textEncoding.GetString(encodedBytes, 230662, 6);
        }
        internal static string DecodeText2542() {
            return textEncoding.GetString(encodedBytes, 155750, 6);
        }
        internal static string DecodeText2552() {
            return textEncoding.GetString(encodedBytes, 155608, 6);
        }
        internal static string DecodeText2562() {
            return textEncoding.GetString(encodedBytes, 155574, 6);
        }
        internal static string DecodeText2572() {
            return textEncoding.GetString(encodedBytes, 195014, 6);
        }
        internal static string DecodeText2582() {
            return textEncoding.GetString(encodedBytes, 155032, 6);
        }
        internal static string DecodeText2592() {
            return textEncoding.GetString(encodedBytes, 154962, 6);
        }
        /// <summary>
        /// Reads bytes 154768 to 154773. The first four of these are also DecodeText2202's whole
        /// slice.
        /// </summary>
        internal static string DecodeText2602() {
            return textEncoding.GetString(encodedBytes, 154768, 6);
        }
        internal static string DecodeText2612() {
            return textEncoding.GetString(encodedBytes, 154676, 6);
        }
        internal static string DecodeText2622() {
            return textEncoding.GetString(encodedBytes, 124878, 6);
        }
        internal static string DecodeText2632() {
            return textEncoding.GetString(encodedBytes, 154182, 6);
        }
        internal static string DecodeText2642() {
            return textEncoding.GetString(encodedBytes, 98210, 6);
        }
        internal static string DecodeText2652() {
            return textEncoding.GetString(encodedBytes, 84100, 6);
        }
        internal static string DecodeText2662() {
            return textEncoding.GetString(encodedBytes, 153678, 6);
        }
        internal static string DecodeText2672() {
            return textEncoding.GetString(encodedBytes, 153610, 6);
        }
        internal static string DecodeText2682() {
            return textEncoding.GetString(encodedBytes, 43320, 6);
        }
        internal static string DecodeText2692() {
            return textEncoding.GetString(encodedBytes, 153396, 6);
        }
        internal static string DecodeText2702() {
            return textEncoding.GetString(encodedBytes, 13068, 6);
        }
        internal static string DecodeText2712() {
            return textEncoding.GetString(encodedBytes, 153264, 6);
        }
        internal static string DecodeText2724() {
            return textEncoding.GetString(encodedBytes, 153202, 6);
        }
        internal static string DecodeText2732() {
            return textEncoding.GetString(encodedBytes, 153162, 6);
        }
        internal static string DecodeText2742() {
            return textEncoding.GetString(encodedBytes, 153048, 6);
        }
        internal static string DecodeText2752() {
            // Reads 152820 to 152825, right after DecodeText0772's slice ends at 152819.
            return textEncoding.GetString(encodedBytes, 152820, 6);
        }
        internal static string DecodeText2762() {
            // Reads six bytes from 4978. The first four of them form the whole of DecodeText2222's
            // slice.
            return textEncoding.GetString(encodedBytes, 4978, 6);
        }
        internal static string DecodeText2772() {
            return textEncoding.GetString(encodedBytes, 152616, 6);
        }
        internal static string DecodeText2782() {
            return textEncoding.GetString(encodedBytes, 200440, 6);
        }
        internal static string DecodeText2792() {
            return textEncoding.GetString(encodedBytes, 152200, 6);
        }
        internal static string DecodeText2802() {
            return textEncoding.GetString(encodedBytes, 152138, 6);
        }
        internal static string DecodeText2812() {
            return textEncoding.GetString(encodedBytes, 152118, 6);
        }
        internal static string DecodeText2822() {
            return textEncoding.GetString(encodedBytes, 152038, 6);
        }
        internal static string DecodeText2832() {
            return textEncoding.GetString(encodedBytes, 151992, 6);
        }
        internal static string DecodeText2842() {
            return textEncoding.GetString(encodedBytes, 151906, 6);
        }
        internal static string DecodeText2852() {
            return textEncoding.GetString(encodedBytes, 151882, 6);
        }
        internal static string DecodeText2862() {
            // Reads bytes 22324 to 22329. DecodeText2452 reads only the first four of them.
            return textEncoding.GetString(encodedBytes, 22324, 6);
        }
        internal static string DecodeText2872() {
            return textEncoding.GetString(encodedBytes, 151664, 6);
        }
        internal static string DecodeText2882() {
            return textEncoding.GetString(encodedBytes, 151546, 6);
        }
        internal static string DecodeText2892() {
            return textEncoding.GetString(encodedBytes, 151498, 6);
        }
        internal static string DecodeText2902() {
            return textEncoding.GetString(encodedBytes, 34886, 6);
        }
        internal static string DecodeText2912() {
            return textEncoding.GetString(encodedBytes, 151386, 6);
        }
        internal static string DecodeText2922() {
            return textEncoding.GetString(encodedBytes, 151338, 6);
        }
        internal static string DecodeText2932() {
            return textEncoding.GetString(encodedBytes, 151286, 6);
        }
        internal static string DecodeText2942() {
            return textEncoding.GetString(encodedBytes, 273708, 6);
        }
        internal static string DecodeText2952() {
            return textEncoding.GetString(encodedBytes, 150730, 6);
        }
        /// <summary>
        /// Covers 150602 to 150609. DecodeText0682 starts on the next byte, 150610.
        /// </summary>
        internal static string DecodeText2962() {
            return textEncoding.GetString(encodedBytes, 150602, 8);
        }
        internal static string DecodeText2972() {
            return textEncoding.GetString(encodedBytes, 150426, 6);
        }
        internal static string DecodeText2982() {
            return textEncoding.GetString(encodedBytes, 216824, 8);
        }
        internal static string DecodeText2992() {
            return textEncoding.GetString(encodedBytes, 149898, 6);
        }
        internal static string DecodeText3002() {
            return textEncoding.GetString(encodedBytes, 149762, 6);
        }
        internal static string DecodeText3012() {
            return textEncoding.GetString(encodedBytes, 149680, 6);
        }
        /// <summary>
        /// Reads 158002 to 158007. This slice sits between DecodeText2382, which ends at 158001,
        /// and DecodeText2372, which starts at 158008.
        /// </summary>
        internal static string DecodeText3022() {
            return textEncoding.GetString(encodedBytes, 158002, 6);
        }
        internal static string DecodeText3032() {
            return textEncoding.GetString(encodedBytes, 149540, 6);
        }
        internal static string DecodeText3042() {
            return textEncoding.GetString(encodedBytes, 149384, 6);
        }
        internal static string DecodeText3052() {
            return textEncoding.GetString(encodedBytes, 149338, 6);
        }
        internal static string DecodeText3062() {
            return textEncoding.GetString(encodedBytes, 149140, 6);
        }
        internal static string DecodeText3072() {
            return textEncoding.GetString(encodedBytes, 90422, 6);
        }
        internal static string DecodeText3082() {
            return textEncoding.GetString(encodedBytes, 148590, 6);
        }
        internal static string DecodeText3092() {
            return textEncoding.GetString(encodedBytes, 148572, 6);
        }
        internal static string DecodeText3102() {
            return textEncoding.GetString(encodedBytes, 148444, 8);
        }
        internal static string DecodeText3112() {
            return textEncoding.GetString(encodedBytes, 148384, 6);
        }
        internal static string DecodeText3122() {
            return textEncoding.GetString(encodedBytes, 148360, 6);
        }
        internal static string DecodeText3132() {
            return textEncoding.GetString(encodedBytes, 148312, 6);
        }
        internal static string DecodeText3142() {
            return textEncoding.GetString(encodedBytes, 148210, 6);
        }
        internal static string DecodeText3152() {
            // Reads bytes 269812 to 269817, directly after DecodeText0232's slice ends at 269811.
            return textEncoding.GetString(encodedBytes, 269812, 6);
        }
        internal static string DecodeText3162() {
            // Shares start 39536 with DecodeText2482. That method reads four bytes and this one
            // reads six.
            return textEncoding.GetString(encodedBytes, 39536, 6);
        }
        internal static string DecodeText3172() {
            return textEncoding.GetString(encodedBytes, 147906, 8);
        }
        internal static string DecodeText3182() {
            return textEncoding.GetString(encodedBytes, 227018, 6);
        }
        internal static string DecodeText3192() {
            return textEncoding.GetString(encodedBytes, 147494, 8);
        }
        internal static string DecodeText3202() {
            return textEncoding.GetString(encodedBytes, 147412, 6);
        }
        internal static string DecodeText3212() {
            return textEncoding.GetString(encodedBytes, 147380, 6);
        }
        internal static string DecodeText3222() {
            // Reads 147122 to 147127, extending DecodeText2472's four-byte slice by two more
            // bytes.
            return textEncoding.GetString(encodedBytes, 147122, 6);
        }
        internal static string DecodeText3232() {
            return textEncoding.GetString(encodedBytes, 147010, 6);
        }
        internal static string DecodeText3242() {
            return textEncoding.GetString(encodedBytes, 146952, 6);
        }
        internal static string DecodeText3252() {
            return textEncoding.GetString(encodedBytes, 146926, 8);
        }
        internal static string DecodeText3262() {
            return textEncoding.GetString(encodedBytes, 146748, 8);
        }
        internal static string DecodeText3272() {
            return textEncoding.GetString(encodedBytes, 146534, 8);
        }
        internal static string DecodeText3282() {
            return textEncoding.GetString(encodedBytes, 146406, 8);
        }
        /// <summary>
        /// Covers bytes 146276 to 146283. DecodeText0662 begins at 146284, so the two slices touch.
        /// </summary>
        internal static string DecodeText3292() {
            return textEncoding.GetString(encodedBytes, 146276, 8);
        }
        internal static string DecodeText3302() {
            return textEncoding.GetString(encodedBytes, 146180, 8);
        }
        internal static string DecodeText3312() {
            return textEncoding.GetString(encodedBytes, 145902, 8);
        }
        internal static string DecodeText3322() {
            return textEncoding.GetString(encodedBytes, 145768, 8);
        }
        internal static string DecodeText3332() {
            // Reads 145586 to 145593. It starts right after DecodeText3342's slice ends at 145585.
            return textEncoding.GetString(encodedBytes, 145586, 8);
        }
        internal static string DecodeText3342() {
            // Reads bytes 145578 to 145585. DecodeText2262 starts at the same byte and reads only
            // six.
            return textEncoding.GetString(encodedBytes, 145578, 8);
        }
        internal static string DecodeText3352() {
            return textEncoding.GetString(encodedBytes, 251060, 8);
        }
        internal static string DecodeText3362() {
            return textEncoding.GetString(encodedBytes, 145348, 8);
        }
        internal static string DecodeText3372() {
            return textEncoding.GetString(encodedBytes, 145280, 8);
        }
        internal static string DecodeText3382() {
            return textEncoding.GetString(encodedBytes, 199018, 8);
        }
        internal static string DecodeText3392() {
            return textEncoding.GetString(encodedBytes, 182920, 8);
        }
        internal static string DecodeText3402() {
            return textEncoding.GetString(encodedBytes, 144902, 8);
        }
        /// <summary>
        /// Covers 147404 to 147411. DecodeText3202 starts at 147412, the following byte.
        /// </summary>
        internal static string DecodeText3412() {
            return textEncoding.GetString(encodedBytes, 147404, 8);
        }
        internal static string DecodeText3422() {
            return textEncoding.GetString(encodedBytes, 144714, 8);
        }
        internal static string DecodeText3432() {
            return textEncoding.GetString(encodedBytes, 144552, 8);
        }
        internal static string DecodeText3442() {
            return textEncoding.GetString(encodedBytes, 144418, 8);
        }
        internal static string DecodeText3452() {
            return textEncoding.GetString(encodedBytes, 144206, 8);
        }
        internal static string DecodeText3462() {
            return textEncoding.GetString(encodedBytes, 144084, 8);
        }
        internal static string DecodeText3472() {
            return textEncoding.GetString(encodedBytes, 143930, 8);
        }
        internal static string DecodeText3482() {
            return textEncoding.GetString(encodedBytes, 143780, 8);
        }
        internal static string DecodeText3492() {
            return textEncoding.GetString(encodedBytes, 143506, 8);
        }
        internal static string DecodeText3502() {
            return textEncoding.GetString(encodedBytes, 143448, 8);
        }
        internal static string DecodeText3512() {
            return textEncoding.GetString(encodedBytes, 143358, 8);
        }
        internal static string DecodeText3522() {
            return textEncoding.GetString(encodedBytes, 143274, 8);
        }
        internal static string DecodeText3532() {
            // If textEncoding was created with an exception fallback, invalid bytes in a slice
            // such as 143120 to 143127 raise DecoderFallbackException. With the default
            // replacement fallback, those bytes become replacement characters instead.
            return textEncoding.GetString(encodedBytes, 143120, 8);
        }
        internal static string DecodeText3542() {
            // Reads bytes 142946 to 142953. DecodeText2092's slice ends at 142945, right before
            // this one.
            return textEncoding.GetString(encodedBytes, 142946, 8);
        }
        internal static string DecodeText3552() {
            // Covers 142864 to 142871. DecodeText2282 reads the first six of these bytes.
            return textEncoding.GetString(encodedBytes, 142864, 8);
        }
        internal static string DecodeText3562() {
            return textEncoding.GetString(encodedBytes, 142458, 8);
        }
        internal static string DecodeText3572() {
            return textEncoding.GetString(encodedBytes, 142314, 8);
        }
        internal static string DecodeText3582() {
            return textEncoding.GetString(encodedBytes, 142184, 8);
        }
        internal static string DecodeText3592() {
            return textEncoding.GetString(encodedBytes, 134000, 8);
        }
        internal static string DecodeText3602() {
            return textEncoding.GetString(encodedBytes, 91858, 8);
        }
        internal static string DecodeText3612() {
            return textEncoding.GetString(encodedBytes, 141370, 8);
        }
        internal static string DecodeText3622() {
            return textEncoding.GetString(encodedBytes, 141198, 8);
        }
        internal static string DecodeText3632() {
            // Reads 65948 to 65955, the same start as DecodeText2292 with two more bytes.
            return textEncoding.GetString(encodedBytes, 65948, 8);
        }
        internal static string DecodeText3642() {
            return textEncoding.GetString(encodedBytes, 140598, 8);
        }
        internal static string DecodeText3652() {
            return textEncoding.GetString(encodedBytes, 140566, 8);
        }
        internal static string DecodeText3662() {
            // The longest of the three reads that start at 11352, covering bytes 11352 to 11359.
            return textEncoding.GetString(encodedBytes, 11352, 8);
        }
        internal static string DecodeText3672() {
            return textEncoding.GetString(encodedBytes, 140330, 8);
        }
        internal static string DecodeText3682() {
            return textEncoding.GetString(encodedBytes, 139804, 8);
        }
        internal static string DecodeText3692() {
            return textEncoding.GetString(encodedBytes, 79566, 8);
        }
        internal static string DecodeText3702() {
            return textEncoding.GetString(encodedBytes, 139660, 8);
        }
        internal static string DecodeText3712() {
            return textEncoding.GetString(encodedBytes, 139364, 8);
        }
        internal static string DecodeText3722() {
            // Reads bytes 139226 to 139233. Like most accessors near the end of the class, it
            // decodes a short slice of six or eight bytes and keeps nothing between calls.
            return textEncoding.GetString(encodedBytes, 139226, 8);
        }
    }
}
