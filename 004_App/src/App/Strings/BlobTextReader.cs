/*
 * Returns fixed pieces of text by decoding slices of the byte array Blob with TextEncoding, one
 * static accessor per slice. Each method passes a start index and a byte count to the
 * three-argument GetString and returns the result, so the text is decoded again on every call and
 * nothing is cached. The methods share only Blob and TextEncoding, never assign to them, and can
 * be called in any order. Slices may overlap or sit back to back, so one stretch of Blob can feed
 * several methods. Every offset and count here is even, and the highest index reached is 24725.
 */
using System.Text;

namespace App.Strings
{
    internal sealed partial class BlobTextReader
    {
        /// <summary>
        /// Decodes bytes 8166 through 8185. The second argument is the first index and the third is
        /// how many bytes to take, so the last index is 8166 + 20 - 1 = 8185. The 20 counts bytes,
        /// not characters of the returned string.
        /// </summary>
        internal static string TextAt8166Len20()
        {
            return TextEncoding.GetString(Blob, 8166, 20);
        }

        /// <summary>
        /// Reads bytes 11904 to 11909. It begins after TextAt11896Len4 (11896 to 11899), which
        /// leaves indexes 11900 to 11903 unread by any method here.
        /// </summary>
        internal static string TextAt11904Len6()
        {
            return TextEncoding.GetString(Blob, 11904, 6);
        }

        /// <summary>
        /// Shares its start with TextAt7588Len88, which takes only the first 88 of these 148 bytes.
        /// This one runs on to index 7735, ending right before TextAt7736Len48. Changing the bytes
        /// at 7588 to 7675 therefore changes the output of both methods.
        /// </summary>
        internal static string TextAt7588Len148()
        {
            return TextEncoding.GetString(Blob, 7588, 148);
        }

        /// <summary>
        /// Takes bytes 5740 to 5757. TextAt5738Len2 covers the two bytes just before it, so the two
        /// slices meet at 5740 without overlapping.
        /// </summary>
        internal static string TextAt5740Len18()
        {
            return TextEncoding.GetString(Blob, 5740, 18);
        }

        /// <summary>
        /// Reads 5522 to 5527. It sits directly after TextAt5518Len4 (5518 to 5521) and four bytes
        /// before TextAt5532Len108 starts.
        /// </summary>
        internal static string TextAt5522Len6()
        {
            return TextEncoding.GetString(Blob, 5522, 6);
        }

        /// <summary>
        /// The longer of two slices starting at 5342. This one ends at 5505, while TextAt5342Len104
        /// stops at 5445, so the first 104 bytes are common to both results.
        /// </summary>
        internal static string TextAt5342Len164()
        {
            return TextEncoding.GetString(Blob, 5342, 164);
        }

        /// <summary>
        /// Reads 4686 to 4705. It is one link in a run of back-to-back slices from 4632 to 4737:
        /// TextAt4632Len38, TextAt4670Len16, this one, TextAt4706Len26 and TextAt4732Len6. Shifting
        /// any start in that run without adjusting its neighbours makes them overlap or leave a
        /// gap.
        /// </summary>
        internal static string TextAt4686Len20()
        {
            return TextEncoding.GetString(Blob, 4686, 20);
        }

        /// <summary>
        /// Reads 2968 to 2973. Together with TextAt2958Len6 (2958 to 2963) and TextAt2964Len4 (2964
        /// to 2967), it covers 2958 to 2973 without a gap.
        /// </summary>
        internal static string TextAt2968Len6()
        {
            return TextEncoding.GetString(Blob, 2968, 6);
        }

        /// <summary>
        /// Spans 15022 to 15119 and ends right where TextAt15120Len36 begins. TextAt15022Len38
        /// reads only the first 38 of these bytes, up to 15059.
        /// </summary>
        internal static string TextAt15022Len98()
        {
            return TextEncoding.GetString(Blob, 15022, 98);
        }

        /// <summary>
        /// Reads 1674 to 1693, directly after TextAt1650Len24 (1650 to 1673).
        /// </summary>
        internal static string TextAt1674Len20()
        {
            return TextEncoding.GetString(Blob, 1674, 20);
        }

        internal static string TextAt1536Len6()
        {
            return TextEncoding.GetString(Blob, 1536, 6);
        }

        /// <summary>
        /// Covers 1390 to 1485 as part of an unbroken chain. TextAt1234Len124, TextAt1358Len6,
        /// TextAt1364Len26, this slice and TextAt1486Len6 together span 1234 to 1491, with each
        /// start equal to the previous end plus one.
        /// </summary>
        internal static string TextAt1390Len96()
        {
            return TextEncoding.GetString(Blob, 1390, 96);
        }

        /// <summary>
        /// Reads 48 to 75. TextAt0Len24, TextAt24Len8 and TextAt32Len2 cover 0 to 33, and
        /// TextAt40Len2 covers 40 to 41. No method here reads bytes 34 to 39 or 42 to 47.
        /// </summary>
        internal static string TextAt48Len28()
        {
            return TextEncoding.GetString(Blob, 48, 28);
        }

        internal static string TextAt23746Len6()
        {
            return TextEncoding.GetString(Blob, 23746, 6);
        }

        /// <summary>
        /// Reads 24380 to 24487. It starts eight bytes after TextAt24364Len8 ends at 24371, so
        /// indexes 24372 to 24379 are skipped.
        /// </summary>
        internal static string TextAt24380Len108()
        {
            return TextEncoding.GetString(Blob, 24380, 108);
        }

        internal static string TextAt18260Len32()
        {
            return TextEncoding.GetString(Blob, 18260, 32);
        }

        /// <summary>
        /// Reads 22628 to 22723. TextAt22622Len6 ends at 22627, so the two slices are adjacent, and
        /// moving either start breaks that boundary.
        /// </summary>
        internal static string TextAt22628Len96()
        {
            return TextEncoding.GetString(Blob, 22628, 96);
        }

        internal static string TextAt21530Len30()
        {
            return TextEncoding.GetString(Blob, 21530, 30);
        }

        internal static string TextAt21170Len6()
        {
            return TextEncoding.GetString(Blob, 21170, 6);
        }

        internal static string TextAt15928Len126()
        {
            return TextEncoding.GetString(Blob, 15928, 126);
        }

        /// <summary>
        /// The shorter of two slices at 9164. TextAt9164Len30 takes ten more bytes, up to 9193, so
        /// this result comes from the first 20 of those 30 bytes.
        /// </summary>
        internal static string TextAt9164Len20()
        {
            return TextEncoding.GetString(Blob, 9164, 20);
        }

        internal static string TextAt19084Len6()
        {
            return TextEncoding.GetString(Blob, 19084, 6);
        }

        /// <summary>
        /// Reads 18836 to 18957. TextAt18958Len96 continues directly, up to 19053.
        /// </summary>
        internal static string TextAt18836Len122()
        {
            return TextEncoding.GetString(Blob, 18836, 122);
        }

        internal static string TextAt11140Len20()
        {
            return TextEncoding.GetString(Blob, 11140, 20);
        }

        internal static string TextAt17260Len6()
        {
            return TextEncoding.GetString(Blob, 17260, 6);
        }

        internal static string TextAt17094Len124()
        {
            return TextEncoding.GetString(Blob, 17094, 124);
        }

        /// <summary>
        /// Shares its start with TextAt9108Len30 and decodes fewer bytes. Several other pairs here
        /// follow the same 20/30 pattern, at 9164, 11140, 1170, 18314, 17610 and 16244.
        /// </summary>
        internal static string TextAt9108Len20()
        {
            return TextEncoding.GetString(Blob, 9108, 20);
        }

        internal static string TextAt14972Len6()
        {
            return TextEncoding.GetString(Blob, 14972, 6);
        }

        /// <summary>
        /// Reads 14692 to 14839. TextAt14840Len36 follows directly.
        /// </summary>
        internal static string TextAt14692Len148()
        {
            return TextEncoding.GetString(Blob, 14692, 148);
        }

        internal static string TextAt10786Len18()
        {
            return TextEncoding.GetString(Blob, 10786, 18);
        }

        internal static string TextAt13154Len6()
        {
            return TextEncoding.GetString(Blob, 13154, 6);
        }

        /// <summary>
        /// Reads 12952 to 13095. TextAt13096Len18 then continues to 13113.
        /// </summary>
        internal static string TextAt12952Len144()
        {
            return TextEncoding.GetString(Blob, 12952, 144);
        }

        internal static string TextAt10756Len18()
        {
            return TextEncoding.GetString(Blob, 10756, 18);
        }

        internal static string TextAt10014Len6()
        {
            return TextEncoding.GetString(Blob, 10014, 6);
        }

        internal static string TextAt9778Len144()
        {
            return TextEncoding.GetString(Blob, 9778, 144);
        }

        /// <summary>
        /// Reads 7976 to 7993. TextAt7976Len28 extends from the same start to 8003, four bytes
        /// before TextAt8008Len16 begins.
        /// </summary>
        internal static string TextAt7976Len18()
        {
            return TextEncoding.GetString(Blob, 7976, 18);
        }

        internal static string TextAt8024Len6()
        {
            return TextEncoding.GetString(Blob, 8024, 6);
        }

        internal static string TextAt7812Len164()
        {
            return TextEncoding.GetString(Blob, 7812, 164);
        }

        internal static string TextAt360Len20()
        {
            return TextEncoding.GetString(Blob, 360, 20);
        }

        /// <summary>
        /// Reads 24042 to 24047. TextAt24022Len6 and TextAt24032Len6 come before it, each followed
        /// by a four-byte gap (24028 to 24031 and 24038 to 24041).
        /// </summary>
        internal static string TextAt24042Len6()
        {
            return TextEncoding.GetString(Blob, 24042, 6);
        }

        internal static string TextAt5164Len160()
        {
            return TextEncoding.GetString(Blob, 5164, 160);
        }

        internal static string TextAt1170Len20()
        {
            return TextEncoding.GetString(Blob, 1170, 20);
        }

        internal static string TextAt2958Len6()
        {
            return TextEncoding.GetString(Blob, 2958, 6);
        }

        internal static string TextAt19398Len162()
        {
            return TextEncoding.GetString(Blob, 19398, 162);
        }

        internal static string TextAt976Len20()
        {
            return TextEncoding.GetString(Blob, 976, 20);
        }

        /// <summary>
        /// Reads 440 to 445, and TextAt440Len4 takes the first four of these bytes. The run
        /// TextAt360Len20, TextAt380Len52, TextAt432Len8 and this slice covers 360 to 445 without
        /// gaps.
        /// </summary>
        internal static string TextAt440Len6()
        {
            return TextEncoding.GetString(Blob, 440, 6);
        }

        internal static string TextAt380Len52()
        {
            return TextEncoding.GetString(Blob, 380, 52);
        }

        internal static string TextAt24560Len34()
        {
            return TextEncoding.GetString(Blob, 24560, 34);
        }

        internal static string TextAt24130Len6()
        {
            return TextEncoding.GetString(Blob, 24130, 6);
        }

        internal static string TextAt9198Len66()
        {
            return TextEncoding.GetString(Blob, 9198, 66);
        }

        internal static string TextAt23406Len30()
        {
            return TextEncoding.GetString(Blob, 23406, 30);
        }

        internal static string TextAt23078Len6()
        {
            return TextEncoding.GetString(Blob, 23078, 6);
        }

        internal static string TextAt7588Len88()
        {
            return TextEncoding.GetString(Blob, 7588, 88);
        }

        internal static string TextAt21586Len28()
        {
            return TextEncoding.GetString(Blob, 21586, 28);
        }

        internal static string TextAt21350Len6()
        {
            return TextEncoding.GetString(Blob, 21350, 6);
        }

        internal static string TextAt5342Len104()
        {
            return TextEncoding.GetString(Blob, 5342, 104);
        }

        internal static string TextAt19576Len30()
        {
            return TextEncoding.GetString(Blob, 19576, 30);
        }

        internal static string TextAt19218Len6()
        {
            return TextEncoding.GetString(Blob, 19218, 6);
        }

        internal static string TextAt15022Len38()
        {
            return TextEncoding.GetString(Blob, 15022, 38);
        }

        internal static string TextAt18742Len30()
        {
            return TextEncoding.GetString(Blob, 18742, 30);
        }

        /// <summary>
        /// Reads 6214 to 6219. This overlaps TextAt6216Len6 at 6216 to 6219 and lies wholly inside
        /// TextAt6204Len26 (6204 to 6229), so editing these bytes alters all three results at once.
        /// </summary>
        internal static string TextAt6214Len6()
        {
            return TextEncoding.GetString(Blob, 6214, 6);
        }

        internal static string TextAt18166Len46()
        {
            return TextEncoding.GetString(Blob, 18166, 46);
        }

        internal static string TextAt7008Len30()
        {
            return TextEncoding.GetString(Blob, 7008, 30);
        }

        internal static string TextAt5102Len6()
        {
            return TextEncoding.GetString(Blob, 5102, 6);
        }

        internal static string TextAt17358Len58()
        {
            return TextEncoding.GetString(Blob, 17358, 58);
        }

        internal static string TextAt16210Len34()
        {
            return TextEncoding.GetString(Blob, 16210, 34);
        }

        internal static string TextAt15704Len6()
        {
            return TextEncoding.GetString(Blob, 15704, 6);
        }

        internal static string TextAt6858Len52()
        {
            return TextEncoding.GetString(Blob, 6858, 52);
        }

        internal static string TextAt10962Len20()
        {
            return TextEncoding.GetString(Blob, 10962, 20);
        }

        internal static string TextAt6542Len6()
        {
            return TextEncoding.GetString(Blob, 6542, 6);
        }

        internal static string TextAt21400Len46()
        {
            return TextEncoding.GetString(Blob, 21400, 46);
        }

        internal static string TextAt14298Len34()
        {
            return TextEncoding.GetString(Blob, 14298, 34);
        }

        internal static string TextAt13760Len6()
        {
            return TextEncoding.GetString(Blob, 13760, 6);
        }

        internal static string TextAt13658Len66()
        {
            return TextEncoding.GetString(Blob, 13658, 66);
        }

        internal static string TextAt9164Len30()
        {
            return TextEncoding.GetString(Blob, 9164, 30);
        }

        internal static string TextAt12100Len6()
        {
            return TextEncoding.GetString(Blob, 12100, 6);
        }

        /// <summary>
        /// Reads 12012 to 12073, directly before TextAt12074Len24. TextAt12100Len6 begins after a
        /// two-byte gap at 12098 and 12099.
        /// </summary>
        internal static string TextAt12012Len62()
        {
            return TextEncoding.GetString(Blob, 12012, 62);
        }

        /// <summary>
        /// Reads 11140 to 11169, right after TextAt11136Len4 (11136 to 11139).
        /// </summary>
        internal static string TextAt11140Len30()
        {
            return TextEncoding.GetString(Blob, 11140, 30);
        }

        internal static string TextAt10924Len6()
        {
            return TextEncoding.GetString(Blob, 10924, 6);
        }

        /// <summary>
        /// Shares its start with TextAt17094Len124 and reads the first 64 of its bytes (17094 to
        /// 17157). The longer slice begins right after TextAt17058Len36 ends at 17093.
        /// </summary>
        internal static string TextAt17094Len64()
        {
            return TextEncoding.GetString(Blob, 17094, 64);
        }

        internal static string TextAt9108Len30()
        {
            return TextEncoding.GetString(Blob, 9108, 30);
        }

        internal static string TextAt8888Len6()
        {
            return TextEncoding.GetString(Blob, 8888, 6);
        }

        internal static string TextAt8766Len88()
        {
            return TextEncoding.GetString(Blob, 8766, 88);
        }

        /// <summary>
        /// Reads 10786 to 10813, and TextAt10814Len4 continues to 10817. Just before it,
        /// TextAt10778Len8 ends at 10785.
        /// </summary>
        internal static string TextAt10786Len28()
        {
            return TextEncoding.GetString(Blob, 10786, 28);
        }

        internal static string TextAt7354Len6()
        {
            return TextEncoding.GetString(Blob, 7354, 6);
        }

        internal static string TextAt7150Len84()
        {
            return TextEncoding.GetString(Blob, 7150, 84);
        }

        internal static string TextAt21832Len28()
        {
            return TextEncoding.GetString(Blob, 21832, 28);
        }

        internal static string TextAt6002Len6()
        {
            return TextEncoding.GetString(Blob, 6002, 6);
        }

        internal static string TextAt5780Len84()
        {
            return TextEncoding.GetString(Blob, 5780, 84);
        }

        internal static string TextAt7976Len28()
        {
            return TextEncoding.GetString(Blob, 7976, 28);
        }

        internal static string TextAt18344Len6()
        {
            return TextEncoding.GetString(Blob, 18344, 6);
        }

        internal static string TextAt7422Len104()
        {
            return TextEncoding.GetString(Blob, 7422, 104);
        }

        internal static string TextAt17960Len30()
        {
            return TextEncoding.GetString(Blob, 17960, 30);
        }

        /// <summary>
        /// Reads 2384 to 2389, directly before TextAt2390Len106.
        /// </summary>
        internal static string TextAt2384Len6()
        {
            return TextEncoding.GetString(Blob, 2384, 6);
        }

        /// <summary>
        /// Reads 2266 to 2365, directly after TextAt2254Len12.
        /// </summary>
        internal static string TextAt2266Len100()
        {
            return TextEncoding.GetString(Blob, 2266, 100);
        }

        /// <summary>
        /// Reads 1170 to 1199. The paired TextAt1170Len20 stops at 1189.
        /// </summary>
        internal static string TextAt1170Len30()
        {
            return TextEncoding.GetString(Blob, 1170, 30);
        }

        /// <summary>
        /// Reads 13202 to 13207. TextAt13206Len4 overlaps its last two bytes, and TextAt13208Len8
        /// overlaps the last two bytes of that slice. With TextAt13178Len4, TextAt13182Len20 and
        /// TextAt13216Len66, this chain covers 13178 to 13281, with some neighbours sharing bytes.
        /// </summary>
        internal static string TextAt13202Len6()
        {
            return TextEncoding.GetString(Blob, 13202, 6);
        }

        internal static string TextAt682Len102()
        {
            return TextEncoding.GetString(Blob, 682, 102);
        }

        internal static string TextAt24230Len30()
        {
            return TextEncoding.GetString(Blob, 24230, 30);
        }

        internal static string TextAt24022Len6()
        {
            return TextEncoding.GetString(Blob, 24022, 6);
        }

        /// <summary>
        /// Reads 23794 to 23891, and TextAt23892Len54 follows directly.
        /// </summary>
        internal static string TextAt23794Len98()
        {
            return TextEncoding.GetString(Blob, 23794, 98);
        }

        internal static string TextAt18314Len20()
        {
            return TextEncoding.GetString(Blob, 18314, 20);
        }

        internal static string TextAt22316Len6()
        {
            return TextEncoding.GetString(Blob, 22316, 6);
        }

        internal static string TextAt22140Len94()
        {
            return TextEncoding.GetString(Blob, 22140, 94);
        }

        internal static string TextAt17610Len20()
        {
            return TextEncoding.GetString(Blob, 17610, 20);
        }

        internal static string TextAt20856Len6()
        {
            return TextEncoding.GetString(Blob, 20856, 6);
        }

        internal static string TextAt20692Len96()
        {
            return TextEncoding.GetString(Blob, 20692, 96);
        }

        internal static string TextAt16244Len20()
        {
            return TextEncoding.GetString(Blob, 16244, 20);
        }

        internal static string TextAt6216Len6()
        {
            return TextEncoding.GetString(Blob, 6216, 6);
        }

        internal static string TextAt4632Len38()
        {
            return TextEncoding.GetString(Blob, 4632, 38);
        }

        /// <summary>
        /// Reads 18314 to 18343, directly before TextAt18344Len6. Its first 20 bytes are the ones
        /// TextAt18314Len20 reads.
        /// </summary>
        internal static string TextAt18314Len30()
        {
            return TextEncoding.GetString(Blob, 18314, 30);
        }

        internal static string TextAt8920Len6()
        {
            return TextEncoding.GetString(Blob, 8920, 6);
        }

        /// <summary>
        /// Reads 5050 to 5083, directly before TextAt5084Len4.
        /// </summary>
        internal static string TextAt5050Len34()
        {
            return TextEncoding.GetString(Blob, 5050, 34);
        }

        /// <summary>
        /// Reads 17610 to 17639 and ends right before TextAt17640Len6. TextAt17610Len20 covers just
        /// the first 20 of these bytes.
        /// </summary>
        internal static string TextAt17610Len30()
        {
            return TextEncoding.GetString(Blob, 17610, 30);
        }

        internal static string TextAt8678Len6()
        {
            return TextEncoding.GetString(Blob, 8678, 6);
        }

        internal static string TextAt17058Len36()
        {
            return TextEncoding.GetString(Blob, 17058, 36);
        }

        /// <summary>
        /// Reads 16244 to 16273. TextAt16210Len34 ends at 16243, so both this slice and
        /// TextAt16244Len20 start right after it.
        /// </summary>
        internal static string TextAt16244Len30()
        {
            return TextEncoding.GetString(Blob, 16244, 30);
        }

        /// <summary>
        /// Reads 5876 to 5881, directly before TextAt5882Len12.
        /// </summary>
        internal static string TextAt5876Len6()
        {
            return TextEncoding.GetString(Blob, 5876, 6);
        }

        internal static string TextAt15748Len106()
        {
            return TextEncoding.GetString(Blob, 15748, 106);
        }

        internal static string TextAt2658Len28()
        {
            return TextEncoding.GetString(Blob, 2658, 28);
        }

        internal static string TextAt14372Len6()
        {
            return TextEncoding.GetString(Blob, 14372, 6);
        }

        internal static string TextAt14134Len120()
        {
            return TextEncoding.GetString(Blob, 14134, 120);
        }

        internal static string TextAt12446Len30()
        {
            return TextEncoding.GetString(Blob, 12446, 30);
        }

        internal static string TextAt1878Len6()
        {
            return TextEncoding.GetString(Blob, 1878, 6);
        }

        internal static string TextAt11800Len96()
        {
            return TextEncoding.GetString(Blob, 11800, 96);
        }

        internal static string TextAt10710Len28()
        {
            return TextEncoding.GetString(Blob, 10710, 28);
        }

        internal static string TextAt9760Len6()
        {
            return TextEncoding.GetString(Blob, 9760, 6);
        }

        internal static string TextAt9586Len108()
        {
            return TextEncoding.GetString(Blob, 9586, 108);
        }

        internal static string TextAt13766Len28()
        {
            return TextEncoding.GetString(Blob, 13766, 28);
        }

        /// <summary>
        /// Reads 8186 to 8191, directly after TextAt8166Len20.
        /// </summary>
        internal static string TextAt8186Len6()
        {
            return TextEncoding.GetString(Blob, 8186, 6);
        }

        internal static string TextAt23696Len46()
        {
            return TextEncoding.GetString(Blob, 23696, 46);
        }

        internal static string TextAt7038Len30()
        {
            return TextEncoding.GetString(Blob, 7038, 30);
        }

        internal static string TextAt6774Len6()
        {
            return TextEncoding.GetString(Blob, 6774, 6);
        }

        internal static string TextAt6686Len58()
        {
            return TextEncoding.GetString(Blob, 6686, 58);
        }

        internal static string TextAt2116Len30()
        {
            return TextEncoding.GetString(Blob, 2116, 30);
        }

        internal static string TextAt5714Len6()
        {
            return TextEncoding.GetString(Blob, 5714, 6);
        }

        /// <summary>
        /// Reads 5532 to 5639. TextAt5640Len4 continues directly after it.
        /// </summary>
        internal static string TextAt5532Len108()
        {
            return TextEncoding.GetString(Blob, 5532, 108);
        }

        internal static string TextAt4254Len24()
        {
            return TextEncoding.GetString(Blob, 4254, 24);
        }

        internal static string TextAt3994Len6()
        {
            return TextEncoding.GetString(Blob, 3994, 6);
        }

        internal static string TextAt3816Len104()
        {
            return TextEncoding.GetString(Blob, 3816, 104);
        }

        internal static string TextAt2224Len24()
        {
            return TextEncoding.GetString(Blob, 2224, 24);
        }

        internal static string TextAt1960Len6()
        {
            return TextEncoding.GetString(Blob, 1960, 6);
        }

        internal static string TextAt2390Len106()
        {
            return TextEncoding.GetString(Blob, 2390, 106);
        }

        internal static string TextAt630Len24()
        {
            return TextEncoding.GetString(Blob, 630, 24);
        }

        internal static string TextAt334Len6()
        {
            return TextEncoding.GetString(Blob, 334, 6);
        }

        internal static string TextAt178Len58()
        {
            return TextEncoding.GetString(Blob, 178, 58);
        }

        /// <summary>
        /// Reads 24330 to 24363. TextAt24364Len8 then continues to 24371.
        /// </summary>
        internal static string TextAt24330Len34()
        {
            return TextEncoding.GetString(Blob, 24330, 34);
        }

        internal static string TextAt24032Len6()
        {
            return TextEncoding.GetString(Blob, 24032, 6);
        }

        internal static string TextAt23892Len54()
        {
            return TextEncoding.GetString(Blob, 23892, 54);
        }

        internal static string TextAt23272Len34()
        {
            return TextEncoding.GetString(Blob, 23272, 34);
        }

        internal static string TextAt22622Len6()
        {
            return TextEncoding.GetString(Blob, 22622, 6);
        }

        internal static string TextAt7068Len56()
        {
            return TextEncoding.GetString(Blob, 7068, 56);
        }

        internal static string TextAt21798Len34()
        {
            return TextEncoding.GetString(Blob, 21798, 34);
        }

        internal static string TextAt15706Len4()
        {
            return TextEncoding.GetString(Blob, 15706, 4);
        }

        /// <summary>
        /// Reads 21360 to 21399. TextAt21400Len46 continues directly, up to 21445.
        /// </summary>
        internal static string TextAt21360Len40()
        {
            return TextEncoding.GetString(Blob, 21360, 40);
        }

        internal static string TextAt12310Len10()
        {
            return TextEncoding.GetString(Blob, 12310, 10);
        }

        /// <summary>
        /// Reads 20850 to 20855, and TextAt20856Len6 follows directly.
        /// </summary>
        internal static string TextAt20850Len6()
        {
            return TextEncoding.GetString(Blob, 20850, 6);
        }

        internal static string TextAt20610Len82()
        {
            return TextEncoding.GetString(Blob, 20610, 82);
        }

        internal static string TextAt19234Len16()
        {
            return TextEncoding.GetString(Blob, 19234, 16);
        }

        internal static string TextAt19128Len12()
        {
            return TextEncoding.GetString(Blob, 19128, 12);
        }

        internal static string TextAt15274Len6()
        {
            return TextEncoding.GetString(Blob, 15274, 6);
        }

        internal static string TextAt18958Len96()
        {
            return TextEncoding.GetString(Blob, 18958, 96);
        }

        /// <summary>
        /// Covers 156 to 177, which includes the two-byte slices TextAt158Len2, TextAt164Len2 and
        /// TextAt176Len2. The next slice, TextAt178Len58, begins right after it.
        /// </summary>
        internal static string TextAt156Len22()
        {
            return TextEncoding.GetString(Blob, 156, 22);
        }

        internal static string TextAt18468Len154()
        {
            return TextEncoding.GetString(Blob, 18468, 154);
        }

        /// <summary>
        /// Reads 15280 to 15289, right after TextAt15274Len6.
        /// </summary>
        internal static string TextAt15280Len10()
        {
            return TextEncoding.GetString(Blob, 15280, 10);
        }

        internal static string TextAt20296Len156()
        {
            return TextEncoding.GetString(Blob, 20296, 156);
        }

        internal static string TextAt13488Len6()
        {
            return TextEncoding.GetString(Blob, 13488, 6);
        }

        internal static string TextAt13304Len64()
        {
            return TextEncoding.GetString(Blob, 13304, 64);
        }

        internal static string TextAt12074Len24()
        {
            return TextEncoding.GetString(Blob, 12074, 24);
        }

        internal static string TextAt11786Len6()
        {
            return TextEncoding.GetString(Blob, 11786, 6);
        }

        internal static string TextAt11676Len102()
        {
            return TextEncoding.GetString(Blob, 11676, 102);
        }

        internal static string TextAt9922Len8()
        {
            return TextEncoding.GetString(Blob, 9922, 8);
        }

        internal static string TextAt9754Len6()
        {
            return TextEncoding.GetString(Blob, 9754, 6);
        }

        internal static string TextAt9498Len88()
        {
            return TextEncoding.GetString(Blob, 9498, 88);
        }

        internal static string TextAt8570Len14()
        {
            return TextEncoding.GetString(Blob, 8570, 14);
        }

        internal static string TextAt8468Len8()
        {
            return TextEncoding.GetString(Blob, 8468, 8);
        }

        internal static string TextAt8392Len6()
        {
            return TextEncoding.GetString(Blob, 8392, 6);
        }

        internal static string TextAt8218Len24()
        {
            return TextEncoding.GetString(Blob, 8218, 24);
        }

        internal static string TextAt8034Len10()
        {
            return TextEncoding.GetString(Blob, 8034, 10);
        }

        internal static string TextAt7806Len6()
        {
            return TextEncoding.GetString(Blob, 7806, 6);
        }

        internal static string TextAt6330Len86()
        {
            return TextEncoding.GetString(Blob, 6330, 86);
        }

        internal static string TextAt6434Len14()
        {
            return TextEncoding.GetString(Blob, 6434, 14);
        }

        internal static string TextAt19166Len22()
        {
            return TextEncoding.GetString(Blob, 19166, 22);
        }

        internal static string TextAt6030Len6()
        {
            return TextEncoding.GetString(Blob, 6030, 6);
        }

        /// <summary>
        /// Reads 5916 to 6001, and TextAt6002Len6 follows it. After a four-byte gap at 6008 to
        /// 6011, TextAt6012Len18 and TextAt6030Len6 run back to back.
        /// </summary>
        internal static string TextAt5916Len86()
        {
            return TextEncoding.GetString(Blob, 5916, 86);
        }

        internal static string TextAt4882Len14()
        {
            return TextEncoding.GetString(Blob, 4882, 14);
        }

        internal static string TextAt4732Len6()
        {
            return TextEncoding.GetString(Blob, 4732, 6);
        }

        internal static string TextAt3146Len74()
        {
            return TextEncoding.GetString(Blob, 3146, 74);
        }

        /// <summary>
        /// Reads 3754 to 3779, directly before TextAt3780Len4.
        /// </summary>
        internal static string TextAt3754Len26()
        {
            return TextEncoding.GetString(Blob, 3754, 26);
        }

        internal static string TextAt3548Len6()
        {
            return TextEncoding.GetString(Blob, 3548, 6);
        }

        /// <summary>
        /// Reads 3026 to 3141. TextAt3142Len4 and TextAt3146Len74 follow directly.
        /// </summary>
        internal static string TextAt3026Len116()
        {
            return TextEncoding.GetString(Blob, 3026, 116);
        }

        internal static string TextAt1650Len24()
        {
            return TextEncoding.GetString(Blob, 1650, 24);
        }

        internal static string TextAt1486Len6()
        {
            return TextEncoding.GetString(Blob, 1486, 6);
        }

        internal static string TextAt1234Len124()
        {
            return TextEncoding.GetString(Blob, 1234, 124);
        }

        internal static string TextAt14042Len12()
        {
            return TextEncoding.GetString(Blob, 14042, 12);
        }

        internal static string TextAt20290Len6()
        {
            return TextEncoding.GetString(Blob, 20290, 6);
        }

        /// <summary>
        /// Reads 24136 to 24225, right after TextAt24130Len6.
        /// </summary>
        internal static string TextAt24136Len90()
        {
            return TextEncoding.GetString(Blob, 24136, 90);
        }

        /// <summary>
        /// Reads 23260 to 23271, directly before TextAt23272Len34.
        /// </summary>
        internal static string TextAt23260Len12()
        {
            return TextEncoding.GetString(Blob, 23260, 12);
        }

        internal static string TextAt23204Len6()
        {
            return TextEncoding.GetString(Blob, 23204, 6);
        }

        /// <summary>
        /// Reads 22948 to 23077 and ends directly before TextAt23078Len6.
        /// </summary>
        internal static string TextAt22948Len130()
        {
            return TextEncoding.GetString(Blob, 22948, 130);
        }

        internal static string TextAt21230Len24()
        {
            return TextEncoding.GetString(Blob, 21230, 24);
        }

        internal static string TextAt21028Len6()
        {
            return TextEncoding.GetString(Blob, 21028, 6);
        }

        internal static string TextAt20916Len108()
        {
            return TextEncoding.GetString(Blob, 20916, 108);
        }

        internal static string TextAt18052Len20()
        {
            return TextEncoding.GetString(Blob, 18052, 20);
        }

        /// <summary>
        /// Reads 19090 to 19095. It touches TextAt19084Len6 on one side and TextAt19096Len4 on the
        /// other.
        /// </summary>
        internal static string TextAt19090Len6()
        {
            return TextEncoding.GetString(Blob, 19090, 6);
        }

        internal static string TextAt13216Len66()
        {
            return TextEncoding.GetString(Blob, 13216, 66);
        }

        internal static string TextAt16550Len10()
        {
            return TextEncoding.GetString(Blob, 16550, 10);
        }

        internal static string TextAt2254Len12()
        {
            return TextEncoding.GetString(Blob, 2254, 12);
        }

        internal static string TextAt17882Len6()
        {
            return TextEncoding.GetString(Blob, 17882, 6);
        }

        internal static string TextAt17756Len58()
        {
            return TextEncoding.GetString(Blob, 17756, 58);
        }

        /// <summary>
        /// The longer of two slices at 16550. TextAt16550Len10 reads only 16550 to 16559, while
        /// this one runs to 16571.
        /// </summary>
        internal static string TextAt16550Len22()
        {
            return TextEncoding.GetString(Blob, 16550, 22);
        }

        internal static string TextAt16378Len52()
        {
            return TextEncoding.GetString(Blob, 16378, 52);
        }

        internal static string TextAt15686Len6()
        {
            return TextEncoding.GetString(Blob, 15686, 6);
        }

        internal static string TextAt15616Len42()
        {
            return TextEncoding.GetString(Blob, 15616, 42);
        }

        internal static string TextAt15120Len36()
        {
            return TextEncoding.GetString(Blob, 15120, 36);
        }

        internal static string TextAt17640Len6()
        {
            return TextEncoding.GetString(Blob, 17640, 6);
        }

        /// <summary>
        /// Reads 6494 to 6537. After a four-byte gap, TextAt6542Len6 and TextAt6548Len28 run back
        /// to back.
        /// </summary>
        internal static string TextAt6494Len44()
        {
            return TextEncoding.GetString(Blob, 6494, 44);
        }

        /// <summary>
        /// Reads 14092 to 14133, directly before TextAt14134Len120.
        /// </summary>
        internal static string TextAt14092Len42()
        {
            return TextEncoding.GetString(Blob, 14092, 42);
        }

        internal static string TextAt13644Len6()
        {
            return TextEncoding.GetString(Blob, 13644, 6);
        }

        /// <summary>
        /// Reads 13546 to 13615. TextAt13616Len8 continues from 13616.
        /// </summary>
        internal static string TextAt13546Len70()
        {
            return TextEncoding.GetString(Blob, 13546, 70);
        }

        /// <summary>
        /// Reads 12394 to 12437. TextAt12438Len4 follows directly, and TextAt12446Len30 comes after
        /// a four-byte gap.
        /// </summary>
        internal static string TextAt12394Len44()
        {
            return TextEncoding.GetString(Blob, 12394, 44);
        }

        /// <summary>
        /// Starts a run of adjacent slices. This one, TextAt11786Len6, TextAt11792Len8,
        /// TextAt11800Len96 and TextAt11896Len4 together cover 11778 to 11899.
        /// </summary>
        internal static string TextAt11778Len8()
        {
            return TextEncoding.GetString(Blob, 11778, 8);
        }

        internal static string TextAt11604Len46()
        {
            return TextEncoding.GetString(Blob, 11604, 46);
        }

        /// <summary>
        /// Reads 10982 to 10993. It belongs to the adjacent run TextAt10962Len20, this slice,
        /// TextAt10994Len8 and TextAt11002Len8, which spans 10962 to 11009.
        /// </summary>
        internal static string TextAt10982Len12()
        {
            return TextEncoding.GetString(Blob, 10982, 12);
        }

        internal static string TextAt1358Len6()
        {
            return TextEncoding.GetString(Blob, 1358, 6);
        }

        internal static string TextAt10778Len8()
        {
            return TextEncoding.GetString(Blob, 10778, 8);
        }

        /// <summary>
        /// Reads 10620 to 10709. TextAt10710Len28 picks up at 10710 and ends at 10737.
        /// </summary>
        internal static string TextAt10620Len90()
        {
            return TextEncoding.GetString(Blob, 10620, 90);
        }

        /// <summary>
        /// Reads 8868 to 8883. TextAt8884Len4 and TextAt8888Len6 follow directly, reaching 8893.
        /// </summary>
        internal static string TextAt8868Len16()
        {
            return TextEncoding.GetString(Blob, 8868, 16);
        }

        /// <summary>
        /// Reads 8662 to 8677. TextAt8678Len6 and TextAt8684Len4 follow it, through 8687.
        /// </summary>
        internal static string TextAt8662Len16()
        {
            return TextEncoding.GetString(Blob, 8662, 16);
        }

        internal static string TextAt8540Len8()
        {
            return TextEncoding.GetString(Blob, 8540, 8);
        }

        /// <summary>
        /// Reads 8476 to 8523. TextAt8468Len8 ends just before it, and TextAt8524Len4 and
        /// TextAt8528Len8 continue to 8535.
        /// </summary>
        internal static string TextAt8476Len48()
        {
            return TextEncoding.GetString(Blob, 8476, 48);
        }

        internal static string TextAt4064Len12()
        {
            return TextEncoding.GetString(Blob, 4064, 12);
        }

        internal static string TextAt7784Len22()
        {
            return TextEncoding.GetString(Blob, 7784, 22);
        }

        /// <summary>
        /// Reads 7142 to 7149 and meets TextAt7150Len84 at 7150.
        /// </summary>
        internal static string TextAt7142Len8()
        {
            return TextEncoding.GetString(Blob, 7142, 8);
        }

        /// <summary>
        /// Reads 6972 to 6999. This begins an adjacent run through TextAt7000Len8, TextAt7008Len30,
        /// TextAt7038Len30 and TextAt7068Len56 that ends at 7123.
        /// </summary>
        internal static string TextAt6972Len28()
        {
            return TextEncoding.GetString(Blob, 6972, 28);
        }

        internal static string TextAt6756Len14()
        {
            return TextEncoding.GetString(Blob, 6756, 14);
        }

        internal static string TextAt6548Len28()
        {
            return TextEncoding.GetString(Blob, 6548, 28);
        }

        internal static string TextAt6262Len8()
        {
            return TextEncoding.GetString(Blob, 6262, 8);
        }

        internal static string TextAt22776Len100()
        {
            return TextEncoding.GetString(Blob, 22776, 100);
        }

        internal static string TextAt5018Len22()
        {
            return TextEncoding.GetString(Blob, 5018, 22);
        }

        internal static string TextAt4706Len26()
        {
            return TextEncoding.GetString(Blob, 4706, 26);
        }

        internal static string TextAt17996Len8()
        {
            return TextEncoding.GetString(Blob, 17996, 8);
        }

        /// <summary>
        /// Reads 4228 to 4253, and TextAt4254Len24 follows directly.
        /// </summary>
        internal static string TextAt4228Len26()
        {
            return TextEncoding.GetString(Blob, 4228, 26);
        }

        internal static string TextAt23498Len8()
        {
            return TextEncoding.GetString(Blob, 23498, 8);
        }

        internal static string TextAt23216Len26()
        {
            return TextEncoding.GetString(Blob, 23216, 26);
        }

        internal static string TextAt23358Len8()
        {
            return TextEncoding.GetString(Blob, 23358, 8);
        }

        /// <summary>
        /// Reads 9450 to 9475 and is followed by TextAt9476Len4. After a six-byte gap,
        /// TextAt9486Len12, TextAt9498Len88 and TextAt9586Len108 run back to back up to 9693.
        /// </summary>
        internal static string TextAt9450Len26()
        {
            return TextEncoding.GetString(Blob, 9450, 26);
        }

        internal static string TextAt2846Len8()
        {
            return TextEncoding.GetString(Blob, 2846, 8);
        }

        internal static string TextAt9082Len26()
        {
            return TextEncoding.GetString(Blob, 9082, 26);
        }

        internal static string TextAt8528Len8()
        {
            return TextEncoding.GetString(Blob, 8528, 8);
        }

        internal static string TextAt2016Len26()
        {
            return TextEncoding.GetString(Blob, 2016, 26);
        }

        /// <summary>
        /// Reads 1874 to 1881 and shares bytes 1878 to 1881 with TextAt1878Len6 (1878 to 1883).
        /// </summary>
        internal static string TextAt1874Len8()
        {
            return TextEncoding.GetString(Blob, 1874, 8);
        }

        internal static string TextAt1750Len26()
        {
            return TextEncoding.GetString(Blob, 1750, 26);
        }

        internal static string TextAt22378Len8()
        {
            return TextEncoding.GetString(Blob, 22378, 8);
        }

        internal static string TextAt1364Len26()
        {
            return TextEncoding.GetString(Blob, 1364, 26);
        }

        internal static string TextAt1010Len8()
        {
            return TextEncoding.GetString(Blob, 1010, 8);
        }

        /// <summary>
        /// Reads 8584 to 8609, directly after TextAt8570Len14.
        /// </summary>
        internal static string TextAt8584Len26()
        {
            return TextEncoding.GetString(Blob, 8584, 26);
        }

        internal static string TextAt432Len8()
        {
            return TextEncoding.GetString(Blob, 432, 8);
        }

        /// <summary>
        /// Reads 308 to 333. Its last two bytes are also the first two of TextAt332Len4.
        /// TextAt334Len6 (334 to 339) in turn contains TextAt336Len2 and TextAt338Len2.
        /// </summary>
        internal static string TextAt308Len26()
        {
            return TextEncoding.GetString(Blob, 308, 26);
        }

        internal static string TextAt24Len8()
        {
            return TextEncoding.GetString(Blob, 24, 8);
        }

        /// <summary>
        /// Reaches the highest index used here: 24598 + 128 - 1 = 24725, so Blob must hold at least
        /// 24726 bytes. With the standard Encoding overload, a shorter array makes this call throw
        /// ArgumentOutOfRangeException rather than return partial text, and a null Blob throws
        /// ArgumentNullException.
        /// </summary>
        internal static string TextAt24598Len128()
        {
            return TextEncoding.GetString(Blob, 24598, 128);
        }

        internal static string TextAt9486Len12()
        {
            return TextEncoding.GetString(Blob, 9486, 12);
        }

        /// <summary>
        /// Reads 23184 to 23203. TextAt23204Len6 follows directly, and TextAt23216Len26 starts
        /// after a six-byte gap.
        /// </summary>
        internal static string TextAt23184Len20()
        {
            return TextEncoding.GetString(Blob, 23184, 20);
        }

        internal static string TextAt13208Len8()
        {
            return TextEncoding.GetString(Blob, 13208, 8);
        }

        internal static string TextAt22544Len72()
        {
            return TextEncoding.GetString(Blob, 22544, 72);
        }

        /// <summary>
        /// Reads 21564 to 21579. TextAt21580Len6 and TextAt21586Len28 follow without gaps, up to
        /// 21613.
        /// </summary>
        internal static string TextAt21564Len16()
        {
            return TextEncoding.GetString(Blob, 21564, 16);
        }

        internal static string TextAt21486Len12()
        {
            return TextEncoding.GetString(Blob, 21486, 12);
        }

        internal static string TextAt9034Len8()
        {
            return TextEncoding.GetString(Blob, 9034, 8);
        }

        /// <summary>
        /// Reads 23096 to 23177, which fully contains TextAt23168Len8 (23168 to 23175). Both
        /// results come from the same bytes in that range.
        /// </summary>
        internal static string TextAt23096Len82()
        {
            return TextEncoding.GetString(Blob, 23096, 82);
        }

        internal static string TextAt19786Len26()
        {
            return TextEncoding.GetString(Blob, 19786, 26);
        }

        internal static string TextAt23168Len8()
        {
            return TextEncoding.GetString(Blob, 23168, 8);
        }

        internal static string TextAt19322Len8()
        {
            return TextEncoding.GetString(Blob, 19322, 8);
        }

        internal static string TextAt21938Len82()
        {
            return TextEncoding.GetString(Blob, 21938, 82);
        }

        internal static string TextAt11002Len8()
        {
            return TextEncoding.GetString(Blob, 11002, 8);
        }

        /// <summary>
        /// Reads 18158 to 18165 and meets TextAt18166Len46 at 18166.
        /// </summary>
        internal static string TextAt18158Len8()
        {
            return TextEncoding.GetString(Blob, 18158, 8);
        }

        /// <summary>
        /// Reads 8984 to 9033. TextAt9034Len8, TextAt9042Len8 and TextAt9050Len4 follow without
        /// gaps, up to 9053.
        /// </summary>
        internal static string TextAt8984Len50()
        {
            return TextEncoding.GetString(Blob, 8984, 50);
        }

        internal static string TextAt15858Len28()
        {
            return TextEncoding.GetString(Blob, 15858, 28);
        }

        internal static string TextAt17234Len8()
        {
            return TextEncoding.GetString(Blob, 17234, 8);
        }

        internal static string TextAt13388Len96()
        {
            return TextEncoding.GetString(Blob, 13388, 96);
        }

        internal static string TextAt15518Len24()
        {
            return TextEncoding.GetString(Blob, 15518, 24);
        }

        internal static string TextAt15186Len10()
        {
            return TextEncoding.GetString(Blob, 15186, 10);
        }

        /// <summary>
        /// Reads 15014 to 15021, directly before TextAt15022Len98. Separately, TextAt14972Len6 and
        /// TextAt14978Len30 cover 14972 to 15007 without a gap.
        /// </summary>
        internal static string TextAt15014Len8()
        {
            return TextEncoding.GetString(Blob, 15014, 8);
        }

        /// <summary>
        /// Reads 20210 to 20289. TextAt20290Len6 and TextAt20296Len156 follow directly, so the
        /// three slices cover 20210 to 20451.
        /// </summary>
        internal static string TextAt20210Len80()
        {
            return TextEncoding.GetString(Blob, 20210, 80);
        }

        internal static string TextAt11792Len8()
        {
            return TextEncoding.GetString(Blob, 11792, 8);
        }

        internal static string TextAt14054Len8()
        {
            return TextEncoding.GetString(Blob, 14054, 8);
        }

        /// <summary>
        /// Reads 13794 to 13847. It comes directly after TextAt13766Len28, which itself follows
        /// TextAt13760Len6.
        /// </summary>
        internal static string TextAt13794Len54()
        {
            return TextEncoding.GetString(Blob, 13794, 54);
        }

        internal static string TextAt13182Len20()
        {
            return TextEncoding.GetString(Blob, 13182, 20);
        }

        internal static string TextAt13096Len18()
        {
            return TextEncoding.GetString(Blob, 13096, 18);
        }

        internal static string TextAt24364Len8()
        {
            return TextEncoding.GetString(Blob, 24364, 8);
        }

        internal static string TextAt12182Len74()
        {
            return TextEncoding.GetString(Blob, 12182, 74);
        }

        internal static string TextAt23452Len14()
        {
            return TextEncoding.GetString(Blob, 23452, 14);
        }

        internal static string TextAt10994Len8()
        {
            return TextEncoding.GetString(Blob, 10994, 8);
        }

        internal static string TextAt10936Len8()
        {
            return TextEncoding.GetString(Blob, 10936, 8);
        }

        internal static string TextAt10846Len58()
        {
            return TextEncoding.GetString(Blob, 10846, 58);
        }

        internal static string TextAt9380Len16()
        {
            return TextEncoding.GetString(Blob, 9380, 16);
        }

        /// <summary>
        /// Reads 9070 to 9081. TextAt9082Len26 and TextAt9108Len30 follow directly, reaching 9137.
        /// </summary>
        internal static string TextAt9070Len12()
        {
            return TextEncoding.GetString(Blob, 9070, 12);
        }

        /// <summary>
        /// Reads 8912 to 8919, between TextAt8908Len4 (ending 8911) and TextAt8920Len6 (starting
        /// 8920). TextAt8926Len36 comes next after that.
        /// </summary>
        internal static string TextAt8912Len8()
        {
            return TextEncoding.GetString(Blob, 8912, 8);
        }

        internal static string TextAt9324Len56()
        {
            return TextEncoding.GetString(Blob, 9324, 56);
        }

        internal static string TextAt8446Len8()
        {
            return TextEncoding.GetString(Blob, 8446, 8);
        }

        internal static string TextAt8262Len22()
        {
            return TextEncoding.GetString(Blob, 8262, 22);
        }

        internal static string TextAt13650Len8()
        {
            return TextEncoding.GetString(Blob, 13650, 8);
        }

        internal static string TextAt8008Len16()
        {
            return TextEncoding.GetString(Blob, 8008, 16);
        }

        internal static string TextAt7556Len8()
        {
            return TextEncoding.GetString(Blob, 7556, 8);
        }

        /// <summary>
        /// Reads 7252 to 7353, directly before TextAt7354Len6.
        /// </summary>
        internal static string TextAt7252Len102()
        {
            return TextEncoding.GetString(Blob, 7252, 102);
        }

        /// <summary>
        /// Reads 784 to 787, directly after TextAt682Len102 (682 to 783).
        /// </summary>
        internal static string TextAt784Len4()
        {
            return TextEncoding.GetString(Blob, 784, 4);
        }

        internal static string TextAt6092Len104()
        {
            return TextEncoding.GetString(Blob, 6092, 104);
        }

        /// <summary>
        /// Reads 574 to 589 and contains the two-byte slices TextAt576Len2 and TextAt580Len2.
        /// </summary>
        internal static string TextAt574Len16()
        {
            return TextEncoding.GetString(Blob, 574, 16);
        }

        internal static string TextAt4670Len16()
        {
            return TextEncoding.GetString(Blob, 4670, 16);
        }

        internal static string TextAt5084Len4()
        {
            return TextEncoding.GetString(Blob, 5084, 4);
        }

        /// <summary>
        /// Reads 22322 to 22377. TextAt22316Len6 sits directly before it and TextAt22378Len8
        /// directly after.
        /// </summary>
        internal static string TextAt22322Len56()
        {
            return TextEncoding.GetString(Blob, 22322, 56);
        }

        internal static string TextAt4586Len4()
        {
            return TextEncoding.GetString(Blob, 4586, 4);
        }

        internal static string TextAt332Len4()
        {
            return TextEncoding.GetString(Blob, 332, 4);
        }

        internal static string TextAt4746Len4()
        {
            return TextEncoding.GetString(Blob, 4746, 4);
        }

        internal static string TextAt21860Len4()
        {
            return TextEncoding.GetString(Blob, 21860, 4);
        }

        internal static string TextAt6226Len4()
        {
            return TextEncoding.GetString(Blob, 6226, 4);
        }

        internal static string TextAt3142Len4()
        {
            return TextEncoding.GetString(Blob, 3142, 4);
        }

        internal static string TextAt13206Len4()
        {
            return TextEncoding.GetString(Blob, 13206, 4);
        }

        internal static string TextAt2964Len4()
        {
            return TextEncoding.GetString(Blob, 2964, 4);
        }

        internal static string TextAt240Len14()
        {
            return TextEncoding.GetString(Blob, 240, 14);
        }

        /// <summary>
        /// Reads only two bytes, 9752 and 9753. TextAt9754Len6 and TextAt9760Len6 follow directly.
        /// </summary>
        internal static string TextAt9752Len2()
        {
            return TextEncoding.GetString(Blob, 9752, 2);
        }

        internal static string TextAt5738Len2()
        {
            return TextEncoding.GetString(Blob, 5738, 2);
        }

        /// <summary>
        /// Reads 17222 to 17233 and is followed by TextAt17234Len8. TextAt17094Len124 ends at
        /// 17217, four bytes earlier.
        /// </summary>
        internal static string TextAt17222Len12()
        {
            return TextEncoding.GetString(Blob, 17222, 12);
        }

        /// <summary>
        /// Reads 19564 to 19575 and is followed by TextAt19576Len30. The larger TextAt19398Len162
        /// ends at 19559, four bytes earlier.
        /// </summary>
        internal static string TextAt19564Len12()
        {
            return TextEncoding.GetString(Blob, 19564, 12);
        }

        /// <summary>
        /// Reads 24548 to 24559, directly before TextAt24560Len34 (24560 to 24593).
        /// </summary>
        internal static string TextAt24548Len12()
        {
            return TextEncoding.GetString(Blob, 24548, 12);
        }

        internal static string TextAt6012Len18()
        {
            return TextEncoding.GetString(Blob, 6012, 18);
        }

        /// <summary>
        /// Reads 16092 to 16123, directly before TextAt16124Len4.
        /// </summary>
        internal static string TextAt16092Len32()
        {
            return TextEncoding.GetString(Blob, 16092, 32);
        }

        /// <summary>
        /// Reads 15576 to 15615, followed by TextAt15616Len42 up to 15657.
        /// </summary>
        internal static string TextAt15576Len40()
        {
            return TextEncoding.GetString(Blob, 15576, 40);
        }

        /// <summary>
        /// Reads 3664 to 3685. TextAt3684Len4 starts on its last two bytes and runs to 3687.
        /// </summary>
        internal static string TextAt3664Len22()
        {
            return TextEncoding.GetString(Blob, 3664, 22);
        }

        internal static string TextAt2514Len48()
        {
            return TextEncoding.GetString(Blob, 2514, 48);
        }

        internal static string TextAt580Len2()
        {
            return TextEncoding.GetString(Blob, 580, 2);
        }

        /// <summary>
        /// Reads 20606 to 20609 and is followed by TextAt20610Len82.
        /// </summary>
        internal static string TextAt20606Len4()
        {
            return TextEncoding.GetString(Blob, 20606, 4);
        }

        /// <summary>
        /// Reads 21872 to 21927, right after TextAt21868Len4. The run TextAt21798Len34,
        /// TextAt21832Len28 and TextAt21860Len4 ends at 21863, which leaves 21864 to 21867 unread.
        /// </summary>
        internal static string TextAt21872Len56()
        {
            return TextEncoding.GetString(Blob, 21872, 56);
        }

        /// <summary>
        /// Reads 6634 to 6685 and is followed directly by TextAt6686Len58, which ends at 6743.
        /// </summary>
        internal static string TextAt6634Len52()
        {
            return TextEncoding.GetString(Blob, 6634, 52);
        }

        internal static string TextAt22446Len44()
        {
            return TextEncoding.GetString(Blob, 22446, 44);
        }

        internal static string TextAt10076Len48()
        {
            return TextEncoding.GetString(Blob, 10076, 48);
        }

        /// <summary>
        /// Reads 23964 to 24021, so TextAt24022Len6 starts directly after it.
        /// </summary>
        internal static string TextAt23964Len58()
        {
            return TextEncoding.GetString(Blob, 23964, 58);
        }

        internal static string TextAt13502Len6()
        {
            return TextEncoding.GetString(Blob, 13502, 6);
        }

        /// <summary>
        /// Reads 18044 to 18051, directly before TextAt18052Len20.
        /// </summary>
        internal static string TextAt18044Len8()
        {
            return TextEncoding.GetString(Blob, 18044, 8);
        }

        internal static string TextAt21580Len6()
        {
            return TextEncoding.GetString(Blob, 21580, 6);
        }

        internal static string TextAt13616Len8()
        {
            return TextEncoding.GetString(Blob, 13616, 8);
        }

        internal static string TextAt9042Len8()
        {
            return TextEncoding.GetString(Blob, 9042, 8);
        }

        internal static string TextAt18658Len16()
        {
            return TextEncoding.GetString(Blob, 18658, 16);
        }

        internal static string TextAt7000Len8()
        {
            return TextEncoding.GetString(Blob, 7000, 8);
        }

        /// <summary>
        /// The largest slice here: 334 bytes, from 12522 to 12855, starting right after
        /// TextAt12518Len4 (12518 to 12521). If any of these bytes are not valid for TextEncoding,
        /// its decoder fallback decides between substituted characters and an exception.
        /// </summary>
        internal static string TextAt12522Len334()
        {
            return TextEncoding.GetString(Blob, 12522, 334);
        }

        internal static string TextAt15892Len16()
        {
            return TextEncoding.GetString(Blob, 15892, 16);
        }

        /// <summary>
        /// Reads 7736 to 7783. TextAt7784Len22, TextAt7806Len6, TextAt7812Len164 and
        /// TextAt7976Len28 follow with no gaps, up to 8003.
        /// </summary>
        internal static string TextAt7736Len48()
        {
            return TextEncoding.GetString(Blob, 7736, 48);
        }

        internal static string TextAt6820Len26()
        {
            return TextEncoding.GetString(Blob, 6820, 26);
        }

        internal static string TextAt15302Len24()
        {
            return TextEncoding.GetString(Blob, 15302, 24);
        }

        internal static string TextAt6288Len34()
        {
            return TextEncoding.GetString(Blob, 6288, 34);
        }

        internal static string TextAt5882Len12()
        {
            return TextEncoding.GetString(Blob, 5882, 12);
        }

        internal static string TextAt14978Len30()
        {
            return TextEncoding.GetString(Blob, 14978, 30);
        }

        internal static string TextAt14840Len36()
        {
            return TextEncoding.GetString(Blob, 14840, 36);
        }

        internal static string TextAt4940Len34()
        {
            return TextEncoding.GetString(Blob, 4940, 34);
        }

        /// <summary>
        /// Starts at index 0, the lowest offset used here, and ends at 23, where TextAt24Len8 picks
        /// up.
        /// </summary>
        internal static string TextAt0Len24()
        {
            return TextEncoding.GetString(Blob, 0, 24);
        }

        internal static string TextAt2888Len10()
        {
            return TextEncoding.GetString(Blob, 2888, 10);
        }

        internal static string TextAt8614Len34()
        {
            return TextEncoding.GetString(Blob, 8614, 34);
        }

        internal static string TextAt8926Len36()
        {
            return TextEncoding.GetString(Blob, 8926, 36);
        }

        internal static string TextAt4284Len32()
        {
            return TextEncoding.GetString(Blob, 4284, 32);
        }

        internal static string TextAt6204Len26()
        {
            return TextEncoding.GetString(Blob, 6204, 26);
        }

        internal static string TextAt164Len2()
        {
            return TextEncoding.GetString(Blob, 164, 2);
        }

        /// <summary>
        /// Takes the first four of the six bytes read by TextAt1536Len6.
        /// </summary>
        internal static string TextAt1536Len4()
        {
            return TextEncoding.GetString(Blob, 1536, 4);
        }

        internal static string TextAt440Len4()
        {
            return TextEncoding.GetString(Blob, 440, 4);
        }

        internal static string TextAt1552Len6()
        {
            return TextEncoding.GetString(Blob, 1552, 6);
        }

        internal static string TextAt5518Len4()
        {
            return TextEncoding.GetString(Blob, 5518, 4);
        }

        internal static string TextAt576Len2()
        {
            return TextEncoding.GetString(Blob, 576, 2);
        }

        internal static string TextAt158Len2()
        {
            return TextEncoding.GetString(Blob, 158, 2);
        }

        internal static string TextAt176Len2()
        {
            return TextEncoding.GetString(Blob, 176, 2);
        }

        internal static string TextAt336Len2()
        {
            return TextEncoding.GetString(Blob, 336, 2);
        }

        internal static string TextAt338Len2()
        {
            return TextEncoding.GetString(Blob, 338, 2);
        }

        internal static string TextAt24Len2()
        {
            return TextEncoding.GetString(Blob, 24, 2);
        }

        internal static string TextAt40Len2()
        {
            return TextEncoding.GetString(Blob, 40, 2);
        }

        internal static string TextAt13178Len4()
        {
            return TextEncoding.GetString(Blob, 13178, 4);
        }

        internal static string TextAt11188Len4()
        {
            return TextEncoding.GetString(Blob, 11188, 4);
        }

        internal static string TextAt19096Len4()
        {
            return TextEncoding.GetString(Blob, 19096, 4);
        }

        internal static string TextAt20566Len4()
        {
            return TextEncoding.GetString(Blob, 20566, 4);
        }

        internal static string TextAt12518Len4()
        {
            return TextEncoding.GetString(Blob, 12518, 4);
        }

        internal static string TextAt496Len4()
        {
            return TextEncoding.GetString(Blob, 496, 4);
        }

        internal static string TextAt12438Len4()
        {
            return TextEncoding.GetString(Blob, 12438, 4);
        }

        internal static string TextAt16494Len4()
        {
            return TextEncoding.GetString(Blob, 16494, 4);
        }

        internal static string TextAt5640Len4()
        {
            return TextEncoding.GetString(Blob, 5640, 4);
        }

        /// <summary>
        /// Reads 19214 to 19217, directly before TextAt19218Len6.
        /// </summary>
        internal static string TextAt19214Len4()
        {
            return TextEncoding.GetString(Blob, 19214, 4);
        }

        internal static string TextAt14922Len4()
        {
            return TextEncoding.GetString(Blob, 14922, 4);
        }

        internal static string TextAt6616Len4()
        {
            return TextEncoding.GetString(Blob, 6616, 4);
        }

        internal static string TextAt11896Len4()
        {
            return TextEncoding.GetString(Blob, 11896, 4);
        }

        internal static string TextAt16124Len4()
        {
            return TextEncoding.GetString(Blob, 16124, 4);
        }

        internal static string TextAt8114Len4()
        {
            return TextEncoding.GetString(Blob, 8114, 4);
        }

        /// <summary>
        /// Reads 11668 to 11671. TextAt11672Len4 and TextAt11676Len102 follow directly.
        /// </summary>
        internal static string TextAt11668Len4()
        {
            return TextEncoding.GetString(Blob, 11668, 4);
        }

        /// <summary>
        /// Reads 11600 to 11603, directly before TextAt11604Len46.
        /// </summary>
        internal static string TextAt11600Len4()
        {
            return TextEncoding.GetString(Blob, 11600, 4);
        }

        internal static string TextAt11430Len4()
        {
            return TextEncoding.GetString(Blob, 11430, 4);
        }

        /// <summary>
        /// Reads 1546 to 1549. TextAt1536Len6 ends at 1541 and TextAt1552Len6 starts at 1552, so
        /// this slice sits between them with small unread gaps on each side.
        /// </summary>
        internal static string TextAt1546Len4()
        {
            return TextEncoding.GetString(Blob, 1546, 4);
        }

        internal static string TextAt11232Len4()
        {
            return TextEncoding.GetString(Blob, 11232, 4);
        }

        internal static string TextAt3684Len4()
        {
            return TextEncoding.GetString(Blob, 3684, 4);
        }

        internal static string TextAt11136Len4()
        {
            return TextEncoding.GetString(Blob, 11136, 4);
        }

        internal static string TextAt11038Len4()
        {
            return TextEncoding.GetString(Blob, 11038, 4);
        }

        internal static string TextAt13160Len4()
        {
            return TextEncoding.GetString(Blob, 13160, 4);
        }

        internal static string TextAt21868Len4()
        {
            return TextEncoding.GetString(Blob, 21868, 4);
        }

        internal static string TextAt21166Len4()
        {
            return TextEncoding.GetString(Blob, 21166, 4);
        }

        internal static string TextAt13494Len4()
        {
            return TextEncoding.GetString(Blob, 13494, 4);
        }

        internal static string TextAt10814Len4()
        {
            return TextEncoding.GetString(Blob, 10814, 4);
        }

        internal static string TextAt22250Len4()
        {
            return TextEncoding.GetString(Blob, 22250, 4);
        }

        internal static string TextAt21682Len4()
        {
            return TextEncoding.GetString(Blob, 21682, 4);
        }

        internal static string TextAt6200Len4()
        {
            return TextEncoding.GetString(Blob, 6200, 4);
        }

        internal static string TextAt10020Len4()
        {
            return TextEncoding.GetString(Blob, 10020, 4);
        }

        internal static string TextAt15514Len4()
        {
            return TextEncoding.GetString(Blob, 15514, 4);
        }

        /// <summary>
        /// Reads 9774 to 9777, directly before TextAt9778Len144 (9778 to 9921). TextAt9922Len8
        /// starts right after that.
        /// </summary>
        internal static string TextAt9774Len4()
        {
            return TextEncoding.GetString(Blob, 9774, 4);
        }

        internal static string TextAt24518Len4()
        {
            return TextEncoding.GetString(Blob, 24518, 4);
        }

        internal static string TextAt11672Len4()
        {
            return TextEncoding.GetString(Blob, 11672, 4);
        }

        internal static string TextAt32Len2()
        {
            return TextEncoding.GetString(Blob, 32, 2);
        }

        internal static string TextAt8524Len4()
        {
            return TextEncoding.GetString(Blob, 8524, 4);
        }

        /// <summary>
        /// Reads 1006 to 1009, and TextAt1010Len8 follows directly.
        /// </summary>
        internal static string TextAt1006Len4()
        {
            return TextEncoding.GetString(Blob, 1006, 4);
        }

        internal static string TextAt1042Len4()
        {
            return TextEncoding.GetString(Blob, 1042, 4);
        }

        internal static string TextAt9476Len4()
        {
            return TextEncoding.GetString(Blob, 9476, 4);
        }

        internal static string TextAt9050Len4()
        {
            return TextEncoding.GetString(Blob, 9050, 4);
        }

        internal static string TextAt3780Len4()
        {
            return TextEncoding.GetString(Blob, 3780, 4);
        }

        internal static string TextAt11184Len4()
        {
            return TextEncoding.GetString(Blob, 11184, 4);
        }

        internal static string TextAt8908Len4()
        {
            return TextEncoding.GetString(Blob, 8908, 4);
        }

        internal static string TextAt8884Len4()
        {
            return TextEncoding.GetString(Blob, 8884, 4);
        }

        internal static string TextAt12494Len4()
        {
            return TextEncoding.GetString(Blob, 12494, 4);
        }

        internal static string TextAt4568Len4()
        {
            return TextEncoding.GetString(Blob, 4568, 4);
        }

        internal static string TextAt8684Len4()
        {
            return TextEncoding.GetString(Blob, 8684, 4);
        }

        /// <summary>
        /// Reads 14024 to 14027. The count of 4 fixes how many bytes are decoded, not how many
        /// characters the returned string holds; that depends on TextEncoding.
        /// </summary>
        internal static string TextAt14024Len4()
        {
            return TextEncoding.GetString(Blob, 14024, 4);
        }
    }
}
